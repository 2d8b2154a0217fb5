using System;
using System.Xml.Serialization;

// ***********************************************************
// ***** TABLE MODEL 15.0 ************************************
// ***********************************************************

namespace galrarix.Schema.Table
{
	#region Version 3.0.8565.26472

	// **********************************************************************************
	// **** TableModelCategory **********************************************************
	// **********************************************************************************

	// This is the base type (of the main properties in TableModel)
	[Serializable]
  [XmlType(Namespace = "Schema.Table", TypeName = "TableCat")]
  public enum Category // Table Category Main Type Key
	{
	  /// <summary>
	  /// The gap keeps Global at 90 and Shared at 91, and the user tables start at 101.
	  /// </summary>
	  None = 0,
	  
    Table = 1,
    View = 2,
    Task = 3,

		// * Global 90 - Exclusively for Users / Groups Tables
		Global = 90,
		Shared = 91,				// Across Analytics will transfer (to Main DB)
		Users = 101,
		UserGroups = 102
	} 
  #endregion
}
