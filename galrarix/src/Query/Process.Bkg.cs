/*
 * Builds the column list for a query result and handles work around reading rows: closing the
 * reader, merging the rows and totals of union sub-queries, and moving marked SQL blocks.
 * ReadColumns walks the query's output items in order, calling GetOutputCaption and
 * GetOutputHeader for each, and derives a data type, a trimmed format, a default total mode and a
 * tag string per column. It then resets the shared evaluation state to the start of the report.
 * For union queries, _UnionQueriesReadRowsBlockGet reads a block through the union's own Process
 * and appends it with _UnionQueriesMergeData. Once the last row is read, it adds a grand-total row
 * built up by _UnionQueriesMergeTotal. The methods share _resolver and _evalSharedObjects with the
 * rest of the class.
 */
using System;
using System.Reflection;
using galrarix.Library;
using galrarix.Query.Command;
using galrarix.Query.Command.Objects;
using galrarix.Query.Data;
using galrarix.Query.Library;
using galrarix.Schema;
using Field = galrarix.Schema.Field;

namespace galrarix.Query;

public partial class Process
{
    // --------------------------------------------------------------------- //

    public string GetOutputCaption(Item queryItem, OutputItem outputItem, bool allowHeaderGroups)
    {
        // A caption is chosen in this order: the explicit caption attribute, then the field's full
        // path caption, then "??" followed by the code path when the item has no ItemDetails. An
        // explicit caption containing "{@" or "_Expression(" is an expression and is handed to
        // Output instead of being used as text.
        if (outputItem.attributes != null && outputItem.attributes.caption.Length > 0)
        {
            if (outputItem.attributes.caption.Contains("{@") || outputItem.attributes.caption.Contains("_Expression("))
            {
                // ReadColumns passes true here, so column captions go through
                // Output._GetDescription. Other callers passing false get Output.GetCaption.
                if (allowHeaderGroups)
                {
                    return Output._GetDescription(queryItem, outputItem, false, null);
                }
                return Output.GetCaption(queryItem, outputItem);
            }

            // An empty "other" attribute marks a plain column. Its caption is returned with
            // "{_Value}" dropped, or, when there is no such placeholder, with every U+FEFF
            // character removed.
            if (outputItem.attributes.other.Length <= 0)
            {
                if (outputItem.attributes.caption.Contains("{_Value}"))
                {
                    return outputItem.attributes.caption.Replace("{_Value}", "");
                }
                return outputItem.attributes.caption.Replace('\uFEFF'.ToString(), "");
            }
            else
            {
                // For a dynamic column, the dynamic filter value fills the "{_Value}" placeholder.
                // For example, caption "Sales {_Value}" with filter value "East" gives "Sales
                // East".
                var dynamicFilterValue = outputItem.attributes.GetDynamicFilterValue();
                if (dynamicFilterValue.Length > 0)
                {
                    if (outputItem.attributes.caption.Contains("{_Value}"))
                    {
                        string withReplacements;
                        // When the caption mentions ImageText, the filter value is URL-encoded
                        // before it is substituted.
                        if (outputItem.attributes.caption.Contains("ImageText"))
                        {
                            withReplacements = Strings.UrlEncode(dynamicFilterValue);
                        }
                        else
                        {
                            withReplacements = dynamicFilterValue;
                        }

                        return outputItem.attributes.caption.Replace("{_Value}", withReplacements);
                    }
                    else if (outputItem.attributes.caption.Contains("{_Value!}"))
                    {
                        // The "{_Value!}" placeholder is only removed and is never filled with the
                        // filter value.
                        return outputItem.attributes.caption.Replace("{_Value!}", "");
                    }
                }
                // If the filter value is empty, or the caption has no placeholder, the caption
                // falls through to the field path below.
                if (outputItem.attributes.caption.Contains("{_Value}"))
                {
                    return outputItem.attributes.caption.Replace("{_Value}", "");
                }
            }
        }

        // Reached when there is no explicit caption, or when a dynamic caption kept none of the
        // placeholders handled above, for example "{_Value!}" with an empty filter value.
        if (outputItem.details is ItemDetails details)
        {
            // The resolver's current field is set to this field before the resolver is passed to
            // GetFullPathCaption.
            _resolver._fieldItem = details.field;
            var fullPathCaption =
                details.field.GetFullPathCaption(outputItem.codePath, _resolver);
            // An explicit caption still replaces the path caption here, so the steps below apply
            // to it as well.
            if (outputItem.attributes != null && outputItem.attributes.caption.Length > 0)
            {
                fullPathCaption = outputItem.attributes.caption;
            }

            // Exactly one trailing line break is stripped: the "\n" and then a "\r" just before
            // it. So "Name\r\n" becomes "Name", but "A\n\n" becomes "A\n".
            if (fullPathCaption.EndsWith("\n"))
            {
                fullPathCaption = fullPathCaption.MidZ(0, fullPathCaption.Length - 1);
                if (fullPathCaption.EndsWith("\r"))
                {
                    fullPathCaption = fullPathCaption.MidZ(0, fullPathCaption.Length - 1);
                }
            }

            // A dynamic column returns its filter value rather than its caption. If any output
            // item of the query has a dynamic group, a group-0 item returns "filter\ncaption"
            // (e.g. "East\nSales"), and an item in a group returns the caption alone.
            if (outputItem.attributes.other.Length > 0)
            {
                var dynamicFilterValue = outputItem.attributes.GetDynamicFilterValue();
                var isGroup = false;
                foreach (var outputItem2 in queryItem.output.items)
                {
                    if (outputItem2.attributes != null && outputItem2.attributes.GetDynamicGroup() > 0)
                    {
                        isGroup = true;
                        break;
                    }
                }

                if (isGroup)
                {
                    if (outputItem.attributes.GetDynamicGroup() == 0)
                    {
                        dynamicFilterValue += "\n" + fullPathCaption;
                    }
                    else
                    {
                        dynamicFilterValue = fullPathCaption;
                    }
                }
                return dynamicFilterValue;
            }
            return fullPathCaption;
        }

        // The "??" prefix marks an output item with no field details to take a caption from.
        return "??" + outputItem.codePath;
    }

