/*
 * Builds a preview of database tables from a folder of JSON sample files and shows them in the
 * import tree for the user to pick from. ImportJsonFolder checks the folder and the schema through
 * ImportSchemaCheck, reads each *.json file and passes its text to ImportJsonTable.
 * ImportJsonTable infers one table per JSON object and recurses into arrays of objects to make
 * child tables, while ImportJsonTableFields turns each scalar property into a typed field. Every
 * table collects in the shared _tableList, which is then post-processed, compared with the
 * product's existing tables and drawn as schema groups in tvImportObjects. ImportReportPackAPI
 * separately installs template-based include files, a menu link and a server-side SQL process into
 * the product.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using galrarix.Library;
using galrarix.Schema;
using Tables = galrarix.Schema.Import.Tables;

namespace galrarix.Windows.Studio
{
    public partial class  TableImport : System.Windows.Forms.Form
    {
        #region core

        /// <summary>
        /// Each accepted file becomes one root table, plus a child table for each nested array of
        /// objects, and the result replaces whatever tvImportObjects showed before. A bad folder or
        /// a declined schema returns before the tree is touched. An empty folder returns after the
        /// tree was cleared. Any exception is logged, and finally resets the cursor and
        /// _displayMode on every path.
        /// </summary>
        public void  ImportJsonFolder()
        {
            string          schemaDefault;
            Tables          tableImport;
            string          schemaFilter;
            string          tableFilter;
            string          classNameDefault;

            TreeNode        tn;
            TreeNode        tnSchemaGroup = null;


            try
            {
                // The schema-owner filter box supplies the JSON folder path. The tables filter
                // supplies semicolon-separated patterns that are matched against the file names.
                schemaFilter        = this.txFilterShemaOwner.Text.Trim();
                tableFilter         = this.txFilterTables.Text.Trim();
                // classNameDefault reaches ImportJsonTable as its startLocation, so a non-empty
                // value names a top-level JSON property whose content is imported instead of the
                // whole file.
                classNameDefault    = this.cbFilterClassName.Text.Trim();
                var superFieldSet   = this.txSuperFieldSet.Text.Trim();

                // ImportSchemaCheck overwrites this value. An empty schema box leaves it empty, so
                // the tables get no schema prefix.
                schemaDefault       = "";
                var boCreateApiObjs = this.ckApiSystemObjectsCreate.Checked;

                // The folder is checked before ImportSchemaCheck, so a bad path never changes the
                // product's SchemaDefault attribute.
                if (!galrarix.Library.Files.FolderExists(schemaFilter))
                {
                    MessageBox.Show("Invalid JSON folder \r\n" + schemaFilter, "Folder", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }

                // Returns false only when the user declines a schema that differs from the
                // product's stored default. Nothing has been cleared yet at that point.
                if (!this.ImportSchemaCheck(ref schemaDefault))
                    return;

                Application.DoEvents();
                this.Cursor = Cursors.WaitCursor;

                // From here on the previous preview is gone, so the early return for an empty
                // folder below leaves an empty tree with OK disabled.
                tvImportObjects.Nodes.Clear();
                this.btOK.Enabled = false;

                Application.DoEvents();
                this.Cursor = Cursors.WaitCursor;

                galrarix.Windows.Library.ImageList.Load(this.imageList1);

                tableImport = new Tables();

                // The codes of the product's existing tables seed the new list's unique-code list.
                var reservedTableCodeList   = _productItem.table.CodesGetReservedList();
                var fileList                = galrarix.Library.Files.FolderGetFiles(schemaFilter, "*.json");
                if (fileList.Count == 0)
                {
                    MessageBox.Show("No JSON files of extension *.json found in folder \r\n" + schemaFilter, "Folder", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }

                // _tableList is the shared accumulator. ImportJsonTable adds every table it builds
                // to it, including child tables from recursion, and everything after the file loop
                // reads from it.
                _tableList = new galrarix.Schema.Table.List();
                _tableList.parent = _productItem;
                _tableList.CodesCreateUniqueList(reservedTableCodeList);

                if (boCreateApiObjs)
                {
                    // When API system objects are requested,
                    // ImportSwaggerOpenApiSystemTablesCreate runs before any file is read, with
                    // the same resolved schema.
                    ImportSwaggerOpenApiSystemTablesCreate(schemaDefault);
                }

                // alreadyDoneList records each imported code wrapped in brackets, e.g. "[orders]".
                // The bracketed substring test keeps the same prefixed code from being imported
                // twice in one run.
                var alreadyDoneList = new System.Text.StringBuilder("");
                foreach (string fp in fileList)
                {
                    var data = System.IO.File.ReadAllText(fp).Trim();
                    // A file is parsed only if its trimmed text contains both braces, so an empty
                    // file is skipped silently. A parse failure inside ImportJsonTable returns
                    // false, and that result is ignored here too.
                    if (data.Contains("{") && data.Contains("}"))
                    {
                        // The file name without its extension becomes the table code, so
                        // "orders.json" gives "orders" before the module prefix is added.
                        var tableCode = System.IO.Path.GetFileNameWithoutExtension(fp);
                        // With a filter, a file is kept only if at least one non-empty pattern
                        // matches its bare name through SqlLike. Blank pieces, such as the one
                        // after a trailing ";", are ignored, so a filter made only of blanks
                        // excludes every file.
                        if (tableFilter.Length > 0)
                        {
                            var fnds    = tableFilter.Split(';');
                            var bo      = true;
                            foreach (var fnd in fnds)
                            {
                                if (fnd.Trim().Length > 0 && galrarix.Library.Data.SqlLike(fnd.Trim(), tableCode))
                                {
                                    bo = false;
                                    break;
                                }
                            }
                            if (bo) 
                                continue;
                        }
                        // The module prefix is applied after filtering, so filter patterns are
                        // written against the file name, not the final code.
                        tableCode = _modulePrefixCode + tableCode;
                        if (!alreadyDoneList.ToString().Contains("[" + tableCode + "]"))
                        {
                            alreadyDoneList.Append("[" + tableCode + "]");
                            // The last two arguments mark a root table: level 0 and no parent.
                            this.ImportJsonTable(data, schemaDefault, tableCode, classNameDefault, 0, null);
                        }
                    }
                }

                // Set item orders
                foreach (galrarix.Schema.Table.Item tii in _tableList.items)
                {
                    // This loop runs after every file has been imported, so it also covers child
                    // tables from recursion. Fields are sorted and indexes auto-set for every
                    // table, including those whose code starts with "__sys".
                    tii.field.items.Sort();
                    this.ImportTableFieldsIndexAutoSet(tii);
                    // For tables whose code does not start with "__sys", each ordinary field not
                    // marked unique becomes nullable. A system row-id field is also added when API
                    // system objects were requested.
                    if (!tii.code.StartsWith("__sys"))
                    {
                        foreach (galrarix.Schema.Field.Item fi in tii.field.items)
                        {
                            if (fi.category == galrarix.Schema.Field.Category.Field && !fi.sql.isUnique)
                                fi.sql.isNullable = true;
                        }

                        if (this.ckApiSystemObjectsCreate.Checked)
                        {
                            ImportSwaggerOpenApiTableFieldSystemRowIdAdd(tii, true);
                        }
                    }
                }

                #region Add global instance where

                try
                {
                    // If the product's startup module has an enabled process coded
                    // "InstanceWhere", every non-system table gets a global where clause that
                    // refers to it. The empty catch turns any exception in this lookup into a
                    // no-op.
                    if (_productItem.processEvents.onStartUp.module.FindCode("InstanceWhere", out galrarix.Schema.Process.Item wrProp))
                    {
                        if (wrProp.enabled)
                        {
                            foreach (galrarix.Schema.Table.Item tii in _tableList.items)
                            {
                                if (!tii.code.StartsWith("__sys"))
                                    tii.sql.whereGlobal = "{=InstanceWhere}";
                            }
                        }
                    }
                }
                catch { }
                
                #endregion

                // Merging is requested only when the checkbox is both checked and enabled.
                var boMergeTables = (this.ckMerge.Checked && this.ckMerge.Enabled);

                // Compare List with Database to check for duplicate tables
                tableImport.CompareForDuplicates(_productItem.table, _tableList, boMergeTables);

                // Get the default schema
                var initDefaultSchema = _productItem.AttributeGet("SchemaDefault", "");

                // Sorted display of tables
                this._tableList.items.Sort();

                // Display all tables 
                var schemaHold = "";
                // A new group node starts whenever a table's schema differs from the previous
                // table's, so the grouping depends on the sort above. Tables without a schema go
                // to a group named "Import". When a schema was entered, the group is named with
                // the literal "{_Product.Schema}" token, because that is what
                // ti.sql.orginal.schema holds.
                tvImportObjects.BeginUpdate();
                foreach (galrarix.Schema.Table.Item ti in this._tableList.items)
                {
                    var schemaGet = ti.sql.orginal.schema;
                    if (schemaGet.Trim().Length == 0)
                        schemaGet = "Import";

                    if (schemaHold.Length == 0 || !schemaGet.Equals(schemaHold))
                    {
                        tnSchemaGroup = tvImportObjects.Nodes.Add(schemaGet);
                        galrarix.Windows.Library.TreeView.NodeIconSet(tnSchemaGroup, "FolderClosed");
                        tnSchemaGroup.Checked = true;
                    }

                    // Example: sql name "[{_Product.Schema}].[orders]", code "orders", description
                    // "Orders" and 5 fields show as "[api].[orders]  /  orders  /  Orders [5]"
                    // when the stored default schema is "api".
                    var disp = ti.sql.name + "  /  " + ti.code + "  /  " + ti.description.xntext + " [" + ti.field.items.Count + "]";
                    if (disp.Contains("{_Product.Schema}"))
                    {
                        disp = disp.Replace("{_Product.Schema}", initDefaultSchema);
                    }

                    // As used here, FindBlock returns the text between the start and end markers
                    // in blockData, so "<ApiUrl[/orders]>" in the comment appends " URL: /orders".
                    if (galrarix.Library.Strings.FindBlock("<ApiUrl[", "]>", ref ti.comment, out string blockHold, out string blockData))
                    {
                        disp += " URL: " + blockData;
                    }

                    tn = tnSchemaGroup == null ? tvImportObjects.Nodes.Add(disp) : tnSchemaGroup.Nodes.Add(disp);

                    var img = "Table";
                    if (ti.category == galrarix.Schema.Table.Category.View)
                        img = "View";

                    #region image set custome images

                    // Tables tagged ApiArray, which are child tables, get the row icon and an
                    // "<ARRAYn> " prefix, where n is their table level. A direct child therefore
                    // shows "<ARRAY1> ". "<ARRAY?>" appears when a level tag is present but cannot
                    // be read.
                    if (ti.comment.Contains("<ApiArray["))
                    {
                        img = "TableRow";
                        if (ti.comment.Contains("<ApiTableLevel["))
                        {
                            if (galrarix.Library.Strings.FindBlock("<ApiTableLevel[", "]>", ref ti.comment, out blockHold, out blockData))
                            {
                                tn.Text = "<ARRAY" + blockData + "> " + tn.Text;
                            }
                            else
                                tn.Text = "<ARRAY?> " + tn.Text;
                        }
                        else
                            tn.Text = "<ARRAY> " + tn.Text;
                    }

                    // The method value is added in upper case and in front of any array prefix,
                    // giving e.g. "<GET> <ARRAY1> ..." for a child table.
                    if (ti.comment.Contains("<ApiMethod["))
                    {
                        if (galrarix.Library.Strings.FindBlock("<ApiMethod[", "]>", ref ti.comment, out blockHold, out blockData))
                        {
                            tn.Text = "<" + blockData.ToUpper() + "> " + tn.Text;
                        }
                    }

                    galrarix.Windows.Library.TreeView.NodeIconSet(tn, img);

                    #endregion

                    // Tables whose processStatus is Unused start unchecked and red. All other
                    // tables start checked.
                    if (ti.processStatus == ProcessStatus.Unused)
                    {
                        tn.Checked      = false;
                        tn.ForeColor    = System.Drawing.Color.Red;
                    }
                    else
                        tn.Checked = true;

                    // The node keeps its table in Tag. SchemaFieldsDisplay then adds the field
                    // nodes under it, passing _includeJoins.
                    tn.Tag = ti;
                    this.SchemaFieldsDisplay(tn, ti, this._includeJoins);
                    
                    schemaHold = schemaGet;
                }

                this.lbStatus.Visible   = false;

                this.tvImportObjects.EndUpdate();
                // OK is enabled only when at least one group node exists.
                this.btOK.Enabled       = (tvImportObjects.Nodes.Count > 0);
                this.tvImportObjects.Visible = true;
                try
                {
                    // Expanding the first group throws when the tree is empty, and the empty catch
                    // ignores that.
                    this.tvImportObjects.Nodes[0].Expand();
                }
                catch { }

                Application.DoEvents();
                this.Cursor = Cursors.Default;

                this.lbStatus.Visible   = false;

                this.tvImportObjects.EndUpdate();
                this.btOK.Enabled       = (tvImportObjects.Nodes.Count > 0);
                this.tvImportObjects.Visible = true;
                try
                {
                    this.tvImportObjects.Nodes[0].Expand();
                }
                catch { }

                Application.DoEvents();
                this.Cursor = Cursors.Default;
            }
            catch (Exception ex)
            {
                // The exception path also ends the tree update and restores the cursor before
                // logging the message under the method's full name.
                this.lbStatus.Visible   = false;
                this.tvImportObjects.EndUpdate();

                this.Cursor = Cursors.Default;
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                this.Cursor         = Cursors.Default;
                // _displayMode is reset whether the import returned early, failed or finished.
                this._displayMode   = false;
            }
        }

        /// <summary>
        /// Builds one table from a JSON sample and adds it to _tableList only if it got at least
        /// one field. It recurses for each property that holds an array of objects. tableLevel
        /// counts the nesting depth, and parentTi is null for a root table. Any exception returns
        /// false and this table is not added, though child tables already added by recursion stay.
        /// </summary>
        public bool  ImportJsonTable
                ( string                    jsonData
                , string                    schemaDefault
                , string                    tableCode
                , string                    startLocation
                , int                       tableLevel
                , galrarix.Schema.Table.Item      parentTi
                )
        {
            try
            {
                string validationType = "get";
                string tableDesc = "";
                string tableDescExt = "";
                string tableUrl = "";
                string tableModule = "";

                #region handle arrays '' with json square brachets ['', '']

                // A top-level array is reduced to its first element, so only the first record's
                // properties shape the table. An empty array or a non-object first element throws,
                // which yields false.
                if (jsonData.StartsWith("["))
                {
                    JArray ja             = JArray.Parse(jsonData);
                    var ja2               = (JObject)ja[0];
                    jsonData              = ja2.ToString();
                }

                #endregion

                // From here jsonDataDir must be an object. A scalar at the top level makes
                // JObject.Parse throw, and the method returns false.
                JObject jsonDataDir = JObject.Parse(jsonData);

                var jsonExtPath = "";

                #region start location

                // startLocation picks a top-level property to import instead of the whole object.
                // If it holds an array, only the first element is used and the JSON path tag
                // records ">$." plus the property name. If the property is missing, the original
                // object is re-parsed unchanged.
                if (startLocation.Length > 0)
                {
                    if (jsonDataDir[startLocation] != null)
                    {
                        jsonData = jsonDataDir[startLocation].ToString();
                        if (jsonData.StartsWith("["))
                        {
                            JArray ja               = JArray.Parse(jsonData);
                            var ja2                 = (JObject)ja[0];
                            jsonData                = ja2.ToString();
                            jsonExtPath             = ">$." + startLocation;
                        }
                    }
                    jsonDataDir = JObject.Parse(jsonData);
                }

                #endregion

                #region meta tags

                // An optional "meta" object can override the description, extended description,
                // code, URL and module. Any key present replaces the default, including the
                // tableCode taken from the file name.
                if (jsonDataDir["meta"] != null)
                {
                    var ja = JObject.Parse(jsonDataDir["meta"].ToString());
                    if (ja["tableDescription"] != null)
                    {
                        tableDesc = ja["tableDescription"].ToString().Trim();
                    }
                    if (ja["tableDescriptionExt"] != null)
                    {
                        tableDescExt = ja["tableDescriptionExt"].ToString().Trim();
                    }
                    if (ja["tableCode"] != null)
                    {
                        tableCode = ja["tableCode"].ToString().Trim();
                    }
                    if (ja["tableUrl"] != null)
                    {
                        tableUrl = ja["tableUrl"].ToString().Trim();
                    }
                    if (ja["tableModule"] != null)
                    {
                        tableModule = ja["tableModule"].ToString().Trim();
                    }
                }

                #endregion

                #region json array across results or data or items

                // An envelope array under "results", "data" or "items" is unwrapped to its first
                // record. The keys are checked in that order and the first match wins, and the
                // JSON path tag records which key was used. This runs after meta is read, so meta
                // sits beside the envelope array.
                if (jsonDataDir["results"] != null && jsonDataDir["results"].Type == JTokenType.Array)
                {
                    jsonData = jsonDataDir["results"].ToString();
                    JArray ja = JArray.Parse(jsonData);
                    jsonData = ja[0].ToString();
                    jsonDataDir = JObject.Parse(jsonData);
                    jsonExtPath = ">$.results";
                }
                else if (jsonDataDir["data"] != null && jsonDataDir["data"].Type == JTokenType.Array)
                {
                    jsonData = jsonDataDir["data"].ToString();
                    JArray ja = JArray.Parse(jsonData);
                    jsonData = ja[0].ToString();
                    jsonDataDir = JObject.Parse(jsonData);
                    jsonExtPath = ">$.data";
                }
                else if (jsonDataDir["items"] != null && jsonDataDir["items"].Type == JTokenType.Array)
                {
                    jsonData = jsonDataDir["items"].ToString();
                    JArray ja = JArray.Parse(jsonData);
                    jsonData = ja[0].ToString();
                    jsonDataDir = JObject.Parse(jsonData);
                    jsonExtPath = ">$.items";
                }

                #endregion

                // The abbreviation list is fetched once and reused for the table description and
                // for every field description.
                var abbrList = galrarix.Library.Strings.AbbrevationsGet();

                // Without a meta description, one is derived from the code, with dots turned into
                // spaces.
                if (tableDesc.Length == 0)
                {
                    // set a default based on tablename parts
                    tableDesc = galrarix.Library.Strings.TranformObjectNameIntoDescription(tableCode.Replace(".", " "), abbrList);
                }

                // detail tables
                string origTableCode = "";
                // A child table's description is prefixed with its parent's description. Its code
                // becomes the parent code plus "_" plus its own code, so parent "orders" with
                // property "lines" gives "orders_lines". origTableCode keeps "lines" for the
                // ApiArray tag.
                if (parentTi != null)
                {
                    tableDesc = parentTi.description.xntext + " " + tableDesc;
                    origTableCode = tableCode;
                    tableCode = parentTi.code + "_" + tableCode;
                }

                var ti = new galrarix.Schema.Table.Item
                            ( tableCode
                            , tableDesc
                            , Schema.Table.Category.Table
                            , this._tableList
                            );

                // ImportSqlMaxWidthCheck returns the stored SQL name from the code and the
                // description. The bracketed form becomes the working name, e.g. stored name N
                // gives "[N]".
                ti.sql.orginal.name = ImportSqlMaxWidthCheck(tableCode, tableDesc); // Set actual table name
                ti.sql.name = "[" + ti.sql.orginal.name + "]";
                ti.sql.orginal.schema = schemaDefault;

                // The default URL is "/" plus the code as it stands here, before any schema
                // prefix. Child tables have it cleared below, so only root tables get an ApiUrl
                // tag.
                if (tableUrl.Length == 0)
                    tableUrl = "/" + tableCode;

                // With a schema, the working name becomes "[schema].[N]". Whenever the schema box
                // was non-empty, schemaDefault here is the "{_Product.Schema}" token, giving
                // "[{_Product.Schema}].[N]".
                if (schemaDefault.Length > 0)
                {
                    ti.sql.name = "[" + schemaDefault + "]." + ti.sql.name;

                    if (!schemaDefault.Contains("{_Product.Schema}"))
                        tableCode = galrarix.Library.Strings.CodeGroomForInvalidChars(schemaDefault) + "_" + tableCode;
                }

                // Child tables lose the URL and the extended description, whatever their meta
                // said.
                if (parentTi != null)
                {
                    tableUrl = "";
                    tableDescExt = "";
                }

                // Process Meta text

                // API URL location
                if (tableUrl.Length > 0)
                    ti.comment += "<ApiUrl[" + tableUrl + "]>";       // RELATIVE

                // post, get, put or delete, default get
                ti.comment += "<ApiMethod[get]>";

                // Default sync
                ti.comment += "<ApiSyncMode[FULL]>";

                // Create sql schema as sync object
                ti.comment += "<SQL.Sync.Schema>";

                // Create extended prop
                ti.comment += "<SQL.Sync.ExtProp>";

                // Add identifier for root
                ti.comment += "<ApiPathLevel[0]>";

                // JSON source path
                if (jsonExtPath.Length > 0)
                    ti.comment += "<ApiJsonPath[" + jsonExtPath + "]>";

                // The tags appended so far run in a fixed order. For a root table "orders" with no
                // meta, schema or envelope, they are
                // "<ApiUrl[/orders]><ApiMethod[get]><ApiSyncMode[FULL]><SQL.Sync.Schema><SQL.Sync.ExtProp><ApiPathLevel[0]>".
                ti.descriptionExt.xntext = tableDescExt.Trim();

                // validation type
                if (validationType.Equals("get", System.StringComparison.OrdinalIgnoreCase))
                {
                    ti.category = Schema.Table.Category.Table;
                }
                else if (validationType.Length > 0)
                    ti.comment += "<SQL.Ignor>";                                // Ignore for validation

                // Set type setting
                ti.comment += "<ApiTableLevel[" + tableLevel.ToString() + "]>";

                // A child table records its array property name and carries the parent's ID as
                // both the root and the parent ID, plus a second SQL.Sync.Schema tag. A root table
                // records its own ID as the root.
                if (parentTi != null)
                {
                    ti.comment += "<ApiArray[" + (origTableCode) + "]>"; 
                    ti.comment += "<ApiRootID[" + parentTi.ID.ToString() + "]>";
                    ti.comment += "<ApiParentID[" + parentTi.ID.ToString() + "]>";
                    ti.comment += "<SQL.Sync.Schema>";
                }
                else
                    ti.comment += "<ApiRootID[" + ti.ID.ToString() + "]>";

                #region add module

                // The module tag comes only from the meta "tableModule" key.
                if (tableModule.Length > 0)
                    ti.comment += "<SQL.Sync.Module[" + tableModule + "]>";

                #endregion

                // fields
                short ordinal = 0;
                // Each top-level property is handled by its kind. An array whose first 100
                // characters start with "[{" after GroomWhiteSpace becomes a child table built
                // from its first element, and any other array is dropped. A nested object is
                // flattened into prefixed fields of this table, and a scalar becomes a field
                // directly. ordinal is shared by ref, so numbering runs on across all of them.
                foreach (JProperty prop in jsonDataDir.Children())
                {
                    var name        = prop.Name.Trim();
                    // suffixXPath is the groomed name used as a code fragment, and colDescr is its
                    // readable description. Both serve as prefixes for the fields of a nested
                    // object.
                    var suffixXPath = galrarix.Library.Strings.CodeGroomForInvalidChars(name);
                    var colDescr    = galrarix.Library.Strings.TranformObjectNameIntoDescription(prop.Name.Trim().Replace(".", " ").Replace("-", " ").Trim(), abbrList);

                    if (prop.Value.Type == JTokenType.Array)
                    {
                        var pd = galrarix.Library.Strings.GroomWhiteSpace(galrarix.Library.Strings.MidZ(prop.Value.ToString(), 0, 100));
                        if (pd.StartsWith("[{"))
                        {
                            JArray ja               = JArray.Parse(prop.Value.ToString());
                            var ja2                 = (JObject)ja[0];
                            var jsonData2           = ja2.ToString();
                            // The recursion uses the groomed property name as the child's code and
                            // passes this table as its parent, one level deeper. The child is
                            // added to _tableList before this table, which is added only after its
                            // own loop ends.
                            this.ImportJsonTable(jsonData2, schemaDefault, suffixXPath, "", tableLevel + 1, ti);  // onto grand children tables
                        }
                    }
                    else if (prop.Value.Type == JTokenType.Object)
                    {
                        // Example: property "address" holding {"city": "x"} yields a field coded
                        // "address_city", if the groomed name stays "address". Its JSON path is
                        // built from "address.city", and its description is prefixed by the
                        // property's description.
                        var prefixJPath = name + ".";
                        var prefixXPath = suffixXPath + "_";
                        var prefixDesc  = colDescr + " ";
                        foreach (JProperty prop2 in JObject.Parse(prop.Value.ToString()).Children())
                        {
                            // Arrays inside a nested object are not turned into child tables.
                            if (prop2.Value.Type != JTokenType.Array)
                            {
                                if (prop2.Value.Type == JTokenType.Object)
                                {
                                    var prefixJPath2 = prefixJPath + name + ".";
                                    var prefixXPath2 = prefixXPath + suffixXPath + "_";
                                    var prefixDesc2 = prefixDesc + colDescr + " ";
                                    ImportJsonTableFields(ti, prop2, prefixJPath2, prefixXPath2, prefixDesc2, ref ordinal, abbrList);
                                }
                                else
                                    ImportJsonTableFields(ti, prop2, prefixJPath, prefixXPath, prefixDesc, ref ordinal, abbrList);
                            }
                        }
                    }
                    else
                        ImportJsonTableFields(ti, prop, "", "", "", ref ordinal, abbrList);
                }

                // A table with no scalar fields, such as one whose sample holds only arrays, is
                // not added, though its child tables are.
                if (ti.field.items.Count > 0)
                    _tableList.items.Add(ti);

                return true;

            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Adds one field to ti for a scalar property, while arrays and objects return without
        /// adding anything. The code is the parent prefix plus the groomed name, and the SQL name
        /// is that code in brackets. The type stays string/text unless the JSON token type maps to
        /// another one.
        /// </summary>
        public void ImportJsonTableFields(galrarix.Schema.Table.Item ti, JProperty prop, string parentFieldJsonPath, string parentFieldCode, string parentFieldDesc, ref short ordinal, string[] abbrList)
        {
            if (prop.Value.Type == JTokenType.Array || prop.Value.Type == JTokenType.Object)
                return; // children tables

            var name = prop.Name.Trim();
            var code = parentFieldCode + galrarix.Library.Strings.CodeGroomForInvalidChars(name);
            var desc = parentFieldDesc + galrarix.Library.Strings.TranformObjectNameIntoDescription(prop.Name.Trim().Replace(".", " ").Replace("-", " ").Trim(), abbrList);
            var name2 = "[" + code + "]";

            // ordinal is incremented before use, so the first field gets 1. Because it is passed
            // by ref, the caller's counter follows every field added to the table.
            ordinal++;

            var fi = new galrarix.Schema.Field.Item
                        ( galrarix.Schema.Field.Category.Field
                        , code
                        , desc
                        , name2
                        , galrarix.Schema.Field.CalDataType.String
                        , galrarix.Schema.Field.SqlDataType.Text
                        , ordinal
                        );
            fi.sql.orginal.name = code; // Set actual sql name
            // The field's JSON path tag comes from JSONPathForSqlGroom applied to the prefixed
            // name, with "»" and "$." passed in.
            fi.comment = "<ApiJsonPath[" + galrarix.Library.Strings.JSONPathForSqlGroom(parentFieldJsonPath + name, "»", "$.") + "]>";

            // Set data types
            if (prop.Value.Type == JTokenType.Integer)
            {
                // JSON integers map to bigint with a decimal calc type, floats to float, dates to
                // datetime2, and booleans to bit with automatic filter validation. Null values and
                // other token types keep the text default.
                fi.sql.dataType = galrarix.Schema.Field.SqlDataType.Integer;
                fi.dataType = galrarix.Schema.Field.CalDataType.Decimal;
                fi.sql.orginal.dataType = "bigint";
            }
            else if (prop.Value.Type == JTokenType.Float)
            {
                fi.sql.dataType = galrarix.Schema.Field.SqlDataType.Decimal;
                fi.dataType = galrarix.Schema.Field.CalDataType.Decimal;
                fi.sql.orginal.dataType = "float";
            }
            else if (prop.Value.Type == JTokenType.Date)
            {
                // By default, JObject.Parse turns ISO-8601 date strings into Date tokens, so such
                // strings arrive in this branch rather than as strings.
                fi.sql.dataType = galrarix.Schema.Field.SqlDataType.DateTime;
                fi.dataType = galrarix.Schema.Field.CalDataType.DateTime;
                fi.sql.orginal.dataType = "datetime2";
            }
            else if (prop.Value.Type == JTokenType.Boolean)  // Is logical
            {
                fi.sql.dataType = galrarix.Schema.Field.SqlDataType.Boolean;
                fi.dataType = galrarix.Schema.Field.CalDataType.Boolean;
                fi.sql.orginal.dataType = "bit";
                fi.behaviour.filter.validationMethod = galrarix.Schema.Field.FilterValidationMethod.Auto;
            }
            else if (prop.Value.Type == JTokenType.String)
            {
                // A string is typed as a GUID only if it has 36 characters, exactly four hyphens
                // as in the 8-4-4-4-12 form, and passes IsGuid. Any other string keeps the text
                // type.
                if (prop.Value != null && prop.Value.ToString().Length == 36 && prop.Value.ToString().Contains("-"))
                {
                    var testForUniqueID = prop.Value.ToString();
                    if (testForUniqueID.Length - testForUniqueID.Replace("-", "").Length == 4 && galrarix.Library.Data.IsGuid(testForUniqueID))
                    {
                        fi.sql.dataType = galrarix.Schema.Field.SqlDataType.GUID;
                        fi.dataType = galrarix.Schema.Field.CalDataType.GUID;
                        fi.sql.orginal.dataType = "uniqueidentifier";
                    }
                }
            }

            ti.field.Add(fi);
        }

        /// <summary>
        /// Reads the schema box and, when it is non-empty, makes the typed name the product's
        /// SchemaDefault attribute. It then swaps schemaDefault for the "{_Product.Schema}" token,
        /// so tables refer to the product schema rather than to a literal name. An empty box
        /// returns true with schemaDefault empty and the attribute untouched.
        /// </summary>
        public bool ImportSchemaCheck(ref string schemaDefault)
        {
            schemaDefault = txDefaultSqlSchemaName.Text.Trim();
            if (schemaDefault.Length > 0)
            {
                var existingSchema = _productItem.AttributeGet("SchemaDefault", "");
                // Example: stored "" and typed "api" set the attribute to "api" and return the
                // token. Typing "API" when "api" is stored matches case-insensitively and leaves
                // the attribute unchanged.
                if (existingSchema.Length == 0)
                {
                    _productItem.AttributeSet("SchemaDefault", schemaDefault, true);
                    schemaDefault = "{_Product.Schema}";
                }
                else if (existingSchema.Equals(schemaDefault, StringComparison.OrdinalIgnoreCase))
                {
                    schemaDefault = "{_Product.Schema}";
                }
                else
                {
                    // A different stored schema prompts Yes/No/Cancel. Only Yes overwrites the
                    // attribute and continues. No or Cancel returns false, with schemaDefault
                    // still holding the typed name.
                    var answer = MessageBox.Show("The current schema '" + schemaDefault + "' is different from the intial product default Schema '"
                                                 + existingSchema + "'!"
                                                 + "\r\n\r\nAre you sure you want to continue with a different schema?", "Schema"
                                                    , MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                    if (answer != DialogResult.Yes)
                        return false;

                    _productItem.AttributeSet("SchemaDefault", schemaDefault, true);
                    schemaDefault = "{_Product.Schema}";
                }
            }
            return true;
        }

        /// <summary>
        /// Installs a control-panel package for the product. Three template files are copied to a
        /// temporary Studio folder with product-specific text, and each is registered under the
        /// "System_Publisher" include-file node. A ControlPanel menu link and a ControlPanelCmd SQL
        /// process are then added. Each step reuses an existing item with the same code instead of
        /// adding a duplicate, and any exception ends the method silently.
        /// </summary>
        public void ImportReportPackAPI()
        {
            try
            {
                #region SYS Api Data Report Pack

                #region INCLUDE FILE .pbqlist

                #region copy config to resource temp location

                // Templates are read from templates\engine under the resources directory. A
                // missing template logs an error and returns, leaving the steps already done in
                // place.
                var templateFolder = galrarix.Core.environment.directory.resources + "templates\\engine\\";

                string targetFilePath = templateFolder + @"API_SYS.pbqlist";
                if (!System.IO.File.Exists(targetFilePath))
                {
                    galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Missing file " + targetFilePath);
                    return;
                }
                // Every occurrence of the template's fixed product text is replaced with this
                // product's code before the file is written.
                var jsonDataPath = System.IO.File.ReadAllText(targetFilePath)
                    .Replace("KeyPay2", this._productItem.code)
                    ;

                #endregion

                #region clean out include data

                string textB, textO;

                // Removes FilterItem blocks whose code is "Business", at most 100 passes. Each
                // pass deletes every occurrence of the block text FindBlock reports in textO, and
                // the loop stops once none is left.
                for (int i = 0; i < 100; i++)
                {
                    if(!galrarix.Library.Strings.FindBlock("<FilterItem code=\"Business\"", "</FilterItem>", ref jsonDataPath, out textO, out textB))
                        break;
                    jsonDataPath = jsonDataPath.Replace(textO, "");
                }

                #endregion

                #region create temp file

                var iFileFolder   = galrarix.Library.Files.TempFolderGet(galrarix.App.instance.idNo, true, "Studio");
                var includeFile = new galrarix.Schema.IncludeFile.Item(this._productItem, "New", "..");
                includeFile.category = galrarix.Schema.IncludeFile.Category.Other;
                includeFile.code = this._productItem.code + "_SYS.pbqlist";
                includeFile.description.xntext = "Control Panel - " + includeFile.code;
                includeFile.comment = "";
                includeFile.parent = this._productItem;
                includeFile.processStatus = ProcessStatus.New;

                // The file is named after the product code, so code "Shop" gives
                // "Shop_SYS.pbqlist". Its directory, name and last-write time are copied onto the
                // include file.
                targetFilePath = iFileFolder + includeFile.code;
                System.IO.File.WriteAllText(targetFilePath, jsonDataPath);
                includeFile.directory = iFileFolder;
                includeFile.fileName = System.IO.Path.GetFileName(targetFilePath);
                includeFile.lastModified = System.IO.File.GetLastWriteTime(targetFilePath);

                galrarix.Schema.Hierarchy.Node seekHiNode, seekHiParentNode, relocationNode = null;
                // Without a "System_Publisher" node the method returns here, after the first file
                // was already written to disk but before anything is registered.
                if (!this._productItem.includeFiles.hierarchy.FindCode("System_Publisher", out seekHiNode, out seekHiParentNode))
                    return;

                // Looks among the node's direct children for a folder-category node whose include
                // file has the same code, compared case-insensitively.
                foreach (var cn in seekHiNode.nodes)
                {
                    if (cn.category == galrarix.Schema.Hierarchy.Category.Folder)
                    {
                        if (cn.includeFile != null)
                        {
                            if (cn.includeFile.item.code.Equals(includeFile.code, StringComparison.OrdinalIgnoreCase))
                            {
                                relocationNode = cn;
                                break;
                            }
                        }
                    }
                }

                // A new hierarchy node is added only when no match exists. A visible match is
                // repointed at the new temporary folder, and a hidden one is left unchanged.
                if(relocationNode == null)
                {
                    relocationNode = new galrarix.Schema.Hierarchy.Node(includeFile);
                    seekHiNode.Add(relocationNode);
                }
                else if (relocationNode.includeFile.item.visible)
                {
                    relocationNode.includeFile.item.directory = iFileFolder;
                }

                #endregion

                #endregion

                #region INCLUDE FILE .dbplist

                #region copy config to resource temp location

                // The .dbplist template goes through the same steps, with the System_Publisher
                // node found above as its parent.
                targetFilePath = templateFolder + @"API_SYS.dbplist";
                if (!System.IO.File.Exists(targetFilePath))
                {
                    galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Missing file " + targetFilePath);
                    return;
                }

                jsonDataPath = System.IO.File.ReadAllText(targetFilePath)
                    .Replace("KeyPay2", this._productItem.code)
                    ;

                #endregion

                #region create temp file

                includeFile = new galrarix.Schema.IncludeFile.Item(this._productItem, "New", "..");
                includeFile.category = galrarix.Schema.IncludeFile.Category.Other;
                includeFile.code = this._productItem.code + "_SYS.dbplist";
                includeFile.description.xntext = "Control Panel - " + includeFile.code;
                includeFile.comment = "";
                includeFile.parent = this._productItem;
                includeFile.processStatus = ProcessStatus.New;

                targetFilePath = iFileFolder + includeFile.code;
                System.IO.File.WriteAllText(targetFilePath, jsonDataPath);
                includeFile.directory = iFileFolder;
                includeFile.fileName = System.IO.Path.GetFileName(targetFilePath);
                includeFile.lastModified = System.IO.File.GetLastWriteTime(targetFilePath);

                // relocationNode is cleared so that a match found for the previous file cannot be
                // reused for this one.
                relocationNode = null;

                foreach (var cn in seekHiNode.nodes)
                {
                    if (cn.category == galrarix.Schema.Hierarchy.Category.Folder)
                    {
                        if (cn.includeFile != null)
                        {
                            if (cn.includeFile.item.code.Equals(includeFile.code, StringComparison.OrdinalIgnoreCase))
                            {
                                relocationNode = cn;
                                break;
                            }
                        }
                    }
                }

                if (relocationNode == null)
                {
                    relocationNode = new galrarix.Schema.Hierarchy.Node(includeFile);
                    seekHiNode.Add(relocationNode);
                }
                else if (relocationNode.includeFile.item.visible)
                {
                    relocationNode.includeFile.item.directory = iFileFolder;
                }

                #endregion

                #endregion

                #region INCLUDE FILE .Task_list

                #region copy config to resource temp location

                targetFilePath = templateFolder + @"API_SYS.tasklist";
                if (!System.IO.File.Exists(targetFilePath))
                {
                    galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Missing file " + targetFilePath);
                    return;
                }

                // The longer template text is replaced first and the backslash-prefixed form
                // second. In the other order the shorter match would hit inside the longer text
                // and leave its trailing character behind.
                jsonDataPath = System.IO.File.ReadAllText(targetFilePath)
                    .Replace("KeyPay2", this._productItem.code)
                    .Replace("\\KeyPay", "\\" + this._productItem.code)
                    ;
                // The text is deserialized as a scheduler list so that resource paths and embedded
                // .js content can be rewritten too. If this fails, the empty catch keeps the text
                // from the replacements above.
                try
                {
                    var resources = new galrarix.Types.Scheduler.List();
                    resources = resources.SerializeStringRead(jsonDataPath);
                    foreach (var resource in resources.tasks)
                    {
                        foreach (var rsi in resource.resources.items)
                        {
                            rsi.path = rsi.path.Replace("\\KeyPay", "\\" + this._productItem.code);

                            // replace
                            if (rsi.path.EndsWith(".js") && rsi.rawBuf.Length > 0)
                            {
                                // Inside each .js resource with content, the longer text is
                                // replaced first. Next, when the schema box is non-empty, the
                                // bracketed form becomes the bracketed schema name. Last, the
                                // remaining plain occurrences become the product code. This order
                                // keeps SQL schema references pointing at the schema rather than
                                // at the product code.
                                var js = rsi.GetStringContent().Replace("KeyPay2", this._productItem.code);
                                if (this.txDefaultSqlSchemaName.Text.Length > 0)
                                {
                                    js = js.Replace("[KeyPay]", "[" + this.txDefaultSqlSchemaName.Text.Trim() + "]");
                                }
                                js = js.Replace("KeyPay", this._productItem.code);
                                rsi.SetStringContent(js);
                            }
                        }
                    }
                    // The re-serialized text replaces the template text only when the whole block
                    // succeeds.
                    jsonDataPath = resources.SerializeStringWrite();
                }
                catch { }

                #endregion

                #region create temp file

                includeFile = new galrarix.Schema.IncludeFile.Item(this._productItem, "New", "..");
                includeFile.category = galrarix.Schema.IncludeFile.Category.Other;
                includeFile.code = this._productItem.code + "_SYS.tasklist";
                includeFile.description.xntext = "Scheduler Task";
                includeFile.comment = "";
                includeFile.parent = this._productItem;
                includeFile.processStatus = ProcessStatus.New;

                targetFilePath = iFileFolder + includeFile.code;
                System.IO.File.WriteAllText(targetFilePath, jsonDataPath);
                includeFile.directory = iFileFolder;
                includeFile.fileName = System.IO.Path.GetFileName(targetFilePath);
                includeFile.lastModified = System.IO.File.GetLastWriteTime(targetFilePath);

                relocationNode = null;

                foreach (var cn in seekHiNode.nodes)
                {
                    if (cn.category == galrarix.Schema.Hierarchy.Category.Folder)
                    {
                        if (cn.includeFile != null)
                        {
                            if (cn.includeFile.item.code.Equals(includeFile.code, StringComparison.OrdinalIgnoreCase))
                            {
                                relocationNode = cn;
                                break;
                            }
                        }
                    }
                }

                if (relocationNode == null)
                {
                    relocationNode = new galrarix.Schema.Hierarchy.Node(includeFile);
                    seekHiNode.Add(relocationNode);
                }
                else if (relocationNode.includeFile.item.visible)
                {
                    relocationNode.includeFile.item.directory = iFileFolder;
                }

                #endregion

                #endregion

                #region HYPER LINK

                galrarix.Schema.Solution.Module soModule;

                galrarix.Schema.Hierarchy.Node soNew = null, soParent;
                // A ControlPanel solution module is created when missing, and an "OpenWebChannel"
                // item is added to it when missing. The item's URL points at the report query
                // "_<product code>_SYS.Main" under the system REST URL, e.g. "_Shop_SYS.Main" for
                // code "Shop".
                if (!this._productItem.solution.FindCode("ControlPanel", out soModule))
                {
                    soModule = new galrarix.Schema.Solution.Module(galrarix.Schema.Solution.Module.ModCategory.Custom, "ControlPanel", "");
                    soModule.parent = this._productItem.solution;
                    this._productItem.solution.Add(soModule);
                }

                if (!soModule.hierarchy.FindCode("OpenWebChannel", out soNew, out soParent))
                {
                    soNew = new galrarix.Schema.Hierarchy.Node
                    (
                        new galrarix.Schema.Solution.Item("OpenWebChannel", "", soModule)
                        {
                            description     = { xntext = "Control Panel" },
                            customIcon      = galrarix.Schema.Solution.Item.CustomIcon.Document,
                            hostEnvironment = galrarix.Schema.Solution.HostEnvironment.General,
                            UrlAddress      = "{_System.Rest.URL}/Report/?query=_" + this._productItem.code + "_SYS.Main"
                        }
                    );
                    soModule.hierarchy.Add(soNew);
                }

                // Sync runs whether or not anything was added above.
                this._productItem.solution.Sync(this._productItem);

                #endregion

                #region PROCESS File

                galrarix.Schema.Process.Module      pmProcess;
                galrarix.Schema.Process.Item        piItem;

                #region create Process

                // The ControlPanelCmd server-side module and its Execute SQL item are created only
                // if missing, so an existing Execute script is never replaced.
                if (!this._productItem.processServerSide.FindCode("ControlPanelCmd", out pmProcess))
                {
                    pmProcess = this._productItem.processServerSide.CreateBlankTemplate();
                    pmProcess.category = galrarix.Schema.Process.Module.ModCategory.Custom;
                    pmProcess.code = "ControlPanelCmd";
                    pmProcess.parent = this._productItem.processServerSide;
                    this._productItem.processServerSide.Add(pmProcess);
                }

                #endregion

                #region create item
                if (!pmProcess.FindCode("Execute", out piItem))
                {
                    piItem = new galrarix.Schema.Process.Item(galrarix.Schema.Process.Item.Category.SqlCommand, "Execute", "Used to Reset the database", pmProcess);
                    // The script calls a stored procedure in the product schema with three process
                    // arguments and the schema name. Its {...} tokens are stored as written.
                    piItem.script = "exec [{_Product.Schema}].[__sysApiSyncStageTableProcess] {_Process.Args.Q1},'{_Product.Schema}',{_Process.Args.Q2},{_Process.Args.N3}\r\n";

                    pmProcess.hierarchy.Add(piItem);
                }
                #endregion

                // Sync runs on the module after any additions, even when both the module and its
                // item already existed.
                pmProcess.Sync(this._productItem.processServerSide);

                #endregion

                #endregion
            }
            catch { }
        }

        #endregion
    }
}
