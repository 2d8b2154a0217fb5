/*
 * Routes Sellarenlised Query database and table operations to one of two places, chosen by the
 * index that the gateway's getTarget returns for a service code. Most methods follow the same
 * shape. A value of -99 is rejected as an invalid service code. A value of -1 runs the work
 * against _gateway.coreLocal, usually by loading a fresh database list, finding the item and
 * calling Sync on it before acting. Any other value indexes _gateway.coreRemote.items, where
 * ProxyAliveCheck runs before the proxy call and objects cross as XML binary buffers. Failures
 * come back as a false result plus an errorMessage out value, with remoting failures often
 * rewritten into timeout advice. The only state kept between calls is the cached global access
 * answer. TableUpdate also polls a remote job and stamps the database's last-modified time on
 * exit.
 */
using System;
using System.Collections.Generic;
using Library = galrarix.Library;
using System.Linq;
using galrarix.Debug;
using galrarix.Library;
using System.Reflection;

namespace galrarix.Gateway.SellarenlisedQuery
{
    using SellarenlisedQuery = galrarix.SellarenlisedQuery;

    /// <summary>
    /// Holds the gateway used for routing and a one-entry cache for AllowsAccessGlobalCheck; every
    /// other method works only from its arguments, the gateway and locals.
    /// </summary>
    public class Main
    {

        /// <summary>
        /// Source of getTarget, coreLocal, coreRemote and remoteIsActive; set once in the
        /// constructor and read by every routed method.
        /// </summary>
        Gateway.Main _gateway;
        /// <summary>
        /// Set once a service code has resolved to a target inside AllowsAccessGlobalCheck; until
        /// then the cache is ignored, even if the stored code matches.
        /// </summary>
        bool _lastAccessDone = false;
        /// <summary>
        /// Service code of the latest access check, written in the finally block, so it is updated
        /// even when the lookup throws.
        /// </summary>
        string _lastAccessServiceCode = "";
        /// <summary>
        /// Cached permission answer. It starts true and is overwritten only when a product item was
        /// obtained, so the default-true paths leave the previous answer in place for later cache
        /// hits.
        /// </summary>
        bool _lastAccessAllowServerSide = true;

        /// <summary>
        /// Stores the gateway without a null check; every routed method dereferences it.
        /// </summary>
        public Main(Gateway.Main gateway)
        {
            _gateway = gateway;
        }

        /// <summary>
        /// Returns permission 27 of the "System" product item for this session, read locally or
        /// through the remote proxy. A repeat call with the same serviceCode after a resolved
        /// lookup returns the cached answer without touching the session, so the answer is keyed by
        /// code alone. A missing product item and any exception both yield true.
        /// </summary>
        public bool AllowsAccessGlobalCheck(Guid userSessionID, string serviceCode)
        {
            // serviceCode is dereferenced here, outside the try, so a null code throws to the
            // caller instead of reaching the catch block's true result.
            if (_lastAccessDone && serviceCode.Equals(_lastAccessServiceCode))
            {
                return _lastAccessAllowServerSide;
            }
            try
            {
                int target = _gateway.getTarget(serviceCode);
                // Marked before the product lookup, so even a lookup that finds nothing enables
                // the cache for this code. Together with the finally block, the next call with the
                // same code returns whatever answer was stored last.
                _lastAccessDone = true;
                Types.Product.Item product; ;
                // -1 selects the local core; every other value is used as an index into
                // coreRemote.items, with no separate -99 branch in this method.
                if (target == -1)
                {
                    galrarix.Schema.Product.Item systemItem;
                    // Both the lookup of the System item and its Transfer to this session must
                    // succeed; Transfer fills product, whose permission then decides the answer.
                    if (_gateway.coreLocal.product.FindCode("System", out systemItem) && systemItem.Transfer(userSessionID, null, true, out product))
                    {
                        _lastAccessAllowServerSide = product.Permissions(27);
                        return _lastAccessAllowServerSide;
                    }
                    else
                    {
                        // No System item, or a failed Transfer, allows access by default without
                        // updating the cached answer.
                        return true;
                    }

                }
                else
                {
                    // Confirms the remote proxy before use, as in every remote branch of this
                    // class.
                    _gateway.coreRemote.items[target].ProxyAliveCheck();
                    byte[] productGZip;
                    if (_gateway.coreRemote.items[target].proxy.ProductItemGet(out productGZip,userSessionID, "System"))
                    {
                        // The buffer is deserialized into a product item and stamped with the
                        // requested serviceCode before its permission is read and cached.
                        product = (Types.Product.Item)Library.Serialize.XmlBinaryRead(productGZip, typeof(Types.Product.Item), true);
                        product.serviceCode = serviceCode;
                        _lastAccessAllowServerSide = product.Permissions(27);
                        return _lastAccessAllowServerSide;
                    }
                    else
                    {
                        // A failed remote fetch allows access, matching the local fallback.
                        return true;
                    }


                }
            }
            catch (Exception ex)
            {
                // Any exception is logged under the class and method name and treated as allowed.
                Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
                return true;
            }
            finally
            {
                // Runs on every exit from the try, so the code is recorded whether the answer came
                // from a lookup, a default or an exception.
                _lastAccessServiceCode = serviceCode;
            }
        }

