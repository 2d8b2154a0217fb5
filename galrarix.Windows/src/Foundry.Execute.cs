/*
 * Runs the product build and supports the Tables and Fields tabs of the Foundry form. The Execute
 * button validates the product, clears the Logging tab, opens a database connection through
 * FoundryConnectionOpen, then runs the build steps in order: dependency order, data model,
 * database, data load, report pack, Excel workbook and resources. Any failed step stops the build,
 * and the shared connection in _conn is always closed at the end. The SQL, query, date and
 * database-name pickers write their result back into the selected table or field and set
 * _saveRequired. The permission and audit helpers add tables, fields, processes and generated SQL
 * to _foundryItem while the data model is being built.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using galrarix.Schema.Foundry;

namespace galrarix.Windows
{
    // Product build (Execute) and its connection, the SQL and query editors of the Tables and Fields tabs,
    // the database name pickers, templates, and the permission and audit parts of the data model build.
    public partial class Foundry : Form
    {
        // ========================================================================================
        //EXECUTE
        // ========================================================================================

        /// <summary>
        /// Builds the product: data model (its file in the metadata folder), database and its SQL file,
        /// data load, report pack, Excel workbook and resources. Each step logs to the Logging tab.
        /// </summary>
        private void btProductExcute_Click(object sender, EventArgs e)
        {
            // Any exception below is shown and logged as an Error row, so the build ends with a
            // log entry instead of an unhandled crash.
            try
            {
                // ProductCheck validates the product first; when it fails, the Logging tab and its
                // counters are left as they were.
                if (!ProductCheck(false)) return;
                // Resets the log and its error counter for this run. The _logLast fields hold the
                // previous entry, so clearing them keeps the first entry of this run from being
                // treated as a repeat.
                lvLogging.Items.Clear();
                _loggingErrors = 0;
                lbLoggingErrors.Text = _loggingErrorsLabel + "0";
                _logLastTask = _logLastCode = _logLastDesc = "";
                tcMain.SelectedTab = tabLogging;
                Cursor = Cursors.WaitCursor;
                // Lets the form paint the Logging tab and the wait cursor before the long build
                // takes over the UI thread.
                Application.DoEvents();

                // A missing or failed connection does not stop the build. It only logs a warning,
                // and the later steps then write files without touching a database.
                FoundryConnectionOpen(true);
                // Each step returns false to stop. Dependency order comes first, then the data
                // model, whose Product.Item pi feeds the database, data load and report pack
                // steps.
                if (!ProductCreateDependencyOrder()) return;
                if (!ProductCreateDatamodel(out galrarix.Schema.Product.Item pi) || pi == null)
                {
                    // A null data model counts as failure even when the call itself returned true.
                    DisplayLogAdd("Datamodel", _foundryItem.code, "Stopped", "Error");
                    return;
                }
                if (!ProductCreateDatabase(pi)) return;
                if (!ProductCreateDataLoad(pi)) return;

                // Builds the report pack's attribute string from the product's switches, leaving
                // out any that are off or empty. For example, publisherImport set and themeMode
                // "Dark" give "<Publisher><Theme:Dark/>".
                string attributes = (_foundryItem.publisherImport ? "<Publisher>" : "") + (_foundryItem.allowQueryBuilder ? "<AllowQueryBuilder>" : "")
                    + (_foundryItem.iconShowPdf ? "<ShowPdf/>" : "") + (_foundryItem.iconShowExcel ? "<ShowExcel/>" : "") + (_foundryItem.showInfo ? "<ShowInfo/>" : "")
                    + (_foundryItem.themeMode.Length > 0 ? "<Theme:" + _foundryItem.themeMode + "/>" : "")
                    + (_foundryItem.newRecordUrlParams.Length > 0 ? "<NewRecordUrlParams:" + _foundryItem.newRecordUrlParams + "/>" : "");
                // An empty title falls back to the description.
                string title = _foundryItem.title.Length > 0 ? _foundryItem.title : _foundryItem.description;
                // The report pack is built from the data model. A published list is only handed on
                // when creation succeeded and the list has at least one report.
                if (galrarix.Library.Publisher.ProductCreateReportPack(pi, _foundryItem.version, pi.code, title, _foundryItem.author, _foundryItem.urlDefaultReport, "", attributes, null, false, _foundryItem.iconShowInMenu, _foundryItem.resources, out galrarix.Query.Publish.List pubList)
                    && pubList.items.Count > 0)
                {
                    ProductCreatePublishedReportPack(pubList);
                }
                // The workbook is written as <code>.xlsx in the folder ProductFilePath(true)
                // returns.
                ProductExcelWorkbookReportPack(ProductFilePath(true) + pi.code + ".xlsx", pi.code);

                // Joins the unique codes of the published reports, for example "[A][B]". Each
                // resource export receives this list, and it stays empty when no list came back.
                string pubListBuf = "";
                if (pubList != null) foreach (var pub in pubList.items) pubListBuf += "[" + pub.codeUnique + "]";
                foreach (ResourceItem ri in _foundryItem.resources.items)
                {
                    ResourceExportItem(pubListBuf, ri);
                    // A non-empty status on a resource after its export is reported as a warning.
                    // The loop goes on with the next resource.
                    if (ri.status.Length > 0) DisplayLogAdd("Resources", ri.code, ri.status, "Warning");
                }
                DisplayLogAdd("Foundry", _foundryItem.code, "Complete", "Info");
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                DisplayLogAdd("Foundry", _foundryItem.code, "Runtime error " + ex.Message, "Error");
            }
            finally
            {
                // Runs on every exit path, including early returns and errors. A failing close is
                // swallowed so that the cursor is always restored.
                if (_conn != null)
                {
                    try { Access.ConnectionClose(_conn); } catch { }
                    _conn = null;
                }
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// The connection the build runs through: the product of the same code when the local core has it
        /// (it is then rebuilt in place), else the System product, whose primary connection reaches the
        /// database server. Without an open connection the build only writes files; for the build
        /// (sqlServerOnly) that is also so when the connection is not SQL Server's, whose scripts it writes.
        /// </summary>
        private void FoundryConnectionOpen(bool sqlServerOnly)
        {
            // Both fields are reset first, so an early return always leaves the build with no
            // connection and no product.
            _conn = null;
            _connPi = null;
            var products = _gateway.coreLocal.product;
            // FindCode looks for the product's own code in the local core and falls back to the
            // System product when it is not there.
            if (!products.FindCode(_foundryItem.code, out _connPi)) products.FindCode("System", out _connPi);
            if (_connPi == null)
            {
                // Without either product there is nothing to connect through, so the build goes on
                // files only.
                DisplayLogAdd("Connection", _foundryItem.code, "No product to connect through", "Error");
                return;
            }
            var primary = _connPi.connectionTemplate.GetPrimaryConnection();
            // Only the Execute build asks for SQL Server. The name pickers pass false and accept
            // any platform.
            if (sqlServerOnly && primary.platform != galrarix.Connection.Platform.MsSQL)
            {
                // The database scripts the build writes are SQL Server's (see ProductCreateDatabase).
                DisplayLogAdd("Connection", _connPi.code, "The database scripts are for SQL Server, this connection is " + primary.platform + ": files only", "Warning");
                return;
            }
            try
            {
                // The primary connection's details create the platform's connection instance,
                // which is then opened. A failure at either point drops to the catch.
                _conn = new galrarix.Connection.ItemDetails(primary).CreateInstance();
                Access.Open(_conn);
                DisplayLogAdd("Connection", _connPi.code, "Open", "Info");
            }
            catch (Exception ex)
            {
                // _conn may already hold an instance that failed to open, so it is cleared to keep
                // later steps in files-only mode.
                _conn = null;
                DisplayLogAdd("Connection", _connPi.code, "Database not reached, files only: " + ex.Message, "Warning");
            }
        }

        // ========================================================================================
        //SQL AND QUERY EDITORS
        // ========================================================================================

        /// <summary>
        /// Edits one SQL text in the SQL editor. Blank text clears the value and whitens the button, other
        /// text turns it green. withProduct hands the editor a sample build of the product for its references.
        /// </summary>
        private bool FoundrySqlEdit(Button button, ref string value, bool withProduct)
        {
            // The stored text is groomed for a TextBox's line breaks before it goes into the
            // editor.
            var parm = new galrarix.Windows.Property.Grid.TypeEditorSqlParms(galrarix.Library.Strings.GroomCrLfForTextBox(value));
            if (withProduct)
            {
                // Silent mode keeps this sample data model build out of the Logging tab. The
                // finally restores logging even when the build throws.
                _logSilentMode = true;
                try { ProductCreateDatamodel(out parm.productItem); }
                finally { _logSilentMode = false; }
                // When the sample build fails, the editor still gets an empty product, never a
                // null one.
                if (parm.productItem == null) parm.productItem = new galrarix.Schema.Product.Item();
                parm.showControlTagHelp = true;
            }
            var editSql = new Studio.EditSql(_localization);
            editSql._showReferenceButton = withProduct;
            // On cancel the method returns false and leaves value and the button untouched.
            if (!editSql.Display(button.Text, galrarix.Windows.UserControls.EditSql.Category.Sql, parm)) return false;
            // Text that is only white space counts as blank. For example, "  \r\n" is stored as ""
            // and the button turns white.
            bool blank = galrarix.Library.Strings.GroomWhiteSpace(parm.sqlCommand).Trim().Length == 0;
            value = blank ? "" : parm.sqlCommand;
            button.BackColor = blank ? Color.White : Color.PaleGreen;
            _saveRequired = true;
            return true;
        }

        /// <summary>
        /// Shared by the six table SQL buttons: get reads one SQL property of the selected table
        /// and set writes it back, and set only runs when the editor was confirmed.
        /// </summary>
        private void TableSqlEdit(Button button, Func<Table, string> get, Action<Table, string> set)
        {
            // Skipped while the table panel is being filled (_displayTable) or when no table row
            // is selected.
            if (_displayTable || _tableViewItem == null) return;
            try
            {
                string value = get(_tableItem);
                if (FoundrySqlEdit(button, ref value, true)) set(_tableItem, value);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Each handler passes its own button, so the colour change lands on the button that was
        /// clicked.
        /// </summary>
        private void btTableDesignSqlJoin_Click(object sender, EventArgs e) { TableSqlEdit(btTableDesignSqlJoin, t => t.sqlJoin, (t, v) => t.sqlJoin = v); }
        private void btTableDesignSqlWhere_Click(object sender, EventArgs e) { TableSqlEdit(btTableDesignSqlWhere, t => t.sqlWhere, (t, v) => t.sqlWhere = v); }
        private void btTableDesignEditWritebackSQL_Click(object sender, EventArgs e) { TableSqlEdit(btTableDesignEditWritebackSQL, t => t.sqlWritebackRecords, (t, v) => t.sqlWritebackRecords = v); }
        private void btTableDesignEditWritebackPreProcessSQL_Click(object sender, EventArgs e) { TableSqlEdit(btTableDesignEditWritebackPreProcessSQL, t => t.sqlWritebackPreProcess, (t, v) => t.sqlWritebackPreProcess = v); }
        private void btTableDesignEditWritebackPostProcessSQL_Click(object sender, EventArgs e) { TableSqlEdit(btTableDesignEditWritebackPostProcessSQL, t => t.sqlWritebackPostProcess, (t, v) => t.sqlWritebackPostProcess = v); }
        private void btTableDesignEditWritebackDeleteSQL_Click(object sender, EventArgs e) { TableSqlEdit(btTableDesignEditWritebackDeleteSQL, t => t.sqlWritebackDelete, (t, v) => t.sqlWritebackDelete = v); }

        private void btProductCustomSQL_Click(object sender, EventArgs e)
        {
            try
            {
                // The product's custom SQL is edited without a sample product, so the editor shows
                // no reference button.
                string value = _foundryItem.customSQL;
                if (FoundrySqlEdit(btProductCustomSQL, ref value, false)) _foundryItem.customSQL = value;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>The join field's own SQL join, used instead of the column pairs when set.</summary>
        private void btFieldJoinCustomSQL_Click(object sender, EventArgs e)
        {
            // Skipped while the field panel is being filled or when no field row is selected.
            if (_displayField || _fieldViewItem == null) return;
            try
            {
                string value = _fieldItem.sql.joinCustomSql;
                if (FoundrySqlEdit(btFieldJoinCustomSQL, ref value, true))
                {
                    _fieldItem.sql.joinCustomSql = value;
                    // Redraws the field's list row so it shows the new join value.
                    DisplayFieldRow(_fieldViewItem, _fieldItem);
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>The seed query of the selected table (the rows its data load takes), in the query builder.</summary>
        private void btEditQuery_Click(object sender, EventArgs e)
        {
            if (_tableItem == null) return;
            try
            {
                // A table without a seed query starts from a new Detail query for this service.
                var queryItem = _tableItem.queryItem ?? new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, _serviceCode, "", "");
                using (var queryMain = new Query.QueryMain(_gateway, _userSessionID, queryItem))
                {
                    // A cancelled dialog leaves the table's query and the save flag unchanged.
                    if (queryMain.ShowDialog(this) != DialogResult.OK) return;
                    // The dialog's query replaces the table's, and the dialog is disposed after
                    // that.
                    _tableItem.queryItem = queryMain._queryItem;
                }
                _saveRequired = true;
                // The list row is refreshed only when the table is shown in the list.
                if (_tableViewItem != null) DisplayTableRow(_tableViewItem, _tableItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// The Fields tab's button edits the same selected table's query.
        /// </summary>
        private void btFieldsEditQuery_Click(object sender, EventArgs e) { btEditQuery_Click(sender, e); }

        /// <summary>The valid range of the field's values, picked as dates.</summary>
        private void btFieldValidFrom_Click(object sender, EventArgs e)
        {
            if (_fieldItem == null) return;
            try
            {
                // Both text boxes seed the date picker, and both are rewritten from its result
                // only when it is confirmed.
                string from = txFieldValidFrom.Text, to = txFieldValidTo.Text;
                if (!new Lookup.Date(_localization, false).Display(ref from, ref to, false)) return;
                txFieldValidFrom.Text = from;
                txFieldValidTo.Text = to;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        // ========================================================================================
        //DATABASE NAMES
        // ========================================================================================

        /// <summary>
        /// Names from the database the build connects to (information_schema, which SQL Server, MySQL and
        /// PostgreSQL share), picked in a list; the pick goes to the text box.
        /// </summary>
        private void DatabaseNamePick(TextBox target, string title, string sql, string tableName)
        {
            // A list is only shown when a connection opened. With no connection the method returns
            // silently, and the reason is already in the Logging tab.
            var items = new List<Lookup.Item>();
            // Passing false accepts a connection on any platform, since information_schema exists
            // on all three.
            FoundryConnectionOpen(false);
            if (_conn == null) return;
            try
            {
                var command = Access.ParameterStart(_conn);
                // The table name goes in as the @table parameter instead of being pasted into the
                // SQL.
                if (tableName != null) Access.ParameterAdd(command, "@table", "", tableName);
                using (var reader = Access.DataReaderOpen(command, sql))
                {
                    while (reader.Read()) items.Add(new Lookup.Item(reader.GetValue(0).ToString(), reader.GetValue(0).ToString(), "Table", null));
                }
            }
            finally
            {
                // The finally closes the connection even when the query fails. _conn is cleared so
                // the next build opens its own connection.
                Access.ConnectionClose(_conn);
                _conn = null;
            }
            // The text box's current name is preselected in the list, matched without regard to
            // case.
            Lookup.Item current = items.Find(i => i.code.Equals(target.Text, StringComparison.OrdinalIgnoreCase));
            var list = new Lookup.List(title, items, current, Lookup.List.Mode.CheckList, _localization);
            list._singleSelect = true;
            // Only a confirmed pick with a current item replaces the text box.
            if (list.ShowDialog(this) == DialogResult.OK && list._currentItem != null) target.Text = list._currentItem.code;
        }

        private void btTableSQLNameLookup_Click(object sender, EventArgs e)
        {
            if (_tableItem == null) return;
            try
            {
                // Lists every table name the connection can see, in name order.
                DatabaseNamePick(txTableSQLName, lbTableSQLName.Text, "select table_name from information_schema.tables order by table_name", null);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btFieldSqlColumnNameLookup_Click(object sender, EventArgs e)
        {
            if (_tableItem == null || _fieldItem == null) return;
            try
            {
                // The SQL table name, or the table code when it is empty, is stripped of brackets
                // and quotes because information_schema holds bare names. For example, "[Orders]"
                // becomes "Orders".
                string tableName = (_tableItem.sqlTableName.Length > 0 ? _tableItem.sqlTableName : _tableItem.code).Replace("[", "").Replace("]", "").Replace("\"", "");
                DatabaseNamePick(txFieldSqlColumnName, lbFieldSqlColName.Text, "select column_name from information_schema.columns where table_name = @table order by ordinal_position", tableName);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        // ========================================================================================
        //TEMPLATES
        // ========================================================================================

        /// <summary>Starts a new product from one of the items of a Foundry template list file.</summary>
        private void btTemplates_Click(object sender, EventArgs e)
        {
            try
            {
                // Pending changes are saved only on Yes. On No they are dropped when the template
                // replaces the product.
                if (_saveRequired && MessageBox.Show(LanguageTextGet("DataSaveConfirmBeforeContinue"), LanguageTextGet("DataSave"), MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // Switching to a template is cancelled when the current product fails its
                    // check or its save.
                    if (!ProductCheck(false) || !ProductSave()) return;
                }
                galrarix.Schema.Foundry.List templates;
                using (var dialog = new OpenFileDialog())
                {
                    dialog.Filter = "Foundry (*.xml)|*.xml|*.*|*.*";
                    if (dialog.ShowDialog(this) != DialogResult.OK) return;
                    // The chosen file is read as a Foundry template list.
                    templates = (galrarix.Schema.Foundry.List)galrarix.Library.Serialize.XmlFileRead(dialog.FileName, typeof(galrarix.Schema.Foundry.List));
                }
                var items = new List<Lookup.Item>();
                // Each lookup item carries its template in its tag, so the pick can be taken over
                // directly.
                foreach (Item template in templates.items) items.Add(new Lookup.Item(template.code, template.description, "Factory", template));
                var list = new Lookup.List(btTemplates.Text.Replace("&", ""), items, null, Lookup.List.Mode.CheckList, _localization);
                list._singleSelect = true;
                if (list.ShowDialog(this) != DialogResult.OK || list._currentItem == null) return;
                // The picked template becomes the product being edited.
                _foundryItem = (Item)list._currentItem.tag;
                // A new ID keeps the new product apart from the template and from any product
                // built from it earlier.
                _foundryItem.ID = Guid.NewGuid();
                // The new product has no file yet, and _newMode marks it as new.
                _currentFileName = "";
                _newMode = true;
                // These selections point into the previous product, so they are cleared before
                // DisplayAll refills the form.
                _tableItem = null;
                _fieldItem = null;
                _valueList = null;
                _resourceItem = null;
                DisplayAll();
                // The product has been built from a template but never saved, so it is marked as
                // changed.
                _saveRequired = true;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        // ========================================================================================
        //PERMISSIONS AND AUDIT (data model build)
        // ========================================================================================

        private Table FoundryPermissionsTableGet(string code, string description, string sqlTableName, string order)
        {
            // An existing table with this code is returned unchanged, so repeated builds never add
            // it twice.
            Table fdti = _foundryItem.TableFindCode(code);
            if (fdti != null) return fdti;
            fdti = new Table();
            fdti.code = code;
            fdti.category = TableCategory.Permissions;
            fdti.description = LanguageTextGet("SecurityPermissions") + " - " + description;
            fdti.folderName = LanguageTextGet("SecurityPermissions");
            // Permission tables get no data load, and all of them sit in the Security Permissions
            // folder.
            fdti.loadData = false;
            fdti.sqlTableName = sqlTableName;
            fdti.order = order;
            _foundryItem.tables.Add(fdti);
            return fdti;
        }

        /// <summary>The Perm_UserName column and its join, by user name, to the site setup users.</summary>
        private void FoundryPermissionsUserNameAdd(Table fdti)
        {
            // The user name is required, its report filter defaults to <ALL>, and it is matched
            // against the site setup users.
            Field fdfi = new Field("Perm_UserName", "", LanguageTextGet("UserName"), galrarix.Schema.Field.CalDataType.String, 101);
            fdfi.sql.isNullable = false;
            fdfi.filter.defaultValue1 = "<ALL>";
            fdfi.filter.isReportFilter = true;
            fdti.fields.Add(fdfi);
            // The join field has no name or data type of its own. It only carries the join to the
            // site setup users table.
            Field fdfiJoin = new Field("", "", "{_Join.Table.Description}", galrarix.Schema.Field.CalDataType.None, 0);
            fdfiJoin.category = galrarix.Schema.Field.Category.Field.ToString();
            fdfiJoin.sql.isJoin = true;
            // Getting the table's ID also adds the site setup users table to the product when it
            // is missing, so a user name join never points at a missing table.
            fdfiJoin.join.TableID = FoundryPermissionsTablesUserSiteSetupAdd().ID;
            // Both sides are uppercased and given the database's default collation, so the match
            // ignores case and mixed column collations cannot clash.
            fdfiJoin.sql.joinCustomSql = "LEFT OUTER JOIN {_Join.Table.SQL.Name} {_Join.Alias} ON upper( {_Join.Alias}.[UserName] ) COLLATE DATABASE_DEFAULT = upper( {_Table.Alias}.[Perm_UserName] ) COLLATE DATABASE_DEFAULT ";
            fdti.fields.Add(fdfiJoin);
        }

        /// <summary>
        /// The site setup users (Permissions_UserSiteSetup): the user names every permission table joins to;
        /// the first field is the name, the lookup target of each Perm_UserName.
        /// </summary>
        public Table FoundryPermissionsTablesUserSiteSetupAdd()
        {
            // This check returns early, so the fields are added only once, when the table is first
            // created.
            Table fdti = _foundryItem.TableFindCode("Perm_UserSiteSetup");
            if (fdti != null) return fdti;
            fdti = FoundryPermissionsTableGet("Perm_UserSiteSetup", LanguageTextGet("Users"), "Permissions_UserSiteSetup", "010");
            // The users table is read only through the build, since writeback is off.
            fdti.writeback = false;
            Field fdfi = new Field("UserName", "", LanguageTextGet("UserName"), galrarix.Schema.Field.CalDataType.String, 101, true, false);
            fdfi.sql.isNullable = false;
            fdti.fields.Add(fdfi);
            fdti.fields.Add(new Field("Description", "", LanguageTextGet("Description"), galrarix.Schema.Field.CalDataType.String, 255));
            return fdti;
        }

        /// <summary>The user details (Permissions_UserDetails), one row per user name.</summary>
        public Table FoundryPermissionsTablesUserDetailsAdd()
        {
            Table fdti = _foundryItem.TableFindCode("Perm_UserDetails");
            if (fdti != null) return fdti;
            fdti = FoundryPermissionsTableGet("Perm_UserDetails", LanguageTextGet("UserDetails"), "Permissions_UserDetails", "012");
            FoundryPermissionsUserNameAdd(fdti);
            // FoundryPermissionsUserNameAdd has just added Perm_UserName as the first field of the
            // new table. Marking it unique keeps one row per user.
            fdti.fields[0].sql.isUnique = true;
            fdti.fields.Add(new Field("Perm_FullName", "", LanguageTextGet("Name"), galrarix.Schema.Field.CalDataType.String, 255));
            fdti.fields.Add(new Field("Perm_Email", "", LanguageTextGet("Email"), galrarix.Schema.Field.CalDataType.String, 255));
            return fdti;
        }

        /// <summary>
        /// The product's own user table (permissionsUserTableCode), which the permission build treats as the
        /// root of the permissions; null when none is named or found.
        /// </summary>
        public Table FoundryPermissionsTablesUserTableProcess(galrarix.Schema.Product.Item pi)
        {
            // A blank or all-space code means the product has no user table.
            if (_foundryItem.permissionsUserTableCode.Trim().Length == 0) return null;
            Table fdti = _foundryItem.TableFindCode(_foundryItem.permissionsUserTableCode.Trim());
            // A named table that is not found is only warned about, and the method returns null.
            if (fdti == null) DisplayLogAdd("Permissions", _foundryItem.permissionsUserTableCode, "User table not found", "Warning");
            return fdti;
        }

        /// <summary>
        /// A table with permissions gets its permission table Perm_&lt;code&gt; (&lt;SQL name&gt;_Permissions): a lookup of
        /// the table's rows, the user name and the read, create, update, delete and active flags per user.
        /// True when the table has permissions.
        /// </summary>
        public bool FoundryPermissionsTablesCreate(Table ti)
        {
            // Tables that have permissions turned off, are disabled, or are permission tables
            // themselves (code starting "Perm_") get no permission table.
            if (!ti.permissions || !ti.enabled || ti.code.StartsWith("Perm_")) return false;
            // A permission table that already exists still counts, so the method returns true
            // without rebuilding it.
            if (_foundryItem.TableFindCode("Perm_" + ti.code) != null) return true;
            // Brackets are stripped from the SQL name before the suffix is added. For example,
            // "[Orders]" gives "Orders_Permissions".
            string sqlName = (ti.sqlTableName.Trim().Length > 0 ? ti.sqlTableName.Trim() : ti.code).Replace("[", "").Replace("]", "");
            Table fdti = FoundryPermissionsTableGet("Perm_" + ti.code, ti.description, sqlName + "_Permissions", "013");

            // The table's rows as a lookup field: the build gives it its _ID column joined to the table's Row_ID.
            Field key = ti.fields.Find(f => f.sql.isUnique && !f.sql.isIdentity && !f.sql.isJoin) ?? ti.FindFieldCode("Row_ID");
            // With no key, the lookup field is a String of length 50. Otherwise it takes the key's
            // data type and SQL length.
            Field fdfiSource = new Field(ti.code, "", ti.description, key == null ? galrarix.Schema.Field.CalDataType.String : key.dataType, key == null ? 50 : key.sql.length);
            fdfiSource.sql.isNullable = false;
            fdfiSource.join.TableID = ti.ID;
            if (key != null) fdfiSource.join.FieldID = key.ID;
            fdti.fields.Add(fdfiSource);
            FoundryPermissionsUserNameAdd(fdti);

            // All four access flags share one value list, whose ID this call returns.
            Guid plid = FoundryPermissionsValueListAddGet();
            // Each row holds the field code, the localization key for its label, and the default
            // used in Writeback filter mode: "Y" for read and "D" for the other three.
            string[,] access = { { "Perm_AccessRead", "ItemRead", "Y" }, { "Perm_AccessCreate", "ItemCreate", "D" }, { "Perm_AccessUpdate", "DataUpdate", "D" }, { "Perm_AccessDelete", "Delete", "D" } };
            for (int i = 0; i < access.GetLength(0); i++)
            {
                Field fdfi = new Field(access[i, 0], "", LanguageTextGet(access[i, 1]), galrarix.Schema.Field.CalDataType.String, 1);
                fdfi.comments = "<WritebackRadioList>";
                fdfi.sql.isNullable = false;
                // The flags are one character long, but each is stored as an integer column and
                // shown as a writeback radio list.
                fdfi.sql.sqlDataType = galrarix.Schema.Field.SqlDataType.Integer;
                fdfi.filter.isDropdown = true;
                fdfi.filter.isReportFilter = true;
                fdfi.filter.isSingleValuesOnly = true;
                // In Writeback filter mode the default is the row's third column; in every other
                // mode it is <ALL>.
                fdfi.filter.defaultValue1 = "##IF( {?Filter.Mode}=\"Writeback\" )" + access[i, 2] + "##ELSE<ALL>##ENDIF";
                fdfi.filter.valueListID = plid;
                fdti.fields.Add(fdfi);
            }
            Field fdfiActive = new Field("Perm_Active", "", LanguageTextGet("Active"), galrarix.Schema.Field.CalDataType.String, 1);
            fdfiActive.sql.isNullable = false;
            fdfiActive.sql.dataIsYesNo = true;
            // Active defaults to Y in Writeback mode and to <ALL> otherwise.
            fdfiActive.filter.defaultValue1 = "##IF( {?Filter.Mode}=\"Writeback\" )Y##ELSE<ALL>##ENDIF";
            fdti.fields.Add(fdfiActive);
            return true;
        }

        /// <summary>
        /// A table with audit on keeps a trail of its changes: before each writeback of a row, the row as it
        /// stood is copied to &lt;SQL name&gt;_Audit with the user and the time.
        /// </summary>
        public void ProductCreateDatamodelAuditTable(galrarix.Schema.Product.Item pi, galrarix.Schema.Table.Item ferTable, Table ti)
        {
            // Only real tables with audit on get a trail, and audit trail tables themselves are
            // skipped.
            if (!ti.audit || ti.category == TableCategory.AuditTrail || ferTable.category != galrarix.Schema.Table.Category.Table) return;
            string name = ferTable.sql.orginal.name.Replace("[", "").Replace("]", "").Replace("\"", "");
            // With no SQL name left after stripping, there is no table to copy, so nothing is
            // added.
            if (name.Length == 0) return;
            // An existing WritebackPre module is reused, so the audit step joins any pre-process
            // steps it already has. Only a new module is hooked to the table's writeback
            // pre-process event.
            galrarix.Schema.Process.Module pm = pi.processServerSide.modules.Find(m => m.code == ti.code + "WritebackPre");
            if (pm == null)
            {
                pm = new galrarix.Schema.Process.Module(galrarix.Schema.Process.Module.ModCategory.Custom, ti.code + "WritebackPre", "");
                pi.processServerSide.Add(pm);
                ferTable.writeback.onPreProcess = new galrarix.Schema.Process.Event(pm);
            }
            var pmi = new galrarix.Schema.Process.Item(galrarix.Schema.Process.Item.Category.SqlCommand, "Audit", "", pm);
            // For a row with Row_ID above zero, its current values are copied to <name>_Audit
            // before the writeback, after the user code and getdate().
            pmi.script = "if {/Row_ID} > 0\r\n insert into [" + name + "_Audit] select {_'User.Code'}, getdate(), * from [" + name + "] where [Row_ID] = {/Row_ID}\r\n";
            pm.hierarchy.Add(pmi);
            // Added to the generated SQL as its own GO batch. The where 1 = 0 clause creates
            // <name>_Audit with the table's columns but no rows, and only when the table does not
            // exist yet. The quote doubling keeps names such as O'Brien valid inside N'…'.
            _foundryItem.customGeneratedSQL += "\r\nGO\r\nif object_id(N'" + name.Replace("'", "''") + "_Audit') is null\r\n select cast('' as nvarchar(101)) as [Audit_UserName], getdate() as [Audit_Date], * into [" + name + "_Audit] from [" + name + "] where 1 = 0\r\nGO\r\n";
            DisplayLogAdd("Datamodel", ferTable.code, "Audit trail " + name + "_Audit", "Info", ti);
        }
    }
}
