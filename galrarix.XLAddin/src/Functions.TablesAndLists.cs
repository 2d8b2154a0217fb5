/*
 * Excel worksheet functions, registered through Excel-DNA, that register query-driven output
 * ranges, define sheet splits and provide small conversion and utility formulas. mdTable, mdList
 * and mdListDL share one path. Each resolves the calling cell and packs its arguments for
 * PrepareCommand. On failure it logs and returns the replacement value; otherwise it adds a
 * QueryTable for the caller to StaticCore.QueryTableRegister, unless the lookup window is showing.
 * mdSplitSheet turns code values and sheet names from strings, arrays or references into a
 * SheetSplit added to StaticCore.SheetSplitRegister. The shared _LockSplit flag, toggled by
 * mdLockSplit, makes it clear that register instead. The remaining functions turn ranges into
 * arrays or text, or act on the active sheet and workbook.
 */
using ExcelDna.Integration;
using System;
using System.Collections.Generic;
using System.Threading;
using galrarix.Query;
using galrarix.XLAddin.Types;
using galrarix.XLAddin.Forms;
using System.Windows.Forms;
using galrarix.Library;
using Microsoft.VisualBasic;
using System.IO;
using System.Linq;
using galrarix.XLAddin.Addin;


namespace galrarix.XLAddin
{
    /// <summary>
    /// A spreadsheet formulas, that can included as part of a spreadsheet or for use with a macro
    /// </summary>

    public partial class Functions
    {

        #region "Public Methods" 
        /// <summary>
        /// Creates a CommandTable, to act as an Excel table 
        /// </summary>
        /// <param name="QueryName">(string) Name of the query that you are using to query the table</param>
        /// <param name="TableName">(string) Name of the table that you refer to it by</param>
        /// <param name="arg0">(string) [..] Additional variables required for the query</param>
        /// <returns></returns>
        /// <remarks>
        /// A table is an output range and must contain a header (Table Name) so that callback functions can operate correctly.  You must assign a TableName and the name cannot be duplicated across the whole application. 
        /// Commands are 
        /// mdTable -  Retrieve Data in a table that refreshes once.
        /// mdLiveTable - Retrieve data that somehow can be updated ( i.e. refresh on a Historic server to pull new data)
        /// </remarks>

        /// 
        #region "Functions"

        [ExtendedExcelCommandControlAttributes(FormulaType = FormulaBuilder.FormulaType.mdTable, UseQueryBuilder = true)]
        [ExcelFunction(Name = "mdTable",
            Description = "Register a Table for extraction. Call mdRefreshTables to refresh tables"
            , IsMacroType = false)]

        public static object mdTable(string QueryName, string TableName,
               object arg0 = null,
                object arg1 = null,
                object arg2 = null,
                object arg3 = null,
                object arg4 = null,
                object arg5 = null,
                object arg6 = null,
                object arg7 = null,
                object arg8 = null,
                object arg9 = null,
                object arg10 = null,
                object arg11 = null,
                object arg12 = null,
                object arg13 = null,
                object arg14 = null,
                object arg15 = null,
                object arg16 = null,
                object arg17 = null,
                object arg18 = null,
                object arg19 = null,
                object arg20 = null,
                object arg21 = null,
                object arg22 = null,
                object arg23 = null,
                object arg24 = null,
                object arg25 = null,
                object arg26 = null,
                object arg27 = null
            )
        {
            // The calling cell is resolved first. If Excel.Caller cannot be wrapped in a Range,
            // the exception is swallowed and the formula returns #VALUE! before any query work is
            // done.
            Range myRange = null;
            try { myRange = new Range(StaticCore.Excel.Caller()); } catch { }
            if (myRange == null)
                return ExcelError.ExcelErrorValue; 


            // This table checks both for registered OR out of process objects, so IF that fails, so may try below

            object replace = ""; galrarix.Query.Command.Item isQItem = null; 
            // The arguments are packed in order as QueryName, TableName, arg0..arg27, including
            // any unused trailing nulls. PrepareCommand returns false on failure and hands back,
            // through the ref parameters, a replacement value and the query item it worked with.
            if(!PrepareCommand(FormulaBuilder.FormulaType.mdTable, ref replace, ref isQItem, false, 
                new[] { QueryName, TableName, arg0 , arg1 , arg2 , arg3 , arg4 ,
                  arg5 , arg6 , arg7 , arg8 ,
                 arg9 , arg10 , arg11 , arg12 , arg13 ,
                  arg14 , arg15 , arg16 , arg17 , arg18 ,
                  arg19 , arg20 , arg21 , arg22 , arg23 ,
                 arg24 , arg25 , arg26 , arg27 }))
            {
                // On failure the item's status, when an item was produced, is logged against the
                // calling range, so the message is tied to this cell.
                if (isQItem != null)
                    Logging.AddLogMessage(isQItem.status, new RangeRefObject(myRange)); 
                // A non-empty replacement value from PrepareCommand is shown in the cell. Null or
                // an empty string falls through to #VALUE!.
                if (replace != null && replace.Equals(string.Empty) == false)
                    return replace;
                else
                    return ExcelError.ExcelErrorValue; 
            }

            // Registration is skipped while the lookup window is showing. The formula still
            // evaluates and returns an empty string, but no QueryTable is added.
            if (StaticCore.LookupWindow.ShowLookupWindow == false)
            {
                // The item is validated at product level before the QueryTable is built. It is
                // passed by reference, so Validate can replace or update it.
                StaticCore.Gateway(false).query.Validate(StaticCore.UserSessionID, ref isQItem, ValidLevel.Product, ValidDetails.None); 
                // The entry is keyed by TableName and bound to the caller's worksheet
                // (myRange.Parent) and range. The remarks above require the name to be unique
                // across the application.
                QueryTable myReg = new QueryTable(FormulaBuilder.FormulaType.mdTable, TableName, myRange.Parent, myRange, isQItem );
                StaticCore.QueryTableRegister.Add(myReg);

            }

            // Success leaves the cell showing an empty string. The query data itself belongs to
            // the registered QueryTable, not to this return value.
            return "" ;

        }

