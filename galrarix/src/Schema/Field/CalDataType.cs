/*
 * Detailed data type of a field, stored as a short, serialized to XML as FieldCalDataType and to
 * JSON by member name.
 */
using System;
using System.Xml.Serialization;
using galrarix.Library;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace galrarix.Schema.Field
{
    #region Version 3.0.8563.26314
    [Serializable]
    [XmlType(Namespace = "Schema.Field", TypeName = "FieldCalDataType")]
    [JsonConverter(typeof(StringEnumConverter))]
    public enum CalDataType : short
    {
        None = 0,
        String = 1,
        Integer = 2,
        Decimal = 3,
        Currency = 4,
        Boolean = 5,
        Percentage = 6,
        Date = 7,
        DateTime = 8,
        Time = 9,
        TimeSec = 10,
        Period = 11,
        Binary = 12,
        BinaryPicture = 13,
        BinaryDocument = 14,
        BinarySound = 15,
        BinaryVideo = 16,
        GUID = 17,
        URL = 18,
        HTML = 19,
        Icon = 20,
        /// <summary>
        /// DateTimeUtc sits at 21, away from DateTime at 8, so sorting by value does not keep the
        /// date types together.
        /// </summary>
        DateTimeUtc = 21
    } // CalDataType
    #endregion
}
