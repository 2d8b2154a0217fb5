/*
 * Chart kind for published output; Bar is zero and so the value of an unset field. Serialized to
 * XML as QueryPublishChartType.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Query.Publish
{
  // ********************************************************* 
	// ***** QueryPublishChartType ***** ***********************
	// *********************************************************
	[Serializable]
	[XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishChartType")]
  public enum ChartType
  {
    Bar = 0,
    Line = 1,
    Pie = 2,
    Stacked = 3,
    Motion = 4,
    TimeLine = 5,
    Area = 6,
    TreeMap = 7
	} // ChartType

}
