/*
 * Aggregate or special handling for an output column, serialized to XML as QueryOutputFunction and
 * to JSON by member name.
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace galrarix.Query.Command
{
  #region Version 3.0.8568.23662
  // **********************************************************************************
  [Serializable]
  [XmlType(Namespace = "Query.Output", TypeName = "QueryOutputFunction")]
  [JsonConverter(typeof(StringEnumConverter))]
  public enum OutputFunction
  {
	  None = 0,
    /// <summary>
    /// Sum is 1 here, 3 in OutputMode and 2 in OutputShowTotal, so map between these enums by name.
    /// </summary>
    Sum = 1,
    Count = 2,
	Average = 3,
    Minimum = 4,
    Maximum = 5,
    SumDistinct = 6,
    CountDistinct = 7,
    AverageDistinct = 8,
    Expression = 9,    
    DrillLink = 10,    
    SubQuery = 11,
		LookupCode = 12,
		LookupDesc = 13
	}
  #endregion
}
