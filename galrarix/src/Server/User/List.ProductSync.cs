/*
 * Synchronises the server's user list with an external source picked by a stored setting: an LDAP
 * directory, Microsoft Entra ID through a graph client, or a query run by
 * SyncBasedOnProductExecuteQuery. SyncBasedOnProductInitialize reads the product code and sets the
 * mode flags that SyncBasedOnProductExecute later checks. Execute fetches a directory list or
 * reuses a cached one, maps each entry into a GeneralList item, then updates matching users,
 * creates missing ones from a template user, and deletes sync users the source no longer returns.
 * The Get and Set methods read and write the sync settings. Load and LoadIfUpdated refresh the
 * in-memory items and share a 30-second throttle through _lastLoadIfUpdatedCheck.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using galrarix.Library;
using galrarix.Schema.GeneralList;
using galrarix.Query.Data;

namespace galrarix.Server.User
{
    public partial class List
    {
        /// <summary>
        /// Returns true when sync is inactive, skipped because the cache is still fresh, or
        /// finished; returns false when the directory fetch or the query fails or an exception
        /// reaches the outer catch. errorMessage is filled only by the query path or that catch.
        /// setupRefresh only gets past the early LDAP exit below. The inner cache check still
        /// reuses an unexpired list, so a refresh then goes straight to the load and compare stage.
        /// </summary>
        public bool SyncBasedOnProductExecute(Guid userSessionID, bool setupRefresh, out string errorMessage)
        {
            errorMessage = "";
            // x counts each user passed to Update in the update and create loop.
            int x;

            try
            {
                // _syncUsersActive is set by SyncBasedOnProductInitialize. It is false when no
                // product is configured or when the directory runs in auth-only mode, so nothing
                // is synced in those cases.
                if (_syncUsersActive == false)
                    return true;

                // Early exit while a non-empty cached list has not expired. The LDAP branch lets
                // setupRefresh bypass this exit; the Entra ID branch below has no such bypass.
                if (_syncUsersIsLdap == true)
                {
                    // if we had an update in the past then we will use that.  meaning
                    // we are not doing an update every time
                    if (setupRefresh == false && _ldapLastList != null && _ldapLastList.items.Count > 0 && DateTime.Now <= _ldapNextUpdateIs)
                        return true;

                }
                else if (_syncUsersIsAzureAd == true)
                {
                    if (_azureAdLastList != null && _azureAdLastList.value.Count > 0 && DateTime.Now <= _azureAdNextUpdateIs)
                        return true;
                }

                // The users are reloaded from the database under lockThis, so the comparison below
                // works against stored data and not a stale in-memory copy.
                lock (lockThis)
                {
                    Load();
                }

                // These column indexes stay -1 in both directory modes. Every later check uses ">
                // 0", so the query-only branches stay off there, and column 0 (the user code) is
                // never treated as an optional column.
                int userRoleIndex = -1;
                int userDescriptionIndex = -1;
                int userEmailIndex = -1;
                int userGroupIndex = -1;
                int userTwoFAIndex = -1;
                // results is filled only in query mode. resultsList collects the normalised
                // entries from whichever source is active and is also used to find orphans at the
                // end.
                galrarix.Query.Data.Results results = new galrarix.Query.Data.Results();
                galrarix.Schema.GeneralList.List resultsList = new galrarix.Schema.GeneralList.List();
                galrarix.Schema.GeneralList.Item resultsListItem = new galrarix.Schema.GeneralList.Item();

                if (_syncUsersIsLdap == true)
                {
                    // The LDAP settings are read again on every run, so edits made through
                    // SyncBasedOnProductSetLDAP take effect without a new initialise.
                    SyncBasedOnProductGetLDAP(ref _syncLdapHost, ref _syncLdapBaseSettings, ref _syncLdapFields, ref _syncLdapOptions, ref _syncLdapAccountUser, ref _syncLdapAccountPassword);

                    galrarix.Library.SecurityLdapList ldapList;

                    // if we have a list that has not expired, then no need to update
                    // this is used to ensure we are not hammering LDAP...
                    if (_ldapLastList != null && _ldapLastList.items.Count > 0 && DateTime.Now <= _ldapNextUpdateIs)
                        ldapList = _ldapLastList;

                    else
                    {
                        // The fetch duration measured from here sets how long the new list stays
                        // cached.
                        DateTime start = DateTime.Now;

                        try
                        {
                            // The inner try makes one retry after any exception. A second failure
                            // goes to the outer catch, which logs it and ends the sync.
                            try
                            {
                                ldapList = galrarix.Library.Security.LdapListGet(_syncLdapHost, _syncLdapBaseSettings, _syncLdapAccountUser, _syncLdapAccountPassword, _syncLdapFields, _syncLdapOptions);
                            }
                            catch
                            {
                                // burp try once again ...  just in case
                                ldapList = galrarix.Library.Security.LdapListGet(_syncLdapHost, _syncLdapBaseSettings, _syncLdapAccountUser, _syncLdapAccountPassword, _syncLdapFields, _syncLdapOptions);
                            }
                        }
                        catch (Exception e)
                        {
                            string error = "LDAP is offline or not working so cannot validate or sync users.\r\nYou can still login with non-LDAP user accounts or try again when LDAP is working\r\n\r\n" + e.Message;

                            // On failure the next-update time is set twice and ends 180 seconds
                            // ahead. The method returns false and _ldapLastList keeps its previous
                            // contents.
                            _ldapNextUpdateIs = DateTime.Now.AddSeconds(120);

                            // When the core runs silently the error is only logged. Otherwise it
                            // is shown to the user.
                            if (_core.silentRunning == false)
                                galrarix.Debug.Log.ShowError("LDAP Error during user sync", error);
                            else
                                galrarix.Debug.Log.Error("SyncBasedOnProductExecute LDAP", error);

                            ldapList = new galrarix.Library.SecurityLdapList();

                            _ldapNextUpdateIs = DateTime.Now.AddSeconds(180);

                            return false;
                        }

                        // The cache lifetime follows the fetch time, so a slow directory is
                        // queried less often. A 10 s fetch gives 60 s, 90 s stays 90 s, 150 s
                        // gives 180 s, 200 s gives 240 s, 250 s gives 300 s, and anything above
                        // 300 s is capped at 300 s.
                        TimeSpan ts = DateTime.Now.Subtract(start);
                        double totalSeconds = ts.TotalSeconds;

                        // secs to next update
                        if (totalSeconds > 300)	// greater than 300 ... use 300 secs
                            totalSeconds = 300;
                        else if (totalSeconds > 240)	// greater than 240 ... use 300 secs
                            totalSeconds = 300;
                        else if (totalSeconds > 180)	// greater than 180 ... use 240 secs
                            totalSeconds = 240;
                        else if (totalSeconds > 120)	// greater than 120 ... use 180 secs
                            totalSeconds = 180;
                        else if (totalSeconds < 60)	// less than 60 ... use 60 secs
                            totalSeconds = 60;


                        // The first list is assigned without a lock because there is no object to
                        // lock on yet. Later swaps lock on the previous list object.
                        if (_ldapLastList == null)
                        {
                            _ldapLastList = ldapList;
                            _ldapNextUpdateIs = DateTime.Now.AddSeconds(totalSeconds);
                        }
                        else
                        {
                            lock (_ldapLastList)
                            {
                                _ldapLastList = ldapList;
                                _ldapNextUpdateIs = DateTime.Now.AddSeconds(totalSeconds);
                            }
                        }
                    }

                    // Code, description and mail are each cut to this many characters with MidZ,
                    // taken from position 0.
                    int maxLenCode = 100;

                    foreach (galrarix.Library.SecurityLdapItem ldapItem in ldapList.items)
                    {
                        resultsListItem = new galrarix.Schema.GeneralList.Item();

                        // The directory uid becomes the user code. FindCode later matches existing
                        // users by this code, and orphan detection uses it too.
                        resultsListItem.code = ldapItem.uid;
                        if (resultsListItem.code.Length > maxLenCode)
                            resultsListItem.code = galrarix.Library.Strings.MidZ(resultsListItem.code, 0, maxLenCode);

                        // if is a cert KDC ... then we cannot do secondary lookups because the myBusIntf requires the user/pwd.  KDC lookups are
                        // basically already validated.
                        if (galrarix.Library.Security.LdapHasCertPath(_syncLdapAccountUser))
                        {
                            if (ldapItem.description.Length > 0)
                                resultsListItem.description = ldapItem.description;

                            else if (ldapItem.cn.Length > 0 && ldapItem.sn.Length > 0)
                            {
                                // This keeps the surname from appearing twice. With cn "Ann Lee"
                                // and sn "Lee" the description is "Ann Lee"; with cn "Ann" and sn
                                // "Lee" it becomes "Ann, Lee".
                                if (ldapItem.cn.Contains(ldapItem.sn))
                                    resultsListItem.description = ldapItem.cn;
                                else
                                    resultsListItem.description = ldapItem.cn + ", " + ldapItem.sn;
                            }
                            else
                                resultsListItem.description = ldapItem.cn;
                        }
                        else if (ldapItem.cn.Length > 0 && ldapItem.sn.Length > 0)
                        {
                            if (ldapItem.cn.Contains(ldapItem.sn))
                                resultsListItem.description = ldapItem.cn;
                            else
                                resultsListItem.description = ldapItem.cn + ", " + ldapItem.sn;
                        }
                        else
                            resultsListItem.description = ldapItem.cn;

                        if (resultsListItem.description.Length > maxLenCode)
                            resultsListItem.description = galrarix.Library.Strings.MidZ(resultsListItem.description, 0, maxLenCode);
                        resultsListItem.other = ldapItem.mail;

                        if (resultsListItem.other.Length > maxLenCode)
                            resultsListItem.other = galrarix.Library.Strings.MidZ(resultsListItem.other, 0, maxLenCode);
                        // The ADS path goes into other2 and uidNumber into index. The update loop
                        // copies them into ldapAdsPath and ldapUidNumber.
                        resultsListItem.other2 = ldapItem.adspath;
                        resultsListItem.index = ldapItem.uidNumber;

                        resultsList.Add(resultsListItem);
                    }
                }
                else if (_syncUsersIsAzureAd == true)
                {

                    // The Entra ID settings are read into the shared graph client on each run, in
                    // the same way as for LDAP.
                    SyncBasedOnProductGetAzureAD(_syncAzureAdGraphClient);

                    galrarix.Library.SecurityAzureAdUserListJs azureAdList;

                    // if we have a list that has not expired, then no need to update
                    // this is used to ensure we are not hammering AzureAd...
                    if (_azureAdLastList != null && _azureAdLastList.value.Count > 0 && DateTime.Now <= _azureAdNextUpdateIs)
                        azureAdList = _azureAdLastList;

                    else
                    {
                        DateTime start = DateTime.Now;

                        try
                        {
                            try
                            {
                                azureAdList = galrarix.Library.Security.AzureAdUsersListGet(_syncAzureAdGraphClient);
                            }
                            catch
                            {
                                // burp try once again ...  just in case
                                azureAdList = galrarix.Library.Security.AzureAdUsersListGet(_syncAzureAdGraphClient);
                            }
                        }
                        catch (Exception e)
                        {
                            string error = "Microsoft Entra ID is offline, not working or not configured correctly in Site Setup.  Cannot validate or sync users at this time.\r\nYou can still login with non-Entra ID user accounts or try again when Entra ID is working\r\n\r\n" + e.Message;

                            _azureAdNextUpdateIs = DateTime.Now.AddSeconds(120);

                            if (_core.silentRunning == false)
                                galrarix.Debug.Log.ShowError("Microsoft Entra ID Error during user sync", error);
                            else
                                galrarix.Debug.Log.Error("SyncBasedOnProductExecute Microsoft Entra ID", error);

                            azureAdList = new galrarix.Library.SecurityAzureAdUserListJs();

                            _azureAdNextUpdateIs = DateTime.Now.AddSeconds(180);

                            return false;
                        }

                        // The Entra ID cache lifetime is the fetch duration, limited to 60 to 180
                        // seconds. A 20 s fetch gives 60 s, 100 s stays 100 s, and 400 s gives 180
                        // s.
                        TimeSpan ts = DateTime.Now.Subtract(start);
                        double totalSeconds = ts.TotalSeconds;

                        // secs to next update
                        if (totalSeconds > 180)	// greater than 180 ... use 180 secs
                            totalSeconds = 180;
                        else if (totalSeconds < 60)	// less than 60 ... use 60 secs
                            totalSeconds = 60;

                        // This follows the same first-assign-then-lock pattern as the LDAP cache.
                        if (_azureAdLastList == null)
                        {
                            _azureAdLastList = azureAdList;
                            _azureAdNextUpdateIs = DateTime.Now.AddSeconds(totalSeconds);
                        }
                        else
                        {
                            lock (_azureAdLastList)
                            {
                                _azureAdLastList = azureAdList;
                                _azureAdNextUpdateIs = DateTime.Now.AddSeconds(totalSeconds);
                            }
                        }
                    }

                    int maxLenCode = 100;

                    foreach (galrarix.Library.SecurityAzureAdUserItemJs azureAdItem in azureAdList.value)
                    {
                        resultsListItem = new galrarix.Schema.GeneralList.Item();

                        // ID is set only when the directory id parses as a GUID. A new user whose
                        // ID ends up empty is skipped at the blank-code check in the create
                        // branch.
                        if (galrarix.Library.Data.IsGuid(azureAdItem.id))
                            resultsListItem.ID = galrarix.Library.Data.ValGuid(azureAdItem.id);

                        // GroomAccount turns the directory entry into the user code used for
                        // matching.
                        resultsListItem.code = azureAdItem.GroomAccount();

                        // azure ad guids for external users are different so we need to fix this...
                        Guid tempGuid = resultsListItem.ID;

                        // An entry whose principal name contains "#EXT#" counts as an external
                        // user. If a stored user with the same code already has a different,
                        // non-empty attributeID, that stored GUID is kept in tempGuid, so the
                        // later attributeID update leaves it alone.
                        if (azureAdItem.userPrincipalName.Contains("#EXT#"))
                        {
                            Item externalUserCheck = null;

                            if (FindCode(resultsListItem.code, out externalUserCheck))
                            {
                                if (!externalUserCheck.attributeID.Equals(Guid.Empty) && !externalUserCheck.attributeID.Equals(resultsListItem.ID))
                                    tempGuid = externalUserCheck.attributeID;
                            }

                        }

                        if (resultsListItem.code.Length > maxLenCode)
                            resultsListItem.code = galrarix.Library.Strings.MidZ(resultsListItem.code, 0, maxLenCode);

                        // displayName and mail are copied only when present; otherwise the fields
                        // keep the values a new Item starts with.
                        if (azureAdItem.displayName != null)
                            resultsListItem.description = azureAdItem.displayName;

                        if (resultsListItem.description.Length > maxLenCode)
                            resultsListItem.description = galrarix.Library.Strings.MidZ(resultsListItem.description, 0, maxLenCode);


                        if (azureAdItem.mail != null)
                            resultsListItem.other = azureAdItem.mail;

                        if (resultsListItem.other.Length > maxLenCode)
                            resultsListItem.other = galrarix.Library.Strings.MidZ(resultsListItem.other, 0, maxLenCode);


                        // other2 carries the preferred language; the update loop reduces it to a
                        // base language code.
                        if (azureAdItem.preferredLanguage != null)
                            resultsListItem.other2 = azureAdItem.preferredLanguage;


                        // other3 carries the GUID string chosen above. The update loop compares it
                        // with the stored attributeID.
                        if (azureAdItem.id != null)
                            resultsListItem.other3 = tempGuid.ToString();


                        // other4 is the group code and other5 the admin flag. Both are applied to
                        // existing users, and the group is also applied to new ones.
                        if (azureAdItem.slGroupCode != null && azureAdItem.slGroupCode.Length > 0)
                            resultsListItem.other4 = azureAdItem.slGroupCode;

                        resultsListItem.other5 = azureAdItem.slIsAdmin;

                        resultsList.Add(resultsListItem);
                    }
                }
                else if (SyncBasedOnProductExecuteQuery(userSessionID, out results, out userDescriptionIndex, out userRoleIndex, out userEmailIndex, out userGroupIndex, out userTwoFAIndex, out errorMessage) == false)
                    return false;

                // now setup the resultsList ...
                // this is the equivilant of the LDAP list ..

                if (_userAccountExternalInitDone == false)
                    UserAccountExternalInit();


                // The group list is loaded lazily, at most once per run, and shared by the query
                // mapping, the update loop and the create branch.
                UserGroup.List groupList = null;

                // Query mode: column 0 of each row is the user code, and rows with a blank code
                // are skipped. The optional columns are read only when their index was returned as
                // greater than zero.
                if (_syncUsersIsLdap == false && _syncUsersIsAzureAd == false)
                {
                    // now convert the results to a list for use later!
                    foreach (galrarix.Query.Data.RowItem rowItem in results.row.items)
                    {
                        resultsListItem = new galrarix.Schema.GeneralList.Item();
                        resultsListItem.ID = Guid.Empty;
                        resultsListItem.code = galrarix.Library.Strings.FormatObject(rowItem.cell[0].value).Trim();

                        if (resultsListItem.code.Length == 0)
                            continue;

                        resultsListItem.tag = "";

                        // The optional columns are read only when the row has at least two cells.
                        if (rowItem.cell.Count >= 2)
                        {
                            if (userDescriptionIndex > 0)
                                resultsListItem.description = galrarix.Library.Strings.FormatObject(rowItem.cell[userDescriptionIndex].value).Trim();

                            if (userEmailIndex > 0)
                                resultsListItem.other = galrarix.Library.Strings.FormatObject(rowItem.cell[userEmailIndex].value).Trim();

                            if (userRoleIndex > 0)
                            {
                                // The value in the userRoleIndex column is kept in tag and later
                                // compared with and copied into the password. If an external check
                                // object was set up, its result replaces the value unless it
                                // returns the marker "!ERROR!".
                                string pwd = galrarix.Library.Strings.FormatObject(rowItem.cell[userRoleIndex].value).Trim();
                                string pwdTemp = pwd;

                                if (_userAccountExternalInvokeObject != null)
                                {
                                    string userAccountExternalPwd = UserAccountExternalCustomCheck(resultsListItem.code, pwd);

                                    if (userAccountExternalPwd.Equals("!ERROR!") == false)
                                        pwdTemp = userAccountExternalPwd;
                                }

                                resultsListItem.tag = pwdTemp;
                            }

                            if (userTwoFAIndex > 0)
                                resultsListItem.other3 = galrarix.Library.Strings.FormatObject(rowItem.cell[userTwoFAIndex].value).Trim();

                            if (userGroupIndex > 0)
                            {
                                // The group code is turned into a group ID and stored in ID. Any
                                // exception is ignored, which leaves ID empty, so the group is not
                                // changed for that row.
                                try
                                {
                                    resultsListItem.ID = Guid.Empty;
                                    string groupCode = galrarix.Library.Strings.FormatObject(rowItem.cell[userGroupIndex].value).Trim();

                                    if (groupCode.Length > 0)
                                    {
                                        if (groupList == null)
                                        {
                                            groupList = new UserGroup.List(_core);
                                            groupList.Load();
                                        }

                                        UserGroup.Item groupItem;

                                        if (groupList.FindCode(groupCode, out groupItem))
                                            resultsListItem.ID = groupItem.ID;
                                    }
                                }
                                catch { }
                            }

                        }

                        resultsList.Add(resultsListItem);
                    }
                }

                // With no users loaded there is nothing to clone a template from, so the method
                // stops here.
                if (items.Count == 0)
                    return true;

                Item item = null;
                Item clonedItem = null;

                SyncBasedOnProductGetUserMapping();

                // The default user template is looked up once and cached in _syncDefaultUserItem.
                // An empty setting leaves it null.
                if (_syncDefaultUserItem == null)
                {
                    string defaultUserCode = SyncBasedOnProductGetDefaultUser();

                    if (defaultUserCode.Length > 0)
                        _core.server.user.FindCode(defaultUserCode, out _syncDefaultUserItem);
                    else
                        _syncDefaultUserItem = null;

                }

                // New users are cloned from the default user when one is set. Otherwise they come
                // from the first loaded user with admin rights cleared.
                if (_syncDefaultUserItem != null)
                    clonedItem = _syncDefaultUserItem.Clone(true);
                else
                {
                    clonedItem = items[0].Clone(true);

                    // never make an admin role
                    clonedItem.adminRights = false;
                }

                x = 0;
                // Makes sure the blank-code warning is logged at most once per run.
                bool logMissingUserCodeErrorOnce = false;

                foreach (galrarix.Schema.GeneralList.Item resultListItem in resultsList.items)
                {
                    bool found = false;

                    // A matched user is updated only when some field differs. found records
                    // whether this happened, so unchanged users cause no database writes.
                    if (FindCode(resultListItem.code, out item) == true)
                    {
                        // The password changes only when a userRoleIndex column exists and the
                        // incoming value is non-blank and different. A blank value never clears a
                        // stored password.
                        if (userRoleIndex > 0 && resultListItem.tag != null && item.password.Equals(resultListItem.tag.ToString()) == false
                            && resultListItem.tag.ToString().Trim().Length > 0)
                        {
                            item.password = resultListItem.tag.ToString();
                            found = true;
                        }

                        if (userGroupIndex > 0 && resultListItem.ID.Equals(Guid.Empty) == false && item.groupID.Equals(resultListItem.ID) == false)
                        {
                            item.groupID = resultListItem.ID;
                            found = true;
                        }

                        // Entra ID mode copies the GUID from other3 into attributeID. Query mode
                        // reuses other3 as the 2FA secret: a blank value clears twoFABuf, a
                        // 16-character value is set when none exists or the stored secret differs,
                        // and any other length is ignored.
                        if (_syncUsersIsAzureAd == true && resultListItem.other3 != null && resultListItem.other3.Length > 0)
                        {
                            Guid newGuid = galrarix.Library.Data.ValGuid(resultListItem.other3);

                            if (item.attributeID.Equals(newGuid) == false)
                            {
                                item.attributeID = newGuid;
                                found = true;
                            }

                        }
                        else if (userTwoFAIndex > 0 && resultListItem.other3 != null)
                        {
                            if (item.twoFABuf.Length > 0 || resultListItem.other3.Length > 0)
                            {
                                if (resultListItem.other3.Length == 0)
                                {
                                    item.twoFABuf = "";
                                    found = true;
                                }
                                else if (resultListItem.other3.Length == 16)
                                {
                                    if (item.twoFABuf.Length == 0 && resultListItem.other3.Length > 0)
                                    {
                                        item.TwoFASet("SL_2FA_@", resultListItem.other3, "", false);
                                        found = true;
                                    }
                                    else
                                    {
                                        // The secret is rewritten only when the secret stored
                                        // under the same key differs. This avoids an Update when
                                        // nothing changed.
                                        if (item.TwoFAGetSecret("SL_2FA_@").Equals(resultListItem.other3) == false)
                                        {
                                            item.TwoFASet("SL_2FA_@", resultListItem.other3, "", false);
                                            found = true;
                                        }
                                    }
                                }
                            }
                        }

                        // In Entra ID mode a non-empty group code moves the user into the matching
                        // group, if one exists. The directory admin flag then overrides the local
                        // adminRights.
                        if (_syncUsersIsAzureAd == true && resultListItem.other4 != null && resultListItem.other4.Length > 0)
                        {
                            if (groupList == null)
                            {
                                groupList = new UserGroup.List(_core);
                                groupList.Load();
                            }

                            UserGroup.Item groupItem;

                            if (groupList.FindCode(resultListItem.other4, out groupItem) && item.groupID.Equals(groupItem.ID) == false)
                            {
                                item.groupID = groupItem.ID;
                                item.group = groupItem;
                                found = true;
                            }

                            if (item.adminRights != resultListItem.other5)
                            {
                                item.adminRights = resultListItem.other5;
                                found = true;
                            }
                        }

                        // Description and email are overwritten only with non-empty values, so a
                        // blank directory field never erases local data.
                        if ((_syncUsersIsLdap || _syncUsersIsAzureAd || userDescriptionIndex > 0) && resultListItem.description.Length > 0 && item.description.Equals(resultListItem.description) == false)
                        {
                            item.description = resultListItem.description;
                            found = true;
                        }

                        if ((_syncUsersIsLdap || _syncUsersIsAzureAd || userEmailIndex > 0) && resultListItem.other != null && resultListItem.other.Length > 0 && item.email.Equals(resultListItem.other) == false)
                        {
                            item.email = resultListItem.other;
                            found = true;
                        }

                        // The preferred language is lowercased and cut at the first hyphen, so
                        // "de-DE" becomes "de". Codes containing "en" are not applied, so an
                        // English locale never changes the user's language.
                        if (_syncUsersIsAzureAd == true && resultListItem.other2.Length > 0)
                        {

                            string langCode = resultListItem.other2.ToLower();

                            if (langCode.Contains("-"))
                                langCode = galrarix.Library.Strings.MidZ(langCode, 0, langCode.IndexOf("-"));

                            if (langCode.Contains("en") == false && item.languageCode.Equals(langCode, StringComparison.OrdinalIgnoreCase) == false)
                            {
                                item.languageCode = langCode;
                                found = true;
                            }
                        }

                        if (_syncUsersIsLdap == true)
                        {
                            // A positive uidNumber is converted to a GUID and compared with
                            // attributeID. ldapUidNumber is rewritten only when they differ.
                            if (resultListItem.index > 0 || !item.attributeID.Equals(Guid.Empty))
                            {
                                if (resultListItem.index > 0)
                                {
                                    if (item.LdapUidNumberAsGuidGet(resultListItem.index).Equals(item.attributeID) == false)
                                    {
                                        item.ldapUidNumber = resultListItem.index;
                                        found = true;
                                    }
                                }
                            }

                            // The ADS path is always mirrored, even when it becomes empty.
                            if (resultListItem.other2.Equals(item.ldapAdsPath) == false)
                            {
                                item.ldapAdsPath = resultListItem.other2;
                                found = true;
                            }
                        }



                        // The sync flags are stamped again before the save, so a user switched
                        // between directory modes is marked with the current source.
                        if (found)
                        {
                            item.isSyncUser = true;
                            item.isLDapUser = _syncUsersIsLdap;
                            item.isAzureAdUser = _syncUsersIsAzureAd;

                            this.Update(item, true);
                            x++;
                        }
                    }
                    else
                    {
                        // The template's password is restored after the clone. LDAP and Entra ID
                        // users then have it blanked, while query-mode users keep it unless the
                        // userRoleIndex column supplies one.
                        string oldClonedItemPwd = clonedItem.password;

                        item = clonedItem.Clone(true);
                        item.code = resultListItem.code;
                        item.description = resultListItem.description;
                        item.isSyncUser = true;
                        item.isLDapUser = _syncUsersIsLdap;
                        item.isAzureAdUser = _syncUsersIsAzureAd;

                        item.password = oldClonedItemPwd;

                        if (_syncUsersIsLdap == true)
                        {
                            if (resultListItem.other != null)
                                item.email = resultListItem.other;

                            item.password = "";
                            item.ldapUidNumber = resultListItem.index;

                            item.ldapAdsPath = resultListItem.other2;
                        }
                        else if (_syncUsersIsAzureAd == true)
                        {
                            // Entra ID users take their ID from the directory GUID. This ID is
                            // also what the check below requires to be non-empty.
                            item.ID = resultListItem.ID;

                            if (resultListItem.other != null)
                                item.email = resultListItem.other;

                            item.password = "";

                            if (groupList == null)
                            {
                                groupList = new UserGroup.List(_core);
                                groupList.Load();
                            }

                            UserGroup.Item groupItem;

                            if (groupList.FindCode(resultListItem.other4, out groupItem) && item.groupID.Equals(groupItem.ID) == false)
                            {
                                item.groupID = groupItem.ID;
                                item.group = groupItem;
                            }
                        }
                        else
                        {
                            if (userRoleIndex > 0 && resultListItem.tag != null)
                                item.password = resultListItem.tag.ToString();

                            if (userEmailIndex > 0 && resultListItem.other != null)
                                item.email = resultListItem.other;

                            if (userGroupIndex > 0 && resultListItem.ID.Equals(Guid.Empty) == false)
                                item.groupID = resultListItem.ID;

                            // A 2FA secret is set on a new user only when it is exactly 16
                            // characters long.
                            if (userTwoFAIndex > 0 && resultListItem.other3 != null && resultListItem.other3.Length > 0 && resultListItem.other3.Length == 16)
                            {
                                item.TwoFASet("SL_2FA_@", resultListItem.other3, "", false);
                            }
                        }

                        // Users without a code or ID are skipped, not saved. The warning names
                        // Entra ID, but this check runs in every mode.
                        if (string.IsNullOrEmpty(item.code) || item.ID.Equals(Guid.Empty))
                        {
                            if (logMissingUserCodeErrorOnce == false)
                            {
                                logMissingUserCodeErrorOnce = true;
                                galrarix.Debug.Log.Warning("SyncBasedOnProductExecute", "Microsoft Entra ID has user codes that are blank or the GUID is not set!");
                            }

                            continue;
                        }

                        this.Update(item, true);
                        x++;

                        // The user is saved first, then added to items under lockThis so other
                        // readers never see a half-built user.
                        lock (lockThis)
                        {
                            items.Add(item);
                        }
                    }
                }

                // now find and delete the orphaned accounts
                try
                {
                    // Orphan removal clears every processingRequired flag, then marks sync users
                    // whose code is missing from resultsList. Marked users are removed from the
                    // database and the list by walking backwards, so a removal doesn't shift
                    // entries not yet visited. Non-sync users are never removed. Any exception
                    // ends the pass silently.
                    lock (lockThis)
                    {
                        for (int y = 0; y < items.Count; y++)
                            items[y].processingRequired = false;

                        for (int y = 0; y < items.Count; y++)
                        {
                            if (items[y].isSyncUser == true && resultsList.FindCode(items[y].code) == false)
                                items[y].processingRequired = true;
                        }

                        for (int y = items.Count - 1; y >= 0; y--)
                        {
                            if (items[y].processingRequired == true)
                            {
                                _DatabaseRemove(items[y]);
                                items.Remove(items[y]);
                            }
                        }
                    }
                }
                catch { }

                return true;
            }
            catch (Exception e)
            {
                // Any unexpected failure is shown and logged under the method name, and it also
                // goes back to the caller through errorMessage.
                errorMessage = System.Reflection.MethodBase.GetCurrentMethod().Name + " Runtime error " + e.Message;
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
                return false;
            }
        }

        /// <summary>
        /// Runs once, until SyncBasedOnProductRemove resets _syncUserInitializeDone. The product
        /// code is matched exactly against "LDAP" and "AzureAD"; any other code is looked up as a
        /// product with FindCodeFuzzy. All mode flags are reset first, so a changed setting can't
        /// leave an old mode switched on.
        /// </summary>
        public void SyncBasedOnProductInitialize()
        {
            if (_core == null)
                return;

            if (_syncUserInitializeDone == true)
                return;

            _syncUserInitializeDone = true;

            _syncUsersIsLdap = false;
            _syncUsersIsLapAuthOnlyMode = false;
            _syncUsersIsAzureAd = false;
            _syncUsersIsAzureAdAuthOnlyMode = false;
            _syncUsersActive = false;

            _syncUserProductCode = "";

            string productCode = SyncBasedOnProductGetProductCode();

            if (productCode.Length > 0)
            {
                _syncUserProductCode = productCode;

                if (productCode.Equals("LDAP"))
                {
                    _syncUsersIsLdap = true;
                    _syncUserProductItem = null;
                }
                else if (productCode.Equals("AzureAD"))
                {
                    _syncUsersIsAzureAd = true;
                    _syncUserProductItem = null;
                }
                else
                    _core.product.FindCodeFuzzy(productCode, out _syncUserProductItem);

            }
            else
                _syncUserProductItem = null;

            // A matched product item also takes this branch and reads the LDAP settings. An
            // "[AuthUseOnly]" option switches sync off and returns early, skipping the default
            // user and mapping setup.
            if (_syncUserProductItem != null || _syncUsersIsLdap == true)
            {
                _syncUsersActive = true;
                SyncBasedOnProductGetLDAP(ref _syncLdapHost, ref _syncLdapBaseSettings, ref _syncLdapFields, ref _syncLdapOptions, ref _syncLdapAccountUser, ref _syncLdapAccountPassword);

                if (_syncLdapOptions.Contains("[AuthUseOnly]"))
                {
                    _syncUsersIsLapAuthOnlyMode = true;
                    _syncUsersActive = false;

                    return;
                }

            }
            else if (_syncUserProductItem != null || _syncUsersIsAzureAd == true)
            {
                // Entra ID mode: the same "[AuthUseOnly]" option turns the directory into a
                // login-only source and sets _syncUsersActive to false.
                _syncUsersActive = true;
                SyncBasedOnProductGetAzureAD(_syncAzureAdGraphClient);

                if (_syncAzureAdGraphClient.options.Contains("[AuthUseOnly]"))
                {
                    _syncUsersIsAzureAdAuthOnlyMode = true;
                    _syncUsersActive = false;

                    return;
                }
            }

            // The user list is loaded only when sync is active and nothing is loaded yet.
            if (items.Count == 0 && _syncUsersActive == true)
                Load();

            string defaultUserCode = SyncBasedOnProductGetDefaultUser();

            if (defaultUserCode.Length > 0)
                _core.server.user.FindCode(defaultUserCode, out _syncDefaultUserItem);
            else
                _syncDefaultUserItem = null;

            // The user-mapping flag is cached here; SyncBasedOnProductSetUserMapping keeps it in
            // step afterwards.
            _syncUserMapping = SyncBasedOnProductGetUserMapping();
        }

        public string SyncBasedOnProductGetProductCode()
        {
            // An empty result means no sync product is configured.
            return _core.server.settings.Find("System.Settings.User.SyncProduct", "");
        }
        public bool SyncBasedOnProductGetUserMapping()
        {
            // Any non-zero stored value turns mapping on. SyncBasedOnProductSetUserMapping writes
            // 1 or 0.
            if (_core.server.settings.Find("System.Settings.User.UserMapping", 0) != 0)
                return true;

            return false;
        }
        public string SyncBasedOnProductGetDefaultUser()
        {
            return _core.server.settings.Find("System.Settings.User.DefaultUser", "");
        }

        public void SyncBasedOnProductGetAzureAD(galrarix.Library.SecurityAzureGraphClient azureGraphClient)
        {
            azureGraphClient.clientId = _core.server.settings.Find("System.Settings.User.SyncAzureAdClientId", "");
            azureGraphClient.tenantId = _core.server.settings.Find("System.Settings.User.SyncAzureAdTenantId", "");
            azureGraphClient.clientSecret = _core.server.settings.Find("System.Settings.User.SyncAzureAdClientSecret", "");
            azureGraphClient.authorityUri = _core.server.settings.Find("System.Settings.User.SyncAzureAdAuthorityUrl", "");
            azureGraphClient.redirectUri = _core.server.settings.Find("System.Settings.User.SyncAzureAdRedirectUrl", "");
            azureGraphClient.groupIds = _core.server.settings.Find("System.Settings.User.SyncAzureAdGroupIds", "");
            azureGraphClient.options = _core.server.settings.Find("System.Settings.User.SyncAzureAdOptions", "");
            azureGraphClient.userName = _core.server.settings.Find("System.Settings.User.SyncAzureAdUser", "");
            azureGraphClient.userPwd = _core.server.settings.Find("System.Settings.User.SyncAzureAdPwd", "");
            azureGraphClient.restrictList = _core.server.settings.Find("System.Settings.User.SyncAzureAdRestrictList", "");

            // The exclude-external option is stored as a yes/no value and defaults to "N", so
            // external users are included unless it is set.
            azureGraphClient.excludeExternal = galrarix.Library.Data.IsYes(_core.server.settings.Find("System.Settings.User.SyncAzureAdExcludeExternal", "N"));
        }

        public void SyncBasedOnProductSetAzureAD(galrarix.Library.SecurityAzureGraphClient azureGraphClient)
        {
            // Saving the Entra ID settings also makes "AzureAD" the sync product. The new mode
            // applies the next time SyncBasedOnProductInitialize runs, which needs
            // _syncUserInitializeDone to be false.
            _core.server.settings.Update("System.Settings.User.SyncProduct", "AzureAD", true);
            _core.server.settings.Update("System.Settings.User.SyncAzureAdClientId", azureGraphClient.clientId, true);
            _core.server.settings.Update("System.Settings.User.SyncAzureAdTenantId", azureGraphClient.tenantId, true);
            _core.server.settings.Update("System.Settings.User.SyncAzureAdClientSecret", azureGraphClient.clientSecret, true, true);
            _core.server.settings.Update("System.Settings.User.SyncAzureAdAuthorityUrl", azureGraphClient.authorityUri, true);
            _core.server.settings.Update("System.Settings.User.SyncAzureAdRedirectUrl", azureGraphClient.redirectUri, true);
            _core.server.settings.Update("System.Settings.User.SyncAzureAdGroupIds", azureGraphClient.groupIds, true);
            _core.server.settings.Update("System.Settings.User.SyncAzureAdOptions", azureGraphClient.options, true);
            _core.server.settings.Update("System.Settings.User.SyncAzureAdUser", azureGraphClient.userName, true);
            _core.server.settings.Update("System.Settings.User.SyncAzureAdPwd", azureGraphClient.userPwd, true, true);
            _core.server.settings.Update("System.Settings.User.SyncAzureAdRestrictList", azureGraphClient.restrictList, true);
            _core.server.settings.Update("System.Settings.User.SyncAzureAdExcludeExternal", azureGraphClient.excludeExternal, true);

            _syncUserProductItem = null;
        }

        public void SyncBasedOnProductGetLDAP(ref string host, ref string baseSettings, ref string fields, ref string options, ref string accountUser, ref string accountPassword)
        {
            host = _core.server.settings.Find("System.Settings.User.SyncLdapHost", "");
            baseSettings = _core.server.settings.Find("System.Settings.User.SyncLdapBase", "");
            fields = _core.server.settings.Find("System.Settings.User.SyncLdapFields", "");
            options = _core.server.settings.Find("System.Settings.User.SyncLdapOptions", "");
            accountUser = _core.server.settings.Find("System.Settings.User.SyncLdapUser", "");
            accountPassword = _core.server.settings.Find("System.Settings.User.SyncLdapPwd", "");
        }
        public void SyncBasedOnProductSetLDAP(string host, string baseSettings, string fields, string options, string accountUser, string accountPassword)
        {
            // Saving the LDAP settings likewise makes "LDAP" the sync product. Clearing
            // _syncUserProductItem keeps a previous product match from taking priority.
            _core.server.settings.Update("System.Settings.User.SyncProduct", "LDAP", true);
            _core.server.settings.Update("System.Settings.User.SyncLdapHost", host, true);
            _core.server.settings.Update("System.Settings.User.SyncLdapBase", baseSettings, true);
            _core.server.settings.Update("System.Settings.User.SyncLdapFields", fields, true);
            _core.server.settings.Update("System.Settings.User.SyncLdapOptions", options, true);
            _core.server.settings.Update("System.Settings.User.SyncLdapUser", accountUser, true);
            _core.server.settings.Update("System.Settings.User.SyncLdapPwd", accountPassword, true, true);

            _syncUserProductItem = null;
        }

        public void SyncBasedOnProductSetProductCode(string productCode)
        {
            _core.server.settings.Update("System.Settings.User.SyncProduct", productCode, true);

            // An empty code is stored but leaves _syncUserProductItem as it was.
            if (productCode.Length > 0)
                _core.product.FindCodeFuzzy(productCode, out _syncUserProductItem);
        }

        public void SyncBasedOnProductSetUserMapping(bool userMapping)
        {
            int value = 0;
            _syncUserMapping = false;

            if (userMapping == true)
            {
                value = 1;
                _syncUserMapping = true;
            }

            // Stored as 1 or 0, the form that SyncBasedOnProductGetUserMapping reads.
            _core.server.settings.Update("System.Settings.User.UserMapping", value, true);
        }

        public void SyncBasedOnProductSetDefaultUser(string userCode)
        {
            _core.server.settings.Update("System.Settings.User.DefaultUser", userCode, true);

            // An empty user code clears the setting but leaves the cached default user item as it
            // was.
            if (userCode.Length > 0)
                _core.server.user.FindCode(userCode, out _syncDefaultUserItem);
        }

        public void SyncBasedOnProductRemove()
        {
            // Only the product, default user and mapping keys are removed; the LDAP and Entra ID
            // connection keys stay. Resetting _syncUserInitializeDone lets the next initialise
            // start from scratch.
            _core.server.settings.Remove("System.Settings.User.SyncProduct");

            _core.server.settings.Remove("System.Settings.User.DefaultUser");
            _core.server.settings.Remove("System.Settings.User.UserMapping");

            _syncUserProductItem = null;
            _syncUsersActive = false;
            _syncUserProductCode = "";
            _syncUserInitializeDone = false;
        }


        /// <summary>
        /// An empty list always triggers a full Load. Otherwise the LastModified setting is checked
        /// at most once every 30 seconds, and the method returns true only when it reloaded
        /// successfully. Exceptions are swallowed and give false.
        /// </summary>
        public bool LoadIfUpdated()
        {
            try
            {
                if (items.Count == 0)
                    return Load();


                DateTime now = DateTime.UtcNow;

                // performance reason for not hammering the database
                // most of the calls are from myBusIntf which can result
                // in a hit every second or more
                if (_lastLoadIfUpdatedCheck.CompareTo(now) >= 0)
                    return false;

                _lastLoadIfUpdatedCheck = DateTime.UtcNow.AddSeconds(30);

                // If the key is missing and Find returns the supplied default, the current time
                // will differ from lastModified, so each 30-second window reloads.
                DateTime settingLastModified = _core.server.settings.Find("System.Settings.LastModified.User", DateTime.UtcNow);

                // lastModified is the snapshot taken by the last successful Load. Any change made
                // through the settings shows up as a mismatch here.
                if (lastModified.Equals(settingLastModified) == false)
                    return Load();

            }
            catch
            { }

            return false;
        }


        /// <summary>
        /// Reloads the users and calls Update only on items whose CRC check fails.
        /// _databaseUpdateSuppressLastModified is set for the duration and restored in finally,
        /// even if Load or Update throws.
        /// </summary>
        public void CrcRecalcuteAll()
        {
            try
            {
                _databaseUpdateSuppressLastModified = true;

                if (Load())
                {
                    for (int n = 0; n < items.Count; n++)
                    {
                        if (items[n].CrcIsValid() == false)
                            Update(items[n]);
                    }
                }
            }
            catch { }
            finally
            {
                _databaseUpdateSuppressLastModified = false;
            }
        }


        public bool Load()
        {
            return Load("");
        }


        /// <summary>
        /// likeUserName filters the database query. Defaults are created only when an unfiltered
        /// load finds no users. The 30-second throttle is restarted before and after the query, so
        /// a slow load doesn't use up the LoadIfUpdated window.
        /// </summary>
        public bool Load(string likeUserName)
        {
            try
            {
                _lastLoadIfUpdatedCheck = DateTime.UtcNow.AddSeconds(30);

                items = _DatabaseFindList(likeUserName);

                _lastLoadIfUpdatedCheck = DateTime.UtcNow.AddSeconds(30);

                if (likeUserName.Length == 0 && items.Count == 0)
                    CreateDefaults();

                // This snapshot is what LoadIfUpdated compares against to spot changes made
                // elsewhere.
                lastModified = _core.server.settings.Find("System.Settings.LastModified.User", DateTime.UtcNow);

                _lastLoadIfUpdatedCheck = DateTime.UtcNow.AddSeconds(30);

                return true;

            }
            catch (Exception e)
            {
                 // The throttle is restarted on failure as well, so LoadIfUpdated waits 30 seconds
                 // before trying again, except when items is empty, which calls Load directly.
                 _lastLoadIfUpdatedCheck = DateTime.UtcNow.AddSeconds(30);

                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message + "\r\nUserName=" + likeUserName);
                return false;
            }
        }
    }
}
