/*
 * Decides at sign-in whether a user may take a license seat, and manages the in-memory user
 * sessions in _core.server.userSession.items. LicenseCheck first runs the site revocation and
 * renewal checks and sends sign-in notifications. It then either places the user in a named-user
 * list or counts recent logon rows in the user log against the concurrent seat limits.
 * _SessionCreate is the shared body behind every SessionCreate overload: it validates the user,
 * folds Windows or Azure AD group codes into one merged user through _SessionMergeSettings, and
 * registers the session. SessionFindChannelID later finds and refreshes a session by channel id,
 * and SessionClose writes the logoff entry and removes the session.
 */
using System;
using System.Data;
using System.Reflection;
using System.Diagnostics;
using System.Collections.Generic;
using galrarix.Library;
using galrarix.Connection;
using galrarix.Types;
using galrarix.Schema;
using System.Threading;

namespace galrarix.Server.User
{
  public partial class List
  {
    /// <summary>
    /// Returns true to admit the user and false with a localized errorMessage to refuse. Many early
    /// exits admit without counting, and so do query or runtime errors, which are only logged.
    /// userList receives a comma-separated list of the distinct user names counted from the logon
    /// log.
    /// </summary>
    public bool LicenseCheck(string userCode, string languageCode, App.AppID appID, string winUserName, string winDomainName, string machineName, bool webAppMode, out string errorMessage, out string userList)
    {
      errorMessage = "";
      userList = "";
      string sqlQuery = "";
      IDataReader reader = null;
      Connection.ItemInstance connDetailsInstance = null;
      LogHistoryAutoClear();

      try
      {
        // A null or empty user code is admitted before any license work is done.
        if (userCode == null || userCode.Length == 0)
          return true;

        // Only the WebApp caller is a web request. In the seat checks this flag adds the web seat
        // count to the full seat count.
        bool isWebRequest = (appID == App.AppID.WebApp);

        // Until the server reports that it has started, every sign-in is admitted.
        if (!_core.server.alreadyStarted)
          return true;

        if (_core.server._licenceSite != null)
        {
          // The revocation check is skipped when either the caller or this process is SiteSetup,
          // so site setup can still run against a revoked license.
          if ((appID != App.AppID.SiteSetup) && (App.ID != App.AppID.SiteSetup))
          {
            //Check if revoked..
            if (_core.server._licenceSite.isRevokeCheck)
            {
              if (_core.server.LicenseRevokedCheck())
              {
                // The site code is appended after a blank line so support can identify the
                // license.
                errorMessage = _core.LanguageGet("LicenseIsNoLongerValid", languageCode, "This license is no longer valid.  Contact support for further details.") + "\r\n\r\n" + _core.server._licenceSite.siteCode;
                return false;
              }
            }
          }

          // The renewal check runs only for SiteSetup, Rest and WebApp callers, or when this
          // process is Rest, and only when the site license flags renewal as due.
          if (appID == App.AppID.SiteSetup || appID == App.AppID.Rest || appID == App.AppID.WebApp || appID == App.AppID.Rest || App.ID == App.AppID.Rest || App.ID == App.AppID.Rest)
          {
            //=== Check renew task here ===
            if (_core.server._licenceSite.isRenewDue)
            {
              _core.server.LicenseRenewalCheck(true);
            }
          }
        }
        // Sign-in notifications are limited to callers other than Rest and WebApp, and to users
        // found in this list.
        if (appID != App.AppID.Rest && appID != App.AppID.WebApp && appID != App.AppID.Rest)
        {
          // The list is loaded lazily on first use so that FindCode has entries to search.
          if (items.Count == 0)
          {
            Load();
          }
          //Check that user is registered in user list...
          if (FindCode(userCode, out Item userItem))
          {
            string devicePlatform = "";

            if (winDomainName.Length > 0 || winUserName.Length > 0)
            {
              devicePlatform = winDomainName + "\\" + winUserName;
            }

            if (isWebRequest)
            {
              if (userItem.passwordDetails.notifySignInWeb)
              {
                NotificationSend(userItem, NotifyType.SignInWeb, languageCode, machineName, devicePlatform, appID);
              }
            }
            else
            {
              if (userItem.passwordDetails.notifySignInApp)
              {
                NotificationSend(userItem, NotifyType.SignInApp, languageCode, machineName, devicePlatform, appID);
              }
            }
          }
        }

        // SiteSetup, Rest and WebApp callers are never counted against seats.
        if (appID == App.AppID.SiteSetup || appID == App.AppID.Rest)
          return true;

        if (appID == App.AppID.WebApp || appID == App.AppID.Rest)
          return true;

        //Excempt the support user...
        if (userCode.Equals(this.UserSupportGet(), StringComparison.OrdinalIgnoreCase) && userCode.Length > 0)
          return true;

        // When user licensing is inactive there is no seat limit.
        if (!_core.server._licenseUserActive)
          return true;

        // A full seat count of 999 or more is treated as unlimited.
        if (_core.server._licenseUserFullCount >= 999)
          return true;

        // Named licensing: the user must hold a place in the full list or the web list. Both lists
        // are first trimmed to their current seat limits, so a lowered limit can drop entries
        // before the membership test.
        if (_core.server._licenseIsNamed)
        {
          int licenseUserFullCount = _core.server._licenseUserFullCount;
          int licenseUserWebCount = _core.server._licenseUserWebCount;
          string namedList = _core.server.user.LicenseNamedListGet(false);
          string namedListWeb = _core.server.user.LicenseNamedListGet(true);
          namedList = _core.server.user.LicenseNamedListUserCountLimitAdjust(false, namedList, licenseUserFullCount);
          namedListWeb = _core.server.user.LicenseNamedListUserCountLimitAdjust(true, namedListWeb, licenseUserWebCount);

          // A user already named in the full list is admitted at once. Otherwise a place is
          // sought.
          if (!_core.server.user.LicenseNamedListIncludesUser(namedList, userCode))
          {
            if (isWebRequest)
            {
              if (!_core.server.user.LicenseNamedListIncludesUser(namedListWeb, userCode))
              {
                // A web request tries the full list first. It falls back to the web list only when
                // that list already has at least one entry and is below the web limit.
                if (_core.server.user.LicenseNamedListUserCount(namedList) < licenseUserFullCount)
                {
                  //Add to Full...
                  _core.server.user.LicenseNamedListUserAdd(false, userCode);
                  return true;
                }
                else if (_core.server.user.LicenseNamedListUserCount(namedListWeb) > 0 && _core.server.user.LicenseNamedListUserCount(namedListWeb) < licenseUserWebCount)
                {
                  //Add to Web...
                  _core.server.user.LicenseNamedListUserAdd(true, userCode);
                  return true;
                }
                else
                {
                  // The quoted limit is the total of both pools. For example, 10 full seats and 5
                  // web seats report 15.
                  errorMessage = _core.LanguageGet("LicenseNamedUserAllocationFail", languageCode, "", userCode) + "\r\n\r\n" + _core.LanguageGet("LicenseLimitIs", languageCode, "", (licenseUserFullCount + licenseUserWebCount).ToString());
                  return false;
                }
              }
              return true;
            }
            else
            {
              // A non-web sign-in may only use the full list. Moving the user there also removes
              // them from the web list, so the user never holds both kinds of seat.
              if (_core.server.user.LicenseNamedListUserCount(namedList) < licenseUserFullCount)
              {
                //Add to Full...
                _core.server.user.LicenseNamedListUserAdd(false, userCode);
                //Remove from web...
                _core.server.user.LicenseNamedListUserRemove(true, userCode);
                return true;
              }
              else
              {
                errorMessage = _core.LanguageGet("LicenseNamedUserAllocationFail", languageCode, "", userCode) + "\r\n\r\n" + _core.LanguageGet("LicenseLimitIs", languageCode, "", licenseUserFullCount.ToString());
                return false;
              }
            }
          }
          else
            return true;
        }

        // Concurrent licensing: reads logon rows (Category 1) from the user log, joined to the
        // accounts table to get each row's user name in lower case.
        sqlQuery =
"select UL.\"MachineName\",UL.\"Account\", UL.\"UserID\",lower(UR.\"UserName\") as UserName\r\n" +
"from \"mdUserLog\" UL\r\n" +
"left outer join \"mdUserAccounts\" UR ON UR.\"ID\" = UL.\"UserID\"\r\n" +
"where\r\n" +
"   \"Category\"=1 /*Logon*/\r\n";

        // App IDs 3 and 16 are labelled by the inline comments. A web request still counts app 16
        // rows, and other requests exclude them.
        if (isWebRequest)
          sqlQuery += "  and \"AppID\" not in (3) /*Site Setup*/ \r\n";
        else
          sqlQuery += "  and \"AppID\" not in (3,16) /*Exclude Site Setup,Web Channel*/ \r\n";

        // The connection instance picks the SQL dialect and is released by DataReaderClose in the
        // finally blocks.
        connDetailsInstance = _core.server.connDetails.CreateInstance();

        if (connDetailsInstance.IsPostgreSQL)
        {
          // A row is live when it is not Closed or Cleared, started within the last 8 hours, and
          // its ExitTime plus a grace period is still in the future. The grace is 2 minutes for
          // app 16 rows whose start equals their exit, 10 minutes for other app 16 rows, and 20
          // minutes for all other apps. For example, a non-16 row with ExitTime 10:00 UTC counts
          // until 10:20 UTC.
          sqlQuery += " AND \"Other\" NOT IN ('Closed', 'Cleared')\r\nAND \"StartTime\" >= NOW() AT TIME ZONE 'UTC' - INTERVAL '8 hours' /*Last 8 hours*/\r\nAND (\"ExitTime\" + \r\n  CASE \"AppID\" WHEN 16 THEN /*Restful*/ CASE WHEN \"StartTime\" = \"ExitTime\" THEN INTERVAL '2 minutes' ELSE INTERVAL '10 minutes' END  ELSE INTERVAL '20 minutes' END\r\n) > NOW() AT TIME ZONE 'UTC'\r\nAND NOT (\"AppID\" <> 16 AND \"ExitTime\" > \"StartTime\" AND \"Other\" = '') /*Older logoff entries */\r\nGROUP BY UL.\"MachineName\", UL.\"Account\", UL.\"UserID\", LOWER(UR.\"UserName\")\r\nORDER BY UL.\"Account\" DESC";
        }
        else
        {
          // This is the SQL Server form of the same filter, using DATEADD and GETUTCDATE. "order
          // by 2" sorts on the Account column, as the PostgreSQL branch does.
          sqlQuery += "  and \"Other\" not in ('Closed','Cleared')\r\n  and \"StartTime\">=DATEADD(HOUR,-8, GETUTCDATE()) /*Last 8 hours*/\r\n  and DATEADD(MINUTE,\r\n  case \"AppID\" \r\n\twhen 16 then /*Restful*/\r\n\t  case \"StartTime\" when \"ExitTime\" then 2 else 10  end\r\n\telse 20\r\n  end\r\n  ,\"ExitTime\") > GETUTCDATE()\r\n and  not ( \"AppID\"<>16 and \"ExitTime\">\"StartTime\" and \"Other\"='' ) /*Older logoff entries */\r\n group by UL.\"MachineName\",UL.\"Account\",UL.\"UserID\",lower(UR.\"UserName\")\r\n order by 2 desc\r\n";
        }

        try
        {
          // The query text embeds no caller values, so the command carries no parameters.
          IDbCommand sqlComm = Access.ParameterStart(connDetailsInstance);
                            
          // licenseUsage counts other seats in use. machineNameMatchFound records that the caller
          // already has a live logon on this machine.
          int licenseUsage = 0;
          bool machineNameMatchFound = false;
          string foundList = "";

          reader = (IDataReader)Access.DataReaderOpen(sqlComm, sqlQuery);
          while (reader.Read())
          {
            string loggedMachineName = reader.GetValue(0).ToString().Trim().ToLower();
            string loggedAccount = reader.GetValue(1).ToString().Trim().ToLower();
            reader.GetValue(2).ToString().Trim().ToLower();
            string curentUserID = reader.GetValue(3).ToString().Trim().ToLower(); //Deprecated UserID,pulling user name up.

            // Rows for the support user are never counted, but rows with an empty user name are.
            if (!curentUserID.Equals(this.UserSupportGet(), StringComparison.OrdinalIgnoreCase) || curentUserID.Length <= 0)
            {
              // In web-app mode each distinct user|machine pair counts once, and the caller's own
              // pair is skipped. For example, rows (u1,pc1), (u1,pc1), (u2,pc2) with caller u1 on
              // pc1 give usage 1.
              if (webAppMode)
              {
                // The row values were already lowercased, so only the caller's side needs ToLower
                // for this comparison.
                if ((userCode + "|" + machineName).ToLower().Equals(curentUserID + "|" + loggedMachineName))
                  continue; //Same username and machinename... Dont count it..

                if (!foundList.Contains("[" + curentUserID + "|" + loggedMachineName + "]"))
                {
                  foundList = foundList + "[" + curentUserID + "|" + loggedMachineName + "]";
                  licenseUsage++;
                }
              }
              else
              {
                if (machineName.Equals(loggedMachineName, StringComparison.OrdinalIgnoreCase))
                {
                  if (loggedAccount.Equals(winDomainName + "\\" + winUserName, StringComparison.OrdinalIgnoreCase) || loggedAccount.Equals(winUserName + "@" + winDomainName, StringComparison.OrdinalIgnoreCase))
                  {
                    machineNameMatchFound = true;
                    continue;
                  }
                  else if (userCode.Equals(loggedAccount, StringComparison.OrdinalIgnoreCase))
                  {
                    machineNameMatchFound = true;
                    continue;
                  }
                }
                licenseUsage++;
              }

              // Names are wrapped in tabs so that Contains matches whole names only. The tabs are
              // stripped afterwards, so "\tu1\t, \tu2\t" becomes "u1, u2".
              if (!((userList.Contains("\t" + curentUserID + "\t"))))
              {
                if (userList.Length > 0)
                  userList += ", ";
                userList += "\t" + curentUserID + "\t";
              }
            }
          }
          userList = userList.Replace("\t", "");

          // A caller who already holds a logon on this machine is reconnecting and is admitted
          // whatever the count.
          if (!machineNameMatchFound)
          {
            if (isWebRequest)
            {
              // Usage equal to the limit refuses the sign-in, because the new one would exceed it.
              // With 5 full seats and 0 web seats, usage 5 is refused and usage 4 is admitted.
              if (licenseUsage >= (_core.server._licenseUserFullCount + _core.server._licenseUserWebCount))
              {
                errorMessage = _core.LanguageGet("LicensesUseageExceedsLimit", languageCode, "");
                return false;
              }
            }
            else
            {
              if (licenseUsage >= _core.server._licenseUserFullCount)
              {
                errorMessage = _core.LanguageGet("LicensesUseageExceedsLimit", languageCode, "");
                return false;
              }
            }
          }
        }
        catch (Exception e)
        {
          // Query failures are logged together with the SQL text, and the method still returns
          // true.
          galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, e.Message + "\r\n" + sqlQuery);
        }
        finally
        {
          Access.DataReaderClose(connDetailsInstance, reader);
        }

        return true;
      }
      catch (Exception e)
      {
        // Any other failure is logged, and the sign-in is admitted.
        galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, e.Message + "\r\n" + sqlQuery);
      }
      finally
      {
        Access.DataReaderClose(connDetailsInstance, reader);
      }
      return true;
    }

    /// <summary>
    /// Finds the session whose channelUserSessionId matches, preferring the newest entry. On a hit
    /// it pushes the expiry forward, copies the session into userDetails and writes a log entry.
    /// Returns false when nothing matches or on any exception.
    /// </summary>
    public bool SessionFindChannelID(string channelUserSessionId, string cultureCode, string overrideLanguage, out Types.User.Details userDetails)
    {
      userDetails = null;

      try
      {
        //This is so we don't have to enumerate thru the entire list of sessions every time.
        int lastSessionFindChannelIdIndex = _lastSessionFindChannelIdIndex;

        // The bounds check guards against the session list having shrunk since the index was
        // cached.
        if (lastSessionFindChannelIdIndex >= 0 && lastSessionFindChannelIdIndex < _core.server.userSession.items.Count)
        {
          try
          {
            int fastMatchIndex = lastSessionFindChannelIdIndex;
            UserSession.Item fastMatchUs = _core.server.userSession.items[fastMatchIndex];
            bool locked = false;
            try
            {
              // Passing locked by ref means Monitor.Exit runs only when the lock was actually
              // taken.
              System.Threading.Monitor.Enter(fastMatchUs, ref locked);

              // The fast path hits only when the channel id at the cached index still matches and
              // the culture and override language equal the cached ones. Errors here are swallowed
              // and fall through to the full scan.
              if (_core.server.userSession.items[fastMatchIndex].channelUserSessionId.Equals(channelUserSessionId) &&
                  overrideLanguage.Equals(_lastSessionFindChannelUserOverrideLanguage) &&
                  cultureCode.Equals(_lastSessionFindChannelCultureCode))
              {
                userDetails = new galrarix.Types.User.Details();
                double userExpiresAfterMins = _core.server.userSession.items[fastMatchIndex].expiresAfterMinutes;
                // A non-positive session lifetime is treated as 1 minute. For example, 0 sets
                // expires to now plus one minute.
                if (userExpiresAfterMins <= 0)
                  userExpiresAfterMins = 1;
                _core.server.userSession.items[fastMatchIndex].expires = System.DateTime.Now.AddMinutes(userExpiresAfterMins);
                _core.server.userSession.items[fastMatchIndex].Transfer(userDetails);
                _core.server.user.SessionWriteLogEntry(_core.server.userSession.items[fastMatchIndex], false);
                return true;
              }
            }
            finally
            {
              if (locked) System.Threading.Monitor.Exit(fastMatchUs);
            }
          }
          catch { }
        }

        //Not found so far, now check if language is being overriden, in which case we'll search for
        //returning an entry with a matching lanage, but settle (and return of do no other match)
        //for one with no language.  This is for the RESTful API...
        if (overrideLanguage.Length == 0)
        {
          //Find a standard session, with a language.  (To give priority to sessions where the user has clicked logon)
          for (int index = _core.server.userSession.items.Count - 1; index >= 0; index--)
          {
            // Without an override language, the scan runs from the end of the list and requires
            // both the channel id and the raw requested culture (cultureCodeMatch) to match,
            // ignoring case.
            if (_core.server.userSession.items[index].channelUserSessionId.Equals(channelUserSessionId) && _core.server.userSession.items[index].cultureCodeMatch.Equals(cultureCode, StringComparison.OrdinalIgnoreCase))
            {
              UserSession.Item mf = _core.server.userSession.items[index];
              bool locked = false;
              try
              {
                System.Threading.Monitor.Enter(mf, ref locked);
                // The three cache fields are updated together under a lock so that the fast path
                // sees a consistent index, culture and language.
                lock (_lastSessionFindChannelCultureCode)
                {
                  _lastSessionFindChannelCultureCode = cultureCode;
                  _lastSessionFindChannelIdIndex = index;
                  _lastSessionFindChannelUserOverrideLanguage = overrideLanguage;
                }
                userDetails = new galrarix.Types.User.Details();
                double userExpiresAfterMins = _core.server.userSession.items[index].expiresAfterMinutes;
                if (userExpiresAfterMins <= 0)
                  userExpiresAfterMins = 1;
                _core.server.userSession.items[index].expires = System.DateTime.Now.AddMinutes(userExpiresAfterMins);
                _core.server.userSession.items[index].Transfer(userDetails);
                _core.server.user.SessionWriteLogEntry(_core.server.userSession.items[index], false);
              }
              finally
              {
                if (locked) System.Threading.Monitor.Exit(mf);
              }

              return true;
            }
          }
        }
        else
        {
          //Use language specific channel only...
          for (int index = _core.server.userSession.items.Count - 1; index >= 0; index--)
          {
            // With an override language, the first pass also requires the session's language code
            // to equal it.
            if (_core.server.userSession.items[index].channelUserSessionId.Equals(channelUserSessionId))
            {
              UserSession.Item mf = _core.server.userSession.items[index];
              bool locked = false;
              try
              {
                System.Threading.Monitor.Enter(mf, ref locked);
                if (overrideLanguage.Equals(_core.server.userSession.items[index].language.code, StringComparison.OrdinalIgnoreCase) && _core.server.userSession.items[index].cultureCodeMatch.Equals(cultureCode, StringComparison.OrdinalIgnoreCase))
                {
                  lock (_lastSessionFindChannelCultureCode)
                  {
                    _lastSessionFindChannelCultureCode = cultureCode;
                    _lastSessionFindChannelIdIndex = index;
                    _lastSessionFindChannelUserOverrideLanguage = overrideLanguage;
                  }
                  userDetails = new galrarix.Types.User.Details();
                  double userExpiresAfterMins = _core.server.userSession.items[index].expiresAfterMinutes;
                  if (userExpiresAfterMins <= 0)
                    userExpiresAfterMins = 1;
                  _core.server.userSession.items[index].expires = System.DateTime.Now.AddMinutes(userExpiresAfterMins);
                  _core.server.userSession.items[index].Transfer(userDetails);
                  _core.server.user.SessionWriteLogEntry(_core.server.userSession.items[index], false);
                  return true;
                }
              }
              finally
              {
                if (locked) System.Threading.Monitor.Exit(mf);
              }
            }
          }
          //Use any channel and language
          for (int index = _core.server.userSession.items.Count - 1; index >= 0; index--)
          {
            if (_core.server.userSession.items[index].channelUserSessionId.Equals(channelUserSessionId) && _core.server.userSession.items[index].cultureCodeMatch.Equals(cultureCode, StringComparison.OrdinalIgnoreCase))
            {
              UserSession.Item mf = _core.server.userSession.items[index];
              bool locked = false;
              try
              {
                System.Threading.Monitor.Enter(mf, ref locked);
                lock (_lastSessionFindChannelCultureCode)
                {
                  _lastSessionFindChannelCultureCode = cultureCode;
                  _lastSessionFindChannelIdIndex = index;
                  _lastSessionFindChannelUserOverrideLanguage = overrideLanguage;
                }
                userDetails = new galrarix.Types.User.Details();
                double userExpiresAfterMins = _core.server.userSession.items[index].expiresAfterMinutes;
                if (userExpiresAfterMins <= 0)
                  userExpiresAfterMins = 1;
                _core.server.userSession.items[index].expires = System.DateTime.Now.AddMinutes(userExpiresAfterMins);
                _core.server.userSession.items[index].Transfer(userDetails);
                _core.server.user.SessionWriteLogEntry(_core.server.userSession.items[index], false);
              }
              finally
              {
                if (locked) System.Threading.Monitor.Exit(mf);
              }
              return true;
            }
          }
        }
        return false;
      }
      catch { return false; }
    }

    /// <summary>
    /// Delegates to the session store's CleanUp, passing one session id to keep. Any exception is
    /// swallowed.
    /// </summary>
    public void SessionCleanUp(Guid leaveThisIdAlong)
    {
      try
      {
        _core.server.userSession.CleanUp(leaveThisIdAlong);
      }
      catch { }
    }

    /// <summary>
    /// Closes only the first session whose non-empty channel id equals the argument, through the
    /// Guid overload. Returns false for null or empty input, when nothing matches, or on error.
    /// </summary>
    public bool SessionClose(string channelSessionId)
    {
      try
      {
        if (channelSessionId == null)
          return false;

        if (channelSessionId.Length == 0)
          return false;

        for (int index = 0; index < _core.server.userSession.items.Count; index++)
        {
          if (_core.server.userSession.items[index].channelUserSessionId.Length > 0 && _core.server.userSession.items[index].channelUserSessionId.Equals(channelSessionId))
          {
            Guid channelSessionGuid = _core.server.userSession.items[index].ID;
            return SessionClose(channelSessionGuid);
          }
        }
      }
      catch { }
      return false;
    }
    /// <summary>
    /// Records report statistics for reportCode on the session's user log. Returns false when the
    /// session is missing, has no log, or the write throws.
    /// </summary>
    public bool SessionReportStatus(Guid userSessionID, string reportCode)
    {
      try
      {
        if (_core.server.userSession.FindID(userSessionID, out UserSession.Item Item))
        {
          if (Item.userLog != null)
          {
            Item.userLog.WriteReportStats(_core, reportCode);
            return true;
          }
        }
        return false;
      }
      catch
      {
        return false;
      }
    }
    /// <summary>
    /// The logoff entry is written before removal, while the session's userLog can still be
    /// reached. The result is whatever Remove returns.
    /// </summary>
    public bool SessionClose(Guid userSessionID)
    {
      try
      {
        if (_core.server.userSession.FindID(userSessionID, out UserSession.Item Item))
        {
          if (Item.userLog != null)
          {
              Item.userLog.WriteLogoffEntry(_core);
          }
          return (_core.server.userSession.Remove(Item));
        }
        return false;
      }
      catch (Exception e)
      {
        galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, e.Message);
        return false;
      }
    }

    /// <summary>
    /// Widens gi1's access by the settings in gi2 when the user's group details are combined. A
    /// disabled gi2, or one without access, changes nothing. Otherwise gi1 gains access, takes
    /// gi2's credentials when it has none, gains each app permission gi2 grants, and keeps only the
    /// table restrictions common to both.
    /// </summary>
    public void _SessionMergeSettings(galrarix.Server.ProductSettings.Item gi1, galrarix.Server.ProductSettings.Item gi2)
    {
      try
      {
        if (gi2.disabled) return;
        if (gi2.accessGranted == false) return;

        // gi2.accessGranted is true at this point, so gi1 always ends with access granted.
        if (gi1.accessGranted == false)
          if (gi2.accessGranted == true)
            gi1.accessGranted = true;

        // User name and password are copied as a pair, and only when gi1 has no user name.
        if (gi1.userName.Length == 0)
          if (gi2.userName.Length > 0)
          {
            gi1.userName = gi2.userName;
            gi1.password = gi2.password;
          }

        // Permissions are indexed from 1 up to the length of gi2.appPermissionsRaw. Setting an
        // index that gi1 cannot take is ignored.
        for (int appIndex = 1; appIndex <= gi2.appPermissionsRaw.Length; appIndex++)
          if (!gi1.AppPermissions(appIndex))
            if (gi2.AppPermissions(appIndex))
              try { gi1.AppPermissions(appIndex, true); } catch { }

        // Only the first property coded _restrictTables is used.
        galrarix.Schema.Property.Item gi1RestrictTables = null;
        foreach (galrarix.Schema.Property.Item cp in gi1.property.items)
          if (cp.code.Equals("_restrictTables"))
          {
            gi1RestrictTables = cp;
            break;
          }

        if (gi1RestrictTables != null)
        {
          galrarix.Schema.Property.Item gi2RestrictTables = null;
          // gi1's restriction can only shrink. If gi2 has no _restrictTables property, a null
          // value or an empty value, gi1's restriction is cleared.
          if (gi1RestrictTables.value != null)
            if (gi1RestrictTables.value.ToString().Length > 0)
            {
              foreach (galrarix.Schema.Property.Item cp in gi2.property.items)
                if (cp.code.Equals("_restrictTables"))
                {
                  gi2RestrictTables = cp;
                  break;
                }

              if (gi2RestrictTables == null)
                gi1RestrictTables.value = "";
              else
              {
                if (gi2RestrictTables.value == null)
                  gi1RestrictTables.value = "";
                else
                {
                  if (gi2RestrictTables.value.ToString().Length == 0)
                    gi1RestrictTables.value = "";
                  else
                  {
                    // Keeps the entries present in both comma lists, compared after trimming and
                    // ignoring blank entries and "[_" mode markers. For example, gi1
                    // "[_Hide],A,B," and gi2 "[_Hide],B,C," give "B" and then "[_Hide],B,".
                    string[] gi1Block = gi1RestrictTables.value.ToString().Split(',');
                    string[] gi2Block = gi2RestrictTables.value.ToString().Split(',');
                    string mergedRecords = "";

                    foreach (string gi1BlockRecord in gi1Block)
                      if (gi1BlockRecord.Trim().Length > 0)
                        if (gi1BlockRecord.Trim().Length == 0 || !gi1BlockRecord.Trim().StartsWith("[_"))
                          foreach (string gi2BlockRecord in gi2Block)
                            if (gi2BlockRecord.Trim().Length > 0)
                              if (gi2BlockRecord.Trim().Length == 0 || !gi2BlockRecord.Trim().StartsWith("[_"))
                                if (gi1BlockRecord.Trim().Equals(gi2BlockRecord.Trim()))
                                {
                                  if (mergedRecords.Length > 0)
                                    mergedRecords = mergedRecords + "," + gi1BlockRecord;
                                  else
                                    mergedRecords = mergedRecords + gi1BlockRecord;
                                }

                    // When the two lists share no table, the restriction value is cleared.
                    if (mergedRecords.Length == 0)
                      gi1RestrictTables.value = "";
                    else
                    {
                      // A mode marker survives only if both sides carry it: [_Hide] first, then
                      // [_RestrictWithHide]. Every other case falls back to [_RestrictWithLock].
                      // The value keeps a trailing comma.
                      if (gi1RestrictTables.value.ToString().Contains("[_Hide]") && gi2RestrictTables.value.ToString().Contains("[_Hide]"))
                        gi1RestrictTables.value = "[_Hide]," + mergedRecords + ",";
                      else if (gi1RestrictTables.value.ToString().Contains("[_RestrictWithHide]") && gi2RestrictTables.value.ToString().Contains("[_RestrictWithHide]"))
                        gi1RestrictTables.value = "[_RestrictWithHide]," + mergedRecords + ",";
                      else
                        gi1RestrictTables.value = "[_RestrictWithLock]," + mergedRecords + ",";
                    }
                  }
                }
              }
            }
        }
      }
      catch { }
    }

    /// <summary>
    /// Passes a null password, which lets _SessionCreate treat a user-plus-groups code as a Windows
    /// group sign-in. Language, culture and channel id are empty.
    /// </summary>
    public bool SessionCreate(string code, double expiresAfterMinutes, App.AppID appID, string userAccount, string machineName, out Types.User.Details userDetails)
    {
      return _SessionCreate(code, null, "", "", expiresAfterMinutes, appID, userAccount, machineName, Guid.Empty, out userDetails, false, "");
    }

    /// <summary>
    /// Adds a password and culture. No explicit language and no requested session id.
    /// </summary>
    public bool SessionCreate(string code, string password, double expiresAfterMinutes, App.AppID appID, string userAccount, string machineName, string cultureCode, out Types.User.Details userDetails)
    {
      return _SessionCreate(code, password, "", cultureCode, expiresAfterMinutes, appID, userAccount, machineName, Guid.Empty, out userDetails, false, "");
    }
    /// <summary>
    /// Adds an explicit language, which overrides the user's stored language.
    /// </summary>
    public bool SessionCreate(string code, string password, string languageCode, string cultureCode, double expiresAfterMinutes, App.AppID appID, string userAccount, string machineName, out Types.User.Details userDetails)
    {
      return _SessionCreate(code, password, languageCode, cultureCode, expiresAfterMinutes, appID, userAccount, machineName, Guid.Empty, out userDetails, false, "");
    }

    /// <summary>
    /// Also tags the session with a channel id that SessionFindChannelID and SessionClose(string)
    /// search on.
    /// </summary>
    public bool SessionCreate(string code, string password, string languageCode, string cultureCode, double expiresAfterMinutes, App.AppID appID, string userAccount, string machineName, string channelUserSessionId, out Types.User.Details userDetails)
    {
      return _SessionCreate(code, password, languageCode, cultureCode, expiresAfterMinutes, appID, userAccount, machineName, Guid.Empty, out userDetails, false, channelUserSessionId);
    }

    /// <summary>
    /// If a session with withUserSessionID already exists it is returned as is. Otherwise the new
    /// session takes that id.
    /// </summary>
    public bool SessionCreateWithID(string code, string password, double expiresAfterMinutes, App.AppID appID, string userAccount, string machineName, Guid withUserSessionID, out Types.User.Details userDetails)
    {
      return _SessionCreate(code, password, "", "", expiresAfterMinutes, appID, userAccount, machineName, withUserSessionID, out userDetails, false, "");
    }
    /// <summary>
    /// Same as the previous overload, with an explicit language and culture.
    /// </summary>
    public bool SessionCreateWithID(string code, string password, string languageCode, string cultureCode, double expiresAfterMinutes, App.AppID appID, string userAccount, string machineName, Guid withUserSessionID, out Types.User.Details userDetails)
    {
      return _SessionCreate(code, password, languageCode, cultureCode, expiresAfterMinutes, appID, userAccount, machineName, withUserSessionID, out userDetails, false, "");
    }
    /// <summary>
    /// Shared body of all SessionCreate overloads. Returns true with userDetails filled from an
    /// existing or new session, or false when validation fails or any step throws; errors are
    /// logged.
    /// </summary>
    private bool _SessionCreate(string code, string password, string languageCode, string cultureCode, double expiresAfterMinutes, App.AppID appID
      , string userAccount, string machineName, Guid withUserSessionID, out Types.User.Details userDetails, bool specialAdminMode, string channelUserSessionID)
    {
      // Keeps the code as passed in, because group handling later splits the full user-plus-groups
      // string after code is cut down to the account.
      string originalCode = code;

      userDetails = new galrarix.Types.User.Details();

      try
      {
        SyncBasedOnProductInitialize();

        bool windowsAccessGroupMode = false;
        // A null password with a code shaped like a user plus groups selects group mode even
        // before validation.
        if (password == null && galrarix.Library.Security.WindowsLooksLikeUserPlusGroups(code))
          windowsAccessGroupMode = true;

        // A pair of USI_ tokens resumes a session without validation. Both must decrypt (modes 1
        // and 2) to the same session id, the password token's year must be within one year of the
        // current UTC year, and that session must still exist.
        if (code != null && code.StartsWith("USI_") && password != null && password.StartsWith("USI_"))
        {
          try
          {
            if (galrarix.Library.Data.DecryptCustomUS(code, 1, out Guid foundUserSessionIdInCode, out DateTime payGenerateTimeCode))
            {
              if (galrarix.Library.Data.DecryptCustomUS(password, 2, out Guid foundUserSessionIdInPassword, out DateTime payGenerateTimePassword))
              {
                if (foundUserSessionIdInCode.Equals(foundUserSessionIdInPassword))
                {
                  if ((DateTime.UtcNow.Year - 1) <= payGenerateTimePassword.Year)
                  {
                    if ((DateTime.UtcNow.Year + 1) >= payGenerateTimePassword.Year)
                    {
                      if (_core.server.userSession.FindID(foundUserSessionIdInCode, out UserSession.Item userSessionItem))
                      {
                        double userExpiresAfterMinutes = userSessionItem.expiresAfterMinutes;
                        // Here a non-positive lifetime defaults to 120 minutes.
                        if (userExpiresAfterMinutes <= 0)
                          userExpiresAfterMinutes = 120;
                        // CompareTo returning 1 means now is later than expires. Expiry is only
                        // moved forward when the session has already lapsed.
                        if (System.DateTime.Now.CompareTo(userSessionItem.expires) == 1)
                        {
                          userSessionItem.expires = System.DateTime.Now.AddMinutes(userExpiresAfterMinutes);
                        }
                        userSessionItem.Transfer(userDetails);
                        return true;
                      }
                    }
                  }
                }
              }
            }
          }
          catch { }
        }
        // When the token path fails or finds no session, a new session is built from the client
        // details.
        UserSession.Item us = new UserSession.Item();
        us.client.machineName = machineName;
        us.client.userAccount = userAccount;
        us.client.appID = appID;
        if (isWebAuthenticationHeader(code))
          us.userAuthHeader = code;

        // On a failed validation nothing is added and false is returned.
        if (us.ValidateUser(_core, code, password, expiresAfterMinutes) == false)
          return false;

        // The validated user's code replaces the supplied code, so later lookups use the stored
        // spelling.
        if (!code.Equals(us.user.code, StringComparison.OrdinalIgnoreCase))
          code = us.user.code;

        // For group users the description holds "account+group+group". The account part, cut at
        // the first '+', becomes the code, the user account and the client account, and the full
        // description is kept in userWinGroups. For example, "usr+g1+g2" gives "usr".
        if (galrarix.Library.Security.WindowsLooksLikeUserPlusGroups(us.user.code) && !us.user.isAzureAdUser)
        {
          windowsAccessGroupMode = true;
          originalCode = us.user.code;
          userAccount = Strings.MidZ(us.user.description, 0, us.user.description.IndexOf("+"));
          code = userAccount;
          us.user.code = userAccount;
          us.userWinGroups = us.user.description;
          us.client.userAccount = userAccount;
        }
        else if (us.user.isAzureAdUser && us.user.code.Contains("+") && us.user.description.Contains("+"))
        {
          windowsAccessGroupMode = true;
          originalCode = us.user.code;
          userAccount = Strings.MidZ(us.user.description, 0, us.user.description.IndexOf("+"));
          code = userAccount;
          us.user.code = userAccount;
          us.userWinGroups = us.user.description;
          us.client.userAccount = userAccount;
        }
        else if (IsWindowsUserGroupMeta(us) && us.user.description.StartsWith(us.user.code + "+"))
        {
          windowsAccessGroupMode = true;
          originalCode = us.user.description;
          userAccount = Strings.MidZ(us.user.description, 0, us.user.description.IndexOf("+"));
          code = userAccount;
          us.user.code = userAccount;
          us.userWinGroups = us.user.description;
          us.client.userAccount = userAccount;
        }

        // A session that already exists with the requested id is returned without further work.
        // Otherwise the new session takes that id.
        if (!withUserSessionID.Equals(Guid.Empty))
        {
          if (_core.server.userSession.FindID(withUserSessionID, out UserSession.Item existingSession))
          {
            existingSession.Transfer(userDetails);
            return true;
          }
          us.ID = withUserSessionID;
        }

        if (windowsAccessGroupMode)
        {
          try
          {
            Item overallDetail = null;
            // The first non-blank part of originalCode is the user name. Each later part is looked
            // up as a group with _GetFullDetails, and parts that fail are skipped. The first group
            // found becomes the base detail, and later groups are merged into it: admin rights
            // OR'd together, the first non-empty email kept, instance restrictions added, and
            // product settings merged per matching productID and codeSub.
            string[] codeGroups = originalCode.Split('+');
            string luserName = "";

            for (int i = 0; i < codeGroups.Length; i++)
            {
              if (codeGroups[i].Trim().Length > 0)
              {
                string userCodeToTry = codeGroups[i].Trim();
                if (luserName.Length == 0)
                  luserName = userCodeToTry;
                else if (!_GetFullDetails(userCodeToTry, userDetails.userSessionID, out Item microDetail))
                {
                  //Do not process user...
                }
                else
                {
                  if (overallDetail == null)
                    overallDetail = microDetail;
                  else
                  {
                    if (microDetail.adminRights)
                      overallDetail.adminRights = true;
                    if (overallDetail.email.Length == 0 && microDetail.email.Length > 0)
                      overallDetail.email = microDetail.email;

                    if (microDetail.InstanceAccessRestrictGet().Length > 0)
                      overallDetail.InstanceAccessRestrictAdd(microDetail.InstanceAccessRestrictGet());

                    foreach (ProductSettings.Item gi1 in overallDetail.productSettings.group.items)
                      foreach (ProductSettings.Item gi2 in microDetail.productSettings.group.items)
                        if (gi1.productID.Equals(gi2.productID) && gi1.codeSub.Equals(gi2.codeSub))
                        {
                          _SessionMergeSettings(gi1, gi2);
                          break;
                        }
                    foreach (ProductSettings.Item gi1 in overallDetail.productSettings.runtime.items)
                      foreach (ProductSettings.Item gi2 in microDetail.productSettings.runtime.items)
                        if (gi1.productID.Equals(gi2.productID) && gi1.codeSub.Equals(gi2.codeSub))
                        {
                          _SessionMergeSettings(gi1, gi2);
                          break;
                        }
                    foreach (ProductSettings.Item gi1 in overallDetail.productSettings.runtime.items)
                      foreach (ProductSettings.Item gi2 in microDetail.productSettings.runtime.items)
                        if (gi1.productID.Equals(gi2.productID) && gi1.codeSub.Equals(gi2.codeSub))
                        {
                          _SessionMergeSettings(gi1, gi2);
                          break;
                        }

                  }
                }
              }
            }

            // If no group resolved, overallDetail is null and this dereference throws. Control
            // then reaches the catch, which loads plain details for code.
            if (luserName.Length > 0)
              overallDetail.code = luserName; //Save the user as the first name in the list...
            else
            {
              if (userAccount.Length > 0)
                overallDetail.code = userAccount; //Save the user as the first name in the list...
            }

            // The description keeps the full combined string, so the group makeup stays visible on
            // the session's user.
            overallDetail.description = originalCode; //Save the original...

            us.user = overallDetail;

          }
          catch
          {
            // This fallback also runs after any failure while merging groups.
            _GetFullDetails(code, userDetails.userSessionID, out us.user);
          }
        }
        else
        {
          _GetFullDetails(code, userDetails.userSessionID, out us.user);
        }

        if (us.user != null)
        {
          // Sync users with no stored password keep the password given at sign-in: LDAP users
          // always, Azure AD users unless it is null or "!!!".
          if (us.user.password == null || us.user.password.Length == 0)
          {
            if (us.user.isSyncUser)
            {
              if (us.user.isLDapUser || (us.user.isAzureAdUser && !(password == null || password.Equals("!!!"))))
              {
                us.user.password = password;
              }
            }
          }
        }

        // The language is the user's stored one, replaced by a non-blank explicit languageCode.
        if (us.user == null)
          us.language.code = "";
        else
          us.language.code = us.user.languageCode;

        if (languageCode != null)
          if (languageCode.Trim().Length > 0)
            us.language.code = languageCode.Trim();

        // cultureCodeMatch keeps the raw requested culture for SessionFindChannelID. cultureCode
        // is normalized: empty when it equals the current culture or cannot be parsed, otherwise
        // the CultureInfo name with cultureCodeIsDifferent set. For example, with current culture
        // "en-US", a request for "en-us" leaves cultureCode empty while cultureCodeMatch stays
        // "en-us".
        us.cultureCode = cultureCode;
        us.cultureCodeMatch = cultureCode; //cached version for matching coming up...
        us.channelUserSessionId = channelUserSessionID;
        if (us.cultureCode.Length > 0)
        {
          if (!System.Globalization.CultureInfo.CurrentCulture.Name.Equals(us.cultureCode, StringComparison.OrdinalIgnoreCase))
          {
            try
            {
              System.Globalization.CultureInfo newCulture = new System.Globalization.CultureInfo(galrarix.Library.Data.CultureAdjust(us.cultureCode));
              us.cultureCode = newCulture.Name;
              us.cultureCodeIsDifferent = true;
            }
            catch
            {
              us.cultureCode = "";
            }
          }
          else
            us.cultureCode = "";
        }

        // The session is registered before being copied into userDetails, so the returned details
        // describe the stored session.
        _core.server.userSession.Add(us);

        us.Transfer(userDetails);

        // An explicit language is written to both the user and the returned details, after
        // Transfer, so it is not overwritten.
        if (languageCode.Length > 0)
        {
          us.user.languageCode = languageCode;
          userDetails.languageCode = languageCode;
        }

        // Sessions for the "(Scheduler)" account write no log entry. A null account is still
        // logged.
        if (userAccount == null || !userAccount.Equals("(Scheduler)"))
          SessionWriteLogEntry(us, specialAdminMode);

        return true;
      }
      catch (Exception e) { galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, e.Message); return false; }
    }
  }
}
