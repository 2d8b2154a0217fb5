/*
 * Security roles are stored as rows of "mdReportRows" with Category 90011, and each role's fields
 * live in that table's generic columns. ListGet reads these rows, Find picks one by code, and
 * Update, Delete and UpdateCodePath write them using SQL text built for SQL Server or PostgreSQL
 * (the read also handles SQLite). Every write stamps the
 * "System.Settings.LastModified.SecurityRole" setting, expires the shared static _cache and calls
 * LoadCheck. LoadCheck reloads the list when that stamp has changed and otherwise waits longer
 * between checks. After each reload CodePathsRefresh condenses the valid roles into bracketed
 * product, code path and user/group lists, which UserSessionRequiresSecurity reads, while
 * FilterResolve turns a role's mapping text into a query filter value.
 */
using galrarix.Query.SecurityRole;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using galrarix.Server;
using Microsoft.VisualBasic;
using Item = galrarix.Query.SecurityRole.Item;

namespace galrarix.Query.Library
{
    public static class SecurityRole
    {
        /// <summary>
        /// Builds a property key by prefixing the code, so "Admin" gives "Security.Role.Admin".
        /// </summary>
        public static string GetPropertyKey(string uniqueCode)
        {
            return "Security.Role." + uniqueCode;
        }

        /// <summary>
        /// Opens a new connection from the system product's primary connection template. Callers
        /// own it and close it in their finally blocks through Access.ConnectionClose.
        /// </summary>
        private static Connection.ItemInstance _GetConnection(galrarix.Core core)
        {
            var id = new galrarix.Connection.ItemDetails(core.product.GetSystem().connectionTemplate.GetPrimaryConnection());
            var connection = id.CreateInstance();
            galrarix.Access.Open(connection);

            return connection;
        }

        /// <summary>
        /// Runs the system product's on-startup process event before roles are read, unless
        /// initializeDone is already set. The flag is checked outside the lock for speed and again
        /// inside it, so two threads that both see it unset cannot both start the event. Any
        /// exception is swallowed so that ListGet still goes on to read the roles.
        /// </summary>
        private static void _SystemProductInitialize(galrarix.Core core)
        {
            try
            {
                if (!core.product.GetSystem().processEvents.onStartUp.initializeDone)
                {
                    lock (core.product.GetSystem().processEvents.onStartUp)
                    {
                        if (!core.product.GetSystem().processEvents.onStartUp.initializeDone)
                        {
                            // The detail query on "System"/"ReportRowHeader" and its resolver
                            // serve only as the context passed to ProcessEventExecute.
                            var query = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "System", "ReportRowHeader");
                            var resolver = new galrarix.Library.Resolver(query);
                            resolver._productItem = core.product.GetSystem();
                            resolver._queryItem = query;
                            core.product.GetSystem().ProcessEventExecute(galrarix.Schema.Process.Module.ModCategory.SystemOnStartup, core.product.GetSystem().processEvents.onStartUp, query, resolver);
                        }
                    }
                }
            }
            catch
            { }
        }

    /// <summary>
    /// Reads roles into a new List: all of them ordered by code when uniqueCode is empty, or only
    /// rows whose ReportCode equals uniqueCode. The prefix set here is where exception text and the
    /// SQL are appended on failure. A successful run returns true without clearing that prefix. The
    /// reader and connection are closed in finally whether the read succeeds or fails.
    /// </summary>
    public static bool ListGet(galrarix.Core core, string uniqueCode, out List list, out string errorMessage)
        {
            if (uniqueCode.Length == 0) errorMessage = @"Query Security Role ListGet error: ";
            else errorMessage = @"Query Security Role Find " + uniqueCode + @" error: ";

            list = new List();
            var connection = (Connection.ItemInstance)null;
            var reader = (IDataReader)null;
            var commandSQL = "";
            
            try
            {
                // Startup initialization runs before the connection is opened, so roles are read
                // only after the system's startup event has had its chance to run.
                _SystemProductInitialize(core);

                connection = _GetConnection(core);

                // Column aliases map table columns to role fields: ReportCode holds the code,
                // LineFormula the mapping, FilterCriteriaA the comments, FilterCriteriaB the code
                // paths, ReverseSign the enabled flag, FutureDate1 the last modified time,
                // FutureChar2 the version, LineName the author and FilterCriteriaC the serialized
                // security. The reader below reads them by position 0 to 10, so this column order
                // must match those indexes.
                commandSQL =
                    " SELECT \"ReportCode\" as UniqueCode,\"LineCategory\" as Category,\"Description\" "
                    + ",\"LineFormula\" as Mapping, \"FilterCriteriaA\" as Comments, \"FilterCriteriaB\" as CodePaths "
                    + ",\"ReverseSign\" as \"Enabled\", \"FutureDate1\" as \"LastModified\", \"FutureChar2\" as \"Version\", \"LineName\" as Author "
                    + ",\"FilterCriteriaC\" as \"Security\" FROM \"mdReportRows\" " + (connection.IsPostgreSQL ? "" : " WITH (NOLOCK) ") + " WHERE \"Category\"=90011 ";

                // The N prefix marks a Unicode string literal for SQL Server and is left off for
                // PostgreSQL. The single-code filter matches ReportCode exactly here, while Update
                // matches it through Upper.
                if (uniqueCode.Length > 0) commandSQL += "AND \"ReportCode\" = " + (connection.IsPostgreSQL ? "" : "N") + galrarix.Library.Data.QuoteProtect(uniqueCode, "'", true) + "\r\n";
                else commandSQL += "ORDER BY 1\r\n";
                
                // PostgreSQL never gets the NOLOCK hint in the first place, so in practice this
                // removes it only for SQLite, which does not accept the SQL Server hint.
                if (connection.IsSQLite || connection.IsPostgreSQL) commandSQL = commandSQL.Replace(" WITH (NOLOCK) ", "");

                reader = galrarix.Access.DataReaderOpen(connection, commandSQL);

                while (reader.Read())
                {
                    var it = new Item();
                    // A failure while filling one row is swallowed, and the partly filled item is
                    // still added at the next step, so one bad row does not stop the rest of the
                    // list.
                    try
                    {
                        // Column 0 is split into code and group by the item itself.
                        // orginalCodeUnique records codeUnique as it was loaded, so that Update
                        // can later tell when the code has been renamed.
                        var code = galrarix.Library.Strings.FormatObject(reader.GetValue(0));
                        it.code = it.GetCode(code);
                        it.group = it.GetGroup(code);
                        it.orginalCodeUnique = it.codeUnique;

                        it.category = galrarix.Library.Strings.FormatObject(reader.GetValue(1));
                        it.description = galrarix.Library.Strings.FormatObject(reader.GetValue(2));
                        it.mapping = galrarix.Library.Strings.FormatObject(reader.GetValue(3));
                        it.comments = galrarix.Library.Strings.FormatObject(reader.GetValue(4));
                        it.codePaths = galrarix.Library.Strings.FormatObject(reader.GetValue(5));
                        // The enabled flag comes from the ReverseSign column, which is the same
                        // column Update writes {/Enabled} into.
                        it.enabled = galrarix.Library.Data.ValBool(reader.GetValue(6));
                        // lastModified is set here so that the item keeps it when column 8 is
                        // empty. When a version string exists, the Version object is replaced
                        // below and lastModified is set again, because the new object would
                        // otherwise lose it.
                        it.version.lastModified = galrarix.Library.Data.ValDateTime(reader.GetValue(7));
                        if (reader.GetValue(8) != null && !(reader.GetValue(8) is DBNull))
                        {
                            // An unparsable version string is ignored, and the item keeps the
                            // default version that already carries lastModified.
                            try
                            {
                                var versionString = galrarix.Library.Strings.FormatObject(reader.GetValue(8));
                                if (versionString.Length > 0)
                                {
                                    it.version = new galrarix.Schema.Version(versionString);
                                    it.version.lastModified = galrarix.Library.Data.ValDateTime(reader.GetValue(7));
                                }
                            }
                            catch { }
                        }
                        it.author = galrarix.Library.Strings.FormatObject(reader.GetValue(9));

                        // If deserializing the security text throws, the item keeps whatever
                        // security object it already had. A null result is then replaced with a
                        // new Security, so the isDefault check below has an object to read.
                        try { it.security = it.security.SerializeStringRead(galrarix.Library.Strings.FormatObject(reader.GetValue(10))); }
                        catch {}
                        if (it.security == null) it.security = new Security();
                  
                    }
                    catch
                    {}
                    list.Add(it);
                    // The list records that at least one enabled role is a default one.
                    // UserSessionRequiresSecurity uses this flag to treat every session as needing
                    // security.
                    if (it.security.isDefault && !list.hasDefaults && it.enabled) list.hasDefaults = true;
                }

                galrarix.Access.DataReaderClose(connection, reader);

                return true;
            }
            catch (Exception ex)
            {
                // The error includes the SQL text, so a failed read can be traced to the exact
                // statement.
                errorMessage += ex.Message + "\n\r" + commandSQL; return false;
            }
            finally { galrarix.Access.DataReaderClose(connection, reader); galrarix.Access.ConnectionClose(connection); }
        }

