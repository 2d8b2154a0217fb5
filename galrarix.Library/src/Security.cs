/*
 * Provides authentication and identity helpers. It sets the process-wide TLS protocol mask, gets
 * Azure AD tokens through MSAL and calls Microsoft Graph with HttpClient, validates and lists LDAP
 * users, checks Windows credentials, impersonates Windows users, and reads machine identity such
 * as MachineGuid, MAC and IP address. Azure work runs through AzureAdClientSetNulls, then
 * AzureAdAccessTokenGet, then AzureAdHttpContentWithTokenGet or Post. Validation results, tokens,
 * user lists and group lists are each held in static fields for 30, 60, 30 and 180 seconds, keyed
 * on the joined request inputs. LDAP work branches on LdapHasCertPath between certificate
 * connections and DirectoryEntry searches. Impersonation state lives in an instance field or a
 * static field, so each impersonate call must be paired with its matching undo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Principal;
using System.ComponentModel;
using System.Net;

using System.Net.Http;
using System.Net.Http.Headers;

using System.Net.NetworkInformation;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices.Protocols;


using Microsoft.Identity.Client;


namespace galrarix.Library
{
    /// <summary>
    /// General Security Classes
    /// </summary>
    public class Security
    {        
        /// <summary>
        /// Set on the first call of ProtocolTypeSet, so the registry lookup and assignment run at
        /// most once per process.
        /// </summary>
        static bool _securityProtocolDone = false;
        /// <summary>
        /// Sets ServicePointManager.SecurityProtocol, which applies to connections made through
        /// ServicePointManager for the whole process. It first enables all five protocol flags. If
        /// the local-machine registry value SecurityProtocolType exists, it then replaces that mask
        /// with the one the value names. An unrecognised value keeps the all-flags mask, and any
        /// exception from the registry read or the later assignments is swallowed.
        /// </summary>
        public static void ProtocolTypeSet()
        {
            if (!_securityProtocolDone)
            {

                // The flag is set before the work runs, so a second call returns at once even if
                // this call failed partway.
                _securityProtocolDone = true;

                // This default stays in force when the registry value is missing or names no known
                // mask.
                ServicePointManager.SecurityProtocol = ((SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13));

                try
                {
                    object protocolSetting;

                    // RegFind reports whether the value exists. When it returns false the mask set
                    // above is kept.
                    if (WinRegistry.RegFind(WinRegistry.RegCatetory.LocalMachine, @"Software\JalraNex", "SecurityProtocolType", out protocolSetting, ""))
                    {
                        // Spaces are removed and the text is lower-cased, so 'Tls12, Tls13'
                        // matches the 'tls12,tls13' branch. Lists must be written in ascending
                        // order: 'tls13,tls12' matches no branch and keeps the all-flags mask.
                        string sSetting = Data.Format(protocolSetting).Replace(" ", "").ToLower();

                        if (sSetting.Equals("all"))
                        {
                            ServicePointManager.SecurityProtocol = ((SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13));
                        }
                        else if (sSetting.Equals("default"))
                        {
                            // SystemDefault leaves the protocol choice to the operating system
                            // instead of a fixed list.
                            ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;
                        }
                        else if (sSetting.Equals("tls11,tls12"))
                        {
                            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                        }
                        else if (sSetting.Equals("tls11,tls12,tls13"))
                        {
                            ServicePointManager.SecurityProtocol = ((SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13));
                        }
                        else if (sSetting.Equals("tls12,tls13"))
                        {
                            ServicePointManager.SecurityProtocol = ((SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13));
                        }

                        else if (sSetting.Equals("ssl3", StringComparison.OrdinalIgnoreCase))
                        {
                            // A single name selects exactly one protocol, so a server that offers
                            // only other versions will fail the handshake.
                            ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3;
                        }
                        else if (sSetting.Equals("tls", StringComparison.OrdinalIgnoreCase))
                        {
                            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls;
                        }
                        else if (sSetting.Equals("tls11", StringComparison.OrdinalIgnoreCase))
                        {
                            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11;
                        }
                        else if (sSetting.Equals("tls12", StringComparison.OrdinalIgnoreCase))
                        {
                            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                        }
                        else if (sSetting.Equals("tls13", StringComparison.OrdinalIgnoreCase))
                        {
                            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls13;
                        }
                    }

                }
                catch
                {
                }
            }
        }

        #region Azure AD Graph Client
        public static IPublicClientApplication AzureAdClientAppPublicGet(SecurityAzureGraphClient graphClient)
        {
            string authorityUri = graphClient.authorityUri;
            if (authorityUri == null || authorityUri.Trim().Length == 0)
            {
                authorityUri = "https://login.microsoftonline.com/{tenantId}/oauth2/v2.0/authorize";
            }
            // The replacement also runs on a caller-supplied authority, so a custom URI may carry
            // the {tenantId} placeholder too.
            authorityUri = authorityUri.Replace("{tenantId}", graphClient.tenantId.Trim());


            string redirectUri = graphClient.redirectUri;
            if (redirectUri == null || redirectUri.Trim().Length == 0)
            {
                redirectUri = "https://login.microsoftonline.com/common/oauth2/nativeclient";
            }


            return PublicClientApplicationBuilder
                .Create(graphClient.clientId)
                .WithTenantId(graphClient.tenantId)
                .WithAuthority(authorityUri, true)
                .WithRedirectUri(redirectUri)
                .Build();
        }
        /// <summary>
        /// Builds an MSAL confidential client that authenticates with graphClient.clientSecret, for
        /// app-only client-credential tokens. The tenant is set only when tenantId is non-empty.
        /// Otherwise the builder keeps MSAL's default authority. tenantId must be non-null because
        /// Length is read directly; the callers in this class ensure that through
        /// AzureAdClientSetNulls.
        /// </summary>
        public static IConfidentialClientApplication AzureAdClientAppConfidentialGet(SecurityAzureGraphClient graphClient)
        {
            string redirectUri = graphClient.redirectUri;
            if (redirectUri == null || redirectUri.Trim().Length == 0)
            {
                redirectUri = "https://login.microsoftonline.com/common/oauth2/nativeclient";
            }

            if (graphClient.tenantId.Length > 0)
            {
                return ConfidentialClientApplicationBuilder
                    .Create(graphClient.clientId)
                    .WithClientSecret(graphClient.clientSecret)
                    .WithTenantId(graphClient.tenantId)
                    .WithRedirectUri(redirectUri)
                    .Build();
            }

            return ConfidentialClientApplicationBuilder
                 .Create(graphClient.clientId)
                 .WithClientSecret(graphClient.clientSecret)
                 .WithRedirectUri(redirectUri)
                 .Build();

        }

        /// <summary>
        /// A shape test only: the token counts as a JWT when it is non-null, at least 40 characters
        /// long and starts with 'eyJ', the usual start of a base64url-encoded JWT header.
        /// Signature, expiry and structure are not checked. AzureAdUserMemeberOfGroupsGet uses it
        /// to tell a bearer token stored in the password field from a real password.
        /// </summary>
        public static bool IsJwtToken(string token)
        {
            if (token == null || token.Length < 40 || !token.StartsWith("eyJ"))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Replaces null string settings with empty strings, so later code can call Length, Trim
        /// and StartsWith without null checks. clientId and groupIds are left as they are. The
        /// object is changed in place, so the caller sees the empty strings afterwards.
        /// </summary>
        public static void AzureAdClientSetNulls(SecurityAzureGraphClient graphClient)
        {
            if (graphClient.tenantId == null) graphClient.tenantId = "";
            if (graphClient.userName == null) graphClient.userName = "";
            if (graphClient.userPwd == null) graphClient.userPwd = "";
            if (graphClient.clientSecret == null) graphClient.clientSecret = "";
            if (graphClient.scope == null) graphClient.scope = "";
            if (graphClient.redirectUri == null) graphClient.redirectUri = "";
            if (graphClient.authorityUri == null) graphClient.authorityUri = "";
            if (graphClient.options == null) graphClient.options = "";
        }

        /// <summary>
        /// Single-entry memo of the last AzureAdUserValidate attempt: its key string, result, error
        /// text, home account id and expiry. The lock object is created on first use.
        /// </summary>
        static object _azureAdUserValidateLastLock = null;
        static string _azureAdUserValidateLastHash = "";
        static bool _azureAdUserValidateLastResult = false;
        static string _azureAdUserValidateLastErrorMes = "";
        static Guid _azureAdUserValidateLastHomeAccountId = Guid.Empty;
        /// <summary>
        /// Set to 30 seconds after the last attempt that reached Azure. Until then, a repeat of the
        /// same request returns the stored outcome.
        /// </summary>
        static DateTime _azureAdUserValidateLastValidUntil;


        /// <summary>
        /// Overload that drops the home account id.
        /// </summary>
        public static bool AzureAdUserValidate(SecurityAzureGraphClient graphClient, string userName, string userPwd, out string errorMessage)
        {
            Guid homeAccountId;
            return AzureAdUserValidate(graphClient, userName, userPwd, out homeAccountId, out errorMessage);
        }

        /// <summary>
        /// Checks a user's Azure AD credentials by requesting a token through the username/password
        /// flow. It returns true on success and puts the exception text in errorMessage otherwise.
        /// Blank or marker inputs are rejected before any network call and are not memoized. An
        /// identical request within 30 seconds returns the stored outcome, failures included. In
        /// client-secret mode the public client requests the Graph .default scope and reports the
        /// home account id. Otherwise it requests the delegated user.read scope and leaves the id
        /// empty.
        /// </summary>
        public static bool AzureAdUserValidate(SecurityAzureGraphClient graphClient, string userName, string userPwd, out Guid homeAccountId, out string errorMessage) //TraceEventId:3335
        {
            errorMessage = "";

            bool result = false;
            string inputHash = "";
            bool saveResult = false;
            homeAccountId = Guid.Empty;

            try
            {


                // Must run before the checks below, which call Trim and Length on these settings.
                AzureAdClientSetNulls(graphClient);

                // A null userName throws here. The catch turns that into an 'Azure AD Error:'
                // message, and because saveResult is still false nothing is memoized.
                if (userName.Trim().Length == 0)
                {
                    errorMessage = "Azure AD Error: User account is required";
                    return false;
                }

                if (graphClient.clientId.Trim().Length == 0)
                {
                    errorMessage = "Azure AD Error: Client ID is required";
                    return false;
                }

                if (graphClient.tenantId.Trim().Length == 0 && userName.Length == 0)
                {
                    errorMessage = "Azure AD Error: Tenant ID is required";
                    return false;
                }

                // A password that starts with the <_AzureTrusted_/> marker or equals '!!!' is
                // refused like a blank one, so these values are never sent to Azure as passwords.
                if (userPwd.Trim().Length == 0 || userPwd.StartsWith("<_AzureTrusted_/>") || userPwd.Equals("!!!"))
                {
                    errorMessage = "Azure AD Error: Password is required";
                    return false;
                }

                // When IsClientSecretMode reports true, an empty clientSecret is refused before
                // any network call.
                if (graphClient.IsClientSecretMode())
                {
                    if (graphClient.clientSecret.Length == 0)
                    {
                        errorMessage = "Azure AD Error: Client Secret is required";
                        return false;
                    }
                }

                // The memo key is the plain joined text, not a digest: clientId, tenantId,
                // authorityUri, redirectUri, groupIds, options, the stored userName and userPwd,
                // then the userName and userPwd arguments, separated by the two characters '/t'.
                // Both passwords are in the key, so a wrong password never matches a stored
                // success for the right one.
                inputHash = (
                    graphClient.clientId + "/t" + graphClient.tenantId + "/t" + graphClient.authorityUri + "/t" + graphClient.redirectUri + "/t" +
                    graphClient.groupIds + "/t" + graphClient.options + "/t" +
                    graphClient.userName + "/t" + graphClient.userPwd + "/t" +
                    userName + "/t" + userPwd);


                // Created before saveResult is set below, so the finally block always has an
                // object to lock whenever it stores.
                if (_azureAdUserValidateLastLock == null)
                {
                    _azureAdUserValidateLastLock = new object();
                }

                // A cheap check without the lock comes first. The key is compared again under the
                // lock so that a store from another thread in the finally block cannot change the
                // entry between the check and reading the result, message and id.
                if (_azureAdUserValidateLastHash.Length > 0 && _azureAdUserValidateLastHash.Equals(inputHash))
                {
                    // A stored entry is honoured up to and including its expiry instant.
                    // DateTime.Now is local time, the same clock used when the expiry was set.
                    if (DateTime.Now.CompareTo(_azureAdUserValidateLastValidUntil) <= 0)
                    {
                        lock (_azureAdUserValidateLastLock)
                        {
                            if (_azureAdUserValidateLastHash.Equals(inputHash))
                            {
                                errorMessage = _azureAdUserValidateLastErrorMes;
                                homeAccountId = _azureAdUserValidateLastHomeAccountId;
                                return _azureAdUserValidateLastResult;
                            }
                        }
                    }
                }

                // From here on, every outcome, a success or a caught exception, is stored by the
                // finally block. The early returns above never reach the memo.
                saveResult = true;


                if (graphClient.IsClientSecretMode())
                {
                    // The .default scope asks for the permissions already granted to the app
                    // registration instead of naming individual scopes.
                    string[] scopes = new[] { "https://graph.microsoft.com/.default" };

                    AuthenticationResult authResult = null;
                    if (userName == null || userName.Length == 0)
                    {
                        authResult = AzureAdClientAppConfidentialGet(graphClient)
                            .AcquireTokenForClient(scopes)
                            .ExecuteAsync()
                            .Result;
                        result = true;
                        return result;
                    }

                    {

                        // .Result blocks this thread until MSAL finishes. A failure arrives as an
                        // AggregateException, whose message and inner message the catch below
                        // reports.
                        authResult = AzureAdClientAppPublicGet(graphClient)
                            .AcquireTokenByUsernamePassword(scopes, userName, Secure(userPwd))
                            .ExecuteAsync()
                            .Result;

                        try
                        {
                            // Only this path sets homeAccountId. The account's ObjectId goes
                            // through Data.ValGuid, and any exception there leaves Guid.Empty
                            // without failing the validation.
                            homeAccountId = Data.ValGuid(authResult.Account.HomeAccountId.ObjectId);
                        }
                        catch
                        {
                        }

                        result = true;
                    }
                    return result;
                }

                {
                    // The token is only proof that the password worked; it is not returned or
                    // kept.
                    string[] scopes = new[] { "user.read" };

                    AuthenticationResult authResult =
                    AzureAdClientAppPublicGet(graphClient)
                        .AcquireTokenByUsernamePassword(scopes, userName, Secure(userPwd))
                        .ExecuteAsync()
                        .Result;

                    result = true;
                }
                return result;


            }
            catch (Exception ex)
            {
                // With .Result the outer exception is an AggregateException, so the first inner
                // exception's message is appended to carry the MSAL reason.
                errorMessage = "Azure AD Error: " + ex.Message;

                if (ex.InnerException != null && ex.InnerException.Message != null)
                {
                    errorMessage += "\r\n" + ex.InnerException.Message;
                }
                // The match is a case-insensitive substring test, so any message containing
                // 'sending' gets the connectivity hint appended.
                if (errorMessage.ToLower().Contains("sending"))
                {
                    // if "An error occurred while sending the request."
                    errorMessage += "\r\nThe internet connection may be offline or the ports (443) blocked on the firewall as cannot reach Azure AD/Entra ID endpoints";
                }

                result = false;
                return result;
            }
            finally
            {
                // Each attempt that reached Azure is stored with a 30-second window starting now,
                // so repeated bad passwords within it get the stored failure without another call
                // to Azure.
                if (saveResult && inputHash.Length > 0)
                {
                    lock (_azureAdUserValidateLastLock)
                    {
                        _azureAdUserValidateLastHash = inputHash;
                        _azureAdUserValidateLastHomeAccountId = homeAccountId;
                        _azureAdUserValidateLastResult = result;
                        _azureAdUserValidateLastErrorMes = errorMessage;
                        _azureAdUserValidateLastValidUntil = DateTime.Now.AddSeconds(30);
                    }
                }
            }
        }

        /// <summary>
        /// Decodes each dot-separated part of a JWT with Data.DecryptBase64. With a claim name it
        /// returns that claim's value; with no name it joins the decoded parts inside one outer
        /// pair of braces. Claims are found by text search, not JSON parsing: a quoted value is
        /// read up to the next quote, an unquoted one up to the next comma. If no part contains the
        /// claim, the joined text is returned. A payload that fails to decode returns null.
        /// jwtToken must not be null, because Split runs outside the try.
        /// </summary>
        public static string AzureAdAccessTokenJwtDeparse(string jwtToken, string getClaimName) // TraceEventId:4353
        {
            String[] JWT_PARTS = jwtToken.Split('.');

            try
            {
                // process body
                string decoded_body = "";

                // The signature part is also passed to the decoder. A failure on any part other
                // than the payload (index 1) only skips that part.
                for (int i = 0; i < JWT_PARTS.Length; i++)
                {
                    try
                    {
                        string JWT_PART = Data.DecryptBase64(JWT_PARTS[i]);
                        if (getClaimName != null && getClaimName.Length > 0)
                        {
                            // Example: claim 'upn' in payload {"upn":"a@b","x":1} matches the
                            // quoted form and returns a@b. Claim 'x' in {"x":42,"y":1} matches the
                            // unquoted form and returns 42.
                            if (JWT_PART.Contains("\"" + getClaimName + "\":"))
                            {
                                string key, value;
                                if (JWT_PART.Contains("\"" + getClaimName + "\":\""))
                                {
                                    if (Strings.FindBlock("\"" + getClaimName + "\":\"", "\"", ref JWT_PART, out key, out value))
                                    {
                                        return value;
                                    }
                                }
                                else
                                {
                                    if (Strings.FindBlock("\"" + getClaimName + "\":", ",", ref JWT_PART, out key, out value))
                                    {
                                        return value;
                                    }
                                }
                                // The claim text was found but FindBlock returned no block, so an
                                // empty string is returned without searching later parts.
                                return "";
                            }
                        }

                        // Parts are joined with a comma and a line break. Each decoded part keeps
                        // its own braces, so the result is those objects listed inside an outer
                        // pair of braces.
                        if (decoded_body.Length > 0) { decoded_body += ",\r\n"; }
                        decoded_body += JWT_PART;
                    }
                    catch
                    {
                        if (i == 1)
                        {
                            return null;
                        }
                    }
                }

                decoded_body = "{\r\n" + decoded_body + "\r\n}";
                return decoded_body;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Two-slot token cache for the AuthenticationTypes overload of AzureAdAccessTokenGet. Each
        /// slot holds one serialized request, its token and a 60-second expiry, so two
        /// configurations can alternate without evicting each other. Each slot object is also the
        /// lock for its own fields.
        /// </summary>
        public static AuthenticationTypesCache azureAdAccessCache1 = new AuthenticationTypesCache();
        public static AuthenticationTypesCache azureAdAccessCache2 = new AuthenticationTypesCache();

        /// <summary>
        /// Returns a Graph access token for the settings in auth, reusing a slot whose key matches
        /// and has not expired. On a miss it builds a SecurityAzureGraphClient from auth and calls
        /// the graph-client overload. That overload throws on failure before anything is stored, so
        /// failures are never cached. The key is auth's serialized text, so any change in auth gets
        /// a fresh token.
        /// </summary>
        public static string AzureAdAccessTokenGet(AuthenticationTypes auth) // TraceEventId:30046
        {
            string inputHash = auth.SerializeWriteString();

            // A slot stays valid up to and including its expiry instant. The test is repeated
            // under the lock because another thread may be refilling the slot.
            if (azureAdAccessCache1.hash.Equals(inputHash) && azureAdAccessCache1.expiresOn.CompareTo(DateTime.Now) >= 0)
            {
                lock (azureAdAccessCache1)
                {
                    if (azureAdAccessCache1.hash.Equals(inputHash) && azureAdAccessCache1.expiresOn.CompareTo(DateTime.Now) >= 0)
                    {
                        return azureAdAccessCache1.token;
                    }
                }
            }
            if (azureAdAccessCache2.hash.Equals(inputHash) && azureAdAccessCache2.expiresOn.CompareTo(DateTime.Now) >= 0)
            {
                lock (azureAdAccessCache2)
                {
                    if (azureAdAccessCache2.hash.Equals(inputHash) && azureAdAccessCache2.expiresOn.CompareTo(DateTime.Now) >= 0)
                    {
                        return azureAdAccessCache2.token;
                    }
                }
            }

            SecurityAzureGraphClient graphClient =
                new SecurityAzureGraphClient(auth.clientID, auth.tenantID, auth.secret, auth.authorityUri, auth.redirectUri, auth.scope, "", "", auth.userName, auth.userPwd);

            string result = AzureAdAccessTokenGet(graphClient);

            // Slot choice: slot 1 is refilled when it already holds this key or expires sooner
            // than slot 2; otherwise slot 2 is overwritten. Example: slot 1 expires in 10 seconds
            // and slot 2 in 40 seconds, so a new key replaces slot 1, the older entry.
            if (azureAdAccessCache1.hash.Equals(inputHash) || azureAdAccessCache1.expiresOn.CompareTo(azureAdAccessCache2.expiresOn) < 0)
            {
                lock (azureAdAccessCache1)
                {
                    azureAdAccessCache1.hash = inputHash;
                    azureAdAccessCache1.token = result;
                    // The 60-second lifetime is counted from now, not taken from the token's own
                    // expiry.
                    azureAdAccessCache1.expiresOn = DateTime.Now.AddSeconds(60);
                }
            }
            else
            {
                lock (azureAdAccessCache2)
                {
                    azureAdAccessCache2.hash = inputHash;
                    azureAdAccessCache2.token = result;
                    azureAdAccessCache2.expiresOn = DateTime.Now.AddSeconds(60);
                }
            }
            return result;
        }
        /// <summary>
        /// Swaps in the given scope for one token request and then puts the caller's scope back.
        /// The scope only matters on the public-client path; in client-secret mode the .default
        /// Graph scope is used whatever is set.
        /// </summary>
        public static string AzureAdAccessTokenGet(SecurityAzureGraphClient graphClient, string scope)
        {

            string orgScope = graphClient.scope;
            graphClient.scope = scope;
            string uniqueId;

            string result = AzureAdAccessTokenGet(graphClient, out uniqueId);
            graphClient.scope = orgScope;

            return result;
        }

        /// <summary>
        /// Same as the previous overload, and also returns MSAL's UniqueId for the signed-in
        /// account. AzureAdUserMemeberOfGroupsGet uses that id to address the user in Graph calls.
        /// </summary>
        public static string AzureAdAccessTokenGet(SecurityAzureGraphClient graphClient, string scope, out string uniqueId)
        {
            string orgScope = graphClient.scope;
            graphClient.scope = scope;


            string result = AzureAdAccessTokenGet(graphClient, out uniqueId);
            graphClient.scope = orgScope;

            return result;
        }
        /// <summary>
        /// Overload that drops the unique id.
        /// </summary>
        public static string AzureAdAccessTokenGet(SecurityAzureGraphClient graphClient) // TraceEventId:30046
        {
            string uniqueId;
            return AzureAdAccessTokenGet(graphClient, out uniqueId);
        }
        /// <summary>
        /// Gets a token from MSAL. In client-secret mode it uses the confidential client with
        /// client credentials and the Graph .default scope, ignoring scope and user credentials.
        /// Otherwise it uses the public client's username/password flow with graphClient.scope, or
        /// user.read when that is blank. A new MSAL application is built on every call, so MSAL's
        /// in-memory token cache does not carry over between calls. uniqueId is empty when MSAL
        /// supplies none.
        /// </summary>
        public static string AzureAdAccessTokenGet(SecurityAzureGraphClient graphClient, out string uniqueId) // TraceEventId:30046
        {
            AuthenticationResult authResult = null;

            // Changes the caller's object in place, so its null settings become empty strings.
            AzureAdClientSetNulls(graphClient);

            if (graphClient.IsClientSecretMode())
            {
                IConfidentialClientApplication app = AzureAdClientAppConfidentialGet(graphClient);

                try
                {
                    string[] scopes1 = new string[] { "https://graph.microsoft.com/.default" };
                    authResult = app.AcquireTokenForClient(scopes1).ExecuteAsync().Result;
                }
                catch (System.Exception ex)
                {
                    string errMes = "Azure API Error: " + ex.Message;

                    if (ex.InnerException != null && ex.InnerException.Message != null)
                    {
                        errMes += "\r\n" + ex.InnerException.Message;
                    }
                    if (errMes.ToLower().Contains("sending"))
                    {
                        errMes += "\r\nThe internet connection may be offline or the ports (443) blocked on the firewall as cannot reach Azure endpoints";
                    }
                    // Callers receive a plain System.Exception that carries only the combined
                    // message text.
                    throw new System.Exception(errMes);
                }

                if (authResult.UniqueId == null)
                {
                    uniqueId = "";
                }
                else
                {
                    uniqueId = authResult.UniqueId.ToString();
                }
                return authResult.AccessToken;
            }


            string sScope = graphClient.scope;
            if (sScope.Length == 0)
            {
                sScope = "user.read";
            }
            // Scopes are a comma list with spaces removed. For example, 'User.Read,
            // Group.Read.All' becomes the two scopes User.Read and Group.Read.All.
            string[] scopes = sScope.Replace(" ", "").Split(',');

            IPublicClientApplication appPublic = AzureAdClientAppPublicGet(graphClient);

            try
            {
                authResult = appPublic.AcquireTokenByUsernamePassword(scopes, graphClient.userName, Secure(graphClient.userPwd)).ExecuteAsync().Result;
            }
            catch (System.Exception ex)
            {
                string errMes = "Azure API Error: " + ex.Message;

                if (ex.InnerException != null && ex.InnerException.Message != null)
                {
                    errMes += "\r\n" + ex.InnerException.Message;
                }
                if (errMes.ToLower().Contains("sending"))
                {
                    errMes += "\r\nThe internet connection may be offline or the ports (443) blocked on the firewall as cannot reach Azure endpoints";
                }
                throw new System.Exception(errMes);
            }

            if (authResult.UniqueId == null)
            {
                uniqueId = "";
            }
            else
            {
                uniqueId = authResult.UniqueId.ToString();
            }
            return authResult.AccessToken;
        }

        /// <summary>
        /// Get an azure content such as version 1 users list with the client id and the user delegated id consent 
        /// </summary>
        /// <remarks>
        /// Mode:   Provide us an AD access token for user (delegated acccess) for you to call and query on your users
        /// See:    https://docs.microsoft.com/en-us/azure/active-directory/develop/active-directory-v2-tutorial, https://docs.microsoft.com/en-us/azure/active-directory/develop/quickstart-desktop-app-xamarin-android-acquire-token // Query delegated user
        /// </remarks>
        public static string AzureAdContentGet(string url, string clientId, string tenantId, string clientSecret, string scope, string authorityUri, string redirectUri, string options, string userName, string userPwd, bool excludeExternal, string restrictList)
        {
            // No token caching applies here: the graph-client overload asks MSAL on every call.
            SecurityAzureGraphClient graphClient = new SecurityAzureGraphClient(
          clientId,             // The client id of the Azure AD application.  
          tenantId, // A directory associated with the client application.  
          clientSecret,             // The secret key of the client application   
          scope,
          authorityUri,
          redirectUri,
          "",
          options,
          userName,
          userPwd, excludeExternal, restrictList);

            return AzureAdContentGet(url, graphClient);
        }
        /// <summary>
        /// Gets a fresh token and then performs a GET. The body comes back as text even when it is
        /// Graph error JSON or exception text, because the HTTP helper does not throw.
        /// </summary>
        public static string AzureAdContentGet(string url, SecurityAzureGraphClient graphClient)
        {
            string token = AzureAdAccessTokenGet(graphClient);
            return AzureAdHttpContentWithTokenGet(url, token);
        }
        /// <summary>
        /// The token comes from the two-slot cache, so calls with the same settings within 60
        /// seconds reuse it.
        /// </summary>
        public static string AzureAdContentGet(string url, AuthenticationTypes auth)
        {
            string token = AzureAdAccessTokenGet(auth);
            return AzureAdHttpContentWithTokenGet(url, token);
        }
        /// <summary>
        /// The forwarded helper takes its arguments in a different order: content and content type
        /// come before the token.
        /// </summary>
        public static string AzureAdContentPost(string url, string accessToken, string content, string contentType)
        {
            return AzureAdHttpContentWithTokenPost(url, content, contentType, accessToken);
        }
        public static string AzureAdContentPost(string url, AuthenticationTypes auth, string content, string contentType)
        {
            string token = AzureAdAccessTokenGet(auth);
            return AzureAdHttpContentWithTokenPost(url, content, contentType, token);
        }

        /// <summary>
        /// Single-entry memo for AzureAdUsersListGet: the key text, the list object, which is also
        /// the lock, and an expiry 30 seconds after the last store.
        /// </summary>
        static string _azureAdUserLastHash = "";
        static SecurityAzureAdUserListJs _azureAdUserLastList = null;
        static DateTime _azureAdUserLastValidUntil;


        /// <summary>
        /// Returns Azure AD users read from Microsoft Graph v1.0. When groupIds is set, the members
        /// of each listed group are merged, deduplicated by userPrincipalName, and tagged with that
        /// group's code and admin flag. Otherwise the whole /users collection is read. The list is
        /// then filtered for external accounts and by the restrict list, and memoized for 30
        /// seconds. Paging follows odataNextLink for up to 500 further pages per collection.
        /// </summary>
        public static SecurityAzureAdUserListJs AzureAdUsersListGet(SecurityAzureGraphClient graphClient)
        {
            // The key joins every setting, including clientSecret, both credentials,
            // excludeExternal and restrictList, so a change to the filters also misses the memo.
            string inputHash = (
                    graphClient.clientId + "/t" + graphClient.tenantId + "/t" + graphClient.clientSecret + "/t" + graphClient.authorityUri + "/t" +
                    graphClient.redirectUri + "/t" +
                    graphClient.groupIds + "/t" + graphClient.options + "/t" + graphClient.userName + "/t" + graphClient.userPwd + "/t" +
                    graphClient.excludeExternal + "/t" + graphClient.restrictList);

            // Gives the first call a non-null object to lock on.
            if (_azureAdUserLastList == null)
            {
                _azureAdUserLastList = new SecurityAzureAdUserListJs();
            }

            if (_azureAdUserLastHash.Equals(inputHash) && _azureAdUserLastList != null)
            {
                if (DateTime.Now.CompareTo(_azureAdUserLastValidUntil) <= 0)
                {
                    lock (_azureAdUserLastList)
                    {
                        if (_azureAdUserLastHash.Equals(inputHash))
                        {
                            return _azureAdUserLastList;
                        }
                    }
                }
            }

            // user.read is requested here, but in client-secret mode the token call substitutes
            // the .default Graph scope.
            string token = AzureAdAccessTokenGet(graphClient, "user.read");
            string content = "";
            SecurityAzureAdUserListJs items = new SecurityAzureAdUserListJs();

            if (graphClient.groupIds.Trim().Length > 0)
            {
                // groupIds may be separated by commas or any style of line break, and spaces are
                // ignored. For example, '<id1>=SALES*' and '<id2>' on two lines give the two
                // entries '<id1>=SALES*' and '<id2>'.
                foreach (string sGrpIdXXX in graphClient.groupIds.Replace(" ", "").Replace("\r\n", ",").Replace("\n\r", ",").Replace("\n", ",").Replace("\r", ",").Split(','))
                {
                    string sGrpId = sGrpIdXXX.Trim();

                    if (sGrpId.Length == 0) continue;


                    string sGrpCode = "";
                    bool sGrpAdmin = false;
                    // An entry of the form 'id=CODE' attaches a group code, and a '*' anywhere in
                    // the code marks that group's members as admins and is then removed. Example:
                    // '<id>=SALES*' gives code 'SALES' with admin true, while a bare '<id>' gives
                    // an empty code with admin false.
                    if (sGrpId.Contains("="))
                    {
                        sGrpCode = Strings.MidZ(sGrpId, sGrpId.IndexOf("=") + 1, 100).Trim();
                        sGrpAdmin = sGrpCode.Contains("*");
                        if (sGrpAdmin)
                        {
                            sGrpCode = sGrpCode.Replace("*", "");
                        }
                        sGrpId = Strings.MidZ(sGrpId, 0, sGrpId.IndexOf("=")).Trim();
                    }

                    // Entries whose id is not a GUID are skipped without an error, so that group
                    // contributes no members.
                    if (sGrpId.Length != 0 && Data.IsGuid(sGrpId))
                    {
                        string url = "https://graph.microsoft.com/v1.0/groups/" + sGrpId + "/members";

                        content = AzureAdHttpContentWithTokenGet(url, token);
                        // The HTTP helper returns error bodies as text, so an error is recognised
                        // by the error, innerError and message JSON keys. A match throws with the
                        // body, a permissions hint and the URL.
                        if (content.Contains("\"error\":") && content.Contains("\"innerError\":") && content.Contains("\"message\":"))
                        {
                            throw new System.Exception("Azure AD Error: " + content + "\r\n\r\nCheck the Azure/App Registrations/API Permissions to ensure it has Microsoft Graph scope 'Directory.Read.All' - (Application), 'User.Read.All' - (Delegated,Application), 'User.Read' - (Delegated)'.\r\n" + url);
                        }
                        SecurityAzureAdUserListJs items1 = new SecurityAzureAdUserListJs();
                        // This try also covers paging and merging. An exception before the merge,
                        // in deserialisation or in a later page's error check, is swallowed, and
                        // this group then adds no members.
                        try
                        {
                            items1 = Newtonsoft.Json.JsonConvert.DeserializeObject<SecurityAzureAdUserListJs>(content);
                            if (items1.odataNextLink.Length > 0)
                            {
                                url = items1.odataNextLink;
                                // At most 500 extra pages are fetched per group. A page with an
                                // empty odataNextLink ends the loop earlier.
                                for (int ii = 0; ii < 500; ii++)
                                {
                                    content = AzureAdHttpContentWithTokenGet(url, token);
                                    if (content.Contains("\"error\":") && content.Contains("\"innerError\":") && content.Contains("\"message\":"))
                                    {
                                        throw new System.Exception("Azure AD Error: " + content + "\r\n\r\nCheck the Azure/App Registrations/API Permissions to ensure it has Microsoft Graph scope 'Directory.Read.All' - (Application), 'User.Read.All' - (Delegated,Application), 'User.Read' - (Delegated)'.\r\n" + url);
                                    }
                                    SecurityAzureAdUserListJs cItem = Newtonsoft.Json.JsonConvert.DeserializeObject<SecurityAzureAdUserListJs>(content);
                                    for (int i = 0; i < cItem.value.Count; i++)
                                    {
                                        items1.value.Add(cItem.value[i]);
                                    }
                                    if (cItem.odataNextLink.Length == 0)
                                    {
                                        break;
                                    }
                                    url = cItem.odataNextLink;
                                }
                            }

                            // Deduplication compares userPrincipalName, ignoring case, with users
                            // already merged from earlier groups. A user in two groups keeps the
                            // first group's tags: with '<A>=X,<B>=Y*' and user u in both, u gets
                            // code X and admin false. The scan is linear, so the cost grows with
                            // the square of the member count.
                            foreach (SecurityAzureAdUserItemJs cItem in items1.value)
                            {
                                bool bOk = false;
                                foreach (SecurityAzureAdUserItemJs cItem2 in items.value)
                                {
                                    if (cItem.userPrincipalName.Equals(cItem2.userPrincipalName, StringComparison.OrdinalIgnoreCase))
                                    {
                                        bOk = true;
                                        break;
                                    }
                                }

                                if (!bOk)
                                {
                                    cItem.slGroupCode = sGrpCode;
                                    cItem.slIsAdmin = sGrpAdmin;
                                    items.value.Add(cItem);
                                }
                            }
                        }
                        catch
                        {

                        }

                    }
                }
            }
            else
            {
                string url = "https://graph.microsoft.com/v1.0/users";

                content = AzureAdHttpContentWithTokenGet(url, token);
                if (content.Contains("\"error\":") && content.Contains("\"innerError\":") && content.Contains("\"message\":"))
                {
                    throw new System.Exception("Azure AD Error: " + content + "\r\n\r\nCheck the Azure/App Registrations/API Permissions to ensure it has Microsoft Graph scope 'User.Read.All' - (Delegated,Application), 'User.Read' - (Delegated)'.\r\n" + url);
                }
                try
                {

                    // Here a deserialisation failure, or an error on a later page, returns a new
                    // empty list at once, skipping the filters and the memo.
                    items = Newtonsoft.Json.JsonConvert.DeserializeObject<SecurityAzureAdUserListJs>(content);
                    if (items.odataNextLink.Length > 0)
                    {
                        url = items.odataNextLink;

                        for (int ii = 0; ii < 500; ii++)
                        {
                            content = AzureAdHttpContentWithTokenGet(url, token);
                            if (content.Contains("\"error\":") && content.Contains("\"innerError\":") && content.Contains("\"message\":"))
                            {
                                throw new System.Exception("Azure AD Error: " + content + "\r\n\r\nCheck the Azure/App Registrations/API Permissions to ensure it has Microsoft Graph scope 'User.Read.All' - (Delegated,Application), 'User.Read' - (Delegated)'.\r\n" + url);
                            }
                            SecurityAzureAdUserListJs cItem = Newtonsoft.Json.JsonConvert.DeserializeObject<SecurityAzureAdUserListJs>(content);
                            for (int i = 0; i < cItem.value.Count; i++)
                            {
                                items.value.Add(cItem.value[i]);
                            }
                            if (cItem.odataNextLink.Length == 0)
                            {
                                break;
                            }
                            url = cItem.odataNextLink;
                        }
                    }
                }
                catch
                {
                    items = new SecurityAzureAdUserListJs();
                    return items;
                }
            }

            // Filtering runs only when external accounts are excluded or a restrict list is set.
            // Any exception inside it leaves the unfiltered list in items.
            if (graphClient.excludeExternal || graphClient.restrictList.Length > 0)
            {
                try
                {
                    // restrictList is split on ';' and each entry is trimmed and lower-cased.
                    // Empty entries are ignored by the match below.
                    string[] restricts = graphClient.restrictList.Split(';');
                    if (restricts != null && restricts.Length > 0)
                    {
                        for (int i = 0; i < restricts.Length; i++)
                        {
                            restricts[i] = restricts[i].Trim().ToLower();
                        }
                    }


                    SecurityAzureAdUserListJs userList = new SecurityAzureAdUserListJs();
                    bool skip = false;
                    foreach (SecurityAzureAdUserItemJs item in items.value)
                    {
                        // External accounts are recognised by '#EXT#' in the user principal name.
                        if (graphClient.excludeExternal && item.userPrincipalName != null && item.userPrincipalName.Contains("#EXT#"))
                        {
                            continue;
                        }

                        // The restrict list acts as an allow-list: skip becomes true when the user
                        // matches an entry, and only matched users are kept. Entries with '%' go
                        // through Data.SqlLike; others must equal the user's GroomAccount text,
                        // ignoring case. Example: 'adm%;bob' keeps a user whose groomed account
                        // matches adm% or is exactly bob, and drops the rest.
                        if (graphClient.restrictList.Length > 0)
                        {
                            skip = false;
                            string check = item.GroomAccount().ToLower();

                            for (int i = 0; i < restricts.Length; i++)
                            {
                                if (restricts[i].Length != 0)
                                {
                                    if (restricts[i].Contains("%"))
                                    {
                                        if (Data.SqlLike(restricts[i], check))
                                        {
                                            skip = true;
                                            break;
                                        }
                                    }
                                    else if (restricts[i].Equals(check, StringComparison.OrdinalIgnoreCase))
                                    {
                                        skip = true;
                                        break;
                                    }
                                }
                            }
                            if (!skip)
                            {
                                continue;
                            }
                        }

                        userList.value.Add(item);
                    }

                    items = userList;
                }
                catch
                {
                }
            }

            // Only this path stores the result. Thrown Graph errors and the early empty-list
            // return leave the previous entry in place.
            lock (_azureAdUserLastList)
            {
                _azureAdUserLastHash = inputHash;
                _azureAdUserLastList = items;

                _azureAdUserLastValidUntil = DateTime.Now.AddSeconds(30);
            }
            return items;
        }

        /// <summary>
        /// Single-entry memo for group lookups. Its 180-second expiry field is declared after the
        /// method that uses it.
        /// </summary>
        static string _azureAdGroupLastHash = "";
        static SecurityAzureAdGroupListJs _azureAdGroupLastList = null;

        /// <summary>
        /// Looks up groups as another user: the settings are cloned, the target's credentials
        /// replace the stored ones, and clientSecret is cleared on the clone before the lookup.
        /// </summary>
        public static SecurityAzureAdGroupListJs AzureAdUserMemeberOfGroupsGet(SecurityAzureGraphClient graphClient, string targetUserName, string targetUserPwd)
        {
            SecurityAzureGraphClient graphClient3 = graphClient.Clone();
            graphClient3.userName = targetUserName;
            graphClient3.userPwd = targetUserPwd;
            graphClient3.clientSecret = "";
            return AzureAdUserMemeberOfGroupsGet(graphClient3);
        }
        /// <summary>
        /// With no target name, the lookup is for the account the settings sign in as.
        /// </summary>
        public static SecurityAzureAdGroupListJs AzureAdUserMemeberOfGroupsGet(SecurityAzureGraphClient graphClient)
        {
            return AzureAdUserMemeberOfGroupsGet(graphClient, "");
        }

        /// <summary>
        /// Returns the Azure AD groups a user belongs to: one POST to Graph getMemberGroups, then
        /// one GET per group id for its details. If userPwd already holds a JWT, that token is used
        /// with /me. Otherwise a fresh token is fetched, and the user id comes from an
        /// '&lt;_AzureUser:' marker in targetTrustedUserName, else MSAL's UniqueId, else the target
        /// name cut at '+'. Results are memoized for 180 seconds, and groups whose details fail to
        /// parse are skipped.
        /// </summary>
        public static SecurityAzureAdGroupListJs AzureAdUserMemeberOfGroupsGet(SecurityAzureGraphClient graphClient, string targetTrustedUserName)
        {
            AzureAdClientSetNulls(graphClient);

            SecurityAzureAdGroupListJs groups = new SecurityAzureAdGroupListJs();

            // Without client-secret mode, both a user name and a password are required. In
            // client-secret mode they may be blank and the app-only token is used.
            if (!graphClient.IsClientSecretMode())
            {
                if (graphClient.userName.Trim().Length == 0 || graphClient.userPwd.Trim().Length == 0)
                {
                    string errMessX = "Azure AD user name or password cannot be blank";

                    throw new System.Exception(errMessX);
                }
            }

            // A password carrying the <_AzureTrusted_/> marker is refused, as in
            // AzureAdUserValidate.
            if (graphClient.userPwd.StartsWith("<_AzureTrusted_/>"))
            {
                string errMessX = "Azure AD user name or password cannot be trusted";

                throw new System.Exception(errMessX);
            }


            // The key covers client, tenant, secret, user name, options, password and the target
            // name. A different target user therefore misses the memo even with identical
            // settings.
            string inputHash = (
               graphClient.clientId + "/t" + graphClient.tenantId + "/t" + graphClient.clientSecret + "/t" +
               graphClient.userName + "/t" + graphClient.options + "/t" + graphClient.options + "/t" +
               graphClient.userName + "/t" + graphClient.userPwd + "\t" + Strings.FormatObject(targetTrustedUserName));

            if (_azureAdGroupLastList == null)
            {
                _azureAdGroupLastList = new SecurityAzureAdGroupListJs();
            }

            if (_azureAdGroupLastHash.Equals(inputHash) && _azureAdGroupLastList != null)
            {
                if (DateTime.Now.CompareTo(_azureAdGroupLastValidUntil) <= 0)
                {
                    lock (_azureAdGroupLastList)
                    {
                        if (_azureAdGroupLastHash.Equals(inputHash))
                        {
                            return _azureAdGroupLastList;
                        }
                    }
                }
            }

            string token = "";
            string meMember = "";
            string url = "";

            // A password that is already an access token is sent as-is, with no MSAL call; Graph's
            // /me endpoint then resolves the user from that token.
            if (IsJwtToken(graphClient.userPwd))
            {
                token = graphClient.userPwd;

                meMember = "me";
                url = "https://graph.microsoft.com/v1.0/me/getMemberGroups";
            }
            else
            {

                token = AzureAdAccessTokenGet(graphClient, "user.read", out meMember);

                // A marker '<_AzureUser:ID;rest_/>' supplies the user id directly, keeping only
                // the text before the first ';': '<_AzureUser:abc;x_/>' gives 'abc'. It overrides
                // the UniqueId returned with the token.
                if (targetTrustedUserName.StartsWith("<_AzureUser:") && targetTrustedUserName.EndsWith("_/>"))
                {
                    meMember = targetTrustedUserName.Replace("<_AzureUser:", "").Replace("_/>", "");

                    meMember = Strings.MidZ(meMember, 0, meMember.IndexOf(";"));
                }

                if (meMember.Length == 0)
                {
                    meMember = targetTrustedUserName;
                    if (meMember.Contains("+") && meMember.IndexOf("+") > 1)
                    {
                        meMember = Strings.MidZ(meMember, 0, meMember.IndexOf("+"));
                    }
                }

                // The id is URL-encoded into the path. The URL is built before the empty check so
                // that the error message can include it.
                url = "https://graph.microsoft.com/v1.0/users/" + Data.UrlEncode(meMember) + "/getMemberGroups";
                if (meMember.Length == 0)
                {
                    string errMessX = "Azure AD AzureAdUserMemeberOfGroupsGet Error: user id is unknow\r\n" + url;

                    throw new System.Exception(errMessX);
                }
            }

            SecurityAzureAdGroupIdListJs groupIds = new SecurityAzureAdGroupIdListJs();

            // securityEnabledOnly false asks Graph for every group the user belongs to, not only
            // security groups.
            string data = "{ \"securityEnabledOnly\":false }";
            string content = AzureAdHttpContentWithTokenPost(url, data, "application/json", token);
            if (content.Contains("\"error\":") && content.Contains("\"innerError\":") && content.Contains("\"message\":"))
            {
                throw new System.Exception("Azure AD Error: " + content + "\r\n\r\nCheck the API Permissions on the Application to ensure it has Microsoft Graph 'User.Read.All - Delegated' access.\r\n" + url);
            }
            try
            {
                // A body that does not deserialise returns the empty list, and nothing is
                // memoized.
                groupIds = Newtonsoft.Json.JsonConvert.DeserializeObject<SecurityAzureAdGroupIdListJs>(content);
            }
            catch
            {
                return groups;
            }

            // One sequential GET per group id, so the number of requests grows with the user's
            // group count.
            foreach (string groupId in groupIds.value)
            {
                url =  "https://graph.microsoft.com/v1.0/groups/" + groupId;
                
                content = AzureAdHttpContentWithTokenGet(url, token);
                try
                {
                    // Missing members and null values are ignored, so group properties without a
                    // matching field do not stop deserialisation.
                    Newtonsoft.Json.JsonSerializerSettings jsonSettings = new Newtonsoft.Json.JsonSerializerSettings
                    {
                        NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore,
                        MissingMemberHandling = Newtonsoft.Json.MissingMemberHandling.Ignore
                    };

                    SecurityAzureAdGroupItemJs item = Newtonsoft.Json.JsonConvert.DeserializeObject<SecurityAzureAdGroupItemJs>(content, jsonSettings);


                    groups.value.Add(item);
                }
                catch
                {

                }
            }

            // Only a completed lookup is stored, with a 180-second lifetime.
            lock (_azureAdGroupLastList)
            {
                _azureAdGroupLastHash = inputHash;
                _azureAdGroupLastList = groups;

                _azureAdGroupLastValidUntil = DateTime.Now.AddSeconds(180);
            }

            return groups;
        }

        /// <summary>
        /// Expiry of the group memo. Until this time, a repeat of the same key returns the stored
        /// list.
        /// </summary>
        static DateTime _azureAdGroupLastValidUntil;


        /// <summary>
        /// Sends postData as UTF-8 bytes with the given content type, application/json when blank,
        /// and an optional bearer token, blocking on .Result. It returns the response body whatever
        /// the HTTP status. Any exception is returned as its ToString text, so callers must spot
        /// failures in the returned text. A new HttpClient is created for each call.
        /// </summary>
        public static string AzureAdHttpContentWithTokenPost(string url, string postData, string contentType, string token)
        {
            HttpClient httpClient = new HttpClient();

            try
            {
                using (var request = new HttpRequestMessage(HttpMethod.Post, url))
                {
                    byte[] postDataAsBytes = Encoding.UTF8.GetBytes(postData);
                    request.Content = new ByteArrayContent(postDataAsBytes);

                    if (contentType == null || contentType.Length == 0)
                    {
                        contentType = "application/json";
                    }
                    // Headers.Add validates the value, so a malformed contentType throws here and
                    // comes back as exception text.
                    request.Content.Headers.Add("Content-Type", contentType);

                    if (token != null && token.Length > 0)
                    {
                        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                    }

                    var response = httpClient.SendAsync(request);
                    return response.Result.Content.ReadAsStringAsync().Result;
                }
            }
            catch (System.Exception ex)
            {
                return ex.ToString();
            }
        }

        /// <summary>
        /// Retries the GET once when the returned text contains 'unable to connect to the remote
        /// server', case-insensitively. On failure that text is the exception's ToString from the
        /// helper. Every other result, including HTTP error bodies, is returned on the first
        /// attempt.
        /// </summary>
        public static string AzureAdHttpContentWithTokenGet(string url, string token)
        {
            string result = _AzureAdHttpContentWithTokenGet(url, token);
            if (result.ToLower().Contains("unable to connect to the remote server"))
            {
                return _AzureAdHttpContentWithTokenGet(url, token);
            }
            return result;
        }

        /// <summary>
        /// A single GET attempt with the same contract as the POST helper: body text for any
        /// status, and the exception's ToString on failure.
        /// </summary>
        public static string _AzureAdHttpContentWithTokenGet(string url, string token)
        {
            HttpClient httpClient = new HttpClient();

            try
            {
                using (var request = new HttpRequestMessage(HttpMethod.Get, url))
                {
                    if (token != null && token.Length > 0)
                    {
                        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                    }

                    var response = httpClient.SendAsync(request);
                    return response.Result.Content.ReadAsStringAsync().Result;
                }
            }
            catch (System.Exception ex)
            {
                return ex.ToString();
            }
        }
        #endregion

        #region Windows Security

        /// <summary>
        /// Copies the password one character at a time into a SecureString for MSAL's
        /// username/password API. pwd must not be null, since Length is read; an empty string gives
        /// an empty SecureString.
        /// </summary>
        public static SecureString Secure(string pwd)
        {
            SecureString SecString = new SecureString();

            //Loop through every character in the password
            //and add it to the SecureString object
            String sIn = pwd;

            for (int i = 0; i < sIn.Length; i++)
            {
                //The AppendChar method adds a character to 
                //a SecureString object
                SecString.AppendChar(sIn[i]);
            }

            return SecString;
        }


        #endregion

        #region Computer Details
        /// <summary>
        /// Returns the Windows MachineGuid registry value, or the machine name if anything throws,
        /// such as ToString on a null lookup result.
        /// </summary>
        public static string MachineGuidGet()
        {
            try
            {
                object oValue;
                WinRegistry.RegFind(WinRegistry.RegCatetory.LocalMachine, @"SOFTWARE\Microsoft\Cryptography", "MachineGuid", out oValue, "");

                return oValue.ToString();
            }
            catch
            {
                return System.Environment.MachineName;
            }
        }
        /// <summary>
        /// Returns one MAC address as text. Adapters whose physical address has at least 12
        /// characters are keyed by link speed in a SortedDictionary, and the first value, from the
        /// slowest adapter, is returned. Adapters with the same speed keep only the first one seen,
        /// because Add throws on a duplicate key and the error is ignored. With no qualifying
        /// adapter the result is null, because the copy target starts filled with nulls.
        /// </summary>
        public static string ComputerMacAddressGet()
        {
            SortedDictionary<long, string> dicMACandSpeed = new SortedDictionary<long, string>();

            try
            {
                foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
                {
                    string MAC = adapter.GetPhysicalAddress().ToString();
                    if (!String.IsNullOrEmpty(MAC))
                        if (MAC.Length >= 12)
                        {
                            try
                            {
                                // store speed and mac address pairs, sorted by speed
                                dicMACandSpeed.Add(adapter.Speed, MAC);
                            }
                            catch { }
                        }
                }

                // get all possible macaddessess
                string[] keys = new string[1000];
                // CopyTo needs room for every value. More than 1000 entries would throw, and the
                // method would return an empty string.
                dicMACandSpeed.Values.CopyTo(keys, 0);
                return keys[0];
            }
            catch { }
            return "";
        }
        /// <summary>
        /// IPv4 address of this machine from ResolveDsnToIp, or an empty string when resolution
        /// throws.
        /// </summary>
        public static string ComputerIpAddressGet() //TraceEventId:1320
        {
            try
            {
                return ResolveDsnToIp(System.Environment.MachineName);
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Resolves a host name through DNS and returns an address as text. '.' and 'localhost' are
        /// replaced by the machine name before the lookup. The list is scanned from the end, so the
        /// last IPv4 entry wins. With no IPv4 entry, the first address is passed through MapToIPv4.
        /// Exceptions from Dns.GetHostEntry reach the caller.
        /// </summary>
        public static string ResolveDsnToIp(string host)
        {
            if (host == null || host.Trim().Length == 0)
            {
                return "";
            }
            if (host.Equals(".") || host.Equals("localhost", StringComparison.OrdinalIgnoreCase))
            {
                host = System.Environment.MachineName;
            }
            IPHostEntry hostInfo = Dns.GetHostEntry(host);

            if (hostInfo.AddressList.Length > 0)
            {
                for (int i = hostInfo.AddressList.Length - 1; i >= 0; i--)
                {
                    if (hostInfo.AddressList[i].AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        return hostInfo.AddressList[i].MapToIPv4().ToString();
                    }
                }
                return hostInfo.AddressList[0].MapToIPv4().ToString();
            }
            return "";
        }
        #endregion

        /// <summary>
        /// Tells whether userDesc is a user-plus-groups string that belongs to userCode. userDesc
        /// must pass WindowsLooksLikeUserPlusGroups and hold at least two '\' or '@' characters in
        /// total. It must then start with userCode followed by '+', or equal userCode, ignoring
        /// case. Example: userCode 'DOM\bob' with userDesc 'DOM\bob+DOM\Admins' passes, with two
        /// backslashes and the prefix 'DOM\bob+'.
        /// </summary>
        public static bool IsJalranexUserWindowsGroupMeta(string userCode, string userDesc)
        {
            if (userCode == null || userDesc == null)
            {
                return false;
            }

            if (userDesc.Length == 0)
            {
                return false;
            }

            // The length lost by removing every '\' and '@' counts those characters. For example,
            // 'a@x+b@y' loses 2 and passes.
            if (WindowsLooksLikeUserPlusGroups(userDesc) && userDesc.Length - userDesc.Replace("\\", "").Replace("@", "").Length >= 2)
            {
                if (userDesc.StartsWith(userCode + "+", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                if (userCode.Equals(userDesc, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Caches for MachineListGet, one for each addGroomedItems value. Once non-empty they are
        /// never refreshed for the life of the process.
        /// </summary>
        static string _machineListGetCache = "";
        static string _machineListGetCache2 = "";

        public static string MachineListGet(bool addGroomedItems)
        {
            if (addGroomedItems)
            {
                if (_machineListGetCache2.Length > 0)
                {
                    return _machineListGetCache2;
                }
            }
            else
            {
                if (_machineListGetCache.Length > 0)
                {
                    return _machineListGetCache;
                }
            }

            string listWord = "\n" + System.Environment.MachineName.ToLower() + "\n";
            try
            {
                IPAddress[] adrList = Dns.GetHostAddresses(System.Environment.MachineName);

                for (int i = 0; i < adrList.Length; i++)
                {
                    if (adrList[i].AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork ||
                        adrList[i].AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
                    {
                        if (!adrList[i].IsIPv6Teredo)
                        {
                            string sIp = adrList[i].ToString().ToLower();

                            // Duplicate addresses are skipped by the same delimited substring
                            // test.
                            if (!listWord.Contains(sIp + "\n"))
                            {
                                listWord += sIp + "\n";

                                if (addGroomedItems)
                                {
                                    if (sIp.Contains(":") || sIp.Contains("%"))
                                    {
                                        listWord += sIp.Replace(":", "").Replace("%", "") + "\n";
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch { }

            // A DNS failure is still cached, as a list that holds only the machine name.
            if (addGroomedItems)
            {
                _machineListGetCache2 = listWord;
            }
            else
            {
                _machineListGetCache = listWord;
            }
            return listWord;
        }

        #region LDAP

        /// <summary>
        /// Creates an LDAPv3 connection over SSL with Basic authentication and a client certificate
        /// loaded from a file, without binding it. accessAccount holds the certificate path, with
        /// any 'CERTPATH:' prefix removed, and accessPassword is the certificate's password. A
        /// '[Timeout&lt;seconds&gt;]' block in options sets a positive timeout. A block with zero
        /// or unreadable seconds leaves the library default, and with no block the timeout is 120
        /// seconds. The caller owns the returned connection.
        /// </summary>
        public static LdapConnection SecurityLdapConnectionWithCert(string host, string baseSettings, string accessAccount, string accessPassword, string fields, string options)
        {
            string path = LdapPathGet(host, baseSettings);

            LdapConnection connection = new LdapConnection(new LdapDirectoryIdentifier(host));

            string param2;
            string param1 = "";
            if (Strings.FindBlock("[Timeout<", ">]", ref options, out param2, out param1))
            {
                if (Data.ValInt(param1) > 0)
                {
                    connection.Timeout = new TimeSpan(0, 0, Data.ValInt(param1));
                }
            }
            else
            {
                connection.Timeout = new TimeSpan(0, 0, 120);
            }

            connection.AuthType = System.DirectoryServices.Protocols.AuthType.Basic;
            connection.SessionOptions.ProtocolVersion = 3;
            connection.SessionOptions.SecureSocketLayer = true;

            string sCertPath = accessAccount.Replace("CERTPATH:", "");

            var certificate = new System.Security.Cryptography.X509Certificates.X509Certificate2();

            // A missing file or wrong certificate password throws to the caller.
            certificate.Import(sCertPath, accessPassword, System.Security.Cryptography.X509Certificates.X509KeyStorageFlags.DefaultKeySet);

            connection.ClientCertificates.Add(certificate);

            return connection;
        }

        public static string LdapPathGet(string host, string baseSettings)
        {
            String sPath = host.Trim();
            if (!sPath.ToUpper().StartsWith("LDAP://"))
            {
                sPath = "LDAP://" + sPath;
            }

            if (!sPath.EndsWith("/"))
            {
                sPath += "/";
            }

            sPath += baseSettings;

            return sPath;
        }

        /// <summary>
        /// Validates uid and password by binding to the directory as that user. It returns true
        /// when the bind succeeds, and otherwise puts the exception message in errorMessage. A
        /// blank uid or password returns false with an empty message before any bind is tried.
        /// Certificate settings bind over the certificate connection. Other settings bind with a
        /// name built from a template, an adsPath, or the first field name.
        /// </summary>
        public static bool LdapUserValidate(string uid, string uidNumber, string password, string host, string baseSettings, string accessAccount, string accessPassword, string adsPath, string fields, string options, out string errorMessage)
        {
            errorMessage = "";

            if (uid.Length == 0)
            {
                return false;
            }

            if (password == null || password.Length == 0)
            {
                return false;
            }

            if (host.StartsWith("LDAP://"))
            {
                host = host.Replace("LDAP://", "");
            }

            if (LdapHasCertPath(accessAccount))
            {
                try
                {
                    // On this path the bind name is always 'uid=' plus the uid and the base;
                    // fields, adsPath and templates are not used. Example: uid 'bob' and base
                    // 'ou=p,dc=ex' bind as 'uid=bob,ou=p,dc=ex'.
                    LdapConnection connection = SecurityLdapConnectionWithCert(host, baseSettings, accessAccount, accessPassword, fields, options);
                    NetworkCredential credential = new NetworkCredential("uid=" + uid + "," + baseSettings, password, null);
                    connection.Bind(credential);
                    return true;
                }
                catch (System.Exception ex)
                {
                    errorMessage = ex.Message;
                    return false;
                }
            }

            // The first non-empty name in fields becomes the attribute in the default bind name.
            // For example, fields 'sAMAccountName,cn' give 'sAMAccountName={uid},{Base}'; with no
            // fields the attribute is 'uid'.
            string uidField = "uid";
            if (fields != null && fields.Trim().Length > 0)
            {
                fields = fields.Replace(" ", "");
                foreach (string field in fields.Split(','))
                {
                    if (field.Trim().Length != 0)
                    {
                        uidField = field.Trim();
                        break;
                    }
                }
            }

            using (LdapConnection connection = new LdapConnection(host))
            {
                connection.AuthType = System.DirectoryServices.Protocols.AuthType.Basic;
                connection.SessionOptions.ProtocolVersion = 3;

                try
                {
                    string authTemplate = "";
                    string authKey;
                    // An '[AuthTemp<...>]' block in options supplies a complete bind-name
                    // template.
                    Strings.FindBlock("[AuthTemp<", ">]", ref options, out authKey, out authTemplate);

                    // Order of precedence: the template, then adsPath, then the default. An
                    // adsPath ending in ',' is a prefix and gets the base appended; any other
                    // adsPath is the whole name.
                    string bindName = uidField + "={uid},{Base}";
                    if (adsPath.Length > 0)
                    {
                        if (adsPath.Trim().EndsWith(","))
                        {
                            bindName = "{adspath}{Base}";
                        }
                        else
                        {
                            bindName = "{adspath}";
                        }
                    }

                    if (authTemplate.Trim().Length > 0)
                    {
                        bindName = authTemplate;
                    }

                    // The placeholders are replaced as plain text. Example: template
                    // 'cn={uid},{Base}' with uid 'bob' and base 'dc=ex' gives 'cn=bob,dc=ex'. A
                    // null uidNumber makes {uidNumber} disappear.
                    bindName = bindName.Replace("{uid}", uid);
                    bindName = bindName.Replace("{uidNumber}", uidNumber);
                    bindName = bindName.Replace("{Base}", baseSettings);
                    bindName = bindName.Replace("{adspath}", adsPath);

                    // '[SSL]' in options switches this connection to SSL before the bind.
                    if (options.Contains("[SSL]"))
                    {
                        connection.SessionOptions.SecureSocketLayer = true;
                        connection.AuthType = System.DirectoryServices.Protocols.AuthType.Basic;
                    }

                    // Bind throws on rejected credentials, and the catch turns that into false
                    // plus the message.
                    connection.Bind(new NetworkCredential(bindName, password));
                    return true;
                }
                catch (System.Exception ex)
                {
                    errorMessage = ex.Message;
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns the first value of an attribute as text, or an empty string when the attribute
        /// is null or has no values. Further values of a multi-valued attribute are ignored.
        /// </summary>
        private static string LdapListGetAttributeString(string key, SearchResultAttributeCollection attributes)
        {
            DirectoryAttribute attribute = attributes[key];
            string text = "";
            if (attribute != null && attribute.Count > 0)
            {
                text = Strings.FormatObject(attribute[0]);
            }
            return text;
        }


        /// <summary>
        /// Treats accessAccount as a certificate file path when it starts with 'CERTPATH:'
        /// (case-sensitive) or with a C:, D: or E: drive root. Other drives and UNC paths are
        /// treated as account names.
        /// </summary>
        public static bool LdapHasCertPath(string accessAccount)
        {
            if (accessAccount == null || accessAccount.Length == 0)
            {
                return false;
            }

            if (accessAccount.StartsWith("CERTPATH:") || accessAccount.StartsWith("C:\\", StringComparison.OrdinalIgnoreCase) || accessAccount.StartsWith("D:\\", StringComparison.OrdinalIgnoreCase) || accessAccount.StartsWith("E:\\", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lists directory entries as SecurityLdapItem records. Certificate settings search from
        /// baseSettings through the certificate connection and map fields to properties by
        /// attribute name. Other settings use DirectorySearcher: a caller-supplied field list is
        /// mapped by position, and the built-in list by attribute name. '[Filter&lt;...&gt;]' sets
        /// the search filter and '[FieldsExt&lt;...&gt;]' adds extra attributes. A final pass drops
        /// entries without a uid unless options contains '[RAW]'.
        /// </summary>
        public static SecurityLdapList LdapListGet(string host, string baseSettings, string accessAccount, string accessPassword, string fields, string options)
        {
            SecurityLdapList foundItems = new SecurityLdapList();
            string path = LdapPathGet(host, baseSettings);
            bool catRaw = options.Contains("[RAW]");

            if (LdapHasCertPath(accessAccount))
            {
                // The first connection is bound only to test the certificate credentials, so a
                // bind failure throws to the caller before any search. The search itself runs on a
                // second connection created with the same settings.
                LdapConnection connection2 = SecurityLdapConnectionWithCert(host, baseSettings, accessAccount, accessPassword, fields, options);
                connection2.Bind();

                LdapConnection connection = SecurityLdapConnectionWithCert(host, baseSettings, accessAccount, accessPassword, fields, options);

                string optionBlock, filter;
                Strings.FindBlock("[Filter<", ">]", ref options, out optionBlock, out filter);
                filter = filter.Trim();

                if (filter.Length == 0)
                {
                    filter = "(objectclass=*)";
                }

                // A subtree search from baseSettings with a null attribute list, so every
                // attribute is returned.
                SearchResponse searchResponse = (SearchResponse)connection.SendRequest(new SearchRequest(baseSettings, filter, System.DirectoryServices.Protocols.SearchScope.Subtree, null));


                string sExt = "";
                Strings.FindBlock("[FieldsExt<", ">]", ref options, out optionBlock, out sExt);
                // Extension fields are normalised to start with a comma, so 'a, b' becomes ',a,b'
                // and can be appended to the default list.
                if (sExt.Length > 0)
                {
                    sExt = sExt.Replace(" ", "");
                    if (sExt.Length > 0 && !sExt.StartsWith(","))
                    {
                        sExt = "," + sExt;
                    }
                }

                // Default field lists: '[RAW]' adds name, account, contact and extension
                // attributes. A host containing ldap.google.com also gets employee and POSIX
                // attributes, which the switch maps to other1 through other6.
                if (fields == null || fields.Length == 0)
                {
                    fields = (catRaw)
                        ? "uid,uidNumber,cn,sn,mail,adspath,displayName,description,SamAccountName,title,phone,telephone,telephonenumber,phonenumber,mobile" + sExt
                        : "uid,uidNumber,cn,sn,mail,adspath,displayName,description";

                    if (host.Contains("ldap.google.com"))
                    {
                        fields += ",employeeNumber,employeeType,departmentNumber,gidNumber,apple-generateduid,posixuid";
                    }
                }
                fields = fields.Replace(" ", "");

                string[] listData = fields.Split(',');


                string sAdsPath = "";

                foreach (SearchResultEntry entry in searchResponse.Entries)
                {
                    SecurityLdapItem item = new SecurityLdapItem();

                    foreach (string theItem in listData)
                    {
                        // Names are matched case-sensitively after trimming, so a field written
                        // 'CN' matches no case and is ignored.
                        switch (theItem.Trim())
                        {
                            case "uid":
                                item.uid = LdapListGetAttributeString(theItem, entry.Attributes);
                                break;
                            case "uidNumber":
                                item.uidNumber = Data.ValInt(LdapListGetAttributeString(theItem, entry.Attributes));
                                break;
                            case "cn":
                                item.cn = LdapListGetAttributeString(theItem, entry.Attributes);
                                break;
                            case "sn":
                                item.sn = LdapListGetAttributeString(theItem, entry.Attributes);
                                break;
                            case "mail":
                                item.mail = LdapListGetAttributeString(theItem, entry.Attributes);
                                break;
                            case "adspath":

                                sAdsPath = LdapListGetAttributeString(theItem, entry.Attributes);

                                int slashPos = sAdsPath.LastIndexOf("/");

                                if (slashPos > 0)
                                {
                                    sAdsPath = Strings.MidZ(sAdsPath, slashPos + 1, 1000);
                                }

                                if (!catRaw)
                                {
                                    if (sAdsPath.ToLower().EndsWith(baseSettings.ToLower()))
                                    {
                                        sAdsPath = Strings.MidZ(sAdsPath, 0, sAdsPath.Length - baseSettings.Length);
                                    }
                                }

                                item.adspath = sAdsPath;

                                break;
                            case "title":
                                item.title = LdapListGetAttributeString(theItem, entry.Attributes);
                                break;
                            // Each phone-like attribute with a value writes item.phone, so the
                            // last such field in the list wins.
                            case "telephone":
                            case "phonenumber":
                            case "mobile":
                            case "telephonenumber":
                                sAdsPath = LdapListGetAttributeString(theItem, entry.Attributes);
                                if (sAdsPath.Length > 0)
                                {
                                    item.phone = sAdsPath;
                                }
                                break;

                            // displayName and description both fill item.description, so when both
                            // are set the later one in the field list wins.
                            case "displayName":
                            case "description":
                                sAdsPath = LdapListGetAttributeString(theItem, entry.Attributes);
                                if (sAdsPath.Length > 0)
                                {
                                    item.description = sAdsPath;
                                }
                                break;


                            case "employeeNumber":
                                sAdsPath = LdapListGetAttributeString(theItem, entry.Attributes);
                                if (sAdsPath.Length > 0)
                                {
                                    item.other1 = sAdsPath;
                                }
                                break;

                            case "employeeType":
                                sAdsPath = LdapListGetAttributeString(theItem, entry.Attributes);
                                if (sAdsPath.Length > 0)
                                {
                                    item.other2 = sAdsPath;
                                }
                                break;

                            case "departmentNumber":
                                sAdsPath = LdapListGetAttributeString(theItem, entry.Attributes);
                                if (sAdsPath.Length > 0)
                                {
                                    item.other3 = sAdsPath;
                                }
                                break;

                            case "gidNumber":
                                sAdsPath = LdapListGetAttributeString(theItem, entry.Attributes);
                                if (sAdsPath.Length > 0)
                                {
                                    item.other4 = sAdsPath;
                                }
                                break;

                            case "apple-generateduid":
                                sAdsPath = LdapListGetAttributeString(theItem, entry.Attributes);
                                if (sAdsPath.Length > 0)
                                {
                                    item.other5 = sAdsPath;
                                }
                                break;

                            case "posixuid":
                                sAdsPath = LdapListGetAttributeString(theItem, entry.Attributes);
                                if (sAdsPath.Length > 0)
                                {
                                    item.other6 = sAdsPath;
                                }
                                break;
                        }
                    }

                    // Entries with none of uid, cn, sn or mail are dropped here, before the shared
                    // filter. Kept entries have adspath replaced by the full distinguished name,
                    // which overrides the trimmed value from the switch.
                    if (item.uid.Length > 0 || item.cn.Length > 0 || item.sn.Length > 0 || item.mail.Length > 0)
                    {
                        try
                        {
                            item.adspath = entry.DistinguishedName; // googles certificates has long asp path
                        }
                        catch { }
                        foundItems.items.Add(item);
                    }
                }


            }
            else
            {

                DirectoryEntry ent = null;


                // A blank access account binds anonymously; otherwise the account and password go
                // to DirectoryEntry.
                if (accessAccount.Trim().Length == 0)
                {
                    ent = new DirectoryEntry(path, null, null, System.DirectoryServices.AuthenticationTypes.Anonymous);
                }
                else
                {
                    ent = new DirectoryEntry(path, accessAccount, accessPassword);
                }

                // '[SSL]' replaces the entry's authentication type with Encryption alone.
                if (options.Contains("[SSL]"))
                {
                    ent.AuthenticationType = System.DirectoryServices.AuthenticationTypes.Encryption;
                }

                DirectorySearcher ds = new DirectorySearcher(ent);

                ds.SearchScope = System.DirectoryServices.SearchScope.Subtree;

                string optionBlock, filter;
                Strings.FindBlock("[Filter<", ">]", ref options, out optionBlock, out filter);

                // Without a filter block, DirectorySearcher keeps its own default filter.
                if (filter.Length > 0)
                {
                    ds.Filter = filter;
                }

                string sExt = "";
                Strings.FindBlock("[FieldsExt<", ">]", ref options, out optionBlock, out sExt);
                if (sExt.Length > 0)
                {
                    sExt = sExt.Replace(" ", "");
                    if (sExt.Length > 0 && !sExt.StartsWith(","))
                    {
                        sExt = "," + sExt;
                    }
                }

                // The extension list keeps the empty element before the leading comma, so real
                // names start at index 1 and map to other1, other2 and so on. With no extensions
                // it is one empty element.
                string[] listDataExt = sExt.Split(',');



                // Chooses the mapping mode: true for caller-supplied fields, which are mapped by
                // position, and false for the built-in list, which is mapped by attribute name.
                bool fieldsHaveBeenSetUp = true;
                if (fields == null || fields.Length == 0)
                {
                    fields = (catRaw)
                        ? "uid,uidNumber,cn,sn,mail,adspath,SamAccountName,title,phone,telephone,telephonenumber,phonenumber,mobile,description" + sExt
                        : "uid,uidNumber,cn,sn,mail,adspath";

                    fieldsHaveBeenSetUp = false;
                }
                fields = fields.Replace(" ", "");

                string[] listData = fields.Split(',');

                // Only the listed attributes are requested, which also limits what the mapping by
                // name below can see.
                foreach (string item in listData)
                {
                    if (item.Trim().Length > 0)
                    {
                        ds.PropertiesToLoad.Add(item);
                    }
                }

                string sAdsPath = "";
                foreach (System.DirectoryServices.SearchResult result in ds.FindAll())
                {
                    SecurityLdapItem item = new SecurityLdapItem();
                    foreach (DictionaryEntry info in result.Properties)
                    {
                        // Keys are lower-cased, so the comparisons below use lower-case names such
                        // as 'samaccountname'.
                        string Key = info.Key.ToString().Trim().ToLower();
                        {

                            foreach (object entry in (info.Value as ResultPropertyValueCollection))
                            {
                                string Value = Strings.FormatObject(entry);

                                // Binary values from attributes whose name contains image or photo
                                // become Base64. Others are read as UTF-8, with ASCII tried if
                                // that throws.
                                if (entry is System.Byte[])
                                {
                                    try
                                    {
                                        byte[] bytes = (byte[])entry;
                                        if (Key.Contains("image") || Key.Contains("photo"))
                                        {
                                            Value = System.Convert.ToBase64String(bytes);
                                        }
                                        else
                                        {
                                            Value = System.Text.Encoding.UTF8.GetString(bytes);
                                        }
                                    }
                                    catch
                                    {
                                        try
                                        {
                                            Value = System.Text.Encoding.ASCII.GetString((byte[])entry);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }

                                // Positional mode: the caller's fields are read as uid, uidNumber,
                                // cn, sn, mail and adspath, in that order, whatever their names.
                                // Example: 'sAMAccountName,employeeID,displayName' fills uid,
                                // uidNumber and cn from those attributes. Except for uidNumber,
                                // the first value wins, since later values find the property
                                // already set.
                                if (fieldsHaveBeenSetUp && listData != null && listData.Length > 0)
                                {
                                    for (int i = 0; i < listData.Length; i++)
                                    {
                                        if (i == 0 && listData[i].ToLower().Equals(Key))
                                        {
                                            if (item.uid.Length == 0)
                                            {
                                                item.uid = Value;
                                            }
                                        }
                                        else if (i == 1 && listData[i].ToLower().Equals(Key))
                                        {
                                            item.uidNumber = Data.ValInt(Value);
                                        }
                                        else if (i == 2 && listData[i].ToLower().Equals(Key))
                                        {
                                            if (item.cn.Length == 0)
                                            {
                                                item.cn = Value;
                                            }
                                        }
                                        else if (i == 3 && listData[i].ToLower().Equals(Key))
                                        {
                                            if (item.sn.Length == 0)
                                            {
                                                item.sn = Value;
                                            }
                                        }
                                        else if (i == 4 && listData[i].ToLower().Equals(Key))
                                        {
                                            if (item.mail.Length == 0)
                                            {
                                                item.mail = Value;
                                            }
                                        }
                                        else if (i == 5 && listData[i].ToLower().Equals(Key))
                                        {
                                            if (item.adspath.Length == 0)
                                            {
                                                sAdsPath = Value;

                                                int slashPos = sAdsPath.LastIndexOf("/");

                                                if (slashPos > 0)
                                                {
                                                    sAdsPath = Strings.MidZ(sAdsPath, slashPos + 1, 1000);
                                                }

                                                if (!catRaw)
                                                {
                                                    if (sAdsPath.ToLower().EndsWith(baseSettings.ToLower()))
                                                    {
                                                        sAdsPath = Strings.MidZ(sAdsPath, 0, sAdsPath.Length - baseSettings.Length);
                                                    }
                                                }
                                                item.adspath = sAdsPath;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Mapping by name: 'uid' always sets uid, and samaccountname
                                    // sets it only while uid is still empty. An exact 'mail'
                                    // overwrites, while other names containing mail, phone or
                                    // description fill their field only while it is empty. Which
                                    // of several similar attributes wins therefore follows the
                                    // order of the result's properties.
                                    if (Key.Equals("uid"))
                                    {
                                        item.uid = Value;
                                    }
                                    else if (Key.Equals("samaccountname") && item.uid.Length==0)
                                    {
                                        item.uid = Value;
                                    }
                                    else if (Key.Equals("uidnumber"))
                                    {
                                        item.uidNumber = Data.ValInt(Value);
                                    }
                                    else if (Key.Equals("cn"))
                                    {
                                        item.cn = Value;
                                    }
                                    else if (Key.Equals("sn"))
                                    {
                                        item.sn = Value;
                                    }
                                    else if (Key.Equals("title"))
                                    {
                                        item.title = Value;
                                    }
                                    else if (Key.Equals("mail"))
                                    {
                                        item.mail = Value;
                                    }
                                    else if (Key.Contains("mail"))
                                    {
                                        if (item.mail.Length == 0)
                                        {
                                            item.mail = Value;
                                        }
                                    }
                                    else if (Key.Contains("phone"))
                                    {
                                        if (item.phone.Length == 0)
                                        {
                                            item.phone = Value;
                                        }
                                    }
                                    else if (Key.Contains("description"))
                                    {
                                        if (item.description.Length == 0)
                                        {
                                            item.description = Value;
                                        }
                                    }

                                    else if (Key.Equals("adspath"))
                                    {
                                        sAdsPath = Value;

                                        int slashPos = sAdsPath.LastIndexOf("/");

                                        if (slashPos > 0)
                                        {
                                            sAdsPath = Strings.MidZ(sAdsPath, slashPos + 1, 1000);
                                        }

                                        if (!catRaw)
                                        {
                                            if (sAdsPath.ToLower().EndsWith(baseSettings.ToLower()))
                                            {
                                                sAdsPath = Strings.MidZ(sAdsPath, 0, sAdsPath.Length - baseSettings.Length);
                                            }
                                        }
                                        item.adspath = sAdsPath;
                                    }

                                    // Extension attributes map by their position in
                                    // '[FieldsExt<...>]': the first name fills other1, and so on
                                    // up to other20. Later names are ignored. Example:
                                    // '[FieldsExt<dept,site>]' with a 'site' value sets other2.
                                    if (sExt.Length > 0 && (sExt + ",").ToLower().Contains("," + Key + ",") && listDataExt.Length > 1)
                                    {
                                        for (int i = 1; i < listDataExt.Length; i++)
                                        {
                                            if (Key.Equals(listDataExt[i], StringComparison.OrdinalIgnoreCase))
                                            {
                                                if (i == 1)
                                                {
                                                    item.other1 = Value;
                                                }
                                                else if (i == 2)
                                                {
                                                    item.other2 = Value;
                                                }
                                                else if (i == 3)
                                                {
                                                    item.other3 = Value;
                                                }
                                                else if (i == 4)
                                                {
                                                    item.other4 = Value;
                                                }
                                                else if (i == 5)
                                                {
                                                    item.other5 = Value;
                                                }
                                                else if (i == 6)
                                                {
                                                    item.other6 = Value;
                                                }
                                                else if (i == 7)
                                                {
                                                    item.other7 = Value;
                                                }
                                                else if (i == 8)
                                                {
                                                    item.other8 = Value;
                                                }
                                                else if (i == 9)
                                                {
                                                    item.other9 = Value;
                                                }
                                                else if (i == 10)
                                                {
                                                    item.other10 = Value;
                                                }
                                                else if (i == 11)
                                                {
                                                    item.other11 = Value;
                                                }
                                                else if (i == 12)
                                                {
                                                    item.other12 = Value;
                                                }
                                                else if (i == 13)
                                                {
                                                    item.other13 = Value;
                                                }
                                                else if (i == 14)
                                                {
                                                    item.other14 = Value;
                                                }
                                                else if (i == 15)
                                                {
                                                    item.other15 = Value;
                                                }
                                                else if (i == 16)
                                                {
                                                    item.other16 = Value;
                                                }
                                                else if (i == 17)
                                                {
                                                    item.other17 = Value;
                                                }
                                                else if (i == 18)
                                                {
                                                    item.other18 = Value;
                                                }
                                                else if (i == 19)
                                                {
                                                    item.other19 = Value;
                                                }
                                                else if (i == 20)
                                                {
                                                    item.other20 = Value;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Every search result is added here, and the shared pass below decides which
                    // survive.
                    foundItems.items.Add(item);
                }
            }

            // Now remove select items 

            bool keepItem = false;
            // keepItem becomes true when any entry has a uid. In that case, entries without a uid
            // are dropped instead of taking their uid from cn.
            foreach (SecurityLdapItem item in foundItems.items)
            {
                if (item.uid.Length > 0)
                {
                    keepItem = true;
                    break;
                }
            }

            SecurityLdapList keptItems = new SecurityLdapList();

            foreach (SecurityLdapItem item in foundItems.items)
            {
                // Without '[RAW]', an entry needs a uid, or a cn when no entry has a uid. A
                // cn-only entry with no sn gets uid = cn. Example: a single result {uid:'',
                // cn:'bob', sn:''} gets uid 'bob' and is kept; the same entry alongside one with a
                // uid is dropped.
                if (!catRaw)
                {

                    if (keepItem && item.uid.Length == 0)
                    {
                        continue;
                    }

                    if (item.uid.Length == 0 && item.cn.Length == 0)
                    {
                        continue;
                    }

                    if (item.uid.Length == 0 && item.cn.Length > 0 && item.sn.Length == 0) // google items
                    {
                        item.uid = item.cn;
                    }

                    if (item.uid.Length == 0)
                    {
                        continue;
                    }
                }

                keptItems.items.Add(item);
            }

            return keptItems;
        }

        /// <summary>
        /// Escapes the five characters that are special in LDAP search filters as a backslash plus
        /// two hex digits. The backslash is done first, so the added escapes are not escaped again.
        /// Example: 'a*(b)' becomes 'a\2a\28b\29'. Null becomes an empty string.
        /// </summary>
        static string LdapFilterEscape(string value)
        {
            if (value == null)
            {
                return "";
            }
            return value.Replace("\\", "\\5c").Replace("*", "\\2a").Replace("(", "\\28").Replace(")", "\\29").Replace("\0", "\\00");
        }

        #endregion

        #region Impersonate
        /// <summary>
        /// Shows the required pairing on one instance: impersonate, do the work, then undo.
        /// </summary>
        public void TestSample()
        {
            if (WindowsImpersonateUser("username", "domain", "password"))
            {
                // insert code that uses the variables

                WindowsImpersonateUndo();
            }
        }

        /// <summary>
        /// Context of this instance's impersonation. WindowsImpersonateUndo() calls Undo on it,
        /// which throws while no impersonation has succeeded on this instance.
        /// </summary>
        public System.Security.Principal.WindowsImpersonationContext _impersonationContext;

        /// <summary>
        /// Logs the user on through LogonUserA as an interactive logon with the default provider (2
        /// and 0). It then duplicates the token at impersonation level 2 and impersonates it on the
        /// calling thread, keeping the context in _impersonationContext. RevertToSelf first ends
        /// any impersonation already on the thread. Both handles are closed before each return.
        /// False means logon, duplication or impersonation failed, with no reason given.
        /// </summary>
        public bool WindowsImpersonateUser(string userName, string domain, string password)
        {
            System.Security.Principal.WindowsIdentity tempWindowsIdentity;


            IntPtr token = IntPtr.Zero;
            IntPtr tokenDuplicate = IntPtr.Zero;


            // If RevertToSelf fails, nothing further is tried and the method returns false.
            if (RevertToSelf())
            {
                if (LogonUserA(userName, domain, password, 2, 0, ref token) != 0)
                {
                    if (DuplicateToken(token, 2, ref tokenDuplicate) != 0)
                    {
                        tempWindowsIdentity = new System.Security.Principal.WindowsIdentity(tokenDuplicate);
                        _impersonationContext = tempWindowsIdentity.Impersonate();
                        if (_impersonationContext != null)
                        {
                            CloseHandle(token);
                            CloseHandle(tokenDuplicate);
                            return true;
                        }
                    }
                }
            }

            if (token != IntPtr.Zero)
            {
                CloseHandle(token);
            }

            if (tokenDuplicate != IntPtr.Zero)
            {
                CloseHandle(tokenDuplicate);
            }


            return false;
        }
        #endregion


        /// <summary>
        /// The logon type and provider values that the calls below pass as 2 and 0.
        /// </summary>
        const int LOGON32_LOGON_INTERACTIVE = 2;
        const int LOGON32_PROVIDER_DEFAULT = 0;


        /// <summary>
        /// The ANSI form of LogonUser. It returns non-zero on success and writes a token handle
        /// that the caller must close with CloseHandle.
        /// </summary>
        [DllImport("advapi32.dll")]
        static extern int LogonUserA(String lpszUserName, String lpszDomain, String lpszPassword, int dwLogonType, int dwLogonProvider, ref IntPtr phToken);
        /// <summary>
        /// Creates an impersonation token from the logon token. Level 2, passed everywhere in this
        /// class, is SecurityImpersonation.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern int DuplicateToken(IntPtr hToken, int impersonationLevel, ref IntPtr hNewToken);

        /// <summary>
        /// Ends any impersonation on the calling thread, so the code that follows runs as the
        /// process identity.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool RevertToSelf();

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        extern static bool CloseHandle(IntPtr handle);



        /// <summary>
        /// Credentials that WindowsUserValid has accepted are held as tab-wrapped entries in one
        /// string. The whole string is cleared when its one-minute window passes, not entry by
        /// entry.
        /// </summary>
        static DateTime _cacheWindowsUserValidExpires = DateTime.Now;
        static string _cacheWindowsUserValidBuffer = "";

        public static bool WindowsLooksLikeUserDomain(string userName)
        {
            if (userName == null || userName.Length < 3)
            {
                return false;
            }

            if (userName.StartsWith("+"))
            {
                return false;
            }
            if (userName.StartsWith("\\"))
            {
                return false;
            }
            if (userName.StartsWith("@"))
            {
                return false;
            }
            if (userName.EndsWith("+"))
            {
                return false;
            }
            if (userName.EndsWith("\\"))
            {
                return false;
            }
            if (userName.EndsWith("@"))
            {
                return false;
            }

            if (userName.Contains("+"))
            {
                userName = Strings.MidZ(userName, 0, userName.IndexOf("+"));
                if (userName.Length < 3)
                {
                    return false;
                }
            }

            if (userName.Contains("\\"))
            {
                return true;
            }

            if (userName.Contains("@"))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Requires a '+' that is not first, not last and not doubled, then applies the domain
        /// shape test to the part before the first '+'. Example: 'dom\bob+dom\g1' passes and
        /// 'dom\bob++g' fails.
        /// </summary>
        public static bool WindowsLooksLikeUserPlusGroups(string userName)
        {
            if (userName == null || userName.Length < 3)
            {
                return false;
            }


            if (!userName.Contains("+"))
            {
                return false;
            }
            if (userName.StartsWith("+"))
            {
                return false;
            }
            if (userName.EndsWith("+"))
            {
                return false;
            }
            if (userName.Contains("++"))
            {
                return false;
            }

            return WindowsLooksLikeUserDomain(userName);
        }

        public static bool WindowsUserValid(string domainAndUserName, string password)
        {
            if (domainAndUserName == null || password == null)
            {
                return false;
            }

            if (domainAndUserName.Contains("\\"))
            {
                int iLen = domainAndUserName.IndexOf("\\");

                string domain = Strings.MidZ(domainAndUserName, 0, iLen).Trim();
                string userName = Strings.MidZ(domainAndUserName, iLen + 1, 100).Trim();

                return WindowsUserValid(userName, domain, password);
            }
            if (domainAndUserName.Contains("@"))
            {
                int iLen = domainAndUserName.IndexOf("@");

                string userName = Strings.MidZ(domainAndUserName, 0, iLen).Trim();
                string domain = Strings.MidZ(domainAndUserName, iLen + 1, 100).Trim();

                return WindowsUserValid(userName, domain, password);
            }

            return false;
        }

        /// <summary>
        /// The validation methods allowed by the registry value WindowsActiveDirectoryMethod,
        /// upper-cased and read once per process. Empty means all three are tried.
        /// </summary>
        static bool _windowsAdApiMethodCheckDone = false;
        static string _windowsAdApiMethod = "";

        /// <summary>
        /// Validates Windows credentials by trying, in order, a domain PrincipalContext, a machine
        /// PrincipalContext and a Win32 logon, and returns true at the first success. A registry
        /// value containing DOMAIN, MACHINE or WIN32 enables that method; for example,
        /// 'MACHINE,WIN32' skips the domain check. An exception in any step is swallowed and the
        /// next step runs. A final failure is logged with event id 3335.
        /// </summary>
        public static bool WindowsUserValid(string userName, string domain, string password) // TraceEventId:3335
        {

            if (userName == null || domain == null || password == null)
            {
                return false;
            }


            // Each entry includes both lengths and the password, wrapped in tabs, so a match needs
            // the same user, domain and password exactly. Example: user 'bob', domain 'DOM' and
            // password 'pw' give '\t3_3_bob_DOM_pw\t'.
            string cacheString = "\t" + userName.Length + "_" + domain.Length + "_" + userName + "_" + domain + "_" + password + "\t";

            // When the window has passed, the buffer is emptied and a new minute starts. The
            // lookup is skipped on that call, so these credentials are checked again.
            if (DateTime.Now > _cacheWindowsUserValidExpires)
            {
                // Expires every minute ...
                _cacheWindowsUserValidBuffer = "";
                _cacheWindowsUserValidExpires = DateTime.Now.Add(new TimeSpan(0, 1, 0));
            }
            else
            {
                if (_cacheWindowsUserValidBuffer.Length > 0)
                {
                    if (_cacheWindowsUserValidBuffer.Contains(cacheString))
                    {
                        return true; // Only caches when true, always tries when false
                    }
                }
            }


            // The flag is set before the read, so a failed read still counts as done and the empty
            // setting, which tries every method, stays in force.
            if (!_windowsAdApiMethodCheckDone)
            {
                _windowsAdApiMethodCheckDone = true;
                try
                {
                    string sSetting;

                    if (WinRegistry.RegFind(WinRegistry.RegCatetory.LocalMachine, @"Software\JalraNex", "WindowsActiveDirectoryMethod", out sSetting, ""))
                    {
                        _windowsAdApiMethod= sSetting.Trim().ToUpper();
                    }
                    else
                    {
                        _windowsAdApiMethod = "";
                    }
                }
                catch
                {
                    _windowsAdApiMethod = "";
                }
            }


            try
            {
                if (_windowsAdApiMethod.Length == 0 || _windowsAdApiMethod.Contains("DOMAIN"))
                {
                    using (PrincipalContext context = new PrincipalContext(ContextType.Domain))
                    {

                        string domainUserName = userName;

                        if (domain.Length == 0)
                        {
                            domainUserName = @".\" + domainUserName;
                        }
                        else
                        {
                            domainUserName = domain + @"\" + domainUserName;
                        }

                        if (context.ValidateCredentials(domainUserName, password))
                        {
                            _cacheWindowsUserValidBuffer += cacheString;
                            return true;
                        }
                    }
                }
            }
            catch
            {
                // The LOGON failure:  unknown user name or bad password error message  can be safely ignored.
            }

            try
            {
                // Machine check for local accounts. The domain prefix is added only when a domain
                // was given.
                if (_windowsAdApiMethod.Length == 0 || _windowsAdApiMethod.Contains("MACHINE"))
                {
                    using (PrincipalContext context = new PrincipalContext(ContextType.Machine))
                    {

                        string domainUserName = userName;
                        if (domain.Length > 0)
                        {
                            domainUserName = domain + @"\" + domainUserName;
                        }

                        if (context.ValidateCredentials(domainUserName, password))
                        {
                            _cacheWindowsUserValidBuffer += cacheString;
                            return true;
                        }
                    }
                }
            }
            catch
            {
                // The LOGON failure:  unknown user name or bad password error message  can be safely ignored.
            }

            try
            {
                // Win32 fallback: a successful logon and duplication is enough. Both tokens are
                // closed at once and no one is impersonated, but RevertToSelf still ends any
                // impersonation on this thread.
                if (_windowsAdApiMethod.Length == 0 || _windowsAdApiMethod.Contains("WIN32"))
                {
                    IntPtr token = IntPtr.Zero;
                    IntPtr tokenDuplicate = IntPtr.Zero;

                    if (RevertToSelf())
                    {
                        if (LogonUserA(userName, domain, password, 2, 0, ref token) != 0)
                        {
                            if (DuplicateToken(token, 2, ref tokenDuplicate) != 0)
                            {
                                CloseHandle(token);
                                CloseHandle(tokenDuplicate);

                                _cacheWindowsUserValidBuffer += cacheString;

                                return true;
                            }
                        }
                    }

                    if (token != IntPtr.Zero)
                    {
                        CloseHandle(token);
                    }
                    if (tokenDuplicate != IntPtr.Zero)
                    {
                        CloseHandle(tokenDuplicate);
                    }
                }
            }
            catch
            {
            }





            try
            {
                // Records the domain and user, with the password replaced by one '*' per
                // character.
                galrarix.Debug.Log.Information("WindowsUserValid", "AD User is invalid" +
                    "\r\nDOMAIN: " + domain + "\r\nUSER: " + userName + "\r\nPWD: " + new string('*', password.Length), 3335);
            }
            catch { }

            return false;

        }

        /// <summary>
        /// Collects group names for a user and stops at the first source that yields any. First
        /// come the group SIDs of a logon token, translated to account names, only when a password
        /// is given. Then GetGroups and then GetAuthorizationGroups on the machine context, and
        /// then the same on the domain context. Errors are swallowed at every step, so an empty
        /// list means no source returned a name.
        /// </summary>
        public static List<string> WindowsUserGroupsGet(string userName, string domain, string password)
        {
            List<string> list = new List<string>();
            if (password != null)
            {
                try
                {
                    WindowsIdentity identity = WindowsUserIdentityGet(userName, domain, password);

                    if (identity != null)
                    {

                        for (int i = 0; i < identity.Groups.Count; i++)
                        {
                            try
                            {
                                // A SID that cannot be translated to an account name is skipped on
                                // its own.
                                list.Add(identity.Groups[i].Translate(typeof(NTAccount)).ToString());
                            }
                            catch
                            {
                            }
                        }

                        if (list.Count > 0)
                        {
                            return list;
                        }
                    }
                }
                catch
                {
                }
            }



            try
            {
                using (PrincipalContext context = new PrincipalContext(ContextType.Machine))
                {

                    string domain2 = userName;


                    if (domain.Length > 0)
                    {
                        domain2 = domain + @"\" + userName;
                    }


                    UserPrincipal user =
                       UserPrincipal.FindByIdentity(context, IdentityType.SamAccountName, domain2);

                    try
                    {
                        PrincipalSearchResult<Principal> groups = user.GetGroups();

                        foreach (Principal item in groups)
                        {

                            try
                            {
                                if (item.Name != null && item.Name.Length > 0)
                                {
                                    // Names without a backslash are prefixed with the context's
                                    // ConnectedServer.
                                    if (item.Name.Contains("\\"))
                                        list.Add(item.Name);

                                    else
                                        list.Add(context.ConnectedServer + "\\" + item.Name);
                                }
                            }
                            catch { }
                        }
                    }
                    catch { }

                    if (list.Count > 0)
                    {
                        return list;
                    }

                    // Runs only when GetGroups yielded nothing. DisplayName is preferred, and
                    // SamAccountName is used when DisplayName is null.
                    PrincipalSearchResult<Principal> groups2 = user.GetAuthorizationGroups();
                    foreach (Principal item in groups2)
                    {
                        try
                        {
                            if (item.DisplayName != null)
                            {
                                list.Add(context.ConnectedServer + "\\" + item.DisplayName);
                            }
                            else if (item.SamAccountName != null)
                            {
                                list.Add(context.ConnectedServer + "\\" + item.SamAccountName);
                            }
                        }
                        catch { }
                    }

                    if (list.Count > 0)
                    {
                        return list;
                    }
                }
            }
            catch { }


            try
            {
                using (PrincipalContext context = new PrincipalContext(ContextType.Domain))
                {
                    string domain2 = userName;

                    if (domain.Length > 0)
                    {
                        domain2 = domain + @"\" + userName;
                    }


                    UserPrincipal user =
                       UserPrincipal.FindByIdentity(context, IdentityType.SamAccountName, domain2);

                    try
                    {
                        PrincipalSearchResult<Principal> groups = user.GetGroups();

                        foreach (Principal item in groups)
                        {

                            try
                            {
                                if (item.Name != null && item.Name.Length > 0)
                                {
                                    if (item.Name.Contains("\\"))
                                        list.Add(item.Name);

                                    else
                                        list.Add(context.ConnectedServer + "\\" + item.Name);
                                }
                            }
                            catch { }
                        }
                    }
                    catch { }

                    if (list.Count > 0)
                    {
                        return list;
                    }


                    PrincipalSearchResult<Principal> groups2 = user.GetAuthorizationGroups();
                    foreach (Principal item in groups2)
                    {
                        try
                        {
                            if (item.DisplayName != null)
                            {
                                list.Add(context.ConnectedServer + "\\" + item.DisplayName);
                            }
                            else if (item.SamAccountName != null)
                            {
                                list.Add(context.ConnectedServer + "\\" + item.SamAccountName);
                            }
                        }
                        catch { }
                    }

                    if (list.Count > 0)
                    {
                        return list;
                    }

                }
            }
            catch { }

            return list;


        }

        /// <summary>
        /// The PrincipalContext steps of WindowsUserGroupsGet without the token step, reusing a
        /// context passed by reference so that a caller listing many users opens it once. A null
        /// context becomes a machine context. The domain step then runs only when the caller passed
        /// a domain context or the machine context could not be created.
        /// </summary>
        public static List<string> WindowsUserGroupsGetCached(string userName, string domain, ref PrincipalContext context)
        {
            List<string> list = new List<string>();

            try
            {
                if (context == null)
                {
                    context = new PrincipalContext(ContextType.Machine);
                }

                if (context != null && context.ContextType == ContextType.Machine )
                {

                    string domain2 = userName;


                    if (domain.Length > 0)
                    {
                        domain2 = domain + @"\" + userName;
                    }


                    UserPrincipal user =
                       UserPrincipal.FindByIdentity(context, IdentityType.SamAccountName, domain2);

                    // A null UserPrincipal makes GetGroups throw into this inner catch, and then
                    // GetAuthorizationGroups throws into the outer one.
                    try
                    {
                        PrincipalSearchResult<Principal> groups = user.GetGroups();

                        foreach (Principal item in groups)
                        {

                            try
                            {
                                if (item.Name != null && item.Name.Length > 0)
                                {
                                    if (item.Name.Contains("\\"))
                                        list.Add(item.Name);

                                    else
                                        list.Add(context.ConnectedServer + "\\" + item.Name);
                                }
                            }
                            catch { }
                        }
                    }
                    catch { }

                    if (list.Count > 0)
                    {
                        return list;
                    }

                    PrincipalSearchResult<Principal> groups2 = user.GetAuthorizationGroups();
                    foreach (Principal item in groups2)
                    {
                        try
                        {
                            if (item.DisplayName != null)
                            {
                                list.Add(context.ConnectedServer + "\\" + item.DisplayName);
                            }
                            else if (item.SamAccountName != null)
                            {
                                list.Add(context.ConnectedServer + "\\" + item.SamAccountName);
                            }
                        }
                        catch { }
                    }

                    if (list.Count > 0)
                    {
                        return list;
                    }
                }
            }
            catch { }

            try
            {
                // Reached with a null context only when creating the machine context above failed.
                if (context == null)
                {
                    context = new PrincipalContext(ContextType.Domain);
                }

                if (context != null && context.ContextType == ContextType.Domain)
                {
                    string domain2 = userName;

                    if (domain.Length > 0)
                    {
                        domain2 = domain + @"\" + userName;
                    }


                    UserPrincipal user =
                       UserPrincipal.FindByIdentity(context, IdentityType.SamAccountName, domain2);

                    try
                    {
                        PrincipalSearchResult<Principal> groups = user.GetGroups();

                        foreach (Principal item in groups)
                        {

                            try
                            {
                                if (item.Name != null && item.Name.Length > 0)
                                {
                                    if (item.Name.Contains("\\"))
                                        list.Add(item.Name);

                                    else
                                        list.Add(context.ConnectedServer + "\\" + item.Name);
                                }
                            }
                            catch { }
                        }
                    }
                    catch { }

                    if (list.Count > 0)
                    {
                        return list;
                    }


                    PrincipalSearchResult<Principal> groups2 = user.GetAuthorizationGroups();
                    foreach (Principal item in groups2)
                    {
                        try
                        {
                            if (item.DisplayName != null)
                            {
                                list.Add(context.ConnectedServer + "\\" + item.DisplayName);
                            }
                            else if (item.SamAccountName != null)
                            {
                                list.Add(context.ConnectedServer + "\\" + item.SamAccountName);
                            }
                        }
                        catch { }
                    }

                    if (list.Count > 0)
                    {
                        return list;
                    }

                }
            }
            catch { }

            return list;
        }

        /// <summary>
        /// Logs the user on and returns a WindowsIdentity built from the duplicated token, or null
        /// on any failure. It calls RevertToSelf first, which ends impersonation on this thread as
        /// a side effect. The handles are closed once the identity is built; WindowsIdentity holds
        /// its own copy of the token.
        /// </summary>
        public static WindowsIdentity WindowsUserIdentityGet(string userName, string domain, string password)
        {

            IntPtr token = IntPtr.Zero;
            IntPtr tokenDuplicate = IntPtr.Zero;

            try
            {
                if (RevertToSelf())
                {
                    if (LogonUserA(userName, domain, password, 2, 0, ref token) != 0)
                    {
                        if (DuplicateToken(token, 2, ref tokenDuplicate) != 0)
                        {
                            WindowsIdentity tempWindowsIdentity = new WindowsIdentity(tokenDuplicate);

                            CloseHandle(token);
                            CloseHandle(tokenDuplicate);

                            return tempWindowsIdentity;
                        }
                    }
                }

                if (token != IntPtr.Zero)
                {
                    CloseHandle(token);
                }

                if (tokenDuplicate != IntPtr.Zero)
                {
                    CloseHandle(tokenDuplicate);
                }
            }
            catch { }

            return null;
        }


        /// <summary>
        /// Static form of impersonation. The caller receives the context and must pass it to
        /// WindowsImpersonateUndo(context) when done. impersonationContext is null on failure.
        /// </summary>
        public static bool WindowsImpersonateUser(string userName, string domain, string password, out System.Security.Principal.WindowsImpersonationContext impersonationContext)
        {
            System.Security.Principal.WindowsIdentity tempWindowsIdentity;


            IntPtr token = IntPtr.Zero;
            IntPtr tokenDuplicate = IntPtr.Zero;

            impersonationContext = null;

            if (RevertToSelf())
            {
                if (LogonUserA(userName, domain, password, 2, 0, ref token) != 0)
                {
                    if (DuplicateToken(token, 2, ref tokenDuplicate) != 0)
                    {
                        tempWindowsIdentity = new System.Security.Principal.WindowsIdentity(tokenDuplicate);
                        impersonationContext = tempWindowsIdentity.Impersonate();
                        if (impersonationContext != null)
                        {
                            CloseHandle(token);
                            CloseHandle(tokenDuplicate);

                            return true;
                        }
                    }
                }
            }

            if (token != IntPtr.Zero)
            {
                CloseHandle(token);
            }

            if (tokenDuplicate != IntPtr.Zero)
            {
                CloseHandle(tokenDuplicate);
            }


            return false;
        }

        /// <summary>
        /// Ends the impersonation held by the given context. A null context throws.
        /// </summary>
        public static void WindowsImpersonateUndo(WindowsImpersonationContext impersonationContext)
        {
            impersonationContext.Undo();
        }

        /// <summary>
        /// Ends this instance's impersonation. Calling it before a successful
        /// WindowsImpersonateUser throws.
        /// </summary>
        public void WindowsImpersonateUndo()
        {
            _impersonationContext.Undo();
        }

        /// <summary>
        /// Test if we can logon as windows user in windows domain, to test the login.
        /// </summary>
        public static WindowsImpersonationContext _impersonationContextNow = null;

        /// <summary>
        /// Variant that keeps its context in a static field. Any earlier impersonation held there
        /// is undone first. The user is then impersonated until WindowsImpersonateUndoNow is
        /// called. Impersonation applies to the calling thread, while the field is shared by every
        /// thread.
        /// </summary>
        public static bool WindowsImpersonateUserNow(string userName, string domain, string password)
        {

            IntPtr token = IntPtr.Zero;
            IntPtr tokenDuplicate = IntPtr.Zero;

            WindowsImpersonateUndoNow();
            if (RevertToSelf())
            {
                if (LogonUserA(userName, domain, password, 2, 0, ref token) != 0)
                {
                    if (DuplicateToken(token, 2, ref tokenDuplicate) != 0)
                    {
                        WindowsIdentity tempWindowsIdentity = new WindowsIdentity(tokenDuplicate);
                        _impersonationContextNow = tempWindowsIdentity.Impersonate();
                        if (_impersonationContextNow != null)
                        {
                            CloseHandle(token);
                            CloseHandle(tokenDuplicate);

                            return true;
                        }
                    }
                }
            }

            if (token != IntPtr.Zero)
            {
                CloseHandle(token);
            }
            if (tokenDuplicate != IntPtr.Zero)
            {
                CloseHandle(tokenDuplicate);
            }


            return false;
        }

        /// <summary>
        /// Does nothing when no context is held; otherwise it undoes the context and clears the
        /// field, so a second call does nothing.
        /// </summary>
        public static void WindowsImpersonateUndoNow()
        {
            if (_impersonationContextNow != null)
            {
                _impersonationContextNow.Undo();
                _impersonationContextNow = null;
            }
        }

        /// <summary>
        /// Enumerates the children of the WinNT: provider root and returns the names of those whose
        /// schema class is 'domain', compared in lower case.
        /// </summary>
        public static ArrayList WindowsDomainListGet()
        {

            ArrayList result = new ArrayList();

            DirectoryEntry root = new DirectoryEntry();
            root.Path = "WinNT:";

            // Filter for domains by looking at the children in the tree.
            foreach (DirectoryEntry loopEntry in root.Children)
            {
                if (loopEntry.SchemaClassName.ToLower().Equals("domain"))
                {
                    // We have a domain.
                    result.Add(loopEntry.Name);
                }
            }

            return result;
        }

        public static ArrayList WindowsUserListGet(string domain)
        {
            ArrayList result = new ArrayList();

            if (domain.Trim().Length == 0)
                domain = System.Environment.MachineName;

            // Create a DE for the domain (or server).
            DirectoryEntry forest = new DirectoryEntry("WinNT://" + domain.Trim());

            // Search through the child objects to look for users.
            foreach (DirectoryEntry entry in forest.Children)
            {

                try
                {
                    if (entry.SchemaClassName.ToLower().Equals("user"))
                    {
                        // We found a user.
                        result.Add(entry.Name);
                    }
                }
                catch { }
            }

            return result;
        }

        /// <summary>
        /// Lists group names the same way as the user listing, with the same machine-name default
        /// and skipping of unreadable children.
        /// </summary>
        public static ArrayList WindowsGroupListGet(string domain)
        {

            ArrayList result = new ArrayList();

            if (domain.Trim().Length == 0)
                domain = System.Environment.MachineName;

            // Create a DE for the domain (or server).
            DirectoryEntry forest = new DirectoryEntry("WinNT://" + domain.Trim());

            // Search through the child objects to look for groups.
            foreach (DirectoryEntry entry in forest.Children)
            {

                try
                {
                    if (entry.SchemaClassName.ToLower().Equals("group"))
                    {
                        // We found a group.
                        result.Add(entry.Name);
                    }
                }
                catch { }
            }

            return result;
        }



        /// <summary>
        /// Lists users and groups together. Unlike the separate listings, a child whose class
        /// cannot be read throws to the caller.
        /// </summary>
        public static ArrayList WindowsUserAndGroupListGet(string domain)
        {
            ArrayList result = new ArrayList();

            if (domain.Trim().Length == 0)
                domain = System.Environment.MachineName;

            // Create a DE for the domain (or server).
            DirectoryEntry forest = new DirectoryEntry("WinNT://" + domain.Trim());

            // Search through the child objects to look for users and groups.
            foreach (DirectoryEntry entry in forest.Children)
            {
                if (entry.SchemaClassName.ToLower().Equals("user") || entry.SchemaClassName.ToLower().Equals("group"))
                {
                    result.Add(entry.Name);
                }
            }

            return result;
        }

        public static SecurityWindowsList WindowsUserAndGroupListExtendedGet(string domain, bool getUsers, bool getGroups, bool getMemeberOf, string getFieldsList)
        {
            SecurityWindowsList userAndGroups = new SecurityWindowsList();

            if (domain.Trim().Length == 0)
                domain = System.Environment.MachineName;

            // Create a DE for the domain (or server).
            DirectoryEntry forest = new DirectoryEntry("WinNT://" + domain.Trim());

            string sExt = "";

            string[] listDataExt = null;

            // getFieldsList is normalised to start with a comma so names start at index 1. For
            // example, 'dept,site' gives ['', 'dept', 'site'], and 'site' maps to other2.
            if (getFieldsList != null && getFieldsList.Length > 0)
            {
                sExt = getFieldsList.Replace(" ", "");
                if (sExt.Length > 0 && !sExt.StartsWith(","))
                {
                    sExt = "," + sExt;
                }

                listDataExt = sExt.Split(',');
            }


            SecurityWindowsItem item = new SecurityWindowsItem();

            // Shared across iterations: the context for group lookups, the directory context for
            // extra fields, and grpGotError, which stops any further attempt to create the
            // directory context once an error has occurred.
            PrincipalContext context = null;
            UserPrincipal user = null;
            PrincipalContext dirContext = null;
            bool grpGotError = false;

            int key = 0;
            // Search through the child objects to look for users.
            foreach (DirectoryEntry entry in forest.Children)
            {
                key = 0;

                try
                {
                    // key is 1 for a user, 2 for a group and 0 for anything else, which is
                    // skipped. Types that were not requested are skipped too.
                    if (entry.SchemaClassName.ToLower().Equals("user"))
                    {
                        if (!getUsers) continue;
                        // We found a user.
                        key = 1;
                    }
                    if (entry.SchemaClassName.ToLower().Equals("group"))
                    {
                        if (!getGroups) continue;
                        // We found a group
                        key = 2;
                    }
                    if (key == 0) continue;

                    item = new SecurityWindowsItem();
                    item.name = entry.Name;
                    item.domain = domain;
                    // The account is always 'domain\name', using the domain as passed or the
                    // machine name.
                    item.account = domain + @"\" + item.name;
                    if (key == 1)
                    {
                        item.category = "USER";
                        if (getMemeberOf)
                        {
                            try
                            {
                                // One PrincipalContext is reused across all users through ref; the
                                // called method decides which context type it keeps.
                                List<string> memberGroups = Security.WindowsUserGroupsGetCached(item.name, item.domain, ref context);
                                for (int j = 0; j < memberGroups.Count; j++)
                                {
                                    if (item.memberOf.Length > 0)
                                    {
                                        item.memberOf = item.memberOf + ";" + memberGroups[j];
                                    }
                                    else
                                    {
                                        item.memberOf = memberGroups[j];
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    else
                    {
                        item.category = "GROUP";
                    }

                    try
                    {
                        if (sExt.Length > 0)
                        {
                            // A directory context is only tried for a name other than this
                            // machine. For this machine user stays null, and only WinNT properties
                            // fill the extra fields.
                            if (dirContext == null && !grpGotError && !Environment.MachineName.Equals(domain.Trim(), StringComparison.OrdinalIgnoreCase))
                            {
                                dirContext = new PrincipalContext(ContextType.Domain, domain.Trim());
                            }

                            if (dirContext != null)
                            {
                                // Looked up by name for every entry, groups included. An exception
                                // sets grpGotError, which only blocks creating a context; a
                                // context that already exists is still used for later entries.
                                user = UserPrincipal.FindByIdentity(dirContext, item.name);
                            }
                            else
                            {
                                user = null;
                            }
                        }
                    }
                    catch 
                    {
                        user = null;
                        grpGotError = true;
                    }


                    foreach (System.DirectoryServices.PropertyValueCollection entryPops in entry.Properties)
                    {
                        if (entryPops.Value != null)
                        {
                            string sx = Strings.FormatObject(entryPops.Value);

                            // A FormatObject result of 'System.Byte[]' marks a byte array, which
                            // is re-encoded with HexEncodeByte.
                            if (sx != null && sx.Equals("System.Byte[]"))
                            {
                                try
                                {
                                    sx = Strings.HexEncodeByte((byte[])entryPops.Value);
                                }
                                catch
                                {
                                }
                            }

                            // FullName and Description overwrite on each match, while the first
                            // property containing 'mail' or 'phone' fills those fields.
                            if (entryPops.PropertyName.Equals("FullName", StringComparison.OrdinalIgnoreCase))
                            {
                                item.fullName = sx;
                            }
                            else if (entryPops.PropertyName.Equals("Description", StringComparison.OrdinalIgnoreCase))
                            {
                                item.description = sx;
                            }
                            else if (entryPops.PropertyName.ToLower().Contains("mail"))
                            {
                                if (item.email.Length == 0)
                                {
                                    item.email = sx;
                                }
                            }
                            else if (entryPops.PropertyName.ToLower().Contains("phone"))
                            {
                                if (item.phone.Length == 0)
                                {
                                    item.phone = sx;
                                }
                            }

                            // Extra fields match ignoring case. The k-th name in getFieldsList
                            // fills otherk, up to other30.
                            if (sExt.Length > 0 && (sExt + ",").ToLower().Contains("," + entryPops.PropertyName.ToLower() + ",") && listDataExt.Length > 1)
                            {
                                for (int i = 1; i < listDataExt.Length; i++)
                                {
                                    if (listDataExt[i].Length > 0)
                                    {
                                        if (entryPops.PropertyName.Equals(listDataExt[i], StringComparison.OrdinalIgnoreCase))
                                        {
                                            if (i == 1)
                                            {
                                                item.other1 = sx;
                                            }
                                            else if (i == 2)
                                            {
                                                item.other2 = sx;
                                            }
                                            else if (i == 3)
                                            {
                                                item.other3 = sx;
                                            }
                                            else if (i == 4)
                                            {
                                                item.other4 = sx;
                                            }
                                            else if (i == 5)
                                            {
                                                item.other5 = sx;
                                            }
                                            else if (i == 6)
                                            {
                                                item.other6 = sx;
                                            }
                                            else if (i == 7)
                                            {
                                                item.other7 = sx;
                                            }
                                            else if (i == 8)
                                            {
                                                item.other8 = sx;
                                            }
                                            else if (i == 9)
                                            {
                                                item.other9 = sx;
                                            }
                                            else if (i == 10)
                                            {
                                                item.other10 = sx;
                                            }
                                            else if (i == 11)
                                            {
                                                item.other11 = sx;
                                            }
                                            else if (i == 12)
                                            {
                                                item.other12 = sx;
                                            }
                                            else if (i == 13)
                                            {
                                                item.other13 = sx;
                                            }
                                            else if (i == 14)
                                            {
                                                item.other14 = sx;
                                            }
                                            else if (i == 15)
                                            {
                                                item.other15 = sx;
                                            }
                                            else if (i == 16)
                                            {
                                                item.other16 = sx;
                                            }
                                            else if (i == 17)
                                            {
                                                item.other17 = sx;
                                            }
                                            else if (i == 18)
                                            {
                                                item.other18 = sx;
                                            }
                                            else if (i == 19)
                                            {
                                                item.other19 = sx;
                                            }
                                            else if (i == 20)
                                            {
                                                item.other20 = sx;
                                            }
                                            else if (i == 21)
                                            {
                                                item.other21 = sx;
                                            }
                                            else if (i == 22)
                                            {
                                                item.other22 = sx;
                                            }
                                            else if (i == 23)
                                            {
                                                item.other23 = sx;
                                            }
                                            else if (i == 24)
                                            {
                                                item.other24 = sx;
                                            }
                                            else if (i == 25)
                                            {
                                                item.other25 = sx;
                                            }
                                            else if (i == 26)
                                            {
                                                item.other26 = sx;
                                            }
                                            else if (i == 27)
                                            {
                                                item.other27 = sx;
                                            }
                                            else if (i == 28)
                                            {
                                                item.other28 = sx;
                                            }
                                            else if (i == 29)
                                            {
                                                item.other29 = sx;
                                            }
                                            else if (i == 30)
                                            {
                                                item.other30 = sx;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }

                    // For the same extra field, directory values replace WinNT values, but only
                    // when they are non-empty.
                    if (user != null && sExt.Length > 0)
                    {
                        for (int i = 1; i < listDataExt.Length; i++)
                        {
                            if (listDataExt[i].Length > 0)
                            {
                                string value = PrincipalGetProperty(user, listDataExt[i].Trim());

                                if (value.Length > 0)
                                {
                                    if (i == 1)
                                    {
                                        item.other1 = value;
                                    }
                                    else if (i == 2)
                                    {
                                        item.other2 = value;
                                    }
                                    else if (i == 3)
                                    {
                                        item.other3 = value;
                                    }
                                    else if (i == 4)
                                    {
                                        item.other4 = value;
                                    }
                                    else if (i == 5)
                                    {
                                        item.other5 = value;
                                    }
                                    else if (i == 6)
                                    {
                                        item.other6 = value;
                                    }
                                    else if (i == 7)
                                    {
                                        item.other7 = value;
                                    }
                                    else if (i == 8)
                                    {
                                        item.other8 = value;
                                    }
                                    else if (i == 9)
                                    {
                                        item.other9 = value;
                                    }
                                    else if (i == 10)
                                    {
                                        item.other10 = value;
                                    }
                                    else if (i == 11)
                                    {
                                        item.other11 = value;
                                    }
                                    else if (i == 12)
                                    {
                                        item.other12 = value;
                                    }
                                    else if (i == 13)
                                    {
                                        item.other13 = value;
                                    }
                                    else if (i == 14)
                                    {
                                        item.other14 = value;
                                    }
                                    else if (i == 15)
                                    {
                                        item.other15 = value;
                                    }
                                    else if (i == 16)
                                    {
                                        item.other16 = value;
                                    }
                                    else if (i == 17)
                                    {
                                        item.other17 = value;
                                    }
                                    else if (i == 18)
                                    {
                                        item.other18 = value;
                                    }
                                    else if (i == 19)
                                    {
                                        item.other19 = value;
                                    }
                                    else if (i == 20)
                                    {
                                        item.other20 = value;
                                    }
                                    else if (i == 21)
                                    {
                                        item.other21 = value;
                                    }
                                    else if (i == 22)
                                    {
                                        item.other22 = value;
                                    }
                                    else if (i == 23)
                                    {
                                        item.other23 = value;
                                    }
                                    else if (i == 24)
                                    {
                                        item.other24 = value;
                                    }
                                    else if (i == 25)
                                    {
                                        item.other25 = value;
                                    }
                                    else if (i == 26)
                                    {
                                        item.other26 = value;
                                    }
                                    else if (i == 27)
                                    {
                                        item.other27 = value;
                                    }
                                    else if (i == 28)
                                    {
                                        item.other28 = value;
                                    }
                                    else if (i == 29)
                                    {
                                        item.other29 = value;
                                    }
                                    else if (i == 30)
                                    {
                                        item.other30 = value;
                                    }
                                }
                            }
                        }
                    }

                    // Fallbacks from the directory object: mail, then homePhone, then mobile.
                    if (user != null)
                    {
                        if (item.email.Length == 0)
                            item.email = PrincipalGetProperty(user, "mail");

                        if (item.phone.Length == 0)
                        {
                            item.phone = PrincipalGetProperty(user, "homePhone");
                            if (item.phone.Length == 0)
                            {
                                item.phone = PrincipalGetProperty(user, "mobile");
                            }
                        }

                    }

                    userAndGroups.items.Add(item);
                }
                catch
                {
                }
            }

            return userAndGroups;
        }

        /// <summary>
        /// Reads one property of a principal's underlying DirectoryEntry as text, with byte arrays
        /// hex-encoded through HexEncodeByte. Returns an empty string when the property is absent.
        /// The principal must be backed by a DirectoryEntry; otherwise de is null and the call
        /// throws.
        /// </summary>
        public static string PrincipalGetProperty(System.DirectoryServices.AccountManagement.Principal principal, string property)
        {
            DirectoryEntry de = principal.GetUnderlyingObject() as DirectoryEntry;

            if (de.Properties.Contains(property))
            {
                // PropertyValueCollection.Value returns a single object for one value and an
                // object array for several, so a multi-valued property becomes the text
                // 'System.Object[]'.
                string s = de.Properties[property].Value.ToString();
                if (s.Equals("System.Byte[]"))
                {
                    s = Strings.HexEncodeByte((byte[])de.Properties[property].Value);
                }
                return (s);
            }

            return ("");
        }


        public static ArrayList WindowsUserGroupMembershipList(string domain, string userName)
        {
            ArrayList result = new ArrayList();

            try
            {
                DirectoryEntry entry = new DirectoryEntry("LDAP://" + domain + "/CN=users,DC=" + domain + ",DC=com");
                DirectorySearcher searcher = new DirectorySearcher(entry, "(sAMAccountName=" + LdapFilterEscape(userName) + ")");

                SearchResult searchResult = searcher.FindOne();


                if (searchResult != null)
                {
                    DirectoryEntry objUser = new DirectoryEntry(searchResult.Path);

                    // Enumerate groups
                    foreach (object o in (IEnumerable)objUser.Invoke("Groups", new object[] { }))
                    {
                        DirectoryEntry objGroup = new DirectoryEntry(o);

                        if (objGroup.Name.ToString().StartsWith("CN="))
                        {
                            result.Add(Strings.MidZ(objGroup.Name.ToString(), 3, 1000));
                        }
                        else
                        {
                            result.Add(objGroup.Name);
                        }
                    }
                }
            }
            catch (System.Exception eX)
            {

                throw new System.Exception(eX.Message);
            }

            return result;
        }

        /// <summary>
        /// SID string of the current identity; while the thread is impersonating, this is the
        /// impersonated user.
        /// </summary>
        public static string WindowsUserSidGet()
        {
            System.Security.Principal.WindowsIdentity oIdentity = System.Security.Principal.WindowsIdentity.GetCurrent();
            return oIdentity.User.Value.ToString();
        }

        public static string WindowsUserSidGet(string domain, string userName)
        {
            string sid = "";

            if (domain.Length == 0 && userName.Length == 0)
            {
                System.Security.Principal.WindowsIdentity oIdentity = System.Security.Principal.WindowsIdentity.GetCurrent();
                return oIdentity.User.Value.ToString();
            }
            else
            {
                if (domain.Length == 0)
                {
                    domain = System.Environment.MachineName;
                }

                try
                {
                    sid = ((System.Security.Principal.SecurityIdentifier)(new System.Security.Principal.NTAccount(domain, userName).Translate(typeof(System.Security.Principal.SecurityIdentifier)))).Value.ToString();

                    if (sid != null && sid.Length > 0)
                    {
                        return sid;
                    }
                }
                catch
                {
                    return "";
                }
                return sid;
            }
        }

        /// <summary>
        /// Formats a binary SID as text: 'S-' and the revision byte, then an authority part, then
        /// each 32-bit sub-authority read from offset 8 onward. The sub-authority count comes from
        /// byte 1. Example: bytes 1,2,0,0,0,0,0,5,32,0,0,0,32,2,0,0 give S-1-5-32-544. A short
        /// array throws, and the error is rethrown as a plain Exception with the same message.
        /// </summary>
        public static string WindowsConvertSid(byte[] sidBytes)
        {
            StringBuilder strSid = new StringBuilder();

            // Add 'S' prefix and revision number to the string.
            strSid.Append("S-");

            try
            {
                strSid.Append(sidBytes[0].ToString());

                // When byte 5 or 6 is non-zero, the authority is written in the hex form below.
                // Otherwise bytes 4 to 7 are combined, most significant first, into a decimal
                // number.
                if (sidBytes[6] != 0 || sidBytes[5] != 0)
                {
                    string strSidPropertyValue = String.Format(
                        "0x{0:2x}{1:2x}{2:2x}{3:2x}{4:2x}{5:2x}",
                        (Int16)sidBytes[1],
                        (Int16)sidBytes[2],
                        (Int16)sidBytes[3],
                        (Int16)sidBytes[4],
                        (Int16)sidBytes[5],
                        (Int16)sidBytes[6]);

                    strSid.Append("-");
                    strSid.Append(strSidPropertyValue);
                }
                else
                {
                    Int64 iVal = ((Int64)sidBytes[4] << 24) +
                        ((Int64)sidBytes[5] << 16) +
                        ((Int64)sidBytes[6] << 8) +
                        (Int64)sidBytes[7];

                    strSid.Append("-");
                    strSid.Append(iVal.ToString());
                }

                // Get sub authority count...
                Int32 iSubCount = Convert.ToInt32(sidBytes[1]);

                // Loop through Sub Authorities...
                Int32 iIndex = 0;

                for (int i = 0; i < iSubCount; i++)
                {
                    iIndex = 8 + (i * 4);
                    // Read in platform byte order with BitConverter, which matches the
                    // little-endian layout of sub-authorities on little-endian machines.
                    UInt32 iSubAuth = BitConverter.ToUInt32(sidBytes, iIndex);
                    strSid.Append("-");
                    strSid.Append(iSubAuth.ToString());
                }

            }
            catch (System.Exception ex)
            {
                throw new System.Exception(ex.Message);
            }

            return strSid.ToString();
        }
    }
}
