using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.Runtime.Remoting.Channels;
using galrarix.Types;
using galrarix.Library;
using galrarix.Debug;
using System.Reflection;
using galrarix.Library.Security2FA;
using galrarix.Types.Security;

namespace galrarix.Gateway.Server.User
{
	/// <summary>
	/// Holds no user data of its own apart from the session cache and the statistics throttle;
	/// every other answer comes from the gateway's local core or its remote proxies at call time.
	/// </summary>
	public class Main
	{
		/// <summary>
		/// The owning gateway, whose localIsActive and remoteIsActive flags and whose coreLocal and
		/// coreRemote members decide where every call in this class goes.
		/// </summary>
		Gateway.Main _gateway;
		/// <summary>
		/// Cache of Details for sessions created through this object, filled by SingleSignOn and
		/// SessionCreate and read by the GetCurrentUser* methods; a session that is not in it reads
		/// as unknown there, even if a backend still holds it.
		/// </summary>
		public SessionList sessions = new SessionList();
		/// <summary>
		/// Set to the new session id after a successful SingleSignOn or SessionCreate, and reset to
		/// Guid.Empty when either fails with an exception and at the start of SessionClose.
		/// </summary>
		public Guid _lastUserSessionID = Guid.Empty;

		/// <summary>
		/// Together with _logStatisticsLastCode, remembers the last report statistic written so
		/// that LogReportStatistics can skip a repeat of the same target and report within 120
		/// seconds.
		/// </summary>
		private DateTime _logStatisticsLastAccess = DateTime.Now;
		/// <summary>
		/// Holds the target index followed by the report code, for example "2R1" for target 2 and
		/// report "R1"; it starts empty, so the first call always writes.
		/// </summary>
		private string _logStatisticsLastCode = "";

		public Main(Gateway.Main gateway)
		{
			_gateway = gateway;
		}

		#region SyncBasedOnOAuthDialog
		//----------------------------------------------------------
		// SyncBasedOnOAuthDialog
		//----------------------------------------------------------
		public bool SyncBasedOnOAuthDialog(string access, out galrarix.Server.User.SyncClientOAuthDetails details)
		{
			// Assigned before any check so that the access rejection and the outer catch leave
			// details null; a false return after a backend call leaves details as that call set
			// it.
			details = null;
			// The access argument must equal the SecurePacket sync app code; a null access throws
			// inside this try and ends in a false return rather than an exception.
			try
			{
				// This function is used to validate who is calling this function, so it can only be avoked from specific apps.
				if (!access.Equals(galrarix.Types.User.SecurePacket.jalranexSyncAppCode)) return false;

				// Local
				if (_gateway.localIsActive && _gateway.coreLocal.server.user.SyncBasedOnOAuthDialog(out details)) return true;

				// Remote
				if (_gateway.remoteIsActive)
				{
					// Receives the serialized reply from whichever remote item answers true; it is
					// only read after such an answer.
					byte[] buf;

					// Remote items are tried in list order and the first one that answers true
					// wins. An exception from any single item is swallowed so that the next item
					// is still tried.
					for (int i = 0; i < _gateway.coreRemote.items.Count; i++)
					{
						try
						{
							_gateway.coreRemote.items[i].ProxyAliveCheck();
							// The packet carries the sync app code and the current UTC time as
							// text, and is built freshly for each item.
							byte[] buffer = galrarix.Types.Security.Library.PrepareSecurePacket(new galrarix.Types.User.SecurePacket(galrarix.Types.User.SecurePacket.jalranexSyncAppCode, DateTime.UtcNow.ToString()));

							if (_gateway.coreRemote.items[i].proxy.UserSyncBasedOnOAuthDialog(out buf, buffer))
							{
								// The reply bytes are read back as SyncClientOAuthDetails through
								// the XML binary reader; a failed cast or read is caught by the
								// per-item catch and the loop moves on.
								details = (galrarix.Server.User.SyncClientOAuthDetails)galrarix.Library.Serialize.XmlBinaryRead(buf, typeof(galrarix.Server.User.SyncClientOAuthDetails), true);
								return true;
							}
						}
						catch { }
					}
				}
				// Reached when the local core is inactive or declined, and either no remote is
				// active or none of the remote items answered true.
				return false;
			}
			catch
			{
				return false;
			}
		}
		#endregion
		#region GetList
		//----------------------------------------------------------
		// GetList
		//----------------------------------------------------------
		public bool GetList(Guid userSessionID, string serviceCode, out Types.User.List userList)
		{
			// Starts as an empty list so that callers get a non-null list on the false returns,
			// including an unknown service code.
			userList = new Types.User.List();
			try
			{
				// Maps the service code to a backend: -1 selects the local core, -99 means the
				// code is unknown, and any other value is an index into coreRemote.items.
				int target = _gateway.getTarget(serviceCode);
				if (target == -1)
				{
					// The local list is taken from Transfer(false) on the local core, and the
					// session id is not used on this path.
					userList = _gateway.coreLocal.server.user.Transfer(false);
					return true;
				}

				if (target == -99) return false;

				// This call sits outside the inner try, so an exception from it reaches the outer
				// catch and is logged as a connection problem.
				_gateway.coreRemote.items[target].ProxyAliveCheck();
				try
				{
					byte[] buf;
					if (_gateway.coreRemote.items[target].proxy.UserListGet(out buf, userSessionID))
					{
						// The remote list arrives as serialized bytes for the given session and is
						// read back into Types.User.List.
						userList = (Types.User.List)galrarix.Library.Serialize.XmlBinaryRead(buf, typeof(Types.User.List), true);
						return true;
					}
					return false;
				}
				catch
				{
					return true;
				}
			}
			catch (Exception excep)
			{
				if (userList == null) userList = new Types.User.List();

				// The message shown depends on whether Log.IsRemotingError recognises the
				// exception text while remotes are active: a remote-not-responding hint in that
				// case, otherwise a database or service hint.
				if (Log.IsRemotingError(excep.Message) && _gateway.remoteIsActive) Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "The Remote Service you were connected to is no longer responding." + Environment.NewLine + "You can try again or restart the application" + Environment.NewLine + Environment.NewLine + excep.Message);
				else Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Recommend restarting the application as there may be a problem with the connection to the System database or Service " + Environment.NewLine + Environment.NewLine + excep.Message);

				return false;
			}
		}
		#endregion
		#region GetCurrentUser
		//----------------------------------------------------------
		// GetCurrentUserID
		//----------------------------------------------------------
		public Guid GetCurrentUserID(Guid userSessionID)
		{
			SessionItem si;
			// Looks only in the local session cache; an unknown session id gives Guid.Empty rather
			// than an exception.
			if (!sessions.FindID(userSessionID, out si)) return Guid.Empty;
			return si.userDetails.userID;
		}
		//----------------------------------------------------------
		// GetCurrentUserGroupID
		//----------------------------------------------------------
		public Guid GetCurrentUserGroupID(Guid userSessionID)
		{
			SessionItem si;
			if (!sessions.FindID(userSessionID, out si)) return Guid.Empty;
			// Same lookup as GetCurrentUserID; a missing session gives Guid.Empty.
			return si.userDetails.groupID;
		}