        /// <summary>
        /// mdList follows the mdTable path but takes no table name, so the packed argument array
        /// starts with QueryName followed directly by arg0..arg27.
        /// </summary>
        [ExtendedExcelCommandControlAttributes(FormulaType = FormulaBuilder.FormulaType.mdList, UseQueryBuilder = true)]
        [ExcelFunction(Name = "mdList", Description = "Insert formatted data into the sheet"
            , IsMacroType = false)]

        public static object mdList(string QueryName,
          object arg0 = null,
           object arg1 = null,
           object arg2 = null,
           object arg3 = null,
           object arg4 = null,
           object arg5 = null,
           object arg6 = null,
           object arg7 = null,
           object arg8 = null,
           object arg9 = null,
           object arg10 = null,
           object arg11 = null,
           object arg12 = null,
           object arg13 = null,
           object arg14 = null,
           object arg15 = null,
           object arg16 = null,
           object arg17 = null,
           object arg18 = null,
           object arg19 = null,
           object arg20 = null,
           object arg21 = null,
           object arg22 = null,
           object arg23 = null,
           object arg24 = null,
           object arg25 = null,
           object arg26 = null,
           object arg27 = null
       )
        {


            // Same caller check as mdTable: a caller that cannot be wrapped as a Range gives
            // #VALUE!.
            Range myRange = null;
            try { myRange = new Range(StaticCore.Excel.Caller()); } catch { }
            if (myRange == null)
                return ExcelError.ExcelErrorValue;


            // This table checks both for registered OR out of process objects, so IF that fails, so may try below
             
            object replace = ""; galrarix.Query.Command.Item isQItem = null;
            // The argument list shifts by one compared with mdTable, so arg0 lands where mdTable's
            // TableName would be.
            if (!PrepareCommand(FormulaBuilder.FormulaType.mdList, ref replace, ref isQItem, false,
                new[] { QueryName,   arg0 , arg1 , arg2 , arg3 , arg4 ,
                  arg5 , arg6 , arg7 , arg8 ,
                 arg9 , arg10 , arg11 , arg12 , arg13 ,
                  arg14 , arg15 , arg16 , arg17 , arg18 ,
                  arg19 , arg20 , arg21 , arg22 , arg23 ,
                 arg24 , arg25 , arg26 , arg27 }))
            {
                // The failure handling matches mdTable: log the item's status against the cell if
                // there is one, then show the replacement value or #VALUE!.
                if (isQItem != null)
                    Logging.AddLogMessage(isQItem.status, new RangeRefObject(myRange));
                if (replace != null && replace.Equals(string.Empty) == false)
                    return replace;
                else
                    return ExcelError.ExcelErrorValue;
            }

            if (StaticCore.LookupWindow.ShowLookupWindow == false)
            {
                // This step needs PrepareCommand to have set isQItem whenever it returned true;
                // the item is used here without a null check. Missing options are created so the
                // totals flag can be set.
                if (isQItem.options == null)
                    isQItem.options = new galrarix.Query.Command.Options();
                // Totals calculation is switched on for every list, replacing whatever calcTotals
                // value the item already carried.
                isQItem.options.calcTotals = true; 

                // Lists are registered with a null table name, unlike mdTable, which passes the
                // user's TableName.
                QueryTable myReg = new QueryTable(FormulaBuilder.FormulaType.mdList, null , myRange.Parent, myRange, isQItem);
                StaticCore.QueryTableRegister.Add(myReg);
            }

            return "";

        }

        /// <summary>
        /// mdListDL repeats mdList step by step, including FormulaType.mdList for PrepareCommand
        /// and the QueryTable. The one difference is the delayed-extract flag set on the registered
        /// entry.
        /// </summary>
        [ExtendedExcelCommandControlAttributes(FormulaType = FormulaBuilder.FormulaType.mdListDL, UseQueryBuilder = true)]
        [ExcelFunction(Name = "mdListDL", Description = "Insert formatted data into the sheet"
            , IsMacroType = false)]

        public static object mdListDL(string QueryName,
          object arg0 = null,
           object arg1 = null,
           object arg2 = null,
           object arg3 = null,
           object arg4 = null,
           object arg5 = null,
           object arg6 = null,
           object arg7 = null,
           object arg8 = null,
           object arg9 = null,
           object arg10 = null,
           object arg11 = null,
           object arg12 = null,
           object arg13 = null,
           object arg14 = null,
           object arg15 = null,
           object arg16 = null,
           object arg17 = null,
           object arg18 = null,
           object arg19 = null,
           object arg20 = null,
           object arg21 = null,
           object arg22 = null,
           object arg23 = null,
           object arg24 = null,
           object arg25 = null,
           object arg26 = null,
           object arg27 = null
       )
        {


            Range myRange = null;
            try { myRange = new Range(StaticCore.Excel.Caller()); } catch { }
            if (myRange == null)
                return ExcelError.ExcelErrorValue;


            // This table checks both for registered OR out of process objects, so IF that fails, so may try below

            object replace = ""; galrarix.Query.Command.Item isQItem = null;
            // FormulaType.mdList is passed here rather than mdListDL, so command preparation is
            // the same as for mdList.
            if (!PrepareCommand(FormulaBuilder.FormulaType.mdList, ref replace, ref isQItem, false,
                new[] { QueryName, arg0 , arg1 , arg2 , arg3 , arg4 ,
                  arg5 , arg6 , arg7 , arg8 ,
                 arg9 , arg10 , arg11 , arg12 , arg13 ,
                  arg14 , arg15 , arg16 , arg17 , arg18 ,
                  arg19 , arg20 , arg21 , arg22 , arg23 ,
                 arg24 , arg25 , arg26 , arg27 }))
            {

                if (isQItem != null)
                    Logging.AddLogMessage(isQItem.status, new RangeRefObject(myRange));
                if (replace != null && replace.Equals(string.Empty) == false)
                    return replace;
                else
                    return ExcelError.ExcelErrorValue;
            }

            if (StaticCore.LookupWindow.ShowLookupWindow == false)
            {
                if (isQItem.options == null)
                    isQItem.options = new galrarix.Query.Command.Options();
                isQItem.options.calcTotals = true;
                QueryTable myReg = new QueryTable(FormulaBuilder.FormulaType.mdList, null, myRange.Parent, myRange, isQItem);
                // _DelayedExtract is set before the entry is added to the register, so the
                // register only ever holds the flagged entry for this formula.
                myReg._DelayedExtract = true; 
                StaticCore.QueryTableRegister.Add(myReg);
            }

            return "";

        }


