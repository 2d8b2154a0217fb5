/*
 * Holds a tile's content addresses, their parameter strings and inline HTML. The four URL fields
 * are XML attributes, while html is written as an element.
 */
namespace galrarix.Schema.Dash
{
    using System;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    [Serializable()]
    [XmlType(TypeName = "DashTileContentItem", Namespace = "Schema.Dash")]
    public class TileContentItem
    {
        [XmlAttribute]
        public string url = "";

        [XmlAttribute]
        public string urlParams = "";

        [XmlAttribute]
        public string urlExpanded = "";

        [XmlAttribute]
        public string urlExpandedParms = "";

        public string html = "";

        public TileContentItem()
        {
        }
    }
}
