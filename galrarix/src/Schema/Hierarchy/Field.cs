/*
 * Field reference in the hierarchy; only the ID goes into the XML, and the linked item is
 * XmlIgnore.
 */
using System;
using System.Xml.Serialization;
using galrarix.Library.SerializeFast;

namespace galrarix.Schema.Hierarchy
{
    [Serializable]
    [XmlType(Namespace = "Schema.Hierarchy", TypeName = "HierarchyField")]
    public class Field
    {
        [XmlAttribute]
        public Guid ID;

        [XmlIgnore]
        public Schema.Field.Item item;
    }
}