        #endregion

        /// <summary>
        /// Walks from the calling range to its worksheet (Parent) and then to that sheet's workbook
        /// (Parent again) to return the workbook's full path and file name.
        /// </summary>
        [Addin.MenuFunction(Category = Addin.MenuFunctionAttribute.FunctionCategory.Other)]
        [ExcelFunction(Description = "Returns the full path and file name of the current workbook.",
            IsMacroType = false)]

        public static object mdFilename()
        {
            Range caller = new Range(StaticCore.Excel.Caller());
            return caller.Parent.Parent.FullName;
        }

        /// <summary>
        /// Because the function is registered volatile, any formula wrapping an expression in it
        /// recalculates on every workbook change. The argument is returned unchanged.
        /// </summary>
        [Addin.MenuFunction(Category = Addin.MenuFunctionAttribute.FunctionCategory.Other)]
        [ExcelFunction(Description = "A wrapper function that force the obj argument to be volatile and recalculate on any workbook change.",
            IsVolatile = true,
            IsMacroType = false)]
        public static object mdVolatile(object obj)
        {
            return obj;
        }

        /// <summary>
        /// Freezes a cell when Enabled is a yes value by returning the cell's current content
        /// instead of the new Formula result. Otherwise Formula passes straight through. For
        /// example, with Enabled TRUE the cell keeps its last value even after the inputs to
        /// Formula change.
        /// </summary>
        public static object mdLock(object Formula, object Enabled)
        {

            try
            {
                // A null Enabled leaves the lock off, and the formula's value is shown.
                if (Enabled == null)
                    return Formula;

                if (Data.IsYes(Enabled))
                {
                    // xlfCaller gives the reference of the cell that holds this formula.
                    var cell = XlCall.Excel(XlCall.xlfCaller);

                    // Callers that are not a single ExcelReference produce #VALUE! instead of a
                    // frozen value.
                    if ((cell as ExcelReference) == null) // double check that we have a cell ref and not a selection
                        return ExcelError.ExcelErrorValue;

                    object content;

                    // xlCoerce on the caller's own reference reads the value already stored in
                    // that cell. Returning it keeps the previous result in place. A failed coerce
                    // gives #VALUE!.
                    if (XlCall.TryExcel(XlCall.xlCoerce, out content, cell) == XlCall.XlReturn.XlReturnSuccess)
                        return content;
                    else
                        return ExcelError.ExcelErrorValue; ;
                }
                else
                    return Formula;
            }

             catch (Exception ex)
            {
                // Exceptions are shown as text in the cell rather than raised to Excel.
                return ex.ToString();
            }
        }

        /// <summary>
        /// Looks up a stored sheet action whose UniqueKey, with dashes removed, starts with
        /// "mdSheetAction" followed by the caller's text. It runs that split on the active sheet
        /// and then refreshes the hierarchy pane for the workbook.
        /// </summary>
        [ExcelFunction(Name = "mdSplitSheetButton", IsExceptionSafe = false, Description = "Split a sheet multiple sheets based on the named split.", IsMacroType = false)]
        public static object mdSplitSheetButton()
        {
            try
            {
                var ActiveWS = StaticCore.Excel.ActiveCell.Parent;
                // The caller's string form becomes part of the lookup key, so matching depends on
                // how the caller reference converts to text.
                var cAddress =  StaticCore.Excel.Caller().ToString() ;
                var key = string.Format("mdSheetAction{0}", cAddress);
                // The worksheet is found by the active sheet's RootGUID within its workbook. Only
                // the first matching action is used.
                var split = FindWorkSheetByGUID(ActiveWS.RootGUID.ToString(), ActiveWS.Parent).SheetActions().Where(o => o.UniqueKey.Replace("-", "").StartsWith(key)).FirstOrDefault();

                // With no match nothing is split, but the hierarchy pane is still refreshed and
                // true is returned.
                if (split != null )
                    SheetSplitList.SheetSplit(ActiveWS , split, true);

                CTPManager.RefreshHierCTP(ActiveWS.Parent);
                // Any exception along the way makes the cell show false.
                return true; 
            }
            catch
            { return false;  }
        }

