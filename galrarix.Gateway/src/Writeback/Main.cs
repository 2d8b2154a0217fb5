/*
 * Runs writeback operations (reading display lists, executing single and batched data changes, and
 * reading or saving table settings) against either the local core through
 * galrarix.WriteBack.Generic or a remote connection's proxy, as chosen by the gateway's getTarget.
 * For display lists and executions, remote calls first try a newer endpoint that exchanges zipped
 * XML strings and fall back to an older one that exchanges binary-serialized data. For executions,
 * that fallback is taken only when the newer call did not return. A single execution can also run
 * as an asynchronous job that is polled until it reports a result. Errors are logged or written
 * into the status list, with timeout messages expanded by ErrorTimeOutMessage, and turned into
 * false.
 */
using System;
using galrarix.Query;
using galrarix.Types.Writeback;

namespace galrarix.Gateway.Writeback
{
    public class Main
    {
        /// <summary>
        /// Supplies getTarget, the local core and the remote connection list.
        /// </summary>
        private galrarix.Gateway.Main _gateway;

        public enum ExecuteMode
        {
            ValidateOnly=0,
            Execute=1,
        }

        public Main(galrarix.Gateway.Main gateway)
        {
            _gateway = gateway;
        }


        /// <summary>
        /// Produces the writeback display list for a query. The out value starts as a DisplayList
        /// built from the query, so failure paths still return one. Locally the work goes to
        /// Generic.GetDisplayList, and a TargetIsError target returns false at once. Remotely
        /// WritebackDisplayListGet2 is tried first and, on any exception, WritebackDisplayListGet.
        /// </summary>
        public bool GetDisplayList(Guid userSessionID, galrarix.Query.Command.Item queryItem, out galrarix.Types.Writeback.DisplayList displayList)
        {
            displayList = new DisplayList(queryItem);

            try
            {
                int returnTarget = _gateway.getTarget(queryItem.serviceCode, queryItem.productCode);

                if (returnTarget == galrarix.Gateway.Main.TargetIsLocal)
                {
                    galrarix.WriteBack.Generic fromLocal = new galrarix.WriteBack.Generic(_gateway.coreLocal);
                    return fromLocal.GetDisplayList(userSessionID, queryItem, out displayList);
                }
                else if(returnTarget == galrarix.Gateway.Main.TargetIsError)
                {
                    return false;
                }
                else
                {
                    try
                    {
                        byte[] outBytes;
                        if (queryItem.details != null)
                        { outBytes = galrarix.Library.Serialize.XmlBinaryWrite(queryItem.Clone(), true); }
                        else
                        { outBytes = galrarix.Library.Serialize.XmlBinaryWrite(queryItem, true); }

                        _gateway
                            .coreRemote
                            .items[returnTarget]
                            .ProxyAliveCheck();

                        bool success = _gateway
                            .coreRemote
                            .items[returnTarget]
                            .proxy
                            .WritebackDisplayListGet2(
                                out byte[] inBytes,
                                userSessionID,
                                outBytes);
                        if (success == false)
                        {
                            return false;
                        }
                        // The newer endpoint replies with zipped XML text, so the bytes are
                        // unzipped before XmlStringRead.
                        displayList = (DisplayList)galrarix.Library.Serialize.XmlStringRead(
                            galrarix.Library.Zip.NetUnzip(inBytes), typeof(DisplayList));
                        return true;

                    }
                    catch
                    {
                        // Any exception from the newer path lands here, including a failed unzip
                        // or parse of its reply, and the request is repeated on the older
                        // endpoint. That endpoint's reply is read with XmlBinaryRead, and an
                        // exception here goes to the outer catch.
                        byte[] outBytes;
                        if (queryItem.details != null)
                        { outBytes = galrarix.Library.Serialize.XmlBinaryWrite(queryItem.Clone(), true); }
                        else
                        { outBytes = galrarix.Library.Serialize.XmlBinaryWrite(queryItem, true); }

                        _gateway
                            .coreRemote
                            .items[returnTarget]
                            .ProxyAliveCheck();

                        bool success = _gateway
                            .coreRemote
                            .items[returnTarget]
                            .proxy
                            .WritebackDisplayListGet(
                                out byte[] inBytes,
                                userSessionID,
                                outBytes);
                        if (success == false)
                        {
                            return false;
                        }
                        displayList = (DisplayList)galrarix.Library.Serialize.XmlBinaryRead(
                            inBytes, typeof(DisplayList), true);
                        return true;
                    }
                }

            }
            catch (Exception ex)
            {
                // The logged message goes through ErrorTimeOutMessage, so channel timeouts carry
                // the longer hint text.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                    ErrorTimeOutMessage(ex.Message));
                return false;
            }
        }


