/*
 * Holds two field flags, isMeasure and isUnique, written as XML attributes and false by default.
 */
namespace galrarix.Schema.Field
{
    using System;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    [Serializable()]
    [XmlType(TypeName = "FieldItemAttributes", Namespace = "Schema.Field")]
    public class ItemAttributes
    {
        [XmlAttribute]
        public bool isMeasure;

        [XmlAttribute]
        public bool isUnique;

        public ItemAttributes()
        {
        }
    }
}
