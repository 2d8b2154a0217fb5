/*
 * Holds an ordered, GUID-tagged collection of form items and moves it to and from XML through
 * files, web addresses or strings. The read methods return a List and leave the instance they are
 * called on unchanged, so callers must use the returned object.
 */
namespace galrarix.FormDesigner
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using galrarix.Library;

    [Serializable()]
    [XmlType(TypeName = "List", Namespace = "FormDesigner")]
    public class List
    {
        [XmlAttribute]
        public Guid ID = Guid.NewGuid();

        [XmlElement("FormItems")]
        public List<FormItem> items = new List<FormItem>();

        public List()
        {
        }

        public void Add(galrarix.FormDesigner.FormItem xitem)
        {
            this.items.Add(xitem);
        }

        public bool Find(string id, out galrarix.FormDesigner.FormItem xItem)
        {
            // Set before the loop so the out parameter is null whenever no item matches.
            xItem = null;
            for (int i = 0; i < this.items.Count; i++)
            {
                // The match is ordinal and case-insensitive, and the first match wins. With ids
                // "A1" and "a1" stored, Find("a1") returns the "A1" item.
                if (this.items[i].id.Equals(id, StringComparison.OrdinalIgnoreCase))
                if (this.items[i].id.Equals(id, StringComparison.OrdinalIgnoreCase))
                {
                    xItem = this.items[i];
                    return true;
                }
            }
            return false;
        }

        public galrarix.FormDesigner.List SerializeFileRead(string filename)
        {
            if (filename.ToLower().StartsWith("http://") || filename.ToLower().StartsWith("https://"))
            {
                System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
                xDoc.Load(filename);
                string xBuffer = xDoc.InnerXml;
                return this.SerializeStringRead(xBuffer);
            }
            return (galrarix.FormDesigner.List)Serialize.XmlFileRead(filename, this.GetType());
        }

        public galrarix.FormDesigner.List SerializeStringRead(string buffer)
        {
            // An empty buffer yields a new empty List and no deserialization is attempted.
            if (buffer.Length == 0)
            {
                return new galrarix.FormDesigner.List();
            }
            return (galrarix.FormDesigner.List)Serialize.XmlStringRead(buffer, this.GetType());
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
