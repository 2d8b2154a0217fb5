/*
 * Groups what a script call receives: the user session, its Data arguments, two application
 * objects of unspecified type and a Status for the outcome.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Types.Scripting.Packet
{
	[Serializable()]
	[XmlType(Namespace = "Types.Scripting.Packet", TypeName = "Main")]
	public class Main
	{
		public Guid userSessionID;
		public object applicationObject;
		public object applicationParentWin;
		public Data data = new Data();
		public Status status = new Status();

		public Main()
		{
		}

		public Main(Guid userSessionID, Data data,
					object applicationObject, object applicationParentWin)
		{
			this.userSessionID = userSessionID;
			// The passed data replaces the default Data instance, so a null argument leaves data
			// null; status keeps its fresh default.
			this.data = data;
			this.applicationObject = applicationObject;
			this.applicationParentWin = applicationParentWin;
		}
	}
}
