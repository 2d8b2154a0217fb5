/*
 * Holds custom field items in one XML list, each written as a FieldItem element, with indexer
 * access and linear lookups. One pair of Find overloads matches an item's codeUnique; the other
 * matches product and table codes. Both compare case-insensitively and return the first hit in
 * list order. Reading and writing go through the shared Serialize helper, and URL file names are
 * loaded as an XmlDocument first.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using galrarix.Library;

namespace galrarix.Schema.CustomField
{
    [Serializable]
    [XmlType(Namespace = "Schema.CustomField", TypeName = "CustomFieldList")]
    public class List
    {
        // XML Element Content
        [XmlElement("FieldItem")]
        public List<Item> items = new List<Item>();

        // Shortcut access
        [XmlIgnore]
        public Item this[int index]
        {
            // An index outside 0..Count-1 throws from the underlying List.
            get { return items[index]; }
            set { items[index] = value; }
        }

        // Constructor
        public List()
        {
        }

        // Add
        public void Add(Item PublishItem)
        {
            // No duplicate check is made, so the same codeUnique can be added twice, and Find then
            // returns only the earlier item.
            items.Add(PublishItem);
        }

        // Locate CustomFieldItem
        public bool Find(string unquieCode)
        {
            Item xItem;
            return Find(unquieCode, out xItem);
        }
        public bool Find(string unquieCode, out Item xItem)
        {
            // Example: "P1.CUST.<guid>" matches an item with productCode "p1", tableCode "Cust"
            // and that field ID, because the case of every part, including the GUID's hex letters,
            // is ignored.
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].codeUnique.Equals(unquieCode, StringComparison.OrdinalIgnoreCase))
                {
                    xItem = items[i];
                    return true;
                }
            }
            xItem = null;
            return false;
        }
        public bool Find(string productCode, string tableCode)
        {
            Item xItem;
            return Find(productCode, tableCode, out xItem);
        }
        public bool Find(string productCode, string tableCode, out Item xItem)
        {
            // Only the first item for a product/table pair is returned, even when several custom
            // fields share that table.
            xItem = null;
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].productCode.Equals(productCode, StringComparison.OrdinalIgnoreCase) &&
                        items[i].tableCode.Equals(tableCode, StringComparison.OrdinalIgnoreCase))
                {
                    xItem = items[i];
                    return true;
                }
            }
            return false;
        }

        // various serialization methods
        public List SerializeFileRead(string filename)
        {
            // As in Item, the URL test is case-insensitive and the result is a new List rather
            // than this one.
            if (filename.ToLower().StartsWith("http://") ||
                    filename.ToLower().StartsWith("https://"))
            {
                var xmlDoc = new XmlDocument();
                xmlDoc.Load(filename);
                var buffer = xmlDoc.InnerXml;
                var dict = SerializeStringRead(buffer);
                return dict;
            }
            else
            {
                var dict = (List)Serialize.XmlFileRead(filename, GetType());
                return dict;
            }
        }
        public List SerializeStringRead(string buffer)
        {
            // An empty buffer gives an empty list instead of a parse attempt.
            if (buffer.Length == 0)
                return new List();
            return (List)Serialize.XmlStringRead(buffer, GetType());
        }
        public void SerializeFileWrite(string filename)
        {
            Serialize.XmlFileWrite(filename, this);
        }
        public string SerializeStringWrite()
        {
            return Serialize.XmlStringWrite(this);
        }
    }
}
