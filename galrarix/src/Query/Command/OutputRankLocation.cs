/*
 * Placement of a rank output: Default at zero, Top or Bottom; XML type QueryOutputRankLocation,
 * JSON by member name.
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace galrarix.Query.Command
{
  #region Version 3.1.8619.26314

  [Serializable]
  [XmlType(Namespace = "Query.Output", TypeName = "QueryOutputRankLocation")]
  [JsonConverter(typeof(StringEnumConverter))]
  public enum OutputRankLocation
  {
    Default = 0,
    Top = 1,
    Bottom = 2
  } // QueryOutputRankLocation
  #endregion
}
