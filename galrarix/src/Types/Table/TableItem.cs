/*
 * Describes one table: ID, category, codes, descriptions, access and visibility flags, icon key
 * and a behaviour object. ItemBehaviour holds flags for root-level suppression and write-back plus
 * free text, all stored as short XML attributes.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Types.Table;


[XmlType(Namespace = "Types.Table", TypeName = "TableItemBehaviour")]
[Serializable()]
public class ItemBehaviour
{
    [XmlAttribute("supRoot")] public bool suppressAtRootLevel;

    [XmlAttribute("writeBack")] public bool allowWriteBack;

    [XmlAttribute("Other")] public string other = "";
}

[XmlType(Namespace = "Types.Table", TypeName = "TableItem")]
[Serializable()]
public class Item
{
    [XmlAttribute()] public Guid ID;
    [XmlAttribute("cat")] public Schema.Table.Category category;

    [XmlAttribute("code")] public string code = "";

    [XmlAttribute("codeDisplay")] public string codeDisplay = "";

    public string description;
    public string descriptionUnique;
    public string descriptionExt;
    public bool accessDenied;
    public bool visible = true;
    public string iconKey = "";
    /// <summary>
    /// Created eagerly so callers can read its flags on a new item without a null check.
    /// </summary>
    public ItemBehaviour behaviour = new();

    public Item()
    {
    }

    public Item(string code, string description)
    {
        this.code = code;
        this.description = description;
    }
}
