using System;
using System.IO;
using System.ServiceModel;

namespace galrarix.Service.Contract
{
	/// <summary>
	/// Service management a remote Gateway calls (client-side product files, branding, data model upload, restart),
	/// resource and include files, two-factor capability, the Site Setup access checks the service's settings allow,
	/// and the writeback and Sellarenlised Query operations beside those in Host.Users.cs and Host.cs.
	/// </summary>
	public partial class Host : IDisposable
	{
		/// <summary>The client-side files of the products in the list that need an update, from the service's binary image (XmlBinary, uncompressed).</summary>
		[OperationContract]
		public bool ServiceManifestFilesGet(ref byte[] manifestStream)
		{
			galrarix.Schema.Manifest.ProductList productList = _Read<galrarix.Schema.Manifest.ProductList>(manifestStream);
			if (!new galrarix.Schema.Manifest.Main(this._core).GetManifestFiles(ref productList)) return false;
			manifestStream = galrarix.Library.Serialize.XmlBinaryWrite(productList, false);
			return true;
		}

		[OperationContract]
		public byte[] ServiceBrandingGet()
		{
			return _Write(this._core.client.app.branding);
		}

		/// <summary>An administrator's data model (.meta, compressed) saved into the service's metadata folder; it loads at the next restart.</summary>
		[OperationContract]
		public bool ServiceDataModelUpload(out string errorMessage, Guid adminUserSessionID, string fileName, byte[] compressedfileBuffer)
		{
			if (_SiteSetupUserSessionIsBad(adminUserSessionID, out errorMessage)) return false;
			if (string.IsNullOrEmpty(fileName) || fileName != Path.GetFileName(fileName) || !fileName.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
			{
				errorMessage = "Invalid data model file name '" + fileName + "'";
				return false;
			}
			galrarix.Library.Serialize.BinaryFileWriteAsByteArray(galrarix.Core.environment.directory.metaData + fileName, galrarix.Library.Zip.DecompressMemory(compressedfileBuffer));
			return true;
		}

		/// <summary>
		/// Restarts the engine in the service (products and settings read again). In command mode the service process
		/// ends once it has answered, for its host (the service manager) to start it again.
		/// </summary>
		[OperationContract]
		public bool ServiceRestart(out string errorMessage, Guid adminUserSessionID, bool commandModeRestart)
		{
			if (_SiteSetupUserSessionIsBad(adminUserSessionID, out errorMessage)) return false;
			if (commandModeRestart)
			{
				new System.Threading.Thread(() => { System.Threading.Thread.Sleep(1000); this._core.server.Shutdown(); Environment.Exit(0); }).Start();
				return true;
			}
			this._core.server.Shutdown();
			return this._core.server.Startup(out errorMessage);
		}

		/// <summary>Whether the service takes two-factor codes; attributes tells whether its settings allow them.</summary>
		[OperationContract]
		public bool UserTwoFactorMeta(out string attributes, string other)
		{
			attributes = (_ServiceItem() == null || _ServiceItem().allowTwoFactorAuth).ToString();
			return true;
		}

		/// <summary>
		/// A file of the service's resources folder, or the System image (Schema.Resource.Item, binary), named from the
		/// resources folder: the gateway asks for the System image as \..\Metadata\Image\System_Image.bin.
		/// </summary>
		[OperationContract]
		public byte[] ResourceFileGet(galrarix.Schema.Resource.ResourceRequest resourceRequest)
		{
			galrarix.Schema.Resource.Item item = new galrarix.Schema.Resource.Item(resourceRequest);
			string folder = Path.GetFullPath(galrarix.Core.environment.directory.serviceResources);
			string file = Path.GetFullPath(galrarix.Core.environment.directory.serviceResources + resourceRequest.code);
			bool systemImage = file.Equals(Path.GetFullPath(galrarix.Core.environment.directory.metaDataBinaryImage + "System_Image.bin"), StringComparison.OrdinalIgnoreCase);
			if ((!file.StartsWith(folder, StringComparison.OrdinalIgnoreCase) && !systemImage) || !File.Exists(file))
			{
				item.result.status = galrarix.Schema.Resource.Status.NotFound;
				item.result.message = "Resource not found: " + resourceRequest.code;
			}
			else item.result.buffer = galrarix.Library.Serialize.BinaryFileReadAsByteArray(file);
			return item.ToArray(resourceRequest.compressData);
		}

		/// <summary>A product's include file by ID ("FileID:id") or code; the message holds its file name.</summary>
		[OperationContract]
		public byte[] IncludeFileGet(galrarix.Schema.Resource.ResourceRequest resourceRequest)
		{
			galrarix.Schema.Resource.Item item = new galrarix.Schema.Resource.Item(resourceRequest);
			item.result.status = galrarix.Schema.Resource.Status.NotFound;
			galrarix.Schema.Product.Item productItem;
			if (!this._core.product.FindCode(resourceRequest.productCode, out productItem))
			{
				item.result.message = "Invalid Product Code " + resourceRequest.productCode;
				return item.ToArray(resourceRequest.compressData);
			}
			bool byID = resourceRequest.code.StartsWith("FileID:", StringComparison.OrdinalIgnoreCase);
			Guid id = byID ? galrarix.Library.Data.ValGuid(resourceRequest.code.Substring("FileID:".Length)) : Guid.Empty;
			foreach (galrarix.Schema.Hierarchy.Node node in productItem.includeFiles.hierarchy.GetFlatList())
			{
				if (node.category != galrarix.Schema.Hierarchy.Category.IncludeFile || node.includeFile.item == null) continue;
				galrarix.Schema.IncludeFile.Item file = node.includeFile.item;
				if (byID ? !file.ID.Equals(id) : !file.code.Equals(resourceRequest.code, StringComparison.OrdinalIgnoreCase)) continue;
				string path = productItem.includeFiles.GetInternalFilePath(file, false);
				item.result.message = path;
				if (!File.Exists(path)) break;
				item.result.buffer = galrarix.Library.Serialize.BinaryFileReadAsByteArray(path);
				item.result.status = galrarix.Schema.Resource.Status.OK;
				break;
			}
			if (item.result.status != galrarix.Schema.Resource.Status.OK && item.result.message.Length == 0) item.result.message = "Include file not found: " + resourceRequest.code;
			return item.ToArray(resourceRequest.compressData);
		}

		/// <summary>Site Setup from another machine: an administrator, on a service whose settings allow it.</summary>
		[OperationContract]
		public bool SiteSetupUserAccessCheck(Guid userSessionID, string other)
		{
			return _ServiceItem() != null && _ServiceItem().allowRemoteSiteSetup && !_SiteSetupUserSessionIsBad(userSessionID);
		}

		[OperationContract]
		public bool SiteSetupSettingsUserAccessCheck(Guid userSessionID, string other)
		{
			return _ServiceItem() != null && _ServiceItem().allowRemoteSiteSetupSettings && !_SiteSetupUserSessionIsBad(userSessionID);
		}

		/// <summary>The users remote Site Setup may not change (the service's settings).</summary>
		[OperationContract]
		public string SiteSetupProtectUserList(Guid userSessionID, string other)
		{
			if (_SiteSetupUserSessionIsBad(userSessionID) || _ServiceItem() == null) return "";
			return _ServiceItem().allowRemoteSiteSetupProtectUsers;
		}

		/// <summary>Clears the current sign-in records the licence counts.</summary>
		[OperationContract]
		public bool SiteSetupLicenseUsersCurrentClear(Guid userSessionID, string other)
		{
			if (_SiteSetupUserSessionIsBad(userSessionID)) return false;
			this._core.server.user.ClearSignInRecords();
			return true;
		}

		[OperationContract]
		public bool SiteSetupSyncBasedOnProductCheck(out string errorMessag, Guid userSessionID, string other)
		{
			return !_SiteSetupUserSessionIsBad(userSessionID, out errorMessag) && this._core.server.user.SyncBasedOnProductCheck(userSessionID, true, true);
		}

		/// <summary>A writeback batch sent as zipped XML (DataBatchRemoting), answered as zipped XML (StatusList); runs as WritebackExecuteBatch.</summary>
		[OperationContract]
		public bool WritebackExecuteBatch2(out byte[] statusBatchListStream, Guid userSessionID, byte[] dataListStream)
		{
			galrarix.WriteBack.DataBatchRemoting batch = (galrarix.WriteBack.DataBatchRemoting)galrarix.Library.Serialize.XmlStringRead(galrarix.Library.Zip.NetUnzip(dataListStream), typeof(galrarix.WriteBack.DataBatchRemoting));
			byte[] statusStream;
			bool ok = WritebackExecuteBatch(out statusStream, userSessionID, galrarix.Library.Serialize.BinaryArrayWrite(batch, true, true));
			statusBatchListStream = statusStream == null ? null : galrarix.Library.Zip.NetZip(galrarix.Library.Serialize.XmlStringWrite(_Read<galrarix.Types.Writeback.StatusList>(statusStream)));
			return ok;
		}

		[OperationContract]
		public bool WritebackSettingsUpdate(Guid userSessionID, byte[] tableSettingsStream)
		{
			string errorMessage;
			galrarix.Types.Writeback.Settings tableSettings = _Read<galrarix.Types.Writeback.Settings>(tableSettingsStream);
			tableSettings.serviceCode = "";
			return !_SessionIsBad(userSessionID, out errorMessage) && new galrarix.WriteBack.Generic(this._core).SettingsUpdate(userSessionID, tableSettings, out errorMessage);
		}

		[OperationContract]
		public bool WritebackSettingsFind(out byte[] tableSettingsStream, Guid userSessionID, string productCode, string tableCode)
		{
			tableSettingsStream = null;
			string errorMessage;
			galrarix.Types.Writeback.Settings tableSettings;
			if (_SessionIsBad(userSessionID, out errorMessage) || !new galrarix.WriteBack.Generic(this._core).SettingsFind(userSessionID, productCode, tableCode, out tableSettings)) return false;
			tableSettings.productCode = productCode;
			tableSettingsStream = _Write(tableSettings);
			return true;
		}

		[OperationContract]
		public bool SellarenlisedQueryTableOptionsSet(out string errorMessage, Guid userSessionID, Guid mqDatabaseId, Guid mqTableId, string options, string options2)
		{
			if (_SessionIsBad(userSessionID, out errorMessage)) return false;
			galrarix.SellarenlisedQuery.Database.List mqDbList = new galrarix.SellarenlisedQuery.Database.List(this._core);
			if (!mqDbList.SqlDatabaseListLoad(out errorMessage)) return false;
			galrarix.SellarenlisedQuery.Database.Item mqDbItem;
			if (!mqDbList.Find(mqDatabaseId, out mqDbItem))
			{
				errorMessage = "Cannot set options in Sellarenlised Query Table as Db as Id \r\nID: " + mqDatabaseId.ToString();
				return false;
			}
			mqDbItem.Sync(this._core, false);
			return mqDbItem.TableOptionsSet(userSessionID, mqTableId, options, out errorMessage);
		}

		[OperationContract]
		public bool SellarenlisedQueryTableUpdate(out string errorMessage, Guid userSessionID, Guid mqDatabaseId, byte[] mqTableItemStream, byte[] newSeedQueryItemStream, bool newMode, bool forceDataRefresh)
		{
			if (_SessionIsBad(userSessionID, out errorMessage)) return false;
			return new galrarix.SellarenlisedQuery.Table.Process(this._core).TableUpdate(out errorMessage, userSessionID, mqDatabaseId, mqTableItemStream, newSeedQueryItemStream, newMode, forceDataRefresh);
		}

		/// <summary>The table update on the engine's asynchronous runner; its package (errorMessage) polled through ResponsePole.</summary>
		[OperationContract]
		public Guid SellarenlisedQueryTableUpdateAsync(Guid userSessionID, Guid mqDatabaseId, byte[] mqTableItemStream, byte[] newSeedQueryItemStream, bool newMode, bool forceDataRefresh)
		{
			if (!this._core.server.userSession.FindID(userSessionID)) return Guid.Empty;
			return new galrarix.SellarenlisedQuery.Table.ProcessAsync(this._core, userSessionID, mqDatabaseId, mqTableItemStream, newSeedQueryItemStream, newMode, forceDataRefresh).id;
		}
	}
}
