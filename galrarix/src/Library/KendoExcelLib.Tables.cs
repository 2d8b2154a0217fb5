/*
 * Reads the Excel tables of the current worksheet `_ws` into `_tables` and turns them into named
 * ranges and per-column display settings. It also restyles the header, data and totals cells in
 * place. For each table it registers named ranges for the data rows and, where the totals row has
 * formulas, for each such column's total and data. It then rewrites those totals formulas to use
 * the groomed names instead of structured references. When the cell above a table holds an
 * `mdTable(` or `mdTableDL(` formula, the stored query named in that formula is loaded and
 * validated. Its outputs are matched to the table columns to fill in mappings, header colors,
 * alignment and widths. All work shares `_ws`, `_tables`, `_namedRanges`, `_storage` and
 * `_options`, and failures are reported through `ErrorAdd` rather than thrown. Two further steps
 * are separate: conditional formatting rules are only reported as unsupported, and freeze panes
 * are read from the sheet view XML into the sheet meta.
 */
using OfficeOpenXml;
using OfficeOpenXml.ConditionalFormatting.Contracts;
using OfficeOpenXml.Style;
using OfficeOpenXml.Table;
using System;
using System.Drawing;
using System.Xml;

namespace galrarix.Library
{
    public partial class KendoExcelLib
    {
        #region "***** TABLES Logic *****"
        /// <summary>
        /// Processes the tables of `_ws` one after another, and each table goes through the same
        /// fixed sequence. The sequence is: record the item, detect its formula, register named
        /// ranges, build columns, rewrite totals, link writeback columns, band rows, map query
        /// outputs, then style headers and footers. Later steps depend on earlier ones: footers
        /// read the totals formulas rewritten earlier, and headers keep colors set by the query
        /// mapping. Any exception stops all remaining tables and is reported once through
        /// `ErrorAdd`.
        /// </summary>
        public void SheetTablesLoad()
        {
            // Progress label used only in the error message; it names the sheet, table and data
            // range reached, and stays empty if the failure happens before the first table.
            string productCode = "";

            try
            {
                // Created on the first call and bound to the same `_namedRanges` list, so tables
                // from later sheets accumulate in the same collection.
                if (_tables == null)
                    _tables = new ExcelKendoUiTableList(_namedRanges);

                // A sheet without tables returns here, so the pushdown, comment and sort steps
                // after the loop do not run for it.
                if (_ws.Tables.Count == 0)
                    return;

                ExcelRange cell;
                // Shared zero-based column counter; every loop that uses it resets it to -1 first,
                // so its value never carries over between loops.
                int i = -1;

                foreach (ExcelTable table in _ws.Tables)
                {
                    // Example: a table at A1:D10 with a totals row gives header row 1, columns 1
                    // to 4, data rows 2 to 9 after the decrement below, and totals on row 10.
                    int tableRow1 = table.Address.Start.Row;
                    int tableCol1 = table.Address.Start.Column;
                    int tableCol2 = table.Address.End.Column;
                    int tableDataStartRow = table.Address.Start.Row + 1;
                    int tableDataEndRow = table.Address.End.Row;
                    if (table.ShowTotal)
                        tableDataEndRow -= 1;

                    productCode = "Sheet: " + _ws.Name + " Table: " + table.Name;

                    // The item is added to `_tables` before its columns exist; the column list is
                    // filled through this same reference further down.
                    ExcelKendoUiTableItem tableItem = new ExcelKendoUiTableItem("mdTable", _ws.Name, table.Name, table.Address.Start.Row, table.Address.Start.Column,
                                                          table.Address.End.Row, table.Address.End.Column, table.ShowTotal);
                    _tables.Add(tableItem);

                    // Get mdTable formula if any
                    ExcelRange table_cell;
                    // Stays empty unless a matching `mdTable` formula is found; the recalc and
                    // banding steps below test its length, so non-formula tables are never cleared
                    // or banded.
                    string formulaCheck = "";
                    // The formula is looked for in the cell directly above the header, so a table
                    // whose header is on row 1 can never be a formula table.
                    if (tableRow1 >= 2)
                    {
                        table_cell = _ws.Cells[tableRow1 - 1, tableCol1];
                        if (table_cell != null && !String.IsNullOrEmpty(table_cell.Formula))
                        {
                            // Strip the _xll for usage with the grooming logic of cells within the class.
                            formulaCheck = table_cell.Formula.Replace("_xll.", "").Trim();
                            // Only the two prefixes are accepted, case-insensitively; any other
                            // formula above the table is treated as no formula at all.
                            if (formulaCheck.StartsWith("mdTable(", StringComparison.OrdinalIgnoreCase) || formulaCheck.StartsWith("mdTableDL(", StringComparison.OrdinalIgnoreCase))
                            {
                                tableItem.formula = formulaCheck;
                            }
                            else
                            {
                                formulaCheck = "";
                            }
                        }
                    }

                    // Named range carrying the table's own name covers only the data rows, leaving
                    // out both header and totals; for A1:D10 with totals this is rows 2 to 9,
                    // columns 1 to 4.
                    string tableDataExcelRange = Data.ExcelRange(tableDataStartRow, tableCol1, tableDataEndRow, tableCol2, true);
                    productCode += " Data: " + tableDataExcelRange;
                    _namedRanges.Add(new ExcelKendoUiNamedRangeItem(table.Name, _ws.Name + "!" + tableDataExcelRange, true));

                    if (_options.tableFilters)
                    {
                        // Unlike the data range, the filter range starts at the header row so the
                        // header is part of the filtered block.
                        string tableDataFilterRange = Data.ExcelRange(tableRow1, tableCol1, tableDataEndRow, tableCol2, true);
                        tableItem.filterRange = tableDataFilterRange;
                    }

                    // Column level kendo UI
                    for (int j = 0; j < table.Columns.Count; j++)
                    {
                        // Column items are appended in table order with their position `j`, so
                        // `columns[k]` always corresponds to worksheet column `tableCol1 + k`; the
                        // totals, writeback, header and footer loops all rely on that pairing.
                        ExcelKendoUiTableItemColumnItem tableItemColumn = new ExcelKendoUiTableItemColumnItem(table.Columns[j].Name, j);
                        tableItem.columns.Add(tableItemColumn);
                        // Try and resolve formatting for the column in scope.
                        if (tableItem.formula.Length > 0)
                        {
                            int ki = table.Address.Start.Column + j;    // first column cell location
                            cell = _ws.Cells[table.Address.Start.Row + 1, ki]; // sample first cell
                            string FirstCellRef = Data.ExcelCellRef(table.Address.Start.Row + 1, ki); // first column data cell reference
                            String FirstColumnCellRef = Data.ExcelCellRef(table.Address.Start.Row, ki);
                            // The header cell reference and the first data cell reference of the
                            // column are passed in; an empty result means the column stays
                            // unmapped and may be resolved later from the query outputs.
                            String mapping = SheetValidationDataColumnMapToOutputName(FirstColumnCellRef, FirstCellRef);
                            tableItemColumn.dataFormat = _commonFormat.GroomFormat(cell.Style.Numberformat.Format);
                            // Only explicit left, right or center alignment is stored; a general
                            // or other alignment leaves `dataAlign` as it was.
                            if (cell.Style.HorizontalAlignment == ExcelHorizontalAlignment.Left || cell.Style.HorizontalAlignment == ExcelHorizontalAlignment.Right ||
                                cell.Style.HorizontalAlignment == ExcelHorizontalAlignment.Center)
                            {
                                tableItemColumn.dataAlign = cell.Style.HorizontalAlignment.ToString().ToLower();
                            }
                            if (mapping.Length > 0)
                            {
                                // Everything from `:#` onward is dropped before grooming, so a
                                // mapping such as `Price:#,##0` yields `Price` for both code and
                                // map; without that marker the mapping is used whole.
                                if (mapping.Contains(":#"))
                                {
                                    mapping = Strings.MidZ(mapping, 0, mapping.IndexOf(":#")); // replace any cell formatting that is being used for development purposes 
                                    tableItemColumn.code = Strings.ExcelGroomNamedRange(mapping, true);
                                    tableItemColumn.map = mapping;
                                }
                                else
                                {
                                    tableItemColumn.code = Strings.ExcelGroomNamedRange(mapping, true);
                                    tableItemColumn.map = mapping;
                                }
                            }
                        }
                    }

                    #region "Totals"
                    // The totals row is the table's last address row; only its cells that hold
                    // formulas get named ranges and formula rewriting.
                    if (table.ShowTotal)
                    {
                        new ExcelAddressBase(table.Address.End.Row, table.Address.Start.Column, table.Address.End.Row, table.Address.End.Column);
                        int j = -1;
                        // `j` advances with `ci` so that `tableItem.columns[j]` is the item for
                        // worksheet column `ci`.
                        for (int ci = table.Address.Start.Column; ci <= table.Address.End.Column; ci++)
                        {
                            j++;
                            cell = _ws.Cells[table.Address.End.Row, ci];
                            if (!String.IsNullOrEmpty(cell.Formula))
                            {
                                string f = cell.Formula;
                                if (f.Length > 0)
                                {
                                    string nr;

                                    // Named ranges for totalling format function
                                    nr = Strings.ExcelGroomNamedRange(table.Name + "_Totals_" + tableItem.columns[j].code, true);
                                    tableItem.columns[j].hasNamedRangeTotal = true;
                                    _namedRanges.Add(new ExcelKendoUiNamedRangeItem(nr, _ws.Name + "!" + Data.ExcelCellRef(table.Address.End.Row, ci, true, true), false));

                                    nr = Strings.ExcelGroomNamedRange(table.Name + "_" + tableItem.columns[j].code, true);
                                    tableItem.columns[j].hasNamedRangeData = true;
                                    // The data span runs from the row after the header to the row
                                    // before the totals, the same rows as `tableDataStartRow` to
                                    // `tableDataEndRow`.
                                    _namedRanges.Add(new ExcelKendoUiNamedRangeItem(nr, _ws.Name + "!" + Data.ExcelRange(table.Address.Start.Row + 1, ci, table.Address.End.Row - 1, ci, true), false));

                                    // Adjust the formula so that there is no inner quote or dot names or spaces
                                    // Tablename[ColumnBPrice] --> _ColListPrice
                                    //
                                    // Mad logic because of unreliable Excel formula strings sometimes not in consistent format or populated.
                                    i = -1;
                                    // For each column named in the formula, structured references
                                    // such as `Sales[Price]` are replaced with the groomed
                                    // `Sales_Price` name, first using the raw table name and then
                                    // the groomed one, both without quotes. A leftover bare
                                    // `[Price]` becomes `_` plus the groomed code.
                                    foreach (ExcelTableColumn tc in table.Columns)
                                    {
                                        i++;
                                        // When the plain column name is present, the `continue` or
                                        // `break` below skips the line-feed comparison for this
                                        // column; only columns not found by plain text reach it.
                                        if (f.Contains(tc.Name))
                                        {
                                            f = f.Replace(table.Name.Replace("'", "") + "[" + tc.Name + "]", Strings.ExcelGroomNamedRange(table.Name + "_" + tableItem.columns[i].code, true));
                                            f = f.Replace(Strings.ExcelGroomNamedRange(table.Name, true).Replace("'", "") + "[" + tc.Name + "]", Strings.ExcelGroomNamedRange(table.Name + "_" + tableItem.columns[i].code, true));
                                            if (f.Contains("[") && f.Contains("[" + tc.Name + "]"))
                                            {
                                                f = f.Replace("[" + tc.Name + "]", "_" + Strings.ExcelGroomNamedRange(tableItem.columns[i].code, true)).Replace("__", "_");
                                            }
                                            // Brackets still present mean another column reference
                                            // remains, so the scan moves on to the next column;
                                            // with none left there is nothing more to replace and
                                            // the loop ends.
                                            if (f.Contains("["))
                                            {
                                                continue; // found
                                            }
                                            else
                                            {
                                                break; // skip to edge case/complex search replace below in the event of multiple columns in formula.
                                            }
                                        }

                                        // Edge Case .. due to line feeds appearing as a literal '_x000d__x000a__x000d_' string and Excel loosely checking for lowercase etc.
                                        string name_compare = tc.Name.Replace("_x000d_", "_").Replace("_x000D_", "_").Replace("_x000a_", "_").Replace("_x000A_", "_").Replace("\n", "_").Replace("\r", "_").Replace("__", "_").Replace("__", "_");
                                        string f_compare = f.Replace("\r\n", "_").Replace("\n", "_").Replace("\r", "_").Replace("__", "_").Replace("__", "_");
                                        if (f_compare.Contains(name_compare))
                                        {
                                            // The formula itself is normalized the same way, so
                                            // the bracketed normalized name can be found and
                                            // replaced with the groomed `Table_code` name.
                                            f = f.Replace("\r\n", "_").Replace("\n", "_").Replace("\r", "_").Replace("__", "_").Replace("__", "_");
                                            f = f.Replace(table.Name.Replace("'", "") + "[" + name_compare + "]", Strings.ExcelGroomNamedRange(table.Name + "_" + tableItem.columns[i].code, true));
                                            f = f.Replace(Strings.ExcelGroomNamedRange(table.Name, true).Replace("'", "") + "[" + name_compare + "]", Strings.ExcelGroomNamedRange(table.Name + "_" + tableItem.columns[i].code, true));
                                            if (f.Contains("["))
                                            {
                                                // Remaining bracket references using the original
                                                // column name are replaced with the full groomed
                                                // `Table_code` name, not the `_code` suffix used in
                                                // the plain-name path.
                                                f = f.Replace("[" + tc.Name + "]", Strings.ExcelGroomNamedRange(table.Name + "_" + tableItem.columns[i].code, true));
                                            }
                                            if (!f.Contains("["))
                                            {
                                                break;  // totally done, get out of this loop and replace formula
                                            }
                                        }
                                    }
                                    // The rewritten formula is written back into the worksheet
                                    // cell, so the footer step below reads the named-range form
                                    // rather than the structured reference.
                                    cell.Formula = f;
                                }
                            }
                        }
                    }
                    #endregion

                    // Writeback columns that reference this table get a named range for their table column data.
                    try
                    {
                        // Writeback storage items whose column cells point into this table (cell
                        // refs starting with the groomed table name plus `[`) get a named range
                        // over that column's data rows.
                        foreach (ExcelKendoUiStorageItem n in _storage.items)
                        {
                            if (n.mode.Equals("Writeback"))
                            {
                                // Any exception in this scan, including a tag that is not a
                                // writeback item, ends the scan for this table silently and
                                // processing continues with styling.
                                string ColumnMatch = Strings.ExcelGroomNamedRange(table.Name, true) + "[";  // Excel Table[ -- table range header and name tag
                                foreach (ExcelKendoUiWritebackColumnItem c in (n.tag as ExcelKendoUiWritebackItem).columns)
                                {
                                    if (c.cell != null)
                                    {
                                        // A cell ref with doubled underscores is collapsed only
                                        // when that collapse is what makes it match this table's
                                        // prefix; other refs are left untouched.
                                        if (c.cell.cellRef.Contains("__") && !c.cell.cellRef.StartsWith(ColumnMatch) && c.cell.cellRef.Replace("__", "_").StartsWith(ColumnMatch))
                                        {
                                            c.cell.cellRef = c.cell.cellRef.Replace("__", "_");
                                        }
                                        if (c.cell.cellRef.StartsWith(ColumnMatch))
                                        {
                                            i = -1;
                                            foreach (ExcelTableColumn tc in table.Columns)
                                            {
                                                i++;
                                                // The table column is identified by the
                                                // `[ColumnName]` suffix, and its position `i` gives
                                                // the worksheet column `tableCol1 + i`.
                                                if (c.cell.cellRef.EndsWith("[" + tc.Name + "]"))
                                                {
                                                    // The name is built from the column name, not its
                                                    // code, and normalized like the line-feed comparison
                                                    // above. An already registered name is not added
                                                    // twice when several writeback columns hit the same
                                                    // table column.
                                                    string mapping = Strings.ExcelGroomNamedRange(table.Name + "_" + tc.Name, true);
                                                    mapping = mapping.Replace("_x000d_", "_").Replace("_x000D_", "_").Replace("_x000a_", "_").Replace("_x000A_", "_").Replace("\n", "_").Replace("\r", "_").Replace("__", "_").Replace("__", "_");
                                                    if (_namedRanges.FindExists(mapping))
                                                        break;

                                                    // Spans the data rows only, from `tableDataStartRow`
                                                    // to `tableDataEndRow`, for the single matched
                                                    // column.
                                                    string Address = _ws.Name + "!" + Data.ExcelCellRef(tableDataStartRow, tableCol1 + i, true, true) + ":" + Data.ExcelCellRef(tableDataEndRow, tableCol1 + i, true, true);
                                                    _namedRanges.Add(new ExcelKendoUiNamedRangeItem(mapping, Address, true));

                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                    }

                    // The `TableStyle` prefix is removed, e.g. `TableStyleMedium2` becomes
                    // `Medium2`. Across its calls `TableStyleResolve` is given a section
                    // (`header`, `row1`, `row2`, `total`) and 1 for the background color or 2 for
                    // the font color.
                    string sn = table.StyleName.Replace("TableStyle", "");
                    tableItem.mode = "table"; // general table as opposed to "query" table with heavy presentation formatting and paging
                    tableItem.dataBC1 = TableStyleResolve(sn, "row1", 1);
                    tableItem.dataFC1 = TableStyleResolve(sn, "row1", 2);
                    tableItem.dataBC2 = TableStyleResolve(sn, "row2", 1);
                    tableItem.dataFC2 = TableStyleResolve(sn, "row2", 2);
                    // Header and totals colors are parsed once per table and reused by the header
                    // and footer loops below.
                    Color HeaderBC = ColorTranslator.FromHtml(TableStyleResolve(sn, "header", 1));
                    Color HeaderFC = ColorTranslator.FromHtml(TableStyleResolve(sn, "header", 2));
                    Color TotalsBC = ColorTranslator.FromHtml(TableStyleResolve(sn, "total", 1));
                    Color TotalsFC = ColorTranslator.FromHtml(TableStyleResolve(sn, "total", 2));

                    // Formulas get recalc'd on load
                    if (_options.recalcOnLoad && formulaCheck.Length > 0 && tableDataStartRow + 1 <= tableDataEndRow)
                    {
                        _ws.Cells[tableDataStartRow + 1, tableCol1, tableDataEndRow, tableCol2].Clear();

                        // Every cell (in first cell of detail after header) gets a zero or blank so that the calc chain gets it's formula picked out.
                        // And each column can be identified as a numeric so token replacement isnt thrown for 0 or blank issues.
                        for (int i2 = tableCol1; i2 <= tableCol2; i2++)
                        {
                            cell = _ws.Cells[tableDataStartRow, i2];
                            if (cell.Value is string)
                                cell.Value = "";
                            else
                                cell.Value = 0;
                        }
                    }

                    // Table row 1 and row 2 bands coloring if any
                    if (formulaCheck.Length > 0 && tableDataStartRow + 1 <= tableDataEndRow)
                    {
                        try
                        {
                            Color row1_BC = ColorTranslator.FromHtml(TableStyleResolve(sn, "row1", 1));
                            Color row1_FC = ColorTranslator.FromHtml(TableStyleResolve(sn, "row1", 2));
                            Color row2_BC = ColorTranslator.FromHtml(TableStyleResolve(sn, "row2", 1));
                            Color row2_FC = ColorTranslator.FromHtml(TableStyleResolve(sn, "row2", 2));
                            ExcelRange row = _ws.Cells[tableDataStartRow, tableCol1, tableDataEndRow, tableCol2];
                            row.Style.Fill.PatternType = ExcelFillStyle.Solid;
                            row.Style.Fill.BackgroundColor.SetColor(row1_BC);
                            row.Style.Font.Color.SetColor(row1_FC);
                            bool alternateRow = true;
                            for (int i2 = tableDataStartRow; i2 <= tableDataEndRow; i2++)
                            {
                                // `alternateRow` starts true and flips before the test, so the
                                // first data row is skipped (keeps row1), the second is painted
                                // row2, the third skipped, and so on.
                                alternateRow = !alternateRow;
                                if (alternateRow)
                                {
                                    row = _ws.Cells[i2, tableCol1, i2, tableCol2];
                                    row.Style.Fill.PatternType = ExcelFillStyle.Solid;
                                    row.Style.Fill.BackgroundColor.SetColor(row2_BC);
                                    row.Style.Font.Color.SetColor(row2_FC);
                                }
                            }
                        }
                        catch
                        {
                        }
                    }

                    // Let the design time query table formula override the entire table cell layout
                    if (tableItem.formula.Length > 0)
                    {
                        string queryName = "";
                        string before, block;
                        // The first double-quoted text in the formula is the query name, e.g.
                        // `mdTable("Sales Query")` gives `Sales Query`; without a quoted block
                        // nothing in this section runs.
                        if (Strings.FindBlock("\"", "\"", ref tableItem.formula, out before, out block))
                        {
                            queryName = block.Trim();
                            ExcelKendoUiStorageItem itemStorage = _storage.Find(queryName, "Query");
                            if(itemStorage != null)
                            {
                                try
                                {
                                    galrarix.Query.Command.Item itemCmd = new galrarix.Query.Command.Item();
                                    // Stored query data carrying the `_Base64Zip` prefix is
                                    // decoded before deserializing; otherwise the stored text is
                                    // read directly. Any failure in the query section is
                                    // swallowed, leaving the columns as they were.
                                    if (itemStorage.data.StartsWith("_Base64Zip"))
                                    {
                                        itemCmd = itemCmd.SerializeStringRead(Strings.Base64ZipDecode(itemStorage.data));
                                    }
                                    else
                                    {
                                        itemCmd = itemCmd.SerializeStringRead(itemStorage.data);
                                    }

                                    // Check is Outputs need resolving for table mode ...
                                    bool isNeedOutputResolving = false;
                                    foreach (ExcelKendoUiTableItemColumnItem column in tableItem.columns)
                                    {
                                        if (column.map.Length == 0)
                                        {
                                            isNeedOutputResolving = true;
                                            break;
                                        }
                                    }
                                    // ... do output resolving is required.
                                    if (isNeedOutputResolving)
                                    {
                                        galrarix.Query.Process p = new galrarix.Query.Process(_core);
                                        p._suppressAllErrorLogic = true;
                                        // Filters are rewritten on a clone, so `itemCmd` keeps its
                                        // original filters and its outputs are used unchanged in
                                        // the second pass and the formatting step.
                                        galrarix.Query.Command.Item cmd = itemCmd.Clone();

                                        // Check if any filters need to be resolved for AIR !!  (Ambient Intelligent Resolution)
                                        {
                                            galrarix.Schema.Product.Item pi;
                                            if (_core.product.FindCode(cmd.productCode, out pi))
                                            {
                                                galrarix.Schema.Table.Item ti;
                                                if (pi.table.FindCode(cmd.tableCode, true, out ti))
                                                {
                                                    Resolver res = new Resolver(_userSessionId, pi, ti, cmd);
                                                    foreach (galrarix.Query.Command.FilterItem f in cmd.filter.items)
                                                    {
                                                        // Labels only: .. e.g. "Customer Name" (No < or >, must also not be a "filter parametercode" eg "Status:1")
                                                        if (!f.codePath.Contains("/") && f.items.Count >= 1)
                                                        {
                                                            if (f.items[0].value.StartsWith("=") || f.items[0].value.StartsWith("{="))
                                                            {
                                                                f.items.Clear();
                                                                // Hence to get default values we take the filter default value
                                                                string filterDefaultValue = pi.superField.item.behaviour.filter.defaultValue1;
                                                                res.Parse(ref filterDefaultValue); // we have a pass-through to just handle what we can with the filter default config
                                                                f.items.Add(new galrarix.Query.Command.FilterValue(filterDefaultValue));
                                                            }
                                                        }

                                                        // RE-WRITE ... as EQUALITY = AIR should be BETWEEN ANY ... basically any candidate reference key will now be returned
                                                        foreach (galrarix.Query.Command.FilterValue fv in f.items)
                                                        {
                                                            // Any value that is a formula or carries a `{=` or
                                                            // `{@` token is replaced with `<ALL>` under the
                                                            // Between operator, so the query can be validated
                                                            // without concrete filter values.
                                                            if (fv.value.StartsWith("=") || 
                                                                fv.value.Contains("{=") || 
                                                                fv.value.Contains(" {@") || (fv.value.Contains("{@") && fv.value.Contains("} ")))
                                                            {
                                                                fv.value = "<ALL>";
                                                                f.op = galrarix.Query.Command.FilterOperator.Between;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        // Validation runs with mandatory filters ignored and
                                        // invalid filters falling back to defaults. It is asked
                                        // for type details at all levels, and `cmd` is then read
                                        // for its outputs.
                                        galrarix.Query.ValidateOptions opts = new galrarix.Query.ValidateOptions();
                                        opts.useFilterDefaultsIfInvalid = true; // if we run past mandatory filter config just proceed with best effort.
                                        opts.details = galrarix.Query.ValidDetails.SetTypeDetails;
                                        opts.level = galrarix.Query.ValidLevel.All;
                                        p._ignorMandatoryFilters = true;
                                        p.Validate(_userSessionId, cmd, opts);

                                        // Each still-unmapped column is matched to an output whose
                                        // description, after grooming and removal of underscores
                                        // and quotes, equals the column code or groomed header
                                        // text, ignoring case. Example: code `List_Price` and
                                        // description `ListPrice` both compare as `ListPrice`.
                                        foreach (ExcelKendoUiTableItemColumnItem z in tableItem.columns)
                                        {
                                            if (z.map.Length == 0)
                                            {
                                                foreach (galrarix.Query.Command.OutputItem j in cmd.output.items)
                                                {
                                                    string st = galrarix.Query.Library.Output.GetDescription(itemCmd, j);
                                                    string columnName = Strings.CodeGroomForInvalidChars(st).Replace("_", "").Replace("'", "");
                                                    if (columnName.Equals(z.code.Replace("_", "").Replace("'", ""), StringComparison.OrdinalIgnoreCase) ||
                                                        columnName.Equals(Strings.CodeGroomForInvalidChars(z.headerText).Replace("_", "").Replace("'", ""), StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        z.map = j.name;
                                                        // Whenever the header cell is non-empty, the header
                                                        // loop below assigns `headerText` from the cell
                                                        // again, replacing the description set here.
                                                        if (z.headerText.Length == 0) // header gets first priority
                                                            z.headerText = st; // the excel column name is overwritten by the customized output, usually corrects things from original Excel export headers
                                                        break;
                                                    }
                                                }
                                            }
                                        }

                                        // Last chance saloon, try the output name if nothing else resolves
                                        foreach (ExcelKendoUiTableItemColumnItem z in tableItem.columns)
                                        {
                                            if (z.map.Length == 0)
                                            {
                                                foreach (galrarix.Query.Command.OutputItem j in itemCmd.output.items)
                                                {
                                                    string st = galrarix.Query.Library.Output.GetDescription(itemCmd, j);
                                                    string columnName = Strings.CodeGroomForInvalidChars(st).Replace("_", "").Replace("'", "");
                                                    if (columnName.Equals(z.code.Replace("_", "").Replace("'", ""), StringComparison.OrdinalIgnoreCase) ||
                                                        columnName.Equals(Strings.CodeGroomForInvalidChars(z.headerText).Replace("_", "").Replace("'", ""), StringComparison.OrdinalIgnoreCase))
                                                    {
                                                        z.map = j.name;
                                                        if (z.headerText.Length == 0) // header gets first priority
                                                            z.headerText = st; // the excel column name is overwritten by the customized output, usually corrects things from original Excel export headers
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // Try and resolve the header format fillcolor from runtime
                                    galrarix.Query.Data.FormatItem formatByOutput = new galrarix.Query.Data.FormatItem();
                                    string outFormat;
                                    // Each output is compared with every column by underscore-free
                                    // code, by exact map name, or by the column name with spaces
                                    // removed. One output can therefore style several columns, and
                                    // a later matching output overrides an earlier one.
                                    foreach (galrarix.Query.Command.OutputItem oi in itemCmd.output.items)
                                    {
                                        foreach (ExcelKendoUiTableItemColumnItem z in tableItem.columns)
                                        {
                                            if (oi.name.Length != 0)
                                            {
                                                if (oi.name.Replace("_", "").Equals(z.code.Replace("_", "").Replace("'", ""), StringComparison.OrdinalIgnoreCase) || 
                                                   (z.map.Length > 0 && oi.name.Equals(z.map)) || (z.name.Length > 0 && oi.name.Equals(z.name.Replace(" ",""))))
                                                {
                                                    galrarix.Schema.Field.CalDataType calType = galrarix.Query.Library.Output.GetDataType(oi);
                                                    // String and HTML outputs mark the column's data as
                                                    // HTML.
                                                    if (calType == galrarix.Schema.Field.CalDataType.HTML || calType == galrarix.Schema.Field.CalDataType.String)
                                                    {
                                                        z.dataIsHtml = true;
                                                    }
                                                    outFormat = oi.attributes.GetFormatBackColor().ToLower();
                                                    if (outFormat.Length > 0)
                                                    {
                                                        // A background name starting with `dark`, or equal
                                                        // to `black`, sets a white header font; a resolved
                                                        // white background sets black. An explicit fore
                                                        // color below replaces either choice.
                                                        if (outFormat.StartsWith("dark", StringComparison.OrdinalIgnoreCase) || outFormat.Equals("black"))
                                                        {
                                                            z.headerFC = "#ffffff"; // default, but allow user to customize
                                                        }
                                                        // `outFormat` was lowered before this check, so only
                                                        // the lowercase `black` comparison is needed; the
                                                        // name is then converted to an HTML color string for
                                                        // the header.
                                                        z.headerBC = Data.ColorConvertDrawingToHtlm(formatByOutput.ConvertToDrawingColor(outFormat, true));
                                                        if (z.headerBC.Equals("#ffffff", StringComparison.OrdinalIgnoreCase))
                                                        {
                                                            z.headerFC = "#000000"; // default white needs black, but allow the user to customized
                                                        }
                                                    }

                                                    // Text
                                                    outFormat = oi.attributes.GetFormatForeColor();
                                                    if (outFormat.Length > 0)
                                                    {
                                                        z.headerFC = Data.ColorConvertDrawingToHtlm(formatByOutput.ConvertToDrawingColor(outFormat, true));
                                                    }

                                                    // Align the column header
                                                    outFormat = oi.attributes.GetFormatColumnHeaderAlign();
                                                    if (outFormat.Length > 0)
                                                    {
                                                        z.headerAlign = outFormat;
                                                    }

                                                    // Column size
                                                    if (oi.attributes.GetFormatWidth() > 0)
                                                    {
                                                        z.headerWidth = oi.attributes.GetFormatWidth();
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }

                    // Table header formatting if we are not overridden above
                    i = -1;
                    // Header cells get bold text, plus the style's header fill and font unless the
                    // cell already has its own. A font counts as default when it has no RGB, zero
                    // tint, and no theme or theme `1`.
                    for (int col = tableCol1; col <= tableCol2; col++)
                    {
                        i++;
                        cell = _ws.Cells[tableRow1, col];
                        cell.Style.Font.Bold = true;
                        if (cell.Style.Fill.PatternType == ExcelFillStyle.None)
                        {
                            cell.Style.Fill.PatternType = ExcelFillStyle.Solid;
                            cell.Style.Fill.BackgroundColor.SetColor(HeaderBC);
                        }
                        if (String.IsNullOrEmpty(cell.Style.Font.Color.Rgb) && cell.Style.Font.Color.Tint == 0)
                        {
                            if (String.IsNullOrEmpty(cell.Style.Font.Color.Theme) || cell.Style.Font.Color.Theme.Equals("1"))
                            {
                                cell.Style.Font.Color.SetColor(HeaderFC);
                            }
                        }
                        // The column header cell text becomes the headerText of the column.
                        if (cell.Value != null)
                        {
                            // The header cell text becomes the column header text, replacing any
                            // description assigned during query mapping.
                            tableItem.columns[i].headerText = Strings.FormatObject(cell.Value);
                        }
                        ExcelKendoUiTableItemColumnItem c = tableItem.columns[i];
                        // Alignment from the query wins; otherwise an explicit left, right or
                        // center alignment of the cell is copied into `headerAlign`, and general
                        // alignment leaves it empty.
                        if (c.headerAlign.Equals("left"))
                        {
                            cell.Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                        }
                        else if (c.headerAlign.Equals("right"))
                        {
                            cell.Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                        }
                        else if (c.headerAlign.Equals("center"))
                        {
                            cell.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                        }
                        else
                        {
                            // no other alignment, resolve "generalHAlignment" manually so that the Kendo UI output aligns appropriately
                            if (cell.Style.HorizontalAlignment == ExcelHorizontalAlignment.Left || cell.Style.HorizontalAlignment == ExcelHorizontalAlignment.Right || 
                                cell.Style.HorizontalAlignment == ExcelHorizontalAlignment.Center)
                            {
                                c.headerAlign = cell.Style.HorizontalAlignment.ToString().ToLower();
                            }
                        }
                        // Style colors fill in only what the query formatting left empty, so
                        // query-derived header colors survive.
                        if (c.headerBC.Length == 0)
                        {
                            c.headerBC = TableStyleResolve(sn, "header", 1);
                        }
                        if (c.headerFC.Length == 0)
                        {
                            c.headerFC = TableStyleResolve(sn, "header", 2);
                        }

                        // set mask, if the column has a decimal format, then smear the background and text format from the base column
                        if (c.code.Contains("_DC") && !c.code.EndsWith("_DC"))
                        {
                            string codeParentColumn = Strings.MidZ(c.code, 0, c.code.IndexOf("_DC"));
                            foreach (ExcelKendoUiTableItemColumnItem i2 in tableItem.columns)
                            {
                                if (i2.code == codeParentColumn)
                                {
                                    c.headerBC = i2.headerBC;
                                    c.headerFC = i2.headerFC;
                                    break;
                                }
                            }
                        }

                        // The column's final colors are written back to the header cell,
                        // overriding the default fill and font applied above.
                        if (c.headerBC.Length > 0)
                        {
                            cell.Style.Fill.PatternType = ExcelFillStyle.Solid;
                            cell.Style.Fill.BackgroundColor.SetColor(ColorTranslator.FromHtml(c.headerBC));
                        }
                        if (c.headerFC.Length > 0)
                        {
                            cell.Style.Font.Color.SetColor(ColorTranslator.FromHtml(c.headerFC));
                        }
                    } // for cols

                    // Table footers: the totals line formatting is taken from the design time cells, falling back to the table style.
                    if (table.ShowTotal)
                    {
                        i = -1;
                        for (int j = tableCol1; j <= tableCol2; j++)
                        {
                            i++;
                            ExcelKendoUiTableItemColumnItem c = tableItem.columns[i];
                            cell = _ws.Cells[tableDataEndRow + 1, j];
                            cell.Style.Font.Bold = true;
                            cell.Style.Border.Top.Style = ExcelBorderStyle.Double;
                            cell.Style.Border.Bottom.Style = ExcelBorderStyle.Thin;

                            // Design time formatting of the Totals LINE (not using cells because generalized)
                            string cddTotalsExcelFormatting;
                            {
                                // An explicit RGB or theme background is resolved to a color
                                // string and kept. If it resolves to nothing, the cell falls back
                                // to the style's totals fill and font, as does a cell with no fill
                                // pattern at all.
                                if (!String.IsNullOrEmpty(cell.Style.Fill.BackgroundColor.Rgb) || !String.IsNullOrEmpty(cell.Style.Fill.BackgroundColor.Theme))
                                {
                                    cddTotalsExcelFormatting = ColorResolve(cell.Style.Fill.BackgroundColor, true);
                                    if (cddTotalsExcelFormatting.Length > 0)
                                    {
                                        c.totalBC = cddTotalsExcelFormatting;
                                    }
                                    else
                                    {
                                        cell.Style.Fill.PatternType = ExcelFillStyle.Solid;
                                        cell.Style.Fill.BackgroundColor.SetColor(TotalsBC);
                                        c.totalBC = TableStyleResolve(sn, "total", 1);
                                        cell.Style.Font.Color.SetColor(TotalsFC);
                                        c.totalFC = TableStyleResolve(sn, "total", 2);
                                    }
                                }
                                if (cell.Style.Fill.PatternType == ExcelFillStyle.None)
                                {
                                    cell.Style.Fill.PatternType = ExcelFillStyle.Solid;
                                    cell.Style.Fill.BackgroundColor.SetColor(TotalsBC);
                                    c.totalBC = TableStyleResolve(sn, "total", 1);
                                    cell.Style.Font.Color.SetColor(TotalsFC);
                                    c.totalFC = TableStyleResolve(sn, "total", 2);
                                }

                                // Symmetric fonts across table (if void) (Kendo UI override wins)
                                bool isTotalFontDefault = false;
                                // A default font (no RGB, zero tint, theme empty or `1`) takes the
                                // style's totals font; any other font is resolved from the cell.
                                // If that gives nothing, `totalFC` falls back to the style below.
                                if (String.IsNullOrEmpty(cell.Style.Font.Color.Rgb) && cell.Style.Font.Color.Tint == 0)
                                {
                                    if (String.IsNullOrEmpty(cell.Style.Font.Color.Theme) || cell.Style.Font.Color.Theme.Equals("1"))
                                    {
                                        cell.Style.Font.Color.SetColor(TotalsFC);
                                        c.totalFC = TableStyleResolve(sn, "total", 2);
                                        isTotalFontDefault = true;
                                    }
                                }
                                if (!isTotalFontDefault)
                                {
                                    cddTotalsExcelFormatting = ColorResolve(cell.Style.Font.Color, true);
                                    if (cddTotalsExcelFormatting.Length > 0)
                                    {
                                        c.totalFC = cddTotalsExcelFormatting;
                                    }
                                }

                                // DEFAULTS
                                if (c.totalFC.Length == 0)
                                {
                                    c.totalFC = TableStyleResolve(sn, "total", 2);
                                }
                                if (cell.Value != null)
                                {
                                    c.totalText = Strings.FormatObject(cell.Value); // e.g. "Total xxxxx" or "This is a really long title"
                                }

                                // Custom Alignment on HUD
                                if (cell.Style.HorizontalAlignment == ExcelHorizontalAlignment.Left || cell.Style.HorizontalAlignment == ExcelHorizontalAlignment.Right || 
                                    cell.Style.HorizontalAlignment == ExcelHorizontalAlignment.Center)
                                {
                                    c.totalAlign = cell.Style.HorizontalAlignment.ToString().ToLower();
                                }
                                if (cell.Value != null)
                                {
                                    c.totalText = Strings.FormatObject(cell.Value);
                                }
                            }
                            // The formula here is already the named-range form written back in the
                            // totals step; it is adjusted once more through
                            // `FormulaAdjustNamedRanges` with -1 before being stored.
                            if (!String.IsNullOrEmpty(cell.Formula))
                            {
                                c.totalFormula = _tables.FormulaAdjustNamedRanges(cell.Formula, -1); // e.g. NotEditorPicked '=SUM($B$2:$B$9)'
                            }
                            // Number format of each totals cell is groomed and stored even when
                            // the cell has no formula.
                            c.totalFormat = _commonFormat.GroomFormat(cell.Style.Numberformat.Format); // e.g. $#,##0 or 0%
                        } // for ci
                    }
                } // for i Each Table

                // Now with Tables in spreadsheet checked, we can do a table order push up/down operation
                // for cascading references on totals referencing the underlaying table columns.
                _tables.PushDownUpProcess(_ws.Name);

                // Store the formula meta of each query table of this sheet as a comment above the table.
                foreach (ExcelKendoUiTableItem t in _tables.items)
                {
                    // Only formula tables of this sheet get a comment; their header is at row 2 or
                    // lower, so `row1 - 1` is always a valid row.
                    if (t.sheet.Equals(_ws.Name) && t.formula.Length > 0)
                    {
                        string meta = t.FormulaMetaGet(true);
                        ExcelRange comment_cell = _ws.Cells[t.row1 - 1, t.col1];
                        comment_cell.AddComment(meta, "Jalranex");
                    }
                }
                _tables.Sort();   // Pushdowns changed the order of the table rows.
            }
            catch (Exception e)
            {
                // One failure stops the remaining tables of the sheet, and the pushdown, comments
                // and sort are also skipped for it.
                ErrorAdd("Tables", _ws.Name, productCode + " Error: " + e.Message);
            }
        }

        /// <summary>
        /// Does not translate conditional formatting; it adds one `ErrorAdd` entry per rule with
        /// the rule's address, directing users to `mdSetCellFormat`. A sheet without rules returns
        /// without any entry.
        /// </summary>
        public void SheetConditionalFormatting()
        {
            try
            {
                if (_ws.ConditionalFormatting.Count == 0)
                    return;

                foreach (IExcelConditionalFormattingRule cdd in _ws.ConditionalFormatting)
                {
                    // Each rule is reported inside its own try, so a rule whose address cannot be
                    // read does not stop the entries for the rules after it.
                    try
                    {
                        ErrorAdd("FORMATTING", _ws.Name + "!" + cdd.Address.Address, "Excel conditional formatting not supported. Instead use the formula mdSetCellFormat(conditionTrueFalse,applyToTargetCellRange,useCellFormatWhenTrue,useCellFormatWhenFalse) Note: This formula does nothing in Excel but comes alive in Spreadsheet.");
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception e)
            {
                // A failure outside the per-rule loop is recorded both through `ErrorAdd` and in
                // the debug log with this method's full name.
                ErrorAdd("CONDITIONAL FORMATTING", _ws.Name, e.Message);
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
            }

        }

        /// <summary>
        /// Copies the frozen column and row counts from the first `sheetViews` element of the
        /// worksheet XML into `sheetMeta`. Example: a pane with `xSplit="2" ySplit="1"` gives
        /// `freezeCol` 2 and `freezeRow` 1.
        /// </summary>
        public void SheetFreezePanes(ExcelKendoUiSheetMetaItem sheetMeta)
        {
            try
            {
                XmlNodeList sheetViewsNodes = _ws.WorksheetXml.GetElementsByTagName("sheetViews");
                // The pane text is cut out of the first sheet view's inner XML; a worksheet XML
                // without `sheetViews` ends in the catch below and is reported.
                string metaView = XmlTextSectionGet(sheetViewsNodes[0].InnerXml, "<pane ", "<pane>", "/>").Trim();
                {
                    string val, meta;
                    // Each split attribute is read only if present, so a missing `xSplit` or
                    // `ySplit` leaves the matching field of `sheetMeta` unchanged.
                    if (Strings.FindBlock("xSplit=\"", "\"", ref metaView, out val, out meta))
                    {
                        sheetMeta.freezeCol = Data.ValInt(meta);
                    }
                    if (Strings.FindBlock("ySplit=\"", "\"", ref metaView, out val, out meta))
                    {
                        sheetMeta.freezeRow = Data.ValInt(meta);
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are reported both through `ErrorAdd` and the debug log, and `sheetMeta`
                // keeps whatever values were set before the failure.
                ErrorAdd("FREEZE PANES", _ws.Name, e.Message);
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
            }
        }

        #endregion
    }
}
