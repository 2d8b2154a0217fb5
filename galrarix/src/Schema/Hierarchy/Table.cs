/*
 * Table reference in the hierarchy; only the ID goes into the XML, and the linked item is
 * XmlIgnore.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Schema.Hierarchy
{
    [Serializable]
    [XmlType(Namespace = "Schema.Hierarchy", TypeName = "HierarchyTable")]
    public class Table
    {
        [XmlAttribute]
        public Guid ID;

        [XmlIgnore]
        public Schema.Table.Item item;
    }
}