        /// <summary>
        /// Builds a SheetSplit from a unique key, code values, optional sheet names, a code cell
        /// reference, a colour and a level, and adds it to StaticCore.SheetSplitRegister. Codes and
        /// names can come from comma-separated text, one- or two-dimensional arrays or cell
        /// references. Returns true on success, false on an exception and message text for invalid
        /// input.
        /// </summary>
        [ExtendedExcelCommandControlAttributes(FormulaType = FormulaBuilder.FormulaType.mdSplitSheet)]
        [Addin.MenuFunction(Category = Addin.MenuFunctionAttribute.FunctionCategory.Action)]
        [ExcelFunction(Name = "mdSplitSheet", IsExceptionSafe = false, Description = "Automates the creation of child worksheets for each different Code value. A recalculation will remove the dependant worksheets and recreate them.", IsMacroType = false)]
        public static object mdSplitSheet([ExcelArgument(Name = "Unique Name")]object UniqueName ,
                                          [ExcelArgument(Name = "Codes", AllowReference=true)]object CodeValues,    
                                          [ExcelArgument(Name = "Sheet Names")]object SheetNames , 
                                          [ExcelArgument(Name = "Code Cell Reference", AllowReference = true)]object CodeCellReference , object Colour , object Level )
        {
            try
            {

                // This will prevent running in function wizard ... will slow down the load and unnecessary code and its addition repeated and slows the recalc significantly
                if (ExcelDnaUtil.IsInFunctionWizard() ==true)
                    return  false;

                // AC is the cell holding this formula and WS its worksheet. Both the stored
                // address and the GUIDs come from this sheet.
                var AC = new Range(StaticCore.Excel.Caller()) ;
                var WS = AC.Parent;


                var newSplit = new SheetSplit();

                List<string> values = new List<string>();
                List<string> names = new List<string>();
                // UniqueName is checked before anything is stored. CodeCellReference must arrive
                // as an ExcelReference, which its AllowReference argument attribute permits.
                if (UniqueName == null)
                    return "Unique name is mandatory"; 

                if ((CodeCellReference as ExcelReference) == null)
                    return "Code Cell Reference is invalid"; 

                newSplit.UniqueKey = UniqueName.ToString(); 

                // Being the process,   

                if (_LockSplit == true)
                {
                    StaticCore.SheetSplitRegister.Clear(); 
                    return "Split Sheet" + newSplit.UniqueKey; 
                }

                //#### CODE VALUES - THIS CAN BE SINGLE VALUES, RANGE OF VALUES, OR A FUNCTION

                if (CodeValues is ExcelReference == true)
                {

                    var CV2 = CodeValues as ExcelReference;
                    var CVValue = CV2.GetValue();
                    if (CVValue is object[])
                    {
                        values = (CVValue as object[]).Select(o => o.ToString()).ToList();
                    }
                    else if (CVValue is object[,])
                    {
                        var arrVal = CVValue as object[,];
                        if (arrVal.GetUpperBound(1) == 0)
                        {
                           values = arrVal.Cast<object>().Select(o => o.ToString() ).ToList(); 
                        }
                        else
                        {
                            for (int x = arrVal.GetLowerBound(0); x < arrVal.GetUpperBound(0) + 1; x++)
                            {
                                values.Add(arrVal[x, 0].ToString());
                                names.Add(arrVal[x, 1].ToString());
                            }
                        }

                    }
                    else
                    {
                        //#### If its not an array, it will be a function, or a single value .. for now we go only so far as to test the values of those functions, - We will
                        //#### store the CRI to enable the query to be accessed and re-executed when an extraction is performed. The extraction has no knowledge of which cell
                        //#### we are working from or what is happening upstream in the sheet (except refreshing)..
                        //#### Instead we will mark it as an array and store the refrence cell and pick it up later.

                        Range R = StaticCore.Excel.ReferenceToRange(CV2);
                        // For a single cell, the formula text is checked for the galrarix query
                        // functions. If one is found, the split is marked dynamic and keeps the
                        // cell address, so the codes can be fetched again at extraction time.
                        var CVCellValue = R.Formula.ToString().ToLower();
                        // CodeValues is replaced by the cell's own value, so the type checks below
                        // treat a single cell like a literal argument.
                        CodeValues = CVValue; 
                        // The formula text was lowercased, so these matches ignore case. Any
                        // single-cell formula containing mdvalue or mdtable text marks the split
                        // dynamic.
                        if ( CVCellValue.Contains("mdvalue") || CVCellValue.Contains("mdtable") || 
                            CVCellValue.Contains("mdtabledl") || CVCellValue.Contains("mdvaluedl"))
                        {
                            newSplit.DynamicValues = true;
                            // The stored address lets the codes be fetched again from this cell at
                            // extraction time instead of relying on the value read now.
                            newSplit.LookupCellReference = R._Address; 
                        }
                    }
                }

                // Text is split on commas only, so "North,South" gives two codes and spaces around
                // items are kept.
                if (CodeValues is string)
                {
                    values = (CodeValues.ToString()).Split(',').ToList(); 
                }
                else if (CodeValues is object[])
                { 
                    values = (CodeValues as object[]).Select(o => o.ToString()).ToList(); 
                }
                else if (CodeValues is object[,])
                {
                    var arrVal = CodeValues as object[,];
                    if ( arrVal.GetUpperBound(1) == 0)
                    {
                        values = arrVal.Cast<object>().Select(o => o.ToString() ).ToList();
                    }
                    else
                    {
                        for (int x = arrVal.GetLowerBound(0); x < arrVal.GetUpperBound(0) + 1; x++)
                        {
                            values.Add(arrVal[x, 0].ToString());
                            names.Add(arrVal[x, 1].ToString()); 
                        }
                    }
                          
                }
                else
                {

                    // Any other type reaches here. Null or empty text returns "error". Other
                    // scalars, and references whose values were already read above, continue with
                    // the values gathered so far.
                    if (CodeValues == null)
                        return "error";
                    if (CodeValues.ToString() == "")
                        return "error";
                }

                //#### SHEET NAMES - THIS CAN BE A RANGE OF VALUES 
                
                // Check if names already set ... will override any names
                if (names.Count == 0)
                {
                    if (SheetNames is ExcelReference)
                    {
                        // For a reference, only a one-dimensional object[] value fills the names.
                        // Other shapes leave the names list empty.
                        var val = (SheetNames as ExcelReference).GetValue();
                        if (val is object[])
                        {
                            names = (val as object[]).Select(o => o.ToString()).ToList();
                        }
                    }
                    else if (SheetNames is string)
                    {
                        names = (SheetNames.ToString()).Split(',').ToList();
                    }
                    else if (SheetNames is object[])
                    { 
                        names = (SheetNames as object[]).Select(o => o.ToString()).ToList(); 
                    }
                    else if (SheetNames is object[,])
                    {
                        names = (SheetNames as object[,]).Cast<object>().Select(o => o.ToString()).ToList();   
                    }
                }
               


                // Values and names are stored as separate lists, and nothing here checks that
                // their lengths match.
                newSplit.Values.AddRange(values); 
                List<char> invalidSheetNameChars = new List<char> { '/', '\\', '[', ']', '?', '*', } ;
                // Each name is split on the characters in the list and rejoined with spaces, so
                // "Q1/Q2" becomes "Q1 Q2" and "[Draft]" becomes " Draft ".
                names = names.Select(o => String.Join(" " ,o.Split( invalidSheetNameChars.ToArray()) )).ToList();  
                newSplit.SheetNames.AddRange(names);
 
                var CCR = CodeCellReference as ExcelReference;
                // Only the top-left cell of the code cell reference is kept, stored as an address
                // on the caller's sheet.
                newSplit.Address = WS.Range(CCR.RowFirst, CCR.ColumnFirst)._Address;  
                newSplit.Name = newSplit.UniqueKey;

                // A Colour that is not a string, such as a missing argument or a number, defaults
                // to "Green".
                newSplit.ColorString = Colour  as string  == null ? "Green" : Colour.ToString();
                newSplit.WorksheetGUID = WS.GUID ;
                newSplit.WorkbookGUID = WS.Parent.GUID;
                int LevelValue;
                LevelValue = 0; 
                // Level is parsed from its text, so 2 or "2" sets the level. Text such as "top"
                // leaves the SheetSplit's own default.
                if (int.TryParse(Level.ToString(), out LevelValue))
                    newSplit.Level = LevelValue;

                // Each successful evaluation adds a new SheetSplit. Nothing here removes an
                // earlier entry with the same key.
                StaticCore.SheetSplitRegister.Add(newSplit);

            }
            catch
            {
                // Any exception while building the split makes the cell show false, and nothing is
                // registered.
                return false; 
            }

            return true; 
        }


