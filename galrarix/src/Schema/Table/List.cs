/*
 * Keeps the table definitions of one product schema, plus the hierarchy that arranges them into
 * folders, and turns them into the lighter table types sent to callers. Ordinary tables live in
 * items. The global, shared and two special tables (users, userGroups) are held apart from that
 * list, but FindID can still reach them. Methods that change the list or touch files take the
 * private lock, while the lookup and transfer methods read the list directly. After binary
 * deserialization, XML loading or a clone, Sync (or the sync calls inside SerializeRead) hands the
 * list and its product back to every table before the tree is walked. The hierarchy Transfer
 * validates a cloned query, then applies suppress conditions and access rules node by node to
 * build the tree a caller sees.
 */
using System;
using System.Collections;
using System.Reflection;
using Newtonsoft.Json;
using galrarix.Library.SerializeFast;
using galrarix.Library.SerializeFast.IO;
using galrarix.Debug;
using galrarix.Query;
using galrarix.Query.Command;
using Command = galrarix.Query.Command;
using galrarix.Query.Command.Objects;
using galrarix.Query.Library;
using galrarix.Library;
using galrarix.Types.Table;
using System.Xml.Serialization;
using System.Collections.Generic;
using galrarix.Schema.Hierarchy;
using galrarix.Schema.Field;
using galrarix.Schema.Folder;
using System.Linq;

namespace galrarix.Schema.Table
{
    /// <summary>
    /// Serializable both as XML, with tables written as TableItem elements and ID as an attribute,
    /// and through the custom binary writer via INxSerializable; members marked XmlIgnore take no
    /// part in the XML form.
    /// </summary>
    [Serializable()]
    [XmlType(Namespace = "Schema.Table", TypeName = "TableList")]
    public class List : INxSerializable
    {
        /// <summary>
        /// Registration id of this class for the binary serializer; SerializeFastRegister gives
        /// each related table type its own id next to it.
        /// </summary>
        public const short fixedID = 2576;

        /// <summary>
        /// New for every instance; Deserialize and XML loading overwrite it with the stored value.
        /// </summary>
        [XmlAttribute]
        public Guid ID = System.Guid.NewGuid();
        /// <summary>
        /// Owning product, left out of XML, so SerializeRead and Sync set it again. The Transfer
        /// methods use its core and codeUnique, so it must be set before they are called.
        /// </summary>
        [XmlIgnore]
        public Product.Item parent;
        /// <summary>
        /// Holds fields that apply across tables; it is not part of items, so loops over items
        /// never visit it.
        /// </summary>
        public Item globalTable;
        /// <summary>
        /// Table of shared fields, also kept outside items.
        /// </summary>
        public Item sharedTable;
        public SpecialTables specialTables;

        /// <summary>
        /// Ordinary tables in the order kept by Add and Insert; LoadDataTableOrder starts from this
        /// order.
        /// </summary>
        [XmlElement("TableItem")]
        public List<Item> items = new List<Item>();
        /// <summary>
        /// Folder and table tree walked by the hierarchy Transfer and FindUnusedTables; not part of
        /// this object's XML, so SerializeWrite stores it in its own file.
        /// </summary>
        [XmlIgnore]
        public galrarix.Schema.Hierarchy.List hierarchy = new galrarix.Schema.Hierarchy.List();

        [XmlIgnore]
        public bool sortSchema;

        /// <summary>
        /// Guards items while it changes. A C# lock is reentrant for the same thread, so Insert can
        /// call Add while already holding it.
        /// </summary>
        private object lockThis = new object();

        /// <summary>
        /// Direct index into items without locking; an index outside 0..Count-1 throws as
        /// List&lt;T&gt; does.
        /// </summary>
        [XmlIgnore]
        public Item this[int index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }

        //---- constructors ------------------------------------------------------------------------------------------

        public List() 
        {
        }

        /// <summary>
        /// Creates the built-in global and shared tables. The parameterless constructor leaves them
        /// and specialTables null, which FindID and Sync check for.
        /// </summary>
        public List(Product.Item parent)
        {
            // used for global field definitions
            this.parent = parent;
            
            // The global table gets this list as its owner, like every other table.
            globalTable = new Item("_global", "Super Field", Category.Table, this);
            
            // With a null parent, as SerializeRead passes, the global table gets no initialise
            // hooks.
            if (parent != null)
            {
                globalTable.processEvents.onInitialiseGlobal = parent.processEvents.onSuperField;
                globalTable.processEvents.onInitialiseUser = parent.processEvents.onUserSuperField; 
            }
            // define the default mandatory field
            Field.Item fieldItem = new galrarix.Schema.Field.Item();
            fieldItem.category = Field.Category.Field;
            fieldItem.code = "Company";
            fieldItem.description.xntext = "Company";
            fieldItem.dataType = Field.CalDataType.String;
            fieldItem.sql.dataType = Field.SqlDataType.VarChar;
            fieldItem.sql.length = 50;
            fieldItem.parent = globalTable;
            // The seeded Company field is always mandatory in filters and keeps its default value.
            // Its filter restriction is set to Suppress, and it is hidden from view.
            fieldItem.behaviour.filter.mandatory = Field.FilterMandatory.Always;
            fieldItem.behaviour.filter.defaultPreserve = true;
            fieldItem.behaviour.filter.restrict = Field.FilterRestrictions.Suppress;
            fieldItem.visible = false;
            // The field goes into both the field list and the field hierarchy of the global table,
            // so both views contain it.
            globalTable.field.items.Add(fieldItem);
            globalTable.field.hierarchy.Add(fieldItem, globalTable);
            
            sharedTable = new Item("_shared", "Shared Fields", Category.Shared, this);
        }

        /// <summary>
        /// Must run before any binary serialization of these types; each type gets a distinct id,
        /// from 2576 to 2583.
        /// </summary>
        public static void SerializeFastRegister()
        {
            // register each non primitive object for serializefast 
            // cannot use same code and see inherited classes  

            // do not have to return an object instance
            Serialize.Register(typeof(List), fixedID);
            Serialize.Register(typeof(Item), 2577);
            Serialize.Register(typeof(ItemSql), 2580);
            Serialize.Register(typeof(ItemWriteback), 2578);
            Serialize.Register(typeof(ItemSqlOrginal), 2581);
            Serialize.Register(typeof(ItemBehaviour), 2582);
            Serialize.Register(typeof(SpecialTables), 2579);
            Serialize.Register(typeof(ProcessEvents), 2583);
        }

        /// <summary>
        /// The write order is the contract with Deserialize: ID, count, each table, global, shared,
        /// special tables, hierarchy. A new member has to go into the same position in both
        /// methods.
        /// </summary>
        void INxSerializable.Serialize(INxBinaryWriter w)
        {
            w.WriteObject(ID);//1
            // The count goes first so the reader knows how many table objects follow.
            w.WriteObject(items.Count);
            for (int count = 0; count < items.Count; count++)//1
                w.WriteObject(items[count]);
            w.WriteObject(globalTable);//1
            w.WriteObject(sharedTable);//1
            w.WriteObject(specialTables);//1
            w.WriteObject(hierarchy);
        }

