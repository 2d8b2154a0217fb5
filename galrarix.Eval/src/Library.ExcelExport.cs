/*
 * Drives Excel through late-bound COM to export an add-in's data model tables to a file.
 * ExcelTableExport starts an Excel instance and compares process snapshots to find the EXCEL
 * process it started. It then configures the application, optionally reloads the matching add-in,
 * passes logon and instance details to add-in macros, runs the export macro into a new workbook
 * and saves it. Each exit from the configuration and export stage goes through ExcelClose, which
 * restores the calculation mode, closes and releases the COM objects through ComRelease, quits
 * Excel and ends the tracked process through ProcessEnd. Results are strings: empty means success,
 * and any other text describes the failure.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;

namespace galrarix.Eval
{
    public partial class Library
    {
        /// <summary>function that opens excel, runs the data model table export of the addin and saves the workbook to the output file.
        /// </summary>
        public string ExcelTableExport(string outFileName, string serviceCode, string productCode, string tableList, string userName, string password, Boolean loadAddIn, Boolean visible, Boolean isWindowsService, string instanceId)
        {
            // Stays 0 until the Calculation read at step Cal succeeds, so a failure before that
            // point leaves Excel's calculation mode untouched when ExcelClose runs.
            int ec = 0; //excel calculation state
            // Each stage appends its name and a comma before it runs, so the final catch can
            // report how far the export got, e.g. "DisAlerts,UserCont,Interactive,Visible," when
            // setting Visible failed.
            string step = "";
            object objExcel = null;
            object objWorkbook = null;
            object objAddIn = null;
            // The EXCEL process this call is taken to have started; it stays null when it cannot
            // be identified, and ProcessEnd then does nothing.
            System.Diagnostics.Process p = null;

            // A blank or whitespace-only name is rejected before Excel is started.
            if (outFileName.Trim().Length == 0)
            {
                return "Need output file name";
            }

            try
            {
                // Snapshot of Excel processes taken before the COM server is created, compared
                // below with a second snapshot taken after it.
                System.Diagnostics.Process[] workingP2 = Process.GetProcessesByName("EXCEL");

                objExcel = RuntimeHelpers.GetObjectValue(Interaction.CreateObject("Excel.Application", ""));

                Process[] workingP1 = Process.GetProcessesByName("EXCEL");

                try
                {
                    if (workingP1.Length > 1)
                    {
                        // With several processes, the first one in the later snapshot whose Id is
                        // absent from the earlier one is taken; if every Id matches, p stays null.
                        for (int i = 0; i <= workingP1.Length - 1; ++i)
                        {
                            Boolean match = false;
                            for (int k = 0; k <= workingP2.Length - 1; ++k)
                            {
                                if (workingP2[k].Id == workingP1[i].Id)
                                {
                                    match = true;
                                    break;
                                }

                                else
                                {
                                    if (k == workingP2.Length) break;
                                }
                            }

                            if (!match)
                            {
                                p = workingP1[i];
                                break;
                            }
                        }
                    }

                    else
                    {
                        // With exactly one process, that one is taken; with none, the index throws
                        // and the empty catch leaves p null.
                        p = workingP1[0];
                    }
                }
                catch { }
            }
            catch (Exception ex)
            {
                return "Error Excel may not be installed or there is a setup issue.\r\n" + ex.Message;
            }

            try
            {
                // These application properties all follow the visible flag, so an unattended run
                // hides the window and suppresses dialogs.
                step += "DisAlerts,";
                NewLateBinding.LateSet(objExcel, null, "DisplayAlerts", new object[] { visible }, null, null);
                step += "UserCont,";
                NewLateBinding.LateSet(objExcel, null, "UserControl", new object[] { visible }, null, null);
                step += "Interactive,";
                NewLateBinding.LateSet(objExcel, null, "Interactive", new object[] { visible }, null, null);
                step += "Visible,";
                NewLateBinding.LateSet(objExcel, null, "Visible", new object[] { visible }, null, null);
                step += "Wb.Add,";
                // The workbook added here is not kept in a variable; the export works on the
                // workbook added later at step Workbooks.Add.
                NewLateBinding.LateCall(NewLateBinding.LateGet(objExcel, null, "Workbooks", new object[] { }, null, null, null), null, "Add", new object[] { System.Type.Missing }, null, null, null, true);

                // These two properties sit in their own try so that a failure to set them does not
                // abort the export.
                try
                {
                    step += "PrintCom,";
                    NewLateBinding.LateSet(objExcel, null, "PrintCommunication", new object[] { visible }, null, null);
                    step += "OverWt,";
                    NewLateBinding.LateSet(objExcel, null, "AlertBeforeOverwriting", new object[] { visible }, null, null);
                }
                catch { }

                if (loadAddIn)
                {
                    var FoundAddIn = false;
                    try
                    {
                        step += "AddIns.Count,";

                        var addIns = NewLateBinding.LateGet(objExcel, null, "AddIns", new object[] { }, null, null, null);
                        int loopTo = Conversions.ToInteger(NewLateBinding.LateGet(addIns, null, "Count", new object[] { }, null, null, null));
                        // COM collections are 1-based, so the loop runs from 1 to Count inclusive;
                        // a Count of 0 skips it.
                        for (int i = 1; i <= loopTo; i++)
                        {
                            object addIn = NewLateBinding.LateGet(objExcel, null, "AddIns", new object[] { i }, null, null, null);

                            // Both sides are lower-cased, so any add-in whose name contains the
                            // text in any letter case matches.
                            if (Conversions.ToString(NewLateBinding.LateGet(addIn, null, "Name", new object[] { }, null, null, null)).ToLower().Contains("galrarix.XLAddin".ToLower()))
                            {
                                if (Conversions.ToBoolean(NewLateBinding.LateGet(addIn, null, "Installed", new object[] { }, null, null, null)))
                                {
                                    FoundAddIn = true;
                                    objAddIn = RuntimeHelpers.GetObjectValue(addIn);
                                    // Setting Installed to false and back to true unloads and
                                    // reloads an add-in that was already installed.
                                    NewLateBinding.LateSetComplex(addIn, null, "Installed", new object[] { false }, null, null, false, true);
                                    NewLateBinding.LateSetComplex(addIn, null, "Installed", new object[] { true }, null, null, false, true);
                                    break;
                                }
                            }
                        }


                        // Second pass: takes the first matching add-in whatever its Installed
                        // state and installs it with the same false-then-true toggle.
                        if (!FoundAddIn)
                        {
                            int loopTo1 = Conversions.ToInteger(NewLateBinding.LateGet(NewLateBinding.LateGet(objExcel, null, "AddIns", new object[] { }, null, null, null), null, "Count", new object[] { }, null, null, null));
                            for (int i = 1; i <= loopTo1; i++)
                            {
                                object addIn = NewLateBinding.LateGet(objExcel, null, "AddIns", new object[] { i }, null, null, null);

                                if (Conversions.ToString(NewLateBinding.LateGet(addIn, null, "Name", new object[] { }, null, null, null)).ToLower().Contains("galrarix.XLAddin".ToLower()))
                                {
                                    FoundAddIn = true;
                                    objAddIn = RuntimeHelpers.GetObjectValue(addIn);
                                    NewLateBinding.LateSetComplex(addIn, null, "Installed", new object[] { false }, null, null, false, true);
                                    NewLateBinding.LateSetComplex(addIn, null, "Installed", new object[] { true }, null, null, false, true);
                                    break;
                                }
                            }
                        }
                    }
                    catch { }

                    // Errors during the search are swallowed above, so any failure there ends here
                    // as add-in not found, after Excel has been closed.
                    if ((!FoundAddIn))
                    {
                        ExcelClose(ref p, ref objExcel, ref objWorkbook, ref objAddIn, loadAddIn, isWindowsService, ec);
                        return "Error Excel Jalranex addin not found. Sign in with the correct automation user account and re-install the addin";
                    }

                }


                step += "ScreenUp,";
                NewLateBinding.LateSet(objExcel, null, "Interactive", new object[] { visible }, null, null);
                NewLateBinding.LateSet(objExcel, null, "ScreenUpdating", new object[] { visible }, null, null);

                try
                {
                    // Setting IgnoreRemoteRequests stops DDE requests from other applications from
                    // reaching this instance; a failure to set it is ignored.
                    NewLateBinding.LateSet(objExcel, null, "IgnoreRemoteRequests", new object[] { true }, null, null);
                }
                catch (Exception ex)
                {
                }

                step += "Cal,";
                // The calculation mode is saved here so that ExcelClose can put it back at the
                // end.
                ec = Conversions.ToInteger(NewLateBinding.LateGet(objExcel, null, "Calculation", new object[] { }, null, null, null));


                // A logon failure is reported and returns before any workbook is created or saved.
                // Excel is closed on this path before returning.
                try
                {
                    if (userName.Length > 0)

                    {
                        step += "Logon,";
                        object[] logonArgs = new object[] { "mdSetLogonDetails", userName, password };
                        // Run takes the macro name first; the copy-back flags on the user name and
                        // password let the macro's changes to those arguments flow back into the
                        // locals, which mdSetInstance then receives.
                        bool[] logonCopyBack = new bool[] { false, true, true };
                        NewLateBinding.LateCall(objExcel, null, "Run", logonArgs, null, null, logonCopyBack, true);
                        if (logonCopyBack[1])
                        {
                            userName = Conversions.ToString(RuntimeHelpers.GetObjectValue(logonArgs[1]));
                        }
                        if (logonCopyBack[2])
                        {
                            password = Conversions.ToString(RuntimeHelpers.GetObjectValue(logonArgs[2]));
                        }
                    }
                }
                catch (Exception ex)
                {
                    ExcelClose(ref p, ref objExcel, ref objWorkbook, ref objAddIn, loadAddIn, isWindowsService, ec);
                    return "Error Excel addin logon failed. Check the addin is installed correctly for the desired automation user account \r\n" + ex.Message;
                }

                try
                {
                    // Instance details are sent only when instanceId is non-empty, and any failure
                    // is ignored so the export still runs without them.
                    if (instanceId.Length > 0)

                    { NewLateBinding.LateCall(objExcel, null, "Run", new object[] { "mdSetInstance", instanceId, userName, password }, null, null, new bool[] { false, true, true, true }, true); }
                }
                catch { }

                step += "Workbooks.Add,";
                NewLateBinding.LateSet(objExcel, null, "DisplayAlerts", new object[] { visible }, null, null);
                objWorkbook = RuntimeHelpers.GetObjectValue( NewLateBinding.LateGet(NewLateBinding.LateGet(objExcel, null, "Workbooks", new object[] { }, null, null, null), null, "Add", new object[] { }, null, null, null));
                NewLateBinding.LateSet(objExcel, null, "DisplayAlerts", new object[] { visible }, null, null);
                NewLateBinding.LateCall(objWorkbook, null, "Activate", new object[] { }, null, null, null, true);
                // After activation the reference is replaced by ActiveWorkbook, so SaveAs and
                // ExcelClose act on whichever workbook is active at this point.
                objWorkbook = RuntimeHelpers.GetObjectValue(NewLateBinding.LateGet(objExcel, null, "ActiveWorkbook", new object[] { }, null, null, null));


                try
                {

                    step += "mdDatamodelTableExport,";
                    // Errors from the export macro are passed on to the outer handler, so a failed
                    // export does not save the workbook. The third argument is always "".
                    NewLateBinding.LateCall(objExcel, null, "Run", new object[] { "mdDatamodelTableExport", serviceCode, productCode, "", tableList }, null, null, new bool[] { false, true, true, false, true }, true);
                    // A fixed pause after the macro returns, before saving; it does not wait on
                    // any signal from the add-in.
                    System.Threading.Thread.Sleep(1500);
                }
                catch { throw; }

                // SaveAs arguments by position: file name, format 51 (xlOpenXMLWorkbook, .xlsx),
                // empty password, access mode 1 (xlNoChange), conflict resolution 2
                // (xlLocalSessionChanges) and Local false; Type.Missing leaves the rest at Excel's
                // defaults.
                object[] saveAsArgs = new object[] { outFileName, 51, "", System.Type.Missing, System.Type.Missing, System.Type.Missing, 1, 2, System.Type.Missing, System.Type.Missing, System.Type.Missing, false };
                // Only the file name is flagged for copy-back, so it is the only SaveAs argument
                // read back afterwards.
                bool[] saveAsCopyBack = new bool[] { true, false, false, false, false, false, false, false, false, false, false, false };
                NewLateBinding.LateCall(objWorkbook, null, "SaveAs", saveAsArgs, null, null, saveAsCopyBack, true);
                if (saveAsCopyBack[0])
                {
                    outFileName = Conversions.ToString(RuntimeHelpers.GetObjectValue(saveAsArgs[0]));
                }

                System.Threading.Thread.Sleep(500);
                step += "Close,";

                // Closing comes after the save, so the Close(false) in ExcelClose drops nothing
                // already written to outFileName.
                ExcelClose(ref p, ref objExcel, ref objWorkbook, ref objAddIn, loadAddIn, isWindowsService, ec);

                // An empty string is the success result.
                return "";
            }

            catch (Exception ex)
            {
                ExcelClose(ref p, ref objExcel, ref objWorkbook, ref objAddIn, loadAddIn, isWindowsService, ec);
                // Any failure in this stage returns the exception message followed by a blank line
                // and the step trail.
                return ex.Message + "\r\n\r\n" + step;
            }
        }

        /// <summary>
        /// Cleanup after an Excel export: restores the calculation mode read at start (0 means it
        /// was never read), closes the workbook without saving, unloads the add-in reference,
        /// quits Excel and ends the process this call started when it is still running.
        /// </summary>
        public void ExcelClose(ref Process p, ref object objExcel, ref object objWorkbook, ref object objAddIn, bool loadAddIn, bool isWindowsService, int calculation)
        {
            // A failure to restore the mode is ignored, so the workbook and Excel are still
            // closed.
            if (objExcel != null && calculation != 0)
            {
                try
                {
                    NewLateBinding.LateSet(objExcel, null, "Calculation", new object[] { calculation }, null, null);
                }
                catch { }
            }
            if (objWorkbook != null)
            {
                try
                {
                    // Passing false closes without saving, so unsaved changes are dropped and no
                    // save prompt appears.
                    NewLateBinding.LateCall(objWorkbook, null, "Close", new object[] { false }, null, null, null, true);
                }
                catch { }
                ComRelease(ref objWorkbook);
            }
            // The add-in reference is released only when an add-in load was requested; otherwise
            // the export never assigns objAddIn.
            if (loadAddIn)
            {
                ComRelease(ref objAddIn);
            }
            // Quit is attempted before the reference is released, and a failed Quit still lets the
            // release and process end go ahead.
            if (objExcel != null)
            {
                try
                {
                    NewLateBinding.LateCall(objExcel, null, "Quit", new object[] { }, null, null, null, true);
                }
                catch { }
                ComRelease(ref objExcel);
            }
            // Forcing a collection and waiting for finalizers lets remaining runtime callable
            // wrappers drop their COM references, which Excel needs before it can exit by itself.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // A service has no user to close a hung instance, so the process is ended at once;
            // otherwise Excel is given a moment to exit on its own first.
            ProcessEnd(ref p, isWindowsService ? 0 : 2000);
        }

        /// <summary>Releases a COM object and clears the reference; a non-COM object is only cleared.</summary>
        static void ComRelease(ref object o)
        {
            try
            {
                // IsComObject guards ReleaseComObject, which throws for objects that are not COM
                // wrappers; any other failure is ignored.
                if (o != null && System.Runtime.InteropServices.Marshal.IsComObject(o))
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(o);
                }
            }
            catch { }
            // Clearing through ref nulls the caller's variable, so later checks such as objExcel
            // != null in ExcelClose see it as released.
            o = null;
        }

        /// <summary>Waits up to waitMs for the process to exit, then kills it.</summary>
        static void ProcessEnd(ref Process p, int waitMs)
        {
            if (p == null)
            {
                return;
            }
            try
            {
                // With waitMs 0 the short-circuit skips WaitForExit and a running process is
                // killed at once; otherwise it is killed only when WaitForExit returns false after
                // the timeout, e.g. 2000 ms for a non-service run.
                if (!p.HasExited && (waitMs == 0 || !p.WaitForExit(waitMs)))
                {
                    p.Kill();
                }
            }
            catch { }
            // Errors from checking or killing the process are swallowed above, and the caller's
            // reference is cleared either way.
            p = null;
        }
    }
}
