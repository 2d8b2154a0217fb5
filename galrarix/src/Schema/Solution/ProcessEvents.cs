/*
 * Wraps a solution's onExecute process event so it can go to XML or the fast binary stream. The
 * binary form holds only that one Event, and fixedID 371 identifies the type.
 */
namespace galrarix.Schema.Solution
{
	using System;
	using System.Xml.Serialization;
	using galrarix.Library;
	using galrarix.Library.SerializeFast;
	using galrarix.Library.SerializeFast.IO;
	using galrarix.Schema.Process;

	[Serializable]
	[XmlType(Namespace = "Schema.Solution", TypeName = "SolutionProcessEvents")]
	public class ProcessEvents : INxSerializable
	{
		public const short fixedID = 371;

		public Event onExecute = new galrarix.Schema.Process.Event();

		public ProcessEvents() { }

		void INxSerializable.Serialize(INxBinaryWriter w)
		{
			w.WriteObject(this.onExecute);
		}

		void INxSerializable.Deserialize(INxBinaryReader r)
		{
			this.onExecute = (galrarix.Schema.Process.Event)r.ReadObject();
		}
	}
}
