/*
 * Stores a tile's initial geometry and window state as XML attributes, all zero or empty by
 * default. TileItem.CompareTo orders tiles by initTop and then initLeft from this object.
 */
namespace galrarix.Schema.Dash
{
    using System;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    [Serializable()]
    [XmlType(TypeName = "DashTilePositionItem", Namespace = "Schema.Dash")]
    public class TilePositionItem
    {
        [XmlAttribute]
        public int initTop;

        [XmlAttribute]
        public int initLeft;

        [XmlAttribute]
        public int initWidth;

        [XmlAttribute]
        public int initHeight;

        [XmlAttribute]
        public int initHeightExpanded;

        [XmlAttribute]
        public string windowState = "";

        public TilePositionItem()
        {
        }
    }
}
