/*
 * Wraps the untyped argument list used by the scripting packet types; args stays null until
 * assigned.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

namespace galrarix.Types.Scripting.Packet
{
	[Serializable()]
	[XmlType(Namespace = "Types.Scripting.Packet", TypeName = "Data")]
	public class Data
	{
		public ArrayList args;

		public Data()
		{
		}
	}
}
