/*
 * Builds the complete entry-form context for a REST call. It runs the parameter and security pass,
 * checks the product and super-field filter, then finds or creates a user session by one of
 * several routes and binds it to the caller's IP and client hash. It then validates the query and
 * loads the writeback display list. Next it builds one data record from posted values and, when an
 * edit ID or key is given, fills field defaults from the stored row. Finally URL parameters set
 * headings, locks and hidden flags. Results go into the RestEntryDetails passed in, the returned
 * status tells the caller what to do next, and an unhandled exception closes the session and
 * returns Error.
 */
namespace galrarix.Service.Contract;

using System;
using System.Collections.Generic;
using System.Net;
using System.Web;
using System.Web.Script.Serialization;

using Newtonsoft.Json;

using galrarix;

public partial class Library
{
	/// <summary>
	/// isSecurityOnly returns once a session exists. isProcess returns before query validation.
	/// batchIndex above 0 skips the whitelist and IP checks, and together with isBatchFastMode
	/// returns right after the super-field filter. isDataGrid decides whether new sessions are
	/// public or short-lived.
	/// </summary>
	public static QueryDetailsStatus _EntryDetailsGet(Core core, RestEntryDetails edt, bool closeSession, bool isProcess, bool isDataGrid, bool isSecurityOnly, int batchIndex, bool isBatchFastMode = false)
	{
        try {

            // Handle the headless logon
            if (!EntryBaseCommandsGet(core, edt, isProcess, isSecurityOnly) && !isSecurityOnly) {
                // A failed base pass matters only when more than security is wanted. Security-only
                // callers carry on with whatever security fields it managed to set.
                return QueryDetailsStatus.Error;
            }

            // Create the Query Filter
            if (!isSecurityOnly) {
                // Who is logging on public Entry or System Page Entry Form
                if (!(core.product.FindCode(edt.productCode, out edt.productItem))) {
                    // An unknown product code ends the call before any query or session work.
                    edt.errorMessage = "Invalid Product Code '" + edt.productCode + "' in the URL link. This may be because this Product is not longer available or the code is just invalid.";
                    return QueryDetailsStatus.Error;
                }

                // When the product has an active super field, every query is filtered on it with
                // Equal. The supercode parameter wins; otherwise the field's defaultValue1 is
                // used, with any {…} placeholders resolved against the query, product and table.
                // If resolving throws, the value stays at whatever it held, possibly the raw
                // default.
                edt.superFieldPresent = edt.productItem.superField.active;
                edt.queryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Task, edt.productCode, edt.tableCode);

                if (edt.superFieldPresent == true) {
                    if (edt.superFieldValue.Length == 0) {
                        try {
                            edt.superFieldValue = edt.productItem.superField.item.behaviour.filter.defaultValue1;

                            if (edt.superFieldValue.Contains("{")) {
                                galrarix.Library.Resolver r = new galrarix.Library.Resolver(edt.queryItem);
                                r._productItem = edt.productItem;
                                r._tableItem = edt.tableItem;
                                r.Parse(ref edt.superFieldValue);
                            }
                        } catch {
                        }
                    }
                    edt.queryItem.filter.Add(new galrarix.Query.Command.FilterItem(edt.productItem.superField.item.code, galrarix.Query.Command.FilterOperator.Equal, edt.superFieldValue));
                }
            }

            // Both sign-on flags start false on every call, and only the failing branches below
            // set them to true.
            edt.security.userSignOnRequired = false;
            edt.security.userSignOnInvalidSessionId = false;
            // In fast batch mode, records after the first skip session, validation and record
            // building entirely.
            if (batchIndex > 0 & isBatchFastMode == true) {
                return QueryDetailsStatus.Ok;
            }

            // Check to see of URL come from a whitelisted source
            if (batchIndex <= 0) {
                // The whitelist check runs on the first pass only. A true result means the source
                // is rejected and errorMessage is already filled in.
                if (WhitelistLocationsErrorCheck(core, edt.security, edt.languageCode, ref edt.errorMessage) == true) {
                    return QueryDetailsStatus.Error;
                }
            }

            // Handle writeback user settings and security
            if (edt.security.userSessionId.Length == 0) {
                // With no session ID yet, the writeback settings for this product and table choose
                // the route, and missing settings count as defaults. If logon is required or no
                // resource token is stored, the caller's own credentials are used. Otherwise the
                // stored resource token signs on for the caller.
                galrarix.Types.Writeback.Settings writebackSettings;
                galrarix.WriteBack.Generic writeback = new WriteBack.Generic(core);
                writeback.SettingsFind(Guid.Empty, edt.productCode, edt.tableCode, out writebackSettings);
                if (writebackSettings == null) {
                    writebackSettings = new galrarix.Types.Writeback.Settings();
                }
                galrarix.Server.User.Item userLogon;
                if (writebackSettings.security.requiresLogon == true || writebackSettings.security.userToken.Length == 0) {
                    if (edt.security.userToken.Length > 0 && edt.security.userToken.StartsWith("UT=") == true) {
                        // Sign on with the user token
                        if (core.server.user.ValidateUser(edt.security.userToken, "", false, out userLogon) == true) {
                            // A 'UT=' user token is validated directly. The new session takes its
                            // language from the token's URL-encoded &userLanguage= value when
                            // there is one.
                            SessionItem sessionItem = new SessionItem(userLogon, edt.security.headerAuthorization, edt.security.addressIP, edt.security.userClientHash);
                            if (edt.security.userToken.Contains("&userLanguage=") == true) {
                                string tokenBuffer = edt.security.userToken + "&";
                                string languageValue, tokenRemaining;
                                if (galrarix.Library.Strings.FindBlock("&userLanguage=", "&", ref tokenBuffer, out tokenRemaining, out languageValue) == true && languageValue.Length > 0) {
                                    sessionItem.languageCode = galrarix.Library.Strings.UrlDecode(languageValue);
                                }
                            }
                            edt.sessionList.Add(sessionItem);
                            sessionItem.deadWood = false;
                            // Sessions for anything other than a data grid are marked short-lived.
                            if (isDataGrid == false) {
                                sessionItem.isShortLived = true;
                            }
                            edt.security.userSessionId = sessionItem.id;
                        } else {
                            // A token that fails validation ends the call with SignInRequired, and
                            // the message depends on whether a process was being run.
                            if (isProcess == true) {
                                edt.errorMessage = "Cannot execute Process with out valid User Session details.  Check that a valid usid is on the URL";
                            } else {
                                edt.errorMessage = "The User details used to setup the permissions on the Write-back Table is no longer valid.  Please have the admin user re-save the Write-back details in Site Setup";
                            }
                            return QueryDetailsStatus.SignInRequired;
                        }
                    } else if (edt.security.headerAuthorization.Length > 0 && core.server.user.ValidateUser(edt.security.headerAuthorization, "") == true) {
                        // Sign on with the header authorization
                        if (edt.sessionList.Find(edt.security.userSessionId, edt.security.headerAuthorization, "", edt.security, edt.languageCode) == false &&
                            core.server.user.SessionCreate(edt.security.headerAuthorization, "", edt.languageCode, edt.security.cultureCode, (double)_sessionTimeOutMinutes.writebackMode, App.AppID.Rest, "", edt.security.addressIP, edt.security.userSessionId, out edt.security.userDetails) == true) {
                            // Header credentials: a session is created only when sessionList has
                            // no match. If the match exists or SessionCreate fails, userSessionId
                            // stays empty and the lookup further down decides. Grid sessions are
                            // marked non-public.
                            edt.security.userSignOnInvalidSessionId = false;
                            edt.security.sessionItem = new SessionItem(edt.security.userDetails, edt.security.headerAuthorization, edt.security.addressIP, edt.security.userClientHash);
                            edt.security.sessionItem.deadWood = false;
                            if (isDataGrid == true) {
                                edt.security.sessionItem.isPublic = false;
                            }
                            edt.sessionList.Add(edt.security.sessionItem);
                            edt.security.userSessionId = edt.security.sessionItem.id;
                        }
                    } else {
                        // Public Form Designer forms have product System and a table code FM<id>.
                        // The form is looked up by the code with FM removed. If it allows public
                        // access, the session list is cleaned, then a public session is opened
                        // under any admin user.
                        bool signInRequired = true;
                        if (edt.productCode.Equals("System", StringComparison.OrdinalIgnoreCase) == true && edt.tableCode.StartsWith("FM") == true) {
                            // Form Designer forms that allow public access
                            galrarix.FormDesigner.FormItem formItem = null;
                            string formError;
                            if (galrarix.FormDesigner.Library.Find(core, galrarix.Library.Strings.ReplaceFirst(edt.tableCode, "FM", ""), false, false, false, out formItem, out formError) == true && formItem.security.allowPublic == true) {
                                userLogon = core.server.user.FindAdminAny();
                                if (userLogon != null) {
                                    edt.sessionList.CleanUp(null);
                                    signInRequired = false;
                                    SessionItem sessionItem = new SessionItem(userLogon, edt.security.headerAuthorization, edt.security.addressIP, edt.security.userClientHash);
                                    edt.sessionList.Add(sessionItem);
                                    sessionItem.deadWood = false;
                                    sessionItem.isPublic = true;
                                    edt.security.userSessionId = sessionItem.id;
                                }
                            }
                        }
                        // The userHash route runs even after a public form has already been
                        // opened. It follows the same rules as the base pass, but it sets only
                        // headerAuthorization and no session ID. The session lookup further down
                        // must therefore find a session by header.
                        string userHash = UrlParamValueGet("userHash", edt.postCollection, "");
                        if (userHash.Length > 0) {
                            try {
                                string tokenUser, tokenDetails, tokenExtra;
                                bool tokenFlag;
                                if (galrarix.Server.User.List.UserTokenDeparse(userHash, out tokenUser, out tokenDetails, out tokenExtra, out tokenFlag) == true) {
                                    edt.overrideLanguage = UrlParamValueGet("language", edt.postCollection, "", true);
                                    if (edt.overrideLanguage.Length > 0) {
                                        edt.security.cultureCode = LanguageCultureDefaultGet("", edt.overrideLanguage);
                                    }
                                    if (tokenUser.StartsWith("AuthRef:") == true) {
                                        galrarix.Library.AuthenticationTypes authentication = new galrarix.Library.AuthenticationTypes().TokenParse(tokenUser);
                                        if (authentication.HasExpired() == false) {
                                            edt.security.headerAuthorization = galrarix.Server.User.List.UserTokenCreateLongerLived(authentication.userName, "", tokenDetails, 4, edt.overrideLanguage);
                                            signInRequired = false;
                                        }
                                    } else if (userHash.StartsWith("UT=") == true) {
                                        if (edt.overrideLanguage.Length > 0) {
                                            // Swap the language on the user token
                                            if (userHash.Contains("&userLanguage=") == true) {
                                                string hashBuffer = userHash + "&";
                                                string languageBlock = "";
                                                string languageRemaining = "";
                                                if (galrarix.Library.Strings.FindBlock(true, "&userLanguage=", "&", ref hashBuffer, out languageBlock, out languageRemaining) == true) {
                                                    languageBlock = galrarix.Library.Strings.ReplaceLast(languageBlock, "&", "");
                                                    userHash = userHash.Replace(languageBlock, "");
                                                }
                                            }
                                            userHash = userHash + "&userLanguage=" + edt.overrideLanguage;
                                        }
                                        edt.security.headerAuthorization = userHash;
                                        signInRequired = false;
                                    }
                                }
                            } catch {
                            }
                        }
                        // When no route succeeded, the sign-in message ends in wording for either
                        // processes or entry forms.
                        if (signInRequired == true) {
                            edt.errorMessage = "You will need to Sign In first to gain access to the ";
                            if (isProcess == true) {
                                edt.errorMessage += "Process or provide a valid usid (Use Session ID) on the URL";
                            } else {
                                edt.errorMessage += "Entry Form";
                            }
                            edt.security.userSignOnRequired = true;
                            return QueryDetailsStatus.SignInRequired;
                        }
                    }
                } else {
                    // Try and sign on with resource logon
                    if (core.server.user.ValidateUser(writebackSettings.security.userToken, "", false, out userLogon) == true) {
                        // Resource logon: the stored token is validated, the session list is
                        // cleaned, and a session is registered under that user. The session is
                        // public except for data grids. An invalid stored token asks for the
                        // writeback details to be saved again.
                        edt.sessionList.CleanUp(null);
                        SessionItem sessionItem = new SessionItem(userLogon, edt.security.headerAuthorization, edt.security.addressIP, edt.security.userClientHash);

                        edt.sessionList.Add(sessionItem);
                        sessionItem.deadWood = false;
                        if (isDataGrid == true) {
                            sessionItem.isPublic = false;
                        } else {
                            sessionItem.isPublic = true;
                        }
                        edt.security.userSessionId = sessionItem.id;
                    } else {
                        edt.errorMessage = "The User details used to setup the permissions on the Write-back Table is no longer valid.  Please have the admin user re-save the Write-back details in Site Setup";
                        return QueryDetailsStatus.SignInRequired;
                    }
                }
            }

            // The lookup matches by session ID or header. It also returns the IP and client hash
            // stored with the session for the binding checks below.
            string foundAddressIP = "";
            string foundClientHashHole = "";
            if (!edt.sessionList.Find(edt.security.userSessionId, edt.security.headerAuthorization, "", edt.security, edt.languageCode, out foundAddressIP, out foundClientHashHole)) {
                bool continueWithIt = false; // If you have got past Security and header authentication then trust it and do NOT force the user to sign-in again.
                // When the session is not found and Windows authentication is on, a valid header
                // creates a new session with the extendSession timeout. Every other missing
                // session ends as expired.
                if (App.windowsAuth == true && edt.security.headerAuthorization.Length > 0) {
                    if (core.server.user.ValidateUser(edt.security.headerAuthorization, "")) {

                        if (core.server.user.SessionCreate(edt.security.headerAuthorization, "", (double)_sessionTimeOutMinutes.extendSession, App.AppID.Rest, "", edt.security.addressIP, "", out edt.security.userDetails)) {

                            edt.security.userSignOnInvalidSessionId = false;
                            edt.security.sessionItem = new SessionItem(edt.security.userDetails, edt.security.headerAuthorization, edt.security.addressIP, edt.security.userClientHash);
                            edt.sessionList.Add(edt.security.sessionItem);
                            edt.security.userSessionId = edt.security.sessionItem.id;
                            continueWithIt = true;
                        }
                    }
                }

                if (continueWithIt == false) {
                    edt.errorMessage = core.localization.GetTextLang("UserSessionExpired", edt.languageCode);
                    edt.security.userSignOnInvalidSessionId = true;
                    return QueryDetailsStatus.SignInRequired;
                }
            }

            // A valid headless hash lets the request through from another address or client
            bool IsHeadlessValid() {
                // The headless parameter counts only when baseURL carries &headless=. It must
                // equal HashHeadless of the current UTC time or of one hour earlier, so a hash
                // made in the previous hour is still accepted.
                if (edt.baseURL.Contains("&headless=") == false) {
                    return false;
                }
                string headless = UrlParamValueGet("headless", "");
                return headless.Equals(galrarix.Library.Data.HashHeadless(DateTime.UtcNow)) == true ||
                    headless.Equals(galrarix.Library.Data.HashHeadless(DateTime.UtcNow.AddHours(-1d))) == true;
            }

            // Session binding is checked on the first pass only. It is skipped for async calls
            // tagged with this process ID, for scheduler webhook and task URLs, and for feed-key
            // tokens.
            if (batchIndex <= 0) {
                if (foundAddressIP != null && foundAddressIP.Length > 0 && edt.baseURL.Contains("&serviceAsync=" + App.processID.ToString()) == false &&
                    edt.baseURL.Contains("/SchedulerWebhook") == false && edt.baseURL.Contains("/SchedulerTask") == false) {
                    if (edt.security == null || edt.security.userToken.Contains("SLCS_") == false) {
                        string incomingAddressIP = AdddressIpGet();
                        if (incomingAddressIP.Equals(foundAddressIP, StringComparison.OrdinalIgnoreCase) == true) {
                            // Same IP: a stored client hash that differs from this request's hash
                            // fails the call unless headless is valid. The error text includes
                            // both hashes.
                            if (foundClientHashHole.Length > 0 && foundClientHashHole.Equals(UserClientHashGet()) == false && IsHeadlessValid() == false) {
                                edt.errorMessage = core.localization.GetTextLang("UserSessionExpired", edt.languageCode) + "\r\n" + UserClientHashGet() + "<>" + foundClientHashHole;
                                edt.security.userSignOnInvalidSessionId = true;
                                return QueryDetailsStatus.SignInRequired;
                            }
                        } else {
                            try {
                                // It could mix up between ieve6, inv4 or inv6
                                string ip1 = IPAddress.Parse(foundAddressIP).MapToIPv4().ToString();
                                string ip2 = IPAddress.Parse(incomingAddressIP).MapToIPv4().ToString();

                                if (ip2.Length > 0 && ip1.Length > 0 && ip2.Equals(ip1, StringComparison.OrdinalIgnoreCase) == false && IsHeadlessValid() == false) {
                                    edt.errorMessage = core.localization.GetTextLang("UserSessionExpired", edt.languageCode);
                                    edt.security.userSignOnInvalidSessionId = true;
                                    return QueryDetailsStatus.SignInRequired;
                                }
                            } catch {
                            }
                        }
                    }
                }
            }

            // Domain users have no stored password
            if (edt.security.sessionItem.userCode.Contains("\\") == true && edt.security.sessionItem.userCode.StartsWith("\\") == false && edt.security.sessionItem.userCode.EndsWith("\\") == false) {
                edt.security.sessionItem.userPassword = null;
            }
            // When none of the routes set userDetails, a server session is built from the session
            // item. For Windows-group meta users the description is used as the user code. If that
            // fails, a stored web authentication header is tried before sign-in is demanded.
            if (edt.security.userDetails == null) {
                int sessionTimeOutWriteback = _sessionTimeOutMinutes.writebackMode;
                string userCode = edt.security.sessionItem.userCode;
                if (galrarix.Library.Security.IsJalranexUserWindowsGroupMeta(userCode, edt.security.sessionItem.userDescription) == true) {
                    userCode = edt.security.sessionItem.userDescription;
                }

                if (core.server.user.SessionCreate(userCode, edt.security.sessionItem.userPassword, edt.languageCode, edt.security.cultureCode, (double)sessionTimeOutWriteback, App.AppID.Rest, "", edt.security.addressIP, edt.security.userSessionId, out edt.security.userDetails) == false) {
                    bool sessionCreated = false;
                    if (core.server.user.isWebAuthenticationHeader(edt.security.sessionItem.userAuthenHeader) == true) {
                        sessionCreated = core.server.user.SessionCreate(edt.security.sessionItem.userAuthenHeader, (string)null, edt.languageCode, edt.security.cultureCode, (double)sessionTimeOutWriteback, App.AppID.Rest, "", edt.security.addressIP, edt.security.userSessionId, out edt.security.userDetails);
                    }
                    if (sessionCreated == false) {
                        edt.security.userSignOnRequired = true;
                        edt.errorMessage = "The User Name or Password you have Signed In with is now invalid.  Please Sign In again to gain access the Entry Form";
                        return QueryDetailsStatus.SignInRequired;
                    }
                }
            }

            try {
                galrarix.Server.UserSession.Item foundItem;
                // A public flag on the local session is copied to the matching server user session
                // channel; errors are ignored.
                if (edt.security.sessionItem.isPublic == true && core.server.userSession.FindChannelID(edt.security.userSessionId, out foundItem) == true) {
                    foundItem.isPublic = true;
                }
            } catch {
            }

            // Setup the Custom language
            if (edt.overrideLanguage.Length == 0) {
                // With no language override, the language comes from the signed-in user.
                edt.overrideLanguage = edt.security.userDetails.languageCode;
            }

            // Validate the base query
            galrarix.Query.Process process = new galrarix.Query.Process(core);

            // Make the query not expect a resultOptions defintion
            if (edt.queryItem != null) {
                // The WritebackContext hint is added only when it is missing, so calling this
                // again on the same query does not add it twice.
                if (edt.queryItem.options == null) {
                    edt.queryItem.options = new galrarix.Query.Command.Options();
                }
                if (edt.queryItem.options.hints.Contains("<WritebackContext/>") == false) {
                    edt.queryItem.options.hints += "<WritebackContext/>";
                }
            }

            // Security-only and process callers stop here: they have a session but get no query
            // validation, display list or record.
            if (isSecurityOnly == true) {
                return QueryDetailsStatus.Ok;
            }

            if (isProcess == true) {
                return QueryDetailsStatus.Ok;
            }

            // The query is validated in full under the signed-in session, and the failure message
            // is the query's own status text.
            if (process.Validate(edt.security.userDetails.userSessionID, edt.queryItem, galrarix.Query.ValidLevel.All, galrarix.Query.ValidDetails.None) == false) {
                edt.errorMessage = "Invalid details on Entry Form: " + edt.queryItem.status.message;
                return QueryDetailsStatus.InvalidQuery;
            }


            // Get Display List
            edt.writeback = new galrarix.WriteBack.Generic(core);
            if (edt.writebackOptions.Length > 0) {
                // The options value is treated as a comma list after lowercasing and removing
                // spaces. For example, 'Save, Delete Keys' becomes ',save,deletekeys,', which
                // turns on unique-key-only deletes.
                string options = "," + edt.writebackOptions.ToLower().Replace(" ", "") + ",";
                if (options.Contains(",deletekey,") == true || options.Contains(",deletekeys,") == true) {
                    edt.writeback._deleteUniqueKeysOnlyMode = true;
                }
            }
            // A stageRowID= value in the base URL is read as an integer. The appended '&' lets a
            // value at the very end of the URL still be found.
            edt.writeback._webChannelUrl = edt.baseURL;
            if (edt.baseURL.Contains("stageRowID=")) {
                string part3 = edt.baseURL + "&";
                string part1, part2;
                if (galrarix.Library.Strings.FindBlock("stageRowID=", "&", ref part3, out part2, out part1) == true) {
                    edt.writeback._stageRowID = galrarix.Library.Data.ValInt(part1);
                }
            }

            // The display list defines the fields of the form, and its order fixes the cell order
            // of every record and query built below.
            if (edt.writeback.GetDisplayList(edt.security.userDetails.userSessionID, edt.queryItem, out edt.displayList) == false) {
                edt.errorMessage = "Invalid details on Entry Form";
                return QueryDetailsStatus.InvalidQuery;
            }

            try {
                // A table without writeback gives a Form Designer message for System FM tables and
                // a datamodel message for others. Errors while checking this are ignored.
                if (edt.queryItem.details is galrarix.Query.Command.Objects.MainDetails == true && (edt.queryItem.details as galrarix.Query.Command.Objects.MainDetails).table.behaviour.allowWriteBack == false) {
                    if (edt.productCode.Equals("System", StringComparison.OrdinalIgnoreCase) == true && 
                        edt.tableCode.StartsWith("FM", StringComparison.OrdinalIgnoreCase) == true) {
                        edt.errorMessage = "Writeback has been disabled on Form Designer ID: '" + edt.tableCode + "'.\r\nThe Form Workflow section controls if new submissions and edits are allowed or not.";
                    } else {
                        edt.errorMessage = "Writeback is not enabled on Table '" + edt.tableCode + "' in the Datamodel '" + edt.productCode + "'";
                    }
                    return QueryDetailsStatus.InvalidQuery;
                }
            } catch {
            }

            // Handle extra filtering
            try {
                // Extra URL filters. For each display item whose path starts with '/', fltX=value
                // adds an Equal filter, where X is the path without its leading '/' or the real
                // field's path. The filter is added only when the query does not already filter
                // that path. For example, path '/Region' with '&fltRegion=North' adds Region =
                // North.
                if (edt.displayList != null && edt.baseURL.Contains("flt") == true) {
                    // flt/Base1_ZM/Base1_ZM_Name=Value&fltBase1_ZM__ID=1

                    bool changesMade = false;
                    // The filters are added to a clone. The clone replaces the query only if it
                    // validates and yields a display list, so a bad filter leaves the original
                    // form unchanged.
                    galrarix.Query.Command.Item qryTemp = edt.queryItem.Clone();
                    foreach (galrarix.Types.Writeback.DisplayItem di in edt.displayList.items) {
                        if (di.codePath.StartsWith("/")) {
                            string fltName = "flt" + galrarix.Library.Strings.ReplaceFirst(di.codePath, "/", "");
                            string fltName2 = "<!!!>";
                            if (di.realFieldItem != null) {
                                fltName2 = "flt" + galrarix.Library.Strings.ReplaceFirst(di.realFieldItem.codePath, "/", "");
                            }

                            if (edt.baseURL.Contains("&" + fltName + "=") == true || edt.baseURL.Contains("&" + fltName2 + "=") == true) {
                                bool found = false;
                                foreach (galrarix.Query.Command.FilterItem fi in qryTemp.filter.items) {
                                    if (fi.codePath.Equals(di.codePath) == true) {
                                        found = true;
                                        break;
                                    }
                                    if (di.realFieldItem != null && fi.codePath.Equals(di.realFieldItem.codePath) == true) {
                                        found = true;
                                        break;
                                    }
                                }
                                if (found == false) {
                                    // The real field's name wins when it is present in the URL. An
                                    // fltX_2 parameter turns the filter into Between value and
                                    // value_2. An empty value or <ALL> adds no filter at all.
                                    bool isRealField = edt.baseURL.Contains("&" + fltName2 + "=") == true;
                                    string fltValue = UrlParamValueGet(fltName, "");
                                    string fltValue2 = UrlParamValueGet(fltName + "_2", "<!!!!>");
                                    if (isRealField == true) {
                                        fltValue = UrlParamValueGet(fltName2, "");
                                        fltValue2 = UrlParamValueGet(fltName2 + "_2", "<!!!!>");
                                    }
                                    if (fltValue2.Equals("<!!!!>") == true) {
                                        if (fltValue.Length > 0 && fltValue.Equals("<ALL>") == false) {
                                            changesMade = true;
                                            if (isRealField == true) {
                                                qryTemp.filter.Add(new galrarix.Query.Command.FilterItem(di.realFieldItem.codePath, galrarix.Query.Command.FilterOperator.Equal, fltValue));
                                            } else {
                                                qryTemp.filter.Add(new galrarix.Query.Command.FilterItem(di.codePath, galrarix.Query.Command.FilterOperator.Equal, fltValue));
                                            }
                                        }
                                    } else {
                                        // Between
                                        if (fltValue.Length > 0 && fltValue.Equals("<ALL>") == false) {
                                            changesMade = true;
                                            if (isRealField == true) {
                                                qryTemp.filter.Add(new galrarix.Query.Command.FilterItem(di.realFieldItem.codePath, galrarix.Query.Command.FilterOperator.Between, fltValue, fltValue2));
                                            } else {
                                                qryTemp.filter.Add(new galrarix.Query.Command.FilterItem(di.codePath, galrarix.Query.Command.FilterOperator.Between, fltValue, fltValue2));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (changesMade == true) {
                        if (process.Validate(edt.security.userDetails.userSessionID, qryTemp, galrarix.Query.ValidLevel.All, galrarix.Query.ValidDetails.None) == true) {
                            galrarix.Types.Writeback.DisplayList displayListTemp;

                            if (edt.writeback.GetDisplayList(edt.security.userDetails.userSessionID, qryTemp, out displayListTemp) == true) {
                                edt.queryItem = qryTemp;
                                edt.displayList = displayListTemp;
                            }
                        }
                    }

                }

            } catch {
            }

            try {
                // The local list and the server sessions are cleaned up around the current session
                // ID.
                edt.sessionList.CleanUp(edt.security.userSessionId);
                core.server.user.SessionCleanUp(edt.security.userDetails.userSessionID);
            } catch {
                // Just means that the session might bomb out
            }

            // Apply any hide and locks
            string hide = UrlParamValueGet("hide", edt.postCollection, "").ToLower().Replace(" ", "+");
            // Query-string parsing turns '+' into spaces, and this puts them back. For example,
            // 'hide=a+b' arrives as 'a b' and becomes 'a+b'. Form Designer forms always hide their
            // submission metadata fields as well.
            if (edt.productCode.Equals("System", StringComparison.OrdinalIgnoreCase) == true &&
                edt.tableCode.StartsWith("FM") == true) {
                // For Form Designer keep the embedded hints to the minimum
                hide += "+subid+subcode+subcomment+substatus+subcategory+subcreateddate+subcreateduser+subreference1+subreference2+subscheduleddate+subtimenext+subtimedue";
            }

            // Pass back a list of record from HTTP Get
            edt.dataList = new Types.Writeback.DataList();
            // One record gets one cell per display item in display order, hidden items included,
            // so a cell's index equals its display item's index.
            galrarix.Types.Writeback.DataRecordItem record = new galrarix.Types.Writeback.DataRecordItem();
            // A post phase is a body carrying &writebackMode=. isFromS3 marks System FM forms in a
            // post phase, and isFromMQS marks products whose code starts with MQ in a post phase.
            bool isPostPhase = edt.postBuffer != null && edt.postBuffer.Contains("&writebackMode=");
            bool isFromS3 = (isPostPhase == true && 
                edt.queryItem != null && edt.queryItem.productCode.Equals("System") == true && edt.queryItem.tableCode.StartsWith("FM") == true);
            bool isFromMQS = (isPostPhase == true &&
                edt.queryItem != null && edt.queryItem.productCode.StartsWith("MQ") == true);

            for (int z = 0; z < edt.displayList.items.Count; z++) {
                galrarix.Types.Writeback.DisplayItem x = edt.displayList.items[z];
                // For visible items the value is looked up by position (ipf<index>) first and then
                // by path (ipc:<path>).
                if (x.visible == true) {
                    // Try by code then description
                    string tempValue = UrlParamWritebackValueGet("ipf" + z.ToString(), edt.postCollection, null);
                    if (tempValue == null) {

                        // Telescoped field names
                        tempValue = UrlParamWritebackValueGet("ipc:" + x.codePath, edt.postCollection, null);
                        // The record ID fields, /slmqs_id for MQ products and /SubID for forms,
                        // become -1 when missing or not positive, which marks the record as new.
                        if (isFromMQS == true && x.codePath.Equals("/slmqs_id") == true) {
                            if (tempValue == null) {
                                tempValue = "-1";
                            } else if (galrarix.Library.Data.ValInt(tempValue) <= 0) {
                                tempValue = "-1";
                            }
                        } else if (isFromS3 == true && x.codePath.Equals("/SubID") == true) {
                            if (tempValue == null) {
                                tempValue = "-1";
                            } else if (galrarix.Library.Data.ValInt(tempValue) <= 0) {
                                tempValue = "-1";
                            }
                        }

                        // A value still missing becomes '<!!>' in a post phase, to be filled from
                        // the database below. Otherwise it takes the field default; a non-nullable
                        // number without a default gets -1 if it is an identity and 0 if not.
                        if (tempValue == null) {
                            if (isPostPhase == true) {
                                // The use of the <!!> is to identify that no value should be assigned from isPostPhase
                                tempValue = "<!!>";
                            } else {
                                tempValue = "";
                                if (x.defaultValue.Length > 0) {
                                    tempValue = x.defaultValue;
                                } else if (x.isNullable == false && x.dataTypeBase == Schema.Field.CalDataTypeBase.Number) {
                                    if (x.isIdentity == true) {
                                        // If the PK is alway make it -1
                                        tempValue = "-1";
                                    } else {
                                        tempValue = "0";
                                    }
                                }
                            }

                        }
                    }
                    record.Add(tempValue);
                } else {
                    // Real Fields that are just embedded data items
                    try {
                        // Hidden items add a cell too, so positions stay aligned. Only file type,
                        // size and name metadata are read from the post; every other hidden item
                        // gets an empty cell, including when the check throws.
                        if (x.sqlFieldName.Contains("<WritebackFileType>") == true || x.sqlFieldName.Contains("<WritebackFileSize>") == true || x.sqlFieldName.Contains("<WritebackFileName>") == true) {
                            string tempValue = UrlParamWritebackValueGet("ipf" + z.ToString(), edt.postCollection, null);
                            if (tempValue == null) {

                                // Telescoped field names
                                tempValue = UrlParamWritebackValueGet("ipc:" + x.codePath, edt.postCollection, null);
                                if (tempValue == null) {
                                    tempValue = "";
                                }
                            }
                            record.Add(tempValue);
                        } else {
                            record.Add();
                        }
                    } catch {
                        record.Add();
                    }
                }
            }
            // Post-phase forms: the stored row is looked up so that '<!!>' cells can be filled in.
            // The query outputs every visible field.
            if (isFromS3 == true || isFromMQS == true) {
                try {
                    // Make sure we have a unique identifier from SQL
                    galrarix.Query.Command.Item idFindQry = new Query.Command.Item(galrarix.Query.QueryMode.Task, edt.queryItem.productCode, edt.queryItem.tableCode);
                    bool idPresent = false;
                    foreach (galrarix.Types.Writeback.DisplayItem x in edt.displayList.items) {
                        if (x.visible == true) {
                            idFindQry.output.Add(new Query.Command.OutputItem(x.codePath));
                            if ((isFromS3 == true && (x.codePath.Equals("/SubID") == true || x.codePath.Equals("/SubCode") == true))
                                || (isFromMQS == true && x.codePath.Equals("/slmqs_id") == true)
                                || x.isUnique == true) {
                                if (idPresent == false) {
                                    string tempValue = UrlParamWritebackValueGet("ipc:" + x.codePath, edt.postCollection, null);
                                    // A positive posted ID replaces all earlier filters and stops
                                    // further matching. Until an ID is found, the posted values of
                                    // unique fields (SubCode for forms) are added as filters
                                    // instead.
                                    if ((isFromS3 == true && x.codePath.Equals("/SubID") == true) || (isFromMQS == true && x.codePath.Equals("/slmqs_id") == true)) {
                                        if (galrarix.Library.Data.ValInt(tempValue) > 0) {
                                            idFindQry.filter.Clear();
                                            idFindQry.filter.Add(new Query.Command.FilterItem(x.codePath, galrarix.Query.Command.FilterOperator.Equal, tempValue));
                                            idPresent = true;
                                        }
                                    } else if (tempValue != null && tempValue.Length > 0) {
                                        idFindQry.filter.Add(new Query.Command.FilterItem(x.codePath, galrarix.Query.Command.FilterOperator.Equal, tempValue));
                                    }
                                }
                            }
                        }
                    }
                    galrarix.Query.Data.Results results;
                    if (idFindQry.filter.items.Count > 0 && process.Execute(edt.security.userDetails.userSessionID, idFindQry, true, out results) == true) {
                        // Update any missing values
                        int findCell = -1;
                        // recordCell counts every display item, just as the record was built,
                        // while findCell counts only visible ones, just as the query outputs were
                        // added. Each '<!!>' takes the stored value, or for a new row its default
                        // (0 for a non-nullable number).
                        int recordCell = -1;
                        foreach (galrarix.Types.Writeback.DisplayItem x in edt.displayList.items) {
                            recordCell++;
                            if (x.visible == true) {
                                findCell++;
                                if (galrarix.Library.Strings.FormatObject(record.fields[recordCell].value).Equals("<!!>") == true) {
                                    if (results.row.items.Count >= 1) {
                                        record.fields[recordCell].value = galrarix.Library.Strings.FormatObject(results.row.items[0].cell[findCell].value);
                                    } else {
                                        // For new records set the default value
                                        string defaultValue = x.defaultValue;
                                        if (defaultValue.Length == 0 && x.isNullable == false && x.dataTypeBase == Schema.Field.CalDataTypeBase.Number) {
                                            defaultValue = "0";
                                        }
                                        record.fields[recordCell].value = defaultValue;
                                    }
                                }
                            }
                        }
                    }
                } catch {
                }
            }

            // The record and its display list are handed back to the caller together.
            edt.dataList.records.Add(record);
            edt.dataList.displayList = edt.displayList;

            // Edit mode is triggered by editId, or by editKey on anything other than a post URL.
            // The current query is cloned and its outputs rebuilt so that the stored row's values
            // can become field defaults.
            if (edt.editId.Length > 0 || (edt.editKey.Length > 0 && edt.baseURL.Contains("/EntryFormPost/") == false)) {
                // Filter to a primary key or the unique key
                galrarix.Query.Command.Item findItem = edt.queryItem.Clone();
                findItem.output.Clear();
                bool foundId = false;
                bool foundKey = false;
                int foundUniqueCount = -1;
                foreach (galrarix.Types.Writeback.DisplayItem x in edt.displayList.items) {
                    string codePath = x.codePath;
                    // editId filters only the first identity field and also becomes that field's
                    // default.
                    if (x.isIdentity == true && edt.editId.Length > 0 && foundId == false) {
                        findItem.filter.Add(new Query.Command.FilterItem(codePath, galrarix.Query.Command.FilterOperator.Equal, edt.editId));
                        foundId = true;
                        x.defaultValue = edt.editId;
                    } else if (x.isUnique == true && edt.editKey.Length > 0 && x.isIdentity == false) {
                        foundUniqueCount++;
                        // editKey holds '|'-separated values for the unique non-identity fields in
                        // display order. For example, 'A1|<null>' filters the first key on A1 and
                        // the second on the literal '<null>' while setting its default to empty.
                        // Unique fields beyond the number of parts are not filtered.
                        string[] found = edt.editKey.Split( '|' );
                        if (foundUniqueCount + 1 <= found.Length) {
                            foundKey = true;
                            findItem.filter.Add(new Query.Command.FilterItem(codePath, galrarix.Query.Command.FilterOperator.Equal, found[foundUniqueCount]));
                            if (found[foundUniqueCount].Equals("<null>") == true) {
                                x.defaultValue = "";
                            } else {
                                x.defaultValue = found[foundUniqueCount];
                            }
                        }
                    }

                    if (x.visible == true) {
                        // A visible nested path is output from the real field's path unless it
                        // already starts with a joined child table. For '*' paths, the join must
                        // be one of the two hierarchy fields right after the real field. The table
                        // item is looked up the first time it is needed.
                        if (galrarix.Library.Strings.MidZ(codePath, 1, 100).Contains("/") == true && x.realFieldItem != null) {
                            // Check to see if we are in a Real Field on a Child Table
                            if (edt.tableItem == null) {
                                edt.productItem.table.FindCode(edt.tableCode, out edt.tableItem);
                            }
                            bool changedPath = false;
                            if (codePath.Contains("*") == false) {
                                // Child Table 
                                foreach (galrarix.Schema.Field.Item xx in edt.tableItem.field.items) {
                                    if (xx.category == galrarix.Schema.Field.Category.Join) {
                                        galrarix.Schema.Table.Item tempTableItem;
                                        if (edt.productItem.table.FindID(xx.linkID, out tempTableItem) == true) {
                                            if (codePath.StartsWith("/" + tempTableItem.code + "/") == true) {
                                                changedPath = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                            } else if (codePath.Contains("*") == true && x.realFieldItem != null) {
                                List<galrarix.Schema.Hierarchy.Node> hierarchyNodes = edt.tableItem.field.hierarchy.GetFlatList();
                                // tempState becomes 1 at the real field and then counts the fields
                                // after it. The loop stops once it passes 2, so only the next two
                                // fields are checked for a join.
                                int tempState = 0;
                                foreach (galrarix.Schema.Hierarchy.Node x2 in hierarchyNodes) {
                                    if (tempState > 2) {
                                        break;
                                    }
                                    if (x2.category == galrarix.Schema.Hierarchy.Category.Field && x2.field != null && x2.field.item != null) {
                                        if (x2.field.item.ID.Equals(x.realFieldItem.ID) == true) {
                                            tempState = 1;
                                        } else if (tempState != 0) {
                                            tempState++;
                                            if (x2.field.item.category == Schema.Field.Category.Join) {
                                                galrarix.Schema.Table.Item tempTableItem;
                                                if (edt.productItem.table.FindID(x2.field.item.linkID, out tempTableItem) == true) {
                                                    if (codePath.StartsWith("/" + tempTableItem.code + "*") == true) {
                                                        changedPath = true;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            if (changedPath == false) {
                                codePath = x.realFieldItem.codePath;
                            }

                        }
                        galrarix.Query.Command.OutputItem tempOutput = new Query.Command.OutputItem(codePath);
                        // String and number outputs are asked to return nulls, which lets the
                        // empty-value handling below see them.
                        if (x.dataTypeBase == Schema.Field.CalDataTypeBase.String) {
                            tempOutput.attributes.nulls = true;
                        } else if (x.dataTypeBase == Schema.Field.CalDataTypeBase.Number) {
                            tempOutput.attributes.nulls = true;
                        }
                        findItem.output.Add( tempOutput );
                    }
                }

                // The lookup runs only when some key filter was added. It fetches one row in
                // reference mode, and the entry-form hint is removed and added again so it appears
                // once. The hint is stripped again after the query.
                if (foundId == true || foundKey == true) {
                    findItem.filter.top = 1;
                    findItem.mode = galrarix.Query.QueryMode.Reference;
                    findItem.debug = true;
                    if (findItem.options == null) {
                        findItem.options = new Query.Command.Options();
                    }
                    if (findItem.options != null) {
                        findItem.options.hints = findItem.options.hints.Replace("<WritebackEntryForm/>", "") + "<WritebackEntryForm/>";
                    }
                    galrarix.Query.Data.Results results;
                    // With more than 4000 outputs, or 100 or more on FMD forms, the query runs in
                    // chunks of 100 outputs. For example, 250 outputs give chunks 0–99, 100–199
                    // and 200–249, and the loop stops when start reaches the count.
                    if (findItem.output.items.Count > 4000 || 
                        (findItem.productCode.Equals("System", StringComparison.OrdinalIgnoreCase) == true && 
                        findItem.tableCode.StartsWith("FMD") == true && findItem.output.items.Count >= 100)) {
                        // Special case when we just can't get all the details in one go
                        int start = 0;
                        int take = 100;
                        int steps = (findItem.output.items.Count / take) + 3;
                        for (int step = 0; step <= steps; step++) {
                            start = step * take;
                            if (start >= findItem.output.items.Count) {
                                break;
                            }

                            // Each chunk clones the query, drops its first 'start' outputs and
                            // trims it to 'take'.
                            Query.Command.Item findItemTemp = findItem.Clone(true);
                            if (start > 0) {
                                for (int y = 0; y < findItem.output.items.Count; y++) {
                                    if (y >= start) {
                                        break;
                                    }
                                    findItemTemp.output.items.RemoveAt(0);
                                }
                            }
                            for (int y = 0; y < findItem.output.items.Count; y++) {
                                if (findItemTemp.output.items.Count <= take) {
                                    break;
                                }
                                findItemTemp.output.items.RemoveAt(findItemTemp.output.items.Count - 1);
                            }

                            if (process.Execute(edt.security.userDetails.userSessionID, findItemTemp, true, out results) == true) {
                                if (results != null && results.row != null && results.row.items.Count >= 1) {
                                    int findCell = -1;
                                    int findCellTake = -1;
                                    foreach (galrarix.Types.Writeback.DisplayItem x in edt.displayList.items) {
                                        if (x.visible == true) {
                                            findCellTake++;
                                            // Only the visible items whose visible index falls
                                            // inside the current chunk take values from that
                                            // chunk's row.
                                            if (findCellTake >= start && findCellTake < (start + take)) {

                                                findCell++;
                                                // Null and DBNull become empty. A nullable UTC date
                                                // that formats as '0000/000' is also cleared.
                                                if (results.row.items[0].cell[findCell].value == null || results.row.items[0].cell[findCell].value is System.DBNull == true) {
                                                    x.defaultValue = "";
                                                } else {
                                                    x.defaultValue = galrarix.Library.Strings.FormatObject(results.row.items[0].cell[findCell].value);
                                                    if (x.isNullable == true && x.dataType == Schema.Field.CalDataType.DateTimeUtc && x.defaultValue.Equals("0000/000") == true) {
                                                        x.defaultValue = "";
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            } else {
                                // A failed chunk returns Error only when its status is not OK.
                                // Otherwise the error message is set and the next chunk still
                                // runs.
                                findItem.options.hints = findItem.options.hints.Replace("<WritebackEntryForm/>", "");
                                edt.errorMessage = "Failed to get record details Product Code=" + edt.productCode + " Table Code=" + edt.tableCode;
                                if (findItemTemp.status != null && findItemTemp.status.category != galrarix.Query.Status.Category.OK) {
                                    edt.errorMessage += "\r\n" + findItemTemp.status.message + "\r\n";
                                    return QueryDetailsStatus.Error;
                                }
                            }
                        }
                        findItem.options.hints = findItem.options.hints.Replace("<WritebackEntryForm/>", "");
                    } else if (process.Execute(edt.security.userDetails.userSessionID, findItem, true, out results) == true) {
                        // Single-query path: the first row's cells are matched to visible items in
                        // order and become their defaults.
                        findItem.options.hints = findItem.options.hints.Replace("<WritebackEntryForm/>", "");
                        if (results != null && results.row != null && results.row.items.Count >= 1) {
                            int findCell = -1;
                            foreach (galrarix.Types.Writeback.DisplayItem x in edt.displayList.items) {
                                if (x.visible == true) {
                                    findCell++;
                                    if (results.row.items[0].cell[findCell].value == null || results.row.items[0].cell[findCell].value is System.DBNull == true) {
                                        x.defaultValue = "";
                                    } else {
                                        x.defaultValue = galrarix.Library.Strings.FormatObject(results.row.items[0].cell[findCell].value);
                                        if (x.isNullable == true && x.dataType == Schema.Field.CalDataType.DateTimeUtc && x.defaultValue.Equals("0000/000") == true) {
                                            x.defaultValue = "";
                                        }
                                    }
                                }
                            }
                            // Write back record locking
                            try {
                                // A table comment may carry <WritebackRecLock:expr/>. The {/path}
                                // tokens in it are replaced with the loaded values, quoted unless
                                // the token is already quoted or the field is numeric; tokens
                                // still left are then matched by {/description}. For example,
                                // '{/Status} = "Closed"' with Status=Closed becomes '"Closed" =
                                // "Closed"'.
                                if (findItem != null &&
                                    findItem.details != null &&
                                    findItem.details is Query.Command.Objects.MainDetails &&
                                    (findItem.details as Query.Command.Objects.MainDetails).table != null &&
                                    (findItem.details as Query.Command.Objects.MainDetails).table.comment.Contains("<WritebackRecLock:") == true) {
                                    // Look for <WritebackRecLock:AC1/104> on table comment
                                    string writebackRecLockExpression = (findItem.details as Query.Command.Objects.MainDetails).table.TagGet("<WritebackRecLock:", "/>", true);
                                    try {
                                        if (writebackRecLockExpression.Trim().Length > 0) {
                                            if (writebackRecLockExpression.Contains("{/") == true) {
                                                // Handle actual header replacements
                                                findCell = -1;
                                                string tempFind = "";
                                                foreach (galrarix.Types.Writeback.DisplayItem x in edt.displayList.items) {
                                                    if (x.visible == true) {
                                                        findCell++;
                                                        tempFind = "{" + x.codePath + "}";
                                                        if (writebackRecLockExpression.Contains(tempFind) == true) {
                                                            if (writebackRecLockExpression.Contains("\"" + tempFind + "\"") == false && writebackRecLockExpression.Contains("'" + tempFind + "'") == false && x.dataTypeBase != Schema.Field.CalDataTypeBase.Number) {
                                                                writebackRecLockExpression = writebackRecLockExpression.Replace(tempFind, "\"" + x.defaultValue + "\"");
                                                            } else {
                                                                writebackRecLockExpression = writebackRecLockExpression.Replace(tempFind, x.defaultValue);
                                                            }
                                                            if (writebackRecLockExpression.Contains("{/") == false) {
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                                if (writebackRecLockExpression.Contains("{/") == true) {
                                                    // Handle by description
                                                    foreach (galrarix.Types.Writeback.DisplayItem x in edt.displayList.items) {
                                                        if (x.visible == true) {
                                                            findCell++;
                                                            tempFind = "{/" + x.description + "}";
                                                            if (writebackRecLockExpression.Contains(tempFind) == true) {
                                                                if (writebackRecLockExpression.Contains("\"" + tempFind + "\"") == false && writebackRecLockExpression.Contains("'" + tempFind + "'") == false && x.dataTypeBase != Schema.Field.CalDataTypeBase.Number) {
                                                                    writebackRecLockExpression = writebackRecLockExpression.Replace(tempFind, "\"" + x.defaultValue + "\"");
                                                                } else {
                                                                    writebackRecLockExpression = writebackRecLockExpression.Replace(tempFind, x.defaultValue);
                                                                }
                                                                if (writebackRecLockExpression.Contains("{/") == false) {
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            // When the condition holds, the form becomes
                                            // read-only: insert, update and delete are turned off
                                            // and every visible field is read-only.
                                            if (new galrarix.Library.Resolver(edt.queryItem).ParseCondition(writebackRecLockExpression) == true) {
                                                edt.displayList.allowDelete = false;
                                                edt.displayList.allowUpdate = false;
                                                edt.displayList.allowInsert = false;
                                                foreach (galrarix.Types.Writeback.DisplayItem x in edt.displayList.items) {
                                                    if (x.visible == true) {
                                                        x.isReadyOnly = true;
                                                    }
                                                }
                                            }
                                        }
                                    } catch (Exception e99e) {
                                        // An invalid lock expression is logged together with its
                                        // text, and the form stays editable.
                                        Debug.Log.Error("EntryDetailsGet WritebackRecLock expression is invalid", e99e.Message + "\r\n" + writebackRecLockExpression);
                                    }
                                }
                            } catch {
                                // Just means that the expression won't error out
                            }
                        }
                    } else {
                        // A failed lookup returns Error only when the query status is not OK.
                        // Otherwise the call goes on to return Ok with errorMessage set.
                        findItem.options.hints = findItem.options.hints.Replace("<WritebackEntryForm/>", "");
                        edt.errorMessage = "Failed to get record details Product Code=" + edt.productCode + " Table Code=" + edt.tableCode;
                        if (findItem.status != null && findItem.status.category != galrarix.Query.Status.Category.OK) {
                            edt.errorMessage += "\r\n" + findItem.status.message + "\r\n";
                            return QueryDetailsStatus.Error;
                        }
                    }
                }
            }

            // Handle Not on post to work out the heading
            if (edt.baseURL.Contains("/EntryFormPost/") == false) {
                // On non-post URLs, sval:<path> sets a field's default value. The lookup tries the
                // real field path, then the display path, then each of these with slashes removed.
                // '<!>' marks not found, so an empty value still counts.
                foreach (galrarix.Types.Writeback.DisplayItem x in edt.displayList.items) {
                    string shortFieldName = x.codePath;
                    if (x.realFieldItem != null) {
                        shortFieldName = x.realFieldItem.codePath;
                    }
                    // The second heading is to support URL that have been shortened
                    string tempHeading = UrlParamValueGet("sval:" + shortFieldName, edt.postCollection, "<!>");
                    if (tempHeading.Equals("<!>") == true) {
                        if (x.realFieldItem != null) {
                            // Try by real field
                            tempHeading = UrlParamValueGet("sval:" + x.codePath, edt.postCollection, "<!>");
                            if (tempHeading.Equals("<!>") == true) {
                                tempHeading = UrlParamValueGet("sval:" + x.codePath.Replace("/", ""), edt.postCollection, "<!>");
                            }
                        }
                        if (tempHeading.Equals("<!>") == true) {
                            tempHeading = UrlParamValueGet("sval:" + shortFieldName.Replace("/", ""), edt.postCollection, "<!>");
                        }
                        if (tempHeading.Equals("<!>") == false) {
                            x.defaultValue = tempHeading;
                        }
                    } else {
                        x.defaultValue = tempHeading;
                    }

                    // Read ?lock= details
                    string locks = UrlParamValueGet("lock", edt.postCollection, "").ToLower().Replace(" ", "+");
                    // lock='*' locks every field. Otherwise the '+'-separated list is matched,
                    // lowercased, against the path with or without slashes and against the
                    // description.
                    if (locks.Length > 0) {
                        if (locks.Equals("*") == true) {
                            // Lock + Theme = Locked but selectable
                            x.isLocked = true;
                        } else {
                            locks = "+" + locks + "+";
                            string tempLock1 = "+" + x.codePath.ToLower().Replace("/", "").Replace(" ", "") + "+";
                            string tempLock2 = "+" + x.description.ToLower().Replace("/", "").Replace(" ", "") + "+";
                            if (locks.Contains("+" + x.codePath.ToLower() + "+") == true || locks.Replace("/", "").Contains(tempLock1) == true || locks.Replace("/", "").Contains(tempLock2) == true) {
                                x.isLocked = true;
                            }
                        }
                    }
                    // A per-field lock:<path> parameter, looked up like sval, overrides the list
                    // through IsYes.
                    string locks2 = UrlParamValueGet("lock:" + shortFieldName, edt.postCollection, "<!>");
                    if (locks2.Equals("<!>") == true) {
                        if (x.realFieldItem != null) {
                            // Try by real field
                            locks2 = UrlParamValueGet("lock:" + x.codePath, edt.postCollection, "<!>");
                            if (locks2.Equals("<!>") == true) {
                                locks2 = UrlParamValueGet("lock:" + x.codePath.Replace("/", ""), edt.postCollection, "<!>");
                            }
                        }
                        if (locks2.Equals("<!>") == true) {
                            locks2 = UrlParamValueGet("lock:" + shortFieldName.Replace("/", ""), edt.postCollection, "<!>");
                        }
                        if (locks2.Equals("<!>") == false) {
                            x.isLocked = galrarix.Library.Data.IsYes(locks2);
                        }
                    } else {
                        x.isLocked = galrarix.Library.Data.IsYes(locks2);
                    }

                    // Read ?hide= details
                    if (hide.Length > 0) {
                        // Make sure we have clean seperators
                        if (hide.StartsWith("+") == false && hide.EndsWith("+") == false) {
                            // The list is wrapped in '+' only when neither end already has one, so
                            // every name can be matched as '+name+'.
                            hide = "+" + hide + "+";
                        }
                        string tempHide1 = "+" + x.codePath.ToLower().Replace("/", "").Replace(" ", "") + "+";
                        string tempHide2 = "+" + x.description.ToLower().Replace("/", "").Replace(" ", "") + "+";
                        // An empty path or description would produce '++', which matches any list,
                        // so the placeholder '+<Ignore_this>+' is used instead.
                        if (tempHide1.Equals("++") == true) {
                            tempHide2 = "+<Ignore_this>+";
                        }
                        if (tempHide2.Equals("++") == true) {
                            tempHide2 = "+<Ignore_this>+";
                        }
                        // On System products, /Q fields whose description is subcategory, subcode
                        // or subid are not hidden by description, so the Form Designer default
                        // hide list leaves question fields with those names visible.
                        if (x.codePath.StartsWith("/Q") == true && edt.productCode.Equals("System", StringComparison.CurrentCulture) == true) {
                            if (tempHide2.Equals("+subcategory+") || tempHide2.Equals("+subcode+") || tempHide2.Equals("+subid+")) {
                                tempHide2 = "+<Ignore_this>+";
                            }
                        }
                        if (hide.Contains("+" + x.codePath.ToLower() + "+") == true || hide.Replace("/", "").Contains(tempHide1) == true || hide.Replace("/", "").Contains(tempHide2) == true) {
                            x.isHidden = true;
                        }
                    }
                    // A per-field hide:<path> parameter, looked up like sval, overrides the hide
                    // list through IsYes.
                    string hide2 = UrlParamValueGet("hide:" + shortFieldName, edt.postCollection, "<!>");
                    if (hide2.Equals("<!>") == true) {
                        if (x.realFieldItem != null) {
                            // Try by real field
                            hide2 = UrlParamValueGet("hide:" + x.codePath, edt.postCollection, "<!>");
                            if (hide2.Equals("<!>") == true) {
                                hide2 = UrlParamValueGet("hide:" + x.codePath.Replace("/", ""), edt.postCollection, "<!>");
                            }
                        }
                        if (hide2.Equals("<!>") == true) {
                            hide2 = UrlParamValueGet("hide:" + shortFieldName.Replace("/", ""), edt.postCollection, "<!>");
                        }
                        if (hide2.Equals("<!>") == false) {
                            x.isHidden = galrarix.Library.Data.IsYes(hide2);
                        }
                    } else {
                        x.isHidden = galrarix.Library.Data.IsYes(hide2);
                    }
                }
            }

            return QueryDetailsStatus.Ok;

        } catch (Exception e99) {
            // Any unhandled error is reported with its product and table codes, and a session
            // opened by this call is closed.
            edt.errorMessage = "Internal on Entry Error: " + e99.Message + " Product Code=" + edt.productCode + " Table Code=" + edt.tableCode;
            if (edt.security.userDetails != null) {
                core.server.user.SessionClose(edt.security.userDetails.userSessionID);
            }

            return QueryDetailsStatus.Error;
        }
    }
}
