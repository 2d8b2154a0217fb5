/*
 * Excel add-in commands: shape-button macros, worksheet functions, and handlers for double-click,
 * sheet, window, recalculation and key events, all reached through the static StaticCore wrapper
 * of the running Excel instance. Button macros find the calling shape by the name Excel's Caller
 * returns and pass that name to helpers such as WritebackHelper or the query-table refresh.
 * OnDoubleClick tries a fixed chain of lookup handlers and stops at the first that applies.
 * mdDatamodelTableExport builds one new sheet per chosen table through BuildDumpTable, and for
 * tables that allow writeback it stores a writeback definition built by CreateDumpWriteback.
 * Shared static state links the handlers: _RefreshTablesOnRecalc decides whether OnRecalc
 * refreshes tables or lookups recalculate the sheet themselves, Lock keeps table and split
 * refreshes from overlapping, and _CurrentSheet holds the sheet cached by OnSheet and OnWindow for
 * OnRecalc.
 */
using System;
using Microsoft.VisualBasic.CompilerServices;
using System.Collections.Generic;
using System.Linq;
using System.Media;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using ExcelDna.Integration;
using ExcelDna.Integration.CustomUI;
using galrarix.Schema.Product;
using galrarix.Schema.CustomTable;
using galrarix.Schema.Table;
using galrarix.Schema.Field;
using galrarix.XLAddin.Addin;
using galrarix.Windows;
using galrarix.Windows.Lookup;
using Reference = galrarix.XLAddin.Types.Reference;
using galrarix.Query.Data;
using galrarix.XLAddin.Types;
using galrarix.XLAddin;


namespace galrarix.XLAddin
{
    /// <summary>
    /// All members are static, so state such as the refresh flag, the lock and the cached sheet is
    /// shared by every workbook open in this Excel session.
    /// </summary>
    public class Commands
    {
        //Menu Items Start
        public static void mdShowToolbarDesigner()
        {

            //Opening a new UI instance
            //Prevents multiple CTP Designer instances
            if (IsFloatingFormDesignerOpen() == false)
            {
                // The designer is shown modeless, owned by the Excel main window, so it stays
                // above Excel while the user keeps working in the sheet.
                Forms.FloatingFormDesigner formDesigner = new Forms.FloatingFormDesigner();
                formDesigner.Show(StaticCore.ExcelIWin32Window);
            }

        }

        /// <summary>
        /// Scans Application.OpenForms for the first form whose Name matches and casts it with
        /// 'as'. It returns null when no such form is open, and also when a form with that name is
        /// not of the property dialog type.
        /// </summary>
        public static Forms.FloatingToolarPropDialog GetFloatingFormDesignerFormPropDialog()
        {
            foreach (System.Windows.Forms.Form frm in System.Windows.Forms.Application.OpenForms)
            {
                if (frm.Name == "FloatingToolarPropDialog")
                {
                    return frm as Forms.FloatingToolarPropDialog;
                }
            } return null;
        }

        /// <summary>
        /// Form names are compared exactly and case-sensitively, so this depends on the property
        /// dialog keeping the Name it is given in its own class.
        /// </summary>
        public static bool IsFloatingFormDesignerPropGridOpen()
        {
            //Opening a new UI instance
            //Prevents multiple CTP Designer Property Grid instances
            foreach (System.Windows.Forms.Form frm in System.Windows.Forms.Application.OpenForms)
            {
                if (frm.Name == "FloatingToolarPropDialog")
                    return true;
            } return false;
        }

        /// <summary>
        /// Used by mdShowToolbarDesigner to allow at most one designer at a time; a found form is
        /// not brought to the front, the call simply does nothing.
        /// </summary>
        public static bool IsFloatingFormDesignerOpen()
        {
            //Opening a new UI instance
            //Prevents multiple CTP Designer instances
            foreach (System.Windows.Forms.Form frm in System.Windows.Forms.Application.OpenForms)
            {
                if (frm.Name == "FloatingFormDesigner")
                    return true;
            } return false;
        }

        [galrarix.XLAddin.Addin.Button(ButtonType = ButtonType.Writeback, Description = "Clear Writeback", LookupType = ShapeLookupType.Writeback)]
        public static void mdClearWriteback()
        {
            try
            {
                // For a macro started from a shape, Caller gives the shape's name; that name is
                // both the shape key and the storage key of the writeback definition.
                object csrCell = StaticCore.Excel.Caller();
                object shape = StaticCore.Excel.ActiveSheet.GetType().InvokeMember("Shapes", System.Reflection.BindingFlags.GetProperty, null, StaticCore.Excel.ActiveSheet, null, StaticCore.Excel.CultureInfo);
                // The Item result is not kept: the call only makes an unknown shape name throw,
                // and the empty catch then ends the command without changes.
                shape.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, shape, new object[] { csrCell.ToString() }, StaticCore.Excel.CultureInfo);
                string shapeString = csrCell.ToString();
                Worksheet wksCell = StaticCore.Excel.ActiveCell.Parent;
                // The writeback is cleared on the sheet that holds the active cell, with the final
                // flag passed as false.
                WritebackHelper.ClearWriteback(shapeString, wksCell, false);

            }
            catch
            {
            }
        }
        //Menu Items End

        [galrarix.XLAddin.Addin.Button(ButtonType = ButtonType.Writeback, Description = "Active Data Entry - Row", LookupType = ShapeLookupType.Writeback)]
        public static void mdShowActiveDataEntryRow()
        {
            // Row mode, data entry only: the lookup form gets singleRow true and DataEntryOnly
            // true.
            _mdShowActiveDataEntry(singleRow: true, DataEntryOnly: true);
        }



        [galrarix.XLAddin.Addin.Button(ButtonType = ButtonType.Writeback, Description = "Active Data Entry", LookupType = ShapeLookupType.Writeback)]
        public static void mdShowActiveDataEntry()
        {
            // Whole-table data entry only: singleRow false, DataEntryOnly true.
            _mdShowActiveDataEntry(singleRow: false, DataEntryOnly: true);
        }


        [galrarix.XLAddin.Addin.Button(ButtonType = ButtonType.Writeback, Description = "Active Data Entry Edit", LookupType = ShapeLookupType.Writeback)]
        public static void mdShowActiveDataEntryEdit()
        {
            // Whole-table mode with editing allowed: the only combination that passes
            // DataEntryOnly as false.
            _mdShowActiveDataEntry(singleRow: false, DataEntryOnly: false);
        }

