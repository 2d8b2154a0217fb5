using System;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
//
using ExcelDna.Integration;

using galrarix.Library;

using galrarix.Types.Query;
using MQC = galrarix.Query.Command;
using WQ = galrarix.Windows.Query;
using WL = galrarix.Windows.Lookup;

using galrarix.XLAddin;
using MDXL = galrarix.XLAddin.Addin;
using MDXLF = galrarix.XLAddin.Forms;


namespace galrarix.XLAddin
{
    /// <summary>
    /// Holds only static members. Each public method is an entry point, bound to a menu item or
    /// sheet button through its attributes or called by name from the OnAction strings that
    /// mdDrilldown writes. Shared state lives in StaticCore, QueryDialogueStatic, Commands and
    /// Functions rather than here, apart from RecalcStack.
    /// </summary>
    public class Menus
    {
        /// <summary>
        /// Created on the first mdRecalcWorksheet call and emptied at the start of each later one,
        /// so every worksheet recalculation begins with an empty map. It is internal, so the rest
        /// of the assembly can reach it.
        /// </summary>
        internal static Dictionary<string, int> RecalcStack;

        #region new menu items for 2.0

        /// <summary>
        /// Opens the shared Query Manager form as a modeless window owned by the Excel window. Any
        /// failure is reported through the debug log instead of reaching Excel.
        /// </summary>
        [ExtendedExcelCommandControlAttributes(MenuText = "Query Manager", ResourceName = "galrarix.XLAddin.Resources.iQuery Manager.ico", ResourceMaskName = "galrarix.XLAddin.Resources.iQuery Manager Mask.ico")]
        public static void queryManagerUI()
        {
            try
            {   
                // Each user command resets this flag before doing any work, so a cancellation
                // recorded by an earlier command is not taken as belonging to this one.
                StaticCore.UserCancelledLogon    = false;
                // The form instance lives in StaticCore and is reused. It is hidden first so that
                // Show always starts from a hidden window, whether or not the form was already
                // open.
                StaticCore.QueryManagerForm.Visible     = false;
                StaticCore.QueryManagerForm.Show(StaticCore.ExcelIWin32Window);
                
            }
            catch (Exception ex)
            {
                // The source label is built at run time from the executing method's name, giving
                // text such as "Menus.queryManagerUI".
                galrarix.Debug.Log.ShowError("Menus." + MethodBase.GetCurrentMethod().Name , ex.Message);
            }
        }
        #endregion // new menu items for 2.0

        
        #region mdValue Menus

        /// <summary>
        /// Fills the shared dialog state for a value formula aimed at the current selection and
        /// opens the query dialog in Aggregation mode. The list, sheet, table and local dataset
        /// commands below follow the same order of steps with other formula types.
        /// </summary>
        [ExtendedExcelCommandControlAttributes(MenuText = "Value Formula", ResourceName = "galrarix.XLAddin.Resources.iValue Formula.ico", ResourceMaskName = "galrarix.XLAddin.Resources.iValue Formula Mask.ico")]
        public static void createGetValueFormulaUI()
        {
            // Every exception in this command is swallowed without a message, including failures
            // in Gateway or while the form is built.
            try
            {
                StaticCore.UserCancelledLogon = false;
                // Gateway(true) must return a connection before anything is prepared. When it
                // returns null, the command ends with no dialog and no message.
                if (StaticCore.Gateway(true) != null)
                {
                    // When MyRibbon.GetDelayed returns true the DL variant of the formula type is
                    // chosen, so mdValue becomes mdValueDL.
                    if (!MyRibbon.GetDelayed())
                        QueryDialogueStatic.FormulaType = FormulaBuilder.FormulaType.mdValue;
                    else
                        QueryDialogueStatic.FormulaType = FormulaBuilder.FormulaType.mdValueDL;

                    // QueryDialogueStatic is static, so these fields carry the request into
                    // QueryDialogueForm. The target is the whole selection, which may span more
                    // than one cell.
                    QueryDialogueStatic.TargetCell = new Range(StaticCore.Excel.Selection);
                    // A blank name, a blank named object and a null command clear whatever an
                    // earlier dialog left behind, so this dialog opens with no prefilled query.
                    QueryDialogueStatic.QueryName = "";
                    QueryDialogueStatic.NamedObject = "";
                    QueryDialogueStatic.Command = null;
                    // The three strings are the plain, apostrophe-prefixed and array-brace forms
                    // with which an Excel cell formula can begin. They are handed to the resolver
                    // together with ExcelReferenceResolver.ResolveValues.
                    Form form = QueryDialogueStatic.QueryDialogueForm(new galrarix.Types.Query.Resolver.Delegate(galrarix.XLAddin.ExcelReferenceResolver.ResolveValues, "=", "'=", "{="), galrarix.Query.QueryMode.Aggregation);
                    // QueryDialogueForm may return null, and then nothing is shown. The form is
                    // shown modeless, owned by Excel, so the workbook stays usable while it is
                    // open.
                    if (form != null)
                    {
                        form.Show(StaticCore.ExcelIWin32Window);
                    }
                }
            }
            catch (Exception ) { }
        }

        /// <summary>
        /// Same steps as createGetValueFormulaUI with the mdList formula types, but the dialog
        /// opens in Detail mode instead of Aggregation.
        /// </summary>
        [ExtendedExcelCommandControlAttributes(MenuText = "List Formula", ResourceName = "galrarix.XLAddin.Resources.Table.ico", ResourceMaskName = "galrarix.XLAddin.Resources.TableMask.ico")]
        public static void createQueryListFormula()
        {
            try
            {
                StaticCore.UserCancelledLogon = false;
                if (StaticCore.Gateway(true) != null)
                {
                    if (!MyRibbon.GetDelayed())
                        QueryDialogueStatic.FormulaType = FormulaBuilder.FormulaType.mdList;
                    else
                        QueryDialogueStatic.FormulaType = FormulaBuilder.FormulaType.mdListDL;

                    QueryDialogueStatic.TargetCell = new Range(StaticCore.Excel.Selection);
                    QueryDialogueStatic.QueryName = "";
                    QueryDialogueStatic.NamedObject = "";
                    QueryDialogueStatic.Command = null;
                    Form form = QueryDialogueStatic.QueryDialogueForm(new galrarix.Types.Query.Resolver.Delegate(galrarix.XLAddin.ExcelReferenceResolver.ResolveValues, "=", "'=", "{="), galrarix.Query.QueryMode.Detail);
                    if (form != null)
                    {
                        form.Show(StaticCore.ExcelIWin32Window);
                    }
                }
            }
            catch (Exception ) { }
        }
        
