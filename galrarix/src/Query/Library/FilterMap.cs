/*
 * Keeps filter-mapping definitions as rows of the "mdReportRows" table with Category 90009, caches
 * them in memory and uses them to rewrite query filter values. ListGet reads the rows into items,
 * and Find, Update, Delete and UpdateCodePath build on it or write rows back. Each write stamps
 * the shared "System.Settings.LastModified.FilterMap" setting and expires the cache, though
 * UpdateCodePath does so only when a row changed. LoadCheck keeps the static _cacheList and
 * reloads it through ListGet once 30 seconds have passed and that setting has changed.
 * FilterResolve and ParseCodeList expand "#[code]" tokens into mapped values, choosing among
 * "[key>>value]" blocks by the query's first top-level filter code path, and
 * MatchValueWithParsedArray maps a value back to its entry using ParseCodeList's tab-separated
 * output.
 */
using galrarix.Library;
using System.Collections.Generic;
using System;

namespace galrarix.Query.Library
{
    /// <summary>
    /// All state here is static and shared by every caller: the cache fields at the end of the
    /// class, plus the database rows and the last-modified setting that the write methods change.
    /// </summary>
    public static class FilterMap
    {
        /// <summary>
        /// Selects which item field ParseCodeList compares each input code against,
        /// case-insensitively: codeUnique, group or category.
        /// </summary>
        public enum BasedOnType
        {
            UniqueCode =0, 
            Group =1,
            Category =2
        }

        /// <summary>
        /// Selects which field of a matched "!#[...]" header entry MatchValueWithParsedArray
        /// returns: index 0 with or without its "#[" and "]", or index 1 group, 2 code, 3 category
        /// or 4 description.
        /// </summary>
        public enum ReturnMode
        {
            UniqueCodeWithBrackets=0 ,
            UniqueCode=1,
            Group =2,
            Code=3,
            Category=4,
            Description=5
        }

        /// <summary>
        /// Builds a property key by prefixing the code, so "ABC" gives "Filter.Map.ABC".
        /// </summary>
        public static string GetPropertyKey(string uniqueCode)
        {
            return "Filter.Map." + uniqueCode;
        }

        /// <summary>
        /// Opens a new instance of the system product's primary connection. Callers own the
        /// returned connection and must close it, which every caller here does in a finally block
        /// with ConnectionClose.
        /// </summary>
        private static galrarix.Connection.ItemInstance _GetConnection(galrarix.Core core)
        {
            galrarix.Connection.ItemDetails cid = new galrarix.Connection.ItemDetails(core.product.GetSystem().connectionTemplate.GetPrimaryConnection());
            galrarix.Connection.ItemInstance conn = cid.CreateInstance();
            galrarix.Access.Open(conn);
            return conn;
        }

