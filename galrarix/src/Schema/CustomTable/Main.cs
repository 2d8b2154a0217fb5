/*
 * Keeps user-defined tables as XML setting records and injects them at run time into a product's
 * in-memory table list, server-side process modules and table hierarchy. ListGet reads every
 * record matching the wildcard key and binds each item to its product's table storage and modules.
 * Update and Remove write or delete one record, and Remove also takes the runtime copy out.
 * RuntimeTableUpdate drops any injected copy flagged "_customTable" and, unless removing or
 * disabled, re-adds the table, its event modules through RuntimeTableUpdateEvent, and a hierarchy
 * node. CreateBase and _CreateBaseMdx build a new table schema from the first row that the user's
 * SQL or MDX returns.
 */
using System;

namespace galrarix.Schema.CustomTable
{
    public class Main
    {
        /// <summary>
        /// Set only by the constructor. Every method reaches the settings store, the product list
        /// and the product connections through it, so the class cannot work before construction.
        /// </summary>
        private galrarix.Core  _core = null;

        public Main(Core core)
        {
            _core = core;
        }

        #region _____DATABASE___________________________________________________________
        /// <summary>
        /// Builds the settings key for one item from its product code, dependency order and code.
        /// For example, product "P1", order 3 and code "Sales" give
        /// "Custom.Table.P1.3.Sales.Schema". Update writes under this key and Remove deletes under
        /// it, so Remove finds a record only when these three values match the ones used when it
        /// was written.
        /// </summary>
        public string GetPropertyKey(galrarix.Schema.CustomTable.Item customTableItem)
        {
            return "Custom.Table." + customTableItem.productCode + "." + customTableItem.dependencyOrder.ToString() + "." + customTableItem.code + ".Schema";
        }
        /// <summary>
        /// Pattern form of the key, passed to FindLike in ListGet. The "%" replaces the product,
        /// order and code segments, so one lookup can return the records of every product.
        /// </summary>
        public string GetPropertyKey()
        {
            return "Custom.Table.%.Schema";
        }
        public bool ListGet(out List list,out string errorMessage)
        {
            // The prefix is set first so each failure path only appends its reason. It is cleared
            // to an empty string only on success.
            errorMessage = "Custom Table ListGet error: ";
            // The list is created before the try, so callers always get a non-null list, even when
            // false is returned.
            list = new List();
            try
            {
                galrarix.Server.Settings.List settings = _core.server.settings.FindLike(GetPropertyKey());
                // A null result from the settings store counts as a failure of the whole call. A
                // non-null result with no items falls through and returns an empty list with true.
                if (settings == null)
                {
                    errorMessage += "database FindLike failed";
                    return false;
                }
                foreach (galrarix.Server.Settings.Item setting in settings.items)
                {
                    try
                    {
                        Item customTableItem = new Item();
                        try
                        {
                            // SerializeStringRead returns a new item that replaces the empty
                            // placeholder created above.
                            customTableItem = customTableItem.SerializeStringRead(setting.value.ToString());
                        } 
                        catch(Exception ex)
                        {
                            // A record that cannot be deserialised is still listed, as a
                            // placeholder built from the setting's code and a text starting
                            // "!Broken Database Record" plus the exception message. This lets the
                            // caller show and delete the bad record instead of losing it silently.
                            customTableItem = new Item(setting.code, setting.code, "!Broken Database Record " + ex.Message,"","");
                        }
                        galrarix.Schema.Product.Item productItem;
                        // This lookup is fuzzy, unlike the exact FindCode used everywhere else in
                        // this class. When no product matches, the item is still added to the
                        // list, but without table sync or module binding.
                        if (_core.product.FindCodeFuzzy(customTableItem.productCode, out productItem))
                        {
                            //Sync the fields with the product item table storage so that row processing can work
                            customTableItem.tableItem.Sync(productItem.table);

                            // The four event modules that RuntimeTableUpdateEvent later puts in
                            // the Custom category take the parent of the product's SystemOnStartup
                            // module. If that category is not found, the exception goes to the
                            // inner catch and this record is left out of the list.
                            customTableItem.onEventPostProcess.parent = productItem.processServerSide.FindEventCategory(galrarix.Schema.Process.Module.ModCategory.SystemOnStartup).module.parent;
                            customTableItem.onEventPreProcess.parent = customTableItem.onEventPostProcess.parent;
                            customTableItem.onEventTableInit.parent = customTableItem.onEventPostProcess.parent;
                            customTableItem.onEventOther.parent = customTableItem.onEventPostProcess.parent;
                            // Each call binds the table's process and writeback event slots whose
                            // stored ID equals the given module. This happens first for the item's
                            // own event modules and then, in the loop below, for the product's
                            // server-side modules. A later match for the same slot overwrites an
                            // earlier one.
                            RuntimeTableProcessSync(customTableItem,customTableItem.onEventStartUp);
                            RuntimeTableProcessSync(customTableItem, customTableItem.onEventUserLogon);
                            RuntimeTableProcessSync(customTableItem, customTableItem.onEventUserLogoff);
                            RuntimeTableProcessSync(customTableItem, customTableItem.onEventTableInit);
                            RuntimeTableProcessSync(customTableItem, customTableItem.onEventPreProcess);
                            RuntimeTableProcessSync(customTableItem, customTableItem.onEventPostProcess);
                            RuntimeTableProcessSync(customTableItem, customTableItem.onEventOther);

                            // Lets slots that reference shared product modules, and not the item's
                            // own modules, resolve to live module objects.
                            foreach (galrarix.Schema.Process.Module module in productItem.processServerSide.modules)
                            {
                                RuntimeTableProcessSync(customTableItem, module);
                            }
                        } //FindCode

                        // The empty catch that follows limits any failure to this one record; the
                        // rest of the records are still listed.
                        list.Add(customTableItem);
                    }
                    catch { }
                }//foreach
                // Sorts with the default comparer of the item type, so the order does not depend
                // on the order of the stored records.
                list.items.Sort();

                errorMessage = "";
                return true;
            }
            catch (Exception ex)
            {
                errorMessage += ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Serialises the whole item to XML and writes it under its key. It does not touch the
        /// runtime tables, so the caller must call RuntimeTableUpdate to make a change live. An
        /// exception is logged and turned into false.
        /// </summary>
        public bool Update(Item customTableItem)
        {
            try
            {
                string xmlSerialized = galrarix.Library.Serialize.XmlStringWrite(customTableItem);
                galrarix.Server.Settings.Item dbSetting = new galrarix.Server.Settings.Item(GetPropertyKey(customTableItem), xmlSerialized);
                return _core.server.settings.Update(dbSetting, true);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Deletes the stored record and then removes the runtime copy with removeMode true.
        /// </summary>
        public bool Remove(galrarix.Schema.CustomTable.Item customTableItem)
        {
            try
            {
              bool success = _core.server.settings.Remove(GetPropertyKey(customTableItem));

                string errorMessage;
                // The status and message of the runtime removal are discarded, so the return value
                // reflects only the deletion from the settings store.
                RuntimeTableUpdate(customTableItem, true,out errorMessage);

                return success;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }
        #endregion
      
        /// <summary>
        /// Checks a proposed table code against one product before saving. An unknown product gives
        /// InvalidProduct. A code that no table uses, or that an injected custom table already
        /// uses, gives None. Any other table with that code gives TableCodeInUse, because
        /// RuntimeTableUpdate can replace only tables flagged "_customTable".
        /// </summary>
        public Status Validate(string productCode,string tableCode,out string errorMessage)
        {
            try
            {
                errorMessage = "";
                galrarix.Schema.Product.Item productItem;
                if (_core.product.FindCode(productCode, out productItem) == false)
                {
                    errorMessage = "Invalid Product " + productCode;
                    return Status.InvalidProduct;
                }
                galrarix.Schema.Table.Item tableItem = null;

                productItem.table.FindCode(tableCode, true, out tableItem);

                // The "_customTable" comment is the only marker that separates injected tables
                // from native ones. It is set at injection time in RuntimeTableUpdate.
                if (tableItem != null && tableItem.comment.Equals("_customTable") == false)
                {
                    errorMessage = "This Table Code '" + tableCode + " is already in use. Please change to another code";
                    return Status.TableCodeInUse;
                }
                return Status.None;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return Status.Error;
            }
        }
        /// <summary>
        /// Binds a module into the six event slots of the custom table (four process events, two
        /// writeback events) wherever the slot's stored ID equals the module's ID. One module may
        /// fill several slots. A disabled module, or one with an empty hierarchy, is skipped, so a
        /// slot keeps whatever module it held before.
        /// </summary>
        public void RuntimeTableProcessSync(galrarix.Schema.CustomTable.Item customTableItem,galrarix.Schema.Process.Module module)
        {
            if (module.enabled && module.hierarchy.nodes.Count > 0)
            {
                if (customTableItem.tableItem.processEvents.onInitialiseGlobal.ID.Equals(module.ID))
                    customTableItem.tableItem.processEvents.onInitialiseGlobal.module = module;

                if (customTableItem.tableItem.processEvents.onInitialiseUser.ID.Equals(module.ID))
                    customTableItem.tableItem.processEvents.onInitialiseUser.module = module;

                if (customTableItem.tableItem.processEvents.onTablePreProcess.ID.Equals(module.ID))
                    customTableItem.tableItem.processEvents.onTablePreProcess.module = module;

                if (customTableItem.tableItem.processEvents.onTablePostProcess.ID.Equals(module.ID))
                    customTableItem.tableItem.processEvents.onTablePostProcess.module = module;

                if (customTableItem.tableItem.writeback.onPreProcess.ID.Equals(module.ID))
                    customTableItem.tableItem.writeback.onPreProcess.module = module;

                if (customTableItem.tableItem.writeback.onPostProcess.ID.Equals(module.ID))
                    customTableItem.tableItem.writeback.onPostProcess.module = module;
            }
        }
        /// <summary>
        /// Runtime inject or remove a custom table into the core.product table and the hierarchy of the product folder
        /// </summary>
        /// <param name="customTableItem"></param>
        /// <param name="removeMode"> true then table will be removed from core</param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public Status RuntimeTableUpdate(galrarix.Schema.CustomTable.Item customTableItem,bool removeMode, out string errorMessage)
        {
            // The message starts empty, so callers get "" for every None result, including the
            // early returns inside the lock.
            errorMessage = "";
            try
            {
                galrarix.Schema.Product.Item productItem;
                // Exact product lookup. A product that ListGet matched only fuzzily is rejected
                // here with InvalidProduct.
                if (_core.product.FindCode(customTableItem.productCode, out productItem) == false)
                {
                    errorMessage = "Invalid Product " + customTableItem.productCode;
                    return Status.InvalidProduct;
                }
                //Lock this product so that this core.table can be updated safety
                lock (productItem)
                {
                    //TABLE
                    galrarix.Schema.Table.Item tableItem = null;
                    // Looks up by tableCode. ListGet and
                    // RuntimeTableOnTheFlySyncWhenTableOrCodePathMissing match items on code, so
                    // the two values are separate properties of the item.
                    productItem.table.FindCode(customTableItem.tableCode, true, out tableItem);
                    //If table already exists then check that it is a custom table which can be removed and reinjected again. Otherwise return a failure.
                    if (tableItem != null)
                    {
                        // A native table with the same code blocks injection, and nothing is
                        // removed in that case.
                        if (tableItem.comment.Equals("_customTable") == false)
                        {
                            errorMessage = "This Table Code '" + customTableItem.tableCode + " is already in use. Please change to another code";
                            return Status.TableCodeInUse;
                        }
                        else
                        {
                            //inject it again after we have removed it
                            productItem.table.Remove(tableItem);
                        }
                    }
                    // The existing copy has already been removed from the table list at this
                    // point. Remove mode therefore stops here, and so does a disabled item, so
                    // calling this for a disabled item takes its table out of the runtime. Only
                    // the table list entry is removed; no hierarchy or event node is removed here.
                    if (removeMode || customTableItem.enabled == false)
                    {
                        return Status.None;
                    }

                   
                    //GENERAL PROCESS EVENTS
                    RuntimeTableProcessSync(customTableItem, customTableItem.onEventStartUp);
                    // Binds slots to the item's own modules and then to the product's modules
                    // before fields are synced, in the same way as ListGet.
                    RuntimeTableProcessSync(customTableItem, customTableItem.onEventUserLogon);
                    RuntimeTableProcessSync(customTableItem, customTableItem.onEventUserLogoff);
                    RuntimeTableProcessSync(customTableItem, customTableItem.onEventPreProcess);
                    RuntimeTableProcessSync(customTableItem, customTableItem.onEventPostProcess);
                    RuntimeTableProcessSync(customTableItem, customTableItem.onEventTableInit);
                    RuntimeTableProcessSync(customTableItem, customTableItem.onEventOther);
                    //DATASET Process Events
                    foreach (galrarix.Schema.Process.Module module in productItem.processServerSide.modules)
                    {
                        RuntimeTableProcessSync(customTableItem, module);
                    }

                     // Syncs the table with the product's table storage first, then rebuilds the
                     // field hierarchy from the synced fields.
                     customTableItem.tableItem.Sync(productItem.table);
                    customTableItem.tableItem.field.hierarchy.SyncTableFields(customTableItem.tableItem);
                  
                    //FLAG this table item as custom table. This is important to flag so that we can remove it later.
                    customTableItem.tableItem.comment = "_customTable";
                    // Adds the same tableItem object owned by the custom item, so later changes to
                    // customTableItem.tableItem are seen by the runtime until the next
                    // reinjection.
                    productItem.table.Add(customTableItem.tableItem);

                    //EVENT MODULE INJECTION
                    RuntimeTableUpdateEvent(productItem, customTableItem, customTableItem.onEventStartUp,galrarix.Schema.Process.Module.ModCategory.SystemOnStartup);
                    RuntimeTableUpdateEvent(productItem, customTableItem, customTableItem.onEventUserLogon, galrarix.Schema.Process.Module.ModCategory.SystemOnUserLogon);
                    RuntimeTableUpdateEvent(productItem, customTableItem, customTableItem.onEventUserLogoff, galrarix.Schema.Process.Module.ModCategory.SystemOnUserLogoff);
                    RuntimeTableUpdateEvent(productItem, customTableItem, customTableItem.onEventPreProcess, galrarix.Schema.Process.Module.ModCategory.Custom);
                    RuntimeTableUpdateEvent(productItem, customTableItem, customTableItem.onEventPostProcess,galrarix.Schema.Process.Module.ModCategory.Custom);
                    RuntimeTableUpdateEvent(productItem, customTableItem, customTableItem.onEventTableInit, galrarix.Schema.Process.Module.ModCategory.Custom);
                    RuntimeTableUpdateEvent(productItem, customTableItem, customTableItem.onEventOther, galrarix.Schema.Process.Module.ModCategory.Custom);

                    //DATABASE FK LINKS (must be after the event modules have been sync/injected since these reference the event modules)

                    customTableItem.tableItem.processEvents.onInitialiseGlobal.module = customTableItem.onEventTableInit;
                    // Only the global-initialise, pre-process and post-process slots are pointed
                    // at the item's own modules and IDs. The user-initialise and writeback slots
                    // keep what RuntimeTableProcessSync bound earlier.
                    customTableItem.tableItem.processEvents.onInitialiseGlobal.ID = customTableItem.onEventTableInit.ID;
                    customTableItem.tableItem.processEvents.onTablePreProcess.module = customTableItem.onEventPreProcess;
                    customTableItem.tableItem.processEvents.onTablePreProcess.ID = customTableItem.onEventPreProcess.ID;
                    customTableItem.tableItem.processEvents.onTablePostProcess.module = customTableItem.onEventPostProcess;
                    customTableItem.tableItem.processEvents.onTablePostProcess.ID = customTableItem.onEventPostProcess.ID;

                    //LOCATION TABLE
                    if (customTableItem.location.visible == false)
                    {
                        // An invisible location still leaves the table in the product's table list
                        // for queries; it only gets no hierarchy node.
                        return Status.None;
                    }
                    galrarix.Schema.Hierarchy.Node parentNode = null;
                    galrarix.Schema.Hierarchy.Node parentParentNode = null;
                    galrarix.Schema.Hierarchy.Node tableNode = new galrarix.Schema.Hierarchy.Node(customTableItem.tableItem);
                    // When location is enabled, the parent is looked up by tableID first and by
                    // hierarchyID only if that finds nothing. A disabled location, or two empty
                    // IDs, sends the table to the default folder.
                    if (customTableItem.location.enabled)
                    {
                        if (customTableItem.location.tableID != Guid.Empty)
                        {
                            productItem.table.hierarchy.FindAnyObjectID(customTableItem.location.tableID, out parentNode, out parentParentNode);
                        }
                        if (parentNode == null && customTableItem.location.hierarchyID != Guid.Empty)
                        {
                            productItem.table.hierarchy.FindAnyObjectID(customTableItem.location.hierarchyID, out parentNode, out parentParentNode);
                        }
                    }
                    if (parentNode != null)
                    {
                        // A folder parent takes the table as a child directly. A table parent goes
                        // through hierarchy.Insert, and if that returns false the node goes under
                        // the parent's parent. If there is no parent's parent, the node is not
                        // placed.
                        if (parentNode.category == galrarix.Schema.Hierarchy.Category.Folder)
                        {
                            //Actually add to folder
                            parentNode.Add(tableNode);
                        }
                        else
                        {
                            //Add underneath this parent table
                            bool added = productItem.table.hierarchy.Insert(parentNode.ID, tableNode,true);
                            if (added == false)
                            {
                                //If falied try to add to the parents parents as a fallback
                                if(parentParentNode != null) parentParentNode.Add(tableNode);
                            }
                        }
                    }
                    else
                    {
                        //Throw into a the default custom folder
                        galrarix.Schema.Hierarchy.Node parentFolderNode = new galrarix.Schema.Hierarchy.Node( new galrarix.Schema.Folder.Item(productItem, "_customTables","Custom"));
                        parentFolderNode.ID = galrarix.Library.Data.ValGuid("29024ae9-2947-4eca-0000-000000000000");

                        // Reuses the folder if a node with that ID is already in the hierarchy;
                        // otherwise the new folder is added to the hierarchy once and reused
                        // afterwards.
                        productItem.table.hierarchy.FindID(parentFolderNode.ID, out parentNode, out parentParentNode);

                        if (parentNode == null)
                        {
                            productItem.table.hierarchy.Add(parentFolderNode);
                        }
                        else
                        {
                            parentFolderNode = parentNode;
                        }

                        parentFolderNode.Add(tableNode);
                    }
                 
                   
                }//lock
                return Status.None;
            }
            catch (Exception ex)
            {
                // An exception inside the lock releases the lock and returns Error. If it happens
                // after the earlier removal and before the Add, the table stays out of the list
                // until a later call succeeds.
                errorMessage = ex.Message;
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return Status.Error;
            }
        }
        /// <summary>
        /// Attaches one module of a custom table to the product's event machinery and reports
        /// whether a group event node was added. A null, disabled or empty module returns false
        /// before anything changes. A Custom category never sets groupEvent, so it returns false
        /// after the server-side modules are refreshed, even though that work succeeded.
        /// </summary>
        public bool RuntimeTableUpdateEvent(galrarix.Schema.Product.Item productItem, galrarix.Schema.CustomTable.Item customTableItem, galrarix.Schema.Process.Module module, galrarix.Schema.Process.Module.ModCategory category)
        {
            if (module == null) return false;
            if (module.enabled == false) return false;
            if (module.hierarchy.nodes.Count == 0) return false;

            // Syncs the module against the product's server-side process list before it is
            // attached anywhere.
            module.Sync(productItem.processServerSide);
            galrarix.Schema.Process.Event groupEvent = null;
            if (category == galrarix.Schema.Process.Module.ModCategory.SystemOnStartup)
            {
                groupEvent = productItem.processEvents.onStartUp;
            }
            else if (category == galrarix.Schema.Process.Module.ModCategory.SystemOnUserLogon)
            {
                groupEvent = productItem.processEvents.onUserLogon;
            }
            else if (category == galrarix.Schema.Process.Module.ModCategory.SystemOnUserLogoff)
            {
                groupEvent = productItem.processEvents.onUserLogoff;
            }
            else if (category == galrarix.Schema.Process.Module.ModCategory.Custom)
            {
                galrarix.Schema.Process.Module m;
                // Replaces any module with the same ID, so repeated injection leaves one copy of
                // the module in the list.
                if (productItem.processServerSide.FindID(module.ID, out m))
                {
                    productItem.processServerSide.modules.Remove(m);
                }
                productItem.processServerSide.modules.Add(module);

                //Sync the server processes so that the module code compiles and reloads into memory again.
                //But we need to preserve the value of initializeDone for the startup event otherwise the event will run constantly on every sync!
                bool initializeDone1 = productItem.processEvents.onStartUp.initializeDone;
                // The values text of the super-field event is backed up too and restored after the
                // Sync. For example, onStartUp.initializeDone is true after Sync whenever it was
                // true before, whatever Sync set it to.
                bool initializeDone2 = productItem.processEvents.onSuperField.initializeDone;
                string valuesBackup = productItem.processEvents.onSuperField.values;
                productItem.processServerSide.Sync(productItem);
                productItem.processEvents.onStartUp.initializeDone = initializeDone1;
                productItem.processEvents.onSuperField.initializeDone = initializeDone2;
                productItem.processEvents.onSuperField.values = valuesBackup;
            }
            if (groupEvent == null) return false;

           
            //Remove old node just incase its already there
            galrarix.Schema.Hierarchy.Node parentNode = null;
            galrarix.Schema.Hierarchy.Node parentParentNode = null;

            // The root node wraps a folder item named after the table code. Its ID is the table
            // item's ID, so a later injection of the same table finds and replaces this node in
            // the check below. Startup, logon and logoff each use a different group hierarchy, so
            // the shared ID does not clash between them.
            galrarix.Schema.Hierarchy.Node moduleNode = new galrarix.Schema.Hierarchy.Node( new galrarix.Schema.Folder.Item(productItem, customTableItem.tableCode,""));
            moduleNode.ID = customTableItem.tableItem.ID;
            moduleNode.code = customTableItem.tableCode;
            moduleNode.folder.ID = customTableItem.tableItem.ID; // So that sub modules with dependencies can reference the root module
            moduleNode.folder.description.xntext = "Custom Table " + customTableItem.tableCode;
            //Copy the hierarchy of the child module browser nodes into the root node so that calling executes the root node 
            foreach (galrarix.Schema.Hierarchy.Node child in module.hierarchy.nodes)
            {
                // The module's top-level nodes become children of the root node, so the group
                // event runs them under the root node.
                moduleNode.Add(child);
            }

            // Removes the node that FindID returns in its first out argument for this ID before
            // the new root node is added.
            if (groupEvent.module.hierarchy.FindID(moduleNode.ID, out parentNode, out parentParentNode))
            {
                groupEvent.module.hierarchy.Remove(parentNode);
            }

            groupEvent.module.hierarchy.nodes.Add(moduleNode);
            // Syncs the group hierarchy with the product after the change so that the new node is
            // linked in.
            groupEvent.module.hierarchy.Sync(productItem);

            return true;
        }
        /// <summary>
        /// Runs when a query cannot resolve its table or a field path. It finds the stored
        /// definition whose code equals the query's table code and reinjects it; if a table was
        /// found, it points queryMainDetails at the fresh table object. It then injects or
        /// refreshes every other stored custom table. It returns whether a definition for the
        /// query's table was acted on, and also returns that value when an exception occurs.
        /// </summary>
        public bool RuntimeTableOnTheFlySyncWhenTableOrCodePathMissing(galrarix.Query.Command.Item queryItem, galrarix.Query.Command.Objects.MainDetails queryMainDetails,string missingCodePath)
        {
            string errorMessage;
            bool found = false;

            try
            {
                // The status from ListGet is ignored. If ListGet fails, the list is empty or
                // partial and the loops below simply do less.
                ListGet(out List customTableList, out errorMessage);

                foreach (galrarix.Schema.CustomTable.Item customTableItem in customTableList.items)
                {
                    if (customTableItem.code.Equals(queryItem.tableCode))
                    {
                        // A non-empty missingCodePath means a field is missing, so the table is
                        // rebuilt only when that field belongs to it.
                        if (missingCodePath.Length > 0)
                        {
                            //Confirm that the requested custom field is part of the dependcy of this custom table

                            //find the column name after the last slash xxxx.xxxx.MyTable/MyCustomColumn --> grab MyCustomColumn
                            bool inDependents = false;
                            foreach (galrarix.Schema.Field.Item tableField in customTableItem.tableItem.field.items)
                            {
                                if (tableField.category == galrarix.Schema.Field.Category.Field)
                                {
                                    // Matches the path text after a slash against each
                                    // Field-category field code. For example, "x.y.MyTable/Margin"
                                    // matches a field coded "Margin", while
                                    // "x.y.MyTable/UnitMargin" does not, because the slash must
                                    // come directly before the code.
                                    if (missingCodePath.EndsWith("/" + tableField.code))
                                    {
                                        inDependents = true;
                                        break;
                                    }
                                }
                            }
                            if (inDependents == false)
                            {
                                // Leaves the search loop with found still false, so
                                // queryMainDetails is not changed. The second pass below still
                                // runs.
                                break;
                            }

                            //Flag that some variation was requested to happen to this dataset
                            found = true;
                            galrarix.Schema.Product.Item productItem;
                            if (_core.product.FindCode(customTableItem.productCode, out productItem) == false)
                            {
                                break;
                            }
                            //#################################################################################################################################
                            //################ CUSTOM FIELD RUNTIME REQUEST (Do a full reinject of the table on demand) #######################################
                            //################ Assumption : All custom fields MUST support this or they will remain broken at runtime when a new field is requested
                            //#################################################################################################################################
                            lock (productItem.table)
                            {
                                //Reinject this custom table into the runtime core so that its updated version is available to use for the rest of the runtime
                                RuntimeTableUpdate(customTableItem, true, out errorMessage);//remove from core
                                // Removal and reinjection run back to back under a lock on the
                                // product's table list. RuntimeTableUpdate also locks the product
                                // item itself; C# locks re-enter on the same thread, so the nested
                                // lock does not block this call.
                                RuntimeTableUpdate(customTableItem, false, out errorMessage);//reinject into core with fields...
                            }
                            //#################################################################################################################################
                            break;
                        }
                        found = true;//Flag that some variation was requested to happen to this dataset, no when we load this query item it will as is always done, load the sql producing a new table definition
                        // With no missing path, the table is injected directly. RuntimeTableUpdate
                        // removes an earlier flagged copy by itself, so no separate remove call is
                        // needed here.
                        RuntimeTableUpdate(customTableItem, false, out errorMessage);
                        break;
                    }
                }

                //Update the query terms with the latest available custom table.
                if (found)
                {
                    // The lookup goes through the product held by queryMainDetails, so the query
                    // now uses the table object that was just injected.
                    if (queryMainDetails.product.table.FindCode(queryItem.tableCode, out galrarix.Schema.Table.Item newTableItem))
                    {
                        queryMainDetails.table = newTableItem;
                    }
                }

                //#################################################################################################################################
                //################ Inject all the rest of the custom tables from the database that are not loaded into core yet ####################
                //################ Assumption : This injection could be skipped since all tables where either loaded or there permanent defintions injected al startup only, 
                //################ But this also guarantees that all custom tables are updated should some module call a refresh and expect everything to be up to date!
                //#################################################################################################################################
                foreach (galrarix.Schema.CustomTable.Item customTableItem in customTableList.items)
                {
                    // The query's own table is skipped here because the first pass already handled
                    // it.
                    if (customTableItem.code.Equals(queryItem.tableCode) == false)
                    {
                        if (_core.product.FindCode(customTableItem.productCode, out galrarix.Schema.Product.Item productItem))
                        {
                            if (productItem.table.FindCode(customTableItem.tableCode, out galrarix.Schema.Table.Item tableItem))
                            {
                                //Only update if changed

                                bool updated = false;
                                // A stored definition counts as changed when its fields' text form
                                // or its description text differs from the runtime copy. ListGet
                                // deserialises fresh objects, so this compares the stored state
                                // with what was injected earlier.
                                if (customTableItem.tableItem.field.ToString().Equals(tableItem.field.ToString()) == false)
                                {
                                    updated = true;
                                }
                                else if (customTableItem.tableItem.description.getText().Equals(tableItem.description.getText()) == false)
                                {
                                    updated = true;
                                }

                                if (updated)
                                {
                                    //#################################################################################################################################
                                    lock (productItem)
                                    {
                                        //Reinject this custom table into the runtime core so that its updated version is available to use for the rest of the runtime
                                        RuntimeTableUpdate(customTableItem, true,out errorMessage);//remove from core
                                        RuntimeTableUpdate(customTableItem, false,out errorMessage);//reinject into core with fields...
                                    }
                                    //#################################################################################################################################
                                }

                            }
                            else
                            {
                                //#################################################################################################################################
                                lock (productItem)
                                {
                                    //Inject this custom table into the runtime core so that it is available to use for the rest of the runtime
                                    RuntimeTableUpdate(customTableItem, false,out errorMessage);//reinject into core with fields...
                                }
                                //#################################################################################################################################

                            }
                        }
                    }
                }
                return found;
            }
            catch
            {
                return found;
            }
        }
        /// <summary>
        /// Builds an unsaved table schema from a user SELECT statement. It checks the product,
        /// grooms and checks the table code, tests the connection, screens the text, and sends MDX
        /// requests to _CreateBaseMdx. Otherwise it reads column names and types from the first
        /// returned row. The table is synced with the product's table storage but not added to the
        /// product's table list; that is left to the caller.
        /// </summary>
        public bool CreateBase(CreateTableItem parms, out galrarix.Schema.Table.Item tableItem, out string errorMessage)
        {
            galrarix.Connection.ItemInstance existingOrNewInstance = null;
            System.Data.IDataReader dataReader = null;

            tableItem = null;
            errorMessage = "";

            try
            {
                galrarix.Schema.Product.Item productItem;
                if (_core.product.FindCode(parms.productCode, out productItem) == false)
                {
                    errorMessage = "Invalid Product Code " + parms.productCode;
                    return false;
                }

                // The groomed and trimmed code is written back into parms, so the caller sees the
                // code that was actually used. A code that is empty after grooming is rejected.
                parms.tableCode = galrarix.Library.Strings.CodeGroomForInvalidChars(parms.tableCode).Trim();
                if(parms.tableCode.Length == 0)
                {
                    errorMessage = "Invalid Table Code " + parms.tableCode;
                    return false;
                }

                //Confirm the table code is not already in use
                if (productItem.table.FindCode(parms.tableCode, true))
                {
                    errorMessage = "This Table Code " + parms.tableCode + " is already in use. Please select another code";
                    return false;
                }

                //####################################################################################################
                //Confirm the connection is in working order
                //####################################################################################################

                galrarix.Connection.ItemDetails connectionInstanceDetails = productItem.connection.GetPrimaryConnection(productItem.connectionTemplate);
                // The instance comes from the product's primary connection. Check reports a
                // failure by throwing, and the message is returned to the caller.
                existingOrNewInstance = connectionInstanceDetails.CreateInstance();
                //Test conection
                try
                {
                    galrarix.Access.Check(existingOrNewInstance);
                }
                catch (Exception ex)
                {                  
                    errorMessage = "Connection failed \r\n\r\n" + ex.Message;

                    return false;
                }

               
               
               

                // The screen runs on a groomed, lower-cased copy and rejects only the two listed
                // tokens. The text actually executed below is the unchanged parms.sqlCmd.
                string sqlCmd = galrarix.Library.Strings.GroomWhiteSpace(parms.sqlCmd).ToLower();
                if (sqlCmd.Contains("dropdatabase") || sqlCmd.Contains("dropfunction"))
                {
                    errorMessage = "This SQL does not appear to be safe to execute";
                    return false;
                }

               
                //###########################################################################################
                //creating a table based on an SSAS mdx
                if (parms.isMDX)
                {
                    // The MDX path opens its own connection instance and reader. The instance
                    // created above is handed to the finally block with a null reader.
                    return _CreateBaseMdx(parms, productItem, out tableItem,out errorMessage);
                }
                //###########################################################################################


                // open a dataReader based on the  sql select statement
                try {
                    // An error while opening the reader is returned as the message, without the
                    // timeout hint added in the outer catch.
                    dataReader = galrarix.Access.DataReaderOpen(existingOrNewInstance, parms.sqlCmd);
                }
                catch (Exception ex) {
                    errorMessage = ex.Message;
                    return false;
                }

                //Inject the Table Schema into the system
                tableItem = new galrarix.Schema.Table.Item(parms.tableCode, parms.tableDescription, galrarix.Schema.Table.Category.Table, productItem.table);
                // The full SELECT is stored in parentheses on its own lines, so the table is used
                // as a derived table, "(\r\n<select>\r\n)".
                tableItem.sql.name = "(\r\n" + parms.sqlCmd + "\r\n)";

                string[] abbrevations = galrarix.Library.Strings.AbbrevationsGet();

               
                bool anyColumns = false;

                // Only the first row is inspected, because the loop breaks after one pass. A
                // statement that returns no rows leaves anyColumns false and fails below, even
                // when it has columns.
                while (dataReader.Read())
                {
                    if (dataReader.FieldCount == 0)
                    {
                        errorMessage = "Please enter a SELECT statement with columns";
                        return false;
                    }

                    for (int columnIndex = 0; columnIndex < dataReader.FieldCount; columnIndex++)
                    {        
                        string columnName =dataReader.GetName(columnIndex).Trim();
                        if (columnName.Length == 0)
                        {
                            errorMessage = "All columns of the SELECT statement must have names e.g  Select X+B as CostOfSales";
                            return false;
                        }

                        string description = galrarix.Library.Strings.TranformObjectNameIntoDescription(columnName, abbrevations);
                        // The field code is the groomed form of the description generated from the
                        // column name, not of the raw name.
                        string code = galrarix.Library.Strings.CodeGroomForInvalidChars(description);


                        // Each field starts as String/VarChar and gets the column position plus
                        // one as its number, so the third column gets 3; the type lines below
                        // refine it.
                        galrarix.Schema.Field.Item columnItem = new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field,code, description, columnName, galrarix.Schema.Field.CalDataType.String, galrarix.Schema.Field.SqlDataType.VarChar, (short)(columnIndex + 1));
                        columnItem.sql.orginal.name = columnName;
                        // The column is addressed as a double-quoted identifier, so its exact
                        // name, including any spaces, still resolves inside the derived table.
                        columnItem.sql.name = "\"" + columnName + "\"";

                        // The .NET type name is reduced to a short type name. For example,
                        // System.Int32 becomes "Int32" and then "Int", System.String becomes
                        // "String" and then "varchar", and System.Decimal stays "Decimal".
                        string dotNetDataType = dataReader.GetFieldType(columnIndex).ToString().Replace("System.", "");
                        if (dotNetDataType.ToLower().Equals("int16") || dotNetDataType.ToLower().Equals("int32") || dotNetDataType.ToLower().Equals("int64") || dotNetDataType.ToLower().Equals("uint16") || dotNetDataType.ToLower().Equals("uint32") || dotNetDataType.ToLower().Equals("uint64"))
                        {
                            dotNetDataType = "Int";
                            // Platform.Other connections whose code equals that one name get
                            // "Integer" in place of "Int" for integer columns.
                            if (connectionInstanceDetails.platform == galrarix.Connection.Platform.Other && connectionInstanceDetails.code.Equals("Exasol", System.StringComparison.OrdinalIgnoreCase)) dotNetDataType = "Integer";
                        }

                        if (dotNetDataType.Equals("String", System.StringComparison.OrdinalIgnoreCase))
                        {
                            dotNetDataType = "varchar";
                        }

                        columnItem.sql.orginal.dataType = dotNetDataType;
                        columnItem.sql.dataType = columnItem.sql.GetDataTypeBasedOnSqlDataType(dotNetDataType);

                        //Fix sql native data types
                        if (connectionInstanceDetails.platform == galrarix.Connection.Platform.Other && (connectionInstanceDetails.code.Equals("Exasol", System.StringComparison.OrdinalIgnoreCase) || connectionInstanceDetails.code.Equals("Extended", System.StringComparison.OrdinalIgnoreCase)))
                        {
                            if (columnItem.sql.orginal.dataType.Equals("LONG", System.StringComparison.OrdinalIgnoreCase))
                            {
                                columnItem.sql.dataType = galrarix.Schema.Field.SqlDataType.Integer;//Because EXASOL int max is +2000 million
                            }
                        }

                        //Handling guessing cal data types
                        columnItem.dataType = columnItem.GetDataTypeBasedOnSqlEnumDataType(ref columnItem.sql.dataType, columnItem.sql.orginal.dataType, columnItem.description.xntext);
                        tableItem.field.items.Add(columnItem);
                        tableItem.field.hierarchy.Add(new galrarix.Schema.Hierarchy.Node(columnItem, tableItem));
                        anyColumns = true;

                        
                    }//for columns
                    break;//all we need is 1 row to establish the sql schema   
                   
                    

                }//dataReader.Read()

                // The reader is closed as soon as the schema is read; the finally block calls
                // DataReaderClose again.
                galrarix.Access.DataReaderClose(existingOrNewInstance, dataReader);

                if (anyColumns == false)
                {
                    errorMessage = "The SELECT statement needs to return at least one row so that column schema details can be detected";
                    return false;
                }

                //The next step is to sync the new table into this product as a new base table
                tableItem.Sync(productItem.table);
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                // A timeout message gets a hint added before it is returned; the exception is
                // logged as a warning, not as an error.
                if(errorMessage.ToLower().Contains("timeout expired"))
                {
                    errorMessage += "\r\nTry increasing the main connection Timeout or adding a TOP and later removing it";
                }
                galrarix.Debug.Log.Warning(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
            finally
            {
                galrarix.Access.DataReaderClose(existingOrNewInstance, dataReader);
            }
        }
        #region ____TABLE_MDX___________________________________________________________________
        /// <summary>
        /// Builds a table whose SQL wraps an MDX query in OpenRowset through the MSOLAP provider. A
        /// top-10 probe query is run to read the column shape from the first row. Each column then
        /// gets a cast in a new SELECT whose data source is the connection macro, or the server set
        /// in connectionStringParams. The table is synced with the product's table storage but not
        /// added to the product's table list.
        /// </summary>
        private bool _CreateBaseMdx(CreateTableItem parms, galrarix.Schema.Product.Item productItem, out galrarix.Schema.Table.Item tableItem, out string errorMessage)
        {
            galrarix.Connection.ItemInstance existingOrNewInstance = null;
            System.Data.IDataReader dataReader = null;

            string sql = "";
            string parmsMDX = parms.sqlCmd;
            errorMessage = "";
            // The table object is created before the try, so the out value is non-null even when
            // false is returned.
            tableItem = new galrarix.Schema.Table.Item(parms.tableCode, parms.tableDescription, galrarix.Schema.Table.Category.Table, productItem.table);
            try
            {
                galrarix.Connection.ItemDetails connectionInstanceDetails = productItem.connection.GetPrimaryConnection(productItem.connectionTemplate);
                existingOrNewInstance = connectionInstanceDetails.CreateInstance();
                //Test conection
                try
                {
                    galrarix.Access.Check(existingOrNewInstance);
                }
                catch (Exception ex)
                {
                    errorMessage = ex.Message;
                    return false;
                }

                //###########################################################################################
                //creating a table based on an SSAS mdx

                //Infer the MSOLAP server name from the connection templates Server Name field
                string datasourceServerName = "localhost";
                if (productItem.connectionTemplate.FindID(connectionInstanceDetails.ID, out galrarix.Connection.Template.Item connectionTemplateItem))
                {

                    foreach (galrarix.Schema.Property.Item setting in connectionTemplateItem.property.items)
                    {
                        if (setting.code.Equals("ServerName", System.StringComparison.OrdinalIgnoreCase))
                        {
                            datasourceServerName = setting.value.ToString();
                            break;
                        }
                    }
                }

                //Override the server name if one is provided in the connection string parameters e.g DATASOURCE=server;
                string overrideDataSourceServerName = "";
                // The keyword is searched case-insensitively. For example,
                // "DATASOURCE=olap01;Roles=Reader;" yields "olap01", which overrides the
                // template's server for the probe.
                if (parms.connectionStringParams.ToLower().Contains("DATASOURCE=".ToLower()))
                {
                    int dataSourcePosition = parms.connectionStringParams.ToLower().IndexOf("DATASOURCE=".ToLower());
                    overrideDataSourceServerName = galrarix.Library.Strings.MidZ(parms.connectionStringParams, dataSourcePosition + "DATASOURCE=".Length, 1000);
                    if (overrideDataSourceServerName.Contains(";"))
                    {
                        overrideDataSourceServerName = galrarix.Library.Strings.MidZ(overrideDataSourceServerName, 0, overrideDataSourceServerName.IndexOf(";")).Trim();
                        if (overrideDataSourceServerName.Length > 0)
                            datasourceServerName = overrideDataSourceServerName;
                    }
                }

                /*
                //Send an mdx query that forces an answer which can be sniffed for its shape
                In 2016 MDX support has been added to the SQL engine via the OPENROWSET command.
                (SSAS)connection string keywords or properties are as follows:

                _MDX Query in OPENROWSET | Connection string equivalent property
                ================================================== ==========
                DATASOURCE datasource.server_name
                CATALOG datasource.initial_catalog
                ROLES connection.roles
                MDX_OPTIMIZE_RESULTS connection.optimize_response
                MDX_FILTER_AUTO mdx.filtering_auto
                MDX_FILTER_SELF mdx.filtering_self
                MDX_FILTER_MEMBERS mdx.filtering_members
                MDX_NONEMPTY mdx.nonempty
                MDX_VISUALMODE mdx.visualmode
                MDX_COLUMN_NAMES mdx.column_names
                */

                string overviewSQLVisualScript =
               "select top 10 MDX.* from" + "\n\r" +
               "OpenRowset('MSOLAP'," + galrarix.Library.Data.QuoteProtect("DATASOURCE=" + datasourceServerName + ";Initial Catalog=" + parms.initialCatalog + ";" + parms.connectionStringParams, "'") + "," + "\r\n" +
               galrarix.Library.Data.QuoteProtect(parmsMDX, "'") + "\r\n" +
               ") as MDX" + "\r\n" ;


                string sqlCmd = overviewSQLVisualScript;

                sql = "";
                string[] abbrevations = galrarix.Library.Strings.AbbrevationsGet();
                bool foundSomething = false;

                // Only the first row is used, because the loop breaks after one pass. An MDX
                // result with no rows fails below.
                dataReader = galrarix.Access.DataReaderOpen(existingOrNewInstance, sqlCmd);
                while (dataReader.Read())
                {
                    if (dataReader.FieldCount == 0)
                    {
                        errorMessage = "Please enter a MDX statement with columns";
                        return false;
                    }

                    for (int columnIndex = 0; columnIndex < dataReader.FieldCount; columnIndex++)
                    {
                        string columnName = dataReader.GetName(columnIndex).Trim();
                        if (columnName.Length == 0)
                        {
                            errorMessage = "All columns of the MDX statement must have names";
                            return false;
                        }
                        // Strips MDX naming syntax to get a plain code. For example,
                        // "[Product].[Category].[MEMBER_CAPTION]" becomes "[Product].[Category]",
                        // then "[Product][Category]", then "ProductCategory". "[Measures].[Sales
                        // Amount]" becomes "Sales Amount" before grooming.
                        string columnNameClean = columnName.Replace(".[MEMBER_CAPTION]", "").Replace("[Measures].", "").Replace(".", "").Replace("[", "").Replace("]", "");
                        // The raw column name is kept, in a protected form, for the MDX.<column>
                        // reference in the casts below, because that is the name the OpenRowset
                        // result actually uses.
                        string columnNameAsSql = galrarix.Library.Strings.SqlProtectColumnName(columnName);
                        string code = galrarix.Library.Strings.CodeGroomForInvalidChars(columnNameClean);
                        string description = galrarix.Library.Strings.TranformObjectNameIntoDescription(code, abbrevations);
                        // Collapses doubled words that the flattening above produces, such as
                        // "Date Date" becoming "Date".
                        description = description.Replace("Date Date", "Date").Trim();
                        description = description.Replace("Date Date", "Date").Trim();

                        description = description.Replace("Category Category", "Category").Trim();
                        description = description.Replace("Product Product", "Product").Trim();
                        description = description.Replace("Product Product", "Product").Trim();

                        // The field name is the groomed code in square brackets, and the raw MDX
                        // name is kept as the original name.
                        galrarix.Schema.Field.Item columnItem = new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, code, description, "[" + code + "]", galrarix.Schema.Field.CalDataType.String, galrarix.Schema.Field.SqlDataType.VarChar, (short)(columnIndex + 1));
                        columnItem.sql.orginal.name = columnName;

                        // Names containing "[measures]" become Decimal in both the calculation and
                        // SQL types. Names containing "[date].[member_caption]" become Date. Every
                        // other column stays String/VarChar.
                        if (columnName.ToLower().Contains("[measures]"))
                        {
                            columnItem.dataType = galrarix.Schema.Field.CalDataType.Decimal;
                            columnItem.sql.dataType = galrarix.Schema.Field.SqlDataType.Decimal;
                            if (columnName.ToLower().Contains("sales amount") || columnName.ToLower().Contains("price") || columnName.Contains("$"))
                            {
                                columnItem.dataType = galrarix.Schema.Field.CalDataType.Decimal;
                            }
                        }
                        else if (columnName.ToLower().Contains("[date].[member_caption]"))
                        {
                            columnItem.dataType = galrarix.Schema.Field.CalDataType.Date;
                            columnItem.sql.dataType = galrarix.Schema.Field.SqlDataType.Date;
                        }
                        tableItem.field.items.Add(columnItem);
                        tableItem.field.hierarchy.Add(new galrarix.Schema.Hierarchy.Node(columnItem, tableItem));

                        // The first select-list entry is indented with spaces and each later one
                        // starts with a comma, so the list joins without a leading comma.
                        if (sql.Length > 0)
                            sql += "    ,";
                        else
                            sql += "     ";

                        //Cast the MDX out of the original wierd datatypes to prevent glitchy crashy behavior
                        if (columnItem.dataType == galrarix.Schema.Field.CalDataType.Decimal || columnItem.dataType == galrarix.Schema.Field.CalDataType.Decimal)
                        {
                            // Each column is cast by type and aliased to its code. For example, a
                            // decimal column coded "SalesAmount" becomes cast(MDX.<name> as
                            // decimal) as "SalesAmount". Date columns are cast to varchar and then
                            // to datetime, and all others to varchar.
                            sql += "cast(MDX." + columnNameAsSql + " as decimal) as \"" + code + "\""+"\r\n";
                        }
                        else if(columnItem.dataType == galrarix.Schema.Field.CalDataType.Date)
                        {
                            sql += "cast(cast(MDX." + columnNameAsSql + " as varchar) as datetime) as \"" + code + "\"" + "\r\n";
                        }
                        else
                        {
                            sql += "cast(MDX." + columnNameAsSql + " as varchar) as \"" + code + "\"" + "\r\n";
                        }
                        
                        foundSomething = true;
                    }//for columns
                    break;//all we need is 1 row to establish the sql schema   
                }//dataReader.Read()

                galrarix.Access.DataReaderClose(existingOrNewInstance, dataReader);

                if (foundSomething == false)
                {
                    errorMessage = "The MDX statement needs to return at least one row so that column schema details can be detected";
                    return false;
                }

                //And the sql need to be fixed to use optimize filter within the mdx
                //MDX_FILTER_AUTO this is updated by the engine when using this table
                sql = "(" +
                "select"+"\r\n" +
                sql + "/*"+"The MDX query will be adjusted with Filter Criteria to increase performance when the follow option is true  MDX_FILTER_AUTO=TRUE "+"*/"+ "\r\n"+
                "from OpenRowset('MSOLAP'," + galrarix.Library.Data.QuoteProtect("DATASOURCE={_Connect.Property.ServerName};Initial Catalog=" + parms.initialCatalog + ";" + parms.connectionStringParams, "'") + "," + "\r\n" + "\r\n" + galrarix.Library.Data.QuoteProtect(parmsMDX, "'") + "\r\n" +
                ") as MDX" + "\r\n" +
                ")" + "\r\n";

                //the connection server influence
                //Remove the replacement macro of {_Connect.Property.ServerName} because this table has a specific server to use that has been overridden by the parameters
                if (overrideDataSourceServerName.Length > 0)
                {
                    // With an override, the macro segment is removed, so the DATASOURCE given in
                    // connectionStringParams is the only data source left in the provider string.
                    sql = sql.Replace("DATASOURCE={_Connect.Property.ServerName};", "");
                }
                //Write back the table sql
                tableItem.sql.name = sql;
                // The original schema is marked "ANALYSIS_SERVICES" and the original name holds
                // the catalog.
                tableItem.sql.orginal.schema = "ANALYSIS_SERVICES";
                tableItem.sql.orginal.name = parms.initialCatalog;
                // As in CreateBase, the table is synced but not added to the product's table list.
                tableItem.Sync(productItem.table);
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                // Timeout errors get a hint to narrow the MDX result, and the exception is logged
                // as a warning.
                if (errorMessage.ToLower().Contains("timeout expired"))
                {
                    errorMessage += "\r\nTry increasing the main connection Timeout or restricting the initial dataset size with NON EMPTY or TOPCOUNT and then later removing them.";
                }
                galrarix.Debug.Log.Warning(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
            finally
            {
                galrarix.Access.DataReaderClose(existingOrNewInstance, dataReader);
            }
        }
        #endregion
    }
}//Ns
