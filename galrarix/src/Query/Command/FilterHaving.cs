using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace galrarix.Query.Command
{
  /// <summary>
  /// The JSON uses member names. The numbers differ from OutputFunction, for example Minimum is 4
  /// there.
  /// </summary>
  [JsonConverter(typeof(StringEnumConverter))]
  public enum FilterHaving
  {
    None = 0,

    Sum = 1,
    Count = 2,
    Min = 3,
    Max = 4,
    Average = 5,
    SumDistinct = 6,
    CountDistinct = 7,
    AverageDistinct = 8,
    Include = 9         // in the HAVING section as written (the condition already holds an aggregate)
  } // Function
}
