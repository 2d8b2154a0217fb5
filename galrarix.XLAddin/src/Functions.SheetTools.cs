/*
 * Provides ribbon commands and worksheet functions that act on sheets and workbooks. The commands
 * protect, unprotect, clear and step through the active workbook's sheets. The functions read and
 * write sheet and workbook properties, switch query formulas to and from their delayed (DL) form,
 * and lock ranges. PrepareCommand turns an md formula's arguments into a resolved query command,
 * using the shared StaticCore.NamedCommands cache and the lookup window. Most members reach Excel
 * through StaticCore.Excel, starting from either the calling cell or the current selection. Many
 * of them catch failures and return FALSE, an error text or nothing.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using System.Collections.Generic;
using System.Reflection;
using System.Collections.Concurrent;
using System.Threading;
using ExcelDna.Integration;
using galrarix.Client;
using galrarix.Client.Settings;
using galrarix.XLAddin.Types;
using galrarix.Types;
using galrarix.Query;
using Command = galrarix.Query.Command;
using galrarix.XLAddin.Addin;

namespace galrarix.XLAddin
{
    public partial class Functions
    {

        #region Protection

        /// <summary>
        /// Asks for the password twice, then protects the active workbook's sheets with it.
        /// InputBox returns an empty string both on Cancel and on a blank entry, so either case
        /// ends the command before any sheet is touched.
        /// </summary>
        [
        ButtonAttribute(Description = "Protect All Worksheets", ButtonType = ButtonType.Protection),
        ]
        public static void mdProtectAllWorksheets()
        {
            string sCaption = StaticCore.LanguageTextDefGet("ExcelWorksheetsProtectAll", "Protect All Worksheets");
            string sPassword = Microsoft.VisualBasic.Interaction.InputBox(StaticCore.LanguageTextDefGet("Password", "Password"), sCaption);
            if (string.IsNullOrEmpty(sPassword)) return;
            string sConfirmPassword = Microsoft.VisualBasic.Interaction.InputBox(StaticCore.LanguageTextDefGet("PasswordConfirm", "Confirm Password"), sCaption);
            if (string.IsNullOrEmpty(sConfirmPassword)) return;
            // A mismatch ends the command with a message and there is no retry loop, so the user
            // must start the command again.
            if (sConfirmPassword != sPassword)
            {
                MessageBox.Show(StaticCore.LanguageTextDefGet("PasswordConfirmMismatch", "Password do not match."));
                return;
            }

            ExcelCollection<Worksheet> wss = StaticCore.Excel.ActiveWorkbook.Worksheets;
            List<string> FailedSheets = new List<string>();
            foreach (Worksheet ws in wss)
            {
                // Sheets whose Visible value is not -1 are left as they are. A failed Protect does
                // not stop the loop: the sheet name is collected, and all failures are shown
                // together in one message at the end.
                if (ws.Visible == -1)
                    if (!ws.Protect(sPassword)) FailedSheets.Add(ws.Name);
            }
            if (FailedSheets.Count > 0)
                MessageBox.Show("Failed to protect sheet : " + string.Join(", ", FailedSheets.ToArray()));
        }
        /// <summary>
        /// Asks once for the password, then unprotects each sheet whose Visible is -1. Unlike the
        /// protect command there is no confirmation and no early return, so a cancelled or empty
        /// InputBox still runs Unprotect with an empty string on every such sheet.
        /// </summary>
        [
        ButtonAttribute(Description = "Unprotect All Worksheets", ButtonType = ButtonType.Protection),
        ]
        public static void mdUnProtectAllWorksheets()
        {
            ExcelCollection<Worksheet> wss = StaticCore.Excel.ActiveWorkbook.Worksheets;
            string sPassword = Microsoft.VisualBasic.Interaction.InputBox(StaticCore.LanguageTextDefGet("Password", "Password"), StaticCore.LanguageTextDefGet("ExcelWorksheetsUnprotectAll", "Unprotect All Worksheets"));

            List<string> FailedSheets = new List<string>();
            foreach (Worksheet ws in wss)
            {
                if (ws.Visible == -1)
                    if (!ws.Unprotect(sPassword)) FailedSheets.Add(ws.Name);
            }
            if (FailedSheets.Count > 0)
                MessageBox.Show("Failed to unprotect sheet : " + string.Join(", ", FailedSheets.ToArray()));
        }
        #endregion

        #region Worksheet Property
        /// <summary>
        /// Worksheet function that stores value as a custom property on the calling cell's sheet
        /// under the given name. It then reads the property back, so the cell shows what was
        /// actually stored. A null propertyName throws on ToString and, like any other failure,
        /// makes the cell show FALSE.
        /// </summary>
        public static object mdSetWorkSheetProperty(object propertyName, object value)
        {

            try
            {
                Range r = new Range(StaticCore.Excel.Caller());
                Worksheet ws = r.Parent;
                ws.SetCustomProperty(propertyName.ToString(), value);
                return ws.GetCustomProperty(propertyName.ToString());

            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region Workbook Properties


        /// <summary>
        /// Returns a two-column array of name and value, one row for each built-in document
        /// property of the workbook that holds the selection. It reaches that workbook by going
        /// from the selection to its sheet and from the sheet to its workbook.
        /// </summary>
        public static object mdGetWorkbookProperties()
        {
            try
            {
                Range sel = new Range(StaticCore.Excel.Selection);

                object bips = sel.Parent.Parent.BuiltinDocumentProperties;
                ExcelCollection<BuiltInProperty> ps = new ExcelCollection<BuiltInProperty>(bips);
                // Count is read late-bound so the array can be sized before the loop, and each
                // pass fills one row. With 30 properties, for example, the result is 30 rows by 2
                // columns.
                int cnt = (int)bips.GetType().InvokeMember("Count", System.Reflection.BindingFlags.GetProperty, null, bips, null);

                object[,] prp = new object[cnt, 2];
                int idx = 0;

                foreach (BuiltInProperty p in ps)
                {
                    prp[idx, 0] = p.Name;
                    object pv = p.Value;
                    prp[idx, 1] = pv;
                    idx++;
                }

                return prp;
            }
            catch (System.Exception e)
            {
                // Late-bound InvokeMember calls wrap the underlying error in a
                // TargetInvocationException, so the message comes from the inner exception.
                return e.InnerException.Message;
            }
        }

        /// <summary>
        /// Builds the same two-column shape as the workbook list, but from the custom properties of
        /// the selection's sheet. Rows follow the dictionary's enumeration order, and an empty
        /// dictionary yields an array with zero rows.
        /// </summary>
        public static object mdGetSheetCustomProperties()
        {
            try
            {


                Range sel = new Range(StaticCore.Excel.Selection);

                Dictionary<string, object> properties = sel.Parent.CustomProperties();

                    object[,] prp = new object[properties.Count, 2];
                    int idx = 0;
                    foreach (KeyValuePair<string, object> kv in properties)
                    {
                        prp[idx, 0] = kv.Key;
                        prp[idx, 1] = kv.Value;
                        idx++;
                    }

                    return prp;
            }
            catch (System.Exception e)
            {
                return e.InnerException.Message;
            }
        }

        /// <summary>
        /// Reads one built-in document property of the calling cell's workbook by name. Item looks
        /// the property up and Value is read from it, both late-bound. An unknown name or any other
        /// failure returns FALSE.
        /// </summary>
        public static object mdWorkbookPropertyGet(string propertyName)
        {
            try
            {
                Range sel = new Range(StaticCore.Excel.Caller());

          

                    object bips = sel.Parent.Parent.BuiltinDocumentProperties;


                    object prop = bips.GetType().InvokeMember("Item", System.Reflection.BindingFlags.GetProperty, null, bips, new object[] { propertyName });
             
                    return prop.GetType().InvokeMember("Value", System.Reflection.BindingFlags.GetProperty, null, prop, new object[] { });
        
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes value into the named built-in document property of the calling cell's workbook.
        /// On success it returns the given value, not a value read back; any failure returns FALSE.
        /// </summary>
        public static object mdWorkbookPropertySet(string propertyName, object value)
        {
            try
            {
                Range sel = new Range(StaticCore.Excel.Caller());

                object bips = sel.Parent.Parent.BuiltinDocumentProperties;

                object prop = bips.GetType().InvokeMember("Item", System.Reflection.BindingFlags.GetProperty, null, bips, new object[] { propertyName });

                prop.GetType().InvokeMember("Value", System.Reflection.BindingFlags.SetProperty, null, prop, new object[] { value });
                
            }
            catch
            {
                return false;
            }
            return value;
        }
        #endregion

        /// <summary>
        /// Rewrites each formula in the selection to call the delayed-load variant by inserting DL
        /// just before the opening parenthesis. For example, with =mdValue(A1) the search for
        /// mdvalue( finds position 1, so DL goes in at 1 + 8 - 1 = 8, giving =mdValueDL(A1).
        /// </summary>
        public static void mdConvertToDelayed()
        {
            Range sel = new Range(StaticCore.Excel.Selection);

            string[] delayable = {"mdvalue(", "mdtable(", "mdsheet(", "mdlist(", "mdlocaldataset(" };

            foreach (var range in sel.Cells())
            {
                if (range.Formula != null)
                {
                    string formula = range.Formula.ToString();
                    // The search runs on a lower-case copy while the insert goes into the original
                    // text, so the user's casing is kept. Only one call per cell is converted: the
                    // first name in the list that occurs, at its first position. An already
                    // delayed mdValueDL( does not match mdvalue(, because the parenthesis must
                    // follow the name directly.
                    foreach (var item in delayable)
                    {
                        int pos = formula.ToLower().IndexOf(item);
                        if (pos > -1)
                        {
                            formula = formula.Insert(pos + item.Length - 1, "DL");
                            range.Formula = formula;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reverses the conversion by removing the two DL characters before the opening
        /// parenthesis. For example, with =mdValueDL(A1) the search for mdvaluedl( finds position
        /// 1, so Remove starts at 1 + 10 - 3 = 8 and drops two characters, giving =mdValue(A1). As
        /// with the forward conversion, only one call per cell changes.
        /// </summary>
        public static void mdConvertFromDelayed()
        {
            Range sel = new Range(StaticCore.Excel.Selection);

            string[] delayable = { "mdvaluedl(", "mdtabledl(", "mdsheetdl(", "mdlistdl(", "mdlocaldatasetdl(" };

            foreach (var range in sel.Cells())
            {
                if (range.Formula != null)
                {
                    string formula = range.Formula.ToString();
                    if(!String.IsNullOrEmpty(formula))
                    {
                        foreach (var item in delayable)
                        {
                            int pos = formula.ToLower().IndexOf(item);
                            if (pos > -1)
                            {
                                formula = formula.Remove(pos + item.Length - 3,2);
                                range.Formula = formula;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Delayed-load function that sets Locked on every cell of range. While
        /// ProcessedDelayedLoadCells is false it leaves the sheet alone and returns the calling
        /// cell's current value through xlCoerce, so the cell keeps showing its last result. Called
        /// from anywhere other than a cell, it returns #VALUE!.
        /// </summary>
        [ExcelFunction(Name = "mdLockRangeDL", IsExceptionSafe = false, 
            Description="Lock a range of cells based on the lock/unlock value",
        IsMacroType = true, IsThreadSafe = false)]
        public static object mdLockRangeDL([ExcelArgument(AllowReference = true)] object range, [ExcelArgument(AllowReference = true)] object LockUnlock, [ExcelArgument(AllowReference = true)] object ProtectPassword)
        {

            bool success = false;
            try
            {
                if (!Functions.ProcessedDelayedLoadCells)
                {
                    object c = XlCall.Excel(XlCall.xlfCaller);
                    if (!(c is ExcelReference)) return ExcelError.ExcelErrorValue;
                    object result;
                    XlCall.TryExcel(XlCall.xlCoerce, out result, c);
                    return result;
                }

                // Lock defaults to true and Password to an empty string. A missing password
                // argument keeps the empty string for both Unprotect and Protect.
                bool Lock = true;
                string Password = "";
                {
                    // Excel turns the lock formula into a reference unlike the other args.
                    if (LockUnlock is ExcelReference)
                        Lock = Convert.ToBoolean((LockUnlock as ExcelReference).GetValue());
                    else
                        Lock = Convert.ToBoolean(LockUnlock);
                }

                if (!(ProtectPassword is ExcelMissing))
                {
                    if (ProtectPassword is ExcelReference)
                        Password = Convert.ToString((ProtectPassword as ExcelReference).GetValue());
                    else
                        Password = Convert.ToString(ProtectPassword);
                }

                // Excel does not allow Locked to change on a protected sheet, so the sheet is
                // unprotected first. Protect is then called again with the same password once
                // every cell is set.
                Range r = StaticCore.Excel.ReferenceToRange(range as ExcelReference);
                r.Parent.Unprotect(Password);

                foreach (Range c in r.Cells())
                {
                    c.Locked = Lock;
                }
                r.Parent.Protect(Password);

                success = true;
            }
            catch (System.Exception ee)
            {
                // Any failure is returned to the cell as the full exception text; success returns
                // TRUE.
                return ee.ToString();
            }
            return success;
        }

        #region Worksheet Traversals
        /// <summary>
        /// Clears the contents of every unlocked cell in the selection. The whole MergeArea is
        /// cleared because Excel will not clear part of a merged block; for a cell outside any
        /// merge, MergeArea is just that cell. An exception ends the loop quietly, and cells after
        /// it are left untouched.
        /// </summary>
        [
            ButtonAttribute(Description = "Clear Unlocked Cells - Range", ButtonType=ButtonType.Protection),
        ]
        public static void mdClearUnlockedCells()
        {
            try
            {
                Range sel = new Range(StaticCore.Excel.Selection);
                foreach (var range in sel.Cells())
                {
                    if (!range.Locked)
                        range.MergeArea.ClearContents();
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// Clears unlocked cells the same way as the selection version, but across the used range
        /// of the active cell's sheet.
        /// </summary>
        [
            ButtonAttribute(Description = "Clear Unlocked Cells - Sheet", ButtonType=ButtonType.Protection),
        ]
        public static void mdClearUnlockedCellsSheet()
        {
            try
            {
                foreach (var range in StaticCore.Excel.ActiveCell.Parent.UsedRange.Cells())
                {
                    if (!range.Locked)
                        range.MergeArea.ClearContents();
                }

            }
            catch
            {
            }
        }


        /// <summary>
        /// Starts at the first worksheet and steps forward past every sheet whose Visible is not
        /// -1, then activates the one it stops on. If no sheet qualifies, the walk reaches null and
        /// nothing changes; errors are ignored.
        /// </summary>
        [
            ButtonAttribute(Description = "Worksheet First", ButtonType=ButtonType.Navigation, ShapeType=ShapeType.FirstArrow)
        ]
        public static void mdWorksheetFirst()
        {
            try
            {

                Worksheet ws = StaticCore.Excel.ActiveCell.Parent.Parent.Worksheets.First();
                while (ws != null && ws.Visible != -1)
                    ws = ws.Next;
                if (ws == null) return;

                ws.Activate();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Works like the first-sheet command in reverse: it starts at the last worksheet and steps
        /// backward to the nearest sheet whose Visible is -1.
        /// </summary>
        [
            ButtonAttribute(Description = "Worksheet Last", ButtonType=ButtonType.Navigation, ShapeType=ShapeType.LastArrow)
        ]
        public static void mdWorksheetLast()
        {
            try
            {
                Worksheet ws = StaticCore.Excel.ActiveCell.Parent.Parent.Worksheets.Last();
                while (ws != null && ws.Visible != -1)
                    ws = ws.Previous;
                if (ws == null) return;

                ws.Activate();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Moves to the nearest qualifying sheet before the active cell's sheet. When there is
        /// none, the walk ends at null and the active sheet stays.
        /// </summary>
        [
            ButtonAttribute(Description = "Worksheet Previous", ButtonType=ButtonType.Navigation, ShapeType=ShapeType.LeftArrow)
        ]
        public static void mdWorksheetPrevious()
        {
            try
            {
                Worksheet ws = StaticCore.Excel.ActiveCell.Parent.Previous;
                while (ws != null && ws.Visible != -1)
                    ws = ws.Previous;
                if (ws == null) return;

                ws.Activate();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Moves to the nearest qualifying sheet after the active cell's sheet. When there is none,
        /// nothing happens.
        /// </summary>
        [
            ButtonAttribute(Description = "Worksheet Next", ButtonType=ButtonType.Navigation, ShapeType=ShapeType.RightArrow)
        ]
        public static void mdWorksheetNext()
        {
            try
            {
                Worksheet ws = StaticCore.Excel.ActiveCell.Parent.Next;
                while (ws != null && ws.Visible != -1)
                    ws = ws.Next;
                if (ws == null) return;

                ws.Activate();
            }
            catch
            {
            }
        }
        #endregion

        /// <summary>
        /// Opens the query editor for the table under the active cell. If TableQueryResolve finds
        /// the formula cell behind the table, the dialogue opens on that formula and cell;
        /// otherwise TableQueryResolve edits the table's query against the active sheet. Any
        /// exception is swallowed.
        /// </summary>
        public static void mdEditTableQuery()
        {
            try
            {
                string tableName = StaticCore.Excel.ActiveCell.ListObject.Name;
                Range rFormula = TableQueryResolve.GetTableFormulaCellFromTable(tableName);
                if (rFormula != null) QueryDialogueStatic.ShowQueryDialogue(rFormula.Formula.ToString(), rFormula);
                else
                    TableQueryResolve.EditTableQuery(tableName, StaticCore.Excel.ActiveCell.Parent);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Turns an md formula's arguments into a ready Command.Item in this order: check the
        /// gateway, parse the formula, find the query text, deserialize it, then substitute
        /// argument values. The query text can come from the formula itself, from a named query, or
        /// from the sheet's stored query. The first failing step returns false with errormessage
        /// set, and command is assigned only on success. With ForUI the QueryDialogueStatic name
        /// and target fields are also filled.
        /// </summary>
        private static bool PrepareCommand(FormulaBuilder.FormulaType formulaType, ref object errormessage, ref Command.Item command, bool ForUI, params object[] args)
        {
            string commandText = "";
            List<object> formulaVariant = null;
            List<string> paramList = null;
            string commandName = null;
            Command.Item queryCommand = new Command.Item();


            if (StaticCore.Gateway(true) == null)
            {
                errormessage = "Unable to start engine";
                return false;
            }

            // these are session essentials - so always set up
            StaticCore.Gateway(false).query._queryLocalCacheMode = _UseLocalMQ;
            StaticCore.Gateway(false).query._queryLocalCacheDatasetMode = _UseLocalDataset;

            // TryParse fills commandText with inline query text when the formula carries one,
            // formulaVariant with the argument values, and paramList with the text parameters. A
            // false result ends here with whatever errormessage TryParse left.
            if (!ExcelFormulaDeParse.TryParse(formulaType, ForUI, ref commandText, ref errormessage, ref formulaVariant, ref paramList, args))
                return false;

            // With no inline text, the first parameter is taken as a query name. Sheet formulas
            // are left out here because their query is read from the sheet further down.
            if (commandText == "" && paramList != null && formulaType != FormulaBuilder.FormulaType.mdSheet && formulaType != FormulaBuilder.FormulaType.mdSheetDL)
            {
                commandName = paramList[0];
                if (ForUI) QueryDialogueStatic.QueryName = commandName;
            }

            if(paramList != null && paramList.Count > 1)
            {
                // For table and pivot formulas shown in the dialogue, the target object is the
                // second parameter when the first is a query name, and the first parameter when
                // the query is inline. The single | operators evaluate every comparison, which
                // gives the same result as || here.
                if ( (( formulaType == FormulaBuilder.FormulaType.mdTable | formulaType == FormulaBuilder.FormulaType.mdTableDL | formulaType == FormulaBuilder.FormulaType.mdPivot) && ForUI))
                {
                    if (commandText.Equals(string.Empty))
                        QueryDialogueStatic.NamedObject = paramList[1];
                    else
                        QueryDialogueStatic.NamedObject = paramList[0];
                }
                
            }
            bool querySpecificDefault = true;

            // Named and sheet queries are found through a key of workbook name and query name,
            // such as Book1.xlsx:Sales. They are deserialized without the two true flags used for
            // inline text.
            if ( (commandName != null && commandName != string.Empty) || formulaType == FormulaBuilder.FormulaType.mdSheet || formulaType == FormulaBuilder.FormulaType.mdSheetDL)
            {
                // Use the -named query
                querySpecificDefault = false;
                Range caller = null;
                // From a worksheet cell, Caller returns a COM range, which derives from
                // MarshalByRefObject. Otherwise the active cell is used as the calling cell.
                object oCaller = StaticCore.Excel.Caller();
                if (oCaller is System.MarshalByRefObject) 
                    caller = new Range(oCaller);
                else
                    caller = StaticCore.Excel.ActiveCell;

                string workbookName = null;

                // The external address has the form [Book1.xlsx]Sheet1!$A$1. Splitting on both
                // brackets gives an empty string, Book1.xlsx and Sheet1!$A$1, so index 1 is the
                // workbook name.
                workbookName = caller.Address(true, true, true).Split('[', ']')[1];

                string commandReferenceFullIdentity = string.Format("{0}:{1}", workbookName, commandName);

                // The NamedCommands cache is checked first, then the sheet's mdSheetQuery custom
                // property for sheet formulas, then the workbook's stored query commands. Only a
                // hit in workbook storage is added to the cache, so later calls with the same key
                // skip the storage read, while sheet queries are read again on every call.
                if (StaticCore.NamedCommands.ContainsKey(commandReferenceFullIdentity))
                {
                    commandText = StaticCore.NamedCommands[commandReferenceFullIdentity].XMLBuffer;
                }
                // Attempt to fetch the command from the current books system setup
                else if (formulaType == FormulaBuilder.FormulaType.mdSheet || formulaType == FormulaBuilder.FormulaType.mdSheetDL)
                {
                    object value = caller.Parent.GetCustomProperty("mdSheetQuery");
                    commandText = value == null ? "" : value.ToString();
                }
                else if (commandName != null && caller.Parent.Parent.Storage.TryGetValue(commandName, StorageType.QueryCommand, out commandText))
                {
                    namedCommand nc = new namedCommand(commandName, commandText);
                    StaticCore.NamedCommands.Add(commandReferenceFullIdentity, nc);
                }
            }

            // Empty here means no lookup found the query, or the sheet has no mdSheetQuery
            // property.
            if (commandText.Equals(string.Empty))
            {
                errormessage = "Invalid Query";
                return false;
            }

            // If SerializeStringRead throws, the assignment never happens and queryCommand is
            // still the fresh item. Its status message is used when the failed read set one;
            // otherwise the exception text becomes the error.
            try
            {
                if (querySpecificDefault)
                    queryCommand = queryCommand.SerializeStringRead(commandText, true, true);
                else
                    queryCommand = queryCommand.SerializeStringRead(commandText);
            }
            catch (System.Exception ee)
            {
                if (queryCommand.status.message == "")
                    errormessage = ee.ToString();
                else
                    errormessage = queryCommand.status.message;

                return false;
            }

            // argOffset tells SubstituteValues where the query's values start in formulaVariant.
            // Table, pivot and shape-picture formulas start one position later; every other type
            // starts at zero.
            int argOffset = 0;
            switch (formulaType)
            {
                case FormulaBuilder.FormulaType.mdSheet:
                case FormulaBuilder.FormulaType.mdSheetDL:
                case FormulaBuilder.FormulaType.mdValue:
                case FormulaBuilder.FormulaType.mdValueWB:
                case FormulaBuilder.FormulaType.mdValueRTD:
                    argOffset = 0;
                    break;
                case FormulaBuilder.FormulaType.mdTable:
                case FormulaBuilder.FormulaType.mdTableDL:
                case FormulaBuilder.FormulaType.mdPivot:
                case FormulaBuilder.FormulaType.mdSetShapePicture:
                    argOffset = 1;
                    break;
                case FormulaBuilder.FormulaType.mdDrilldown:
                default:
                    argOffset = 0;
                    break;
            }


            // The clone is taken before substitution, so the lookup window holds the query with
            // its parameters still unresolved.
            if (StaticCore.LookupWindow.ShowLookupWindow)
                StaticCore.LookupWindow.UnresolvedCommand = queryCommand.Clone();
            var parameters = new Dictionary<string, QueryParameter>();
            // A failed substitution is reported to the caller as #REF! through errormessage.
            if (!ExcelFormulaDeParse.SubstituteValues(queryCommand, formulaVariant, argOffset, ref parameters))
            {
                errormessage = ExcelError.ExcelErrorRef;
                return false;
            }

            // With the lookup window showing, the substituted command is validated and handed to
            // the window along with the collected parameters. That validated command is also the
            // one returned through command.
            if (StaticCore.LookupWindow.ShowLookupWindow)
            {
                StaticCore.Gateway(true).query.Validate(StaticCore.UserSessionID, ref queryCommand, ValidLevel.Product, ValidDetails.None);
                StaticCore.LookupWindow._command = queryCommand;
                StaticCore.LookupWindow._queryParameters = parameters;
            }

            command = queryCommand;
            return true;
        }

        #region Support Structures

        // sumifs caching 
        internal static Dictionary<int, object[,]> mdSum_CriteriaRangeCache = new Dictionary<int, object[,]>();
        /// <summary>
        /// Two-level cache in which an int key maps to a lookup from a string to a list of ints.
        /// Dictionary does not support concurrent writes, so each cache has its own locker object,
        /// which code touching it from several threads must hold.
        /// </summary>
        internal static Dictionary<int, Dictionary<string, List<int>>> mdSum_CriteriaCache = new Dictionary<int, Dictionary<string, List<int>>>();


        /// <summary>
        /// Parsed criteria token lists keyed by an arbitrary object, paired with
        /// mdSum_ReusableCriteriaTokens_locker.
        /// </summary>
        private static Dictionary<object, List<criteriaToken>> mdSum_ReusableCriteriaTokens = new Dictionary<object, List<criteriaToken>>();

        private static readonly object mdSum_ReusableCriteriaTokens_locker = new object();
        private static readonly object mdSum_CriteriaRangeCache_locker = new object();
        private static readonly object mdSum_CriteriaCache_locker = new object();

        /// <summary>
        /// One parsed criterion, with fields for the criteria text, an operator, a single value and
        /// a list of values. As a struct it is copied on assignment, so changing a token read out
        /// of a list does not change the stored one.
        /// </summary>
        private struct criteriaToken
        {
            public string criteria { get; set; }
            public object value { get; set; }
            public List<object> values { get; set; }
            public criteriaOperator Operator { get; set; }
        }

        /// <summary>
        /// Each operator has an explicit number, so any code that stores or compares them as ints
        /// relies on these values staying fixed.
        /// </summary>
        private enum criteriaOperator
        {
            equal = 0,
            notEqual = 1,
            greaterThan = 2,
            greaterThanEqual = 3,
            lessThan = 4,
            lessThanEqual = 5,
            between = 6,
            notBetween = 7,
            like = 8,
            notLike = 9,
            inList = 10,
            notInList = 11,
            isBlank = 12,
            notIsBlank = 13,
            isAll = 14,
            isNullOrZero = 15,
        }

        #endregion

        #region SetupQuery functionality

        internal static Dictionary<string, DateTime> _MultipleCallRegister = new Dictionary<string, DateTime>();

        public static bool InWorksheetCopyMode = false;
        public static bool ShowWritebackCellUI = false;
        internal static bool _LockSplit = false;
        /// <summary>
        /// Stays false until the delayed-load pass has run. While it is false, mdLockRangeDL only
        /// returns the calling cell's current value.
        /// </summary>
        internal static bool ProcessedDelayedLoadCells = false;

        #region Recalc Cache

        /// <summary>
        /// Maps a string key to a RecalcCacheItem, which holds a worksheet Guid, a command, its
        /// result, a usage count and timestamps.
        /// </summary>
        internal static Dictionary<string, RecalcCacheItem> _RecalcCache = new Dictionary<string, RecalcCacheItem>();
        internal static bool _RecalcCacheEnabled = false;
        internal class RecalcCacheItem
        {
            public Guid Worksheet { get; set; }
            public Command.Item Command { get; set; }
            public object Result { get; set; }
            public int usagecount { get; set; }
            public DateTime LastUsed { get; set; }
            public bool Calculated { get; set; }
            public DateTime LastCalculated { get; set; }
        }

        #endregion

        // This flag is used to control either using the local data or the running system to
        // resolve data for a specific session and this cannot be changed between calls.
        internal static bool _UseLocalMQ = false;
        /// <summary>
        /// PrepareCommand copies both flags onto the gateway's query object at the start of every
        /// call.
        /// </summary>
        internal static bool _UseLocalDataset = false;


        private static int recalculationCount = 0;

        /// <summary>
        /// Maps a string key to licensing state: a product item, a message and a licensed flag.
        /// </summary>
        private static Dictionary<string, ProductLicensed> _LicensedProduct = new Dictionary<string, ProductLicensed>();

        private static Random rnd = new Random();

        private class ProductLicensed
        {
            public galrarix.Types.Product.Item product { get; set; }
            public string Message { get; set; }
            public bool Licensed { get; set; }
        }


        #endregion
    }
}
