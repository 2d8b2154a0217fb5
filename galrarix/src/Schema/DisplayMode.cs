/*
 * Display modes with explicit values 0 to 3, serialized to XML as CommonDisplayMode.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Schema
{
    [Serializable]
	[XmlType(Namespace="Schema.DisplayMode",TypeName="CommonDisplayMode")]
	public enum DisplayMode
	{
		Raw = 0,
		Design = 1,
		Resolve = 2,
		SchemaCreate = 3
	}
}
