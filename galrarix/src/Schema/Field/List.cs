/*
 * Holds the ordered fields of one table together with a tree of folder and field nodes, and turns
 * them into the field types in galrarix.Types.Field that queries work with. Edits go through Add,
 * Remove and Insert under a shared lock, while the find methods scan the list in order and return
 * the first match. The Transfer overloads produce three kinds of output. One gives a single field
 * type by code. One gives a tech-info record with SQL fragments and security-role code paths,
 * resolved against the owning table, the tables beside it and the object above them. One gives a
 * flat list or a folder tree of fields, filtered by visibility, root or child suppression,
 * mandatory filters and resolver-evaluated suppress conditions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Xml.Serialization;

namespace galrarix.Schema.Field
    {
    /// <summary>
    /// Serializable both through XmlSerializer (type name FieldList, items written as FieldItem
    /// elements) and through the fast binary serializer; neither writes the parent table reference,
    /// so a loaded list has a null parent until something assigns it.
    /// </summary>
    [Serializable()]
    [XmlType(Namespace = "Schema.Field", TypeName = "FieldList")]
    public class List : Library.SerializeFast.INxSerializable
        {

        /// <summary>
        /// Back-reference to the owning table; Add and CreateBlankTemplate copy it onto each new
        /// item, and the transfer methods climb through parent.parent (searched with FindID for
        /// other tables) and parent.parent.parent (whose code becomes productCode), so it must be
        /// set before those are called.
        /// </summary>
        [XmlIgnore]
        public Table.Item parent;

        //serialize fast //SerializeID - Do NOT Change //Field.List //SerializeFast
        public const short fixedID = 2832;
        /// <summary>
        /// Writes the item count, then each item, then the hierarchy; Deserialize reads the same
        /// three parts in the same order, so any change here must be mirrored there.
        /// </summary>
        void Library.SerializeFast.INxSerializable.Serialize(Library.SerializeFast.IO.INxBinaryWriter w) {
            w.WriteObject(items.Count);
            for (int i = 0; i < items.Count; i++) {
                w.WriteObject(items[i]);
                }
            w.WriteObject(hierarchy); 
            }
        void Library.SerializeFast.INxSerializable.Deserialize(Library.SerializeFast.IO.INxBinaryReader r) {
            // The count is read first so the loop knows how many items follow; a fresh list
            // replaces any items the instance held, and this.parent is not in the stream and stays
            // as it was.
            int count = (int)r.ReadObject();
            this.items = new List<Item>();
            for (int i = 0; i < count; i++) {
                items.Add((Item)r.ReadObject());
                }
            this.hierarchy = (Schema.Hierarchy.List)r.ReadObject();
            // The lock object is created anew so the locked methods always have one after loading.
            this.lockThis = new object();
            }
        /// <summary>
        /// Maps each type in this family to a fixed number for the fast serializer; registration
        /// must happen before any of these types is written or read, and the numbers 2832 to 2838
        /// must stay distinct from each other.
        /// </summary>
        public static void SerializeFastRegister() {

            //serialize fast //SerializeID - Do NOT Change //Field.List //SerializeFast
            Library.Serialize.Register(typeof(List), fixedID);

            Library.Serialize.Register(typeof(Item), 2833);
            Library.Serialize.Register(typeof(ItemSql), 2834);
            Library.Serialize.Register(typeof(ItemSqlOrginal), 2835);
            Library.Serialize.Register(typeof(ItemLookup), 2836);
            Library.Serialize.Register(typeof(ItemLookupLinkList), 2837);
            Library.Serialize.Register(typeof(ItemLookupLinkItem), 2838);

            }


        /// <summary>
        /// The ordered fields; order matters because the flat Transfer emits fields in this order
        /// unless mandatory filters reorder them by the hierarchy, and FindID, FindCode and the
        /// Transfer lookups return the first match.
        /// </summary>
        [XmlElement("FieldItem")]
        public List<Item> items = new List<Item>();
        /// <summary>
        /// Tree of folder and field nodes that fixes display order; Remove prunes it,
        /// CreateBlankTemplate can add to it, and the hierarchy Transfer walks it instead of items,
        /// so a field with no node here never appears in that output.
        /// </summary>
        public Hierarchy.List hierarchy = new Hierarchy.List();

        /// <summary>
        /// Counts suppress-condition parse failures; the hierarchy Transfer resets it to zero, and
        /// TransferSuppressCondition shows only the first four failures with ShowError and logs the
        /// rest with Log.Error.
        /// </summary>
        int _suppressConditionErrorCount = 0;

        /// <summary>
        /// Guards items for Add, Remove, Insert and the two code methods; the find, process and
        /// transfer methods read items without it.
        /// </summary>
        object lockThis = new object();

        /// <summary>
        /// The public parameterless constructor is what XmlSerializer needs to create the object;
        /// parent stays null here.
        /// </summary>
        public List()
            {
            }
        /// <summary>
        /// Constructor for a list that belongs to a table, which Add, CreateBlankTemplate and the
        /// transfer methods rely on.
        /// </summary>
        public List(Table.Item parent)
            {
            this.parent = parent;
            }
        /// <summary>
        /// Direct positional access to items with no lock and no parent assignment; an index
        /// outside 0..Count-1 throws ArgumentOutOfRangeException from List&lt;T&gt;.
        /// </summary>
        [XmlIgnore]
        public Item this[int index]
            {
            get
                {
                return this.items[index];
                }
            set
                {
                // Replacing an item through the setter does not touch the hierarchy.
                this.items[index] = value;
                }
            }

        #region "operational"

        /// <summary>
        /// Stamps the list's parent table on the item before appending, so the item can later reach
        /// its table and the object above (the tech-info Transfer reads
        /// fieldListItem.parent.parent.parent.code). Duplicates are not checked; an item with an
        /// existing ID or code makes the find methods return whichever comes first.
        /// </summary>
        public void Add(Item xitem)
            {
            lock (lockThis)
                {
                xitem.parent = this.parent;
                this.items.Add(xitem);
                }
            }
        /// <summary>
        /// Drops every hierarchy node tied to the item's ID first, then the item itself, and
        /// returns List.Remove's result, which is false when the item was not in the list although
        /// the hierarchy cleanup has already run. A null argument throws on xitem.ID, which is
        /// reported through ShowError and returned as false.
        /// </summary>
        public bool Remove(Item xitem)
            {
            try
                {
                lock (lockThis)
                    {
                    this.hierarchy.RemoveAllObjectsWith(xitem.ID);
                    return this.items.Remove(xitem);
                    }
                }
            catch (Exception e)
                {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message);
                return false;
                }
            }
        /// <summary>
        /// Places xitem before (afterItem false) or after (afterItem true) the first item whose ID
        /// equals existingID and returns true, or returns false without inserting when none
        /// matches. With items A, B, C: Insert(B.ID, X, false) gives A, X, B, C and Insert(B.ID, X,
        /// true) gives A, B, X, C.
        /// </summary>
        public bool Insert(Guid existingID, Item xitem, bool afterItem)
            {
            lock (lockThis)
                {
                for (int i = 0; i < this.items.Count; i++)
                    {
                    if (this.items[i].ID.Equals(existingID))
                        {
                        if ((afterItem == false))
                            {
                            this.items.Insert(i, xitem);
                            }
                        else
                            {
                            // Appending after the last item goes through Add, which also stamps
                            // the parent table; entering lockThis again inside Add does not
                            // deadlock because C# monitors are re-entrant on the same thread.
                            if ((i == this.items.Count - 1))
                                {
                                this.Add(xitem);
                                }
                            else
                                {
                                this.items.Insert(i + 1, xitem);
                                }
                            }
                        return true;
                        }
                    }
                return false;
                }
            }
        #endregion


        #region "find"
        /// <summary>
        /// Linear scan by ID; the first match is returned through xitem, and xitem is null whenever
        /// the method returns false.
        /// </summary>
        public bool FindID(Guid ID, out Item xitem)
            {
            foreach (Item fieldListItem in this.items)
                {
                if (fieldListItem.ID.Equals(ID))
                    {
                    xitem = fieldListItem;
                    return true;
                    }
                }
            xitem = null;
            return false;
            }
        /// <summary>
        /// Same scan as the overload above without the out value, for plain existence checks.
        /// </summary>
        public bool FindID(Guid ID)
            {
            for (int x = 0; x < this.items.Count; x++)
                {
                if (this.items[x].ID.Equals(ID))
                    {
                    return true;
                    }
                }
            return false;
            }
        /// <summary>
        /// Returns the position of the first item with the ID, or -1 when none matches, so callers
        /// must check for -1 before indexing.
        /// </summary>
        public int FindIDIndex(Guid ID)
            {
            for (int x = 0; x < this.items.Count; x++)
                {
                if (this.items[x].ID.Equals(ID))
                    {
                    return x;
                    }
                }
            return -1;
            }
        /// <summary>
        /// Wraps FindCode and turns a miss into null.
        /// </summary>
        public Item FindItemByCode(string code)
            {
            Item item;
            if (this.FindCode(code, out item))
                {
                return item;
                }
            else
                {
                return null;
                }
            }
        /// <summary>
        /// Existence check by code; CreateBlankTemplate uses it to find a free J or F code.
        /// </summary>
        public bool FindCode(string code)
            {
            Item item;
            return this.FindCode(code, out item);
            }
        /// <summary>
        /// First exact code match wins; the sql-name lookups and the tech-info Transfer compare
        /// ignoring case instead.
        /// </summary>
        public bool FindCode(string code, out Item xitem)
            {
            foreach (Item fieldListItem in this.items)
                {
                // The comparison is case-sensitive (this version's Category has no Expression member to skip).
                if (fieldListItem.code.Equals(code))
                    {
                    xitem = fieldListItem;
                    return true;
                    }
                }
            xitem = null;
            return false;
            }
        /// <summary>
        /// Matches on the field's original SQL name with an ordinal case-insensitive comparison, so
        /// "CustID" finds "custid"; the first match wins.
        /// </summary>
        public bool FindSqlNameOrginal(string name, out Item xitem)
            {
            foreach (Item fieldListItem in this.items)
                {
                if (fieldListItem.sql.orginal.name.Equals(name, StringComparison.OrdinalIgnoreCase))
                    {
                    xitem = fieldListItem;
                    return true;
                    }
                }
            xitem = null;
            return false;
            }
        /// <summary>
        /// Two passes: an exact case-insensitive match on sql.name anywhere in the list is
        /// preferred before any groomed match is tried.
        /// </summary>
        public bool FindSqlName(string name, out Item xitem)
            {
            foreach (Item fieldListItem in this.items)
                {
                if (fieldListItem.sql.name.Equals(name, StringComparison.OrdinalIgnoreCase))
                    {
                    xitem = fieldListItem;
                    return true;
                    }
                }
            // The second pass compares both names after CodeGroomForInvalidChars, so names that
            // differ only in characters the groomer changes can still match; because the first
            // pass ran already, an item that matches exactly beats an earlier item that only
            // matches after grooming.
            foreach (Item fieldListItem in this.items)
                {
                if (Library.Strings.CodeGroomForInvalidChars(fieldListItem.sql.name).Equals(Library.Strings.CodeGroomForInvalidChars(name), StringComparison.OrdinalIgnoreCase))
                    {
                    xitem = fieldListItem;
                    return true;
                    }
                }
            xitem = null;
            return false;
            }
        #endregion

        #region "process"
        /// <summary>
        /// Overwrites the process status of every item without taking lockThis.
        /// </summary>
        public void ProcessStatusSetAll(Schema.ProcessStatus status)
            {
            foreach (Item fieldListItem in this.items)
                {
                fieldListItem.processStatus = status;
                }
            }
        #endregion

        #region "codes"
        /// <summary>
        /// Builds a bracketed list of the codes in use, e.g. codes A1, empty and B2 give
        /// "[A1][B2]"; an empty list returns "".
        /// </summary>
        public string CodesGetReservedList()
            {
            lock (lockThis)
                {
                string returnValue = "";
                foreach (Item fieldListItem in this.items)
                    {
                    if (fieldListItem.code.Length > 0)
                        {
                        returnValue += "[" + fieldListItem.code + "]";
                        }
                    }
                return returnValue;
                }
            }
        /// <summary>
        /// Gives each field with an empty code a generated one, using reservedCodes plus every
        /// existing code in this list as the reserved set; reservedCodes is an ordinary string
        /// parameter, so the additions stay local to this call.
        /// </summary>
        public void CodesCreateUniqueList(string reservedCodes)
            {
            lock (lockThis)
                {
                // All existing codes are reserved before any new code is made, so a generated code
                // is checked against codes held by fields later in the list too.
                foreach (Item fieldListItem in this.items)
                    {
                    if (fieldListItem.code.Length > 0)
                        {
                        //only consider fields with codes
                        reservedCodes += "[" + fieldListItem.code + "]";
                        }
                    }
                foreach (Item fieldListItem in this.items)
                    {
                    if (fieldListItem.code.Length == 0)
                        {
                        // The new code comes from CodeCreateUnique with the field's description
                        // text and 12 as arguments; appending it at once puts it in the reserved
                        // list passed for the next blank field.
                        fieldListItem.code = Library.Strings.CodeCreateUnique(reservedCodes, fieldListItem.description.getText(), 12);
                        reservedCodes += "[" + fieldListItem.code + "]";
                        }
                    }
                return;
                }
            }
        #endregion

        #region "templates"
        /// <summary>
        /// Creates a new item owned by this table, adds it to items and optionally to the
        /// hierarchy, and returns it; any exception is logged and null returned, which can happen
        /// after the item is already in items.
        /// </summary>
        public Item CreateBlankTemplate(Category category, bool addToHierarchy)
            {
            try
                {
                Item item = new Item();
                item.parent = this.parent;
                string code = "";
                // Finds the lowest number from 1 to 2999 whose code is unused, J-prefixed for
                // Category.Field and F-prefixed otherwise; with F1 and F2 taken the result is F3,
                // and if every number is taken the loop ends holding the last one tried, 2999.
                for (int x = 1; x < 3000; x++)
                    {
                    if (category.Equals(Category.Field))
                        {
                        code = "J" + x.ToString();
                        }
                    else
                        {
                        code = "F" + x.ToString();
                        }
                    if (!this.FindCode(code))
                        {
                        break;
                        }
                    }
                // For Category.Field the item gets an empty code and a LEFT OUTER JOIN template
                // whose {_Table.Alias}, {_Join.Alias} and {_Join.Table.SQL.Name} placeholders the
                // tech-info Transfer later replaces with J1, J2 and the joined table's SQL name.
                if (category.Equals(Category.Field))
                    {
                    item.category = Category.Field;
                    item.code = "";
                    item.sql.join = "LEFT OUTER JOIN {_Join.Table.SQL.Name} {_Join.Alias} ON {_Join.Alias}.{_Field.SQL.Name} = {_Table.Alias}.{_Field.SQL.Name}\r\n";
                    item.description.xntext = "{_Join.Table.Description}";
                    }
                else
                    {
                    // For any other category the item gets the free F code, string data types for
                    // both the field and its SQL column, a placeholder SQL name, a description
                    // such as "new field F3", and Category.Field as its category.
                    item.category = Category.Field;
                    item.code = code;
                    item.dataType = Library.MetaData.Type.CalString;
                    item.sql.name = "fieldName";
                    item.sql.dataType = Library.MetaData.Type.SqlString;
                    item.description.xntext = "new field " + code;
                    }
                this.Add(item);
                // The hierarchy node points at both the owning table (by ID and object) and the
                // new item, so this.parent must be set here; otherwise the dereference throws and
                // the method returns null with the item already in items.
                if (addToHierarchy)
                    {
                    Hierarchy.Node fieldForHierarchyList = new Hierarchy.Node();
                    fieldForHierarchyList.category = Hierarchy.Category.Field;
                    fieldForHierarchyList.table = new Hierarchy.Table();
                    fieldForHierarchyList.table.ID = this.parent.ID;
                    fieldForHierarchyList.table.item = this.parent;
                    fieldForHierarchyList.field = new Hierarchy.Field();
                    fieldForHierarchyList.field.ID = item.ID;
                    fieldForHierarchyList.field.item = item;
                    this.hierarchy.Add(fieldForHierarchyList);
                    }
                return item;
                }
            catch (Exception e)
                {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message);
                return null;
                }
            }
        #endregion


        #region "transfer"
        /// <summary>
        /// Hands the first item whose code matches exactly to that item's own Transfer with the
        /// given resolver; returns false, with fieldTypeItem left null, when no code matches, and
        /// false when an exception is thrown.
        /// </summary>
        public bool Transfer(string fieldCode, Library.Resolver resolver, out galrarix.Types.Field.Item fieldTypeItem)
            {
            fieldTypeItem = null;
            try
                {
                for (int x = 0; x < this.items.Count; x++)
                    {
                    if (this.items[x].code.Equals(fieldCode))
                        {
                        this.items[x].Transfer(resolver, out fieldTypeItem);
                        return true;
                        }
                    }
                return false;
                }
            catch (Exception e)
                {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message);
                return false;
                }
            }
        /// <summary>
        /// Describes one field for technical use: IDs, codes, descriptions, SQL names and join SQL
        /// with aliases fixed to J1 and J2, plus a multi-line securityRolesCodePaths string of
        /// "[product,table,field]" entries with comments. The field is matched by code or ID
        /// string, ignoring case, and the super-field case returns early. Returns false when
        /// nothing matches or on an error; fieldTechInfoItem is always a new object, never null.
        /// </summary>
        public bool Transfer(string fieldCodeOrID, out galrarix.Types.Field.ItemTechInfo fieldTechInfoItem)
            {
            fieldTechInfoItem = new Types.Field.ItemTechInfo();
            try
                {
                //check if it's the table's super field
                if (fieldCodeOrID.Equals(Guid.Empty.ToString()) || (this.parent.parent.parent.superField != null && this.parent.parent.parent.superField.active && this.parent.parent.parent.superField.item.ID.ToString().Equals(fieldCodeOrID)))
                    {
                    //return core details
                    fieldTechInfoItem.productCode = this.parent.parent.parent.code;
                    // In this product-level branch only productCode and the code paths are filled,
                    // plus the lookup descriptions below, and true is returned even when the super
                    // field is missing or inactive.
                    Product.SuperField superField = this.parent.parent.parent.superField;
                    if (superField != null && superField.active)
                        {
                        // The product entry has empty table and field parts, e.g. "[P,,]" followed
                        // by a comment with the product and super-field descriptions.
                        fieldTechInfoItem.securityRolesCodePaths = "[" + fieldTechInfoItem.productCode + ",,]  /*" + this.parent.parent.parent.description + " - " + superField.item.description.getText() + "*/";
                        Table.Item lookupTableItem;
                        // When the super field is a lookup into another table of the same
                        // collection, a second line names the target table and field, and
                        // tableDesc and fieldDesc take their descriptions.
                        if (superField.item.lookup.category == ItemLookupCategory.Lookup && this.parent.parent.FindID(superField.item.lookup.linkID, out lookupTableItem))
                            {
                            fieldTechInfoItem.tableDesc = lookupTableItem.description.getText();
                            Item lookupFieldItem;
                            if (lookupTableItem.field.FindID(superField.item.lookup.link2ID, out lookupFieldItem))
                                {
                                string s = "[" + fieldTechInfoItem.productCode + "," + lookupTableItem.code + "," + lookupFieldItem.code + "]  /*" + lookupTableItem.description.getText().Replace("[", " ").Replace("]", " ").Replace("/*", "").Replace("*/", "") + " - " + lookupFieldItem.description.getText().Replace("[", "").Replace("]", "").Replace("/*", "").Replace("*/", "") + "*/";
                                fieldTechInfoItem.securityRolesCodePaths += "\r\n" + s;
                                fieldTechInfoItem.fieldDesc = lookupFieldItem.description.getText();
                                }
                            }
                        return true;
                        }
                    else
                        {
                        return true;
                        } 
                    }
                //search through the items for a code or id match
                foreach (Item fieldListItem in this.items)
                    {
                    // Code and ID string are both compared ignoring case, so a GUID written in
                    // upper or lower case matches; the first item that matches either way is used.
                    if (fieldListItem.code.Equals(fieldCodeOrID, StringComparison.OrdinalIgnoreCase) || fieldListItem.ID.ToString().Equals(fieldCodeOrID, StringComparison.OrdinalIgnoreCase))
                        {
                        fieldTechInfoItem.fieldID = fieldListItem.ID;
                        fieldTechInfoItem.fieldCode = fieldListItem.code;
                        fieldTechInfoItem.fieldDesc = fieldListItem.description.getText();
                        fieldTechInfoItem.fieldSqlName = fieldListItem.sql.name;
                        // {_Table.Alias} becomes J1 and {_Join.Alias} J2; the original-name
                        // placeholder is accepted in both spellings, Orginal and Original.
                        fieldTechInfoItem.fieldSqlName = fieldTechInfoItem.fieldSqlName.Replace("{_Table.Alias}", "J1");
                        fieldTechInfoItem.fieldSqlName = fieldTechInfoItem.fieldSqlName.Replace("{_Join.Alias}", "J2");
                        fieldTechInfoItem.fieldSqlName = fieldTechInfoItem.fieldSqlName.Replace("{_Field.SQL.Orginal.Name}", fieldListItem.sql.orginal.name);
                        fieldTechInfoItem.fieldSqlName = fieldTechInfoItem.fieldSqlName.Replace("{_Field.SQL.Original.Name}", fieldListItem.sql.orginal.name);
                        fieldTechInfoItem.joinSql = fieldListItem.sql.join;
                        Item linkFieldListItem;
                        //if field is a primaryky linked field use the join sql and table name from the linkID field instead
                        if (fieldListItem.category.Equals(Category.Field) && !fieldListItem.linkID.Equals(Guid.Empty) && this.FindID(fieldListItem.linkID, out linkFieldListItem))
                            {
                            // For a Field-category item whose linkID names another field of this
                            // table, the join SQL comes from that linked field, and the table that
                            // field links to supplies joinTableCode, joinTableID and its trimmed
                            // SQL name.
                            fieldTechInfoItem.joinSql = linkFieldListItem.sql.join;
                            Table.Item tableItem;
                            if (this.parent.parent.FindID(linkFieldListItem.linkID, out tableItem))
                                {
                                fieldTechInfoItem.joinTableCode = tableItem.code;
                                fieldTechInfoItem.joinTableID = tableItem.ID;
                                fieldTechInfoItem.joinSql = fieldTechInfoItem.joinSql.Replace("{_Table.Alias}", "J1");
                                fieldTechInfoItem.joinSql = fieldTechInfoItem.joinSql.Replace("{_Join.Alias}", "J2");
                                fieldTechInfoItem.joinSql = fieldTechInfoItem.joinSql.Replace("{_Join.Table.SQL.Name}", tableItem.sql.name.Trim());
                                }
                            }
                        try
                            {
                            // The product code is read through the item's own parent chain; a
                            // failure there is ignored and productCode is left as it was.
                            fieldTechInfoItem.productCode = fieldListItem.parent.parent.parent.code;
                            }
                        catch { }
                        // Field-category items also look for a table whose ID is their own linkID
                        // and fill the join details from it, applying the same replacements to
                        // joinSql, which may by now come from the linked field; every other
                        // category builds security-role code paths instead.
                        if (fieldListItem.category == Category.Field)
                            {
                            Table.Item tableItem;
                            if (this.parent.parent.FindID(fieldListItem.linkID, out tableItem))
                                {
                                fieldTechInfoItem.joinTableCode = tableItem.code;
                                fieldTechInfoItem.joinTableID = tableItem.ID;
                                fieldTechInfoItem.joinSql = fieldTechInfoItem.joinSql.Replace("{_Table.Alias}", "J1");
                                fieldTechInfoItem.joinSql = fieldTechInfoItem.joinSql.Replace("{_Join.Alias}", "J2");
                                fieldTechInfoItem.joinSql = fieldTechInfoItem.joinSql.Replace("{_Join.Table.SQL.Name}", tableItem.sql.name.Trim());
                                }
                            }
                        else
                            {
                            // Any exception while building the paths is swallowed, so the result
                            // keeps the lines built before it and the method still goes on to fill
                            // the table information.
                            try
                                {
                                // The first path names this field, e.g. "[P,T,F]", or
                                // "[P,T,F]+<parms>" when the lookup has a parameter list, which is
                                // also copied to fieldLookupParams.
                                string s = "[" + fieldTechInfoItem.productCode + "," + fieldListItem.parent.code + "," + fieldListItem.code + "]";
                                if (fieldListItem.lookup.parmList != null && fieldListItem.lookup.parmList.Length > 0)
                                    {
                                    s += "+<" + fieldListItem.lookup.parmList + ">";
                                    fieldTechInfoItem.fieldLookupParams = fieldListItem.lookup.parmList;
                                    }   
                                s += "  /*" + fieldListItem.parent.description.getText().Replace("[", " ").Replace("]", " ").Replace("/*", "").Replace("*/", "") + " - " + fieldListItem.description.getText().Replace("[", "").Replace("]", "").Replace("/*", "").Replace("*/", "") + "*/";
                                fieldTechInfoItem.securityRolesCodePaths = s;

                                galrarix.Schema.Field.CalDataType dataType = fieldListItem.dataType;
                                // Only fields with the same base data type as this one are added
                                // as related paths below.
                                galrarix.Schema.Field.CalDataTypeBase dataTypeBase = fieldListItem.dataTypeBase;

                                // - if field is a parent field we need to find fields in the table that are related i.e. link back to it
                                Table.Item tableItem;
                                Item otherFieldItem;
                                // Scans every other table of the collection, last to first, for
                                // visible Field-category lookups that point at this table and this
                                // field; each adds a path line unless the same bracketed path is
                                // already present.
                                for (int x = fieldListItem.parent.parent.items.Count - 1; x >= 0; x--)
                                    {
                                    tableItem = fieldListItem.parent.parent.items[x];
                                    if (!fieldListItem.parent.ID.Equals(tableItem.ID))
                                        {
                                        for (int y = tableItem.field.items.Count - 1; y >= 0; y--)
                                            {
                                            if (tableItem.field.items[y].category.Equals(Category.Field) && tableItem.field.items[y].visible && tableItem.field.items[y].lookup.category.Equals(ItemLookupCategory.Lookup) && tableItem.field.items[y].lookup.linkID.Equals(fieldListItem.parent.ID) && tableItem.field.items[y].lookup.link2ID.Equals(fieldListItem.ID))
                                                {
                                                otherFieldItem = tableItem.field.items[y];
                                                if (otherFieldItem.dataTypeBase == dataTypeBase)
                                                    {
                                                    s = "[" + fieldTechInfoItem.productCode + "," + tableItem.code + "," + otherFieldItem.code + "]";
                                                    if (otherFieldItem.lookup.parmList != null && otherFieldItem.lookup.parmList.Length > 0)
                                                        {
                                                        s += "+<" + otherFieldItem.lookup.parmList + ">";
                                                        }
                                                    // The Contains check runs before the comment is
                                                    // appended, so the same table, field and parameters
                                                    // appear only once even when the lookup scan below
                                                    // reaches them again.
                                                    if (!fieldTechInfoItem.securityRolesCodePaths.Contains(s))
                                                        {
                                                        s += "  /*" + tableItem.description.getText().Replace("[", " ").Replace("]", " ").Replace("/*", "").Replace("*/", "") + " - " + otherFieldItem.description.getText().Replace("[", "").Replace("]", "").Replace("/*", "").Replace("*/", "") + "*/";
                                                        fieldTechInfoItem.securityRolesCodePaths += "\r\n" + s;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                //if it's a foreign key field then get the parent field details as well
                                if (fieldListItem.lookup.category.Equals(ItemLookupCategory.Lookup) && !fieldListItem.lookup.link2ID.Equals(Guid.Empty))
                                    {
                                    // When this field is itself a lookup with a target field, the
                                    // target is added as a path, then every other visible
                                    // Field-category field pointing at the same target with the
                                    // same base data type is added too.
                                    Table.Item lookupTableItem;
                                    Item lookupFieldItem;
                                    if (fieldListItem.parent.parent.FindID(fieldListItem.lookup.linkID, out lookupTableItem))
                                        {
                                        if (lookupTableItem.field.FindID(fieldListItem.lookup.link2ID, out lookupFieldItem))
                                            {
                                            s = "[" + fieldTechInfoItem.productCode + "," + lookupTableItem.code + "," + lookupFieldItem.code + "]";
                                            if (fieldListItem.lookup.parmList != null && fieldListItem.lookup.parmList.Length > 0)
                                                {
                                                s += "+<" + fieldListItem.lookup.parmList + ">";
                                                }
                                            if (!fieldTechInfoItem.securityRolesCodePaths.Contains(s))
                                                {
                                                s += " /*" + lookupTableItem.description.getText().Replace("[", " ").Replace("]", " ").Replace("/*", "").Replace("*/", "") + " - " + fieldListItem.description.getText().Replace("[", "").Replace("]", "").Replace("/*", "").Replace("*/", "") + "*/";
                                                fieldTechInfoItem.securityRolesCodePaths += "\r\n" + s;
                                                }

                                            for (int x = lookupFieldItem.parent.parent.items.Count - 1; x >= 0; x--)
                                                {
                                                tableItem = lookupFieldItem.parent.parent.items[x];
                                                if (!lookupFieldItem.parent.ID.Equals(tableItem.ID))
                                                    {
                                                    for (int y = tableItem.field.items.Count - 1; y >= 0; y--)
                                                        {
                                                        if (tableItem.field.items[y].category.Equals(Category.Field) && tableItem.field.items[y].visible && tableItem.field.items[y].lookup.linkID.Equals(lookupTableItem.ID) && tableItem.field.items[y].lookup.link2ID.Equals(lookupFieldItem.ID))
                                                            {
                                                            otherFieldItem = tableItem.field.items[y];
                                                            if (otherFieldItem.dataTypeBase == dataTypeBase )
                                                                {
                                                                s = "[" + fieldTechInfoItem.productCode + "," + tableItem.code + "," + otherFieldItem.code + "]";
                                                                if (otherFieldItem.lookup.parmList != null && otherFieldItem.lookup.parmList.Length > 0)
                                                                    {
                                                                    // A related field with a parameter list is skipped
                                                                    // when this field has a different non-null parameter
                                                                    // list; when this field's list is null or equal, it
                                                                    // is kept and its parameters appended.
                                                                    if (fieldListItem.lookup.parmList != null && !fieldListItem.lookup.parmList.Equals(otherFieldItem.lookup.parmList))
                                                                        {
                                                                        // only when pamlists are identical
                                                                        continue;
                                                                        }
                                                                    s += "+<" + otherFieldItem.lookup.parmList + ">";
                                                                    }
                                                                if (!fieldTechInfoItem.securityRolesCodePaths.Contains(s))
                                                                    {
                                                                    s += "  /*" + tableItem.description.getText().Replace("[", " ").Replace("]", " ").Replace("/*", "").Replace("*/", "") + " - " + otherFieldItem.description.getText().Replace("[", "").Replace("]", "").Replace("/*", "").Replace("*/", "") + "*/";
                                                                    fieldTechInfoItem.securityRolesCodePaths += "\r\n" + s;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            catch
                                {

                                }
                            }

                        // Each ##IF ... ##ENDIF block is removed whole from the paths; the loop
                        // stops when FindBlock finds no more, and the cap of 2000 rounds bounds it
                        // even if a block keeps being found.
                        if (fieldTechInfoItem.securityRolesCodePaths.Contains("##IF"))
                            {
                            string blockContent;
                            string blockContentX;
                            for (int x = 0; x < 2000; x++)
                                {
                                if (!Library.Strings.FindBlock("##IF", "##ENDIF", ref fieldTechInfoItem.securityRolesCodePaths, out blockContent, out blockContentX))
                                    {
                                    break;
                                    }
                                fieldTechInfoItem.securityRolesCodePaths = fieldTechInfoItem.securityRolesCodePaths.Replace(blockContent, "");
                                }
                            }

                        if (fieldTechInfoItem.securityRolesCodePaths.Contains("{"))
                            {
                            string commentText;
                            string placeholderName;
                            string commentBlock;
                            string placeholder;
                            for (int x = 0; x < 2000; x++)
                                {
                                if (!Library.Strings.FindBlock("/*", "*/", ref fieldTechInfoItem.securityRolesCodePaths, out commentBlock, out commentText))
                                    {
                                    break;
                                    }
                                // FindBlock's first out value is the whole block with its
                                // delimiters, which is what Replace swaps; the second is the inner
                                // text, so "{Name}" becomes the groomed form of "Name" and the
                                // braces disappear.
                                string block = commentBlock;
                                for (int y = 0; y < 20; y++)
                                    {
                                    if (!Library.Strings.FindBlock("{", "}", ref block, out placeholder, out placeholderName))
                                        {
                                        break;
                                        }
                                    block = block.Replace(placeholder, Library.Strings.CodeGroomForInvalidChars(placeholderName));
                                    }
                                // Replace swaps every occurrence of this comment text, so
                                // identical comments on several lines are rewritten together.
                                fieldTechInfoItem.securityRolesCodePaths = fieldTechInfoItem.securityRolesCodePaths.Replace(commentBlock, block.Replace("/*", "@!*"));
                                }
                            fieldTechInfoItem.securityRolesCodePaths = fieldTechInfoItem.securityRolesCodePaths.Replace("@!*", "/*");
                            }
                        
                        //get the tabletech info
                        fieldTechInfoItem.tableID = this.parent.ID;
                        // Table information always comes from this list's parent table, with
                        // {_Table.Alias} set to J1 and the original-name and original-schema
                        // placeholders filled in both spellings from the item's parent table.
                        fieldTechInfoItem.tableCode = this.parent.code;
                        fieldTechInfoItem.tableDesc = this.parent.description.getText();
                        fieldTechInfoItem.tableSqlName = this.parent.sql.name;
                        fieldTechInfoItem.tableSqlName = fieldTechInfoItem.tableSqlName.Replace("{_Table.Alias}", "J1");
                        fieldTechInfoItem.tableSqlName = fieldTechInfoItem.tableSqlName.Replace("{_Table.SQL.Orginal.Name}", fieldListItem.parent.sql.orginal.name);
                        fieldTechInfoItem.tableSqlName = fieldTechInfoItem.tableSqlName.Replace("{_Table.SQL.Original.Name}", fieldListItem.parent.sql.orginal.name);
                        fieldTechInfoItem.tableSqlName = fieldTechInfoItem.tableSqlName.Replace("{_Table.SQL.Orginal.schema}", fieldListItem.parent.sql.orginal.schema);
                        fieldTechInfoItem.tableSqlName = fieldTechInfoItem.tableSqlName.Replace("{_Table.SQL.Original.schema}", fieldListItem.parent.sql.orginal.schema);
            

                        // Unlike the code paths, table and field descriptions drop {...}
                        // placeholders entirely instead of grooming them, after their ##IF blocks
                        // are removed.
                        if (fieldTechInfoItem.tableDesc.Contains("##IF"))
                            {
                            string blockXX;
                            string blockXXX;
                            for (int y = 0; y < 2000; y++)
                                {
                                if (!Library.Strings.FindBlock("##IF", "##ENDIF", ref fieldTechInfoItem.tableDesc, out blockXXX, out blockXX))
                                    {
                                    break;
                                    }
                                fieldTechInfoItem.tableDesc = fieldTechInfoItem.tableDesc.Replace(blockXXX, "");
                                }
                            }


                        if (fieldTechInfoItem.tableDesc.Contains("{"))
                            {
                            string blockXX;
                            string blockXXX;
                            for (int y = 0; y < 2000; y++)
                                {
                                if (!Library.Strings.FindBlock("{", "}", ref fieldTechInfoItem.tableDesc, out blockXXX, out blockXX))
                                    {
                                    break;
                                    }
                                fieldTechInfoItem.tableDesc = fieldTechInfoItem.tableDesc.Replace(blockXXX, "");
                                }
                            }
                        //strip if expressions from field desc and table desc that can change during exection based on context
                        if (fieldTechInfoItem.fieldDesc.Contains("##IF"))
                            {
                            string blockX;
                            string blockXX;
                            for (int x = 0; x < 2000; x++)
                                {
                                if (!Library.Strings.FindBlock("##IF", "##ENDIF", ref fieldTechInfoItem.fieldDesc, out blockX, out blockXX))
                                    {
                                    break;
                                    }
                                fieldTechInfoItem.fieldDesc = fieldTechInfoItem.fieldDesc.Replace(blockX, "");
                                }
                            }
                        if (fieldTechInfoItem.fieldDesc.Contains("{"))
                            {
                            string blockX;
                            string blockXX;
                            for (int x = 0; x < 2000; x++)
                                {
                                if (!Library.Strings.FindBlock("{", "}", ref fieldTechInfoItem.fieldDesc, out blockXX, out blockX))
                                    {
                                    break;
                                    }
                                fieldTechInfoItem.fieldDesc = fieldTechInfoItem.fieldDesc.Replace(blockXX, "");
                                }
                            }
                        // Only the first matching item is described; a later item with the same
                        // code or ID is ignored.
                        return true;
                        }
                    }
                return false;
                }
            catch (Exception e)
                {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message);
                return false;
                }
            }
        /// <summary>
        /// Produces a flat list of field types for a query, validated at the FiltersManditory level
        /// when mandatoryFilters is set and at All otherwise; on failure only the status is copied
        /// back to queryItem and false is returned.
        /// </summary>
        public bool Transfer(Guid userSessionID, Query.Command.Item queryItem, out Types.Field.List fieldTypeList, bool showHiddenfields, bool mandatoryFilters, bool isRootTable)
            {
            fieldTypeList = new galrarix.Types.Field.List();
            try
                {
                // Validation and the resolver work on a clone, so the caller's query changes only
                // through the status copied back on failure.
                Query.Command.Item queryItemClone = queryItem.Clone();
                Query.Process xQueryProcess = new Query.Process(this.parent.parent.parent.core);
                if (mandatoryFilters)
                    {
                    if (!xQueryProcess.Validate(userSessionID, queryItemClone, galrarix.Query.ValidLevel.FiltersManditory))
                        {
                        queryItem.status = queryItemClone.status;
                        return false;
                        }
                    }
                else
                    {
                    if (!xQueryProcess.Validate(userSessionID, queryItemClone, galrarix.Query.ValidLevel.All))
                        {
                        queryItem.status = queryItemClone.status;
                        return false;
                        }
                    }
                Library.Resolver xResolver = new Library.Resolver(queryItemClone);

                Item xitem;
                Types.Field.Item item;

                for (int i = 0; i < this.items.Count; i++)
                    {
                    xitem = this.items[i];

                    //ALWAYS DYNAMIC MAGIC
                    xResolver._fieldItem = xitem;
                    // dynamicDone is set before DynamicSet runs and then replaced by its changed
                    // flag, so a call that changes nothing leaves dynamicDone false and is tried
                    // again on the next transfer.
                    if ((xitem.behaviour.@dynamic.Length > 0) && !xitem.behaviour.dynamicDone && xResolver != null)
                        {
                        xitem.behaviour.dynamicDone = true;
                        string dynamic = xitem.behaviour.@dynamic;
                        bool xDynamicChanged;
                        xitem.DynamicSet(xResolver, dynamic, out xDynamicChanged);
                        xitem.behaviour.dynamicDone = xDynamicChanged;
                        }

                    //check the item is visible to the user
                    if (xitem.visible || showHiddenfields)
                        {
                        // if item is suppressed for this component (this is always the inverse of settings on the other interfaces)
                        if (!(xitem.behaviour.suppressAtRootLevel && isRootTable))
                            {
                            // suppressAtRootLevel hides the field when isRootTable is true and
                            // suppressAtChildLevel hides it when false; a field with both flags is
                            // never listed.
                            if ((!xitem.behaviour.suppressAtChildLevel || isRootTable))
                                {
                                //if item is mandatory based upon the current context
                                xResolver._fieldItem = xitem;
                                // With mandatoryFilters only fields whose filter is mandatory for
                                // the caller's query mode are listed; without it every field that
                                // passed the checks above is.
                                if (!mandatoryFilters || xitem.behaviour.filter.IsMandatory(queryItem.mode))
                                    {
                                    // The suppress condition is evaluated directly here, not
                                    // through TransferSuppressCondition, so a parse exception ends
                                    // the whole transfer with false.
                                    if (!(xitem.behaviour.suppressCondition.Length > 0 && xResolver.ParseCondition(xitem.behaviour.suppressCondition)))
                                        {
                                        xitem.Transfer(xResolver, out item);
                                        fieldTypeList.Add(item);  //add it if not suppressed
                                        }
                                    }
                                }
                            }
                        }
                    }
                //reorder depending on sequence they should load in
                if (mandatoryFilters && fieldTypeList.items.Count > 0)
                    {
                    // In the mandatory case the result is rebuilt in the order of the hierarchy's
                    // flat field list; a listed field with no node there is dropped, and each node
                    // adds at most one field.
                    galrarix.Types.Field.List fieldTypeListTmp = new galrarix.Types.Field.List();
                    // create temp list based on order already defined in hierarchy list
                    foreach (Schema.Hierarchy.Node item2 in hierarchy.GetFlatList(Schema.Hierarchy.Category.Field))
                        {
                        foreach (Types.Field.Item item2Type in fieldTypeList.items)
                            {
                            if (item2Type.ID.Equals(item2.field.ID))
                                {
                                fieldTypeListTmp.Add(item2Type);
                                break;
                                }
                            }
                        }
                    fieldTypeList = fieldTypeListTmp;
                    }
                return true;
                }
            catch (Exception e)
                {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message);
                return false;
                }
            }
        /// <summary>
        /// Returns true only when the condition is non-empty and parses true. A parse exception
        /// counts as not suppressed: failures one to four since the last reset go to ShowError,
        /// later ones to Log.Error, each prefixed with the table and field codes.
        /// </summary>
        bool TransferSuppressCondition(Library.Resolver resolver, string suppressCondition, string tableCode, string fieldCode)
            {
            if (suppressCondition.Length == 0)
                {
                return false;
                }
            try
                {
                if (resolver.ParseCondition(suppressCondition))
                    {
                    return true;
                    }
                else
                    {
                    return false;
                    }
                }
            catch (Exception e)
                {
                this._suppressConditionErrorCount++;
                string meta = "Table:= " + tableCode + " Field:= " + fieldCode + "\r\n";
                if (this._suppressConditionErrorCount <= 4)
                    {
                    Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, meta + e.Message);
                    }
                else
                    {
                    Debug.Log.Error(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, meta + e.Message );
                    }
                return false;
                }
            }

        /// <summary>
        /// Produces a tree of folder and field nodes in hierarchy order for a query validated at
        /// the FiltersManditory level. The resolver carries this table, the selection path and a
        /// parent table code, which is the query's own table at root level and is derived from
        /// parentCodePath for a child.
        /// </summary>
        public bool Transfer(Guid userSessionID, Query.Command.Item queryItem, out galrarix.Types.Field.Hierarchy fieldHierarchy, bool showHiddenfields, bool isRootTable, string parentCodePath)
            {
            fieldHierarchy = new galrarix.Types.Field.Hierarchy();

            Types.Field.HierarchyNode xhierarchy;
            Item xitem;
            Schema.Folder.Item xfolder;
            // Top-level nodes count as depth 1; each TransferSubNodes call raises it for the level
            // it processes.
            int hierarchyDepth = 1;
            // Resetting here makes the four-error display limit in TransferSuppressCondition apply
            // per transfer.
            this._suppressConditionErrorCount = 0;
            try
                {
                Query.Command.Item queryItemClone = queryItem.Clone();
                Query.Process xQueryProcess = new Query.Process(this.parent.parent.parent.core);
                if (!xQueryProcess.Validate(userSessionID, queryItemClone,galrarix.Query.ValidLevel.FiltersManditory))
                    {
                    queryItem.status = queryItemClone.status;
                    return false;
                    }
                Library.Resolver resolver = new Library.Resolver(queryItemClone);

                resolver._tableItem = this.parent;
                resolver._selectionCodePath = parentCodePath;
                if (isRootTable)
                    {
                    // is master or cascade query so no parent
                    resolver._tableParentCode = queryItem.tableCode;
                    }
                else
                    {
                    // child query so parent will be assigned by last chosen row
                    resolver._tableParentCode = galrarix.Query.Library.Hierarchy.GetParentTableCode(parentCodePath, queryItem.tableCode, false);
                    }
                Schema.Hierarchy.Node hierarchyItem  = null;


                //check if it's the QueryCascade where columns are designated on the fly by option settings
                if (queryItem.productCode.Equals("System") && queryItem.tableCode.Equals("_QueryCascade") && queryItem.options != null && queryItem.options.hints.Contains("<QueryCascade:"))
                    {
                    // For the System table _QueryCascade with a QueryCascade hint, the cascade
                    // query's outputs that are not hidden become field nodes placed ahead of the
                    // hierarchy's own nodes; the result of Validate is not checked here.
                    Query.Command.Item queryItemCascadeX = queryItem.OptionsQueryCascadeGet();
                    if (queryItemCascadeX != null)
                        {
                        xQueryProcess.Validate(userSessionID, queryItemCascadeX, galrarix.Query.ValidLevel.Outputs);

                        Types.Field.Item fieldItem = null;
                        foreach (Query.Command.OutputItem output in queryItemCascadeX.output.items)
                            {
                            if (!output.hidden)
                                {
                                fieldItem = new galrarix.Types.Field.Item();
                                fieldItem.category = galrarix.Schema.Field.Category.Field;
                                fieldItem.code = output.name;
                                fieldItem.codePath = "/" + output.name;
                                fieldItem.description = output.name;
                                fieldItem.descriptionExt = "";
                                fieldItem.dataType = output.dataType;
                                try
                                    {
                                    // If the library helpers throw, the output's own data type is
                                    // kept; Unknown then falls back to CalString.
                                    fieldItem.dataType = Query.Library.Output.GetDataType(output);
                                    fieldItem.iconKey = Query.Library.Output.GetImageKey(output);
                                    }
                                catch { }
                                if (fieldItem.dataType.Equals(Library.MetaData.Type.Unknown))
                                    {
                                    fieldItem.dataType = Library.MetaData.Type.CalString;
                                    }
                                fieldItem.dataTypeBase = galrarix.Library.Types.GetDataTypeBase(fieldItem.dataType);
                                // A non-empty caption replaces the icon key chosen above.
                                if (output.attributes.caption.Length > 0)
                                    {
                                    fieldItem.iconKey = output.attributes.caption;
                                    }
                                xhierarchy = new Types.Field.HierarchyNode(Types.Field.HierarchyCategory.Field, fieldItem.ID, fieldItem.code, fieldItem.description);
                                xhierarchy.fieldItem = fieldItem;
                                xhierarchy.description = fieldItem.description;
                                xhierarchy.visible = fieldItem.visible;
                                xhierarchy.iconKey = fieldItem.iconKey;
                                xhierarchy.codePath = fieldItem.codePath;
                                fieldHierarchy.Add(xhierarchy);
                                }
                            }
                        }
                    }

                // ensure broken fields with special options joining them are moved back into the correct location
                try
                    {
                    // Scans backwards from the last hierarchy node for field nodes whose item has
                    // ordinal 8888 and a CusFInsertAfterFieldCode tag, moving each after its
                    // target node. y counts visited nodes except tagged ones, and the scan stops
                    // at a non-broken field node once y exceeds 10; with only untagged field
                    // nodes, the last ten are checked and the eleventh stops it. Any exception
                    // ends the scan silently.
                    int y = 0;
                    for (int x = this.hierarchy.nodes.Count - 1; x >= 0; x--)
                        {
                        y++;
                        hierarchyItem = this.hierarchy.nodes[x];
                        if (!hierarchyItem.isBroken && hierarchyItem.field != null)
                            {
                            if (y > 10)
                                {
                                break;
                                }
                            if (hierarchyItem.field.item.sql.orginal.ordinal == 8888 && hierarchyItem.field.item.comment.Contains("[CusFInsertAfterFieldCode:"))
                                {
                                y--;
                                string sql = hierarchyItem.field.item.comment;
                                string block = "";
                                string blockX = "";
                                Guid hierarchyMoveAfterFieldID = Guid.Empty;
                                string hierarchyMoveAfterFieldCode = "";
                                string hierarchyMoveAfterFieldCodeX = "";
                                // The target is found by the CusFInsertAfterHierarchyID tag and,
                                // only when that ID is not in the hierarchy, by the field code
                                // tag; with no ID tag, or one giving Guid.Empty, no move happens.
                                if (Library.Strings.FindBlock("[CusFInsertAfterHierarchyID:", "]", ref sql, out blockX, out block))
                                    {
                                    hierarchyMoveAfterFieldID = Library.Data.ValGuid(block);
                                    }
                                Library.Strings.FindBlock("[CusFInsertAfterFieldCode:", "]", ref sql, out hierarchyMoveAfterFieldCodeX, out hierarchyMoveAfterFieldCode);
                                if (!hierarchyMoveAfterFieldID.Equals(Guid.Empty))
                                    {
                                    Schema.Hierarchy.Node nodeTemp;
                                    Schema.Hierarchy.Node nodeTempX;
                                    bool doMove = false;
                                    if (this.hierarchy.FindID(hierarchyMoveAfterFieldID, out nodeTemp, out nodeTempX))
                                        {
                                        doMove = true;
                                        }
                                    else if (this.hierarchy.FindCode(hierarchyMoveAfterFieldCode, out nodeTemp, out nodeTempX))
                                        {
                                        doMove = true;
                                        }
                                    if (doMove)
                                        {
                                        // Both tags are stripped from the item's comment before
                                        // moving, so a later transfer finds no tag and does not
                                        // move the node again.
                                        hierarchyItem.field.item.comment = hierarchyItem.field.item.comment.Replace(blockX, "").Replace(hierarchyMoveAfterFieldCodeX, "");
                                        this.hierarchy.Move(hierarchyItem.ID, nodeTemp.ID, true, false);
                                        }
                                    }
                                }
                            }
                        }
                    }
                catch
                    {

                    }
                //transfer the fields
                for (int x = 0; x < this.hierarchy.nodes.Count; x++)
                    {
                    // Top-level nodes are taken in hierarchy order; broken nodes and categories
                    // other than Folder and Field are skipped together with their sub-nodes.
                    hierarchyItem = this.hierarchy.nodes[x];
                    if (!hierarchyItem.isBroken)
                        {
                        xhierarchy = null;
                        //update transfer resolvers with latest
                        resolver._fieldItem = null;
                        resolver._folderItem = null;
                        switch (hierarchyItem.category)
                            {
                            //TRANSFER A FOLDER
                            case Schema.Hierarchy.Category.Folder:
                                xfolder = hierarchyItem.folder;
                                resolver._folderItem = xfolder;
                                if (!xfolder.visible && !showHiddenfields)
                                    {
                                    continue;
                                    }
                                // A folder's suppress condition goes through
                                // TransferSuppressCondition, so an unparsable condition leaves the
                                // folder shown; the folder's code, or its description when the
                                // code is empty, names it in the error.
                                if (xfolder.suppressCondition.Length > 0)
                                    {
                                    string errorFieldName = xfolder.code;
                                    if (errorFieldName.Length == 0)
                                        {
                                        errorFieldName = xfolder.description.getText();
                                        }
                                    if (this.TransferSuppressCondition(resolver, xfolder.suppressCondition, queryItem.tableCode, "Folder " + errorFieldName))
                                        {
                                        continue;
                                        }
                                    }
                                xhierarchy = new galrarix.Types.Field.HierarchyNode(Types.Field.HierarchyCategory.Folder, xfolder.ID, xfolder.code, xfolder.description.getText(resolver));
                                xhierarchy.visible = xfolder.visible;
                                xhierarchy.iconKey = "FolderClosed";
                                break;
                            //TRANSFER A FIELD   
                            case Schema.Hierarchy.Category.Field:
                                xitem = hierarchyItem.field.item;

                                //ALWAYS DYNAMIC MAGIC
                                resolver._fieldItem = xitem;
                                if ((xitem.behaviour.@dynamic.Length > 0) && !xitem.behaviour.dynamicDone && resolver != null)
                                    {
                                    xitem.behaviour.dynamicDone = true;
                                    string dynamic = xitem.behaviour.@dynamic;
                                    bool xDynamicChanged;
                                    xitem.DynamicSet(resolver, dynamic, out xDynamicChanged);
                                    xitem.behaviour.dynamicDone = xDynamicChanged;
                                    }

                                if (!xitem.visible && !showHiddenfields)
                                    {
                                    continue;
                                    }
                                // if item is suppressed for this component (this is always the inverse of settings on the other interfaces)
                                if (xitem.behaviour.suppressAtRootLevel && isRootTable)
                                    {
                                    continue;
                                    }
                                if (xitem.behaviour.suppressAtChildLevel && !isRootTable)
                                    {
                                    continue;
                                    }

                                // Binary fields are left out in Writeback mode unless their data
                                // type is CalImage.
                                if (xitem.dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Binary && xitem.dataType != Library.MetaData.Type.CalImage && (queryItem.mode == Query.QueryMode.Writeback || queryItem.mode == Query.QueryMode.Writeback))
                                    {
                                    continue;
                                    }
                                if (xitem.behaviour.suppressCondition.Length > 0)
                                    {
                                    if (this.TransferSuppressCondition(resolver, xitem.behaviour.suppressCondition, queryItem.tableCode, xitem.code))
                                        {
                                        continue;
                                        }
                                    }
                                //if it's a hidden link field that's mandatory for the report output then don't include it in the availaable fields
                                if (xitem.behaviour.output.restrict == galrarix.Schema.Field.OutputRestrictions.Suppress)
                                    {
                                    // A field whose output is suppressed is skipped when its
                                    // filter is mandatory for the query mode and its filter
                                    // restriction is None.
                                    if (xitem.behaviour.filter.IsMandatory(queryItem.mode) && (xitem.behaviour.filter.restrict == galrarix.Schema.Field.FilterRestrictions.None || xitem.behaviour.filter.restrict == galrarix.Schema.Field.FilterRestrictions.None || xitem.behaviour.filter.restrict == galrarix.Schema.Field.FilterRestrictions.None))
                                        {
                                        continue;
                                        }
                                    }
                                xhierarchy = new galrarix.Types.Field.HierarchyNode(Types.Field.HierarchyCategory.Field, xitem.ID, xitem.code, "");
                                // The node's field type comes from the item's own Transfer, and
                                // the node takes description and code path from that result rather
                                // than from the schema item.
                                xitem.Transfer(resolver, out xhierarchy.fieldItem);
                                xhierarchy.description = xhierarchy.fieldItem.description;
                                xhierarchy.visible = xitem.visible;
                                xhierarchy.iconKey = xitem.GetIconKey();
                                // should this field be highlighted due to security role privileges?
                                xhierarchy.codePath = xhierarchy.fieldItem.codePath;
                                try
                                    {
                                    // When the security-role cache is active for this product, a
                                    // field whose path is in matchCodePathList gets the Audit
                                    // icon; product P, table T and code path "/F" are tested as
                                    // "[P,T,F]".
                                    if (galrarix.Query.Library.SecurityRole._cache.active && galrarix.Query.Library.SecurityRole._cache.matchProductList.Contains("[" + this.parent.parent.parent.code + "]"))
                                        {
                                        if (galrarix.Query.Library.SecurityRole._cache.matchCodePathList.Contains("[" + this.parent.parent.parent.code + "," + this.parent.code + "," + xhierarchy.fieldItem.codePath.Replace("/", "") + "]"))
                                            {
                                            xhierarchy.iconKey = "Audit";
                                            }
                                        else
                                            {
                                            // check if it's a foreign key field where the parent table has security settings
                                            Table.Item tableItem;
                                            Schema.Field.Item fieldItem;
                                            // Otherwise a field linked through another
                                            // Field-category field of this table to a second table
                                            // is tested with that second table's code in place of
                                            // this table's. Errors anywhere in the check are
                                            // ignored and the icon stays as set.
                                            if (!xitem.linkID.Equals(Guid.Empty) && xitem.category.Equals(Category.Field) && this.parent.field.FindID(xitem.linkID, out fieldItem) && fieldItem.category.Equals(Category.Field) && this.parent.parent.FindID(fieldItem.linkID, out tableItem))
                                                {
                                                if (galrarix.Query.Library.SecurityRole._cache.matchCodePathList.Contains("[" + this.parent.parent.parent.code + "," + tableItem.code + "," + xhierarchy.fieldItem.codePath.Replace("/", "") + "]"))
                                                    {
                                                    xhierarchy.iconKey = "Audit";
                                                    }
                                                }
                                            }
                                        }
                                    }
                                catch { }
                                break;
                            //UNKNOWN and NOT HANDLED    
                            default:
                                continue;
                            }
                        // Only nodes that were produced and have children start recursion; depth
                        // and resolver are shared by reference with TransferSubNodes.
                        if (xhierarchy != null)
                            {
                            fieldHierarchy.Add(xhierarchy);
                            //must check for sub-nodes
                            if (hierarchyItem.nodes != null && hierarchyItem.nodes.Count > 0)
                                {
                                this.TransferSubNodes(userSessionID, queryItem, hierarchyItem, ref xhierarchy, ref hierarchyDepth, ref resolver, showHiddenfields, isRootTable);
                                }
                            }
                        }
                    }
                return true;
                }
            catch (Exception e)
                {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message);
                return false;
                }
            }

        /// <summary>
        /// Adds the visible, unsuppressed children of parentHierarchyItem under parentHierarchyNode
        /// and recurses into grandchildren by mostly the same rules as the top level.
        /// hierarchyDepth is raised on entry and lowered on exit; a call that would process depth
        /// 19 returns true at once, so the tree is cut off there without an error.
        /// </summary>
        public bool TransferSubNodes(Guid userSessionID, Query.Command.Item queryItem, Schema.Hierarchy.Node parentHierarchyItem, ref Types.Field.HierarchyNode parentHierarchyNode, ref int hierarchyDepth, ref Library.Resolver resolver, bool showHiddenFields, bool isRootTable)
            {
            try
                {
                // Null or empty input is not an error and returns true.
                if (parentHierarchyNode == null)
                    {
                    return true;
                    }
                if (parentHierarchyItem.nodes == null)
                    {
                    return true;
                    }
                if (parentHierarchyItem.nodes.Count < 1)
                    {
                    return true;
                    }
                hierarchyDepth++;
                if (hierarchyDepth > 18) { return true; }

                Types.Field.HierarchyNode newHierarchyNode;
                Item xitem;
                Schema.Folder.Item xfolder;

                //find the correct items for this node
                for (int x = 0; x < parentHierarchyItem.nodes.Count; x++)
                    {
                    Schema.Hierarchy.Node hierarchyItem = parentHierarchyItem.nodes[x];
                    if (!hierarchyItem.isBroken)
                        {
                        newHierarchyNode = null;
                        switch (hierarchyItem.category)
                            {
                            //TRANSFER A FOLDER
                            case Schema.Hierarchy.Category.Folder:
                                xfolder = hierarchyItem.folder;
                                // The folder becomes the resolver's current folder before its
                                // condition and description are evaluated.
                                resolver._folderItem = xfolder;

                                if (!xfolder.visible && !showHiddenFields)
                                    {
                                    continue;
                                    }
                                if (xfolder.suppressCondition.Length > 0)
                                    {
                                    string errorFieldName = xfolder.code;
                                    if (errorFieldName.Length == 0)
                                        {
                                        errorFieldName = xfolder.description.getText();
                                        }
                                    if (this.TransferSuppressCondition(resolver, xfolder.suppressCondition, queryItem.tableCode, "Folder " + errorFieldName))
                                        {
                                        continue;
                                        }
                                    }
                                newHierarchyNode = new galrarix.Types.Field.HierarchyNode(Types.Field.HierarchyCategory.Folder, xfolder.ID, xfolder.code, xfolder.description.getText(resolver));
                                newHierarchyNode.visible = xfolder.visible;
                                newHierarchyNode.iconKey = "FolderClosed";
                                break;
                            //TRANSFER A FIELD   
                            case Schema.Hierarchy.Category.Field:
                                // A field node without a linked item is reported and skipped
                                // instead of throwing.
                                if (hierarchyItem.field.item == null)
                                    {
                                    Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "sub field item is not synced correctly");
                                    continue;
                                    }
                                xitem = hierarchyItem.field.item;

                                //ALWAYS DYNAMIC MAGIC
                                resolver._fieldItem = xitem;
                                if ((xitem.behaviour.@dynamic.Length > 0) && !xitem.behaviour.dynamicDone && resolver != null)
                                    {
                                    xitem.behaviour.dynamicDone = true;
                                    string dynamic = xitem.behaviour.@dynamic;
                                    bool xDynamicChanged;
                                    xitem.DynamicSet(resolver, dynamic, out xDynamicChanged);
                                    xitem.behaviour.dynamicDone = xDynamicChanged;
                                    }

                                if (!xitem.visible && !showHiddenFields)
                                    {
                                    continue;
                                    }
                                if (xitem.behaviour.suppressAtRootLevel && isRootTable)
                                    {
                                    continue;
                                    }
                                if (xitem.behaviour.suppressAtChildLevel && !isRootTable)
                                    {
                                    continue;
                                    }
                                // Here every Binary field is skipped in Writeback mode, CalImage
                                // included, while the top level keeps CalImage fields.
                                if (xitem.dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Binary && (queryItem.mode == Query.QueryMode.Writeback || queryItem.mode == Query.QueryMode.Writeback))
                                    {
                                    continue;
                                    }
                                if (xitem.behaviour.suppressCondition.Length > 0)
                                    {
                                    if (this.TransferSuppressCondition(resolver, xitem.behaviour.suppressCondition, queryItem.tableCode, xitem.code))
                                        {
                                        continue;
                                        }
                                    }
                                //if it's a hidden link field that's mandatory for the report output then don't include it in the availaable fields
                                if (xitem.behaviour.output.restrict == galrarix.Schema.Field.OutputRestrictions.Suppress)
                                    {
                                    if (xitem.behaviour.filter.IsMandatory(queryItem.mode) && (xitem.behaviour.filter.restrict == galrarix.Schema.Field.FilterRestrictions.None || xitem.behaviour.filter.restrict == galrarix.Schema.Field.FilterRestrictions.None || xitem.behaviour.filter.restrict == galrarix.Schema.Field.FilterRestrictions.None))
                                        {
                                        continue;
                                        }
                                    }
                                // Built the same way as at the top level but without the
                                // security-role Audit check.
                                newHierarchyNode = new galrarix.Types.Field.HierarchyNode(Types.Field.HierarchyCategory.Field, xitem.ID, xitem.code, "");
                                xitem.Transfer(resolver, out newHierarchyNode.fieldItem);
                                newHierarchyNode.description = newHierarchyNode.fieldItem.description;
                                newHierarchyNode.visible = xitem.visible;
                                newHierarchyNode.iconKey = xitem.GetIconKey(); ;
                                newHierarchyNode.codePath = newHierarchyNode.fieldItem.codePath;
                                break;
                            //UNKNOWN and NOT HANDLED    
                            default:
                                continue;
                            }
                        if (newHierarchyNode != null)
                            {
                            // The new node is attached before its own children are processed, and
                            // a false result from the recursion is passed straight up, ending this
                            // level early.
                            parentHierarchyNode.Add(newHierarchyNode);
                            if (parentHierarchyNode.nodes != null && parentHierarchyNode.nodes.Count > 0)
                                {
                                if (!this.TransferSubNodes(userSessionID, queryItem, hierarchyItem, ref newHierarchyNode, ref hierarchyDepth, ref resolver, showHiddenFields, isRootTable))
                                    {
                                    return false; // break recurring loop
                                    }
                                }
                            }
                        }
                    }
                // Balances the increment on entry, so the caller continues at the depth it had
                // before this call.
                hierarchyDepth--;
                return true;
                }
            catch (Exception e)
                {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message);
                // The depth is lowered on failure too, and false goes back to the caller.
                hierarchyDepth--;
                return false;
                }
            }
        #endregion

        #region "to string"
        /// <summary>
        /// Returns a string version of the object.
        /// </summary>
        /// <returns>String</returns>
        public override string ToString()
            {
            try
                {
                // Returns the list written as XML by Library.Serialize.XmlStringWrite; on failure
                // the exception message is returned in its place, so the result is not always XML.
                return Library.Serialize.XmlStringWrite(this);
                }
            catch (Exception e)
                {
                return e.Message;
                }
            }
        #endregion
        }
    }
