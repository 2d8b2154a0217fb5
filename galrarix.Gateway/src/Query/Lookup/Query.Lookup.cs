/*
 * Sends lookup validation and execution either to the local core or to a remote core chosen by the
 * gateway. A target of -1 means local; any other target is an index into coreRemote.items. Remote
 * calls serialize the query with XmlBinaryWrite and pass the returned status back on the query
 * item. Execute answers the service-list lookup itself and rewrites security-role lookups into
 * System queries. For remote cores it prefers an async submit-and-poll exchange and falls back to
 * the synchronous call when that exchange throws. Errors are logged, turned into an error status,
 * and returned as false.
 */
using System;
using System.Reflection;

using galrarix;
using galrarix.Types;
using galrarix.Query;

namespace galrarix.Gateway.Query.Lookup
{
    // Main class for handling Core side database translation
    // ====================================
    public class Main
    {
        /// <summary>
        /// Gateway supplying target selection, the local core and the remote core proxies used by
        /// both methods.
        /// </summary>
        private galrarix.Gateway.Main _gateway;

        public Main(galrarix.Gateway.Main gateway)
        {
            _gateway = gateway;
        }

        /// <summary>
        /// Checks the filter at filterIndex. On the remote path the server's status replaces
        /// queryItem.status; on an exception the status becomes an error only if it still reads OK,
        /// so an earlier error message is kept.
        /// </summary>
        public bool Validate(Guid userSessionID, galrarix.Query.Command.Item queryItem, int filterIndex)
        {
            int svcIndex;

            try
            {
                // Find target server
                // ==================================
                svcIndex = _gateway.getTarget(queryItem.serviceCode, queryItem.productCode);
                // -1 means this service and product are served by the local core.
                if (svcIndex == -1)
                {
                    // *** LOCAL ***
                    galrarix.Query.Command.FilterItem fi;
                    galrarix.Query.Lookup lkp = new galrarix.Query.Lookup(_gateway.coreLocal);
                    return lkp.Validate(userSessionID, queryItem, filterIndex, out fi);
                }
                else
                {
                    // *** REMOTE ***

                    galrarix.Query.Status.Item queryStatus;
                    Byte[] data = galrarix.Library.Serialize.XmlBinaryWrite(queryItem, true);
                    // The proxy is checked right before the call, as on every remote call in this
                    // class.
                    _gateway.coreRemote.items[svcIndex].ProxyAliveCheck();
                    bool result = _gateway.coreRemote.items[svcIndex].proxy.QueryLookupValidate(out queryStatus, userSessionID, data, filterIndex);
                    queryItem.status = queryStatus;
                    return result;
                }

            }
            catch (Exception ex)
            {

                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                if(queryItem.status.category == galrarix.Query.Status.Category.OK)
                    queryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message, "");
                return false;

            }

        }
        public bool Execute(Guid userSessionID, galrarix.Query.Command.Item seedQueryItem, int filterIndex, out galrarix.Query.Command.Item lookupQueryItem, out galrarix.Query.Data.Results dataResults)
        {
            // Same as the full overload with userRefreshMode set to false.
            return Execute(userSessionID, seedQueryItem, filterIndex, false, out lookupQueryItem, out dataResults);
        }
        /// <summary>
        /// Returns the lookup rows in dataResults and the executed lookup query in lookupQueryItem.
        /// Most failure paths leave their reason in seedQueryItem.status.
        /// </summary>
        public bool Execute(Guid userSessionID, galrarix.Query.Command.Item seedQueryItem, int filterIndex, bool userRefreshMode, out galrarix.Query.Command.Item lookupQueryItem, out galrarix.Query.Data.Results dataResults)
        {
            dataResults = null;
            lookupQueryItem = new galrarix.Query.Command.Item();
            int svcIndex;

            try
            {
                // Find target server
                // ==================================
                svcIndex = _gateway.getTarget(seedQueryItem.serviceCode, seedQueryItem.productCode, seedQueryItem);
                if (svcIndex == -99)
                    svcIndex = _gateway.getTarget(seedQueryItem.serviceCode, seedQueryItem.productCode);

                // Build stub servers
                // ==================================
                Boolean isSysService = false;
                if (seedQueryItem.filter.FindCodePath("/__sysFldService"))
                {
                    // An out-of-range filterIndex is caught and treated as not being a service
                    // lookup.
                    try { isSysService = seedQueryItem.filter.items[filterIndex].codePath.Equals("/__sysFldService"); }
                    catch { }
                    if (isSysService)
                    {
                        // The service list is built here without querying any core: two columns,
                        // Code and Desc, with the local connection first as localhost, then each
                        // remote core's code and description in list order.
                        dataResults = new galrarix.Query.Data.Results();
                        dataResults.row = new galrarix.Query.Data.RowList();
                        dataResults.column = new galrarix.Query.Data.ColumnList();
                        dataResults.column.Add(new galrarix.Query.Data.ColumnItem("Service Code", "Code"));
                        dataResults.column.Add(new galrarix.Query.Data.ColumnItem("Description", "Desc"));

                        if (_gateway.localIsActive)
                        {
                            galrarix.Query.Data.RowItem r = new galrarix.Query.Data.RowItem();
                            r.Add("localhost");
                            r.Add("Local Connection");
                            dataResults.row.Add(r);
                        }

                        if (_gateway.remoteIsActive)
                        {
                            for (int i = 0; i < _gateway.coreRemote.items.Count; i++)
                            {
                                galrarix.Query.Data.RowItem r = new galrarix.Query.Data.RowItem();
                                r.Add(_gateway.coreRemote.items[i].code);
                                r.Add(_gateway.coreRemote.items[i].description);
                                dataResults.row.Add(r);
                            }
                        }
                        return true;

                    }

                }
                try
                {
                    // Security-role lookups other than /__sysSecRolesApply are rewritten into a
                    // new Lookup query on System SecurityRoles. svcIndex still comes from the
                    // original query, and exceptions in this block, such as a bad filterIndex, are
                    // swallowed.
                    if (seedQueryItem.filter.items[filterIndex].codePath.StartsWith("/__sysSecRoles") && !seedQueryItem.filter.items[filterIndex].codePath.StartsWith("/__sysSecRolesApply"))
                    {
                        string codePath = seedQueryItem.filter.items[filterIndex].codePath;

                        seedQueryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Lookup, "System", "SecurityRoles");

                        // Each known role path becomes a single filter and output on one column,
                        // so filterIndex is reset to 0 to point at that filter; any other
                        // /__sysSecRoles path returns false.
                        if (codePath.Equals("/__sysSecRolesCat"))
                        {
                            filterIndex = 0;
                            seedQueryItem.filter.Add(new galrarix.Query.Command.FilterItem("/Category", galrarix.Query.Command.FilterOperator.Equal, ""));
                            seedQueryItem.output.Add(new galrarix.Query.Command.OutputItem("/Category"));
                        }
                        else if (codePath.Equals("/__sysSecRolesGroup"))
                        {
                            filterIndex = 0;
                            seedQueryItem.filter.Add(new galrarix.Query.Command.FilterItem("/Group", galrarix.Query.Command.FilterOperator.Equal, ""));
                            seedQueryItem.output.Add(new galrarix.Query.Command.OutputItem("/Group"));
                        }
                        else if (codePath.Equals("/__sysSecRolesUniqueCode"))
                        {
                            filterIndex = 0;
                            seedQueryItem.filter.Add(new galrarix.Query.Command.FilterItem("/UniqueCode", galrarix.Query.Command.FilterOperator.Equal, ""));
                            seedQueryItem.output.Add(new galrarix.Query.Command.OutputItem("/UniqueCode"));
                        }
                        else { return false; }

                    }
                }
                catch { }

                // *** LOCAL ***
                // ==================================
                if (svcIndex == -1)
                {

                    galrarix.Query.Lookup lkp = new galrarix.Query.Lookup(_gateway.coreLocal);
                    galrarix.Query.Command.FilterItem fi;
                    if (!lkp.Validate(userSessionID, seedQueryItem, filterIndex - 1, out fi))
                        return false;

                    Boolean execResult = lkp.Execute(userSessionID, seedQueryItem, filterIndex, userRefreshMode, out lookupQueryItem);
                    // dataResults is read from the lookup query's details when present; otherwise
                    // it stays null.
                    if (lookupQueryItem.details != null)
                         dataResults = ((galrarix.Query.Command.Objects.MainDetails)lookupQueryItem.details).dataResults;

                    // The lookup's status is copied onto the seed query whether the lookup
                    // succeeded or failed.
                    seedQueryItem.status = lookupQueryItem.status;
                    return execResult;
                }
                else
                {
                    // *** REMOTE ***
                    galrarix.Query.Status.Item queryStatus;
                    Byte[] data = galrarix.Library.Serialize.XmlBinaryWrite(seedQueryItem, true);
                    Byte[] resultsByteArray;
                    Byte[] resultsContext;
                    Boolean resultsCompressed;
                    Boolean pending;
                    Boolean result = false;

                    // The async exchange is tried only when this endpoint reports async support
                    // and its channel has a keep-alive level.
                    _gateway.coreRemote.items[svcIndex].ProxyAliveCheck();

                    // Use Async Function
                    // ==================================
                    if (_gateway.coreRemote.items[svcIndex].endpointCheck.queryLookupExecuteAsyncOk && _gateway.coreRemote.items[svcIndex].channel.keepAliveLevel != galrarix.Types.Channel.KeepAliveLevel.None)
                    {
                        Guid packetID = Guid.Empty;
                        try
                        {

                            packetID = _gateway.coreRemote.items[svcIndex].proxy.QueryLookupExecuteAsync(userSessionID, data, filterIndex, userRefreshMode);
                            // An empty packet ID is read as a terminated server session.
                            if (packetID == Guid.Empty)
                            {
                                queryStatus = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "Server user session has been terminated. Try signing in again", "");
                                seedQueryItem.status = queryStatus;
                                return false;
                            }

                            pending = false;
                            // Runs up to App.threadPoolWaitMaxShortSeconds minus one polls, each
                            // followed by a wait: 500 ms for polls 1 to 5, 1 s up to 10, 2 s up to
                            // 30, 3 s up to 60, 10 s up to 300, 5 s up to 500, then 20 s. For
                            // example, the first ten polls wait 7.5 s in total.
                            for (int ps = 1; ps < App.threadPoolWaitMaxShortSeconds; ps++)
                            {
                                _gateway.coreRemote.items[svcIndex].ProxyAliveCheck();

                                bool poleOk = _gateway.coreRemote.items[svcIndex].proxy.ResponsePole(out pending, out resultsByteArray, packetID);

                                // Any returned bytes end the polling. They are read as a lookup
                                // packet carrying the lookup query, rows and status, and a read
                                // error is reported as a package structure error.
                                if (resultsByteArray != null)
                                {

                                    try
                                    {
                                        galrarix.Query.Library.SerializeFastDataPacketLookup packetFile = (galrarix.Query.Library.SerializeFastDataPacketLookup)galrarix.Library.Serialize.BinaryArrayRead(resultsByteArray, true);
                                        lookupQueryItem = packetFile.packet.lookupQueryItem;
                                        dataResults = packetFile.packet.dataResults;

                                        queryStatus = packetFile.packet.queryStatus;
                                        return true;

                                    }
                                    catch (Exception ex)
                                    {
                                        queryStatus = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "package struct error " + ex.Message, "");
                                        seedQueryItem.status = queryStatus;
                                        return false;
                                    }
                                }

                                // This is checked only after the payload, so a response that
                                // carries data is used even when the poll reports failure.
                                if (!poleOk)
                                {
                                    queryStatus = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "state expired", "");
                                    seedQueryItem.status = queryStatus;
                                    return false;
                                }

                                if (ps <= 5) System.Threading.Thread.Sleep(500);
                                else if (ps <= 10) System.Threading.Thread.Sleep(1000);
                                else if (ps <= 30) System.Threading.Thread.Sleep(2000);
                                else if (ps <= 60) System.Threading.Thread.Sleep(3000);
                                else if (ps <= 300) System.Threading.Thread.Sleep(10000);
                                else if (ps <= 500) System.Threading.Thread.Sleep(5000);
                                else System.Threading.Thread.Sleep(20000);
                            }
                            // On timeout the server job for packetID is ended through
                            // ResponseKillJob before returning false.
                            queryStatus = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, "", "pole timeout", "");
                            seedQueryItem.status = queryStatus;
                            _gateway.coreRemote.items[svcIndex].proxy.ResponseKillJob(packetID);
                            return false;

                        }
                        catch
                        {
                            // Remove ability to use Async for the remainder of this session
                            _gateway.coreRemote.items[svcIndex].endpointCheck.queryLookupExecuteAsyncOk = false;
                            // Async didn't work so kill the packet id in case it is available
                            try { _gateway.coreRemote.items[svcIndex].proxy.ResponseKillJob(packetID); }
                            catch { }
                        }
                    }

                    // Synchronous call, used when async is unavailable or has just thrown; it
                    // returns a compression flag, a serialized query context and a result payload.
                    result = _gateway.coreRemote.items[svcIndex].proxy.QueryLookupExecute(out resultsCompressed, out pending, out resultsContext, out resultsByteArray, out queryStatus, userSessionID, data, filterIndex, userRefreshMode);

                    seedQueryItem.status = queryStatus;
                    // A false result or a missing payload counts as failure, and an OK status is
                    // turned into a query failed error so that false is not paired with an OK
                    // status.
                    if(!result || resultsByteArray == null)
                    {
                        if (seedQueryItem.status.category == galrarix.Query.Status.Category.OK)
                        {
                            seedQueryItem.status.category = galrarix.Query.Status.Category.Error;
                            seedQueryItem.status.message = "query failed";
                        }
                        return false;
                    }

                    // The payload is decompressed when flagged and read as a data result, while
                    // the context bytes are read back as the lookup query item.
                    if (resultsCompressed)
                        resultsByteArray = galrarix.Library.Zip.DecompressMemory(resultsByteArray);

                    galrarix.Query.Library.SerializeFastDataResult file = (galrarix.Query.Library.SerializeFastDataResult)galrarix.Library.Serialize.BinaryArrayRead(resultsByteArray, true);
                    dataResults = file.results;
                    lookupQueryItem = (galrarix.Query.Command.Item)galrarix.Library.Serialize.XmlBinaryRead(resultsContext, typeof(galrarix.Query.Command.Item), true);
                    return result;
                }

            }
            catch (Exception ex)
            {
                // As in Validate, the error is logged and the status is overwritten only if it
                // still reads OK.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                if (seedQueryItem.status.category == galrarix.Query.Status.Category.OK)
                    seedQueryItem.status = new galrarix.Query.Status.Item(galrarix.Query.Status.Category.Error, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message, "");
                return false;
            }

        }

    }
}
