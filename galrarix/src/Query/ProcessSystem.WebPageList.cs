/*
 * Turns a web page, feed, file or inline text named by a query's filters into a temporary SQL
 * table. It reads the URL, credentials, headers, body and typing hints from queryItem.filter, then
 * fetches the content or takes it as given. The content is parsed as an XML feed, as JSON with
 * optional OData-style paging, as CSV, or as an HTML table or list, into dataResults. Each column
 * then gets a type code (T, N or D plus a running number), and the rows become a table-creation
 * block and batched INSERT statements that replace the [_sqlCreateBlock] and [_sqlInsertBlock]
 * markers in queryMainDetails.sqlStatement.command. The generated SQL is kept in the shared
 * _core._webPageTableCache under a hash of every setting that shapes it, so a repeat call with an
 * unexpired entry skips fetching and parsing.
 */
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Diagnostics;
using System.Reflection;
using System.Text;

namespace galrarix.Query
{
    public partial class ProcessSystem
    {
        /// <summary>
        /// Returns true once the SQL markers are filled and status is OK. Returns false, with
        /// queryItem.status describing the problem, for any missing setting or any authentication,
        /// fetch or parse failure. The caller must have placed [_sqlCreateBlock] and
        /// [_sqlInsertBlock] in queryMainDetails.sqlStatement.command beforehand, because results
        /// are delivered only by replacing those markers. userSessionID is only passed on to
        /// _SystemFieldDescriptionStateSet.
        /// </summary>
        public bool _SystemWebPageListExecute2(System.Guid userSessionID, Command.Item queryItem, Command.Objects.MainDetails queryMainDetails)
        {
            //Note: query item used as mechanism to access query filters and returns from this scripting function

            string recordURLPath = "";
            // Default anchor for the HTML section search: without a /StartPosition filter, the
            // search begins at the first "<table " in the content.
            string recordStartPosition = "<table ";
            string recordUserName = "";
            string recordUserPwd = "";
            string recordAuthTokenDesenc = "";
            // Overwritten from the /CleanData filter. When true, HTML cells pass through
            // HtmlTextLabelGet; otherwise only tabs and line breaks at their edges are stripped.
            bool isNoCleaning = true;
            // Set only when /StartPosition is given, so the feed, JSON and CSV parsers get an
            // empty anchor by default while the HTML search still uses recordStartPosition.
            string searchStart = "";
            string value = "";
            // Tab-separated, lowercased, space-free captions the caller wants forced to number
            // type; the date list below is built the same way from every matching filter item.
            string recordSetDataIsNumber = "";
            string recordSetDataIsDate = "";
            string recordFieldSelection = "";
            string recordJsonFieldExpand = "";
            string recordClientID = "";
            string recordTenantID = "";
            string recordScope = "";
            string recordContentType = "";
            // Marker that precedes the next-page link in JSON responses. It comes from
            // /oDataNextPage, or is set automatically when the response carries @odata.nextLink.
            string recordOdataNextPage = "";
            // Total number of pages to read, counting the first; paging runs only when this is
            // above 1.
            int recordOdataRecordsLimit = 0;
            // Upper bound on how many T, N and D columns of each kind go into the generated table.
            // It is lowered to the actual column count later, or set to 5 by the
            // [FinancialDataHist] hint.
            int recordCleanedMaxColumns = 201;
            // True when either caption type list is supplied; it switches type assignment from
            // inspecting cell contents to matching the caller's caption lists.
            bool useAzureADSettingsForSource = false;
            // Set only after the JSON parser succeeds; it enables realigning output code paths to
            // the newly assigned column codes.
            bool isJsonSource = false;

            // Taken once, so every {*TimeStamp} in the headers and the body receives the same
            // value.
            string timeStamp = galrarix.Library.Data.UnixTimeStamp(true);
            // Receives the whole matched block, delimiters included, from every FindBlock call in
            // this method, while value receives the inner text; both are reused across unrelated
            // steps.
            string jsonOutputFeedRegEx = "";

            bool isPostgreSQL = queryMainDetails.product.IsPostgreSQL;
            // Prefix for text literals in INSERT rows: non-PostgreSQL output writes N'...'
            // literals, PostgreSQL plain '...' literals.
            string PSQLLit = isPostgreSQL ? "" : "N";
            // The parsers fill this local object with columns and rows; it is never stored on
            // queryMainDetails.
            var dataResults = new galrarix.Query.Data.Results();
            dataResults.row = new Data.RowList();

            try
            {
                // Reset on every call. Within this method only its debug member is written, to
                // expose the final SQL when queryItem.debug is set.
                queryMainDetails.dataResults = new galrarix.Query.Data.Results();
                queryMainDetails.dataResults.row = new Data.RowList();


                Query.Command.FilterItem filterItem;
                Query.Command.FilterItem filterUserID;
                Query.Command.FilterItem filterPassword;

                //[1.URL]
                if (queryItem.filter.FindCodePath("/UrlLink", out filterItem) == false)
                {
                    // A URL, or inline content in its place, is the one mandatory filter; every
                    // other setting has a default.
                    queryItem.status = new Query.Status.Item(Status.Category.InvalidFilterValue, "", "Missing URL", "");
                    return false;
                }
                // Only the first value of a filter item is read, here and for the other
                // single-valued filters.
                recordURLPath = filterItem.items[0].value.ToString();
                //Adjust output url link
                if (recordURLPath.StartsWith("_Custom="))
                {
                    // Prefix markers are swapped for configured directories; for example,
                    // "_Custom=a.csv" becomes the metaData directory plus Custom\a.csv.
                    recordURLPath = recordURLPath.Replace("_Custom=", Core.environment.directory.metaData + "Custom\\");
                }
                else if (recordURLPath.StartsWith("_Resources="))
                {
                    recordURLPath = recordURLPath.Replace("_Resources=", Core.environment.directory.resources);
                }
                else if (recordURLPath.StartsWith("_ClientSettings="))
                {
                    recordURLPath = recordURLPath.Replace("_ClientSettings=", Core.environment.directory.clientSettings);
                }

                //[2.Start Position]
                if (queryItem.filter.FindCodePath("/StartPosition", out filterItem) && filterItem.items[0].value.ToString().Trim().Length > 0 &&
                        !filterItem.items[0].value.ToString().Trim().Equals("<ALL>"))
                {
                    // A blank value or the literal <ALL> counts as no filter; every optional
                    // filter below follows the same convention.
                    recordStartPosition = filterItem.items[0].value.ToString();
                    searchStart = recordStartPosition;
                }

                //[3.User Name]
                if (queryItem.filter.FindCodePath("/UserNameDESenc", out filterUserID) && filterUserID.items[0].value.ToString().Trim().Length > 0 &&
                            !filterUserID.items[0].value.ToString().Trim().Equals("<ALL>"))
                {
                    // Credential filters pass through ProtectedContentDecode before use. The
                    // decoded values feed the cache key and may become the username=/pwd=
                    // credential string.
                    recordUserName = galrarix.Library.Misc.ProtectedContentDecode(filterUserID.items[0].value.ToString());
                }

                //[4.Password]
                if (queryItem.filter.FindCodePath("/PasswordDESenc", out filterPassword) && filterPassword.items[0].value.ToString().Trim().Length > 0 &&
                             !filterPassword.items[0].value.ToString().Trim().Equals("<ALL>"))
                {
                    recordUserPwd = galrarix.Library.Misc.ProtectedContentDecode(filterPassword.items[0].value.ToString());
                }

                //[5.ReCache Time]
                var recordCacheTimeMin = "10";
                // Cache lifetime in minutes, kept as text. It is converted to seconds only when
                // the cache entry is saved, where non-positive or unparsable values fall back to
                // 600 seconds.
                if (queryItem.filter.FindCodePath("/CacheQueryMin", out filterItem) && filterItem.items[0].value.ToString().Trim().Length > 0 &&
                            !filterItem.items[0].value.ToString().Trim().Equals("<ALL>")) recordCacheTimeMin = filterItem.items[0].value.ToString();

                //[6.ODATA Next Page Link]

                if (queryItem.filter.FindCodePath("/oDataNextPage", out filterItem) && filterItem.items[0].value.ToString().Trim().Length > 0 &&
                         !filterItem.items[0].value.ToString().Trim().Equals("<ALL>"))
                {
                    recordOdataNextPage = filterItem.items[0].value.ToString().Trim();
                }

                //[7.ODATA: Page Count] 
                recordOdataRecordsLimit = 0;
                // No /oDataPageCount filter gives 10 pages. A present but blank or <ALL> filter
                // leaves 0, which turns paging off. A value of zero or below becomes 10. For
                // example, "3" reads the first page plus up to 2 more.
                if (queryItem.filter.FindCodePath("/oDataPageCount", out filterItem))
                {
                    if (filterItem.items[0].value.ToString().Trim().Length > 0 && !filterItem.items[0].value.ToString().Trim().Equals("<ALL>"))
                    {
                        recordOdataRecordsLimit = galrarix.Library.Data.ValInt(filterItem.items[0].value.ToString());
                        if (recordOdataRecordsLimit <= 0) recordOdataRecordsLimit = 10;
                    }
                }
                else
                {
                    recordOdataRecordsLimit = 10;
                }

                //[8.ClientID]
                if (queryItem.filter.FindCodePath("/ClientID", out filterItem) && filterItem.items[0].value.ToString().Trim().Length > 0 &&
                         !filterItem.items[0].value.ToString().Trim().Equals("<ALL>"))
                {
                    recordClientID = filterItem.items[0].value.ToString().Trim();
                }

                //[9.TenantID]
                if (queryItem.filter.FindCodePath("/TenantID", out filterItem) && filterItem.items[0].value.ToString().Trim().Length > 0 &&
                         !filterItem.items[0].value.ToString().Trim().Equals("<ALL>"))
                {
                    recordTenantID = filterItem.items[0].value.ToString().Trim();
                }

                //[10.Scope]
                if (queryItem.filter.FindCodePath("/Scope", out filterItem) && filterItem.items[0].value.ToString().Trim().Length > 0 &&
                         !filterItem.items[0].value.ToString().Trim().Equals("<ALL>"))
                {
                    recordScope = filterItem.items[0].value.ToString().Trim();
                }

                //[11.ContentType]
                if (queryItem.filter.FindCodePath("/ContentType", out filterItem) && filterItem.items[0].value.ToString().Trim().Length > 0 &&
                         !filterItem.items[0].value.ToString().Trim().Equals("<ALL>"))
                {
                    recordContentType = filterItem.items[0].value.ToString().Trim();
                }

                //[12.AuthToken DESenc]
                galrarix.Library.AuthenticationTypes authObj = null;
                // An /AuthToken is parsed into an AuthenticationTypes object. A named token is
                // replaced by the JSON block stored in server settings under that token's system
                // key.
                if (queryItem.filter.FindCodePath("/AuthToken", out filterItem) && filterItem.items[0].value.ToString().Trim().Length > 0 &&
                         !filterItem.items[0].value.ToString().Trim().Equals("<ALL>"))
                {
                    recordAuthTokenDesenc = filterItem.items[0].value.ToString().Trim();

                    //Parse and get system derived tokens etc
                    try
                    {
                        authObj = new galrarix.Library.AuthenticationTypes();
                        authObj = authObj.TokenParse(recordAuthTokenDesenc);
                        //Check for a named entry that exists in the named list and patch it
                        if (authObj.IsNamed(recordAuthTokenDesenc))
                        {
                            // A named token whose settings entry is missing or empty stops the
                            // query with ItemNotFound, rather than carrying on without
                            // authentication.
                            string jsonBlock = _core.server.settings.Find(authObj.SystemKey(recordAuthTokenDesenc), "").ToString();
                            if (jsonBlock.Length == 0)
                            {
                                queryItem.status = new Query.Status.Item(Status.Category.InvalidFilterValue, "/AuthToken", queryMainDetails.LanguageTextGet("ItemNotFound") + ": " + recordAuthTokenDesenc, "");
                                return false;
                            }
                            authObj = authObj.SerializeReadString(jsonBlock);
                        }
                        //Patch for manually supplied user name, password, client id, tenant id, scope
                        if (authObj.userName.Length == 0 && recordUserName.Length > 0) authObj.userName = recordUserName;
                        // Separately supplied user, password, client id, tenant id and scope only
                        // fill fields the token left empty; values inside the token win.
                        if (authObj.userPwd.Length == 0 && recordUserPwd.Length > 0) authObj.userPwd = recordUserPwd;
                        if (authObj.clientID.Length == 0 && recordClientID.Length > 0) authObj.clientID = recordClientID;
                        if (authObj.tenantID.Length == 0 && recordTenantID.Length > 0) authObj.tenantID = recordTenantID;
                        if (authObj.scope.Length == 0 && recordScope.Length > 0) authObj.scope = recordScope;
                        //Resolve filter references within this authObj
                        authObj.userName = _FilterRefResolve(queryItem, authObj.userName);
                        // These fields, like userName just above, may hold references to other
                        // filters. _FilterRefResolve resolves them per query, so one stored token
                        // can serve several queries.
                        authObj.userPwd = _FilterRefResolve(queryItem, authObj.userPwd);
                        authObj.clientID = _FilterRefResolve(queryItem, authObj.clientID);
                        authObj.tenantID = _FilterRefResolve(queryItem, authObj.tenantID);
                        authObj.scope = _FilterRefResolve(queryItem, authObj.scope);
                        authObj.secret = _FilterRefResolve(queryItem, authObj.secret);
                        authObj.other = _FilterRefResolve(queryItem, authObj.other);
                        authObj.redirectUri = _FilterRefResolve(queryItem, authObj.redirectUri);
                        authObj.authorityUri = _FilterRefResolve(queryItem, authObj.authorityUri);
                        //Set token to be the parsed and possibly updated token
                        recordAuthTokenDesenc = authObj.TokenGet();
                    }
                    catch
                    {
                        // Any parse, lookup or resolve failure drops the token object and the
                        // request continues without it. For a plain GET without credentials, that
                        // leads to the Windows negotiate path.
                        authObj = null;
                    }
                }

                //[13.DataTypeIsNumber]
                if (queryItem.filter.FindCodePath("/SetDataTypeIsNum", out filterItem))
                {
                    // Loops over all filter items because /SetDataTypeIsNum may appear several
                    // times. Each occurrence is split on | if present, otherwise on commas, has
                    // spaces removed and is appended tab-joined; for example, "Price, Qty" becomes
                    // price<tab>qty.
                    foreach (var item in queryItem.filter.items)
                    {
                        if (item.codePath.Equals("/SetDataTypeIsNum"))
                        {
                            var s = galrarix.Library.Strings.FormatObject(item.items[0].value).Trim().ToLower();
                            if (s.Length > 0 && s.Equals("<all>") == false)
                            {
                                if (s.Contains("|")) { s = s.Replace("|", "\t").Replace(" ", ""); } else { s = s.Replace(",", "\t").Replace(" ", ""); }
                                if (recordSetDataIsNumber.Length > 0) recordSetDataIsNumber += "\t";
                                recordSetDataIsNumber += s;
                            }
                        }
                    }
                }

                //[14.DataTypeIsDate]
                if (queryItem.filter.FindCodePath("/SetDataTypeIsDate", out filterItem))
                {
                    // Same accumulation as the number list, for captions to be typed as dates.
                    foreach (var item in queryItem.filter.items)
                    {
                        if (item.codePath.Equals("/SetDataTypeIsDate"))
                        {
                            var a = galrarix.Library.Strings.FormatObject(item.items[0].value).Trim().ToLower();
                            if (a.Length > 0 && a.Equals("<all>") == false)
                            {
                                if (a.Contains("|")) { a = a.Replace("|", "\t").Replace(" ", ""); } else { a = a.Replace(",", "\t").Replace(" ", ""); }
                                if (recordSetDataIsDate.Length > 0) recordSetDataIsDate += "\t";
                                recordSetDataIsDate += a;
                            }
                        }
                    }
                }
                // Supplying either list means every column's type is decided by caption alone,
                // never by inspecting cell contents.
                useAzureADSettingsForSource = recordSetDataIsNumber.Length > 0 || recordSetDataIsDate.Length > 0;

                //[15.Field Selection List]
                if (queryItem.filter.FindCodePath("/FieldSelectionList", out filterItem))
                {
                    // Unlike the type lists, spaces are kept here, which is why the tidy-up below
                    // collapses them around ::, [, ] and tab separators.
                    foreach (var item in queryItem.filter.items)
                    {
                        if (item.codePath.Equals("/FieldSelectionList"))
                        {
                            var s = galrarix.Library.Strings.FormatObject(item.items[0].value).Trim().ToLower();
                            if (s.Length > 0)
                            {
                                if (s.Contains("|")) { s = s.Replace("|", "\t"); } else { s = s.Replace(",", "\t"); }

                                if (recordFieldSelection.Length > 0) recordFieldSelection += "\t";
                                recordFieldSelection += s;
                            }
                        }
                    }
                    // Each Replace makes a single non-overlapping pass, so a run of four spaces
                    // shrinks only to two.
                    recordFieldSelection = recordFieldSelection.Replace("  ", " ").
                        Replace(" ::", "::").Replace(":: ", "::").
                        Replace(" [", "[").Replace("[ ", "[").
                        Replace("] ", "]").Replace(" ]", "]");
                    // Turns any remaining | into tabs and removes spaces next to tabs and doubled
                    // tabs, leaving a tab list for _SystemWebPageListExecuteJSON.
                    recordFieldSelection = recordFieldSelection.Replace("|", "\t").
                        Replace(" \t", "\t").Replace(" \t", "\t").
                        Replace("\t ", "\t").Replace("\t ", "\t").
                        Replace("\t" + "\t", "\t").Replace("\t" + "\t", "\t");
                }

                //[16.JsonFieldExpand]
                if (queryItem.filter.FindCodePath("/JsonFieldExpand", out filterItem))
                {
                    // Built exactly like the field selection list and passed alongside it to the
                    // JSON parser.
                    foreach (var item in queryItem.filter.items)
                    {
                        if (item.codePath.Equals("/JsonFieldExpand"))
                        {
                            var s = galrarix.Library.Strings.FormatObject(item.items[0].value).Trim().ToLower();
                            if (s.Length > 0)
                            {
                                if (s.Contains("|")) { s = s.Replace("|", "\t"); } else { s = s.Replace(",", "\t"); }

                                if (recordJsonFieldExpand.Length > 0) recordJsonFieldExpand += "\t";
                                recordJsonFieldExpand += s;
                            }
                        }
                    }
                    recordJsonFieldExpand = recordJsonFieldExpand.Replace("  ", " ").
                        Replace(" ::", "::").Replace(":: ", "::").
                        Replace(" [", "[").Replace("[ ", "[").
                        Replace("] ", "]").Replace(" ]", "]");
                    recordJsonFieldExpand = recordJsonFieldExpand.Replace("|", "\t").
                        Replace(" \t", "\t").Replace(" \t", "\t").
                        Replace("\t ", "\t").Replace("\t ", "\t").
                        Replace("\t" + "\t", "\t").Replace("\t" + "\t", "\t");
                }

                //[17.Row No or Cleaning]
                isNoCleaning = galrarix.Library.Data.IsYes(queryItem.filter.FindCodePathValue("/CleanData", 0, 0, "Y"));

                //[18.Auth Headers Block]      
                string headerAdditional = "";
                // Reads /AuthHeaderContentDESenc values at indexes 0 to 19 and stops at the first
                // empty one. The values are joined with tabs into the single header string handed
                // to WebPageGet and WebPagePost.
                for (int i = 0; i < 20; i++)
                {
                    string headerLine = galrarix.Library.Misc.ProtectedContentDecode(queryItem.filter.FindCodePathValue("/AuthHeaderContentDESenc", i, 0, "")).Trim();
                    if (headerLine.Length == 0) break;
                    if (headerAdditional.Length > 0) headerAdditional += "\t";
                    headerAdditional += headerLine;
                }

                //[19.Post Body] 
                string recordPostBody = galrarix.Library.Misc.ProtectedContentDecode(queryItem.filter.FindCodePathValue("/PostContentDESenc", 0, 0, "")).Trim();
                // When there is no plain post body, GraphQL text is used instead. Unless it
                // already starts as a JSON envelope with query, operationName or variables, it is
                // wrapped as {"query": ...} with the text quoted by QuoteProtect; for example, {
                // users { id } } is sent as a query string.
                if (recordPostBody.Length == 0)
                {
                    recordPostBody = galrarix.Library.Misc.ProtectedContentDecode(queryItem.filter.FindCodePathValue("/PostContentGraphQL", 0, 0, "")).Trim();
                    var v = galrarix.Library.Strings.GroomWhiteSpace(recordPostBody);
                    if (v.Length > 0 && !v.StartsWith("{\"query\":\"") && !v.StartsWith("{\"operationName\":") && !v.StartsWith("{\"variables\":")) recordPostBody = "{\"query\":" + galrarix.Library.Data.QuoteProtect(recordPostBody, "\"", true) + "}";
                }

                //[20.Is the URL inline content]
                var isFileSource = false;
                // Content beginning with < or { is taken as the data itself, so the fetch step
                // never contacts a server for it.
                if (recordURLPath.StartsWith("<") || recordURLPath.StartsWith("{"))
                {
                    isFileSource = true;
                }

                //[20.3.Relative external URL]
                if (recordURLPath.StartsWith("/"))
                {
                    var s = "";
                    // A leading / makes the path relative to this service. The configured external
                    // REST URL is the base when a service item exists, otherwise Publish.UrlBase,
                    // and the first / is removed before the two are joined.
                    if (Client.Settings.EnvironmentService.serviceItem != null) s = Client.Settings.EnvironmentService.serviceItem.restServiceExternalURL;
                    if (s.Length == 0) s = Query.Library.Publish.UrlBase("");
                    recordURLPath = s + galrarix.Library.Strings.ReplaceFirst(recordURLPath, "/", "");
                }

                //[20.6.Default HTTP://]
                if (isFileSource == false && recordURLPath.Contains(":\\") == false && recordURLPath.StartsWith("\\\\") == false && recordURLPath.Contains("//") == false && recordURLPath.ToLower().StartsWith("http") == false && recordURLPath.ToLower().StartsWith("file:") == false) recordURLPath = "http://" + recordURLPath;

                //[21.Get Cache Code Version]
                var cachedCode = "web_" + galrarix.Library.Data.HashMD5(recordURLPath + "_" + recordUserName + "_" + recordUserPwd + "_" + recordStartPosition + "_" + recordCacheTimeMin + "_" + isNoCleaning.ToString() + "_" +
                                headerAdditional + "_" + recordPostBody + "_" + recordAuthTokenDesenc + "_" + recordClientID + "_" + recordTenantID + "_" +
                                recordSetDataIsNumber + "_" + recordSetDataIsDate + "_" + recordFieldSelection + "_" + recordJsonFieldExpand + "_" +
                                recordContentType + "_" + recordOdataNextPage + "_" + recordOdataRecordsLimit.ToString() + "_" + recordPostBody);

                //[21.Authentication Validations]
                if (authObj != null)
                {
                    // These checks run only when a token object survived parsing. The URL must
                    // satisfy the token's protected-source rule, the token must not have expired,
                    // and a non-empty assigned-users list must include the current user or group,
                    // unless the user has admin rights.
                    if (authObj.IsProtectSourceValid(recordURLPath) == false)
                    {
                        queryItem.status = new Query.Status.Item(Status.Category.AccessDenied, "", queryMainDetails.LanguageTextDefaultGet("AuthenticationFailed", "Authentication Failed") + "\r\n" + queryMainDetails.LanguageTextDefaultGet("SecurityRestrictContext", "Restrict Context") + "\r\n" + authObj.protectSource, "");
                        return false;
                    }
                    if (authObj.HasExpired())
                    {
                        queryItem.status = new Query.Status.Item(Status.Category.AccessDenied, "", queryMainDetails.LanguageTextGet("AuthenticationFailed") + " / " + queryMainDetails.LanguageTextGet("IntervalExpired") + ": " + authObj.expiresOnUtc, "");
                        return false;
                    }
                    if (authObj.protectAssignUsers.Length > 0)
                    {
                        try
                        {
                            // Any failure while reading the session user is treated as access
                            // denied, not as allowed.
                            var adminRights = queryMainDetails.userSession.user.adminRights;
                            if (!adminRights)
                            {
                                Guid userAccountOwner = queryMainDetails.userSession.user.ID;
                                Guid userGroupOwner = queryMainDetails.userSession.user.groupID;
                                if (!authObj.IsAssignedUsersValid(userAccountOwner, userGroupOwner, adminRights))
                                {
                                    var errmsg = "Authentication Name Failed: The current user or user group has not been included in the Assigned Users list.  Ask the creator of the Shared Authentication Name to give access by adding the current User Account to the Assigned Users list.\r\nCurrent User: " + queryMainDetails.userSession.user.code;
                                    queryItem.status = new Query.Status.Item(Status.Category.AccessDenied, "", queryMainDetails.LanguageTextGet("AuthenticationFailed") + "\r\n" + errmsg, "");
                                    return false;
                                }
                            }
                        }
                        catch
                        {
                            queryItem.status = new Query.Status.Item(Status.Category.AccessDenied, "", queryMainDetails.LanguageTextGet("AuthenticationFailed"), "");
                            return false;
                        }
                    }
                }

                //[22.1.Auth Blocks]
                if (headerAdditional.Length > 0)
                {
                    // Header placeholders: {*TimeStamp} becomes the call's timestamp. Each {@name}
                    // block becomes the decoded value of the filter called name, or an empty
                    // string when no such filter or value exists.
                    if (headerAdditional.Contains("{*TimeStamp}")) headerAdditional = headerAdditional.Replace("{*TimeStamp}", timeStamp);

                    //[22.2.ScriptofyBlocks]
                    if (headerAdditional.Contains("{@") && headerAdditional.Contains("}"))
                    {
                        // At most 100 blocks are substituted, and the loop ends early once
                        // FindBlock finds no more. Each pass replaces every copy of the matched
                        // block at once.
                        for (int i = 0; i < 100; i++)
                        {
                            if (galrarix.Library.Strings.FindBlock("{@", "}", ref headerAdditional, out jsonOutputFeedRegEx, out value) == false) break;
                            bool found = false;
                            var filterValue = queryItem.filter.FindNameValue(value, 0, "", out found);
                            if (found && filterValue.Length > 0)
                            {
                                filterValue = galrarix.Library.Misc.ProtectedContentDecode(filterValue);
                                // When a header block consumes the password or user filter, the
                                // matching plain credential is cleared, so it no longer feeds the
                                // username=/pwd= string built later.
                                if (filterPassword != null && filterPassword.name.Equals(value)) recordUserPwd = "";
                                if (filterUserID != null && filterUserID.name.Equals(value)) recordUserName = "";
                            }
                            headerAdditional = headerAdditional.Replace(jsonOutputFeedRegEx, filterValue);
                        }
                    }
                }

                //[23.1.Post Body Blocks]
                if (recordPostBody.Length > 0)
                {
                    // The post body gets the same {*TimeStamp} and {@name} substitution and the
                    // same credential clearing.
                    if (recordPostBody.Contains("{*TimeStamp}")) recordPostBody = recordPostBody.Replace("{*TimeStamp}", timeStamp);

                    //[23.2.ScriptofyBlocks]
                    if (recordPostBody.Contains("{@") && recordPostBody.Contains("}"))
                    {
                        for (int i = 0; i < 100; i++)
                        {
                            if (galrarix.Library.Strings.FindBlock("{@", "}", ref recordPostBody, out jsonOutputFeedRegEx, out value) == false) break;
                            bool found = false;
                            var filterValue = queryItem.filter.FindNameValue(value, 0, "", out found);
                            if (found && filterValue.Length > 0)
                            {
                                filterValue = galrarix.Library.Misc.ProtectedContentDecode(filterValue);
                                if (filterPassword != null && filterPassword.name.Equals(value)) recordUserPwd = "";
                                if (filterUserID != null && filterUserID.name.Equals(value)) recordUserName = "";
                            }
                            recordPostBody = recordPostBody.Replace(jsonOutputFeedRegEx, filterValue);
                        }
                    }
                }

                // The first hash covered the URL, credentials, token, lists, paging and content
                // type. It is rehashed here with the substituted headers and body and the scope,
                // so requests whose {@name} values or timestamps differ get separate cache
                // entries.
                cachedCode = "web_" + galrarix.Library.Data.HashMD5(cachedCode + "_" + headerAdditional + "_" + recordPostBody + "_" + recordScope);

                //[24 SEE IF WE HAVE A CACHED RESULTSET]
                try
                {
                    // An entry is a hit only when its code matches, it is not marked deadWood and
                    // its expiry is now or later. A hit skips all fetching and parsing. Any
                    // exception while scanning is ignored, and the content is then fetched fresh.
                    foreach (var item in _core._webPageTableCache.items)
                    {
                        if (item.code.Equals(cachedCode) && !item.deadWood && item.expiresAt.CompareTo(DateTime.Now) >= 0)
                        {
                            var cacheItem = item;
                            // The entry is locked while its stored SQL is read; the save step
                            // locks the same item before rewriting its buffers.
                            lock (cacheItem)
                            {
                                item.code = cachedCode;
                                // buffer holds the table-creation SQL and buffer2 the INSERT
                                // batches saved by an earlier call. Both replace the caller's
                                // markers exactly as on a fresh run.
                                queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlCreateBlock]", item.buffer);
                                queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", item.buffer2);
                                if (queryItem.debug)
                                {
                                    if (queryMainDetails.dataResults.debug == null) queryMainDetails.dataResults.debug = new Data.Debug();
                                    queryMainDetails.dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command;
                                }
                                // buffer3 lists columns as code_caption entries separated by tabs.
                                // The text before the first underscore gives the code path and the
                                // rest gives the caption; for example, "T1_Unit_Name" restores
                                // caption Unit_Name on an output at /T1 that has none.
                                var newColumns = item.buffer3.Split('\t');
                                foreach (var newColumn in newColumns)
                                {
                                    if (newColumn.Length == 0) continue;
                                    string newCaption = galrarix.Library.Strings.MidZ(newColumn, newColumn.IndexOf("_") + 1, newColumn.Length);
                                    string newUnqiueID = "/" + galrarix.Library.Strings.MidZ(newColumn, 0, newColumn.IndexOf("_"));
                                    foreach (var outputItem in queryItem.output.items)
                                    {
                                        if (outputItem.attributes.caption.Length <= 0 && outputItem.codePath.Equals(newUnqiueID))
                                        {
                                            outputItem.attributes.caption = newCaption;
                                        }
                                    }
                                }
                                // Field descriptions come from the cached column list, matching
                                // what a fresh run publishes from cacheColumns.
                                _SystemFieldDescriptionStateSet("WebPageTable", userSessionID, queryItem, queryMainDetails, item.buffer3);
                                queryItem.status.category = Query.Status.Category.OK;
                                return true;
                            }
                        }
                    }
                }
                catch { }

                //[25.1.Get URL Source Content]
                string contentHttp = "";
                // userPassHTTP carries plain credentials as username=...;pwd=.... A Basic token
                // supplies them only where no separate user name or password is set, and without a
                // user name the string stays empty.
                string userPassHTTP = "";
                if (authObj != null && authObj.AuthTypeGet() == galrarix.Library.AuthenticationTypes.AuthType.Basic)
                {
                    if (recordUserName.Length == 0) recordUserName = authObj.userName;
                    if (recordUserPwd.Length == 0) recordUserPwd = authObj.userPwd;
                }
                if (recordUserName.Length > 0)
                {
                    userPassHTTP = "username=" + recordUserName +
                                    ";pwd=" + recordUserPwd;
                }

                string start = "";
                string startCool = "";
                string end = "";
                // tryCount allows exactly one repeat of the loop, for the Graph beta-to-v2
                // rewrite; every other path leaves after one fetch.
                int tryCount = 0;
                while (true)
                {
                    if (isFileSource)
                    {
                        //[Inline Source]
                        contentHttp = recordURLPath;
                    }
                    else
                    {
                        //[Web Source]
                        if (recordClientID.Length > 0 && recordTenantID.Length > 0 && recordUserName.Length > 0 && recordUserPwd.Length > 0)
                        {
                            //OPTION_1_[Graph brute force with client id, tenant id: client_credentials and authorization_code flow]

                            var userObj = new galrarix.Library.SecurityAzureGraphClient(recordClientID, recordTenantID, "", "", "", recordScope, "", "", recordUserName, recordUserPwd);
                            // Option 1 runs whenever client id, tenant id, user name and password
                            // are all present, even when a token of another type was given. A
                            // response containing error, innerError, code and message keys is
                            // reported as an error instead of being parsed.
                            contentHttp = galrarix.Library.Security.AzureAdContentGet(recordURLPath, userObj);
                            if (contentHttp.Contains("\"error\":") && contentHttp.Contains("\"innerError\":") && contentHttp.Contains("\"code\":") && contentHttp.Contains("\"message\":"))
                            {
                                queryItem.status = new Query.Status.Item(Status.Category.InvalidFilterValue, "", "Azure AD error:\r\n" + contentHttp, "");
                                return false;
                            }
                        }
                        else
                        {
                            // Option 2 uses the token's OAuth2 sign-in only when there is no post
                            // body. With a body, OAuth2 requests fall through to WebPagePost,
                            // which receives the token object.
                            if (authObj != null && authObj.AuthTypeGet() == galrarix.Library.AuthenticationTypes.AuthType.OAuth2 && recordPostBody.Length == 0)
                            {
                                //OPTION_2_[Use Microsoft Graph API with Typical System Token Signin]

                                contentHttp = galrarix.Library.Security.AzureAdContentGet(recordURLPath, authObj);
                                if (contentHttp.Contains("\"error\":") && contentHttp.Contains("\"innerError\":") && contentHttp.Contains("\"code\":") && contentHttp.Contains("\"message\":"))
                                {
                                    queryItem.status = new Query.Status.Item(Status.Category.InvalidFilterValue, "", "Azure AD error:\r\n" + contentHttp, "");
                                    return false;
                                }
                            }
                            else
                            {
                                //[Standard HTTP GET or POST Source]
                                if (recordPostBody.Length > 0)
                                {
                                    // The content type is guessed only when none is given: a body
                                    // starting with < and containing > is XML, and any body with
                                    // {, } and : is JSON. The JSON check runs second, so it wins
                                    // when both match.
                                    if (recordContentType.Length == 0)
                                    {
                                        if (recordPostBody.Trim().StartsWith("<") && recordPostBody.Contains(">")) recordContentType = "application/xml";
                                        if (recordPostBody.Contains("{") && recordPostBody.Contains("}") && recordPostBody.Contains(":")) recordContentType = "application/json";
                                    }
                                    contentHttp = galrarix.Library.Misc.WebPagePost(recordURLPath, userPassHTTP, headerAdditional, recordContentType, "", Encoding.UTF8.GetBytes(recordPostBody), false, authObj);
                                }
                                else
                                {
                                    if (userPassHTTP != null && userPassHTTP.Length == 0 && authObj == null)
                                    {
                                        //windows - automatic negotiate authentication using existing Windows logon
                                        userPassHTTP = "windows";
                                    }
                                    contentHttp = galrarix.Library.Misc.WebPageGet(recordURLPath, authObj, userPassHTTP, headerAdditional, recordContentType);
                                }
                            }
                        }
                    }

                    //[25.2.Check GET Content]


                    start = galrarix.Library.Strings.MidZ(contentHttp, 0, 200).Replace("\r", "").Replace("\n", "").Replace("\t", "").Trim();
                    // start, startCool and end are the first and last 200 characters with line
                    // breaks removed. start and end also drop tabs, while startCool keeps them so
                    // tab-separated content can still be recognised as CSV.
                    startCool = galrarix.Library.Strings.MidZ(contentHttp, 0, 200).Replace("\r", "").Replace("\n", "").Trim();
                    end = galrarix.Library.Strings.Right(contentHttp, 200).Replace("\r", "").Replace("\n", "").Replace("\t", "").Trim();
                    // Content beginning with this message is treated as a failure reported by the
                    // fetch helper, not as data.
                    if (start.StartsWith("Access denied to path"))
                    {
                        queryItem.status = new Query.Status.Item(Status.Category.InvalidFilterValue, "", contentHttp, "");
                        return false;
                    }

                    // Error texts are matched inside the returned content, and only when it is
                    // shorter than 1500 characters, so a large real page that happens to quote
                    // such a phrase is still parsed.
                    if (contentHttp.Length < 1500)
                    {
                        if (contentHttp.Contains("The remote server returned an error: (401) Unauthorized.") ||
                            contentHttp.Contains("The remote server returned an error: (530) Not logged in"))
                        {
                            // Both 401 and 530 mean the credentials were refused; Graph URLs get
                            // advice about Graph sign-in, all others a general sign-in message.
                            if (recordURLPath.Contains("//graph."))
                            {
                                queryItem.status = new Query.Status.Item(Status.Category.AccessDenied, "", "This content requires a Microsoft Azure Graph API sign in or token details to access the data. Please check the Authentication Type filter\r\n\r\n" + contentHttp, "");
                                return false;
                            }
                            else
                            {
                                queryItem.status = new Query.Status.Item(Status.Category.AccessDenied, "", "This content requires the correct sign in or token details to access the data. Please check the Authentication Type filter\r\n\r\n" + contentHttp, "");
                                return false;
                            }
                        }


                        //Retry because some servers donot handle the https://graph.microsoft.com/beta/ correctly and return response status 404 bad uri
                        if (contentHttp.Contains("(404)") && tryCount == 0 && recordURLPath.Contains("graph.microsoft.com/beta/"))
                        {
                            // change beta to v2 and retry
                            recordURLPath = recordURLPath.Replace("graph.microsoft.com/beta/", "graph.microsoft.com/v2/");
                            // The URL is rewritten before continuing, so the repeat fetches the v2
                            // path, and the raised tryCount blocks a second repeat.
                            tryCount++;
                            continue;
                        }

                        if (contentHttp.Contains("The remote server returned an error: (403) Forbidden"))
                        {
                            queryItem.status = new Query.Status.Item(Status.Category.AccessDenied, "", "This web site has denied access to your IP address. It may be displaying a reCAPTCHA challenge.\r\n\r\n" + contentHttp, "");
                            return false;
                        }

                        // Any other remote-server error text is reported with the full content;
                        // the 401/530 and 403 cases above are matched first so they get more
                        // specific advice.
                        if (contentHttp.Contains("The remote server returned an error:"))
                        {
                            queryItem.status = new Query.Status.Item(Status.Category.InvalidFilterValue, "", contentHttp, "");
                            return false;
                        }

                        if (contentHttp.Contains("Could not create SSL/TLS"))
                        {
                            queryItem.status = new Query.Status.Item(Status.Category.InvalidFilterValue, "", contentHttp + "\r\n\r\nCheck you have applied recent Windows .NET updates otherwise TLS 1.2 will not work", "");
                            return false;
                        }

                        if (contentHttp.Contains("The request was aborted"))
                        {
                            queryItem.status = new Query.Status.Item(Status.Category.InvalidFilterValue, "", contentHttp, "");
                            return false;
                        }

                        if (start.Contains("\"errorMessage\":\"Published Query Code"))
                        {
                            queryItem.status = new Query.Status.Item(Status.Category.InvalidFilterValue, "", contentHttp, "");
                            return false;
                        }
                    }

                    // Reaching here means the content is treated as data; the loop repeats only
                    // through the retry continue above.
                    break;
                }

                //[26 Cleaning for Large Tables]
                if (queryItem.options != null && queryItem.options.hints.Contains("[FinancialDataHist]"))
                {
                    // The [FinancialDataHist] hint limits the generated table to five columns of
                    // each type.
                    recordCleanedMaxColumns = 5;
                }



                //[27 Treat as XML Feed Web Pages]
                if (start.StartsWith("<"))
                {
                    // Content counts as an XML feed when it has an XML declaration, or namespace
                    // declarations without an html tag; plain HTML falls through to the JSON and
                    // table checks.
                    if (start.StartsWith("<?xml ") || (start.Contains("xmlns:") && !start.Contains("<html")))
                    {
                        //[27.1.XML Feed]
                        _SystemWebPageListExecuteFeed(contentHttp, searchStart, start, end, isNoCleaning, dataResults);
                        // Without caption type lists, the feed skips content-based typing and
                        // currency handling and goes straight to output post-processing; with
                        // lists it still gets caption-driven typing.
                        if (useAzureADSettingsForSource == false) goto gotFeed;
                        goto DataTypeReview;
                    }
                }

                //[28 Treat as JSON Feed Web Pages]
                if (start.Equals("[]") || end.EndsWith("}])") || end.EndsWith("}]") || (start.StartsWith("{") && end.EndsWith("}")))
                {
                    //[28.1.JSON ODATA NEXT PAGE]
                    bool jsonNextPage = false;
                    // Content reaches this block when its edges look like JSON: an empty array, a
                    // closing }] or }]) at the end, or braces at both ends. With no configured
                    // marker, automatic paging needs @odata.context near the start, nextLink and
                    // value keys in the body, and ]} at the very end.
                    if (recordOdataNextPage.Length == 0)
                    {
                        //[Automatic Backup Method to look for @odata.nextLink]
                        if (start.Contains("\"@odata.context\"") && contentHttp.Contains("\"@odata.nextLink\":") && contentHttp.Contains("\"value\":") && end.EndsWith("]}"))
                        {
                            recordOdataNextPage = "\"@odata.nextLink\":";
                            if (recordOdataRecordsLimit > 1) jsonNextPage = true;
                        }
                    }
                    else if (contentHttp.Contains(recordOdataNextPage))
                    {
                        // A configured marker is normalised to the quoted-key form found in the
                        // content; for example, nextPage becomes "nextPage": when the content
                        // holds "nextPage". A colon is appended whenever it is missing.
                        if (!recordOdataNextPage.Contains("\"") && !recordOdataNextPage.Contains(":") && contentHttp.Contains("\"" + recordOdataNextPage + "\""))
                        {
                            recordOdataNextPage = "\"" + recordOdataNextPage + "\"";
                        }
                        if (!recordOdataNextPage.EndsWith(":")) recordOdataNextPage += ":";
                        if (recordOdataRecordsLimit > 1) jsonNextPage = true;
                    }

                    if (jsonNextPage)
                    {
                        //[28.2.ODATA NEXT PAGE Download Aged Data]
                        string part1OfJson = galrarix.Library.Strings.MidZ(contentHttp, 0, contentHttp.LastIndexOf("]"));
                        string jsonPartContent = "";
                        string jsonLinkHTTP = "";
                        // The link is the text between the marker and the next quote-comma.
                        // Surrounding quotes are stripped, and anything after an inner quote is
                        // dropped.
                        if (galrarix.Library.Strings.FindBlock(recordOdataNextPage, "\",", ref part1OfJson, out jsonOutputFeedRegEx, out jsonLinkHTTP))
                        {
                            if (jsonLinkHTTP.StartsWith("\"")) jsonLinkHTTP = galrarix.Library.Strings.ReplaceFirst(jsonLinkHTTP, "\"", "");
                            if (jsonLinkHTTP.EndsWith("\"")) jsonLinkHTTP = galrarix.Library.Strings.ReplaceLast(jsonLinkHTTP, "\"", "");
                            if (jsonLinkHTTP.Contains("\"")) jsonLinkHTTP = galrarix.Library.Strings.MidZ(jsonLinkHTTP, 0, jsonLinkHTTP.IndexOf("\""));
                            // Reads up to recordOdataRecordsLimit - 1 further pages with the same
                            // credentials, headers and content type; for example, a limit of 10
                            // allows nine follow-up requests. It stops on a page without {, a zero
                            // @odata.count, an empty value array, or when no next link remains.
                            for (int count = 1; count < recordOdataRecordsLimit; count++)
                            {
                                jsonPartContent = galrarix.Library.Misc.WebPageGet(jsonLinkHTTP, authObj, userPassHTTP, headerAdditional, recordContentType);
                                if (!jsonPartContent.Contains("{") || jsonPartContent.Contains("\"@odata.count\":0,")) break;
                                galrarix.Library.Strings.FindBlock(recordOdataNextPage, "\",", ref jsonPartContent, out jsonOutputFeedRegEx, out jsonLinkHTTP);
                                //Clean link confirm
                                if (jsonLinkHTTP.StartsWith("\"")) jsonLinkHTTP = galrarix.Library.Strings.ReplaceFirst(jsonLinkHTTP, "\"", "");
                                if (jsonLinkHTTP.EndsWith("\"")) jsonLinkHTTP = galrarix.Library.Strings.ReplaceLast(jsonLinkHTTP, "\"", "");
                                // Only the value array is kept from each follow-up page, and its
                                // opening [ becomes a comma, so [{a},{b}] is appended as ,{a},{b}
                                // and continues the first page's array.
                                jsonPartContent = galrarix.Library.Strings.MidZ(jsonPartContent, jsonPartContent.IndexOf("\"value\":") + "\"value\":".Length, jsonPartContent.Length);
                                jsonPartContent = galrarix.Library.Strings.MidZ(jsonPartContent, 0, jsonPartContent.LastIndexOf("]"));
                                var partToRemove = galrarix.Library.Strings.ReplaceFirst(jsonPartContent, "[", ",");
                                // An array part that shrinks to a bare comma, or to nothing after
                                // grooming, means the page had no items, so paging stops.
                                if (partToRemove.Length < 3 && (partToRemove.Trim().Equals(",") || galrarix.Library.Strings.CodeGroomForInvalidChars(partToRemove).Length == 0)) break;
                                part1OfJson += galrarix.Library.Strings.ReplaceFirst(jsonPartContent, "[", ",");
                                if (jsonLinkHTTP.Length == 0) break;
                            }
                            // The closing ]} restores the array end and outer object that
                            // part1OfJson cut off.
                            contentHttp = part1OfJson + "]}";
                        }
                    }

                    string jsonErrorMessage;
                    // A JSON parse failure is fatal only when the caller declared
                    // application/json; otherwise the same content is tried as CSV or HTML below.
                    if (!_SystemWebPageListExecuteJSON(contentHttp, queryItem, searchStart, start, end, recordFieldSelection, recordJsonFieldExpand, dataResults, out jsonErrorMessage))
                    {
                        if (recordContentType.Equals("application/json", StringComparison.OrdinalIgnoreCase))
                        {
                            queryItem.status = new Query.Status.Item(Status.Category.AccessDenied, "", jsonErrorMessage, galrarix.Library.Strings.MidZ(contentHttp, 0, 300) + "..");
                            return false;
                        }
                    }
                    else
                    {
                        isJsonSource = true;
                        goto DataTypeReview;
                    }
                }

                //[29.1.Find Table in Web Page <Table>]
                bool webtableHasTags = true;
                // Table detection looks for a closing table tag in lower case, then upper case.
                // CSV-like content that starts with a quote and has commas or tabs is routed away
                // from HTML parsing even when such a tag exists.
                var mytable = "table";
                var mytableEnd = string.Concat("</", mytable, ">");
                if (contentHttp.IndexOf(mytableEnd) < 0)
                {
                    if (contentHttp.IndexOf(mytableEnd.ToUpper()) >= 0)
                    {
                        mytableEnd = mytableEnd.ToUpper();
                    }
                    else
                    {
                        webtableHasTags = false;
                    }
                }
                if (webtableHasTags && start.StartsWith("\""))
                {
                    if (start.Contains(",") || startCool.Contains("\t")) webtableHasTags = false;
                }
                if (webtableHasTags == false)
                {
                    // CSV is tried only when the first 200 characters hold a comma or a tab; a
                    // successful parse jumps straight to type review.
                    if ((startCool.Contains(",") || startCool.Contains("\t")) && _SystemWebPageListExecuteCSV(contentHttp, start, end, dataResults)) goto DataTypeReview;
                    // Field descriptions are set with an empty column list before the fallback
                    // checks decide how to continue.
                    _SystemFieldDescriptionStateSet("WebPageTable", userSessionID, queryItem, queryMainDetails, "");

                    // Only the DNS failure and no-data cases set an error status. Content with ul
                    // lists switches to list parsing and continues; every other case returns false
                    // here.
                    if (start.ToLower().StartsWith("The remote name could not be resolved".ToLower()))
                    {
                        queryItem.status = new Query.Status.Item(Status.Category.InvalidFilterValue, "", "No internet connection or invalid address..\r\n" + contentHttp, recordURLPath);
                    }
                    else if (contentHttp.Contains("<ul") && contentHttp.Contains("</ul>"))
                    {
                        mytable = "ul"; mytableEnd = "</ul>";
                    }
                    else if (contentHttp.Contains("<UL") && contentHttp.Contains("</UL>"))
                    {
                        mytable = "UL"; mytableEnd = "</UL>";
                    }
                    else
                    {
                        queryItem.status = new Query.Status.Item(Status.Category.InvalidFilterValue, "", "No data section found in HTML, JSON, XML or CSV.  When HTML, the page needs <table>..</table> or <ul>..</ul> tags", recordURLPath);
                    }

                    if (!mytable.Equals("UL", StringComparison.OrdinalIgnoreCase)) return false;
                }

                //[29.3.Get Section in Web Page <Table> to <Start Point String>]
                string mysection = "";
                value = "";
                jsonOutputFeedRegEx = "";
                int sectionStart = -1;
                // The anchor is looked for first as written, then case-insensitively, then in
                // HTML-encoded form. The section then runs to the next closing tag of the current
                // kind, that tag included.
                if (recordStartPosition.Length > 0)
                {
                    sectionStart = contentHttp.IndexOf(recordStartPosition);
                    if (sectionStart < 0)
                    {
                        sectionStart = contentHttp.ToLower().IndexOf(recordStartPosition.ToLower());
                    }

                    if (sectionStart <= 0 && recordStartPosition.Equals(galrarix.Library.Strings.HtmlEncode(recordStartPosition)) == false)
                    {
                        sectionStart = contentHttp.IndexOf(galrarix.Library.Strings.HtmlEncode(recordStartPosition));
                    }

                    if (sectionStart >= 0)
                    {
                        int sectionEnd = contentHttp.IndexOf(string.Concat("</", mytable, ">"), sectionStart);
                        if (sectionEnd <= sectionStart)
                        {
                            sectionEnd = contentHttp.IndexOf(string.Concat("</", mytable.ToUpper(), ">"), sectionStart);
                        }

                        // The length runs from the start to the end tag plus the tag itself; for
                        // example, a table starting at 100 whose </table> starts at 900 gives 900
                        // - 100 + 8 = 808 characters.
                        mysection = galrarix.Library.Strings.MidZ(contentHttp, sectionStart, sectionEnd - sectionStart + string.Concat("</", mytable, ">").Length);
                    }

                }
                //29.4.Find within table section
                if (mysection.Length == 0) if (!galrarix.Library.Strings.FindBlock(string.Concat("<", mytable, " "), mytableEnd, ref contentHttp, out jsonOutputFeedRegEx, out value) && !galrarix.Library.Strings.FindBlock(string.Concat("<", mytable, ">"), string.Concat("</", mytable, ">"), ref contentHttp, out jsonOutputFeedRegEx, out value) && !galrarix.Library.Strings.FindBlock(string.Concat("<", mytable), string.Concat("</", mytable, ">"), ref contentHttp, out jsonOutputFeedRegEx, out value) && !galrarix.Library.Strings.FindBlock(string.Concat("<", mytable.ToUpper(), ">"), string.Concat("</", mytable.ToUpper(), ">"), ref contentHttp, out jsonOutputFeedRegEx, out value)) galrarix.Library.Strings.FindBlock(string.Concat("<", mytable.ToUpper()), string.Concat("</", mytable.ToUpper(), ">"), ref contentHttp, out jsonOutputFeedRegEx, out value);
                // Without an anchored section, the first table block found is used, trying "<table
                // ", "<table>", "<table" and then the upper-case forms in turn; FindBlock puts the
                // whole block in jsonOutputFeedRegEx.
                if (mysection.Length == 0) mysection = jsonOutputFeedRegEx;

                // When table mode found nothing, a page with ul lists is searched again with the
                // same anchor and block search before the method gives up.
                if (mysection.Length == 0 && mytable.Equals("table", StringComparison.OrdinalIgnoreCase))
                {
                    if (contentHttp.Contains("<ul") && contentHttp.Contains("</ul>"))
                    {
                        mytable = "ul"; mytableEnd = "</ul>";
                    }
                    else if (contentHttp.Contains("<UL") && contentHttp.Contains("</UL>"))
                    {
                        mytable = "UL"; mytableEnd = "</UL>";
                    }
                    sectionStart = contentHttp.IndexOf(recordStartPosition);
                    if (sectionStart < 0)
                    {
                        sectionStart = contentHttp.ToLower().IndexOf(recordStartPosition.ToLower());
                    }

                    if (sectionStart <= 0 && recordStartPosition.Equals(galrarix.Library.Strings.HtmlEncode(recordStartPosition)) == false)
                    {
                        sectionStart = contentHttp.IndexOf(galrarix.Library.Strings.HtmlEncode(recordStartPosition));
                    }

                    if (sectionStart >= 0)
                    {
                        int sectionEnd = contentHttp.IndexOf(string.Concat("</", mytable, ">"), sectionStart);
                        if (sectionEnd <= sectionStart)
                        {
                            sectionEnd = contentHttp.IndexOf(string.Concat("</", mytable.ToUpper(), ">"), sectionStart);
                        }

                        mysection = galrarix.Library.Strings.MidZ(contentHttp, sectionStart, sectionEnd - sectionStart + string.Concat("</", mytable, ">").Length);
                    }

                    if (mysection.Length == 0)
                    {

                        if (!galrarix.Library.Strings.FindBlock(string.Concat("<", mytable, " "), mytableEnd, ref contentHttp, out jsonOutputFeedRegEx, out value) && !galrarix.Library.Strings.FindBlock(string.Concat("<", mytable, ">"), string.Concat("</", mytable, ">"), ref contentHttp, out jsonOutputFeedRegEx, out value) && !galrarix.Library.Strings.FindBlock(string.Concat("<", mytable), string.Concat("</", mytable, ">"), ref contentHttp, out jsonOutputFeedRegEx, out value) && !galrarix.Library.Strings.FindBlock(string.Concat("<", mytable.ToUpper(), ">"), string.Concat("</", mytable.ToUpper(), ">"), ref contentHttp, out jsonOutputFeedRegEx, out value)) galrarix.Library.Strings.FindBlock(string.Concat("<", mytable.ToUpper()), string.Concat("</", mytable.ToUpper(), ">"), ref contentHttp, out jsonOutputFeedRegEx, out value);
                        mysection = jsonOutputFeedRegEx;
                    }

                }

                // Reached only when neither a table nor a list section could be isolated.
                if (mysection.Length == 0)
                {
                    queryItem.status = new Query.Status.Item(Status.Category.InvalidFilterValue, "", "No Table section found in Web Page <table> ... </table>", recordURLPath);
                    return false;
                }

                //29.5.Define Tags
                string tagColHead = "<th";
                string tagColEnd = "</th>";
                string tagRowHead = "<tr";
                string tagRowEnd = "</tr>";
                string tagCellHead = "<td";
                string tagCellEnd = "</td>";
                // Set when a thead block is cut out of the section. Rows may then contain th
                // cells, and those are read as data cells before any td cells.
                bool moveBackToBegin = false;

                // Lists use li for both rows and cells, so each li becomes a one-cell row.
                if (mytable.Equals("ul"))
                {
                    tagRowHead = "<li";
                    tagRowEnd = "</li>";
                    tagCellHead = "<li";
                    tagCellEnd = "</li>";
                }
                else if (mytable.Equals("UL"))
                {
                    tagRowHead = "<LI";
                    tagRowEnd = "</LI>";
                    tagCellHead = "<LI";
                    tagCellEnd = "</LI>";
                }

                int p = 0;
                // A tag switches to upper case when its lower-case form is absent or sits only at
                // the very start of the section; the header and cell tags are tested the same way.
                if (mysection.IndexOf(tagRowHead) <= 0)
                {
                    tagRowHead = tagRowHead.ToUpper(); tagRowEnd = tagRowEnd.ToUpper();
                }

                // pTH is the position of the first header tag. Above 0 it turns header parsing on;
                // -1, meaning no header tag at all, makes the row loop invent C1, C2... captions
                // from the first row.
                int pTH = mysection.IndexOf(tagColHead);
                if (pTH <= 0)
                {
                    tagColHead = tagColHead.ToUpper(); tagColEnd = tagColEnd.ToUpper();
                    pTH = mysection.IndexOf(tagColHead);
                }
                if (mysection.IndexOf(tagCellHead) <= 0)
                {
                    tagCellHead = tagCellHead.ToUpper(); tagCellEnd = tagCellEnd.ToUpper();
                }
                string round2TableSliver = "";
                if (pTH > 0)
                {
                    // The header slice runs from the first th to the end of the first row, and is
                    // extended to the last </th> in the section when another header cell follows
                    // that row end.
                    p = mysection.IndexOf(tagRowEnd);
                    if (mysection.IndexOf(tagColEnd, p) > 0)
                    {
                        p = mysection.LastIndexOf(tagColEnd) + tagColEnd.Length;
                    }
                    round2TableSliver = galrarix.Library.Strings.MidZ(mysection, 0, p);
                    if (pTH > 0)
                    {
                        round2TableSliver = galrarix.Library.Strings.MidZ(round2TableSliver, round2TableSliver.IndexOf(tagColHead), round2TableSliver.Length);
                    }

                    int pTHEAD = round2TableSliver.IndexOf("</thead>");
                    // When the slice contains </thead>, it is trimmed there and removed from the
                    // section, so the header rows are not read again as data.
                    if (pTHEAD > 0)
                    {
                        round2TableSliver = galrarix.Library.Strings.MidZ(round2TableSliver, 0, pTHEAD + "</thead>".Length);
                        moveBackToBegin = true;
                        mysection = mysection.Replace(round2TableSliver, "");
                    }
                    else
                    {
                        pTHEAD = round2TableSliver.IndexOf("</THEAD>");
                        if (pTHEAD > 0)
                        {
                            round2TableSliver = galrarix.Library.Strings.MidZ(round2TableSliver, 0, pTHEAD + "</THEAD>".Length);
                            moveBackToBegin = true;
                            mysection = mysection.Replace(round2TableSliver, "");
                        }
                    }

                    round2TableSliver = round2TableSliver.Replace("<thead", "").Replace("<THEAD", "");

                    // Reads at most three times the column cap in header cells (603 by default).
                    // Each matched block is removed from the slice, so the next FindBlock moves on
                    // to the following header.
                    for (int i = 1; i <= recordCleanedMaxColumns * 3; i++)
                    {
                        if (galrarix.Library.Strings.FindBlock(tagColHead, tagColEnd, ref round2TableSliver, out jsonOutputFeedRegEx, out value) == false) break;
                        // value still holds the th attributes, so the caption starts after the
                        // first >. Line breaks and double spaces are collapsed before
                        // HtmlTextLabelGet strips markup.
                        var name = galrarix.Library.Strings.MidZ(value, value.IndexOf(">") + 1, value.Length).Replace("\n", " ").Replace("\r", " ").Replace("  ", " ").Replace("  ", " ").Trim();
                        name = galrarix.Library.Strings.HtmlTextLabelGet(name, true);
                        // Captions that still carry links, inputs, images, self-closing tags or
                        // div/li ends are blanked rather than kept as markup.
                        if (name.Contains("<") && name.Contains(">"))
                        {
                            var nameTest = name.ToLower();
                            if (nameTest.Contains("<a ") || nameTest.Contains("/>") || nameTest.Contains("<input ") || nameTest.Contains("<img ") || nameTest.Contains("</div>") || nameTest.Contains("</li>"))
                            {
                                name = "";
                            }
                        }
                        name = name.Replace("\"", "").Replace("'", "").Trim();
                        var column = new Data.ColumnItem(name, "");
                        round2TableSliver = round2TableSliver.Remove(round2TableSliver.IndexOf(jsonOutputFeedRegEx), jsonOutputFeedRegEx.Length);
                        dataResults.column.Add(column); //[ADD COLUMN HEADER]

                        //SAP Cognos Horizontal Merge
                        value = value.Replace("\"", "'").ToLower().Replace(" ", "");
                        // The attributes are normalised to single quotes, lower case and no
                        // spaces, so colspan = "3" matches colspan='3'. Spans of 2 to 5 add extra
                        // columns with a number suffix; for example, Sales spanning 3 gives Sales,
                        // Sales2 and Sales3, while wider spans add none.
                        if (value.Contains("colspan="))
                        {
                            if (value.Contains("colspan='2'"))
                            {
                                dataResults.column.Add(new Data.ColumnItem(name + "2", "")); //[ADD EXTRA COLUMN HEADER]
                            }
                            else if (value.Contains("colspan='3'"))
                            {
                                dataResults.column.Add(new Data.ColumnItem(name + "2", "")); //[ADD EXTRA COLUMN HEADER]
                                dataResults.column.Add(new Data.ColumnItem(name + "3", "")); //[ADD EXTRA COLUMN HEADER]
                            }
                            else if (value.Contains("colspan='4'"))
                            {
                                dataResults.column.Add(new Data.ColumnItem(name + "2", "")); //[ADD EXTRA COLUMN HEADER]
                                dataResults.column.Add(new Data.ColumnItem(name + "3", "")); //[ADD EXTRA COLUMN HEADER]
                                dataResults.column.Add(new Data.ColumnItem(name + "4", "")); //[ADD EXTRA COLUMN HEADER]
                            }
                            else if (value.Contains("colspan='5'"))
                            {
                                dataResults.column.Add(new Data.ColumnItem(name + "2", "")); //[ADD EXTRA COLUMN HEADER]
                                dataResults.column.Add(new Data.ColumnItem(name + "3", "")); //[ADD EXTRA COLUMN HEADER]
                                dataResults.column.Add(new Data.ColumnItem(name + "4", "")); //[ADD EXTRA COLUMN HEADER]
                                dataResults.column.Add(new Data.ColumnItem(name + "5", "")); //[ADD EXTRA COLUMN HEADER]
                            }
                        }
                    }
                }
                int maxColCount = 0;
                // Rows are read one at a time and removed from the section, up to 100000. Rows
                // holding th cells but no td end are header rows and are skipped.
                for (int i = 1; i <= 100000; i++)
                {
                    if (galrarix.Library.Strings.FindBlock(tagRowHead, tagRowEnd, ref mysection, out jsonOutputFeedRegEx, out value) == false)
                    {
                        break;
                    }
                    mysection = mysection.Remove(mysection.IndexOf(jsonOutputFeedRegEx), jsonOutputFeedRegEx.Length);
                    if (jsonOutputFeedRegEx.Contains(tagColHead) && !jsonOutputFeedRegEx.Contains(tagCellEnd))
                    {
                        continue;
                    }
                    var wholerow = jsonOutputFeedRegEx;
                    Data.RowItem newRow = new Data.RowItem();
                    string s = "";
                    // Up to 100 cells per row; each matched cell is removed from the row copy so
                    // the next search finds the following cell.
                    for (int ix = 1; ix <= 100; ix++)
                    {
                        bool ss = false;
                        if (moveBackToBegin && wholerow.Contains(tagColEnd))
                        {
                            if (galrarix.Library.Strings.FindBlock(tagColHead, tagColEnd, ref wholerow, out jsonOutputFeedRegEx, out value))
                            {
                                ss = true;
                            }
                        }
                        if (!ss && !galrarix.Library.Strings.FindBlock(tagCellHead, tagCellEnd, ref wholerow, out jsonOutputFeedRegEx, out value)) break;
                        // Only while pTH is -1 does each cell of the first row add a column C1, C2
                        // and so on; setting pTH to 0 after that row stops later rows from adding
                        // more.
                        if (pTH < 0)
                        {
                            string columnWidth = "";
                            var newColumn = new Data.ColumnItem("C" + ix.ToString(), columnWidth);
                            dataResults.column.Add(newColumn);
                        }
                        wholerow = wholerow.Remove(wholerow.IndexOf(jsonOutputFeedRegEx), jsonOutputFeedRegEx.Length);
                        // Cell text starts after the tag's closing >, which drops its attributes.
                        value = galrarix.Library.Strings.MidZ(value, value.IndexOf(">") + 1, value.Length).Trim();
                        // With CleanData on, the default, HtmlTextLabelGet reduces the cell HTML
                        // to text. With it off, the inner HTML is kept, with up to ten rounds of
                        // stripping tabs, CRs and LFs from either end.
                        if (isNoCleaning)
                        {
                            s = galrarix.Library.Strings.HtmlTextLabelGet(value, true);
                        }
                        else
                        {
                            if (value.Length > 0 && (value.Contains("\r") || value.Contains("\n") || value.Contains("\t")))
                            {
                                //Check for special characters
                                var f = false;
                                for (int ic = 0; ic < 10; ic++)
                                {
                                    f = false;
                                    if (value.StartsWith("\t")) { value = galrarix.Library.Strings.MidZ(value, 1, value.Length).Trim(); f = true; }
                                    else if (value.StartsWith("\n")) { value = galrarix.Library.Strings.MidZ(value, 1, value.Length).Trim(); f = true; }
                                    else if (value.StartsWith("\r")) { value = galrarix.Library.Strings.MidZ(value, 1, value.Length).Trim(); f = true; }
                                    if (value.EndsWith("\t")) { value = galrarix.Library.Strings.MidZ(value, 0, value.Length - 1).Trim(); f = true; }
                                    else if (value.EndsWith("\n")) { value = galrarix.Library.Strings.MidZ(value, 0, value.Length - 1).Trim(); f = true; }
                                    else if (value.EndsWith("\r")) { value = galrarix.Library.Strings.MidZ(value, 0, value.Length - 1).Trim(); f = true; }
                                    if (f == false) break;
                                }
                            }
                            s = value;
                        }
                        newRow.Add(s);
                    }
                    if (pTH < 0) pTH = 0;
                    // maxColCount tracks the widest row so the columns can be padded to it
                    // afterwards.
                    if (newRow.cell.Count > maxColCount) maxColCount = newRow.cell.Count;
                    dataResults.row.Add(newRow);
                }

                //[30.Pad Number of Columns]
                if (dataResults.column.items.Count < maxColCount)
                {
                    // Blank-caption columns are added until the column count matches the widest
                    // row; for example, two headers and rows of four cells give two nameless
                    // columns.
                    for (int i = dataResults.column.items.Count + 1; i <= maxColCount; i++)
                    {
                        var newColumn = new Data.ColumnItem("", "");
                        dataResults.column.Add(newColumn);
                    }
                }

            //[31.DataTypeReview]
            DataTypeReview:;

                //[32.Default Code]
                int textCount = 0;
                int numberCount = 0;
                int dateCount = 0;
                // Type codes are numbered per kind in column order, so the third text column
                // becomes T3. These codes serve as both the SQL column names and the output code
                // paths.
                if (useAzureADSettingsForSource)
                {
                    // Surrounding the lists with tabs makes matching whole-name: the caption Unit
                    // Price is compared as unitprice between tabs, so it matches unitprice but not
                    // price.
                    if (recordSetDataIsNumber.Length > 0) recordSetDataIsNumber = "\t" + recordSetDataIsNumber + "\t";
                    if (recordSetDataIsDate.Length > 0) recordSetDataIsDate = "\t" + recordSetDataIsDate + "\t";
                    for (int count = 0; count < dataResults.column.items.Count; count++)
                    {
                        Data.ColumnItem column = dataResults.column.items[count];
                        foreach (var rowx in dataResults.row.items)
                        {
                            // Short rows are padded with null cells, so every later index into
                            // row.cell is in range.
                            if (rowx.cell.Count - 1 < count) rowx.cell.Add(new Data.CellItem(null));
                        }
                        // Date wins when a caption appears in both lists; every unlisted column
                        // becomes text.
                        var caption = "\t" + column.caption.Replace(" ", "").ToLower() + "\t";
                        if (recordSetDataIsDate.Length > 0 && recordSetDataIsDate.Contains(caption))
                        {
                            dateCount++;
                            column.uniqueCode = "D" + dateCount;
                            column.dataTypeBase = Schema.Field.CalDataTypeBase.Date;
                            column.dataType = Schema.Field.CalDataType.Date;
                        }
                        else if (recordSetDataIsNumber.Length > 0 && recordSetDataIsNumber.Contains(caption))
                        {
                            numberCount++;
                            column.uniqueCode = "N" + numberCount;
                            column.dataTypeBase = Schema.Field.CalDataTypeBase.Number; //Decimal will be set below later on but integer is default for publishing
                            column.dataType = Schema.Field.CalDataType.Decimal;
                        }
                        else
                        {
                            textCount++;
                            column.uniqueCode = "T" + textCount;
                            column.dataTypeBase = Schema.Field.CalDataTypeBase.String;
                            column.dataType = Schema.Field.CalDataType.String;
                            column.attr = "9000"; //Adjusted below pending contents 
                        }
                    }
                }
                else
                {
                    // FTP-style folder URLs ending in / skip content typing entirely. For sftp,
                    // the fifth and sixth columns are fixed to DateTime and Decimal, so such a
                    // listing must have at least six columns.
                    if (recordURLPath.StartsWith("ftp:", StringComparison.OrdinalIgnoreCase) ||
                        recordURLPath.StartsWith("ftps:", StringComparison.OrdinalIgnoreCase) ||
                        recordURLPath.StartsWith("sftp:", StringComparison.OrdinalIgnoreCase))
                    {
                        if (recordURLPath.EndsWith("/"))
                        {
                            //folder
                            if (recordURLPath.StartsWith("sftp:", StringComparison.OrdinalIgnoreCase))
                            {
                                dataResults.column.items[4].uniqueCode = "D1";
                                dataResults.column.items[4].dataTypeBase = Schema.Field.CalDataTypeBase.Date;
                                dataResults.column.items[4].dataType = Schema.Field.CalDataType.DateTime;
                                dataResults.column.items[5].uniqueCode = "N1";
                                dataResults.column.items[5].dataTypeBase = Schema.Field.CalDataTypeBase.Number;
                                dataResults.column.items[5].dataType = Schema.Field.CalDataType.Decimal;
                            }
                            goto gotFeed;
                        }
                    }

                    // Content-based typing counts empty, numeric, date and text cells in each
                    // column. For example, cells 12, 3.5 and a blank give a number column, while
                    // 12 next to a date value gives text, because mixed kinds fall back to text.
                    for (int ix = 0; ix < dataResults.column.items.Count; ix++)
                    {
                        var isDate = 0;
                        var isText = 0;
                        var isNumber = 0;
                        int maxv = 0;
                        int isNull = 0;
                        foreach (var rowx in dataResults.row.items)
                        {
                            // As in caption typing, short rows are padded with null cells before
                            // being indexed.
                            if (rowx.cell.Count - 1 < ix) rowx.cell.Add(new Data.CellItem(null));
                            if (rowx.cell[ix].value != null)
                            {
                                value = rowx.cell[ix].value.ToString();
                            }
                            else
                            {
                                value = null;
                            }

                            // Empty and null cells never influence the type; a column made only of
                            // them ends up as text.
                            if (value == null || value.Length == 0)
                            {
                                isNull++;
                                continue;
                            }
                            // Values already typed int or decimal count as numbers without string
                            // checks; IsNumeric covers strings.
                            if (rowx.cell[ix].value is int || rowx.cell[ix].value is decimal || galrarix.Library.Data.IsNumeric(value))
                            {
                                if (value.Length > maxv) maxv = value.Length;
                                // Integer-looking strings longer than 18 characters count as text,
                                // so a 19-digit identifier stays out of numeric columns.
                                if (value.Contains(".") == false && value.Length > 18)
                                {
                                    isText++; //Number is too large so treat as a string
                                    continue;
                                }
                                isNumber++;
                            }
                            else if (rowx.cell[ix].value is DateTime || galrarix.Library.Data.IsDate(value, false))
                            {
                                if (value.Length > maxv) maxv = value.Length;
                                isDate++;
                            }
                            else
                            {
                                if (value.Length > maxv) maxv = value.Length;
                                isText++;
                            }
                        }

                        //[32.1.Text Default but Check for Numeric or Date]
                        if (isDate > 0 && isNumber == 0 && isText == 0)
                        {
                            dateCount++;
                            dataResults.column.items[ix].uniqueCode = "D" + dateCount;
                            dataResults.column.items[ix].dataTypeBase = Schema.Field.CalDataTypeBase.Date;
                            dataResults.column.items[ix].dataType = Schema.Field.CalDataType.Date;

                        }
                        else if (isNumber > 0 && isDate == 0 && isText == 0)
                        {

                            numberCount++;
                            dataResults.column.items[ix].uniqueCode = "N" + numberCount;
                            dataResults.column.items[ix].dataTypeBase = Schema.Field.CalDataTypeBase.Number; //Decimal will be set below later on but integer is default for publishing
                            dataResults.column.items[ix].dataType = Schema.Field.CalDataType.Decimal;
                        }
                        else
                        {
                            textCount++;
                            dataResults.column.items[ix].uniqueCode = "T" + textCount;
                            dataResults.column.items[ix].dataTypeBase = Schema.Field.CalDataTypeBase.String;
                            dataResults.column.items[ix].dataType = Schema.Field.CalDataType.String;
                            // Text width is the longest value plus 5, or 10 when every cell is
                            // empty; in a mixed column, the lengths of numbers and dates count
                            // too. For example, a longest value of 12 characters gives attr 17.
                            if (maxv < 1)
                            {
                                maxv = 10;
                            }
                            else
                            {
                                maxv = maxv + 5;
                            }
                            dataResults.column.items[ix].attr = maxv.ToString();
                        }
                    }

                    //[32.2.Currency]
                    if (dataResults.row.items.Count > 0)
                    {
                        // A text column whose first non-null value starts with a listed symbol or
                        // code becomes a number column. Every non-empty value must start with that
                        // same prefix and be numeric once the prefix and commas are removed.
                        for (int c = 0; c < dataResults.column.items.Count; c++)
                        {
                            if (dataResults.column.items[c].dataTypeBase == Schema.Field.CalDataTypeBase.String)
                            {
                                value = "";
                                foreach (var row in dataResults.row.items)
                                {
                                    // Only the first non-null value decides which prefix is
                                    // tested; if that value is an empty string, the column is left
                                    // as text.
                                    if (row.cell[c].value != null)
                                    {
                                        value = row.cell[c].value.ToString();
                                        break;
                                    }
                                }
                                string currency = "";
                                // Prefixes are tested in this order and the first match wins.
                                if (value.StartsWith("$")) currency = "$";
                                else if (value.StartsWith("€")) currency = "€";
                                else if (value.StartsWith("¥")) currency = "¥";
                                else if (value.StartsWith("£")) currency = "£";
                                else if (value.StartsWith("₤")) currency = "₤";
                                else if (value.StartsWith("A$")) currency = "A$";
                                else if (value.StartsWith("USD")) currency = "USD";
                                else if (value.StartsWith("EUR")) currency = "EUR";
                                else if (value.StartsWith("AUD")) currency = "AUD";
                                else if (value.StartsWith("NZD")) currency = "NZD";
                                else if (value.StartsWith("CNY")) currency = "CNY";
                                else if (value.StartsWith("GBP")) currency = "GBP";
                                else if (value.StartsWith("JPY")) currency = "JPY";
                                else if (value.StartsWith("SGD")) currency = "SGD";
                                else if (value.StartsWith("CAD")) currency = "CAD";
                                else if (value.StartsWith("YER")) currency = "YER";
                                else if (value.StartsWith("KRW")) currency = "KRW";
                                else if (value.StartsWith("ZAR")) currency = "ZAR";
                                else if (value.StartsWith("BTC")) currency = "BTC";
                                else if (value.StartsWith("ETH")) currency = "ETH";
                                else if (value.StartsWith("LTC")) currency = "LTC";
                                else if (value.StartsWith("THETA")) currency = "THETA";
                                else if (value.StartsWith("TFUEL")) currency = "TFUEL";

                                if (currency.Length > 0)
                                {
                                    bool isCur = true;
                                    bool notNumber = false;

                                    foreach (var row in dataResults.row.items)
                                    {
                                        if (row.cell[c].value != null)
                                        {
                                            value = row.cell[c].value.ToString();
                                            if (value.Length > 0)
                                            {
                                                if (!value.StartsWith(currency))
                                                {
                                                    isCur = false;
                                                    break;
                                                }

                                                if (!galrarix.Library.Data.IsNumeric(value.Replace(currency, "").Replace(",", "")))
                                                {
                                                    notNumber = true;
                                                    break;
                                                }

                                            }
                                        }
                                    }

                                    if (isCur == true && notNumber == false)
                                    {
                                        // Values lose the prefix and thousands separators, so
                                        // $1,234.50 becomes 1234.50; empty strings become 0 and
                                        // null cells stay null.
                                        foreach (var row in dataResults.row.items)
                                        {
                                            if (row.cell[c].value != null)
                                            {
                                                value = row.cell[c].value.ToString();
                                                if (value.Length == 0)
                                                {
                                                    value = "0";
                                                }
                                                else
                                                {
                                                    value = value.Replace(currency, "").Replace(",", "");
                                                }
                                                row.cell[c].value = value;
                                            }
                                        }
                                        numberCount++;

                                        // Leaving the text sequence renumbers every later text
                                        // column down by one. For example, T1, T2 (currency), T3
                                        // becomes T1, an N code, T2, which keeps text codes
                                        // contiguous for the table build.
                                        if (dataResults.column.items[c].uniqueCode.StartsWith("T"))
                                        {
                                            textCount--;
                                            for (int laterColumn = c + 1; laterColumn < dataResults.column.items.Count; laterColumn++)
                                            {
                                                if (dataResults.column.items[laterColumn].dataTypeBase == Schema.Field.CalDataTypeBase.String)
                                                {
                                                    var codeNumber = galrarix.Library.Data.ValInt(dataResults.column.items[laterColumn].uniqueCode.Replace("T", ""));
                                                    dataResults.column.items[laterColumn].uniqueCode = "T" + --codeNumber;
                                                }
                                            }
                                        }
                                        else if (dataResults.column.items[c].uniqueCode.StartsWith("D"))
                                        {
                                            dateCount--;
                                            for (int laterColumn = c + 1; laterColumn < dataResults.column.items.Count; laterColumn++)
                                            {
                                                if (dataResults.column.items[laterColumn].dataTypeBase == Schema.Field.CalDataTypeBase.Date)
                                                {
                                                    var codeNumber = galrarix.Library.Data.ValInt(dataResults.column.items[laterColumn].uniqueCode.Replace("D", ""));
                                                    dataResults.column.items[laterColumn].uniqueCode = "D" + --codeNumber;
                                                }
                                            }
                                        }





                                        dataResults.column.items[c].uniqueCode = "N" + numberCount.ToString();
                                        dataResults.column.items[c].dataTypeBase = Schema.Field.CalDataTypeBase.Number;
                                        dataResults.column.items[c].dataType = Schema.Field.CalDataType.Decimal;
                                    }
                                }
                            }
                        }
                    }
                }

            gotFeed:;
                //[33 PostProcessing on ODS Output Items if Adjusted]
                if (isJsonSource)
                {
                    // Output items whose name matches a column caption, directly or after
                    // whitespace and invalid-character grooming, get their code path moved to that
                    // column's new code. This happens only within the same two-character prefix
                    // such as /T or /N, so /T3 can become /T5 but never /N1.
                    var v = false;
                    var adjustedOutputPaths = false;
                    foreach (var nextOutputItem in queryItem.output.items)
                    {
                        if (nextOutputItem.function == Query.Command.OutputFunction.Expression || nextOutputItem.function == Query.Command.OutputFunction.DrillLink || nextOutputItem.function == Query.Command.OutputFunction.SubQuery) continue;
                        foreach (var nextColumnItem in dataResults.column.items)
                        {
                            if (nextColumnItem.caption.Equals(nextOutputItem.name, StringComparison.OrdinalIgnoreCase) ||
                                galrarix.Library.Strings.CodeGroomForInvalidChars(galrarix.Library.Strings.GroomWhiteSpace(nextColumnItem.caption)).Equals(nextOutputItem.name, StringComparison.OrdinalIgnoreCase))
                            {
                                var newPath = "/" + nextColumnItem.uniqueCode;
                                v = true;
                                if (newPath.StartsWith(galrarix.Library.Strings.MidZ(nextOutputItem.codePath, 0, 2)) && !nextOutputItem.codePath.Equals(newPath))
                                {
                                    nextOutputItem.codePath = newPath;
                                    adjustedOutputPaths = true;
                                }
                            }
                        }
                    }
                    if (adjustedOutputPaths)
                    {
                        if (queryItem.options == null) queryItem.options = new galrarix.Query.Command.Options();
                        // The <OutputsAdjusted> hint records that output paths were rewritten; it
                        // is appended only when not already present.
                        if (!queryItem.options.hints.Contains("<OutputsAdjusted>")) queryItem.options.hints += "<OutputsAdjusted>";
                    }
                }

                //[34 OUTPUT UI CAPTION CHECK]
                foreach (var nextOutputItem in queryItem.output.items)
                {
                    // Outputs without a caption take the caption of the column at their code path.
                    if (nextOutputItem.attributes.caption.Length <= 0)
                    {
                        foreach (var nextColumnItem in dataResults.column.items)
                        {
                            if (nextOutputItem.codePath.Equals("/" + nextColumnItem.uniqueCode))
                            {
                                nextOutputItem.attributes.caption = nextColumnItem.caption;
                                break;
                            }
                        }
                    }
                }

                //[35.BUILD TABLE CREATION NON-PHYSICAL]
                string textColumns = "";
                string numberColumns = "";
                string dateColumns = "";
                // The cap shrinks to the column count, so the numbering loops below run from 1 to
                // the smaller of the cap and the number of columns.
                if (dataResults.column.items.Count < recordCleanedMaxColumns)
                {
                    recordCleanedMaxColumns = dataResults.column.items.Count;
                }
                int textColumnCount = 0;
                int numberColumnCount = 0;
                int dateColumnCount = 0;
                // Counts the columns of each kind whose code number is within the cap; with cap 5
                // and codes T1 to T7, only five text columns count. These counts decide how many
                // T, N and D columns the table declares.
                for (int columnNumber = 1; columnNumber <= recordCleanedMaxColumns; columnNumber++)
                {
                    for (int count = 0; count < dataResults.column.items.Count; count++)
                    {
                        if (galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(dataResults.column.items[count].uniqueCode, 1, 100)) == columnNumber)
                        {
                            var column = dataResults.column.items[count];
                            if (column.dataTypeBase == Schema.Field.CalDataTypeBase.Date)
                            {
                                dateColumnCount++;
                            }
                            else if (column.dataTypeBase == Schema.Field.CalDataTypeBase.Number)
                            {
                                numberColumnCount++;
                            }
                            else
                            {
                                textColumnCount++;
                            }
                        }
                    }
                }
                for (int pto = 1; pto <= recordCleanedMaxColumns; pto++)
                {
                    //BUILD NON-PHYSICAL TABLE BLOCK
                    //Note default value must existing as 1 character as an mcsqlset type function may be needed to simplify SQL scripting
                    if (isPostgreSQL)
                    {
                        if (pto <= textColumnCount) textColumns += ",\"T" + pto + "\" varchar(" + "_T" + pto + "Length) /*T" + pto + "*/\r\n";
                        if (pto <= numberColumnCount) numberColumns += ",\"N" + pto + "\" integer /*N" + pto + "*/\r\n";
                        if (pto <= dateColumnCount) dateColumns += ",\"D" + pto + "\" timestamp /*D" + pto + "*/\r\n";
                    }
                    else
                    {
                        if (pto <= textColumnCount) textColumns += ",[T" + pto + "] nvarchar(" + "_T" + pto + "Length) /*T" + pto + "*/\r\n";
                        if (pto <= numberColumnCount) numberColumns += ",[N" + pto + "] integer /*N" + pto + "*/\r\n";
                        if (pto <= dateColumnCount) dateColumns += ",[D" + pto + "] datetime /*D" + pto + "*/\r\n";
                    }
                }

