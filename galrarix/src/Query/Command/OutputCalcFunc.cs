/*
 * Calculation applied to an output column, serialized to XML as QueryOutputCalcFunc and to JSON by
 * member name; its members follow FilterCalcFunc apart from Rank.
 */
using System;
using System.Xml.Serialization;
using galrarix.Library;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace galrarix.Query.Command
{
  #region Version 3.1.8616.25262

  [Serializable]
  [XmlType(Namespace = "Query.Output", TypeName = "QueryOutputCalcFunc")]
  [JsonConverter(typeof(StringEnumConverter))]
  public enum OutputCalcFunc
  {
    None = 0,
    SubString = 1,
  
    DateYear = 2,
    DateYearQuarter = 3,
    DateYearMonth = 4,
    DateQuarter  = 5,
    DateMonth = 6,
    DateWeek = 7,
    DateWeekSunday = 8,
    DateWeekMonday = 9,
    DateWeekDay = 10,
    DateDay = 11,
    DateDayOfYear = 12,
    DateTime = 13,
    DatePart = 14,
    TimePart = 15,
    HourPart = 16,
    /// <summary>
    /// Rank takes 17, so DateTimeUtc is 18 here but 17 in FilterCalcFunc.
    /// </summary>
    Rank = 17,
		DateTimeUtc = 18
	}
  #endregion
}
