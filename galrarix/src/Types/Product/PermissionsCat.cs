/*
 * Product permission categories; every member has an explicit integer, so reordering members never
 * changes their numeric values.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Types.Product;

[Serializable]
[XmlType(Namespace = "Types.Product", TypeName = "ProductPermissionsCat")]
public enum PermissionsCat
{
    QueryBuilder = 1,
    Solutions = 5,
    WriteBack = 10,
    Publish = 15,
    Browser = 20,
    CustomTables = 91,
}
