/*
 * Holds the add-in's process-wide state in static members: the gateway to the server services, the
 * user session, the registers and forms that other add-in code reaches through properties, and the
 * localization object. Initialise starts the gateway once. It runs server startup, with a setup
 * dialog and one retry when Excel is interactive, and then logs on from command-line credentials
 * or a logon dialog. Gateway() and the query table refresh call Initialise before they use the
 * gateway. ResetGateway and Shutdown close the session and the server and clear the started flag,
 * so the next Initialise starts over. Text lookups resolve dictionary codes through the
 * localization object, building it on demand, and fall back to the code or to a default text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using ExcelDna.Integration.CustomUI;



using galrarix.Server;
using galrarix.Schema;

namespace galrarix.XLAddin
{
    /// <summary>
    /// Every member is static, so all callers in the process share one gateway, one session and one
    /// set of registers.
    /// </summary>
    internal class StaticCore
    {

        /// <summary>
        /// Created when the class loads, so Gateway(false) returns an object before any startup.
        /// Initialise replaces it, and sets it to null whenever startup or logon fails or is
        /// cancelled, so callers must test the result for null.
        /// </summary>
        private static galrarix.Gateway.Main _gateway = new galrarix.Gateway.Main();
        /// <summary>
        /// Once true, Initialise returns at once with a null gateway, so no further logon prompt
        /// appears until something sets this back to false.
        /// </summary>
        public static bool UserCancelledLogon = false;
        /// <summary>
        /// Guid.Empty means no open session; ResetGateway and Shutdown call SessionClose only when
        /// it is not empty.
        /// </summary>
        private static Guid _userSessionID = Guid.Empty;
        /// <summary>
        /// Storage clears this dictionary before every write to workbook storage.
        /// </summary>
        private static Dictionary<string, namedCommand> _namedCommands = new Dictionary<string, namedCommand>();
        /// <summary>
        /// Set by other add-in code. Initialise and ResetGateway invalidate it when it is set, and
        /// Shutdown releases it.
        /// </summary>
        public static ExcelDna.Integration.CustomUI.IRibbonUI ExcelRibbon { get; set; }
        private static ExcelWrapper _excelWrapper = new ExcelWrapper();
        /// <summary>
        /// These registers are created once with the class and exposed through read-only properties
        /// below; nothing in this class replaces them.
        /// </summary>
        private static QueryTables _QueryTableRegister = new QueryTables();
        private static mdEmails _mdEmailsRegister = new mdEmails();
        private static SuppressRowColumnsList _SuppressRowsColsRegister = new SuppressRowColumnsList();
        private static SplitRowColumns _SplitRowColumnsRegister = new SplitRowColumns();
        private static SheetSplitList _SheetSplitRegister = new SheetSplitList();
        private static PropertiesForm _RangeProperties = null;
        private static QueryTableRefreshStackForm _QueryTableRefreshForm = null;
        private static QueryManager _QueryManager = null;

        private static ExcelIWin32Window _ExcelIWin32Window;

        /// <summary>
        /// When both this and password are non-null, Initialise logs on with them without a dialog
        /// and clears both after a successful logon.
        /// </summary>
        public static string userCode { get; set; }      //Command line params accepted
        public static string password { get; set; }      //Command line params accepted

        public static LookupWindow LookupWindow = new LookupWindow();

        /// <summary>
        /// Null until a logon dialog supplies it or LanguageClassCheck builds it; while it is null
        /// the text lookup methods return codes or default texts.
        /// </summary>
        public static galrarix.Windows.Localization _localization = null;
        /// <summary>
        /// A non-empty value selects a server instance before server startup; errors during that
        /// selection are ignored.
        /// </summary>
        public static string instanceCode = "";


        /// <summary>
        /// One ExcelWrapper serves the whole process; Storage reads Excel state such as Version,
        /// Calculation and Interactive through it.
        /// </summary>
        internal static ExcelWrapper Excel
        {
            get {
                return _excelWrapper;
            }
        }

        public static bool RangePropertiesIsNull
        {
            get
            {
                return _RangeProperties == null;
            }
        }

        /// <summary>
        /// Reads the UserLanguageCode value from HKCU under the project's UserSettings key, with an
        /// empty default, and returns it formatted as a string; any exception yields an empty
        /// string.
        /// </summary>
        public static string LanguageClientDefaultGet()
        {
            try
            {
                string regPath = @"Software\" + galrarix.Core.environment.projectName + @"\UserSettings";  // Saved under this registry key.
                object regValue;
                galrarix.Library.WinRegistry.RegFind(galrarix.Library.WinRegistry.RegCatetory.HKCU, 
                                                    regPath, 
                                                    "UserLanguageCode", 
                                                    out regValue, 
                                                    "");

                return galrarix.Library.Strings.FormatObject(regValue);
            }
            catch
            {

                return "";
            }
        }

        /// <summary>
        /// Counts build attempts, so LanguageClassCheck tries at most twice: the count becomes 1,
        /// then 2, and the third call sees 3 and stops. Initialise resets it to 0 before its own
        /// attempt.
        /// </summary>
        private static int _languageGetDoneCount = 0;
        /// <summary>
        /// Builds the localization object by loading environment settings, starting a client core
        /// that includes new components, and wrapping its localization, then applies the language
        /// code read from the registry. Exceptions are swallowed, which leaves _localization null,
        /// so later lookups use their fallbacks.
        /// </summary>
        public static void LanguageClassCheck()
        {
            try
            {
                if (_localization == null)
                {
                    _languageGetDoneCount += 1;
                    if (_languageGetDoneCount < 3)
                    {
                        if (_localization == null)
                        {
                            string currentlangCode = StaticCore.LanguageClientDefaultGet();
                            galrarix.Core.environment.LoadSettings();
                            //Client
                            galrarix.Core mdCore = new galrarix.Core();
                            string launcomponentInformation = "";
                            mdCore.client.Startup(true /*include new components*/, out launcomponentInformation /*Out: information message relating to new components installed*/);
                            _localization = new galrarix.Windows.Localization(new galrarix.Localization(mdCore, true));
                            _localization.languageCode = currentlangCode;
                        }
                    }
                }
            }
            catch
            {
            }

        }

        /// <summary>
        /// Gets the properties window for the active cell, creating it when needed
        /// </summary>
        public static PropertiesForm RangeProperties
        {
            // Built on first access for the cell active at that moment. Later accesses return the
            // same form until the setter replaces it; setting null makes the next get build a form
            // for the cell active then.
            get
            {
                if (_RangeProperties == null)
                {
                    _RangeProperties = new PropertiesForm(galrarix.XLAddin.StaticCore.Excel.ActiveCell );
                }
                return _RangeProperties ;
            }
            set
            {
                _RangeProperties = value;
            }
        }

        /// <summary>
        /// Follows the same pattern: one QueryManager is created on first access and reused until a
        /// caller replaces or clears it through the setter.
        /// </summary>
        public static QueryManager QueryManagerForm
        {
            get
            {
                if (_QueryManager == null)
                {
                    _QueryManager = new QueryManager();
                }
                return _QueryManager;
            }
            set
            {
                _QueryManager = value;
            }
        }


        /// <summary>
        /// Gets the query table refresh stack window, creating it when needed
        /// </summary>
        public static QueryTableRefreshStackForm QueryTableCalcStackForm
        {
            get
            {
                if (_QueryTableRefreshForm == null)
                {
                    _QueryTableRefreshForm = new QueryTableRefreshStackForm();
                }
                return _QueryTableRefreshForm;
            }
            set
            {
                _QueryTableRefreshForm = value;
            }
        }

        public static mdEmails mdEmailsRegister
        {
            get { return _mdEmailsRegister; }
        }
        public static SuppressRowColumnsList SuppressRowsColsRegister
        {
            get
            {
                return _SuppressRowsColsRegister;
            }
        }
        public static SplitRowColumns SplitRowColumnRegister
        {
            get
            {
                return _SplitRowColumnsRegister;
            }
        }
        /// <summary>
        /// Plain flags that other add-in code sets and reads; nothing in this class changes them.
        /// </summary>
        public static bool PreventMdCalc { get; set; }
        public static bool RefreshingSplit { get; set; }
        public static SheetSplitList SheetSplitRegister
        {
            get
            {
                return _SheetSplitRegister;
            }
        }
        public static QueryTables QueryTableRegister
        {
            get
            { return _QueryTableRegister; }
        }

        /// <summary>
        /// This section provides public external functions
        /// which can be accessed generically external to the core module
        /// </summary>
        public static bool SellarenlisedQueryTableRefresh(string serviceCode, string databaseCode, string tableCode)
        {
            // Initialise may leave _gateway null after a cancelled or failed logon. In that case
            // the refresh fails before any gateway call.
            Initialise();

            // Looks up the database by code in the service's database list, reloads that
            // database's table list, finds the table by code and asks the server to update it.
            // Each failure is reported with the method name prefixed and returns false. The report
            // goes to a message box when Excel is interactive and to ExcelMessage otherwise.
            string Message = "";

            //##GET SQL ITEM DETAILS####
            if (databaseCode == null || tableCode == null)
            {
                // Null codes return true without any server call, even when there is no gateway,
                // because this test comes before the gateway test.
                return true;
            }

            // Blank codes such as "  " are treated like null ones: true, with no server call.
            if (databaseCode.Trim().Length == 0 || tableCode.Trim().Length == 0)
            {
                return true;
            }

            if (_gateway == null)
            {
                return false;
            }

            galrarix.SellarenlisedQuery.Database.List sqlServerDatabases = null;
            // On failure the gateway fills Message, which is then reported with the method name in
            // front.
            if (!_gateway.sellarenlisedQuery.DatabaseListGet(_userSessionID, serviceCode, out sqlServerDatabases, out Message))
            {
                Message = "SellarenlisedQueryTableRefresh: " + Message;
                if (Excel.Interactive)
                {
                    System.Windows.Forms.MessageBox.Show(Message);
                }
                else
                {
                    _excelWrapper.ExcelMessage(Message);
                }

                return false;
            }
            galrarix.SellarenlisedQuery.Database.Item sqlConnection = null;
            if (!sqlServerDatabases.Find(databaseCode, out sqlConnection))
            {
                Message = "SellarenlisedQueryTableRefresh: Database code not found " + databaseCode;
                if (Excel.Interactive)
                {
                    System.Windows.Forms.MessageBox.Show(Message);
                }
                else
                {
                    _excelWrapper.ExcelMessage(Message);
                }
                return false;
            }
            // The database is passed by its ID and replaced through the out parameter with an item
            // whose tables collection is loaded; the table lookup below reads that collection.
            if (!_gateway.sellarenlisedQuery.TableListGet(_userSessionID, serviceCode, sqlConnection.ID, out sqlConnection, out Message))
            {
                Message = "SellarenlisedQueryTableRefresh: " + Message;
                if (Excel.Interactive)
                {
                    System.Windows.Forms.MessageBox.Show(Message);
                }
                else
                {
                    _excelWrapper.ExcelMessage(Message);
                }

                return false;
            }
            galrarix.SellarenlisedQuery.Table.Item sqlTable;
            if (!sqlConnection.tables.Find(tableCode, out sqlTable))
            {
                Message = "SellarenlisedQueryTableRefresh: Table code not found " + tableCode;
                if (Excel.Interactive)
                {
                    System.Windows.Forms.MessageBox.Show(Message);
                }
                else
                {
                    _excelWrapper.ExcelMessage(Message);
                }

                return false;
            }

            // This runs only when every lookup above succeeded, and its success becomes the
            // method's result.
            if (!_gateway.sellarenlisedQuery.TableUpdate(_userSessionID, serviceCode, sqlConnection.ID, sqlTable, null, false, true, true, out Message))
            {
                Message = "SellarenlisedQueryTableRefresh: " + Message;
                if (Excel.Interactive)
                {
                    System.Windows.Forms.MessageBox.Show(Message);
                }
                else
                {
                    _excelWrapper.ExcelMessage(Message);
                }

                return false;
            }
            return true;
        }

        /// <summary>
        /// Starts the gateway, the server and the user session once per start cycle.
        /// _alreadyStarted is set only after a successful logon, so a failed attempt that did not
        /// set UserCancelledLogon is repeated in full on the next call.
        /// </summary>
        public static void Initialise()
        {
            if (StaticCore.UserCancelledLogon)
            {
                _gateway = null;
                return;
            }
            //####Start the gateway to the server host services
            if (!_alreadyStarted)
            {
                try
                {

                    // Shows a starting message; the finally block clears it on every path out of
                    // the try.
                    _excelWrapper.ExcelMessage("Starting " + ExcelDna.Integration.DnaLibrary.CurrentLibrary.Name);

                    // Makes Shutdown run when the process exits, which closes any session still
                    // open.
                    AppDomain.CurrentDomain.ProcessExit += new EventHandler(CurrentDomain_ProcessExit);

                    _gateway = new galrarix.Gateway.Main();
                    App.ID = App.AppID.Excel;

                    // The gateway is marked silent when Excel is not interactive, matching the
                    // ExcelMessage reporting used in that case throughout.
                    _gateway.silentRunning = !Excel.Interactive;

                    //Instance,
                    if (StaticCore.instanceCode != null)
                    {
                        if (StaticCore.instanceCode.Length > 0)
                        {
                            try
                            {
                                galrarix.Server.Instance.List instances = new galrarix.Server.Instance.List();
                                instances.Load();
                                instances.SetInstance(StaticCore.instanceCode);
                            }
                            catch { }
                        }
                    }

                    #region "Server Startup"
                    string message = "";
                    // On a startup failure in interactive Excel, the client setup dialog opens. OK
                    // shuts down the failed gateway, builds a new one and retries startup once; a
                    // second failure returns with a null gateway and leaves UserCancelledLogon
                    // unset. Cancel, or any failure when Excel is not interactive, sets
                    // UserCancelledLogon, so later calls stop at once.
                    if (!_gateway.server.Startup(out message))
                    {
                        if (Excel.Interactive)
                        {
                            System.Windows.Forms.MessageBox.Show(message);
                        }
                        else
                        {
                            _excelWrapper.ExcelMessage(message);
                        }

                        if (Excel.Interactive)
                        {
                            galrarix.Windows.ClientSetup frm = new galrarix.Windows.ClientSetup(_gateway.coreLocal, false);
                            if (frm.ShowDialog() == DialogResult.OK)
                            {
                                _gateway.server.Shutdown();
                                _gateway = null;

                                _gateway = new galrarix.Gateway.Main();

                                if (!_gateway.server.Startup(out message))
                                {
                                    if (Excel.Interactive)
                                    {
                                        System.Windows.Forms.MessageBox.Show(message);
                                    }
                                    else
                                    {
                                        _excelWrapper.ExcelMessage(message);
                                    }
                                    _gateway.server.Shutdown();
                                    _gateway = null;
                                    return;
                                }

                            }
                            else
                            {
                                _gateway.server.Shutdown();
                                StaticCore.UserCancelledLogon = true;
                                _gateway = null;
                                return;
                            }


                        }
                        else
                        {
                            _gateway.server.Shutdown();
                            StaticCore.UserCancelledLogon = true;
                            _gateway = null;
                            return;
                        }
                    }
                    #endregion

                    // Command-line credentials skip the logon dialog and are cleared only when
                    // SessionCreate succeeds. A failed SessionCreate leaves them set and the
                    // gateway null, so the next call tries them again.
                    if (userCode != null && password != null)
                    {
                        if (_gateway.server.user.SessionCreate(userCode, password, 0, out _userSessionID))
                        {
                            userCode = null;
                            password = null;
                            _alreadyStarted = true;
                        }
                        else
                        {
                            _gateway.server.Shutdown();
                            _gateway = null;
                        }
                    }
                    else
                    {
                        #region "User Logon"
                        galrarix.Windows.UserLogon f = new galrarix.Windows.UserLogon(_gateway);
                        // Closing the dialog without a session counts as a user cancel. On success
                        // the dialog's localization object is taken over; if it has none, the
                        // attempt counter is reset so LanguageClassCheck may build one.
                        if (!f.Display("", "guest", false, out _userSessionID))
                        {
                            _gateway.server.Shutdown();
                            StaticCore.UserCancelledLogon = true;
                            _gateway = null;
                        }
                        else
                        {
                            _alreadyStarted = true;
                            _localization = f._localization;
                            try
                            {
                                //Set the language if not done so far
                                if (_localization == null)
                                {
                                    _languageGetDoneCount = 0;
                                    LanguageClassCheck();
                                }
                                // Context menus are translated only for a language other than en.
                                // Any exception from this block is swallowed, so a logon already
                                // made still stands.
                                if (_localization.languageCode != "en")
                                {
                                    //Translate the folder right klick Menu items
                                    TranslateRightClickMenu();
                                }
                            }
                            catch
                            {
                            }
                        }
                        #endregion
                    }

                    // Hands the Excel application object and its window wrapper to the gateway's
                    // process layer and marks the solution host as Excel.
                    if (_gateway != null)
                    {
                        _gateway.process.applicationObject = Excel.ApplicationObject;
                        _gateway.process.applicationParentWin = _ExcelIWin32Window;
                        _gateway.schema.solution.hostEnvironment = galrarix.Schema.Solution.HostEnvironment.OfficeExcel;
                    }
                    if (ExcelRibbon != null)
                    {
                        // Invalidate makes Excel query the ribbon callbacks again, so the controls
                        // reflect the new logon state.
                        ExcelRibbon.Invalidate();
                    }

                    return;

                }
                catch (Exception ex)
                {
                    // Any exception during startup is logged under this method's name and leaves
                    // the gateway null. _alreadyStarted stays false, so a later call tries again.
                    galrarix.Debug.Log.ShowError("StaticCore." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                    _gateway = null;
                    return;
                }
                finally
                {
                    _excelWrapper.ExcelMessage("");
                }
            }

        }

        /// <summary>
        /// Walks every command bar and its controls, with indexes from 1 to Count. Controls that
        /// belong to the add-in are recognised by an OnAction starting with galrarix or a Tag
        /// starting with JALRANEX. For those, known English captions are replaced with dictionary
        /// text. Controls on the bar itself and the direct children of popups are checked; deeper
        /// levels are not visited.
        /// </summary>
        private static void TranslateRightClickMenu()
        {
            CommandBars c = ExcelCommandBarUtil.GetCommandBars();

            // The bar count is read once, before the loop starts.
            for (int n = ExcelCommandBarUtil.GetCommandBars().Count, i = 1; i <= n; i++)
            {
                CommandBar cBar = c[i];
                for (int u = 1; u <= cBar.Controls.Count(); u++)
                {
                    CommandBarControl con1 = cBar.Controls[u];
                    // Each control has its own try, so a control that throws, for example on
                    // Caption, does not stop the walk.
                    try
                    {
                        if ((con1.OnAction != null && con1.OnAction.StartsWith("galrarix")) || (con1.Tag != null && con1.Tag.StartsWith("JALRANEX")))
                        {
                            if (con1.Caption.Equals("Recalculate Range"))
                            {
                                con1.Caption = StaticCore.LanguageTextDefGet("ExcelRecalcRange", "Recalculate Range");
                            }
                            else if (con1.Caption.Equals("Recalculate Worksheet"))
                            {
                                con1.Caption = StaticCore.LanguageTextDefGet("ExcelRecalcWorksheet", "Recalculate Worksheet");
                            }
                            else if (con1.Caption.Equals("Recalculate Workbook"))
                            {
                                con1.Caption = StaticCore.LanguageTextDefGet("ExcelWorkbookRecalculate", "Recalculate Workbook");
                            }
                        }
                    }
                    catch { }
                    // Popups are checked outside the try, so their children are still translated
                    // when the check on the popup's own caption failed.
                    if (con1 is CommandBarPopup)
                    {
                        CommandBarPopup con = con1 as CommandBarPopup;
                        for (int v = con.Controls.Count(), k = 1; k <= v; k++)
                        {
                            try
                            {
                                CommandBarControl c1 = con.Controls[k];
                                if ((c1.OnAction != null && c1.OnAction.StartsWith("galrarix")) || (c1.Tag != null && c1.Tag.StartsWith("JALRANEX")))
                                {
                                    // Only exact English captions match, so a caption that has
                                    // already been translated is not matched again on a later run.
                                    if (c1.Caption.Equals("Solutions"))
                                    {
                                        c1.Caption = StaticCore.LanguageTextDefGet("DataModelSolutions", "Solutions");
                                    }
                                    else if (c1.Caption.Equals("Drilldown"))
                                    {
                                        c1.Caption = StaticCore.LanguageTextDefGet("Drilldown", "Drilldown");
                                    }
                                    else if (c1.Caption.Equals("Protect All Worksheets"))
                                    {
                                        c1.Caption = StaticCore.LanguageTextDefGet("ExcelWorksheetsProtectAll", "Protect All Worksheets");
                                    }
                                    else if (c1.Caption.Equals("Unprotect All Worksheets"))
                                    {
                                        c1.Caption = StaticCore.LanguageTextDefGet("ExcelWorksheetsUnprotectAll", "Unprotect All Worksheets");
                                    }
                                    else if (c1.Caption.Equals("Query Manager"))
                                    {
                                        c1.Caption = StaticCore.LanguageTextDefGet("QueryManager", "Query Manager");
                                    }
                                    else if (c1.Caption.Equals("Value Formula"))
                                    {
                                        c1.Caption = StaticCore.LanguageTextDefGet("ExcelValueFormula", "Value Formula");
                                    }
                                    else if (c1.Caption.Equals("Table Formula"))
                                    {
                                        c1.Caption = StaticCore.LanguageTextDefGet("ExcelTableFormula", "Table Formula");
                                    }
                                    else if (c1.Caption.Equals("Recalculate Range"))
                                    {
                                        c1.Caption = StaticCore.LanguageTextDefGet("ExcelRecalcRange", "Recalculate Range");
                                    }
                                    else if (c1.Caption.Equals("Recalculate Worksheet"))
                                    {
                                        c1.Caption = StaticCore.LanguageTextDefGet("ExcelRecalcWorksheet", "Recalculate Worksheet");
                                    }
                                    else if (c1.Caption.Equals("Detach Formulas"))
                                    {
                                        c1.Caption = StaticCore.LanguageTextDefGet("DetachFormulas", "Detach Formulas");
                                    }
                                    else if (c1.Caption.Equals("Convert To Delayed Formula"))
                                    {
                                        c1.Caption = StaticCore.LanguageTextDefGet("DelayedFormulaConvertTo", "Convert To Delayed Formula");
                                    }
                                    else if (c1.Caption.Equals("Convert From Delayed Formula"))
                                    {
                                        c1.Caption = StaticCore.LanguageTextDefGet("DelayedFormulaConvertFrom", "Convert From Delayed Formula");
                                    }
                                    else if (c1.Caption.Equals("Edit Button/Table Bindings"))
                                    {
                                        c1.Caption = StaticCore.LanguageTextDefGet("ButtonEditTableBindings", "Edit Button/Table Bindings");
                                    }
                                    else if (c1.Caption.Equals("Logoff"))
                                    {
                                        c1.Caption = StaticCore.LanguageTextDefGet("Logoff", "Logoff");
                                    }
                                    else if (c1.Caption.Equals("Clear Unlocked Cells - Sheet"))
                                    {
                                        c1.Caption = StaticCore.LanguageTextDefGet("UnlockedCellsClearSheet", "Clear Unlocked Cells - Sheet");
                                    }
                                    else if (c1.Caption.Equals("Clear Unlocked Cells - Range"))
                                    {
                                        c1.Caption = StaticCore.LanguageTextDefGet("UnlockedCellsClearRange", "Clear Unlocked Cells - Range");
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscribed in Initialise; runs Shutdown when the process exits.
        /// </summary>
        private static void CurrentDomain_ProcessExit(object sender, EventArgs e)
        {
            galrarix.XLAddin.StaticCore.Shutdown();
        }


        /// <summary>
        /// Created on first access and kept for the life of the process.
        /// </summary>
        public static ExcelIWin32Window ExcelIWin32Window
        {
            get
            {
                if (_ExcelIWin32Window == null)
                {
                    _ExcelIWin32Window = new ExcelIWin32Window();
                }
                return _ExcelIWin32Window;
            }
        }


        public static Dictionary<string, namedCommand> NamedCommands
        {
            get { return _namedCommands; }
        }
        public static Guid UserSessionID
        {
            get
            {
                return _userSessionID;
            }
        }

        /// <summary>
        /// Closes the session if one is open, shuts the server down and clears _alreadyStarted. It
        /// always leaves a new gateway that has not been started, even when there was none before.
        /// UserCancelledLogon is not touched, so Initialise still returns early if that flag was
        /// set.
        /// </summary>
        public static void ResetGateway()
        {
            if (_gateway != null)
            {
                if (_userSessionID != Guid.Empty)
                {
                    _gateway.server.user.SessionClose(_userSessionID);
                }
                _userSessionID = Guid.Empty;
                _alreadyStarted = false;
                _gateway.server.Shutdown();
                if (ExcelRibbon != null)
                {
                    ExcelRibbon.Invalidate();
                }
            }
            _gateway = new galrarix.Gateway.Main();
        }

        public static galrarix.Gateway.Main Gateway()
        {
            return Gateway(true);
        }
        /// <summary>
        /// With initialise true, the result may be null after a failed or cancelled start. With
        /// false, the current object is returned as it is, which may be a gateway that has not been
        /// started.
        /// </summary>
        public static galrarix.Gateway.Main Gateway(bool initialise)
        {
            if (initialise)
            {
                Initialise();
            }
            return _gateway;
        }
        /// <summary>
        /// Without localization, the code itself is returned as the text.
        /// </summary>
        public static string LanguageTextGet(string dictCode)
        {
            if (_localization == null)
            {
                return dictCode;
            }
            return _localization.GetText(dictCode);
        }

        /// <summary>
        /// Without localization, code X with p1 "5" gives "X 5". With an empty or null p1,
        /// TrimStart removes the lone space and the result is just X.
        /// </summary>
        public static string LanguageTextGet(string dictCode, string p1)
        {
            if (_localization == null)
            {
                return dictCode + (" " + p1).TrimStart();
            }
            return _localization.GetText(dictCode, p1);
        }

        public static string LanguageTextDefGet(string dictCode, string defaultText)
        {
            return LanguageTextDefGet(dictCode, null, defaultText); 
        }
        /// <summary>
        /// Tries to build the localization object first, then resolves the code for the current
        /// language. When param1 is set, %%1 in the text is replaced with it; otherwise param1 is
        /// appended after a space. Both "Rows %%1" and "Rows" with 5 give "Rows 5". An unresolved
        /// code gives defaultText, or the code itself when defaultText is empty, without param1 in
        /// either case.
        /// </summary>
        public static string LanguageTextDefGet(string dictCode, string param1, string defaultText)
        {
            if (_localization == null)
            {
                LanguageClassCheck();
            }
            string dictionaryValue;
            if (_localization != null && _localization._localization.ResolveCode(dictCode, _localization.languageCode, out dictionaryValue))
            {
                if (param1 != null)
                {
                    if (dictionaryValue.Contains("%%1"))
                    {
                        dictionaryValue = dictionaryValue.Replace("%%1", param1);
                    }
                    else
                    {
                        dictionaryValue = dictionaryValue + " " + param1;
                    }
                }
                return dictionaryValue;
            }
            else
            {
                if (defaultText.Length == 0)
                {
                    return dictCode;
                }
                else
                {
                    return defaultText;
                }
            }
        }

        /// <summary>
        /// Closes the session and the server, clears the started flag and the drill window setting,
        /// and drops the gateway and the localization object. It then releases the ribbon and
        /// disposes the Excel wrapper. All exceptions are swallowed, so a failure in one step
        /// silently skips the remaining steps.
        /// </summary>
        public static void Shutdown()
        {
            try
            {
                if (StaticCore._gateway != null)
                {
                    if (_userSessionID != Guid.Empty)
                    {
                        _gateway.server.user.SessionClose(_userSessionID);
                    }
                    _gateway.server.Shutdown();
                    _userSessionID = Guid.Empty;
                    _alreadyStarted = false;

                    if (galrarix.Client.Settings.EnvironmentService.wpfWindowsDrill != null)
                    {
                        galrarix.Client.Settings.EnvironmentService.wpfWindowsDrill = null;
                    }


                    _gateway = null;
                    _localization = null;
                }
                // Also clears a localization object that was built while no gateway existed.
                if (_localization != null)
                {
                    _localization = null;
                }

                if (ExcelRibbon != null)
                {
                    Disposable.Release(ExcelRibbon);
                }
                if (_excelWrapper != null)
                {
                    _excelWrapper.Dispose();
                }
            }
            catch { }
        }

        /// <summary>
        /// Guards Dispose, so Shutdown runs only once through it; the process exit handler calls
        /// Shutdown directly without checking this flag.
        /// </summary>
        private static bool disposed = false;

        public static void Dispose()
        {
            Dispose(true);
        }
        private static void Dispose(bool disposing)
        {
            if (!disposed)
            {
                Shutdown();
                disposed = true;
            }
        }

        /// <summary>
        /// True only after a successful logon; ResetGateway and Shutdown clear it.
        /// </summary>
        private static bool _alreadyStarted = false;
    }
}