        /// <summary>
        /// Returns the cross join of the rows of up to ten ranges as one two-dimensional array.
        /// Each output row is one row from each used range, concatenated in argument order.
        /// </summary>
        public static object mdCrossJoin(object Range1 , object Range2 = null , object Range3 = null , object Range4 = null , object Range5 = null, object Range6 = null, object Range7 = null, object Range8 = null, object Range9 = null, object Range10 = null
        )
        {

            var result = new List<List<object>>();

            var parms = new[] { Range1, Range2, Range3, Range4, Range5, Range6, Range7, Range8, Range9, Range10 };
            int NbResults = 0; 
            foreach (var p in parms)
            {
                object[,] rng = null;
                // Scalars that implement IComparable, such as numbers, strings and booleans,
                // become 1x1 ranges. Values that are neither IComparable nor object[,] are
                // skipped.
                if (p is IComparable)
                    rng = new object[,] { { p } };
                else if (p is object[,])
                    rng = p as object[,];

                if (rng != null)
                {
                    List<List<object>> current = new List<List<object>>(); 
                    int nbOfRow = rng.GetLength(0);
                    int nbOfCol = rng.GetLength(1);
                    // The total output width is the sum of the column counts of every used range.
                    NbResults +=  nbOfCol;

                    for (int row = 0; row < nbOfRow; row++)
                    {
                        List<object> list = new List<object>();
                        for (int col = 0; col < nbOfCol; col++)
                        {
                            list.Add(rng.GetValue(row, col)); 
                        }
                        current.Add(list); 
                    }

                    // The first used range seeds the result with its rows as they are.
                    if (result.Count == 0)
                        result.AddRange(current); 
                    else 
                    {
                        List<List<object>> tmp = new List<List<object>>(); 

                        // The outer loop runs over the new range's rows and the inner loop over
                        // the existing results, so earlier ranges vary fastest. For example, rows
                        // a,b joined with x,y give a x, b x, a y, b y.
                        foreach (var c in current)
                        {
                            foreach( var r in result)
                            {
                                List<object> tmpInner = new List<object>(r) ;
                                tmpInner.AddRange(c);
                                tmp.Add(tmpInner);
                            }
                        }
                        result = tmp;
                    }
                }

            }

            // The output has as many rows as the product of the row counts, and as many columns as
            // the sum of the widths. A 3x1 range with a 2x2 range gives 6 rows by 3 columns.
            var result2 = new object[result.Count, NbResults];

            for (int x = 0; x < result.Count; x++)
            {
                for (int y = 0; y < result[x].Count; y++)
                {
                     // ExcelEmpty becomes "" so blank source cells show blank rather than 0 in the
                     // output.
                     if ( result[x][y] is ExcelEmpty)
                        result2[x, y] = "";
                    else
                        result2[x, y] = result[x][y];
                }
            }

            return result2 ;  
        }



