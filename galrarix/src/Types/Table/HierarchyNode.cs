/*
 * A node of a table hierarchy with category, ID, codes, description, access and visibility flags,
 * icon key and child nodes, so a whole tree serializes recursively.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace galrarix.Types.Table;

[XmlType(Namespace = "Types.Hierarchy", TypeName = "TableHierarchyNode")]
[Serializable()]
public class HierarchyNode
{
    [XmlAttribute()] public Guid ID;
    [XmlAttribute("cat")] public HierarchyCategory category;

    [XmlAttribute("code")] public string code = "";

    [XmlAttribute("codeDisplay")] public string codeDisplay = "";

    public string description;
    public bool accessDenied;
    public bool visible = true;
    public string iconKey = "";

    public List<HierarchyNode> nodes = new();

    public HierarchyNode()
    {
    }

    public HierarchyNode(HierarchyCategory category, Guid ID, string code, string codeDisplay, string description)
    {
        this.category = category;
        this.ID = ID;
        this.code = code;
        this.codeDisplay = codeDisplay;
        this.description = description;
    }

    public void Add(HierarchyNode xNode)
    {
        nodes.Add(xNode);
    }

    public void Remove(HierarchyNode xNode)
    {
        // Removes only a direct child, matched by reference since no equality override is defined
        // here; descendants deeper in the tree are untouched.
        nodes.Remove(xNode);
    }
}
