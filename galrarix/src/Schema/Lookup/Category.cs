/*
 * Short-backed lookup sources numbered 0 to 5 and serialized as LookupCategory, with Auto as the
 * zero default.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Schema.Lookup
{
    [Serializable]
    [XmlType(Namespace = "Schema.Lookup", TypeName = "LookupCategory")]
    public enum Category : short
    {
        Auto = 0,
        Sql = 1,
        FixedList = 2,
        Script = 3,
        HierarchyFixed = 4,
        HierarchyLazyLoading = 5,
    }
}
