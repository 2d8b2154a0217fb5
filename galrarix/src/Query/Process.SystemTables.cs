/*
 * Routes queries on built-in system table codes to their handlers, and reshapes lookup queries
 * into code and description results. ExecuteSystemTables compares the query's tableCode with a
 * fixed set of names. Most branches build a ProcessSystem over this Process, let it fill
 * queryMainDetails.dataResults, and pass that object back through the ref dataResults. A few
 * branches instead rewrite placeholders in queryMainDetails.sqlStatement.command and let control
 * fall through to the end, where continueDown is set. ExecuteSystemTablesIgnoreErrors turns a
 * failed handler into an empty result that still has its headers. _LookupExecute runs a Lookup and
 * reorders its cells to match the query's outputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Reflection;

using galrarix;

namespace galrarix.Query
{
    public partial class Process
    {
        #region ExecuteSystemTables
        /// <summary>
        /// Gives a failed handler an empty result with a full header when IgnoreErrors is set. It
        /// makes sure the results, row and column containers exist, clears the error status, and
        /// builds one column per visible output. The callers then hand queryMainDetails.dataResults
        /// back and return true.
        /// </summary>
        private void ExecuteSystemTablesIgnoreErrors(galrarix.Query.Command.Item queryItem, galrarix.Query.Command.Objects.MainDetails queryMainDetails)
        {
            // Each container is created only when missing, so rows or columns the failed handler
            // already produced are kept.
            if (queryMainDetails.dataResults == null) queryMainDetails.dataResults = new galrarix.Query.Data.Results();
            if (queryMainDetails.dataResults.row == null) queryMainDetails.dataResults.row = new galrarix.Query.Data.RowList();
            if (queryMainDetails.dataResults.column == null) queryMainDetails.dataResults.column = new galrarix.Query.Data.ColumnList();

            // Resetting the status to OK with an empty message hides the handler's failure from
            // whatever later reads queryItem.status.
            queryItem.status.category = galrarix.Query.Status.Category.OK;
            queryItem.status.message = "";

            // Columns are built only when the list is empty, so headers a handler already set are
            // not duplicated or replaced.
            if (queryMainDetails.dataResults.column.items.Count == 0)
            {
                galrarix.Query.Data.ColumnList columnList = queryMainDetails.dataResults.column;
                // Walks the outputs in order, so the header columns keep the same order as
                // queryItem.output.items.
                for (int iO = 0; iO < queryItem.output.items.Count; iO++)
                {
                    galrarix.Query.Command.OutputItem qoItem = queryItem.output.items[iO];
                    // Hidden outputs get no column, so the header holds only the visible outputs.
                    if (!qoItem.hidden)
                    {
                        // The caption comes from Output.GetCaption, and the column code from
                        // Output.GetUniqueCode over the whole output list.
                        galrarix.Query.Data.ColumnItem aColumnItem = new galrarix.Query.Data.ColumnItem(galrarix.Query.Library.Output.GetCaption(queryItem, qoItem), galrarix.Query.Library.Output.GetUniqueCode(qoItem, queryItem.output, true));
                        // A caption beginning with "{" is replaced by the output's name when the
                        // name is not empty. For example, caption "{Amount}" with name "Total"
                        // becomes "Total", while an empty name leaves "{Amount}" as it is.
                        if (aColumnItem.caption.StartsWith("{") && qoItem.name.Length > 0)
                            aColumnItem.caption = qoItem.name;
                        columnList.Add(aColumnItem);
                    }
                }
            }
        }

        /// <summary>
        /// Handles one query whose tableCode names a built-in table. The tableCode is matched with
        /// ordinal, case-sensitive Equals, and each code has its own branch. It returns false when
        /// a handler fails, except where IgnoreErrors applies. Some branches return true at once,
        /// and their results are complete. Others fall through to the end with continueDown set to
        /// true. validateMode is used only by the SchedulerExeTask branch. preLoadResults is
        /// changed only by the ReportRow branch.
        /// </summary>
        private bool ExecuteSystemTables(System.Guid userSessionID, galrarix.Query.Command.Item queryItem, ref galrarix.Query.Data.Results dataResults, galrarix.Query.Command.Objects.MainDetails queryMainDetails, bool validateMode, out bool wasSpecialTable, out int isPublisher, out bool continueDown, ref bool preLoadResults)
        {
            // ###################################################
            wasSpecialTable = false;
            // isPublisher is 0 by default. It becomes 1 for the Publisher table, and 2 for a
            // DataSet whose text passes the report test further down.
            isPublisher = 0;
            // continueDown stays false on every early return. Only the final fall-through sets it
            // to true.
            continueDown = false;

            // setting
            bool bIgnoreErrors = galrarix.Library.Data.IsYes(queryItem.filter.FindCodePathValue("/IgnoreErrors", 0, 0, "N"));

            // #####################################################################
            // QueryCascade
            if (queryItem.tableCode.Equals("_QueryCascade"))
            {
                // Unlike the other handler branches, _QueryCascade leaves wasSpecialTable false
                // and always returns from this block.
                ProcessSystem qProcessSystem = new ProcessSystem(this);
                wasSpecialTable = false;
                if (!qProcessSystem._SystemQueryCascade(userSessionID, queryItem, queryMainDetails))
                {
                    // On failure the caller gets whatever results the handler left in
                    // queryMainDetails, which can carry its error details.
                    dataResults = queryMainDetails.dataResults;
                    return false;
                }

                // fix details
                if (queryMainDetails.dataResults == null) queryMainDetails.dataResults = new galrarix.Query.Data.Results();
                // On success the caller's own dataResults object is kept. Only its debug SQL text
                // is taken from the handler, and only when both debug objects exist.
                if (dataResults.debug != null && queryMainDetails.dataResults.debug != null)
                    dataResults.debug.sqlCommand = queryMainDetails.dataResults.debug.sqlCommand;
                return true;
            }

            // ###################################################
            // Publisher

            if (queryItem.tableCode.Equals("Publisher"))
            {
                // Publisher only marks isPublisher. It is not a special table and falls through
                // with continueDown true.
                isPublisher = 1;
            }
            else if (queryItem.tableCode.Equals("PublisherSecurity"))
            {
                // PublisherSecurity hands the handler's results back after both failure and
                // success. On success it then falls through.
                wasSpecialTable = true;
                ProcessSystem qProcessSystem = new ProcessSystem(this);
                if (!qProcessSystem._SystemPublisherSecurity(userSessionID, queryItem, queryMainDetails))
                {
                    dataResults = queryMainDetails.dataResults;
                    return false;
                }
                // The caller now holds the same results object as queryMainDetails, so later
                // changes to one show in the other.
                dataResults = queryMainDetails.dataResults;
            }
            else if (queryItem.tableCode.Equals("MqttServer"))
            {
                // MqttServer follows the PublisherSecurity pattern: the results are handed back
                // either way, and a success falls through.
                wasSpecialTable = true;
                ProcessSystem qProcessSystem = new ProcessSystem(this);
                if (!qProcessSystem._SystemMqttServerStore(userSessionID, queryItem, queryMainDetails))
                {
                    dataResults = queryMainDetails.dataResults;
                    return false;
                }
                // Passes the handler's results to the caller before falling through.
                dataResults = queryMainDetails.dataResults;
            }
            else if (queryItem.tableCode.Equals("ExcelWorkbook"))
            {
                // ExcelWorkbook can end early when the handler reports an email. Otherwise it
                // keeps the caller's results and falls through.
                wasSpecialTable = true;
                ProcessSystem qProcessSystem = new ProcessSystem(this);
                bool wasEmail = false;
                // wasEmail is filled by the handler and only matters when the handler returns
                // true.
                if (!qProcessSystem._SystemExcelWorkbookExecute(userSessionID, queryItem, queryMainDetails, out wasEmail))
                {
                    // With IgnoreErrors set, a failure becomes a successful, empty result with a
                    // header built from the visible outputs.
                    if (bIgnoreErrors)
                    {
                        ExecuteSystemTablesIgnoreErrors(queryItem, queryMainDetails);
                        dataResults = queryMainDetails.dataResults;
                        return true;
                    }

                    // Without IgnoreErrors, the failure is passed up along with the handler's
                    // results.
                    dataResults = queryMainDetails.dataResults;
                    return false;
                }

                // fix details
                if (queryMainDetails.dataResults == null) queryMainDetails.dataResults = new galrarix.Query.Data.Results();
                // Copies the handler's SQL text into the caller's debug object, and only when both
                // debug objects exist.
                if (dataResults.debug != null && queryMainDetails.dataResults.debug != null)
                    dataResults.debug.sqlCommand = queryMainDetails.dataResults.debug.sqlCommand;

                // When an email was handled, the method returns at once with a row list that is
                // never null. Otherwise it falls through, and the caller's results stay in place.
                if (wasEmail)
                {
                    // Makes sure the row list exists even though the email path may add no rows.
                    if (queryMainDetails.dataResults.row == null) queryMainDetails.dataResults.row = new galrarix.Query.Data.RowList();
                    dataResults = queryMainDetails.dataResults;
                    return true;
                }
            }

            // ###################################################
            // MS Teams
            else if (queryItem.tableCode.Equals("MsTeams"))
            {
                // MsTeams mirrors the ExcelWorkbook branch, with one difference in how it treats
                // IgnoreErrors.
                wasSpecialTable = true;
                ProcessSystem qProcessSystem = new ProcessSystem(this);
                bool wasEmail = false;
                if (!qProcessSystem._SystemMsTeamsExecute(userSessionID, queryItem, queryMainDetails, out wasEmail))
                {
                    // With IgnoreErrors set, this branch returns success without calling
                    // ExecuteSystemTablesIgnoreErrors. The status is not reset and no header is
                    // built.
                    if (bIgnoreErrors)
                    {
                        dataResults = queryMainDetails.dataResults;
                        return true;
                    }

                    // Without IgnoreErrors, the failure and the handler's results go back to the
                    // caller.
                    dataResults = queryMainDetails.dataResults;
                    return false;
                }

                // fix details
                if (queryMainDetails.dataResults == null) queryMainDetails.dataResults = new galrarix.Query.Data.Results();
                // Takes the handler's SQL text only when both debug objects are present.
                if (dataResults.debug != null && queryMainDetails.dataResults.debug != null)
                    dataResults.debug.sqlCommand = queryMainDetails.dataResults.debug.sqlCommand;

                // An email result returns at once with an ensured row list. Otherwise control
                // falls through with the caller's results.
                if (wasEmail)
                {
                    if (queryMainDetails.dataResults.row == null) queryMainDetails.dataResults.row = new galrarix.Query.Data.RowList();
                    dataResults = queryMainDetails.dataResults;
                    return true;
                }
            }

            // ###################################################
            // Kml / Kmz
            else if (queryItem.tableCode.Equals("MapKmlKmz"))
            {
                // MapKmlKmz sends failures up, and on success copies only the debug SQL text
                // before falling through.
                wasSpecialTable = true;
                ProcessSystem qProcessSystem = new ProcessSystem(this);
                if (!qProcessSystem._SystemKmlKmzExecute(userSessionID, queryItem, queryMainDetails))
                {
                    dataResults = queryMainDetails.dataResults;
                    return false;
                }

                // fix details
                if (queryMainDetails.dataResults == null) queryMainDetails.dataResults = new galrarix.Query.Data.Results();
                // Copies the debug SQL text only when both debug objects exist. The caller keeps
                // its own results object.
                if (dataResults.debug != null && queryMainDetails.dataResults.debug != null)
                    dataResults.debug.sqlCommand = queryMainDetails.dataResults.debug.sqlCommand;
            }

            // ###################################################
            // DataSet
            else if (queryItem.tableCode.Equals("DataSet"))
            {
                // coded data xml
                wasSpecialTable = true;
                // DataSet uses the same _SystemDefineDataset handler as CsvSet, with the final
                // flag false. CsvSet passes true.
                ProcessSystem qProcessSystem = new ProcessSystem(this);
                if (!qProcessSystem._SystemDefineDataset(userSessionID, queryItem, queryMainDetails, false))
                {
                    dataResults = queryMainDetails.dataResults;
                    return false;
                }

                // fix details
                if (queryMainDetails.dataResults == null) queryMainDetails.dataResults = new galrarix.Query.Data.Results();
                // Carries the handler's SQL text over for debugging when both debug objects exist.
                if (dataResults.debug != null && queryMainDetails.dataResults.debug != null)
                    dataResults.debug.sqlCommand = queryMainDetails.dataResults.debug.sqlCommand;

                // test is REPORT...
                string datasetTest = queryItem.filter.FindCodePathValue("/DataSet_Text", 0, 0, "");
                // All three substrings must appear, in any order, in the "/DataSet_Text" filter
                // value for isPublisher to become 2. An empty or missing value keeps 0.
                if (datasetTest.Contains("Order::") && datasetTest.Contains("Menu") && datasetTest.Contains("query="))
                {
                    // EXPORT_FOR_REPORT
                    isPublisher = 2;
                }
            }

            // ###################################################
            // ProductsActive
            else if (queryItem.tableCode.Equals("ProductsActive"))
            {
                wasSpecialTable = true;
                ProcessSystem qProcessSystem = new ProcessSystem(this);
                if (!qProcessSystem._SystemProductsActive(userSessionID, queryItem, queryMainDetails))
                {
                    dataResults = queryMainDetails.dataResults;
                    return false;
                }

                // fix details
                if (queryMainDetails.dataResults == null) queryMainDetails.dataResults = new galrarix.Query.Data.Results();
                if (dataResults.debug != null && queryMainDetails.dataResults.debug != null)
                    dataResults.debug.sqlCommand = queryMainDetails.dataResults.debug.sqlCommand;
            }

            // ###################################################
            // UserPermissions
            else if (queryItem.tableCode.Equals("UserPermissions"))
            {
                // UserPermissions calls no handler. It builds SQL from the loaded products and
                // puts it into the prepared statement.
                wasSpecialTable = true;
                // build product permissions
                string userPermissionsSql = "";
                // Counts the products already emitted so that every select after the first is
                // joined with "union".
                int jsonCount = 0;
                // Emits one select per product. Two products give "select … as 'ProductID', … as
                // 'ProductCode', … as 'ProductDescription'", then a CRLF, then "union select …".
                // With no products the text stays empty.
                foreach (galrarix.Schema.Product.Item productItem in _core.product.items)
                {
                    ++jsonCount;
                    if (jsonCount > 1) userPermissionsSql += "\r\nunion ";
                    // Each value is passed through QuoteProtect with a single quote before being
                    // placed in the SQL text.
                    userPermissionsSql += "select cast(" + galrarix.Library.Data.QuoteProtect(productItem.ID.ToString(), "'") + " as uniqueidentifier) as 'ProductID'," + galrarix.Library.Data.QuoteProtect(productItem.code, "'") + " as 'ProductCode'," + galrarix.Library.Data.QuoteProtect(productItem.description.xntext, "'") + " as 'ProductDescription'";
                }
                // The same placeholder is replaced in the debug copy and in the statement itself,
                // so the shown SQL matches the SQL that runs.
                if (dataResults.debug != null) dataResults.debug.sqlCommand = dataResults.debug.sqlCommand.Replace("/*_ProductActiveSql*/", userPermissionsSql);
                queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("/*_ProductActiveSql*/", userPermissionsSql);

                // fix details
                if (queryMainDetails.dataResults == null) queryMainDetails.dataResults = new galrarix.Query.Data.Results();
                // The debug text replaced above survives only when queryMainDetails has no debug
                // object. Otherwise this copy overwrites it.
                if (dataResults.debug != null && queryMainDetails.dataResults.debug != null)
                    dataResults.debug.sqlCommand = queryMainDetails.dataResults.debug.sqlCommand;
            }

            // ###################################################
            // FileList
            else if (queryItem.tableCode.Equals("FileList"))
            {
                // file list
                wasSpecialTable = true;
                // FileList follows the common pattern: failures go up, and on success the debug
                // SQL is copied before falling through.
                ProcessSystem qProcessSystem = new ProcessSystem(this);
                if (!qProcessSystem._SystemDefineFileList(userSessionID, queryItem, queryMainDetails))
                {
                    dataResults = queryMainDetails.dataResults;
                    return false;
                }

                // fix details
                if (queryMainDetails.dataResults == null) queryMainDetails.dataResults = new galrarix.Query.Data.Results();
                // Copies the handler's SQL text when both debug objects exist.
                if (dataResults.debug != null && queryMainDetails.dataResults.debug != null)
                    dataResults.debug.sqlCommand = queryMainDetails.dataResults.debug.sqlCommand;
            }

            // ###################################################
            // FileSystemChange
            else if (queryItem.tableCode.Equals("FileSystemChange"))
            {
                // file system change
                wasSpecialTable = true;
                // FileSystemChange follows the same pattern as FileList.
                ProcessSystem qProcessSystem = new ProcessSystem(this);
                if (!qProcessSystem._SystemDefineFileSystemChange(userSessionID, queryItem, queryMainDetails))
                {
                    dataResults = queryMainDetails.dataResults;
                    return false;
                }

                // fix details
                if (queryMainDetails.dataResults == null) queryMainDetails.dataResults = new galrarix.Query.Data.Results();
                // Copies the handler's SQL text when both debug objects exist.
                if (dataResults.debug != null && queryMainDetails.dataResults.debug != null)
                    dataResults.debug.sqlCommand = queryMainDetails.dataResults.debug.sqlCommand;
            }

            // ###################################################
            // InstanceMan
            else if (queryItem.tableCode.Equals("InstanceMan"))
            {
                // instance commands
                wasSpecialTable = true;
                // InstanceMan follows the same pattern as FileList.
                ProcessSystem qProcessSystem = new ProcessSystem(this);
                if (!qProcessSystem._SystemDefineInstanceMan(userSessionID, queryItem, queryMainDetails))
                {
                    dataResults = queryMainDetails.dataResults;
                    return false;
                }

                // fix details
                if (queryMainDetails.dataResults == null) queryMainDetails.dataResults = new galrarix.Query.Data.Results();
                // Copies the handler's SQL text when both debug objects exist.
                if (dataResults.debug != null && queryMainDetails.dataResults.debug != null)
                    dataResults.debug.sqlCommand = queryMainDetails.dataResults.debug.sqlCommand;
            }

            // ###################################################
            // EmailList
            else if (queryItem.tableCode.Equals("EmailList"))
            {
                // email list
                wasSpecialTable = true;
                // EmailList follows the same pattern as FileList.
                ProcessSystem qProcessSystem = new ProcessSystem(this);
                if (!qProcessSystem._SystemDefineEmailList(userSessionID, queryItem, queryMainDetails))
                {
                    dataResults = queryMainDetails.dataResults;
                    return false;
                }

                // fix details
                if (queryMainDetails.dataResults == null) queryMainDetails.dataResults = new galrarix.Query.Data.Results();
                // Copies the handler's SQL text when both debug objects exist.
                if (dataResults.debug != null && queryMainDetails.dataResults.debug != null)
                    dataResults.debug.sqlCommand = queryMainDetails.dataResults.debug.sqlCommand;
            }

            // ###################################################
            // CsvSet
            else if (queryItem.tableCode.Equals("CsvSet"))
            {
                // coded csv file
                wasSpecialTable = true;
                // CsvSet calls the dataset handler with the final flag true, and honours
                // IgnoreErrors.
                ProcessSystem qProcessSystem = new ProcessSystem(this);
                if (!qProcessSystem._SystemDefineDataset(userSessionID, queryItem, queryMainDetails, true))
                {
                    // With IgnoreErrors set, a failure becomes an empty success with a header
                    // built from the visible outputs.
                    if (bIgnoreErrors)
                    {
                        ExecuteSystemTablesIgnoreErrors(queryItem, queryMainDetails);
                        dataResults = queryMainDetails.dataResults;
                        return true;
                    }

                    dataResults = queryMainDetails.dataResults;
                    return false;
                }

                // fix details
                if (queryMainDetails.dataResults == null) queryMainDetails.dataResults = new galrarix.Query.Data.Results();
                if (dataResults.debug != null && queryMainDetails.dataResults.debug != null)
                    dataResults.debug.sqlCommand = queryMainDetails.dataResults.debug.sqlCommand;
                // The early return happens only with more than one row. For example, 3 rows return
                // the handler's results at once. With 0 or 1 rows, control falls through with the
                // caller's results and continueDown set to true.
                if (queryMainDetails.dataResults != null && queryMainDetails.dataResults.row != null && queryMainDetails.dataResults.row.items.Count > 1)
                {
                    dataResults = queryMainDetails.dataResults;
                    return true;
                }
            }

            // ###################################################
            // WebPageTable
            else if (queryItem.tableCode.Equals("WebPageTable"))
            {
                // web page (html) with table
                wasSpecialTable = true;
                // WebPageTable may report feedback. It always ensures a non-null row list and
                // column list on success.
                ProcessSystem qProcessSystem = new ProcessSystem(this);
                bool wasFeedback = false;
                // wasFeedback is set by the handler, and the method reads it on both the failure
                // path and the success path.
                if (!qProcessSystem._SystemWebPageListExecute(userSessionID, queryItem, queryMainDetails, out wasFeedback))
                {
                    if (bIgnoreErrors)
                    {
                        // Builds the empty header and resets the status before success is
                        // returned.
                        ExecuteSystemTablesIgnoreErrors(queryItem, queryMainDetails);

                        if (wasFeedback)
                        {
                            dataResults = queryMainDetails.dataResults;
                            return true;
                        }
                        dataResults = queryMainDetails.dataResults;
                        return true;
                    }

                    // Without IgnoreErrors, the failure is passed up with the handler's results.
                    dataResults = queryMainDetails.dataResults;
                    return false;
                }

                // fix details
                if (queryMainDetails.dataResults == null) queryMainDetails.dataResults = new galrarix.Query.Data.Results();
                // The row and column lists are created when missing, so a later fall-through never
                // meets a null list.
                if (queryMainDetails.dataResults.row == null) queryMainDetails.dataResults.row = new galrarix.Query.Data.RowList();
                // Here only the handler's debug object is checked before the SQL text is copied
                // into the caller's debug object.
                if (queryMainDetails.dataResults.debug != null) dataResults.debug.sqlCommand = queryMainDetails.dataResults.debug.sqlCommand;
                if (queryMainDetails.dataResults.column == null) queryMainDetails.dataResults.column = new galrarix.Query.Data.ColumnList();
                // A feedback result returns the handler's results at once. Otherwise control falls
                // through with the caller's results.
                if (wasFeedback)
                {
                    dataResults = queryMainDetails.dataResults;
                    return true;
                }
            }

            // ###################################################
            // Historacle Financial Data
            else if (queryItem.tableCode.Equals("FinancialDataHistYahoo"))
            {
                // FinancialDataHistYahoo copies only the handler's SQL text, and only when the
                // handler produced a debug object.
                wasSpecialTable = true;
                ProcessSystem qProcessSystem = new ProcessSystem(this);
                if (!qProcessSystem._FinancialDataHistYahooExecute(userSessionID, queryItem, queryMainDetails))
                {
                    dataResults = queryMainDetails.dataResults;
                    // On failure the handler's results go back to the caller.
                    return false;
                }

                // fix details
                if (queryMainDetails.dataResults.debug != null)
                    dataResults.debug.sqlCommand = queryMainDetails.dataResults.debug.sqlCommand;
            }

            // ###################################################
            // Historacle Financial Data
            else if (queryItem.tableCode.Equals("FinancialDataHist"))
            {
                // FinancialDataHist follows the same pattern as the Yahoo branch.
                wasSpecialTable = true;
                ProcessSystem qProcessSystem = new ProcessSystem(this);
                if (!qProcessSystem._FinancialDataHistExecute(userSessionID, queryItem, queryMainDetails))
                {
                    dataResults = queryMainDetails.dataResults;
                    // On failure the handler's results go back to the caller.
                    return false;
                }

                // fix details
                if (queryMainDetails.dataResults.debug != null)
                    dataResults.debug.sqlCommand = queryMainDetails.dataResults.debug.sqlCommand;
            }

            // ###################################################
            // SpotFX Financial Data
            else if (queryItem.tableCode.Equals("FinancialDataSpot"))
            {
                // FinancialDataSpot takes the handler's whole debug object rather than copying
                // only its SQL text.
                wasSpecialTable = true;
                ProcessSystem qProcessSystem = new ProcessSystem(this);
                if (!qProcessSystem._FinancialDataSpotExecute(userSessionID, queryItem, queryMainDetails))
                {
                    dataResults = queryMainDetails.dataResults;
                    // On failure the handler's results go back to the caller.
                    return false;
                }

                // fix details
                dataResults.debug = queryMainDetails.dataResults.debug;
            }

            // ###################################################
            // WindowsEventLog
            else if (queryItem.tableCode.Equals("WindowsEventLog"))
            {
                // Windows Event Log access
                wasSpecialTable = true;
                // WindowsEventLog replaces the caller's debug object with the handler's one, as
                // the FinancialDataSpot branch does.
                ProcessSystem qProcessSystem = new ProcessSystem(this);
                if (!qProcessSystem._WindowsEventLogExecute(userSessionID, queryItem, queryMainDetails))
                {
                    dataResults = queryMainDetails.dataResults;
                    return false;
                }

                // fix details
                dataResults.debug = queryMainDetails.dataResults.debug;
            }

            // ###################################################
            // WindowsDomain
            else if (queryItem.tableCode.Equals("WindowsDomain"))
            {
                // Windows Domain access
                wasSpecialTable = true;
                // WindowsDomain follows the same debug-replacing pattern.
                ProcessSystem qProcessSystem = new ProcessSystem(this);
                if (!qProcessSystem._WindowsDomainExecute(userSessionID, queryItem, queryMainDetails))
                {
                    dataResults = queryMainDetails.dataResults;
                    return false;
                }

                // fix details
                dataResults.debug = queryMainDetails.dataResults.debug;
            }

            // ###################################################
            // LDAP
            else if (queryItem.tableCode.Equals("LDAP"))
            {
                // Lightweight Directory Access Protocol (LDAP) access
                wasSpecialTable = true;
                // LDAP follows the same debug-replacing pattern.
                ProcessSystem qProcessSystem = new ProcessSystem(this);
                if (!qProcessSystem._LdapExecute(userSessionID, queryItem, queryMainDetails))
                {
                    dataResults = queryMainDetails.dataResults;
                    return false;
                }

                // fix details
                dataResults.debug = queryMainDetails.dataResults.debug;
            }

            // ###################################################
            // ServiceStats
            else if (queryItem.tableCode.Equals("ServiceStats"))
            {
                // ServiceStats calls no handler. It fills fixed placeholders in the prepared
                // statement with live values, then falls through.
                wasSpecialTable = true;

                // fix count
                string cmd = queryMainDetails.sqlStatement.command;
                // The today and total counters come from _core.stats and are written as plain
                // integers in place of their placeholder names.
                cmd = cmd.Replace("_TodayQueryCount", _core.stats.queryToday.count.ToString());
                cmd = cmd.Replace("_TodayQueryRowCount", _core.stats.queryToday.rowCount.ToString());
                cmd = cmd.Replace("_TodayQueryDataCount", _core.stats.queryToday.dataCount.ToString());
                cmd = cmd.Replace("_TodayQueryErrorCount", _core.stats.queryToday.errorCount.ToString());
                cmd = cmd.Replace("_TotalQueryCount", _core.stats.queryTotal.count.ToString());
                cmd = cmd.Replace("_TotalQueryRowCount", _core.stats.queryTotal.rowCount.ToString());
                cmd = cmd.Replace("_TotalQueryDataCount", _core.stats.queryTotal.dataCount.ToString());
                cmd = cmd.Replace("_TotalQueryErrorCount", _core.stats.queryTotal.errorCount.ToString());
                cmd = cmd.Replace("_TotalDays", _core.stats.queryTotal.dayCount.ToString());
                // Warnings and errors are always written as the literal 0.
                cmd = cmd.Replace("_TotalWarnings", "0");
                cmd = cmd.Replace("_TotalErrors", "0");

                // server code and desc
                string serverCode = "Localhost";
                string serverDescription = "Local";
                // Any exception while reading the environment settings is swallowed, so a missing
                // service setup never fails the query.
                try
                {
                    if(galrarix.Client.Settings.EnvironmentService.serviceItem != null)
                    {
                        serverCode = galrarix.Client.Settings.EnvironmentService.serviceItem.code;
                        serverDescription = galrarix.Client.Settings.EnvironmentService.serviceItem.description;
                    }
                }
                catch
                {
                }
                // The code and description go through QuoteProtect with a single quote before
                // being placed in the SQL.
                cmd = cmd.Replace("_ServiceCode", galrarix.Library.Data.QuoteProtect(serverCode, "'", true));
                cmd = cmd.Replace("_ServiceDescription", galrarix.Library.Data.QuoteProtect(serverDescription, "'", true));
                // The UTC start time is written as a quoted yyyy-MM-dd HH:mm:ss text literal.
                cmd = cmd.Replace("_ServiceStartTime", "'" + string.Format("{0:yyyy-MM-dd HH:mm:ss}", _core.server.timeStartedUTC) + "'");
                // Open sessions is the number of user sessions held by the server at this moment.
                cmd = cmd.Replace("_OpenUserSessions", _core.server.userSession.items.Count.ToString());
                // The rewritten text is stored back, so no placeholders remain when this method
                // falls through.
                queryMainDetails.sqlStatement.command = cmd;
            }

            // ###################################################
            // PubDashDep
            else if (queryItem.tableCode.Equals("PubDashDep"))
            {
                // PubDashDep gives the caller's own dataResults to the handler. On failure it
                // returns false without reassigning it.
                wasSpecialTable = true;

                ProcessSystem qProcessSystem = new ProcessSystem(this);
                if (!qProcessSystem._MetaPublisherDashDependencies(userSessionID, queryItem, queryMainDetails, dataResults))
                {
                    return false;
                }
            }

            //###################################################################################################
            //  SchedulerExeTask
            else if (queryItem.tableCode.Equals("SchedulerExeTask"))
            {
                // SchedulerExeTask is the only branch that passes validateMode on. It works on the
                // caller's dataResults directly.
                wasSpecialTable = true;

                ProcessSystem qProcessSystem = new ProcessSystem(this);
                if (!qProcessSystem._SystemScheduleExecuteTask(userSessionID, queryItem, validateMode, queryMainDetails, dataResults))
                {
                    return false;
                }
            }

            //###################################################################################################
            //  WritebackList
            else if (queryItem.tableCode.Equals("WritebackList"))
            {
                // WritebackList also fills the caller's dataResults directly, and falls through on
                // success.
                wasSpecialTable = true;

                ProcessSystem qProcessSystem = new ProcessSystem(this);
                if (!qProcessSystem.ExecuteWritebackTableList(userSessionID, queryItem, queryMainDetails, dataResults))
                {
                    return false;
                }
            }

            //###################################################################################################
            //  MetaTableQuery
            else if (queryItem.tableCode.Equals("DmTables"))
            {
                // DmTables always returns from this block. It hands back the handler's results and
                // never sets continueDown.
                wasSpecialTable = true;

                ProcessSystem qProcessSystem = new ProcessSystem(this);
                if (!qProcessSystem._MetaTableExecute(userSessionID, queryItem, queryMainDetails))
                {
                    dataResults = queryMainDetails.dataResults;
                    return false;
                }
                dataResults = queryMainDetails.dataResults;
                return true;
            }

            //###################################################################################################
            //  MetaWritebackQuery
            else if (queryItem.tableCode.Equals("DmWritebackMeta"))
            {
                // DmWritebackMeta returns false on failure without touching dataResults, and falls
                // through on success.
                wasSpecialTable = true;

                ProcessSystem qProcessSystem = new ProcessSystem(this);
                if (!qProcessSystem._MetaWritebackExecute(userSessionID, queryItem, queryMainDetails))
                {
                    return false;
                }
            }

            //###################################################################################################
            //  MetaPubQueryFields
            else if (queryItem.tableCode.Equals("PubQueryFieldsMeta"))
            {
                // PubQueryFieldsMeta behaves like DmWritebackMeta.
                wasSpecialTable = true;

                ProcessSystem qProcessSystem = new ProcessSystem(this);
                if (!qProcessSystem._MetaPublisherQueryFields(userSessionID, queryItem, queryMainDetails))
                {
                    return false;
                }
            }

            //###################################################################################################
            //  MetaFieldQuery
            else if (queryItem.tableCode.Equals("DmFields"))
            {
                // DmFields always returns with the handler's results, like DmTables.
                wasSpecialTable = true;

                ProcessSystem qProcessSystem = new ProcessSystem(this);
                if (!qProcessSystem._MetaFieldExecute(userSessionID, queryItem, queryMainDetails))
                {
                    dataResults = queryMainDetails.dataResults;
                    return false;
                }
                dataResults = queryMainDetails.dataResults;
                return true;
            }

            //###################################################################################################
            //  MetaDictionaryQuery
            else if (queryItem.tableCode.Equals("DmDictionary"))
            {
                // DmDictionary always returns with the handler's results, like DmTables.
                wasSpecialTable = true;

                ProcessSystem qProcessSystem = new ProcessSystem(this);
                if (!qProcessSystem._MetaDictionaryExecute(userSessionID, queryItem, queryMainDetails))
                {
                    dataResults = queryMainDetails.dataResults;
                    return false;
                }
                dataResults = queryMainDetails.dataResults;
                return true;
            }

            //###################################################################################################
            //  PbRelated
            else if (queryItem.tableCode.Equals("PbRelated"))
            {
                // PbRelated always returns with the handler's results, like DmTables.
                wasSpecialTable = true;

                ProcessSystem qProcessSystem = new ProcessSystem(this);
                if (!qProcessSystem._MetaPublisherRelatedExecute(userSessionID, queryItem, queryMainDetails))
                {
                    dataResults = queryMainDetails.dataResults;
                    return false;
                }
                dataResults = queryMainDetails.dataResults;
                return true;
            }

            //###################################################################################################
            //  ReportRow
            else if (queryItem.tableCode.Equals("ReportRow"))
            {
                // ReportRow sets up report-row processing on this Process and rewrites the
                // statement before falling through.
                wasSpecialTable = true;

                // A fresh ProcessReportRows replaces any earlier one held in _reportRows.
                this._reportRows = new ProcessReportRows();
                // Sets preLoadResults, the only change this method makes to that ref flag.
                preLoadResults = true;
                this._reportRows.StartUp(this, queryMainDetails, queryItem);
                // Options are created when missing so that totals can be switched off for report
                // rows.
                if (queryItem.options == null) queryItem.options = new Command.Options();
                queryItem.options.calcTotals = false;
                // The expand rewrites apply only when report rows and their expand part are both
                // active.
                if (_reportRows.active && _reportRows.expand.active)
                {
                    // Line numbers below 10000000 are scaled by 10000 and larger ones are kept.
                    // For example, LineNo 25 becomes 250000, while 12345678 stays as it is.
                    queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("J001.\"LineNo\" /*AdjustLineNo*/", "case when J001.\"LineNo\">=10000000 then J001.\"LineNo\" else J001.\"LineNo\"*10000 end");
                    // Category 90000 rows are now kept only when their LineCategory is not EXPAND,
                    // in either letter case. Rows in this session's expand category are added.
                    queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("J001.\"Category\"=90000", "((J001.\"Category\"=90000 and upper(J001.\"LineCategory\")<>'EXPAND') OR J001.\"Category\" =" + this._reportRows.expand.sessionCatId + ")");
                    // The cleanup deletes this session's category rows, and rows with a negative
                    // category whose FutureDate1 is on or before two days ago in local time,
                    // compared as yyyyMMdd text.
                    queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("/*ExpandCleanUp*/", "delete from \"mdReportRows\" where \"Category\"=" + this._reportRows.expand.sessionCatId + " or (\"Category\"<0 and \"FutureDate1\"<='" + string.Format("{0:yyyyMMdd}", System.DateTime.Now.AddDays(-2)) + "')");
                }
            }

            //###################################################################################################
            //  MQ
            else if (queryItem.tableCode.Equals("MTQ") && queryItem.mode == Query.QueryMode.Task)
            {
                // internal MQ database
                if (this.splitMode || this.lookupMode)
                {
                    // MTQ is handled here only in Task mode with split or lookup mode active. In
                    // every other mode it falls through.
                    wasSpecialTable = true;
                    // The first shape has a single output at "/MqCodeList". It lists one row per
                    // product whose unique code starts with "MQ".
                    if (queryItem.output.items.Count == 1 && queryItem.output.items[0].codePath.Equals("/MqCodeList"))
                    {
                        // The rows are added to the same results object that queryMainDetails
                        // holds.
                        dataResults = queryMainDetails.dataResults;
                        dataResults.column.Add(new Query.Data.ColumnItem(queryMainDetails.LanguageTextGet("Code"), "/MqCodeList"));
                        dataResults.column.Add(new Query.Data.ColumnItem(queryMainDetails.LanguageTextGet("Description"), "/MqDesc"));
                        dataResults.row = new Data.RowList();
                        foreach (galrarix.Schema.Product.Item productItem in _core.product.items)
                        {
                            // "MQSYSDM" also starts with "MQ", so those products are left out by
                            // an explicit check.
                            if (productItem.codeUnique.StartsWith("MQ") && !productItem.codeUnique.StartsWith("MQSYSDM"))
                            {
                                galrarix.Query.Data.RowItem aRowItem = new Data.RowItem();
                                // The code cell is produced by MidZ from the product's unique
                                // code, and the description cell comes from the product.
                                aRowItem.cell.Add(new Data.CellItem(galrarix.Library.Strings.MidZ(productItem.codeUnique, 2, 100)));
                                aRowItem.cell.Add(new Data.CellItem(productItem.description));
                                dataResults.row.items.Add(aRowItem);
                            }
                        }
                        return true;
                    }
                    else if (queryItem.output.items.Count == 3 && queryItem.output.items[0].codePath.Equals("/Code"))
                    {
                        // The second shape has three outputs, the first at "/Code". It lists the
                        // tables of the MQ database whose code matches the filter.
                        dataResults = queryMainDetails.dataResults;
                        dataResults.column.Add(new Query.Data.ColumnItem(queryMainDetails.LanguageTextGet("Code"), "/MqCodeList"));
                        dataResults.column.Add(new Query.Data.ColumnItem(queryMainDetails.LanguageTextGet("Title"), "/Title"));
                        dataResults.column.Add(new Query.Data.ColumnItem(queryMainDetails.LanguageTextGet("LastModified"), "/LastModified"));
                        dataResults.row = new Data.RowList();
                        // The filter value defaults to empty, so without a "/MqCodeList" filter
                        // only a database whose code is empty would match.
                        string findCode = queryItem.filter.FindCodePathValue("/MqCodeList", 0, 0, "");
                        foreach (galrarix.Schema.Product.Item productItem in _core.product.items)
                        {
                            if (productItem.codeUnique.StartsWith("MQ") && !productItem.codeUnique.StartsWith("MQSYSDM"))
                            {
                                // Products whose database is not a
                                // SellarenlisedQuery.Database.Item come back as null and are
                                // skipped.
                                SellarenlisedQuery.Database.Item mqDatabaseItem = productItem.SellarenlisedQueryDbGet() as SellarenlisedQuery.Database.Item;
                                // The code match ignores case. Every matching database contributes
                                // rows, so two matches would both add theirs.
                                if (mqDatabaseItem != null && mqDatabaseItem.code.Equals(findCode, System.StringComparison.OrdinalIgnoreCase))
                                {
                                    // A clone is loaded instead of the product's own database. It
                                    // gets this Process's _core, plus the original's connection
                                    // details, name and settings.
                                    SellarenlisedQuery.Database.Item newDatabase = mqDatabaseItem.Clone();
                                    newDatabase._core = this._core;
                                    newDatabase._conDetails = mqDatabaseItem._conDetails;
                                    newDatabase._dbName = mqDatabaseItem._dbName;
                                    newDatabase.settings = mqDatabaseItem.settings;
                                    string errorMessage = "";
                                    // When TableLoadAll returns false, that database adds no rows
                                    // and its error message is not reported.
                                    if (newDatabase.TableLoadAll(out errorMessage))
                                    {
                                        foreach (galrarix.SellarenlisedQuery.Table.Item mqTableItem in newDatabase.tables.items)
                                        {
                                            galrarix.Query.Data.RowItem aRowItem = new Data.RowItem();
                                            aRowItem.cell.Add(new Data.CellItem(mqTableItem.code));
                                            aRowItem.cell.Add(new Data.CellItem(mqTableItem.title));
                                            aRowItem.cell.Add(new Data.CellItem(mqTableItem.version.lastModified));
                                            dataResults.row.items.Add(aRowItem);
                                        }
                                    }
                                }
                            }
                        }
                        return true;
                    }
                    // Any other output shape returns the results untouched, with no columns or
                    // rows added.
                    dataResults = queryMainDetails.dataResults;
                    return true;
                }
            }
            // This is reached only by branches with no early return, including unknown table
            // codes, so it is the only place continueDown becomes true.
            continueDown = true;
            return true;
        }
        #endregion


        #region LookupExecute
        /// <summary>
        /// Runs a Lookup for queryItem and rebuilds its rows so that code, description and extra
        /// cells follow the query's outputs. Slots in a 20-entry function list record what each
        /// output position wants. The first two slots pick code or description, and later slots
        /// allow extra columns. It returns false when the lookup fails or anything throws. The
        /// Lookup's details are then copied into queryItem, or its status is set to Error.
        /// </summary>
        private bool _LookupExecute(galrarix.Query.Command.Item queryItem, System.Guid userSessionID, ref galrarix.Query.Data.Results dataResults)
        {
            try
            {
                // setup
                Lookup qLookup = new Lookup(this._core);
                // The lookup enforces filter options and uses the query's own top and top-percent
                // limits as defined.
                qLookup.filterOptionsEnforce = true;
                qLookup.filterUseTopAsDefined = true;
                qLookup.filterUseTop = queryItem.filter.top;
                qLookup.filterUseTopPercent = queryItem.filter.topPercent;
                galrarix.Query.Command.Item returnQueryItem;

                // determine code and descriptions
                string qoPath = "";
                // Stays -1 when no filter matches the looked-up code path.
                int iFoundFilter = -1;
                List<galrarix.Query.Command.OutputFunction> functions = new List<Command.OutputFunction>();
                // Twenty slots start as None. Slot 0 and slot 1 hold the code or description
                // choice, and later slots mark extra outputs. Outputs at position 20 or beyond are
                // ignored.
                for (int i = 0; i < 20; i++)
                {
                    functions.Add(Command.OutputFunction.None);
                }
                int iCount = -1;
                foreach (galrarix.Query.Command.OutputItem outputItem in queryItem.output.items)
                {
                    ++iCount;
                    // Outputs with a calculation function are skipped, but they still advance
                    // iCount.
                    if (outputItem.attributes.GetCalFunction() == Command.OutputCalcFunc.None)
                    {
                        // The first output with a non-empty codePath fixes qoPath. Later outputs
                        // on another path are ignored.
                        if (qoPath.Length == 0 || qoPath.Equals(outputItem.codePath))
                        {
                            if (outputItem.codePath.Length > 0)
                            {
                                qoPath = outputItem.codePath;
                                // Example: outputs on one path with functions None, LookupDesc and
                                // F give slot 0 LookupCode, slot 1 LookupDesc, and slot 2 F. None
                                // becomes LookupCode only in the first two slots.
                                if (functions[0] == Command.OutputFunction.None)
                                {
                                    functions[0] = outputItem.function;
                                    if (functions[0] == Command.OutputFunction.None)
                                        functions[0] = Command.OutputFunction.LookupCode;
                                }
                                else if (iCount > 0 && functions[1] == Command.OutputFunction.None)
                                {
                                    functions[1] = outputItem.function;
                                    if (functions[1] == Command.OutputFunction.None)
                                        functions[1] = Command.OutputFunction.LookupCode;
                                }
                                else if (iCount > 0 && iCount < functions.Count)
                                {
                                    // Later outputs store their function unchanged, so a None here
                                    // leaves the slot empty and gives no extra column.
                                    functions[iCount] = outputItem.function;
                                }
                            }
                        }
                    }
                }

                // Makes sure slot 0 always asks for the code, even when no output qualified.
                if (functions[0] == Command.OutputFunction.None) functions[0] = Command.OutputFunction.LookupCode;
                iCount = -1;
                // The last filter on qoPath wins. For example, filters on /A, /Cust and /Cust with
                // qoPath /Cust give iFoundFilter 2.
                foreach (galrarix.Query.Command.FilterItem filterItem in queryItem.filter.items)
                {
                    ++iCount;
                    if (filterItem.codePath.Equals(qoPath))
                    {
                        iFoundFilter = iCount;
                    }
                }
                // In split mode the Lookup is told to run in split mode.
                if (this.splitMode)
                {
                    qLookup.filterSplitMode = true;
                }

                // execute metaquery
                if (!qLookup.Execute(userSessionID, queryItem, iFoundFilter, out returnQueryItem))
                {
                    // The Lookup's details are copied before returning false, so queryItem carries
                    // its error state.
                    queryItem.details = returnQueryItem.details;
                    return false;
                }

                queryItem.details = returnQueryItem.details;
                // The Lookup's rows are read from its MainDetails results.
                galrarix.Query.Data.Results results = (returnQueryItem.details as galrarix.Query.Command.Objects.MainDetails).dataResults;
                // A new results object replaces the caller's, and only the Lookup's debug object
                // is kept from the source.
                dataResults = new galrarix.Query.Data.Results();
                dataResults.row = new Data.RowList();
                dataResults.column = new Data.ColumnList();
                dataResults.debug = results.debug;
                // Shared column templates are added according to the slot 0 and slot 1 choices, in
                // that order.
                galrarix.Query.Data.ColumnItem aColumnCode = new Data.ColumnItem("Lookup", "Code", Schema.Field.CalDataType.String, Schema.Field.CalDataTypeBase.String, "code");
                galrarix.Query.Data.ColumnItem aColumnDesc = new Data.ColumnItem("Lookup", "Description", Schema.Field.CalDataType.String, Schema.Field.CalDataTypeBase.String, "description");
                if (functions[0] == Command.OutputFunction.LookupCode)
                {
                    dataResults.column.items.Add(aColumnCode);
                }
                if (functions[0] == Command.OutputFunction.LookupDesc)
                {
                    dataResults.column.items.Add(aColumnDesc);
                }
                if (functions[1] == Command.OutputFunction.LookupCode)
                {
                    dataResults.column.items.Add(aColumnCode);
                }
                if (functions[1] == Command.OutputFunction.LookupDesc)
                {
                    dataResults.column.items.Add(aColumnDesc);
                }
                // Ensures extra header columns are copied only once, while the first row is
                // handled.
                bool headerAdded = false;
                foreach (galrarix.Query.Data.RowItem rowItem in results.row.items)
                {
                    galrarix.Query.Data.RowItem aRowItem = new Data.RowItem();
                    // offset becomes 1 once the description is taken from cell 1, so the extra
                    // cells start after it.
                    int offset = 0;
                    if (functions[0] == Command.OutputFunction.LookupCode)
                    {
                        aRowItem.cell.Add(rowItem.cell[0]);
                    }
                    if (functions[0] == Command.OutputFunction.LookupDesc)
                    {
                        // A row with a single cell gives cell 0 as its description, and offset
                        // stays 0.
                        if (rowItem.cell.Count < 2)
                            aRowItem.cell.Add(rowItem.cell[0]);
                        else
                        {
                            aRowItem.cell.Add(rowItem.cell[1]);
                            offset = 1;
                        }
                    }
                    if (functions[1] == Command.OutputFunction.LookupCode)
                    {
                        aRowItem.cell.Add(rowItem.cell[0]);
                    }
                    if (functions[1] == Command.OutputFunction.LookupDesc)
                    {
                        if (rowItem.cell.Count < 2)
                            aRowItem.cell.Add(rowItem.cell[0]);
                        else
                        {
                            aRowItem.cell.Add(rowItem.cell[1]);
                            offset = 1;
                        }
                    }
                    // Extra cells are copied only when slot 2 holds a function.
                    if (functions[2] != Command.OutputFunction.None)
                    {
                        try
                        {
                            // Example: slots Code and Desc, 4 outputs, and row cells C, D, E, F.
                            // The row gets C, D, then offset 1 and i from 2 adds E and F, copying
                            // source columns 2 and 3.
                            for (int i = offset + 1; i < rowItem.cell.Count; i++)
                            {
                                // Stops at the number of outputs, so source cells beyond the
                                // query's outputs are dropped.
                                if (i >= queryItem.output.items.Count || i >= rowItem.cell.Count) break;
                                if (!headerAdded) dataResults.column.items.Add(results.column.items[i]);
                                aRowItem.cell.Add(rowItem.cell[i]);
                                // A row never grows past 20 cells, the size of the function list.
                                if (aRowItem.cell.Count == functions.Count) break;
                            }
                        }
                        catch
                        {
                        }
                        // Set even when the copy threw partway, so the header comes from the first
                        // row however far that row got.
                        headerAdded = true;
                    }
                    dataResults.row.Add(aRowItem);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any exception sets an Error status with the message and this method's full name,
                // then returns false.
                queryItem.status = new Query.Status.Item(Query.Status.Category.Error, "", ex.Message, this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);
                return false;
            }
        }
        #endregion
    }
}
