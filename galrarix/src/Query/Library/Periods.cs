/*
 * Reads and writes periods (year, period number, date range and flags) stored as rows of the
 * shared mdReportRows table with Category 90027, mapping its generic columns to period fields and
 * keeping a cached list in this process. ListGet selects and maps rows, Find takes the first
 * match, and Update and Delete change rows through SQL text built differently for PostgreSQL and
 * other servers. Update and Delete stamp the System.Settings.LastModified.Periods setting and
 * expire the cache. LoadCheck compares that stamp to decide when to reload, so processes sharing
 * the settings pick up changes within about a minute. Each database method opens its own
 * connection and closes it in its finally block.
 */
using System;

namespace galrarix.Query.Library
{
    public static class Periods
    {
        /// <summary>
        /// Builds a dotted key from category and code. A category of only whitespace yields the
        /// code alone, so ("Fin", "P01") gives "Fin.P01" and ("  ", "P01") gives "P01"; a null
        /// category throws.
        /// </summary>
        public static string GetPropertyKey(string category, string code)
        {
            if (category.Trim().Length == 0)
            { return code; }
            return category + "." + code;
        }

        /// <summary>
        /// Creates a new instance from the system product's primary connection template and opens
        /// it. The caller owns the instance and must close it, as ListGet, Update and Delete do in
        /// their finally blocks.
        /// </summary>
        private static Connection.ItemInstance _GetConnection(Core core)
        {
            Connection.ItemDetails newConDetails = new Connection.ItemDetails(core.product.GetSystem().connectionTemplate.GetPrimaryConnection());
            Connection.ItemInstance newConInstance = newConDetails.CreateInstance();
            Access.Open(newConInstance);
            return newConInstance;
        }

