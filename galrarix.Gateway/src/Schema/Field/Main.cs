/*
 * Returns field lists, field hierarchies and technical details for a query's table, served either
 * from the local product schema or from a remote service. Each public method first asks the
 * gateway for a target: -1 means the product is local, so the product and table are found in
 * coreLocal and their Transfer methods build the result. Any other value indexes coreRemote.items;
 * the query is serialized and sent through that entry's proxy after ProxyAliveCheck, and the reply
 * bytes are deserialized. Before local list and hierarchy reads, a table's global initialise event
 * runs while not yet done, and its user initialise event runs once per session. GetHierarchy then
 * rewrites node code paths and display prefixes, recursing into folders through
 * _GetHierarchyRecursive, and failures are logged and returned as false.
 */
using System;
using System.Reflection;

namespace galrarix.Gateway.Schema.Field
{
    public class Main
    {
        /// <summary>
        /// Gateway that supplies target lookup, the local core and the remote proxies; set once by
        /// the constructor and shared by every method here.
        /// </summary>
        private galrarix.Gateway.Main _gateway;

        public Main(galrarix.Gateway.Main gateway)
        {
            _gateway = gateway;
        }

        /// <summary>
        /// The fields of the query's own table (002 menu editor and tester): hidden fields as asked,
        /// no mandatory-filter fields.
        /// </summary>
        public bool GetList(Guid userSessionID, galrarix.Query.Command.Item queryItem, out galrarix.Types.Field.List fieldList, bool showHiddenFields = false)
        {
            return GetList(userSessionID, queryItem, out fieldList, showHiddenFields, false, true);
        }