        /// <summary>
        /// Serialises a range into comma-separated text, one line per row joined by CRLF. The first
        /// line is a header of quoted "Name::Type" entries, where Type is String, DateTime or
        /// Number. A non-array argument is returned as its text alone.
        /// </summary>
        public static object mdCustomData(object Range , object firstRowisHeader)
        {
            try
            {

                var returnValue = new List<string>();

                bool SetAsHeader = false; 
                // A missing firstRowisHeader means the first row is data, unless its cells already
                // contain "::" headers.
                if ( !(firstRowisHeader is ExcelMissing))
                SetAsHeader = Convert.ToBoolean(firstRowisHeader);

                if (Range is object[,] )
                {
                    var arrayRange = Range as object[,];
                    int rowLB , colLB , rowUB, colUB; 
                    rowLB = arrayRange.GetLowerBound(0);
                    colLB = arrayRange.GetLowerBound(1);
                    rowUB = arrayRange.GetUpperBound(0) + 1;
                    colUB = arrayRange.GetUpperBound(1) + 1;

                    var colHeaderList = new List<string>(); 
                    bool rowsSetToHeader = false; 

                    for (int rowIdx = rowLB; rowIdx < rowUB; rowIdx++)
                    {
                        if (rowIdx == rowLB) // first row, and we need to test the header
                        {
                            for (int colHeaderIdx = colLB; colHeaderIdx < colUB; colHeaderIdx++)
                            {
                                string colHeaderStr = "";
                                // A first-row cell containing "::" is taken as a header that
                                // already carries its type. It is quoted as it stands and marks
                                // the first row as a header row.
                                if (arrayRange[rowIdx, colHeaderIdx] != null && arrayRange[rowIdx, colHeaderIdx].ToString().Contains("::"))
                                {
                                    rowsSetToHeader = true;
                                    colHeaderStr = Data.QuoteProtect(arrayRange[rowIdx, colHeaderIdx].ToString(), "\"");
                                }
                                else if (SetAsHeader == false)
                                {
                                    // Without the header flag, a name is built from the column's
                                    // array index and a type from the first row's value. A string
                                    // in column 0 gives "Column 0::String". Anything that is not a
                                    // string or DateTime is typed Number.
                                    colHeaderStr = "\"Column " + colHeaderIdx.ToString() + "::";
                                    if (arrayRange[rowIdx, colHeaderIdx] is string)
                                        colHeaderStr += "String\""; 
                                    else if (arrayRange[rowIdx, colHeaderIdx] is System.DateTime)
                                        colHeaderStr += "DateTime\"";
                                    else
                                        colHeaderStr += "Number\"";
                                }
                                else
                                {
                                    // With the header flag, the first row's text is the name and
                                    // the type comes from the cell below it. "Price" above 12.5
                                    // gives "Price::Number".
                                    colHeaderStr = "\"" + arrayRange[rowIdx, colHeaderIdx]?.ToString() + "::";
                                    if (arrayRange[rowIdx + 1, colHeaderIdx] is string)
                                        colHeaderStr += "String\"";
                                    else if (arrayRange[rowIdx + 1, colHeaderIdx] is System.DateTime)
                                        colHeaderStr += "DateTime\"";
                                    else
                                        colHeaderStr += "Number\"";
                                    rowsSetToHeader = true;
                                }

                                    colHeaderList.Add(colHeaderStr);
                            }
                            returnValue.Add(String.Join(",", colHeaderList.ToArray()));
                            // When the first row served as headers it is not repeated as data.
                            // With synthetic headers it is also written as the first data line.
                            if (rowsSetToHeader == true)
                                continue; // get out of this go straight to the next row
                        }

                        var rowValues = new List<string>(); 
                        for (int colValIdx = colLB; colValIdx < colUB; colValIdx++)
                        {
                            // Strings are quoted through QuoteProtect. Dates are formatted and
                            // then quoted. Nulls and empty cells become empty fields. Numbers and
                            // other values are formatted without quotes.
                            if (arrayRange[rowIdx, colValIdx] is string)
                            {
                                rowValues.Add(Data.QuoteProtect(arrayRange[rowIdx, colValIdx].ToString(), "\""));
                            }
                            else if (arrayRange[rowIdx, colValIdx] is System.DateTime)
                            {
                                rowValues.Add(Data.QuoteProtect(galrarix.Library.Strings.FormatObject(arrayRange[rowIdx, colValIdx]), "\""));
                            }
                            else if (arrayRange[rowIdx, colValIdx] == null || arrayRange[rowIdx, colValIdx] is ExcelEmpty )
                            {
                                rowValues.Add(""); 
                            }
                            else
                            {
                                rowValues.Add(galrarix.Library.Strings.FormatObject(arrayRange[rowIdx, colValIdx]));
                            }
                        }
                        returnValue.Add(String.Join(",", rowValues.ToArray()));
                    }


                }
                else
                {
                    // A single value is returned as its text with no header line.
                    returnValue.Add(Range.ToString()); 
                }

                return String.Join("\r\n", returnValue.ToArray()); 


            }
            catch (Exception)
            { 
                // Any failure, including a header row with no row beneath it to type from, returns
                // "error".
                return "error"; 
            }
        }


        /// <summary>
        /// Returns the full paths of files in a directory as a single-column array. EnumerateFiles
        /// without a SearchOption lists the top directory only, not subfolders.
        /// </summary>
        public static object mdGetFileList(object directory , object searchPattern)
        {
            try
            {
                // With no directory argument the cell shows an empty string.
                if (directory is ExcelMissing)
                    return ""; 

                IEnumerable<string> fileList = null; 

                // A missing pattern lists every file. Otherwise the pattern follows Directory
                // wildcard rules, such as "*.xlsx".
                if (searchPattern is ExcelMissing)
                {
                    fileList = Directory.EnumerateFiles(directory.ToString());
                }
                else
                {
                    fileList = Directory.EnumerateFiles(directory.ToString(), searchPattern.ToString());
                }


                var returnValue = new List<List<object>>(); 
                foreach (var f in fileList)
                {
                    returnValue.Add(new List<object>() { f }); 
                }

                // Each row holds one path, so the array is always one column wide.
                var array = new object[returnValue.Count, 1]; 
                for (int r = 0; r < returnValue.Count; r++)
                {
                    for (int c = 0;c  < returnValue[r].Count; c++)
                    {
                        array[r, c] = returnValue[r][c]; 
                    }
                }
                
                // No matching files gives an empty string instead of an array with no rows.
                if (returnValue.Count == 0)
                    return ""; 
                
                return array ; 
            }
            catch (Exception ex)
            { return ex.Message; }
              
        }

