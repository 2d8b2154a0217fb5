/*
 * Turns a dataset into SQL that fills a scratch table. The dataset can be inline text, a local or
 * remote file, an include file, or the output of a published query. The method reads its options
 * from the query's filter items and builds a cache key from every option that shapes the output.
 * On a live hit in the shared `_webPageTableCache` it reuses the stored SQL. Otherwise it copies
 * the source into a temporary file and parses it into a `DataTable`, using either fixed-width or
 * delimited parsing. It then gives each column a typed storage name and turns the rows into
 * batched INSERTs. The results replace the `[_sqlCreateBlock]` and `[_sqlInsertBlock]`
 * placeholders in `queryMainDetails.sqlStatement.command`. In raw mode it skips SQL and the cache
 * and returns the parsed rows directly. The `finally` block removes the temporary file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using Microsoft.VisualBasic.FileIO;

namespace galrarix.Query
{
    public partial class ProcessSystem
    {
        /// <summary>
        /// Returns true with status OK once the placeholders have been replaced, or once raw rows
        /// are stored. Returns false after setting `queryItem.status`. When `csvFileMode` is true
        /// the source comes from the `/UrlLink` filter; otherwise it comes from `/DataSet_Text`,
        /// which may still switch the method into file mode when it holds a URL.
        /// </summary>
        public bool _SystemDefineDataset(Guid userSessionID, galrarix.Query.Command.Item queryItem, galrarix.Query.Command.Objects.MainDetails queryMainDetails, bool csvFileMode)
        {
            string datasetText = "";
            bool hasHeader = true;
            string cacheCode = "";
            // Caps how many columns of each storage class are emitted. Text-like columns (T, U, H,
            // C) share one counter, numbers and periods share another, and dates have their own.
            // Columns past the cap get no definition and no value, so the definitions and the
            // inserted values stay aligned.
            int maxColumnsPerType = 201;
            // Kept as text and parsed only when the cache entry is written. This default of ten
            // minutes matches the 600-second fallback used there.
            string cacheMinutes = "10";
            string filePath = "";
            // Cleared when the source is a path the caller supplied, so neither the failure
            // cleanup nor the `finally` block deletes a file this method did not create.
            bool deleteFile = true;
            // These three limits stay at 0 in this method. Because the column and row counters
            // start at 1, a value of 0 lets every column and every row through, and `maxRows` of 0
            // means no row limit.
            int firstColumn = 0;
            int firstRow = 0;
            int maxRows = 0;
            string fieldDescriptions = "";
            string createBlock = "";
            StringBuilder insertBlock = null;
            string url = "";
            string userName = "";
            string password = "";
            bool rawMode = false;
            bool fixedWidth = false;
            string publisherCode = "";
            string includeFile = "";
            int forceNumberFrom = 0;
            // Upper bound of the `/ForceNumber` range. With only a lower bound given, every typed
            // column from that number up to 999 is forced numeric.
            int forceNumberTo = 999;
            string posStart = "";
            string posEnd = "";
            // An empty delimiter means none was given. The separator then defaults to a comma and
            // may be re-detected from the inline text or from the first parsed line.
            string delimiter = "";
            string commentToken = "";
            // Passed to `EncodingGet`. The resulting encoding is used to write inline text, to
            // read the file back, and to feed the delimited parser.
            string encodingName = "UTF8";
            string authToken = "";
            // Both lists end up as tab-wrapped, lower-case, space-free column names, so a lookup
            // can match a whole name only.
            string numericColumns = "";
            string dateColumns = "";
            galrarix.Query.Command.FilterItem filterItem;

            // A filter value counts only when its trimmed text is non-empty and is not the literal
            // `<ALL>`, so a blank or `<ALL>` value keeps the default. It indexes `items[index]`
            // directly, so callers check `Count` before asking for a second value.
            bool HasValue(galrarix.Query.Command.FilterItem valueItem, int index)
            {
                string itemText = valueItem.items[index].value.ToString().Trim();
                return itemText.Length > 0 && !itemText.Equals("<ALL>");
            }

            try
            {
                // Results are reset up front, so any early return leaves an empty result set
                // rather than one left over from an earlier run.
                queryMainDetails.dataResults = new galrarix.Query.Data.Results();
                queryMainDetails.dataResults.row = new galrarix.Query.Data.RowList();
                // This flag chooses the SQL dialect everywhere below: identifier quoting, column
                // types, the temp-table syntax, string literal prefixes and statement terminators.
                bool isPostgreSql = queryMainDetails.connDetails.IsPostgreSQL;
                // Filled only in raw mode. It replaces `dataResults` at the end instead of SQL
                // being produced.
                galrarix.Query.Data.Results rawResults = new galrarix.Query.Data.Results();
                rawResults.row = new galrarix.Query.Data.RowList();

                if (csvFileMode)
                {
                    if (!queryItem.filter.FindCodePath("/UrlLink", out filterItem))
                    {
                        queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidFilterValue, "", "Missing URL", "");
                        return false;
                    }
                    url = filterItem.items[0].value.ToString().Trim();
                    // Prefix tokens are swapped for configured directories. For example,
                    // `_Resources=data.csv` becomes the resources directory followed by
                    // `data.csv`, and `_Custom=` resolves to the `Custom\` subfolder of the
                    // metadata directory.
                    if (url.StartsWith("_Custom="))
                    {
                        url = url.Replace("_Custom=", galrarix.Core.environment.directory.metaData + "Custom\\");
                    }
                    else if (url.StartsWith("_Resources="))
                    {
                        url = url.Replace("_Resources=", galrarix.Core.environment.directory.resources);
                    }
                    else if (url.StartsWith("_ClientSettings="))
                    {
                        url = url.Replace("_ClientSettings=", galrarix.Core.environment.directory.clientSettings);
                    }
                }
                else
                {
                    if (!queryItem.filter.FindCodePath("/DataSet_Text", out filterItem))
                    {
                        queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidFilterValue, "", "Missing Dataset", "");
                        return false;
                    }
                    datasetText = filterItem.items[0].value.ToString();
                    // Text that starts with a URL scheme is treated as a remote source rather than
                    // as data. Setting `csvFileMode` routes the acquisition step below to the URL
                    // branch instead of the inline-text branch.
                    if (datasetText.StartsWith("http://") || datasetText.StartsWith("https://") || datasetText.StartsWith("ftp://") || datasetText.StartsWith("sftp://") || datasetText.StartsWith("ftps://") || datasetText.StartsWith("ftpes://"))
                    {
                        url = datasetText;
                        csvFileMode = true;
                    }
                    else if (datasetText.StartsWith("_Publisher=", StringComparison.OrdinalIgnoreCase))
                    {
                        publisherCode = galrarix.Library.Strings.MidZ(datasetText, "_Publisher=".Length, 1000).Trim();
                        string passValues = "";
                        // Every `Pass_` filter is appended to `datasetText` in the form
                        // `>Name:op=value1,value2,`. For example, `Pass_Region` with values A and
                        // B adds `>Region:<op text>=A,B,`. Because `datasetText` is hashed into
                        // the cache key, runs with different passed values never share a cache
                        // entry.
                        foreach (galrarix.Query.Command.FilterItem passItem in queryItem.filter.items)
                        {
                            // The length test skips a filter named exactly `Pass_`, which would
                            // otherwise yield an empty target name.
                            if (passItem.name.StartsWith("Pass_", StringComparison.OrdinalIgnoreCase) && passItem.name.Length != "Pass_".Length)
                            {
                                string passName = galrarix.Library.Strings.MidZ(passItem.name, "Pass_".Length, 1000);
                                passValues = passValues + ">" + passName + ":" + passItem.op.ToString() + "=";
                                foreach (galrarix.Query.Command.FilterValue passValue in passItem.items)
                                {
                                    passValues = passValues + galrarix.Library.Strings.FormatObject(passValue.value) + ",";
                                }
                            }
                        }
                        if (passValues.Length > 0)
                        {
                            datasetText = datasetText + ":" + passValues;
                        }
                    }
                    else if (datasetText.StartsWith("{*Url.Include.File:", StringComparison.OrdinalIgnoreCase) && datasetText.Contains(">>"))
                    {
                        includeFile = galrarix.Library.Strings.MidZ(datasetText, datasetText.IndexOf(">>") + 2, 1000).Trim().Replace("}", "").Trim();
                    }
                }

                // Credentials come from their own filters and pass through
                // `ProtectedContentDecode`. They stay empty when a filter is missing, blank or
                // `<ALL>`, and they later fill any gaps in a shared authentication.
                if (queryItem.filter.FindCodePath("/UserNameDESenc", out filterItem) && HasValue(filterItem, 0))
                {
                    userName = galrarix.Library.Misc.ProtectedContentDecode(filterItem.items[0].value.ToString());
                }
                if (queryItem.filter.FindCodePath("/PasswordDESenc", out filterItem) && HasValue(filterItem, 0))
                {
                    password = galrarix.Library.Misc.ProtectedContentDecode(filterItem.items[0].value.ToString());
                }
                // A header row is assumed unless the `/Header` value fails `IsYes`. Without a
                // header, columns are named C1, C2, … and the first line is kept as data.
                if (queryItem.filter.FindCodePath("/Header", out filterItem) && HasValue(filterItem, 0))
                {
                    hasHeader = galrarix.Library.Data.IsYes(filterItem.items[0].value.ToString());
                }
                // Raw mode returns parsed rows directly. It skips both the cache lookup and the
                // cache store, so each call re-reads the source.
                if (queryItem.filter.FindCodePath("/RawMode", out filterItem) && HasValue(filterItem, 0))
                {
                    rawMode = galrarix.Library.Data.IsYes(filterItem.items[0].value.ToString());
                }
                if (queryItem.filter.FindCodePath("/FixedWidth", out filterItem) && HasValue(filterItem, 0))
                {
                    fixedWidth = galrarix.Library.Data.IsYes(filterItem.items[0].value.ToString());
                }
                if (queryItem.filter.FindCodePath("/CacheQueryMin", out filterItem) && HasValue(filterItem, 0))
                {
                    cacheMinutes = filterItem.items[0].value.ToString();
                }
                // The first value sets the lower bound and an optional second value sets the upper
                // bound. A parse failure keeps whatever was set so far. For example, from 3 with
                // no upper bound gives 3..999, and from 5 to 2 becomes 5..5 after the clamp below.
                // The range only applies when the lower bound is above 0.
                if (queryItem.filter.FindCodePath("/ForceNumber", out filterItem))
                {
                    try
                    {
                        if (HasValue(filterItem, 0))
                        {
                            forceNumberFrom = galrarix.Library.Data.ValInt(filterItem.items[0].value.ToString());
                        }
                        if (filterItem.items.Count > 1 && HasValue(filterItem, 1))
                        {
                            forceNumberTo = galrarix.Library.Data.ValInt(filterItem.items[1].value.ToString());
                        }
                    }
                    catch
                    {
                    }
                    if (forceNumberTo < forceNumberFrom)
                    {
                        forceNumberTo = forceNumberFrom;
                    }
                }
                // Only the words comma, tab and semicolon are mapped, ignoring case. Any other
                // text, such as `|`, is used as the delimiter exactly as written after trimming.
                if (queryItem.filter.FindCodePath("/Delimiter", out filterItem) && HasValue(filterItem, 0))
                {
                    delimiter = filterItem.items[0].value.ToString().Trim();
                    if (delimiter.Equals("comma", StringComparison.OrdinalIgnoreCase))
                    {
                        delimiter = ",";
                    }
                    else if (delimiter.Equals("tab", StringComparison.OrdinalIgnoreCase))
                    {
                        delimiter = "\t";
                    }
                    else if (delimiter.Equals("semicolon", StringComparison.OrdinalIgnoreCase))
                    {
                        delimiter = ";";
                    }
                }
                // Start and end markers cut the delimited content down to the part between them.
                // Unlike most values they are not trimmed, so leading or trailing spaces are part
                // of the marker.
                if (queryItem.filter.FindCodePath("/PosStart", out filterItem) && HasValue(filterItem, 0))
                {
                    posStart = filterItem.items[0].value.ToString();
                }
                if (queryItem.filter.FindCodePath("/PosEnd", out filterItem) && HasValue(filterItem, 0))
                {
                    posEnd = filterItem.items[0].value.ToString();
                }
                // Lines starting with this token are skipped by the delimited parser, provided the
                // parser accepts the token.
                if (queryItem.filter.FindCodePath("/CommentLine", out filterItem) && HasValue(filterItem, 0))
                {
                    commentToken = filterItem.items[0].value.ToString();
                }
                if (queryItem.filter.FindCodePath("/Encoding", out filterItem) && HasValue(filterItem, 0))
                {
                    encodingName = filterItem.items[0].value.ToString().Trim();
                }
                Encoding encoding = galrarix.Library.Strings.EncodingGet(encodingName);

                galrarix.Library.AuthenticationTypes authentication = null;
                // A token that names a stored authentication is replaced by the serialized setting
                // found under its system key, and a missing setting fails the call. The user name
                // and password filters fill any empty credentials. Every field is resolved through
                // `_FilterRefResolve`, and the token is then regenerated so that the cache key
                // reflects the resolved values.
                if (queryItem.filter.FindCodePath("/AuthToken", out filterItem) && HasValue(filterItem, 0))
                {
                    authToken = filterItem.items[0].value.ToString().Trim();
                    try
                    {
                        authentication = new galrarix.Library.AuthenticationTypes();
                        authentication = authentication.TokenParse(authToken);
                        if (authentication.IsNamed(authToken))
                        {
                            string settingText = _core.server.settings.Find(authentication.SystemKey(authToken), "").ToString();
                            if (settingText.Length == 0)
                            {
                                // A named token with no stored setting is reported as an invalid
                                // filter value, naming the token.
                                queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidFilterValue, "/AuthToken", queryMainDetails.LanguageTextGet("ItemNotFound") + ": " + authToken, "");
                                return false;
                            }
                            authentication = authentication.SerializeReadString(settingText);
                        }
                        if (authentication.userName.Length == 0 && userName.Length > 0)
                        {
                            authentication.userName = userName;
                        }
                        if (authentication.userPwd.Length == 0 && password.Length > 0)
                        {
                            authentication.userPwd = password;
                        }
                        authentication.userName = _FilterRefResolve(queryItem, authentication.userName);
                        authentication.userPwd = _FilterRefResolve(queryItem, authentication.userPwd);
                        authentication.clientID = _FilterRefResolve(queryItem, authentication.clientID);
                        authentication.tenantID = _FilterRefResolve(queryItem, authentication.tenantID);
                        authentication.scope = _FilterRefResolve(queryItem, authentication.scope);
                        authentication.secret = _FilterRefResolve(queryItem, authentication.secret);
                        authentication.other = _FilterRefResolve(queryItem, authentication.other);
                        authentication.redirectUri = _FilterRefResolve(queryItem, authentication.redirectUri);
                        authentication.authorityUri = _FilterRefResolve(queryItem, authentication.authorityUri);
                        // The re-serialized token is folded into the cache key below, so runs with
                        // different resolved credentials or scopes get separate cache entries.
                        authToken = authentication.TokenGet();
                    }
                    catch
                    {
                        // Any failure while building the authentication leaves it null. The access
                        // checks and authorization headers below are then skipped, and only the
                        // plain filter credentials are used.
                        authentication = null;
                    }
                }

                // `FindCodePath` only tests whether the filter is present. The loop then collects
                // every `/SetDataTypeIsNum` item, since the filter may appear more than once.
                // Names are lower-cased and split on `|` when one is present, otherwise on commas,
                // with spaces removed. For example, `Amount, Unit Price` becomes `amount`, tab,
                // `unitprice`.
                if (queryItem.filter.FindCodePath("/SetDataTypeIsNum", out filterItem))
                {
                    foreach (galrarix.Query.Command.FilterItem typeItem in queryItem.filter.items)
                    {
                        if (typeItem.codePath.Equals("/SetDataTypeIsNum"))
                        {
                            string names = galrarix.Library.Strings.FormatObject(typeItem.items[0].value).Trim().ToLower();
                            if (names.Length != 0 && !names.Equals("<all>"))
                            {
                                if (names.Contains("|"))
                                {
                                    names = names.Replace("|", "\t").Replace(" ", "");
                                }
                                else
                                {
                                    names = names.Replace(",", "\t").Replace(" ", "");
                                }
                                if (numericColumns.Length > 0)
                                {
                                    numericColumns += "\t";
                                }
                                numericColumns += names;
                            }
                        }
                    }
                }
                // Same collection as the numeric list above, but for columns that should be stored
                // as dates.
                if (queryItem.filter.FindCodePath("/SetDataTypeIsDate", out filterItem))
                {
                    foreach (galrarix.Query.Command.FilterItem typeItem in queryItem.filter.items)
                    {
                        if (typeItem.codePath.Equals("/SetDataTypeIsDate"))
                        {
                            string names = galrarix.Library.Strings.FormatObject(typeItem.items[0].value).Trim().ToLower();
                            if (names.Length != 0 && !names.Equals("<all>"))
                            {
                                if (names.Contains("|"))
                                {
                                    names = names.Replace("|", "\t").Replace(" ", "");
                                }
                                else
                                {
                                    names = names.Replace(",", "\t").Replace(" ", "");
                                }
                                if (dateColumns.Length > 0)
                                {
                                    dateColumns += "\t";
                                }
                                dateColumns += names;
                            }
                        }
                    }
                }
                // Each list is wrapped in tabs so that a lookup for tab + name + tab matches whole
                // names only. For example, the list tab, `amount`, tab, `unitprice`, tab contains
                // `amount` wrapped in tabs but not `amo` wrapped in tabs.
                bool hasTypeOverrides = numericColumns.Length > 0 || dateColumns.Length > 0;
                if (hasTypeOverrides)
                {
                    if (numericColumns.Length > 0)
                    {
                        numericColumns = "\t" + numericColumns + "\t";
                    }
                    if (dateColumns.Length > 0)
                    {
                        dateColumns = "\t" + dateColumns + "\t";
                    }
                }

                // The key covers the source identity (a SHA1 of the URL plus the dataset text) and
                // every option that changes the generated SQL. The whole string is then hashed
                // with MD5. Changing any parsing option therefore misses older entries instead of
                // reusing SQL built with other settings.
                cacheCode = "csv_" + galrarix.Library.Data.HashMD5(galrarix.Library.Data.HashSHA1(url + datasetText) + "_" + hasHeader.ToString() + "_" + cacheMinutes + "_" + forceNumberFrom.ToString() + "_" + forceNumberTo.ToString() + "_" + delimiter + "_" + posStart + "_" + posEnd + "_" + commentToken + "_" + fixedWidth.ToString() + "_" + authToken + "_" + numericColumns + "_" + dateColumns + "_" + encodingName);

                // These checks run before anything is read. The stored authentication must allow
                // this URL as its source, must not have expired, and, when it has assigned users,
                // must include the current user or group.
                if (authentication != null)
                {
                    if (!authentication.IsProtectSourceValid(url))
                    {
                        queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.AccessDenied, "", queryMainDetails.LanguageTextDefaultGet("AuthenticationFailed", "Authentication Failed") + "\r\n" + queryMainDetails.LanguageTextDefaultGet("SecurityRestrictContext", "Restrict Context") + "\r\n" + authentication.protectSource, GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                        return false;
                    }
                    if (authentication.HasExpired())
                    {
                        queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.AccessDenied, "", queryMainDetails.LanguageTextGet("AuthenticationFailed") + " / " + queryMainDetails.LanguageTextGet("IntervalExpired") + ": " + authentication.expiresOnUtc, GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                        return false;
                    }
                    if (authentication.protectAssignUsers.Length > 0)
                    {
                        try
                        {
                            // Administrators skip the assigned-users test. Any error while reading
                            // the session user is treated as an authentication failure rather than
                            // allowed through.
                            bool isAdmin = queryMainDetails.userSession.user.adminRights;
                            if (!isAdmin)
                            {
                                Guid userID = queryMainDetails.userSession.user.ID;
                                Guid groupID = queryMainDetails.userSession.user.groupID;
                                if (!authentication.IsAssignedUsersValid(userID, groupID, isAdmin))
                                {
                                    string message = "Authentication Name Failed: The current user or user group has not been included in the Assigned Users list.  Ask the creator of the Shared Authentication Name to give access by adding the current User Account to the Assigned Users list.\r\nCurrent User: " + queryMainDetails.userSession.user.code;
                                    queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.AccessDenied, "", queryMainDetails.LanguageTextGet("AuthenticationFailed") + "\r\n" + message, "");
                                    return false;
                                }
                            }
                        }
                        catch
                        {
                            queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.AccessDenied, "", queryMainDetails.LanguageTextDefaultGet("AuthenticationFailed", "Authentication Failed"), GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                            return false;
                        }
                    }
                }

                // Cache lookup is skipped in raw mode. A hit needs the same key, an entry not
                // marked `deadWood`, and an expiry not yet passed. The item is locked because the
                // cache is shared across requests and the store step below also locks items while
                // rewriting them.
                try
                {
                    foreach (galrarix.Schema.Cache.Item cacheItem in _core._webPageTableCache.items)
                    {
                        if (!rawMode && cacheItem.code.Equals(cacheCode) && !cacheItem.deadWood && cacheItem.expiresAt.CompareTo(DateTime.Now) >= 0)
                        {
                            lock (cacheItem)
                            {
                                cacheItem.code = cacheCode;
                                // The stored create and insert blocks are substituted exactly as
                                // the fresh path would substitute them, so the caller cannot tell
                                // a hit from a rebuild.
                                queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlCreateBlock]", cacheItem.buffer);
                                queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", cacheItem.buffer2);
                                if (queryItem.debug)
                                {
                                    if (queryMainDetails.dataResults.debug == null)
                                    {
                                        queryMainDetails.dataResults.debug = new galrarix.Query.Data.Debug();
                                    }
                                    queryMainDetails.dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command;
                                }
                                // `buffer3` holds tab-separated `Name_Caption` entries, split at
                                // the first underscore. For example, `T1_Customer Name` gives code
                                // path `/T1` and caption `Customer Name`. The caption is applied
                                // only to output items that have no caption of their own.
                                foreach (string description in cacheItem.buffer3.Split('\t'))
                                {
                                    if (description.Length != 0)
                                    {
                                        string caption = galrarix.Library.Strings.MidZ(description, description.IndexOf("_") + 1, description.Length);
                                        string codePath = "/" + galrarix.Library.Strings.MidZ(description, 0, description.IndexOf("_"));
                                        foreach (galrarix.Query.Command.OutputItem outputItem in queryItem.output.items)
                                        {
                                            if (outputItem.attributes.caption.Length <= 0 && outputItem.codePath.Equals(codePath))
                                            {
                                                outputItem.attributes.caption = caption;
                                            }
                                        }
                                    }
                                }
                                _SystemFieldDescriptionStateSet("DataSet", userSessionID, queryItem, queryMainDetails, cacheItem.buffer3);
                                queryItem.status.category = galrarix.Query.Status.Category.OK;
                                // Returns before any file is touched. `filePath` is still empty at
                                // this point, so the `finally` block has nothing to delete.
                                return true;
                            }
                        }
                    }
                }
                catch
                {
                }

                // A fresh file in the instance's temporary folder. It receives downloaded,
                // published or inline content unless a local path or an include file replaces it.
                filePath = galrarix.Library.Files.TempFolderGet(galrarix.App.instance.idNo, true, "SL_QueryProcess\\") + galrarix.Library.Files.TempFileNameGet();
                DataTable table = new DataTable();
                // The comma is the fallback separator. An explicit delimiter replaces it, and
                // inline text or the first parsed line may still switch it to a tab, space or
                // semicolon.
                string separator = ",";
                if (delimiter.Length > 0)
                {
                    separator = delimiter;
                }

                if (csvFileMode)
                {
                    // Only the `http:`, `https:` and `ftp:` prefixes are downloaded. Any other
                    // file-mode source goes to the local-path branch below and is opened directly.
                    if (url.StartsWith("http:") || url.StartsWith("https:") || url.StartsWith("ftp:"))
                    {
                        byte[] data;
                        byte[] buffer = new byte[4096];
                        WebRequest request = WebRequest.Create(url);
                        string requestUser = userName;
                        string requestDomain = "";
                        if (requestUser.Contains("\\") && !requestUser.StartsWith("\\"))
                        {
                            requestDomain = galrarix.Library.Strings.MidZ(requestUser, 0, requestUser.IndexOf("\\"));
                            requestUser = galrarix.Library.Strings.MidZ(requestUser, requestUser.IndexOf("\\") + 1, 1000);
                        }
                        if (requestUser.Equals("Windows"))
                        {
                            request.UseDefaultCredentials = true;
                            request.PreAuthenticate = true;
                            request.Credentials = CredentialCache.DefaultNetworkCredentials;
                        }
                        else
                        {
                            request.Credentials = new NetworkCredential(requestUser, password, requestDomain);
                        }
                        // The authorization depends on the shared authentication's type. Basic
                        // sends a Base64 header of `user:pwd`, or of the password alone when the
                        // user name is blank; for example, `u` and `p` encode `u:p`. Windows uses
                        // default credentials, or an explicit domain credential when a user name
                        // is set. AzureGraph sends a bearer token. Other types add nothing.
                        if (authentication != null && authentication.AuthTypeGet() != galrarix.Library.AuthenticationTypes.AuthType.None)
                        {
                            switch (authentication.AuthTypeGet())
                            {
                                case galrarix.Library.AuthenticationTypes.AuthType.Basic:
                                    string basicText = authentication.userName.Trim();
                                    if (basicText.Length == 0)
                                    {
                                        basicText = authentication.userPwd;
                                    }
                                    else
                                    {
                                        basicText = basicText + ":" + authentication.userPwd;
                                    }
                                    basicText = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(basicText));
                                    request.Headers.Add(HttpRequestHeader.Authorization, basicText);
                                    break;
                                case galrarix.Library.AuthenticationTypes.AuthType.Windows:
                                    request.UseDefaultCredentials = true;
                                    request.PreAuthenticate = true;
                                    request.Credentials = CredentialCache.DefaultNetworkCredentials;
                                    if (authentication.userName.Length > 0)
                                    {
                                        string windowsUser = authentication.userName;
                                        string windowsDomain = "";
                                        if (authentication.userName.Contains("\\"))
                                        {
                                            windowsDomain = galrarix.Library.Strings.MidZ(authentication.userName, 0, authentication.userName.IndexOf("\\"));
                                            windowsUser = galrarix.Library.Strings.MidZ(authentication.userName, authentication.userName.IndexOf("\\") + 1, 1000);
                                        }
                                        request.Credentials = new NetworkCredential(windowsUser, authentication.userPwd, windowsDomain);
                                    }
                                    break;
                                case galrarix.Library.AuthenticationTypes.AuthType.AzureGraph:
                                    string bearerText = "Bearer " + galrarix.Library.Security.AzureAdAccessTokenGet(authentication);
                                    request.Headers.Add(HttpRequestHeader.Authorization, bearerText);
                                    break;
                            }
                        }
                        // The whole response is read into memory in 4096-byte chunks until `Read`
                        // returns 0, then written to the temporary file. An empty response
                        // produces an empty file, which then fails or yields an empty table when
                        // parsed.
                        using (WebResponse response = request.GetResponse())
                        {
                            using (Stream responseStream = response.GetResponseStream())
                            {
                                using (MemoryStream memory = new MemoryStream())
                                {
                                    int read;
                                    do
                                    {
                                        read = responseStream.Read(buffer, 0, buffer.Length);
                                        memory.Write(buffer, 0, read);
                                    }
                                    while (read != 0);
                                    data = memory.ToArray();
                                }
                            }
                        }
                        File.WriteAllBytes(filePath, data);
                    }
                    else
                    {
                        deleteFile = false;
                        filePath = url;
                        string lowerPath = filePath.ToLower();
                        if (lowerPath.StartsWith("file://c:") || lowerPath.StartsWith("file://d:") || lowerPath.StartsWith("file://e:") || lowerPath.StartsWith("file://f:") || lowerPath.StartsWith("file://g:") || lowerPath.StartsWith("file://z:"))
                        {
                            filePath = filePath.Replace("file://", "");
                        }
                    }
                }
                else if (publisherCode.Length > 0)
                {
                    string publishMessage;
                    galrarix.Query.Publish.Item published;
                    // The publisher code is split into a group and a code for the lookup, and an
                    // unknown code fails the call. Each `Pass_` filter then overwrites the
                    // operator and values of the published query's filter with the same name,
                    // ignoring case, before that query runs.
                    if (!galrarix.Query.Library.Publish.Find(_core, galrarix.Query.Library.Publish.GetGroup(publisherCode), galrarix.Query.Library.Publish.GetCode(publisherCode), out published, out publishMessage))
                    {
                        queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidFilterValue, "", "Published code not found " + publisherCode, GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                        return false;
                    }
                    Process process = new Process(_core);
                    foreach (galrarix.Query.Command.FilterItem passItem in queryItem.filter.items)
                    {
                        if (passItem.name.StartsWith("Pass_", StringComparison.OrdinalIgnoreCase) && passItem.name.Length != "Pass_".Length)
                        {
                            string passName = galrarix.Library.Strings.MidZ(passItem.name, "Pass_".Length, 1000);
                            foreach (galrarix.Query.Command.FilterItem targetItem in published.queryItem.filter.items)
                            {
                                if (targetItem.name.Equals(passName, StringComparison.OrdinalIgnoreCase))
                                {
                                    targetItem.op = passItem.op;
                                    targetItem.items.Clear();
                                    foreach (galrarix.Query.Command.FilterValue passValue in passItem.items)
                                    {
                                        targetItem.items.Add(passValue);
                                    }
                                }
                            }
                        }
                    }
                    galrarix.Query.Data.Results publishedResults;
                    // The published query runs through a separate `Process`. Its own failure
                    // status becomes this item's status. On success its results are rendered as
                    // comma-separated text with CRLF line ends and double-quote quoting, which the
                    // delimited parser below reads back.
                    if (!process.Execute(userSessionID, published.queryItem, true, out publishedResults))
                    {
                        queryItem.status = published.queryItem.status;
                        return false;
                    }
                    string publishedText = galrarix.Query.Library.Render.ConvertDataSourceToText(publishedResults, ",", "\r\n", "\"", "", true, false, false, false, false, false, true, false, true);
                    // Any file left at the temporary path is removed before writing. Errors here
                    // are ignored, because the writer that follows either overwrites the file or
                    // throws.
                    try
                    {
                        if (File.Exists(filePath))
                        {
                            File.Delete(filePath);
                        }
                    }
                    catch
                    {
                    }
                    using (StreamWriter writer = new StreamWriter(filePath))
                    {
                        writer.Write(publishedText);
                    }
                }
                else if (includeFile.Length > 0)
                {
                    // An include file is used in place only if it exists. Otherwise nothing is
                    // written, so the later read of the temporary path fails and is reported as a
                    // parse failure.
                    if (File.Exists(includeFile))
                    {
                        try
                        {
                            if (File.Exists(filePath))
                            {
                                File.Delete(filePath);
                            }
                        }
                        catch
                        {
                        }
                        filePath = includeFile;
                    }
                }
                else
                {
                    try
                    {
                        if (File.Exists(filePath))
                        {
                            File.Delete(filePath);
                        }
                    }
                    catch
                    {
                    }
                    // Inline text is saved with the chosen encoding so that the same encoding
                    // reads it back. When the text has no comma at all, the separator switches to
                    // a tab if one is present, otherwise to a space if one is present.
                    using (StreamWriter writer = new StreamWriter(filePath, false, encoding))
                    {
                        if (!datasetText.Contains(","))
                        {
                            if (datasetText.Contains("\t"))
                            {
                                separator = "\t";
                            }
                            else if (datasetText.Contains(" "))
                            {
                                separator = " ";
                            }
                        }
                        writer.Write(datasetText);
                    }
                }

                try
                {
                    // The source path must fall inside either the server-side folder or the secure
                    // folder configured for the site, or the call is denied before any content is
                    // parsed.
                    if (!galrarix.Library.Files.FolderAccessAllowed(galrarix.App.instance.idNo, filePath, galrarix.App.allowServerSideFolder, true, false) && !galrarix.Library.Files.FolderAccessAllowed(galrarix.App.instance.idNo, filePath, galrarix.App.allowServerSideSecureFolder, true, false))
                    {
                        queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.AccessDenied, "", "Access denied to csv file because Site Setup settings limit access to\r\nServer Side: " + galrarix.App.allowServerSideFolder + "\r\nCSV file:" + filePath, "");
                        return false;
                    }
                    // Fixed-width mode takes its column layout from the first line. Runs of spaces
                    // between captions, or the separator when the header contains it, mark field
                    // boundaries. Each field's start and width are stored as `index` and `index2`,
                    // and later lines are sliced at those positions.
                    if (fixedWidth)
                    {
                        int lineNo = 0;
                        StreamReader reader = new StreamReader(filePath, encoding);
                        galrarix.Schema.GeneralList.List fields = new galrarix.Schema.GeneralList.List();
                        bool hasSeparator = false;
                        string caption = "";
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            lineNo++;
                            if (lineNo == 1)
                            {
                                bool inCaption = true;
                                bool inGap = false;
                                int width = 0;
                                int fieldNo = 0;
                                // When the header contains the separator, spaces stay part of a
                                // caption and only the separator ends a field. For example,
                                // `ID,Name` gives F1 starting at 0 with width 2 and F2 starting at
                                // 3 to the end, so the data line `12,Bob` splits into `12` and
                                // `Bob`.
                                hasSeparator = line.Contains(separator);
                                for (int pos = 0; pos <= line.Length; pos++)
                                {
                                    string character = galrarix.Library.Strings.MidZ(line, pos, 1);
                                    if (inCaption)
                                    {
                                        width++;
                                        if (character.Equals(" ") && !hasSeparator)
                                        {
                                            fieldNo++;
                                            inGap = true;
                                            inCaption = false;
                                        }
                                        else if (character.Equals(separator))
                                        {
                                            fieldNo++;
                                            inGap = false;
                                            width--;
                                            fields.Add(new galrarix.Schema.GeneralList.Item("F" + fieldNo.ToString(), caption.Trim(), pos - width, width));
                                            width = 0;
                                            inCaption = true;
                                            caption = "";
                                        }
                                        else
                                        {
                                            caption += character;
                                        }
                                    }
                                    else if (inGap)
                                    {
                                        // The first non-space after a gap closes the previous
                                        // field, which spans its caption and the trailing spaces.
                                        // For example, `ID   Name` records F1 from 0 with width 5.
                                        // Its start is 5 − (5 + 1) = −1, clamped to 0.
                                        if (!character.Equals(" "))
                                        {
                                            int start = pos - (width + 1);
                                            if (start < 0)
                                            {
                                                start = 0;
                                            }
                                            fields.Add(new galrarix.Schema.GeneralList.Item("F" + fieldNo.ToString(), caption.Trim(), start, width));
                                            width = 0;
                                            inCaption = true;
                                            inGap = false;
                                            caption = character;
                                        }
                                        else
                                        {
                                            width++;
                                        }
                                    }
                                }
                                // The last caption has no boundary after it, so its width is
                                // `short.MaxValue` and it takes the rest of each data line. In `ID
                                // Name` it starts at 9 − 4 = 5.
                                if (inCaption && caption.Length > 0)
                                {
                                    fieldNo++;
                                    fields.Add(new galrarix.Schema.GeneralList.Item("F" + fieldNo.ToString(), caption.Trim(), line.Length - caption.Length, short.MaxValue));
                                }
                                for (int fieldIndex = 0; fieldIndex < fields.items.Count; fieldIndex++)
                                {
                                    // Columns are created under their field code and then renamed
                                    // C1, C2, … in creation order. The header text is kept as the
                                    // caption, which the typing step later reads for `::` hints
                                    // and type overrides.
                                    DataColumn column = new DataColumn(fields.items[fieldIndex].code);
                                    table.Columns.Add(column);
                                    column.ColumnName = "C" + table.Columns.Count.ToString();
                                    column.Caption = column.ColumnName;
                                    if (fields.items[fieldIndex].description.Length > 0)
                                    {
                                        column.Caption = fields.items[fieldIndex].description.Trim();
                                    }
                                }
                            }
                            else
                            {
                                // A slice that throws leaves that value null rather than dropping
                                // the row, so every data line adds one row with one slot per
                                // field.
                                string[] values = new string[fields.items.Count];
                                for (int fieldIndex = 0; fieldIndex < fields.items.Count; fieldIndex++)
                                {
                                    try
                                    {
                                        values[fieldIndex] = galrarix.Library.Strings.MidZ(line, fields.items[fieldIndex].index, fields.items[fieldIndex].index2).Trim();
                                    }
                                    catch
                                    {
                                    }
                                }
                                table.Rows.Add(values);
                            }
                        }
                        reader.Close();
                    }
                    else
                    {
                        // Delimited mode reads the whole file as text first, so that the start and
                        // end markers can trim it before parsing.
                        string content = File.ReadAllText(filePath, encoding);
                        if (posStart.Length > 0)
                        {
                            // A start marker ending in a block like `[[2]]` has that block
                            // removed. The remaining marker is then searched for as many times as
                            // the block's value. Each pass skips a marker that already sits at the
                            // start, so the content ends up beginning at the nth occurrence. A
                            // search that finds nothing, or finds the marker only at index 0,
                            // stops early.
                            if (posStart.Contains("[[") && posStart.EndsWith("]]"))
                            {
                                string block;
                                string blockValue;
                                galrarix.Library.Strings.FindBlock("[[", "]]", ref posStart, out block, out blockValue);
                                posStart = posStart.Replace(block, "");
                                int repeat = galrarix.Library.Data.ValInt(blockValue);
                                for (int count = 1; count <= repeat; count++)
                                {
                                    int from = 0;
                                    if (content.StartsWith(posStart))
                                    {
                                        from = posStart.Length;
                                    }
                                    int found = content.IndexOf(posStart, from);
                                    if (found <= 0)
                                    {
                                        break;
                                    }
                                    content = galrarix.Library.Strings.MidZ(content, found, content.Length);
                                }
                            }
                            else
                            {
                                // Without a repeat count the content starts at the first
                                // occurrence of the marker, and the marker itself is kept. A
                                // marker found only at index 0 leaves the content unchanged.
                                int found = content.IndexOf(posStart);
                                if (found > 0)
                                {
                                    content = galrarix.Library.Strings.MidZ(content, found, content.Length);
                                }
                            }
                        }
                        // The content is cut just before the first end marker, so the marker
                        // itself is excluded. A marker at index 0 or absent leaves the content
                        // unchanged.
                        if (posEnd.Length > 0)
                        {
                            int found = content.IndexOf(posEnd);
                            if (found > 0)
                            {
                                content = galrarix.Library.Strings.MidZ(content, 0, found);
                            }
                        }
                        // The trimmed text is re-encoded into a byte buffer. The parser reads it
                        // through a memory stream, and the buffer is kept so that a second pass
                        // with a re-detected separator can re-parse the same bytes.
                        byte[] contentBytes = encoding.GetBytes(content);
                        bool redetect = false;
                        using (TextFieldParser parser = new TextFieldParser(new MemoryStream(contentBytes), encoding))
                        {
                            parser.TextFieldType = FieldType.Delimited;
                            parser.SetDelimiters(new string[] { separator });
                            // If the parser rejects the comment token, the exception is ignored
                            // and no lines are treated as comments.
                            if (commentToken.Length > 0)
                            {
                                try
                                {
                                    parser.CommentTokens = new string[] { commentToken };
                                }
                                catch
                                {
                                }
                            }
                            // Whitespace is kept, so padded values reach the SQL with their
                            // spaces. Only numeric, period and date columns treat an all-space
                            // value as null.
                            parser.TrimWhiteSpace = false;
                            bool firstLine = true;
                            string errors = "";
                            int errorCount = 0;
                            int lineNo = 0;
                            while (!parser.EndOfData)
                            {
                                try
                                {
                                    lineNo++;
                                    string[] fields = parser.ReadFields();
                                    if (firstLine)
                                    {
                                        // Re-detection applies only when no delimiter was given
                                        // and the first line parsed into one field. A tab anywhere
                                        // switches to tab. Otherwise two or more semicolons switch
                                        // to semicolon; for example, `a;b;c` switches but `a;b`
                                        // stays a single column. The loop breaks before any column
                                        // is added, so the second pass starts with an empty table.
                                        if (fields.Length == 1 && delimiter.Length == 0)
                                        {
                                            string firstField = galrarix.Library.Strings.FormatObject(fields[0]);
                                            if (firstField.Length - firstField.Replace("\t", "").Length >= 1)
                                            {
                                                redetect = true;
                                                separator = "\t";
                                                break;
                                            }
                                            if (firstField.Length - firstField.Replace(";", "").Length >= 2)
                                            {
                                                redetect = true;
                                                separator = ";";
                                                break;
                                            }
                                        }
                                        // Duplicate header names get numeric suffixes, compared
                                        // without regard to case, using bracketed keys. For
                                        // example, headers `Qty`, `qty` and `Qty` become `Qty`,
                                        // `qty 2` and `Qty 3`. Suffixes run from 2 to 99.
                                        string usedNames = "";
                                        foreach (string field in fields)
                                        {
                                            string columnName = field;
                                            string key = "[" + columnName.ToLower() + "]";
                                            if (usedNames.Contains(key))
                                            {
                                                for (int suffix = 2; suffix < 100; suffix++)
                                                {
                                                    key = "[" + columnName.ToLower() + " " + suffix.ToString() + "]";
                                                    if (!usedNames.Contains(key))
                                                    {
                                                        columnName = columnName + " " + suffix.ToString();
                                                        break;
                                                    }
                                                }
                                            }
                                            usedNames += key;
                                            DataColumn column = new DataColumn(columnName);
                                            table.Columns.Add(column);
                                            // Without a header, each column is renamed C1, C2, …
                                            // and `firstLine` is cleared, so the same line is also
                                            // added below as the first data row.
                                            if (!hasHeader)
                                            {
                                                column.ColumnName = "C" + table.Columns.Count.ToString();
                                                column.Caption = column.ColumnName;
                                                firstLine = false;
                                            }
                                        }
                                    }
                                    // With a header, the first line only names columns and its
                                    // values are not inserted. A data line with more fields than
                                    // columns makes `Rows.Add` throw, and that line is counted as
                                    // an error.
                                    if (!firstLine)
                                    {
                                        table.Rows.Add(fields);
                                    }
                                    else
                                    {
                                        firstLine = false;
                                    }
                                }
                                catch (Exception lineError)
                                {
                                    // Errors are collected per line with their line numbers.
                                    // Parsing stops on the 11th error, and any error at all fails
                                    // the whole dataset through the exception thrown after the
                                    // loop.
                                    errorCount++;
                                    errors = errors + "Line:" + lineNo.ToString() + " - " + lineError.Message + "\r\n";
                                    if (errorCount > 10)
                                    {
                                        break;
                                    }
                                }
                            }
                            if (errorCount > 0)
                            {
                                throw new Exception(errors);
                            }
                        }
                        // The second pass repeats the header and row logic with the re-detected
                        // separator. Its errors are not collected per line, so the first exception
                        // goes straight to the parse-failure handler.
                        if (redetect)
                        {
                            using (TextFieldParser parser = new TextFieldParser(new MemoryStream(contentBytes), encoding))
                            {
                                parser.TextFieldType = FieldType.Delimited;
                                parser.SetDelimiters(new string[] { separator });
                                if (commentToken.Length > 0)
                                {
                                    try
                                    {
                                        parser.CommentTokens = new string[] { commentToken };
                                    }
                                    catch
                                    {
                                    }
                                }
                                parser.TrimWhiteSpace = false;
                                bool firstLine = true;
                                while (!parser.EndOfData)
                                {
                                    string[] fields = parser.ReadFields();
                                    if (firstLine)
                                    {
                                        string usedNames = "";
                                        foreach (string field in fields)
                                        {
                                            string columnName = field;
                                            string key = "[" + columnName.ToLower() + "]";
                                            if (usedNames.Contains(key))
                                            {
                                                for (int suffix = 2; suffix < 100; suffix++)
                                                {
                                                    key = "[" + columnName.ToLower() + " " + suffix.ToString() + "]";
                                                    if (!usedNames.Contains(key))
                                                    {
                                                        columnName = columnName + " " + suffix.ToString();
                                                        break;
                                                    }
                                                }
                                            }
                                            usedNames += key;
                                            DataColumn column = new DataColumn(columnName);
                                            table.Columns.Add(column);
                                            if (!hasHeader)
                                            {
                                                column.ColumnName = "C" + table.Columns.Count.ToString();
                                                column.Caption = column.ColumnName;
                                                firstLine = false;
                                            }
                                        }
                                    }
                                    if (!firstLine)
                                    {
                                        table.Rows.Add(fields);
                                    }
                                    else
                                    {
                                        firstLine = false;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception parseFailure)
                {
                    // A parse failure is counted in the stats, any stale field descriptions are
                    // cleared, and the message is reported together with the dataset text. The
                    // temporary file is removed here only when this method created it.
                    _core.stats.QueryStatsSet(true, 0, 0, 1);
                    _SystemFieldDescriptionStateSet("DataSet", userSessionID, queryItem, queryMainDetails, "");
                    string message = "Failed to parse the csv file format\r\n" + parseFailure.Message;
                    queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", message + "\r\n" + datasetText, GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                    try
                    {
                        if (deleteFile && includeFile.Length == 0 && File.Exists(filePath))
                        {
                            File.Delete(filePath);
                        }
                    }
                    catch
                    {
                    }
                    return false;
                }

                string columnDefinitions = "";
                int textCount = 0;
                int dateCount = 0;
                int numberCount = 0;
                int columnIndex;
                int columnNo = 0;
                List<string> columnTypes = new List<string>();
                int typedColumnNo = 0;
                // Each column gets a type and a storage name. A `::` hint in the caption wins over
                // the numeric list, the numeric list over the date list, and the date list over
                // the `/ForceNumber` range. Since parsed columns are all text, a column with none
                // of these stays `String`.
                foreach (DataColumn column in table.Columns)
                {
                    columnNo++;
                    if (columnNo >= firstColumn)
                    {
                        // Line breaks and tabs become spaces, and two doubled-space replacements
                        // collapse runs of up to four spaces into one. The caption is then used
                        // both as the display text and as the key for the type overrides.
                        string caption = column.Caption.Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ").Replace("\t", " ").Trim().Replace("  ", " ").Replace("  ", " ");
                        typedColumnNo++;
                        string dataType = column.DataType.ToString();
                        // Hints are matched in lower case with spaces removed, and the hint is
                        // then cut off the caption. For example, `Sales :: Currency` contains
                        // `::cur`, so it becomes `Double` with the caption `Sales`. An
                        // unrecognised hint is still removed, but the type stays `String`.
                        if (caption.Contains("::"))
                        {
                            string typeHint = caption.ToLower().Replace(" ", "");
                            if (typeHint.EndsWith("::string") || typeHint.EndsWith("::text") || typeHint.EndsWith("::char") || typeHint.EndsWith("::guid"))
                            {
                                dataType = "String";
                            }
                            else if (typeHint.Contains("::num") || typeHint.Contains("::dec") || typeHint.Contains("::cur") || typeHint.Contains("::int") || typeHint.Contains("::bool") || typeHint.Contains("::perc"))
                            {
                                dataType = "Double";
                            }
                            else if (typeHint.EndsWith("::date") || typeHint.EndsWith("::datetime"))
                            {
                                dataType = "DateTime";
                            }
                            else if (typeHint.EndsWith("::period") || typeHint.Contains("::prd"))
                            {
                                dataType = "Period";
                            }
                            else if (typeHint.EndsWith("::url"))
                            {
                                dataType = "Url";
                            }
                            else if (typeHint.EndsWith("::icon"))
                            {
                                dataType = "Icon";
                            }
                            else if (typeHint.EndsWith("::html"))
                            {
                                dataType = "Html";
                            }
                            caption = galrarix.Library.Strings.MidZ(caption, 0, caption.LastIndexOf("::")).TrimEnd();
                        }
                        else if (hasTypeOverrides && numericColumns.Contains("\t" + caption.Replace(" ", "").ToLower() + "\t"))
                        {
                            dataType = "Double";
                        }
                        else if (hasTypeOverrides && dateColumns.Contains("\t" + caption.Replace(" ", "").ToLower() + "\t"))
                        {
                            dataType = "DateTime";
                        }
                        else if (forceNumberFrom > 0 && forceNumberFrom <= typedColumnNo && forceNumberTo >= typedColumnNo)
                        {
                            dataType = "Double";
                        }
                        column.Caption = caption;
                        columnTypes.Add(dataType);
                        string sqlComment = column.Caption.Replace("//", "_").Replace("/*", "_").Replace("*/", "_");

                        // Storage names combine a type prefix with a shared counter. For example,
                        // String, Url, Double and Period columns become T1, U2, N1 and P2.
                        // Renaming the `DataColumn` to this name lets the width-narrowing step
                        // find text columns by their prefix.
                        if (dataType.EndsWith("String"))
                        {
                            textCount++;
                            if (textCount <= maxColumnsPerType)
                            {
                                string name = "T" + textCount.ToString();
                                if (isPostgreSql)
                                {
                                    columnDefinitions = columnDefinitions + ",\"" + name + "\" TEXT /*" + sqlComment + "*/\r\n";
                                }
                                else
                                {
                                    columnDefinitions = columnDefinitions + ",[" + name + "] nvarchar(max) /*" + sqlComment + "*/\r\n";
                                }
                                // Each entry takes the form `Name_Caption` followed by a tab.
                                // These descriptions go to the cache, to the raw-mode column list
                                // and to `_SystemFieldDescriptionStateSet`.
                                fieldDescriptions = fieldDescriptions + name + "_" + caption + "\t";
                                column.ColumnName = name;
                            }
                        }
                        else if (dataType.EndsWith("Url"))
                        {
                            textCount++;
                            if (textCount <= maxColumnsPerType)
                            {
                                string name = "U" + textCount.ToString();
                                if (isPostgreSql)
                                {
                                    columnDefinitions = columnDefinitions + ",\"" + name + "\" TEXT /*" + sqlComment + "*/\r\n";
                                }
                                else
                                {
                                    columnDefinitions = columnDefinitions + ",[" + name + "] nvarchar(max) /*" + sqlComment + "*/\r\n";
                                }
                                fieldDescriptions = fieldDescriptions + name + "_" + caption + "\t";
                                column.ColumnName = name;
                            }
                        }
                        else if (dataType.EndsWith("Html"))
                        {
                            textCount++;
                            if (textCount <= maxColumnsPerType)
                            {
                                string name = "H" + textCount.ToString();
                                if (isPostgreSql)
                                {
                                    columnDefinitions = columnDefinitions + ",\"" + name + "\" TEXT /*" + sqlComment + "*/\r\n";
                                }
                                else
                                {
                                    columnDefinitions = columnDefinitions + ",[" + name + "] nvarchar(max) /*" + sqlComment + "*/\r\n";
                                }
                                fieldDescriptions = fieldDescriptions + name + "_" + caption + "\t";
                                column.ColumnName = name;
                            }
                        }
                        else if (dataType.EndsWith("Icon"))
                        {
                            textCount++;
                            if (textCount <= maxColumnsPerType)
                            {
                                string name = "C" + textCount.ToString();
                                if (isPostgreSql)
                                {
                                    columnDefinitions = columnDefinitions + ",\"" + name + "\" TEXT /*" + sqlComment + "*/\r\n";
                                }
                                else
                                {
                                    columnDefinitions = columnDefinitions + ",[" + name + "] nvarchar(max) /*" + sqlComment + "*/\r\n";
                                }
                                fieldDescriptions = fieldDescriptions + name + "_" + caption + "\t";
                                column.ColumnName = name;
                            }
                        }
                        else if (dataType.Contains("Date"))
                        {
                            dateCount++;
                            if (dateCount <= maxColumnsPerType)
                            {
                                string name = "D" + dateCount.ToString();
                                if (isPostgreSql)
                                {
                                    columnDefinitions = columnDefinitions + ",\"" + name + "\" timestamp /*" + sqlComment + "*/\r\n";
                                }
                                else
                                {
                                    columnDefinitions = columnDefinitions + ",[" + name + "] datetime /*" + sqlComment + "*/\r\n";
                                }
                                fieldDescriptions = fieldDescriptions + name + "_" + caption + "\t";
                                column.ColumnName = name;
                            }
                        }
                        else if (dataType.Contains("Double") || dataType.Contains("Int") || dataType.Contains("Dec"))
                        {
                            numberCount++;
                            if (numberCount <= maxColumnsPerType)
                            {
                                string name = "N" + numberCount.ToString();
                                if (isPostgreSql)
                                {
                                    columnDefinitions = columnDefinitions + ",\"" + name + "\" double precision /*" + sqlComment + "*/\r\n";
                                }
                                else
                                {
                                    columnDefinitions = columnDefinitions + ",[" + name + "] float /*" + sqlComment + "*/\r\n";
                                }
                                fieldDescriptions = fieldDescriptions + name + "_" + caption + "\t";
                                column.ColumnName = name;
                            }
                        }
                        else if (dataType.Contains("Period"))
                        {
                            numberCount++;
                            if (numberCount <= maxColumnsPerType)
                            {
                                string name = "P" + numberCount.ToString();
                                if (isPostgreSql)
                                {
                                    columnDefinitions = columnDefinitions + ",\"" + name + "\" integer /*" + sqlComment + "*/\r\n";
                                }
                                else
                                {
                                    columnDefinitions = columnDefinitions + ",[" + name + "] int /*" + sqlComment + "*/\r\n";
                                }
                                fieldDescriptions = fieldDescriptions + name + "_" + caption + "\t";
                                column.ColumnName = name;
                            }
                        }
                        else
                        {
                            textCount++;
                            if (textCount <= maxColumnsPerType)
                            {
                                string name = "T" + textCount.ToString();
                                if (isPostgreSql)
                                {
                                    columnDefinitions = columnDefinitions + ",\"" + name + "\" TEXT /*" + sqlComment + "*/\r\n";
                                }
                                else
                                {
                                    columnDefinitions = columnDefinitions + ",[" + name + "] nvarchar(max) /*" + name + "*/\r\n";
                                }
                                fieldDescriptions = fieldDescriptions + name + "_" + caption + "\t";
                                column.ColumnName = name;
                            }
                        }
                    }
                }

                try
                {
                    // With more than 200 rows, each text-like column is narrowed from max to the
                    // smallest bucket that fits its longest value. For example, a longest value of
                    // 37 gives `nvarchar(40)` or `varchar(40)`, an empty column gives width 1, and
                    // values of 4000 or more keep max. Any error keeps the unnarrowed definitions.
                    if (table.Rows.Count > 200)
                    {
                        for (int sizeIndex = 0; sizeIndex < table.Columns.Count; sizeIndex++)
                        {
                            string columnName = table.Columns[sizeIndex].ColumnName;
                            if (columnName.StartsWith("T") || columnName.StartsWith("U") || columnName.StartsWith("H") || columnName.StartsWith("C"))
                            {
                                int maxLength = 0;
                                foreach (DataRow row in table.Rows)
                                {
                                    object cellValue = row.ItemArray[sizeIndex];
                                    if (cellValue != null && !(cellValue is DBNull) && cellValue.ToString().Length > maxLength)
                                    {
                                        maxLength = cellValue.ToString().Length;
                                    }
                                }
                                if (maxLength < 1)
                                {
                                    maxLength = 1;
                                }
                                else if (maxLength < 5)
                                {
                                    maxLength = 5;
                                }
                                else if (maxLength < 10)
                                {
                                    maxLength = 10;
                                }
                                else if (maxLength < 20)
                                {
                                    maxLength = 20;
                                }
                                else if (maxLength < 30)
                                {
                                    maxLength = 30;
                                }
                                else if (maxLength < 40)
                                {
                                    maxLength = 40;
                                }
                                else if (maxLength < 50)
                                {
                                    maxLength = 50;
                                }
                                else if (maxLength < 75)
                                {
                                    maxLength = 75;
                                }
                                else if (maxLength < 100)
                                {
                                    maxLength = 100;
                                }
                                else if (maxLength < 150)
                                {
                                    maxLength = 150;
                                }
                                else if (maxLength < 200)
                                {
                                    maxLength = 200;
                                }
                                else if (maxLength < 300)
                                {
                                    maxLength = 300;
                                }
                                else if (maxLength < 500)
                                {
                                    maxLength = 500;
                                }
                                else if (maxLength < 1000)
                                {
                                    maxLength = 1000;
                                }
                                else if (maxLength < 1500)
                                {
                                    maxLength = 1500;
                                }
                                else if (maxLength < 2000)
                                {
                                    maxLength = 2000;
                                }
                                else if (maxLength < 3000)
                                {
                                    maxLength = 3000;
                                }
                                else if (maxLength < 4000)
                                {
                                    maxLength = 4000;
                                }
                                else
                                {
                                    maxLength = -1;
                                }
                                if (maxLength > 0)
                                {
                                    if (isPostgreSql)
                                    {
                                        // The search text includes the closing quote or bracket,
                                        // so narrowing T1 cannot also change the definition of
                                        // T10.
                                        columnDefinitions = columnDefinitions.Replace("\"" + columnName + "\" TEXT", "\"" + columnName + "\" varchar(" + maxLength.ToString() + ")");
                                    }
                                    else
                                    {
                                        columnDefinitions = columnDefinitions.Replace("[" + columnName + "] nvarchar(max)", "[" + columnName + "] nvarchar(" + maxLength.ToString() + ")");
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                }

                // PostgreSQL gets a temporary table that is dropped on commit, and SQL Server gets
                // a table variable. Both start with a `LineNo` integer column, because every
                // column definition begins with a comma.
                if (isPostgreSql)
                {
                    createBlock = "CREATE TEMPORARY TABLE Twt (\r\n \"LineNo\" integer\r\n " + columnDefinitions + ")  ON COMMIT DROP;\r\n";
                }
                else
                {
                    createBlock = "DECLARE @Twt TABLE (\r\n [LineNo] integer\r\n " + columnDefinitions + ")\r\n";
                }
                if (queryMainDetails.sqlStatement == null)
                {
                    queryMainDetails.sqlStatement = new galrarix.Query.Sql.Statement();
                }
                // A command without the placeholder is left unchanged. The insert block is
                // substituted the same way once it has been built.
                queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlCreateBlock]", createBlock);

                // The builder is pre-sized at about 200 characters per row, clamped to between
                // 30,000 and 1,000,000. For example, 1000 rows gives 200,000 and 50 rows gives
                // 30,000.
                int capacity = table.Rows.Count * 200;
                if (capacity < 30000)
                {
                    capacity = 30000;
                }
                else if (capacity > 1000000)
                {
                    capacity = 1000000;
                }
                insertBlock = new StringBuilder(capacity);
                StringBuilder rowSql = new StringBuilder(2000);
                int rowNo = 0;
                int sourceRowNo = 0;
                bool rowEmpty = true;
                bool isNull = false;
                bool rawRows = rawMode;
                bool startBatch = true;
                galrarix.Query.Data.RowItem rawRow = null;
                // SQL Server string literals get the N prefix so that Unicode text survives.
                // PostgreSQL literals need no prefix.
                string stringPrefix = "N";
                if (isPostgreSql)
                {
                    stringPrefix = "";
                }
                int batchCount = 0;
                string text = "";
                foreach (DataRow row in table.Rows)
                {
                    sourceRowNo++;
                    if (sourceRowNo < firstRow)
                    {
                        continue;
                    }
                    // `rowNo` becomes the `LineNo` value. Rows skipped as empty still use up a
                    // number, so `LineNo` can have gaps.
                    rowNo++;
                    batchCount++;
                    if (maxRows > 0 && rowNo > maxRows)
                    {
                        break;
                    }
                    if (!rawRows)
                    {
                        rowSql = new StringBuilder(2000);
                        // A new INSERT statement starts on the first row and after every 100 rows,
                        // and the rows in between are appended as further value tuples. For
                        // example, row 101 sees a count of 101, starts a new statement and resets
                        // the count to 1. This keeps every VALUES list well below SQL Server's
                        // limit of 1000 row constructors.
                        if (startBatch || batchCount > 100)
                        {
                            startBatch = false;
                            batchCount = 1;
                            if (isPostgreSql)
                            {
                                rowSql.Append(";insert into Twt values\r\n (");
                            }
                            else
                            {
                                rowSql.Append("insert into @Twt values(\r\n");
                            }
                        }
                        else
                        {
                            rowSql.Append(",(");
                        }
                        rowSql.Append(rowNo.ToString());
                    }
                    // The per-type counters restart for every row. They must follow exactly the
                    // same path as during typing so that values stop at the same column cap as the
                    // definitions.
                    textCount = 0;
                    dateCount = 0;
                    numberCount = 0;
                    columnIndex = -1;
                    columnNo = 0;
                    rowEmpty = true;
                    isNull = false;
                    if (rawRows)
                    {
                        rawRow = new galrarix.Query.Data.RowItem();
                    }
                    foreach (DataColumn column in table.Columns)
                    {
                        columnNo++;
                        columnIndex++;
                        if (columnNo < firstColumn)
                        {
                            continue;
                        }
                        object value = row.ItemArray[columnIndex];
                        // Besides a real null, the literal texts `null` and `<null>`
                        // (case-sensitive) are stored as SQL NULL.
                        isNull = value == null || value is DBNull || value.ToString().Equals("null") || value.ToString().Equals("<null>");
                        string columnType = columnTypes[columnIndex];
                        if (columnType.Contains("String") || columnType.Contains("Url") || columnType.Contains("Icon") || columnType.Contains("Html"))
                        {
                            textCount++;
                            if (textCount <= maxColumnsPerType)
                            {
                                if (isNull)
                                {
                                    if (rawRows)
                                    {
                                        rawRow.cell.Add(new galrarix.Query.Data.CellItem((object)null));
                                    }
                                    else
                                    {
                                        rowSql.Append(",null");
                                    }
                                }
                                else
                                {
                                    rowEmpty = false;
                                    if (rawRows)
                                    {
                                        rawRow.cell.Add(new galrarix.Query.Data.CellItem((object)galrarix.Library.Strings.FormatObject(value)));
                                    }
                                    else
                                    {
                                        text = galrarix.Library.Strings.FormatObject(value);
                                        // An empty string is written as `''` rather than NULL, so
                                        // that column still counts as filled for the empty-row
                                        // test below.
                                        if (text.Length == 0)
                                        {
                                            rowSql.Append(",''");
                                        }
                                        else
                                        {
                                            rowSql.Append("," + stringPrefix + galrarix.Library.Data.QuoteProtect(text, "'"));
                                        }
                                    }
                                }
                            }
                        }
                        else if (columnType.Contains("Double") || columnType.Contains("Int") || columnType.Contains("Dec"))
                        {
                            numberCount++;
                            if (numberCount <= maxColumnsPerType)
                            {
                                // In numeric, period and date columns a blank or all-space value
                                // becomes NULL rather than being passed to the converter.
                                if (!isNull && (value == null || value.ToString().TrimStart().Length == 0))
                                {
                                    isNull = true;
                                }
                                if (isNull)
                                {
                                    if (rawRows)
                                    {
                                        rawRow.cell.Add(new galrarix.Query.Data.CellItem((object)null));
                                    }
                                    else
                                    {
                                        rowSql.Append(",null");
                                    }
                                }
                                else
                                {
                                    rowEmpty = false;
                                    if (rawRows)
                                    {
                                        rawRow.cell.Add(new galrarix.Query.Data.CellItem((object)galrarix.Library.Data.ValDecimal(value)));
                                    }
                                    else
                                    {
                                        rowSql.Append("," + galrarix.Library.Strings.FormatObject(galrarix.Library.Data.ValDecimal(value)));
                                    }
                                }
                            }
                        }
                        else if (columnType.Contains("Period"))
                        {
                            numberCount++;
                            if (numberCount <= maxColumnsPerType)
                            {
                                if (!isNull && (value == null || value.ToString().TrimStart().Length == 0))
                                {
                                    isNull = true;
                                }
                                if (isNull)
                                {
                                    if (rawRows)
                                    {
                                        rawRow.cell.Add(new galrarix.Query.Data.CellItem((object)null));
                                    }
                                    else
                                    {
                                        rowSql.Append(",null");
                                    }
                                }
                                else
                                {
                                    rowEmpty = false;
                                    if (rawRows)
                                    {
                                        rawRow.cell.Add(new galrarix.Query.Data.CellItem((object)galrarix.Library.Data.ValPeriod(value.ToString())));
                                    }
                                    else
                                    {
                                        rowSql.Append("," + galrarix.Library.Strings.FormatObject(galrarix.Library.Data.ValPeriod(value.ToString())));
                                    }
                                }
                            }
                        }
                        else if (columnType.Contains("Date"))
                        {
                            dateCount++;
                            if (dateCount <= maxColumnsPerType)
                            {
                                if (!isNull && (value == null || value.ToString().TrimStart().Length == 0))
                                {
                                    isNull = true;
                                }
                                if (isNull)
                                {
                                    if (rawRows)
                                    {
                                        rawRow.cell.Add(new galrarix.Query.Data.CellItem((object)null));
                                    }
                                    else
                                    {
                                        rowSql.Append(",null");
                                    }
                                }
                                else
                                {
                                    rowEmpty = false;
                                    // Midnight values are written as a date alone. Years before
                                    // 1753, the lowest year SQL Server's `datetime` accepts, are
                                    // moved to 1900 with the month, day and time kept. For
                                    // example, year 1 on 15 March becomes `1900-03-15`. Raw mode
                                    // keeps the parsed date unchanged.
                                    DateTime date = galrarix.Library.Data.ValDateTime(value, true);
                                    bool midnight = date.Hour == 0 && date.Minute == 0 && date.Second == 0;
                                    if (rawRows)
                                    {
                                        rawRow.cell.Add(new galrarix.Query.Data.CellItem((object)date));
                                    }
                                    else if (date.Year < 1753)
                                    {
                                        if (midnight)
                                        {
                                            rowSql.Append(",'" + string.Format("{0:1900-MM-dd}", date) + "'");
                                        }
                                        else
                                        {
                                            rowSql.Append(",'" + string.Format("{0:1900-MM-dd HH:mm:ss}", date) + "'");
                                        }
                                    }
                                    else if (midnight)
                                    {
                                        rowSql.Append(",'" + string.Format("{0:yyyy-MM-dd}", date) + "'");
                                    }
                                    else
                                    {
                                        rowSql.Append(",'" + string.Format("{0:yyyy-MM-dd HH:mm:ss}", date) + "'");
                                    }
                                }
                            }
                        }
                        else
                        {
                            textCount++;
                            if (textCount <= maxColumnsPerType)
                            {
                                if (isNull)
                                {
                                    if (rawRows)
                                    {
                                        rawRow.cell.Add(new galrarix.Query.Data.CellItem((object)null));
                                    }
                                    else
                                    {
                                        rowSql.Append(",null");
                                    }
                                }
                                else
                                {
                                    rowEmpty = false;
                                    if (rawRows)
                                    {
                                        rawRow.cell.Add(new galrarix.Query.Data.CellItem((object)galrarix.Library.Strings.FormatObject(value)));
                                    }
                                    else
                                    {
                                        rowSql.Append("," + stringPrefix + galrarix.Library.Data.QuoteProtect(galrarix.Library.Strings.FormatObject(value), "'"));
                                    }
                                }
                            }
                        }
                    }
                    // A row whose values are all null is dropped. If it was the row meant to open
                    // a batch, `startBatch` is set so the next kept row writes the INSERT header.
                    // Otherwise its leading comma is simply discarded with it.
                    if (rawRows)
                    {
                        rawResults.row.Add(rawRow);
                    }
                    else if (!rowEmpty)
                    {
                        rowSql.Append(")\r\n");
                        insertBlock.Append(rowSql);
                    }
                    else if (batchCount == 1)
                    {
                        startBatch = true;
                    }
                }
                // PostgreSQL statements begin with a semicolon and need a final one to close the
                // last INSERT. With no rows at all the block is just a semicolon and a line break.
                if (isPostgreSql)
                {
                    insertBlock.Append(";\r\n");
                }
                queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", insertBlock.ToString());
                if (queryItem.debug)
                {
                    if (queryMainDetails.dataResults.debug == null)
                    {
                        queryMainDetails.dataResults.debug = new galrarix.Query.Data.Debug();
                    }
                    queryMainDetails.dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command;
                }

                // The cache lifetime defaults to 600 seconds. A positive minute value is
                // multiplied by 60; for example, 2.5 gives 150 seconds. Zero or non-numeric text
                // keeps 600, and 0.01 gives 0.6 seconds, which is below 1, so that result is not
                // cached.
                bool cacheUpdated = false;
                double cacheSeconds = 600d;
                if (cacheMinutes.Length > 0 && galrarix.Library.Data.ValDouble(cacheMinutes) > 0d)
                {
                    cacheSeconds = galrarix.Library.Data.ValDouble(cacheMinutes) * 60d;
                }
                _core._webPageTableCache.CleanExpired(false);
                // In raw mode the result columns are rebuilt from the field descriptions, with
                // each prefix mapped to a data type. The trailing empty entry has no underscore
                // and is skipped. The raw results then replace `dataResults`, and nothing is
                // cached.
                if (rawRows)
                {
                    foreach (string description in fieldDescriptions.Split('\t'))
                    {
                        int separatorIndex = description.IndexOf("_");
                        if (separatorIndex < 0)
                        {
                            continue;
                        }
                        string codePath = "/" + galrarix.Library.Strings.MidZ(description, 0, separatorIndex);
                        string caption = galrarix.Library.Strings.MidZ(description, separatorIndex + 1, 1000);
                        if (description.StartsWith("T"))
                        {
                            rawResults.column.Add(new galrarix.Query.Data.ColumnItem("", caption, galrarix.Schema.Field.CalDataType.String, galrarix.Schema.Field.CalDataTypeBase.String, codePath));
                        }
                        else if (description.StartsWith("U"))
                        {
                            rawResults.column.Add(new galrarix.Query.Data.ColumnItem("", caption, galrarix.Schema.Field.CalDataType.URL, galrarix.Schema.Field.CalDataTypeBase.String, codePath));
                        }
                        else if (description.StartsWith("C"))
                        {
                            rawResults.column.Add(new galrarix.Query.Data.ColumnItem("", caption, galrarix.Schema.Field.CalDataType.Icon, galrarix.Schema.Field.CalDataTypeBase.String, codePath));
                        }
                        else if (description.StartsWith("H"))
                        {
                            rawResults.column.Add(new galrarix.Query.Data.ColumnItem("", caption, galrarix.Schema.Field.CalDataType.HTML, galrarix.Schema.Field.CalDataTypeBase.String, codePath));
                        }
                        else if (description.StartsWith("N"))
                        {
                            rawResults.column.Add(new galrarix.Query.Data.ColumnItem("", caption, galrarix.Schema.Field.CalDataType.Decimal, galrarix.Schema.Field.CalDataTypeBase.Number, codePath));
                        }
                        else if (description.StartsWith("P"))
                        {
                            rawResults.column.Add(new galrarix.Query.Data.ColumnItem("", caption, galrarix.Schema.Field.CalDataType.Period, galrarix.Schema.Field.CalDataTypeBase.Number, codePath));
                        }
                        else if (description.StartsWith("D"))
                        {
                            rawResults.column.Add(new galrarix.Query.Data.ColumnItem("", caption, galrarix.Schema.Field.CalDataType.DateTime, galrarix.Schema.Field.CalDataTypeBase.Date, codePath));
                        }
                    }
                    queryMainDetails.dataResults = rawResults;
                }
                else if (cacheSeconds >= 1d)
                {
                    // An existing entry with the same key, even an expired or `deadWood` one, is
                    // rewritten under its lock with the new SQL, descriptions and expiry. If none
                    // is found, or the scan throws, a new entry is added after expired ones are
                    // cleaned out.
                    try
                    {
                        foreach (galrarix.Schema.Cache.Item cacheItem in _core._webPageTableCache.items)
                        {
                            if (cacheItem.code.Equals(cacheCode))
                            {
                                lock (cacheItem)
                                {
                                    cacheItem.code = cacheCode;
                                    cacheItem.buffer = createBlock;
                                    cacheItem.buffer2 = insertBlock.ToString();
                                    cacheItem.buffer3 = fieldDescriptions;
                                    cacheItem.expiresAt = DateTime.Now.AddSeconds(cacheSeconds);
                                    cacheItem.created = DateTime.Now;
                                    cacheItem.deadWood = false;
                                }
                                cacheUpdated = true;
                                break;
                            }
                        }
                    }
                    catch
                    {
                    }
                    if (!cacheUpdated)
                    {
                        galrarix.Schema.Cache.Item newItem = new galrarix.Schema.Cache.Item(cacheCode, createBlock, insertBlock.ToString(), fieldDescriptions, cacheSeconds);
                        _core._webPageTableCache.CleanExpired(false);
                        _core._webPageTableCache.Add(newItem);
                    }
                }
                // Success and a cache hit both end the same way: the field descriptions are
                // recorded under the `DataSet` state and the status is set to OK.
                _SystemFieldDescriptionStateSet("DataSet", userSessionID, queryItem, queryMainDetails, fieldDescriptions);
                queryItem.status.category = galrarix.Query.Status.Category.OK;
                return true;
            }
            catch (Exception error)
            {
                // Failures outside the parsing step are counted in the stats and clear the stored
                // field descriptions. A `provider is not registered` message gets extra guidance
                // about the OLE DB driver, and the dataset text is appended to help trace the
                // input.
                _core.stats.QueryStatsSet(true, 0, 0, 1);
                _SystemFieldDescriptionStateSet("DataSet", userSessionID, queryItem, queryMainDetails, "");
                string message = error.Message;
                if (message.Contains("provider is not registered"))
                {
                    message += "\r\nPlease download and install the Micrsoft ACE.OLEDB driver on the Application Server.\r\nThis driver is linked to Office so it's better to install 64bit Office not 32bit Office\r\n\r\nhttps://www.microsoft.com/en-us/download/details.aspx?id=13255\r\n";
                }
                queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", message + "\r\n" + datasetText, GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                return false;
            }
            finally
            {
                try
                {
                    // Runs on every exit. Only a file this method created is deleted: never a
                    // caller's path or an include file, and nothing at all before `filePath` is
                    // set. Delete errors are ignored.
                    if (filePath.Length > 0 && deleteFile && includeFile.Length == 0)
                    {
                        File.Delete(filePath);
                    }
                }
                catch
                {
                }
            }
        }
    }
}