        /// <summary>
        /// fieldList is set to an empty list first so that every early false return still leaves it
        /// assigned; false covers a missing product or table, a failed remote call and any caught
        /// exception.
        /// </summary>
        public bool GetList(Guid userSessionID, galrarix.Query.Command.Item queryItem, out galrarix.Types.Field.List fieldList, bool showHiddenFields, bool mandatoryFilters, bool isRootTable)
        {
            fieldList = new galrarix.Types.Field.List();
            try
            {
                // A target of -1 selects the local schema; any other value is used below as an
                // index into coreRemote.items.
                int thisTarget = _gateway.getTarget(queryItem.serviceCode, queryItem.productCode);
                if ((thisTarget == -1))
                {
                    galrarix.Schema.Product.Item thisProduct;
                    if (!_gateway.coreLocal.product.FindCodeUnique(queryItem.productCode, out thisProduct))
                        return false;
                    galrarix.Schema.Table.Item thisTable;
                    if (!thisProduct.table.FindCode(queryItem.tableCode, out thisTable))
                        return false;

                    // Runs the table's global initialise event under the SystemOnStartup category
                    // whenever its initializeDone flag is still false, with the resolver in test
                    // mode.
                    if (!thisTable.processEvents.onInitialiseGlobal.initializeDone)
                    {
                        galrarix.Library.Resolver resolver = new galrarix.Library.Resolver(userSessionID, thisProduct, thisTable, queryItem);
                        resolver.processTestMode = true;
                        thisProduct.ProcessEventExecute(galrarix.Schema.Process.Module.ModCategory.SystemOnStartup, thisTable.processEvents.onInitialiseGlobal, queryItem, resolver);
                    }

                    // Only tables whose user initialise event is active take the per-session path
                    // below.
                    if (thisTable.processEvents.onInitialiseUser.Active())
                    {
                        // The key "[product:table]" is appended to a per-session string, so the
                        // user initialise runs at most once per session and table. The check is
                        // made again under the session lock.
                        string userSessionTableCache = "[" + thisProduct.codeUnique + ":" + thisTable.code + "]";
                        galrarix.Library.Resolver resolver = new galrarix.Library.Resolver(userSessionID, thisProduct, thisTable, queryItem);
                        // This first check avoids taking the session lock in the usual case where
                        // the key is already recorded.
                        if (!resolver._userSession.tableEventsProcessedCache.Contains(userSessionTableCache))
                        {
                            lock (resolver._userSession)
                            {
                                if (!resolver._userSession.tableEventsProcessedCache.Contains(userSessionTableCache))
                                {
                                    // The key is appended before the event runs, so if the event
                                    // throws, the key stays and the event is not retried for that
                                    // session and table.
                                    resolver._userSession.tableEventsProcessedCache = resolver._userSession.tableEventsProcessedCache + userSessionTableCache;
                                    resolver.processTestMode = true;
                                    thisProduct.ProcessEventExecuteUserSession(thisTable.processEvents.onInitialiseUser, resolver._userSession, queryItem, resolver, true);
                                }
                            }
                        }
                    }
                    // Transfer receives showHiddenFields, mandatoryFilters and isRootTable
                    // unchanged.
                    return thisTable.field.Transfer(userSessionID, queryItem, out fieldList, showHiddenFields, mandatoryFilters, isRootTable);
                }
                else
                {
                    byte[] binTypeObject;
                    // When details is set, a clone of the query item is serialized instead of the
                    // item itself.
                    if (queryItem.details != null)
                        binTypeObject = galrarix.Library.Serialize.XmlBinaryWrite(queryItem.Clone(), true);
                    else
                        binTypeObject = galrarix.Library.Serialize.XmlBinaryWrite(queryItem, true);
                    // ProxyAliveCheck is called on the entry before its proxy is used, as in every
                    // remote branch of this class.
                    _gateway.coreRemote.items[thisTarget].ProxyAliveCheck();
                    byte[] fieldListBin;
                    if (!_gateway.coreRemote.items[thisTarget].proxy.FieldListGet(out fieldListBin, userSessionID, binTypeObject, showHiddenFields, mandatoryFilters, isRootTable))
                        return false;
                    // A false from FieldListGet returns before this point, leaving fieldList as
                    // the empty list.
                    fieldList = (galrarix.Types.Field.List)galrarix.Library.Serialize.XmlBinaryRead(fieldListBin, typeof(galrarix.Types.Field.List), true);
                }
            }
            catch (System.Exception ex)
            {
                // The exception text is shown through ShowError, with the class and method name as
                // its source.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
            return true;
        }


		//------------------------
		public bool GetHierarchy(Guid userSessionID, galrarix.Query.Command.Item queryItem, out galrarix.Types.Field.Hierarchy fieldHierarchy, bool showHiddenFields, bool populateFieldDetails)
		{
			// A null fieldTypeItem asks for the hierarchy of the query's own table, with mandatory
			// fields hidden and no code path prefix.
			return GetHierarchy(userSessionID, queryItem, out fieldHierarchy, showHiddenFields, populateFieldDetails, null);
		}


		//------------------------
		public bool GetHierarchy(Guid userSessionID, galrarix.Query.Command.Item queryItem, out galrarix.Types.Field.Hierarchy fieldHierarchy, bool showHiddenFields, bool populateFieldDetails, galrarix.Types.Field.Item fieldTypeItem)
		{
			// Builds a tree of folder and field nodes. With fieldTypeItem null the tree is for
			// queryItem.tableCode; with a Join field it is for the table that the join links to,
			// and each node's paths are prefixed from fieldTypeItem so they read as reached
			// through that join.
			fieldHierarchy = new galrarix.Types.Field.Hierarchy();
			try
			{
				int thisTarget = _gateway.getTarget(queryItem.serviceCode, queryItem.productCode);
				// Only the top-level call hides mandatory fields; expanding a field (fieldTypeItem
				// set) passes false.
				bool hideMandatoryFields = (fieldTypeItem == null);
				if ((thisTarget == -1)) 
				{
					galrarix.Schema.Table.Item tableSchemaItem = null;
					galrarix.Schema.Product.Item productSchemaItem;
					if (!_gateway.coreLocal.product.FindCodeUnique(queryItem.productCode, out productSchemaItem))
						return false;

					// The join is checked against the local schema: the field is looked up by ID
					// in the table named by fieldTypeItem.tableCode and must be a Join there too;
					// its linkID then names the target table, which replaces tableSchemaItem. Any
					// miss returns false.
					if ((fieldTypeItem != null) && (fieldTypeItem.category == galrarix.Schema.Field.Category.Join)) 
					{
						if (!productSchemaItem.table.FindCode(fieldTypeItem.tableCode, out tableSchemaItem))
							return false;
						galrarix.Schema.Field.Item fieldSchemaItem;
						if (!tableSchemaItem.field.FindID(fieldTypeItem.ID, out fieldSchemaItem))
							return false;
						if (fieldSchemaItem.category != galrarix.Schema.Field.Category.Join)
							return false;
						if (!productSchemaItem.table.FindID(fieldSchemaItem.linkID, out tableSchemaItem))
							return false;
						
						// The same global and once-per-session user initialise as in GetList,
						// applied here only to a joined table; CustomFieldsCheck runs only when
						// global initialise ran in this call.
						if (!tableSchemaItem.processEvents.onInitialiseGlobal.initializeDone)
						{
							galrarix.Library.Resolver resolver = new galrarix.Library.Resolver(userSessionID, productSchemaItem, tableSchemaItem, queryItem);
							resolver.processTestMode = true;
							productSchemaItem.ProcessEventExecute(galrarix.Schema.Process.Module.ModCategory.SystemOnStartup, tableSchemaItem.processEvents.onInitialiseGlobal, queryItem, resolver);
							//^ Ensure custom fields are calculated for tables from joins
							tableSchemaItem.CustomFieldsCheck();
						}

						if (tableSchemaItem.processEvents.onInitialiseUser.Active())
						{
							string userSessionTableCache = "[" + productSchemaItem.codeUnique + ":" + tableSchemaItem.code + "]";
							galrarix.Library.Resolver resolver = new galrarix.Library.Resolver(userSessionID, productSchemaItem, tableSchemaItem, queryItem);
							if (!resolver._userSession.tableEventsProcessedCache.Contains(userSessionTableCache))
							{
								lock (resolver._userSession)
								{
									if (!resolver._userSession.tableEventsProcessedCache.Contains(userSessionTableCache))
									{
										resolver._userSession.tableEventsProcessedCache = resolver._userSession.tableEventsProcessedCache + userSessionTableCache;
										resolver.processTestMode = true;
										productSchemaItem.ProcessEventExecuteUserSession(tableSchemaItem.processEvents.onInitialiseUser, resolver._userSession, queryItem, resolver, true);
									}
								}
							}
						}
					}
					
					// A fieldTypeItem that is not a Join leaves tableSchemaItem null, so the
					// query's own table is used as in the null case, while codePathParent is still
					// taken from fieldTypeItem.
					if (tableSchemaItem == null)
					{
						if (!productSchemaItem.table.FindCode(queryItem.tableCode, out tableSchemaItem))
							return false;
					}
					
					string codePathParent = "";
					if (fieldTypeItem != null)
					{
						codePathParent = fieldTypeItem.codePath;
					}

					// populateFieldDetails is not passed to Transfer; its effect is applied by the
					// loops below.
					if (!tableSchemaItem.field.Transfer(userSessionID, queryItem, out fieldHierarchy, showHiddenFields, hideMandatoryFields, codePathParent))
						return false;
				}
				else
				{
					byte[] binTypeObject;
					if (queryItem.details != null)
						binTypeObject = galrarix.Library.Serialize.XmlBinaryWrite(queryItem.Clone(), true);
					else
						binTypeObject = galrarix.Library.Serialize.XmlBinaryWrite(queryItem, true);

					_gateway.coreRemote.items[thisTarget].ProxyAliveCheck();
					byte[] fieldHierarchyBin;
					// A field expansion sends the whole fieldTypeItem to FieldHierarchyJoinGet,
					// which takes no hideMandatoryFields flag; otherwise FieldHierarchyGet
					// receives that flag.
					if (fieldTypeItem != null) 
					{
						if (!_gateway.coreRemote.items[thisTarget].proxy.FieldHierarchyJoinGet(out fieldHierarchyBin, userSessionID, binTypeObject, showHiddenFields, populateFieldDetails, fieldTypeItem))
							return false;
						
					}
					else
					{
						if (!_gateway.coreRemote.items[thisTarget].proxy.FieldHierarchyGet(out fieldHierarchyBin, userSessionID, binTypeObject, showHiddenFields, hideMandatoryFields, populateFieldDetails))
							return false;
					}
					fieldHierarchy = (galrarix.Types.Field.Hierarchy)galrarix.Library.Serialize.XmlBinaryRead(fieldHierarchyBin, typeof(galrarix.Types.Field.Hierarchy), true);
				}

				// Prefix rewrite for field expansions. Example: parent codePath P and node
				// codePath C become PC, joined with nothing between; a Join node with parent
				// display prefix "Sales" and its own prefix "Customer" gets "Sales\Customer", any
				// other field gets "Sales", and description "Amount" then gives
				// descriptionFullPath "\Sales\Amount".
				if ((fieldTypeItem != null))
				{
					string codePathParent = fieldTypeItem.codePath;
					string codePathDisplayParent = fieldTypeItem.codePathDisplayPrefix;

					for (int x = 0; x < fieldHierarchy.nodes.Count; x++)
					{
						galrarix.Types.Field.HierarchyNode elem = fieldHierarchy.nodes[x];
						if (elem.category == galrarix.Types.Field.HierarchyCategory.Folder)
						{
							// Folder nodes keep their own paths; their children get the same
							// parent values through the recursion, which also nulls nested
							// fieldItem values when populateFieldDetails is false.
							_GetHierarchyRecursive(fieldTypeItem, codePathParent, codePathDisplayParent, populateFieldDetails, ref elem.nodes);
						}
						else
						{
							// Both the field's codePath and the node's own codePath are prefixed.
							elem.fieldItem.codePath = codePathParent + elem.fieldItem.codePath;
							elem.codePath = codePathParent + elem.codePath;

							if (elem.fieldItem.category == galrarix.Schema.Field.Category.Join)
                                elem.fieldItem.codePathDisplayPrefix = codePathDisplayParent + "\\" + elem.fieldItem.codePathDisplayPrefix;
							else
                                elem.fieldItem.codePathDisplayPrefix = codePathDisplayParent;
							
							elem.fieldItem.descriptionFullPath = "\\" + elem.fieldItem.codePathDisplayPrefix + "\\" + elem.fieldItem.description;
						}
					}
				}

				// Second pass over top-level nodes only. With no fieldTypeItem, folders are
				// recursed with empty parents and then skipped by continue, and non-join fields
				// lose their display prefix. With fieldTypeItem set, folders are not recursed
				// again, because the first pass has already prefixed their children.
				for (int x = 0; x < fieldHierarchy.nodes.Count; x++)
				{
					galrarix.Types.Field.HierarchyNode elem = fieldHierarchy.nodes[x];
					if (fieldTypeItem == null)
					{
						if (elem.category == galrarix.Types.Field.HierarchyCategory.Folder)
						{
							_GetHierarchyRecursive(fieldTypeItem, "", "", populateFieldDetails, ref elem.nodes);
							continue;
						}
						else
						{
							//^ Clear to enable fast recursion up the hierarchy tree (this is calculated later later after the top table fields, not starting from the root of the tree
							if (elem.fieldItem.category != galrarix.Schema.Field.Category.Join)
							{
								elem.fieldItem.codePathDisplayPrefix = "";
							}
						}
					}
					// Nulling comes last, after both passes have read fieldItem; with
					// fieldTypeItem set it also clears fieldItem on top-level folder nodes.
					if((populateFieldDetails == false))
						elem.fieldItem = null;
				}
			}
			catch (System.Exception ex)
			{
				string message = ex.Message;
				// A message containing "Expecting element" gets a note about client and server
				// versions placed before it.
				if (message.Contains("Expecting element"))
				{
					message = "Looks like your Client and Server versions are too different.\r\nPlease sync the versions or upgrade to a later release to fix this issue.\r\n\r\n" + message;
				}

                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, message);
				return false;
			}
			return true;
		}


