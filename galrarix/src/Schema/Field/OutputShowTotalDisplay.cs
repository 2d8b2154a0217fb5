/*
 * Display total choice, stored as a short; its five members have the same numbers as Auto through
 * Count in OutputShowTotal, so those five cast across unchanged.
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace galrarix.Schema.Field
{
  // **********************************************************************************
  // ***** FieldShowTotalDisplay ******************************************************
  // **********************************************************************************
  [Serializable]
  [XmlType(Namespace = "Schema.Field", TypeName = "FieldShowTotalDislay")]
  [JsonConverter(typeof(StringEnumConverter))]

  public enum OutputShowTotalDisplay : short
  {
    Auto = 0,
    None = 1,
    Sum = 2,
    Average = 3,
    Count = 4
  } // OutputShowTotalDisplay
}
