using System;
using System.ServiceModel;

namespace galrarix.Service.Contract
{
	/// <summary>
	/// The start-up handshake the Gateway makes with a remote service (ServiceDetailsGet, ServiceAuthentication,
	/// ServiceStartup, ServiceManifestGet), Ping, and the polling of asynchronous jobs (ResponsePole, ResponseKillJob).
	/// </summary>
	public partial class Host : IDisposable
	{
		private galrarix.Client.Settings.Service.Item _ServiceItem()
		{
			return galrarix.Client.Settings.EnvironmentService.serviceItem;
		}

		/// <summary>The service's description, with the engine's version and build.</summary>
		[OperationContract]
		public string ServiceDetailsGet(out string version, out string versionBuild)
		{
			version = this._core.client.app.version.ToString();
			versionBuild = this._core.client.app.versionBuild.ToString();
			return _ServiceItem() == null ? "" : _ServiceItem().description;
		}

		[OperationContract]
		public string Ping(string buffer)
		{
			return buffer;
		}

		[OperationContract]
		[return: MessageParameter(Name = "description")]
		public string Ping2(out string version, out string versionBuild)
		{
			return ServiceDetailsGet(out version, out versionBuild);
		}

		/// <summary>Checks the client's service password (a secure packet) against the channel's; "" when it matches.</summary>
		[OperationContract]
		public string ServiceAuthentication(byte[] buffer)
		{
			try
			{
				galrarix.Types.Security.RemoteServiceAuthentication packet = galrarix.Types.Security.Library.UnwrapSecureServiceAuthPacket(buffer);
				string password = _ServiceItem() == null ? "" : _ServiceItem().channel.password;
				return (packet.password ?? "") == (password ?? "") ? "" : "The service password is not valid";
			}
			catch (Exception ex)
			{
				return "Service authentication failed: " + ex.Message;
			}
		}

		/// <summary>Starts the engine (System Database, products) and hands back the service's external addresses.</summary>
		[OperationContract]
		public bool ServiceStartup(out string errorMessage, out string externalServiceUrl, out string externalApplicationUrl, out string externalRestUrl)
		{
			galrarix.Client.Settings.Service.Item serviceItem = _ServiceItem();
			externalServiceUrl = serviceItem == null ? "" : serviceItem.apiServiceExternalURL;
			externalApplicationUrl = serviceItem == null ? "" : serviceItem.applicationServiceExternalURL;
			externalRestUrl = serviceItem == null ? "" : serviceItem.restServiceExternalURL;
			errorMessage = "";
			if (this._core.server.alreadyStarted) return true;
			return this._core.server.Startup(out errorMessage);
		}

		/// <summary>The manifest of the service's products (XmlBinary, compressed).</summary>
		[OperationContract]
		public bool ServiceManifestGet(out byte[] manifestStream)
		{
			galrarix.Schema.Manifest.ProductList manifest;
			bool ok = new galrarix.Schema.Manifest.Main(this._core).GetManifest(out manifest);
			manifestStream = galrarix.Library.Serialize.XmlBinaryWrite(manifest, true);
			return ok;
		}

		/// <summary>
		/// The state of an asynchronous job: false once the job is unknown (expired); its result and data once it has
		/// completed, data null while it runs. The data is the job's answer in the form its starting operation gives it
		/// (already serialized, a query packet as QueryExecuteByBlock answers it, else the output as zipped XML).
		/// </summary>
		[OperationContract]
		public bool ResponsePole(out bool result, out byte[] data, Guid id)
		{
			result = false;
			data = null;
			galrarix.Schema.Response.Item response = this._core._threadResponse.FindID(id);
			if (response == null) return false;
			if (response.complete)
			{
				result = response.result;
				if (response.tag is byte[]) data = (byte[])response.tag;
				else if (response.tag is galrarix.Query.Data.Packet) data = galrarix.Library.Serialize.BinaryArrayWrite(new galrarix.Query.Library.SerializeFastDataPacket((galrarix.Query.Data.Packet)response.tag), true);
				else data = galrarix.Library.Zip.NetZip(response.tag == null ? "" : galrarix.Library.Serialize.XmlStringWrite(response.tag));
				this._core._threadResponse.FreeID(id);
			}
			return true;
		}

		/// <summary>Stops an asynchronous job and forgets it.</summary>
		[OperationContract]
		public bool ResponseKillJob(Guid id)
		{
			galrarix.Schema.Response.Item response = this._core._threadResponse.FindID(id);
			if (response == null) return false;
			try
			{
				if (response.thread != null && response.thread.IsAlive) response.thread.Abort();
			}
			catch { }
			this._core._threadResponse.FreeID(id);
			return true;
		}

		/// <summary>A webhook the service received (HostRestWebhook), for a signed-in user; XmlBinary, uncompressed, as the Gateway reads it.</summary>
		[OperationContract]
		public bool ServerWebhookFind(out byte[] itemStream, Guid userSessionID, string findThis, string findMode, string options)
		{
			itemStream = null;
			if (!this._core.server.userSession.FindID(userSessionID)) return false;
			galrarix.Types.Webhook.Item item = HostRestWebhook.FindItem(findMode, findThis);
			if (item == null) return false;
			itemStream = galrarix.Library.Serialize.XmlBinaryWrite(item, false);
			return true;
		}

		/// <summary>A server setting by its key, for a signed-in user (XmlBinary, compressed).</summary>
		[OperationContract]
		public bool ServerSettingsFind(out byte[] itemStream, Guid userSessionID, string code)
		{
			itemStream = null;
			if (!ServerSettingsCheckUserSessionId(userSessionID)) return false;
			galrarix.Server.Settings.Item item;
			if (!this._core.server.settings.Find(code, out item)) return false;
			itemStream = galrarix.Library.Serialize.XmlBinaryWrite(item, true);
			return true;
		}

		/// <summary>
		/// Runs a query (a Query.Command.Packet: session and query) and answers its status and results with all rows
		/// (no row blocks, so the Gateway needs no further pages).
		/// </summary>
		[OperationContract]
		public bool QueryExecuteByBlock(out byte[] resultPacketStream, byte[] queryPacketStream)
		{
			galrarix.Query.Command.Packet request = (galrarix.Query.Command.Packet)galrarix.Library.Serialize.XmlBinaryRead(queryPacketStream, typeof(galrarix.Query.Command.Packet), true);
			galrarix.Query.Data.Packet packet = new galrarix.Query.Data.Packet();
			if (!this._core.server.userSession.FindID(request.userSessionID))
				packet.queryStatus = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.AccessDenied, "", "Server user session has been terminated. Try signing in again", "");
			else
			{
				new galrarix.Query.Process(this._core).Execute(request.userSessionID, request.queryItem, true, out packet.dataResults);
				if (request.queryItem.status != null) packet.queryStatus = request.queryItem.status;
			}
			resultPacketStream = galrarix.Library.Serialize.BinaryArrayWrite(new galrarix.Query.Library.SerializeFastDataPacket(packet), true);
			return true;
		}
	}
}
