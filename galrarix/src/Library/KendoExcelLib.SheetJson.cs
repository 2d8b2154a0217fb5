/*
 * Turns one worksheet of the loaded EPPlus workbook into a JavaScript object literal with unquoted
 * keys. The literal holds the sheet name, view settings, merged ranges, drawings, column widths,
 * and rows of cells with their values, formulas, styles and lock flags. A second method looks up a
 * sheet name written next to a writeback label. Both methods read the current worksheet from _ws
 * after calling SheetIndexGet or SheetNameGet. SheetToJson also changes shared partial-class state
 * as it runs: it adds a meta item to _bookMeta.sheets, may add a print-area entry to _namedRanges,
 * sets _options.sheetActive, loads _tables once, and writes chart formulas and cleared text
 * formats back into workbook cells.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using galrarix.XLAddin.Types;
using Newtonsoft.Json;
using OfficeOpenXml;
using OfficeOpenXml.Drawing.Chart;
using OfficeOpenXml.Table.PivotTable;
using OfficeOpenXml.VBA;
using OfficeOpenXml.Style;
using Strings = galrarix.Library.Strings;

namespace galrarix.Library
{
    public partial class KendoExcelLib
    {
        /// <summary>
        /// Returns the trimmed text of the cell just left of the first string cell whose value
        /// equals writebackName exactly (ordinal, case-sensitive). Sheets are scanned in workbook
        /// order, and each sheet row by row and column by column. Sheets for which SheetSkip is
        /// true, and the sheet named mdStorage, are passed over. Returns null in three cases: the
        /// name is null or empty, no match has a non-empty string to its left, or an exception
        /// occurs, which the catch below discards. maxRows and maxCols cap the scan only when
        /// positive.
        /// </summary>
        public string SheetsFindSheetNameBasedOnRunTaskWritebackName(string writebackName, int maxRows, int maxCols)
        {
            try
            {

                if (string.IsNullOrEmpty(writebackName)) { return null; }

                for (int s = 0; s < _wb.Worksheets.Count; s++)
                {
                    if (!SheetSkip(s))
                    {
                        // _ws is read right after this call, so the name check and the cell scan
                        // below apply to sheet s.
                        SheetIndexGet(s);

                        if (!_ws.Name.Equals("mdStorage", StringComparison.OrdinalIgnoreCase))
                        {

                            // These defaults apply when the sheet has no Dimension, such as an
                            // empty sheet. The loops stop before the bound, so only rows and
                            // columns 1 to 4 are scanned.
                            int rowMax = 5;
                            int colMax = 5;
                            int iRow = 0;
                            int iCol = 0;

                            if (_ws.Dimension != null)
                            {
                                // The bound is exclusive. A used range starting at row 1 with 30
                                // rows gives rowMax 31, and the loop below visits rows 1 to 30.
                                rowMax = _ws.Dimension.Start.Row + _ws.Dimension.Rows;
                                colMax = _ws.Dimension.Start.Column + _ws.Dimension.Columns;
                            }

                            // A positive cap replaces a larger bound and is also exclusive, so
                            // maxRows 20 scans rows 1 to 19 only.
                            if (rowMax > maxRows && maxRows > 0) { rowMax = maxRows; }
                            if (colMax > maxCols && maxCols > 0) { colMax = maxCols; }
                            for (iRow = 1; iRow < rowMax; iRow++)
                            {
                                for (iCol = 1; iCol < colMax; iCol++)
                                {

                                    var c = _ws.Cells[iRow, iCol];
                                    if (c.Value != null && c.Value is string)
                                    {
                                        string s1 = c.Value.ToString();
                                        if (s1.Length > 0)
                                        {
                                            // Columns start at 1, so iCol > 1 guarantees a cell to
                                            // the left exists; a match in column A is ignored. A
                                            // match whose left neighbour is empty does not stop
                                            // the scan.
                                            if (s1.Equals(writebackName) && iCol > 1)
                                            {

                                                c = _ws.Cells[iRow, iCol - 1];

                                                if (c.Value != null && c.Value is string && c.Value.ToString().Length > 0)
                                                {

                                                    // Returning here ends every loop at the first usable
                                                    // match, so earlier sheets and earlier rows win.
                                                    return c.Value.ToString().Trim();

                                                }

                                            }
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

            // Reached when nothing matched or when the catch above swallowed an exception.
            return null;

        }

        /// <summary>
        /// Builds the sheet description in an order that matters: selection and visibility meta,
        /// freeze panes, conditional formats and validations, tables, print area, header fields,
        /// drawings (which can enlarge the grid), chart anchor formulas, the columns array, the
        /// rows array, then table filters. A non-empty sheetName selects the sheet through
        /// SheetNameGet and returns null if it isn't found; an empty name reuses the current _ws.
        /// Any exception ends the conversion, is logged with the row and column reached, and "{}"
        /// is returned.
        /// </summary>
        public string SheetToJson(string sheetName)
        {
            // These are declared outside the try so the catch can report where a failure happened.
            // They are still -1 if the failure comes before the column and row loops.
            int iRow = -1;
            int iCol = -1;
            try
            {
                if (!string.IsNullOrEmpty(sheetName))
                {
                    if (SheetNameGet(sheetName) == null)
                    {
                        return null;
                    }
                }

                ExcelKendoUiDataValidationList validList = new ExcelKendoUiDataValidationList();

                // The sizes are initial capacities only. json1 holds the whole sheet. jsonCol
                // holds first the column entries, then one row's cell entries. jsonCell holds a
                // row's height attribute, and jsonTemp holds one column's or one cell's
                // attributes.
                StringBuilder json1 = new StringBuilder(100000);
                StringBuilder jsonCol = new StringBuilder(10000);
                StringBuilder jsonCell = new StringBuilder(2000);
                StringBuilder jsonTemp = new StringBuilder(2000);

                // Rows and columns are walked with 1-based indexes and exclusive upper bounds. The
                // output uses 0-based index values (iRow - 1, iCol - 1).
                int minRow = 1;
                int minCol = 1;
                int maxRow = 5;
                int maxCol = 5;

                if (_ws.Dimension != null)
                {
                    maxRow = _ws.Dimension.Start.Row + _ws.Dimension.Rows;
                    maxCol = _ws.Dimension.Start.Column + _ws.Dimension.Columns;
                    // For a used range of more than 5000 rows, the bound is pulled back to just
                    // past the last row that holds a value or formula.
                    if (maxRow > 5000)
                    {

                        try
                        {
                            bool adjust = false;
                            // Scans upward from the last used row and stops at the first row with
                            // any non-null value or any formula. For a range ending at row 10000
                            // whose last content is in row 120, maxRow becomes 121. If no row from
                            // 2 upward qualifies, or a read throws, maxRow keeps its value.
                            for (int ar = maxRow - 1; ar > 1; ar--)
                            {
                                for (int ac = 1; ac < maxCol; ac++)
                                {
                                    var ae = _ws.Cells[ar, ac];
                                    if (ae.Value != null || !string.IsNullOrEmpty(ae.Formula))
                                    {
                                        maxRow = ar + 1;
                                        adjust = true;
                                        break;
                                    }
                                }
                                if (adjust) { break; }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                string cellText = "";
                bool printProtect = _ws.Protection.IsProtected;
                // Both bounds are passed by reference, so SheetAdjustMaxRowCol can change the grid
                // size before anything is emitted.
                SheetAdjustMaxRowCol(ref maxRow, ref maxCol);

                // The tab font color is the brightness-based contrast color for the tab fill. A
                // black result is left empty, so no font color is sent for it.
                string sheetTabColor = ColorResolve(_ws.TabColor);
                string sheetTabColorFont = "";
                if (sheetTabColor.Length > 0)
                {
                    sheetTabColorFont = Data.ColorConvertDrawingToHtlm(Data.ColorBrightnessFontColor(sheetTabColor));
                    if (sheetTabColorFont.Equals("#000000")) { sheetTabColorFont = ""; }
                }
                // mdStorage starts out hidden regardless of its Hidden flag. The display-list
                // rules below can still change sheetHidden.
                bool sheetHidden = _ws.Hidden != eWorkSheetHidden.Visible || _ws.Name.Equals("mdStorage", StringComparison.OrdinalIgnoreCase);
                bool sheetActivated = false;
                bool storageSheet = _ws.Name.Equals("mdStorage", StringComparison.OrdinalIgnoreCase);


                // One of three rules sets visibility and activation. A display list of
                // "ActiveSheet" shows only the tab-selected sheet, and any other display list
                // shows only the listed sheets. With no list, an explicit sheetActive decides
                // which sheet is active, or else the workbook's selected tab does.
                if (!string.IsNullOrEmpty(_options.sheetDisplayList))
                {
                    if (_options.sheetDisplayList.Equals("ActiveSheet"))
                    {
                        if (_ws.View.TabSelected)
                        {
                            sheetHidden = false;
                            sheetActivated = true;
                            // Writing sheetActive here is seen by later calls. There, a non-empty
                            // value stops the list branch from activating another sheet.
                            _options.sheetActive = _ws.Name;
                        }
                        else
                        {
                            sheetHidden = true;
                            sheetActivated = false;
                        }
                    }
                    else
                    {
                        // Spaces are removed, whitespace is groomed and case is lowered on both
                        // sides, and the list is wrapped in commas so only whole names match. For
                        // example, "Sales, Cost" becomes ",sales,cost,", which contains ",cost,"
                        // but not ",co,".
                        if ((("," + Strings.GroomWhiteSpace(_options.sheetDisplayList.Replace(" ", "")).ToLower()) + ",").Contains("," + Strings.GroomWhiteSpace(_ws.Name.Replace(" ", "")).ToLower() + ","))
                        {
                            sheetHidden = false;
                            if (string.IsNullOrEmpty(_options.sheetActive))
                            {
                                // Only a sheet whose name opens the list, followed by a comma,
                                // becomes active, and only while no sheet is active yet. For
                                // example, a list starting "SalesQ1," does not activate a sheet
                                // named "Sales".
                                if (Strings.GroomWhiteSpace(_options.sheetDisplayList.Replace(" ", "")).StartsWith(Strings.GroomWhiteSpace(_ws.Name.Replace(" ", "")) + ",", StringComparison.OrdinalIgnoreCase))
                                {
                                    sheetActivated = true;
                                    _options.sheetActive = _ws.Name;
                                }
                            }
                        }
                        else
                        {
                            sheetHidden = true;
                        }
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(_options.sheetActive))
                    {
                        // Both names go through the same space removal and grooming and are
                        // compared ignoring case, so "My Sheet" and "mysheet" match. A sheet that
                        // doesn't match keeps its visibility and is not active.
                        if (Strings.GroomWhiteSpace(_options.sheetActive.Replace(" ", "")).Equals(Strings.GroomWhiteSpace(_ws.Name.Replace(" ", "")), StringComparison.OrdinalIgnoreCase))
                        {
                            sheetHidden = false;
                            sheetActivated = true;
                        }
                    }
                    else
                    {
                        // A hidden sheet is never marked active, even when its tab is selected.
                        sheetActivated = _ws.View.TabSelected;
                        if (sheetActivated & sheetHidden)
                        {
                            sheetActivated = false;
                        }

                    }
                }

                // The meta item goes into the book-level list now. The same object then receives
                // activeCell, freeze values and the unlocked-row span as later steps fill them in.
                var sheetMeta = new ExcelKendoUiSheetMetaItem(_ws.Name, sheetActivated, sheetHidden, sheetTabColor, sheetTabColorFont);


                _bookMeta.sheets.Add(sheetMeta);

                if (_ws.SelectedRange != null)
                {
                    String wks = null; int ir = 0, ic = 0;
                    // The selection address is parsed into a row and column and rebuilt with
                    // Data.ExcelCellRef, and that text becomes the activeCell field written below.
                    Data.ExcelCellRefToSheetRowCol(_ws.SelectedRange.Address, out wks, out ir, out ic);
                    sheetMeta.activeCell = Data.ExcelCellRef(ir, ic, false, false);
                }

                // This runs before the header is built, because the header reads freezeRow and
                // freezeCol from sheetMeta.
                SheetFreezePanes(sheetMeta);

                SheetConditionalFormatting();

                // Fills validList, which the cell loop checks by row and column to attach
                // validation settings.
                SheetDataValidationProcess(validList);

                // Tables are loaded only once per instance. The formula pass needs _tables for
                // structured references, and the filter step needs it at the end.
                if (_tables == null)
                {
                    SheetTablesLoad();
                }

                try
                {
                    // A print area becomes a named range called Print_Area_ plus the sheet name
                    // without spaces. Reading printer settings can throw, and any failure just
                    // skips the entry.
                    if (_ws.PrinterSettings.PrintArea != null)
                    {
                        string printRange = _ws.PrinterSettings.PrintArea.Address;
                        if (printRange.Length > 0)
                        {
                            _namedRanges.Add(new ExcelKendoUiNamedRangeItem("Print_Area_" + _ws.Name.Replace(" ", ""), printRange, false));
                        }
                    }
                }
                catch
                {
                }



                json1.Clear();
                jsonCell.Clear();
                jsonTemp.Clear();

                // Keys are written unquoted, so the result is a JavaScript object literal rather
                // than strict JSON. Every later header field supplies its own leading comma.
                json1.Append("{ name:\"" + Strings.JSONEncode(_ws.Name) + "\"\n");

                if (!string.IsNullOrEmpty(sheetMeta.activeCell))
                {
                    json1.Append(",activeCell:\"" + Strings.JSONEncode(sheetMeta.activeCell) + "\"\n");
                }
                // Freeze counts are written only when positive, and the grid-line flag only when
                // grid lines are off.
                if (sheetMeta.freezeRow > 0)
                {
                    json1.Append(",frozenRows:" + sheetMeta.freezeRow.ToString());
                }
                if (sheetMeta.freezeCol > 0)
                {
                    json1.Append(",frozenColumns:" + sheetMeta.freezeCol.ToString());
                }
                if (!_ws.View.ShowGridLines)
                {
                    json1.Append(",showGridLines:false\n");
                }

                // The default row height is sent two units larger and rounded with N0, so 15
                // becomes 17. The default column width goes through PixelScale instead.
                if (_ws.DefaultRowHeight > 0)
                {
                    json1.Append(",rowHeight:" + (_ws.DefaultRowHeight + 2).ToString("N0") + "\n");
                }
                if (_ws.DefaultColWidth > 0)
                {
                    json1.Append(",columnWidth:" + PixelScale(_ws.DefaultColWidth).ToString() + "\n");
                }


                // Merged ranges are written as quoted addresses such as "A1:C1". Blank entries are
                // skipped, and commas go only between entries.
                if (_ws.MergedCells.Count > 0)
                {
                    var mc = new StringBuilder(1000);
                    foreach (var mergedRange in _ws.MergedCells)
                    {
                        if (mergedRange.TrimEnd().Length > 0)
                        {
                            if (mc.Length > 0) { mc.Append(","); }
                            mc.Append("\"" + mergedRange + "\"");
                        }
                    }
                    if (mc.Length > 0)
                    {
                        json1.Append(",mergedCells:[" + mc.ToString() + "]\n");
                    }
                }


                // After SheetDrawingJson appends the drawing fields, the grid is widened to the
                // _images bounds, so drawings placed beyond the data still have rows and columns
                // under them.
                json1.Append(SheetDrawingJson());

                if (_images.maxRow > maxRow)
                {
                    maxRow = _images.maxRow;
                }
                if (_images.maxCol > maxCol)
                {
                    maxCol = _images.maxCol;
                }
                // The image action count is copied into the sheet meta item.
                sheetMeta.actionImageCount = _images.actionCount;

                // This must run before the row loop. It overwrites each chart's anchor cell with
                // an _xll. formula, which the formula pass below then turns into an galrarix
                // formula in the output.
                foreach (var c1 in _charts.items)
                {
                    // Only charts whose sheet name matches this sheet exactly, including case, are
                    // processed.
                    if (c1.sheet.Equals(_ws.Name))
                    {
                        ExcelRange excelCell = _ws.Cells[c1.row, c1.col];
                        // The start values lie outside any real coordinate so the first parsed
                        // series replaces them. Together the four values become the bounding box
                        // of all series ranges.
                        int minChartRow = 99999999;
                        int minChartCol = 99999999;
                        int maxChartRow = -1;
                        int maxChartCol = -1;
                        string useChartRefScript = "";

                        foreach (var s in c1.series)
                        {
                            String sw = "";
                            int sr1 = 0; int sr2 = 0; int sc1 = 0; int sc2 = 0;
                            // A series whose range does not parse is left out of the bounding box.
                            if (Data.ExcelCellRefToSheetRowCol(s.cellRange, out sw, out sr1, out sc1, out sr2, out sc2))
                            {
                                if (sr1 < minChartRow)
                                {
                                    minChartRow = sr1;
                                }
                                if (sc1 < minChartCol)
                                {
                                    minChartCol = sc1;
                                }
                                if (sr2 > maxChartRow)
                                {
                                    maxChartRow = sr2;
                                }
                                if (sc2 > maxChartCol)
                                {
                                    maxChartCol = sc2;
                                }
                                if (sw.Length > 0 && useChartRefScript.Length == 0)
                                {
                                    useChartRefScript = sw.Trim();
                                }
                            }
                        }

                        string useChartRefNamedRange = "";
                        // The chart is tied to the first named range that is a table data area
                        // covering the series box, with one row of slack above and below. For
                        // example, a data area of rows 5–20 and columns 2–4 covers series rows
                        // 4–20 and columns 2–3, since 4 ≥ 4, 20 ≤ 21, 2 ≥ 2 and 3 ≤ 4.
                        foreach (var nr in _namedRanges.items)
                        {
                            String wks = "";
                            int r1 = 0; int r2 = 0; int s = 0; int s1 = 0;

                            if (Data.ExcelCellRefToSheetRowCol(nr.cellRange, out wks, out r1, out s, out r2, out s1))
                            {
                                if (nr.isTableDataArea && minChartRow >= (r1 - 1) && maxChartRow <= (r2 + 1) && minChartCol >= s && maxChartCol <= s1)
                                {
                                    useChartRefNamedRange = nr.code;
                                    break;
                                }
                            }
                        }

                        // Clearing the value leaves only the formula in the anchor cell. This
                        // changes the cell in the loaded workbook itself, not just the output.
                        excelCell.Value = null;
                        excelCell.Formula = "_xll." + c1.FormulaGet(useChartRefNamedRange);
               
                    }
                }


                // Counts exceptions thrown while reading comments and hyperlinks, not the comments
                // themselves.
                int commentCount = 0;
                json1.Append(",columns: [\n");
                // A column gets an entry only when it has a width to send. The last column always
                // gets one, so the array shows how many columns the grid has. Hidden columns, and
                // every column of a hidden sheet, get width 0.
                for (iCol = minCol; iCol < maxCol; iCol++)
                {
                    if (_ws.Column(iCol).Hidden | sheetHidden)
                    {
                        jsonTemp.Append(",width:0");
                    }
                    else if (_ws.Column(iCol).Width > 0 && Math.Round(_ws.Column(iCol).Width, 2) != Math.Round(_ws.DefaultColWidth, 2))
                    {
                        // Widths equal to the default when both are rounded to two decimals are
                        // omitted, since the header's columnWidth covers them.
                        jsonTemp.Append(",width:" + PixelScale(_ws.Column(iCol).Width).ToString());
                    }

                    if (jsonTemp.Length > 0 || iCol == maxCol - 1)
                    {
                        if (jsonCol.Length > 0) { jsonCol.Append(","); }
                        jsonCol.Append("{index:" + (iCol - 1).ToString() + jsonTemp.ToString() + "}");
                        jsonTemp.Clear();
                    }

                }
                if (jsonCol.Length > 0)
                {
                    json1.Append(jsonCol.ToString());
                }



                // Closes the columns array and separates it from the rows property that follows.
                json1.Append("],\n");
                jsonCol.Clear();
                jsonTemp.Clear();

                json1.Append("rows: [\n");
                for (iRow = minRow; iRow < maxRow; iRow++)
                {

                    jsonCell.Clear();
                    // Hidden rows, rows under one unit high, and every row of mdStorage get height
                    // 0. Any other height that differs from the default is sent one unit larger,
                    // rounded with N0, with commas turned into dots.
                    if (_ws.Row(iRow).Hidden || _ws.Row(iRow).Height < 1 || storageSheet)
                    {
                        jsonCell.Append(",height:0");
                    }
                    else if (_ws.Row(iRow).Height != _ws.DefaultRowHeight)
                    {
                        jsonCell.Append(",height:" + ((_ws.Row(iRow).Height + 1).ToString("N0")).Replace(",", "."));
                    }

                    // Each cell's attributes gather in jsonTemp and become one cell entry at the
                    // end of this loop. Most attributes are written only when they differ from the
                    // defaults.
                    for (iCol = minCol; iCol < maxCol; iCol++)
                    {

                        var c = _ws.Cells[iRow, iCol];
                        // cellText holds the value already formatted for output: quoted and
                        // encoded for text, a literal for numbers, dates and booleans, or empty
                        // when there is nothing to send.
                        if (c.Value == null)
                        {
                            cellText = "";
                        }
                        else if (c.Value is string)
                        {
                            cellText = c.Value.ToString();
                            // An empty string stays empty, so no value field is written for it.
                            if (cellText.Length > 0)
                            {
                                cellText = "\"" + Strings.JSONEncode(cellText) + "\"";
                            }
                        }
                        else if (c.Value is DateTime)
                        {
                            // Dates are formatted by JSONDate; booleans become true or false.
                            cellText = JSONDate((DateTime)c.Value);
                        }
                        else if (c.Value is bool)
                        {
                            cellText = c.Value.ToString().ToLower();
                        }
                        else if (!string.IsNullOrEmpty(c.Style.Numberformat.Format) && c.Style.Numberformat.Format.Equals("@"))
                        { 
                                                                    
                            // A non-string value in a cell formatted as text ("@") is sent as a
                            // quoted string. The cell's format is also cleared in the workbook, so
                            // no format field follows for it.
                            cellText = c.Value.ToString();
                            cellText="\"" + Strings.JSONEncode(cellText) + "\"";
                            c.Style.Numberformat.Format = "";
                        }
                        else
                        {
                            // Numbers come from ToString in the current culture, so a decimal
                            // comma becomes a dot; 3,5 becomes 3.5.
                            cellText = c.Value.ToString();
                            if (cellText.Contains(","))
                            {
                                cellText = cellText.Replace(",", ".");
                            }
                            // A value that starts with neither a minus sign nor a digit is not
                            // sent as a number. "#N/A" becomes null, and any other such text is
                            // quoted.
                            if (cellText[0] != '-')
                            {
                                if (cellText[0] < '0' || cellText[0] > '9')
                                {
                                    if (cellText.Equals("#N/A"))
                                    {
                                        cellText = "null";
                                    }
                                    else
                                    {
                                        cellText = "\"" + Strings.JSONEncode(cellText) + "\"";
                                    }
                                }
                            }
                        }

                        // A number format is sent only for cells with a value or formula and a
                        // format other than General or text. The format is replaced by the
                        // variable name _commonFormat finds for its groomed form, so cells refer
                        // to a shared format instead of repeating it.
                        if (cellText.Length > 0 || !string.IsNullOrEmpty(c.Formula))
                        {
                            if (!string.IsNullOrEmpty(c.Style.Numberformat.Format) && !c.Style.Numberformat.Format.Equals("General", StringComparison.OrdinalIgnoreCase) && !c.Style.Numberformat.Format.Equals("@"))
                            {
                                jsonTemp.Append(",format:" + _commonFormat.FindVarName(_commonFormat.GroomFormat(c.Style.Numberformat.Format)));
                            }
                        }

                        if (!string.IsNullOrEmpty(c.Formula))
                        {
                            string cellFormula = c.Formula;
                            // Structured table references (text inside brackets) are rewritten by
                            // _tables for the current row, and only when the workbook has tables.
                            if (_tables.items.Count > 0)
                            {
                                if (cellFormula.Contains("[") && cellFormula.Contains("]"))
                                {
                                    cellFormula = _tables.FormulaAdjustNamedRanges(cellFormula, iRow);
                                }
                            }


                            // The _xlfn. prefix is stripped so the formula names its function
                            // directly.
                            if (cellFormula.Contains("_xlfn."))
                            {
                                cellFormula = cellFormula.Replace("_xlfn.", "");
                            }

                            // These checks only log problems to the error list. An AG_ formula or
                            // a formula listed in _formulaUnsupported is still emitted below
                            // unless it falls in the galrarix branch.
                            if (cellFormula.StartsWith("AG_"))
                            {

                                ErrorAdd("FORMULA Q&A", _ws.Name + "!" + Data.ExcelCellRef(iRow, iCol), cellFormula + " is unsupport");

                            }
                            else if (cellFormula.StartsWith("LOOKUP("))
                            {
                                ErrorAdd("FORMULA EXCEL", _ws.Name + "!" + Data.ExcelCellRef(iRow, iCol), "LOOKUP() is unsupport in " + cellFormula);

                            }
                            else
                            {
                                for (int f = 0; f < _formulaUnsupported.Length; f++)
                                {
                                    if (cellFormula.Contains(_formulaUnsupported[f]))
                                    {
                                        ErrorAdd("FORMULA EXCEL", _ws.Name + "!" + Data.ExcelCellRef(iRow, iCol), _formulaUnsupported[f] + ") is unsupport in " + cellFormula);
                                    }
                                }
                            }

                            // The four _x000d_ and _x000a_ sequences, in either case, are removed
                            // from the formula text.
                            if (cellFormula.Contains("_x000"))
                            {
                                cellFormula = cellFormula.Replace("_x000d_", "").Replace("_x000D_", "").Replace("_x000a_", "").Replace("_x000A_", "");
                            }
                            // Any occurrence of _xll.md is reduced to md, and the result is
                            // matched against the supported md functions.
                            if (cellFormula.Contains("_xll.md"))
                            {
                                cellFormula = cellFormula.Replace("_xll.md", "md");
                                string cellFormulaChk = cellFormula.ToLower();
                                // A "[0]!" qualifier is removed from the formula, and the change
                                // is logged through ErrorAdd.
                                if (cellFormula.Contains("[0]!"))
                                {
                                    ErrorAdd("FORMULA", _ws.Name + "!" + Data.ExcelCellRef(iRow, iCol), cellFormula + " have been converted to " + cellFormula.Replace("[0]!", ""));
                                    cellFormula = cellFormula.Replace("[0]!", "");
                                }

                                // Supported md functions are matched by prefix, ignoring case, and
                                // emitted unchanged.
                                if (cellFormula.StartsWith("mdFormat(", StringComparison.OrdinalIgnoreCase) || cellFormula.StartsWith("mdFilename(", StringComparison.OrdinalIgnoreCase) || cellFormula.StartsWith("mdSheetRecalcTimeSec(", StringComparison.OrdinalIgnoreCase))
                                {
                                    jsonTemp.Append(",formula:\"" + Strings.JSONEncode(cellFormula) + "\"");
                                }
                                else if (cellFormula.StartsWith("mdValue(", StringComparison.OrdinalIgnoreCase) || cellFormula.StartsWith("mdValueDL(", StringComparison.OrdinalIgnoreCase))
                                {
                                    jsonTemp.Append(",formula:\"" + Strings.JSONEncode(cellFormula) + "\"");
                                }
                                else if (cellFormula.StartsWith("mdTable(", StringComparison.OrdinalIgnoreCase) || cellFormula.StartsWith("mdTableDL(", StringComparison.OrdinalIgnoreCase))
                                {
                                    jsonTemp.Append(",formula:\"" + Strings.JSONEncode(cellFormula) + "\"");
                                }
                                else if (cellFormula.StartsWith("mdList(", StringComparison.OrdinalIgnoreCase) || cellFormula.StartsWith("mdListDL(", StringComparison.OrdinalIgnoreCase))
                                {
                                    // Both mdList and mdSheet pass through SheetListAndSheetsSet
                                    // with the cell and its position. mdList keeps its own formula
                                    // text, while mdSheet emits the text that call returns.
                                    SheetListAndSheetsSet(c, cellFormula, iRow, iCol);
                                    jsonTemp.Append(",formula:\"" + Strings.JSONEncode(cellFormula) + "\"");
                                }
                                else if (cellFormula.StartsWith("mdSheet(", StringComparison.OrdinalIgnoreCase) || cellFormula.StartsWith("mdSheetDL(", StringComparison.OrdinalIgnoreCase))
                                {
                                    cellFormula = SheetListAndSheetsSet(c, cellFormula, iRow, iCol);
                                    jsonTemp.Append(",formula:\"" + Strings.JSONEncode(cellFormula) + "\"");
                                }
                                else if (cellFormula.StartsWith("mdChart(", StringComparison.OrdinalIgnoreCase) || cellFormula.StartsWith("mdChartDL(", StringComparison.OrdinalIgnoreCase))
                                {
                                    jsonTemp.Append(",formula:\"" + Strings.JSONEncode(cellFormula) + "\"");
                                }
                                else if (cellFormula.StartsWith("mdLookup(", StringComparison.OrdinalIgnoreCase))
                                {
                                    jsonTemp.Append(",formula:\"" + Strings.JSONEncode(cellFormula) + "\"");
                                }
                                else if (cellFormula.StartsWith("mdPictureSet", StringComparison.OrdinalIgnoreCase))
                                {
                                    jsonTemp.Append(",formula:\"" + Strings.JSONEncode(cellFormula) + "\"");
                                }
                                else if (cellFormula.StartsWith("mdFilter(", StringComparison.OrdinalIgnoreCase))
                                {
                                    jsonTemp.Append(",formula:\"" + Strings.JSONEncode(cellFormula) + "\"");
                                }
                                else if (cellFormulaChk.Contains("mdIfBlank(".ToLower()))
                                {
                                    // mdIfBlank and mdGetComment match anywhere in the formula,
                                    // not only at the start. The match uses the lowercased copy
                                    // taken before "[0]!" was removed.
                                    jsonTemp.Append(",formula:\"" + Strings.JSONEncode(cellFormula) + "\"");
                                }
                                else if (cellFormulaChk.Contains("mdGetComment(".ToLower()))
                                {
                                    jsonTemp.Append(",formula:\"" + Strings.JSONEncode(cellFormula) + "\"");
                                }
                                else if (cellFormula.StartsWith("mdSetCellFormat(", StringComparison.OrdinalIgnoreCase) || cellFormula.StartsWith("mdSetCellFormatDL(", StringComparison.OrdinalIgnoreCase))
                                {
                                    jsonTemp.Append(",formula:\"" + Strings.JSONEncode(cellFormula) + "\"");
                                }
                                else if (cellFormula.StartsWith("mdMoveValues(", StringComparison.OrdinalIgnoreCase) || cellFormula.StartsWith("mdMoveValuesDL(", StringComparison.OrdinalIgnoreCase))
                                {
                                    jsonTemp.Append(",formula:\"" + Strings.JSONEncode(cellFormula) + "\"");
                                }
                                else if (cellFormula.StartsWith("mdRowHeightSet(", StringComparison.OrdinalIgnoreCase))
                                {
                                    jsonTemp.Append(",formula:\"" + Strings.JSONEncode(cellFormula) + "\"");
                                }
                                else if (cellFormula.StartsWith("mdSuppressRows(", StringComparison.OrdinalIgnoreCase))
                                {
                                    jsonTemp.Append(",formula:\"" + Strings.JSONEncode(cellFormula) + "\"");
                                }
                                else if (cellFormula.StartsWith("mdSuppressColumns(", StringComparison.OrdinalIgnoreCase))
                                {
                                    jsonTemp.Append(",formula:\"" + Strings.JSONEncode(cellFormula) + "\"");
                                }
                                else if (cellFormula.StartsWith("mdWriteBackNamed(", StringComparison.OrdinalIgnoreCase))
                                {
                                    jsonTemp.Append(",formula:\"" + Strings.JSONEncode(cellFormula) + "\"");
                                }
                                else
                                if (cellFormula.StartsWith("md"))
                                {
                                    // Any other formula starting with md is logged as unsupported
                                    // and gets no formula field, so only its cached value is sent.
                                    // A formula that contains an md call without starting with one
                                    // falls to the next branch and is emitted.
                                    ErrorAdd("FORMULA", _ws.Name + "!" + Data.ExcelCellRef(iRow, iCol), cellFormula + " is unsupport");
                                }
                                else
                                {
                                    jsonTemp.Append(",formula:\"" + Strings.JSONEncode(cellFormula) + "\"");
                                }
                            }
                            else
                            {
                                // SUBTOTAL with first argument 103 becomes a SUBTOTAL_103 call, so
                                // SUBTOTAL(103,A2:A9) turns into SUBTOTAL_103(A2:A9).
                                if (cellFormula.Contains("SUBTOTAL(103,"))
                                {
                                    cellFormula = cellFormula.Replace("SUBTOTAL(103,", "SUBTOTAL_103(");
                                }
                                // Date patterns in TEXT calls inside concatenations are rewritten.
                                // With an hour part, "/mm" becomes " mmm ". Otherwise "/mm/"
                                // becomes "-mm-" with a four-digit year, or "/MM/" without one.
                                // For example, ="On "&TEXT(A1,"dd/mm/yyyy") becomes ="On
                                // "&TEXT(A1,"dd-mm-yyyy"). A formula that passes the outer test
                                // but has no concatenation is emitted unchanged.
                                if (cellFormula.Contains("TEXT(") && cellFormula.Contains("yy") && !cellFormula.Contains("mmm") && cellFormula.Contains("/mm"))
                                {
                                    if (cellFormula.Contains("&TEXT(") || cellFormula.Contains("& TEXT(") || (cellFormula.StartsWith("TEXT(") && cellFormula.Contains("&")))
                                    {
                                        if (cellFormula.Contains("HH:") || cellFormula.Contains("hh:"))
                                        {
                                            cellFormula = cellFormula.Replace("/mm/", " mmm ").Replace("/mm", " mmm ");
                                        }
                                        else if (cellFormula.Contains("/mm/"))
                                        {
                                            if (cellFormula.Contains("yyyy"))
                                            {
                                                cellFormula = cellFormula.Replace("/mm/", "-mm-");
                                            }
                                            else
                                            {
                                                cellFormula = cellFormula.Replace("/mm/", "/MM/");
                                            }
                                        }
                                    }
                                    jsonTemp.Append(",formula:\"" + Strings.JSONEncode(cellFormula) + "\"");
                                }
                                else if (cellFormula.Length > 0)
                                {
                                    jsonTemp.Append(",formula:\"" + Strings.JSONEncode(cellFormula) + "\"");
                                }
                                // With recalcOnLoad, the cached value of a formula outside the md
                                // branch is dropped, so only the formula is sent. Formulas in the
                                // md branch keep their cached values.
                                if (_options.recalcOnLoad)
                                {
                                    cellText = "";
                                }

                            }

                        }

                        if (cellText.Length > 0 && !cellText.StartsWith("#N/A"))
                        {
                            jsonTemp.Append(",value:" + cellText);
                        }

                        // Validation settings found for this cell are appended through ToJson,
                        // using the shared message table.
                        if (validList.items.Count > 0)
                        {
                            if (validList.FindExists(iRow, iCol))
                            {
                                jsonTemp.Append(validList.Find(iRow, iCol).ToJson(_commonMessage));
                            }
                        }

                        // Fill and font colors go through ColorResolve and are emitted as variable
                        // names from _commonColor. A font color given only as theme "1", with no
                        // RGB, is not sent.
                        if (!string.IsNullOrEmpty(c.Style.Fill.BackgroundColor.Rgb) || (!string.IsNullOrEmpty(c.Style.Fill.BackgroundColor.Theme)))
                        {
                            string style2 = ColorResolve(c.Style.Fill.BackgroundColor, true);
                            if (style2.Length > 0)
                            {
                                jsonTemp.Append(",background:" + _commonColor.FindVarName(style2));
                            }
                        }
                        if (!string.IsNullOrEmpty(c.Style.Font.Color.Rgb) || (!string.IsNullOrEmpty(c.Style.Font.Color.Theme)))
                        {
                            if (c.Style.Font.Color.Theme == null || !c.Style.Font.Color.Theme.Equals("1") || !string.IsNullOrEmpty(c.Style.Font.Color.Rgb))
                            {
                                string style2 = ColorResolve(c.Style.Font.Color, false);
                                if (style2.Length > 0)
                                {
                                    jsonTemp.Append(",color:" + _commonColor.FindVarName(style2));
                                }
                            }
                        }
                        // Font family and size are sent only when they differ from _fontDefault. A
                        // family of "Inherit" is never sent, and a decimal comma in the size
                        // becomes a dot.
                        if (!string.IsNullOrEmpty(c.Style.Font.Name) && !c.Style.Font.Name.Equals("Inherit") && c.Style.Font.Name != _fontDefault.Name)
                        {
                            jsonTemp.Append(",fontFamily:\"" + Strings.JSONEncode(c.Style.Font.Name) + "\"");
                        }
                        if (c.Style.Font.Size != _fontDefault.Size)
                        {
                            jsonTemp.Append(",fontSize:" + c.Style.Font.Size.ToString().Replace(",", "."));
                        }
                        // Alignment enum names are lowercased, so Center becomes "center". General
                        // horizontal and Bottom vertical alignment are not sent.
                        if (c.Style.HorizontalAlignment != ExcelHorizontalAlignment.General)
                        {
                            jsonTemp.Append(",textAlign:\"" + c.Style.HorizontalAlignment.ToString().ToLower() + "\"");
                        }
                        if (c.Style.VerticalAlignment != ExcelVerticalAlignment.Bottom)
                        {
                            jsonTemp.Append(",verticalAlign:\"" + c.Style.VerticalAlignment.ToString().ToLower() + "\"");
                        }
                        if (c.Style.WrapText)
                        {
                            jsonTemp.Append(",wrap:true");
                        }
                        if (c.Style.Font.Bold)
                        {
                            jsonTemp.Append(",bold:true");
                        }
                        if (c.Style.Font.Italic)
                        {
                            jsonTemp.Append(",italic:true");
                        }
                        if (c.Style.Font.UnderLine)
                        {
                            jsonTemp.Append(",underline:true");
                        }
                        // Each border side whose style is not None is written through
                        // BorderJsonGet.
                        if (c.Style.Border.Bottom.Style != ExcelBorderStyle.None)
                        {
                            jsonTemp.Append(BorderJsonGet("borderBottom", c.Style.Border.Bottom));
                        }
                        if (c.Style.Border.Top.Style != ExcelBorderStyle.None)
                        {
                            jsonTemp.Append(BorderJsonGet("borderTop", c.Style.Border.Top));
                        }
                        if (c.Style.Border.Left.Style != ExcelBorderStyle.None)
                        {
                            jsonTemp.Append(BorderJsonGet("borderLeft", c.Style.Border.Left));
                        }
                        if (c.Style.Border.Right.Style != ExcelBorderStyle.None)
                        {
                            jsonTemp.Append(BorderJsonGet("borderRight", c.Style.Border.Right));
                        }


                        // The first matching lock rule wins. lockReport disables locked cells,
                        // lockEverything disables every cell, lockFormula disables formula cells,
                        // and a protected sheet disables locked cells. Every cell left editable
                        // widens unlockedRow1..unlockedRow2 in sheetMeta, which ends up as the
                        // first and last rows holding an editable cell.
                        if (_options.lockReport)
                        {

                            if (c.Style.Locked)
                            {
                                jsonTemp.Append(",enable:false");
                            }
                            else
                            {
                                // unlockedRow1 stays at -1 until the first editable cell is met.
                                // unlockedRow2 only grows, so it keeps the largest row seen.
                                if (sheetMeta.unlockedRow1 == -1)
                                {
                                    sheetMeta.unlockedRow1 = iRow;
                                }
                                if (sheetMeta.unlockedRow2 < iRow)
                                {
                                    sheetMeta.unlockedRow2 = iRow;
                                }
                            }

                        }
                        else if (_options.lockEverything)
                        {
                            jsonTemp.Append(",enable:false");
                        }
                        else if (_options.lockFormula && !string.IsNullOrEmpty(c.Formula))
                        {
                            jsonTemp.Append(",enable:false");
                        }
                        else if (printProtect && c.Style.Locked)
                        {
                            jsonTemp.Append(",enable:false");
                        }
                        else
                        {

                            if (sheetMeta.unlockedRow1 == -1)
                            {
                                sheetMeta.unlockedRow1 = iRow;
                            }
                            if (sheetMeta.unlockedRow2 < iRow)
                            {
                                sheetMeta.unlockedRow2 = iRow;
                            }
                        }

                        try
                        {
                            // Comments and hyperlinks are read only while fewer than 10 reads have
                            // thrown. Each failure is counted in the catch, so after ten failures
                            // they are skipped for the rest of the sheet.
                            if (commentCount < 10)
                            {
                                if (c.Comment != null && !string.IsNullOrEmpty(c.Comment.Text))
                                {
                                    jsonTemp.Append(",comment:\"" + Strings.JSONEncode(c.Comment.Text) + "\"");
                                }
                                // Only the absolute URI of a link is sent. Reading AbsoluteUri on
                                // a relative Uri throws, and that failure is counted by the catch.
                                if (c.Hyperlink != null && !string.IsNullOrEmpty(c.Hyperlink.AbsoluteUri))
                                {
                                    jsonTemp.Append(",link:\"" + Strings.JSONEncode(c.Hyperlink.AbsoluteUri) + "\"");
                                }
                            }
                        }
                        catch
                        {
                            commentCount++;
                        }

                        // A cell gets an entry when it has any attribute. The bottom-right cell
                        // always gets one, so the grid reaches its full size.
                        if (jsonTemp.Length > 0 || (iRow == maxRow - 1 && iCol == maxCol - 1))
                        {
                            if (jsonCol.Length > 0) { jsonCol.Append(","); }
                            jsonCol.Append("{index:" + (iCol - 1).ToString() + jsonTemp.ToString() + "}");
                            jsonTemp.Clear();
                        }
                    }
                    // A row with cell entries is written with its height and cells, a row with
                    // only a height is written without cells, and a row with neither is left out.
                    // A comma follows each written row except the grid's last.
                    if (jsonCol.Length > 0)
                    {
                        json1.Append("{index:" + (iRow - 1).ToString());
                        json1.Append(jsonCell.ToString());
                        json1.Append(",cells:[" + jsonCol.ToString() + "]}");
                        jsonCol.Clear();
                        if (iRow < maxRow - 1)
                        {
                            json1.Append(",\n");
                        }
                        else
                        {
                            json1.Append("\n");
                        }
                    }
                    else
                    {
                        if (jsonCell.Length > 0)
                        {
                            json1.Append("{index:" + (iRow - 1).ToString() + jsonCell.ToString() + "}");
                            if (iRow < maxRow - 1)
                            {
                                json1.Append(",\n");
                            }
                            else
                            {
                                json1.Append("\n");
                            }
                        }
                    }
                }
                json1.Append("]\n");
                // With table or list filters on, only the first table on this sheet that has a
                // filter range becomes the sheet's filter. Later tables have filterIncludeScript
                // cleared, since the output holds one filter per sheet.
                if (_options.tableFilters || _options.listFilters)
                {
                    if (_tables.items.Count > 0)
                    {
                        int listNumber = 0;
                        foreach (var table1 in _tables.items)
                        {
                            if (table1.sheet.Equals(_ws.Name, StringComparison.OrdinalIgnoreCase))
                            {
                                if (table1.filterRange.Length > 0)
                                {
                                    listNumber++;
                                    if (listNumber == 1)
                                    {
                                        json1.Append(",filter:{ ref:\"" + Strings.JSONEncode(table1.filterRange) + "\"}\n");
                                    }
                                    else
                                    {
                                        table1.filterIncludeScript = "";
                                    }
                                }
                            }
                        }
                    }
                }


                // Closes the sheet object opened by the name field.
                json1.Append("}\n");

                return json1.ToString();
            }
            catch (Exception e)
            {
                // Logs the sheet name with the row and column reached, then returns an empty
                // object literal instead of null.
                ErrorAdd("Sheet", _ws.Name, "Row: " + iRow.ToString() + " Col: " + iCol.ToString() + " " + e.Message);
                return "{}";
            }

        }
    }
}
