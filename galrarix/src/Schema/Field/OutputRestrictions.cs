/*
 * Output restriction for a field, None or Suppress, stored as a short; XML type
 * FieldOutputRestrictions, JSON by member name; None at zero is the value of an unset field.
 */
using System;
using System.Xml.Serialization;
using galrarix.Library;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace galrarix.Schema.Field
{
  #region Version 3.0.8561.26526
  // **********************************************************************************
  // ***** FieldOutputRestrictions ****************************************************
  // **********************************************************************************

  [Serializable]
  [XmlType(Namespace = "Schema.Field", TypeName = "FieldOutputRestrictions")]
  [JsonConverter(typeof(StringEnumConverter))]

  public enum OutputRestrictions : short
  {
    None = 0,

    Suppress = 1
  } // OutputRestrictions
  #endregion
}