        /// <summary>
        /// Reopens the floating toolbars saved in the active workbook's storage for the active
        /// sheet. Each one is deserialised from XML into a FloatingToolBar and shown as a
        /// FloatingForm owned by Excel's window, with its saved size and position kept inside the
        /// screen that holds Excel.
        /// </summary>
        public static void mdShowToolbars()
        {
            try
            {
                var myRange = StaticCore.Excel.ActiveCell;
                var id = myRange.Parent.GUID.ToString();

                    foreach (var toolbar in myRange.Parent.Parent.Storage.GetStorageNames(StorageType.FloatingToolbars))
                    {
                        // Storage names beginning with the sheet's GUID belong to this sheet;
                        // toolbars for other sheets are ignored.
                        if (toolbar.StartsWith(id))
                        {
                            string data = "";
                            if (myRange.Parent.Parent.Storage.TryGetValue(toolbar, StorageType.FloatingToolbars, out data))
                            {
                                FloatingToolBar TB = Serialize.XmlStringRead(data, typeof(FloatingToolBar)) as FloatingToolBar;

                                FloatingForm form = new FloatingForm(myRange.Parent, TB);
                                form.Show(StaticCore.ExcelIWin32Window);

                                // The working area of the screen containing Excel's window is used
                                // for the bounds checks below.
                                var excelScreen = System.Windows.Forms.Screen.FromHandle(StaticCore.ExcelIWin32Window.Handle);

                                form.Height = TB.Height;
                                form.Width = TB.Width;

                                // A toolbar that would run past the right edge is pulled back to
                                // touch it. With a working width of 1920, Left 1800 and Width 300,
                                // form.Left becomes 1620.
                                if (Convert.ToInt32(TB.Left) + Convert.ToInt32(TB.Width) > excelScreen.WorkingArea.Width)
                                {
                                    form.Left = excelScreen.WorkingArea.Width - form.Width;
                                }
                                else
                                    form.Left = Convert.ToInt32(TB.Left);

                                // The same clamp is applied vertically against the working area
                                // height.
                                if (Convert.ToInt32(TB.Top) + Convert.ToInt32(TB.Height) > excelScreen.WorkingArea.Height)
                                {
                                    form.Top = excelScreen.WorkingArea.Height - form.Height;
                                }
                                else
                                    form.Top = Convert.ToInt32(TB.Top);
                            }
                        }
                    }
                }
                catch
                { } 
            }


        /// <summary>
        /// Looks up the "System" product item for the current session and returns whether its
        /// licence has expired. If the lookup returns false, the result is false.
        /// </summary>
        public static object isDemoMode()
        {
            var result = false; 
            galrarix.Types.Product.Item it = null; 
            if ( StaticCore.Gateway(true).schema.product.GetItem(StaticCore.UserSessionID , "" , "System"  ,out it ) == true)
            {
                result = it.licence.isExpired; 
            }
            return result; 

        }

        /// <summary>
        /// Returns a table describing every worksheet in the caller's workbook. A header row of
        /// "Name::Type" labels comes first, then one row per sheet with its name, GUID, parent
        /// GUID, recalc time in seconds and hierarchy level.
        /// </summary>
        [ExtendedExcelCommandControlAttributes(FormulaType = FormulaBuilder.FormulaType.mdGetWorkbookDetails)]
        public static object mdGetWorkbookDetails()
        {
            try
            {
                var myRange = new Range(StaticCore.Excel.Caller());

                var results = new List<List<object>>();
                var header = new List<object>() { "Name::String", "Guid::Guid", "ParentGUID::Guid" , "Extration Time::Number" , "Level::Number" };
                results.Add(header);
                var ws = myRange.Parent.Parent.Worksheets.Select(o =>
                    new List<object>
                    {
                        o.Name, 
                        o.GUID.ToString(), 
                        o.ParentGUID.ToString(), 
                        o.GetSheetRecalcTimeSec(), 
                        o.HierarchyTreeLevel 
                    }
                ).ToList();

                results.AddRange(ws);

                // The array width comes from the five-entry header row, which matches the five
                // values built for each sheet.
                object[,] arrayResult = new object[results.Count, results[0].Count];

                for (int r = 0; r < results.Count; r++)
                {
                    for (int c = 0; c < results[r].Count; c++)
                    {
                        arrayResult[r, c] = results[r][c];
                    }
                }
                return arrayResult;
            }
            catch (Exception)
            {
                // Any failure, such as a caller that is not a cell, returns "error".
                return "error";
            }

        }

        /// <summary>
        /// Being volatile, the status text is refreshed on each recalculation after the shared
        /// _LockSplit flag changes.
        /// </summary>
        [ExcelFunction(Description = "Return the status of the Split Lock. i.e. Locked or Unlocked", IsVolatile = true, IsMacroType = false)]
        public static object mdLockSplitStatus()
        {
            if (_LockSplit == false)
                return "Splits Unlocked";
            else
                return "Splits Locked";
        }

        /// <summary>
        /// Toggles the shared _LockSplit flag. Locking clears the split, row/column split and
        /// suppression registers. Unlocking recalculates the active sheet, so its split formulas
        /// register again, and refreshes the hierarchy pane.
        /// </summary>
        public static void mdLockSplit()
        {
            _LockSplit = !_LockSplit;
            if ( _LockSplit == true )
            {
                StaticCore.SheetSplitRegister.Clear();
                StaticCore.SplitRowColumnRegister.Clear();
                StaticCore.SuppressRowsColsRegister.Clear(); 
            }
            else
            {
                var CurWS = new Worksheet(StaticCore.Excel.ActiveSheet);
                Menus.mdRecalcWorksheet(CurWS);
                CTPManager.RefreshHierCTP(CurWS.Parent);
                // The Worksheet wrapper created for this call is disposed once the recalculation
                // and refresh are done.
                CurWS.Dispose();
            }

        }