                //CONFIRM COLUMN CAPTION
                for (int columnNumber = 1; columnNumber <= recordCleanedMaxColumns; columnNumber++)
                {
                    for (int count = 0; count < dataResults.column.items.Count; count++)
                    {
                        if (galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(dataResults.column.items[count].uniqueCode, 1, 100)) == columnNumber)
                        {
                            var column = dataResults.column.items[count];
                            if (column.dataTypeBase == Schema.Field.CalDataTypeBase.Date)
                            {
                                //[35.1.Date Column Get Clean Caption]
                                var s = galrarix.Library.Strings.CodeGroomForInvalidChars(column.caption);
                                dateColumns = dateColumns.Replace("/*" + column.uniqueCode + "*/", "/*" + s + "*/");
                            }
                            else if (column.dataTypeBase == Schema.Field.CalDataTypeBase.Number)
                            {
                                //[35.2.Number Column Get Clean Caption]
                                if (isPostgreSQL)
                                {
                                    // Number columns are declared integer first and widened here
                                    // to double precision or numeric(25,7), so decimal parts
                                    // survive.
                                    numberColumns = numberColumns.Replace("integer /*" + column.uniqueCode + "*/", "double precision /*" + galrarix.Library.Strings.CodeGroomForInvalidChars(column.caption) + "*/");
                                }
                                else
                                {
                                    numberColumns = numberColumns.Replace("integer /*" + column.uniqueCode + "*/", "numeric(25,7) /*" + galrarix.Library.Strings.CodeGroomForInvalidChars(column.caption) + "*/");
                                }
                            }
                            else
                            {
                                //[35.3.All other formats convert to string]
                                var c = galrarix.Library.Data.ValInt(column.attr);
                                // Text width comes from attr (content length plus 5, or 9000 from
                                // the caption lists), and is 100 when attr is missing. PostgreSQL
                                // uses varchar of that width up to 1000 and text beyond it; the
                                // other dialect uses nvarchar(max) at this point.
                                if (c <= 0) c = 100;

                                if (isPostgreSQL)
                                {
                                    if (c > 1000)
                                    {
                                        textColumns = textColumns.Replace("varchar(_" + column.uniqueCode + "Length)", "text");
                                    }
                                    else
                                    {
                                        textColumns = textColumns.Replace("_" + column.uniqueCode + "Length", c.ToString());
                                    }
                                }
                                else
                                {
                                    textColumns = textColumns.Replace("_" + column.uniqueCode + "Length", "max");
                                }

                                // The placeholder comment becomes the groomed caption, labelling
                                // each column in the generated SQL.
                                textColumns = textColumns.Replace("/*" + column.uniqueCode + "*/", "/*" + galrarix.Library.Strings.CodeGroomForInvalidChars(column.caption) + "*/");
                            }
                        }
                    }
                }

