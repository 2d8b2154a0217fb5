/*
 * Runs the script-based actions of a scheduled task: Node.js, PowerShell, server-side JavaScript
 * in a Jint engine, and SQL. Each executor returns false with a message in errorMessage instead of
 * throwing. Each treats the action's arguments as the script, expands the task's resource links,
 * and inlines up to 100 file markers after resolving their paths and parameters. Node.js writes
 * the result into a per-action temp folder before starting node. JavaScript runs under a
 * ManagementPool entry, and SQL goes to a product database or to a standard connection template
 * whose properties come from the action parameters. AuthRef values are resolved through shared
 * authentication names.
 */
using galrarix.Connection;
using galrarix.Library;
using galrarix.Library.JintExtend;
using galrarix.Schema;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace galrarix.Scheduler
{
    public partial class TaskExecute
    {
        /// <summary>
        /// Builds a Node.js program in a temp folder and runs it with node. The arguments text
        /// becomes App.js, or becomes TaskConfig.js when the media resource supplies an App.js of
        /// its own. Returns true with an empty message when there is nothing to run. Returns false
        /// when any step fails or when ShellWithErrors returns text.
        /// </summary>
        public bool ExecuteNodeJs(TaskExecuteState state, out string errorMessage)
        {
            errorMessage = "";

            try
            {
                string script = state.actionItem.arguments;
                string MediaFile = state.actionItem.media.Trim();

                // A script made only of whitespace counts as empty because it is groomed and
                // trimmed first. An empty script with no media is a successful no-op.
                if (Strings.GroomWhiteSpace(script).Trim().Length == 0 && MediaFile.Length == 0)
                    return true;

                //FILE REFERENCE   <file=P:\Temp\Download.json>
                try
                {
                    // A false result aborts with the resolver's message. An exception thrown by
                    // the resolver is swallowed and processing goes on with the script as it
                    // stands.
                    if (!state.taskItem.resources.ResolveResourceLinks(ref script, out errorMessage))
                        return false;
                }
                catch
                {
                }
                if (script.Contains("<file="))
                {
                    string Block;
                    string filebody;

                    // Caps expansion at 100 markers. FindBlock is called on the updated script
                    // each pass, so markers brought in by an inlined file are found on later
                    // passes and count toward the same cap. Markers beyond the cap stay in the
                    // script as plain text.
                    for (int x = 0; x < 100; x++)
                    {
                        if (!Strings.FindBlock("<file=", ">", ref script, out Block, out filebody))
                            break;

                        string fileNameTry = filebody.Trim();
                        // The resolved name comes back through the ref argument. A failure aborts,
                        // and the message combines the path with the resolver's own message.
                        if (!ResolveFilePath(state, "", ref fileNameTry, out errorMessage))
                        {
                            errorMessage = "Invalid file path reference in NodeJs script " + fileNameTry + "\r\n" + errorMessage;
                            return false;
                        }

                        //variable within file does not exist so remove file reference
                        if (fileNameTry.Trim().Length == 0)
                        {
                            // Replace removes every identical copy of the marker, so a repeated
                            // reference to an empty path disappears in one pass.
                            script = script.Replace(Block, "");
                            continue;
                        }

                        try
                        {
                            // Checking existence here gives a specific "not found" message instead
                            // of the generic read failure in the catch below.
                            if (!File.Exists(fileNameTry))
                            {
                                errorMessage = "NodeJs file ref path not found " + fileNameTry;
                                return false;
                            }
                            string scriptNew = File.ReadAllText(fileNameTry);
                            // Parameters are resolved only in the inlined file's text. The main
                            // script's own text is not parameter-resolved in this method.
                            if (!state.ResolveParmComb(ref scriptNew, false, out errorMessage))
                            {
                                errorMessage = "Invalid parameter in NodeJs script in file " + fileNameTry + "\r\n" + errorMessage;
                                return false;
                            }

                            // Every identical copy of the marker takes the same content, so a file
                            // referenced twice is read once.
                            script = script.Replace(Block, scriptNew);
                        }
                        catch (Exception ex)
                        {
                            errorMessage = "Failed to read NodeJs script external file " + fileNameTry + " Error:" + ex.Message;
                            return false;
                        }
                    }
                }
                string folder = "";
                // Builds the path Scheduler\NodeJs\<task codeUnique>\<groomed action code>\ under
                // the app's temp folder. Each action of each task therefore works in its own
                // folder.
                folder = Files.TempFolderGet(App.instance.idNo, true, "Scheduler\\NodeJs\\" + state.taskItem.codeUnique + "\\" + galrarix.Library.Strings.CodeGroomForInvalidChars(state.actionItem.code) + "\\");
                if (Strings.GroomWhiteSpace(script).Trim().Length > 0)
                {
                    // A script that still contains "{_", "{*" or "{%" gets a further subfolder
                    // named by the first seven characters of a new GUID. Such runs therefore do
                    // not share the per-action folder.
                    if (script.Contains("{_") || script.Contains("{*") || script.Contains("{%"))
                    {
                        folder += Strings.MidZ(Guid.NewGuid().ToString(), 0, 7) + "\\";
                    }
                }
                try
                {
                    // Clears whatever an earlier run left in the folder before anything is
                    // written. Delete failures are ignored.
                    Files.FolderDelete(folder, true);
                }
                catch
                {
                }
                //F:\temp\scheduler\notepad\aaa.bbb
                if ((MediaFile.Length > 0) && (MediaFile.Contains("<ResourceImport=")))
                {
                    // Stripping both markers turns "<ResourceImport=Tools/>" into "Tools". Codes
                    // are compared ignoring case, and the first matching resource wins.
                    string MediaFileKey = MediaFile.Replace("<ResourceImport=", "").Replace("/>", "").Trim();
                    galrarix.Types.Scheduler.TaskResourceItem resourceItem = null;
                    foreach (Types.Scheduler.TaskResourceItem resource in state.taskItem.resources.items)
                    {
                        if (resource.code.Equals(MediaFileKey, StringComparison.OrdinalIgnoreCase))
                        {
                            resourceItem = resource;
                            break;
                        }
                    }
                    if (resourceItem == null)
                    {
                        errorMessage = "Invalid NodeJs Folder Resource Code " + MediaFileKey;
                        return false;
                    }
                    // A folder resource is exported into the temp folder as it is. The script
                    // below becomes TaskConfig.js only if that export contains an App.js.
                    if (resourceItem.IsCategoryFolder())
                    {
                        resourceItem.Export("", folder);
                    }
                    else if (resourceItem.IsCategoryText())
                    {
                        // A text resource is link-resolved, with resolver exceptions swallowed as
                        // above, and parameter-resolved, then written out as App.js.
                        string scriptNew = resourceItem.GetStringContent();
                        try
                        {
                            if (!state.taskItem.resources.ResolveResourceLinks(ref scriptNew, out errorMessage))
                                return false;
                        }
                        catch
                        {
                        }
                        if (!state.ResolveParmComb(ref scriptNew, out errorMessage))
                            return false;

                        File.WriteAllText(folder + "App.js", scriptNew);
                    }
                    else
                    {
                        // A resource of any other category is exported straight to the App.js
                        // path.
                        resourceItem.Export("", folder + "App.js");
                    }
                }

                //F:\temp\scheduler\notepad.
                //taskConfig = require('./TaskConfig')
                if (Strings.GroomWhiteSpace(script).Trim().Length > 0)
                {
                    // The folder does not exist yet when no media was exported, because the delete
                    // above removed it.
                    if (!Files.FolderExists(folder))
                    {
                        Files.FolderEnsureExists(folder);
                    }
                    // When App.js is already present from the media, the script is written as
                    // TaskConfig.js and App.js is made to require it. Otherwise the script itself
                    // becomes App.js.
                    if (System.IO.File.Exists(folder + "App.js"))
                    {
                        System.IO.File.WriteAllText(folder + "TaskConfig.js", script);
                        string appScript = System.IO.File.ReadAllText(folder + "App.js");
                        // The check runs on a lowercase copy with the spaces removed. For example,
                        // "var taskConfig = require('./TaskConfig')" becomes
                        // "vartaskconfig=require('./taskconfig')".
                        string appScriptCheck = appScript.Replace(" ", "").ToLower();

                        // An App.js that already requires a path ending in /taskconfig') or
                        // /taskconfig.js') is left untouched.
                        if (!(appScriptCheck.Contains("require(") && (appScriptCheck.Contains("/taskconfig')") || appScriptCheck.Contains("/taskconfig.js')"))))
                        {
                            // An existing "var taskConfig = require(...)" that points elsewhere is
                            // retargeted instead of getting a second require line.
                            if (appScriptCheck.Contains("vartaskconfig=require("))
                            {
                                string requireBlockText, requireBlock;
                                // The spelling actually used in App.js is chosen, trying
                                // taskConfig, then taskconfig, then TaskConfig. If none is found,
                                // taskConfig stays.
                                string taskconfigWord = "taskConfig";
                                if (!appScript.Contains(taskconfigWord))
                                {
                                    if (appScript.Contains("taskconfig"))
                                    {
                                        taskconfigWord = "taskconfig";
                                    }
                                    else if (appScript.Contains("TaskConfig"))
                                    {
                                        taskconfigWord = "TaskConfig";
                                    }
                                }
                                // Replaces the text from the first occurrence of that word up to
                                // the next ")". For example, "var TaskConfig = require('./other')"
                                // becomes "var TaskConfig = require('./TaskConfig')". If no block
                                // is found, App.js stays as exported.
                                if (Strings.FindBlock(taskconfigWord, ")", ref appScript, out requireBlock, out requireBlockText))
                                {
                                    appScript = appScript.Replace(requireBlock, taskconfigWord + " = require('./TaskConfig')");
                                    System.IO.File.WriteAllText(folder + "App.js", appScript);
                                }
                            }
                            else
                            {
                                // With no require of the config at all, a require line is
                                // prepended, so the app code can read the config as taskConfig.
                                System.IO.File.WriteAllText(folder + "App.js", "var taskConfig = require('./TaskConfig');\r\n" + appScript);
                            }
                        }
                    }
                    else
                    {
                        // With no App.js from the media, the script is the whole program.
                        System.IO.File.WriteAllText(folder + "App.js", script);
                    }

                }
                bool wait = false;
                // Starts node with App.js from the temp folder. Any text returned is kept as the
                // error message, and the action fails after the cleanup below.
                errorMessage = Misc.ShellWithErrors("node", folder, "App.js", wait, 0, false, false);
                try
                {
                    // The folder is deleted once ShellWithErrors returns, whatever its result.
                    // Delete errors are ignored.
                    Files.FolderDelete(folder, true);
                }
                catch
                {
                }
                if (errorMessage.Length>0)
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception not caught by an inner handler becomes "Error NodeJs: " followed
                // by its message.
                errorMessage = "Error NodeJs: " + ex.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Expands resource links and file markers the same way as ExecuteNodeJs, then runs the
        /// whole script with Eval.Library.PowerShellExecute. A non-empty returned string is
        /// reported as the error.
        /// </summary>
        public bool ExecutePowerShell(TaskExecuteState state, out string errorMessage)
        {
            errorMessage = "";
            try
            {
                string strScriptName = state.actionItem.targetCode.Trim();
                string script = state.actionItem.arguments;
                // A whitespace-only script is a successful no-op. Unlike the Node.js path, there
                // is no media to fall back on.
                if (Strings.GroomWhiteSpace(script).Trim().Length == 0)
                    return true;

                //FILE REFERENCE   <file=P:\Temp\Download.json>
                try
                {
                    if (!state.taskItem.resources.ResolveResourceLinks(ref script, out errorMessage))
                        return false;
                }
                catch
                {
                }
                if (script.Contains("<file="))
                {
                    string Block;
                    string filebody;

                    // Uses the same 100-marker cap, empty-path removal and Replace-all behaviour
                    // as the Node.js expansion above.
                    for (int x = 0; x < 100; x++)
                    {
                        if (!Strings.FindBlock("<file=", ">", ref script, out Block, out filebody))
                            break;

                        string fileNameTry = filebody.Trim();
                        if (!ResolveFilePath(state, "", ref fileNameTry, out errorMessage))
                        {
                            errorMessage = "Invalid file path reference in PowerShell script " + fileNameTry + "\r\n" + errorMessage;
                            return false;
                        }

                        //variable within file does not exist so remove file reference
                        if (fileNameTry.Trim().Length == 0)
                        {
                            script = script.Replace(Block, "");
                            continue;
                        }

                        try
                        {
                            if (!File.Exists(fileNameTry))
                            {
                                errorMessage = "PowerShell file ref path not found " + fileNameTry;
                                return false;
                            }
                            string scriptNew = File.ReadAllText(fileNameTry);
                            if (!state.ResolveParmComb(ref scriptNew, false, out errorMessage))
                            {
                                errorMessage = "Invalid parameter in PowerShell script in file " + fileNameTry + "\r\n" + errorMessage;
                                return false;
                            }

                            script = script.Replace(Block, scriptNew);
                        }
                        catch (Exception ex)
                        {
                            errorMessage = "Failed to read PowerShell script external file " + fileNameTry + " Error:" + ex.Message;
                            return false;
                        }
                    }
                }
                Eval.Library exi = new Eval.Library();
                // The returned string is treated as error text, so null or empty means success.
                string backJobResult = exi.PowerShellExecute(script);

                if (backJobResult != null)
                {
                    if ((backJobResult.Length > 0))
                    {
                        errorMessage = backJobResult;
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = "Error PowerShell: " + ex.Message;
                return false;
            }
            // Also fails when a step left a message in errorMessage while still reporting success.
            if (errorMessage.Length > 0)
                return false;

            return true;
        }

        /// <summary>
        /// Runs the script in a Jint engine, and only when App.allowServerSideJavaScript is set.
        /// Script tags with src are expanded first, then resource links, then file markers, and
        /// both kinds of reference may be http URLs fetched with WebPageGet. The engine gets
        /// lib_task and lib_app and is registered in ManagementPool while it runs.
        /// </summary>
        public bool ExecuteJavaScript(TaskExecuteState state, out string errorMessage)
        {
            errorMessage = "";
            string script = "";
            // Declared outside the try so the catch can still read the console output in test
            // mode.
            Library.JintExtend.Setup s = null;

            // Stays empty until a pool ID is chosen, so the catch kills a pool entry only after
            // that point.
            string managementPoolID = "";
            try
            {
                if (!App.allowServerSideJavaScript)
                {
                    errorMessage = "Permission denied to JavaScript actions. Setting can be changed in Site Setup / Product Settings / System";
                    return false;
                }
                string strScriptName = state.actionItem.targetCode.Trim();
                script = state.actionItem.arguments;
                if (Strings.GroomWhiteSpace(script).Trim().Length == 0)
                    return true;

                // Only the exact single-quoted form <script type='text/javascript' is recognised.
                // Each match is replaced up to and including its "</script>".
                if (script.Contains("<script type='text/javascript'"))
                {//   <script type='text/javascript' src='myfile.js'></script>
                    //or   <script type='text/javascript' src="myfile.js"></script>

                    string Block;
                    string filebody;

                    for (int x = 0; x < 100; x++)
                    {
                        if (!Strings.FindBlock("<script type='text/javascript'", "</script>", ref script, out Block, out filebody))
                            break;

                        string fileNameTry = "";
                        string srcBlock;
                        string strFound;
                        // Tries a single-quoted src first, then a double-quoted one. For example,
                        // src="lib.js" yields lib.js. A block with neither form fails the whole
                        // action.
                        if (Strings.FindBlock("src='", "'", ref filebody, out srcBlock, out strFound))
                        {
                            fileNameTry = strFound.Trim();
                        }
                        else if (Strings.FindBlock("src=\"", "\"", ref filebody, out srcBlock, out strFound))
                        {
                            fileNameTry = strFound.Trim();
                        }
                        else
                        {
                            errorMessage = "Invalid file path reference in JavaScript <script ..></script> section, cannot find src='' keyword in " + Block + "\r\n";
                            return false;
                        }
                        if (!fileNameTry.StartsWith("http"))
                        {
                            if (!ResolveFilePath(state, "", ref fileNameTry, out errorMessage))
                            {
                                errorMessage = "Invalid file path reference in JavaScript <script ..></script> section " + fileNameTry + "\r\n" + errorMessage + "\r\n" + Block;
                                return false;
                            }
                        }

                        //variable within file does not exist so remove file reference
                        if (fileNameTry.Trim().Length == 0)
                        {
                            script = script.Replace(Block, "");
                            continue;
                        }

                        try
                        {
                            if ((!fileNameTry.StartsWith("http")) && (!File.Exists(fileNameTry)))
                            {
                                errorMessage = "JavaScript <script ..></script> section, file ref path not found " + fileNameTry;
                                return false;
                            }
                            string scriptNew = "";
                            if (fileNameTry.StartsWith("http"))
                            {
                                scriptNew = Library.Misc.WebPageGet(fileNameTry);
                            }
                            else
                            {
                                scriptNew = File.ReadAllText(fileNameTry);
                            }
                            // Fetched or read content is parameter-resolved with a different
                            // overload from the one the Node.js and PowerShell paths use, and only
                            // then replaces the block.
                            if (!state.ResolveParmComb(ref scriptNew, false, false, true, out errorMessage))
                            {
                                errorMessage = "Invalid parameter in JavaScript <script ..></script> section, in file " + fileNameTry + "\r\n" + errorMessage;
                                return false;
                            }

                            script = script.Replace(Block, scriptNew);
                        }
                        catch (Exception ex)
                        {
                            errorMessage = "Failed to read JavaScript <script ..></script> section, external file " + fileNameTry + " Error:" + ex.Message;
                            return false;
                        }
                    }
                }

                //FILE REFERENCE   <file=P:\Temp\Download.js>
                try
                {
                    if (!state.taskItem.resources.ResolveResourceLinks(ref script, out errorMessage))
                        return false;
                }
                catch
                {
                }
                if (script.Contains("\u003Cfile="))
                {
                    string Block;
                    string filebody;

                    for (int x = 0; x < 100; x++)
                    {
                        if (!Strings.FindBlock("\u003Cfile=", ">", ref script, out Block, out filebody))
                            break;

                        string fileNameTry = filebody.Trim();
                        if (!fileNameTry.StartsWith("http"))
                        {
                            if (!ResolveFilePath(state, "", ref fileNameTry, out errorMessage))
                            {
                                errorMessage = "Invalid file path reference in JavaScript " + fileNameTry + "\r\n" + errorMessage;
                                return false;
                            }
                        }

                        //variable within file does not exist so remove file reference
                        if (fileNameTry.Trim().Length == 0)
                        {
                            script = script.Replace(Block, "");
                            continue;
                        }

                        try
                        {
                            if ((!fileNameTry.StartsWith("http")) && (!File.Exists(fileNameTry)))
                            {
                                errorMessage = "JavaScript file ref path not found " + fileNameTry;
                                return false;
                            }
                            string scriptNew = "";
                            if (fileNameTry.StartsWith("http"))
                            {
                                scriptNew = Library.Misc.WebPageGet(fileNameTry);
                            }
                            else
                            {
                                scriptNew = File.ReadAllText(fileNameTry);
                            }
                            if (!state.ResolveParmComb(ref scriptNew, false, false, true, out errorMessage))
                            {
                                errorMessage = "Invalid parameter in JavaScript in file " + fileNameTry + "\r\n" + errorMessage;
                                return false;
                            }

                            script = script.Replace(Block, scriptNew);
                        }
                        catch (Exception ex)
                        {
                            errorMessage = "Failed to read JavaScript external file " + fileNameTry + " Error:" + ex.Message;
                            return false;
                        }
                    }
                }

                // Each entry is the assembly that holds the named type, so the CLR surface follows
                // wherever those three types are defined.
                List<Assembly> assemblies = new List<Assembly>();
                assemblies.Add(typeof(Library.JintExtend.XMLHttpRequest).Assembly);
                assemblies.Add(typeof(Library.Data).Assembly);
                assemblies.Add(typeof(Library.Strings).Assembly);

                // Only these three assemblies are exposed to scripts through CLR access.
                Jint.Engine jintEngine = new Jint.Engine(cfg => cfg.AllowClr(assemblies.ToArray()));

                // lib_task receives this executor, the state and test mode. A script can fail the
                // action without throwing by setting its errorMessage, which is checked after
                // execution.
                galrarix.Scheduler.TaskScript lib_task = new TaskScript(_gateway, _serviceCode, state.userSessionID, state, _restrictServerSideToFolder, this, testMode);
                jintEngine.SetValue("lib_task", lib_task);

                // lib_app is given the engine itself along with the gateway, service code, session
                // and folder restriction.
                Gateway.JavaScript.AppLibrary lib_app = new Gateway.JavaScript.AppLibrary(jintEngine, _gateway, _serviceCode, state.userSessionID, _restrictServerSideToFolder);
                jintEngine.SetValue("lib_app", lib_app);

                // Routes MQTT user checks raised through the setup to MqttServerUserValidate,
                // which is defined below.
                Library.JintExtend.SetupCallbacks callbacks = new Library.JintExtend.SetupCallbacks();
                callbacks.MqttServerUserValidaqteCallback(MqttServerUserValidate);
                // Wires the engine with the task's default folder, the folder and SQL
                // restrictions, test mode, silent running, the log text box and the task
                // resources. The Setup object is kept for reading console output later.
                s = new Library.JintExtend.Setup(jintEngine, state.taskItem.folderDefault, _restrictServerSideToFolder, false, _sqlAccessDenied, testMode, _gateway.silentRunning, state.logConsoleTextBox, state.taskItem.resources, callbacks);

                // In test mode, or when preventDoubleRun is set, the pool ID is just the task's
                // codeUnique, so runs of the same task share one ID. Otherwise ":" and the run's
                // startGuid are appended, making each run's ID distinct.
                if ((testMode) || (state.taskItem.preventDoubleRun))
                {
                    managementPoolID = state.taskItem.codeUnique;
                }
                else
                {
                    managementPoolID = state.taskItem.codeUnique + ":" + state.startGuid.ToString();
                }

                // The engine is registered before Execute so the pool holds it for the whole run.
                ManagementPool.Add(managementPoolID, jintEngine, 0);
                // Records on this instance that a JavaScript engine was started.
                javaScriptExecuted = true;
                // Locks on the engine object, so any other code that locks the same engine waits
                // until the script finishes.
                lock (jintEngine)
                {
                    jintEngine.Execute(script);
                }
                // In test mode the console output is appended to logConsole. A failure to read it
                // is ignored.
                if ((testMode))
                {
                    try
                    {
                        state.logConsole += s.basics.console.ConsoleGet();
                    }
                    catch
                    {
                    }
                }

                // A message set by the script through lib_task fails the action even though
                // Execute returned normally.
                if ((lib_task.errorMessage != null) && (lib_task.errorMessage.Length > 0))
                {
                    errorMessage = lib_task.errorMessage;
                    return false;
                }
                // Called only after a successful run. The failure path kills the run's pool entry
                // instead.
                ManagementPool.ExpiryCheck();
            }
            catch (Exception ex)
            {
                // Kills the run's pool entry and, for line-numbered errors, appends the offending
                // script lines to the message.
                string errorMsg = ex.Message;
                if (managementPoolID.Length > 0)
                {
                    ManagementPool.Kill(managementPoolID, false);
                }
                string errorLines = "";
                if (errorMsg.StartsWith("Line ") && (script.Length > 0))
                {
                    try
                    {
                        // Line endings are normalised first so Split('\n') numbers lines the same
                        // way for CRLF, CR and LF scripts.
                        script = script.Replace("\r\n", "\n");
                        script = script.Replace("\r", "\n");

                        string[] lines = script.Split('\n');
                        string lineNumber;
                        string endBlock;
                        if (Strings.FindBlock("Line", ":", ref errorMsg, out endBlock, out lineNumber))
                        {
                            int iLineNumber = Data.ValInt(lineNumber);
                            errorLines = lines[iLineNumber - 1];
                            // An index past the end of the script is swallowed here, leaving only
                            // the failing line. A bad line number makes the outer catch drop the
                            // extra text entirely.
                            try
                            {
                                if (lines[iLineNumber].Trim().Length > 0)
                                {
                                    errorLines = errorLines + "\r\n" + lines[iLineNumber];
                                }
                                else if (lines[iLineNumber + 1].Trim().Length > 0)
                                {
                                    errorLines = errorLines + "\r\n" + lines[iLineNumber + 1];
                                }
                            }
                            catch
                            {
                            }
                            // The quoted text is capped at 300 characters and placed on a new line
                            // after the message.
                            if (errorLines.Length > 300)
                            {
                                errorLines = Strings.MidZ(errorLines, 0, 300);
                            }
                            if (errorLines.Length > 0)
                                errorLines = "\r\n" + errorLines;
                        }

                    }
                    catch
                    {
                    }
                }
                // On failure in test mode, logConsole is replaced by the console output, whereas
                // the success path appends to it.
                if ((testMode) && (s != null))
                {
                    try
                    {
                        state.logConsole = s.basics.console.ConsoleGet();
                    }
                    catch
                    {
                    }

                }
                // The final message is "Error JavaScript: ", then the exception text, then any
                // quoted lines.
                errorMessage = "Error JavaScript: " + errorMsg + errorLines;
            }
            if (errorMessage.Length > 0)
                return false;

            return true;
        }
        /// <summary>
        /// Returns an empty string for every input. No arguments are read.
        /// </summary>
        public string MqttServerStoreWrite(string serviceCode, string topic, string clientId, string message, byte[] messageBytes, int qos)
        {
            try
            {
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }

        }
        /// <summary>
        /// Returns an empty string for every input, like MqttServerStoreWrite.
        /// </summary>
        public string MqttServerStoreRead(string serviceCode, string topic, string clientId, string message, byte[] messageBytes, int qos)
        {
            try
            {
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Decides whether an MQTT login is accepted. A null or blank user name is rejected at
        /// once, and a null password or client ID is treated as empty. The most recent decision is
        /// cached for 90 seconds, and a failed check is cached as false as well.
        /// </summary>
        public bool MqttServerUserValidate(string serviceCode, string clientId, string userName, string userPassword)
        {
            if (userName == null)
                userName = "";

            if (userName.Trim().Length == 0)
                return false;

            if (userPassword == null)
                userPassword = "";
            if (clientId == null)
                clientId = "";

            // The cache key joins the three values with underscores, so user "ops", password "pw"
            // and client "c1" give "ops_pw_c1". Only the latest key is held, so logins that
            // alternate between keys each miss the cache.
            string lastClientIdCheck = userName + "_" + userPassword + "_" + clientId;

            string errorMessage = "";

            try
            {
                // The key, expiry and result are read and written under a lock so they are seen
                // together.
                lock (lastUserNamePwdClient)
                {
                    if (lastUserNamePwdClient.Equals(lastClientIdCheck))
                    {
                        // A hit counts only while the current time is at or before the expiry.
                        // After 90 seconds the same key is checked again.
                        if (DateTime.Now.CompareTo(lastUserNamePwdClientExpires) <= 0)
                        {
                            return lastUserNamePwdClientResult;
                        }
                    }
                }

                // The gateway check runs outside the lock, so concurrent logins with the same key
                // may each call ValidateUser.
                bool goodClientId = _gateway.server.user.ValidateUser(userName, userPassword, out errorMessage);

                lock (lastUserNamePwdClient)
                {
                    lastUserNamePwdClient = lastClientIdCheck;
                    lastUserNamePwdClientExpires = DateTime.Now.AddSeconds(90);
                    lastUserNamePwdClientResult = goodClientId;
                }
                return goodClientId;
            }
            catch
            {
                // An exception is cached as a rejection, so that key is refused for the next 90
                // seconds without another check.
                lock (lastUserNamePwdClient)
                {
                    lastUserNamePwdClient = lastClientIdCheck;
                    lastUserNamePwdClientExpires = DateTime.Now.AddSeconds(90);
                    lastUserNamePwdClientResult = false;
                }
                return false;
            }
        }

        /// <summary>
        /// Runs the action's SQL. A target code beginning "[" selects a product database, which
        /// must appear in the product list and in the user's allowed list when that list is
        /// non-empty. Any other target picks a standard connection template and fills its
        /// properties from the action parameters. The script then runs whole or in batches split on
        /// the separator held in program, optionally ignoring errors.
        /// </summary>
        public bool ExecuteSQL(TaskExecuteState state, out string errorMessage)
        {
            errorMessage = "";
            try
            {
                string strTargetCode = state.actionItem.targetCode.Trim();
                string script = state.actionItem.arguments;
                if (Strings.GroomWhiteSpace(script).Trim().Length == 0)
                    return true;

                string productFound = "";
                galrarix.Connection.Template.Item itemCts = null;

                // For example, "[Sales]..." matches product code "Sales" ignoring case. Wrapping
                // the allowed list in commas makes only whole entries match, so ",sales,orders,"
                // accepts "sales" but not "sale". The first matching product wins.
                if (strTargetCode.StartsWith("["))
                {
                    string allowed = _gateway.server.scheduler.UserAllowSqlAccessToProductList(state.userSessionID, _serviceCode);

                    galrarix.Types.Product.List list = null;
                    bool productValid = false;
                    if (_gateway.schema.product.GetList(state.userSessionID, _serviceCode, out list, true))
                    {
                        foreach (galrarix.Types.Product.Item productItem in list.items)
                        {
                            if ((allowed.Length == 0) || ((("," + allowed.ToLower() + ",").Contains("," + productItem.code.ToLower() + ","))))
                            {
                                if (strTargetCode.StartsWith("[" + productItem.code + "]", StringComparison.OrdinalIgnoreCase))
                                {
                                    productValid = true;
                                    productFound = productItem.code;
                                    break;
                                }
                            }
                        }
                    }
                    if (!productValid)
                    {
                        errorMessage = "SQL access denied to product " + strTargetCode + " In Site Setup System Product Settings";
                        return false;
                    }
                }
                else
                {
                    // The template is looked up in three passes of decreasing strictness. The code
                    // must match together with the connection string template held in other, then
                    // together with the description text held in media, then on its own. The first
                    // match in a pass wins.
                    galrarix.Connection.Template.List standardTemplates = new galrarix.Connection.Template.List();
                    standardTemplates.CreateStandardDefaults();
                    bool found = false;
                    foreach (galrarix.Connection.Template.Item item in standardTemplates.items)
                    {
                        if (state.actionItem.targetCode.Equals(item.code, StringComparison.OrdinalIgnoreCase) && state.actionItem.other.Equals(item.connectionStringTemplate, StringComparison.OrdinalIgnoreCase))
                        {
                            itemCts = item;

                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        foreach (galrarix.Connection.Template.Item item in standardTemplates.items)
                        {
                            if (state.actionItem.targetCode.Equals(item.code, StringComparison.OrdinalIgnoreCase) && state.actionItem.media.Equals(item.description.xntext, StringComparison.OrdinalIgnoreCase))
                            {
                                itemCts = item;

                                found = true;
                                break;
                            }
                        }
                    }
                    if (!found)
                    {
                        foreach (galrarix.Connection.Template.Item item in standardTemplates.items)
                        {
                            if (state.actionItem.targetCode.Equals(item.code, StringComparison.OrdinalIgnoreCase))
                            {
                                itemCts = item;

                                found = true;
                                break;
                            }
                        }
                    }
                    // Each action parameter sets the template property whose code equals
                    // parm.other, ignoring case. The value is converted by the property's data
                    // type, and only the first matching property is set.
                    foreach (galrarix.Types.Scheduler.TaskParametersItem parm in state.actionItem.parameters.items)
                    {
                        foreach (Schema.Property.Item property in itemCts.property.items)
                        {
                            if (parm.other.Equals(property.code, StringComparison.OrdinalIgnoreCase))
                            {
                                if (property.dataType == galrarix.Schema.Property.DataType.Boolean)
                                {
                                    property.value = Data.IsYes(parm.value);
                                    break;
                                }
                                else if (property.dataType == galrarix.Schema.Property.DataType.Integer)
                                {
                                    property.value = Data.ValInt(parm.value);
                                    break;
                                }
                                else if (property.dataType == galrarix.Schema.Property.DataType.Decimal)
                                {
                                    property.value = Data.ValDecimal(parm.value);
                                    break;
                                }
                                else if (property.dataType == galrarix.Schema.Property.DataType.Date)
                                {
                                    property.value = Data.ValDate(parm.value);
                                    break;
                                }
                                else if (property.dataType == galrarix.Schema.Property.DataType.DateTime)
                                {
                                    property.value = Data.ValDateTime(parm.value);
                                    break;
                                }
                                else
                                {
                                    property.value = Strings.FormatObject(parm.value);

                                    // For text-typed properties, a value starting "AuthRef:" is
                                    // replaced by the user name or password of that shared
                                    // authentication name.
                                    if (!_ExecuteAuthenticationSqlPropAuthRef(state, property, parm, out errorMessage))
                                    {
                                        return false;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }

                // Counts the batches reached, including skipped ones. It is used to name the
                // failing section in the error and stays 0 when the script runs whole.
                int iBatch = 0;

                try
                {
                    if (!state.taskItem.resources.ResolveResourceLinks(ref script, out errorMessage))
                        return false;
                }
                catch
                {
                }

                bool bigFileExists = false;
                // When _IgnoreSqlErrors is yes (default "N"), every failed command is swallowed
                // and execution continues with the next batch.
                bool bIgnoreErrorsSql = Data.IsYes(state.actionItem.parameters.FindValue("_IgnoreSqlErrors", "N"));
                //FILE REFERENCE   <file=P:\Temp\test.js>
                if (script.Contains("\u003Cfile="))
                {
                    string Block;
                    string filebody;

                    for (int x = 0; x < 100; x++)
                    {
                        if (!Strings.FindBlock("\u003Cfile=", ">", ref script, out Block, out filebody))
                            break;

                        string fileNameTry = filebody.Trim();
                        if (!ResolveFilePath(state, "", ref fileNameTry, out errorMessage))
                        {
                            errorMessage = "Invalid file path reference in SQL body " + fileNameTry + "\r\n" + errorMessage;
                            return false;
                        }

                        //variable within file does not exist so remove file reference
                        if (fileNameTry.Trim().Length == 0)
                        {
                            script = script.Replace(Block, "");
                            continue;
                        }

                        try
                        {
                            if (!File.Exists(fileNameTry))
                            {
                                errorMessage = "SQL body file path not found " + fileNameTry;
                                return false;
                            }
                            //if file is more than say 1mb use first then read rest of file line by line for next batches so that we the whole file is not stored in memory
                            if ((state.actionItem.program.Trim().Length > 0) && (new System.IO.FileInfo(fileNameTry).Length > 1000000))
                            {
                                bigFileExists = true;
                                script = script.Replace(Block, Block.Replace("\u003Cfile=", "<bigFile="));
                                continue;
                            }
                            string scriptNew = File.ReadAllText(fileNameTry);
                            if (!state.ResolveParmComb(ref scriptNew, false, out errorMessage))
                            {
                                errorMessage = "Invalid parameter in SQL body in file " + fileNameTry + "\r\n" + errorMessage;
                                return false;
                            }

                            script = script.Replace(Block, scriptNew);
                        }
                        catch (Exception ex)
                        {
                            errorMessage = "Failed to read SQL body external file " + fileNameTry + " Error:" + ex.Message;
                            return false;
                        }
                    }
                }
                if (productFound.Length > 0)
                {
                    // A product database gets the whole script together with the separator.
                    // Splitting and execution then happen inside SqlExecute.
                    if (!_gateway.query.SqlExecute(state.userSessionID, _serviceCode, productFound, script, state.actionItem.program.Trim(), out errorMessage))
                    {
                        return false;
                    }
                }
                else
                {
                    // The connection string is built from the properties filled above, then a
                    // connection instance is created from the template.
                    itemCts.MakeConnectionString();

                    ItemInstance connection = new ItemDetails(itemCts).CreateInstance();
                    
                    try
                    {
                        //GO is supported inside a SQL Script  
                        if (state.actionItem.program.Trim().Length > 0)
                        {
                            // The script is split on the separator text held in program, such as
                            // "GO".
                            string[] batches = Data.SqlSplit(script, state.actionItem.program);
                            string strSql;
                            foreach (string batch in batches)
                            {
                                iBatch++;
                                // Null, empty and whitespace-only batches are skipped but still
                                // counted in iBatch.
                                if (batch == null)
                                {
                                    continue;
                                }
                                if (batch.Length == 0)
                                    continue;
                                strSql = Strings.GroomWhiteSpace(batch);
                                if (strSql.Length == 0)
                                    continue;
                                // A batch that carries the big-file marker is replaced by
                                // streaming that file. Lines accumulate until one equals the
                                // separator, trimmed and ignoring case, and then that chunk runs
                                // and the buffer clears. For example, a file of "A", "GO", "B"
                                // with separator "GO" runs "A" and then "B", each with a line
                                // ending.
                                if ((bigFileExists) && (strSql.Contains("<bigFile=") && (strSql.Contains(">"))))
                                {//sql statements in between go can be very big.  so we get them in seperate 1mb iterations as we loop through file rather than all in memory!!
                                    string Block;
                                    string filebody;
                                    // The text between "<bigFile=" and ">" is used as the path of
                                    // the file to stream.
                                    Strings.FindBlock("<bigFile=", ">", ref script, out Block, out filebody);
                                    using (StreamReader readFile = new StreamReader(filebody))
                                    {
                                        StringBuilder nextBatch = new StringBuilder();
                                        string line;
                                        while ((line = readFile.ReadLine()) != null)
                                        {
                                            if (line.Trim().Equals(state.actionItem.program, StringComparison.OrdinalIgnoreCase))
                                            {
                                                if (bIgnoreErrorsSql)
                                                {
                                                    try
                                                    {
                                                        Access.ExecuteCommand(connection, nextBatch.ToString());
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                                else
                                                {
                                                    Access.ExecuteCommand(connection, nextBatch.ToString());
                                                }
                                                nextBatch.Clear();
                                            }
                                            else
                                            {
                                                nextBatch.AppendLine(line);
                                            }
                                        }
                                        if (nextBatch.Length > 0)
                                        {
                                            if (bIgnoreErrorsSql)
                                            {
                                                try
                                                {
                                                    Access.ExecuteCommand(connection, nextBatch.ToString());
                                                }
                                                catch
                                                {
                                                }
                                            }
                                            else
                                            {
                                                Access.ExecuteCommand(connection, nextBatch.ToString());
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // The batch text as split is what runs. The groomed copy only
                                    // decides whether the batch is skipped.
                                    if (bIgnoreErrorsSql)
                                    {
                                        try
                                        {
                                            Access.ExecuteCommand(connection, batch);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    else
                                    {
                                        Access.ExecuteCommand(connection, batch);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without a separator, the whole script runs as one command.
                            if (bIgnoreErrorsSql)
                            {
                                try
                                {
                                    Access.ExecuteCommand(connection, script);
                                }
                                catch
                                { }
                            }
                            else
                            {
                                Access.ExecuteCommand(connection, script);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure in the third batch reads "SQL Batch Section 3 Error: ...". The
                        // connection is closed before returning.
                        if (iBatch > 0)
                        {
                            errorMessage = "SQL Batch Section " + iBatch + " Error: " + ex.Message;
                        }
                        else
                        {
                            errorMessage = "SQL Error: " + ex.Message;
                        }
                        Access.ConnectionClose(connection);
                        return false;
                    }
                    // The connection is also closed on the success path after the last batch.
                    Access.ConnectionClose(connection);
                }
            }
            catch (Exception ex)
            {
                errorMessage = "Error SQL Connection: " + ex.Message;
                return false;
            }
            if (errorMessage.Length > 0)
                return false;

            return true;
        }

        /// <summary>
        /// Turns a property value starting "AuthRef:" into a real credential. The shared
        /// authentication is parsed through the gateway and its access rules are checked. The
        /// property then gets the password when the parameter code contains "password" or "pwd" in
        /// any case, and the user name otherwise. Null or non-AuthRef values pass through
        /// unchanged.
        /// </summary>
        public bool _ExecuteAuthenticationSqlPropAuthRef(TaskExecuteState state, galrarix.Schema.Property.Item iii, galrarix.Types.Scheduler.TaskParametersItem ii, out string errorMessage)
        {
            errorMessage = "";
            if (iii.value == null)
            {
                return true;
            }
            // The prefix test is case-sensitive, so "authref:" is left as a literal value.
            if (!(iii.value.ToString().StartsWith("AuthRef:")))
            {
                return true;
            }
            string authToken = iii.value.ToString().Trim();

            galrarix.Library.AuthenticationTypes auth = new galrarix.Library.AuthenticationTypes();
            try
            {
                if (authToken.Length > 0)
                {
                    if (!_gateway.query.AuthenticationParseGet(state.userSessionID, _serviceCode, authToken, out auth, out errorMessage))
                        return false;

                    // Only authentication types other than UserAndPassword have their stored user
                    // name and password parameter-resolved.
                    if (auth.AuthTypeGet() != galrarix.Library.AuthenticationTypes.AuthType.UserAndPassword)
                    {
                        if (!state.ResolveParmComb(ref auth.userName, out errorMessage))
                            return false;
                        if (!state.ResolveParmComb(ref auth.userPwd, out errorMessage))
                            return false;
                    }
                }
                if (!_ExecuteAuthenticationTypeAccessIsValid(state, auth, authToken, out errorMessage))
                    return false;

            }
            catch (Exception ex)
            {
                // Any exception while parsing or checking is reported as the authentication name
                // being corrupt, followed by the exception text.
                errorMessage = "Error Authentication Name: " + authToken + " is corrupt\r\n" + ex.Message;
                return false;
            }
            // For example, ii.code "DbPassword" takes auth.userPwd and "LoginName" takes
            // auth.userName, since both tests run on a lowercased code.
            if ((ii.code.ToLower().Contains("password") || ii.code.ToLower().Contains("pwd")))
            {
                iii.value = auth.userPwd;
            }
            else
            {
                iii.value = auth.userName;
            }
            return true;
        }
        /// <summary>
        /// Checks that a shared authentication may be used here, in a fixed order: context
        /// restriction, then assigned users, then expiry. The first failure sets the message. A
        /// null auth passes.
        /// </summary>
        public bool _ExecuteAuthenticationTypeAccessIsValid(TaskExecuteState state, galrarix.Library.AuthenticationTypes auth, string authToken, out string errorMessage)
        {
            errorMessage = "";
            if (auth == null)
                return true;

            // The current context is "<task codeUnique>/<action code>", and it is checked only
            // when protectSource is set.
            if ((auth.protectSource.Length > 0) && (!auth.IsProtectSourceValid(state.taskItem.codeUnique + "/" + state.actionItem.code)))
            {
                errorMessage = "Authentication Name Failed: " + authToken + "\r\nRestricted Context: " + auth.protectSource + "\r\nCurrent: " + (state.taskItem.codeUnique + "/" + state.actionItem.code) + "\r\n\r\nThe context restrictions do not allow it to be used here.";
                return false;
            }
            if (auth.protectAssignUsers.Length > 0)
            {
                // Administrators skip the assigned-users check entirely. Other users are checked
                // by user ID and user group ID.
                bool isAdmin = _gateway.server.user.GetCurrentUserIsAdmin(state.userSessionID);
                if (!isAdmin)
                {
                    Guid currentUserID = _gateway.server.user.GetCurrentUserID(state.userSessionID);
                    Guid currentUserGroupID = _gateway.server.user.GetCurrentUserGroupID(state.userSessionID);
                    if (!auth.IsAssignedUsersValid(currentUserID, currentUserGroupID, isAdmin))
                    {
                        errorMessage = "Authentication Name Failed: " + authToken + "\r\n\r\nThe current user or user group has not been included in the Assigned Users list.  Ask the creator of the Shared Authentication Name to give access by adding the current User Account to the Assigned Users list.\r\nCurrent User: " + _gateway.server.user.GetCurrentUserCode(state.userSessionID);
                        return false;
                    }
                }
            }
            // Expiry is checked last and applies to administrators too. The message shows
            // expiresOnUtc.
            if (auth.HasExpired())
            {
                errorMessage = "Authentication Name Failed: " + authToken + "\r\nExpired: " + auth.expiresOnUtc + "\r\n\r\nSelect an Authentication Name that is still valid.";
                return false;
            }
            return true;
        }
    }
}
