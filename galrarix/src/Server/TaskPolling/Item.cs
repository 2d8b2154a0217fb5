/*
 * Builds one scheduler polling entry from a task and one of its triggers. The entry's category can
 * be message queue, service timer, file-system change or none, and each category fills its timing
 * with default values. When a recognised trigger has processOut false, the constructor resolves
 * the task's run-as credentials and opens a user session; if that fails, the entry drops back to
 * Category.None and an ERROR history row is written. File-system entries can then start a watcher,
 * whose static handlers filter raw events and queue the surviving ones on that watcher. ThreadPool
 * wraps one worker thread's state and priority, and InProcess lazily fetches shared gateway
 * objects before asking for session ids.
 */
using System;
using System.Collections.Generic;
using IO = System.IO;

using galrarix.Types;
using galrarix.Library;

namespace galrarix.Server.TaskPolling
{
    /// <summary>
    /// One schedulable unit for one task/trigger pair. Its category, timing, message-queue settings
    /// and run-as user details are fixed once by the constructor.
    /// </summary>
    public class Item
    {
        /// <summary>
        /// A fresh id is generated for each instance, so rebuilding an entry for the same task
        /// gives it a new id; uniqueCode is what stays the same.
        /// </summary>
        public Guid id = Guid.NewGuid();
        public Category category = Category.None;
        public string uniqueCode = "";
        public Schema.Version version = new Schema.Version();

        public bool preventDoubleRun;

        public ItemMessageQueue messageQueue = new ItemMessageQueue();
        public ItemTiming timing = new ItemTiming();
        /// <summary>
        /// Used by the constructor to read server settings, validate users, create sessions and
        /// write history rows.
        /// </summary>
        public Core _core;
        public List parent;
        public object value;
        public Guid triggerId = Guid.Empty;
        public string userArgs = "";
        public Guid userSessionId = Guid.Empty;
        public string userRunAs = "";
        public string userRunAsPwd = "";
        public string userRunAsLang = "";
        public string paramList = "";
        public galrarix.Types.Scheduler.TaskItem taskItem;

        public Int32 errorCount = 0;
        public Int32 executeCount = 0;
        public bool deadWood;
        public bool processed;

        /// <summary>
        /// Copied from trigger.processOut. When it is false for a recognised trigger type, the
        /// constructor needs a user session for the task.
        /// </summary>
        public bool processRunAsOutOfProcess;
        public int processMax;
        public int processPriority;
        public int processMaxTimeSec;

        public bool manualMode;

        /// <summary>
        /// Stays null unless FileSystemWatcherStart gets past its early parameter and attribute
        /// checks.
        /// </summary>
        public galrarix.Server.TaskPolling.FileSystemWatcherMain fileWatcher;

