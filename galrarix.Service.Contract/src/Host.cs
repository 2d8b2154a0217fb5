/*
 * Exposes the service operations for custom tables and fields, form designer records, active
 * languages and sellarenlised query databases, all served by one shared instance that takes
 * concurrent calls. Most operations first check the caller's session through
 * _core.server.userSession.FindID and stop early if it is unknown. They then turn request byte
 * arrays into objects with Serialize.XmlBinaryRead, hand the work to Schema, FormDesigner or
 * SellarenlisedQuery classes built over _core, and write results back with XmlBinaryWrite. Several
 * changing operations also post a CommandPacket to the environment service REST url, ignoring any
 * error from that post. Exceptions are caught and returned as false or Status.Error, usually with
 * the exception message.
 */
using galrarix.Engine;
using galrarix.FormDesigner;
using galrarix.Library;
using galrarix.SellarenlisedQuery.Database;
using galrarix.SellarenlisedQuery.Table;
using galrarix.Schema;
using galrarix.Schema.CustomField;
using galrarix.Schema.CustomTable;
using galrarix.Schema.Language;
using galrarix.Schema.Product;
using System;
using System.Linq;
using System.Reflection;
using System.ServiceModel;

namespace galrarix.Service.Contract
{
    [ServiceContractAttribute()]
    [ServiceBehaviorAttribute(ConcurrencyMode = ConcurrencyMode.Multiple, InstanceContextMode = InstanceContextMode.Single)]
    public partial class Host : IDisposable
    {

        /// <summary>
        /// Shared engine state that every operation reads. Because the service behaviour is a
        /// single instance with multiple concurrency, this one field serves all callers at the same
        /// time.
        /// </summary>
        Core _core;
        private bool disposed;

