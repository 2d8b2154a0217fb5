/*
 * Reports the outcome of a scripting call with a success flag, error code and message, an object
 * type label and returned Data.
 */
using System;
using System.Xml.Serialization;

namespace galrarix.Types.Scripting.Packet
{
	[Serializable()]
	[XmlType(Namespace = "Types.Scripting.Packet", TypeName = "Status")]
	public class Status
	{
		public Guid ID;
		public bool status;
		public string errorCode = "";
		public string errorMessage = "";
		public string objectType = "";
		public Data data = new Data();


		public Status()
		{
		}

		public Status(string errorCode, string errorMessage)
		{
			// In the error form status is set to false explicitly, and ID stays Guid.Empty.
			this.status = false;
			this.errorCode = errorCode;
			this.errorMessage = errorMessage;
		}
	}
}
