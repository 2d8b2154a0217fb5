/*
 * Stores scheduler tasks, their run history and each task's run state as rows of the shared
 * mdReportRows table, telling the three kinds apart by Category (92000 task definitions, 92001
 * history entries, 92002 run state) and mapping each field onto a generic column. Each database
 * method opens its own connection through _GetConnection and closes it in a finally block. SQL is
 * built as text, with values passed through Data.QuoteProtect and given an N prefix when the
 * engine is not PostgreSQL. The listing paths first run the system product's startup event once.
 * Update and Delete then call TaskPoolingModifiedFlagSet so that pollers and LastUpdateGet notice
 * the change. Most failures are caught and come back as false, a default value or an errorMessage
 * rather than as exceptions.
 */
using System;
using System.Data;
using System.Text;

using galrarix.Types.Scheduler;
using galrarix.Connection;
using galrarix.Query.Command;
using galrarix.Schema.Product;
using galrarix.Schema.Process;
using galrarix.Library;
using List = galrarix.Types.Scheduler.List;

namespace galrarix.Query.Library
{
    using Data = global::galrarix.Library.Data;
    /// <summary>
    /// Static data-access helpers for scheduler tasks. The column mapping used by each writer must
    /// stay in step with the reader for the same Category, because the generic column names carry
    /// no meaning of their own.
    /// </summary>
    public static class Scheduler
    {

        /// <summary>
        /// Builds an item from the system product's primary connection template, creates an
        /// instance and opens it. The caller owns the returned open connection and must close it,
        /// which every caller here does in its finally block.
        /// </summary>
        private static ItemInstance _GetConnection(Core core)
        {
            var c1 = new ItemDetails(core.product.GetSystem().connectionTemplate.GetPrimaryConnection());
            var c2 = c1.CreateInstance();
            Access.Open(c2);
            return c2;
        }

