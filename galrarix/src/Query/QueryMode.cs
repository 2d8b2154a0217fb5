/*
 * Mode of a query, Detail through Writeback, with None at zero; serialized to XML as QueryMode and
 * to JSON by member name.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace galrarix.Query
{
	// **********************************************************************************
  // **** Query Mode ******************************************************************
  // **********************************************************************************
  [Serializable]
  [XmlType(Namespace = "Query", TypeName = "QueryMode")]
  [JsonConverter(typeof(StringEnumConverter))]

  public enum QueryMode
  {
    /// <summary>
    /// JSON holds member names, so renaming a member breaks reading JSON saved with the old name.
    /// </summary>
    None = 0,
    Detail = 1,
    Summary = 2,
    Aggregation = 3,
    Reference = 4,
    Lookup = 5,
    Task = 6,
    Writeback = 7
  }
}
