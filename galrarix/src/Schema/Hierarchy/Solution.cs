/*
 * Solution reference in the hierarchy: the ID is an XML attribute and the item is written as an
 * element.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Schema.Hierarchy
{
    [Serializable]
    [XmlType(Namespace = "Schema.Hierarchy", TypeName = "HierarchySolution")]
    public class Solution
    {
        [XmlAttribute]
        public Guid ID;

        public Schema.Solution.Item item;
    }
}
