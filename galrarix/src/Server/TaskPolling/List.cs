/*
 * Keeps a list of poll items built from scheduler tasks and, on a repeating timer, decides which
 * of them are due and starts them either on pooled in-process threads or as separate application
 * processes launched with a /task command line. StartUp reads registry settings, runs a forced
 * ResyncCheck to load the items and only then creates the timer whose callback is Poll, which runs
 * a throttled ResyncCheck before each pass. ResyncCheck rebuilds the items from the scheduler's
 * task list, keeping unchanged entries, replacing changed ones and dropping the rest, and can
 * shorten the timer period for fast items. Due items go through StartProcess either to a process
 * launch or to ThreadStart, which hands the item to ThreadProcessStart on a worker thread.
 * KillProcess and Shutdown stop matching worker threads and external processes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Diagnostics;
using System.Messaging;

using galrarix.Library;

using galrarix.Types;
using galrarix.Query;

using System.Management;
using System.IO;
namespace galrarix.Server.TaskPolling
{
    /// <summary>
    /// One instance owns the poll items, the polling timer and the in-process thread pool; the
    /// public flags below are shared by the timer callback, ResyncCheck, StartUp and Shutdown, so
    /// their values decide whether each of those does any work.
    /// </summary>
    public class List
    {
        /// <summary>
        /// Set by Shutdown and cleared by StartUp; Poll checks it between items and before starting
        /// a run, while Active and ResyncCheck refuse to work while it is true.
        /// </summary>
        public bool abort = false;
        /// <summary>
        /// Created in StartUp with Poll as its callback; ResyncCheck changes its period and
        /// Shutdown disables it.
        /// </summary>
        public System.Threading.Timer timer;
        /// <summary>
        /// Reentrancy flag for Poll: a timer tick that arrives while an earlier pass is still
        /// walking the items returns at once instead of running a second pass alongside it.
        /// </summary>
        public bool pollingActive = false;
        /// <summary>
        /// Rebuilt by ResyncCheck under lock(items); an entry survives a resync while its task,
        /// trigger, version and interval are unchanged, and is marked deadWood and removed
        /// otherwise.
        /// </summary>
        public List<Item> items = new List<Item>();
        /// <summary>
        /// Scheduler update stamp seen at the last reload; a non-forced resync reloads only when
        /// the stamp read from the scheduler differs. A failed load sets it to DateTime.MinValue so
        /// the next comparison differs and the load is tried again.
        /// </summary>
        public System.DateTime schedulerLastUpdate;
        /// <summary>
        /// When true, the next non-forced ResyncCheck skips its wait for resyncCheckNextCheckTime
        /// once and clears the flag; the stamp comparison still decides whether a reload happens.
        /// </summary>
        public bool schedulerModified = false;

        /// <summary>
        /// Created lazily by ThreadStart or StartProcessManually; its threads list is the pool of
        /// worker slots, and a slot is reused once its thread is no longer running.
        /// </summary>
        public InProcess threadInProcess;
        /// <summary>
        /// Server core used for sessions, settings and scheduler queries; Active and ResyncCheck do
        /// nothing while it is null.
        /// </summary>
        public Core _core;

        /// <summary>
        /// Base timer period in seconds; the registry can replace it, and any value below 1 falls
        /// back to 10.
        /// </summary>
        public int servicePollIntervalSec = 10;
        /// <summary>
        /// Shortened period chosen by ResyncCheck when an item needs polling faster than every 10
        /// seconds; 0 when no shortened period is in effect.
        /// </summary>
        public int servicePollIntervalSecOverride = 0;
        /// <summary>
        /// True while the timer runs at servicePollIntervalSecOverride; StartUp uses the override
        /// only when this is set and the override is at least 2.
        /// </summary>
        public bool servicePollIntervalMinSet = false;
        /// <summary>
        /// Set when the registry supplies ServiceTaskPoleSec; while true ResyncCheck never changes
        /// the timer period.
        /// </summary>
        public bool servicePollIntervalSecForced = false;
        /// <summary>
        /// Read from the registry; when false StartUp creates no timer, and Poll and ResyncCheck
        /// return without doing anything.
        /// </summary>
        public bool serviceEnabled = true;
        /// <summary>
        /// ThreadStart refuses to add a new pool slot once the pool holds more than this many; the
        /// registry may change it, with values below 1 falling back to 200.
        /// </summary>
        public int serviceMaxThreads = 200;

        /// <summary>
        /// Read from server settings at the end of StartUp; when non-empty, Shutdown runs an
        /// external tool as its last step.
        /// </summary>
        private string _officeAsServiceUser = "";

        /// <summary>
        /// Stops ResyncCheck from being entered again while a pass is running; every return path
        /// after it is set clears it again, including the exception path.
        /// </summary>
        private bool inResyncCheck = false;
        /// <summary>
        /// Earliest time a non-forced resync queries the scheduler again, unless schedulerModified
        /// is set.
        /// </summary>
        private System.DateTime resyncCheckNextCheckTime;
        /// <summary>
        /// Seconds between throttled resync checks: 60 while any items exist and 90 when the list
        /// is empty.
        /// </summary>
        private int _resyncCheckIntervalSec = 90;


        /// <summary>
        /// Only stores the core; nothing is loaded and no timer runs until StartUp is called.
        /// </summary>
        public List(Core core)
        {
            _core = core;
        }

        /// <summary>
        /// Starts item on a pooled thread running ThreadProcessStart and returns true, or returns
        /// false when the item's concurrency rules block it, the pool is full or any exception
        /// occurs. Slot selection reuses the first idle slot before growing the pool.
        /// </summary>
        public bool ThreadStart(Item item)
        {
            try
            {
                // Setup is called on every start, not only right after the pool is created.
                if (this.threadInProcess == null)
                {
                    this.threadInProcess = new InProcess(this._core);
                }
                this.threadInProcess.Setup();


                // All slot selection runs under a lock on the threads list, so two ThreadStart
                // calls cannot both claim the same idle slot or both pass the running-thread
                // count.
                lock (this.threadInProcess.threads)
                {
                    // Only when the item being started has a time limit, every running thread of
                    // any task whose timeExpire has passed is aborted and logged first, which can
                    // free slots for the reuse loop below.
                    if (item.processMaxTimeSec > 0)
                    {
                        for (int i = 0; i < this.threadInProcess.threads.Count; i++)
                        {
                            ThreadPool threadPool = this.threadInProcess.threads[i];
                            System.Threading.ThreadState state = threadPool.thread.ThreadState;
                            if (threadPool.IsRunning() && threadPool.timeExpire.CompareTo(System.DateTime.Now) < 0)
                            {
                                threadPool.Abort();
                                threadPool.isSubService = false;
                                galrarix.Debug.Log.Information("Scheduler", "Aborting Task " + threadPool.uniqueCode + " as it has exceeded it's expiry limit Start Time:" + Strings.FormatObject(threadPool.timeStarted) + " Expiry Time: " + Strings.FormatObject(threadPool.timeExpire), 564);
                            }
                        }
                    }

                    // Counts running threads of the same task code, compared without regard to
                    // case, when the item either runs out of process or has a processMax.
                    if (item.processRunAsOutOfProcess || item.processMax > 0)
                    {
                        int num = 0;
                        for (int i = 0; i < this.threadInProcess.threads.Count; i++)
                        {
                            ThreadPool threadPool = this.threadInProcess.threads[i];
                            if (threadPool.uniqueCode.Equals(item.uniqueCode, StringComparison.OrdinalIgnoreCase) && threadPool.IsRunning())
                            {
                                num++;
                            }
                        }
                        // Example: with processMax 2 and two running threads of the same code the
                        // start is refused; with processRunAsOutOfProcess set, a single running
                        // thread already refuses it.
                        if (num > 0)
                        {
                            if (item.processRunAsOutOfProcess || (item.processMax > 0 && num >= item.processMax))
                            {
                                return false;
                            }
                        }
                    }


                    // Reuses the first slot whose thread has stopped, overwriting its thread,
                    // priority, code, start and expiry values.
                    for (int i = 0; i < this.threadInProcess.threads.Count; i++)
                    {
                        ThreadPool threadPool = this.threadInProcess.threads[i];
                        if (!threadPool.IsRunning())
                        {
                            threadPool.thread = new System.Threading.Thread(ThreadProcessStart);
                            threadPool.PrioritSet(item.processPriority);
                            threadPool.uniqueCode = item.uniqueCode;
                            threadPool.timeStarted = System.DateTime.Now;
                            // Without a time limit the expiry lies three years ahead, so the
                            // expiry checks here and in Poll do not abort the thread.
                            threadPool.timeExpire = System.DateTime.Now.AddYears(3);
                            threadPool.isSubService = item.taskItem.IsService();
                            // Limits of 1 or 2 seconds both become 2 seconds from now; a limit of
                            // 30 becomes 30 seconds from now.
                            if (item.processMaxTimeSec > 0)
                            {
                                if (item.processMaxTimeSec <= 2)
                                {
                                    threadPool.timeExpire = System.DateTime.Now.AddSeconds(2.0);
                                }
                                else
                                {
                                    threadPool.timeExpire = System.DateTime.Now.AddSeconds((double)((float)item.processMaxTimeSec));
                                }
                            }
                            // The item itself is the thread argument that ThreadProcessStart
                            // receives.
                            threadPool.thread.Start(item);
                            return true;
                        }
                    }

                    // Reached only when no idle slot exists; the pool may grow until its count
                    // exceeds serviceMaxThreads.
                    if (this.threadInProcess.threads.Count > this.serviceMaxThreads)
                    {
                        galrarix.Debug.Log.Warning("Scheduler", "Service Timer based threads has reached limit of 200");
                        return false;
                    }

                    // A new slot is filled the same way as a reused one, including the same expiry
                    // rules.
                    ThreadPool threadPool2 = new ThreadPool();
                    threadPool2.thread = new System.Threading.Thread(ThreadProcessStart);
                    threadPool2.PrioritSet(item.processPriority);
                    threadPool2.uniqueCode = item.uniqueCode;
                    threadPool2.isSubService = item.taskItem.IsService();
                    threadPool2.timeStarted = System.DateTime.Now;
                    threadPool2.timeExpire = System.DateTime.Now.AddYears(3);
                    threadPool2.isSubService = item.taskItem.IsService();
                    if (item.processMaxTimeSec > 0)
                    {
                        if (item.processMaxTimeSec <= 2)
                        {
                            threadPool2.timeExpire = System.DateTime.Now.AddSeconds(2.0);
                        }
                        else
                        {
                            threadPool2.timeExpire = System.DateTime.Now.AddSeconds((double)((float)item.processMaxTimeSec));
                        }
                    }
                    threadPool2.thread.Start(item);
                    // Added after Start, so later calls count it as running and may reuse it once
                    // its thread ends.
                    this.threadInProcess.threads.Add(threadPool2);
                    return true;
                }
            }
            catch
            {
                // Any exception, including one from Setup, is reported as false, the same as a
                // refusal.
                return false;
            }
        }

        /// <summary>
        /// Worker-thread body: runs one task through the gateway held by threadInProcess, passing
        /// the run-as user, password and language stored on the item together with its manual flag
        /// and parameter list.
        /// </summary>
        protected void ThreadProcessStart(object args)
        {
            Item item = args as Item;
            // An item without a user session id is dropped without running anything.
            if (item.userSessionId.Equals(Guid.Empty))
            {
                return;
            }
            Guid sessionId = item.userSessionId;
            string user = item.userRunAs;
            string pwd = item.userRunAsPwd;
            string lang = item.userRunAsLang;

            galrarix.Server.UserSession.Item session;
            // When the server still knows the session, its data is synchronised into the gateway
            // before the task executes.
            if (this._core.server.userSession.FindID(item.userSessionId, out session))
            {
                galrarix.Eval.Library.GatewayUseSessionSync(this.threadInProcess.gatewayObj, item.userSessionId, session);
            }
            galrarix.Eval.Library.GatewaySchedulerTaskExecute(this.threadInProcess.gatewayObj, this.threadInProcess.winLibAss, "", sessionId, user, pwd, lang, item.taskItem, item.manualMode, item.paramList);
            // Cleared after execution so a later timed run of the same item does not inherit the
            // parameters or manual flag that StartProcess set for this run.
            item.paramList = "";
            item.manualMode = false;
        }

        /// <summary>
        /// True only when there are items, a core, a started server and no abort; Poll returns
        /// after its resync when this is false.
        /// </summary>
        public bool Active()
        {
            return items.Count > 0 && this._core != null && this._core.server.alreadyStarted && !this.abort;
        }

        /// <summary>
        /// Stops the timer, marks the instance aborted, kills running task threads and processes,
        /// empties the item list and stops management pool entries; each stage swallows its own
        /// exceptions so later stages still run.
        /// </summary>
        public void Shutdown()
        {
            if (timer != null)
            {
                // Both arguments are Timeout.Infinite, so no further Poll callbacks are scheduled;
                // a pass already running sees abort and stops between items.
                timer.Change(-1, -1);
            }
            abort = true;
            pollingActive = false;
            this.inResyncCheck = false;
            schedulerModified = false;
            // Must run before items is replaced, because KillAllProcess walks items to find the
            // task codes whose threads and processes it kills.
            KillAllProcess();
            try
            {
                items = new List<Item>();
            }
            catch
            {
            }
            try
            {
                // Stops every management pool entry, not only the ones tied to a task code as
                // KillProcess does.
                galrarix.Library.JintExtend.ManagementPool.KillAll();
            }
            catch
            {
            }
            try
            {
                // Only when a user was configured at StartUp, an external tool is run from the
                // application's directory with a fixed argument string.
                if (this._officeAsServiceUser.Length > 0)
                {
                    string workingDir = Path.GetDirectoryName(galrarix.Library.Misc.ApplicationsGetLocation());
                    string args = "-runas {00020812-0000-0000-C000-000000000046} \"Interactive User\"";
                    galrarix.Library.Misc.Shell("dcompermex", workingDir, args, true, 1, false, false);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads three values under HKEY_LOCAL_MACHINE Software\projectName; the last argument to
        /// each RegFind call is a default string. Any exception leaves the remaining fields as they
        /// were.
        /// </summary>
        public void RegKeySettingsGet()
        {
            try
            {
                string value;
                if (galrarix.Library.WinRegistry.RegFind(galrarix.Library.WinRegistry.RegCatetory.LocalMachine, "Software\\" + Core.environment.projectName, "ServiceTaskPoleEnabled", out value, "Yes"))
                {
                    // The enabled switch is taken as whatever Data.IsYes makes of the stored text.
                    this.serviceEnabled = Data.IsYes(value);
                }
                if (galrarix.Library.WinRegistry.RegFind(galrarix.Library.WinRegistry.RegCatetory.LocalMachine, "Software\\" + Core.environment.projectName, "ServiceTaskPoleSec", out value, "10"))
                {
                    // Any value RegFind reports sets the forced flag, even one that is then
                    // replaced; example: a stored 0 becomes 10 seconds but still stops ResyncCheck
                    // from tuning the timer.
                    this.servicePollIntervalSec = Data.ValInt(value);
                    this.servicePollIntervalSecForced = true;
                    if (this.servicePollIntervalSec < 1)
                    {
                        this.servicePollIntervalSec = 10;
                    }
                }
                if (galrarix.Library.WinRegistry.RegFind(galrarix.Library.WinRegistry.RegCatetory.LocalMachine, "Software\\" + Core.environment.projectName, "ServiceTaskPoleMaxThreads", out value, "200"))
                {
                    // Values below 1 fall back to 200.
                    this.serviceMaxThreads = Data.ValInt(value);
                    if (this.serviceMaxThreads < 1)
                    {
                        this.serviceMaxThreads = 200;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Order matters: state is reset and the registry read first, then a forced ResyncCheck
        /// loads the items and may set servicePollIntervalMinSet and the override before the timer
        /// exists, so the timer created below already runs at the shorter period.
        /// </summary>
        public void StartUp()
        {
            try
            {
                try
                {
                    this.abort = false;
                    this.pollingActive = false;
                    this.schedulerModified = false;
                    this.inResyncCheck = false;
                    this.items = new List<Item>();
                    try
                    {
                        this.items = new List<Item>();
                    }
                    catch
                    {
                    }
                    // Registry values overwrite the defaults held in the fields before the service
                    // switch is checked.
                    RegKeySettingsGet();
                }
                catch
                {
                }
                // Disabled service: nothing is loaded and no timer is created.
                if (!this.serviceEnabled)
                {
                    return;
                }
                ResyncCheck(true);
            }
            catch
            {
            }
            if (!this.serviceEnabled)
            {
                return;
            }
            // Guards the timer period once more in case the interval field holds a value below 1.
            if (this.servicePollIntervalSec < 1)
            {
                this.servicePollIntervalSec = 10;
            }
            // Example: the resync found an item with a 3-second interval, so the first tick comes
            // after 1 second and later ticks every 3 seconds; otherwise ticks come every
            // servicePollIntervalSec seconds, 10 by default.
            if (this.servicePollIntervalMinSet && this.servicePollIntervalSecOverride >= 2)
            {
                this.timer = new System.Threading.Timer(new System.Threading.TimerCallback(this.Poll), this, 1000, this.servicePollIntervalSecOverride * 1000);
            }
            else
            {
                this.timer = new System.Threading.Timer(new System.Threading.TimerCallback(this.Poll), this, 1000, this.servicePollIntervalSec * 1000);
            }
            // Kept for Shutdown, which uses it to decide whether to run its external tool.
            this._officeAsServiceUser = this._core.server.settings.Find("System.Settings.OfficeAsService.Pub.User", "").ToString();
        }

        /// <summary>
        /// Reloads items from the scheduler and reconciles them with the current list. A forced
        /// call always reloads; a non-forced call waits for resyncCheckNextCheckTime unless
        /// schedulerModified is set, then reloads only when the scheduler's update stamp changed.
        /// Removal and creation of items all happen under lock(items).
        /// </summary>
        public void ResyncCheck(bool forceResync)
        {
            try
            {
                // Returns at once while another resync is running, the service is disabled, the
                // server is not started or the instance is aborted; none of these paths touch the
                // schedule.
                if (this.inResyncCheck || !this.serviceEnabled)
                {
                    return;
                }
                if (this._core == null || !this._core.server.alreadyStarted)
                {
                    return;
                }
                if (this.abort)
                {
                    return;
                }
                this.inResyncCheck = true;
                // Non-forced calls are throttled by time; a pending schedulerModified flag is
                // consumed here and lets the call through once.
                if (!forceResync)
                {
                    if (this.schedulerModified)
                    {
                        this.schedulerModified = false;
                    }
                    else
                    {
                        // Example: with a 60-second interval, a call 20 seconds after the last
                        // check returns here without querying the scheduler.
                        if (System.DateTime.Now.CompareTo(this.resyncCheckNextCheckTime) <= 0)
                        {
                            this.inResyncCheck = false;
                            return;
                        }
                    }
                }
                // The scheduler's last-update stamp, with 1 January 1901 given to LastUpdateGet as
                // its default.
                System.DateTime lastModified = galrarix.Query.Library.Scheduler.LastUpdateGet(this._core, new System.DateTime(1901, 1, 1));
                if (forceResync)
                {
                    // A forced call only pushes the next check time out; it reloads whatever the
                    // stamp says.
                    this.resyncCheckNextCheckTime = System.DateTime.Now.AddSeconds((double)((float)this._resyncCheckIntervalSec));
                }
                else
                {
                    // Unchanged stamp: nothing to reload, so only the next check time moves
                    // forward.
                    if (this.schedulerLastUpdate.Equals(lastModified))
                    {
                        this.inResyncCheck = false;
                        this.resyncCheckNextCheckTime = System.DateTime.Now.AddSeconds((double)((float)this._resyncCheckIntervalSec));
                        return;
                    }
                }
                // Stored before the load; a failed load resets it to MinValue below.
                this.schedulerLastUpdate = lastModified;

                string errorText;
                galrarix.Types.Scheduler.List tasks = new galrarix.Types.Scheduler.List();
                lock (this.items)
                {
                    // Every item starts unmarked; the matching loop marks items it keeps or
                    // creates, and the final sweep removes any item still unmarked, which drops
                    // items whose task, action or trigger is gone or disabled.
                    foreach (Item item in this.items)
                    {
                        item.processed = false;
                    }
                    try
                    {
                        // Items marked deadWood by an earlier pass are removed first, walking
                        // backwards so RemoveAt does not shift indexes not yet visited.
                        for (int i = this.items.Count - 1; i >= 0; i--)
                        {
                            if (this.items[i].deadWood)
                            {
                                try
                                {
                                    // Only in-process items that have a category and a time limit
                                    // of 0 or above 120 seconds get KillProcess for their code
                                    // before removal; items with a shorter limit are removed
                                    // without it.
                                    if (!this.items[i].processRunAsOutOfProcess && this.items[i].category != Category.None)
                                    {
                                        if (this.items[i].processMaxTimeSec == 0 || this.items[i].processMaxTimeSec > 120)
                                        {
                                            KillProcess(this.items[i].uniqueCode);
                                        }
                                    }
                                }
                                catch
                                {
                                }
                                this.items.RemoveAt(i);
                            }
                        }
                    }
                    catch
                    {
                    }
                    // Loads the full task list; on failure the current items are kept as they are.
                    bool listLoaded = galrarix.Query.Library.Scheduler.ListGet(this._core, true, "", out tasks, out errorText);
                    if (!listLoaded)
                    {
                        // On failure every remaining item is marked processed so the sweep keeps
                        // it, and the stamp is reset so the next non-forced check sees a
                        // difference and retries the load.
                        foreach (Item item in this.items)
                        {
                            item.processed = true;
                        }
                        this.schedulerLastUpdate = System.DateTime.MinValue;
                    }
                    if (listLoaded)
                    {
                        foreach (galrarix.Types.Scheduler.TaskItem task in tasks.tasks)
                        {
                            // A task yields poll items only when it is enabled and has at least
                            // one enabled action; each enabled trigger of such a task is then
                            // handled on its own, and trigger types other than the three below
                            // create nothing.
                            if (task.enabled)
                            {
                                bool anyActive = false;
                                for (int i = 0; i < task.actions.items.Count; i++)
                                {
                                    if (task.actions.items[i].enabled)
                                    {
                                        anyActive = true;
                                        break;
                                    }
                                }
                                if (anyActive)
                                {
                                    for (int i = 0; i < task.tiggers.items.Count; i++)
                                    {
                                        if (task.tiggers.items[i].enabled)
                                        {
                                            bool newItem = false;
                                            bool replaceOldItem = false;
                                            string queuePath = "";
                                            int timerInterval = 0;
                                            // Message queue triggers take the queue path from the
                                            // trigger attributes; an empty path creates nothing.
                                            if (task.tiggers.items[i].TypeGet() == galrarix.Types.Scheduler.TaskTriggerItem.Type.MessageQueue)
                                            {
                                                queuePath = task.tiggers.items[i].attributes.Trim();
                                                if (queuePath.Length != 0)
                                                {
                                                    newItem = true;
                                                    // Per-task interval override from the scheduler; 0
                                                    // means no override.
                                                    timerInterval = galrarix.Query.Library.Scheduler.TaskOverrideTimerIntervalGet(this._core, task.codeUnique);
                                                    for (int z = 0; z < this.items.Count; z++)
                                                    {
                                                        Item pollItem = this.items[z];
                                                        // An existing item matches on category, task code
                                                        // and queue path.
                                                        if (pollItem.category == Category.TaskMessageQueue && pollItem.uniqueCode.Equals(task.codeUnique) && pollItem.messageQueue.path.Equals(queuePath))
                                                        {
                                                            // A zero override makes the existing interval the
                                                            // target, so only the version decides; example: an
                                                            // override of 30 against an existing item at 60
                                                            // seconds forces a replacement even with the same
                                                            // version.
                                                            int checkInterval = timerInterval;
                                                            if (timerInterval == 0)
                                                            {
                                                                checkInterval = pollItem.timing.intervalSecond;
                                                            }
                                                            if (pollItem.version.ToString(true).Equals(task.version.ToString(true)) && checkInterval == pollItem.timing.intervalSecond)
                                                            {
                                                                newItem = false;
                                                                pollItem.processed = true;
                                                                break;
                                                            }
                                                            // A changed item is marked deadWood and processed;
                                                            // the sweep below removes it in this same pass, and
                                                            // its replacement is created with replaceOldItem
                                                            // set.
                                                            pollItem.deadWood = true;
                                                            pollItem.processed = true;
                                                            replaceOldItem = true;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                            else if (task.tiggers.items[i].TypeGet() == galrarix.Types.Scheduler.TaskTriggerItem.Type.ServiceTimer)
                                            {
                                                newItem = true;
                                                // Same override lookup as for queues; an existing
                                                // timer item matches on category, task code and
                                                // trigger ID, so each timer trigger of one task
                                                // keeps its own item.
                                                timerInterval = galrarix.Query.Library.Scheduler.TaskOverrideTimerIntervalGet(this._core, task.codeUnique);
                                                for (int z = 0; z < this.items.Count; z++)
                                                {
                                                    Item pollItem = this.items[z];
                                                    if (pollItem.category == Category.ServiceTimer && pollItem.uniqueCode.Equals(task.codeUnique) && pollItem.triggerId.Equals(task.tiggers.items[i].ID))
                                                    {
                                                        int checkInterval = timerInterval;
                                                        if (timerInterval == 0)
                                                        {
                                                            checkInterval = pollItem.timing.intervalSecond;
                                                        }
                                                        if (pollItem.version.ToString(true).Equals(task.version.ToString(true)) && checkInterval == pollItem.timing.intervalSecond)
                                                        {
                                                            newItem = false;
                                                            pollItem.processed = true;
                                                            break;
                                                        }
                                                        pollItem.deadWood = true;
                                                        pollItem.processed = true;
                                                        replaceOldItem = true;
                                                        break;
                                                    }
                                                }
                                            }
                                            else if (task.tiggers.items[i].TypeGet() == galrarix.Types.Scheduler.TaskTriggerItem.Type.FileSystemChange)
                                            {
                                                // File system triggers need attributes containing an
                                                // [On marker and a non-blank _MonitorFolder
                                                // parameter; otherwise the trigger is skipped
                                                // entirely.
                                                if (task.tiggers.items[i].attributes.Length == 0 || (!task.tiggers.items[i].attributes.Contains("[On")))
                                                {
                                                    continue;
                                                }

                                                string onItemCreated = task.tiggers.items[i].parameters.FindValue("_MonitorFolder", "").Trim();
                                                if (onItemCreated.Length == 0)
                                                {
                                                    continue;
                                                }

                                                newItem = true;
                                                timerInterval = galrarix.Query.Library.Scheduler.TaskOverrideTimerIntervalGet(this._core, task.codeUnique);
                                                for (int z = 0; z < this.items.Count; z++)
                                                {
                                                    Item pollItem = this.items[z];
                                                    // Matching and the keep-or-replace rule are the same
                                                    // as for timer triggers, matched by trigger ID.
                                                    if (pollItem.category == Category.FileSystemChange && pollItem.uniqueCode.Equals(task.codeUnique) && pollItem.triggerId.Equals(task.tiggers.items[i].ID))
                                                    {
                                                        int checkInterval = timerInterval;
                                                        if (timerInterval == 0)
                                                        {
                                                            checkInterval = pollItem.timing.intervalSecond;
                                                        }
                                                        if (pollItem.version.ToString(true).Equals(task.version.ToString(true)) && checkInterval == pollItem.timing.intervalSecond)
                                                        {
                                                            newItem = false;
                                                            pollItem.processed = true;
                                                            break;
                                                        }
                                                        pollItem.deadWood = true;
                                                        pollItem.processed = true;
                                                        replaceOldItem = true;

                                                        try
                                                        {
                                                            // The old watcher stops raising events at once so it
                                                            // records no more changes while awaiting removal.
                                                            pollItem.fileWatcher.EnableRaisingEvents = false;
                                                        }
                                                        catch
                                                        {
                                                        }
                                                        break;
                                                    }
                                                }
                                            }

                                            if (newItem)
                                            {
                                                // New items are marked processed so the sweep keeps
                                                // them; a file system item starts its watcher right
                                                // after being added.
                                                Item newPollItem = new Item(this, this._core, task, task.tiggers.items[i], queuePath, replaceOldItem, timerInterval);
                                                newPollItem.processed = true;
                                                this.items.Add(newPollItem);
                                                if (task.tiggers.items[i].TypeGet() == galrarix.Types.Scheduler.TaskTriggerItem.Type.FileSystemChange)
                                                {
                                                    newPollItem.FileSystemWatcherStart(task.tiggers.items[i]);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    try
                    {
                        // Removes items replaced in this pass and items no task claimed, with the
                        // same kill rule as the first removal loop.
                        for (int i = this.items.Count - 1; i >= 0; i--)
                        {
                            if (this.items[i].deadWood || !this.items[i].processed)
                            {
                                try
                                {
                                    if (!this.items[i].processRunAsOutOfProcess && this.items[i].category != Category.None)
                                    {
                                        if (this.items[i].processMaxTimeSec == 0 || this.items[i].processMaxTimeSec > 120)
                                        {
                                            KillProcess(this.items[i].uniqueCode);
                                        }
                                    }
                                }
                                catch
                                {
                                }
                                this.items.RemoveAt(i);
                            }
                        }
                    }
                    catch
                    {
                    }

                    try
                    {
                        // Timer tuning is skipped when the registry forced the period.
                        if (!this.servicePollIntervalSecForced)
                        {
                            int pollInterval = 10000;
                            for (int i = this.items.Count - 1; i >= 0; i--)
                            {
                                // Finds the shortest interval among live items in the range 2 to 9
                                // seconds; shorter or longer intervals are ignored. Example: items
                                // at 5, 3, 1 and 60 seconds give 3.
                                if (!this.items[i].deadWood && this.items[i].category != Category.None && this.items[i].timing.intervalSecond >= 2 && this.items[i].timing.intervalSecond < 10 && this.items[i].timing.intervalSecond < pollInterval)
                                {
                                    pollInterval = this.items[i].timing.intervalSecond;
                                }
                            }
                            // A result below 10 switches the timer to that period; otherwise a
                            // previously shortened timer is put back to servicePollIntervalSec.
                            if (pollInterval < 10)
                            {
                                this.servicePollIntervalMinSet = true;
                                this.servicePollIntervalSecOverride = pollInterval;
                                // Skipped during StartUp's forced resync, where the timer does not
                                // exist yet and is later created from the override.
                                if (this.timer != null)
                                {
                                    this.timer.Change(pollInterval * 1000, pollInterval * 1000);
                                }
                            }
                            else
                            {
                                if (this.servicePollIntervalMinSet)
                                {
                                    this.servicePollIntervalMinSet = false;
                                    this.servicePollIntervalSecOverride = 0;
                                    if (this.timer != null)
                                    {
                                        this.timer.Change(this.servicePollIntervalSec * 1000, this.servicePollIntervalSec * 1000);
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                this.inResyncCheck = false;
                // Fewer checks when nothing is scheduled: 60 seconds with items, 90 without.
                if (this.items.Count > 0)
                {
                    this._resyncCheckIntervalSec = 60;
                }
                else
                {
                    this._resyncCheckIntervalSec = 90;
                }
                this.resyncCheckNextCheckTime = System.DateTime.Now.AddSeconds((double)((float)this._resyncCheckIntervalSec));
            }
            catch
            {
                // On any exception the guard is released and the next check is pushed out by the
                // current interval, so a failing resync is not retried on every tick.
                this.inResyncCheck = false;
                this.resyncCheckNextCheckTime = System.DateTime.Now.AddSeconds((double)((float)this._resyncCheckIntervalSec));
            }
        }

        /// <summary>
        /// Timer callback: after a resync, walks the items once, skips those not yet due or
        /// filtered out by time range, day or message content, and starts the rest through
        /// StartProcess. Each item's own exceptions are counted on it and do not stop the pass.
        /// </summary>
        public void Poll(Object stateInfo)
        {
            try
            {
                if (!serviceEnabled)
                {
                    return;
                }
                if (pollingActive)
                {
                    return;
                }
                // Set before the resync so overlapping ticks return while this pass runs.
                pollingActive = true;
                // Resync runs first so the pass works on the current items; it is throttled and
                // usually returns without querying the scheduler.
                ResyncCheck(false);
                if (!Active())
                {
                    pollingActive = false;
                    return;
                }
                // One timestamp for the whole pass: a timed item is due when its nextExecuteWindow
                // is at or before it.
                System.DateTime currentTime = System.DateTime.Now;
                for (int ii = 0; ii < items.Count; ii++)
                {
                    if (abort)
                    {
                        break;
                    }
                    Item item = items[ii];
                    try
                    {
                        // Items waiting for removal and items without a category are never run.
                        if (item.deadWood || item.category == Category.None)
                        {
                            continue;
                        }
                        // File system items are due whenever their watcher holds unprocessed
                        // entries; the time window does not apply to them.
                        if (item.category == Category.FileSystemChange)
                        {
                            if (!item.fileWatcher.UnprocessItemsPresent(true))
                            {
                                continue;
                            }
                        }
                        else if (item.timing.nextExecuteWindow.CompareTo(currentTime) > 0)
                        {
                            continue;
                        }

                        if (item.category == Category.ServiceTimer)
                        {
                            // Times are compared as fixed-width HHmmss strings, which sort the
                            // same as the times. Example: a range 080000 to 170000 runs at 120000
                            // but not at 170000, because the finish is exclusive.
                            if (item.timing.timeRangeActive)
                            {
                                string currentTimeOnly = System.DateTime.Now.ToString("HHmmss");
                                string startTimeOnly = item.timing.startTime.ToString("HHmmss");
                                string finishTimeOnly = item.timing.finishTime.ToString("HHmmss");
                                if (currentTimeOnly.CompareTo(startTimeOnly) < 0 || currentTimeOnly.CompareTo(finishTimeOnly) >= 0)
                                {
                                    // Outside the range the window is advanced without running, so
                                    // the item is not looked at again until that window.
                                    item.timing.SetNextExecutWindow(false, false, false);
                                    continue;
                                }
                            }
                            // dayProcess set to true means today is excluded. Weekday tags are
                            // checked only when at least one is present; example: [DayMon][DayWed]
                            // on a Tuesday excludes the day.
                            if (!item.timing.everyday)
                            {
                                if (item.timing.attributes.Length > 0 && item.timing.attributes.Contains("[Day"))
                                {
                                    bool dayProcess = false;
                                    if (item.timing.attributes.Contains("[DayMon]") || item.timing.attributes.Contains("[DayTue]") || item.timing.attributes.Contains("[DayWed]") || item.timing.attributes.Contains("[DayThu]") || item.timing.attributes.Contains("[DayFri]") || item.timing.attributes.Contains("[DaySat]") || item.timing.attributes.Contains("[DaySun]"))
                                    {
                                        System.DayOfWeek dayOfWeek = System.DateTime.Now.DayOfWeek;
                                        if (dayOfWeek == System.DayOfWeek.Monday && !item.timing.attributes.Contains("[DayMon]"))
                                        {
                                            dayProcess = true;
                                        }
                                        else if (dayOfWeek == System.DayOfWeek.Tuesday && !item.timing.attributes.Contains("[DayTue]"))
                                        {
                                            dayProcess = true;
                                        }
                                        else if (dayOfWeek == System.DayOfWeek.Wednesday && !item.timing.attributes.Contains("[DayWed]"))
                                        {
                                            dayProcess = true;
                                        }
                                        else if (dayOfWeek == System.DayOfWeek.Thursday && !item.timing.attributes.Contains("[DayThu]"))
                                        {
                                            dayProcess = true;
                                        }
                                        else if (dayOfWeek == System.DayOfWeek.Friday && !item.timing.attributes.Contains("[DayFri]"))
                                        {
                                            dayProcess = true;
                                        }
                                        else if (dayOfWeek == System.DayOfWeek.Saturday && !item.timing.attributes.Contains("[DaySat]"))
                                        {
                                            dayProcess = true;
                                        }
                                        else if (dayOfWeek == System.DayOfWeek.Sunday && !item.timing.attributes.Contains("[DaySun]"))
                                        {
                                            dayProcess = true;
                                        }
                                    }
                                    // Day-of-month tags: today passes if its number is listed, or
                                    // if [DayOfMonthLast] is present and today is the month's last
                                    // day; example: in a 30-day month, day 30 passes with
                                    // [DayOfMonthLast] alone.
                                    if (!dayProcess && item.timing.attributes.Contains("[DayOfMonth"))
                                    {
                                        int currentDayInMonth = System.DateTime.Now.Day;
                                        if (!item.timing.attributes.Contains("[DayOfMonth" + currentDayInMonth.ToString().Trim() + "]"))
                                        {
                                            int maxDaysInMonth = System.DateTime.DaysInMonth(System.DateTime.Now.Year, System.DateTime.Now.Month);
                                            if (!item.timing.attributes.Contains("[DayOfMonthLast]") || currentDayInMonth != maxDaysInMonth)
                                            {
                                                dayProcess = true;
                                            }
                                        }
                                    }
                                    // Month tags: the current month number must be listed, for
                                    // example [DayMonth3] in March.
                                    if (!dayProcess && item.timing.attributes.Contains("[DayMonth"))
                                    {
                                        int currentMonth = System.DateTime.Now.Month;
                                        if (!item.timing.attributes.Contains("[DayMonth" + currentMonth.ToString().Trim() + "]"))
                                        {
                                            dayProcess = true;
                                        }
                                    }
                                    // An excluded day advances the window without running, like
                                    // the time range check.
                                    if (dayProcess)
                                    {
                                        item.timing.SetNextExecutWindow(false, false, false);
                                        continue;
                                    }
                                }
                            }
                        }

                        // For timed items the window is advanced before any run is attempted, so
                        // an item that is filtered out or fails below waits for its next window
                        // instead of being retried on the next tick.
                        item.timing.SetNextExecutWindow(false, false, false);
                        bool okToProcess = false;
                        string paramList = "";
                        if (item.category == Category.TaskMessageQueue)
                        {
                            string messageQueueId = "";
                            string messageLabel = "";
                            string messageBody = "";
                            // A zero timeout makes Peek or Receive return immediately; in receive
                            // mode the message is taken off the queue even if the label or body
                            // filters below then skip it.
                            using (MessageQueue mq = new MessageQueue())
                            {
                                mq.Path = item.messageQueue.path;
                                Message message = new Message();
                                try
                                {
                                    if (!item.messageQueue.modeReceive)
                                    {
                                        message = mq.Peek(new System.TimeSpan(0, 0, 0));
                                    }
                                    else
                                    {
                                        message = mq.Receive(new System.TimeSpan(0, 0, 0));
                                    }
                                }
                                catch (MessageQueueException exMQe)
                                {
                                    // An empty queue shows up as IOTimeout and is not counted as
                                    // an error; other queue errors and any other exception
                                    // increment errorCount.
                                    switch (exMQe.MessageQueueErrorCode)
                                    {
                                        case MessageQueueErrorCode.IOTimeout:
                                            break;
                                        default:
                                            item.errorCount++;
                                            break;
                                    }
                                }
                                catch
                                {
                                    item.errorCount++;
                                }
                                // When nothing was read, message is still the Message created
                                // above, and its Id goes through the same check below as a real
                                // one.
                                messageQueueId = message.Id;
                                // The body is decoded, as a string through XmlMessageFormatter,
                                // only when it is passed on or filtered on; a decoding failure
                                // leaves messageBody empty.
                                if (item.messageQueue.nameData.Length > 0 || item.messageQueue.containsBody.Trim().Length > 0)
                                {
                                    try
                                    {
                                        message.Formatter = new XmlMessageFormatter(new string[]
                                        {
                                            "System.String,mscorlib"
                                        });
                                        messageBody = galrarix.Library.Strings.FormatObject(message.Body);
                                    }
                                    catch
                                    {
                                    }
                                }
                                if (item.messageQueue.nameLabel.Length > 0)
                                {
                                    messageLabel = message.Label;
                                }
                            }

                            // Only a message whose Id passes this check is considered; the label
                            // and body filters then require non-empty text containing the
                            // configured substrings, and a failed filter skips the item for this
                            // pass.
                            if (messageQueueId != null && messageQueueId.Length > 0 && !messageQueueId.StartsWith("00000000-0000-0000-0000-000000000000\0"))
                            {
                                if (item.messageQueue.containsLabel.Trim().Length > 0)
                                {
                                    if (messageLabel.Length == 0 || !messageLabel.Contains(item.messageQueue.containsLabel))
                                    {
                                        continue;
                                    }
                                }
                                if (item.messageQueue.containsBody.Trim().Length > 0)
                                {
                                    if (messageBody.Length == 0 || !messageBody.Contains(item.messageQueue.containsBody))
                                    {
                                        continue;
                                    }
                                }

                                // Each value is passed as a quoted name=value pair; the label and
                                // body are UTF-8 encoded, compressed and Base64 text with a
                                // _Base64Zip: prefix, while an empty label or body gives an empty
                                // value after the equals sign.
                                paramList = galrarix.Library.Data.QuoteProtect(item.messageQueue.nameId + "=" + messageQueueId, "\"");
                                if (item.messageQueue.nameLabel.Length > 0)
                                {
                                    string compressLabel = "";
                                    if (messageLabel.Length > 0)
                                    {
                                        byte[] buffZip = galrarix.Library.Zip.CompressMemory(System.Text.Encoding.UTF8.GetBytes(messageLabel));
                                        compressLabel = "_Base64Zip:" + Convert.ToBase64String(buffZip);
                                    }
                                    paramList = paramList + " " + galrarix.Library.Data.QuoteProtect(item.messageQueue.nameLabel + "=" + compressLabel, "\"");
                                }
                                if (item.messageQueue.nameData.Length > 0)
                                {
                                    string compressData = "";
                                    if (messageBody.Length > 0)
                                    {
                                        byte[] buffZip = galrarix.Library.Zip.CompressMemory(System.Text.Encoding.UTF8.GetBytes(messageBody));
                                        compressData = "_Base64Zip:" + Convert.ToBase64String(buffZip);
                                    }
                                    paramList = paramList + " " + galrarix.Library.Data.QuoteProtect(item.messageQueue.nameData + "=" + compressData, "\"");
                                }
                                okToProcess = true;
                            }
                        }
                        else
                        {
                            // Timer items need no further check once they are due and past the
                            // filters.
                            if (item.category == Category.ServiceTimer)
                            {
                                okToProcess = true;
                            }
                        }

                        if (item.category == Category.FileSystemChange)
                        {
                            if (item.fileWatcher.UnprocessItemsPresent(false))
                            {
                                okToProcess = true;
                            }
                        }

                        if (okToProcess)
                        {
                            bool newStartFail = false;
                            // Double-run protection: out-of-process tasks are checked through the
                            // scheduler's last-run record, in-process tasks through the thread
                            // pool.
                            if (item.preventDoubleRun)
                            {
                                if (item.processRunAsOutOfProcess)
                                {
                                    System.DateTime timeStarted, timeFinished;
                                    string taskUnique;
                                    if (galrarix.Query.Library.Scheduler.TaskLastRunGet(this._core, item.uniqueCode, new System.DateTime(1901, 1, 1), out taskUnique, out timeStarted, out timeFinished))
                                    {
                                        // A finish year before 1902 with a start year after 1901
                                        // is read as a run that started and has not finished, so
                                        // the new start is blocked.
                                        if (timeFinished.Year < 1902 && timeStarted.Year > 1901)
                                        {
                                            newStartFail = true;
                                        }
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        if (this.threadInProcess != null)
                                        {
                                            for (int i = 0; i < this.threadInProcess.threads.Count; i++)
                                            {
                                                // A running, unexpired thread of the same code
                                                // blocks the new run; an expired one is aborted and
                                                // logged, but this pass still does not start a
                                                // replacement.
                                                if (this.threadInProcess.threads[i].uniqueCode.Equals(item.uniqueCode, StringComparison.OrdinalIgnoreCase) && this.threadInProcess.threads[i].IsRunning())
                                                {
                                                    newStartFail = true;
                                                    ThreadPool th = this.threadInProcess.threads[i];
                                                    if (th.timeExpire.CompareTo(System.DateTime.Now) >= 0)
                                                    {
                                                        break;
                                                    }
                                                    th.Abort();
                                                    th.isSubService = false;
                                                    galrarix.Debug.Log.Information("Scheduler", "Aborting Task " + item.uniqueCode + " as it has exceeded it's expiry limit Start Time:" + galrarix.Library.Strings.FormatObject(th.timeStarted) + " Expiry Time: " + galrarix.Library.Strings.FormatObject(th.timeExpire), 564);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                            // A Shutdown during the checks above stops the pass before anything is
                            // started.
                            if (abort)
                            {
                                return;
                            }
                            if (newStartFail)
                            {
                                // A blocked run gets SetNextExecutWindow with its second argument
                                // true instead of a start.
                                item.timing.SetNextExecutWindow(false, true, false);
                            }
                            else
                            {
                                if (item.category == Category.FileSystemChange)
                                {
                                    // The watcher's unprocessed entries become the parameter list;
                                    // an empty list means nothing to run.
                                    paramList = item.fileWatcher.UnprocessItemsListGet();
                                    if (paramList.Length == 0)
                                    {
                                        continue;
                                    }
                                }
                                StartProcess(item, paramList, false);
                            }
                        }
                    }
                    catch
                    {
                        // A failure on one item counts against that item and the loop continues
                        // with the next.
                        item.errorCount++;
                    }
                }
                pollingActive = false;
            }
            catch
            {
                // The reentrancy flag is released even when the pass fails, so later ticks can
                // poll again.
                pollingActive = false;
            }
        }

        /// <summary>
        /// Case-insensitive search of the current items for a task code; an exception while walking
        /// the list gives false.
        /// </summary>
        public bool TaskIsInPollingList(string uniqueCode)
        {
            try
            {
                for (int ii = 0; ii < items.Count; ii++)
                {
                    Item item = items[ii];
                    if (item.uniqueCode.Equals(uniqueCode, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Manual start without extra parameters.
        /// </summary>
        public bool StartProcessManually(string uniqueCode, string userToken)
        {
            return StartProcessManually(uniqueCode, "", userToken);
        }

        /// <summary>
        /// Starts a task on demand. A task in the poll list runs out of process or on a pool thread
        /// according to its settings; any other code, or an exception while searching, launches the
        /// application with a /task command line. Returns false only when in-process limits block
        /// the start.
        /// </summary>
        public bool StartProcessManually(string uniqueCode, string passParamList, string userToken)
        {
            // The manual marker always leads the arguments; the user token has its double quotes
            // removed and is wrapped as "user:token".
            string args = " \"executeMode:manual\"";
            if (passParamList != null && passParamList.Length > 0)
            {
                args = args + " " + passParamList;
            }

            if (userToken != null && userToken.Length > 0)
            {
                args = args + " " + "\"user:" + userToken.Replace("\"", "") + "\"";
            }

            try
            {
                for (int i = 0; i < items.Count; i++)
                {
                    Item item = items[i];
                    if (item.uniqueCode.Equals(uniqueCode, StringComparison.OrdinalIgnoreCase))
                    {
                        // Out-of-process tasks are launched without any concurrency check.
                        if (item.processRunAsOutOfProcess)
                        {
                            StartProcess(item, args, true);
                            return true;
                        }
                        else
                        {
                            //--Count processes---------------------------------
                            int countProcess = 0;
                            // The pool may not exist yet when a manual start comes before any
                            // timed start.
                            if (threadInProcess == null)
                            {
                                threadInProcess = new InProcess(_core);
                            }
                            for (int ii = 0; ii < threadInProcess.threads.Count; ii++)
                            {
                                ThreadPool th = threadInProcess.threads[ii];
                                if (th.uniqueCode.Equals(uniqueCode, StringComparison.OrdinalIgnoreCase) && th.IsRunning())
                                {
                                    countProcess = countProcess + 1;
                                }
                            }
                            // Example: preventDoubleRun with one running thread refuses;
                            // processMax 2 with two running threads refuses as well.
                            if (item.preventDoubleRun && countProcess > 0)
                            {
                                return false;
                            }
                            if (item.processMax > 0 && countProcess >= item.processMax)
                            {
                                return false;
                            }
                            StartProcess(item, args, true);
                            return true;
                        }
                    }
                }
            }
            catch
            {
            }
            // Example: instance 2, code ABC and no extra parameters give /instance:2 /task ABC
            // followed by the quoted manual marker.
            string preArgs = "";
            if (App.instance.idNo.Length > 0)
            {
                preArgs = "/instance:" + App.instance.idNo + " ";
            }
            galrarix.Library.Misc.ApplicationsLaunchWithArgs(preArgs + "/task " + uniqueCode + " " + args, false);
            return true;
        }

        /// <summary>
        /// Runs one item now: out of process through a command-line launch, in process through
        /// ThreadStart with the manual flag and parameters stored on the item. Either way the
        /// item's next execution window is advanced afterwards.
        /// </summary>
        public void StartProcess(Item i, string paramList, bool manualStart)
        {
            if (paramList == null)
            {
                paramList = "";
            }
            if (i.processRunAsOutOfProcess)
            {
                string preArgs = "";
                if (App.instance.idNo.Length > 0)
                {
                    preArgs = "/instance:" + App.instance.idNo + " ";
                }

                // The command line carries the task code, then the item's user arguments, then the
                // parameter list.
                galrarix.Library.Misc.ApplicationsLaunchWithArgs(preArgs + "/task " + i.uniqueCode + " " + i.userArgs + " " + paramList, false);
            }
            else
            {
                i.manualMode = manualStart;
                // The manual marker is stripped before the list reaches the task, which gets
                // manualMode instead; example: the marker followed by a=1 becomes a=1.
                i.paramList = paramList.Replace("\"executeMode:manual\"", "").Trim();
                ThreadStart(i);
            }
            i.timing.SetNextExecutWindow(false, false, false);
        }

        /// <summary>
        /// Calls KillProcess for the code of every item not already marked deadWood, walking
        /// backwards; an exception ends the walk quietly.
        /// </summary>
        public void KillAllProcess()
        {
            try
            {
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    Item item = items[i];
                    if (!item.deadWood)
                    {
                        KillProcess(item.uniqueCode);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Kills one task's threads and processes outside shutdown mode.
        /// </summary>
        public bool KillProcess(string taskUniqueCode)
        {
            return this.KillProcess(taskUniqueCode, false);
        }

        /// <summary>
        /// Stops pool threads whose code matches taskUniqueCode, or every pool thread in
        /// shutdownMode, then kills external processes running the task for this instance. Returns
        /// true only when at least one external process was killed.
        /// </summary>
        public bool KillProcess(string taskUniqueCode, bool shutdownMode)
        {
            bool breturn = false;

            try
            {
                if (this.threadInProcess != null)
                {
                    for (int i = 0; i < this.threadInProcess.threads.Count; i++)
                    {
                        ThreadPool th = this.threadInProcess.threads[i];
                        // In shutdownMode every pooled thread is stopped, whatever its code.
                        if (th.uniqueCode.Equals(taskUniqueCode, StringComparison.OrdinalIgnoreCase) | shutdownMode)
                        {
                            // Management pool entries are stopped under the task code with a
                            // colon, the bare task code and the thread's own code, before the
                            // thread is aborted.
                            galrarix.Library.JintExtend.ManagementPool.Kill(taskUniqueCode + ":", true);
                            galrarix.Library.JintExtend.ManagementPool.Kill(taskUniqueCode, false);
                            try
                            {
                                galrarix.Library.JintExtend.ManagementPool.Kill(th.uniqueCode, false);
                                th.thread.Abort();
                            }
                            catch
                            {
                            }
                            th.isSubService = false;
                        }
                    }
                }
            }
            catch
            {
            }
            try
            {
                string preArgs = "";
                if (App.instance.idNo.Length > 0)
                {
                    preArgs = "/instance:" + App.instance.idNo + " ";
                }

                // External task runs are found by process name and then filtered by their command
                // line.
                System.Diagnostics.Process[] pList = System.Diagnostics.Process.GetProcessesByName("galrarix.Applications");
                if (pList.Length > 0)
                {
                    for (int i = 0; i < pList.Length; i++)
                    {
                        try
                        {
                            // The command line is lowercased and padded with spaces so whole-token
                            // tests also work at its start and end.
                            string cmd = " " + galrarix.Library.Misc.ProcessCommandLineGet(pList[i]).ToLower() + " ";
                            bool validKill = false;
                            if (cmd.Contains("/task") && cmd.Contains(taskUniqueCode.ToLower()))
                            {
                                // The code must appear as a whole token: space-delimited, quoted,
                                // or prefixed with task:. Example: for code ABC, the line /task
                                // abc matches; for code AB, the same line contains ab but not as a
                                // token, so it is not killed.
                                if (cmd.Contains(" " + taskUniqueCode.ToLower() + " ") || cmd.Contains(" " + "task:" + taskUniqueCode.ToLower() + " ") || cmd.Contains("\"" + taskUniqueCode.ToLower() + "\"") || cmd.Contains("\"" + "task:" + taskUniqueCode.ToLower() + "\""))
                                {
                                    // Instance scoping: with an instance id the line must contain
                                    // that /instance: argument; without one, any line carrying an
                                    // /instance: argument belongs to another instance and is left
                                    // alone.
                                    if (preArgs.Length > 0)
                                    {
                                        if (cmd.Contains(" " + preArgs.ToLower()))
                                        {
                                            validKill = true;
                                        }
                                    }
                                    else
                                    {
                                        if (!cmd.Contains("/instance:"))
                                        {
                                            validKill = true;
                                        }
                                    }
                                }
                            }
                            else if (cmd.Contains("/task") && taskUniqueCode.Equals("<ALL>"))
                            {
                                // The code <ALL> matches every /task process of this instance,
                                // with the same instance rule.
                                if (preArgs.Length > 0)
                                {
                                    if (cmd.Contains(" " + preArgs.ToLower()))
                                    {
                                        validKill = true;
                                    }
                                }
                                else
                                {
                                    if (!cmd.Contains("/instance:"))
                                    {
                                        validKill = true;
                                    }
                                }

                            }
                            if (validKill)
                            {
                                try
                                {
                                    // After a kill, an event log warning is written noting whether
                                    // the cause was a user or service shutdown.
                                    pList[i].Kill();
                                    string howKilled = "user";
                                    if (shutdownMode)
                                    {
                                        howKilled = " Service Shutdown";
                                    }
                                    galrarix.Debug.Log.EventLog(System.Diagnostics.EventLogEntryType.Warning, "Task " + taskUniqueCode + " was killed by " + howKilled + " " + preArgs);
                                    breturn = true;

                                    System.DateTime timeStarted, timeFinished;
                                    string taskUnique;
                                    // When a last-run record exists, it is closed with the current
                                    // UTC time, so the double-run check in Poll no longer sees the
                                    // task as running.
                                    if (galrarix.Query.Library.Scheduler.TaskLastRunGet(this._core, taskUniqueCode, new System.DateTime(1901, 1, 1), out taskUnique, out timeStarted, out timeFinished))
                                    {
                                        timeFinished = System.DateTime.UtcNow;
                                        galrarix.Query.Library.Scheduler.TaskLastRunFinishSet(this._core, taskUniqueCode, taskUnique, timeStarted, timeFinished, true, "");
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }
            // Killed pool threads do not affect this result; only external process kills set it.
            return breturn;
        }
    }
}
