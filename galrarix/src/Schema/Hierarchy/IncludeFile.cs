/*
 * Include-file reference in the hierarchy: the ID is an XML attribute and the item is written as
 * an element.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Schema.Hierarchy
{
    [Serializable]
    [XmlType(Namespace = "Schema.Hierarchy", TypeName = "HierarchyIncludeFile")]
    public class IncludeFile
    {
        [XmlAttribute]
        public Guid ID;

        public Schema.IncludeFile.Item item;
    }
}
