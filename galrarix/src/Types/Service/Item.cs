/*
 * Describes one service: its code, category, enabled flag, alias codes, descriptions, version,
 * channel and the products it offers. Nested objects are created eagerly, and the three-argument
 * constructor also copies description into descriptionUnique.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using galrarix.Schema;

namespace galrarix.Types.Service;

[XmlType(Namespace = "Types.Service", TypeName = "ServiceItem")]
[Serializable()]
public class Item
{
    [XmlAttribute()] public string code;
    [XmlAttribute()] public Category category;
    [XmlAttribute()] public bool enabled;
    [XmlAttribute()] public string aliasCodes = "";
    public string description;
    public string descriptionUnique;
    public Schema.Version version = new();
    public Channel.Item channel = new();
    public Product.List product = new();

    public Item()
    {
    }

    public Item(Category category, string code, string description)
    {
        this.category = category;
        this.code = code;
        this.description = description;
        descriptionUnique = description;
    }
}