        /// <summary>
        /// Reads values back in exactly the order Serialize wrote them; the casts throw if the
        /// stream has a different layout.
        /// </summary>
        void INxSerializable.Deserialize(INxBinaryReader r)
        {
            ID = (Guid)r.ReadObject();//1
            int count = (int)r.ReadObject();//1
            // Replaces the list rather than appending, so reading into an existing instance
            // discards the tables it had.
            items = new List<Item>();
            for (int loop = 0; loop < count; loop++)//1
                items.Add((Item)r.ReadObject());
            globalTable = (Item)r.ReadObject();//1
            sharedTable = (Item)r.ReadObject();//1
            specialTables = (SpecialTables)r.ReadObject();//1
            hierarchy = (galrarix.Schema.Hierarchy.List)r.ReadObject();
            // A new lock object is made so the restored instance has its own.
            lockThis = new Object();
        }

        /// <summary>
        /// Appends under the lock without checking for a duplicate ID or code.
        /// </summary>
        public void Add(Item xitem)
        {
            lock (lockThis)
            {
                items.Add(xitem);
            }
        }

        /// <summary>
        /// Builds the table with the supplied list as its parent, which need not be this list, and
        /// appends it here.
        /// </summary>
        public Item Add(string code, string description, Category category, galrarix.Schema.Table.List parent)
        {
            Item newItem = null;
            lock (lockThis)
            {
                newItem = new Item(code, description, category, parent);
                items.Add(newItem);
            }
            return newItem;
        }

        /// <summary>
        /// Deletes a table together with the hierarchy entries and the fields in other tables that
        /// refer to it, all under the lock. Any exception is logged and reported as false, and
        /// changes made before the exception stay.
        /// </summary>
        public bool Remove(Item xitem)
        {
            try
            {
                // do not remove the global table

                lock (lockThis)
                {
                    // The table's ID is taken once and used for every match below.
                    Guid tableID = xitem.ID;

                    // remove from hierarchy
                    hierarchy.RemoveAllObjectsWith(tableID);

                    // remove all lookups in other tables
                    for (Int32 loop = 0; loop < items.Count; loop++)
                    {
                        // For each ordinary field that has a link, the linked field is looked up
                        // among the same table's fields. If that linked field points at the
                        // removed table, the referring field is dropped.
                        Item fromTableItem = items[loop];

                        // Walking backwards keeps the index valid when Remove shrinks the list.
                        for (int c = fromTableItem.field.items.Count - 1; c >= 0; c--)
                        {
                            Field.Item fieldItem = fromTableItem.field.items[c];

                            if (fieldItem.category == Field.Category.Field && !fieldItem.linkID.Equals(System.Guid.Empty))
                            {
                                if (fromTableItem.field.FindID(fieldItem.linkID, out Field.Item toTableFieldItem))
                                {
                                    if (toTableFieldItem.linkID.Equals(tableID))
                                    {
                                        fromTableItem.field.Remove(fieldItem);
                                    }
                                }
                            }
                        }
                    }

                    // remove all filtered links in other tables
                    for (Int32 loop = 0; loop < items.Count; loop++)
                    {
                        // Join fields hold the target table ID directly in linkID, so every join
                        // to the removed table is dropped from every table in items.
                        Item toTableItem = items[loop];

                        for (int c = toTableItem.field.items.Count - 1; c >= 0; c--)
                        {
                            Field.Item fieldItem = toTableItem.field.items[c];

                            if (fieldItem.category == Field.Category.Join && fieldItem.linkID.Equals(tableID))
                            {
                                toTableItem.field.Remove(fieldItem);
                            }
                        }
                    }

                    // Returns false when the table was not in items, although the hierarchy and
                    // field cleanup above has already run.
                    return items.Remove(xitem);
                }
            }
            catch (Exception except) { Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, except.Message); return false; }
        }

