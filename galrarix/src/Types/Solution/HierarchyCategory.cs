/*
 * Node kinds in a solution hierarchy; None is zero, so an unset value reads as None.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Types.Solution;

[Serializable]
[XmlType(Namespace = "Types.Solution", TypeName = "SolutionHierarchyCategory")]
public enum HierarchyCategory
{
    None,
    Folder,
    Solution
}
