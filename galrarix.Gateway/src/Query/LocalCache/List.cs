/*
 * Keeps a set of local SQLite query caches, one per service code and session, and fills their
 * tables from gateway queries so that queries can run locally. Setup creates or finds an Item.
 * ExecuteMqQuery first walks the query's products, subqueries and parent paths through
 * MqQueryDependenciesCheck, which calls TableDataSync for each table it needs, and then runs the
 * query on the item's own processor. TableDataSync uses the TableSyncData stored on each schema
 * table to decide whether a reload is due; a reload drops and recreates the SQLite table, streams
 * the source rows in, inserts them in batches of up to 100 and adds indexes. CleanUp shuts items
 * down and, like CleanUpOnStart, deletes cache files in the shared work folder that were not
 * accessed in the last ten seconds.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Text;
using galrarix;
using galrarix.Types;
using galrarix.Schema;
using galrarix.Query.Command;
using galrarix.Query.Data;

namespace galrarix.Gateway.Query.LocalCache
{
    using Field = galrarix.Schema.Field;
    /// <summary>
    /// Holds the cache Items and the registered queries that all of them share. Find and CleanUp
    /// lock the items list, while Add and the indexer use it directly.
    /// </summary>
    public class List
    {
        /// <summary>
        /// Gateway whose user service supplies the user code and language for new items, and whose
        /// query service runs the source queries that fill the cache tables.
        /// </summary>
        public Gateway.Main _gateway;
        /// <summary>
        /// Session given at construction. It is used, instead of the per-call session, for the
        /// refresh-check SQL, for closing a failed transfer and for resolving table-name
        /// placeholders.
        /// </summary>
        public Guid _userSessionID;
        /// <summary>
        /// Receives the error text from each refresh-check SQL query, so it holds only the latest
        /// one.
        /// </summary>
        public string errorMessage = null;
        /// <summary>
        /// Folder from WorkFolderGet; it is handed to every new Item and swept by CleanUp for stale
        /// cache files.
        /// </summary>
        public string workFolder;
        /// <summary>
        /// Setup adds an entry here only when Find has none for that service code and session.
        /// </summary>
        public List<Item> items = new List<Item>();
        /// <summary>
        /// Registered queries that TableDataSync finds or adds for non-sellarenlised and dataset
        /// tables; their codes replace the dataset-code placeholder in table names.
        /// </summary>
        public RegisteredQueryList registeredQueries = new RegisteredQueryList();

        /// <summary>
        /// The work folder path is resolved once here; no items exist until Setup adds them.
        /// </summary>
        public List(Guid userSessionID, Gateway.Main gateway)
        {
            _gateway = gateway;
            _userSessionID = userSessionID;
            workFolder = WorkFolderGet();
        }
        /// <summary>
        /// Resolves the LocalQueryCache folder under the app's temp location through the library.
        /// Because it is static, CleanUpOnStart can reach the same folder without an instance.
        /// </summary>
        public static string WorkFolderGet()
        {
            return galrarix.Library.Files.TempFolderGet(App.instance.idNo, false, "LocalQueryCache");
        }
        /// <summary>
        /// Gives direct positional access to items without taking the lock that Find and CleanUp
        /// use.
        /// </summary>
        public Item this[int index]
        {
            get
            {
                return this.items[index];
            }
            set
            {
                this.items[index] = value;
            }
        }
        /// <summary>
        /// Sweeps cache files left in the work folder at startup. Each file is checked and deleted
        /// on its own and every failure is swallowed, so one file that cannot be deleted does not
        /// stop the sweep of the rest.
        /// </summary>
        public static void CleanUpOnStart()
        {
            try
            {
                string workFolder = WorkFolderGet();
                // A missing folder means there is nothing to sweep.
                if (!Directory.Exists(workFolder))
                    return;
                string[] files = (string[])galrarix.Library.Files.FolderGetFiles(workFolder, false).ToArray(typeof(string));
                foreach (string cacheDbPath in files)
                {
                    try
                    {
                        // Only files idle for more than ten seconds go: a file accessed 4 seconds
                        // ago is kept, while one accessed 15 seconds ago is deleted.
                        if (File.GetLastAccessTime(cacheDbPath) < DateTime.Now.AddSeconds(-10))
                        {
                            try
                            {
                                File.Delete(cacheDbPath);
                            }
                            catch
                            { }
                        }
                    }
                    catch { }
                }
            }
            catch { }
        }
        /// <summary>
        /// Passing the empty GUID makes the overload below shut down and remove every item,
        /// whatever its session.
        /// </summary>
        public void CleanUp()
        {
            this.CleanUp(Guid.Empty);
        }
        /// <summary>
        /// Shuts down and removes the items of one session (or all items for Guid.Empty), deletes
        /// their cache databases, then sweeps the work folder the same way CleanUpOnStart does. All
        /// errors are swallowed.
        /// </summary>
        public void CleanUp(Guid userSessionID)
        {
            try
            {
                //Close & Cleanup App.Server and Database Connection
                lock (this.items)
                {
                    // Walks backwards so that RemoveAt does not shift entries that have not been
                    // visited yet.
                    for (int i = this.items.Count - 1; i >= 0; i--)
                    {
                        if (userSessionID.Equals(Guid.Empty) || this.items[i].userSessionID.Equals(userSessionID))
                        {
                            // Shutdown sits outside the inner try. If it throws, control jumps to
                            // the outer catch, so the remaining items and the folder sweep are
                            // skipped.
                            this.items[i]._core.server.Shutdown();
                            try
                            {
                                // If the delete fails, the item is still removed from the list.
                                File.Delete(this.items[i].localQueryCacheDbPath);
                            }
                            catch { }
                            this.items.RemoveAt(i);
                        }
                    }
                }
                try
                {
                    // Deletes any file in the folder idle for ten seconds, not only the files of
                    // the items just removed.
                    string[] files = (string[])galrarix.Library.Files.FolderGetFiles(this.workFolder, false).ToArray(typeof(string));
                    foreach (string cacheDbPath in files)
                    {
                        try
                        {
                            if (File.GetLastAccessTime(cacheDbPath) < DateTime.Now.AddSeconds(-10))
                            {
                                try
                                {
                                    File.Delete(cacheDbPath);
                                }
                                catch
                                { }
                            }
                        }
                        catch { }
                    }
                }
                catch { }
            }
            catch { }
        }
        /// <summary>
        /// Returns the item whose service code matches ignoring case (svcA finds SVCA) and whose
        /// session matches, or null. The search first runs under the items lock. If it throws, it
        /// is retried backwards without the lock, and a second failure also gives null.
        /// </summary>
        public Item Find(string serviceCode, Guid userSessionID)
        {
            try
            {
                lock (this.items)
                {
                    foreach (Item item in this.items)
                    {
                        if (item.serviceCode.Equals(serviceCode, StringComparison.OrdinalIgnoreCase) && item.userSessionID.Equals(userSessionID))
                            return item;
                    }
                }
            }
            catch
            {
                try
                {
                    // Fallback search without the lock, from the end of the list.
                    for (int i = this.items.Count - 1; i >= 0; i--)
                    {
                        if (this.items[i].serviceCode.Equals(serviceCode, StringComparison.OrdinalIgnoreCase) && this.items[i].userSessionID.Equals(userSessionID))
                            return this.items[i];
                    }
                }
                catch { }
            }
            return null;
        }
        /// <summary>
        /// Adds without locking and without a duplicate check; Setup calls it only after Find
        /// returns null.
        /// </summary>
        public void Add(Item newItem)
        {
            this.items.Add(newItem);
        }
        /// <summary>
        /// Returns true when an item for the query's service code and session exists and has not
        /// failed startup. A new item is built with the session's user code and language and added
        /// to the list before its Setup runs. A failed setup therefore leaves the item listed, and
        /// later calls find it and answer from startUpFailed alone. Exceptions are logged and give
        /// false.
        /// </summary>
        public bool Setup(Guid userSessionID, galrarix.Query.Command.Item queryItem)
        {
            try
            {
                Item item = this.Find(queryItem.serviceCode, userSessionID);
                if (item == null)
                {
                    //Create User Dependent Item
                    string userCode = this._gateway.server.user.GetCurrentUserCode(userSessionID);
                    string userLanguageCode = this._gateway.server.user.GetCurrentUserLanguageCode(userSessionID);
                    item = new Item(queryItem.serviceCode, userSessionID, userCode, userLanguageCode, this._gateway, this.workFolder);
                    Add(item);
                    //Setup Working Query Core
                    if (!item.Setup(queryItem.productCode))
                        return false;
                }
                // Checked for found items as well as new ones, so an item whose startup failed
                // keeps returning false.
                if (item.startUpFailed)
                    return false;
                return true;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Runs a registered-query dataset query on the item's processor and returns false when
        /// Setup has not created an item for the service code and session. The processor is
        /// switched to dataset mode. The mode stays on after a successful run and is cleared only
        /// on an exception here or by ExecuteMqQuery.
        /// </summary>
        public bool ExecuteRegQueryDataset(Guid userSessionID, RegisteredQueryItem regQi, string batchCode, galrarix.Query.Command.Item queryItem, out Results dataResults)
        {
            dataResults = null;
            Item item = this.Find(queryItem.serviceCode, userSessionID);
            if (item == null)
                return false;
            try
            {
                item._proc._localCacheDatasetMode = true;
                // Adds a filter on the dataset code to the caller's query item itself, so its
                // filter list grows by one on each call with the same item.
                queryItem.filter.items.Add(new galrarix.Query.Command.FilterItem("/__sysFldRegQueryDatasetCode", FilterOperator.Equal, regQi.code));
                // Executes with the session stored on the item, not with the session argument.
                if (!item._proc.Execute(item._userDetails.userSessionID, queryItem, true, out dataResults))
                    return false;
                return true;
            }
            catch (Exception ex)
            {
                item._proc._localCacheDatasetMode = false;
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Makes sure every table read by the query, its enabled union parts and their subqueries
        /// is present and current in the cache, then runs the query locally. A missing item, a
        /// failed dependency check or a failed execution returns false.
        /// </summary>
        public bool ExecuteMqQuery(Guid userSessionID, string batchCode, galrarix.Query.Command.Item queryItem, out Results dataResults)
        {
            dataResults = null;
            try
            {
                Item item = this.Find(queryItem.serviceCode, userSessionID);
                if (item == null)
                    return false;
                if (!this.MqQueryDependenciesCheck(userSessionID, batchCode, item, queryItem))
                    return false;
                // Union parts that are disabled or have no query item are not checked.
                if (queryItem.union != null)
                {
                    foreach (UnionItem unionItem in queryItem.union.items)
                    {
                        if (unionItem.enabled && unionItem.queryItem != null && !this.MqQueryDependenciesCheck(userSessionID, batchCode, item, unionItem.queryItem))
                            return false;
                    }
                }
                // Clears the dataset mode that ExecuteRegQueryDataset may have left on.
                item._proc._localCacheDatasetMode = false;
                if (!item._proc.Execute(item._userDetails.userSessionID, queryItem, true, out dataResults))
                    return false;
                return true;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Syncs every cache table a query depends on, passing the batch code so that TableDataSync
        /// skips tables already loaded for the same batch and query text. The main product is
        /// loaded into the item if needed and must be sellarenlised. The first failed lookup or
        /// sync returns false; tables synced before it stay loaded.
        /// </summary>
        public bool MqQueryDependenciesCheck(Guid userSessionID, string batchCode, Item lcItem, galrarix.Query.Command.Item queryItem)
        {
            try
            {
                galrarix.Schema.Product.Item coreProduct;
                if (!lcItem._core.product.FindCode(queryItem.productCode, out coreProduct))
                {
                    // After loading, the product is looked up again to get its schema entry.
                    if (!lcItem.ProductAdd(queryItem.productCode))
                        return false;
                    if (!lcItem._core.product.FindCode(queryItem.productCode, out coreProduct))
                        return false;
                }
                // Only sellarenlised query products can be served from this cache.
                if (!coreProduct.IsSellarenlisedQueryDB())
                    return false;
                // The query's own table is synced before any of its dependencies.
                if (!this.TableDataSync(lcItem, userSessionID, batchCode, queryItem, false))
                    return false;
                foreach (FilterItem filterItem in queryItem.filter.items)
                {
                    //Filter - SubQuery
                    if (filterItem.attributes.subQuery != null && filterItem.attributes.subQuery.queryItem != null)
                    {
                        galrarix.Query.Command.Item subqueryItem = filterItem.attributes.subQuery.queryItem;
                        if (!lcItem._core.product.FindCode(subqueryItem.productCode, out coreProduct))
                        {
                            // A product not yet in the item is added only when its code starts
                            // with MQ; any other unknown product fails the check.
                            if (!subqueryItem.productCode.StartsWith("MQ"))
                                return false;
                            if (!lcItem.ProductAdd(subqueryItem.productCode))
                                return false;
                        }
                        if (!this.TableDataSync(lcItem, userSessionID, batchCode, subqueryItem, false))
                            return false;
                    }
                    //Filter - ParentDependencies
                    if (!filterItem.codePath.StartsWith("__") && filterItem.codePath.Length > 2 && filterItem.codePath.IndexOf("/", 1) >= 0)
                    {
                        string[] xfs = filterItem.codePath.Split('/');
                        for (int l = 1; l < (xfs.Length - 1); l++)
                        {
                            string parentFieldCode = xfs[l];
                            if (parentFieldCode.Contains("*"))
                                parentFieldCode = parentFieldCode.Substring(0, parentFieldCode.IndexOf("*"));
                            // Each parent segment is synced through a new task query on the same
                            // product, built from that segment alone.
                            galrarix.Query.Command.Item checkQueryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Task, queryItem.productCode, parentFieldCode);
                            if (!this.TableDataSync(lcItem, userSessionID, batchCode, checkQueryItem, false))
                                return false;
                        }
                    }
                }
                foreach (OutputItem outputItem in queryItem.output.items)
                {
                    // Outputs without a function are skipped, so subqueries and parent paths are
                    // checked only for outputs that use a function.
                    if (outputItem.function == OutputFunction.None)
                        continue;
                    //Output - SubQuery
                    if (outputItem.function == OutputFunction.SubQuery && outputItem.attributes.subQuery != null && outputItem.attributes.subQuery.queryItem != null)
                    {
                        galrarix.Query.Command.Item subqueryItem = outputItem.attributes.subQuery.queryItem;
                        if (!lcItem._core.product.FindCode(subqueryItem.productCode, out coreProduct))
                        {
                            if (!subqueryItem.productCode.StartsWith("MQ"))
                                return false;
                            if (!lcItem.ProductAdd(subqueryItem.productCode))
                                return false;
                        }
                        if (!this.TableDataSync(lcItem, userSessionID, batchCode, subqueryItem, false))
                            return false;
                        continue;
                    }
                    //Output - ParentDependencies
                    if (outputItem.codePath.Length > 2 && outputItem.codePath.IndexOf("/", 1) >= 0)
                    {
                        string[] xfs = outputItem.codePath.Split('/');
                        for (int l = 1; l < (xfs.Length - 1); l++)
                        {
                            string parentFieldCode = xfs[l];
                            if (parentFieldCode.Contains("*"))
                                parentFieldCode = parentFieldCode.Substring(0, parentFieldCode.IndexOf("*"));
                            galrarix.Query.Command.Item checkQueryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Task, queryItem.productCode, parentFieldCode);
                            if (!this.TableDataSync(lcItem, userSessionID, batchCode, checkQueryItem, false))
                                return false;
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Syncs a registered-query dataset table once for each distinct value of its sub-domain
        /// filter, or once for the whole seed when no such values are found. The sub-domain filter
        /// is the first filter whose code path has no slash. Every sync runs with isRegQueryDataset
        /// set, so TableDataSync takes the registered-query path.
        /// </summary>
        public bool TableDataSyncDataset(Item lcItem, Guid userSessionID, string batchCode, galrarix.Query.Command.Item seedQueryItem)
        {
            //Get Possible sub domain values
            galrarix.Query.Command.FilterItem filterItemSD = null;
            string[] subDomainValues = null;
            foreach (galrarix.Query.Command.FilterItem filterItem in seedQueryItem.filter.items)
            {
                // Any code path containing a slash is a path filter, not the sub-domain filter.
                if (filterItem.codePath.StartsWith("/") || filterItem.codePath.Contains("/"))
                    continue;
                filterItemSD = filterItem;
                // A sub-domain filter without values ends the search with no sub-domain values, so
                // the seed is synced once.
                if (filterItemSD == null || filterItemSD.items.Count <= 0)
                    break;

                // Several values are joined with tabs, dropping blank ones. Then << is removed and
                // the text is split again, so the values A, blank and B give the array A, B.
                if (filterItem.items.Count > 1)
                {
                    string tempX = "";
                    foreach (FilterValue fltVal in filterItem.items)
                    {
                        if (fltVal.value.Trim().Length == 0)
                            continue;
                        if (tempX.Length > 0)
                            tempX += "\t";
                        tempX += fltVal.value.Trim();
                    }
                    subDomainValues = tempX.Replace("<<", "").Split('\t');
                }
                else
                {
                    // A single value is split on | first, otherwise on a comma. A|B,C splits on |
                    // into A and B,C. A value with neither character leaves subDomainValues null.
                    string subDomainValue = galrarix.Query.Library.Filter.GetFilterValue(filterItem, false);
                    if (subDomainValue.Contains("|"))
                        subDomainValues = subDomainValue.Replace("<<", "").Split('|');
                    else if (subDomainValue.Contains(","))
                        subDomainValues = subDomainValue.Replace("<<", "").Split(',');
                }
                break;
            }
            if (subDomainValues != null && subDomainValues.Length > 0)
            {
                // Holds bracketed, lower-cased keys of the values already synced; for the values
                // A, a and B, only A and B are synced.
                string subdomains = "";
                foreach (string subDomainValue in subDomainValues)
                {
                    if (subDomainValue.Trim().Length == 0)
                        continue;
                    if (subdomains.Contains("[" + subDomainValue.ToLower().Trim() + "]"))
                        continue;
                    subdomains += "[" + subDomainValue.ToLower().Trim() + "]";
                    // Each sync works on a clone of the seed. In the clone, the filter with the
                    // sub-domain code path is narrowed to one trimmed value.
                    galrarix.Query.Command.Item syncQueryItem = seedQueryItem.Clone();
                    syncQueryItem.options = seedQueryItem.options;
                    foreach (galrarix.Query.Command.FilterItem filterItem in syncQueryItem.filter.items)
                    {
                        if (filterItem.codePath.Equals(filterItemSD.codePath))
                        {
                            filterItem.items.Clear();
                            filterItem.items.Add(new galrarix.Query.Command.FilterValue(subDomainValue.Trim()));
                            break;
                        }
                    }
                    // The first value that fails stops the loop with false; values synced before
                    // it stay loaded.
                    if (!this.TableDataSync(lcItem, userSessionID, batchCode, syncQueryItem, true))
                        return false;
                }
                return true;
            }
            // With no sub-domain values, the seed is synced once as given.
            return this.TableDataSync(lcItem, userSessionID, batchCode, seedQueryItem, true);
        }
        /// <summary>
        /// Loads one schema table into the item's SQLite cache when its stored TableSyncData says a
        /// reload is due. A load drops and recreates the table, copies the source rows, builds
        /// indexes, then stores fresh TableSyncData on the schema table. Lookup failures, query
        /// failures and exceptions return false.
        /// </summary>
        public bool TableDataSync(Item lcItem, Guid userSessionID, string batchCode, galrarix.Query.Command.Item seedQueryItem, bool isRegQueryDataset)
        {
            try
            {
                galrarix.Schema.Product.Item coreProduct;
                if (!lcItem._core.product.FindCode(seedQueryItem.productCode, out coreProduct))
                    return false;
                galrarix.Schema.Table.Item coreTable;
                if (!coreProduct.table.FindCode(seedQueryItem.tableCode, out coreTable))
                    return false;
                // The very first load has no syncData and always proceeds.
                bool forceRefresh = false;
                TableSyncData syncData = coreTable.LocalCacheDataSyncGet() as TableSyncData;
                if (syncData != null)
                {
                    forceRefresh = false;
                    // The same non-empty batch code and the same query text mean this table was
                    // already loaded for the batch. An empty batch code never skips here.
                    if (batchCode.Length > 0 && syncData.batchCode.Equals(batchCode) && syncData.queryHash.Equals(seedQueryItem.ToString()))
                        return true;
                    // Only plain sellarenlised syncs can skip on time. The else branch forces a
                    // reload for dataset syncs and for non-sellarenlised products.
                    if (!isRegQueryDataset && coreProduct.IsSellarenlisedQueryDB())
                    {
                        // The limit is the current UTC time plus the last load's duration plus
                        // five seconds. After a 3-second load it lies 8 seconds ahead, and this
                        // return happens only when the stored refreshedOn is later than that.
                        DateTime refreshOnLimitSimple = DateTime.UtcNow.AddSeconds(syncData.timeTaken.TotalSeconds + 5);
                        if (syncData.refreshedOn > refreshOnLimitSimple)
                            return true;
                        // Pushing lastModified 30 seconds ahead makes the refresh query below run
                        // at most once per 30 seconds per product. Calls within that window rely
                        // on the stored forceRefresh flag.
                        if (coreProduct.version.lastModified < DateTime.Now)
                        {
                            coreProduct.version.lastModified = DateTime.Now.AddSeconds(30);
                            galrarix.SellarenlisedQuery.Database.Item dbItem = coreProduct.SellarenlisedQueryDbGet() as galrarix.SellarenlisedQuery.Database.Item;
                            // Reads the refresh-end time of every table from the product's
                            // properties table. SYS-TB- is seven characters long, so SQL Server's
                            // Substring from position 8 for 32 characters returns the text after
                            // the prefix, which Guid.Parse reads as a table ID.
                            string refreshSQL = "select Substring([Code],8,32),[ValueDateTime] from " + dbItem.DatabaseNameGet() + ".[dbo].[mdProperties] WITH(NOLOCK) where [Code] like 'SYS-TB-%-RefreshEnd'";
                            try
                            {
                                object[] rows;
                                // Runs under the list's own session. A failed query changes no
                                // flags, and a row that fails to parse ends the loop, because the
                                // exception is swallowed.
                                if (this._gateway.query.SqlQueryToArray(this._userSessionID, seedQueryItem.serviceCode, coreProduct.code, refreshSQL, out errorMessage, out rows))
                                {
                                    foreach (object[] row in rows)
                                    {
                                        Guid tableID = Guid.Parse(row[0].ToString());
                                        DateTime tableRefreshedOn = galrarix.Library.Data.ValDateTime(row[1]);
                                        galrarix.Schema.Table.Item refreshTable;
                                        if (coreProduct.table.FindID(tableID, out refreshTable))
                                        {
                                            TableSyncData refreshSyncData = refreshTable.LocalCacheDataSyncGet() as TableSyncData;
                                            // Flags every cached table whose source was refreshed
                                            // after its last load, not only this one, so those
                                            // tables reload on their next sync. Tables that were
                                            // never loaded have no sync data and are skipped.
                                            if (refreshSyncData != null && tableRefreshedOn > refreshSyncData.refreshedOn)
                                            {
                                                refreshSyncData.forceRefresh = true;
                                                if (coreTable.ID.Equals(refreshTable.ID))
                                                    forceRefresh = true;
                                            }
                                        }
                                    }
                                }
                            }
                            catch { }
                        }
                    }
                    else
                        forceRefresh = true;
                    // Reloads when this check found a newer source refresh or an earlier check
                    // flagged the table.
                    if (!forceRefresh && !syncData.forceRefresh)
                        return true;
                }
                // Marks the start of the load; the elapsed time becomes timeTaken for the next
                // call's limit.
                DateTime timeStart = DateTime.Now;
                // The flag is cleared before loading, so only a newer refresh seen later sets it
                // again.
                if (syncData != null)
                    syncData.forceRefresh = false;
                string tableSqlCreate = "";
                string tableSqlKeys = "";
                // Task query that feeds rows into the cache. The sellarenlised branch adds one
                // output per kept column; the other branch replaces this query with a clone of the
                // seed.
                galrarix.Query.Command.Item queryItemSync = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Task, seedQueryItem.serviceCode, seedQueryItem.productCode, seedQueryItem.tableCode);
                if (seedQueryItem.filter.items.Count == 0)
                {
                    foreach (galrarix.Query.Command.FilterItem filterItem in seedQueryItem.filter.items)
                    {
                        if (!filterItem.codePath.Contains("/"))
                        {
                            queryItemSync.filter.Add(filterItem);
                            break;
                        }
                    }
                }
                // Holds the 1-based column positions of Boolean and Date columns, each stored
                // between tab characters so that a test for 1 cannot match inside 12 in the insert
                // loop.
                string columnListInt = "";
                bool containsInt = false;
                string columnListDate = "";
                bool containsDate = false;
                int fieldIndex = 0;
                RegisteredQueryItem registeredQueryItem = null;
                // Sellarenlised path: columns come from the table schema. Fields with the system
                // prefixes are left out except slmqs_id. Each kept field is also added as an
                // output, so the column order matches the order of the fetched cells.
                if (!isRegQueryDataset && coreProduct.IsSellarenlisedQueryDB())
                {
                    foreach (galrarix.Schema.Field.Item coreField in coreTable.field.items)
                    {
                        if (!coreField.visible || coreField.category != Field.Category.Field)
                            continue;
                        if ((coreField.code.StartsWith("slmqs_") || coreField.code.StartsWith("slmqv_")) && !coreField.code.StartsWith("slmqs_id"))
                            continue;
                        if (tableSqlCreate.Length > 0)
                            tableSqlCreate += ",\r\n";
                        string fieldName = coreField.sql.name;
                        string fieldType = "TEXT";
                        // The Boolean, Date, GUID and Integer checks come before the Number base
                        // check, so integers become INTEGER while other numeric fields become
                        // REAL. Fields with a time base become DATETIME.
                        if (coreField.dataType == Field.CalDataType.Boolean)
                            fieldType = "INTEGER";
                        else if (coreField.dataType == Field.CalDataType.Date)
                            fieldType = "DATE";
                        else if (coreField.dataTypeBase == Field.CalDataTypeBase.Time)
                            fieldType = "DATETIME";
                        else if (coreField.dataType == Field.CalDataType.GUID)
                            fieldType = "TEXT(36)";
                        else if (coreField.dataType == Field.CalDataType.BinaryDocument)
                            fieldType = "TEXT";
                        else if (coreField.dataType == Field.CalDataType.Integer)
                            fieldType = "INTEGER";
                        else if (coreField.dataTypeBase == Field.CalDataTypeBase.Number)
                            fieldType = "REAL";
                        else if (coreField.dataType == Field.CalDataType.String)
                        {
                            // A SQL length from 1 to 3999 is kept, so 50 gives TEXT(50); a length
                            // of zero, or 4000 and above, gives plain TEXT.
                            if (coreField.sql.length > 0 && coreField.sql.length < 4000)
                                fieldType = "TEXT(" + coreField.sql.length.ToString() + ")";
                            else
                                fieldType = "TEXT";
                        }
                        tableSqlCreate += fieldName + " " + fieldType + " NULL";
                        fieldIndex++;
                        // Records Boolean and Date positions, which the insert loop uses to format
                        // cell values.
                        if (coreField.dataType == Field.CalDataType.Boolean)
                        {
                            columnListInt += "\t" + fieldIndex.ToString() + "\t";
                            containsInt = true;
                        }
                        if (coreField.dataType == Field.CalDataType.Date)
                        {
                            columnListDate += "\t" + fieldIndex.ToString() + "\t";
                            containsDate = true;
                        }
                        queryItemSync.output.Add(new galrarix.Query.Command.OutputItem("/" + coreField.code));
                    }
                }
                else
                {
                    // With no outputs, every visible field not suppressed for output is added to
                    // the seed itself, so the caller's query item gains these outputs.
                    if (seedQueryItem.output.items.Count == 0)
                    {
                        foreach (galrarix.Schema.Field.Item coreField in coreTable.field.items)
                        {
                            if (coreField.visible && coreField.category == Field.Category.Field && coreField.behaviour.output.restrict != Field.OutputRestrictions.Suppress)
                                seedQueryItem.output.Add(new galrarix.Query.Command.OutputItem("/" + coreField.code));
                        }
                    }
                    // Validation may replace seedQueryItem through ref. A failed validation
                    // returns false before the cache is touched.
                    if (!this._gateway.query.Validate(userSessionID, ref seedQueryItem, galrarix.Query.ValidLevel.All, galrarix.Query.ValidDetails.None))
                        return false;
                    string outputCodePathList = "";
                    fieldIndex = 0;
                    // Each distinct output becomes a column. The dedup key is the code path, or
                    // the name for outputs without a function. The column name is always the code
                    // path with its first slash removed, so /amount becomes [amount].
                    foreach (OutputItem outputItem in seedQueryItem.output.items)
                    {
                        string outputCodePath = outputItem.codePath;
                        if (outputItem.function == OutputFunction.None)
                            outputCodePath = outputItem.name;
                        if (outputCodePathList.Contains("[" + outputCodePath + "]"))
                            continue;
                        outputCodePathList += "[" + outputCodePath + "]";
                        string fieldNameX = "[" + galrarix.Library.Strings.ReplaceFirst(outputItem.codePath, "/", "") + "]";
                        Field.CalDataType fieldDataType = galrarix.Query.Library.Output.GetDataType(outputItem);
                        fieldIndex++;
                        string fieldType = "TEXT";
                        if (fieldDataType == Field.CalDataType.Boolean)
                        {
                            fieldType = "INTEGER";
                            columnListInt += "\t" + fieldIndex.ToString() + "\t";
                            containsInt = true;
                        }
                        else if (fieldDataType == Field.CalDataType.Date)
                        {
                            fieldType = "DATE";
                            columnListDate += "\t" + fieldIndex.ToString() + "\t";
                            containsDate = true;
                        }
                        else if (fieldDataType == Field.CalDataType.DateTime)
                            fieldType = "DATETIME";
                        else if (fieldDataType == Field.CalDataType.GUID)
                            fieldType = "TEXT(36)";
                        else if (fieldDataType == Field.CalDataType.BinaryDocument)
                            fieldType = "TEXT";
                        else if (fieldDataType == Field.CalDataType.Integer)
                            fieldType = "INTEGER";
                        else if (fieldDataType == Field.CalDataType.Decimal)
                            fieldType = "REAL";
                        else if (fieldDataType == Field.CalDataType.String)
                        {
                            // String lengths follow the same 1 to 3999 rule as in the branch
                            // above.
                            int fieldLength = galrarix.Query.Library.Output.GetDataLength(outputItem);
                            if (fieldLength > 0 && fieldLength < 4000)
                                fieldType = "TEXT(" + fieldLength.ToString() + ")";
                            else
                                fieldType = "TEXT";
                        }
                        if (tableSqlCreate.Length > 0)
                            tableSqlCreate += ",\r\n";
                        tableSqlCreate += fieldNameX + " " + fieldType + " NULL";
                    }
                    // The rows come from a copy of the validated seed, so the fetched cells follow
                    // its outputs.
                    queryItemSync = seedQueryItem.Clone(false);
                    // Reuses a matching registered query or registers a new one. Its code and
                    // output list drive the table name and the fallback index below.
                    if (!this.registeredQueries.Find(seedQueryItem, true, out registeredQueryItem))
                    {
                        registeredQueryItem = new RegisteredQueryItem(lcItem.serviceCode, seedQueryItem, coreTable);
                        this.registeredQueries.items.Add(registeredQueryItem);
                    }
                }
                string tableSqlName = coreTable.sql.name;
                // The dataset-code placeholder in the table name is replaced by the registered
                // query's code, which gives each dataset its own table.
                if (tableSqlName.Contains("{?Filter[1]./__sysFldRegQueryDatasetCode!}"))
                    tableSqlName = tableSqlName.Replace("{?Filter[1]./__sysFldRegQueryDatasetCode!}", registeredQueryItem.code);
                // Any remaining braces are resolved against the product, table and seed under the
                // list's session.
                if (tableSqlName.Contains("{"))
                    new galrarix.Library.Resolver(_userSessionID, coreProduct, coreTable, seedQueryItem).Parse(ref tableSqlName);
                bool useSellarenlisedSync = false;
                DateTime refreshedOn = DateTime.UtcNow;
                if (coreProduct.IsSellarenlisedQueryDB() && !isRegQueryDataset)
                {
                    useSellarenlisedSync = true;
                    galrarix.SellarenlisedQuery.Database.Item dbItem = coreProduct.SellarenlisedQueryDbGet() as galrarix.SellarenlisedQuery.Database.Item;
                    galrarix.SellarenlisedQuery.Table.Item dbTable;
                    // Index names are prefixed with IX_, the database code and the table code.
                    // Each statement is added only if the same text is not already in
                    // tableSqlKeys.
                    string indexPrefix = "IX_" + dbItem.code + "_" + coreTable.code + "_";
                    if (dbItem.tables.Find(seedQueryItem.tableCode, out dbTable))
                    {
                        // One index for each index declared on the source table's data model.
                        foreach (galrarix.SellarenlisedQuery.Table.TableIndexItem dbTableIndex in dbTable.dataModel.tableIndexes)
                        {
                            string indexSQL = "CREATE INDEX IF NOT EXISTS " + indexPrefix + dbTableIndex.name + " ON " + tableSqlName + " (" + dbTableIndex.columns + ")\r\nGO\r\n";
                            if (!tableSqlKeys.Contains(indexSQL))
                                tableSqlKeys += indexSQL;
                        }
                        string columnList = "";
                        // Builds a default index in sort order. For each sort level from 1 to 8,
                        // the first visible output of the source table's seed with that absolute
                        // sort adds its column, so outputs sorted -1 on A and 2 on B give A,B. A
                        // field missing from the schema ends the search at that level.
                        // Expression-like columns, or ones already listed, pass to the next
                        // output.
                        for (int fieldSort = 1; fieldSort < 9; fieldSort++)
                        {
                            foreach (galrarix.Query.Command.OutputItem outputItem in dbTable.seed.queryItem.output.items)
                            {
                                if (!outputItem.hidden && Math.Abs(outputItem.sort) == fieldSort)
                                {
                                    galrarix.Schema.Field.Item coreField;
                                    if (!coreTable.field.FindCode(outputItem.name, out coreField))
                                        break;
                                    if (coreField.sql.name.Contains("{") || coreField.sql.name.Contains("(") || coreField.sql.name.Contains("+") || columnList.Contains(coreField.sql.name))
                                        continue;
                                    if (columnList.Length > 0)
                                        columnList += ",";
                                    columnList += coreField.sql.name;
                                    break;
                                }
                            }
                        }
                        if (columnList.Length > 0)
                        {
                            string indexSQL = "CREATE INDEX IF NOT EXISTS " + indexPrefix + "DEFAULT ON " + tableSqlName + " (" + columnList + ")\r\nGO\r\n";
                            if (!tableSqlKeys.Contains(indexSQL))
                                tableSqlKeys += indexSQL;
                        }
                        // Used only when no declared or sort-based index exists. It takes up to
                        // three plain columns from the seed outputs, skipping expressions,
                        // decimals, binaries, and strings with no length or a length over 100.
                        if (tableSqlKeys.Length == 0)
                        {
                            columnList = "";
                            int indexCount = 0;
                            foreach (galrarix.Query.Command.OutputItem outputItem in dbTable.seed.queryItem.output.items)
                            {
                                if (outputItem.hidden)
                                    continue;

                                galrarix.Schema.Field.Item coreField;
                                if (indexCount > 3 || !coreTable.field.FindCode(outputItem.name, out coreField))
                                    continue;
                                if (coreField.sql.name.Contains("{") || coreField.sql.name.Contains("(") || coreField.sql.name.Contains("+") ||
                                    coreField.dataType == Field.CalDataType.Decimal ||
                                    coreField.dataType == Field.CalDataType.BinaryPicture || coreField.dataType == Field.CalDataType.BinaryDocument ||
                                    coreField.dataTypeBase == Field.CalDataTypeBase.Binary ||
                                    ( coreField.dataTypeBase == Field.CalDataTypeBase.String && ( coreField.sql.length <= 0 || coreField.sql.length > 100 ) ) ||
                                    columnList.Contains(coreField.sql.name)
                                )
                                    continue;
                                if (columnList.Length > 0)
                                    columnList += ",";
                                columnList += coreField.sql.name;
                                indexCount ++;
                                if (indexCount >= 3)
                                    break;
                            }
                            if (columnList.Length > 0)
                            {
                                string indexSQL = "CREATE INDEX IF NOT EXISTS " + indexPrefix + "DEFAULT_AUTO ON " + tableSqlName + " (" + columnList + ")\r\nGO\r\n";
                                if (!tableSqlKeys.Contains(indexSQL))
                                    tableSqlKeys += indexSQL;
                            }
                        }
                    }
                }
                else
                {
                    string indexPrefix = ("IX_" + tableSqlName.Replace(" /*SL-LocalCacheDataset*/","").Replace("[","").Replace("]","")).Replace("__","_");
                    string columnList = "";
                    // The same sort-order walk, over the seed's outputs. An output whose path is
                    // not a schema field is indexed by its bracketed column name, as created
                    // above.
                    for (int fieldSort = 1; fieldSort < 9; fieldSort++)
                    {
                        foreach (galrarix.Query.Command.OutputItem outputItem in seedQueryItem.output.items)
                        {
                            if (outputItem.hidden)
                                continue;

                            if (Math.Abs(outputItem.sort) == fieldSort)
                            {
                                galrarix.Schema.Field.Item coreField;
                                if (coreTable.field.FindCode(galrarix.Library.Strings.ReplaceFirst(outputItem.codePath,"/",""), out coreField))
                                {
                                    if (coreField.sql.name.Contains("{") || coreField.sql.name.Contains("(") || coreField.sql.name.Contains("+") || columnList.Contains(coreField.sql.name))
                                        continue;
                                    if (columnList.Length > 0)
                                        columnList += ",";
                                    columnList += coreField.sql.name;
                                    break;
                                }
                                else
                                {
                                    string indexColumn = "[" + galrarix.Library.Strings.ReplaceFirst(outputItem.codePath, "/", "") + "]";
                                    if (!columnList.Contains(indexColumn))
                                    {
                                        if (columnList.Length > 0)
                                            columnList += ",";
                                        columnList += indexColumn;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    if (columnList.Length > 0)
                    {
                        string indexSQL = "CREATE INDEX IF NOT EXISTS [" + indexPrefix + "_DEFAULT] ON " + tableSqlName + " (" + columnList + ")\r\nGO\r\n";
                        if (!tableSqlKeys.Contains(indexSQL))
                            tableSqlKeys += indexSQL;
                    }
                    // Fallback over schema fields, limited to those the registered query outputs,
                    // with the same exclusions and the same three-column cap.
                    if (tableSqlKeys.Length == 0)
                    {
                        columnList = "";
                        int indexCount = 0;
                        foreach (galrarix.Schema.Field.Item coreField in coreTable.field.items)
                        {
                            if (!coreField.visible)
                                continue;
                            if (indexCount > 3)
                                break;
                            if (coreField.sql.name.Contains("{") || coreField.sql.name.Contains("(") || coreField.sql.name.Contains("+") ||
                                coreField.dataType == Field.CalDataType.Decimal ||
                                coreField.dataType == Field.CalDataType.BinaryPicture || coreField.dataType == Field.CalDataType.BinaryDocument ||
                                coreField.dataTypeBase == Field.CalDataTypeBase.Binary ||
                                ( coreField.dataTypeBase == Field.CalDataTypeBase.String && ( coreField.sql.length <= 0 || coreField.sql.length > 100 ) ) ||
                                columnList.Contains(coreField.sql.name) ||
                                !registeredQueryItem.outputCodePathList.Contains("[/" + coreField.code + "]")
                            )
                                continue;
                            if (columnList.Length > 0)
                                columnList += ",";
                            columnList += coreField.sql.name;
                            indexCount ++;
                            if (indexCount >= 3)
                                break;
                        }
                        if (columnList.Length > 0)
                        {
                            string indexSQL = "CREATE INDEX IF NOT EXISTS [" + indexPrefix + "_DEFAULT_AUTO] ON " + tableSqlName + " (" + columnList + ")\r\nGO\r\n";
                            if (!tableSqlKeys.Contains(indexSQL))
                                tableSqlKeys += indexSQL;
                        }
                    }
                }
                // Every load drops and recreates the table, so rows from a previous load never mix
                // with the new ones.
                tableSqlCreate = "DROP TABLE IF EXISTS " + tableSqlName + "\r\nGO\r\n" + "CREATE TABLE " + tableSqlName + "(\r\n" + tableSqlCreate + ")\r\n";
                // SQLite settings are added only before the item's first table load: a page cache
                // of about 20 MB (a negative cache_size is in KiB), write-ahead logging, normal
                // syncing and 4096-byte pages.
                if (!lcItem.doneSetup)
                {
                    lcItem.doneSetup = true;
                    tableSqlCreate = "PRAGMA cache_size = -20000;\r\nGO\r\nPRAGMA journal_mode=WAL;\r\nGO\r\nPRAGMA synchronous=NORMAL;\r\nGO\r\nPRAGMA locking_mode=NORMAL;\r\nGO\r\nPRAGMA page_size=4096;\r\nGO\r\n" + tableSqlCreate;
                }
                // Index statements drop the dataset marker comment that the table name carries.
                tableSqlKeys = tableSqlKeys.Replace(" /*SL-LocalCacheDataset*/","");
                using (SQLiteConnection sqlCacheConnection = new SQLiteConnection(lcItem.connectionString))
                {
                    sqlCacheConnection.Open();
                    // The script is split on GO and each piece runs on its own; a failing
                    // statement is ignored and the next one still runs.
                    foreach (Object sql in galrarix.Library.Strings.SqlSplit(tableSqlCreate, "GO"))
                    {
                        if (galrarix.Library.Strings.GroomWhiteSpace(sql.ToString()).Length == 0)
                            continue;
                        using (SQLiteCommand sqlCreateTable = new SQLiteCommand(sql.ToString(), sqlCacheConnection))
                        {
                            try
                            {
                                sqlCreateTable.ExecuteNonQuery();
                            }
                            catch
                            {
                            }
                        }
                    }
                    // Rows go in as multi-row INSERT statements of up to 100 rows each.
                    string tableSqlInsert = "INSERT INTO " + tableSqlName + " VALUES\r\n";
                    StringBuilder sqlInsertStatement = new StringBuilder(60000);
                    int fldIndex = 0;
                    int rowIndex = 0;
                    string value2 = "";
                    Results queryResults;
                    // Results arrive in blocks. If the query fails to start, the transfer is
                    // closed and false is returned, leaving the new table empty.
                    if (!this._gateway.query._Execute(userSessionID, queryItemSync, false, out queryResults))
                    {
                        this._gateway.query.TransferClose(this._userSessionID, queryItemSync, queryResults);
                        return false;
                    }
                    do
                    {
                        // Each block starts a fresh statement, and after a mid-block flush the
                        // header is added again before the next row.
                        sqlInsertStatement.Append(tableSqlInsert);
                        for (int rowNo = 0; rowNo < queryResults.row.items.Count; rowNo++)
                        {
                            rowIndex++;
                            fldIndex = 0;
                            //Build Insert Strings
                            RowItem rowItem = queryResults.row.items[rowNo];
                            if (sqlInsertStatement.Length == 0)
                                sqlInsertStatement.Append(tableSqlInsert);
                            // rowIndex counts the rows in the current statement, so every row
                            // after the first gets a comma separator.
                            if (rowIndex > 1)
                                sqlInsertStatement.Append(",\n");
                            sqlInsertStatement.Append("(");
                            foreach (CellItem cell in rowItem.cell)
                            {
                                fldIndex += 1;
                                if (fldIndex > 1)
                                    sqlInsertStatement.Append(",");
                                if (cell.value == null || cell.value == DBNull.Value)
                                    sqlInsertStatement.Append("NULL");
                                else if (cell.value is String)
                                {
                                    // Strings of length 7 or 8 in Boolean columns are rewritten.
                                    // For length 8 all slashes go, so 12/34/56 gives 123456; for
                                    // length 7 the fifth character becomes 0, so 1234/56 gives
                                    // 1234056. The result is written unquoted when it is all
                                    // digits and quoted otherwise.
                                    if (containsInt)
                                    {
                                        value2 = (string)cell.value;
                                        if (value2.Length == 8 || value2.Length == 7)
                                        {
                                            if (columnListInt.Contains("\t" + fldIndex.ToString() + "\t"))
                                            {
                                                if (value2.Length == 8)
                                                    sqlInsertStatement.Append(SqlDigitsOrChar(value2.Replace("/", "")));
                                                else
                                                    sqlInsertStatement.Append(SqlDigitsOrChar(value2.Substring(0, 4) + "0" + value2.Substring(5, 2)));
                                            }
                                            else
                                                sqlInsertStatement.Append(galrarix.Library.Data.SqlChar(value2));
                                        }
                                        else
                                            sqlInsertStatement.Append(galrarix.Library.Data.SqlChar(cell.value));
                                    }
                                    else
                                        sqlInsertStatement.Append(galrarix.Library.Data.SqlChar(cell.value));
                                }
                                else if (cell.value is DateTime)
                                {
                                    // DateTime cells in Date columns are written as dates; all
                                    // others are written as date-times.
                                    if (containsDate)
                                    {
                                        if (columnListDate.Contains("\t" + fldIndex.ToString() + "\t"))
                                            sqlInsertStatement.Append(galrarix.Library.Data.SqlDate(cell.value));
                                        else
                                            sqlInsertStatement.Append(galrarix.Library.Data.SqlDateTime(cell.value));
                                    }
                                    else
                                        sqlInsertStatement.Append(galrarix.Library.Data.SqlDateTime(cell.value));
                                }
                                else if (cell.value is Int32 || cell.value is Int64)
                                    sqlInsertStatement.Append(galrarix.Library.Data.SqlInt(cell.value));
                                else if (cell.value is decimal || cell.value is double || cell.value is float)
                                    sqlInsertStatement.Append(galrarix.Library.Data.SqlNum(cell.value));
                                else
                                    sqlInsertStatement.Append(galrarix.Library.Data.SqlChar(cell.value));
                            }
                            sqlInsertStatement.Append(")");
                            // At 100 rows the statement is executed and cleared. Errors are
                            // ignored, so a batch that fails loses its rows without stopping the
                            // load.
                            if (rowIndex >= 100)
                            {
                                using (SQLiteCommand sqlInsertRows = new SQLiteCommand(sqlInsertStatement.ToString(), sqlCacheConnection))
                                {
                                    try
                                    {
                                        sqlInsertRows.ExecuteNonQuery();
                                    }
                                    catch
                                    {
                                    }
                                }
                                rowIndex = 0;
                                sqlInsertStatement.Clear();
                            }
                        }
                        // Flushes the block's remaining rows before the next block is fetched.
                        if (sqlInsertStatement.Length > 0)
                        {
                            using (SQLiteCommand sqlInsertRows = new SQLiteCommand(sqlInsertStatement.ToString(), sqlCacheConnection))
                            {
                                try
                                {
                                    sqlInsertRows.ExecuteNonQuery();
                                }
                                catch
                                {
                                }
                            }
                            rowIndex = 0;
                            sqlInsertStatement.Clear();
                        }
                    }
                    while (this._gateway.query.TransferNextBlock(userSessionID, queryItemSync, ref queryResults));
                    // Indexes are built after all rows are in.
                    if (tableSqlKeys.Length > 0)
                    {
                        foreach (Object sql in galrarix.Library.Strings.SqlSplit(tableSqlKeys, "GO"))
                        {
                            if (galrarix.Library.Strings.GroomWhiteSpace(sql.ToString()).Length == 0)
                                continue;
                            using (SQLiteCommand sqlCreateIndex = new SQLiteCommand(sql.ToString(), sqlCacheConnection))
                            {
                                try
                                {
                                    sqlCreateIndex.ExecuteNonQuery();
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    DateTime timeEnd = DateTime.Now;
                    TimeSpan timesSpan = timeEnd.Subtract(timeStart);
                    refreshedOn = DateTime.UtcNow;
                    // Stores the UTC load time, batch code, query text and duration on the schema
                    // table for the next call's checks.
                    syncData = new TableSyncData(useSellarenlisedSync, refreshedOn, batchCode, seedQueryItem.ToString(), timesSpan);
                    coreTable.LocalCacheDataSyncSet(syncData);
                    return true;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Writes the value unquoted when it is a non-empty run of ASCII digits, such as 123456.
        /// Anything else, including an empty string, goes through SqlChar.
        /// </summary>
        private static string SqlDigitsOrChar(string value)
        {
            if (value.Length == 0)
                return galrarix.Library.Data.SqlChar(value);
            foreach (char c in value)
            {
                if (c < '0' || c > '9')
                    return galrarix.Library.Data.SqlChar(value);
            }
            return value;
        }
    }
}
