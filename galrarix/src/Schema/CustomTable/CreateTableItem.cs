using System;
using System.Xml.Serialization;

namespace galrarix.Schema.CustomTable
{
    /// <summary>
    /// Parameters of Main.CreateBase: a new linked table built from an SQL (or MDX) command on the
    /// product's primary connection.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "Schema.CustomTable", TypeName = "CreateTableItem")]
    public class CreateTableItem
    {
        public string productCode = "";
        public string tableCode = "";
        public string tableDescription = "";
        public string sqlCmd = "";
        public bool isMDX;
        public string initialCatalog = "";
        public string connectionStringParams = "";

        public CreateTableItem() { }
    }
}