                // fields1 follows the same LineNo, T, N, D order as the table and INSERT rows.
                string fields1 = isPostgreSQL ? "\"LineNo\"" : "[LineNo]";
                for (int i = 1; i <= recordCleanedMaxColumns; i++)
                {
                    for (int ix = 0; ix < dataResults.column.items.Count; ix++)
                    {
                        if (dataResults.column.items[ix].uniqueCode.Equals("T" + i))
                        {
                            if (isPostgreSQL)
                            {
                                fields1 += ",\"" + dataResults.column.items[ix].uniqueCode + "\"";
                            }
                            else
                            {
                                fields1 += ",[" + dataResults.column.items[ix].uniqueCode + "]";
                            }
                        }
                    }
                }


                //[36.LOOP SAVING COLUMNS BY NUMBER ASCENDING]
                for (int i = 1; i <= recordCleanedMaxColumns; i++)
                {
                    for (int ix = 0; ix < dataResults.column.items.Count; ix++)
                    {
                        if (dataResults.column.items[ix].uniqueCode.Equals("N" + i))
                        {
                            if (isPostgreSQL)
                            {
                                fields1 += ",\"" + dataResults.column.items[ix].uniqueCode + "\"";
                            }
                            else
                            {
                                fields1 += ",[" + dataResults.column.items[ix].uniqueCode + "]";
                            }
                        }
                    }
                }
                for (int i = 1; i <= recordCleanedMaxColumns; i++)
                {
                    for (int ix = 0; ix < dataResults.column.items.Count; ix++)
                    {
                        if (dataResults.column.items[ix].uniqueCode.Equals("D" + i))
                        {
                            if (isPostgreSQL)
                            {
                                fields1 += ",\"" + dataResults.column.items[ix].uniqueCode + "\"";
                            }
                            else
                            {
                                fields1 += ",[" + dataResults.column.items[ix].uniqueCode + "]";
                            }
                        }
                    }
                }

