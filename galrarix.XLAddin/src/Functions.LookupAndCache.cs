/*
 * Provides Excel worksheet functions and the helpers behind them. The functions cover a first or
 * last non-empty lookup, a per-reference evaluation counter, row/column split and email requests,
 * slicer reads, demand-load and writeback wrappers over mdValue, an in-memory recalculation cache,
 * and a conditional sum. The split and email functions do not act on the sheet: each builds a
 * request object and adds it to a StaticCore register that other code consumes. `_RecalcCache` is
 * a shared static dictionary keyed by string. RecalcCacheUpdate refreshes every entry of one
 * worksheet with a single batch query and then prunes entries whose worksheet is no longer open.
 * The cleanup methods rebuild the dictionary and swap it in, and the cache buttons also delete
 * worksheet custom properties whose names start with "mdRecalcCache".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ExcelDna.Integration;
using galrarix.Query.Command;
using galrarix.Query.Status;
using galrarix.XLAddin;
using galrarix.XLAddin.Addin;
using cml = galrarix.Query.Command;

namespace galrarix.XLAddin
{
    public partial class Functions
    {

        /// <summary>
        /// Reshapes a flat row-major array into a height-by-width grid: element (i, j) comes from
        /// input[i * width + j]. For input {a,b,c,d,e,f}, height 2 and width 3, output[1,0] is
        /// input[3] = d. The input must hold at least height*width items or an
        /// IndexOutOfRangeException is thrown; any items beyond that are ignored.
        /// </summary>
        private static T[,] Make2DArray<T>(T[] input, int height, int width)
        {
            T[,] output = new T[height, width];
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    output[i, j] = input[i * width + j];
                }
            }
            return output;
        }

        /// <summary>
        /// Scans the range row by row, columns inside rows, and returns the text of a non-empty
        /// cell. With Last false it returns as soon as a cell yields non-empty text. With Last true
        /// it keeps overwriting, so the last non-empty cell in row-major order wins. For
        /// {Empty,"x";"y",Empty} it gives "x" for first and "y" for last. Numbers come back as
        /// their ToString text, so 5 gives "5". An all-empty range, a single empty or null cell, or
        /// any exception yields "" or whatever was collected so far.
        /// </summary>
        [MenuFunction(Category = MenuFunctionAttribute.FunctionCategory.Other)]
        [ExtendedExcelCommandControlAttributes(FormulaType = FormulaBuilder.FormulaType.mdLookup)]
        [ExcelFunction(Name = "mdLookup", Description = "Returns the first value from a specified Range by default but can return the last value if the Last argument is set to TRUE.")]
        public static object mdLookup(
            object Range
            , bool Last          
            )
        {
            string rtnval = "";
            try
            {
                // multi cells
                if (Range is object[,])
                {
                    object[,] Rangearray = Range as object[,];

                    // Upper bounds are read once and the loops start at the array's own lower
                    // bounds, so the scan does not assume a zero base.
                    int ub0 = Rangearray.GetUpperBound(0);
                    int ub1 = Rangearray.GetUpperBound(1);
                    for (int i = Rangearray.GetLowerBound(0); i <= ub0; i++)
                    {
                        for (int j = Rangearray.GetLowerBound(1); j <= ub1; j++)
                        {
                            object value = Rangearray[i, j];
                            // Empty cells leave rtnval unchanged, so in Last mode the result keeps
                            // the previous non-empty value instead of being cleared.
                            if (!(value is ExcelEmpty))
                            {
                                rtnval = value.ToString();
                            }

                            // The test runs after every cell, not only non-empty ones. A value
                            // whose text is "" therefore does not stop the scan in first mode.
                            if (!Last && rtnval != "") return rtnval;
                        }
                    }
                }
                else
                {
                    // single cell
                    if (Range is ExcelEmpty || Range == null) { }
                    else
                        rtnval = Range.ToString();

                }
            }
            catch
            {

            }
            return rtnval;
        }

        /// <summary>
        /// Counts how many times this function has been evaluated for a given referenced range and
        /// returns the new count: 1 on the first evaluation, 2 on the next, and so on. Counts live
        /// in Menus.RecalcStack, shared across all callers and never reset here. An argument that
        /// is not a cell reference returns an explanatory text instead of a number.
        /// </summary>
        public static object mdRecalcCount([ExcelArgument(AllowReference = true)] object Reference)
        {
            Range rangeRef = null;
            if (Reference is ExcelReference)
            {
                // The raw ExcelReference is turned into a Range in the context of the calling
                // cell, so that its worksheet GUID and address can form the key.
                rangeRef = SuppressRowColumns.ConvertExcelReferenceToRange(new Range(StaticCore.Excel.Caller()), Reference);
                
                // The shared dictionary is created on first use, so the first caller after startup
                // initialises it.
                if(Menus.RecalcStack == null)
                {
                    Menus.RecalcStack = new Dictionary<string, int>();
                }

                // The key is the worksheet GUID text followed directly by the address with no
                // separator, so the same address on two sheets counts separately.
                String key = rangeRef.Parent.GUID.ToString() + rangeRef._Address;

                // An existing key is incremented; a new key starts at 1. The value read back below
                // is therefore always at least 1.
                if(Menus.RecalcStack.ContainsKey(key))
                {
                    Menus.RecalcStack[key]++;
                }
                else
                {
                    Menus.RecalcStack.Add(key, 1);
                }

                return Menus.RecalcStack[key];
            }
            else
            {
                return "Reference must be an Range Reference";
            }
        }
        /// <summary>
        /// Worksheet entry point for splitting rows. It passes its arguments on to mdSplitHV with
        /// SplitDirection.Rows, and returns "Split Rows" or an error text from there. The reference
        /// arguments are cast with `as`, so any non-reference value arrives as null. A null Code
        /// Cell Reference makes mdSplitHV return "Code Cell Reference is invalid".
        /// </summary>
        [ExtendedExcelCommandControlAttributes(FormulaType = FormulaBuilder.FormulaType.mdSplitRow)]
        [MenuFunction(Category = MenuFunctionAttribute.FunctionCategory.Action)]
        [ExcelFunction(Name = "mdSplitRow", IsExceptionSafe = false, Description = "Automates the copying of a row and its insertion into a child worksheet for each unique Code value. Effectively the row on the parent worksheet is split out into different filter values on the child sheet.", IsMacroType = false)]
        public static object mdSplitRow(
            object Codes,
            object Descriptions,
            [ExcelArgument(Name = "Code Cell Reference", Description = "The address where to place the code.", AllowReference = true)]
            object CodeCellReference,
            [ExcelArgument(Name = "Description Cell Reference", AllowReference = true)]
            object DescriptionCellReference,
            [ExcelArgument(Name = "Exclude Parent")]
            bool ExcludeParent,
            bool Before,
            bool Group,
            bool Collapse,
            [ExcelArgument(Name = "Copy Range Reference", AllowReference = true)]
            object CopyRange, object Residuum, object Level)
        {

            // While _LockSplit is set, each call empties the whole SplitRowColumnRegister,
            // dropping pending requests from every caller. It still returns the same label that a
            // successful registration would show.
            if (_LockSplit)
            {
                StaticCore.SplitRowColumnRegister.Clear();
                return "Split " + SplitDirection.Rows.ToString();
            }

            return mdSplitHV(
                Caller: new Range(StaticCore.Excel.Caller()),
                direction: SplitDirection.Rows,
                ExcludeParent: ExcludeParent,
                Before: Before,
                Codes: Codes,
                Descriptions: Descriptions,
                CodeCellReference: CodeCellReference as ExcelReference,
                DescriptionCellReference: DescriptionCellReference as ExcelReference,
                Group: Group,
                Collapse: Collapse,
                CopyRange: CopyRange as ExcelReference,
                Residuum: Residuum,
                Level: Level,
                RowColsInserted: null
                );

        }

        /// <summary>
        /// Column counterpart of mdSplitRow: the same argument handling, the same lock behaviour
        /// and the same delegation, with SplitDirection.Columns and the label "Split Columns".
        /// </summary>
        [ExtendedExcelCommandControlAttributes(FormulaType = FormulaBuilder.FormulaType.mdSplitColumn)]
        [MenuFunction(Category = MenuFunctionAttribute.FunctionCategory.Action)]
        [ExcelFunction(Name = "mdSplitColumn", IsExceptionSafe = false, Description = "Automates the copying of a column and its insertion into a child worksheet for each unique Code value. Effectively the column on the parent worksheet is split out into different filter values on the child sheet.", IsMacroType = false)]
        public static object mdSplitColumn(
            object Codes,
            object Descriptions,
            [ExcelArgument(Name = "Code Cell Reference", AllowReference = true)]
            object CodeCellReference,
            [ExcelArgument(Name = "Description Cell Reference", AllowReference = true)]
            object DescriptionCellReference,
            [ExcelArgument(Name = "Exclude Parent")]
            bool ExcludeParent,
            bool Before,
            bool Group,
            bool Collapse,
            [ExcelArgument(Name = "Copy Range Reference", AllowReference = true)]
            object CopyRange, object Residuum, object Level)
        {

            if (_LockSplit)
            {
                StaticCore.SplitRowColumnRegister.Clear();
                return "Split " + SplitDirection.Columns.ToString();
            }


            return mdSplitHV(
                Caller: new Range(StaticCore.Excel.Caller()),
                direction: SplitDirection.Columns,
                ExcludeParent: ExcludeParent,
                Before: Before,
                Codes: Codes,
                Descriptions: Descriptions,
                CodeCellReference: CodeCellReference as ExcelReference,
                DescriptionCellReference: DescriptionCellReference as ExcelReference,
                Group: Group,
                Collapse: Collapse,
                CopyRange: CopyRange as ExcelReference,
                Residuum: Residuum,
                Level: Level,
                RowColsInserted: null
                );

        }

        /// <summary>
        /// Builds one SplitRowColumn request from parsed codes, descriptions, target cells and
        /// options, then adds it to StaticCore.SplitRowColumnRegister. It returns "Split " plus the
        /// direction. Codes may be a reference, a comma list, an "@"-prefixed marker, a 1-D array
        /// or a 2-D array of one or more columns; Descriptions is parsed the same way. Any
        /// exception is caught and its message becomes the cell value.
        /// </summary>
        private static object mdSplitHV(
            Range Caller,
            SplitDirection direction,
            bool ExcludeParent,
            bool Before,
            object Codes,
            object Descriptions,
            ExcelReference CodeCellReference,
            ExcelReference DescriptionCellReference,
            bool Group,
            bool Collapse,
            ExcelReference CopyRange,
            object Residuum,
            object Level,
            ExcelReference RowColsInserted
            )
        {
            try
            {
                List<string> lCodes = new List<string>();
                List<string> lDescriptions = new List<string>();
                SplitRowColumn src = new SplitRowColumn();

                // The raw Codes argument is stored before parsing, so the request keeps the
                // caller's original form alongside the parsed list.
                src.OriginalCodes = Codes;

                // A missing code cell aborts before any parsing. The cell is required because it
                // is resolved unconditionally further down.
                if (CodeCellReference == null)
                {
                    return "Code Cell Reference is invalid";
                }

                if (Codes is ExcelReference)
                {
                    object value = ((ExcelReference)Codes).GetValue();

                    // Only a one-dimensional object[] value is used. Any other value shape leaves
                    // lCodes empty without an error.
                    if (value is object[])
                    {
                        lCodes = ((object[])value).Select(o => o.ToString()).ToList();
                    }
                }
                else if (Codes is string)
                {
                    // A leading "@" sets DynamicValues and leaves lCodes empty. The code values
                    // are then not taken from this argument.
                    if (Codes.ToString().StartsWith("@"))
                    {
                        src.DynamicValues = true;
                    }
                    else
                    {
                        // Splits on commas only, with no trimming: "A,B" gives ["A","B"] but "A,
                        // B" gives ["A"," B"].
                        lCodes = Codes.ToString().Split(new char[] { ',' }).ToList();
                    }
                }
                else if (Codes is object[])
                {
                    lCodes = ((object[])Codes).Select(o => o.ToString()).ToList();
                }
                else if (Codes is object[,])
                {
                    object[,] Codesarray = Codes as object[,];

                    int ub1 = Codesarray.GetUpperBound(1);

                    // With one column (upper bound 0), Cast flattens the array in row-major order,
                    // which here is simply top-to-bottom.
                    if (ub1 == 0)
                    {
                        lCodes = Codesarray.Cast<object>().Select(o => o.ToString()).ToList();
                    }
                    else if (ub1 >= 1)
                    {
                        // With two or more columns, each row supplies a code from column 0 and a
                        // description from column 1. Further columns are ignored, so the row
                        // {"X","Desc X","extra"} gives code "X" and description "Desc X".
                        for (int i = Codesarray.GetLowerBound(0); i < Codesarray.GetUpperBound(0) + 1; i++)
                        {
                            lCodes.Add(Codesarray[i, 0].ToString());
                            lDescriptions.Add(Codesarray[i, 1].ToString());
                        }
                    }
                }
                else
                {
                    // Other argument types: null returns "error", a value whose text is empty
                    // returns "", and anything else continues with an empty code list.
                    if (Codes == null)
                    {
                        return "error";
                    }
                    if (Codes.ToString() == "")
                    {
                        return "";
                    }
                }


                // Each matching Descriptions branch replaces lDescriptions, including any
                // descriptions taken from a two-column Codes array. A type that matches no branch
                // keeps the list built from Codes.
                if (Descriptions is ExcelReference)
                {
                    object value = ((ExcelReference)Descriptions).GetValue();

                    if (value is object[])
                    {
                        lDescriptions = ((object[])value).Select(o => o.ToString()).ToList();
                    }
                }
                else if (Descriptions is string)
                {
                    // A string is always split on commas here; unlike Codes, there is no "@"
                    // check.
                    lDescriptions = Descriptions.ToString().Split(new char[] { ',' }).ToList();
                }
                else if (Descriptions is object[])
                {
                    lDescriptions = ((object[])Descriptions).Select(o => o.ToString()).ToList();
                }
                else if (Descriptions is object[,])
                {
                    object[,] Descriptionsarray = Descriptions as object[,];
                    int ubd1 = Descriptionsarray.GetUpperBound(1);
                    // A single column gives every value. Exactly two columns give column 1 only.
                    // Three or more columns match neither branch and leave the earlier list in
                    // place.
                    if (ubd1 == 0)
                    {
                        lDescriptions = Descriptionsarray.Cast<object>().Select(o => o.ToString()).ToList();
                    }
                    else if (ubd1 == 1)
                    {
                        for (int i = Descriptionsarray.GetLowerBound(0); i < (Descriptionsarray.GetUpperBound(0) + 1); i++)
                        {
                            lDescriptions.Add(Descriptionsarray[i, 1].ToString());
                        }
                    }
                }

                src.ExcludeParent = ExcludeParent;
                src.Before = Before;
                src.Caller = Caller;
                // Only the top-left cell of the code reference is kept. It is resolved with
                // Caller.Parent.Range, that is, on the calling cell's worksheet.
                src.CodeCellReference = Caller.Parent.Range(CodeCellReference.RowFirst, CodeCellReference.ColumnFirst);

                // The description cell is optional; when it is absent, the request's
                // DescriptionCellReference is left unset.
                if (!(DescriptionCellReference == null))
                {
                    src.DescriptionCellReference = Caller.Parent.Range(DescriptionCellReference.RowFirst, DescriptionCellReference.ColumnFirst);
                }
                src.CodeValues = lCodes;
                src.DescriptionValues = lDescriptions;
                src.Direction = direction;
                src.Group = Group;
                src.Collapse = Collapse;

                // mdSplitRow and mdSplitColumn always pass null here, so on those paths
                // RowColOffset is not set.
                if (RowColsInserted != null) 
                {
                    src.RowColOffset = SuppressRowColumns.ConvertExcelReferenceToRange(src.Caller, RowColsInserted);
                }


                // Without an explicit copy range the calling cell itself is what gets copied.
                if (CopyRange != null)
                {
                    src.CopyRange = SuppressRowColumns.ConvertExcelReferenceToRange(src.Caller, CopyRange);
                }
                else
                {
                    src.CopyRange = src.Caller;
                }

                // Residuum is stored as text. A null Residuum throws here, and the catch below
                // returns that exception's message as the cell value.
                src.Residuum = Residuum.ToString();


                // Level defaults to 0 when it is null or missing. Otherwise Convert.ToInt16 is
                // applied, so 2.0 becomes 2, and text that is not numeric or a value outside the
                // Int16 range throws and returns the message.
                src.Level = 0;
                if (Level != null && !(Level is ExcelMissing))
                {
                    src.Level = Convert.ToInt16(Level);
                }

                // Registration is the only effect. Every evaluation of the formula adds another
                // request to the shared register.
                StaticCore.SplitRowColumnRegister.Add(src);
                return "Split " + direction.ToString();
            }

            catch (Exception e) { return e.Message.ToString(); }
        }

        /// <summary>
        /// Builds an mdEmail request from the calling cell and the arguments and adds it to
        /// StaticCore.mdEmailsRegister, which the send-email pane works from. Message is accepted
        /// as a reference, so it can point at a worksheet region. The cell shows "Email:" followed
        /// by Address, e.g. "Email:ops". If building or registering fails, it shows the exception
        /// message instead.
        /// </summary>
        [MenuFunction(Category = MenuFunctionAttribute.FunctionCategory.Other)]
        [ExtendedExcelCommandControlAttributes(FormulaType = FormulaBuilder.FormulaType.mdEmail)]
        [ExcelFunction(Name = "mdEmail", IsExceptionSafe = false, Description = "Used in conjunction with the Send Email task pane to selectively identify and send emails that can have a message body that is the HTML rendering of a worksheet region.", IsMacroType = false)]
        public static object mdEmail(bool Enable, string Address, string CC, string Subject, [ExcelArgument(Name = "Message", AllowReference = true)] object Message)
        {
            try
            {
                mdEmail email = new mdEmail();
                email.Caller = new Range(StaticCore.Excel.Caller());

                email.Enable = Enable;
                email.Address = Address;
                email.CC = CC;
                email.Subject = Subject;
                email.Message = Message;

                StaticCore.mdEmailsRegister.Add(email);

            }
            catch (Exception ex)
            {
                return ex.Message;
            }

            return "Email" + ":" + Address;

        }

        /// <summary>
        /// Volatile, so it re-runs on every calculation. It asks the calling cell's workbook
        /// (Caller.Parent.Parent) for the selected values of the named slicer. Any exception yields
        /// an empty array instead of an error value.
        /// </summary>
        [MenuFunction(Category = MenuFunctionAttribute.FunctionCategory.Other)]
        [ExcelFunction
        (Name = "mdGetSlicerValues",
            Description = "Get the selected values from a slicer.",
            IsVolatile = true
        )]
        public static object mdGetSlicerValues(string SlicerName)
        {
            // The empty array is the fallback returned whenever the lookup fails.
            object rtn = new object[0];

            try
            {
                Range Caller = new Range(StaticCore.Excel.Caller());
                if (Caller != null)
                {
                    rtn = Caller.Parent.Parent.SlicerValues(SlicerName);
                }
                return rtn;
            }

            catch (Exception)
            {
                return rtn;
            }


        }

        /// <summary>
        /// Demand-load variant of mdValue. Until ProcessedDelayedLoadCells is set, it avoids a live
        /// query. The cache is tried first; on a miss the command is prepared, and if
        /// PrepareCommand returns true the cell's current value is returned unchanged. If
        /// PrepareCommand returns false, a log entry is written and #VALUE! is returned. Once
        /// ProcessedDelayedLoadCells is set, the call is forwarded to mdValue. It is macro-type
        /// because it reads the caller and its current value through the C API.
        /// </summary>
        [ExtendedExcelCommandControlAttributes(FormulaType = FormulaBuilder.FormulaType.mdValueDL, UseQueryBuilder = true)]
        [ExcelFunction(Name = "mdValueDL", IsExceptionSafe = false, Description = "Demand Load - Get a value(s) from jalranex metadata engine. Only to be used as a standalone function.  The value of the cell is returned not the value of the function so the mdValueDL cannot be augmented with other formulas i.e. mdValueDL() + D13", IsMacroType = true)]
        public static object mdValueDL(string QueryName
                                , object arg0
                                , object arg1
                                , object arg2
                                , object arg3
                                , object arg4
                                , object arg5
                                , object arg6
                                , object arg7
                                , object arg8
                                , object arg9
                                , object arg10
                                , object arg11
                                , object arg12
                                , object arg13
                                , object arg14
                                , object arg15
                                , object arg16
                                , object arg17
                                , object arg18
                                , object arg19
                                , object arg20
                                , object arg21
                                , object arg22
                                , object arg23
                                , object arg24
                                , object arg25
                                , object arg26
                                , object arg27
        )
        {
            try
            {
                if (!(ProcessedDelayedLoadCells))
                {
                    // The caller must be a cell reference; a call from anywhere else, such as VBA,
                    // returns #VALUE! at once.
                    object tRef = XlCall.Excel(XlCall.xlfCaller);
                    if (!(tRef is ExcelReference))
                    {
                        return ExcelError.ExcelErrorValue;
                    }
                    object rtn;
                    // xlCoerce reads the calling cell's present value into rtn. The success flag
                    // is not checked, and rtn is what the prepared-command path returns.
                    XlCall.TryExcel(XlCall.xlCoerce, out rtn, tRef);

                    string key = "";
                    object calced_value;
                    Guid wksid;
                    // TryGetCacheValue looks up a cached result for this query and these
                    // arguments. On a hit, calced_value is returned directly and no command is
                    // prepared.
                    if (Functions.TryGetCacheValue( QueryName,
                                                    arg0,
                                                    arg1,
                                                    arg2,
                                                    arg3,
                                                    arg4,
                                                    arg5,
                                                    arg6,
                                                    arg7,
                                                    arg8,
                                                    arg9,
                                                    arg10,
                                                    arg11,
                                                    arg12,
                                                    arg13,
                                                    arg14,
                                                    arg15,
                                                    arg16,
                                                    arg17,
                                                    arg18,
                                                    arg19,
                                                    arg20,
                                                    arg21,
                                                    arg22,
                                                    arg23,
                                                    arg24,
                                                    arg25,
                                                    arg26,
                                                    arg27,
                            ref key, out wksid, out calced_value))
                    {
                        return calced_value;
                    }
                    else
                    {
                        object commandText = "";
                        cml.Item oCmd = null;
                        // PrepareCommand is asked to build an mdValue command. A true result makes
                        // the function hand back the value already in the cell, so the cell keeps
                        // its displayed contents.
                        if (PrepareCommand(FormulaBuilder.FormulaType.mdValue,
                                            ref commandText,
                                            ref oCmd,
                                            false,
                                            QueryName,
                                            arg0,
                                            arg1,
                                            arg2,
                                            arg3,
                                     arg4,
                                     arg5,
                                     arg6,
                                     arg7,
                                     arg8,
                                     arg9,
                                     arg10,
                                     arg11,
                                     arg12,
                                     arg13,
                                     arg14,
                                     arg15,
                                     arg16,
                                     arg17,
                                     arg18,
                                     arg19,
                                     arg20,
                                     arg21,
                                     arg22,
                                     arg23,
                                     arg24,
                                     arg25,
                                     arg26,
                                     arg27))
                        {
                            return rtn;
                        }
                        else
                        {

                            Range Caller = null;

                            // Resolving the caller is guarded. If it fails, Caller stays null and
                            // the log entry below is still written.
                            try
                            {
                                Caller = new Range(StaticCore.Excel.Caller());
                            }
                            catch
                            {

                            }
                            // The command's own status is logged when a command object exists.
                            // Otherwise an InvalidFilterValue status carrying the command text is
                            // built and logged.
                            if (oCmd != null)
                            {
                                Logging.AddLogMessage(oCmd.status, new RangeRefObject(Caller));
                            } else
                            {
                                Logging.AddLogMessage(new galrarix.Query.Status.Item(galrarix.Query.Status.Category.InvalidFilterValue, "", commandText.ToString(), ""), new RangeRefObject(Caller));
                            }
                            
                            return ExcelError.ExcelErrorValue;
                        }
                    }
                }
                else
                {
                    return mdValue(QueryName
                        , arg0
                        , arg1
                        , arg2
                        , arg3
                        , arg4
                        , arg5
                        , arg6
                        , arg7
                        , arg8
                        , arg9
                        , arg10
                        , arg11
                        , arg12
                        , arg13
                        , arg14
                        , arg15
                        , arg16
                        , arg17
                        , arg18
                        , arg19
                        , arg20
                        , arg21
                        , arg22
                        , arg23
                        , arg24
                        , arg25
                        , arg26
                        , arg27);
                }
            }
            catch
            {
                // This catch returns the COM form of #VALUE!, unlike the inner paths, which return
                // ExcelError.ExcelErrorValue directly.
                return ExcelErrorUtil.ToComError(ExcelError.ExcelErrorValue);
            }
        }


        /// <summary>
        /// Writeback variant of mdValue. It sets the shared static ShowWritebackCellUI flag to true
        /// and then forwards all arguments unchanged. The flag is not reset here, so it stays true
        /// after the call.
        /// </summary>
        [ExtendedExcelCommandControlAttributes(FormulaType = FormulaBuilder.FormulaType.mdValueWB, UseQueryBuilder = true)]
        [ExcelFunction(Name = "mdValueWB", IsExceptionSafe = false, Description = "Get a value(s) from jalranex metadata engine.", IsMacroType = false)]
        public static object mdValueWB(string QueryName
                                , object arg0
                                , object arg1
                                , object arg2
                                , object arg3
                                , object arg4
                                , object arg5
                                , object arg6
                                , object arg7
                                , object arg8
                                , object arg9
                                , object arg10
                                , object arg11
                                , object arg12
                                , object arg13
                                , object arg14
                                , object arg15
                                , object arg16
                                , object arg17
                                , object arg18
                                , object arg19
                                , object arg20
                                , object arg21
                                , object arg22
                                , object arg23
                                , object arg24
                                , object arg25
                                , object arg26
                                , object arg27
        )
        {
            ShowWritebackCellUI = true;

            return mdValue(QueryName
             , arg0
             , arg1
             , arg2
             , arg3
             , arg4
             , arg5
             , arg6
             , arg7
             , arg8
             , arg9
             , arg10
             , arg11
             , arg12
             , arg13
             , arg14
             , arg15
             , arg16
             , arg17
             , arg18
             , arg19
             , arg20
             , arg21
             , arg22
             , arg23
             , arg24
             , arg25
             , arg26
             , arg27);
        }
        
        /// <summary>
        /// Convenience overload that lets callers pass key parts as separate arguments; the work is
        /// done by _BuildKey.
        /// </summary>
        internal static string BuildFunctionKey(params object[] args)
        {
            return _BuildKey(args);
        }

        /// <summary>
        /// Drops ExcelMissing and ExcelEmpty values, joins the rest by their ToString text with
        /// ":", and appends a trailing ":". For ("Q", 5, missing, "x") it returns "Q:5:x:". A null
        /// element throws at ToString.
        /// </summary>
        internal static string _BuildKey(object[] args)
        {

            string[] argsstring = args.Where(o => !(o is ExcelMissing))
                                        .Where(o => !(o is ExcelEmpty))
                                        .Select(o => o.ToString()).ToArray();
            return string.Join(":", argsstring) + ":";
        }

        

        /// <summary>
        /// Refreshes every cache entry that belongs to the given worksheet's RootGUID with one
        /// batch query. Each result is paired with its entry by position, converted to an Excel
        /// array, and stored with fresh timestamps. After that, entries for worksheets that are no
        /// longer open are pruned. All exceptions are swallowed, so a failure leaves entries as
        /// they were apart from any already updated.
        /// </summary>
        internal static void RecalcCacheUpdate(Worksheet Worksheet)
        {
            try
            {
                object rtn = null;

                Guid wksid = Worksheet.RootGUID;

                // This is a deferred LINQ query. Count, foreach and GetEnumerator below each
                // re-filter the dictionary, and the positional pairing with batch results depends
                // on those passes seeing the entries in the same order. The dictionary must
                // therefore not change during this method.
                var data = _RecalcCache
                    .Where(o => o.Value.Worksheet == wksid);

                // When the worksheet has no cached entries, no server call is made and no cleanup
                // runs.
                if (data.Count() == 0) return;

                galrarix.Query.Command.List lst = new galrarix.Query.Command.List();

                foreach (KeyValuePair<string, RecalcCacheItem> rci in data)
                {
                    galrarix.Query.Command.Item oCmd = rci.Value.Command;
                    lst.Add(oCmd);


                    // Usage counts are reset while the command list is built, so they are zeroed
                    // even if the batch call below fails.
                    rci.Value.usagecount = 0;
                }

                galrarix.Query.Data.BatchList dl = new galrarix.Query.Data.BatchList();
                // A false result from ExecuteBatch skips the whole update, and every entry keeps
                // its previous Result and timestamps.
                if (StaticCore.Gateway(true).query.ExecuteBatch(StaticCore.UserSessionID, lst, out dl))
                {
                    var rci = data.GetEnumerator();
                    var batch = dl.items.GetEnumerator();
                    bool AlwaysCalc = false;
                    // Entries and batch items advance together, and the loop stops at the shorter
                    // sequence. The nth command gets the nth batch item, and if fewer items come
                    // back, the trailing entries keep their old results.
                    while (rci.MoveNext() && batch.MoveNext())
                    {
                        rtn = PrepareData.ConvertDataResultsToExcelArray(rci.Current.Value.Command, AlwaysCalc, batch.Current.results);

                        // A result with zero rows is stored as "" so the cell shows blank instead
                        // of an empty array.
                        if (rtn is object[,] && ((object[,])rtn).GetLength(0) == 0)
                        {
                            rtn = "";
                        }

                        rci.Current.Value.Result = rtn;
                        rci.Current.Value.LastUsed = DateTime.Now;
                        rci.Current.Value.Calculated = true;
                        rci.Current.Value.LastCalculated = DateTime.Now;
                        rci.Current.Value.usagecount = 0;
                    }
                }

                // Guid.Empty forces no workbook out, so only entries whose worksheet is no longer
                // open anywhere are removed.
                RecalcCacheCleanupWorkbook(Guid.Empty);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Collects the RootGUID of every worksheet in every open workbook, skipping the workbook
        /// whose GUID equals the argument, and keeps only cache entries whose Worksheet is in that
        /// list. With Guid.Empty nothing is skipped, so only entries for closed sheets are dropped.
        /// With a workbook GUID, that workbook's entries go as well.
        /// </summary>
        internal static void RecalcCacheCleanupWorkbook(Guid forceCleanupWbkGUID)
        {
            try
            {

                Dictionary<string, RecalcCacheItem> updatenew = new Dictionary<string, RecalcCacheItem>();
                var items = _RecalcCache.GetEnumerator();
                // A plain List is used for membership, so each Contains check is a linear scan
                // over all open worksheets.
                List<Guid> liveworksheets = new List<Guid>();
                var wbkEnum = StaticCore.Excel.Workbooks();
                while (wbkEnum.MoveNext())
                {
                    Workbook w = new Workbook(wbkEnum.Current);
                    if (forceCleanupWbkGUID.Equals(Guid.Empty) || (!w.GUID.Equals(forceCleanupWbkGUID)))
                    {
                        foreach (Worksheet s in w.Worksheets)
                        {
                            liveworksheets.Add(s.RootGUID);

                        }
                    }
                }

                while (items.MoveNext())
                {
                    if (liveworksheets.Contains(items.Current.Value.Worksheet))
                    {
                        updatenew.Add(items.Current.Key, items.Current.Value);

                    }

                }
                // The filtered copy replaces the shared dictionary in one assignment. An exception
                // before this line leaves the cache untouched.
                _RecalcCache = updatenew;
            }
            catch { }
        }

        /// <summary>
        /// Keeps every cache entry whose Worksheet differs from the given GUID and swaps the result
        /// in, so only that one sheet's entries are dropped.
        /// </summary>
        internal static void RecalcCacheCleanupWorksheet(Guid forceCleanupWksGUID)
        {

            try
            {
                Dictionary<string, RecalcCacheItem> updatenew = new Dictionary<string, RecalcCacheItem>();
                var items = _RecalcCache.GetEnumerator();
                
                while (items.MoveNext())
                {
                    if (forceCleanupWksGUID != items.Current.Value.Worksheet)
                    {
                        updatenew.Add(items.Current.Key, items.Current.Value);

                    }

                }
                _RecalcCache = updatenew;
            }
            catch { }
        }

        /// <summary>
        /// Removes every entry whose key starts with the given text. With keys shaped like
        /// _BuildKey output, a prefix ending in ":" matches only keys with equal leading segments:
        /// "Q:" matches "Q:5:" but not "Q1:5:".
        /// </summary>
        internal static void RecalcCacheCleanupKey(string key)
        {
            try
            {
                Dictionary<string, RecalcCacheItem> updatenew = new Dictionary<string, RecalcCacheItem>();
                var items = _RecalcCache.GetEnumerator();

                while (items.MoveNext())
                {
                    if (!items.Current.Key.StartsWith(key))
                    {
                        updatenew.Add(items.Current.Key, items.Current.Value);

                    }

                }
                _RecalcCache = updatenew;
            }
            catch { }
        }
        

        /// <summary>
        /// Ribbon button. For each worksheet of the active cell's workbook it deletes the custom
        /// properties whose names start with "mdRecalcCache", plus "mdRecalcCacheOldestCalcDT". It
        /// then drops the in-memory entries for that workbook. Errors are swallowed, so a failure
        /// partway leaves earlier sheets already cleared.
        /// </summary>
        [Button(Description= "Clear Workbook Cache", ButtonType = ButtonType.Cache)]
        public static object mdCacheClearWorkbook()
        {
            try
            {
                Range ActiveCell = StaticCore.Excel.ActiveCell;

                foreach (Worksheet w in ActiveCell.Parent.Parent.Worksheets)
                {
                    foreach (KeyValuePair<string, string> kvp in w.GetCustomProperties())
                    {
                        if (kvp.Key.StartsWith("mdRecalcCache"))
                        {
                            w.DeleteCustomProperty(kvp.Key);
                        }
                    }
                    w.DeleteCustomProperty("mdRecalcCacheOldestCalcDT");
                }

                // Passing this workbook's GUID excludes its sheets from the live list. That
                // removes all of their in-memory entries along with those of closed sheets.
                RecalcCacheCleanupWorkbook(ActiveCell.Parent.Parent.GUID);

            }
            catch { }

            return null;
        }
        
        /// <summary>
        /// Worksheet form of the cache clear: it deletes the active sheet's "mdRecalcCache" custom
        /// properties, then removes the in-memory entries keyed to that sheet's GUID.
        /// </summary>
        [Button(Description = "Clear Worksheet Cache", ButtonType = ButtonType.Cache)]
        public static object mdCacheClearWorksheet()
        {
            try
            {
                Range ActiveCell = StaticCore.Excel.ActiveCell;

                foreach (KeyValuePair<string, string> kvp in ActiveCell.Parent.GetCustomProperties())
                {
                    if (kvp.Key.StartsWith("mdRecalcCache"))
                    {
                        ActiveCell.Parent.DeleteCustomProperty(kvp.Key);
                    }
                }
                ActiveCell.Parent.DeleteCustomProperty("mdRecalcCacheOldestCalcDT");

                RecalcCacheCleanupWorksheet(ActiveCell.Parent.GUID);

            }
            catch { }

            return null;
        }

        /// <summary>
        /// Clears only the in-memory entries for the active sheet; the custom properties stored on
        /// the sheet are left as they are.
        /// </summary>
        [Button(Description = "Clear In-memory Cache - Worksheet", ButtonType = ButtonType.Cache)]
        public static object mdCacheClearMemoryWKS()
        {
            try
            {
                RecalcCacheCleanupWorksheet(StaticCore.Excel.ActiveCell.Parent.GUID);

            }
            catch { }

            return null;
        }
        /// <summary>
        /// Clears only the in-memory entries for the active workbook, and also prunes those of
        /// closed sheets; the custom properties are not touched.
        /// </summary>
        [Button(Description = "Clear In-memory Cache - Workbook", ButtonType = ButtonType.Cache)]
        public static object mdCacheClearMemoryWBK()
        {
            try
            {
                RecalcCacheCleanupWorkbook(StaticCore.Excel.ActiveCell.Parent.Parent.GUID);

            }
            catch { }

            return null;
        }
        /// <summary>
        /// Empties the whole shared dictionary in place, for every workbook.
        /// </summary>
        [Button(Description = "Clear In-memory Cache", ButtonType = ButtonType.Cache)]
        public static object mdCacheClearMemory()
        {
            try
            {
                _RecalcCache.Clear();
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Returns true for any workbook passed in.
        /// </summary>
        internal static bool RecalcCacheUI(Workbook wbk)
        {
            var ws = wbk.Worksheets.Where(o => o.Visible > 0).ToList();
            return true;
        }

        #region conditional aggregation
        /// <summary>
        /// Conditional sum in the manner of SUMIFS over up to 13 range/criterion pairs. Pairs are
        /// taken in order until the first range that is missing or an error. A criterion of
        /// "&lt;all&gt;", in any letter case, skips its pair. Each remaining pair yields matching
        /// row indexes from getIndexFromCriteria, and the sum adds column 0 of the cached data at
        /// the rows common to all pairs. If no pair is active, or any pair matches nothing, the
        /// result is 0. An array criterion or any exception, including a non-double value at a
        /// matched row, gives #VALUE!.
        /// </summary>
        [ExtendedExcelCommandControlAttributes(FormulaType = FormulaBuilder.FormulaType.mdSum, UseQueryBuilder = false)]
        [ExcelFunction(Name = "mdSum", IsExceptionSafe = false, Description="", IsMacroType =false, IsThreadSafe=true)]
        public static object mdSum([ExcelArgument(AllowReference =true)] object data, [ExcelArgument(AllowReference = true)] object criteria_range1, object criteria1, [ExcelArgument(AllowReference = true)] object criteria_range2, object criteria2, [ExcelArgument(AllowReference = true)] object criteria_range3, object criteria3,
            [ExcelArgument(AllowReference = true)] object criteria_range4, object criteria4, [ExcelArgument(AllowReference = true)] object criteria_range5, object criteria5, [ExcelArgument(AllowReference = true)] object criteria_range6, object criteria6, [ExcelArgument(AllowReference = true)] object criteria_range7, 
                object criteria7, [ExcelArgument(AllowReference = true)] object criteria_range8, object criteria8, [ExcelArgument(AllowReference = true)] object criteria_range9, object criteria9, [ExcelArgument(AllowReference = true)] object criteria_range10, object criteria10, [ExcelArgument(AllowReference = true)] object criteria_range11,
                    object criteria11, [ExcelArgument(AllowReference = true)] object criteria_range12, object criteria12, [ExcelArgument(AllowReference = true)] object criteria_range13, object criteria13
            )
        {
            double rtn = 0.0;
            try
            {
                // Ranges and criteria sit in two parallel 13-item lists, so position n of each
                // list forms pair n.
                List<object> criteria_ranges = new List<object>() {criteria_range1, criteria_range2,criteria_range3,criteria_range4,criteria_range5,criteria_range6,criteria_range7,criteria_range8,criteria_range9,criteria_range10,criteria_range11,criteria_range12,criteria_range13 };
                List<object> criterias = new List<object>();
                criterias.Add(criteria1);
                criterias.Add(criteria2);
                criterias.Add(criteria3);
                criterias.Add(criteria4);
                criterias.Add(criteria5);
                criterias.Add(criteria6);
                criterias.Add(criteria7);
                criterias.Add(criteria8);
                criterias.Add(criteria9);
                criterias.Add(criteria10);
                criterias.Add(criteria11);
                criterias.Add(criteria12);
                criterias.Add(criteria13);

                List<List<int>> commonIndexes = new List<List<int>>();


                var crit = criteria_ranges.GetEnumerator();
                var critval = criterias.GetEnumerator();
                while (crit.MoveNext() && critval.MoveNext())
                {
                    // The first missing range ends the scan, so any pairs given after it are
                    // ignored.
                    if (crit.Current is ExcelMissing || crit.Current is ExcelError)
                    {
                        break;
                    }
                    // A criterion that arrives as an array is rejected, because each pair is
                    // matched against one scalar value.
                    if (critval.Current is object[,])
                    {
                        return ExcelError.ExcelErrorValue;
                    }

                    if (critval.Current.ToString().ToLower() != "<all>")
                    {
                        List<int> indexes = getIndexFromCriteria(crit.Current, critval.Current);

                        // A pair with no matches makes the intersection empty. The collected lists
                        // are discarded so that the sum stays 0.
                        if (indexes.Count == 0)
                        {
                            commonIndexes = new List<List<int>>();
                            break;
                        }

                        commonIndexes.Add(indexes);
                    }
                }

                if (commonIndexes.Count > 0)
                {
                    // Keeps each index of the first list that appears in every other list, in the
                    // first list's order. For {0,2,5} and {2,5,7} the result is {2,5}, and the sum
                    // is data[2,0] + data[5,0].
                    List<int> relevantIndexes = commonIndexes[0].Where(i => commonIndexes.Skip(1).All(x => x.Contains(i))).ToList();
                    if (relevantIndexes.Count() > 0)
                    {
                        // The data range is read only when at least one row survives the
                        // intersection.
                        object[,] _data = getCachedExcelReferenceData(data);

                        // Each surviving index is used as a row in column 0 and unboxed as double,
                        // so text or integer values at those rows throw and produce #VALUE!.
                        relevantIndexes.ForEach(o => rtn += (double)_data[o,0]);
                    }

                }
                return rtn;

            }
            catch (Exception) { return ExcelError.ExcelErrorValue; }
        }
        #endregion

    }
}
