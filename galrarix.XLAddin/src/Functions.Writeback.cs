/*
 * Sends worksheet data back through writeback templates kept in the active workbook's storage, and
 * adds a few helper worksheet functions. Most entry points take a name from the caller or an
 * argument, deserialise the matching template with WritebackHelper.Deserialise and run it on the
 * active sheet through WritebackHelper.Process. Workbook writebacks and writeback groups are set
 * up by worksheet formulas that store semicolon-joined name lists as custom properties under
 * "WBWORKBOOK:" and "WBGROUP:" keys. Button macros read those properties back later, so the setter
 * formula must already have calculated on the right sheet. Button bindings are string lists kept
 * in binary storage, which mdButtonClick evaluates and passes to mdTableNow. Several functions
 * marked "(Web Spreadsheet Only)" just return an empty string here.
 */
using ExcelDna.Integration;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using galrarix.Types;
using Microsoft.VisualBasic;
using xll=ExcelDna.Integration.XlCall;
using System.Reflection;
using System.IO;
using galrarix.XLAddin.Addin;
using galrarix.Types.Writeback;



namespace galrarix.XLAddin
{
    using galrarix.XLAddin.Types;
    using galrarix.Query.Command;
    using System.Runtime.Serialization.Formatters.Binary;

    public partial class Functions
    {
        //--------------------------------------------------------------------------------------
        // Writeback
        // 
        // mdWorkbookWriteback - Writebacks to all worksheets within a workbook
        // mdWriteBack - writeback a named writeback
        //
        //
        //--------------------------------------------------------------------------------------
        private static object _mdWriteBack(bool validateOnly)
        {
            // Finds the writeback to run from the caller's name and runs it on the active sheet.
            // It returns false for an empty name, no match or an ambiguous match, and on any
            // exception, which is logged first.
            try
            {
                // The text of the caller object is used as the writeback name.
                object name = StaticCore.Excel.Caller();

                Worksheet oWorksheet = new Worksheet(StaticCore.Excel.ActiveSheet);

                string namestring = name.ToString();
                if (namestring == "")
                    return false;

                // A trailing "_validate" in any case forces a validate-only run and is cut off, so
                // "Sales_Validate" runs writeback "Sales" with validateOnly true. The cut is made
                // at the first occurrence, so "a_validate_validate" becomes "a".
                int p = namestring.IndexOf(@"_validate",StringComparison.OrdinalIgnoreCase);
                bool c = namestring.EndsWith(@"_validate",StringComparison.OrdinalIgnoreCase);
                string writebackname = namestring;
                if (p >= 0 & c)
                {
                    writebackname = namestring.Substring(0,p);
                    validateOnly = true;
                }

                // These values only receive Process's out parameters and are not read afterwards.
                galrarix.Types.Writeback.DataList xlDataList = new galrarix.Types.Writeback.DataList();
                int startRow = 0;
                galrarix.Windows.Localization localization = null;

                // When no gateway object comes back, localization stays null and Process receives
                // null.
                Gateway.Main websrv = StaticCore.Gateway(false);
                if (websrv != null)
                    localization = new galrarix.Windows.Localization(websrv.server.languages.LocalizationCreate());

                // The exact match, ignoring case, is tried first. If there is none, any stored
                // name that starts with the caller's name counts, so the caller "RegionalSales"
                // finds the stored "RegionalSalesPlan".
                var names = StaticCore.Excel.ActiveWorkbook.Storage.GetStorageNames(StorageType.WriteBack);

                IEnumerable<string> writebacks = names.Where(o => o.ToLower() == writebackname.ToLower());

                if (writebacks.Count() == 0)  // try startswith for deserialise method
                    writebacks = names.Where(o => o.ToLower().StartsWith(writebackname.ToLower()));

                if (writebacks.Count() == 0) //ignore if not found
                    return false;

                // Two or more candidates are refused instead of picking one. With prefix matching,
                // "Sales" against stored "SalesPlan" and "SalesActual" ends up here.
                if (writebacks.Count() > 1)
                {
                    Logging.AddLogMessage("Ambiguous Writeback Name","Ensure the first 32 characters of the writeback name are unique.",new NullQueryRefObject());
                    return false;
                }

                // Deserialise receives the stored spelling of the name, not the caller's casing.
                writebackname = writebacks.First();

                bool result = WritebackHelper.Process(
                                WritebackHelper.Deserialise(StaticCore.Excel.ActiveWorkbook.Storage, writebackname),
                                oWorksheet,
                                validateOnly, out startRow, out xlDataList, localization);


                return result;
            }
            catch (Exception e)
            {
                Logging.AddLogMessage(e.Message,e.ToString(),new NullQueryRefObject());
                return false;
            }
        }

        /// <summary>
        /// Removes the property that mdWorkbookWritebackSet stored under the same key on the
        /// calling cell's worksheet, then returns the name.
        /// </summary>
        public static object mdWorkbookWritebackDelete(string Name)
        {
            Range xlRange = new Range(StaticCore.Excel.Caller());
            xlRange.Parent.DeleteCustomProperty("WBWORKBOOK:" + Name);
 
            return Name;
        }