		//----------------------------------------------------------
		// GetCurrentUserCode
		//----------------------------------------------------------
		public string GetCurrentUserCode(Guid userSessionID)
		{
			SessionItem si;
			// "??" is the text returned for a session id that is not in the cache.
			if (!sessions.FindID(userSessionID, out si)) return "??";
			return si.userDetails.userCode;
		}
		//----------------------------------------------------------
		// GetCurrentUserDescription
		//----------------------------------------------------------
		public string GetCurrentUserDescription(Guid userSessionID)
		{
			SessionItem si;
			// Returns "??" on a cache miss, like GetCurrentUserCode.
			if (!sessions.FindID(userSessionID, out si)) return "??";
			return si.userDetails.description;
		}
		//----------------------------------------------------------
		// GetCurrentUserDescription
		//----------------------------------------------------------
		public string GetCurrentUserDescription(Guid userSessionID, bool groomGroupAccounts)
		{
			SessionItem si;
			if (!sessions.FindID(userSessionID, out si)) return "??";
			string desc = si.userDetails.description;
			// Without grooming, the stored description comes back unchanged.
			if (!groomGroupAccounts) return desc;

			// Applies only when Security.WindowsLooksLikeUserPlusGroups accepts the description.
			// The part before the first '+' is taken through Strings.MidZ and trimmed, so the user
			// half of a combined user and group entry is what is returned.
			if (Security.WindowsLooksLikeUserPlusGroups(desc))
			{
				desc = Strings.MidZ(desc, 0, desc.IndexOf("+")).Trim();
			}

			return desc;
		}
		//----------------------------------------------------------
		// GetCurrentUserLanguageCode
		//----------------------------------------------------------
		public string GetCurrentUserLanguageCode(Guid userSessionID)
		{
			SessionItem si;
			// Unlike the other lookups, a cache miss here gives an empty string rather than "??".
			if (!sessions.FindID(userSessionID, out si)) return "";
			return si.userDetails.languageCode;
        }
        //----------------------------------------------------------
		// GetLanguageCode
		//----------------------------------------------------------
		public string GetLanguageCode(string code)
		{
			try
			{
				// When the local core is active its answer is returned whatever it is, and the
				// remotes are not consulted.
				if (_gateway.localIsActive) return _gateway.coreLocal.server.user.GetLanaugeCode(code);
				if (_gateway.remoteIsActive)
				{
					// The loop returns inside its first pass, so only coreRemote.items[0] is ever
					// asked; an empty list falls through to the empty-string return.
					for (int i = 0; i < _gateway.coreRemote.items.Count; i++)
					{
						// The packet carries the code being looked up and an empty second field.
						byte[] buffer = galrarix.Types.Security.Library.PrepareSecurePacket(new galrarix.Types.User.SecurePacket(code, ""));
						_gateway.coreRemote.items[i].ProxyAliveCheck();
						return _gateway.coreRemote.items[i].proxy.UserLanguageCode(buffer);
					}
				}
				return "";
			}
			catch
			{
				// Any exception, including a failing proxy, gives an empty language code.
				return "";
			}
		}
		//----------------------------------------------------------
		// GetCurrentUserToken
		//----------------------------------------------------------
		public string GetCurrentUserToken(Guid userSessionID, int expiresMinutes)
		{
			SessionItem si;
			// "??" is returned instead of a token when the session is not in the cache.
			if (!sessions.FindID(userSessionID, out si)) return "??";
			// The token is built from the cached user code, description and stored password, with
			// expiresMinutes passed through unchanged.
			return galrarix.Server.User.List.UserTokenCreate(si.userDetails.userCode, si.userDetails.description, si.userDetails.password, expiresMinutes);
		}
		//----------------------------------------------------------
		// GetCurrentUserToken
		//----------------------------------------------------------
		public string GetCurrentUserToken(Guid userSessionID, int expiresMinutes, string password)
		{
			SessionItem si;
			if (!sessions.FindID(userSessionID, out si)) return "??";
			// Same as the overload above, but the supplied password replaces the one cached in the
			// session details.
			return galrarix.Server.User.List.UserTokenCreate(si.userDetails.userCode, si.userDetails.description, password, expiresMinutes);
		}
		//----------------------------------------------------------
		public string UserTokenCreate(string userCode, string userDesc, int expiresMinutes, string password)
		{
			// Pass-through with the argument order changed: the callee takes the password before
			// expiresMinutes.
			return galrarix.Server.User.List.UserTokenCreate(userCode, userDesc, password, expiresMinutes);
		}
		//----------------------------------------------------------
		// IsWindowsUserGroupMeta
		//----------------------------------------------------------
		public bool IsWindowsUserGroupMeta(string userCode, string userDesc)
		{
			// Delegates the user-code and description test to Security; no backend is contacted.
			return Security.IsJalranexUserWindowsGroupMeta(userCode, userDesc);
        }
        //----------------------------------------------------------
        // GetCurrentUserEmail
        //----------------------------------------------------------
        public string GetCurrentUserEmail(Guid userSessionID)
        {
            SessionItem si;
            // Returns "??" when the session is not cached.
            if (!sessions.FindID(userSessionID, out si)) return "??";
            return si.userDetails.email;
        }
        //----------------------------------------------------------
        // GetCurrentUserIsAdmin
        //----------------------------------------------------------
        public bool GetCurrentUserIsAdmin(Guid userSessionID)
        {
            SessionItem si;
            // An unknown session is treated as not admin.
            if (!sessions.FindID(userSessionID, out si)) return false;
            return si.userDetails.isAdmin;
        }
        #endregion
		#region SingleSignOn
		//----------------------------------------------------------
		// SingleSignOn
		//----------------------------------------------------------
		public bool SingleSignOn(bool adminOnly, out Guid userSessionID)
		{
			// No expiry (0), no language code and, because the identity is null, the current
			// Windows identity of the process.
			return SingleSignOn(adminOnly, 0, out userSessionID, (string)null, null);
		}
		//----------------------------------------------------------
		public bool SingleSignOn(bool adminOnly, string langCode, out Guid userSessionID)
		{
			// Same as the first overload, but with a language code.
			return SingleSignOn(adminOnly, 0, out userSessionID, langCode, null);
		}
		//----------------------------------------------------------
		public bool SingleSignOn(bool adminOnly, string langCode, out Guid userSessionID, out bool twoFAActive)
		{
			// Only this overload asks the full version to check two-factor state, and it returns
			// that state to the caller.
			return SingleSignOn(adminOnly, 0, out userSessionID, langCode, null, true, out twoFAActive);
        }
		//----------------------------------------------------------
		// SingleSignOn
		//----------------------------------------------------------
		public bool SingleSignOn(bool adminOnly, out Guid userSessionID, System.Security.Principal.WindowsIdentity windowsIdentity)
		{
			// Goes through the five-argument overload with a null language code.
			return SingleSignOn(adminOnly, 0, out userSessionID, windowsIdentity);
        }
        //----------------------------------------------------------
        // SingleSignOn
        //----------------------------------------------------------
        public bool SingleSignOn(bool adminOnly, double expiresAfterMinutes, out Guid userSessionID)
		{
			// Adds an expiry in minutes; the identity stays null, so the process identity is used.
			return SingleSignOn(adminOnly, expiresAfterMinutes, out userSessionID, (string)null, null);
		}
		//----------------------------------------------------------
		// SingleSignOn
		//----------------------------------------------------------
		public bool SingleSignOn(bool adminOnly, double expiresAfterMinutes, out Guid userSessionID, System.Security.Principal.WindowsIdentity windowsIdentity)
		{
			// Passes the caller's Windows identity with no language code.
			return SingleSignOn(adminOnly, expiresAfterMinutes, out userSessionID, (string)null, windowsIdentity);
		}
		//----------------------------------------------------------
		// SingleSignOn
		//----------------------------------------------------------
		public bool SingleSignOn(bool adminOnly, double expiresAfterMinutes, out Guid userSessionID, string langCode)
		{
			// Language code with the process identity.
			return SingleSignOn(adminOnly, expiresAfterMinutes, out userSessionID, langCode, null);
        }
        //----------------------------------------------------------
        // SingleSignOn
        //----------------------------------------------------------
        public bool SingleSignOn(bool adminOnly, double expiresAfterMinutes, out Guid userSessionID, string langCode, System.Security.Principal.WindowsIdentity windowsIdentity)
        {
            // Two-factor checking is off here, so the twoFAActive result of the full version is
            // discarded.
            bool twoFAActive = false;
			return SingleSignOn(adminOnly, expiresAfterMinutes, out userSessionID, langCode, windowsIdentity, false, out twoFAActive);
        }
        //----------------------------------------------------------
        // SingleSignOn
        //----------------------------------------------------------
        public bool SingleSignOn(bool adminOnly, double expiresAfterMinutes, out Guid userSessionID, string langCode, System.Security.Principal.WindowsIdentity windowsIdentity, bool checkTwoFA, out bool twoFAActive)
        {
            // All outputs get their failure values first, so every early false return leaves an
            // empty session id and twoFAActive false unless the local record already set it.
            twoFAActive = false;
            userSessionID = Guid.Empty;
            Types.User.Details details = new Types.User.Details();
			// stack collects short breadcrumbs of the steps reached; it is appended to the log
			// text when an exception occurs and to the warning when systemProblem is set.
			string stack = "";
			// Set when the identity name, SID or group list cannot be read normally; it turns the
			// sign-on log entry from Information into a Warning.
			bool systemProblem = false;

			try
			{
				if(windowsIdentity == null)
				{
					stack += "GetCurrent, ";
					// With no identity supplied, the Windows identity of the running process is
					// used.
					windowsIdentity = System.Security.Principal.WindowsIdentity.GetCurrent();
				}

				string langCode2 = "";
				// A null or empty language code becomes "", which is what the local and remote
				// session calls receive.
				if(langCode != null && langCode.Length > 0) langCode2 = langCode;

				string domainName = "";
				string userName = "";

				try
				{
					string[] parts = windowsIdentity.Name.Split(new char[] { '\\' });
					domainName = parts[0];
					userName = parts[1];
					stack += "windowsIdentity userName=" + userName + ", ";
				}
				catch
				{
					domainName = Environment.UserDomainName;
					userName = Environment.UserName;
					stack += "windowsIdentity Err userName=" + userName + ", ";
					systemProblem = true;
				}

				string machineName = Environment.MachineName;
				stack += "machineName=" + machineName + ",";

				string userIdentity = "";
				try
				{
					// Reads the user's SID as text; if it cannot be read, a row of question marks
					// is used and systemProblem is set, and sign-on still goes on.
					if(windowsIdentity.User.Value != null)
					{
						userIdentity = windowsIdentity.User.Value.ToString();
					}
				}
				catch { }
				if(userIdentity.Length == 0)
				{
					userIdentity = "?????????????????";
					systemProblem = true;
				}
				stack += "userSID=" + userIdentity + ", ";

				bool foundLocal = false;
				galrarix.Server.User.Item itemLocal = null;

				string groupsStr = "";

				List<string> groupList = new List<string>();
				try
				{
					// Each group SID is translated to an NTAccount name. A group that fails
					// translation is skipped on its own, while a failure to read the Groups list
					// as a whole is logged and flags systemProblem.
					for(int i = 0; i < windowsIdentity.Groups.Count; i++)
					{
						try
						{
							string grpName = windowsIdentity.Groups[i].Translate(typeof(System.Security.Principal.NTAccount)).ToString();

							// groupList is what the local validation and the remote packets
							// receive; groupsStr, with one name per line, is used only for
							// logging.
							groupList.Add(grpName);

							groupsStr += grpName + "\r\n";
						}
						catch { }
					}
				}
				catch(Exception excep)
				{
					stack += "Err On Grp List " + excep.Message + "\r\n";
					systemProblem = true;
				}


				// The domain and user are joined again, because they may come from the Environment
				// fallback rather than the identity name.
				string userNameFull = domainName + "\\" + userName;
				stack += "userAccount=" + userNameFull + ", ";

				if (systemProblem)
				{
					// Logged as a warning with the breadcrumbs and the group list when any part of
					// the identity had to be replaced or skipped.
					Debug.Log.Warning(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Provider Error Signon " + stack + "\r\nGROUPS:\r\n" + groupsStr);
				}
				else
				{
					// On a normal read, the domain, user, SID and groups are logged at information
					// level.
					Debug.Log.Information(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "DOMAIN: " + domainName + "\r\nUSER: " + userName + "\r\nSID: " + userIdentity + "\r\nGROUPS: \r\n" + groupsStr, 3333);
				}

				// If we are doing a Sync check the user with the user list
				bool syncChangesAreDue = UserSyncWarning();

				//---------------------------------
				// Local
				//---------------------------------
				if(_gateway.localIsActive)
				{
					// Before this, UserSyncWarning reads the registry flag. When it is set, a
					// remote rejection below ends sign-on at once instead of being tolerated.
					stack += "localIsActive, ";
					// The local core checks the Windows user by domain, name, SID and group names
					// and returns the matching local record in itemLocal.
					if(!_gateway.coreLocal.server.user.ValidateWindowsUser(domainName, userName, userIdentity, groupList, out itemLocal))
					{
						return false;
					}
					else
					{
						// A disabled record, or a record without admin rights when adminOnly is
						// set, ends sign-on before any session is created.
						if(itemLocal.disabled) return false;
						if(adminOnly && !itemLocal.adminRights) return false; 

						// A non-empty two-factor buffer on the local record is enough to report
						// two-factor as active.
						if(itemLocal.twoFABuf.Length > 0) twoFAActive = true;
					}
				}


				//---------------------------------
				// Remote
				//---------------------------------
				int remoteLogonFailedAttempts = 0;
				if(_gateway.remoteIsActive)
				{
					stack += "remoteIsActive, ";
					// The machine list is read once and added to every remote validation packet.
					string machineList = galrarix.Library.Security.MachineListGet(false);

					for (int i=0; i<_gateway.coreRemote.items.Count; i++)
					{
						// Cleared before each validation so that a failure flag left from an
						// earlier sign-on does not carry over.
						_gateway.coreRemote.items[i].userLogonFailed = false;

						// Each remote receives the app id, machine, user, domain, SID, groups,
						// machine list, culture name and the adminOnly flag.
						byte[] buffer = galrarix.Types.Security.Library.PrepareSecurePacket(
							new galrarix.Types.User.SecurePacket(App.ID, machineName, userName, domainName, userIdentity, groupList)
							{
								other3 = machineList,
								cultureCode = System.Globalization.CultureInfo.CurrentCulture.Name,
                                adminRightsOnly = adminOnly
							});

						_gateway.coreRemote.items[i].ProxyAliveCheck();
						// A rejection is fatal while the sync warning flag is set. Otherwise it is
						// counted and the item is marked, so later steps can skip or remove it.
						if(!_gateway.coreRemote.items[i].proxy.UserValidate(buffer))
						{
							// Invalid login on remote
							if(syncChangesAreDue) return false;

							remoteLogonFailedAttempts++;
							_gateway.coreRemote.items[i].userLogonFailed = true;							
						}
					}

                    // Two Factor is only for local connections. Check remote in case in future
                    if (checkTwoFA)
                    {
                        // hasTwoFA stops the scan at the first remote that reports two-factor.
                        bool hasTwoFA = false;

                        string joinedGroups = "";
                        // Joins the group names with '+', so ["D\A", "D\B"] becomes "D\A+D\B";
                        // this string is sent in the packet's other1 field.
                        for (int i = 0; i < groupList.Count; i++)
                        {
                            if (joinedGroups.Length == 0) joinedGroups = groupList[i];
                            else joinedGroups = joinedGroups + "+" + groupList[i];
                        }

                        byte[] intPack = galrarix.Types.Security.Library.PrepareSecurePacket(new galrarix.Types.User.SecurePacket(userNameFull, null) { languageCode = langCode, newPassword = "SL_2FA_@**", other1 = joinedGroups });
                        for (int i = 0; i < _gateway.coreRemote.items.Count; i++)
                        {
                            try
                            {
                                // Items that rejected the user during validation are not asked
                                // about two-factor.
                                if (_gateway.coreRemote.items[i].userLogonFailed) continue;

                                _gateway.coreRemote.items[i].ProxyAliveCheck();

                                try
                                {
                                    string other1;
                                    string openMessage;
                                    // A true answer means two-factor is active. A false answer
                                    // also counts as active when openMessage starts with "Invalid"
                                    // (case is ignored) but does not contain the exact text
                                    // "Invalid user". For example, "Invalid code" counts and
                                    // "Invalid user" does not.
                                    if(!_gateway.coreRemote.items[i].proxy.UserTwoFactorActive(out openMessage, out other1, intPack))
                                    {
                                        // If the user is invalid, then it checks the twofactory validity
                                        if (openMessage.Length > 0 && openMessage.StartsWith("Invalid", StringComparison.OrdinalIgnoreCase) && !openMessage.Contains("Invalid user"))
                                        {
                                            twoFAActive = true;
                                            hasTwoFA = true;
                                        }
                                    }
                                    else
                                    {
                                        twoFAActive = true;
                                        hasTwoFA = true;
                                    }

                                    // The scan stops at the first remote that reports two-factor;
                                    // a failing item is passed over by the empty catches.
                                    if (hasTwoFA) break;
                                }
                                catch
                                {
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
				}

				// The local session is created only after every remote has been validated, so a
				// fatal remote rejection happens before any session exists.
				if(_gateway.localIsActive)
				{
					stack += "SessionCreate, ";
					// itemLocal is set here, because the local branch above returned false unless
					// validation succeeded. The session is created under the local record's code,
					// with a null password and the joined Windows account name.
					if(!_gateway.coreLocal.server.user.SessionCreate(itemLocal.code, null, langCode2, System.Globalization.CultureInfo.CurrentCulture.Name, 0, App.ID, userNameFull, machineName, null, out details)) return false;
					foundLocal = true;

					// The local session id becomes the id that the remote sessions below are
					// created with.
					userSessionID = details.userSessionID;
					sessions.Add(details);
				}

				// If any of the Services being connected to reported an invalid user logon
				// then they will all reject the operation unless we're allowing out of sync
				if(remoteLogonFailedAttempts > 0 && !(checkTwoFA & twoFAActive))
				{
					// Applies when some remotes rejected the user, unless two-factor checking
					// found two-factor active. If all remotes rejected, sign-on fails; otherwise
					// the rejecting items are removed from the list. For example, with three
					// remotes and one rejection, sign-on continues with two.
					if(remoteLogonFailedAttempts == _gateway.coreRemote.items.Count) return false;
					
					// Remove failed login service connections
					RemoveConnectionsThatFailedLogon();
				}

				// Now check if any of the remote servers are OK for login and also generate the session on the remote server(s) for the same user
				if(_gateway.remoteIsActive)
				{
					// A second packet carries the expiry and the session id created locally, or
					// Guid.Empty when there is no local core.
					Types.User.SecurePacket sec = new Types.User.SecurePacket(App.ID, machineName, userName, domainName, userIdentity, groupList, expiresAfterMinutes, userSessionID);
					sec.cultureCode = System.Globalization.CultureInfo.CurrentCulture.Name;
					sec.languageCode = langCode2;
                    sec.adminRightsOnly = adminOnly;
					byte[] buffer = galrarix.Types.Security.Library.PrepareSecurePacket(sec);

					for (int i=0; i<_gateway.coreRemote.items.Count; i++)
					{
						// Marked items are skipped here; marked items stay in the list only when
						// two-factor checking found two-factor active.
						if(!_gateway.coreRemote.items[i].userLogonFailed)
						{
							_gateway.coreRemote.items[i].ProxyAliveCheck();
							// With no session id yet, the first remote creates the session and its
							// id is adopted. Every later remote is asked to create a session with
							// that same id, so all backends share one id.
							if(userSessionID.Equals(Guid.Empty)) 
							{
								stack += "UserSessionCreate" + i.ToString() + ", ";
								details = galrarix.Types.Security.Library.UnwrapSecureUserPacketUserDetails(_gateway.coreRemote.items[i].proxy.UserSessionCreate(buffer));
								// Any remote that fails to create the session, or that returns an
								// empty id, makes the whole sign-on return false.
								if(!details.successful || details.userSessionID.Equals(Guid.Empty)) return false;
								userSessionID = details.userSessionID;
							}							
							else 
							{
								// The packet is rebuilt so that it carries the id adopted from the
								// first remote rather than the empty id it was first built with.
								sec.userSessionID = userSessionID;
								buffer = galrarix.Types.Security.Library.PrepareSecurePacket(sec);
								details = galrarix.Types.Security.Library.UnwrapSecureUserPacketUserDetails(_gateway.coreRemote.items[i].proxy.UserSessionCreateWithID(buffer));
								if(!details.successful || details.userSessionID.Equals(Guid.Empty)) return false;
							}

							// Without a local core, the first remote's Details are cached, so the
							// GetCurrentUser* lookups work for this session.
							if(!userSessionID.Equals(Guid.Empty) & !foundLocal)
							{
								foundLocal = true;
								userSessionID = details.userSessionID;
								sessions.Add(details);
							}
						}
					}
				}
				// Reached only when all checks and session creations succeeded.
				_lastUserSessionID = userSessionID;
				return true;
			}
			catch (Exception excep)
			{
				// Any exception clears the last session id; the log text includes the breadcrumbs
				// gathered so far.
				_lastUserSessionID = Guid.Empty;
				if(Log.IsRemotingError(excep.Message) && _gateway.remoteIsActive) Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "The Remote Service you were connected to is no longer responding." + Environment.NewLine + "You can try again or restart the application" + Environment.NewLine + Environment.NewLine + excep.Message + "\r\nStack\r\n" + stack);
				else Log.Error(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Recommend restarting the application as there may be a problem with the connection to the System database or Service " + Environment.NewLine + Environment.NewLine + excep.Message + "\r\nStack\r\n" + stack);
				return false;
			}
		}
		#endregion
		#region RemoveConnectionsThatFailedLogon
		//----------------------------------------------------------
		// RemoveConnectionsThatFailedLogon
		//----------------------------------------------------------
		public bool RemoveConnectionsThatFailedLogon()
		{
			bool removed = false;
			try
			{
				if (_gateway.remoteIsActive)
				{
					// Walks backwards so that RemoveAt does not shift items not yet visited. For
					// [A failed, B, C failed], C is removed at index 2, B is kept, then A is
					// removed at index 0, which leaves [B].
					for (int i = _gateway.coreRemote.items.Count - 1; i >= 0; i--)
					{
						if (_gateway.coreRemote.items[i].userLogonFailed)
						{
							_gateway.coreRemote.items.RemoveAt(i);
							removed = true;
						}
					}
				}
			}
			catch { }

			// True only if at least one item was removed; exceptions are swallowed and leave the
			// result as it was at that point.
			return removed;
        }
        #endregion
        #region TwoFactorValidate
        //----------------------------------------------------------
        // TwoFactorValidate
        //----------------------------------------------------------
        public bool TwoFactorValidate(string access, Guid userSessionID, string serviceCode, string userName, string userPassword, string twoFactorCode, string deviceLocation, string langCode, bool allMustMatch, string other, out string errorMessage)
        {
            // errorCount counts remote items that rejected the code, and is used only when
            // allMustMatch is set.
            errorMessage = "";
            int errorCount = 0;
            try
            {
                // This function is used to validate who is calling this function, so it can only be avoked from specific apps.
                if (!access.Equals("SL_2FA_#@#"))
                {
                    errorMessage = "Invalid Access";
                    return false; 
                }

                // Spaces are removed first, so "123 456" becomes "123456". The code must then be
                // exactly 6 characters long and Data.ValInt must give a value above zero.
                twoFactorCode = twoFactorCode.Replace(" ", "");
                if (twoFactorCode.Trim().Length != 6 || galrarix.Library.Data.ValInt(twoFactorCode) <= 0)
                {
                    errorMessage = "Invalid Two-Factor Code";
                    return false;
                }

                // -9999 means no service code was given, and it sends the check to the local core
                // and to every remote item.
                int target = -9999;
                if (serviceCode != null)
                {
                    // Looks up the service code against "System"; -99 rejects an unknown code.
                    target = _gateway.getTarget(serviceCode, "System");
                    if (target == -99)
                    {
                        errorMessage = "Invalid Service Code " + serviceCode;
                        return false;
                    }
                }

                bool valid = false;

                //---------------------------------
                // Local
                //---------------------------------
                if (_gateway.localIsActive)
                {
                    // -9999 is for a login which will login AS LONG AS ONE SERVICE HAS THE USER VALID
                    if (target == -9999 || target == -1)
                    {
                        // The user name is looked up in full on the local core first.
                        galrarix.Server.User.Item itemLocal;
                        if (!_gateway.coreLocal.server.user.GetFullDetails(userName, out itemLocal))
                        {
                            // Group
                            bool done = false;
                            errorMessage = "Invalid user";
                            // When the name is unknown but looks like a '+'-joined user and group
                            // list, each trimmed part is tried as an account. The first enabled
                            // part with a two-factor buffer that accepts the code validates the
                            // request.
                            if(Security.WindowsLooksLikeUserPlusGroups(userName))
                            {
                                string[] splits = userName.Split(new char[] { '+' });
                                foreach(string grp in splits)
                                {
                                    string grp2 = grp.Trim();
                                    if(_gateway.coreLocal.server.user.GetFullDetails(grp2, out itemLocal))
                                    {
                                        if(itemLocal.twoFABuf.Length > 0 && !itemLocal.disabled)
                                        {
                                            if (Util.IsValidBuf(itemLocal.twoFABuf, twoFactorCode))
                                            {
                                                done = true;
                                                valid = true;
                                                errorMessage = "";
                                                break;
                                            }
                                        }
                                    }
                                }
                            }

                            // No part accepted the code, so the call ends with "Invalid user" and
                            // the remotes are not tried.
                            if (!done) return false;
                        }
                        else
                        {
                            if (itemLocal == null)
                            {
                                errorMessage = "Invalid user";
                                return false;
                            }

                            // A local user without a two-factor buffer is refused with a localized
                            // message; LanguageGet falls back to the English text given.
                            if (itemLocal.twoFABuf.Length == 0)
                            {
                                errorMessage = _gateway.coreLocal.LanguageGet("TwoFactorIsNotActiveForThisUser", langCode, "Two-Factor Authentication is not active for this user account.");
                                return false;
                            }

                            // A wrong code fails at once with the code appended to the message,
                            // and the remotes are not consulted.
                            if (!Util.IsValidBuf(itemLocal.twoFABuf, twoFactorCode))
                            {
                                errorMessage = _gateway.coreLocal.LanguageGet("TwoFactorCodeInvalid", langCode, "Invalid Two-Factor Code") + ": " + twoFactorCode;
                                return false;
                            }

                            valid = true;
                        }
                    }
                }


                //---------------------------------
                // Remote
                //---------------------------------
                if (_gateway.remoteIsActive)
                {
                    // -1 is for a login which will login AS LONG AS ONE LOCAL IS VALID
                    if (target == -9999 || target != -1)
                    {
                        // The outer condition holds for every target except -1. Inside it, -9999
                        // selects every remote and any other value selects only the matching
                        // index.
                        for (int i = 0; i < _gateway.coreRemote.items.Count; i++)
                        {
                            // Items that rejected the user at logon are skipped.
                            if (_gateway.coreRemote.items[i].userLogonFailed) continue;

                            if (target == -9999 || target == i)
                            {
                                // This operation is validated during login on the server which then restricts use on remote sites

                                byte[] buffer = galrarix.Types.Security.Library.PrepareSecurePacket(
                                    new galrarix.Types.User.SecurePacket(userName, userPassword)
                                    {
                                        userSessionID = userSessionID,
                                        other1 = twoFactorCode,
                                        other2 = deviceLocation,
                                        other3 = other,
                                        languageCode = langCode,
                                        newPassword = "SL_2FA_@**",
                                        client = { machineName = Environment.MachineName, userAccount = galrarix.Library.Security.MachineListGet(false) }
                                    });

                                _gateway.coreRemote.items[i].ProxyAliveCheck();

                                try
                                {
                                    string openMessage;
                                    // A rejection adds a "Server (code) message" line to
                                    // errorMessage; an exception from the call is swallowed and
                                    // counts neither as a rejection nor as a success.
                                    if (!_gateway.coreRemote.items[i].proxy.UserTwoFactorValidate(out openMessage, buffer))
                                    {
                                        errorCount++;
                                        errorMessage = errorMessage + "Server (" + _gateway.coreRemote.items[i].code + ") " + openMessage + "\r\n";
                                    }
                                    else
                                    {
                                        // valid ends true if any backend accepted the code. With
                                        // allMustMatch, any single remote rejection still makes
                                        // the call return false; for example, local accepts and
                                        // one remote rejects gives true normally and false with
                                        // allMustMatch.
                                        valid = true;
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }

                // If appropiate, return a failure if not all match
                if (allMustMatch && errorCount > 0) return false;

                // Finally...
                return valid;
            }
            catch (Exception excep)
            {
                // The exception text is added after any per-server messages already collected.
                if (Log.IsRemotingError(excep.Message) && _gateway.remoteIsActive)
                {
                    errorMessage = errorMessage + "The Remote Service you were connected to is no longer responding." + Environment.NewLine + "You can try again or restart the application" + Environment.NewLine + Environment.NewLine + excep.Message;
                    Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errorMessage);
                }
                else
                {
                    errorMessage = errorMessage + "Recommend restarting the application as there may be a problem with the connection to the System database or Service " + Environment.NewLine + Environment.NewLine + excep.Message;
                    Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errorMessage);
                }

                return false;
            }
        }
        #endregion
        #region UserSecurityAttributes
        //----------------------------------------------------------
        // UserSecurityAttributes
        //----------------------------------------------------------
        public bool UserSecurityAttributes(string access, string serviceCode, string userName, string twoFactorCode, string userGroupsListBuf, out bool userExists, out bool twoFactorActive, out bool twoFactorIsValid, out string errorMessage)
        {
            // Unlike the other outputs, the bool result reports whether the query ran, not whether
            // the user passed; the details come back through the out flags.
            errorMessage = "";
            twoFactorActive = false;
            twoFactorIsValid = false;
            userExists = false;
            // Counts the backends where two-factor is configured for the user but the code given
            // did not match.
            int errorCount = 0;

            // An empty access string is let through; only a non-empty one must match the literal.
            // A null access throws and ends in the catch.
            try
            {
                // This function is used to validate who is calling this function, so it can only be avoked from specific apps.
                // twoFactorCode can be a blank string
                if (!access.Equals("SL_2FA_#@#") && access.Length > 0)
                {
                    errorMessage = "Invalid Access";
                    return false;
                }

                // A null service code leaves the target at -1, so only the local core is asked.
                // "<ALL>" asks the local core and every remote; any other code is resolved through
                // getTarget.
                int target = -1;
                if (serviceCode != null && !serviceCode.Equals("<ALL>"))
                {
                    target = _gateway.getTarget(serviceCode, "System");
                    if (target == -99)
                    {
                        errorMessage = "Invalid Service Code " + serviceCode;
                        return false;
                    }
                }

                //---------------------------------
                // Local
                //---------------------------------
                if (_gateway.localIsActive)
                {
                    if ("<ALL>".Equals(serviceCode) || target == -1)
                    {
                        galrarix.Server.User.Item itemLocal;
                        // A found, enabled local user sets userExists. If that user has a
                        // two-factor buffer, the code is checked; a match returns at once with
                        // both two-factor flags set.
                        if (_gateway.coreLocal.server.user.GetFullDetails(userName, out itemLocal))
                        {
                            if (itemLocal != null && !itemLocal.disabled)
                            {
                                userExists = true;
                                if (itemLocal.twoFABuf.Length > 0)
                                {
                                    errorCount++;
                                    if (Util.IsValidBuf(itemLocal.twoFABuf, twoFactorCode))
                                    {
                                        twoFactorActive = true;
                                        twoFactorIsValid = true;
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }

                //---------------------------------
                // Remote
                //---------------------------------
                if (_gateway.remoteIsActive)
                {
                    // Entered for "<ALL>", or for any resolved target other than -1, and then only
                    // the matching index is used.
                    if ("<ALL>".Equals(serviceCode) || target != -1)
                    {
                        for (int i = 0; i < _gateway.coreRemote.items.Count; i++)
                        {
                            if ("<ALL>".Equals(serviceCode) || target == i)
                            {
                                // This operation is validated during login on the server which then restricts use on remote sites

                                byte[] buffer = galrarix.Types.Security.Library.PrepareSecurePacket(
                                    new galrarix.Types.User.SecurePacket(userName, "")
                                    {
                                        userSessionID = Guid.Empty,
                                        languageCode = "",
                                        newPassword = "SL_2FA_@**",
                                        other1 = userGroupsListBuf,
                                        client = { machineName = Environment.MachineName, userAccount = galrarix.Library.Security.MachineListGet(false) }
                                    });

                                _gateway.coreRemote.items[i].ProxyAliveCheck();
                                try
                                {
                                    string buf;
                                    // errorMessage is overwritten by each remote's reply. A true
                                    // answer means the user exists, and a non-empty buf holds its
                                    // two-factor data, which is checked against the code here
                                    // rather than on the server.
                                    if (_gateway.coreRemote.items[i].proxy.UserTwoFactorActive(out errorMessage, out buf, buffer))
                                    {
                                        userExists = true;
                                        if (buf.Length > 0)
                                        {
                                            errorCount++;
                                            if (Util.IsValidBuf(buf, twoFactorCode))
                                            {
                                                twoFactorActive = true;
                                                twoFactorIsValid = true;
                                                return true;
                                            }
                                        }
                                    }
                                    else if (errorMessage != null && errorMessage.Length == 0)
                                    {
                                        // A false answer with an empty message still means the
                                        // user exists.
                                        userExists = true;
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }

                // Finally...
                if (errorCount > 0) twoFactorActive = true;
                // After the loops, two-factor configured but unmatched leaves twoFactorActive true
                // and twoFactorIsValid false. For example, a user with two-factor and a wrong code
                // gives true, exists, active and not valid.
                return true;
            }
            catch (Exception excep)
            {
                if (Log.IsRemotingError(excep.Message) && _gateway.remoteIsActive)
                {
                    errorMessage = errorMessage + "The Remote Service you were connected to is no longer responding." + Environment.NewLine + "You can try again or restart the application" + Environment.NewLine + Environment.NewLine + excep.Message;
                    Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errorMessage);
                }
                else
                {
                    errorMessage = errorMessage + "Recommend restarting the application as there may be a problem with the connection to the System database or Service " + Environment.NewLine + Environment.NewLine + excep.Message;
                    Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errorMessage);
                }

                return false;
            }
        }
        #endregion
        #region TwoFactorUpdate
        //----------------------------------------------------------
        // TwoFactorUpdate
        //----------------------------------------------------------
        public bool TwoFactorUpdate(string access, Guid userSessionID, string serviceCode, string userName, string secretKey, string twoFactorCode, string trustDevices, string langCode, string other, out string errorMessage)
        {
            // errorCount counts the remote items that refused the update; any refusal makes the
            // call return false.
            errorMessage = "";
            int errorCount = 0;

            try
            {
                // This function is used to validate who is calling this function, so it can only be avoked from specific apps.
                if (!access.Equals("SL_2FA_#@#"))
                {
                    errorMessage = "Invalid Access";
                    return false;
                }

                errorMessage = "";
                
                // -9999 when no service code is given: the local record is updated and every
                // remote item is asked to do the same.
                int target = -9999;
                if (serviceCode != null)
                {
                    target = _gateway.getTarget(serviceCode, "System");
                    if (target == -99)
                    {
                        errorMessage = "Invalid Service Code " + serviceCode;
                        return false;
                    }
                }

                //---------------------------------
                // Local
                //---------------------------------
                if (_gateway.localIsActive)
                {
                    // -9999 is for a login which will login AS LONG AS ONE SERVICE HAS THE USER VALID
                    if (target == -9999 || target == -1)
                    {
                        galrarix.Server.User.Item itemLocal;
                        // An unknown local user fails the update. A name with a backslash gets the
                        // message that Windows groups cannot take two-factor; any other name gets
                        // the invalid-user message.
                        if (!_gateway.coreLocal.server.user.GetFullDetails(userName, out itemLocal))
                        {
                            if (userName.Contains("\\"))
                            {
                                errorMessage = _gateway.coreLocal.LanguageGet("TwoFactorAuthCannotBeAppliedToWinGroups", langCode, "Two-Factor Authentication cannot be applied to Windows Groups except by admin users in Site Setup.");
                            }
                            else errorMessage = _gateway.coreLocal.LanguageGet("UserNameOrPasswordIsInvalid", langCode, "Invalid User");
                            return false;
                        }
                        else
                        {
                            if(itemLocal != null)
                            {
                                // The forceLocalKey flag is true when the other string contains
                                // the "<LK>" marker; it is passed to TwoFASet.
                                bool forceLocalKey = false;
                                if(other != null && other.Length > 0)
                                {
                                    forceLocalKey = other.Contains("<LK>");
                                }

                                // Get the old secret key and test whether the current user session is admin to enable its change
                                string oldSecretKey;
                                bool isHashKey;
                                // When the record already has two-factor data held as a hash key,
                                // the change is refused unless the session is found in the local
                                // userSession list and belongs to a user with admin rights. An
                                // empty session id is always refused.
                                if(itemLocal.TwoFAGetSecret("SL_2FA_@", out oldSecretKey, out isHashKey).Length > 0)
                                {
                                    if(isHashKey)
                                    {
                                        if(userSessionID.Equals(Guid.Empty))
                                        {
                                            errorMessage = _gateway.coreLocal.LanguageGet("TwoFactorCannotBeDisabled", langCode, "2FA cannot be disabled");
                                            return false;
                                        }
                                        else
                                        {
                                            galrarix.Server.UserSession.Item userSessionItem;
                                            if (!_gateway.coreLocal.server.userSession.FindID(userSessionID, out userSessionItem) || userSessionItem == null || userSessionItem.user == null || !userSessionItem.user.adminRights)
                                            {
                                                errorMessage = _gateway.coreLocal.LanguageGet("TwoFactorCannotBeDisabled", langCode, "2FA cannot be disabled");
                                                return false;
                                            }
                                        }
                                    }
                                }

                                // The new key and the trusted devices are set on the record, and
                                // the change is then written through Update; a failed write stops
                                // the call before any remote is touched.
                                itemLocal.TwoFASet("SL_2FA_@", secretKey, trustDevices, forceLocalKey);
                                
                                if(!_gateway.coreLocal.server.user.Update(itemLocal))
                                {
                                    errorMessage = "Failed to update local user with new Two-Factor";
                                    return false;
                                }
                            }
                        }
                    }
                }


                //---------------------------------
                // Remote
                //---------------------------------
                if (_gateway.remoteIsActive)
                {
                    // -1 is for a login which will login AS LONG AS ONE LOCAL IS VALID
                    if (target == -9999 || target != -1)
                    {
                        // The same target rule as in TwoFactorValidate: every target except -1
                        // reaches here, with -9999 meaning all remotes.
                        for (int i = 0; i < _gateway.coreRemote.items.Count; i++)
                        {
                            // Items that rejected the user at logon are not updated.
                            if (!_gateway.coreRemote.items[i].userLogonFailed)
                            {
                                if (target == -9999 || target == i)
                                {
                                    // This operation is validated during login on the server which then restricts use on remote sites

                                    byte[] buffer = galrarix.Types.Security.Library.PrepareSecurePacket(
                                        new galrarix.Types.User.SecurePacket(userName, "")
                                        {
                                            userSessionID = userSessionID,
                                            other1 = secretKey,
                                            other2 = trustDevices,
                                            other3 = other,
                                            languageCode = langCode,
                                            newPassword = "SL_2FA_@**",
                                            client = { machineName = Environment.MachineName, userAccount = galrarix.Library.Security.MachineListGet(false) }
                                        });

                                    _gateway.coreRemote.items[i].ProxyAliveCheck();
                                    try
                                    {
                                        string openMessage;
                                        // A refusal is counted and reported with the server code.
                                        if (!_gateway.coreRemote.items[i].proxy.UserTwoFactorUpdate(out openMessage, buffer))
                                        {
                                            errorCount++;
                                            errorMessage = errorMessage + "Server (" + _gateway.coreRemote.items[i].code + ") error " + openMessage + "\r\n";
                                        }
                                    }
                                    catch
                                    {
                                        // An exception only adds a message and is not counted, so
                                        // the call can still return true when a remote could not
                                        // take the update.
                                        errorMessage = errorMessage + "Server (" + _gateway.coreRemote.items[i].code + ") does not support 2FA (Need newer version)\r\n";
                                    }
                                }
                            }
                        }
                    }
                }

                // Finally...
                if (errorCount > 0) return false;
                return true;
            }
            catch (Exception excep)
            {
                if (Log.IsRemotingError(excep.Message) && _gateway.remoteIsActive)
                {
                    errorMessage = errorMessage + "The Remote Service you were connected to is no longer responding." + Environment.NewLine + "You can try again or restart the application" + Environment.NewLine + Environment.NewLine + excep.Message;
                    Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errorMessage);
                }
                else
                {
                    errorMessage = errorMessage + "Recommend restarting the application as there may be a problem with the connection to the System database or Service " + Environment.NewLine + Environment.NewLine + excep.Message;
                    Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errorMessage);
                }

                return false;
            }
        }
        #endregion
        #region WhitelistLoctionsUpdate
        //----------------------------------------------------------
        // WhitelistLoctionsUpdate
        //----------------------------------------------------------
        public bool WhitelistLoctionsUpdate(string access, Guid userSessionID, string serviceCode, string listBuf, string langCode, string other, out string errorMessage)
        {
            // The key and the settings item are the same for the local and the remote path; only
            // the store that is written differs.
            errorMessage = "";
            try
            {
                // This function is used to validate who is calling this function, so it can only be avoked from specific apps.
                if (!access.Equals("SL_WLL_#@#"))
                {
                    errorMessage = "Invalid Access";
                    return false;
                }

                // serviceCode is not checked for null before the lookup against "System"; -99 is
                // refused.
                int target = _gateway.getTarget(serviceCode, "System");
                if (target == -99)
                {
                    errorMessage = "Invalid Service Code";
                    return false;
                }

                string key = "System.Settings.Whitelist.IP";
                // With target -1 but the local core inactive, nothing is written and the call
                // still returns true. The same applies to a remote target when remotes are
                // inactive.
                if (target == -1)
                {
                    //---------------------------------
                    // Local
                    //---------------------------------
                    if (_gateway.localIsActive)
                    {
                        // The whitelist text is stored as one settings item under the whitelist
                        // key.
                        galrarix.Server.Settings.Item item = new galrarix.Server.Settings.Item(key, listBuf, false);

                        if (!_gateway.coreLocal.server.settings.Update(item, true))
                        {
                            errorMessage = "Failed to update whitelist";
                            return false;
                        }

                        // The last-modified timestamp is written as UTC, and the result of that
                        // write is not checked.
                        _gateway.coreLocal.server.settings.Update("System.Settings.LastModified.Whitelist", DateTime.UtcNow);

                    }
                }
                else
                {
                    //---------------------------------
                    // Remote
                    //---------------------------------
                    if (_gateway.remoteIsActive)
                    {
                        // A remote that rejected the user at logon is refused before any call is
                        // made to it.
                        if (_gateway.coreRemote.items[target].userLogonFailed)
                        {
                            errorMessage = "Can't get whitelist as service logon failed";
                            return false;
                        }

                        _gateway.coreRemote.items[target].ProxyAliveCheck();

                        galrarix.Server.Settings.Item item = new galrarix.Server.Settings.Item(key, listBuf, false);
                        // The remote receives the settings item serialized to bytes together with
                        // its key and the caller's session.
                        byte[] buffer = galrarix.Library.Serialize.XmlBinaryWrite(item, true);
                        if (!_gateway.coreRemote.items[target].proxy.ServerSettingsUpdate(userSessionID, key, false, buffer))
                        {
                            errorMessage = "Failed to update whitelist";
                            return false;
                        }

                        // The timestamp item is sent as a separate update with its own failure
                        // message.
                        item = new galrarix.Server.Settings.Item("System.Settings.LastModified.Whitelist", DateTime.UtcNow, false);
                        buffer = galrarix.Library.Serialize.XmlBinaryWrite(item, true);
                        if (!_gateway.coreRemote.items[target].proxy.ServerSettingsUpdate(userSessionID, "System.Settings.LastModified.Whitelist", false, buffer))
                        {
                            errorMessage = "Failed to update whitelist LastModified.Whitelist";
                            return false;
                        }


                    }
                }
                return true;
            }
            catch (Exception excep)
            {
                if(Log.IsRemotingError(excep.Message) && _gateway.remoteIsActive)
                {
                    errorMessage = errorMessage + "The Remote Service you were connected to is no longer responding." + Environment.NewLine + "You can try again or restart the application" + Environment.NewLine + Environment.NewLine + excep.Message;
                    Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errorMessage);
                }
                else 
                {
                    errorMessage = errorMessage + "Recommend restarting the application as there may be a problem with the connection to the System database or Service " + Environment.NewLine + Environment.NewLine + excep.Message;
                    Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errorMessage);
                }

                return false;
            }   
        }
        #endregion
        #region WhitelistLoctionsGet
        //----------------------------------------------------------
        // WhitelistLoctionsGet
        //----------------------------------------------------------
        public bool WhitelistLoctionsGet(string access, Guid userSessionID, string serviceCode, string langCode, string other, out string listBuf, out string errorMessage)
        {
            errorMessage = "";
            // listBuf stays empty on every failure path, and also when the selected backend is
            // inactive.
            listBuf = "";
            try
            {
                // This function is used to validate who is calling this function, so it can only be avoked from specific apps.
                if (!access.Equals("SL_WLL_#@#"))
                {
                    errorMessage = "Invalid Access";
                    return false;
                }

                // Uses the same target lookup and -99 refusal as the update.
                int target = _gateway.getTarget(serviceCode, "System");
                if (target == -99)
                {
                    errorMessage = "Invalid Service Code";
                    return false;
                }
                string key = "System.Settings.Whitelist.IP";

                if (target == -1)
                {
                    //---------------------------------
                    // Local
                    //---------------------------------
                    if (_gateway.localIsActive)
                    {
                        // A missing setting comes back as the empty default.
                        listBuf = _gateway.coreLocal.server.settings.Find(key, "");
                        return true;
                    }
                }

                else
                {
                    //---------------------------------
                    // Remote
                    //---------------------------------
                    if (_gateway.remoteIsActive)
                    {
                        if (_gateway.coreRemote.items[target].userLogonFailed)
                        {
                            errorMessage = "Can't get whitelist as service logon failed";
                            return false;
                        }

                        _gateway.coreRemote.items[target].ProxyAliveCheck();

                        byte[] buffer;
                        // The remote returns the serialized settings item, and its value is
                        // converted to text.
                        if (_gateway.coreRemote.items[target].proxy.ServerSettingsFind(out buffer, userSessionID, key))
                        {
                            galrarix.Server.Settings.Item item = (galrarix.Server.Settings.Item)galrarix.Library.Serialize.XmlBinaryRead(buffer, typeof(galrarix.Server.Settings.Item), true);
                            listBuf = item.value.ToString();
                            return true;
                        }

                        errorMessage = "Failed to get whitelist";
                        return false;
                    }
                }
                // Reached only when the selected backend is inactive: true with an empty list.
                return true;
            }
            catch (Exception excep)
            {
                if (Log.IsRemotingError(excep.Message) && _gateway.remoteIsActive)
                {
                    errorMessage = errorMessage + "The Remote Service you were connected to is no longer responding." + Environment.NewLine + "You can try again or restart the application" + Environment.NewLine + Environment.NewLine + excep.Message;
                    Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errorMessage);
                }
                else
                {
                    errorMessage = errorMessage + "Recommend restarting the application as there may be a problem with the connection to the System database or Service " + Environment.NewLine + Environment.NewLine + excep.Message;
                    Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errorMessage);
                }

                return false;
            }
        }
        #endregion
        #region ValidateUser
        //----------------------------------------------------------
        // ValidateUser
        //----------------------------------------------------------
        public bool ValidateUser(string code, string password)
		{
			string errorMessage = "";
			// Convenience overload that discards the error message.
			return ValidateUser(code, password, out errorMessage);
		}
		//----------------------------------------------------------
		// ValidateUser
		//----------------------------------------------------------
		public bool ValidateUser(string code, string password, out string errorMessage)
		{
			bool dummy;
			// Discards the password-change flag.
			return ValidateUser(code, password, out errorMessage, out dummy);
		}
		//----------------------------------------------------------
		// ValidateUser
		//----------------------------------------------------------
		public bool ValidateUser(string code, string password, out string errorMessage, out bool passwordChangeRequired)
		{
			passwordChangeRequired = false;
			try
			{
				// total counts the backends asked and bad counts those that rejected; bad == 0
				// means full success and bad == total means full failure.
				int bad = 0;
				int total = 0;
				// atFail collects one line per rejecting backend, which is listed to the user when
				// a partial failure is refused.
				string atFail = "";
				errorMessage = "";
                // Set when the local core rejects in the ordinary way; a partial success then
                // fails, because the local record is treated as missing.
                bool didNotExistOnCoreLocal = false;

                //--------------------------
                // Local
                //--------------------------
                galrarix.Server.User.Item itm = null;
				if(_gateway.localIsActive)
				{
					total++;
					// The local core returns the record in itm even when it rejects the password;
					// the cases below depend on that.
					if(!_gateway.coreLocal.server.user.ValidateUser(code, password, out itm))
					{							
                        // A record whose CRC check fails is refused with a lock message, before
                        // any remote is asked.
                        if(itm != null && !itm.CrcIsValid())
						{
							errorMessage = "Invalid User record CRC check.\r\nContact the Site Setup administrator to unlock the user account.";
							return false;
						}
                        else if (password != null && itm != null && itm.twoFABuf.Length > 0)
                        {
                            errorMessage = "Invalid User, Password or Two-Factor Code";
                            return false;
                        }
                        else
                        {
							// The failure to connect on the core is not valid because it may still be return true
							bad++;
							atFail = "Local Connection\r\n";

                            // No such user on the core
                            didNotExistOnCoreLocal = true;                            
						}
					}
					else
					{
						if(itm != null)
						{
                            // MS Account which must use password route only
                            if (itm.code.Contains("\\"))
                            {
                                try
                                {
                                    if (!_gateway.silentRunning && password != null && itm.twoFABuf.Length > 0)
                                    {
                                        // Get the code to check
                                        if (!password.Contains(":>>"))
                                        {
                                            errorMessage = "Invalid User";
                                            return false;
                                        }

                                        // The code is read from 3 characters past the last ":>>",
                                        // so "pw:>>123456" gives "123456".
                                        string timepass = Strings.MidZ(password, password.LastIndexOf(":>>") + 3, 100);

                                        bool validCode = false;
                                        if (Util.IsValidBuf(itm.twoFABuf, timepass))
                                        {
                                            validCode = true;
                                        }

                                        // If the user is Domain\User+Domain\Group or Domain\Group+Domain\User
                                        if (validCode == false && Security.WindowsLooksLikeUserPlusGroups(itm.description))
                                        {
                                            string[] splits = itm.description.Split(new char[] { '+' });
                                            for (int i = 0; i < splits.Length; i++)
                                            {
                                                if (_gateway.coreLocal.server.user.GetFullDetails(splits[i], out galrarix.Server.User.Item itemParse))
                                                {
                                                    if (!itemParse.disabled && itemParse.twoFABuf.Length > 0)
                                                    {
                                                        if (Util.IsValidBuf(itemParse.twoFABuf, timepass))
                                                        {
                                                            validCode = true;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }


                                        }

                                        // No buffer accepted the code, so the call ends before any
                                        // remote is asked.
                                        if (!validCode)
                                        {
                                            errorMessage = "Invalid User or Two-Factor Code";
                                            return false;
                                        }
                                    }
                                }
                                catch
                                { }
                            }
                            else
                            {

                                // sync users
                                if (itm.isSyncUser && (itm.isLDapUser || itm.isAzureAdUser || itm.isMsAccount))
                                {
                                    // A year of 1000 or below counts as no expiry, so an unset
                                    // default date never expires; otherwise an expiry date at or
                                    // before now refuses the logon.
                                    if (itm.dateExpires.Year > 1000 && itm.dateExpires.CompareTo(DateTime.Now) <= 0)
                                    {
                                        errorMessage = "This User Account expired on  " + galrarix.Library.Strings.FormatObject(itm.dateExpires);
                                        return false;
                                    }
                                }
                                // Normal users
                                else
                                {
                                    if (itm.dateExpires.Year > 1000 && itm.dateExpires.CompareTo(DateTime.Now) <= 0)
                                    {
                                        errorMessage = "This User Account expired on  " + galrarix.Library.Strings.FormatObject(itm.dateExpires);
                                        return false;
                                    }

                                    // A forced change sets the flag directly. Otherwise, a
                                    // positive miniumAgeInDays sets it once lastChanged plus that
                                    // many days is earlier than today; for example, changed 40
                                    // days ago with 30 days configured means 40 is past 30, so a
                                    // change is required.
                                    if (itm.passwordDetails.changeNextLogon)
                                        passwordChangeRequired = true;
                                    else if (itm.passwordDetails.miniumAgeInDays > 0)
                                    {
                                        DateTime last = galrarix.Library.Data.ValDate(itm.passwordDetails.lastChanged);
                                        if (last.AddDays(itm.passwordDetails.miniumAgeInDays) < galrarix.Library.Data.ValDate(DateTime.UtcNow))
                                            passwordChangeRequired = true;
                                    }
                                }
							}
						}
					}
				}


				//--------------------------
				// Remote
				//--------------------------
				if(_gateway.remoteIsActive)
				{
					for (int i=0; i<_gateway.coreRemote.items.Count; i++)
					{
						// Each remote's failure flag is reset, because this validation decides
						// which items later removal or skipping will affect.
						_gateway.coreRemote.items[i].userLogonFailed = false;   // Reset failed login

						_gateway.coreRemote.items[i].ProxyAliveCheck();

						string coreRemotePassword = password;
						// Remotes that do not support two-factor receive the password after
						// TwoFactorNotSupportPasswordGroom.
						if (!_gateway.coreRemote.items[i].TwoFactorSupported())
						{
							coreRemotePassword = _gateway.coreRemote.items[i].TwoFactorNotSupportPasswordGroom(coreRemotePassword);
						}

						// The packet carries the code, the password as prepared for that remote,
						// the machine name and the machine list.
						byte[] buffer = galrarix.Types.Security.Library.PrepareSecurePacket(new galrarix.Types.User.SecurePacket(code, coreRemotePassword) 
						{
							client = { machineName = Environment.MachineName },
							other3 = galrarix.Library.Security.MachineListGet(false)
						});

						total++;
						bool passwordCoreMustChange;
						// A rejection marks the item and adds its description and code to atFail;
						// an accepted logon whose remote demands a new password sets
						// passwordChangeRequired.
						if (!_gateway.coreRemote.items[i].proxy.UserValidateWithPasswordChangeCheck(out passwordCoreMustChange, buffer))
						{
							// Note if user is invalid for only certain servers
							_gateway.coreRemote.items[i].userLogonFailed = true;
							bad++;
							atFail = atFail + _gateway.coreRemote.items[i].description + "  (" + _gateway.coreRemote.items[i].code + ")\r\n";
						}
						else
						{
							if(passwordCoreMustChange) passwordChangeRequired = true;
						}
					}
				}

				// Every backend accepted the logon.
				if(bad == 0) return true;
				// Every backend rejected it; for example, local plus two remotes, all rejecting,
				// gives total 3 and bad 3.
				if(total == bad) 
				{
					errorMessage = "Invalid User Name or Password";	
					return false;
				}

				// If we are doing a Sync check the user with the user list
				bool syncChangesAreDue = UserSyncWarning();
 
				// Remove failed login service connections
				int removedCount = 0;
				// Counts the marked remotes. When all of them failed, only the local core
				// accepted, and that partial result is treated like the sync warning being set.
				for (int i=_gateway.coreRemote.items.Count - 1; i >= 0; i--)
				{
					if(_gateway.coreRemote.items[i].userLogonFailed) removedCount++;
				}
				if(removedCount == _gateway.coreRemote.items.Count) syncChangesAreDue = true;

				// A partial success is refused while the sync warning is set, when every remote
				// failed, or when the local core rejected. The message lists the backends that
				// failed.
				if(syncChangesAreDue || didNotExistOnCoreLocal)
				{
					errorMessage = "The User Name or Password is valid on some of the Services but is not on others. The User details must be valid on all the Services you are connecting to.  Contact the Administrators of each Service so they can create or sync your User details on the following Services\r\n\r\n" + atFail;
					return false;
				}

				// Remove failed login service connections
				RemoveConnectionsThatFailedLogon();

				// Okay
				return true;
			}
			catch (Exception excep)
			{
				if(Log.IsRemotingError(excep.Message) && _gateway.remoteIsActive)
				{
					errorMessage = "The Remote Service you were connected to is no longer responding." + Environment.NewLine + "You can try again or restart the application" + Environment.NewLine + Environment.NewLine + excep.Message;
					Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errorMessage);
				}
				else 
				{
					errorMessage = "Recommend restarting the application as there may be a problem with the connection to the System database or Service " + Environment.NewLine + Environment.NewLine + excep.Message;
					Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errorMessage);
				}

				return false;
			}
		}
		//----------------------------------------------------------
		// UserSyncWarning
		//----------------------------------------------------------
		private bool UserSyncWarning()
		{ 
			try
			{ 
				object buf;
				// Reads the UserSyncWarning value from the AppData registry area under Software\
				// and the project name, with "No" as the default. The value counts only when
				// Data.IsYes accepts it; any failure reads as false.
				if(WinRegistry.RegFind(WinRegistry.RegCatetory.AppData, "Software\\" + Core.environment.projectName, "UserSyncWarning", out buf, "No"))
				{
					return Data.IsYes(buf);
				}
				return false;
			}
			catch { return false; }
		}
		#endregion
		#region ChangePassword
		//----------------------------------------------------------
		// ChangePassword
		//----------------------------------------------------------
		public bool ChangePassword(string code, string oldPassword, string newPassword, out string errorMessage)
		{
			errorMessage = "";
			try
			{
				// The password change runs in three rounds across all backends: check the old
				// password, check the new one against the rules, then write it. A failure in
				// either of the first two rounds stops before any backend is changed.
				galrarix.Server.User.Item itemLocal = null;
				bool okay = true;

				//--------------------------
				// Local
				//--------------------------
				if(_gateway.localIsActive && !_gateway.coreLocal.server.user.ValidateUser(code, oldPassword, false, out itemLocal)) 
				{
					errorMessage = "Invalid User Name or Password on the Local Connection";
					return false;
				}


				//--------------------------
				// Remote
				//--------------------------
				if(_gateway.remoteIsActive)
				{
					for (int i=0; i<_gateway.coreRemote.items.Count; i++)
					{
						// Each remote must accept the old password; the first refusal names that
						// service and stops.
						byte[] buffer = galrarix.Types.Security.Library.PrepareSecurePacket(new galrarix.Types.User.SecurePacket(code, oldPassword) 
						{
							client = { machineName = Environment.MachineName },
							other3 = galrarix.Library.Security.MachineListGet(false)
						});
						_gateway.coreRemote.items[i].ProxyAliveCheck();
						if (!_gateway.coreRemote.items[i].proxy.UserValidate(buffer)) 
						{
							errorMessage = "Invalid User Name or Password on Service " + _gateway.coreRemote.items[i].description + "  (" + _gateway.coreRemote.items[i].code + ")";
							return false;
						}
					}
				}

				//--------------------------
				// Local
				//--------------------------
				if(_gateway.localIsActive)
				{
					// Check the password doesn't match either the history count or current password
					// We check here even if complexity isn't turned on so use can be prevented from
					// switching back to his old password.
					if(itemLocal.passwordDetails.historyCount > 0 || itemLocal.passwordDetails.complexity)
					{
						// With a password history or complexity rules set, reusing the current
						// password is refused, and case is ignored. "Secret1" to "secret1" is
						// refused, while a blank new password is left to the rule check.
						if(oldPassword.ToLower().Equals(newPassword.ToLower()) && newPassword.Trim().Length > 0)
						{
							errorMessage = "The new password must be different from the existing password";
							return false;
						}
					}

					// The new password is put on the record before the rule check, because
					// PasswordCheckRules reads it from the record.
					itemLocal.password = newPassword;
					if(!_gateway.coreLocal.server.user.PasswordCheckRules(itemLocal, out errorMessage)) 
					{
						return false;
					}
				}
				
				
				//--------------------------
				// Remote
				//--------------------------
				if(_gateway.remoteIsActive)
				{
					for (int i=0; i<_gateway.coreRemote.items.Count; i++)
					{
						byte[] buffer = galrarix.Types.Security.Library.PrepareSecurePacket(new galrarix.Types.User.SecurePacket(code, oldPassword, newPassword));
						_gateway.coreRemote.items[i].ProxyAliveCheck();
						// Each remote checks the new password against its own rules, and its
						// message replaces errorMessage.
						if (!_gateway.coreRemote.items[i].proxy.UserPasswordCheckRules(out errorMessage, buffer)) 
						{
							return false;
						}
					}
				}


				//--------------------------
				// Local
				//--------------------------
				if(_gateway.localIsActive)
				{
					itemLocal.password = newPassword;
					// A failed local write does not stop the remote writes; it only adds a message
					// and sets okay to false. Sync users get a message saying their configuration
					// does not allow the change.
					if(!_gateway.coreLocal.server.user.UpdatePassword(itemLocal))
					{
						if(itemLocal.isSyncUser) errorMessage = errorMessage + "It is not possible to change this Account password as the current configuration does not allow it" + Environment.NewLine;
						else errorMessage = errorMessage + "Failed to update password on local connection" + Environment.NewLine;
						okay = false;
					}
					
					// Update UserLog if possible
					galrarix.Server.UserLog.Item itemUserLog = new galrarix.Server.UserLog.Item(galrarix.Server.UserLog.Item.Category.PasswordChange);
					// A password-change log entry is written for the local user even when the
					// local write failed.
					itemUserLog.userID = itemLocal.ID;
					itemUserLog.WriteEntry(_gateway.coreLocal);
				}
				
				
				//--------------------------
				// Remote
				//--------------------------
				if(_gateway.remoteIsActive)
				{
					for (int i=0; i<_gateway.coreRemote.items.Count; i++)
					{
						byte[] buffer = galrarix.Types.Security.Library.PrepareSecurePacket(new galrarix.Types.User.SecurePacket(code, oldPassword, newPassword));
						_gateway.coreRemote.items[i].ProxyAliveCheck();
						// Every remote is asked to change the password. Failures add to the
						// message and make the result false, while the remaining remotes are still
						// tried.
						if (!_gateway.coreRemote.items[i].proxy.UserChangePassword(buffer)) 
						{
							errorMessage = errorMessage + "Failed to update password on Service " + _gateway.coreRemote.items[i].description + " (" + _gateway.coreRemote.items[i].code + ")\r\nThis may be because there are more than one connection to the same Service database";
							okay = false;
						}
					}
				}


				return okay;
			}
			catch (Exception excep)
			{
				errorMessage = errorMessage + "Error occurred while trying to change password details. Check the Service is still running." + Environment.NewLine + excep.Message;
				Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, excep.Message);
				return false;
			}
		}
		#endregion
		#region IsAdmin
		//----------------------------------------------------------
		// IsAdmin
		//----------------------------------------------------------
		public bool IsAdmin(string code)
		{
			try
			{
				//--------------------------
				// Local
				//--------------------------
				if(_gateway.localIsActive && !_gateway.coreLocal.server.user.IsAdmin(code)) return false;
			
				
				//--------------------------
				// Remote
				//--------------------------
				if(_gateway.remoteIsActive)
				{
					for (int i=0; i<_gateway.coreRemote.items.Count; i++)
					{
						byte[] buffer = galrarix.Types.Security.Library.PrepareSecurePacket(new galrarix.Types.User.SecurePacket(code, ""));
						_gateway.coreRemote.items[i].ProxyAliveCheck();
						// Each remote receives the code with an empty second field and must
						// confirm admin rights.
						if (!_gateway.coreRemote.items[i].proxy.UserIsAdmin(buffer)) return false;
					}
				}
				return true;
			}
			catch (Exception excep)
			{
				Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, excep.Message);
				return false;
			}
		}
		#endregion
		#region LogEntry functions
		//----------------------------------------------------------
		// LogEntry
		//----------------------------------------------------------
		public bool LogEntry(Guid userSessionID, galrarix.Server.UserLog.Item.Category category)
		{
			// No custom id and no details.
			return this.LogEntry(userSessionID, category, Guid.Empty, "");
		}
		//----------------------------------------------------------
		// LogEntry
		//----------------------------------------------------------
		public bool LogEntry(Guid userSessionID, galrarix.Server.UserLog.Item.Category category, Guid customID)
		{
			// Custom id without details.
			return this.LogEntry(userSessionID, category, customID, "");
		}
		//----------------------------------------------------------
		// LogEntry
		//----------------------------------------------------------
		public bool LogEntry(Guid userSessionID, galrarix.Server.UserLog.Item.Category category, Guid customID, string details)
		{
			try
			{
				bool okay = true;

				// Non-empty details are trimmed and passed through Strings.MidZ with 0 and 15
				// before being logged. A null details string throws and ends in the catch with
				// false.
				if(details.Length > 0) details = Strings.MidZ(details.Trim(), 0, 15);

				//--------------------------
				// Local
				//--------------------------
				if(_gateway.localIsActive)
				{
					galrarix.Server.UserSession.Item ui;
					// A session unknown to the local core makes the result false, but the remotes
					// are still written.
					if(!_gateway.coreLocal.server.userSession.FindID(userSessionID, out ui))
					{
						okay = false;
					}
					else
					{
						// The session's own userLog object is used for the write. Its start and
						// exit times are saved first and put back afterwards, so the write leaves
						// those two fields as they were.
						galrarix.Server.UserLog.Item log = ui.userLog;
						DateTime startTime = log.startTime;
						DateTime exitTime = log.exitTime;
						
						// Login entries store the details in the log's other field. Any other
						// category is set on the session's log and stays set after the write.
						if (category == galrarix.Server.UserLog.Item.Category.Login)
						{
							log.other = details;
							log.WriteLoginEntry(_gateway.coreLocal, customID);
						}
						else
						{
							log.category = category;
							log.WriteEntry(_gateway.coreLocal, customID);
						}

						log.startTime = startTime;
						log.exitTime = exitTime;
					}
				}
				
				//--------------------------
				// Remote
				//--------------------------
				if(_gateway.remoteIsActive)
				{
					for (int i=0; i<_gateway.coreRemote.items.Count; i++)
					{
						_gateway.coreRemote.items[i].ProxyAliveCheck();
						// Every remote receives the entry; any refusal makes the result false, and
						// the loop goes on.
						if (!_gateway.coreRemote.items[i].proxy.UserWriteLog(userSessionID, category, customID, details)) okay = false;
					}
				}

				return okay;
			}
			catch (Exception excep)
			{
				Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, excep.Message);
				return false;
			}
		}
		//----------------------------------------------------------
		// LogReportStatistics
		//----------------------------------------------------------
		public bool LogReportStatistics(Guid userSessionID, string serviceCode, string reportCode)
		{
			try
			{
				// User Corporate Loggin -- Log Report Statistics or any other code
				if (reportCode == null || reportCode.Length == 0) return false;

				int target = _gateway.getTarget(serviceCode);
				if (target == -99) return false;
				// A repeat of the same target and report within 120 seconds of the last write
				// returns true without writing. Only one key is kept, so alternating between two
				// reports writes every time.
				if ((target.ToString() + reportCode).Equals(_logStatisticsLastCode))
				{
					if (_logStatisticsLastAccess.AddSeconds(120).CompareTo(DateTime.Now) > 0) return true;
				}

				// The key and time are updated before the write, so a write that fails still holds
				// back a repeat for 120 seconds.
				_logStatisticsLastAccess = DateTime.Now;
				_logStatisticsLastCode = target.ToString() + reportCode;

				if (target == -1)
				{
					galrarix.Server.UserSession.Item ui;
					if (!_gateway.coreLocal.server.userSession.FindID(userSessionID, out ui)) return false;
					// Target -1 writes through the local session's user log and needs the session
					// to exist on the local core.
					return ui.userLog.WriteReportStats(_gateway.coreLocal, reportCode);
                }
                else
                {
					_gateway.coreRemote.items[target].ProxyAliveCheck();
					// Any other target writes on that single remote only.
					return _gateway.coreRemote.items[target].proxy.UserWriteLogReportStatistics(userSessionID, reportCode);
				}
			}
			catch
			{
				return false;
			}
		}
		#endregion
		#region LicenseCheck
		//----------------------------------------------------------
		// LicenseCheck
		//----------------------------------------------------------
		public bool LicenseCheck(string userCode, string languageCode, App.AppID appID, string winUserName, string winDomainName, string machineName, out string errorMessage)
		{
			errorMessage = "";
			string buf = "";

			// Jalranex Test Platform or Reverse Proxy or Host
			if(appID == App.AppID.JavaService || appID == App.AppID.JavaService || appID == App.AppID.Service)
            {
				// These app ids are accepted without any licence check.
				return true;
			}

            string other;
            try
			{
				// A local failure puts the local message in errorMessage first.
				if(_gateway.localIsActive && !_gateway.coreLocal.server.user.LicenseCheck(userCode, languageCode, appID, winUserName, winDomainName, machineName, false, out buf, out other)) errorMessage = buf;
				
				if(_gateway.remoteIsActive)
				{
					for (int i=0; i<_gateway.coreRemote.items.Count; i++)
					{
						try
                        {
							_gateway.coreRemote.items[i].ProxyAliveCheck();
							// Each remote failure adds that remote's message on a new line; with
							// more than one remote, the remote's description is added after it.
							if(!_gateway.coreRemote.items[i].proxy.LicenseCheck(out buf, userCode, languageCode, appID, winUserName, winDomainName, machineName, ""))
							{
								if(errorMessage.Length > 0) errorMessage = errorMessage + "\r\n";
								if(_gateway.coreRemote.items.Count > 1)	errorMessage = errorMessage + buf + "\r\n" + _gateway.coreRemote.items[i].description;
								else errorMessage = errorMessage + buf;
							}
						}
						catch { }
					}
				}
			}
			catch
			{
			}

			// We don't need to check the license or user for jalranex-util as it is already checked for jalranex admin
			if(appID == App.AppID.Process) 
			{ 
				// For the Process app id, every collected message is discarded after the checks,
				// so this id always passes.
				errorMessage =  "" ;
			}			
			// The check passes exactly when no message was collected.
			return (errorMessage.Length == 0);
		}
		#endregion
		#region SessionClose
		//----------------------------------------------------------
		// SessionClose
		//----------------------------------------------------------
		public bool SessionClose(Guid userSessionID)
		{
			try
			{
				bool okay = true;
				// Cleared before any backend is called, so it stays empty even if the close fails.
				_lastUserSessionID = Guid.Empty;

				// Every active backend is asked to close the session; one failure makes the result
				// false, and the rest are still asked.
				if(_gateway.localIsActive && !_gateway.coreLocal.server.user.SessionClose(userSessionID)) okay = false;
				
				if(_gateway.remoteIsActive)
				{
					for (int i=0; i<_gateway.coreRemote.items.Count; i++)
					{
						_gateway.coreRemote.items[i].ProxyAliveCheck();
						if (!_gateway.coreRemote.items[i].proxy.UserSessionClose(userSessionID)) okay = false;
					}
				}

				return okay;
			}
			catch (Exception excep)
			{
				Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, excep.Message);
				return false;
			}
		}
		#endregion
		#region SessionCreate
        //----------------------------------------------------------
        // SessionCreateSharedCore
        //----------------------------------------------------------
        public Guid SessionCreateSharedCore(string userOrToken, string password)
        {
            Guid sessionID = Guid.Empty;
            // Uses the process's Windows user, domain and machine, with no expiry.
            if (SessionCreate(userOrToken, password, 0, out sessionID))
            {
                return sessionID;
            }

            // Guid.Empty is the failure value for callers that expect an id.
            return Guid.Empty;
        }

        //----------------------------------------------------------
        // SessionCreateBasedOnSync
        // Called from MasterCore to sync server->client from Jalranex Service. This is a way for
        // one server to send the session details to an client. It only works for Local installation.
        //----------------------------------------------------------
        public bool SessionCreateBasedOnSync(Guid userSessionId, object userSessionObj)
        {
            // An empty id, or an object that is not a UserSession.Item, is refused.
            if (userSessionId == Guid.Empty || userSessionObj == null) return false;

            galrarix.Server.UserSession.Item item = userSessionObj as galrarix.Server.UserSession.Item;
            if (item == null) return false;

            if (_gateway.localIsActive)
            {
                // Already added
                if (_gateway.server.user.sessions.FindID(userSessionId)) return true;

                // The Details are built from the synced session's user and language; the password
                // field is a fixed placeholder, not a value taken from the item.
                Types.User.Details details = new Types.User.Details();
                details.isAdmin = item.user.adminRights;
                details.userID = item.user.ID;
                details.groupID = item.user.groupID;
                details.userCode = item.user.code;
                details.password = "!!!";
                details.description = item.user.description;
                details.email = item.user.email;
                details.userSessionID = userSessionId;
                details.languageCode = item.language.code;
                details.successful = true;

                // Added to the gateway's server.user.sessions list, which is also the list checked
                // for an existing entry just before.
                _gateway.server.user.sessions.Add(userSessionId, details);
                return true;
            }
            // Without an active local core, nothing is added.
            return false;
        }


        //----------------------------------------------------------
        // SessionCreate
        //----------------------------------------------------------
        public bool SessionCreate(string code, string password, double expiresAfterMinutes, out Guid userSessionID)
		{
			// Fills in the process's Windows user, domain and machine name and the running App.ID.
			return this.SessionCreate(code, password, expiresAfterMinutes, App.ID, Environment.UserName, Environment.UserDomainName, Environment.MachineName, out userSessionID);
		}

		//----------------------------------------------------------
		// SessionCreate
		//----------------------------------------------------------
		public bool SessionCreate(string code, string password, string languageCode, double expiresAfterMinutes, out Guid userSessionID)
		{
			return this.SessionCreate(code, password, languageCode, expiresAfterMinutes, App.ID, Environment.UserName, Environment.UserDomainName, Environment.MachineName, out userSessionID);
		}

		//----------------------------------------------------------
		// SessionCreate
		//----------------------------------------------------------
		public bool SessionCreate(string userCode, string password, double expiresAfterMinutes, App.AppID appID, string winUserName, string winDomainName, string machineName, out Guid userSessionID)
		{
			// No language code.
			return this.SessionCreate(userCode, password, "", expiresAfterMinutes, appID, winUserName, winDomainName, machineName, out userSessionID) ;	
		}
		//----------------------------------------------------------
		// SessionCreate
		//----------------------------------------------------------
		public bool SessionCreate(string userCode, string password, string languageCode, double expiresAfterMinutes, App.AppID appID, string winUserName, string winDomainName, string machineName, out Guid userSessionID)
		{
			// Guid.Empty asks the backends to pick a new session id.
			return SessionCreate(userCode, password, languageCode, expiresAfterMinutes, appID, winUserName, winDomainName, machineName, Guid.Empty, out userSessionID);
		}

		//----------------------------------------------------------
		// SessionCreate
		//----------------------------------------------------------
		public bool SessionCreate(string userCode, string password, string languageCode, double expiresAfterMinutes, App.AppID appID, string winUserName, string winDomainName, string machineName, Guid userSessionIdDefault, out Guid userSessionID)
		{
			userSessionID = Guid.Empty;

            // A non-empty default id is used as the session id that the remotes are asked to
            // create.
            if (!userSessionIdDefault.Equals(Guid.Empty))
            {
                userSessionID = userSessionIdDefault;
            }

            string userNameFull = winDomainName + "\\" + winUserName;
			Types.User.Details details = new Types.User.Details();
			try
			{
				bool foundLocal = false;

				// Check the account first
				if(!this.ValidateUser(userCode, password)) return false;

                // Only testPlatform - Pass language code in userCode
                if (userCode.Contains("&userLanguage="))
                {
                    // Language passed
                    // Added in the testPlatform to add the language code and still validate the logon correectly
                    string before;
                    // The code gets a closing "&" so that FindBlock can find the end of a
                    // userLanguage value placed last; "ann&userLanguage=fr" is searched as
                    // "ann&userLanguage=fr&". The user code passed on below still carries this
                    // suffix.
                    string found = userCode + "&";
                    string result = "";
                    if (galrarix.Library.Strings.FindBlock("&userLanguage=", "&", ref found, out before, out result))
                    {
                        if (result.Length > 0)
                        {
                            languageCode = result.Trim();
                        }
                    }

                }

                //---------------------------------
                // Local
                //---------------------------------
                if (_gateway.localIsActive && !_gateway.coreLocal.server.user.SessionCreate(userCode, password, languageCode, System.Globalization.CultureInfo.CurrentCulture.Name, expiresAfterMinutes, appID, userNameFull, machineName, out details)) return false;
				// The local session is cached once it has an id. When a default id was given, the
				// cached copy is given that id in place of the one the local core returned.
				if(!details.userSessionID.Equals(Guid.Empty) && !foundLocal) 
				{
                    if(!userSessionIdDefault.Equals(Guid.Empty))
                    {
                        details.userSessionID = userSessionIdDefault;
                    }
                    
                    foundLocal = true;
					userSessionID = details.userSessionID;
					sessions.Add(details);
				}

				//---------------------------------
				// Remote
				//---------------------------------
				if(_gateway.remoteIsActive)
				{
					// Each remote creates a session. With no id yet it makes a new one; otherwise
					// it uses the id chosen so far. Any failure or empty id from a remote returns
					// false.
					for (int i=0; i<_gateway.coreRemote.items.Count; i++)
					{
						// Remotes without two-factor support receive the password after
						// TwoFactorNotSupportPasswordGroom, as in ValidateUser.
						string coreRemotePassword = password;
						if (!_gateway.coreRemote.items[i].TwoFactorSupported())
						{
							coreRemotePassword = _gateway.coreRemote.items[i].TwoFactorNotSupportPasswordGroom(coreRemotePassword);
						}

						// The packet carries the code, password, language, culture name, expiry,
						// the current session id, app id, machine, Windows user and domain, and
						// the machine list.
						byte[] buffer = galrarix.Types.Security.Library.PrepareSecurePacket(new galrarix.Types.User.SecurePacket(userCode, coreRemotePassword, "", languageCode, System.Globalization.CultureInfo.CurrentCulture.Name, expiresAfterMinutes, userSessionID, appID, machineName, winUserName, winDomainName)
						{
							other3 = galrarix.Library.Security.MachineListGet(false)
						});

						_gateway.coreRemote.items[i].ProxyAliveCheck();
						if(userSessionID.Equals(Guid.Empty))
						{
							details = galrarix.Types.Security.Library.UnwrapSecureUserPacketUserDetails(_gateway.coreRemote.items[i].proxy.UserSessionCreate(buffer)); 
							if(!details.successful || details.userSessionID.Equals(Guid.Empty)) return false;
						}
						else
						{
							details = galrarix.Types.Security.Library.UnwrapSecureUserPacketUserDetails(_gateway.coreRemote.items[i].proxy.UserSessionCreateWithID(buffer));
							if(!details.successful || details.userSessionID.Equals(Guid.Empty)) return false;
						}

						// Without a local session, the first remote's id and Details are adopted,
						// and every later remote is asked to use that id.
						if(!details.userSessionID.Equals(Guid.Empty) && !foundLocal)
						{
							foundLocal = true;
							userSessionID = details.userSessionID;
							sessions.Add(details);
						}
					}
				}
				// Reached only when every active backend created its session.
				_lastUserSessionID = userSessionID;
				return true;
			}
			catch (Exception excep)
			{
				// Any exception clears the last session id and is shown through Log.ShowError.
				_lastUserSessionID = Guid.Empty;
				Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, excep.Message);
				return false;
			}
		}
		#endregion
	}
}
