/*
 * Reads query result rows from an open data reader and appends union sub-queries to a parent
 * query. ReadRows drains the reader in one pass. ReadRowsBlockGet returns pages of rows and
 * enforces row and time quotas. When the reader runs out, ReadRowsBlockGet runs end-of-report
 * expressions and the onTablePostProcess event, then hands off to _UnionQueriesExecute. That
 * method steps through the parent's union items one call at a time, using a UnionDetils cursor
 * stored on the parent's MainDetails. Once that cursor exists, later ReadRowsBlockGet calls are
 * routed to _UnionQueriesReadRowsBlockGet. ReadRowStream returns one kept row per call. In every
 * reader path, a local endOfReportRead flag keeps the failure branch from firing the post-process
 * event a second time.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Xml.Serialization;
using System.Security.Permissions;
using System.Security.Principal;
using System.Windows.Forms;

using galrarix.Query.Data;
using galrarix.Query.Command;
using galrarix.Query.Command.Objects;
using galrarix.Query.Status;
using galrarix.Library;
using galrarix.Eval;



namespace galrarix.Query
{
    public partial class Process
    {
        #region Process

        /// <summary>
        /// Moves to the next runnable union item and runs it with a child Process, returning true
        /// with its results in ds. It returns false when input is invalid, when a sub-query fails
        /// (status copied to the parent), or when the list is used up; in that last case ds may
        /// hold the grand total row. Each call advances data.currentIndex, so repeated calls walk
        /// the union list in order.
        /// </summary>
        public bool _UnionQueriesExecute(Guid userSessionID, Command.Item parentQueryItem, bool preloadResults, out galrarix.Query.Data.Results ds)
        {
            // ds stays null on every early false return, so callers must null-check it and not
            // only look at the return value.
            ds = null;
            MainDetails details = parentQueryItem.details as MainDetails;
            // Declared outside the try so the catch block can name the failing union item; it
            // stays empty if the failure comes before an item is chosen.
            string queryItemCode = "";
            try
            {
                //Error Checking
                if (details == null) return false;
                // With no union or no union items there is nothing to run; false is returned
                // before any cursor state is created.
                if (parentQueryItem.union == null) return false;
                if (parentQueryItem.union.items.Count == 0) return false;

                //initialize once 
                UnionDetils data = details.union;
                // The cursor state is built only on the first call; it lives on details.union, so
                // later calls reuse it. currentIndex starts at -1 so the first increment below
                // lands on item 0 and the merge step is skipped on that first call.
                if (details.union == null)
                {
                    details.union = new UnionDetils();
                    data = details.union;
                    // The child Process shares this instance's _core and copies testMode and
                    // lookupMode, so each sub-query runs under the same modes as the parent.
                    data.process = new Process(this._core);
                    data.process.testMode = this.testMode;
                    data.process.lookupMode = this.lookupMode;
                    data.currentIndex = -1;
                    data.code = "";
                    // Holds a reference to the parent's own totals object, not a copy; totals from
                    // later items are merged into it and it is emitted as the final row.
                    data.grandRowTotals = details.rowTotals;
                    data.preloadResults = preloadResults;
                    // The value store list is handed over by reference so expressions in the
                    // sub-queries read and write the same stored values; any error while doing
                    // this is ignored.
                    try
                    {
                        //share in volume
                        if (_evalSharedObjects._valueStoreList != null)
                        {
                            data.process._evalSharedObjects._valueStoreList = _evalSharedObjects._valueStoreList;
                        }
                    }
                    catch { }
                    if (parentQueryItem.union != null)
                    {
                        // The parent union entry's totalMode decides what happens to the parent's
                        // own total row and running totals before any child rows are added.
                        galrarix.Query.Command.UnionItem parentUnionItem = parentQueryItem.union.GetParentUnionItem();
                        if (parentUnionItem != null)
                        {
                            // With either _HideTotal mode, the rows are scanned from the bottom
                            // and only the last row whose cat starts with "{T:" is removed; the
                            // break stops after the first match. For rows [data, data, {T:}total]
                            // the total row goes.
                            if (parentUnionItem.totalMode.Contains("[_HideTotalInclude]") || parentUnionItem.totalMode.Contains("[_HideTotalExclude]"))
                            {
                                //remove the last row in return
                                for (int i = details.dataResults.row.items.Count - 1; i >= 0; i--)
                                {
                                    if (details.dataResults.row.items[i].cat.Length > 0 && details.dataResults.row.items[i].cat.StartsWith("{T:"))
                                    {
                                        details.dataResults.row.items.RemoveAt(i);
                                        break;
                                    }
                                }
                            }
                            // _ShowTotalExclude zeroes rowCount and every numeric cell of both
                            // total rows, so the grand total starts from zero instead of from the
                            // parent's own figures; null and string cells are left untouched.
                            if (parentUnionItem.totalMode.Contains("[_ShowTotalExclude]") && details.rowTotals != null)
                            {
                                //resert any totals rows to (0)
                                if (details.rowTotals.rowItem != null)
                                {
                                    details.rowTotals.rowCount = 0;
                                    foreach (var item in details.rowTotals.rowItem.cell)
                                    {
                                        if (item.value != null && !(item.value is string))
                                        {
                                            // The replacement keeps the cell's numeric kind: an
                                            // int cell gets an int zero, a decimal a decimal zero
                                            // and a double a double zero; other numeric types keep
                                            // their value.
                                            if (item.value is int || item.value is Int32)
                                            {
                                                item.value = galrarix.Library.Data.ValInt(0);
                                            }
                                            else if (item.value is decimal)
                                            {
                                                item.value = galrarix.Library.Data.ValDecimal(0);
                                            }
                                            else if (item.value is double)
                                            {
                                                item.value = galrarix.Library.Data.ValDouble(0);
                                            }
                                        }
                                    }
                                }
                                // The pre-average totals row is reset the same way, and
                                // independently, since it can be present even when rowItem is
                                // null.
                                if (details.rowTotals.rowItemBeforeAverage != null)
                                {
                                    foreach (var item in details.rowTotals.rowItemBeforeAverage.cell)
                                    {
                                        if (item.value != null && !(item.value is string))
                                        {
                                            if (item.value is int || item.value is Int32)
                                            {
                                                item.value = galrarix.Library.Data.ValInt(0);
                                            }
                                            else if (item.value is decimal)
                                            {
                                                item.value = galrarix.Library.Data.ValDecimal(0);
                                            }
                                            else if (item.value is double)
                                            {
                                                item.value = galrarix.Library.Data.ValDouble(0);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                //merge previous total and next header
                if (data.currentIndex != -1)
                {
                    // From the second call on, the item that just finished has its totals merged
                    // into the grand totals when its mode is _ShowTotalInclude, _HideTotalInclude
                    // or empty. The Exclude modes skip the merge. This has to happen before
                    // currentIndex moves on.
                    if (data.totalMode.Contains("[_ShowTotalInclude]") || data.totalMode.Contains("[_HideTotalInclude]") || data.totalMode.Length == 0)
                    {
                        _UnionQueriesMergeTotal(data, false);
                    }
                }

                //next query item in the collection
                data.currentIndex++;
                // The catch covers the case where the increment has stepped past the end of the
                // list; data.code then keeps its previous value.
                try
                {
                    data.code = parentQueryItem.union.items[data.currentIndex].code;
                }
                catch { }
                // Starting at the new index, parent entries, disabled items and items without a
                // queryItem are skipped. For items [runnable, parent, disabled, runnable] after
                // item 0, the index moves 1 then 2 and stops at 3.
                for (int i = data.currentIndex; i < parentQueryItem.union.items.Count; i++)
                {
                    if (!parentQueryItem.union.items[i].IsParent() && parentQueryItem.union.items[i].enabled && parentQueryItem.union.items[i].queryItem != null) break;
                    data.currentIndex++;
                    try
                    {
                        data.code = parentQueryItem.union.items[data.currentIndex].code;
                    }
                    catch { }
                }
                // Past the last item: the grand total row, if there is one, becomes the only row
                // of ds, and false signals that no more union items remain.
                if (data.currentIndex > parentQueryItem.union.items.Count - 1)
                {
                    //add last total
                    if (data.grandRowTotals != null && data.grandRowTotals.rowItem != null)
                    {
                        ds = new Data.Results();
                        ds.row = new Data.RowList();

                        // The caption for blank total cells comes from the parent union entry; it
                        // stays empty when there is no parent entry.
                        string queryItemSysDescription = "";
                        galrarix.Query.Command.UnionItem parentUnionItem = parentQueryItem.union.GetParentUnionItem();
                        if (parentUnionItem != null)
                        {
                            queryItemSysDescription = parentUnionItem.GetCaption2();
                        }

                        //apply local caption if needed
                        int ic = -1;
                        // Cells of the grand total row are matched to column definitions by
                        // position ic. Hidden or obscured columns are skipped; if the column list
                        // is shorter, the index error is swallowed and the cell is handled anyway.
                        foreach (var item in details.union.grandRowTotals.rowItem.cell)
                        {
                            ic++;
                            //skip
                            try
                            {
                                if (details.dataResults.column.items[ic].hidden)
                                {
                                    continue;
                                }
                                if (details.dataResults.column.items[ic].attr.Contains("<cObscured:1/>"))
                                {
                                    //always bypass
                                    continue;
                                }
                            }
                            catch { }

                            // A null cell or any string cell, empty or not, counts as a caption
                            // slot and takes the parent caption.
                            bool cellIsBlank = false;
                            if (item.value == null)
                            {
                                // In the prisalin app a null cell stays null, but its format
                                // caption is still recorded in cat below.
                                if (galrarix.App.ID != galrarix.App.AppID.Cache)
                                {
                                    item.value = queryItemSysDescription;
                                }
                                cellIsBlank = true;
                            }
                            else if (item.value is string)
                            {
                                item.value = queryItemSysDescription;
                                cellIsBlank = true;
                            }
                            else if (item.value is string && item.value.ToString().Length == 0)
                            {
                                item.value = queryItemSysDescription;
                                cellIsBlank = true;
                            }

                            // Only the first blank cell is handled: both paths end with break. For
                            // ic 0 and caption "Total" on an empty cat, the cat becomes
                            // "{T:}_format:|coltext[0,0]=Total". When the marker is already
                            // present nothing is appended, so repeated calls do not duplicate it.
                            if (cellIsBlank)
                            {
                                string ic1ic2 = "[" + ic.ToString() + "," + ic.ToString() + "]";
                                //already correct
                                if (details.union.grandRowTotals.rowItem.cat.Contains("coltext" + ic1ic2))
                                {
                                    break;
                                }

                                if (details.union.grandRowTotals.rowItem.cat.Length == 0)
                                {
                                    details.union.grandRowTotals.rowItem.cat = "{T:}_format:";
                                }
                                details.union.grandRowTotals.rowItem.cat += "|coltext" + ic1ic2 + "=" + queryItemSysDescription;
                                break;
                            }
                        }

                        //ensure columns that are '_expression' and '<wa _S' show correct value
                        try
                        {
                            // Expression columns are evaluated against a clone so the real total
                            // row is not altered. Only results whose expression mentions
                            // includetotalrows, and not weightedaverage, are copied back; other
                            // cells keep their accumulated totals. Output items and cells are
                            // paired by index ii.
                            RowItem localTotalExpressionRowItem = data.grandRowTotals.rowItem.Clone();
                            _ReadRowsExpression(parentQueryItem, details, localTotalExpressionRowItem, true, false);
                            int ii = -1;
                            foreach (Command.OutputItem item in parentQueryItem.output.items)
                            {
                                ii++;
                                if (item.function == galrarix.Query.Command.OutputFunction.Expression)
                                {
                                    if (item.expression.ContainsPhrase("includetotalrows") && !item.expression.ContainsPhrase("weightedaverage"))
                                    {
                                        //set value
                                        data.grandRowTotals.rowItem.cell[ii].value = localTotalExpressionRowItem.cell[ii].value;
                                    }
                                }
                            }
                        }
                        catch { }

                        // The grandRowTotals row object itself is added to ds, not a copy.
                        ds.row.items.Add(data.grandRowTotals.rowItem);
                    }
                    // False here means the list is finished, even when ds carries the total row.
                    return false;
                }
                // Used as "code / description" in error messages and in the debug SQL headers
                // below.
                queryItemCode = parentQueryItem.union.items[data.currentIndex].code + " / " + parentQueryItem.union.items[data.currentIndex].description;
                // The stored definition is cloned so running it does not change the union item;
                // the parent's hints are then copied onto the clone's options.
                data.queryItem = parentQueryItem.union.items[data.currentIndex].queryItem.Clone();
                if (data.queryItem.options == null) data.queryItem.options = new Options();

                //copy over options
                data.queryItem.options.hints = parentQueryItem.options.hints;

                //caption
                data.totalMode = parentQueryItem.union.items[data.currentIndex].totalMode;
                // Only _HideTotalExclude turns totals off for the sub-query; every other mode
                // calculates them, since those totals may be merged into the grand total on the
                // next call.
                if (data.totalMode.Contains("[_HideTotalExclude]"))
                {
                    data.queryItem.options.calcTotals = false;
                }
                else
                {
                    data.queryItem.options.calcTotals = true;
                }
                data.queryItem.options.totalCaption = parentQueryItem.union.items[data.currentIndex].GetCaption(data.totalMode);
                data.queryItem.debug = parentQueryItem.debug;
                // The child's evaluation objects point at the parent's MainDetails, so sub-query
                // expressions can reach the parent's union state; the REST session id and
                // writeback mode follow the parent.
                data.process._evalSharedObjects._unionQueryDetails = parentQueryItem.details as Command.Objects.MainDetails;
                data.process._restUsid = this._restUsid;
                data.process.writebackMode = this.writebackMode;
                // A false return from Execute stops the union only when the child's status is
                // present and not OK. The status is moved to the parent with the union item named.
                // Setting currentIndex to 999 puts the cursor past any list shorter than 1000
                // items, so a further call goes straight to the end branch.
                if (!data.process.Execute(userSessionID, data.queryItem, data.preloadResults, out ds))
                {
                    if (data.queryItem.status != null && data.queryItem.status.category != Status.Category.OK)
                    {
                        if (parentQueryItem.status == null)
                        {
                            parentQueryItem.status = new Status.Item();
                        }
                        parentQueryItem.status = data.queryItem.status;
                        if (parentQueryItem.status.category == Status.Category.OK)
                        {
                            parentQueryItem.status.category = Status.Category.Error;
                        }
                        parentQueryItem.status.message += "\r\nCheck Union Query " + queryItemCode;
                        data.currentIndex = 999;
                        return false;
                    }
                }

                //join sql commands for debug
                if (parentQueryItem.debug)
                {
                    // In debug mode the child's SQL is appended to the parent's statement and its
                    // debug text, each piece headed by a comment naming the union item, so one
                    // trace shows every statement run.
                    if (details != null && details.sqlStatement != null)
                    {
                        MainDetails dataDetails = data.queryItem.details as MainDetails;
                        if (dataDetails != null && dataDetails.sqlStatement != null)
                        {
                            details.sqlStatement.command += "\r\n\r\n/*Query Union: " + queryItemCode + "*/\r\n\r\n" + dataDetails.sqlStatement.command;
                            if (details.dataResults != null && details.dataResults.debug != null)
                            {
                                details.dataResults.debug.sqlCommand += "\r\n\r\n/*Query Union: " + queryItemCode + "*/\r\n\r\n" + dataDetails.sqlStatement.command;
                            }
                        }
                    }
                }

                //preload rows if required
                if (!data.preloadResults)
                {
                    // When results are not preloaded, the first block of up to 200 rows is fetched
                    // from the child now, into the row list of the ds returned by Execute.
                    bool lastRowRead;
                    data.process.ReadRowsBlockGet(data.queryItem, 200, true, out lastRowRead, ref ds.row);
                }






                // The child's running totals are kept on the cursor so the next call's merge step
                // can fold them into the grand totals.
                MainDetails dataDetails2 = data.queryItem.details as MainDetails;
                if (dataDetails2 != null)
                {
                    data.rowTotals = dataDetails2.rowTotals;
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception becomes an Error status on the parent that names the union item
                // and this method; false is returned with ds in whatever state it reached.
                parentQueryItem.status = new Status.Item(Status.Category.Error, "", "Query Union:" + queryItemCode + "\r\n" + ex.Message, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Returns the next row that is not flagged as skipped; within one call the same RowItem is
        /// refilled until _ReadRow leaves _rowSkip false. Returns false at end of data, after
        /// closing the reader and firing onTablePostProcess, or on error, with the status set and
        /// rowItem null.
        /// </summary>
        public bool ReadRowStream(galrarix.Query.Command.Item queryItem, galrarix.Query.Data.RowList rowList, out galrarix.Query.Data.RowItem rowItem)
        {
            bool endOfReportRead = false;
            Command.Objects.MainDetails details = (Command.Objects.MainDetails)queryItem.details;

            try
            {
                rowItem = new galrarix.Query.Data.RowItem();

                do
                {
                    //no more data
                    if (!details.sqlStatement.dr.Read())
                    {
                        // At end of data the reader is closed before the post-process event runs;
                        // endOfReportRead records that the event has fired so the catch block does
                        // not run it again.
                        Access.DataReaderClose(details.sqlStatement.conn, details.sqlStatement.dr);

                        if (details.table.processEvents.onTablePostProcess.Active())
                        {
                            endOfReportRead = true;
                            if (_resolver != null) _resolver.processTestMode = testMode;
                            details.product.ProcessEventExecute(Schema.Process.Module.ModCategory.Custom, details.table.processEvents.onTablePostProcess, queryItem, _resolver, true, false);
                        }
                        return false;
                    }

                    // The cells of a skipped row are cleared first, so values from one read do not
                    // pile up into the next.
                    rowItem.cell.Clear();

                    _ReadRow(queryItem, rowList, rowItem, details);
                }
                while (_evalSharedObjects._rowSkip);

                return true;
            }
            catch (Exception ex)
            {
                // On error the reader is closed and the post-process event still fires, unless it
                // already ran; failures inside the event are ignored.
                queryItem.status = new Status.Item(Status.Category.Error, "", ex.Message, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                rowItem = null;
                Access.DataReaderClose(details.sqlStatement.conn, details.sqlStatement.dr);
                try
                {
                    if (details.table.processEvents.onTablePostProcess.Active() && !endOfReportRead)
                    {
                        if (_resolver != null) _resolver.processTestMode = testMode;
                        details.product.ProcessEventExecute(Schema.Process.Module.ModCategory.Custom, details.table.processEvents.onTablePostProcess, queryItem, _resolver, true, false);
                    }
                }
                catch { }
                return false;
            }
        }

        /// <summary>
        /// Returns the next page of at most blockPageSize kept rows in a new rowList. lastRowRead
        /// is false while the reader stays open. Once a union cursor exists, every call is
        /// delegated to the union block reader instead of this reader.
        /// </summary>
        public bool ReadRowsBlockGet(galrarix.Query.Command.Item queryItem, int blockPageSize, bool firstBlock, out bool lastRowRead, ref galrarix.Query.Data.RowList rowList)
        {
            Command.Objects.MainDetails details = (Command.Objects.MainDetails)queryItem.details;
            int rowCount;


            //if.parse sub
            if (queryItem.union != null && details.union != null && details.union.currentIndex >= 0)
            {
                rowList = new Data.RowList();
                return _UnionQueriesReadRowsBlockGet(queryItem, blockPageSize, firstBlock, out lastRowRead, ref rowList);
            }
            else
            {
                // A missing statement, a missing or closed reader, or a closed connection all mean
                // nothing is left to read. The call reports the last row as read and returns true,
                // keeping the caller's list or supplying an empty one.
                if (details.sqlStatement == null)
                {
                    lastRowRead = true;
                    if (rowList == null)
                    {
                        rowList = new Data.RowList();
                    }
                    return true;
                }
                else if (details.sqlStatement.dr == null)
                {
                    lastRowRead = true;
                    if (rowList == null)
                    {
                        rowList = new Data.RowList();
                    }
                    return true;
                }
                else if (details.sqlStatement.dr != null && details.sqlStatement.dr.IsClosed)
                {
                    lastRowRead = true;
                    if (rowList == null)
                    {
                        rowList = new Data.RowList();
                    }
                    return true;
                }
                else if (details.sqlStatement.conn != null && details.sqlStatement.conn.idbConnection.State == System.Data.ConnectionState.Closed)
                {
                    // The connection is closed but the reader is not, so the reader is closed here
                    // before reporting the end.
                    Access.DataReaderClose(details.sqlStatement.conn, details.sqlStatement.dr);
                    lastRowRead = true;
                    if (rowList == null)
                    {
                        rowList = new Data.RowList();
                    }
                    return true;
                }
            }

            // Every page starts from a new list; rows from earlier pages are not carried over.
            rowList = new Data.RowList();
            bool endOfReportRead = false;
            rowCount = 0;
            lastRowRead = false;

            // Quota checks run only when quotas are active and at least one limit is positive; a
            // limit of zero switches that check off.
            bool quotaActive = (_quota != null && _quota.active && (_quota.quotaQueryMaxRows > 0 || _quota.quotaQueryMaxSec > 0));

            try
            {
                Data.RowItem rowItem = null;

                while (details.sqlStatement.dr.Read())
                {
                    rowItem = new Data.RowItem();
                    _ReadRow(queryItem, rowList, rowItem, details);
                    //skip rows
                    if (!_evalSharedObjects._rowSkip)
                    {
                        // Only kept rows count toward the page. A _newRowAfter row is added
                        // through _ReadRowsRowAddAfterLogic to details.dataResults.row, not to
                        // rowList, yet it still counts. With a page size of 200 and an extra row
                        // after every read, the page ends after 100 reads.
                        rowCount++;
                        rowList.Add(rowItem);

                        if (_evalSharedObjects._newRowAfter != null)
                        {
                            rowCount++;
                            _ReadRowsRowAddAfterLogic(details.dataResults.row);
                        }

                        //quota enforcements
                        if (quotaActive)
                        {
                            if (_quota.quotaQueryMaxRows > 0)
                            {
                                // The row counter lives on _quota and is not reset per page, so
                                // the limit applies across the whole query. For system products
                                // the counter is reset to zero before throwing. The message
                                // contains " quota ", which the catch uses to keep the status text
                                // short.
                                _quota.currentQueryMaxRows++;
                                if (_quota.currentQueryMaxRows > _quota.quotaQueryMaxRows)
                                {
                                    if (details.product.IsSystem())
                                    {
                                        _quota.currentQueryMaxRows = 0;
                                    }
                                    throw new Exception("The Query row quota limit of " + _quota.quotaQueryMaxRows.ToString() + " has been exceeded. \r\nThese limits have been assigned to your account by the administrator to better manage server resources.\r\nPlease add additional query filters or restrict the existing filters to reduced the number of rows returned.");
                                }
                            }
                            if (_quota.quotaQueryMaxSec > 0)
                            {
                                // The time limit is measured from _quota.startTime and checked
                                // once per kept row, so a long gap between rows is only noticed
                                // when the next kept row arrives.
                                System.DateTime offSetTime = _quota.startTime.AddSeconds(_quota.quotaQueryMaxSec);
                                if (offSetTime.CompareTo(System.DateTime.Now) < 0)
                                {
                                    throw new Exception("The Query quota time limit of " + _quota.quotaQueryMaxSec.ToString() + " seconds has been exceeded. \r\nThese limits have been assigned to your account by the administrator to better manage server resources.\r\nPlease add additional query filters or restrict the existing filters to reduced the number of rows returned.");
                                }
                            }
                        }


                        // A full page returns true with lastRowRead false and the reader left open
                        // for the next call; only the first block gets rowList.block = new
                        // Block(1).
                        if (rowCount >= blockPageSize)
                        {
                            if (firstBlock)
                            {
                                rowList.block = new Data.Block(1);
                            }

                            if (rowItem.cell != null)
                            {
                                // The row's cat is written into a trailing cell at the position
                                // given by the column count. With 5 columns, a row with 5 cells
                                // gets cell[4] overwritten, and a row with 4 cells gets a fifth
                                // cell appended.
                                if (_includeRowCatInOutput)
                                {
                                    int colIndex = details.dataResults.column.items.Count;
                                    foreach (var item in rowList.items)
                                    {
                                        if (item.cell != null)
                                        {
                                            if (item.cell.Count >= colIndex)
                                            {
                                                item.cell[colIndex - 1].value = item.cat;
                                            }
                                            else
                                            {
                                                item.cell.Add(new galrarix.Query.Data.CellItem(item.cat));
                                            }
                                        }
                                    }
                                }
                                // Stats record the kept row count and the width of the last row
                                // read.
                                _core.stats.QueryStatsSet(false, rowCount, rowItem.cell.Count, 0);
                            }
                            return true;
                        }
                    }
                }

                //went through loop, move on to final read
                bool rowSkipAllButLast = false;
                // End-of-report work runs once, since the flag is cleared. An endofreport phrase
                // re-runs expressions and drill links on the last row read. With
                // rowskipallbutlast, if every row was skipped, that last row is added so one row
                // survives.
                if (details.expressionPostProcessActive)
                {
                    _evalSharedObjects.EndOfReport = true;
                    details.expressionPostProcessActive = false;
                    bool endOfReport = false;
                    for (int i = 0; i < queryItem.output.items.Count; i++)
                    {
                        if (queryItem.output.items[i].function == Command.OutputFunction.Expression && queryItem.output.items[i].expression != null)
                        {
                            if (queryItem.output.items[i].expression.ContainsPhrase("endofreport"))
                            {
                                endOfReport = true;
                            }
                            if (queryItem.output.items[i].expression.ContainsPhrase("rowskipallbutlast("))
                            {
                                rowSkipAllButLast = true;
                                if (rowItem!=null && rowList.items.Count <= 0)
                                {
                                    rowList.Add(rowItem);
                                }
                            }
                        }
                    }
                    if (endOfReport)
                    {
                        _ReadRowsExpression(queryItem, details, rowItem, false, false);
                        _ReadRowsDrillLink(queryItem, details, rowItem);
                    }





                    // The transpose index is reset to zero before transposing, so the transpose
                    // runs only once.
                    if (_evalSharedObjects.transposeDataFromColumnIndex >0)
                    {
                        int columnIndex = _evalSharedObjects.transposeDataFromColumnIndex;
                        _evalSharedObjects.transposeDataFromColumnIndex = 0;
                        _ReadRowsTransposeData(columnIndex, queryItem, details);
                    }


                }

                //close mqtt global
                if (_evalSharedObjects.mqttClient != null)
                {
                    // The shared MQTT client is closed at end of data, with a short pause before
                    // it is released; any failure is ignored.
                    try
                    {
                        _evalSharedObjects.mqttClientHandle = "";
                        _evalSharedObjects.mqttClient.Close();
                        System.Threading.Thread.Sleep(50);
                        _evalSharedObjects.mqttClient = null;
                    }
                    catch
                    {
                    }
                }

                // Options closing is skipped when rowskipallbutlast is in use, so the single
                // surviving row is not followed by extra rows.
                if (details.optionsActive && !rowSkipAllButLast)
                {
                    _ReadRowsOptionsClose(queryItem, details, rowList);

                    if (_evalSharedObjects._newRowAfter != null)
                    {
                        rowCount++;
                        _ReadRowsRowAddAfterLogic(details.dataResults.row);
                    }
                }

                // The reader is marked done and closed before the post-process event, which
                // records that it has fired.
                lastRowRead = true;
                Access.DataReaderClose(details.sqlStatement.conn, details.sqlStatement.dr);

                if (details.table.processEvents.onTablePostProcess.Active())
                {
                    endOfReportRead = true;
                    if (_resolver != null) _resolver.processTestMode = testMode;
                    details.product.ProcessEventExecute(Schema.Process.Module.ModCategory.Custom, details.table.processEvents.onTablePostProcess, queryItem, _resolver, true, false);
                }

                // Expressions that build or email reports, or that read the table as HTML, JSON or
                // CSV, are run with the end-of-report state; their return values are discarded
                // here.
                if (details.expressionPostProcessActive)
                {
                    _evalSharedObjects.EndOfReport = true;
                    details.expressionPostProcessActive = false;
                    for (int i = 0; i < queryItem.output.items.Count; i++)
                    {
                        if (queryItem.output.items[i].function == Command.OutputFunction.Expression && queryItem.output.items[i].expression != null)
                        {
                            bool execute = false;
                            if (queryItem.output.items[i].expression.ContainsPhraseTopic("report", "emailreport(", "[attachreport:true]"))
                            {
                                execute = true;
                            }
                            else if (queryItem.output.items[i].expression.ContainsPhraseTopic("get(", "tablehtmlget(", "tablejsonget(", "tablejsoncolumnsget(", "tablecsvget("))
                            {
                                execute = true;
                            }

                            if (execute)
                            {
                                object returnValue;
                                _ExpressionExecute(queryItem, details, queryItem.output.items[i].expression, i, out returnValue);
                            }
                        }
                    }
                }

                // The union hand-off happens only on the first pass, while details.union is still
                // null. On success the first union rows are merged into this page and lastRowRead
                // stays false, so the caller keeps asking; later calls then take the delegated
                // route at the top.
                if (queryItem.union != null && queryItem.union.Active() && details.union == null)
                {
                    galrarix.Query.Data.Results results;
                    if (_UnionQueriesExecute(details.userSession.ID, queryItem, true, out results))
                    {
                        if (results != null && results.row !=null)
                        {
                            _UnionQueriesMergeData(details, rowList, results.row, false, false);
                        }
                        if (firstBlock)
                        {
                            if (rowList.block == null) rowList.block = new Data.Block(1);
                        }
                        lastRowRead = false;
                        return true;
                    }
                    return false;
                }
                else
                {
                    // Same cat-to-trailing-cell copy as for a full page, applied to the last
                    // partial page.
                    if (_includeRowCatInOutput)
                    {
                        int colIndex = details.dataResults.column.items.Count;
                        foreach (var item in rowList.items)
                        {
                            if (item.cell != null)
                            {
                                if (item.cell.Count >= colIndex)
                                {
                                    item.cell[colIndex - 1].value = item.cat;
                                }
                                else
                                {
                                    item.cell.Add(new galrarix.Query.Data.CellItem(item.cat));
                                }
                            }
                        }
                    }

                    if (rowList != null && rowList.items != null && rowList.items.Count > 0 && rowList.items[0].cell != null)
                    {
                        _core.stats.QueryStatsSet(false, rowList.items.Count, rowList.items[0].cell.Count, 0);

                        // With the <SupTotalRow> hint, a final row whose cat contains "{T:}" is
                        // dropped; errors doing so are ignored.
                        if (queryItem.options !=null && queryItem.options.Active() && queryItem.options.hints.Contains("<SupTotalRow>"))
                        {
                            try
                            {
                                if (rowList.items[rowList.items.Count - 1].cat.Contains("{T:}"))
                                {
                                    //ignore as sub totals or not used
                                    rowList.items.RemoveAt(rowList.items.Count - 1);
                                }
                            }
                            catch { }
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                //serious error stop reading rows
                lastRowRead = true;

                // Any exception stops reading and records one error in the stats. Quota and "Sub
                // Query Error" messages are stored as they are; other messages get the SQL command
                // and the serialized query added for diagnosis.
                string extendedMessages = "";
                _core.stats.QueryStatsSet(false, 0, 0,1);

                if (ex.Message.Contains("Sub Query Error"))
                {
                    queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", ex.Message, "");
                }
                else if (ex.Message.Contains(" quota "))
                {
                    queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", ex.Message, "");
                }
                else
                {
                    extendedMessages = "ReadRowsBlockGet\r\n" + ex.Message + "\r\n\r\n" + details.sqlStatement.command + "\r\n\r\n" + queryItem.SerializeStringWrite() + "\r\n";
                    queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", extendedMessages, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                }

                // The reader is closed, and the post-process event fires only if the normal path
                // had not already run it.
                Access.DataReaderClose(details.sqlStatement.conn, details.sqlStatement.dr);
                try
                {
                    if (details.table.processEvents.onTablePostProcess.Active() && !endOfReportRead)
                    {
                        if (_resolver != null) _resolver.processTestMode = testMode;
                        details.product.ProcessEventExecute(Schema.Process.Module.ModCategory.Custom, details.table.processEvents.onTablePostProcess, queryItem, _resolver, true, false);
                    }
                }
                catch { }
            }
            return false;
        }

        /// <summary>
        /// Reads every row in one pass. With _reportRows active, skipped rows are kept but marked
        /// "&lt;d&gt;", so options closing still sees them; they are removed before the
        /// post-process event and end-of-report expressions run.
        /// </summary>
        public bool ReadRows(galrarix.Query.Command.Item queryItem, out galrarix.Query.Data.RowList rowList)
        {
            Command.Objects.MainDetails details = (Command.Objects.MainDetails)queryItem.details;
            rowList = new Data.RowList();
            bool endOfReportRead = false;

            try
            {
                // With no reader there is nothing to read, and an empty list is returned as
                // success.
                if (details.sqlStatement.dr == null) return true;

                while (details.sqlStatement.dr.Read())
                {
                    Data.RowItem rowItem = new Data.RowItem();
                    _ReadRow(queryItem, rowList, rowItem, details);
                    //skip rows
                    if (_evalSharedObjects._rowSkip)
                    {
                        if (_reportRows != null && _reportRows.active)
                        {
                            if (!rowItem.cat.Contains("<d>"))
                            {
                                rowItem.cat += "<d>";
                            }
                            _reportRows.hiddenRowsPresent = true;
                        }
                        else
                        {
                            continue;
                        }
                    }

                    rowList.Add(rowItem);

                    if (_evalSharedObjects._newRowAfter != null)
                    {
                        _ReadRowsRowAddAfterLogic(details.dataResults.row);
                    }
                }

                _core.stats.QueryStatsSet(false, rowList.items.Count, rowList.items.Count,0);

                //went through loop, move on to final read
                Access.DataReaderClose(details.sqlStatement.conn, details.sqlStatement.dr);

                // If rowskipallbutlast hid every row, the previous row kept by the evaluator is
                // added back, so the result keeps exactly one row.
                if (_evalSharedObjects._rowSkip && rowList != null && rowList.items.Count == 0 && _evalSharedObjects.PreviousRow != null)
                {
                    for (int i = 0; i < queryItem.output.items.Count; i++)
                    {
                        if (queryItem.output.items[i].function == Command.OutputFunction.Expression && queryItem.output.items[i].expression != null && queryItem.output.items[i].expression.ContainsPhrase("rowskipallbutlast("))
                        {
                            rowList.Add(_evalSharedObjects.PreviousRow);
                            break;
                        }
                    }
                }

                //last read option
                if (details.optionsActive)
                {
                    // Options closing runs after the reader is closed and sees the full list,
                    // including rows marked "<d>".
                    _ReadRowsOptionsClose(queryItem, details, rowList);
                }


                // When _rowSkipExceptForTotals is set, the {T:} and {S:1} to {S:4} markers are
                // stripped from every row's cat, so no row carries a total or subtotal marker any
                // more.
                if (_evalSharedObjects._rowSkipExceptForTotals>0)
                {
                    foreach (galrarix.Query.Data.RowItem item in rowList.items)
                    {
                        item.cat = item.cat.Replace("{T:}","").Replace("{S:1}", "").Replace("{S:2}", "").Replace("{S:3}", "").Replace("{S:4}", "");
                    }
                }


                // Rows marked "<d>" are removed from the bottom up, so removing a row does not
                // shift the indices still to be visited.
                if (_reportRows != null && _reportRows.active && _reportRows.hiddenRowsPresent)
                {
                    try
                    {
                        //delete any not required
                        for (int i = rowList.items.Count - 1; i >= 0; i--)
                        {
                            if (rowList.items[i].cat.Length>0 && rowList.items[i].cat.Contains("<d>"))
                            {
                                rowList.items.RemoveAt(i);
                            }
                        }
                    }
                    catch { }
                }


                if (details.table.processEvents.onTablePostProcess.Active())
                {
                    endOfReportRead = true;
                    if (_resolver != null) _resolver.processTestMode = testMode;
                    details.product.ProcessEventExecute(Schema.Process.Module.ModCategory.Custom, details.table.processEvents.onTablePostProcess, queryItem, _resolver, true, false);
                }

                // End-of-report expressions run once with dataResults exposed to the evaluator.
                // Table-get expressions also write their return value into CurrentRow at the
                // expression's output index i.
                if (details.expressionPostProcessActive)
                {
                    _evalSharedObjects.EndOfReport = true;
                    _evalSharedObjects.dataResults = details.dataResults;
                    details.expressionPostProcessActive = false;
                    for (int i = 0; i < queryItem.output.items.Count; i++)
                    {
                        if (queryItem.output.items[i].function == Command.OutputFunction.Expression && queryItem.output.items[i].expression != null)
                        {
                            bool execute = false;
                            bool runAgainForCell = false;
                            if (queryItem.output.items[i].expression.ContainsPhraseTopic("report", "emailreport(", "hierarchynodesremoveblanks", "[attachreport:true]"))
                            {
                                execute = true;
                            }
                            else if (queryItem.output.items[i].expression.ContainsPhraseTopic("get(", "tablehtmlget(", "tablejsonget(", "tablejsoncolumnsget(", "tablecsvget("))
                            {
                                execute = true;
                                runAgainForCell = true;
                            }

                            if (execute)
                            {
                                object returnStr;

                                try
                                {
                                    // If the current row is a total or subtotal (cat starting {T
                                    // or {S), CurrentRow is moved to the last ordinary row,
                                    // searching from the bottom, so expressions evaluate against
                                    // data.
                                    if (_evalSharedObjects.CurrentRow != null && (_evalSharedObjects.CurrentRow.cat.StartsWith("{T") || _evalSharedObjects.CurrentRow.cat.StartsWith("{S")))
                                    {
                                        for (int innerL = rowList.items.Count - 1; innerL >= 0; innerL--)
                                        {
                                            if (rowList.items[innerL].cat != null && !rowList.items[innerL].cat.StartsWith("{T") && !rowList.items[innerL].cat.StartsWith("{S"))
                                            {
                                                _evalSharedObjects.CurrentRow = rowList.items[innerL];
                                                break;
                                            }
                                        }
                                    }
                                }
                                catch { }

                                _ExpressionExecute(queryItem, details, queryItem.output.items[i].expression, i, out returnStr);
                                if (runAgainForCell)
                                {
                                    //set cell again
                                    try
                                    {
                                        _evalSharedObjects.CurrentRow.cell[i].value = returnStr;
                                    }
                                    catch { }
                                }
                            }
                        }
                    }

                    //transpose data
                    try
                    {
                        // Same one-time transpose as in the block reader; any error is ignored
                        // here.
                        if (_evalSharedObjects.transposeDataFromColumnIndex > 0)
                        {
                            int columnIndex = _evalSharedObjects.transposeDataFromColumnIndex;
                            _evalSharedObjects.transposeDataFromColumnIndex = 0;
                            _ReadRowsTransposeData(columnIndex, queryItem, details);
                        }
                    }
                    catch { }
                }

                // The cat is copied into a trailing cell at the column-count position, as in the
                // block reader.
                if (_includeRowCatInOutput)
                {
                    int colIndex = details.dataResults.column.items.Count;
                    foreach (var item in rowList.items)
                    {
                        if (item.cell != null)
                        {
                            if (item.cell.Count >= colIndex)
                            {
                                item.cell[colIndex - 1].value = item.cat;
                            }
                            else
                            {
                                item.cell.Add(new galrarix.Query.Data.CellItem(item.cat));
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // On error the status carries the SQL command, the reader is closed, and the
                // post-process event fires only if it has not already run.
                queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", ex.Message + "\r\n\r\n" + details.sqlStatement.command, this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name);
                Access.DataReaderClose(details.sqlStatement.conn, details.sqlStatement.dr);
                try
                {
                    if (details.table.processEvents.onTablePostProcess.Active() && !endOfReportRead)
                    {
                        if (_resolver != null) _resolver.processTestMode = testMode;
                        details.product.ProcessEventExecute(Schema.Process.Module.ModCategory.Custom, details.table.processEvents.onTablePostProcess, queryItem, _resolver, true, false);
                    }
                }
                catch { }
            }
            return false;
        }
    }
}