        /// <summary>
        /// Runs the system product's SystemOnStartup process event with a Detail query for
        /// System/Periods before periods are read. The flag is tested again inside the lock on the
        /// onStartUp object, so a caller that waited re-checks it before running the event. Any
        /// exception is swallowed so a failing startup handler does not stop the period query.
        /// </summary>
        private static void _SystemProductInitialize(Core core)
        {
            try
            {
                Schema.Product.Item productSchema = core.product.GetSystem();
                if (!productSchema.processEvents.onStartUp.initializeDone)
                {
                    lock (productSchema.processEvents.onStartUp)
                    {
                        if (!productSchema.processEvents.onStartUp.initializeDone)
                        {
                            Query.Command.Item queryItemSYSTEM = new Query.Command.Item(Query.QueryMode.Detail, "System", "Periods");
                            // The resolver is wired to the same product schema and query item that
                            // are passed to ProcessEventExecute.
                            galrarix.Library.Resolver resolver = new galrarix.Library.Resolver(queryItemSYSTEM);
                            resolver._productItem = productSchema;
                            resolver._queryItem = queryItemSYSTEM;
                            productSchema.ProcessEventExecute(Schema.Process.Module.ModCategory.SystemOnStartup, productSchema.processEvents.onStartUp, queryItemSYSTEM, resolver);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Loads periods filtered by uniqueCode: empty returns every Category 90027 row ordered by
        /// code, otherwise only rows whose ReportCode equals it. On failure it returns false with
        /// the exception text and the SQL appended to errorMessage. The list is never null: it is
        /// empty when nothing matched and may be partly filled after an error.
        /// </summary>
        public static bool ListGet(Core core, string uniqueCode, out Query.Periods.List list, out string errorMessage)
        {
            if (uniqueCode.Length == 0) { errorMessage = "Query Periods ListGet error: "; } else { errorMessage = "Query Periods Find " + uniqueCode + " error: "; }
            list = new Query.Periods.List();
            Connection.ItemInstance conInstances = null;
            System.Data.IDataReader reader = null;
            string SQL = "";
            try
            {
                _SystemProductInitialize(core);
                conInstances = _GetConnection(core);
                // The aliases put the columns in the order that the reading loop consumes by
                // position, so a column added or moved here must be matched in the fieldNo
                // sequence below.
                SQL = " SELECT \"ReportCode\" as UniqueCode,\"LineCategory\" as \"Group\", \"LineNo\" as \"PeriodYear\", \"FutureNum1\" as \"PeriodNo\", \"LineName\" as \"Label\", \"Description\"\r\n " +
                ", \"Disable\" as \"Locked\", \"ReverseSign\" as \"Enabled\", \"FutureDate1\" as \"DateStart\",\"FutureDate2\" as \"DateEnd\", \"FilterCriteriaA\" as \"DateList\"\r\n " +
                ",\"FilterCriteriaB\" as \"Meta\",\"FilterCriteriaC\" as \"Other\", \"StyleDescription\" as \"ModifiedBy\", \"StyleAmounts\" as \"ModifiedDate\"\r\n " +
                "FROM \"mdReportRows\" WHERE \"Category\"=90027\r\n";
                // The code is quoted with QuoteProtect and, on servers other than PostgreSQL,
                // prefixed with N to form a Unicode literal.
                if (uniqueCode.Length > 0)
                { SQL += "AND \"ReportCode\" = " + (conInstances.IsPostgreSQL ? "" : "N") + galrarix.Library.Data.QuoteProtect(uniqueCode, "'", true) + "\r\n"; }
                else { SQL += "ORDER BY 1\r\n"; }

                reader = Access.DataReaderOpen(conInstances, SQL);
                while (reader.Read())
                {
                    Query.Periods.Item item = new Query.Periods.Item();
                    int fieldNo = 0;
                    // A row whose conversion throws partway is still added below, keeping the
                    // fields read before the failure and defaults for the rest.
                    try
                    {
                        // Consumes the first column so that fieldNo lines up with the aliased
                        // columns that follow.
                        galrarix.Library.Strings.FormatObject(reader.GetValue(fieldNo++));

                        item.group = galrarix.Library.Strings.FormatObject(reader.GetValue(fieldNo++));
                        item.periodYear = galrarix.Library.Data.ValInt(reader.GetValue(fieldNo++));
                        item.periodNo = galrarix.Library.Data.ValInt(reader.GetValue(fieldNo++));
                        item.label = galrarix.Library.Strings.FormatObject(reader.GetValue(fieldNo++));
                        item.description = galrarix.Library.Strings.FormatObject(reader.GetValue(fieldNo++));
                        // The Disable and ReverseSign columns hold the locked and enabled flags;
                        // Update writes them back as 1 or 0.
                        item.locked = galrarix.Library.Data.ValBool(reader.GetValue(fieldNo++));
                        item.enabled = galrarix.Library.Data.ValBool(reader.GetValue(fieldNo++));
                        item.dateStart = galrarix.Library.Data.ValDate(reader.GetValue(fieldNo++));
                        item.dateEnd = galrarix.Library.Data.ValDate(reader.GetValue(fieldNo++));
                        item.dateList = galrarix.Library.Strings.FormatObject(reader.GetValue(fieldNo++));
                        item.meta = galrarix.Library.Strings.FormatObject(reader.GetValue(fieldNo++));
                        item.other = galrarix.Library.Strings.FormatObject(reader.GetValue(fieldNo++));
                        item.modifiedBy = galrarix.Library.Strings.FormatObject(reader.GetValue(fieldNo++));
                        item.modifiedDate = galrarix.Library.Data.ValDateTime(reader.GetValue(fieldNo++));
                        // Records the loaded code as the original so Update can tell a rename from
                        // an edit by comparing the two.
                        item.orginalCodeUnique = item.codeUnique;
                    }
                    catch { }
                    list.Add(item);
                }
                Access.DataReaderClose(conInstances, reader);

                return true;
            }
            catch (Exception zip)
            { errorMessage += zip.Message + "\n\r" + SQL; return false; }
            finally { Access.DataReaderClose(conInstances, reader); Access.ConnectionClose(conInstances); }
        }

        /// <summary>
        /// Returns the first row that ListGet yields for uniqueCode. It returns false when the
        /// query fails or finds nothing, and item then stays a new empty Item. An empty code lists
        /// every row, so the first row in ReportCode order is returned.
        /// </summary>
        public static bool Find(Core core, string uniqueCode, out Query.Periods.Item item, out string errorMessage)
        {
            errorMessage = "";
            item = new Query.Periods.Item();
            try
            {
                errorMessage = "";
                Query.Periods.List list = new Query.Periods.List();
                try
                {
                    if (!ListGet(core, uniqueCode, out list, out errorMessage) || list == null || list.items.Count == 0) { return false; }
                    item = list.items[0];
                }
                catch (Exception zip)
                { errorMessage += zip.Message; return false; }
                return true;
            }
            catch (Exception zip) { errorMessage = "Periods Find " + uniqueCode + " Error" + errorMessage + "r\n" + zip.Message; return false; }
        }

        /// <summary>
        /// Inserts or updates one period keyed by its code, matching an existing row
        /// case-insensitively through Upper on both sides. A blank group, a year outside 1000 to
        /// 9999 or a period number outside 0 to 999 is rejected before any connection is opened.
        /// For example, year 999 or period 1000 returns false with that value in errorMessage.
        /// </summary>
        public static bool Update(Core core, Query.Periods.Item item, out string errorMessage)
        {
            errorMessage = "Query Periods Update error: ";
            string rawSQL = "";
            Connection.ItemInstance conInstances = null;
            try
            {
                if (item.group.Trim().Length == 0) { errorMessage += "group is blank!"; return false; }
                if (item.periodYear < 1000 || item.periodYear > 9999) { errorMessage += "invalid period year " + item.periodYear.ToString(); return false; }
                if (item.periodNo < 0 || item.periodNo > 999) { errorMessage += "invalid period no " + item.periodNo.ToString(); return false; }
                conInstances = _GetConnection(core);
                string sNVAR = conInstances.IsPostgreSQL ? "" : "N";
                // The same upsert is built in two dialects. PostgreSQL needs a DO $$ block with IF
                // ... THEN ... ELSE ... END IF and semicolons, while the other branch uses IF ...
                // BEGIN ... END ELSE BEGIN ... END. The {/Name} placeholders are substituted
                // below. An insert sets LineFormula and Other to empty strings. The update branch
                // never writes ReportCode, so a matched row keeps its stored code text.
                rawSQL = (conInstances.IsPostgreSQL ? "DO $$\r\nBEGIN\r\n" : "") +
                    " if (select count(*) from \"mdReportRows\" where \"Category\" = 90027 and Upper(\"ReportCode\")=Upper( {/ReportCode} ) )=0\r\n" +
                    (conInstances.IsPostgreSQL ? "then" : " begin") + "\r\ninsert into \"mdReportRows\"\r\n ( \"Category\",\"ReportCode\",\"LineCategory\",\"LineNo\", \"FutureNum1\",\"LineName\"," +
                    "\"Description\",\"Disable\",\"ReverseSign\",\"FutureDate1\",\"FutureDate2\",\"FilterCriteriaA\",\"FilterCriteriaB\",\"FilterCriteriaC\",\"StyleDescription\",\"StyleAmounts\"\r\n " +
                    " ,\"LineFormula\",\"Other\" )\r\n values ( 90027,{/ReportCode},{/Group},{/PeriodYear},{/PeriodNo},{/Label},{/Description},{/Locked},{/Enabled},{/DateStart},{/DateEnd},{/DateList},{/Meta},{/Other},{/ModifiedBy},{/ModifiedDate}\r\n " +
                    ",'','' )" + (conInstances.IsPostgreSQL ? ";" : "") + "\r\n" + (conInstances.IsPostgreSQL ? "" : " end") + "\r\nelse\r\n" + (conInstances.IsPostgreSQL ? "" : " begin") + "\r\n" +
                    "update \"mdReportRows\" SET \"LineCategory\" = {/Group}\r\n" + ", \"LineNo\" ={/PeriodYear}\r\n" + ", \"FutureNum1\" ={/PeriodNo}\r\n" + ", \"LineName\" = {/Label}\r\n" + ", \"Description\" = {/Description}\r\n  " +
                    ",\"Disable\" = {/Locked}\r\n" + ",\"ReverseSign\" = {/Enabled}\r\n" + ",\"FutureDate1\" ={/DateStart}\r\n" + ",\"FutureDate2\" ={/DateEnd}\r\n" + ",\"FilterCriteriaA\"={/DateList}\r\n " +
                    ",\"FilterCriteriaB\"={/Meta},\"FilterCriteriaC\"={/Other}, \"StyleDescription\" ={/ModifiedBy},\"StyleAmounts\"={/ModifiedDate}\r\n where \"Category\" = 90027 and Upper(\"ReportCode\")=Upper( {/ReportCode} )" +
                    (conInstances.IsPostgreSQL ? ";" : "") + "\r\n" + (conInstances.IsPostgreSQL ? "end if;\r\nEND $$;" : " end") + "\r\n";

                // On a rename, the row under the old code is deleted after the upsert, so a failed
                // upsert keeps it. A change of letter case only would match the old row in the
                // upsert, so that row is deleted first.
                bool renamed = !item.codeUnique.Equals(item.orginalCodeUnique) && item.orginalCodeUnique.Length > 0;
                // With original "q1" and new "Q1", renamed and caseOnlyRename are both true, so
                // the old row is deleted before the insert. With original "Q1" and new "Q2", only
                // renamed is true, and the old row is removed after the upsert. An empty original
                // code is never treated as a rename.
                bool caseOnlyRename = renamed && item.codeUnique.Equals(item.orginalCodeUnique, StringComparison.OrdinalIgnoreCase);
                if (caseOnlyRename && !Delete(core, item.orginalCodeUnique, out errorMessage)) return false;

                // String values are quoted with QuoteProtect and given the N prefix outside
                // PostgreSQL. Numbers are inserted as plain text and the two flags as 1 or 0.
                rawSQL = rawSQL.Replace("{/ReportCode}", sNVAR + galrarix.Library.Data.QuoteProtect(item.codeUnique, "'", true));
                rawSQL = rawSQL.Replace("{/Group}", sNVAR + galrarix.Library.Data.QuoteProtect(item.group, "'", true));
                rawSQL = rawSQL.Replace("{/PeriodYear}", item.periodYear.ToString());
                rawSQL = rawSQL.Replace("{/PeriodNo}", item.periodNo.ToString());
                rawSQL = rawSQL.Replace("{/Label}", sNVAR + galrarix.Library.Data.QuoteProtect(item.label, "'", true));
                rawSQL = rawSQL.Replace("{/Description}", sNVAR + galrarix.Library.Data.QuoteProtect(item.description, "'", true));
                rawSQL = rawSQL.Replace("{/Locked}", item.locked ? "1" : "0");
                rawSQL = rawSQL.Replace("{/Enabled}", item.enabled ? "1" : "0");
                // Start and end dates keep only the calendar day, written as yyyyMMdd with a
                // literal 00:00:00 time, while ModifiedDate below keeps hours, minutes and
                // seconds.
                rawSQL = rawSQL.Replace("{/DateStart}", "'" + string.Format("{0:yyyyMMdd 00:00:00}", item.dateStart) + "'");
                rawSQL = rawSQL.Replace("{/DateEnd}", "'" + string.Format("{0:yyyyMMdd 00:00:00}", item.dateEnd) + "'");
                rawSQL = rawSQL.Replace("{/DateList}", sNVAR + galrarix.Library.Data.QuoteProtect(item.dateList, "'", true));
                rawSQL = rawSQL.Replace("{/Meta}", sNVAR + galrarix.Library.Data.QuoteProtect(item.meta, "'", true));
                rawSQL = rawSQL.Replace("{/Other}", sNVAR + galrarix.Library.Data.QuoteProtect(item.other, "'", true));
                rawSQL = rawSQL.Replace("{/ModifiedBy}", sNVAR + galrarix.Library.Data.QuoteProtect(item.modifiedBy, "'", true));
                rawSQL = rawSQL.Replace("{/ModifiedDate}", "'" + string.Format("{0:yyyyMMdd HH:mm:ss}", item.modifiedDate) + "'");

                Access.ExecuteCommand(conInstances, rawSQL);
                // Stamps the shared setting with the current UTC time and moves this process's
                // expiry into the past, so the next LoadCheck reads the stamp and reloads.
                core.server.settings.Update("System.Settings.LastModified.Periods", (object)DateTime.UtcNow);
                Query.Library.Periods._cacheExpiresAt = DateTime.Now.AddSeconds(-1.0d);
                // If deleting the old row fails, this returns false with Delete's message,
                // although the upsert has already run.
                if (renamed && !caseOnlyRename && !Delete(core, item.orginalCodeUnique, out errorMessage)) return false;
                errorMessage = ""; return true;
            }
            catch (Exception zip)
            { errorMessage += zip.Message + "\r\n" + galrarix.Library.Strings.MidZ(rawSQL, 0, 1000); return false; }
            finally { Access.ConnectionClose(conInstances); }
        }

        /// <summary>
        /// Removes the period whose ReportCode equals uniqueCode with a plain = comparison, not
        /// through Upper as in Update. A blank or whitespace code returns false before any
        /// connection is opened.
        /// </summary>
        public static bool Delete(Core core, string uniqueCode, out string errorMessage)
        {
            Connection.ItemInstance conInstances = null;
            errorMessage = "Query Periods Delete " + uniqueCode + " error: ";
            try
            {
                if (uniqueCode.Trim().Length == 0) { errorMessage += "code is blank"; return false; }
                conInstances = _GetConnection(core);
                string rawSQL = "delete from \"mdReportRows\" WHERE \"Category\" = 90027 and \"ReportCode\"=" + (conInstances.IsPostgreSQL ? "" : "N") + galrarix.Library.Data.QuoteProtect(uniqueCode, "'", true);
                Access.ExecuteCommand(conInstances, rawSQL);
                // Stamps the setting and expires the cache the same way as Update, so other
                // readers reload.
                core.server.settings.Update("System.Settings.LastModified.Periods", (object)DateTime.UtcNow);
                Query.Library.Periods._cacheExpiresAt = DateTime.Now.AddSeconds(-1.0d);
                errorMessage = ""; return true;
            }
            catch (Exception zip)
            { errorMessage += zip.Message; return false; }
            finally { Access.ConnectionClose(conInstances); }
        }

        /// <summary>
        /// Returns localized text only when the query's details are MainDetails, by delegating to
        /// LanguageTextDefaultGet. Otherwise, and on any exception, it returns defaultText when it
        /// is non-empty and dictCode when defaultText is null or empty.
        /// </summary>
        public static string LanguageGet(Core core, Query.Command.Item qi, string dictCode, string defaultText)
        {
            try
            {
                if (qi.details == null) { if (defaultText != null && defaultText.Length > 0) { return defaultText; } return dictCode; }
                if (qi.details is Query.Command.Objects.MainDetails) { return ((Query.Command.Objects.MainDetails)qi.details).LanguageTextDefaultGet(dictCode, defaultText); }
                if (defaultText != null && defaultText.Length > 0) { return defaultText; } return dictCode;
            }
            catch { if (defaultText != null && defaultText.Length > 0) { return defaultText; } return dictCode; }
        }

        /// <summary>
        /// Returns the Clone of the cached list after LoadCheck. If that throws, it retries the
        /// Clone under a lock on the list. If that fails too, it returns the shared list object
        /// itself, which may be null.
        /// </summary>
        public static Query.Periods.List Clone(Core core)
        {
            try { LoadCheck(core); return _cacheList.Clone(); }
            catch
            { try { lock (_cacheList) { return _cacheList.Clone(); } } catch { return _cacheList; } }
        }

        /// <summary>
        /// Shared cache of all periods; null until the first LoadCheck.
        /// </summary>
        public static galrarix.Query.Periods.List _cacheList = null;
        /// <summary>
        /// Settings stamp under which the cached list was loaded. It is compared with the stored
        /// setting only for equality, and its start value is the local time at type initialisation,
        /// which the stored stamp will not normally equal, so the first reload runs.
        /// </summary>
        public static DateTime _cacheLastModifiedUtc = DateTime.Now;
        /// <summary>
        /// Local time after which LoadCheck reads the settings stamp. It is set 60 seconds ahead
        /// after each unchanged check or successful load, and into the past by Update and Delete.
        /// </summary>
        public static DateTime _cacheExpiresAt = DateTime.Now;
        /// <summary>
        /// Returns the cached list and reloads it only when needed. On first use it loads. Before
        /// _cacheExpiresAt it returns the cache with no settings or database call. After that it
        /// reads the stamp: an unchanged stamp pushes expiry 60 seconds further, and a changed one
        /// triggers a reload. Exceptions are swallowed and the current list is returned.
        /// </summary>
        public static Query.Periods.List LoadCheck(Core core)
        {
            try
            {
                bool reload = false;

                if (_cacheList == null)
                {
                    // An empty list is set before loading so the lock below has an object to lock.
                    // If that first load fails, callers get this empty list.
                    _cacheList = new Query.Periods.List();
                    reload = true;
                }
                else
                {
                    if (_cacheExpiresAt.CompareTo(DateTime.Now) <= 0)
                    {
                        // For example, after another process saves a period, the stamp read here
                        // differs from the stored one, and the list reloads once the 60-second
                        // expiry has passed.
                        DateTime lastModified = core.server.settings.Find("System.Settings.LastModified.Periods", new DateTime(1901, 1, 1));
                        if (!lastModified.Equals(_cacheLastModifiedUtc))
                        {
                            reload = true;
                        }
                        else
                        {
                            _cacheExpiresAt = DateTime.Now.AddSeconds(60.0d);
                            return _cacheList;
                        }
                    }
                    else
                    {
                        return _cacheList;
                    }
                }

                if (reload)
                {
                    // The lock is on the old list object, and _cacheList is replaced inside it.
                    // Callers that arrive later lock the new object, so the lock does not
                    // serialize every reload. A failed ListGet keeps the previous list, the old
                    // expiry and the old stamp, so the next check loads again. A caller that waited
                    // here while another loaded the same stamp takes that list.
                    lock (_cacheList)
                    {
                        DateTime loadLastModifiedUtc = core.server.settings.Find("System.Settings.LastModified.Periods", new DateTime(1901, 1, 1));
                        if (loadLastModifiedUtc.Equals(_cacheLastModifiedUtc)) { return _cacheList; }
                        Query.Periods.List newLoad; string errorMessage;
                        if (ListGet(core, "", out newLoad, out errorMessage))
                        {
                            _cacheList = newLoad;
                            _cacheLastModifiedUtc = loadLastModifiedUtc;
                            _cacheExpiresAt = DateTime.Now.AddSeconds(60.0d);
                        }
                    }
                }
            }
            catch { }
            return _cacheList;
        }
    }
}