        /// <summary>
        /// 
        /// Create a new Custom table and all its data columns as an empty table that can be populated with standard classic insert statements.
        /// 
        /// Data columns names are based on the Custom Fields where the custom field type is Field or List. 
        /// If the custom field type is Data, then this custom field is not used in creating the table.
        /// 
        /// The data type of the user defined field columns are generally VARCHAR(xx), TINYINT, INTEGER, DECIMAL(xx). For Lists it will add an xxId column as an integer foreign key. 
        /// </summary>
        [OperationContract(Name = "CustomTableCreateBase")]
        public bool CustomTableCreateBase(out byte[] tableItemStream, out string errorMessage, Guid userSessionID, byte[] parmsStream)
        {
            // Both out parameters are set before the try so they have a value on every return
            // path. On the unknown-session return, errorMessage stays empty and tableItemStream
            // stays null.
            errorMessage = "";
            tableItemStream = null;
            try
            {
                // An unknown session gives false with no message, so a caller sees only an empty
                // errorMessage to tell it apart from a failed create.
                if (!_core.server.userSession.FindID(userSessionID))
                {
                    return false;
                }

                // If the object read from the stream is not a CreateTableItem, the cast throws and
                // the catch below turns it into false with the exception message.
                var parms = (CreateTableItem)galrarix.Library.Serialize.XmlBinaryRead(parmsStream, typeof(CreateTableItem), true);
                // CreateBase supplies both the created item and the error text. The result is
                // serialised back only when CreateBase returns true.
                if (new Schema.CustomTable.Main(_core).CreateBase(parms, out var item, out errorMessage))
                {
                    tableItemStream = galrarix.Library.Serialize.XmlBinaryWrite(item, true);
                    return true;
                }
                // On a failed create, tableItemStream stays null and errorMessage holds whatever
                // CreateBase reported.
                return false;
            }
            catch (Exception ex)
            {
                // The message goes both to the caller and to the log, where it is tagged with the
                // full type name and method name.
                errorMessage = ex.Message;
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 
        /// Commit a custom table by adding/updating the matching schema record.
        /// 
        /// This is called by the Manage Designer Custom Tables CRUD operations.
        /// 
        /// </summary>
        [OperationContract(Name = "CustomTableCommit")]
        public bool CustomTableCommit(Guid userSessionID, byte[] customTableItemStream)
        {
            try
            {
                if (!_core.server.userSession.FindID(userSessionID))
                {
                    return false;
                }
                // The stream is read as a Schema.CustomTable.Item, and the same raw bytes are
                // forwarded unchanged in the command packet below.
                var item = (Schema.CustomTable.Item)galrarix.Library.Serialize.XmlBinaryRead(customTableItemStream, typeof(Schema.CustomTable.Item), true);
                // The local update runs first and its result is kept in ret. The replication post
                // after it runs whether Update returned true or false.
                bool ret = new Schema.CustomTable.Main(_core).Update(item);

                // Plumb the source code through the network. 
                // This performs better than database communication between ENVs which is delay. And FTP which is much slower.
                // Use of rest does mean untransported code fails gracefully and just waits for the data replication process to catch it up.
                // So its best effort speed up and reliability.
                // And hence in the below code it worries about exception handling as failed http post is ok.
                try
                {
                    // The command endpoint is the environment service REST url with
                    // "/CommandPacket" appended, the same target every replicating operation here
                    // uses.
                    string url = Client.Settings.EnvironmentService.restUrl + "/CommandPacket";
                    // The packet's name string matches this operation's contract name. The
                    // original request bytes are its payload, so the receiver gets exactly what
                    // this host received.
                    var cPacket = new Schema.CommandPacket.Item("CustomTableCommit", 0, "", customTableItemStream);                    
                    // The packet is wrapped in the same XmlBinaryWrite format the service uses for
                    // its own streams before it is posted.
                    Misc.WebPagePost(url, "", "", "", Serialize.XmlBinaryWrite(cPacket, true), true);
                }
                catch { }

                // ret reflects only the local Update. A failed or skipped post never changes it.
                return ret;
            }
            catch (Exception ex)
            {
                // This operation has no errorMessage parameter, so after an exception the caller
                // sees only false and the detail is only in the log.
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 
        /// Commit a custom field by adding/updating the matching schema record.
        /// 
        /// This is called by the Manage Designer Custom Fields CRUD operations.
        /// 
        /// </summary>
        [OperationContract(Name = "CustomFieldCommit")]
        public bool CustomFieldCommit(Guid userSessionID, byte[] customFieldItemStream)
        {
            try
            {
                if (!_core.server.userSession.FindID(userSessionID))
                {
                    return false;
                }
                var item = (Schema.CustomField.Item)galrarix.Library.Serialize.XmlBinaryRead(customFieldItemStream, typeof(Schema.CustomField.Item), true);
                // As with the table commit, ret comes from the local Update, and the packet below
                // is posted regardless of its value.
                bool ret = new Schema.CustomField.Main(_core).Update(item);
                try
                {
                    string url = Client.Settings.EnvironmentService.restUrl + "/CommandPacket";
                    // The payload is the received custom field stream, named after this operation.
                    var cPacket = new Schema.CommandPacket.Item("CustomFieldCommit", 0, "", customFieldItemStream);
                    Misc.WebPagePost(url, "", "", "", Serialize.XmlBinaryWrite(cPacket, true), true);
                }
                catch { }

                // The result of the post is ignored. Only the local Update decides the return
                // value.
                return ret;
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 
        /// Delete a custom table via the schema route but do not delete all its underlying data tables.
        /// 
        /// This is called by the Manage Designer Custom Tables CRUD operations.
        /// 
        /// </summary>
        [OperationContract(Name = "CustomTableDelete")]
        public bool CustomTableDelete(Guid userSessionID, byte[] customTableItemStream)
        {
            try
            {
                if (!_core.server.userSession.FindID(userSessionID))
                {
                    return false;
                }
                var item = (Schema.CustomTable.Item)galrarix.Library.Serialize.XmlBinaryRead(customTableItemStream, typeof(Schema.CustomTable.Item), true);
                // Remove works from the deserialised item. The forwarded packet carries the
                // untouched request bytes, not a re-serialised copy of the item.
                bool ret = new Schema.CustomTable.Main(_core).Remove(item);

                try
                {
                    string url = Client.Settings.EnvironmentService.restUrl + "/CommandPacket";
                    // Posted after the local Remove whatever it returned, under the
                    // "CustomTableDelete" name.
                    var cPacket = new Schema.CommandPacket.Item("CustomTableDelete", 0, "", customTableItemStream);
                    Misc.WebPagePost(url, "", "", "", Serialize.XmlBinaryWrite(cPacket, true), true);
                }
                catch { }

                return ret;
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 
        /// Delete a custom field via the schema route but does not delete its underlying custom data column.
        /// 
        /// This is called by the Manage Designer Custom Fields CRUD operations.
        /// 
        /// </summary>
        [OperationContract(Name = "CustomFieldDelete")]
        public bool CustomFieldDelete(Guid userSessionID, byte[] customFieldItemStream)
        {
            try
            {
                if (!_core.server.userSession.FindID(userSessionID))
                {
                    return false;
                }
                var item = (Schema.CustomField.Item)galrarix.Library.Serialize.XmlBinaryRead(customFieldItemStream, typeof(Schema.CustomField.Item), true);
                // Removes the custom field schema record through Schema.CustomField.Main. The same
                // replication post follows, whether or not the removal succeeded.
                bool ret = new Schema.CustomField.Main(_core).Remove(item);
                try
                {
                    string url = Client.Settings.EnvironmentService.restUrl + "/CommandPacket";
                    var cPacket = new Schema.CommandPacket.Item("CustomFieldDelete", 0, "", customFieldItemStream);
                    Misc.WebPagePost(url, "", "", "", Serialize.XmlBinaryWrite(cPacket, true), true);
                }
                catch { }

                // The return value is the local Remove result alone.
                return ret;
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }
        
        /// <summary>
        /// 
        /// Validate a custom table in respect to its custom fields against sql server. So this interrogates the underlying user data.
        /// 
        /// This is called by the Manage Designer Custom Tables CRUD operations.
        /// 
        /// </summary>
        [OperationContract(Name = "CustomTableValidate")]
        public Status CustomTableValidate(out string errorMessage, Guid userSessionID, string productCode, string tableCode)
        {
            // Unlike the commit and delete operations, this one reports a Status, so an unknown
            // session is shown as Status.InvalidSessionID with an explanatory message.
            errorMessage = "";
            try
            {
                if (!_core.server.userSession.FindID(userSessionID))
                {
                    errorMessage = "invalid session id";
                    return Status.InvalidSessionID;
                }
                // Validate supplies both the status and the message. Any exception from it becomes
                // Status.Error below.
                return new Schema.CustomTable.Main(_core).Validate(productCode, tableCode, out errorMessage);
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                errorMessage = ex.Message;
                return Status.Error;
            }
        }

        /// <summary>
        /// 
        /// Update the underlying data table of a custom column after creation of a custom field. 
        /// Or when updating the custom table record and the ID has changed. Or the product has changed.
        /// Or to delete the user data table. ie ID or product has changed.
        /// This function assume that the source column record, the one that will need updating, has already got initial condition values to geneate the required update statements.
        /// 
        /// </summary>
        /// <param name="removeMode">
        ///    removeMode = true then drop ally data columns and finish
        ///    removeMode = false
        ///        1) if provided, rename user columns that's indexed with the same column id: asc (from down) using the provided list order index
        ///        2) if custom data column doesnt (ie no data at all) delete it first to avoid source type conflicts
        ///        3) if custom data column is missing, ie event 2 or creation, alter add new column
        ///        4) if custom data column exists, then alter it using the original datatype for sql server
        ///        
        /// </param>
        [OperationContract(Name = "CustomTableRuntimeTableUpdate")]
        public Status CustomTableRuntimeTableUpdate(out string errorMessage, Guid userSessionID, byte[] customTableItemStream, bool removeMode)
        {
            // errorMessage starts empty so that a successful RuntimeTableUpdate that leaves it
            // unset still returns a defined value.
            errorMessage = "";
            try
            {
                if (!_core.server.userSession.FindID(userSessionID))
                {
                    errorMessage = "invalid session id";
                    return Status.InvalidSessionID;
                }

                var item = (Schema.CustomTable.Item)galrarix.Library.Serialize.XmlBinaryRead(customTableItemStream, typeof(Schema.CustomTable.Item), true);
                // removeMode is passed straight through. RuntimeTableUpdate decides between
                // dropping the data columns and altering them.
                var stat = new Schema.CustomTable.Main(_core).RuntimeTableUpdate(item, removeMode, out errorMessage);

                // The change is forwarded only when the update reports Status.None, which this
                // service treats as success. Custom table and field commits and deletes post
                // regardless of outcome.
                if (stat == Status.None)
                {
                    try
                    {
                        string url = Client.Settings.EnvironmentService.restUrl + "/CommandPacket";
                        // removeMode travels as its bool.ToString() text, "True" or "False", in
                        // the packet's third field, so the receiving side can repeat the update in
                        // the same mode.
                        var cPacket = new Schema.CommandPacket.Item("CustomTableRuntimeTableUpdate", 0, removeMode.ToString(), customTableItemStream);
                        Misc.WebPagePost(url, "", "", "", Serialize.XmlBinaryWrite(cPacket, true), true);
                    }
                    catch { }
                }

                // The status from RuntimeTableUpdate is returned whether or not the forward post
                // succeeded.
                return stat;
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                errorMessage = ex.Message;
                return Status.Error;
            }
        }

        /// <summary>
        /// 
        /// Request for the dataModel item from an async process (guid) generated in the request process.
        /// Once that process has completed the data model can be retrieved and destroyed with this process.
        /// 
        /// Clients should poll for the data model using an interval function for completion.
        /// 
        /// </summary>
        [OperationContract(Name = "CustomTableProductImageGetAsync")]
        public Guid CustomTableProductImageGetAsync(Guid userSessionID, string productCode, string clientVersionBuild)
        {
            // The session is not checked here. It is handed to ProcessAsync along with the product
            // code and build, and only the new process id comes back for the client to poll with.
            return (new galrarix.Schema.CustomTable.ProcessAsync(_core, userSessionID, productCode, clientVersionBuild)).id;
        }

        /// <summary>
        /// 
        /// Send a copy of all custom table layout definition to the requesting client.
        /// 
        /// This is performed at login and event driven during CRUD operations of the tables.
        /// 
        /// This call does not interface with user data, only schema objects.
        /// 
        /// </summary>
        [OperationContract(Name = "CustomTableProductImageGet")]
        public Status CustomTableProductImageGet(out byte[] productItemStream, out string errorMessage, Guid userSessionID, string productCode, string clientVersionBuild)
        {
            errorMessage = "";
            productItemStream = null;
            // item is declared outside the try so that FindCodeFuzzy can fill it through its out
            // argument before the data model is built.
            Schema.Product.Item item = null;
            try
            {
                if (!_core.server.userSession.FindID(userSessionID))
                {
                    errorMessage = "invalid session id";
                    return Status.InvalidSessionID;
                }
                // An unmatched product code returns Status.InvalidProduct, and the code is echoed
                // in the message.
                if (!_core.product.FindCodeFuzzy(productCode, out item))
                {
                    errorMessage = "Product not found " + productCode;
                    return Status.InvalidProduct;
                }
                // This is an exact string comparison against this host's version build. A null
                // clientVersionBuild throws here, and the catch returns Status.Error.
                if (clientVersionBuild.Equals(_core.client.app.versionBuild.ToString()))
                {
                    var dataModelItem = new ProductDataModelItem(item);
                    // On a matching build, the product data model is serialised and Status.None is
                    // returned.
                    productItemStream = Serialize.XmlBinaryWriteCached(dataModelItem, true);
                    return Status.None;
                }
                // The datamodels do not match, so the custom tables may have changed.
                // We can return the received productItemStream for transport back to the client, 
                // but we do not have to return all the table definitions again - though the items can be internally generated if we need to.
                var dataModelItem2 = new ProductDataModelItem(item);
                // This branch builds the same ProductDataModelItem stream as the matching branch.
                // Only the returned status, IsDifferentVersionBuild, tells the client that its
                // build differs.
                productItemStream = Serialize.XmlBinaryWriteCached(dataModelItem2, true);
                return Status.IsDifferentVersionBuild;

            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                errorMessage = ex.Message;
                // This is the only operation here that forces a garbage collection after an error.
                GC.Collect();
                return Status.Error;
            }
        }

        /// <summary>
        /// Lists every custom table definition. On any failure after the session check, the caller
        /// still receives a serialised empty Schema.CustomTable.List rather than null.
        /// </summary>
        [OperationContract(Name = "CustomTableListGet")]
        public bool CustomTableListGet(out byte[] customTableListStream, out string errorMessage, Guid userSessionID)
        {
            customTableListStream = null;
            errorMessage = "";
            try
            {
                if (!_core.server.userSession.FindID(userSessionID))
                {
                    errorMessage = "invalid session id";
                    return false;
                }

                // ListGet supplies both the list and the error text. On its failure, the empty
                // list is written so clients can always deserialise the stream.
                if (!new Schema.CustomTable.Main(_core).ListGet(out var item, out errorMessage))
                {
                    customTableListStream = galrarix.Library.Serialize.XmlBinaryWrite(new Schema.CustomTable.List(), true);
                    return false;
                }
                // On success the list from ListGet is serialised whole.
                customTableListStream = galrarix.Library.Serialize.XmlBinaryWrite(item, true);
                return true;
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                // The exception path also returns an empty list stream. The only null-stream case
                // is the unknown session.
                customTableListStream = galrarix.Library.Serialize.XmlBinaryWrite(new Schema.CustomTable.List(), true);
                errorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Like CustomTableListGet but for the custom fields of one product and table code pair,
        /// with the same empty-list fallback on failure.
        /// </summary>
        [OperationContract(Name = "CustomFieldListGet")]
        public bool CustomFieldListGet(out byte[] customFieldListStream, out string errorMessage, Guid userSessionID, string productCode, string tableCode)
        {
            customFieldListStream = null;
            errorMessage = "";
            try
            {
                if (!_core.server.userSession.FindID(userSessionID))
                {
                    errorMessage = "invalid session id";
                    return false;
                }

                // productCode and tableCode are passed straight to ListGet, which does the
                // filtering.
                if (!new Schema.CustomField.Main(_core).ListGet(productCode, tableCode, out var item, out errorMessage))
                {
                    customFieldListStream = galrarix.Library.Serialize.XmlBinaryWrite(new Schema.CustomField.List(), true);
                    return false;
                }
                customFieldListStream = galrarix.Library.Serialize.XmlBinaryWrite(item, true);
                return true;
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                customFieldListStream = galrarix.Library.Serialize.XmlBinaryWrite(new Schema.CustomField.List(), true);
                errorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Deletes a form designer record by its idUnique through FormDesigner.Library.Delete.
        /// </summary>
        [OperationContract(Name = "FormDesignerDelete")]
        public bool FormDesignerDelete(Guid userSessionID, string idUnique, string options, out string errorMessage)
        {
            try
            {
                if (!_core.server.userSession.FindID(userSessionID))
                {
                    errorMessage = "invalid session id";
                    return false;
                }
                // The return value and errorMessage both come from Library.Delete.
                return galrarix.FormDesigner.Library.Delete(_core, idUnique, out errorMessage);
            }
            catch (Exception ex)
            {
                // The FormDesigner operations return the exception message without writing to the
                // debug log, unlike the custom table operations.
                errorMessage = ex.Message;
                return false;
            }
        }

        // delete data with conditions provided
        [OperationContract(Name = "FormDesignerDeleteDataConditional")]
        public bool FormDesignerDelete(Guid userSessionID, string idUnique, DateTime dateStart, DateTime dateEnd, string createdBy, string submissionCode, string other, string options, out string errorMessage)
        {
            // This overload shares its C# name with the operation above. Its separate
            // OperationContract name keeps the two apart as distinct service operations.
            try
            {
                if (!_core.server.userSession.FindID(userSessionID))
                {
                    errorMessage = "invalid session id";
                    return false;
                }
                // The date range, creator, submission code and "other" values go straight to
                // DeleteDataConditional, which decides how they limit the deletion.
                return galrarix.FormDesigner.Library.DeleteDataConditional(_core, idUnique, dateStart, dateEnd, createdBy, submissionCode, other, out errorMessage);
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
        }

        [OperationContract(Name = "FormDesignerCommit")]
        public bool FormDesignerCommit(Guid userSessionID, byte[] itemStream, string options, out string errorMessage)
        {
            try
            {
                if (!_core.server.userSession.FindID(userSessionID))
                {
                    errorMessage = "invalid session id";
                    return false;
                }
                // The stream must hold a FormDesigner.FormItem. Any other type fails the cast and
                // returns false with the exception message.
                var item = (galrarix.FormDesigner.FormItem)galrarix.Library.Serialize.XmlBinaryRead(itemStream, typeof(galrarix.FormDesigner.FormItem), true);
                // options is passed on to Commit, which supplies the result and the error text.
                return galrarix.FormDesigner.Library.Commit(_core, item, options, out errorMessage);
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
        }

        [OperationContract(Name = "FormDesignerFind")]
        public bool FormDesignerFind(Guid userSessionID, string idUnique, bool getFieldArrays, bool getStats, bool getData, string options, out byte[] itemStream, out string errorMessage)
        {
            // itemStream is null on every failure path, so the client has a stream only when true
            // is returned.
            itemStream = null;
            try
            {
                if (!_core.server.userSession.FindID(userSessionID))
                {
                    errorMessage = "invalid session id";
                    return false;
                }
                // The three flags choose how much Find loads (field arrays, statistics, data). A
                // miss returns false with Find's message.
                if (!galrarix.FormDesigner.Library.Find(_core, idUnique, getFieldArrays, getStats, getData, out var item, out errorMessage)) return false;
                // The found form item is serialised in the service's usual XmlBinaryWrite format.
                itemStream = galrarix.Library.Serialize.XmlBinaryWrite(item, true);
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
        }

        [OperationContract(Name = "FormDesignerListGet")]
        public bool FormDesignerListGet(Guid userSessionID, bool getFieldArrays, bool getStats, bool getData, string options, out byte[] listStream, out string errorMessage)
        {
            listStream = null;
            try
            {
                if (!_core.server.userSession.FindID(userSessionID))
                {
                    errorMessage = "invalid session id";
                    return false;
                }
                // The second argument to ListGet is always the empty string here, while the three
                // flags are passed through as with Find.
                if (!galrarix.FormDesigner.Library.ListGet(_core, "", getFieldArrays, getStats, getData, out var item, out errorMessage)) return false;
                // The whole form list is serialised into listStream only after ListGet succeeds.
                listStream = galrarix.Library.Serialize.XmlBinaryWrite(item, true);
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
        }

        [OperationContract()]
        public ListSelection LanguagesActiveGet()
        {
            try
            {
                // This operation takes no session id and returns the active language selection
                // directly, not as a byte stream.
                return _core.server.languages.GetActiveLanguages();
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                // After an exception, the caller gets an empty ListSelection.
                return new Schema.Language.ListSelection();
            }
        }

        // Refresh all of the data in a sellarenlised query database
        [OperationContract()]
        public bool SellarenlisedQueryDatabaseTablesRefreshAllData(out string errorMessage, System.Guid userSessionID, System.Guid mqDbItemID)
        {
            // In the sellarenlised query operations, an exception message is prefixed with the
            // type and method name and a line break, rather than being the bare exception text.
            errorMessage = "";
            try
            {
                if (!_core.server.userSession.FindID(userSessionID))
                {
                    errorMessage = "MQ user session id is invalid ";
                    return false;
                }
                // The database list is reloaded from SQL Server on every call rather than cached
                // on the host. Each operation therefore sees the current set of sellarenlised
                // databases.
                var list = new galrarix.SellarenlisedQuery.Database.List(_core);
                // A failed list load is logged and returned with the loader's message.
                if (!list.SqlDatabaseListLoad(out errorMessage))
                {
                    Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errorMessage);
                    return false;
                }
                // The database is matched by its id. Each operation here that acts on a found
                // database item runs Sync(_core, false) on it first. Create is the one that runs
                // Sync(_core, true).
                if (list.Find(mqDbItemID, out var item))
                {
                    item.Sync(_core, false);
                    // The refresh result and its message become the operation's result.
                    return item.TableDataRefreshAll(userSessionID, out errorMessage);
                }
                // The message spans two lines, with the missing id on the second.
                errorMessage = "Cannot refresh data in Sellarenlised Db as it does not exist\r\nID:" + mqDbItemID.ToString();
                return false;
            }
            catch (Exception ex)
            {
                errorMessage = GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message;
                return false;
            }
        }

        // Shrink a sellarenlised query database (the scheduler's [ShrinkDb])
        [OperationContract()]
        public bool SellarenlisedQueryDatabaseShrink(out string errorMessage, System.Guid userSessionID, System.Guid mqDbItemID)
        {
            errorMessage = "";
            try
            {
                if (!_core.server.userSession.FindID(userSessionID))
                {
                    errorMessage = "MQ user session id is invalid ";
                    return false;
                }
                var list = new galrarix.SellarenlisedQuery.Database.List(_core);
                // Unlike the other sellarenlised operations, a load failure here is returned
                // without being logged.
                if (!list.SqlDatabaseListLoad(out errorMessage)) return false;
                if (list.Find(mqDbItemID, out var item))
                {
                    item.Sync(_core, false);
                    // The shrink result and message come straight from DatabaseShrink.
                    return item.DatabaseShrink(out errorMessage);
                }
                errorMessage = "Cannot shrink Sellarenlised Db as it does not exist\r\nID:" + mqDbItemID.ToString();
                return false;
            }
            catch (Exception ex)
            {
                errorMessage = GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message;
                return false;
            }
        }

        [OperationContract()]
        public bool SellarenlisedQueryDatabaseUpdate(out string errorMessage, Guid userSessionID, byte[] updateDbItemStream)
        {
            errorMessage = "";
            // Declared outside the try so the finally block can serialise it. finally runs on
            // every exit, including the unknown-session return, when this is still null.
            galrarix.SellarenlisedQuery.Database.Item updateDbItem = null;
            try
            {
                if (!_core.server.userSession.FindID(userSessionID))
                {
                    errorMessage = "MQ user session id is invalid ";
                    return false;
                }

                // The incoming record carries the id used to find the existing database and the
                // new settings to apply.
                updateDbItem = (galrarix.SellarenlisedQuery.Database.Item)galrarix.Library.Serialize.XmlBinaryRead(updateDbItemStream, typeof(galrarix.SellarenlisedQuery.Database.Item), true);
                var list = new galrarix.SellarenlisedQuery.Database.List(_core);
                if (!list.SqlDatabaseListLoad(out errorMessage))
                {
                    Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errorMessage);
                    return false;
                }

                // Find the old item, rename the old db but not by attaching it, drop it. ie resync of memory and rename
                if (list.Find(updateDbItem.ID, out var oldItem))
                {
                    // Guard exit as a code is required.
                    if (updateDbItem.code.Length <= 0)
                    {
                        // A blank code stops the update before any change. A null code makes the
                        // length check throw, and the catch reports it instead.
                        errorMessage = "Cannot update because Db code is blank! ID:" + updateDbItem.ID.ToString();
                        return false;
                    }

                    // detect change in folders
                    bool refreshData = false;
                    // Folder changes are detected by comparing the XML text of the new and old
                    // tableFolders. Any difference in that text, including order, sets
                    // refreshData. A failure while comparing leaves it false.
                    try
                    {
                        var newFolders = galrarix.Library.Serialize.XmlStringWrite(updateDbItem.tableFolders);
                        var oldFolders = galrarix.Library.Serialize.XmlStringWrite(oldItem.tableFolders);
                        if (!newFolders.Equals(oldFolders))
                        {
                            refreshData = true;
                        }
                    } catch { }

                    // The incoming item takes over the existing item's database name, so the rest
                    // of its settings apply to the database already in place.
                    updateDbItem.DatabaseNameSet(oldItem.DatabaseNameGet());
                    updateDbItem.Sync(_core, false);
                    // The three booleans passed to DatabaseResyncCoreMemory differ by operation:
                    // update passes false, false and the folder-change flag; create passes true,
                    // false, false; delete passes false, true, false.
                    updateDbItem.library.SqlDatabaseUpdateDetails(false);

                    // this will drop and recreate all tables and copy the data
                    return updateDbItem.DatabaseResyncCoreMemory(userSessionID, false, false, refreshData, out errorMessage);
                }
                // No existing database has the incoming id. Both the code and the id are quoted so
                // the caller can see which record was sent.
                errorMessage = "Cannot update Sellarenlised Db as it does not exist\r\nCode:'" + updateDbItem.code + "' ID:" + updateDbItem.ID.ToString();
                return false;
            }
            catch (Exception ex)
            {
                errorMessage = GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message;
                return false;
            }
            finally
            {
                try
                {
                    // The update is forwarded as "MqDatabaseUpdate" on every exit. Its payload is
                    // updateDbItem as it stands at that point, including the database name copied
                    // in above when that step was reached.
                    string url = Client.Settings.EnvironmentService.restUrl + "/CommandPacket";
                    var p = Serialize.XmlBinaryWrite(updateDbItem, true);
                    var cPacket = new Schema.CommandPacket.Item("MqDatabaseUpdate", 0, "", p);
                    Misc.WebPagePost(url, "", "", "", Serialize.XmlBinaryWrite(cPacket, true), true);
                } catch { }
            }
        }

        [OperationContract()]
        public bool SellarenlisedQueryDatabaseLastModifiedGet(out string errorMessage, out DateTime lastModified, Guid userSessionID, Guid mqDbItemID)
        {
            // On every failure path, lastModified keeps this default date of 1 January 1901.
            lastModified = new DateTime(1901, 1, 1);
            errorMessage = "";
            try
            {
                if (!_core.server.userSession.FindID(userSessionID))
                {
                    errorMessage = "MQ user session id is invalid ";
                    return false;
                }

                // The id is looked up among products, not in the sellarenlised database list used
                // elsewhere. The product then supplies its sellarenlised database.
                if (_core.product.FindID(mqDbItemID, out var item))
                {
                    // The id is found among products. If the product's database is not a
                    // SellarenlisedQuery.Database.Item, the as-cast gives null, the next line
                    // throws, and the catch returns false.
                    var databaseItem = (item.SellarenlisedQueryDbGet() as galrarix.SellarenlisedQuery.Database.Item);
                    lastModified = databaseItem.DatabaseModfiedGet();
                    return true;
                }
                // An unknown product id returns false with an empty errorMessage.
                return false;
            }
            catch (Exception ex)
            {
                errorMessage = GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message;
                return false;
            }
        }

        [OperationContract()]
        public bool SellarenlisedQueryDatabaseLastModifiedSet(out string errorMessage, Guid userSessionID, Guid mqDbItemID)
        {
            errorMessage = "";
            try
            {
                if (!_core.server.userSession.FindID(userSessionID))
                {
                    errorMessage = "MQ user session id is invalid ";
                    return false;
                }
                
                if (_core.product.FindID(mqDbItemID, out var item))
                {
                    var databaseItem = (item.SellarenlisedQueryDbGet() as galrarix.SellarenlisedQuery.Database.Item);
                    // The modified marker is set on the product's database, so a later
                    // LastModifiedGet for the same product id reads it back.
                    databaseItem.DatabaseModfiedSet();
                    return true;
                }
                // An unknown product id returns false with an empty errorMessage, as in the
                // getter.
                return false;
            }
            catch (Exception ex)
            {
                errorMessage = GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message;
                return false;
            }
        }

        [OperationContract()]
        public bool SellarenlisedQueryDatabaseCreate(out string errorMessage, Guid userSessionID, byte[] newDbItemStream)
        {
            errorMessage = "";
            // Kept outside the try for the finally block. It stays null if the session check fails
            // before deserialisation.
            galrarix.SellarenlisedQuery.Database.Item newDbItem = null; 
            try
            {
                if (!_core.server.userSession.FindID(userSessionID))
                {
                    errorMessage = "MQ user session id is invalid ";
                    return false;
                }

                newDbItem = (galrarix.SellarenlisedQuery.Database.Item)galrarix.Library.Serialize.XmlBinaryRead(newDbItemStream, typeof(galrarix.SellarenlisedQuery.Database.Item), true);
                var list = new galrarix.SellarenlisedQuery.Database.List(_core);
                if (!list.SqlDatabaseListLoad(out errorMessage))
                {
                    Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errorMessage);
                    return false;
                }

                // Uniqueness is checked by code, not id. A new item whose code is already listed
                // is rejected with that code in the message.
                if (!list.Find(newDbItem.code))
                {
                    // Sync(_core, true) prepares the new item before the SQL database is created.
                    // If creation fails, the method returns before any resync.
                    newDbItem.Sync(_core, true);
                    if (!newDbItem.library.SqlDatabaseCreate(out errorMessage))
                    {
                        return false;
                    }
                    // After the database exists, the resync with the create flags sets up its
                    // in-memory state, and that result is returned.
                    return newDbItem.DatabaseResyncCoreMemory(userSessionID, true, false, false, out errorMessage);
                }
                errorMessage = "This Sellarenlised Db code is already in use\r\nCode:'" + newDbItem.code + "'";
                return false;
            }
            catch (Exception ex)
            {
                errorMessage = GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message;
                return false;
            }
            finally
            {
                try
                {
                    // The packet is posted as "MqDatabaseCreate" on every exit, including the
                    // duplicate-code and failure paths.
                    string url = Client.Settings.EnvironmentService.restUrl + "/CommandPacket";
                    var p = Serialize.XmlBinaryWrite(newDbItem, true);
                    var cPacket = new Schema.CommandPacket.Item("MqDatabaseCreate", 0, "", p);
                    Misc.WebPagePost(url, "", "", "", Serialize.XmlBinaryWrite(cPacket, true), true);
                }
                catch { }
            }
        }

        [OperationContract()]
        public bool SellarenlisedQueryDatabaseDelete(out string errorMessage, Guid userSessionID, Guid mqDatabaseId, string mqDatabaseCode)
        {
            errorMessage = "";
            // Filled by list.Find. It stays null if the database is not found, and the finally
            // block serialises whatever it holds.
            galrarix.SellarenlisedQuery.Database.Item oldDbItem = null; 
            try
            {
                if (!_core.server.userSession.FindID(userSessionID))
                {
                    errorMessage = "MQ user session id is invalid ";
                    return false;
                }
                var list = new galrarix.SellarenlisedQuery.Database.List(_core);
                if (!list.SqlDatabaseListLoad(out errorMessage))
                {
                    Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errorMessage);
                    return false;
                }

                // Only mqDatabaseId is used for the lookup. mqDatabaseCode appears only in the
                // not-found message.
                if (list.Find(mqDatabaseId, out oldDbItem))
                {
                    oldDbItem.Sync(_core, false);
                    var s = "";
                    // The drop error is saved in s because the resync call below overwrites
                    // errorMessage through its out parameter.
                    if (!oldDbItem.library.SqlDatabaseDrop(out errorMessage))
                    {
                        s = errorMessage;
                    }
                    // The resync runs even when the drop failed, so in-memory state is cleared
                    // either way.
                    if (!oldDbItem.DatabaseResyncCoreMemory(userSessionID, false, true, false, out errorMessage))
                    {
                        // Both errors are joined: a drop error "A" and a resync error "B" give
                        // "A\r\nB" and a return of false. With no errors, s is empty and the
                        // result is true.
                        if (s.Length > 0) s += "\r\n";
                        s += errorMessage;
                    }
                    errorMessage = s;
                    return (errorMessage.Length == 0);
                }
                errorMessage = "Cannot drop Sellarenlised Db as Id or code was not found \r\nID: " + mqDatabaseId.ToString() + " Code:'" + mqDatabaseCode + "'";

                return false;
            }
            catch (Exception ex)
            {
                errorMessage = GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message;
                return false;
            }
            finally
            {
                try
                {
                    string url = Client.Settings.EnvironmentService.restUrl + "/CommandPacket";
                    var p = Serialize.XmlBinaryWrite(oldDbItem, true);
                    var cPacket = new Schema.CommandPacket.Item("MqDatabaseDelete", 0, "", p);
                    // The delete is forwarded as "MqDatabaseDelete" with the found item's
                    // serialised form.
                    Misc.WebPagePost(url, "", "", "", Serialize.XmlBinaryWrite(cPacket, true), true);
                }
                catch { }
            }
        }
        
        [OperationContract()]
        public bool SellarenlisedQueryDatabaseIsDisabled(Guid userSessionID)
        {
            try 
            {
                // Returns the inverse of the product setting mqDatabaseAllow. No session check is
                // made.
                return !_core.client.settings.metadata.product.mqDatabaseAllow;
            }
            catch
            {
                // do nothing
            }

            // Reached only when reading the setting throws, so such a failure reports the feature
            // as not disabled.
            return false;
        }

        [OperationContract()]
        public string SellarenlisedQueryDatabaseRestrictionList(Guid userSessionID)
        {
            try 
            {
                // Returns the product's mqDatabaseRestrictList text as stored. The empty string
                // below is the fallback when reading it throws.
                return _core.client.settings.metadata.product.mqDatabaseRestrictList;
            }
            catch
            {
                // do nothing
            }
            return "";
        }

        [OperationContract()]
        public bool SellarenlisedQueryDatabaseListGet(out byte[] dbListStream, out string errorMessage, Guid userSessionID)
        {
            errorMessage = "";
            dbListStream = null;
            try
            {
                if (!_core.server.userSession.FindID(userSessionID))
                {
                    errorMessage = "MQ user session id is invalid ";
                    return false;
                }
                var list = new galrarix.SellarenlisedQuery.Database.List(_core);
                if (!list.SqlDatabaseListLoad(out errorMessage))
                {
                    Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errorMessage);
                    return false;
                }
                // The whole loaded database list is serialised, not just one item.
                dbListStream = galrarix.Library.Serialize.XmlBinaryWrite(list, true);
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 
        /// Return a stream containing all underlying sql Server user tables. But only the schema bit - no data.
        /// 
        /// </summary>
        [OperationContract()]
        public bool SellarenlisedQueryTableListGet(out byte[] mqDbItemStream, out string errorMessage, Guid userSessionID, Guid mqDbId)
        {
            mqDbItemStream = null;
            errorMessage = "";
            try
            {
                if (!_core.server.userSession.FindID(userSessionID))
                {
                    errorMessage = "MQ user session id is invalid ";
                    return false;
                }

                // Each call loads its own database list, as in the other sellarenlised query
                // operations.
                var list = new galrarix.SellarenlisedQuery.Database.List(_core);
                // This operation serialises one database item, but it still needs the full list
                // loaded to find that item by id.
                if (!list.SqlDatabaseListLoad(out errorMessage))
                {
                    Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errorMessage);
                    return false;
                }
                if (!list.Find(mqDbId, out var item))
                {
                    // The "GetTableList:" prefix marks the source of this message. It is both
                    // returned and logged.
                    errorMessage = "GetTableList: MQ database Id was not found " + mqDbId.ToString();
                    Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errorMessage);
                    return false;
                }

                item.Sync(_core, false);
                // TableLoadAll fills the item's table definitions before serialisation. Its
                // failure returns its own message and leaves mqDbItemStream null.
                if (!item.TableLoadAll(out errorMessage))
                {
                    return false;
                }
                mqDbItemStream = galrarix.Library.Serialize.XmlBinaryWrite(item, true);
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message;
                return false;
            }
        }

        [OperationContract()]
        public bool SellarenlisedQueryTableDelete(out string errorMessage, Guid userSessionID, Guid mqDatabaseId, Guid mqTableId)
        {
            errorMessage = "";
            // This flag is the only state the finally block checks. The two ids it posts are
            // parameters, so they are available there on every path.
            bool sessionValid = false;
            try
            {
                if (!_core.server.userSession.FindID(userSessionID))
                {
                    errorMessage = "MQ user session id is invalid ";
                    return false;
                }
                sessionValid = true;
                var list = new galrarix.SellarenlisedQuery.Database.List(_core);
                if (!list.SqlDatabaseListLoad(out errorMessage))
                {
                    Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errorMessage);
                    return false;
                }

                if (list.Find(mqDatabaseId, out var sqlDb))
                {
                    sqlDb.Sync(_core, false);
                    // TableDrop gets the session id along with the table id, and its result and
                    // message are returned.
                    return sqlDb.TableDrop(userSessionID, mqTableId, out errorMessage);

                }
                // The text refers to the database id, because only the database lookup can fail at
                // this point.
                errorMessage = "Cannot drop Sellarenlised Query Table as Db as Id \r\nID: " + mqDatabaseId.ToString();

                return false;
            }
            catch (Exception ex)
            {
                errorMessage = GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message;
                return false;
            }
            finally
            {
                if (sessionValid)
                try
                {
                    string url = Client.Settings.EnvironmentService.restUrl + "/CommandPacket";
                    // Only the two ids are replicated, wrapped in a SyncPacket, instead of a
                    // serialised table. Once the session is accepted, the packet is posted from
                    // finally, whatever the outcome after that.
                    var p = Serialize.XmlBinaryWrite(new SyncPacket { mqTableId = mqTableId, mqDatabaseId = mqDatabaseId }, true);
                    var cPacket = new Schema.CommandPacket.Item("MqTableDelete", 0, "", p);
                    Misc.WebPagePost(url, "", "", "", Serialize.XmlBinaryWrite(cPacket, true), true);
                }
                catch { }
            }
        }

        [OperationContract()]
        public bool SellarenlisedQueryTableDataCleardown(out string errorMessage, Guid userSessionID, Guid mqDatabaseId, Guid mqTableId)
        {
            errorMessage = "";
            try
            {
                if (!_core.server.userSession.FindID(userSessionID))
                {
                    errorMessage = "MQ user session id is invalid ";
                    return false;
                }
                // As with TableDelete, the database list is reloaded and searched by id before any
                // table work.
                var list = new galrarix.SellarenlisedQuery.Database.List(_core);
                if (!list.SqlDatabaseListLoad(out errorMessage))
                {
                    Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, errorMessage);
                    return false;
                }

                if (list.Find(mqDatabaseId, out var sqlDb))
                {
                    sqlDb.Sync(_core, false);
                    // Cleardown runs on the synced database item. Unlike TableDelete, this
                    // operation posts no replication packet.
                    return sqlDb.TableDataCleardown(userSessionID, mqTableId, out errorMessage);

                }
                // Reached only when mqDatabaseId is not in the loaded list.
                errorMessage = "Cannot cleardown data in Sellarenlised Query Table as Db as Id \r\nID: " + mqDatabaseId.ToString();
                return false;
            }
            catch (Exception ex)
            {
                errorMessage = GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message;
                return false;
            }
        }
    }
}
