/*
 * Defines filter map entries and a list that holds them, finds them and moves them to and from
 * XML. Each entry is keyed by an optional group plus a code. Its unique code is "group.code", or
 * just the code when the group is empty. The list's lookups compare either the separate parts or
 * that joined form, ignoring case. Both types copy themselves by writing XML and reading it back,
 * so only serialized members survive a copy.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows.Forms;
using galrarix.Library;
using System.Reflection;
using galrarix.Schema;
using Newtonsoft.Json;

namespace galrarix.Query.FilterMap
{
    #region Filter Map 

    [System.Serializable()]
    [XmlType(Namespace = "Query", TypeName = "QueryFilterMapItem")]
    public class Item : IComparable<Item>
    {
        [XmlAttribute("group")]
        public string group = "";
        [XmlAttribute("code")]
        public string code = "";

        /// <summary>
        /// Not marked XmlIgnore, so it is written and read with the entry and kept by Clone.
        /// </summary>
        public string orginalCodeUnique = "";

        [XmlAttribute("category")]
        public string category = "";

        [XmlAttribute("enabled")]
        public bool enabled = true;

        [XmlAttribute("description")]
        public string description = "";

        [XmlIgnore]
        public string codeUnique
        {
            get
            {
                // Example: group "Sales" and code "Region" give "Sales.Region"; an empty group
                // gives just "Region".
                return this.group.Length == 0 ? this.code : this.group + "." + this.code;
            }
        }
        [XmlIgnore]
        public string codeUniqueRef
        {
            get
            {
                // Wraps the unique code, so "Sales.Region" becomes "#[Sales.Region]".
                return "#[" + this.codeUnique + "]";
            }
        }
        /// <summary>
        /// Splits at the first dot and reads no state of this entry. A position of -1 (no dot) or 0
        /// (leading dot) gives an empty group, so ".X" has no group.
        /// </summary>
        public string GetGroup(string uniqueCode)
        {
            int position = uniqueCode.IndexOf(".");
            if (position <= 0)
                return "";
            else
                return Strings.MidZ(uniqueCode, 0, position);
        }
        /// <summary>
        /// Counterpart of GetGroup. With no dot, or a dot in first place, the whole input comes
        /// back; otherwise the text after the first dot is taken with a length argument of 1000.
        /// </summary>
        public string GetCode(string uniqueCode)
        {
            int position = uniqueCode.IndexOf(".");
            if (position <= 0)
                return uniqueCode;
            else
                return Strings.MidZ(uniqueCode, position+1, 1000);
        }

        public string author = "";

        public string modifiedBy = "";
        public string comments = "";

        public string mapping = "";
        public string codePaths = "";

        public galrarix.Schema.Version version = new galrarix.Schema.Version();

        /// <summary>
        /// Per-run marker that List.ClearProcess resets to empty on every entry.
        /// </summary>
        public string procControl = "";

        public Item() { }

        public int CompareTo(Item other)
        {
            // The group is padded with spaces and passed to Strings.MidZ with start 0 and length
            // 15, so groups compare as equal-width columns before the code. The final comparison
            // is string.CompareTo, which follows the current culture.
            string left = Strings.MidZ((this.group + "                     "), 0, 15) + "." + this.code;
            string right = Strings.MidZ((other.group + "                     "), 0, 15) + "." + other.code;
            return left.CompareTo(right);
        }

        public string SerializeStringWrite()
        {
            try
            {
                return Serialize.XmlStringWrite(this);
            }
            catch (Exception e)
            {
                // Rethrows with the full type name and method name prefixed; only the message text
                // of the original exception is carried over.
                throw new Exception(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\n" + e.Message);
            }
        }
        public Item SerializeStringRead(string buffer)
        {
            // An empty buffer yields a fresh default entry instead of a parse. Either way a new
            // object is returned and this instance is left unchanged.
            if (buffer.Length == 0)
                return new Item();
            else
                return (Item)Serialize.XmlStringRead(buffer, this.GetType());
        }

        public Item Clone()
        {
            // Deep copy by XML round trip; a serializer failure surfaces as the exception rethrown
            // by SerializeStringWrite.
            return SerializeStringRead(SerializeStringWrite());
        }

        public override string ToString()
        {
            try
            {
                // Unlike SerializeStringWrite, a serializer failure is returned as its message
                // text instead of being thrown.
                return Serialize.XmlStringWrite(this);
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }
    }
    [System.Serializable()]
    [XmlType(Namespace = "Query", TypeName = "QueryFilterMapList")]
    public class List
    {
        /// <summary>
        /// Marked JsonIgnore and XmlIgnore so the entries appear only once, through the items
        /// field, in either serialized form.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        public Item this[int index]
        {

            get
            {
                return items[index];
            }

            set
            {
                items[index] = value;
            }
        }


        /// <summary>
        /// Public so XmlSerializer writes the entries. Order is insertion order and duplicates are
        /// allowed; the forward search in Find returns the first match.
        /// </summary>
        public List<Item> items = new List<Item>();

        public List() { }
        public void Add(Item item)
        {
            items.Add(item);
        }
        public void Remove(Item item)
        {
            items.Remove(item);
        }
        /// <summary>
        /// Both parts must match, ignoring case. If the forward enumeration throws, for example
        /// because the list changes during the loop or an entry's code is null, the search is
        /// repeated backwards by index. A second failure is swallowed, and null is returned, the
        /// same result as no match.
        /// </summary>
        public Item Find(string group, string code)
        {
            try
            {
                foreach (Item each in items)
                {
                    if (!each.code.Equals(code, StringComparison.OrdinalIgnoreCase))
                        continue;
                    else if (!each.group.Equals(group, StringComparison.OrdinalIgnoreCase))
                        continue;
                    else
                        return each;
                }
            }
            catch
            {
                try
                {
                    for (int i = items.Count - 1; i >= 0; i--)
                    {
                        Item each = items[i];
                        if (!each.code.Equals(code, StringComparison.OrdinalIgnoreCase))
                            continue;
                        else if (!each.group.Equals(group, StringComparison.OrdinalIgnoreCase))
                            continue;
                        else
                            return each;
                    }
                }
                catch
                {
                }
            }
            return null;
        }
        /// <summary>
        /// Same search against the joined codeUnique, so "sales.region" finds group "Sales", code
        /// "Region".
        /// </summary>
        public Item Find(string uniqueCode)
        {
            try
            {
                foreach (Item each in items)
                {
                    if (!each.codeUnique.Equals(uniqueCode, StringComparison.OrdinalIgnoreCase))
                        continue;

                    else
                        return each;
                }
            }
            catch
            {
                try
                {
                    for (int i = items.Count - 1; i >= 0; i--)
                    {
                        Item each = items[i];
                        if (!each.codeUnique.Equals(uniqueCode, StringComparison.OrdinalIgnoreCase))
                            continue;
                        else
                            return each;
                    }

                }
                catch
                {
                }
            }
            return null;
        }
        public void ClearProcess()
        {
            for (int i = 0; i < items.Count; i++)
            {
                items[i].procControl = "";
            }
        }

        public List SerializeFileRead(string filename)
        {
            // http and https addresses, checked without regard to case, are loaded through
            // XmlDocument and parsed from its text; anything else goes to Serialize.XmlFileRead as
            // a path. The result is a new list; this instance is not filled.
            if (filename.ToLower().StartsWith("http://") || filename.ToLower().StartsWith("https://"))
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.Load(filename);
                string buffer = doc.InnerXml;
                return SerializeStringRead(buffer);
            }

            return (List)Serialize.XmlFileRead(filename, this.GetType());
        }
        public List SerializeStringRead(string buffer)
        {
            // An empty buffer gives an empty list rather than a parse error.
            if (buffer.Length == 0)
                return new List();
            else
                return (List)Serialize.XmlStringRead(buffer, this.GetType());
        }
        public void SerializeFileWrite(string filename)
        {
            Serialize.XmlFileWrite(filename, this);
        }

        public string SerializeStringWrite()
        {
            return Serialize.XmlStringWrite(this);
        }


        public List Clone()
        {
            return SerializeStringRead(SerializeStringWrite());
        }
    }
    #endregion
}
