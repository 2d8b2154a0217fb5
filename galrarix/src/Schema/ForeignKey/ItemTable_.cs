/*
 * Serializable shapes for one side of a foreign key: a table named by schema, name and constraint
 * name, holding its key columns in order as ItemColumn entries.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace galrarix.Schema.ForeignKey
{
  [Serializable]
  [XmlType(Namespace = "Schema.ForeignKey")]
  public class ItemColumn
  {
    [XmlAttribute]
    public Guid ID;
    [XmlAttribute]
    public short ordinal;
    [XmlAttribute]
    public string name = "";
    [XmlAttribute]
    public string nameProtected = "";
  }

  [Serializable]
  [XmlType(Namespace = "Schema.ForeignKey")]
  public class ItemTable
  {
    [XmlAttribute]
    public Guid ID;
    /// <summary>
    /// Not an XML attribute. Guid.Empty makes the import append the join field instead of placing
    /// it at a field.
    /// </summary>
    public Guid positionJoinOnFieldID;

    [XmlAttribute]
    public string constriantName = "";
    [XmlAttribute]
    public string schema = "";
    [XmlAttribute]
    public string name = "";
    public List<ItemColumn> items = new List<ItemColumn>();

    public void Add(ItemColumn xitem)
    {
      items.Add(xitem);
    }
  }
}
