/*
 * Chart legend placement; Right is zero, so an unset field puts the legend on the right. XML type
 * QueryPublishLegendPosition.
 */
using System;
using System.Xml.Serialization;


namespace galrarix.Query.Publish
{
  // ********************************************************* 
	// ***** QueryPublishLegendPosition ***** ******************
	// *********************************************************
	[Serializable]
	[XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishLegendPosition")]
  public enum ChartLegendPosition
  {
    Right = 0,
    Left = 1,
    Top = 2,
    Bottom = 3
	} // Legend Position
}
