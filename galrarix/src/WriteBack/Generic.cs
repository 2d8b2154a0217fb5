/*
 * Backs writeback tables with four groups of work on shared instance state. It stores per-product,
 * per-table Settings as serialized strings in the server settings store, under keys built by
 * GetSettingsPropertyKey. It folds status lists into one general error message and drops
 * neighbouring duplicates. It writes batch history rows through a connection to the system
 * product's primary database, and it builds text and JSON snapshots of written rows for a
 * scheduler item. State kept on the instance includes the Core passed in, an evaluator wired to
 * that Core and to a shared-objects holder whose query item ScopeSet replaces, and history options
 * cached per product code.
 */
using galrarix.Types.Writeback;
using galrarix.Eval;
using galrarix.Query;
using galrarix.Connection;
using System;
using System.Data;
using System.Data.SqlClient;
using galrarix.Library;
using System.Text;

namespace galrarix.WriteBack
{
    public partial class Generic
    {
        #region Data Defn
        /// <summary>
        /// Evaluator using the opencalcV2 syntax; the constructor registers the Core and
        /// _evalSharedObjects with it so expressions can reach both.
        /// </summary>
        private Evaluator _evaluator = new Evaluator(eParserSyntax.opencalcV2, false);
        /// <summary>
        /// Holder registered once with the evaluator; ScopeSet only swaps its queryItem, so later
        /// evaluations see the current query without registering anything again.
        /// </summary>
        private ProcessEvalSharedObjects _evalSharedObjects = new ProcessEvalSharedObjects();

        public Core _core;
        private opCode _evalResult;
        public int _batchNo;
        public string _languageCode = "";
        public bool _deleteUniqueKeysOnlyMode;
        public bool _deleteIdentityOnlyMode;
        public HistoryItem _batchHistory;
        /// <summary>
        /// Chooses the history write path: above zero, HistoryStart updates the row with this id
        /// and copies it into the item; zero or less (the default -1) makes it insert a new row and
        /// take the generated id.
        /// </summary>
        public int _historyUseId = -1;
        public bool _batchValidateMode;
        public bool _useExecuteScalar;
        /// <summary>
        /// Target of SchedulerTaskDataRecord; while it is null that method returns at once and
        /// records nothing.
        /// </summary>
        private SchedulerItem _scheduler;
        public bool _errorMessageAddFieldDesc;
        public string _webChannelUrl;
        public int _stageRowID;

        /// <summary>
        /// History options loaded by HistoryConfigGet for the product held in _historyProductCode.
        /// </summary>
        private int _historyClearDownMins;
        private bool _historyClearSuccessful;
        private bool _historyFullDetails;
        /// <summary>
        /// Product whose history options are cached; starts empty, so the first call with a
        /// non-empty product code reads the settings.
        /// </summary>
        private string _historyProductCode = "";
        private string _historyLevelMode = "";

        public ItemInstance _conn;
        public IDbCommand _connCmd;
        #endregion

        #region Constructor
        /// <summary>
        /// Registers the given Core and the shared-objects holder with the evaluator before any
        /// evaluation can run.
        /// </summary>
        public Generic(Core core)
        {
            this._core = core;
            _evaluator.AddEnvironmentFunctions(core);
            _evaluator.AddEnvironmentFunctions(_evalSharedObjects);
        }

        /// <summary>
        /// Sets the query item exposed to evaluator expressions through the shared holder; call it
        /// before evaluating anything that depends on the current query.
        /// </summary>
        public void ScopeSet(galrarix.Query.Command.Item qi)
        {
            _evalSharedObjects.queryItem = qi;
        }
        #endregion

        #region Settings
        /// <summary>
        /// Builds the settings-store key. Product 'P1' and table 'T1' give
        /// 'Writeback.Table.Settings.P1.T1', and an empty table code gives
        /// 'Writeback.Table.Settings.P1.'. An empty product code ignores the table and returns the
        /// bare prefix 'Writeback.Table.Settings.', which SettingsList turns into a pattern over
        /// every product.
        /// </summary>
        public static string GetSettingsPropertyKey(string productCode, string tableCode)
        {
            if (productCode.Length == 0)
                return "Writeback.Table.Settings.";

            return "Writeback.Table.Settings." + productCode + "." + tableCode;
        }