        /// <summary>
        /// Records which writebacks belong to the workbook writeback Name on the calling cell's
        /// worksheet. It returns Name on success, the exception text on failure, and #NULL! when
        /// the list argument is null.
        /// </summary>
        public static object mdWorkbookWritebackSet(string Name, object WritebackNames)
        {
            try
            {
                Range xlRange = new Range(StaticCore.Excel.Caller());
               
                List<string> s = new List<string>();
                if (WritebackNames is object[,])
                {
                    // allow for range , type values
                    var wn = WritebackNames as object[,];
                    // Enumerating a two-dimensional array visits every element row by row, so a
                    // 2x2 range gives its top-left, top-right, bottom-left and bottom-right values
                    // in that order.
                    var o = wn.GetEnumerator();
                    while (o.MoveNext())
                        s.Add(o.Current.ToString());
                }
                else if (WritebackNames == null)
                    return ExcelError.ExcelErrorNull;
                else 
                    foreach (string wb in WritebackNames.ToString().Split(','))
                    s.Add(wb);

                string st;


                // The list is joined with ';' because mdWorkbookWriteback splits on that
                // character. "A,B" becomes "A;B", and "A, B" becomes "A; B" with the space kept in
                // the second name.
                st = String.Join(";", s.ToArray()).ToString();

                // Range.Parent is the worksheet here, so each sheet keeps its own list for the
                // same Name.
                xlRange.Parent.SetCustomProperty("WBWORKBOOK:" + Name, st);
            }
            catch(Exception ex)
            {
                return ex.Message ;
            }
            return Name;
        }
        
