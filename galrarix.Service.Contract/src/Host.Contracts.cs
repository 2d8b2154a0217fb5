/*
 * Exposes the Host service's WCF operations for site setup, query execution, the field designer
 * and query builder, server-side process triggers and product lookups. All of them work on the
 * single Core instance that the constructor creates. Most operations follow the same path:
 * optionally validate the session, find the product through _core.product, walk to its table or
 * field, transfer the schema object into a transport type and serialize it to a byte array.
 * Failures come back as false, "" or an in-band error payload, and exceptions are logged through
 * galrarix.Debug.Log. QueryExecuteJava is different: it flattens query results into
 * separator-delimited text and can encrypt and compress it. The field list and hierarchy methods
 * first run table initialisation events, once globally and once per session per table, before they
 * transfer any fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using System.IO;
using Newtonsoft.Json;
using Md = galrarix.Types;
using Ps = galrarix.Types.Scripting.Packet;

namespace galrarix.Service.Contract 
{
	#region Contracts ------------------------------------------------------------------------------------------
	public partial class Host : IDisposable
    {

		// ===================================
		// =========== SiteSetup =============
		// ===================================
		#region // Contracts SiteSetup -------------------------------------------------------------------

		#region Product Settings
		[OperationContract(Name = "SiteSetupProductSettingsGet")]
		public bool SiteSetupProductSettingsGet(out string errorMessage, out byte[] dataStream, Guid userSessionID, string productCode, string mode, string other)
		{
			// Both out parameters are set before any return, so an early failure leaves the caller
			// with "" and null.
			errorMessage = "";
			dataStream = null;
			try
			{
				// _SiteSetupUserSessionIsBad fills errorMessage when it rejects the session, so
				// that message reaches the caller unchanged.
				if (_SiteSetupUserSessionIsBad(userSessionID, out errorMessage))
				{
					return false;
				}
				galrarix.Server.ProductSettings.Item productSettingsItem = new galrarix.Server.ProductSettings.Item();
				galrarix.Schema.Product.Item productItem;
				// An unknown product code returns false while errorMessage is still empty.
				if (!this._core.product.FindCode(productCode, out productItem))
				{
					return false;
				}

				// The mode is matched case-insensitively as a substring. An empty mode, or one
				// containing "global" or "none", selects the product's global runtime settings.
				// Any other mode serializes the empty Item constructed above. A null mode throws
				// here and ends in the outer catch.
				if (mode.ToLower().Contains("global") || mode.Length == 0 || mode.ToLower().Contains("none"))
				{
					productSettingsItem = productItem.properties.globalRuntimeSettings;
				}

				// Populate/Adjust property grid descriptions for command line
				if (mode.ToLower().Contains("cli"))
				{
					// The "cli" check is independent of the one above, so a mode such as
					// "global,cli" selects the global settings and also fills in their
					// descriptions. The empty catch means a failure while filling descriptions
					// still lets serialization go ahead.
					try
					{
						foreach (galrarix.Schema.Property.Item propertyItem in productSettingsItem.property.items)
						{
							// Only properties with null or empty description text get the
							// property-grid text from localization. Descriptions that are already
							// present are kept.
							if (propertyItem.description.xntext == null || propertyItem.description.xntext.Length == 0)
							{
								string descrPropGrid = propertyItem.DescriptionPropertyGridGet(this._core.localization);
								propertyItem.description.xntext = descrPropGrid;
							}
						}
					}
					catch { }
				}

				dataStream = galrarix.Library.Serialize.XmlBinaryWrite(productSettingsItem, true);
				return true;
			}
			catch (Exception exception)
			{
				// The message has the form "<type full name>.SiteSetupProductSettingsGet
				// :<exception message>". The same prefix is used for the log entry.
				errorMessage = GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + " :" + exception.Message;
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exception.Message);
				return false;
			}
		}
		#endregion

		#region Product User Mapping List Get
		/// <summary>
		/// The out parameters come in the order dataStream, then errorMessage, which is the reverse
		/// of SiteSetupProductSettingsGet. Callers must match each signature.
		/// </summary>
		[OperationContract(Name = "SiteSetupProductUserMappingListGet")]
		public bool SiteSetupProductUserMappingListGet(out byte[] dataStream, out string errorMessage, Guid userSessionID, string productCode, string other)
		{
			errorMessage = "";
			dataStream = null;
			try
			{
				if (_SiteSetupUserSessionIsBad(userSessionID, out errorMessage))
				{
					return false;
				}
				galrarix.Schema.Product.Item productItem;
				// This empty result with its row list is replaced by the out parameter of
				// UserMappingListGet before it is serialized.
				galrarix.Query.Data.Results dataResults = new galrarix.Query.Data.Results();
				dataResults.row = new galrarix.Query.Data.RowList();
				if (!this._core.product.FindCode(productCode, out productItem))
				{
					return false;
				}
				// UserMappingListGet supplies errorMessage itself when it fails.
				if (!productItem.UserMappingListGet(this._core, userSessionID, out dataResults, out errorMessage))
				{
					return false;
				}
				dataStream = galrarix.Library.Serialize.XmlBinaryWrite(dataResults, true);
				return true;
			}
			catch (Exception exception)
			{
				errorMessage = GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + " :" + exception.Message;
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exception.Message);
				return false;
			}
		}
		#endregion

		#region // Configuration ProductListGet()
		/// <summary>
		/// The caller's serviceCode is stamped onto every product item in the returned list.
		/// </summary>
		[OperationContract(Name = "SiteSetupProductListGet")]
		public bool SiteSetupProductListGet(out byte[] dataStream, out string errorMessage, Guid userSessionID, string serviceCode, bool connectedOnly, string other)
		{
			errorMessage = "";
			dataStream = null;
			try
			{
				if (_SiteSetupUserSessionIsBad(userSessionID, out errorMessage)) { return false; }
				galrarix.Types.Product.List productTypeList = new Md.Product.List();
				// When TransferSiteSetup fails, the method returns false with errorMessage left
				// empty. connectedOnly is passed straight through to it.
				if (this._core.product.TransferSiteSetup(this._core, userSessionID, out productTypeList, connectedOnly))
				{
					for (int i = 0; i < productTypeList.items.Count; i++)
					{
						productTypeList.items[i].serviceCode = serviceCode;
					}
					dataStream = galrarix.Library.Serialize.XmlBinaryWrite(productTypeList, true);
					return true;
				}
				return false;
			}
			catch (Exception exception)
			{
				errorMessage = GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + " :" + exception.Message;
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exception.Message);
				return false;
			}
		}
		#endregion

		#region // SiteSetup PropertyGet()
		/// <summary>
		/// No session check is made here. Keys are compared with case-sensitive ordinal Equals. An
		/// unknown key returns "" with an empty errorMessage, which looks the same as a known key
		/// whose value is empty.
		/// </summary>
		[OperationContract(Name = "SiteSetupPropertyGet")]
		public string SiteSetupPropertyGet(out string errorMessage, Guid userSessionID, string propKey, string other)
		{
			errorMessage = "";
			try
			{
				// ***** Machine specific. (User is not relevant) 
				if (propKey.Equals("ComputerName"))
				{
					return Environment.MachineName;
				}
				else if (propKey.Equals("Service.Started"))
				{
					return galrarix.Library.Strings.FormatObject(this._core.server.alreadyStarted);
				}
				else if (propKey.Equals("Service.Starting"))
				{
					return galrarix.Library.Strings.FormatObject(this._core.server.alreadyStarting);
				}
				else if (propKey.Equals("Service.TimeStarted"))
				{
					return galrarix.Library.Strings.FormatObject(this._core.server.timeStartedUTC);
				}
				else if (propKey.Equals("Service.Core.InstanceID"))
				{
					return galrarix.Library.Strings.FormatObject(this._core.server.instanceID);
				}
				else if (propKey.Equals("Stats.QueryTotal"))
				{
					return galrarix.Library.Strings.FormatObject(this._core.stats.queryTotal);
				}
				else if (propKey.Equals("Stats.QueryToday"))
				{
					return galrarix.Library.Strings.FormatObject(this._core.stats.queryToday);
				}
				else if (propKey.Equals("Service.Session.Count"))
				{
					// The session and product counts are turned into strings before FormatObject,
					// unlike the raw values returned above.
					return galrarix.Library.Strings.FormatObject(this._core.server.userSession.items.Count.ToString());
				}
				else if (propKey.Equals("Service.Product.Count"))
				{
					return galrarix.Library.Strings.FormatObject(this._core.product.items.Count.ToString());
				}
				else if (propKey.Equals("Service.Version"))
				{
					// This is the same value that SiteSetupVersion returns when siteSetupApiMode
					// is false.
					return this._core.client.app.version.ToString();
				}
				else if (propKey.Equals("Service.Instance.Title"))
				{
					return App.instance.GetTitle();
				}
				else if (propKey.Equals("Service.Instance.idNo"))
				{
					return App.instance.idNo;
				}
				else if (propKey.Equals("Service.API.URL"))
				{
					return galrarix.Client.Settings.EnvironmentService.serviceURL;
				}
				else if (propKey.Equals("Service.XBAP.URL"))
				{
					return galrarix.Client.Settings.EnvironmentService.applicationServiceURL;

				}
				else if (propKey.Equals("Service.Rest.URL"))
				{
					return galrarix.Client.Settings.EnvironmentService.restUrl;
				}
				else if (propKey.Equals("IP.Address"))
				{
					return galrarix.Library.Security.ComputerIpAddressGet();
				}
				else
				{
					return "";
				}
			}
			catch (Exception ex)
			{
				// Errors here are returned with an "ERR:" prefix and are not logged. A null
				// propKey ends up here as well.
				errorMessage = "ERR:" + ex.Message;
				return "";
			}
		}
		#endregion

		#region // Version()
		/// <summary>
		/// Callers get a fixed API version string when siteSetupApiMode is true, and the
		/// application version otherwise. A fixed fallback string is returned on any exception.
		/// </summary>
		[OperationContract(Name = "SiteSetupVersion")]
		public string SiteSetupVersion(bool siteSetupApiMode, string other)
		{
			try
			{
				// ***** Machine specific. (User is not relevant) 
				if (siteSetupApiMode)
				{
					return "01.000";
				}
				return this._core.client.app.version.ToString();
			}
			catch 
			{
				return "00.000"; 
			}
		}
		#endregion

		#endregion


		// ===================================
		// ============= Execute =============
		// ===================================
		#region QueryExecuteJava ----------------------------------------------------------------------------
		[OperationContract(Name = "QueryExecuteJava")]
        public byte[] QueryExecuteJava(string userSessionID, string queryXml, string options)
        {
			// Every outcome of this method is a byte payload, and errors are encoded in-band by
			// _SerializeError. An unparsable session string cannot yield a session, so Guid.Empty
			// is passed as the session for the error payload.
			if (!galrarix.Library.Data.IsGuid(userSessionID))
			{
				return _SerializeError(Guid.Empty, "Invalid Session ID " + userSessionID, options);
			}
			Guid sessionID = galrarix.Library.Data.ValGuid(userSessionID);
			try
			{
				galrarix.Query.Command.Item queryItem = new galrarix.Query.Command.Item();
				galrarix.Query.Data.Results dataResults;

				// 1. Serialize/Verify the query XML
				if (queryXml.Length == 0)
				{
					string message = "Please enter valid Query XML syntax.  XML Queries can be generated by using the Query Builder";
					return _SerializeError(sessionID, message, options);
				}
				try
				{
					// A parse failure returns an error payload that carries the parser's message.
					queryItem = queryItem.SerializeStringRead(queryXml);
				}
				catch (Exception exception)
				{
					string message = "Please check that the Query XML syntax is valid \r\n" + exception.Message;
					return _SerializeError(sessionID, message, options);
				}

				// 2. Execute the Query
				galrarix.Query.Process queryProcess = new galrarix.Query.Process(this._core);
				// A "|" is appended so the maxRows block always has a closing delimiter, even when
				// maxRows is the last option. The text FindBlock returns is converted with ValInt
				// into filter.top, overriding the top value in the query XML.
				if (options.Contains("maxRows="))
				{
					string leftStr; string rightStr;
					string workStr = options + "|";
					if (galrarix.Library.Strings.FindBlock("maxRows=", "|", ref workStr, out leftStr, out rightStr))
					{
						queryItem.filter.top = galrarix.Library.Data.ValInt(rightStr);
						queryItem.filter.topPercent   = false; // Do not want to allow this on command line , server will silently create problems
					}
				}					
                
				// Failure covers both Execute returning false and Execute leaving details null.
				// The message comes from queryItem.status and falls back to "unknown".
				if (!queryProcess.Execute(sessionID, queryItem, true, out dataResults) || queryItem.details == null)
				{
					string message = "";
					if (queryItem.status != null)
					{
						message = queryItem.status.message;
					}
					if (message.Length == 0)
					{
						message = "unknown";
					}
					return _SerializeError(sessionID, message, options);
				}

				// The results sent back are taken from the MainDetails on the query item, not from
				// the out parameter of Execute. A details object of another type throws here and
				// is reported through the catch.
				dataResults = ((galrarix.Query.Command.Objects.MainDetails)queryItem.details).dataResults;
				return _SerializeResults(sessionID, dataResults, options);
			}
			catch (Exception e)
			{
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message);
				string message = GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + " " + e.Message;
				return _SerializeError(sessionID, message, options);
			}
		}

		/// <summary>
		/// Output pipeline: build the delimited text, optionally pass it to EncryptTripleDES with
		/// the session ID text as the first argument, UTF-8 encode it, and then optionally compress
		/// it. Compression therefore applies to the encrypted text. Options are matched
		/// case-insensitively as substrings, so "Encrypt=TRUE" also triggers encryption.
		/// </summary>
		private byte[] _SerializeResults(Guid userSessionID, galrarix.Query.Data.Results dataResults, string options)
		{
			byte[] byteArray = null;
			if (options.Length > 0 && (options.ToLower().Contains("encrypt=true")))
			{
				byteArray = Encoding.UTF8.GetBytes(galrarix.Library.Data.EncryptTripleDES(userSessionID.ToString(), _SerializeDataResultsBuffer(dataResults)));
			}
			else
			{
				byteArray = Encoding.UTF8.GetBytes(_SerializeDataResultsBuffer(dataResults));
			}
			if (options.Length > 0 && (options.ToLower().Contains("compress=true")))
			{
				byteArray = galrarix.Library.Zip.CompressMemory(byteArray);
			}
			return byteArray;
		}

		/// <summary>
		/// Errors go through the same encrypt, encode and compress steps as results, so a client
		/// decodes both the same way. It then tells them apart by the leading "~err&lt;" or
		/// "~def&lt;" marker.
		/// </summary>
		private byte[] _SerializeError(Guid userSessionID, string errorMessage, string options)
		{
			byte[] byteArray = null;
			if (options.Length > 0 && (options.ToLower().Contains("encrypt=true")))
			{
				byteArray = Encoding.UTF8.GetBytes(galrarix.Library.Data.EncryptTripleDES(userSessionID.ToString(), _SerializeErrorBuffer(errorMessage)));
			}
			else
			{
				byteArray = Encoding.UTF8.GetBytes(_SerializeErrorBuffer(errorMessage));
			}
			if (options.Length > 0 && (options.ToLower().Contains("compress=true")))
			{
				byteArray = galrarix.Library.Zip.CompressMemory(byteArray);
			}
			return byteArray;
		}

		/// <summary>
		/// Produces three tokens, each preceded by character code 27: "~err&lt;",
		/// "Message=&lt;text&gt;" and "~err&gt;". The 1000 is only the StringBuilder's starting
		/// capacity. Longer messages make it grow.
		/// </summary>
		private string _SerializeErrorBuffer(string errorMessage)
		{
			int estimatedBufferSize = 1000;
			char breakChar = (char)27;
			string breakCharStr = breakChar.ToString();
			System.Text.StringBuilder textData = new System.Text.StringBuilder(estimatedBufferSize);
			textData.Append(breakCharStr + "~err<");
			textData.Append(breakCharStr + "Message=" + errorMessage);
			textData.Append(breakCharStr + "~err>");
			return textData.ToString();
		}

		/// <summary>
		/// Layout: a "~def" block with ColCount and RowCount, then a "~col" block with per-column
		/// keys, then a "~row" block. Every token is preceded by character 27. Rows have no
		/// separator of their own: cells follow one after another, so readers split rows by
		/// ColCount. For example, 2 columns and 3 rows give 6 cell tokens between "~row&lt;" and
		/// "~row&gt;".
		/// </summary>
		private string _SerializeDataResultsBuffer(galrarix.Query.Data.Results dataResults)
		{
			// Consider multi-byte characters and also that XML text will expand, allow for double size in estimate
			int estimatedBufferSize = 10000;
			// Initial capacity by row count: exactly 1 row gives 2048, fewer than 10 (including 0)
			// gives 10000, up to 100 gives 40000, up to 200 gives 100000, up to 1000 gives 200000,
			// and more than 1000 gives 100000. The builder grows past these as needed, so they
			// only affect reallocation.
			if (dataResults.row.items.Count == 1)
			{
				estimatedBufferSize = 2048;
			}
			else if (dataResults.row.items.Count < 10)
			{
				estimatedBufferSize = 10000;
			}
			else if (dataResults.row.items.Count <= 100)
			{
				estimatedBufferSize = 40000;
			}
			else if (dataResults.row.items.Count <= 200)
			{
				estimatedBufferSize = 100000;
			}
			else if (dataResults.row.items.Count <= 1000)
			{
				estimatedBufferSize = 200000;
			}
			else
			{
				estimatedBufferSize = 100000;
			}
		
			char breakChar = (char)27;
			string breakCharStr = breakChar.ToString();
			System.Text.StringBuilder textData = new System.Text.StringBuilder(estimatedBufferSize);

			textData.Append(breakCharStr + "~def<");
			textData.Append(breakCharStr + "ColCount=" + dataResults.column.items.Count.ToString());
			textData.Append(breakCharStr + "RowCount=" + dataResults.row.items.Count.ToString());
			textData.Append(breakCharStr + "~def>");

			textData.Append(breakCharStr + "~col<");
			int colNo = 0;
			foreach (galrarix.Query.Data.ColumnItem columnItem in dataResults.column.items)
			{
				// Column numbers are 1-based and appear in the keys as ":n=", for example
				// "Caption:2=Name".
				colNo = colNo + 1;
				// Check dupes of column caption and reappend unique colNo number to safeguard in client code
				for (int i = 0; i < colNo - 1; i++)
				{
					if (dataResults.column.items[i].caption.Equals(columnItem.caption))
					{
						for (int j = 1; j <= 100; j++)
						{
							bool captionIsDupe = false;
							string captionNew = columnItem.caption + " " + j.ToString();
							foreach (galrarix.Query.Data.ColumnItem columnItemCheck in dataResults.column.items)
							{
								if (columnItemCheck.caption.Equals(captionNew))
								{
									captionIsDupe = true;
									break;
								}
							}
							if (!captionIsDupe)
							{
								columnItem.caption = captionNew;
								break;
							}
						}
					}
				}
				string colNoStr = ":" + colNo.ToString() + "=";
				textData.Append(breakCharStr + "Col=" + colNo.ToString());
				textData.Append(breakCharStr + "DataTypeBase" + colNoStr + columnItem.dataTypeBase.ToString());
				textData.Append(breakCharStr + "DataType" + colNoStr + columnItem.dataType.ToString());
				textData.Append(breakCharStr + "Caption" + colNoStr + columnItem.caption);
				textData.Append(breakCharStr + "UniqueCode" + colNoStr + columnItem.uniqueCode);
			}
			textData.Append(breakCharStr + "~col>");

			textData.Append(breakCharStr + "~row<");
			foreach (galrarix.Query.Data.RowItem rowItem in dataResults.row.items)
			{
				// Cell positions are used to index column.items, so each row's cells are expected
				// in column order. Boolean columns go through ValBool and are written as "True" or
				// "False". Every other value goes through FormatObject.
				for (int col = 0; col < rowItem.cell.Count; col++)
				{
					if (dataResults.column.items[col].dataType == galrarix.Schema.Field.CalDataType.Boolean)
					{
						textData.Append(breakCharStr + galrarix.Library.Data.ValBool(rowItem.cell[col].value).ToString());
					}
					else
					{
						textData.Append(breakCharStr + galrarix.Library.Strings.FormatObject(rowItem.cell[col].value));
					}
				}
			}
			textData.Append(breakCharStr + "~row>");
			return textData.ToString();
		}




		/// <summary>
		/// Returns at once when the server has already started. App.ID is set to Rest only when no
		/// application ID has been set yet, and this happens before Startup so the server starts
		/// under that ID.
		/// </summary>
		private bool _Startup()
		{
			if (this._core.server.alreadyStarted) { return true; }
			string errorMessage = "";
			if (App.ID == App.AppID.Unknown)
			{
				App.ID = App.AppID.Rest;
			}
			if (!this._core.server.Startup(out errorMessage)) { return false; }
			return true;
		}

		/// <summary>
		/// Starts the server if needed, validates the token, and creates a session using the user's
		/// stored code and password under the JavaService app ID. It returns the session GUID as
		/// text, which is the form QueryExecuteJava expects. Any failure or exception returns "".
		/// </summary>
		[OperationContract]
		public string UserSessionCreateJava(string userToken)
		{
			Guid userSessionID = Guid.Empty;
			galrarix.Types.User.Details userDetails = new galrarix.Types.User.Details();
			try
			{
				this._Startup();
				galrarix.Server.User.Item userItem;
				if (!this._core.server.user.ValidateUser(userToken, "", out userItem)) { return ""; }

				string user		= userItem.code;
				string password = userItem.password;
				if (!this._core.server.user.SessionCreate(user, password, 0, App.AppID.JavaService, "", "", "", out userDetails)) { return ""; };
				return userDetails.userSessionID.ToString();
			}
			catch (Exception exception)
			{
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exception.Message);
				return "";
			}
		}
		#endregion ---------------------------------------------------------------------------------------------

		// ===================================
		// ========== Designer/Query =========
		// ===================================
		#region // Contracts Datasource (Response back to designer and query builder) ---------------------
		[OperationContract(Name = "FieldTechInfoGet")]
		public bool FieldTechInfoGet(out byte[] fieldTechInfoItemStream, Guid userSessionID, string productCode, Guid tableID, Guid fieldID)
		{
			// The field is looked up by its ID text in the table itself first. Only if that fails
			// are the tables linked from the table's Join fields with a non-empty linkID searched,
			// one level deep, and the first match is returned.
			fieldTechInfoItemStream = null;
			try
			{
				galrarix.Types.Field.ItemTechInfo fieldTechInfoItem;
				galrarix.Schema.Product.Item productItem;

				if (!this._core.product.FindCodeUnique(productCode, out productItem)) { return false; }

				galrarix.Schema.Table.Item tableItem;
				if (!productItem.table.FindID(tableID, out tableItem)) { return false; }

				if (tableItem.field.Transfer(fieldID.ToString(), out fieldTechInfoItem))
				{
					fieldTechInfoItemStream = galrarix.Library.Serialize.XmlBinaryWrite(fieldTechInfoItem, true);
					return true;
				}
				else // Check if the fieldID is at the parent level
				{
					// The empty catch makes any failure during the parent search fall through to
					// the final false.
					try
					{
						foreach (galrarix.Schema.Field.Item parentFieldItem in tableItem.field.items)
						{
							if (parentFieldItem.category == galrarix.Schema.Field.Category.Join && !parentFieldItem.linkID.Equals(Guid.Empty))
							{
								galrarix.Schema.Table.Item parentTableItem;
								if (productItem.table.FindID(parentFieldItem.linkID, out parentTableItem))
								{
									if (parentTableItem.field.Transfer(fieldID.ToString(), out fieldTechInfoItem))
									{
										fieldTechInfoItemStream = galrarix.Library.Serialize.XmlBinaryWrite(fieldTechInfoItem, true);
										return true;
									}
								}
							}
						}
					}
					catch { }
				}
				return false;
			}
			catch (Exception exception)
			{
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exception.Message);
				return false;
			}
		}

		/// <summary>
		/// This operation writes with BinaryArrayWrite, while the other operations here use
		/// XmlBinaryWrite. The client must read it with the matching binary reader.
		/// </summary>
		[OperationContract(Name = "FieldItemGet")]
		public bool FieldItemGet(out byte[] fieldItemStream, string productCode, string tableCode, string fieldCode)
		{
			fieldItemStream = null;
			try
			{
				galrarix.Types.Field.Item fieldTypeItem;
				if (!this.FieldItemGet(productCode, tableCode, fieldCode, out fieldTypeItem)) { return false; }
				fieldItemStream = galrarix.Library.Serialize.BinaryArrayWrite(fieldTypeItem, true);
				return true;
			}
			catch (Exception exception)
			{
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exception.Message);
				return false;
			}
		}

		/// <summary>
		/// This public overload is not a service operation. It walks product (by unique code), then
		/// table, then field by code, and transfers the field with a null first argument.
		/// </summary>
		public bool FieldItemGet(string productCode, string tableCode, string fieldCode, out galrarix.Types.Field.Item fieldTypeItem)
		{
			fieldTypeItem = null;
			try
			{
				galrarix.Schema.Product.Item productItem;
				if (!this._core.product.FindCodeUnique(productCode, out productItem)) { return false; }
				galrarix.Schema.Table.Item tableItem;
				if (!productItem.table.FindCode(tableCode, out tableItem)) { return false; }
				galrarix.Schema.Field.Item fieldItem;
				if (!tableItem.field.FindCode(fieldCode, out fieldItem)) { return false; }
				return fieldItem.Transfer(null, out fieldTypeItem);
			}
			catch (Exception exception)
			{
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exception.Message);
				return false;
			}
		}

		[OperationContract(Name = "FieldListGet")]
		public bool FieldListGet(out byte[] fieldListStream, Guid userSessionID, byte[] queryItemStream, bool showHiddenFields, bool mandatoryFilters, bool isRootTable)
		{
			fieldListStream = null;
			try
			{
				// The query arrives in the XmlBinaryWrite format and is read back with the
				// matching XmlBinaryRead.
				galrarix.Query.Command.Item queryItem = (galrarix.Query.Command.Item)galrarix.Library.Serialize.XmlBinaryRead(queryItemStream, typeof(galrarix.Query.Command.Item), true);
				galrarix.Types.Field.List fieldList;
				if (!this.FieldListGet(userSessionID, queryItem, out fieldList, showHiddenFields, mandatoryFilters, isRootTable)) { return false; }
				fieldListStream = galrarix.Library.Serialize.XmlBinaryWrite(fieldList, true);
				return true;
			}
			catch (Exception exception)
			{
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exception.Message);
				return false;
			}
		}

		/// <summary>
		/// Before transferring fields, the table's onInitialiseGlobal event runs if it has not yet
		/// reported initializeDone, and onInitialiseUser runs once per session for this table. Both
		/// happen before Transfer so the field list reflects what those events produce.
		/// </summary>
		public bool FieldListGet(Guid userSessionID, galrarix.Query.Command.Item queryItem, out galrarix.Types.Field.List fieldList, bool showHiddenFields, bool mandatoryFilters, bool isRootTable)
		{
			fieldList = null;
			try
			{
				galrarix.Schema.Product.Item productItem;
				if (!this._core.product.FindCodeUnique(queryItem.productCode, out productItem)) { return false; }
				galrarix.Schema.Table.Item tableItem;
				if (!productItem.table.FindCode(queryItem.tableCode, out tableItem)) { return false; }

				// Now the sophiscated part of onInitialiseGlobal execution !! Done First, only The Table Item Level (NOT the field level) !! So this also applies to File uploads
				if (!tableItem.processEvents.onInitialiseGlobal.initializeDone)
				{
					productItem.ProcessEventExecute(galrarix.Schema.Process.Module.ModCategory.Custom, tableItem.processEvents.onInitialiseGlobal, queryItem);
					// CustomFieldsCheck runs right after the global event so the field list is
					// rechecked after any changes the event made.
					tableItem.CustomFieldsCheck(); // In case there was some clean out !!
				}
				if (tableItem.processEvents.onInitialiseUser.Active())
				{
 				    // Happens once per table per session (Not once per table per service, that is why the user session is being used).
					// The onInitialiseGlobal supplied Parsing, the user session, and no external filtering (things are not inlined).
					string tableSessionRef = "[" + productItem.codeUnique + ":" + tableItem.code +  "]";
					galrarix.Server.UserSession.Item userSessionItem = null;
					this._core.server.userSession.FindID(userSessionID, out userSessionItem);
					// Check, lock, then check again. The unlocked check skips the lock once the
					// table is cached. The second check, inside the lock on the session item,
					// stops two concurrent requests for the same session from both running the
					// event.
					if (!userSessionItem.tableEventsProcessedCache.Contains(tableSessionRef))
					{
						lock (userSessionItem) // Avoid any possibility of duplicate calls from two processess running at once with the same user session/table
						{
							if (!userSessionItem.tableEventsProcessedCache.Contains(tableSessionRef))
							{
								// The marker is appended before the event runs, so the event is
								// not started again for this session even if it throws.
								userSessionItem.tableEventsProcessedCache = userSessionItem.tableEventsProcessedCache + tableSessionRef;  // No need for ToLower
								productItem.ProcessEventExecuteUserSession(tableItem.processEvents.onInitialiseUser, userSessionItem, queryItem, null, true);
							}
						}
					}
				}
				return tableItem.@field.Transfer(userSessionID, queryItem, out fieldList, showHiddenFields, mandatoryFilters, isRootTable);
			}
			catch (Exception exception)
			{
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exception.Message);
				return false;
			}
		}

		/// <summary>
		/// isRootTable is true only when no field is supplied. For a Join field, the field is found
		/// again by tableCode and ID in its own table, and the work then moves to the table its
		/// linkID points to. The initialisation events run for that joined table instead of the
		/// base table. A non-Join field stays on the query's base table and runs no events here.
		/// </summary>
		[OperationContract]
		public bool FieldHierarchyJoinGet(out byte[] fieldHierarchyStream, Guid userSessionID, byte[] queryItemStream, bool showHiddenFields, bool populateFieldDetails, galrarix.Types.Field.Item fieldTypeItem)
		{
			fieldHierarchyStream = null;
			try
			{
				galrarix.Query.Command.Item queryItem = (galrarix.Query.Command.Item)galrarix.Library.Serialize.XmlBinaryRead(queryItemStream, typeof(galrarix.Query.Command.Item), true);
				galrarix.Schema.Product.Item productItem;
				if (!this._core.product.FindCodeUnique(queryItem.productCode, out productItem)) { return false; }
				galrarix.Schema.Table.Item tableItem;
				if (!productItem.table.FindCode(queryItem.tableCode, out tableItem)) { return false; }

				// Now the sophiscated part of onInitialiseGlobal execution !! Done First, only The Table Item Level (NOT the field level) !! So this also applies to File uploads
				// In Case of a Join, do this for the Join table NOT the base table
				bool isRootTable = fieldTypeItem == null;
				if (fieldTypeItem != null && fieldTypeItem.category == galrarix.Schema.Field.Category.Join)
				{
					if (!productItem.table.FindCode(fieldTypeItem.tableCode, out tableItem)) { return false; }
					galrarix.Schema.Field.Item fieldItem;
					if (!tableItem.field.FindID(fieldTypeItem.ID, out fieldItem)) { return false; }
					if (fieldItem.category != galrarix.Schema.Field.Category.Join) { return false; } // Must be lookup, we are already populated at the root table level
					if (!productItem.table.FindID(fieldItem.linkID, out tableItem)) { return false; }

					if (!tableItem.processEvents.onInitialiseGlobal.initializeDone)
					{
						// Both events here run through a Resolver with processTestMode set.
						// Otherwise they follow the same global and per-session rules as
						// FieldListGet, with the Resolver's _userSession serving as both the cache
						// and the lock.
						galrarix.Library.Resolver resolver = new galrarix.Library.Resolver(userSessionID, productItem, tableItem, queryItem);
						resolver.processTestMode = true; // Server side
						productItem.ProcessEventExecute(galrarix.Schema.Process.Module.ModCategory.Custom, tableItem.processEvents.onInitialiseGlobal, queryItem, resolver);
						tableItem.CustomFieldsCheck(); // In case there was some clean out !!
					}
					if (tableItem.processEvents.onInitialiseUser.Active())
					{
						// Happens once per table per session (Not once per table per service, that is why the user session is being used).
						// The onInitialiseGlobal supplied Parsing, the user session, and no external filtering (things are not inlined).
						string tableSessionRef = "[" + productItem.codeUnique + ":" + tableItem.code + "]";
						galrarix.Library.Resolver resolver = new galrarix.Library.Resolver(userSessionID, productItem, tableItem, queryItem);
						if (!resolver._userSession.tableEventsProcessedCache.Contains(tableSessionRef))
						{
							lock (resolver._userSession) // Avoid any possibility of duplicate calls from two processess running at once with the same user session/table
							{
								if (!resolver._userSession.tableEventsProcessedCache.Contains(tableSessionRef))
								{
									resolver._userSession.tableEventsProcessedCache = resolver._userSession.tableEventsProcessedCache + tableSessionRef;  // No need for ToLower
									resolver.processTestMode = true; // Server side
									productItem.ProcessEventExecuteUserSession(tableItem.processEvents.onInitialiseUser, resolver._userSession, queryItem, resolver, true);
								}
							}
						}
					}
				}
				if (tableItem == null && !productItem.table.FindCode(queryItem.tableCode, out tableItem)) { return false; }
				string startCodePath = "";
				if (fieldTypeItem != null)
				{
					// The hierarchy starts at the supplied field's codePath, or at "" for the root
					// table.
					startCodePath = fieldTypeItem.codePath;
				}
				galrarix.Types.Field.Hierarchy fieldHierarchy;
				if (!tableItem.@field.Transfer(userSessionID, queryItem, out fieldHierarchy, showHiddenFields, isRootTable, startCodePath)) { return false; }
				// When details are not wanted, each node's fieldItem is cleared so that only the
				// node structure is serialized.
				if (!populateFieldDetails)
				{
					for (int i = 0; i < fieldHierarchy.nodes.Count; i++)
					{
						fieldHierarchy.nodes[i].fieldItem = null;
					}
				}
				fieldHierarchyStream = galrarix.Library.Serialize.XmlBinaryWrite(fieldHierarchy, true);
				return true;
			}
			catch (Exception exception)
			{
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exception.Message);
				return false;
			}
		}

		/// <summary>
		/// Unlike FieldHierarchyJoinGet, no initialisation events run here, and the hierarchy
		/// starts at the table's own code instead of a field path.
		/// </summary>
		[OperationContract]
		public bool FieldHierarchyGet(out byte[] fieldHierarchyStream, Guid userSessionID, byte[] queryItemStream, bool showHiddenFields, bool isRootTable, bool populateFieldDetails)
		{
			fieldHierarchyStream = null;
			try
			{
				galrarix.Query.Command.Item queryItem = (galrarix.Query.Command.Item)galrarix.Library.Serialize.XmlBinaryRead(queryItemStream, typeof(galrarix.Query.Command.Item), true);
				galrarix.Schema.Product.Item productItem;
				if (!this._core.product.FindCodeUnique(queryItem.productCode, out productItem)) { return false; }
				galrarix.Schema.Table.Item tableItem;
				if (!productItem.table.FindCode(queryItem.tableCode, out tableItem)) { return false; }

				//------------------
				// GOOGLE SHEETS TABLE ADD DYNAMIC "SHEETNNNNN"
				//------------------
				if (queryItem.productCode.Equals("System", StringComparison.OrdinalIgnoreCase) && tableItem.code.Equals("GoogleSheetTable"))
				{
					// For the System product's GoogleSheetTable, the "/Key" and "/Sheet" filter
					// values build a table code. For example, key "abc" and sheet "Q1" give
					// "GS_abc_Q1", and an empty sheet gives "GS_abc". If no such table exists, the
					// lookup falls back to the query's table code.
					string googleSheetId = queryItem.filter.FindCodePathValue("/Key", 0, 0, "").Trim();
					string googleSheetName = queryItem.filter.FindCodePathValue("/Sheet", 0, 0, "").Trim();
					string googleSheetQualifiedCode = "GS_" + googleSheetId;
					if (googleSheetName.Length > 0)
					{
						googleSheetQualifiedCode += "_" + googleSheetName;
					}
					if (!productItem.table.FindCode(googleSheetQualifiedCode, out tableItem) && !productItem.table.FindCode(queryItem.tableCode, out tableItem)) { return false; }
				}
				//------------------
				//------------------

				galrarix.Types.Field.Hierarchy fieldHierarchy;
				if (!tableItem.@field.Transfer(userSessionID, queryItem, out fieldHierarchy, showHiddenFields, isRootTable, tableItem.code)) { return false; }
				if (!populateFieldDetails)
				{
					for (int i = 0; i < fieldHierarchy.nodes.Count; i++)
					{
						fieldHierarchy.nodes[i].fieldItem = null;
					}
				}
				fieldHierarchyStream = galrarix.Library.Serialize.XmlBinaryWrite(fieldHierarchy, true);
				return true;
			}
			catch (Exception exception)
			{
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exception.Message);
				return false;
			}
		}
		#endregion --------------------------------------------------------------------------------------------



		// ===================================
		// ========== Constructor ============
		// ===================================
		#region Constructor and Destructor ------------------------------------------------------------------
		public Host()
		{
			// Each Host gets its own Core. Log mode is set on every construction. The rest runs
			// only while galrarix.Debug.Log has no source application yet, so only the first Host
			// sets up the logging name and the environment service.
			this._core = new Core();
			this._core.silentRunning = true;  // Do not pop up messages boxes !! if errors occur (like licensing)
			galrarix.Debug.Log.mode = galrarix.Debug.Mode.AlwaysLog;
			if (galrarix.Debug.Log.sourceApplication.Length == 0)
			{
				galrarix.Debug.Log.sourceApplication = "galrarix.Service API";
				if (galrarix.Client.Settings.EnvironmentService.serviceItem == null)
				{
					galrarix.Client.Settings.Service.Item serviceItem = null;
					galrarix.Client.Settings.Service.List serviceList = new galrarix.Client.Settings.Service.List();
					// The first enabled service in the stored list is chosen, and the first entry
					// is used when none is enabled. It is then made the active environment
					// service, whose URLs SiteSetupPropertyGet reports.
					serviceList = galrarix.Client.Settings.Service.List.SerializeRead(false);
					for (int i=0; i < serviceList.items.Count; i++)
					{
						if (serviceList.items[i].enabled == true)
						{
							serviceItem = serviceList.items[i];
							break;
						}
					}
					if (serviceItem == null)
					{
						serviceItem = serviceList.items[0];
					}		
					galrarix.Client.Settings.EnvironmentService.serviceItem = serviceItem;
					galrarix.Client.Settings.EnvironmentService.active      = true;
				}
				if (!App.instance.Active())
				{
					galrarix.Debug.Log.Information("Starting JalraNex API Service\r\n" + galrarix.Client.Settings.EnvironmentService.serviceItem.description);
				}
			}
		}
		/// <summary>
		/// The finalizer shuts the server down if it was started, ignoring any error, then runs
		/// Dispose. A Dispose call made earlier suppresses the finalizer, so this shutdown path
		/// does not run after an explicit Dispose.
		/// </summary>
		~Host()
		{
			try
			{
				if (this._core.server.alreadyStarted)
				{
					this._core.server.Shutdown();
				}
			}
			catch { }
			this.Dispose();
		}

		public void Dispose()
		{
			// Dispose of unmanaged resources.
			this.Dispose(true);
			// Suppress finalization.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The disposed flag is set whether or not disposing is true, and no resources are released
		/// in either branch.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				if (disposing)
				{
				}
			}
			// Note disposing has been done.
			disposed = true;
		}
		#endregion


		// ===================================
		// ========== Miscellaneous ==========
		// ===================================
		#region Miscellaneous -------------------------------------------------------------------------------
		[OperationContract]
		public bool Test()
		{
			// Always true, so a client can confirm that the service answers without needing a
			// session.
			return true;
		}
		#endregion


		// ===================================
		// ============ Triggers =============
		// ===================================
		#region Triggers -------------------------------------------------------------------------------
		[OperationContract]
		public bool ProcessExecute(out byte[] processStatusStream, byte[] callProcessStream)
		{
			// The status object is created outside the try so the finally block can always
			// serialize it into processStatusStream. This covers every early return and every
			// exception, and the stream's status always agrees with the bool that is returned.
			Ps.Status processStatus = new galrarix.Types.Scripting.Packet.Status();
			try
			{
				processStatusStream = null;
				// The call packet arrives in the BinaryArrayWrite format and is read back with
				// BinaryArrayRead.
				Ps.CallProcess callProcess = (Ps.CallProcess)galrarix.Library.Serialize.BinaryArrayRead(callProcessStream, true);

				galrarix.Schema.Product.Item productItem;
				// The lookup goes product (by unique code), then server-side process module, then
				// process item. Each miss is logged and also explained in the returned status
				// message.
				if (!this._core.product.FindCodeUnique(callProcess.productCode, out productItem))
				{ 
					galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Product code '" + callProcess.productCode + "' is invalid");
					processStatus.errorMessage = "Invalid Product Code " + callProcess.productCode; 
					return false; 
				}
				galrarix.Schema.Process.Module processModuleItem;
				if (!productItem.processServerSide.FindCode(callProcess.processModuleCode, out processModuleItem))
				{ 
					galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Can not find process module " + callProcess.processModuleCode + " in Product " + productItem.descriptionUnique);
					processStatus.errorMessage = "Invalid Server Side Process Module '" + callProcess.processModuleCode + "' in Product " + callProcess.productCode; 
					return false; 
				}
				galrarix.Schema.Process.Item processItem;
				if (!processModuleItem.FindCode(callProcess.processItemCode, out processItem))
				{ 
					galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Can not find process code '" + callProcess.processItemCode + "' in Product '" + productItem.descriptionUnique + "' module '" + processModuleItem.code + "'");
					processStatus.errorMessage = "Invalid Process Code '" + callProcess.processItemCode + "' in Module '" + callProcess.processModuleCode + "' in Product " + callProcess.productCode; 
					return false; 
				}

				// Build our context to call our process item on
				galrarix.Schema.Process.Event processEvent  = new galrarix.Schema.Process.Event();
				processEvent.ID                       = processItem.ID;
				processEvent.processItem              = processItem;
				processEvent.module                   = processModuleItem;

				galrarix.Schema.Process.Context processContext = new galrarix.Schema.Process.Context(galrarix.Schema.Process.Category.Other);
				processContext.productItem = productItem;
				processContext.packet.data = callProcess.data;
				processContext.packet.userSessionID = callProcess.userSessionID; // Just for completeness
				processContext.userSessionID = callProcess.userSessionID;

				if (!productItem.processServerSide.Execute(processEvent, productItem, null, processContext))
				{ 
					// A failed Execute sets status to false but adds no message of its own.
					processStatus.status = false;
					return false;
				}
				processStatus.status = true;
				return true;
			}
			catch (Exception e)
			{
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message);
				processStatus.status = false;
				// An exception message is appended after any message already set, separated by
				// CRLF.
				if (processStatus.errorMessage.Length == 0) 
				{
					processStatus.errorMessage = e.Message;
				}
				else
				{
					 processStatus.errorMessage = processStatus.errorMessage + "\r\n" + e.Message;
				}
				return false;
			}
			finally
			{
				processStatusStream = galrarix.Library.Serialize.BinaryArrayWrite(processStatus, true);
			}
		}
		#endregion


		// ===================================
		// ============= Product =============
		// ===================================
		#region Product -------------------------------------------------------------------------------------
		[OperationContract]
		public int ProductCountGet()
		{
			// Returns the number of loaded products. No session is checked.
			return this._core.product.items.Count;
		}

		//Warning, this belongs on a different interface for usage on all table dropdowns (without jeopardizing security)
		[OperationContract(Name = "ProductTableCodesAreHidden")]
		public bool ProductTableCodesAreHidden(Guid userSessionID, string productCode)
		{
			try
			{
				galrarix.Schema.Product.Item productItem;
				if (!this._core.product.FindCodeUnique(productCode, out productItem)) { return false; }
				// Product flags are bracketed tokens inside attribute3, tested case-sensitively by
				// substring. An unknown product returns false, the same as an absent flag.
				return productItem.attribute3.Contains("[TableCodeHide]");
			}
			catch (Exception exception)
			{
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exception.Message);
				return false;
			}
		}

		//Warning, this belongs on a different interface for usage on all table dropdowns (without jeopardizing security)
		[OperationContract(Name = "ProductWritebackDefaultIsUpdate")]
		public bool ProductWritebackDefaultIsUpdate(Guid userSessionID, string productCode)
		{
			try
			{
				galrarix.Schema.Product.Item productItem;
				if (!this._core.product.FindCodeUnique(productCode, out productItem)) { return false; }
				// Uses the same attribute3 token test as ProductTableCodesAreHidden, with the same
				// false result for an unknown product.
				return productItem.attribute3.Contains("[WritebackUpdateDefault]");
			}
			catch (Exception exception)
			{
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exception.Message);
				return false;
			}
		}


		[OperationContract(Name = "ProductItemGet")]
		public bool ProductItemGet(out byte[] productTypeItemStream, Guid userSessionID, string productCode)
		{
			productTypeItemStream = null;
			try
			{
				galrarix.Types.Product.Item productTypeItem;
				if (!this.ProductItemGet(userSessionID, productCode, out productTypeItem)) { return false; }
				productTypeItemStream = galrarix.Library.Serialize.XmlBinaryWrite(productTypeItem, true);
				return true;
			}
			catch (Exception exception)
			{
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exception.Message);
				return false;
			}
		}

		/// <summary>
		/// The private overload finds the product by unique code and transfers it for the session,
		/// with a null second argument and true as the third.
		/// </summary>
		private bool ProductItemGet(Guid userSessionID, string productCode, out galrarix.Types.Product.Item productTypeItem)
		{
			productTypeItem = null;
			try
			{
				galrarix.Schema.Product.Item productItem;
				if (!this._core.product.FindCodeUnique(productCode, out productItem)) { return false; }
				return productItem.Transfer(userSessionID, null, true, out productTypeItem);
			}
			catch (Exception exception)
			{
				galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exception.Message);
				return false;
			}
		}
		#endregion

	}

	#endregion ------------------------------------------------------------------------------------------
}
