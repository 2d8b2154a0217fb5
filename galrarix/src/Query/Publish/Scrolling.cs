/*
 * Scrolling choice for published output: Auto at zero, the value of an unset field, then Yes and
 * No; XML type QueryPublishScrolling.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Query.Publish
{
  #region Version 4.6.8911.28884

  // ********************************************************* 
	// ***** QueryPublishScrolling *** **************************
	// *********************************************************
	[Serializable]
	[XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishScrolling")]
  public enum Scrolling
  {
    Auto = 0,
    Yes = 1,
    No = 2
	} // Scrolling
  #endregion
}
