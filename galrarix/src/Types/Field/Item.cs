/*
 * Holds the XML-serializable description of one field: its ID, code, category, data type and
 * length, code paths, table code, descriptions, visibility, icon and comment, plus nested
 * attribute and behaviour objects. Most members are written as XML attributes, while the
 * descriptions, icon key, comment and behaviour become child elements.
 */
using System;
using System.Xml.Serialization;
using galrarix.Library;
using galrarix.Schema.Field;

namespace galrarix.Types.Field;

[XmlType(Namespace = "Types.Field", TypeName = "FieldItem")]
[Serializable()]
public class Item
{
    [XmlAttribute()] public Guid ID;
    [XmlAttribute("code")] public string code = "";
    [XmlAttribute("cat")] public Schema.Field.Category category;
    [XmlAttribute()] public CalDataType dataType;
    [XmlAttribute()] public CalDataTypeBase dataTypeBase;
    [XmlAttribute()] public int length;
    [XmlAttribute("codePath")] public string codePath = "";

    [XmlAttribute("codePathDisPrefix")] public string codePathDisplayPrefix;

    [XmlAttribute("tableCode")] public string tableCode = "";
    public string description;
    public string descriptionFullPath;
    public string descriptionExt;
    [XmlAttribute()] public bool visible = true;
    public string iconKey = "";
    public string comment = "";

    /// <summary>
    /// Written as an element named attr; it is created eagerly, like behaviour, so neither is null
    /// on a new item.
    /// </summary>
    [XmlElement("attr")] public ItemAttributes attributes = new();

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