        /// <summary>
        /// Executes every DataList in the batch against one target and reports whether all of them
        /// went through with no status entries. All items must share a service code, and differing
        /// product codes are allowed only when transaction rollback is off. Locally the items run
        /// in order through one Generic instance, each tagged with its place in the batch and the
        /// transaction ID, and the first failure rolls back and stops. Remotely the whole batch is
        /// sent in one call.
        /// </summary>
        public bool ExecuteBatch(Guid userSessionID, DataBatch batchList, out StatusList statusList)
        {
            statusList = new StatusList();

            bool serviceCodesTheSame = true;
            bool productCodesTheSame = true;

            try
            {
                // "<notset>" marks that no item has been seen yet. The first item's codes become
                // the reference, and every later item is compared with them; for example, items
                // with service codes A, A, B set serviceCodesTheSame to false on the third. With
                // an empty batch, both codes keep their initial values when passed to getTarget.
                string serviceCode = "<notset>";
                string productCode = "";
                foreach (DataList item in batchList.items)
                {
                    if (serviceCode.Equals("<notset>"))
                    {
                        serviceCode = item.displayList.queryItem.serviceCode;
                        productCode = item.displayList.queryItem.productCode;
                    }
                    else
                    {
                        if (serviceCode.Equals(item.displayList.queryItem.serviceCode) == false)
                        {
                            serviceCodesTheSame = false;
                        }
                        if (productCode.Equals(item.displayList.queryItem.productCode) == false)
                        {
                            productCodesTheSame = false;
                        }
                    }
                }

                // Mixed service codes are refused because the whole batch goes to the single
                // target chosen from the first item's codes.
                if (serviceCodesTheSame == false)
                {
                    if (statusList == null)
                    { statusList = new StatusList(); }
                    statusList.Add(
                        new StatusItem(
                            StatusItem.Category.InvalidValue,
                            "You cannot have Batch writebacks on different Remote Connections"
                        )
                    );
                    return false;
                }

                // Different products pass only when no transaction is requested; with
                // transactionActive set, such a batch is refused before anything runs.
                if (productCodesTheSame == false && batchList.options.transactionActive == true)
                {
                    if (statusList == null)
                    { statusList = new StatusList(); }
                    statusList.Add(
                        new StatusItem(
                            StatusItem.Category.InvalidValue,
                            "You cannot have Batch writebacks with Transaction Rollback over differnt Products"
                        )
                    );
                    return false;
                }

                int returnTarget = _gateway.getTarget(serviceCode, productCode);

                if (returnTarget == galrarix.Gateway.Main.TargetIsLocal)
                {
                    galrarix.WriteBack.Generic fromLocal = new galrarix.WriteBack.Generic(_gateway.coreLocal);
                    int totalRecordsAffected = 0;

                    // With a transaction active, a custom ID is used as given, and an empty one is
                    // replaced by "SL" plus a new Guid without its dashes, 34 characters in all.
                    // With no transaction, the ID is empty.
                    string transactionID = batchList.options.transactionCustomID;
                    if (batchList.options.transactionActive)
                    {
                        if (transactionID.Length == 0)
                        { transactionID = "SL" + Guid.NewGuid().ToString().Replace("-", ""); }
                    }
                    else
                    { transactionID = ""; }

                    for (int i = 0; i < batchList.items.Count; i++)
                    {
                        DataList item = batchList.items[i];

                        // Only batches of two or more items are tagged. Three items get start,
                        // middle, end; two get start, end; a single item runs untagged.
                        if (batchList.items.Count > 1)
                        {
                            if (i == 0)
                            { item.displayList.BatchTransOptionsAdd("start", transactionID); }
                            else if (i == batchList.items.Count - 1)
                            { item.displayList.BatchTransOptionsAdd("end", transactionID); }
                            else
                            { item.displayList.BatchTransOptionsAdd("middle", transactionID); }
                        }

                        // Each call replaces statusList with that item's own list, so after the
                        // loop it holds only the last item's statuses.
                        bool success = fromLocal.Execute(userSessionID, item, out statusList);

                        // The first failing item triggers BatchTransRollback and stops the loop,
                        // and batchIndex records the item's zero-based position; later items are
                        // not run.
                        if (success == false)
                        {
                            fromLocal.BatchTransRollback(null);
                            statusList.batchIndex = i;
                            return false;
                        }
                        else
                        {
                            if (statusList == null)
                            { statusList = new StatusList(); }
                            totalRecordsAffected = totalRecordsAffected + statusList.recordsAffected;
                        }
                    }
                    // The commit runs only after every item has succeeded. The result is then true
                    // only if the last item's status list is empty, even though the commit has
                    // already happened.
                    fromLocal.BatchTransCommit(null);
                    return (statusList.items.Count == 0);
                    }
                else if(returnTarget == galrarix.Gateway.Main.TargetIsError)
                {
                    // An unknown service code is reported as a status entry as well as through the
                    // return value.
                    statusList.Add(
                        new StatusItem(
                            StatusItem.Category.InvalidValue,
                            this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + " Invalid Service Code"
                        )
                    );
                    return false;
                }
                else
                {
                    // The remote request carries the batch plus its transaction flag and custom
                    // ID. An empty custom ID is sent as is, since no ID is generated on this side.
                    galrarix.WriteBack.DataBatchRemoting tmp = new galrarix.WriteBack.DataBatchRemoting(batchList);
                    tmp.transactionActive = batchList.options.transactionActive;
                    tmp.transactionCustomID = batchList.options.transactionCustomID;
                    // replied turns true once WritebackExecuteBatch2 has returned. A later
                    // failure, such as an unreadable reply, is then rethrown instead of the batch
                    // being resent through the older endpoint.
                    bool replied = false;
                    try
                    {
                        byte[] bytes = galrarix.Library.Zip.NetZip(
                            galrarix.Library.Serialize.XmlStringWrite(tmp)
                            );

                        _gateway
                            .coreRemote
                            .items[returnTarget]
                            .ProxyAliveCheck();

                        bool success = _gateway
                            .coreRemote
                            .items[returnTarget]
                            .proxy
                            .WritebackExecuteBatch2(
                                out byte[] inBytes,
                                userSessionID,
                                bytes);
                        replied = true;
                        // A returned status list replaces the local one whenever bytes come back,
                        // even when success is false, so the caller sees the remote reasons. The
                        // result is false if the call failed; otherwise it is true only for an
                        // empty status list, or the call's own success when no list was read.
                        if (inBytes != null)
                        {
                            statusList = (StatusList)
                              galrarix.Library.Serialize.XmlStringRead(
                                galrarix.Library.Zip.NetUnzip(inBytes), typeof(StatusList));
                        }
                        if (success == false)
                        { return false; }
                        if (statusList != null)
                        { return (statusList.items.Count == 0); }
                        return success;

                    }
                    catch (TimeoutException)
                    {
                        // A timeout is rethrown without trying the older endpoint, and the outer
                        // catch then turns it into a status entry with the timeout hint.
                        throw;
                    }
                    catch
                    {
                        if (replied)
                        { throw; }
                        // Reached only when the newer call did not return. The same request is
                        // binary-serialized and sent to WritebackExecuteBatch, whose reply is XML
                        // binary.
                        byte[] bytes = galrarix.Library.Serialize.BinaryArrayWrite(tmp, true, true);

                        _gateway
                            .coreRemote
                            .items[returnTarget]
                            .ProxyAliveCheck();

                        bool success = _gateway
                            .coreRemote
                            .items[returnTarget]
                            .proxy
                            .WritebackExecuteBatch(
                                out byte[] inBytes,
                                userSessionID,
                                bytes);
                        if (inBytes != null)
                        {
                            statusList = (StatusList)
                              galrarix.Library.Serialize.XmlBinaryRead(
                                inBytes, typeof(StatusList), true);
                        }
                        if (success == false)
                        { return false; }
                        if (statusList != null)
                        { return (statusList.items.Count == 0); }
                        return success;
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception, including rethrown timeouts and failures after a reply, is both
                // logged and appended to statusList. A null list is replaced first.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                    ErrorTimeOutMessage(ex.Message));
                if (statusList == null)
                { statusList = new StatusList(); }
                statusList.Add(
                    new StatusItem(
                        StatusItem.Category.InvalidValue,
                        this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + " " + ErrorTimeOutMessage(ex.Message)
                    )
                );
                return false;
            }
        }

        /// <summary>
        /// Executes one DataList and returns true only when no status entries come back. Locally it
        /// runs through Generic.Execute, whose own return value is not used, and an error target
        /// adds a status entry. Remotely it may run as a polled async job, or as a synchronous call
        /// on the newer zipped-XML endpoint that falls back to the older binary endpoint only if
        /// that call did not return.
        /// </summary>
        public bool Execute(Guid userSessionID, DataList dataList, out StatusList statusList)
        {
            statusList = new StatusList();

            try
            {
                int returnTarget = _gateway.getTarget(dataList.displayList.queryItem.serviceCode, dataList.displayList.queryItem.productCode);
                if (returnTarget == galrarix.Gateway.Main.TargetIsLocal)
                {
                    galrarix.WriteBack.Generic fromLocal = new galrarix.WriteBack.Generic(_gateway.coreLocal);
                    fromLocal.Execute(userSessionID, dataList, out statusList);
                    return (statusList.items.Count == 0);
                }
                else if(returnTarget == galrarix.Gateway.Main.TargetIsError)
                {
                    statusList.Add(
                        new StatusItem(
                            StatusItem.Category.InvalidValue,
                            this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + " Invalid Service Code"
                        )
                    );
                    return false;
                }
                else
                {
                    // The request is prepared once and reused by both the async call and the
                    // synchronous zipped-XML call. version is set here and cleared only for the
                    // binary fallback.
                    galrarix.WriteBack.DataListRemoting tmp = new galrarix.WriteBack.DataListRemoting(dataList);
                    tmp.version = "4.6";
                    byte[] bytes = galrarix.Library.Zip.NetZip(
                        galrarix.Library.Serialize.XmlStringWrite(tmp)
                        );

                    // The async route is used only while the endpoint is flagged as accepting
                    // async writebacks and the channel's keep-alive level is not Default. The
                    // first async failure clears that flag, so later calls on this connection go
                    // straight to the synchronous path.
                    if (_gateway.coreRemote.items[returnTarget].endpointCheck.writebackAyncOk == true)
                    {
                        if (_gateway.coreRemote.items[returnTarget].channel.keepAliveLevel != galrarix.Types.Channel.KeepAliveLevel.Default)
                        {
                            Guid jobID = Guid.Empty;
                            try
                            {
                                _gateway
                                     .coreRemote
                                     .items[returnTarget]
                                     .ProxyAliveCheck();

                                // jobID stays Guid.Empty until WritebackExecuteAsync returns, and
                                // the catch below uses that to tell whether a job was started.
                                jobID = _gateway
                                     .coreRemote
                                     .items[returnTarget]
                                     .proxy
                                     .WritebackExecuteAsync(
                                         userSessionID,
                                         bytes);

                                // Polling runs from tick 1 up to one less than
                                // App.threadPoolWaitMaxSeconds, checking the connection and
                                // calling ResponsePole once per tick.
                                for (int tick = 1; tick < App.threadPoolWaitMaxSeconds; tick++)
                                {
                                    _gateway
                                        .coreRemote
                                        .items[returnTarget]
                                        .ProxyAliveCheck();

                                    bool success = _gateway
                                         .coreRemote
                                         .items[returnTarget]
                                         .proxy
                                         .ResponsePole(
                                             out bool inBool,
                                             out byte[] inBytes,
                                             jobID);
                                    // Bytes in the poll reply mean the job has finished and carry
                                    // its zipped-XML status list; inBool false gives false. No
                                    // bytes with success false means the job's response has
                                    // expired, and no bytes with success true means the job is
                                    // still running.
                                    if (inBytes != null)
                                    {
                                        statusList = (StatusList)
                                            galrarix.Library.Serialize.XmlStringRead(
                                                galrarix.Library.Zip.NetUnzip(inBytes), typeof(StatusList));
                                        if (inBool == false)
                                        { return false; }
                                        if (statusList != null)
                                        { return (statusList.items.Count == 0); }
                                        return inBool;
                                    }
                                    else if (success == false)
                                    {
                                        statusList.Add(
                                            new StatusItem(
                                                StatusItem.Category.InvalidValue,
                                                this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + " state failed, expired thread response"
                                            )
                                        );
                                        return false;
                                    }
                                    else
                                    {
                                        // The wait between polls grows with tick: 0.5 s for ticks
                                        // 1 to 5, 1 s for 6 to 10, 2 s for 11 to 30, 3 s for 31 to
                                        // 60, 10 s for 61 to 300, 5 s for 301 to 500 and 20 s past
                                        // 500. For example, ten unanswered polls wait 5 × 0.5 + 5
                                        // × 1 = 7.5 s in total.
                                        if (tick <= 5)
                                        {
                                            System.Threading.Thread.Sleep(500);
                                        }
                                        else if (tick <= 10)
                                        {
                                            System.Threading.Thread.Sleep(1000);
                                        }
                                        else if (tick <= 30)
                                        {
                                            System.Threading.Thread.Sleep(2000);
                                        }
                                        else if (tick <= 60)
                                        {
                                            System.Threading.Thread.Sleep(3000);
                                        }
                                        else if (tick <= 300)
                                        {
                                            System.Threading.Thread.Sleep(10000);
                                        }
                                        else if (tick > 500)
                                        {
                                            System.Threading.Thread.Sleep(20000);
                                        }
                                        else
                                        { System.Threading.Thread.Sleep(5000); }

                                    }
                                }

                                // When the ticks run out, a timeout status is added and the server
                                // is asked to kill the job before false is returned. If that kill
                                // call throws, the catch below rethrows because jobID is already
                                // set.
                                statusList.Add(
                                     new StatusItem(
                                         StatusItem.Category.InvalidValue,
                                         this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "pole timeout"
                                     )
                                 );
                                _gateway
                                     .coreRemote
                                     .items[returnTarget]
                                     .proxy
                                     .ResponseKillJob(jobID);
                                return false;
                            }
                            catch
                            {
                                // If no async job was started, control falls through to the
                                // synchronous WritebackExecute2 call below with the same bytes;
                                // a started job is not sent again.
                                _gateway.coreRemote.items[returnTarget].endpointCheck.writebackAyncOk = false;
                                // The kill is attempted even when jobID is Guid.Empty, and any
                                // error from it is ignored so the original exception is the one
                                // rethrown.
                                try
                                {
                                    _gateway
                                         .coreRemote
                                         .items[returnTarget]
                                         .proxy
                                         .ResponseKillJob(jobID);
                                }
                                catch
                                { }
                                if (jobID != Guid.Empty)
                                { throw; }
                            }
                        }
                        }

                    // Synchronous path: reached when async is unavailable, under maintenance
                    // keep-alive, or after async failed before a job was started.
                    bool replied = false;
                    try
                    {
                        _gateway
                            .coreRemote
                            .items[returnTarget]
                            .ProxyAliveCheck();

                        bool success = _gateway
                            .coreRemote
                            .items[returnTarget]
                            .proxy
                            .WritebackExecute2(
                                out byte[] inBytes,
                                userSessionID,
                                bytes);
                        // Once the call has returned, replied is set, so any later exception, such
                        // as a bad reply, is rethrown instead of the change being resent through
                        // the older endpoint.
                        replied = true;
                        // A returned list replaces the local one even on failure, and a true
                        // result needs both success and an empty list, as in the batch path.
                        if (inBytes != null)
                        {
                            statusList = (StatusList)
                              galrarix.Library.Serialize.XmlStringRead(
                                galrarix.Library.Zip.NetUnzip(inBytes), typeof(StatusList));
                        }
                        if (success == false)
                        { return false; }
                        if (statusList != null)
                        { return (statusList.items.Count == 0); }
                        return success;
                    }
                    catch(TimeoutException ex)
                    {
                        // Timeouts go to the outer catch without a retry on the older endpoint.
                        throw ex;
                    }
                    catch
                    {
                        if (replied)
                        { throw; }
                        // The older endpoint receives the request binary-serialized with version
                        // cleared, and replies in XML binary rather than zipped XML.
                        tmp.version = "";
                        bytes = galrarix.Library.Serialize.BinaryArrayWrite(tmp, true, true);

                        _gateway
                            .coreRemote
                            .items[returnTarget]
                            .ProxyAliveCheck();

                        bool success = _gateway
                            .coreRemote
                            .items[returnTarget]
                            .proxy
                            .WritebackExecute(
                                out byte[] inBytes,
                                userSessionID,
                                bytes);
                        if (inBytes != null)
                        {
                            statusList = (StatusList)
                              galrarix.Library.Serialize.XmlBinaryRead(
                                inBytes, typeof(StatusList), true);
                        }
                        if (success == false)
                        { return false; }
                        if (statusList != null)
                        { return (statusList.items.Count == 0); }
                        return success;
                    }
                }
            }
            catch (Exception ex)
            {       
                // As in the batch path, the error goes both to the log and into statusList with
                // the timeout hint applied.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,
                    ErrorTimeOutMessage(ex.Message));
                if (statusList == null)
                { statusList = new StatusList(); }
                statusList.Add(
                    new StatusItem(
                        StatusItem.Category.InvalidValue,
                        this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + " " + ErrorTimeOutMessage(ex.Message)
                    )
                );
                return false;
            }
        }

        /// <summary>
        /// When the message contains "request channel timed out" (a case-sensitive match), this
        /// prepends guidance on raising the connection timeout or enabling keep-alive and keeps the
        /// original message at the end. Any other message is returned unchanged.
        /// </summary>
        private string ErrorTimeOutMessage(string exMessage)
        {

            if (exMessage.Contains("request channel timed out"))
            {
                return  "ERROR: Remote Connection timed out. This can be fixed by increasing the 'Connection Timeout' setting for both 'Client Setup/Remote Connections' on the Client and 'Client Setup/Services' on the App Server\r\n" +
                        "For example set to 2700 for 45 mins or 3600 for 1 hour depending on how long the task normally takes to complete\r\n"+
                        "Note: When using a Cloud services like AWS or Azure their short 'Idle Timeout' may be cutting off the connection. If this is the case enable the 'Keep Alive' settings on both the Client and App Server\r\n"+
                        exMessage;
            }
            else
            {
                return exMessage;
            }


        }

       
        /// <summary>
        /// Saves table settings for a service, with the target chosen from the service code alone.
        /// Locally, the settings' serviceCode is cleared before Generic.SettingsUpdate, which sets
        /// errorMessage. Remotely, the settings go as XML binary to WritebackSettingsUpdate, and a
        /// failure gives the fixed text "failed to update". Exceptions are not logged here but
        /// returned in errorMessage, prefixed with the class and method name.
        /// </summary>
        public bool SettingsCommit(Guid userSessionID, string serviceCode, Settings tableSettings, out string errorMessage)
        {
            errorMessage = "";

            try
            {
                int returnTarget = _gateway.getTarget(serviceCode);
                if (returnTarget == galrarix.Gateway.Main.TargetIsLocal)
                {
                    galrarix.WriteBack.Generic fromLocal = new galrarix.WriteBack.Generic(_gateway.coreLocal);
                    tableSettings.serviceCode = "";
                    return fromLocal.SettingsUpdate(userSessionID, tableSettings, out errorMessage);
                }
                else
                {
                    _gateway
                            .coreRemote
                            .items[returnTarget]
                            .ProxyAliveCheck();

                    byte[] outBytes = galrarix.Library.Serialize.XmlBinaryWrite(tableSettings, true);

                    bool success = _gateway
                            .coreRemote
                            .items[returnTarget]
                            .proxy
                            .WritebackSettingsUpdate(
                                userSessionID,
                                outBytes);
                    if (success == false)
                    {
                        errorMessage="failed to update";
                        return false;
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                errorMessage = this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Loads the settings for one table. Locally, Generic.SettingsFind looks them up by product
        /// and table code, and the service and product codes are then written onto the result,
        /// since that lookup is not given the service code. Remotely, the reply is deserialized
        /// from XML binary on success and returned as is. On failure, tableSettings is the empty
        /// instance made at the start, or whatever the local lookup left there.
        /// </summary>
        public bool SettingsFind(Guid userSessionID, string serviceCode, string productCode, string tableCode, out Settings tableSettings)
        {
            tableSettings = new Settings();

            try
            {

                 int returnTarget = _gateway.getTarget(serviceCode);
                if (returnTarget == galrarix.Gateway.Main.TargetIsLocal)
                {
                    galrarix.WriteBack.Generic fromLocal = new galrarix.WriteBack.Generic(_gateway.coreLocal);
                    
                    if (fromLocal.SettingsFind(userSessionID, productCode, tableCode, out tableSettings) == false)
                    { return false; }

                    tableSettings.serviceCode = serviceCode;
                    tableSettings.productCode = productCode;
                    return true;
                }
                else
                {
                    _gateway
                            .coreRemote
                            .items[returnTarget]
                            .ProxyAliveCheck();

                    bool success = _gateway
                            .coreRemote
                            .items[returnTarget]
                            .proxy
                            .WritebackSettingsFind(
                                out byte[] inBytes,
                                userSessionID,
                                productCode,
                                tableCode);
                    if (success == true)
                    {
                        tableSettings = (Settings)
                            galrarix.Library.Serialize.XmlBinaryRead(
                                        inBytes, typeof(Settings), true);
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

    }
}