        /// <summary>
        /// Reloads all table data of one Sellarenlised database. Locally it loads the database
        /// list, finds mqDbItemID, syncs the item with the local core and calls
        /// TableDataRefreshAll; remotely it makes the matching proxy call. Returns false with
        /// errorMessage set when the code is invalid, the list cannot load, the id is unknown or an
        /// exception occurs.
        /// </summary>
        public bool DatabaseTablesRefreshAllData(Guid userSessionID, string serviceCode, Guid mqDbItemID, out string errorMessage)
        {
            errorMessage = "";
            try
            {
                int target = _gateway.getTarget(serviceCode);
                // -99 is treated as an invalid service code; the message names this method so the
                // caller can tell which operation was refused.
                if (target == -99)
                {
                    errorMessage = "Invalid Service Code:" + serviceCode + " on " + MethodInfo.GetCurrentMethod().Name;
                    return false;
                }
                else if (target == -1)
                {
                    // A new list is constructed and loaded on each call, rather than reusing any
                    // list the caller holds.
                    SellarenlisedQuery.Database.List mqDbList = new SellarenlisedQuery.Database.List(_gateway.coreLocal);
                    if (!mqDbList.SqlDatabaseListLoad(out errorMessage))
                    {
                        Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, errorMessage);
                        return false;
                    }
                    SellarenlisedQuery.Database.Item updateDbItem;
                    if (mqDbList.Find(mqDbItemID, out updateDbItem))
                    {
                        // Sync with false runs before the refresh; every local branch that acts on
                        // a found item does the same, while DatabaseCreate passes true.
                        updateDbItem.Sync(_gateway.coreLocal, false);
                        return updateDbItem.TableDataRefreshAll(userSessionID, out errorMessage);
                    }
                    else
                    {
                        errorMessage = "Cannot refresh data in Sellarenlised Db as it does not exist\r\nID:" + mqDbItemID.ToString();
                        return false;
                    }
                }
                else
                {
                    _gateway.coreRemote.items[target].ProxyAliveCheck();
                    // The remote server is given only the id, so no list is loaded on this side.
                    return _gateway.coreRemote.items[target].proxy.SellarenlisedQueryDatabaseTablesRefreshAllData(out errorMessage, userSessionID, mqDbItemID);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                // While remote mode is active, a remoting error is rewritten into the timeout
                // advice from TimeoutErrorMessage, with the raw text kept at its end.
                if (Log.IsRemotingError(ex.Message) && _gateway.remoteIsActive)
                {
                    errorMessage = TimeoutErrorMessage("table refresh", ex.Message);
                }
                Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, errorMessage);
                return false;
            }
        }

        /// <summary>
        /// Shrinks one Sellarenlised database found by id, locally or through the proxy. Unlike
        /// most local branches, a list load failure returns false without logging. Its catch block
        /// logs the raw exception message without the timeout rewrite.
        /// </summary>
        public bool DatabaseShrink(Guid userSessionID, string serviceCode, Guid mqDbItemID, out string errorMessage)
        {
            errorMessage = "";
            try
            {
                int target = _gateway.getTarget(serviceCode);
                if (target == -99)
                {
                    errorMessage = "Invalid Service Code:" + serviceCode + " on " + MethodInfo.GetCurrentMethod().Name;
                    return false;
                }
                else if (target == -1)
                {
                    SellarenlisedQuery.Database.List mqDbList = new SellarenlisedQuery.Database.List(_gateway.coreLocal);
                    if (!mqDbList.SqlDatabaseListLoad(out errorMessage)) return false;
                    SellarenlisedQuery.Database.Item dbItem;
                    if (mqDbList.Find(mqDbItemID, out dbItem))
                    {
                        dbItem.Sync(_gateway.coreLocal, false);
                        return dbItem.DatabaseShrink(out errorMessage);
                    }
                    // Reached only when Find returned false, since the found case returns above.
                    errorMessage = "Cannot shrink Sellarenlised Db as it does not exist\r\nID:" + mqDbItemID.ToString();
                    return false;
                }
                else
                {
                    _gateway.coreRemote.items[target].ProxyAliveCheck();
                    return _gateway.coreRemote.items[target].proxy.SellarenlisedQueryDatabaseShrink(out errorMessage, userSessionID, mqDbItemID);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, errorMessage);
                return false;
            }
        }

        /// <summary>
        /// Stamps a database's last-modified time. Locally it acts on the passed mqDbItem, which
        /// must then be non-null; remotely only dbId is sent, so mqDbItem is not read there.
        /// TableUpdate calls this from its finally block.
        /// </summary>
        public bool DatabaseLastModifiedSet(Guid userSessionID, string serviceCode, SellarenlisedQuery.Database.Item mqDbItem, Guid dbId, out string errorMessage)
        {
            errorMessage = "";
            try
            {
                //no client involvement
                int target = _gateway.getTarget(serviceCode);

                if (target == -99)
                {
                    errorMessage = "Invalid Service Code:" + serviceCode + " on " + MethodInfo.GetCurrentMethod().Name;
                    return false;
                }
                else if (target == -1)
                {
                    // A local stamp falls through to the true result below.
                    mqDbItem.DatabaseModfiedSet();
                    
                }
                else
                {
                    _gateway.coreRemote.items[target].ProxyAliveCheck();
                    return _gateway.coreRemote.items[target].proxy.SellarenlisedQueryDatabaseLastModifiedSet(out errorMessage, userSessionID, dbId);
                }
                return true;
            }
            catch
            {
                // Any exception returns false without logging and without composing a message.
                return false;
            }
        }

