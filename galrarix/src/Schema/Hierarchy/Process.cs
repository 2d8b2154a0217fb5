/*
 * Process reference in the hierarchy: the ID is an XML attribute and the item is written as an
 * element.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Schema.Hierarchy
{
    [Serializable]
    [XmlType(Namespace = "Schema.Hierarchy", TypeName = "HierarchyProcess")]
    public class Process
    {
        [XmlAttribute]
        public Guid ID;

        public Schema.Process.Item item;
    }
}
