/*
 * Builds a Schema.Product.Item data model from the query database held in _mqDatabase.
 * DatabaseBuildDatamodelEditMode builds from the database's in-memory table list and hands the
 * product back without registering it. DatabaseBuildDatamodel first calls
 * DataModelConnectionServerAdd, which registers an "MQSYSDM" product once with its catalog pointed
 * at this database. It then reads table definitions from serialized "Meta" settings, copies the
 * connection and licence from that product or the system product, and adds the result to
 * _core.product. Both build paths clone each enabled table, give it its full SQL name and place
 * visible tables in the folder hierarchy, then re-sync the product.
 */
using galrarix.Schema;
using System;
using galrarix.Connection;
using galrarix.Library;
using galrarix.Schema.Product;

namespace galrarix.SellarenlisedQuery.DataModel
{
    public class Library
    {
        /// <summary>
        /// Set only by the two-argument constructor; DataModelConnectionServerAdd and
        /// DatabaseBuildDatamodel read it.
        /// </summary>
        internal Core _core;
        /// <summary>
        /// Source of the title, description, version, tables, settings and table folders copied
        /// into the product.
        /// </summary>
        private galrarix.SellarenlisedQuery.Database.Item _mqDatabase;

        public Library() { }

        /// <summary>
        /// Creates a fresh Core and attaches it to the database only, leaving _core unset, so only
        /// the edit-mode build, which reads _mqDatabase._core, works from this constructor.
        /// </summary>
        public Library(galrarix.SellarenlisedQuery.Database.Item mqDatabase)
        {
            galrarix.Core core = new galrarix.Core();
            _mqDatabase = mqDatabase;
            _mqDatabase._core = core;
        }

        public Library(galrarix.Core core, galrarix.SellarenlisedQuery.Database.Item mqDatabase)
        {
            _core = core;
            _mqDatabase = mqDatabase;
            // Attaches the shared core to the database before any build reads from it.
            _mqDatabase.Sync(core, false);
        }

        /// <summary>
        /// This builds the Data Model from the loaded database
        /// </summary>
        public bool DatabaseBuildDatamodelEditMode(out galrarix.Schema.Product.Item productItem)
        {
            productItem = null;
            // The product code comes from the database's data-model code and the title from the
            // database title.
            galrarix.Schema.Product.Item item = new galrarix.Schema.Product.Item(_mqDatabase.DatabaseDataModelCodeGet(), _mqDatabase.title);
            // The database description is used only when the new product has none of its own.
            if (item.description.xntext.Length == 0)
                item.description.xntext = _mqDatabase.description;
            // The table list is synced to the product before tables are added, so that later Add
            // and Sync calls resolve against this product.
            item.table.Sync(item, true);
            item.version = _mqDatabase.version;
            item.details.author = _mqDatabase.author;
            item.details.comment = _mqDatabase.comments;
            item.history = _mqDatabase.history;
            // Edit mode gives a Custom licence type with a new Licence object; the registered
            // build uses Distributed and a shared licence instead.
            item.licenceType = Schema.Product.Item.LicenceTypeInternal.Custom;
            item.licence = new galrarix.Schema.Product.Licence();
            item.branding.icon = galrarix.Library.Icons.GetIcon("Processes");
            // Created on demand because SqlTableNameFullGet on this library supplies every table's
            // SQL name below.
            if (_mqDatabase.library == null)
                _mqDatabase.library = new galrarix.SellarenlisedQuery.Library(_mqDatabase._core, _mqDatabase);
            // A null folder list is replaced with an empty one so the Count checks below never
            // meet null.
            if (_mqDatabase.tableFolders == null)
                _mqDatabase.tableFolders = new Schema.Hierarchy.List();
            if (_mqDatabase.tableFolders.nodes.Count > 0)
            {
                // Saved folders become the product's starting hierarchy, synced to the product
                // before tables are placed into it.
                item.table.hierarchy = _mqDatabase.tableFolders.Clone();
                item.table.Sync(item, true);
                item.table.hierarchy.Sync(item);
            }
            // With saved folders, a visible table already placed in some folder gets no extra
            // node; without folders every visible table gets a root node. Example: folders hold
            // table A, tables A and B are visible, so only B is added as a new node.
            bool addToFolder = _mqDatabase.tableFolders.nodes.Count > 0;
            foreach (galrarix.SellarenlisedQuery.Table.Item table in _mqDatabase.tables.items)
            {
                if (table.enabled)
                {
                    // The stored data-model table is cloned before its SQL name is replaced, so
                    // the change is made on the clone and not on the table's own model.
                    galrarix.Schema.Table.Item tableItem = table.dataModel.tableItem.Clone(false);
                    tableItem.sql.name = _mqDatabase.library.SqlTableNameFullGet(table);
                    tableItem.SellarenlisedTableSet(table);
                    item.table.Add(tableItem);
                    // Synced after Add so the table is bound to the product's table list.
                    tableItem.Sync(item.table);
                    if (tableItem.visible)
                    {
                        if (addToFolder)
                        {
                            if (!item.table.hierarchy.FindAnyObjectID(tableItem.ID))
                            {
                                galrarix.Schema.Hierarchy.Node hNode = new Schema.Hierarchy.Node(tableItem);
                                item.table.hierarchy.Add(hNode);
                            }
                        }
                        else
                        {
                            galrarix.Schema.Hierarchy.Node hNode = new Schema.Hierarchy.Node(tableItem);
                            item.table.hierarchy.Add(hNode);
                        }
                    }
                }
            }
            // Final syncs run after every table is added so the hierarchy, server-side processes
            // and dictionary see the full table set; the product is then linked back to the source
            // database.
            item.core = _mqDatabase._core;
            item.table.Sync(item, true);
            item.table.hierarchy.Sync(item);
            item.processServerSide.Sync(item);
            item.dictionary.Sync(item);
            item.SellarenlisedQueryDbSet(_mqDatabase);
            productItem = item;
            // Reached only when nothing throws; productItem stays null if an exception leaves the
            // method.
            return true;
        }