        /// <summary>
        /// Places xitem before or after the table with existingID, under the lock; returns false
        /// and adds nothing when no table has that ID.
        /// </summary>
        public bool Insert(Guid existingID, Item xitem, bool afterItem)
        {
            lock (lockThis)
            {
                for (int loop = 0; loop < items.Count; loop++)
                {
                    if (items[loop].ID.Equals(existingID) == true)
                    {
                        if (afterItem == false)
                        {
                            items.Insert(loop, xitem);
                        }
                        else
                        {
                            // When the match is the last table, Add appends the item; Add takes
                            // the lock again on the same thread, which C# allows.
                            if (loop == items.Count - 1)
                                Add(xitem);
                            else
                                items.Insert(loop + 1, xitem);
                        }
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Existence check with the same search order as the overload below.
        /// </summary>
        public bool FindID(Guid ID)
        {
            return FindID(ID, out _);
        }

        /// <summary>
        /// Searches items first, then globalTable, sharedTable, users and userGroups, so a match in
        /// items wins; xitem is null when nothing matches.
        /// </summary>
        public bool FindID(Guid ID, out Item xitem)
        {
            foreach (Item item in items)
            {
                if (item.ID.Equals(ID) == true)
                {
                    xitem = item;
                    return true;
                }
            }

            if (globalTable != null && globalTable.ID.Equals(ID) == true)
            {
                xitem = globalTable;
                return true;
            }

            if (sharedTable != null && sharedTable.ID.Equals(ID) == true)
            {
                xitem = sharedTable;
                return true;
            }

            if (specialTables != null)
            {
                if (specialTables.users != null && specialTables.users.ID.Equals(ID) == true)
                {
                    xitem = specialTables.users;
                    return true;
                }
                if (specialTables.userGroups != null && specialTables.userGroups.ID.Equals(ID) == true)
                {
                    xitem = specialTables.userGroups;
                    return true;
                }
            }

            xitem = null;
            return false;
        }

        /// <summary>
        /// Case-insensitive pass over items only. If it finds nothing, or ignorCase is false, the
        /// exact search runs, and that search also covers the special tables.
        /// </summary>
        public bool FindCode(string code, bool ignorCase)
        {
            if (ignorCase == true)
            {
                foreach (Item item in items)
                {
                    if (item.code.Equals(code, StringComparison.OrdinalIgnoreCase) == true)
                    {
                        return true;
                    }
                }
            }
            // For example, with ignorCase true, code "orders" and a users table coded "Orders":
            // items give no match, and the exact fallback compares "orders" to "Orders" and
            // returns false.
            return FindCode(code);
        }
        /// <summary>
        /// Same search order as the overload above, also returning the match; the global and shared
        /// tables are never searched by code.
        /// </summary>
        public bool FindCode(string code, bool ignorCase, out Item xitem)
        {
            if (ignorCase == true)
            {
                foreach (Item item in items)
                {
                    if (item.code.Equals(code, StringComparison.OrdinalIgnoreCase) == true)
                    {
                        xitem = item;
                        return true;
                    }
                }
            }

            return FindCode(code, out xitem);
        }

        public bool FindCode(string code)
        {
            return FindCode(code, out _);
        }

        /// <summary>
        /// Ordinal, case-sensitive match over items, then users and userGroups; an empty code
        /// returns false at once.
        /// </summary>
        public bool FindCode(string code, out Item xitem)
        {
            if (code.Length == 0)
            {
                xitem = null;
                return false;
            }

            foreach (Item item in items)
            {
                if (item.code.Equals(code) == true)
                {
                    xitem = item;
                    return true;
                }
            }

            if (specialTables != null)
            {
                if (specialTables.users != null && specialTables.users.code.Equals(code) == true)
                {
                    xitem = specialTables.users;
                    return true;
                }
                if (specialTables.userGroups != null && specialTables.userGroups.code.Equals(code) == true)
                {
                    xitem = specialTables.userGroups;
                    return true;
                }
            }

            xitem = null;
            return false;
        }

        /// <summary>
        /// Same order as FindCode, but every comparison, including those on the special tables,
        /// ignores case.
        /// </summary>
        public bool FindCodeIgnoreCase(string code, out Item xitem)
        {
            if (code.Length == 0)
            {
                xitem = null;
                return false;
            }

            foreach (Item item in items)
            {
                if (item.code.Equals(code, StringComparison.OrdinalIgnoreCase) == true)
                {
                    xitem = item;
                    return true;
                }
            }

            if (specialTables != null)
            {
                if (specialTables.users != null && specialTables.users.code.Equals(code, StringComparison.OrdinalIgnoreCase) == true)
                {
                    xitem = specialTables.users;
                    return true;
                }
                if (specialTables.userGroups != null && specialTables.userGroups.code.Equals(code, StringComparison.OrdinalIgnoreCase) == true)
                {
                    xitem = specialTables.userGroups;
                    return true;
                }
            }

            xitem = null;
            return false;
        }
        /// <summary>
        /// Matches against each table's original SQL schema and name, skipping tables whose
        /// original name is empty. A schema of "!" means tableName may hold schema and name joined
        /// together, or the name alone.
        /// </summary>
        public bool FindSqlTableName(string tableSchema, string tableName, out Item xitem)
        {
            // find as schema+name
            if (tableSchema.Equals("!") == true)
            {
                foreach (Item item in items)
                {
                    if (item.sql.orginal.name.Length != 0)
                    {
                        // For example, schema "dbo" and name "Orders" match tableName "dboOrders"
                        // here, or "Orders" on the next test; both tests ignore case.
                        if ((item.sql.orginal.schema + item.sql.orginal.name).Equals(tableName, StringComparison.OrdinalIgnoreCase) == true)
                        {
                            xitem = item;
                            return true;
                        }
                        if (item.sql.orginal.name.Equals(tableName, StringComparison.OrdinalIgnoreCase) == true)
                        {
                            xitem = item;
                            return true;
                        }
                    }
                }
            }
            else
            {
                // Otherwise schema and name must both match, ignoring case; the first qualifying
                // table in items wins.
                foreach (Item item in items)
                {
                    if (item.sql.orginal.name.Length != 0)
                    {
                        if (item.sql.orginal.schema.Equals(tableSchema, StringComparison.OrdinalIgnoreCase) == true)
                        {
                            if (item.sql.orginal.name.Equals(tableName, StringComparison.OrdinalIgnoreCase) == true)
                            {
                                xitem = item;
                                return true;
                            }
                        }
                    }
                }
            }

            xitem = null;
            return false;
        }

        /// <summary>
        /// Deep copy made by an XML round trip, so the copy holds only what the XML form carries;
        /// an empty XML string gives an empty list.
        /// </summary>
        public List Clone()
        {
            string xml = Serialize.XmlStringWrite(this);
            if (xml.Length == 0)
                return new List();
            return (List)Serialize.XmlStringRead(xml, this.GetType());
        }

        /// <summary>
        /// Hands this list and its product to every table after loading or copying. With
        /// fullBinarySync it also rebuilds each table's field hierarchy and the table hierarchy;
        /// the global, shared and special tables have their fields rebuilt on every call.
        /// </summary>
        public void Sync(Product.Item parent, bool fullBinarySync)
        {
            lock (lockThis)
            {
                this.parent = parent;

                // sync tables
                for (int loop = 0; loop < items.Count; loop++)
                {
                    // Each table gets this list as its owner before its descriptions are synced
                    // with the product.
                    items[loop].Sync(this);
                    items[loop].description.Sync(parent);
                    items[loop].descriptionExt.Sync(parent);
                    // sync table fields
                    if (fullBinarySync == true)
                        items[loop].field.hierarchy.SyncTableFields(items[loop]);
                }

                // sync hierarchy  
                if (fullBinarySync == true && hierarchy != null)
                    hierarchy.Sync(this);

                // sync globals
                if (globalTable != null)
                {
                    globalTable.Sync(this);

                    // sync fields
                    if (globalTable.field != null && globalTable.field.hierarchy != null)
                        globalTable.field.hierarchy.SyncTableFields(globalTable);
                }

                // sync shared
                if (sharedTable != null)
                {
                    sharedTable.Sync(this);

                    // sync fields
                    if (sharedTable.field != null && sharedTable.field.hierarchy != null)
                        sharedTable.field.hierarchy.SyncTableFields(sharedTable);
                }

                // sync special tables
                if (specialTables != null)
                {
                    // Called before users and userGroups are read below, which happens without
                    // null checks on either.
                    specialTables.CreateDefaultsIfRequired();

                    specialTables.users.Sync(this);
                    specialTables.users.description.Sync(parent);
                    if (specialTables.users.field != null && specialTables.users.field.hierarchy != null)
                        specialTables.users.field.hierarchy.SyncTableFields(specialTables.users);

                    specialTables.userGroups.Sync(this);
                    specialTables.userGroups.description.Sync(parent);
                    if (specialTables.userGroups.field != null && specialTables.userGroups.field.hierarchy != null)
                        specialTables.userGroups.field.hierarchy.SyncTableFields(specialTables.userGroups);
                }

            }
        }

        /// <summary>
        /// Sets the status on ordinary tables only; the global, shared and special tables keep
        /// theirs.
        /// </summary>
        public void ProcessStatusSetAll(ProcessStatus status)
        {
            foreach (var item in items)
            {
                item.processStatus = status;
            }
        }

        /// <summary>
        /// Appends "Tables\" straight onto directory, so the caller must supply a trailing
        /// separator: "root\" becomes "root\Tables\".
        /// </summary>
        public string folderName(string directory)
        {
            return directory + @"Tables\";
        }
        /// <summary>
        /// Writes one file per table through each table's own writer, plus fixed files for global,
        /// shared, hierarchy, users and userGroups, creating the folder first if needed.
        /// specialTables must be set, since it is read without a check.
        /// </summary>
        public void SerializeWrite(string directory)
        {
            lock (lockThis)
            {
                Files.FolderEnsureExists(folderName(directory), true);

                foreach (Item item in items)
                {
                    item.SerializeWrite(folderName(directory));
                }

                Serialize.XmlFileWrite(folderName(directory) + "_global.xml", globalTable);
                Serialize.XmlFileWrite(folderName(directory) + "_shared.xml", sharedTable);
                Serialize.XmlFileWrite(folderName(directory) + "_hiearchy.xml", hierarchy);

                Serialize.XmlFileWrite(folderName(directory) + "_users.xml", specialTables.users);
                Serialize.XmlFileWrite(folderName(directory) + "_userGroups.xml", specialTables.userGroups);
            }
        }
        /// <summary>
        /// Builds and returns a new list from a folder written by SerializeWrite; this instance
        /// supplies only its parent and member types. On error it logs and returns the partly
        /// filled result, not null.
        /// </summary>
        public List SerializeRead(string directory, bool excludeUnsed)
        {
            // The parent constructor seeds a global and a shared table, which the files below
            // replace.
            List schemaTables = new List(null);
            string fileName = "";
            try
            {
                // Every *.xml file in the folder except the five fixed files, which are passed
                // tab-separated, is read as a table.
                lock (lockThis)
                {
                    // read in items and add to list
                    ArrayList tableFiles = Files.FolderGetFiles(folderName(directory), "*.xml", "_global.xml\t_shared.xml\t_users.xml\t_userGroups.xml\t_hiearchy.xml\t");
                    Item schemaTableItem = null;
                    Item emptyTable = new Item();
                    foreach (string tableFile in tableFiles)
                    {
                        // With excludeUnsed, files whose names end in "$$.xml" (any case) are
                        // skipped: "Orders$$.xml" is left out, "Orders.xml" is read.
                        if (excludeUnsed == false || !tableFile.EndsWith("$$.xml", StringComparison.CurrentCultureIgnoreCase))
                        {
                            // A null result means the file yielded no table, and it is skipped.
                            schemaTableItem = emptyTable.SerializeRead(tableFile);
                            if (schemaTableItem != null)
                                schemaTables.Add(schemaTableItem);
                        }
                    }

                    // read in GLOBAL  
                    schemaTables.globalTable = (Item)Serialize.XmlFileRead(folderName(directory) + "_global.xml", globalTable.GetType());
                    // Runs against the seeded hierarchy, which is replaced once _hiearchy.xml is
                    // read below.
                    schemaTables.hierarchy.SyncTableFields(schemaTables.globalTable);

                    // read in SHARED
                    schemaTables.sharedTable = (Item)Serialize.XmlFileRead(folderName(directory) + "_shared.xml", sharedTable.GetType());
                    schemaTables.hierarchy.SyncTableFields(schemaTables.sharedTable);

                    // read in USER
                    schemaTables.specialTables = new SpecialTables(this);
                    // A missing user file leaves whatever the new SpecialTables holds. Both user
                    // files are read as the shared table's type.
                    fileName = folderName(directory) + "_users.xml";
                    if (System.IO.File.Exists(fileName))
                    {
                        schemaTables.specialTables.users = (Item)Serialize.XmlFileRead(fileName, sharedTable.GetType());
                    }
                    fileName = folderName(directory) + "_userGroups.xml";
                    if (System.IO.File.Exists(fileName))
                    {
                        schemaTables.specialTables.userGroups = (Item)Serialize.XmlFileRead(fileName, sharedTable.GetType());
                    }

                    // read in hierarchy
                    schemaTables.hierarchy = (galrarix.Schema.Hierarchy.List)Serialize.XmlFileRead(folderName(directory) + "_hiearchy.xml", hierarchy.GetType());

                    // sync schemaTables
                    schemaTables.parent = parent;

                    // hierarchy
                    schemaTables.hierarchy.Sync(schemaTables);

                    // fields 
                    for (int loop = 0; loop < schemaTables.items.Count; loop++)
                    {
                        // Each table's field hierarchy is synced against the new list only after
                        // the table hierarchy has been synced.
                        schemaTables.items[loop].field.hierarchy.Sync(schemaTables);
                    }

                    // specialFields
                    if (schemaTables.specialTables != null)
                    {
                        if (schemaTables.specialTables.users != null)
                            schemaTables.specialTables.users.field.hierarchy.Sync(schemaTables);
                        if (schemaTables.specialTables.userGroups != null)
                            schemaTables.specialTables.userGroups.field.hierarchy.Sync(schemaTables);
                    }

                    return schemaTables;
                }
            }
            catch (Exception except)
            {
                // Only the message is logged; schemaTables may be missing tables or still hold the
                // seeded global and shared tables.
                Log.ShowError(typeof(List).FullName + "." + MethodBase.GetCurrentMethod().Name, except.Message);
                return schemaTables;
            }
        }

        /// <summary>
        /// Builds the type view of the one table named by queryItem.tableCode for a user session.
        /// Validation runs on a clone, so the caller's query changes only through the status copied
        /// back on failure.
        /// </summary>
        public bool Transfer(Guid userSessionID, Command.Item queryItem, out Types.Table.Item tableTypeItem)
        {
            tableTypeItem = null;

            try
            {
                galrarix.Query.Command.Item clonedQueryItem = queryItem.Clone();

                galrarix.Query.Process process = new galrarix.Query.Process(parent.core);
                // Validation at table level; on failure the clone's status is copied back so the
                // caller can see why.
                if (process.Validate(userSessionID, clonedQueryItem, ValidLevel.Table) == false)
                {
                    queryItem.status = clonedQueryItem.status;
                    return false;
                }

                Resolver resolver = new Resolver(clonedQueryItem);

                for (int loop = 0; loop < items.Count; loop++)
                {
                    // Exact, case-sensitive code match on ordinary tables only; no match returns
                    // false with tableTypeItem null.
                    if (items[loop].code.Equals(queryItem.tableCode) == true)
                    {
                        // return the table
                        items[loop].Transfer(resolver, out tableTypeItem);

                        // Access denial is taken from the validated clone's details, only when
                        // they are MainDetails.
                        if (clonedQueryItem != null && clonedQueryItem.details is MainDetails)
                        {
                            MainDetails details = clonedQueryItem.details as MainDetails;
                            if (details != null)
                            {
                                tableTypeItem.accessDenied = details.tableAccessDenied;
                            }
                        }

                        return true;
                    }
                }

                return false;
            }
            catch (Exception except) { Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, except.Message); return false; }
        }

        /// <summary>
        /// Administration path: builds an empty query in mode None for this product and lists the
        /// tables. parent must be set.
        /// </summary>
        public bool Transfer(out Types.Table.List tableTypeList, bool showHiddenTables)
        {
            // for administration 
            Command.Item queryItem = new Command.Item(QueryMode.None, "", parent.codeUnique, "");
            return Transfer(queryItem, out tableTypeList, showHiddenTables);
        }
        /// <summary>
        /// No validation or resolver is used; each table is transferred with a null resolver. An
        /// exception logs and returns false, with the list holding whatever was added so far.
        /// </summary>
        public bool Transfer(Command.Item queryItem, out Types.Table.List tableTypeList, bool showHiddenTables)
        {
            tableTypeList = new Types.Table.List();

            try
            {
                Types.Table.Item tableTypeItem;
                for (int loop = 0; loop < items.Count; loop++)
                {
                    // Hidden tables are added only when showHiddenTables is true.
                    if (items[loop].visible || showHiddenTables)
                    {
                        items[loop].Transfer(null, out tableTypeItem);
                        tableTypeList.Add(tableTypeItem);
                    }
                }
                return true;
            }
            catch (Exception except) { Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, except.Message); return false; }
        }

        /// <summary>
        /// Walks the hierarchy from its root nodes after validating a clone of the query at
        /// super-field level, and emits the folder and table nodes the user may see. A node is
        /// skipped when it is hidden, suppressed by a condition, not allowed for a writeback query
        /// or hidden by access rules; children go through TransferSubNodes.
        /// </summary>
        public bool Transfer(Guid userSessionID, Command.Item queryItem, out Types.Table.Hierarchy tableHierarchy, bool showHiddenTables)
        {
            tableHierarchy = new Types.Table.Hierarchy();

            HierarchyNode tableHierarchyNode;
            Item schemaItem;
            Folder.Item folderItem;
            int hierarchyDepth = 1;

            int errorCount = 0;
            try
            {
                galrarix.Query.Command.Item clonedQueryItem = queryItem.Clone();

                // validate the query and apply super filters
                galrarix.Query.Process process = new galrarix.Query.Process(parent.core);
                if (process.Validate(userSessionID, clonedQueryItem, ValidLevel.SuperFields) == false)
                {
                    queryItem.status = clonedQueryItem.status;
                    return false;
                }

                Resolver resolver = new Resolver(clonedQueryItem);

                string tableAccessDeniedList = "";
                // The deny list is read from the validated clone's MainDetails; otherwise it stays
                // empty and no access rules run.
                if (clonedQueryItem != null && clonedQueryItem.details != null && clonedQueryItem.details is MainDetails)
                    tableAccessDeniedList = ((MainDetails)clonedQueryItem.details).tableAccessDeniedList;
                // if scheduler hint then globaly deny fileList  (needs to be turned off to allow full backup)
                    if (queryItem != null && queryItem.options != null && queryItem.options.hints.Length > 0 && queryItem.options.hints.Contains("<Scheduler/>") == false)
                {
                    // maintain full product referres code on spawn 
                    if (queryItem.productCode.Equals("System") == true && queryItem.tableCode.Equals("FileList") == true)
                    {
                        // When hints exist and none is the scheduler hint, a System/FileList query
                        // adds FileList to the deny list, wrapped in commas to match the ",code,"
                        // form used by the access check.
                        tableAccessDeniedList += ",FileList,";
                    }
                }

                // process the hierarchy structure
                for (int loop = 0; loop < this.hierarchy.nodes.Count; loop++)
                {
                    Node hierarchyItem = this.hierarchy.nodes[loop];
                    // A broken node is skipped together with all its children.
                    if (hierarchyItem.isBroken == false)
                    {
                        tableHierarchyNode = null;

                        // Resolver context is cleared for each node, so suppress conditions and
                        // description text see only the current folder or table.
                        resolver._folderItem = null;
                        resolver._tableItem = null;
                        resolver._fieldItem = null;
                        switch (hierarchyItem.category)
                        {
                            case Hierarchy.Category.Folder:
                                folderItem = hierarchyItem.folder;
                                resolver._folderItem = folderItem;
                                // A hidden folder, with its whole subtree, is dropped unless
                                // showHiddenTables is set.
                                if (folderItem.visible == false && showHiddenTables == false)
                                    continue;

                                // check for suppress
                                if (folderItem.suppressCondition.Length > 0)
                                {
                                    try
                                    {
                                        // A true condition drops the node and its subtree; a
                                        // condition that throws leaves the node in.
                                        if (resolver.ParseCondition(folderItem.suppressCondition) == true)
                                            continue;
                                    }
                                    catch (Exception except)
                                    {
                                        // errorCount is shared with TransferSubNodes by ref. Every
                                        // parse error is counted, but at most five are logged for
                                        // the whole tree.
                                        errorCount++;
                                        if (errorCount <= 5)
                                        {
                                            Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, except.Message + "\r\nOn Table Tree Hierarchy Node Folder '" + hierarchyItem.folder.description.getText() + "'\r\n" + folderItem.suppressCondition);
                                        }
                                    }
                                }

                                tableHierarchyNode = new HierarchyNode(HierarchyCategory.Folder, folderItem.ID, folderItem.code, "", folderItem.description.getText(resolver));
                                tableHierarchyNode.visible = folderItem.visible;

                                tableHierarchyNode.iconKey = "FolderClosed";
                                break;

                            case Hierarchy.Category.Table:
                                schemaItem = hierarchyItem.table.item;
                                resolver._tableItem = schemaItem;
                                // A table is skipped when it is hidden without showHiddenTables,
                                // when it is flagged suppressAtRootLevel, or when its comment has
                                // "[Ext:" and its description is empty.
                                if ((schemaItem.visible == false && showHiddenTables == false) || hierarchyItem.table.item.behaviour.suppressAtRootLevel == true || (hierarchyItem.table.item.comment.Contains("[Ext:") == true && hierarchyItem.table.item.description.getText().Length == 0))
                                    continue;

                                // check for suppress
                                if (hierarchyItem.table.item.behaviour.suppressCondition.Length > 0)
                                {
                                    try
                                    {
                                        if (resolver.ParseCondition(hierarchyItem.table.item.behaviour.suppressCondition) == true)
                                            continue;
                                    }
                                    catch (Exception except)
                                    {
                                        errorCount++;
                                        if (errorCount <= 5)
                                        {
                                            Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, except.Message + "\r\nOn Table Tree Hierarchy Node Code '" + hierarchyItem.table.item.code + "'\r\n" + hierarchyItem.table.item.behaviour.suppressCondition);
                                        }
                                    }

                                }

                                // bypass WB fields for writeback queries
                                if (queryItem.mode == QueryMode.Writeback && schemaItem.behaviour.allowWriteBack == false)
                                    continue;

                                tableHierarchyNode = new HierarchyNode(HierarchyCategory.Table, schemaItem.ID, schemaItem.code, schemaItem.codeDisplay, schemaItem.description.getText(resolver));
                                tableHierarchyNode.visible = schemaItem.visible;
                                // Default icon. The access rules below can replace it with Lock,
                                // and the role check runs last, so Audit wins over Lock.
                                tableHierarchyNode.iconKey = schemaItem.GetIconKey(); // tree nodes use default 'Form-Section' icon hardcoded

                                // apply rules

                                if (tableAccessDeniedList.Length > 0)
                                    if (TransferNodesTableAccessLogic(clonedQueryItem, tableAccessDeniedList, schemaItem.code, tableHierarchyNode) == true)
                                    {
                                        // bypass node to table
                                        continue;
                                    }

                                // apply role -------------------
                                try
                                {
                                    // Marks tables whose product and code appear in the active
                                    // role cache lists, such as "[P]" and "[P,T," for product P
                                    // and table T. Any exception here is ignored and the node
                                    // keeps its icon.
                                    if (SecurityRole._cache.active == true
                                    && SecurityRole._cache.matchProductList.Contains("[" + schemaItem.parent.parent.code + "]")
                                    && SecurityRole._cache.matchCodePathList.Contains("[" + schemaItem.parent.parent.code + "," + schemaItem.code + ","))
                                    {
                                        tableHierarchyNode.iconKey = "Audit";
                                    }
                                }
                                catch
                                {
                                }
                                break;

                            default:
                                continue;
                        }

                        if (tableHierarchyNode != null)
                        {
                            tableHierarchy.Add(tableHierarchyNode);
                            // Children are walked only below nodes that were emitted, so a skipped
                            // folder hides everything under it.
                            if (hierarchyItem.nodes != null && hierarchyItem.nodes.Count > 0)
                                TransferSubNodes(clonedQueryItem, tableAccessDeniedList, hierarchyItem, ref tableHierarchyNode, ref hierarchyDepth, ref resolver, ref errorCount, showHiddenTables);
                        }
                    }
                }
                return true;
            }
            catch (Exception except)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, except.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns true when the table node must be left out. Sets accessDenied and a Lock icon
        /// when the node should show but locked. Otherwise returns false. Table codes in the list
        /// are matched with surrounding commas.
        /// </summary>
        private bool TransferNodesTableAccessLogic(Command.Item query, string tableAccessDeniedList, string tableCode, HierarchyNode node)
        {
            if (tableAccessDeniedList.Length == 0)
                return false;

            // maintain full product referres code on spawn 
            if (query.productCode.Equals("System") == true && tableCode.Equals("FileList") == true)
            {
                // For a System product query, FileList is always dropped whenever any deny list
                // exists.
                return true;
            }

            // special tag
            if (tableAccessDeniedList.Contains("<Super_") == false)
            {
                //[_Hide] or [_RestrictWithHide]
                if (tableAccessDeniedList.Contains("," + tableCode + ",") == true)
                {
                    // A plain list without "<Super_" blocks: list ",Orders,[_Hide]" with code
                    // "Orders" drops the node; without [_Hide] or [_RestrictWithHide] the node
                    // shows locked.
                    if (tableAccessDeniedList.Contains("[_RestrictWithHide]") == true || tableAccessDeniedList.Contains("[_Hide]") == true)
                    {
                        return true;
                    }
                    else
                    {
                        node.accessDenied = true;
                        node.iconKey = "Lock";
                    }
                }
                // apply default if nothing found
                return false;
            }

            // extract Super_ACC (with default)
            string tag = "DEFAULTS";
            // The block tag comes from the first filter whose codePath is non-empty and has no
            // "/", preferring its unresolved value over its value. Any exception here keeps the
            // tag found so far.
            try
            {
                 foreach (Command.FilterItem filterItem in query.filter.items)
                {
                    if (filterItem.codePath != null && filterItem.codePath.Contains("/") == false && filterItem.codePath.Length > 0)
                    {
                        if (filterItem.items[0].unresolvedValue != null && filterItem.items[0].unresolvedValue.Length > 0)
                        {
                          tag = filterItem.items[0].unresolvedValue; // short format
                            break;
                        }
                        else
                        {
                            tag = filterItem.items[0].value; // long format
                            break;
                        }
                    }
                }
                // A null value from the filter falls back to DEFAULTS.
                if (tag == null)
                    tag = "DEFAULTS"; // do not remove trim off if codePath="" then it returns null]
            }
            catch
            {
            }
            string remainder;
            string super;
            // Looks for the block named by the tag, then for the DEFAULTS block, and uses the
            // whole list when neither exists.
            if (Strings.FindBlock("<Super_" + tag + ">", "</Super>", ref tableAccessDeniedList, out remainder, out super) == false)
                if (Strings.FindBlock("<Super_DEFAULTS>", "</Super>", ref tableAccessDeniedList, out remainder, out super) == false)
                    super = tableAccessDeniedList;

            //[_ApplySuper]  or [_RestrictWithHide]
            if (super.Contains("[_ApplySuper]") == true)
            {
                // [_ApplySuper] makes the block apply to every table, whatever codes it lists. For
                // example, "<Super_A>[_ApplySuper][_Hide]</Super>" with tag A drops every table.
                if (super.Contains("[_RestrictWithHide]") == true || super.Contains("[_Hide]") == true)
                {
                    return true;
                }
                else
                {
                    node.accessDenied = true;
                    node.iconKey = "Lock";
                }
            }
            else if (super.Contains("," + tableCode + ",") == true)
            {
                // Otherwise only tables listed as ",code," in the block are hidden or locked.
                if (super.Contains("[_RestrictWithHide]") == true || super.Contains("[_Hide]") == true)
                {
                    return true;
                }
                else
                {
                    node.accessDenied = true;
                    node.iconKey = "Lock";
                }
            }
            return false;
        }

        /// <summary>
        /// Recursive helper for the hierarchy Transfer. It applies the same node rules to the
        /// children of parentHierarchyItem and adds the results under parentHierarchyNode. Depth,
        /// resolver and errorCount are shared by ref across the whole walk.
        /// </summary>
        public bool TransferSubNodes(Command.Item queryItem, string tableAccessDeniedList, Node parentHierarchyItem, ref HierarchyNode parentHierarchyNode, ref int hierarchyDepth, ref Resolver resolver, ref int errorCount, bool showHiddenTables)
        {
            try
            {
                if (parentHierarchyNode == null)
                    return true;

                if (parentHierarchyItem.nodes == null)
                    return true;
                if (parentHierarchyItem.nodes.Count < 1)
                    return true;

                // dummy tables have a depth
                hierarchyDepth++;
                // Depth is 1 at the root and rises on each entry, so nodes are added down to depth
                // 18; a deeper call returns true without adding anything.
                if (hierarchyDepth > 18)
                    return true;

                HierarchyNode tableHierarchyNode;
                Node hierarchyItem;
                Item schemaItem;
                Folder.Item folderItem;

                // process the hierarchy structure
                for (int loop = 0; loop < parentHierarchyItem.nodes.Count; loop++)
                {
                    hierarchyItem = parentHierarchyItem.nodes[loop];
                    if (hierarchyItem.isBroken == false)
                    {
                        tableHierarchyNode = null;

                        // Same per-node reset as at root level.
                        resolver._folderItem = null;
                        resolver._tableItem = null;
                        resolver._fieldItem = null;
                        switch (hierarchyItem.category)
                        {
                            case Hierarchy.Category.Folder:
                                folderItem = hierarchyItem.folder;
                                resolver._folderItem = folderItem;
                                if (folderItem.visible == false && showHiddenTables == false)
                                    continue;

                                // check for suppress
                                if (folderItem.suppressCondition.Length > 0)
                                {
                                    try
                                    {
                                        if (resolver.ParseCondition(folderItem.suppressCondition) == true)
                                            continue;
                                    }
                                    catch (Exception except)
                                    {
                                        errorCount++;
                                        if (errorCount <= 5)
                                        {
                                            Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, except.Message + "\r\nOn Table Tree Hierarchy Node Folder '" + hierarchyItem.folder.description.getText() + "'\r\n" + folderItem.suppressCondition);
                                        }
                                    }
                                }

                                tableHierarchyNode = new HierarchyNode(HierarchyCategory.Folder, folderItem.ID, folderItem.code, "", folderItem.description.getText(resolver));
                                tableHierarchyNode.visible = folderItem.visible;

                                tableHierarchyNode.iconKey = "FolderClosed";
                                break;

                            case Hierarchy.Category.Table:
                                schemaItem = hierarchyItem.table.item;
                                resolver._tableItem = schemaItem;
                                if ((schemaItem.visible == false && showHiddenTables == false) || hierarchyItem.table.item.behaviour.suppressAtRootLevel == true || (hierarchyItem.table.item.comment.Contains("[Ext:") == true && hierarchyItem.table.item.description.getText().Length == 0))
                                    continue;

                                // check for suppress
                                if (hierarchyItem.table.item.behaviour.suppressCondition.Length > 0)
                                {
                                    try
                                    {
                                        if (resolver.ParseCondition(hierarchyItem.table.item.behaviour.suppressCondition) == true)
                                            continue;
                                    }
                                    catch (Exception except)
                                    {
                                        errorCount++;
                                        if (errorCount <= 5)
                                        {
                                            Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, except.Message + "\r\nOn Table Tree Hierarchy Node Code '" + hierarchyItem.table.item.code + "'\r\n" + hierarchyItem.table.item.behaviour.suppressCondition);
                                        }
                                    }

                                }

                                // bypass WB fields for writeback queries
                                if (queryItem.mode == QueryMode.Writeback && schemaItem.behaviour.allowWriteBack == false)
                                    continue;

                                tableHierarchyNode = new HierarchyNode(HierarchyCategory.Table, schemaItem.ID, schemaItem.code, schemaItem.codeDisplay, schemaItem.description.getText(resolver));
                                tableHierarchyNode.visible = schemaItem.visible;
                                tableHierarchyNode.iconKey = schemaItem.GetIconKey();   // tree nodes use default 'Form-Section' icon hardcoded

                                // apply rules
                                if (tableAccessDeniedList.Length > 0)
                                    if (TransferNodesTableAccessLogic(queryItem, tableAccessDeniedList, schemaItem.code, tableHierarchyNode) == true)
                                    {
                                        // bypass node to table
                                        continue; 
                                    }

                                // apply role -------------------
                                try
                                {
                                    if (SecurityRole._cache.active == true
                                    && SecurityRole._cache.matchProductList.Contains("[" + schemaItem.parent.parent.code + "]")
                                    && SecurityRole._cache.matchCodePathList.Contains("[" + schemaItem.parent.parent.code + "," + schemaItem.code + ","))
                                    {
                                        tableHierarchyNode.iconKey = "Audit";
                                    }
                                }
                                catch
                                {
                                }
                                break;

                            default:
                                continue;
                        }

                        if (tableHierarchyNode != null)
                        {
                            parentHierarchyNode.Add(tableHierarchyNode);
                            // Recursion goes into hierarchyItem's children; a false result from
                            // any child ends this level with false.
                            if (parentHierarchyNode.nodes != null && parentHierarchyNode.nodes.Count > 0)
                            {
                                if (TransferSubNodes(queryItem, tableAccessDeniedList, hierarchyItem, ref tableHierarchyNode, ref hierarchyDepth, ref resolver, ref errorCount, showHiddenTables) == false)
                                    return false;
                            }
                        }

                    }
                }
                // dummy tables have a depth
                hierarchyDepth--;

                // Depth is restored on the way out, so siblings at this level start from the same
                // depth.
                return true;
            }
            catch (Exception except)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, except.Message);
                // Errors are logged, depth is restored and false is returned, which also stops the
                // caller's loop.
                hierarchyDepth--;
                return false;
            }
        }
        /// <summary>
        /// Orders table codes so that a table joining another comes after it. Returns a
        /// comma-separated code list, optionally marking writeback tables with "[WB]".
        /// </summary>
        public string LoadDataTableOrder(string tableList, bool showWritebackAttr)
        {
            // 1. create copy of tables, suppress tables not in tableList
            // 1. loop through item list and sort
            // 2. tidy and index

            // tableList =                        B
            // A has write back link to B         A
            // D normal link to B and A           E
            // E normal link to B                 D

            List<Item> tables = new List<Item>();

            // Spaces are removed, tabs become commas and the whole is wrapped in commas, so each
            // code can be matched as ",code,": "B\tA" becomes ",B,A,".
            tableList = ("," + tableList.Replace(" ", "").Replace("\t", ",") + ",");
            // An empty or comma-only list selects every table. Selected tables keep the order of
            // items, not the order of tableList.
            if (tableList.Replace(",", "").Length == 0)
            {
                foreach (var table in items)
                {
                    tables.Add(table);
                }
            }
            else
            {
                foreach (var table in items)
                {
                    if (tableList.Contains("," + table.code + ",") == true)
                    {
                        tables.Add(table);
                    }
                }
            }

            // Passes repeat until one makes no move; the 9000 limit ends the loop if moves keep
            // recurring.
            int countSeq = 0;
            for (int xloop = 1; xloop < 9000; xloop++)
            {
                bool correctApplied = false;
                Item t1 = null;
                Item t2 = null;

                for (int xloopA = 0; xloopA < tables.Count; xloopA++)
                {
                    t1 = tables[xloopA];

                    for (int xloopB = xloopA + 1; xloopB < tables.Count; xloopB++)
                    {
                        t2 = tables[xloopB];

                        Field.Item w1 = null;
                        Field.Item w2 = null;

                        // w1 is t1's first join to t2, and w2 below is t2's first join back to t1.
                        foreach (Field.Item item in t1.field.items)
                        {
                            if (item.category == Field.Category.Join && item.linkID.Equals(t2.ID) == true)
                            {
                                w1 = item;
                                break;
                            }
                        }

                        // window field moved right without extra write back field
                        foreach (Field.Item item in t2.field.items)
                        {
                            if (item.category == Field.Category.Join && item.linkID.Equals(t1.ID) == true)
                            {
                                w2 = item;
                                break;
                            }
                        }

                        // t1 moves one place right when it joins t2 and t2 has no join back, or
                        // when both join each other and only t1's join allows writeback. For
                        // example, [A,B] with A joining B and no join back becomes [B,A].
                        if (w1 != null)
                        {
                            if (w1 != null && w2 != null)
                            {
                                if (w1.behaviour.allowWriteBack == true && w2.behaviour.allowWriteBack == false)
                                {
                                    tables.RemoveAt(xloopA);
                                    tables.Insert(xloopA + 1, t1);
                                    correctApplied = true;
                                    countSeq++;
                                    // break leaves only the inner loop. The outer scan continues
                                    // over the changed list, so the moved table can be compared
                                    // again in the same pass.
                                    break;
                                }
                            }
                            else
                            {
                                tables.RemoveAt(xloopA);
                                tables.Insert(xloopA + 1, t1);
                                correctApplied = true;
                                countSeq++;
                                break;
                            }
                        }
                    }

                }
                // A pass without a move means the order is settled.
                if (correctApplied == false)
                    break;
            }

            // output the tables
            string tableListNew = "";
            for (int loop = 0; loop < tables.Count; loop++)
            {
                if (tableListNew.Length > 0)
                    tableListNew += ",";
                tableListNew += tables[loop].code;

                // "[WB]" follows the code directly, as in "B,A[WB]".
                if (showWritebackAttr == true && tables[loop].behaviour.allowWriteBack == true)
                    tableListNew += "[WB]";
            }

            return tableListNew;
        }

        /// <summary>
        /// Joins each non-empty table code as "[code]", such as "[A][B]", under the lock.
        /// </summary>
        public string CodesGetReservedList()
        {
            lock (lockThis)
            {
                // load reserved codes
                string reservedCodes = "";
                foreach (Item item in items)
                {
                    if (item.code.Length > 0)
                        reservedCodes += "[" + item.code + "]";
                }
                return reservedCodes;
            }
        }
        /// <summary>
        /// Adds this list's existing codes to reservedCodes, then gives each table with an empty
        /// code one built from its description. Each new code is reserved at once, so later tables
        /// cannot get it.
        /// </summary>
        public void CodesCreateUniqueList(string reservedCodes)
        {
            lock (lockThis)
            {
                // load reserved codes
                foreach (Item item in items)
                {
                    if (item.code.Length > 0)
                        reservedCodes += "[" + item.code + "]";
                }

                // use reserved codes to create codes for items
                foreach (Item item in items)
                {
                    if (item.code.Length == 0)
                    {
                        item.code = Strings.CodeCreateUnique(reservedCodes, item.description.getText(), 18);
                        reservedCodes += "[" + item.code + "]";
                    }
                }
            }
        }

        /// <summary>
        /// Makes a new table with the first free code T1, T2 and so on, plus a default field
        /// template, but does not add it to items; the caller must add it. Returns null after
        /// logging if anything throws.
        /// </summary>
        public Item CreateBlankTemplate()
        {
            // create list with SYNG and ID
            try
            {
                Item item = new Item();

                string code = "";
                // FindCode checks items and the special tables. If T1 to T2999 are all taken, the
                // loop ends with code "T2999", which is a taken code.
                for (int loop = 1; loop < 3000; loop++)
                {
                    code = "T" + loop.ToString();
                    if (this.FindCode(code) == false)
                        break;
                }
                item.category = galrarix.Schema.Table.Category.Table;
                item.code = code;
                item.description.xntext = "new table " + code;
                item.sql.name = "[schema].[tableName]";
                // The parent is set so the new table belongs to this list even before it is added.
                item.parent = this;

                item.field.CreateBlankTemplate(galrarix.Schema.Field.Category.Field, true);

                return item;
            }
            catch (Exception except)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, except.Message);
                return null;
            }

        }

        /// <summary>
        /// Gives every ordinary table a status of Used, Unused or NotDisplayed, based on its
        /// visibility in the hierarchy and on joins from visible tables. Exceptions are swallowed,
        /// which can leave statuses partly assigned.
        /// </summary>
        public void FindUnusedTables()
        {
            try
            {
                // Resetting to None first lets the steps below tell untouched tables from tables
                // already reached.
                foreach (Item t in items) t.processStatus = ProcessStatus.None;

                List<Hierarchy.Node> hierarchyFlatList = hierarchy.GetFlatList();

                // Level of the hidden folder whose subtree is being walked; 0 means outside any.
                // This depends on the flat list placing each folder's descendants right after it.
                int brokenFolderLevel = 0;
                foreach (Hierarchy.Node n in hierarchyFlatList)
                {
                    // A node at or above the hidden folder's level ends that subtree. For example,
                    // with a hidden folder at level 2, nodes at level 3 are inside it, and the
                    // next level 2 node resets the marker.
                    if (brokenFolderLevel > 0 && n.level <= brokenFolderLevel)
                        brokenFolderLevel = 0;

                    if (!n.isBroken)
                    {
                        switch (n.category)
                        {
                            case Hierarchy.Category.Folder:
                                // Only the outermost hidden folder is tracked; hidden folders
                                // nested inside it change nothing.
                                if (n.folder.visible == false && brokenFolderLevel == 0)
                                    brokenFolderLevel = n.level;
                                break;

                            case Hierarchy.Category.Table:

                                if (brokenFolderLevel > 0 && n.level > brokenFolderLevel)
                                {
                                    // A table under a hidden folder becomes Unused only if it is
                                    // still untouched, does not allow writeback and has no
                                    // suppress condition.
                                    if (n.table.item.processStatus == ProcessStatus.None && n.table.item.behaviour.allowWriteBack == false && n.table.item.behaviour.suppressCondition.Length == 0)
                                        n.table.item.processStatus = ProcessStatus.Unused;
                                }
                                else if (n.table.item.visible)
                                {
                                    {
                                        // A visible table outside hidden folders is Selected. Its
                                        // joins and lookups are followed through fields that are
                                        // visible or have a suppress condition.
                                        n.table.item.processStatus = ProcessStatus.Selected;

                                        foreach (Field.Item f in n.table.item.field.items)
                                        {
                                            if (f.category == Field.Category.Join || f.lookup.linkID.Equals(Guid.Empty) == false)
                                            {
                                                if (f.visible || f.behaviour.suppressCondition.Length > 0)
                                                {
                                                    _FindUnusedTableJoins(f, 1);
                                                }
                                            }
                                        }
                                    }

                                }
                                break;
                        }
                    }
                }

                // Selected becomes Used, and any table still None becomes NotDisplayed; Unused
                // stays as it is.
                foreach (Item t in items)
                {
                    if (t.processStatus == ProcessStatus.Selected) t.processStatus = ProcessStatus.Used;
                    if (t.processStatus == ProcessStatus.None) t.processStatus = ProcessStatus.NotDisplayed;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Follows one join or lookup field to its target table and on through up to three levels.
        /// level starts at 1, so a call at level 4 returns at once.
        /// </summary>
        void _FindUnusedTableJoins(Field.Item fieldItem, int level)
        {
            if (level > 3) return;

            Item t = null;

            // The target is the first table whose ID equals either the field's linkID or its
            // lookup linkID.
            foreach (Item tableItem in items)
            {
                if (tableItem.ID.Equals(fieldItem.linkID))
                {
                    t = tableItem;
                    break;
                }
                else
                {
                    if (tableItem.ID.Equals(fieldItem.lookup.linkID))
                    {
                        t = tableItem;
                        break;
                    }

                }
            }


            if (t != null)
            {
                // A join from a table to itself is not followed, so the walk cannot loop on the
                // same table.
                if (fieldItem.parent != null && t.ID.Equals(fieldItem.parent.ID) && t.code.Equals(fieldItem.parent.code))
                {
                    // it is a join back to its own table
                    return;
                }

                // Tables already Selected in the main pass are left alone, and their joins are not
                // followed again.
                if (t.processStatus == ProcessStatus.Selected)
                {
                    // skip joins back to original table (link back)
                    return;
                }

                // Only a visible field changes the target's status: None becomes NotDisplayed and
                // any other status becomes Used, so a table reached twice through visible fields
                // ends up Used. A hidden field stops the walk here.
                if (fieldItem.visible)
                {
                    if (t.processStatus == ProcessStatus.None)
                        t.processStatus = ProcessStatus.NotDisplayed;
                    else
                        t.processStatus = ProcessStatus.Used;

                    foreach (Field.Item f in t.field.items)
                    {
                        if (f.category == Field.Category.Join || f.lookup.linkID.Equals(Guid.Empty) == false)
                        {
                            if (f.visible || f.behaviour.suppressCondition.Length > 0)
                            {
                                _FindUnusedTableJoins(f, level + 1);
                            }
                        }
                    }
                }
            }
        }
    }
}