        /// <summary>
        /// Runs the system product's on-startup process event at most once per flag state, using a
        /// check, a lock and a re-check on the onStartUp object. A throwaway Reference query item
        /// and resolver are built only to give ProcessEventExecute its context. All exceptions are
        /// swallowed, so a failing startup event never stops the listing that triggered it.
        /// </summary>
        private static void _SystemProductInitialize(Core core)
        {
            try
            {
                galrarix.Schema.Product.Item sp = core.product.GetSystem();
                // The unlocked check lets callers skip the lock entirely once initialisation is
                // recorded as done.
                if (!sp.processEvents.onStartUp.initializeDone)
                {
                    lock (sp.processEvents.onStartUp)
                    {
                        //need to re-check in case someone else completed the lock
                        if (!sp.processEvents.onStartUp.initializeDone)
                        {
                            galrarix.Query.Command.Item qryItem = new Command.Item(QueryMode.Reference, "System", "ReportRowHeader");
                            Resolver resolver = new Resolver(qryItem);
                            resolver._productItem = sp;
                            resolver._queryItem = qryItem;
                            sp.ProcessEventExecute(galrarix.Schema.Process.Module.ModCategory.SystemOnStartup, sp.processEvents.onStartUp, qryItem, resolver);
                        }
                    }
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Reads history rows (Category 92001), either for every task when codeUnique is empty or
        /// for one task. On success it returns true and a HistoryList; on failure it returns false
        /// with the message prefix, the exception text and the SQL joined into errorMessage. Unlike
        /// _ListGet, it does not clear errorMessage on success.
        /// </summary>
        private static bool _HistoryListGet(Core core, string codeUnique, bool getDetails, string options, out HistoryList list, out string errorMessage)
        {
            // The prefix is set before the try block so that the catch can append to it; an empty
            // code produces the wording for listing everything.
            if (codeUnique.Length == 0)
                errorMessage = "Query Scheduler History ListGet error: ";
            else
                errorMessage = "Query Scheduler Find " + codeUnique + " error: ";

            list = new HistoryList();
            ItemInstance conn = null;
            string sql = "";

            try
            {

                _SystemProductInitialize(core);

                conn = _GetConnection(core);

                // An N-prefixed literal is used on engines other than PostgreSQL so that the code
                // is compared as a national-character string.
                string sNchar = "";
                if (conn.IsPostgreSQL == false)
                {
                    sNchar = "N";
                }

                // The column order here fixes the reader positions below. History reuses generic
                // columns: LineName holds the run location, FilterCriteriaA the message,
                // FilterCriteriaB the details, Description the author and FutureDate1 the entry
                // time.
                sql = "SELECT \r\n" +
                    "\"ReportCode\" as CodeUnique\r\n" +
                    ",\"LineCategory\" as Category\r\n" +
                    ",\"LineName\" as RunLocation\r\n" +
                    ",\"FilterCriteriaA\" as Message\r\n" +
                    ",\"FilterCriteriaB\" as Details\r\n" +
                    ",\"Description\" as Author\r\n" +
                    ",\"FutureDate1\" as EntryDateTime\r\n";


                sql = sql + "FROM \"mdReportRows\"\r\n";

                // Category 92001 selects history rows. These are the same rows that UpdateHistory
                // inserts and DeleteHistory removes.
                sql = sql + "WHERE \"Category\"=92001\r\n";
                if (codeUnique.Length > 0)
                    sql = sql + "AND \"ReportCode\" = " + sNchar + Data.QuoteProtect(codeUnique, "'", true) + "\r\n";
                // Sorts by the first and seventh selected columns, that is by task code and then
                // by entry time, so each task's history comes back in chronological order.
                sql = sql + "ORDER BY 1,7\r\n";

                using (IDataReader dr = Access.DataReaderOpen(conn, sql))
                {
                    while (dr.Read())
                    {
                        var item = new HistoryItem();
                        // A row that fails to convert is still added, with its message replaced by
                        // a marker, so one bad record does not hide the rest of the list.
                        try
                        {
                            int loc = 0;
                            item.codeUnique = Strings.FormatObject(dr.GetValue(loc++));
                            item.category = Strings.FormatObject(dr.GetValue(loc++));
                            item.runLocation = Strings.FormatObject(dr.GetValue(loc++));
                            item.message = Strings.FormatObject(dr.GetValue(loc++));
                            item.details = Strings.FormatObject(dr.GetValue(loc++));
                            item.author = Strings.FormatObject(dr.GetValue(loc++));
                            // The stored time is passed through ToLocalTime, so callers of this
                            // list receive local times and not the values exactly as they were
                            // written.
                            item.entryDateTime = Data.ValDateTime(dr.GetValue(loc++)).ToLocalTime();
                        }
                        catch (Exception ex)
                        {
                            item.message = "!Broken Database Record " + ex.Message;
                        }
                        list.Add(item);
                    }
                }

                Access.ConnectionClose(conn);
                return true;
            }
            catch (Exception ex)
            {
                // The failing SQL is appended to the message to make the error diagnosable.
                errorMessage = errorMessage + ex.Message + "\n\r" + sql;
                return false;
            }
            finally
            {
                Access.ConnectionClose(conn);
            }
        }

        /// <summary>
        /// Reads task definition rows (Category 92000), either all of them or one by code, into a
        /// List. When getDetails is true it also reads the serialized buffer and rebuilds each item
        /// from it. It clears errorMessage on success. Find depends on this method, and the SELECT
        /// aliases mirror the columns that Update writes.
        /// </summary>
        private static bool _ListGet(Core core, string codeUnique, bool getDetails, string options, out List lineItems, out string errorMessage)
        {
            if (codeUnique.Length == 0)
                errorMessage = "Query Scheduler ListGet error: ";
            else
                errorMessage = "Query Scheduler Find " + codeUnique + " error: ";

            lineItems = new List();
            ItemInstance conn = null;
            string sql = "";

            try
            {

                _SystemProductInitialize(core);

                conn = _GetConnection(core);

                // Each alias lines up with one reader position below, from 0 for CodeUnique to 10
                // for LastModified. Enabled is derived by inverting Disable: Disable 0 gives 1, so
                // enabled is true, and any other Disable value gives 0.
                sql = "SELECT \r\n" +
                    "\"ReportCode\" as \"CodeUnique\"\r\n" +
                    ",\"LineCategory\" as \"Category\"\r\n" +

                    ",\"ID\"\r\n" +
                    ",case \"Disable\" when 0 then 1 else 0 end as \"Enabled\"\r\n" +
                    ",\"LineName\" as \"Description\"\r\n" +

                    ",\"FilterCriteriaA\" as \"RunLocation\"\r\n" +
                    ",\"Description\" as \"Comments\"\r\n" +

                    ",\"StyleDescription\" as \"Author\"\r\n" +
                    ",\"StyleAmounts\" as \"OwnerLocked\"\r\n" +
                    ",\"LineFormula\" as \"Version\"\r\n" +
                    ",\"FutureDate1\" as \"LastModified\"\r\n";

                // The XML buffer is selected last, at position 11, so that the fixed positions 0
                // to 10 stay the same whether or not details are requested.
                if (getDetails)
                    sql = sql + ",\"FilterCriteriaC\" as \"XMLBuffer\"\r\n";

                sql = sql + "FROM \"mdReportRows\"\r\n";

                // Category 92000 holds one definition row per code, because Update deletes the old
                // row before it inserts the new one.
                sql = sql + "WHERE \"Category\"=92000\r\n";
                if (codeUnique.Length > 0)
                    sql = sql + "AND \"ReportCode\" = " + (conn.IsPostgreSQL == false ? "N" : "") + Data.QuoteProtect(codeUnique, "'", true) + "\r\n";
                sql = sql + "ORDER BY 1\r\n";


                using (IDataReader dr = Access.DataReaderOpen(conn, sql))
                {
                    while (dr.Read())
                    {
                        var item = new TaskItem();
                        try
                        {
                            // loc advances once per column, so the order of these assignments must
                            // match the order of the SELECT list exactly.
                            int loc = 0;
                            item.codeUnique = Strings.FormatObject(dr.GetValue(loc++));
                            item.category = Strings.FormatObject(dr.GetValue(loc++));
                            item.recordId = Data.ValInt(dr.GetValue(loc++));
                            item.enabled = Data.ValBool(dr.GetValue(loc++));
                            item.description = Strings.FormatObject(dr.GetValue(loc++));
                            item.runLocation = Strings.FormatObject(dr.GetValue(loc++));
                            item.comments = Strings.FormatObject(dr.GetValue(loc++));
                            item.author = Strings.FormatObject(dr.GetValue(loc++));
                            item.ownerLocked = Strings.FormatObject(dr.GetValue(loc++));
                            item.version = new Schema.Version(Strings.FormatObject(dr.GetValue(loc++)));
                            DateTime dt1 = Data.ValDateTime(dr.GetValue(loc++));
                            item.version.lastModified = dt1;

                            // This read only happens when the extra column was selected. Reading
                            // it without that column would run past the end of the row.
                            if (getDetails)
                            {
                                string sDetail = dr.GetValue(loc++).ToString();
                                if (sDetail != null)
                                {
                                    try
                                    {
                                        // The deserialized object replaces the item that was
                                        // filled from the columns. If parsing throws, the
                                        // column-built item is kept and the error is ignored.
                                        item = item.SerializeStringRead(sDetail);
                                    }
                                    catch { }
                                }

                            }
                        }
                        catch (Exception ex)
                        {
                            // A row that fails to convert is still listed, with a marker in its
                            // description.
                            item.description = "!Broken Database Record " + ex.Message;
                        }
                        lineItems.Add(item);
                    }
                }

                Access.ConnectionClose(conn);
                errorMessage = "";
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = errorMessage + ex.Message + "\n\r" + sql;
                return false;
            }
            finally
            {
                Access.ConnectionClose(conn);
            }
        }

        /// <summary>
        /// Lists every task definition by passing an empty code to _ListGet. The outer catch only
        /// guards against an exception escaping the helper, which already catches its own.
        /// </summary>
        public static bool ListGet(Core core, bool getLineDetails, string options, out List list, out string errorMessage)
        {
            errorMessage = "";
            list = new List();
            try
            {
                return _ListGet(core, "", getLineDetails, options, out list, out errorMessage);
            }
            catch (Exception ex)
            {
                errorMessage = errorMessage + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Records that scheduler definitions changed in two places. The first is a server setting
        /// holding the current UTC time, which LastUpdateGet and other readers can query. The
        /// second is an in-memory flag on the task poller, set only when a poller exists. All
        /// errors are ignored.
        /// </summary>
        public static void TaskPoolingModifiedFlagSet(Core core)
        {
            try
            {
                core.server.settings.Update("System.Settings.LastModified.Scheduler", DateTime.UtcNow); //for use by custom code and apps
                if (core.server.taskPolling == null)
                    return;
                core.server.taskPolling.schedulerModified = true; //for use by this code
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the stored last-modified UTC time of the scheduler, or the caller's default if
        /// the setting is missing or the lookup throws.
        /// </summary>
        public static DateTime TaskPoolingModifiedFlagGet(Core core, DateTime defaultDateTimeUTC)
        {
            try
            {
                return core.server.settings.Find("System.Settings.LastModified.Scheduler", defaultDateTimeUTC);
            }
            catch
            {
                return defaultDateTimeUTC;
            }
        }

        /// <summary>
        /// Records the start of a run on the task's run-state row (Category 92002), updating it in
        /// place or inserting it when none exists. The start clears the finish time, so until
        /// TaskLastRunFinishSet runs, TaskLastRunGet reports the run as unfinished. An empty code
        /// returns false before any connection is opened; any other error also returns false.
        /// </summary>
        public static bool TaskLastRunStartSet(Core core, string codeUnique, string runUniqueId, DateTime runStartTimeUtc, string triggerLocation, string userAccount, string attrbutes)
        {
            ItemInstance conn = null;
            string sql = "";

            try
            {

                if (codeUnique.Length == 0)
                    return false;


                conn = _GetConnection(core);

                string sNchar = "";
                if (conn.IsPostgreSQL == false)
                {
                    sNchar = "N";
                }

                // The run-state row reuses columns as follows: LineName holds the trigger
                // location, FutureDate1 the start, FutureDate2 the finish, FilterCriteriaA the
                // user account, FilterCriteriaB the attributes and FutureChar2 the run id. Times
                // are written as yyyyMMdd HH:mm:ss.fff text.
                sql = "update \"mdReportRows\" set\r\n" +
                    "\"LineName\" = " + sNchar + Data.QuoteProtect(triggerLocation, "'", true) + 
                    ",\"FutureDate1\" = '" + String.Format("{0:yyyyMMdd HH:mm:ss.fff}", runStartTimeUtc) + "'" +
                    ",\"FutureDate2\" = null " +  //finish 
                    ",\"FilterCriteriaA\" = " + sNchar + Data.QuoteProtect(userAccount, "'", true) +   
                    ",\"FilterCriteriaB\" = " + sNchar + Data.QuoteProtect(attrbutes, "'", true) +
                    ",\"FutureChar2\" = " + sNchar + Data.QuoteProtect(runUniqueId, "'", true) +
                    " where \"Category\" = 92002" +
                    " and \"ReportCode\" = " + sNchar + Data.QuoteProtect(codeUnique, "'", true);

                //update the current Active record      
                int cnt = Access.ExecuteCommand(conn, sql);
                //add one if it does not exist
                if (cnt == 0)
                {
                    // The insert is only reached when the update matched no row. Columns this
                    // method does not use are filled with empty strings or zeros, and the finish
                    // time is null.
                    sql = "insert into \"mdReportRows\"\r\n" +
                            " (        \"Category\" ,\"ReportCode\" ,\"LineCategory\",\"LineNo\",\"LineName\",\"FilterCriteriaA\",\"FilterCriteriaB\",\"Description\",\"FutureDate1\",\"FutureDate2\",\"FutureChar2\"\r\n" +
                                    "          ,\"LineFormula\",\"ReverseSign\",\"FilterCriteriaC\",\"StyleDescription\",\"StyleAmounts\",\"Disable\",\"Other\"  )\r\n" +
                            " values ( 92002,{/ReportCode},'92002',0,{/RunLocation},{/UserAccount},{/Attributes},'',{/RunDateTime},null,{/runUniqueId}\r\n" +
                            "         ,'',0,'','','',0,'' )\r\n";

                    // Each placeholder is replaced with the same quoted, N-prefixed value used in
                    // the update above, so an inserted row matches the row the update would have
                    // written.
                    sql = sql.Replace("{/ReportCode}", sNchar + Data.QuoteProtect(codeUnique, "'", true));
                    sql = sql.Replace("{/RunLocation}", sNchar + Data.QuoteProtect(triggerLocation, "'", true));
                    sql = sql.Replace("{/UserAccount}", sNchar + Data.QuoteProtect(userAccount, "'", true));
                    sql = sql.Replace("{/Attributes}", sNchar + Data.QuoteProtect(attrbutes, "'", true));
                    sql = sql.Replace("{/RunDateTime}", "'" + String.Format("{0:yyyyMMdd HH:mm:ss.fff}", runStartTimeUtc) + "'");
                    sql = sql.Replace("{/runUniqueId}", sNchar + Data.QuoteProtect(runUniqueId, "'", true));
                    Access.ExecuteCommand(conn, sql);
                }
                

                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                Access.ConnectionClose(conn);
            }
        }


        /// <summary>
        /// Stores a per-task timer override in seconds in FutureNum1 of the run-state row. A value
        /// of 0 or less writes null, which TaskOverrideTimerIntervalGet then reads back as 0.
        /// Returns false for an empty code or on any error.
        /// </summary>
        public static bool TaskOverrideTimerIntervalSet(Core core, string codeUnique, int overrideTimerSeconds)
        {
            ItemInstance conn = null;
            string sql = "";

            try
            {

                if (codeUnique.Length == 0)
                    return false;


                conn = _GetConnection(core);

                // Example: overrideTimerSeconds 300 writes 300; 0 or -5 writes null, which clears
                // any override.
                string sVal = "null";
                if (overrideTimerSeconds > 0) sVal = overrideTimerSeconds.ToString();

                sql = "update \"mdReportRows\" set \"FutureNum1\" = " + sVal +  
                    " where \"Category\" = 92002" +
                    " and \"ReportCode\" = " + (conn.IsPostgreSQL == false ? "N" : "") + Data.QuoteProtect(codeUnique, "'", true);

                //update the current Active record      
                int cnt = Access.ExecuteCommand(conn, sql);
                //add one if it does not exist
                if (cnt == 0)
                {
                    //update the "last run" start time to a long time ago so the task gets run "soon"
                    TaskLastRunStartSet(core, codeUnique, "", new DateTime(1901, 01, 01), "","","");
                    // The two calls above each open their own connection. Together they create the
                    // missing run-state row with an early start and an equal finish, so the row
                    // reads as a completed run and not as one still running.
                    TaskLastRunFinishSet(core, codeUnique, "", new DateTime(1901, 01, 01), new DateTime(1901, 01, 01), false, "");
                    // Runs the same update again, now that a row exists for it to match.
                    Access.ExecuteCommand(conn, sql);
                }

                Access.ConnectionClose(conn);
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                Access.ConnectionClose(conn);
            }
        }

        /// <summary>
        /// Returns the stored override in seconds for one task, or 0 when no override is set, when
        /// the value is negative or when anything fails.
        /// </summary>
        public static int TaskOverrideTimerIntervalGet(Core core, string codeUnique)
        {
            ItemInstance conn = null;
            IDataReader dr = null;
            int overrideSeconds = 0;

            try
            {
                conn = _GetConnection(core);

                // Max turns the result into a single value even if more than one run-state row
                // exists for the code.
                string sql = "SELECT Max(\"FutureNum1\") FROM \"mdReportRows\"  WHERE \"Category\"=92002"
                    + " AND \"ReportCode\" = " + (conn.IsPostgreSQL == false ? "N" : "") + Data.QuoteProtect(codeUnique, "'", true);

                dr = Access.DataReaderOpen(conn, sql);
                while (dr.Read())
                {
                    // Only the first row is needed; an aggregate query with no GROUP BY returns
                    // exactly one.
                    overrideSeconds = Data.ValInt(Strings.FormatObject(dr.GetValue(0)));
                    break;
                }
                Access.DataReaderClose(conn, dr);

                Access.ConnectionClose(conn);
                // Negative stored values are clamped to 0, so callers only ever receive 0 or a
                // positive number of seconds.
                if (overrideSeconds < 0) overrideSeconds = 0;
                return overrideSeconds;
            }
            catch
            {
                return 0;
            }
            finally
            {
                Access.DataReaderClose(conn, dr);
                Access.ConnectionClose(conn);
            }
        }



        /// <summary>
        /// Records the end of a run on the run-state row: the finish time goes to FutureDate2, the
        /// error text to FilterCriteriaC and the killed flag to ReverseSign as 1 or 0. A null
        /// errorMessage is stored as empty text. Returns false for an empty code or on any error;
        /// matching no row still returns true.
        /// </summary>
        public static bool TaskLastRunFinishSet(Core core, string codeUnique, string runUniqueId, DateTime runStartTimeUtc, DateTime runFinishTimeUtc, bool killed, string errorMessage)
        {
            ItemInstance conn = null;
            string sql = "";
            if (errorMessage == null) errorMessage = "";

            try
            {

                if (codeUnique.Length == 0)
                    return false;


                conn = _GetConnection(core);

                int killedValue = 0; if (killed) killedValue = 1;

                string sNchar = "";
                if (conn.IsPostgreSQL == false)
                {
                    sNchar = "N";
                }

                // On run-state rows FilterCriteriaC holds the last error text, whereas on
                // definition rows the same column holds the serialized task.
                sql = "update \"mdReportRows\" set \"FutureDate2\" = '" + String.Format("{0:yyyyMMdd HH:mm:ss.fff}", runFinishTimeUtc) + "'," +
                    "\"FilterCriteriaC\" = " + sNchar + Data.QuoteProtect(errorMessage, "'", true) +
                    ",\"ReverseSign\" = " + killedValue.ToString()+
                    " where \"Category\" = 92002" +
                    " and \"ReportCode\" = " + sNchar + Data.QuoteProtect(codeUnique, "'", true);
                // When a run id is given, the update only touches the row whose stored run id
                // matches, so a finish from an older run cannot overwrite the state after a newer
                // start has replaced FutureChar2. An empty id, or the literal text <null>, skips
                // this filter.
                if (!(runUniqueId.Equals("<null>") || runUniqueId.Length == 0))
                {
                    sql = sql + " and \"FutureChar2\" = " + sNchar + Data.QuoteProtect(runUniqueId, "'", true);
                }

                Access.ExecuteCommand(conn, sql);
                Access.ConnectionClose(conn);
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                Access.ConnectionClose(conn);
            }
        }


        /// <summary>
        /// Reads the last start, last finish and run id for one task, or aggregates over all
        /// run-state rows when the code is empty; in that case the three maxima can come from
        /// different rows. The outputs start as the caller's default and stay that way only if the
        /// query fails.
        /// </summary>
        public static bool TaskLastRunGet(Core core, string codeUnique,
            DateTime defaultIfNothingFound,
            out string runUniqueId, out DateTime lastRunStartUtc, out DateTime lastRunFinishUtc)
        {
            ItemInstance conn = null;
            lastRunStartUtc = defaultIfNothingFound;
            lastRunFinishUtc = defaultIfNothingFound;
            runUniqueId = "";
            try
            {
                conn = _GetConnection(core);

                //the unused date field used here should not conflict with compile routine user of lastmodified
                string sql = "SELECT Max(\"FutureDate1\"),Max(\"FutureDate2\"),Max(\"FutureChar2\") FROM \"mdReportRows\"  WHERE \"Category\"=92002";
                if (codeUnique.Length > 0)
                    sql = sql + " AND \"ReportCode\" = " + (conn.IsPostgreSQL == false ? "N" : "") + Data.QuoteProtect(codeUnique, "'", true) + "\r\n";

                // An aggregate with no GROUP BY always yields one row, so recordFound becomes true
                // whenever the query succeeds, even if no row matched.
                bool recordFound = false;

                using (IDataReader dr = Access.DataReaderOpen(conn, sql))
                {
                    while (dr.Read())
                    {
                        lastRunStartUtc = Data.ValDateTime(dr.GetValue(0));
                        // A null finish, meaning the run has started but not finished or there is
                        // no row at all, is reported as year 1899. That is earlier than any real
                        // start, so callers can compare the finish against the start.
                        if (dr.IsDBNull(1) || dr.GetValue(1) == null)
                        {
                            lastRunFinishUtc = new System.DateTime(1899, 01, 01);
                        }else
                        {
                            lastRunFinishUtc = Data.ValDateTime(dr.GetValue(1));
                        }
                        runUniqueId= Strings.FormatObject(dr.GetValue(2));
                        recordFound = true;
                        break;
                    }
                }
                Access.ConnectionClose(conn);

                return recordFound;
            }
            catch
            {
                return false;
            }
            finally
            {
                Access.ConnectionClose(conn);
            }
        }


        /// <summary>
        /// Returns when scheduler definitions last changed. The settings timestamp written by
        /// TaskPoolingModifiedFlagSet is preferred. Only when that setting still returns the
        /// sentinel default does the method fall back to the newest LastModified among the task
        /// definition rows. If both sources fail, the caller's default is returned.
        /// </summary>
        public static DateTime LastUpdateGet(Core core, DateTime defaultIfNothingFound)
        {
            // The sentinel default is chosen so that a stored timestamp can be told apart from a
            // missing one by checking its year alone.
            DateTime lastUpdate = TaskPoolingModifiedFlagGet(core, new DateTime(1901, 1, 1));
            if (lastUpdate.Year != 1901) return lastUpdate;

            lastUpdate = defaultIfNothingFound;
            ItemInstance conn = null;

            try
            {
                conn = _GetConnection(core);

                //the unused date field used here should not conflict with compile routine user of lastmodified
                string sql = "SELECT Max(\"FutureDate1\") as \"LastModified\" FROM " +
                    (conn.IsPostgreSQL == false ? "\"dbo\"" : "\"public\"") + ".\"mdReportRows\"" +
                    "  WHERE \"Category\"=92000";

                // The fallback query names the schema explicitly, dbo on other engines and public
                // on PostgreSQL, and reads the FutureDate1 values that Update writes as
                // LastModified.
                using (IDataReader dr = Access.DataReaderOpen(conn, sql))
                {
                    while (dr.Read())
                    {
                        lastUpdate = Data.ValDateTime(dr.GetValue(0));
                        break;
                    }
                }
                Access.ConnectionClose(conn);
            }
            catch
            {
            }
            finally
            {
                Access.ConnectionClose(conn);
            }
            return lastUpdate;
        }

        /// <summary>
        /// Finds one task definition by code, including its serialized details, and returns the
        /// first match. Returns false when the lookup fails or nothing matches; in the no-match
        /// case errorMessage is empty, because _ListGet clears it on success.
        /// </summary>
        public static bool Find(Core core, string codeUnique, string options, out TaskItem taskItem, out string errorMessage)
        {
            errorMessage = "";
            taskItem = new TaskItem();

            try
            {
                errorMessage = "";
                List items = new List();
                try
                {
                    // Each code has at most one definition row, so taking index 0 is enough.
                    if (!_ListGet(core, codeUnique, true, options, out items, out errorMessage) || items == null || items.tasks.Count == 0)
                    {
                        return false;
                    }
                    taskItem = items.tasks[0];

                }
                catch (Exception ex)
                {
                    errorMessage = errorMessage + ex.Message;
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = "Scheduler Task Find " + codeUnique + " Error" + errorMessage + "r\n" + ex.Message;
                return false;
            }
        }


        /// <summary>
        /// Returns every history entry for one code, ordered by entry time. An empty result counts
        /// as not found and returns false.
        /// </summary>
        public static bool FindHistory(Core core, string codeUnique, string options, out HistoryList historyList, out string errorMessage)
        {
            errorMessage = "";
            historyList = new HistoryList();

            try
            {
                errorMessage = "";
                HistoryList items = new HistoryList();
                try
                {
                    // With an empty code the underlying query does not filter by code, so this
                    // would return the history of all tasks.
                    if (!_HistoryListGet(core, codeUnique, true, options, out items, out errorMessage) || items == null || items.items.Count == 0)
                    {
                        return false;
                    }
                    historyList = items;
                }
                catch (Exception ex)
                {
                    errorMessage = errorMessage + ex.Message;
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = "Scheduler History Find " + codeUnique + " Error" + errorMessage + "r\n" + ex.Message;
                return false;
            }
        }


        /// <summary>
        /// Appends one history entry (Category 92001) for the item's code. The blank-code check
        /// uses historyItem.code, while the row is keyed by historyItem.codeUnique. Returns false
        /// with the error and part of the SQL on failure.
        /// </summary>
        public static bool UpdateHistory(Core core, HistoryItem historyItem, out string errorMessage)
        {
            errorMessage = "Query Scheduler History Update error: ";
            string sql = "";
            ItemInstance conn = null;

            try
            {
                if (historyItem.code.Trim().Length == 0)
                {
                    errorMessage = errorMessage + "code is blank";
                    return false;
                }

                conn = _GetConnection(core);

                string sNchar = "";
                if (conn.IsPostgreSQL == false)
                {
                    sNchar = "N";
                }
                // History rows reuse the same column mapping that _HistoryListGet reads back, with
                // the entry time in FutureDate1 and the other columns set to empty strings or
                // zeros.
                sql = "insert into \"mdReportRows\"\r\n" +
                            " (        \"Category\",\"ReportCode\",\"LineCategory\",\"LineNo\",\"LineName\",\"FilterCriteriaA\",\"FilterCriteriaB\",\"Description\",\"FutureDate1\"\r\n" +
                                    "          ,\"LineFormula\",\"ReverseSign\",\"FilterCriteriaC\",\"StyleDescription\",\"StyleAmounts\",\"Disable\",\"Other\"  )\r\n" +
                            " values ( 92001,{/ReportCode},{/Category},{/LineNo},{/RunLocation},{/Message},{/Details},{/Author},{/EntryDateTime} \r\n" +
                            "         ,'',0,'','','',0,'' )\r\n";

                sql = sql.Replace("{/LineNo}", "(select " + (conn.IsPostgreSQL == true ? "coalesce" : "ISNULL") + "(max(\"LineNo\"),0)+1 from \"mdReportRows\" where \"Category\" = 92001 and \"ReportCode\"={/ReportCode} )");

                sql = sql.Replace("{/ReportCode}", sNchar + Data.QuoteProtect(historyItem.codeUnique, "'", true));
                sql = sql.Replace("{/Category}", sNchar + Data.QuoteProtect(historyItem.category, "'", true));
                TimeSpan dt1_ticks = TimeSpan.FromTicks(historyItem.entryDateTime.Ticks);
                sql = sql.Replace("{/RunLocation}", sNchar + Data.QuoteProtect(historyItem.runLocation, "'", true));
                sql = sql.Replace("{/Message}", sNchar + Data.QuoteProtect(historyItem.message, "'", true));
                sql = sql.Replace("{/Details}", sNchar + Data.QuoteProtect(historyItem.details, "'", true));
                sql = sql.Replace("{/Author}", sNchar + Data.QuoteProtect(historyItem.author, "'", true));
                // The entry time is written as stored text with milliseconds. No time-zone
                // conversion happens here, although _HistoryListGet converts the value to local
                // time when it reads it back.
                sql = sql.Replace("{/EntryDateTime}", "'" + String.Format("{0:yyyyMMdd HH:mm:ss.fff}", historyItem.entryDateTime) + "'");
                Access.ExecuteCommand(conn, sql);
                Access.ConnectionClose(conn);
                errorMessage = "";
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = errorMessage + ex.Message + "\r\n" + Strings.MidZ(sql, 0, 1000);
                return false;
            }
            finally
            {
                Access.ConnectionClose(conn);
            }
        }


        /// <summary>
        /// Replaces a task definition by deleting its 92000 row and inserting a new one, with both
        /// statements sent as a single command text. On success it marks the scheduler as modified.
        /// Returns false with the error and part of the SQL on failure.
        /// </summary>
        public static bool Update(Core core, TaskItem taskItem, bool syncMode, string options, out string errorMessage)
        {
            errorMessage = "Query Scheduler Task Update error: ";
            string sql = "";
            ItemInstance conn = null;

            try
            {
                StringBuilder sqlList = new StringBuilder(10000);
                if (taskItem.code.Trim().Length == 0)
                {
                    errorMessage = errorMessage + "code is blank";
                    return false;
                }

                conn = _GetConnection(core);

                string sNchar = "";
                if (conn.IsPostgreSQL == false)
                {
                    sNchar = "N";
                }

                // On PostgreSQL each statement ends with a semicolon so that the delete and the
                // insert can run as one batch.
                sql = "delete from \"mdReportRows\" where \"Category\" in (92000) and \"ReportCode\" = " + 
                    (conn.IsPostgreSQL == false ? "N" : "") + Data.QuoteProtect(taskItem.codeUnique, "'", true) + (conn.IsPostgreSQL == true ? ";" : "") + "\r\n";

                // In sync mode, an author containing [delete] in any letter case turns the update
                // into a deletion of the definition only. This path returns before
                // TaskPoolingModifiedFlagSet is called and leaves history and run-state rows
                // alone.
                if (syncMode && taskItem.author.Length > 0 && taskItem.author.ToLower().Contains("[delete]"))
                {
                    Access.ExecuteCommand(conn, sql);
                    return true;
                }
                sqlList.Append(sql);

                // The column order mirrors the aliases in _ListGet: LineName holds the
                // description, FilterCriteriaA the run location, Description the comments,
                // StyleDescription the author, StyleAmounts the owner lock, LineFormula the
                // version, FutureDate1 the last-modified time and FilterCriteriaC the serialized
                // task.
                string sqlV1 = "insert into \"mdReportRows\"\r\n" +
                                " (        \"Category\" ,\"ReportCode\",\"LineCategory\",\"LineName\",\"FilterCriteriaA\",\"Description\",\"Disable\" ,\"StyleDescription\", \"StyleAmounts\",\"LineFormula\" ,\"FutureDate1\",\"FilterCriteriaC\",\"LineNo\",\"ReverseSign\",\"FilterCriteriaB\",\"Other\" )\r\n" +
                                " values ( 92000 ,{/ReportCode},{/Category},{/Description},{/RunLocation},{/Comments},{/Disable},{/Author},{/OwnerLocked},{/Version},{/LastModified} \r\n" +
                                ",{/XmlBuffer}\r\n" +
                                " ,0,0,'','' )" + (conn.IsPostgreSQL == true ? ";" : "") + "\r\n";


                string sqlV2 = sqlV1.Replace("{/ReportCode}", sNchar + Data.QuoteProtect(taskItem.codeUnique, "'", true));
                sqlV2 = sqlV2.Replace("{/Category}", sNchar + Data.QuoteProtect(taskItem.category, "'", true));
                sqlV2 = sqlV2.Replace("{/Description}", sNchar + Data.QuoteProtect(taskItem.description, "'", true));
                sqlV2 = sqlV2.Replace("{/RunLocation}", sNchar + Data.QuoteProtect(taskItem.runLocation, "'", true));
                sqlV2 = sqlV2.Replace("{/Comments}", sNchar + Data.QuoteProtect(taskItem.comments, "'", true));

                // Disable is stored as the inverse of enabled, which is what the case expression
                // in _ListGet turns back into Enabled.
                string sDisable = "0";
                if (taskItem.enabled == false) sDisable = "1";
                sqlV2 = sqlV2.Replace("{/Disable}", sDisable);
                sqlV2 = sqlV2.Replace("{/Author}", sNchar + Data.QuoteProtect(taskItem.author, "'", true));
                sqlV2 = sqlV2.Replace("{/OwnerLocked}", sNchar + Data.QuoteProtect(taskItem.ownerLocked, "'", true));
                sqlV2 = sqlV2.Replace("{/Version}", sNchar + Data.QuoteProtect(taskItem.version.ToString(false), "'", true));
                // LastModified is written without milliseconds, and LastUpdateGet falls back to
                // this value when the settings timestamp is missing.
                sqlV2 = sqlV2.Replace("{/LastModified}", "'" + String.Format("{0:yyyyMMdd HH:mm:ss}", taskItem.version.lastModified) + "'");
                sqlV2 = sqlV2.Replace("{/XmlBuffer}", sNchar + Data.QuoteProtect(taskItem.SerializeStringWrite(), "'"));

                sqlList.Append(sqlV2);


                if (sqlList.Length > 0)
                {
                    sql = sqlList.ToString();
                    Access.ExecuteCommand(conn, sql);
                }

                // Tells pollers and LastUpdateGet that definitions changed; any failure in that
                // call is ignored.
                TaskPoolingModifiedFlagSet(core);

                errorMessage = "";
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = errorMessage + ex.Message + "\r\n" + Strings.MidZ(sql, 0, 1000);
                return false;
            }
            finally
            {
                Access.ConnectionClose(conn);
            }
        }




        /// <summary>
        /// Deletes history entries for one code. When previousMinutes is positive, only entries
        /// whose stored time is at or before that many minutes before the current UTC time are
        /// deleted. Zero or a negative value deletes all history for the code. Definition and
        /// run-state rows are not touched.
        /// </summary>
        public static bool DeleteHistory(Core core, string codeUnique, double previousMinutes, out string errorMessage)
        {
            ItemInstance conn = null;
            errorMessage = "Query Scheduler History Delete " + codeUnique + " error: ";

            try
            {
                if (codeUnique.Trim().Length == 0)
                {
                    errorMessage = errorMessage + "code is blank";
                    return false;
                }

                conn = _GetConnection(core);

                string sNchar = "";
                if (conn.IsPostgreSQL == false)
                {
                    sNchar = "N";
                }

                string sql = "delete from \"mdReportRows\" WHERE \"Category\" In (92001) and \"ReportCode\"=" + sNchar + Data.QuoteProtect(codeUnique, "'", true);
                if (previousMinutes > 0)
                {
                    // Example: previousMinutes 60 keeps the last hour of entries and deletes older
                    // ones. The limit is formatted as text without milliseconds and compared with
                    // the stored FutureDate1.
                    var limitTime = DateTime.UtcNow.AddMinutes(-previousMinutes);
                    sql = sql + " and \"FutureDate1\" <= '" + limitTime.ToString("yyyyMMdd HH:mm:ss") + "'";
                }

                Access.ExecuteCommand(conn, sql);
                errorMessage = "";
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = errorMessage + ex.Message;
                return false;
            }
            finally
            {
                Access.ConnectionClose(conn);
            }
        }


        /// <summary>
        /// Removes everything stored for one code, meaning its definition, history and run state,
        /// with a single delete, then marks the scheduler as modified. A blank code returns false
        /// without touching the database.
        /// </summary>
        public static bool Delete(Core core, string codeUnique, string options, out string errorMessage)
        {
            ItemInstance conn = null;
            errorMessage = "Query Scheduler Task Delete " + codeUnique + " error: ";

            try
            {
                if (codeUnique.Trim().Length == 0)
                {
                    errorMessage = errorMessage + "code is blank";
                    return false;
                }

                conn = _GetConnection(core);

                string sNchar = "";
                if (conn.IsPostgreSQL == false)
                {
                    sNchar = "N";
                }

                // All three categories are deleted together, so no history or run-state rows are
                // left behind once the definition is gone.
                string sql = "delete from \"mdReportRows\" WHERE \"Category\" In (92000,92001,92002) and \"ReportCode\"=" + sNchar + Data.QuoteProtect(codeUnique, "'", true);

                Access.ExecuteCommand(conn, sql);
                TaskPoolingModifiedFlagSet(core);
                errorMessage = "";
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = errorMessage + ex.Message;
                return false;
            }
            finally
            {
                Access.ConnectionClose(conn);
            }
        }


    }
}
