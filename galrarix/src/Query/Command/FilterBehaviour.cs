/*
 * Filter behaviour value, written to JSON by member name through StringEnumConverter rather than
 * as a number.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace galrarix.Query.Command
{
  [JsonConverter(typeof(StringEnumConverter))]
  public enum FilterBehaviour
  {
    None = 0,
    Single = 1,
    Hide = 2
  } // FilterBehaviour
}
