/*
 * Turns one incoming REST call into parameter and security state on the shared RestEntryDetails
 * object. It sets the base URL and reads the request body, which may be plain, multipart,
 * triple-DES wrapped or a multi-record batch. It keeps only the current batch record, then reads
 * the general, table and security parameters. Credentials are tried in order from the
 * Authorization header, configured cookies, userToken and userHash parameters, a logon cookie and
 * finally feed-key tokens; a valid feed key also creates and registers a session. Batch passes
 * after the first work on the postBuffer and postBufferBatchOther already held by edt, so the pass
 * with postBatchIndex 0 must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using System.Web;
using System.Web.Caching;
using System.Web.Routing;
using System.Web.Security;

namespace galrarix.Service.Contract
{
	public partial class Library
	{
        #region COMMANDS

        /// <summary>
        /// Pass 1 - Get the base information from the Web Service call
        /// </summary>
        public static bool EntryBaseCommandsGet(galrarix.Core core, RestEntryDetails edt, bool isProcess, bool isSecurityOnly)
		{
            // The base URL normally comes from the service address. When a post-collection
            // override is supplied, the URL is rebuilt from the matched URI template base and data
            // with the override as its query string. Later checks on baseURL (headless,
            // stageRowID, flt filters, EntryFormPost) therefore see the override's parameters.
            edt.baseURL = UrlBaseAddressGet();
            if (edt.postCollectionOverride != null)
            {
                string xBaseURL = edt.postCollectionOverride.ToString();
                Uri baseUri = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.BaseUri;
                string templateData = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.Data.ToString();
                edt.baseURL = baseUri + templateData + "?" + xBaseURL;
            }

            // A Startup failure ends the pass before any parsing is done. The reason is passed
            // back through edt.errorMessage.
            if (!Startup(core, out edt.errorMessage))
			{
				return false;
			}

			// Parse the REST specific URL parameters [POST]

			if (edt.postBatchIndex == 0)
			{
				// First pass: the batch remainder and the transaction fields are cleared so that
				// nothing from an earlier use of edt carries over into this request.
				edt.postBufferBatchOther = "";
				edt.postBufferTransPresent = false;
				edt.postBufferTransID = "";

				if (edt.postData != null)
				{
					// The whole body is read as text and the stream is then rewound so it can be
					// read again. Errors from the rewind, such as a stream that cannot seek, are
					// ignored.
					System.IO.StreamReader oStreamReader = new System.IO.StreamReader(edt.postData);
					edt.postBuffer = oStreamReader.ReadToEnd();
					try
					{
						edt.postData.Position = 0;
					}
					catch { }

                    // Test for multi-part content
                    bool isMultiPart = WebOperationContext.Current.IncomingRequest.ContentType != null &&
                                        (WebOperationContext.Current.IncomingRequest.ContentType.Contains("multipart/form-data") ||
                                         WebOperationContext.Current.IncomingRequest.ContentType.Contains("----WebKitFormBoundary"));

                    // Multipart bodies are not parsed as text. Instead the URL parameters p1 to
                    // p99 are collected and re-encoded into a query string.
                    if (isMultiPart)
                    {
                        int i = 0;
                        string xMultiPart = "";
                        // The gap counter i is never reset, so the scan stops at the eleventh
                        // absent number in total. For example, with p1, p2 and p5 present, p3 and
                        // p4 count as two gaps and the result is 'p1=..&p2=..&p5=..'.
                        for (int k = 1; k < 100; k++)
                        {
                            string xData = UrlParamValueGet("p" + k.ToString(), null, null);
                            if (xData == null)
                            {
                                i++;
                                if (i <= 10)
                                    continue;
                                break;
                            }
                            if (xMultiPart.Length == 0)
                                xMultiPart = "p" + k.ToString() + "=" + EncUrl(xData);
                            else
                                xMultiPart = xMultiPart + "&p" + k.ToString() + "=" + EncUrl(xData);
                        }
                        edt.postCollection = HttpUtility.ParseQueryString(xMultiPart);
                    }
                    else
                    {
                        // A body that starts with DES0x is decrypted with App.processID and
                        // trimmed before parsing. If decryption throws, the whole pass fails with
                        // the exception text appended to the error message.
                        if (edt.postBuffer.StartsWith("DES0x"))
                        {
                            // NOTE: Key Names + Keys must match "torsion action" in WEBHOST - Please contact administrator for assistance
                            try
                            {
                                edt.postBuffer = galrarix.Library.Data.DecryptTripleDES_SL(App.processID, edt.postBuffer).TrimEnd();
                            }
                            catch (Exception ex)
                            {
                                edt.errorMessage = "The encrypted data packet is invalid and was not posted / " + ex.Message;
                                return false;
                            }
                        }

                        // A batch body holds several records separated by wbBatchMode=N markers.
                        // On the first pass the text before '&wbBatchMode=2&' stays in postBuffer
                        // as the first record, and the rest is kept in postBufferBatchOther for
                        // the later passes.
                        if (edt.postBuffer.Contains("&wbBatchMode=2&"))
                        {
                            int a = edt.postBuffer.IndexOf("&wbBatchTrans=");
                            string xBuffer;
                            string xUser;

                            edt.postBufferTransPresent = false;
                            edt.postBufferTransID = "";

                            // A transaction ID is taken only when '&wbBatchTrans=' lies before the
                            // next boundary. That boundary is the next batch marker or, failing
                            // that, '&ipf' or '&tablecode' searched from position 12. This keeps a
                            // transaction tag that belongs to a later record from being picked up.
                            if (a > 0)
                            {
                                int b = edt.postBuffer.IndexOf("&wbBatchMode=", 12);
                                if (b <= 0)
                                {
                                    b = edt.postBuffer.IndexOf("&ipf", 12);
                                }
                                if (b <= 0)
                                {
                                    b = edt.postBuffer.IndexOf("&tablecode", 12);
                                }
                                if (b > a)
                                {
                                    if (galrarix.Library.Strings.FindBlock("&wbBatchTrans=", "&", ref edt.postBuffer, out _, out xBuffer))
                                    {
                                        edt.postBufferTransID = xBuffer.Trim();
                                        // The flag is set only for a non-blank ID, so
                                        // '&wbBatchTrans=&' leaves postBufferTransPresent false.
                                        edt.postBufferTransPresent = (edt.postBufferTransID.Length > 0);
                                    }
                                }
                            }

                            a = edt.postBuffer.IndexOf("&wbBatchMode=2&");
                            edt.postBufferBatchOther = galrarix.Library.Strings.MidZ(edt.postBuffer, a + 1, edt.postBuffer.Length);

                            xUser = "";
                            // The usid is taken before the buffer is cut, so a session ID that
                            // appears only in the batch tail is still found. It is appended back
                            // to the first record if the cut removed it.
                            if (edt.postBuffer.Contains("&usid="))
                            {
                                if (galrarix.Library.Strings.FindBlock("&usid=", "&", ref edt.postBuffer, out _, out xBuffer))
                                {
                                    xUser = xBuffer;
                                }
                            }
                            edt.postBuffer = galrarix.Library.Strings.MidZ(edt.postBuffer, 0, a);
                            if (!edt.postBuffer.Contains("&usid=") && xUser.Length > 0)
                            {
                                edt.postBuffer = edt.postBuffer + "&usid=" + xUser;
                            }

                            // FindBlock works on the buffer by reference. The userHash and
                            // headless values it finds are added back at the end of the first
                            // record, so they remain in the collection parsed below.
                            if (edt.postBuffer.Contains("&userHash="))
                            {
                                if (galrarix.Library.Strings.FindBlock("&userHash=", "&", ref edt.postBuffer, out _, out xBuffer))
                                {
                                    edt.postBuffer = edt.postBuffer + "&userHash=" + xBuffer;
                                }
                            }

                            if (edt.postBuffer.Contains("&headless="))
                            {
                                if (galrarix.Library.Strings.FindBlock("&headless=", "&", ref edt.postBuffer, out _, out xBuffer))
                                {
                                    edt.postBuffer = edt.postBuffer + "&headless=" + xBuffer;
                                }
                            }
                        }
                        // The final body text, possibly decrypted and cut to the first batch
                        // record, becomes the name/value collection that every later lookup reads.
                        edt.postCollection = HttpUtility.ParseQueryString(edt.postBuffer);
                    }
				}
				else
				{
					// With no body, the override string or else the matched URI's query parameters
					// stand in as postBuffer, so GET calls follow the same path as POST calls.
					if (edt.postCollectionOverride != null)
					{
						edt.postBuffer = edt.postCollectionOverride.ToString();
						edt.postCollection = HttpUtility.ParseQueryString(edt.postBuffer);
					}
					else
					{
						edt.postBuffer = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.QueryParameters.ToString();
						edt.postCollection = HttpUtility.ParseQueryString(edt.postBuffer);
					}
				}
			}
			else
			{
				// ------------------------------------------------------------------

				string xPostBufferBatchPrefix = "wbBatchMode=" + (edt.postBatchIndex + 1).ToString() + "&";

				// Later passes: the marker is built from postBatchIndex + 1, so index 1 searches
				// for 'wbBatchMode=2&'. Text from that marker onward goes to postBufferBatchOther
				// and the text before it is this pass's record. With no marker,
				// postBufferBatchOther becomes empty and postBuffer is parsed whole.
				if (edt.postBuffer.Contains("wbBatchMode="))
				{
					int a = edt.postBuffer.IndexOf(xPostBufferBatchPrefix);
					if (a < 0)
					{
						edt.postBufferBatchOther = "";
					}
					else
					{
						edt.postBufferBatchOther = galrarix.Library.Strings.MidZ(edt.postBuffer, a, edt.postBuffer.Length);
						edt.postBuffer = galrarix.Library.Strings.MidZ(edt.postBuffer, 0, a);
					}
				}
				edt.postCollection = HttpUtility.ParseQueryString(edt.postBuffer);
			}

			// Sort out general variables
			edt.productCode = UrlParamValueGet("productcode", edt.postCollection, "", true);
			// These general options are read on every call, including security-only calls.
			edt.superFieldValue = UrlParamValueGet("supercode", edt.postCollection, "", true);
			edt.overrideLanguage = UrlParamValueGet("language", edt.postCollection, "", true);
			edt.writebackOptions = UrlParamValueGet("options", edt.postCollection, "", true);
			edt.statusOptions = UrlParamValueGet("status", edt.postCollection, "", true);
			// When status is missing or empty, the response parameter is used in its place.
			if (edt.statusOptions.Length == 0)
			{
				edt.statusOptions = UrlParamValueGet("response", edt.postCollection, "", true);
			}
			edt.statusCallback = UrlParamValueGet("callback", edt.postCollection, "", true);


			// Sort out process file variables
			if (!isSecurityOnly)
			{
				// Security-only calls skip all table checks. Non-process calls need both a product
				// code and a table code. Processes need only the product code.
				if (!isProcess)
				{
					edt.tableCode = UrlParamValueGet("tablecode", edt.postCollection, "").Trim();
					edt.editId = UrlParamValueGet("editid", edt.postCollection, "");
					edt.editKey = UrlParamValueGet("editkey", edt.postCollection, "");

					// In detailed mode a non-empty tablecodeDetail replaces tablecode before the
					// checks below.
					if (edt.detailedMode)
					{
						string xUrlTableCode = UrlParamValueGet("tablecodeDetail", edt.postCollection, "").Trim();
						if (xUrlTableCode.Length > 0)
						{
							edt.tableCode = xUrlTableCode;
						}
					}

					// When both codes are missing the caller gets one combined message asking for
					// a refresh or sign-in; otherwise each missing code gets its own message.
					if (edt.productCode.Trim().Length == 0 && edt.tableCode.Trim().Length == 0)
					{
						edt.errorMessage = "The URL link details are no longer valid as &productcode= and &tablecode= parameters are missing. Please refresh the page or Sign In again";
						return false;
					}

					if (edt.productCode.Trim().Length == 0)
					{
						edt.errorMessage = "Invalid Product Code in URL. Check or set the parameter &productcode=XYZ";
						return false;
					}

					if (edt.tableCode.Trim().Length == 0)
					{
						edt.errorMessage = "Invalid Table Code in URL. Check or set the parameter &tablecode=XYZ";
						return false;
					}
				}
				else
				{
					if (edt.productCode.Trim().Length == 0)
					{
						edt.errorMessage = "Invalid Product Code in URL. Check or set the parameter &productcode=XYZ";
						return false;
					}
				}
			}

			// -------------------------------------

			edt.security.userSessionId = UrlParamValueGet("usid", edt.postCollection, "");
			edt.security.userToken = UrlParamValueGet("userToken", edt.postCollection, "");

			// The rest of the method sits in catch-all blocks, so a failure anywhere in the
			// security parsing still returns true with whatever fields were already set.
			try
			{
				edt.security.addressIP = AdddressIpGet();
				edt.security.userClientHash = UserClientHashGet();
				edt.security.isCustomHeader = false;


				// Extract Authorisation header
				var oRequest = WebOperationContext.Current.IncomingRequest;
				WebHeaderCollection whc = oRequest.Headers;
				if (whc != null)
				{
					string xWebAuthorization = whc.Get("Authorization");


					if (xWebAuthorization != null)
					{
                        // Authorization header, where the first matching rule wins. A header
                        // containing the configured marker goes through the custom SSO check, and
                        // a non-empty result becomes a user token. A header with the custom scheme
                        // prefix is used with the prefix removed. Basic, Negotiate and NTLM
                        // headers, matched ignoring case, are kept whole. A feed-key token becomes
                        // userToken and also a Basic header built from 'FeedKey:' plus the token.
                        if (_webHeaderAuthorizationContains.Length > 0 && xWebAuthorization.Contains(_webHeaderAuthorizationContains))
                        {
                            string xCustomSSO = WebHeaderAuthorizationCustomCheck(xWebAuthorization);
                            if (xCustomSSO.Length > 0)
                            {
                                edt.security.headerAuthorization = galrarix.Server.User.List.UserTokenCreate(xCustomSSO, "", "!!!", _sessionTimeOutMinutes.secureAccess);
                            }
                        }
                        else if (xWebAuthorization.StartsWith("JalraNex:"))
                        {
                            edt.security.headerAuthorization = xWebAuthorization.Replace("JalraNex:", "").Trim();
                        }
                        else if (xWebAuthorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase) || xWebAuthorization.StartsWith("Negotiate ", StringComparison.OrdinalIgnoreCase) || xWebAuthorization.StartsWith("NTLM ", StringComparison.OrdinalIgnoreCase))
                        {
                            edt.security.headerAuthorization = xWebAuthorization;
                        }
                        else if (xWebAuthorization.StartsWith("SLCS_"))
                        {
                            edt.security.userToken = xWebAuthorization;
                            edt.security.headerAuthorization = "Basic " + galrarix.Library.Data.EncryptBase64("FeedKey:" + xWebAuthorization);
                        }
                    }

					// Find web cookie ASP user details and transfer into authorisation key if exists
					if (edt.security.headerAuthorization.Length == 0 && _webAspAuthorizationCookieCode.Length > 0)
					{
						// Tried only when no header authorization was found and a forms cookie
						// name is configured. A ';' is appended so that the last cookie in the
						// header is terminated too. The named cookie value goes through
						// FormsAuthentication_OnAuthenticate, and a non-empty result is turned
						// into a user token.
						xWebAuthorization = whc.Get("Cookie");
						if (xWebAuthorization != null && xWebAuthorization.Length > 0)
						{
							string xBufferAuth;
                            string xCookieCode = xWebAuthorization + ";";

                            if (galrarix.Library.Strings.FindBlock(_webAspAuthorizationCookieCode + "=", ";", ref xCookieCode, out _, out xBufferAuth))
							{
								xWebAuthorization = xBufferAuth;
								if (xWebAuthorization.Length > 0)
								{
									xWebAuthorization = FormsAuthentication_OnAuthenticate(xWebAuthorization);
									if (xWebAuthorization.Length > 0)
									{
                                        edt.security.headerAuthorization = galrarix.Server.User.List.UserTokenCreate(xWebAuthorization, "", "!!!", _sessionTimeOutMinutes.secureAccess);
                                    }
								}
							}
						}
					}


					// Extract cookies if nothing else works so far
					if (edt.security.headerAuthorization.Length == 0 && edt.security.userToken.Length == 0 && _webHeaderAuthorizationContains.Length > 0 && _webHeaderAuthorizationContains.StartsWith("Cookies"))
					{
						// Last cookie fallback, used only while both header and token are empty
						// and the marker setting starts with 'Cookies'. The form 'Cookies_<name>'
						// selects a single cookie, and an unknown name yields nothing. Plain
						// 'Cookies' sends the whole Cookie header to the custom SSO check.
						xWebAuthorization = whc.Get("Cookie");
						if (xWebAuthorization != null && xWebAuthorization.Length > 0)
						{
							if (_webHeaderAuthorizationContains.StartsWith("Cookies_"))
							{
								string xCookieCode = _webHeaderAuthorizationContains.Replace("Cookies_", "").Trim();
								string xBufferCookie = xWebAuthorization + ";";
								if (galrarix.Library.Strings.FindBlock(xCookieCode + "=", ";", ref xBufferCookie, out _, out string xBufferAuth))
								{
									xWebAuthorization = xBufferAuth;
								}
								else
								{
									xWebAuthorization = "";
								}
							}

							if (xWebAuthorization.Length > 0)
							{
								string xCustomSSO = WebHeaderAuthorizationCustomCheck(xWebAuthorization);
								if (xCustomSSO.Length > 0)
								{
                                    edt.security.headerAuthorization = galrarix.Server.User.List.UserTokenCreate(xCustomSSO, "", "!!!", _sessionTimeOutMinutes.secureAccess);
                                }
							}
						}
					}


					// Extract USER TOKEN
					if (edt.security.userToken.Length == 0)
					{
						// With no token yet, a userToken parameter of feed-key form (SLCS_ prefix,
						// trailing Z) becomes a FeedKey Basic header. Otherwise a userHash
						// parameter is deparsed. An AuthRef user that has not expired gets a
						// longer-lived token. A 'UT=' hash is used as the header itself. Deparse
						// failures are swallowed.
						string xUserToken;
						string xUserHash;
						xUserToken = UrlParamValueGet("userToken", edt.postCollection, "");
                        if (xUserToken.Length > 0 && xUserToken.StartsWith("SLCS_") && xUserToken.EndsWith("Z"))
                        {
                            edt.security.headerAuthorization = "Basic " + galrarix.Library.Data.EncryptBase64("FeedKey:" + xUserToken);
                        }
                        else
                        {
                            xUserHash = UrlParamValueGet("userHash", edt.postCollection, "");
                            if (xUserHash.Length > 0)
                            {
                                try
                                {
                                    if (galrarix.Server.User.List.UserTokenDeparse(xUserHash, out string xUserId, out string xTokenValue, out _, out _))
                                    {
                                        edt.overrideLanguage = UrlParamValueGet("language", edt.postCollection, "", true);
                                        if (edt.overrideLanguage.Length > 0)
                                        {
                                            // Here cultureCode follows the language override, but
                                            // the assignment from edt.languageCode further down
                                            // replaces it.
                                            edt.security.cultureCode = LanguageCultureDefaultGet("", edt.overrideLanguage);
                                        }

                                        if (xUserId.StartsWith("AuthRef:"))
                                        {
                                            galrarix.Library.AuthenticationTypes auth = new galrarix.Library.AuthenticationTypes().TokenParse(xUserId);
                                            if (!auth.HasExpired())
                                            {
                                                edt.security.headerAuthorization = galrarix.Server.User.List.UserTokenCreateLongerLived(auth.userName, "", xTokenValue, 4, edt.overrideLanguage);
                                            }
                                        }
                                        else if (xUserHash.StartsWith("UT="))
                                        {
                                            if (edt.overrideLanguage.Length > 0)
                                            {
                                                // With a language override, the old '&userLanguage='
                                                // block is cut out of the hash after its trailing
                                                // '&' is dropped so it matches the text. The
                                                // override is then appended. For example,
                                                // 'UT=abc&userLanguage=fr' with language=de becomes
                                                // 'UT=abc&userLanguage=de'.
                                                if (xUserHash.Contains("&userLanguage="))
                                                {
                                                    string xCookieCode = xUserHash + "&";
                                                    string xReplacement = null;
                                                    string xRemainder = null;
                                                    if (galrarix.Library.Strings.FindBlock(true, "&userLanguage=", "&", ref xCookieCode, out xReplacement, out xRemainder))
                                                    {
                                                        xReplacement = galrarix.Library.Strings.ReplaceLast(xReplacement, "&", "");
                                                        xUserHash = xUserHash.Replace(xReplacement, "");
                                                    }
                                                }

                                                xUserHash = xUserHash + "&userLanguage=" + edt.overrideLanguage;
                                            }

                                            edt.security.headerAuthorization = xUserHash;
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }



					// -------------------------------------

					edt.security.headerHost = whc.Get("Host");
					if (edt.security.headerHost == null)
					{
						edt.security.headerHost = "";
					}
					// When the client IP came back empty, the Host header value, or "" if the
					// header is absent, is stored in its place.
					if (edt.security.addressIP.Length == 0)
					{
						edt.security.addressIP = edt.security.headerHost;
					}

					// Extract LANGUAGE + REGION (CULTURE)
					edt.security.cultureCode = LanguageCultureDefaultGet("", edt.languageCode);


					// -------------------------------------
					try
					{
						// Final fallback when there is neither a token nor a header. If the logon
						// cookie is present, the userToken= value is taken from the Cookie header
						// and URL-decoded. When no ';'-terminated block is found, the text after
						// the last 'userToken=' (up to 1000 characters) is used instead.
						if (edt.security != null && edt.security.userToken != null && edt.security.userToken.Length == 0 && edt.security.headerAuthorization.Length == 0)
						{
							// Extract JalraNex.Logon + userToken cookie value             
							string xUserTokenAux = whc.Get("Cookie");
							if (xUserTokenAux != null && xUserTokenAux.Contains("JalraNex.Logon="))
							{
								string userTokenValue;
								if (galrarix.Library.Strings.FindBlock("userToken=", ";", ref xUserTokenAux, out _, out userTokenValue))
								{
									edt.security.userToken = HttpUtility.UrlDecode(userTokenValue);
								}
								else
								{
									int x = xUserTokenAux.LastIndexOf("userToken=");
									if (x > 0)
									{
										edt.security.userToken = HttpUtility.UrlDecode(galrarix.Library.Strings.MidZ(xUserTokenAux, x, 1000).Replace("userToken=", "").Trim());
									}
								}
							}
						}
					}
					catch { }
                }

                // Feed key
                try
                {
                    // Feed-key logon. The token is checked, mapped to a user ID, and that user's
                    // encrypted key list is read from server settings and decrypted. The matching
                    // key must be enabled and not yet expired in UTC. Any failure inside is
                    // swallowed, so the call falls back to the credentials found earlier.
                    if (edt.security.userToken != null && edt.security.userToken.Length > 0 && edt.security.userToken.StartsWith("SLCS_") && edt.security.userToken.EndsWith("Z"))
                    {
                        galrarix.Types.Security.FeedKeyList feedKeyList = new galrarix.Types.Security.FeedKeyList();
                        if (feedKeyList.TokenIsValid(edt.security.userToken))
                        {
                            Guid guidUserId = feedKeyList.TokenToUserId(edt.security.userToken);
                            string xBufferFeedKeyList = core.server.settings.Find(feedKeyList.SettingsKeyIdGet(guidUserId), "");
                            if (xBufferFeedKeyList.Length > 0)
                            {
                                try
                                {
                                    feedKeyList = feedKeyList.BufferDecrypt(xBufferFeedKeyList);

                                    if (feedKeyList.Find(feedKeyList.TokenToItemId(edt.security.userToken), out galrarix.Types.Security.FeedKey feedKeyItem))
                                    {
                                        if (feedKeyItem.enabled && feedKeyItem.expiresOnUtc > DateTime.UtcNow)
                                        {
                                            // Logon using feed key
                                            if (core.server.user.items.Count == 0)
                                            {
                                                // The user list is loaded on demand when it is still
                                                // empty, so that FindID can see the feed key's
                                                // owner.
                                                core.server.user.Load();
                                            }

                                            if (core.server.user.FindID(guidUserId, out galrarix.Server.User.Item userItem))
                                            {
                                                if (!userItem.disabled)
                                                {

                                                    // A disabled user gets no header. Otherwise the
                                                    // header is rebuilt in the FeedKey Basic form, which
                                                    // the session list and SessionCreate compare
                                                    // against.
                                                    edt.security.headerAuthorization = "Basic " + galrarix.Library.Data.EncryptBase64("FeedKey:" + edt.security.userToken);

                                                    // A server session is created only when sessionList
                                                    // has no session for this ID and header. The new
                                                    // session is registered and its ID replaces the one
                                                    // from the URL, so later lookups find it.
                                                    if (!edt.sessionList.Find(edt.security.userSessionId, edt.security.headerAuthorization, "", edt.security, edt.languageCode))
                                                    {
                                                        if (core.server.user.SessionCreate(edt.security.headerAuthorization, "", edt.languageCode, edt.security.cultureCode, _sessionTimeOutMinutes.writebackMode, App.AppID.Rest, "", edt.security.addressIP, edt.security.userSessionId, out edt.security.userDetails))
                                                        {
                                                            edt.security.userSignOnInvalidSessionId = false;
                                                            edt.security.sessionItem = new SessionItem(edt.security.userDetails, edt.security.headerAuthorization, edt.security.addressIP, edt.security.userClientHash);
                                                            edt.security.sessionItem.deadWood = false;
                                                            edt.sessionList.Add(edt.security.sessionItem);
                                                            edt.security.userSessionId = edt.security.sessionItem.id;
                                                        }
                                                    }
                                                }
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
                }
                catch
                {
                }
			}
			catch
			{
			}

			// Also reached after swallowed security errors. True means the parameters were parsed,
			// not that the caller is signed in.
			return true;
		}
		#endregion
	}
}