        /// <summary>
        /// Shared body of the three data-entry buttons; the two flags are passed unchanged to the
        /// WritebackLookup constructor. Any failure is swallowed after closing the half-built form,
        /// so a button press never raises an error in Excel.
        /// </summary>
        private static void _mdShowActiveDataEntry(bool singleRow, bool DataEntryOnly)
        {
            System.Windows.Forms.Form frmLookup = null;

            try
            {
                // Only one WritebackLookup can be open: if one exists it is activated and
                // returned, and the new button's settings are ignored.
                foreach (System.Windows.Forms.Form frm in System.Windows.Forms.Application.OpenForms)
                {
                    if (frm.Name == "WritebackLookup")
                    {
                        frm.Activate();
                        return;
                    }
                }

                // Same shape check as in mdClearWriteback: an unknown shape name throws before any
                // form is created, so frmLookup is still null in the catch.
                object csrCell = StaticCore.Excel.Caller();
                object shape = StaticCore.Excel.ActiveSheet.GetType().InvokeMember("Shapes", System.Reflection.BindingFlags.GetProperty, null, StaticCore.Excel.ActiveSheet, null, StaticCore.Excel.CultureInfo);
                shape.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, shape, new object[] { csrCell.ToString() }, StaticCore.Excel.CultureInfo);
                string shapeString = csrCell.ToString();
                Worksheet wks = new Worksheet(StaticCore.Excel.ActiveSheet);

                // The writeback definition is read from the workbook's storage under the shape
                // name, the key CreateDumpWriteback saves it under.
                galrarix.XLAddin.Types.Writeback test = WritebackHelper.Deserialise(wks.Parent.Storage, shapeString);
                if (test == null) { System.Windows.Forms.MessageBox.Show(shapeString + " does not exist."); }
                // The form receives the shape name and the active sheet rather than the
                // deserialised definition.
                frmLookup = new galrarix.XLAddin.Forms.WritebackLookup(shapeString, wks, singleRow, DataEntryOnly);

                // Shown modeless and owned by the Excel window, like the toolbar designer.
                frmLookup.Show(StaticCore.ExcelIWin32Window);
            }
            catch
            {
                // Cleanup runs in its own try so that an error while closing a partly built form
                // is also swallowed.
                try
                {
                    if (frmLookup != null) { frmLookup.Close(); frmLookup = null; }
                }
                catch { }

            }
        }


        public static void mdShowSendUI()
        {
            CTPManager.ShowSendCTP();
        }

        public static void mdRefreshTablesOnRecalcOn()
        {
            // With the flag on, OnRecalc refreshes query tables on each recalculation, and lookups
            // and cycling skip their own explicit recalc.
            _RefreshTablesOnRecalc = true;
        }

        public static void mdRefreshTablesOnRecalcOff()
        {
            // With the flag off, tables refresh only on request, and lookup selections in
            // OnDoubleClick and CycleLookup call mdRecalcActiveWorksheet themselves.
            _RefreshTablesOnRecalc = false;
        }

        public static void mdRefreshMQTableButton()
        {
            try
            {
                // Button form of mdRefreshMQTable: the database and table codes come from the
                // calling shape's name instead of arguments.
                object csrCell = StaticCore.Excel.Caller();
                object shape = StaticCore.Excel.ActiveSheet.GetType().InvokeMember("Shapes", System.Reflection.BindingFlags.GetProperty, null, StaticCore.Excel.ActiveSheet, null, StaticCore.Excel.CultureInfo);
                shape.GetType().InvokeMember("Item", System.Reflection.BindingFlags.InvokeMethod, null, shape, new object[] { csrCell.ToString() }, StaticCore.Excel.CultureInfo);
                string shapeString = csrCell.ToString();
                // An empty shape name ends the command before it is split.
                if (shapeString == "") return;
                // The name is split on underscores: "SALES_ORDERS" gives database "SALES" and
                // table "ORDERS"; "A_B_C" gives "A" and "B", dropping the rest; a name with no
                // underscore throws on index 1 and the catch ends the command.
                string databaseCode = shapeString.Split('_')[0];
                string tableCode = shapeString.Split('_')[1];
                // The empty service code selects the local or single remote connection, as the
                // worksheet function does.
                StaticCore.SellarenlisedQueryTableRefresh("", databaseCode, tableCode);


            }
            catch
            {
            }

        }

        [ExcelFunction(Name = "mdRefreshMQTable", Description = "This function will refresh the specified Sellarenlised Query Table on a local or singular remote connection.")]
        [MenuFunction(Category = MenuFunctionAttribute.FunctionCategory.MTQ)]
        public static bool mdRefreshMQTable(string databaseCode, string tableCode)
        {

            // Returns false while Excel's function wizard is evaluating the formula, so no refresh
            // runs as arguments are typed.
            if (ExcelDnaUtil.IsInFunctionWizard())
                return false;
            return StaticCore.SellarenlisedQueryTableRefresh("", databaseCode, tableCode);

        }

        [ExcelFunction(Name = "mdRefreshMQTableOnService", Description = "This Function will refresh the specified Sellarenlise Query Table on the nominated service connection.")]
        [MenuFunction(Category = MenuFunctionAttribute.FunctionCategory.MTQ)]
        public static bool mdRefreshMQTableOnService(string serviceCode, string databaseCode, string tableCode)
        {

            if (ExcelDnaUtil.IsInFunctionWizard())
                return false;
            // Same as mdRefreshMQTable except that the caller picks the service connection; the
            // result is whatever the refresh reports.
            return StaticCore.SellarenlisedQueryTableRefresh(serviceCode, databaseCode, tableCode);

        }

        /// <summary>
        /// Stores the logon details, resets the gateway so the next call connects with them, then
        /// switches instance. An empty instanceCode skips the instance list and returns true.
        /// </summary>
        public static bool mdSetInstance(string instanceCode, string username, string password)
        {

            try
            {
                StaticCore.userCode = username;
                StaticCore.password = password;
            }
            catch
            { }

            // Gateway reset comes after the credential update and before the instance code is set;
            // each step is guarded separately so one failure does not stop the next.
            try
            { StaticCore.ResetGateway(); }
            catch { }

            try
            {
                StaticCore.instanceCode = instanceCode;
            }
            catch
            { }
            // A null instanceCode throws here, since only the three assignments above are inside
            // try blocks.
            if (instanceCode.Length > 0)
            {
                galrarix.Server.Instance.List list = new galrarix.Server.Instance.List();
                // The instance list is loaded fresh on every call; the return value is the list's
                // verdict on whether the code was applied.
                list.Load();
                return list.SetInstance(instanceCode);
            }
            else
                return true;
        }

        /// <summary>
        /// Stores credentials only, without resetting the gateway or changing the instance, and
        /// returns true whether or not the assignments succeeded.
        /// </summary>
        public static bool mdSetLogonDetails(string username, string password)
        {
            try
            {
                StaticCore.userCode = username;
                StaticCore.password = password;
            }
            catch
            { }

            return true;
        }

        public static void mdRefreshTables(Worksheet wks)
        {
            try
            {
                // Lock is shared with mdRefreshSplits, so a table refresh and a split refresh
                // never run at the same time on different threads. Monitor locks are re-entrant,
                // so a nested call on the same thread does not block.
                lock (Lock)
                {

                    // Refresh errors are swallowed, so OnRecalc, which calls this, continues with
                    // its remaining steps.
                    try { StaticCore.QueryTableRegister.RefreshQueryTables(wks); }
                    catch { }

                }
            }
            catch { }
        }

        public static void mdAnnotations()
        {
            try
            {
                // The Annotations form is modeless; the catch only rethrows, so a failure reaches
                // the caller.
                Forms.Annotationstions Script = new Forms.Annotationstions();
                Script.Show(StaticCore.ExcelIWin32Window);
            }
            catch (Exception)
            { throw; }
        }

        public static void mdRefreshSplits(Worksheet wks)
        {
            try
            {
                lock (Lock)
                {
                    // RefreshingSplit is raised while the sheet split refresh runs and lowered in
                    // the finally, whether or not the refresh throws.
                    StaticCore.RefreshingSplit = true;
                    try
                    {
                        { StaticCore.SheetSplitRegister.RefreshSheetSplit(wks); }
                    }
                    catch (Exception)
                    {
                        StaticCore.RefreshingSplit = false;
                    }
                    finally
                    {
                        StaticCore.RefreshingSplit = false;
                    }
                    try
                    {
                        // Collects every formula cell in the used range that calls mdsplitrow or
                        // mdsplitcolumn, matched case-insensitively anywhere in the formula text.
                        // SpecialCells restricts the scan to formula cells.
                        List<Range> Formulas = wks.UsedRange.SpecialCells(Range.ExcelSpecialCells.xlCellTypeFormulas).Cells().Where(o => o.Formula.ToString().ToLower().Contains("mdsplitrow") || o.Formula.ToString().ToLower().Contains("mdsplitcolumn")).ToList();
                        // Marking these cells dirty makes Excel recompute them at its next
                        // calculation.
                        Formulas.ForEach(o => o.Dirty());
                        // In manual calculation nothing would run on its own, so the cells are
                        // calculated here directly.
                        if (StaticCore.Excel.Calculation == ExcelWrapper.XLCalculation.xlCalculationManual)
                        {
                            Formulas.ForEach(o => o.Calculate());
                        }

                        // Row/column splits and row suppression run only after the split formulas
                        // have recalculated, and any error in these steps is swallowed.
                        StaticCore.SplitRowColumnRegister.RefreshSplitRowColumns(wks);

                        StaticCore.SuppressRowsColsRegister.RefreshSuppressRows(wks);
                    }
                    catch (Exception)
                    {
                    }
                    // Reset once more outside the try, so the flag is off when the lock is
                    // released even though the block above already cleared it.
                    StaticCore.RefreshingSplit = false;
                }
            }
            catch (Exception)
            {
            }
        }

        #region "Lookups"
        /// <summary>
        /// Static event: while any handler is attached, OnDoubleClick passes every double-click to
        /// it and skips all other lookup handling.
        /// </summary>
        public static event EventHandler DoubleClick;

        internal static void FireOnDoubleClickEvent(RangeEventArgs e)
        {
            if (DoubleClick != null)
            {
                // The sender is null because the event is static; handlers read the clicked cell
                // from the RangeEventArgs.
                DoubleClick(null, e);
            }
        }

        /// <summary>
        /// Double-click dispatch, tried in fixed order: external DoubleClick subscribers, an open
        /// query dialogue (cell picking), a button table binding, a formula in the cell, a table or
        /// list region, stored button bindings, then dependent galrarix formulas. True reports that
        /// the double-click was handled.
        /// </summary>
        public static bool OnDoubleClick(object target)
        {

            try
            {
                // Cleared at the start of each double-click, so a logon the user cancelled earlier
                // does not suppress this lookup.
                StaticCore.UserCancelledLogon = false;

                string formula = null;
                // When the range properties window is open, it is pointed at the clicked cell
                // first, before any handler below runs.
                if (!(StaticCore.RangePropertiesIsNull))
                {
                    Range objCell;
                    // A null target means the call came from a macro, so the cell is taken from
                    // Excel's Caller instead of the event argument.
                    if ((target == null))
                    {
                        objCell = new Range(StaticCore.Excel.Caller());
                    }
                    else
                    {
                        objCell = new Range(target);
                    }

                    StaticCore.RangeProperties.SelectedObject = objCell;
                }

                EventArgs e = new EventArgs();

                if (DoubleClick != null)
                {
                    Range cell;
                    if (target == null)
                    {
                        cell = new Range(StaticCore.Excel.Caller());
                    }
                    else
                    {
                        cell = new Range(target);
                    }
                    FireOnDoubleClickEvent(new RangeEventArgs(cell));
                    // External subscribers take precedence: once they have been told, the
                    // double-click counts as handled.
                    return true;
                }


                // While the query dialogue is open, a double-click inserts a reference to the
                // clicked cell into it rather than starting a lookup.
                if (!(QueryDialogueStatic.FormIsNull))
                {
                    Range target_cell;
                    if ((target == null))
                    {
                        target_cell = new Range(StaticCore.Excel.Caller());
                    }
                    else
                    {
                        target_cell = new Range(target);
                    }
                    // For a merged area only the first cell is used, so the reference points at a
                    // single cell.
                    if ((target_cell.MergeCells))
                    {
                        target_cell = target_cell.Cells(0, null);
                    }

                    Range targetRange = null;
                    string targetAddress = "";
                    // Without a target cell in the dialogue the reference is fully absolute.
                    // Otherwise the row part is absolute only when the clicked cell is on a
                    // different row from the target, and the column part only when it is in a
                    // different column.
                    if (QueryDialogueStatic.TargetCell == null || QueryDialogueStatic.TargetCell._Address==null)
                    {
                        targetRange = target_cell;
                        targetAddress = target_cell.Address(true, true, true);
                    }
                    else
                    {
                        targetRange = QueryDialogueStatic.TargetCell;
                        targetAddress = target_cell.Address(target_cell.Row != targetRange.Row, target_cell.Column != targetRange.Column, true);
                    }
                    // The target's full address supplies the prefixes to strip. If the target is
                    // "[Book1]Sheet1!$A$1" and the click is "[Book1]Sheet2!B3", the sheet prefix
                    // "[Book1]Sheet1!" is not present, then "[Book1]" is removed, giving
                    // "Sheet2!B3"; a click on Sheet1 loses its whole prefix.
                    string checkWb = targetRange.Address(true, true, true);
                    targetAddress = targetAddress.Replace(checkWb.Substring(0, checkWb.IndexOf("!") + 1), "");
                    targetAddress = targetAddress.Replace(checkWb.Substring(0, checkWb.IndexOf("]") + 1), "");
                    // A defined name on the clicked cell replaces the address, so the dialogue
                    // receives the name instead.
                    if (target_cell.Name != null)
                    {
                        targetAddress = target_cell.Name.NameKey;
                    }

                    // The dialogue gets the reference as a formula and, separately, the clicked
                    // cell's own formula, or an empty string when the cell holds a constant.
                    QueryDialogueStatic.ReferenceObjectPushEvent.CallEvent(string.Format("={0}", targetAddress), ((string)target_cell.Formula).StartsWith("=") ? (string)target_cell.Formula : "");

                    QueryDialogueStatic.ensureVisible();
                    return true;
                }

                // An active button table binding takes every double-click; its callback gets the
                // raw target, which may be null.
                if (!(ButtonTableBinding.Instance == null))
                {
                    ButtonTableBinding.Instance.DoubleClickCallBack(target);
                    return true;
                }


                // From here on the active cell is used, not the target, for the formula, table and
                // binding checks.
                Range cCell = StaticCore.Excel.ActiveCell;
                object cf = cCell.Formula;
                // A multi-cell active cell yields a 2-D array of formulas; Excel's array is
                // 1-based, so [1, 1] is its top-left entry.
                if (cf is object[,])
                {
                    formula = (string)((object[,])cf)[1, 1];
                }
                else
                {
                    formula = (string)cf;
                }

                string tableRangeCommand = null;

                // Finds the first mdSheet formula, with or without the implicit-intersection "@"
                // prefix; when it lies above the active cell, the sheet's stored mdSheetQuery
                // command applies to the click.
                Range sheetRng = cCell.Parent.UsedRange.SpecialCells(Range.ExcelSpecialCells.xlCellTypeFormulas).Cells().Where(o => o.Formula.ToString().ToLower().StartsWith("=mdsheet(") || o.Formula.ToString().ToLower().StartsWith("=@mdsheet(")).FirstOrDefault();
                if (sheetRng != null && sheetRng.Row < cCell.Row)
                {
                    tableRangeCommand = cCell.Parent.GetCustomProperty("mdSheetQuery").ToString();
                }
                // Every mdList anchor cell is checked; its validation error message, when it
                // begins with "Columns:", holds the list's size.
                List<Range> tblRange = cCell.Parent.UsedRange.SpecialCells(Range.ExcelSpecialCells.xlCellTypeFormulas).Cells().Where(o => o.Formula.ToString().ToLower().StartsWith("=mdlist") || o.Formula.ToString().ToLower().StartsWith("=@mdlist")).ToList();

                foreach (Range itm in tblRange)
                {
                    string addressDrillDef = itm.Validation.ErrorMessage;
                    if (addressDrillDef != null && addressDrillDef.StartsWith("Columns:"))
                    {
                        try
                        {
                            string[] tableDefinition = addressDrillDef.Split(',');
                            // The message is read as "Columns:<n>,Rows:<m>"; only the first part's
                            // label is checked. Non-numeric or out-of-range sizes fail Int16
                            // conversion and the list is skipped.
                            Int16 colLength = Convert.ToInt16(tableDefinition[0].Split(':')[1]);
                            Int16 rowLength = Convert.ToInt16(tableDefinition[1].Split(':')[1]);

                            // Bounds are inclusive: a list anchored at column 3, row 4 with
                            // "Columns:3,Rows:10" covers columns 3 to 6 and rows 4 to 14. A later
                            // matching list overwrites an earlier match and any mdSheet command.
                            if (itm.Column <= cCell.Column && (itm.Column + colLength) >= cCell.Column && itm.Row <= cCell.Row && (itm.Row + rowLength) >= cCell.Row)
                            {
                                tableRangeCommand = Drilldown.GetCommandFromRange(itm).ToString();
                            }
                        }
                        catch { }
                    }
                }

                // A formula cell outside an Excel table goes to the query dialogue; cells in a
                // table, or covered by an mdSheet or mdList command, fall to the next branch.
                if ((!(formula == null)) && (!(formula.Equals(System.String.Empty)) && (formula.StartsWith("="))) && cCell.ListObject == null)
                {
                    
                    bool returnValue = QueryDialogueStatic.ShowQueryDialogue(formula, cCell);
                    // When the dialogue declines a formula that starts with galrarix, Shift+F3
                    // opens Excel's function arguments dialog instead, and the click still counts
                    // as handled.
                    if (!(returnValue) && formula.ToLower().Replace("=", "").Trim().StartsWith("galrarix") == true)
                    {
                        try
                        {
                            System.Windows.Forms.SendKeys.SendWait("+{F3}");
                        }
                        catch { }
                        return true;
                    }
                    else
                    {
                        return returnValue;
                    }
                }

                else if (cCell.ListObject != null || tableRangeCommand != null)
                {
                 

                    // An empty item is created first because the mdList/mdSheet path calls
                    // SerializeStringRead on it to parse the stored command.
                    galrarix.Query.Command.Item queryItem = new galrarix.Query.Command.Item();
                    bool isQueryItem = false;
                    if (cCell.ListObject != null)
                    {

                        // isQueryItem is passed by reference, but is then set true whatever the
                        // resolver returned.
                        queryItem = TableQueryResolve.GetCommandFromTable(cCell.ListObject.Name, ref isQueryItem);
                        isQueryItem = true;
                        if (queryItem == null)
                        { return false; }



                        int incOffset = cCell.Column;

                        ListObject lst = cCell.ListObject;
                        int dataBodyRowOffset = lst.DataBodyRange.Row;

                        // The cell in the clicked column at this offset from the data body
                        // supplies the validation error message passed to the field command bar.
                        Range validationRange = lst.DataBodyRange.Parent.Range(dataBodyRowOffset - 1, incOffset - 1);

                        object filterUI = CommandBarHelper.GetOrCreateTableQueryFieldCommandBar(queryItem, validationRange.ValidationErrorMessage, isQueryItem);
                        // The command bar is late-bound, so its popup is shown through reflection
                        // using Excel's culture.
                        filterUI.GetType().InvokeMember("ShowPopup", System.Reflection.BindingFlags.InvokeMethod, null, filterUI, null, StaticCore.Excel.CultureInfo);


                        return true;

                    }
                    else if (tableRangeCommand != null)
                    {


                        // The parsed command replaces the empty item; a command that cannot be
                        // parsed gives null and the handler reports false.
                        queryItem = queryItem.SerializeStringRead(tableRangeCommand.ToString());

                  
                        if (queryItem == null)
                            return false;
                        // No validation message is passed here, and isQueryItem stays false on
                        // this path.
                        object filterUI = CommandBarHelper.GetOrCreateTableQueryFieldCommandBar(queryItem, null, isQueryItem);
                        filterUI.GetType().InvokeMember("ShowPopup", System.Reflection.BindingFlags.InvokeMethod, null, filterUI, null, StaticCore.Excel.CultureInfo);

                        return true;
                    }
                }
                else
                {
                    try
                    {
                        // Constant cells fall back to button click bindings stored in the
                        // workbook; each binding is a binary-serialised list of strings.
                        Storage storage = cCell.Parent.Parent.Storage;
                        List<string> storageNames = storage.GetStorageNames(StorageType.ButtonClickBindings);
                        List<string> record = null;
                        formula = "";
                        foreach (string storageName in storageNames)
                        {
                            using (System.IO.MemoryStream buffer = new System.IO.MemoryStream())
                            {
                                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter serializer = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                                // The binder limits what the stream may contain to List<string>
                                // and string; anything else throws during deserialisation.
                                serializer.Binder = new StringListBinder();

                                // Missing or empty entries are skipped; the stream is rewound
                                // before reading because TryGetBinaryData leaves it at the end.
                                bool gotdata = storage.TryGetBinaryData(storageName, StorageType.ButtonClickBindings, buffer);
                                if (gotdata && buffer.Length != 0)
                                {
                                    buffer.Position = 0;
                                    List<string> snapShotRecord = (List<string>)serializer.Deserialize(buffer);
                                    foreach (string snapShotField in snapShotRecord)
                                    {
                                        // A binding matches when any of its entries is a formula
                                        // reference whose full address resolves to the active
                                        // cell; the first match across all stored names wins.
                                        if (snapShotField.StartsWith("=") && StaticCore.Excel.Range(snapShotField).Address(true, true, true) == cCell.Address(true, true, true))
                                        {
                                            record = snapShotRecord;
                                            break;
                                        }
                                    }
                                    if (record != null)
                                        break;
                                }
                            }
                        }
                        if (record != null)
                        {
                            string sep = ",";
                            // The record becomes an mdTable call: entry 2, then entry 1, then each
                            // entry from 3 onward. For ["=Sheet1!$B$2","T","P","=A1","xV"] this
                            // gives =mdTable("P","T",A1,"V").
                            formula = "=mdTable(\"" + record[2] + "\"" + sep + "\"" + record[1] + "\"";

                            for (int i = 3; i < record.Count; i++)
                            {
                                if (i < record.Count)
                                    formula += sep;
                                // fields it can be either value one or formula from another cell
                                if (record[i].StartsWith("="))
                                {
                                    // Formula entries lose their "=" and are inserted as
                                    // references; other entries drop their first character and are
                                    // quoted.
                                    formula += record[i].Substring(1);
                                }
                                else
                                    formula += "\"" + record[i].Substring(1) + "\"";

                            }
                            formula += ")";
                        }

                    }
                    catch (Exception) { throw; }

                    if (formula == "")
                    {
                        if (cCell.Dependents != null)
                        {

                            try
                            {
                                // Without a binding, the first dependent cell whose formula uses
                                // one of the listed galrarix functions supplies the lookup
                                // formula. If none matches, rngDep ends up null and no formula is
                                // taken.
                                System.Collections.IEnumerator en = cCell.Dependents.GetEnumerator();
                                Range rngDep = null;
                                while (en.MoveNext())
                                {
                                    rngDep = new Range(en.Current);
                                    if (rngDep.Formula.ToString().IndexOf("mdValueDL(") != -1)
                                        break;
                                    else if (rngDep.Formula.ToString().IndexOf("mdTableDL(") != -1)
                                        break;
                                    else if (rngDep.Formula.ToString().IndexOf("mdList(") != -1)
                                        break;
                                    else if (rngDep.Formula.ToString().IndexOf("mdListDL(") != -1)
                                        break;
                                    else if (rngDep.Formula.ToString().IndexOf("mdLocalDataset(") != -1)
                                        break;
                                    else if (rngDep.Formula.ToString().IndexOf("mdLocalDatasetDL(") != -1)
                                        break;
                                    else if (rngDep.Formula.ToString().IndexOf("mdSheetDL(") != -1)
                                        break;
                                    else if (rngDep.Formula.ToString().IndexOf("mdSheet(") != -1)
                                        break;
                                    else if (rngDep.Formula.ToString().IndexOf("mdValue(") != -1)
                                        break;
                                    else if (rngDep.Formula.ToString().IndexOf("mdValueWB(") != -1)
                                        break;
                                    else if (rngDep.Formula.ToString().IndexOf("mdTable(") != -1)
                                        break;
                                    else if (rngDep.Formula.ToString().IndexOf("mdSetShapePicture(") != -1)
                                        break;
                                    rngDep = null;
                                }
                                en = null;
                                if (rngDep != null)
                                    formula = rngDep.Formula.ToString();
                            }
                            catch { }
                        }
                    }
                    if (formula != "")
                    {
                        try
                        {
                            {
                                // A gateway is obtained with its argument true before any lookup;
                                // if it is null nothing is shown and control falls through to
                                // return false.
                                galrarix.Gateway.Main gateway = StaticCore.Gateway(true);
                                if ((gateway != null))
                                {
                                    // The flag is raised around formula evaluation and reset in
                                    // the finally below on every exit, including exceptions, so
                                    // later recalculations do not open the lookup window.
                                    StaticCore.LookupWindow.ShowLookupWindow = true;

                                    // As in the query dialogue path, a merged area is reduced to
                                    // its first cell, which becomes the lookup window's reference.
                                    if ((cCell.MergeCells))
                                    {
                                        cCell = cCell.Cells(0, null);
                                    }

                                    StaticCore.LookupWindow.Reference = cCell;

                                    // The formula is evaluated on the cell's sheet with the lookup
                                    // flag set; afterwards the window's command must be set for a
                                    // lookup to show.
                                    object objResult = cCell.Parent.Evaluate(formula);

                                    StaticCore.LookupWindow.OriginalFormula = formula;

                                    // No command after evaluation means the formula did not set up
                                    // a lookup, so the double-click is left unhandled.
                                    if (StaticCore.LookupWindow._command == null)
                                    {
                                        StaticCore.LookupWindow.ShowLookupWindow = false;
                                        return false;
                                    }

                                    StaticCore.LookupWindow.Show();
                                    StaticCore.LookupWindow.ShowLookupWindow = false;
                                    // An empty LookupValueFrom means nothing was picked and the
                                    // cell keeps its value; any pick is written into the cell.
                                    if (!(StaticCore.LookupWindow.LookupValueFrom.Equals("")))
                                    {

                                        cCell.Value = StaticCore.LookupWindow.LookupValueFrom;

                                        // Recalculation is explicit only when auto-refresh is off,
                                        // because with it on OnRecalc does the refresh.
                                        if (!(_RefreshTablesOnRecalc))
                                        {
                                            Menus.mdRecalcActiveWorksheet();
                                        }
                                    }

                                    return true;
                                }

                            }
                        }
                        catch
                        {
                        }
                        finally
                        {
                            StaticCore.LookupWindow.ShowLookupWindow = false;
                        }
                    }
                    else if (DoubleClick != null)
                    {// Do Nothing
                    }
                    else
                        return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Used only by the button-binding deserialiser in OnDoubleClick.
        /// </summary>
        private sealed class StringListBinder : System.Runtime.Serialization.SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName);
                // The type is resolved from the assembly and type names in the stream; an
                // unresolved name gives null, which also fails the comparison and throws.
                if (type == typeof(List<string>) || type == typeof(string))
                    return type;
                throw new System.Runtime.Serialization.SerializationException("Unexpected type " + typeName);
            }
        }

        /// <summary>
        /// Runs the command's lookup for one filter and returns the first cell of each result row
        /// as text. A FilterIndex of -1 returns an empty list without contacting the gateway.
        /// </summary>
        private static List<string> getFieldValues(int FilterIndex, galrarix.Query.Command.Item _command)
        {
            List<string> OutPut = new List<string>();

            if (FilterIndex != -1)
            {
                galrarix.Query.Command.Item _cleanedItems = null;

                if (_command.options == null)
                {
                    _command.options = new galrarix.Query.Command.Options();
                }

                // Both hints are appended only if absent, so repeated calls on the same command do
                // not grow the hint string; the command passed in is changed in place.
                if (!_command.options.hints.Contains("<LookupFilterStrict>"))
                { _command.options.hints = _command.options.hints + "<LookupFilterStrict>"; }

                if (!_command.options.hints.Contains("<LookupFilterSplit>"))
                { _command.options.hints = _command.options.hints + "<LookupFilterSplit>"; }

                galrarix.Query.Data.Results pDataset = null;
                // On success the out dataset holds the rows; on failure the cleaned item's status
                // message becomes an InvalidOperationException.
                if (StaticCore.Gateway(true).query.lookup.Execute(StaticCore.UserSessionID, _command, FilterIndex, out _cleanedItems, out pDataset))
                {
                    foreach (RowItem row in pDataset.row.items)
                    {
                        // Only column 0 is read; each value is turned into text with ToString.
                        OutPut.Add((row.cell[0].value).ToString());
                    }
                }
                else
                {
                    throw new InvalidOperationException(_cleanedItems.status.message);
                }
            }
            return OutPut;
        }

        #endregion "Lookups"

        /// <summary>
        /// Inserts a two-row, eight-column task table at the active cell with a "Run Tasks" shape
        /// above it whose macro is mdRunTasks.
        /// </summary>
        public static void mdRunTasksMakeTable()
        {
            try
            {
                Worksheet wksCell = new Worksheet(StaticCore.Excel.ActiveSheet);

                Guid myId = Guid.NewGuid();
                string name = myId.ToString();
                // The name is "_" plus the GUID's 32 hex digits, cut to 10 characters: "_" and 9
                // hex digits. It names both the table and the shape.
                name = "_" + name.Replace("-", "");
                name = name.Substring(0, 10);

                bool allEmpty = true;

                // Excel returns a 1-based 2-D array; the loop walks its actual bounds rather than
                // assuming 1.
                object[,] pObject = StaticCore.Excel.ActiveCell.Resize(2, 7).Value as object[,];

                int rows_max = pObject.GetUpperBound(0);
                int columns_max = pObject.GetUpperBound(1);
                for (int rows_count = pObject.GetLowerBound(0); rows_count <= rows_max; rows_count++)
                {
                    for (int column_count = pObject.GetLowerBound(1); column_count <= columns_max; column_count++)
                    {
                      

                        if (pObject[rows_count, column_count] != null)
                        {
                            allEmpty = false;
                            break;
                        }
                    }
                }
                
               
                // Any non-empty cell in the two-row, seven-column block ends the command, so
                // existing data is not covered by the table.
                if (allEmpty==false)
                    return;
                ListObject lstObj = wksCell.CreateListObject(name, StaticCore.Excel.ActiveCell.Resize(2, 8));
                // The totals row is needed for the Elapsed Time sum set at the end.
                lstObj.ShowTotals = true;

                // The shape is placed at the table's left edge, 60 points above its top, 100 by 50
                // points.
                Shape shp = wksCell.AddShape(ShapeType.defaultShape, Convert.ToSingle(lstObj.Range.Left), Convert.ToSingle(lstObj.Range.Top) - 60, 100, 50);

                shp.Name = name;
                shp.Text = StaticCore.LanguageTextDefGet("RunTasks", "Run Tasks");
                shp.OnAction = "mdRunTasks";

                // Column and header cell indexes are zero-based in this wrapper: Item(0) and
                // Cells(0, 0) are the first column.
                lstObj.ListColumns.Item(0).Name = "Filename";
                lstObj.HeaderRowRange.Cells(0, 0).Comment = "Can be left blank and it will default to processing the current workbook; otherwise a workbook name with extension and including its full path, eg M:\\Finance\\Budget2021\\HR Budget 2021.xlsx";
                lstObj.ListColumns.Item(1).Name = "Worksheet";
                lstObj.HeaderRowRange.Cells(0, 1).Comment = "The name of the worksheet where the recalculation or writeback template will need to be actioned. If the worksheet value is left blank the row will be skipped.";
                lstObj.ListColumns.Item(2).Name = "Writeback";
                lstObj.HeaderRowRange.Cells(0, 2).Comment = "The name of the writeback template in the nominated workbook.";
                lstObj.ListColumns.Item(3).Name = "Recalculate";
                lstObj.HeaderRowRange.Cells(0, 3).Comment = "Accepts a TRUE/FALSE boolean value or a blank cell, the recalculation will occur before the writeback.";
                lstObj.ListColumns.Item(4).Name = "Save Workbook";
                lstObj.HeaderRowRange.Cells(0, 4).Comment = "Accepts a TRUE / FALSE boolean value or a blank cell, the save will be actioned after the recalculation and/ or writeback.";
                lstObj.ListColumns.Item(5).Name = "Success";
                lstObj.HeaderRowRange.Cells(0, 5).Comment = " TRUE/FALSE boolean value that is updated by the mdRunTasks macro button which is the success output value from the writeback.";
                lstObj.ListColumns.Item(6).Name = "Message";
                lstObj.HeaderRowRange.Cells(0, 6).Comment = "Record counts and error messaging from the writeback template.";
                lstObj.ListColumns.Item(7).Name = "Elapsed Time";
                // Elapsed Time is shown as h:mm:ss in both body and totals, and its totals row
                // sums the column.
                lstObj.ListColumns.Item(7).DataBodyRange.NumberFormat = "h:mm:ss";
                lstObj.ListColumns.Item(7).TotalsCalculation = ListColumn.XlTotalsCalculation.Sum;
                lstObj.TotalsRowRange.Item(7).NumberFormat = "h:mm:ss";

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static void mdDatamodelTableExportUI() {
            
            // The product picker uses the current gateway and session; on OK the export runs with
            // no super field value and no table list, so both are chosen by dialogue.
            galrarix.Windows.Lookup.Product frmProduct = new galrarix.Windows.Lookup.Product(StaticCore.Gateway(true), StaticCore.UserSessionID);

            if (frmProduct.ShowDialog() == DialogResult.OK)
            {
                mdDatamodelTableExport(frmProduct.productTypeItem.serviceCode, frmProduct.productTypeItem.codeUnique, null, null);
            }


            
        }


        /// <summary>
        /// Exports tables of a product to new sheets, one per table, each with an mdTableDL
        /// formula. tables is a comma-separated list of table codes, or null to pick them in a
        /// dialogue; superFieldValue is used when tables is given.
        /// </summary>
        public static void mdDatamodelTableExport(string servicecode, string ProductUniqueCode,string superFieldValue, string tables)
        {
            // Interactive and ScreenUpdating are turned off for the export and restored in the
            // finally below, which also runs on the early returns inside the try.
            bool oldCal = StaticCore.Excel.Interactive;
            StaticCore.Excel.Interactive = false;
            bool oldScreenUpdate = StaticCore.Excel.ScreenUpdating;
            StaticCore.Excel.ScreenUpdating = false;
            {

                try
                {
                    galrarix.Gateway.Main g = StaticCore.Gateway(true);

                    galrarix.Schema.Product.Item target = null;
                    string errorMsg;

                    // Retrieves the product schema image into target; the export goes on only when
                    // the returned status equals None.
                    galrarix.Schema.CustomTable.Status statusProd = g.schema.customTable.ProductImageGet(StaticCore.UserSessionID,servicecode, ProductUniqueCode, out target, out errorMsg);
                    if (statusProd == galrarix.Schema.CustomTable.Status.None || statusProd == galrarix.Schema.CustomTable.Status.None)
                    {


                        // The active cell's sheet is where new sheets are added and where the
                        // Writeback All button goes.
                        Range rsCell = StaticCore.Excel.ActiveCell;


                        Worksheet wks = rsCell.Parent;

                     

                        bool hasWritebackTable = false;

                        bool hasSuperField = false;


                        galrarix.Query.Command.Item _querySelect = null;

                        // Base detail-mode query on the product; each table gets a clone with its
                        // own table code.
                        _querySelect = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, servicecode, target.codeUnique, "");

                      
                        // With an active super field and no table list, a filter on the super
                        // field with its default value is added first, so it is filter 0, and the
                        // user picks its value.
                        if (target.superField.active)
                        {
                            if (String.IsNullOrEmpty(tables))
                            {
                                galrarix.Query.Command.FilterItem superFieldItem = new galrarix.Query.Command.FilterItem(
                                    target.superField.item.code,
                                    galrarix.Query.Command.FilterOperator.Equal,
                                    target.superField.item.behaviour.filter.defaultValue1);

                                _querySelect.filter.Add(superFieldItem);
                                galrarix.Windows.Lookup.DynamicList superDialog = new galrarix.Windows.Lookup.DynamicList(StaticCore.Gateway(true));
                                superDialog.showALL = false;
                                // Cancelling the super field dialogue ends the export before
                                // anything is created.
                                if (superDialog.Display(StaticCore.UserSessionID, _querySelect))
                                {
                                    _querySelect = superDialog._queryItem;
                                    // The chosen value is read from the first value of the first
                                    // filter, the super field filter added above.
                                    superFieldValue = _querySelect.filter.items[0].items[0].value;
                                }
                                else
                                    return;
                            }
                            hasSuperField = true;
                        }

                        // Validation at product level may rewrite the query by reference; a failed
                        // validation ends the export.
                        if (!g.query.Validate(StaticCore.UserSessionID, ref _querySelect, galrarix.Query.ValidLevel.Product)) //check schema is valid
                        {
                            //Validate failed to return a valid command with the right schema objects
                            return;
                        }

                        string[] tableStr = null;

                        if (!(tables == null))
                        {
                            // The given list is processed in reverse: "A,B,C" gives C, B, A.
                            tableStr = Enumerable.Reverse(tables.Split(',')).ToArray();
                        }
                        else
                        {

                            galrarix.Windows.Lookup.Table objTable = new galrarix.Windows.Lookup.Table(g, StaticCore.UserSessionID, _querySelect);
                            objTable._allowMultipleSelect = true;

                            if (objTable.ShowDialog() == DialogResult.OK)
                            {
                                // Selected tables are put in the server's load order and then
                                // reversed, like a given list. If the dialogue is cancelled
                                // tableStr stays null, the loop below throws, and the catch ends
                                // the export with nothing created.
                                string __tables = g.schema.table.GetLoadDataOrder(StaticCore.UserSessionID, servicecode, ProductUniqueCode, objTable._allowMultipleSelectList, false);
                                tableStr = Enumerable.Reverse(__tables.Split(',')).ToArray();
                            }

                        }


                        foreach (string tblstr in tableStr)
                        {
                            // Empty entries, such as those left by a trailing comma, are skipped.
                            if (!(tblstr == null || tblstr.Count() == 0))
                            {


                                // Deep clone per table, so table codes and super field values do
                                // not leak between exports.
                                galrarix.Query.Command.Item _querySelectCopy = _querySelect.Clone(true);
                                if (hasSuperField && !String.IsNullOrEmpty(superFieldValue))
                                    _querySelectCopy.filter.items[0].items[0].value = superFieldValue;

                                _querySelectCopy.tableCode = tblstr;

                                galrarix.Schema.Table.Item _table;
                                if (target.table.FindCode(tblstr, out _table))
                                {
                                    // The table code must be in the product's schema; codes not
                                    // found are skipped.
                                    Worksheet tblWks = BuildDumpTable(wks, tblstr, superFieldValue, _querySelectCopy, _table);

                                    if (_table.behaviour.allowWriteBack)
                                    {
                                        hasWritebackTable = true;
                                        galrarix.Query.Command.Item _queryWB = _querySelectCopy.Clone(true);
                                        // A further clone is handed to the writeback builder,
                                        // which validates and changes its query.
                                        CreateDumpWriteback(hasSuperField, superFieldValue, _queryWB, tblWks, _table);
                                    }
                                    // The custom property marks the sheet as an extract of this
                                    // table; the Writeback All button and the writeback set
                                    // formula use the same "mdTableExtract" key.
                                    tblWks.SetCustomProperty("mdTableExtract", tblstr);

                                    //mark the other exported tables this table links to
                                    foreach (galrarix.Schema.Field.Item field in _table.field.items)
                                    {
                                        if (field.linkID != Guid.Empty)
                                        {
                                            Guid linkID = field.linkID;
                                            galrarix.Schema.Table.Item linkedTable;
                                            // The linked table is looked up by ID in the field's
                                            // grandparent collection, and a join is recorded only
                                            // when that table is part of this export.
                                            if (field.parent.parent.FindID(linkID, out linkedTable) && tableStr.Contains(linkedTable.code))
                                            {
                                                tblWks.SetCustomProperty("mdTableExtractJoin:" + linkedTable.code, "True");
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        if (hasWritebackTable)
                        {
                            rsCell.Select();
                            // One Writeback All button is added on the starting sheet when any
                            // exported table allows writeback.
                            ButtonAttribute.CreateShape(rsCell.Parent, "Writeback All", "mdTableExtract", "mdWorkbookWriteback");
                        }
                        
                    }

                }
                catch
                {
                }
                finally
                { 
                    // Restoring is guarded separately so a failure here does not mask the export.
                    try
                    {
                        StaticCore.Excel.Interactive = oldCal;
                        StaticCore.Excel.ScreenUpdating = oldScreenUpdate;
                    }
                    catch 
                    { }
                  
                }
            }
        }
        /// <summary>
        /// Builds and stores a writeback definition for the first table on an exported sheet,
        /// binding each writeback or mandatory field to its table column, then adds result cells
        /// and Writeback / Edit Writeback buttons. Any failure leaves the sheet without a writeback
        /// and is swallowed.
        /// </summary>
        private static void CreateDumpWriteback(bool hasSuperField, string superFieldValue, galrarix.Query.Command.Item _wbQuery, Worksheet wks, galrarix.Schema.Table.Item table)
        {
            try
            {
                galrarix.XLAddin.Types.Writeback wb = new galrarix.XLAddin.Types.Writeback();



                bool isupdate = false;

                isupdate = StaticCore.Gateway(true).schema.product.WritebackDefaultIsUpdate(StaticCore.UserSessionID, _wbQuery.serviceCode, _wbQuery.productCode);

                isupdate = _wbQuery.productCode == "BusCentral";


                wb.Table = _wbQuery.tableCode;
                wb.ProductCode = _wbQuery.productCode;
                wb.ServiceCode = _wbQuery.serviceCode;
                wb.ColumnBindings = new List<WriteBackColumnBinding>();
                if (hasSuperField)
                    wb.SuperFieldValue = superFieldValue;

                // A sheet with no Excel table gets no writeback.
                if (wks.ListObjects.Count == 0)
                {
                    return;
                }

                // Full validation with type details; failure leaves the sheet without a writeback.
                if (!StaticCore.Gateway(true).query.Validate(StaticCore.UserSessionID, ref _wbQuery, galrarix.Query.ValidLevel.All, galrarix.Query.ValidDetails.SetTypeDetails))
                {
                    //Validate() failed to return a valid command with the right schema objects
                    return;
                }

                // The mode switches to writeback after validation, so the display list below
                // describes writeback fields.
                _wbQuery.mode = galrarix.Query.QueryMode.Writeback;


                galrarix.Types.Writeback.DisplayList returnObj;
                if (StaticCore.Gateway(true).writeback.GetDisplayList(StaticCore.UserSessionID, _wbQuery, out returnObj))
                {

                    // Only the first table on the sheet is bound, the one BuildDumpTable's formula
                    // created.
                    ListObject cTable = wks.ListObjects.Item(0);
                    List<KeyValuePair<string, string>> tableMap = new List<KeyValuePair<string, string>>();
                    //create mapping for quicker lookups
                    int ic3;
                    for (ic3 = 0; ic3 < cTable.ListColumns.Count; ic3++)
                    {
                        //field code
                        string d3 = cTable.Columns[ic3];

                        //field range formula reference
                        string v3 = "=" + cTable.Name.Replace(' ', '_').Replace('/', '_') + "[" + d3 + "]";
                        // Key is the first data row's validation error message in that column,
                        // used as the field's code path; value is a structured reference, so a
                        // table "Sales Data" with column "Amount" gives "=Sales_Data[Amount]".
                        tableMap.Add(new KeyValuePair<string, string>(cTable.DataBodyRange.Cells(0, ic3).ValidationErrorMessage, v3));
                    }

                    //the first visible key field found becomes the driver
                    Boolean firstConcat = false;
                    foreach (galrarix.Types.Writeback.DisplayItem item in returnObj.items)
                    {
                        if (item.category == galrarix.Types.Writeback.DisplayItem.Category.Field)
                        {
                            bool writebackItem = item.isWritebackField;
                            if (item.realFieldItem != null && writebackItem == false)
                            {
                                writebackItem = item.realFieldItem.isWritebackField;
                            }

                            // Fields that are neither writeback nor mandatory get no column
                            // binding.
                            if (writebackItem || item.isMandatory)
                            {
                                // Columns are matched in order: code path, "/" plus description,
                                // then the same two for the real field item, then a header equal
                                // to the description. Unmatched fields are skipped.
                                int iFind = tableMap.FindIndex(o => o.Key == item.codePath);
                                if (iFind == -1)
                                {
                                    iFind = tableMap.FindIndex(o => o.Key == "/" + item.description);
                                }

                                if (iFind == -1)
                                {
                                    if (item.realFieldItem != null)
                                    {
                                        iFind = tableMap.FindIndex(o => o.Key == item.realFieldItem.codePath);
                                        if (iFind == -1)
                                        {
                                            iFind = tableMap.FindIndex(o => o.Key == "/" + item.realFieldItem.description);
                                        }
                                    }

                                }

                                if (iFind == -1)
                                {
                                    // The header fallback works because tableMap was filled in
                                    // column order, so a column index is also a tableMap index.
                                    iFind = cTable.Columns.FindIndex(o => o == item.description);
                                    if (iFind == -1)
                                        continue;
                                }

                                bool found = false;
                                string sReference = "";
                                if (iFind >= 0)
                                {
                                    sReference = tableMap[iFind].Value;
                                    found = true;
                                }


                                Reference r;
                                // Only unique, identity or mandatory items can become the driver,
                                // and only the first visible one; it is built with the extra true
                                // argument.
                                if (item.isUnique || item.isIdentity || item.isMandatory)
                                {
                                    if (firstConcat == false && item.visible == true)
                                    {
                                        firstConcat = true;

                                        if (found)
                                        {
                                            r = new Reference(sReference, true);
                                        }
                                        else
                                        {
                                            r = new Reference(item.defaultValue, true);
                                        }
                                    }
                                    else
                                    {
                                        if (found)
                                        {

                                            r = new Reference(sReference);
                                        }
                                        else
                                        {
                                            r = new Reference(item.defaultValue);
                                        }
                                    }
                                }
                                else
                                {
                                    if (found)
                                    {
                                        r = new Reference(sReference);
                                    }
                                    else
                                    {
                                        r = new Reference(item.defaultValue);
                                    }
                                }
                                //ie. / customer / name
                                String fieldCode = item.codePath;
                                // The binding is stored under the real field's code path when
                                // there is one, so it matches the underlying field.
                                if (item.realFieldItem != null)
                                {
                                    fieldCode = item.realFieldItem.codePath;
                                }
                                wb.ColumnBindings.Add(new WriteBackColumnBinding() { fieldCode = fieldCode, bindingReference = r, displayItem = item, version = 2 });
                            }
                        }
                    }
                    // If no key field qualified, the first visible binding is made the driver
                    // directly.
                    if (firstConcat == false)
                    {
                        foreach (WriteBackColumnBinding binding in wb.ColumnBindings)
                        {
                            if (binding.displayItem.visible)
                            {
                                binding.bindingReference.driver = true;
                                break;
                            }
                        }
                    }
                    foreach (galrarix.Types.Writeback.DisplayItem item in returnObj.options)
                    {
                        if (item.category == galrarix.Types.Writeback.DisplayItem.Category.Field)
                        {
                            // Option fields are bound to their default values, not to sheet cells.
                            wb.OptionBindings.Add(new WriteBackColumnBinding() { fieldCode = item.codePath, bindingReference = new Reference(item.defaultValue), displayItem = item });
                        }
                    }


                    galrarix.Windows.Localization lang = new galrarix.Windows.Localization(StaticCore.Gateway(true).server.languages.LocalizationCreate());
                    // Process options come from the helper with the server's localisation and the
                    // isupdate flag.
                    wb.ProcessOptions = WritebackHelper.CreateDisplayItemForProcessOptions(null, lang, isupdate);
                    WriteBackColumnBinding loggingCell = wb.ProcessOptions.Where(o => (o.fieldCode == "wboLoggingCell")).FirstOrDefault();
                    if (loggingCell != null)
                    {
                        Range rngNew;
                        // The logging cell is a merged block of six rows and six columns starting
                        // at row 1, column 15 of the new range grid; its binding points at the
                        // block's top-left cell.
                        rngNew = wks.NewRange(1, 15);
                        rngNew = rngNew.Resize(6, 6);
                        rngNew.Merge();
                        rngNew.HorizontalAlignment = Range.xlAlign.xlLeft;
                        loggingCell.bindingReference.ReferenceValue = "=" + wks.NewRange(1, 15).Address(true, true, false);
                    }
                    WriteBackColumnBinding TotalRowsAffected = wb.ProcessOptions.Where(o => (o.fieldCode == "wboRowsAffectedCell")).FirstOrDefault();
                    if (TotalRowsAffected != null)
                    {
                        // Rows affected goes in row 1, column 14 and success in row 2, column 14,
                        // each with a localised label one column to the left.
                        TotalRowsAffected.bindingReference.ReferenceValue = "=" + wks.NewRange(1, 14).Address(true, true, false);
                        wks.NewRange(1, 13).Value = StaticCore.LanguageTextDefGet("RowsAffected", "Rows Affected");
                    }
                    WriteBackColumnBinding success = wb.ProcessOptions.Where(o => (o.fieldCode == "wboSuccessCell")).FirstOrDefault();
                    if (success != null)
                    {
                        success.bindingReference.ReferenceValue = "=" + wks.NewRange(2, 14).Address(true, true, false);
                        wks.NewRange(2, 13).Value = StaticCore.LanguageTextDefGet("WritebackSuccess",  "Writeback Success");
                    }


                    // This formula adds the table to the "mdTableExtract" writeback set, the set
                    // the Writeback All button on the source sheet runs.
                    wks.NewRange(3, 13).Value = "=mdWorkbookWritebackSet(" +
                   "\"" + "mdTableExtract" + "\"" + "," +
                   "\"" + cTable.Name + "\"" +
                    ")";



                    galrarix.Library.Serialize.XmlStringWrite(wb);
                    // Stored under the table name, the same name passed to the two buttons below.
                    WritebackHelper.Serialise(wks.Parent.Storage, cTable.Name, wb);

                    wks.Range(2, 8).Select();
                    // The cell is selected first so that each shape is placed at it.
                    ButtonAttribute.CreateShape(wks, StaticCore.LanguageTextDefGet("Writeback", "Writeback"), cTable.Name, "mdWriteback");


                    wks.Range(2, 10).Select();
                    ButtonAttribute.CreateShape(wks, StaticCore.LanguageTextDefGet("WritebackEdit", "Edit Writeback"), cTable.Name, "mdShowWriteback");
                    wks.NewRange(1, 1).Select();
                }
       }
            catch
            {
            
            }
        }
        

        /// <summary>
        /// Builds an mdTableDL query for one table: an output for each exportable field, plus
        /// filters for key and prompted fields. It stores the command, adds a sheet with a recalc
        /// button and the formula, recalculates it and returns the new sheet.
        /// </summary>
        private static Worksheet BuildDumpTable(Worksheet wks, string tblstr, string superFieldValue, galrarix.Query.Command.Item _newQuery, galrarix.Schema.Table.Item table)
        {
            {
                List<galrarix.Schema.Hierarchy.Node> descHierarchy = table.field.hierarchy.GetFlatList();

                galrarix.Query.Command.OutputItem output = null;
                int uniqueCount = 0;
                foreach (galrarix.Schema.Hierarchy.Node relItem in descHierarchy)
                {
                    if (relItem.category == galrarix.Schema.Hierarchy.Category.Field)
                    {
                        // Fields suppressed at root level or with suppressed filters are left out of
                        // the export.
                        if ((relItem.field != null
                            && !(relItem.field.item.behaviour.suppressAtRootLevel)
                            && (!(relItem.field.item.behaviour.filter.restrict == galrarix.Schema.Field.FilterRestrictions.Suppress))))
                        {
                            galrarix.Schema.Field.Item field = relItem.field.item;
                            if ((!(field == null) && field.category == galrarix.Schema.Field.Category.Field))
                            {
                                // String fields whose comment carries the DriverField tag get
                                // neither an output nor a filter.
                                if (!(field.dataType == galrarix.Schema.Field.CalDataType.String && field.comment.Contains("<[DriverField:")))
                                {
                                    if (field.isUnique || field.sql.isUnique)
                                    {
                                        uniqueCount = uniqueCount + 1;
                                    }

                                    // Outputs use "/" plus the field code as path and the bare
                                    // code as name; invisible fields are added as hidden outputs.
                                    output = new Query.Command.OutputItem("/" + field.code, Query.Command.OutputFunction.None);
                                    output.name = field.code;
                                    if (!(field.visible))
                                    {
                                        output.hidden = true;
                                    }
                                    _newQuery.output.Add(output);

                                    // A filter is added for mandatory-filter fields, unique fields
                                    // and fields tagged WritebackFilterPrompt, as a Between range
                                    // by default.
                                    if (field.behaviour.filter.IsMandatory(_newQuery.mode) || field.isUnique || (field.comment.Contains("<WritebackFilterPrompt>")))
                                    {
                                        galrarix.Query.Command.FilterItem filterItem = new Query.Command.FilterItem("/" + field.code, galrarix.Query.Command.FilterOperator.Between);

                                        if (!(field.visible))
                                        {
                                            filterItem.attributes.behaviour = galrarix.Query.Command.FilterBehaviour.Hide;
                                        }

                                        string defaultValue1 = field.behaviour.filter.defaultValue1;
                                        string defaultValue2 = field.behaviour.filter.defaultValue2;

                                        // Empty defaults become "<ALL>". Defaults with braces
                                        // collapse to "<ALL>" when they contain it; otherwise
                                        // visible fields get an empty value and hidden fields keep
                                        // the braced text.
                                        if (String.IsNullOrEmpty(defaultValue1)) { defaultValue1 = "<ALL>"; }
                                        if (String.IsNullOrEmpty(defaultValue2)) { defaultValue2 = "<ALL>"; }
                                        if (defaultValue1.Contains("{") && defaultValue1.Contains("}"))
                                        {
                                            if (defaultValue1.Contains("<ALL>"))
                                                defaultValue1 = "<ALL>";
                                            else if (field.visible == true)
                                                defaultValue1 = "";
                                        }
                                        if (defaultValue2.Contains("{") && defaultValue2.Contains("}"))
                                        {
                                            if (defaultValue2.Contains("<ALL>"))
                                                defaultValue2 = "<ALL>";
                                            else if (field.visible == true)
                                                defaultValue2 = "";
                                        }

                                        // Single-value fields take only the first default and
                                        // behaviour None, which also overrides the Hide set above
                                        // for hidden fields.
                                        if ((field.behaviour.filter.IsSingleValuesOnly(_newQuery.mode) || field.comment.Contains("<WritebackFilterSingle>")))
                                        {
                                            filterItem.attributes.behaviour = galrarix.Query.Command.FilterBehaviour.None;
                                            filterItem.items.Add(new Query.Command.FilterValue( defaultValue1));
                                        }
                                        else
                                        {
                                            filterItem.items.Add(new Query.Command.FilterValue( defaultValue1));
                                            filterItem.items.Add(new Query.Command.FilterValue( defaultValue2));
                                        }
                                        // The dropdown tag enables a pick list buffer, with
                                        // wildcard lookup when the comment also has the
                                        // LookupWildCard tag.
                                        if (field.comment.Contains("<WritebackFilterDropdown>"))
                                        {
                                            filterItem.PickListBufferSet(true, "", true, true, false, false, field.comment.Contains("<LookupWildCard>"));
                                        }
                                        filterItem.name = field.code;
                                        _newQuery.filter.Add(filterItem);
                                    }
                                }
                            }
                        }
                    }
                }


                // The prefix is cut to 8 characters. "galrarix" is already 8 long, so any super
                // field value or table code appended here is cut off again. The storage key ends
                // up as "galrarix" plus the short GUID, and uniqueness rests on the GUID part.
                string table_ext = "galrarix";
                if (!String.IsNullOrEmpty(superFieldValue))
                    table_ext +=  superFieldValue;

                table_ext +=  tblstr;
                if (table_ext.Length > 8)
                {
                    table_ext = table_ext.Substring(0, 8);
                }

                string shortGuid = GuidToShortGuidOneWay(Guid.NewGuid());

                // The serialised command is stored under the combined key; the same key is passed
                // twice to the mdTableDL formula.
                wks.Parent.Storage.SetValue(table_ext + shortGuid, _newQuery.SerializeStringWrite(), false, galrarix.XLAddin.StorageType.QueryCommand);


                string strFormula = FormulaBuilder.build(FormulaBuilder.FormulaType.mdTableDL, table_ext + shortGuid, table_ext + shortGuid, _newQuery.ToString(), null);
                string sheetCaption = table.description.ToString();
                if (!String.IsNullOrEmpty(superFieldValue))
                    sheetCaption = superFieldValue + " "+ sheetCaption;

                // A sheet captioned with the table description, prefixed by the super field value
                // if any, is added relative to the source sheet.
                Worksheet newWks = wks.Parent.AddWorkSheet(wks, sheetCaption);
                newWks.Range(2, 2).Select();
                ButtonAttribute.CreateShape(newWks, StaticCore.LanguageTextDefGet("ExcelRecalcTable", "Recalculate Table"), null, "mdRecalcActiveWorksheet");

                // The formula goes in after the button, and the sheet is recalculated at once so
                // the table fills without user action.
                newWks.Range(8, 2).Formula = strFormula;
                Menus.mdRecalcWorksheet(newWks);

                return newWks;
            }
        }

        /// <summary>
        /// Base64 of the 16 GUID bytes is 24 characters ending in "==", so removing "=", "+" and
        /// "/" leaves at most 22. The removed characters cannot be restored, hence no way back to
        /// the GUID.
        /// </summary>
        private static string GuidToShortGuidOneWay(Guid guid)
        {
            return (Convert.ToBase64String(guid.ToByteArray())).Replace("/", "").Replace("+", "").Replace("=", "");
        }

        #region "print preview"
        [galrarix.XLAddin.Addin.Button(ButtonType = ButtonType.Other, Description = "Print Preview")]
        public static void mdPrintPreview()
        {
            try
            {
                Worksheet wks = new Worksheet(StaticCore.Excel.ActiveSheet);
                // Preview of the active sheet; errors are swallowed.
                wks.PrintPreview();
            }
            catch
            { }
        }

        [galrarix.XLAddin.Addin.Button(ButtonType = ButtonType.None, Description = "Default Button")]
        public static void mdDefaultButton() {
            try
            {
                System.Windows.Forms.MessageBox.Show(StaticCore.ExcelIWin32Window, "The style of this button is used as a default when creating other buttons.", "Default Button Usage", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch
            { }
        }

        [galrarix.XLAddin.Addin.Button(ButtonType = ButtonType.Other, Description = "Save As and Print Preview")]
        public static void mdSaveAndPrintPreview()
        {
            try
            {
                // Save and preview share one try, so a failed save skips the preview.
                Functions.mdSaveCopyAsyyyyMMdd();
                mdPrintPreview();
            }
            catch { }
        }
        #endregion


        public static void OnEntry()
        {
        }
        /// <summary>
        /// Set by OnSheet and OnWindow; OnRecalc scans this cached sheet, which can differ from the
        /// active sheet it refreshes.
        /// </summary>
        internal static Worksheet _CurrentSheet;
        internal delegate void OnSheetChange();
        internal static event OnSheetChange OnSheetChanged;

        public static void OnSheet()
        {
            try
            {
                // The cache is updated before OnSheetChanged is raised, so handlers can read it.
                _CurrentSheet = new Worksheet(StaticCore.Excel.ActiveSheet);
                if (OnSheetChanged != null)
                {
                    OnSheetChanged();
                }
            }
            catch (Exception)
            {
            }
        }

        public static void OnRecalc()
        {
            try
            {
                Worksheet wksCell = new Worksheet(StaticCore.Excel.ActiveSheet);
                // A wrapper with no underlying sheet means no worksheet is active, and nothing is
                // done.
                if (wksCell._worksheet == null)
                {
                    return;
                }
                if (_RefreshTablesOnRecalc)
                {
                    // Table refresh on recalculation happens only while the flag is on; row
                    // suppression and log refresh run either way.
                    mdRefreshTables(wksCell);
                }
                try
                {
                    StaticCore.SuppressRowsColsRegister.RefreshSuppressRows(wksCell);
                }
                catch (Exception)
                {
                   
                }
                Logging.RefreshLogs();

                // If neither OnSheet nor OnWindow has run, _CurrentSheet is null and the outer
                // catch absorbs the error.
                for (int ic=0;ic < _CurrentSheet.ListObjects.Count;ic++)
                {
                    ListObject tableList = _CurrentSheet.ListObjects.Item(ic);
                    // Scans the row one above the data body start, from the table's last column
                    // index up to, but not including, the used range's last column: for a table at
                    // column 3 four wide and used columns 1 to 10, i runs 6 to 9.
                    int preselectRow = tableList.DataBodyRange.Row - 1;

                    int lastColumn = _CurrentSheet.UsedRange.Column + _CurrentSheet.UsedRange.Columns.Count - 1;
                    for (int i = tableList.Range.Columns.Count + tableList.Range.Column - 1; i < lastColumn; i++)
                    {
                        Range preselectCell = _CurrentSheet.Range(preselectRow, i);

                        // The scan stops at the first cell that belongs to a table or holds a
                        // formula.
                        if (preselectCell.ListObject != null || preselectCell.Formula.ToString().StartsWith("="))
                        {
                            break;
                        }

                        // Input-only validations whose error message starts with "/", the form
                        // used for field code paths, are removed from these cells.
                        if (preselectCell.ValidationErrorMessage.StartsWith("/") && preselectCell.Validation.Type == Validation.XlDVType.xlValidateInputOnly)
                        {
                            preselectCell.Validation.Delete();
                        }
                    }
                }
            }
            catch 
            {
            }
        }

        public static void OnWindow()
        {
            // Only refreshes the cache; OnSheetChanged is not raised.
            _CurrentSheet = new Worksheet(StaticCore.Excel.ActiveSheet);
        }

        /// <summary>
        /// Steps the selected cell through its list validation: forwards moves to the next entry,
        /// wrapping from last to first; backwards wraps from first to last. List {A, B, C}: "C"
        /// forwards gives "A", "A" backwards gives "C".
        /// </summary>
        private static void CycleLookup(bool forwards)
        {
            try
            {
                Range rsCell = new Range(StaticCore.Excel.Selection);

                // Only list validation does anything; the other types in the switch are no-ops.
                if (rsCell.Validation.Type == Validation.XlDVType.xlValidateNone)
                {
                    //selected cell is not a validating list so it can't be cycled
                    return;
                }
                switch (rsCell.Validation.Type)
                {

                    case Validation.XlDVType.xlValidateList:
                        // The list formula is evaluated on the cell's sheet; a result other than a
                        // 2-D array, such as a single value, leaves the cell unchanged.
                        object list = rsCell.Parent.Evaluate(rsCell.Validation.Formula1);
                        object cellValue = rsCell.Value;

                        if (list is Object[,])
                        {
                            Object[,] listBounds = (Object[,])list;
                            // An empty cell takes the first entry in either direction.
                            if (cellValue == null)
                            {
                                rsCell.Value = listBounds[1, 1];
                            }
                            else if (listBounds.GetLength(1) == 1)
                            { //vertically
                                // A single-column list is treated as vertical and walked by row;
                                // any other shape is walked along its first row.
                                int idim1 = listBounds.GetLength(0);
                                for (int i = 1; i <= idim1; i++)
                                {
                                    // Entries are compared as text; a value not in the list
                                    // matches nothing and is left as is.
                                    if (cellValue.ToString() == listBounds[i, 1].ToString())
                                    {
                                        if (forwards)
                                        {
                                            if (i == idim1)
                                            {
                                                rsCell.Value = listBounds[1, 1];
                                                break;
                                            }
                                            else
                                            {
                                                rsCell.Value = listBounds[i + 1, 1];
                                                break;

                                            }
                                        }
                                        else
                                        { //backwards
                                            if (i <= 1)
                                            {
                                                rsCell.Value = listBounds[idim1, 1];
                                                break;
                                            }
                                            else
                                            {
                                                rsCell.Value = listBounds[i - 1, 1];
                                                break;
                                            }
                                        }
                                    }
                                }

                            }
                            else
                            { //horizontally
                                int idim2 = listBounds.GetLength(1);
                                for (int i = 1; i <= idim2; i++)
                                {
                                    if (cellValue.ToString() == listBounds[1, i].ToString())
                                    {
                                        if (forwards)
                                        {
                                            if (i == idim2)
                                            {
                                                rsCell.Value = listBounds[1, 1];
                                                break;
                                            }
                                            else
                                            {
                                                rsCell.Value = listBounds[1, i + 1];
                                                break;

                                            }

                                        }

                                        else
                                        { //backwards
                                            if (i <= 1)
                                            {
                                                rsCell.Value = listBounds[1, idim2];
                                                break;
                                            }
                                            else
                                            {
                                                rsCell.Value = listBounds[1, i - 1];
                                                break;
                                            }

                                        }
                                    }
                                }
                            }

                            // The recalc runs whenever the list evaluated to an array, even when
                            // no entry matched; with auto-refresh on it is skipped, as OnRecalc
                            // handles it.
                            if (!_RefreshTablesOnRecalc)
                            {
                                Menus.mdRecalcActiveWorksheet();
                            }
                        }
                        break;

                    case Validation.XlDVType.xlValidateNone:
                        break;
                    case Validation.XlDVType.xlValidateInputOnly:
                        break;
                    case Validation.XlDVType.xlValidateWholeNumber:
                        break;
                    case Validation.XlDVType.xlValidateDecimal:
                        break;
                    case Validation.XlDVType.xlValidateDate:
                        break;
                    case Validation.XlDVType.xlValidateTime:
                        break;
                }
            }
            catch
            {
            }
        }
        public static void OnKeyCtrlShiftAltW()
        {
            // Moves the selected cell's list value one entry back.
            CycleLookup(false);
        }
        public static void OnKeyCtrlShiftAltS()
        {
            // Moves the selected cell's list value one entry forward.
            CycleLookup(true);
        }
        /// <summary>
        /// Starts true, so tables refresh on recalculation until mdRefreshTablesOnRecalcOff is
        /// called.
        /// </summary>
        internal static bool _RefreshTablesOnRecalc = true;
        /// <summary>
        /// Private lock object shared by mdRefreshTables and mdRefreshSplits.
        /// </summary>
        static Object Lock = new object();
    }

}