        /// <summary>
        /// Serializes the settings and stores them under their product/table key. errorMessage gets
        /// a product/table prefix before any check, so it is non-empty even on success. Callers
        /// must go by the return value; on failure the reason is appended to that prefix.
        /// </summary>
        public bool SettingsUpdate(Guid userSessionID, Settings tableSettings, out string errorMessage)
        {
            errorMessage = "Writeback Table Settings Update error on product " + tableSettings.productCode
            + " table " + tableSettings.tableCode + "  :";
            try
            {
                // A blank code would give a key with no table part (the bare prefix, or one ending
                // in '.'), so the write is refused before serializing.
                if (tableSettings.productCode.Length == 0 || tableSettings.tableCode.Length == 0)
                {
                    errorMessage += "Product or Table code are blank!";
                    return false;
                }
                string setValue = tableSettings.SerializeStringWrite();
                // The store signals a failed write by returning false; exceptions from
                // serialization or the store fall to the catch and append their message instead.
                if (_core.server.settings.Update(GetSettingsPropertyKey(tableSettings.productCode, tableSettings.tableCode), setValue) == false)
                {
                    errorMessage += "failed to write to database";
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                errorMessage += e.Message;
                return false;
            }
        }

        /// <summary>
        /// Looks up and deserializes the settings for one product and table. tableSettings starts
        /// as a fresh Settings, carrying _stageRowID when it is non-zero, so a caller that gets
        /// false still holds that default object. False covers a missing key, a string that fails
        /// to parse, or a store error; only the store error is logged.
        /// </summary>
        public bool SettingsFind(Guid userSessionID, string productCode, string tableCode, out Settings tableSettings)
        {
            tableSettings = new Settings();
            if (_stageRowID != 0)
                tableSettings.stageRowID = _stageRowID;

            string key = GetSettingsPropertyKey(productCode, tableCode);
            try
            {
                galrarix.Server.Settings.Item item;
                if (_core.server.settings.Find(key, out item) == false)
                    return false;
                // A stored string that throws while deserializing is treated like a missing entry:
                // false, no log, and tableSettings keeps the default.
                try
                {
                    tableSettings = tableSettings.SerializeStringRead(item.value.ToString());
                }
                catch
                {
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
                return false;
            }
        }

        /// <summary>
        /// Collects the stored table settings of a product by a pattern search on the key stem with
        /// '%' appended. Product 'P1' gives 'Writeback.Table.Settings.P1.%', and an empty product
        /// gives 'Writeback.Table.Settings.%', which covers entries of all products. Entries that
        /// throw or deserialize to null are skipped one by one, so one bad entry does not hide the
        /// rest.
        /// </summary>
        public SettingsList SettingsList(Guid userSessionID, string productCode)
        {
            SettingsList settingsList = new SettingsList();
            string key = GetSettingsPropertyKey(productCode, "") + "%";
            try
            {
                foreach (galrarix.Server.Settings.Item settingsItem in _core.server.settings.FindLike(key).items)
                {
                    try
                    {
                        Settings tablesSettings = new Settings();
                        tablesSettings = tablesSettings.SerializeStringRead(settingsItem.value.ToString());
                        if (tablesSettings != null)
                            settingsList.items.Add(tablesSettings);
                    }
                    catch { }
                }
                return settingsList;
            }
            catch (Exception e)
            {
                // A failed search is logged, and whatever was gathered before the failure is
                // returned rather than null.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
                if (settingsList == null)
                    return new SettingsList();
                return settingsList;
            }
        }
        #endregion

        #region Errors
        /// <summary>
        /// Copies the messages of status items that cannot be shown beside a visible column into
        /// statusList.errorMessageGeneral, then removes neighbouring duplicate items. An item
        /// counts as general when its colIndex is 0 or less, past the last display column, or
        /// points at a hidden column, so errors on hidden fields still reach the user. Messages are
        /// joined with CR LF, and one already contained in the general text as a substring is not
        /// added again.
        /// </summary>
        public void _GeneralErrorMessageCheck(DisplayList displayList, StatusList statusList, bool ignoreErrors)
        {
            if (statusList.items.Count == 0)
                return;

            //Show errors even when field hidden...
            foreach (StatusItem item in statusList.items)
            {
                bool builGeneric = false;
                if (item.colIndex <= 0 || item.colIndex >= displayList.items.Count)
                    builGeneric = true;
                else if (displayList.items[item.colIndex].visible == false)
                    builGeneric = true;
                if (builGeneric)
                {
                    if (statusList.errorMessageGeneral.Contains(item.description) == false)
                    {
                        if (statusList.errorMessageGeneral.Length > 0)
                            statusList.errorMessageGeneral += "\r\n";
                        statusList.errorMessageGeneral += item.description;
                    }
                }
            }

            // A single item cannot have a duplicate, so the clean-up pass is skipped.
            if (statusList.items.Count == 1)
                return;

            // With ignoreErrors set, lists of fewer than 500 items are left as they are; at 500 or
            // more, or when errors are not ignored, duplicates are removed.
            if (ignoreErrors && statusList.items.Count < 500)
                return;

            try
            {
                //Remove Duplicates
                StatusItem itemX;
                StatusItem itemY;
                bool duplicatesFound = false;
                // Only neighbouring entries are compared, so a duplicate is caught only when it
                // sits right after its match. A matching later entry is flagged by setting its
                // rowIndex to -77 rather than removed at once, which keeps this forward loop's
                // indexes stable; a flagged entry is skipped as the left side of a comparison.
                for (int i = 0; i < statusList.items.Count - 1; i++)
                {
                    itemX = statusList.items[i];
                    if (itemX.rowIndex == -77)
                        continue;
                    itemY = statusList.items[i + 1];

                    if (itemX.colIndex.Equals(itemY.colIndex) &&
                        itemX.description.Equals(itemY.description) &&
                        itemX.batchNo.Equals(itemY.batchNo) &&
                        itemX.rowIndex == itemY.rowIndex)
                    {
                        itemY.rowIndex = -77;
                        duplicatesFound = true;
                    }
                }
                if (duplicatesFound)
                {
                    // Flagged entries are removed walking backwards, so each RemoveAt shifts only
                    // entries already checked.
                    for (int i = statusList.items.Count - 1; i >= 0; i--)
                    {
                        if (statusList.items[i].rowIndex == -77)
                        {
                            statusList.items.RemoveAt(i);
                        }
                    }
                }
            }
            catch { }
        }
        #endregion


        #region History

        /// <summary>
        /// Opens a new connection from the system product's primary connection template. The caller
        /// owns the open connection and must close it; HistoryStart does so in its finally block.
        /// </summary>
        private ItemInstance SystemConnectionGet()
        {
            galrarix.Connection.ItemDetails detail = new galrarix.Connection.ItemDetails(_core.product.GetSystem().connectionTemplate.GetPrimaryConnection());
            ItemInstance sqlConn = detail.CreateInstance();
            Access.Open(sqlConn);
            return sqlConn;
        }


        /// <summary>
        /// Reads the history options for a product and keeps them until a different product code is
        /// passed. Mode defaults to 'None' and is trimmed. Clear-down minutes and the
        /// clear-successful flag are read only for the exact, case-sensitive modes 'Everything' and
        /// 'BatchOnly', and are reset to 0 and false for any other mode. Flags are on when their
        /// value, read through ValInt, is above zero.
        /// </summary>
        public void HistoryConfigGet(string productCode)
        {
            if(_historyProductCode.Equals(productCode)==false)
            {
                _historyLevelMode = _core.server.settings.Find("Writeback.History." + productCode + ".Mode", "None").Trim();
                _historyFullDetails = Data.ValInt(_core.server.settings.Find("Writeback.History." + productCode + ".Full.Details", 0)) > 0;
                if (_historyLevelMode.Equals("Everything") || _historyLevelMode.Equals("BatchOnly"))
                {
                    _historyClearDownMins = Data.ValInt(_core.server.settings.Find("Writeback.History." + productCode + ".Clear.Mins", 0));
                    _historyClearSuccessful = Data.ValInt(_core.server.settings.Find("Writeback.History." + productCode + ".Clear.Success", 0)) > 0;
                }
                else
                {
                    _historyClearDownMins = 0;
                    _historyClearSuccessful = false;
                }
                _historyProductCode = productCode;
            }

        }



        /// <summary>
        /// Writes one batch history row to mdReportRows on the system connection and reports
        /// success. The SQL is a template whose {/Name} markers are replaced with values from
        /// historyItem; the column each value lands in is noted beside its replacement. Any
        /// exception, including a failed connection, returns false, and finally closes the
        /// connection either way.
        /// </summary>
        public bool HistoryStart(HistoryItem historyItem)
        {
            string sql = "";
            ItemInstance sqlConn = null;
            try
            {
                // An empty product code returns false before a connection is opened, so sqlConn is
                // still null when finally runs.
                if (historyItem.productCode.Length == 0)
                    return false;
                
                sqlConn = SystemConnectionGet();
                // Non-PostgreSQL connections get an N before each quoted text value, the SQL
                // Server form of a Unicode literal; PostgreSQL gets the plain quoted form.
                string sqlPrefix = sqlConn.IsPostgreSQL ? "" : "N";
                // Update path: the existing row is rewritten in place and historyItem takes its
                // id. Category, LineNo and the second date and number columns are not set, so they
                // keep their stored values.
                if (_historyUseId > 0)
                {
                    historyItem.rowID = _historyUseId;
                    sql = @"update ""mdReportRows""
 set ""ReportCode"" = {/ReportCode}, ""LineName""={/LineName}, ""LineFormula""={/LineFormula}, ""LineCategory""={/LineCat}, ""ReverseSign""={/ReverseSign}
, ""FilterCriteriaA""={/FilterCriteriaA}, ""FilterCriteriaB""={/FilterCriteriaB}, ""FilterCriteriaC""={/FilterCriteriaC}, ""FutureChar2""={/FutureChar2}, ""Description""={/Description}, ""FutureDate1""={/FutureDate1}, ""FutureNum1""={/FutureNum1} where ""ID"" = " + historyItem.rowID.ToString() + @"
";

                }
                else
                {
                    // Insert path: a new row gets a fixed Category of 93001 plus blank or zero
                    // filler columns. SQL Server returns the new ID through the OUTPUT clause. For
                    // PostgreSQL that clause is removed and RETURNING "ID" is appended, so in both
                    // cases the first column of the first row read back is the new id.
                    sql = @"insert into ""mdReportRows""
(""Category"",""ReportCode"" ,""LineCategory"",""LineNo"",""LineName"",""LineFormula"",""ReverseSign"",""FilterCriteriaA"",""FilterCriteriaB"",""FilterCriteriaC"",""FutureChar2"",""Description"",""FutureDate1"",""FutureDate2"",""FutureNum1"",""FutureNum2""
,""StyleDescription"",""StyleAmounts"",""Disable"",""Other""  )
output Inserted.ID
values ( 93001,{/ReportCode},{/LineCat},{/LineNo},{/LineName},{/LineFormula},{/ReverseSign},{/FilterCriteriaA},{/FilterCriteriaB},{/FilterCriteriaC},{/FutureChar2},{/Description},{/FutureDate1},null,{/FutureNum1},0 
,'','',0,'' )
";
                    if (sqlConn.IsPostgreSQL) sql = sql.Replace("output Inserted.ID", "").TrimEnd() + " RETURNING \"ID\"\r\n";
                }
                // Markers missing from the chosen template, such as {/LineNo} in the update, are
                // untouched by Replace, so one set of replacements serves both paths. Numbers go
                // in unquoted; text goes through QuoteProtect with the connection's prefix.
                sql = sql.Replace("{/LineNo}", historyItem.lineNo.ToString());
                sql = sql.Replace("{/ReportCode}", sqlPrefix + Data.QuoteProtect(historyItem.reportCode, "'", true));
                sql = sql.Replace("{/LineCat}", sqlPrefix + Data.QuoteProtect(historyItem.productCode, "'", true));  //Product code
                sql = sql.Replace("{/LineName}", sqlPrefix + Data.QuoteProtect(historyItem.tableCode, "'", true)); //Table Code
                sql = sql.Replace("{/FilterCriteriaC}", sqlPrefix + Data.QuoteProtect(historyItem.superFieldValue, "'", true)); //Super Field value
                sql = sql.Replace("{/LineFormula}", sqlPrefix + Data.QuoteProtect(historyItem.batchId, "'", true)); //BatchId
                sql = sql.Replace("{/ReverseSign}", historyItem.status.ToString()); //Status
                sql = sql.Replace("{/FilterCriteriaA}", sqlPrefix + Data.QuoteProtect(historyItem.mode, "'", true)); //Mode
                sql = sql.Replace("{/FilterCriteriaB}", sqlPrefix + Data.QuoteProtect(historyItem.statusMessage, "'", true)); //Status message
                sql = sql.Replace("{/FutureChar2}", sqlPrefix + Data.QuoteProtect(historyItem.uniqueId.ToString(), "'", true)); //Unique Id
                sql = sql.Replace("{/Description}", sqlPrefix + Data.QuoteProtect(historyItem.userName, "'", true)); //user
                // The start time is written as a quoted literal in the compact 'yyyyMMdd
                // HH:mm:ss.fff' form.
                sql = sql.Replace("{/FutureDate1}", "'" + string.Format("{0:yyyyMMdd HH:mm:ss.fff}", historyItem.startDateTimeUtc) + "'"); //UTC date/Time
                sql = sql.Replace("{/FutureNum1}", historyItem.rowCount.ToString()); //Total Row Count
                int newId = -1;
                // The same reader call runs both statements. After an insert it yields the new id;
                // an update returns no row, so newId stays -1 and is not used below.
                using (IDataReader rdr = Access.DataReaderOpen(sqlConn, sql)) {
                    if (rdr.Read())
                    {
                        newId = Data.ValInt(rdr.GetValue(0));
                    }
                    rdr.Close();
                }
                // On insert, the item's rowID is taken from the database; a negative or unread id
                // is stored as -1 while the method still returns true.
                if (_historyUseId <= 0)
                {
                    if (newId >= 0)
                    {
                        historyItem.rowID = newId;
                    }
                    else
                    {
                        historyItem.rowID = -1;
                    }
                }
                Access.ConnectionClose(sqlConn);
                return true;

            }
            catch
            {
                return false;
            }
            finally {
                Access.ConnectionClose(sqlConn);
            }
        }
        #endregion

        /// <summary>
        /// Adds written rows to the scheduler's text and JSON buffers, which are created on first
        /// use with an initial capacity of 10000 characters. With useRecordData false, one row is
        /// rebuilt from each field's sqlValue; with it true, up to schedulerRowLimit rows are read
        /// from dataList.records. Each row recorded raises _scheduler.dataCount by one, and
        /// exceptions inside the two main blocks are swallowed.
        /// </summary>
        public void SchedulerTaskDataRecord(DataList dataList, bool useRecordData)
        {
            if (_scheduler == null)
                return;

            // Stops once dataCount reaches schedulerRowLimit, and a limit of 0 or less records
            // nothing, but both checks are skipped while the form is active. With limit 3 and
            // dataCount 3, a plain table returns here while an active form carries on.
            if (dataList.displayList.settings.schedulerRowLimit <= 0 || _scheduler.dataCount >= dataList.displayList.settings.schedulerRowLimit)
                if (dataList.displayList.settings.formActive == false)
                    return;

            if (_scheduler.dataText == null)
                _scheduler.dataText = new StringBuilder(10000);
            if (_scheduler.dataJSON == null)
                _scheduler.dataJSON = new StringBuilder(10000);


            try
            {
                // For product 'System' form tables, fields are first filled from the scheduler's
                // status, and only when it holds a record id above zero. Both value and sqlValue
                // are set, so the changes reach what is recorded below.
                if (dataList.displayList.queryItem.productCode.Equals("System"))
                {
                    // Tables whose code starts with 'FM' get the record id in /SubID and the form
                    // submission code in /SubCode.
                    if (dataList.displayList.queryItem.tableCode.StartsWith("FM"))
                    {
                        //Form Submission
                        if (_scheduler.status.recordId > 0)
                        {
                            foreach (DisplayItem field in dataList.displayList.items)
                                if (field.codePath.Equals("/SubID"))
                                {
                                    field.value = _scheduler.status.recordId;
                                    field.sqlValue = _scheduler.status.recordId.ToString();
                                }
                                else if (field.codePath.Equals("/SubCode"))
                                {
                                    field.value = dataList.displayList.settings.formSubmissionCode;
                                    field.sqlValue = dataList.displayList.settings.formSubmissionCode;
                                }
                        }
                    }
                    else if (dataList.displayList.queryItem.tableCode.StartsWith("FormWorkflow"))
                    {
                        if (_scheduler.status.recordId > 0)
                        {
                            foreach (DisplayItem field in dataList.displayList.items)
                            {
                                if (field.codePath.StartsWith("/ApprovedDate") || field.codePath.StartsWith("/ReviewedDate"))
                                {
                                    // Approved and reviewed dates whose first four characters
                                    // compare at or below the string '1900', such as text starting
                                    // with '1900', are cleared to null in both value and sqlValue.
                                    if (field.sqlValue != null && field.sqlValue.Length > 0 && Strings.MidZ(field.sqlValue, 0, 4).CompareTo("1900") <= 0)
                                    {
                                        field.sqlValue = null;
                                        field.value = null;
                                    }
                                }
                                else if (field.codePath.StartsWith("/Code"))
                                {
                                    // /Code and /Status take the submission code and form status
                                    // from the display settings only when those are non-empty;
                                    // otherwise the field keeps its own value.
                                    if (dataList.displayList.settings.formSubmissionCode.Length > 0)
                                    {
                                        field.sqlValue = dataList.displayList.settings.formSubmissionCode;
                                        field.value = dataList.displayList.settings.formSubmissionCode;
                                    }
                                }
                                else if (field.codePath.StartsWith("/Status"))
                                {
                                    //Set status
                                    if (dataList.displayList.settings.formStatus.Length > 0)
                                    {
                                        field.sqlValue = dataList.displayList.settings.formStatus;
                                        field.value = dataList.displayList.settings.formStatus;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch { }

            try
            {
                string value = "";
                DisplayList displayList = dataList.displayList;
                // sqlValue mode: each field's SQL literal is turned back into plain text for this
                // one row.
                if (useRecordData == false)
                {
                    _scheduler.dataCount++;
                    // col is this row's zero-based index in dataList.records, used only to fetch
                    // raw values for lookup fields; colOffset is the field's position in
                    // displayList.items and in each record's fields.
                    int col = _scheduler.dataCount - 1;
                    int colOffset = -1;

                    // Row headers and commas between JSON objects are added only when the limit
                    // allows more than one row, so a single-row buffer holds one bare object. With
                    // limit 3, the second row adds '*** ROW: 2 ***' to the text and starts its
                    // JSON with a comma.
                    if (displayList.settings.schedulerRowLimit > 1)
                    {
                        _scheduler.dataText.AppendLine("*** ROW: " + _scheduler.dataCount.ToString() + " ***");
                        if (_scheduler.dataCount > 1)
                            _scheduler.dataJSON.Append(",");
                    }
                    _scheduler.dataJSON.Append("{ ");

                    foreach (DisplayItem item in displayList.items)
                    {
                        colOffset++;
                        // A null sqlValue and a literal 'NuLL' both end up as '<null>', which
                        // later prints as-is and becomes JSON null.
                        value = item.sqlValue ?? "NuLL";


                        if (value.Equals("NuLL"))
                        {
                            value = "<null>";
                        }
                        else if (value.Equals("N''"))
                        {
                            value = "";
                        }
                        else if (value.StartsWith("N'") && value.EndsWith("'"))
                        {
                            // Drops the N' prefix and the closing quote, then undoes doubled
                            // quotes, so N'it''s' becomes it's.
                            value = Strings.ReplaceLast(Strings.ReplaceFirst(value, "N'", ""), "'", "");
                            if (value.Contains("''"))
                                value = value.Replace("''", "'");
                        }
                        else if (value.StartsWith("'") && value.EndsWith("'"))
                        {
                            // A plain quoted literal is unwrapped the same way: 'a''b' becomes
                            // a'b.
                            value = Strings.ReplaceLast(Strings.ReplaceFirst(value, "'", ""), "'", "");
                            if (value.Contains("''"))
                                value = value.Replace("''", "'");
                        }

                        // Dates: an empty value becomes '<null>'. The literal 'DATE' is replaced
                        // with the current time, UTC for DateTimeUtc fields and local time
                        // otherwise; any other value is normalised through SqlDateTimeUtc.
                        if (item.dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Date) // base type date
                        {
                            if (value.Length == 0 || value.Equals("<null>"))
                            {
                                value = "<null>";
                            }
                            else if (value.Equals("DATE"))
                            {
                                if (item.dataType == galrarix.Schema.Field.CalDataType.DateTimeUtc)
                                {
                                    value = Data.SqlDateTimeUtc(DateTime.UtcNow);
                                }
                                else if (item.dataType == galrarix.Schema.Field.CalDataType.Date)
                                {
                                    value = Data.SqlDateTimeUtc(DateTime.Now);
                                }
                                else
                                {
                                    value = Data.SqlDateTimeUtc(DateTime.Now);

                                }
                            }
                            else
                            {
                                // Compact forms get dashes first: an 8-character 'yyyyMMdd'
                                // becomes 'yyyy-MM-dd', and a 17-character 'yyyyMMdd HH:mm:ss'
                                // keeps ' HH:mm:ss' after the dashed date.
                                if (value.Length == 8)
                                    value = value.Substring(0, 4) + "-" + value.Substring(4, 2) + "-" + value.Substring(6, 2);
                                else if (value.Length == 17)
                                    value = value.Substring(0, 4) + "-" + value.Substring(4, 2) + "-" + value.Substring(6, 2) + value.Substring(8, 9);
                                value = Data.SqlDateTimeUtc(value);
                            }

                            // The text line removes every 'T' and 'Z' and a midnight '
                            // 00:00:00.000', so a date with no time prints as the date alone.
                            _scheduler.dataText.AppendLine(item.description + ": " + value.Replace("T", " ").Replace(" 00:00:00.000", "").Replace("Z", ""));
                        }
                        else if (item.lookupValueList.items.Count > 0)
                        {
                            // On an active FormWorkflow form, /Status is printed as its raw value
                            // with no lookup.
                            if (displayList.settings.formActive && displayList.tableCode.Equals("FormWorkflow") && item.codePath.Equals("/Status"))
                            {
                                _scheduler.dataText.AppendLine(item.description + ": " + value);
                            }
                            else
                            {
                                string workValue = null;
                                string recValue = value;
                                // Lookup matching uses this row's raw record value formatted as
                                // text. If that record or field is missing, the unwrapped sqlValue
                                // is used instead. The code match ignores case and the first hit
                                // wins; its description is printed, or the value itself when
                                // nothing matches.
                                try
                                {
                                    recValue = Strings.FormatObject(dataList.records[col].fields[colOffset].value);
                                }
                                catch { }

                                foreach (LookupValueItem lookupValueItem in item.lookupValueList.items)
                                {
                                    if (lookupValueItem.code.Equals(recValue, StringComparison.OrdinalIgnoreCase))
                                    {
                                        workValue = lookupValueItem.description;
                                        break;
                                    }
                                }
                                if (workValue != null)
                                {
                                    // A description or value holding a line break or tab starts on
                                    // its own line under 'Name:' so its layout is kept; others
                                    // follow ': ' on the same line.
                                    if (workValue.Contains("\n") || workValue.Contains("\r") || workValue.Contains("\t"))
                                    {
                                        _scheduler.dataText.AppendLine(item.description + ":" + System.Environment.NewLine + workValue);
                                    }
                                    else
                                    {
                                        _scheduler.dataText.AppendLine(item.description + ": " + workValue);
                                    }
                                }
                                else
                                {
                                    if (value.Contains("\n") || value.Contains("\r") || value.Contains("\t"))
                                    {
                                        _scheduler.dataText.AppendLine(item.description + ":" + System.Environment.NewLine + value);
                                    }
                                    else
                                    {
                                        _scheduler.dataText.AppendLine(item.description + ": " + value);
                                    }
                                }
                            }
                        }
                        else if (item.dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.String) // base type text
                        {
                            // Only the text copy of a long string is shortened: past 200
                            // characters it prints the first 200 plus '..', while the JSON still
                            // gets the full value.
                            if (value.Length > 200)
                            {
                                _scheduler.dataText.AppendLine(item.description + ": " + Strings.MidZ(value, 0, 200) + "..");
                            }
                            else
                            {
                                _scheduler.dataText.AppendLine(item.description + ": " + value);
                            }
                        }
                        else
                        {
                            if (value.Contains("\n") || value.Contains("\r") || value.Contains("\t"))
                            {
                                _scheduler.dataText.AppendLine(item.description + ":" + System.Environment.NewLine + value);
                            }
                            else
                            {
                                _scheduler.dataText.AppendLine(item.description + ": " + value);
                            }
                        }

                        // Fields after the first are separated by ', '. The key is the field's
                        // codePath after ReplaceLast on '/', with any remaining '/' turned into
                        // '_'.
                        if (colOffset > 0)
                            _scheduler.dataJSON.Append(", ");

                        _scheduler.dataJSON.Append("\"" + Strings.ReplaceLast(item.codePath, "/", "").Replace("/", "_") + "\":");

                        // JSON typing: '<null>' becomes null, and Boolean fields become true or
                        // false through IsYes. Number fields and Integer or Decimal SQL types go
                        // in unquoted, with an empty value written as 0. Dates are quoted, and the
                        // rest is JSON-encoded and quoted.
                        if (value.Equals("<null>"))
                        {
                            _scheduler.dataJSON.Append("null");
                        }
                        else if (item.dataType == galrarix.Schema.Field.CalDataType.Boolean)
                        {
                            if (Data.IsYes(value))
                                _scheduler.dataJSON.Append("true");
                            else
                                _scheduler.dataJSON.Append("false");
                        }
                        else if (item.dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Number)
                        {
                            if (value.Length == 0)
                            {
                                _scheduler.dataJSON.Append("0");
                            }
                            else
                            {
                                // The unwrapped SQL text is written unquoted as the number.
                                _scheduler.dataJSON.Append(value);
                            }
                        }
                        else if (item.dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Date)
                        {
                            if (value.Length == 0)
                            {
                                _scheduler.dataJSON.Append("null");
                            }
                            else
                            {
                                _scheduler.dataJSON.Append("\"" + value + "\"");
                            }
                        }
                        else if (item.sqlDataType == galrarix.Schema.Field.SqlDataType.Integer ||
                            item.sqlDataType == galrarix.Schema.Field.SqlDataType.Decimal ||
                            item.sqlDataType == galrarix.Schema.Field.SqlDataType.Decimal)
                        {
                            if (value.Length == 0)
                            {
                                _scheduler.dataJSON.Append("0");
                            }
                            else
                            {
                                _scheduler.dataJSON.Append(value);
                            }
                        }
                        else
                        {
                            _scheduler.dataJSON.Append("\"" + Strings.JSONEncode(value) + "\"");
                        }
                    }

                    // Each object ends with ' }' and a line break, so the buffer is a run of
                    // objects, comma-joined when several rows are kept.
                    _scheduler.dataJSON.AppendLine(" }");
                }
                else
                {
                    // Record mode: with no records nothing is written and dataCount is unchanged.
                    if (dataList.records.Count <= 0)
                        return;

                    // Rows are taken from the start of records, at most schedulerRowLimit of them
                    // and no more than exist. Limit 5 with 3 records writes rows 1 to 3 and adds 3
                    // to dataCount. With a limit of 0 or less, reachable only on an active form,
                    // nothing is written.
                    for (int row = 0; row < displayList.settings.schedulerRowLimit; row++)
                    {
                        if (row >= dataList.records.Count)
                            break;

                        _scheduler.dataCount++;
                        int colOffset = -1;

                        if (displayList.settings.schedulerRowLimit > 1)
                        {
                            _scheduler.dataText.AppendLine("*** ROW: " + _scheduler.dataCount.ToString() + " ***");
                            if (_scheduler.dataCount > 1)
                                _scheduler.dataJSON.Append(",");
                        }
                        _scheduler.dataJSON.Append("{ ");

                        foreach (DisplayItem item in displayList.items)
                        {
                            colOffset++;
                            try
                            {
                                // Values are read from the record by field position, and a missing
                                // record field prints as '??'.
                                value = Strings.FormatObject(dataList.records[row].fields[colOffset].value);
                            }
                            catch
                            {
                                value = "??";
                            }

                            if (item.dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Date) // base type date
                            {
                                if (value.Length == 0 || value.Equals("<null>"))
                                {
                                    value = "<null>";
                                }
                                else if (value.Equals("DATE"))
                                {
                                    if (item.dataType == galrarix.Schema.Field.CalDataType.DateTimeUtc)
                                    {
                                        value = Data.SqlDateTimeUtc(DateTime.UtcNow);
                                    }
                                    else if (item.dataType == galrarix.Schema.Field.CalDataType.Date)
                                    {
                                        value = Data.SqlDateTimeUtc(DateTime.Now);
                                    }
                                    else
                                    {
                                        value = Data.SqlDateTimeUtc(DateTime.Now);

                                    }
                                }
                                else
                                {
                                    // Dates are converted from the record's original object rather
                                    // than from its formatted text.
                                    value = Data.SqlDateTimeUtc(dataList.records[row].fields[colOffset].value);
                                }

                                _scheduler.dataText.AppendLine(item.description + ": " + value.Replace("T", " ").Replace(" 00:00:00.000", "").Replace("Z", ""));
                            }
                            else if (item.lookupValueList.items.Count > 0)
                            {
                                string workValue = null;
                                // A lookup matches on either code or description, ignoring case.
                                // On a hit the text shows the description and value becomes the
                                // code, so the JSON carries the code.
                                foreach (LookupValueItem lookupValueItem in item.lookupValueList.items)
                                {
                                    if (lookupValueItem.code.Equals(value, StringComparison.OrdinalIgnoreCase) ||
                                        lookupValueItem.description.Equals(value, StringComparison.OrdinalIgnoreCase))
                                    {
                                        workValue = lookupValueItem.description;
                                        value = lookupValueItem.code;
                                        break;
                                    }
                                }
                                if (workValue != null)
                                {
                                    if (workValue.Contains("\n") || workValue.Contains("\r") || workValue.Contains("\t"))
                                    {
                                        _scheduler.dataText.AppendLine(item.description + ":" + System.Environment.NewLine + workValue);
                                    }
                                    else
                                    {
                                        _scheduler.dataText.AppendLine(item.description + ": " + workValue);
                                    }
                                }
                                else
                                {
                                    if (value.Contains("\n") || value.Contains("\r") || value.Contains("\t"))
                                    {
                                        _scheduler.dataText.AppendLine(item.description + ":" + System.Environment.NewLine + value);
                                    }
                                    else
                                    {
                                        _scheduler.dataText.AppendLine(item.description + ": " + value);
                                    }
                                }
                            }
                            else
                            {
                                // Fields with no date type and no lookup, strings included, are
                                // printed in full here, with no 200-character cut.
                                if (value.Contains("\n") || value.Contains("\r") || value.Contains("\t"))
                                {
                                    _scheduler.dataText.AppendLine(item.description + ":" + System.Environment.NewLine + value);
                                }
                                else
                                {
                                    _scheduler.dataText.AppendLine(item.description + ": " + value);
                                }
                            }

                            if (colOffset > 0)
                                _scheduler.dataJSON.Append(", ");

                            _scheduler.dataJSON.Append("\"" + Strings.ReplaceLast(item.codePath, "/", "").Replace("/", "_") + "\":");

                            if (value.Equals("<null>"))
                            {
                                _scheduler.dataJSON.Append("null");
                            }
                            else if (item.dataType == galrarix.Schema.Field.CalDataType.Boolean)
                            {
                                if (Data.IsYes(value))
                                    _scheduler.dataJSON.Append("true");
                                else
                                    _scheduler.dataJSON.Append("false");
                            }
                            else if (item.dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Number)
                            {
                                if (value.Length == 0)
                                {
                                    _scheduler.dataJSON.Append("0");
                                }
                                else
                                {
                                    // Numbers are reparsed with ValDecimal and any ',' is turned
                                    // into '.', so a culture that writes 1,5 still yields the JSON
                                    // number 1.5.
                                    _scheduler.dataJSON.Append(Data.ValDecimal(value).ToString().Replace(",", "."));
                                }
                            }
                            else if (item.dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Date)
                            {
                                if (value.Length == 0)
                                {
                                    _scheduler.dataJSON.Append("null");
                                }
                                else
                                {
                                    _scheduler.dataJSON.Append("\"" + value + "\"");
                                }
                            }
                            else
                            {
                                // Remaining types are JSON-encoded and quoted; unlike sqlValue
                                // mode, Integer or Decimal SQL types without a Number base type
                                // end up here as strings.
                                _scheduler.dataJSON.Append("\"" + Strings.JSONEncode(value) + "\"");
                            }
                        }

                        _scheduler.dataJSON.AppendLine(" }");
                    }
                }
            }
            catch { }
        }
    }
}
