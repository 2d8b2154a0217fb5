/*
 * Node kind in a field hierarchy, folder or field, with None at zero; XML type HierarchyCategory
 * in namespace Types.Hierarchy, JSON by member name.
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace galrarix.Types.Field
{
	#region Version 3.0.8558.28793
	// **********************************************************************************
	// ***** HierarchyCategory **********************************************************
	// **********************************************************************************
	[Serializable]
	[XmlType(Namespace = "Types.Hierarchy", TypeName = "HierarchyCategory")]
	[JsonConverter(typeof(StringEnumConverter))]

	public enum HierarchyCategory
	{
		None = 0,
		Folder = 1,
		Field = 2
	}
	#endregion
}