        /// <summary>
        /// This method checks if the SLMQSYSDM database for Sellarenlised Q exists before getting it from the db. 
        /// If it doesnt it adds a new item to the mqItems
        /// It also eventually lists the database on the Metadata Explorer
        /// </summary>
        public bool DataModelConnectionServerAdd()
        {
            try
            {
                galrarix.Schema.Product.Item product;
                // Returns at once when the product is already registered, so repeated calls add it
                // only once.
                if (_core.product.FindCode("MQSYSDM", out product))
                    return true;

                // The system product supplies the connection and the template that is copied and
                // retargeted below.
                product = _core.product.GetSystem();
                galrarix.Schema.Product.Item productMQSYSDM = new galrarix.Schema.Product.Item("MQSYSDM", "Sellarenlised Query Server");
                // The same fixed ID is given on every call.
                productMQSYSDM.ID = Data.ValGuid("deec198a-7fc9-4502-8d1c-01a9c4df792e");
                productMQSYSDM.version.major = 1;
                productMQSYSDM.details.author = "Brivirio Pty Ltd";
                productMQSYSDM.details.comment = "";
                productMQSYSDM.history = "";
                productMQSYSDM.licenceType = galrarix.Schema.Product.Item.LicenceTypeInternal.Distributed;
                // The licence is created for this product and loaded from the core.
                productMQSYSDM.licence = new galrarix.Schema.Product.Licence(productMQSYSDM);
                productMQSYSDM.licence.Load(_core);
                productMQSYSDM.branding.icon = galrarix.Library.Icons.GetIcon("Processes");
                productMQSYSDM.connection = product.connection;
                try
                {
                    //This adds the Metadata (MQSYSDM) database onto the Metadata Explorer
                    Connection.Template.List template = new Connection.Template.List();
                    // In each template of the copy, only the first "InitialCatalog" property is
                    // pointed at the query database's name; the break leaves just the inner loop.
                    productMQSYSDM.connectionTemplate = template.Clone(ref product.connectionTemplate);
                    foreach (Connection.Template.Item item in productMQSYSDM.connectionTemplate.items)
                    {
                        foreach (galrarix.Schema.Property.Item pItem in item.property.items)
                        {
                            if (pItem.code.Equals("InitialCatalog"))
                            {
                                pItem.value = _mqDatabase.DatabaseNameGet();
                                break;
                            }
                        }
                    }
                }
                catch
                {
                    // If copying or rewriting fails, the system template is used as is and keeps
                    // its own catalog.
                    productMQSYSDM.connectionTemplate = product.connectionTemplate;
                }
                productMQSYSDM.core = _core;
                _core.product.Add(productMQSYSDM);
                return true;
            }
            catch
            {
                // Any failure is reported only as false; DatabaseBuildDatamodel does not check
                // this result.
                return false;
            }
        }

