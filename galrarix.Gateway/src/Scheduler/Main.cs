/*
 * Routes scheduler task, history, last-run and license queries for a service code either to the
 * local core store or to a remote proxy, and keeps Windows task scheduler entries in step with
 * task commits and deletes. Most methods start with _gateway.getTarget(serviceCode): -1 selects
 * the local path through galrarix.Query.Library.Scheduler and coreLocal, and any other value
 * indexes coreRemote.items, where ProxyAliveCheck is called before the proxy method is used. Task,
 * history and product objects cross to the remote side as XML-binary byte arrays from
 * galrarix.Library.Serialize. Failures surface either as a false return with an errorMessage
 * prefixed by class and method name, or as a Debug.Log.ShowError entry. All the license and
 * permission wrappers go through _LicenseAndPermissionDetails, which keeps its last answer in the
 * _lastAccess fields for one service code.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace galrarix.Gateway.Scheduler
{
    /// <summary>
    /// Has no state of its own apart from the gateway reference and the _lastAccess cache fields,
    /// so it holds one cached license answer per instance.
    /// </summary>
    public class Main
    {
        /// <summary>
        /// Gateway that supplies getTarget, coreLocal, coreRemote and query to every method here;
        /// it is assigned only in the constructor.
        /// </summary>
        galrarix.Gateway.Main _gateway;

        public Main(galrarix.Gateway.Main gateway)
        {
            _gateway = gateway;
        }

        /// <summary>
        /// Removes the Windows scheduler entries for taskItem and, on the remote path, asks the App
        /// Server to delete the task's triggers by taskItem.codeUnique. Returns true on success;
        /// errorMessage is empty or holds the proxy's or the caught exception's text.
        /// </summary>
        public bool TaskTriggersDelete(Guid userSessionID, string serviceCode, galrarix.Types.Scheduler.TaskItem taskItem, string options, out string errorMessage)
        {
            errorMessage = "";
            try
            {
                // The Windows entries go first and any failure there is ignored, so the store or
                // proxy step still runs even when no local entry exists.
                try
                {
                    galrarix.Library.Misc.WindowsSchedulerDelete(taskItem);
                }
                catch { }

                int uniqueProxyIndex = _gateway.getTarget(serviceCode);
                // On the local path nothing in the store changes; removing the Windows entries is
                // the whole job, so the method reports success.
                if (uniqueProxyIndex == -1)
                {
                    return true;
                }
                else
                {
                    // Each remote call is preceded by ProxyAliveCheck on the same coreRemote item;
                    // the same pairing repeats in every method below.
                    _gateway.coreRemote.items[uniqueProxyIndex].ProxyAliveCheck();
                    if (_gateway.coreRemote.items[uniqueProxyIndex].proxy.SchedulerTaskTriggerDelete(out errorMessage, userSessionID, taskItem.codeUnique, options))
                    {
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Error text format used across this class: full class name, a dot, the method
                // name, a line break, then the exception message.
                errorMessage = this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message;
            }
            return false;
        }

        /// <summary>
        /// Deletes a task by codeUnique from the local store or through the proxy, first removing
        /// its Windows scheduler entries. The return value reflects only the store or proxy delete,
        /// never the Windows cleanup.
        /// </summary>
        public bool TaskDelete(Guid userSessionID, string serviceCode, string codeUnique, string options, out string errorMessage)
        {
            errorMessage = "";
            try
            {
                int uniqueProxyIndex = _gateway.getTarget(serviceCode);
                if (uniqueProxyIndex == -1)
                {
                    // The task is looked up with empty options only to learn which Windows entries
                    // to remove; a missing task or a failing removal is swallowed.
                    try
                    {
                        galrarix.Types.Scheduler.TaskItem taskItem;
                        string parseError;
                        if (galrarix.Query.Library.Scheduler.Find(_gateway.coreLocal, codeUnique, "", out taskItem, out parseError))
                        {
                            galrarix.Library.Misc.WindowsSchedulerDelete(taskItem);
                        }
                    }
                    catch { }

                    // The store delete alone decides the result and fills errorMessage.
                    if (!galrarix.Query.Library.Scheduler.Delete(_gateway.coreLocal, codeUnique, options, out errorMessage))
                    {
                        return false;
                    }
                    else return true;
                }
                else
                {
                    _gateway.coreRemote.items[uniqueProxyIndex].ProxyAliveCheck();

                    // TaskFind runs its own getTarget and ProxyAliveCheck, so fetching the remote
                    // task costs a second round trip before the delete; its failure only skips the
                    // Windows cleanup.
                    try
                    {
                        galrarix.Types.Scheduler.TaskItem taskItem;
                        if (TaskFind(userSessionID, serviceCode, codeUnique, options, out taskItem))
                        {
                            galrarix.Library.Misc.WindowsSchedulerDelete(taskItem);
                        }
                    }
                    catch { }

                    // The proxy delete decides the result; errorMessage comes back from the App
                    // Server.
                    if (_gateway.coreRemote.items[uniqueProxyIndex].proxy.SchedulerTaskDelete(out errorMessage, userSessionID, codeUnique, options))
                    {
                        return true;
                    }
                    return false;
                }

            }
            catch (Exception ex)
            {
                errorMessage = this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message;
            }
            return false;
        }

        /// <summary>
        /// Deletes run history for a task. Locally previousMinutes goes to DeleteHistory unchanged,
        /// whatever its sign; remotely it chooses between two proxy calls.
        /// </summary>
        public bool HistoryDelete(Guid userSessionID, string serviceCode, string codeUnique, Double previousMinutes, out string errorMessage)
        {
            errorMessage = "";
            try
            {
                int uniqueProxyIndex = _gateway.getTarget(serviceCode);
                if (uniqueProxyIndex == -1)
                {
                    if (!galrarix.Query.Library.Scheduler.DeleteHistory(_gateway.coreLocal, codeUnique, previousMinutes, out errorMessage))
                    {
                        return false;
                    }
                    else return true;
                }
                else
                {
                    _gateway.coreRemote.items[uniqueProxyIndex].ProxyAliveCheck();
                    // A positive previousMinutes uses SchedulerHistoryDeleteExt with an empty
                    // final argument; zero or negative uses the plain SchedulerHistoryDelete.
                    // Exceptions from the Ext call return false here instead of reaching the outer
                    // catch, so errorMessage gets no class/method prefix in that case.
                    if (previousMinutes > 0)
                    {
                        try
                        {
                            if (_gateway.coreRemote.items[uniqueProxyIndex].proxy.SchedulerHistoryDeleteExt(out errorMessage, userSessionID, codeUnique, previousMinutes, ""))
                            {
                                return true;
                            }
                            return false;
                        }
                        catch
                        {
                            return false;
                        }
                    }
                    else if (_gateway.coreRemote.items[uniqueProxyIndex].proxy.SchedulerHistoryDelete(out errorMessage, userSessionID, codeUnique))
                    {
                        return true;
                    }
                    return false;
                }

            }
            catch (Exception ex)
            {
                errorMessage = this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message;
            }
            return false;
        }

        /// <summary>
        /// Saves one history record to the local store or sends it to the App Server; returns the
        /// store or proxy result with its errorMessage.
        /// </summary>
        public bool HistoryCommit(Guid userSessionID, string serviceCode, galrarix.Types.Scheduler.HistoryItem historyItem, out string errorMessage)
        {
            errorMessage = "";
            try
            {
                int uniqueProxyIndex = _gateway.getTarget(serviceCode);
                if (uniqueProxyIndex == -1)
                {
                    if (!galrarix.Query.Library.Scheduler.UpdateHistory(_gateway.coreLocal, historyItem, out errorMessage)) return false;
                    else return true;
                }
                else
                {
                    _gateway.coreRemote.items[uniqueProxyIndex].ProxyAliveCheck();
                    // The record is encoded the same way TaskFind decodes tasks, so both ends must
                    // agree on the HistoryItem layout.
                    byte[] ba = galrarix.Library.Serialize.XmlBinaryWrite(historyItem, true);
                    if (_gateway.coreRemote.items[uniqueProxyIndex].proxy.SchedulerHistoryCommit(out errorMessage, userSessionID, ba))
                    {
                        return true;
                    }
                    else return false;
                }
            }
            catch (Exception ex)
            {
                errorMessage = this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message;
            }
            return false;
        }

        /// <summary>
        /// Saves a task and re-creates its Windows scheduler entries where this machine is meant to
        /// run it. Existing Windows entries are removed first, the task is stored locally or
        /// remotely, and only then, if runLocation calls for it, a Windows entry is saved with the
        /// resolved run-as credentials.
        /// </summary>
        public bool TaskCommit(Guid userSessionID, string serviceCode, galrarix.Types.Scheduler.TaskItem taskItem, string options, out string errorMessage)
        {
            errorMessage = "";
            try
            {
                // Removal happens before the save on both paths, so a task whose runLocation no
                // longer points here ends with no Windows entry at all.
                try
                {
                    galrarix.Library.Misc.WindowsSchedulerDelete(taskItem);
                }
                catch { }

                int uniqueProxyIndex = _gateway.getTarget(serviceCode);
                if (uniqueProxyIndex == -1)
                {
                    // If the store update fails the Windows entries stay removed and the method
                    // returns false.
                    if (!galrarix.Query.Library.Scheduler.Update(_gateway.coreLocal, taskItem, false, options, out errorMessage))
                    {
                        return false;
                    }
                    else
                    {
                        try
                        {
                            // Matching is case-insensitive: runLocation "[server]" or this
                            // computer's name in any case both lead to a Windows save; any other
                            // machine name saves nothing here.
                            if ((taskItem.runLocation.Equals("[Server]", StringComparison.OrdinalIgnoreCase) || taskItem.runLocation.Equals(System.Environment.MachineName, StringComparison.OrdinalIgnoreCase)))
                            {
                                string userName = taskItem.security.runWinTaskUser;
                                string userPwd = "";
                                try
                                {
                                    // An "AuthRef:" user name is a reference to stored credentials
                                    // rather than an account name, so it is resolved before
                                    // saving.
                                    if (userName.StartsWith("AuthRef:"))
                                    {
                                        galrarix.Library.AuthenticationTypes serializeData = new galrarix.Library.AuthenticationTypes();
                                        try
                                        {
                                            // The settings key comes from SystemKey(userName); the
                                            // stored string is read back into an
                                            // AuthenticationTypes whose userName and userPwd
                                            // replace the reference. Any failure leaves userName
                                            // as the AuthRef text and the password empty.
                                            string encoded = _gateway.coreLocal.server.settings.Find(serializeData.SystemKey(userName), "").ToString();
                                            serializeData = serializeData.SerializeReadString(encoded);
                                            userName = serializeData.userName;
                                            userPwd = serializeData.userPwd;
                                        }
                                        catch { }
                                    }
                                    else
                                    {
                                        // A plain account name has its password decrypted from
                                        // runWinTaskUserAttr with a key built from a fixed prefix
                                        // and the upper-cased user name, so the key depends on the
                                        // name's letters but not their case.
                                        userPwd = galrarix.Library.Data.DecryptTripleDES("SL-SCTW-" + taskItem.security.runWinTaskUser.ToUpper(), taskItem.security.runWinTaskUserAttr);
                                    }
                                }
                                catch { }

                                // Runs even when credential resolution failed, in which case the
                                // save gets an empty password.
                                galrarix.Library.Misc.WindowsSchedulerSave(taskItem, userName, userPwd, options);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Access-denied failures, matched by the hex code or by E_ACCESSDENIED
                            // in any case, get an explanatory message in front of the original
                            // text; other errors are rethrown with their message only. Both are
                            // caught by the outer catch, so the method returns false even though
                            // the store update already succeeded.
                            if (ex.Message.Contains("0x80070005") || ex.Message.ToUpper().Contains("E_ACCESSDENIED"))
                            {
                                throw new Exception("This error happens if the Windows Scheduler Triggers were originally created with a User Account that had Admin Permissions and now you are trying to over write then with a non-admin account.\r\nTo fix the problem please manually delete the Schedule items with this code in Windows Task Scheduler under the Jalranex folder\r\n\r\n" + ex.Message);
                            }
                            throw new Exception(ex.Message);
                        }
                        // Reached when the store update succeeded and the Windows save either
                        // succeeded or was not needed.
                        return true;
                    }
                }
                else
                {
                    _gateway.coreRemote.items[uniqueProxyIndex].ProxyAliveCheck();
                    byte[] ba = galrarix.Library.Serialize.XmlBinaryWrite(taskItem, true);
                    // Only a successful remote commit leads on to the local Windows save; a failed
                    // one returns false with the proxy's errorMessage.
                    if (_gateway.coreRemote.items[uniqueProxyIndex].proxy.SchedulerTaskCommit(out errorMessage, userSessionID, options, ba))
                    {
                        try
                        {
                            // "[Server]" tasks are left to the App Server, so this client saves
                            // nothing for them.
                            if (!taskItem.runLocation.Equals("[Server]", StringComparison.OrdinalIgnoreCase))
                            {
                                bool updateLocal = false;

                                string serverName = _gateway.coreRemote.items[uniqueProxyIndex].channel.serverName;
                                // A server addressed as localhost, local, ".", this machine's name
                                // or this machine's IP address is this machine, so updateLocal
                                // stays false. Otherwise updateLocal is true only when runLocation
                                // names this machine: with serverName "APP01", machine "WS7" and
                                // runLocation "ws7" it becomes true.
                                if (serverName.ToLower().Equals("localhost") || serverName.ToLower().Equals("local") || serverName.ToLower().Equals(".")) updateLocal = false;
                                else if (serverName.Equals(System.Environment.MachineName, StringComparison.OrdinalIgnoreCase)) updateLocal = false;
                                else if (serverName.Equals(galrarix.Library.Security.ComputerIpAddressGet(), StringComparison.OrdinalIgnoreCase)) updateLocal = false;
                                else if (taskItem.runLocation.Equals(System.Environment.MachineName, StringComparison.OrdinalIgnoreCase)) updateLocal = true;

                                if (updateLocal)
                                {
                                    string userName = taskItem.security.runWinTaskUser;
                                    string userPwd = "";
                                    try
                                    {
                                        if (userName.StartsWith("AuthRef:"))
                                        {
                                            galrarix.Library.AuthenticationTypes authenication;
                                            string parseError;
                                            // On this path an AuthRef is resolved through the
                                            // gateway query with the caller's session and service
                                            // code; if parsing fails userName keeps the AuthRef
                                            // text and the password stays empty.
                                            if (_gateway.query.AuthenticationParseGet(userSessionID, serviceCode, userName, out authenication, out parseError))
                                            {
                                                userName = authenication.userName;
                                                userPwd = authenication.userPwd;
                                            }
                                        }
                                        else
                                        {
                                            // Same key scheme as the local branch above, so both
                                            // paths decrypt the same stored value.
                                            userPwd = galrarix.Library.Data.DecryptTripleDES("SL-SCTW-" + taskItem.security.runWinTaskUser.ToUpper(), taskItem.security.runWinTaskUserAttr);
                                        }
                                    }
                                    catch { }

                                    galrarix.Library.Misc.WindowsSchedulerSave(taskItem, userName, userPwd, options);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Same wrapping as in the local branch; the remote commit has already
                            // been accepted when this throws.
                            if (ex.Message.Contains("0x80070005") || ex.Message.ToUpper().Contains("E_ACCESSDENIED"))
                            {
                                throw new Exception("This error happens if the Windows Scheduler Triggers were originally created with a user Account that had Admin Permissions and now you are trying to over write then with a non-admin account.\r\nTo fix the problem please manually delete the Schedule items with this code in Windows Task Scheduler under the Jalranex folder\r\n\r\n" + ex.Message);
                            }
                            throw new Exception(ex.Message);
                        }
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Catches both unexpected failures and the rethrown scheduler errors above.
                errorMessage = this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message;
            }
            return false;
        }

        /// <summary>
        /// Reads the most recent run of a task: its run id and its UTC start and finish times.
        /// Returns false when nothing is found or a call fails; exceptions on the remote call give
        /// false without logging, and other failures are logged.
        /// </summary>
        public bool TaskLastRunGet(Guid userSessionID, string serviceCode, string codeUnique, DateTime defaultIfNothingFound, out string runUniqueId, out DateTime lastRunStartUtc, out DateTime lastRunFinishUtc)
        {
            // Out values are set up front because every return path, including the catch returns,
            // must leave them assigned.
            lastRunStartUtc = defaultIfNothingFound;
            lastRunFinishUtc = defaultIfNothingFound;
            runUniqueId = "";

            try
            {
                int uniqueProxyIndex = _gateway.getTarget(serviceCode);
                if (uniqueProxyIndex == -1)
                {
                    return galrarix.Query.Library.Scheduler.TaskLastRunGet(_gateway.coreLocal, codeUnique, defaultIfNothingFound, out runUniqueId, out lastRunStartUtc, out lastRunFinishUtc);
                }
                else
                {
                    try
                    {
                        _gateway.coreRemote.items[uniqueProxyIndex].ProxyAliveCheck();
                        // The proxy receives defaultIfNothingFound too, so the remote side applies
                        // the same fallback as the local query.
                        return _gateway.coreRemote.items[uniqueProxyIndex].proxy.SchedulerTaskLastRunGet(out runUniqueId, out lastRunStartUtc, out lastRunFinishUtc, userSessionID, codeUnique, defaultIfNothingFound);
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Records that a run of a task has started. There is no error output: remote exceptions
        /// just give false, and other exceptions are logged before returning false.
        /// </summary>
        public bool TaskLastRunStartSet(Guid userSessionID, string serviceCode, string codeUnique, string runUniqueId, DateTime runStartTimeUTC, string triggerLocation, string userAccount, string attributes)
        {
            try
            {
                int uniqueProxyIndex = _gateway.getTarget(serviceCode);
                if (uniqueProxyIndex == -1)
                {
                    if (!galrarix.Query.Library.Scheduler.TaskLastRunStartSet(_gateway.coreLocal, codeUnique, runUniqueId, runStartTimeUTC, triggerLocation, userAccount, attributes)) return false;
                    else return true;
                }
                else
                {
                    try
                    {
                        _gateway.coreRemote.items[uniqueProxyIndex].ProxyAliveCheck();
                        return _gateway.coreRemote.items[uniqueProxyIndex].proxy.SchedulerTaskLastRunStartSet(userSessionID, codeUnique, runUniqueId, runStartTimeUTC, triggerLocation, userAccount, attributes);
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Records the end of a run. errorMessage here is an input, the run's own error text handed
        /// to the store or proxy, not an output of this method.
        /// </summary>
        public bool TaskLastRunFinishSet(Guid userSessionID, string serviceCode, string codeUnique, string runUniqueId, DateTime runStartTimeUTC, DateTime runFinishTimeUTC, bool killed, string errorMessage)
        {
            try
            {
                int uniqueProxyIndex = _gateway.getTarget(serviceCode);
                if (uniqueProxyIndex == -1)
                {
                    return galrarix.Query.Library.Scheduler.TaskLastRunFinishSet(_gateway.coreLocal, codeUnique, runUniqueId, runStartTimeUTC, runFinishTimeUTC, killed, errorMessage);
                }
                else
                {
                    try
                    {
                        _gateway.coreRemote.items[uniqueProxyIndex].ProxyAliveCheck();
                        return _gateway.coreRemote.items[uniqueProxyIndex].proxy.SchedulerTaskLastRunFinishSet(userSessionID, codeUnique, runUniqueId, runStartTimeUTC, runFinishTimeUTC, killed, errorMessage);
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Loads one task by codeUnique from the local store or the App Server. Returns true with
        /// the task on success, false on failure, and logs exceptions.
        /// </summary>
        public bool TaskFind(Guid userSessionID, string serviceCode, string codeUnique, string options, out galrarix.Types.Scheduler.TaskItem taskItem)
        {
            // taskItem starts as an empty TaskItem so the out value is set on every return path,
            // including the catch.
            taskItem = new galrarix.Types.Scheduler.TaskItem();
            try
            {
                int uniqueProxyIndex = _gateway.getTarget(serviceCode);
                if (uniqueProxyIndex == -1)
                {
                    string parseError = "";
                    // The parse error text is not passed on; callers see only false.
                    if (!galrarix.Query.Library.Scheduler.Find(_gateway.coreLocal, codeUnique, options, out taskItem, out parseError))
                    {
                        return false;
                    }
                    return true;
                }
                else
                {
                    _gateway.coreRemote.items[uniqueProxyIndex].ProxyAliveCheck();
                    byte[] ba;
                    if (_gateway.coreRemote.items[uniqueProxyIndex].proxy.SchedulerTaskGet(out ba, userSessionID, codeUnique, options))
                    {
                        // The App Server returns the task as an XML-binary byte array, decoded
                        // here into a TaskItem.
                        taskItem = (galrarix.Types.Scheduler.TaskItem)galrarix.Library.Serialize.XmlBinaryRead(ba, typeof(galrarix.Types.Scheduler.TaskItem), true);
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Asks the App Server to run a task on the server with args and options. A local target
        /// cannot do this and returns false with an explanatory message.
        /// </summary>
        public bool TaskExecuteOnServer(Guid userSessionID, string serviceCode, string codeUnique, string args, string options, out string errorMessage)
        {
            try
            {
                errorMessage = "";
                int uniqueProxyIndex = _gateway.getTarget(serviceCode);
                if (uniqueProxyIndex == -1)
                {
                    errorMessage = "Cannot execute Local Task on App Server: " + codeUnique;
                    return false;
                }
                else
                {
                    _gateway.coreRemote.items[uniqueProxyIndex].ProxyAliveCheck();
                    // Success needs both a true return and an empty errorMessage, so a true return
                    // that carries text still counts as failure.
                    if (_gateway.coreRemote.items[uniqueProxyIndex].proxy.SchedulerTaskExecuteOnServer(out errorMessage, userSessionID, codeUnique, args, options)) return (errorMessage.Length == 0);
                    // A false return with no message is given one naming the task, so callers
                    // always get some text on failure.
                    if (errorMessage.Length == 0) errorMessage = "Error unknown:" + codeUnique;
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                // The exception text goes to the caller unchanged, while the log entry adds a hint
                // about App Server versions.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "The App Server versions may be too old to support server side execution.  Recommend upgrade if older than v5.1\r\n" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Cache for _LicenseAndPermissionDetails; becomes true in its finally block after the
        /// first call, even one that threw.
        /// </summary>
        bool _lastAccessDone = false;
        bool _lastAccessIsDemoMode = false;
        bool _lastAccessResult = false;
        bool _lastAccessMyMachineIsServer = false;
        /// <summary>
        /// The only cache key: a later call with the same serviceCode is answered from these
        /// fields.
        /// </summary>
        string _lastAccessServiceCode = "";
        /// <summary>
        /// The true defaults match the starting out values of _LicenseAndPermissionDetails, so an
        /// unfilled cache grants access.
        /// </summary>
        bool _lastAccessLicenseIsOK = true;
        bool _lastAccessUserAccessAllowed = true;
        bool _lastAccessAllowServerSide = true;
        bool _lastAccessAllowServerSideCommandLine = true;
        bool _lastAccessAllowServerSideSQL = true;
        string _lastAccessAllowServerSideFolder = "";
        string _lastAccessAllowSqlAccessToProductList = "";

        /// <summary>
        /// Each User* wrapper calls _LicenseAndPermissionDetails with empty options, ignores its
        /// return value and returns a single out value. Thanks to the cache, repeated calls for the
        /// same service code do the lookup once.
        /// </summary>
        public bool UserAccessAllow(Guid userSessionID, string serviceCode)
        {
            bool licenseIsOK;
            bool isDemoMode;
            bool userAccessAllowed = true;
            bool allowServerSide = true;
            bool allowServerSideCommandLine = true;
            bool allowServerSideSQL = true;
            bool myMachineIsServer = false;
            string allowServerSideFolder = "";
            string allowSqlAccessToProductList = "";
            string errorMessage = "";
            var result = _LicenseAndPermissionDetails(userSessionID, serviceCode, "", out licenseIsOK, out isDemoMode, out userAccessAllowed, out allowServerSide, out allowServerSideCommandLine, out allowServerSideSQL, out myMachineIsServer, out allowServerSideFolder, out allowSqlAccessToProductList, out errorMessage);
            return userAccessAllowed;
        }

        /// <summary>
        /// Returns the server-side flag; on the local path it comes from the same Solutions
        /// permission as user access.
        /// </summary>
        public bool UserAllowServerSide(Guid userSessionID, string serviceCode)
        {
            bool licenseIsOK;
            bool isDemoMode;
            bool userAccessAllowed = true;
            bool allowServerSide = true;
            bool allowServerSideCommandLine = true;
            bool allowServerSideSQL = true;
            bool myMachineIsServer = false;
            string allowServerSideFolder = "";
            string allowSqlAccessToProductList = "";
            string errorMessage = "";
            var result = _LicenseAndPermissionDetails(userSessionID, serviceCode, "", out licenseIsOK, out isDemoMode, out userAccessAllowed, out allowServerSide, out allowServerSideCommandLine, out allowServerSideSQL, out myMachineIsServer, out allowServerSideFolder, out allowSqlAccessToProductList, out errorMessage);
            return allowServerSide;
        }

        /// <summary>
        /// Returns the command-line flag from the same cached lookup.
        /// </summary>
        public bool UserAllowServerSideCommandLine(Guid userSessionID, string serviceCode)
        {
            bool licenseIsOK;
            bool isDemoMode;
            bool userAccessAllowed = true;
            bool allowServerSide = true;
            bool allowServerSideCommandLine = true;
            bool allowServerSideSQL = true;
            bool myMachineIsServer = false;
            string allowServerSideFolder = "";
            string allowSqlAccessToProductList = "";
            string errorMessage = "";
            var result = _LicenseAndPermissionDetails(userSessionID, serviceCode, "", out licenseIsOK, out isDemoMode, out userAccessAllowed, out allowServerSide, out allowServerSideCommandLine, out allowServerSideSQL, out myMachineIsServer, out allowServerSideFolder, out allowSqlAccessToProductList, out errorMessage);
            return allowServerSideCommandLine;
        }

        /// <summary>
        /// Returns the SQL flag; on the remote path it turns false only through the restrictions
        /// string.
        /// </summary>
        public bool UserAllowServerSideSQL(Guid userSessionID, string serviceCode)
        {
            bool licenseIsOK;
            bool isDemoMode;
            bool userAccessAllowed = true;
            bool allowServerSide = true;
            bool allowServerSideCommandLine = true;
            bool allowServerSideSQL = true;
            bool myMachineIsServer = false;
            string allowServerSideFolder = "";
            string allowSqlAccessToProductList = "";
            string errorMessage = "";
            var result = _LicenseAndPermissionDetails(userSessionID, serviceCode, "", out licenseIsOK, out isDemoMode, out userAccessAllowed, out allowServerSide, out allowServerSideCommandLine, out allowServerSideSQL, out myMachineIsServer, out allowServerSideFolder, out allowSqlAccessToProductList, out errorMessage);
            return allowServerSideSQL;
        }

        /// <summary>
        /// Returns the permitted server-side folder text, which may be several entries joined by
        /// "|".
        /// </summary>
        public string UserAllowServerSideFolder(Guid userSessionID, string serviceCode)
        {
            bool licenseIsOK;
            bool isDemoMode;
            bool userAccessAllowed = true;
            bool allowServerSide = true;
            bool allowServerSideCommandLine = true;
            bool allowServerSideSQL = true;
            bool myMachineIsServer = false;
            string allowServerSideFolder = "";
            string allowSqlAccessToProductList = "";
            string errorMessage = "";
            var result = _LicenseAndPermissionDetails(userSessionID, serviceCode, "", out licenseIsOK, out isDemoMode, out userAccessAllowed, out allowServerSide, out allowServerSideCommandLine, out allowServerSideSQL, out myMachineIsServer, out allowServerSideFolder, out allowSqlAccessToProductList, out errorMessage);
            // Only the end of the whole string gets a backslash: "C:\A|D:\B" becomes "C:\A|D:\B\",
            // and an empty string stays empty.
            if (allowServerSideFolder.Length > 0 && !allowServerSideFolder.EndsWith("\\")) allowServerSideFolder += "\\";
            return allowServerSideFolder;
        }

        /// <summary>
        /// Returns the product list for SQL access with spaces removed, or an empty string when
        /// none is set.
        /// </summary>
        public string UserAllowSqlAccessToProductList(Guid userSessionID, string serviceCode)
        {
            bool licenseIsOK;
            bool isDemoMode;
            bool userAccessAllowed = true;
            bool allowServerSide = true;
            bool allowServerSideCommandLine = true;
            bool allowServerSideSQL = true;
            bool myMachineIsServer = false;
            string allowServerSideFolder = "";
            string allowSqlAccessToProductList = "";
            string errorMessage = "";
            var result = _LicenseAndPermissionDetails(userSessionID, serviceCode, "", out licenseIsOK, out isDemoMode, out userAccessAllowed, out allowServerSide, out allowServerSideCommandLine, out allowServerSideSQL, out myMachineIsServer, out allowServerSideFolder, out allowSqlAccessToProductList, out errorMessage);
            return allowSqlAccessToProductList;
        }

        /// <summary>
        /// Returns true locally when the "System" product exists, and remotely whatever the App
        /// Server reports.
        /// </summary>
        public bool UserMyMachineIsServer(Guid userSessionID, string serviceCode)
        {
            bool licenseIsOK;
            bool isDemoMode;
            bool userAccessAllowed = true;
            bool allowServerSide = true;
            bool allowServerSideCommandLine = true;
            bool allowServerSideSQL = true;
            bool myMachineIsServer = false;
            string allowServerSideFolder = "";
            string allowSqlAccessToProductList = "";
            string errorMessage = "";
            var result = _LicenseAndPermissionDetails(userSessionID, serviceCode, "", out licenseIsOK, out isDemoMode, out userAccessAllowed, out allowServerSide, out allowServerSideCommandLine, out allowServerSideSQL, out myMachineIsServer, out allowServerSideFolder, out allowSqlAccessToProductList, out errorMessage);
            return myMachineIsServer;
        }

        /// <summary>
        /// Returns whether the license allows scheduler use, with demo mode and message as out
        /// values, from the same cached lookup as the User* wrappers.
        /// </summary>
        public bool LicenseAllowsAccess(Guid userSessionID, string serviceCode, string options, out bool isDemoMode, out string message)
        {
            bool licenseIsOK;
            bool userAccessAllowed = true;
            bool allowServerSide = true;
            bool allowServerSideCommandLine = true;
            bool allowServerSideSQL = true;
            bool myMachineIsServer = false;
            string allowServerSideFolder = "";
            string allowSqlAccessToProductList = "";
            var result = _LicenseAndPermissionDetails(userSessionID, serviceCode, options, out licenseIsOK, out isDemoMode, out userAccessAllowed, out allowServerSide, out allowServerSideCommandLine, out allowServerSideSQL, out myMachineIsServer, out allowServerSideFolder, out allowSqlAccessToProductList, out message);
            return licenseIsOK;
        }

        /// <summary>
        /// Works out license state and scheduler permissions for a service code. Locally it reads
        /// the "System" product's state values, permissions and licence and, if that licence fails,
        /// scans every product; remotely it asks the App Server for them and, if that call throws,
        /// rebuilds the answer from the remote "System" product and product list. Most failure
        /// paths report the license as OK, and every outcome, exceptions included, is written to
        /// the cache in the finally block.
        /// </summary>
        public bool _LicenseAndPermissionDetails(Guid userSessionID, string serviceCode, string options, out bool licenseIsOK, out bool isDemoMode, out bool userAccessAllowed, out bool allowServerSide, out bool allowServerSideCommandLine, out bool allowServerSideSQL, out bool myMachineIsServer, out string allowServerSideFolder, out string allowSqlAccessToProductList, out string message)
        {
            message = "";
            isDemoMode = false;
            userAccessAllowed = true;
            allowServerSide = true;
            allowServerSideCommandLine = true;
            allowServerSideSQL = true;
            allowServerSide = true;
            allowServerSideFolder = "";
            allowSqlAccessToProductList = "";
            myMachineIsServer = false;
            licenseIsOK = true;

            // A cache hit copies the stored values and returns at once, whatever userSessionID is
            // passed, so the first session's answer serves later sessions for the same service
            // code.
            if (_lastAccessDone && serviceCode.Equals(_lastAccessServiceCode))
            {
                isDemoMode = _lastAccessIsDemoMode;
                userAccessAllowed = _lastAccessUserAccessAllowed;
                allowServerSide = _lastAccessAllowServerSide;
                allowServerSideCommandLine = _lastAccessAllowServerSideCommandLine;
                allowServerSideSQL = _lastAccessAllowServerSideSQL;
                allowServerSideFolder = _lastAccessAllowServerSideFolder;
                allowSqlAccessToProductList = _lastAccessAllowSqlAccessToProductList;
                myMachineIsServer = _lastAccessMyMachineIsServer;
                licenseIsOK = _lastAccessLicenseIsOK;
                return _lastAccessResult;
            }

            try
            {
                galrarix.Types.Product.Item productItem;

                int uniqueProxyIndex = _gateway.getTarget(serviceCode);

                if (uniqueProxyIndex == -1)
                {
                    galrarix.Schema.Product.Item schemaItem;
                    // If there is no "System" product the defaults stand and the license counts as
                    // OK.
                    if (_gateway.coreLocal.product.FindCode("System", out schemaItem))
                    {
                        try
                        {
                            object value;
                            if (schemaItem.stateValues.FindCode("AllowSchedulerServerSideFolder", out value))
                            {
                                // AllowSchedulerServerSideFolder and ServerSideSecureFolders are
                                // joined with "|": "C:\A" and "D:\B" give "C:\A|D:\B", and either
                                // one alone is used as it stands.
                                allowServerSideFolder = galrarix.Library.Strings.FormatObject(value).Trim();
                            }

                            if (schemaItem.stateValues.FindCode("ServerSideSecureFolders", out value) && galrarix.Library.Strings.FormatObject(value).Trim().Length > 0)
                            {
                                if (allowServerSideFolder.Length > 0)
                                {
                                    allowServerSideFolder += "|" + galrarix.Library.Strings.FormatObject(value).Trim();
                                }
                                else
                                {
                                    allowServerSideFolder = galrarix.Library.Strings.FormatObject(value).Trim();
                                }
                            }

                            if (schemaItem.stateValues.FindCode("AllowSchedulerSQLAccessToProducts", out value))
                            {
                                // Spaces are removed, so " A, B " becomes "A,B".
                                allowSqlAccessToProductList = galrarix.Library.Strings.FormatObject(value).Trim().Replace(" ", "");
                            }

                        }
                        catch { }

                        // The local path means this machine holds the store, so it counts as the
                        // server once "System" is found.
                        myMachineIsServer = true;
                        // Permissions come from the product as transferred for this session; if
                        // Transfer fails, the license and permission defaults stay in place.
                        if (schemaItem.Transfer(userSessionID, null, true, out productItem))
                        {
                            // All four permission flags take the same Solutions permission, so
                            // locally they are always equal.
                            userAccessAllowed = productItem.Permissions(galrarix.Types.Product.PermissionsCat.Solutions);
                            allowServerSide = productItem.Permissions(galrarix.Types.Product.PermissionsCat.Solutions);
                            allowServerSideCommandLine = productItem.Permissions(galrarix.Types.Product.PermissionsCat.Solutions);
                            allowServerSideSQL = productItem.Permissions(galrarix.Types.Product.PermissionsCat.Solutions);
                            // Checks run in order: an expired licence fails, a valid licence with
                            // 5 or more users passes, and anything else goes on to the feature and
                            // override checks.
                            if (productItem.licence.isExpired)
                            {
                                licenseIsOK = false;
                            }
                            else if (productItem.licence.userCount >= 5 && productItem.licence.isValid)
                            {
                                licenseIsOK = true;
                            }
                            else
                            {
                                bool oveRideSchedule = false;
                                try
                                {
                                    object val;
                                    // The registry value defaults to "N", so a missing
                                    // SchedulerOverride leaves the override off.
                                    if (galrarix.Library.WinRegistry.RegFind(galrarix.Library.WinRegistry.RegCatetory.SOFTWARE, "Software\\" + galrarix.Core.environment.projectName, "SchedulerOverride", out val, "N"))
                                    {
                                        oveRideSchedule = galrarix.Library.Data.IsYes(galrarix.Library.Strings.FormatObject(val).Trim());
                                    }
                                }
                                catch { }

                                // Because | binds tighter than &&, this reads userCount >= 1 &&
                                // isValid && (feature | override): the override helps only a valid
                                // licence with at least one user. For example userCount 2, isValid
                                // and featuresKey "x[scheduler]" pass through ToUpper, and
                                // userCount 0 fails even with the override on.
                                if (productItem.licence.userCount >= 1 && productItem.licence.isValid && productItem.licence.featuresKey.ToUpper().Contains("[SCHEDULER]") | oveRideSchedule)
                                {
                                    licenseIsOK = true;
                                }
                                else if (productItem.licence.isValid && productItem.licence.siteCode.Length == 0)
                                {
                                    isDemoMode = true;
                                    licenseIsOK = false;
                                }
                                else
                                {
                                    licenseIsOK = false;
                                }
                            }
                        }
                    }

                    // Any product giving this session a non-expired valid licence with 5 or more
                    // users, or a valid one with at least one user and the scheduler feature,
                    // makes the license OK and clears demo mode; the first match ends the scan.
                    if (!licenseIsOK)
                    {
                        //other license may be OK so long as user has access
                        foreach (galrarix.Schema.Product.Item productSchemaItem in _gateway.coreLocal.product.items)
                        {
                            if (productSchemaItem.Transfer(userSessionID, null, true, out productItem))
                            {
                                if (productItem.licence.userCount >= 5 && productItem.licence.isValid && !productItem.licence.isExpired)
                                {
                                    isDemoMode = false;
                                    licenseIsOK = true;
                                    break;
                                }
                                else if (productItem.licence.userCount >= 1 && productItem.licence.isValid && productItem.licence.featuresKey.ToUpper().Contains("[SCHEDULER]"))
                                {
                                    isDemoMode = false;
                                    licenseIsOK = true;
                                    break;
                                }
                            }
                        }
                    }
                    // The local path returns the license state; the permission flags travel only
                    // in the out values.
                    return licenseIsOK;
                }
                try
                {
                    string restrictions = "";
                    _gateway.coreRemote.items[uniqueProxyIndex].ProxyAliveCheck();
                    // Passes this machine's name to the App Server, which fills the license state,
                    // demo mode, server flag, two of the server-side permissions, the folder and a
                    // restrictions string.
                    if (!_gateway.coreRemote.items[uniqueProxyIndex].proxy.SchedulerTaskPermissions(out licenseIsOK, out isDemoMode, out myMachineIsServer, out allowServerSide, out allowServerSideCommandLine, out allowServerSideFolder, out restrictions, userSessionID, Environment.MachineName))
                    {
                        // A false return from the App Server still counts as success, keeping
                        // whatever out values it filled.
                        return true;
                    }

                    if (restrictions != null && restrictions.Length > 0)
                    {
                        // SQL access is switched off only by this exact marker in the
                        // restrictions; otherwise it stays true.
                        if (restrictions.Contains("[_allowServerSideSQL:false]")) allowServerSideSQL = false;

                        string before;
                        string block;
                        if (galrarix.Library.Strings.FindBlock("[_allowSqlAccessToProducts:", "_]", ref restrictions, out before, out block))
                        {
                            // The product list is the block FindBlock extracts for these markers,
                            // with spaces removed as on the local path.
                            allowSqlAccessToProductList = block.Trim().Replace(" ", "");
                        }
                    }
                }
                catch
                {
                    // Fallback when the permissions call throws: the remote "System" product is
                    // fetched instead, and a failed fetch counts as licensed.
                    _gateway.coreRemote.items[uniqueProxyIndex].ProxyAliveCheck();
                    byte[] ba;
                    if (!_gateway.coreRemote.items[uniqueProxyIndex].proxy.ProductItemGet(out ba, userSessionID, "System"))
                    {
                        licenseIsOK = true;
                        return true;
                    }

                    productItem = (galrarix.Types.Product.Item)galrarix.Library.Serialize.XmlBinaryRead(ba, typeof(galrarix.Types.Product.Item), true);

                    // On this path allowServerSideSQL keeps its default true and myMachineIsServer
                    // stays false.
                    userAccessAllowed = productItem.Permissions(galrarix.Types.Product.PermissionsCat.Solutions);
                    allowServerSide = productItem.Permissions(galrarix.Types.Product.PermissionsCat.Solutions);
                    allowServerSideCommandLine = productItem.Permissions(galrarix.Types.Product.PermissionsCat.Solutions);

                    if (productItem.licence.isExpired)
                    {
                        licenseIsOK = false;
                    }
                    else if (productItem.licence.userCount >= 5 && productItem.licence.isValid)
                    {
                        licenseIsOK = true;
                    }
                    else
                    {
                        bool oveRideSchedule = false;
                        try
                        {
                            object val;
                            if (galrarix.Library.WinRegistry.RegFind(galrarix.Library.WinRegistry.RegCatetory.SOFTWARE, "Software\\" + galrarix.Core.environment.projectName, "SchedulerOverride", out val, "N"))
                            {
                                oveRideSchedule = galrarix.Library.Data.IsYes(galrarix.Library.Strings.FormatObject(val).Trim());
                            }
                        }
                        catch { }

                        // Same precedence and checks as the local branch, applied to the remote
                        // product.
                        if (productItem.licence.userCount >= 1 && productItem.licence.isValid && productItem.licence.featuresKey.ToUpper().Contains("[SCHEDULER]") | oveRideSchedule)
                        {
                            licenseIsOK = true;
                        }
                        else if (productItem.licence.isValid && productItem.licence.siteCode.Length == 0)
                        {
                            isDemoMode = true;
                            licenseIsOK = false;
                        }
                        else
                        {
                            licenseIsOK = false;
                        }
                    }
                    // A license that passes returns at once; otherwise the remote product list is
                    // searched as on the local path.
                    if (licenseIsOK) return true;

                    _gateway.coreRemote.items[uniqueProxyIndex].ProxyAliveCheck();
                    // A failed list fetch also counts as licensed.
                    if (!_gateway.coreRemote.items[uniqueProxyIndex].proxy.ProductListGet(out ba, userSessionID, true))
                    {
                        licenseIsOK = true;
                        return true;
                    }
                    galrarix.Types.Product.List productList = (galrarix.Types.Product.List)galrarix.Library.Serialize.XmlBinaryRead(ba, typeof(galrarix.Types.Product.List), true);
                    foreach (galrarix.Types.Product.Item item in productList.items)
                    {
                        // This scan checks only userCount and isValid, not isExpired, and the
                        // first match ends it.
                        if (item.licence.userCount >= 5 && item.licence.isValid)
                        {
                            isDemoMode = false;
                            licenseIsOK = true;
                            break;
                        }
                        else if (item.licence.userCount >= 1 && item.licence.isValid && item.licence.featuresKey.ToUpper().Contains("[SCHEDULER]"))
                        {
                            isDemoMode = false;
                            licenseIsOK = true;
                            break;
                        }
                    }

                    return licenseIsOK;
                }

                // Reached after the remote permissions call succeeds; it returns true whatever
                // licenseIsOK holds, and the wrappers read the out values rather than this return.
                return true;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
                // An unexpected exception counts as licensed, and since finally runs after this
                // catch, the cache stores licenseIsOK as true.
                licenseIsOK = true;
                return true;
            }
            finally
            {
                // Runs on every exit, cache hits excepted, so even a failed or exception-driven
                // answer is cached for this service code until a call with another code replaces
                // it.
                _lastAccessServiceCode = serviceCode;
                _lastAccessLicenseIsOK = licenseIsOK;
                _lastAccessIsDemoMode = isDemoMode;
                _lastAccessUserAccessAllowed = userAccessAllowed;
                _lastAccessAllowServerSide = allowServerSide;
                _lastAccessAllowServerSideCommandLine = allowServerSideCommandLine;
                _lastAccessAllowServerSideSQL = allowServerSideSQL;
                _lastAccessAllowServerSideFolder = allowServerSideFolder;
                _lastAccessMyMachineIsServer = myMachineIsServer;
                _lastAccessAllowSqlAccessToProductList = allowSqlAccessToProductList;
                _lastAccessResult = licenseIsOK;
                _lastAccessDone = true;
            }
        }

        /// <summary>
        /// Gets the scheduler task list, with or without detail, from the local store or the App
        /// Server. Returns false with errorMessage on failure and always hands back a list object,
        /// empty if nothing was read.
        /// </summary>
        public bool ListGet(Guid userSessionID, string serviceCode, bool getDetail, string options, out galrarix.Types.Scheduler.List schedulerList, out string errorMessage)
        {
            errorMessage = "";
            schedulerList = new galrarix.Types.Scheduler.List();

            bool throwWhiteListingHintWhileLicenseCheckDisabled = false;

            try
            {
                int uniqueProxyIndex = _gateway.getTarget(serviceCode);
                if (uniqueProxyIndex == -1)
                {
                    if (!galrarix.Query.Library.Scheduler.ListGet(_gateway.coreLocal, getDetail, options, out schedulerList, out errorMessage))
                    {
                        return false;
                    }
                    return true;
                }
                else
                {

                    // Set before the first remote call, so any exception on the remote path, but
                    // not on the local one, gets the connection and version hint added.
                    throwWhiteListingHintWhileLicenseCheckDisabled = true;

                    _gateway.coreRemote.items[uniqueProxyIndex].ProxyAliveCheck();
                    byte[] ba;
                    if (_gateway.coreRemote.items[uniqueProxyIndex].proxy.SchedulerListGet(out ba, getDetail, options, userSessionID))
                    {
                        schedulerList = (galrarix.Types.Scheduler.List)galrarix.Library.Serialize.XmlBinaryRead(ba, typeof(galrarix.Types.Scheduler.List), true);
                        return true;
                    }
                    // A false proxy return has no message of its own, so a fixed one is supplied.
                    errorMessage = "failed on ListGet";
                    return false;
                }
            }
            catch (Exception ex)
            {
                errorMessage = this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name + "\r\n" + ex.Message;
                if (throwWhiteListingHintWhileLicenseCheckDisabled) errorMessage = ErrorMessageOlderVersionOrWhiteListingReqired(errorMessage);
            }
            return false;
        }

        /// <summary>
        /// Returns errorMessage with a fixed hint about older server versions and network
        /// interference added; the caller's string changes only when it assigns the result, as
        /// ListGet does.
        /// </summary>
        public string ErrorMessageOlderVersionOrWhiteListingReqired(string errorMessage)
        {
            return errorMessage += "\r\nYou may have to update the Server if it's running an much older version.\r\nThis may be caused by the hosting network security configuration or monitoring software terminating the connection.\r\nCheck if it's possible to configure this domain as an exception or whitelist the IP address to avoid any interference.";
        }
    }
}
