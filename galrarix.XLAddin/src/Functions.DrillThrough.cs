/*
 * Turns the active cell's context into a query command and launches drill operations from it,
 * registers row and column suppression settings, and stores save-copy settings on the workbook.
 * The drill entry points look for a command in several places: the cell's own formula, an Excel
 * table, the sheet's "mdSheetQuery" custom property, or a list formula whose validation
 * ErrorMessage holds its extent. Each visible output item then gets a tag holding the active row's
 * value from the column whose header validation message equals the item name. The command then
 * opens a launch window or builds new parameterised drill-through sheets. _MultipleCallRegister
 * timestamps guard against re-entry, and StaticCore.PreventMdCalc is raised while a sheet is
 * built. The mdSetSaveCopyAs* functions write workbook custom properties that mdSaveCopyAsyyyyMMdd
 * reads back when it saves.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using ExcelDna.Integration;
using galrarix.Query.Split;
using galrarix.Library;

using Microsoft.VisualBasic;
using Strings = galrarix.Library.Strings;
using Operators = Microsoft.VisualBasic.CompilerServices.Operators;
using galrarix.Query.Library;

namespace galrarix.XLAddin
{
    public partial class Functions
    {
        /// <summary>
        /// Returns 1 when the active cell's own formula yields a command, which is handed to
        /// Menus.mdDrilldown. Returns 0 when no command is found or anything throws. Returns -1
        /// both when the cell has no query context and after the launch window is shown. The
        /// sources are checked in this order, each overriding the last: sheet query property, then
        /// a covering list formula, then the table.
        /// </summary>
        static int mdDrillonTableRow(galrarix.Query.QueryMode QueryMode)
        {
            try
            {
                galrarix.Query.Command.Item command = null;
                // A formula cell that carries its own command takes precedence over every other
                // source. A non-formula cell, or a formula without a command, falls through to the
                // table, sheet and list lookups.
                if (StaticCore.Excel.ActiveCell.Formula.ToString().StartsWith("="))
                {
                    command = Drilldown.GetCommandFromRange(StaticCore.Excel.ActiveCell);
                    if (command != null)
                    {
                        galrarix.XLAddin.Menus.mdDrilldown();
                        return 1;
                    }
                }
                Range _Range = StaticCore.Excel.ActiveCell;
                Worksheet _wks = _Range.Parent;
                ListObject _ListObject = _Range.ListObject;
                int Row = _Range.Row;
                object QueryValue = _wks.GetCustomProperty("mdSheetQuery");
                if (QueryValue != null)
                {
                    command = new galrarix.Query.Command.Item().SerializeStringRead(QueryValue.ToString());
                }
                // Prefixes are compared in lower case, so "=mdList(" and the implicit-intersection
                // form "=@mdlist(" both match. "=mdlistdl" also matches because it starts with
                // "=mdlist".
                var ListR = _wks.UsedRange.SpecialCells(Range.ExcelSpecialCells.xlCellTypeFormulas).Cells().Where(o => o.Formula.ToString().ToLower().StartsWith("=mdlist") || o.Formula.ToString().ToLower().StartsWith("=@mdlist")).ToList();
                Range ListR1 = null;
                foreach (Range rlist in ListR)
                {
                    string ErrorMessage = rlist.Validation.ErrorMessage;
                    // The validation ErrorMessage is used as metadata of the form
                    // "Columns:<wide>,<label>:<high>". The bounds use >=, so a list at column 3,
                    // row 5 with "Columns:3,X:10" covers columns 3 to 6 and rows 5 to 15.
                    if (ErrorMessage != null && ErrorMessage.StartsWith("Columns:"))
                    {
                        // A malformed message makes the split index or Convert throw, and that
                        // list is skipped. When several lists cover the cell, the last one
                        // enumerated wins.
                        try
                        {
                            string[] Cols = ErrorMessage.Split(',');
                            int wide = Convert.ToInt32(Cols[0].Split(':')[1]);
                            int high = Convert.ToInt32(Cols[1].Split(':')[1]);
                            if (rlist.Column <= _Range.Column && rlist.Column + wide >= _Range.Column && rlist.Row <= _Range.Row && rlist.Row + high >= _Range.Row)
                            {
                                ListR1 = rlist;
                                command = Drilldown.GetCommandFromRange(rlist);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                // Without a table, a sheet query or a covering list, the cell has no drill
                // context, so nothing is launched.
                if (_ListObject == null & QueryValue == null && ListR1 == null)
                {
                    return -1;
                }
                bool _HasBeenEdited = false;
                if (_ListObject != null)
                {
                    // A table's command replaces any command found from the sheet property or a
                    // list.
                    command = TableQueryResolve.GetCommandFromTable(_ListObject.ToString(), ref _HasBeenEdited);
                }
                if (command == null)
                {
                    return 0;
                }
                // The tags and resolved filters below are applied to the object returned by Clone,
                // not to command itself.
                galrarix.Query.Command.Item commandClone = command.Clone(true);
                galrarix.XLAddin.ExcelReferenceResolver.ResolveFilterExcelReferences(ref commandClone);
                if (_ListObject != null)
                {
                    // table drill
                    foreach (galrarix.Query.Command.OutputItem item in commandClone.output.items)
                    {
                        if (!item.hidden)
                        {
                            // The tag is reset to "" first, so an item whose column isn't found in
                            // the table is left blank.
                            item.tag = "";
                            for (int I = 0; I < _ListObject.ListColumns.Count; I++)
                            {
                                int RowX = _ListObject.DataBodyRange.Row;
                                Range colrange = _ListObject.DataBodyRange.Parent.Range(RowX - 1, I + _ListObject.Range.Column - 1);

                                try
                                {
                                    // A header cell's validation ErrorMessage holds the output
                                    // item name, as written by mdApplyTableColumn. Columns whose
                                    // header has no validation throw and are skipped.
                                    if (item.name.Equals(colrange.Validation.ErrorMessage))
                                    {
                                        // Reads the raw cell value in the active row under the
                                        // matched header. mdDrillThrough instead formats this
                                        // value with Strings.FormatObject.
                                        object V = _ListObject.DataBodyRange.Parent.Range(Row - 1, I + _ListObject.Range.Column - 1).Value;
                                        item.tag = V;
                                        break;
                                    }
                                }
                                catch
                                {
                                }
                            }
                            // Details are cleared only on visible items.
                            item.details = null;
                        }
                    }
                }
                else
                {
                    var CellArr = _wks.UsedRange.SpecialCells(Range.ExcelSpecialCells.xlCellTypeFormulas).Cells();
                    Range r = null;
                    if (QueryValue != null)
                    {
                        // With a sheet query, the anchor is the first formula starting exactly
                        // with "=mdsheet(". This is a narrower match than the four prefixes
                        // mdDrillThrough accepts.
                        r = CellArr.Where(o => o.Formula.ToString().ToLower().StartsWith("=mdsheet(")).FirstOrDefault();
                    }
                    else
                    {
                        r = ListR1;
                    }
                    int W = 0;
                    foreach (galrarix.Query.Command.OutputItem item in commandClone.output.items)
                    {
                        if (!item.hidden)
                        {
                            W = 0;
                            // Scans up to 100 columns to the right of the anchor. Header labels
                            // sit one row below the anchor (Offset(1, W)), and the value comes
                            // from the active row at anchor column + W. For example, with the
                            // anchor in column 5 and a match at W = 2, the value is read from
                            // column 7.
                            while (W < 100)
                            {
                                Range RangeX = r.Offset(1, W);
                                try
                                {
                                    if (item.name.Equals(RangeX.Validation.ErrorMessage))
                                    {
                                        object V = r.Parent.Range(Row - 1, r.Column + W - 1).Value;
                                        item.tag = V;
                                        break;
                                    }
                                }
                                catch
                                {
                                }
                                // In this branch the tag isn't reset first, so an item with no
                                // header match within the 100 columns keeps whatever tag it had.
                                W++;
                            }
                        }
                    }
                }
                // The seed query is resolved on the clone, which is then shown in the launch
                // window owned by the Excel window, in the requested QueryMode.
                new galrarix.Query.Command.Objects.DrillLinkDetails(commandClone, false).ResolveSeedQuery(commandClone);
                new galrarix.Windows.Query.QueryDrillLaunch(StaticCore.Gateway(true), StaticCore.UserSessionID, commandClone, QueryMode).Show(StaticCore.ExcelIWin32Window);
                return -1;

            }
            catch
            {
                // Any failure, including COM errors while reading cells, reports 0.
                return 0;
            }
        }

        /// <summary>
        /// Returns true when the same command name was recorded less than 200 ms ago. For example,
        /// a call made 150 ms after the last stamp is blocked, and one made 250 ms after is
        /// allowed. A name that was never recorded is never blocked.
        /// </summary>
        internal static bool PreventMultipleReentry(string commandName)
        {
            DateTime _LastTime;
            if (_MultipleCallRegister.TryGetValue(commandName, out _LastTime))
            {
                return (DateTime.Now - _LastTime).TotalMilliseconds < 200;
            }
            return false;
        }

        /// <summary>
        /// Stamps the current time for the command. Add is used only for a new key, so a repeated
        /// name never raises a duplicate-key exception.
        /// </summary>
        internal static void UpdatePreventMultipleReentry(String commandName)
        {
            DateTime _LastTime;
            if (_MultipleCallRegister.TryGetValue(commandName, out _LastTime))
            {
                _MultipleCallRegister[commandName] = DateTime.Now;
                return;

            }
            _MultipleCallRegister.Add(commandName, DateTime.Now);
        }

        [ExtendedExcelCommandControlAttributes(FormulaType = FormulaBuilder.FormulaType.mdSuppressRows)]
        [galrarix.XLAddin.Addin.MenuFunction(Category = galrarix.XLAddin.Addin.MenuFunctionAttribute.FunctionCategory.Action)]
        [ExcelFunction(Description = "This hides rows in the DataArea that have zeroes or blanks in each row. If the entire region only has zeroes or blanks then it can hide the Header and Footer too. The rows are not actually hidden, the row height is changed to a value so small that it is invisible. If a recalculation returns a non-zero value the Default Height will be used to resize the row.",
IsVolatile = false, IsMacroType = false)]
        public static object mdSuppressRows([ExcelArgument(AllowReference = true)] object DataArea, [ExcelArgument(Name = "Default Height")] object DefaultHeight, [ExcelArgument(AllowReference = true)] object Disable, [ExcelArgument(AllowReference = true)] object Header, [ExcelArgument(AllowReference = true)] object Footer)
        {
            // Row mode. The default height is 15 unless DefaultHeight converts to a number.
            return SuppressRowCol(SuppressRowColumns.RowOrColumnEnum.Row, DataArea, DefaultHeight, Disable, Header, Footer);
        }


        [ExtendedExcelCommandControlAttributes(FormulaType = FormulaBuilder.FormulaType.mdSuppressColumns)]
        [galrarix.XLAddin.Addin.MenuFunction(Category = galrarix.XLAddin.Addin.MenuFunctionAttribute.FunctionCategory.Action)]
        [ExcelFunction(Description = "This hides columns in the DataArea that have zeroes or blanks in each column. If the entire region only has zeroes or blanks then it can hide the Header and Footer too. The columns are not actually hidden, the column width is changed to a value so small that it is invisible. If a recalculation returns a non-zero value the Default Width will be used to resize the column.",
IsVolatile = false, IsMacroType = false)]
        public static object mdSuppressColumns([ExcelArgument(AllowReference = true)] object DataArea, [ExcelArgument(Name = "Default Width")] object DefaultWidth, [ExcelArgument(AllowReference = true)] object Disable, [ExcelArgument(AllowReference = true)] object Header, [ExcelArgument(AllowReference = true)] object Footer)
        {
            // Column mode. The default width is 8 unless DefaultWidth converts to a number.
            return SuppressRowCol(SuppressRowColumns.RowOrColumnEnum.Column, DataArea, DefaultWidth, Disable, Header, Footer);
        }

        /// <summary>
        /// Only records the settings as a SuppressRowColumns entry in
        /// StaticCore.SuppressRowsColsRegister and returns a label for the calling cell. No row or
        /// column is resized here.
        /// </summary>
        private static object SuppressRowCol(SuppressRowColumns.RowOrColumnEnum RowOrColumn, object DataArea, object DefaultHeightWidth, object Disable, object Header, object Footer)
        {
            // A missing DataArea returns the prompt text as the cell value, and nothing is
            // registered.
            if (DataArea == ExcelDna.Integration.ExcelMissing.Value)
            {
                return "Please supply a data range";
            }
            // The calling cell is the base against which the DataArea, Header and Footer arguments
            // are converted to ranges.
            Range r = new Range(StaticCore.Excel.Caller());
            SuppressRowColumns src = new SuppressRowColumns();
            src.RowOrColumn = RowOrColumn;
            src.DataArea = SuppressRowColumns.ConvertExcelReferenceToRange(r, DataArea);
            src.Header = SuppressRowColumns.ConvertExcelReferenceToRange(r, Header);
            src.Footer = SuppressRowColumns.ConvertExcelReferenceToRange(r, Footer);
            // Disable is true only when a cell reference's value parses as a boolean "True" or
            // "False" (in any case). A literal argument, or text that doesn't parse, leaves it
            // false.
            src.Disable = false;
            try
            {
                if (Disable != ExcelDna.Integration.ExcelMissing.Value)
                {
                    if (Disable is ExcelDna.Integration.ExcelReference)
                    {
                        ExcelReference refDisable = Disable as ExcelReference;
                        src.Disable = bool.Parse(refDisable.GetValue().ToString());
                    }
                }
            }
            catch
            {
            }
            double DefaultW = 15;
            if (RowOrColumn == SuppressRowColumns.RowOrColumnEnum.Column)
            {
                DefaultW = 8;
            }
            try
            {
                if (DefaultHeightWidth != ExcelDna.Integration.ExcelMissing.Value)
                {
                    DefaultW = Convert.ToDouble(DefaultHeightWidth);
                }
            }
            catch
            {
            }
            src.DefaultHeightWidth = DefaultW;
            // Add is called on every evaluation of the formula.
            StaticCore.SuppressRowsColsRegister.Add(src);
            return "Suppress : " + src.DataArea._Address;
        }

        internal static Workbook FindWorkbookByGUID(string GUID)
        {
            // Walks every open workbook. Workbooks with an empty GUID are skipped, so an all-empty
            // GUID string never matches.
            System.Collections.IEnumerator w = StaticCore.Excel.Workbooks();
            Workbook wbBook = null;
            while (w.MoveNext())
            {

                Workbook wb = new Workbook(w.Current);
                if (wb.GUID != System.Guid.Empty)
                {
                    // Compares against Guid.ToString(), the lower-case hyphenated form, so the
                    // caller must pass that same form. Returns null when no workbook matches.
                    if (GUID == wb.GUID.ToString())
                    {
                        wbBook = wb;
                        break;
                    }
                }
            }
            return wbBook;
        }

        /// <summary>
        /// Returns the first worksheet of the given workbook whose GUID string equals GUID, or null
        /// when none does.
        /// </summary>
        internal static galrarix.XLAddin.Worksheet FindWorkSheetByGUID(string GUID, galrarix.XLAddin.Workbook Workbook)
        {
            Worksheet _Worksheet = null;
            IEnumerator<Worksheet> Enum = Workbook.Worksheets.GetEnumerator();
            while (Enum.MoveNext())
            {
                if (GUID == Enum.Current.GUID.ToString())
                {
                    _Worksheet = Enum.Current;
                    break;
                }
            }
            return _Worksheet;
        }

        [ExcelFunction("Drill Through Sheet", IsExceptionSafe = false)]
        public static int mdDrillThroughSheet(object index)
        {
            // Sheet mode: builds new parameter sheets for the chosen drill item instead of opening
            // a window.
            return mdDrillThrough(index, true);
        }

        [galrarix.XLAddin.Addin.Button(Description = "Drill Through", ButtonType = galrarix.XLAddin.Addin.ButtonType.Other, LookupType = galrarix.XLAddin.Addin.ShapeLookupType.Drillthrough)]
        [ExcelFunction("Drill Through", IsExceptionSafe = false)]
        public static int mdDrillThrough(object index)
        {
            // Window mode: opens the drill-through launch window for the chosen drill item.
            return mdDrillThrough(index, false);
        }

        /// <summary>
        /// Finds the command for the active cell, fills output item tags from the active row, picks
        /// a drill item and launches it. Returns 0 when re-entry is blocked, no drill item matches,
        /// or anything throws; otherwise it returns -1.
        /// </summary>
        internal static int mdDrillThrough(object index, bool Use_mdSheet)
        {
            try
            {
                // Blocks a call made within 200 ms of the previous call's end. The finally block
                // re-stamps the time on every exit.
                if (PreventMultipleReentry("mdDrillThrough"))
                {
                    return 0;
                }
                int ix = -1;

                String Code = "";
                try
                {
                    // When the function runs from a shape button, Caller is the shape's name. If
                    // the Shapes.Item lookup with that text fails, the catch leaves Code empty.
                    // Otherwise Code holds the caller text, which is later matched against drill
                    // item codes.
                    object Caller = StaticCore.Excel.Caller();
                    object Shapes = StaticCore.Excel.ActiveSheet.GetType().InvokeMember("Shapes", System.Reflection.BindingFlags.GetProperty, null, StaticCore.Excel.ActiveSheet, null, StaticCore.Excel.CultureInfo);
                    Worksheet wX = new Worksheet(StaticCore.Excel.ActiveSheet);
                    object shObject = Shapes.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, Shapes, new Object[] { Caller.ToString() }, StaticCore.Excel.CultureInfo);
                    Code = Caller.ToString();
                }
                catch
                {
                    Code = "";
                }
                Worksheet _wks = new Worksheet(StaticCore.Excel.ActiveSheet);
                galrarix.Query.Command.Item command = null;
                ListObject _ListObject = StaticCore.Excel.ActiveCell.ListObject;
                Range reng = StaticCore.Excel.ActiveCell;
                int Row = reng.Row;
                bool _HasBeenEdited = false;
                // The sources are checked in this order, each overriding the last: table, then the
                // sheet query property, then a covering list formula. This is a different order
                // from mdDrillonTableRow.
                if (_ListObject != null)
                {
                    command = TableQueryResolve.GetCommandFromTable(_ListObject.ToString(), ref _HasBeenEdited);
                }
                object QueryValue = _wks.GetCustomProperty("mdSheetQuery");
                if (QueryValue != null)
                {
                    command = new galrarix.Query.Command.Item().SerializeStringRead(QueryValue.ToString());
                }
                var ListR = _wks.UsedRange.SpecialCells(Range.ExcelSpecialCells.xlCellTypeFormulas).Cells().Where(o => o.Formula.ToString().ToLower().StartsWith("=mdlist") || o.Formula.ToString().ToLower().StartsWith("=@mdlist") || o.Formula.ToString().ToLower().StartsWith("=mdlistdl") || o.Formula.ToString().ToLower().StartsWith("=@mdlistdl")).ToList();
                Range ListR1 = null;
                foreach (Range rlist in ListR)
                {
                    string ErrorMessage = rlist.Validation.ErrorMessage;
                    if (ErrorMessage != null && ErrorMessage.StartsWith("Columns:"))
                    {
                        try
                        {
                            string[] Cols = ErrorMessage.Split(',');
                            int wide = Convert.ToInt32(Cols[0].Split(':')[1]);
                            int high = Convert.ToInt32(Cols[1].Split(':')[1]);
                            if (rlist.Column <= reng.Column && rlist.Column + wide >= reng.Column && rlist.Row <= reng.Row && rlist.Row + high >= reng.Row)
                            {
                                ListR1 = rlist;
                                command = Drilldown.GetCommandFromRange(rlist);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                // With no command from the table, sheet or list, the active cell's own formula is
                // tried. Its references are resolved only when a gateway exists, and no tags are
                // filled on this path.
                if (command == null)
                {
                    if (StaticCore.Excel.ActiveCell.Formula.ToString().StartsWith("="))
                    {
                        command = Drilldown.GetCommandFromRange(StaticCore.Excel.ActiveCell);
                    }
                    if (StaticCore.Gateway() != null)
                    {
                        ExcelReferenceResolver.ResolveFilterExcelReferences(ref command);
                    }
                }
                else
                {
                    if (_ListObject == null & QueryValue == null && ListR1 == null)
                    {
                        return -1;
                    }
                    // Here the command itself is resolved and tagged, not a clone.
                    ExcelReferenceResolver.ResolveFilterExcelReferences(ref command);

                    if (_ListObject != null)
                    {
                        // table drill
                        foreach (galrarix.Query.Command.OutputItem item in command.output.items)
                        {
                            if (!item.hidden)
                            {
                                item.tag = "";
                                for (int I = 0; I < _ListObject.ListColumns.Count; I++)
                                {
                                    int RowX = _ListObject.DataBodyRange.Row;
                                    Range colrange = _ListObject.DataBodyRange.Parent.Range(RowX - 1, I + _ListObject.Range.Column - 1);

                                    try
                                    {
                                        if (item.name.Equals(colrange.Validation.ErrorMessage))
                                        {
                                            object V = _ListObject.DataBodyRange.Parent.Range(Row - 1, I + _ListObject.Range.Column - 1).Value;
                                            // The table value is formatted to text with
                                            // Strings.FormatObject before it is stored as the tag.
                                            item.tag = Strings.FormatObject(V);
                                            break;
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if (command != null)
                        {
                            var CellArr = _wks.UsedRange.SpecialCells(Range.ExcelSpecialCells.xlCellTypeFormulas).Cells();
                            Range r = null;
                            if (QueryValue != null)
                            {
                                // The anchor is the first formula cell starting with any of the
                                // four mdsheet or mdsheetdl prefixes, with or without "@".
                                r = CellArr.Where(o => o.Formula.ToString().ToLower().StartsWith("=mdsheet(") || o.Formula.ToString().ToLower().StartsWith("=@mdsheet(") || o.Formula.ToString().ToLower().StartsWith("=mdsheetdl(") || o.Formula.ToString().ToLower().StartsWith("=@mdsheetdl(")).FirstOrDefault();
                            }
                            else
                            {
                                r = ListR1;
                            }
                            int W = 0;
                            foreach (galrarix.Query.Command.OutputItem item in command.output.items)
                            {
                                if (!item.hidden)
                                {
                                    W = 0;
                                    while (W < 100)
                                    {
                                        Range RangeX = r.Offset(1, W);
                                        try
                                        {
                                            if (item.name.Equals(RangeX.Validation.ErrorMessage))
                                            {
                                                object V = r.Parent.Range(Row - 1, r.Column + W - 1).Value;
                                                item.tag = V;
                                                break;
                                            }
                                        }
                                        catch
                                        {
                                        }
                                        W++;
                                    }
                                }
                            }

                        }
                    }
                }
                // A null index skips the drill launch, and the call returns -1.
                if (index != null)
                {
                    ix = -1;
                    // With no index argument, the drill item whose code equals the calling shape's
                    // name is chosen, and the last match wins. If command is null here, the
                    // exception is caught and 0 is returned.
                    if (index is System.Reflection.Missing || index is ExcelDna.Integration.ExcelMissing)
                    {
                        for (int I = 0; I < command.drill.items.Count; I++)
                        {
                            if (command.drill.items[I].code == Code)
                            {
                                ix = I;
                            }
                        }
                    }
                    else
                    {
                        // A numeric index is used directly as a zero-based position, so "2"
                        // selects the third drill item, and an out-of-range number throws and
                        // returns 0. Non-numeric text is matched against drill item codes, and the
                        // last match wins.
                        if (!Int32.TryParse(index.ToString(), out ix))
                        {
                            ix = -1;
                            for (int I = 0; I < command.drill.items.Count; I++)
                            {
                                if (command.drill.items[I].code == index.ToString())
                                {
                                    ix = I;
                                }
                            }
                        }
                    }

                    if (ix == -1)
                    {
                        return 0;
                    }
                    // The chosen drill item drives both the window and the sheet mode.
                    galrarix.Query.Command.DrillItem drillItem = command.drill.items[ix];


                    if (!Use_mdSheet)
                    {
                        new galrarix.Windows.Query.QueryDrillThroughLaunch(StaticCore.Gateway(), StaticCore.UserSessionID, command, drillItem, null).Show();
                    }
                    else
                    {
                        // The drill-through query is prepared once. It is used only when the drill
                        // item has no split filter.
                        galrarix.Query.Command.Item drillQueryItem = galrarix.Query.Library.Filter.PrepareForDrillThrough(command, drillItem);
                        // Without a table, split items are processed in descending order of value.
                        // With a table, they are processed in the order SplitListGet returns them.
                        if (_ListObject == null)
                        {
                            // Without a table, the sheets are built by the action below before
                            // the hierarchy pane refresh runs.
                            Action worker = new Action(() =>
                            {
                                // An empty _splitOnFilterName builds one sheet with no suffix.
                                // Otherwise each split item gets its own sheet, built from its own
                                // query item, with its value appended to the title.
                                if (drillItem._splitOnFilterName != "")
                                {
                                    foreach (galrarix.Query.Split.Item splitItem in StaticCore.Gateway().query.SplitListGet(StaticCore.UserSessionID, command, drillItem, drillItem.title, "").items.OrderByDescending(o => o.value))
                                    {
                                        CreatemdSheetWorksheet(_wks, drillItem, splitItem.queryItem, splitItem.value);
                                    }
                                }
                                else
                                {
                                    CreatemdSheetWorksheet(_wks, drillItem, drillQueryItem, "");
                                }
                            });
                            // The action runs at once on the current thread.
                            worker();
                        }
                        else
                        {
                            if (drillItem._splitOnFilterName != "")
                            {
                                foreach (galrarix.Query.Split.Item splitItem in StaticCore.Gateway().query.SplitListGet(StaticCore.UserSessionID, command, drillItem, drillItem.title, "").items)
                                {
                                    CreatemdSheetWorksheet(_wks, drillItem, splitItem.queryItem, splitItem.value);
                                }
                            }
                            else
                            {
                                CreatemdSheetWorksheet(_wks, drillItem, drillQueryItem, "");
                            }
                        }
                        // The hierarchy pane is refreshed once, after all sheets are built.
                        CTPManager.RefreshHierCTP(_wks.Parent);
                    }
                }
                return -1;
            }
            catch
            {
                return 0;
            }
            finally
            {
                // Re-stamps the time even after an early return or an exception, so the 200 ms
                // window always counts from the last exit.
                UpdatePreventMultipleReentry("mdDrillThrough");
            }
        }

        /// <summary>
        /// Builds a new sheet next to _wks. Column B holds one labelled parameter row per active
        /// filter, with its editable value in column C. Each filter value is rewritten to point at
        /// its cell, and the query is stored as "mdSheetQuery". An "=mdsheet(...)" formula in
        /// column E references every value cell, and two resolved title lines sit above it. Any
        /// failure is swallowed, which can leave a partly built sheet.
        /// </summary>
        private static void CreatemdSheetWorksheet(Worksheet _wks, galrarix.Query.Command.DrillItem drillItem, galrarix.Query.Command.Item drillQueryItem, string CodeValue)
        {
            bool OldVal = StaticCore.PreventMdCalc;
            // galrarix calculation is suppressed while the sheet is being built, so partial
            // layouts are not recalculated. The old value is restored after the catch, so a
            // failure also restores it.
            StaticCore.PreventMdCalc = true;
            try
            {
                // Lets pending window messages run before the sheet is created.
                Application.DoEvents();
                String title = drillItem.title;
                if (!String.IsNullOrEmpty(CodeValue))
                {
                    // For example, title "Sales" with split value "North" becomes "Sales (North)"
                    // before invalid characters are removed.
                    title = title + " (" + CodeValue + ")";
                }
                title = CreateValidSheetName(title);
                Worksheet _mdSheet = _wks.Parent.AddWorkSheet(_wks, title);
                if (_mdSheet == null)
                {
                    // No sheet means nothing to build. The finally block still restores
                    // PreventMdCalc.
                    return;
                }
                // Validate takes the query by ref, so drillQueryItem may be replaced before its
                // filters are read.
                StaticCore.Gateway().query.Validate(StaticCore.UserSessionID, ref drillQueryItem, galrarix.Query.ValidLevel.FiltersAll, galrarix.Query.ValidDetails.None);
                _mdSheet.ParentGUID = _wks.GUID;
                _mdSheet.TabColor = ColorTranslator.ToOle(Color.FromName("Yellow"));
                int GPosR = 2;
                int GPosC = 2;

                List<string> Adds = new List<string>();
                // Column A is a narrow margin, B (labels) is 25 wide, C (values) is 15 wide, and D
                // is a narrow gap before the output in column E.
                _mdSheet.NewRange(GPosR, 1).Width = 2;
                _mdSheet.NewRange(GPosR, 2).Width = 25;
                _mdSheet.NewRange(GPosR, 3).Width = 15;
                _mdSheet.NewRange(GPosR, 4).Width = 2;
                var x = new Range.XLBordersIndex[]{Range.XLBordersIndex.xlEdgeTop,
                    Range.XLBordersIndex.xlEdgeLeft,
                    Range.XLBordersIndex.xlEdgeRight,
                    Range.XLBordersIndex.xlEdgeBottom};
                foreach (galrarix.Query.Command.FilterItem fi in drillQueryItem.filter.items)
                {
                    // Filters whose behaviour is None get no parameter row and are left untouched
                    // in the query.
                    if (fi.attributes.behaviour != galrarix.Query.Command.FilterBehaviour.None)
                    {
                        bool isRange = false;
                        // A filter is treated as a range only when its behaviour isn't Single and
                        // it has more than one item. Only items[0] and items[1] are used.
                        if (fi.attributes.behaviour != galrarix.Query.Command.FilterBehaviour.Single)
                        {
                            if (fi.items.Count > 1)
                            {
                                isRange = true;
                            }
                        }

                        string itemValue = "";
                        // A filter with an empty item list throws here, and the catch ends the
                        // build.
                        itemValue = fi.items[0].value;
                        string itemdesc = galrarix.Query.Library.Filter.GetDescription(fi);
                        if (isRange)
                        {
                            itemdesc += " From";
                        }
                        itemdesc += ":";
                        _mdSheet.NewRange(GPosR, GPosC).Formula = itemdesc;
                        _mdSheet.NewRange(GPosR, GPosC).IndentLevel = 1;
                        _mdSheet.NewRange(GPosR, GPosC).Font.Bold = true;
                        _mdSheet.NewRange(GPosR, GPosC).BackColor = Color.LightBlue;
                        // The leading apostrophe stores the value as text, so Excel doesn't turn a
                        // code such as "001" into the number 1.
                        _mdSheet.NewRange(GPosR, GPosC + 1).Formula = "'" + itemValue;
                        _mdSheet.NewRange(GPosR, GPosC + 1).BackColor = Color.LightGray;
                        Range rng = _mdSheet.NewRange(GPosR, GPosC + 1);
                        foreach (Range.XLBordersIndex borderIndex in x)
                        {
                            SetmdSheetParameterBorder(rng, borderIndex);
                        }
                        String r = _mdSheet.NewRange(GPosR, GPosC + 1)._Address;
                        // The filter value becomes a formula pointing at the parameter cell, so
                        // the saved query reads whatever the user types there.
                        fi.items[0].value = "=" + r;
                        Adds.Add(r);
                        // For example, one single filter and one range filter fill rows 2, 3 and
                        // 4, leaving GPosR at 5.
                        GPosR++;
                        if (isRange)
                        {
                            itemValue = fi.items[1].value;
                            itemdesc = galrarix.Query.Library.Filter.GetDescription(fi);
                            if (isRange)
                            {
                                itemdesc += " To";
                            }
                            itemdesc += ":";
                            _mdSheet.NewRange(GPosR, GPosC).Formula = itemdesc;
                            _mdSheet.NewRange(GPosR, GPosC).IndentLevel = 1;
                            _mdSheet.NewRange(GPosR, GPosC).Font.Bold = true;
                            _mdSheet.NewRange(GPosR, GPosC).BackColor = Color.LightBlue;
                            _mdSheet.NewRange(GPosR, GPosC + 1).Formula = "'" + itemValue;
                            _mdSheet.NewRange(GPosR, GPosC + 1).BackColor = Color.LightGray;
                            rng = _mdSheet.NewRange(GPosR, GPosC + 1);
                            foreach (Range.XLBordersIndex borderIndex in x)
                            {
                                SetmdSheetParameterBorder(rng, borderIndex);
                            }
                            r = _mdSheet.NewRange(GPosR, GPosC + 1)._Address;
                            Adds.Add(r);
                            fi.items[1].value = "=" + r;
                            GPosR++;
                        }
                    }
                }
                // The row count is GPosR - 2, the number of parameter rows written from row 2
                // down.
                Range rn = _mdSheet.NewRange(2, 2).Resize(GPosR - 2, null);
                foreach (Range.XLBordersIndex borderIndex in x)
                {
                    SetmdSheetParameterBorder(rn, borderIndex);
                }
                GPosR++;
                // Serialised after the filters were rewritten, so the stored query holds the
                // cell-reference form.
                string PropStr = drillQueryItem.SerializeStringWrite();
                _mdSheet.SetCustomProperty("mdSheetQuery", PropStr);
                _mdSheet.SetCustomProperty("mdIsDrillthrough", true);
                // The sheet is activated and Commands.OnSheet is called before the mdsheet formula
                // is written.
                _mdSheet.Activate();
                Commands.OnSheet();
                // Title text is resolved against the rewritten query for the title line and the
                // report title line.
                String sx = galrarix.Query.Library.Filter.DrillThroughResolve(drillItem.title, drillQueryItem, drillItem, "", false).Trim();
                String sy = galrarix.Query.Library.Filter.DrillThroughResolve(drillItem.titleReport, drillQueryItem, drillItem, "", false).Trim();
                GPosR++;
                GPosR++;
                // Continuing the example, GPosR goes 5, 6, 7, 8, so the formula lands in E8 and
                // the two titles go to E5 and E6.
                _mdSheet.NewRange(GPosR, 5).Formula = "=mdsheet(" + String.Join(",", Adds.ToArray()) + ")";
                // Query tables are refreshed so the output exists before the used columns are
                // measured for AutoFit.
                StaticCore.QueryTableRegister.RefreshQueryTables(_mdSheet);
                int uar = _mdSheet.UsedRange.Columns.Count;
                // Auto-fits as many columns from E onward as the used range has columns.
                _mdSheet.NewRange(GPosR, 5).Resize(rowSize: null, columnSize: uar).EntireColumn.AutoFit();
                _mdSheet.NewRange(GPosR - 3, 5).Formula = ExcelReferenceResolver.ResolveReference(_mdSheet, sx);
                _mdSheet.NewRange(GPosR - 3, 5).Font.Bold = true;
                _mdSheet.NewRange(GPosR - 2, 5).Formula = ExcelReferenceResolver.ResolveReference(_mdSheet, sy);
                _mdSheet.NewRange(GPosR - 2, 5).Font.Bold = true;
            }
            catch
            {
            }
            finally
            {
                // Restores the caller's PreventMdCalc value on every exit, including the early
                // return.
                StaticCore.PreventMdCalc = OldVal;
            }
        }

        private static void SetmdSheetParameterBorder(Range rng, Range.XLBordersIndex borderType)
        {
        }

        /// <summary>
        /// Removes characters Excel doesn't allow in sheet names: / \ * [ ] : ?. For example,
        /// "Q1/Q2 [draft]" becomes "Q1Q2 draft".
        /// </summary>
        private static string CreateValidSheetName(string title)
        {
            title = title.Replace("/", "");
            title = title.Replace("//", "");
            title = title.Replace("\\", "");
            title = title.Replace("*", "");
            title = title.Replace("[", "");
            title = title.Replace("]", "");
            title = title.Replace(":", "");
            title = title.Replace("?", "");
            return title;
        }

        private static void drillThrough_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Brings the Excel window back to the foreground when the form is closing.
            StaticCore.ExcelIWin32Window.SetActiveWindow();
        }

        /// <summary>
        /// Tags the active cell's table column by writing UniqueKey into the validation
        /// ErrorMessage of the header cell above the data body. The drill functions match output
        /// item names against this message.
        /// </summary>
        public static int mdApplyTableColumn(string UniqueKey)
        {
            try
            {
                int TheCol = StaticCore.Excel.ActiveCell.Column;
                ListObject _ListObject = StaticCore.Excel.ActiveCell.ListObject;
                Range rng2 = null;
                if (_ListObject != null)
                {
                    int RowX = _ListObject.DataBodyRange.Row;
                    // The active cell's column is used with the header row, the row just above
                    // DataBodyRange.
                    rng2 = _ListObject.DataBodyRange.Parent.Range(RowX - 1, TheCol - 1);
                    Validation val = rng2.Validation;
                    // Existing validation is deleted before input-only validation is added.
                    // Otherwise Add would meet a cell that already has validation.
                    val.Delete();
                    val.Add(Validation.XlDVType.xlValidateInputOnly);
                    val.ErrorMessage = UniqueKey;
                }
                // An empty key also clears values in a range that starts at the header cell and is
                // resized to the data body's row count.
                if (UniqueKey.Equals(string.Empty) && rng2 != null)
                {
                    rng2 = rng2.Resize(rowSize: _ListObject.DataBodyRange.Rows.Count);
                    rng2.Value = "";
                }
            }
            catch (Exception)
            {
            }
            // Returns 0 on every path, including failures.
            return 0;
        }

        [galrarix.XLAddin.Addin.MenuFunction(Category = galrarix.XLAddin.Addin.MenuFunctionAttribute.FunctionCategory.Save)]
        [ExcelFunction(Name = "mdSetSaveCopyAsLogCell", Description = "By identifying the LogCell cell reference the mdSaveCopyAsyyyyMMdd macro will return the date and time of when the workbook was saved and the full path with file name.")]
        public static object mdSetSaveCopyAsLogCell([ExcelArgument(AllowReference = true)] object LogCell)
        {
            Range r = null;
            try
            {
                Range myRange = new Range(StaticCore.Excel.Caller());
                r = SuppressRowColumns.ConvertExcelReferenceToRange(myRange, LogCell);
                // Parent.Parent of the calling cell is its workbook, which stores the log cell's
                // address for mdSaveCopyAsyyyyMMdd.
                myRange.Parent.Parent.SetCustomProperty("mdSaveCopyAsLogCell", r._Address);
            }
            catch
            {
            }
            return "Save as Log Cell:" + r._Address;
        }

        [galrarix.XLAddin.Addin.MenuFunction(Category = galrarix.XLAddin.Addin.MenuFunctionAttribute.FunctionCategory.Save)]
        [ExcelFunction(Name = "mdSetSaveCopyAsPath", Description = "The mdSaveCopyAsyyyyMDdd macro can be extended to use the specified directory Path argument when it saves the workbook.")]
        public static object mdSetSaveCopyAsPath(string path)
        {
            try
            {
                Range myRange = new Range(StaticCore.Excel.Caller());
                // Stores the folder used in place of the workbook's own path when saving a copy.
                myRange.Parent.Parent.SetCustomProperty("mdSaveCopyAsPath", path);
            }
            catch
            {
            }
            return path;
        }

        [galrarix.XLAddin.Addin.MenuFunction(Category = galrarix.XLAddin.Addin.MenuFunctionAttribute.FunctionCategory.Save)]
        [ExcelFunction(Name = "mdSetSaveCopyAsDate", Description = "The mdSaveCopyAsyyyMMdd macro can be extended to append a referenced or calculated date instead of using todays date, eg mdSetSaveCopyAsDate(TODAY() -1) or mdSetSaveCopyAsDate(D7)")]
        public static object mdSetSaveCopyAsDate(DateTime Date)
        {
            try
            {
                Range myRange = new Range(StaticCore.Excel.Caller());
                // Stored as an OLE Automation date number. mdSaveCopyAsyyyyMMdd reads it back with
                // DateTime.FromOADate.
                myRange.Parent.Parent.SetCustomProperty("mdSaveCopyAsDate", Date.ToOADate());
            }
            catch
            {
            }
            return Date.ToString();
        }

        [galrarix.XLAddin.Addin.MenuFunction(Category = galrarix.XLAddin.Addin.MenuFunctionAttribute.FunctionCategory.Save)]
        [ExcelFunction(Name = "mdSetSaveCopyAsName", Description = "The mdSaveCopyAsyyyyMDdd macro can be extended to use the specified Name argument for the file name when it saves the workbook.")]
        public static object mdSetSaveCopyAsName(String Name)
        {
            try
            {
                Range myRange = new Range(StaticCore.Excel.Caller());
                // Stores the file root that replaces the workbook's own name when saving a copy.
                myRange.Parent.Parent.SetCustomProperty("mdSaveCopyAsName", Name);
            }
            catch
            {
            }
            return Name;
        }


        [galrarix.XLAddin.Addin.Button(Description = "Save Workbook", ButtonType = galrarix.XLAddin.Addin.ButtonType.Other)]
        public static void mdSaveCopyAsyyyyMMdd()
        {
            try
            {
                // The workbook is taken from the active cell, so the custom properties read below
                // come from that workbook.
                Range myRange = StaticCore.Excel.ActiveCell;
                Workbook myWorkbook = myRange.Parent.Parent;
                if (myWorkbook == null)
                {
                    return;
                }
                DateTime _DateTime = DateTime.Now;
                object DateVal = myWorkbook.GetCustomProperty("mdSaveCopyAsDate");
                if (DateVal != null)
                {
                    // A stored date replaces today's date in the file name suffix.
                    _DateTime = DateTime.FromOADate(Convert.ToDouble(DateVal));
                }
                // Splits on every dot: "a.b.xlsx" gives root "a" and extension "xlsx", and a name
                // without a dot gives the whole name for both.
                string Ext = myWorkbook.Name.Split('.').Last();
                string FileRoot = myWorkbook.Name.Split('.').First();

                object path = myWorkbook.GetCustomProperty("mdSaveCopyAsPath");
                if (path == null)
                {
                    path = myWorkbook.Path;
                }
                object FileName = myWorkbook.GetCustomProperty("mdSaveCopyAsName");
                if (FileName != null)
                {
                    FileRoot = FileName.ToString();
                }

                String SaveAsErr = "";
                // The copy is named <path>\<root>_<yyyyMMdd>.<ext>, for example
                // "Budget_<yyyyMMdd>.xlsx". SaveCopyAs reports success and returns any error text
                // through SaveAsErr.
                bool Ret = myWorkbook.SaveCopyAs(path + "\\" + FileRoot +
                    _DateTime.ToString("_yyyyMMdd") + "." + Ext, out SaveAsErr);
                //AssignToLogCell
                object LogCell = myWorkbook.GetCustomProperty("mdSaveCopyAsLogCell");
                if (LogCell != null)
                {
                    // The stored address is resolved on the active cell's sheet.
                    Range rngLogCell = myRange.Parent.Range(LogCell.ToString());
                    // Writes the current time and any error text into the log cell, then colours
                    // it white on success and red on failure.
                    rngLogCell.Value = (DateTime.Now).ToString() + " : " + SaveAsErr;
                    if (Ret)
                    {
                        rngLogCell.BackColor = System.Drawing.Color.White;
                    }
                    else
                    {
                        rngLogCell.BackColor = System.Drawing.Color.Red;
                    }
                }
            }
            catch
            {
            }
        }

    }
}
