/*
 * Outcome codes for custom-table operations, with None first as the zero default, serialized to
 * XML as CustomTableStatus.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Schema.CustomTable
{
    [Serializable]
    [XmlType(Namespace = "Schema.CustomTable", TypeName = "CustomTableStatus")]
    public enum Status
    {
        None,
        Error,
        InvalidProduct,
        TableCodeInUse,
        InvalidSessionID,
        IsDifferentVersionBuild
    }
}
