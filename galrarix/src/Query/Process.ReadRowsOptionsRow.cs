/*
 * Post-processes one result row after it is read, running fixed steps that all act on the row's
 * cat string, the shared MainDetails and the _evalSharedObjects flags. It blanks leading cells
 * that repeat the previous row, merges formatting text, adds the row into the grand totals held in
 * MainDetails.rowTotals, marks rows hidden by report-row logic, drops rows whose visible numeric
 * cells are all zero, and adds the row into per-group subtotals in MainDetails.rowSubTotals,
 * handing a finished subtotal to _ReadRowsOptionsTotalCreateRow when its group key changes. The
 * previous-row copy and all accumulators persist in MainDetails between calls, so rows must arrive
 * one call each, in output order; the first call creates that state. The _rowSkip flag is read by
 * the grand-total step before the hide and zero-row steps can set it, and by the subtotal step
 * after they have run.
 */
using System;
using System.Collections.Generic;

using galrarix.Query.Command.Objects;
using galrarix.Query.Data;
using galrarix.Schema;
using Field = galrarix.Schema.Field;

namespace galrarix.Query
{
public partial class Process
{
/// <summary>
/// queryItem supplies the options and the output item list, rowItem is the current row and is
/// changed in place, and rowList holds the rows already produced, indexed by the report-row start
/// and finish indexes. The loops rely on rowItem.cell, dataResults.column.items and
/// queryItem.output.items lining up by position.
/// </summary>
private void _ReadRowsOptions(Query.Command.Item queryItem, MainDetails queryMainDetails, RowList rowList, RowItem rowItem)
{
    // Clear repeating cell values
    if (queryItem.options != null && queryItem.options.clearRepeatingUpTo > 0)
    {
        // The first row only seeds the control copy. Nothing is cleared on it because there is no
        // previous row to match.
        if (queryMainDetails.rowClearRepeating == null)
        {
            queryMainDetails.rowClearRepeating = new RowTotals();
            // The control row gets one cell per current cell, holding this row's values for the
            // next call to compare against.
            for (var c = 0; c < rowItem.cell.Count; c++)
            {
                queryMainDetails.rowClearRepeating.rowItem.Add(rowItem.cell[c].value);
            }
        }
        else
        {
            // Count columns up to clearRepeatingUpTo
            var columnCountCellRepeating = 0;

            // Counts the leading run of columns whose value repeats the previous row. Example with
            // clearRepeatingUpTo 3, previous A, B, 5 and current A, C, 5: column 0 matches (count
            // 1), column 1 differs and breaks, so column 2 is never checked and the count stays 1.
            for (var c = 0; c < rowItem.cell.Count; c++)
            {

                // up to clearRepeatingUpTo
                if (c >= queryItem.options.clearRepeatingUpTo) break;

                // Count while cell values contain null or equal ...
                if (queryMainDetails.rowClearRepeating.rowItem.cell[c].value == null && rowItem.cell[c].value == null)
                {
                    // Two nulls count as a repeat. The count is set to c + 1 rather than
                    // incremented because the run always starts at column 0 and any mismatch ends
                    // the loop.
                    columnCountCellRepeating = c + 1;
                }
                else
                {
                    // Exactly one null side ends the run. This test also keeps the Equals call
                    // below from running on a null previous value.
                    if ((queryMainDetails.rowClearRepeating.rowItem.cell[c].value == null && rowItem.cell[c].value != null) ||
                        (queryMainDetails.rowClearRepeating.rowItem.cell[c].value != null && rowItem.cell[c].value == null))
                    {
                        break;
                    }
                    else if (!queryMainDetails.rowClearRepeating.rowItem.cell[c].value.Equals(rowItem.cell[c].value))
                    {
                        // Equals is the boxed value's own, so values of different runtime types,
                        // such as a decimal and an int holding the same number, do not match and
                        // end the run.
                        break;
                    }
                    else
                    {
                        columnCountCellRepeating = c + 1;
                    }
                }
            }

            // Create clear
            if (columnCountCellRepeating > 0)
            {
                // consider hidden
                var hiddenColumns = 0;
                // Hidden columns inside the run are subtracted, so the count refers to visible
                // columns. A run of 3 with column 1 hidden gives 2. Without column metadata the
                // raw count is used.
                if (queryMainDetails.dataResults != null && queryMainDetails.dataResults.column != null)
                {
                    for (var c = 0; c < queryMainDetails.dataResults.column.items.Count; c++)
                    {
                        // Only columns inside the run are looked at.
                        if (c >= columnCountCellRepeating) break;
                        if (queryMainDetails.dataResults.column.items[c].hidden) hiddenColumns++;
                    }
                    columnCountCellRepeating = columnCountCellRepeating - hiddenColumns;
                }


                // The subtraction can bring the count to zero, in which case no marker is added.
                if (columnCountCellRepeating > 0)
                {
                    // Create clear row options command
                    if (rowItem.cat.Length == 0)
                    {
                        // The marker is clear[1,N] with N the number of visible repeating columns.
                        // An empty cat starts a new _format: section.
                        rowItem.cat = "_format:clear[1," + columnCountCellRepeating + "]";
                    }
                    else
                    {
                        if (rowItem.cat.Contains("_format:"))
                        {
                            // When cat already has a _format: section the clear command is joined
                            // to it with |, so the row keeps a single format section.
                            rowItem.cat += "|clear[1," + columnCountCellRepeating + "]";
                        }
                        else
                        {
                            // Otherwise a _format: section is started after whatever cat already
                            // holds.
                            rowItem.cat += "_format:clear[1," + columnCountCellRepeating + "]";
                        }
                    }
                }
            }

            // reset control
            for (var c = 0; c < rowItem.cell.Count; c++)
            {
                // The control row is overwritten every time, so each row is compared with the row
                // directly before it, not with the first row of a run. This relies on the control
                // row having at least as many cells as the current row.
                queryMainDetails.rowClearRepeating.rowItem.cell[c].value = rowItem.cell[c].value;
            }
        }
    }

    // Custom total-row formatting text is merged into cat by the same rule as the clear marker: if
    // cat already has a _format: section, the text's own _format: prefix becomes a | separator.
    // For example, cat _format:clear[1,2] plus text _format:X gives _format:clear[1,2]|X.
    if (queryMainDetails.customTotalRowFormattingActive && queryMainDetails.customTotalRowFormattingData.Length > 0)
    {
        if (rowItem.cat.Length == 0)
        {
            rowItem.cat = queryMainDetails.customTotalRowFormattingData;
        }
        else
        {
            if (rowItem.cat.Contains("_format:"))
            {
                rowItem.cat = rowItem.cat + queryMainDetails.customTotalRowFormattingData.Replace("_format:", "|");
            }
            else
            {
                rowItem.cat = rowItem.cat + queryMainDetails.customTotalRowFormattingData;
            }
        }
    }



    // Total the original source (TRUE)
    if (queryItem.options != null && queryItem.options.calcTotals && queryMainDetails.calTotalsActive)
    {
        // Position in the parallel cell lists. It is advanced before use, so the first column is
        // 0.
        var outputListIndex = -1;

        // Total initial create
        if(queryMainDetails.rowTotals == null)
        {
            // Grand-total state is created once, on the first row that reaches this step, with one
            // accumulator cell per result column.
            queryMainDetails.rowTotals = new RowTotals();
            outputListIndex = -1;
            foreach (var field in queryMainDetails.dataResults.column.items)
            {
                outputListIndex ++;

                // Total, Average, Minimum, Maximum
                queryMainDetails.rowTotals.rowItem.Add(galrarix.Library.Types.GetNullDefaultValue(field.dataType));
                // Numeric columns start at decimal zero, so later sums stay decimal.
                if (field.dataTypeBase == Field.CalDataTypeBase.Number)
                {
                    queryMainDetails.rowTotals.rowItem.cell[outputListIndex].value = 0m;
                }
                // Min and Max need seeds that the first real value replaces. Min starts at the
                // largest value of its kind and Max at the smallest, so a numeric Min over 5 then
                // 3 goes from decimal.MaxValue to 5 to 3.
                if (field.showTotal == Field.OutputShowTotal.Min && field.dataTypeBase == Field.CalDataTypeBase.Number)
                {
                    queryMainDetails.rowTotals.rowItem.cell[outputListIndex].value = decimal.MaxValue;
                }
                else if (field.showTotal == Field.OutputShowTotal.Min && field.dataTypeBase == Field.CalDataTypeBase.Date)
                {
                    // Date columns get a far and an early date as Min and Max seeds. The Min/Max
                    // step below treats a DateTime cell as non-numeric, so these seeds take part
                    // in a formatted-string comparison.
                    queryMainDetails.rowTotals.rowItem.cell[outputListIndex].value = new DateTime(2100,1,1);
                }
                else if (field.showTotal == Field.OutputShowTotal.Min)
                {
                    // Other Min columns are seeded with the string built from this fixed code
                    // point.
                    queryMainDetails.rowTotals.rowItem.cell[outputListIndex].value = Char.ConvertFromUtf32(340813);
                }
                else if (field.showTotal == Field.OutputShowTotal.Max && field.dataTypeBase == Field.CalDataTypeBase.Number)
                {
                    queryMainDetails.rowTotals.rowItem.cell[outputListIndex].value = decimal.MinValue;
                }
                else if (field.showTotal == Field.OutputShowTotal.Max && field.dataTypeBase == Field.CalDataTypeBase.Date)
                {
                    queryMainDetails.rowTotals.rowItem.cell[outputListIndex].value = new DateTime(1901, 1, 1);
                }
                else if (field.showTotal == Field.OutputShowTotal.Max)
                {
                    // Max on other types starts from an empty string.
                    queryMainDetails.rowTotals.rowItem.cell[outputListIndex].value = "";
                }


                // Counter
                queryMainDetails.rowTotals.rowItemCount.Add(0);
                // Each column also gets a counter and two weighted-average accumulators. The two
                // accumulators hold the numerator and denominator whose ratio becomes the cell
                // value.
                queryMainDetails.rowTotals.rowItemWeightedAvgTotal.Add(0m);
                queryMainDetails.rowTotals.rowItemWeightedAvgValue.Add(0m);
            }

            // Total format
            queryMainDetails.rowTotals.rowItem.cat = "{T:}";

            // total row format
            if (queryMainDetails.customTotalRowFormattingActive)
            {
                // With custom total formatting, a default style is written first.
                // CustomTotalRowFormattingCatMetaSet then receives cat by ref for the Total level,
                // so it can rewrite the string in place.
                queryMainDetails.rowTotals.rowItem.cat += "_format:fcolor[0,0]=black|fweight[0,0]=bold|bcolor[0,0]=#D1E6EC";
                queryItem.output.CustomTotalRowFormattingCatMetaSet(Query.Command.OutputFormatTotalRowItem.Level.Total, ref queryMainDetails.rowTotals.rowItem.cat);


            }
            else if (App.ID == App.AppID.Excel || App.ID == App.AppID.Excel || App.ID == App.AppID.Excel || App.ID == App.AppID.Excel)
            {
                // Without custom formatting, only bold is added, and only under this App.ID
                // condition.
                queryMainDetails.rowTotals.rowItem.cat += "_format:fweight[0,0]=bold";
            }
        }

        // Rows already flagged for skipping add nothing here. The hide and zero-row steps below
        // set the flag only later in the same call, and the zero-row step takes back part of what
        // was added.
        if (_evalSharedObjects._rowSkip == false)
        {
            // Counts rows that reached the grand-total step.
            queryMainDetails.rowTotals.rowCount++;

            // we place the other totals
            outputListIndex = -1;
            // Stays false unless some column contributes to a total. It is checked after the loop.
            var calculatedTotals = false;
            // Walks the output items but reads column metadata and cells by the same index, so all
            // three lists must line up.
            foreach (var item in queryItem.output.items)
            {
                outputListIndex++;

                // showTotal is read from the column metadata, while the data type test below reads
                // the output item.
                if (queryMainDetails.dataResults.column.items[outputListIndex].showTotal != Field.OutputShowTotal.None)
                {
                    var showTotal = queryMainDetails.dataResults.column.items[outputListIndex].showTotal;

                    // Auto and Average apply only to Decimal columns. Any other type is summed, so
                    // an Integer column set to Average is treated as Sum.
                    if(showTotal == Field.OutputShowTotal.Auto || showTotal == Field.OutputShowTotal.Average)
                    {
                        if (item.dataType != Field.CalDataType.Decimal)
                        {
                            showTotal = Field.OutputShowTotal.Sum;
                        }
                    }
                    switch (showTotal)
                    {
                        case Field.OutputShowTotal.Sum:
                        case Field.OutputShowTotal.Average:
                            // Null cells are ignored for sums and averages and do not set
                            // calculatedTotals.
                            if (rowItem.cell[outputListIndex].value != null)
                            {
                                calculatedTotals = true;

                                var isAvgWeightedCalculated = false;
                                // A weighted-average entry whose outputIndex matches this column
                                // replaces the simple sum. Its total and value are added to the
                                // two accumulators, and the cell becomes their ratio. For example,
                                // total 10 with value 2, then total 30 with value 3, gives 40 / 5
                                // = 8.
                                if(_evalSharedObjects != null && _evalSharedObjects._weightAverageList != null)
                                {
                                    try
                                    {
                                        for (var waItemIndex = 0; waItemIndex < _evalSharedObjects._weightAverageList.item.Count; waItemIndex ++)
                                        {
                                            if(_evalSharedObjects._weightAverageList.item[waItemIndex].outputIndex == outputListIndex)
                                            {
                                                isAvgWeightedCalculated = true;

                                                // A null entry still marks the column as handled, so
                                                // this row adds nothing to that column at all.
                                                if (_evalSharedObjects._weightAverageList.item[waItemIndex].isNull) break;

                                                // weight average
                                                var totalToCalculate = galrarix.Library.Data.ValDecimal(queryMainDetails.rowTotals.rowItemWeightedAvgTotal.cell[outputListIndex].value) + _evalSharedObjects._weightAverageList.item[waItemIndex].total;
                                                queryMainDetails.rowTotals.rowItemWeightedAvgTotal.cell[outputListIndex].value = totalToCalculate;

                                                totalToCalculate = galrarix.Library.Data.ValDecimal(queryMainDetails.rowTotals.rowItemWeightedAvgValue.cell[outputListIndex].value) + _evalSharedObjects._weightAverageList.item[waItemIndex].value;
                                                queryMainDetails.rowTotals.rowItemWeightedAvgValue.cell[outputListIndex].value = totalToCalculate;

                                                // A zero accumulated weight leaves the earlier
                                                // result in the cell instead of dividing by zero.
                                                if (galrarix.Library.Data.ValDecimal(queryMainDetails.rowTotals.rowItemWeightedAvgValue.cell[outputListIndex].value) == 0m || queryMainDetails.rowTotals.rowItemWeightedAvgValue.cell[outputListIndex].value == null) break;

                                                // Any exception in this block is swallowed by the
                                                // catch below. If it happens after the match,
                                                // isAvgWeightedCalculated is already true and the
                                                // simple sum is skipped for this row.
                                                queryMainDetails.rowTotals.rowItem.cell[outputListIndex].value = galrarix.Library.Data.ValDecimal(queryMainDetails.rowTotals.rowItemWeightedAvgTotal.cell[outputListIndex].value) / galrarix.Library.Data.ValDecimal(queryMainDetails.rowTotals.rowItemWeightedAvgValue.cell[outputListIndex].value);
                                                break;
                                            }
                                        }
                                    }
                                    catch { }
                                }

                                // total simple
                                if (!isAvgWeightedCalculated)
                                {
                                    // Simple path: the value is added as a decimal and the
                                    // column's counter goes up. A sum and a count are kept side by
                                    // side for Average columns that were not weighted.
                                    var totalToCalculate = galrarix.Library.Data.ValDecimal(queryMainDetails.rowTotals.rowItem.cell[outputListIndex].value) + galrarix.Library.Data.ValDecimal(rowItem.cell[outputListIndex].value);
                                    queryMainDetails.rowTotals.rowItem.cell[outputListIndex].value = totalToCalculate;
                                    try
                                    {
                                        var numRowCount = galrarix.Library.Data.ValInt(queryMainDetails.rowTotals.rowItemCount.cell[outputListIndex].value);
                                        numRowCount ++;
                                        queryMainDetails.rowTotals.rowItemCount.cell[outputListIndex].value = numRowCount;
                                    }
                                    catch { }
                                }
                            }
                            break;
                        case Field.OutputShowTotal.Count:
                            // Count only increments the counter for non-null cells, but marks
                            // totals as calculated even when the cell is null.
                            if (rowItem.cell[outputListIndex].value != null)
                            {
                                try
                                {
                                    var numRowCount = galrarix.Library.Data.ValInt(queryMainDetails.rowTotals.rowItemCount.cell[outputListIndex].value);
                                    numRowCount ++;
                                    queryMainDetails.rowTotals.rowItemCount.cell[outputListIndex].value = numRowCount;
                                }
                                catch { }
                            }
                            calculatedTotals = true;
                            break;
                        // Min and Max compare the numeric types decimal, double, float, int and
                        // long as decimals, and everything else by the strings from
                        // Strings.FormatObject. Errors in either path are swallowed and leave the
                        // total unchanged.
                        case Field.OutputShowTotal.Min:
                            calculatedTotals = true;
                            try
                            {
                                if (rowItem.cell[outputListIndex].value != null)
                                { 
                                    if (rowItem.cell[outputListIndex].value is decimal || rowItem.cell[outputListIndex].value is double || rowItem.cell[outputListIndex].value is float || rowItem.cell[outputListIndex].value is int || rowItem.cell[outputListIndex].value is long)
                                    {
                                        var numValue = galrarix.Library.Data.ValDecimal(rowItem.cell[outputListIndex].value);
                                        // A seed of decimal.MaxValue followed by the values 7 and
                                        // 4 leaves 4.
                                        if (numValue < galrarix.Library.Data.ValDecimal(queryMainDetails.rowTotals.rowItem.cell[outputListIndex].value))
                                        {
                                            queryMainDetails.rowTotals.rowItem.cell[outputListIndex].value = numValue;
                                        }
                                    }
                                    else if (galrarix.Library.Strings.FormatObject(rowItem.cell[outputListIndex].value).CompareTo(galrarix.Library.Strings.FormatObject(queryMainDetails.rowTotals.rowItem.cell[outputListIndex].value)) == -1)
                                    {
                                        // Non-numeric values are stored as they are, so the total
                                        // keeps the original object, not its formatted text.
                                        queryMainDetails.rowTotals.rowItem.cell[outputListIndex].value = rowItem.cell[outputListIndex].value;
                                    }
                                }
                            }
                            catch { }
                            break;
                        // Mirror of Min: the larger value wins, with numbers seeded from
                        // decimal.MinValue.
                        case Field.OutputShowTotal.Max:
                            calculatedTotals = true;
                            try
                            {
                                if (rowItem.cell[outputListIndex].value != null)
                                { 
                                    if (rowItem.cell[outputListIndex].value is decimal || rowItem.cell[outputListIndex].value is double || rowItem.cell[outputListIndex].value is float || rowItem.cell[outputListIndex].value is int || rowItem.cell[outputListIndex].value is long)
                                    {
                                        var numValue = galrarix.Library.Data.ValDecimal(rowItem.cell[outputListIndex].value);
                                        if (numValue > galrarix.Library.Data.ValDecimal(queryMainDetails.rowTotals.rowItem.cell[outputListIndex].value))
                                        {
                                            queryMainDetails.rowTotals.rowItem.cell[outputListIndex].value = numValue;
                                        }

                                    }
                                    else if (galrarix.Library.Strings.FormatObject(rowItem.cell[outputListIndex].value).CompareTo(galrarix.Library.Strings.FormatObject(queryMainDetails.rowTotals.rowItem.cell[outputListIndex].value)) == 1)
                                    {
                                        queryMainDetails.rowTotals.rowItem.cell[outputListIndex].value = rowItem.cell[outputListIndex].value;
                                    }
                                }
                            }
                            catch { }
                            break;
                    }
                }
            }
            // If no column contributed for this row, grand totals are switched off in MainDetails.
            // Later rows then skip this step while the flag stays false, and the subtotal step
            // runs only if subtotals already exist.
            if (!calculatedTotals)
            {
                queryMainDetails.calTotalsActive = false;
            }
        }
    }

    // Hide rows
    // IF<VA_1:_==,_Boston>THEN<D>
    // options.ReportRows.hideRow = True
    if (_reportRows != null && _reportRows.active)
    {
        // isHideRow appends the <d> marker to the cat of each row in rowList from the finish index
        // down to the start index, inclusive. This happens only when both indexes from
        // _evalSharedObjects are set and reportRowsHideSection is on, and it also records
        // hiddenRowsPresent.
        if(_reportRows.isHideRow)
        {
            // too much care needs to be taken as there may be improperly opened tags
            if (_evalSharedObjects.reportRowsRowStartIndex >= 0 && _evalSharedObjects.reportRowsRowFinishIndex >= 0 && _evalSharedObjects.reportRowsHideSection)
            {
                _reportRows.hiddenRowsPresent = true;
                for (var rowIndex = _evalSharedObjects.reportRowsRowFinishIndex; rowIndex >= _evalSharedObjects.reportRowsRowStartIndex; rowIndex--)
                {
                    rowList.items[rowIndex].cat += "<d>";
                }
            }

            // A <CT:HIDE_> tag in the logic cell sets _rowSkip, so the zero-row and subtotal steps
            // below leave this row out.
            if (_reportRows.logicCell.Contains("<CT:HIDE_>"))
            {
                _evalSharedObjects._rowSkip = true;
            }
        }

        // hiddenRow
        // IF<VA_1:_==,_Boston>THEN<hiddenRow>
        if (_reportRows.isHiddenRow)
        {
            // isHiddenRow always marks the current row with <d>. The earlier range is marked too,
            // but only when the logic cell has an <LF: tag, lacks <CT:HIDDEN, and both indexes are
            // set.
            _reportRows.hiddenRowsPresent = true;
            if (_reportRows.logicCell.Contains("<LF:") && !_reportRows.logicCell.Contains("<CT:HIDDEN") && _evalSharedObjects.reportRowsRowStartIndex >= 0 && _evalSharedObjects.reportRowsRowFinishIndex >= 0)
            {
                for (var rowIndex = _evalSharedObjects.reportRowsRowFinishIndex; rowIndex >= _evalSharedObjects.reportRowsRowStartIndex; rowIndex--)
                {
                    rowList.items[rowIndex].cat += "<d>";

                }
            }
            rowItem.cat += "<d>";
        }
    }

    // Check zeroed rows
    if (queryItem.options != null && queryItem.options.hints != null && queryItem.options.hints.Length > 0 && queryItem.options.hints.Contains("<SupZeroRows>") && _evalSharedObjects._rowSkip == false)
    {
        // An exception anywhere before the flag is set at the end ends the check and keeps the
        // row.
        try
        {
            var isValid = true;
            // With report rows active, only rows whose logic cell carries one of these four CT
            // tags are checked. Other rows are never suppressed here.
            if (_reportRows != null && _reportRows.active)
            {
                if (!_reportRows.logicCell.Contains("<CT:_>") && !_reportRows.logicCell.Contains("<CT:DETAIL_>") && !_reportRows.logicCell.Contains("<CT:TOTAL_>") && !_reportRows.logicCell.Contains("<CT:SUBTOTAL_>"))
                {
                    isValid = false;
                }
            }

            var hasValue = false;
            var hasNumeric = false;
            if (isValid)
            {

                // A column takes part only if it is numeric and visible, and is either non-Integer
                // or has a total other than None and Auto. An Integer column with no total or an
                // Auto total is ignored.
                for (var newColumnsIndex = 0; newColumnsIndex < rowItem.cell.Count; newColumnsIndex++)
                {
                    if (queryMainDetails.dataResults.column.items[newColumnsIndex].dataTypeBase == Field.CalDataTypeBase.Number)
                    {
                        if (!queryMainDetails.dataResults.column.items[newColumnsIndex].hidden)
                        {
                            if (queryMainDetails.dataResults.column.items[newColumnsIndex].dataType != Field.CalDataType.Integer || (queryMainDetails.dataResults.column.items[newColumnsIndex].showTotal != Field.OutputShowTotal.None && queryMainDetails.dataResults.column.items[newColumnsIndex].showTotal != Field.OutputShowTotal.Auto))
                            {
                                hasNumeric = true;
                                // Values are rounded to four decimals first, so 0.00004 counts as
                                // zero and 0.0001 does not. A single non-zero value keeps the row.
                                if (rowItem.cell[newColumnsIndex].value != null && Math.Round(galrarix.Library.Data.ValDecimal(rowItem.cell[newColumnsIndex].value), 4) != 0)
                                {
                                    hasValue = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // The row is dropped only when at least one qualifying column exists and all of them
            // are null or zero. A row with no qualifying column is kept.
            if (hasNumeric && !hasValue)
            {
                if (!_evalSharedObjects._rowSkip && queryMainDetails.rowTotals != null)
                {
                    // The grand-total step already counted this row, so its row count is taken
                    // back. The counters of columns whose showTotal is Count or Average are also
                    // decreased, floored at zero. Accumulated sums and Min/Max values are left as
                    // they are.
                    queryMainDetails.rowTotals.rowCount--;
                    // remove the totals
                    try
                    {
                        var outputListIndex = -1;
                        foreach (var item in queryItem.output.items)
                        {
                            outputListIndex++;
                            if (queryMainDetails.dataResults.column.items[outputListIndex].showTotal != Field.OutputShowTotal.None)
                            {
                                if (queryMainDetails.dataResults.column.items[outputListIndex].showTotal == Field.OutputShowTotal.Count || queryMainDetails.dataResults.column.items[outputListIndex].showTotal == Field.OutputShowTotal.Average)
                                {
                                    var numRowCount = galrarix.Library.Data.ValInt(queryMainDetails.rowTotals.rowItemCount.cell[outputListIndex].value);
                                    numRowCount--;
                                    if (numRowCount < 0)
                                    {
                                        numRowCount = 0;
                                    }

                                    queryMainDetails.rowTotals.rowItemCount.cell[outputListIndex].value = numRowCount;
                                }
                            }
                        }
                    }
                    catch { }
                }
                // Setting _rowSkip keeps the row out of the subtotal step below.
                _evalSharedObjects._rowSkip = true;
            }
        }
        catch { }
    }

    // Calc TOTALS / SUBTOTAL
    // SUBTOTAL
    try
    {
        // Runs while grand totals are active, or whenever subtotals already exist, so it keeps
        // running after calTotalsActive is switched off. The catch at the end swallows any error
        // in this step.
        if ((queryItem.options != null && queryItem.options.calcTotals && queryMainDetails.calTotalsActive) || (queryMainDetails.rowSubTotals != null && queryMainDetails.rowSubTotals.Count > 0))
        {
            var outputListIndex = -1;

            // Subtotal definitions are built once, on first use, from the output items' sort and
            // group attributes.
            if (queryMainDetails.rowSubTotals == null)
            {
                queryMainDetails.rowSubTotals = new List<RowTotals>();

                // calculates subtotals
                for (var sSort = 10; sSort >= 1; sSort--)
                {
                    // Levels are visited from sort 10 down to 1, so deeper levels come first in
                    // rowSubTotals and are handled first on every row. Each grouped item whose
                    // absolute sort equals the level yields one subtotal, so two grouped items on
                    // one level yield two.
                    foreach (var item in queryItem.output.items)
                    {
                        if (Math.Abs(item.sort) == sSort && item.attributes.group.Length > 0)
                        {
                            var newRowToal = new RowTotals();
                            newRowToal.outputListIndex = new List<int>();
                            // <<! marks a subtotal that has not yet seen a row.
                            newRowToal.lastBuffer = "<<!";
                            outputListIndex = -1;

                            // create the subtotal
                            // find all indexes to calculate
                            foreach (var cItem in queryItem.output.items)
                            {
                                outputListIndex++;
                                // The break key is every sorted column at this level or above.
                                // Example: Region with sort 1 at index 0 and City with sort 2 at
                                // index 1, both grouped. Level 2 gets key indexes 0 and 1, level 1
                                // gets only 0, and the list holds the City subtotal before the
                                // Region one.
                                if (cItem.sort != 0 && Math.Abs(cItem.sort) <= sSort )
                                {
                                    newRowToal.outputListIndex.Add(outputListIndex);
                                }
                            }

                            outputListIndex = -1;
                            // we place the other totals
                            foreach (var field in queryMainDetails.dataResults.column.items)
                            {
                                outputListIndex++;

                                // Total, Average, Minimum, Maximum
                                newRowToal.rowItem.Add(galrarix.Library.Types.GetNullDefaultValue(field.dataType));
                                // Numeric cells start at 0 for Integer and 0m otherwise. Min and
                                // Max get no seeds here because the first row of each group
                                // overwrites them through the rowCount == 1 test.
                                if (field.dataTypeBase == Field.CalDataTypeBase.Number)
                                {
                                    if (field.dataType == Field.CalDataType.Integer)
                                        newRowToal.rowItem.cell[outputListIndex].value = 0;
                                    else
                                        newRowToal.rowItem.cell[outputListIndex].value = 0m;
                                }

                                // Counter
                                newRowToal.rowItemCount.Add(0);
                                newRowToal.rowItemWeightedAvgTotal.Add(0m);
                                newRowToal.rowItemWeightedAvgValue.Add(0m);
                            }

                            // Total format
                            {
                                string colorLevel;
                                Query.Command.OutputFormatTotalRowItem.Level level;

                                // Levels 1 to 5 each have their own background color and format
                                // level. Any higher level gets a further color but reuses the
                                // SubTotal1 level for custom formatting.
                                if (Math.Abs(sSort) == 1)
                                {
                                    colorLevel = "#FBEBDA";
                                    level = Command.OutputFormatTotalRowItem.Level.SubTotal1;
                                }
                                else if (Math.Abs(sSort) == 2)
                                {
                                    colorLevel = "#FFFFC4";
                                    level = Command.OutputFormatTotalRowItem.Level.SubTotal2;
                                }
                                else if (Math.Abs(sSort) == 3)
                                {
                                    colorLevel = "#C4FFFF";
                                    level = Command.OutputFormatTotalRowItem.Level.SubTotal3;

                                }
                                else if (Math.Abs(sSort) == 4)
                                {
                                    colorLevel = "#AFFCCB";
                                    level = Command.OutputFormatTotalRowItem.Level.SubTotal4;

                                }
                                else if (Math.Abs(sSort) == 5)
                                {
                                    colorLevel = "#EFD7FD";
                                    level = Command.OutputFormatTotalRowItem.Level.SubTotal5;
                                }
                                else
                                {
                                    colorLevel = "#F4F4CF";
                                    level = Command.OutputFormatTotalRowItem.Level.SubTotal1;
                                }

                                // cat starts with {S:n}, where n is the level, ahead of any
                                // _format: section.
                                newRowToal.rowItem.cat = "{S:" + (Math.Abs(sSort)) + "}";
                                if (queryMainDetails.customTotalRowFormattingActive)
                                {
                                    newRowToal.rowItem.cat += "_format:fcolor[0,0]=black|fweight[0,0]=bold|bcolor[0,0]=" + colorLevel;
                                    // As for the grand total, the custom formatter receives cat by
                                    // ref and the level chosen above.
                                    queryItem.output.CustomTotalRowFormattingCatMetaSet(level, ref newRowToal.rowItem.cat);

                                }
                                else if (App.ID == App.AppID.Excel || App.ID == App.AppID.Excel || App.ID == App.AppID.Excel || App.ID == App.AppID.Excel)
                                {
                                    newRowToal.rowItem.cat += "_format:fcolor[0,0]=black|fweight[0,0]=bold|bcolor[0,0]=" + colorLevel;
                                }

                                // COLLAPSE | EXPAND integration
                                if (sSort <= 4)
                                {
                                    // Levels up to 4 can add collapseUp or expandUp with the level
                                    // number, chosen by [_Coll] or [_Expd] in the group attribute.
                                    // The setting is joined to an existing _format: section with
                                    // |, or starts a new one.
                                    if (item.attributes.group.Contains("[_Coll]"))
                                    {
                                        if (newRowToal.rowItem.cat.Contains("_format:"))
                                        {
                                            newRowToal.rowItem.cat += "|collapseUp=" + sSort;
                                        }
                                        else
                                        {
                                            newRowToal.rowItem.cat += "_format:collapseUp=" + sSort;
                                        }
                                    }
                                    else if (item.attributes.group.Contains("[_Expd]"))
                                    {
                                        if (newRowToal.rowItem.cat.Contains("_format:"))
                                        {
                                            newRowToal.rowItem.cat += "|expandUp=" + sSort;
                                        }
                                        else
                                        {
                                            newRowToal.rowItem.cat += "_format:expandUp=" + sSort;
                                        }
                                    }
                                }
                            }

                            queryMainDetails.rowSubTotals.Add(newRowToal);
                        }
                    }
                }
            }

            // Skipped rows neither break groups nor add to subtotals.
            if (_evalSharedObjects._rowSkip == false)
            {

                // insert the control
                foreach (var subTotalItem in queryMainDetails.rowSubTotals)
                {
                    // The key is each key column's formatted value followed by a tab, for example
                    // East\tNorth\t. It is compared as text, so a change in any higher-level
                    // column also changes a deeper level's key.
                    var compare = "";
                    for (var c = 0; c < subTotalItem.outputListIndex.Count; c++)
                    {
                        var formmattedValue = rowItem.cell[subTotalItem.outputListIndex[c]].value;

                        compare += galrarix.Library.Strings.FormatObject(formmattedValue) + "\t";
                    }

                    // The key column at the highest position supplies the value copied into the
                    // subtotal row when a group opens.
                    outputListIndex = subTotalItem.outputListIndex[subTotalItem.outputListIndex.Count - 1];

                    // On the first row a group opens: the buffer takes the key and the subtotal's
                    // cell at that index takes this row's value, so the test below sees no change.
                    if (subTotalItem.lastBuffer.Equals("<<!"))
                    {
                        subTotalItem.rowCount = 0;
                        subTotalItem.lastBuffer = compare;
                        subTotalItem.rowItem.cell[outputListIndex].value = rowItem.cell[outputListIndex].value;
                    }

                    // A changed key closes the group, and the finished subtotal is passed to
                    // _ReadRowsOptionsTotalCreateRow before anything is reset. Because deeper
                    // levels come first, a Region change, which also changes the City key, hands
                    // over the City subtotal before the Region one.
                    if (!subTotalItem.lastBuffer.Equals(compare))
                    {
                        _ReadRowsOptionsTotalCreateRow(queryItem, queryMainDetails, rowList, subTotalItem);

                        subTotalItem.rowCount = 0;
                        subTotalItem.lastBuffer = compare;
                        // Only cells currently holding a decimal are zeroed. Other cells, such as
                        // non-numeric Min/Max values, keep their old contents until the rowCount
                        // == 1 test replaces them.
                        foreach (var cell in subTotalItem.rowItem.cell)
                        {
                            if (cell.value is decimal)
                            {
                                cell.value = 0m;
                            }
                        }
                        // Counters and both weighted accumulators are cleared for every column.
                        foreach (var cell in subTotalItem.rowItemCount.cell)
                        {
                            cell.value = 0;
                        }

                        foreach (var cell in subTotalItem.rowItemWeightedAvgTotal.cell)
                        {
                            cell.value = 0m;
                        }
                        foreach (var cell in subTotalItem.rowItemWeightedAvgValue.cell)
                        {
                            cell.value = 0m;
                        }

                        // The new group's cell at the last key index takes this row's value.
                        subTotalItem.rowItem.cell[outputListIndex].value = rowItem.cell[outputListIndex].value;
                    }
                }

                // Second pass: every subtotal takes in this row, including one just reset, so the
                // row that opened a group is its first member, with rowCount 1.
                foreach (var subTotalItem in queryMainDetails.rowSubTotals)
                {
                    subTotalItem.rowCount++;

                    // we place the other totals
                    outputListIndex = -1;
                    foreach (var field in queryItem.output.items)
                    {
                        outputListIndex++;

                        // Same column rules as the grand totals: showTotal comes from column
                        // metadata, Auto and Average on non-Decimal output items become Sum, null
                        // cells are skipped, and a matching weighted-average entry replaces the
                        // simple sum.
                        if (queryMainDetails.dataResults.column.items[outputListIndex].showTotal != Field.OutputShowTotal.None)
                        {
                            var showTotal = queryMainDetails.dataResults.column.items[outputListIndex].showTotal;

                            if (showTotal == Field.OutputShowTotal.Auto || showTotal == Field.OutputShowTotal.Average)
                            {
                                if (field.dataType != Field.CalDataType.Decimal)
                                {
                                    showTotal = Field.OutputShowTotal.Sum;
                                }
                            }

                            switch (showTotal)
                            {
                                case Field.OutputShowTotal.Sum:
                                case Field.OutputShowTotal.Average:
                                    if (rowItem.cell[outputListIndex].value != null)
                                    {
                                        var isAvgWeightedCalculated = false;
                                        if (_evalSharedObjects != null && _evalSharedObjects._weightAverageList != null)
                                        {
                                            try
                                            {
                                                for (var waItemIndex = 0; waItemIndex < _evalSharedObjects._weightAverageList.item.Count; waItemIndex++)
                                                {
                                                    if (_evalSharedObjects._weightAverageList.item[waItemIndex].outputIndex == outputListIndex)
                                                    {
                                                        isAvgWeightedCalculated = true;

                                                        if (_evalSharedObjects._weightAverageList.item[waItemIndex].isNull) break;

                                                        // weight average
                                                        var totalToCalculate = galrarix.Library.Data.ValDecimal(subTotalItem.rowItemWeightedAvgTotal.cell[outputListIndex].value) + _evalSharedObjects._weightAverageList.item[waItemIndex].total;
                                                        subTotalItem.rowItemWeightedAvgTotal.cell[outputListIndex].value = totalToCalculate;

                                                        totalToCalculate = galrarix.Library.Data.ValDecimal(subTotalItem.rowItemWeightedAvgValue.cell[outputListIndex].value) + _evalSharedObjects._weightAverageList.item[waItemIndex].value;
                                                        subTotalItem.rowItemWeightedAvgValue.cell[outputListIndex].value = totalToCalculate;

                                                        // A zero accumulated weight keeps the earlier ratio,
                                                        // as in the grand totals.
                                                        if (galrarix.Library.Data.ValDecimal(subTotalItem.rowItemWeightedAvgValue.cell[outputListIndex].value) == 0m || subTotalItem.rowItemWeightedAvgValue.cell[outputListIndex].value == null) break;

                                                        subTotalItem.rowItem.cell[outputListIndex].value = galrarix.Library.Data.ValDecimal(subTotalItem.rowItemWeightedAvgTotal.cell[outputListIndex].value) / galrarix.Library.Data.ValDecimal(subTotalItem.rowItemWeightedAvgValue.cell[outputListIndex].value);
                                                        break;
                                                    }
                                                }
                                            }
                                            catch { }
                                        }

                                        // total simple
                                        if (!isAvgWeightedCalculated)
                                        {
                                            // Sum plus counter per column. Unlike the grand-total
                                            // step, no calculatedTotals flag is kept here.
                                            var totalToCalculate = galrarix.Library.Data.ValDecimal(subTotalItem.rowItem.cell[outputListIndex].value) + galrarix.Library.Data.ValDecimal(rowItem.cell[outputListIndex].value);
                                            subTotalItem.rowItem.cell[outputListIndex].value = totalToCalculate;

                                            try
                                            {
                                                var numRowCount = galrarix.Library.Data.ValInt(subTotalItem.rowItemCount.cell[outputListIndex].value);
                                                numRowCount++;
                                                subTotalItem.rowItemCount.cell[outputListIndex].value = numRowCount;
                                            }
                                            catch { }
                                        }
                                    }
                                    break;
                                // Count only increments the counter for non-null cells.
                                case Field.OutputShowTotal.Count:
                                    try
                                    {
                                        if (rowItem.cell[outputListIndex].value != null)
                                        {
                                            var numRowCount = galrarix.Library.Data.ValInt(subTotalItem.rowItemCount.cell[outputListIndex].value);
                                            numRowCount++;
                                            subTotalItem.rowItemCount.cell[outputListIndex].value = numRowCount;

                                        }
                                    }
                                    catch { }

                                    break;
                                case Field.OutputShowTotal.Min:
                                    try
                                    {
                                        if (rowItem.cell[outputListIndex].value != null)
                                        {
                                            if (rowItem.cell[outputListIndex].value is decimal || rowItem.cell[outputListIndex].value is double || rowItem.cell[outputListIndex].value is float || rowItem.cell[outputListIndex].value is int || rowItem.cell[outputListIndex].value is long)
                                            {
                                                var numValue = galrarix.Library.Data.ValDecimal(rowItem.cell[outputListIndex].value);
                                                // rowCount == 1 takes the group's first value
                                                // outright, since subtotal Min and Max are not
                                                // seeded. Later rows replace it only if smaller, so
                                                // 7, 4, 9 in one group leaves 4.
                                                if (subTotalItem.rowCount == 1 || numValue < galrarix.Library.Data.ValDecimal(subTotalItem.rowItem.cell[outputListIndex].value))
                                                {
                                                    subTotalItem.rowItem.cell[outputListIndex].value = numValue;
                                                }
                                            }
                                            else if (subTotalItem.rowCount == 1 || galrarix.Library.Strings.FormatObject(rowItem.cell[outputListIndex].value).CompareTo(galrarix.Library.Strings.FormatObject(subTotalItem.rowItem.cell[outputListIndex].value)) == -1)
                                            {
                                                subTotalItem.rowItem.cell[outputListIndex].value = rowItem.cell[outputListIndex].value;
                                            }
                                        }
                                    }
                                    catch { }

                                    break;
                                case Field.OutputShowTotal.Max:
                                    try
                                    {
                                        if (rowItem.cell[outputListIndex].value != null)
                                        {
                                            if (rowItem.cell[outputListIndex].value is decimal || rowItem.cell[outputListIndex].value is double || rowItem.cell[outputListIndex].value is float || rowItem.cell[outputListIndex].value is int || rowItem.cell[outputListIndex].value is long)
                                            {
                                                var numValue = galrarix.Library.Data.ValDecimal(rowItem.cell[outputListIndex].value);
                                                // Mirror of Min: the first value is taken, then only
                                                // larger ones replace it, so 7, 4, 9 leaves 9.
                                                if (subTotalItem.rowCount == 1 || numValue > galrarix.Library.Data.ValDecimal(subTotalItem.rowItem.cell[outputListIndex].value))
                                                {
                                                    subTotalItem.rowItem.cell[outputListIndex].value = numValue;
                                                }

                                            }
                                            else if (subTotalItem.rowCount == 1 || galrarix.Library.Strings.FormatObject(rowItem.cell[outputListIndex].value).CompareTo(galrarix.Library.Strings.FormatObject(subTotalItem.rowItem.cell[outputListIndex].value)) == 1)
                                            {
                                                // Non-numeric values are compared by formatted text,
                                                // and the original object is stored.
                                                subTotalItem.rowItem.cell[outputListIndex].value = rowItem.cell[outputListIndex].value;
                                            }
                                        }
                                    }
                                    catch { }

                                    break;
                            }
                        }
                    }
                }
            }
        }
    }
    catch { }
}
}
}