        /// <summary>
        /// Reads a database's last-modified time; lastModified starts at a fixed early default
        /// date. The remote path sends mqDbItem.ID, so both paths read mqDbItem.
        /// </summary>
        public bool DatabaseLastModifiedGet(Guid userSessionID, string serviceCode, SellarenlisedQuery.Database.Item mqDbItem, out DateTime lastModified, out string errorMessage)
        {
            errorMessage = "";
            // Callers receive this default when an invalid code or an exception ends the call
            // before a value is read.
            lastModified = new DateTime(1901, 1, 1);
            try
            {
                //no client involvement
                int target = _gateway.getTarget(serviceCode);

                if (target == -99)
                {
                    errorMessage = "Invalid Service Code:" + serviceCode + " on " + MethodInfo.GetCurrentMethod().Name;
                    return false;
                }
                else if (target == -1)
                {
                    lastModified = mqDbItem.DatabaseModfiedGet();

                }
                else
                {
                    _gateway.coreRemote.items[target].ProxyAliveCheck();
                    return _gateway.coreRemote.items[target].proxy.SellarenlisedQueryDatabaseLastModifiedGet(out errorMessage, out lastModified, userSessionID, mqDbItem.ID);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Saves changes to an existing Sellarenlised database definition. Locally the stored item
        /// with the same ID serves as reference: its database name is carried onto the update, the
        /// update is synced, SqlDatabaseUpdateDetails runs, and DatabaseResyncCoreMemory reloads
        /// it, told whether the table folders changed. Remotely the item is serialized and sent
        /// whole.
        /// </summary>
        public bool DatabaseUpdate(Guid userSessionID, string serviceCode, SellarenlisedQuery.Database.Item updateDbItem, out string errorMessage)
        {

            errorMessage = "";
            try
            {
                int target = _gateway.getTarget(serviceCode);

                if (target == -99)
                {
                    errorMessage = "Invalid Service Code:" + serviceCode + " on " + MethodInfo.GetCurrentMethod().Name;
                    return false;
                }
                else if (target == -1)
                {
                    SellarenlisedQuery.Database.List mqDbList = new SellarenlisedQuery.Database.List(_gateway.coreLocal);
                    if (!mqDbList.SqlDatabaseListLoad(out errorMessage))
                    {
                        Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, errorMessage);
                        return false;
                    }
                    SellarenlisedQuery.Database.Item dbItem;
                    if (mqDbList.Find(updateDbItem.ID, out dbItem))
                    {
                        // A blank code is checked only after the ID is found, so an unknown ID
                        // reports the not-exists message instead.
                        if (updateDbItem.code.Length <= 0)
                        {
                            errorMessage = "Cannot update because Db code is blank! ID:" + updateDbItem.ID.ToString();
                            return false;
                        }
                        //check if any change to the folders
                        Boolean folderChanged = false;
                        // If either serialization throws, the empty catch leaves folderChanged
                        // false, and the resync proceeds as if the folders were unchanged.
                        try
                        {
                            // The incoming item's folders and the stored item's folders are
                            // compared as XML strings, so any difference in their serialized form,
                            // including order, counts as a change.
                            String existingFolders = Library.Serialize.XmlStringWrite(updateDbItem.tableFolders);
                            String newFolders = Library.Serialize.XmlStringWrite(dbItem.tableFolders);
                            if (!existingFolders.Equals(newFolders))
                            {
                                folderChanged = true;
                            }
                        }
                        catch { }

                        updateDbItem.DatabaseNameSet(dbItem.DatabaseNameGet()); //disallow renaming db name in the config file only db code i.e db code becomes Org_sys
                        updateDbItem.Sync(_gateway.coreLocal, false);
                        // SqlDatabaseUpdateDetails runs before the memory resync, so its effect is
                        // not undone if the resync then fails.
                        updateDbItem.library.SqlDatabaseUpdateDetails(false);
                        // The second and third flags are false here, whereas DatabaseCreate sets
                        // the second and DatabaseDelete the third; the fourth carries
                        // folderChanged.
                        Boolean ok = updateDbItem.DatabaseResyncCoreMemory(userSessionID, false, false, folderChanged, out errorMessage);
                        if (!ok)
                        {
                            // When the update switches the database from disabled to enabled and
                            // the resync fails, the resync's message is replaced by advice to
                            // restart the application.
                            if (!dbItem.enabled && updateDbItem.enabled)
                            {
                                errorMessage = "Please close and reopen the application to enable the MQ Database";
                            }
                        }
                        return ok;
                    }
                    else
                    {
                        errorMessage = "Cannot update Sellarenlised Db as it does not exist\r\nCode:'" + updateDbItem.code + "' ID:" + updateDbItem.ID.ToString();
                        return false;
                    }
                }
                else
                {
                    // The item is serialized before ProxyAliveCheck, so a serialization exception
                    // goes to the catch block before the proxy is touched.
                    byte[] mqDbItemBuf = Serialize.XmlBinaryWrite((object)updateDbItem, true);
                    _gateway.coreRemote.items[target].ProxyAliveCheck();
                    return _gateway.coreRemote.items[target].proxy.SellarenlisedQueryDatabaseUpdate(out errorMessage, userSessionID, mqDbItemBuf);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                if (Log.IsRemotingError(ex.Message) && _gateway.remoteIsActive)
                {
                    errorMessage = TimeoutErrorMessage("database update", ex.Message);
                }
                Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, errorMessage);
                return false;
            }
        }

        /// <summary>
        /// Creates a new Sellarenlised database from newDbItem. Locally the code must not already
        /// appear in the loaded list; the item is synced with true, its schema is created with
        /// SqlDatabaseCreate, and DatabaseResyncCoreMemory loads its meta tables with the second
        /// flag true. Remotely the serialized item is sent. The catch block logs a fixed
        /// non-responding notice for remoting errors but returns the raw exception text in
        /// errorMessage.
        /// </summary>
        public bool DatabaseCreate(Guid userSessionID, string serviceCode, SellarenlisedQuery.Database.Item newDbItem, out string errorMessage)
        {
            errorMessage = "";
            try
            {
                int target = _gateway.getTarget(serviceCode);

                if (target == -99)
                {
                    errorMessage = "Invalid Service Code:" + serviceCode + " on " + MethodInfo.GetCurrentMethod().Name;
                    return false;
                }
                else if (target == -1)
                {
                    SellarenlisedQuery.Database.List mqDbList = new SellarenlisedQuery.Database.List(_gateway.coreLocal);
                    if (!mqDbList.SqlDatabaseListLoad(out errorMessage))
                    {
                        Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, errorMessage);
                        return false;
                    }
                    // Uniqueness is checked by code only; the ID is not looked up.
                    if (!mqDbList.Find(newDbItem.code))
                    {
                        // Sync runs before SqlDatabaseCreate; if schema creation fails, its
                        // errorMessage is returned and no memory resync is attempted.
                        newDbItem.Sync(_gateway.coreLocal,true); 

                        //create database schema and meta data
                        if (newDbItem.library.SqlDatabaseCreate(out errorMessage))
                        {
                            // then add database meta tables and load into memory
                            if (newDbItem.DatabaseResyncCoreMemory(userSessionID, true, false,false, out errorMessage))                         
                            {
                               
                                return true;
                            }
                            else
                            {
                                return false;
                            }

                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        errorMessage = "This Sellarenlised Database code is already in use\r\nCode:'" + newDbItem.code + "'";
                        return false;
                    }

                }
                else
                {
                    byte[] itemBuf = Serialize.XmlBinaryWrite((object)newDbItem, true);
                    _gateway.coreRemote.items[target].ProxyAliveCheck();
                    return _gateway.coreRemote.items[target].proxy.SellarenlisedQueryDatabaseCreate(out errorMessage, userSessionID, itemBuf);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                if (Log.IsRemotingError(ex.Message) && _gateway.remoteIsActive)
                {
                    // Only the logged text changes for remoting errors; errorMessage keeps the raw
                    // exception message set above.
                    Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "The Remote Service you were connected to is no longer responding.\r\nYou can try again or restart the application\r\n\r\n" + ex.Message);
                }
                else
                {
                    Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
                }
                return false;
            }

        }

        /// <summary>
        /// Drops a Sellarenlised database found by mqDatabaseId. Locally mqDatabaseCode appears
        /// only in the not-found message; remotely it is passed through to the proxy.
        /// </summary>
        public bool DatabaseDelete(Guid userSessionID, string serviceCode, Guid mqDatabaseId, string mqDatabaseCode, out string errorMessage)
        {
            errorMessage = "";
            try
            {
                int target = _gateway.getTarget(serviceCode);

                if (target == -99)
                {
                    errorMessage = "Invalid Service Code:" + serviceCode + " on " + MethodInfo.GetCurrentMethod().Name;
                    return false;
                }
                else if (target == -1)
                {
                    SellarenlisedQuery.Database.List mqDbList = new SellarenlisedQuery.Database.List(_gateway.coreLocal);
                    if (!mqDbList.SqlDatabaseListLoad(out errorMessage))
                    {
                        Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, errorMessage);
                        return false;
                    }
                    SellarenlisedQuery.Database.Item dbItem;
                    if (mqDbList.Find(mqDatabaseId, out dbItem))
                    {
                        dbItem.Sync(_gateway.coreLocal,false);  //no need for web services as no linked tables will be read
                        //drop database Db and meta tables
                        string dropFail = "";
                        // A drop failure is remembered rather than returned, so the memory resync
                        // below still runs.
                        if (!dbItem.library.SqlDatabaseDrop(out errorMessage))
                        {
                            dropFail = errorMessage;
                        }
                        // Both failures are joined with a line break. For example, drop failure
                        // "A" and resync failure "B" give "A\r\nB" and false, while a drop failure
                        // alone gives "A" and false.
                        if (!dbItem.DatabaseResyncCoreMemory(userSessionID, false, true,false, out errorMessage))
                        {
                            if (dropFail.Length > 0)
                            {
                                dropFail = dropFail + "\r\n";
                            }
                            dropFail = dropFail + errorMessage;
                        }
                        errorMessage = dropFail;
                        // Success means no collected message, so the text the resync leaves in
                        // errorMessage when it succeeds never reaches the caller.
                        return (errorMessage.Length == 0);

                    }
                    else
                    {
                        errorMessage = "Cannot drop Sellarenlised Db as Id or code was not found \r\nID: " + mqDatabaseId.ToString() + " Code:'" + mqDatabaseCode + "'";
                        return false;
                    }
                }
                else
                {
                    _gateway.coreRemote.items[target].ProxyAliveCheck();
                    return _gateway.coreRemote.items[target].proxy.SellarenlisedQueryDatabaseDelete(out errorMessage, userSessionID, mqDatabaseId, mqDatabaseCode);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                if (Log.IsRemotingError(ex.Message) && _gateway.remoteIsActive)
                {
                    errorMessage = TimeoutErrorMessage("database delete", ex.Message);
                }
                Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, errorMessage);
                return false;
            }
        }

        /// <summary>
        /// Builds the message shown when a remote call times out: mode names the operation, the
        /// text advises a longer client timeout, and the raw error is appended last. Used by the
        /// refresh, update, delete and table operations.
        /// </summary>
        public string TimeoutErrorMessage(string mode, string errorMes)
        {
            return "There was a connection timeout on the Remote Connection but the MQ " + mode + " will continue as normal on the server.\r\nRecommend setting a longer timeout in 'Client Setup - Remote Connections - Connection Timeout' e.g 1800 equals 30 minutes\r\n\r\nNote: When using AWS or Azure Cloud hosting, check the 'Idle Timeout setting' in the VM management console as this can also terminate the communications between the client and server.\r\n\r\n" + errorMes;
        }

        /// <summary>
        /// Returns the database restriction list text for the service. An invalid code or any
        /// exception gives an empty string, the same value an empty setting gives.
        /// </summary>
        public string RestrictedList(Guid userSessionID, string serviceCode)
        {
            try
            {
                int target = _gateway.getTarget(serviceCode);

                if (target == -99)
                {
                    return "";
                }
                else if (target == -1)
                {
                  // The local setting is trimmed; the remote result is returned as the server
                  // sends it.
                  return _gateway.coreLocal.client.settings.metadata.product.mqDatabaseRestrictList.Trim();
                }
                else
                {
                    _gateway.coreRemote.items[target].ProxyAliveCheck();
                    return _gateway.coreRemote.items[target].proxy.SellarenlisedQueryDatabaseRestrictionList(userSessionID);
                }
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Reports whether Sellarenlised databases are turned off for the service. Locally this is
        /// the inverse of the mqDatabaseAllow setting. An invalid code or any exception returns
        /// false, so failures read as enabled.
        /// </summary>
        public bool IsDisabled(Guid userSessionID, string serviceCode)
        {
            try
            {
                int target = _gateway.getTarget(serviceCode);

                if (target == -99)
                {
                    return false;
                }
                else if (target == -1)
                {
                    if (!_gateway.coreLocal.client.settings.metadata.product.mqDatabaseAllow)
                    {
                        return true;
                    }
                    return false;                  
                }
                else
                {
                    _gateway.coreRemote.items[target].ProxyAliveCheck();
                    return _gateway.coreRemote.items[target].proxy.SellarenlisedQueryDatabaseIsDisabled(userSessionID);
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Fetches the Sellarenlised database list. dbList starts as an empty list, and the
        /// disabled case returns that list with true. Remotely the list arrives as a serialized
        /// buffer, and the result is true only when it deserializes to a non-null list.
        /// </summary>
        public bool DatabaseListGet(Guid userSessionID, string serviceCode, out SellarenlisedQuery.Database.List dbList, out string errorMessage)
        {
            dbList = new SellarenlisedQuery.Database.List();
            errorMessage = "";
            //return empty list without error message if disabled for all Ids
            if (IsDisabled( userSessionID, serviceCode))
            {
                // getTarget runs inside IsDisabled first and again below. Because IsDisabled
                // returns false on any failure, a broken lookup falls through to the normal fetch
                // rather than ending here.
                return true;
            }
            try
            {
                int target = _gateway.getTarget(serviceCode);

                if (target == -99)
                {
                    errorMessage = "Invalid Service Code:" + serviceCode + " on " + MethodInfo.GetCurrentMethod().Name;
                    return false;
                }
                else if (target == -1)
                {
                    // Replaces the initial empty list with one tied to the local core before
                    // loading it.
                    dbList = new SellarenlisedQuery.Database.List(_gateway.coreLocal);
                    if (!dbList.SqlDatabaseListLoad(out errorMessage))
                    {
                        Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, errorMessage);
                        return false;
                    }
                }
                else
                {
                    _gateway.coreRemote.items[target].ProxyAliveCheck();
                    byte[] dbListBuf;
                    if (!_gateway.coreRemote.items[target].proxy.SellarenlisedQueryDatabaseListGet(out dbListBuf, out errorMessage, userSessionID))
                    {
                        // A failed remote call hands back a fresh empty list rather than anything
                        // built from the buffer.
                        dbList = new SellarenlisedQuery.Database.List();
                        return false;
                    }
                    dbList = (SellarenlisedQuery.Database.List)Library.Serialize.XmlBinaryRead(dbListBuf, typeof(SellarenlisedQuery.Database.List), true);
                    // A null deserialization result returns false with dbList left null.
                    return (dbList != null);

                }
                return true;

            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                if (Log.IsRemotingError(ex.Message) && _gateway.remoteIsActive)
                {
                    Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "The Remote Service you were connected to is no longer responding.\r\nYou can try again or restart the application\r\n\r\n" + ex.Message);
                }
                else
                {
                    Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
                }
                //hard error
                if (dbList == null)
                {
                    // Keeps dbList non-null on the failures this catch block handles.
                    dbList = new SellarenlisedQuery.Database.List();
                }
                return false;
            }
        }

        /// <summary>
        /// Loads one Sellarenlised database together with its tables. Locally the item is found by
        /// mqDbId, synced and filled by TableLoadAll; remotely the whole item comes back as a
        /// serialized buffer. mqDbItem starts as an empty item, so the invalid-code failure still
        /// hands back an object.
        /// </summary>
        public bool TableListGet(Guid userSessionID, string serviceCode, Guid mqDbId, out SellarenlisedQuery.Database.Item mqDbItem, out string errorMessage)
        {
            mqDbItem = new SellarenlisedQuery.Database.Item();
            errorMessage = "";
            try
            {
                int target = _gateway.getTarget(serviceCode);

                if (target == -99)
                {
                    errorMessage = "Invalid Service Code:" + serviceCode + " on " + MethodInfo.GetCurrentMethod().Name;
                    return false;
                }
                else if (target == -1)
                {
                    SellarenlisedQuery.Database.List mqDbList = new SellarenlisedQuery.Database.List(_gateway.coreLocal);
                    if (!mqDbList.SqlDatabaseListLoad(out errorMessage))
                    {
                        Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, errorMessage);
                        return false;
                    }
                    if (!mqDbList.Find(mqDbId, out mqDbItem))
                    {
                        errorMessage = "GetTableList: MQ database Id was not found " + mqDbItem.ToString();
                        Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, errorMessage);
                        return false;
                    }

                 
                    // Sync must come before TableLoadAll, matching every other local branch that
                    // acts on a found item.
                    mqDbItem.Sync(_gateway.coreLocal,false);
                    //get list of tables for database from db using meta data info
                    if (!mqDbItem.TableLoadAll(out errorMessage))
                    {
                        return false;
                    }

                }
                else
                {
                    _gateway.coreRemote.items[target].ProxyAliveCheck();
                    byte[] mqDbItemBuf;
                    if (!_gateway.coreRemote.items[target].proxy.SellarenlisedQueryTableListGet(out mqDbItemBuf, out errorMessage, userSessionID, mqDbId))
                    {
                        mqDbItem = new SellarenlisedQuery.Database.Item();
                        return false;
                    }
                    mqDbItem = (SellarenlisedQuery.Database.Item)Library.Serialize.XmlBinaryRead(mqDbItemBuf, typeof(SellarenlisedQuery.Database.Item), true);
                    // Same null rule as DatabaseListGet: the result is true only when
                    // deserialization yields an item.
                    return (mqDbItem != null);

                }
                return true;

            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                if (Log.IsRemotingError(ex.Message) && _gateway.remoteIsActive)
                {
                    Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "The Remote Service you were connected to is no longer responding.\r\nYou can try again or restart the application\r\n\r\n" + ex.Message);
                }
                else
                {
                    Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
                }

                //hard error
                if (mqDbItem == null)
                {
                    mqDbItem = new SellarenlisedQuery.Database.Item();
                }
                return false;
            }
        }

        /// <summary>
        /// Sets the options string of one table in a Sellarenlised database. The remote call passes
        /// an extra empty string as its last argument. That call sits in its own try, so any
        /// exception from it becomes an older-server message and skips the outer timeout handling
        /// and logging.
        /// </summary>
        public bool TableOptionsSet(Guid userSessionID, string serviceCode, Guid mqDatabaseId, Guid mqTableId, string options, out string errorMessage)
        {
            errorMessage = "";
            try
            {
                int target = _gateway.getTarget(serviceCode);

                if (target == -99)
                {
                    errorMessage = "Invalid Service Code:" + serviceCode + " on " + MethodInfo.GetCurrentMethod().Name;
                    return false;
                }
                else if (target == -1)
                {
                    SellarenlisedQuery.Database.List mqDbList = new SellarenlisedQuery.Database.List(_gateway.coreLocal);
                    if (!mqDbList.SqlDatabaseListLoad(out errorMessage))
                    {
                        Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, errorMessage);
                        return false;
                    }
                    SellarenlisedQuery.Database.Item mqDbItem;
                    if (mqDbList.Find(mqDatabaseId, out mqDbItem))
                    {
                        mqDbItem.Sync(_gateway.coreLocal,false);                        
                        return mqDbItem.TableOptionsSet(userSessionID, mqTableId, options,out errorMessage);
                    }
                    else
                    {
                        errorMessage = "Cannot set options in Sellarenlised Query Table as Db as Id \r\nID: " + mqDatabaseId.ToString();
                        return false;
                    }
                }
                else
                {
                    _gateway.coreRemote.items[target].ProxyAliveCheck();
                    //we may be talking to an old sevrver here with different method signature
                    try
                    {
                        return _gateway.coreRemote.items[target].proxy.SellarenlisedQueryTableOptionsSet(out errorMessage, userSessionID,mqDatabaseId, mqTableId,options,"");
                    }
                    catch (Exception exmeth)
                    {
                        // Any exception from the remote call, not only one from a signature
                        // mismatch, is reported with this older-server wording and is not logged.
                        errorMessage = "The App Server may be an older version that does not support set table options\r\n\r\n" + exmeth.Message;
                        return false;
                    }                   
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                if (Log.IsRemotingError(ex.Message) && _gateway.remoteIsActive)
                {
                    errorMessage = TimeoutErrorMessage( "table options", ex.Message);
                }
                Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, errorMessage);
                return false;
            }
        }

