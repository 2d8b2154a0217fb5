using System;
using System.Xml.Serialization;

namespace galrarix.Types.Product
{
    /// <summary>
    /// Descriptive product metadata; all fields stay null unless set.
    /// </summary>
    [XmlType(Namespace = "Types.Product", TypeName = "ProductDetails")]
    [Serializable()]
    public class Details
    {
        public string comment;
        public string author;
        public string title;
        public string company;
        public string copyright;
        public DateTime created;
    }
}
