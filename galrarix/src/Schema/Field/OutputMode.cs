using System;
using System.Xml.Serialization;
using galrarix.Library;
using galrarix.Query.Data;
using galrarix.Query.Command;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace galrarix.Schema.Field
{
  #region Version 3.0.8561.25702

  // **********************************************************************************
  // ***** FieldOutputMode ************************************************************
  // **********************************************************************************
  /* Used by:
     * 
     *   +) QueryOutput -Count, Sum, Average, DistinctCount, DistinctSum, DistinctAverage
     *   +) Master Schema Field - Show Total for (Numeric and DateTime types)
     */

	// 1 - Leave existing outputs as intact
	// 2 - Allow Show AVERAGE instead of SUM

  
	[Serializable]
  [XmlType(Namespace = "Schema.Field", TypeName = "FieldOutputMode")]
  [JsonConverter(typeof(StringEnumConverter))]

  public enum OutputMode : short
	{
	  /// <summary>
	  /// Auto is 0 and None is 1, so an unset value is Auto, not None.
	  /// </summary>
	  Auto = 0,
	  None = 1,
    Count = 2,
    Sum = 3,
    Average = 4,
    CountDistinct = 5,
    SumDistinct = 6,
    AverageDistinct = 7,
    Minimum = 8,
    Maximum = 9
	} // OutputMode
  #endregion
}