        /// <summary>
        /// Returns the first role ListGet finds for the code. It returns false with an empty
        /// message when no row matches, and false with ListGet's message when the read fails.
        /// </summary>
        public static bool Find(galrarix.Core core, string uniqueCode, out Item item, out string errorMessage)
        {
            errorMessage = "";
            item = new Item();

            try
            {
                // Accepts codes written in token form. For example "#[Sales]" becomes "Sales",
                // because every "#[" and every "]" in the string is removed.
                if (uniqueCode.StartsWith("#["))
                    uniqueCode = uniqueCode.Replace("#[", "").Replace("]", "");

                errorMessage = "";
                var list = new List();

                try
                {
                    if (!ListGet(core, uniqueCode, out list, out errorMessage)) return false; if (list == null || list.items.Count == 0) { errorMessage = ""; return false; }
                    else item = list.items[0];
                }
                catch (Exception ex)
                {
                    errorMessage += ex.Message; return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = @"Security Role Find " + uniqueCode + @" Error" + errorMessage + "\r\n" + ex.Message; return false;
            }
        }

        /// <summary>
        /// Inserts or updates one role, matching ReportCode without regard to case, after rejecting
        /// a blank code. The statement is first built as a template of {/Name} placeholders, and
        /// values are substituted afterwards. On success the message is cleared, the shared cache
        /// is reloaded and any row left under an old code is deleted.
        /// </summary>
        public static bool Update(galrarix.Core core, Item item, out string errorMessage)
        {
            errorMessage = @"Query Security Role Update error: ";
            var commandSQL = "";
            var connection = (Connection.ItemInstance)null;

            try
            {
                if (item.code.Trim().Length == 0)
                {
                    errorMessage += "code is blank"; return false;
                }

                connection = _GetConnection(core);

                // N is the SQL Server Unicode literal prefix placed before each quoted text value.
                // PostgreSQL gets an empty prefix instead.
                var N = connection.IsPostgreSQL ? "" : "N";

                // One statement performs the upsert: a count of matching rows picks INSERT or
                // UPDATE. SQL Server uses IF with BEGIN/END. PostgreSQL wraps the same logic in an
                // anonymous DO $$ block with IF/THEN/ELSE/END IF and semicolons. Both INSERT lists
                // have 21 entries: StyleAmounts receives an empty string and FutureDate2 receives
                // NULL. LineNo holds the default flag, StyleDescription who modified the role,
                // Disable the admin-exclude flag, Other and FutureChar1 the group and user display
                // lists, and FutureNum1/FutureNum2 the owner-locked and filter flags.
                commandSQL =
                    (connection.IsPostgreSQL ? "DO $$\r\nBEGIN\r\n" : "")
                    + " if (select count(*) from \"mdReportRows\" where \"Category\" = 90011 and Upper(\"ReportCode\")=Upper( {/ReportCode} ) )=0\r\n"
                    + (connection.IsPostgreSQL ? "then" : " begin") + "\r\ninsert into \"mdReportRows\"\r\n ( \"Category\",\"ReportCode\",\"LineCategory\",\"LineNo\",\"Description\",\"LineName\",\"LineFormula\"" +
                    ",\"FilterCriteriaA\",\"FilterCriteriaB\",\"FilterCriteriaC\",\"ReverseSign\",\"StyleDescription\",\"StyleAmounts\",\"Disable\",\"Other\",\"FutureChar1\",\"FutureChar2\",\"FutureDate1\",\"FutureDate2\",\"FutureNum1\",\"FutureNum2\" )\r\n"
                    + " values ( 90011,{/ReportCode},{/Category},{/Default},{/Description},{/Author},{/Mapping},{/Comments},{/CodePaths},{/Security},{/Enabled}\r\n"
                    + " ,{/ModifiedBy},''\r\n"
                    + " ,{/AdminExclude} ,{/GroupDisplayList}\r\n ,{/UserDisplayList}\r\n ,{/Version},{/LastModified},NuLL,{/OwnerLocked},{/ApplyFilterSettings})"
                    + (connection.IsPostgreSQL ? ";" : "") + "\r\n"
                    + (connection.IsPostgreSQL ? "" : " end") + "\r\nelse\r\n"
                    + (connection.IsPostgreSQL ? "" : " begin") + "\r\n" +
                    "update \"mdReportRows\" SET \"LineCategory\" = {/Category}, \"LineNo\"={/Default}\r\n"
                    + ", \"Description\" = {/Description}\r\n, \"LineName\" = {/Author}, \"StyleDescription\" = {/ModifiedBy}\r\n"
                    + " ,\"LineFormula\" = {/Mapping}\r\n"
                    + ",\"FilterCriteriaA\" = {/Comments}\r\n"
                    + ",\"FilterCriteriaB\" = {/CodePaths} \r\n"
                    + ",\"FilterCriteriaC\" = {/Security} "
                    + ",\"Other\" = {/GroupDisplayList} \r\n"
                    + ",\"FutureChar1\" = {/UserDisplayList} \r\n"
                    + ", \"Disable\"={/AdminExclude} "
                    + ",\"ReverseSign\" = {/Enabled}\r\n,\"FutureDate1\" = {/LastModified}\r\n"
                    + ",\"FutureChar2\" = {/Version}, \"FutureNum1\"= {/OwnerLocked}," +
                    "\"FutureNum2\"= {/ApplyFilterSettings} \r\n"
                    + " where \"Category\" = 90011 and Upper(\"ReportCode\")=Upper( {/ReportCode} )"
                    + (connection.IsPostgreSQL ? ";" : "") + "\r\n"
                    + (connection.IsPostgreSQL ? "end if;\r\nEND $$;" : " end") + "\r\n";

                // When the code was changed, the row under the old code is deleted, so the rename
                // does not leave a second role behind. A change of letter case only would match the
                // old row in the upsert, so that row is deleted first; otherwise it is deleted after
                // the new row is written.
                var renamed = !item.codeUnique.Equals(item.orginalCodeUnique) && item.orginalCodeUnique.Length > 0;
                // A rename from "Sales" to "SALES" counts as case-only. Because the upsert
                // compares codes through Upper, it would find the old row, so the old row must be
                // removed before writing.
                var caseOnlyRename = renamed && item.codeUnique.Equals(item.orginalCodeUnique, StringComparison.OrdinalIgnoreCase);
                if (caseOnlyRename && !Delete(core, item.orginalCodeUnique, out var deleteError)) { errorMessage += deleteError; return false; }

                // Each bracketed block in the code paths is compacted in place on the item before
                // saving. Newlines, tabs, spaces and "/" inside the block are removed, so "[Sales,
                // Orders]" is stored as "[Sales,Orders]". Text outside the brackets is left as it
                // is.
                if (item.codePaths.Length > 0 && item.codePaths.Contains(@"[") && item.codePaths.Contains(@"]"))
                {
                    var text = (string)null;
                    var buf = item.codePaths;


                    for (var i = 0; i < 5000; i++)
                    {
                        if (!galrarix.Library.Strings.FindBlock(@"[", @"]", ref buf, out text, out var filter)) break;
                        // Removing the found block from the working copy lets the next FindBlock
                        // call reach the following block. The cap of 5000 passes bounds the loop
                        // in every case.
                        buf = buf.Replace(text, "");
                        item.codePaths = item.codePaths.Replace(text, text.Replace("\n", "").Replace("\r", "").Replace("\t", "").Replace(" ", "").Replace("/", ""));
                    }
                }
                            
                commandSQL = commandSQL.Replace("{/ReportCode}", N + galrarix.Library.Data.QuoteProtect(item.codeUnique, "'", true));
                commandSQL = commandSQL.Replace("{/Category}", N + galrarix.Library.Data.QuoteProtect(item.category, "'", true));
                commandSQL = commandSQL.Replace("{/Description}", N + galrarix.Library.Data.QuoteProtect(item.description, "'", true));
                commandSQL = commandSQL.Replace("{/Mapping}", N + galrarix.Library.Data.QuoteProtect(item.mapping, "'", true));
                commandSQL = commandSQL.Replace("{/CodePaths}", N + galrarix.Library.Data.QuoteProtect(item.codePaths, "'", true));

                // Security is stored as its serialized string in FilterCriteriaC, which ListGet
                // reads back with SerializeStringRead.
                var security = item.security.SerializeStringWrite();
                commandSQL = commandSQL.Replace("{/Security}", N + galrarix.Library.Data.QuoteProtect(security, "'", true));

                commandSQL = commandSQL.Replace("{/Author}", N + galrarix.Library.Data.QuoteProtect(item.author, "'", true));
                // Boolean fields are written as the literals 1 and 0, with no quotes.
                commandSQL = commandSQL.Replace("{/Enabled}", item.enabled ? "1" : "0");
                commandSQL = commandSQL.Replace("{/Default}", item.security.isDefault ? "1" : "0");
                // The timestamp is written as a quoted literal in yyyyMMdd HH:mm:ss form without
                // the N prefix, so that both databases can convert it to a date.
                commandSQL = commandSQL.Replace("{/LastModified}", "'" + string.Format("{0:yyyyMMdd HH:mm:ss}", item.version.lastModified) + "'");
                commandSQL = commandSQL.Replace("{/Version}", N + galrarix.Library.Data.QuoteProtect(item.version.ToString(false), "'", true));
                commandSQL = commandSQL.Replace("{/ModifiedBy}", N + galrarix.Library.Data.QuoteProtect(item.modifiedBy, "'", true));
                commandSQL = commandSQL.Replace("{/Comments}", N + galrarix.Library.Data.QuoteProtect(item.comments, "'", true));
                if (item.security.adminExclude)
                    commandSQL = commandSQL.Replace("{/AdminExclude}", "1"); else commandSQL = commandSQL.Replace("{/AdminExclude}", "0");
                if (item.security.ownerLocked)
                    commandSQL = commandSQL.Replace("{/OwnerLocked}", "1"); else commandSQL = commandSQL.Replace("{/OwnerLocked}", "0");
                if (item.security.applyBasedOnFilter)
                    commandSQL = commandSQL.Replace("{/ApplyFilterSettings}", "1"); else commandSQL = commandSQL.Replace("{/ApplyFilterSettings}", "0");
                  
                commandSQL = commandSQL.Replace("{/GroupDisplayList}", N + galrarix.Library.Data.QuoteProtect(item.security.groupDisplayList, "'", true));
                commandSQL = commandSQL.Replace("{/UserDisplayList}", N + galrarix.Library.Data.QuoteProtect(item.security.userDisplayList, "'", true));
 
                // Every placeholder has been substituted by this point. A placeholder left in the
                // template would reach the database as literal text and make the statement fail.
                galrarix.Access.ExecuteCommand(connection, commandSQL);
                
                // Stamping the shared LastModified setting and pushing the expiry one second into
                // the past makes the next LoadCheck compare stamps, see the change and reload at
                // once. The same applies to other instances that read the setting once their own
                // expiry passes.
                core.server.settings.Update("System.Settings.LastModified.SecurityRole", DateTime.UtcNow);
                _cache._cacheExpiresAt = System.DateTime.Now.AddSeconds(-1);
                LoadCheck(core);
                // For a rename that changes more than case, the old row is deleted only after the
                // new row has been written, so a failed write does not lose the role.
                if (renamed && !caseOnlyRename && !Delete(core, item.orginalCodeUnique, out var deleteErrorAfter)) { errorMessage += deleteErrorAfter; return false; }
                errorMessage = ""; return true;

            }
            catch (Exception ex)
            {
                // The message carries a leading slice of the SQL, taken by MidZ from position 0
                // with length 1000, to keep it short.
                errorMessage += ex.Message + "\r\n" + galrarix.Library.Strings.MidZ(commandSQL, 0, 1000);
                return false;
            }
            finally { galrarix.Access.ConnectionClose(connection); }
        }

        /// <summary>
        /// Deletes the role row whose ReportCode equals the code exactly; this match is
        /// case-sensitive, unlike Update's. It then stamps LastModified and forces a cache reload
        /// in the same way Update does.
        /// </summary>
        public static bool Delete(galrarix.Core core, string uniqueCode, out string errorMessage)
        {
            var connection = (Connection.ItemInstance)null;
            errorMessage = "Query Security Role Delete " + uniqueCode + @" error: ";

            try
            {
                if (uniqueCode.Trim().Length == 0)
                {
                    errorMessage += "code is blank"; return false;
                }

                connection = _GetConnection(core);
                var commandRetrieve = "DELETE FROM \"mdReportRows\" WHERE "
                    + "\"Category\" = 90011 and \"ReportCode\"=" + (connection.IsPostgreSQL ? "" : "N") + galrarix.Library.Data.QuoteProtect(uniqueCode, "'", true);

                galrarix.Access.ExecuteCommand(connection, commandRetrieve);

                core.server.settings.Update("System.Settings.LastModified.SecurityRole", DateTime.UtcNow);
                _cache._cacheExpiresAt = System.DateTime.Now.AddSeconds(-1);
                LoadCheck(core);
                errorMessage = "";
                return true;
            }
            catch (Exception ex)
            {
                errorMessage += ex.Message; return false;
            }
            finally { galrarix.Access.ConnectionClose(connection); }
        }


        /// <summary>
        /// Adds or removes one code path across the roles in the given list. Items whose
        /// procControl is "selected" gain codePathMatch on its own line if they lack it, and all
        /// other items have every occurrence removed. Only items that actually change get an UPDATE
        /// of FilterCriteriaB, and the cache is reloaded only when at least one item changed.
        /// </summary>
        public static bool UpdateCodePath(galrarix.Core core, galrarix.Query.SecurityRole.List list, string codePathMatch, out string errorMessage)
        {
            var commandSQL = "";

            var connection = (Connection.ItemInstance)null;

            try
            {

               if (codePathMatch.Trim().Length == 0) 
                {
                    errorMessage = @"Query Security Role CodePath Update error: code path is blank"; return false;
                }
               

                connection = _GetConnection(core);
               
                var update = false;
                for (var i = 0; i < list.items.Count; i++)
                {
                    if (list.items[i].procControl.Equals("selected"))
                    {
                        // Appending keeps one path per line. For example "[P,T]" with "[P,U]"
                        // added becomes "[P,T]\r\n[P,U]\r\n", and text that already ends in CRLF
                        // gets no extra blank line.
                        if (list.items[i].codePaths.Contains(codePathMatch)) continue;
                        else if (list.items[i].codePaths.Length == 0) list.items[i].codePaths += codePathMatch + "\r\n";
                        else if (list.items[i].codePaths.EndsWith("\r\n")) list.items[i].codePaths += codePathMatch + "\r\n";
                        else list.items[i].codePaths += "\r\n" + codePathMatch + "\r\n";
                    }
                    else
                    {
                        if (!list.items[i].codePaths.Contains(codePathMatch)) continue;
                        list.items[i].codePaths = list.items[i].codePaths.Replace(codePathMatch, "");
                    }


                    // Each Replace is applied twice so that up to four consecutive line breaks,
                    // which can be left where a removed path sat between lines, shrink to one.
                    list.items[i].codePaths = list.items[i].codePaths.Replace("\r\n\r\n", "\r\n").Replace("\r\n\r\n", "\r\n");
                    list.items[i].codePaths = list.items[i].codePaths.Replace("\n\n", "\n").Replace("\n\n", "\n");
                    update = true;

                    var N = connection.IsPostgreSQL ? "" : "N";
                    commandSQL =
                            @"UPDATE ""mdReportRows"" SET ""FilterCriteriaB"" = {/CodePaths} WHERE ""Category"" = 90011 and Upper(""ReportCode"")=Upper("
                            + N + galrarix.Library.Data.QuoteProtect(list.items[i].codeUnique, "'", true)
                            + ") ";

                    commandSQL = commandSQL.Replace("{/CodePaths}", N + galrarix.Library.Data.QuoteProtect(list.items[i].codePaths, "'", true));
      
                    galrarix.Access.ExecuteCommand(connection, commandSQL);
                }

                if (update)
                {
                    core.server.settings.Update("System.Settings.LastModified.SecurityRole", DateTime.UtcNow);
                    _cache._cacheExpiresAt = System.DateTime.Now.AddSeconds(-1);
                    LoadCheck(core);
                }

                errorMessage = "";
                return true;

            }
            catch (Exception ex)
            {
                errorMessage = @"Query Security Role CodePath Update error: " + ex.Message + "\r\n" + galrarix.Library.Strings.MidZ(commandSQL, 0, 1000);
                return false;
            }
            finally { galrarix.Access.ConnectionClose(connection); }
        }


        /// <summary>
        /// Returns dictionary text for dictCode when the query details are MainDetails. Otherwise,
        /// or on any exception, it returns defaultText if non-empty and dictCode if not. For
        /// example, null details with an empty default return dictCode itself.
        /// </summary>
        public static string LanguageGet(galrarix.Core core, galrarix.Query.Command.Item qi, string dictCode, string defaultText)
        {
            try
            {
                if (qi.details == null)
                {
                    if (defaultText != null && defaultText.Length > 0) return defaultText; else return dictCode;
                }
                else if (qi.details is galrarix.Query.Command.Objects.MainDetails)
                    return (qi.details as galrarix.Query.Command.Objects.MainDetails).LanguageTextDefaultGet(dictCode, defaultText);
                else
                {
                    if (defaultText != null && defaultText.Length > 0) return defaultText; else return dictCode;
                }
            }
            catch
            {
                if (defaultText != null && defaultText.Length > 0) return defaultText; else return dictCode;
            }
        }

        /// <summary>
        /// Replaces each {_SysProp:name} token in buf with the global setting of that name, with
        /// its trailing whitespace trimmed. A blank name drops the token, and an unknown name
        /// leaves the marker "!!SysProp:name!!". Block comments are removed afterwards. It returns
        /// true when no tokens are present, and false only if an exception occurs.
        /// </summary>
        public static bool SysPropResolve(galrarix.Core core, ref string buf)
        {
            if (!buf.Contains("{_SysProp:"))
                return true;

            try
            {
                var text = (string)null;
                var filter = (string)null;

                // The loop works on buf itself: replacing a found token takes it out of buf, so
                // the next FindBlock finds the next token. The cap of 200 stops the loop even when
                // a resolved value itself contains another token.
                for (var i = 0; i < 200; i++)
                {
                    if (!galrarix.Library.Strings.FindBlock("{_SysProp:", "}", ref buf, out text, out filter)) break;
                    filter = galrarix.Library.Strings.GroomWhiteSpace(filter);
                    if (filter.Length == 0)
                    {
                        buf = buf.Replace(text, "");
                        continue;
                    }

                    // "!!!" is passed as the fallback value, and getting it back is treated as
                    // meaning the setting was not found.
                    var queryResult = core.server.settings.GlobalValueFind(filter, "!!!");
                    if (queryResult.Equals("!!!")) buf = buf.Replace(text, "!!SysProp:" + filter + "!!");
                    else buf = buf.Replace(text, galrarix.Library.Strings.FormatObject(queryResult).TrimEnd());
                    buf = buf.Replace(text, "");
                    continue;
                }

                if (buf.Contains("/*")) buf = galrarix.Library.Strings.RemoveComments(buf);
            }
            catch
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Rewrites filter item fi so that its single value comes from the role's mapping text. The
        /// mapping is cleaned of comments, {_SysProp:} tokens and line breaks. If it has
        /// [key&gt;&gt;values] blocks, the block whose key names the query's code path is chosen,
        /// with a block keyed only "&gt;&gt;" as the fallback. LoadCheck runs first so the shared
        /// cache is current.
        /// </summary>
        public static bool FilterResolve(galrarix.Core core, galrarix.Query.Command.Item qi, galrarix.Query.Command.FilterItem fi, galrarix.Query.SecurityRole.Item item, out string errorMessage)
        {
            LoadCheck(core);
            errorMessage = "";
            var buf = item.mapping;
            if (buf.Contains("/*")) buf = galrarix.Library.Strings.RemoveComments(buf);

            if (buf.Contains("{_SysProp:"))
            {
                try
                {
                    // Tokens are searched in a separate copy while replacements go into buf, so
                    // values substituted into buf are not searched again.
                    var searchCopy = buf;
                    var foundBlock = (string)null;
                    var filter = (string)null;
                    for (var i = 0; i < 200; i++)
                    {
                        if (!galrarix.Library.Strings.FindBlock("{_SysProp:", "}", ref searchCopy, out foundBlock, out filter)) break;
                        searchCopy = searchCopy.Replace(foundBlock, "");

                        filter = galrarix.Library.Strings.GroomWhiteSpace(filter);
                        if (filter.Length == 0) continue;
                        var queryResult = core.server.settings.GlobalValueFind(filter, "!!!");
                        if (queryResult.Equals("!!!")) buf = buf.Replace(foundBlock, "!!SysProp:" + filter + "!!");
                        else buf = buf.Replace(foundBlock, galrarix.Library.Strings.FormatObject(queryResult).TrimEnd());
                    }

                    if (buf.Contains("/*")) buf = galrarix.Library.Strings.RemoveComments(buf);
                }
                catch
                {

                }
            }

            // Line breaks and tabs are removed so that blocks spread over several lines can be
            // matched as single strings.
            if (buf.Contains("\r")) buf = buf.Replace("\r", "");
            if (buf.Contains("\n")) buf = buf.Replace("\n", "");
            if (buf.Contains("\t")) buf = buf.Replace("\t", "");

            if (buf.Contains(@"[") && buf.Contains(@">>") && buf.Contains(@"]"))
            {

                var defaultMappings = "";
                var codePath = ""; 
                // The code path to match comes from the first filter item whose codePath has no
                // "/", resolved through FindCodePathValue. If no such item exists, it stays empty.
                foreach (Query.Command.FilterItem fii in qi.filter.items)
                {
                     if (!fii.codePath.Contains("/"))
                     {
                        codePath = qi.filter.FindCodePathValue(fii.codePath, 0, 0, ""); break;
                     }
                }


                // Four key forms are built from the code path, lowercased and with spaces removed.
                // For "Region" they are "region>>", "region|", "|region|" and "|region>>". Below,
                // each form is also tried with "|" turned into ",".
                var codePathMatch1 = codePath.Replace(" ", "").ToLower() + ">>";
                var codePathMatch2 = codePath.Replace(" ", "").ToLower() + "|";
 
                var codePathMatch5 = "|" + codePath.Replace(" ", "").ToLower() + "|";
                var codePathMatch6 = "|" + codePath.Replace(" ", "").ToLower() + ">>";
     

                var foundBlock = (string)null;
                
                var filter = (string)null;
                var matched = false;
                var remaining = buf;
                buf = "";
                
               
                for (var m = 0; m< 1000; m++)
                {
                    if (!galrarix.Library.Strings.FindBlock("[", "]", ref remaining, out foundBlock, out filter)) break;
                    remaining = remaining.Replace(foundBlock, "");
                    var blockKey = filter;
                    
                    // The block key is the text up to and including the first ">>", lowercased and
                    // with spaces removed. A block such as "Region >> A,B" yields the key
                    // "region>>" and the values "A,B" that follow the ">>".
                    blockKey = galrarix.Library.Strings.MidZ(blockKey, 0, blockKey.IndexOf(">>") + 2).Replace(" ", "").ToLower();
                    // A block whose key starts with ">>" supplies the default values, used when no
                    // other block matches. For example, "[Region>>A,B][>>Z]" gives "Z" for any
                    // code path other than Region.
                    if (blockKey.Trim().StartsWith(">>")) 
                        defaultMappings = galrarix.Library.Strings.MidZ(filter, filter.IndexOf(">>") + 2, filter.Length);


                    // Keys are tried from most to least specific: a key that starts with the path,
                    // a key that contains the path between "|" separators, the same two with
                    // commas, and finally a key that starts with the path followed by a comma. The
                    // first block that matches wins and ends the scan.
                    if (blockKey.StartsWith(codePathMatch1) || blockKey.StartsWith(codePathMatch2))
                    {
                        buf = galrarix.Library.Strings.MidZ(filter, filter.IndexOf(">>") + 2, filter.Length);
                        matched = true;
                        break;
                    }
                    else if (blockKey.Contains(codePathMatch5) || blockKey.Contains(codePathMatch6))
                    {
                        buf = galrarix.Library.Strings.MidZ(filter, filter.IndexOf(">>") + 2, filter.Length);
                        matched = true;
                        break;
                    }
                    else if (blockKey.Contains(codePathMatch5.Replace("|", ",")) || blockKey.Contains(codePathMatch6.Replace("|", ",")))
                    {
                        buf = galrarix.Library.Strings.MidZ(filter, filter.IndexOf(">>") + 2, filter.Length);
                        matched = true;
                        break;
                    }
                    if (blockKey.StartsWith(codePathMatch2.Replace("|", ",")))
                    {
                        buf = galrarix.Library.Strings.MidZ(filter, filter.IndexOf(">>") + 2, filter.Length);
                        matched = true;
                        break;
                    }
                }


                // When no block matches, the default values are used if any were seen. With no
                // default, resolution fails with the error message below.
                if (!matched)
                {
                    if (defaultMappings.Trim().Length == 0)
                    {
                        errorMessage = LanguageGet(core, qi, "SecurityRolepingInvalid", "Invalid Security Roleping Code") + ": ."
                                   + "\r\n\r\nNo mapping values for default defined.  [::A,B,C]"; return false;
                    }
                    else buf = defaultMappings;

                }

            }

            // An empty result fails, whether the mapping was empty or the chosen block had no
            // values.
            if (buf.Trim().Length == 0)
            {
                errorMessage = LanguageGet(core, qi, "SecurityRolepingInvalid", "Invalid Security Roleping Code") + ": ." + "\r\n\r\nNo mapping values"; return false;
            }


            // A leading "<<" is stripped so that the prefix added below appears exactly once.
            if (buf.Trim().StartsWith("<<"))
                buf = galrarix.Library.Strings.ReplaceFirst(buf, "<<", "");


            // Existing filter values are replaced by one value. NotEqual keeps its operator and
            // gets the "<<!" prefix, and every other operator is forced to Equal with the "<<"
            // prefix.
            fi.items.Clear();
            if (fi.op == galrarix.Query.Command.FilterOperator.NotEqual)
                fi.items.Add(new galrarix.Query.Command.FilterValue("<<!" + buf));
            else
            {
                fi.op = galrarix.Query.Command.FilterOperator.Equal;
                fi.items.Add(new galrarix.Query.Command.FilterValue("<<" + buf));
            }

    

            return true;
        }

        /// <summary>
        /// Builds a bracketed match key from the query's product, table and first non-hidden output
        /// column. For example, product "P", table "T" and output "C" give "[P,T,C]". With no
        /// visible output the key is "[P,T,]".
        /// </summary>
        public static string CodePathMatchBuild(galrarix.Query.Command.Item qi)
        {
            var buf = "[" + qi.productCode + "," + qi.tableCode + ",";
            foreach (galrarix.Query.Command.OutputItem oi in qi.output.items)
            {
                if (!oi.hidden)
                {
                    buf += oi.codePath; break;
                }
            }
            return buf + "]";
        }

        /// <summary>
        /// Returns a copy of the cached role list after a LoadCheck. If cloning throws, it retries
        /// under the list's lock. If that also fails, it returns the cached list instance itself
        /// rather than a copy.
        /// </summary>
        public static Query.SecurityRole.List Clone(galrarix.Core core)
        { try { LoadCheck(core); return _cache.list.Clone(); } catch { try { lock (_cache.list) return _cache.list.Clone(); } catch { return _cache.list; } } }

        /// <summary>
        /// Keeps the shared cache in step with the LastModified setting and returns true only when
        /// a reload was attempted. In local cache mode it keeps an empty list and never reads the
        /// database. The setting is checked only after the expiry passes. Each unchanged check
        /// lengthens the next wait: counts 0 to 14 use the short interval and 15 to 29 the medium
        /// one. From 30 on the long interval applies and the count is held at 61. A detected change
        /// resets the count to 0, or to 15 when it stood at -1.
        /// </summary>
        public static bool LoadCheck(galrarix.Core core)
        {
            try
            {
                var cacheUpdate = false;

                if (_cache == null)
                {
                    _cache = new galrarix.Query.SecurityRole.Cache();
                    cacheUpdate = true;
                }

                if (core.localCacheMode)
                {
                    if (_cache.list == null) _cache.list = new galrarix.Query.SecurityRole.List();
                    return true;
                }

                if (_cache.list == null)
                {
                    _cache.list = new galrarix.Query.SecurityRole.List();
                    cacheUpdate = true;
                }
                else if (_cache._cacheExpiresAt.CompareTo(System.DateTime.Now) <= 0)
                {
                    var lastModified = core.server.settings.Find("System.Settings.LastModified.SecurityRole", new System.DateTime(1901, 1, 1));
                    if (!lastModified.Equals(_cache._cacheLastModifiedUtc))
                    {
                        _cache._cacheLastModifiedUtc = lastModified;
                        cacheUpdate = true;
                        if (_cache._cacheCheckCount == -1) _cache._cacheCheckCount = 15;
                        else _cache._cacheCheckCount = 0;
                    } 
                    else
                    {
                        if (_cache._cacheCheckCount >= 30)
                        {
                            _cache._cacheExpiresAt =
                                System.DateTime.Now.AddSeconds(_cache._cacheCheckSecondsLong);
                            _cache._cacheCheckCount = 60;
                        }
                        else if (_cache._cacheCheckCount >= 15)
                        {
                            _cache._cacheExpiresAt =
                                System.DateTime.Now.AddSeconds(_cache._cacheCheckSecondsMed);
                        }
                        else
                        {
                            _cache._cacheExpiresAt =
                                System.DateTime.Now.AddSeconds(_cache._cacheCheckSecondsShort);
                        }
                        _cache._cacheCheckCount += 1;
                        return false;
                    }
                }
                else
                {
                    return false;
                }


                // The interval is chosen from the backoff count, and the stamp is read again
                // before the list is replaced. If ListGet fails, the old list and its expiry stay
                // in place, so the next call checks again at once.
                if (cacheUpdate)
                {
                    lock (_cache.list)
                    {
                        var _checkSeconds = _cache._cacheCheckSecondsShort;
                        if (_cache._cacheCheckCount >= 30) _checkSeconds = _cache._cacheCheckSecondsLong;
                        else if (_cache._cacheCheckCount >= 15) _checkSeconds = _cache._cacheCheckSecondsMed;
                       
                        _cache._cacheLastModifiedUtc = core.server.settings.Find("System.Settings.LastModified.SecurityRole", new System.DateTime(1901, 1, 1));
                        if (ListGet(core, "", out var list, out var errorMessage))
                        {
                            _cache.list = list;
                            _cache._cacheExpiresAt = System.DateTime.Now.AddSeconds(_checkSeconds);
                            // The match lists are rebuilt from the new list right away, so they
                            // always describe the list that was just loaded.
                            CodePathsRefresh(core);
                        }
                    }
                    return true;
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Marks each cached role as valid or invalid and collects, from the valid ones, every
        /// distinct bracketed code path block, each block's product key and the user/group IDs they
        /// restrict. The results are published to the cache together under a lock, and the cache
        /// counts as active only when both a product and a user/group entry exist.
        /// </summary>
        public static void CodePathsRefresh(galrarix.Core core)
        {
            try
            {
                var matchProductList = "";
                var matchProductSuperList = "";
                var matchCodePathList = "";
                var matchUserGroupList = "";
                var rs = _cache.list;

                lock (rs)
                {
                    for (var i = rs.items.Count - 1; i >= 0; i--)
                    {
                        try
                        {
                            rs.items[i].isValid = true;
                            // A role is valid only if it is enabled, has code paths and a mapping,
                            // and restricts at least one user or group or is a default role.
                            if (!rs.items[i].enabled || rs.items[i].codePaths.Length == 0 || rs.items[i].mapping.Length == 0
                                || (rs.items[i].security.restrictItems.Count == 0 && !rs.items[i].security.isDefault)) { rs.items[i].isValid = false; continue; }

                            if (rs.items[i].codePaths.Contains("/*"))
                                rs.items[i].codePaths = galrarix.Library.Strings.RemoveComments(rs.items[i].codePaths);

                            // {_SysProp:} tokens in code paths are resolved the same way as in
                            // FilterResolve. The result is written back into the cached item, so
                            // later refreshes see the resolved text.
                            if (rs.items[i].codePaths.Contains("{_SysProp:"))
                            {
                                try
                                {
                                    var searchCopy = rs.items[i].codePaths;
                                    var buf = searchCopy;
                                    var foundBlock = (string)null;
                                    var filter = (string)null;
                                    for (var j = 0; j < 200; j++)
                                    {
                                        if (!galrarix.Library.Strings.FindBlock("{_SysProp:", "}", ref searchCopy, out foundBlock, out filter)) break;
                                        searchCopy = searchCopy.Replace(foundBlock, "");

                                        filter = galrarix.Library.Strings.GroomWhiteSpace(filter);
                                        if (filter.Length == 0) continue;
                                        var queryResult = core.server.settings.GlobalValueFind(filter, "!!!");
                                        if (queryResult.Equals("!!!")) buf = buf.Replace(foundBlock, "!!SysProp:" + filter + "!!");
                                        else buf = buf.Replace(foundBlock, galrarix.Library.Strings.FormatObject(queryResult).TrimEnd());
                                    }

                                    if (buf.Contains("/*")) buf = galrarix.Library.Strings.RemoveComments(buf);
                                    rs.items[i].codePaths = buf;
                                }
                                catch
                                {
                                }
                            }
                            // Code paths need at least one "[" and "]" and a comma, because each
                            // block is read as product, then the rest.
                            if (!rs.items[i].codePaths.Contains("[") || !rs.items[i].codePaths.Contains("]") || !rs.items[i].codePaths.Contains(",")) { rs.items[i].isValid = false; continue; }

                            rs.items[i].codePaths = rs.items[i].codePaths.Replace("\n", "").Replace("\r", "").Replace("\t", "").Replace(" ", "");
                            var remaining = rs.items[i].codePaths;
                            var text = (string)null;
                            var blockInner = (string)null;
                            for (var k = 0; k < 5000; k++)
                            {
                                if (!galrarix.Library.Strings.FindBlock("[", "]", ref remaining, out text, out blockInner)) break;
                                remaining = remaining.Replace(text, "");
                                if (text.Contains(" ")) text = text.Replace(" ", "");

                                if (!matchCodePathList.Contains(text) && text.Contains(","))
                                {
                                    matchCodePathList += text;

                                    // The product key is the block up to its first comma plus "]".
                                    // For "[Sales,Orders]" it is "[Sales]". A block that is just a
                                    // product, such as "[Sales,]", also equals its key once commas
                                    // are removed, so it is added to the super list as well.
                                    var productKey = galrarix.Library.Strings.MidZ(text, 0, text.IndexOf(",")).Trim() + "]";
                                    if (!matchProductList.Contains(productKey)) matchProductList += productKey;
                                    if (text.Replace(",", "").Equals(productKey)) if (!matchProductSuperList.Contains(productKey)) matchProductSuperList += productKey;
                                }
                            }

                            var node = "";
                            for (var j = 0; j < rs.items[i].security.restrictItems.Count; j++)
                            {
                                // User and group IDs are stored bracketed, for example "[12]".
                                // UserSessionRequiresSecurity searches this string for IDs.
                                node = "[" + rs.items[i].security.restrictItems[j].ID.ToString() + "]";
                                if (!matchUserGroupList.Contains(node)) matchUserGroupList += node;
                            }

                        }
                        catch
                        {

                        }
                    }
                }

                // The lock is taken on the previous match string, and all four lists and the
                // active flag are then swapped in one step under it.
                var matchCodePathList2 = _cache.matchCodePathList;
                lock (matchCodePathList2)
                {
                    _cache.matchProductList = matchProductList;
                    _cache.matchProductSuperList = matchProductSuperList;
                    _cache.matchCodePathList = matchCodePathList;
                    _cache.matchUserGroupList = matchUserGroupList;
                    _cache.active = matchProductList.Length > 0 && matchUserGroupList.Length > 0;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Tells whether a session falls under security roles, caching the answer on the session
        /// until the cache's LastModified stamp changes. A session is active when its user or group
        /// ID appears in the user/group list, when any enabled default role exists, or when any of
        /// its extra group users does. A null session returns false.
        /// </summary>
        public static bool UserSessionRequiresSecurity(galrarix.Core core, galrarix.Server.UserSession.Item userSession)
        {
            var usUpdate = false;
            if (userSession == null) return false;

            if (userSession.securityRoles == null)
            {
                userSession.securityRoles = new galrarix.Query.SecurityRole.UserSession();
                usUpdate = true;
            }
            else if (!userSession.securityRoles.syncDateTime.Equals(_cache._cacheLastModifiedUtc))
                usUpdate = true;


            if (!usUpdate) return userSession.securityRoles.active;
            try
            {
                // The sync stamp is set before evaluation, so a failure in the block below leaves
                // the result as it stands until the stamp changes again.
                userSession.securityRoles.syncDateTime = _cache._cacheLastModifiedUtc;

                if (_cache.matchUserGroupList.Contains(userSession.user.ID.ToString()) ||
                        _cache.matchUserGroupList.Contains(userSession.user.groupID.ToString())
                    )
                    userSession.securityRoles.active = true;
                else if (_cache.list != null && _cache.list.hasDefaults) userSession.securityRoles.active = true;
                else userSession.securityRoles.active = false;

                // userWinGroups is split on "+". Entries from the second one onward are looked up
                // as user codes: "x+GroupA+GroupB" checks only "GroupA" and "GroupB". Each match
                // adds its ID and, once per group, its group ID.
                if (userSession.userWinGroups != null && userSession.userWinGroups.Length > 0) 
                {
                    var parts = userSession.userWinGroups.Split('+');
                    var user = (galrarix.Server.User.Item)null;
                    var groupList = "";

                    lock (userSession.securityRoles.winGroupIdList)
                    {
                        userSession.securityRoles.winGroupIdList.Clear();
                        for (var i = 1; i < parts.Length; i++)
                        {
                            if (core.server.user.FindCode(parts[i], out user)) 
                            {
                                userSession.securityRoles.winGroupIdList.Add(user.ID);
                                if (!groupList.Contains(user.groupID.ToString())) 
                                {
                                    userSession.securityRoles.winGroupIdList.Add(user.groupID);
                                    groupList += "[" + user.groupID.ToString() + "]";
                                }
                            }
                        }

                        if (!userSession.securityRoles.active)
                        {
                            for (int j = 0; j < userSession.securityRoles.winGroupIdList.Count; j++) 
                            {
                                if (_cache.matchUserGroupList.Contains(userSession.securityRoles.winGroupIdList[j].ToString()))
                                    { userSession.securityRoles.active = true; break; }
                            }
                        }
                    }
                }


            }
            catch
            {

            }


            return userSession.securityRoles.active;
        }


        /// <summary>
        /// Shared by every method in this class and by every caller in the process. It stays null
        /// until LoadCheck creates it, and Update and Delete set its expiry directly.
        /// </summary>
        public static Cache _cache = null;
    } //--- class 
} //--- namespace 