        /// <summary>
        /// Runs every sheet's share of the workbook writeback named by the caller. A sheet takes
        /// part only if it has both the "WBWORKBOOK:" property and a live mdWorkbookWritebackSet
        /// formula for that name, so a property left behind after its formula was removed is
        /// ignored. Exceptions are swallowed, and in that case the original sheet is not
        /// re-activated.
        /// </summary>
        [Button(Description = "Workbook Writeback", ButtonType = ButtonType.Writeback, LookupType = ShapeLookupType.WorkbookWriteback)]
        public static void mdWorkbookWriteback()
        {
            try
            {
                // Get the input
                object o = StaticCore.Excel.Caller();

                Worksheet oWorksheet = new Worksheet(StaticCore.Excel.ActiveSheet);

                string i = o.ToString();
                if (i == "")
                    return;

                foreach (Worksheet ws in oWorksheet.Parent.Worksheets)
                {
                    object v = ws.GetCustomProperty("WBWORKBOOK:" + i);
                    if (v != null)
                    {
                        Range usedRange = ws.UsedRange;
                        Range xlCellRange = usedRange.SpecialCells(Range.ExcelSpecialCells.xlCellTypeFormulas);
                        _ = xlCellRange.Formula;
                        // r becomes true once a formula cell matches the setter call for this
                        // name. Spaces are removed and case is ignored, so for "Year End" the
                        // formula =mdWorkbookWritebackSet( "Year End", A1:A3) is compared as
                        // =mdworkbookwritebackset("yearend",a1:a3).
                        bool r = false;
                        foreach (Range xlCell in xlCellRange.Cells())
                        {
                            // test cells in the range for a mdWorkbookWritebackSet with the workbook name
                            if (xlCell.Formula != null && xlCell.Formula.ToString().Replace(" ", "").ToLower().StartsWith(@"=mdworkbookwritebackset(""" + i.Replace(" ", "").ToLower() + @""""))
                            {
                                r = true;
                                break;
                            }
                        }
                        if (r && !string.IsNullOrEmpty(v.ToString()))
                        {
                            // mdWriteBackNamed works on the active sheet, so each sheet is
                            // activated before its names run.
                            ws.Activate();
                            foreach (string wn in v.ToString().Split(';'))
                            {
                                // Empty pieces, for example from a trailing ';', are skipped.
                                if (!string.IsNullOrEmpty(wn))
                                {
                                    mdWriteBackNamed(wn);
                                }
                            }

                        }
                    }
                }
                // The sheet that was active before the loop is restored.
                oWorksheet.Activate();
            }
            catch
            {

            }
        }

        // 1.30.000 - Functions prefixed with galrarix             
        [MenuFunction(Category=MenuFunctionAttribute.FunctionCategory.Writeback)]  
        [ExcelFunction(Name = "mdSetWritebackGroup", Description = "Writeback templates can be grouped and loaded together in a specified order, if they are given a GroupName and called from an mdWritebackGroup macro button. ")]
        public static object mdSetWritebackGroup(string GroupName,string Writeback1,
            string Writeback2,
            string Writeback3,
            string Writeback4,
            string Writeback5,
            string Writeback6,
            string Writeback7,
            string Writeback8,
            string Writeback9,
            string Writeback10,
            string Writeback11,
            string Writeback12,
            string Writeback13,
            string Writeback14,
            string Writeback15,
            string Writeback16,
            string Writeback17,
            string Writeback18,
            string Writeback19,
            string Writeback20,
            string Writeback21,
            string Writeback22,
            string Writeback23,
            string Writeback24,
            string Writeback25,
            string Writeback26,
            string Writeback27,
            string Writeback28
            )
        {
            // The group list is stored on the calling cell's worksheet, and _mdWriteBackGroupNamed
            // reads it from the active sheet.
            Range oRange = new Range(StaticCore.Excel.Caller());

            // Blank and whitespace-only arguments are dropped, and the others keep argument order.
            // That order is the order of the group batch, so Writeback1 "A", Writeback2 "" and
            // Writeback3 "B" are stored as "A;B".
            string[] writebacks =
                new string[]{
                Writeback1, Writeback2, Writeback3, Writeback4, Writeback5,
                Writeback6, Writeback7, Writeback8, Writeback9, Writeback10,
                Writeback11, Writeback12, Writeback13, Writeback14, Writeback15,
                Writeback16, Writeback17, Writeback18, Writeback19, Writeback20,
                Writeback21, Writeback22, Writeback23, Writeback24, Writeback25,
                Writeback26, Writeback27, Writeback28 }.Where(o => !string.IsNullOrWhiteSpace(o)).ToArray();

            oRange.Parent.SetCustomProperty("WBGROUP:" + GroupName, string.Join(@";", writebacks).ToString());
            
            return GroupName;
        }

        //
        // 1.30.000 - Alias for mdWriteBackGroup
        public static object mdWriteBackGroup()
        {
            // Runs the group named by the caller, which is sent for real. mdWriteBackValidateGroup
            // runs the same path with validation only.
            return _mdWriteBackGroup(false);
        }

        public static object mdWriteBackGroupNamed(string GroupName)
        {
            // Runs a group given by name rather than by caller, without validate-only mode.
            return _mdWriteBackGroupNamed(GroupName, false);
        }
        
        public static object mdWriteBackValidateGroup()
        {
            return _mdWriteBackGroup(true);
        }


        private static object _mdWriteBackGroup(bool validate)
        {

            // g stays false when the caller name is empty or an exception occurs.
            object g = false;
            try
            {
                // Get the input
                string groupname = StaticCore.Excel.Caller().ToString();
                if (groupname == "")
                    return false;

                g = _mdWriteBackGroupNamed(groupname, validate);

            }
            catch
            {

            }
            return g;
        }

        private static object _mdWriteBackGroupNamed(string writebackgroup, bool validate)
        {
            // The time is taken before any template is prepared, so the reported total time and
            // rows per second include preparation as well as the batch call.
            DateTime pt = DateTime.Now;

            //
            //Find all writebacks associated with this group
            //
            bool xldone = false;
            try
            {

                // The group is read from the active sheet's custom property, so the
                // mdSetWritebackGroup formula must be on the sheet that is active when the group
                // runs.
                Worksheet oWorksheet = new Worksheet(StaticCore.Excel.ActiveSheet);

                // get the writeback names of the group
                string[] pi =
                    oWorksheet.GetCustomProperty("WBGROUP:" + writebackgroup).ToString().Split(';');

                //DataList data pull object - all writebacks of the group in one batch
                galrarix.Types.Writeback.DataBatch pullbatch = new galrarix.Types.Writeback.DataBatch();
                // Every template of the group goes into one batch with the transaction option set.
                pullbatch.options.transactionActive = true;
                // local Writeback list with matching batch entries
                List<Types.Writeback> localwritebacklist = new List<Types.Writeback>();

                // local topRow value for each entry in batch list
                List<int> localwritebacklistStartRow = new List<int>();

                // Each Process call overwrites startRow through its out parameter, and the value
                // is recorded per entry below.
                int startRow = -1;  // used to track what the topRow value should be correction for data output if subqueries are used
                // Names are lowercased to check membership regardless of case. Unlike _mdWriteBack
                // there is no prefix matching, and Deserialise receives the name as written in the
                // group.
                List<string> workbooknameslc = StaticCore.Excel.ActiveWorkbook.Storage.GetStorageNames(StorageType.WriteBack).Select(o => o.ToLower()).ToList();
                foreach (string s in pi)
                {
                    // set the group datalist
                    if (!string.IsNullOrWhiteSpace(s))
                    {
                        if (!workbooknameslc.Contains(s.ToLower()))
                        {
                            // One unknown name stops the whole group before anything is sent.
                            WritebackHelper.WritebackAddLogging(null, "Invalid Writeback Name", s, null);
                            return false;
                        }

                        galrarix.Types.Writeback.DataList plist;
                        Types.Writeback xw = WritebackHelper.Deserialise(StaticCore.Excel.ActiveWorkbook.Storage, s);
                        // A template whose preparation fails aborts the whole group before
                        // anything is sent.
                        if (!(bool)_mdWriteBackNamedOrValidateGroup(xw, validate, out plist, out startRow))
                            return false;

                        // All three adds happen together to keep the lists aligned.
                        pullbatch.Add(plist);
                        localwritebacklist.Add(xw);
                        localwritebacklistStartRow.Add(startRow);
                    }
                }
                //Process Wide batch process

                galrarix.Types.Writeback.StatusList statuslist;

                // ExecuteBatch fills statuslist. When batchIndex is -1 nothing is logged and the
                // method returns false.
                Gateway.Main websrv = StaticCore.Gateway(true);
                websrv.writeback.ExecuteBatch(StaticCore.UserSessionID, pullbatch, out statuslist);
                {

                    if (statuslist.batchIndex != -1)
                    {

                        // The entry named by batchIndex supplies the data list, template and start
                        // row for all messages below.
                        galrarix.Types.Writeback.DataList plist = pullbatch[statuslist.batchIndex];
                        Types.Writeback xw = localwritebacklist[statuslist.batchIndex];
                        startRow = localwritebacklistStartRow[statuslist.batchIndex];

                        // A process option with field code "wboLoggingCell" names a cell for log
                        // output. If its reference cannot be resolved, logging gets a null range.
                        galrarix.XLAddin.Types.WriteBackColumnBinding cre = xw.ProcessOptions.Where(o => o.fieldCode == @"wboLoggingCell").FirstOrDefault();
                        Range LoggingRange = null;
                        if (cre  != null)
                        {
                            try
                            {
                                LoggingRange = oWorksheet.Range(cre.bindingReference.ReferenceValue);
                            }
                            catch
                            {

                            }
                        }
                        // There are three outcomes: per-item statuses, a general message, or
                        // success with a count. Only the success branch sets xldone.
                        string recordlabel = StaticCore.LanguageTextDefGet("DataRecord", "Record");
                        if (statuslist.items.Count > 0)
                        {

                            foreach (galrarix.Types.Writeback.StatusItem status in statuslist.items)
                            {
                                // get column used
                                string fc = plist.displayList.description;
                                // A column index of -1 means the status applies to the whole list,
                                // so the list description is used. Otherwise the display item at
                                // that index names the field.
                                if (status.colIndex >= 0)
                                {
                                    fc = plist.displayList.items[status.colIndex].description;
                                }
                                string rc = "";
                                // Rows are shown one-based, so rowIndex 4 yields the localized
                                // equivalent of "Record 5".
                                if (status.rowIndex >= 0)
                                {
                                    rc = recordlabel + " " + (status.rowIndex + 1);
                                }
                                // build output cell ref object

                                ReferenceableObject loggingref = new NullQueryRefObject();

                                // A cell link is built only when both indices are set and the
                                // column binding is a reference starting with "=". ColumnBindings
                                // and displayList.items are indexed by the same colIndex, so their
                                // column order must match.
                                if (!(status.colIndex == -1) & !(status.rowIndex == -1) && xw.ColumnBindings[status.colIndex].bindingReference.ReferenceValue.StartsWith("="))
                                {
                                    // The row is the record's tag, cast to int, plus the entry's
                                    // start row; a tag of 3 with startRow 10 gives row 13. The
                                    // column is the bound reference's column minus one.
                                    string r1c1ref = xw.ColumnBindings[status.colIndex].bindingReference.ReferenceValue.Substring(1);
                                    loggingref = new RangeRefObject(
                                        oWorksheet.Range((int)plist.records[status.rowIndex].tag + startRow, oWorksheet.Range(r1c1ref).Column - 1)
                                        );
                                }

                                // The field description and status text are separated by a line
                                // break. The record label goes in the second argument.
                                WritebackHelper.WritebackAddLogging(LoggingRange, fc + " : \r\n" + status.description, rc, loggingref); // 1.30.000 Change to use logging cell (if present)

                            }

                        }
                        else if (statuslist.message.Length > 0)
                        {
                            WritebackHelper.WritebackAddLogging(LoggingRange, statuslist.message, plist.displayList.description, new NullQueryRefObject());
                        }
                        else
                        {
                            // The count is passed both as the substitution argument and inside the
                            // default English text.
                            string g = StaticCore.LanguageTextDefGet("WritebackRecordsWereAffected",statuslist.recordsAffected.ToString(),statuslist.recordsAffected.ToString() + " records were affected");
                            double s = 0;
                            try
                            {
                            
                                    // With 500 records after 2.5 seconds the rate is 200. The
                                    // division is in floating point, so a zero elapsed time gives
                                    // infinity rather than an exception.
                                    s = (statuslist.recordsAffected) / ((DateTime.Now - pt).TotalSeconds);
                            }
                            catch
                            {
                            }

                            // Both figures are formatted with two decimals, for example "Total
                            // time : 2.50 sec.".
                            string m = plist.displayList.description + String.Format("\r\nTotal time : {0:F2} sec.", (DateTime.Now - pt).TotalSeconds) + String.Format("\r\n{0:F2} rows per sec.",s);
                            WritebackHelper.WritebackAddLogging(LoggingRange, g, m, new NullQueryRefObject());
                            xldone = true;
                        }
                    }
                }
            }
            catch
            {
            }
            return xldone;
        }
        public static object mdWriteBackNamed(string name)
        {
            // Sends the named template; mdWriteBackValidateNamed runs it as validation only.
            return _mdWriteBackNamedOrValidate(name, false);
        }


        public static object mdWriteBackValidateNamed(string name)
        {
            return _mdWriteBackNamedOrValidate(name, true);
        }

        /// <summary>
        /// Runs one named template on the active sheet. The name is given straight to Deserialise
        /// with no lookup or prefix matching, and the method returns false on an empty name or on a
        /// logged exception.
        /// </summary>
        private static object _mdWriteBackNamedOrValidate(string name,bool validate)
        {
            try
            {
                Worksheet oWorksheet = new Worksheet(StaticCore.Excel.ActiveSheet);
                if (name == "")
                    return false;

                galrarix.Types.Writeback.DataList plist = new galrarix.Types.Writeback.DataList();
                int startrow = 0;
                galrarix.Windows.Localization localization = null;

                Gateway.Main websrv = StaticCore.Gateway(false);
                if (websrv != null)
                    localization = new galrarix.Windows.Localization(websrv.server.languages.LocalizationCreate());

                bool result = WritebackHelper.Process(WritebackHelper.Deserialise(StaticCore.Excel.ActiveWorkbook.Storage, name), oWorksheet, validate, out startrow, out plist, localization);

                return result;
            }
            catch (Exception ec)
            {
                Logging.AddLogMessage(ec.Message, ec.ToString(),new NullQueryRefObject());
                return false;
            }
        }

        /// <summary>
        /// Returns "" on success or for a blank name. On any failure it returns a status list
        /// serialized as JSON, which always carries a general message and at least one item.
        /// </summary>
        public static object mdWriteBackNamedWithStatus(string name,string sheetName)
        {
            // location records the step reached, so errors read like "Run Sheet:Input
            // Writeback:Sales". With no sheet given this becomes "Run Sheet: Writeback:Sales".
            string location = "Start";
            StatusList errorstatus = new StatusList();
            try
            {
                Worksheet oWorksheet = new Worksheet(StaticCore.Excel.ActiveSheet);
                if (name == null || name.Length == 0 || name.Trim().Length == 0)
                    return "";

                bool result;
                int startrow;
                int lastrow;
                galrarix.Types.Writeback.DataList plist = new galrarix.Types.Writeback.DataList();
                StatusList statuslist;
                galrarix.Windows.Localization localization = null;

                Gateway.Main websrv = StaticCore.Gateway(false);
                if (websrv != null)
                    localization = new galrarix.Windows.Localization(websrv.server.languages.LocalizationCreate());
                
                // An optional sheet name, trimmed and compared without case, is activated and used
                // instead of the current sheet. It stays active after the call.
                if (sheetName != null && sheetName.Trim().Length > 0)
                {
                    location = "Set Sheet:" + sheetName;
                    
                    bool f = false;
                    foreach (Worksheet ws in oWorksheet.Parent.Worksheets)
                    {
                        if (ws.Name.Trim().Equals(sheetName.Trim(), StringComparison.OrdinalIgnoreCase))
                        {
                            location = "Activate Sheet:" + sheetName;
                            ws.Activate();
                            oWorksheet = ws;
                            f = true;
                            break;
                        }
                    }
                    // An unknown sheet returns the JSON status without running anything.
                    if (!f)
                    {
                        if (errorstatus.errorMessageGeneral.Length == 0)
                            errorstatus.errorMessageGeneral = "Worksheet not found: " + sheetName;

                        if (errorstatus.items.Count == 0)
                            errorstatus.Add(new galrarix.Types.Writeback.StatusItem(galrarix.Types.Writeback.StatusItem.Category.InvalidValue, errorstatus.errorMessageGeneral));

                        return errorstatus.SerializeStringWriteJson(true);
                    }
                }
                startrow = 0;
                location = "Run Sheet:" + sheetName + " Writeback:" + name;

                // This overload also returns the status list and last row. It always sends for
                // real, never as validation only.
                result = WritebackHelper.Process(WritebackHelper.Deserialise(StaticCore.Excel.ActiveWorkbook.Storage, name), oWorksheet, false, out startrow, out plist, localization, out statuslist, out lastrow);
                if (result)
                    return "";
                else
                {
                    // A failed run may come back without details. The general message and a single
                    // item are then filled from location so the JSON still explains the failure.
                    if (statuslist == null)
                        statuslist = new StatusList();
                    if (statuslist.errorMessageGeneral.Length == 0)
                            statuslist.errorMessageGeneral = "Failed: " + location;

                    if (statuslist.items.Count == 0)
                        statuslist.Add(new galrarix.Types.Writeback.StatusItem(galrarix.Types.Writeback.StatusItem.Category.InvalidValue, statuslist.errorMessageGeneral));
                    
                    return statuslist.SerializeStringWriteJson(true);
                
                }
            }
            catch (Exception ec)
            {
                Logging.AddLogMessage(ec.Message, ec.ToString(),new NullQueryRefObject());
                if (errorstatus == null)
                    errorstatus = new StatusList();
                // The exception text follows the location after two spaces, for example "Activate
                // Sheet:Input  message".
                errorstatus.errorMessageGeneral = location + "  " + ec.Message;
                errorstatus.items.Add(new galrarix.Types.Writeback.StatusItem(galrarix.Types.Writeback.StatusItem.Category.InvalidValue, errorstatus.errorMessageGeneral));
                return errorstatus.SerializeStringWriteJson(true);
            }

        }

        /// <summary>
        /// Prepares one template of a group. It calls the longer Process overload with true and no
        /// logging range, and returns the filled DataList and start row for _mdWriteBackGroupNamed
        /// to put into its batch.
        /// </summary>
        private static object _mdWriteBackNamedOrValidateGroup(Types.Writeback wb, bool validate, out galrarix.Types.Writeback.DataList datalist,  out int startRow)
        {
            // The out values are set first, so after an exception the caller gets an empty list
            // and startRow -1 together with false.
            datalist = new galrarix.Types.Writeback.DataList();
            startRow = -1;
            try
            {
                
                Worksheet oWorksheet = new Worksheet(StaticCore.Excel.ActiveSheet);
                
                galrarix.Types.Writeback.StatusList outstatuslist;
                int toprow = 0;

                galrarix.Windows.Localization localization = null;

                Gateway.Main websrv = StaticCore.Gateway(false);
                if (websrv != null)
                    localization = new galrarix.Windows.Localization(websrv.server.languages.LocalizationCreate());

                Range loggingRange = null;

                // toprow and the status list are discarded; only the result, datalist and startRow
                // reach the caller.
                bool result = WritebackHelper.Process(wb, oWorksheet, validate, out toprow, out datalist, localization, out outstatuslist, out startRow, true, loggingRange);
                
                return result;
            }
            catch (Exception ec)
            {
                Logging.AddLogMessage(ec.Message, ec.ToString(), new NullQueryRefObject());
                return false;
            }

           
        }

       

        /// <summary>
        /// Runs mdTableNow with the stored bindings of the button that called the macro. Every path
        /// returns null, and problems are reported through Debug.Log.ShowError instead.
        /// </summary>
        public static object mdButtonClick()
        {

            // Macro execution function 

            try
            {
                // find the name of the button
                object button = StaticCore.Excel.Caller();
                // The Shapes collection and the shape named by the caller are read through late
                // binding, passing Excel's culture.
                object targetObject = StaticCore.Excel.ActiveSheet.GetType().InvokeMember("Shapes", BindingFlags.GetProperty, null, StaticCore.Excel.ActiveSheet, null, StaticCore.Excel.CultureInfo);
                object shobj = targetObject.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, targetObject, new object[] { button.ToString() }, StaticCore.Excel.CultureInfo);

                string name = button.ToString();
                if (name == "")
                    return null;
                Worksheet oWorksheet = new Worksheet(StaticCore.Excel.ActiveSheet);
                Workbook wb = oWorksheet.Parent;

                // Get bindings
                Storage storage = wb.Storage;
                List<string> bind = null;
                System.IO.MemoryStream mis = new System.IO.MemoryStream();
                // The binder only allows List<string>, string and string[] from mscorlib. Any
                // other type in the stored data throws SerializationException, which the catch
                // below reports.
                BinaryFormatter _outf = new BinaryFormatter { Binder = new ButtonBindingsBinder() };

                // Data is read only if something is stored under the button's name in
                // ButtonClickBindings storage. The position is reset so Deserialize reads from the
                // start of the stream.
                if ((storage.TryGetBinaryData(name, StorageType.ButtonClickBindings, mis)) && mis.Length > 0)
                {
                    mis.Position = 0;
                    bind = (List<string>)_outf.Deserialize(mis);
                }
                mis.Close();
                if (bind == null || bind.Count == 0)
                {
                   
                    Debug.Log.ShowError(MethodBase.GetCurrentMethod().Name, "No bindings exist for ");
                    return null;
                }

                // get items in binding array, evaluate formulas, re-assign to array
                object[] values = new object[30];
                for (int i = 0; i < values.Length; i++)
                {
                    if (i < bind.Count)
                    {
                        if (bind[i].ToString().StartsWith("="))
                        {
                            // For bindings ["Conn", "Q1", "=B2"], values become "Conn", "Q1" and
                            // the current value of B2. The remaining 27 slots are Missing.Value.
                            object reval = oWorksheet.Evaluate(bind[i].ToString());
                            values[i] = reval;
                        }
                        else
                        {
                            values[i] = bind[i];
                        }
                    }
                    else
                    {
                        values[i] = Missing.Value;
                    }
                }

                // The first three values are converted to text. The rest pass through as the
                // objects produced above.
                object res = mdTableNow(
            values[0].ToString(),
            values[1].ToString(),
            values[2].ToString(),
            values[3],
            values[4],
            values[5],
            values[6],
            values[7],
            values[8],
            values[9],
            values[10],
            values[11],
            values[12],
            values[13],
            values[14],
            values[15],
            values[16],
            values[17],
            values[18],
            values[19],
            values[20],
            values[21],
            values[22],
            values[23],
            values[24],
            values[25],
            values[26],
            values[27],
            values[28],
            values[29]);

                // A string result from mdTableNow is taken as an error message and shown.
                if (res is string)
                    Debug.Log.ShowError(MethodBase.GetCurrentMethod().Name, res as string);
                return null;
            }
            catch (Exception e)
            {

                Debug.Log.ShowError(MethodBase.GetCurrentMethod().Name, e.Message);

            }

            return null;
        }


        /// <summary>
        /// Stores the text of each non-empty cell in the first column of Values as the button's
        /// bindings, in row order. A cell must contain literal text such as "=B2" for mdButtonClick
        /// to evaluate it on click, because a formula cell passes its result here. Every path
        /// returns null.
        /// </summary>
        public static object mdSetButtonBindings(String ButtonName, Object Values)
        {
            try
            {
                Workbook wb = new Worksheet(StaticCore.Excel.ActiveSheet).Parent;
                Storage storage = wb.Storage;
                List<String> li = new List<string>();

                // A single value instead of an array fails this cast, so the catch returns null
                // and nothing is stored.
                object[,] v = (object[,])Values;
                int j = v.GetLength(0);
                for (int i = 0; i < j; i++)
                {

                    // Blank rows are skipped, which moves later entries up a slot. With A1:A3
                    // where A2 is blank, A3 becomes the second mdTableNow argument.
                    if (v[i, 0] != null && !v[i, 0].ToString().Equals(string.Empty))
                    {
                        li.Add(v[i, 0].ToString());
                    }
                }
                // An empty list writes nothing, so any bindings stored earlier remain.
                if (li == null || li.Count == 0)
                    return null;

                System.IO.MemoryStream mos = new System.IO.MemoryStream();
                BinaryFormatter _outberf = new BinaryFormatter();
                _outberf.Serialize(mos, li);
                mos.Position = 0;
                // The stream is rewound before it is handed to storage so the whole serialized
                // list is written.
                storage.SetBinaryData(ButtonName, mos, false, StorageType.ButtonClickBindings);

                mos.Close();
            }
            catch
            {
            }


            return null;
        }


        public static string mdGetWorkbookGUID()
        {
            try
            {
                // The GUID comes from the workbook that owns the calling cell's sheet. Any failure
                // returns an empty string.
                Range c = new Range(StaticCore.Excel.Caller());
                Guid guid = c.Parent.Parent.GUID;
                return guid.ToString();
            }
            catch
            {
            }
            return "";
        }

        public static string mdGetWorksheetGUID()
        {
            try
            {
                // The GUID comes from the calling cell's worksheet. Any failure returns an empty
                // string.
                Range r = new Range(StaticCore.Excel.Caller());
                Guid guid = r.Parent.GUID;
                return guid.ToString();
            }
            catch
            {
            }
            return "";
        }


        public static string mdGetComment(
            [ExcelArgument(AllowReference = true)]object range,
            [ExcelArgument(AllowReference = true)]object range1,
            [ExcelArgument(AllowReference = true)]object range2,
            [ExcelArgument(AllowReference = true)]object range3,
            [ExcelArgument(AllowReference = true)]object range4,
            [ExcelArgument(AllowReference = true)]object range5,
            [ExcelArgument(AllowReference = true)]object range6,
            [ExcelArgument(AllowReference = true)]object range7,
            [ExcelArgument(AllowReference = true)]object range8,
            [ExcelArgument(AllowReference = true)]object range9
            
            )
        {
            // Collects comments from every cell in up to ten references, drops duplicates and
            // joins them with CR LF. Comments "x", "y" and "x" return x and y once each, and the
            // result is "" when there are none or an error occurs.
            string retval = "";
            try
            {

                List<string> sl= new List<string>();
                // Omitted and empty arguments are dropped, and each remaining reference becomes a
                // Range relative to the calling cell.
                List<Range> rl = ConvertRangeReftoList(new Range(StaticCore.Excel.Caller()), new[] { range, range1, range2, range3, range4, range5, range6, range7, range8, range9 });

                foreach (var range1b in rl)
                {
                    foreach (Range r in range1b.Cells())
                    {
                        string c = r.Comment;
                        if (!String.IsNullOrEmpty(c))
                            sl.Add(c);

                    }
                }
                if (sl.Count > 0)
                {
                    //unique entries
                    retval = String.Join("\r\n",sl.Distinct().ToList());  // carriage return, line feed
                }
               
            }
            catch (Exception)
            {
            }

            return retval;


        }


        public static object mdIfBlank(
                object value,
                object valueIfBlank)
        {
            // Null, and any value whose text is empty after trimming, returns valueIfBlank; other
            // values come back unchanged. So "  " gives valueIfBlank, while 0 stays 0 because its
            // text is "0".
            object ret = value;
            if (value == null)
                return valueIfBlank;
            if (String.IsNullOrEmpty(value.ToString().Trim()))
                ret = valueIfBlank;
            return ret;
        }

        /// <summary>
        /// Ignores every argument and returns an empty string, the same as mdSetCellFormat, so the
        /// cell shows blank.
        /// </summary>
        [ExcelFunction(Description = "(Web Spreadsheet Only)  Based on driver value (true,y,-1),(false,n,0) or 1 to 9, transfer cell formatting for default or 1 to 9 cell to the target cell or range")]
        public static object mdSetCellFormatDL([ExcelArgument(AllowReference = true, Description = "based on driver value (true,y,-1),(false,n,0) or 1 to 9", Name = "Driver")]
        object driver,
        [ExcelArgument(AllowReference = true)]
        object targetRange,
        [ExcelArgument(AllowReference = true)]
        object defaultFormat,
        [ExcelArgument(AllowReference = true)]
        object format1,
        [ExcelArgument(AllowReference = true)]
        object format2,
        [ExcelArgument(AllowReference = true)]
        object format3,
        [ExcelArgument(AllowReference = true)]
        object format4,
        [ExcelArgument(AllowReference = true)]
        object format5,
        [ExcelArgument(AllowReference = true)]
        object format6,
        [ExcelArgument(AllowReference = true)]
        object format7,
        [ExcelArgument(AllowReference = true)]
        object format8,
        [ExcelArgument(AllowReference = true)]
        object format9
)
        {
            return "";
        }
       

        [ExcelFunction(Description = "(Web Spreadsheet Only) Based on driver value (true,y,-1),(false,n,0) or 1 to 9, transfer cell formatting for default or 1 to 9 cell to the target cell or range")]
        public static object mdSetCellFormat(
        [ExcelArgument(AllowReference = true, Description = "based on driver value (true,y,-1),(false,n,0) or 1 to 9", Name = "Driver")]
        object driver,
        [ExcelArgument(AllowReference = true)]
        object targetRange,
        [ExcelArgument(AllowReference = true)]
        object defaultFormat,
        [ExcelArgument(AllowReference = true)]
        object format1,
        [ExcelArgument(AllowReference = true)]
        object format2,
        [ExcelArgument(AllowReference = true)]
        object format3,
        [ExcelArgument(AllowReference = true)]
        object format4,
        [ExcelArgument(AllowReference = true)]
        object format5,
        [ExcelArgument(AllowReference = true)]
        object format6,
        [ExcelArgument(AllowReference = true)]
        object format7,
        [ExcelArgument(AllowReference = true)]
        object format8,
        [ExcelArgument(AllowReference = true)]
        object format9
)
        {
            return "";  // Not required on native
        }

     
        

        /// <summary>
        /// The arguments are ignored and the formula shows an empty string.
        /// </summary>
        [ExcelFunction(Description = "(Web Spreadsheet Only) Adjust the Row Height based on cell content in the range. Height is determined by the presences of Line feeds or by the number of characters exceeding the wrap length.  The default row height is assumed to be 18")]
        public static object mdRowHeightSet(
            [ExcelArgument(AllowReference = true)]
            object dataArea,
            [ExcelArgument(AllowReference = true)]
            object minHeight,
            [ExcelArgument(AllowReference = true)]
            object maxHeight,
            [ExcelArgument(AllowReference = true)]
            object singleLineHeight,
            [ExcelArgument(AllowReference = true)]
            object wrapLength)
        {
            return "";  // Not required on native
        }

        /// <summary>
        /// Mode and both ranges are ignored, so no values are copied or cleared here.
        /// </summary>
        [ExcelFunction(Description = "(Web Spreadsheet Only) Based on mode 0=disable, 1=move, 2=clear, 3=clear & move, 10=move once, 20=clear once, 30=clear & move once, copy range values and format to target cell or range. When negative the action is scoped to a cell range recalc only.")]
        public static object mdMoveValues(
                [ExcelArgument(AllowReference = true)]
                object mode,
                [ExcelArgument(AllowReference = true)]
                object sourceCellOrRange,
                [ExcelArgument(AllowReference = true)]
                object targetCellOrRange)
        {
            return "";
        }

        /// <summary>
        /// Mode and both ranges are ignored, like mdMoveValues.
        /// </summary>
        [ExcelFunction(Description = "(Web Spreadsheet Only) Based on mode 0=disable, 1=move, 2=clear, 3=clear & move, 10=move once, 20=clear once, 30=clear & move once, copy range values and format to target cell or range. Note, when the mode is negative the action is only executed during a cell range recalc.")]
        public static object mdMoveValuesDL(
                 [ExcelArgument(AllowReference = true)]
                object mode,
                [ExcelArgument(AllowReference = true)]
                object sourceCellOrRange,
                [ExcelArgument(AllowReference = true)]
                object targetCellOrRange)
        {
            return "";  // Not required on native
        }

        internal static List<Range> ConvertRangeReftoList(Range caller, params object[] args)
        {
            // Argument order is kept, so the comments from mdGetComment follow the order of its
            // arguments.
            return args.Where(o => !(o is ExcelMissing || o is ExcelEmpty)).ToArray().Select(o => SuppressRowColumns.ConvertExcelReferenceToRange(caller, o)).ToList();
         
        }

        public static int mdDrillonTableRowSummary()
        {
            // Drills on the table row in summary mode; mdDrillonTableRowDetail uses detail mode.
            return mdDrillonTableRow(galrarix.Query.QueryMode.Summary);
        }

        public static int mdDrillonTableRowDetail()

        {
            return mdDrillonTableRow(galrarix.Query.QueryMode.Detail);
        }

        /// <summary>
        /// Limits what BinaryFormatter may create when button bindings are read back in
        /// mdButtonClick.
        /// </summary>
        private sealed class ButtonBindingsBinder : System.Runtime.Serialization.SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Type.GetType is asked not to throw, so an unresolvable name returns null. That
                // fails the comparison and reaches the exception below, as does any assembly not
                // starting with "mscorlib".
                if (assemblyName != null && assemblyName.StartsWith("mscorlib", StringComparison.Ordinal))
                {
                    Type type = Type.GetType(typeName + ", " + assemblyName, false);
                    if (type == typeof(List<string>) || type == typeof(string) || type == typeof(string[]))
                        return type;
                }
                throw new System.Runtime.Serialization.SerializationException("Unexpected type in button bindings: " + typeName);
            }
        }

    }
}