        /// <summary>
        /// Like the other formula commands, except that a query already saved on the selected
        /// range's worksheet is loaded into the dialog, so an existing sheet formula can be edited
        /// rather than started fresh.
        /// </summary>
        [ExtendedExcelCommandControlAttributes(MenuText = "Sheet Formula", ResourceName = "galrarix.XLAddin.Resources.Table.ico", ResourceMaskName = "galrarix.XLAddin.Resources.TableMask.ico")]
        public static void createQuerySheetFormula()
        {
            try
            {   
                
                StaticCore.UserCancelledLogon = false;
                if (StaticCore.Gateway(true) != null)
                {
                    // The range is built once and used both to reach its worksheet and as the
                    // dialog's target cell.
                    Range r = new Range(StaticCore.Excel.Selection);
                    // This empty item serves only as the object on which SerializeStringRead is
                    // called; the item that method returns replaces it.
                    MQC.Item q = new MQC.Item();

                    // The saved query is a serialized string held in the worksheet custom property
                    // mdSheetQuery. A null result means the sheet has none.
                    Object oPropVal = r.Parent.GetCustomProperty("mdSheetQuery");

                    if (oPropVal != null)
                    {
                        q = q.SerializeStringRead(oPropVal.ToString());
                        QueryDialogueStatic.Command = q;
                    }
                    else
                    {
                        // Clearing the command keeps a query left over from an earlier dialog from
                        // being offered for a sheet that has no saved query.
                        QueryDialogueStatic.Command = null;
                       
                    }
                    // The formula type is picked after the command is loaded, using the same
                    // delayed switch between mdSheet and mdSheetDL.
                    if (!MyRibbon.GetDelayed())
                        QueryDialogueStatic.FormulaType = FormulaBuilder.FormulaType.mdSheet;
                    else
                        QueryDialogueStatic.FormulaType = FormulaBuilder.FormulaType.mdSheetDL;
                    QueryDialogueStatic.QueryName = "";
                    QueryDialogueStatic.NamedObject = "";
                    QueryDialogueStatic.TargetCell = r;
                    Form form = QueryDialogueStatic.QueryDialogueForm(new galrarix.Types.Query.Resolver.Delegate(galrarix.XLAddin.ExcelReferenceResolver.ResolveValues, "=", "'=", "{="), galrarix.Query.QueryMode.Detail);

                    if (form != null)
                    {
                        form.Show(StaticCore.ExcelIWin32Window);
                    }
                   
                }
            }
            catch (Exception ) { }
        }

        /// <summary>
        /// Same steps for the mdTable formula types in Detail mode; here the target cell is
        /// assigned after the name and command fields.
        /// </summary>
        [ExtendedExcelCommandControlAttributes(MenuText = "Table Formula", ResourceName = "galrarix.XLAddin.Resources.Table.ico", ResourceMaskName = "galrarix.XLAddin.Resources.TableMask.ico")]
        public static void createQueryTableFormula()
        {

            try
            {
                StaticCore.UserCancelledLogon = false;
                if (StaticCore.Gateway(true) != null)
                {
                    if (!MyRibbon.GetDelayed())
                        QueryDialogueStatic.FormulaType = FormulaBuilder.FormulaType.mdTable;
                    else
                        QueryDialogueStatic.FormulaType = FormulaBuilder.FormulaType.mdTableDL;

                    QueryDialogueStatic.QueryName = "";
                    QueryDialogueStatic.NamedObject = "";
                    QueryDialogueStatic.Command = null;

                    QueryDialogueStatic.TargetCell = new Range(StaticCore.Excel.Selection);


                    Form form = QueryDialogueStatic.QueryDialogueForm(new galrarix.Types.Query.Resolver.Delegate(galrarix.XLAddin.ExcelReferenceResolver.ResolveValues, "=", "'=", "{="), galrarix.Query.QueryMode.Detail);
                    if (form != null)
                    {
                        form.Show(StaticCore.ExcelIWin32Window);
                    }
                }
            }
            catch (Exception ) { }
        }
        /// <summary>
        /// This local dataset variant carries no menu attribute. It differs from
        /// createQueryTableFormula only in its formula types and in the extra true argument passed
        /// to QueryDialogueForm.
        /// </summary>
        public static void createLocalDatasetFormula()
        {
            try
            {
                StaticCore.UserCancelledLogon = false;
                if (StaticCore.Gateway(true) != null)
                {
                    if (!MyRibbon.GetDelayed())
                        QueryDialogueStatic.FormulaType = FormulaBuilder.FormulaType.mdLocalDataset;
                    else
                        QueryDialogueStatic.FormulaType = FormulaBuilder.FormulaType.mdLocalDatasetDL;

                    QueryDialogueStatic.QueryName = "";
                    QueryDialogueStatic.NamedObject = "";
                    QueryDialogueStatic.Command = null;

                    QueryDialogueStatic.TargetCell = new Range(StaticCore.Excel.Selection);


                    Form form = QueryDialogueStatic.QueryDialogueForm(new galrarix.Types.Query.Resolver.Delegate(galrarix.XLAddin.ExcelReferenceResolver.ResolveValues, "=", "'=", "{="), galrarix.Query.QueryMode.Detail,true);
                    if (form != null)
                    {
                        form.Show(StaticCore.ExcelIWin32Window);
                    }
                }
            }
            catch (Exception ) { }
        }

        #endregion // mdValue Menus
        
        /// <summary>
        /// Refreshes tables on the active cell's worksheet. Unlike most commands here, it neither
        /// checks the gateway nor catches errors, so any exception from mdRefreshTables goes back
        /// to the caller.
        /// </summary>
        [ExtendedExcelCommandControlAttributes(MenuText = "Refresh Tables", ResourceName = "galrarix.XLAddin.Resources.iTable_refresh.ico", ResourceMaskName = "galrarix.XLAddin.Resources.iTable_refresh Mask.ico")]
        public static void mdRefreshtables()
        {
            StaticCore.UserCancelledLogon = false;

            Commands.mdRefreshTables(StaticCore.Excel.ActiveCell.Parent);
        }

        /// <summary>
        /// Button and menu entry that recalculates the current selection under a fresh query cache
        /// batch code.
        /// </summary>
        [MDXL.Button(Description = "Recalculate Selected Range", ButtonType = MDXL.ButtonType.Recalculate)]
        [ExtendedExcelCommandControlAttributes(MenuText = "Recalculate Range", ResourceName = "galrarix.XLAddin.Resources.table_replace.ico", ResourceMaskName = "galrarix.XLAddin.Resources.table_replaceMask.ico")]
        public static void mdRecalcSelectionRange()
        {
            try
            {
                // A new GUID string is stored as the batch code before any cell is recalculated,
                // so every cell computed by this command shares one code. If Gateway returns null,
                // the resulting exception is caught and nothing is recalculated.
                StaticCore.Gateway(true).query._queryLocalCacheBatchCode = Guid.NewGuid().ToString();

                _mdRecalcSelectionRange(new Range(StaticCore.Excel.Selection));
            }
            catch { }
        }

