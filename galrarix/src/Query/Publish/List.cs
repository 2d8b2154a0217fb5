/*
 * Holds the published items as an XML-serializable list, with lookups by group and code or by a
 * combined unique code. It also round-trips the whole list to local files, http(s) URLs and
 * strings. The same class provides the reference scans that walk these items.
 */
using System;
using System.Collections.Generic;

namespace galrarix.Query.Publish
{
  [Serializable()]
  [System.Xml.Serialization.XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishList")]
  public partial class List
  {
    //
    // Items
    //
    /// <summary>
    /// attributes
    /// </summary>
    [System.Xml.Serialization.XmlElement("PublishItem")]
    public List<Item> items = new List<Item>();
    /// <summary>
    /// Kept out of the XML so that items is the only serialized content; an index out of range
    /// throws as List&lt;T&gt; does.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    public Item this[int index]
    {
      get { return items[index]; }
      set { items[index] = value; }
    }

    //---------------------------------------------------------------------------------
    // Constructor
    //---------------------------------------------------------------------------------
    public List()
    {
    }

    //---------------------------------------------------------------------------------
    // Add
    //---------------------------------------------------------------------------------
    /// <summary>
    /// Add
    /// </summary>
    public void Add(Item PublishItem)
    {
      items.Add(PublishItem);
    }

    //---------------------------------------------------------------------------------
    // Find
    //---------------------------------------------------------------------------------
    /// <summary>
    /// Find
    /// </summary>
    /// <param name="group"></param>
    /// <param name="code"></param>
    /// <returns></returns>
    public bool Find(string group, string code)
    {
      // Convenience overload that discards the found item.
      Item xItem;
      return Find(group, code, out xItem);
    }

    //---------------------------------------------------------------------------------
    // Find
    //---------------------------------------------------------------------------------
    /// <summary>
    /// Find
    /// </summary>
    /// <param name="group"></param>
    /// <param name="code"></param>
    /// <param name="xItem"></param>
    /// <returns></returns>
    public bool Find(string group, string code, out Item xItem)
    {
      xItem = null;
      // Returns the first item whose group and code both equal the arguments, ignoring case; xItem
      // stays null when none does.
      for (int i = 0; i < this.items.Count; i++)
      {
        if (this.items[i].group.Equals(group, StringComparison.OrdinalIgnoreCase) && this.items[i].code.Equals(code, StringComparison.OrdinalIgnoreCase))
        {
          xItem = this.items[i];
          return true;
        }
      }
      return false;
    }

    //---------------------------------------------------------------------------------
    // Find
    //---------------------------------------------------------------------------------
    /// <summary>
    /// Find
    /// </summary>
    /// <param name="uniqueCode"></param>
    /// <param name="xItem"></param>
    /// <returns></returns>
    public bool Find(string uniqueCode, out Item xItem)
    {
      xItem = null;
      for (int i = 0; i < this.items.Count; i++)
      {
        // An item with a group is matched as group.code, so group Sales with code Q1 matches
        // sales.q1. An item with an empty group is matched by its code alone.
        if (this.items[i].group.Length > 0 && (this.items[i].group + "." + this.items[i].code).Equals(uniqueCode, StringComparison.OrdinalIgnoreCase))
        {
          xItem = this.items[i];
          return true;
        }
        if (this.items[i].group.Length == 0 && this.items[i].code.Equals(uniqueCode, StringComparison.OrdinalIgnoreCase))
        {
          xItem = this.items[i];
          return true;
        }
      }
      return false;
    }

    //---------------------------------------------------------------------------------
    // SerializeFileRead
    //---------------------------------------------------------------------------------
    /// <summary>
    /// SerializeFileRead
    /// </summary>
    public List SerializeFileRead(string filename)
    {
      // http and https names are fetched as an XML document and its markup is deserialized from a
      // string; any other name is read as a local file.
      if (filename.ToLower().StartsWith("http://") || filename.ToLower().StartsWith("https://"))
      {
        System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
        doc.Load(filename);
        string buffer = doc.InnerXml;
        return SerializeStringRead(buffer);		  
      }
      return (List)galrarix.Library.Serialize.XmlFileRead(filename, this.GetType());
    }

    //---------------------------------------------------------------------------------
    // SerializeStringRead
    //---------------------------------------------------------------------------------
    /// <summary>
    /// SerializeStringRead
    /// </summary>
    /// <param name="buffer"></param>
    /// <returns></returns>
    public List SerializeStringRead(string buffer)
    {
      // An empty string yields a new empty list instead of a deserialization attempt.
      if (buffer.Length == 0) return new List();
      return (List)galrarix.Library.Serialize.XmlStringRead(buffer, this.GetType());
    }

    //---------------------------------------------------------------------------------
    // SerializeFileWrite
    //---------------------------------------------------------------------------------
    /// <summary>
    /// SerializeFileWrite
    /// </summary>
    /// <param name="filename"></param>
    public void SerializeFileWrite(string filename)
    {
      galrarix.Library.Serialize.XmlFileWrite(filename, this);
    }

    //---------------------------------------------------------------------------------
    // SerializeStringWrite
    //---------------------------------------------------------------------------------
    /// <summary>
    /// SerializeStringWrite
    /// </summary>
    /// <returns></returns>
    public string SerializeStringWrite()
    {
      return galrarix.Library.Serialize.XmlStringWrite(this);
    }
  }
}
