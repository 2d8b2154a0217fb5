/*
 * Lets the user list candidate tables from one of four sources and merge the checked ones into
 * _productItem. The source index is remembered in the user's registry between sessions. It decides
 * which controls show and which reader Get Tables calls. Any change of source or filter clears the
 * tree and disables OK until the list is read again. For the database source only tables are read
 * up front: fields are fetched when a table node is expanded or at OK, and foreign keys are read
 * at OK. The _displayMode flag is raised while code fills or checks the tree, so its own changes
 * are not taken as user edits.
 */
#nullable disable
using System;
using System.Windows.Forms;

namespace galrarix.Windows.Studio
{
    /// <summary>
    /// Handlers of the table import dialog: the source chosen (a database through the product's connection, an XSD
    /// file, a folder of JSON samples, a Swagger/OpenAPI file), Get Tables, the catalogue scripts and join clause used,
    /// checking tables, and OK, which merges the checked tables (with their fields and foreign-key joins) into the product.
    /// </summary>
    public partial class TableImport : Form
    {
        /// <summary>
        /// Order matters: each name's index is the value of the matching _source constant below and
        /// the value saved to the registry.
        /// </summary>
        private static readonly string[] _sources = { "Database", "XSD File", "JSON Folder", "Swagger / OpenAPI File" };
        private const int _sourceDatabase = 0, _sourceXsd = 1, _sourceJson = 2, _sourceSwagger = 3;
        /// <summary>
        /// Catalogue scripts for tables, fields and foreign keys; they stay empty until edited in
        /// _SchemaSqlEdit and are passed as they are to the import readers.
        /// </summary>
        private string _importSqlTables = "";
        private string _importSqlFields = "";
        private string _importSqlKeys = "";
        /// <summary>
        /// Passed to MergeIntoProduct as the join the foreign-key joins begin with; edited through
        /// btGetJoinSQL_Click.
        /// </summary>
        private string _importJoinSql = "LEFT OUTER JOIN";
        /// <summary>
        /// Per-project key under the current user where the chosen source is stored.
        /// </summary>
        private string _regPath { get { return "Software\\" + galrarix.Core.environment.projectName + "\\UserSettings"; } }

        private void ImportTables_Load(object sender, EventArgs e)
        {
            galrarix.Windows.Library.ImageList.Load(imageList1);
            tvImportObjects.ImageList = imageList1;
            cbSource.Items.AddRange(_sources);
            object source;
            galrarix.Library.WinRegistry.RegFind(galrarix.Library.WinRegistry.RegCatetory.CurrentUser, _regPath, "TableImportSource", out source, 0);
            int index = galrarix.Library.Data.ValInt(source);
            // A saved index outside 0 to 3 falls back to Database; setting SelectedIndex raises
            // SelectedIndexChanged, which lays out the controls for that source.
            cbSource.SelectedIndex = index >= 0 && index < _sources.Length ? index : _sourceDatabase;
            // Only an empty schema box takes the product's SchemaDefault attribute.
            if (txDefaultSqlSchemaName.Text.Length == 0) txDefaultSqlSchemaName.Text = _productItem.AttributeGet("SchemaDefault", "");
            // Called directly so the folder box's enabled state matches the checkbox from the
            // start; the handler ignores its arguments.
            ckMergeNewFieldsIntoFolder_CheckedChanged(null, null);
            btOK.Enabled = false;
        }

        /// <summary>The source chosen is kept for the next import.</summary>
        private void TableImport_FormClosing(object sender, FormClosingEventArgs e)
        {
            galrarix.Library.WinRegistry.RegCommit(galrarix.Library.WinRegistry.RegCatetory.CurrentUser, _regPath, "TableImportSource", cbSource.SelectedIndex);
        }

        /// <summary>Shows the controls the source uses: the file or folder box and browse button, the class filters, the API options.</summary>
        private void cbSource_SelectedIndexChanged(object sender, EventArgs e)
        {
            int source = cbSource.SelectedIndex;
            // isFile covers every source but Database, which reads from the connection; isApi
            // covers JSON and Swagger, whose imports have API options.
            bool isFile = source != _sourceDatabase;
            bool isApi = source == _sourceJson || source == _sourceSwagger;
            btBrowseForFile.Visible = isFile;
            // txFilterShemaOwner is the schema owner for Database and the path for the other
            // sources, so only its label changes.
            lbFilterSchemaOwner.Text = source == _sourceDatabase ? "Schema Owner" : source == _sourceJson ? "JSON Folder" : "File";
            lbFilterClassName.Visible = cbFilterClassName.Visible = source != _sourceDatabase;
            lbFilterClassName.Text = source == _sourceXsd ? "Root Path (eg /xsd:schema)" : "Filter Class Name";
            lbFilterRemoveClassName.Visible = txFilterRootClassName.Visible = source == _sourceXsd;
            gpSwaggerMethods.Visible = source == _sourceSwagger;
            gpApi.Visible = isApi;
            ckApiSystemObjectsCreate.Visible = isApi;
            lbSuperFieldSet.Visible = txSuperFieldSet.Visible = isApi;
            gpMofifiySchemaSql.Visible = source == _sourceDatabase;
            tvImportObjects.Nodes.Clear();
            btOK.Enabled = false;
        }

