/*
 * Holds a collection of foundry items for XML storage, read from a local path or an http/https URL
 * through the shared Serialize helper.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace galrarix.Schema.Foundry {
    public class List
    {
        // registry items
        public List<Item> items = new List<Item>();

        // Serialization Methods

        // serialize
        public void SerializeFileWrite(string filename)
        {
            galrarix.Library.Serialize.XmlFileWrite(filename, this);
        }
        public string SerializeStringWrite()
        {
            return galrarix.Library.Serialize.XmlStringWrite(this);
        }
        /// <summary>
        /// An empty buffer gives an empty list; a null buffer throws at Length.
        /// </summary>
        public List SerializeStringRead(string buffer)
        {
            if (buffer.Length == 0)
                return new List();
            return (List)galrarix.Library.Serialize.XmlStringRead(buffer, GetType());
        }
        public List SerializeFileRead(string filename)
        {
            // Unlike Item.SerializeFileRead, no table order is set on the loaded items here.
            if (filename.ToLower().StartsWith("http://") ||
                    filename.ToLower().StartsWith("https://"))
            {
                // The URL document is turned back into XML text and parsed by the string reader,
                // which returns a new List rather than filling this one.
                var xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.Load(filename);
                var buffer = xmlDoc.InnerXml;
                return SerializeStringRead(buffer);
            }

            return (List)galrarix.Library.Serialize.XmlFileRead(filename, GetType());
        }
    }
}
