/*
 * Entry points of the application's Main class that either open setup, administration, lookup and
 * test windows or run command-line jobs. The window methods mostly follow one sequence: set
 * App.ID, call StartUp and Logon, let the user pick a service connection when several sources are
 * active, show a modal form, and call Shutdown in a finally block. They share the class fields
 * _gateway, _userSessionID, _localization and _openFile with the rest of Main. The command-line
 * methods (CompileAll, ProcessExecute, ConnectionLocalPresent, ConnectionLocalSet) report through
 * CmdLineLog and Environment.ExitCode instead of dialogs. ConnectionLocalSet parses parm:value
 * arguments, picks one connection template of a product, enables only that template, writes typed
 * values into it and saves the local metadata settings.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using galrarix.Schema;
using System.Reflection;
using System.Diagnostics;
using galrarix.Library;
using galrarix.Types;
using galrarix.Debug;
using galrarix.Gateway;
using System.Security.Principal;
using galrarix.Windows;
using System.Security.Permissions;

namespace galrarix.Applications
{
    public partial class Main
    {

        /// <summary>
        /// Starts up, logs on, optionally asks which service connection to use, then shows the
        /// custom tables lookup for that service. An empty serviceCode is passed on when only one
        /// source is active.
        /// </summary>
        public void CustomTable()
        {
            try
            {
                // Each early return still passes through the finally block, so Shutdown runs even
                // when StartUp or Logon failed.
                if (!StartUp()) { return; }
                if (!Logon()) { return; }
                string serviceCode = "";
                // The service picker is shown only when several sources are active; cancelling it
                // ends the method without opening the custom tables window.
                if (_gateway.MultipleSourcesActive())
                {
                    // The picker gets the shared _localization field, while its caption comes from
                    // a localization built fresh from the gateway on the next line.
                    galrarix.Windows.Lookup.Service service = new galrarix.Windows.Lookup.Service(_gateway, _userSessionID, serviceCode, _localization);
                    galrarix.Windows.Localization localization = new galrarix.Windows.Localization(_gateway.server.languages.LocalizationCreate());
                    service.Text = localization.GetText("ServiceConnectionSelect");
                    if (service.ShowDialog() != DialogResult.OK) { return; }
                    serviceCode = service.serviceCode;
                }
                galrarix.Windows.Lookup.CustomTables cusTab = new galrarix.Windows.Lookup.CustomTables(_gateway, _userSessionID, serviceCode);
                // The lookup is handed the same _openFile value this class holds.
                cusTab._openFile = _openFile;
                cusTab.ShowDialog();
            }
            catch (Exception ex)
            {
                // Errors are shown with the class and method name as their source; the finally
                // block still shuts down.
                Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                Shutdown();
            }
        }

        /// <summary>
        /// Reads the SiteSetupGatewayTest value under HKCU\Software\&lt;projectName&gt;. The result
        /// is true only when the value exists and Data.IsYes accepts it; a missing value, a value
        /// that is not yes, or any exception gives false. WindowSiteSetup uses a true result to
        /// skip its same-computer reconnect and take the remote path.
        /// </summary>
        public bool WindowsSetupSetupTestMode()
        {
            string environmentRegKey;
            object environmentTest;
            try
            {
                // The key path depends on Core.environment.projectName, so that setting must be
                // loaded before this runs.
                environmentRegKey = @"Software\" + Core.environment.projectName;
                if (Library.WinRegistry.RegFind(Library.WinRegistry.RegCatetory.HKCU_CurrentUser, environmentRegKey, "SiteSetupGatewayTest", out environmentTest, null))
                {
                    return Library.Data.IsYes(environmentTest);
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Opens Site Setup along one of three paths: a plain local connection; a remote service
        /// that turns out to run on this same computer, which is reopened as a local session; or a
        /// genuine remote service, after a version and an access check. Shutdown in the finally
        /// block runs after every path, including early returns.
        /// </summary>
        public void WindowSiteSetup()
        {
            try
            {
                galrarix.App.ID = galrarix.App.AppID.Explorer;
                Library.Install.JalranexPowerBi();
                // Remote site setup is allowed before StartUp runs.
                App.siteSetupAllowRemote = true;
                if (!StartUp(true, false, false)) { return; }
                if (Logon(true))
                {
                    string serviceCode = "";
                    // One localization is built after logon and used both for the picker caption
                    // and for the Site Setup window, whichever path is taken.
                    galrarix.Windows.Localization localization = new galrarix.Windows.Localization(_gateway.server.languages.LocalizationCreate());
                    if (_gateway.MultipleSourcesActive())
                    {
                        galrarix.Windows.Lookup.Service service = new galrarix.Windows.Lookup.Service(_gateway, _userSessionID, serviceCode, localization);
                        service.Text = localization.GetText("SiteSetup") + " - " + localization.GetText("ServiceConnectionSelect");
                        if (service.ShowDialog() != DialogResult.OK) { return; }
                        serviceCode = service.serviceCode;
                    }
                    // The local window opens only when the local connection is active and no
                    // service was chosen; choosing any service code always leads to the remote
                    // branch.
                    if (_gateway.localIsActive && serviceCode.Length == 0)
                    {
                        galrarix.Windows.SiteSetup setup = new galrarix.Windows.SiteSetup(_gateway, false, _userSessionID, "", localization, _openFile);
                        setup.ShowDialog();
                    }
                    else
                    {
                        // The remote version text is parsed as a number and must be at least 1;
                        // for example "0.9" fails and a warning is shown. The version is fetched
                        // again below only to show its text in that message.
                        if (Library.Data.ValDouble(_gateway.server.siteSetup.VersionGet(_userSessionID, serviceCode, true)) < 1)
                        {
                            string v = _gateway.server.siteSetup.VersionGet(_userSessionID, serviceCode, true);
                            MessageBox.Show(LanguageTextGet("VersionRemoteServiceNotSupported", "The Remote Service version doesn't support this functionality.") + "\r\n\r\n" + LanguageTextGet("Version", "Version") + ": " + v, LanguageTextGet("VersionHigherReq", "Higher version required"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                        // These three properties describe where the remote service runs; each
                        // defaults to an empty string when the service does not report it.
                        string sscn = _gateway.server.siteSetup.PropertyGet(_userSessionID, serviceCode, "ComputerName", "");
                        string ssip = _gateway.server.siteSetup.PropertyGet(_userSessionID, serviceCode, "IP.Address", "");
                        string ssId = _gateway.server.siteSetup.PropertyGet(_userSessionID, serviceCode, "Service.Instance.idNo", "");
                        string myip = Library.Security.ComputerIpAddressGet();
                        string myName = System.Environment.MachineName;
                        string myId = App.instance.idNo;
                        // The reconnect happens only when test mode is off, name and IP are
                        // non-empty, and name, IP and instance id all match this machine, ignoring
                        // case. For example, a service reporting "HOST1" with this machine's IP
                        // and instance id matches a local machine named "host1".
                        if (WindowsSetupSetupTestMode() == false && sscn.Length > 0 && ssip.Length > 0 && sscn.Equals(myName, StringComparison.OrdinalIgnoreCase) && ssip.Equals(myip, StringComparison.OrdinalIgnoreCase) && ssId.Equals(myId, StringComparison.OrdinalIgnoreCase))
                        {
                            //The service is on this computer, so reconnect locally with the current user
                            string username = _gateway.server.user.GetCurrentUserToken(_userSessionID, 20);
                            // The user token was taken from the remote session just before this
                            // Shutdown closes it; the restart and new session below depend on that
                            // token.
                            Shutdown();
                            // The same message is used for both failures below, since either one
                            // means the local reconnect could not be made.
                            string message = "Site Setup is trying to remote connect to a service on the same computer but something went wrong.\r\nTry disabling the Remote Connection and enable the Local Connection in Client Setup and try again.";
                            if (!StartUp(true, true, false))
                            {
                                MessageBox.Show(message, "Site Setup Connection error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                            // SessionCreate writes a new session id into _userSessionID, which the
                            // local Site Setup window then uses in place of the remote one.
                            if (!(_gateway.server.user.SessionCreate(username, "", 9999, out _userSessionID)))
                            {
                                MessageBox.Show(message, "Site Setup Connection error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                            // Opened with the same arguments as the plain local branch: false and
                            // an empty service code.
                            galrarix.Windows.SiteSetup setup = new galrarix.Windows.SiteSetup(_gateway, false, _userSessionID, "", localization, _openFile);
                            setup.ShowDialog();
                        }
                        else
                        {
                            // A remote session must be allowed by the service itself; when it is
                            // not, a warning is shown and nothing opens.
                            if (!_gateway.server.siteSetup.UserAccessAllow(_userSessionID, serviceCode))
                            {
                                MessageBox.Show(LanguageTextGet("SiteSetupRemoteAccessDeniedMes", "Remote access denied to Site Setup.\r\nCurrently the Application Service Client Setup has not been configured to allow remote connections."), LanguageTextGet("ApplicationPerm", "Application Permmissions"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return;
                            };
                            // Only this branch passes true and the chosen service code, opening
                            // Site Setup against the remote service.
                            galrarix.Windows.SiteSetup setup = new galrarix.Windows.SiteSetup(_gateway, true, _userSessionID, serviceCode, localization, _openFile);
                            setup.ShowDialog();
                        }
                    }
                }
                return;
            }
            catch (Exception ex)
            {
                // Errors are reported, then the finally block still calls Shutdown.
                Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
                return;
            }
            finally
            {
                Shutdown();
            }
        }

        /// <summary>
        /// Builds a fresh Core and shows the About window with the caller's localization. No
        /// StartUp, Logon or Shutdown is involved here.
        /// </summary>
        public void WindowAbout( galrarix.Windows.Localization localization )
        {
            try
            {
                Core core = new Core();
                galrarix.App.ID = galrarix.App.AppID.Explorer;
                galrarix.Windows.ApplicationAbout ab = new galrarix.Windows.ApplicationAbout(core, localization);

                ab.ShowDialog();
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Shows the Client Setup window on a fresh Core after HashNETLibraryCheck passes; when the
        /// check fails the method returns without a message of its own.
        /// </summary>
        public void WindowClientSetup()
        {
            try
            {
                if (!HashNETLibraryCheck())
                {
                    return;
                }
                Core core = new Core();
                galrarix.App.ID = galrarix.App.AppID.Explorer;
                ClientSetup setup = new galrarix.Windows.ClientSetup(core,false,true);
                setup.ShowDialog();
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Runs the install step and shows the Metadata Setup window, passing both flags straight
        /// through, once HashNETLibraryCheck passes.
        /// </summary>
        public void WindowMetadataSetup(bool forceRecompile, bool showAsNextButton)
        {
            try
            {
                if (!HashNETLibraryCheck())
                {
                    return;
                }
                Library.Install.JalranexPowerBi();
                Core core = new Core();
                MetadataSetup setup = new galrarix.Windows.MetadataSetup(forceRecompile, showAsNextButton);
                setup.ShowDialog();

            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Callback that only shows the service and product codes it receives; WindowSolutionMenu
        /// hands it to the Solutions lookup as xlDelegate.
        /// </summary>
        public void WindowSolutionXlWriteback( string serviceCode, string productCode )
        {
            MessageBox.Show(serviceCode +" / "+ productCode, "Test", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Starts up, logs on and shows the Solutions lookup with options whose xlDelegate points
        /// at WindowSolutionXlWriteback.
        /// </summary>
        public void WindowSolutionMenu()
        {
            try
            {
                galrarix.App.ID = galrarix.App.AppID.Solutions;
                if (!StartUp()) { return; }
                if (!Logon(false)) { return; }
                galrarix.Windows.Lookup.SolutionOptions solutionOptions = new galrarix.Windows.Lookup.SolutionOptions();
                solutionOptions.xlDelegate = WindowSolutionXlWriteback;
                galrarix.Windows.Lookup.Solutions ssolutions = new galrarix.Windows.Lookup.Solutions(_gateway, _userSessionID, solutionOptions);
                ssolutions.ShowDialog();
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                Shutdown();
            }
        }

        /// <summary>
        /// Shows the Administration window for a chosen service after startup and logon. A failed
        /// Logon skips the window quietly, and the finally block resets logging before Shutdown.
        /// </summary>
        public void WindowsAdministration()
        {
            try
            {
                galrarix.App.ID = galrarix.App.AppID.SiteSetup;

                if (!StartUp()) { return; }
                if (Logon(true))
                {
                    string serviceCode = "";
                    galrarix.Windows.Localization localization = new galrarix.Windows.Localization(_gateway.server.languages.LocalizationCreate());
                    if (_gateway.MultipleSourcesActive())
                    {
                        galrarix.Windows.Lookup.Service service = new galrarix.Windows.Lookup.Service(_gateway, _userSessionID, serviceCode, localization);
                        service.Text = localization.GetText("Administration")+" - "+localization.GetText("ServiceConnectionSelect");
                        if (service.ShowDialog() != DialogResult.OK) { return; }
                        serviceCode = service.serviceCode;
                    }
                    galrarix.Windows.Misc.Administration admin = new galrarix.Windows.Misc.Administration(_gateway, serviceCode, _userSessionID, localization);
                    admin.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                // Logging is switched off on every exit, before Shutdown runs.
                galrarix.Debug.Log.mode = Mode.none;
                Shutdown();
            }
        }

        /// <summary>
        /// Returns defaultText only when no localization is loaded; once one exists, the text for
        /// key is returned and defaultText is ignored.
        /// </summary>
        string LanguageTextGet(string key, string defaultText)
        {
            if (_localization == null) { return defaultText; }
            return _localization.GetText(key);
        }

        /// <summary>
        /// Same fallback rule with one parameter. Without a localization the parameter is appended
        /// after a space and the end is trimmed, so ("K","Saved","3") gives "Saved 3" and
        /// ("K","Saved","") gives just "Saved".
        /// </summary>
        string LanguageTextGet(string key, string defaultText, string p1)
        {
            if (_localization == null) { return defaultText + (" " + p1).TrimEnd(); }
            return _localization.GetText(key, p1);
        }

        /// <summary>
        /// The body is empty; its effect comes from the declarative principal check on the
        /// attribute. WindowInstanceManagement treats any exception from calling it as a failed
        /// admin demand.
        /// </summary>
        [PrincipalPermission(SecurityAction.Demand, Role = @"BUILTIN\Administrators")] //Require Admin Access to run this code block
        public void DemandAdmin() //Used to demand Admin Access for some code blocks.
        {

        }

        /// <summary>
        /// The body is empty; like DemandAdmin, any effect comes from the attribute alone.
        /// </summary>
        [PrincipalPermission(SecurityAction.Assert, Role = @"BUILTIN\Administrators")] //Dont require Admin Access to run this code block
        public void AssetAdmin() //Used to assert no Admin.
        {

        }

        /// <summary>
        /// Shows the Instance Management window after admin checks. The demand runs for every
        /// argument count except two; when it fails with zero or one argument, the user may
        /// relaunch the application elevated, and this call returns. A second, role-based check can
        /// offer an administrator logon before the window opens.
        /// </summary>
        public void WindowInstanceManagement(string[] args)
        {
            try
            {
                App.ID = App.AppID.Explorer;

                if (!HashNETLibraryCheck())
                {
                    return;
                }
                // With exactly two arguments the demand is skipped entirely; with three or more, a
                // failed demand is swallowed and execution continues to the role check.
                if (args.Length != 2)
                {
                    //Demand Admin Access for Windows... but not command line
                    try
                    {
                        DemandAdmin();
                    }
                    catch
                    {
                        if (args.Length == 0 || args.Length == 1)
                        {
                            if (MessageBox.Show(LanguageTextGet("SecurityAdminRunAsRequired", "You will need to run the Application in Windows Administrator mode with an Account that has Admin Roles.") + "\r\n\r\n" + LanguageTextGet("ConfirmContinue", "Continue?"), LanguageTextGet("InstanceManagement", "Instance Management"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes)
                            {
                                return;
                            }
                            // The relaunch carries "/instancemanagement /runas", and this instance
                            // returns right away so only the relaunched one continues.
                            Library.Misc.ApplicationsLaunchWithArgs("", "", "/instancemanagement /runas", false, 0, true);
                            return;
                        }

                    }
                }

                // Starts as true so that an exception during the role lookup does not block the
                // window.
                bool isAdmin = true;
                try
                {
                    isAdmin = (new WindowsPrincipal(WindowsIdentity.GetCurrent())).IsInRole(WindowsBuiltInRole.Administrator) == true;
                }
                catch
                {
                }

                if (!isAdmin)
                {
                    // Answering No or Cancel still goes on to the window; only Yes followed by OK
                    // on the logon form ends the method here.
                    if (MessageBox.Show("You will need an Windows Account that has an Administrator role and run the Application with RUN AS\r\notherwise Instance cannot be setup correctly\r\n\r\nWould you like to provide an Administrator Account details?", LanguageTextGet("InstanceManagement", "Instance Management"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning) == DialogResult.Yes)
                    {
                        galrarix.Windows.UserLogonWindows logonForm = new UserLogonWindows(true);
                        if (logonForm.ShowDialog() == DialogResult.OK)
                        {
                            return;
                        }
                    }
                }

                galrarix.Windows.Misc.InstanceManagement instanceForm = new galrarix.Windows.Misc.InstanceManagement();
                instanceForm.ShowDialog();
            }
            catch (Exception ex)
            {
                // An exception whose message contains this cancel text ends the method without an
                // error dialog.
                if (!ex.Message.Contains("The operation was canceled by the user"))
                {
                    Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
                }
            }
            finally
            {
                // Logging is switched off on every exit; no Shutdown is called because this method
                // never calls StartUp.
                galrarix.Debug.Log.mode = Mode.none;
            }
        }

        /// <summary>
        /// Passes the command-line arguments unchanged to the selection menu.
        /// </summary>
        public void WindowMenu(string[] args)
        {
            try
            {
                SelectMenu menu = new SelectMenu(args);
                menu.ShowDialog();
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Command-line compile in two independent stages: clean the data model folders, then start
        /// the local client in compile-check mode. A clean failure sets exit code -2 but does not
        /// stop the second stage, whose own outcome (0, -3 or -4) then sets the final exit code.
        /// </summary>
        public void CompileAll()
        {
            string me = "CompileAll";
            Log.Information(me, "Start", 3141);

            App.ID = App.AppID.Process;

            try
            {
                // Settings are loaded before the DataModel is built, which relies on them.
                Core.environment.LoadSettings();
                galrarix.Windows.Studio.DataModel dataModel = new galrarix.Windows.Studio.DataModel(null);
                dataModel.CleanEveryThingFolder(false);
            }
            catch (Exception ex)
            {
                CmdLineLog(LogLevel.Error, me, "CleanFolders: " + ex.Message);
                System.Environment.ExitCode = -2;
            }

            try
            {
                // The new gateway replaces the shared _gateway field. The binary folder version
                // check and compileCheckMode are both set before Startup so that startup runs with
                // them in effect.
                _gateway = new galrarix.Gateway.Main();
                _gateway.coreLocal.client.settings.metadata.VersionCheckBinaryFolder(false, true);
                _gateway.coreLocal.server.compileCheckMode = true;
                if (!_gateway.coreLocal.client.Startup(out string whyMsg))
                {
                    CmdLineLog(LogLevel.Error, me, whyMsg);
                    // whyMsg from Startup is logged as the reason before the exit code is set.
                    System.Environment.ExitCode = -3;  //Failed To Parse Metadata
                }
                else
                {
                    Log.Information(me, "End", 3141);
                    System.Environment.ExitCode = 0;
                }
            }
            catch (Exception ex)
            {
                CmdLineLog(LogLevel.Error, me, "Runtime error: " + ex.Message);
                System.Environment.ExitCode = -4;
            }
        }

        /// <summary>
        /// Starts the server in compile-check mode and returns whether it started. On failure the
        /// reason is shown and Client Setup opens on the local core so settings can be changed. The
        /// server is shut down in the finally block on every outcome, and an exception from the
        /// gateway constructor is not caught here.
        /// </summary>
        public bool WindowCompileCheck()
        {
            _gateway = new galrarix.Gateway.Main();
            try
            {
                _gateway.server.compileCheckMode = true;
                if (!_gateway.server.Startup(out string whyMsg))
                {
                    System.Windows.Forms.MessageBox.Show(whyMsg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    ClientSetup setup = new galrarix.Windows.ClientSetup(_gateway.coreLocal, false);
                    setup.ShowDialog();
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
                return false;
            }
            finally
            {
                _gateway.server.Shutdown();
            }
        }

        /// <summary>
        /// Starts up without logon, then runs the library tests and then the window tests; the
        /// first failing suite returns false and the later one is skipped.
        /// </summary>
        public bool WindowTestAll()
        {
            try
            {
                galrarix.App.ID = galrarix.App.AppID.Solutions;

                if (!StartUp(false)) { return false; }

                Library.Tester libraryTester = new Library.Tester();
                if (!libraryTester.All()) { return false; }

                galrarix.Windows.Tester windowTester = new galrarix.Windows.Tester();
                if (!windowTester.All(false)) { return false; }

                return true;
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
                return false;
            }
            finally
            {
                Shutdown();
            }
        }

        /// <summary>
        /// Opens the performance testing window only when Logon succeeds. A failed Logon still
        /// returns true; only a startup failure or an exception gives false.
        /// </summary>
        public bool WindowTestPerformance()
        {
            try
            {
                galrarix.App.ID = galrarix.App.AppID.PerformanceTester;

                if (!StartUp(false)) { return false; }

                if (Logon())
                {
                    PerformanceTesting perf = new PerformanceTesting(_gateway, _userSessionID);
                    perf.ShowDialog();
                }

                return true;
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
                return false;
            }
            finally
            {
                Shutdown();
            }
        }

        /// <summary>
        /// Runs the onExecute process event of one solution in a product, on the local connection
        /// only. Each lookup step (product by unique code, solution by id, process by id in the
        /// client-side processes) logs an error and returns false when it fails. Shutdown runs in
        /// the finally block whatever the outcome.
        /// </summary>
        public bool SolutionExecute(string serviceCode, string productCode, Guid solutionID)
        {
            try
            {

                galrarix.App.ID = galrarix.App.AppID.Solutions;
                if (!StartUp(false)) { return false; }
                if (!Logon(false)) { return false; }

                // A remote-only connection returns false here without any message.
                if (!_gateway.localIsActive) { return false; } //For now only allow local connections.

                galrarix.Schema.Product.Item mItem;
                if (!_gateway.coreLocal.product.FindCodeUnique(productCode, out mItem))
                {
                    Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "Product code '" + productCode + "' is invalid");
                    return false;
                }
                galrarix.Schema.Solution.Item solutionItem;
                if (!mItem.solution.FindID(solutionID, out solutionItem))
                {
                    Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "Can not find solution id " + solutionID.ToString() + " in Product " + mItem.descriptionUnique);
                    return false;
                }
                if (solutionItem.processEvents.onExecute.Active() == false)
                {
                    Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "No process event attached to solution " + solutionItem.code + " in Product " + mItem.descriptionUnique);
                    return false;
                }
                if (solutionItem.processEvents == null)
                {
                    Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "solutionItem.processEvents == null");
                    return false;
                }
                if (solutionItem.processEvents.onExecute == null)
                {
                    Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "solutionItem.processEvents.onExecute == null");
                    return false;
                }
                galrarix.Schema.Process.Item processItem;
                // The solution only holds the id of its process; it is resolved against the
                // product's client-side processes, and a missing one is reported as a broken link.
                if (!mItem.processClientSide.FindID(solutionItem.processEvents.onExecute.ID, out processItem))
                {
                    Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "Process event attached to solution " + solutionItem.code + " has a broken process link in Product " + mItem.descriptionUnique);
                    return false;
                }

                galrarix.Types.Product.Item product;
                // When Transfer yields no product, the permission check below is skipped and
                // execution continues.
                mItem.Transfer(_userSessionID, null, true, out product);  //Dirty Read
                if (product != null)
                {
                    if (!product.Permissions(galrarix.Types.Product.PermissionsCat.Solutions))
                    {
                        Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "Require permissions to Solution " + solutionItem.code + " in Product " + mItem.descriptionUnique);
                        return false;
                    }
                }

                // The context is built with the Other category, the product and its primary
                // connection; the session id is set afterwards so the process runs as the
                // logged-on user.
                var context = new galrarix.Schema.Process.Context(galrarix.Schema.Process.Category.Other, mItem, mItem.connectionTemplate.GetPrimaryConnection());
                context.userSessionID = _userSessionID;

                // The method's result is whatever Execute returns.
                return mItem.processClientSide.Execute(solutionItem.processEvents.onExecute, mItem, null, context);
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
                return false;
            }
            finally
            {
                Shutdown();
            }
        }

        /// <summary>
        /// Command-line run of one process item. It logs on with the given credentials, or with
        /// Logon(false, true) when no user name is given, requires the local connection, and
        /// executes the item with an empty argument list. Logon failure sets exit code -3 and a
        /// missing local connection sets -4; a startup failure returns false without setting any
        /// code.
        /// </summary>
        public bool ProcessExecute(string serviceCode, string productCode, string processModuleCode, string processItemCode, bool serverSide, string userName, string password)
        {
            // Every log line of this method starts with this text, so each failure names the
            // request that caused it.
            string logText = "serviceCode:" + serviceCode + " productCode:" + productCode + " processModuleCode:" + processModuleCode + " processItemCode:" + processItemCode;
            try
            {
                galrarix.App.ID = galrarix.App.AppID.Process;
                if (!StartUp(false,false,true)) {
                    CmdLineLog(LogLevel.Error, "ProcessExecute", logText + "\r\nStartup Failed");
                    return false;
                }
                if (userName.Trim().Length > 0)
                {
                    // The user name is trimmed before logon, but the password is passed as given.
                    if (!Logon(false,userName.Trim(),password)) {
                        CmdLineLog(LogLevel.Error, "ProcessExecute", logText + "\r\nLogon Failed");
                        System.Environment.ExitCode = -3;
                        return false;
                    }
                }
                else
                {
                    if (!Logon(false,true)) {
                        CmdLineLog(LogLevel.Error, "ProcessExecute", logText + "\r\nLogon Failed");
                        System.Environment.ExitCode = -3;
                        return false;
                    }
                }
                if (!_gateway.localIsActive) {
                    CmdLineLog(LogLevel.Error, "ProcessExecute", logText + "\r\nNeed Local Connection");
                    System.Environment.ExitCode = -4;
                    return false;
                } //For now only allow local connections.

                // No arguments are passed to the process item.
                System.Collections.ArrayList args = new System.Collections.ArrayList();
                galrarix.Types.Scripting.Packet.Status dataOut = _gateway.process.Execute(_userSessionID, serviceCode, productCode, processModuleCode, processItemCode, serverSide, args);
                // A failed run is logged with its error message, and the status becomes the return
                // value.
                if (!dataOut.status)
                {
                    CmdLineLog(LogLevel.Error, "ProcessExecute", logText + "\r\n" + dataOut.errorMessage);
                }
                return dataOut.status;
            }
            catch (Exception ex)
            {
                CmdLineLog(LogLevel.Error, "ProcessExecute", logText + "\r\n" + ex.Message);
                return false;
            }
            finally
            {
                Shutdown();
            }
        }

        /// <summary>
        /// Checks whether a product code from args[1] exists among the non-hidden products in the
        /// local client settings, comparing case-insensitively. It sets exit code 0 when found and
        /// -1 otherwise, including when Startup fails or when args has fewer than two entries,
        /// which throws and is caught.
        /// </summary>
        public bool ConnectionLocalPresent(string[] args)
        {
            try
            {
                string productCode = args[1].Trim();
                galrarix.Core coreLocal = new galrarix.Core();
                // The local core is told to run silently before its client starts up.
                coreLocal.server.silentRunning = true;
                string resultSettings;
                if (!coreLocal.client.Startup(out resultSettings))
                {
                    CmdLineLog(LogLevel.Error, this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "Failed to get client details\r\n" + resultSettings);
                    System.Environment.ExitCode = -1;
                    return false;
                }
                foreach (var mItem in coreLocal.client.settings.metadata.product.items)
                {
                    if (!mItem.IsHidden())
                    {
                        if (productCode.ToLower().Equals(mItem.product.codeUnique.ToLower()))
                        {
                            System.Environment.ExitCode = 0;
                            return true;
                        };
                    }
                }
                System.Environment.ExitCode = -1;
                return false;
            }
            catch (Exception ex)
            {
                CmdLineLog(LogLevel.Error, this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
                System.Environment.ExitCode = -1;
                return false;
            }
        }

        /// <summary>
        /// Command-line edit of a product's local connection. args[1] is the product code and each
        /// later argument is name:value or name=value. An optional ConnectionName argument picks a
        /// template by description; otherwise the template whose properties cover every parameter
        /// is chosen. That template becomes the only enabled one, its matching properties receive
        /// typed values, and the settings are saved. Any failure sets exit code -1.
        /// </summary>
        public bool ConnectionLocalSet(string[] args)
        {
            string me = "ConnectionLocalSet";
            try
            {
                System.Collections.Generic.List<galrarix.Schema.Property.Item> newParms = new System.Collections.Generic.List<galrarix.Schema.Property.Item>();
                string productCode = args[1].Trim();
                string connectionName = "";
                for (var i = 2; i < args.Length; i++)
                {
                    string input = args[i].Trim();
                    if (input.Length == 0) { continue; }
                    // A colon is looked for first, so "Server=host:1433" splits at the colon into
                    // name "Server=host" and value "1433". A separator at index 0 or 1 is treated
                    // as not found, so names need at least two characters: "ab:5" works while
                    // "a:5" is rejected.
                    int pos = input.IndexOf(":");
                    if (pos <= 1)
                    {
                        pos = input.IndexOf("=");
                        if (pos <= 1)
                        {
                            CmdLineLog(LogLevel.Error, me, "Invalid syntax near " + input + "\r\nThe correct syntax is parm=value");
                            System.Environment.ExitCode = -1;
                            return false;
                        }
                    }
                    string parmName = galrarix.Library.Strings.MidZ(input, 0, pos).Trim();
                    // The name is trimmed but the value is not; only a ConnectionName value is
                    // trimmed below.
                    string parmValue = galrarix.Library.Strings.MidZ(input, pos + 1, 1000);
                    // ConnectionName only selects the template and is not added to the parameter
                    // list.
                    if (parmName.Equals("ConnectionName", StringComparison.OrdinalIgnoreCase))
                    {
                        connectionName = parmValue.Trim();
                    }
                    else
                    {
                        galrarix.Schema.Property.Item iParm = new galrarix.Schema.Property.Item(parmName, "", parmValue, "", false, false, galrarix.Schema.Property.DataType.String);
                        newParms.Add(iParm);
                    }
                }

                // At least one parameter besides ConnectionName is required, so giving a
                // ConnectionName alone fails here.
                if (newParms.Count == 0)
                {
                    CmdLineLog(LogLevel.Error, me, "Invalid syntax requires parms \r\nThe correct syntax is /ConnectionLocalSet productCode Parm1:value Parm2:value");
                    System.Environment.ExitCode = -1;
                    return false;
                }


                galrarix.Core coreLocal = new galrarix.Core();
                coreLocal.server.silentRunning = true;
                string resultSettings;
                if (!coreLocal.client.Startup(out resultSettings))
                {
                    CmdLineLog(LogLevel.Error, me, "Failed to get client details\r\n" + resultSettings);
                    System.Environment.ExitCode = -1;
                    return false;
                }

                galrarix.Client.Settings.Metadata.ProductItem productXT = null;
                foreach (var mItem in coreLocal.client.settings.metadata.product.items)
                {
                    if (!mItem.IsHidden())
                    {
                        if (productCode.ToLower().Equals(mItem.product.codeUnique.ToLower()))
                        {
                            productXT = mItem;
                            break;
                        };
                    }
                }
                if (productXT == null)
                {
                    CmdLineLog(LogLevel.Error, me, "Product code "+productCode+" not found");
                    System.Environment.ExitCode = -1;
                    return false;
                }

                // A template qualifies only when its match count equals the number of parameters,
                // and the strict less-than keeps the first qualifying one. For example, with two
                // parameters and templates A and B both matching two, A is chosen because B's
                // count of 2 is not below 2.
                int bestCount = 9999;
                galrarix.Connection.Template.Item dbb = null;
                foreach (var pdb in productXT.connectionTemplate.items)
                {
                    int equal = 0;
                    // With a name given, templates are compared only by groomed description. The
                    // first match is taken at once through break, bypassing the count test, and
                    // every other template is skipped.
                    if (connectionName.Length > 0)
                    {
                        if (galrarix.Library.Strings.CodeGroomForInvalidChars(pdb.description.getText()).Equals(galrarix.Library.Strings.CodeGroomForInvalidChars(connectionName), StringComparison.OrdinalIgnoreCase))
                        {
                            equal = 1;
                            dbb = pdb; break;
                        } else { continue; }
                    }
                    else
                    {
                        // Counts template properties whose code equals some parameter code,
                        // ignoring case; the inner break makes each property count at most once.
                        foreach (var prop in pdb.property.items)
                        {
                            foreach (var parm in newParms)
                            {
                                if (prop.code.ToLower().Equals(parm.code.ToLower()))
                                {
                                    equal++; break;
                                }
                            }
                        }
                    }

                    if ((equal > 0) && (equal < bestCount) && (equal == newParms.Count))
                    {
                        bestCount = equal; dbb = pdb;
                    }
                }

                // This second pass runs only when no name was given and the first pass found
                // nothing. It also accepts a parameter that matches a property's description after
                // both are groomed by CodeGroomForInvalidChars. A named template that was not
                // found is never retried here.
                if ((dbb == null) && connectionName.Length==0)
                {
                    foreach (var pdb in productXT.connectionTemplate.items)
                    {
                        int equal = 0;
                        foreach (var prop in pdb.property.items)
                        {
                            foreach (var parm in newParms)
                            {
                                if (prop.code.Equals(parm.code, StringComparison.OrdinalIgnoreCase))
                                {
                                    equal++; break;
                                }
                                else
                                {
                                    if (galrarix.Library.Strings.CodeGroomForInvalidChars(prop.description.getText()).Equals(galrarix.Library.Strings.CodeGroomForInvalidChars(parm.code), StringComparison.OrdinalIgnoreCase))
                                    {
                                        equal++; break;
                                    }
                                }
                            }
                        }

                        if ((equal > 0) && (equal < bestCount) && (equal == newParms.Count))
                        {
                            bestCount = equal; dbb = pdb;
                        }
                    }
                }

                if (dbb== null)
                {
                    CmdLineLog(LogLevel.Error, me, "No connection best matches these parms");
                    System.Environment.ExitCode = -1;
                    return false;
                }

                // Every template of the product is disabled, then only the chosen one is enabled.
                foreach (var pdb in productXT.connectionTemplate.items) { pdb.enabled = false; }
                dbb.enabled = true;
                foreach (var prop in dbb.property.items)
                {
                    foreach (var parm in newParms)
                    {
                        // Only properties the template already has are written. A supplied
                        // parameter matches a property by code or by groomed description, as in
                        // the second pass; any other parameter is silently ignored here.
                        if (prop.code.ToLower().Equals(parm.code.ToLower()) || galrarix.Library.Strings.CodeGroomForInvalidChars(prop.description.getText()).Equals(galrarix.Library.Strings.CodeGroomForInvalidChars(parm.code), StringComparison.OrdinalIgnoreCase))
                        {
                            // Values are converted by the property's declared type; Decimal goes
                            // through double before the cast, and any other type keeps the raw
                            // string.
                            switch (prop.dataType)
                            {
                                case galrarix.Schema.Property.DataType.Integer:
                                    {
                                        prop.value = galrarix.Library.Data.ValInt(parm.value);
                                    }
                                    break;
                                case galrarix.Schema.Property.DataType.Decimal:
                                    {
                                        prop.value = (decimal)galrarix.Library.Data.ValDouble(parm.value);
                                    }
                                    break;
                                case galrarix.Schema.Property.DataType.Boolean:
                                    {
                                        prop.value = galrarix.Library.Data.ValBool(parm.value);
                                    }
                                    break;
                                case galrarix.Schema.Property.DataType.Date:
                                    {
                                        prop.value = galrarix.Library.Data.ValDate(parm.value);
                                    }
                                    break;
                                case galrarix.Schema.Property.DataType.DateTime:
                                    {
                                        prop.value = galrarix.Library.Data.ValDateTime(parm.value);
                                    }
                                    break;
                                default:
                                    {
                                        prop.value = parm.value;
                                    }
                                    break;
                            }
                        }
                    }
                }

                // Nothing is saved until this point, so a failure earlier leaves the stored
                // settings as they were.
                coreLocal.client.settings.metadata.SerializeWrite();

                // Reports which template received the values.
                CmdLineLog(LogLevel.Info, me, " Code: " + dbb.code + " Desc:" + dbb.description);
                System.Environment.ExitCode = 0;
                return true;
            }
            catch (Exception ex)
            {
                // A null message is logged as an empty string.
                CmdLineLog(LogLevel.Error, me, ex.Message ?? "");
                System.Environment.ExitCode = -1;
                return false;
            }
        }

    }
}
