using System;
using System.Xml.Serialization;

namespace galrarix.Schema.CustomTable
{
    /// <summary>
    /// A custom table: a table definition of a product kept in the system database (Main.Update) and
    /// injected into the product at run time (Main.RuntimeTableUpdate), with its own event modules.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "Schema.CustomTable", TypeName = "CustomTableItem")]
    public class Item : IComparable<Item>
    {
        [XmlAttribute]
        public string code = "";
        [XmlAttribute]
        public string productCode = "";
        [XmlAttribute]
        public string tableCode = "";
        [XmlAttribute]
        public int dependencyOrder;
        [XmlAttribute]
        public bool enabled = true;
        public string comments = "";

        public galrarix.Schema.Table.Item tableItem = new galrarix.Schema.Table.Item();
        public Location location = new Location();

        public galrarix.Schema.Process.Module onEventStartUp = new galrarix.Schema.Process.Module();
        public galrarix.Schema.Process.Module onEventUserLogon = new galrarix.Schema.Process.Module();
        public galrarix.Schema.Process.Module onEventUserLogoff = new galrarix.Schema.Process.Module();
        public galrarix.Schema.Process.Module onEventTableInit = new galrarix.Schema.Process.Module();
        public galrarix.Schema.Process.Module onEventPreProcess = new galrarix.Schema.Process.Module();
        public galrarix.Schema.Process.Module onEventPostProcess = new galrarix.Schema.Process.Module();
        public galrarix.Schema.Process.Module onEventOther = new galrarix.Schema.Process.Module();

        public Item() { }

        public Item(string code, string tableCode, string description, string productCode, string comments)
        {
            this.code = code;
            this.tableCode = tableCode;
            this.productCode = productCode;
            this.comments = comments;
            this.tableItem.code = tableCode;
            this.tableItem.description.xntext = description;
        }

        /// <summary>
        /// Same order as the settings keys (product, dependency order, code), so that a table is
        /// injected after the tables it depends on.
        /// </summary>
        public int CompareTo(Item other)
        {
            int c = string.Compare(this.productCode, other.productCode, StringComparison.OrdinalIgnoreCase);
            if (c != 0) return c;
            c = this.dependencyOrder.CompareTo(other.dependencyOrder);
            if (c != 0) return c;
            return string.Compare(this.code, other.code, StringComparison.OrdinalIgnoreCase);
        }

        public Item SerializeStringRead(string buffer)
        {
            if (buffer.Length == 0) { return new Item(); }
            return (Item)galrarix.Library.Serialize.XmlStringRead(buffer, this.GetType());
        }

        /// <summary>
        /// Where the table is shown in the product's table hierarchy: under a table or a folder when
        /// enabled, else in the default custom folder; not at all when not visible.
        /// </summary>
        [Serializable]
        [XmlType(Namespace = "Schema.CustomTable", TypeName = "CustomTableLocation")]
        public class Location
        {
            [XmlAttribute]
            public bool visible = true;
            [XmlAttribute]
            public bool enabled;
            [XmlAttribute]
            public Guid tableID = Guid.Empty;
            [XmlAttribute]
            public Guid hierarchyID = Guid.Empty;

            public Location() { }
        }
    }
}
