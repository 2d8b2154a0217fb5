/*
 * Node kinds in a table hierarchy, given its own XML type name and namespace, unlike the solution
 * enum.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Types.Table;

[Serializable]
[XmlType(Namespace = "Types.Hierarchy", TypeName = "HierarchyCategory")]
public enum HierarchyCategory
{
    None,
    Folder,
    Table
}
