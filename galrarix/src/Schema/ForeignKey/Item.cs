/*
 * Foreign key record made of two table ends, plus a flag that List's linking pass sets once both
 * tables are found.
 */
using System;
using galrarix.Library;

namespace galrarix.Schema.ForeignKey
{
    [Serializable]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "Schema.ForeignKey")]
    public class Item
    {
        public bool resolved = false;
        public ItemTable table1 = new ItemTable();
        public ItemTable table2 = new ItemTable();
    }
}