        //------------------------
        private bool _GetHierarchyRecursive(galrarix.Types.Field.Item fieldTypeItem, string parentCodePath, string parentCodePathDisplayPrefix, bool populateFieldDetails, ref System.Collections.Generic.List<galrarix.Types.Field.HierarchyNode> nodeList)
        {
            // Walks nodeList depth first and applies to each field node, at any depth, what
            // GetHierarchy's passes apply at the top. With fieldTypeItem set, the parent code path
            // and display prefix are prepended and descriptionFullPath is rebuilt; with it null,
            // non-join display prefixes are cleared. Folders pass the same parent values down
            // unchanged. It always returns true.
            for (int x = 0; x < nodeList.Count; x++)
            {
                galrarix.Types.Field.HierarchyNode elem = nodeList[x];
                if (elem.category == galrarix.Types.Field.HierarchyCategory.Folder)
                {
                    _GetHierarchyRecursive(fieldTypeItem, parentCodePath, parentCodePathDisplayPrefix, populateFieldDetails, ref elem.nodes);
                }
                else
                {
					if (fieldTypeItem != null) 
					{
						elem.fieldItem.codePath = parentCodePath + elem.fieldItem.codePath;
						elem.codePath = parentCodePath + elem.codePath;

                        if (elem.fieldItem.category == galrarix.Schema.Field.Category.Join)
                            elem.fieldItem.codePathDisplayPrefix = parentCodePathDisplayPrefix + "\\" + elem.fieldItem.codePathDisplayPrefix;
						else
                            elem.fieldItem.codePathDisplayPrefix = parentCodePathDisplayPrefix;
					}
					else
					{
						//^ Clear to enable fast recursion up the hierarchy tree (this is calculated later later after the top table fields, not starting from the root of the tree
						if (elem.fieldItem.category != galrarix.Schema.Field.Category.Join)
						{
							elem.fieldItem.codePathDisplayPrefix = "";
						}
					}
					
					if (fieldTypeItem != null) 
					{
						// This is built after codePathDisplayPrefix is set above, so it uses the
						// prefixed value.
						elem.fieldItem.descriptionFullPath = "\\" + elem.fieldItem.codePathDisplayPrefix + "\\" + elem.fieldItem.description;
					}

					//^ Remove fields no longer required
					if (populateFieldDetails == false)
                        elem.fieldItem = null;
                }
            };
            return true;
        }

		
		//------------------------
		public bool GetTechInfo(
            Guid userSessionID
          , galrarix.Query.Command.Item queryItem
		  , Guid tableID
		  , Guid fieldID
		  , out galrarix.Types.Field.ItemTechInfo fieldTechInfo
		  ) 
		{
			// Returns technical details for fieldID, where tableID Guid.Empty means the query's
			// own table. Locally, if that table lacks the field, the joined tables named in the
			// query's filter and output items are searched in turn.
			fieldTechInfo = new galrarix.Types.Field.ItemTechInfo();
			try
			{
				int thisTarget = _gateway.getTarget(queryItem.serviceCode, queryItem.productCode);

				if ((thisTarget == -1)) 
				{
					galrarix.Schema.Product.Item productSchemaItem;
					if (!_gateway.coreLocal.product.FindCodeUnique(queryItem.productCode, out productSchemaItem))
						return false;
					
					galrarix.Schema.Table.Item tableSchemaItem;
					// An empty tableID selects the table by queryItem.tableCode, otherwise by ID;
					// a miss returns false.
					if (tableID.Equals(System.Guid.Empty)) 
					{
						if (!productSchemaItem.table.FindCode(queryItem.tableCode, out tableSchemaItem))
							return false;
					}
					else
					{
						if (!productSchemaItem.table.FindID(tableID, out tableSchemaItem))
							return false;
					}

					if (!tableSchemaItem.field.Transfer(fieldID.ToString(), out fieldTechInfo))
					{
						try
						{
							//^ Continues search of fields within a column filter join condition or search fields from Output fields function and function parameters for join filter
							//	As there is no join heirarchy available, so the schema is used to connect the join tables
							foreach (galrarix.Query.Command.FilterItem filterItem in queryItem.filter.items)
							{
								// Each filter item and then each output item is tested for both
								// details types, Editor and Command.Objects. Only details that
								// have a Join field and a table take part.
								if (filterItem.details is galrarix.Query.Editor.ItemDetails)
								{
									galrarix.Query.Editor.ItemDetails details = filterItem.details as galrarix.Query.Editor.ItemDetails;
									if ((details != null) && (details.field != null) && (details.table != null) && (details.field.category == galrarix.Schema.Field.Category.Join)) 
									{
										//^ This is to enable use in a view that uses a join without specifing the full detail, though if the join is not closed by a view definition then it will not be detected
										//this is in the case that terminal join is edited when the parent table in not defined
										if (tableSchemaItem.ID.Equals(details.table.ID))
										{
											continue;
										}

										galrarix.Schema.Table.Item srcTableSchemaItem;
										// The table named by details.table is searched, and the
										// first table that holds the field ends the whole search
										// with true.
										if (productSchemaItem.table.FindID(details.table.ID, out srcTableSchemaItem))
										{
											if (srcTableSchemaItem.field.Transfer(fieldID.ToString(), out fieldTechInfo))
											{
												return true;
											}
										}
									}
								}

								if (filterItem.details is galrarix.Query.Command.Objects.ItemDetails)
								{
									galrarix.Query.Command.Objects.ItemDetails details = filterItem.details as galrarix.Query.Command.Objects.ItemDetails;
									if ((details != null) && (details.field != null) && (details.table != null) && (details.field.category == galrarix.Schema.Field.Category.Join)) 
									{
										if (tableSchemaItem.ID.Equals(details.table.ID))
										{
											continue;
										}

										galrarix.Schema.Table.Item srcTableSchemaItem;
										if (productSchemaItem.table.FindID(details.table.ID, out srcTableSchemaItem))
										{
											if (srcTableSchemaItem.field.Transfer(fieldID.ToString(), out fieldTechInfo))
											{
												return true;
											}
										}
									}
								}
							}

							foreach (galrarix.Query.Command.OutputItem outputItem in queryItem.output.items)
							{
								if (outputItem.details is galrarix.Query.Editor.ItemDetails)
								{
									galrarix.Query.Editor.ItemDetails details = outputItem.details as galrarix.Query.Editor.ItemDetails;
									if ((details != null) && (details.field != null) && (details.table != null) && (details.field.category == galrarix.Schema.Field.Category.Join)) 
									{
										if (tableSchemaItem.ID.Equals(details.table.ID))
										{
											continue;
										}

										galrarix.Schema.Table.Item srcTableSchemaItem;
										if (productSchemaItem.table.FindID(details.table.ID, out srcTableSchemaItem))
										{
											if (srcTableSchemaItem.field.Transfer(fieldID.ToString(), out fieldTechInfo))
											{
												return true;
											}
										}
									}
								}

								if (outputItem.details is galrarix.Query.Command.Objects.ItemDetails)
								{
									galrarix.Query.Command.Objects.ItemDetails details = outputItem.details as galrarix.Query.Command.Objects.ItemDetails;
									if ((details != null) && (details.field != null) && (details.table != null) && (details.field.category == galrarix.Schema.Field.Category.Join)) 
									{
										if (tableSchemaItem.ID.Equals(details.table.ID))
										{
											continue;
										}

										galrarix.Schema.Table.Item srcTableSchemaItem;
										if (productSchemaItem.table.FindID(details.table.ID, out srcTableSchemaItem))
										{
											if (srcTableSchemaItem.field.Transfer(fieldID.ToString(), out fieldTechInfo))
											{
												return true;
											}
										}
									}
								}
							}
							// No filter or output join held the field.
							return false;
						}
						catch {};
					}
				}
				else
				{
					try
					{
						_gateway.coreRemote.items[thisTarget].ProxyAliveCheck();
						byte[] fieldTechInfoBin;

						// FieldTechInfoGet takes the product code and a table ID rather than the
						// query item, so an empty tableID must be resolved first.
						if (tableID.Equals(System.Guid.Empty)) 
						{
							galrarix.Types.Table.Item tableTypeItem;
							// Obtain the table ID when it is not given, this is to enable proper lookup of table
							// for fields such as Table_GUID in output functions such as =Report!GUID.Report_GUID, which could be "Report_GUID" or "Source_GUID" or "Scan_GUID" 
							// when not given in the output function
							if (!_gateway.schema.table.GetItem(userSessionID, queryItem, out tableTypeItem))
								return false;
							tableID = tableTypeItem.ID;
						}
						if (!_gateway.coreRemote.items[thisTarget].proxy.FieldTechInfoGet(out fieldTechInfoBin, userSessionID, queryItem.productCode, tableID, fieldID))
							return false;
						fieldTechInfo = (galrarix.Types.Field.ItemTechInfo)galrarix.Library.Serialize.XmlBinaryRead(fieldTechInfoBin, typeof(galrarix.Types.Field.ItemTechInfo), true);
					}
					catch (System.Exception ex)
					{
						// The remote branch logs with Log.Error instead of ShowError before
						// returning false.
						galrarix.Debug.Log.Error(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
						return false;
					}
				}
				return true;
			}
			catch (System.Exception ex)
			{
				galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
				return false;
			}
		}
    }//class
}//namespace
