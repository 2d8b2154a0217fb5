/*
 * Chart colour scheme with Default at zero, written to XML by member name as
 * QueryPublishChartDataColors, so renaming a member breaks reading older XML.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Query.Publish
{
  #region Version 4.4.8869.30491
  // ********************************************************* 
	// ***** QueryPublishChartDataColors ***** *****************
	// *********************************************************
	[Serializable]
	[XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishChartDataColors")]
  public enum ChartDataColors
  {
    Default = 0,
    Blue = 1,
    Grey = 2,
    Red = 3,
    Soft = 4,
    Bright = 5
	} // ChartDataColors
  #endregion
}
