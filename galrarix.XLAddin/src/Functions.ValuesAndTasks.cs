/*
 * Excel worksheet functions and buttons for the add-in. mdValue and mdLocalDataset turn a query
 * name plus up to 28 arguments into a command through PrepareCommand and log any failure against
 * the calling cell. mdValue gets its data from PrepareData and reuses results from a recalculation
 * cache keyed by workbook, query and arguments; mdLocalDataset runs the command through the
 * gateway. mdSetShapePicture loads returned image bytes into a named shape's fill, and the small
 * environment and sheet-level functions read process or hierarchy state. mdRunTasks walks a task
 * table named after the clicked button, opening workbooks, recalculating, running writebacks and
 * saving for each row, and writes the results back into the table. recalculationCount, the license
 * cache and the recalc cache are static state shared by these calls.
 */
namespace galrarix.XLAddin
{
    using ExcelDna.Integration;
    using galrarix.Engine;
    using galrarix.Gateway;
    using galrarix.Library;
    using galrarix.Query.Command;
    using galrarix.Query.Data;
    using galrarix.Query.Status;
    using galrarix.Types.Writeback;
    using galrarix.Windows;
    using galrarix.XLAddin.Addin;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;

    public partial class Functions
    {
        /// <summary>
        /// Returns query data for the calling cell in this order: cache lookup, command
        /// preparation, license check, data fetch, cache store. A preparation failure yields
        /// #VALUE! with the status logged against the caller, while a fetch exception yields an
        /// empty string, so the two failures look different in the sheet.
        /// </summary>
        [ExtendedExcelCommandControlAttributes(FormulaType = FormulaBuilder.FormulaType.mdValue, UseQueryBuilder = true), ExcelFunction(Name = "mdValue", IsExceptionSafe = false, Description = "Get a value(s) from jalranex metadata engine.", IsMacroType = false)]
        public static object mdValue(
            string QueryName,
            object arg0,
            object arg1,
            object arg2,
            object arg3,
            object arg4,
            object arg5,
            object arg6,
            object arg7,
            object arg8,
            object arg9,
            object arg10,
            object arg11,
            object arg12,
            object arg13,
            object arg14,
            object arg15,
            object arg16,
            object arg17,
            object arg18,
            object arg19,
            object arg20,
            object arg21,
            object arg22,
            object arg23,
            object arg24,
            object arg25,
            object arg26,
            object arg27
        )
        {
            // Shared counter that CheckLicense also reads when deciding whether to show the
            // license warning.
            recalculationCount++;
            // key is filled by TryGetCacheValue and reused below as the key for storing the
            // result, so the lookup has to run before the store.
            string key = "";
            object result = null;
            Guid worksheetrootGuid = Guid.Empty;
            // RefreshingSplit turns the cache on for this call even when _RecalcCacheEnabled is
            // off.
            if (_RecalcCacheEnabled || StaticCore.RefreshingSplit)
            {
                if (TryGetCacheValue(QueryName, arg0, arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12, arg13, arg14, arg15, arg16, arg17, arg18, arg19, arg20, arg21, arg22, arg23, arg24, arg25, arg26, arg27, ref key, out worksheetrootGuid, out result))
                {
                    // A hit returns the stored result without building a command or checking the
                    // license.
                    return result;
                }
            }


            object Formula = "";
            galrarix.Query.Command.Item command = null;
            // PrepareCommand builds the command from the query name and arguments; on failure
            // command may still be null, and then only the Formula text is available for the log
            // message.
            if (!PrepareCommand(FormulaBuilder.FormulaType.mdValue, ref Formula, ref command, false, QueryName, arg0, arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12, arg13, arg14, arg15, arg16, arg17, arg18, arg19, arg20, arg21, arg22, arg23, arg24, arg25, arg26, arg27))
            {
                Range caller = null;
                // Caller can throw when the function is not invoked from a cell; caller then stays
                // null and the message is logged with a null range.
                try
                {
                    caller = new Range(StaticCore.Excel.Caller());
                }
                catch
                {
                }
                if (command != null)
                {
                    Logging.AddLogMessage(command.status, new RangeRefObject(caller));
                }
                else
                {
                    Logging.AddLogMessage(new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", Formula.ToString(), ""), new RangeRefObject(caller));
                }
                return ExcelError.ExcelErrorValue;
            }

            // Runs before the data fetch and swallows its own errors, so licensing never prevents
            // a result from being returned.
            CheckLicense(command);
            try
            {
                // command is passed by ref, so its status after this call is what the catch block
                // logs.
                result = PrepareData.prepareDataForExcel(ref command);

            }
            catch (Exception)
            {
                Range caller = null;
                try
                {
                    caller = new Range(StaticCore.Excel.Caller());
                }
                catch
                {
                }
                Logging.AddLogMessage(command.status, new RangeRefObject(caller));

                // An exception becomes an empty-string cell value rather than an Excel error.
                result = "";
            }

            // A two-dimensional array with zero rows is replaced by an empty string, so an empty
            // query result shows as blank text instead of an array with no rows.
            if (result is object[,])
            {
                if ((result as object[,]).GetLength(0) == 0)
                {
                    result = "";
                }
            }
            if (_RecalcCacheEnabled || StaticCore.RefreshingSplit)
            {

                // Only the first result for a key is stored, and a later calculation with the same
                // key returns from the lookup above before reaching this point. The item also
                // records the worksheet root GUID and the command alongside the value.
                if (!_RecalcCache.ContainsKey(key))
                {
                    _RecalcCache.Add(key, new RecalcCacheItem { LastUsed = DateTime.Now, Result = result, LastCalculated = DateTime.Now, Calculated = true, usagecount = 1, Command = command, Worksheet = worksheetrootGuid });
                }

            }
            return result;
        }
        /// <summary>
        /// Delayed-load variant of mdLocalDataset, registered as macro-type so that it can read the
        /// calling cell. Until ProcessedDelayedLoadCells is set, it returns the cell's current
        /// value unchanged instead of running the query; after that it forwards every argument to
        /// mdLocalDataset.
        /// </summary>
        [ExtendedExcelCommandControlAttributes(FormulaType = FormulaBuilder.FormulaType.mdLocalDatasetDL, UseQueryBuilder = true), ExcelFunction(Name = "mdLocalDatasetDL", IsExceptionSafe = false, Description = "Prepare a Local Dataset.", IsMacroType = true)]
        public static object mdLocalDatasetDL(
            string QueryName,
            object arg0,
            object arg1,
            object arg2,
            object arg3,
            object arg4,
            object arg5,
            object arg6,
            object arg7,
            object arg8,
            object arg9,
            object arg10,
            object arg11,
            object arg12,
            object arg13,
            object arg14,
            object arg15,
            object arg16,
            object arg17,
            object arg18,
            object arg19,
            object arg20,
            object arg21,
            object arg22,
            object arg23,
            object arg24,
            object arg25,
            object arg26,
            object arg27
        )
        {
            if (!ProcessedDelayedLoadCells)
            {
                // xlfCaller gives an ExcelReference only when the function is called from a cell;
                // any other caller gets #VALUE!.
                var c = XlCall.Excel(XlCall.xlfCaller);
                if (!(c is ExcelReference))
                {
                    return ExcelError.ExcelErrorValue;
                }
                object cell;
                // xlCoerce turns the reference into the cell's stored value, so the cell keeps
                // showing what it already held.
                XlCall.TryExcel(XlCall.xlCoerce, out cell, c);
                return cell;
            }
         
            return mdLocalDataset(QueryName, arg0, arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12, arg13, arg14, arg15, arg16, arg17, arg18, arg19, arg20, arg21, arg22, arg23, arg24, arg25, arg26, arg27);
        }
        /// <summary>
        /// Runs the prepared command directly through the gateway query service, tagged with an
        /// LqDsName hint that carries the query name. It returns a two-element row made of the
        /// current time as an OLE Automation date and the first cell of the first result row. It
        /// returns 0 when local datasets are disabled and #VALUE! when the command cannot be
        /// prepared.
        /// </summary>
        [ExtendedExcelCommandControlAttributes(FormulaType = FormulaBuilder.FormulaType.mdLocalDataset, UseQueryBuilder = true), ExcelFunction(Name = "mdLocalDataset", IsExceptionSafe = false, Description = "Prepare a Local Dataset.", IsMacroType = false)]
        public static object mdLocalDataset(
            string QueryName,
            object arg0,
            object arg1,
            object arg2,
            object arg3,
            object arg4,
            object arg5,
            object arg6,
            object arg7,
            object arg8,
            object arg9,
            object arg10,
            object arg11,
            object arg12,
            object arg13,
            object arg14,
            object arg15,
            object arg16,
            object arg17,
            object arg18,
            object arg19,
            object arg20,
            object arg21,
            object arg22,
            object arg23,
            object arg24,
            object arg25,
            object arg26,
            object arg27
        )
        {
            recalculationCount++;
            object result = null;

            object Formula = "";
            galrarix.Query.Command.Item command = null;
            // Checked before any command work, so a call with local datasets disabled prepares and
            // runs no query.
            if (!_UseLocalDataset)
            {
                return 0;
            }
            if (!PrepareCommand(FormulaBuilder.FormulaType.mdLocalDataset, ref Formula, ref command, false, QueryName, arg0, arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12, arg13, arg14, arg15, arg16, arg17, arg18, arg19, arg20, arg21, arg22, arg23, arg24, arg25, arg26, arg27))
            {
                Range caller = null;
                try
                {
                    caller = new Range(StaticCore.Excel.Caller());
                }
                catch
                {
                }
                if (command != null)
                {
                    Logging.AddLogMessage(command.status, new RangeRefObject(caller));
                }
                else
                {
                    Logging.AddLogMessage(new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", Formula.ToString(), ""), new RangeRefObject(caller));
                }
                return ExcelError.ExcelErrorValue;
            }
            try
            {
                // Existing hints are kept, and the tag is appended only if no LqDsName tag is
                // already present, so a command that already carries one keeps its own name.
                // Example: hints "X" with QueryName Sales become "X<LqDsName:Sales />".
                if (command.options == null)
                {
                    // A freshly created options object starts with the LqDsName hint alone.
                    command.options = new galrarix.Query.Command.Options();
                    command.options.hints = "<LqDsName:" + QueryName + " />";
                }
                else
                {
                    if (!command.options.hints.Contains("<LqDsName"))
                    {
                        command.options.hints = command.options.hints + "<LqDsName:" + QueryName + " />";
                    }
                }

                Results dataresult = null;
                // A false return from Execute is turned into an exception carrying the status
                // message, so the shared catch block logs it against the caller.
                if (!StaticCore.Gateway(true).query.Execute(StaticCore.UserSessionID, command, out dataresult))
                {
                    throw new InvalidOperationException(command.status.message);
                }

                // The timestamp differs on every successful execution, so the returned value
                // changes even when the dataset value is the same. Only row 0, cell 0 of the
                // results is read.
                result = new object[] { DateTime.Now.ToOADate(), dataresult.row.items[0].cell[0].value };
            }
            catch (Exception)
            {
                Range caller = null;
                try
                {
                    caller = new Range(StaticCore.Excel.Caller());
                }
                catch
                {
                }
                Logging.AddLogMessage(command.status, new RangeRefObject(caller));

                // Any failure in the block above ends as an empty-string result after the command
                // status is logged.
                result = "";
            }

            if (result is object[,])
            {
                if ((result as object[,]).GetLength(0) == 0)
                {
                    result = "";
                }
            }
            return result;
        }
        /// <summary>
        /// Works out, once per product and service pair, whether the command's product is licensed,
        /// and shows a warning box now and then for unlicensed products. The pair is cached under
        /// "productCode:serviceCode" only when the product lookup succeeds, so a failed lookup is
        /// retried on the next call.
        /// </summary>
        private static void CheckLicense(galrarix.Query.Command.Item command)
        {
            // All errors are swallowed, including errors from the gateway, the product data or the
            // localisation text, so the calling function carries on.
            try
            {
                ProductLicensed info = null;
                if (!_LicensedProduct.TryGetValue(command.productCode + ":" + command.serviceCode, out info))
                {
                    galrarix.Types.Product.Item product = null;
                    var licensed = false;

                    if (StaticCore.Gateway(true).schema.product.GetItem(StaticCore.UserSessionID, command.serviceCode, command.productCode, out product))
                    {
                        // A product counts as licensed only if every flag agrees: not expired,
                        // more than zero days left, valid and licensed. Example: a valid,
                        // licensed, unexpired product with isDaysLeft 0 is treated as unlicensed.
                        licensed = !(product.licence.isExpired || product.licence.isDaysLeft <= 0 || !product.licence.isValid || !product.licence.isLicenced);

                        info = new ProductLicensed { Message = product.licence.message, Licensed = licensed, product = product };
                        _LicensedProduct.Add(command.productCode + ":" + command.serviceCode, info);
                    }
                }
                if (info != null)
                {
                    if (!info.Licensed)
                    {
                        // The warning appears only when rnd.Next(0, 100) equals recalculationCount
                        // modulo 100, so an unlicensed product triggers it on some calls rather
                        // than on each one.
                        if (rnd.Next(0, 100) == recalculationCount % 100)
                        {

                            var message = info.Message + "\r\n";
                            message += StaticCore._localization.GetText("DataModelProduct") + " : " + info.product.description + "\r\n";
                            message += StaticCore._localization.GetText("ServiceCode") + " : " + command.serviceCode + "\r\n";
                            message += "\r\n";
                            message += StaticCore._localization.GetText("LicenseReminderNag");

                            // The modal box is parented to the Excel window through
                            // ExcelIWin32Window and holds up the calling function until it is
                            // dismissed.
                            MessageBox.Show(StaticCore.ExcelIWin32Window, message, StaticCore._localization.GetText("LicenseUnlicensed"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }

                    }
                }
            }
            catch
            {

            }
        }


        /// <summary>
        /// Looks up a cached result for the query name and arguments in the active workbook. It
        /// returns false with a null result when the writeback pane is visible, when the active
        /// sheet's GUIDs cannot be read or when no entry exists. A hit increments usagecount and
        /// refreshes LastUsed.
        /// </summary>
        private static bool TryGetCacheValue(string QueryName, object arg0, object arg1, object arg2, object arg3, object arg4, object arg5, object arg6, object arg7, object arg8, object arg9, object arg10, object arg11, object arg12, object arg13, object arg14, object arg15, object arg16, object arg17, object arg18, object arg19, object arg20, object arg21, object arg22, object arg23, object arg24, object arg25, object arg26, object arg27, ref string key, out Guid wksid, out object result)
        {
            wksid = Guid.Empty;
            // While CellWritebackVisible holds, every mdValue call skips the cache and goes
            // through the full command and fetch path.
            if (WritebackHelper.CellWritebackVisible)
            {
                result = null;
                return false;
            }
            Guid grootid = Guid.Empty;
            try
            {
                // The GUIDs come from the active sheet, not from the calling cell's sheet. Any
                // failure leaves both GUIDs empty.
                galrarix.XLAddin.Worksheet worksheet = new galrarix.XLAddin.Worksheet(StaticCore.Excel.ActiveSheet);
                wksid = worksheet.RootGUID;
                grootid = worksheet.Parent.GUID;
            }
            catch
            {
            }

            // An empty root GUID skips the lookup and leaves key as the caller passed it in.
            if (wksid != Guid.Empty)
            {
                // The workbook GUID is part of the key, so identical formulas in different
                // workbooks do not share entries; the worksheet root GUID is not in the key and is
                // only stored on the cache item.
                key = BuildFunctionKey(grootid, QueryName, arg0, arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12, arg13, arg14, arg15, arg16, arg17, arg18, arg19, arg20, arg21, arg22, arg23, arg24, arg25, arg26, arg27);

                RecalcCacheItem cacheItem = null;
                if (_RecalcCache.TryGetValue(key, out cacheItem))
                {

                    cacheItem.usagecount += 1;
                    cacheItem.LastUsed = DateTime.Now;
                    result = cacheItem.Result;
                    return true;

                }
            }
            result = null;
            return false;
        }
        /// <summary>
        /// Fetches image bytes for a query and places them in the fill of the shape named ShapeName
        /// on the active sheet. ShapeName is passed to PrepareCommand right after QueryName, so it
        /// also counts among the command arguments. Returns #VALUE! if the command cannot be
        /// prepared and an empty string otherwise, including when the fetch fails.
        /// </summary>
        [ExtendedExcelCommandControlAttributes(FormulaType = FormulaBuilder.FormulaType.mdSetShapePicture), ExcelFunction(Name = "mdSetShapePicture", Description = "Get a value(s) from jalranex metadata engine.")]
        public static object mdSetShapePicture(
    string QueryName,
    string ShapeName,
    object arg0,
    object arg1,
    object arg2,
    object arg3,
    object arg4,
    object arg5,
    object arg6,
    object arg7,
    object arg8,
    object arg9,
    object arg10,
    object arg11,
    object arg12,
    object arg13,
    object arg14,
    object arg15,
    object arg16,
    object arg17,
    object arg18,
    object arg19,
    object arg20,
    object arg21,
    object arg22,
    object arg23,
    object arg24,
    object arg25,
    object arg26,
    object arg27
)
        {
            object Formula = "";
            galrarix.Query.Command.Item command = null;
            if (!PrepareCommand(FormulaBuilder.FormulaType.mdSetShapePicture, ref Formula, ref command, false, QueryName, ShapeName, arg0, arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12, arg13, arg14, arg15, arg16, arg17, arg18, arg19, arg20, arg21, arg22, arg23, arg24, arg25, arg26, arg27))
            {
                // The caller range is disposed once the status has been logged against it.
                using (var caller = new Range(StaticCore.Excel.Caller()))
                {
                    if (command == null)
                    {
                        Logging.AddLogMessage(new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "Invalid Query", ""), new RangeRefObject(caller));
                    }
                    else
                    {
                        Logging.AddLogMessage(command.status, new RangeRefObject(caller));
                    }
                }
                return ExcelError.ExcelErrorValue;
            }

            byte[] image = null;
            try
            {
                // The result is cast to byte[]; any other result type throws and takes the catch
                // path, which logs the command status.
                image = (byte[])PrepareData.prepareDataForExcel(ref command);

            }
            catch (Exception)
            {
                using (var caller = new RangeRefObject(new Range(StaticCore.Excel.Caller())))
                {
                    if (command == null)
                    {
                        Logging.AddLogMessage(new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "Invalid Query", ""), caller);
                    }
                    else
                    {
                        Logging.AddLogMessage(command.status, caller);
                    }
                }
                image = null;
                return "";
            }

            // GetTempFileName creates an empty file, so appending writes the image as its whole
            // content. A file is needed because UserPicture takes a path.
            var filename = Path.GetTempFileName();
            var fs = new FileStream(filename, FileMode.Append, FileAccess.Write);
            fs.Write(image, 0, image.Length);
            fs.Close();
            // Shapes, Item and Fill are reached through late-bound COM calls on the active sheet
            // using Excel's culture, and Item looks the shape up by its name.
            var shapes = StaticCore.Excel.ActiveSheet.GetType().InvokeMember("Shapes", BindingFlags.GetProperty, null, StaticCore.Excel.ActiveSheet, null, StaticCore.Excel.CultureInfo);

            var shape = shapes.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, shapes, new object[] { ShapeName }, StaticCore.Excel.CultureInfo);
            var fill = shapes.GetType().InvokeMember("Fill", BindingFlags.GetProperty, null, shape, null, StaticCore.Excel.CultureInfo);

            fill.GetType().InvokeMember("UserPicture", BindingFlags.InvokeMethod, null, fill, new object[] { filename }, StaticCore.Excel.CultureInfo);

            // The temporary file is deleted once UserPicture has loaded it.
            File.Delete(filename);
            return "";
        }

        /// <summary>
        /// Volatile, so it is recalculated on every calculation and reflects changes in the sheet
        /// hierarchy. Returns the calling worksheet's HierarchyTreeLevel, or -1 when the caller or
        /// its parent cannot be resolved.
        /// </summary>
        [Addin.MenuFunction(Category = Addin.MenuFunctionAttribute.FunctionCategory.Other), ExcelFunction(Name = "mdSheetLevel", IsVolatile = true, IsMacroType = false, Description = "This function returns the numeric level of a worksheet and indicates if the sheet is a root parent, child or grandchild.")]
        public static object mdSheetLevel()
        {
            try
            {
                Range caller = new Range(StaticCore.Excel.Caller());
                return caller.Parent.HierarchyTreeLevel;
            }
            catch
            {
                return -1;
            }
        }


        /// <summary>
        /// Records which cells feed a named writeback. Each argument that converts to a range
        /// relative to the calling cell adds its address, and the comma-joined list is stored on
        /// the caller's parent as custom property "WBREF:" plus the name and also returned.
        /// Example: writeback Orders with two resolvable arguments returns "Orders:" followed by
        /// the two addresses separated by a comma.
        /// </summary>
        private static object mdWriteBackFieldRef(
            string writebackName,
            [ExcelArgument(AllowReference = true)] object arg0,
            [ExcelArgument(AllowReference = true)] object arg1,
            [ExcelArgument(AllowReference = true)] object arg2,
            [ExcelArgument(AllowReference = true)] object arg3,
            [ExcelArgument(AllowReference = true)] object arg4,
            [ExcelArgument(AllowReference = true)] object arg5,
            [ExcelArgument(AllowReference = true)] object arg6,
            [ExcelArgument(AllowReference = true)] object arg7,
            [ExcelArgument(AllowReference = true)] object arg8,
            [ExcelArgument(AllowReference = true)] object arg9,
            [ExcelArgument(AllowReference = true)] object arg10,
            [ExcelArgument(AllowReference = true)] object arg11,
            [ExcelArgument(AllowReference = true)] object arg12,
            [ExcelArgument(AllowReference = true)] object arg13,
            [ExcelArgument(AllowReference = true)] object arg14,
            [ExcelArgument(AllowReference = true)] object arg15,
            [ExcelArgument(AllowReference = true)] object arg16,
            [ExcelArgument(AllowReference = true)] object arg17,
            [ExcelArgument(AllowReference = true)] object arg18,
            [ExcelArgument(AllowReference = true)] object arg19,
            [ExcelArgument(AllowReference = true)] object arg20,
            [ExcelArgument(AllowReference = true)] object arg21,
            [ExcelArgument(AllowReference = true)] object arg22,
            [ExcelArgument(AllowReference = true)] object arg23,
            [ExcelArgument(AllowReference = true)] object arg24,
            [ExcelArgument(AllowReference = true)] object arg25,
            [ExcelArgument(AllowReference = true)] object arg26,
            [ExcelArgument(AllowReference = true)] object arg27
            )
        {

            Range callerrange = new Range(StaticCore.Excel.Caller());
            // The arguments are gathered in order, so the addresses appear in argument order in
            // the stored list.
            List<object> refs = new List<object>();

            refs.Add(arg0);
            refs.Add(arg1);
            refs.Add(arg2);
            refs.Add(arg3);
            refs.Add(arg4);
            refs.Add(arg5);
            refs.Add(arg6);
            refs.Add(arg7);
            refs.Add(arg8);
            refs.Add(arg9);
            refs.Add(arg10);
            refs.Add(arg11);
            refs.Add(arg12);
            refs.Add(arg13);
            refs.Add(arg14);
            refs.Add(arg15);
            refs.Add(arg16);
            refs.Add(arg17);
            refs.Add(arg18);
            refs.Add(arg19);
            refs.Add(arg20);
            refs.Add(arg21);
            refs.Add(arg22);
            refs.Add(arg23);
            refs.Add(arg24);
            refs.Add(arg25);
            refs.Add(arg26);
            refs.Add(arg27);
            List<String> cellRefs = new List<string>();
            Range rng = null;
            foreach (object arg in refs)
            {

                // A null return adds nothing, so the list can hold fewer than 28 addresses.
                rng = SuppressRowColumns.ConvertExcelReferenceToRange(callerrange, arg);

                if (rng != null)
                {
                    cellRefs.Add(rng._Address);
                }
            }
            String bindrefs = String.Join(",", cellRefs.ToArray());
            callerrange.Parent.SetCustomProperty("WBREF:" + writebackName, bindrefs);
            return writebackName + ":" + bindrefs;

        }


        /// <summary>
        /// Returns the NetBIOS name of this machine as text.
        /// </summary>
        [Addin.MenuFunction(Category = Addin.MenuFunctionAttribute.FunctionCategory.Other), ExcelFunction(Name = "mdEnvMachineName", Description = "Returns the computer name.")]
        public static object mdEnvMachineName()
        {
            return Environment.MachineName;
        }
        /// <summary>
        /// Returns an n-by-2 array of variable names and values; with no variables it is a 0-by-2
        /// array.
        /// </summary>
        [ExcelFunction(Name = "mdEnvironmentVariablesGet", Description = "Return All Environment variables and values in an array")]
        public static object mdEnvironmentVariablesGet()
        {
            IDictionary variablecollection = Environment.GetEnvironmentVariables();
            // The Keys and Values of the returned Hashtable enumerate in matching order, which
            // lets the loop pair them by position.
            var enumkeys = variablecollection.Keys.GetEnumerator();
            var enumvalues = variablecollection.Values.GetEnumerator();
            var variables = new object[variablecollection.Count, 2];
            int i = 0;
            while (enumkeys.MoveNext() && enumvalues.MoveNext())
            {
                variables[i, 0] = enumkeys.Current.ToString();
                variables[i, 1] = enumvalues.Current.ToString();
                i += 1;
            }

            return variables;
        }
        /// <summary>
        /// Returns the variable's value, null when it is not defined, or the exception's message
        /// text when the lookup throws, for example for a null name.
        /// </summary>
        public static object mdEnvironmentVariableGet(string name)
        {
            object result = null;
            try
            {
                result = Environment.GetEnvironmentVariable(name);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return result;
        }
        /// <summary>
        /// Runs a task table whose name equals the clicked button's name. Each data row names a
        /// workbook file, a worksheet, a writeback definition and yes/no flags for recalculation
        /// and saving, and the results go back into the Success, Message and Elapsed Time columns.
        /// Returns true after the rows finish, false when the table or a required column is missing
        /// or an exception stops the run.
        /// </summary>
        [Addin.Button(Description = "Run Tasks Template", ButtonType = ButtonType.Writeback, LookupType = ShapeLookupType.None)]
        public static object mdRunTasks()
        {
            bool success = true;
            Dictionary<string, Workbook> workbookList = new Dictionary<string, Workbook>();
            try
            {

                object Caller = StaticCore.Excel.Caller();
                galrarix.XLAddin.Worksheet InitialWorksheet = new galrarix.XLAddin.Worksheet(StaticCore.Excel.ActiveSheet);
                galrarix.XLAddin.Workbook InitialWorkbook = InitialWorksheet.Parent;
                // For a button, Caller is the button's name; an empty name ends the run.
                var buttonName = Caller.ToString();
                if (buttonName == "")
                {
                    return false;
                }
                // Searches the list objects on every worksheet of the workbook that holds the
                // active sheet; the first table with that exact name wins.
                var tasktable = InitialWorkbook.Worksheets.SelectMany(w => w.ListObjectsCollection).FirstOrDefault(o => o.Name == buttonName);
                if (tasktable == null)
                {
                    Logging.AddLogMessage("Cannot file table " + buttonName, "", new NullQueryRefObject());
                    return false;
                }
                int PathColumnIndex = -1;
                int WorksheetColumnIndex = -1;
                int WritebackColumnIndex = -1;
                int RecalculateColumnIndex = -1;
                int SuccessColumnIndex = -1;
                int MessageColumnIndex = -1;
                int SaveWorkbookIndex = -1;
                int ElapsedTimeIndex = -1;
                // Header matching is case-insensitive, and positions are stored plus one and used
                // minus one. Example: a Message header in the third column gives
                // MessageColumnIndex 3, and cells are then addressed with column 2.
                for (int columnIndex = 0; columnIndex < tasktable.Columns.Count; columnIndex++)
                {
                    switch (tasktable.Columns[columnIndex].ToLower())
                    {
                        case "filename":
                            PathColumnIndex = columnIndex + 1;
                            break;
                        case "worksheet":
                            WorksheetColumnIndex = columnIndex + 1;
                            break;
                        case "writeback":
                            WritebackColumnIndex = columnIndex + 1;
                            break;
                        case "recalculate":
                            RecalculateColumnIndex = columnIndex + 1;
                            break;
                        case "success":
                            SuccessColumnIndex = columnIndex + 1;
                            break;
                        case "message":
                            MessageColumnIndex = columnIndex + 1;
                            break;
                        case "save workbook":
                            SaveWorkbookIndex = columnIndex + 1;
                            break;
                        case "elapsed time":
                            ElapsedTimeIndex = columnIndex + 1;
                            break;
                    }

                }
                // Only five of the eight columns get a log line when missing, but the check below
                // ends the run if any of the eight is absent.
                if (WorksheetColumnIndex == -1)
                {
                    Logging.AddLogMessage("Worksheet column not defined", "", new NullQueryRefObject());
                }
                if (WritebackColumnIndex == -1)
                {
                    Logging.AddLogMessage("Writeback Column not defined", "", new NullQueryRefObject());
                }
                if (SuccessColumnIndex == -1)
                {
                    Logging.AddLogMessage("Success column not defined", "", new NullQueryRefObject());
                }
                if (MessageColumnIndex == -1)
                {
                    Logging.AddLogMessage("Message column not defined", "", new NullQueryRefObject());
                }
                if (ElapsedTimeIndex == -1)
                {
                    Logging.AddLogMessage("Elapsed Time not defined", "", new NullQueryRefObject());
                }
                if (PathColumnIndex == -1 || WorksheetColumnIndex == -1 || WritebackColumnIndex == -1 || RecalculateColumnIndex == -1 || SuccessColumnIndex == -1 || MessageColumnIndex == -1 || SaveWorkbookIndex == -1 || ElapsedTimeIndex == -1)
                {
                    return false;
                }

                // Clears previous results before the run, addressing ListColumns.Item by
                // zero-based position. Elapsed Time is formatted h:mm:ss with a summing total row,
                // so the total shows the time for all rows.
                tasktable.ListColumns.Item(SuccessColumnIndex - 1).DataBodyRange.ClearContents();
                tasktable.ListColumns.Item(MessageColumnIndex - 1).DataBodyRange.ClearContents();
                tasktable.ListColumns.Item(MessageColumnIndex - 1).DataBodyRange.ClearComments();
                tasktable.ListColumns.Item(ElapsedTimeIndex - 1).DataBodyRange.ClearContents();
                tasktable.ListColumns.Item(ElapsedTimeIndex - 1).DataBodyRange.NumberFormat = "h:mm:ss";
                tasktable.ListColumns.Item(ElapsedTimeIndex - 1).Total.NumberFormat = "h:mm:ss";
                tasktable.ListColumns.Item(ElapsedTimeIndex - 1).TotalsCalculation = ListColumn.XlTotalsCalculation.Sum;
                // Rows are counted from one, while Cells takes a zero-based row and column. Only
                // writeback errors are caught per row; any other exception ends the remaining rows
                // through the outer catch.
                for (int rowIndex = 1; rowIndex <= tasktable.DataBodyRange.Rows.Count; rowIndex++)
                {
                    // Each row is timed from here until after the optional save.
                    var stopwatch = new Stopwatch();
                    stopwatch.Start();
                    var Path = "";
                    if(PathColumnIndex != -1)
                    {
                        Path = tasktable.DataBodyRange.Cells(rowIndex - 1, PathColumnIndex - 1).Value.ToString();
                    }
                    var Worksheet = tasktable.DataBodyRange.Cells(rowIndex - 1, WorksheetColumnIndex - 1).Value.ToString();
                    var Writeback = tasktable.DataBodyRange.Cells(rowIndex - 1, WritebackColumnIndex - 1).Value.ToString();
                    var Recalculate = "";
                    if (RecalculateColumnIndex != -1)
                    {
                        Recalculate = tasktable.DataBodyRange.Cells(rowIndex - 1, RecalculateColumnIndex - 1).Value.ToString();
                    }
                    var SaveWorkbook = "";
                    if (SaveWorkbookIndex != -1)
                    {
                        SaveWorkbook = tasktable.DataBodyRange.Cells(rowIndex - 1, SaveWorkbookIndex - 1).Value.ToString();
                    }
                    var tempopen = false;
                    Workbook targetWorkbook = null;
                    // An empty file name means the table's own workbook; tempopen marks a workbook
                    // that must not be tracked for closing.
                    if (string.IsNullOrEmpty(Path))
                    {
                        targetWorkbook = InitialWorkbook;
                        tempopen = true;
                    }
                    else
                    {
                        tempopen = false;
                        var enumworkbooks = StaticCore.Excel.Workbooks();
                        // Matching is on the full path, ignoring case. When the path names the
                        // table's own workbook, tempopen is set so that workbook is never closed.
                        while (enumworkbooks.MoveNext())
                        {
                            Workbook workbook = new Workbook(enumworkbooks.Current);
                            if (workbook.FullName.ToLower() == Convert.ToString(Path).ToLower())
                            {
                                targetWorkbook = workbook;
                                if (InitialWorkbook.FullName != workbook.FullName)
                                {
                                    break;
                                }
                                else
                                {
                                    tempopen = true;
                                    break;
                                }
                            }


                        }
                        // A workbook that is not already open is opened from the path; if that
                        // also yields null, the row gets an error message and is skipped.
                        if (targetWorkbook == null)
                        {
                            targetWorkbook = StaticCore.Excel.OpenWorkbook(Convert.ToString(Path));

                        }

                        if (targetWorkbook == null)
                        {
                            var msg = "Workbook could not be found " + Path;
                            // The message goes both to the cell comment, which keeps line breaks,
                            // and to the cell value, with line breaks replaced by spaces.
                            tasktable.DataBodyRange.Cells(rowIndex - 1, MessageColumnIndex - 1).Comment = msg;
                            msg = msg.Replace(Environment.NewLine, " ");
                            tasktable.DataBodyRange.Cells(rowIndex - 1, MessageColumnIndex - 1).Value = msg;
                            continue;
                        }
                        else
                        {
                            // Tracks up to ten distinct paths for closing at the end. When a new
                            // path arrives while ten are tracked, every tracked workbook is closed
                            // and disposed and the list starts again. Workbooks that were already
                            // open before the run are tracked and closed too, unless they are the
                            // table's own workbook.
                            if (workbookList.Where(o => o.Key == Path.ToString()).Count() == 0)
                            {
                                if(workbookList.Count() >= 10)
                                {
                                    CleanupRunTaskWorkbooks(workbookList);
                                    workbookList.Clear();
                                }
                                if(!tempopen)
                                {
                                    workbookList.Add(Path.ToString(), targetWorkbook);
                                }
                            }

                        }

                    }
                    // The writeback definition is later read from ActiveWorkbook, which is the
                    // target workbook after this activation.
                    targetWorkbook.Activate();
                    galrarix.XLAddin.Worksheet targetWorksheet;
                    // A row with an empty Worksheet cell does nothing further and gets no elapsed
                    // time.
                    if (!string.IsNullOrEmpty(Worksheet))
                    {

                        targetWorksheet = targetWorkbook.Worksheets.Where(o => o.Name == Worksheet.ToString()).FirstOrDefault();
                        if (targetWorksheet == null)
                        {
                            var msg = "Worksheet could not be found " + Worksheet.ToString();
                            tasktable.DataBodyRange.Cells(rowIndex - 1, MessageColumnIndex - 1).Comment = msg;
                            tasktable.DataBodyRange.Cells(rowIndex - 1, MessageColumnIndex - 1).Value = msg;
                            continue;
                        }

                        targetWorksheet.Activate();
                        if (!string.IsNullOrEmpty(Recalculate))
                        {
                            // IsYes reads the flag from the cell text; recalculation runs before
                            // the writeback, so the writeback sees the recalculated values.
                            if (galrarix.Library.Data.IsYes(Recalculate))
                            {
                                Menus.mdRecalcWorksheet(targetWorksheet);
                            }

                        }
                        if (!string.IsNullOrEmpty(Writeback))
                        {
                            try
                            {

                                DataList outlist = new DataList();
                                int skiprows = 0;
                                galrarix.Windows.Localization localization = null;
                                // Gateway(false) can return null, in which case localization stays
                                // null and Process is called without it.
                                var gx = StaticCore.Gateway(false);
                                if (gx != null)
                                {
                                    localization = new galrarix.Windows.Localization(gx.server.languages.LocalizationCreate());
                                }
                                // The Writeback cell text and the active workbook's Storage are
                                // passed to Deserialise to obtain the writeback definition.
                                var wb = galrarix.XLAddin.WritebackHelper.Deserialise(StaticCore.Excel.ActiveWorkbook.Storage, Writeback.ToString());
                                StatusList result = new StatusList();
                                int WBErrorColumnIndex = -1;
                                var processed = galrarix.XLAddin.WritebackHelper.Process(wb, targetWorksheet, false, out skiprows, out outlist, localization, out result,out WBErrorColumnIndex);
                                // Success receives Process's return value directly.
                                tasktable.DataBodyRange.Cells(rowIndex - 1, SuccessColumnIndex - 1).Value = processed;
                                // Message shows the first non-empty of these: the general error,
                                // the status message, per-column item errors, or a summary.
                                // Example: with no errors, 12 records affected and 3 skipped rows,
                                // it reads "Records Affected : 12 Rows skipped  : 3".
                                if (result.errorMessageGeneral != "")
                                {
                                    var msg = result.errorMessageGeneral;

                                    tasktable.DataBodyRange.Cells(rowIndex - 1, MessageColumnIndex - 1).Comment = msg;
                                    msg = msg.Replace(Environment.NewLine, " ");
                                    tasktable.DataBodyRange.Cells(rowIndex - 1, MessageColumnIndex - 1).Value = msg;
                                }
                                else if (result.message != "")
                                {
                                    var msg = result.message;
                                    tasktable.DataBodyRange.Cells(rowIndex - 1, MessageColumnIndex - 1).Comment = msg;
                                    msg = msg.Replace(Environment.NewLine, " ");
                                    tasktable.DataBodyRange.Cells(rowIndex - 1, MessageColumnIndex - 1).Value = msg;
                                }
                                else if (result.items.Count > 0)
                                {
                                    var msg = "";
                                    foreach (StatusItem item in result.items)
                                    {
                                        // Each item names its column through the binding at
                                        // colIndex, giving one line per failing item.
                                        msg += wb.ColumnBindings[item.colIndex].displayItem.description + " : " + item.description + Environment.NewLine;

                                    }
                                    tasktable.DataBodyRange.Cells(rowIndex - 1, MessageColumnIndex - 1).Comment = msg;
                                    msg = msg.Replace(Environment.NewLine, " ");
                                    tasktable.DataBodyRange.Cells(rowIndex - 1, MessageColumnIndex - 1).Value = msg;
                                }
                                else
                                {
                                    var msg = "Records Affected : " + result.recordsAffected.ToString() + Environment.NewLine + "Rows skipped  : " + skiprows.ToString();
                                    tasktable.DataBodyRange.Cells(rowIndex - 1, MessageColumnIndex - 1).Comment = msg;
                                    msg = msg.Replace(Environment.NewLine, " ");
                                    tasktable.DataBodyRange.Cells(rowIndex - 1, MessageColumnIndex - 1).Value = msg;
                                }

                            }
                            catch (Exception ex)
                            {
                                // A writeback exception is only logged; the row still goes on to
                                // the save and the timing.
                                Logging.AddLogMessage("Writeback error", ex.Message, new NullQueryRefObject());
                            }

                        }
                        if (!string.IsNullOrEmpty(SaveWorkbook))
                        {
                            if (galrarix.Library.Data.IsYes(SaveWorkbook))
                            {
                                string Result = "";
                                // The save outcome in Result is not written to the table.
                                targetWorkbook.Save(out Result);

                            }

                        }
                        stopwatch.Stop();
                        // Excel stores times as fractions of a day, so seconds are divided by
                        // 86400. Example: 90 seconds gives 0.00104167, which shows as 0:01:30.
                        tasktable.DataBodyRange.Cells(rowIndex - 1, ElapsedTimeIndex - 1).Value = stopwatch.Elapsed.TotalSeconds / 86400;
                        // The worksheet wrapper is disposed for each row; the workbook is kept for
                        // the tracking list.
                        targetWorksheet.Dispose();
                    }
                }
                tasktable.Dispose();
                // Returns the user to the workbook and sheet that were active when the button was
                // clicked.
                InitialWorkbook.Activate();
                InitialWorksheet.Activate();
                success = true;

            }
            catch (Exception ex)
            {
                Logging.AddLogMessage(ex.Message, ex.ToString(), new NullQueryRefObject());
                success = false;
            }
            try
            {
                // Runs whether or not the loop failed and closes every tracked workbook. DoEvents
                // and the forced collection with pending finalizers let released COM wrappers be
                // cleaned up before the function returns.
                CleanupRunTaskWorkbooks(workbookList);
                System.Windows.Forms.Application.DoEvents();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            catch (Exception ex)
            {
                Logging.AddLogMessage(ex.Message, ex.ToString(), new NullQueryRefObject());
            }
            return success;
        }

        /// <summary>
        /// Closes and disposes each tracked workbook without clearing the dictionary; the caller
        /// clears it when it keeps using the dictionary.
        /// </summary>
        private static void CleanupRunTaskWorkbooks(Dictionary<string, Workbook> CleanupWorkbook)
        {
            foreach (var workbook in CleanupWorkbook.Values)
            {
                workbook.Close();
                workbook.Dispose();
            }
        }
        /// <summary>
        /// Both writeback buttons share _mdWriteBack; this one passes false and mdWriteBackValidate
        /// passes true.
        /// </summary>
        [Addin.Button(Description = "Writeback Execute", ButtonType = ButtonType.Writeback, LookupType = ShapeLookupType.Writeback)]
        public static object mdWriteBack()
        {

            return _mdWriteBack(false);
        }
        [Addin.Button(Description = "Writeback Validate", ButtonType = ButtonType.Writeback, LookupType = ShapeLookupType.Writeback)]
        public static object mdWriteBackValidate()
        {
            return _mdWriteBack(true);
        }
    }
}