        /// <summary>
        /// Runs the system product's on-startup process events before filter maps are first read.
        /// Exceptions are swallowed so that a failing startup step doesn't stop ListGet from
        /// reading rows.
        /// </summary>
        private static void _SystemProductInitialize(galrarix.Core core)
        {
            try
            {
                galrarix.Schema.Product.Item prod = core.product.GetSystem();
                // The flag is checked again after the lock is taken, so a thread that waited on
                // the lock skips the work if the flag was set while it waited.
                if (!prod.processEvents.onStartUp.initializeDone)
                {
                    lock (prod.processEvents.onStartUp)
                    {
                        if (!prod.processEvents.onStartUp.initializeDone)
                        {
                            // A query item for "System" / "FilterMapping" with QueryMode.None,
                            // plus a resolver tied to the product and that query, gives the
                            // startup events a context to run in.
                            galrarix.Query.Command.Item mappingQuery = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.None, "System", "FilterMapping");
                            galrarix.Library.Resolver mappingResolver = new galrarix.Library.Resolver(mappingQuery);
                            mappingResolver._productItem = prod;
                            mappingResolver._queryItem = mappingQuery;
                            prod.ProcessEventExecute(galrarix.Schema.Process.Module.ModCategory.SystemOnStartup, prod.processEvents.onStartUp, mappingQuery, mappingResolver);
                        }
                    }
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Reads filter-map rows into a new list. An empty uniqueCode loads every row sorted by
        /// ReportCode, and any other value loads rows with that exact ReportCode. A query that
        /// finds nothing still returns true with an empty list. On success errorMessage is left
        /// holding its prefix, so callers must go by the return value.
        /// </summary>
        public static bool ListGet(galrarix.Core core, string uniqueCode, out galrarix.Query.FilterMap.List list, out string errorMessage)
        {
            // uniqueCode must not be null, because this length check runs before the try block and
            // a null would throw out of the method.
            if (uniqueCode.Length == 0)
            {
                errorMessage = "Query Filter Map ListGet error: ";
            }
            else
            {
                errorMessage = "Query Filter Map Find " + uniqueCode + " error: ";
            }
            // The list is created before the try so the out value is always set. A failure partway
            // through reading leaves it holding the rows read so far.
            list = new galrarix.Query.FilterMap.List();

            galrarix.Connection.ItemInstance conn = null;
            System.Data.IDataReader dr = null;
            string sql = "";
            try
            {
                // Startup events must have run before the rows are read.
                _SystemProductInitialize(core);



                conn = _GetConnection(core);

                // The aliases map storage columns onto item fields, for example FilterCriteriaB
                // holds code paths, ReverseSign holds the enabled flag and FutureChar2 holds the
                // version. The positional GetValue calls below depend on this column order, from 0
                // (ReportCode) to 9 (LineName).
                sql = @" SELECT ""ReportCode"" as ""UniqueCode"",""LineCategory"" as ""Category"",""Description"" ,""LineFormula"" as ""Mapping"", ""FilterCriteriaA"" as ""Comments"", ""FilterCriteriaB"" as ""CodePaths"" ,""ReverseSign"" as ""Enabled"",""FutureDate1"" as ""LastModified"",""FutureChar2"" as ""Version"" , ""LineName"" as ""Author"" FROM ""mdReportRows"" where ""Category""=90009 ";

                if (uniqueCode.Length > 0)
                {
                    // QuoteProtect turns the code into a quoted literal. SQL Server gets the N
                    // prefix for a Unicode literal and PostgreSQL gets none, so code AB becomes
                    // AND "ReportCode" = N'AB' on SQL Server.
                    sql += "AND \"ReportCode\" = " + (conn.IsPostgreSQL ? "" : "N") + galrarix.Library.Data.QuoteProtect(uniqueCode, "'", true) + "\r\n";
                }
                else
                {
                    // ORDER BY 1 sorts by the first selected column, ReportCode, so the full list
                    // and the cache built from it come back in code order.
                    sql += "ORDER BY 1\r\n";
                }

                dr = galrarix.Access.DataReaderOpen(conn, sql);
                while (dr.Read())
                {
                    galrarix.Query.FilterMap.Item item = new galrarix.Query.FilterMap.Item();
                    // Errors while filling one item are swallowed and the item is still added with
                    // whatever fields were set before the failure, so one bad row doesn't lose the
                    // others.
                    try
                    {

                        // The stored ReportCode holds group and code together, and GetCode and
                        // GetGroup split it into the item's two fields.
                        string uniqueCodeWithGroup = galrarix.Library.Strings.FormatObject(dr.GetValue(0));
                        item.code = item.GetCode(uniqueCodeWithGroup);
                        item.group = item.GetGroup(uniqueCodeWithGroup);

                        // Remembers the key as loaded, so Update can tell a renamed item from an
                        // unchanged one.
                        item.orginalCodeUnique = item.codeUnique;
                        item.category = galrarix.Library.Strings.FormatObject(dr.GetValue(1));
                        item.description = galrarix.Library.Strings.FormatObject(dr.GetValue(2));
                        item.mapping = galrarix.Library.Strings.FormatObject(dr.GetValue(3));
                        item.comments = galrarix.Library.Strings.FormatObject(dr.GetValue(4));
                        item.codePaths = galrarix.Library.Strings.FormatObject(dr.GetValue(5));

                        // Replaces "{_SysProp:name}" placeholders with the global setting
                        // "Def.Global.name", up to 100 of them. A known name, for example
                        // "{_SysProp:Region}" with that setting present, is replaced by the
                        // setting's value. An unknown name is rewritten to "!_SysProp:Region}" and
                        // left in the text.
                        if (item.codePaths.Contains("{_SysProp:"))
                        {
                            string fullText;
                            string innerText;

                            for (int i = 0; i < 100; i++)
                            {
                                if (!galrarix.Library.Strings.FindBlock("{_SysProp:", "}", ref item.codePaths, out fullText, out innerText))
                                {
                                    break;
                                }
                                // "!!!" is passed as the default for a missing setting and then
                                // tested as the not-found marker.
                                string ruleValue = core.server.settings.Find("Def.Global." + innerText.Trim(), "!!!");
                                if (ruleValue.Equals("!!!"))
                                {
                                    // Changing the opening marker of only this occurrence stops
                                    // FindBlock from matching it again, so the loop moves on to
                                    // the next placeholder instead of finding the same one each
                                    // time.
                                    item.codePaths = galrarix.Library.Strings.ReplaceFirst(item.codePaths, fullText, fullText.Replace("{_SysProp:", "!_SysProp:"));
                                }
                                else
                                {
                                    // Replace changes every occurrence of the same placeholder at
                                    // once, so a repeated placeholder uses only one pass of the
                                    // loop.
                                    item.codePaths = item.codePaths.Replace(fullText, ruleValue);
                                }
                            }
                        }

                        item.enabled = galrarix.Library.Data.ValBool(dr.GetValue(6));
                        item.version.lastModified = galrarix.Library.Data.ValDateTime(dr.GetValue(7));

                        // The version column may be NULL or empty, and then the item's default
                        // version object keeps the lastModified set just above. A non-empty value
                        // replaces the version object, so lastModified has to be assigned again on
                        // it. A version string that fails to parse keeps the earlier version.
                        if (dr.GetValue(8) != null && !(dr.GetValue(8) is System.DBNull))
                        {
                            try
                            {
                                string verString = galrarix.Library.Strings.FormatObject(dr.GetValue(8));
                                if (verString.Length > 0)
                                {
                                    item.version = new Schema.Version(verString);
                                    item.version.lastModified = galrarix.Library.Data.ValDateTime(dr.GetValue(7));
                                }
                            }
                            catch
                            {

                            }
                        }
                        item.author = galrarix.Library.Strings.FormatObject(dr.GetValue(9));

                    }
                    catch
                    {

                    }

                    list.Add(item);
                }
                galrarix.Access.DataReaderClose(conn, dr);

                return true;
            }
            catch (System.Exception er)
            {
                // The failing SQL text is appended to the message so the exact statement can be
                // seen.
                errorMessage = errorMessage + er.Message + "\n\r" + sql;
                return false;
            }
            finally
            {
                galrarix.Access.DataReaderClose(conn, dr);
                galrarix.Access.ConnectionClose(conn);
            }

        }

        /// <summary>
        /// Looks up one mapping straight from the database, not from the cache, and returns the
        /// first matching row. It returns false when the row is missing, and then errorMessage
        /// holds only ListGet's prefix text.
        /// </summary>
        public static bool Find(galrarix.Core core, string uniqueCode, out galrarix.Query.FilterMap.Item item, out string errorMessage)
        {
            errorMessage = "";
            item = new galrarix.Query.FilterMap.Item();

            try
            {

                // Strips the token markers, so "#[ABC]" becomes "ABC". Replace removes every "]"
                // in the string, not only the closing one.
                if (uniqueCode.StartsWith("#["))
                {
                    uniqueCode = uniqueCode.Replace("#[", "").Replace("]", "");
                }
                errorMessage = "";
                galrarix.Query.FilterMap.List list = new galrarix.Query.FilterMap.List();
                try
                {
                    if (!ListGet(core, uniqueCode, out list, out errorMessage) || list == null || list.items.Count == 0)
                    {
                        return false;
                    }

                    item = list.items[0];
                }
                catch (System.Exception er)
                {
                    errorMessage = errorMessage + er.Message;
                    return false;
                }
                return true;
            }
            catch (System.Exception er)
            {
                errorMessage = "Filter Map Find " + uniqueCode + " Error" + errorMessage + "r\n" + er.Message;
                return false;
            }
        }

        /// <summary>
        /// Saves an item as one upsert script: rows with the same ReportCode, compared
        /// case-insensitively, are updated, and otherwise a row is inserted. On PostgreSQL the
        /// script is wrapped in a DO $$ block using IF ... THEN ... ELSE ... END IF, and on SQL
        /// Server it uses IF ... BEGIN ... END ELSE BEGIN ... END. The "{/Name}" placeholders are
        /// filled after the script is built.
        /// </summary>
        public static bool Update(galrarix.Core core, galrarix.Query.FilterMap.Item item, out string errorMessage)
        {
            errorMessage = "Query Filter Map Update error: ";
            string sql = "";
            galrarix.Connection.ItemInstance conn = null;
            try
            {
                // A code that is empty or only whitespace is rejected before any connection is
                // opened.
                if (item.code.Trim().Length == 0)
                {
                    errorMessage = errorMessage + "code is blank";
                    return false;
                }
                conn = _GetConnection(core);
                // N is the SQL Server Unicode-literal prefix and is empty on PostgreSQL. It is put
                // in front of every text value below.
                string N = conn.IsPostgreSQL ? "" : "N";

                // Upper on both sides makes the existence check ignore letter case, so an existing
                // row that differs only in case is updated instead of getting a second row. The
                // insert fills the unused columns with fixed blanks, zeros or NULL, and the update
                // never touches them.
                sql = (conn.IsPostgreSQL ? "DO $$\r\nBEGIN\r\n" : "") + @" if (select count(*) from ""mdReportRows"" where ""Category"" = 90009 and Upper(""ReportCode"")=Upper( {/ReportCode} ) )=0
" + (conn.IsPostgreSQL ? "then" : " begin") + @"
insert into ""mdReportRows""
 ( ""Category"",""ReportCode"",""LineNo"",""LineCategory"",""Description"",""LineName"",""LineFormula"",""FilterCriteriaA"",""FilterCriteriaB"",""FilterCriteriaC"",""ReverseSign"",""StyleDescription"",""StyleAmounts"",""Disable"",""Other"",""FutureChar1"",""FutureChar2"",""FutureDate1"",""FutureDate2"",""FutureNum1"",""FutureNum2"" )
 values ( 90009,{/ReportCode},0,{/Category},{/Description},{/Author},{/Mapping},{/Comments},{/CodePaths},'',{/Enabled}
 ,'','',0,''
 ,NuLL,{/Version},{/LastModified},NuLL,NuLL,NuLL)" +
                    (conn.IsPostgreSQL ? ";" : "")
                    + @"
" + (conn.IsPostgreSQL ? "" : " end") + @"
else
" + (conn.IsPostgreSQL ? "" : " begin") + @"
update ""mdReportRows"" SET ""LineCategory"" = {/Category}
, ""Description"" = {/Description}
, ""LineName"" = {/Author}
 ,""LineFormula"" = {/Mapping}
,""FilterCriteriaA"" = {/Comments}
,""FilterCriteriaB"" = {/CodePaths} 
 ,""ReverseSign"" = {/Enabled}
,""FutureDate1"" = {/LastModified}
,""FutureChar2"" = {/Version} 
 where ""Category"" = 90009 and Upper(""ReportCode"")=Upper( {/ReportCode} )" + (conn.IsPostgreSQL ? ";" : "")
                    + @"
" + (conn.IsPostgreSQL ? "end if;\r\nEND $$;" : " end") + "\r\n";

                // A renamed item has its old row deleted after the save, so a failed save keeps it.
                // A change of letter case only would match the old row in the save, so that row is
                // deleted first.
                bool renamed = !item.codeUnique.Equals(item.orginalCodeUnique) && item.orginalCodeUnique.Length > 0;
                // Example: original "ab", new "AB" makes renamed and caseOnlyRename both true, so
                // "ab" is deleted before the script runs and the insert branch runs. Original
                // "ab", new "cd" deletes "ab" only after the script succeeds.
                bool caseOnlyRename = renamed && item.codeUnique.Equals(item.orginalCodeUnique, StringComparison.OrdinalIgnoreCase);
                // Delete opens its own connection and overwrites errorMessage. On failure that
                // message is returned and nothing has been saved.
                if (caseOnlyRename && !Delete(core, item.orginalCodeUnique, out errorMessage))
                {
                    return false;
                }
                // {/ReportCode} appears three times in the script, and Replace substitutes every
                // occurrence.
                sql = sql.Replace("{/ReportCode}", N + galrarix.Library.Data.QuoteProtect(item.codeUnique, "'", true));
                sql = sql.Replace("{/Category}", N + galrarix.Library.Data.QuoteProtect(item.category, "'", true));
                sql = sql.Replace("{/Description}", N + galrarix.Library.Data.QuoteProtect(item.description, "'", true));
                sql = sql.Replace("{/Mapping}", N + galrarix.Library.Data.QuoteProtect(item.mapping, "'", true));
                sql = sql.Replace("{/Comments}", N + galrarix.Library.Data.QuoteProtect(item.comments, "'", true));
                sql = sql.Replace("{/CodePaths}", N + galrarix.Library.Data.QuoteProtect(item.codePaths, "'", true));
                sql = sql.Replace("{/Author}", N + galrarix.Library.Data.QuoteProtect(item.author, "'", true));
                // The enabled flag is written to ReverseSign as a bare 1 or 0, without quotes.
                sql = sql.Replace("{/Enabled}", (item.enabled ? "1" : "0"));
                sql = sql.Replace("{/Comments}", N + galrarix.Library.Data.QuoteProtect(item.comments, "'", true));
                // The timestamp is written as a quoted 'yyyyMMdd HH:mm:ss' literal and stored in
                // FutureDate1.
                sql = sql.Replace("{/LastModified}", "'" + string.Format("{0:yyyyMMdd HH:mm:ss}", item.version.lastModified) + "'");
                sql = sql.Replace("{/Version}", N + galrarix.Library.Data.QuoteProtect(item.version.ToString(false), "'", true));
                

                // Sending the check and the write together as one command keeps the
                // insert-or-update decision inside the same batch.
                galrarix.Access.ExecuteCommand(conn, sql);
                // Stamping the setting with the current UTC time makes LoadCheck find a value
                // different from _cacheLastModifiedUtc and reload the cache.
                core.server.settings.Update("System.Settings.LastModified.FilterMap", System.DateTime.UtcNow);

                // Moving the expiry into the past makes the next LoadCheck consult the setting at
                // once, instead of waiting out up to 30 seconds.
                _cacheExpiresAt = System.DateTime.Now.AddSeconds(-1);
                // If this late delete fails the method returns false, although the new row has
                // already been saved.
                if (renamed && !caseOnlyRename && !Delete(core, item.orginalCodeUnique, out errorMessage))
                {
                    return false;
                }
                errorMessage = "";
                return true;
            }
            catch (System.Exception er)
            {
                // Only the first 1000 characters of the script are appended, which keeps the
                // message short.
                errorMessage = errorMessage + er.Message + "\r\n" + galrarix.Library.Strings.MidZ(sql, 0, 1000);
                return false;
            }
            finally
            {
                galrarix.Access.ConnectionClose(conn);
            }
        }

        /// <summary>
        /// Deletes the row whose ReportCode equals the code exactly, then stamps the setting and
        /// expires the cache. It returns true even when no row matched.
        /// </summary>
        public static bool Delete(galrarix.Core core, string uniqueCode, out string errorMessage)
        {
            galrarix.Connection.ItemInstance conn = null;
            errorMessage = "Query Filter Map Delete " + uniqueCode + " error: ";
            try
            {
                if (uniqueCode.Trim().Length == 0)
                {
                    errorMessage = errorMessage + "code is blank";
                    return false;
                }
                conn = _GetConnection(core);


                // Unlike Update, this match uses no Upper, so it is exact as written.
                string sql = @"delete from ""mdReportRows"" WHERE ""Category"" = 90009 and ""ReportCode""=" + (conn.IsPostgreSQL ? "" : "N") + galrarix.Library.Data.QuoteProtect(uniqueCode, "'", true);

                galrarix.Access.ExecuteCommand(conn, sql);
                core.server.settings.Update("System.Settings.LastModified.FilterMap", System.DateTime.UtcNow);
                _cacheExpiresAt = System.DateTime.Now.AddSeconds(-1);

                errorMessage = "";
                return true;
            }
            catch (System.Exception er)
            {
                errorMessage = errorMessage + er.Message;
                return false;
            }
            finally
            {
                galrarix.Access.ConnectionClose(conn);
            }
        }

        /// <summary>
        /// Brings each row's code-path lines into line with its procControl. Rows marked "selected"
        /// gain codePathMatch as a line, and other rows lose it. Rows already in the wanted state
        /// are skipped without a database write, and each changed row gets its own UPDATE. The
        /// items in the passed list are changed in place.
        /// </summary>
        public static bool UpdateCodePath(galrarix.Core core, galrarix.Query.FilterMap.List list, string codePathMatch, out string errorMessage)
        {
            errorMessage = "Query Filter Map CodePath Update error: ";
            string sql = "";
            galrarix.Connection.ItemInstance conn = null;
            try
            {
                if (codePathMatch.Trim().Length == 0)
                {
                    errorMessage = errorMessage + "code path is blank";
                    return false;
                }
                conn = _GetConnection(core);
                bool anyChanged = false;
                for (int row = 0; row < list.items.Count; row++)
                {
                    // Example: a selected row with codePaths "A\r\nB" and match "C" becomes
                    // "A\r\nB\r\nC\r\n". A line break is added first only when the existing text
                    // doesn't already end with one.
                    if (list[row].procControl.Equals("selected"))
                    {
                        if (list[row].codePaths.Contains(codePathMatch))
                        {
                            continue;
                        }
                        if (list[row].codePaths.Length == 0)
                        {
                            list[row].codePaths = list[row].codePaths + codePathMatch + "\r\n";
                        }
                        else if (list[row].codePaths.EndsWith("\r\n"))
                        {
                            list[row].codePaths = list[row].codePaths + codePathMatch + "\r\n";
                        }
                        else
                        {
                            list[row].codePaths = list[row].codePaths + "\r\n" + codePathMatch + "\r\n";
                        }
                    }
                    else
                    {
                        if (!list[row].codePaths.Contains(codePathMatch))
                        {
                            continue;
                        }
                        // Replace removes every occurrence of the match text but leaves its line
                        // breaks behind, and the collapse step below removes the resulting blank
                        // lines.
                        list[row].codePaths = list[row].codePaths.Replace(codePathMatch, "");

                    }

                    // remove blank lines.
                    list[row].codePaths = list[row].codePaths.Replace("\r\n\r\n", "\r\n").Replace("\r\n\r\n", "\r\n");
                    // Each Replace pass halves a run of line breaks, so two passes reduce a run of
                    // up to four to one. For example "A\n\n\n\nB" becomes "A\n\nB" and then
                    // "A\nB".
                    list[row].codePaths = list[row].codePaths.Replace("\n\n", "\n").Replace("\n\n", "\n");
                    anyChanged = true;
                    string N = conn.IsPostgreSQL ? "" : "N";

                    // Upper on both sides matches the row regardless of letter case, the same way
                    // Update finds it.
                    sql = @"UPDATE ""mdReportRows"" SET ""FilterCriteriaB"" = {/CodePaths} WHERE ""Category"" = 90009 and Upper(""ReportCode"")=Upper(" + N + galrarix.Library.Data.QuoteProtect(list[row].codeUnique, "'", true) + ") ";

                    sql = sql.Replace("{/CodePaths}", N + galrarix.Library.Data.QuoteProtect(list[row].codePaths, "'", true));
                    

                    galrarix.Access.ExecuteCommand(conn, sql);
                }
                // The setting and the cache expiry change only when at least one row was written.
                if (anyChanged)
                {
                    core.server.settings.Update("System.Settings.LastModified.FilterMap", System.DateTime.UtcNow);
                    _cacheExpiresAt = System.DateTime.Now.AddSeconds(-1);
                }

                errorMessage = "";
                return true;
            }
            catch (System.Exception er)
            {
                errorMessage = errorMessage + er.Message + "\r\n" + galrarix.Library.Strings.MidZ(sql, 0, 1000);
                return false;
            }
            finally
            {
                galrarix.Access.ConnectionClose(conn);
            }


        }

        /// <summary>
        /// Returns localized text through the query's MainDetails when it has one. Otherwise, and
        /// on any exception (including a null qi), it returns defaultText if that is non-empty, or
        /// else dictCode. For example, with no details, ("FilterMappingInvalid", "Invalid Filter
        /// Mapping Code") gives "Invalid Filter Mapping Code".
        /// </summary>
        public static string LanguageGet(galrarix.Core core, galrarix.Query.Command.Item qi, string dictCode, string defaultText)
        {
            try
            {
                if (qi.details == null)
                {
                    if (defaultText != null && defaultText.Length > 0)
                    {
                        return defaultText;
                    }
                    else
                    {
                        return dictCode;
                    }
                }
                if (qi.details is galrarix.Query.Command.Objects.MainDetails)
                {
                    return (qi.details as galrarix.Query.Command.Objects.MainDetails).LanguageTextDefaultGet(dictCode, defaultText);
                }
                else
                {
                    if (defaultText != null && defaultText.Length > 0)
                    {
                        return defaultText;
                    }
                    else
                    {
                        return dictCode;
                    }
                }
            }
            catch
            {
                if (defaultText != null && defaultText.Length > 0)
                {
                    return defaultText;
                }
                else
                {
                    return dictCode;
                }
            }
        }

        /// <summary>
        /// Rewrites each value of a filter item by expanding "#[...]" tokens through the cached
        /// mappings. A token listing several codes is split into single tokens, which later passes
        /// of the loop expand. A single code's mapping is resolved for subcodes, system properties
        /// and keyed blocks, then put in place of the token using the surrounding delimiter.
        /// Finally, a NotIn filter with several values is merged into one list. The first failing
        /// token stops the method with false and an errorMessage.
        /// </summary>
        public static bool FilterResolve(galrarix.Core core, galrarix.Query.Command.Item qi, galrarix.Query.Command.FilterItem fi, out string errorMessage)
        {
            // Ensures _cacheList is current. Its return value is ignored because the lookups below
            // read the static field.
            LoadCheck(core);
            errorMessage = "";
            for (int idx = 0; idx < fi.items.Count; idx++)
            {
                // Values without both markers are left exactly as they are.
                if (fi.items[idx].value.Contains("#[") && fi.items[idx].value.Contains("]"))
                {
                    string FilterValue = fi.items[idx].value;
                    string FilterMappedValue = "";
                    string fullText;
                    string innerText;
                    string parsedList = "";
                    // The loop expands at most 999 tokens per value, so a mapping that keeps
                    // producing new tokens still terminates.
                    for (int i = 1; i < 1000; i++)
                    {
                        if (!galrarix.Library.Strings.FindBlock("#[", "]", ref FilterValue, out fullText, out innerText))
                        {
                            break;
                        }
                        // parsedList records every token text already expanded. If the same token
                        // appears again, for example because a mapping yields its own "#[X]", it
                        // is removed along with an adjacent delimiter instead of being expanded
                        // again.
                        if (parsedList.Contains(fullText))
                        {
                            FilterValue = FilterValue.Replace("," + fullText + ",", "").Replace(fullText + ",", "").Replace("," + fullText, "");
                            FilterValue = FilterValue.Replace("|" + fullText + "|", "").Replace(fullText + "|", "").Replace("|" + fullText, "");
                            FilterValue = FilterValue.Replace(fullText, ""); // blank it
                        }
                        else
                        {
                            // protect against recursive calls.
                            parsedList = parsedList + fullText;

                            innerText = innerText.Trim();

                            // Example: "#[A, B]" becomes "#[A],#[B]" inside the value. The spaces
                            // are dropped, and each part is expanded as its own token on a later
                            // pass.
                            if (innerText.Contains(","))
                            {
                                innerText = innerText.Replace(" ", "");
                                innerText = "#[" + innerText.Replace(",", "],#[") + "]";
                                FilterValue = FilterValue.Replace(fullText, innerText);  // recursive 
                            }
                            else if (innerText.Contains("|"))
                            {
                                // Example: "#[A|B]" becomes "#[A]|#[B]", keeping the pipe as the
                                // delimiter for the expanded values.
                                innerText = innerText.Replace(" ", "");
                                innerText = "#[" + innerText.Replace("|", "]|#[") + "]";
                                FilterValue = FilterValue.Replace(fullText, innerText);  // recursive 
                            }
                            else
                            {
                                // have selected and need to lookup                            
                                string code = innerText;
                                string subCode = "";
                                // Example: "X::S" gives code "X" and subCode "S", which selects
                                // only the "S" part of X's mapping.
                                if (code.Contains("::"))
                                {
                                    subCode = galrarix.Library.Strings.MidZ(code, code.IndexOf("::") + 2, code.Length).Trim();
                                    code = galrarix.Library.Strings.MidZ(code, 0, code.IndexOf("::")).Trim();
                                }

                                galrarix.Query.FilterMap.Item fmItem;
                                try
                                {
                                    // The lookup first runs without a lock. If it throws, it runs
                                    // once more holding the list's lock, which is the same lock
                                    // LoadCheck takes before replacing the list.
                                    fmItem = _cacheList.Find(code);
                                }
                                catch
                                {
                                    lock (_cacheList)
                                    {
                                        fmItem = _cacheList.Find(code);
                                    }
                                }

                                if (fmItem == null)
                                {
                                    errorMessage = LanguageGet(core, qi, "FilterMappingInvalid", "Invalid Filter Mapping Code") + ": " + code;
                                    return false;
                                }
                                FilterMappedValue = fmItem.mapping;
                                // Example: for a mapping "[S::a,b]\n[T::c]", ParseCodeList returns
                                // "!#[S]\nS\nS\nS\nS\ta\tb\t!#[T]\nT\nT\nT\nT\tc". Split on "\n",
                                // the piece "S\ta\tb\t!#[T]" starts with "S\t", and its fields
                                // after the first up to the next "!#[" header give "a|b".
                                if (subCode.Length > 0)
                                {
                                    if (!FilterMappedValue.Contains("[" + subCode + "::"))
                                    {
                                        errorMessage = LanguageGet(core, qi, "FilterMappingInvalid", "Invalid Filter Mapping Code") + ": " + code + "::" + subCode;
                                        return false;
                                    }
                                    string array;
                                    string arrayMasked;
                                    // If ParseCodeList fails, FilterMappedValue keeps the item's
                                    // whole mapping text.
                                    if (ParseCodeList(core, _cacheList, code, FilterMap.BasedOnType.UniqueCode, qi, false, out array, out arrayMasked))
                                    {
                                        string[] mapStrings = array.Split('\n');
                                        FilterMappedValue = "";
                                        foreach (string str in mapStrings)
                                        {
                                            if (str.StartsWith(subCode + "\t", StringComparison.OrdinalIgnoreCase))
                                            {
                                                string[] val = str.Split('\t');
                                                for (int valueIndex = 1; valueIndex < val.Length; valueIndex++)
                                                {
                                                    if (val[valueIndex].StartsWith("!#["))
                                                    {
                                                        break;
                                                    }
                                                    if (FilterMappedValue.Length == 0)
                                                    {
                                                        FilterMappedValue = val[valueIndex];
                                                    }
                                                    else
                                                    {
                                                        FilterMappedValue = FilterMappedValue + "|" + val[valueIndex];
                                                    }
                                                }
                                                continue;
                                            }
                                            continue;
                                        }
                                    }
                                }
                                // Unlike ListGet, which leaves an unknown property marked in the
                                // text, an unknown "{_SysProp:name}" here fails the whole resolve
                                // with an error naming the placeholder.
                                if (FilterMappedValue.Contains("{_SysProp:"))
                                {
                                    string fullText2;
                                    string innerText2;
                                    for (int i3 = 0; i3 < 100; i3++)
                                    {
                                        if (!galrarix.Library.Strings.FindBlock("{_SysProp:", "}", ref FilterMappedValue, out fullText2, out innerText2))
                                        {
                                            break;
                                        }
                                        string ruleValue = core.server.settings.Find("Def.Global." + innerText2.Trim(), "!!!");
                                        if (ruleValue.Equals("!!!"))
                                        {
                                            errorMessage = LanguageGet(core, qi, "FilterMappingInvalid", "Invalid Filter Mapping System Property ") + ": " + code + " / " + fullText2;
                                            return false;
                                        }
                                        FilterMappedValue = FilterMappedValue.Replace(fullText2, ruleValue);
                                    }
                                }
                                // Comments are removed first, then carriage returns, line feeds
                                // and tabs, so a multi-line mapping such as "A,\r\nB" becomes the
                                // single list "A,B".
                                if (FilterMappedValue.Contains("/*"))
                                {
                                    FilterMappedValue = galrarix.Library.Strings.RemoveComments(FilterMappedValue);
                                }
                                if (FilterMappedValue.Contains("\r"))
                                {
                                    FilterMappedValue = FilterMappedValue.Replace("\r", "");
                                }
                                if (FilterMappedValue.Contains("\n"))
                                {
                                    FilterMappedValue = FilterMappedValue.Replace("\n", "");
                                }
                                if (FilterMappedValue.Contains("\t"))
                                {
                                    FilterMappedValue = FilterMappedValue.Replace("\t", "");
                                }
                                // Chooses one "[key>>value]" block using the value of the first
                                // filter item whose code path has no "/". Keys are lowercased and
                                // spaces removed. A block matches when its key text starts with
                                // "v>>", "v|" or "v,", or contains "|v|", "|v>>", ",v," or ",v>>".
                                // A block whose key is empty, such as "[>>9]", is the default.
                                // Example: with "[north|south>>1,2][>>9]", "South" gives "1,2" and
                                // "East" gives "9".
                                if (FilterMappedValue.Contains("[") && FilterMappedValue.Contains(">>") && FilterMappedValue.Contains("]"))
                                {
                                    string codePathValue = "";
                                    string match;
                                    string matchBlock;
                                    bool matchFound;

                                    string defValue;

                                    foreach (galrarix.Query.Command.FilterItem fiMatch in qi.filter.items)
                                    {
                                        if (!fiMatch.codePath.Contains("/"))
                                        {
                                            codePathValue = qi.filter.FindCodePathValue(fiMatch.codePath, 0, 0, "");
                                            break;
                                        }
                                    }
                                    string matchStartKey = codePathValue.Replace(" ", "").ToLower() + ">>";
                                    string matchStartList = codePathValue.Replace(" ", "").ToLower() + "|";
                                    string matchInList = "|" + codePathValue.Replace(" ", "").ToLower() + "|";
                                    string matchEndList = "|" + codePathValue.Replace(" ", "").ToLower() + ">>";
                                    matchFound = false;
                                    defValue = "";
                                    string FilterMappedValueWorking = FilterMappedValue;
                                    FilterMappedValue = "";
                                    for (int i4 = 0; i4 < 1000; i4++)
                                    {
                                        if (!galrarix.Library.Strings.FindBlock("[", "]", ref FilterMappedValueWorking, out matchBlock, out match))
                                        {
                                            break;
                                        }
                                        // The block just read is removed from the working text so
                                        // the next FindBlock call finds the following block.
                                        FilterMappedValueWorking = FilterMappedValueWorking.Replace(matchBlock, "");
                                        string matching = match;
                                        // matching keeps the text up to and including the first
                                        // ">>". Only this key part is tested, so values after ">>"
                                        // can't cause a false match.
                                        matching = galrarix.Library.Strings.MidZ(matching, 0, matching.IndexOf(">>") + 2).Replace(" ", "").ToLower();
                                        if (matching.Trim().StartsWith(">>"))
                                        {
                                            defValue = galrarix.Library.Strings.MidZ(match, match.IndexOf(">>") + 2, match.Length);
                                        }
                                        if (matching.StartsWith(matchStartKey) || matching.StartsWith(matchStartList))
                                        {
                                            FilterMappedValue = galrarix.Library.Strings.MidZ(match, match.IndexOf(">>") + 2, match.Length);
                                            matchFound = true;
                                            break;
                                        }
                                        if (matching.Contains(matchInList) || matching.Contains(matchEndList))
                                        {
                                            FilterMappedValue = galrarix.Library.Strings.MidZ(match, match.IndexOf(">>") + 2, match.Length);
                                            matchFound = true;
                                            break;
                                        }
                                        if (matching.Contains(matchInList.Replace("|", ",")) || matching.Contains(matchEndList.Replace("|", ",")))
                                        {
                                            FilterMappedValue = galrarix.Library.Strings.MidZ(match, match.IndexOf(">>") + 2, match.Length);
                                            matchFound = true;
                                            break;
                                        }
                                        if (matching.StartsWith(matchStartList.Replace("|", ",")))
                                        {
                                            FilterMappedValue = galrarix.Library.Strings.MidZ(match, match.IndexOf(">>") + 2, match.Length);
                                            matchFound = true;
                                            break;
                                        }
                                    }
                                    // With no matching block and no default, the mapping gives
                                    // nothing for this query and the resolve fails.
                                    if (!matchFound)
                                    {
                                        if (defValue.Trim().Length == 0)
                                        {
                                            errorMessage = LanguageGet(core, qi, "FilterMappingInvalid", "Invalid Filter Mapping Code") + ": " + innerText + ".\r\n\r\nNo mapping values for default defined.  [::A,B,C]";
                                            return false;
                                        }
                                        else
                                        {
                                            FilterMappedValue = defValue;
                                        }
                                    }
                                }
                                // A mapping that ends up blank after all rewriting is treated as
                                // an error, not as an empty filter.
                                if (FilterMappedValue.Trim().Length == 0)
                                {
                                    errorMessage = LanguageGet(core, qi, "FilterMappingInvalid", "Invalid Filter Mapping Code") + ": " + innerText + ".\r\n\r\nNo mapping values";
                                    return false;
                                }

                                // A leading "<<" list marker in the mapped value is dropped here.
                                // The marker for the whole value is decided once, after all tokens
                                // are expanded.
                                if (FilterMappedValue.Trim().StartsWith("<<"))
                                {
                                    FilterMappedValue = galrarix.Library.Strings.ReplaceFirst(FilterMappedValue, "<<", "");
                                }

                                // The token is replaced together with its delimiter so that the
                                // mapped list uses the surrounding delimiter. In comma lists "|"
                                // becomes ",", and in pipe lists "," becomes "|". Example:
                                // "A,#[X],B" with X mapped to "1|2" gives "A,1,2,B". Only the
                                // first pattern that fits is applied, but Replace changes every
                                // occurrence of it.
                                if (FilterValue.Contains("," + fullText + ","))
                                {
                                    if (FilterMappedValue.Contains("|"))
                                    {
                                        FilterValue = FilterValue.Replace("," + fullText + ",", "," + FilterMappedValue.Replace("|", ",") + ",");
                                    }
                                    else
                                    {
                                        FilterValue = FilterValue.Replace("," + fullText + ",", "," + FilterMappedValue + ",");
                                    }
                                }
                                else if (FilterValue.Contains(fullText + ","))
                                {
                                    if (FilterMappedValue.Contains("|"))
                                    {
                                        FilterValue = FilterValue.Replace(fullText + ",", FilterMappedValue.Replace("|", ",") + ",");
                                    }
                                    else
                                    {
                                        FilterValue = FilterValue.Replace(fullText + ",", FilterMappedValue + ",");
                                    }
                                }
                                else if (FilterValue.Contains("|" + fullText + "|"))
                                {
                                    if (FilterMappedValue.Contains("|"))
                                    {
                                        FilterValue = FilterValue.Replace("|" + fullText + "|", "|" + FilterMappedValue + "|");
                                    }
                                    else
                                    {
                                        FilterValue = FilterValue.Replace("|" + fullText + "|", "|" + FilterMappedValue.Replace(",", "|") + "|");
                                    }
                                }
                                else if (FilterValue.Contains(fullText + "|"))
                                {
                                    if (FilterMappedValue.Contains("|"))
                                    {
                                        FilterValue = FilterValue.Replace(fullText + "|", FilterMappedValue + "|");
                                    }
                                    else
                                    {
                                        FilterValue = FilterValue.Replace(fullText + "|", FilterMappedValue.Replace(",", "|") + "|");
                                    }
                                }
                                // Strips "<<" markers that expanded values brought into the value,
                                // including one after a delimiter. For example "<<A,<<B" becomes
                                // "A,B".
                                if (FilterValue.Contains("<<"))
                                {
                                    FilterValue = FilterValue.Trim();
                                    if (FilterValue.StartsWith("<<"))
                                    {
                                        FilterValue = galrarix.Library.Strings.ReplaceFirst(FilterValue, "<<", "");
                                    }
                                    if (FilterValue.Contains("<<"))
                                    {
                                        FilterValue = FilterValue.Replace(",<<", ",");
                                        FilterValue = FilterValue.Replace(", <<", ",");
                                        FilterValue = FilterValue.Replace("|<<", "|");
                                        FilterValue = FilterValue.Replace("| <<", "|");
                                        FilterValue = FilterValue.Replace("<<", "");
                                    }
                                }
                                // Any remaining occurrence, such as a token that is the whole
                                // value, takes the mapped text as it is. For example "#[X]" alone
                                // becomes "1|2".
                                FilterValue = FilterValue.Replace(fullText, FilterMappedValue);
                            }
                        }
                    }
                    // Only the first value is marked: a value that already starts with "<<" just
                    // has leading whitespace trimmed, and one holding ",", "|" or ".." gets the
                    // prefix. For example "1,2" becomes "<<1,2".
                    if (idx == 0)
                    {
                        if (FilterValue.Trim().StartsWith("<<"))
                        {
                            FilterValue = FilterValue.TrimStart(Array.Empty<char>());
                        }
                        else if (FilterValue.Contains(",") || FilterValue.Contains("|") || FilterValue.Contains(".."))
                        {
                            FilterValue = "<<" + FilterValue;
                        }
                    }
                    fi.items[idx].value = FilterValue;
                    // A later value with the same content as the first, ignoring "<<" and treating
                    // "," as "|", is given the first value's exact text. The NotIn merge below can
                    // then drop it with a plain Equals check.
                    if (idx > 0 && fi.items[0].value.StartsWith("<<") && fi.items[0].value.Replace("<<", "").Replace(",", "|").Equals(fi.items[idx].value.Replace("<<", "").Replace(",", "|")))
                    {
                        fi.items[idx].value = fi.items[0].value;
                    }
                }
            }
            // A NotIn filter with several values is merged into one "<<"-prefixed list. The list
            // uses "|" if any value contains a pipe and "," otherwise, and skips exact repeats,
            // blank values and "<ALL>". Example: "<<1,2" and "3" become the single value
            // "<<1,2,3".
            if (fi.op == Query.Command.FilterOperator.NotIn && fi.items.Count > 1)
            {
                string InListValues = "";
                string InListDel = ",";
                for (int idx2 = 0; idx2 < fi.items.Count; idx2++)
                {
                    if (fi.items[idx2].value.Contains("|"))
                    {
                        InListDel = "|";
                        break;
                    }
                }
                bool alreadyAdded = false;
                for (int idx3 = 0; idx3 < fi.items.Count; idx3++)
                {
                    string value = fi.items[idx3].value;
                    if (idx3 > 0)
                    {
                        alreadyAdded = false;
                        // Each value is compared with all earlier ones, so only its first
                        // occurrence is added.
                        for (int earlierIndex = idx3 - 1; earlierIndex >= 0; earlierIndex--)
                        {
                            if (fi.items[idx3].value.Equals(fi.items[earlierIndex].value))
                            {
                                alreadyAdded = true;
                                break;
                            }
                        }
                        if (alreadyAdded)
                        {
                            continue;
                        }
                    }
                    if (value.Trim().StartsWith("<<"))
                    {
                        value = galrarix.Library.Strings.ReplaceFirst(value, "<<", "");
                    }
                    // TrimStart with an empty array trims whitespace, so " <ALL>" is skipped as
                    // well.
                    if (value.Trim().Length != 0 && !value.TrimStart(Array.Empty<char>()).Equals("<ALL>"))
                    {
                        if (InListValues.Length > 0)
                        {
                            InListValues = InListValues + InListDel + value;
                        }
                        else
                        {
                            InListValues += value;
                        }
                    }
                }
                fi.items.Clear();
                fi.items.Add(new galrarix.Query.Command.FilterValue("<<" + InListValues));
            }
            return true;
        }

        /// <summary>
        /// Builds "[product,table,firstVisibleOutput]" from the query. Product "P", table "T" and
        /// first non-hidden output "Amount" give "[P,T,Amount]", and with no visible outputs the
        /// result is "[P,T,]".
        /// </summary>
        public static string CodePathMatchBuild(galrarix.Query.Command.Item qi)
        {
            string cpMatch = "[" + qi.productCode + "," + qi.tableCode + ",";
            foreach (galrarix.Query.Command.OutputItem oi in qi.output.items)
            {
                if (!oi.hidden)
                {
                    cpMatch = cpMatch + oi.codePath;
                    break;
                }
            }
            return cpMatch + "]";
        }

        /// <summary>
        /// Returns _cacheList.Clone() after refreshing the cache. On failure it retries under the
        /// list's lock, and if that also fails it returns the shared cached list itself, so changes
        /// the caller makes then reach the cache.
        /// </summary>
        public static galrarix.Query.FilterMap.List Clone(galrarix.Core core)
        {
            try
            {
                LoadCheck(core);
                return _cacheList.Clone();
            }
            catch
            {
                try
                {
                    lock (_cacheList)
                    {
                        return _cacheList.Clone();
                    }
                }
                catch
                {
                    return _cacheList;
                }
            }
        }

        /// <summary>
        /// Turns a list of codes into a tab-separated result that FilterResolve and
        /// MatchValueWithParsedArray read. Each matched entry starts with a "!" header holding five
        /// "\n"-separated fields, followed by its values. An input code can match several enabled
        /// items, for example by group or category, and all of them are added. An unmatched code
        /// fails unless ingnorError is set.
        /// </summary>
        public static bool ParseCodeList(galrarix.Core core, galrarix.Query.FilterMap.List fmList, string list, FilterMap.BasedOnType basedOnType, galrarix.Query.Command.Item queryItem, bool ingnorError, out string result, out string errorMessage)
        {
            string[] inCodes = list.Replace("#[", "").Replace("]", "").Split(',');
            if (list.Contains("|"))
            {
                // When a "|" is present, the list is split on "|" from the raw text, not from the
                // comma-split form.
                inCodes = list.Split('|');
            }
            result = "";
            errorMessage = "";
            for (int curCode = 0; curCode < inCodes.Length; curCode++)
            {
                inCodes[curCode] = inCodes[curCode].Trim();
                // Empty entries, such as the middle of "A,,B", are skipped without error.
                if (inCodes[curCode].Length != 0)
                {
                    bool basedOnResult = false;
                    bool found = false;
                    foreach (galrarix.Query.FilterMap.Item item in fmList.items)
                    {

                        // Disabled items and items with an empty mapping never match, so a code
                        // pointing only at such items counts as not found.
                        if (item.enabled && item.mapping.Length != 0)
                        {
                            basedOnResult = false;
                            if (basedOnType == FilterMap.BasedOnType.UniqueCode && item.codeUnique.Equals(inCodes[curCode], StringComparison.OrdinalIgnoreCase))
                            {
                                basedOnResult = true;
                            }
                            else if (basedOnType == FilterMap.BasedOnType.Group && item.group.Equals(inCodes[curCode], StringComparison.OrdinalIgnoreCase))
                            {
                                basedOnResult = true;
                            }
                            else if (basedOnType == FilterMap.BasedOnType.Category && item.category.Equals(inCodes[curCode], StringComparison.OrdinalIgnoreCase))
                            {
                                basedOnResult = true;
                            }
                            if (basedOnResult)
                            {
                                found = true;
                                if (item.mapping.Length != 0)
                                {
                                    string basedOnMapping = item.mapping;
                                    if (basedOnMapping.Contains("/*"))
                                    {
                                        basedOnMapping = galrarix.Library.Strings.RemoveComments(basedOnMapping);
                                    }
                                    bool multipleBasedOnItem = false;
                                    if (basedOnMapping.Contains("[") && basedOnMapping.Contains(">>"))
                                    {
                                        multipleBasedOnItem = true;

                                        string codePathValue = "";
                                        foreach (galrarix.Query.Command.FilterItem fiMatch in queryItem.filter.items)
                                        {
                                            if (!fiMatch.codePath.Contains("/"))
                                            {
                                                codePathValue = queryItem.filter.FindCodePathValue(fiMatch.codePath, 0, 0, "");
                                                break;
                                            }
                                        }

                                        string matchStartKey = codePathValue.Replace(" ", "").ToLower() + ">>";
                                        string matchStartList = codePathValue.Replace(" ", "").ToLower() + "|";
                                        string matchInList = "|" + codePathValue.Replace(" ", "").ToLower() + "|";
                                        string matchEndList = "|" + codePathValue.Replace(" ", "").ToLower() + ">>";

                                        string match;
                                        string matchContent;

                                        bool matchFound = false;
                                        string defValue = "";
                                        string basedOnMappingWorking = basedOnMapping;
                                        basedOnMapping = "";
                                        for (int i4 = 0; i4 < 1000; i4++)
                                        {
                                            if (galrarix.Library.Strings.FindBlock(">>]", "[<<]", ref basedOnMappingWorking, out match, out matchContent) || galrarix.Library.Strings.FindBlock("[", "]", ref basedOnMappingWorking, out match, out matchContent))
                                            {
                                                if (match.StartsWith(">>]"))
                                                {
                                                    // The working text before ">>]" supplies the key.
                                                    // Its "[" is dropped so the rebuilt content reads
                                                    // "key>>_base64_...".
                                                    string fistPart = galrarix.Library.Strings.MidZ(basedOnMappingWorking, 0, basedOnMappingWorking.IndexOf(">>]"));
                                                    match = fistPart + match;
                                                    string encryptedFormula = galrarix.Library.Data.EncryptBase64(matchContent);
                                                    matchContent = galrarix.Library.Strings.ReplaceFirst(fistPart, "[", "").Trim() + ">>_base64_" + encryptedFormula;
                                                }
                                                else if (match.StartsWith("[") && match.EndsWith(">>]"))
                                                {
                                                    if (!ingnorError)
                                                    {
                                                        errorMessage = LanguageGet(core, queryItem, "FilterMappingInvalid", "Invalid Filter Mapping code") + ": " + inCodes[curCode] + "\r\n" + LanguageGet(core, queryItem, "FunctionBracketsClosing", "Missing close brackets") + "  [<<]";
                                                        return false;
                                                    }
                                                }
                                                // The consumed block is removed from the working
                                                // text so the next pass finds the following block.
                                                basedOnMappingWorking = basedOnMappingWorking.Replace(match, "");
                                                string matching = matchContent;
                                                matching = galrarix.Library.Strings.MidZ(matching, 0, matching.IndexOf(">>") + 2).Replace(" ", "").ToLower();
                                                if (matching.Trim().StartsWith(">>"))
                                                {
                                                    defValue = galrarix.Library.Strings.MidZ(matchContent, matchContent.IndexOf(">>") + 2, matchContent.Length);
                                                }
                                                if (matching.StartsWith(matchStartKey) || matching.StartsWith(matchStartList))
                                                {
                                                    basedOnMapping = galrarix.Library.Strings.MidZ(matchContent, matchContent.IndexOf(">>") + 2, matchContent.Length);
                                                    matchFound = true;
                                                    break;
                                                }
                                                if (matching.Contains(matchInList) || matching.Contains(matchEndList))
                                                {
                                                    basedOnMapping = galrarix.Library.Strings.MidZ(matchContent, matchContent.IndexOf(">>") + 2, matchContent.Length);
                                                    matchFound = true;
                                                    break;
                                                }
                                                if (matching.Contains(matchInList.Replace("|", ",")) || matching.Contains(matchEndList.Replace("|", ",")))
                                                {
                                                    basedOnMapping = galrarix.Library.Strings.MidZ(matchContent, matchContent.IndexOf(">>") + 2, matchContent.Length);
                                                    matchFound = true;
                                                    break;
                                                }
                                                if (matching.StartsWith(matchStartList.Replace("|", ",")))
                                                {
                                                    basedOnMapping = galrarix.Library.Strings.MidZ(matchContent, matchContent.IndexOf(">>") + 2, matchContent.Length);
                                                    matchFound = true;
                                                    break;
                                                }
                                                continue;
                                            }
                                            break;
                                        }
                                        // With no matching block, the default is used. If that is
                                        // empty, basedOnMapping is empty and this item adds
                                        // nothing, unlike FilterResolve, which reports an error.
                                        if (!matchFound)
                                        {
                                            basedOnMapping = defValue;
                                        }
                                    }
                                    if (basedOnMapping.Length != 0)
                                    {
                                        if (basedOnMapping.StartsWith("_base64_"))
                                        {
                                            basedOnMapping = galrarix.Library.Data.DecryptBase64(galrarix.Library.Strings.ReplaceFirst(basedOnMapping, "_base64_", ""));
                                        }
                                        // A mapping without "::" becomes one flat entry under the
                                        // item's own header. A mapping with "::" goes to the row
                                        // split below unless it is an unkeyed mapping that isn't a
                                        // bracketed block. Example: an item with mapping "1,2"
                                        // adds "!" + codeUniqueRef, group, code, category and
                                        // description joined by "\n", then "\t1\t2".
                                        if (!basedOnMapping.Contains("::") || (!basedOnMapping.StartsWith("[") || !basedOnMapping.Contains("]")) && !multipleBasedOnItem)
                                        {
                                            if (result.Length > 0)
                                            {
                                                result += "\t";
                                            }
                                            result = result + "!" + item.codeUniqueRef + "\n" + item.group + "\n" + item.code + "\n" + item.category + "\n" + item.description + "\t";
                                            // The split character is chosen from the item's full
                                            // mapping text, so a "|" anywhere in it makes "|" the
                                            // separator for the selected part as well.
                                            if (item.mapping.Contains("|"))
                                            {
                                                result += basedOnMapping.Replace("|", "\t");
                                            }
                                            else
                                            {
                                                result += basedOnMapping.Replace(",", "\t");
                                            }
                                            continue;
                                        }
                                        if (basedOnMapping.Contains("\r"))
                                        {
                                            basedOnMapping = basedOnMapping.Replace("\r", "");
                                        }
                                        // Each line like "[S::a,b]" becomes the header
                                        // "!#[S]\nS\nS\nS\nS" followed by "\ta\tb". The subcode
                                        // fills every header field, and lines without "::" are
                                        // skipped.
                                        string[] rows = basedOnMapping.Split('\n');
                                        foreach (string row in rows)
                                        {
                                            if (row.Trim().Length != 0 && row.Contains("::"))
                                            {
                                                int markerPos = row.IndexOf("::");
                                                string retCodeW = galrarix.Library.Strings.MidZ(row, 0, markerPos);
                                                string retData2 = galrarix.Library.Strings.MidZ(row, markerPos + 2, row.Length);
                                                if (retCodeW.TrimStart(Array.Empty<char>()).StartsWith("["))
                                                {
                                                    retCodeW = galrarix.Library.Strings.MidZ(retCodeW, retCodeW.IndexOf("[") + 1, retCodeW.Length);
                                                    if (retData2.Trim().EndsWith("]"))
                                                    {
                                                        retData2 = galrarix.Library.Strings.ReplaceLast(retData2.TrimEnd(Array.Empty<char>()), "]", "");
                                                    }
                                                }
                                                if (result.Length > 0)
                                                {
                                                    result += "\t";
                                                }
                                                result = result + "!#[" + retCodeW + "]\n" + retCodeW + "\n" + retCodeW + "\n" + retCodeW + "\n" + retCodeW + "\t";
                                                if (retData2.Contains("|"))
                                                {
                                                    result += retData2.Replace("|", "\t");
                                                }
                                                else
                                                {
                                                    result += retData2.Replace(",", "\t");
                                                }
                                            }
                                        }
                                        continue;
                                    }
                                    continue;
                                }
                                continue;
                            }
                            continue;
                        }
                        continue;
                    }
                    // The first unknown code ends the method with false, and result keeps the
                    // entries built so far.
                    if (!found && !ingnorError)
                    {
                        errorMessage = LanguageGet(core, queryItem, "FilterMappingInvalid", "Invalid Filter Mapping code") + ": " + inCodes[curCode];
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Matches the names case-insensitively, and any other text falls back to UniqueCode.
        /// </summary>
        public static FilterMap.BasedOnType BasedOnTypeGet(string fmapCat)
        {
            if (fmapCat.Equals("UniqueCode", StringComparison.OrdinalIgnoreCase))
            {
                return FilterMap.BasedOnType.UniqueCode;
            }
            if (fmapCat.Equals("Group", StringComparison.OrdinalIgnoreCase))
            {
                return FilterMap.BasedOnType.Group;
            }
            if (fmapCat.Equals("Category", StringComparison.OrdinalIgnoreCase))
            {
                return FilterMap.BasedOnType.Category;
            }
            return FilterMap.BasedOnType.UniqueCode;
        }

        /// <summary>
        /// "UniqueCodeBrackets" selects UniqueCodeWithBrackets, any text starting with "Desc"
        /// selects Description, and both "Catetgory" and "Category" select Category. Unknown text
        /// falls back to UniqueCodeWithBrackets.
        /// </summary>
        public static FilterMap.ReturnMode ReturnModeGet(string fmapRetMode)
        {

            if (fmapRetMode.Equals("UniqueCodeBrackets", StringComparison.OrdinalIgnoreCase))
            {
                return FilterMap.ReturnMode.UniqueCodeWithBrackets;
            }
            if (fmapRetMode.Equals("UniqueCode", StringComparison.OrdinalIgnoreCase))
            {
                return FilterMap.ReturnMode.UniqueCode;
            }
            if (fmapRetMode.StartsWith("Desc", StringComparison.OrdinalIgnoreCase))
            {
                return FilterMap.ReturnMode.Description;
            }
            if (fmapRetMode.Equals("Group", StringComparison.OrdinalIgnoreCase))
            {
                return FilterMap.ReturnMode.Group;
            }
            if (fmapRetMode.Equals("Code", StringComparison.OrdinalIgnoreCase))
            {
                return FilterMap.ReturnMode.Code;
            }
            if (fmapRetMode.Equals("Catetgory", StringComparison.OrdinalIgnoreCase) || fmapRetMode.Equals("Category", StringComparison.OrdinalIgnoreCase))
            {
                return FilterMap.ReturnMode.Category;
            }
            return FilterMap.ReturnMode.UniqueCodeWithBrackets;
        }

        /// <summary>
        /// Maps a value back to the ParseCodeList entry that lists it. Entries are read in order: a
        /// "!#[" header sets the current header fields, and each later value entry is tested as a
        /// range "lo..hi" or as an exact case-insensitive match. The first hit returns the field
        /// that retMode selects. Null or empty input gives "", and no hit, or any exception such as
        /// a header with fewer than five fields, returns the value unchanged.
        /// </summary>
        public static string MatchValueWithParsedArray(string[] fmListValue, FilterMap.ReturnMode retMode, string value)
        {
            try
            {
                if (value == null || value.Length == 0)
                {
                    return "";
                }
                // Six empty fields stand in until the first header is seen, so a match before any
                // header returns "".
                string[] basedOnArrayValue = new string[]
        {
            "",
            "",
            "",
            "",
            "",
            ""
        };
                for (int curXValue = 0; curXValue < fmListValue.Length; curXValue++)
                {
                    if (fmListValue[curXValue].StartsWith("!#["))
                    {
                        // Removing "!" and splitting on "\n" turns "!#[S]\nS\nS\nS\nS" into
                        // ["#[S]","S","S","S","S"], so with that header and value "b", Code mode
                        // returns "S".
                        basedOnArrayValue = fmListValue[curXValue].Replace("!", "").Split('\n');
                    }
                    else if (fmListValue[curXValue].Contains(".."))
                    {
                        int doubleDotPos = fmListValue[curXValue].IndexOf("..");
                        string rangeStart = galrarix.Library.Strings.MidZ(fmListValue[curXValue], 0, doubleDotPos);
                        string rangeEnd = galrarix.Library.Strings.MidZ(fmListValue[curXValue], doubleDotPos + 2, 1000);
                        // The range test compares uppercased text, not numbers, so "150" falls in
                        // "100..199", and so does "1500".
                        if (value.ToUpper().CompareTo(rangeStart.ToUpper()) >= 0 && value.ToUpper().CompareTo(rangeEnd.ToUpper()) <= 0)
                        {
                            if (retMode == FilterMap.ReturnMode.UniqueCodeWithBrackets)
                            {
                                return basedOnArrayValue[0];
                            }
                            if (retMode == FilterMap.ReturnMode.UniqueCode)
                            {
                                return basedOnArrayValue[0].Replace("#[", "").Replace("]", "");
                            }
                            if (retMode == FilterMap.ReturnMode.Group)
                            {
                                return basedOnArrayValue[1];
                            }
                            if (retMode == FilterMap.ReturnMode.Code)
                            {
                                return basedOnArrayValue[2];
                            }
                            if (retMode == FilterMap.ReturnMode.Category)
                            {
                                return basedOnArrayValue[3];
                            }
                            if (retMode == FilterMap.ReturnMode.Description)
                            {
                                return basedOnArrayValue[4];
                            }
                            return basedOnArrayValue[0];
                        }
                    }
                    else if (fmListValue[curXValue].Equals(value, StringComparison.OrdinalIgnoreCase))
                    {
                        if (retMode == FilterMap.ReturnMode.UniqueCodeWithBrackets)
                        {
                            return basedOnArrayValue[0];
                        }
                        if (retMode == FilterMap.ReturnMode.UniqueCode)
                        {
                            return basedOnArrayValue[0].Replace("#[", "").Replace("]", "");
                        }
                        if (retMode == FilterMap.ReturnMode.Group)
                        {
                            return basedOnArrayValue[1];
                        }
                        if (retMode == FilterMap.ReturnMode.Code)
                        {
                            return basedOnArrayValue[2];
                        }
                        if (retMode == FilterMap.ReturnMode.Category)
                        {
                            return basedOnArrayValue[3];
                        }
                        if (retMode == FilterMap.ReturnMode.Description)
                        {
                            return basedOnArrayValue[4];
                        }
                        return basedOnArrayValue[0];
                    }
                }
            }
            catch
            {
            }
            return value;
        }


        /// <summary>
        /// The shared in-memory copy of all mappings, null until the first LoadCheck. A reload
        /// assigns a whole new list instead of changing the old one.
        /// </summary>
        public static galrarix.Query.FilterMap.List _cacheList = null;
        /// <summary>
        /// The last-modified setting value seen at the last successful load. LoadCheck compares the
        /// current setting with it to decide whether to reload.
        /// </summary>
        public static DateTime _cacheLastModifiedUtc = DateTime.Now;
        /// <summary>
        /// Local time after which LoadCheck consults the setting again. The write methods set it
        /// into the past to force that check.
        /// </summary>
        public static DateTime _cacheExpiresAt = DateTime.Now;

        /// <summary>
        /// Returns the cached mappings, loading or refreshing them when needed. The first call
        /// creates an empty list and loads it. After expiry the setting is compared with
        /// _cacheLastModifiedUtc: when it is unchanged, the expiry moves 30 seconds ahead, and when
        /// it has changed, the list is reloaded. A failed load leaves the old list and its expiry
        /// as they were, so the next call tries again. All exceptions are swallowed.
        /// </summary>
        public static galrarix.Query.FilterMap.List LoadCheck(galrarix.Core core)
        {
            try
            {
                bool loadRequired = false;
                if (_cacheList == null)
                {
                    _cacheList = new galrarix.Query.FilterMap.List();
                    loadRequired = true;
                }
                else if (_cacheExpiresAt.CompareTo(DateTime.Now) <= 0)
                {
                    // A fixed fallback date stands in when the setting is absent. If it is absent
                    // at both the load and the check, the values are equal and no reload happens.
                    DateTime lastMod = core.server.settings.Find("System.Settings.LastModified.FilterMap", new DateTime(1901, 01,01 ));
                    if (!lastMod.Equals(_cacheLastModifiedUtc))
                    {
                        loadRequired = true;
                    }
                    else
                    {
                        _cacheExpiresAt = DateTime.Now.AddSeconds(30);
                        return _cacheList;
                    }
                }
                else
                {
                    return _cacheList;
                }

                if (loadRequired)
                {
                        // The lock is taken on the list object being replaced, which is the same
                        // object that FilterResolve and Clone lock when they retry.
                        lock (_cacheList)
                        {
                            // The setting is read before the rows, so a write that lands during
                            // the load leaves the setting newer than the stored value and causes
                            // another reload after expiry.
                            DateTime loadLastModifiedUtc = core.server.settings.Find("System.Settings.LastModified.FilterMap", new DateTime(1901, 01, 01 ));

                            galrarix.Query.FilterMap.List list = new galrarix.Query.FilterMap.List();
                            string errorMessage;
                            if (ListGet(core, "", out list, out errorMessage))
                            {
                                _cacheList = list;
                                _cacheLastModifiedUtc = loadLastModifiedUtc;
                                _cacheExpiresAt = DateTime.Now.AddSeconds(30);
                            }
                        }
                    
                }
            }
            catch
            {
            }
            return _cacheList;
        }

    }
}
