/*
 * Where a schema resource is held, as a file or a blob, with None at zero; XML type
 * ResourceCategory, written by member name.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Schema.Resource
{
	#region Version 3.0.8564.27392
  // **********************************************************************************
	// **** SchemaResourceCategory - Schema.Resource *******************************
	// **********************************************************************************

	[Serializable]
	[XmlType(Namespace = "Schema.Resource", TypeName = "ResourceCategory")]
  public enum Category
  {
    None = 0,
    File = 1,
    Blob = 2
  }
  #endregion
}