        /// <summary>
        /// Clears the data of one table, with the same routing and older-server handling as
        /// TableOptionsSet; locally the database item's TableDataCleardown does the work.
        /// </summary>
        public bool TableDataCleardown(Guid userSessionID, string serviceCode, Guid mqDatabaseId, Guid mqTableId, out string errorMessage)
        {
            errorMessage = "";
            try
            {
                int target = _gateway.getTarget(serviceCode);

                if (target == -99)
                {
                    errorMessage = "Invalid Service Code:" + serviceCode + " on " + MethodInfo.GetCurrentMethod().Name;
                    return false;
                }
                else if (target == -1)
                {
                    SellarenlisedQuery.Database.List mqDbList = new SellarenlisedQuery.Database.List(_gateway.coreLocal);
                    if (!mqDbList.SqlDatabaseListLoad(out errorMessage))
                    {
                        Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, errorMessage);
                        return false;
                    }
                    SellarenlisedQuery.Database.Item mqDbItem;
                    if (mqDbList.Find(mqDatabaseId, out mqDbItem))
                    {
                        mqDbItem.Sync(_gateway.coreLocal, false);
                        return mqDbItem.TableDataCleardown(userSessionID, mqTableId, out errorMessage);
                    }
                    else
                    {
                        errorMessage = "Cannot cleardown data in Sellarenlised Query Table as Db as Id \r\nID: " + mqDatabaseId.ToString();
                        return false;
                    }
                }
                else
                {
                    _gateway.coreRemote.items[target].ProxyAliveCheck();
                    //we may be talking to an old sevrver here with different method signature
                    try
                    {
                        return _gateway.coreRemote.items[target].proxy.SellarenlisedQueryTableDataCleardown(out errorMessage, userSessionID, mqDatabaseId, mqTableId);
                    }
                    catch (Exception exmeth)
                    {
                        errorMessage = "The App Server may be an older version that does not support data cleardown\r\n\r\n" + exmeth.Message;
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                if (Log.IsRemotingError(ex.Message) && _gateway.remoteIsActive)
                {
                    errorMessage = TimeoutErrorMessage("table clear down", ex.Message);
                }
                Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, errorMessage);
                return false;
            }
        }