        /// <summary>
        /// This builds the Data Model from the loaded Database
        /// </summary>
        public bool DatabaseBuildDatamodel()
        {
            DataModelConnectionServerAdd();
            // Each matching setting holds one table definition as a serialized string, read in the
            // loop below.
            galrarix.SellarenlisedQuery.Settings.List settings = _mqDatabase.settings.FindLike(_mqDatabase.settings.TableKeyLike("Meta"));
            galrarix.Schema.Product.Item item = new Schema.Product.Item(_mqDatabase.DatabaseDataModelCodeGet(), _mqDatabase.title);
            if (item.description.xntext.Length == 0)
                item.description.xntext = _mqDatabase.description;
            item.table.Sync(item, true);
            // The product takes the database ID, which edit mode does not copy.
            item.ID = _mqDatabase.ID;
            galrarix.Schema.Product.Item productSystem;
            galrarix.SellarenlisedQuery.Table.Item mqTable;
            // Falls back to the system product when MQSYSDM is still not registered.
            if (!_core.product.FindCode("MQSYSDM", out productSystem))
                productSystem = _core.product.GetSystem();
            item.connection = productSystem.connection;
            // Assigned before the try so a failure while cloning leaves the system template in
            // place.
            item.connectionTemplate = productSystem.connectionTemplate;
            try
            {
                //This adds the Metadata (MQSYSDM) database onto the Metadata Explorer
                Connection.Template.List template = new Connection.Template.List();
                item.connectionTemplate = template.Clone(ref productSystem.connectionTemplate);
                foreach (Connection.Template.Item tempitem in item.connectionTemplate.items)
                {
                    foreach (galrarix.Schema.Property.Item pItem in tempitem.property.items)
                    {
                        // Unlike DataModelConnectionServerAdd, a "Database" property is also
                        // retargeted; whichever of the two comes first in a template is set and
                        // the rest are left.
                        if (pItem.code.Equals("InitialCatalog"))
                        {
                            pItem.value = _mqDatabase.DatabaseNameGet();
                            break;
                        }
                        if (pItem.code.Equals("Database"))
                        {
                            pItem.value = _mqDatabase.DatabaseNameGet();
                            break;
                        }
                    }
                }
            }
            catch
            {
                item.connectionTemplate = productSystem.connectionTemplate;
            }
            item.core = _core;
            item.version = _mqDatabase.version;
            item.details.author = _mqDatabase.author;
            item.details.comment = _mqDatabase.comments;
            item.history = _mqDatabase.history;
            item.licenceType = Schema.Product.Item.LicenceTypeInternal.Distributed;
            try
            {
                // Loads a licence for the source product when it has none; errors here are
                // ignored.
                if (productSystem.licence == null)
                {
                    productSystem.licence = new galrarix.Schema.Product.Licence(productSystem);
                    productSystem.licence.Load(_core);
                }
            }
            catch { }
            try
            {
                // A missing, keyless or expired licence is replaced with a clone of the system
                // product's licence, when the system product has one.
                if (productSystem.licence == null || productSystem.licence.key.Length == 0 || productSystem.licence.isExpired)
                {
                    galrarix.Schema.Product.Item sptemItem = _core.product.GetSystem();
                    if (sptemItem.licence != null)
                        productSystem.licence = sptemItem.licence.Clone();
                }
            }
            catch { }
            // The new product holds the same licence object as the source product.
            item.licence = productSystem.licence;
            item.branding.icon = galrarix.Library.Icons.GetIcon("Processes");
            // Sorting fixes the order in which tables are added and placed in the hierarchy.
            settings.items.Sort();
            if (_mqDatabase.tableFolders == null)
                _mqDatabase.tableFolders = new Schema.Hierarchy.List();
            if (_mqDatabase.tableFolders.nodes.Count > 0)
            {
                item.table.hierarchy = _mqDatabase.tableFolders.Clone();
                item.table.Sync(item, true);
                item.table.hierarchy.Sync(item);
            }
            bool addToFolder = _mqDatabase.tableFolders.nodes.Count > 0;
            foreach (galrarix.SellarenlisedQuery.Settings.Item setting in settings.items)
            {
                mqTable = new Table.Item();
                // The deserialized table replaces the empty instance created on the line above.
                mqTable = mqTable.SerializeStringRead(setting.value.ToString());
                if (mqTable.enabled)
                {
                    // The database's own details are applied to the table before its model is
                    // cloned.
                    _mqDatabase.TableDetailsSet(mqTable);
                    galrarix.Schema.Table.Item tableItem = mqTable.dataModel.tableItem.Clone(false);
                    tableItem.sql.name = _mqDatabase.library.SqlTableNameFullGet(mqTable);
                    tableItem.SellarenlisedTableSet(mqTable);
                    item.table.Add(tableItem);
                    tableItem.Sync(item.table);
                    // Both the stored table and its model must be visible here, while edit mode
                    // checks only the model.
                    if (mqTable.visible && tableItem.visible)
                    {
                        if (addToFolder)
                        {
                            if (!item.table.hierarchy.FindAnyObjectID(tableItem.ID))
                            {
                                galrarix.Schema.Hierarchy.Node hNode = new Schema.Hierarchy.Node(tableItem);
                                item.table.hierarchy.Add(hNode);
                            }
                        }
                        else
                        {
                            galrarix.Schema.Hierarchy.Node hNode = new Schema.Hierarchy.Node(tableItem);
                            item.table.hierarchy.Add(hNode);
                        }
                    }
                }
            }
            item.core = _core;
            item.table.Sync(item, true);
            item.table.hierarchy.Sync(item);
            item.processServerSide.Sync(item);
            item.dictionary.Sync(item);
            item.SellarenlisedQueryDbSet(_mqDatabase);
            // Unlike edit mode, the built product is registered in the core's product list.
            _core.product.Add(item);
            return true;
        }

    }
}