        /// <summary>
        /// A positive overrideSecInterval replaces whatever interval the trigger branch chose.
        /// wasUpdateOfExistingItem selects the argument set passed to SetNextExecutWindow at the
        /// end. The trigger's recurEvery may be rewritten in place when it is below 1.
        /// </summary>
        public Item(List parent, Core core, galrarix.Types.Scheduler.TaskItem task, galrarix.Types.Scheduler.TaskTriggerItem trigger, string path, bool wasUpdateOfExistingItem, int overrideSecInterval)
        {
            this.parent = parent;
            _core = core;

            this.uniqueCode = task.codeUnique;
            this.version = task.version;
            this.preventDoubleRun = task.preventDoubleRun;
            this.taskItem = task;
            this.userArgs = "";

            // Set only for the three recognised trigger types when processOut is false. It gates
            // the session block further down.
            bool userFail = false;
            this.triggerId = trigger.ID;
            // When refreshUserMode holds [RunAs] or [Editor], a quoted user:TUH argument is
            // appended. Its value is the hex form of "SL" plus the task code, encrypted with
            // Triple DES using the run-as token as the key.
            if (task.security.refreshUserMode.Contains("[RunAs]") || task.security.refreshUserMode.Contains("[Editor]"))
            {
                this.userArgs += " \"user:TUH=" + Data.StringToHex(Data.EncryptTripleDES("SL" + task.codeUnique, task.security.runAsToken)) + "\" ";
            }

            // A message-queue trigger needs a non-empty path. With an empty path every later
            // branch fails too, so the entry ends up as Category.None and no session is attempted.
            if (trigger.TypeGet() == galrarix.Types.Scheduler.TaskTriggerItem.Type.MessageQueue && path.Length > 0)
            {
                this.category = Category.TaskMessageQueue;
                this.messageQueue.path = path;
                this.timing.category = ItemTiming.Category.Interval;

                // Writes the default back into the trigger object itself, so the caller sees
                // recurEvery as 30 afterwards.
                if (trigger.recurEvery < 1)
                {
                    trigger.recurEvery = 30;
                }
                this.timing.intervalSecond = trigger.recurEvery;
                this.timing.delayStartUpSec = trigger.delayTaskForSeconds;
                // A negative startup delay is clamped to 0 rather than rejected.
                if (this.timing.delayStartUpSec < 0)
                {
                    this.timing.delayStartUpSec = 0;
                }

                // Receive mode is on only when the parameter equals "Receive", ignoring case. A
                // missing parameter gives "", which means not receive mode.
                this.messageQueue.modeReceive = trigger.parameters.FindValue("_TriggerMessageQueueMode", "").Equals("Receive", StringComparison.OrdinalIgnoreCase);
                this.messageQueue.nameId = trigger.parameters.FindValue("_TriggerMessageQueueMessageId", "Message.Queue.Id").Trim();
                this.messageQueue.nameData = trigger.parameters.FindValue("_TriggerMessageQueueMessageData", "").Trim();
                this.messageQueue.nameLabel = trigger.parameters.FindValue("_TriggerMessageQueueMessageLabel", "").Trim();
                this.messageQueue.containsLabel = trigger.parameters.FindValue("_TriggerMessageQueueContainsLabel", "");
                // A whitespace-only label filter becomes "" so that it counts as no filter. A
                // non-blank value keeps its surrounding spaces, unlike the trimmed name fields
                // above.
                if (this.messageQueue.containsLabel.Trim().Length == 0) { this.messageQueue.containsLabel = ""; }
                this.messageQueue.containsBody = trigger.parameters.FindValue("_TriggerMessageQueueContainsBody", "");
                if (this.messageQueue.containsBody.Trim().Length == 0) { this.messageQueue.containsBody = ""; }
                if (trigger.processOut == false)
                {
                    userFail = true;
                }
            }
            else if (trigger.TypeGet() == galrarix.Types.Scheduler.TaskTriggerItem.Type.ServiceTimer)
            {
                this.category = Category.ServiceTimer;
                if (trigger.recurEvery < 1)
                {
                    trigger.recurEvery = 30;
                }
                this.timing.intervalSecond = trigger.recurEvery;
                this.timing.delayStartUpSec = trigger.delayTaskForSeconds;
                if (this.timing.delayStartUpSec < 0)
                {
                    this.timing.delayStartUpSec = 0;
                }
                this.timing.attributes = trigger.attributes;
                // Examples: "" or "[TimeRange]" gives everyday true because neither contains
                // "[Day". "[Everyday][DayMon]" is true. "[DayMon][TimeRange]" is false because
                // "[Day" is present and the string is not just "[TimeRange]".
                this.timing.everyday = trigger.attributes.Contains("[Everyday]") || (!trigger.attributes.Contains("[Day") || trigger.attributes.Replace("[TimeRange]", "").Length == 0);

                // A daily timer records only the start time. finishTime and timeRangeActive are
                // left at their defaults.
                if (trigger.timeInterval.Contains("[Daily]"))
                {
                    this.timing.category = ItemTiming.Category.Daily;
                    this.timing.startTime = trigger.startOn;
                }
                else
                {
                    this.timing.category = ItemTiming.Category.Interval;
                    this.timing.timeRangeActive = false;
                    // The finish time defaults to the formatted start time, which makes an equal
                    // range that stays inactive.
                    if (trigger.attributes.Contains("[TimeRange]"))
                    {
                        this.timing.startTime = trigger.startOn;
                        this.timing.finishTime = Data.ValDateTime(trigger.parameters.FindValue("_TriggerServiceTimerFinishTime", Data.Format(trigger.startOn)));
                        // Compares the HHmmss strings, so only the time of day counts. For
                        // example, 08:00 to 17:00 ("080000" < "170000") is active, while 22:00 to
                        // 06:00 ("220000" > "060000") is not, so an overnight range stays
                        // inactive.
                        if (this.timing.startTime.ToString("HHmmss").CompareTo(this.timing.finishTime.ToString("HHmmss")) < 0)
                        {
                            this.timing.timeRangeActive = true;
                        }
                    }
                }

                if (trigger.processOut == false)
                {
                    userFail = true;
                }
            }
            else if (trigger.TypeGet() == galrarix.Types.Scheduler.TaskTriggerItem.Type.FileSystemChange)
            {
                this.category = Category.FileSystemChange;
                if (trigger.recurEvery < 1)
                {
                    // File-system triggers default to 5 seconds, unlike the 30 used by the other
                    // two types.
                    trigger.recurEvery = 5;
                }
                this.timing.intervalSecond = trigger.recurEvery;
                this.timing.delayStartUpSec = trigger.delayTaskForSeconds;
                if (this.timing.delayStartUpSec < 0)
                {
                    this.timing.delayStartUpSec = 0;
                }
                this.timing.attributes = trigger.attributes;

                if (trigger.processOut == false)
                {
                    userFail = true;
                }
            }
            else
            {
                // Unrecognised trigger types keep userFail false, so no session is created for
                // them.
                this.category = Category.None;
            }

            if (userFail == true)
            {
                //Authentication context
                bool authFail = false;
                string passwordOverride = "";
                bool passwordOverrideInUse = false;

                // Only tokens starting "UT=" are parsed here. Any other token goes straight to
                // SessionCreate below.
                if (task.security.runAsToken.StartsWith("UT="))
                {
                    try
                    {
                        string userName;
                        string userSalt;
                        string userPassword;
                        bool specificContext;
                        if (galrarix.Server.User.List.UserTokenDeparse(task.security.runAsToken, out userName, out userSalt, out userPassword, out specificContext) == true)
                        {
                            // Shared credentials are resolved only when the salt is null or "!!!".
                            // Other AuthRef tokens pass through unchanged.
                            if (userName.StartsWith("AuthRef:")) //Shared authentication credentials to be used
                            {
                                if (userSalt == null || userSalt.Equals("!!!"))
                                {
                                    Library.AuthenticationTypes authTypes = new AuthenticationTypes();
                                    // The shared credential record is read from server settings
                                    // under the key SystemKey builds from the reference name, then
                                    // deserialised.
                                    string masterKey = authTypes.SystemKey(userName);
                                    string setting = _core.server.settings.Find(masterKey, "").ToString();
                                    authTypes = authTypes.SerializeReadString(setting);

                                    string failReason = "";
                                    // Expiry and context are checked in an if/else, but user
                                    // validation runs regardless. When several checks fail, the
                                    // invalid-credentials message overwrites the earlier one, so
                                    // only that last reason is recorded.
                                    if (authTypes.HasExpired())
                                    {
                                        failReason = "Service Shared Authentication Name " + userName + " has expired";
                                    }
                                    else if (!authTypes.IsProtectSourceValid(task.codeUnique))
                                    {
                                        failReason = "Service Shared Authentication Name " + userName + " cannot be used in this context\r\nValid context is " + authTypes.protectSource;
                                    }
                                    if (!_core.server.user.ValidateUser(authTypes.userName, authTypes.userPwd))
                                    {
                                        failReason = "Service Shared Authentication Name " + userName + " has invalid user name or password details";
                                    }
                                    if (failReason.Length > 0)
                                    {
                                        // On failure the entry is disabled by setting
                                        // Category.None and an ERROR history row is written. If
                                        // that write fails, the reason is logged as a warning
                                        // together with the write error.
                                        failReason = "Scheduler Task " + task.codeUnique + " Authentication failed\r\n" + failReason;
                                        authFail = true;
                                        galrarix.Types.Scheduler.HistoryItem history = new Types.Scheduler.HistoryItem(task.group, task.code, "ERROR", task.runLocation, failReason, "", task.author);
                                        string errMessage = "";
                                        if (Query.Library.Scheduler.UpdateHistory(_core, history, out errMessage) == false)
                                        {
                                            galrarix.Debug.Log.Warning("Scheduler", failReason + "\r\n\r\n" + errMessage);
                                        }
                                        this.category = Category.None;
                                    }
                                    else
                                    {
                                        // The shared password is kept so it can replace the
                                        // session's password later. The token is rebuilt with the
                                        // resolved user name so that SessionCreate logs in as that
                                        // user.
                                        passwordOverride = authTypes.userPwd;
                                        passwordOverrideInUse = true;

                                        task.security.runAsToken = galrarix.Server.User.List.UserTokenCreate(authTypes.userName, "", "!!!", 999999); //Override Task Authentication Reference with Actual Current Details
                                    }
                                }
                            }
                        }
                    }
                    catch { }

                    // Runs only for "UT=" tokens, including a token just rebuilt from shared
                    // credentials. The language is appended once, and only when the token does not
                    // already carry one.
                    if (task.overrideLanguage.Length > 0 && task.security.runAsToken.Contains("&userLanguage=") == false)
                    {
                        task.security.runAsToken += "&userLanguage=" + task.overrideLanguage;
                    }
                }

                // An exception while parsing the token is swallowed above and leaves authFail
                // false, so a session is still attempted with the token as it stands.
                if (authFail == false)
                {
                    galrarix.Types.User.Details userDetails;
                    if (this._core.server.user.SessionCreate(task.security.runAsToken, "", task.overrideLanguage, task.overrideLanguage, 0, App.AppID.Service, "(Scheduler)", System.Environment.MachineName, out userDetails) == true)
                    {
                        this.userSessionId = userDetails.userSessionID;
                        this.userRunAs = userDetails.userCode;
                        this.userRunAsPwd = userDetails.password;
                        // With shared credentials, the password returned by the session is
                        // replaced by the one from the shared record.
                        if (passwordOverrideInUse == true) { this.userRunAsPwd = passwordOverride; }
                        this.userRunAsLang = userDetails.languageCode;
                    }
                    else
                    {
                        // A session that cannot be created also disables the entry and records an
                        // ERROR history row, as the shared-credential failure path does.
                        string failReason = "Task " + task.codeUnique + " has an invalid or disabled user account associated with it. Confirm the user details are valid and re-save the Task";

                        galrarix.Types.Scheduler.HistoryItem history = new Types.Scheduler.HistoryItem(task.group, task.code, "ERROR", task.runLocation, failReason, "", task.author);
                        string errMessage = "";
                        if (Query.Library.Scheduler.UpdateHistory(_core, history, out errMessage) == false)
                        {
                            galrarix.Debug.Log.Warning("Scheduler", failReason + "\r\n\r\n" + errMessage);
                        }
                        this.category = Category.None;
                    }
                }
            }
            

            // These limits are copied for every category, including Category.None.
            this.processMax = trigger.processMax;
            this.processMaxTimeSec = trigger.stopTaskIfLongerThanSeconds;
            this.processRunAsOutOfProcess = trigger.processOut;
            this.processPriority = trigger.priority;
            // Applied after the category defaults, so an override of 60 replaces both a configured
            // 10 and the default 30.
            if (overrideSecInterval > 0 && this.timing.intervalSecond != overrideSecInterval)
            {
                this.timing.intervalSecond = overrideSecInterval;
            }

            // New entries call SetNextExecutWindow(true, false, false), while updates call it with
            // (false, false, true).
            if (wasUpdateOfExistingItem == true)
            {
                this.timing.SetNextExecutWindow(false, false, wasUpdateOfExistingItem);
            }
            else
            {
                this.timing.SetNextExecutWindow(true, false, false);
            }
        }