                for (int i = 1; i <= recordCleanedMaxColumns; i++)
                {
                    // Any width marker not resolved above becomes 1, so the table definition keeps
                    // no leftover placeholders.
                    textColumns = textColumns.Replace("_T" + i + "Length", "1");
                }

                string bck = "";
                if (isPostgreSQL)
                {
                    // PostgreSQL gets a temporary table Twt dropped at commit; the other dialect
                    // gets a table variable. Both start with LineNo, followed by the text, number
                    // and date columns in code order.
                    bck = "CREATE TEMPORARY TABLE Twt (\r\n \"LineNo\" integer\r\n " + textColumns + numberColumns + dateColumns + ") ON COMMIT DROP;\r\n";
                }
                else
                {
                    bck = "DECLARE @twt TABLE (\r\n [LineNo] integer\r\n " + textColumns + numberColumns + dateColumns + ")\r\n";
                }

                if (queryMainDetails.sqlStatement == null) queryMainDetails.sqlStatement = new galrarix.Query.Sql.Statement();

                //VARCHAR SIZE REDUCTION WHEN MANY ROWS _[AUTOSIZE FIELD]_

                if (dataResults.row.items.Count > 200)
                {
                    // With more than 200 rows, open-ended text columns (text in PostgreSQL,
                    // nvarchar(max) otherwise) are narrowed to a size step above the longest
                    // value. PostgreSQL columns already sized as varchar are left unchanged.
                    try
                    {
                        //Loop through table
                        for (int J = 0; J < dataResults.column.items.Count; J++)
                        {
                            if (dataResults.column.items[J].uniqueCode.StartsWith("T"))
                            {
                                int maxLength = 0;
                                foreach (var row in dataResults.row.items)
                                {
                                    if (row.cell[J].value != null && row.cell[J].value.ToString().Length > maxLength)
                                    {
                                        maxLength = row.cell[J].value.ToString().Length;
                                    }
                                }

                                // The step is the first one strictly greater than the longest
                                // value, so 37 gives 40 and exactly 50 gives 75; from 4000 upward
                                // the result is -1, which leaves the column unbounded.
                                if (maxLength < 1)
                                    maxLength = 1;
                                else if (maxLength < 5)
                                    maxLength = 5;
                                else if (maxLength < 10)
                                    maxLength = 10;
                                else if (maxLength < 20)
                                    maxLength = 20;
                                else if (maxLength < 30)
                                    maxLength = 30;
                                else if (maxLength < 40)
                                    maxLength = 40;
                                else if (maxLength < 50)
                                    maxLength = 50;
                                else if (maxLength < 75)
                                    maxLength = 75;
                                else if (maxLength < 100)
                                    maxLength = 100;
                                else if (maxLength < 150)
                                    maxLength = 150;
                                else if (maxLength < 200)
                                    maxLength = 200;
                                else if (maxLength < 300)
                                    maxLength = 300;
                                else if (maxLength < 500)
                                    maxLength = 500;
                                else if (maxLength < 1000)
                                    maxLength = 1000;
                                else if (maxLength < 1500)
                                    maxLength = 1500;
                                else if (maxLength < 2500)
                                    maxLength = 2500;
                                else if (maxLength < 3000)
                                    maxLength = 3000;
                                else if (maxLength < 4000)
                                    maxLength = 4000;
                                else
                                    maxLength = -1;

                                if (maxLength > 0)
                                {
                                    if (isPostgreSQL)
                                    {
                                        bck = bck.Replace("\"" + dataResults.column.items[J].uniqueCode + "\" text", "\"" + dataResults.column.items[J].uniqueCode + "\"" + " varchar(" + maxLength + ")");
                                    }
                                    else
                                    {
                                        bck = bck.Replace("[" + dataResults.column.items[J].uniqueCode + "] nvarchar(max)", "[" + dataResults.column.items[J].uniqueCode + "]" + " nvarchar(" + maxLength + ")");
                                    }
                                }
                            }
                        }
                    }
                    catch { }
                }