    // --------------------------------------------------------------------- //

    public string GetOutputHeader(Item queryItem, OutputItem outputItem)
    {
        // An item with a nonempty caption takes its header from the header attribute. That header
        // goes through Output.GetCaption when it holds an expression marker. Otherwise the header
        // is the description text of the field's table, resolved through _resolver.
        if (outputItem.attributes != null && outputItem.attributes.caption.Length > 0)
        {
            if (outputItem.attributes.header.Contains("{@") || outputItem.attributes.header.Contains("_Expression("))
            {
                return Output.GetCaption(queryItem, outputItem);
            }

            return outputItem.attributes.header;
        }

        if (outputItem.details is ItemDetails details)
        {
            return details.table.description.getText(_resolver);
        }

        return "??" + outputItem.codePath;
    }

    // --------------------------------------------------------------------- //

    public bool ReadColumns(Item queryItem)
    {
        // This cast is outside the try block, so details that are not MainDetails raise an
        // exception to the caller instead of setting an error status.
        var queryMainDetails = (MainDetails) queryItem.details;

        try
        {
            // A new ColumnList replaces any earlier one and gets one ColumnItem per output item,
            // in the same order. Union total code relies on this to index columns and output items
            // by the same cell number.
            queryMainDetails.dataResults.column = new ColumnList();
            var caption = "";
            var header = "";
            foreach (var outputItem in queryItem.output.items)
            {
                var columnItem = new ColumnItem();

                caption = GetOutputCaption(queryItem, outputItem, true);
                header = GetOutputHeader(queryItem, outputItem);

                columnItem.caption = caption;
                columnItem.header = header;
                // The unique code comes from Output.GetUniqueCode, and the base type is derived
                // from the data type so that later rules can test broad kinds such as Number or
                // Date.
                columnItem.uniqueCode = Output.GetUniqueCode(outputItem, queryItem.output, true);
                columnItem.dataType = Output.GetDataType(outputItem);
                columnItem.dataTypeBase = galrarix.Library.Types.GetDataTypeBase(columnItem.dataType);
                
                // Force JSON to text
                if (columnItem.uniqueCode.Contains("_JsonRaw"))
                {
                    columnItem.dataType = Field.CalDataType.String;
                    columnItem.dataTypeBase = Field.CalDataTypeBase.String;
                }

                // itemDetails stays null for output items without details. The total rules below
                // check it before reading the field's unique and identity flags.
                ItemDetails itemDetails;
                if (outputItem.details != null)
                {
                    itemDetails = (ItemDetails) outputItem.details;
                }
                else
                {
                    itemDetails = null;
                }

                // The parsed format keeps only the parts that fit the column type. Boolean columns
                // lose the date and number parts, non-GUID strings lose date, number and period,
                // numbers lose date and period, and dates lose number and period. GUID strings and
                // other base types keep every part.
                if (outputItem.attributes.format.Length > 0)
                {
                    var format = outputItem.attributes.GetFormat();
                    if (columnItem.dataType == Field.CalDataType.Boolean)
                    {
                        format.fDate = null;
                        format.fNumber = null;
                    }
                    else
                    {
                        switch (columnItem.dataTypeBase)
                        {
                            case Field.CalDataTypeBase.String:
                                if (columnItem.dataType != Field.CalDataType.GUID)
                                {
                                    format.fDate = null;
                                    format.fNumber = null;
                                    format.fPeriod = null;
                                }
                                break;
                            case Field.CalDataTypeBase.Number:
                                format.fDate = null;
                                format.fPeriod = null;
                                break;
                            case Field.CalDataTypeBase.Date:
                                format.fNumber = null;
                                format.fPeriod = null;
                                break;
                        }
                    }

                    columnItem.format = format;
                }

                // The explicit showTotal of the output item is copied. Only the Auto value is
                // replaced by a default chosen from the output function, and every other setting
                // is kept as is.
                columnItem.showTotal = outputItem.showTotal;
                if (columnItem.showTotal == Field.OutputShowTotal.Auto ||
                    columnItem.showTotal == Field.OutputShowTotal.Auto ||
                    columnItem.showTotal == Field.OutputShowTotal.Auto)
                {
                    columnItem.showTotal = Field.OutputShowTotal.None;
                    switch (outputItem.function)
                    {
                        case OutputFunction.None:
                            // Number columns total by default only in Detail mode. The order matters: Currency
                            // excludes, Float averages, unique or identity fields exclude, and
                            // ID-like captions exclude only if Sum is still chosen.
                            if (columnItem.dataTypeBase == Field.CalDataTypeBase.Number &&
                                ((outputItem.function != OutputFunction.None && queryItem.mode == QueryMode.Writeback) ||
                                 queryItem.mode == QueryMode.Detail))
                            {
                                // Worked example in Detail mode: a Decimal column captioned "Unit
                                // Price" starts at Sum, becomes Average, and skips the caption
                                // test because it is no longer Sum. An Integer column captioned
                                // "Order ID" starts at Sum and drops to None because of its " ID"
                                // ending.
                                columnItem.showTotal = Field.OutputShowTotal.Sum;
                                if (columnItem.dataType == Field.CalDataType.Currency)
                                {
                                    columnItem.showTotal = Field.OutputShowTotal.None;
                                }

                                if (columnItem.dataType == Field.CalDataType.Decimal)
                                {
                                    columnItem.showTotal = Field.OutputShowTotal.Average;
                                }

                                if (itemDetails != null &&
                                    (itemDetails.field.isUnique || itemDetails.field.sql.isIdentity))
                                {
                                    columnItem.showTotal = Field.OutputShowTotal.None;
                                }

                                if (columnItem.showTotal == Field.OutputShowTotal.Sum &&
                                    (columnItem.caption.EndsWith(" ID", StringComparison.OrdinalIgnoreCase) ||
                                     columnItem.caption.EndsWith(" No.", StringComparison.OrdinalIgnoreCase) ||
                                     columnItem.caption.EndsWith(" No", StringComparison.OrdinalIgnoreCase) ||
                                     columnItem.caption.EndsWith("Price", StringComparison.OrdinalIgnoreCase) ||
                                     columnItem.caption.EndsWith(" Order", StringComparison.OrdinalIgnoreCase) ||
                                     columnItem.caption.EndsWith("%", StringComparison.OrdinalIgnoreCase)))
                                {
                                    columnItem.showTotal = Field.OutputShowTotal.None;
                                }
                            }
                            break;
                        // Lookup descriptions sum, Maximum and Minimum show a count, and every
                        // other function shows no total.
                        case OutputFunction.LookupDesc:
                            columnItem.showTotal = Field.OutputShowTotal.Sum;
                            break;
                        case OutputFunction.Maximum:
                        case OutputFunction.Minimum:
                            columnItem.showTotal = Field.OutputShowTotal.Count;
                            break;
                        case OutputFunction.Average:
                            columnItem.showTotal = Field.OutputShowTotal.None;
                            break;
                        case OutputFunction.CountDistinct:
                            columnItem.showTotal = Field.OutputShowTotal.None;
                            break;
                        default:
                            columnItem.showTotal = Field.OutputShowTotal.None;
                            break;
                    }
                }

                columnItem.hidden = outputItem.hidden;
                // Dynamic attributes are copied into attr, the tag string that the steps below
                // append to. A child dynamic column shows its filter value as header instead of
                // the value from GetOutputHeader.
                if (outputItem.attributes.other.Length > 0)
                {
                    columnItem.attr = outputItem.attributes.other;
                    var dynamicType = columnItem.GetDynamicType();
                    switch (dynamicType)
                    {
                        case ColumnItem.DynamicType.IsChild:
                            {
                                columnItem.header = columnItem.GetDynamicFilterValue();
                                break;
                            }
                    }
                }

                // Tags take the form "<name:value/>", so a width of 120 appends "<cWidth:120/>".
                // An obscured column gets only "<cObscured:1/>" and no width, alignment or colour
                // tags. The union grand-total step skips columns with that tag.
                if (outputItem.attributes.format is {Length: > 0})
                {
                    if (outputItem.IsObscured())
                    {
                        columnItem.attr += "<cObscured:1/>";
                    }
                    else
                    {
                        if (outputItem.attributes.GetFormatWidth() > 0)
                        {
                            var width = outputItem.attributes.GetFormatWidth();
                            if (width <= 0)
                            {
                                width = 0;
                            }

                            columnItem.attr += "<cWidth:" + width.ToString() + "/>";
                        }

                        if (outputItem.attributes.GetFormatColumnHeaderAlign().Length > 0)
                        {
                            columnItem.attr += "<cAlign:" + outputItem.attributes.GetFormatColumnHeaderAlign() +
                                               "/>";
                        }

                        if (outputItem.attributes.GetFormatBackColor().Length > 0)
                        {
                            columnItem.attr += "<cBColor:" + outputItem.attributes.GetFormatBackColor() + "/>";
                        }

                        if (outputItem.attributes.GetFormatForeColor().Length > 0)
                        {
                            columnItem.attr += "<cFColor:" + outputItem.attributes.GetFormatForeColor() + "/>";
                        }
                    }
                }

                columnItem.showNulls = outputItem.attributes.nulls;
                columnItem.group = outputItem.attributes.group;

                // A caption starting with "Group=" carries a header group on its first line, cut
                // at whichever line break (CRLF, LF or CR) comes first. An optional "|Style=" or
                // "| Style=" suffix, matched regardless of case, becomes the style. For example,
                // "Group=Q1|Style=bold\r\nSales" appends "<cHrdGrp:Q1/><cHrdSty:bold/>". The
                // column caption itself is left unchanged.
                if (columnItem.caption.StartsWith("Group="))
                {
                    var dynamicGroup = columnItem.caption;
                    var pos1 = dynamicGroup.IndexOf("\r\n");
                    var pos2 = dynamicGroup.IndexOf("\n");
                    var pos3 = dynamicGroup.IndexOf("\r");

                    var grp = dynamicGroup;
                    var style = "";

                    if (pos1 > 0)
                    {
                        grp = dynamicGroup.MidZ(0, pos1).ReplaceFirst("Group=", "");
                        dynamicGroup = dynamicGroup.MidZ(pos1 + 2);
                    }
                    else if (pos2 > 0 && (pos2 < pos3 || pos3 <= 0))
                    {
                        grp = dynamicGroup.MidZ(0, pos2).ReplaceFirst("Group=", "");
                        dynamicGroup = dynamicGroup.MidZ(pos2 + 1);
                    }
                    else if (pos3 > 0 && (pos3 < pos2 || pos2 <= 0))
                    {
                        grp = dynamicGroup.MidZ(0, pos3).ReplaceFirst("Group=", "");
                        dynamicGroup = dynamicGroup.MidZ(pos3 + 1);
                    }

                    // The style search runs on a lower-cased copy, but the cut uses the same
                    // offset on the unchanged text. So the group and style keep their own letter
                    // case.
                    if (grp.ToLower().Contains("|Style=".ToLower()))
                    {
                        var styleLoc = grp.ToLower().IndexOf("|Style=".ToLower());
                        style = grp.MidZ(styleLoc + "|Style=".Length);
                        grp = grp.MidZ(0, styleLoc).TrimEnd();
                    }
                    else if (grp.ToLower().Contains("| Style=".ToLower()))
                    {
                        var styleLoc = grp.ToLower().IndexOf("| Style=".ToLower());
                        style = grp.MidZ(styleLoc + "| Style=".Length);
                        grp = grp.MidZ(0, styleLoc).TrimEnd();
                    }

                    if (grp.Length > 0)
                    {
                        columnItem.attr += "<cHrdGrp:" + grp + "/>";
                        if (style.Length > 0)
                        {
                            columnItem.attr += "<cHrdSty:" + style + "/>";
                        }
                    }

                }

                queryMainDetails.dataResults.column.items.Add(columnItem);
            }

            // After every column is built, the shared evaluation state is set back to the start of
            // the report: the start flag is set, the row count is 1, the end flag is cleared and
            // there is no previous row.
            _evalSharedObjects.StartOfReport = true;
            _evalSharedObjects._dataRowCount = 1;
            _evalSharedObjects.EndOfReport = false;
            _evalSharedObjects.PreviousRow = null;

            return true;
        }
        catch (Exception ex)
        {
            // On any failure the error is recorded on the query status with this method's name,
            // the reader and its connection are closed, and false is returned. The column list may
            // be left partly filled.
            queryItem.status = new Status.Item(
                Status.Category.Error,
                "",
                "ReadColumns: " + ex.Message,
                GetType().FullName + "." + MethodBase.GetCurrentMethod().Name);

            Access.DataReaderClose(queryMainDetails.sqlStatement.conn, queryMainDetails.sqlStatement.dr);
            return false;
        }
    }

