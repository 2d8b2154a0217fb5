/*
 * Marks a schema entry as a plain field or a join, with None at zero; stored as a short, XML type
 * FieldCategory, JSON by member name.
 */
using System;
using System.Xml.Serialization;
using galrarix.Library;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace galrarix.Schema.Field
{
	// **********************************************************************************
  // ***** Category *******************************************************************
  // **********************************************************************************
  [Serializable]
  [XmlType(Namespace = "Schema.Field", TypeName = "FieldCategory")]
  [JsonConverter(typeof(StringEnumConverter))]

  public enum Category : short
  {
    None = 0,
    Field = 1,
    Join = 2
	} // Category

}
