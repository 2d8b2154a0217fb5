/*
 * Solution host environments, General 0 and OfficeExcel 1, serialized as SolutionHostEvironment.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Schema.Solution
{
	[Serializable]
	[XmlType(Namespace="Schema.Solution", TypeName="SolutionHostEvironment")]
		public enum HostEnvironment
		{
			General = 0,
			OfficeExcel
		}
}
