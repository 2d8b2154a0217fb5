/*
 * Carries a request to run a process item: user session, service, product, module and item codes,
 * a server-side flag and an argument list wrapped in a Data object. The full constructor fills
 * everything except ID and processID, which stay Guid.Empty until the caller sets them.
 */
using System;
using System.Xml.Serialization;
using System.Collections;

namespace galrarix.Types.Scripting.Packet
{
	[Serializable()]
	[XmlType(Namespace = "Types.Scripting.Packet", TypeName = "CallProcess")]
	public class CallProcess
	{
		public Guid ID;
		public Guid userSessionID;
		public Guid processID;

		public string serviceCode = "";
		public string productCode = "";
		public string processModuleCode = "";
		public string processItemCode = "";
		public bool serverSide;
		public Data data = new Data();

		public CallProcess()
		{
		}

		public CallProcess(Guid userSessionID, string serviceCode, string productCode, string processModuleCode, string processItemCode,
							bool serverSide, ArrayList args)
		{
			this.userSessionID = userSessionID;
			this.serviceCode = serviceCode;
			this.productCode = productCode;
			this.processModuleCode = processModuleCode;
			this.processItemCode = processItemCode;
			this.serverSide = serverSide;
			// args is stored by reference in the Data created by the field initializer, so later
			// changes to the caller's ArrayList show up in the packet.
			data.args = args;
		}
	}
}
