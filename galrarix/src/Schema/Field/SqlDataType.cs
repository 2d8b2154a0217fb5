/*
 * Lists the SQL column types a field can take. XML writes it under the name FieldSqlDataType, and
 * JSON writes its member names as strings instead of numbers.
 */
using System;
using System.Xml.Serialization;
using galrarix.Library;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace galrarix.Schema.Field
{
  #region Version 3.0.8561.25502
  // **********************************************************************************
  // ***** FieldSqlDataType ***********************************************************
  // **********************************************************************************
  [Serializable]
  [XmlType(Namespace = "Schema.Field", TypeName = "FieldSqlDataType")]
  [JsonConverter(typeof(StringEnumConverter))]

  public enum SqlDataType : short
  {
    /// <summary>
    /// The underlying type is short.
    /// </summary>
    None = 0,
    /// <summary>
    /// The short values and the names are both persisted identities, numbers where the enum is
    /// stored numerically and names in JSON and XML, so existing members keep both.
    /// </summary>
    Char = 1,
    Text = 2,
	  Xml = 3,
    Integer = 4,
    Decimal = 5,
    Currency = 6,
    Boolean = 7,
    Date = 8,
    DateTime = 9,
	  DateTimeUTC = 10,
    DateTimeSmall = 11,
	  DateTimeSmallUTC = 12,
    Time = 13,
    Binary = 14,
	  GUID = 15,
    /// <summary>
    /// New types belong after the last member with the next number.
    /// </summary>
    VarChar = 16
  } // SqlDataType
  #endregion
}
