/*
 * Builds SQL text that fills a table with one of three row sets: one row per server instance (its
 * Windows service state plus details read from the instance's REST status endpoints), one row per
 * loaded product, or one row per file or folder under a filtered directory. Each method writes
 * generated text into queryMainDetails.sqlStatement.command in place of the [_sqlInsertBlock]
 * placeholder, and the first two also replace [_sqlCreateBlock], so the caller's command must
 * already contain these placeholders. The instance method stores both generated blocks in the core
 * web page table cache, keyed by its cache and timeout filter text, and reuses them until they
 * expire. Failures set queryItem.status and return false, while errors on a single row are
 * swallowed or turned into an error row.
 */
using galrarix.Library;
using galrarix.Query.Command;
using galrarix.Schema;
using galrarix.Server.Instance;
using galrarix.Types;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using System.Text;

namespace galrarix.Query
{
	public partial class ProcessSystem
	{
		/// <summary>
		/// Lists instances for admin users only. It either reuses a cached, unexpired pair of SQL
		/// blocks or rebuilds them by enumerating Windows services and probing each instance over
		/// HTTP, then caches the new blocks for a lifetime derived from the filters and from how
		/// long probing took.
		/// </summary>
		public bool _SystemDefineInstanceMan(Guid userSessionID, Command.Item queryItem, Query.Command.Objects.MainDetails queryMainDetails)
		{
			string errorHint = "";
			try
			{
				queryMainDetails.dataResults = new Query.Data.Results();
				queryMainDetails.dataResults.row = new Query.Data.RowList();
				Query.Data.Results dataResults = new Query.Data.Results();
				dataResults.row = new Query.Data.RowList();
				// A non-admin caller gets AccessDenied before any filter parsing, cache lookup or
				// probing takes place.
				if (!queryMainDetails.userSession.user.adminRights)
				{
					this._core.stats.QueryStatsSet(true, 0, 0, 1);
					queryItem.status = new Status.Item(galrarix.Query.Status.Category.AccessDenied, "", "Require admin permissions", "");
					return false;
				}
				int cacheMin = 0;
				int queryServiceTimeoutSec = 0;
				string cacheCode = "";
				// /CacheQueryMin is given in minutes and converted to seconds, and fractions are
				// allowed: "2.5" becomes 150. A negative value becomes 1 second, and anything
				// above 5400 seconds falls back to 900 seconds. When the filter is absent,
				// cacheMin stays 0 and the default lifetime rules below apply.
				string cacheMinText = queryItem.filter.FindCodePathValue("/CacheQueryMin", 0, 0, "").Trim();
				if (cacheMinText.Length > 0)
				{
					cacheMin = galrarix.Library.Data.ValInt(galrarix.Library.Data.ValDecimal(cacheMinText) * 60);
					if (cacheMin < 0)
					{
						cacheMin = 1;
					}
					if (cacheMin > 90 * 60)
					{
						cacheMin = 15 * 60;
					}
				}
				// /TimeoutSec is the per-request HTTP timeout. Values below 5 become 45, and
				// values above 1900 (31*60+40) are capped at 1900. When the filter is absent the
				// value stays 0, and the probe code later turns that into its own defaults.
				string queryServiceTimeout = queryItem.filter.FindCodePathValue("/TimeoutSec", 0, 0, "").Trim();
				if (queryServiceTimeout.Length > 0)
				{
					queryServiceTimeoutSec = galrarix.Library.Data.ValInt(queryServiceTimeout);
					if (queryServiceTimeoutSec < 5)
					{
						queryServiceTimeoutSec = 45;
					}
					if (queryServiceTimeoutSec > 31 * 60 + 40)
					{
						queryServiceTimeoutSec = 31 * 60 + 40;
					}
				}
				// The key is built from the trimmed filter texts, not from the parsed values. So
				// "2" and "2.0" give different cache entries even though both yield 120 seconds.
				cacheCode = "_SystemInstanceMan_" + cacheMinText + "_" + queryServiceTimeout + "_";
				// A cache hit needs a matching code, an entry not flagged deadWood, and an expiry
				// that is not yet past. The stored blocks are then spliced into the command and
				// the method returns at once, with no service enumeration and no probing.
				foreach (Schema.Cache.Item cacheItem in this._core._webPageTableCache.items)
				{
					if (cacheItem.code.Equals(cacheCode) && !(cacheItem.deadWood) && cacheItem.expiresAt.CompareTo(DateTime.Now) >= 0)
					{
						lock (cacheItem)
						{
							cacheItem.code = cacheCode;
							queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlCreateBlock]", cacheItem.buffer);
							queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", cacheItem.buffer2);
							if (queryItem.debug)
							{
								if (queryMainDetails.dataResults.debug == null)
								{
									queryMainDetails.dataResults.debug = new Query.Data.Debug();
								}
								queryMainDetails.dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command;
							}
							queryItem.status.category = galrarix.Query.Status.Category.OK;
							return true;
						}
					}
				}
				DateTime probeStartTime = DateTime.Now;
				bool postgreSQL = queryMainDetails.product.IsPostgreSQL;
				// The table has 23 columns. Every insert built below (normal, not-running and
				// error rows) must supply exactly this many values, in this order, or the
				// generated SQL fails.
				string sqlCreateBlock = "DECLARE @twt TABLE (\r\n  [ID] nvarchar(50),[ServiceCode] nvarchar(100),[ServiceDesc] nvarchar(max),[Enabled] smallint," +
					"[Running] smallint,[Status] nvarchar(max),[CompanyName] nvarchar(max),[CompanyEmail] nvarchar(max),[CompanyPhone] nvarchar(max),[WSEnabled] smallint," +
					"[WSStartedTime] DateTime,[WSQueries] bigint,[WSSessions] int,[WCEnabled] smallint,[WCStartedTime] DateTime,[WCQueries] bigint,[WCSessions] int,[LicenseStatus] nvarchar(max),[LicenseDetails] nvarchar(max),[SiteCode] nvarchar(300),[CheckTableCount] int,[CheckIssueCount] int,[URL] nvarchar(max) )\r\n";
				if (queryMainDetails.sqlStatement == null)
				{
					queryMainDetails.sqlStatement = new Query.Sql.Statement();
				}
				// The create block is substituted before probing and is saved unchanged in the
				// cache as buffer, next to the insert block stored as buffer2.
				queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlCreateBlock]", sqlCreateBlock);
				StringBuilder sqlInsertBlockSB = new StringBuilder(9000);
				Server.Instance.List instanceList = new Server.Instance.List();
				instanceList.Load();
				Schema.GeneralList.List serviceManager = new Schema.GeneralList.List();
				try
				{
					// Maps each instance IdNo to 1 or 0 depending on whether its Windows service
					// is running. A display name is matched by a "jalranex" prefix and by ":"
					// followed by the IdNo, case-insensitively. If the services cannot be
					// enumerated, the list stays empty and every instance is reported as missing
					// its service.
					ServiceController[] services = ServiceController.GetServices(Environment.MachineName);
					foreach (ServiceController SC in services)
					{
						if (SC.DisplayName.ToLower().StartsWith("jalranex"))
						{
							foreach (Server.Instance.Item instance in instanceList.items)
							{
								if (SC.DisplayName.ToLower().Contains(":" + instance.IdNo.ToLower()))
								{
									int sReady = 0;
									if (SC.Status == ServiceControllerStatus.Running)
									{
										sReady = 1;
									}
									serviceManager.Add(new Schema.GeneralList.Item(instance.IdNo, sReady, null));
									break;
								}
							}
						}
					}
				}
				catch
				{
				}
				// Each loaded instance yields exactly one insert row, unless it is skipped by the
				// active-instance check below. Any exception while building a row is turned into
				// an error row by the catch at the end of the loop.
				foreach (Server.Instance.Item instance in instanceList.items)
				{
					try
					{
						// When App.instance is active, only the instance whose IdNo matches its
						// idNo (ignoring case) is reported, and every other instance is skipped.
						if (App.instance.Active() && !App.instance.idNo.Equals(instance.IdNo, StringComparison.OrdinalIgnoreCase))
						{
							continue;
						}
						string rowSQL = "insert into @twt values(";
						rowSQL += galrarix.Library.Data.QuoteProtect(instance.IdNo, "'") + ",";
						string instanceCode = instance.code;
						string instanceDesc = instance.description;
						string serverName = Environment.MachineName;
						string serverNameProbe = Environment.MachineName;
						string wsStartedTimeSQL = "";
						string probeURL = "";
						bool serviceRunAllowed = false;
						bool sysOK = true;
						Schema.GeneralList.Item ieItem;
						// With no service entry, both sysOK and serviceRunAllowed are false. With
						// an entry, its index (1 = Running, 0 otherwise) decides
						// serviceRunAllowed.
						if (!serviceManager.FindCode(instance.IdNo, out ieItem))
						{
							sysOK = false;
							serviceRunAllowed = false;
						}
						else
						{
							sysOK = true;
							serviceRunAllowed = ieItem.index != 0;
						}
						// The client settings folder defaults to the instance's ProgramData ID
						// folder plus ClientSettings. An override is used only when its flag is
						// set, its path is not blank and the folder exists.
						string channelSettingsFolder = instanceList.GetInstanceProgramDataIdFolder(instance.IdNo) + "\\ClientSettings\\";
						if ((instance.clientSettingsDirectoryOverride) && (instance.clientSettingsDirectory.Trim().Length > 0) && (Files.FolderExists(instance.clientSettingsDirectory)))
						{
							channelSettingsFolder = instance.clientSettingsDirectory;
						}
						Client.Settings.Service.List iconnectlist = Client.Settings.Service.List.SerializeRead(false, channelSettingsFolder);
						Client.Settings.Service.Item iconnectitem = null;
						// The first enabled connection setting is used, falling back to the first
						// item. An empty list makes items[0] throw, and that instance then gets a
						// RUNTIME ERROR row.
						foreach (var c in iconnectlist.items)
						{
							if (c.enabled)
							{
								iconnectitem = c;
								break;
							}
						}
						if (iconnectitem == null)
						{
							iconnectitem = iconnectlist.items[0];
						}
						Client.Settings.Service.Item connectSettings = iconnectitem;
						if (connectSettings.addressBaseURL.Trim().Length > 0)
						{
							serverNameProbe = connectSettings.addressBaseURL.Replace("http://", "").Replace("https://", "").Trim();
						}
						// Unless the instance's own code and description are chosen, the
						// connection setting's service code and description are reported instead.
						// The code also forms the REST path.
						if (!instance.webChannelUseInstanceCode)
						{
							instanceCode = connectSettings.channel.serviceCode;
						}
						if (!instance.webChannelUseInstanceDesc)
						{
							instanceDesc = connectSettings.description;
						}
						rowSQL += galrarix.Library.Data.QuoteProtect(instanceCode, "'") + ",";
						rowSQL += galrarix.Library.Data.QuoteProtect(instanceDesc, "'") + ",";
						// The port is added only when port2 is set and differs from the scheme
						// default. For example, Https with port2 "8443" and code "Sales" gives
						// ":8443/SalesRest" after the server name, while 443 or a blank port gives
						// just "/SalesRest".
						if (connectSettings.channel.protocol == Types.Channel.Protocol.Https)
						{
							probeURL = "https://{_ServerName}";
							if (connectSettings.channel.port2.Trim().Length > 0 && galrarix.Library.Data.ValInt(connectSettings.channel.port2) != 443)
							{
								probeURL += ":" + connectSettings.channel.port2.Trim();
							}
							probeURL += "/" + instanceCode + "Rest";
						}
						else
						{
							probeURL = "http://{_ServerName}";
							if (connectSettings.channel.port2.Trim().Length > 0 && galrarix.Library.Data.ValInt(connectSettings.channel.port2) != 80)
							{
								probeURL += ":" + connectSettings.channel.port2.Trim();
							}
							probeURL += "/" + instanceCode + "Rest";
						}
						// Two URLs come from one template. probeURLuf uses the configured base URL
						// host and is only reported in the URL column. probeURL uses the local
						// machine name and is the one actually requested.
						string probeURLuf = probeURL.Replace("{_ServerName}", serverNameProbe);
						probeURL = probeURL.Replace("{_ServerName}", serverName);
						// These two values fill the Enabled column (instance active) and the
						// Running column (service found and running).
						if (instance.Active())
						{
							rowSQL += "1,";
						}
						else
						{
							rowSQL += "0,";
						}
						if (serviceRunAllowed)
						{
							rowSQL += "1,";
						}
						else
						{
							rowSQL += "0,";
						}
						// An inactive instance or a stopped or missing service is never probed.
						// Its Status is the repair message only when no service was found.
						// Company, WS and WC details get empty or zero values, but the API and
						// REST enabled flags are still reported.
						if (!instance.Active() || !serviceRunAllowed)
						{
							if (!sysOK)
							{
								rowSQL += galrarix.Library.Data.QuoteProtect("Windows Service missing needs repair", "'") + ",";
							}
							else
							{
								rowSQL += galrarix.Library.Data.QuoteProtect("", "'") + ",";
							}
							rowSQL += galrarix.Library.Data.QuoteProtect("", "'") + ",";
							rowSQL += galrarix.Library.Data.QuoteProtect("", "'") + ",";
							rowSQL += galrarix.Library.Data.QuoteProtect("", "'") + ",";
							if (instance.webChannelEnableApiService)
							{
								rowSQL += "1,";
							}
							else
							{
								rowSQL += "0,";
							}
							rowSQL += "null,";
							rowSQL += "0,";
							rowSQL += "0,";
							if (instance.webChannelEnableRestService)
							{
								rowSQL += "1,";
							}
							else
							{
								rowSQL += "0,";
							}
							rowSQL += "null,";
							rowSQL += "0,";
							rowSQL += "0,";
							rowSQL += galrarix.Library.Data.QuoteProtect("", "'") + ",";
							rowSQL += galrarix.Library.Data.QuoteProtect("", "'") + ",";
							rowSQL += galrarix.Library.Data.QuoteProtect("", "'") + ",";
							rowSQL += "0,";
							rowSQL += "0,";
							// The URL column points at the Index page under the reported REST
							// path.
							rowSQL += galrarix.Library.Data.QuoteProtect(probeURLuf + "/Index", "'");
							rowSQL += ")\r\n";
							sqlInsertBlockSB.Append(rowSQL);
							continue;
						}
						string jsonSC = "";
						string jsonSLD = "";
						Schema.GeneralList.List jsonSLDItems = new Schema.GeneralList.List();
						if (!sysOK)
						{
							rowSQL += galrarix.Library.Data.QuoteProtect("Windows Service missing needs repair", "'") + ",";
						}
						else
						{
							try
							{
								// HTTP probing happens only when the REST service is enabled.
								// Otherwise jsonSC stays empty, the Status column is blank, and
								// all details fall back to their defaults.
								if (instance.webChannelEnableRestService)
								{
									// Both timeouts use the clamped /TimeoutSec value. When it was
									// not given (0), ServiceCheck waits 45 seconds and
									// ServiceStatusDetails waits 15 seconds.
									int timeoutSecond = queryServiceTimeoutSec;
									int timeoutSecondStatus = queryServiceTimeoutSec;
									if (timeoutSecond < 3)
									{
										timeoutSecond = 45;
									}
									if (timeoutSecondStatus < 3)
									{
										timeoutSecondStatus = 15;
									}
									jsonSC = galrarix.Library.Misc.WebPageGet(probeURL + "/ServiceCheck", "", timeoutSecond);
									// Details are fetched only if ServiceCheck returns nothing or
									// "OK". Any other response text, or an exception message,
									// becomes the Status column instead.
									if (jsonSC.Length == 0 || jsonSC.Equals("OK", StringComparison.OrdinalIgnoreCase))
									{
										try
										{
											// The levelkey parameter carries "SL" followed by
											// today's local date as yyyyMMdd.
											jsonSLD = galrarix.Library.Misc.WebPageGet(probeURL + "/ServiceStatusDetails?levelkey=SL" + DateTime.Now.ToString("yyyyMMdd"), "", timeoutSecondStatus);
											// The reply is parsed only if it contains
											// "StartTime:". Each line is split at its first colon
											// into a code and a value, so "LicenseStatus:Valid"
											// gives code LicenseStatus and value Valid. Further
											// colons, as in a time value, stay in the value.
											if (jsonSLD.Length > 0 && jsonSLD.Contains("StartTime:"))
											{
												string[] lines = jsonSLD.Split('\n');
												for (int i = 0; i < lines.Length; ++i)
												{
													if (lines[i].Length == 0)
													{
														continue;
													}
													if (lines[i].Contains(":"))
													{
														string code = galrarix.Library.Strings.MidZ(lines[i], 0, lines[i].IndexOf(":"));
														string desc = galrarix.Library.Strings.MidZ(lines[i], lines[i].IndexOf(":") + 1, 10000);
														jsonSLDItems.Add(new Schema.GeneralList.Item(code, desc));
													}
												}
											}
										}
										catch
										{
										}
									}
								}
							}
							catch (Exception ex)
							{
								jsonSC = ex.Message;
							}
							rowSQL += galrarix.Library.Data.QuoteProtect(jsonSC, "'") + ",";
						}
						// Each lookup returns its default when the code was not in the details
						// reply, so an unreachable or silent instance gets empty company fields.
						rowSQL += galrarix.Library.Data.QuoteProtect(jsonSLDItems.FindCodeAndOtherDefault("CompanyName", ""), "'") + ",";
						rowSQL += galrarix.Library.Data.QuoteProtect(jsonSLDItems.FindCodeAndOtherDefault("CompanyEmail", ""), "'") + ",";
						rowSQL += galrarix.Library.Data.QuoteProtect(jsonSLDItems.FindCodeAndOtherDefault("CompanyPhone", ""), "'") + ",";
						if (instance.webChannelEnableApiService)
						{
							rowSQL += "1,";
						}
						else
						{
							rowSQL += "0,";
						}
						// The WSStartedTime, WSQueries and WSSessions columns get null, 0 and 0 in
						// this row, and likewise in the not-running and error rows above and
						// below.
						rowSQL += "null,";
						rowSQL += "0,";
						rowSQL += "0,";
						if (instance.webChannelEnableRestService)
						{
							rowSQL += "1,";
							// StartTimeUtc goes into WCStartedTime only when it parses as a date,
							// otherwise null. Numeric details go through ValLong with a "0"
							// default, so they are written unquoted.
							string s = jsonSLDItems.FindCodeAndOtherDefault("StartTimeUtc", "");
							if (s.Length > 0 && galrarix.Library.Data.IsDate(s, false))
							{
								rowSQL += "'" + Strings.FormatObject(galrarix.Library.Data.ValDateTime(s)) + "',";
							}
							else
							{
								rowSQL += "null,";
							}
							rowSQL += galrarix.Library.Data.ValLong(jsonSLDItems.FindCodeAndOtherDefault("StatusTotalQueryCount", "0")) + ",";
							rowSQL += galrarix.Library.Data.ValLong(jsonSLDItems.FindCodeAndOtherDefault("ChannelSessions", "0")) + ",";
							// LicenseCompanyName fills the LicenseDetails column and
							// LicenseSiteCode fills SiteCode, following the table's column order.
							rowSQL += galrarix.Library.Data.QuoteProtect(jsonSLDItems.FindCodeAndOtherDefault("LicenseStatus", ""), "'") + ",";
							rowSQL += galrarix.Library.Data.QuoteProtect(jsonSLDItems.FindCodeAndOtherDefault("LicenseCompanyName", ""), "'") + ",";
							rowSQL += galrarix.Library.Data.QuoteProtect(jsonSLDItems.FindCodeAndOtherDefault("LicenseSiteCode", ""), "'") + ",";
							rowSQL += galrarix.Library.Data.ValLong(jsonSLDItems.FindCodeAndOtherDefault("CheckTotalTableCount", "0")) + ",";
							rowSQL += galrarix.Library.Data.ValLong(jsonSLDItems.FindCodeAndOtherDefault("CheckIssueProductCount", "0")) + ",";
						}
						else
						{
							// With REST disabled, WCEnabled is 0 and the license columns are null
							// rather than the empty strings used in the not-running row.
							rowSQL += "0,";
							rowSQL += "null,";
							rowSQL += "0,";
							rowSQL += "0,";
							rowSQL += "null,";
							rowSQL += "null,";
							rowSQL += "null,";
							rowSQL += "0,";
							rowSQL += "0,";
						}
						rowSQL += galrarix.Library.Data.QuoteProtect(probeURLuf + "/Index", "'");
						rowSQL += ")\r\n";
						sqlInsertBlockSB.Append(rowSQL);
					}
					catch (Exception ex)
					{
						// The error row reports the instance's own code and description, not the
						// connection setting overrides. It sets Running to 0, puts "RUNTIME
						// ERROR:" plus the message in Status, and sets URL to null, so one bad
						// instance does not stop the listing.
						string errorSQL = "insert into @twt values(";
						errorSQL += galrarix.Library.Data.QuoteProtect(instance.IdNo, "'") + ",";
						errorSQL += galrarix.Library.Data.QuoteProtect(instance.code, "'") + ",";
						errorSQL += galrarix.Library.Data.QuoteProtect(instance.description, "'") + ",";
						if (instance.Active())
						{
							errorSQL += "1,";
						}
						else
						{
							errorSQL += "0,";
						}
						errorSQL += "0,";
						errorSQL += galrarix.Library.Data.QuoteProtect("RUNTIME ERROR:" + ex.Message, "'") + ",";
						errorSQL += "null,";
						errorSQL += "null,";
						errorSQL += "null,";
						if (instance.webChannelEnableApiService)
						{
							errorSQL += "1,";
						}
						else
						{
							errorSQL += "0,";
						}
						errorSQL += "null,";
						errorSQL += "0,";
						errorSQL += "0,";
						if (instance.webChannelEnableRestService)
						{
							errorSQL += "1,";
						}
						else
						{
							errorSQL += "0,";
						}
						errorSQL += "null,";
						errorSQL += "0,";
						errorSQL += "0,";
						errorSQL += "null,";
						errorSQL += "null,";
						errorSQL += "null,";
						errorSQL += "0,";
						errorSQL += "0,";
						errorSQL += "null";
						errorSQL += ")\r\n";
						sqlInsertBlockSB.Append(errorSQL);
					}
				}
				// The full insert block is spliced in only after every instance has been handled,
				// so a cached copy always holds all rows together.
				queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", sqlInsertBlockSB.ToString());
				this._core._webPageTableCache.CleanExpired(false);
				bool updateCache = false;
				// The lifetime is in seconds. With cacheMin above 30 it always ends up equal to
				// cacheMin. With cacheMin 0 it is 30, or the probe duration capped at 120: a 50 s
				// probe gives 50, a 200 s probe gives 120. With cacheMin between 1 and 30, a
				// longer probe sets the lifetime with no cap: cacheMin 15 and a 200 s probe give
				// 200.
				int cacheSecondUse = cacheMin;
				if (cacheSecondUse <= 0)
				{
					cacheSecondUse = 30;
				}
				TimeSpan probeTimeTime = DateTime.Now.Subtract(probeStartTime);
				if (probeTimeTime.TotalSeconds > cacheSecondUse)
				{
					if (cacheMin > 120)
					{
						cacheSecondUse = cacheMin;
					}
					else
					{
						cacheSecondUse = (int)probeTimeTime.TotalSeconds;
						if (cacheSecondUse > 120 && cacheMin == 0)
						{
							cacheSecondUse = 120;
						}
						if (cacheMin > 30)
						{
							cacheSecondUse = cacheMin;
						}
					}
				}
				try
				{
					// An existing entry with the same code is overwritten whether or not it is
					// expired or deadWood, and its deadWood flag is cleared. Any exception here
					// leaves updateCache false, so a new entry is added instead.
					foreach (Schema.Cache.Item cacheItem in this._core._webPageTableCache.items)
					{
						if (cacheItem.code.Equals(cacheCode))
						{
							lock (cacheItem)
							{
								cacheItem.code = cacheCode;
								cacheItem.buffer = sqlCreateBlock;
								cacheItem.buffer2 = sqlInsertBlockSB.ToString();
								cacheItem.expiresAt = DateTime.Now.AddSeconds(cacheSecondUse);
								cacheItem.created = DateTime.Now;
								cacheItem.deadWood = false;
							}
							updateCache = true;
							break;
						}
					}
				}
				catch
				{
				}
				if (!updateCache)
				{
					// The new entry's third buffer is an empty string. Expired entries are cleaned
					// again just before the add.
					Schema.Cache.Item cacheItem = new Schema.Cache.Item(cacheCode, sqlCreateBlock, sqlInsertBlockSB.ToString(), "", cacheSecondUse);
					this._core._webPageTableCache.CleanExpired(false);
					this._core._webPageTableCache.Add(cacheItem);
				}
				if (queryItem.debug)
				{
					if (queryMainDetails.dataResults.debug == null)
					{
						queryMainDetails.dataResults.debug = new Query.Data.Debug();
					}
					queryMainDetails.dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command;
				}
				return true;
			}
			catch (Exception ex)
			{
				this._core.stats.QueryStatsSet(true, 0, 0, 1);
				queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.ErrorConnection, "", ex.Message + "\r\n" + errorHint, this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
				return false;
			}
		}

		/// <summary>
		/// Builds a five-column product table with one row per item in the core product list: ID,
		/// code, description text, version string and last-modified time.
		/// </summary>
		public bool _SystemProductsActive(Guid userSessionID, Command.Item queryItem, Query.Command.Objects.MainDetails queryMainDetails)
		{
			try
			{
				queryMainDetails.dataResults = new Query.Data.Results();
				queryMainDetails.dataResults.row = new Query.Data.RowList();
				Query.Data.Results dataResults = new Query.Data.Results();
				dataResults.row = new Query.Data.RowList();
				string sqlCreateBlock = "DECLARE @twt TABLE (\r\n [ProductID] uniqueidentifier,[ProductCode] nvarchar(100),[ProductDescription] nvarchar(300),[ProductVersion] nvarchar(50),[ProductVersionDate] datetime )\r\n";
				if (queryMainDetails.sqlStatement == null)
				{
					queryMainDetails.sqlStatement = new Query.Sql.Statement();
				}
				queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlCreateBlock]", sqlCreateBlock);
				StringBuilder sqlInsertBlockSB = new StringBuilder(2000);
				int addCount = 0;
				int saveBlock = 0;
				foreach (Schema.Product.Item item in this._core.product.items)
				{
					try
					{
						++addCount;
						++saveBlock;
						// Rows are grouped so that each INSERT ... VALUES statement carries at
						// most 1000 rows, the SQL Server limit for a VALUES list. Row 1 opens the
						// first statement, rows 2 to 1000 are appended with ",(", and row 1001
						// starts a new statement with saveBlock reset to 1.
						if (addCount == 1 || saveBlock > 1000)
						{
							sqlInsertBlockSB.Append("\r\ninsert into @twt values\r\n (");
							saveBlock = 1;
						}
						else
						{
							sqlInsertBlockSB.Append("\r\n,(");
						}
						sqlInsertBlockSB.Append(galrarix.Library.Data.QuoteProtect(item.ID.ToString(), "'") + ",");
						sqlInsertBlockSB.Append(galrarix.Library.Data.QuoteProtect(item.code, "'") + ",");
						sqlInsertBlockSB.Append(galrarix.Library.Data.QuoteProtect(item.description.xntext, "'") + ",");
						sqlInsertBlockSB.Append(galrarix.Library.Data.QuoteProtect(item.version.ToString(false, false), "'") + ",");
						sqlInsertBlockSB.Append(galrarix.Library.Data.SqlDateTime(item.version.lastModified) + ")");
					}
					catch
					{
					}
				}
				queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", sqlInsertBlockSB.ToString());
				if (queryItem.debug)
				{
					if (queryMainDetails.dataResults.debug == null)
					{
						queryMainDetails.dataResults.debug = new Query.Data.Debug();
					}
					queryMainDetails.dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command;
				}
				return true;
			}
			catch (Exception ex)
			{
				// On failure, the field description state is set for "DataSet" before the status
				// is recorded.
				this._core.stats.QueryStatsSet(true, 0, 0, 1);
				this._SystemFieldDescriptionStateSet("DataSet", userSessionID, queryItem, queryMainDetails, "");
				queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.ErrorConnection, "", ex.Message, this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
				return false;
			}
		}

		/// <summary>
		/// Lists files and folders under the /Folder filter as six-column rows (folder, full path,
		/// name, extension, size, UTC last write). Extension, filename and size filters narrow the
		/// list, and folder access is checked against the site folder settings. errorHint holds the
		/// resolved folder path, so failure messages show it.
		/// </summary>
		public bool _SystemDefineFileList(Guid userSessionID, Command.Item queryItem, Query.Command.Objects.MainDetails queryMainDetails)
		{
			string errorHint = "";
			bool folderRequireSubFolders = true;
			string filenameLike = "";
			long fileSizeOp = 0L;
			string fileExtensionUse = "";
			try
			{
				queryMainDetails.dataResults = new Query.Data.Results();
				queryMainDetails.dataResults.row = new Query.Data.RowList();
				Query.Data.Results dataResults = new Query.Data.Results();
				dataResults.row = new Query.Data.RowList();
				FilterItem filterItem;
				FilterItem filterItemSize = null;
				if (!queryItem.filter.FindCodePath("/Folder", out filterItem))
				{
					queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidFilterValue, "", "Missing Folder", "");
					return false;
				}
				// A leading alias is replaced by a configured directory. For example,
				// "_Resources=Images" becomes the resources directory followed by Images. The
				// _FolderTemp= and %TEMP% forms also collapse doubled backslashes left over from
				// joining.
				errorHint = filterItem.items[0].value.ToString().Trim();
				if (errorHint.StartsWith("_Custom="))
				{
					errorHint = errorHint.Replace("_Custom=", Core.environment.directory.metaData + "Custom\\");
				}
				else if (errorHint.StartsWith("_Resources="))
				{
					errorHint = errorHint.Replace("_Resources=", Core.environment.directory.resources);
				}
				else if (errorHint.StartsWith("_ClientSettings="))
				{
					errorHint = errorHint.Replace("_ClientSettings=", Core.environment.directory.clientSettings);
				}
				else if (errorHint.StartsWith("_FolderTemp="))
				{
					errorHint = errorHint.Replace("_FolderTemp=", Files.TempFolderGet(App.instance.idNo, false, "")).Replace("\\\\", "\\");
				}
				else if (errorHint.StartsWith("%TEMP%"))
				{
					errorHint = errorHint.Replace("%TEMP%", Files.TempFolderGet(App.instance.idNo, false, "")).Replace("\\\\", "\\");
				}
				// The "<ALL>" value, or a folder that is empty after resolving, is rejected
				// because a concrete folder is required.
				if (errorHint.Equals("<ALL>",StringComparison.OrdinalIgnoreCase) || errorHint.Length == 0)
				{
					queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidFilterValue, "", "Folder is required", "");
					return false;
				}
				// The extension is used only when there is exactly one /FileExtension filter.
				// IsLike ".txt" becomes the pattern "*.txt". Between is accepted only when both
				// bounds are equal, such as ".csv" to ".csv". In every other case the pattern
				// stays empty.
				if (queryItem.filter.FindCodePath("/FileExtension", out filterItem) && queryItem.filter.FindCodePathCount("/FileExtension") == 1)
				{
					if (filterItem.type != FilterType.InvalidFilter)
					{
						if (filterItem.op == FilterOperator.IsLike)
						{
							fileExtensionUse = "*" + filterItem.items[0].value.Trim();
						}
						else if (filterItem.op == FilterOperator.Between && filterItem.items.Count == 2)
						{
							if (filterItem.items[0].value.Trim().Equals(filterItem.items[1].value.Trim()))
							{
								fileExtensionUse = "*" + filterItem.items[0].value.Trim();
							}
						}
					}
				}
				// Only a single IsLike /Filename filter is kept. It is later matched against each
				// file name through SqlLike.
				if (queryItem.filter.FindCodePath("/Filename", out filterItem) && queryItem.filter.FindCodePathCount("/Filename") == 1)
				{
					if (filterItem.type != FilterType.InvalidFilter)
					{
						if (filterItem.op == FilterOperator.IsLike)
						{
							filenameLike = filterItem.items[0].value.Trim();
						}
					}
				}
				// Only the four comparison operators keep the size filter. Any other operator
				// clears filterItemSize, so no size test is applied.
				if (queryItem.filter.FindCodePath("/FileSize", out filterItemSize) && queryItem.filter.FindCodePathCount("/FileSize") == 1)
				{
					if (filterItemSize.type != FilterType.InvalidFilter)
					{
						if (filterItemSize.op == FilterOperator.Greater || filterItemSize.op == FilterOperator.GreaterEqual ||
							filterItemSize.op == FilterOperator.Less || filterItemSize.op == FilterOperator.LessEqual)
						{
							fileSizeOp = galrarix.Library.Data.ValLong(filterItemSize.items[0].value);
						}
						else
						{
							filterItemSize = null;
						}
					}
				}
				// Access is denied only when neither the server-side folder setting nor the secure
				// folder setting allows the path.
				if (!Files.FolderAccessAllowed(App.instance.idNo, errorHint, App.allowServerSideFolder, true, false) && !Files.FolderAccessAllowed(App.instance.idNo, errorHint, App.allowServerSideSecureFolder, true, false))
				{
					queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.AccessDenied, "", "Access denied to this folder because Site Setup settings limit access to\r\nServer Side: " + App.allowServerSideFolder + "\r\nFolder:" + errorHint, "");
					return false;
				}
				if (!Files.FolderExists(errorHint))
				{
					queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidFilterValue, "", "Folder does not exist: " + errorHint, "");
					return false;
				}
				// Subfolders are included unless a /SubFolders filter reads as something other
				// than yes.
				if (queryItem.filter.FindCodePath("/SubFolders", out filterItem))
				{
					folderRequireSubFolders = galrarix.Library.Data.IsYes(filterItem.items[0].value.ToString().Trim());
				}
				// Dialect pieces for the generated SQL. SQL Server gets N-prefixed Unicode
				// literals and the @Twt table variable. PostgreSQL gets plain literals, table Twt,
				// and ";" before each insert and at the end. Only [_sqlInsertBlock] is replaced
				// here, so the inserts target a table that this method does not create.
				bool postgreSQL = queryMainDetails.product.IsPostgreSQL;
				string NU = ((postgreSQL) ? "" : "N");
				string tg = ((postgreSQL) ? "Twt" : "@Twt");
				string colon = ((postgreSQL) ? ";" : "");
				if (queryMainDetails.sqlStatement == null)
				{
					queryMainDetails.sqlStatement = new Query.Sql.Statement();
				}
				StringBuilder folderSB = new StringBuilder(5000);
				// A null list is reported as a permissions problem with the folder path, and no
				// rows are produced.
				ArrayList folderArrayList = Files.FolderGetFiles(errorHint, fileExtensionUse,"", folderRequireSubFolders);
				if (folderArrayList == null)
				{
					this._core.stats.QueryStatsSet(true, 0, 0, 1);
					this._SystemFieldDescriptionStateSet("DataSet", userSessionID, queryItem, queryMainDetails, "");
					queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.ErrorConnection, "", "Check Permissions \r\n" + errorHint, this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
					return false;
				}
				int addCount = 0;
				int saveBlock = 0;
				foreach (string fs in folderArrayList)
				{
					try
					{
						FileInfo fi = new FileInfo(fs);
						// A path ending in a separator gives an empty FileInfo name, and such an
						// entry is written as a folder row. Its name and extension are null, its
						// size is 0 and its time is the directory's last write. These rows skip
						// the filename and size filters.
						if (fi.Name.Length == 0)
						{
							++addCount;
							++saveBlock;
							// Each insert statement carries at most 100 rows. Row 1 and rows 101,
							// 201 and so on start a new statement.
							if (addCount == 1 || saveBlock > 100)
							{
								folderSB.Append(colon + "insert into " + tg + " values\r\n (");
								saveBlock = 1;
							}
							else
							{
								folderSB.Append(",(");
							}
							folderSB.Append(NU + galrarix.Library.Data.QuoteProtect(Path.GetDirectoryName(fs), "'") + ",");
							folderSB.Append(NU + galrarix.Library.Data.QuoteProtect(fs, "'") + ",");
							folderSB.Append("null,");
							folderSB.Append("null,");
							folderSB.Append("0,");
							folderSB.Append(galrarix.Library.Data.QuoteProtect(Directory.GetLastWriteTimeUtc(fs).ToString("yyyy-MM-dd HH:mm:ss"), "'") + ")\r\n");
						}
						else
						{
							string fileName = Path.GetFileName(fs);
							if (filenameLike.Length > 0)
							{
								if (!galrarix.Library.Data.SqlLike(filenameLike, fileName))
								{
									continue;
								}
							}
							// Sizes are compared in bytes. With Greater 1000, a 1000-byte file is
							// skipped and a 1001-byte file is kept. With LessEqual 1000, the
							// 1000-byte file is kept.
							if (filterItemSize != null)
							{
								switch (filterItemSize.op)
								{
									case FilterOperator.Greater:
										if (fi.Length <= fileSizeOp)
										{
											continue;
										}
										break;
									case FilterOperator.GreaterEqual:
										if (fi.Length < fileSizeOp)
										{
											continue;
										}
										break;
									case FilterOperator.Less:
										if (fi.Length >= fileSizeOp)
										{
											continue;
										}
										break;
									case FilterOperator.LessEqual:
										if (fi.Length > fileSizeOp)
										{
											continue;
										}
										break;
								}
							}
							++addCount;
							++saveBlock;
							if (addCount == 1 || saveBlock > 100)
							{
								folderSB.Append(colon + "insert into " + tg + " values\r\n (");
								saveBlock = 1;
							}
							else
							{
								folderSB.Append(",(");
							}
							folderSB.Append(NU + galrarix.Library.Data.QuoteProtect(Path.GetDirectoryName(fs), "'") + ",");
							folderSB.Append(NU + galrarix.Library.Data.QuoteProtect(fs, "'") + ",");
							folderSB.Append(NU + galrarix.Library.Data.QuoteProtect(fileName, "'") + ",");
							folderSB.Append(NU + galrarix.Library.Data.QuoteProtect(Path.GetExtension(fs), "'") + ",");
							folderSB.Append(fi.Length + ",");
							folderSB.Append(galrarix.Library.Data.QuoteProtect(fi.LastWriteTimeUtc.ToString("yyyy-MM-dd HH:mm:ss"), "'") + ")\r\n");
						}
					}
					catch
					{
					}
				}
				// The trailing colon value ends the last PostgreSQL insert statement. On SQL
				// Server it is empty.
				queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", folderSB.ToString() + colon);
				if (queryItem.debug)
				{
					if (queryMainDetails.dataResults.debug == null)
					{
						queryMainDetails.dataResults.debug = new Query.Data.Debug();
					}
					queryMainDetails.dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command;
				}
				return true;
			}
			catch (Exception ex)
			{
				this._core.stats.QueryStatsSet(true, 0, 0, 1);
				this._SystemFieldDescriptionStateSet("DataSet", userSessionID, queryItem, queryMainDetails, "");
				queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.ErrorConnection, "", ex.Message + "\r\n" + errorHint, this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
				return false;
			}
		}
	}
}