        private void btBrowseForFile_Click(object sender, EventArgs e)
        {
            // The JSON source needs a folder, seeded from the current text; the other file sources
            // use the file dialog.
            if (cbSource.SelectedIndex == _sourceJson)
            {
                folderBrowserDialog1.SelectedPath = txFilterShemaOwner.Text;
                if (folderBrowserDialog1.ShowDialog() == DialogResult.OK) txFilterShemaOwner.Text = folderBrowserDialog1.SelectedPath;
                return;
            }
            // Index 1 filters .xsd; the only other source reaching here is Swagger, which filters
            // .json and .yaml.
            openFileDialog.Filter = cbSource.SelectedIndex == _sourceXsd ? "XML Schema (*.xsd)|*.xsd|All files (*.*)|*.*" : "OpenAPI (*.json;*.yaml)|*.json;*.yaml|All files (*.*)|*.*";
            if (openFileDialog.ShowDialog() == DialogResult.OK) txFilterShemaOwner.Text = openFileDialog.FileName;
        }

        /// <summary>A changed filter leaves the tables listed out of date: they are read again by Get Tables.</summary>
        private void cbFilterClassName_SelectedIndexChanged(object sender, EventArgs e) { _ListOutOfDate(); }

        private void txFilterShemaOwner_TextChanged(object sender, EventArgs e) { _ListOutOfDate(); }

        private void txFilterTables_TextChanged(object sender, EventArgs e) { _ListOutOfDate(); }

        private void _ListOutOfDate()
        {
            // Text and filter changes made while code fills the tree must not wipe it.
            if (_displayMode) return;
            tvImportObjects.Nodes.Clear();
            btOK.Enabled = false;
        }

        private void ckMergeNewFieldsIntoFolder_CheckedChanged(object sender, EventArgs e)
        {
            txNewFieldsIntoFolder.Enabled = ckMergeNewFieldsIntoFolder.Checked;
        }

        private void btGetTables_Click(object sender, EventArgs e)
        {
            // The prefix is read when tables are got, so a later edit has no effect until Get
            // Tables is pressed again.
            _modulePrefixCode = txModulePrefix.Text.Trim();
            switch (cbSource.SelectedIndex)
            {
                case _sourceXsd: ImportXSD(); break;
                case _sourceJson: ImportJsonFolder(); break;
                case _sourceSwagger: ImportSwaggerOpenAPI(); break;
                default: _ImportDatabaseTables(); break;
            }
        }

