/*
 * Short-backed property data types serialized as PropertyDataType; with no explicit values, String
 * is 0 and DataSourceName is 10 by position.
 */
using System;
using System.Xml.Serialization;


namespace galrarix.Schema.Property
{
    [Serializable]
    [XmlType(Namespace = "Schema.Property", TypeName = "PropertyDataType")]
    public enum DataType : short
    {
        String,
        Integer,
        Decimal,
        Boolean,
        Date,
        DateTime,
        ServerName,
        MsSqlServerName,
        Folder,
        FileName,
        DataSourceName,
    }
}
