/*
 * Publish output format, from RSS and Atom feeds to report, table, pivot, chart and Excel; RSS is
 * zero, so an unset field means RSS.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Query.Publish
{
	// ********************************************************* 
	// ***** QueryPublishOutputType** **************************
	// *********************************************************
	[Serializable]
	[XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishOutputType")]
  public enum OutputType
  {
    RSS = 0,
    Atom = 1,
    Report = 2,
    Table = 3,
    Pivot = 4,
    Chart = 5,
		TableSilverlight = 6, // not used anymore
		Excel = 7

	} // QueryPublishOutputType
}