        /// <summary>
        /// Recalculates the range behind a defined name taken from what Excel reports as the caller
        /// of this command, which for a sheet button is the button's name.
        /// </summary>
        [MDXL.Button(Description = "Recalculate a Named Range.", ButtonType = MDXL.ButtonType.Recalculate, LookupType = MDXL.ShapeLookupType.NamedRange)]
        [ExtendedExcelCommandControlAttributes(MenuText = "Recalculate Named Range", ResourceName = "galrarix.XLAddin.Resources.table_replace.ico", ResourceMaskName = "galrarix.XLAddin.Resources.table_replaceMask.ico")]
        public static void mdRecalcNamedRange()
        {
            StaticCore.UserCancelledLogon = false;

            // This line runs before any try block, so an exception from Gateway here goes back to
            // the caller.
            StaticCore.Gateway(true).query._queryLocalCacheBatchCode = Guid.NewGuid().ToString();

            // The caller's string form is the source of the name. If ToString throws, the name
            // stays empty.
            object oCaller            = StaticCore.Excel.Caller();
            string functionName       = "";
            Range rCaller             = null;

            try
            {
                functionName = oCaller.ToString();
            }
            catch { }

            try
            {
                // The name is the caller text minus its first character; a caller text of "xSales"
                // looks up "Sales". A sheet-level name is tried first, then a workbook-level one
                // with the same text, whose range replaces the earlier result. If the workbook
                // lookup returns null, the method returns without recalculating even when the
                // sheet lookup found a range.
                Name oName       = new Worksheet(StaticCore.Excel.ActiveSheet).Names.Item(functionName.Substring(1));
                if (oName != null)
                    rCaller      = oName.RefersToRange ;

                oName                 = StaticCore.Excel.ActiveWorkbook.Names.Item(functionName.Substring(1));
                if (oName != null)
                    rCaller           = oName.RefersToRange;
                else
                    return;

            }
            catch  { }
            // If a lookup threw, rCaller keeps whatever was set before the throw, possibly null. A
            // null range makes the helper fail inside its own try block, so nothing is
            // recalculated.
            try
            {
                _mdRecalcSelectionRange(rCaller);
            }
            catch  { }
        }


        /// <summary>
        /// Marks the range dirty, forces calculation when Excel is in manual mode, lets
        /// Commands.OnRecalc run, and records the elapsed seconds on the range's worksheet. Both
        /// range commands use it.
        /// </summary>
        internal static void _mdRecalcSelectionRange(Range r)
        {
            // The flag stays true for the whole recalculation, and the finally block resets it
            // even when a step throws.
            Functions.ProcessedDelayedLoadCells = true;
            try
            {
                System.Diagnostics.Stopwatch timer = new System.Diagnostics.Stopwatch();
                timer.Start();

                // Commands._CurrentSheet is pointed at the range's worksheet before any cell is
                // dirtied or calculated.
                Commands._CurrentSheet = r.Parent;
                // Dirty marks the cells for recalculation. In manual mode Excel would leave them
                // until the user recalculates, so Calculate is called explicitly below.
                r.Dirty();

                if (StaticCore.Excel.Calculation == ExcelWrapper.XLCalculation.xlCalculationManual)    
                    r.Calculate();                                                                 
                    
                Commands.OnRecalc();
                timer.Stop();

                // The timing is written to the worksheet custom property mdRangeRecalcTimeSec and
                // overwritten on each run. If an earlier step throws, the property is left
                // unchanged.
                r.Parent.SetCustomProperty("mdRangeRecalcTimeSec", timer.Elapsed.TotalSeconds);
            }
            catch    {  }
            finally
            {
                Functions.ProcessedDelayedLoadCells = false;
            }
            
        }

        /// <summary>
        /// Recalculates the active worksheet through mdRecalcWorksheet under a fresh batch code.
        /// The batch code line sits outside the try block, so a failure there goes back to the
        /// caller.
        /// </summary>
        [MDXL.Button(Description = "Recalculate Worksheet", ButtonType = MDXL.ButtonType.Recalculate)]
        [ExtendedExcelCommandControlAttributes(MenuText = "Recalculate Worksheet", ResourceName = "galrarix.XLAddin.Resources.RefreshTable.ico", ResourceMaskName = "galrarix.XLAddin.Resources.RefreshTableMask.ico")]
        public static void mdRecalcActiveWorksheet()
        {
            StaticCore.Gateway(true).query._queryLocalCacheBatchCode = Guid.NewGuid().ToString();

            try
            {
                // The wrapper is disposed only on success; an exception from mdRecalcWorksheet
                // skips Dispose and is swallowed.
                Worksheet excelSheet = new Worksheet(StaticCore.Excel.ActiveSheet);

                mdRecalcWorksheet(excelSheet);

                excelSheet.Dispose();
            }
            catch { }
        }

        /// <summary>
        /// Recalculates one worksheet in full. It saves the sheet's visibility and the UI settings,
        /// then makes the sheet visible and active and refreshes the recalc cache. Next it dirties
        /// the used range, calculating it in manual mode, refreshes splits and stores the timing.
        /// Finally it restores the settings and calls CTPManager.RefreshHierCTP for the workbook.
        /// </summary>
        internal static bool mdRecalcWorksheet(Worksheet  wks)
        {
            if (RecalcStack == null)
                RecalcStack = new Dictionary<string,int>();
            else
                RecalcStack.Clear();


            // Visibility, Interactive and ScreenUpdating are captured so they can be put back
            // after the work, which runs with user input and repainting switched off.
            int visible                           = wks.Visible;
            bool InteractiveBackup                = StaticCore.Excel.Interactive;
            ExcelWrapper.XLCalculation calcBackup = StaticCore.Excel.Calculation;
            bool screenUpdatingBackup             = StaticCore.Excel.ScreenUpdating;

        
            try
            {
                StaticCore.Excel.Interactive        = false;
                StaticCore.Excel.ScreenUpdating     = false;
                Functions.ProcessedDelayedLoadCells =true;

                Commands._CurrentSheet = wks;
                
                // The sheet must be visible before Activate, since Excel cannot activate a hidden
                // sheet. The saved visibility is reapplied afterwards, so a hidden sheet ends up
                // hidden again.
                wks.Visible = -1; // xlSheetVisible

                wks.Activate();

                Range usedRange = wks.UsedRange;
                System.Diagnostics.Stopwatch timer = new System.Diagnostics.Stopwatch();
                timer.Reset();
                timer.Start();
                
                // The cache update runs before the used range is dirtied, so it comes ahead of any
                // recalculation this method triggers.
                Functions.RecalcCacheUpdate(wks);

       	        usedRange.Dirty();

                // Calculate and OnRecalc run only in manual mode here, whereas
                // _mdRecalcSelectionRange calls OnRecalc in every calculation mode.
                if (StaticCore.Excel.Calculation == ExcelWrapper.XLCalculation.xlCalculationManual)
                {
                    usedRange.Calculate();
                    Commands.OnRecalc();

                }
                // The split refresh lies inside the timed section, so mdSheetRecalcTimeSec covers
                // it along with the cache update and the calculation.
                Commands.mdRefreshSplits(wks);
                timer.Stop();
                

                wks.SetCustomProperty("mdSheetRecalcTimeSec", timer.Elapsed.TotalSeconds); 
             }
            catch 
            { 
            }

            // The restore steps follow the catch rather than a finally block. Because the catch
            // swallows every exception from the try block, they still run after a failure.
            Functions.ProcessedDelayedLoadCells = false;

            wks.Visible                           = visible;
            StaticCore.Excel.Interactive          = InteractiveBackup;
            StaticCore.Excel.ScreenUpdating       = screenUpdatingBackup;
        
            // Called with the worksheet's parent workbook once the settings are restored; the
            // method then returns true on every path that reaches the end.
            CTPManager.RefreshHierCTP(wks.Parent);

            return true;

         }