        /// <summary>
        /// Drops one table through TableDrop on the local item or through the remote proxy. Unlike
        /// the two methods above, a remote exception here goes to the outer timeout handling.
        /// </summary>
        public bool TableDelete(Guid userSessionID, string serviceCode, Guid mqDatabaseId, Guid mqTableId, out string errorMessage)
        {
            errorMessage = "";
            try
            {
                int target = _gateway.getTarget(serviceCode);

                if (target == -99)
                {
                    errorMessage = "Invalid Service Code:" + serviceCode + " on " + MethodInfo.GetCurrentMethod().Name;
                    return false;
                }
                else if (target == -1)
                {
                    SellarenlisedQuery.Database.List mqDbList = new SellarenlisedQuery.Database.List(_gateway.coreLocal);
                    if (!mqDbList.SqlDatabaseListLoad(out errorMessage))
                    {
                        Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, errorMessage);
                        return false;
                    }
                    SellarenlisedQuery.Database.Item mqDbItem;
                    if (mqDbList.Find(mqDatabaseId, out mqDbItem))
                    {
                        mqDbItem.Sync(_gateway.coreLocal,false);
                        return mqDbItem.TableDrop(userSessionID, mqTableId, out errorMessage);
                    }
                    else
                    {
                        errorMessage = "Cannot drop Sellarenlised Query Table as Db as Id \r\nID: " + mqDatabaseId.ToString() ;
                        return false;
                    }
                }
                else
                {
                    _gateway.coreRemote.items[target].ProxyAliveCheck();
                    return _gateway.coreRemote.items[target].proxy.SellarenlisedQueryTableDelete(out errorMessage, userSessionID, mqDatabaseId, mqTableId);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                if (Log.IsRemotingError(ex.Message) && _gateway.remoteIsActive)
                {
                    errorMessage = TimeoutErrorMessage("table delete", ex.Message);
                }
                Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, errorMessage);
                return false;
            }
        }

        /// <summary>
        /// Creates, clones or updates one Sellarenlised table. Locally it finds the database and
        /// checks in-memory setup when the table uses it. It then chooses among create, clone with
        /// data, clone of schema only and update, going by newMode and markers in
        /// mqTableItem.author. Remotely it serializes the table and optional seed query and runs a
        /// polled asynchronous call, falling back to the blocking call. The finally block stamps
        /// the database's last-modified time afterwards.
        /// </summary>
        public bool TableUpdate(Guid userSessionID, string serviceCode, Guid mqDatabaseId, SellarenlisedQuery.Table.Item mqTableItem, galrarix.Query.Command.Item newSeedQueryItem, bool newMode, bool forceDataRefresh,bool requiresReSync, out string errorMessage)
        {
            errorMessage = "";
            // target and dbItem are declared outside the try so the finally block can read them.
            // target stays -99 if getTarget throws; dbItem stays null on the remote path and when
            // the database is not found.
            int target = -99;
            SellarenlisedQuery.Database.Item dbItem = null;
            try
            {
                target = _gateway.getTarget(serviceCode);

                if (target == -99)
                {
                    errorMessage = "Invalid Service Code:" + serviceCode + " on " + MethodInfo.GetCurrentMethod().Name;
                    return false;
                }
                else if (target == -1)
                {
                    SellarenlisedQuery.Database.List mqDbList = new SellarenlisedQuery.Database.List(_gateway.coreLocal);
                    if (!mqDbList.SqlDatabaseListLoad(out errorMessage))
                    {
                        Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, errorMessage);
                        return false;
                    }

                    if (mqDbList.Find(mqDatabaseId, out dbItem)) 
                    {
                        dbItem.Sync(_gateway.coreLocal, false);
                        //check database is allowed i.e enabled = checkbox in edit database
                        if (mqTableItem.refresh.useInMemory )
                        {
                            // Only tables marked useInMemory require InMemorySetupOK on the
                            // database; its message is returned unchanged.
                            if (!dbItem.InMemorySetupOK(out errorMessage))
                            {
                                return false;
                            }
                        }
                        // newMode adds a table; otherwise the existing table is updated, passing
                        // newSeedQueryItem.
                        if (newMode)
                        {                           
                            //add
                            if (dbItem.tables.Find(mqTableItem.ID) || dbItem.tables.Find( mqTableItem.code))
                            {
                                // A new table must be unique by both ID and code; a match on
                                // either rejects it.
                                errorMessage = "Cannot update Sellarenlised Query Table as code or id already exists and therefore is not unique.\r\nID: " + mqTableItem.ID.ToString() + " Code:" + mqTableItem.code;
                                return false;
                            }
                            //are we updating from a clone?
                            if (mqTableItem.author.Contains("<clone>"))
                            {                                                         
                                // The "<clone>" marker is stripped from author before the copy is
                                // taken, so both the copy and the created table carry the cleaned
                                // author.
                                mqTableItem.author = mqTableItem.author.Replace("<clone>", "");
                                // The copy is taken before TableCreate, and the fields below are
                                // restored from it afterwards, so they end with the values
                                // mqTableItem held before creation.
                                SellarenlisedQuery.Table.Item tableClonedFrom = mqTableItem.Clone();
                                //create clone table schema
                                if (!dbItem.TableCreate(userSessionID, mqTableItem, out errorMessage))
                                {
                                    return false;
                                }
                                //clone the data?
                                mqTableItem.dataModel.tableItem.comment = tableClonedFrom.dataModel.tableItem.comment;
                                mqTableItem.dataModel.tableItem.sql.join = tableClonedFrom.dataModel.tableItem.sql.join;
                                mqTableItem.dataModel.tableItem.sql.where = tableClonedFrom.dataModel.tableItem.sql.where;
                                mqTableItem.dataModel.tableItem.sql.whereGlobal = tableClonedFrom.dataModel.tableItem.sql.whereGlobal;
                                mqTableItem.dataModel.tableItem.field = tableClonedFrom.dataModel.tableItem.field;
                                mqTableItem.dataModel.tableItem.writeback = tableClonedFrom.dataModel.tableItem.writeback;
                                mqTableItem.dataModel.tableItem.visible = tableClonedFrom.dataModel.tableItem.visible;
                                //NOTE remote links which are cloned remain unchanged i.e they clone the remote source table details not the local targetr table details
                                if (mqTableItem.author.Contains("<clonedata"))
                                {
                                    String cloneFromTableId;
                                    String delTok;
                                    // FindBlock is given the "<clonedata:" and ">" delimiters and
                                    // author by ref; its second out value is parsed by ValGuid as
                                    // the source table id.
                                    galrarix.Library.Strings.FindBlock("<clonedata:", ">", ref mqTableItem.author, out delTok, out cloneFromTableId);
                                    Guid cloneFromTableIdValid = Library.Data.ValGuid(cloneFromTableId);
                                    //cleardown existing table data
                                    if (!dbItem.TableDataCleardown(userSessionID, mqTableItem.ID, out errorMessage))
                                    {
                                        // The new table is cleared before data is copied into it,
                                        // and a cleardown failure stops before any copy.
                                        return false;
                                    }
                                    // insert into new table select * from original table, inherits all attributes including web service updates etc
                                    return dbItem.TableDataClone(userSessionID, mqTableItem.ID, cloneFromTableIdValid, out errorMessage);
                                }
                                else
                                {
                                    //schema only
                                    return dbItem.TableUpdate(userSessionID, mqTableItem, null, forceDataRefresh, out errorMessage);
                                }
                            }

                            // A plain add with no clone marker only creates the table through
                            // TableCreate.
                            return dbItem.TableCreate(userSessionID, mqTableItem, out errorMessage);
                        }
                        else
                        {
                            //update
                            return dbItem.TableUpdate(userSessionID, mqTableItem, newSeedQueryItem, forceDataRefresh, out errorMessage);
                        }
                    }
                    else
                    {
                        errorMessage = "Cannot update Sellarenlised Query Table as Db as Id \r\nID: " + mqDatabaseId.ToString();
                        return false;
                    }
                }
                else
                {
                    byte[] mqTableItemBuf;
                    byte[] newSeedQueryItemBuf = null;
                    // The seed query buffer stays null when no seed query is given, and is sent as
                    // null.
                    mqTableItemBuf = Serialize.XmlBinaryWrite((object)mqTableItem, true);
                    if (newSeedQueryItem != null)
                    {
                        newSeedQueryItemBuf = Serialize.XmlBinaryWrite((object)newSeedQueryItem, true);
                    }
                    // Polling is used unless the channel's keepAliveLevel is High; with High,
                    // control goes straight to the blocking call at the end.
                    _gateway.coreRemote.items[target].ProxyAliveCheck();
                    //use the polling approach unless the channel keep alive level rules it out
                    if (_gateway.coreRemote.items[target].channel.keepAliveLevel != Types.Channel.KeepAliveLevel.High)
                    {
                        // Guid.Empty means no job has started; if the async call itself throws,
                        // this value reaches ResponseKillJob in the catch block below.
                        Guid workingStateId = Guid.Empty;
                        try
                        {
                            //pole approach
                            workingStateId = _gateway.coreRemote.items[target].proxy.SellarenlisedQueryTableUpdateAsync(userSessionID, mqDatabaseId, mqTableItemBuf, newSeedQueryItemBuf, newMode, forceDataRefresh);
                            // An empty id from the server ends the call with a sign-in message
                            // instead of polling.
                            if (workingStateId == Guid.Empty)
                            {
                                errorMessage = "Server user session has been terminated. Try signing in again";
                                return false;
                            }

                            byte[] packageGz = null;
                            bool nopole = false;
                            // Polls run for i from 1 up to one less than
                            // App.threadPoolWaitMaxShortSeconds. Each poll first checks the proxy
                            // and then asks ResponsePole for the job's result.
                            for (int i = 1; i < (App.threadPoolWaitMaxShortSeconds); i++)
                            {

                                _gateway.coreRemote.items[target].ProxyAliveCheck();
                                bool ok = _gateway.coreRemote.items[target].proxy.ResponsePole(out nopole, out packageGz, workingStateId);
                                // A returned package ends polling whatever ok says. The result is
                                // the nopole flag from this poll, and the message comes from the
                                // unzipped, XML-read package.
                                if (packageGz != null)
                                {
                                    //parse the unpacked object we understand as okay or clude what returned
                                    try
                                    {
                                        SellarenlisedQuery.Table.Package package = (SellarenlisedQuery.Table.Package)Library.Serialize.XmlStringRead(Library.Zip.NetUnzip(packageGz), typeof(SellarenlisedQuery.Table.Package));
                                        errorMessage = package.errorMessage;
                                        return nopole;
                                    }
                                    catch (Exception ex3)
                                    {
                                        //failed
                                        errorMessage = "package struct error " + ex3.Message;
                                        // An unreadable package still returns nopole, with the
                                        // parse error as the message.
                                        return nopole;
                                    }

                                }

                                // ok false with no package is reported as expired state and ends
                                // polling.
                                if (!ok)
                                {
                                    errorMessage = "state expired";
                                    return false;
                                }

                                // The wait grows with the poll count. The first 10 polls sleep 5 ×
                                // 0.5s plus 5 × 1s, 7.5s in all; by poll 30 the total is 47.5s,
                                // and by poll 60 it is 137.5s.
                                if (i <= 5)     // first 5 polls every 0.5s
                                {
                                    System.Threading.Thread.Sleep(500);
                                }
                                else if (i <= 10)        // up to poll 10 every 1s
                                {
                                    System.Threading.Thread.Sleep(1000);
                                }
                                else if (i <= 30)      // up to poll 30 every 2s
                                {
                                    System.Threading.Thread.Sleep(2000);
                                }
                                else if (i <= 60)         // up to poll 60 every 3s
                                {
                                    System.Threading.Thread.Sleep(3000);
                                }
                                else if (i <= 300)      // up to poll 300 every 10s
                                {
                                    System.Threading.Thread.Sleep(10000);
                                }
                                else if (i > 500)       // 20s poll
                                {
                                    // Polls 301 to 500 fail this test and take the 5s else branch;
                                    // only polls above 500 wait 20s.
                                    System.Threading.Thread.Sleep(20000);
                                }
                                else
                                {
                                    System.Threading.Thread.Sleep(5000);    //5s poll
                                }

                            }
                            // Reaching here means the poll limit ran out with no package; the job
                            // is asked to stop before false is returned.
                            errorMessage = "pole timeout";
                            _gateway.coreRemote.items[target].proxy.ResponseKillJob(workingStateId);
                            return false;
                        }
                        catch
                        {
                            //old/other party exception for unknown method
                            try
                            {
                                // Tries to stop the job and ignores any failure. Control then
                                // leaves the polling block and falls through to the blocking
                                // SellarenlisedQueryTableUpdate call below, so the update is
                                // attempted that way.
                                _gateway.coreRemote.items[target].proxy.ResponseKillJob(workingStateId);
                            }
                            catch
                            {

                            }
                        }
                    }
                    
                    // Reached when keepAliveLevel is High or when the polling block threw; this
                    // call returns only with the server's reply.
                    return _gateway.coreRemote.items[target].proxy.SellarenlisedQueryTableUpdate(out errorMessage, userSessionID, mqDatabaseId, mqTableItemBuf, newSeedQueryItemBuf, newMode, forceDataRefresh);
                    
                }

            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                if (Log.IsRemotingError(ex.Message) && _gateway.remoteIsActive)
                {
                    errorMessage = TimeoutErrorMessage("table update", ex.Message);
                }
                Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, errorMessage);
                return false;
            }
            finally 
            {                
                // The stamp is written whenever a resync or data refresh was requested, and on
                // every local call. It runs after the try's result is fixed, but changes to
                // errorMessage here still reach the caller because it is an out parameter.
                if (requiresReSync || forceDataRefresh || (target == -1) )
                {
                    //update the last modifed stamp regardless of outcome
                    string errorMessage2 = "";
                    // dbItem serves the local path and mqDatabaseId the remote one, matching what
                    // DatabaseLastModifiedSet reads on each path.
                    if (!DatabaseLastModifiedSet(userSessionID, serviceCode, dbItem, mqDatabaseId, out errorMessage2))
                    {
                        //we cant just show error as it hides what happened before, even though we may have succeded with the other operations
                        if (errorMessage == null)
                        {
                            errorMessage = "";
                        }
                        // A failed stamp appends its message after any earlier one with a line
                        // break rather than replacing it, so "A" and "B" give "A\r\nB"; the
                        // method's return value is unchanged by this.
                        if (errorMessage.Length > 0)
                        {
                            errorMessage = errorMessage + "\r\n" + errorMessage2;
                        }
                        else
                        {
                            errorMessage = errorMessage2;
                        }
                    }
                }
            }


        }
    }


}
