/*
 * Process statuses 0 to 5 in the Schema.Common XML namespace, under the enum's own type name.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Schema
{
    [Serializable]
	[XmlType(Namespace="Schema.Common")]
	public enum ProcessStatus
	{
		None = 0,
		Selected = 1,
		New = 2,
		Used = 3,
		NotDisplayed = 4,
		Unused = 5
	} 
	
}