        /// <summary>The tables and views of the product's database, matching the schema and table filters, grouped by schema.</summary>
        private void _ImportDatabaseTables()
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                // The flag stays raised through the fill so the Checked values set below do not
                // cascade in tvImportObjects_AfterCheck.
                _displayMode = true;
                tvImportObjects.BeginUpdate();
                tvImportObjects.Nodes.Clear();
                galrarix.Schema.Import.Tables import = new galrarix.Schema.Import.Tables();
                // Only tables and views are read here; their fields come later from
                // _DatabaseFieldsRead.
                _tableList = import.Read(_connDetails, _importSqlTables, txFilterShemaOwner.Text.Trim(), txFilterTables.Text.Trim(), ckCodePathBaseOnSqlColumnName.Checked);
                _tableList.parent = _productItem;
                // The module prefix is prepended to every code: prefix HR and code Employee give
                // HREmployee.
                foreach (galrarix.Schema.Table.Item ti in _tableList.items) ti.code = _modulePrefixCode + ti.code;
                import.CompareForDuplicates(_productItem.table, _tableList, ckMerge.Checked);
                TreeNode schemaNode = null;
                foreach (galrarix.Schema.Table.Item ti in _tableList.items)
                {
                    // A new schema node starts whenever the schema differs from the previous
                    // table's, so the grouping relies on the list arriving ordered by schema; a
                    // schema seen again later gets a second node.
                    if (schemaNode == null || schemaNode.Text != ti.sql.orginal.schema)
                    {
                        schemaNode = tvImportObjects.Nodes.Add(ti.sql.orginal.schema);
                        galrarix.Windows.Library.TreeView.NodeIconSet(schemaNode, "FolderClosed");
                        schemaNode.Checked = true;
                    }
                    TreeNode tn = schemaNode.Nodes.Add(ti.sql.name + "  /  " + ti.code + "  /  " + ti.description.xntext);
                    galrarix.Windows.Library.TreeView.NodeIconSet(tn, ti.category == galrarix.Schema.Table.Category.View ? "View" : "Table");
                    // Tables the product has already start unchecked and red, as in the other sources.
                    tn.Checked = ti.processStatus != galrarix.Schema.ProcessStatus.None;
                    if (!tn.Checked) tn.ForeColor = System.Drawing.Color.Red;
                    tn.Tag = ti;
                    tn.Nodes.Add("");   // the fields are read when the table is opened
                }
                // OK is enabled only when at least one schema node was made, and the first schema
                // is opened.
                btOK.Enabled = tvImportObjects.Nodes.Count > 0;
                if (tvImportObjects.Nodes.Count > 0) tvImportObjects.Nodes[0].Expand();
            }
            catch (Exception ex)
            {
                // Errors are shown with the class and method name; the finally block always ends
                // the update, lowers the flag and restores the cursor.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                tvImportObjects.EndUpdate();
                _displayMode = false;
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>Reads a database table's fields once (a table from the database has none until then).</summary>
        private void _DatabaseFieldsRead(galrarix.Schema.Table.Item ti)
        {
            // Only database tables are read, and only while they have no fields, so a table whose
            // read returns none is read again on the next call.
            if (cbSource.SelectedIndex != _sourceDatabase || ti.field.items.Count > 0) return;
            galrarix.Schema.Field.List fields = new galrarix.Schema.Import.Fields().Read(_connDetails, _importSqlFields, ti.sql.orginal.schema, ti.sql.orginal.name, ckCodePathBaseOnSqlColumnName.Checked);
            foreach (galrarix.Schema.Field.Item fi in fields.items)
            {
                ti.field.Add(fi);
                ti.field.hierarchy.Add(fi, ti);
            }
        }

        private void tvImportObjects_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            galrarix.Schema.Table.Item ti = e.Node.Tag as galrarix.Schema.Table.Item;
            // Returns for nodes that are not tables and for tables whose first child carries a
            // Tag; the empty placeholder added with the table has no Tag, so the first expansion
            // goes on.
            if (ti == null || (e.Node.Nodes.Count > 0 && e.Node.Nodes[0].Tag != null)) return;
            this.Cursor = Cursors.WaitCursor;
            _DatabaseFieldsRead(ti);
            // The flag keeps the checks set while the fields are displayed from cascading.
            _displayMode = true;
            SchemaFieldsDisplay(e.Node, ti, _includeJoins);
            _displayMode = false;
            this.Cursor = Cursors.Default;
        }

        private void tvImportObjects_AfterExpand(object sender, TreeViewEventArgs e) { galrarix.Windows.Library.TreeView._AfterExpand(sender, e); }

        private void tvImportObjects_AfterCollapse(object sender, TreeViewEventArgs e) { galrarix.Windows.Library.TreeView._AfterCollapse(sender, e); }

