/*
 * Reason for a query status, with OK at zero so an unset field reads as OK; XML type
 * QueryStatusCategory.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Query.Status
{
  #region Version 3.2.8616.33039
  // ********************************************************* 
	// ***** QueryStatusCategory ***  ************** ***********
	// *********************************************************
	[Serializable]
  [XmlType(Namespace = "Query.Status", TypeName = "QueryStatusCategory")]
  public enum Category // Validation Status Reasons
	{
		OK = 0,
    Error = 1,
		ErrorInternal = 2,
		ErrorConnection = 3,
    InvalidProduct = 4,
    InvalidMode = 5,
    InvalidTable = 6,
    InvalidCodePath = 7,
    InvalidFilterValue = 8,
    InvalidOutput = 9,
		/// <summary>
		/// AccessDenied is 10 here but 2 in Constraint, so map these by name.
		/// </summary>
		AccessDenied = 10
	} // Category
  #endregion
}
