/*
 * Supplies two query handlers of the partial ProcessSystem class, each of which fills placeholders
 * in queryMainDetails.sqlStatement.command with generated SQL, plus a helper that resolves {@name}
 * references. _SystemMsTeamsExecute2 turns a Teams channel link into a Graph channel-messages URL
 * and prepares shared authentication. It then runs an internal System/WebPageTable query to fetch
 * the messages, and writes a table declaration into [_sqlCreateBlock] and a multi-row insert into
 * [_sqlInsertBlock]. Its generated SQL is kept in _core._webPageTableCache under a hash of the
 * request, so a repeat within the cache interval skips the fetch. _MetaPublisherDashDependencies
 * writes dashboards and publishers, with their relations, as insert statements, and keeps the last
 * full result in the _metaPublisherDashDependencies fields for about a minute. Both methods report
 * problems through queryItem.status and return false from their catch blocks.
 */
using System;
using System.Text;
using galrarix.Query.Command;

namespace galrarix.Query
{
    public partial class ProcessSystem
    {
        //---------------------------------------------------------------------------
        // MsTeams Execute
        //---------------------------------------------------------------------------
        public bool _SystemMsTeamsExecute2(Guid userSessionID, Query.Command.Item queryItem, Query.Command.Objects.MainDetails queryMainDetails)
        {
            // The method validates the filters, builds the URL and authentication, and then either
            // reuses cached SQL or fetches the messages and generates new SQL. The caller's
            // command must contain the [_sqlCreateBlock] and [_sqlInsertBlock] placeholders, which
            // are replaced in place. nURL starts as the user's link and ends as the URL handed to
            // the fetch; the final catch also appends it to the error message.
            string nURL = "";
            string cmdTable = "";
            // Cache lifetime in minutes, kept as text. It feeds the hash, the sub-command filter
            // and the interval calculation near the end of the method.
            string tmpDefaultCacheMin = "3";
            string hash = "";
            StringBuilder sfcInsert = null;
            string getUserName = "";
            string getPassword = "";
            string saveAuthToken = "";
            string postData = "";
            // Number of OData pages the fetch is told to follow, unless a positive /oDataPageCount
            // filter overrides it.
            int oDataPageCount = 5;

            try
            {
                // Main results initialized to save the scheam on cached queries
                queryMainDetails.dataResults = new Query.Data.Results();
                queryMainDetails.dataResults.row = new Query.Data.RowList();

                // Results
                Query.Data.Results dataResults = new Query.Data.Results();
                dataResults.row = new Query.Data.RowList();

                // Page Link
                Query.Command.FilterItem filterItemUrl;
                // The channel link is the only required filter. Without it the query stops with a
                // "Required: ChannelLink" message. Each filter read here uses only items[0].
                if (!queryItem.filter.FindCodePath("/UrlLinkTeams", out filterItemUrl))
                {
                    queryItem.status = new Query.Status.Item(Query.Status.Category.Error, "", queryMainDetails.LanguageTextGet("Required") + ": " + queryMainDetails.LanguageTextGet("ChannelLink"), "");
                    return false;
                }
                // userUrl keeps the link as entered, only trimmed. The protect-source check uses
                // it later, even after nURL has been rewritten to a Graph URL.
                string userUrl = filterItemUrl.items[0].value.ToString().Trim();
                nURL = userUrl;

                // UserName
                if (queryItem.filter.FindCodePath("/UserNameDESenc", out filterItemUrl) && filterItemUrl.items[0].value.ToString().Trim().Length > 0 && !filterItemUrl.items[0].value.ToString().Trim().Equals("<ALL>"))
                {
                    // The optional filters all follow one pattern: a blank value, or the literal
                    // "<ALL>", leaves the default in place. Credentials are decoded with
                    // ProtectedContentDecode before they are used, hashed or passed on.
                    getUserName = galrarix.Library.Misc.ProtectedContentDecode(filterItemUrl.items[0].value.ToString());
                }

                // Password
                if (queryItem.filter.FindCodePath("/PasswordDESenc", out filterItemUrl) && filterItemUrl.items[0].value.ToString().Trim().Length > 0 && !filterItemUrl.items[0].value.ToString().Trim().Equals("<ALL>"))
                {
                    getPassword = galrarix.Library.Misc.ProtectedContentDecode(filterItemUrl.items[0].value.ToString());
                }

                // Cache Query Min
                if (queryItem.filter.FindCodePath("/CacheQueryMin", out filterItemUrl) && filterItemUrl.items[0].value.ToString().Trim().Length > 0 && !filterItemUrl.items[0].value.ToString().Trim().Equals("<ALL>"))
                {
                    // The value is stored untrimmed; only the emptiness and "<ALL>" checks above
                    // trim it.
                    tmpDefaultCacheMin = filterItemUrl.items[0].value.ToString();
                }

                // oDataPageCount
                if (queryItem.filter.FindCodePath("/oDataPageCount", out filterItemUrl) && filterItemUrl.items[0].value.ToString().Trim().Length > 0 && !filterItemUrl.items[0].value.ToString().Trim().Equals("<ALL>"))
                {
                    oDataPageCount = galrarix.Library.Data.ValInt(filterItemUrl.items[0].value.ToString());
                    // Non-positive values fall back to the default. For example "0" or "-2" become
                    // 5, while "10" stays 10.
                    if (oDataPageCount <= 0)
                    {
                        oDataPageCount = 5;
                    }
                }

                // Adjust URL
                if (nURL.Contains("/channel/") && nURL.Contains("groupId="))
                {
                    // A Teams client link holding both "/channel/" and "groupId=" is rewritten
                    // into the Graph beta channel-messages endpoint. Example:
                    // ".../l/channel/19%3aabc/General?groupId=1111&tenantId=2" gives group "1111"
                    // and channel "19%3aabc", so the URL becomes
                    // ".../teams/1111/channels/19%3aabc/messages".
                    string qURL = "https://graph.microsoft.com/beta/teams/{groupId}/channels/{channel}/messages";

                    // Group ID
                    string group;
                    string extract;
                    // From the way the results are used, FindBlock yields the text between
                    // "groupId=" and the next "&". When it reports no block, "{groupId}" stays in
                    // the URL as a literal.
                    if (galrarix.Library.Strings.FindBlock("groupId=", "&", ref nURL, out extract, out group))
                    {
                        qURL = qURL.Replace("{groupId}", group);
                    }

                    // Channel ID
                    string channel;
                    // The channel id is the text between "/channel/" and the following "/".
                    // Without a match, the "{channel}" placeholder remains.
                    if (galrarix.Library.Strings.FindBlock("/channel/", "/", ref nURL, out extract, out channel))
                    {
                        qURL = qURL.Replace("{channel}", channel);
                    }

                    nURL = qURL;
                    if (postData.Length > 0)
                    {
                        nURL = nURL + postData;
                    }
                }
                else if (nURL.Contains("graph.microsoft.com") && nURL.Contains("teams") && nURL.Contains("/channels/"))
                {
                    // Assume a Graph API channel messages URL
                    if (postData.Length > 0 && nURL.EndsWith("messages"))
                    {
                        // A link that already points at a Graph teams channels URL is used as
                        // given. Only postData may be appended, and only when the URL ends with
                        // "messages".
                        nURL = nURL + postData;
                    }
                }
                else
                {
                    // Any other link shape is rejected with the invalid-parameter text plus a hint
                    // to paste the Teams channel link.
                    queryItem.status = new Query.Status.Item(Query.Status.Category.Error, "", queryMainDetails.LanguageTextGet("FilterValueInvalidParam", nURL) + "\r\nPlease copy and paste the Microsoft Teams Channel Link", "");
                    return false;
                }

                // Shared Authentication
                galrarix.Library.AuthenticationTypes authCustom = null;
                // Shared authentication is optional. When /AuthToken is absent, authCustom stays
                // null, and the protect-source, expiry and assigned-user checks further down are
                // all skipped.
                if (queryItem.filter.FindCodePath("/AuthToken", out filterItemUrl) && filterItemUrl.items[0].value.ToString().Trim().Length > 0 && !filterItemUrl.items[0].value.ToString().Trim().Equals("<ALL>"))
                {
                    saveAuthToken = filterItemUrl.items[0].value.ToString().Trim();
                    try
                    {
                        authCustom = new galrarix.Library.AuthenticationTypes();
                        // TokenParse returns the object that is kept, replacing the instance
                        // created on the previous line.
                        authCustom = authCustom.TokenParse(saveAuthToken);
                        if (authCustom.IsNamed(saveAuthToken))
                        {
                            // A named token is only a reference. The full definition is read from
                            // server settings under SystemKey, and an empty setting stops the
                            // query with ItemNotFound on the "/AuthToken" path.
                            string buffer1 = _core.server.settings.Find(authCustom.SystemKey(saveAuthToken), "").ToString();
                            if (buffer1.Length == 0)
                            {
                                queryItem.status = new Query.Status.Item(Query.Status.Category.Error, "/AuthToken", queryMainDetails.LanguageTextGet("ItemNotFound") + ": " + saveAuthToken, "");
                                return false;
                            }
                            authCustom = authCustom.SerializeReadString(buffer1);
                        }

                        // If not configured then apply User/Password
                        if (authCustom.userName.Length == 0 && getUserName.Length > 0)
                        {
                            // Filter credentials only fill gaps. A user name or password already
                            // stored in the authentication definition wins over the filter value.
                            authCustom.userName = getUserName;
                        }
                        if (authCustom.userPwd.Length == 0 && getPassword.Length > 0)
                        {
                            authCustom.userPwd = getPassword;
                        }

                        // Filter Replacement
                        authCustom.userName = _FilterRefResolve(queryItem, authCustom.userName);
                        authCustom.userPwd = _FilterRefResolve(queryItem, authCustom.userPwd);
                        authCustom.clientID = _FilterRefResolve(queryItem, authCustom.clientID);
                        authCustom.tenantID = _FilterRefResolve(queryItem, authCustom.tenantID);
                        authCustom.scope = _FilterRefResolve(queryItem, authCustom.scope);
                        authCustom.secret = _FilterRefResolve(queryItem, authCustom.secret);
                        authCustom.other = _FilterRefResolve(queryItem, authCustom.other);
                        authCustom.redirectUri = _FilterRefResolve(queryItem, authCustom.redirectUri);
                        authCustom.authorityUri = _FilterRefResolve(queryItem, authCustom.authorityUri);

                        // The token is serialized again after resolution, so the cache hash and
                        // the WebPageTable sub-command both see the resolved values.
                        saveAuthToken = authCustom.TokenGet();
                    }
                    catch
                    {
                        // A token that fails to parse stops the query with an authentication error.
                        authCustom = null;
                        queryItem.status = new Query.Status.Item(Query.Status.Category.AccessDenied, "/AuthToken", queryMainDetails.LanguageTextGet("AuthenticationFailed"), this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                        return false;
                    }
                }

                // Get hash of query search
                hash = "MsTeams_" +
                    galrarix.Library.Data.HashSHA1(
                    galrarix.Library.Data.HashMD5(
                    nURL + "_" +
                    queryItem.mode + "_" + queryItem.filter.distinct + "_" + getUserName + "_" + getPassword + "_" + tmpDefaultCacheMin + "_" + saveAuthToken + "_" +
                    oDataPageCount.ToString()
                    ));

                // User Protection Control - Compare a user backing with the saved security blob protected user name
                if (authCustom != null)
                {
                    // The protect-source rule is checked against userUrl, the link as entered, not
                    // against the rewritten Graph URL. On failure the message includes
                    // authCustom.protectSource.
                    if (!authCustom.IsProtectSourceValid(userUrl))
                    {
                        queryItem.status = new Query.Status.Item(Query.Status.Category.AccessDenied, "", queryMainDetails.LanguageTextGet("AuthenticationFailed") + "\r\n" + queryMainDetails.LanguageTextDefaultGet("SecurityRestrictContext", "Restrict Context") + "\r\n" + authCustom.protectSource, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                        return false;
                    }

                    // Expire Authentication
                    if (authCustom.HasExpired())
                    {
                        // An expired authentication stops the query, and the message shows
                        // expiresOnUtc.
                        queryItem.status = new Query.Status.Item(Query.Status.Category.AccessDenied, "", queryMainDetails.LanguageTextGet("AuthenticationFailed") + " / " + queryMainDetails.LanguageTextGet("IntervalExpired") + ": " + authCustom.expiresOnUtc, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                        return false;
                    }

                    // Protect Source
                    if (authCustom.protectSource.Length > 0)
                    {
                        authCustom.protectSource = "";
                        saveAuthToken = authCustom.TokenGet();
                    }

                    // Check Shared Access
                    if (authCustom.protectAssignUsers.Length > 0)
                    {
                        try
                        {
                            // Administrators skip the assigned-users test. Other users must pass
                            // IsAssignedUsersValid with their user ID and group ID.
                            bool adminRights = queryMainDetails.userSession.user.adminRights;
                            if (!adminRights)
                            {
                                Guid userID = queryMainDetails.userSession.user.ID;
                                Guid groupID = queryMainDetails.userSession.user.groupID;

                                if (!authCustom.IsAssignedUsersValid(userID, groupID, adminRights))
                                {
                                    string msg = "Authentication Name Failed: The current user or user group has not been included in the Assigned Users list.  Ask the creator of the Shared Authentication Name to give access by adding the current User Account to the Assigned Users list.";
                                    // The user code is added so the person reading the error knows
                                    // which account to add to the Assigned Users list.
                                    msg = msg + "\r\nCurrent User: " + queryMainDetails.userSession.user.code;

                                    queryItem.status = new Query.Status.Item(Query.Status.Category.AccessDenied, "", queryMainDetails.LanguageTextGet("AuthenticationFailed") + "\r\n" + msg, "");
                                    return false;
                                }
                            }
                        }
                        catch
                        {
                            // Any exception while reading the session user, for example a null
                            // userSession, is reported as AccessDenied instead of reaching the
                            // outer catch.
                            queryItem.status = new Query.Status.Item(Query.Status.Category.AccessDenied, "", queryMainDetails.LanguageTextGet("AuthenticationFailed"), "");
                            return false;
                        }
                    }
                }

                // Build a cache query if required
                try
                {
                    // The hash is built from the URL, mode, distinct flag, credentials, cache
                    // minutes, resolved token and page count, prefixed "MsTeams_". Changing any of
                    // these misses the cache. Any exception during this scan is swallowed, and the
                    // method falls through to a fresh fetch.
                    foreach (Schema.Cache.Item item in _core._webPageTableCache.items)
                    {
                        // A hit needs the same hash, deadWood false, and expiresAt not earlier
                        // than now. Entries past expiry stay in the list until CleanExpired
                        // removes them.
                        if (item.code.Equals(hash) && !item.deadWood && item.expiresAt.CompareTo(DateTime.Now) >= 0)
                        {
                            lock (item)
                            {
                                item.code = hash;
                                // Both placeholders are filled from the stored buffers, so a hit
                                // yields the same SQL as a fresh run without contacting the
                                // service. The lock serialises this with the update of the same
                                // item further down.
                                queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlCreateBlock]", item.buffer);
                                queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", item.buffer2);
                                if (queryItem.debug)
                                {
                                    if (queryMainDetails.dataResults.debug == null) { queryMainDetails.dataResults.debug = new Query.Data.Debug(); }
                                    queryMainDetails.dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command;
                                }
                            }
                            queryItem.status.category = Query.Status.Category.OK;
                            // A cache hit returns here. queryMainDetails.dataResults keeps the
                            // empty results assigned at the start.
                            return true;
                        }
                    }
                }
                catch
                {
                }

                // Build a simple command to get and import the data
                Query.Command.Item tmpCommand = new Query.Command.Item(Query.QueryMode.Detail, "System", "WebPageTable");
                // The fetch is delegated to an internal System/WebPageTable detail query. Its
                // filters carry the final URL, the decoded credentials, the resolved token, the
                // JSON content type, the cache minutes, the next-page property and the page count.
                tmpCommand.filter.Add(new Query.Command.FilterItem("/UrlLink", Query.Command.FilterOperator.Equal, nURL));
                tmpCommand.filter.Add(new Query.Command.FilterItem("/UserNameDESenc", Query.Command.FilterOperator.Equal, getUserName));
                tmpCommand.filter.Add(new Query.Command.FilterItem("/PasswordDESenc", Query.Command.FilterOperator.Equal, getPassword));
                tmpCommand.filter.Add(new Query.Command.FilterItem("/AuthToken", Query.Command.FilterOperator.Equal, saveAuthToken));
                // The number-type list is empty, while the date list names the three Graph
                // timestamp fields, separated by "|".
                tmpCommand.filter.Add(new Query.Command.FilterItem("/SetDataTypeIsNum", Query.Command.FilterOperator.Equal, ""));
                tmpCommand.filter.Add(new Query.Command.FilterItem("/SetDataTypeIsDate", Query.Command.FilterOperator.Equal, "lastModifiedDateTime|createdDateTime|deletedDateTime"));
                tmpCommand.filter.Add(new Query.Command.FilterItem("/ContentType", Query.Command.FilterOperator.Equal, "application/json"));
                tmpCommand.filter.Add(new Query.Command.FilterItem("/CacheQueryMin", Query.Command.FilterOperator.Equal, tmpDefaultCacheMin));
                // The quoted "@odata.nextLink" names the JSON property that the sub-query follows
                // for further pages, up to oDataPageCount pages.
                tmpCommand.filter.Add(new Query.Command.FilterItem("/oDataNextPage", Query.Command.FilterOperator.Equal, "\"@odata.nextLink\""));
                tmpCommand.filter.Add(new Query.Command.FilterItem("/oDataPageCount", Query.Command.FilterOperator.Equal, oDataPageCount.ToString()));

                // LineNo must stay the first output. The insert loop replaces column 0 with its
                // own running row count and never reads that cell.
                tmpCommand.output.Add(new Query.Command.OutputItem("/LineNo", Query.Command.OutputFunction.None, 1, "LineNo"));

                // The /T1 to /T15 codes take the named message properties. /D1 to /D3 below also
                // get the DateTime() calc, and the four expression columns after them are derived
                // from Body and From.
                tmpCommand.output.Add(new Query.Command.OutputItem("/T1", Query.Command.OutputFunction.None, "Id"));
                tmpCommand.output.Add(new Query.Command.OutputItem("/T2", Query.Command.OutputFunction.None, "ReplyToId"));
                tmpCommand.output.Add(new Query.Command.OutputItem("/T3", Query.Command.OutputFunction.None, "ETag"));
                tmpCommand.output.Add(new Query.Command.OutputItem("/T4", Query.Command.OutputFunction.None, "MessageType"));
                tmpCommand.output.Add(new Query.Command.OutputItem("/T5", Query.Command.OutputFunction.None, "Subject"));
                tmpCommand.output.Add(new Query.Command.OutputItem("/T6", Query.Command.OutputFunction.None, "Summary"));
                tmpCommand.output.Add(new Query.Command.OutputItem("/T7", Query.Command.OutputFunction.None, "Importance"));
                tmpCommand.output.Add(new Query.Command.OutputItem("/T8", Query.Command.OutputFunction.None, "Locale"));
                tmpCommand.output.Add(new Query.Command.OutputItem("/T9", Query.Command.OutputFunction.None, "WebUrl"));
                tmpCommand.output.Add(new Query.Command.OutputItem("/T10", Query.Command.OutputFunction.None, "PolicyViolation"));
                tmpCommand.output.Add(new Query.Command.OutputItem("/T11", Query.Command.OutputFunction.None, "From"));
                tmpCommand.output.Add(new Query.Command.OutputItem("/T12", Query.Command.OutputFunction.None, "Body"));
                tmpCommand.output.Add(new Query.Command.OutputItem("/T13", Query.Command.OutputFunction.None, "Attachments"));
                tmpCommand.output.Add(new Query.Command.OutputItem("/T14", Query.Command.OutputFunction.None, "Mentions"));
                tmpCommand.output.Add(new Query.Command.OutputItem("/T15", Query.Command.OutputFunction.None, "Reactions"));

                Query.Command.OutputItem tmpOutputItem;
                tmpOutputItem = new Query.Command.OutputItem("/D1", Query.Command.OutputFunction.None, "CreatedDateTime");
                tmpOutputItem.attributes.calc = "DateTime()";
                tmpCommand.output.Add(tmpOutputItem);

                tmpOutputItem = new Query.Command.OutputItem("/D2", Query.Command.OutputFunction.None, "LastModifiedDateTime");
                tmpOutputItem.attributes.calc = "DateTime()";
                tmpCommand.output.Add(tmpOutputItem);

                tmpOutputItem = new Query.Command.OutputItem("/D3", Query.Command.OutputFunction.None, "DeletedDateTime");
                tmpOutputItem.attributes.calc = "DateTime()";
                tmpCommand.output.Add(tmpOutputItem);

                tmpOutputItem = new Query.Command.OutputItem("ContentType", Query.Command.OutputFunction.Expression, "ContentType");
                tmpOutputItem.expression = new Query.Command.Expression();
                // FindSection receives the Body value, the start marker contentType":" (built with
                // ChQuote), a quote as the end marker and an empty default. The expressions for
                // FromDisplayName and FromID below do the same on From, with displayName and id.
                tmpOutputItem.expression.buffer = "FindSection( {%Body},\"contentType\" + ChQuote()+\":\"+ChQuote(),ChQuote(),\"\" )";
                tmpCommand.output.Add(tmpOutputItem);

                tmpOutputItem = new Query.Command.OutputItem("FromDisplayName", Query.Command.OutputFunction.Expression, "FromDisplayName");
                tmpOutputItem.expression = new Query.Command.Expression();
                tmpOutputItem.expression.buffer = "FindSection( {%From},\"displayName\" + ChQuote()+\":\"+ChQuote(),ChQuote(),\"\" )";
                tmpCommand.output.Add(tmpOutputItem);

                tmpOutputItem = new Query.Command.OutputItem("FromID", Query.Command.OutputFunction.Expression, "FromID");
                tmpOutputItem.expression = new Query.Command.Expression();
                tmpOutputItem.expression.buffer = "FindSection( {%From},\"id\" + ChQuote()+\":\"+ChQuote(),ChQuote(),\"\" )";
                tmpCommand.output.Add(tmpOutputItem);

                tmpOutputItem = new Query.Command.OutputItem("BodyText", Query.Command.OutputFunction.Expression, "BodyText");
                tmpOutputItem.expression = new Query.Command.Expression();
                // BodyText uses JSONNamedValue to read the "content" entry of Body.
                tmpOutputItem.expression.buffer = "JSONNamedValue({%Body},\"content\")";
                tmpCommand.output.Add(tmpOutputItem);

                // A separate Process over the same core runs the sub-command. If it fails, its
                // status is copied to queryItem unchanged.
                Query.Process tmpProcess = new Process(_core);

                // Perform the cached query
                if (!tmpProcess.Execute(userSessionID, tmpCommand, true, out dataResults))
                {
                    queryItem.status = tmpCommand.status;
                    return false;
                }

                // Build Schema
                string create1;
                string create2;

                int colCount;
                create1 = "";
                create2 = "";
                // Two strings are built from the result columns. create1 is the bracketed column
                // list, and create2 holds the typed definitions. For example, columns c1 (Number)
                // and c2 (String) give "[c1],[c2]" and "[c1] float", "[c2] varchar(max)".
                foreach (Query.Data.ColumnItem col in dataResults.column.items)
                {
                    if (create2.Length > 0) { create2 = create2 + ","; }
                    if (create1.Length > 0) { create1 = create1 + ","; }
                    create1 = create1 + "[" + col.uniqueCode + "]";

                    if (col.dataTypeBase == Schema.Field.CalDataTypeBase.Number)
                    {
                        // Number columns become float and Date columns become datetime. Every
                        // other base type falls into the varchar(max) branch.
                        create2 = create2 + "[" + col.uniqueCode + "] float\r\n";
                    }
                    else if (col.dataTypeBase == Schema.Field.CalDataTypeBase.Date)
                    {
                        create2 = create2 + "[" + col.uniqueCode + "] datetime\r\n";
                    }
                    else
                    {
                        // CalDataTypeBase.String
                        create2 = create2 + "[" + col.uniqueCode + "] varchar(max)\r\n";
                    }
                }
                // The schema becomes a table variable named @twt. The insert block and any other
                // SQL around the placeholders refer to it by that name.
                cmdTable = "DECLARE @twt TABLE (\r\n  " + create2 + ")\r\n";

                // The statement object is created if missing before the create placeholder is
                // replaced.
                if (queryMainDetails.sqlStatement == null) { queryMainDetails.sqlStatement = new Sql.Statement(); }
                queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlCreateBlock]", cmdTable);

                // Insert String Builder
                int maxBufferSize = (dataResults.row.items.Count) * 1000;
                if (maxBufferSize < 30000)
                {
                    maxBufferSize = 30000;
                }
                else if (maxBufferSize > 1000000)
                {
                    maxBufferSize = 1000000;
                }
                sfcInsert = new StringBuilder(maxBufferSize);

                StringBuilder rowInsert;
                rowInsert = new StringBuilder(5000);
                int rowCount = 0;
                // Each row is rendered into rowInsert, which is cleared and reused, with the
                // values in the same order as create1.
                foreach (Query.Data.RowItem cell in dataResults.row.items)
                {
                    colCount = -1;
                    rowCount++;
                    rowInsert.Clear();
                    foreach (Query.Data.ColumnItem col in dataResults.column.items)
                    {
                        colCount++;
                        if (colCount == 0)
                        {
                            // Column 0 receives rowCount, so line numbers run 1, 2, 3 in result
                            // order whatever the sub-query put there.
                            rowInsert.Append(rowCount.ToString());
                        }
                        else
                        {
                            // A null cell becomes SQL null, whatever the column type.
                            if (cell.cell[colCount].value == null)
                            {
                                rowInsert.Append(",null");
                            }
                            else if (col.dataTypeBase == Schema.Field.CalDataTypeBase.Number)
                            {
                                // Numbers are written through SqlNum without quotes.
                                rowInsert.Append("," + galrarix.Library.Data.SqlNum(cell.cell[colCount].value));
                            }
                            else if (col.dataTypeBase == Schema.Field.CalDataTypeBase.Date)
                            {
                                // Dates are converted with ValDateTime and written as quoted
                                // 'yyyy-MM-dd HH:mm:ss' literals, for example '2024-03-05
                                // 14:07:09'. Fractions of a second are dropped.
                                rowInsert.Append(",'" + String.Format("{0:yyyy-MM-dd HH:mm:ss}", galrarix.Library.Data.ValDateTime(cell.cell[colCount].value)) + "'");
                            }
                            else
                            {
                                // CalDataTypeBase.String
                                rowInsert.Append(",N" + galrarix.Library.Data.QuoteProtect(cell.cell[colCount].value.ToString(), "'"));
                            }
                        }
                    }
                    if (rowCount == 1)
                    {
                        // The first row opens a single "insert into @twt (...) select ... from (
                        // values" statement. Each later row adds ",(...)", so two rows give one
                        // statement with two value tuples.
                        sfcInsert.Append("insert into @twt (" + create1 + ")\r\nselect " + create1 + " from ( values\r\n (" + rowInsert + ")\r\n");
                    }
                    else
                    {
                        sfcInsert.Append(",(" + rowInsert + ")\r\n");
                    }
                }

                if (dataResults.row.items.Count > 0)
                {
                    // The closing ") as t(...)" is added only when rows exist. With zero rows
                    // sfcInsert stays empty, and the insert placeholder is replaced by nothing,
                    // leaving just the table declaration.
                    sfcInsert.Append(")\r\n as t(" + create1 + ")\r\n");
                }

                queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", sfcInsert.ToString());
                if (queryItem.debug)
                {
                    if (queryMainDetails.dataResults.debug == null) { queryMainDetails.dataResults.debug = new Query.Data.Debug(); }
                    // In debug mode the fully substituted command is exposed, the same as on the
                    // cache-hit path.
                    queryMainDetails.dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command;
                }

                // Insert new cached query for subsequent runs
                bool foundMatch = false;
                // The default is 600 seconds, used when the cache minutes are not a positive
                // number.
                double intervalSeconds = 600f; // default to 10 minutes

                // Override default if scope is specified
                if (tmpDefaultCacheMin.Length > 0 && galrarix.Library.Data.ValDouble(tmpDefaultCacheMin) > 0.0f)
                {
                    // Minutes are converted to seconds. For example, "3" gives 180 seconds, "1.5"
                    // gives 90, and "0" keeps the 600-second default.
                    intervalSeconds = galrarix.Library.Data.ValDouble(tmpDefaultCacheMin) * 60f;
                }

                // Remove expired items
                _core._webPageTableCache.CleanExpired(false);

                // Caching is skipped for intervals under one second. For example, "0.01" minutes
                // gives 0.6 seconds, so nothing is stored.
                if (intervalSeconds >= 1.0f)
                {
                    // Try and find previous in the cache and update the data
                    try
                    {
                        foreach (Schema.Cache.Item item in _core._webPageTableCache.items)
                        {
                            // An existing entry with the same hash is overwritten and revived
                            // whatever its expiry or deadWood state. This prevents duplicate
                            // entries for one request. Exceptions during this scan are swallowed,
                            // leaving foundMatch false.
                            if (item.code.Equals(hash))
                            {
                                // Found previous 
                                lock (item)
                                {
                                    item.code = hash;
                                    item.buffer = cmdTable;
                                    item.buffer2 = sfcInsert.ToString();
                                    // The new expiry is counted from now, so each fresh fetch
                                    // restarts the full interval.
                                    item.expiresAt = DateTime.Now.AddSeconds(intervalSeconds);
                                    item.created = DateTime.Now;
                                    item.deadWood = false;
                                }
                                foundMatch = true;
                                break;
                            }
                        }
                    }
                    catch
                    {
                    };

                    if (!foundMatch)
                    {
                        // Create a new cache item
                        Schema.Cache.Item cacheItem = new Schema.Cache.Item(hash, cmdTable, sfcInsert.ToString(), "", intervalSeconds);

                        // Remove expired items
                        _core._webPageTableCache.CleanExpired(false);

                        // Add Item
                        _core._webPageTableCache.Add(cacheItem);
                    }
                }

                // A fresh fetch reports OK after both placeholders are filled, whether or not the
                // result was cached.
                queryItem.status.category = Query.Status.Category.OK;
                return true;
            }
            catch (Exception e)
            {
                // Any unexpected exception updates the core query statistics, then reports the
                // message plus the final URL as an Error with this method's full name.
                _core.stats.QueryStatsSet(true, 0, 0, 1);
                queryItem.status = new Query.Status.Item(Query.Status.Category.Error, "", e.Message + "\r\n" + nURL, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                return false;
            }
        }
        //---------------------------------------------------------------------------
        // Filter Reference Resolve
        //---------------------------------------------------------------------------
        private string _FilterRefResolve(Query.Command.Item queryItem, string buf)
        {
            // Null or empty input is returned unchanged.
            if (buf == null || buf.Length == 0)
            {
                return buf;
            }

            // This is a quick exit for text with no "{@" or no "}", which covers most values.
            if (!buf.Contains("{@") || !buf.Contains("}"))
            {
                return buf;
            }

            string ext;
            string variableName;
            {
                // Find variable refs
                int _idxVar = 0;
                // Each pass finds the first {@name} block, looks the name up among the filters,
                // and replaces every copy of that block, because Replace acts on all occurrences.
                // If a substituted value itself contains a reference, a later pass resolves it.
                // The 100-pass cap stops endless substitution.
                while (_idxVar < 100)
                {
                    _idxVar++;
                    if (!galrarix.Library.Strings.FindBlock("{@", "}", ref buf, out ext, out variableName))
                    {
                        break;
                    }
                    bool nameFound = false;
                    // The block is replaced by whatever FindNameValue returns for the name, with
                    // "" as its default.
                    string variableValue = queryItem.filter.FindNameValue(variableName, 0, "", out nameFound);

                    if (nameFound && variableValue.Length > 0)
                    {
                        // Found non-empty values are decoded with ProtectedContentDecode first.
                        // For example, "{@tenant}/x" with an encoded tenant filter becomes the
                        // decoded tenant followed by "/x".
                        variableValue = galrarix.Library.Misc.ProtectedContentDecode(variableValue);
                    }

                    buf = buf.Replace(ext, variableValue);
                }
            }

            return buf;
        }
        //----------------------------------------------------------------------------
        // MetaPublisherDashDependencies
        //----------------------------------------------------------------------------
        public bool _MetaPublisherDashDependencies(Guid userSessionID, Query.Command.Item queryItem, Query.Command.Objects.MainDetails queryMainDetails, Query.Data.Results dataResults)
        {
            // The method writes one insert per dashboard or publisher into the table named by
            // twTbl, adding four relation columns. Results can be narrowed by type, group and
            // unique code. The full result is remembered for later calls when relations are
            // requested.
            try
            {
                // Filter Type
                string filterType = queryItem.filter.FindCodePathValue("/Type", 0, 0, "");
                // "<ALL>" in any letter case means no type filter, so both dashboards and
                // publishers are listed.
                if (filterType.Trim().ToUpper().Equals("<ALL>"))
                {
                    filterType = "";
                }

                // SQL variations
                bool isPostgreSQL = queryMainDetails.product.IsPostgreSQL;
                // The generated text differs by server. For PostgreSQL, string literals get no N
                // prefix, the table is Twt instead of the @Twt table variable, and each insert
                // ends with ";".
                string nCh = isPostgreSQL ? "" : "N";
                string twTbl = isPostgreSQL ? "Twt" : "@Twt";
                string trans = isPostgreSQL ? ";" : "";

                // Filter - UniqueCode
                Query.Command.FilterItem filterItem;
                string filterUniq = "";
                // A unique-code filter applies only for Equal, or for Between with equal bounds.
                // For example, Between "A" and "A" filters on "A", while Between "A" and "C"
                // leaves the filter empty. Other operators are ignored.
                if (queryItem.filter.FindCodePath("/UniqueCode", out filterItem))
                {
                    if (filterItem.op == FilterOperator.Equal)
                    {
                        filterUniq = queryItem.filter.FindCodePathValue("/UniqueCode", 0, 0, "");
                    }
                    else if (filterItem.op == FilterOperator.Between)
                    {
                        filterUniq = queryItem.filter.FindCodePathValue("/UniqueCode", 0, 0, "");
                        if (!queryItem.filter.FindCodePathValue("/UniqueCode", 0, 1, "").Trim().Equals(filterUniq.Trim()))
                        {
                            filterUniq = "";
                        }
                    }
                }

                // Filter - Group
                string filterGroup = "";
                // The group filter follows the same Equal or equal-bounds Between rule.
                if (queryItem.filter.FindCodePath("/Group", out filterItem))
                {
                    if (filterItem.op == FilterOperator.Equal)
                    {
                        filterGroup = queryItem.filter.FindCodePathValue("/Group", 0, 0, "");
                    }
                    else if (filterItem.op == FilterOperator.Between)
                    {
                        filterGroup = queryItem.filter.FindCodePathValue("/Group", 0, 0, "");
                        if (!queryItem.filter.FindCodePathValue("/Group", 0, 1, "").Trim().Equals(filterGroup.Trim()))
                        {
                            filterGroup = "";
                        }
                    }
                }

                // Optimise - If the command has a filter or output for relationship then find the relations else use a faster processing model
                bool needRelations = false;
                // Relations are computed only if some filter or output code path starts with
                // "/Dep". Otherwise each item gets a single row with empty relation columns.
                foreach (Query.Command.FilterItem item in queryItem.filter.items)
                {
                    if (item.codePath.StartsWith("/Dep"))
                    {
                        needRelations = true;
                        break;
                    }
                }

                if (!needRelations)
                {
                    foreach (Query.Command.OutputItem item in queryItem.output.items)
                    {
                        if (item.codePath.StartsWith("/Dep"))
                        {
                            needRelations = true;
                            break;
                        }
                    }
                }

                // Check Cache
                if (_metaPublisherDashDependenciesInsertSql.Length > 0 && needRelations && filterUniq.Length == 0 && !(queryItem.mode == Query.QueryMode.Lookup || (queryItem.mode == Query.QueryMode.Detail && _process._lookupCodePath.Length > 0)))
                {
                    // Stored SQL is reused only when it exists, relations are needed, no unique
                    // code is filtered, and the query is not a lookup. These are the same
                    // conditions under which it is saved below.
                    DateTime ct1 = DateTime.Now;
                    // The stored SQL is valid until _metaPublisherDashDependenciesValidUntil.
                    if (ct1.CompareTo(_metaPublisherDashDependenciesValidUntil) <= 0)
                    {
                        // The cache key is type and group joined by "/". For example, type "" and
                        // group "Sales" give "/Sales", so a different group rebuilds the SQL.
                        if ((filterType + "/" + filterGroup).Equals(_metaPublisherDashDependenciesHash))
                        {
                            queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", _metaPublisherDashDependenciesInsertSql);
                            if (queryItem.debug && dataResults != null && dataResults.debug != null)
                            {
                                dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command;
                            }
                            queryItem.status.category = Query.Status.Category.OK;
                            return true;
                        }
                    }
                }

                // Dashboards
                string jsString;
                Schema.Dash.PageList dashList;
                // Both lists are loaded on every non-cached call. A load failure returns
                // ErrorInternal, with jsString as the message.
                if (!Query.Library.DashPage.ListGet(_core, out dashList, out jsString))
                {
                    queryItem.status = new Query.Status.Item(Query.Status.Category.ErrorInternal, "DashPage", jsString, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return false;
                }

                // Publish
                Query.Publish.List pubList;
                if (!Query.Library.Publish.ListGet(_core, out pubList, out jsString))
                {
                    queryItem.status = new Query.Status.Item(Query.Status.Category.ErrorInternal, "Publish", jsString, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                    return false;
                }

                // Insert String Builder
                DateTime ctStart = DateTime.Now;
                // Capacity is about 220 characters per item, capped at 200,000, with no lower
                // bound. Empty lists give capacity 0, and the builder grows as needed.
                int maxBufferSize = (dashList.items.Count + pubList.items.Count) * 220;
                if (maxBufferSize > 200000) { maxBufferSize = 200000; }
                StringBuilder rowInsert = new StringBuilder(maxBufferSize);

                // Dashboards
                if (!filterType.Equals("Publisher", StringComparison.OrdinalIgnoreCase))
                {
                    // Dashboards are written unless the type filter is "Publisher". Any other type
                    // value, including an unknown one, keeps them.
                    foreach (Schema.Dash.PageItem dashItem in dashList.items)
                    {
                        // Group and unique-code comparisons ignore case.
                        if (filterGroup.Length > 0 && !dashItem.group.Equals(filterGroup, StringComparison.OrdinalIgnoreCase)) { continue; }
                        if (filterUniq.Length > 0 && !dashItem.codeUnique.Equals(filterUniq, StringComparison.OrdinalIgnoreCase)) { continue; }

                        // Insert
                        string line = "insert into " + twTbl + " values('Dashboard'," + nCh + galrarix.Library.Data.QuoteProtect(dashItem.group, "'")
                                                                                      + "," + nCh + galrarix.Library.Data.QuoteProtect(dashItem.code, "'")
                                                                                      + "," + nCh + galrarix.Library.Data.QuoteProtect(dashItem.codeUnique, "'")
                                                                                      + "," + nCh + galrarix.Library.Data.QuoteProtect(galrarix.Library.Strings.MidZ(dashItem.title, 0, 399), "'")
                                                                                      + "," + (dashItem.enabled ? "1" : "0")
                                                                                      + "," + nCh + galrarix.Library.Data.QuoteProtect(dashItem.version.ToString(), "'")
                                                                                      + ",'" + galrarix.Library.Strings.FormatObject(dashItem.version.lastModified) + "'"
                                                                                      + "," + nCh + galrarix.Library.Data.QuoteProtect(galrarix.Library.Strings.MidZ(dashItem.author, 0, 99), "'")
                                                                                      + "," + nCh + galrarix.Library.Data.QuoteProtect(galrarix.Library.Strings.MidZ(dashItem.email, 0, 99), "'");
                        // line already holds ten values: the type, group, code, unique code,
                        // title, enabled flag as 1 or 0, version, last-modified time, author and
                        // email. The title, author and email pass through MidZ before quoting.
                        Query.Data.ColumnList relationList;

                        // Lookup mode, or detail mode with a lookup code path, never computes
                        // relations, even when "/Dep" fields are present.
                        if (!needRelations || queryItem.mode == Query.QueryMode.Lookup || (queryItem.mode == Query.QueryMode.Detail && _process._lookupCodePath.Length > 0))
                        {
                            relationList = new Query.Data.ColumnList();
                        }
                        else
                        {
                            relationList = dashList.RelatedGet(dashItem.codeUnique, pubList);
                        }

                        // An item without relations still gets one row, with four empty strings,
                        // so every insert has the same number of values.
                        if (relationList.items.Count == 0)
                        {
                            // No relationship found
                            rowInsert.AppendLine(line + "," + galrarix.Library.Data.QuoteProtect("", "'")
                                                                  + "," + galrarix.Library.Data.QuoteProtect("", "'")
                                                                  + "," + galrarix.Library.Data.QuoteProtect("", "'")
                                                                  + "," + galrarix.Library.Data.QuoteProtect("", "'") + ")" + trans);
                        }
                        else
                        {
                            // Relationship found
                            foreach (Query.Data.ColumnItem colItem in relationList.items)
                            {
                                // Each relation produces its own insert that repeats the item's
                                // values. A dashboard with three relations therefore yields three
                                // rows.
                                rowInsert.AppendLine(line + "," + galrarix.Library.Data.QuoteProtect(colItem.group, "'")
                                                                           + "," + nCh + galrarix.Library.Data.QuoteProtect(colItem.header, "'")
                                                                           + "," + nCh + galrarix.Library.Data.QuoteProtect(colItem.uniqueCode, "'")
                                                                           + "," + nCh + galrarix.Library.Data.QuoteProtect(galrarix.Library.Strings.MidZ(colItem.caption, 0, 399), "'") + ")" + trans);
                            }
                        }
                    }
                }

                // Publishers
                if (!filterType.Equals("Dashboard", StringComparison.OrdinalIgnoreCase))
                {
                    // Publishers are written unless the type filter is "Dashboard". Their
                    // relations are looked up the other way round, from the publisher list against
                    // the dashboards.
                    foreach (Query.Publish.Item pubItem in pubList.items)
                    {
                        if (filterGroup.Length > 0 && !pubItem.group.Equals(filterGroup, StringComparison.OrdinalIgnoreCase)) { continue; }
                        if (filterUniq.Length > 0 && !pubItem.codeUnique.Equals(filterUniq, StringComparison.OrdinalIgnoreCase)) { continue; }

                        // Insert
                        string line = "insert into " + twTbl + " values('Publisher'," + nCh + galrarix.Library.Data.QuoteProtect(pubItem.group, "'")
                                                                                      + "," + nCh + galrarix.Library.Data.QuoteProtect(pubItem.code, "'")
                                                                                      + "," + nCh + galrarix.Library.Data.QuoteProtect(pubItem.codeUnique, "'")
                                                                                      + "," + nCh + galrarix.Library.Data.QuoteProtect(galrarix.Library.Strings.MidZ(pubItem.title, 0, 399), "'")
                                                                                      + "," + (pubItem.enabled ? "1" : "0")
                                                                                      + "," + nCh + galrarix.Library.Data.QuoteProtect(pubItem.version.ToString(), "'")
                                                                                      + ",'" + galrarix.Library.Strings.FormatObject(pubItem.version.lastModified) + "'"
                                                                                      + "," + nCh + galrarix.Library.Data.QuoteProtect(galrarix.Library.Strings.MidZ(pubItem.author, 0, 99), "'")
                                                                                      + "," + nCh + galrarix.Library.Data.QuoteProtect(galrarix.Library.Strings.MidZ(pubItem.email, 0, 99), "'");
                        Query.Data.ColumnList relationList;

                        if (!needRelations || queryItem.mode == Query.QueryMode.Lookup || (queryItem.mode == Query.QueryMode.Detail && _process._lookupCodePath.Length > 0))
                        {
                            relationList = new Query.Data.ColumnList();
                        }
                        else
                        {
                            // This mirrors the dashboard branch: RelatedGet is called on pubList
                            // with the publisher's unique code and dashList.
                            relationList = pubList.RelatedGet(pubItem.codeUnique, dashList);
                        }

                        if (relationList.items.Count == 0)
                        {
                            // No relationship found
                            rowInsert.AppendLine(line + "," + galrarix.Library.Data.QuoteProtect("", "'")
                                                                  + "," + galrarix.Library.Data.QuoteProtect("", "'")
                                                                  + "," + galrarix.Library.Data.QuoteProtect("", "'")
                                                                  + "," + galrarix.Library.Data.QuoteProtect("", "'") + ")" + trans);
                        }
                        else
                        {
                            // Relationship found
                            foreach (Query.Data.ColumnItem colItem in relationList.items)
                            {
                                rowInsert.AppendLine(line + "," + galrarix.Library.Data.QuoteProtect(colItem.group, "'")
                                                                           + "," + nCh + galrarix.Library.Data.QuoteProtect(colItem.header, "'")
                                                                           + "," + nCh + galrarix.Library.Data.QuoteProtect(colItem.uniqueCode, "'")
                                                                           + "," + nCh + galrarix.Library.Data.QuoteProtect(galrarix.Library.Strings.MidZ(colItem.caption, 0, 399), "'") + ")" + trans);
                            }
                        }
                    }
                }

                // The time spent building rows is measured and later added to the cache lifetime.
                DateTime ctEnd = DateTime.Now;
                TimeSpan tsElapsed = ctEnd.Subtract(ctStart);
                int dataSize = rowInsert.Length;

                // Save for future use
                bool allowCache = true;
                // Lookup-style calls are never cached, so the later cache check cannot return
                // their reduced rows.
                if (queryItem.mode == Query.QueryMode.Lookup || (queryItem.mode == Query.QueryMode.Detail && _process._lookupCodePath.Length > 0))
                {
                    allowCache = false;
                }

                if (filterUniq.Length > 0)
                {
                    // Caching only relates to reports with all rows
                    allowCache = false;
                }

                if (!needRelations)
                {
                    // Caching only relates to deeper inspection modes where the data set is not limited by select/filter choices
                    allowCache = false;
                }

                // An empty result is never stored, so a cache hit always has SQL to insert.
                if (allowCache && rowInsert.Length > 0)
                {
                    // Save Data to assist when called again
                    _metaPublisherDashDependenciesHash = filterType + "/" + filterGroup;
                    _metaPublisherDashDependenciesInsertSql = rowInsert.ToString();
                    // Validity is 60 seconds plus the build time. For example, a 2.5-second build
                    // keeps the SQL for 62.5 seconds.
                    _metaPublisherDashDependenciesValidUntil = DateTime.Now.AddSeconds(60).AddSeconds(tsElapsed.TotalSeconds);
                }

                // The freshly built SQL replaces the insert placeholder, whether or not it was
                // also cached.
                queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", rowInsert.ToString());
                if (queryItem.debug && dataResults != null && dataResults.debug != null)
                {
                    dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command;
                }

                queryItem.status.category = Query.Status.Category.OK;
                return true;
            }
            catch (Exception e)
            {
                // Errors are reported with the suffix "PubDashDep".
                queryItem.status = new Query.Status.Item(Query.Status.Category.Error, "", e.Message + "\r\nPubDashDep", this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                // The statement's data reader is closed through DataReaderClose, and any failure
                // of that close is ignored so the error status stands.
                try { galrarix.Access.DataReaderClose(queryMainDetails.sqlStatement.conn, queryMainDetails.sqlStatement.dr); } catch { }
                return false;
            }
        }

    }
}
