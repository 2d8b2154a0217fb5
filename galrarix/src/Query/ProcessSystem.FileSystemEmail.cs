/*
 * Fills the placeholders "[_sqlCreateBlock]" and "[_sqlInsertBlock]" in a caller-supplied SQL
 * statement: the first gets a declaration of the table variable @twt, the second gets insert
 * statements that load rows into it. The file-change method parses a tab-separated list passed in
 * the query filter, checks each path against the server-side folder settings and writes one insert
 * per line. The email method builds @twt with only the columns the query asks for, reads mail
 * through Eval.Library.EmailRead and writes batched multi-row inserts. Email SQL is stored in the
 * core web-page table cache under a SHA-256 key, so a repeated identical request within the cache
 * lifetime skips the mail read. Both methods return true on success; otherwise they set
 * queryItem.status and return false.
 */
using galrarix.Library;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace galrarix.Query
{
    public partial class ProcessSystem
    {
        public bool _SystemDefineFileSystemChange(Guid userSessionID, galrarix.Query.Command.Item queryItem, galrarix.Query.Command.Objects.MainDetails queryMainDetails)
        {
            // Declared outside the try so the catch block can append the raw list to the error
            // text.
            string buffer = "";
            try
            {
                // The caller's results are replaced with an empty row list before any SQL is
                // built, so rows from an earlier run never carry over.
                queryMainDetails.dataResults = new Query.Data.Results();
                queryMainDetails.dataResults.row = new Query.Data.RowList();
                galrarix.Query.Data.Results dataResults = new Query.Data.Results();
                dataResults.row = new Query.Data.RowList();
                Query.Command.FilterItem queryFilter;
                // Only the first item of /FileListBuffer is read. If the filter is absent, there
                // is no change list to load, so the method stops with an error status.
                if (queryItem.filter.FindCodePath("/FileListBuffer", out queryFilter) == false)
                {
                    queryItem.status = new Status.Item(Status.Category.Error, "", "The File System Change Table will only have data when a File System Change Trigger event is raised by Scheduler.", "");
                    return false;
                }
                buffer = queryFilter.items[0].value.ToString().Trim();

                // The column order here must match the order in which the loop appends values:
                // sequence, timestamp, event type, path, file name, extension, folder flag,
                // original path.
                string sqlCreateFunction = "DECLARE @twt TABLE (\r\n [SequenceNo] int, [DateTime] DATETIME2(3), [EventType] varchar(30),[FilePath] nvarchar(2000),[Filename] nvarchar(1000),[FileExtension] nvarchar(1000),[IsFolder] smallint,[FilePathOriginal] nvarchar(2000) )\r\n";

                if (queryMainDetails.sqlStatement == null)
                {
                    queryMainDetails.sqlStatement = new Query.Sql.Statement();
                }
                // The declaration is substituted before the loop. If an access check later fails,
                // the statement keeps this declaration, but its insert placeholder is never
                // replaced.
                queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlCreateBlock]", sqlCreateFunction);
                StringBuilder sqlInsertBlock = new StringBuilder(5000);

                // Each non-empty line holds tab-separated fields: event type, timestamp, path, and
                // optionally the original path and a folder flag.
                string[] lines = buffer.Split('\n');
                int seqNo = 0;
                for (int lp = 0; lp < lines.Length; lp++)
                {
                    // Empty lines, including the one left after a trailing newline, are skipped
                    // and do not use up a sequence number.
                    if (lines[lp].Length > 0)
                    {
                        // A line with fewer than three fields throws when indexed and is dropped
                        // by the empty catch. This happens before seqNo is incremented, so the
                        // numbers stay consecutive over the lines that are accepted.
                        try
                        {
                            string[] fields = lines[lp].Split('\t');
                            string eventType = fields[0];
                            string timestamp = fields[1];
                            string filePath = fields[2];
                            string filePathOrginal = "";
                            int isFolder = 0;
                            // Fields 3 and 4 are optional. With four fields, the original path is
                            // set and isFolder stays 0. With three fields, both keep their
                            // defaults. The folder flag becomes 1 only when Data.IsYes accepts
                            // field 4.
                            try
                            {
                                filePathOrginal = fields[3];
                                if (galrarix.Library.Data.IsYes(fields[4]))
                                {
                                    isFolder = 1;
                                }
                            }
                            catch { }

                            seqNo++;

                            // A path passes if either the normal or the secure server-side folder
                            // setting allows it. One path that fails the check aborts the whole
                            // call with AccessDenied, and no rows are substituted.
                            if (Files.FolderAccessAllowed(App.instance.idNo, filePath, App.allowServerSideFolder, true, false) == false && Files.FolderAccessAllowed(App.instance.idNo, filePath, App.allowServerSideSecureFolder, true, false) == false)
                            {
                                queryItem.status = new Status.Item(Status.Category.AccessDenied, "", "Access denied to this folder because Site Setup settings limit access to\r\nServer Side: " + App.allowServerSideFolder + "\r\nFolder:" + Path.GetDirectoryName(filePath), "");
                                return false;
                            }

                            // Each text value goes through Data.QuoteProtect, and its output is
                            // written as the literal. File name and extension come from the path,
                            // so "C:\data\report.csv" gives "report.csv" and ".csv".
                            sqlInsertBlock.Append("insert into @twt values(");
                            sqlInsertBlock.Append(seqNo.ToString() + ",");
                            sqlInsertBlock.Append(galrarix.Library.Data.QuoteProtect(timestamp, "'") + ",");
                            sqlInsertBlock.Append(galrarix.Library.Data.QuoteProtect(eventType, "'") + ",");
                            sqlInsertBlock.Append(galrarix.Library.Data.QuoteProtect(filePath, "'") + ",");
                            sqlInsertBlock.Append(galrarix.Library.Data.QuoteProtect(Path.GetFileName(filePath), "'") + ",");
                            sqlInsertBlock.Append(galrarix.Library.Data.QuoteProtect(Path.GetExtension(filePath), "'") + ",");
                            sqlInsertBlock.Append(isFolder.ToString() + ",");
                            sqlInsertBlock.Append(galrarix.Library.Data.QuoteProtect(filePathOrginal, "'") + ")\r\n");
                        }
                        catch { }
                    }
                }

                // Substituted once every line has been processed. If no line was accepted, the
                // block is empty and @twt stays declared but empty.
                queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", sqlInsertBlock.ToString());

                // In debug mode the final SQL text is copied into the results so it can be
                // inspected.
                if (queryItem.debug)
                {
                    if (queryMainDetails.dataResults.debug == null)
                    {
                        queryMainDetails.dataResults.debug = new Query.Data.Debug();
                    }
                    queryMainDetails.dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command;
                }

                return true;

            }
            catch (Exception exception)
            {
                // On an unexpected exception, the method records the failure in the query
                // statistics, sets the "DataSet" field description state, and returns an error
                // that includes the raw change list.
                _core.stats.QueryStatsSet(true, 0, 0, 1);
                _SystemFieldDescriptionStateSet("DataSet", userSessionID, queryItem, queryMainDetails, "");
                queryItem.status = new Status.Item(Status.Category.Error, "", exception.Message + "\r\n" + buffer, GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                return false;
            }
        }

        public bool _SystemDefineEmailList(Guid userSessionID, galrarix.Query.Command.Item queryItem, galrarix.Query.Command.Objects.MainDetails queryMainDetails)
        {
            // Filled by EmailRead through its ref parameter. Any non-empty value counts as
            // failure.
            string error = "";
            string hashCode = "";
            try
            {
                queryMainDetails.dataResults = new Query.Data.Results();
                queryMainDetails.dataResults.row = new Query.Data.RowList();
                galrarix.Query.Data.Results dataResults = new Query.Data.Results();
                dataResults.row = new Query.Data.RowList();

                // The account and password are passed through Misc.ProtectedContentDecode. The
                // other settings are used as given, where "<blank>" in the folder and "<ALL>" in
                // the save settings mean an empty value.
                string emailAccount = Misc.ProtectedContentDecode(queryItem.filter.FindCodePathValue("/AccountDESenc", 0, 0, "").Trim());
                string emailPassword = Misc.ProtectedContentDecode(queryItem.filter.FindCodePathValue("/PasswordDESenc", 0, 0, "").Trim());
                string emailHost = queryItem.filter.FindCodePathValue("/EmailHost", 0, 0, "").Trim();
                string emailPort = queryItem.filter.FindCodePathValue("/EmailPort", 0, 0, "").Trim();
                string emailFolder = queryItem.filter.FindCodePathValue("/Folder", 0, 0, "").Trim().Replace("<blank>", "");
                string emailSecMode = queryItem.filter.FindCodePathValue("/SecurityMode", 0, 0, "").Trim();
                // Only leading spaces are trimmed from search values; trailing spaces are kept as
                // part of the criteria.
                string emailSearch = queryItem.filter.FindCodePathValue("/SearchMode", 0, 0, "").TrimStart();
                string saveFolder = queryItem.filter.FindCodePathValue("/SaveFolder", 0, 0, "").Replace("<ALL>", "").Trim();
                string saveContains = queryItem.filter.FindCodePathValue("/AttachementsContain", 0, 0, "").Replace("<ALL>", "").Trim();
                // SubFolders defaults to "N" when the filter is missing.
                bool subFolders = galrarix.Library.Data.IsYes(queryItem.filter.FindCodePathValue("/SubFolders", 0, 0, "N").Replace("<ALL>", "").Trim());
                // The save folder is checked only when one is given, using the same rule as file
                // paths: either folder setting may allow it.
                if (saveFolder.Length > 0 && Files.FolderAccessAllowed(App.instance.idNo, saveFolder, App.allowServerSideFolder, true, false) == false && Files.FolderAccessAllowed(App.instance.idNo, saveFolder, App.allowServerSideSecureFolder, true, false) == false)
                {
                    queryItem.status = new Status.Item(Status.Category.AccessDenied, "", "Access denied to Email Save Attachments to folder because Site Setup / Product Settings /  System \r\n" + App.allowServerSideFolder + "\r\n" + App.allowServerSideSecureFolder + "\r\nNeed to also include folder " + saveFolder, "");
                    return false;
                }
                // Further search criteria are joined onto the first one with tabs: /SearchMode
                // items 1 to 10, then /SearchMode2 items 0 to 10. Empty items are skipped. For
                // example, "FROM a" plus item "SINCE b" gives "FROM a\tSINCE b".
                for (int lp = 1; lp <= 10; lp++)
                {
                    string searchValue = queryItem.filter.FindCodePathValue("/SearchMode", lp, 0, "").TrimStart();
                    if (searchValue.Length > 0)
                    {
                        emailSearch += "\t" + searchValue;
                    }
                }
                for (int lp = 0; lp <= 10; lp++)
                {
                    string searchValue = queryItem.filter.FindCodePathValue("/SearchMode2", lp, 0, "").TrimStart();
                    if (searchValue.Length > 0)
                    {
                        emailSearch += "\t" + searchValue;
                    }
                }

                // The row limit is parsed with ValInt, passed to EmailRead and included in the
                // cache key.
                int limit = galrarix.Library.Data.ValInt(queryItem.filter.FindCodePathValue("/RowLimit", 0, 0, "").Trim());

                // Kept as the raw string because it is part of the cache key. It also sets the
                // cache lifetime further down.
                string forceUpdateMinStr = queryItem.filter.FindCodePathValue("/ForceUpdateMin", 0, 0, "").Trim();
                if (forceUpdateMinStr.Length > 0)
                {
                    galrarix.Library.Data.ValDouble(forceUpdateMinStr);
                }

                // [Date] is always present. Each later column is added only when its code appears
                // in the query's output or filter. This column order must match the order in which
                // each email's values are appended below.
                string sqlCreateFunction = "DECLARE @twt TABLE (\r\n[Date] DateTime";
                bool _id = false;
                // A column code such as "/AttchmentsCount" must be matched exactly as written here
                // for its column to appear.
                if (queryItem.output.FindCodePath("/ID") || queryItem.filter.FindCodePath("/ID"))
                {
                    _id = true;
                }
                if (_id)
                {
                    sqlCreateFunction += ",[ID] nvarchar(1000)";
                }
                bool _idInReplyTo = false;
                if (queryItem.output.FindCodePath("/IdInReplyTo") || queryItem.filter.FindCodePath("/IdInReplyTo"))
                {
                    _idInReplyTo = true;
                }
                if (_idInReplyTo)
                {
                    sqlCreateFunction += ",[IdReplyTo] nvarchar(1000)";
                }
                bool _emailFrom = false;
                if (queryItem.output.FindCodePath("/EmailFrom") || queryItem.filter.FindCodePath("/EmailFrom"))
                {
                    _emailFrom = true;
                }
                if (_emailFrom)
                {
                    sqlCreateFunction += ",[From] nvarchar(1000)";
                }
                bool _emailTo = false;
                if (queryItem.output.FindCodePath("/EmailTo") || queryItem.filter.FindCodePath("/EmailTo"))
                {
                    _emailTo = true;
                }
                if (_emailTo)
                {
                    sqlCreateFunction += ",[To] nvarchar(1000)";
                }
                bool _emailCc = false;
                if (queryItem.output.FindCodePath("/EmailCC") || queryItem.filter.FindCodePath("/EmailCC"))
                {
                    _emailCc = true;
                }
                if (_emailCc)
                {
                    sqlCreateFunction += ",[CC] nvarchar(1000)";
                }
                bool _priority = false;
                if (queryItem.output.FindCodePath("/Priority") || queryItem.filter.FindCodePath("/Priority"))
                {
                    _priority = true;
                }
                if (_priority)
                {
                    sqlCreateFunction += ",[Priority] nvarchar(15)";
                }
                bool _importance = false;
                if (queryItem.output.FindCodePath("/Importance") || queryItem.filter.FindCodePath("/Importance"))
                {
                    _importance = true;
                }
                if (_importance)
                {
                    sqlCreateFunction += ",[Imp] nvarchar(15)";
                }
                bool _attCount = false;
                if (queryItem.output.FindCodePath("/AttchmentsCount") || queryItem.filter.FindCodePath("/AttchmentsCount"))
                {
                    _attCount = true;
                }
                if (_attCount)
                {
                    sqlCreateFunction += ",[AttachCount] int";
                }
                bool _att = false;
                if (queryItem.output.FindCodePath("/AttachFiles") || queryItem.filter.FindCodePath("/AttachFiles"))
                {
                    _att = true;
                }
                if (_att)
                {
                    sqlCreateFunction += ",[AttachFiles] nvarchar(max)";
                }
                bool _subject = false;
                if (queryItem.output.FindCodePath("/Subject") || queryItem.filter.FindCodePath("/Subject"))
                {
                    _subject = true;
                }
                if (_subject)
                {
                    sqlCreateFunction += ",[Subject] nvarchar(1000)";
                }
                bool _textFormat = false;
                if (queryItem.output.FindCodePath("/Format") || queryItem.filter.FindCodePath("/Format"))
                {
                    _textFormat = true;
                }
                if (_textFormat)
                {
                    sqlCreateFunction += ",[Format] nvarchar(10)";
                }
                bool _message = false;
                if (queryItem.output.FindCodePath("/Message") || queryItem.filter.FindCodePath("/Message"))
                {
                    _message = true;
                }
                if (_message)
                {
                    sqlCreateFunction += ",[Message] nvarchar(max)";
                }

                // Closes the declaration. The full text also feeds the cache key, so two requests
                // with different columns never share a cache entry.
                sqlCreateFunction += ")\r\n";

                // The key is "email_" plus the SHA-256 hex of the column layout and every mail
                // setting, including the decoded credentials and the raw ForceUpdateMin text. A
                // change to any of them produces a different key.
                hashCode = "email_" + HashSha256(sqlCreateFunction + "_" + emailHost + "_" + emailPort + "_" + emailSecMode + "_" + emailAccount + "_" + emailPassword + "_" + emailFolder + "_" + emailSearch + "_" + limit.ToString() + "_" + saveFolder + "_" + saveContains + "_" + subFolders.ToString() + "_" + forceUpdateMinStr);
                try
                {
                    // A cache hit needs the same key, an entry not marked deadWood, and an expiry
                    // not earlier than now. The stored buffers fill both placeholders and the
                    // method returns OK without reading mail. Any exception during the scan is
                    // swallowed, and the method falls through to a fresh read.
                    foreach (galrarix.Schema.Cache.Item webPageCache in this._core._webPageTableCache.items)
                    {
                        if (webPageCache.code.Equals(hashCode) && webPageCache.deadWood == false && webPageCache.expiresAt.CompareTo(DateTime.Now) >= 0)
                        {
                            lock (webPageCache)
                            {
                                webPageCache.code = hashCode;
                                queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlCreateBlock]", webPageCache.buffer);
                                queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", webPageCache.buffer2);
                                if (queryItem.debug)
                                {
                                    if (queryMainDetails.dataResults.debug == null)
                                    {
                                        queryMainDetails.dataResults.debug = new Query.Data.Debug();
                                    }
                                    queryMainDetails.dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command;
                                }
                                queryItem.status.category = Status.Category.OK;
                                return true;
                            }
                        }
                    }
                }
                catch { }

                // Creates an empty statement when none was supplied, so the replacements below
                // have an object to work on.
                if (queryMainDetails.sqlStatement == null)
                {
                    queryMainDetails.sqlStatement = new Query.Sql.Statement();
                }
                queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlCreateBlock]", sqlCreateFunction);

                StringBuilder sqlInsertBlock = new StringBuilder(15000);

                galrarix.Schema.Email.List emailList = new galrarix.Schema.Email.List();
                // The result is used only if it is an Email.List. Any other result leaves the
                // empty list, which produces no rows.
                object respons = Eval.Library.EmailRead(emailHost, emailPort, emailAccount, emailPassword, emailSecMode, emailFolder, emailSearch, limit, saveFolder, saveContains, subFolders, ref error);
                if (respons is galrarix.Schema.Email.List)
                {
                    emailList = (galrarix.Schema.Email.List)respons;
                }
                // An error reported through the ref parameter is counted as a failed query and
                // returned as the status. Nothing is cached in that case.
                if (error.Length > 0)
                {
                    _core.stats.QueryStatsSet(true, 0, 0, 1);
                    queryItem.status = new Status.Item(Status.Category.Error, "", error, "");
                    return false;
                }

                string sqlInsert = "";
                int seqNo = 0;

                // seqNo counts rows within the current insert statement. A new "insert into @twt
                // values" starts at the first row and again after 1000 rows, keeping within SQL
                // Server's 1000-row limit per VALUES list. For example, 2500 emails produce three
                // statements of 1000, 1000 and 500 rows.
                foreach (galrarix.Schema.Email.Item emailItem in emailList.items)
                {
                    seqNo++;
                    if (seqNo == 1 || seqNo > 1000)
                    {
                        sqlInsert += "insert into @twt values\r\n (";
                        seqNo = 1;
                    }
                    else
                    {
                        sqlInsert += ",(";
                    }

                    DateTime emailDate = emailItem.date.DateTime;
                    // The date is written as a quoted literal in the format yyyy/MM/dd HH:mm:ss,
                    // which carries no time-zone offset.
                    sqlInsert += "'" + emailItem.date.ToString("yyyy/MM/dd HH:mm:ss") + "'";
                    // Each optional column follows the same pattern: a null property becomes SQL
                    // null, and any other value becomes an N-prefixed literal so the nvarchar
                    // column keeps Unicode text.
                    if (_id)
                    {
                        if (emailItem.ID == null)
                        {
                            sqlInsert += ",null";
                        }
                        else
                        {
                            sqlInsert += ",N" + galrarix.Library.Data.QuoteProtect(emailItem.ID, "'");
                        }
                    }
                    if (_idInReplyTo)
                    {
                        if (emailItem.IdReplayTo == null)
                        {
                            sqlInsert += ",null";
                        }
                        else
                        {
                            sqlInsert += ",N" + galrarix.Library.Data.QuoteProtect(emailItem.IdReplayTo, "'");
                        }
                    }
                    if (_emailFrom)
                    {
                        if (emailItem.from == null)
                        {
                            sqlInsert += ",null";
                        }
                        else
                        {
                            sqlInsert += ",N" + galrarix.Library.Data.QuoteProtect(emailItem.from, "'");
                        }
                    }
                    if (_emailTo)
                    {
                        if (emailItem.to == null)
                        {
                            sqlInsert += ",null";
                        }
                        else
                        {
                            sqlInsert += ",N" + galrarix.Library.Data.QuoteProtect(emailItem.to, "'");
                        }
                    }
                    if (_emailCc)
                    {
                        if (emailItem.cc == null)
                        {
                            sqlInsert += ",null";
                        }
                        else
                        {
                            sqlInsert += ",N" + galrarix.Library.Data.QuoteProtect(emailItem.cc, "'");
                        }
                    }
                    if (_priority)
                    {
                        if (emailItem.priority == null)
                        {
                            sqlInsert += ",null";
                        }
                        else
                        {
                            sqlInsert += ",N" + galrarix.Library.Data.QuoteProtect(emailItem.priority, "'");
                        }
                    }
                    if (_importance)
                    {
                        if (emailItem.importance == null)
                        {
                            sqlInsert += ",null";
                        }
                        else
                        {
                            sqlInsert += ",N" + galrarix.Library.Data.QuoteProtect(emailItem.importance, "'");
                        }
                    }
                    // The attachment count is written as a bare number because its column is int.
                    if (_attCount)
                    {
                        sqlInsert += "," + emailItem.attachmentCount.ToString();
                    }
                    // Attachment names are joined with commas, and a comma inside a name becomes
                    // "_" so the list can be split again. For example, "a,b.pdf" and "c.txt" give
                    // "a_b.pdf,c.txt". A count of zero gives an empty string rather than null.
                    if (_att)
                    {
                        if (emailItem.attachmentCount == 0)
                        {
                            sqlInsert += ",''";
                        }
                        else
                        {
                            var attachFileList = "";
                            foreach (galrarix.Schema.Email.ItemAttachmentItem attachemnts in emailItem.attachments)
                            {
                                if (attachFileList.Length > 0)
                                {
                                    attachFileList += ",";
                                }
                                attachFileList += attachemnts.fileName.Replace(",", "_");
                            }
                            sqlInsert += ",N" + galrarix.Library.Data.QuoteProtect(attachFileList, "'");
                        }
                    }
                    // The Subject column is nvarchar(1000). A subject longer than 999 characters
                    // is shortened with Strings.MidZ from position 0 with 998 before quoting.
                    if (_subject)
                    {
                        if (emailItem.subject == null)
                        {
                            sqlInsert += ",null";
                        }
                        else if (emailItem.subject.Length > 999)
                        {
                            sqlInsert += ",N" + galrarix.Library.Data.QuoteProtect(galrarix.Library.Strings.MidZ(emailItem.subject, 0, 998), "'");
                        }
                        else
                        {
                            sqlInsert += ",N" + galrarix.Library.Data.QuoteProtect(emailItem.subject, "'");
                        }
                    }
                    if (_textFormat)
                    {
                        if (emailItem.format == null)
                        {
                            sqlInsert += ",null";
                        }
                        else
                        {
                            sqlInsert += ",N" + galrarix.Library.Data.QuoteProtect(emailItem.format, "'");
                        }
                    }
                    if (_message)
                    {
                        if (emailItem.message == null)
                        {
                            sqlInsert += ",null";
                        }
                        else
                        {
                            sqlInsert += ",N" + galrarix.Library.Data.QuoteProtect(emailItem.message, "'");
                        }
                    }
                    sqlInsert += ")\n";
                }

                // The same text is also copied into sqlInsertBlock, which is what gets stored in
                // the cache.
                queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", sqlInsert);
                sqlInsertBlock.Append(sqlInsert);

                if (queryItem.debug)
                {
                    if (queryMainDetails.dataResults.debug == null)
                    {
                        queryMainDetails.dataResults.debug = new Query.Data.Debug();
                    }
                    queryMainDetails.dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command;
                }

                // The cache lifetime defaults to 120 seconds. A positive ForceUpdateMin is read as
                // minutes, so "5" gives 300 seconds and "0.5" gives 30.
                bool added = false;
                double cacheSeconds = 120;
                if (forceUpdateMinStr.Length > 0 && galrarix.Library.Data.ValDouble(forceUpdateMinStr) > 0)
                {
                    cacheSeconds = galrarix.Library.Data.ValDouble(forceUpdateMinStr) * 60;
                }
                // Expired entries are cleared before the lookup, so a stale entry can be either
                // reused or removed here.
                this._core._webPageTableCache.CleanExpired(false);
                // A lifetime under one second is never cached. For example, ForceUpdateMin "0.01"
                // gives 0.6 seconds.
                if (cacheSeconds >= 1)
                {
                    try
                    {
                        // An entry with the same key is refreshed in place under its lock with the
                        // new SQL, lifetime and creation time, and its deadWood flag is cleared.
                        // If the scan throws, added stays false and a new entry is created
                        // instead.
                        foreach (galrarix.Schema.Cache.Item webPageCache in this._core._webPageTableCache.items)
                        {
                            if (webPageCache.code != null && webPageCache.code.Equals(hashCode))
                            {
                                lock (webPageCache)
                                {
                                    webPageCache.code = hashCode;
                                    webPageCache.buffer = sqlCreateFunction;
                                    webPageCache.buffer2 = sqlInsertBlock.ToString();
                                    webPageCache.buffer3 = "";
                                    webPageCache.expiresAt = DateTime.Now.AddSeconds(cacheSeconds);
                                    webPageCache.created = DateTime.Now;
                                    webPageCache.deadWood = false;
                                }
                                added = true;
                                break;
                            }
                        }
                    }
                    catch { }
                    if (added == false)
                    {
                        // New entry: the key, the create block, the insert block, an empty third
                        // buffer and the lifetime in seconds.
                        galrarix.Schema.Cache.Item webPageCache = new galrarix.Schema.Cache.Item(hashCode, sqlCreateFunction, sqlInsertBlock.ToString(), "", cacheSeconds);
                        this._core._webPageTableCache.CleanExpired(false);
                        this._core._webPageTableCache.Add(webPageCache);
                    }
                }

                return true;
            }
            catch (Exception exception)
            {
                // Any unexpected exception is counted as a failed query and returned with this
                // method's full name as the source.
                _core.stats.QueryStatsSet(true, 0, 0, 1);
                queryItem.status = new Status.Item(Status.Category.Error, "", exception.Message, GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                return false;
            }
        }

        /// <summary>
        /// Encodes the input as UTF-8, treating null as empty, and returns the SHA-256 digest as 64
        /// lowercase hex characters, two per byte.
        /// </summary>
        private static string HashSha256(string value)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(value ?? ""));
                StringBuilder hex = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                {
                    hex.Append(b.ToString("x2"));
                }
                return hex.ToString();
            }
        }

    }
}
