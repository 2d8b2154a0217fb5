/*
 * Holds a dash page's grid settings as XML attributes. Their starting values come from the field
 * initialisers: 10 for size, 7 for both gaps, 3 for both margins, and a zoom of 1.
 */
namespace galrarix.Schema.Dash
{
    using System;
    using System.Xml.Serialization;

    [Serializable(), XmlType(TypeName = "DashPageGridItem", Namespace = "Schema.Dash")]
    public class PageGridItem
    {
        [XmlAttribute]
        public bool packVert;

        [XmlAttribute]
        public bool packHorz;

        [XmlAttribute]
        public int size = 10;

        [XmlAttribute]
        public int gapVert = 7;

        [XmlAttribute]
        public int gapHorz = 7;

        [XmlAttribute]
        public bool responsive = true;

        [XmlAttribute]
        public int marginTop = 3;

        [XmlAttribute]
        public int marginLeft = 3;

        [XmlAttribute]
        public float zoom = 1;

        public PageGridItem()
        {
        }
    }
}
