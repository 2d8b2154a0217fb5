/*
 * Runs one query request from start to finish. If a gateway must intercept an active union, the
 * union parts go to the gateway and their rows are stitched into one result. Otherwise the query
 * item is validated, a connection is chosen and possibly overridden, and a Sql.Builder produces
 * the statement. Comment markers in the SQL text are then processed, and columns and rows are read
 * through the ReadColumns and ReadRows helpers. Several cases return early: lookup mode,
 * suppressed aggregations, table pre-process overrides, system tables and cell writeback. State
 * passes through the query item's MainDetails (connection, statement, reader, results) and through
 * instance flags that are reset before validation. Failures become a status on the query item and
 * a false return.
 */
using System;
using System.Collections;
using galrarix.Server;
using System.Diagnostics;
using System.Data;
using galrarix.Library;
using galrarix.Query.Data;
using galrarix.Query.Command;
using galrarix.Query.Command.Objects;
using galrarix.Query.Sql;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Collections.Generic;
using galrarix.Query.Library;
using System.Globalization;
using Microsoft.Win32;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using static galrarix.Library.Strings;
using galrarix.Eval;

namespace galrarix.Query
{
    /// <summary>
    /// handles the query processing across the various platforms
    /// </summary>
    public partial class Process
    {
        /// <summary>
        /// Queries the database using the passed query object and datatype (query/pivot)
        /// </summary>
        public bool Execute(Guid userSessionID, Command.Item queryItem, bool preLoadResults, out Results dataResults)
        {
            // Stays null until Validate fills queryItem.details, which is why the catch block
            // tests it before reading the product or statement.
            MainDetails details = null;
            // Every early return hands back at least this empty Results, so the out parameter is
            // never left unusable; later steps replace it.
            dataResults = new Results();
            // Created only when the query is in debug mode. Each later use sits behind the same
            // debug test, and the watch is stopped and restarted around every lap reading.
            Stopwatch sw = null;
            // Declared outside the try so the catch block can append the SQL text that was being
            // run to the error message.
            string cmd = "";
            _reportRows = null; // intial setting to ensure not shared with Publishers etc.
            // ExecuteSystemTables fills this. A non-zero value forces rows to be preloaded and
            // triggers the publisher security check near the end, where 2 selects the
            // super-security variant.
            int publisherCategory = 0;

            try
            {
                // An index of 0 or more means sub-results cached by an earlier run are still held.
                // Resetting it to -1 and clearing the list stops them being reused by this
                // execution.
                if (_subDataResultsCacheIndex >= 0)
                {
                    _subDataResultsCacheIndex = -1;
                    _subDataResultsCacheList.Clear();
                }

                // Gateway interception needs all of the following: a gateway, a non-empty gateway
                // code list, the mode flag, an active union, and ServiceInterceptRequired
                // reporting sub-items that must run through the gateway. That call also yields the
                // sub-items to run.
                if (_core._gateway != null && _core._gatewayCodeList.Length > 0 && _sellarenlisedQueryUpdateMode && queryItem.union != null && queryItem.union.Active() && queryItem.ServiceInterceptRequired(_core._gatewayCodeList,out Command.List gatewayInterceptQueryItems))
                {
                    // A single eval library instance serves every sub-item in the loop.
                    galrarix.Eval.Library evalLibrary = new galrarix.Eval.Library();
                    bool gatewaySuccess = true;
                    for (int gi = 0; gi < gatewayInterceptQueryItems.items.Count; gi++)
                    {
                        object subQueryItem = gatewayInterceptQueryItems.items[gi];
                        object subQueryResults = new Results();
                        // Both the item and its results are passed by ref as objects, so the
                        // gateway may replace either one; they are cast back after the call.
                        bool gatewayResult = evalLibrary.GatewayQueryExecute(_core._gateway, userSessionID, ref subQueryItem, true, ref subQueryResults);

                        // With only one sub-item, its results and item are returned directly. The
                        // returned item receives MainDetails holding those results and an empty
                        // Statement.
                        if (gatewayInterceptQueryItems.items.Count == 1)
                        {
                            dataResults = subQueryResults as Results;
                            queryItem = subQueryItem as Command.Item;
                            queryItem.details = new MainDetails() { dataResults = dataResults, sqlStatement = new Statement() };
                            return gatewayResult;
                        }

                        // The first sub-result becomes the base result set. Its column count sets
                        // the width that rows from later sub-results are trimmed or padded to.
                        if (gi == 0)
                        {
                            dataResults = subQueryResults as Results;
                            queryItem.details = new MainDetails() { dataResults = dataResults, sqlStatement = new Statement() };
                        }
                        if (gatewayResult)
                        {
                            // Rows from later successful sub-results are appended to the first
                            // result. For example, with 5 base columns, a 7-cell row loses its 7th
                            // and 6th cells and a 3-cell row gains two null cells before it is
                            // added.
                            if (gi > 0)
                            {
                                foreach(var rowItem in (subQueryResults as Results).row.items)
                                {
                                    if(rowItem.cell.Count == dataResults.column.items.Count)
                                    {
                                        dataResults.row.Add(rowItem);
                                    } else if (rowItem.cell.Count > dataResults.column.items.Count)
                                    {
                                        // Removes cells from the end. With 7 cells and 5 columns,
                                        // indexes 6 and then 5 are removed, and the loop stops
                                        // once the count equals the column count.
                                        for(int remCellIdx = rowItem.cell.Count; remCellIdx > dataResults.column.items.Count; remCellIdx--)
                                        {
                                            rowItem.cell.RemoveAt(remCellIdx-1);
                                        }
                                        dataResults.row.Add(rowItem);
                                    } else
                                    {
                                        // Pads short rows with null cells until they match the
                                        // base column count.
                                        for (int addCellCnt = rowItem.cell.Count; addCellCnt < dataResults.column.items.Count; addCellCnt++)
                                        {
                                            rowItem.cell.Add(new CellItem(null));
                                        }
                                        dataResults.row.Add(rowItem);
                                    }

                                }
                            }
                        } else
                        {
                            // A failed sub-item marks the whole call as failed, but the loop goes
                            // on so the other sub-items are still run and merged.
                            gatewaySuccess = false;
                            Command.Item gatewayError = subQueryItem as Command.Item;
                            // The query item may carry no status yet, so one is created before
                            // gateway messages are copied into it.
                            if (queryItem.status == null)
                                queryItem.status = new Status.Item();
                            if (gatewayError != null)
                            {
                                // The first gateway error message is taken as is; each later one
                                // is appended on a new line, so every failing sub-item's message
                                // is kept.
                                if (queryItem.status.message.Length == 0)
                                    queryItem.status.message = gatewayError.status.message;
                                else
                                    queryItem.status.message += "\r\n" + gatewayError.status.message;
                            }

                        }
                    }
                    // True only if every gateway sub-item succeeded. The normal SQL path below is
                    // never reached when interception applies.
                    return gatewaySuccess;

                }

                // In debug mode a Debug object is attached and timing starts. The milliseconds
                // recorded later for processing, execution and data fetch are cumulative from this
                // point.
                if (queryItem.debug)
                {
                    dataResults.debug = new Data.Debug();
                    sw = new Stopwatch();
                    sw.Start();
                }

                // Validation runs at every level, sets dynamic outputs and fills internal details.
                // Those details are read back below as MainDetails.
                ValidateOptions validOptions = new ValidateOptions();
                validOptions.setDynamicOutputs = true;
                validOptions.details = ValidDetails.SetInternalDetails;
                validOptions.level = ValidLevel.All;

                // Per-call flags start cleared. Hints below, and other steps in this class, set
                // them again; the sort and preload flags later force preloading.
                writebackMode = false;
                _includeRowCatInOutput = false;
                _hasExpressionSort = false;
                _requiresDataPreload = false;
                _hasSortGroupingPresent = false;

                // Hints are a plain string searched for literal tags. Each tag only switches on
                // its matching flag or behaviour.
                if (queryItem.OptionsActive() && queryItem.options.hints.Length > 0)
                {
                    if (queryItem.options.hints.Contains("<WritebackContext/>")) writebackMode = true;
                    if (queryItem.options.hints.Contains("<IncludeRowCatInOutput/>")) _includeRowCatInOutput = true;

                    // In lookup mode with the like-lookup hint, the last non-empty IsLike filter
                    // is widened. A matching IsLike filter is added, ORed and case-insensitive,
                    // for every other string output that allows the operator.
                    if (lookupMode && queryItem.options.hints.Contains("<LikeLookupMode/>"))
                    {
                        string lookupValue = "";
                        string lookupCodePath = "";
                        bool innerBracketRequired = false;
                        bool lsClosed = false;
                        // Scans filters from the end. Every IsLike filter passed over gets
                        // ignorCase set, and the first one whose value is non-empty is kept and
                        // ends the scan.
                        for (int i = queryItem.filter.items.Count - 1; i >= 0; i--)
                        {
                            if (queryItem.filter.items[i].op == FilterOperator.IsLike)
                            {
                                lookupValue = Strings.FormatObject(queryItem.filter.items[i].items[0].value);
                                queryItem.filter.items[i].attributes.ignorCase = true;
                                lookupCodePath = queryItem.filter.items[i].codePath;
                                // True only when the chosen like filter is the final filter. It
                                // then opens an extra bracket, which is closed after the new
                                // filters so the original like filter and the OR group stay
                                // together.
                                innerBracketRequired = (i == queryItem.filter.items.Count - 1);
                                if (lookupValue.Length > 0)
                                {
                                    if (innerBracketRequired)
                                        queryItem.filter.items[i].attributes.bracketOpen++;
                                    break;
                                }
                            }
                        }


                        // An empty lookup value means no like filter with a value was found, and
                        // no filters or brackets are added.
                        if (lookupValue.Length > 0)
                        {

                            Command.FilterItem nsfilterItem = new Command.FilterItem();
                            Command.FilterItem nsfilterLastAdded = null;

                            foreach (OutputItem outputItem in queryItem.output.items)
                            {
                                // Skips the lookup field itself, any output whose base data type
                                // is not String, and the System/Publisher /Stats output.
                                if (!outputItem.codePath.Equals(lookupCodePath))
                                {
                                    if (galrarix.Query.Library.Output.GetDataTypeBase(outputItem) != galrarix.Schema.Field.CalDataTypeBase.String && galrarix.Query.Library.Output.GetDataTypeBase(outputItem) != galrarix.Schema.Field.CalDataTypeBase.String)
                                    {
                                        continue;
                                    }

                                    if (queryItem.productCode.Equals("System") && queryItem.tableCode.Equals("Publisher") && outputItem.codePath.Equals("/Stats")) continue;


                                    // The new filter copies the output's details so
                                    // GetOperatorsAllowed can judge it against the real field.
                                    // Filters the check rejects are never added.
                                    nsfilterItem = new Command.FilterItem(outputItem.codePath, FilterOperator.IsLike, lookupValue);
                                    nsfilterItem.details = outputItem.details;
                                    if (galrarix.Query.Library.Filter.GetOperatorsAllowed(nsfilterItem))
                                    {
                                        nsfilterItem.attributes.logic = Logic.Or;
                                        nsfilterItem.attributes.ignorCase = true;
                                        // Marks that the opening bracket of the OR group has been
                                        // placed on the first added filter, so each later filter
                                        // is added without another bracket.
                                        if (!lsClosed)
                                        {
                                            lsClosed = true;
                                            nsfilterItem.attributes.bracketOpen++;
                                        }
                                        queryItem.filter.Add(nsfilterItem);
                                        nsfilterLastAdded = nsfilterItem;
                                    }
                                }

                            }
                            // Closes the OR group on the last added filter. If nothing was added,
                            // no group brackets exist and none are closed.
                            if (nsfilterLastAdded != null)
                                nsfilterLastAdded.attributes.bracketClose++;


                            // Closes the bracket opened on the like filter, placing it on whatever
                            // filter is now last. Example: filters [A, Like(x)] with string
                            // outputs Name and City give A, ( Like(x) OR ( Name like x OR City
                            // like x ) ).
                            if (innerBracketRequired)
                            {
                                queryItem.filter.items[queryItem.filter.items.Count - 1].attributes.bracketClose++;
                            }
                        }
                    
                    }

                }


                // The flag is true only while Validate runs from here. A failed validation is
                // recorded in stats with 1 as the last argument, as every failure path in this
                // method does, while the success path below passes 0.
                _executeValidation = true;
                if (!this.Validate(userSessionID, queryItem, validOptions))
                {
                    _executeValidation = false;
                    _core.stats.QueryStatsSet(true, 0, 0, 1);
                    return false;
                }
                _executeValidation = false;


                // A cascade runs only when it has outputs and its tableCode is "_QueryCascade".
                // The outer query's outputs are stamped, a clone is kept as the base, and the live
                // item is rewritten into the cascade query and validated again.
                if (queryItem.cascade != null && queryItem.cascade.output != null && queryItem.cascade.output.items.Count > 0 && queryItem.cascade.tableCode.Equals("_QueryCascade"))
                {
                    try
                    {
                        foreach (OutputItem itemOut in queryItem.output.items)
                        {
                            // Caption and data type are written onto each outer output before
                            // cloning, so the base copy used for named filter resolution and
                            // options carries them.
                            itemOut.attributes.caption = Library.Output.GetImageKey(itemOut);
                            itemOut.dataType = Library.Output.GetDataType(itemOut);
                        }

                        // The clone keeps the outer query intact. cascadeQueryItem is the same
                        // object as queryItem, so every assignment below changes the caller's
                        // query item.
                        Command.Item baseQueryItem = queryItem.Clone();
                        Command.Item cascadeQueryItem = queryItem;

                        cascadeQueryItem.productCode = queryItem.cascade.productCode;
                        cascadeQueryItem.tableCode = queryItem.cascade.tableCode;
                        cascadeQueryItem.filter = queryItem.cascade.filter;

                        foreach (galrarix.Query.Command.FilterItem itemFilter in cascadeQueryItem.filter.items)
                        {
                            foreach (galrarix.Query.Command.FilterValue itemFilterVal in itemFilter.items)
                            {
                                // Filter values containing "{@" are passed to NamedFilterResolver,
                                // which resolves them against the untouched base query.
                                if (itemFilterVal.value != null && itemFilterVal.value.Contains("{@"))
                                {
                                    Library.Filter.NamedFilterResolver(baseQueryItem, itemFilter, ref itemFilterVal.value, true, false, false);
                                }
                            }
                        }

                        cascadeQueryItem.output = queryItem.cascade.output;
                        cascadeQueryItem.union = queryItem.cascade.union;
                        cascadeQueryItem.mode = queryItem.cascade.mode;
                        // Clearing the cascade stops the rewritten item from being treated as a
                        // cascade again on a later run.
                        cascadeQueryItem.cascade = null;

                        // Options for the cascade query are taken from the base query through
                        // OptionsQueryCascadeSet.
                        cascadeQueryItem.OptionsQueryCascadeSet(baseQueryItem);

                        _executeValidation = true;
                        // The rewritten item is validated on its own. On failure its status is
                        // copied to queryItem before returning, although both names already refer
                        // to one object.
                        if (!this.Validate(userSessionID, cascadeQueryItem, validOptions))
                        {
                            queryItem.status = cascadeQueryItem.status;
                            _executeValidation = false;
                            _core.stats.QueryStatsSet(true, 0, 0, 1);
                            return false;
                        }

                        _executeValidation = false;
                        queryItem = cascadeQueryItem;
                    }
                    catch { }
                }

                // Validate has filled details by this point. A heartbeat is sent for the user
                // session unless the core runs in local cache mode.
                details = queryItem.details as MainDetails;
                if (!_core.localCacheMode)
                    details.userSession.HeartBeat(_core);

                // Lookup mode is handed entirely to _LookupExecute; none of the SQL building below
                // runs for it.
                if (queryItem.mode == QueryMode.Lookup)
                {
                    return this._LookupExecute(queryItem, details.userSession.ID, ref dataResults);
                }

                // A limited licence applies unless the call is a user sync or the app is the Cache
                // app. It affects non-system products and limited system tables, which get the
                // Unlicenced constraint.
                if (details.product.licence != null && details.product.licence.isLimited && !_userSync && App.ID != App.AppID.Cache)
                {
                    if (!details.product.IsSystem() || details.product.IsSystemTableLimited(queryItem.tableCode))
                    {
                        if (queryItem.status == null)
                            queryItem.status = new galrarix.Query.Status.Item();
                        queryItem.status.constraint = Status.Constraint.Unlicenced;
                        // Only Detail and Summary modes are capped at 99 rows. For example, top 0
                        // (no limit) or top 500 becomes 99, top 20 stays 20, and topPercent is
                        // switched off so 99 counts rows.
                        switch (queryItem.mode)
                        {
                            case QueryMode.Detail:
                            case QueryMode.Summary:
                                queryItem.filter.topPercent = false;
                                if (queryItem.filter.top == 0 || queryItem.filter.top >= 99)
                                    queryItem.filter.top = 99;
                                break;
                        }
                    }
                }
                // Denied table access is only recorded as a constraint on the status; execution
                // still continues.
                if (details.tableAccessDenied)
                {
                    if (queryItem.status == null)
                        queryItem.status = new galrarix.Query.Status.Item();
                    queryItem.status.constraint = Status.Constraint.AccessDenied;
                }

                // When the session carries a connection override, state values coded
                // "&connectProp_..." become connection properties with the prefix stripped. For
                // example, "&connectProp_Database" with value "Sales" becomes the pair
                // ("Database", "Sales").
                if (details.userSessionProductItem != null && details.userSessionProductItem.stateValues.connectionOverridePresent)
                {
                    List<KeyValuePair<string, string>> parms = new List<KeyValuePair<string, string>>();
                    foreach (galrarix.Schema.State.Item sv in details.userSessionProductItem.stateValues.items)
                    {
                        if (sv.code.StartsWith("&connectProp_"))
                        {
                            // Only the first column of the state item is read as the property
                            // value. Values containing "{" go through the resolver, if there is
                            // one, before use.
                            string value = sv.itemColumn[0].value.ToString();
                            if (value.Contains("{") && _resolver != null)
                            {
                                _resolver.Parse(ref value);
                            }
                            // A value of "!" drops the property. If every property is dropped, the
                            // default primary connection is used below.
                            if (!value.Equals("!"))
                            {
                                parms.Add(new KeyValuePair<string, string>(sv.code.Replace("&connectProp_", ""), value));
                            }
                        }
                    }
                    if (parms.Count > 0)
                    {
                        details.connDetails = details.product.connection.GetPrimaryConnection(details.product.connectionTemplate, parms);
                    }
                    else
                    {
                        details.connDetails = details.product.connection.GetPrimaryConnection(details.product.connectionTemplate);
                    }
                }
                else
                {
                    details.connDetails = details.product.connection.GetPrimaryConnection(details.product.connectionTemplate);
                }


                // The builder receives this Process's evaluator objects, lookup parameters and
                // mode flags so the SQL it generates reflects the same state. The seed query item
                // is copied only when the resolver holds one.
                galrarix.Query.Sql.Builder builder = new galrarix.Query.Sql.Builder(_core, queryItem);
                builder._evaluator = this._evaluator;
                builder._evalResult = this._evalResult;
                builder._evalSharedObjects = this._evalSharedObjects;
                builder._resolver._lookupParmList = _lookupParmList;
                builder._resolver._lookupCodePath = _lookupCodePath;
                builder._resolver._lookupMode = lookupMode;
                builder._resolver._writebackMode = writebackMode;
                if (_resolver != null && _resolver._seedQueryItem != null)
                {
                    builder._resolver._seedQueryItem = _resolver._seedQueryItem;
                }
                builder._writebackMode = writebackMode;
                builder._localCacheDatasetMode = _localCacheDatasetMode;
                builder.testMode = testMode;
                builder._userSync = _userSync;

                // Build writes the finished statement into details.sqlStatement, replacing any
                // earlier one. A build failure counts as a failed query.
                if (!builder.Build(out details.sqlStatement))
                {
                    _core.stats.QueryStatsSet(true, 0, 0, 1);
                    return false;
                }

                // Either flag being set since the reset above means rows must be read fully into
                // memory, overriding the caller's choice.
                if (_hasExpressionSort || _requiresDataPreload)
                    preLoadResults = true;


                // Queries with several super fields are consolidated by
                // ExecuteSuperFieldConsolidate before any SQL is run; failure ends the query.
                if (details.superFieldMuliplePresent)
                {
                    if (!ExecuteSuperFieldConsolidate(userSessionID, queryItem, preLoadResults, details))
                    {
                        _core.stats.QueryStatsSet(true, 0, 0, 1);
                        return false;
                    }
                }


                // On the pass-through platform, no SQL is sent. The command becomes the XML of a
                // PassThrough object holding the session ID, a user token created with 60, and a
                // cloned query item.
                if (details.connDetails.platform == galrarix.Connection.Platform.QueryPassThrough)
                {

                    Command.Item itemPassThrough = queryItem.Clone();
                    // The clone has the same filter layout as the original, so the same indexes
                    // address matching values. Any value with unresolved text gets that text back
                    // in place of its resolved value.
                    for (int i = 0; i < queryItem.filter.items.Count; i++)
                    {
                        for (int j = 0; j < queryItem.filter.items[i].items.Count; j++)
                        {
                            if (queryItem.filter.items[i].items[j].unresolvedValue != null && queryItem.filter.items[i].items[j].unresolvedValue.Length > 0)
                            {
                                itemPassThrough.filter.items[i].items[j].value = queryItem.filter.items[i].items[j].unresolvedValue;
                            }
                        }
                    }

                    PassThrough pt = new PassThrough(userSessionID, Server.User.List.UserTokenCreate(details.userSession, 60), itemPassThrough);
                    details.sqlStatement.command = galrarix.Library.Serialize.XmlStringWrite(pt);

                }


                // From here cmd is a working copy. Each marker step edits cmd and writes the
                // result back into details.sqlStatement.command.
                cmd = details.sqlStatement.command;

                bool moveSqlExecuted = false;
                if (cmd.Contains("/*"))
                {

                    string conSwValue;
                    // ConnectionSwitch pulls a value out of cmd. A value containing "<ALL>" keeps
                    // the current connection. Otherwise a fuzzily matched product's connection is
                    // used, values starting "MQ" fall back to product MQSYSDB, and anything else
                    // is an error.
                    if (cmd.Contains("/*ConnectionSwitch:"))
                    {
                        if (Library.Product.ConnectionSwitch(this._core, ref cmd, out conSwValue))
                        {
                            if (!conSwValue.Contains("<ALL>"))
                            {
                                Schema.Product.Item sysPoductInfo;
                                if (this._core.product.FindCodeFuzzy(conSwValue, out sysPoductInfo))
                                {
                                    details.connDetails = sysPoductInfo.connection.GetPrimaryConnection(sysPoductInfo.connectionTemplate);
                                }
                                else if (conSwValue.StartsWith("MQ"))
                                {
                                    if (this._core.product.FindCodeFuzzy("MQSYSDB", out sysPoductInfo))
                                    {
                                        details.connDetails = sysPoductInfo.connection.GetPrimaryConnection(sysPoductInfo.connectionTemplate);
                                    }
                                }
                                else
                                {
                                    queryItem.status = new galrarix.Query.Status.Item(Status.Category.Error, "", "Invalid Product Connection Switch value '" + conSwValue + "'", this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
                                    _core.stats.QueryStatsSet(true, 0, 0, 1);
                                    return false;
                                }

                            }

                        }
                    }


                    // After _SqlMoveSqlBlock rearranges the SQL, each block between the
                    // ExecuteBegin and ExecuteEnd markers is cut out of cmd and run before the
                    // main query.
                    if (cmd.Contains("/*MoveSQLBlock"))
                    {
                        _SqlMoveSqlBlock(details, ref cmd);

                        if (cmd.Contains("/*MoveSQLBlockExecuteBegin*/") && cmd.Contains("/*MoveSQLBlockExecuteBegin*/"))
                        {
                            string sqlBlocksAlreadyRunDelim = "";
                            string sqlBlockString;
                            string sqlBlockRun;
                            // At most 1000 blocks are processed; FindBlock returning false ends
                            // the loop sooner.
                            for (int i = 0; i < 1000; i++)
                            {
                                if (!FindBlock("/*MoveSQLBlockExecuteBegin*/", "/*MoveSQLBlockExecuteEnd*/", ref cmd, out sqlBlockRun, out sqlBlockString))
                                {
                                    break;
                                }
                                else
                                {
                                    // Replace removes every copy of the found block, markers
                                    // included, so repeated copies vanish from cmd in a single
                                    // pass.
                                    cmd = cmd.Replace(sqlBlockRun, "");
                                    details.sqlStatement.command = cmd;
                                    // Blocks are deduplicated by their lowercased,
                                    // whitespace-groomed text wrapped in brackets, for example
                                    // "[create table #t (a int)]". A block whose key is already in
                                    // the string is not run again.
                                    string sqlBlockStringDelim = "[" + Strings.GroomWhiteSpace(sqlBlockString).ToLower() + "]";
                                    if (!sqlBlocksAlreadyRunDelim.Contains(sqlBlockStringDelim))
                                    {
                                        sqlBlocksAlreadyRunDelim += sqlBlockStringDelim;
                                        // Each block is split on GO separators. Pieces that are
                                        // empty after grooming whitespace are skipped.
                                        ArrayList sqlBlockArray = Strings.SqlSplit(sqlBlockString, "GO");
                                        for (int j = 0; j < sqlBlockArray.Count; j++)
                                        {
                                            string sBlockItem = sqlBlockArray[j].ToString().Trim();
                                            if (Strings.GroomWhiteSpace(sBlockItem).Length > 0)
                                            {
                                                // The connection is created on the first batch
                                                // actually run. The main query then uses this same
                                                // connection, because the later CreateInstance is
                                                // skipped while moveSqlExecuted is true.
                                                if (!moveSqlExecuted)
                                                {
                                                    moveSqlExecuted = true;
                                                    details.sqlStatement.conn = details.connDetails.CreateInstance();
                                                }
                                                Access.ExecuteCommand(details.sqlStatement.conn, sBlockItem);
                                            }
                                        }
                                    }
                                }
                            }
                            details.sqlStatement.command = cmd;
                        }

                    }


                    // Command-block markers are rewritten by Misc.CommandBlock, and the result
                    // becomes the statement command.
                    if (cmd.Contains("/*JalraNex:CommandBlock"))
                    {
                        galrarix.Library.Misc.CommandBlock(ref cmd);
                        details.sqlStatement.command = cmd;
                    }

                }


                // Only on MsSQL, the command is wrapped so it runs at READ UNCOMMITTED and the
                // isolation level is set back to READ COMMITTED afterwards. Any exception here
                // leaves the command unwrapped.
                if (details.sqlWithNoLock)
                {
                    try
                    {
                        if (builder._platform == galrarix.Connection.Platform.MsSQL)
                        {
                            cmd = "SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED\r\n" + cmd + "\r\nSET TRANSACTION ISOLATION LEVEL READ COMMITTED\r\n";
                            details.sqlStatement.command = cmd;
                        }
                    }
                    catch { }
                }

                // With an active union, the parent union item decides totals.
                // "[_HideTotalExclude]" in its totalMode turns totals off; otherwise totals are on
                // and use the union's caption.
                if (queryItem.union != null && queryItem.union.Active())
                {
                    UnionItem primarUnion = queryItem.union.GetParentUnionItem();
                    if (primarUnion != null)
                    {
                        if (queryItem.options == null)
                            queryItem.options = new galrarix.Query.Command.Options();
                        if (primarUnion.totalMode.Contains("[_HideTotalExclude]"))
                        {
                            queryItem.options.calcTotals = false;
                        }else
                        {
                            queryItem.options.calcTotals = true;
                            queryItem.options.totalCaption = primarUnion.GetCaption();
                        }
                    }
                } else if (details.querySuppress)
                {
                    // A suppressed aggregation with at most two outputs returns one placeholder
                    // row without touching the database. The row holds "" for String columns and
                    // null for others; for example, Code (string) and Amount (number) give ["",
                    // null].
                    if(queryItem.mode == QueryMode.Aggregation || queryItem.mode == QueryMode.Aggregation) //don't use lookup which uses the old format
                    {
                        if(queryItem.output.items.Count <= 2) // only Code,Caption or just Code ....
                        {
                            try
                            {
                                dataResults = new Results();
                                dataResults.row = new RowList();
                                Data.RowItem rItem = new RowItem();

                                foreach (OutputItem oItem in queryItem.output.items)
                                {
                                    galrarix.Query.Data.ColumnItem cItem = new ColumnItem(Library.Output.GetCaption(queryItem, oItem), Library.Output.GetUniqueCode(oItem, queryItem.output, true));
                                    cItem.dataType = Library.Output.GetDataType(oItem);
                                    cItem.dataTypeBase = Library.Output.GetDataTypeBase(oItem);
                                    cItem.hidden = oItem.hidden;                                    
                                    dataResults.column.items.Add(cItem);

                                    if(cItem.dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.String)
                                    {
                                        rItem.Add("");
                                    } else
                                    {
                                        rItem.Add(null);
                                    }                                    
                                }
                                dataResults.row.Add(rItem);
                                return true;

                            }
                            catch
                            {
                                // If building the placeholder row fails, the results are reset and
                                // execution carries on down the normal path.
                                dataResults = new galrarix.Query.Data.Results();
                            }
                        }
                    }
                }

                // A connection already exists if move blocks were run; otherwise one is created
                // now for the main statement.
                if (!moveSqlExecuted)
                {
                    details.sqlStatement.conn = details.connDetails.CreateInstance();
                }

                // The table pre-process event can do three things: set an error status, place
                // override results in details.dataResults, or name a product to redirect the
                // connection to.
                if (details.table.processEvents.onTablePreProcess.Active())
                {
                    if (_resolver != null)
                    {
                        _resolver.processTestMode = testMode;
                    }
                    details.product.ProcessEventExecute(galrarix.Schema.Process.Module.ModCategory.Custom, details.table.processEvents.onTablePreProcess, queryItem, this._resolver);

                    if (details.dataResults == null)
                    { // if the rawQuery function is used the dataresults can hold override results rather thna using an event
                        // With no override results, any non-OK status left by the event stops the
                        // query.
                        if (queryItem.status.category != Status.Category.OK)
                        {
                            _core.stats.QueryStatsSet(true, 0, 0, 1);
                            return false; // error on filters events./resolvers are fatal

                        }
                    }
                    else if (details.dataResults.row != null)
                    {
                        // Override rows are used in place of running SQL. The reader is closed,
                        // and the rows are returned once the column count check passes.
                        if (details.sqlStatement != null)
                            galrarix.Access.DataReaderClose(details.sqlStatement.conn, details.sqlStatement.dr);
                        dataResults = details.dataResults;

                        // Only the first row is checked: its cell count must equal the number of
                        // outputs, or the query fails with the count in the message.
                        if (dataResults.row.items != null && dataResults.row.items.Count >= 1 && dataResults.row.items[0].cell != null && dataResults.row.items[0].cell.Count != queryItem.output.items.Count)
                        {
                            queryItem.status = new galrarix.Query.Status.Item(Status.Category.Error, "", "The table pre-process custom row set cell count does not match the query object output array count " + dataResults.row.items[0].cell.Count.ToString(), this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
                            _core.stats.QueryStatsSet(true, 0, 0, 1);
                            return false; // errror if counts don't match
                        }

                        // If the event supplied rows but no columns, columns are built from the
                        // query outputs with the same caption, code, type and hidden settings the
                        // placeholder path uses.
                        if (dataResults.column.items.Count == 0)
                        {
                            foreach (OutputItem outputItem in queryItem.output.items)
                            { //add the columns
                                galrarix.Query.Data.ColumnItem colItem = new ColumnItem(Library.Output.GetCaption(queryItem, outputItem), Library.Output.GetUniqueCode(outputItem, queryItem.output,true));
                                colItem.dataType = Library.Output.GetDataType(outputItem);
                                colItem.dataTypeBase = Library.Output.GetDataTypeBase(outputItem);
                                colItem.hidden = outputItem.hidden;
                                dataResults.column.items.Add(colItem);
                            }
                        }

                        return true;
                    }
                    // A redirect closes the current reader, opens a connection to the fuzzily
                    // matched product and rebuilds the statement. An unknown product code ends the
                    // query with an error.
                    if (details.productConnnectionRedirectTo != null && details.productConnnectionRedirectTo.Length > 0)
                    { // re-creates the connection to the required one.

                        galrarix.Access.DataReaderClose(details.sqlStatement.conn, details.sqlStatement.dr); // stop reading/locking the underlying table
                        galrarix.Schema.Product.Item newProduct = null;
                        galrarix.Connection.ItemInstance newConn = null;

                        if (_core.product.FindCodeFuzzy(details.productConnnectionRedirectTo, out newProduct))
                        {
                            newConn = newProduct.connection.GetPrimaryConnection(newProduct.connectionTemplate).CreateInstance();
                        }
                        else
                        {
                            queryItem.status = new galrarix.Query.Status.Item(Status.Category.Error, "", "Could not create connection to Product Code '" + details.productConnnectionRedirectTo + "' as this code is invalid or not installed", this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
                            _core.stats.QueryStatsSet(true, 0, 0, 1);
                            return false;
                        }

                        details.sqlStatement.conn = newConn;
                        // After a redirect, connDetails is taken from the server's connection
                        // details, not from the redirected product.
                        details.connDetails = _core.server.connDetails;

                        if (!builder.Build(out details.sqlStatement))
                        {
                            return false;
                        } // this is the lazy way - should resolve clause and re-build only

                        // Build replaced details.sqlStatement, so the connection is assigned
                        // again, this time as a new instance created from the redirect connection.
                        details.sqlStatement.conn = newConn.CreateInstance();
                    }

                }


                // Debug output keeps the resolved and unresolved SQL, the serialized query and the
                // time spent before execution.
                if (queryItem.debug)
                {
                    dataResults.debug.sqlCommand = details.sqlStatement.command;
                    dataResults.debug.sqlUnresolved = details.sqlStatement.commandUnResolved;
                    dataResults.debug.queryBuffer = queryItem.SerializeStringWrite();
                    sw.Stop();
                    dataResults.debug.milliSecSqlProcess = sw.Elapsed.TotalMilliseconds;
                    sw.Start();
                }

                if (!testMode)
                {// don't capture into stats 
                    _core.stats.QueryStatsSet(true, 0, 0, 0);
                }


                // For the System product, ExecuteSystemTables runs first. It also fills
                // publisherCategory and may turn on preloading. If it handled the query and no
                // contract was run, its result is returned as is.
                if (queryItem.productCode.Equals("System", StringComparison.CurrentCulture))
                {
                    bool systemExecuted = false;
                    bool testModeSystem = testMode;
                    bool systemResult = ExecuteSystemTables(userSessionID, queryItem, ref dataResults, details, testModeSystem, out systemExecuted, out publisherCategory, out bool contractExecuted, ref preLoadResults);

                    if (systemExecuted && !contractExecuted)
                    {
                        return systemResult;
                    }

                    try
                    {
                        // When the system step fails with a non-OK status, the method returns only
                        // if there are no rows. If rows exist, or reading the status throws,
                        // execution continues down the normal path.
                        if (!systemResult && queryItem.status.category != Status.Category.OK)
                        {
                            if (dataResults == null || dataResults.row == null)
                                return systemResult;
                        }
                    }
                    catch { }

                }

                //Write back only - No grid loading required
                if (queryItem.OptionsActive() && !lookupMode && queryItem.options.hints.Length > 0)
                {
                    // CELL WRITEBACK OPTION HINT
                    if (queryItem.options.hints.Contains("<CellWriteback>"))
                    {
                        // Cell writeback works only in aggregation mode. The table comment must
                        // contain "<WritebackCellAllow>", and there must be exactly one output on
                        // a real field that allows writeback. The UPDATE is then built from the
                        // query's own SELECT, FROM and WHERE.
                        if (queryItem.mode == QueryMode.Aggregation || queryItem.mode == QueryMode.Aggregation)
                        {
                            // Returns false while giving the status the OK category, with the
                            // table description appended to the message.
                            if (!details.table.comment.Contains("<WritebackCellAllow>"))
                            {
                                queryItem.status = new galrarix.Query.Status.Item(Status.Category.OK, "", "Cell Writeback is not allowed on this Table.\r\n" + details.table.description.getText(), "");
                                return false;
                            }

                            //use count not just first item
                            if (queryItem.output.items.Count > 1)
                            {
                                queryItem.status = new galrarix.Query.Status.Item(Status.Category.InvalidFilterValue, "", "Cell Writeback can only be done on one output not many.", "");
                                return false;
                            }

                            galrarix.Schema.Field.Item outputField = null;
                            if (queryItem.output.items[0].details != null)
                            {
                                outputField = (queryItem.output.items[0].details as ItemDetails).field;
                                if (!outputField.behaviour.allowWriteBack)
                                {
                                    queryItem.status = new galrarix.Query.Status.Item(Status.Category.InvalidFilterValue, "", "Cell Writeback is not allowed on this Field", "");
                                    return false;
                                }
                                // For binary fields the output function and calc function are
                                // cleared, so the rebuilt SELECT names the bare column.
                                if (outputField.dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Binary)
                                {
                                    queryItem.output.items[0].function = Query.Command.OutputFunction.None;
                                    queryItem.output.items[0].attributes.SetCalFunction(OutputCalcFunc.None);
                                }
                            }
                            else
                            {
                                queryItem.status = new galrarix.Query.Status.Item(Status.Category.InvalidFilterValue, "", "Cell Writeback can only work on real fields not Expressions etc.", "");
                                return false;
                            }

                            // The statement is rebuilt without a top limit, so the WHERE clause
                            // used by the UPDATE covers every matching row.
                            builder._queryItem.filter.top = 0;
                            builder._queryItem.filter.topPercent = false;
                            builder.Build(out details.sqlStatement);// build the query without the top as the writeback needs all results
                            string WritebackValue = "";
                            string CELLWRITEBACK = "";
                            // FindBlock pulls the value between the CellWriteback tags out of the
                            // hints.
                            FindBlock("<CellWriteback>", "</CellWriteback>", ref queryItem.options.hints, out CELLWRITEBACK, out WritebackValue);
                            WritebackValue = WritebackValue.Trim();

                            // The target column is taken from the SELECT text. In aggregation mode
                            // one aggregate wrapper is stripped, for example "SUM(J001.Amount)"
                            // becomes "J001.Amount)", and then cutting at the last ")" gives
                            // "J001.Amount".
                            string originalSelect = details.sqlStatement.select.Replace("SELECT\r\n", "").Trim();
                            if (queryItem.mode == QueryMode.Aggregation)
                            {
                                originalSelect = originalSelect.Trim();
                                // Holds the length before stripping; a changed length shows a
                                // wrapper was removed, and only then is the trailing ")" cut.
                                // DISTINCT forms are tested before plain ones so "SUM(DISTINCT" is
                                // not left behind as "DISTINCT ...".
                                int antiInfinite = originalSelect.Length;
                                if (originalSelect.StartsWith("SUM(DISTINCT"))
                                {
                                    originalSelect = originalSelect.Replace("SUM(DISTINCT", "");
                                }
                                else if (originalSelect.StartsWith("SUM("))
                                {
                                    originalSelect = originalSelect.Replace("SUM(", "");
                                }
                                else if (originalSelect.StartsWith("COUNT(DISTINCT"))
                                {
                                    originalSelect = originalSelect.Replace("COUNT(DISTINCT", "");
                                }
                                else if (originalSelect.StartsWith("COUNT("))
                                {
                                    originalSelect = originalSelect.Replace("COUNT(", "");
                                }
                                else if (originalSelect.StartsWith("MAX("))
                                {
                                    originalSelect = originalSelect.Replace("MAX(", "");
                                }
                                else if (originalSelect.StartsWith("MIN("))
                                {
                                    originalSelect = originalSelect.Replace("MIN(", "");
                                }
                                else if (originalSelect.StartsWith("AVG(DISTINCT"))
                                {
                                    originalSelect = originalSelect.Replace("AVG(DISTINCT", "");
                                }
                                else if (originalSelect.StartsWith("AVG("))
                                {
                                    originalSelect = originalSelect.Replace("AVG(", "");
                                }

                                if (antiInfinite != originalSelect.Length)
                                {
                                    antiInfinite = originalSelect.LastIndexOf(")");
                                    if (antiInfinite > 0)
                                    {
                                        originalSelect = Strings.MidZ(originalSelect, 0, antiInfinite).Trim();
                                    }
                                }
                            }


                            // The J001. alias is dropped from the SET target, while the right-hand
                            // side keeps originalSelect with its alias.
                            string updateQuery = "set " + originalSelect.Replace("J001.", "") + " = ";

                            // For fields that are neither String nor Binary, the value must parse
                            // as an invariant decimal. Commas become dots and leading *, =, F, f,
                            // + and - are trimmed first, so "F+1,5" is checked as "1.5".
                            if (outputField.dataTypeBase != galrarix.Schema.Field.CalDataTypeBase.String && outputField.dataTypeBase != galrarix.Schema.Field.CalDataTypeBase.Binary
                                && !decimal.TryParse(WritebackValue.Replace(",", ".").TrimStart('*', '=', 'F', 'f', '+', '-').Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal writebackNumber))
                            {
                                queryItem.status = new galrarix.Query.Status.Item(Status.Category.InvalidFilterValue, "", "Invalid Cell Writeback value format. For constants use =1234.56 To increment use F+100 or F-100 and to multiple the existing value use *0.2 For a weighted value adjustment enter just a number e.g. 1200", "");
                                return false;
                            }

                            //set totally new value or calc off the weight of total value e.g. Actual value divided by the sum of the actual values all multiplied by the WritebackValue post fixed char
                            if (outputField.dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.String)
                            {
                                updateQuery += galrarix.Library.Data.QuoteProtect(WritebackValue, "'");
                            }
                            else if (outputField.dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Binary)
                            {
                                updateQuery += galrarix.Library.Data.QuoteProtect(WritebackValue, "'");
                            }
                            else if (WritebackValue.StartsWith("*"))
                            {
                                WritebackValue = WritebackValue.Replace(",", ".");
                                updateQuery += originalSelect + WritebackValue;
                            }
                            else if (WritebackValue.StartsWith("="))
                            {
                                // Replace removes every "=", not only the leading one, before the
                                // constant is used.
                                WritebackValue = WritebackValue.Replace(",", ".").Replace("=", "");
                                updateQuery += WritebackValue;
                            }
                            else if (WritebackValue.StartsWith("F+") || WritebackValue.StartsWith("f+"))
                            {
                                WritebackValue = WritebackValue.Replace(",", ".").Replace("F+", "+").Replace("f+", "+");
                                updateQuery += originalSelect + WritebackValue;
                            }
                            else if (WritebackValue.StartsWith("F-") || WritebackValue.StartsWith("f-"))
                            {
                                WritebackValue = WritebackValue.Replace(",", ".").Replace("F-", "-").Replace("f-", "-");
                                updateQuery += originalSelect + WritebackValue;
                            }
                            else
                            {
                                // A bare value whose first character is a letter or one of the
                                // listed symbols is rejected with the same format help as above.
                                if ("abcdefghijklmnopqrstuvwxyz#!@$%^&()".Contains(Strings.MidZ(WritebackValue.Trim(), 0, 1).ToLower()))
                                {
                                    queryItem.status = new galrarix.Query.Status.Item(Status.Category.InvalidFilterValue, "", "Invalid Cell Writeback value format. For constants use =1234.56 To increment use F+100 or F-100 and to multiple the existing value use *0.2 For a weighted value adjustment enter just a number e.g. 1200", "");
                                    return false;
                                }

                                // Weighted mode runs the aggregate query and takes the first
                                // column of the first row as the total. With a total of 200 and a
                                // value of 1200, a row holding 50 becomes 50/200*1200 = 300, so
                                // the rows scale to sum to 1200.
                                details.sqlStatement.conn = details.connDetails.CreateInstance();
                                details.sqlStatement.dr = galrarix.Access.DataReaderOpen(details.sqlStatement.conn, details.sqlStatement.command);
                                decimal sumVal = 0;
                                while (details.sqlStatement.dr.Read())
                                {
                                    sumVal = galrarix.Library.Data.ValDecimal(details.sqlStatement.dr.GetValue(0));
                                    break; //take first row only
                                }
                                galrarix.Access.DataReaderClose(details.sqlStatement.conn, details.sqlStatement.dr);
                                WritebackValue = WritebackValue.Replace(",", ".");
                                // A total that rounds to zero at 4 decimals would be a division by
                                // zero, so every row is set to the plain value instead.
                                if (System.Math.Round(sumVal, 4) == 0)
                                {
                                    updateQuery += " " + WritebackValue;
                                }
                                else
                                {
                                    updateQuery += "(" + originalSelect + "/" + Strings.FormatObject(sumVal) + ") * " + WritebackValue;
                                }
                            }

                            // The table name is taken from the FROM clause after resolving it, and
                            // is cut before " J001\r\n" so the alias is left out.
                            string tableName = details.sqlStatement.from.Replace("FROM\r\n", "");
                            _resolver.Parse(ref tableName);
                            int idxOfpairMatch = tableName.IndexOf(" J001\r\n");
                            if (idxOfpairMatch > 0)
                            {
                                tableName = Strings.MidZ(tableName, 0, idxOfpairMatch);
                            }

                            // The final UPDATE has the form UPDATE table, SET expression, then the
                            // built FROM and WHERE. It is resolved again, stored in debug, run on
                            // a new connection, and the method returns true without reading any
                            // rows.
                            string writebackQuery = "UPDATE " + tableName + "\r\n" + updateQuery;
                            writebackQuery = writebackQuery + "\r\n" + details.sqlStatement.from + "\r\n";
                            writebackQuery = writebackQuery + details.sqlStatement.where + "\r\n";

                            _resolver.Parse(ref writebackQuery);
                            dataResults.debug = new Data.Debug();
                            dataResults.debug.sqlCommand = writebackQuery;
                            details.sqlStatement.conn = details.connDetails.CreateInstance();

                            cmd = writebackQuery;
                            Access.ExecuteCommand(details.sqlStatement.conn, cmd);

                            return true;
                        }
                    }

                }


                #region "normal"

                // The normal read opens a reader unless one is already open or the sub-query is
                // suppressed.
                if (details.sqlStatement.dr == null && !details.subQuerySuppress)
                {
                    if (details.superFieldMuliplePresent && details.sqlStatement.command.Contains("/*_FCollate_S*/"))
                    {
                        try
                        {
                            details.sqlStatement.dr = galrarix.Access.DataReaderOpen(details.sqlStatement.conn, details.sqlStatement.command);
                        }
                        catch (Exception ey)
                        {
                            if (ey.Message.ToLower().Contains("collation conflict"))
                            {
                                string SqlBlock;
                                string SqlFull;
                                // x number of fields could be consolidated to a single value as they are equal to each other - it about 3  to 8 times quicker than line for line
                                for (int i = 0; i < 15000; i++)
                                {
                                    // Replacing each full marked block with its cast removes the
                                    // markers, so FindBlock eventually finds none and the loop
                                    // ends; 15000 is the cap on passes.
                                    bool blockPresent = Strings.FindBlock("/*_FCollate_S*/", "/*_FCollate_E*/", ref details.sqlStatement.command, out SqlFull, out SqlBlock);
                                    if (!blockPresent)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        // MsSQL casts to nvarchar(max); every other platform casts
                                        // to nvarchar(4000).
                                        if (builder._platform == galrarix.Connection.Platform.MsSQL)
                                        {
                                            SqlBlock = "cast( " + SqlBlock + " as nvarchar(max)) COLLATE database_default ";
                                        }
                                        else
                                        {
                                            SqlBlock = "cast( " + SqlBlock + " as nvarchar(4000)) COLLATE database_default ";
                                        }

                                        details.sqlStatement.command = details.sqlStatement.command.Replace(SqlFull, SqlBlock);
                                    }
                                }

                                details.sqlStatement.dr = galrarix.Access.DataReaderOpen(details.sqlStatement.conn, details.sqlStatement.command);
                                if (queryItem.debug)
                                {
                                    if (dataResults.debug == null)
                                    {
                                        dataResults.debug = new Data.Debug();
                                    }
                                    dataResults.debug.sqlCommand = details.sqlStatement.command;
                                }

                            }
                            else
                            {
                                // Any other error is thrown again with the same message, so the
                                // outer catch turns it into the query status.
                                throw new Exception(ey.Message);
                            }
                        }

                    } else
                    {
                        details.sqlStatement.dr = galrarix.Access.DataReaderOpen(details.sqlStatement.conn, details.sqlStatement.command);
                    }
                }

                if (queryItem.debug)
                {
                    sw.Stop();
                    dataResults.debug.milliSecSqlExecution = sw.Elapsed.TotalMilliseconds;
                    sw.Start();
                }

                // ReadColumns builds the result columns from the open reader. If it fails, the
                // reader is closed before returning false.
                if (!ReadColumns(queryItem))
                {
                    galrarix.Access.DataReaderClose(details.sqlStatement.conn, details.sqlStatement.dr);
                    return false;
                }

                // Cached sub-query rows from an earlier read are cleared so row evaluations start
                // empty.
                if (_evalSharedObjects.CurrentRowSubQuery.Count > 0)
                {
                    _evalSharedObjects.CurrentRowSubQuery.Clear();
                    _evalSharedObjects.PreviousRowSubQuery.Clear();
                }
                // A quota tracker is created only when the user's group has an active quota.
                if (details.userSession.user.group != null && details.userSession.user.group.QuotaActive())
                {
                    _quota = new ProcessQuota(details.userSession.user.group);
                }

                // Super-field lookups and publisher queries always need every row in memory.
                if (_isSuperFieldLookup || publisherCategory != 0)
                    preLoadResults = true;


                //if we are using a query expression lookup against the results of this query (e.g. get the min(birthdate) from people) or sorting an outut type has Preload needs to be set
                if (preLoadResults || details.expressionPostProcessActive)
                {
                    // ReadRows fills details.dataResults.row. On failure, the partial results are
                    // returned together with the debug data, and the query is recorded in stats as
                    // failed.
                    if (!ReadRows(queryItem, out details.dataResults.row))
                    {
                        details.dataResults.debug = dataResults.debug;
                        dataResults = details.dataResults;
                        _core.stats.QueryStatsSet(false, 0, 0, 1);
                        return false;
                    }

                    // When reading set a pending row in _newRowAfter, _ReadRowsRowAddAfterLogic
                    // inserts the extra rows.
                    if (_evalSharedObjects._newRowAfter != null)
                    {
                        _ReadRowsRowAddAfterLogic(details.dataResults.row);
                    }

                    // Expression sorts are done in memory. Outputs with a non-zero sort are
                    // ordered into a sort list, which is attached to every row, and the rows then
                    // sort by that list. A sort exception leaves the rows in read order.
                    if (_hasExpressionSort && details.dataResults != null && details.dataResults.row != null)
                    {
                        SortList sortList = new SortList();
                        for (int outputIndex = 0; outputIndex < queryItem.output.items.Count; outputIndex++)
                        {
                            if (queryItem.output.items[outputIndex].sort != 0)
                            {
                                SortItem itemSort = new SortItem();
                                itemSort.sort = queryItem.output.items[outputIndex].sort;
                                itemSort.outputIndex = outputIndex;
                                sortList.Add(itemSort);
                            }
                        }
                        sortList.items.Sort();

                        foreach (RowItem rowItem in details.dataResults.row.items)
                        {
                            rowItem.SortListSet(sortList);
                        }

                        try
                        {
                            details.dataResults.row.items.Sort();
                        }
                        catch { }

                        //grouping mode
                        if (_hasSortGroupingPresent)
                        {
                            // In grouping mode, the sorted rows are replayed through
                            // _ReadRowsOptions into a new list and then closed off, so rows that
                            // depend on groups are built in sorted order.
                            RowList grRows = new RowList();
                            for (int idx = 0; idx < details.dataResults.row.items.Count; idx++)
                            {
                                _ReadRowsOptions(queryItem, details, grRows, details.dataResults.row.items[idx]);
                                grRows.Add(details.dataResults.row.items[idx]);
                            }
                            _ReadRowsOptionsClose(queryItem, details, grRows);
                            details.dataResults.row = grRows;
                        }
                    }

                    // Union parts are merged only at the top level, where details.union is null.
                    // One call to _UnionQueriesExecute is made for each union item.
                    if (queryItem.union != null && queryItem.union.Active() && details.union == null)
                    {
                        bool grandTotal = queryItem.union.ShowGrandTotal();
                        for (int i = 0; i < queryItem.union.items.Count; i++)
                        {
                            Results dataResultsUnion;
                            bool last = queryItem.union.IsLastUnionItem(queryItem.union.items[i]);
                            if (this._UnionQueriesExecute(details.userSession.ID, queryItem, preLoadResults, out dataResultsUnion))
                            {
                                if (dataResultsUnion != null && dataResultsUnion.row != null)
                                {
                                    _UnionQueriesMergeData(details, details.dataResults.row, dataResultsUnion.row, last, grandTotal);
                                }
                            }
                            else
                            { //ignore errors in the graceful mode - if they are records load them further up the chain
                                // A failed union part is still merged when the status stays OK and
                                // rows came back, so partial data is kept.
                                if (queryItem.status.category == Status.Category.OK && dataResultsUnion != null && dataResultsUnion.row != null)
                                {
                                    _UnionQueriesMergeData(details, details.dataResults.row, dataResultsUnion.row, last, grandTotal);
                                }
                            }

                            // Without a grand total, a trailing "{T:}" row is removed after the
                            // last union part, but only when more than one row exists.
                            if (last && !grandTotal)
                            {
                                try
                                {
                                    if (details.dataResults.row != null && details.dataResults.row.items.Count > 1 && details.dataResults.row.items[details.dataResults.row.items.Count - 1].cat.StartsWith("{T:}"))
                                    {
                                        details.dataResults.row.items.RemoveAt(details.dataResults.row.items.Count - 1);
                                    }
                                }
                                catch { }
                            } else if(last && grandTotal)
                            {
                                try
                                {
                                    if(details.dataResults.row != null && details.dataResults.row.items.Count > 1 && details.dataResults.row.items[details.dataResults.row.items.Count - 1].cat.StartsWith("{T:}") && details.customTotalRowFormattingActive)
                                    {
                                        RowItem rowItem = details.dataResults.row.items[details.dataResults.row.items.Count - 1];
                                        if (!rowItem.cat.StartsWith("{T:}"))
                                            rowItem.cat = "{T:}_format:fcolor[0,0]=black|fweight[0,0]=bold|bcolor[0,0]=#D1E6EC";

                                        try
                                        {
                                            // When the last column is "_DataRowCat", its cell is
                                            // set to the row's cat so the output column matches
                                            // the row.
                                            if(details.dataResults.column.items.Count>0 && details.dataResults.column.items[details.dataResults.column.items.Count-1].uniqueCode.Equals("_DataRowCat"))
                                            {
                                                rowItem.cell[rowItem.cell.Count - 1].value = rowItem.cat;
                                            }
                                        }catch { }

                                        // The total row's cat receives the formatting meta for the
                                        // Total level from the outputs.
                                        queryItem.output.CustomTotalRowFormattingCatMetaSet(OutputFormatTotalRowItem.Level.Total, ref rowItem.cat);
                                    }
                                    
                                }
                                catch { }

                            }
                        }
                    }
                    if (_isSuperFieldLookup && details.tableAccessDeniedList.Length > 0 && details.tableAccessDeniedList.Contains("[_ApplySuper]"))
                    { // filter on the super field - the children should be hidden as they may contain info that is denied - not just names
                        SuperFieldValueRemoveHiddenValues(queryItem, details);
                    }
                }




                // The final timing covers the data fetch, and the debug data moves onto
                // details.dataResults because those are the results returned.
                if (queryItem.debug)
                {
                    sw.Stop();
                    dataResults.debug.milliSecSqlGetData = sw.Elapsed.TotalMilliseconds;
                    details.dataResults.debug = dataResults.debug;
                }


                // Publisher results go through a security check on the rows read; category 2
                // selects the super-security variant.
                if (publisherCategory != 0)
                {
                    bool publisherSuperSecurity = (publisherCategory == 2);
                    ProcessSystem psys = new ProcessSystem(this);
                    psys._PublisherSecurityCheck(userSessionID, queryItem, details, details.dataResults, publisherSuperSecurity);
                }


                // When rows were not preloaded, the open reader stays in details.sqlStatement.dr
                // with the column set already read.
                dataResults = details.dataResults;

                return true;

            }
            catch (Exception er)
            {
                // The error message gets the product and table, the SQL being run and the
                // serialized query. cmd may still be empty if the failure came before the
                // statement existed.
                String strErr;
                strErr = "";
                if (queryItem != null)
                {
                    if (details != null && details.product != null)
                    {
                        strErr = "Product=" + queryItem.productCode + " / " + details.product.description.xntext;
                        if (queryItem.tableCode.Length != 0)
                        {
                            strErr = strErr + " Table=" + queryItem.tableCode;
                        }
                    }
                    try
                    {
                        cmd = cmd + "\r\n\r\n" + queryItem.SerializeStringWrite() + "\r\n";
                    }
                    catch { }

                    String innerMessage = er.Message;
                    // An invalid MEMBER_CAPTION column error on auto-filtered MDX with filter( is
                    // treated as an empty result. The reader is closed, the columns are read
                    // again, no rows are set, and the method returns true.
                    if (innerMessage.ToLower().Contains("invalid column name") && innerMessage.ToLower().Contains(".[MEMBER_CAPTION]".ToLower()) && cmd.Contains("MDX_FILTER_AUTO=TRUE") && cmd.ToLower().Contains("filter("))
                    {
                        Access.DataReaderClose(details.sqlStatement.conn, details.sqlStatement.dr);
                        ReadColumns(queryItem);
                        details.dataResults.row = new RowList();
                        details.dataResults.debug = dataResults.debug;
                        dataResults = details.dataResults;
                        return true;
                    }
                    else
                    {

                        // Known server messages get advice appended: too complex a statement, a
                        // timeout, and out of sort memory in Summary mode.
                        if (innerMessage.Contains("The query processor ran out of stack space during query optimization"))
                        {
                            innerMessage = "The SQL statement is too complex for the Database Server to handle.\r\nTry reducing the number of outputs in the query\r\n" + innerMessage;
                        }
                        
                        if (innerMessage.ToLower().Contains("timeout expired"))
                        {
                            innerMessage += "\r\nTry increasing the timeout or setting it to zero on the main connection in Client Setup.\r\n";
                        }

                        if(innerMessage.ToLower().Contains("out of sort memory") && queryItem.mode == QueryMode.Summary)
                        {
                            innerMessage += "\r\nTry changing the Query Builder Mode from Summary Report to Detailed Report and running the query again.\r\n";
                        }

                        // The final message is followed by the product and table details and the
                        // SQL, with repeated line breaks groomed out of the SQL.
                        innerMessage = innerMessage + "\r\n" + strErr + "\r\n\r\n" + GroomCrLfDuplications(cmd);

                        queryItem.status = new galrarix.Query.Status.Item(Status.Category.Error, "", innerMessage, this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name);
                        // The reader is closed only when details and a statement exist.
                        if (details != null && details.sqlStatement != null)
                            galrarix.Access.DataReaderClose(details.sqlStatement.conn, details.sqlStatement.dr);

                    }
                }

                // A null queryItem skips all status handling, so the caller receives only false.
                return false;
            }
        }


        #endregion
    }
}
