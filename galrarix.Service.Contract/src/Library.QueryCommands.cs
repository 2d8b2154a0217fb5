/*
 * Turns one incoming REST request into the settings of a RestQueryDetails object. It picks the
 * base URL, runs Startup, then gathers credentials from the Authorization header, URL parameters
 * and cookies, trying each later source only while the earlier ones left nothing. Parameters are
 * then loaded into postCollection from the POST body (decrypted when it starts with the DES0x
 * marker), from a caller-supplied override collection or from the request query string, and topped
 * up from a registered URL entry. Every later step reads postCollection to fill the query code,
 * group, display overrides, data format, chart type, mode and lookup fields. The code depends on
 * WebOperationContext.Current and on the static settings _webHeaderAuthorizationContains,
 * _webAspAuthorizationCookieCode and _kendoLibraryActive, and it returns false only when Startup
 * fails, an encrypted body cannot be decrypted or a registered URL never appears.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Security.Principal;
using System.IO;
using System.Web.Security;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Channels;


namespace galrarix.Service.Contract
{
    public partial class Library
    {
        /// <summary>
        /// This procedure is called when the component is first loaded. It allows us to override queries from the external portal. A base query can be load
        /// and our code can add additional filters.
        /// </summary>
        public static bool QueryBaseCommandsGet(galrarix.Core core, RestQueryDetails qdt)
        {
            // The base URL starts as the value from UrlBaseAddressGet. The lower-cased copy makes
            // the "rest/index" test case-insensitive without changing baseURL itself.
            qdt.baseURL = UrlBaseAddressGet();
            if (qdt.baseURL.ToLower().Contains("rest/index"))
            {
                // Suppose UrlRootGet returns R and the URL begins with R + "Index" in any case.
                // The landing address is then rewritten to R + "Report/?query=_SLSYS.Home". A URL
                // that only contains rest/index further along, without that prefix, is left as it
                // was.
                if (qdt.baseURL.StartsWith(UrlRootGet() + "Index", StringComparison.OrdinalIgnoreCase)) //do not confuse with QueryIndex
                {
                    qdt.baseURL = UrlRootGet() + "Report" + "/?query=_SLSYS.Home";
                }
            }

            // A caller-supplied override collection replaces the base URL completely. The URL is
            // rebuilt from the current request's template base URI and matched template data,
            // followed by the override pairs as a query string.
            if (qdt.postCollectionOverride != null)
            {
                //used by reports
                string bufx = "";
                int iterx;
                // Pairs are joined in collection order as key=value, with an ampersand only
                // between pairs. Values go through EncUrl, but keys are appended unchanged. For
                // keys a and b holding "1" and "x y", bufx becomes "a=" + EncUrl("1") + "&b=" +
                // EncUrl("x y"). The positional indexer returns all values of a key joined by
                // commas, so a repeated key still yields a single pair.
                for (iterx = 0; iterx < qdt.postCollectionOverride.Count; iterx++)
                {
                    if (bufx.Length > 0)
                    {
                        bufx = bufx + "&" + qdt.postCollectionOverride.Keys[iterx] + "=" + EncUrl(qdt.postCollectionOverride[iterx]);
                    }
                    else
                    {
                        bufx = qdt.postCollectionOverride.Keys[iterx] + "=" + EncUrl(qdt.postCollectionOverride[iterx]);
                    }
                }
                // BaseUri and Data both come from the URI template match of the current WCF
                // request, so this path needs WebOperationContext.Current and a matched template.
                Uri urix = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.BaseUri;
                string templateData = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.Data.ToString();
                // A null BaseUri contributes nothing to the concatenation, so baseURL then starts
                // directly with the template data.
                qdt.baseURL = (urix == null ? null : urix.ToString()) + templateData + "?" + bufx;
            }

            // These derived fields are cleared before Startup, so a false return leaves them empty
            // instead of holding whatever qdt carried in. The steps after parameter loading fill
            // them in again wherever the request supplies values.
            qdt.queryCode = "";
            qdt.queryCodeDetail = "";
            qdt.code = "";
            qdt.group = "";
            qdt.accessCode = "";
            qdt.isEmbeddedUrlQuery = false;
            qdt.isWriteBackQuery = false;
            qdt.isWriteBackMode = false;

            // core is stored on qdt before Startup, so it is set even when this method returns
            // false.
            qdt.core = core;

            // Startup runs before anything is read from the request. On failure its message is
            // left in qdt.errorMessage, and no security or parameter field is touched.
            if (!Startup(core, out qdt.errorMessage))
            {
                return false;
            }

            // The try covers header, cookie, body and registered-URL handling. Any exception it
            // does not handle itself is swallowed by the empty catch at its end. The query
            // settings after it are still parsed from whatever postCollection holds at that point.
            try
            {
                //defaults that are intialized by the security subsystem

                qdt.security.addressIP = AdddressIpGet();
                // The client IP and client hash come from the helpers first. The IP may be
                // replaced by the Host header further down when the helper returns an empty
                // string.
                qdt.security.userClientHash = UserClientHashGet();
                // isCustomHeader starts false, and nothing in this method sets it true.
                qdt.security.isCustomHeader = false;

                //Header specific info
                System.Net.WebHeaderCollection headersx;
                // When the request has no header collection, several steps are skipped: every
                // credential source, the Host fallback and both culture steps. Only body and
                // parameter parsing follow.
                headersx = WebOperationContext.Current.IncomingRequest.Headers;
                if (headersx != null)
                {
                    string authorizationHeader;

                    // Get returns null when the header is absent, which skips the whole
                    // Authorization chain below.
                    authorizationHeader = headersx.Get("Authorization");

                    //begins to try to authorize using a user token which is useackeep

                    if (authorizationHeader != null)
                    {
                        // The trimmed value is tested against the branches in order, and the first
                        // match wins. The configured custom marker is tested first and may match
                        // anywhere in the value, so a "JalraNex:" header that also contains the
                        // marker takes the custom path. A value matching no branch is ignored and
                        // leaves headerAuthorization untouched.
                        authorizationHeader = authorizationHeader.Trim();
                        // 3.12.2018. one undocumented way of accessing REST APIs is to go through a proxy, passing in 
                        //  along with Authorization: JalraNex:username:password

                        if (_webHeaderAuthorizationContains.Length > 0
                            &&  authorizationHeader.Contains ( _webHeaderAuthorizationContains ) )
                        {
                            // WebHeaderAuthorizationCustomCheck turns the header into a user name
                            // and password string. An empty result means no token is made. A
                            // non-empty one becomes a logon token through UserTokenCreate, using
                            // the same fixed extra arguments as the cookie logons below.
                            string userNamePassword = WebHeaderAuthorizationCustomCheck(authorizationHeader);
                            if (userNamePassword.Length > 0)
                                qdt.security.headerAuthorization = galrarix.Server.User.List.UserTokenCreate(
                                    userNamePassword, "", "!!!", 14398560
                                );
                        }
                        else if (authorizationHeader.StartsWith("JalraNex:"))
                        {
                            // Replace removes every occurrence of "JalraNex:" in the value, not
                            // only the leading one. The remainder is used directly as the
                            // authorization value.
                            qdt.security.headerAuthorization = authorizationHeader.Replace("JalraNex:", "").Trim();
                        }
                        else if (authorizationHeader.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase) == true)
                        {
                            // Basic credentials are forwarded unchanged. The scheme test ignores
                            // case, so "basic xyz" matches as well.
                            qdt.security.headerAuthorization = authorizationHeader;
                        }
                        else if (authorizationHeader.StartsWith("Negotiate ", StringComparison.OrdinalIgnoreCase) == true)
                        {
                            // Negotiate credentials are forwarded unchanged, again with a
                            // case-insensitive prefix test.
                            qdt.security.headerAuthorization = authorizationHeader;
                        }
                        else if (authorizationHeader.StartsWith("NTLM ", StringComparison.OrdinalIgnoreCase) == true)
                        {
                            // NTLM credentials are forwarded unchanged in the same way as Basic
                            // and Negotiate.
                            qdt.security.headerAuthorization = authorizationHeader;
                        }
                        else if (authorizationHeader.StartsWith("SLCS_")) //expired tokens are okay
                        {
                            //when token is expired, client must reauthenticate

                            //since the 1st 6 characters are galrarix.Globals.Consts.UserLogonTokenPrefix än for the surface portal with galrarix.Server.User.List.UserTokenCreate(" 
                            //we can detect on the server OnAuthorizationDeterminPrivilege

                            qdt.security.userToken = authorizationHeader;
                            // Unlike the schemes above, the "SLCS_" prefix test is case-sensitive.
                            // The raw token is kept as userToken and also wrapped as Basic
                            // credentials, with user "FeedKey" and the token as password. For
                            // "SLCS_abc" the value becomes "Basic " plus
                            // EncryptBase64("FeedKey:SLCS_abc"). Both fields are now non-empty, so
                            // every parameter and cookie credential source below is skipped.
                            qdt.security.headerAuthorization = "Basic " + galrarix.Library.Data.EncryptBase64("FeedKey:" + authorizationHeader);
                        }
                    }

                    //attempt to get tokens from parameters
                    if (qdt.security.userToken.Length == 0)
                    {
                        // This lookup reads qdt.postCollection as it stood on entry, because the
                        // body or query string is parsed into it only further down.
                        string userTokenParam = UrlParamValueGet("userToken", qdt.postCollection);

                        // The parameter token must both start with "SLCS_" and end with "Z". It
                        // gets the same FeedKey Basic wrapping as the header token. userToken
                        // itself is not set here; it is picked up from the parsed parameters near
                        // the end of the method.
                        if (userTokenParam.Length > 0 && userTokenParam.StartsWith("SLCS_") && userTokenParam.EndsWith("Z"))
                        {
                            //since the 1st 6 characters are galrarix.Globals.Consts.UserLogonTokenPrefix än for the surface portal with galrarix.Server.User.List.UserTokenCreate(" 
                            //we can detect on the server OnAuthorizationDeterminPrivilege

                            qdt.security.headerAuthorization = "Basic " + galrarix.Library.Data.EncryptBase64("FeedKey:" + userTokenParam);
                        }
                        else
                        {
                            // A userHash parameter is tried only when the userToken parameter is
                            // absent or fails the SLCS_ and Z shape test.
                            string userHashParam = UrlParamValueGet("userHash", qdt.postCollection);

                            if (userHashParam.Length > 0)
                            {
                                try
                                {
                                    string userNamePassword, expiration, ipAddress;
                                    bool useRecycle;
                                    // UserTokenDeparse splits the hash into a user-name/password
                                    // part, an IP address, an expiration and a recycle flag. When
                                    // it returns false, nothing is set. An exception anywhere in
                                    // this block is swallowed by the catch below, leaving the
                                    // authorization value as it was.
                                    if (galrarix.Server.User.List.UserTokenDeparse(userHashParam, out userNamePassword, out ipAddress, out expiration, out useRecycle))
                                    {
                                        // A language parameter sent with the hash sets the culture
                                        // at once and is also appended to UT= hashes below.
                                        // cultureCode is set again from qdt.languageCode after the
                                        // cookie steps.
                                        qdt.overrideLanguage = UrlParamValueGet("language", qdt.postCollection, "", true);
                                        if (qdt.overrideLanguage.Length > 0)
                                        {
                                            qdt.security.cultureCode = Library.LanguageCultureDefaultGet("", qdt.overrideLanguage);
                                        }

                                        // An "AuthRef:" payload is parsed into an authentication
                                        // record. A longer-lived token is created only when the
                                        // record has not expired. That token is for its user name
                                        // and is bound to the IP taken from the hash, with 4 and
                                        // the override language passed along. An expired record
                                        // leaves headerAuthorization empty, so the cookie sources
                                        // get their turn.
                                        if (userNamePassword.StartsWith("AuthRef:"))
                                        {
                                            galrarix.Library.AuthenticationTypes auth = new galrarix.Library.AuthenticationTypes().
                                                TokenParse(userNamePassword);
                                            if (auth.HasExpired() == false)
                                            {
                                                qdt.security.headerAuthorization = galrarix.Server.User.List.UserTokenCreateLongerLived(
                                                    auth.userName, "", ipAddress, 4,qdt.overrideLanguage);
                                            }
                                        }
                                        else if (userHashParam.StartsWith("UT="))
                                        {
                                            // This branch tests the raw userHash parameter, not
                                            // the deparsed value, for the "UT=" prefix. When a
                                            // language override is present, any userLanguage pair
                                            // already in the hash is removed before the new one is
                                            // appended. For "UT=abc" and language "fr", the result
                                            // is "UT=abc&userLanguage=fr".
                                            if (qdt.overrideLanguage.Length > 0)
                                            {
                                                if ( userHashParam.Contains ( "&userLanguage=" ) )
                                                {
                                                    // A trailing ampersand is added to the working copy,
                                                    // so a userLanguage pair at the very end still has a
                                                    // closing delimiter for FindBlock.
                                                    string urlTemp = userHashParam + "&";
                                                    string resa = "", resb = "";
                                                    if (galrarix.Library.Strings.FindBlock(true, "&userLanguage=", "&", ref urlTemp, out resb, out resa))
                                                    {
                                                        // The found block has its last ampersand dropped.
                                                        // Replace then removes that text from the hash
                                                        // before the new pair is appended.
                                                        resb = galrarix.Library.Strings.ReplaceLast(resb, "&", "");
                                                        userHashParam = userHashParam.Replace(resb, "");
                                                    }
                                                }

                                                userHashParam = userHashParam + "&userLanguage=" + qdt.overrideLanguage;
                                            }

                                            // The whole hash, including any appended language,
                                            // becomes the authorization value.
                                            qdt.security.headerAuthorization = userHashParam;
                                            //this is for backwards compatibility in iframe 
                                        }
                                    }
                                }
                                catch { }
                            }
                        }
                    }

                    //attempt to get tokens from cookies
                    if (qdt.security.headerAuthorization.Length == 0
                        && _webAspAuthorizationCookieCode.Length > 0)
                    {
                        // This cookie source runs only when no authorization value exists yet and
                        // a cookie name is configured in _webAspAuthorizationCookieCode.
                        string cook = headersx.Get("Cookie");
                        if (cook != null && cook.Length > 0)
                        {
                            string remainder, value;

                            // Appending ";" gives the last cookie a terminator, so FindBlock can
                            // take the text between "<name>=" and the next semicolon. For name
                            // "auth" and header "a=1; auth=xyz", the value is "xyz".
                            string tmp = cook + ";";
                            if (galrarix.Library.Strings.FindBlock(_webAspAuthorizationCookieCode + "=", ";", ref tmp, out remainder, out value))
                            {
                                cook = value;
                                // An empty cookie value is treated the same as an absent cookie.
                                if (cook.Length > 0)
                                {
                                    // FormsAuthentication_OnAuthenticate maps the cookie value to
                                    // a user name, and an empty name means the cookie is not
                                    // accepted. Otherwise a logon token is created for that name
                                    // with the same fixed arguments as the custom header path.
                                    string userName = FormsAuthentication_OnAuthenticate(cook);
                                    if (userName.Length > 0)
                                    {
                                        qdt.security.headerAuthorization = galrarix.Server.User.List.UserTokenCreate(
                                            userName, "", "!!!", 14398560
                                        );
                                    }
                                }
                            }
                        }
                    }

                    //logon with cookie +  something
                    if (qdt.security.headerAuthorization.Length == 0
                        && qdt.security.userToken.Length == 0
                        && _webHeaderAuthorizationContains.Length > 0
                        && _webHeaderAuthorizationContains.StartsWith("Cookies")
                        )
                    {
                        // This second cookie source runs only when no token or authorization value
                        // exists and the configured marker starts with "Cookies". With
                        // "Cookies_<name>", only that cookie's value is checked; for example,
                        // "Cookies_sess" looks for "sess=". With any other "Cookies..." marker,
                        // the whole Cookie header is passed to WebHeaderAuthorizationCustomCheck.
                        string cook = headersx.Get("Cookie");
                        if (cook != null && cook.Length > 0)
                        {
                            if (_webHeaderAuthorizationContains.StartsWith("Cookies_"))
                            {
                                // Replace strips every "Cookies_" occurrence and Trim removes
                                // surrounding spaces, leaving the cookie name to search for.
                                string key = _webHeaderAuthorizationContains.Replace("Cookies_", "").Trim();
                                string cookies = cook + ";";
                                string block, block2;
                                if (galrarix.Library.Strings.FindBlock(key + "=", ";", ref cookies, out block2, out block))
                                {
                                    cook = block;
                                }
                                else
                                {
                                    // A named cookie that is not present empties cook, so no
                                    // custom check runs.
                                    cook = "";
                                }
                            }
                            if (cook.Length > 0)
                            {
                                // As with the header path, a non-empty user name and password
                                // string becomes a logon token through UserTokenCreate.
                                string userNamePassword = WebHeaderAuthorizationCustomCheck(cook);
                                if (userNamePassword.Length > 0)
                                    qdt.security.headerAuthorization = galrarix.Server.User.List.UserTokenCreate(
                                        userNamePassword, "", "!!!", 14398560
                                    );
                            }
                        }
                    }

                    // The Host header defaults to an empty string. It also serves as the address
                    // when AdddressIpGet returned nothing, so in that case addressIP holds a host
                    // name.
                    qdt.security.headerHost = headersx.Get("Host");
                    if (qdt.security.headerHost == null)
                        qdt.security.headerHost = "";
                    if (qdt.security.addressIP.Length == 0)
                        qdt.security.addressIP = qdt.security.headerHost;
                    if (qdt.security.headerHost == null)
                        qdt.security.headerHost = "";

                    // The culture is reset from qdt.languageCode, replacing any value set from a
                    // user-hash language parameter. Only the cookie step below can change it
                    // again.
                    qdt.security.cultureCode = Library.LanguageCultureDefaultGet("", qdt.languageCode);


                    //This code attempts to resolve from Cookie values userToken and userLanguage

                    try
                    {
                        // Cookie values are read here only when no token and no authorization
                        // value were found. The Cookie header must also contain "JalraNex.Logon="
                        // somewhere.
                        if (qdt.security != null
                            && qdt.security.userToken != null
                            && qdt.security.userToken.Length == 0
                            && qdt.security.headerAuthorization.Length == 0)
                        {
                            string cooka = headersx.Get("Cookie");
                            if (cooka != null && cooka.Contains("JalraNex.Logon="))
                            {
                                // A trailing semicolon is added if needed, so the last name=value
                                // pair is terminated for FindBlock.
                                if (!cooka.EndsWith(";"))
                                    cooka = cooka + ";";

                                string remainder, value;
                                // userToken is taken from "userToken=" up to the next semicolon.
                                // If FindBlock fails, the fallback takes up to 1000 characters
                                // from the last "userToken=", drops the name and trims. The
                                // fallback is used only when that position is greater than 0.
                                if (galrarix.Library.Strings.FindBlock("userToken=", ";", ref cooka, out remainder, out value))
                                {
                                    // UrlDecode turns percent escapes and plus signs back into
                                    // characters, so "a%20b" is stored as "a b".
                                    qdt.security.userToken = System.Web.HttpUtility.UrlDecode(value);
                                }
                                else
                                {
                                    int pos = cooka.LastIndexOf("userToken=");
                                    if (pos > 0)
                                    {
                                        qdt.security.userToken = System.Web.HttpUtility.UrlDecode(galrarix.Library.Strings.MidZ(cooka, pos, 1000).Replace("userToken=", "").Trim());
                                    }
                                }

                                // userLanguage is read the same way, with the same fallback. When
                                // found, it also sets cultureCode through
                                // LanguageCultureDefaultGet, overriding the culture chosen from
                                // qdt.languageCode.
                                if (galrarix.Library.Strings.FindBlock("userLanguage=", ";", ref cooka, out remainder, out value))
                                {
                                    qdt.security.userLanguageCode = System.Web.HttpUtility.UrlDecode(value);
                                    qdt.security.cultureCode = Library.LanguageCultureDefaultGet("", qdt.security.userLanguageCode);
                                }
                                else
                                {
                                    int pos = cooka.LastIndexOf("userLanguage=");
                                    if (pos > 0)
                                    {
                                        qdt.security.userLanguageCode = System.Web.HttpUtility.UrlDecode(galrarix.Library.Strings.MidZ(cooka, pos, 1000).Replace("userLanguage=", "").Trim());
                                        qdt.security.cultureCode = Library.LanguageCultureDefaultGet("", qdt.security.userLanguageCode);
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }


                //data block passed in via HTTP POST
                if (qdt.postData != null)
                {
                    // The whole POST body is read as text. Position is then set back to 0, so the
                    // stream is at its start again for any later reader.
                    StreamReader ss = new StreamReader(qdt.postData);

                    qdt.postBuffer = ss.ReadToEnd();
                    qdt.postData.Position = 0;


                    //decrypt the block if it has the 5 char header
                    if (qdt.postBuffer.StartsWith("DES0x"))
                    {
                        // A body starting with the five-character "DES0x" marker is decrypted with
                        // DecryptTripleDES_SL using the process id. TrimEnd drops trailing
                        // whitespace from the decrypted text.
                        try
                        {
                            qdt.postBuffer = galrarix.Library.Data.DecryptTripleDES_SL(galrarix.App.processID, qdt.postBuffer, "").TrimEnd();
                        }
                        catch (Exception rex)
                        {
                            // A failed decryption ends the method with false, adding the exception
                            // text to the error message. No parameters from that body are used.
                            qdt.errorMessage = "The encrypted data packet is invalid and was not posted / " + rex.Message;
                            return false;
                        }
                    }
                    // The body, decrypted or plain, is parsed as URL-encoded pairs into a new
                    // postCollection, replacing any collection the caller supplied.
                    qdt.postCollection = System.Web.HttpUtility.ParseQueryString(qdt.postBuffer);

                }
                else //keep the parameters sent via the http header
                {
                    // With no body, the override collection is turned back into text and reparsed.
                    // postCollection therefore becomes a separate collection, and the URL register
                    // merge below can add to it without changing the override.
                    if (qdt.postCollectionOverride != null)
                    {
                        qdt.postBuffer = qdt.postCollectionOverride.ToString();
                        qdt.postCollection = System.Web.HttpUtility.ParseQueryString(qdt.postBuffer);
                    }
                    else
                    {
                        //http://localhost:5222/rest/report/?query=02.001&time1=10%2F28%2F2010
                        qdt.postBuffer = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.QueryParameters.ToString();
                        // Otherwise the request's own query string supplies the parameters.
                        qdt.postCollection = System.Web.HttpUtility.ParseQueryString(qdt.postBuffer);
                    }
                }

                // Registered URLs work through a urlRegId parameter that names an entry in
                // core._urlResisterList; that entry's stored buffer holds extra parameters.
                if (core._urlResisterList != null)
                {
                    // An absent or empty urlRegId skips the register entirely.
                    string urlRegisterId = UrlParamValueGet("urlRegId", qdt.postCollection);

                    if (urlRegisterId.Length > 0)
                    {
                        // The entry is polled up to 19 times, with a 200 ms sleep after each miss.
                        // The 19th miss fails with a timeout message, so a missing entry costs
                        // about 3.8 seconds (19 × 200 ms) before false is returned.
                        for (int counter = 1; counter < 20; counter++)
                        {
                            galrarix.Schema.Cache.UrlRegisterItem regItem;
                            // Find returns false while the entry is not in the list, and the loop
                            // retries rather than failing at once.
                            if (core._urlResisterList.Find(urlRegisterId, out regItem))
                            {
                                // The stored buffer is parsed as a query string and merged into
                                // postCollection. Keys without a name are skipped, only the first
                                // value of each key is taken, and a key already in postCollection
                                // keeps the request's value. For request "a=1" and buffer
                                // "a=9&b=2", postCollection ends with a=1 and b=2.
                                NameValueCollection collection = System.Web.HttpUtility.ParseQueryString(regItem.buffer);

                                foreach (string key in collection)
                                {
                                    // ParseQueryString files entries that have no equals sign
                                    // under a null key; those entries are skipped here.
                                    if ((key == null) || (key.Length == 0))
                                    {
                                        continue;
                                    }

                                    string[] valueList = collection.GetValues(key);

                                    if ((valueList != null) && (valueList.Length > 0))
                                    {
                                        //only uses the first value for a king... no multi values ...
                                        if (qdt.postCollection.GetValues(key) == null)
                                        {
                                            qdt.postCollection.Add(key, valueList[0]);
                                        }
                                    }
                                }
                                // urlRegId is removed after the merge, so it does not appear among
                                // the parameters read later.
                                qdt.postCollection.Remove("urlRegId");
                                break;
                            }
                            else
                            {
                                System.Threading.Thread.Sleep(200);

                                // The counter check follows the sleep, so the last attempt still
                                // waits 200 ms before reporting the timeout.
                                if (counter > 18)
                                {
                                    qdt.errorMessage
                                        = "This registered URL address has timed out or is invalid\r\n"
                                        + urlRegisterId;

                                    // The failure message carries the requested id after a line
                                    // break.
                                    return false;
                                }
                            }
                        }
                    }
                }

            }
            catch
            {
            }

            // From here on, every value is read from postCollection, whichever source filled it.
            // This part lies outside the try, so its exceptions are not caught by this method.
            qdt.queryCode = UrlParamValueGet("query", qdt.postCollection);
            // queryDetail is read once and is not changed by the redirect or the splitting below.
            qdt.queryCodeDetail = UrlParamValueGet("queryDetail", qdt.postCollection);

            //2211138: added check to make sure it does not effect RestQuery.cs wheh the params are set to nothing
            //this was desiged to make the surface query clickable ...
            if (qdt.baseURL.Contains("PublisherRedirect") && (!qdt.baseURL.Contains("Rest/Report")))
            {
                // The redirect applies only when baseURL contains "PublisherRedirect" but not
                // "Rest/Report"; both tests are case-sensitive. It also needs fltPublisherRedirect
                // to have a non-blank value.
                string fltPublisherRedirect = UrlParamValueGet("fltPublisherRedirect", qdt.postCollection).Trim();
                if (fltPublisherRedirect.Length > 0)
                {
                    if (fltPublisherRedirect.StartsWith("_Expression("))
                    {
                        if (fltPublisherRedirect.Contains("{@"))
                        {
                            // Placeholders of the form {@name} are replaced with the value of
                            // parameter "flt" + name, or with an empty string when that parameter
                            // is absent. At most 19 placeholders are processed. For
                            // "_Expression({@Region})" with fltRegion=West, the text becomes
                            // "_Expression(West)".
                            for (int counter = 1; counter < 20; counter++)
                            {
                                string block, blockParam;
                                if (!galrarix.Library.Strings.FindBlock("{@", "}", ref fltPublisherRedirect, out blockParam, out block))
                                {
                                    break;
                                }

                                string contextValue = UrlParamValueGet("flt" + block, qdt.postCollection, "");
                                // Replace swaps every occurrence of that placeholder text, so a
                                // name used twice is filled in one pass.
                                fltPublisherRedirect = fltPublisherRedirect.Replace(blockParam, contextValue);
                            }
                        }
                        // The expression is then resolved against qdt.publishItem.queryItem, so
                        // this branch needs publishItem set by the caller beforehand.
                        fltPublisherRedirect = galrarix.Query.Library.Filter.GetDescriptionResolveExpressions(core,
                            qdt.publishItem.queryItem, Guid.Empty, fltPublisherRedirect).Trim();
                    }

                    // "Default" in any case means no redirect, which leaves the query code and URL
                    // unchanged.
                    if (fltPublisherRedirect.Equals("Default", StringComparison.OrdinalIgnoreCase))
                    {
                        fltPublisherRedirect = "";
                    }

                    if (fltPublisherRedirect.Length > 0)
                    {
                        // Only the first "query=<code>&" is replaced, so the URL is rewritten only
                        // when the query parameter is followed by another parameter. For
                        // ".../?query=A.1&x=2" and redirect "B.2", the URL becomes
                        // ".../?query=B.2&x=2".
                        qdt.baseURL = galrarix.Library.Strings.ReplaceFirst(qdt.baseURL,
                            "query=" + qdt.queryCode + "&",
                            "query=" + fltPublisherRedirect + "&"
                        );

                        // The query code switches to the redirect target even when that URL text
                        // was not found.
                        qdt.queryCode = fltPublisherRedirect;
                    }
                }
            }


            // A query value that itself contains "query=" is cut down to the text between "query="
            // and the next ampersand. The appended "&" terminates a value at the end. For
            // "x?query=S.Q1&y=1", the code becomes "S.Q1".
            if (qdt.queryCode.Contains("query="))
            {
                qdt.queryCode = qdt.queryCode + "&";
                string block, blockParam;
                if (galrarix.Library.Strings.FindBlock("query=", "&", ref qdt.queryCode, out blockParam, out block))
                {
                    qdt.queryCode = block;
                }
            }

            // The query code is classified once, and the first match wins. A "_Q" prefix marks an
            // embedded URL query, and exactly "_Writeback" marks a write-back query with totals
            // off. A "_mdValue=" prefix sets ismdValueQuery, and otherwise a dotted code is split
            // at its first dot. Because the dot test comes last, "_Q1.2" keeps its dot.
            qdt.code = qdt.queryCode;

            if (qdt.code.StartsWith("_Q") == true)
            {
                qdt.isEmbeddedUrlQuery = true;
            }
            else if (qdt.code.Equals("_Writeback"))
            {
                qdt.isWriteBackQuery = true;
                // Totals are switched off for write-back here, but a dtotals parameter read
                // further down can switch them on again.
                qdt.dataShowTotals = RestQueryDetails.DataShowTotals.No;
            }
            else if (qdt.code.StartsWith("_mdValue="))
            {
                qdt.ismdValueQuery = true;
            }
            else if (qdt.code.Contains("."))
            {
                // For "Sales.Q01", group becomes "Sales" and code becomes "Q01"; MidZ caps the
                // code part at 100 characters. A code without a dot leaves group empty.
                int valueIndex = qdt.queryCode.IndexOf(".");
                qdt.group = galrarix.Library.Strings.MidZ(qdt.queryCode, 0, valueIndex);
                qdt.code = galrarix.Library.Strings.MidZ(qdt.queryCode, valueIndex + 1, 100);
            }

            qdt.customHtmlReportCode = UrlParamValueGet("cshtmlcd", qdt.postCollection);

            qdt.drillId = UrlParamValueGet("drillid", qdt.postCollection, "", true);
            qdt.drillParentId = UrlParamValueGet("drillpid", qdt.postCollection, "", true);

            if (UrlParamValueGet("group", qdt.postCollection).Length > 0) //override group param
            {
                // A non-empty group parameter overrides any group taken from the dotted query
                // code.
                qdt.group = UrlParamValueGet("group", qdt.postCollection);
            }

            // The search fields are copied as given. An empty string means no search value was
            // sent.
            qdt.search = UrlParamValueGet("search", qdt.postCollection);
            qdt.searchAuthor = UrlParamValueGet("author", qdt.postCollection);
            qdt.searchProduct = UrlParamValueGet("product", qdt.postCollection);

            qdt.productCode = UrlParamValueGet("productCode", qdt.postCollection);
            qdt.superCode = UrlParamValueGet("superCode", qdt.postCollection);
            qdt.tableCode = UrlParamValueGet("tableCode", qdt.postCollection);
            // Write-back mode needs both productCode and tableCode; superCode plays no part in
            // that test.
            qdt.isWriteBackMode = qdt.productCode.Length > 0 && qdt.tableCode.Length > 0;

            // Display overrides are copied as text without checks. An empty string means the
            // override was not given.
            qdt.overrideTitle = UrlParamValueGet("title", qdt.postCollection);
            qdt.overridePromptTitle = UrlParamValueGet("promptTitle", qdt.postCollection);
            qdt.overridePromptTitleColor = UrlParamValueGet("promptTitleColor", qdt.postCollection);
            qdt.overrideDescription = UrlParamValueGet("description", qdt.postCollection);
            qdt.overrideHeight = UrlParamValueGet("height", qdt.postCollection, "", true);
            qdt.overrideWidth = UrlParamValueGet("width", qdt.postCollection, "", true);
            qdt.overrideShowHeader = UrlParamValueGet("showHeader", qdt.postCollection, "", true);
            qdt.overridePageSize = UrlParamValueGet("pageSize", qdt.postCollection, "", true);
            // The connection timeout and refresh interval default to "-1" before ValInt. An absent
            // parameter therefore gives -1, which differs from an explicit 0.
            qdt.overrideConnTimeout = galrarix.Library.Data.ValInt(
                UrlParamValueGet("connTimeout", qdt.postCollection, "-1", true));
            qdt.overrideRefreshSeconds = galrarix.Library.Data.ValInt(
                UrlParamValueGet("refreshSec", qdt.postCollection, "-1", true));
            qdt.overrideBackgroundColor = UrlParamValueGet("bcolor", qdt.postCollection, "", true);
            qdt.overrideLanguage = UrlParamValueGet("language", qdt.postCollection, "", true);

            qdt.accessCode = UrlParamValueGet("accesscode", qdt.postCollection, "", true);

            // The session id is read on every request from the parsed parameters.
            qdt.security.userSessionId = UrlParamValueGet("usid", qdt.postCollection, "", true);            
            
            // userToken takes the parameter only when no token came from the header or cookies.
            // postCollection now holds the parsed body or query string, so a token sent only as a
            // parameter arrives here.
            if ( qdt.security.userToken.Length == 0)
                qdt.security.userToken = UrlParamValueGet("userToken", qdt.postCollection, "");

            //DataSet Parameters
            string dataFormat = UrlParamValueGet("dfmt", qdt.postCollection, "", true).ToLower();
            // dfmt is lower-cased and matched exactly, and an unknown value leaves dataFormat as
            // it was. Some aliases share a format: csv_ansi and csvansi, csv_bom and csvbom, and
            // both xls and xlsx give XLSX.
            if (dataFormat.Length != 0)
            {
                if (dataFormat.Equals("text"))
                {
                    qdt.dataFormat = RestQueryDetails.DataFormat.TEXT;
                }
                else if (dataFormat.Equals("text2"))
                {
                    qdt.dataFormat = RestQueryDetails.DataFormat.TEXT2;
                }
                else if (dataFormat.Equals("bzip2"))
                {
                    qdt.dataFormat = RestQueryDetails.DataFormat.BZip2;
                }
                else if (dataFormat.Equals("csv"))
                {
                    qdt.dataFormat = RestQueryDetails.DataFormat.CSV;
                }
                else if (dataFormat.Equals("csv_ansi") || dataFormat.Equals("csvansi"))
                {
                    qdt.dataFormat = RestQueryDetails.DataFormat.CSV_ANSI;
                }
                else if (dataFormat.Equals("csv_bom") || dataFormat.Equals("csvbom"))
                {
                    qdt.dataFormat = RestQueryDetails.DataFormat.CSV_BOM;
                }
                else if (dataFormat.Equals("json"))
                {
                    qdt.dataFormat = RestQueryDetails.DataFormat.JSON;
                }
                else if (dataFormat.Equals("jsonarray"))
                {
                    qdt.dataFormat = RestQueryDetails.DataFormat.JSON_ARRAY;
                }
                else if (dataFormat.Equals("jsonhierarchy"))
                {
                    qdt.dataFormat = RestQueryDetails.DataFormat.JSON_HIERARCHY;
                }
                else if (dataFormat.Equals("jsoncolumns"))
                {
                    qdt.dataFormat = RestQueryDetails.DataFormat.JSON_COLUMNS;
                }

                else if (dataFormat.Equals("jsonp"))
                {
                    qdt.dataFormat = RestQueryDetails.DataFormat.JSONP;
                }
                else if (dataFormat.Equals("xml"))
                {
                    qdt.dataFormat = RestQueryDetails.DataFormat.XML;
                }
                else if (dataFormat.Equals("xml2"))
                {
                    qdt.dataFormat = RestQueryDetails.DataFormat.XML2;
                }
                else if (dataFormat.Equals("cache"))
                {
                    qdt.dataFormat = RestQueryDetails.DataFormat.Cache;
                }
                else if (dataFormat.Equals("xlsx"))
                {
                    qdt.dataFormat = RestQueryDetails.DataFormat.XLSX;
                }
                else if (dataFormat.Equals("xls"))
                {
                    qdt.dataFormat = RestQueryDetails.DataFormat.XLSX;
                }
            }

            string dataCategory = UrlParamValueGet("dcat", qdt.postCollection, "", true);
            // dcat is compared ignoring case. An empty value sets None, an unknown value leaves
            // dataCategory unchanged, and "QueryDrillThroughs" maps to QueryDrillThrough.
            if (dataCategory.Length == 0)
            {
                qdt.dataCategory = RestQueryDetails.DataCategory.None;
            }
            else if (dataCategory.Equals("PublishProperties", StringComparison.OrdinalIgnoreCase))
            {
                qdt.dataCategory = RestQueryDetails.DataCategory.PublishProperties;
            }
            else if (dataCategory.Equals("QueryFilters", StringComparison.OrdinalIgnoreCase))
            {
                qdt.dataCategory = RestQueryDetails.DataCategory.QueryFilters;
            }
            else if (dataCategory.Equals("QueryOutputs", StringComparison.OrdinalIgnoreCase))
            {
                qdt.dataCategory = RestQueryDetails.DataCategory.QueryOutputs;
            }
            else if (dataCategory.Equals("QueryDrillThroughs", StringComparison.OrdinalIgnoreCase))
            {
                qdt.dataCategory = RestQueryDetails.DataCategory.QueryDrillThrough;
            }
            else if (dataCategory.Equals("UseNames", StringComparison.OrdinalIgnoreCase))
            {
                qdt.dataCategory = RestQueryDetails.DataCategory.UseNames;
            }
            else if (dataCategory.Equals("UseDescriptions", StringComparison.OrdinalIgnoreCase))
            {
                qdt.dataCategory = RestQueryDetails.DataCategory.UseDescriptions;
            }

            string dataShowHeader = UrlParamValueGet("dheader", qdt.postCollection, "", true);
            if (dataShowHeader.Length > 0)
            {
                // dheader, dtitle, drowcat and dtotals each follow the same rule. When the
                // parameter is absent the setting is unchanged; otherwise ValBool picks Yes or No.
                if (galrarix.Library.Data.ValBool(dataShowHeader))
                {
                    qdt.dataShowHeader = RestQueryDetails.DataShowHeader.Yes;
                }
                else
                {
                    qdt.dataShowHeader = RestQueryDetails.DataShowHeader.No;
                }
            }


            // The title-in-export flag reuses the DataShowHeader enum for its Yes and No values.
            string dataShowTitleInExport = UrlParamValueGet("dtitle", qdt.postCollection);
            if (dataShowTitleInExport.Length > 0)
            {
                if (galrarix.Library.Data.ValBool(dataShowTitleInExport))
                {
                    qdt.dataShowTitleInExport = RestQueryDetails.DataShowHeader.Yes;
                }
                else
                {
                    qdt.dataShowTitleInExport = RestQueryDetails.DataShowHeader.No;
                }
            }



            string dataShowRowCat = UrlParamValueGet("drowcat", qdt.postCollection, "", true);
            if (dataShowRowCat.Length > 0)
            {
                if (galrarix.Library.Data.ValBool(dataShowRowCat))
                {
                    qdt.dataShowRowCat = RestQueryDetails.DataAddRowCat.Yes;
                }
                else
                {
                    qdt.dataShowRowCat = RestQueryDetails.DataAddRowCat.No;
                }
            }

            string dataShowTotals = UrlParamValueGet("dtotals", qdt.postCollection, "", true);
            if (dataShowTotals.Length > 0)
            {
                if (galrarix.Library.Data.ValBool(dataShowTotals))
                {
                    qdt.dataShowTotals = RestQueryDetails.DataShowTotals.Yes;
                }
                else
                {
                    qdt.dataShowTotals = RestQueryDetails.DataShowTotals.No;
                }
            }

            // drowlimit sets the row limit, defaulting to 0, and a positive prowlimit replaces it.
            // drowlimit=500 with prowlimit=100 gives 100. With prowlimit=0 or absent, the result
            // is 500.
            qdt.rowLimit = galrarix.Library.Data.ValInt(
                UrlParamValueGet("drowlimit", qdt.postCollection, "0", true)
            );


            int rowLim = galrarix.Library.Data.ValInt(
                UrlParamValueGet("prowlimit", qdt.postCollection, "0", true)
            );
            if (rowLim > 0)
                qdt.rowLimit = rowLim;


            // ctype is lower-cased and looked up in one of two tables, chosen by
            // _kendoLibraryActive. A match sets the base chartType, a chartTypeExtended name and
            // chartTypeSet, and usually chartIsKendo. An unmatched name changes none of these.
            string chartType = UrlParamValueGet("ctype", qdt.postCollection, "", true).ToLower();
            if (chartType.Length > 0)
            {
                if (_kendoLibraryActive)
                {
                    if ( chartType.Equals ( "bar" ) ) {
                        // With the Kendo library active, "bar" and "column" both map to extended
                        // "column". Horizontal bars use "barhorz" or "bar-horz" and get extended
                        // "bar". Spellings without hyphens, such as "linestacked", are aliases of
                        // the hyphenated names.
                        qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                        qdt.chartTypeExtended = "column";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "column" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                        qdt.chartTypeExtended = "column";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "column-stacked" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                        qdt.chartTypeExtended = "column-stacked";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if (chartType.Equals("line")) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Line;
                        qdt.chartTypeExtended = "line";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if (chartType.Equals("line-stacked")) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Line;
                        qdt.chartTypeExtended = "line-stacked";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if (chartType.Equals("linestacked")) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Line;
                        qdt.chartTypeExtended = "line-stacked";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if (chartType.Equals("area")) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Area;
                        qdt.chartTypeExtended = "area";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if (chartType.Equals("area-stacked")) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Area;
                        qdt.chartTypeExtended = "area-stacked";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if (chartType.Equals("areastacked")) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Area;
                        qdt.chartTypeExtended = "area-stacked";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if (chartType.Equals("pie")) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Pie;
                        qdt.chartTypeExtended = "pie";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if (chartType.Equals("pie-half")) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Pie;
                        qdt.chartTypeExtended = "pie-half";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if (chartType.Equals("piehalf")) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Pie;
                        qdt.chartTypeExtended = "pie-half";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if (chartType.Equals("stacked") 
                        || chartType.Equals("barhorz-stacked")
                        || chartType.Equals("barhorzstacked")
                    || chartType.Equals("bar-stacked")
                    || chartType.Equals("barstacked")
                    ) {
                        // Five spellings of a stacked bar map to extended "barhorz-stacked".
                        // "stacked" here differs from the non-Kendo table, where it gives extended
                        // "stacked".
                        qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                        qdt.chartTypeExtended = "barhorz-stacked";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if (chartType.Equals("barhorz")) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                        qdt.chartTypeExtended = "bar";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if (chartType.Equals("bar-horz")) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                        qdt.chartTypeExtended = "bar";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if (chartType.Equals("scatter")) {
                        // Several types have no base type of their own and are carried as Bar,
                        // with the specific kind only in chartTypeExtended. These are scatter,
                        // bubble, candlestick, radar, polar, funnel, column-range, waterfall and
                        // gantt. A bare "radar" means "radar-line".
                        qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                        qdt.chartTypeExtended = "scatter";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if (chartType.Equals("scatter-line")) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                        qdt.chartTypeExtended = "scatter-line";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if (chartType.Equals("scatterline")) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                        qdt.chartTypeExtended = "scatter-line";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if (chartType.Equals("bubble")) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                        qdt.chartTypeExtended = "bubble";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if (chartType.Equals("donut")) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Pie;
                        qdt.chartTypeExtended = "donut";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if (chartType.Equals("donut-half")) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Pie;
                        qdt.chartTypeExtended = "donut-half";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if (chartType.Equals("donuthalf")) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Pie;
                        qdt.chartTypeExtended = "donut-half";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    }  else if (chartType.Equals("candlestick")) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                        qdt.chartTypeExtended = "candlestick";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if (chartType.Equals("radar")) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                        qdt.chartTypeExtended = "radar-line";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if (chartType.Equals("radarline")) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                        qdt.chartTypeExtended = "radar-line";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "radar-line" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                        qdt.chartTypeExtended = "radar-line";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if (chartType.Equals("radararea")) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                        qdt.chartTypeExtended = "radar-area";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "radar-area" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                        qdt.chartTypeExtended = "radar-area";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if (chartType.Equals("polar")) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                        qdt.chartTypeExtended = "polar";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if (chartType.Equals("polar-line")) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                        qdt.chartTypeExtended = "polar-line";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if (chartType.Equals("polarline")) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                        qdt.chartTypeExtended = "polar-line";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if (chartType.Equals("polar-area")) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                        qdt.chartTypeExtended = "polar-area";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if (chartType.Equals("polararea")) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                        qdt.chartTypeExtended = "polar-area";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if (chartType.Equals("funnel")) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                        qdt.chartTypeExtended = "funnel";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if (chartType.Equals("column-range")) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                        qdt.chartTypeExtended = "column-range";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if (chartType.Equals("columnrange")) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                        qdt.chartTypeExtended = "column-range";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "waterfall" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                        qdt.chartTypeExtended = "waterfall";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "waterfallhorz" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                        qdt.chartTypeExtended = "waterfall-horz";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if (chartType.Equals("waterfall-horz")) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                        qdt.chartTypeExtended = "waterfall-horz";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if (chartType.Equals("gantt")) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                        qdt.chartTypeExtended = "gantt";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    } else if (chartType.Equals("bar2") || chartType.Equals("column2")){
                    // Several names set chartIsKendo false even while the library is active: names
                    // ending in 2, plus motion, timeline, calendar, dateline and the map families.
                    // Among these families, plain "treemap" alone keeps chartIsKendo true, while
                    // "treemap2" does not.
                    qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                    qdt.chartTypeExtended = "bar";
                    qdt.chartIsKendo = false;
                    qdt.chartTypeSet = true;
                    }
                    else if ( chartType.Equals ( "line2" ) )
                    {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Line;
                        qdt.chartTypeExtended = "line";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    }
                    else if ( chartType.Equals ( "pie2" ) )
                    {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Pie;
                        qdt.chartTypeExtended = "pie";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    }
                    else if ( chartType.Equals ( "stacked2" ) 
                        || chartType.Equals ( "bar-stacked2" ) 
                        || chartType.Equals ( "bar2-stacked" )
                        || chartType.Equals ( "bar2stacked" )
                        )
                    {
                        // The non-Kendo stacked bar uses extended "stacked", the same name that
                        // plain "stacked" gives in the table used when the library is off.
                        qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                        qdt.chartTypeExtended = "stacked";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    }
                    else if ( chartType.Equals ( "motion" ) )
                    {
                        // motion has its own Motion base type, and it is the only name in this
                        // table that uses it.
                        qdt.chartType = galrarix.Query.Publish.ChartType.Motion;
                        qdt.chartTypeExtended = "motion";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    }
                    else if ( chartType.Equals ( "area2" ) )
                    {
                        qdt.chartType = galrarix.Query.Publish.ChartType.Area;
                        qdt.chartTypeExtended = "area";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    }
                    else if ( chartType.Equals ( "treemap" ) )
                    {
                        qdt.chartType = galrarix.Query.Publish.ChartType.TreeMap;
                        qdt.chartTypeExtended = "treemap";
                        qdt.chartIsKendo = true;
                        qdt.chartTypeSet = true;
                    }
                    else if ( chartType.Equals ( "treemap2" ) )
                    {
                        qdt.chartType = galrarix.Query.Publish.ChartType.TreeMap;
                        qdt.chartTypeExtended = "treemap2";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    }
                    else if ( chartType.Equals ( "timeline" ) )
                    {
                        qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                        qdt.chartTypeExtended = "timeline";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    }
                    else if ( chartType.Equals ( "calendar" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                        qdt.chartTypeExtended = "calendar";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "dateline" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                        qdt.chartTypeExtended = "dateline";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "map" ) ) {
                        // Every map, heatmap and layermap spelling uses base TimeLine with an
                        // extended name of the form family-variant. Bare names map to "-normal",
                        // and so do the "road" variants of heatmap and layermap. For example,
                        // "map", "mapnormal" and "map-normal" all give "map-normal".
                        qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                        qdt.chartTypeExtended = "map-normal";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "mapnormal" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                        qdt.chartTypeExtended = "map-normal";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "map-normal" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                        qdt.chartTypeExtended = "map-normal";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "mapterrain" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                        qdt.chartTypeExtended = "map-terrain";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "map-terrain" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                        qdt.chartTypeExtended = "map-terrain";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "mapsatellite" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                        qdt.chartTypeExtended = "map-satellite";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "map-satellite" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                        qdt.chartTypeExtended = "map-satellite";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "maphybrid" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                        qdt.chartTypeExtended = "map-hybrid";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "map-hybrid" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                        qdt.chartTypeExtended = "map-hybrid";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "heatmap" ) ) {
                        // Heatmaps follow the same pattern with the "heatmap-" prefix.
                        // "heatmaproad" and "heatmap-road" give "heatmap-normal".
                        qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                        qdt.chartTypeExtended = "heatmap-normal";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "heatmapnormal" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                        qdt.chartTypeExtended = "heatmap-normal";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "heatmap-normal" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                        qdt.chartTypeExtended = "heatmap-normal";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "heatmapterrain" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                        qdt.chartTypeExtended = "heatmap-terrain";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "heatmap-terrain" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                        qdt.chartTypeExtended = "heatmap-terrain";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "heatmapsatellite" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                        qdt.chartTypeExtended = "heatmap-satellite";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "heatmap-satellite" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                        qdt.chartTypeExtended = "heatmap-satellite";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "heatmaphybrid" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                        qdt.chartTypeExtended = "heatmap-hybrid";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "heatmap-hybrid" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                        qdt.chartTypeExtended = "heatmap-hybrid";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "heatmaproad" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                        qdt.chartTypeExtended = "heatmap-normal";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "heatmap-road" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                        qdt.chartTypeExtended = "heatmap-normal";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "layermap" ) ) {
                        // Layer maps follow the same pattern with the "layermap-" prefix. Their
                        // road variants also map to "layermap-normal".
                        qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                        qdt.chartTypeExtended = "layermap-normal";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "layermapnormal" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                        qdt.chartTypeExtended = "layermap-normal";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "layermap-normal" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                        qdt.chartTypeExtended = "layermap-normal";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "layermapterrain" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                        qdt.chartTypeExtended = "layermap-terrain";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "layermap-terrain" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                        qdt.chartTypeExtended = "layermap-terrain";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "layermapsatellite" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                        qdt.chartTypeExtended = "layermap-satellite";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "layermap-satellite" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                        qdt.chartTypeExtended = "layermap-satellite";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "layermaphybrid" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                        qdt.chartTypeExtended = "layermap-hybrid";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "layermap-hybrid" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                        qdt.chartTypeExtended = "layermap-hybrid";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "layermaproad" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                        qdt.chartTypeExtended = "layermap-normal";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    } else if ( chartType.Equals ( "layermap-road" ) ) {
                        qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                        qdt.chartTypeExtended = "layermap-normal";
                        qdt.chartIsKendo = false;
                        qdt.chartTypeSet = true;
                    }
                }
                else if (chartType.Equals("bar"))
                {
                    // Without the Kendo library, the first group of names, from bar through
                    // treemap2, does not set chartIsKendo, so its earlier value is kept. Here
                    // "bar" keeps extended "bar" rather than "column".
                    qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                    qdt.chartTypeExtended = "bar";
                    qdt.chartTypeSet = true;
                }
                else if (chartType.Equals("line"))
                {
                    qdt.chartType = galrarix.Query.Publish.ChartType.Line;
                    qdt.chartTypeExtended = "line";
                    qdt.chartTypeSet = true;
                }
                else if (chartType.Equals("line-stacked"))
                {
                    qdt.chartType = galrarix.Query.Publish.ChartType.Line;
                    qdt.chartTypeExtended = "line-stacked";
                    qdt.chartTypeSet = true;
                }
                else if (chartType.Equals("linestacked"))
                {
                    qdt.chartType = galrarix.Query.Publish.ChartType.Line;
                    qdt.chartTypeExtended = "line-stacked";
                    qdt.chartTypeSet = true;
                }
                else if (chartType.Equals("pie"))
                {
                    qdt.chartType = galrarix.Query.Publish.ChartType.Pie;
                    qdt.chartTypeExtended = "pie";
                    qdt.chartTypeSet = true;
                }
                else if (chartType.Equals("stacked"))
                {
                    // Plain "stacked" gives extended "stacked" with base Bar, unlike the Kendo
                    // table's "barhorz-stacked".
                    qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                    qdt.chartTypeExtended = "stacked";
                    qdt.chartTypeSet = true;
                }
                else if (chartType.Equals("motion"))
                {
                    qdt.chartType = galrarix.Query.Publish.ChartType.Motion;
                    qdt.chartTypeExtended = "motion";
                    qdt.chartTypeSet = true;
                }
                else if (chartType.Equals("timeline"))
                {
                    qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                    qdt.chartTypeExtended = "timeline";
                    qdt.chartTypeSet = true;
                }
                else if (chartType.Equals("calendar"))
                {
                    qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                    qdt.chartTypeExtended = "calendar";
                    qdt.chartTypeSet = true;
                }
                else if (chartType.Equals("dateline"))
                {
                    qdt.chartType = galrarix.Query.Publish.ChartType.TimeLine;
                    qdt.chartTypeExtended = "dateline";
                    qdt.chartTypeSet = true;
                }
                else if (chartType.Equals("area"))
                {
                    qdt.chartType = galrarix.Query.Publish.ChartType.Area;
                    qdt.chartTypeExtended = "area";
                    qdt.chartTypeSet = true;
                }
                else if (chartType.Equals("area-stacked"))
                {
                    qdt.chartType = galrarix.Query.Publish.ChartType.Area;
                    qdt.chartTypeExtended = "area-stacked";
                    qdt.chartTypeSet = true;
                }
                else if (chartType.Equals("areastacked"))
                {
                    qdt.chartType = galrarix.Query.Publish.ChartType.Area;
                    qdt.chartTypeExtended = "area-stacked";
                    qdt.chartTypeSet = true;
                }
                else if (chartType.Equals("treemap"))
                {
                    qdt.chartType = galrarix.Query.Publish.ChartType.TreeMap;
                    qdt.chartTypeExtended = "treemap";
                    qdt.chartTypeSet = true;
                }
                else if (chartType.Equals("treemap2"))
                {
                    qdt.chartType = galrarix.Query.Publish.ChartType.TreeMap;
                    qdt.chartTypeExtended = "treemap2";
                    qdt.chartTypeSet = true;
                } 
                else if (chartType.Equals("bar2"))
                {
                    // From bar2 onward, this table sets chartIsKendo true anyway. bar2 maps to
                    // "column" and stacked2 to "bar-stacked". The scatter, bubble and donut names
                    // get the same extended names as in the Kendo table.
                    qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                    qdt.chartTypeExtended = "column";
                    qdt.chartIsKendo = true;
                    qdt.chartTypeSet = true;                                    
                }
                else if (chartType.Equals("column-stacked"))
                {
                    qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                    qdt.chartTypeExtended = "column-stacked";
                    qdt.chartIsKendo = true;
                    qdt.chartTypeSet = true;
                }
                else if (chartType.Equals("line2"))
                {
                    qdt.chartType = galrarix.Query.Publish.ChartType.Line;
                    qdt.chartTypeExtended = "line";
                    qdt.chartIsKendo = true;
                    qdt.chartTypeSet = true;
                }
                else if (chartType.Equals("area2"))
                {
                    qdt.chartType = galrarix.Query.Publish.ChartType.Area;
                    qdt.chartTypeExtended = "area";
                    qdt.chartIsKendo = true;
                    qdt.chartTypeSet = true;
                }
                else if (chartType.Equals("pie2"))
                {
                    qdt.chartType = galrarix.Query.Publish.ChartType.Pie;
                    qdt.chartTypeExtended = "pie";
                    qdt.chartIsKendo = true;
                    qdt.chartTypeSet = true;
                }
                else if (chartType.Equals("stacked2"))
                {
                    qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                    qdt.chartTypeExtended = "bar-stacked";
                    qdt.chartIsKendo = true;
                    qdt.chartTypeSet = true;
                }
                else if (chartType.Equals("barhorz"))
                {
                    qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                    qdt.chartTypeExtended = "bar";
                    qdt.chartIsKendo = true;
                    qdt.chartTypeSet = true;
                }
                else if (chartType.Equals("scatter"))
                {
                    qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                    qdt.chartTypeExtended = "scatter";
                    qdt.chartIsKendo = true;
                    qdt.chartTypeSet = true;
                }
                else if (chartType.Equals("scatter-line"))
                {
                    qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                    qdt.chartTypeExtended = "scatter-line";
                    qdt.chartIsKendo = true;
                    qdt.chartTypeSet = true;
                }
                else if (chartType.Equals("scatterline"))
                {
                    qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                    qdt.chartTypeExtended = "scatter-line";
                    qdt.chartIsKendo = true;
                    qdt.chartTypeSet = true;
                }
                else if (chartType.Equals("bubble"))
                {
                    qdt.chartType = galrarix.Query.Publish.ChartType.Bar;
                    qdt.chartTypeExtended = "bubble";
                    qdt.chartIsKendo = true;
                    qdt.chartTypeSet = true;
                }
                else if (chartType.ToLower().Equals("donut"))
                {
                    // donut uses base Pie like pie, with "donut" as its extended name.
                    qdt.chartType = galrarix.Query.Publish.ChartType.Pie;
                    qdt.chartTypeExtended = "donut";
                    qdt.chartIsKendo = true;
                    qdt.chartTypeSet = true;
                }
            }


            // The qmode comparisons below are case-sensitive. Anything the chain does not match
            // leaves qmode unchanged.
            string qmode = UrlParamValueGet("qmode", qdt.postCollection, "", true);
            if (qmode.Equals(""))
            {
                // An empty qmode gives Prompt, the only branch that sets a mode when the parameter
                // is absent.
                qdt.qmode = RestQueryDetails.QMode.Prompt;
            }
            else if (qmode.EndsWith("report"))
            {
                // Report and Lookup match by ending, so "xreport" also gives Report. The list
                // modes below need an exact name.
                qdt.qmode = RestQueryDetails.QMode.Report;
            }
            else if (qmode.EndsWith("lookup"))
            {
                qdt.qmode = RestQueryDetails.QMode.Lookup;
            }
            else if (qmode.Equals("publishlist"))
            {
                qdt.qmode = RestQueryDetails.QMode.GetPublishList;
            }
            else if (qmode.Equals("dashlist"))
            {
                qdt.qmode = RestQueryDetails.QMode.GetDashList;
            }
            else if (qmode.Equals("dashpagelist"))
            {
                qdt.qmode = RestQueryDetails.QMode.GetDashPageList;
            }
            else if (qmode.Equals("entrylist"))
            {
                qdt.qmode = RestQueryDetails.QMode.GetEntryFormList;
            }

            // A query code that is exactly one of the list names overrides qmode. For example,
            // query=dashlist gives GetDashList whatever qmode said.
            if (qdt.queryCode.EndsWith("list"))
            {
                if (qdt.queryCode.Equals("publishlist"))
                {
                    qdt.qmode = RestQueryDetails.QMode.GetPublishList;
                }
                else if (qdt.queryCode.Equals("entrylist"))
                {
                    qdt.qmode = RestQueryDetails.QMode.GetEntryFormList;
                }
                else if (qdt.queryCode.Equals("dashlist"))
                {
                    qdt.qmode = RestQueryDetails.QMode.GetDashList;
                }
                else if (qdt.queryCode.Equals("dashpagelist"))
                {
                    qdt.qmode = RestQueryDetails.QMode.GetDashPageList;
                }
            }

            qdt.lookupCode = UrlParamValueGet("lookupcode", qdt.postCollection);
            qdt.lookupValue = UrlParamValueGet("lookupvalue", qdt.postCollection);

            if (qdt.lookupCode.Length > 0 && qdt.lookupValue.Length == 0)
            {
                // When a lookup code comes without a lookup value, the value is taken from the
                // first entry of the nested filter[filters][0][value] parameter instead.
                qdt.lookupValue = UrlParamValueGet("filter[filters][0][value]", qdt.postCollection, "", true);
            }

            string lookupIndex = UrlParamValueGet("lookupindex", qdt.postCollection, "", true);
            if (lookupIndex.Length > 0)
            {
                // lookupFilterIndex is set only when lookupindex is given; ValInt converts the
                // text to a number.
                qdt.lookupFilterIndex = galrarix.Library.Data.ValInt(lookupIndex);
            }

            // true is returned even when the guarded block swallowed an exception, so a true
            // result does not prove that credentials or parameters were read.
            return true;
        }


    }
}
