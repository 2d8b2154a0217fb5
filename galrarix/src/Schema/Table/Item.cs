/*
 * Holds one table definition of a schema: its identity, descriptions, SQL mapping, behaviour,
 * writeback settings, process events and field list. It is persisted two ways: as XML through the
 * attributes and Serialize helpers, and as a fixed-order binary stream through INxSerializable.
 * The free-text comment string also stores angle-bracket tags, which TagSet/TagGet edit and which
 * sorting, icons, tree labels and schema hashes read. Parent links to the owning Table.List and
 * its product are not persisted, so Sync must restore them after loading or cloning. DynamicSet
 * applies a tag buffer to the fields, the custom-field methods merge external field definitions
 * into the field list and its display hierarchy, and Clone copies through XML, optionally renewing
 * every ID.
 */
using galrarix.Debug;
using galrarix.Library;
using galrarix.Schema.Field;
using galrarix.Schema.Process;
using galrarix.Library.SerializeFast;
using galrarix.Library.SerializeFast.IO;
using System;
using System.Reflection;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace galrarix.Schema.Table
{
    /// <summary>
    /// One table of a product schema, ordered by CompareTo either by schema sort code or by studio
    /// label, depending on its parent list's sortSchema flag. The owner chain runs item, then
    /// parent (a Table.List), then parent.parent (the product, which supplies studioOptions, core,
    /// code and processServerSide).
    /// </summary>
    [Serializable]
    [XmlType("TableItem", Namespace = "Schema.Table")]
    public class Item : IComparable<Table.Item>, INxSerializable
    {
        /// <summary>
        /// Table code. It feeds the XML file name, the label placeholders, the schema sort code and
        /// the case-insensitive duplicate check in TreeNodeSet.
        /// </summary>
        [XmlAttribute("code")]
        public string code = "";

        /// <summary>
        /// Optional display code. When it is empty, GetCodeDisplay and the {_Code.Display}
        /// placeholder use code instead.
        /// </summary>
        [XmlAttribute("codeDisplay")]
        public string codeDisplay = "";

        /// <summary>
        /// Given a fresh GUID by every construction. Deserialize, DynamicSet's &lt;ID&gt; block and
        /// Clone(true) overwrite it.
        /// </summary>
        [XmlAttribute()]
        public Guid ID = Guid.NewGuid();

        /// <summary>
        /// Selects icon keys, the IsSystemTable/IsSpecialTable answers and the six-digit numeric
        /// prefix of SchemaSortCode.
        /// </summary>
        [XmlAttribute("cat")]
        public Category category;

        /// <summary>
        /// Label text comes from getText(). xntext and dictionaryID together decide whether
        /// TreeNodeSet flags a missing description.
        /// </summary>
        public Schema.Description description = new Schema.Description();
        public Schema.Description descriptionExt = new Schema.Description();
        /// <summary>
        /// Free text that doubles as a tag store, holding blocks such as &lt;SQL.Sync.Order[5]&gt;
        /// or &lt;ApiMethod[GET]&gt;. It is passed by ref to Strings.FindBlock and rewritten in
        /// place by TagSet, TagRemove and DynamicSet.
        /// </summary>
        public string comment = "";
        /// <summary>
        /// When false, the design tree node is greyed and the missing-description check is skipped.
        /// </summary>
        public bool visible = true;

        /// <summary>
        /// sql.name holds either a physical name or a parenthesised expression; the parentheses are
        /// what IsVirtualTable and the label code test for. sql.orginal name and schema feed the
        /// change hash and the label placeholders.
        /// </summary>
        public Table.ItemSql sql = new ItemSql();
        public Table.ItemBehaviour behaviour = new ItemBehaviour();

        public Table.ProcessEvents processEvents = new Table.ProcessEvents();
        public Table.ItemWriteback writeback = new ItemWriteback();

        /// <summary>
        /// Created with this item as owner by both constructors. Deserialize and XML reads replace
        /// it, and Sync then re-links it.
        /// </summary>
        public Schema.Field.List field;

        /// <summary>
        /// Owning list. It is excluded from XML and from the binary stream, so it is null after any
        /// read until Sync or Clone sets it.
        /// </summary>
        [XmlIgnore()]
        public Table.List parent;
        /// <summary>
        /// An Unused status makes SerializeWrite write to the "$$.xml" file name instead of the
        /// normal one.
        /// </summary>
        [XmlIgnore()]
        public ProcessStatus processStatus;
        /// <summary>
        /// In design mode, tree nodes of extension tables are also passed to Misc.ExtensionNodeSet.
        /// </summary>
        [XmlIgnore()]
        public bool isExtension;
        [XmlIgnore()]
        private object _mqTableItem;

        public const short fixedID = 2577;

        /// <summary>
        /// Parameterless constructor used when reading XML. The field list is still created with
        /// this item as owner, but parent stays null.
        /// </summary>
        public Item()
        {
            field = new Field.List(this);
        }

        /// <summary>
        /// Assigns the description text straight to xntext, with no dictionary link. The ID comes
        /// from the field initializer.
        /// </summary>
        public Item(string code, string description, Category category, Table.List parent)
        {
            field = new Field.List(this);

            this.code = code;
            this.description.xntext = description;
            this.category = category;
            this.parent = parent;
        }

        /// <summary>
        /// SellarenlisedTable and LocalCacheDataSync share the single _mqTableItem slot, so setting
        /// one replaces whatever the other stored. Callers must not rely on both at once.
        /// </summary>
        public void SellarenlisedTableSet(object mqTableItem)
        {
            _mqTableItem = mqTableItem;
        }

        public object SellarenlisedTableGet()
        {
            return _mqTableItem;
        }

        public void LocalCacheDataSyncSet(object ds)
        {
            _mqTableItem = ds;
        }

        public object LocalCacheDataSyncGet()
        {
            return _mqTableItem;
        }

        /// <summary>
        /// Per-instance lock around the XML file read and write. Deserialize assigns it again, so a
        /// lock object is present after a binary read.
        /// </summary>
        private object lockThis = new object();

        #region nxSerilize
        /// <summary>
        /// Writes thirteen values in a fixed order that Deserialize must read back in exactly the
        /// same order. parent, processStatus, isExtension and _mqTableItem are not written. A new
        /// persisted member must be added at the same position in both methods.
        /// </summary>
        void INxSerializable.Serialize(INxBinaryWriter w)
        {
            w.WriteObject(ID);
            w.WriteObject(category);
            w.WriteObject(code);
            w.WriteObject(codeDisplay);
            w.WriteObject(description);
            w.WriteObject(descriptionExt);
            w.WriteObject(comment);
            w.WriteObject(visible);
            w.WriteObject(sql);
            w.WriteObject(behaviour);         
            w.WriteObject(writeback);        
            w.WriteObject(processEvents);
            w.WriteObject(field);
        }

        /// <summary>
        /// Reads values in the order Serialize wrote them and casts each one; an out-of-order
        /// stream fails on the first mismatched cast. Field and owner links are not rebuilt here,
        /// so call Sync afterwards.
        /// </summary>
        void INxSerializable.Deserialize(INxBinaryReader r)
        {
            ID = (System.Guid)r.ReadObject();
            category = (Table.Category)r.ReadObject();
            code = (string)r.ReadObject();
            codeDisplay = (string)r.ReadObject();
            description = (Schema.Description)r.ReadObject();
            descriptionExt = (Schema.Description)r.ReadObject();
            comment = (string)r.ReadObject();
            visible = (bool)r.ReadObject();
            sql = (Table.ItemSql)r.ReadObject();
            behaviour = (Table.ItemBehaviour)r.ReadObject();
            writeback = (Table.ItemWriteback)r.ReadObject();
            processEvents = (Table.ProcessEvents)r.ReadObject();
            field = ((Schema.Field.List)r.ReadObject());
            lockThis = new object();
        }
        #endregion

        /// <summary>
        /// Builds the tree label. If the product's studioOptions.tableLabel is non-empty, that
        /// template is filled in; for example "{_Code} - {_Description}" with code CUST and
        /// description Customers gives "CUST - Customers". Otherwise the label is the code in sort
        /// mode, or "sqlName \ description \ code". _GroomText returns its text unchanged, so the
        /// fallback labels pass through exactly as concatenated.
        /// </summary>
        private string _GetStudioDescription(DisplayMode displayMode, bool sortMode)
        {

            if ((parent != null) && (parent.parent != null) && (parent.parent.studioOptions != null) && (parent.parent.studioOptions.tableLabel.Length > 0))
            {
                string r = parent.parent.studioOptions.tableLabel;

                r = r.Replace("{_Code}", code);
                r = r.Replace("{_Code.Display}", codeDisplay.Length == 0 ? code : codeDisplay);
                r = r.Replace("{_Description}", description.getText());
                r = r.Replace("{_Comment}", comment);

                // SQL placeholders are only substituted when "{_SQL." occurs. The two Original
                // placeholders are only tried if some "{" still remains after {_SQL.Name} is
                // replaced.
                if (r.Contains("{_SQL."))
                {
                    r = r.Replace("{_SQL.Name}", sql.name);

                    if (r.Contains("{"))
                    {
                        r = r.Replace("{_SQL.Original.Name}", sql.orginal.name);
                        r = r.Replace("{_SQL.Original.Schema}", sql.orginal.schema);
                    }

                    // Becomes "Y" or "N" depending on whether the comment contains the
                    // <SQL.Sync.Schema> tag.
                    if (r.Contains("{_SQL.Sync.Schema}"))
                    {
                        if (comment.Contains("<SQL.Sync.Schema>"))
                        {
                            r = r.Replace("{_SQL.Sync.Schema}", "Y");
                        }
                        else
                        {
                            r = r.Replace("{_SQL.Sync.Schema}", "N");
                        }

                    }

                    // This placeholder is driven by the <SQL.Sync.ExtProp> tag, whose name differs
                    // from the placeholder's.
                    if (r.Contains("{_SQL.Sync.Prop}"))
                    {
                        if (comment.Contains("<SQL.Sync.ExtProp>"))
                        {
                            r = r.Replace("{_SQL.Sync.Prop}", "Y");
                        }
                        else
                        {
                            r = r.Replace("{_SQL.Sync.Prop}", "N");
                        }
                    }

                }

                // API placeholders take their values from comment tags through TagGet with
                // decoding on, so "_base64:" values appear decoded and missing tags become "".
                if (r.Contains("{_Api."))
                {
                    if (r.Contains("{_Api.Url}"))
                    {
                        r = r.Replace("{_Api.Url}", TagGet("<ApiUrl[", "]>", true));
                    }

                    if (r.Contains("{_Api.Json.Path}"))
                    {
                        r = r.Replace("{_Api.Json.Path}", TagGet("<ApiJsonPath[", "]>", true));
                    }

                    if (r.Contains("{_Api.Method}"))
                    {
                        r = r.Replace("{_Api.Method}", TagGet("<ApiMethod[", "]>", true));
                    }

                    if (r.Contains("{_Api.Table.Level}"))
                    {
                        r = r.Replace("{_Api.Table.Level}", TagGet("<ApiTableLevel[", "]>", true));
                    }

                    if (r.Contains("{_Api.Path.Level}"))
                    {
                        r = r.Replace("{_Api.Path.Level}", TagGet("<ApiPathLevel[", "]>", true));
                    }

                    if (r.Contains("{_Api.Sync.Mode}"))
                    {
                        r = r.Replace("{_Api.Sync.Mode}", TagGet("<ApiSyncMode[", "]>", true));
                    }

                    if (r.Contains("{_Api.Page.Size}"))
                    {
                        // {_Api.Page.Size} reads the <ApiPaging[ tag.
                        r = r.Replace("{_Api.Page.Size}", TagGet("<ApiPaging[", "]>", true));
                    }
                }

                return r;
            }
            else
            {
                // Sort mode returns the bare code. CompareTo relies on this when no label template
                // is set.
                if (sortMode)
                {
                    return code;
                }
                else
                {
                    // Any "(" together with any ")" in sql.name gives the virtual label. This test
                    // is looser than IsVirtualTable, which also requires the groomed name to start
                    // with "(".
                    if (sql.name.Contains("(") && sql.name.Contains(")"))
                    {
                        return " [Virtual Table] \\ " + _GroomText(displayMode, description.getText() + " \\ " + code);
                    }
                    else
                    {
                        // Long SQL text is shortened with Strings.MidZ(name, 0, 100) and followed
                        // by "...", so a 150-character expression does not fill the node.
                        if (sql.name.Length > 100)
                        {
                            return _GroomText(displayMode, Strings.MidZ(sql.name, 0, 100) + "... \\ " + description.getText()) + " \\ " + code;
                        }
                        else
                        {
                            return _GroomText(displayMode, sql.name + " \\ " + description.getText()) + " \\ " + code;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The mode is chosen only by this item's parent. With sortSchema set, SchemaSortCode
        /// strings are compared; otherwise the sort-mode labels are compared, which are the filled
        /// template when one exists and the code when none does. Both use string.CompareTo, which
        /// is culture-sensitive.
        /// </summary>
        public int CompareTo(Table.Item other)
        {
            if ((parent != null) && parent.sortSchema)
            {
                return (this.SchemaSortCode().CompareTo(other.SchemaSortCode()));
            }
            else
            {
                return (this._GetStudioDescription(DisplayMode.Design, true).CompareTo(other._GetStudioDescription(DisplayMode.Design, true)));
            }
        }

        /// <summary>
        /// Produces "[order.]category.code" with the category's numeric value padded to six digits.
        /// A category value of 1 and code CUST give "000000.000001.CUST" with no order tag, or
        /// "5.000001.CUST" with &lt;SQL.Sync.Order[5]&gt;. The order value is not padded, so "10"
        /// sorts before "5".
        /// </summary>
        public string SchemaSortCode()
        {
            string r = ((int)category).ToString("000000") + "." + code;

            // If the comment contains "<SQL.Sync.Order" but FindBlock finds no complete block, r
            // gets no order prefix at all, not even "000000.".
            if (comment.Contains("<SQL.Sync.Order"))
            {
                string value, block;

                if (Strings.FindBlock("<SQL.Sync.Order[", "]>", ref comment, out block, out value))
                {
                    r = value + "." + r;
                }
            }
            else
            {
                r = "000000." + r;
            }

            return r;
        }

        /// <summary>
        /// Only the Users category counts as a system category (this version has no Identify or Auto).
        /// </summary>
        public bool IsSystemTable()
        {
            if (category == Category.Users) { return true; }

            return false;
        }

        /// <summary>
        /// Returns true only when category is Table.
        /// </summary>
        public bool IsSpecialTable()
        {
            if (category == Category.Table) { return true; }
            if (category == Category.Table) { return true; }

            return false;
        }

        /// <summary>
        /// Is this a virtual (calculated) table, not a physical sql table.
        /// </summary>
        public bool IsVirtualTable()
        {
            // Requires a non-empty name containing both parentheses and starting with "(" after
            // Strings.GroomWhiteSpace. For example "dbo.fn(1)" is false because it starts with
            // "d", while "(select 1)" is true.
            if ((sql.name.Length > 0) && sql.name.Contains("(") && sql.name.Contains(")") && Strings.GroomWhiteSpace(sql.name).StartsWith("("))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Stores the value with a "_base64:" prefix after Data.EncryptBase64. TagGet with decode
        /// on strips the prefix and applies Data.DecryptBase64.
        /// </summary>
        public void TagSetBase64(string tagStart, object value, string tagEnd)
        {
            TagSet(tagStart, value, tagEnd, true);
        }

        /// <summary>
        /// Adds, replaces or removes one tagStart...tagEnd block in comment. With comment "abc",
        /// TagSet("&lt;ApiMethod[", "GET", "]&gt;") gives "abc&lt;ApiMethod[GET]&gt;", and a later
        /// "POST" gives "abc&lt;ApiMethod[POST]&gt;". A null value, or one that formats to blank
        /// text, removes the block instead.
        /// </summary>
        public void TagSet(string tagStart, object value, string tagEnd, bool encode = false)
        {
            if (value == null)
            {
                TagRemove(tagStart, tagEnd);
                return;
            }

            string text = Strings.FormatObject(value).Trim();

            // Encoding runs before the emptiness test, but only on non-empty text, so blank input
            // still leads to removal.
            if (encode && (text.Length > 0))
            {
                text = "_base64:" + Data.EncryptBase64(text);
            }

            if (text.Length == 0)
            {
                TagRemove(tagStart, tagEnd);
                return;
            }

            string valueToReplace, text_;

            // String.Replace swaps every occurrence of the found block text, so identical
            // duplicate blocks are all rewritten together.
            if (Strings.FindBlock(tagStart, tagEnd, ref comment, out valueToReplace, out text_))
            {
                // Replace

                comment = comment.Replace(valueToReplace, tagStart + text + tagEnd);
            }
            else
            {
                // Add new

                comment = comment + tagStart + text + tagEnd;
            }
        }

        /// <summary>
        /// The Contains test skips the FindBlock call when the start marker is absent. As in
        /// TagSet, Replace removes every identical copy of the found block.
        /// </summary>
        public void TagRemove(string tagStart, string tagEnd)
        {
            if (!comment.Contains(tagStart)) { return; }

            string valueToRemove, text_;

            if (Strings.FindBlock(tagStart, tagEnd, ref comment, out valueToRemove, out text_))
            {
                comment = comment.Replace(valueToRemove, "");
            }
        }

        /// <summary>
        /// Returns the inner text of the first matching block, or "" when there is none. If
        /// decoding is requested and fails, the exception is swallowed and the still-prefixed text
        /// is returned.
        /// </summary>
        public string TagGet(string tagStart, string tagEnd, bool decode = true)
        {
            if (!comment.Contains(tagStart)) { return ""; }

            string text, block;

            if (Strings.FindBlock(tagStart, tagEnd, ref comment, out block, out text))
            {
                if (decode && text.StartsWith("_base64:"))
                {
                    try
                    {
                        text = Data.DecryptBase64(Strings.ReplaceFirst(text, "_base64:", ""));
                    }
                    catch { }
                }

                return text;
            }

            return "";
        }

        /// <summary>
        /// Plain substring check on the start marker only, so it returns true even if the block is
        /// never closed.
        /// </summary>
        public bool TagExists(string tagStart)
        {
            return comment.Contains(tagStart);
        }

        /// <summary>
        /// Prefix match: TagExists("&lt;ApiMethod[", "GE") is also true for
        /// "&lt;ApiMethod[GET]&gt;".
        /// </summary>
        public bool TagExists(string tagStart, string value)
        {
            return comment.Contains(tagStart + value);
        }

        /// <summary>
        /// An empty value falls back to the start-marker check. Otherwise the whole block text must
        /// match exactly, so "&lt;ApiMethod[" + "GET" + "]&gt;" matches but "GE" does not.
        /// </summary>
        public bool TagExists(string tagStart, string value, string tagEnd)
        {
            if (value.Length == 0) { return comment.Contains(tagStart); }

            return comment.Contains(tagStart + value + tagEnd);
        }

        #region Transfer

        /// <summary>
        /// Copies a subset into the runtime type item: ID, codes with display fallback,
        /// descriptions resolved through resolver, category, non-design icon key, visibility and
        /// three behaviour flags. SQL, writeback, events, comment and fields are not copied. The
        /// out item is created before the try, so on failure the caller receives a partly filled
        /// item together with false.
        /// </summary>
        public bool Transfer(Resolver resolver, out galrarix.Types.Table.Item tableTypeItem)
        {
            tableTypeItem = new galrarix.Types.Table.Item();

            try
            {
                tableTypeItem.ID = ID;
                tableTypeItem.code = code;
                tableTypeItem.codeDisplay = GetCodeDisplay();
                tableTypeItem.description = description.getText(resolver);
                tableTypeItem.descriptionExt = descriptionExt.getText(resolver);
                tableTypeItem.category = category;
                tableTypeItem.iconKey = GetIconKey();
                tableTypeItem.visible = visible;
                tableTypeItem.behaviour.allowWriteBack = behaviour.allowWriteBack;
                tableTypeItem.behaviour.suppressAtRootLevel = behaviour.suppressAtRootLevel;
                tableTypeItem.behaviour.other = behaviour.other;

                return true;
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        #endregion

        #region SerializeWrite/SerializeRead

        /// <summary>
        /// Builds the XML path after Files.FolderGroomWithSlash adjusts the directory by ref. For
        /// code CUST the file is "CUST.xml", or "CUST$$.xml" in unused mode.
        /// </summary>
        public string fileName(string directory, bool unusedMode)
        {
            Files.FolderGroomWithSlash(ref directory);

            if (unusedMode)
            {
                return directory + code + "$$.xml";
            }
            else
            {
                return directory + code + ".xml";
            }
        }

        /// <summary>
        /// Chooses the "$$" file for Unused items. Write errors are logged, not thrown, so callers
        /// cannot tell success from failure.
        /// </summary>
        public void SerializeWrite(string directory)
        {
            try
            {
                lock (lockThis)
                {
                    Serialize.XmlFileWrite(fileName(directory, this.processStatus == ProcessStatus.Unused), this);
                }
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Same fallback rule as the {_Code.Display} label placeholder.
        /// </summary>
        public string GetCodeDisplay()
        {
            if (this.codeDisplay.Length == 0)
            {
                return this.code;
            }
            else
            {
                return this.codeDisplay;
            }
        }

        /// <summary>
        /// Returns a new Item read from disk and leaves this one unchanged; this instance supplies
        /// only the type, the lock and, for directories, its code. A path ending in ".xml" in any
        /// letter case is read directly; anything else is treated as a directory holding code +
        /// ".xml". Errors give null. The result has no parent until Sync is called.
        /// </summary>
        public Item SerializeRead(string directoryOrFileName)
        {
            try
            {
                lock (lockThis)
                {
                    // File
                    if (directoryOrFileName.ToLower().EndsWith(".xml"))
                    {
                        return (Table.Item)Serialize.XmlFileRead(directoryOrFileName, this.GetType());
                    }

                    // Assume directory name and add the file name
                    else
                    {
                        return (Table.Item)Serialize.XmlFileRead(fileName(directoryOrFileName, false), this.GetType());
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                return null;
            }
        }

        #endregion

        #region Sync

        /// <summary>
        /// Restores the owner links that reads drop: this item's parent, the field list's owner,
        /// each field's parent, and each field's descriptions synced against the product. parent
        /// must be non-null when fields exist, because parent.parent is dereferenced. This table's
        /// own descriptions and its hierarchy are not touched here.
        /// </summary>
        public void Sync(Table.List parent)
        {
            this.parent = parent;

            this.field.parent = this;

            for (int i = 0; i < this.field.items.Count; i++)
            {
                this.field.items[i].parent = this;
                this.field.items[i].description.Sync(this.parent.parent);
                this.field.items[i].descriptionExt.Sync(this.parent.parent);
            }

        }

        #endregion

        #region Custom Fields

        /// <summary>
        /// Applies one custom-field change. A delete removes the field and its hierarchy nodes. An
        /// add or update stores a clone of the incoming field with an adjusted code, places it in
        /// the display hierarchy, then re-syncs. All of it requires parent and product links, and
        /// any exception is logged.
        /// </summary>
        public void CustomFieldSync(CustomField.Item customFieldItem, bool isDelete)
        {
            try
            {
                if (this.parent == null) { return; }

                if (this.parent.parent == null) { return; }

                // Start-up 

                this.parent.parent.CustomFieldCheckDone(true);

                CustomField.Main customFieldMain = new CustomField.Main(this.parent.parent.core);

                // Marks the product's custom-field check as done and refreshes its active flag, so
                // a later CustomFieldsCheck skips its own one-time setup.
                this.parent.parent.CustomFieldActive(customFieldMain.ProductIsActive(this.parent.parent.code));

                Item table = this;
                Field.Item customFieldDef;
                Field.Item fieldItemIncoming = customFieldItem.fieldItem;

                int fieldIndex = table.field.FindIDIndex(fieldItemIncoming.ID);
                bool isAdd = false;

                if (fieldIndex == -1)
                {
                    // Deleting a field that is not present does nothing. A field that is not found
                    // otherwise becomes an add.
                    if (isDelete) { return; } // Already deleted
                    isAdd = true;
                }

                // Hierarchy nodes are removed before the field itself, and the final hierarchy
                // sync then aligns the display with the shortened list.
                if (isDelete)
                {
                    customFieldDef = table.field.items[fieldIndex];
                    if (table.field.hierarchy.FindAnyObjectID(customFieldDef.ID, out _, out _))
                    {
                        table.field.hierarchy.RemoveAllObjectsWith(customFieldDef.ID);
                    }

                    table.field.items.RemoveAt(fieldIndex);
                    table.Sync(table.parent);
                    table.field.hierarchy.SyncTableFields(table);
                    return;
                }

                customFieldDef = fieldItemIncoming.Clone(false);

                // Code rule: Field-category items lose every "CusF_", and other categories get
                // exactly one leading "CusF_". So "CusF_Region" (Field) becomes "Region", and
                // "Total" or "CusF_Total" (non-Field) becomes "CusF_Total".
                if (customFieldDef.category == Field.Category.Field)
                {
                    customFieldDef.code = customFieldDef.code.Replace("CusF_", "");
                }
                else
                {
                    customFieldDef.code = "CusF_" + customFieldDef.code.Replace("CusF_", "");
                }

                if (isAdd)
                {
                    table.field.Add(customFieldDef);
                }
                else
                {
                    // An update replaces the field at the same index and drops its old hierarchy
                    // nodes, so CustomFieldDisplayAdd places it again.
                    table.field.items[fieldIndex] = customFieldDef;

                    if (table.field.hierarchy.FindAnyObjectID(customFieldDef.ID, out _, out _))
                    {
                        table.field.hierarchy.RemoveAllObjectsWith(customFieldDef.ID);
                    }
                }

                // Sync and SyncTableFields run after the field and node are in place, which links
                // the new field to this table and the hierarchy to the current field list.
                CustomFieldDisplayAdd(
                        table,
                        customFieldItem.insertAfterHierarchyID,
                        customFieldItem.insertAfterFieldID,
                        customFieldItem.insertAfterFieldCode,
                        customFieldDef);

                table.Sync(table.parent);
                table.field.hierarchy.SyncTableFields(table);
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Places a field's node using the first anchor that resolves: hierarchy node ID, then
        /// field ID, then field code. The node goes in after the found node, either at root level
        /// or inside the found node's parent. With no anchor found, the node goes at the end.
        /// </summary>
        public void CustomFieldDisplayAdd(
                    Item tableItem,
                    Guid insertAfterHierarchyID,
                    Guid insertAfterFieldID,
                    string insertAfterFieldCode,
                    Field.Item fieldItem)
        {
            // Ideally we want to add new fields basd on the GUID provided

            if (!insertAfterHierarchyID.Equals(Guid.Empty))
            {
                if (tableItem.field.hierarchy.FindAnyObjectID(insertAfterHierarchyID, out Hierarchy.Node foundNode, out Hierarchy.Node foundParentNode))
                {
                    if (foundParentNode == null)
                    {
                        tableItem.field.hierarchy.Insert(foundNode.ID, new Schema.Hierarchy.Node(fieldItem, tableItem), true);
                    }
                    else
                    {
                        foundParentNode.Insert(foundNode.ID, new Schema.Hierarchy.Node(fieldItem, tableItem), true);
                    }

                    return;
                }
            }

            // See if we find a match by fieldID

            if (!insertAfterFieldID.Equals(Guid.Empty))
            {
                // A non-empty ID that is not found is not an error; the search simply moves on to
                // the next anchor.
                if (tableItem.field.hierarchy.FindAnyObjectID(insertAfterFieldID, out Hierarchy.Node foundNode, out Hierarchy.Node foundParentNode))
                {
                    if (foundParentNode == null)
                    {
                        tableItem.field.hierarchy.Insert(foundNode.ID, new Schema.Hierarchy.Node(fieldItem, tableItem), true);
                    }
                    else
                    {
                        foundParentNode.Insert(foundNode.ID, new Schema.Hierarchy.Node(fieldItem, tableItem), true);
                    }

                    return;
                }
            }

            // See if we find a match by fieldCode

            if (insertAfterFieldCode.Trim().Length == 0)
            {
                tableItem.field.hierarchy.Add(new Schema.Hierarchy.Node(fieldItem, tableItem));
                return;
            }
            else
            {
                if (tableItem.field.hierarchy.FindCode(insertAfterFieldCode, out Hierarchy.Node foundNode, out Hierarchy.Node foundParentNode))
                {
                    if (foundParentNode == null)
                    {
                        tableItem.field.hierarchy.Insert(foundNode.ID, new Schema.Hierarchy.Node(fieldItem, tableItem), true);
                    }
                    else
                    {
                        foundParentNode.Insert(foundNode.ID, new Schema.Hierarchy.Node(fieldItem, tableItem), true);
                    }

                    return;
                }
            }

            // Add to end of list

            fieldItem.comment += "[CusFInsertAfterHierarchyID:" + insertAfterHierarchyID.ToString() + "][CusFInsertAfterFieldCode:" + insertAfterFieldCode + "]";
            // The anchor that could not be resolved was written into the field's comment just
            // above as [CusFInsertAfterHierarchyID:…][CusFInsertAfterFieldCode:…] before this
            // append.
            tableItem.field.hierarchy.Add(new Schema.Hierarchy.Node(fieldItem, tableItem));
        }

        /// <summary>
        /// Merges the product's custom-field definitions for this table into its field list. A
        /// definition matched by field ID replaces the field when its content differs. An unmatched
        /// definition is added and placed in the hierarchy. The hierarchy is re-synced once, at the
        /// end, only if anything changed. Every exception is swallowed.
        /// </summary>
        public void CustomFieldsCheck()
        {
            try
            {
                if (this.parent == null) { return; }

                if (this.parent.parent == null) { return; }

                // One time only

                if (!this.parent.parent.CustomFieldCheckDone())
                {
                    // The product records that the check ran and whether custom fields are active,
                    // so only the first table to get here calls ProductIsActive.
                    this.parent.parent.CustomFieldCheckDone(true);
                    CustomField.Main customFieldMain = new CustomField.Main(this.parent.parent.core);
                    this.parent.parent.CustomFieldActive(customFieldMain.ProductIsActive(this.parent.parent.code));
                }

                if (!this.parent.parent.CustomFieldActive()) { return; }

                Schema.Product.Item productItem = this.parent.parent;
                Table.Item tableItem = this;

                CustomField.Main customFieldMain2 = new CustomField.Main(productItem.core);
                CustomField.List lstDef = new CustomField.List();
                string error = "";

                // ListGet failing, a null list or an empty list all leave the table unchanged.
                if (!customFieldMain2.ListGet(
                            productItem.code,
                            tableItem.code,
                            out lstDef,
                            out error)) { return; }

                if (lstDef == null) { return; }
                if (lstDef.items.Count == 0) { return; }

                // Check fields
                // Entire field better overwritten (even maintaining GUID), rather than fields checked individually, 
                // so that any lookup lists also copied correctly

                bool isTableChanged = false;

                foreach (CustomField.Item customFieldDef in lstDef.items)
                {
                    if (tableItem.field.FindID(customFieldDef.fieldItem.ID, out Field.Item fieldTableItemDef))
                    {
                        // We found a match based on the GUID

                        // Field def has changed, update

                        Field.Item fieldItemDef_Clone = fieldTableItemDef.Clone(false);
                        // Both sides are cloned and stripped of "CusF_" before comparing
                        // ToString() output, so a difference only in that prefix does not count as
                        // a change.
                        Field.Item fieldItemCusF_Clone = customFieldDef.fieldItem.Clone(false);

                        fieldItemDef_Clone.code = fieldItemDef_Clone.code.Replace("CusF_", "");
                        fieldItemCusF_Clone.code = fieldItemCusF_Clone.code.Replace("CusF_", "");

                        if (!fieldItemCusF_Clone.ToString().Equals(fieldItemDef_Clone.ToString()))
                        {
                            // The index is found again by ID so the list slot itself can be
                            // replaced.
                            for (int i = 0; i < tableItem.field.items.Count; i++)
                            {
                                if (tableItem.field.items[i].ID.Equals(fieldTableItemDef.ID))
                                {
                                    // In this update branch a Field-category replacement gets the
                                    // "CusF_" prefix. The add branch below strips it from
                                    // Field-category items instead.
                                    if (fieldItemCusF_Clone.category == Field.Category.Field)
                                    {
                                        fieldItemCusF_Clone.code = "CusF_" + fieldItemCusF_Clone.code;
                                    }

                                    fieldItemCusF_Clone.parent = tableItem;
                                    tableItem.field.items[i] = fieldItemCusF_Clone;
                                    fieldItemCusF_Clone.description.Sync(this.parent.parent);
                                    fieldItemCusF_Clone.descriptionExt.Sync(this.parent.parent);
                                    tableItem.Sync(this.parent);
                                    isTableChanged = true;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // We DID NOT find a match based on the GUID in the current table

                        // Field def was not found in the current table def, so add.  Overrides and additional.

                        if (customFieldDef.fieldItem.category == Field.Category.Field)
                        {
                            // For a new field the code is trimmed, then Field-category items lose
                            // "CusF_" and other categories get a single leading "CusF_".
                            customFieldDef.fieldItem.code = customFieldDef.fieldItem.code.Trim().Replace("CusF_", "");
                        }
                        else
                        {
                            customFieldDef.fieldItem.code = "CusF_" + customFieldDef.fieldItem.code.Trim().Replace("CusF_", "");
                        }

                        // The definition's own fieldItem is added, so the code rewrite above is
                        // also visible in lstDef. Sync is called with the product's table list as
                        // the parent.
                        tableItem.field.items.Add(customFieldDef.fieldItem);
                        tableItem.Sync(productItem.table);

                        isTableChanged = true;

                        CustomFieldDisplayAdd(
                            tableItem,
                            customFieldDef.insertAfterHierarchyID,
                            customFieldDef.insertAfterFieldID,
                            customFieldDef.insertAfterFieldCode,
                            customFieldDef.fieldItem);
                    }
                }

                // Sync re-links the hierarchy to the product, and SyncTableFields then aligns it
                // with the current field list.
                if (isTableChanged)
                {
                    tableItem.field.hierarchy.Sync(productItem);
                    tableItem.field.hierarchy.SyncTableFields(tableItem);
                }
            }
            catch
            {
                // Be silent
            }
        }

        #endregion

        /// <summary>
        /// Non-design key: "Table" for Table, View and Users, and "" for any other category.
        /// </summary>
        public string GetIconKey()
        {
            return GetIconKey(false);
        }

        /// <summary>
        /// Design keys for Table and View: "TableWriteback" when writeback is allowed; otherwise
        /// "TableRow" if the comment holds &lt;ApiArray[; otherwise "Table" or "View". Users gives
        /// "Table", and other categories give "".
        /// </summary>
        public string GetIconKey(bool designMode)
        {
            if (designMode)
            {
                switch (category)
                {
                    case Category.Table:
                        {
                            if (behaviour.allowWriteBack)
                            {
                                return "TableWriteback";
                            }
                            else
                            {
                                if (comment.Contains("<ApiArray["))
                                {
                                    return "TableRow";
                                }
                                else
                                {
                                    return "Table";
                                }
                            }
                        }
                    case Category.View:
                        {
                            if (behaviour.allowWriteBack)
                            {
                                return "TableWriteback";
                            }
                            else
                            {
                                if (comment.Contains("<ApiArray["))
                                {
                                    return "TableRow";
                                }
                                else
                                {
                                    return "View";
                                }
                            }
                        }
                    case Category.Users: return "Table";
                    default: return "";
                }
            }
            else
            {
                switch (category)
                {
                    case Category.Table: return "Table";
                    case Category.View: return "Table";
                    case Category.Users: return "Table";
                    default: return "";
                }
            }
        }

        #region SQL Schema

        /// <summary>
        /// Returns true when a field is not a plain physical column for schema hashing, or when it
        /// repeats an earlier column. Joins, suppressed or linked fields, alias or expression
        /// names, &lt;Snap:Ignor&gt;/&lt;SQL.Ignor&gt; tags and constant names are all skipped.
        /// </summary>
        public bool SqlSchemaFieldSkip(Field.Item fi)
        {
            if (fi.category != Field.Category.Field) { return true; }
            if (fi.sql.join.Length > 0) { return true; }
            if (fi.behaviour.output.restrict == OutputRestrictions.Suppress) { return true; }
            if (!fi.linkID.Equals(Guid.Empty)) { return true; }
            if (fi.sql.name.Contains("{_Table.Alias}")) { return true; }
            if (fi.sql.name.Contains("+")) { return true; }
            if (fi.sql.name.Contains("(")) { return true; }
            if (fi.sql.name.Contains("{_Table.MQ.LastUpdated}")) { return true; }
            if ((fi.comment.Contains("<Snap:Ignor>")) || (fi.comment.Contains("<SQL.Ignor>"))) { return true; }

            string text = fi.sql.name.Trim();

            // Constant column text such as '', ' ' or 0 does not name a real column.
            if ((text.Length == 0) || text.Equals("''") || text.Equals("' '") || text.Equals("0")) { return true; }

            // Remove duplicates

            foreach (Field.Item fic in field.items)
            {
                // Only fields before fi in list order are compared, so the first of two fields
                // with the same original name is kept and the later one is skipped.
                if (fi.ID.Equals(fic.ID)) { break; }

                // The earlier field must itself be a plain column with a non-empty original name.
                // For example, A and B both with orginal.name CustName and plain sql names means B
                // is skipped. This earlier-field test also rejects "-", "/" and {_Join.Alias},
                // which the tests on fi do not.
                if (fic.sql.orginal.name.Equals(fi.sql.orginal.name) &&
                    (fic.category == Field.Category.Field) &&
                    (fic.sql.join.Length <= 0) &&
                    (fic.sql.orginal.name.Length != 0) &&
                    (fic.behaviour.output.restrict != OutputRestrictions.Suppress) &&
                    (fic.sql.name.Trim().Length != 0) &&
                    (!fic.sql.name.Trim().Equals("0")) &&
                    (!fic.sql.name.Trim().Equals("''")) &&
                    (!fic.sql.name.Trim().Equals("' '")) &&
                    (!fic.sql.name.Contains("{_Table.Alias}")) &&
                    (!fic.sql.name.Contains("{_Join.Alias}")) &&
                    (!fic.sql.name.Contains("+")) &&
                    (!fic.sql.name.Contains("-")) &&
                    (!fic.sql.name.Contains("/")) &&
                    (!fic.sql.name.Contains("(")) &&
                    (fic.linkID.Equals(Guid.Empty)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Trimmed content of &lt;SQL.Sync.Module[...]&gt;, or "" if there is none.
        /// </summary>
        public string SqlSchemaTableModuleGet()
        {
            string fullBlock, value;

            if (Strings.FindBlock("<SQL.Sync.Module[", "]>", ref this.comment, out fullBlock, out value))
            {
                return value.Trim();
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Concatenates the table's original schema, original name and sql name, then each
        /// non-skipped field's SQL attributes, tab-separated, and hashes the result with
        /// Data.HashSHA256. Changing any included value or the field order changes the hash. A
        /// field's record does not end with a tab, so the next field's sql.name follows it
        /// directly.
        /// </summary>
        public string SqlSchemaTableChangeHash()
        {
            System.Text.StringBuilder StrB = new System.Text.StringBuilder(3000);

            StrB.Append(this.sql.orginal.schema + "\t" + this.sql.orginal.name + "\t" + this.sql.name + "\t");

            foreach (Field.Item fi in this.field.items)
            {
                if (SqlSchemaFieldSkip(fi)) { continue; }

                StrB.Append(
                    fi.sql.name + "\t" +
                    fi.sql.orginal.name + "\t" +
                    fi.sql.orginal.dataType + "\t" +
                    fi.sql.dataType.ToString() + "\t" +
                    fi.sql.length.ToString() + "\t" +
                    fi.sql.scale.ToString() + "\t" +
                    fi.sql.isNullable.ToString() + "\t" +
                    fi.sql.isIdentity.ToString() + "\t" +
                    fi.sql.isUnique.ToString() + "\t" +
                    fi.isUnique.ToString() + "\t" +
                    fi.attributes.isUnique.ToString());
            }

            return Data.HashSHA256(StrB.ToString(), false);
        }

        /// <summary>
        /// Returns "" unless the comment carries &lt;SQL.Sync.ExtProp&gt;. Otherwise it hashes the
        /// code, the description text (left out when xntext is null), the whole comment and, for
        /// each non-skipped field, its code, types, length, uniqueness and comment. Editing any
        /// comment tag therefore changes the hash.
        /// </summary>
        public string SqlSchemaTableExtendedPropChangeHash()
        {
            // Desc, Extended Prop, Field Desc and Field Properties

            if (!comment.Contains("<SQL.Sync.ExtProp>")) { return ""; }

            System.Text.StringBuilder StrB = new System.Text.StringBuilder(3000);

            if (this.description.xntext == null)
            {
                StrB.Append(this.code + "\t" + this.comment + "\t");
            }
            else
            {
                StrB.Append(this.code + "\t" + this.description.xntext + "\t" + this.comment + "\t");
            }

            foreach (Field.Item fi in this.field.items)
            {
                if (SqlSchemaFieldSkip(fi)) { continue; }

                StrB.Append(
                    fi.code + "\t" +
                    fi.dataType + "\t" +
                    fi.sql.dataType.ToString() + "\t" +
                    fi.sql.orginal.dataType + "\t" +
                    fi.sql.length.ToString() + "\t" +
                    fi.isUnique.ToString() + "\t" +
                    fi.comment

                );
            }

            return Data.HashSHA256(StrB.ToString(), false);
        }

        /// <summary>
        /// The same untrimmed value that SchemaSortCode puts in front of the sort key, or "" when
        /// the tag is missing.
        /// </summary>
        public string SqlSchemaTableExtendedPropSyncOrder()
        {
            string fullBlock, orderValue;

            if (comment.Contains("<SQL.Sync.Order") && Strings.FindBlock("<SQL.Sync.Order[", "]>", ref this.comment, out fullBlock, out orderValue))
            {
                return orderValue;
            }
            else
            {
                return "";
            }
        }

        #endregion

        #region Misc

        /// <summary>
        /// Converts the &lt;ApiPaging[...]&gt; content with Data.ValInt, and returns 0 when the tag
        /// is absent. The Contains test avoids the FindBlock call in the common case.
        /// </summary>
        public int ApiPagingGet()
        {
            string out1, out2;

            if (comment.Contains("<ApiPaging") && Strings.FindBlock("<ApiPaging[", "]>", ref this.comment, out out2, out out1))
            {
                return Data.ValInt(out1);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Reads a block that starts with "&lt;TagMeta:" and ends with "_/&gt;", unlike the
        /// "[…]&gt;" form used elsewhere. Returns "" when it is missing.
        /// </summary>
        public string TagMetaGet()
        {
            string out1, out2;

            if (comment.Contains("<TagMeta:") && Strings.FindBlock("<TagMeta:", "_/>", ref this.comment, out out2, out out1))
            {
                return out1;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// true maps to Design and false to Resolve.
        /// </summary>
        public void TreeNodeSet(System.Windows.Forms.TreeNode node, bool designMode)
        {
            if (designMode)
            {
                TreeNodeSet(DisplayMode.Design, node);
            }
            else
            {
                TreeNodeSet(DisplayMode.Resolve, node);
            }
        }

        /// <summary>
        /// Fills a WinForms tree node. Design and Raw modes use the studio label, visibility
        /// colour, design icons and API prefixes; Users tables show their description instead.
        /// Other modes show the description with the "Table" icon. In Design mode only, code and
        /// description problems are then appended and marked in red.
        /// </summary>
        public void TreeNodeSet(DisplayMode displayMode, System.Windows.Forms.TreeNode node)
        {
            try
            {
                // Visible/Design Mode

                if ((displayMode == DisplayMode.Design) || (displayMode == DisplayMode.Raw))
                {
                    node.Text = _GetStudioDescription(displayMode, false);

                    if (node.Text.Contains("{_Product.Schema}") && (parent != null) && (parent.parent != null))
                    {
                        // The product's SchemaDefault attribute, requested with "??" as the second
                        // argument, replaces {_Product.Schema}, and only when both owner links
                        // exist.
                        node.Text = node.Text.Replace("{_Product.Schema}", parent.parent.AttributeGet("SchemaDefault", "??"));
                    }

                    if (!visible)
                    {
                        node.ForeColor = System.Drawing.Color.Gray;
                    }
                    else
                    {
                        node.ForeColor = System.Drawing.Color.Black;
                    }

                    node.ImageKey = GetIconKey(true);

                    switch (category)
                    {
                        case Table.Category.Table:
                        case Table.Category.View:

                            // Only comments containing "<Api" are decorated. With
                            // <ApiTableLevel[2]>, <ApiPathLevel[3]>, <ApiMethod[get]>,
                            // <SQL.Sync.Module[Sales]> and label Orders, the text becomes "<GET
                            // 2:3> (Sales).Orders": the module prefix is added first and the
                            // method prefix goes in front of it.
                            if ((comment.Length > 0) && comment.Contains("<Api"))
                            {
                                string value, block;
                                string mapLevel = "";

                                if (Strings.FindBlock("<ApiTableLevel[", "]>", ref comment, out block, out value))
                                {
                                    mapLevel = " " + value;
                                }
                                if (Strings.FindBlock("<ApiPathLevel[", "]>", ref comment, out block, out value))
                                {
                                    mapLevel = mapLevel + ":" + value;
                                }

                                if (Strings.FindBlock("<SQL.Sync.Module[", "]>", ref comment, out block, out value))
                                {
                                    node.Text = "(" + value + ")." + node.Text;
                                }

                                // The array marker replaces the method marker; both are not shown
                                // together.
                                if (comment.Contains("<ApiArray["))
                                {
                                    node.Text = "<ARRAY" + mapLevel + "> " + node.Text;
                                }
                                else
                                {
                                    if (Strings.FindBlock("<ApiMethod[", "]>", ref comment, out block, out value))
                                    {
                                        node.Text = "<" + value.ToUpper() + mapLevel + "> " + node.Text;
                                    }
                                }
                            }

                            break;

                        case Table.Category.Users:

                            // Users tables show their description. The node turns grey when the
                            // first field is hidden, while the colour set above stays otherwise.
                            node.Text = _GroomText(displayMode, this.description.getText());

                            if (field.items.Count > 0)
                            {
                                if (!field.items[0].visible)
                                {
                                    node.ForeColor = System.Drawing.Color.Gray;
                                }
                            }

                            break;


                    }

                    // Selected and state images mirror the main image so the icon does not change
                    // on selection.
                    node.SelectedImageKey = node.ImageKey;
                    node.StateImageKey = node.ImageKey;
                }
                else
                {
                    // Resolve and other modes show only the description with a fixed icon, and get
                    // no API or module decoration.
                    node.Text = _GroomText(displayMode, this.description.getText());
                    node.ImageKey = "Table";
                    node.SelectedImageKey = node.ImageKey;
                    node.StateImageKey = node.ImageKey;
                }

                // Always applies

                node.Tag = this;

                // Runtime Chekcs

                if (displayMode == DisplayMode.Design)
                {
                    // Error Code and Duplicates

                    if (parent != null)
                    {
                        // Runs only with a parent list. A code that grooms to nothing is marked
                        // invalid. Otherwise a sibling with a different ID and the same code,
                        // ignoring case, marks a duplicate, and only the first hit is reported.
                        if (Strings.CodeGroomForInvalidChars(code).Trim().Length == 0)
                        {
                            node.Text += "  (Invalid code)";
                            node.ForeColor = System.Drawing.Color.Red;
                        }
                        else
                        {
                            for (int i = 0; i < this.parent.items.Count; i++)
                            {
                                if (!ID.Equals(this.parent.items[i].ID) && code.Equals(this.parent.items[i].code, StringComparison.OrdinalIgnoreCase))
                                {
                                    node.ForeColor = System.Drawing.Color.Red;
                                    node.Text += "  (Duplicate code)";
                                    break;
                                }
                            }
                        }

                        // A visible table needs either description text or a dictionary link.
                        // Hidden tables are not flagged.
                        if (visible && (description.xntext.Trim().Length == 0) && (description.dictionaryID == Guid.Empty))
                        {
                            node.ForeColor = System.Drawing.Color.Red;
                            node.Text += "  (Missing description)";
                        }
                    }

                    // Any label containing that phrase is coloured red, whichever part of the
                    // label produced it.
                    if (node.Text.Contains("broken dictionary link"))
                    {
                        node.ForeColor = System.Drawing.Color.Red;
                    }

                    // Ext Node

                    if (this.isExtension)
                    {
                        Misc.ExtensionNodeSet(node);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Returns text unchanged; displayMode has no effect.
        /// </summary>
        private string _GroomText(DisplayMode displayMode, string text)
        {
            return text;
        }

        #endregion

        #region Dynamic

        /// <summary>
        /// Applies a buffer of "&lt;Tag&gt;value&lt;\Tag&gt;" blocks to this item. Note that the
        /// closing tags use a backslash. The buffer is first expanded by resolver.Parse, and each
        /// recognised block is applied and cut out of it. Cheap Contains tests skip whole groups,
        /// and goto end leaves early once no "&lt;" remains. Whatever non-whitespace is left is
        /// logged as invalid tags. The work runs under lock(this).
        /// </summary>
        public void DynamicSet(Resolver resolver, string buffer)
        {
            try
            {
                string text, valueToReplace;
                bool isParsedMode = false;

                lock (this)
                {
                    // Without a user session, user placeholders are swapped from "{" to "[" for
                    // the Parse call and swapped back afterwards. For example "{_User.Name}" goes
                    // through as "[_User.Name]" and comes back unchanged.
                    if (buffer.Contains("{_User.") || buffer.Contains("{_'User."))
                    {
                        if (resolver._userSession == null)
                        {
                            isParsedMode = true; ;
                            buffer = buffer.Replace("{_User.", "[_User.").Replace("{_'User.", "[_'User.");
                        }
                    }

                    resolver.Parse(ref buffer);

                    if (isParsedMode)
                    {
                        buffer = buffer.Replace("[_User.", "{_User.").Replace("[_'User.", "{_'User.");
                    }

                    // A buffer that is only whitespace after parsing changes nothing and logs
                    // nothing.
                    if (Strings.GroomWhiteSpace(buffer).Length == 0) { return; }

                    // ID

                    if (Strings.FindBlock("<ID>", "<\\ID>", ref buffer, out valueToReplace, out text))
                    {
                        buffer = buffer.Replace(valueToReplace, "");

                        // An empty <ID> block is removed but leaves the ID unchanged.
                        if (text.Length > 0)
                        {
                            this.ID = Data.ValGuid(text);
                        }
                    }

                    // Code

                    if (Strings.FindBlock("<Code>", "<\\Code>", ref buffer, out valueToReplace, out text))
                    {
                        buffer = buffer.Replace(valueToReplace, "");

                        // A value starting with "@" asks Strings.CodeCreateUnique for a code that
                        // avoids the parent list's reserved codes, so parent must be set.
                        if (text.StartsWith("@"))
                        {
                            string reservedList = this.parent.CodesGetReservedList();
                            this.code = Strings.CodeCreateUnique(reservedList, Strings.MidZ(text, 0, text.Length - 1), 15);
                        }
                        else
                        {
                            // Invalid characters are groomed out, and a result that is only
                            // whitespace leaves the existing code in place.
                            text = Strings.CodeGroomForInvalidChars(text);

                            if (text.Trim().Length > 0)
                            {
                                this.code = text;
                            }
                        }
                    }

                    // CodeDisplay

                    if (Strings.FindBlock("<CodeDisplay>", "<\\CodeDisplay>", ref buffer, out valueToReplace, out text))
                    {
                        buffer = buffer.Replace(valueToReplace, "");

                        // Unlike Code, an empty CodeDisplay is assigned, which clears it and makes
                        // GetCodeDisplay fall back to code.
                        text = Strings.CodeGroomForInvalidChars(text);

                        this.codeDisplay = text;
                    }

                    // Description/DescriptionExt

                    if (buffer.Contains("<Desc"))
                    {
                        // Setting either description clears its dictionary link, so the given text
                        // is used literally from then on.
                        if (Strings.FindBlock("<Description>", "<\\Description>", ref buffer, out valueToReplace, out text))
                        {
                            buffer = buffer.Replace(valueToReplace, "");

                            this.description.xntext = text;
                            this.description.dictionaryID = Guid.Empty;
                            this.description.dictionary = null;
                        }

                        if (Strings.FindBlock("<DescriptionExtended>", "<\\DescriptionExtended>", ref buffer, out valueToReplace, out text))
                        {
                            buffer = buffer.Replace(valueToReplace, "");

                            this.descriptionExt.xntext = text;
                            this.descriptionExt.dictionaryID = Guid.Empty;
                            this.descriptionExt.dictionary = null;
                        }
                    }

                    // Category   

                    if (Strings.FindBlock("<Category>", "<\\Category>", ref buffer, out valueToReplace, out text))
                    {
                        buffer = buffer.Replace(valueToReplace, "");

                        // Matches enum names ignoring case, then parses the exact enum name. So
                        // "view" sets View, while an unknown name is logged and leaves category
                        // unchanged.
                        if (text.Length > 0)
                        {
                            bool validEnume = false;

                            foreach (string enume in Enum.GetNames(typeof(Table.Category)))
                            {
                                if (text.ToLower().Equals(enume.ToLower()))
                                {
                                    validEnume = true;
                                    this.category = (Table.Category)Enum.Parse(typeof(Table.Category), enume);
                                    break;
                                }
                            }

                            if (!validEnume)
                            {
                                Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "Table: " + code + "\r\nInvalid Category " + valueToReplace + "\r\n\r\n");
                            }
                        }
                    }

                    // Later groups run only while some "<" remains, which skips the remaining
                    // searches once the buffer has been consumed.
                    if (buffer.Contains("<"))
                    {
                        // VISIBLE

                        if (Strings.FindBlock("<Visible>", "<\\Visible>", ref buffer, out valueToReplace, out text))
                        {
                            buffer = buffer.Replace(valueToReplace, "");

                            if (text.Length > 0)
                            {
                                this.visible = Data.ValBool(text);
                            }
                        }

                        if (buffer.Contains("<"))
                        {
                            // COMMENT

                            for (int i = 0; i < 50; i++)
                            {
                                // Up to 50 Comment blocks are appended to comment, not assigned.
                                // "<Comment>a<\Comment><Comment>b<\Comment>" adds "ab". Replace
                                // removes identical blocks together, so a repeated identical block
                                // is appended only once.
                                if (!Strings.FindBlock("<Comment>", "<\\Comment>", ref buffer, out valueToReplace, out text)) { break; }

                                buffer = buffer.Replace(valueToReplace, "");
                                this.comment += text;
                            }

                            if (buffer.Contains("<Hide"))
                            {
                                // HideCondition

                                if (Strings.FindBlock("<HideCondition>", "<\\HideCondition>", ref buffer, out valueToReplace, out text))
                                {
                                    buffer = buffer.Replace(valueToReplace, "");

                                    this.behaviour.suppressCondition = text;
                                }

                                // Hide Root level

                                if (Strings.FindBlock("<HideRootLevel>", "<\\HideRootLevel>", ref buffer, out valueToReplace, out text))
                                {
                                    buffer = buffer.Replace(valueToReplace, "");

                                    if (text.Length > 0)
                                    {
                                        this.behaviour.suppressAtRootLevel = Data.ValBool(text);
                                    }
                                }

                                // Jumps to the leftover check once nothing tag-like remains.
                                if (!buffer.Contains("<")) { goto end; }
                            }

                            // SQL values are assigned verbatim, so an empty block clears the
                            // matching property.
                            if (buffer.Contains("<Sql"))
                            {
                                // SQL Name

                                if (Strings.FindBlock("<SqlName>", "<\\SqlName>", ref buffer, out valueToReplace, out text))
                                {
                                    buffer = buffer.Replace(valueToReplace, "");

                                    this.sql.name = text;
                                }

                                // SQL Join

                                if (Strings.FindBlock("<SqlJoin>", "<\\SqlJoin>", ref buffer, out valueToReplace, out text))
                                {
                                    buffer = buffer.Replace(valueToReplace, "");

                                    this.sql.join = text;
                                }

                                // SQL Where

                                if (Strings.FindBlock("<SqlWhere>", "<\\SqlWhere>", ref buffer, out valueToReplace, out text))
                                {
                                    buffer = buffer.Replace(valueToReplace, "");

                                    this.sql.where = text;
                                }

                                // SQL Where Global

                                if (Strings.FindBlock("<SqlWhereGlobal>", "<\\SqlWhereGlobal>", ref buffer, out valueToReplace, out text))
                                {
                                    buffer = buffer.Replace(valueToReplace, "");

                                    this.sql.whereGlobal = text;
                                }

                                // SQL Original Name

                                if (Strings.FindBlock("<SqlOriginalName>", "<\\SqlOriginalName>", ref buffer, out valueToReplace, out text))
                                {
                                    buffer = buffer.Replace(valueToReplace, "");

                                    this.sql.orginal.name = text;
                                }

                                // SQL Origibal Schema

                                if (Strings.FindBlock("<SqlOriginalSchema>", "<\\SqlOriginalSchema>", ref buffer, out valueToReplace, out text))
                                {
                                    buffer = buffer.Replace(valueToReplace, "");

                                    this.sql.orginal.schema = text;
                                }

                                if (!buffer.Contains("<")) { goto end; }
                            }

                            // Writeback values go to behaviour.allowWriteBack and the writeback
                            // object. An empty WritebackAllow block leaves the flag unchanged.
                            if (buffer.Contains("<Writeback"))
                            {
                                // Allow Writeback

                                if (Strings.FindBlock("<WritebackAllow>", "<\\WritebackAllow>", ref buffer, out valueToReplace, out text))
                                {
                                    buffer = buffer.Replace(valueToReplace, "");

                                    if (text.Length > 0)
                                    {
                                        this.behaviour.allowWriteBack = Data.ValBool(text);
                                    }
                                }

                                // Writeback Record SQL

                                if (Strings.FindBlock("<WritebackRecordSql>", "<\\WritebackRecordSql>", ref buffer, out valueToReplace, out text))
                                {
                                    buffer = buffer.Replace(valueToReplace, "");

                                    this.writeback.sqlRecord = text;
                                }

                                // Writeback Delete SQL

                                if (Strings.FindBlock("<WritebackDeleteSql>", "<\\WritebackDeleteSql>", ref buffer, out valueToReplace, out text))
                                {
                                    buffer = buffer.Replace(valueToReplace, "");

                                    this.writeback.sqlDelete = text;
                                }

                                //  Modifer

                                if (Strings.FindBlock("<WritebackMode>", "<\\WritebackMode>", ref buffer, out valueToReplace, out text))
                                {
                                    buffer = buffer.Replace(valueToReplace, "");

                                    // Same case-insensitive enum match as Category; an unknown
                                    // mode is logged and mode stays unchanged.
                                    if (text.Length > 0)
                                    {
                                        bool validEnume = false;

                                        foreach (string enume in Enum.GetNames(typeof(Table.ItemWriteback.Mode)))
                                        {
                                            if (text.ToLower().Equals(enume.ToLower()))
                                            {
                                                validEnume = true;
                                                this.writeback.mode = (Table.ItemWriteback.Mode)Enum.Parse(typeof(Table.ItemWriteback.Mode), enume);
                                                break;
                                            }
                                        }

                                        if (!validEnume)
                                        {
                                            Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "Table: " + code + "\r\nInvalid Writeback mode " + valueToReplace + "\r\n\r\n");
                                        }
                                    }
                                }

                                // Pre process eventManaged

                                if (Strings.FindBlock("<WritebackEventPreProcess>", "<\\WritebackEventPreProcess>", ref buffer, out valueToReplace, out text))
                                {
                                    // Module codes are looked up in the product's
                                    // processServerSide, which needs both owner links. A missing
                                    // module is logged and the event stays unchanged.
                                    buffer = buffer.Replace(valueToReplace, "");

                                    if (text.Length > 0)
                                    {
                                        if (!this.parent.parent.processServerSide.FindCode(text, out Process.Module processItem))
                                        {
                                            Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "Table: " + code + "\r\nWriteback Pre Process Module Code not found " + valueToReplace);
                                        }
                                        else
                                        {
                                            this.writeback.onPreProcess = new Process.Event(processItem);
                                        }
                                    }
                                }

                                if (Strings.FindBlock("<WritebackEventPostProcess>", "<\\WritebackEventPostProcess>", ref buffer, out valueToReplace, out text))
                                {
                                    buffer = buffer.Replace(valueToReplace, "");

                                    if (text.Length > 0)
                                    {
                                        if (!this.parent.parent.processServerSide.FindCode(text, out Process.Module processItem))
                                        {
                                            Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "Table: " + code + "\r\nWriteback Post Process Module Code not found " + valueToReplace);
                                        }
                                        else
                                        {
                                            this.writeback.onPostProcess = new Process.Event(processItem);
                                        }
                                    }
                                }
                            }

                            // Table events are resolved against product process modules in the
                            // same way as the writeback events.
                            if (buffer.Contains("<Event"))
                            {
                                // EventInitaliseAsUser

                                if (buffer.Contains("Intialize"))
                                {
                                    // Both spellings are rewritten to the "Intialise" tag names
                                    // before lookup, so either spelling is accepted.
                                    buffer = buffer.Replace("<EventOnIntialize>", "<EventOnIntialise>");
                                    buffer = buffer.Replace("<\\EventOnIntialize>", "<\\EventOnIntialise>");
                                    buffer = buffer.Replace("<EventUserOnIntialize>", "<EventUserOnIntialise>");
                                    buffer = buffer.Replace("<\\EventUserOnIntialize>", "<\\EventUserOnIntialise>");
                                }

                                if (Strings.FindBlock("<EventOnIntialise>", "<\\EventOnIntialise>", ref buffer, out valueToReplace, out text))
                                {
                                    buffer = buffer.Replace(valueToReplace, "");

                                    if (text.Length > 0)
                                    {
                                        if (!parent.parent.processServerSide.FindCode(text, out Process.Module processItem))
                                        {
                                            Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "Table: " + code + "\r\nProcess Module Code not found " + valueToReplace);
                                        }
                                        else
                                        {
                                            // The non-user initialise tag fills
                                            // onInitialiseGlobal, and the user tag below fills
                                            // onInitialiseUser.
                                            this.processEvents.onInitialiseGlobal = new Schema.Process.Event(processItem);
                                        }
                                    }
                                }

                                if (Strings.FindBlock("<EventUserOnIntialise>", "<\\EventUserOnIntialise>", ref buffer, out valueToReplace, out text))
                                {
                                    buffer = buffer.Replace(valueToReplace, "");

                                    if (text.Length > 0)
                                    {
                                        if (!parent.parent.processServerSide.FindCode(text, out Process.Module processItem))
                                        {
                                            Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "Table: " + code + "\r\nProcess Module Code not found " + valueToReplace);
                                        }
                                        else
                                        {
                                            this.processEvents.onInitialiseUser = new Schema.Process.Event(processItem);
                                        }
                                    }
                                }

                                //  eventManaged

                                if (Strings.FindBlock("<EventPreProcess>", "<\\EventPreProcess>", ref buffer, out valueToReplace, out text))
                                {
                                    buffer = buffer.Replace(valueToReplace, "");

                                    if (text.Length > 0)
                                    {
                                        if (!parent.parent.processServerSide.FindCode(text, out Process.Module processItem))
                                        {
                                            Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "Table: " + code + "\r\nPre Process Module Code not found " + valueToReplace);
                                        }
                                        else
                                        {
                                            this.processEvents.onTablePreProcess = new Schema.Process.Event(processItem);
                                        }
                                    }
                                }

                                //  eventManaged

                                if (Strings.FindBlock("<EventPostProcess>", "<\\EventPostProcess>", ref buffer, out valueToReplace, out text))
                                {
                                    buffer = buffer.Replace(valueToReplace, "");

                                    if (text.Length > 0)
                                    {
                                        if (!parent.parent.processServerSide.FindCode(text, out Process.Module processItem))
                                        {
                                            Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "Table: " + code + "\r\nPost Process Module Code not found " + valueToReplace);
                                        }
                                        else
                                        {
                                            this.processEvents.onTablePostProcess = new Schema.Process.Event(processItem);
                                        }
                                    }
                                }
                            }                        
                        }
                    }
                // Every early exit lands here, so leftover text is checked on each path except the
                // empty-buffer return.
                end:

                    buffer = Strings.GroomWhiteSpace(buffer);

                    if (buffer.Length > 0)
                    {
                        Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "Table: " + code + "\r\nInvalid <Tags> found in dynamic Field\r\n\r\n" + buffer);
                    }
                }
            }
            catch (Exception ex)
            {
                // The logged buffer is the partly consumed one, showing what remained when the
                // exception happened.
                Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "Table: " + code + "\r\n" + ex.Message + "\r\n\r\n" + buffer);
            }
        }

        #endregion

        #region Clone

        /// <summary>
        /// Copies by writing this item to an XML string and reading it back. An empty write yields
        /// a blank Item. With createNewID, the table, every field and every hierarchy node get new
        /// GUIDs, and references inside the copy are remapped to them. With a parent, the copy is
        /// re-linked and its descriptions synced.
        /// </summary>
        public Item Clone(bool createNewID)
        {
            string buffer = Serialize.XmlStringWrite(this);

            if (buffer.Length == 0) { return new Item(); }

            Table.Item cItem = (Table.Item)Serialize.XmlStringRead(buffer, this.GetType());

            if (createNewID)
            {
                cItem.ID = Guid.NewGuid();
                // The flat node list is built once, and its nodes are changed in place, so the
                // remapping below acts on the clone's hierarchy.
                List<Hierarchy.Node> flatList = cItem.field.hierarchy.GetFlatList();

                for (int fi1 = 0; fi1 < cItem.field.items.Count; fi1++)
                {
                    Guid oldFieldID = cItem.field.items[fi1].ID;

                    cItem.field.items[fi1].ID = Guid.NewGuid();

                    // After each field is renamed, every inheritance lookup link in the clone that
                    // still points at the old field ID is moved to the new one.
                    foreach (Field.Item f2 in cItem.field.items)
                    {                        
                        if (f2.lookup.category == ItemLookupCategory.Inheritance)
                        {                        
                            foreach (Field.ItemLookupLinkItem i3 in f2.lookup.linkList.items)
                            {
                                if (i3.ID.Equals(oldFieldID))
                                {
                                    i3.ID = cItem.field.items[fi1].ID;
                                }
                            }
                        }
                    }

                    foreach (Hierarchy.Node node in flatList)
                    {
                        switch (node.category)
                        {
                            case Hierarchy.Category.Folder:

                                node.folder.ID = Guid.NewGuid();

                                break;

                            // Table nodes whose field reference matches the renamed field are
                            // pointed at the cloned table.
                            case Hierarchy.Category.Table:

                                if (node.field.ID.Equals(oldFieldID))
                                {
                                    node.table.ID = cItem.ID;
                                    node.table.item = cItem;
                                }

                                break;

                            case Hierarchy.Category.Field:

                                // Field nodes take both the new table and the new field reference,
                                // so the display tree refers to the clone's own objects.
                                if (node.field.ID.Equals(oldFieldID))
                                {
                                    node.table.ID = cItem.ID;
                                    node.table.item = cItem;
                                    node.field.ID = cItem.field.items[fi1].ID;
                                    node.field.item = cItem.field.items[fi1];
                                }

                                break;
                        }
                    }
                }

                // Node IDs are renewed only after all field remapping, which compared field IDs
                // and not node IDs.
                foreach (Hierarchy.Node node in flatList)
                {
                    node.ID = Guid.NewGuid();
                }

                // Links are remapped by list position, reading the source list and writing the
                // clone. If source field 3 links to source field 1, clone field 3 gets clone field
                // 1's new ID.
                for (int fi1 = 0; fi1 < this.field.items.Count; fi1++)
                {
                    if (!this.field.items[fi1].linkID.Equals(Guid.Empty))
                    {
                        for (int fi2 = 0; fi2 < this.field.items.Count; fi2++)
                        {
                            if (this.field.items[fi1].linkID.Equals(this.field.items[fi2].ID))
                            {
                                cItem.field.items[fi1].linkID = cItem.field.items[fi2].ID;
                                break;
                            }
                        }
                    }
                }
            }

            // The parent is not in the XML, so it is restored here together with the descriptions
            // and field links. Without a parent, the copy stays unlinked.
            if (parent != null)
            {
                cItem.parent = parent;
                cItem.description.Sync(parent.parent);
                cItem.descriptionExt.Sync(parent.parent);
                cItem.Sync(parent);
            }

            return cItem;
        }

        #endregion

    }
}