        /// <summary>
        /// Recalculates every worksheet of the active workbook that is not very hidden, then
        /// reactivates the sheet that held the active cell. This is needed because each
        /// mdRecalcWorksheet call activates the sheet it works on.
        /// </summary>
        [MDXL.Button(Description = "Recalculate Workbook", ButtonType = MDXL.ButtonType.Recalculate)]
        public static void mdRecalcActiveWorkbook()
        {
            try
            {
                StaticCore.Gateway(true).query._queryLocalCacheBatchCode = Guid.NewGuid().ToString();


                // The sheet is taken from the active cell so it can be reactivated when the loop
                // ends.
                Worksheet oldWorksheet = StaticCore.Excel.ActiveCell.Parent;

                IEnumerator<Worksheet> enu = StaticCore.Excel.ActiveWorkbook.Worksheets.GetEnumerator();
                while(enu.MoveNext())
                {

                    // A Visible value of 2 marks a very hidden sheet, and those are skipped.
                    // Ordinarily hidden sheets are included, and mdRecalcWorksheet shows each one
                    // temporarily and then hides it again.
                    if (enu.Current.Visible != 2) // xlSheetVeryHidden
                    {
                        try
                        {
                            // Reading Name is a probe: a sheet whose properties cannot be read
                            // throws here and is skipped, instead of the exception ending the
                            // whole loop.
                            string name = enu.Current.Name; // controls access
                        }
                        catch
                        {
                            continue;
                        }

                        // Each call clears RecalcStack and saves and restores the UI settings on
                        // its own, so those steps happen once per sheet.
                        mdRecalcWorksheet(enu.Current);
                    }
                }
                oldWorksheet.Activate();
            }
            catch {  }
        }

        /// <summary>
        /// Workbook recalculation in which the current sheet gets only a plain Calculate in manual
        /// mode, and nothing in automatic mode, while every other eligible sheet gets the full
        /// mdRecalcWorksheet treatment.
        /// </summary>
        [MDXL.Button(Description = "Recalc. Wbk. Ex. Current", ButtonType = MDXL.ButtonType.Recalculate)]
        public static void mdRecalcActiveWorkbookExCurrent()
        {
            try
            {
                Worksheet oldWorksheet = StaticCore.Excel.ActiveCell.Parent;

                StaticCore.Gateway(true).query._queryLocalCacheBatchCode = Guid.NewGuid().ToString();
 
                IEnumerator<Worksheet> enu = StaticCore.Excel.ActiveWorkbook.Worksheets.GetEnumerator();

                while(enu.MoveNext())
                {
                    // The current sheet is recognised by its index. Its recorded recalc time is
                    // set to 0, and it is not dirtied, cache-updated or split-refreshed.
                    if (enu.Current.Index == oldWorksheet.Index)
                    {
                        enu.Current.SetCustomProperty("mdSheetRecalcTimeSec", 0);
                        if (StaticCore.Excel.Calculation == ExcelWrapper.XLCalculation.xlCalculationManual)
                            enu.Current.UsedRange.Calculate();


                        continue;
                    }
                    if (enu.Current.Visible != 2) // xlSheetVeryHidden
                    {
                        try
                        {
                            // Same access probe as in mdRecalcActiveWorkbook; the formatted string
                            // is discarded.
                            string name = string.Format("Name:{0}", enu.Current.Name); // controls access
                        }
                        catch
                        {
                            continue;
                        }
                        mdRecalcWorksheet(enu.Current);
                    }
                }
                // The remembered sheet is reactivated because the loop leaves the last
                // recalculated sheet active.
                oldWorksheet.Activate();
            }
            catch { }
        }

        /// <summary>
        /// Detaches without confirmation: the string "false" converts to false inside the prompted
        /// variant.
        /// </summary>
        public static void mdDetachTableFormula()
        {
            mdDetachTableFormulaWithPrompt("false");
        }