        /// <summary>
        /// Builds a single-cell filter string: an operator prefix chosen by Mode, followed by the
        /// range's values joined by commas. With AsRange, the values are instead paired into
        /// "start..end" ranges. Optional uniqueness filtering and a default value apply when the
        /// list is empty.
        /// </summary>
        [ExtendedExcelCommandControlAttributes(FormulaType = FormulaBuilder.FormulaType.mdFilter)]
        [ExcelFunction(Name = "mdFilter", Description = "Converts the values in the Range into a valid single cell filter reference that the Jalranex engine can parse to resolve a filter range, in list of values or a set value. The As Range argument accepts a TRUE/FALSE boolean and TRUE will change the value from an individual list into a range for each pair of input values.")]
        public static object mdFilter(object Range, bool AsRange , object DefaultValue , object Mode, object Unique)
        {

            // With Mode missing or blank, the prefix stays "<<", the IN operator named in the help
            // text below.
            var average = "<<";

            // constants for mode values 
            if (!(Mode is ExcelMissing) && !(Mode is ExcelEmpty) )
            {
                try
                {
                    // Mode values outside 0 to 4 fall back to "<<". A Mode that cannot be
                    // converted returns the help text instead of a filter.
                    int modeInt = Convert.ToInt16(Mode);
                    switch (modeInt)
                    {
                        case 0:
                            average = "<<";
                            break;
                        case 1:
                            average = "<<!";
                            break;
                        case 2:
                            average = "<<<like>";
                            break;
                        case 3:
                            average = "<<!<like>";
                            break;
                        case 4:
                            average = "";
                            break;
                        default:
                            average = "<<";
                            break;
                    }

                }
                catch
                {
                    return "Invalid Mode.  0 = IN '<<' , 1 = NOT IN '<<!', 2 = LIKE '<<<like>', 3 = NOT LIKE '<<!<like>', 4 = No Operator ";
                }
            }
            
            int UniqueInt = 0; 
            // option for unique filter 
            try
            {
                // Only 0, 1 and 2 are accepted for Unique. Any other number, or a value that fails
                // conversion, returns the help text.
                if (!(Unique is ExcelMissing) && !(Unique is ExcelEmpty))
                {
                    UniqueInt = Convert.ToInt16(Unique);
                    if ( !(new int[] { 0, 1 , 2 }).Contains(UniqueInt) )
                        return "Invalid Unique Code.  0 = Default (All values), 1 = Unique filter values, 2 = Duplicates ";
                }
            }
            catch
            {
                return "Invalid Unique Code.  0 = Default (All values), 1 = Unique filter values, 2 = Duplicates ";
            }

            string value = "";

            try
            {

                object[,] asArray = null;
    
                // A one-dimensional array is reshaped through Make2DArray, a two-dimensional array
                // is used as it is, and a scalar becomes a 1x1 array.
                if ( Range is object[])
                    asArray = Make2DArray(Range as object[], 1, (Range as object[]).Length);
                else if (Range is object[,] )
                    asArray = Range as object[,];
                else 
                    asArray = new object[,] { { Range } };

                var listOfValues = new List<string>();
                foreach ( var v in asArray.Cast<object>())
                {
                    // ExcelEmpty cells are skipped, so blank cells add no empty items to the list.
                    if ( !(v is ExcelEmpty))
                        listOfValues.Add(v.ToString());
                }
  
                if (AsRange == false)
                {
                    // Unique 1 keeps the first occurrence of each value. Unique 2 keeps only
                    // values that appear more than once, each listed once. For a,b,a,c, mode 1
                    // gives a,b,c and mode 2 gives a.
                    if (UniqueInt == 1)
                        listOfValues = listOfValues.Distinct().ToList(); 
                    else if ( UniqueInt == 2 )
                        listOfValues = listOfValues.GroupBy(o => o).Where(g => g.Count() > 1).Select(g => g.Key).ToList();  


                    value += String.Join(",", listOfValues.ToArray());
                }
                else
                {
                    // Consecutive values are paired into ranges, so 1,5,10,20 becomes
                    // "1..5,10..20". The Unique option is not applied on this path.
                    var outputBox = new List<string>();


                    var enumerator = listOfValues.GetEnumerator();
                    enumerator.MoveNext(); 
                    string start = enumerator.Current;

                    while (enumerator.MoveNext() == true)
                    {
                        string end = enumerator.Current;
                        outputBox.Add(start + ".." + end);
                        // After each pair the enumerator steps past the end value, so each value
                        // belongs to exactly one pair.
                        enumerator.MoveNext();

                        start = enumerator.Current;
                    }

                    value += String.Join(",", outputBox.ToArray());
                }

                // When no values were produced, DefaultValue is used unless it is an error or an
                // empty cell.
                if (String.IsNullOrEmpty(value) && !(DefaultValue is ExcelError) && !(DefaultValue is ExcelEmpty))
                    value = DefaultValue.ToString(); 
            }
            catch { }
            
            // Operator text found inside the values is stripped so that only the Mode prefix
            // applies. "<~<<" is swapped for a placeholder first and restored afterwards so it
            // survives. The longer operators are removed before "<<!" and "<<"; otherwise removing
            // "<<" would leave fragments such as "<like>".
            value = value.Replace("<~<<", "##ABSOLUTE##");
            value = value.Replace("<<<like>", "") ;
            value = value.Replace("<<!<like>", "")  ;
            value = value.Replace("<<!", "")  ;
            value = value.Replace("<<", "")  ;
            value = value.Replace("##ABSOLUTE##", "<~<<"); 

            // The prefix is prepended to the cleaned values. Mode 1 with values A and B gives
            // "<<!A,B", and Mode 4 returns the values with no operator.
            return average + value;


        }


             

    }
        #endregion


    }