    // --------------------------------------------------------------------- //

    public void Close(Item queryItem)
    {
        // Close does nothing when the item, its details or its SQL statement is null. Otherwise it
        // closes the reader first and only then runs the table's post-process event, if that event
        // is active.
        if (queryItem != null)
        {
            var queryMainDetails = (MainDetails) queryItem.details;
            if (queryMainDetails != null)
            {
                if (queryMainDetails.sqlStatement != null)
                {
                    Access.DataReaderClose(queryMainDetails.sqlStatement.conn, queryMainDetails.sqlStatement.dr);

                    if (queryMainDetails.table.processEvents.onTablePostProcess.Active())
                    {
                        if (_resolver != null)
                        {
                            // The current test mode is copied onto the resolver before the event
                            // runs with it.
                            _resolver.processTestMode = testMode;
                        }
                        queryMainDetails.product.ProcessEventExecute(
                            galrarix.Schema.Process.Module.ModCategory.Custom,
                            queryMainDetails.table.processEvents.onTablePostProcess,
                            queryItem,
                            _resolver,
                            true,
                            false);
                    }
                }
            }
        }
    }

    // --------------------------------------------------------------------- //

    public bool _UnionQueriesMergeData(
        MainDetails parentMainDetails,
        RowList parentRowList,
        RowList unionRowList,
        bool isLastUnion,
        bool showGrandTotal)
    {
        // A null union list, or one without items, merges nothing and still reports success.
        if (unionRowList == null)
        {
            return true;
        }

        if (unionRowList.items == null)
        {
            return true;
        }

        // Union rows narrower than the parent are padded with nulls. Two widths are checked, first
        // the parent's first row and then the column list; when both apply, the column list wins.
        // Example: union rows of 3 cells against 5 columns get cells 3 and 4 added as null, giving
        // 5 cells. The width of the first union row is applied to every union row.
        var colCountDifferences1 = -1;
        var colCountDifferences2 = -1;
        if (parentRowList.items.Count >= 1 && unionRowList.items.Count >= 1 &&
            unionRowList.items[0].cell.Count < parentRowList.items[0].cell.Count)
        {
            colCountDifferences1 = unionRowList.items[0].cell.Count;
            colCountDifferences2 = parentRowList.items[0].cell.Count - 1;
        }

        if (parentMainDetails.dataResults.column.items.Count >= 1 && unionRowList.items.Count >= 1 &&
            unionRowList.items[0].cell.Count < parentMainDetails.dataResults.column.items.Count)
        {
            colCountDifferences1 = unionRowList.items[0].cell.Count;
            colCountDifferences2 = parentMainDetails.dataResults.column.items.Count - 1;
        }

        if (colCountDifferences1 != -1)
        {
            foreach (var rowItem in unionRowList.items)
            {
                for (var x = colCountDifferences1; x <= colCountDifferences2; x++)
                {
                    rowItem.Add(null);
                }
            }
        }

        // Check for UNION totals
        var hideTotal = false;
        // Rows whose category starts with "{T:}" are totals rows. With the "[_HideTotalInclude]"
        // mode they are dropped, unless this is the last union and the grand total is shown. Calls
        // from _UnionQueriesReadRowsBlockGet pass false for both, so with that mode they always
        // drop totals rows.
        if (parentMainDetails.union.totalMode.Contains("[_HideTotalInclude]"))
        {
            if (isLastUnion & showGrandTotal)
            {
                hideTotal = false;
            }
            else
            {
                hideTotal = true;
            }
        }

        foreach (var rowItem in unionRowList.items)
        {
            if (rowItem.cat.Length > 0 && hideTotal && rowItem.cat.StartsWith("{T:}"))
            {
                continue;
            }

            // Union rows are appended in their own order, after the rows already in the parent
            // list.
            parentRowList.Add(rowItem);
        }

        return true;
    }

