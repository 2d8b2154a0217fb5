/*
 * Lookup column sort order, 0 for None, serialized to XML as LookupColumnSort.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Schema.Lookup
{
    [Serializable]
    [XmlType(Namespace = "Schema.Lookup", TypeName = "LookupColumnSort")]
    public enum ColumnSort
    {
        None = 0,
        Acsending = 1,
        descending = 2
    }
}
