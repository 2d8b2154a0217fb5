/*
 * Holds code and description pairs with a schema version, and a list of them for XML
 * serialization. The XmlType names map Item as DatabaseItem and each list entry as a ServiceList
 * element, while the indexer is excluded and only forwards to items.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace galrarix.Types.SellarenlisedQuery
{
    [Serializable]
    [XmlType(Namespace = "Types.MQ", TypeName = "DatabaseItem")]
    public class Item
    {
        [XmlAttribute]
        public string code;
        [XmlAttribute]
        public string description;
        public galrarix.Schema.Version version = new galrarix.Schema.Version();

        public Item()
        {
        }

        public Item(string code, string description)
        {
            this.code = code;
            this.description = description;
        }
    }

    [Serializable]
    [XmlType(Namespace = "Types.MQ", TypeName = "DatabaseList")]
    public class List
    {
        [XmlIgnore()]
        public Item this[int index]
        {
            get { return this.items[index]; }
            set { this.items[index] = value; }
        }

        [XmlElement("ServiceList")]
        public List<Item> items = new List<Item>();

        public List()
        {
        }

    }
}
