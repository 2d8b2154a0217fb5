/*
 * Loads an Excel workbook named by a query's filter items, downloading it first when it is reached
 * over HTTP, HTTPS, FTP, SFTP or a Microsoft Graph link, and turns a worksheet, named range or
 * table into T-SQL text that declares a table variable @twt and fills it with rows. That text
 * replaces the [_sqlCreateBlock] and [_sqlInsertBlock] markers in
 * queryMainDetails.sqlStatement.command. Data passes through filter parsing, authentication
 * checks, a lookup in the shared _core._webPageTableCache keyed by a hash of every setting, the
 * download, an EPPlus read with an OLE DB fallback, column typing and row building, and back into
 * that cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.Remoting.Channels;
using System.Text;
using System.Web;
using System.Web.Configuration;

using galrarix.Types;
using galrarix.Schema;

using System.Data;
using System.Resources;
using galrarix.Query.Sql;
using galrarix.Query.Data;
using System.Diagnostics;
using CalDataType = galrarix.Schema.Field.CalDataType;

namespace galrarix.Query
{
    public partial class ProcessSystem
    {
        /// <summary>
        /// Returns true once both SQL markers have been replaced, either from a live cache entry or
        /// from a fresh read, and sets queryItem.status to OK. Returns false with queryItem.status
        /// describing the cause on a missing URL, failed authentication, denied folder, missing
        /// file, unknown worksheet or any exception. When the output has exactly two items and the
        /// first is /Worksheet, the method lists the workbook's worksheets, tables and named ranges
        /// instead of reading cell data.
        /// </summary>
        public bool _SystemExcelWorkbookExecute2(Guid userSessionID, Command.Item queryItem, Command.Objects.MainDetails queryMainDetails)
        {
            // These defaults hold when the matching filter item is absent, blank or "<ALL>": no
            // worksheet name means the first visible sheet, no credentials are sent, and
            // ColumnHeader true means the first row read supplies the column captions.
            string Url = ""; string WorksheetDefault = ""; string UserDescUnprotected = ""; string PwdDescUnprotected = ""; bool ColumnHeader = true;
            string cacheNamePrefix = "";
            string qcacheCreateBlock = "";
            System.Text.StringBuilder cacheInsertBlock = null;
            string cacheAllColumns = "";
            // justNumbers caps how many columns of each kind (text, number, date) are emitted. It
            // starts at 201, and after a successful EPPlus read it is replaced by that table's
            // column count.
            int justNumbers = 201;
            // Cache lifetime in minutes, kept as text because it also goes into the cache key; it
            // is parsed and multiplied by 60, so "10" gives 600 seconds.
            string cacheQueryMin = "10";
            // Path of a downloaded copy of the workbook; the finally block deletes it whenever it
            // is non-empty, whichever way the method exits.
            string tempFile = "";
            // Both offsets are 1-based. 0 and 1 have the same effect, since the worksheet read
            // raises anything below 1 to 1 and the later filters compare a 1-based position with
            // ">=".
            int colOffSet = 0;
            int rowOffSet = 0;
            // Holds the /CellStart value: a cell such as "B3", a range such as "B3:F20", or a
            // "StartAt:" / "StartAfter:" search text.
            string sqlColumn = "";
            int rowCount = 0;
            // maxRows is not assigned anywhere in this method, so it stays 0 and the insert loop's
            // row limit, which applies only when maxRows is above 0, never stops a row.
            int maxRows = 0;
            string workSheetAll = "";
            string workSheetNames = "";
            // With a start of 0 the forced-number range is off. With a start of 3 and no end, the
            // default end of 999 makes every column from the third onward numeric.
            int forceNumberStart = 0;
            int forceNumberEnd = 999;
            string authSharedToken = "";
            // Tab-separated, lowercased, space-free column captions from /SetDataTypeIsNum and
            // /SetDataTypeIsDate; they are wrapped in tabs below so that lookups match whole names
            // only.
            string setDataTypeColumnNumsList = "";
            string setDataTypeColumnDatesList = "";
            
            bool setDataTypesOn = false;
            try
            {
                // A new results container is attached up front so that the debug blocks below can
                // hang the generated SQL on it.
                queryMainDetails.dataResults = new Data.Results();
                queryMainDetails.dataResults.row = new Data.RowList();

                Command.FilterItem searchFilterItem;
                // /UrlLink is the one required filter; without it the query fails as an invalid
                // filter value before any file work starts.
                if (!queryItem.filter.FindCodePath("/UrlLink", out searchFilterItem))
                {
                    queryItem.status = new Status.Item(Status.Category.InvalidFilterValue, "", "Missing URL", "");
                    return false;
                }
                // Only the first value of each filter item is read here. ForceNumber also reads a
                // second value, and the SetDataType filters gather every item with their code
                // path.
                Url = searchFilterItem.items[0].value.ToString().Trim();
                // A "_Resources=" prefix is swapped for the resources directory, so
                // "_Resources=Budget.xlsx" becomes that directory followed by "Budget.xlsx".
                if (Url.StartsWith("_Resources="))
                {
                    Url = Url.Replace("_Resources=", galrarix.Core.environment.directory.resources);
                }
                if (queryItem.filter.FindCodePath("/Worksheet", out searchFilterItem))
                {
                    // The "<ALL>" check here is case-sensitive on the trimmed value, while the
                    // SetDataType filters lowercase first and compare against "<all>".
                    if (searchFilterItem.items[0].value.ToString().Trim().Length > 0 && !searchFilterItem.items[0].value.ToString().Trim().Equals("<ALL>"))
                    {
                        WorksheetDefault = searchFilterItem.items[0].value.ToString().Trim();
                    }
                }
                if (queryItem.filter.FindCodePath("/UserNameDESenc", out searchFilterItem))
                {
                    if (searchFilterItem.items[0].value.ToString().Trim().Length > 0 && !searchFilterItem.items[0].value.ToString().Trim().Equals("<ALL>"))
                    {
                        // Credentials arrive encoded and are decoded with ProtectedContentDecode.
                        // The decoded values are used for SFTP login, HTTP network credentials,
                        // the workbook password, blank fields of a shared authentication entry,
                        // and the cache key.
                        UserDescUnprotected = galrarix.Library.Misc.ProtectedContentDecode(searchFilterItem.items[0].value.ToString());
                    }
                }
                if (queryItem.filter.FindCodePath("/PasswordDESenc", out searchFilterItem))
                {
                    if (searchFilterItem.items[0].value.ToString().Trim().Length > 0 && !searchFilterItem.items[0].value.ToString().Trim().Equals("<ALL>"))
                    {
                        PwdDescUnprotected = galrarix.Library.Misc.ProtectedContentDecode(searchFilterItem.items[0].value.ToString());
                    }
                }
                if (queryItem.filter.FindCodePath("/Header", out searchFilterItem))
                {
                    if (searchFilterItem.items[0].value.ToString().Trim().Length > 0 && !searchFilterItem.items[0].value.ToString().Trim().Equals("<ALL>"))
                    {
                        // IsYes decides whether the first row read is a caption row. With a false
                        // result the first row becomes data, captions become C1, C2 and so on, and
                        // the OLE DB fallback switches to HDR=NO.
                        ColumnHeader = galrarix.Library.Data.IsYes(searchFilterItem.items[0].value.ToString());
                    }
                }
                if (queryItem.filter.FindCodePath("/CellStart", out searchFilterItem))
                {
                    if (searchFilterItem.items[0].value.ToString().Trim().Length > 0 && !searchFilterItem.items[0].value.ToString().Trim().Equals("<ALL>"))
                    {
                        // Dollar signs are stripped, so an absolute reference such as "$B$3:$F$20"
                        // becomes "B3:F20", which both the EPPlus address lookup and the OLE DB
                        // range syntax accept.
                        sqlColumn = searchFilterItem.items[0].value.ToString().Replace("$", "").Trim(); 
                    }
                }
                if (queryItem.filter.FindCodePath("/ColumnOffset", out searchFilterItem))
                {
                    if (searchFilterItem.items[0].value.ToString().Trim().Length > 0 && !searchFilterItem.items[0].value.ToString().Trim().Equals("<ALL>"))
                    {
                        // ColumnOffset and RowOffset go through ValInt and are applied twice:
                        // first as the minimum start cell of the worksheet read, then as 1-based
                        // position thresholds over the columns and rows of the table that was
                        // read.
                        colOffSet = galrarix.Library.Data.ValInt(searchFilterItem.items[0].value.ToString());
                    }
                }
                if (queryItem.filter.FindCodePath("/RowOffset", out searchFilterItem))
                {
                    if (searchFilterItem.items[0].value.ToString().Trim().Length > 0 && !searchFilterItem.items[0].value.ToString().Trim().Equals("<ALL>"))
                    {
                        rowOffSet = galrarix.Library.Data.ValInt(searchFilterItem.items[0].value.ToString());
                    }
                }
                if (queryItem.filter.FindCodePath("/ForceNumber", out searchFilterItem))
                {
                    // Parse failures are swallowed so that bad input keeps the defaults (start 0,
                    // end 999) instead of failing the query.
                    try
                    {
                        if (searchFilterItem.items[0].value.ToString().Trim().Length > 0 && !searchFilterItem.items[0].value.ToString().Trim().Equals("<ALL>"))
                        {
                            forceNumberStart = galrarix.Library.Data.ValInt(searchFilterItem.items[0].value.ToString());
                        }
                        if (searchFilterItem.items.Count > 1 && searchFilterItem.items[1].value.ToString().Trim().Length > 0 && !searchFilterItem.items[1].value.ToString().Trim().Equals("<ALL>"))
                        {
                            forceNumberEnd = galrarix.Library.Data.ValInt(searchFilterItem.items[1].value.ToString());
                        }
                    }
                    catch { }
                    // An end below the start is raised to the start, so "5" and "3" give the
                    // single column 5.
                    if (forceNumberEnd < forceNumberStart)
                    {
                        forceNumberEnd = forceNumberStart;
                    }
                }
                if (queryItem.filter.FindCodePath("/SetDataTypeIsNum", out searchFilterItem))
                {
                    // Every filter item with this code path is gathered, not just the one
                    // FindCodePath returned, so several /SetDataTypeIsNum entries merge into one
                    // list.
                    foreach (var sdtnfi in queryItem.filter.items)
                    {
                        if (sdtnfi.codePath.Equals("/SetDataTypeIsNum"))
                        {
                            string txt = galrarix.Library.Strings.FormatObject(sdtnfi.items[0].value).Trim().ToLower();
                            if (txt.Length > 0 && !txt.Equals("<all>"))
                            {
                                // Pipes take priority over commas as separators, and spaces are
                                // removed. "Amount, Unit Price" becomes "amount" tab "unitprice",
                                // matching captions that are later lowercased with spaces
                                // stripped.
                                if (txt.Contains("|")) { txt = txt.Replace("|", "\t").Replace(" ", ""); }
                                else { txt = txt.Replace(",", "\t").Replace(" ", ""); }
                                if (setDataTypeColumnNumsList.Length > 0) { setDataTypeColumnNumsList += "\t"; }
                                setDataTypeColumnNumsList += txt;
                            }
                        }
                    }
                }
                if (queryItem.filter.FindCodePath("/SetDataTypeIsDate", out searchFilterItem))
                {
                    foreach (var sdtdfi in queryItem.filter.items)
                    {
                        if (sdtdfi.codePath.Equals("/SetDataTypeIsDate"))
                        {
                            string txt = galrarix.Library.Strings.FormatObject(sdtdfi.items[0].value).Trim().ToLower();
                            if (txt.Length > 0 && !txt.Equals("<all>"))
                            {
                                if (txt.Contains("|")) { txt = txt.Replace("|", "\t").Replace(" ", ""); }
                                else { txt = txt.Replace(",", "\t").Replace(" ", ""); }
                                if (setDataTypeColumnDatesList.Length > 0) { setDataTypeColumnDatesList += "\t"; }
                                setDataTypeColumnDatesList += txt;
                            }
                        }
                    }
                }
                // Naming a column in either list switches to explicit typing: every column not
                // listed becomes text, and the types inferred from cell values are ignored.
                setDataTypesOn = setDataTypeColumnNumsList.Length > 0 || setDataTypeColumnDatesList.Length > 0;
                if (setDataTypesOn)
                {
                    // Leading and trailing tabs let Contains test whole names.
                    // "\tamount\tunitprice\t" matches "\tamount\t" but not "\tamo\t".
                    if (setDataTypeColumnNumsList.Length > 0) { setDataTypeColumnNumsList = "\t" + setDataTypeColumnNumsList + "\t"; }
                    if (setDataTypeColumnDatesList.Length > 0) { setDataTypeColumnDatesList = "\t" + setDataTypeColumnDatesList + "\t"; }
                }

                if (queryItem.filter.FindCodePath("/CacheQueryMin", out searchFilterItem))
                {
                    if (searchFilterItem.items[0].value.ToString().Trim().Length > 0 && !searchFilterItem.items[0].value.ToString().Trim().Equals("<ALL>"))
                    {
                        cacheQueryMin = searchFilterItem.items[0].value.ToString();
                    }
                }
                if (!Url.Contains(":\\") && !Url.StartsWith(@"\\") && !Url.Contains(@"//") && !Url.ToLower().StartsWith("http") && !Url.ToLower().StartsWith("file:"))
                {
                    Url = "http://" + Url;
                }
                galrarix.Library.AuthenticationTypes auth = null;
                if (queryItem.filter.FindCodePath("/AuthToken", out searchFilterItem))
                {
                    if (searchFilterItem.items[0].value.ToString().Trim().Length > 0 && !searchFilterItem.items[0].value.ToString().Trim().Equals("<ALL>"))
                    {
                        authSharedToken = searchFilterItem.items[0].value.ToString().Trim();
                        try
                        {
                            auth = new galrarix.Library.AuthenticationTypes();
                            // TokenParse builds the authentication settings from the token text.
                            // When IsNamed is true the token refers to a stored entry instead; its
                            // serialized form is fetched from server settings under SystemKey and
                            // deserialized, and a missing entry fails the query with ItemNotFound.
                            auth = auth.TokenParse(authSharedToken);
                            if (auth.IsNamed(authSharedToken)) // the authentication id code has been used
                            {
                                string buf1 = _core.server.settings.Find(auth.SystemKey(authSharedToken), "").ToString();
                                if (buf1.Length == 0)
                                {
                                    queryItem.status = new Status.Item(Status.Category.InvalidFilterValue, "/AuthToken", queryMainDetails.LanguageTextGet("ItemNotFound") + ": " + authSharedToken, "");
                                    return false;
                                }
                                auth = auth.SerializeReadString(buf1);
                            }
                            // Filter credentials only fill blank fields, so a stored entry's own
                            // user name and password win.
                            if (auth.userName.Length == 0 && UserDescUnprotected.Length > 0) { auth.userName = UserDescUnprotected; }
                            if (auth.userPwd.Length == 0 && PwdDescUnprotected.Length > 0) { auth.userPwd = PwdDescUnprotected; }
                            // Every field goes through _FilterRefResolve with the query item
                            // before use, and the resolved token is then read back with TokenGet
                            // so that the cache key reflects the resolved values.
                            auth.userName = _FilterRefResolve(queryItem, auth.userName);
                            auth.userPwd = _FilterRefResolve(queryItem, auth.userPwd);
                            auth.clientID = _FilterRefResolve(queryItem, auth.clientID);
                            auth.tenantID = _FilterRefResolve(queryItem, auth.tenantID);
                            auth.scope = _FilterRefResolve(queryItem, auth.scope);
                            auth.secret = _FilterRefResolve(queryItem, auth.secret);
                            auth.other = _FilterRefResolve(queryItem, auth.other);
                            auth.redirectUri = _FilterRefResolve(queryItem, auth.redirectUri);
                            auth.authorityUri = _FilterRefResolve(queryItem, auth.authorityUri);
                            authSharedToken = auth.TokenGet();
                        }
                        catch { auth = null; }
                    }
                }

                bool cacheNameFileOutput = false;
                // Listing mode is chosen purely by the output shape: exactly two output items with
                // /Worksheet first.
                if (queryItem.output.items.Count == 2 && queryItem.output.items[0].codePath.Equals("/Worksheet")) { cacheNameFileOutput = true; }
                // The cache key hashes every setting that can change the generated SQL, including
                // credentials, offsets, the mode, the distinct flag and the type lists, so
                // changing any one of them produces a separate cache entry. The key is "Excel_"
                // followed by the MD5 text.
                cacheNamePrefix = "Excel_" + galrarix.Library.Data.HashMD5(Url + "_" + queryItem.mode + "_" + queryItem.filter.distinct + "_"  + UserDescUnprotected + "_" + PwdDescUnprotected + "_" + WorksheetDefault + "_" + ColumnHeader + "_" + cacheQueryMin + "_" + colOffSet.ToString() + "_" + rowOffSet.ToString() + "_" + maxRows.ToString() + "_" + sqlColumn + "_" + cacheNameFileOutput.ToString() + "_" + forceNumberStart.ToString() + "_" + forceNumberEnd.ToString() + "_" + authSharedToken + "_" + setDataTypeColumnNumsList + "_" + setDataTypeColumnDatesList);

                #region url auth/setup
                // These checks run before the cache lookup, so a cached result for the same key is
                // still refused when the source is not allowed for this entry, when the entry has
                // expired, or when the user is not in its assigned list.
                if (auth != null)
                {
                    if (!auth.IsProtectSourceValid(Url))
                    {
                        queryItem.status = new Status.Item(Status.Category.Error, "", queryMainDetails.LanguageTextDefaultGet("AuthenticationFailed", "Authentication Failed") + "\r\n" + queryMainDetails.LanguageTextDefaultGet("SecurityRestrictContext", "Restrict Context") + "\r\n" + auth.protectSource, GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                        return false;
                    } // check protect source
                    if (auth.HasExpired())
                    {
                        queryItem.status = new Status.Item(Status.Category.Error, "", queryMainDetails.LanguageTextGet("AuthenticationFailed") + " / " + queryMainDetails.LanguageTextGet("IntervalExpired") + ": " + auth.expiresOnUtc, GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                        return false;
                    }
                    // When an assigned-users list exists, users with admin rights skip the check;
                    // everyone else must match by user ID or group ID through
                    // IsAssignedUsersValid.
                    if (auth.protectAssignUsers.Length > 0) // is assigned
                    {
                        try
                        {
                            bool adminRights = queryMainDetails.userSession.user.adminRights;
                            if (!adminRights)
                            {
                                Guid uid = queryMainDetails.userSession.user.ID;
                                Guid gid = queryMainDetails.userSession.user.groupID;

                                if (!auth.IsAssignedUsersValid(uid, gid, adminRights))
                                {
                                    string cause = "Authentication Name Failed: The current user or user group has not been included in the Assigned Users list.  Ask the creator of the Shared Authentication Name to give access by adding the current User Account to the Assigned Users list.\r\nCurrent User: " + queryMainDetails.userSession.user.code;
                                    queryItem.status = new Status.Item(Status.Category.Error, "", queryMainDetails.LanguageTextGet("AuthenticationFailed") + "\r\n" + cause, "");
                                    return false;
                                } // protect assigned user check 
                            } // do not check if admin
                        }
                        catch
                        {
                            queryItem.status = new Status.Item(Status.Category.Error, "", queryMainDetails.LanguageTextGet("AuthenticationFailed"), "");
                            return false;
                        }
                    } // check assigned users
                }
                #endregion

                #region cache check
                try
                {
                    // A hit needs the same key, an entry not marked deadWood, and an expiry still
                    // in the future. buffer holds the create block, buffer2 the insert block and
                    // buffer3 the column map, so one entry rebuilds the whole SQL without opening
                    // the workbook.
                    foreach (galrarix.Schema.Cache.Item item in _core._webPageTableCache.items)
                    {
                        if (!item.code.Equals(cacheNamePrefix) || item.deadWood || item.expiresAt < DateTime.Now) { continue; }
                        lock (item)
                        {
                            item.code = cacheNamePrefix;
                            queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlCreateBlock]", item.buffer);
                            queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", item.buffer2);
                            if (queryItem.debug)
                            {
                                if (queryMainDetails.dataResults.debug == null)
                                {
                                    queryMainDetails.dataResults.debug = new Data.Debug();
                                }
                                queryMainDetails.dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command;
                            }
                            // buffer3 is a tab-separated list such as "T1_Name", "N1_Qty". The
                            // text before the first underscore becomes a code path ("/T1") and the
                            // text after it a caption ("Name"). Only output items with no caption
                            // yet receive it.
                            foreach (string linex in item.buffer3.Split('\t'))
                            {
                                if (linex.Length == 0) { continue; }
                                string caption = galrarix.Library.Strings.MidZ(linex, linex.IndexOf("_") + 1, linex.Length);
                                string codePath = "/" + galrarix.Library.Strings.MidZ(linex, 0, linex.IndexOf("_"));
                                foreach (Command.OutputItem keycol in queryItem.output.items)
                                {
                                    if (keycol.attributes.caption.Length <= 0 && keycol.codePath.Equals(codePath))
                                    {
                                        keycol.attributes.caption = caption;
                                    }
                                }
                            }
                            // The field descriptions are set from the same column map as on a
                            // fresh read, so callers see identical metadata whether or not the
                            // cache was used.
                            this._SystemFieldDescriptionStateSet("ExcelWkb", userSessionID, queryItem, queryMainDetails, item.buffer3);
                            queryItem.status.category = Status.Category.OK;
                            return true;
                        }
                    }
                }
                catch
                {
                }
                #endregion

                // For an HTTPS sharing link carrying "sourcedoc=" and a Graph-type authentication
                // entry, the text between "sourcedoc=" and the next "&" is searched for in the
                // signed-in user's drive through Microsoft Graph.
                if (Url.StartsWith("https") && Url.Contains("sourcedoc=") && auth != null)
                {
                    if (auth.AuthTypeGet() == galrarix.Library.AuthenticationTypes.AuthType.AzureGraph || auth.AuthTypeGet() == galrarix.Library.AuthenticationTypes.AuthType.AzureGraphGlobal)
                    {
                        string buf;
                        string fileName;
                        if (galrarix.Library.Strings.FindBlock("sourcedoc=", "&", ref Url, out buf, out fileName))
                        {
                            var fileName1 = fileName;
                            var buf1 = galrarix.Library.Security.AzureAdContentGet("https://graph.microsoft.com/v1.0/me/drive/root/search(q='" + fileName1 + "')?select=name,id,webUrl", auth);
                            // The first "id" value in the search response, with quotes removed,
                            // becomes a Graph item content address, which then goes through the
                            // HTTPS download below. When the response does not contain the
                            // searched text, the original link is downloaded unchanged.
                            if (buf1.Contains(fileName1))
                            {
                                if (galrarix.Library.Strings.FindBlock("\"id\":", ",", ref buf1, out buf, out fileName))
                                {
                                    fileName = fileName.Replace("\"", "").Trim();
                                    Url = "https://graph.microsoft.com/v1.0/me/drive/items/" + fileName + "/content";
                                }
                            }
                        }
                    }
                }
                if (Url.StartsWith("sftp:", System.StringComparison.OrdinalIgnoreCase))
                {
                    int port = 22;
                    string fileName = "";
                    string server = galrarix.Library.Strings.MidZ(Url, Url.IndexOf(":"), 10000).Replace("://","").Replace("//","/").Trim();
                    if (server.Contains("/")) { fileName = galrarix.Library.Strings.MidZ(server, server.IndexOf("/"), server.Length).Trim(); server = galrarix.Library.Strings.MidZ(server, 0, server.IndexOf("/")).Trim(); }
                    if (server.Contains(":")) { port = galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(server, server.IndexOf(":") + 1, 10)); if (port <= 0) { port = 22; } server = galrarix.Library.Strings.MidZ(server, 0, server.IndexOf(":")).Trim(); }
                    byte[] buffer = null;
                    // SFTP logs in with the decoded filter user name and password; the shared
                    // authentication entry is not used on this branch.
                    using (var client = new Renci.SshNet.SftpClient(server, port, UserDescUnprotected, PwdDescUnprotected))
                    {
                        client.Connect();
                        using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                        {
                            client.DownloadFile(fileName, ms);
                            ms.Seek(0, System.IO.SeekOrigin.Begin);
                            buffer = ms.ToArray();
                        }
                    }
                    // The download is written to a temp file and Url is pointed at it, so every
                    // later step reads a local file the same way whatever the source.
                    tempFile = galrarix.Library.Files.TempFolderGet(galrarix.App.instance.idNo, true, "SL_QueryProcess\\") + galrarix.Library.Files.TempFileNameGet();
                    System.IO.File.WriteAllBytes(tempFile, buffer);
                    Url = tempFile;
                }
                else if ((Url.StartsWith("http:") || Url.StartsWith("https:") || Url.StartsWith("ftp:")))
                {
                    Byte[] fileBuf = new Byte[4096];
                    string uid = UserDescUnprotected;
                    string domain = "";

                    if (uid.Contains(@"\") && !uid.StartsWith(@"\"))
                    {
                        domain = galrarix.Library.Strings.MidZ(uid, 0, uid.IndexOf(@"\"));
                        uid = galrarix.Library.Strings.MidZ(uid, uid.IndexOf(@"\") + 1, 1000);
                    }
                    System.Net.WebRequest webReq = System.Net.WebRequest.Create(Url);
                    // The literal user name "Windows" sends the process's default network
                    // credentials instead of a name and password.
                    if (uid.Equals("Windows"))
                    {
                        webReq.UseDefaultCredentials = true;
                        webReq.PreAuthenticate = true;
                        webReq.Credentials = CredentialCache.DefaultNetworkCredentials;
                    }
                    else if (uid.Length > 0)
                    {
                        webReq.Credentials = new NetworkCredential(uid, PwdDescUnprotected, domain);
                    }
                    // A shared authentication entry adds to or replaces those credentials. Basic,
                    // Windows and AzureGraph are handled here; other types add nothing to the
                    // request.
                    if(auth != null && auth.AuthTypeGet() != galrarix.Library.AuthenticationTypes.AuthType.None)
                    {
                        switch (auth.AuthTypeGet())
                        {
                            case galrarix.Library.AuthenticationTypes.AuthType.Basic:
                                // Basic sends base64 of UTF-8 "user:password", or of the password
                                // alone when the user name is blank, so user "jo" with password
                                // "pw" sends "Basic " followed by the base64 of "jo:pw".
                                string authBasic = auth.userName.Trim();
                                if (authBasic.Length == 0)
                                {
                                    authBasic = auth.userPwd;
                                }
                                else
                                {
                                    authBasic = authBasic + ":" + auth.userPwd;
                                }
                                authBasic = "Basic " + System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(authBasic));
                                webReq.Headers.Add(HttpRequestHeader.Authorization, authBasic);
                                break;
                            case galrarix.Library.AuthenticationTypes.AuthType.Windows:
                                webReq.UseDefaultCredentials = true;
                                webReq.PreAuthenticate = true;
                                webReq.Credentials = CredentialCache.DefaultNetworkCredentials;
                                // Default credentials are set first and replaced when the entry
                                // has a user name. For "A\B" the text before the backslash goes to
                                // NetworkCredential's user-name argument and the text after it to
                                // the domain argument.
                                if (auth.userName.Length > 0)
                                {
                                    string domainNagtive = auth.userName;
                                    string domainNagtive2 = "";
                                    if (auth.userName.Contains(@"\"))
                                    {
                                        domainNagtive = galrarix.Library.Strings.MidZ(auth.userName, 0, auth.userName.IndexOf(@"\"));
                                        domainNagtive2 = galrarix.Library.Strings.MidZ(auth.userName, auth.userName.IndexOf(@"\") + 1, 1000);
                                    }
                                    webReq.Credentials = new NetworkCredential(domainNagtive, auth.userPwd, domainNagtive2);
                                }
                                break;
                            case galrarix.Library.AuthenticationTypes.AuthType.AzureGraph:
                                // AzureGraph asks AzureAdAccessTokenGet for a token and sends it
                                // as a bearer header.
                                string authToken = "Bearer " + galrarix.Library.Security.AzureAdAccessTokenGet(auth);
                                webReq.Headers.Add(HttpRequestHeader.Authorization, authToken);
                                break;
                        }
                    }
                    using (WebResponse webResp = webReq.GetResponse())
                    {
                        using (Stream strmReq = webResp.GetResponseStream())
                        {
                            using (System.IO.MemoryStream strmFile = new System.IO.MemoryStream())
                            {
                                int c = 0;

                                // Copies the response in 4096-byte chunks until Read returns 0.
                                // The buffer is then replaced by the complete byte array, which is
                                // what gets written to the temp file.
                                do
                                {
                                    c = strmReq.Read(fileBuf, 0, fileBuf.Length);
                                    strmFile.Write(fileBuf, 0, c);
                                }
                                while (c != 0);
                                fileBuf = strmFile.ToArray();
                            }
                        }
                    }
                    tempFile = galrarix.Library.Files.TempFolderGet(galrarix.App.instance.idNo, true, "SL_QueryProcess\\") + galrarix.Library.Files.TempFileNameGet();
                    System.IO.File.WriteAllBytes(tempFile, fileBuf);
                    Url = tempFile;
                }

                // The EPPlus result is used only when both of these are set; otherwise the OLE DB
                // fallback below reads the file again.
                DataTable queryAllColumns = null;
                bool workSheetTableCopy = false;

                // Any failure inside this block, such as a format EPPlus cannot open, is swallowed
                // so that the OLE DB path can try the same file.
                try
                {
                    #region excel read connection and command setup
                    try
                    {
                        if (Url.StartsWith("file://") && System.IO.File.Exists(Url.Replace("file://", ""))) { Url = Url.Replace("file://", ""); }
                    } catch { }
                    // The path, temp downloads included, must lie within one of the two folder
                    // settings the site allows for server-side access; otherwise the query fails
                    // with an access message naming the first setting.
                    if (!galrarix.Library.Files.FolderAccessAllowed(galrarix.App.instance.idNo, Url, galrarix.App.allowServerSideFolder) && !galrarix.Library.Files.FolderAccessAllowed(galrarix.App.instance.idNo, Url, galrarix.App.allowServerSideSecureFolder))
                    {
                        queryItem.status = new Status.Item(Status.Category.Error, "", "Access denied to Excel file because Site Setup settings limit access to\r\nServer Side: " + galrarix.App.allowServerSideFolder + "\r\nExcel file:" + Url, "");
                        return false;
                    }
                    if (!System.IO.File.Exists(Url))
                    {
                        queryItem.status = new Status.Item(Status.Category.InvalidFilterValue, "", "Excel file not found or cannot be accessed\r\n" + Url, "");
                        return false;
                    }
                    OfficeOpenXml.ExcelPackage excelPackage = null;
                    // With a password supplied, the file is first opened without it, and only on
                    // failure with the password.
                    if (PwdDescUnprotected.Length > 0)
                    {
                        try { excelPackage = new OfficeOpenXml.ExcelPackage(new System.IO.FileInfo(Url)); }
                        catch { excelPackage = new OfficeOpenXml.ExcelPackage(new System.IO.FileInfo(Url), PwdDescUnprotected); }
                    } else
                    {
                        excelPackage = new OfficeOpenXml.ExcelPackage(new System.IO.FileInfo(Url));
                    }
                    // Listing mode builds one insert line per visible worksheet with category
                    // 'Worksheet', then one per table as "Table: Sheet1!A1:D20". Table errors on a
                    // sheet are ignored.
                    if (cacheNameFileOutput)
                    {
                        foreach (OfficeOpenXml.ExcelWorksheet objs in excelPackage.Workbook.Worksheets)
                        {
                            if (objs.Hidden == OfficeOpenXml.eWorkSheetHidden.Visible)
                            {
                                workSheetAll += "insert into @twt values( N" + galrarix.Library.Data.QuoteProtect(objs.Name, "'") + ",N'Worksheet')\r\n";
                                try
                                {
                                    foreach (OfficeOpenXml.Table.ExcelTable objTable in objs.Tables)
                                    {
                                        workSheetAll += "insert into @twt values( N" + galrarix.Library.Data.QuoteProtect(objTable.Name, "'") + ", N" + galrarix.Library.Data.QuoteProtect("Table: " + objs.Name + "!" + objTable.Address.Address.Replace("$", ""), "'") + " )\r\n";
                                    }
                                } catch { }
                            }
                        }
                        try
                        {
                            // Named ranges follow as "Named Range: Sheet1!B2:C9", with dollar
                            // signs stripped from the address.
                            foreach (OfficeOpenXml.ExcelNamedRange objs in excelPackage.Workbook.Names)
                            {
                                try
                                {
                                    workSheetAll += "insert into @twt values( N" + galrarix.Library.Data.QuoteProtect(objs.Name, "'") + ", N" + galrarix.Library.Data.QuoteProtect("Named Range: " + objs.Address.Replace("$", ""), "'") + " )\r\n";
                                }
                                catch { }
                            }
                        }
                        catch { }
                        // The listing table has only a name column and a category column, unlike
                        // the LineNo table of data mode.
                        qcacheCreateBlock = "DECLARE @twt TABLE (\r\n [Worksheet] nvarchar(max),[ObjCat] nvarchar(100))\r\n";
                        queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlCreateBlock]", qcacheCreateBlock);
                        queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", workSheetAll);
                        if (queryItem.debug)
                        {
                            if (queryMainDetails.dataResults.debug == null)
                            {
                                queryMainDetails.dataResults.debug = new Data.Debug();
                            }
                            queryMainDetails.dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command;
                        }
                        bool buildingCacheAdded = false;
                        // Cache lifetime defaults to 600 seconds. A positive CacheQueryMin
                        // replaces it, so "2.5" gives 150 seconds; zero or unreadable text keeps
                        // the default.
                        double cacheMinDuration = 600;
                        if (cacheQueryMin.Length > 0 && galrarix.Library.Data.ValDouble(cacheQueryMin) > 0)
                        {
                            cacheMinDuration = galrarix.Library.Data.ValDouble(cacheQueryMin) * 60;
                        }
                        _core._webPageTableCache.CleanExpired(false);
                        if (cacheMinDuration >= 1)
                        {
                            try
                            {
                                // An entry with the same key is overwritten in place under its
                                // lock; otherwise a new entry is added after expired ones are
                                // cleaned. buffer3 gets cacheAllColumns, which is still empty in
                                // listing mode.
                                foreach (galrarix.Schema.Cache.Item item in _core._webPageTableCache.items)
                                {
                                    if (item.code.Equals(cacheNamePrefix))
                                    {
                                        lock (item)
                                        {
                                            item.code = cacheNamePrefix;
                                            item.buffer = qcacheCreateBlock;
                                            item.buffer2 = workSheetAll;
                                            item.buffer3 = cacheAllColumns;
                                            item.expiresAt = DateTime.Now.AddSeconds(cacheMinDuration);
                                            item.created = DateTime.Now;
                                            item.deadWood = false;
                                        }
                                        buildingCacheAdded = true;
                                        break;
                                    }
                                }
                            }
                            catch
                            {
                            }
                            if (!buildingCacheAdded)
                            {
                                Schema.Cache.Item cachex = new Schema.Cache.Item(cacheNamePrefix, qcacheCreateBlock, workSheetAll, cacheAllColumns, cacheMinDuration);
                                _core._webPageTableCache.CleanExpired(false);
                                _core._webPageTableCache.Add(cachex);
                            }
                        }
                        queryItem.status.category = Status.Category.OK;
                        return true;
                    }
                    #endregion
                    #region excel worksheet detection
                    // Start positions are 1-based, so offsets of 0 or 1 both start at row 1,
                    // column 1. Named ranges, tables, CellStart or detection below may replace
                    // them.
                    int columnStart = colOffSet;
                    int rowStart = rowOffSet;
                    int rowEnd = 0;
                    int colEnd = 0;
                    if (columnStart < 1) { columnStart = 1; } // starts row/colum at 1 not 0 so 0 becomes 1
                    if (rowStart < 1) { rowStart = 1; }
                    
                    // Detection by cell contents stays on only when no named range or table has
                    // already fixed the bounds.
                    bool workSheetDetect = true;
                    OfficeOpenXml.ExcelWorksheet workSheet = null;
                    // With a name given, sheet names are compared ignoring spaces and case, so
                    // "Sales Data" matches "SalesData". Without one, the first visible sheet is
                    // taken.
                    foreach (OfficeOpenXml.ExcelWorksheet objs in excelPackage.Workbook.Worksheets)
                    {
                        if (WorksheetDefault.Length > 0)
                        {
                            if (!WorksheetDefault.Replace(" ", "").Equals(objs.Name.Replace(" ", "").Trim(), StringComparison.OrdinalIgnoreCase)) { continue; }
                            workSheet = objs;
                            break;
                        } else if (objs.Hidden == OfficeOpenXml.eWorkSheetHidden.Visible)
                        {
                            workSheet = objs;
                            break;
                        }
                    }
                    if (workSheet == null && WorksheetDefault.Length > 0)
                    {
                        //look for a name range
                        try
                        {
                            // A name that matches no sheet may be a named range; its first and
                            // last cells then set the row and column bounds.
                            foreach (OfficeOpenXml.ExcelNamedRange namedRange in excelPackage.Workbook.Names)
                            {
                                if (WorksheetDefault.Replace(" ", "").Equals(namedRange.Name.Replace(" ", "").Trim(), StringComparison.OrdinalIgnoreCase))
                                {
                                    workSheet = namedRange.Worksheet;
                                    columnStart = namedRange.Start.Column;
                                    rowStart = namedRange.Start.Row;
                                    colEnd = namedRange.End.Column;
                                    rowEnd = namedRange.End.Row;
                                    workSheetDetect = false;
                                    break;
                                }
                            }
                        }
                        catch { }
                    }
                    // look for a table name
                    if (workSheet == null && WorksheetDefault.Length > 0)
                    {
                        foreach (OfficeOpenXml.ExcelWorksheet objs in excelPackage.Workbook.Worksheets)
                        {
                            try
                            {
                                foreach (OfficeOpenXml.Table.ExcelTable objTable in objs.Tables)
                                {
                                    // A table matches on its own name or on "Sheet!Table", both
                                    // compared ignoring spaces and case, and its address sets the
                                    // bounds.
                                    if (WorksheetDefault.Replace(" ", "").Equals(objTable.Name.Replace(" ", "").Trim(), StringComparison.OrdinalIgnoreCase) || WorksheetDefault.Replace(" ", "").Equals((objs.Name + "!" + objTable.Name).Replace(" ", "").Trim(), StringComparison.OrdinalIgnoreCase))
                                    {
                                        workSheet = objs;
                                        columnStart = objTable.Address.Start.Column;
                                        rowStart = objTable.Address.Start.Row;
                                        colEnd = objTable.Address.End.Column;
                                        rowEnd = objTable.Address.End.Row;
                                        workSheetDetect = false;
                                        break;
                                    }
                                }
                            }
                            catch { }
                        }
                    }
                    if (workSheet == null)
                    {
                        // Sheets, named ranges and tables have all been tried when this is
                        // reached.
                        queryItem.status = new Status.Item(Status.Category.InvalidFilterValue, "", "Did not find worksheet or named range '" + WorksheetDefault + " in Excel input file " + Url, "");
                        return false;
                    }
                    // "StartAt:text" starts at the first visible cell whose text contains the
                    // given text (case-sensitive); "StartAfter:text" starts one row below. If
                    // "StartAfter:Total" is found at row 4, column 2, rowStart becomes 5 and
                    // columnStart 2.
                    if (sqlColumn.StartsWith("StartAt:", System.StringComparison.OrdinalIgnoreCase) || sqlColumn.StartsWith("StartAfter:", System.StringComparison.OrdinalIgnoreCase))
                    {
                        int offset = 0;
                        if (sqlColumn.StartsWith("StartAfter:", System.StringComparison.OrdinalIgnoreCase)) { offset = 1; }
                        string matchText = galrarix.Library.Strings.MidZ(sqlColumn, sqlColumn.IndexOf(":") + 1, 10000).Trim();
                        bool offsetWorkSheetFound = false;
                        // A quick scan of rows 1 to 1000 and columns 1 to 100 runs first. Setting
                        // rowIndex past the limit after the inner break ends the outer loop too.
                        for (int rowIndex = 1; rowIndex <= 1000; rowIndex++)
                        {
                            if (!workSheet.Row(rowIndex).Hidden)
                            {
                                for (int colIndex = 1; colIndex <= 100; colIndex++)
                                {
                                    if (!workSheet.Column(colIndex).Hidden)
                                    {
                                        object cell = workSheet.Cells[rowIndex, colIndex].Value;
                                        if (cell != null)
                                        {
                                            if (cell is string && cell.ToString().Trim().Length == 0) { continue; }
                                            if (cell.ToString().Contains(matchText))
                                            {
                                                rowStart = rowIndex + offset;
                                                columnStart = colIndex;
                                                offsetWorkSheetFound = true;
                                                rowIndex = 10000;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        if (!offsetWorkSheetFound)
                        {
                            // Only when the quick scan fails is the sheet scanned again up to row
                            // 100000. If that also fails, the earlier start values remain.
                            for (int rowIndex = 1; rowIndex <= 100000; rowIndex++)
                            {
                                if (!workSheet.Row(rowIndex).Hidden)
                                {
                                    for (int colIndex = 1; colIndex <= 100; colIndex++)
                                    {
                                        if (!workSheet.Column(colIndex).Hidden)
                                        {
                                            object cell = workSheet.Cells[rowIndex, colIndex].Value;
                                            if (cell != null)
                                            {
                                                if (cell is string && cell.ToString().Trim().Length == 0) { continue; }
                                                if (cell.ToString().Contains(matchText))
                                                {
                                                    rowStart = rowIndex + offset;
                                                    columnStart = colIndex;
                                                    rowIndex = 100000;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (sqlColumn.Length > 0)
                    {
                        int rowStart2 = 0; 
                        int colStart2 = 0;
                        int rowEnd2 = 0;
                        int colEnd2 = 0;
                        try
                        {
                            // EPPlus parses the address. "B3:F20" gives rows 3 to 20 and columns 2
                            // to 6; an invalid address leaves all four at 0 and changes nothing.
                            rowStart2 = ((OfficeOpenXml.ExcelAddressBase)workSheet.Cells[sqlColumn]).Start.Row;
                            colStart2 = ((OfficeOpenXml.ExcelAddressBase)workSheet.Cells[sqlColumn]).Start.Column;
                            rowEnd2 = ((OfficeOpenXml.ExcelAddressBase)workSheet.Cells[sqlColumn]).End.Row;
                            colEnd2 = ((OfficeOpenXml.ExcelAddressBase)workSheet.Cells[sqlColumn]).End.Column;
                        }
                        catch
                        {
                        }
                        if (rowStart2 > 0) { rowStart = rowStart2; }
                        if (colStart2 > 0) { columnStart = colStart2; }
                        // End bounds are kept only for a range spanning more than one row and more
                        // than one column; for a single cell or a single row or column only the
                        // start moves.
                        if (rowStart2 > 0 && rowStart2 != rowEnd2 && colStart2 != colEnd2)
                        {
                            if (rowEnd2 > 0) { rowEnd = rowEnd2; }
                            if (colEnd2 > 0) { colEnd = colEnd2; }
                        }
                        else if (colStart2 == colEnd2)
                        {
                            colEnd2 = colStart2 + workSheet.Dimension.Columns;
                        }
                    }
                    else if (workSheetDetect)
                    {
                        //detect where the cells have values and set the start from there
                        for (int rowIndex = 1; rowIndex <= 50; rowIndex++)
                        {
                            if (!workSheet.Row(rowIndex).Hidden)
                            {
                                for (int colIndex = 1; colIndex <= 15; colIndex++)
                                {
                                    if (!workSheet.Column(colIndex).Hidden)
                                    {
                                        object cell = workSheet.Cells[rowIndex, colIndex].Value;
                                        if (cell != null)
                                        {
                                            if (cell is string && cell.ToString().Trim().Length == 0) { continue; }
                                            rowStart = rowIndex;
                                            columnStart = colIndex;

                                            rowIndex = 10000;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    #endregion
                    #region excel worksheet readout
                    List<object> addRows = new List<object>();
                    List<string> columnNames = new List<string>();
                    
                    int rowCountBlank = 0;
                    // The read is limited to about 150 columns from the start. For a 200-column
                    // sheet starting at column 1, 200 - 1 + 1 = 200 exceeds 150, so columnLimit
                    // becomes 151.
                    int columnLimit = workSheet.Dimension.Columns; 
                    if (workSheet.Dimension.Columns - columnStart+1 > 150)
                    {
                        columnLimit = columnStart + 150;
                    }
                    int columnCountHidden = 0;
                    galrarix.Query.Data.Results queryResults2 = new galrarix.Query.Data.Results();
                    queryResults2.row = new galrarix.Query.Data.RowList();
                    // Without a range end, reading runs to the last used row; a used range
                    // starting at row 3 with 40 rows ends at row 42.
                    if (rowEnd == 0) { rowEnd = workSheet.Dimension.Start.Row + workSheet.Dimension.Rows - 1; }
                    // colEnd becomes columnStart plus columnLimit, which can go past the used
                    // range; cells there read as null.
                    if (colEnd == 0) { colEnd = columnStart +  columnLimit; } else if (colEnd < columnStart) { colEnd = columnStart + columnLimit; }
                    for (int rowIndex = rowStart; rowIndex <= rowEnd; rowIndex++)
                    {
                        if (workSheet.Row(rowIndex).Hidden)
                        {
                            continue;
                        }
                        addRows.Clear();
                        columnCountHidden = 0;
                        for (int colIndex = columnStart; colIndex <= colEnd; colIndex++)
                        {
                            object cell = workSheet.Cells[rowIndex, colIndex].Value;
                            if (workSheet.Column(colIndex).Hidden)
                            {
                                columnCountHidden++;
                                continue;
                            }
                            // In the first row read, a blank cell hides its column in the
                            // in-memory sheet, so later rows skip it too and stay aligned with the
                            // captions. Headers "Name", blank, "Qty" drop the middle column from
                            // every row. Nothing here saves the package.
                            if (rowCount == 0)
                            {
                                if (cell == null || cell.ToString().Trim().Length == 0)
                                {
                                    workSheet.Column(colIndex).Hidden = true;
                                    columnCountHidden++;
                                    continue;
                                }
                            }
                            #region add cell value to list
                            // A column's type comes from the first non-null value seen once the
                            // column exists, in the order of the branches below. Because columns
                            // are created only after the first row is processed, that row's values
                            // never set types.
                            if (cell == null)
                            {
                                addRows.Add(null);
                            }
                            else if (cell is string)
                            {
                                addRows.Add(cell);
                                if (addRows.Count <= queryResults2.column.items.Count && queryResults2.column.items[addRows.Count - 1].dataType == CalDataType.None && cell.ToString().Length > 0)
                                {
                                    queryResults2.column.items[addRows.Count - 1].dataType = CalDataType.String;
                                }
                            }
                            else if (cell is Double || cell is decimal || cell is Int32)
                            {
                                try
                                {
                                    // Convert.ToDecimal throws for doubles outside decimal's range
                                    // or not a number; ValDecimal then supplies the value instead.
                                    addRows.Add((object)Convert.ToDecimal(cell));
                                }
                                catch
                                {
                                    addRows.Add((object)galrarix.Library.Data.ValDecimal(cell));
                                }
                                if (addRows.Count <= queryResults2.column.items.Count && queryResults2.column.items[addRows.Count - 1].dataType == CalDataType.None)
                                {
                                    queryResults2.column.items[addRows.Count - 1].dataType = CalDataType.Decimal;
                                }
                            }
                            else if (cell is DateTime)
                            {
                                addRows.Add(cell);
                                if (addRows.Count <= queryResults2.column.items.Count && queryResults2.column.items[addRows.Count - 1].dataType == CalDataType.None)
                                {
                                    queryResults2.column.items[addRows.Count - 1].dataType = CalDataType.DateTime;
                                }
                            }
                            else
                            {
                                // Other value types become formatted text but leave the column's
                                // type unset.
                                addRows.Add((object)galrarix.Library.Strings.FormatObject(cell));
                            }
                            #endregion

                        }
                        rowCount++;
                        // The first row creates the columns C1, C2 and so on, stopping at the
                        // first null or blank caption; later cells beyond that point are ignored.
                        // Captions have line breaks and tabs turned into spaces, and double spaces
                        // collapsed by up to three passes.
                        if (rowCount == 1) // header is the first row
                        {
                            int rowColumnIndex = 0;
                            foreach (object cell in addRows)
                            {
                                if (cell == null) { break; } // no header text so goto columns known
                                string header = galrarix.Library.Strings.FormatObject(cell).Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ").Replace("\t", " ").Trim();
                                header = header.Replace("  ", " ").Replace("  ", " ").Replace("  ", " ");
                                if (header.Length == 0) { break; } // stop adding columns once a blank header is found
                                rowColumnIndex++;
                                galrarix.Query.Data.ColumnItem ci = new galrarix.Query.Data.ColumnItem("", "C" + rowColumnIndex.ToString());
                                ci.dataType = CalDataType.None;
                                if (ColumnHeader)
                                {
                                    ci.caption = header;
                                }
                                else
                                {
                                    ci.caption = "C" + rowColumnIndex.ToString();
                                }
                                queryResults2.column.Add(ci);
                            }
                            if (columnCountHidden == 0)
                            {
                                justNumbers = columnStart + columnNames.Count - 1;
                            }
                            // With headers on, the caption row is not added as data; without them
                            // it falls through and becomes the first data row.
                            if (ColumnHeader) { continue; }
                        }
                        // isEmpty is set true as soon as a non-blank cell is found and resets the
                        // blank-row counter.
                        bool isEmpty = false;
                        foreach (var cell in addRows)
                        {
                            if (cell != null && galrarix.Library.Strings.FormatObject(cell).Length > 0) { rowCountBlank = 0; isEmpty = true; break; }
                        }
                        // Three blank rows in a row end the read. A blank row with several cells
                        // is skipped. With a single column, the first blank row is kept as a null
                        // row, the second skipped and the third ends the read.
                        if (!isEmpty)
                        {
                            rowCountBlank++;
                            if (rowCountBlank >= 3) { break; }
                            if (addRows.Count > 1 || (addRows.Count == 1 && rowCountBlank >= 2)) { continue; }
                        }
                        // Each row keeps exactly as many cells as there are captioned columns.
                        galrarix.Query.Data.RowItem rowItem = new galrarix.Query.Data.RowItem();
                        for (int colx = 0; colx < queryResults2.column.items.Count; colx++)
                        {
                            rowItem.cell.Add(new galrarix.Query.Data.CellItem(addRows[colx]));
                        }
                        queryResults2.row.Add(rowItem);
                    }
                    #endregion
                    #region sql input create
                    
                    queryAllColumns = new DataTable("mdXL");
                    // A table with no caption row and one data row cannot have typed itself during
                    // the read, so its types come from that row's values. A row of "x", 5 and null
                    // gives String, Decimal and String.
                    if (queryResults2.row.items.Count == 1 && !ColumnHeader)
                    {
                        for (int colIndex = 0; colIndex < queryResults2.column.items.Count; colIndex++)
                        {
                            if (queryResults2.column.items[colIndex].dataType == CalDataType.None)
                            {
                                object cell = queryResults2.row.items[0].cell[colIndex].value;
                                if (cell == null || cell == DBNull.Value) { queryResults2.column.items[colIndex].dataType = CalDataType.String; continue; }
                                if (cell is decimal || cell is Double || cell is Int32) { queryResults2.column.items[colIndex].dataType = CalDataType.Decimal; continue; }
                                if (cell is DateTime) { queryResults2.column.items[colIndex].dataType = CalDataType.DateTime; continue; }
                                queryResults2.column.items[colIndex].dataType = CalDataType.String;
                            }
                        }
                    }
                    foreach (var item in queryResults2.column.items)
                    {
                        DataColumn colx = null;
                        try
                        {
                            // A duplicate caption makes Columns.Add throw, and the caption is
                            // retried with " 2" up to " 49". Two "Amount" columns become "Amount"
                            // and "Amount 2", and the caption used later follows that column name.
                            colx = queryAllColumns.Columns.Add(item.caption);
                        }
                        catch
                        {
                            for (int i = 2; i < 50; i++)
                            {
                                try
                                {
                                    colx = queryAllColumns.Columns.Add(item.caption + " " + i.ToString());
                                    break;
                                }
                                catch { }
                            }
                        }
                        if (setDataTypesOn)
                        {
                            // The caption is lowercased, line breaks turned into spaces, tabs and
                            // spaces removed, and the result wrapped in tabs. "Unit Price" becomes
                            // "\tunitprice\t" for matching against the lists built from the
                            // filters.
                            string colSetDataTypeName = "\t" + item.caption.ToLower().Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ").Replace("\t", "").Trim().Replace(" ", "") + "\t";
                            if (setDataTypesOn && setDataTypeColumnNumsList.Contains(colSetDataTypeName))
                            {
                                colx.DataType = typeof(decimal);
                            }
                            else if (setDataTypesOn && setDataTypeColumnDatesList.Contains(colSetDataTypeName))
                            {
                                colx.DataType = typeof(DateTime);
                            }
                            else
                            {
                                colx.DataType = typeof(string);
                            }
                        }
                        else
                        {
                            // Without explicit lists the inferred type is used, and an untyped
                            // column becomes text.
                            if (item.dataType == CalDataType.Decimal) { colx.DataType = typeof(decimal); }
                            else if (item.dataType == CalDataType.DateTime || item.dataType == CalDataType.DateTime) { colx.DataType = typeof(DateTime); }
                            else { colx.DataType = typeof(string); }
                        }
                    }
                    // The same rule is applied to the column items, so the copy loop below
                    // converts each value to the type its DataColumn was given.
                    for (int colIndex = 0; colIndex < queryResults2.column.items.Count; colIndex++)
                    {
                        galrarix.Query.Data.ColumnItem setCol = queryResults2.column.items[colIndex];
                        if (setDataTypesOn)
                        {
                            string colSetDataTypeName = "\t" + setCol.caption.ToLower().Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ").Replace("\t", "").Trim().Replace(" ", "") + "\t";
                            if (setDataTypesOn && setDataTypeColumnNumsList.Contains(colSetDataTypeName))
                            {
                                setCol.dataType = CalDataType.Decimal;
                            }
                            else if (setDataTypesOn && setDataTypeColumnDatesList.Contains(colSetDataTypeName))
                            {
                                setCol.dataType = CalDataType.DateTime;
                            }
                            else
                            {
                                setCol.dataType = CalDataType.String;
                            }
                        }
                    }
                    // Nulls become DBNull. Text columns take strings as they are and format
                    // everything else. Decimal columns convert through ValDecimal, so "12.5" read
                    // as text becomes 12.5m. Date columns convert through ValDateTime and store
                    // DBNull when that returns null.
                    foreach (galrarix.Query.Data.RowItem row in queryResults2.row.items)
                    {
                        DataRow rowx = queryAllColumns.NewRow();
                        for (int colIndex = 0; colIndex < queryResults2.column.items.Count; colIndex++)
                        {
                            object cell = row.cell[colIndex].value;
                            if (cell == null || cell == DBNull.Value)
                            {
                                rowx[colIndex] = DBNull.Value;
                                continue;
                            }
                            if (queryResults2.column.items[colIndex].dataType == CalDataType.String)
                            {
                                if (cell is string)
                                { 
                                    rowx[colIndex] = cell; 
                                }
                                else
                                {
                                    rowx[colIndex] = galrarix.Library.Strings.FormatObject(cell);
                                }
                                continue;
                            }
                            if (queryResults2.column.items[colIndex].dataType == CalDataType.Decimal)
                            {
                                if (cell is decimal)
                                {
                                    rowx[colIndex] = cell;
                                }
                                else
                                {
                                    rowx[colIndex] = galrarix.Library.Data.ValDecimal(cell);
                                }
                                continue;
                            }

                            if (queryResults2.column.items[colIndex].dataType == CalDataType.DateTime || queryResults2.column.items[colIndex].dataType == CalDataType.DateTime)
                            {
                                if (cell is DateTime)
                                {
                                    rowx[colIndex] = cell;
                                }
                                else
                                {
                                    cell = galrarix.Library.Data.ValDateTime(cell, true);
                                    if (cell == null) { cell = DBNull.Value; }
                                    rowx[colIndex] = cell;
                                }
                                continue;
                            }
                            rowx[colIndex] = galrarix.Library.Strings.FormatObject(cell);
                        }
                        queryAllColumns.Rows.Add(rowx);
                    }
                    // Setting the cap to the total column count means no kind can exceed it, so on
                    // this path every column is emitted.
                    justNumbers = queryAllColumns.Columns.Count;

                    // Set only after every earlier step in the block has succeeded, which is what
                    // keeps the OLE DB fallback from running.
                    workSheetTableCopy = true;
                    #endregion
                }
                catch
                {
                }
                // A download saved under a path containing "SL_Temp" is checked for an HTML page,
                // such as a login or error page returned in place of a workbook, and reported with
                // that text.
                if (Url.Contains("SL_Temp"))
                {
                    try
                    {
                        string test3 = System.IO.File.ReadAllText(Url);
                        if (test3.ToLower().Contains("<html"))
                        {
                            if (test3.Contains("Access denied"))
                            {
                                queryItem.status = new Status.Item(Status.Category.Error, "", queryMainDetails.LanguageTextGet("AuthenticationFailed") + "\r\nPlease set some user details to gain access also check Site Setup / Product Settings / trusted locations", "");
                                return false;
                            }
                            queryItem.status = new Status.Item(Status.Category.Error, "", "Failed to get Excel workbook but instead got HTML message", test3);
                            return false;
                        }
                    }
                    catch { }
                }
                // The fallback reads through the ACE OLE DB provider. It runs whenever the EPPlus
                // path failed anywhere or did not finish.
                if (!workSheetTableCopy || queryAllColumns == null)
                {
                    #region excel read complex subset of columns
                    System.Data.OleDb.OleDbConnection myConnection = null;

                    myConnection = new System.Data.OleDb.OleDbConnection();
                    using (myConnection)
                    {

                    // HDR controls whether the first row supplies column names, IMEX=1 makes the
                    // provider read mixed-type columns as text, and the Excel version is raised to
                    // 12.0 for .xlsx and .xlsm files.
                    string UrlExtended = ";Extended Properties='Excel 8.0;HDR=YES;IMEX=1;READONLY=TRUE'";
                    if (Url.ToLower().EndsWith(".xlsx") || Url.ToLower().EndsWith(".xlsm"))
                    {
                        UrlExtended = UrlExtended.Replace("Excel 8.0", "Excel 12.0");
                    }
                    if (!ColumnHeader)
                    {
                        UrlExtended = UrlExtended.Replace("HDR=YES", "HDR=NO");
                    }
                    // "file:\\X:\" prefixes for drives C to H are rewritten to plain drive paths
                    // that the provider accepts as a data source.
                    Url = Url.Replace("file:\\\\C:\\", @"C:\\").Replace("file:\\\\D:\\", @"D:\").Replace("file:\\\\E:\\", @"E:\").Replace("file:\\\\F:\\", @"F:\").Replace("file:\\\\G:\\", @"G:\").Replace("file:\\\\H:\\", @"H:\");
                    myConnection.ConnectionString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + Url + UrlExtended;
                    myConnection.Open();
                    DataTable schemaTable = new DataTable();
                    schemaTable = myConnection.GetSchema();
                    schemaTable = myConnection.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables, null);
                    bool workSheetOnly = false;
                    string workSheetLineAdds = "";
                    if (schemaTable != null)
                    {
                        // The provider reports worksheets with names ending in "$" or "$'" and
                        // named ranges without it. Entries starting with "mdStorage" are left out
                        // of the listing and of automatic selection. Every name is gathered into
                        // workSheetNames for the invalid-name error message.
                        foreach (DataRow metaData in schemaTable.Rows)
                        {
                            string item = ((DataRow)metaData)["TABLE_NAME"].ToString();
                            if (workSheetNames.Length > 0) { workSheetNames += ","; }
                            workSheetNames += item.Replace("$", "").Replace("'", "");
                            if (cacheNameFileOutput && !item.StartsWith("mdStorage"))
                            {
                                if (item.EndsWith("$") || item.EndsWith("$'"))
                                {
                                    workSheetLineAdds += "insert into @twt values( N" + galrarix.Library.Data.QuoteProtect(item.Replace("$", "").Replace("'", ""), "'") + ",'Worksheet')\r\n";
                                }
                                else
                                {
                                    workSheetLineAdds += "insert into @twt values( N" + galrarix.Library.Data.QuoteProtect(item, "'") + ",'Named Range')\r\n";
                                }
                            }
                            // With no name requested, the first name containing "$" is taken. In
                            // listing mode the loop continues so that every name is listed.
                            if (WorksheetDefault.Length == 0 && !item.StartsWith("mdStorage") && item.Contains("$"))
                            {
                                WorksheetDefault = item;
                                workSheetOnly = true;
                                if (!cacheNameFileOutput) { break; }
                            }
                            // A requested name matches exactly ignoring case, or after quotes are
                            // removed and both sides pass through CodeGroomForInvalidChars. The
                            // provider's exact name, such as "'Sales Data$'", then replaces it for
                            // the query.
                            if (item.Equals(WorksheetDefault, System.StringComparison.OrdinalIgnoreCase) || galrarix.Library.Strings.CodeGroomForInvalidChars(item.Replace("'","")).Equals(galrarix.Library.Strings.CodeGroomForInvalidChars(WorksheetDefault), System.StringComparison.OrdinalIgnoreCase))
                            {
                                WorksheetDefault = item;
                                workSheetOnly = true;
                                if (!cacheNameFileOutput) { break; }
                            }
                        }
                    }
                    if (cacheNameFileOutput)
                    {
                        queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlCreateBlock]", "DECLARE @twt TABLE (\r\n [Worksheet] nvarchar(max),[ObjCat] nvarchar(100))\r\n");
                        queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", workSheetLineAdds);
                        if (queryItem.debug)
                        {
                            if (queryMainDetails.dataResults.debug == null)
                            {
                                queryMainDetails.dataResults.debug = new Data.Debug();
                            }
                            queryMainDetails.dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command;
                        }
                        queryItem.status.category = Status.Category.OK;
                        return true;
                    }
                    System.Data.OleDb.OleDbCommand myCommand = new System.Data.OleDb.OleDbCommand();
                    myCommand.Connection = myConnection;
                    // CellStart narrows the query to a range. "B3:F20" on "'Sales Data$'" selects
                    // from [Sales Data$B3:F20], and "B3" alone selects [Sales Data$B3:AZ].
                    string workSheetName = WorksheetDefault;
                    if (sqlColumn.Length > 0) {
                        if (sqlColumn.Contains(":"))
                        {
                            workSheetName = WorksheetDefault.Replace("$", "").Replace("'", "") + "$" + sqlColumn;
                        }
                        else
                        {
                            workSheetName = WorksheetDefault.Replace("$", "").Replace("'", "") + "$" + sqlColumn + ":AZ";
                        }
                    }
                    myCommand.CommandText = "Select * from [" + workSheetName + "]";
                    queryAllColumns = new DataTable();
                    queryAllColumns.TableName = galrarix.Library.Strings.CodeGroomForInvalidChars(workSheetName);
                    using (myCommand)
                    using (System.Data.OleDb.OleDbDataAdapter myAdapter = new System.Data.OleDb.OleDbDataAdapter() { SelectCommand = myCommand })
                    {
                        myAdapter.Fill(queryAllColumns);
                    }
                    }
                    #endregion
                }
                // Each table column is mapped to a numbered SQL column of one kind: T for
                // nvarchar(max), N for float, D for datetime, numbered separately per kind. Name
                // (text), Qty (number), When (date) and Note (text) become T1, N1, D1, T2. The
                // declared columns, selectNames and the tab-separated cacheAllColumns map
                // ("T1_Name") are built together.
                string mdUsdfColumnDef = "";
                string selectNames = "[LineNo]";
                int countString = 0;
                int countNumeric = 0;
                int countDate = 0;
                int columnsRead = 0;
                foreach (System.Data.DataColumn dataColumn in queryAllColumns.Columns)
                {
                    columnsRead++;
                    // Columns before the 1-based ColumnOffset position are skipped here as well;
                    // with an offset of 3 the first two columns are left out.
                    if (columnsRead >= colOffSet)
                    {
                        string dataCaption = dataColumn.Caption.Replace("\r\n", " ").Replace("\n", " ").Replace("\r", " ").Replace("\t", " ").Trim().Replace("  ", " ").Replace("  ", " ");
                        // The branch order sets precedence: explicit number list, explicit date
                        // list, ForceNumber range, then the column's own data type. The Prefix
                        // markers record that choice for the row loop.
                        if (setDataTypesOn && setDataTypeColumnNumsList.Contains("\t" + dataCaption.Replace(" ", "").ToLower() + "\t"))
                        {
                            countNumeric++;
                            // Columns past the cap are still counted but not emitted; the row loop
                            // applies the same counters and cap, so values stay lined up with
                            // selectNames.
                            if (countNumeric <= justNumbers)
                            {
                                mdUsdfColumnDef += ",[N" + countNumeric.ToString() + "] float /*" + dataColumn.Caption.Replace("//", "_").Replace("*", "_") + "*/\r\n";
                                selectNames += ",[N" + countNumeric.ToString() + "]";
                                cacheAllColumns += "N" + countNumeric.ToString() + "_" + dataCaption + "\t";
                                dataColumn.Prefix = "_DB";
                            }
                        }
                        else if (setDataTypesOn && setDataTypeColumnDatesList.Contains("\t" + dataCaption.Replace(" ", "").ToLower() + "\t"))
                        {
                            countDate++;
                            if (countDate <= justNumbers)
                            {
                                mdUsdfColumnDef += ",[D" + countDate.ToString() + "] datetime /*" + dataColumn.Caption.Replace("//", "_").Replace("*", "_") + "*/\r\n";
                                selectNames += ",[D" + countDate.ToString() + "]";
                                cacheAllColumns += "D" + countDate.ToString() + "_" + dataCaption + "\t";
                                dataColumn.Prefix = "_DT";
                            }
                        }
                        else if (forceNumberStart > 0 && columnsRead >= forceNumberStart && columnsRead <= forceNumberEnd)
                        {
                            countNumeric++;
                            if (countNumeric <= justNumbers)
                            {
                                mdUsdfColumnDef += ",[N" + countNumeric.ToString() + "] float /*" + dataColumn.Caption.Replace("//", "_").Replace("*", "_") + "*/\r\n";
                                selectNames += ",[N" + countNumeric.ToString() + "]";
                                cacheAllColumns += "N" + countNumeric.ToString() + "_" + dataCaption + "\t";
                            }
                        }
                        else if (dataColumn.DataType.ToString().EndsWith("String") || setDataTypesOn) // string because no datatypes
                        {
                            countString++;
                            if (countString <= justNumbers)
                            {
                                mdUsdfColumnDef += ",[T" + countString.ToString() + "] nvarchar(max) /*" + dataColumn.Caption.Replace("//", "_").Replace("*", "_") + "*/\r\n";
                                selectNames += ",[T" + countString.ToString() + "]";
                                cacheAllColumns += "T" + countString.ToString() + "_" + dataCaption + "\t";
                                if (setDataTypesOn) { dataColumn.Prefix = "_ST"; }
                            }
                        }
                        else if (dataColumn.DataType.ToString().Contains("Date"))
                        {
                            countDate++;
                            if (countDate <= justNumbers)
                            {
                                mdUsdfColumnDef += ",[D" + countDate.ToString() + "] datetime /*" + dataColumn.Caption.Replace("//", "_").Replace("*", "_") + "*/\r\n";
                                selectNames += ",[D" + countDate.ToString() + "]";
                                cacheAllColumns += "D" + countDate.ToString() + "_" + dataCaption + "\t";
                            }
                        }
                        else if (dataColumn.DataType.ToString().Contains("Double") || dataColumn.DataType.ToString().Contains("Int") || dataColumn.DataType.ToString().Contains("Dec"))
                        {
                            countNumeric++;
                            if (countNumeric <= justNumbers)
                            {
                                mdUsdfColumnDef += ",[N" + countNumeric.ToString() + "] float /*" + dataColumn.Caption.Replace("//", "_").Replace("*", "_") + "*/\r\n";
                                selectNames += ",[N" + countNumeric.ToString() + "]";
                                cacheAllColumns += "N" + countNumeric.ToString() + "_" + dataCaption + "\t";
                            }
                        }
                        else
                        {
                            countString++;
                            if (countString <= justNumbers)
                            {
                                mdUsdfColumnDef += ",[T" + countString.ToString() + "] nvarchar(max) /*T" + countString.ToString() + "*/\r\n";
                                selectNames += ",[T" + countString.ToString() + "]";
                                cacheAllColumns += "T" + countString.ToString() + "_" + dataCaption + "\t";
                            }
                        }

                    }

                }
                // For the example above this gives DECLARE @twt TABLE ([LineNo] integer, [T1]
                // nvarchar(max), [N1] float, [D1] datetime, [T2] nvarchar(max)).
                qcacheCreateBlock = "DECLARE @twt TABLE (\r\n [LineNo] integer\r\n " + mdUsdfColumnDef + ")\r\n";
                if (queryMainDetails.sqlStatement == null)
                {
                    queryMainDetails.sqlStatement = new Sql.Statement();
                }
                queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlCreateBlock]", qcacheCreateBlock);
                // The builder starts at about 200 characters per row, kept between 30000 and
                // 1000000; 500 rows give 100000 and 50 rows give 30000.
                int textLen = queryAllColumns.Rows.Count * 200;
                if (textLen < 30000) { textLen = 30000; } else if (textLen > 1000000) { textLen = 1000000; }
                cacheInsertBlock = new StringBuilder(textLen);
                StringBuilder line = new StringBuilder((2000));
                int line2 = 0;
                int rowsRead = 0;
                bool setNull = true;
                // The row loop applies RowOffset as a 1-based position, and line2 numbers the
                // included rows from 1 as LineNo. The row numbered 1 opens the statement "insert
                // into @twt (...) select ... from ( values (", and each later row starts with
                // ",(".
                foreach (System.Data.DataRow row in queryAllColumns.Rows)
                {
                    rowsRead++;
                    if (rowsRead >= rowOffSet)
                    {
                        line2++;
                        if (line2 > maxRows && maxRows > 0) { break; }
                        line = new StringBuilder(2000);
                        if (line2 == 1)
                        {
                            line.Append("insert into @twt (" + selectNames + ")\r\nselect " + selectNames + " from ( values\r\n (");
                        }
                        else
                        {
                            line.Append(",(");
                        }
                        line.Append(line2.ToString());
                        countString = 0;
                        countNumeric = 0;
                        countDate = 0;
                        decimal d1; // number conversion
                        int columnsRead2 = -1;
                        setNull = true;
                        columnsRead = 0;
                        // Columns must be walked and classified in the same order, with the same
                        // tests and counters, as in the definition loop, otherwise values would
                        // land under the wrong SQL column.
                        foreach (System.Data.DataColumn dataColumn in queryAllColumns.Columns)
                        {
                            columnsRead++;
                            columnsRead2++;
                            if (columnsRead >= colOffSet)
                            {
                                if (setDataTypesOn && dataColumn.Prefix == "_DB")
                                {
                                    countNumeric++;
                                    if (countNumeric <= justNumbers)
                                    {
                                        if (row.ItemArray[columnsRead2] == null || row.ItemArray[columnsRead2] is System.DBNull)
                                        {
                                            line.Append(",null");
                                        }
                                        else
                                        {
                                            setNull = false;
                                            // Numbers are converted with ValDecimal and written
                                            // unquoted through FormatObject.
                                            d1 = galrarix.Library.Data.ValDecimal(row.ItemArray[columnsRead2]);
                                            line.Append("," + galrarix.Library.Strings.FormatObject(d1));
                                        }
                                    }
                                } 
                                else if (setDataTypesOn && dataColumn.Prefix == "_DT")
                                {
                                    countDate++;
                                    if (countDate <= justNumbers)
                                    {
                                        if (row.ItemArray[columnsRead2] == null || row.ItemArray[columnsRead2] is System.DBNull)
                                        {
                                            line.Append(",null");
                                        }
                                        else
                                        {
                                            setNull = false;
                                            DateTime dt1 = galrarix.Library.Data.ValDateTime(row.ItemArray[columnsRead2]);
                                            // SQL Server's datetime type starts at 1753, so
                                            // earlier dates keep their month, day and time but
                                            // take the year 1900: 0001-03-15 becomes '1900-03-15'.
                                            // Midnight values are written as dates alone.
                                            if (dt1.Year < 1753)
                                            {
                                                if (dt1.Hour == 0 && dt1.Minute == 0 && dt1.Second == 0)
                                                {
                                                    line.Append(",'" + String.Format("{0:1900-MM-dd}", dt1) + "'");
                                                }
                                                else
                                                {
                                                    line.Append(",'" + String.Format("{0:1900-MM-dd HH:mm:ss}", dt1) + "'");
                                                }
                                            }
                                            else
                                            if (dt1.Hour == 0 && dt1.Minute == 0 && dt1.Second == 0)
                                            {
                                                line.Append(",'" + String.Format("{0:yyyy-MM-dd}", dt1) + "'");
                                            }
                                            else
                                            {
                                                line.Append(",'" + String.Format("{0:yyyy-MM-dd HH:mm:ss}", dt1) + "'");
                                            }
                                        }
                                    }
                                }
                                else if (forceNumberStart > 0 && columnsRead >= forceNumberStart && columnsRead <= forceNumberEnd)
                                {
                                    countNumeric++;
                                    if (countNumeric <= justNumbers)
                                    {
                                        // In the forced-number range, whitespace-only text is also
                                        // treated as null, so blank cells in a text-typed column
                                        // do not become 0.
                                        if (row.ItemArray[columnsRead2] == null || row.ItemArray[columnsRead2] is System.DBNull || (row.ItemArray[columnsRead2] is string && row.ItemArray[columnsRead2].ToString().Trim().Length == 0))
                                        {
                                            line.Append(",null");
                                        }
                                        else
                                        {
                                            setNull = false;
                                            d1 = galrarix.Library.Data.ValDecimal(row.ItemArray[columnsRead2]);
                                            line.Append("," + galrarix.Library.Strings.FormatObject(d1));
                                        }
                                    }
                                }
                                else if (dataColumn.DataType.ToString().Contains("String") || (setDataTypesOn && dataColumn.Prefix == "_ST"))
                                {
                                    countString++;
                                    if (countString <= justNumbers)
                                    {
                                        if (row.ItemArray[columnsRead2] == null || row.ItemArray[columnsRead2] is System.DBNull)
                                        {
                                            line.Append(",null");
                                        }
                                        else
                                        {
                                            setNull = false;
                                            // Text is passed through QuoteProtect with a single
                                            // quote and prefixed with N to form a Unicode literal.
                                            line.Append(",N" + galrarix.Library.Data.QuoteProtect(galrarix.Library.Strings.FormatObject(row.ItemArray[columnsRead2]), "'"));
                                        }
                                    }
                                }
                                else if (dataColumn.DataType.ToString().Contains("Double") || dataColumn.DataType.ToString().Contains("Int") || dataColumn.DataType.ToString().Contains("Dec"))
                                {
                                    countNumeric++;
                                    if (countNumeric <= justNumbers)
                                    {
                                        if (row.ItemArray[columnsRead2] == null || row.ItemArray[columnsRead2] is System.DBNull)
                                        {
                                            line.Append(",null");
                                        }
                                        else
                                        {
                                            setNull = false;
                                            d1 = galrarix.Library.Data.ValDecimal(row.ItemArray[columnsRead2]);
                                            line.Append("," + galrarix.Library.Strings.FormatObject(d1));
                                        }
                                    }
                                }
                                else if (dataColumn.DataType.ToString().Contains("Date"))
                                {
                                    countDate++;
                                    if (countDate <= justNumbers)
                                    {
                                        if (row.ItemArray[columnsRead2] == null || row.ItemArray[columnsRead2] is System.DBNull)
                                        {
                                            line.Append(",null");
                                        }
                                        else
                                        {
                                            setNull = false;
                                            DateTime dt1 = galrarix.Library.Data.ValDateTime(row.ItemArray[columnsRead2]);
                                            if (dt1.Year < 1753)
                                            {
                                                if (dt1.Hour == 0 && dt1.Minute == 0 && dt1.Second == 0)
                                                {
                                                    line.Append(",'" + String.Format("{0:1900-MM-dd}", dt1) + "'");
                                                }
                                                else
                                                {
                                                    line.Append(",'" + String.Format("{0:1900-MM-dd HH:mm:ss}", dt1) + "'");
                                                }
                                            }
                                            else
                                            if (dt1.Hour == 0 && dt1.Minute == 0 && dt1.Second == 0)
                                            {
                                                line.Append(",'" + String.Format("{0:yyyy-MM-dd}", dt1) + "'");
                                            }
                                            else
                                            {
                                                line.Append(",'" + String.Format("{0:yyyy-MM-dd HH:mm:ss}", dt1) + "'");
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    countString++;
                                    if (countString <= justNumbers)
                                    {
                                        if (row.ItemArray[columnsRead2] == null || row.ItemArray[columnsRead2] is System.DBNull)
                                        {
                                            line.Append(",null");
                                        }
                                        else
                                        {
                                            setNull = false;
                                            line.Append(",N" + galrarix.Library.Data.QuoteProtect(galrarix.Library.Strings.FormatObject(row.ItemArray[columnsRead2]), "'"));
                                        }
                                    }
                                }
                            }
                        }
                        // A row is appended only when at least one value is non-null. Dropped rows
                        // still use up their LineNo, so the kept rows can be numbered 1 and 3.
                        if (!setNull)
                        {
                            line.Append(")\r\n"); // add the row
                            cacheInsertBlock.Append(line);
                        }
                    }
                }
                // The values list is closed into a derived table with ") as t([LineNo],...)". When
                // no row produced an insert, the block stays empty and the marker is replaced with
                // nothing.
                if (cacheInsertBlock.ToString().Contains("insert into @twt"))
                {
                    cacheInsertBlock.Append(")\r\n as t("+ selectNames + ")\r\n");
                }
                queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", cacheInsertBlock.ToString());
                if (queryItem.debug)
                {
                    if (queryMainDetails.dataResults.debug == null)
                    {
                        queryMainDetails.dataResults.debug = new Data.Debug();
                    }
                    queryMainDetails.dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command;
                }
                // The data-mode cache store follows the same rules as listing mode: 600 seconds by
                // default, an existing entry updated in place, or a new one added.
                bool cacheAdded = false;
                double cacheDuration = 600;
                if (cacheQueryMin.Length > 0 && galrarix.Library.Data.ValDouble(cacheQueryMin) > 0)
                {
                    cacheDuration = galrarix.Library.Data.ValDouble(cacheQueryMin) * 60;
                }
                _core._webPageTableCache.CleanExpired(false);
                if (cacheDuration >= 1)
                {
                    try
                    {
                        foreach (galrarix.Schema.Cache.Item item in _core._webPageTableCache.items)
                        {
                            if (item.code.Equals(cacheNamePrefix))
                            {
                                lock (item)
                                {
                                    item.code = cacheNamePrefix;
                                    item.buffer = qcacheCreateBlock;
                                    item.buffer2 = cacheInsertBlock.ToString();
                                    item.buffer3 = cacheAllColumns;
                                    item.expiresAt = DateTime.Now.AddSeconds(cacheDuration);
                                    item.created = DateTime.Now;
                                    item.deadWood = false;
                                }
                                cacheAdded = true;
                                break;
                            }
                        }
                    }
                    catch
                    {
                    }
                    if (!cacheAdded)
                    {
                        Schema.Cache.Item cachex = new Schema.Cache.Item(cacheNamePrefix, qcacheCreateBlock, cacheInsertBlock.ToString(), cacheAllColumns, cacheDuration);
                        _core._webPageTableCache.CleanExpired(false);
                        _core._webPageTableCache.Add(cachex);
                    }
                }
                // Field descriptions come from the same column map that the cache holds, so cache
                // hits reproduce them exactly.
                this._SystemFieldDescriptionStateSet("ExcelWkb", userSessionID, queryItem, queryMainDetails, cacheAllColumns);
                queryItem.status.category = Status.Category.OK;
                return true;
            }
            catch (System.Exception ex)
            {
                // Every failure is counted in the query statistics, and the field descriptions are
                // cleared so that no stale columns remain.
                _core.stats.QueryStatsSet(true, 0, 0, 1);
                this._SystemFieldDescriptionStateSet("ExcelWkb", userSessionID, queryItem, queryMainDetails, "");
                string exceptionMes = ex.Message;
                // A "provider is not registered" error on a file that does not end in .xlsx gets a
                // note about installing the ACE OLE DB driver on the application server.
                if (exceptionMes.Contains("provider is not registered") && !Url.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase))
                {
                    exceptionMes = exceptionMes + "\r\nIf older Excel XLS file formats are being used then please download and install the Micrsoft ACE.OLEDB driver on the Application Server\r\n\r\nhttps://www.microsoft.com/en-us/download/details.aspx?id=13255\r\nAs the driver and Office have to be in sync it is recommended that 64bit Office and driver be installed\r\n";
                }
                // An unknown sheet or range name reported by the provider is shown as an invalid
                // filter value, listing the names collected from the workbook.
                if (exceptionMes.Contains("could not find the object") || exceptionMes.Contains("valid name"))
                {
                    _core.stats.QueryStatsSet(true, 0, 0, 1);
                    queryItem.status = new Status.Item(Status.Category.InvalidFilterValue, "", "Invalid Worksheet or Named Range, valid values are " + workSheetNames + "\r\n\r\n" + exceptionMes, GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                    this._SystemFieldDescriptionStateSet("ExcelWkb", userSessionID, queryItem, queryMainDetails, "");
                    return false;
                }
                queryItem.status = new Status.Item(Status.Category.Error, "", exceptionMes + "\r\n" + Url, GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                return false;
            }
            finally
            {
                // delete the downloaded file
                try
                {
                    // The finally block runs on every return after a download, including early
                    // error returns and cache-free listing returns, so the temp copy is removed
                    // each time; a delete failure is ignored.
                    if (tempFile.Length > 0)
                        System.IO.File.Delete(tempFile);
                }
                catch { }
            }
        }
    }
}
