/*
 * Holds a tile's title styling as XML attributes. height starts at -1 rather than 0, and
 * TileItemJson copies all four values both ways unchanged.
 */
namespace galrarix.Schema.Dash
{
    using System;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    [Serializable()]
    [XmlType(TypeName = "DashTileTitleAttriItem", Namespace = "Schema.Dash")]
    public class TileTitleAttributesItem
    {
        [XmlAttribute]
        public bool bold;

        [XmlAttribute]
        public int height = -1;

        [XmlAttribute]
        public string backgroundColor = "";

        [XmlAttribute]
        public string foreColor = "";

        public TileTitleAttributesItem()
        {
        }
    }
}
