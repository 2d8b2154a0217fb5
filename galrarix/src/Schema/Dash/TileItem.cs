/*
 * Describes one dash tile, with nested title, position and content parts that are created with the
 * tile, so they are never null on a new instance. Tiles can be deep-copied through XML and sorted
 * by their initial position.
 */
namespace galrarix.Schema.Dash
{
    using System;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    [Serializable()]
    [XmlType(TypeName = "DashTileItem", Namespace = "Schema.Dash")]
    public class TileItem : IComparable<TileItem>
    {
        [XmlAttribute]
        public string category = "";

        [XmlAttribute]
        public string code = "";

        [XmlAttribute]
        public Guid ID = Guid.NewGuid();

        [XmlAttribute]
        public string title = "";

        public string description = "";

        public string comments = "";

        public string backgroundColor = "";

        public bool fitToSize = true;

        public float zoom = 1;

        public bool onTop;

        public string tileBorderStyle = "";

        public bool showScrollBars;

        public int rowSelectLevel;

        public bool titleHide;

        public bool descHide;

        public bool headerFreeze;

        public galrarix.Schema.Dash.TileTitleAttributesItem titleAttri = new galrarix.Schema.Dash.TileTitleAttributesItem();
        public galrarix.Schema.Dash.TilePositionItem position = new galrarix.Schema.Dash.TilePositionItem();
        public galrarix.Schema.Dash.TileContentItem content = new galrarix.Schema.Dash.TileContentItem();

        public TileItem()
        {
        }

        public TileItem(string code)
        {
            this.code = code;
        }

        public galrarix.Schema.Dash.TileItem Clone(bool doNewID)
        {
            // Deep copy by XML round trip. With doNewID false, the copy keeps this tile's ID, so
            // both tiles carry the same ID.
            galrarix.Schema.Dash.TileItem xTileItem = (galrarix.Schema.Dash.TileItem)Library.Serialize.XmlStringRead(Library.Serialize.XmlStringWrite(this), this.GetType());
            if (doNewID)
            {
                xTileItem.ID = Guid.NewGuid();
            }
            return xTileItem;
        }

        public int CompareTo(TileItem other)
        {
            // Sorts by top, then by left. Each value is padded to five digits and the two strings
            // are joined, so top 20, left 300 gives "0002000300", which sorts before top 100, left
            // 5, "0010000005". The order holds only while both values lie between 0 and 99999.
            return (position.initTop.ToString("00000") + position.initLeft.ToString("00000")).CompareTo(other.position.initTop.ToString("00000") + other.position.initLeft.ToString("00000"));
        }
    }
}
