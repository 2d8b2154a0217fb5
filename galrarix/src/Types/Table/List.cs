/*
 * Serializable table list with index access, add and remove; items are written as repeated
 * TableItem elements, and the indexer is left out of the XML.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace galrarix.Types.Table;

[XmlType(Namespace = "Types.Table", TypeName = "TableList")]
[Serializable()]
public class List
{
    [XmlElement("TableItem")] public List<Item> items = new();

    public List()
    {
    }

    [XmlIgnore()]
    public Item this[int index]
    {
        get => items[index];
        set => items[index] = value;
    }

    public void Add(Item xitem)
    {
        items.Add(xitem);
    }

    public void Remove(Item xitem)
    {
        items.Remove(xitem);
    }
}