        /// <summary>
        /// Removes the mdTable formula linked to the table holding the active cell and drops that
        /// table's entries from StaticCore.QueryTableRegister. ShowPrompt goes through
        /// Convert.ToBoolean, so it accepts a bool or the strings "true" and "false". Any other
        /// string throws, the error is swallowed and nothing is detached. The result is 0 on every
        /// path.
        /// </summary>
        public static int mdDetachTableFormulaWithPrompt(object ShowPrompt)
        {

            try
            {
                // A second call made while one is running returns 0 at once. The finally block
                // still calls UpdatePreventMultipleReentry on that early return, as on every other
                // exit from the try block.
                if (Functions.PreventMultipleReentry("mdDetachTableFormulaWithPrompt"))
                    return 0;

                // Answering No leaves both the table formula and the register untouched.
                if (Convert.ToBoolean(ShowPrompt))
                    if (MessageBox.Show(StaticCore.ExcelIWin32Window, StaticCore.LanguageTextDefGet("ExcelJalraNexDetachTable", "This will remove the Jalranex formula for this table.  Are you sure you wish to continue?"),
                        StaticCore.LanguageTextDefGet("ExcelJalraNexFormulasDetach", "Detach Jalranex Formulas"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                        return 0;

                // Only a cell inside an Excel table can be detached; for any other cell the method
                // ends here.
                ListObject lo                   = StaticCore.Excel.ActiveCell.ListObject;
                if (lo == null) return 0;
                string tableName                 = lo.Name;
                // The formula cell is taken from the table range shifted up one row. Only a
                // formula there that mentions mdtable is acted on.
                Range r                          = lo.Range.Offset(-1, null).Cells(0, 0);

                string formula                   = r.Formula as string;
                List<string> keys                = new List<string>();


                // An empty cell, or a formula that does not mention mdtable, ends the method
                // without changes. The comparison uses lower case, so MDTABLE also matches.
                if (formula == "") return 0;

                if (!formula.ToLower().Contains("mdtable")) return 0;

                // A register entry belongs to this table when its caller range overlaps the
                // formula cell and its table name matches. Keys are collected first and removed in
                // a second loop, because removing entries from the register while enumerating it
                // would break the enumeration.
                foreach (QueryTable d in StaticCore.QueryTableRegister)
                {
                    if (StaticCore.Excel.Intersect(r,d.Caller) != null)
                        if (tableName == d.TableName)
                            keys.Add(d.Key);
                }

                foreach (string key in keys)
                {
                    StaticCore.QueryTableRegister.Remove(key);
                }

                // The formula is cleared only after the register entries are gone; if anything
                // above throws, the formula is kept.
                r.Formula                       = "";

            }
            catch { }
            finally
            {
                Functions.UpdatePreventMultipleReentry("mdDetachTableFormulaWithPrompt");
            }
            return 0;
        }

        /// <summary>
        /// The detach commands differ only in two flags. This one asks for confirmation and covers
        /// the whole workbook, the Range command skips the prompt and covers the selection, and the
        /// parameterless overload skips the prompt and covers the whole workbook.
        /// </summary>
        [ExtendedExcelCommandControlAttributes(MenuText = "Detach Formulas", ResourceName = "galrarix.XLAddin.Resources.table_connection.ico", ResourceMaskName = "galrarix.XLAddin.Resources.table_connectionMask.ico")]
        public static void mdConvertmdFormulaToValueWithPrompt()
        {
            mdConvertmdFormulaToValue(true,false);
        }

        [ExtendedExcelCommandControlAttributes(MenuText = "Detach Formulas in Range", ResourceName = "galrarix.XLAddin.Resources.table_connection.ico", ResourceMaskName = "galrarix.XLAddin.Resources.table_connectionMask.ico")]
        public static void mdConvertmdFormulaToValueRange()
        {
            mdConvertmdFormulaToValue(false,true);

        }

        public static void mdConvertmdFormulaToValue()
        {
            mdConvertmdFormulaToValue(false,false);
        }

        /// <summary>
        /// Replaces every formula that calls one of the add-in's Functions methods with the value
        /// it currently shows, either in the selection or across all worksheets.
        /// </summary>
        private static void mdConvertmdFormulaToValue(Boolean prompt, Boolean range)
        {
            // Saved before calculation is switched to manual, so values written back do not set
            // off recalculation of the remaining formulas during the loop. The finally block
            // restores it on every exit, including when the user answers No.
            ExcelWrapper.XLCalculation calc  = StaticCore.Excel.Calculation;
            try
            {

                if (prompt)
                    if (MessageBox.Show(StaticCore.ExcelIWin32Window, StaticCore.LanguageTextDefGet("ExcelJalraNexFormulasRemove", "This will remove all Jalranex formulas from the Workbook.  Are you sure you wish to continue?"),
                        StaticCore.LanguageTextDefGet("ExcelJalraNexFormulasDetach", "Detach Jalranex Formulas"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                        return;


                // Disable Calculation
                StaticCore.Excel.Calculation = ExcelWrapper.XLCalculation.xlCalculationManual;
                  

                // Function names come from reflection over the public methods of Functions, and
                // only methods carrying ExtendedExcelCommandControlAttributes count. Each name
                // gets "(" appended so only a call is matched: a method named AB yields "AB(",
                // which matches "=AB(1)" but not "=ABC(1)".
                System.Reflection.MethodInfo[] methods = typeof(galrarix.XLAddin.Functions).GetMethods();

                List<string>functionNames         = new List<string>();

                foreach (System.Reflection.MethodInfo info in methods)
                {
                    
                    // inherit is false, so only attributes declared directly on each method are
                    // considered.
                    if (info.GetCustomAttributes(typeof(ExtendedExcelCommandControlAttributes), false).Length > 0)
                    {
                        functionNames.Add(info.Name + "(");
                    }
                }

     

                if (range)
                {
                    // Only the formula cells of the selection are visited, since constants never
                    // need converting.
                    Range SpecialCells                = new Range(StaticCore.Excel.Selection).SpecialCells(Range.ExcelSpecialCells.xlCellTypeFormulas);
                    _mdConvertRangeFormulasToValue(functionNames,SpecialCells);

                }
                else
                {
                    // Each worksheet's used range is processed in turn. An exception on one sheet
                    // jumps to the outer catch and leaves the later sheets unconverted.
                    foreach (Worksheet worksheet in StaticCore.Excel.ActiveWorkbook.Worksheets)
                    {
                        Range SpecialCells        = worksheet.UsedRange.SpecialCells(Range.ExcelSpecialCells.xlCellTypeFormulas);
                        _mdConvertRangeFormulasToValue(functionNames,SpecialCells);

                    }
                }
            }
            catch
            {
            }
            finally
            {
                StaticCore.Excel.Calculation = calc;
            }
            
        }

        /// <summary>
        /// Walks every cell of SpecialCells. When a cell's whitespace-stripped formula starts with
        /// "=" and contains one of the functionNames entries, the formula is overwritten with the
        /// value the cell currently shows. A null range is ignored.
        /// </summary>
        private static void _mdConvertRangeFormulasToValue(List<string> functionNames,Range SpecialCells)
        {

            if (SpecialCells != null )
            {
                string formula;
                
                System.Collections.IEnumerator e    = SpecialCells.GetEnumerator();

                while (e.MoveNext())
                {
                    Range r                         = new Range(e.Current);
                    // Excel refuses changes to part of an array formula, so the whole array block
                    // is converted at once from any one of its cells.
                    if (r.HasArray)
                    {
                        formula                     = galrarix.XLAddin.ExcelFormulaDeParse.StripWhiteSpacesFromFormula((string)r.Formula);
                        // The values are read before the formula is cleared, because clearing
                        // FormulaArray empties every cell of the block.
                        Range ar                    = r.CurrentArray;

                        // safe guard for the case where you have 1 value//
                        object values =null;
                        // A multi-cell block yields an object[,], while a one-cell array yields a
                        // single value. Either one is written back unchanged.
                        if (ar.Value2 is object[,])
                        {
                            values = (object[,])ar.Value2;
                        }
                        else
                        {
                            values= ar.Value2;
                        }

                        if (formula.StartsWith("="))
                        {
                            foreach (string name in functionNames)
                            {
                                if (formula.Contains(name))
                                {
                                    // Once the block is converted, its other cells are no longer
                                    // array cells when the enumerator reaches them. Their text no
                                    // longer starts with "=", so they are left alone.
                                    r.FormulaArray          = "";
                                    ar.Value                = values;
                                    // break ends the name search after the first match, so each
                                    // cell is converted at most once.
                                    break;
                                }
                            }
                        }

                    }
                    else
                    {
                        // Plain formula cell: Value2 is read first and written back through Value,
                        // which replaces the formula with that result.
                        formula               = galrarix.XLAddin.ExcelFormulaDeParse.StripWhiteSpacesFromFormula((string)r.Formula);
                        object value          = r.Value2;

                        if (formula.StartsWith("="))
                        {
                            foreach (string name in functionNames)
                            {
                                if (formula.Contains(name))
                                {
                                    r.Value         = value;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

        }
       
        #region Excel Menus

        /// <summary>
        /// Publishes the active workbook through WQ.PublishExcel. It passes the full file path, the
        /// file name up to its first dot ("Plan.v2.xlsx" gives "Plan"), the workbook GUID as text,
        /// and true.
        /// </summary>
        [ExtendedExcelCommandControlAttributes(MenuText = "Publish Excel Workbook", ResourceName = "galrarix.XLAddin.Resources.Drilldown.ico", ResourceMaskName = "galrarix.XLAddin.Resources.DrilldownMask.ico")]
        public static void mdPublishExcel()
        {
            try
            {
                StaticCore.UserCancelledLogon = false;
                if (StaticCore.Gateway(true) != null)
                {
                    WQ.PublishExcel publish = new WQ.PublishExcel(StaticCore.UserSessionID, "", StaticCore.Gateway(true), StaticCore._localization);
                    Workbook currentbook    = StaticCore.Excel.ActiveWorkbook;
                    // The folder path and file name are joined with a backslash to form the file's
                    // full path.
                    publish.Execute(currentbook.Path+"\\"+currentbook.Name, currentbook.Name.Split('.')[0], currentbook.GUID.ToString(),true);

                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError("Menus." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        #endregion // Excel Menus

        #region mdDrilldown Menus
        /// <summary>
        /// Builds a popup command bar beside the active cell that lists the drill targets of the
        /// cell's query formula, followed by the fixed Details and Summary entries. The bar is
        /// deleted and recreated on every call. All command-bar members are reached through
        /// late-bound InvokeMember calls that use Excel's culture.
        /// </summary>
        [ExtendedExcelCommandControlAttributes(MenuText = "Drilldown", ResourceName = "galrarix.XLAddin.Resources.Drilldown.ico", ResourceMaskName = "galrarix.XLAddin.Resources.DrilldownMask.ico")]
        public static void mdDrilldown()
        {
            object newMenu, controls;
            try
            {
                StaticCore.UserCancelledLogon = false;
                double left = 0, top = 0;
                int mX = 0, mY = 0;
                GC.Collect();
                // An existing bar with this name is deleted first, so entries built for an earlier
                // cell never carry over into this menu.
                object popupMenu = StaticCore.Excel.CommandBar("DrilldownCommandBar");
                int currentCommandBarItem = -1;
                if (popupMenu != null)
                {
                    popupMenu.GetType().InvokeMember("Delete", BindingFlags.InvokeMethod, null, popupMenu, null, StaticCore.Excel.CultureInfo);
                }
                // 5 is the Office popup bar position, so the bar appears only when ShowPopup is
                // called below.
                popupMenu = StaticCore.Excel.CommandBarAdd("DrilldownCommandBar", 5);
                controls = popupMenu.GetType().InvokeMember("Controls", BindingFlags.GetProperty, null, popupMenu, null, StaticCore.Excel.CultureInfo);
                newMenu = null;
                MQC.Item drillCommand = null;
                // Only a cell whose formula text starts with "=" is parsed for a drill command.
                // Other cells get just the two fixed entries.
                if (StaticCore.Excel.ActiveCell.Formula.ToString().StartsWith("="))
                {
                    drillCommand = Drilldown.GetCommandFromRange(StaticCore.Excel.ActiveCell);
                }
                bool doGroup = true;
                if (StaticCore.Gateway(true) != null && drillCommand != null)
                {
                    // Excel references inside the command's filters are resolved in place before
                    // its drill items are read.
                    ExcelReferenceResolver.ResolveFilterExcelReferences(ref drillCommand);

                    if (drillCommand.drill != null)
                    {
                        for (int drilrowIndex = 0; drilrowIndex < drillCommand.drill.items.Count; drilrowIndex++)
                        {
                            MQC.DrillItem drillMenuItem = drillCommand.drill.items[drilrowIndex];

                            // Link items get one entry; every other content type gets two, the
                            // second captioned with " [To Sheet]" and calling mdDrillThroughSheet.
                            // For items [Query "Region", Link "Docs"] the captions are "Region",
                            // "Region [To Sheet]" and "Docs", with OnAction mdDrillThrough("0"),
                            // mdDrillThroughSheet("0") and mdDrillThrough("1").
                            int loopCount = 2;
                            if (drillMenuItem.contentType == MQC.DrillItem.ContentType.Link)
                                loopCount = 1;
                            for (int filterNameIndex = 0; filterNameIndex < loopCount; filterNameIndex++)
                            {
                                currentCommandBarItem++;
                                string onActionText = ((filterNameIndex == 0) ? "mdDrillThrough(\"" : "mdDrillThroughSheet(\"");
                                string filterName = ((filterNameIndex == 0) ? drillMenuItem.title : drillMenuItem.title + " [To Sheet]");

                                // Control type 1 is a plain button. The drill item's index, not
                                // its title, goes into the OnAction string, so the item is
                                // identified by its position in drill.items.
                                newMenu = controls.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, controls, new object[] { 1 }, StaticCore.Excel.CultureInfo);
                                newMenu.GetType().InvokeMember("Caption", BindingFlags.SetProperty, null, newMenu, new object[] { filterName }, StaticCore.Excel.CultureInfo);
                                newMenu.GetType().InvokeMember("OnAction", BindingFlags.SetProperty, null, newMenu, new object[] { onActionText + drilrowIndex.ToString() + "\")" }, StaticCore.Excel.CultureInfo);
                                newMenu.GetType().InvokeMember("Tag", BindingFlags.SetProperty, null, newMenu, new object[] { "" }, StaticCore.Excel.CultureInfo);

                                // Query items get the DrillThrough and TableWriteback pictures on
                                // their two entries, Link items get DrillThroughLink on their
                                // single entry, and other content types get no picture.
                                switch (drillMenuItem.contentType)
                                {
                                    case MQC.DrillItem.ContentType.Query:
                                        {
                                            if (filterNameIndex == 0)
                                                CommandBarHelper.SetCommandControlPicture("DrillThrough", newMenu);
                                            else
                                                CommandBarHelper.SetCommandControlPicture("TableWriteback", newMenu);
                                            break;
                                        }
                                    case MQC.DrillItem.ContentType.Link:
                                        {
                                            if (filterNameIndex == 0)
                                                CommandBarHelper.SetCommandControlPicture("DrillThroughLink", newMenu);
                                            break;
                                        }
                                    default:
                                        break;
                                }
                                // Only the first drill entry starts a group; after it, doGroup
                                // stays false for the rest of the loop.
                                if (doGroup)
                                {
                                    doGroup = false;
                                    newMenu.GetType().InvokeMember("BeginGroup", BindingFlags.SetProperty, null, newMenu, new object[] { true }, StaticCore.Excel.CultureInfo);
                                }
                            }
                        }
                    }
                }
                currentCommandBarItem++;
                newMenu = controls.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, controls, new object[] { 1 }, StaticCore.Excel.CultureInfo);
                newMenu.GetType().InvokeMember("Caption", BindingFlags.SetProperty, null, newMenu, new object[] { StaticCore.LanguageTextDefGet("DrilldownDetailed", "Drilldown - Details") }, StaticCore.Excel.CultureInfo);
                newMenu.GetType().InvokeMember("OnAction", BindingFlags.SetProperty, null, newMenu, new object[] { "mdDrilldownDetail" }, StaticCore.Excel.CultureInfo);
                newMenu.GetType().InvokeMember("Tag", BindingFlags.SetProperty, null, newMenu, new object[] { "" }, StaticCore.Excel.CultureInfo);
                CommandBarHelper.SetCommandControlPicture("DrilldownDetail", newMenu);
                // doGroup is false only when at least one drill entry was added, so the Details
                // entry is grouped apart from the drill entries only in that case.
                if (!doGroup)
                {
                    doGroup = false;
                    newMenu.GetType().InvokeMember("BeginGroup", BindingFlags.SetProperty, null, newMenu, new object[] { true }, StaticCore.Excel.CultureInfo);
                }

                currentCommandBarItem++;
                newMenu = controls.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, controls, new object[] { 1 }, StaticCore.Excel.CultureInfo);
                newMenu.GetType().InvokeMember("Caption", BindingFlags.SetProperty, null, newMenu, new object[] { StaticCore.LanguageTextDefGet("DrilldownSummary", "Drilldown - Summary") }, StaticCore.Excel.CultureInfo);
                newMenu.GetType().InvokeMember("OnAction", BindingFlags.SetProperty, null, newMenu, new object[] { "mdDrilldownSummary" }, StaticCore.Excel.CultureInfo);
                newMenu.GetType().InvokeMember("Tag", BindingFlags.SetProperty, null, newMenu, new object[] { "" }, StaticCore.Excel.CultureInfo);
                CommandBarHelper.SetCommandControlPicture("DrilldownSummary", newMenu);

                // The popup is anchored at the active cell's right edge and bottom, in points
                // offset by the Excel window's position. A window Left of 10 with a cell Left of
                // 100 and a Width of 50 gives 160. The values are truncated to int before
                // conversion to screen pixels.
                left = (double)(StaticCore.Excel.Left + StaticCore.Excel.ActiveCell.Left + StaticCore.Excel.ActiveCell.Width);
                top = (double)(StaticCore.Excel.Top + StaticCore.Excel.ActiveCell.Top + StaticCore.Excel.ActiveCell.RowHeight);
                mX = StaticCore.Excel.PointsToScreenPixelsX((int)left);
                mY = StaticCore.Excel.PointsToScreenPixelsY((int)top);
                object[] myParams = new object[] { mX, mY };
                try
                {
                    popupMenu.GetType().InvokeMember("ShowPopup", BindingFlags.InvokeMethod, null, popupMenu, myParams, StaticCore.Excel.CultureInfo);
                }
                catch (Exception e)
                {
                   throw e;
                }
            }
            catch (COMException comw)
            {
                galrarix.Debug.Log.ShowError("Menus." + MethodBase.GetCurrentMethod().Name, comw.Message);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError("Menus." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

       
        #endregion


        #region mdDrilldown Direct Menus

        /// <summary>
        /// Opens a summary drill for the active cell. A query formula in the cell is resolved and
        /// passed to QueryDrillLaunch. Without one, a cell inside a table goes to
        /// Functions.mdDrillonTableRowSummary, and any other cell opens the launcher with no
        /// command. The method returns 0 on the reentry and table paths and 1 otherwise, including
        /// after a logged error.
        /// </summary>
        public static int mdDrilldownSummary()
        {
            try
            {
                // The same reentry guard pattern as the detach command: the finally block clears
                // the guard even on this early return.
                if (Functions.PreventMultipleReentry("mdDrilldownSummary"))
                    return 0;

                StaticCore.UserCancelledLogon = false;
                MQC.Item drillCommand = null;
                if (StaticCore.Excel.ActiveCell.Formula.ToString().StartsWith("="))
                {
                    drillCommand = Drilldown.GetCommandFromRange(StaticCore.Excel.ActiveCell);
                }


                // The table path runs before the gateway check, so it does not depend on a gateway
                // being available here.
                if (drillCommand == null )
                {

                    if (StaticCore.Excel.ActiveCell.ListObject != null)
                    {
                        Functions.mdDrillonTableRowSummary();
                        return 0;
                    }
                   
                }

                if (StaticCore.Gateway(true) != null)
                {
                    if (drillCommand == null )
                    {
                        new WQ.QueryDrillLaunch(StaticCore.Gateway(true), StaticCore.UserSessionID, null,galrarix.Query.QueryMode.Summary).Show(StaticCore.ExcelIWin32Window);

                    }
                    else
                    {
                        ExcelReferenceResolver.ResolveFilterExcelReferences(ref drillCommand);
                        new WQ.QueryDrillLaunch(StaticCore.Gateway(true), StaticCore.UserSessionID, drillCommand,galrarix.Query.QueryMode.Summary).Show(StaticCore.ExcelIWin32Window);
                    }
                }
            }
            catch (Exception edd)
            {
                galrarix.Debug.Log.ShowError("Menus." + MethodBase.GetCurrentMethod().Name, edd.Message);
            }
            finally
            {
                Functions.UpdatePreventMultipleReentry("mdDrilldownSummary");
            }
            return 1;
        }

        /// <summary>
        /// Detail counterpart of mdDrilldownSummary, with the same order of checks. Table cells go
        /// to Functions.mdDrillonTableRowDetail, and the launcher opens in QueryMode.Detail.
        /// </summary>
        public static int mdDrilldownDetail()
        {
            try
            {
                if (Functions.PreventMultipleReentry("mdDrilldownDetail"))
                    return 0;

                StaticCore.UserCancelledLogon = false;
                MQC.Item drillCommand = null;
                if (StaticCore.Excel.ActiveCell.Formula.ToString().StartsWith("="))
                {
                    drillCommand = Drilldown.GetCommandFromRange(StaticCore.Excel.ActiveCell);
                }

                if (drillCommand == null )
                {
                    if (StaticCore.Excel.ActiveCell.ListObject != null)
                    {
                        Functions.mdDrillonTableRowDetail();
                        return 0;
                    }
                }

                if (StaticCore.Gateway(true) != null)
                {
                    if (drillCommand == null )
                    {
                        new WQ.QueryDrillLaunch(StaticCore.Gateway(true), StaticCore.UserSessionID, null,galrarix.Query.QueryMode.Detail).Show(StaticCore.ExcelIWin32Window);
                    }
                    else
                    {
                        ExcelReferenceResolver.ResolveFilterExcelReferences(ref drillCommand);
                        new WQ.QueryDrillLaunch(StaticCore.Gateway(true), StaticCore.UserSessionID, drillCommand,galrarix.Query.QueryMode.Detail).Show(StaticCore.ExcelIWin32Window);
                    }
                }
            }
            catch (Exception edd)
            {
                galrarix.Debug.Log.ShowError("Menus." + MethodBase.GetCurrentMethod().Name, edd.Message);
            }
            finally
            {
                Functions.UpdatePreventMultipleReentry("mdDrilldownDetail");
            }
            return 1;
            
        }

        #endregion // mdDrilldown Direct Menus

        /// <summary>
        /// Opens the Solutions window when a gateway is available. There is no try block, so errors
        /// go back to the caller.
        /// </summary>
        [ExtendedExcelCommandControlAttributes(MenuText = "Solutions", ResourceName = "galrarix.XLAddin.Resources.iSolutions.ico", ResourceMaskName = "galrarix.XLAddin.Resources.iSolutions Mask.ico")]
        public static void mdSolutions()
        {
            StaticCore.UserCancelledLogon = false;
            if (StaticCore.Gateway(true) != null)
            {
                new WL.SolutionOptions().xlDelegate                         = new WL.SolutionOptions.XLDelegate(WritebackHelper.ShowWriteBack);

                Form form                                                   = new WL.Solutions(StaticCore.Gateway(true), StaticCore.UserSessionID);

                // The closing handler hands activation back to the Excel window once the form goes
                // away.
                form.FormClosing                                           += new FormClosingEventHandler(mdSolutions_FormClosing);
                form.Show(StaticCore.ExcelIWin32Window);
            }

        }

        /// <summary>
        /// Button that opens writeback for the caller Excel reports, which for a sheet button is
        /// its name. If the caller cannot be turned into text, an empty name is passed.
        /// </summary>
        [MDXL.Button(Description = "Show Writeback", ButtonType = MDXL.ButtonType.Writeback, LookupType = MDXL.ShapeLookupType.Writeback)]
        public static void mdShowWriteback()
        {
            StaticCore.UserCancelledLogon   = false;
            object oCaller                  = StaticCore.Excel.Caller();
            string oFunctionName            = "";
            try
            {
                oFunctionName               = oCaller.ToString();
            }
            catch { }
            if (StaticCore.Gateway(true) != null)
            {
                WritebackHelper.ShowWriteBack("", "", oFunctionName);

            }

        }

        /// <summary>
        /// Opens the general writeback view with no caller name.
        /// </summary>
        public static void mdWritebackUI()
        {
            StaticCore.UserCancelledLogon = false;
            if (StaticCore.Gateway(true) != null)
            {
                WritebackHelper.ShowWriteBack("", "");
            }

        }

        public static void  mdWritebackHelper()
        {
            mdWritebackCellUI();
        }

        /// <summary>
        /// Opens cell-level writeback for the calling object. Unlike mdShowWriteback, it reads the
        /// caller only after a gateway has been obtained.
        /// </summary>
        public static void mdWritebackCellUI()
        {
            StaticCore.UserCancelledLogon = false;
            if (StaticCore.Gateway(true) != null)
            {
                object oCaller = StaticCore.Excel.Caller();
                string oFunctionName = "";
                try
                {
                    oFunctionName = oCaller.ToString();
                }
                catch { }
                WritebackHelper.ShowWriteBackCell(oFunctionName, "", "");
            }
        }


        /// <summary>
        /// Returns activation to the Excel window when the Solutions form closes.
        /// </summary>
        static void mdSolutions_FormClosing(object sender, FormClosingEventArgs e)
        {
            StaticCore.ExcelIWin32Window.SetActiveWindow();
        }

        /// <summary>
        /// Opens the bindings editor for the selected shape, using the storage of the active
        /// sheet's workbook. InitInstance runs only when no instance exists, so calling this again
        /// while the editor is open does nothing.
        /// </summary>
        [ExtendedExcelCommandControlAttributes(MenuText = "Edit Button/Table Bindings", ResourceName = "galrarix.XLAddin.Resources.ielement_run.ico", ResourceMaskName = "galrarix.XLAddin.Resources.ielement_run Mask.ico")]
        public static void mdEditButtonTableBindingsUI()
        {
            try
            {
                Shape sb = new Shape(StaticCore.Excel.Selection);
                string name              = sb.Name;  
                Worksheet sheet  = new Worksheet(StaticCore.Excel.ActiveSheet);
                Storage storage  = sheet.Parent.Storage;
                if (ButtonTableBinding.Instance == null)                                                                        
                    ButtonTableBinding.InitInstance(storage, name).Show(StaticCore.ExcelIWin32Window);

            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError("Menus." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }


        /// <summary>
        /// Shows the shared range properties form, hidden first as with the Query Manager; this
        /// method carries no menu attribute.
        /// </summary>
        public static void showRangePropertiesUI()
        {
            try
            {
                StaticCore.UserCancelledLogon            = false;
                StaticCore.RangeProperties.Visible       = false;
                StaticCore.RangeProperties.Show(StaticCore.ExcelIWin32Window);

            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError("Menus." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }


        /// <summary>
        /// A new WorkbookAudit form is created on each call, so several can be open at once.
        /// </summary>
        [ExtendedExcelCommandControlAttributes(MenuText = "Show Workbook Audit", ResourceName = "galrarix.XLAddin.Resources.ielement_run.ico", ResourceMaskName = "galrarix.XLAddin.Resources.ielement_run Mask.ico")]
        [MDXL.Button(Description = "Show Workbook Audit", ButtonType = MDXL.ButtonType.Other, LookupType = MDXL.ShapeLookupType.None)]
        public static void showWorkbookAuditUI()
        {
            try
            {
                StaticCore.UserCancelledLogon            = false;
                MDXLF.WorkbookAudit form = new MDXLF.WorkbookAudit();
                form.Show(StaticCore.ExcelIWin32Window);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError("Menus." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Shows the shared query table calc stack form with the same hide-then-show steps as the
        /// other shared forms.
        /// </summary>
        public static void showQueryTableStackUI()
        {
           
            try
            {
                StaticCore.UserCancelledLogon            = false;
                StaticCore.QueryTableCalcStackForm.Visible          = false;
                StaticCore.QueryTableCalcStackForm.Show(StaticCore.ExcelIWin32Window);


            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError("Menus." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        
      }

         public static void showSplitRowColumnUI()
        {
        
        }

        /// <summary>
        /// Acts as logout when a session exists and as logon otherwise. With a non-empty
        /// UserSessionID the user must confirm before ResetGateway runs. With Guid.Empty,
        /// Gateway(true) is called only for its effect, and its result is discarded.
        /// </summary>
        [ExtendedExcelCommandControlAttributes(MenuText = "Logout", ResourceName = "galrarix.XLAddin.Resources.iRestart Logoff-Logon.ico", ResourceMaskName = "galrarix.XLAddin.Resources.iRestart Logoff-Logon Mask.ico")]
        public static void mdRestartEngine()
        {
            try
            {
                StaticCore.UserCancelledLogon = false;
                if (StaticCore.UserSessionID != Guid.Empty)
                {
                    if (MessageBox.Show(StaticCore.ExcelIWin32Window, StaticCore.LanguageTextDefGet("UserLogoffConfirm", "This action will log out the User and shutdown the Engine.\r\nAre you sure you wish to logout?"), StaticCore.LanguageTextDefGet("UserLogoff", "User Logout"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {

                        // Runs only after Yes; answering No leaves the current session and gateway
                        // as they are.
                        StaticCore.ResetGateway();
                    }
                }
                else
                {
                    StaticCore.Gateway(true);
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError("Menus." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

    }


}