                // The creation block replaces its marker before any rows are rendered.
                queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlCreateBlock]", bck);

                //INSERT ROWS BY 100 LINES AT A TIME
                int z = dataResults.row.items.Count * 200;
                // Initial builder capacity is 200 characters per row, clamped between 30000 and
                // 1000000; for example, 50 rows give 30000 and 2000 rows give 400000.
                if (z < 30000)
                {
                    z = 30000;
                }
                else if (z > 1000000)
                {
                    z = 1000000; //Limit buffer to 1Mb
                }

                System.Text.StringBuilder idx = new System.Text.StringBuilder(z);
                System.Text.StringBuilder rowInsert = new System.Text.StringBuilder(2000);
                int rowNumber = 0;
                int rowsInBatch = 0;
                string cellText = "";

                foreach (var row in dataResults.row.items)
                {
                    rowNumber++;
                    rowsInBatch++;
                    rowInsert = new System.Text.StringBuilder(2000);
                    // A new INSERT statement starts at the first row and after every 100 rows, so
                    // rows 1 to 100 form one statement and row 101 opens the next; other rows are
                    // appended as further value tuples.
                    if (rowNumber == 1 || rowsInBatch > 100)
                    {
                        rowsInBatch = 1;
                        if (isPostgreSQL)
                        {
                            rowInsert.Append(";insert into Twt values(\r\n");
                        }
                        else
                        {
                            rowInsert.Append("insert into @Twt values\r\n (");
                        }
                    }
                    else
                    {
                        rowInsert.Append(",(");
                    }

                    // LineNo is the 1-based row position and fills the first table column.
                    rowInsert.Append(rowNumber.ToString());


                    // Values are written in the same order as the declared columns: T1..Tn, then
                    // N1..Nn, then D1..Dn, each column located by searching for its code.
                    for (int columnNumber = 1; columnNumber <= recordCleanedMaxColumns; columnNumber++)
                    {
                        bool foundColumn = false;
                        for (int count = 0; count < dataResults.column.items.Count; count++)
                        {
                            if (dataResults.column.items[count].uniqueCode.Equals("T" + columnNumber))
                            {
                                foundColumn = true;

                                rowInsert.Append(",");

                                // For text, null stays null, empty becomes '', and any other value
                                // is quoted with QuoteProtect behind the PSQLLit prefix.
                                if (row.cell[count].value == null)
                                {
                                    rowInsert.Append("null");
                                }
                                else
                                {
                                    cellText = row.cell[count].value.ToString();
                                    if (cellText.Length == 0)
                                    {
                                        rowInsert.Append("''"); 
                                    }
                                    else
                                    {
                                        rowInsert.Append(PSQLLit + galrarix.Library.Data.QuoteProtect(cellText, "'", true));
                                    }
                                }
                                break;
                            }
                        }
                    }
                    for (int columnNumber = 1; columnNumber <= recordCleanedMaxColumns; columnNumber++)
                    {
                        bool foundColumn = false;
                        for (int count = 0; count < dataResults.column.items.Count; count++)
                        {
                            if (dataResults.column.items[count].uniqueCode.Equals("N" + columnNumber))
                            {
                                foundColumn = true;

                                rowInsert.Append(",");

                                if (row.cell[count].value == null)
                                {
                                    rowInsert.Append("null");
                                }
                                else
                                {
                                    cellText = row.cell[count].value.ToString();
                                    // For numbers, empty values become null, true and false become
                                    // 1 and 0, and anything else is parsed by ValDecimal and
                                    // formatted by SqlNumberGroom.
                                    if (cellText == null || cellText.Length == 0)
                                    {
                                        rowInsert.Append("null");
                                    }
                                    else if (cellText.ToLower().Equals("false"))
                                    {
                                        cellText = "0";
                                    }
                                    else if (cellText.ToLower().Equals("true"))
                                    {
                                        cellText = "1";
                                    }
                                    else
                                    {
                                        cellText = galrarix.Library.Strings.SqlNumberGroom(galrarix.Library.Data.ValDecimal(cellText).ToString());
                                    }
                                    rowInsert.Append(cellText);
                                }
                                break;
                            }
                        }
                    }

                    for (int columnNumber = 1; columnNumber <= recordCleanedMaxColumns; columnNumber++)
                    {
                        bool foundColumn = false;
                        for (int count = 0; count < dataResults.column.items.Count; count++)
                        {
                            if (dataResults.column.items[count].uniqueCode.Equals("D" + columnNumber))
                            {
                                foundColumn = true;

                                rowInsert.Append(",");

                                if (row.cell[count].value == null)
                                {
                                    rowInsert.Append("null");
                                }
                                else
                                {
                                    cellText = galrarix.Library.Strings.FormatObject(row.cell[count].value);
                                    if (cellText.Length == 0)
                                    {
                                        rowInsert.Append("null");
                                    }
                                    else
                                    {
                                        DateTime cellDate = galrarix.Library.Data.ValDateTime(cellText);

                                        // Dates before year 1753, the lower limit of the datetime
                                        // type the other dialect declares, are written with year
                                        // 1900 instead, keeping month, day and time. Values at
                                        // midnight omit the time part.
                                        if (cellDate.Year < 1753)
                                        {
                                            if (cellDate.Hour == 0 && cellDate.Minute == 0 && cellDate.Second == 0)
                                            {
                                                rowInsert.Append("'" + string.Format("{0:1900-MM-dd}", cellDate) + "'");
                                            }
                                            else
                                            {
                                                rowInsert.Append("'" + string.Format("{0:1900-MM-dd HH:mm:ss}", cellDate) + "'");
                                            }
                                        }
                                        else
                                        {
                                            if (cellDate.Hour == 0 && cellDate.Minute == 0 && cellDate.Second == 0)
                                            {
                                                rowInsert.Append("'" + string.Format("{0:yyyy-MM-dd}", cellDate) + "'");
                                            }
                                            else
                                            {
                                                rowInsert.Append("'" + string.Format("{0:yyyy-MM-dd HH:mm:ss}", cellDate) + "'");
                                            }
                                        }
                                    }
                                }
                                break;
                            }
                        }
                    }

                    rowInsert.Append(")\r\n");
                    idx.Append((object)rowInsert);
                }
                // Each PostgreSQL batch begins with a ;, and the final statement is closed here.
                if (isPostgreSQL) idx.Append(";\r\n");
                // The rendered rows replace the insert marker, completing the caller's command.
                queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", idx.ToString());

                //[37.ASSIGN DEBUGJ MODE TO SQL SCRIPT LOGS]

                if (queryItem.debug)
                {
                    if (queryMainDetails.dataResults.debug == null) queryMainDetails.dataResults.debug = new Data.Debug();
                    queryMainDetails.dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command;
                }

                //[38.Cache Save]

                string cacheColumns = "";
                foreach (var column in dataResults.column.items)
                {
                    // The saved column list uses code_caption entries, each ending in a tab, which
                    // is the format the cache-hit path splits to restore captions.
                    cacheColumns += column.uniqueCode + "_" + column.caption + "\t";
                }

                bool recachingSave = false;
                double seconds = 600;
                // Cache lifetime defaults to 600 seconds, and a positive minute value is
                // multiplied by 60. For example, "0.5" gives 30 seconds, and a value under one
                // second, such as "0.01" giving 0.6, turns saving off.
                if (recordCacheTimeMin.Length > 0 && galrarix.Library.Data.ValDouble(recordCacheTimeMin) > 0) seconds = galrarix.Library.Data.ValDouble(recordCacheTimeMin) * 60;
                // Expired entries are cleared before the save.
                _core._webPageTableCache.CleanExpired(false);
                if (seconds >= 1)
                {
                    try
                    {
                        // An existing entry with the same key is refreshed in place under its
                        // lock, with its deadWood flag reset; otherwise a new item is added.
                        // Exceptions while scanning are ignored and lead to adding a new item.
                        foreach (var item in _core._webPageTableCache.items)
                        {
                            if (item.code.Equals(cachedCode))
                            {
                                var cacheItem = item;
                                lock (cacheItem)
                                {
                                    item.code = cachedCode;
                                    item.buffer = bck; //Save 
                                    item.buffer2 = idx.ToString();
                                    item.buffer3 = cacheColumns;
                                    item.expiresAt = DateTime.Now.AddSeconds(seconds);
                                    item.created = DateTime.Now;
                                    item.deadWood = false;
                                }
                                recachingSave = true;
                                break;
                            }
                        }
                    }
                    catch { }
                    if (recachingSave == false)
                    {
                        var newItem = new Schema.Cache.Item(cachedCode, bck, idx.ToString(), cacheColumns, seconds);
                        _core._webPageTableCache.CleanExpired(false);
                        _core._webPageTableCache.Add(newItem);
                    }
                }

                //[39.GET FILTER FIELD COLUMS READY]
                _SystemFieldDescriptionStateSet("WebPageTable", userSessionID, queryItem, queryMainDetails, cacheColumns);
                // Field descriptions use the same code_caption list that is cached, so a cache hit
                // and a fresh run publish identical columns.
                queryItem.status.category = Query.Status.Category.OK;

                return true;
            }
            catch (Exception ex)
            {
                // Any unexpected exception is counted in the query stats and reported with its
                // message, the URL and this method's full name.
                _core.stats.QueryStatsSet(true, 0, 0, 1);
                queryItem.status = new Query.Status.Item(Status.Category.Error, "", ex.Message + "\r\n" + recordURLPath, GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                return false;
            }
        }


    }
}