        /// <summary>
        /// Creates and arms a watcher from the trigger's _Monitor parameters and bracketed
        /// attributes. Any exception is swallowed, which leaves no events raised.
        /// </summary>
        public void FileSystemWatcherStart(galrarix.Types.Scheduler.TaskTriggerItem trigger)
        {
            try
            {
                string parts = trigger.parameters.FindValue("_MonitorFolder", "").Trim();
                string typeFilter = trigger.parameters.FindValue("_MonitorFilter", "").Trim();
                string typeExclude = trigger.parameters.FindValue("_MonitorFilterExclude", "").Trim();
                
                bool includeSubFolders = Data.IsYes(trigger.parameters.FindValue("_MonitorSubFolders", ""));
                // Returns when there is no folder, no "[On" attribute, or no other bracket left
                // once every "[On" is removed. For example, "[OnCreated]" becomes "Created]" and
                // returns, while "[OnCreated][FileName]" continues.
                if (parts.Length == 0 || trigger.attributes.Contains("[On") == false || trigger.attributes.Replace("[On", "").Contains("[") == false) { return; }

                bool foldersExclude = trigger.attributes.Contains("[ExcludeFolders]");
                fileWatcher = new galrarix.Server.TaskPolling.FileSystemWatcherMain(this, uniqueCode, typeExclude, foldersExclude);
                fileWatcher.Path = parts;
                fileWatcher.Filter = typeFilter;
                fileWatcher.IncludeSubdirectories = includeSubFolders;
                if (includeSubFolders == true)
                {
                    // Watching subfolders triples the event buffer, from the default 8192 bytes to
                    // 24576, to reduce overflow when events come from many folders.
                    fileWatcher.InternalBufferSize *= 3;
                }

                // Clearing the filter first drops the FileSystemWatcher defaults, so only the
                // bracketed attributes that follow decide which changes are reported.
                fileWatcher.NotifyFilter = 0;
                if (trigger.attributes.Contains("[FolderName]")) { fileWatcher.NotifyFilter |= IO.NotifyFilters.DirectoryName; }
                if (trigger.attributes.Contains("[FileName]")) { fileWatcher.NotifyFilter |= IO.NotifyFilters.FileName; }
                if (trigger.attributes.Contains("[Attributes]")) { fileWatcher.NotifyFilter |= IO.NotifyFilters.Attributes; }
                if (trigger.attributes.Contains("[Size]")) { fileWatcher.NotifyFilter |= IO.NotifyFilters.Size; }
                if (trigger.attributes.Contains("[LastWrite]")) { fileWatcher.NotifyFilter |= IO.NotifyFilters.LastWrite; }
                if (trigger.attributes.Contains("[LastAccess]")) { fileWatcher.NotifyFilter |= IO.NotifyFilters.LastAccess; }
                if (trigger.attributes.Contains("[CreationTime]")) { fileWatcher.NotifyFilter |= IO.NotifyFilters.CreationTime; }
                if (trigger.attributes.Contains("[Security]")) { fileWatcher.NotifyFilter |= IO.NotifyFilters.Security; }

                // Created, Changed and Deleted share one handler, while Renamed has its own
                // handler so the old path can be captured.
                if (trigger.attributes.Contains("[OnCreated]")) { fileWatcher.Created += new IO.FileSystemEventHandler(FileSystemWatcherOnChanged); }
                if (trigger.attributes.Contains("[OnChanged]")) { fileWatcher.Changed += new IO.FileSystemEventHandler(FileSystemWatcherOnChanged); }
                if (trigger.attributes.Contains("[OnDeleted]")) { fileWatcher.Deleted += new IO.FileSystemEventHandler(FileSystemWatcherOnChanged); }
                if (trigger.attributes.Contains("[OnRenamed]")) { fileWatcher.Renamed += new IO.RenamedEventHandler(FileSystemWatcherOnRenamed); }

                // Events are enabled only after the path, filter, notify flags and handlers are
                // all in place.
                fileWatcher.EnableRaisingEvents = true;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Returns false to drop an event: for "~" names, for excluded extensions, and for folders
        /// when folders are excluded. It also sets item.isFolder along the way.
        /// </summary>
        public static bool FileSystemWatcherIncludeFilter(Server.TaskPolling.FileSystemWatcherMain fw, Server.TaskPolling.FileSystemWatcherItem item)
        {
            try
            {
                {
                    string filename = IO.Path.GetFileName(item.path);
                    //test if its temporary file not to be allowed to raise a task
                    if(filename.StartsWith("~"))
                    {
                        return false;
                    }

                    // Both the exclude filter and its list must be non-empty. GetExtension
                    // includes the dot, as in ".tmp", and each entry must match it exactly,
                    // ignoring case.
                    if (fw.excludeFilter.Length > 0 && fw.excludeList.Length > 0)
                    {
                        string ext = IO.Path.GetExtension(item.path);
                        if (ext.Length > 0)
                        {
                            for (int lp = 0; lp < fw.excludeList.Length; lp++)
                            {
                                if (fw.excludeList[lp].Length > 0 && ext.Equals(fw.excludeList[lp], StringComparison.OrdinalIgnoreCase))
                                {
                                    return false;
                                }
                            }
                        }
                    }

                    // If the path no longer exists, as after a delete, this call throws and the
                    // catch lets the event through with isFolder left unchanged.
                    if ((IO.File.GetAttributes(item.path) & IO.FileAttributes.Directory) == IO.FileAttributes.Directory)
                    {
                        item.isFolder = true;
                    }

                    // Folder events are dropped only when the watcher was created with
                    // [ExcludeFolders].
                    if (fw.foldersExclude && item.isFolder) { return false; }
                }
            }
            catch
            {
            }

            // Anything not explicitly rejected, including any event whose check threw, is
            // accepted.
            return true;
        }


        /// <summary>
        /// The raising watcher is recovered from source. The item has an empty old path, and any
        /// exception drops the event silently.
        /// </summary>
        public static void FileSystemWatcherOnChanged(object source, IO.FileSystemEventArgs e)
        {
            try
            {
                // Specify what is done when a file is changed, created, or deleted.
                Server.TaskPolling.FileSystemWatcherMain fw = source as Server.TaskPolling.FileSystemWatcherMain;
                Server.TaskPolling.FileSystemWatcherItem item = new Server.TaskPolling.FileSystemWatcherItem(e.FullPath, "", e.ChangeType, false);

                if(FileSystemWatcherIncludeFilter(fw, item) == false) { return; }

                fw.Add(item);
            }
            catch { }
        }

        /// <summary>
        /// Like the change handler, but it keeps the previous path from OldFullPath on the queued
        /// item.
        /// </summary>
        public static void FileSystemWatcherOnRenamed(object source, IO.RenamedEventArgs e)
        {
            try
            {
                Server.TaskPolling.FileSystemWatcherMain fw = source as Server.TaskPolling.FileSystemWatcherMain;
                Server.TaskPolling.FileSystemWatcherItem item = new Server.TaskPolling.FileSystemWatcherItem(e.FullPath, e.OldFullPath, e.ChangeType, false);
                
                if (FileSystemWatcherIncludeFilter(fw, item) == false) { return; }

                fw.Add(item);
            }
            catch { }
        }
    }

    /// <summary>
    /// Tracks one worker thread, with its start time, an expiry defaulting to two years after
    /// creation, and an optional unique code.
    /// </summary>
    public class ThreadPool
    {
        public System.Threading.Thread thread;
        public DateTime timeStarted = DateTime.Now;
        public string uniqueCode = "";
        public DateTime timeExpire = DateTime.Now.AddYears(2);
        public bool isSubService;

        /// <summary>
        /// Sub-service entries always count as running. Otherwise the thread state must equal
        /// Running or WaitSleepJoin exactly, so a state combined with other flags, such as
        /// Background, counts as not running.
        /// </summary>
        public bool IsRunning()
        {
            if(isSubService == true) { return true; }

            System.Threading.ThreadState state = this.thread.ThreadState;
            if (state == System.Threading.ThreadState.Running || state == System.Threading.ThreadState.WaitSleepJoin)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clears isSubService first so that IsRunning falls back to the thread state. A non-empty
        /// code kills the matching JintExtend pool entry before the thread is aborted, and any
        /// exception from either step is swallowed.
        /// </summary>
        public void Abort()
        {
            try
            {
                isSubService = false;
                if(uniqueCode.Length > 0) { galrarix.Library.JintExtend.ManagementPool.Kill(uniqueCode, false); }
                this.thread.Abort();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Maps 1 (Lowest) through 5 (Highest). Any other value, including 0, gets BelowNormal, the
        /// same as 2.
        /// </summary>
        public void PrioritSet(int processPriority)
        {
            switch (processPriority)
            {
                case 1: this.thread.Priority = System.Threading.ThreadPriority.Lowest; break;
                case 2: this.thread.Priority = System.Threading.ThreadPriority.BelowNormal; break;
                case 3: this.thread.Priority = System.Threading.ThreadPriority.Normal; break;
                case 4: this.thread.Priority = System.Threading.ThreadPriority.AboveNormal; break;
                case 5: this.thread.Priority = System.Threading.ThreadPriority.Highest; break;
                default: this.thread.Priority = System.Threading.ThreadPriority.BelowNormal; break;
            }

        }
    }

    /// <summary>
    /// Holds the core, the lazily fetched gateway and library objects, and the list of tracked
    /// worker threads.
    /// </summary>
    public class InProcess
    {
        public Core core;
        public object gatewayObj;
        public object winLibAss;

        public List<ThreadPool> threads = new List<ThreadPool>();

        public InProcess(Core core)
        {
            this.core = core;
        }
        /// <summary>
        /// Fetches both objects only while gatewayObj is null. If the gateway call returns null,
        /// the fetch repeats on the next call.
        /// </summary>
        public void Setup()
        {
            if (this.gatewayObj == null)
            {
                this.gatewayObj = galrarix.Eval.Library.GatewayShareCoreGet(core);
                this.winLibAss = galrarix.Eval.Library.mdWindowsLibAssemblyGet();
            }
        }
        /// <summary>
        /// Calls Setup first so the gateway object is fetched before it is used to look up a
        /// session for these credentials.
        /// </summary>
        public Guid GetUserSessionId(string userName, string password)
        {
            this.Setup();
            return galrarix.Eval.Library.GatewayUseSessionGet(this.gatewayObj, userName, password);
        }
    }
}
