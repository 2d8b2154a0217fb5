/*
 * Keeps the server's in-memory list of user items and writes each change to the database through
 * private helpers. Add, Update, UpdatePassword and Remove run under one lock and then stamp the
 * user and global last-modified settings. It also checks passwords against rules, sends sign-in
 * and password-change emails (deduplicated through a cache on the core), and edits "mdUserLog"
 * sign-in rows with SQL written for SQL Server and rewritten for PostgreSQL. Named license lists
 * are kept in settings as newline-separated strings, and every write path grooms them into one
 * form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using galrarix.Server;
using galrarix.Schema;
using galrarix.Connection;
using galrarix.Debug;
using galrarix.Library;
using galrarix.Client;
using System.Net.Sockets;
using System.Reflection;
using System.Xml.Serialization;
using System.Security.Cryptography.X509Certificates;

namespace galrarix.Server.User {
	// Instance of the a list of users this server supports
	//========================================================
	public partial class List {

		// User Items List Descriptions

		//===============================
		public List<Item> items = new List<Item>();
		/// <summary>
		/// Gives direct access to items, with no lock and no database write. XmlIgnore keeps it out
		/// of XML serialization, which already covers the items field.
		/// </summary>
		[XmlIgnore]
		public Item this[int index] {
			get { return items[index]; }
			set { items[index] = value; }
		}

		/// <summary>
		/// Supplies settings, the database connection, localization and the notification cache. The
		/// parameterless constructor leaves it unset, so any member that reaches the server needs
		/// the Core constructor.
		/// </summary>
		internal Core _core;
		/// <summary>
		/// Serializes Add, Update, UpdatePassword and Remove. The database write, the in-memory
		/// list change and the last-modified stamp then happen together for each call.
		/// </summary>
		private object lockThis = new object();
		internal galrarix.Schema.Product.Item _syncUserProductItem;
		internal string _syncUserProductCode = "";
		internal Item _syncDefaultUserItem;
		internal bool _syncUserMapping;
		public bool _syncUserInitializeDone;
		public bool _syncUsersActive;
		public bool _syncUsersIsLdap;
		public bool _syncUsersIsLapAuthOnlyMode;
		public bool _syncUsersIsAzureAd;
		public bool _syncUsersIsAzureAdAuthOnlyMode;
		public DateTime lastModified;

		/// <summary>
		/// This settings key and the next one feed LogHistoryAutoClear: one holds the retention in
		/// months, the other holds when the purge last ran.
		/// </summary>
		private string _logHistoryClearMonthsKey = "System.Settings.UserLog.History.Clear.Months";
		private string _logHistoryClearMonthsLastCheckKey = "System.Settings.UserLog.History.Clear.Last";
		/// <summary>
		/// Starts one hour in the past so the first LogHistoryAutoClear call gets past the
		/// in-memory hourly throttle.
		/// </summary>
		private DateTime _logHistoryClearMonthsLastDone = DateTime.UtcNow.AddHours(-1);

		private int _lastSessionFindChannelIdIndex = -1;
		private string _lastSessionFindChannelUserOverrideLanguage = "";
		private string _lastSessionFindChannelCultureCode = "";
		private Item _cacheValidateWindowsUserLastItem;
		private string _cacheValidateWindowsUserBuffer = "";
		private DateTime _cacheValidateWindowsUserExpires = DateTime.Now;
		private ItemValidateCache _userValidCache = new ItemValidateCache();
		private bool _windowsSidCheck;
		private bool _windowsSidCheckRegGetDone;
		private DateTime _userValidSyncWindowShortIsAt;
		private byte[] _userHashSalt;
		private bool _userHashSaltCheckDone;
		private bool _userHashSaltPresent;
		private bool _userSupportCheckDone;
		private string _userSupport = "";
		private bool _syncCacheUserLdapUserMatch;
		/// <summary>
		/// Starts 30 seconds in the past, so the cached result counts as expired from the first
		/// use; the Azure AD twin below does the same.
		/// </summary>
		private DateTime _syncCacheUserLdapExpires = DateTime.Now.AddSeconds(-30);
		private string _syncCacheUserLdapUserCode = "";
		private string _syncCacheUserLdapUserPassword = "";
		private object _syncCacheUserLdapUserLock = new object();
		private bool _syncCacheUserAzureAdUserMatch;
		private DateTime _syncCacheUserAzureAdExpires = DateTime.Now.AddSeconds(-30);
		private string _syncCacheUserAzureAdUserCode = "";
		private string _syncCacheUserAzureAdUserPassword = "";
		private object _syncCacheUserAzureAdUserLock = new object();
		private DateTime _syncNextSyncWindowIsAt;
		private DateTime _syncNextSyncWindowShortIsAt;
		private DateTime _syncNextSyncWindowShortIsAt2;
		private DateTime _syncNextSyncWindowShortIsAt3;
		public string _syncLdapHost = "";
		public string _syncLdapBaseSettings = "";
		public string _syncLdapFields = "";
		public string _syncLdapOptions = "";
		public string _syncLdapAccountUser = "";
		public string _syncLdapAccountPassword = "";

		private SecurityLdapList _ldapLastList;
		public Library.SecurityAzureGraphClient _syncAzureAdGraphClient = new Library.SecurityAzureGraphClient();
		private SecurityAzureAdUserListJs _azureAdLastList;
		/// <summary>
		/// Starts one day in the past, so the first check sees the LDAP and Azure AD lists as due
		/// for an update.
		/// </summary>
		private DateTime _ldapNextUpdateIs = DateTime.Now.AddDays(-1);
		private DateTime _azureAdNextUpdateIs = DateTime.Now.AddDays(-1);
		/// <summary>
		/// Unlike the stamps above, this one starts 30 seconds in the future.
		/// </summary>
		private DateTime _lastLoadIfUpdatedCheck = DateTime.UtcNow.AddSeconds(30);
		private string _whitelistBuf = "";
		private string _whitelistBuf2 = "";
		public bool _whiteListDoneOnce;
		public bool _whiteListActive;
		private bool _whitelistWildSearchPresent;
		private string _whiteListThisServerNameList = "";
		private object _whitelistLockThis = new object();
		public DateTime _whitelistLastModifiedGlobal = DateTime.Now;
		private int _whitelistLastNextCheckWindowSec = 180;
		public DateTime _whitelistLastNextCheckWindow = DateTime.Now.AddSeconds(-30);
		private bool _whitelistCacheMachineResult;
		public string _whitelistCacheMachineDetails = "";
		private bool _whitelistGetAlreadyRunning;
		private List<Item> _cachedDatabaseFindList;
		private DateTime _cachedDatabaseFindLastModified;
		private bool _databaseUpdateSuppressLastModified;

		// Instance of a List
		//=========================
		public List() {
		}

		public List(Core core) {
			// Settings
			//------------
			_core = core;
		}

		public bool IsDirty() {
			return false;
		}

		/// <summary>
		/// Writes one UTC timestamp to both the user and the global last-modified settings, so
		/// readers of either key can see that user data changed. Errors are logged and swallowed,
		/// so a failed stamp never changes the caller's success result.
		/// </summary>
		private void _SetChangesMakeFlagOnServer() {
			try {
				lastModified = DateTime.UtcNow;
				_core.server.settings.Update("System.Settings.LastModified.User", lastModified);
				_core.server.settings.Update("System.Settings.LastModified.Global", lastModified);
			} catch (Exception e) {
				Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message);
			}
		}

		// Add an item to the list
		// =================
		public bool Add(Item xitem) {
			// The database write comes first, and items.Add runs only if it succeeds. The
			// in-memory list therefore never holds an item the database refused.
			lock (lockThis) {
				if (!_DatabaseAdd(xitem))
					return false;
				items.Add(xitem);
				_SetChangesMakeFlagOnServer();
				return true;
			} // lock(lockThis)
		}

		/// <summary>
		/// Marks as 'Cleared' every logon row (Category 1) from the last 8 hours that is not from
		/// AppID 3 and not already 'Closed' or 'Cleared'. Errors are logged, not thrown.
		/// </summary>
		public void ClearSignInRecords() {
			ItemInstance instance = null;

			try {
				instance = _core.server.connDetails.CreateInstance();
				string commandText = @"update ""mdUserLog"" set ""Other""='Cleared'
where
   ""Category""=1 /*Logon*/
  and ""AppID"" not in(3) /*Site Setup*/ 
  and ""Other"" not in ('Closed','Cleared')
  and ""StartTime"">=DATEADD(HOUR,-8, GETUTCDATE()) /*Last 8 hours*/
