/*
 * Runs one scheduler task and records its outcome. The Execute entry points build a
 * TaskExecuteState, can merge caller-supplied parameters into the task's parameter text, skip
 * tasks restricted to other services, and turn a shared-authentication run-as token into a user
 * token. They then call _ExecuteStart, which checks logon, license and server-side permissions,
 * may hand the task to the server machine, loads the task parameters and pre-runs Query
 * Combinations queries before driving _Execute in before, during and after modes. Instance fields
 * such as _runAsUser, _restrictServerSideToFolder, _sqlAccessDenied and _responseMessage carry
 * state between these steps and between calls on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using galrarix.Library;
using galrarix.Gateway;
using galrarix.Types.Scheduler;
using galrarix.Query.Data;
using galrarix.Query.Command;
using galrarix.Debug;
using galrarix.Server.User;
using galrarix.Eval;
using galrarix.Server;
using galrarix.Types;
using System.Net.Http;
using System.Reflection.Emit;
using galrarix.Engine;
using System.Threading.Tasks;
using galrarix.Query;
using galrarix.Windows.Library;
using System.Linq;
using galrarix.DataProvider;
using Jint;
using galrarix.Library.JintExtend;

namespace galrarix.Scheduler
{
    /// <summary>
    /// Task Execute Engine.
    /// </summary>
    public partial class TaskExecute
    {
        private string lastUserNamePwdClient = "";
        private DateTime lastUserNamePwdClientExpires = DateTime.Now.AddSeconds(90);
        private bool lastUserNamePwdClientResult = false;


        /// <summary>
        /// Gateway that every step goes through: target lookup for the base URL, query execution,
        /// authentication lookup, user validation, and all scheduler calls for history, license,
        /// permissions and last-run status. The parameterless constructor leaves it null, so it
        /// must be assigned before Execute is called.
        /// </summary>
        public Main _gateway;
        public string _serviceCode = "";
                    
        /// <summary>
        /// Run-as credentials handed to any on-error TaskExecute. When _runAsUser starts with
        /// "UT=", Execute can replace it with a newly created token and append
        /// "&amp;userLanguage=", and later calls on the same instance see the changed value.
        /// </summary>
        public string _runAsUser = "";
        public string _runAsPassword = "";
        public string _runAsLang = "";
        public galrarix.Windows.Localization _localization;
        /// <summary>
        /// When true, _ExecuteStart fails at once with a "LOGON FAILED" message and sets the
        /// process exit code to -3, before any history, license or action work runs.
        /// </summary>
        public bool _logonFailed;
        /// <summary>
        /// Set by _ExecuteStart for every run that counts as on-server, from the permission lookup,
        /// and reset to empty otherwise, so it always reflects the latest run on this instance.
        /// </summary>
        internal string _restrictServerSideToFolder = "";
        /// <summary>
        /// Set to true by _ExecuteStart when server-side SQL is not permitted for an on-server run;
        /// nothing in these methods sets it back to false.
        /// </summary>
        internal bool _sqlAccessDenied = false;
        /// <summary>
        /// When true, _ExecuteStart writes no START or END history and deletes no history; license,
        /// permission and action steps still run.
        /// </summary>
        public bool testMode = false;
        /// <summary>
        /// Cleared at the start of each permission check; when the task is handed to the server it
        /// holds the localized "started on server" text that the caller can show.
        /// </summary>
        public string _responseMessage = "";
        /// <summary>
        /// Read by ThreadedTasksStillActive to decide whether work started by the task may still be
        /// running after Execute returns.
        /// </summary>
        public bool mqttServerExecuted = false;
        public bool javaScriptExecuted = false;

        /// <summary>
        /// Cache for _GetBaseURL. Only a non-empty value short-circuits the lookup, so an empty
        /// result is recomputed on every call.
        /// </summary>
        private string _baseURLLast = "";
        /// <summary>
        /// Finds the gateway target for _serviceCode and takes that target's external REST URL,
        /// then normalises it with Publish.UrlBase. Any exception is caught and the value reached
        /// so far is returned, possibly empty, without updating the cache.
        /// </summary>
        public string _GetBaseURL()
        {
            if (_baseURLLast.Length > 0) return _baseURLLast;
            string baseURL = "";
            try
            {
                // -1 and -99 mean no usable target, so baseURL stays empty, yet it is still passed
                // to UrlBase below and cached.
                int ix = _gateway.getTarget(_serviceCode);
                if (ix != -1 && ix != -99 )
                {
                    baseURL = _gateway.coreRemote.items[ix].externalRestUrl;
                }
                baseURL = galrarix.Query.Library.Publish.UrlBase(baseURL);
                _baseURLLast = baseURL;                
            }
            catch
            {
            }
            return baseURL;
        }


        /// <summary>
        /// Leaves every field at its default: _gateway and _localization are null and the run-as
        /// values empty. _ExecuteStart creates a localization when it is missing, but _gateway has
        /// to be set by the caller.
        /// </summary>
        public TaskExecute()
        {
        }

        /// <summary>
        /// Copies the values as given without checking them. Execute creates the on-error task's
        /// engine through this constructor, passing on the current run-as values.
        /// </summary>
        public TaskExecute(Main gateway, string serviceCode, galrarix.Windows.Localization localization, string runAsUser, string runAsPassword, string runAsLang, bool logonFailed)
        {
            _gateway = gateway;
            _serviceCode = serviceCode;
            _localization = localization;
            _runAsUser = runAsUser;
            _runAsPassword = runAsPassword;
            _runAsLang = runAsLang;
            _logonFailed = logonFailed;
        }

        #region Threaded
        /// <summary>
        /// Returns true whenever an MQTT server was started. For JavaScript runs it searches the
        /// management pool for the item with this id and returns that item's RequiresKill result.
        /// It returns false when neither flag is set, when no item matches, or when reading the
        /// pool throws.
        /// </summary>
        public bool ThreadedTasksStillActive(string id)
        {
            if (mqttServerExecuted) return true;
            if (javaScriptExecuted)
            {
                try
                {
                    // Stops at the first pool item whose id equals id exactly (case-sensitive);
                    // later items with the same id are not looked at.
                    for (int ix = 0; ix < ManagementPool.items.Count; ix++)
                    {
                        ManagementPoolItem poolItem = ManagementPool.items[ix];
                        if (poolItem.id.Equals(id))
                        {
                            return poolItem.RequiresKill();
                        }
                    }
                }
                catch
                {
                }
            }
            return false;
        }
        #endregion

        public string TempFolderGet(bool ensureExists)
        {
            return TempFolderGet(ensureExists, "");
        }

        /// <summary>
        /// Places every scheduler temp folder under the fixed "SL_Scheduler\" subfolder of the
        /// instance temp area keyed by App.instance.idNo. For example, appendFolder "Run1\" becomes
        /// "SL_Scheduler\Run1\", and an empty appendFolder gives just "SL_Scheduler\".
        /// </summary>
        public string TempFolderGet(bool ensureExists, string appendFolder)
        {
            if (appendFolder.Length == 0)
            {
                appendFolder = @"SL_Scheduler\";
            }
            else
            {
                appendFolder = @"SL_Scheduler\" + appendFolder;
            }
            return galrarix.Library.Files.TempFolderGet(App.instance.idNo, ensureExists, appendFolder);
        }

        /// <summary>
        /// Records the finish time for non-service tasks, using the start GUID and the
        /// startTimeExecuteUTC that _ExecuteStart stored, together with errorMessage. Exceptions
        /// are caught so that the finally block in Execute cannot throw from here.
        /// </summary>
        public void ExecuteExitStatusSet(TaskExecuteState state, string errorMessage)
        {
            try
            {
                if (!state.taskItem.IsService())
                {
                    DateTime finishedAtUTC = DateTime.UtcNow;
                    _gateway.server.scheduler.TaskLastRunFinishSet(state.userSessionID, _serviceCode, state.taskItem.codeUnique, state.startGuid.ToString(), state.startTimeExecuteUTC, finishedAtUTC, false, errorMessage);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Merges a caller's parameter list into state.taskItem.Parameters, then runs the task
        /// through Execute(state). Only names that already appear as parameter lines, plus a few
        /// system names, are applied; any other name is dropped without an error.
        /// </summary>
        public bool ExecuteWithParams(Guid userSessionID, TaskItem taskItem, bool manualMode, string paramList)
        {
            TaskExecuteState state = new TaskExecuteState(this, userSessionID, taskItem, _GetBaseURL());
            state.manualExecute = manualMode;
            string ignore;

            // Quoted compressed form: the leading `"_Base64Zip:` and the last quote are removed,
            // and the rest is Base64-decoded, decompressed and read as UTF-8. If any step throws,
            // paramList is kept unchanged.
            if (paramList.StartsWith(@"""_Base64Zip"))
            {
                try
                {
                    byte[] gzBuffer = galrarix.Library.Zip.DecompressMemory(Convert.FromBase64String(galrarix.Library.Strings.ReplaceLast(galrarix.Library.Strings.ReplaceFirst(paramList, @"""_Base64Zip:", ""), @"""", "")));
                    paramList = Encoding.UTF8.GetString(gzBuffer);
                }
                catch
                {
                }
            }
            // Unquoted compressed form, decoded by Strings.Base64ZipDecode; a failure leaves the
            // text as it was.
            if (paramList.StartsWith("_Base64Zip:"))
            {
                try
                {
                    paramList = galrarix.Library.Strings.Base64ZipDecode(paramList);
                }
                catch
                {
                }
            }
            ///
            /// Move values to the task definition
            /// 
            if (paramList != null && paramList.Length > 0)
            {
                // Quoted values are separated by `" "`. For example `"A=1" "B=2"` becomes
                // `A=1<tab>B=2` once the outer quotes are removed, and splitting on tab gives
                // "A=1" and "B=2".
                paramList = paramList.Replace(@""" """, "\t");
                paramList = galrarix.Library.Strings.ReplaceFirst(paramList, @"""", "");
                paramList = galrarix.Library.Strings.ReplaceLast(paramList, @"""", "");
                string[] sParams = paramList.Split('\t');
                string[] lines = state.taskItem.Parameters.Replace("\r\n","\n").Split('\n');

                bool foundOne = false;
                foreach (string s in sParams)
                {
                    if (s.Trim().Length == 0) continue;
                    if (s.IndexOf("=") > 0)
                    {
                        // The name keeps its trailing "=", so "A=" matches a line "A=..." but not
                        // a line "AB=...", and the system names below are also compared with "="
                        // included.
                        string paramName = galrarix.Library.Strings.MidZ(s, 0, s.IndexOf("=") + 1).Trim();
                        string paramValue = s;
                        // When the marker appears, the whole entry (name and value) is URL-decoded
                        // after the marker is removed, so an encoded value cannot split the name
                        // at a wrong "=".
                        if (paramValue.Contains("_UrlEnc:"))
                        {
                            paramValue = galrarix.Library.Data.UrlDecode(paramValue.Replace("_UrlEnc:", ""));
                        }
                        bool found = false;
                        for (int n = 0; n < lines.Length; n++)
                        {
                            // The first parameter line whose trimmed text starts with the name,
                            // ignoring case, is replaced by the full "name=value" entry. Later
                            // lines with the same name keep their old values.
                            if (lines[n].Trim().StartsWith(paramName, StringComparison.OrdinalIgnoreCase))
                            {
                                lines[n] = paramValue.TrimStart();
                                foundOne = true;
                                found = true;
                                break;
                            }
                        }
                        // Names missing from the task are appended only for Post=, Post.ID=, and
                        // names starting with Writeback. or Annotation. and ending in "="; &&
                        // binds tighter than ||, so each prefix is checked together with its "="
                        // ending.
                        if (!found)
                        {
                            ///Do support for system parameters
                            if (paramName.Equals("Post=")
                                || paramName.Equals("Post.ID=")
                                || paramName.StartsWith("Writeback.") && paramName.EndsWith("=")
                                || paramName.StartsWith("Annotation.") && paramName.EndsWith("="))
                            {
                                Array.Resize(ref lines, lines.Length + 1);
                                lines[lines.Length - 1] = paramValue;
                                foundOne = true;
                            }
                        }
                    }
                }
                // Parameters is rewritten only if at least one entry was applied. Blank lines are
                // dropped and each kept line ends with "\n", so any original "\r\n" endings become
                // "\n".
                if (foundOne)
                {
                    string jn = "";
                    foreach (string s in lines)
                    {
                        if (s.Trim().Length > 0)
                            jn += s + "\n";
                    }
                    state.taskItem.Parameters = jn;
                }
            }
            return Execute(state, out ignore);
        }




        public bool Execute(Guid userSessionID, TaskItem taskItem, bool manualMode)
        {
            TaskExecuteState state = new TaskExecuteState(this, userSessionID, taskItem, _GetBaseURL());
            state.manualExecute = manualMode;
            string ignore;
            return Execute(state, out ignore);
        }

        /// <summary>
        /// Returns true both on success and when the task is skipped because of a service
        /// restriction; on failure errorMessage holds the reason, with any on-error task outcome
        /// appended. The service check returns before the second try block, so a skipped task
        /// records no finish status.
        /// </summary>
        public bool Execute(TaskExecuteState state, out string errorMessage)
        {
            errorMessage = "";            
            try
            {
                // restrictServices is a comma list compared as whole items, ignoring case, by
                // wrapping both sides in commas. For example "alpha,beta" with App.serviceCode
                // "Beta" gives ",alpha,beta," which contains ",beta,", so the task runs; code
                // "bet" does not match. An empty App.serviceCode applies no restriction.
                if (state.taskItem.restrictServices != null && state.taskItem.restrictServices.Length > 0)
                {
                    if (App.serviceCode.Length > 0)
                    {
                        if (!("," + state.taskItem.restrictServices.ToLower().Trim() + ",").Contains("," + App.serviceCode.ToLower() + ","))
                        {
                            return true;
                        }
                    }
                }
            }
            catch
            {
            }

            try
            {
                // Only user tokens are looked at. Any exception inside this block is caught, and
                // execution goes on with _runAsUser as it was at that moment.
                if (_runAsUser.StartsWith("UT="))
                {
                    try
                    {
                        string authenticationRef;
                        string lang;
                        string serviceCode;
                        bool isAdmin;
                        ///
                        /// Apply Authentication from Site Setup
                        /// 
                        if (galrarix.Server.User.List.UserTokenDeparse(_runAsUser, out authenticationRef, out lang, out serviceCode, out isAdmin ))
                        {
                            // A token that refers to a shared authentication entry (reference
                            // starting "AuthRef:", language null or "!!!") is resolved to the
                            // stored user name and password. The run fails if that entry has
                            // expired or the credentials no longer validate. These returns still
                            // pass through the outer finally, so the finish status records the
                            // message.
                            if (authenticationRef.StartsWith("AuthRef:") 
                                && ( lang == null || lang.Equals("!!!"))
                            )
                            {
                                ///
                                /// Get the name and password
                                /// 
                                galrarix.Library.AuthenticationTypes authentication;
                                string authenticationParseMessage;
                                if (_gateway.query.AuthenticationParseGet(Guid.Empty, _serviceCode, authenticationRef, out authentication, out authenticationParseMessage))
                                {
                                    ///
                                    /// IF expired...
                                    /// 
                                    if (authentication.HasExpired())
                                    {
                                        errorMessage = "Scheduler Logon Failed - Shared Authentication Name: " + authenticationRef + " because it has expired";
                                        return false;
                                    }
                                    if (!_gateway.server.user.ValidateUser(authentication.userName, authentication.userPwd))
                                    {
                                        errorMessage = "Scheduler Logon Failed - Shared Authentication Name: " + authenticationRef + " has an invalid user name or password.\r\nPlease check the user and password details as the password may have changed.";
                                        return false;
                                    }
                                    // Replaces the run-as token with one built from the validated
                                    // user name, keeping the reference and the "!!!" language
                                    // marker. The on-error engine below receives this new token.
                                    _runAsUser = galrarix.Server.User.List.UserTokenCreate(authentication.userName, authenticationRef, "!!!",9999999);
                                }
                            }
                        }

                        // The task's language override is added to the token only if no
                        // userLanguage is present, so repeated runs on the same instance do not
                        // append it twice.
                        if (state.taskItem.overrideLanguage.Length > 0)
                        {
                            if (!_runAsUser.Contains("&userLanguage="))
                            {
                                _runAsUser += "&userLanguage=" + state.taskItem.overrideLanguage;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                // When the run fails and an on-error task code is set, that code is resolved
                // through the state's parameter combinations, looked up and run in its own engine.
                // The original run is still reported as failed.
                if (!_ExecuteStart(state, out errorMessage))
                {
                    if (state.taskItem.onErrorTaskCode.Trim().Length > 0)
                    {
                        string onErrorTaskCodeResolved;
                        string tempTaskCode = state.taskItem.onErrorTaskCode;
                        // The resolved code replaces the configured one; if resolving leaves it
                        // blank, the method returns false with no on-error run.
                        state.ResolveParmComb(ref tempTaskCode, out onErrorTaskCodeResolved);
                        tempTaskCode = tempTaskCode.Trim();
                        if (tempTaskCode.Length == 0) return false;

                        // Only a direct self-reference is refused, compared ignoring case; a chain
                        // that leads back to this task through another task is not detected here.
                        if (tempTaskCode.Equals(state.taskItem.code, StringComparison.OrdinalIgnoreCase))
                        {
                            errorMessage += "\r\nOn Error Task Code " + tempTaskCode + " it is the same as the main Task Code so would loop forever!";
                            return false;
                        }
                        TaskItem taskItem;
                        if (!_gateway.server.scheduler.TaskFind(state.userSessionID, _serviceCode, tempTaskCode, "", out taskItem))
                        {
                            errorMessage += "\r\nInvalid On Error Task Code " + tempTaskCode;
                            return false;
                        }
                        // A new engine is used so that the on-error run's instance fields do not
                        // change this one's. It receives the failing run's message and the failing
                        // task's unique code through onErrorState.
                        TaskExecute te = new TaskExecute(_gateway, _serviceCode, _localization, _runAsUser, _runAsPassword, _runAsLang, _logonFailed);
                        TaskExecuteState onErrorState = new TaskExecuteState(te, state.userSessionID, taskItem, te._GetBaseURL());
                        onErrorState.onErrorMessage = errorMessage;
                        onErrorState.onErrorTaskCode = state.taskItem.codeUnique;
                        onErrorTaskCodeResolved = "";
                        // te.Execute runs the full pipeline, including that task's own on-error
                        // handling and finish status; its error text is appended to this run's
                        // message.
                        if (!te.Execute(onErrorState,out onErrorTaskCodeResolved))
                        {
                            errorMessage += "\r\nOn Error Task: " + tempTaskCode + " had an error: " + onErrorTaskCodeResolved;
                            return false;
                        }
                        errorMessage += "\r\n\r\nExecuted On Error Task Code " + tempTaskCode;
                    }
                    // Returns false even after a successful on-error task, so callers still see
                    // the original failure.
                    return false;
                }
            }
            catch (Exception ep)
            {
                if (errorMessage.Length > 0)
                {
                    errorMessage += "\r\n" + ep.Message;
                }
                else
                {
                    errorMessage = ep.Message;
                }
                return false;
            }
            finally
            {
                // Runs for every path past the service-restriction check, success included,
                // recording the finish with whatever errorMessage holds at that point.
                ExecuteExitStatusSet(state, errorMessage);
            }
            return true;
        }
    


        /// <summary>
        /// Does the main work of one run: pre-checks, optional hand-off to the server, parameter
        /// loading, and a scan of the actions that runs Query Combinations queries before _Execute
        /// is called once or once per combination row. Its finally block writes the END or error
        /// history item and a log warning.
        /// </summary>
        public bool _ExecuteStart(TaskExecuteState state, out string errorMessage)
        {
            string onErrorResolved = "";
            errorMessage = "";
            bool isOnServer = false;
            bool isServerCode = false;

            // A disabled task returns true right away, but the finally block still runs, so with
            // history mode [All] an END history item is written although no START item was.
            try
            {
                ///
                /// Ensure the task isn't disabled
                /// 
                if (!state.taskItem.enabled) return true;

                // The server late-binds the parameterless constructor (004 GatewaySchedulerTaskExecute) and sets no localization.
                if (_localization == null) _localization = new galrarix.Windows.Localization(_gateway.server.languages.LocalizationCreate());

                ///
                /// Extract Query Combinations
                /// 
                state.errorMessage = "";
                state.queryCombPresent = false;
                state.queryCombEndIndex = -1;
                state.queryCombStartIndex = -1;

                // Holds one result set per Query Combinations action, in action order. Index 0 is
                // the outer level, and at most three levels are allowed further down.
                List<Results> queryCombination = new List<Results>();   //This is shared between multiple rows
                state.rsComb = new Results();
                // isOnServer is true when the run location contains "[Server]" (case-insensitive)
                // or when this machine is the server; isServerCode keeps the second fact on its
                // own for the history decisions.
                isServerCode = _gateway.server.scheduler.UserMyMachineIsServer(state.userSessionID, _serviceCode);
                //If the server code set and that machine is the actual server then pass through
                isOnServer = state.taskItem.runLocation.ToLower().Contains("[Server]".ToLower()) | isServerCode;

                // The message differs depending on whether the run-as text looks like a built-in
                // system account ("AUTHORITY" or "SYSTEM" in any case) or like the current Windows
                // user of this process.
                if (_logonFailed)
                {
                    errorMessage = "LOGON FAILED: " + _runAsUser;
                    if (_runAsUser.ToUpper().Contains("AUTHORITY") || _runAsUser.ToUpper().Contains("SYSTEM"))
                    {
                        errorMessage += "\r\nIt looks like the Jalranex Windows Service is running as a built-in network account (Local System) and this is not trusted in Site Setup\r\nThis can be fix by changing the Windows Service to run as an Windows User Account that Site Setup does trust or\r\nchange the Task to use the Current User option in Run as User Account on the General Tab.";
                    }
                    else
                    {
                        string loggedInAs = System.Environment.UserDomainName + @"\" + System.Environment.UserName;
                        errorMessage += "\r\nTo fix this check to ensure the Jalranex Windows Service run as Account " + loggedInAs + " is trusted in Site Setup\r\nAlso you can try setting the Task to use the Current User option in Run as User Account on the General Tab.\r\n";
                    }
                    Environment.ExitCode = -3;
                    return false;
                }

                ///
                /// Add Start History item for this Task and Instance
                /// 
                if (state.taskItem.historyMode.Contains("[All]") && !testMode)
                {
                    // START history is skipped only for a manual run from a client that will be
                    // handed to the server, because the server-side run writes its own. Scheduled
                    // runs, runs not marked [Server], and any run on the server machine write it.
                    if (!(state.manualExecute & isOnServer) || isServerCode)
                    {
                        HistoryItem item = new HistoryItem(state.taskItem.group, state.taskItem.code, "INFO", state.taskItem.runLocation, "START", state.startGuid.ToString(), state.taskItem.author);
                        _gateway.server.scheduler.HistoryCommit(state.userSessionID, _serviceCode, item, out errorMessage);
                    }
                }

                // Clears anything HistoryCommit returned, so a failed history write does not fail
                // the task.
                errorMessage = "";


                ///
                /// Ensure Licenses exist
                /// 
                string errorMessage2 = "";
                bool limitExceeded = false;

                try
                {
                    // The license check is made only when dmDeployed is empty; a license check
                    // that throws is ignored and the run goes on.
                    if (state.taskItem.dmDeployed.Length <= 0 )
                    {
                        if (!_gateway.server.scheduler.LicenseAllowsAccess(state.userSessionID, _serviceCode, "", out limitExceeded, out errorMessage2))
                        {
                            errorMessage = "Scheduler requires at least five full user licenses before Tasks can be executed.\r\nAlso check to see if the license has expired or not.";
                            Log.Error("SchedulerTask", errorMessage, 403);
                            Environment.ExitCode = -3;
                            return false;
                        }
                    }
                }
                catch
                {
                }



                ///
                /// Retarget to Server Machine if required.
                /// 
                try
                {
                    _responseMessage = "";

                    // Server-side runs first check the folder restriction and the command-line and
                    // SQL permissions against every enabled action, then, if this machine is not
                    // the server, hand the whole task to the server.
                    if (isOnServer)
                    {
                        _restrictServerSideToFolder = _gateway.server.scheduler.UserAllowServerSideFolder(state.userSessionID, this._serviceCode);

                        //Double check to ensure HTM or Post actions don't seem to execute COMMANDLINE.EXE

                        if (!_gateway.server.scheduler.UserAllowServerSideCommandLine(state.userSessionID, this._serviceCode))
                        {
                            // Refuses the run if any enabled CommandLine, PowerShell or NodeJs
                            // action exists, so that it fails before any action starts rather than
                            // partway through the list.
                            for (int s = 0; s < state.taskItem.actions.items.Count; s++)
                            {
                                TaskActionItem sItem = state.taskItem.actions.items[s];
                                if (!sItem.enabled) continue;
                                if (sItem.TypeEnum == TaskActionItem.Type.PowerShell || sItem.TypeEnum == TaskActionItem.Type.NodeJs || sItem.TypeEnum == TaskActionItem.Type.CommandLine)
                                {
                                    errorMessage = _localization.GetText("UserAllowSchedulerServerSideCmdLine") + ": " + _localization.GetText("SecurityAccessDenied") + "\r\nSite Setup Permissions do not allow Scheduler Command Line, PowerShell or NodeJs actions on the server. Task: " + state.taskItem.codeUnique + "." + sItem.code;
                                    Environment.ExitCode = -3;
                                    return false;
                                }
                            }
                        }

                        // Besides failing on any enabled SQL action, this records the denial in
                        // _sqlAccessDenied for use during action execution.
                        if (!_gateway.server.scheduler.UserAllowServerSideSQL(state.userSessionID, this._serviceCode))
                        {
                            _sqlAccessDenied = true;
                            //Double check to ensure HTM or Post actions don't seem to execute SQL!

                            for (int s = 0; s < state.taskItem.actions.items.Count; s++)
                            {
                                TaskActionItem sItem = state.taskItem.actions.items[s];
                                if (!sItem.enabled) continue;
                                if (sItem.TypeEnum == TaskActionItem.Type.SQL )
                                {
                                    errorMessage = _localization.GetText("UserAllowSchedulerServerSideSQL") + ": " + _localization.GetText("SecurityAccessDenied") + "\r\nSite Setup Permissions do not allow Scheduler SQL actions on the server. Task: " + state.taskItem.codeUnique + "." + sItem.code;
                                    Environment.ExitCode = -3;
                                    return false;
                                }
                            }
                        }


                        //Is the actual server code? If so no need to reroute
                        if (!_gateway.server.scheduler.UserMyMachineIsServer(state.userSessionID, _serviceCode))
                        {
                            //IF the Scheduler is setup to run Tasks on the server
                            if (!_gateway.server.scheduler.TaskExecuteOnServer(state.userSessionID, _serviceCode, state.taskItem.codeUnique, "", "", out errorMessage))
                            {
                                if (errorMessage.Length == 0)
                                {
                                    errorMessage = "Unknown error: " + state.taskItem.codeUnique;
                                }
                                Environment.ExitCode = -3;
                                return false;
                            }
                            // After a successful hand-off the method returns true without running
                            // anything locally; the caller gets the "started on server" text
                            // through _responseMessage.
                            _responseMessage = _localization.GetText("SchedulerTaskStartedOnServer") + "\r\n" + _localization.GetText("SchedulerTaskHistoryWIllContainResults");
                            return true;
                        }
                    }
                    else
                    {
                        _restrictServerSideToFolder = "";
                    }
                }
                catch (Exception exServer)
                {
                    // Any exception in the permission checks or the hand-off fails the run with
                    // the task code prefixed and exit code -3.
                    errorMessage = state.taskItem.codeUnique + ": Server permission check or server execution failed: " + exServer.Message;
                    Environment.ExitCode = -3;
                    return false;
                }




                ///
                /// Delete history
                /// 
                if (state.taskItem.historyClearOption != 0.0 && !testMode)
                {
                    // A non-zero clear option deletes history for this task. A negative option is
                    // followed by a new START item, because the deletion can remove the START item
                    // written above; that re-inserted item carries an empty instance id.
                    _gateway.server.scheduler.HistoryDelete(state.userSessionID, _serviceCode, state.taskItem.codeUnique, state.taskItem.historyClearOption, out errorMessage);

                    //Re-insert this after it has been deleted
                    if (state.taskItem.historyMode.Contains("[All]") && state.taskItem.historyClearOption < 0)
                    {
                        HistoryItem item = new HistoryItem(state.taskItem.group, state.taskItem.code, "INFO", state.taskItem.runLocation, "START", "", state.taskItem.author);
                        _gateway.server.scheduler.HistoryCommit(state.userSessionID, _serviceCode, item, out errorMessage);
                    }
                }

                ///
                /// Load Task Parameters
                /// 

                if (Library.Strings.GroomWhiteSpace(state.taskItem.Parameters.Trim()).Length > 0)
                {
                    // Each non-blank line becomes one TaskParametersItem in order; duplicate names
                    // are all added.
                    string[] parmSplit = Library.Strings.GroomCrLfForTextBox(state.taskItem.Parameters).Replace("\r\n", "\n").Split('\n');
                    foreach (string p in parmSplit)
                    {
                        string parm2 = p;
                        if (parm2.Trim().Length == 0) continue;
                        if (parm2.Contains("[_!s"))
                        {
                            // Escape tokens inside a value become real tab, newline and
                            // carriage-return characters before the line is split into name and
                            // value.
                            parm2 = parm2.Replace("[_!sTab]", "\t").Replace("[_!sN]", "\n").Replace("[_!sR]", "\r");
                        }
                        if ( parm2.Trim().StartsWith("_Expression(") )
                        {
                            // The text between the first "(" and the final character is evaluated,
                            // and the whole line is replaced by the formatted result, which must
                            // itself be a "name=value" line to pass the check below.
                            string expr = galrarix.Library.Strings.MidZ(parm2, parm2.IndexOf("(") + 1, parm2.Length);
                            expr = Library.Strings.MidZ(expr.Trim(), 0, expr.Trim().Length - 1);
                            parm2 = galrarix.Library.Strings.FormatObject( ExpressionEval( state, expr, null));
                        }
                        

                        // The split is at the first "=", so "Url=a=b" gives name "Url" and value
                        // "a=b". A line with no "=" or starting with "=" fails the run. The name
                        // is not trimmed.
                        int ix2 = parm2.IndexOf("=");
                        if (ix2 <= 0)
                        {
                            errorMessage = "Invalid format, missing = in Query Parameter near " + parm2;
                            return false;
                        }
                        string itemName = Library.Strings.MidZ(parm2, 0, ix2);
                        string itemValue = Library.Strings.MidZ(parm2, ix2 + 1, parm2.Length);
                        state.taskParams.Add(new TaskParametersItem(itemName, itemValue));
                    }
                }


                ///
                /// Validate Actions
                /// 
                if (state.taskItem.actions == null)
                {
                    // Ensures the action scan and _Execute always have a list to iterate, even for
                    // a task saved without actions.
                    state.taskItem.actions = new TaskAction();
                }


                try
                {
                    // The start time is stored on the state before it is recorded, because
                    // ExecuteExitStatusSet later passes the same value with the finish time; a
                    // failure to record it is ignored.
                    state.startTimeExecuteUTC = DateTime.UtcNow;
                    _gateway.server.scheduler.TaskLastRunStartSet(state.userSessionID, _serviceCode, state.taskItem.codeUnique, state.startGuid.ToString(), state.startTimeExecuteUTC, Environment.MachineName, state.userSessionID.ToString(), "");
                }
                catch
                {
                }


                ///
                /// Extract any resources
                /// 

                try
                {
                    if (state.taskItem.resources == null)
                    {
                        state.taskItem.resources = new galrarix.Types.Scheduler.TaskResourceList();
                    }
                    // Writes the task's embedded resources into its default folder before any
                    // action runs, so actions can read them from there; failures are ignored.
                    state.taskItem.resources.Sync(state.taskItem.folderDefault,true,false);
                }
                catch
                {
                }


                // maxCombinations becomes the largest positive program value of any Query
                // Combinations action; qcRequested is set when a plain action before the first
                // combination start refers to [TASKP].
                int maxCombinations = 0;
                bool qcRequested = false;

                ///
                /// Execute all the actions in the list                
                /// 
                for (int ix = 0; ix < state.taskItem.actions.items.Count; ix++)
                {
                    ///
                    /// Reset the requested status on each action, as it may fail validation
                    /// 
                    state.actionStatus = TaskExecuteState.ActionStatus.None;
                    // This loop only scans: it finds the combination start and end markers and
                    // runs the combination queries. The actions themselves are run later through
                    // _Execute.
                    if (state.taskItem.actions.items[ix].enabled)
                    {
                        // Works on a clone, so that changes to the action object made during the
                        // scan are not made on the task's stored action.
                        TaskActionItem xitem = state.taskItem.actions.items[ix].Clone();
                        if (xitem.enabled && xitem.code.Length != 0)
                        {
                            ///
                            /// End one Query Combinations Group
                            /// 
                            if (xitem.TypeEnum == TaskActionItem.Type.QueryCombinationsEnd)
                            {
                                // Only the first end marker is recorded; later end markers are
                                // ignored.
                                if (state.queryCombEndIndex == -1)
                                {
                                    if (state.queryCombStartIndex > ix)
                                    {
                                        errorMessage = state.taskItem.codeUnique + ":" + xitem.code + ": Query Combinations End must come after Query Combinations not before";
                                        return false;
                                    }
                                    state.queryCombEndIndex = ix;
                                }
                            }
                            else
                            {
                                // Marks that a plain action placed before the first combination
                                // refers to task parameters, which makes the before-combination
                                // pass run during the scan rather than after it.
                                if (xitem.TypeEnum == TaskActionItem.Type.None && state.queryCombStartIndex == -1 && xitem.media.Contains("[TASKP]"))
                                {
                                    qcRequested = true;
                                }
                                ///
                                /// Start one Query Combinations Group
                                /// 
                                if (xitem.TypeEnum == TaskActionItem.Type.QueryCombinations)
                                {
                                    if (state.queryCombStartIndex == -1)
                                    {
                                        // Only the first Query Combinations action sets the start
                                        // index, but every later one still adds its own query
                                        // level below. When qcRequested is set, the
                                        // before-combination pass (mode 1) runs here, before any
                                        // combination query executes.
                                        state.queryCombStartIndex = ix;
                                        if (qcRequested)
                                        {
                                            state.queryCombPresent = true;
                                            state.queryCombMode = 1; //Before Q.Comb. Mode
                                            if (!_Execute(state, out errorMessage))
                                            {
                                                return false;
                                            }

                                        }
                                    }

                                    ///
                                    /// Calculate maximum task queuing
                                    /// 
                                    if (galrarix.Library.Data.ValInt(xitem.program) > 0)
                                    {
                                        // Takes the highest limit across all combination actions,
                                        // so one action with a large value raises the limit for
                                        // the whole product.
                                        int xPrg = galrarix.Library.Data.ValInt(xitem.program);
                                        if (xPrg > maxCombinations)
                                        {
                                            maxCombinations = xPrg;
                                        }
                                    }
                                    ///
                                    /// Begin staging Query Combinations
                                    /// 
                                    Query.Command.Item qItem = xitem.queryItem;

                                    // A combination action contributes a level only if it has a
                                    // query with at least one output column; otherwise it adds
                                    // nothing to queryCombination.
                                    if (qItem != null && qItem.output != null && qItem.output.items.Count > 0)
                                    {
                                        Results rsQNew = new Results();
                                        // The action's arguments are resolved against task
                                        // parameters and then applied to the query filters. rsComb
                                        // is still empty at this stage, so arguments cannot use
                                        // values from earlier combination levels, as the appended
                                        // message explains.
                                        string qArgumentIn = xitem.arguments;
                                        string qArgumentOut = "";
                                        state.actionItem = xitem;
                                        
                                        // For the file-system-change query, the FileWatchList task
                                        // parameter, when present, is added as an IsLike filter on
                                        // the file list buffer.
                                        if (qItem.productCode.Equals("System") && qItem.tableCode.Equals("FileSystemChange"))
                                        {
                                            string fileWatchParm = state.taskParams.FindValue("FileWatchList", "");
                                            if (fileWatchParm.Length > 0)
                                            {
                                                qItem.filter.items.Add(new galrarix.Query.Command.FilterItem("/FileListBuffer", galrarix.Query.Command.FilterOperator.IsLike, fileWatchParm));
                                            }
                                        }

                                        //Resolve TASK P Parameters 
                                        if (!state.ResolveParmComb(ref qArgumentIn, out errorMessage))
                                        {
                                            errorMessage = state.taskItem.codeUnique + ":" + xitem.code + ": " + errorMessage;
                                            if (queryCombination.Count > 0)
                                            {
                                                errorMessage += "\r\nReference the output of the Query Combination Output values above is not support.";
                                            }
                                            return false;
                                        }

                                        //Resolve Filters
                                        if (!ResolveQueryFilters(state, qArgumentIn, qItem, out qArgumentOut, out errorMessage))
                                        {
                                            errorMessage = state.taskItem.codeUnique + ":" + xitem.code + ": Query Reference: " + errorMessage;
                                            return false;
                                        }

                                        //Execute Query
                                        if (!this._gateway.query.Execute(state.userSessionID, qItem, true, out rsQNew ) )
                                        {
                                            // A failed query stops the whole run with the query's
                                            // own status message.
                                            errorMessage = state.taskItem.codeUnique + ":" + xitem.code + ": Query Combinations error " + qItem.status.message;
                                            return false;
                                        }
                                        state.queryCombPresent = true;
                                        state.queryCombMode = 1; //Before Q.Comb. Mode

                                        queryCombination.Add(rsQNew);
                                    }
                                }
                            }
                        }
                    }
                }

                // With no positive limit on any combination action, the product of row counts may
                // reach 1000.
                if (maxCombinations <= 0) maxCombinations = 1000;
                ///
                /// Ensure we don't have too deep nesting or too many combinations.
                /// 
                if (queryCombination.Count > 0)
                {
                    // The limit applies to the running product of row counts at each level. For
                    // example 20 rows then 60 rows gives 1200 at level 2, which exceeds 1000 and
                    // fails there. "<NoLimits>" in the task description, ignoring case, turns the
                    // check off. A null row list counts as zero rows.
                    int totalCombinations = 1;
                    for (int ix = 0; ix < queryCombination.Count; ix++)
                    {
                        if (queryCombination[ix].row == null)
                        {
                            queryCombination[ix].row = new RowList();
                        }
                        if (ix == 0)
                        {
                            totalCombinations = queryCombination[ix].row.items.Count;
                        }
                        else
                        {
                            totalCombinations = totalCombinations * queryCombination[ix].row.items.Count;
                        }
                        if (totalCombinations > maxCombinations && !(state.taskItem.description.ToLower().Contains("<NoLimits>".ToLower())))
                        {
                            errorMessage = state.taskItem.codeUnique + ": Query Combinations exceed limit " + maxCombinations.ToString() + " at level " + (ix+1).ToString() + " with total of " + totalCombinations.ToString();
                            return false;
                        }
                    }
                    // The depth limit is checked after the product check, so a four-level task can
                    // fail on the product limit first.
                    if (queryCombination.Count > 3)
                    {
                        errorMessage = state.taskItem.codeUnique + ": Query Combinations are nested too deep, limit of 3 has been exceeded.";
                        return false;
                    }
                }


                if (state.queryCombPresent)
                {
                    // Runs the before-combination pass here when a combination exists past the
                    // first action and the pass did not already run during the scan.
                    if (state.queryCombStartIndex > 0 && !qcRequested )
                    {
                        state.queryCombMode = 1; //Before Q.Comb. Mode
                        if (!_Execute(state, out errorMessage))
                        {
                            return false;
                        }

                    }
                    int qc = 0;
                    // In mode 2, _Execute sees one combined row in state.rsComb that holds the
                    // current row of each level side by side, with columns from level 0 first.
                    state.queryCombMode = 2; //During Q.Comb. Mode

                    foreach (RowItem rt in queryCombination[qc].row.items)
                    {
                        qc = 0;
                        // A new rsComb with a single row is made for each outer row, so the
                        // level-1 and level-2 columns are appended again for every outer row.
                        state.rsComb = new Results();
                        state.rsComb.row = new RowList();
                        RowItem rrt = new RowItem();
                        state.rsComb.row.Add(rrt);

                        ///
                        /// NEW rsComb needs ALL columns even available ones!
                        /// 
                        foreach (ColumnItem sourceColumn in queryCombination[qc].column.items)
                        {
                            ColumnItem columnCopy = new ColumnItem(sourceColumn.caption, sourceColumn.uniqueCode);
                            columnCopy.dataType = sourceColumn.dataType;
                            columnCopy.hidden = sourceColumn.hidden;
                            state.rsComb.column.Add(columnCopy);
                        }

                        foreach (CellItem c in rt.cell)
                        {
                            rrt.Add(c.value);
                        }
                        // With a single level, the actions run once per outer row.
                        if (queryCombination.Count == qc+1)
                        {
                            state.errorMessage = "";
                            if (!_Execute(state, out errorMessage))
                            {
                                // "Invalid StatusSet" always fails the run. Otherwise "<CONTINUE>"
                                // moves to the next row, "<ABORT>" leaves this level's loop and
                                // goes on to the after pass, and "<EXIT>" returns success at once,
                                // skipping the after pass. Any other message fails the run.
                                if (!errorMessage.Contains("Invalid StatusSet"))
                                {
                                    if ( errorMessage != null && errorMessage.Contains("<CONTINUE>") )
                                    {
                                        errorMessage = "";
                                        state.errorMessage = "";
                                        continue;
                                    }
                                    else if ( errorMessage != null && errorMessage.Contains("<ABORT>") )
                                    {
                                        errorMessage = "";
                                        state.errorMessage = "";
                                        break;
                                    }
                                    else if (errorMessage != null && errorMessage.Contains("<EXIT>"))
                                    {
                                        errorMessage = "";
                                        state.errorMessage = "";
                                        return true;
                                    }
                                }
                                return false;
                            }                        
                            continue;
                        }
                        // Moves to level 1; the level-1 columns are appended after the level-0
                        // columns of the current combined row.
                        qc++;

                        ///
                        /// Ensure we add a new rsComb since this represents the next level nesting column names
                        /// 
                        foreach (ColumnItem sourceColumn in queryCombination[qc].column.items)
                        {
                            ColumnItem columnCopy = new ColumnItem(sourceColumn.caption, sourceColumn.uniqueCode);
                            columnCopy.dataType = sourceColumn.dataType;
                            columnCopy.hidden = sourceColumn.hidden;
                            state.rsComb.column.Add(columnCopy);
                        }


                        foreach (RowItem ru in queryCombination[qc].row.items)
                        {
                            // Before each inner row, the combined row is cut back to the level-0
                            // cells, working from the highest index down. For example, with 2
                            // level-0 and 3 level-1 columns, indexes 4 to 2 are removed and then 3
                            // new cells are added. The catch absorbs removals past the current
                            // cell count, which happen on the first inner row.
                            int totalItems = 0;
                            for (int p = 0; p <= qc; p++)
                            {
                                totalItems += queryCombination[p].column.items.Count;
                            }
                            ///
                            /// Was: ' this deleting things not added so called TRY/CATCH!
                            /// 
                            /// 
                            for (int p = totalItems - 1; p > 0; p--)
                            {
                                try
                                {
                                    if (p > queryCombination[0].column.items.Count - 1)
                                    {
                                        rrt.cell.RemoveAt(p);
                                    }
                                }
                                catch
                                {
                                }
                            }
                            foreach (CellItem c in ru.cell)
                            {
                                rrt.Add(c.value);
                            }
                            // With exactly two levels, the actions run for each pair of rows;
                            // "<ABORT>" here ends only the inner loop, and the next outer row
                            // still runs.
                            if (queryCombination.Count == 2)
                            {
                                state.errorMessage = "";
                                if (!_Execute(state, out errorMessage))
                                {
                                    if (errorMessage != null && !errorMessage.Contains("Invalid StatusSet") )
                                    {
                                        if ( errorMessage != null && errorMessage.Contains("<CONTINUE>") )
                                        {
                                            errorMessage = "";
                                            state.errorMessage = "";
                                            continue;
                                        }
                                        else if ( errorMessage != null && errorMessage.Contains("<ABORT>") )
                                        {
                                            errorMessage = "";
                                            state.errorMessage = "";
                                            break;
                                        }
                                        else if (errorMessage != null && errorMessage.Contains("<EXIT>"))
                                        {
                                            errorMessage = "";
                                            state.errorMessage = "";
                                            return true;
                                        }
                                    }
                                    return false;
                                }                                
                                continue;
                            }
                            // Third level: its columns are added only while rsComb holds exactly
                            // the level-0 and level-1 columns, so they are appended once per outer
                            // row, on its first inner row.
                            qc=2;

                            ///
                            /// Ensure we add a new rsComb since this represents the next level nesting column names
                            /// 
                            if (state.rsComb.column.items.Count == queryCombination[0].column.items.Count + queryCombination[1].column.items.Count)
                            {
                                foreach (ColumnItem sourceColumn in queryCombination[qc].column.items)
                                {
                                    ColumnItem columnCopy = new ColumnItem(sourceColumn.caption, sourceColumn.uniqueCode);
                                    columnCopy.dataType = sourceColumn.dataType;
                                    columnCopy.hidden = sourceColumn.hidden;
                                    state.rsComb.column.Add(columnCopy);
                                }
                            }
                            foreach (RowItem sru in queryCombination[qc].row.items)
                            {
                                totalItems = 0;
                                for (int p = 0; p <= qc; p++)
                                {
                                    totalItems += queryCombination[p].column.items.Count;
                                }
                                for (int p = totalItems-1; p > 0; p--)
                                {
                                    try
                                    {
                                        // Cuts the combined row back to the level-0 and level-1
                                        // cells before appending the current level-2 row, in the
                                        // same way as the level-1 trim.
                                        if (p > queryCombination[0].column.items.Count + queryCombination[1].column.items.Count - 1)
                                        {
                                            rrt.cell.RemoveAt(p);
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                                foreach (CellItem c in sru.cell)
                                {
                                    rrt.Add(c.value);
                                }
                                if (queryCombination.Count == 3)
                                {
                                    state.errorMessage = "";
                                    // With three levels, the actions run for every triple of rows,
                                    // and the same status tokens apply.
                                    if (!_Execute(state, out errorMessage))
                                    {
                                        if (errorMessage != null && !errorMessage.Contains("Invalid StatusSet"))
                                        {
                                            if (errorMessage != null && errorMessage.Contains("<CONTINUE>"))
                                            {
                                                errorMessage = "";
                                                state.errorMessage = "";
                                                continue;
                                            }
                                            else if (errorMessage != null && errorMessage.Contains("<ABORT>"))
                                            {
                                                errorMessage = "";
                                                state.errorMessage = "";
                                                // An abort here leaves only the innermost loop, so
                                                // the run goes on with the next level-1 row.
                                                break;
                                            }
                                            else if (errorMessage != null && errorMessage.Contains("<EXIT>"))
                                            {
                                                errorMessage = "";
                                                state.errorMessage = "";
                                                return true;
                                            }
                                        }
                                        return false;
                                    }
                                    continue;
                                }
                            }
                        }
                    }

                    // The after-combination pass (mode 3) runs only when an end marker was found,
                    // and it is skipped when any row returned "<EXIT>".
                    if (state.queryCombEndIndex >= 0)
                    {
                        state.queryCombMode = 3; //After Q.Comb. Mode
                        if (!_Execute(state, out errorMessage))
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    // Without combinations the actions run once, and "<CONTINUE>", "<ABORT>" and
                    // "<EXIT>" are all treated as success.
                    if (!_Execute(state, out errorMessage))
                    {
                        if (errorMessage != null && errorMessage.Contains("<CONTINUE>"))
                        {
                            errorMessage = "";
                            state.errorMessage = "";
                            return true;
                        }
                        else if (errorMessage != null && errorMessage.Contains("<ABORT>"))
                        {
                            errorMessage = "";
                            state.errorMessage = "";
                            return true;
                        }
                        else if (errorMessage != null && errorMessage.Contains("<EXIT>"))
                        {
                            errorMessage = "";
                            state.errorMessage = "";
                            return true;
                        }
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // An exception keeps any message already set and adds the runtime text after it.
                if (errorMessage.Length == 0)
                {
                    errorMessage = "Runtime: " + ex.Message;
                }
                else
                {
                    errorMessage += "\r\nRuntime: " + ex.Message;
                }
                return false;
            }
            finally
            {
                ///
                /// Add End History item for this Task and Instance
                /// 
                try
                {
                    // END history and error logging run on every return path of the try block,
                    // including the early true returns for disabled and handed-off tasks, unless
                    // testMode is set.
                    if (!testMode)
                    {
                        string logLevel = "INFO";
                        if (state == null)
                        {
                            state = new TaskExecuteState(this, Guid.Empty, null, "");
                        }
                        if (state.taskItem == null)
                        {
                            state.taskItem = new TaskItem();
                        }
                        if (errorMessage.Length > 0)
                        {
                            logLevel = "ERROR";
                            // Errors are logged as ERROR unless the task sets its own category; a
                            // category of "NONE", ignoring case, suppresses both the log warning
                            // and the history item.
                            if (state.taskItem.errorCategorylogMessage.Length > 0)
                            {
                                logLevel = state.taskItem.errorCategorylogMessage;
                            }
                            if (!logLevel.Equals("NONE", StringComparison.OrdinalIgnoreCase))
                            {

                                // onErrorResolved is still empty here, because it is only filled
                                // on the success path below, so the extra line is never added to
                                // the log text.
                                string tmp = onErrorResolved;
                                if (tmp.Length > 0) tmp = "\r\n" + tmp;
                                if (App.instance.Active())
                                {
                                    Log.Warning("Scheduler: " + state.taskItem.codeUnique + " Instance: " + App.instance.code, errorMessage + tmp, 9999);
                                }
                                else
                                {
                                    Log.Warning("Scheduler: " + state.taskItem.codeUnique, errorMessage + tmp, 9999);
                                }
                            }
                        }
                        // Matches the START-history rule: a manual client run handed to the server
                        // writes no END item, because the server-side run writes its own.
                        if ((state.manualExecute & isOnServer) && !isServerCode)
                        {
                            //Don't add history items, since it will get added by the server side execution
                        }
                        else
                        {
                            // On success the status is "END" and the start GUID is used as the
                            // instance id; on error the status is the error text and the instance
                            // id stays empty.
                            string status = errorMessage;
                            if (status.Length == 0)
                            {
                                status = "END";
                                onErrorResolved = state.startGuid.ToString();
                            }
                            // History mode [All] records every run; an empty history mode records
                            // failures only. A history write failure is ignored through
                            // errorMessage2.
                            if (state.taskItem.historyMode.Contains("[All]") || (state.taskItem.historyMode.Length == 0 && errorMessage.Length > 0))
                            {
                                if (!logLevel.Equals("NONE", StringComparison.OrdinalIgnoreCase))
                                {
                                    string errorMessage2;
                                    HistoryItem item = new HistoryItem(state.taskItem.group, state.taskItem.code, logLevel, state.taskItem.runLocation, status, onErrorResolved, state.taskItem.author);
                                    _gateway.server.scheduler.HistoryCommit(state.userSessionID, _serviceCode, item, out errorMessage2);
                                }
                            }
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