    // --------------------------------------------------------------------- //

    public bool _UnionQueriesReadRowsBlockGet(
        Item queryItem,
        int blockPageSize,
        bool firstBlock,
        out bool lastRowRead,
        ref RowList rowList)
    {
        var queryMainDetails = (MainDetails) queryItem.details;

        // lastRowRead starts as true, so every early return reports that no further rows remain.
        lastRowRead = true;

        if (queryMainDetails == null)
        {
            return false;
        }
        else
        {
            if (queryMainDetails.union == null)
            {
                return false;
            }
            else
            {
                // A negative current index, or an item with no union list, leaves rowList
                // untouched and falls through to return true.
                if (queryMainDetails.union != null && queryMainDetails.union.currentIndex >= 0)
                {
                    if (queryItem.union != null)
                    {
                        try
                        {
                            var unionRowList = new RowList();
                            // The parent's details are placed in the union Process's shared
                            // objects before that Process reads a block of its own query into a
                            // new list. The union read overwrites lastRowRead.
                            queryMainDetails.union.process._evalSharedObjects._unionQueryDetails = queryMainDetails;
                            var ok = queryMainDetails.union.process.ReadRowsBlockGet(
                                queryMainDetails.union.queryItem,
                                blockPageSize,
                                firstBlock,
                                out lastRowRead,
                                ref unionRowList);

                            // With no rowList to merge into, only the union read's own result is
                            // returned. The finally block still runs and appends nothing, because
                            // it adds through a null-conditional call.
                            if (rowList != null)
                            {
                                _UnionQueriesMergeData(queryMainDetails, rowList, unionRowList, false, false);

                                if (rowList.block == null)
                                {
                                    rowList.block = new Data.Block(1);
                                }

                                // While union items remain after the current one,
                                // _UnionQueriesExecute runs for this session and its rows are
                                // merged too. Any rows it returned mark the read as not finished.
                                if (queryMainDetails.union.currentIndex < queryItem.union.items.Count - 1)
                                {
                                    if (_UnionQueriesExecute(
                                        queryMainDetails.userSession.ID,
                                        queryItem,
                                        false,
                                        out var results))
                                    {
                                        if (results != null)
                                        {
                                            if (results.row != null)
                                            {
                                                _UnionQueriesMergeData(
                                                    queryMainDetails,
                                                    rowList,
                                                    results.row,
                                                    false,
                                                    false);
                                            }
                                        }

                                        if (firstBlock)
                                        {
                                            if (rowList.block == null)
                                            {
                                                rowList.block = new Data.Block(1);
                                            }
                                        }

                                        if (results.row.items.Count > 0)
                                        {
                                            lastRowRead = false;
                                        }

                                        return true;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    return true;
                                }
                            }
                            else
                            {
                                return ok;
                            }
                        }
                        catch
                        {
                            return false;
                        }
                        finally
                        {
                            // This runs in finally, so the grand-total row is appended even when
                            // the read above threw. It also runs
                            // after the early returns from the try block.
                            if (lastRowRead)
                            {
                                // Grand totals are shown by default. A parent union item can
                                // switch them off, and its second caption supplies the label
                                // written into the total row.
                                var showGrandTotals = true;
                                var summaryHeader = "";
                                var parentUnionItem = queryItem.union.GetParentUnionItem();
                                if (parentUnionItem != null)
                                {
                                    if (!parentUnionItem.GetGrandTotalEnabled())
                                    {
                                        showGrandTotals = false;
                                    }

                                    summaryHeader = parentUnionItem.GetCaption2();
                                }

                                // The totals of the current union are folded in as the last merge
                                // when the total mode has either include marker or is empty. After
                                // that, only the first visible, non-obscured cell that is null or
                                // a string gets the label.
                                if (showGrandTotals && queryMainDetails.union.grandRowTotals != null)
                                {
                                    if (queryMainDetails.union.totalMode.Contains("[_ShowTotalInclude]") ||
                                        queryMainDetails.union.totalMode.Contains("[_HideTotalInclude]") ||
                                        queryMainDetails.union.totalMode.Length == 0)
                                    {
                                        _UnionQueriesMergeTotal(queryMainDetails.union, true);
                                    }

                                    var cur = -1;
                                    foreach (var cellItem in queryMainDetails.union.grandRowTotals.rowItem.cell)
                                    {
                                        cur++;
                                        try
                                        {
                                            // A cell index beyond the column list makes this
                                            // lookup fail. The failure is ignored, so such a cell
                                            // is still treated as visible.
                                            if (queryMainDetails.dataResults.column.items[cur].hidden)
                                            {
                                                continue;
                                            }

                                            if (queryMainDetails.dataResults.column.items[cur].attr.Contains(
                                                "<cObscured:1/>"))
                                            {
                                                continue;
                                            }
                                        }
                                        catch
                                        {
                                            // ignored
                                        }

                                        var ok = false;
                                        if (cellItem.value == null)
                                        {
                                            // In the service application a null cell stays null,
                                            // but it still counts as the labelled cell.
                                            if (App.ID != App.AppID.Service)
                                            {
                                                cellItem.value = summaryHeader;
                                            }
                                            ok = true;
                                        }
                                        else if (cellItem.value is string item)
                                        {
                                            cellItem.value = summaryHeader;
                                            ok = true;
                                        }
                                        else if (cellItem.value is string && cellItem.value.ToString().Length == 0)
                                        {
                                            cellItem.value = summaryHeader;
                                            ok = true;
                                        }

                                        if (ok)
                                        {
                                            // The label is recorded in the row category as
                                            // "|coltext[i,i]=label". An empty category first
                                            // becomes "{T:}_format:", so cell 0 labelled "Total"
                                            // gives "{T:}_format:|coltext[0,0]=Total". An existing
                                            // entry for the same index stops the loop without
                                            // adding it again.
                                            var _key = "[" + cur.ToString() + "," + cur.ToString() + "]";
                                            if (queryMainDetails.union.grandRowTotals.rowItem.cat.Contains(
                                                "coltext" + _key))
                                            {
                                                break;
                                            }

                                            if (queryMainDetails.union.grandRowTotals.rowItem.cat.Length == 0)
                                            {
                                                queryMainDetails.union.grandRowTotals.rowItem.cat = "{T:}_format:";
                                            }

                                            queryMainDetails.union.grandRowTotals.rowItem.cat +=
                                                "|coltext" + _key + "=" + summaryHeader;

                                            break;
                                        }
                                    }

                                    // The grand-total row is appended directly, not through
                                    // _UnionQueriesMergeData, so it is neither padded nor hidden
                                    // by the total mode.
                                    rowList?.items.Add(queryMainDetails.union.grandRowTotals.rowItem);
                                }
                            }
                        }
                    }
                }
            }
        }

        return true;
    }

    // --------------------------------------------------------------------- //

    public void _UnionQueriesMergeTotal(UnionDetils unionDetails, bool isLastGrandTotalRow)
    {
        // Without totals for the current union there is nothing to record or add into the grand
        // totals.
        if (unionDetails.rowTotals == null)
        {
            return;
        }

        // Add rowTotals to the list
        var rowTotals = new RowTotals
        {
            rowCount = unionDetails.rowTotals.rowCount,
            index = unionDetails.currentIndex,
            code = unionDetails.code
        };

        // Each call records one snapshot of the current union's total values in rowTotalsList,
        // tagged with the union index and code.
        foreach (var cellItem in unionDetails.rowTotals.rowItem.cell)
        {
            rowTotals.rowItem.Add(cellItem.value);
        }

        unionDetails.rowTotalsList.Add(rowTotals);

        // On the first call grandRowTotals refers to the current rowTotals object itself, not a
        // copy. That call returns before any per-cell adding or averaging.
        if (unionDetails.grandRowTotals == null)
        {
            unionDetails.grandRowTotals = unionDetails.rowTotals;
            return;
        }

        var rowCountAdded = false;
        // Cells are merged by index until either row runs out. Only cells whose grand value is
        // non-null and numeric change.
        for (var cellNo = 0; cellNo < unionDetails.grandRowTotals.rowItem.cell.Count; cellNo++)
        {
            if (unionDetails.rowTotals.rowItem == null || cellNo >= unionDetails.rowTotals.rowItem.cell.Count)
            {
                break;
            }

            if (unionDetails.grandRowTotals.rowItem.cell[cellNo].value != null &&
                galrarix.Library.Data.IsNumeric(unionDetails.grandRowTotals.rowItem.cell[cellNo].value))
            {
                if (unionDetails.grandRowTotals.rowItem.cell[cellNo].value == null)
                {
                    unionDetails.grandRowTotals.rowItem.cell[cellNo].value = 0m;
                }
                
                var ok = false;
                // A cell listed in the weighted-average list adds that entry's total and value to
                // running sums and becomes total divided by value when the value sum is nonzero.
                // Example: totals 50 then 30 against values 10 then 5 give 80/15, about 5.33. An
                // entry marked as null leaves the cell as it is but still counts as handled.
                // Errors in this step are swallowed.
                if (_evalSharedObjects != null && _evalSharedObjects._weightAverageList != null)
                {
                    try
                    {
                        for (var i = 0; i < _evalSharedObjects._weightAverageList.item.Count; i++)
                        {
                            if (_evalSharedObjects._weightAverageList.item[i].outputIndex == cellNo)
                            {
                                ok = true;
                                if (_evalSharedObjects._weightAverageList.item[i].isNull)
                                {
                                    break;
                                }

                                unionDetails.grandRowTotals.rowItemWeightedAvgTotal.cell[cellNo].value =
                                    unionDetails.grandRowTotals.rowItemWeightedAvgTotal.cell[cellNo].value
                                        .ValDecimal() + _evalSharedObjects._weightAverageList.item[i].total;

                                unionDetails.grandRowTotals.rowItemWeightedAvgValue.cell[cellNo].value =
                                    unionDetails.grandRowTotals.rowItemWeightedAvgValue.cell[cellNo].value
                                        .ValDecimal() + _evalSharedObjects._weightAverageList.item[i].value;

                                if (unionDetails.grandRowTotals.rowItemWeightedAvgValue.cell[cellNo].value.ValDecimal() !=
                                    0m &&
                                    unionDetails.grandRowTotals.rowItemWeightedAvgValue.cell[cellNo].value != null)
                                {
                                    unionDetails.grandRowTotals.rowItem.cell[cellNo].value =
                                        unionDetails.grandRowTotals.rowItemWeightedAvgTotal.cell[cellNo].value
                                            .ValDecimal() /
                                        unionDetails.grandRowTotals.rowItemWeightedAvgValue.cell[cellNo].value
                                            .ValDecimal();
                                }
                                break;
                            }
                        }
                    }
                    catch
                    {
                    }
                }

                if (!ok)
                {
                    // Average columns add the pre-average sums and the row counts. They divide
                    // only on the last merge; for example, 100 over 4 rows plus 60 over 2 rows
                    // gives 160/6, about 26.67. A zero row count gives 0, and Integer columns are
                    // then converted with ValInt.
                    if (unionDetails.queryItem.output.items[cellNo].showTotal == Field.OutputShowTotal.Average)
                    {
                        var total =
                            unionDetails.grandRowTotals.rowItemBeforeAverage.cell[cellNo].value.ValDecimal() +
                            unionDetails.rowTotals.rowItemBeforeAverage.cell[cellNo].value.ValDecimal();
                        unionDetails.grandRowTotals.rowItemBeforeAverage.cell[cellNo].value = total;

                        // The row count is added once per merge, however many Average columns
                        // there are.
                        if (!rowCountAdded)
                        {
                            unionDetails.grandRowTotals.rowCount += unionDetails.rowTotals.rowCount;
                            rowCountAdded = true;
                        }
                        
                        if (isLastGrandTotalRow)
                        {
                            if (unionDetails.grandRowTotals.rowCount != 0)
                            {
                                unionDetails.grandRowTotals.rowItem.cell[cellNo].value =
                                    unionDetails.grandRowTotals.rowItemBeforeAverage.cell[cellNo].value
                                        .ValDecimal() / unionDetails.grandRowTotals.rowCount;
                            }
                            else
                            {
                                unionDetails.grandRowTotals.rowItem.cell[cellNo].value = 0m;
                            }

                            if (unionDetails.queryItem.output.items[cellNo].dataType == Field.CalDataType.Integer)
                            {
                                unionDetails.grandRowTotals.rowItem.cell[cellNo].value =
                                    galrarix.Library.Data.ValInt(unionDetails.grandRowTotals.rowItem.cell[cellNo].value);
                            }
                        }
                    }
                    else
                    {
                        // Other columns are added as integers when the grand value is an int and
                        // as decimals otherwise. Count columns are converted back to an integer
                        // after adding.
                        if (unionDetails.grandRowTotals.rowItem.cell[cellNo].value is int or int)
                        {
                            unionDetails.grandRowTotals.rowItem.cell[cellNo].value =
                                unionDetails.grandRowTotals.rowItem.cell[cellNo].value.ValInt() +
                                unionDetails.rowTotals.rowItem.cell[cellNo].value.ValInt();
                        }
                        else
                        {
                            unionDetails.grandRowTotals.rowItem.cell[cellNo].value =
                                unionDetails.grandRowTotals.rowItem.cell[cellNo].value.ValDecimal() +
                                unionDetails.rowTotals.rowItem.cell[cellNo].value.ValDecimal();
                        }

                        if (unionDetails.queryItem.output.items[cellNo].showTotal == Field.OutputShowTotal.Count)
                        {
                            unionDetails.grandRowTotals.rowItem.cell[cellNo].value =
                                unionDetails.grandRowTotals.rowItem.cell[cellNo].value.ValInt();
                        }
                        else if (unionDetails.queryItem.output.items[cellNo].showTotal == Field.OutputShowTotal.Min)
                        {
                            unionDetails.grandRowTotals.rowItem.cell[cellNo].value =
                                unionDetails.grandRowTotals.rowItem.cell[cellNo].value;
                        }
                        else if (unionDetails.queryItem.output.items[cellNo].showTotal == Field.OutputShowTotal.Max)
                        {
                            unionDetails.grandRowTotals.rowItem.cell[cellNo].value =
                                unionDetails.grandRowTotals.rowItem.cell[cellNo].value;
                        }
                    }
                }
            }
        }
    }

    // --------------------------------------------------------------------- //

    public void _SqlMoveSqlBlock(MainDetails queryMainDetails, ref string sqlCmd)
    {
        // Text found between the top markers is moved to the start of the command, and text
        // between the bottom markers to its end, joined with CRLF. All top moves happen before any
        // bottom move.
        string sqlStatement = null;
        string segment = null;

        if (sqlCmd.Contains("/*MoveSQLBlock"))
        {
            if (sqlCmd.Contains("/*MoveSQLBlockToTopBegin*/"))
            {
                // Each pass asks Strings.FindBlock for one block, removes every occurrence of the
                // returned segment and puts the returned statement text at the top. The loop ends
                // when no block is found or after 1000 passes.
                for (var cnt = 0; cnt < 1000; cnt++)
                {
                    if (Strings.FindBlock(true, "/*MoveSQLBlockToTopBegin*/", "/*MoveSQLBlockToTopEnd*/", ref sqlCmd,
                            out segment, out sqlStatement))
                    {
                        sqlCmd = sqlStatement + "\r\n" + sqlCmd.Replace(segment, "");
                    }
                    else
                    {
                        break;
                    }
                }

                // The rewritten text is stored on the SQL statement as well as returned through
                // the ref parameter.
                queryMainDetails.sqlStatement.command = sqlCmd;
            }

            if (sqlCmd.Contains("/*MoveSQLBlockToBottomBegin*/"))
            {
                for (var cnt = 0; cnt < 1000; cnt++)
                {
                    // Blocks are moved to the bottom in the order they are found, so the block
                    // found first ends up above the ones moved after it.
                    if (Strings.FindBlock(true, "/*MoveSQLBlockToBottomBegin*/", "/*MoveSQLBlockToBottomEnd*/",
                            ref sqlCmd, out segment, out sqlStatement))
                    {
                        sqlCmd = sqlCmd.Replace(segment, "") + "\r\n" + sqlStatement;
                    }
                    else
                    {
                        break;
                    }
                }

                queryMainDetails.sqlStatement.command = sqlCmd;
            }
        }
    }
}
