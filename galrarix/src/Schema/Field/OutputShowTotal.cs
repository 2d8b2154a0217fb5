/*
 * Kind of total shown for an output field, stored as a short; XML type FieldShowTotal, JSON by
 * member name.
 */
using System;
using System.Xml.Serialization;
using galrarix.Library;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace galrarix.Schema.Field
{
  #region Version 3.0.8561.25790
  // **********************************************************************************
  // ***** FieldShowTotal *************************************************************
  // **********************************************************************************
  [Serializable]
  [XmlType(Namespace = "Schema.Field", TypeName = "FieldShowTotal")]
  [JsonConverter(typeof(StringEnumConverter))]

  public enum OutputShowTotal : short
	{
	  Auto = 0,
	  None = 1,
    Sum = 2,
	Average = 3,
    Count = 4,
    /// <summary>
    /// The @ prefix lets keywords serve as member names; the serialized names are plain false and
    /// true, as strings rather than booleans.
    /// </summary>
    @false = 5,
    @true = 6,
    Min = 7,
    Max = 8,
		Group = 9

  } // End ShowTotal
  #endregion
}