        /// <summary>Checking a schema or table checks what is under it.</summary>
        private void tvImportObjects_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Setting Checked in _CheckAll raises AfterCheck again for every node; the flag makes
            // those nested calls return, so only the node the user changed drives the cascade.
            if (_displayMode) return;
            _displayMode = true;
            _CheckAll(e.Node.Nodes, e.Node.Checked);
            _displayMode = false;
        }

        private void _CheckAll(TreeNodeCollection nodes, bool check)
        {
            // Sets every node below, at any depth, to the same state.
            foreach (TreeNode node in nodes) { node.Checked = check; _CheckAll(node.Nodes, check); }
        }

        /// <summary>The status line names the table or field selected.</summary>
        private void tvImportObjects_AfterSelect(object sender, TreeViewEventArgs e)
        {
            galrarix.Schema.Table.Item ti = e.Node.Tag as galrarix.Schema.Table.Item;
            galrarix.Schema.Field.Item fi = e.Node.Tag as galrarix.Schema.Field.Item;
            // A table shows as SQL name and code, a field as SQL name and original data type; any
            // other node, such as a schema, empties and hides the status line.
            lbStatus.Text = ti != null ? ti.sql.name + " (" + ti.code + ")" : fi != null ? fi.sql.name + " " + fi.sql.orginal.dataType : "";
            lbStatus.Visible = lbStatus.Text.Length > 0;
        }

        private void btSelectAll_Click(object sender, EventArgs e) { _CheckAll(tvImportObjects.Nodes, true); }

        private void btDeSelectAll_Click(object sender, EventArgs e) { _CheckAll(tvImportObjects.Nodes, false); }

        /// <summary>The catalogue scripts the database source runs: the platform's own until edited here.</summary>
        private void btGetTableSchemaSQL_Click(object sender, EventArgs e) { _SchemaSqlEdit("Tables and Views", "SchemaImportTables-", ref _importSqlTables); }

        private void btGetFieldSchemaSQL_Click(object sender, EventArgs e) { _SchemaSqlEdit("Fields", "SchemaImportFields-", ref _importSqlFields); }

        private void btGetKeysSchemaSQL_Click(object sender, EventArgs e) { _SchemaSqlEdit("Keys", "SchemaImportForeignKeys-", ref _importSqlKeys); }

        /// <summary>
        /// An empty script is seeded from the embedded resource named by the prefix, the
        /// connection's platform and .sql; a missing resource leaves it empty. Only OK writes the
        /// edited text back through ref, so Cancel keeps the earlier value.
        /// </summary>
        private void _SchemaSqlEdit(string title, string resource, ref string sql)
        {
            string text = sql;
            if (text.Length == 0)
            {
                try { text = galrarix.Library.Resources.GetText(resource + _connDetails.platformToString() + ".sql"); }
                catch { text = ""; }
            }
            Misc.EditText edit = new Misc.EditText(title + " SQL", text);
            if (edit.ShowDialog() == DialogResult.OK) sql = edit._buffer;
        }

        /// <summary>The join the foreign keys' join fields start with.</summary>
        private void btGetJoinSQL_Click(object sender, EventArgs e)
        {
            Misc.EditText edit = new Misc.EditText("Join Clause", _importJoinSql);
            if (edit.ShowDialog() == DialogResult.OK) _importJoinSql = edit._buffer.Trim();
        }

        private void btHelp_Click(object sender, EventArgs e)
        {
            galrarix.Library.Help.Execute(galrarix.Library.Help.Category.Studio, "tableimport");
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>Merges the checked tables into the product; from a database with their fields and the joins of their foreign keys.</summary>
        private void btOK_Click(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                // The checked table nodes, in tree order, are gathered into a new list parented to
                // the product.
                galrarix.Schema.Table.List selected = new galrarix.Schema.Table.List();
                selected.parent = _productItem;
                _CheckedTables(tvImportObjects.Nodes, selected);
                // With nothing checked the dialog stays open; the finally block still restores the
                // cursor.
                if (selected.items.Count == 0) { MessageBox.Show("No tables are selected.", this.Text); return; }
                galrarix.Schema.ForeignKey.List keys = new galrarix.Schema.ForeignKey.List();
                if (cbSource.SelectedIndex == _sourceDatabase)
                {
                    // Tables never expanded get their fields now; foreign keys are read only for
                    // the database source, so other sources merge with an empty key list.
                    foreach (galrarix.Schema.Table.Item ti in selected.items) _DatabaseFieldsRead(ti);
                    keys = new galrarix.Schema.Import.ForeignKeys().Read(_connDetails, _importSqlKeys);
                }
                // The new-fields folder is passed only when its checkbox is ticked; otherwise an
                // empty name is sent.
                new galrarix.Schema.Import.Tables().MergeIntoProduct(_productItem, _importJoinSql, selected, keys, ckMerge.Checked, txTableHideCondition.Text.Trim(), txFieldHideCondition.Text.Trim(),
                                                                     ckMergeNewFieldsIntoFolder.Checked ? txNewFieldsIntoFolder.Text.Trim() : "");
                // The API objects are created after the merge, and only for a source that shows
                // the checkbox, JSON or Swagger.
                if (ckApiSystemObjectsCreate.Visible && ckApiSystemObjectsCreate.Checked) ImportReportPackAPI();
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void _CheckedTables(TreeNodeCollection nodes, galrarix.Schema.Table.List selected)
        {
            foreach (TreeNode node in nodes)
            {
                galrarix.Schema.Table.Item ti = node.Tag as galrarix.Schema.Table.Item;
                // A table node is added if checked and its children, the fields, are not visited;
                // any other node, such as a schema, is searched further down.
                if (ti != null) { if (node.Checked) selected.items.Add(ti); continue; }
                _CheckedTables(node.Nodes, selected);
            }
        }
    }
}
