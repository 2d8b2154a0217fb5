using System;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace galrarix.Query.Command
{
  #region Version 3.0.8561.25982


  [JsonConverter(typeof(StringEnumConverter))]
  public enum FilterType
	{
	  /// <summary>
	  /// Written to JSON by name.
	  /// </summary>
	  None = 0,

    Prompt  = 1,
    // Filter kinds the SQL builder, the system queries and the drill-through window handle apart.
    Calculation = 2,
    Exp = 3,
    InvalidFilter = 4,
    Line = 5,
	} // Function
  #endregion
}
