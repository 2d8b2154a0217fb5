/*
 * Kinds of hierarchy node, numbered explicitly from None (0) to Solution (6), serialized as
 * HierarchyCategory.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Schema.Hierarchy
{
    [Serializable]
    [XmlType(Namespace = "Schema.Hierarchy", TypeName = "HierarchyCategory")]
    public enum Category
    {
        None = 0,
        Folder = 1,
        Table = 2,
        Field = 3,
        Process = 4,
        IncludeFile = 5,
        Solution = 6
    }
}
