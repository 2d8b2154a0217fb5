/*
 * Named colour for published output, written to JSON by name and to XML as QueryPublishColor.
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace galrarix.Query.Publish
{
  // ********************************************************* 
	// ***** QueryPublishColor ** ******************************
	// *********************************************************
	[Serializable]
	[XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishColor")]
  [JsonConverter(typeof(StringEnumConverter))]
  public enum Color
  {
    Default = 0,
    /// <summary>
    /// Members after Default take implicit values that count up by one, so Red is 1 and DarkGrey is
    /// 19; inserting a member renumbers all later ones.
    /// </summary>
    Red,
    Blue,
    Sky,
    Green,
    Yellow,
    Orange,
    Brown,
    Purple,
    Black,
    Grey,
    White,
		DarkRed,
		DarkBlue,
		DarkGreen,
		DarkYellow,
		DarkOrange,
		DarkBrown,
		DarkPurple,
		DarkGrey
	} // QueryPublishColor

}
