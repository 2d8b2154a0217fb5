using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace galrarix.Schema.CustomTable
{
    [Serializable]
    [XmlType(Namespace = "Schema.CustomTable", TypeName = "CustomTableList")]
    public class List
    {
        [XmlElement("Item")]
        public List<Item> items = new List<Item>();

        public List() { }

        public void Add(Item xitem)
        {
            items.Add(xitem);
        }
    }
}
