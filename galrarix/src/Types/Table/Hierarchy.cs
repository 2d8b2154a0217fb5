/*
 * Top-level container of a table tree: nodes holds the root HierarchyNode entries, and each node
 * nests its children in its own nodes list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace galrarix.Types.Table;

[Serializable()]
[XmlType(Namespace = "Types.Table", TypeName = "TableHierarchy")]
public class Hierarchy
{
    public List<HierarchyNode> nodes = new();

    public void Add(HierarchyNode xNode)
    {
        nodes.Add(xNode);
    }

    public void Remove(HierarchyNode xNode)
    {
        nodes.Remove(xNode);
    }
}