";
				// The Replace matches the DATEADD text exactly. Changing its spacing in the SQL
				// above would stop the PostgreSQL rewrite.
				if (instance.IsPostgreSQL) {
					commandText = commandText.Replace("DATEADD(HOUR,-8, GETUTCDATE())", "NOW() AT TIME ZONE 'UTC' - INTERVAL '8 hours'");
				}
				Access.ExecuteCommand(Access.ParameterStart(instance), commandText);
			} catch (Exception e) {
				Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message);
			} finally {
				// Runs whether the command succeeded or threw, so the instance is released on
				// every path.
				Access.ConnectionClose(instance);
			}
		}

		public bool Update(Item xitem) {
			return Update(xitem, false);
		}

		/// <summary>
		/// With addIfNotFound set, a failed update falls back to an insert. Only the database
		/// changes here; the matching entry in items is not touched.
		/// </summary>
		public bool Update(Item xitem, bool addIfNotFound) {
			lock (lockThis) {
				if (addIfNotFound) {
					if (!_DatabaseUpdate(xitem))
						if (!_DatabaseAdd(xitem))
							return false;
				} else {
					if (!_DatabaseUpdate(xitem))
						return false;
				}
				_SetChangesMakeFlagOnServer();
				return true;
			} // lock(lockThis)
		}

		/// <summary>
		/// For sync users, the password first goes to SyncBasedOnProductUserPasswordUpdate. If that
		/// fails, the change flag is still stamped and false is returned without the local database
		/// write. The finally block sends a password-change email whenever notifyPwdChange is set,
		/// even when the update failed or threw.
		/// </summary>
		public bool UpdatePassword(Item xitem) {
			bool returnOk = true;
			try {
				lock (lockThis) {
					if (xitem.isSyncUser) {
						returnOk = SyncBasedOnProductUserPasswordUpdate(xitem);
						if (!returnOk) {
							_SetChangesMakeFlagOnServer();
							return false;
						}
					}
					if (!_DatabaseUpdatePassword(xitem))
						return false;
					_SetChangesMakeFlagOnServer();
					return returnOk;
				} // lock(lockThis)
			} catch {
				return false;
			} finally {
				if (xitem.passwordDetails.notifyPwdChange) {
					this.NotificationSend(xitem, NotifyType.PasswordChange, xitem.languageCode, "", "", App.AppID.Service);
				}
			}
		}

		/// <summary>
		/// Builds and sends one security email to the user's discovered address. It returns true
		/// without sending when the same notification is already cached, and false when no valid
		/// recipient, sender or enabled email settings are found.
		/// </summary>
		public bool NotificationSend(Item xitem, NotifyType notifyType, string languageCode, string machineName, string windowsAccount, App.AppID appId) {
			string notifyKey;
			galrarix.Schema.Cache.Item cacheItem;
			string notifyFrom = "";
			string notifyTo;
			string notifySubject;
			galrarix.Client.Settings.Email.Item notifyEmail;
			string notifyAppInstanceName;
			string notifyCompanyName;
			string notifyBody;
			galrarix.Library.Email.SysApp notifyApp;
			string emailMessage;
			bool returnOk;

			try {
				// The dedup key joins user code, type, app, machine, Windows account and language
				// with tabs. A sign-in from a different machine therefore still produces its own
				// email.
				notifyKey = xitem.code + "\t" + notifyType.ToString() + "\t" + appId.ToString() + "\t" + machineName + "\t" + windowsAccount + "\t" + languageCode;
				if (_core._userNotificationsCache.FindCode(notifyKey, out cacheItem)) { // don't repeatedly send
					return true;
				}
				// An entry normally lasts 600 seconds. Service sign-ins under Windows
				// authentication last 3600, so a user signing in every few minutes gets at most
				// one email an hour.
				int cacheSeconds = 600; // cache 10 minutes
				if (App.windowsAuth && appId == App.AppID.Service) {
					cacheSeconds = 3600; // cache 1 hour Local Server Windows Authentication User Sign-in notification
				}
				//
				_core._userNotificationsCache.CleanExpired(false);
				// The cache entry is added before the recipient and sender checks. A send that
				// returns false is not retried until the entry expires.
				cacheItem = new galrarix.Schema.Cache.Item(notifyKey, null, cacheSeconds);
				_core._userNotificationsCache.Add(cacheItem);
				//
				notifyTo = xitem.EmailDiscover();
				if (notifyTo.Length == 0 || !notifyTo.Contains("@"))
					return false;
				//
				notifyAppInstanceName = "";
				notifyEmail = null;
				// Sender lookup starts with the service instance's email settings: fromAddress if
				// it holds an '@', otherwise userName.
				if (Client.Settings.EnvironmentService.serviceItem != null) {
					notifyEmail = Client.Settings.EnvironmentService.serviceItem.email;
					notifyAppInstanceName = Client.Settings.EnvironmentService.serviceItem.ResolveDescription();
					notifyFrom = notifyEmail.fromAddress;
					if (notifyFrom.Contains("@") == false) {
						notifyFrom = notifyEmail.userName;
					}
				}
				// Falls back to the product email settings when there is no service instance or
				// its email is disabled. That replaces notifyEmail, but notifyFrom is overwritten
				// only by an address containing '@'.
				if (notifyEmail == null || notifyEmail.enabled == false) {
					notifyEmail = _core.client.settings.metadata.product.email;
					if (notifyEmail.fromAddress.Contains("@")) {
						notifyFrom = notifyEmail.fromAddress;
					} else if (notifyEmail.userName.Contains("@")) {
						notifyFrom = notifyEmail.userName;
					}
				}
				if (notifyFrom.Length == 0) {
					notifyFrom = notifyEmail.fromAddress;
				}
				// Sending needs enabled settings and a sender containing '@'. Otherwise nothing is
				// sent.
				if (notifyEmail == null || notifyEmail.enabled == false || notifyFrom.Contains("@") == false)
					return false;
				//
				notifyCompanyName = "";
				try {
					notifyCompanyName = _core.server.company.item.companyName;
				} catch {
					// do not fail on BS from server
				}
				// Company name order: server company, then the license holder, then "Admin". Each
				// lookup's exceptions are ignored.
				if (notifyCompanyName.Length == 0) {
					try {
						notifyCompanyName = _core.product.GetSystem().licence.companyName;
					} catch {
					}
					if (notifyCompanyName.Length == 0) {
						notifyCompanyName = "Admin";
					}
				}
				//
				notifyApp = new galrarix.Library.Email.SysApp(notifyEmail);
				//
				notifySubject = _core.localization.GetTextLang("Notifications", languageCode) + " - ";
				// Types not listed here get only the "Notifications - " prefix as their subject.
				switch (notifyType) {
					case NotifyType.PasswordChange:
						notifySubject += _core.localization.GetTextLang("PasswordChangedNotify", languageCode);
						break;
					case NotifyType.SignInApp:
						notifySubject += _core.localization.GetTextLang("UserSignInHeader", languageCode);
						break;
					case NotifyType.SignInWeb:
						notifySubject += _core.localization.GetTextLang("UserSignInHeader", languageCode) + " - " + _core.localization.GetTextLang("WebChannel", languageCode);
						break;
				}
				notifyBody = "";
				notifyBody += _core.localization.GetTextLang("EmailHi", languageCode, xitem.code) + "\r\n\r\n";
				notifyBody += _core.localization.GetTextLang("SecurityNotifyInform", languageCode) + "\r\n";
				notifyBody += _core.localization.GetTextLang("SecurityNotifiyCompromised", languageCode) + "\r\n\r\n";
				if (machineName.Length > 0) {
					notifyBody += _core.localization.GetTextLang("Device", languageCode) + ": " + machineName + "\r\n";
				}
				// The Application line is left out for SiteSetup.
				if (appId != App.AppID.SiteSetup) {
					notifyBody += _core.localization.GetTextLang("Application", languageCode) + ": " + appId.ToString() + "\r\n";
				}
				if (windowsAccount.Length > 0) {
					notifyBody += _core.localization.GetTextLang("ActiveDirectory", languageCode) + ": " + windowsAccount + "\r\n";
				}
				if (notifyAppInstanceName.Length > 0) {
					notifyBody += _core.localization.GetTextLang("ServiceName", languageCode) + ": " + notifyAppInstanceName + "\r\n";
				}
				// The time is UTC, formatted as e.g. "2024-01-31 14:05:00 GMT".
				notifyBody += _core.localization.GetTextLang("Time", languageCode) + ": " + DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss") + " GMT\r\n";
				notifyBody += "\r\n" + _core.localization.GetTextLang("EmailSincerely", languageCode) + ",\r\n\r\n";
				notifyBody += notifyCompanyName;

				// In OAuth2 mode the mail goes through the Microsoft Graph helper, and true is
				// returned without checking its result. Otherwise the result comes from
				// SysApp.Send.
				if (notifyEmail.IsOAthu2Mode()) {
					Library.Email.MicrosoftGraphAPI.Send(notifyEmail.tenantId, notifyEmail.clientId, notifyEmail.clientSecret,
						notifyFrom, notifyTo, "", "", notifySubject, notifyBody, false, "", null);
					return true;
				}

				returnOk = notifyApp.Send(notifyFrom, notifyTo, "", "", notifySubject, notifyBody, "", false, out emailMessage);

			} catch {
				returnOk = false;
			}
			return returnOk;
		}

		/// <summary>
		/// Returns false with a user-facing message for the first rule broken. LDAP, Azure AD and
		/// Microsoft account users are refused outright, and spaces are never allowed. With no
		/// minimum length and no complexity set, anything else passes.
		/// </summary>
		public bool PasswordCheckRules(Item xitem, out string errorMessage) {
			errorMessage = "";

			// Don't check rules here for guest users is LDAP, LAP (Local Authentication Protocol) or Azure AD
			if (xitem.isLDapUser == true) {
				errorMessage = "Your password can not be changed here.  It must be done using LDAP.";
				return false;
			} else if (xitem.isAzureAdUser == true) {
				errorMessage = "Your password can not be changed here.  It must be done using Azure AD/Entra ID.";
				return false;
			} else if (xitem.isMsAccount == true) {
				errorMessage = "Your password can not be changed here.  It must be done using Microsoft Accounts.";
				return false;
			}
			//
			for (int i = 0; i < xitem.password.Length; i++) {
				if (xitem.password.Substring(i, 1).Equals(" ")) {
					errorMessage = "The password can not contain spaces";
					return false;
				}
			}
			if (xitem.passwordDetails.miniumLength == 0 && xitem.passwordDetails.complexity == false) {
				return true;
			}
			//
			if (xitem.passwordDetails.miniumLength > 0 && xitem.password.Trim().Length < xitem.passwordDetails.miniumLength) {
				errorMessage = "The password must be at least " + xitem.passwordDetails.miniumLength.ToString() + " characters long";
				return false;
			}
			if (xitem.passwordDetails.complexity == false) {
				return true;
			}

			// Is complex
			//-------------
			if (xitem.password.Trim().Length == 0) {
				errorMessage = "A password is required and can not be left blank";
				return false;
			}
			// Complexity with no configured minimum still needs 8 characters. Complexity with a
			// minimum relies on the check above.
			if ((xitem.passwordDetails.miniumLength == 0) && (xitem.password.Trim().Length < 8)) {
				errorMessage = "The password must be at least 8 characters long";
				return false;
			}
			// A case-insensitive substring test. For code "Ann", "xANNx1" is refused. It is
			// skipped when the code is blank, since every string contains "".
			if ((xitem.password.ToLower().Contains(xitem.code.ToLower()) == true) && (xitem.code.Trim().Length > 0)) {
				errorMessage = "The password can not contain your user name";
				return false;
			}
			//
			int oUCase = 0;
			int oLCase = 0;
			int oNumeric = 0;
			int oOther = 0;
			string s = "";
			// Each class counts once, however many of its characters appear. For example,
			// "abcdefg1" scores lower plus numeric = 2 and passes, while "abcdefgh" scores 1 and
			// fails.
			for (int i = 0; i < xitem.password.Length; i++) {
				s = xitem.password.Substring(i, 1);
				if (s.Equals(" ")) {
					errorMessage = "The password can not contain spaces";
					return false;
				}
				// The spaces inside the letter string never match, because spaces are rejected
				// just above. Any character that is not an ASCII letter or digit, accented letters
				// included, counts as other.
				if ("ABCDEFGHI JKLMNOPQR STUVWXYZ".Contains(s)) {
					if (oUCase == 0)
						oUCase = 1;
				} else if ("ABCDEFGHI JKLMNOPQR STUVWXYZ".ToLower().Contains(s)) {
					if (oLCase == 0)
						oLCase = 1;
				} else if ("0123456789".Contains(s)) {
					if (oNumeric == 0)
						oNumeric = 1;
				} else {
					if (oOther == 0)
						oOther = 1;
				}
			}
			if (oUCase + oLCase + oNumeric + oOther < 2) {
				errorMessage = "This password does not meet the Minimum Password Complexity rules."
						+ "\r\nCreate a password that combines Alphabetic (e.g., a-z, A-Z) Numeric (i.e. 0-9) or Punctuation and other characters";
				return false;
			}
			return true;
		}

		// Remove an item from the list
		// =================
		public bool Remove(Item xitem) {
			// Same order as Add: the database delete must succeed before the in-memory removal and
			// the stamp.
			lock (lockThis) {
				if (!_DatabaseRemove(xitem))
					return false;
				items.Remove(xitem);
				_SetChangesMakeFlagOnServer();
				return true;
			} // lock(lockThis)
		}

		/// <summary>
		/// If code is a user token that parses and is not a Windows-authenticated one, it is
		/// replaced by the token's user code. Access tokens are validated on their own path.
		/// Everything else needs a database user with adminRights; an unknown code gives false.
		/// </summary>
		public bool IsAdmin(string code) {
			Item item;

			if (UserTokenCheck(code) == true) {
				if (UserTokenDeparse(code, out string userCode, out string machineName, out string ipAddress, out bool authenticatedWindowsUser) == true) {
					if (authenticatedWindowsUser == false) {
						code = userCode;
					}
				}
			}

			// First check to see if it is a jalranex access token
			if (JalranexAccessToken(code) == true)
				return JalranexAccessTokenValidate(code);
			//
			if (this._DatabaseFind(code, Guid.Empty, out item) == false)
				return false;
			if (item.adminRights == true)
				return true;
			return false;
		}

		/// <summary>
		/// Resolves tokens the same way as IsAdmin. Returns an empty string when no user is found.
		/// </summary>
		public string GetLanaugeCode(string code) {
			Item item;

			if (UserTokenCheck(code) == true) {
				if (UserTokenDeparse(code, out string userCode, out string machineName, out string ipAddress, out bool authenticatedWindowsUser) == true) {
					if (authenticatedWindowsUser == false) {
						code = userCode;
					}
				}
			}

			if (this._DatabaseFind(code, Guid.Empty, out item) == false)
				return "";
			return item.languageCode;
		}

		/// <summary>
		/// Purges old sign-in log rows, at most once per hour in this process and once per 24 hours
		/// across the server. The persisted stamp defaults to a year ago, so a server that has
		/// never purged runs at once.
		/// </summary>
		public void LogHistoryAutoClear() {
			if (_logHistoryClearMonthsLastDone > DateTime.UtcNow.AddHours(-1))
				return;
			// Stamped before the work, so a failure waits an hour rather than retrying on every
			// call.
			_logHistoryClearMonthsLastDone = DateTime.UtcNow;
			ItemInstance instance = null;
			try {
				//
				if (this._core.server.settings.Find(this._logHistoryClearMonthsLastCheckKey, DateTime.UtcNow.AddYears(-1)) > DateTime.UtcNow.AddHours(-24))
					return;
				int numMonths = this._core.server.settings.Find(this._logHistoryClearMonthsKey, 0);
				// Retention: a setting of 0 or less becomes 60 months, 1 to 24 becomes 24, and
				// anything larger is kept. For example, 36 deletes rows older than now minus 36
				// months. Category 9000 rows are never deleted.
				if (numMonths <= 0) {
					numMonths = 60;
				} else if (numMonths <= 24) {
					numMonths = 24;
				}
				DateTime clearBeforeDate = DateTime.UtcNow.AddMonths(-numMonths);
				string commandText = @"DELETE FROM ""mdUserLog"" WHERE ""Category"" <> 9000 AND ""StartTime"" < " + Data.SqlDate(clearBeforeDate);
				instance = this._core.server.connDetails.CreateInstance();
				Access.ExecuteCommand(Access.ParameterStart(instance), commandText);
				// The persisted stamp is written only after the delete succeeds, so a failed purge
				// is tried again after the hourly throttle.
				this._core.server.settings.Update(this._logHistoryClearMonthsLastCheckKey, DateTime.UtcNow);
				//
			} catch {
			} finally {
				Access.ConnectionClose(instance);
			}
		}

		/// <summary>
		/// Marks as 'Closed' the open Web App (AppID 21) logon rows from the last 8 hours that
		/// match this machine and the upper-cased user ID. Errors are ignored.
		/// </summary>
		public void LicenseWebAppClose(Guid userID, string machineName) {
			ItemInstance instance = null;

			try {
				instance = _core.server.connDetails.CreateInstance();
				string commandText = @"UPDATE ""mdUserLog"" set ""Other""='Closed'
where ""Category""=1 /*Logon*/
and ""AppID"" = 21  /*Web App*/ 
and ""Other"" not in ('Closed','Cleared')
and ""MachineName""={_machine}
and ""UserID"" = {_userID}
and ""StartTime"" >= DATEADD(HOUR,-8, GETUTCDATE()) /*Last 8 hours*/
";
				if (instance.IsPostgreSQL) {
					commandText = commandText.Replace("DATEADD(HOUR,-8, GETUTCDATE())", "NOW() AT TIME ZONE 'UTC' - INTERVAL '8 hours'");
				}
				commandText = commandText.Replace("{_machine}", Data.SqlChar(machineName)).Replace("{_userID}", Data.SqlChar(userID.ToString().ToUpper()));
				Access.ExecuteCommand(instance, commandText);
			} catch {
			} finally {
				Access.ConnectionClose(instance);
			}
		}

		/// <summary>
		/// Turns the newest open Web Channel (AppID 16) logon from the last 2 hours for this user
		/// and machine into a Web App (AppID 21) row. The outer query has no time limit and picks
		/// the row by its StartTime equal to that newest one.
		/// </summary>
		public void LicenseWebAppConvert(Guid userID, string machineName) {
			ItemInstance instance = null;

			try {
				instance = _core.server.connDetails.CreateInstance();
				string commandText = @"UPDATE ""mdUserLog"" set ""AppID"" =21 /*set as Web App*/
where  ""Category""=1 /*Logon*/
and ""AppID"" = 16  /*Web Channel*/ 
and ""Other"" not in ('Closed','Cleared')
and ""MachineName""={_machine}
and ""UserID"" = {_userID}
and ""StartTime"" = (select max(""StartTime"") from ""mdUserLog"" where ""Category""=1
 and ""AppID"" = 16  /*Web Channel*/ 
 and ""Other"" not in ('Closed','Cleared')
 and ""StartTime"">=DATEADD(HOUR,-2, GETUTCDATE()) /*Last 2 hours*/
 and ""MachineName""={_machine}
 and ""UserID"" = {_userID} )
";
				if (instance.IsPostgreSQL) {
					commandText = commandText.Replace("DATEADD(HOUR,-2, GETUTCDATE())", "NOW() AT TIME ZONE 'UTC' - INTERVAL '2 hours'");
				}
				commandText = commandText.Replace("{_machine}", Data.SqlChar(machineName)).Replace("{_userID}", Data.SqlChar(userID.ToString().ToUpper()));
				Access.ExecuteCommand(instance, commandText);
			} catch {
			} finally {
				Access.ConnectionClose(instance);
			}
		}

		/// <summary>
		/// Gives "System.Settings.License.Named.Web" for the web channel and
		/// "System.Settings.License.Named.Full" otherwise. The list itself sits under that key plus
		/// ".List".
		/// </summary>
		public string LicenseNamedKeyBaseGet(bool webChannel) {
			string keyType = "Full";
			if (webChannel)
				keyType = "Web";
			return "System.Settings.License.Named." + keyType;
		}

		public string LicenseNamedListGet(bool webChannel) {
			string keyBase = this.LicenseNamedKeyBaseGet(webChannel);
			return LicenseNamedListGroom(this._core.server.settings.Find(keyBase + ".List", ""));
		}

		/// <summary>
		/// Counts newline characters. A groomed list ends each name with one, so "a\nb\n" gives 2;
		/// an ungroomed list with no final newline counts one fewer.
		/// </summary>
		public int LicenseNamedListUserCount(string list) {
			if (list.Length == 0)
				return 0;
			return list.Length - list.Replace("\n", "").Length;
		}

		// must have \n prefix and suffix
		public string LicenseNamedListGroom(string list) {
			// Turns semicolons, CR, CRLF and tabs into newlines and collapses repeated newlines
			// and spaces. It trims spaces around each newline, drops one leading newline and makes
			// sure of one trailing newline. For example, "a; b;c" becomes "a\nb\nc\n".
			if (list.Length == 0)
				return list;
			list = list.Replace("; ", "\n").Replace(";", "\n");
			list = list.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\t", "\n").Replace("\n\n", "\n").Replace("\n\n", "\n").Replace("\n\n", "\n");
			list = list.Replace("   ", " ").Replace("  ", " ").Replace("  ", " ").Replace(" \n", "\n").Replace("\n ", "\n");
			if (list.StartsWith("\n")) {
				list = Strings.ReplaceFirst(list, "\n", "");
			}
			if (list.Length > 0 && !list.EndsWith("\n")) {
				list += "\n";
			}
			return list;
		}

		// list must already be groomed
		public bool LicenseNamedListSet(bool webChannel, string list) {
			// Grooms again whatever it is given, then returns the result of the settings update.
			list = this.LicenseNamedListGroom(list);
			string keyBase = this.LicenseNamedKeyBaseGet(webChannel);
			if (this._core.server.settings.Update(keyBase + ".List", list)) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// When the list holds more names than limit, keeps the first limit non-blank names, saves
		/// them and returns them without a trailing newline. For example, limit 2 and "a\nb\nc\n"
		/// give "a\nb", stored as "a\nb\n".
		/// </summary>
		public string LicenseNamedListUserCountLimitAdjust(bool webChannel, string list, int limit) {
			if (list.Length == 0)
				return "";
			//
			int numInList = this.LicenseNamedListUserCount(list);
			if (numInList <= limit)
				return list;
			//
			list = this.LicenseNamedListGroom(list);
			string[] fields = list.Split('\n');
			string listNew = "";
			int num = 0;
			for (int i = 0; i < fields.Length; i++) {
				if (fields[i].Trim().Length == 0)
					continue;
				num++;
				if (num > limit)
					break;
				if (listNew.Length > 0)
					listNew += "\n";
				listNew += fields[i].Trim();
				if (num >= limit)
					break;
			}
			this.LicenseNamedListSet(webChannel, listNew);
			return listNew;
		}

		public bool LicenseNamedListIncludesUser(string list, string userName) {
			userName = userName.ToLower().Trim();
			if (userName.Length == 0)
				return false;
			// Wrapping both sides in newlines makes this a case-insensitive whole-line match. For
			// example, "ann" does not match "anna".
			if (("\n" + list.ToLower() + "\n").Contains("\n" + userName + "\n"))
				return true;
			return false;
		}

		/// <summary>
		/// Returns false for a blank name or one already listed. Otherwise it appends the name and
		/// saves through LicenseNamedListSet, which grooms the result.
		/// </summary>
		public bool LicenseNamedListUserAdd(bool webChannel, string userName) {
			userName = userName.Trim();
			if (userName.Length == 0)
				return false;
			string list = this.LicenseNamedListGet(webChannel);
			if (LicenseNamedListIncludesUser(list, userName))
				return false;
			if (!list.EndsWith("\n")) {
				list += "\n";
			}
			list += userName.Trim();
			this.LicenseNamedListSet(webChannel, list);
			return true;
		}

		public bool LicenseNamedListUserRemove(bool webChannel, string userName) {
			userName = userName.Trim();
			if (userName.Length == 0)
				return false;
			string list = this.LicenseNamedListGet(webChannel);
			if (!LicenseNamedListIncludesUser(list, userName))
				return false;
			// Wraps the list in newlines so a name on the first or last line can be found with a
			// newline on each side.
			list = "\n" + list + "\n";
			int pos = list.ToLower().IndexOf("\n" + userName.ToLower() + "\n");
			if (pos < 0)
				return false;
			// Takes the matched text, with its stored case, starting at the leading newline and
			// spanning the name plus two characters. Replace then removes every occurrence of that
			// exact text.
			string sub = Strings.MidZ(list, pos, userName.Length + 2);
			list = list.Replace(sub, "");
			if (!list.EndsWith("\n")) {
				list += "\n";
			}
			this.LicenseNamedListSet(webChannel, list);
			return true;
		}
	}
}
