/*
 * Serializable set of counters for a product's tables, fields, lookups, validations, joins,
 * dictionaries and table folders; every count starts at zero, and nothing here fills or checks
 * them.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Types.Product
{
    [XmlType(Namespace = "Types.Product", TypeName = "ProductStats")]
    [Serializable()]
    public class Stats
    {
        public Guid ID;
        public int TableCount;
        public int TableHiddenCount;
        public int TableUnusedCount;
        public int FieldCount;
        public int FieldHiddenCount;
        public int FieldUnusedCount;
        public int FieldLookupsCount;
        public int FieldValidationCount;
        public int JoinsCount;
        public int DictionaryCount;
        public int TableFolderCount;
    }
}
