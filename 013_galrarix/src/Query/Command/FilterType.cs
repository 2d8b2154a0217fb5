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
	} // Function
  #endregion
}
