/*
 * Parses one command line and carries out one of many actions of the desktop application. Execute
 * first applies any per-user instance override read from the registry. It then removes a leading
 * /instance: argument and a leading /connection argument, shifting args left each time, and turns
 * a file path with a known extension into the command for the matching window. Finally it switches
 * on the first remaining argument. Most cases read name:value options into locals and call one
 * method on a single Main object built with the mapped file path; two shell out to net to stop and
 * start the Windows service. Results come back through Environment.ExitCode (0, -1, -7, -9 or -99)
 * and Execute's bool, which is false only when an exception escapes a case.
 */
using galrarix.Library;
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Strings = galrarix.Library.Strings;
using Log = galrarix.Debug.Log;

namespace galrarix.Applications
{
    /// <summary>
    /// Holds the per-user instance override between UserProfileInstanceOverridesCheck and Execute.
    /// Each call to Execute handles one command line, and Compile can also be called on its own to
    /// build a project and get back an exit code.
    /// </summary>
    public class Commands
    {
        /// <summary>
        /// Reads the InstanceCode value from the current user's registry settings key and, when it
        /// is present, tries to switch to that instance through a freshly loaded instance list. A
        /// successful switch stores the code in _userProfileInstanceOverride and a failed one
        /// clears it; when the value is missing the field keeps what it had. Any exception,
        /// including registry or load failures, is swallowed, so a missing or unreadable setting
        /// simply means no override.
        /// </summary>
        public void UserProfileInstanceOverridesCheck()
        {
            string sub;
            // Filled by RegFind through its out parameter; it stays null until then.
            object VAL = null;
            string value;
            galrarix.Server.Instance.List extracted;

            try
            {
                // The key path is built from the project name in Core.environment, so each project
                // reads its own UserSettings key under HKEY_CURRENT_USER.
                sub = "Software\\" + Core.environment.projectName + "\\UserSettings";
                // Acts only when RegFind reports that the value was found.
                if (galrarix.Library.WinRegistry.RegFind(galrarix.Library.WinRegistry.RegCatetory.HKEY_CURRENT_USER, sub, "InstanceCode", out VAL, "") == true)
                {
                    // FormatObject turns the registry object into text, and Trim drops surrounding
                    // spaces, so " A1 " and "A1" select the same instance.
                    value = Strings.FormatObject(VAL).Trim();
                    extracted = new galrarix.Server.Instance.List();
                    // The list is loaded before SetInstance is called, because SetInstance looks
                    // the code up in it.
                    extracted.Load();
                    // Only a successful switch is recorded as an override. While the field is
                    // non-empty, Execute skips any /instance: argument from the command line.
                    if (extracted.SetInstance(value) == false)
                    {
                        _userProfileInstanceOverride = "";
                    }
                    else
                    {
                        _userProfileInstanceOverride = value;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Handles one command line and returns true unless an exception reaches the outer catch,
        /// which logs it, sets exit code -99 and returns false. The steps run in a fixed order:
        /// logging and DPI setup, the registry override check, removal of a leading /instance:
        /// argument, removal of a leading /connection argument, mapping of a file path to a window
        /// command, and then the switch on arg1. Each prefix is looked for only in args[0], so
        /// /instance: must come before /connection for both to be recognised.
        /// </summary>
        public bool Execute(String[] args)
        {
            // arg1 holds the current first argument, and the final switch and the error message
            // both use it. It stays empty when no arguments remain, which leads to the default
            // menu.
            string arg1 = "";
            string loadPath = "";
            string servicePath = "";
            string processFileName = "";
            string processCoreAssemblyFileName = "";
            string servName = "";
            string serviceName1WithoutId;
            string serviceName2WithoutId;
            string filePath;
            Boolean startUpExecution;
            int x;
            Guid idInstance;

            try
            {
                // Base name for logging. Most switch cases append a suffix such as ".Query", so
                // log entries show which command ran.
                Log.sourceApplication = "Jalranex";

                // Runs before Main or any form below is created, so the windows opened by the
                // cases are created after the DPI mode is set.
                Library.DpiScaling.SetDPIMode();

                // Must run before the /instance: check, because that check reads the override this
                // call sets.
                UserProfileInstanceOverridesCheck();

                // The exit code defaults to 0. Only /compile, /compilecheck, /solution, the
                // process commands, the two test commands and the outer catch change it.
                Environment.ExitCode = 0;

                if ((args.Length > 0))
                {
                    arg1 = args[0].Trim();
                    // Matched case-insensitively, so "/INSTANCE:abc" is handled the same way as
                    // "/instance:abc".
                    if (arg1.StartsWith("/instance:", StringComparison.OrdinalIgnoreCase))
                    {
                        // Set as soon as an /instance: argument is seen; the shift of args below
                        // happens only inside this branch.
                        startUpExecution = true;

                        // dont change instance if were set to override in user profile
                        if (string.IsNullOrEmpty(_userProfileInstanceOverride) == true)
                        {
                            // Appending "<" gives FindBlock a closing marker, so the block from
                            // ":" to "<" spans the rest of the argument: "/instance:Main01"
                            // becomes "/instance:Main01<" and the block holds "Main01".
                            arg1 = arg1 + "<";
                            if (galrarix.Library.Strings.FindBlock(":", "<", ref arg1, out string endBracket, out string startingItem) == true)
                            {
                                string instanceCode = startingItem.Trim();
                                galrarix.Server.Instance.List extracted1 = new galrarix.Server.Instance.List();
                                extracted1.Load();
                                // The result of SetInstance is not examined here, and the command
                                // continues either way.
                                extracted1.SetInstance(instanceCode);
                            }
                        }

                        // The instance argument is consumed whether or not it was applied, so it
                        // never reaches the switch.
                        arg1 = "";
                        if (startUpExecution == true)
                        {
                            // Shifts args left by one so that the real command moves to args[0].
                            // For {"/instance:A", "/query"}, args becomes {"/query"} and arg1
                            // becomes "/query". With no further arguments, args becomes empty and
                            // arg1 stays empty, which opens the default menu.
                            if (args.Length > 1)
                            {
                                string[] newargs1;
                                newargs1 = new string[args.Length - 1];
                                for (x = 0; x < newargs1.Length; x++)
                                {
                                    newargs1[x] = args[x + 1];
                                }

                                args = newargs1;
                                arg1 = args[0].Trim();
                            }
                            else
                            {
                                args = new string[] { };
                            }
                        }
                    }
                }

                if ((args.Length > 0))
                {
                    arg1 = args[0].Trim();
                    // Any argument that starts with "/connection" is treated as a connection
                    // override, except the two local commands, which must reach their own switch
                    // cases with args intact.
                    if (arg1.StartsWith("/connection", StringComparison.OrdinalIgnoreCase))
                    {
                        if (arg1.Equals("/connectionlocalset", StringComparison.OrdinalIgnoreCase) == false && arg1.Equals("/connectionlocalpresent", StringComparison.OrdinalIgnoreCase) == false)
                        {
                            string cons = "";
                            // The connection list is the next argument. When it is absent, cons
                            // stays empty and an empty override is stored.
                            if (args.Length > 1)
                            {
                                cons = args[1].Trim();
                            }

                            // Spaces next to commas are removed: "a , b, c" becomes "a ,b,c" after
                            // the first Replace and "a,b,c" after the second. Only one space on
                            // each side of a comma is removed.
                            galrarix.Client.Settings.EnvironmentService.overrideConnections = cons.Replace(", ", ",").Replace(" ,", ",").Trim();

                            arg1 = "";
                            // Drops both the /connection argument and its value, so
                            // {"/connection", "a,b", "/query"} becomes {"/query"}. With two or
                            // fewer arguments, args becomes empty and arg1 stays empty.
                            if (args.Length > 2)
                            {
                                string[] newargs1;
                                newargs1 = new string[args.Length - 2];
                                for (x = 0; x < newargs1.Length; x++)
                                {
                                    newargs1[x] = args[x + 2];
                                }
                                args = newargs1;
                                arg1 = args[0].Trim();
                            }
                            else
                            {
                                args = new string[] { };
                            }
                        }
                    }
                }

                // path only
                filePath = "";

                try
                {
                    // A dot in arg1 marks a possible file path. Commands such as "/query" contain
                    // no dot and skip this whole block.
                    if (arg1.Contains("."))
                    {
                        loadPath = "";
                        // Extensions are compared in lower case, so "REPORT.QRY" maps the same way
                        // as "report.qry". Each branch sets loadPath to the command that opens the
                        // matching window and keeps the path in filePath.
                        if (arg1.ToLower().EndsWith(".qry"))
                        {
                            loadPath = "/querybuilder";
                            filePath = arg1;
                        }
                        else if (arg1.ToLower().EndsWith(".xml"))
                        {
                            // An .xml file defaults to the query builder; the content check below
                            // moves it to the dashboard page.
                            loadPath = "/querybuilder";
                            filePath = arg1;
                            try
                            {
                                // Reads the whole file and looks for the "<DashPageItem" text. If
                                // the read fails, the error is ignored and the query builder
                                // mapping stays.
                                if (File.ReadAllText(filePath).Contains("<DashPageItem"))
                                {
                                    loadPath = "/dashboardpage";
                                }
                            }
                            catch
                            {
                            }
                        }
                        else if (arg1.ToLower().EndsWith(".pbqlist"))
                        {
                            // List and single-item extensions of the same kind map to the same
                            // command, as .pbqlist and .pbq do here. The checks do not overlap,
                            // because a name ending in ".pbqlist" does not end in ".pbq"; the same
                            // holds for .tasklist and .task.
                            loadPath = "/publisher";
                            filePath = arg1;
                        }

                        else if (arg1.ToLower().EndsWith(".pbq"))
                        {
                            loadPath = "/publisher";
                            filePath = arg1;
                        }
                        else if (arg1.ToLower().EndsWith(".dbplist"))
                        {
                            loadPath = "/dashboardpage";
                            filePath = arg1;
                        }
                        else if (arg1.ToLower().EndsWith(".dbp"))
                        {
                            loadPath = "/dashboardpage";
                            filePath = arg1;
                        }
                        else if (arg1.ToLower().EndsWith(".ftmlist"))
                        {
                            loadPath = "/filtermapping";
                            filePath = arg1;
                        }
                        else if (arg1.ToLower().EndsWith(".serlist"))
                        {
                            loadPath = "/securityroles";
                            filePath = arg1;
                        }
                        else if (arg1.ToLower().EndsWith(".lic"))
                        {
                            loadPath = "/sitesetup";
                            filePath = arg1;
                        }
                        else if (arg1.ToLower().EndsWith(".meta"))
                        {
                            loadPath = "/studio";
                            filePath = arg1;
                        }
                        else if (arg1.ToLower().EndsWith(".fdy"))
                        {
                            loadPath = "/foundry";
                            filePath = arg1;
                        }
                        else if (arg1.ToLower().EndsWith(".task"))
                        {
                            loadPath = "/scheduler";
                            filePath = arg1;
                        }
                        else if (arg1.ToLower().EndsWith(".tasklist"))
                        {
                            loadPath = "/scheduler";
                            filePath = arg1;
                        }
                        else if (arg1.ToLower().EndsWith(".syslist"))
                        {
                            loadPath = "/systemproperties";
                            filePath = arg1;
                        }
                        else if (arg1.ToLower().EndsWith(".ctb"))
                        {
                            loadPath = "/customtable";
                            filePath = arg1;
                        }
                        else if (arg1.ToLower().EndsWith(".ctl"))
                        {
                            loadPath = "/customtable";
                            filePath = arg1;
                        }
                        else if (arg1.ToLower().EndsWith(".rpr"))
                        {
                            loadPath = "/reportrows";
                            filePath = arg1;
                        }
                        else if (arg1.ToLower().EndsWith(".rprlist"))
                        {
                            loadPath = "/reportrows";
                            filePath = arg1;
                        }
                        else if (arg1.ToLower().EndsWith(".fds"))
                        {
                            loadPath = "/formdesigner";
                            filePath = arg1;
                        }
                        else if (arg1.ToLower().EndsWith(".fdslist"))
                        {
                            loadPath = "/formdesigner";
                            filePath = arg1;
                        }
                        else if (arg1.ToLower().EndsWith(".mqt"))
                        {
                            loadPath = "/sellarenlisedquery";
                            filePath = arg1;
                        }
                        else if (arg1.ToLower().EndsWith(".mqlist"))
                        {
                            loadPath = "/sellarenlisedquery";
                            filePath = arg1;
                        }

                        // A mapped path whose file does not exist is dropped together with its
                        // command. arg1 then keeps the path text, and the switch falls to the
                        // default menu.
                        if (filePath.Length > 0)
                        {
                            if (File.Exists(filePath) == false)
                            {
                                loadPath = "";
                                filePath = "";
                            }
                            else if (loadPath.Length == 0)
                            {
                                filePath = ""; // if we are not going to automatically load the window then we use the default for the current menu...
                            }
                        }

                        // Replaces the path in arg1 with its command, while Main receives the path
                        // itself. An existing "C:\work\a.fdy" therefore switches as "/foundry".
                        if (loadPath.Length > 0 && filePath.Length > 0)
                        {
                            arg1 = loadPath;
                        }
                    }
                }
                catch
                {
                    // Any failure while mapping, such as an invalid path, clears filePath; arg1
                    // keeps whatever value it had when the failure happened.
                    filePath = "";
                }


                // One Main object serves every case. It is created even for commands that never
                // use it, such as /servicerestart and /compile.
                Main planet = new Main(
                        null,
                        null,
                        filePath
                        );

                // Commands are matched in lower case. Unmatched values, including an empty arg1
                // and unmapped file paths, fall to the default menu. Cases that read args[1] or
                // later positions directly rely on the outer catch when those arguments are
                // missing: the error is logged, the exit code becomes -99 and Execute returns
                // false.
                switch (arg1.ToLower())
                {
                    case "/instancenew":
                        // InstanceNew and InstanceDelete receive the whole args array, with any
                        // /instance: and /connection prefixes already removed.
                        planet.InstanceNew(args);
                        break;
                    case "/instancedelete":
                        planet.InstanceDelete(args);
                        break;

                    case "/servicecheckinstall":
                        Library.Install.JalranexServiceInstallCheckAll(false);
                        break;
                    case "/powerbiinstall":
                        Library.Install.JalranexPowerBi();
                        break;
                    case "/installdatabase":
                        // The ".InstallDatabase" suffix is appended to the base log name before
                        // the install runs.
                        Log.sourceApplication = Log.sourceApplication + ".InstallDatabase";
                        planet.InstallDatabase();
                        break;
                    case "/servicerestart":
                        // When an instance is active, its own Windows service name is used. The
                        // stop runs before the start, and the name is wrapped in quotes because it
                        // may contain spaces. The last numeric arguments passed to Misc.Shell are
                        // 10 for the stop and 50 for the start.
                        if (App.instance.Active())
                        {
                            Misc.Shell("net", "", "stop \"" + App.instance.WindowsServiceNameGet() + "\"", true, 10, true);
                            Misc.Shell("net", "", "start \"" + App.instance.WindowsServiceNameGet() + "\"", true, 50, true);
                        }
                        else
                        {
                            // With no active instance the fixed service name "JalraNex
                            // Service" is used.
                            Misc.Shell("net", "", "stop \"JalraNex Service\"", true, 10, true);
                            Misc.Shell("net", "", "start \"JalraNex Service\"", true, 50, true);
                        }
                        break;
                    case "/service":
                        // The service executable is expected in the same directory as the location
                        // returned by Misc.ApplicationsGetLocation.
                        servicePath = Path.GetDirectoryName(Misc.ApplicationsGetLocation()) + @"\galrarix.Service.exe";
                        if (File.Exists(servicePath))
                        {
                            if (App.instance.Active())
                            {
                                // The active instance's idNo is forwarded as "/instance:" so the
                                // launched service gets the same instance. Without an active
                                // instance, no argument is passed.
                                Misc.ApplicationsLaunchWithArgs("galrarix.Service.exe", "/instance:" + App.instance.idNo, true);
                            }
                            else
                            {
                                Misc.ApplicationsLaunchWithArgs("galrarix.Service.exe", "", true);
                            }
                        }
                        else
                        {
                            // The message includes the path that was checked, so it shows where
                            // the executable was looked for.
                            MessageBox.Show("The Service module has not been installed." + "\r\n" + "Please reinstall using the Complete option if your require this module." + "\r\n" + "\r\n" + servicePath, "Application not found", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        break;
                    case "/servicewakeup":
                        processFileName = "";
                        try
                        {
                            // The process name is optional. When args[1] is missing, the exception
                            // is swallowed and ServiceWakeup receives an empty string.
                            processFileName = args[1].Replace("\"", "").Trim();
                        }
                        catch
                        {
                        }

                        planet.ServiceWakeup(processFileName);
                        break;
                    case "/serviceset":
                        Log.sourceApplication = Log.sourceApplication + ".ServiceSet";
                        try
                        {
                            int delayStart = 20; // delay between stop and start
                            string mode = "start";
                            // Options are read from args[2] onward, so args[1] is skipped and
                            // never parsed as an option. "delay:5" sets the value passed to both
                            // the stop and the start; "mode:stop", or any mode other than "start",
                            // stops the service without starting it again.
                            for (x = 2; x < args.Length; x++)
                            {
                                serviceName1WithoutId = Strings.CodeGroomQuotesOut(args[x].Trim());
                                if (serviceName1WithoutId.ToLower().StartsWith("delay:"))
                                {
                                    // The text after the first ":" is converted with Data.ValInt,
                                    // so "delay:15" gives 15.
                                    delayStart = Data.ValInt(Strings.MidZ(serviceName1WithoutId, serviceName1WithoutId.IndexOf(":") + 1, serviceName1WithoutId.Length));
                                }
                                else if (serviceName1WithoutId.ToLower().StartsWith("mode:"))
                                {
                                    mode = Strings.MidZ(serviceName1WithoutId, serviceName1WithoutId.IndexOf(":") + 1, serviceName1WithoutId.Length).Trim();
                                }
                            }

                            if (App.instance.Active())
                            {
                                Misc.Shell("net", "", "stop \"" + App.instance.WindowsServiceNameGet() + "\"", true, delayStart, true);
                            }
                            else
                            {
                                Misc.Shell("net", "", "stop \"JalraNex Service\"", true, delayStart, true);
                            }

                            // The mode is compared case-insensitively, so "mode:START" also starts
                            // the service again after the stop.
                            if (mode.Equals("start", StringComparison.OrdinalIgnoreCase) == true)
                            {
                                if (App.instance.Active())
                                {
                                    Misc.Shell("net", "", "start \"" + App.instance.WindowsServiceNameGet() + "\"", true, delayStart, true);
                                }
                                else
                                {
                                    Misc.Shell("net", "", "start \"JalraNex Service\"", true, delayStart, true);
                                }
                            }
                        }
                        catch
                        {
                        }
                        break;
                    case "/servicesetall":
                        Log.sourceApplication = Log.sourceApplication + ".ServiceSetAll";
                        try
                        {
                            // The -1 defaults mean "not given". Any delay that no option sets is
                            // passed on as -1.
                            int delayStartSec = -1; // delay between stop and start sec
                            int delayStopSec = -1; // long delay between stopping all services and then starting them sec
                            int delaySec = -1;
                            bool includeMaster = true;
                            string mode = "restart";
                            // Options start at args[1]. When an option repeats, the later one
                            // wins. mode is lowered here, so "mode:Stop" reaches ServiceSetAll as
                            // "stop".
                            for (x = 1; x < args.Length; x++)
                            {
                                serviceName2WithoutId = Strings.CodeGroomQuotesOut(args[x].Trim());
                                if (serviceName2WithoutId.ToLower().StartsWith("delaystartsec:"))
                                {
                                    delayStartSec = Data.ValInt(Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length));
                                }
                                else if (serviceName2WithoutId.ToLower().StartsWith("delaystopsec:"))
                                {
                                    delayStopSec = Data.ValInt(Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length));
                                }
                                else if (serviceName2WithoutId.ToLower().StartsWith("delaysec:"))
                                {
                                    delaySec = Data.ValInt(Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length));
                                }
                                else if (serviceName2WithoutId.ToLower().StartsWith("mode:"))
                                {
                                    mode = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim().ToLower();
                                }
                                else if (serviceName2WithoutId.ToLower().StartsWith("includemaster:"))
                                {
                                    // The flag defaults to true and becomes whatever Data.IsYes
                                    // returns for the value given.
                                    includeMaster = Data.IsYes(Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim());
                                }
                            }

                            // delaysec fills whichever specific delay was not given, and only when
                            // delaysec is positive. With only delaysec:30, the start delay is 30
                            // and the stop delay is 2. With delaysec:30 and delaystartsec:10, the
                            // start delay is 10 and the stop delay is 30. With both specific
                            // delays given, delaysec is ignored.
                            if (delaySec > 0)
                            {
                                if (delayStartSec < 0 && delayStopSec < 0)
                                {
                                    delayStartSec = delaySec;
                                    delayStopSec = 2; // quick default (if only lat delay is specified...
                                }
                                else if (delayStartSec < 0)
                                {
                                    delayStartSec = delaySec;
                                }
                                else if (delayStopSec < 0)
                                {
                                    delayStopSec = delaySec;
                                }
                            }

                            planet.ServiceSetAll(delayStartSec, delayStopSec, includeMaster, mode);
                        }
                        catch
                        {
                        }
                        break;
                    case "/servicehealthcheck":
                        try
                        {
                            // The health check form is shown modally, so Execute continues only
                            // after it closes. Any error from the form is swallowed.
                            galrarix.Windows.Misc.ServiceHealthCheck chkForm = new galrarix.Windows.Misc.ServiceHealthCheck();
                            chkForm.ShowDialog();
                        }
                        catch
                        {
                        }
                        break;
                    case "/serviceindexpage":
                        try
                        {
                            galrarix.Client.Settings.Service.List serviceSettings = new galrarix.Client.Settings.Service.List();

                            // SerializeRead(false) replaces the empty list created on the line
                            // above. The first enabled item is chosen, with the first item as the
                            // fallback when none is enabled.
                            serviceSettings = galrarix.Client.Settings.Service.List.SerializeRead(false);
                            galrarix.Client.Settings.Service.Item currentConnection = null;
                            if (serviceSettings.items.Count < 1)
                            {
                                MessageBox.Show("No enabled Service details were found." + "\r\n" + "Use Client Setup to configure and enable Service details." + "\r\n", "Service requires setting up", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            else
                            {
                                currentConnection = serviceSettings.items[0];
                                for (int i = 0; i < serviceSettings.items.Count; i++)
                                {
                                    if (serviceSettings.items[i].enabled == true)
                                    {
                                        currentConnection = serviceSettings.items[i];
                                        break;
                                    }
                                }
                            }

                            // Nothing is inserted between the URL and "Index", so a URL ending in
                            // "/" gives ".../Index". The address is opened through Process.Start,
                            // and exceptions here are swallowed.
                            Process.Start(new ProcessStartInfo(currentConnection.restServiceURL + "Index"));
                        }
                        catch
                        {
                        }
                        break;
                    case "/explorer":
                        Log.sourceApplication = Log.sourceApplication + ".Explorer";
                        // /explorer calls the parameterless ReportPackFile, while /reportpackfile
                        // below passes args[1] as the file.
                        planet.ReportPackFile();
                        break;
                    case "/reportpackfile":
                        Log.sourceApplication = Log.sourceApplication + ".ReportPackFile";
                        processFileName = args[1].Trim();
                        planet.ReportPackFile(processFileName);
                        break;

                    case "extensionimage":
                        // Both App fields are set before WindowQuery runs, with the product code
                        // taken from args[1]. The log name ends up carrying both ".ExtensionImage"
                        // and ".Query". This case label has no leading slash, so it matches only
                        // the bare word.
                        App.extensionImageMode = true;
                        Log.sourceApplication = Log.sourceApplication + ".ExtensionImage";
                        string productCode = args[1].Replace("\"", "").Trim();
                        Log.sourceApplication = Log.sourceApplication + ".Query";
                        App.extensionCompileProductCode = productCode;
                        planet.WindowQuery();
                        break;

                    case "/foundry":
                    // Both spellings open the foundry window.
                    case "/foundary":
                        Log.sourceApplication = Log.sourceApplication + ".Foundry";
                        planet.WindowStudioFoundry();
                        break;
                    case "/query":
                    case "/querybuilder":
                        Log.sourceApplication = Log.sourceApplication + ".Query";
                        planet.WindowQuery();
                        break;
                    case "/queryexecute":
                        Log.sourceApplication = Log.sourceApplication + ".QueryExecute";
                        processFileName = args[1].Replace("\"", "").Trim(); // replaces in case user or admin name has embedded space... better to WRAP them in quotes...
                        string subScribeTo = "";
                        string usid = "";
                        string pwd = "";
                        var filtersWithomitId = new List<string>();
                        // Options are read only when something follows the query file, starting at
                        // args[2]. Each "filter:" adds one entry in order, while the other options
                        // keep their last value. The first argument that matches no prefix becomes
                        // filePath, which is still empty here because "/queryexecute" has no dot.
                        // For "/queryexecute q.qry filter:A=1 out.csv", filePath becomes
                        // "out.csv".
                        if ((args.Length > 2))
                        {
                            for (x = 2; x < args.Length; x++)
                            {
                                serviceName1WithoutId = Strings.CodeGroomQuotesOut(args[x].Trim());
                                // Options are matched after CodeGroomQuotesOut and in lower case,
                                // so "Filter:" and "FILTER:" both match; the value keeps its own
                                // case.
                                if (serviceName1WithoutId.ToLower().StartsWith("filter:"))
                                {
                                    serviceName1WithoutId = Strings.MidZ(serviceName1WithoutId, serviceName1WithoutId.IndexOf(":") + 1, serviceName1WithoutId.Length).Trim();
                                    filtersWithomitId.Add(serviceName1WithoutId);
                                }
                                else if (serviceName1WithoutId.ToLower().StartsWith("service:"))
                                {
                                    servName = Strings.MidZ(serviceName1WithoutId, serviceName1WithoutId.IndexOf(":") + 1, serviceName1WithoutId.Length).Trim();
                                }
                                else if (serviceName1WithoutId.ToLower().StartsWith("title:"))
                                {
                                    subScribeTo = Strings.MidZ(serviceName1WithoutId, serviceName1WithoutId.IndexOf(":") + 1, serviceName1WithoutId.Length).Trim();
                                }
                                else if (serviceName1WithoutId.ToLower().StartsWith("user:") || serviceName1WithoutId.ToLower().StartsWith("username:") || serviceName1WithoutId.ToLower().StartsWith("usid:"))
                                {
                                    // "user:", "username:" and "usid:" all fill the same value;
                                    // likewise "password:" and "pwd:" below.
                                    usid = Strings.MidZ(serviceName1WithoutId, serviceName1WithoutId.IndexOf(":") + 1, serviceName1WithoutId.Length).Trim();
                                }
                                else if (serviceName1WithoutId.ToLower().StartsWith("password:") || serviceName1WithoutId.ToLower().StartsWith("pwd:"))
                                {
                                    pwd = Strings.MidZ(serviceName1WithoutId, serviceName1WithoutId.IndexOf(":") + 1, serviceName1WithoutId.Length).Trim();
                                }
                                else if (filePath.Length == 0)
                                {
                                    filePath = args[x].Replace("\"", "").Trim(); // query at runtime (could have been outputted from a macro)...
                                }
                            }
                        }

                        planet.QueryExecute(processFileName, filePath, servName, filtersWithomitId, subScribeTo, usid, pwd);
                        break;
                    case "/publisherview":
                    case "/publisherviewer":
                        Log.sourceApplication = Log.sourceApplication + ".QueryPublishViewer";
                        processFileName = args[1].Replace("\"", "").Trim();
                        planet.WindowQueryPublisher(processFileName);
                        break;
                    case "/user":
                        // Every optional field starts as "#!#" rather than empty. SiteSetupUser
                        // therefore receives that marker for each option not given, and an empty
                        // string for an option given with no value. adminUserName, userMode and
                        // user start empty instead.
                        string singlePipe = "#!#";
                        string adminUserName = "";
                        string adminPassword = singlePipe;
                        string group = singlePipe;
                        string userMode = "";
                        string user = "";
                        string password = singlePipe;
                        string description = singlePipe;
                        string email = singlePipe;
                        string type = singlePipe;
                        string admin = singlePipe;
                        string changePwd = singlePipe;
                        string acceptTandS = singlePipe;
                        string _2FA = singlePipe;
                        string language = singlePipe;
                        // Options start at args[1], and a repeated option keeps its last value.
                        // The "admin..." prefixes do not clash with "user:" or "password:",
                        // because StartsWith("user:") does not match "adminuser:".
                        for (x = 1; x < args.Length; x++)
                        {
                            serviceName2WithoutId = Strings.CodeGroomQuotesOut(args[x].Trim());
                            if (serviceName2WithoutId.ToLower().StartsWith("group:"))
                            {
                                group = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                            else if (serviceName2WithoutId.ToLower().StartsWith("mode:"))
                            {
                                userMode = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                            else if (serviceName2WithoutId.ToLower().StartsWith("service:"))
                            {
                                servName = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                            else if (serviceName2WithoutId.ToLower().StartsWith("adminuser:") || serviceName2WithoutId.ToLower().StartsWith("adminusername:") || serviceName2WithoutId.ToLower().StartsWith("adminusid:"))
                            {
                                adminUserName = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                            else if (serviceName2WithoutId.ToLower().StartsWith("adminpassword:") || serviceName2WithoutId.ToLower().StartsWith("adminpwd:"))
                            {
                                adminPassword = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                            else if (serviceName2WithoutId.ToLower().StartsWith("user:") || serviceName2WithoutId.ToLower().StartsWith("username:") || serviceName2WithoutId.ToLower().StartsWith("usid:"))
                            {
                                user = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                            else if (serviceName2WithoutId.ToLower().StartsWith("password:") || serviceName2WithoutId.ToLower().StartsWith("pwd:"))
                            {
                                password = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                            else if (serviceName2WithoutId.ToLower().StartsWith("description:"))
                            {
                                description = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                            else if (serviceName2WithoutId.ToLower().StartsWith("email:"))
                            {
                                email = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                            else if (serviceName2WithoutId.ToLower().StartsWith("type:"))
                            {
                                type = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                            else if (serviceName2WithoutId.ToLower().StartsWith("isadmin:") || serviceName2WithoutId.ToLower().StartsWith("admin:"))
                            {
                                admin = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                            else if (serviceName2WithoutId.ToLower().StartsWith("changepassword:") || serviceName2WithoutId.ToLower().StartsWith("changepwd:"))
                            {
                                changePwd = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                            else if (serviceName2WithoutId.ToLower().StartsWith("language:"))
                            {
                                language = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                            else if (serviceName2WithoutId.ToLower().StartsWith("2fa:"))
                            {
                                _2FA = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                        }
                        // servName is set only by this case's "service:" option; otherwise it
                        // keeps its empty initial value.
                        planet.SiteSetupUser(servName, adminUserName, adminPassword, userMode, user, password, description, email, type, admin, changePwd, _2FA, language, group);
                        break;
                    case "/companyset":
                        string usidc = "";
                        string pwdc = "";
                        // Only the fields for options actually given are filled on the new company
                        // item. "fax:" and "mobile:" both fill fax.
                        galrarix.Schema.Company.Item company = new galrarix.Schema.Company.Item();
                        for (x = 1; x < args.Length; x++)
                        {
                            serviceName2WithoutId = Strings.CodeGroomQuotesOut(args[x].Trim());
                            if (serviceName2WithoutId.ToLower().StartsWith("name:") || serviceName2WithoutId.ToLower().StartsWith("company:"))
                            {
                                company.companyName = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                            else if (serviceName2WithoutId.ToLower().StartsWith("address1:"))
                            {
                                company.address1 = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                            else if (serviceName2WithoutId.ToLower().StartsWith("address2:"))
                            {
                                company.address2 = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                            else if (serviceName2WithoutId.ToLower().StartsWith("city:"))
                            {
                                company.city = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                            else if (serviceName2WithoutId.ToLower().StartsWith("postcode:"))
                            {
                                company.postCode = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                            else if (serviceName2WithoutId.ToLower().StartsWith("state:"))
                            {
                                company.state = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                            else if (serviceName2WithoutId.ToLower().StartsWith("country:"))
                            {
                                company.country = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                            else if (serviceName2WithoutId.ToLower().StartsWith("phone:"))
                            {
                                company.phone = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                            else if (serviceName2WithoutId.ToLower().StartsWith("fax:") || serviceName2WithoutId.ToLower().StartsWith("mobile:"))
                            {
                                company.fax = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                            else if (serviceName2WithoutId.ToLower().StartsWith("email:"))
                            {
                                company.email = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                            else if (serviceName2WithoutId.ToLower().StartsWith("website:") || serviceName2WithoutId.ToLower().StartsWith("web:"))
                            {
                                company.webSite = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                            else if (serviceName2WithoutId.ToLower().StartsWith("user:") || serviceName2WithoutId.ToLower().StartsWith("username:") || serviceName2WithoutId.ToLower().StartsWith("usid:"))
                            {
                                usidc = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                            else if (serviceName2WithoutId.ToLower().StartsWith("password:") || serviceName2WithoutId.ToLower().StartsWith("pwd:"))
                            {
                                pwdc = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                        }

                        // This case parses no "service:" option, so servName is always passed as
                        // its empty initial value.
                        planet.SiteSetupCompanySet(servName, usidc, pwdc, company);

                        break;
                    case "/import":
                        string fileName1 = "";
                        string usid2 = "";
                        string pwd2 = "";
                        string mode2 = "";
                        // Options start at args[1]. A repeated option keeps its last value, and
                        // arguments that match no prefix are ignored.
                        for (x = 1; x < args.Length; x++)
                        {
                            serviceName1WithoutId = Strings.CodeGroomQuotesOut(args[x].Trim());
                            if (serviceName1WithoutId.ToLower().StartsWith("file:"))
                            {
                                fileName1 = Strings.MidZ(serviceName1WithoutId, serviceName1WithoutId.IndexOf(":") + 1, serviceName1WithoutId.Length).Trim();
                            }
                            else if (serviceName1WithoutId.ToLower().StartsWith("mode:"))
                            {
                                mode2 = Strings.MidZ(serviceName1WithoutId, serviceName1WithoutId.IndexOf(":") + 1, serviceName1WithoutId.Length).Trim();
                            }
                            else if (serviceName1WithoutId.ToLower().StartsWith("service:"))
                            {
                                servName = Strings.MidZ(serviceName1WithoutId, serviceName1WithoutId.IndexOf(":") + 1, serviceName1WithoutId.Length).Trim();
                            }
                            else if (serviceName1WithoutId.ToLower().StartsWith("user:") || serviceName1WithoutId.ToLower().StartsWith("username:") || serviceName1WithoutId.ToLower().StartsWith("usid:"))
                            {
                                usid2 = Strings.MidZ(serviceName1WithoutId, serviceName1WithoutId.IndexOf(":") + 1, serviceName1WithoutId.Length).Trim();
                            }
                            else if (serviceName1WithoutId.ToLower().StartsWith("password:") || serviceName1WithoutId.ToLower().StartsWith("pwd:"))
                            {
                                pwd2 = Strings.MidZ(serviceName1WithoutId, serviceName1WithoutId.IndexOf(":") + 1, serviceName1WithoutId.Length).Trim();
                            }
                        }
                        planet.ImportFile(fileName1, servName, mode2, usid2, pwd2);
                        break;
                    case "/writeback":
                        Log.sourceApplication = Log.sourceApplication + ".Writeback";
                        string inputFile = "";
                        string outputFile = "";
                        string superfield = "";
                        string tableName = "";
                        string mode3 = "";
                        string header = "";
                        string usid3 = "";
                        string pwd3 = "";
                        // header is "yes" unless a "header:" option changes it.
                        header = "yes";
                        var filtersWithomitId1 = new List<string>();
                        // Options are read only when at least two arguments follow the command,
                        // starting at args[1]. The first argument that matches no prefix becomes
                        // outputFile if none is set yet, but a later "outputfile:" still
                        // overwrites it: "/writeback out1.csv outputfile:out2.csv" writes to
                        // "out2.csv".
                        if (args.Length > 2)
                        {
                            for (x = 1; x < args.Length; x++)
                            {
                                serviceName1WithoutId = Strings.CodeGroomQuotesOut(args[x].Trim());
                                if (serviceName1WithoutId.ToLower().StartsWith("filter:"))
                                {
                                    serviceName1WithoutId = Strings.MidZ(serviceName1WithoutId, serviceName1WithoutId.IndexOf(":") + 1, serviceName1WithoutId.Length).Trim();
                                    filtersWithomitId1.Add(serviceName1WithoutId);
                                }
                                else if (serviceName1WithoutId.ToLower().StartsWith("inputfile:"))
                                {
                                    inputFile = Strings.MidZ(serviceName1WithoutId, serviceName1WithoutId.IndexOf(":") + 1, serviceName1WithoutId.Length).Trim();
                                }
                                else if (serviceName1WithoutId.ToLower().StartsWith("outputfile:"))
                                {
                                    outputFile = Strings.MidZ(serviceName1WithoutId, serviceName1WithoutId.IndexOf(":") + 1, serviceName1WithoutId.Length).Trim();
                                }
                                else if (serviceName1WithoutId.ToLower().StartsWith("mode:"))
                                {
                                    mode3 = Strings.MidZ(serviceName1WithoutId, serviceName1WithoutId.IndexOf(":") + 1, serviceName1WithoutId.Length).Trim();
                                }
                                else if (serviceName1WithoutId.ToLower().StartsWith("header:"))
                                {
                                    header = Strings.MidZ(serviceName1WithoutId, serviceName1WithoutId.IndexOf(":") + 1, serviceName1WithoutId.Length).Trim();
                                }
                                else if (serviceName1WithoutId.ToLower().StartsWith("superfield:"))
                                {
                                    superfield = Strings.MidZ(serviceName1WithoutId, serviceName1WithoutId.IndexOf(":") + 1, serviceName1WithoutId.Length).Trim();
                                }
                                else if (serviceName1WithoutId.ToLower().StartsWith("service:"))
                                {
                                    servName = Strings.MidZ(serviceName1WithoutId, serviceName1WithoutId.IndexOf(":") + 1, serviceName1WithoutId.Length).Trim();
                                }
                                else if (serviceName1WithoutId.ToLower().StartsWith("product:"))
                                {
                                    // The "product:" value goes into processCoreAssemblyFileName,
                                    // which WritebackExecute receives in fourth position.
                                    processCoreAssemblyFileName = Strings.MidZ(serviceName1WithoutId, serviceName1WithoutId.IndexOf(":") + 1, serviceName1WithoutId.Length).Trim();
                                }
                                else if (serviceName1WithoutId.ToLower().StartsWith("table:"))
                                {
                                    tableName = Strings.MidZ(serviceName1WithoutId, serviceName1WithoutId.IndexOf(":") + 1, serviceName1WithoutId.Length).Trim();
                                }
                                else if (serviceName1WithoutId.ToLower().StartsWith("user:") || serviceName1WithoutId.ToLower().StartsWith("username:") || serviceName1WithoutId.ToLower().StartsWith("usid:"))
                                {
                                    usid3 = Strings.MidZ(serviceName1WithoutId, serviceName1WithoutId.IndexOf(":") + 1, serviceName1WithoutId.Length).Trim();
                                }
                                else if (serviceName1WithoutId.ToLower().StartsWith("password:") || serviceName1WithoutId.ToLower().StartsWith("pwd:"))
                                {
                                    pwd3 = Strings.MidZ(serviceName1WithoutId, serviceName1WithoutId.IndexOf(":") + 1, serviceName1WithoutId.Length).Trim();
                                }
                                else if (outputFile.Length == 0)
                                {
                                    outputFile = args[x].Replace("\"", "").Trim();
                                }
                            }
                        }
                        planet.WritebackExecute(inputFile, outputFile, servName, processCoreAssemblyFileName, tableName, superfield, mode3, header, filtersWithomitId1, usid3, pwd3);
                        break;
                    case "/reportrows":
                    case "/reportrow":
                        Log.sourceApplication = Log.sourceApplication + ".ReportRows";
                        planet.WindowQueryReportRows();
                        break;
                    case "/formdesigner":
                        Log.sourceApplication = Log.sourceApplication + ".FormDesigner";
                        planet.WindowFormDesigner();
                        break;
                    case "/scheduler":
                    case "/schedule":
                        Log.sourceApplication = Log.sourceApplication + ".Scheduler";
                        string taskName = "";
                        string scheduleService = "";
                        bool runAsAdmin = false;
                        bool setToNotLogon = false;
                        try
                        {
                            // The "service:" value is stored in taskName and the "task:" value in
                            // scheduleService, and WindowScheduler receives them in that order.
                            // runasadmin and setnologon go through Data.IsYes and default to
                            // false. Parse errors are swallowed and the window still opens.
                            for (x = 1; x < args.Length; x++)
                            {
                                serviceName1WithoutId = Strings.CodeGroomQuotesOut(args[x].Trim());
                                if (serviceName1WithoutId.ToLower().StartsWith("service:"))
                                {
                                    taskName = Strings.MidZ(serviceName1WithoutId, serviceName1WithoutId.IndexOf(":") + 1, serviceName1WithoutId.Length).Trim();
                                }
                                else if (serviceName1WithoutId.ToLower().StartsWith("task:"))
                                {
                                    scheduleService = Strings.MidZ(serviceName1WithoutId, serviceName1WithoutId.IndexOf(":") + 1, serviceName1WithoutId.Length).Trim();
                                }
                                else if (serviceName1WithoutId.ToLower().StartsWith("runasadmin:"))
                                {
                                    runAsAdmin = Data.IsYes(Strings.MidZ(serviceName1WithoutId, serviceName1WithoutId.IndexOf(":") + 1, serviceName1WithoutId.Length).Trim());
                                }
                                else if (serviceName1WithoutId.ToLower().StartsWith("setnologon:"))
                                {
                                    setToNotLogon = Data.IsYes(Strings.MidZ(serviceName1WithoutId, serviceName1WithoutId.IndexOf(":") + 1, serviceName1WithoutId.Length).Trim());
                                }
                            }
                        }
                        catch
                        {
                        }

                        planet.WindowScheduler(taskName, scheduleService, runAsAdmin, setToNotLogon);
                        break;
                    case "/task":
                        // args[1], with quotes removed, is the default task, and a "task:" option
                        // overwrites it. Because the loop also starts at args[1], that argument is
                        // parsed as an option too: "/task task:Nightly" first sets "task:Nightly"
                        // and then "Nightly".
                        processCoreAssemblyFileName = args[1].Replace("\"", "").Trim();
                        servName = "";
                        string taskUser = "";
                        string taskPassword = "";
                        string dynamicConnectionValue = "";
                        bool decodeValues = false;
                        string sourceApplication = "";
                        string scheduleResult = "";
                        string paramFileName;
                        // Each argument is optionally URL-decoded and then matched against the
                        // prefixes in order. The order matters: an argument such as "user:a=b" is
                        // taken as the user before the "=" branch is reached.
                        for (x = 1; x < args.Length; x++)
                        {
                            serviceName1WithoutId = Strings.CodeGroomQuotesOut(args[x].Trim());
                            // decodeValues is read before this argument's own "encode:" check, so
                            // "encode:url" affects only the arguments after it. Any other
                            // "encode:" value turns decoding off again.
                            if (decodeValues == true)
                            {
                                serviceName1WithoutId = Strings.UrlDecode(serviceName1WithoutId);
                            }
                            if (serviceName1WithoutId.ToLower().StartsWith("encode:"))
                            {
                                if (serviceName1WithoutId.ToLower().StartsWith("encode:url"))
                                {
                                    decodeValues = true;
                                }
                                else
                                {
                                    decodeValues = false;
                                }
                            }

                            if (serviceName1WithoutId.ToLower().StartsWith("task:"))
                            {
                                processCoreAssemblyFileName = Strings.MidZ(serviceName1WithoutId, serviceName1WithoutId.IndexOf(":") + 1, serviceName1WithoutId.Length).Trim();
                            }
                            else if (serviceName1WithoutId.ToLower().StartsWith("service:"))
                            {
                                servName = Strings.MidZ(serviceName1WithoutId, serviceName1WithoutId.IndexOf(":") + 1, serviceName1WithoutId.Length).Trim();
                            }
                            else if (serviceName1WithoutId.ToLower().StartsWith("executemode:"))
                            {
                                scheduleResult = Strings.MidZ(serviceName1WithoutId, serviceName1WithoutId.IndexOf(":") + 1, serviceName1WithoutId.Length).Trim();
                            }
                            else if (serviceName1WithoutId.ToLower().StartsWith("user:") || serviceName1WithoutId.ToLower().StartsWith("userid:") || serviceName1WithoutId.ToLower().StartsWith("username:") || serviceName1WithoutId.ToLower().StartsWith("usid:"))
                            {
                                taskUser = Strings.MidZ(serviceName1WithoutId, serviceName1WithoutId.IndexOf(":") + 1, serviceName1WithoutId.Length).Trim();
                            }
                            else if (serviceName1WithoutId.ToLower().StartsWith("password:") || serviceName1WithoutId.ToLower().StartsWith("pwd:"))
                            {
                                taskPassword = Strings.MidZ(serviceName1WithoutId, serviceName1WithoutId.IndexOf(":") + 1, serviceName1WithoutId.Length).Trim();
                            }
                            else if (serviceName1WithoutId.ToLower().StartsWith("language:") || serviceName1WithoutId.ToLower().StartsWith("lang:"))
                            {
                                sourceApplication = Strings.MidZ(serviceName1WithoutId, serviceName1WithoutId.IndexOf(":") + 1, serviceName1WithoutId.Length).Trim();
                                // An empty language value leaves planet._languageCode unchanged.
                                // This local named sourceApplication is unrelated to
                                // Log.sourceApplication.
                                if (sourceApplication.Length > 0)
                                {
                                    planet._languageCode = sourceApplication;
                                }
                            }
                            else if (serviceName1WithoutId.StartsWith("paramFile:"))
                            {
                                // This prefix is matched case-sensitively, unlike most options.
                                // The file name itself may be given as Base64 of UTF-8 text after
                                // "_Base64:".
                                paramFileName = Strings.MidZ(serviceName1WithoutId, serviceName1WithoutId.IndexOf(":") + 1, serviceName1WithoutId.Length).Trim();
                                if (paramFileName.StartsWith("_Base64:"))
                                {
                                    paramFileName = Encoding.UTF8.GetString(Convert.FromBase64String(Strings.ReplaceFirst(paramFileName, "_Base64:", "")));
                                }

                                // The parameter file is read and then deleted, so it can be used
                                // only once. A missing file throws to the outer catch, which sets
                                // exit code -99.
                                serviceName1WithoutId = File.ReadAllText(paramFileName);
                                File.Delete(paramFileName);
                                // The content is "_Base64Zip:" followed by Base64 of compressed
                                // UTF-8 text. After decompression, the first and the last double
                                // quote are removed, and each quote-space-quote between values
                                // becomes a tab: "a=1" "b=2" becomes a=1" "b=2 and then a=1, a
                                // tab, and b=2.
                                serviceName1WithoutId = Strings.ReplaceLast(Strings.ReplaceFirst(Encoding.UTF8.GetString(Zip.DecompressMemory(Convert.FromBase64String(Strings.ReplaceFirst(serviceName1WithoutId, "_Base64Zip:", "")))), "\"", ""), "\"", "");
                                // This assignment replaces any pairs collected earlier rather than
                                // adding to them; pairs given after it are appended with a leading
                                // tab.
                                dynamicConnectionValue = serviceName1WithoutId.Replace("\" \"", "\t");
                            }
                            else if (serviceName1WithoutId.StartsWith("_Base64Zip:"))
                            {
                                // Same decoding as for the parameter file, except that the payload
                                // is the argument itself.
                                serviceName1WithoutId = Strings.ReplaceLast(Strings.ReplaceFirst(Encoding.UTF8.GetString(Zip.DecompressMemory(Convert.FromBase64String(Strings.ReplaceFirst(serviceName1WithoutId, "_Base64Zip:", "")))), "\"", ""), "\"", "");
                                dynamicConnectionValue = serviceName1WithoutId.Replace("\" \"", "\t");
                            }
                            else if (serviceName1WithoutId.ToLower().Contains("="))
                            {
                                // Any remaining argument containing "=" is a name=value pair.
                                // Tabs, line feeds and carriage returns inside it are replaced
                                // with the markers "[_!sTab]", "[_!sN]" and "[_!sR]", because a
                                // tab separates the pairs in the combined string.
                                if (serviceName1WithoutId.Contains(Constants.vbTab))
                                {
                                    serviceName1WithoutId = serviceName1WithoutId.Replace(Constants.vbTab, "[_!sTab]");
                                }

                                if (serviceName1WithoutId.Contains(Constants.vbLf))
                                {
                                    serviceName1WithoutId = serviceName1WithoutId.Replace(Constants.vbLf, "[_!sN]");
                                }

                                if (serviceName1WithoutId.Contains(Constants.vbCr))
                                {
                                    serviceName1WithoutId = serviceName1WithoutId.Replace(Constants.vbCr, "[_!sR]");
                                }

                                // Each pair is appended after a tab, so the result starts with a
                                // tab: the pairs "a=1" and then "b=2" give tab, a=1, tab, b=2.
                                // TrimStart removes only the pair's leading whitespace.
                                dynamicConnectionValue = dynamicConnectionValue + Constants.vbTab + serviceName1WithoutId.TrimStart();
                            }
                        }

                        // scheduleResult carries the "executemode:" value.
                        planet.SchedulerTask(processCoreAssemblyFileName, servName, taskUser, taskPassword, scheduleResult, dynamicConnectionValue);
                        break;
                    case "/sellarenlisedquery":
                    case "/sellarenlizedquery":
                    case "/mq":
                        Log.sourceApplication = Log.sourceApplication + ".SellarenlisedQuery";
                        planet.WindowSellarenlisedQuery();
                        break;
                    case "/mqdatabaserefresh":
                        Log.sourceApplication = Log.sourceApplication + ".SellarenlisedQuery";
                        // args[1], with quotes removed, is the default database, and a "database:"
                        // option overwrites it. args[1] is also parsed as an option, because the
                        // loop starts at 1.
                        string fileName = args[1].Replace("\"", "").Trim();
                        servName = "";
                        string processUsername = "";
                        string processState = "";
                        for (x = 1; x < args.Length; x++)
                        {
                            serviceName2WithoutId = Strings.CodeGroomQuotesOut(args[x].Trim());
                            if (serviceName2WithoutId.ToLower().StartsWith("database:"))
                            {
                                fileName = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                            else if (serviceName2WithoutId.ToLower().StartsWith("service:"))
                            {
                                servName = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                            else if (serviceName2WithoutId.ToLower().StartsWith("user:") || serviceName2WithoutId.ToLower().StartsWith("username:") || serviceName2WithoutId.ToLower().StartsWith("usid:"))
                            {
                                processUsername = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                            else if (serviceName2WithoutId.ToLower().StartsWith("password:") || serviceName2WithoutId.ToLower().StartsWith("pwd:"))
                            {
                                // The password value is stored in processState and passed in the
                                // fourth position of SellarenlisedDbRefresh.
                                processState = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                        }
                        // processUsername and processState are passed after fileName and servName.
                        planet.SellarenlisedDbRefresh(fileName, servName, processUsername, processState);
                        break;
                    case "/mqtablerefresh":
                        Log.sourceApplication = Log.sourceApplication + ".SellarenlisedQuery";
                        // Same pattern for tables: args[1] is the default table name, and "table:"
                        // overrides it.
                        tableName = args[1].Replace("\"", "").Trim();
                        servName = "";
                        string dbName = "";
                        string tableusid = "";
                        string tablepwd = "";
                        // "option:" and "options:" fill the same value.
                        string tableoption = "";
                        for (x = 1; x < args.Length; x++)
                        {
                            serviceName2WithoutId = Strings.CodeGroomQuotesOut(args[x].Trim());
                            if (serviceName2WithoutId.ToLower().StartsWith("table:"))
                            {
                                tableName = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                            else if (serviceName2WithoutId.ToLower().StartsWith("database:"))
                            {
                                dbName = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                            else if (serviceName2WithoutId.ToLower().StartsWith("service:"))
                            {
                                servName = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                            else if (serviceName2WithoutId.ToLower().StartsWith("user:") || serviceName2WithoutId.ToLower().StartsWith("username:") || serviceName2WithoutId.ToLower().StartsWith("usid:"))
                            {
                                tableusid = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                            else if (serviceName2WithoutId.ToLower().StartsWith("password:") || serviceName2WithoutId.ToLower().StartsWith("pwd:"))
                            {
                                tablepwd = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                            else if (serviceName2WithoutId.ToLower().StartsWith("option:") || serviceName2WithoutId.ToLower().StartsWith("options:"))
                            {
                                tableoption = Strings.MidZ(serviceName2WithoutId, serviceName2WithoutId.IndexOf(":") + 1, serviceName2WithoutId.Length).Trim();
                            }
                        }
                        // dbName comes first in the call, even though the table name is the
                        // positional argument.
                        planet.SellarenlisedTableRefresh(dbName, tableName, servName, tableusid, tablepwd, tableoption);
                        break;
                    case "/filtermap":
                    case "/filtermapping":
                        Log.sourceApplication = Log.sourceApplication + ".FilterMapping";
                        planet.WindowFilterMapping();
                        break;
                    case "/securityrole":
                    case "/securityroles":
                        Log.sourceApplication = Log.sourceApplication + ".SecurityRoles";
                        planet.WindowSecurityRole();
                        break;
                    case "/dashpage":
                    case "/dashboardpage":
                    case "/dashboard":
                        Log.sourceApplication = Log.sourceApplication + ".DashboardPage";
                        planet.WindowDashboardPages();
                        break;
                    case "/publisher":
                    case "/querypublish":
                        Log.sourceApplication = Log.sourceApplication + ".QueryPublish";
                        planet.WindowQueryPublisher();
                        break;
                    case "/publishercache":
                        Log.sourceApplication = Log.sourceApplication + ".QueryPublish";
                        // args[1] is required. args[2] and args[3] are optional positional
                        // parameters and mode, read inside a try so that a failure there leaves
                        // them empty.
                        processFileName = args[1].Replace("\"", "").Trim();
                        string processParams = "";
                        string processMode = "";
                        try
                        {
                            if (args.Length > 2)
                            {
                                processParams = args[2].Replace("\"", "").Trim();
                            }

                            if (args.Length > 3)
                            {
                                processMode = args[3].Replace("\"", "").Trim();
                            }
                        }
                        catch
                        {
                        }

                        // The last argument is true here and false for /getwebpage, which
                        // otherwise reads the same positions.
                        planet.WebContentGet(processFileName, processParams, processMode, true);
                        break;
                    case "/getwebpage":
                        Log.sourceApplication = Log.sourceApplication + ".REST";
                        processFileName = args[1].Replace("\"", "").Trim();
                        processParams = "";
                        processMode = "";
                        if (args.Length > 2)
                        {
                            processParams = args[2].Replace("\"", "").Trim();
                        }

                        if (args.Length > 3)
                        {
                            processMode = args[3].Replace("\"", "").Trim();
                        }

                        planet.WebContentGet(processFileName, processParams, processMode, false);
                        break;
                    case "/customtables":
                    case "/customtable":
                        // This case uses the ".QueryPublish" log suffix.
                        Log.sourceApplication = Log.sourceApplication + ".QueryPublish";
                        planet.CustomTable();
                        break;
                    case "/querytester":
                        Log.sourceApplication = Log.sourceApplication + ".QueryTester";
                        planet.WindowQueryTest();
                        break;
                    case "/studio":
                        Log.sourceApplication = Log.sourceApplication + ".Studio";
                        planet.WindowStudio();
                        break;
                    case "/sitesetup":
                    case "/serversetup":
                        Log.sourceApplication = Log.sourceApplication + ".SiteSetup";
                        planet.WindowSiteSetup();
                        break;
                    case "/clientsetup":
                        Log.sourceApplication = Log.sourceApplication + ".ClientSetup";
                        planet.WindowClientSetup();
                        break;
                    case "/metadatainstaller":
                    case "/datamodelinstaller":
                        Log.sourceApplication = Log.sourceApplication + ".DataModelInstaller";
                        // Both flags are false here and both true for the force-recompile command
                        // below.
                        planet.WindowMetadataSetup(false, false);
                        break;
                    case "/datamodelinstallerforcerecompile":
                        Log.sourceApplication = Log.sourceApplication + ".DataModelInstallerForceRecompile";
                        planet.WindowMetadataSetup(true, true);
                        break;
                    case "/connectionlocalset":
                        Log.sourceApplication = Log.sourceApplication + ".ConnectionLocalSet";
                        // These connection commands receive the full args, which are still intact
                        // here because the /connection handling above skips these two names.
                        planet.ConnectionLocalSet(args);
                        break;
                    case "/connectionlocalpresent":
                        Log.sourceApplication = Log.sourceApplication + ".ConnectionLocalPresent";
                        planet.ConnectionLocalPresent(args);
                        break;
                    case "/remoteconnectionset":
                        Log.sourceApplication = Log.sourceApplication + ".RemoteConnectionSet";
                        planet.RemoteConnectionSet(args);
                        break;
                    case "/serviceconnectionset":
                        Log.sourceApplication = Log.sourceApplication + ".ServiceConnectionSet";
                        planet.ServiceConnectionSet(args);
                        break;
                    case "/productsettingsset":
                        Log.sourceApplication = Log.sourceApplication + ".ProductSettingsSet";
                        planet.SiteSetupProductSettingsSet(args);
                        break;
                    case "/compile":
                        Log.sourceApplication = Log.sourceApplication + ".Compile";
                        // Compile's return value becomes the process exit code: 0, -7 or -9.
                        Environment.ExitCode = Compile(args);
                        break;
                    case "/compilecheck":
                        Log.sourceApplication = Log.sourceApplication + ".CompileCheck";
                        // A passing check gives exit code 0 and a failing one -1.
                        if (planet.WindowCompileCheck())
                        {
                            Environment.ExitCode = 0;
                        }
                        else
                        {
                            Environment.ExitCode = -1;
                        }

                        break;
                    case "/compileall":
                        Log.sourceApplication = Log.sourceApplication + ".CompileAll";
                        // The result of CompileAll is not reflected in the exit code.
                        planet.CompileAll();
                        break;
                    case "/solution":
                        Log.sourceApplication = Log.sourceApplication + ".Solution";
                        // args[1] to args[3] are required: the assembly, the process name and the
                        // instance id, which Data.ValGuid converts. A missing one throws to the
                        // outer catch.
                        processCoreAssemblyFileName = args[1].Trim();
                        processFileName = args[2].Trim();
                        idInstance = Data.ValGuid(args[3].Trim());
                        if (planet.SolutionExecute(processCoreAssemblyFileName, processFileName, idInstance))
                        {
                            // its good
                        }
                        else
                        {
                            Environment.ExitCode = -1;
                        }

                        break;
                    case "/solutionwindow":
                        Log.sourceApplication = Log.sourceApplication + ".SolutionMenu";
                        planet.WindowSolutionMenu();
                        break;
                    case "/processclientside":
                    case "/processserverside":
                        Log.sourceApplication = Log.sourceApplication + ".ProcessServerSide";
                        processCoreAssemblyFileName = args[1].Trim();
                        processFileName = args[2].Trim();
                        // args[1] to args[4] are required. args[5] and args[6] are optional, and
                        // "user:", "pwd:" or "password:" are removed wherever they occur in that
                        // text, not only at the start.
                        servName = args[3].Trim();
                        string source = args[4].Trim();
                        string adminUser = "";
                        string adminPwd = "";
                        try
                        {
                            if (args.Length > 5)
                            {
                                adminUser = args[5].Replace("\"", "").Trim().Replace("user:", "");
                            }

                            if (args.Length > 6)
                            {
                                adminPwd = args[6].Replace("\"", "").Trim().Replace("pwd:", "").Replace("password:", "");
                            }
                        }
                        catch
                        {
                        }

                        // The server-side flag comes from the command text: true for
                        // "/processserverside", false for "/processclientside".
                        if (planet.ProcessExecute(processCoreAssemblyFileName, processFileName, servName, source, arg1.ToLower().Contains("serverside"), adminUser, adminPwd))
                        {
                            // its good
                        }
                        else
                        {
                            Environment.ExitCode = -1;
                        }

                        break;
                    case "/instancemanagement":
                        Log.sourceApplication = Log.sourceApplication + ".InstanceManagement";
                        // Passes the full args array.
                        planet.WindowInstanceManagement(args);
                        break;
                    case "/testall":
                        // Unlike most cases, /testall appends no log suffix. A failure sets exit
                        // code -1.
                        if (planet.WindowTestAll())
                        {
                            // its good
                        }
                        else
                        {
                            Environment.ExitCode = -1;
                        }

                        break;
                    case "/testperformance":
                        Log.sourceApplication = Log.sourceApplication + ".TestPerformance";
                        // Same pattern as /testall, with the ".TestPerformance" suffix added
                        // first.
                        if (planet.WindowTestPerformance())
                        {
                            // its good
                        }
                        else
                        {
                            Environment.ExitCode = -1;
                        }

                        break;
                    case "/systemproperties":
                        Log.sourceApplication = Log.sourceApplication + ".SystemProperties";
                        planet.WindowSystemProperties();
                        break;
                    case "/excelexport":
                        Log.sourceApplication = Log.sourceApplication + ".ExcelConvert";
                        // The export receives all remaining arguments.
                        planet.ExcelExport(args);
                        break;
                    
                    case "/menu":
                    default:
                        // "/menu", unknown commands, an empty command and unmapped or missing file
                        // paths all open the menu with the remaining args.
                        planet.WindowMenu(args);
                        break;
                }
            }
            catch (Exception ex)
            {
                // The error text includes arg1, which holds the command or file path being handled
                // when the failure happened.
                Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message + "\r\n" + arg1);
                // -99 differs from the -1, -7 and -9 set elsewhere, so an exception escaping a
                // case can be told apart by its code.
                Environment.ExitCode = -99;
                return false;
            }

            // Reached for every command that finishes without an escaping exception, even when the
            // exit code was set to -1 or -7.
            return true;
        }
        /// <summary>
        /// Compiles the project named in args[1], logging to the file named in args[2]. It returns
        /// 0 on success, -7 when CompileProject reports failure, and -9 when anything throws,
        /// including missing arguments. Logging is switched to errors plus all SQL, written to file
        /// and console, before any work starts, and nothing here switches it back.
        /// </summary>
        public int Compile(string[] args)
        {
            int functionReturnValue;
            string projectOutputFile = "";
            string logFile = "";
            Log.mode = galrarix.Debug.Mode.ErrorAndAllSQLToFileAndConsole;
            try
            {
                projectOutputFile = args[1].Trim();
                logFile = args[2].Trim();

                // A scripting Main, separate from the application Main that Execute uses.
                Library.Scripting.Main planet = new Library.Scripting.Main();
                if (planet.CompileProject(projectOutputFile, logFile))
                {
                    functionReturnValue = 0;  // its good
                }
                else
                {
                    functionReturnValue = -7;  // failed
                }
            }
            catch (Exception ex)
            {
                // The error text includes both paths, which are still empty if the failure came
                // from reading args.
                Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message + "\r\n" + "project file=" + projectOutputFile + "\r\n" + "Log file=" + logFile);
                functionReturnValue = -9;  // some internal error
            }

            return functionReturnValue;
        }

        /// <summary>
        /// Empty means there is no per-user override. Only UserProfileInstanceOverridesCheck sets
        /// it, and Execute reads it to decide whether a /instance: argument is applied.
        /// </summary>
        private string _userProfileInstanceOverride = "";
    }
}
