/*
 * Decides whether a login is valid for this user list and builds the full user record that a valid
 * login gets. Azure AD group membership can stand in for an account, LDAP and Azure AD credential
 * checks cache their results, and a second-factor code is checked on top. The file also creates
 * and parses "UT=" tokens, which are TripleDES-encrypted with a key string. Credential checks
 * store their true or false result in a timed cache, keyed by user name and a SHA-256 hash of the
 * password, and skip the write when the directory still reports the server unavailable after one
 * retry. _GetFullDetails first turns a token or hash code back into an account code, then attaches
 * the account's group (falling back to the default group) and merges user, group and system-wide
 * permissions into the runtime settings. The lookups run over items under lockThis; other methods
 * guard deletion of the last administrator, clone accounts under a numbered code, generate codes
 * and seed the default accounts.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Security.Cryptography;
using galrarix.Library;

namespace galrarix.Server.User
{
    /// <summary>
    /// The collection of User.Item objects on the client or server
    /// </summary>
    /// <pad>
    /// <father>User</father>
    /// <class>List</class>
    /// <name>UserList</name>
    /// </pad>
    public partial class List
    {
        /// <remarks/>
        public Boolean _ValidateAzureAdGroupCheck(string userName, string password, out Item resultItem)
        {
            // resultItem gets a fresh Item before any return, so callers always receive a non-null
            // out value, even on every false path.
            resultItem = new Item();
            // A null, empty or all-blank name fails at once, before any directory call.
            if ( userName == null || userName.Trim().Length == 0 )
            {
                return false;
            }

            // Names that start with "AuthRef:" are refused; the same prefix marks indirected
            // setting passwords in _GetFullDetails.
            if ( userName.StartsWith( "AuthRef:") )
            {
                return false;
            }

            // groupListJs stays null unless one of the two marker routes below fetches groups
            // without a password; a null value later means the password-based lookup must run.
            SecurityAzureAdGroupListJs groupListJs = null;

            bool azureTrusted = false;
            // A wrapped name of the form "<_AzureUser:...;name_/>" with a null password, or with
            // the bare marker string as password, fetches groups through the client alone. The
            // wrapped name is used for that fetch before it is trimmed.
            if ( userName.StartsWith( "<_AzureUser:") && userName.EndsWith( "_/>"))
            {
                if ( password == null || password.Equals( "<_AzureTrusted_/>" ) )
                {
                    azureTrusted = true;
                    groupListJs = Library.Security.AzureAdUserMemeberOfGroupsGet(_syncAzureAdGraphClient, userName);
                    // The name is cut to the text after the first ";" and then the closing "_/>"
                    // is removed; for example "<_AzureUser:a;jo_/>" becomes "jo". With no ";",
                    // IndexOf gives -1, so the cut starts at 0 and nothing is dropped.
                    userName = Strings.MidZ(userName, userName.IndexOf(";") + 1, 1000);
                    userName = userName.Replace( "_/>", "");
                    // The password becomes the marker plus the current process ID, which is the
                    // only value _ValidateAzureTrustedPassword accepts. It ends up in
                    // resultItem.password, so it matches only until the process ID changes.
                    password = "<_AzureTrusted_/>" + App.processID.ToString();
                }
            }

            // Second marker route: a password that already equals the marker plus this process ID,
            // such as one returned by an earlier call, fetches groups without sending a password.
            if (azureTrusted == false)
            {
                if (password != null && _ValidateAzureTrustedPassword( userName, password))
                {
                    azureTrusted = true;
                    groupListJs = Library.Security.AzureAdUserMemeberOfGroupsGet(_syncAzureAdGraphClient, userName);
                    password = "<_AzureTrusted_/>" + App.processID.ToString();
                }
                else if (password == null || password.Trim().Length == 0)
                {
                    return false;
                }
            }

            try
            {
                // Only plain name-and-password logins reach this lookup; both marker routes have
                // already set azureTrusted.
                if ( groupListJs == null && azureTrusted == false )
                {
                    groupListJs = galrarix.Library.Security.AzureAdUserMemeberOfGroupsGet(_syncAzureAdGraphClient, userName, password);
                }

                // An empty or missing group list falls through to the final false.
                if (groupListJs != null && groupListJs.value.Count > 0)
                {
                    Item itemReturn = null;

                    // Each group that the directory returns is looked up as a local account whose
                    // code equals the group's display name; only enabled matches are merged.
                    for ( int i1 = 0; i1 < groupListJs.value.Count; i1++ )
                    {
                        SecurityAzureAdGroupItemJs js = groupListJs.value[i1];
                        // Groups with a blank display name are skipped. So are groups with a
                        // deletion time whose year is above 1: a default DateTime has year 1, so
                        // any real deletion date counts as deleted.
                        if (js.displayName.Trim().Length == 0 || js.deletedDateTime.Year > 1)
                        {
                            continue;
                        }

                        Item itemNext;
                        // _DatabaseFind is called with Guid.Empty, so the match is by code only.
                        if (_DatabaseFind( js.displayName, System.Guid.Empty, out itemNext ) == false )
                        {
                            continue;
                        }
                        if ( itemNext.disabled)
                        {
                            continue;
                        }

                        // The first matching group becomes the base item and its code gets the
                        // user name in front. For user "jo" and group account "sales" the code is
                        // "jo+sales"; a later match "hr" makes it "jo+sales+hr".
                        if ( itemReturn == null )
                        {
                            itemReturn = itemNext;
                            itemReturn.code = userName + "+" + itemReturn.code;
                            itemReturn.description = js.displayName;
                        }
                        else
                        {
                            // Later matches only add to the base: their code is appended, admin
                            // rights are OR-ed in, the first non-empty email is kept, and instance
                            // access restrictions build up.
                            itemReturn.code = itemReturn.code + "+" + itemNext.code;
                            if (itemNext.adminRights)
                            {
                                itemReturn.adminRights = true;
                            }
                            if (itemReturn.email.Length == 0 && itemNext.email.Length > 0)
                            {
                                itemReturn.email = itemNext.email.TrimEnd();
                            }
                            if (itemNext.InstanceAccessRestrictGet().Length > 0)
                            {
                                itemReturn.InstanceAccessRestrictAdd(itemNext.InstanceAccessRestrictGet());
                            }
                        }
                    }

                    // If no group matched an enabled local account, the login fails even though
                    // the directory accepted it.
                    if (itemReturn == null)
                    {
                        return false;
                    }

                    // The description set from the first group's display name is replaced by the
                    // combined code, e.g. "jo+sales+hr".
                    itemReturn.description = itemReturn.code;

                    resultItem = itemReturn;
                    // The merged item is marked as an Azure AD sync user and carries the
                    // marker-plus-process password when a marker route was taken, or the original
                    // password otherwise.
                    resultItem.isAzureAdUser = true;
                    resultItem.isSyncUser = true;
                    resultItem.password = password;

                    return true;
                }
            }
            catch
            {
                // Any exception from the directory lookup or the merge ends in false; resultItem
                // keeps the empty Item from the start.
                return false;
            }

            // Reached when the group list is null or empty.
            return false;
        }

        /// <remarks/>
        public Boolean _ValidateAzureTrustedPassword(string userName, string password)
        {
            // Accepts only the marker string followed by the current App.processID; userName is
            // not used. A value made in another process, or after a restart, fails.
            if ( password == null)
                return false;
            if ( password.Equals("<_AzureTrusted_/>" + App.processID.ToString()))
            {
                return true;
            }
            return false;
        }
         
        /// <remarks/>  
        public Boolean _ValidateUserTwoFactor(Item xitem, string orgCode, string password, string twoFactorCode, bool wasUserToken)
        {
            // A null item returns true, so the second-factor check imposes nothing when there is
            // no user.
            if ( xitem == null )
            {
                return true;
            }

            // A code that starts with "(" is treated as no code at all.
            if (twoFactorCode.StartsWith("("))
            {
                twoFactorCode = "";
            }

            // When the environment service item exists and turns two-factor off, every call
            // passes. Without a service item, the checks below still apply.
            if ( galrarix.Client.Settings.EnvironmentService.serviceItem != null )
            {
                if ( galrarix.Client.Settings.EnvironmentService.serviceItem.allowTwoFactorAuth == false )
                {
                    return true;
                }
            }

            // An empty twoFABuf means the account is not enrolled. An empty code, or "CHECK" in
            // any letter case, passes; any other code fails.
            if ( xitem.twoFABuf.Length == 0 )
            {
                if ( twoFactorCode.Length != 0) 
                {
                    // interaction for disable update
                    if ( twoFactorCode.Equals( "CHECK", StringComparison.OrdinalIgnoreCase ) == false )
                    {
                        return false;
                    }
                }
                return true;
            }

            // The account is enrolled but no code was given. Only the routes below let the call
            // pass. orgCode is the original login string, so a "UT=" token, a "UH=" hash or a web
            // authentication header form passes, as does a token flag from the caller.
            if ( twoFactorCode.Length == 0)
            {
                // In the Excel app, a null password together with a code that looks like a Windows
                // domain account passes; UserTokenDeparse sets a null password for backslash
                // codes.
                if (App.ID == global::galrarix.App.AppID.Excel)
                {
                    if (password == null && galrarix.Library.Security.WindowsLooksLikeUserDomain(xitem.code))
                    {
                        return true; // windows integration mode
                    }
                }

                if ( wasUserToken == true )
                {
                    return true; // trust user token auth without two factor (for web authentication)
                }
                
                if ( UserTokenCheck(orgCode))
                {
                    return true; // trust user token auth without two factor (for web authentication)
                }

                if (UserHashCheck(orgCode))
                {
                    return true; // trust user hash auth without two factor (for web authentication)
                }

                if (isWebAuthenticationHeader(orgCode))
                {
                    return true; // trust anything in the authentication header
                }

                return false;
            }
            try
            {
                // For an enrolled account an exact "CHECK" fails. Unlike the earlier branch, this
                // comparison is case-sensitive.
                if ( twoFactorCode.Equals( "CHECK") )
                {
                    return false;
                }

                // The code is checked against the stored buffer by Security2FA.Util.IsValidBuf; an
                // exception thrown there fails the check as well.
                if (galrarix.Library.Security2FA.Util.IsValidBuf(xitem.twoFABuf, twoFactorCode) == false)
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <remarks/>
        private static string CacheHash(string value)
        {
            // Hashes the UTF-8 bytes with SHA-256 and returns Base64, so raw passwords never
            // appear in cache keys. A null value is hashed as the empty string.
            using (SHA256 sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(value ?? "")));
            }
        }

        /// <remarks/>
        public Boolean ValidateSyncUserLDAP(string uid, string password, Item xitem, ref Boolean cachedUserFound, ref bool cacheSetRequired)
        {
            galrarix.Library.Cache.TimedCacheResult result;
            // keyName groups entries per user; cacheKey joins uid and the password hash, so a
            // different password never hits an earlier entry.
            string keyName = "ValidateSyncUserLDAP:" + uid;
            string cacheKey = uid + ":" + CacheHash(password);

            // The cache is read only when the caller passes cacheSetRequired as true. On a hit,
            // cachedUserFound is set and the stored bool is returned; a stored object that is not
            // a bool reads as false.
            if ( cacheSetRequired )
            {
                result = galrarix.Library.Cache.TimedCacheGetDetail(keyName, cacheKey);
                if (result._found == true)
                {
                    cachedUserFound = true;
                    return result._objectFound as bool? == true;
                }
            }

            Boolean blValidated = false;
            string messageHint = "";
            bool serverError = false;

            // The LDAP UID number is passed only when positive; zero or negative is sent as an
            // empty string.
            int xitemLdapUidNumber = xitem.ldapUidNumber;

            string argLdapUidNumber = "";
            if (xitemLdapUidNumber > 0)
            {
                argLdapUidNumber = xitemLdapUidNumber.ToString();
            }

            string xitemLdapAdsPath = xitem.ldapAdsPath;

            try
            {
                // LDAP connection settings are loaded into the shared _syncLdap fields on first
                // use, detected by an empty host, and are reused by later calls.
                if ( _syncLdapHost.Length == 0)
                {
                    SyncBasedOnProductGetLDAP(ref _syncLdapHost, ref _syncLdapBaseSettings, ref _syncLdapFields, ref _syncLdapOptions, ref _syncLdapAccountUser, ref _syncLdapAccountPassword);
                }

                // A failed check whose hint contains "server is unavailable", in any case, is
                // retried once. If the retry gives the same hint, serverError is set so that no
                // result is cached.
                if (galrarix.Library.Security.LdapUserValidate(uid, argLdapUidNumber, password, _syncLdapHost, _syncLdapBaseSettings, _syncLdapAccountUser, _syncLdapAccountPassword, xitemLdapAdsPath, _syncLdapFields, _syncLdapOptions, out messageHint) == true)
                {
                    blValidated = true;
                }
                else
                {
                    if (messageHint.ToLower().Contains("server is unavailable") == true)
                    {
                        if (galrarix.Library.Security.LdapUserValidate(uid, argLdapUidNumber, password, _syncLdapHost, _syncLdapBaseSettings, _syncLdapAccountUser, _syncLdapAccountPassword, xitemLdapAdsPath, _syncLdapFields, _syncLdapOptions, out messageHint) == true)
                        {
                            blValidated = true;
                        }
                        else
                        {
                            if (messageHint.ToLower().Contains("server is unavailable") == true)
                            {
                                serverError = true;
                            }
                        }
                    }
                }
            }
            catch
            {
                // e.g. Service principal null
            }

            // A directory success is turned into failure for a disabled account. Otherwise
            // cachedUserFound is set to true as well.
            if (blValidated == true)
            {
                if ( xitem.disabled == true )
                {
                    blValidated = false;
                }
                else
                {
                    cachedUserFound = true; // always trust sync user creds over cached local user creds
                    blValidated = true;
                }
            }

            // When the server was unavailable, nothing is cached and cacheSetRequired is cleared
            // for the caller. Otherwise the result is cached for 30 seconds on failure and 60 on
            // success; an exception in the check leaves serverError false, so its false result is
            // cached too.
            if (serverError == true)
            {
                cacheSetRequired = false;
            }
            else
            {
                if ( true)
                {
                    double expirySeconds = 30;
                    if ( blValidated )
                    {
                        expirySeconds = 60;
                    }
                    galrarix.Library.Cache.TimedCacheSet(keyName, cacheKey, blValidated, expirySeconds);
                }
            }

            return blValidated;
        }


        /// <remarks/>
        public Boolean ValidateSyncUserAzureAD(string userName, string password, Item xitem, ref Boolean cachedUserFound, ref bool cacheSetRequired)
        {
            // Blank passwords and the bare marker are refused before any cache or directory
            // access; the marker followed by a process ID is not caught here.
            if (password == null || password.Trim().Length == 0 || password.Equals("<_AzureTrusted_/>") )
            {
                return false;
            }

            galrarix.Library.Cache.TimedCacheResult result;
            // Cache keys follow the same scheme as the LDAP check, with a different key-name
            // prefix, so the two caches never collide.
            string keyName = "ValidateSyncUserAzureAD:" + userName;
            string cacheKey = userName + ":" + CacheHash(password);

            if (cacheSetRequired)
            {
                result = galrarix.Library.Cache.TimedCacheGetDetail(keyName, cacheKey);
                if (result._found == true)
                {
                    cachedUserFound = true;
                    return result._objectFound as bool? == true;
                }
            }

            Boolean blValidated = false;
            string messageHint = "";
            bool serverError = false;

            Guid updatedAttributeID = Guid.Empty;

            try
            {
                // The Azure AD client is set up lazily. If it still has no client ID, the method
                // returns false from inside the try, which skips the cache write and leaves the
                // ref flags untouched.
                if (_syncAzureAdGraphClient.clientId.Length == 0)
                {
                    SyncBasedOnProductGetAzureAD(_syncAzureAdGraphClient);
                }

                if (_syncAzureAdGraphClient.clientId.Length == 0)
                {
                    return false;
                }

                // On success the directory can return an attribute ID. When that ID is non-empty
                // and differs from the item's own, it is stored and saved with Update, so
                // FindAttributeID keeps matching after a rename.
                if (galrarix.Library.Security.AzureAdUserValidate(_syncAzureAdGraphClient, userName, password, out updatedAttributeID, out messageHint) == true)
                {
                    if (!updatedAttributeID.Equals(System.Guid.Empty) && !updatedAttributeID.Equals(xitem.attributeID))
                    {
                        xitem.attributeID = updatedAttributeID;
                        Update(xitem);
                    }
                    blValidated = true;
                }
                else
                {
                    // Same single retry on "server is unavailable" as the LDAP check; the
                    // attribute ID update is repeated if the retry succeeds.
                    if (messageHint.ToLower().Contains("server is unavailable") == true)
                    {
                        if (galrarix.Library.Security.AzureAdUserValidate(_syncAzureAdGraphClient, userName, password, out updatedAttributeID, out messageHint) == true)
                        {
                            blValidated = true;

                            if (!updatedAttributeID.Equals(System.Guid.Empty) && !updatedAttributeID.Equals(xitem.attributeID))
                            {
                                xitem.attributeID = updatedAttributeID;
                                Update(xitem);
                            }
                        }
                        else
                        {
                            if (messageHint.ToLower().Contains("server is unavailable") == true)
                            {
                                serverError = true;
                            }
                        }
                    }
                }
            }
            catch
            {
                // e.g. Service principal null
            }

            // Disabled accounts fail even after directory success, and caching follows the same
            // 30- and 60-second rule as the LDAP check.
            if (blValidated == true)
            {
                if (xitem.disabled == true)
                {
                    blValidated = false;
                }
                else
                {
                    cachedUserFound = true; // always trust sync user creds over cached local user creds
                    blValidated = true;
                }
            }

            if (serverError == true)
            {
                cacheSetRequired = false;
            }
            else
            {
                if (true)
                {
                    double expirySeconds = 30;
                    if ( blValidated )
                    {
                        expirySeconds = 60;
                    }
                    galrarix.Library.Cache.TimedCacheSet(keyName, cacheKey, blValidated, expirySeconds);
                }
            }

            return blValidated;
        }

        /// <remarks/>
        public static Boolean UserHashCheck(string userHash)
        {
            // Checks only the shape: at least 10 characters, a "UH=" prefix and no backslash.
            // Nothing is decoded or matched against stored users.
            if (userHash.Length < 10 || userHash.StartsWith("UH=") == false)
            {
                return false;
            }

            if (userHash.Contains("\\") == true)
            {
                return false;
            }

            return true;
        }

        /// <remarks/>
        private static string UserTokenDefaultKey()
        {
            // The key string used by every overload that takes no key, and the first key
            // UserTokenDeparse tries.
            return "<user-token-key>";
        }

        /// <remarks/>
        public static String UserTokenCreate(galrarix.Types.User.Details userDetails, int expiresAfterMinutes)
        {
            // "???" is the failure value for all overloads. It has fewer than 10 characters and no
            // "UT=" prefix, so UserTokenCheck and UserTokenDeparse both reject it.
            if (userDetails == null)
            {
                return "???";
            }
            // This overload puts the password stored in the details into the token; the next one
            // takes an explicit password instead.
            return UserTokenCreate(UserTokenDefaultKey(), userDetails.userCode, userDetails.description, userDetails.password, expiresAfterMinutes);
        }
        
        /// <remarks/>
        public static String UserTokenCreate(galrarix.Types.User.Details userDetails, string password, int expiresAfterMinutes)
        {
            if (userDetails == null)
            {
                return "???";
            }
            return UserTokenCreate(UserTokenDefaultKey(), userDetails.userCode, userDetails.description, password, expiresAfterMinutes);
        }

        /// <remarks/>
        public static String UserTokenCreate(galrarix.Server.UserSession.Item userSessionItem, int expiresAfterMinutes)
        {
            if (userSessionItem == null || userSessionItem.user == null)
            {
                return "???";
            }
            // Uses the session user's stored password; the next overload takes a password from the
            // caller.
            return UserTokenCreate(UserTokenDefaultKey(), userSessionItem, userSessionItem.user.password, expiresAfterMinutes);
        }

        /// <remarks/>
        public static String UserTokenCreate(galrarix.Server.UserSession.Item userSessionItem, string password, int expiresAfterMinutes)
        {
            return UserTokenCreate(UserTokenDefaultKey(), userSessionItem, password, expiresAfterMinutes);
        }

        /// <remarks/>
        public static String UserTokenCreate(string key, galrarix.Server.UserSession.Item userSessionItem, string password, int expiresAfterMinutes)
        {
            if ( userSessionItem == null || userSessionItem.user == null )
            {
                return "???";
            }
            return UserTokenCreate(key, userSessionItem.user.code, userSessionItem.user.description, password, expiresAfterMinutes);
        }
        
        /// <remarks/>
        public static String UserTokenCreate(string userCode, string userDesc, string password, int expiresAfterMinutes)
        {
            return UserTokenCreate(UserTokenDefaultKey(), userCode, userDesc, password, expiresAfterMinutes);
        }

        /// <remarks/>
        public static String UserTokenCreate(string key, string userCode, string userDesc, string password, int expiresAfterMinutes)
        {
            // A null or empty user code yields "???" instead of a token.
            if (userCode == null || userCode.Length == 0)
            {
                return "???";
            }

            // When IsWindowsUserGroupMeta holds for the pair, the description replaces the code as
            // the identity stored in the token.
            if ( IsWindowsUserGroupMeta( userCode, userDesc ))
            {
                userCode = userDesc;
            }

            // Expiry is local now plus the minutes, converted to UTC and written to the second,
            // the format that UserTokenDeparse compares against UTC now.
            DateTime utc = DateTime.Now;
            utc = utc.AddMinutes(expiresAfterMinutes);
            DateTime datUTC = utc.ToUniversalTime();

            string xxxxxTokenRaw;
            // The plaintext has four lines: code, password, lifetime in minutes, expiry. For "jo",
            // password "pw" and 30 minutes it reads "jo\npw\n30\n" plus the expiry. Codes
            // containing a backslash store "!!!" instead of a password, because parsing replaces
            // it with null anyway.
            xxxxxTokenRaw = userCode + "\n";
            if (userCode.Contains("\\") == true)
            {
                xxxxxTokenRaw += "!!!\n" + expiresAfterMinutes.ToString() + "\n" + string.Format("{0:yyyy-MM-dd HH:mm:ss}", datUTC);
            }
            else
            {
                xxxxxTokenRaw += password + "\n" + expiresAfterMinutes.ToString() + "\n" + string.Format("{0:yyyy-MM-dd HH:mm:ss}", datUTC);
            }
            // The ciphertext is prefixed with "UT=". No fifth two-factor line is written, so
            // parsing leaves twoFactorAuth empty for these tokens.
            return "UT=" + Data.EncryptTripleDES( key, xxxxxTokenRaw );
        }

        /// <remarks/>
        public static String UserTokenCreateLongerLived(string userCode, string userDesc, string password, int hours, string languageCode)
        {
            return UserTokenCreateLongerLived(UserTokenDefaultKey(), userCode, userDesc, password, hours, languageCode);
        }

        /// <remarks/>
        public static String UserTokenCreateLongerLived(string key, string userCode, string userDesc, string password, int hours, string languageCode)
        {
            if (userCode == null || userCode.Length == 0)
            {
                return "???";
            }

            if (IsWindowsUserGroupMeta(userCode, userDesc))
            {
                userCode = userDesc;
            }

            DateTime utc = DateTime.Now;
            // The lifetime is given in hours, but the minutes field stores hours times 60, e.g. 8
            // gives 480.
            utc = utc.AddHours(hours);
            DateTime datUTC = utc.ToUniversalTime();

            string xxxxxTokenRaw;
            xxxxxTokenRaw = userCode + "\n";
            if (userCode.Contains("\\") == true)
            {
                // The expiry is cut to the whole hour with ":00:00" appended, so the token can end
                // up to 59 minutes 59 seconds earlier than now plus hours; now plus 8 hours at
                // 14:37 becomes 14:00:00.
                xxxxxTokenRaw += "!!!\n" + ((hours * 60).ToString()) + "\n" + string.Format("{0:yyyy-MM-dd HH}", datUTC) + ":00:00";
            }
            else
            {
                xxxxxTokenRaw += password + "\n" + ((hours * 60).ToString()) + "\n" + string.Format("{0:yyyy-MM-dd HH}", datUTC) + ":00:00";
            }
            string res = "UT=" + Data.EncryptTripleDES(key, xxxxxTokenRaw);

            // The language is appended after the ciphertext as "&userLanguage=" plus the code;
            // UserTokenDeparse strips it before decrypting.
            if (!string.IsNullOrEmpty(languageCode))
            {
                res = res + "&userLanguage=" + languageCode;
            }

            return res;
        }

        /// <remarks/>
        public static Boolean UserTokenCheck(string userToken)
        {
            // Shape check only: not null, at least 10 characters, a "UT=" prefix and no backslash.
            // Neither expiry nor decryption is checked, which is why it is cheap enough for the
            // two-factor and detail lookups.
            if (userToken == null)
            {
                return false;
            }

            if ( userToken.Length < 10 || userToken.StartsWith("UT=") == false)
            {
                return false;
            }

            if (userToken.Contains("\\"))
            {
                return false;
            }

            return true;
        }

        /// <remarks/>
        public static Boolean UserTokenDeparse(string userToken, out string userCode, out string password, out string twoFactorAuth, out bool timedOut)
        {
            // All outputs start empty, so every false return leaves empty strings and timedOut
            // false unless expiry was reached.
            userCode = "";
            password = "";
            twoFactorAuth = "";
            timedOut = false;
            string userLanguage = "";

            if ( userToken.StartsWith( "UT=") == false || userToken.Length < 10 )
            {
                return false;
            }

            try
            {
                // Parsing tries the default key first. A token that decrypted but expired stops
                // here; any other failure is retried with the second key literal, so tokens made
                // with it still parse.
                if (UserTokenDeparse(userToken, UserTokenDefaultKey(), out userCode, out password, out twoFactorAuth, out timedOut, out userLanguage) == false)
                {
                    if (timedOut == true)
                    {
                        return false;
                    }

                    if (UserTokenDeparse(userToken, "<user-token-legacy-key>", out userCode, out password, out twoFactorAuth, out timedOut, out userLanguage) == false)
                    {
                        return false;
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <remarks/>
        public static Boolean UserTokenDeparse(string userToken, string key, out string userCode, out string password, out string twoFactorAuth, out bool timedOut)
        {
            // Wrapper that drops the language output of the full overload.
            timedOut = false;
            string userLanguage;

            return UserTokenDeparse(userToken, key, out userCode, out password, out twoFactorAuth, out timedOut, out userLanguage);
        }

        /// <remarks/>
        public static Boolean UserTokenDeparse(string userToken, string key, out string userCode, out string password, out string twoFactorAuth, out bool timedOut, out string userLanguage)
        {
            userCode = "";
            password = "";
            userLanguage = "";
            twoFactorAuth = "";
            timedOut = false;

            if ( userToken.Length < 10 || userToken.StartsWith("UT=") == false)
            {
                return false;
            }

            string xxxxxTokenRaw;
            string[] toks;

            DateTime datExpires;
            string blockFound = "";
            try
            {
                // Drops the "UT=" prefix with the zero-based MidZ, leaving the ciphertext and any
                // appended language.
                xxxxxTokenRaw = Strings.MidZ(userToken, "UT=".Length, 1000);

                // The language value is read from a copy ending in "&", so FindBlock always finds
                // a terminator. The ciphertext is then cut at "&userLanguage=" so only encrypted
                // text is decrypted.
                if (xxxxxTokenRaw.Contains("&userLanguage="))
                {
                    string temp = xxxxxTokenRaw + "&";
                    Strings.FindBlock(true, "userLanguage=", "&", ref temp, out blockFound, out userLanguage);
                    xxxxxTokenRaw = Strings.MidZ( xxxxxTokenRaw, 0 , xxxxxTokenRaw.IndexOf("&userLanguage=") );
                }

                // "UT=" = 3

                toks = Data.DecryptTripleDES(key, xxxxxTokenRaw).Split('\n');

                // Fields 0 to 3 are required. A wrong key or a short plaintext throws, and the
                // catch turns that into false with timedOut still false, which lets the caller try
                // the other key.
                userCode = toks[0];
                password = toks[1];
                // Windows integration tokens come back with a null password.
                // _ValidateUserTwoFactor's Excel route checks for exactly that.
                if (userCode.Contains("\\"))
                {
                    password = null; // trust windows integration tokens
                }
                int minutes = Data.ValInt(toks[2]);
                datExpires = Data.ValDateTime(toks[3], false);

                DateTime utc = DateTime.Now;
                utc = utc.ToUniversalTime();

                // CompareTo returns 1 only when UTC now is later than the stored expiry, so a
                // token is still accepted in the exact expiry second. timedOut true tells the
                // two-key overload not to retry.
                if (utc.CompareTo(datExpires) == 1)
                {
                    timedOut = true;
                    return false;
                }

                // An optional fifth line carries a two-factor value; tokens built in this file
                // have only four lines.
                if ( toks.Length >= 5)
                {
                    // added v2.0.8.7 for two factor auth
                    twoFactorAuth = toks[4];
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the details of a matching user by unique ID
        /// </summary>
        /// <param name="userID">User ID</param>
        /// <param name="xitem">The matching item or null if not found</param>
        /// <returns>True if found otherwise false</returns>
        /// <pad>
        /// <remarks>
        /// The Client context does not contain any of the permissions or security settings.
        /// Server context includes product setting and groups permissions merged as well.
        /// </remarks>
        /// </pad>
        public bool GetFullDetails(Guid userID, out Item xitem)
        {
            return _GetFullDetails("", userID, out xitem);
        }

        /// <summary>
        /// Gets the details of a matching user by unique ID
        /// </summary>
        /// <param name="userID">User ID</param>
        /// <param name="siteSetupMode">Do not merge permissions from groups if true</param>
        /// <param name="xitem">The matching item or null if not found</param>
        /// <returns>True if found otherwise false</returns>
        /// <pad>
        /// <remarks>
        /// The Client context does not contain any of the permissions or security settings.
        /// Server context includes product setting and groups permissions merged as well.
        /// </remarks>
        /// </pad>
        public bool GetFullDetails(Guid userID, Boolean siteSetupMode, out Item xitem)
        {
            // siteSetupMode true skips only the group permission merges; the system-wide switches
            // and sync mapping still apply.
            return _GetFullDetails("", userID, siteSetupMode, out xitem);
        }
        /// <summary>
        /// Gets the details of a matching user by user account login
        /// </summary>
        /// <param name="code">User account login</param>
        /// <param name="xitem">The matching item or null if not found</param>
        /// <returns>True if found otherwise false</returns>
        /// <pad>
        /// <remarks>
        /// The Client context does not contain any of the permissions or security settings.
        /// Server context includes product setting and groups permissions merged as well.
        /// </remarks>
        /// </pad>
        public bool GetFullDetails(String code, out Item xitem)
        {
            // Lookup by code passes Guid.Empty, while lookup by ID passes an empty code;
            // _DatabaseFind receives both.
            return _GetFullDetails(code, Guid.Empty, out xitem);
        }

        /// <remarks/>
        private bool _GetFullDetails(String code, Guid userID, out Item xitem)
        {
            return _GetFullDetails(code, userID, false, out xitem);
        }

        /// <remarks/>
        private bool _GetFullDetails(String code, Guid userID, Boolean siteSetupMode, out Item xitem)
        {
            // xitem stays null on every false return.
            xitem = null;
            try
            {
                Item matchedItem = new Item();

                // A "UT=" code is replaced by the user code inside the token. If decoding fails,
                // the token string itself is used as the code for the lookup.
                if (UserTokenCheck(code))
                {
                    string userCode;
                    string password;
                    string twoFactorAuth;
                    bool timedOut;

                    if (UserTokenDeparse(code, out userCode, out password, out twoFactorAuth, out timedOut))
                    {
                        code = userCode;
                    }
                }
                else if (UserHashCheck(code) == true)
                {
                    // A "UH=" code is resolved through ValidateUser with an empty password.
                    // matchedItem is overwritten by _DatabaseFind just below, so only the resolved
                    // code carries forward.
                    if (ValidateUser(code, "", out matchedItem) == true)
                    {
                        code = matchedItem.code;
                    }
                }

                if (_DatabaseFind(code, userID, out matchedItem) == false)
                {
                    return false;
                }

                UserGroup.List groupList = new UserGroup.List(_core);
                galrarix.Server.UserGroup.Item groupItem;

                // With no group set, the current default group is looked up now and its ID stored
                // on the item. A group ID that no longer matches also falls back to the default. A
                // missing default is only logged.
                if (matchedItem.groupID == System.Guid.Empty)
                {
                    // find id now, server side as default could change out !!!
                    if (groupList.GetFullDetails(true, out groupItem) == false)
                    {
                        galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "no default group found!!");
                    }
                    else
                    {
                        matchedItem.groupID = groupItem.ID;
                    }
                }
                else
                {
                    if (groupList.GetFullDetails(matchedItem.groupID, out groupItem) == false)
                    {
                        if (groupList.GetFullDetails(true, out groupItem) == false)
                        {
                            galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "no default group found!!");
                        }
                        else
                        {
                            matchedItem.groupID = groupItem.ID;
                        }
                    }
                }
                matchedItem.group = groupItem;

                // The user's own settings are loaded by user ID, the group's settings come from
                // the group item, and a new runtime list is attached before MergeUserGroupLevels.
                // Everything below edits runtime items, and the sync mapping also edits the user
                // and group lists.
                matchedItem.productSettings = new ProductSettings.Details();

                matchedItem.productSettings.user = new galrarix.Server.ProductSettings.List(_core);
                matchedItem.productSettings.user.Load(matchedItem.ID, galrarix.Server.ProductSettings.Category.User);

                matchedItem.productSettings.group = groupItem.productSettings;

                matchedItem.productSettings.runtime = new ProductSettings.List(_core);

                matchedItem.productSettings.MergeUserGroupLevels();

                // introduced 2.0.8.9

                try
                {
                    Schema.Product.Item productSystem;
                    bool allowServerSide = true;
                    bool allowServerSideCommandLine = true;
                    bool allowServerSideSQL = true;
                    bool allowSellarenlisedQuery = true;
                    bool allowObjectAccess = true;

                    // System-wide switches default to allowed when the System product or a
                    // property is missing. Each one is written to every runtime setting at
                    // permission indexes 26 to 30, over whatever the level merge produced.
                    if (_core.product.FindCode("System", out productSystem) == true)
                    {
                        allowServerSide = Data.IsYes(productSystem.properties.globalRuntimeSettings.property.FindValue("AllowSchedulerServerSide", true));
                        allowServerSideCommandLine = Data.IsYes(productSystem.properties.globalRuntimeSettings.property.FindValue("AllowSchedulerServerSideCommandLine", true));
                        allowServerSideSQL = Data.IsYes(productSystem.properties.globalRuntimeSettings.property.FindValue("AllowSchedulerServerSideSQL", true));
                        allowSellarenlisedQuery = Data.IsYes(productSystem.properties.globalRuntimeSettings.property.FindValue("AllowSellarenlisedQuery", true));
                        allowObjectAccess = Data.IsYes(productSystem.properties.globalRuntimeSettings.property.FindValue("AllowObjectAccessServerSide", true));
                    }

                    foreach (ProductSettings.Item settingItem in matchedItem.productSettings.runtime.items)
                    {
                        settingItem.AppPermissions(26, allowServerSide);
                        settingItem.AppPermissions(27, allowSellarenlisedQuery);
                        settingItem.AppPermissions(28, allowServerSideCommandLine);
                        settingItem.AppPermissions(29, allowServerSideSQL);
                        settingItem.AppPermissions(30, allowObjectAccess);

                        // do the authentication indirection
                        if (settingItem.password != null && settingItem.password.Length > 0 && settingItem.password.StartsWith("AuthRef:"))
                        {
                            try
                            {
                                string refName = Strings.ReplaceFirst(settingItem.password, "AuthRef:", "");
                                if (refName.Length > 0)
                                {
                                    AuthenticationTypes at = new AuthenticationTypes();
                                    string authConfig = _core.server.settings.Find(at.SystemKey(refName), "").ToString();
                                    if (authConfig.Length > 0)
                                    {
                                        at = at.SerializeReadString(authConfig);
                                        if (at.HasExpired() == false)
                                        {
                                            if (settingItem.userName.Trim().Length == 0)
                                            {
                                                settingItem.userName = at.userName;
                                            }
                                            settingItem.password = at.userPwd;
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
                catch
                {
                }

                // Group merges run after the system switches, so a group can still clear index 26.
                // Repeated calls with the same index give the same result, because each branch
                // either clears values or copies the group's value.
                if (groupItem != null && siteSetupMode == false)
                {
                    _MergeGroupPermissions((int)galrarix.Types.Product.PermissionsCat.Solutions, matchedItem, groupItem);
                    _MergeGroupPermissions((int)galrarix.Types.Product.PermissionsCat.QueryBuilder, matchedItem, groupItem);
                    _MergeGroupPermissions((int)galrarix.Types.Product.PermissionsCat.Solutions, matchedItem, groupItem);
                    _MergeGroupPermissions((int)galrarix.Types.Product.PermissionsCat.Solutions, matchedItem, groupItem);
                    _MergeGroupPermissions((int)galrarix.Types.Product.PermissionsCat.Solutions, matchedItem, groupItem);
                    _MergeGroupPermissions((int)galrarix.Types.Product.PermissionsCat.QueryBuilder, matchedItem, groupItem);

                    _MergeGroupPermissions(22, matchedItem, groupItem); // do not merge comments
                    _MergeGroupPermissions(23, matchedItem, groupItem); // do not merge import export cat
                    _MergeGroupPermissions(25, matchedItem, groupItem); // do not merge task\thread engine
                    _MergeGroupPermissions(26, matchedItem, groupItem); // do not merge DataEngineServer (merge elsewhere)
                    _MergeGroupPermissions(31, matchedItem, groupItem); // do not merge downloadManager
                    _MergeGroupPermissions(32, matchedItem, groupItem); // do not merge ApplicationKTL
                    _MergeGroupPermissions(33, matchedItem, groupItem); // do not merge serverManagement
                    _MergeGroupPermissions(34, matchedItem, groupItem); // do not merge datasetSecurity
                    _MergeGroupPermissions(35, matchedItem, groupItem); // do not merge DataEngineSellarenlisedQuery
                    _MergeGroupPermissions(36, matchedItem, groupItem); // do not merge AutomationTask
                    _MergeGroupPermissions(37, matchedItem, groupItem); // do not merge MarkerAccessCat
                    _MergeGroupPermissions(38, matchedItem, groupItem); // do not merge MarkerAccessDef
                    _MergeGroupPermissions(41, matchedItem, groupItem); // do not merge AutomationTaskBackup
                    _MergeGroupPermissions(42, matchedItem, groupItem); // do not merge AutomationTaskVersions

                    _MergeGroupPermissions(92, matchedItem, groupItem);
                    _MergeGroupPermissions(93, matchedItem, groupItem);
                    _MergeGroupPermissions(94, matchedItem, groupItem);
                }

                // For sync users of the configured sync product, the user name on every matching
                // setting, at runtime, user and group level, is set to the account code.
                if (_syncUserMapping)
                {
                    if (matchedItem.isSyncUser && _syncUserProductItem != null)
                    {
                        foreach (galrarix.Server.ProductSettings.Item settingItem in matchedItem.productSettings.runtime.items)
                        {
                            if (_syncUserProductItem.ID.Equals(settingItem.productID))
                            {
                                settingItem.userName = matchedItem.code;
                            }
                        }
                        foreach (galrarix.Server.ProductSettings.Item settingItem in matchedItem.productSettings.user.items)
                        {
                            if (_syncUserProductItem.ID.Equals(settingItem.productID))
                            {
                                settingItem.userName = matchedItem.code;
                            }
                        }
                        foreach (galrarix.Server.ProductSettings.Item settingItem in matchedItem.productSettings.group.items)
                        {
                            if (_syncUserProductItem.ID.Equals(settingItem.productID))
                            {
                                settingItem.userName = matchedItem.code;
                            }
                        }
                    }
                }

                xitem = matchedItem;

                return true;
            }
            catch (Exception error)
            {
                // Any exception is logged with the type and method name and returns false, with
                // xitem still null.
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, error.Message);
                return false;
            }
        }

        /// <summary>
        /// Delete User Item by ID
        /// </summary>
        /// <param name="userID">User ID</param>
        /// <param name="deleteNotPossible">True if not possile for other reasons e.g. in built admin required</param>
        /// <returns>True if deleted otherwise false</returns>
        public bool Delete(Guid userID, out Boolean deleteNotPossible)
        {
            deleteNotPossible = false;

            // The shared list on _core is checked after LoadIfUpdated. Only when the ID is missing
            // is a full Load done and the lookup repeated.
            LoadIfUpdated();

            Item xitem;
            if (_core.server.user.FindID(userID, out xitem) == false)
            {
                Load();
                if (_core.server.user.FindID(userID, out xitem) == false)
                {
                    return false;
                }
            }

            // stop deletion of last administrator
            if (xitem.adminRights == true)
            {
                // A freshly loaded list counts every account with admin rights, disabled or not. A
                // count of 1 or less means this is the last one, so deleteNotPossible is set; with
                // two admins the count is 2 and deletion goes ahead.
                List list = new List(_core);
                list.Load();

                int administratorCount = 0;
                for (int i = 0; i < list.items.Count; i++)
                {
                    if (list.items[i].adminRights == true)
                    {
                        administratorCount++;
                    }
                }

                if (administratorCount <= 1)
                {
                    deleteNotPossible = true;
                    return false;
                }
            }

            // A failed Remove returns false without writing a log. A successful one logs
            // UserDeleted with the app, the ID and the account code.
            if (_core.server.user.Remove(xitem) == false)
            {
                return false;
            }

            galrarix.Server.UserLog.Item log = new galrarix.Server.UserLog.Item(galrarix.Server.UserLog.Item.Category.UserDeleted);
            log.appID = App.ID;
            log.userID = xitem.ID;
            log.account = xitem.code;
            log.WriteEntry(_core);

            return true;
        }

        /// <remarks/>
        public bool CloneUser(Guid userID, out Guid userCloneID)
        {
            userCloneID = System.Guid.Empty;

            // Finds the source account the same way Delete does: LoadIfUpdated first, then a full
            // Load and one retry.
            LoadIfUpdated();

            Item userItemOld;
            if (_core.server.user.FindID(userID, out userItemOld) == false)
            {
                Load();
                if (_core.server.user.FindID(userID, out userItemOld) == false)
                {
                    return false;
                }
            }

            Item userItemNew = userItemOld.Clone(true);

            // The lowest free numeric suffix from 2 to 8999 is appended, compared
            // case-insensitively against the shared list: cloning "jo" when "jo2" exists gives
            // "jo3". If every suffix is taken, the code stays unchanged.
            for (int i = 2; i < 9000; i++)
            {
                bool retest = false;
                foreach(var item in _core.server.user.items)
                {
                    if ((userItemNew.code + i.ToString()).Equals(item.code, StringComparison.OrdinalIgnoreCase))
                    {
                        retest = true;
                        break;
                    }
                }
                if (retest == false)
                {
                    userItemNew.code = userItemNew.code + i.ToString();
                    break;
                }
            }

            // The CRC is recomputed after the rename, using the V2 default method, before the
            // clone is added.
            userItemNew.crc = userItemNew.CrcCalculate(Item.CrcVersion.V2, Item.CrcMethod.Default);
            userCloneID = userItemNew.ID;

            _core.server.user.Add(userItemNew);

            // The UserAdded log records the app and the new ID, but no account code.
            UserLog.Item log = new UserLog.Item(UserLog.Item.Category.UserAdded);
            log.appID = App.ID;
            log.userID = userItemNew.ID;
            log.WriteEntry(_core);

            return true;
        }

        /// <remarks/>
        private void _MergeGroupPermissions(galrarix.Types.Product.PermissionsCat index, Item userItem, galrarix.Server.UserGroup.Item userGroup)
        {
            // Enum overload; it casts the category and forwards to the integer version.
            _MergeGroupPermissions((int)index, userItem, userGroup);
        }

        /// <remarks/>
        private void _MergeGroupPermissions(int index, Item userItem, galrarix.Server.UserGroup.Item userGroup)
        {
            try
            {
                // Nothing changes when there is no group or when the runtime settings were never
                // built.
                if (userGroup == null)
                {
                    return;
                }

                if (userItem.productSettings.runtime == null)
                {
                    return;
                }

                // QueryBuilder is cleared on every runtime setting unless the group grants
                // permission 40; the group's own QueryBuilder flag is not consulted.
                if (index == (int)galrarix.Types.Product.PermissionsCat.QueryBuilder)
                {
                    // &DataSettingsEng.* + &DataSettingsEngSellarenlised == only grant ability to edit DataSettingsEng prompts collection after query is built after permission is granted to do so
                    if (userGroup.AppPermissions(40) == false)
                    {
                        foreach (ProductSettings.Item settingItem in userItem.productSettings.runtime.items) // change the runtime only
                        {
                            settingItem.AppPermissions(index, false);
                        }
                    }
                }
                else if (index == 92 || index == 93 || index == 94)
                {
                    // Indexes 92 to 94 are copied from the group as they are, so the group can
                    // grant as well as revoke them on every runtime setting.
                    bool newPermission = userGroup.AppPermissions(index);
                    foreach (ProductSettings.Item settingItem in userItem.productSettings.runtime.items) // change the runtime only
                    {
                        settingItem.AppPermissions(index, newPermission);
                    }
                }
                else
                {
                    // but do  not merge these til later (these map to the same database object so we want DataSettingseng level given precedence
                    // or merging needs to be set to merge only if false - so the above (now less granular blocking is not undone) )

                    if (userGroup.AppPermissions(index) == false)
                    {
                        foreach (ProductSettings.Item settingItem in userItem.productSettings.runtime.items) // change the runtime only
                        {
                            if (settingItem.category != ProductSettings.Category.User)
                            {
                                settingItem.AppPermissions(index, false);
                            }
                        }
                    }
                }
            }
            catch
            {
                // ignore error
            }
        }

        /// <summary>
        /// Find the matching item by attribute ID
        /// </summary>
        /// <param name="ID">The unique ID to match</param>
        /// <param name="xitem">The matching item or null if not found</param>
        /// <pad>
        /// <remarks>
        /// The attribute ID is unqiue and persists even if a user is renamed
        /// Setting this on the server side is optional, but if it has been set
        /// both client and server should keep it consistent thereafter.
        /// </remarks>
        /// </pad>
        /// <returns>True if found otherwise false</returns>
        public bool FindAttributeID(Guid ID, out Item xitem)
        {
            // Linear scan under lockThis that returns the first match. An ID of Guid.Empty matches
            // the first item whose attributeID is Guid.Empty.
            lock (lockThis)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i].attributeID.Equals(ID))
                    {
                        xitem = items[i];
                        return true;
                    }
                }
                xitem = null;
                return false;
            }
        }

        /// <summary>
        /// Find the matching user by unique ID
        /// </summary>
        /// <param name="ID">The unique ID to match</param>
        /// <returns>True if found otherwise false</returns>
        public bool FindID(Guid ID)
        {
            galrarix.Server.User.Item xitem;
            return FindID(ID, out xitem);
        }

        /// <summary>
        /// Find the matching user by unique ID
        /// </summary>
        /// <param name="ID">The unique ID to match</param>
        /// <param name="xitem">The matching item or null if not found</param>
        /// <returns>True if found otherwise false</returns>
        public bool FindID(Guid ID, out Item xitem)
        {
            // Linear scan under lockThis by primary ID that returns the first match; xitem is null
            // when nothing matches.
            lock (lockThis)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i].ID.Equals(ID))
                    {
                        xitem = items[i];
                        return true;
                    }
                }
                xitem = null;
                return false;
            }
        }

        /// <summary>
        /// Search for a matching code (case insensitive)
        /// </summary>
        /// <param name="code">The code to match</param>
        /// <returns>True if found otherwise false</returns>
        public bool FindCodeExists(string code)
        {
            Item xitem;
            return FindCode(code, out xitem);
        }

        /// <summary>
        /// Search for a matching code (case insensitive)
        /// </summary>
        /// <param name="code">The code to match</param>
        /// <param name="xitem">The matching item or null if not found</param>
        /// <returns>True if found otherwise false</returns>
        /// <pad>
        /// <remarks>
        /// The account name can be changed even after creation so 
        /// it is recommended to use the attributeID field is persistence is 
        /// required for third part import.
        /// </remarks>
        /// </pad>
        public bool FindCode(string code, out Item xitem)
        {
            lock (lockThis)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    // Uses a current-culture, case-insensitive compare, unlike the ordinal
                    // compares in CloneUser and CreateUniqueCode.
                    if (items[i].code.Equals(code, StringComparison.CurrentCultureIgnoreCase))
                    {
                        xitem = items[i];
                        return true;
                    }
                }
                xitem = null;
                return false;
            }
        }

        /// <remarks/>
        public Item FindAdminAny()
        {
            try
            {
                // Three passes over enabled administrators, in order of preference: Microsoft
                // accounts first, then Azure AD users, then any. The first hit in the earliest
                // pass wins.
                lock (lockThis)
                {
                    // prefer an existing microsoft account administrator
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (items[i].adminRights && items[i].disabled == false)
                        {
                            if (items[i].isMsAccount)
                            {
                                return items[i];
                            }
                        }
                    }

                    // prefer an existing Azure AD administrator
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (items[i].adminRights && items[i].disabled == false)
                        {
                            if (items[i].isAzureAdUser)
                            {
                                return items[i];
                            }
                        }
                    }

                    // any other administrator
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (items[i].adminRights && items[i].disabled == false)
                        {
                            return items[i];
                        }
                    }
                }
            }
            catch
            {
                // If anything throws, a fallback pass without the lock returns the first enabled
                // administrator.
                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i].adminRights && items[i].disabled == false)
                    {
                        return items[i];
                    }
                }
            }
            // Null means no enabled administrator exists.
            return null;
        }

        /// <summary>
        /// Generate a unique code 
        /// </summary>
        /// <returns>A unique code</returns>
        /// <pad>
        /// <remarks>
        /// Use <c>galrarix.Library.Compute.createUniqueCode</c> prefered
        /// </remarks>
        /// </pad>
        public string CreateUniqueCode()
        {
            lock (lockThis)
            {
                string newCode = "";
                for (int i = 1; i < 9000; i++)
                {
                    // Codes are tried in order from "U0001" to "U8999" and the first unused one is
                    // returned; with "U0001" and "U0002" taken, the result is "U0003". Once all
                    // are taken, a new GUID string is used.
                    newCode = "U" + string.Format("{0:0000}", i);

                    bool codeExists = false;
                    for (int j = 0; j < items.Count; j++)
                    {
                        if (items[j].code.Equals(newCode, StringComparison.OrdinalIgnoreCase))
                        {
                            codeExists = true;
                            break;
                        }
                    }

                    if (codeExists == false)
                    {
                        return newCode;
                    }
                }
                newCode = System.Guid.NewGuid().ToString();
                return newCode;
            }
        }

        /// <summary>
        /// Add default local items
        /// </summary>
        public void CreateDefaults()
        {
            try
            {
                galrarix.Server.User.Item xitem;

                // The admin account is always added, with no existence check, unlike the others;
                // it joins the "admin" group when that exists.
                xitem = new Item("admin", "Administrator", true);

                UserGroup.List groupList = new UserGroup.List(_core);
                groupList.Load();

                galrarix.Server.UserGroup.Item groupItem;
                if (groupList.FindCode("admin", out groupItem))
                {
                    xitem.groupID = groupItem.ID;
                }
                Add(xitem);

                // A missing guest or default group leaves Guid.Empty, which _GetFullDetails later
                // resolves to the default group.
                Guid guestGroupID = System.Guid.Empty;
                if (groupList.FindCode("guest", out groupItem))
                {
                    guestGroupID = groupItem.ID;
                }

                Guid userGroupID = System.Guid.Empty;
                if (groupList.FindCode("default", out groupItem))
                {
                    userGroupID = groupItem.ID;
                }

                // GetFullDetails serves as the existence check, so an account whose details fail
                // to load for any reason is added again.
                if ( GetFullDetails( "guest", out xitem ) == false )
                {
                    xitem = new Item("guest", "Guest User", false);
                    xitem.groupID = guestGroupID;
                    Add(xitem);
                }

                if (GetFullDetails("user1", out xitem) == false)
                {
                    xitem = new Item("user1", "User 1", false);
                    xitem.groupID = userGroupID;
                    Add(xitem);
                }

                if (GetFullDetails("user2", out xitem) == false)
                {
                    xitem = new Item("user2", "User 2", false);
                    xitem.groupID = userGroupID;
                    Add(xitem);
                }

                if (GetFullDetails("user3", out xitem) == false)
                {
                    xitem = new Item("user3", "User 3", false);
                    xitem.groupID = userGroupID;
                    Add(xitem);
                }
            }
            catch (Exception error)
            {
                // An exception is logged and stops seeding; accounts added before it remain in the
                // list.
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, error.Message);
            }
        }
    }
}
