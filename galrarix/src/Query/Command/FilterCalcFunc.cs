/*
 * Calculation applied to a filter field, mostly date parts, serialized to XML as
 * QueryFilterCalcFunc and to JSON by member name.
 */
using System;
using System.Xml.Serialization;

using galrarix.Library;
using galrarix.Schema.Field;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

// *******************************************
namespace galrarix.Query.Command
{
  #region Version 3.0.8561.25982
  [Serializable]
  [XmlType(Namespace = "Query.Filter", TypeName = "QueryFilterCalcFunc")]
  [JsonConverter(typeof(StringEnumConverter))]
  public enum FilterCalcFunc
  {
    None = 0,
    SubString = 1,

    DateYear = 2,
    DateYearQuarter = 3,
    DateYearMonth = 4,
    DateQuarter = 5,
    DateMonth = 6,
    DateWeek = 7,
    /// <summary>
    /// Here DateWeekMonday is 8 and DateWeekSunday is 9, the reverse of OutputCalcFunc, so convert
    /// between the two by name, not by cast.
    /// </summary>
    DateWeekMonday = 8,
    DateWeekSunday = 9,
    DateWeekDay = 10,
    DateDay = 11,
    DateDayOfYear = 12,
    DateTime = 13,
    DatePart = 14,
    TimePart = 15,
    HourPart = 16,
    DateTimeUtc = 17
  } // FilterCalcFunc
  #endregion
}
