/*
 * Report colour style, XML type QueryPublishReportStyle, with explicit values 0 to 19 whose names
 * and numbers match the implicit ones in Color, for example Red 1 and DarkGrey 19; any cast
 * between the two enums relies on that match.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Query.Publish
{
  #region Version 3.0.8568.23484

  // ********************************************************* 
	// ***** QueryPublishReportStyle ***** *********************
	// *********************************************************
	[Serializable]
	[XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishReportStyle")]
  public enum ReportStyle
  {
    Default = 0,
    Red = 1,
    Blue = 2,
    Sky = 3,
    Green = 4,
    Yellow = 5,
    Orange = 6,
    Brown = 7,
    Purple = 8,
    Black = 9,
    Grey = 10,
    White = 11,
    DarkRed = 12,
    DarkBlue = 13,
    DarkGreen = 14,
    DarkYellow = 15,
    DarkOrange = 16,
    DarkBrown = 17,
    DarkPurple = 18,
    DarkGrey = 19
	} // ReportStyle
  #endregion
}
