/*
 * Checks whether a sign-in should be accepted and records which products a session is using.
 * Windows sign-ins, password sign-ins, user tokens and user+group codes all end in _ValidateUser2.
 * That method checks one account against the loaded list or mdUserAccounts, and checks the
 * password against a directory, an external plug-in or the stored value. Some state is kept across
 * calls: a one-minute cache of Windows users, a 15-second window between directory syncs, a
 * 30-second cache of the plug-in's last answer, and settings read once from the registry.
 * UserAccountExternalInit must run before a plug-in can be used.
 */
using System;
using System.Collections.Generic;
using galrarix.Types;
using galrarix.Types.User;
using galrarix.Library;
using galrarix.Schema;
using galrarix.Server;
using galrarix.Server.UserSession;
using galrarix.Server.UserLog;

namespace galrarix.Server.User
{
    public partial class List
    {
        /// <summary>
        /// Writes at most one set of entries per session every ten minutes. The first call creates
        /// the session's log and writes its login entry. Every call then writes one DataModel entry
        /// for each non-system product the user may run. Any exception is swallowed, so a logging
        /// failure never reaches the caller.
        /// </summary>
        public void SessionWriteLogEntry(galrarix.Server.UserSession.Item userSessionItem, bool specialAdminMode)
        {
            try
            {
                // A DateTime that was never set has year 1, so the ten-minute throttle only
                // applies once a write has happened. Example: last write at 09:00 and a call at
                // 09:05 gives 09:10 > now, so the call returns.
                if (userSessionItem.lastLogWriteTime.Year > 1)
                {
                    if (userSessionItem.lastLogWriteTime.AddMinutes(10).CompareTo(System.DateTime.Now) > 0)
                        return;
                }
                // The time is stamped before anything is written. If a later step throws, the next
                // ten minutes are still throttled.
                userSessionItem.lastLogWriteTime = System.DateTime.Now;
                if (userSessionItem.userLog == null)
                {
                    userSessionItem.userLog = new galrarix.Server.UserLog.Item(userSessionItem);
                    userSessionItem.userLog.WriteLoginEntry(_core);
                }
                else
                {
                    // On later calls the existing log is kept and only its times are restamped.
                    // The product entries below take this start time as their key.
                    userSessionItem.userLog.startTime = System.DateTime.Now;
                    userSessionItem.userLog.exitTime = userSessionItem.userLog.startTime.ToLocalTime();
                }

                // One entry object is reused for every product. Each field is overwritten before
                // each WriteEntry, so no values carry over from the previous product.
                UserLog.Item activeSessionLogItem = new UserLog.Item(userSessionItem);
                activeSessionLogItem.category = UserLog.Item.Category.DataModel;
                activeSessionLogItem.startTime = userSessionItem.userLog.startTime; /* GUID Key */
                activeSessionLogItem.appID = App.AppID.Service;                       /* Key */

                // Runs the product check for this session before its product list is read below.
                SyncBasedOnProductCheck(userSessionItem.ID, false, false);

                foreach (UserSession.ProductItem usersessionProductItem in userSessionItem.product.items)
                {
                    galrarix.Schema.Product.Item schemaProductItem;
                    // Only mounts that match a schema product are logged, and system products are
                    // skipped.
                    if (_core.product.FindMountID(usersessionProductItem.mountID, out schemaProductItem) && !schemaProductItem.IsSystem())
                    {
                         // A product with no runtime setting for the user counts as granted. The
                         // first setting that matches both product ID and codeSub decides the
                         // result.
                         bool accessGranted = true;
                        foreach (galrarix.Server.ProductSettings.Item productSettingsItem in userSessionItem.user.productSettings.runtime.items)
                        {
                            if (schemaProductItem.ID.Equals(productSettingsItem.productID) && schemaProductItem.codeSub.Equals(productSettingsItem.codeSub))
                            {
                                accessGranted = productSettingsItem.accessGranted;
                                break;
                            }
                        }
                        /* if granted then log it as running */
                        if (accessGranted || specialAdminMode)
                        {
                            activeSessionLogItem.userID = schemaProductItem.ID;
                            activeSessionLogItem.exitTime = schemaProductItem.version.lastModified;
                            activeSessionLogItem.machine = schemaProductItem.codeUnique;
                            activeSessionLogItem.account = schemaProductItem.description.getText();
                            activeSessionLogItem.licenceType = schemaProductItem.licenceType;
                            activeSessionLogItem.other = schemaProductItem.version.ToString();
                            activeSessionLogItem.WriteEntry(_core);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Login authentication for windows users
        /// </summary>
        public bool ValidateWindowsUser(string domain, string userName, string userSID, List<string> userGroupsList, out Item xitem)
        {
            xitem = null;
            string domain_userName = domain + "\\" + userName;
            string userName_domain = userName + "@" + domain;
            // The cache is reset every minute. It holds a tab-delimited list of accepted codes
            // plus the last accepted item. When the minute has run out, this call skips the cache
            // and validates fully.
            if (DateTime.Now > _cacheValidateWindowsUserExpires)
            {
                _cacheValidateWindowsUserBuffer = "";
                _cacheValidateWindowsUserExpires = DateTime.Now.Add(new TimeSpan(0, 1, 0));
                _cacheValidateWindowsUserLastItem = null;
            }
            else
            {
                // Tabs on both sides stop partial matches: "\tDOM\bob\t" does not match DOM\bobby.
                // The cache is not used while SID checking is on, so every such sign-in goes back
                // to the domain server.
                if (!_windowsSidCheck && _cacheValidateWindowsUserBuffer.Contains("\t" + domain_userName + "\t"))
                {
                    if (_cacheValidateWindowsUserLastItem != null)
                    {
                        if (_cacheValidateWindowsUserLastItem.code.Equals(domain_userName, StringComparison.OrdinalIgnoreCase) || _cacheValidateWindowsUserLastItem.code.StartsWith(domain_userName + "+", StringComparison.OrdinalIgnoreCase))
                        {
                            xitem = _cacheValidateWindowsUserLastItem;
                            return true;
                        }
                    }
                    // The code is in the list but the last item belongs to someone else, so the
                    // record is read again. The user's disabled flag is still honoured.
                    if (_DatabaseFind(domain_userName, Guid.Empty, out xitem))
                    {
                        if (xitem.disabled)
                        {
                            Debug.Log.Information("ValidateWindowsUser", "User is disabled in Site Setup\r\n" + domain + "\\" + userName, 3331);
                            return false;
                        }
                        return true;    /* windows authenticated user is in cache */
                    }
                }
            }
            // The WindowsSidCheck registry setting is read only on the first call that gets here.
            // A missing value or a read error leaves SID checking off.
            if (_windowsSidCheckRegGetDone == false)
            {
                _windowsSidCheckRegGetDone = true;
                try
                {
                    string buffer;
                    if (WinRegistry.RegFind(WinRegistry.RegCatetory.LocalMachine, "Software\\" + Core.environment.projectName, "WindowsSidCheck", out buffer, ""))
                        _windowsSidCheck = Data.IsYes((object)buffer);
                    else
                        _windowsSidCheck = false;
                }
                catch { _windowsSidCheck = false; }
            }
            if (_DatabaseFind(domain_userName, Guid.Empty, out xitem))
            {
                if (xitem.disabled)
                {
                    Debug.Log.Information("ValidateWindowsUser", "User is disabled in Site Setup\r\n" + domain + "\\" + userName, 3331);
                    return false;
                }
                _cacheValidateWindowsUserLastItem = xitem;
                // With SID checking on, the domain server's SID for the account must be non-empty
                // and equal the SID given by the caller, ignoring case. A lookup exception is
                // logged and the sign-in is refused.
                if (_windowsSidCheck)
                {
                    try
                    {
                        string lookupUserSID = Security.WindowsUserSidGet(domain, userName);
                        if (lookupUserSID.Length > 0 && lookupUserSID.Equals(userSID, StringComparison.OrdinalIgnoreCase))
                        {
                            // Only accounts that pass are added to the cache, so a refused sign-in
                            // is tried again in full next time.
                            _cacheValidateWindowsUserBuffer += "\t" + domain_userName + "\t";
                            return true;
                        }
                        Debug.Log.Error("ValidateWindowsUser", "Invalid Use SID from Domain Server:" + lookupUserSID + " UserSID:" + userSID + " User:" + domain + "\\" + userName, 3332);
                        return false;
                    }
                    catch (Exception ex)
                    {
                        Debug.Log.Error("ValidateWindowsUser", "Error when calling Domain Server to validate User:" + domain + "\\" + userName + "\r\n" + ex.Message, 3332);
                        return false;
                    }
                }
                else
                {
                    _cacheValidateWindowsUserBuffer += "\t" + domain_userName + "\t";
                    return true;
                }
            }
            else if (_DatabaseFind(userName_domain, Guid.Empty, out xitem))
            {
                if (xitem.disabled)
                    return false;
                _cacheValidateWindowsUserLastItem = xitem;
                if (_windowsSidCheck)
                {
                    try
                    {
                        string lookupUserSID = Security.WindowsUserSidGet(domain, userName);
                        if (lookupUserSID.Length > 0 && lookupUserSID.Equals(userSID, StringComparison.OrdinalIgnoreCase))
                        {
                            _cacheValidateWindowsUserBuffer += "\t" + userName_domain + "\t";
                            return true;
                        }
                        Debug.Log.Error("ValidateWindowsUser", "Invalid Use SID from Domain Server:" + lookupUserSID + " UserSID:" + userSID + " User:" + domain + "\\" + userName, 3332);
                        return false;
                    }
                    catch (Exception ex)
                    {
                        Debug.Log.Error("ValidateWindowsUser", "Error when calling Domain Server to validate User:" + domain + "\\" + userName + "\r\n" + ex.Message, 3332);
                        return false;
                    }
                }
                else
                {
                    _cacheValidateWindowsUserBuffer += "\t" + userName_domain + "\t";
                    return true;
                }
            }
            else
            {
                /* Group Login - Validate if Windows Group is in Database  and then Validate Group Logins */
                if (userGroupsList != null)
                {
                    Item groupItem = null;
                    for (int groupItemIndex = 0; groupItemIndex < userGroupsList.Count; groupItemIndex++)
                    {
                        string groupCode = userGroupsList[groupItemIndex].ToString();
                        if (_DatabaseFind(groupCode, Guid.Empty, out xitem) && (xitem.disabled == false))
                        {
                            if (groupItem == null)
                            {
                                groupItem = xitem;
                                groupItem.code = domain + "\\" + userName + "+" + xitem.code;
                                groupItem.description = groupCode;
                            }
                            else
                            {
                                groupItem.code = groupItem.code + "+" + xitem.code;
                                if (xitem.InstanceAccessRestrictGet().Length > 0)
                                    groupItem.InstanceAccessRestrictAdd(xitem.InstanceAccessRestrictGet());
                                if (xitem.adminRights)
                                    groupItem.adminRights = true;
                                if (groupItem.email.Length == 0 && xitem.email.Length > 0)
                                    groupItem.email = xitem.email.TrimEnd();
                                if (xitem.InstanceAccessRestrictGet().Length > 0)
                                    groupItem.InstanceAccessRestrictAdd(xitem.InstanceAccessRestrictGet());
                            }
                        }
                    }
                    if (groupItem != null)
                    {
                        xitem = groupItem;
                        if (_windowsSidCheck)
                        {
                            try
                            {
                                string lookupUserSID = Security.WindowsUserSidGet(domain, userName);
                                if (lookupUserSID.Length > 0 && lookupUserSID.Equals(userSID, StringComparison.OrdinalIgnoreCase))
                                {
                                    _cacheValidateWindowsUserLastItem = groupItem;
                                    _cacheValidateWindowsUserBuffer += "\t" + domain_userName + "\t";
                                    return true;
                                }
                                Debug.Log.Error("ValidateWindowsUser", "Invalid Group SID from Domain Server:" + lookupUserSID + " GroupSID:" + userSID + " Group:" + domain + "\\" + userName, 3332);
                                return false;
                            }
                            catch (Exception ex)
                            {
                                Debug.Log.Error("ValidateWindowsUser", "Error when calling Domain Server to validate Group User:" + domain + "\\" + userName + "\r\n" + ex.Message, 3332);
                                return false;
                            }
                        }
                        else
                        {
                            _cacheValidateWindowsUserLastItem = groupItem;
                            _cacheValidateWindowsUserBuffer += "\t" + domain_userName + "\t";
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Returns false when there is no session or no user, so callers need not check for null
        /// first.
        /// </summary>
        public static bool IsWindowsUserGroupMeta(UserSession.Item userSessionItem)
        {
            if (userSessionItem == null)
                return false;
            if (userSessionItem.user == null)
                return false;
            return Security.IsJalranexUserWindowsGroupMeta(userSessionItem.user.code, userSessionItem.user.description);
        }

        public static bool IsWindowsUserGroupMeta(string userCode, string userDesc)
        {
            return Security.IsJalranexUserWindowsGroupMeta(userCode, userDesc);
        }

        /// <summary>
        /// Standard User Account and Password Login Validation
        /// </summary>
        public bool ValidateUser(string code, string password)
        {
            Item userItem;
            // Passes false for userCachedList, so the account is read fresh from the database.
            return _ValidateUser(code, Guid.Empty, password, false, out userItem);
        }
        /// <summary>
        /// Standard User Account and Password Login Validation
        /// </summary>
        public bool ValidateUser(string code, string password, out Item userItem)
        {
            return _ValidateUser(code, Guid.Empty, password, false, out userItem);
        }
        /// <summary>
        /// Standard User Account and Password Login Validation
        /// </summary>
        public bool ValidateUser(string code, string password, bool userCachedList, out Item xitem)
        {
            return _ValidateUser(code, Guid.Empty, password, userCachedList, out xitem);
        }
        /// <summary>
        /// SessionCreate using UserKey Validation. Used when assigning items for a CICAppUserData or
        /// when this server is acting like a client
        /// </summary>
        public bool ValidateUser(Guid userID, string password, bool userCachedList, out Item xitem)
        {
            // Passes an empty code, so the account is found by its ID instead.
            return _ValidateUser("", userID, password, userCachedList, out xitem);
        }
        /// <summary>
        /// Jalranex access tokens are currently not recognised
        /// </summary>
        private bool JalranexAccessToken(string code)
        {
            return false;
        }
        private bool JalranexAccessTokenValidate(string code)
        {
            Item xitem;
            return JalranexAccessTokenValidate(code, null, true, out xitem);
        }
        private bool JalranexAccessTokenValidate(string code, string password, out Item xitem)
        {
            return JalranexAccessTokenValidate(code, password, false, out xitem);
        }
        /// <summary>
        /// The token has the form "SLAT:[payload::check]". The check must equal the first six
        /// characters of Data.HashSHA1 of the payload. With crcOnlyCheck set, matching the check is
        /// enough. Otherwise the payload is decrypted with the password, the site licence key must
        /// match, and the expiry must be in the future. The sign-in then uses the account
        /// FindAdminAny returns. Rejections for a bad check, expiry or key mismatch are written as
        /// SecurityWarning log entries.
        /// </summary>
        private bool JalranexAccessTokenValidate(string code, string password, bool crcOnlyCheck, out Item xitem)
        {
            xitem = null;
            if (JalranexAccessToken(code))
            {
                try
                {
                    // Removes the first "SLAT:[" and the last "]" to get "payload::check", then
                    // splits at the first "::".
                    string work = Strings.ReplaceLast(Strings.ReplaceFirst(code, "SLAT:[", ""), "]", "");
                    int wpo = work.IndexOf("::");
                    string crc = Strings.MidZ(work, wpo + 2, 100);
                    work = Strings.MidZ(work, 0, wpo);
                    string crcChk = Data.HashSHA1(work).Substring(0, 6);
                    UserLog.Item badItem = new UserLog.Item(UserLog.Item.Category.SecurityWarning, xitem);
                    if (crc.Equals(crcChk) == false)
                    {
                        badItem.other = "Token CRC";
                        badItem._DatabaseAdd(_core, badItem);
                        return false;
                    }
                    if (crcOnlyCheck)
                        return true;
                    string[] workParts = Data.DecryptTripleDES(password + "<ACCESS_TOKEN_KEY>", work).Split(new char[] { '\t' });
                    string keyData = "";
                    // The default expiry is yesterday. A payload with no expiry field is therefore
                    // treated as expired.
                    DateTime expiresAt = DateTime.UtcNow.AddDays(-1);
                    if (workParts.Length >= 1)
                        keyData = workParts[0];
                    if (workParts.Length >= 2)
                        expiresAt = Data.ValDateTime((object)workParts[1]);
                    if (expiresAt < DateTime.UtcNow)
                    {
                        badItem.other = "Token Expired";
                        badItem._DatabaseAdd(_core, badItem);
                        return false;
                    }
                    if (_core.server._licenceSite != null)
                    {
                        // Dashes are removed from the licence key before it is compared, ignoring
                        // case, with the key in the token.
                        if (!_core.server._licenceSite.key.Replace("-", "").Equals(keyData, StringComparison.OrdinalIgnoreCase))
                        {
                            badItem.other = "Token<>License";
                            badItem._DatabaseAdd(_core, badItem);
                            return false;
                        }
                    }
                    else
                        return false;
                    xitem = FindAdminAny();
                    if (xitem != null)
                    {
                        Debug.Log.Audit("JalranexAccessTokenValidate", "Special 24 hour access token was used to sign in as " + xitem.code, 6699);
                        badItem.other = "Token Access";
                        badItem._DatabaseAdd(_core, badItem);
                        return true;
                    }
                }
                catch { return false; }
            }
            return false;
        }
        /// <summary>
        /// Core user login validation
        /// </summary>
        /// <param name="userCachedList">Do not call DatabaseNotify(...) normally called and notifies clients about database updates</param>
        private bool _ValidateUser(string code, Guid userID, string password, bool userCachedList, out Item xitem)
        {
            xitem = null;
            /* no empty string logins (a user's ID stands in for its code) */
            if (((code == null) || (code.Length == 0)) && userID == Guid.Empty)
                return false;

            /* Secure Web Cookie Login */
            if (UserTokenCheck(code))
            {
                string parseUserCode;
                string parsePassword;
                string parseComputer;
                bool parseUserIsExpired = false;
                // An expired token is refused here at once. A token for a plain user keeps its
                // token code, and _ValidateUser2 reads it again to find the user.
                if (UserTokenDeparse(code, out parseUserCode, out parsePassword, out parseComputer, out parseUserIsExpired))
                {
                    if (parseUserIsExpired)
                    {
                        xitem = null;
                        return false;   /* Expired User Token - Quickly Exit */
                    }
                    // A token naming a user plus groups is turned back into that code and its
                    // password. The group branch below can then run as it does for a Windows group
                    // sign-in.
                    if (Security.WindowsLooksLikeUserPlusGroups(parseUserCode))
                    { /* Convert Token login back to a Windows Instance */
                        code = parseUserCode;
                        password = parsePassword;
                    }
                }
            }

            if (JalranexAccessToken(code))
                return JalranexAccessTokenValidate(code, password, out xitem);

            /* Handle case of group users */
            if (password == null && Security.WindowsLooksLikeUserPlusGroups(code))
            {
                xitem = null;
                if (_syncUserInitializeDone == false)
                    SyncBasedOnProductInitialize();

                string[] groupsList = code.Split(new char[] { '+' });
                List<Item> groupsItems = new List<Item>();
                string buildUserCodeAC = "";    /* First code is the User login name */
                string buildUserCodePL = code;  /* Original User Login Code Plus+Each+Group Combined */
                for (int groupsListIndex = 0; groupsListIndex < groupsList.Length; groupsListIndex++)
                {
                    if (groupsList[groupsListIndex].Trim().Length == 0)
                        continue; /* Safety Check when plus is used without a group name */
                    else
                    {
                        string userCode = groupsList[groupsListIndex].Trim();
                        if (buildUserCodeAC.Length == 0)
                            buildUserCodeAC = userCode;
                        else
                        {
                            if (_ValidateUser2(userCode, userID, password, userCachedList, out xitem))
                                groupsItems.Add(xitem); /* Capture User Instances */
                        }
                    }
                }
                // Fails when none of the named groups could be validated.
                if (groupsItems.Count == 0)
                    return false;   /* Validation Failed */

                Item groupMetaItem = null;
                for (int groupsItemIndex = 0; groupsItemIndex < groupsItems.Count; groupsItemIndex++)
                {
                    Item effectiveItem = groupsItems[groupsItemIndex];
                    if (groupMetaItem == null)
                    {
                        // The first valid group record becomes the result. It takes the user name
                        // as its code and the full original code as its description. Later groups
                        // only add admin rights and fill a missing email. This branch returns here
                        // and does not reach the sync and CRC steps below.
                        groupMetaItem = effectiveItem;
                        groupMetaItem.code = buildUserCodeAC;
                        groupMetaItem.description = buildUserCodePL;
                    }
                    else
                    {
                        if (effectiveItem.adminRights)
                            groupMetaItem.adminRights = true;
                        if (groupMetaItem.email.Length == 0 && effectiveItem.email.Length > 0)
                            groupMetaItem.email = effectiveItem.email.TrimEnd();
                    }
                }
                if (groupMetaItem == null)
                    return false;
                xitem = groupMetaItem;
                return true;
            }
            bool item0Result = _ValidateUser2(code, userID, password, userCachedList, out xitem);

            // The product sync settings are loaded on first use. The fields used next depend on
            // them.
            if (_syncUserInitializeDone == false)
                SyncBasedOnProductInitialize();

            /* Try a session start if account doesn't exist and use of default windows account is enabled and account has not already been ignored */
            if ((item0Result == false) && (_syncUsersActive == true) && (_syncDefaultUserItem != null))
            {
                // Directory syncs are at least 15 seconds apart. Example: a failure at 10:00:00
                // starts a sync. Another failure at 10:00:10 is refused at once, and one at
                // 10:00:16 may sync again.
                if (DateTime.Now < _userValidSyncWindowShortIsAt)
                {
                    return item0Result; /* user sign in failed */
                }
                else if (_syncUsersIsLdap && FindCodeExists(code) && (items.Count > 0))
                { /* LDAP Flags users that dont exist, where as ActiveDirectory ignores the requested user missing */
                }
                else
                {
                    // The window starts before the sync runs, so a sync that fails or throws still
                    // blocks retries for 15 seconds.
                    _userValidSyncWindowShortIsAt = DateTime.Now.Add(new TimeSpan(0, 0, 15));
                    Details syncResult;
                    Item syncUserItem;
                    if (FindCode(_syncDefaultUserItem.code, out syncUserItem) == false)
                        return false;
                    // Opens a session as the default sync account with its stored password. Its
                    // session ID runs the product sync, which may add the missing account. The
                    // account is then validated once more.
                    if (SessionCreate(syncUserItem.code, syncUserItem.password, 1, App.AppID.Service, "", "", "", out syncResult))
                    {
                        SyncBasedOnProductCheck(syncResult.userSessionID, true, false);
                        item0Result = _ValidateUser2(code, userID, password, userCachedList, out xitem);
                    }
                }
            }

            // A record whose stored CRC does not match is refused even with a correct password,
            // and the case is audited.
            if ((item0Result == true) && (xitem != null) && (xitem.CrcIsValid() == false))
            {
                Debug.Log.Audit("_ValidateUser", "Invalid User record CRC value on user: " + xitem.code + "\n\rThis occurs when a user's record has been directly modified in the database table mdUserAccounts outside of the application, which could indicate a security breach. The record can be repaired in Site Setup by changing the user details to force a re-save but the backdoor SQL data modification should be investigated", 6699);
                return false;
            }
            return item0Result;
        }
        /// <summary>
        /// Validates one account: found by code (by ID when no code is given) in the loaded list when
        /// userCachedList is set, else read fresh from mdUserAccounts. It must be enabled and the
        /// password must match by the kind of account: LDAP and Entra ID users against their directory,
        /// a sign-in without password (Windows integrated) only for Windows accounts, and all others
        /// against the stored password, converted first by the external account plug-in when one is set up.
        /// </summary>
        private bool _ValidateUser2(string code, Guid userID, string password, bool userCachedList, out Item xitem)
        {
            xitem = null;
            try
            {
                /* A user token that has not expired (the web cookie login above) signs in as the user it names */
                string tokenUser = "";
                // A token that decodes signs in as the user it names. Once that user is found and
                // enabled, no password is checked.
                bool userToken = UserTokenCheck(code) && UserTokenDeparse(code, out tokenUser, out _, out _, out _);
                if (userToken)
                    code = tokenUser;

                bool found;
                if (userCachedList)
                    found = (code.Length == 0) ? FindID(userID, out xitem) : FindCode(code, out xitem);
                else
                    found = _DatabaseFind(code, userID, out xitem);

                if (found == false || xitem == null)
                {
                    xitem = null;
                    /* Entra ID users without their own record sign in through the groups they are members of */
                    Item groupItem;
                    // Without a record, only an Entra ID setup can still succeed, through a group
                    // the user belongs to.
                    if (_syncUsersIsAzureAd && code.Length > 0 && _ValidateAzureAdGroupCheck(code, password, out groupItem))
                    {
                        xitem = groupItem;
                        return true;
                    }
                    return false;
                }
                if (xitem.disabled)
                    return false;
                if (userToken)
                    return true;

                /* Windows integrated sign-in: the host has already authenticated the Windows account */
                if (password == null)
                    return Security.WindowsLooksLikeUserDomain(xitem.code);

                // These flags are only passed by reference to the directory checks. Their values
                // are not read here afterwards.
                bool cachedUserFound = false;
                bool cacheSetRequired = true;
                // LDAP accounts are only checked against the directory. The stored password is
                // never used for them.
                if (xitem.isLDapUser)
                    return ValidateSyncUserLDAP(xitem.code, password, xitem, ref cachedUserFound, ref cacheSetRequired);
                if (xitem.isAzureAdUser)
                {
                    // For Entra ID accounts, a trusted password is tried first. If it fails, the
                    // password is checked against the directory.
                    if (_ValidateAzureTrustedPassword(xitem.code, password))
                        return true;
                    return ValidateSyncUserAzureAD(xitem.code, password, xitem, ref cachedUserFound, ref cacheSetRequired);
                }
                /* Directory used for sign-in only: its accounts are not synchronised, so a local record may use either */
                if (_syncUsersIsLapAuthOnlyMode && ValidateSyncUserLDAP(xitem.code, password, xitem, ref cachedUserFound, ref cacheSetRequired))
                    return true;
                if (_syncUsersIsAzureAdAuthOnlyMode && ValidateSyncUserAzureAD(xitem.code, password, xitem, ref cachedUserFound, ref cacheSetRequired))
                    return true;

                string checkPassword = password;
                if (_userAccountExternalInvokeObject != null)
                {
                    // The plug-in result "!ERRROR!" refuses the sign-in. An empty result means the
                    // raw password is compared. Any other result replaces the password in the
                    // comparison.
                    string converted = UserAccountExternalCustomCheck(xitem.code, password);
                    if (converted.Equals("!ERRROR!"))
                        return false;
                    if (converted.Length > 0)
                        checkPassword = converted;
                }
                // An exact, case-sensitive comparison with the stored value.
                return xitem.password.Equals(checkPassword);
            }
            catch (Exception ex)
            {
                Debug.Log.Error("_ValidateUser2", ex.Message, 3332);
                return false;
            }
        }
        /// <summary>
        /// External User Account Account - if its not configurerd then the user account and password
        /// are assumed to validate against mdUserAccounts table
        /// </summary>
        public static void UserAccountExternalInit()
        {
            // Runs only once, because the flag is set before any work. A failed setup is not
            // retried and leaves no plug-in loaded.
            if (_userAccountExternalInitDone)
                return;
            _userAccountExternalInitDone = true;
            string winregValueDLL = "";
            string winregValueClass = "";
            try
            {
                string winregValue = "";
                // The class, DLL and method names come from the project's HKLM registry key. When
                // a class is set, a blank method name becomes "Convert".
                if (WinRegistry.RegFind(WinRegistry.RegCatetory.LocalMachine, "Software\\" + Core.environment.projectName, "UserAccountExternalInvokeClass", out winregValue, ""))
                {
                    winregValueClass = winregValue.ToString().Trim();
                    if (WinRegistry.RegFind(WinRegistry.RegCatetory.LocalMachine, "Software\\" + Core.environment.projectName, "UserAccountExternalInvokeDLL", out winregValue, ""))
                        winregValueDLL = winregValue.ToString().Trim();
                    if (WinRegistry.RegFind(WinRegistry.RegCatetory.LocalMachine, "Software\\" + Core.environment.projectName, "UserAccountExternalInvokeMethod", out winregValue, ""))
                        _userAccountExternalInvokeMethod = winregValue.ToString().Trim();
                    if (_userAccountExternalInvokeMethod == null || _userAccountExternalInvokeMethod.Trim().Length == 0)
                        _userAccountExternalInvokeMethod = "Convert";
                }
                // If the DLL or class name is missing, the method name is cleared. No plug-in is
                // then loaded and passwords are checked against mdUserAccounts.
                if (winregValueDLL.Length == 0 || winregValueClass.Length == 0 || winregValueDLL.Length == 0)
                    _userAccountExternalInvokeMethod = "";  /* assume incorrect configuration is an error, mot intended result */
                if (_userAccountExternalInvokeMethod.Length > 0)
                {
                    _userAccountExternalInvokeLib = new galrarix.Eval.Library();
                    // LateBind loads the class from the DLL. A null result is logged and leaves
                    // both handles null. A loaded plug-in is sent Start at once.
                    _userAccountExternalInvokeObject = _userAccountExternalInvokeLib.LateBind(winregValueDLL, winregValueClass);
                    if (_userAccountExternalInvokeObject == null)
                    {
                        Debug.Log.Error("Startup", "Failed on UserAccountExternalInvoke is null \r\n\r\nUserAccountExternalInvokeDLL:" + winregValueDLL + "\r\nUserAccountExternalInvokeClass:" + winregValueClass + "\r\nUserAccountExternalInvokeMethod:" + List._userAccountExternalInvokeMethod);
                        _userAccountExternalInvokeObject = null;
                        _userAccountExternalInvokeLib = null;
                    }
                    else
                    {
                        UserAccountExternalStart();
                    }
                }
            }
            catch
            {
                // Any exception leaves the plug-in unloaded. Callers check
                // _userAccountExternalInvokeObject for null before using it.
                _userAccountExternalInvokeObject = null;
                _userAccountExternalInvokeLib = null;
            }
        }

        /// <summary>
        /// List.UserAccountExternalCustomCheck validates user accounts against an external plug-in
        /// </summary>
        public static string UserAccountExternalCustomCheck(string userAccountCode, string rawPassword){
            try{
                // The cache key is the account code, a tab and a hash of the password, so the raw
                // password is not stored. A null password is hashed as an empty string.
                string cacheKey = userAccountCode + "\t" + Data.HashSHA1(rawPassword ?? "");
                lock (_userAccountExternalCustomLastLock){
                    // Only the last answer is kept, and it is valid for 30 seconds. Example: a
                    // success at 12:00:00 is returned without a plug-in call for the same code and
                    // password until 12:00:30. The lock keeps the time, key and answer consistent
                    // with each other.
                    if (_userAccountExternalCustomLastTime.CompareTo(DateTime.Now) >=  0 && (_userAccountExternalCustomLastAuthorization.Length > 0) && _userAccountExternalCustomLastAuthorization.Equals(cacheKey))
                        return _userAccountExternalCustomLastUserPwd;
                }
                object[] invokeParams = new object[]{userAccountCode, rawPassword};
                // The plug-in method is called with the account code and raw password. Its trimmed
                // text result is the converted password.
                object invokeResult = _userAccountExternalInvokeLib.LateBindInvoke(_userAccountExternalInvokeObject, _userAccountExternalInvokeMethod, invokeParams);
                // A null result, or "!ERRROR!" in any case, is returned as "!ERRROR!" and is not
                // cached, so the next attempt calls the plug-in again.
                if (invokeResult == null || invokeResult.ToString().Trim().Equals("!ERRROR!", StringComparison.OrdinalIgnoreCase))
                    return "!ERRROR!";
                string autResult = invokeResult.ToString().Trim();
                lock (_userAccountExternalCustomLastLock){
                    _userAccountExternalCustomLastTime = DateTime.Now.AddSeconds(30);
                    _userAccountExternalCustomLastAuthorization = cacheKey;
                    _userAccountExternalCustomLastUserPwd = autResult;
                }
                return autResult;
            }
            catch{ return ""; }
        }
        /// <summary>
        /// Notify start on Login entity
        /// </summary>
        public static void UserAccountExternalStart()
        {
            try
            {
                // Does nothing when no plug-in is loaded. Exceptions from the plug-in are
                // swallowed.
                if (_userAccountExternalInvokeLib == null || _userAccountExternalInvokeObject == null)
                    return;
                _userAccountExternalInvokeLib.LateBindInvoke(_userAccountExternalInvokeObject, "Start", null);
            }
            catch { }
        }
        /// <summary>
        /// Notify dispose on Login entity
        /// </summary>
        public static void UserAccountExternalShutdown()
        {
            try
            {
                // Does nothing when no plug-in is loaded. Exceptions from the plug-in are
                // swallowed.
                if (_userAccountExternalInvokeLib == null || _userAccountExternalInvokeObject == null)
                    return;
                _userAccountExternalInvokeLib.LateBindInvoke(_userAccountExternalInvokeObject, "Shutdown", null);
            }
            catch { }
        }

        /// <summary>
        /// Authentication via Active Directory needs to know if a request is made with a UT= or Secure Cookie
        /// value, and that its available in the web request Authorization header value - code must have
        /// previously used Tokenization to deparse the user 
        /// </summary>
        public bool isWebAuthenticationHeader(string code)
        {
            if (code == null || code.Length == 0)
                return false;
            // The prefix test is case-sensitive. Codes starting with "UT=" or "UH=" are never
            // treated as headers.
            if (code.StartsWith("UT=") || code.StartsWith("UH=")) /* web auth only */
                return false;
            // Negotiate and NTLM need more than 40 characters in total, so a bare scheme name
            // fails. Example: "NTLM abc" has 8 characters and returns false. Basic is accepted at
            // any length.
            if (code.StartsWith("Negotiate ", StringComparison.OrdinalIgnoreCase) && code.Length > 40)
                return true;
            if (code.StartsWith("NTLM ", StringComparison.OrdinalIgnoreCase) && code.Length > 40)
                return true;
            if (code.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase)) /* always a web submission */
                return true;
            return false;
        }

        private void UserHashSaltGet()
        {
            // The registry is read only once. The done flag is also set on error, so a bad value
            // is not read again.
            if (_userHashSaltCheckDone)
                return;
            try
            {
                _userHashSaltPresent = false;
                object buffer;
                if (WinRegistry.RegFind(WinRegistry.RegCatetory.LocalMachine, "Software\\" + Core.environment.projectName, "UserHashSalt", out buffer, (object)""))
                {
                    // An empty value means no salt. Otherwise the hex text is turned into bytes,
                    // and a salt only counts as present when at least one byte results.
                    if (buffer.ToString().Length == 0)
                        _userHashSalt = null;
                    else
                    {
                        _userHashSalt = Data.HexToArray(buffer.ToString()); /* Byte Array */
                        _userHashSaltPresent = _userHashSalt.Length > 0;
                    }
                }
                else
                    _userHashSalt = null;
                _userHashSaltCheckDone = true;
            }
            catch
            { /* custom names will fail. ignore errors, default authentication will occur */
                _userHashSaltCheckDone = true;
                _userHashSalt = null;
                _userHashSaltPresent = false;
            }
        }

        private string UserSupportGet()
        {
            // The value is read once and then returned from the field.
            if (_userSupportCheckDone == true)
                return _userSupport;
            try
            {
                object buffer;
                if (WinRegistry.RegFind(WinRegistry.RegCatetory.LocalMachine, "Software\\" + Core.environment.projectName, "UserSupport", out buffer, (object)""))
                {
                    // A missing, empty or unreadable value gives an empty string. Any other value
                    // is trimmed.
                    if (buffer == null || buffer.ToString().Length == 0)
                        _userSupport = "";
                    else
                        _userSupport = buffer.ToString().Trim();
                }
                else
                    _userSupport = "";
            }
            catch { _userSupport = ""; /* custom names will fail. ignore errors, default account will exist if name is blank*/ }
            // The flag is set after the try block, so a read that throws is also not repeated.
            _userSupportCheckDone = true;
            return _userSupport;
        }
    }
}
