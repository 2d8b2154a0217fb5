/*
 * Loads, shows, checks and saves the foundry product held in _foundryItem, and keeps the window
 * title and the unsaved flag in step with it. Foundry_Shown and btOpen_Click load a file through
 * ProductOpen, and DisplayAll then refreshes every tab and clears _saveRequired. The product tab
 * is not written back on each edit: ProductControlsRead copies it into the product before
 * ProductCheck validates it, and ProductSave writes the file. _displayMode stops the product text
 * handlers from marking the product unsaved while DisplayProduct fills the controls.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using galrarix.Schema.Foundry;

namespace galrarix.Windows
{
    // Product tab, opening and saving the foundry file, and the tab switch.
    public partial class Foundry : Form
    {
        /// <summary>Opens the file handed to the constructor, else starts a new product, and shows it.</summary>
        private void Foundry_Shown(object sender, EventArgs e)
        {
            // Runs only once per window, so later Shown events leave the loaded product alone.
            if (_shownDone) return;
            _shownDone = true;
            try
            {
                // A path is opened when it exists on disk or begins with "http" in any case, so a
                // URL is passed to SerializeFileRead as it stands. Anything else, including an
                // empty path, starts a new product.
                if (_openFile.Length > 0 && (File.Exists(_openFile) || _openFile.StartsWith("http", StringComparison.OrdinalIgnoreCase)))
                {
                    ProductOpen(_openFile);
                }
                else
                {
                    // A new product has no file name, so its first save goes through Save As.
                    _newMode = true;
                    _foundryItem = new Item();
                    DisplayAll();
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ProductOpen(string fileName)
        {
            _foundryItem = new Item().SerializeFileRead(fileName);
            // A product read from a URL gets no current file name, so saving it asks for a local
            // file.
            _currentFileName = fileName.StartsWith("http", StringComparison.OrdinalIgnoreCase) ? "" : fileName;
            _newMode = false;
            // Both remembered codes start as the loaded code; txProductCode_Leave compares the
            // database name against _productCodeOrginal.
            _orginalCode = _foundryItem.code;
            _productCodeOrginal = _foundryItem.code;
            // Selections from the previous product are dropped so that none of them points into
            // the old product.
            _tableItem = null;
            _fieldItem = null;
            _valueList = null;
            _resourceItem = null;
            DisplayAll();
        }

        /// <summary>Shows the whole product: product tab, tables, value lists, resources; nothing is unsaved after it.</summary>
        private void DisplayAll()
        {
            DisplayProduct();
            // Calls the side refresh handler directly, with a null sender and null arguments.
            btSideRefresh_Click(null, null);
            DisplayFieldsAll(Guid.Empty);
            DisplayValueListsAll(Guid.Empty);
            DisplayResourcesAll(Guid.Empty);
            // Keeps the title up to its first hyphen and appends the code. Example: "Foundry -
            // ABC" with code "XYZ" becomes "Foundry - XYZ", and an empty code leaves "Foundry".
            Text = Text.Split('-')[0].Trim() + (_foundryItem.code.Length > 0 ? " - " + _foundryItem.code : "");
            // Cleared last, after every Display call, so the filling done above never leaves the
            // product marked unsaved.
            _saveRequired = false;
        }

        private void DisplayProduct()
        {
            // Set while filling so that the product text and check handlers do not mark the
            // product unsaved. The finally block clears it even if setting a value throws.
            _displayMode = true;
            try
            {
                Item p = _foundryItem;
                txProductID.Text = p.ID.ToString();
                txProductCode.Text = p.code;
                txProductDescription.Text = p.description;
                txProductAuthor.Text = p.author;
                txProductComments.Text = galrarix.Library.Strings.GroomCrLfForTextBox(p.comments);
                txProductDatabaseName.Text = p.sqlDatabaseName;
                txProductOutputFolder.Text = p.outputFolder;
                txProductUrlDefaultReports.Text = p.urlDefaultReport;
                txProductURL.Text = p.branding.url;
                txProductCopyRight.Text = p.branding.copyRight;
                txVersionMajor.Text = p.version.major.ToString();
                txVersionMinor.Text = p.version.minor.ToString();
                txVersionRev.Text = p.version.build.ToString();
                ckProductPrefixTables.Checked = p.prefixTablesWithProductCode;
                ckProductPublisherImport.Checked = p.publisherImport;
                ckProductLocalConnection.Checked = p.localConnectionUse;
                ckProductIdentityModel.Checked = p.identityModel;
                ckProductServiceRestart.Checked = p.restartService;
                ckProductAutomaticAdjustments.Checked = p.automaticAdjustments;
                ckProductBreakOnFirstError.Checked = p.breakOnFirstError;
                ckProductConstraints.Checked = p.sqlConstraints;
                ckProductExcelWorkbook.Checked = p.excelWorkbook;
                ckProductPermissions.Checked = p.permissions;
                ckProductAllowQueryBuilder.Checked = p.allowQueryBuilder;
                ckProductClearHistory.Checked = p.clearHistory;
                ckProductDataCreateTest.Checked = p.createTestData;
                ckProductMenuIcons.Checked = p.iconShowInMenu;
                ckProductExcelIcons.Checked = p.iconShowExcel;
                ckProductPDFIcons.Checked = p.iconShowPdf;
                ckProductReportInfo.Checked = p.showInfo;
                ckProductFabricWarehouse.Checked = p.fabricWarehouseSql;
                ckProductLookupsShowActiveOnly.Checked = p.lookupsShowActiveOnly;
                txProductLookupsShowActiveOnly.Text = p.lookupsShowActiveColumn;
                // The menu filter and the new-record parameters have no flag of their own. Their
                // box is ticked when the text is non-empty, and ProductControlsRead stores an
                // empty text when the box is unticked.
                ckProductMenuFilterInHeader.Checked = p.menuFilterTable.Length > 0;
                txProductMenuFilterInHeader.Text = p.menuFilterTable;
                ckProductNewRecordParam.Checked = p.newRecordUrlParams.Length > 0;
                txProductNewRecordParam.Text = p.newRecordUrlParams;
                cbProductPermissionsUserTable.Items.Clear();
                // The user table box lists table codes, but its text is set from the stored code
                // even when no table has that code.
                foreach (Table t in p.tables) cbProductPermissionsUserTable.Items.Add(t.code);
                cbProductPermissionsUserTable.Text = p.permissionsUserTableCode;
                pcProductImage.Image = p.branding.splashScreen;
                pcProductIcon.Image = p.branding.icon == null ? null : p.branding.icon.ToBitmap();
                // A custom SQL button shows pale green when its SQL is non-blank and white
                // otherwise. The preprocess editor applies the same rule after an edit.
                btProductCustomSQL.BackColor = p.customSQL.Trim().Length > 0 ? System.Drawing.Color.PaleGreen : System.Drawing.Color.White;
                btProductCustomSQLPreprocess.BackColor = p.customSQLBefore.Trim().Length > 0 ? System.Drawing.Color.PaleGreen : System.Drawing.Color.White;
            }
            finally
            {
                _displayMode = false;
            }
        }

        /// <summary>Writes the product tab back into the product (the product controls are read here, not on each change).</summary>
        private void ProductControlsRead()
        {
            Item p = _foundryItem;
            // The code is groomed for invalid characters here as well as when the box is left, so
            // a code typed without leaving the box is still groomed. Comments are kept untrimmed,
            // unlike the other texts.
            p.code = galrarix.Library.Strings.CodeGroomForInvalidChars(txProductCode.Text.Trim());
            p.description = txProductDescription.Text.Trim();
            p.author = txProductAuthor.Text.Trim();
            p.comments = txProductComments.Text;
            p.sqlDatabaseName = txProductDatabaseName.Text.Trim();
            p.outputFolder = txProductOutputFolder.Text.Trim();
            p.urlDefaultReport = txProductUrlDefaultReports.Text.Trim();
            p.branding.url = txProductURL.Text.Trim();
            p.branding.copyRight = txProductCopyRight.Text.Trim();
            p.version.major = galrarix.Library.Data.ValInt(txVersionMajor.Text);
            p.version.minor = galrarix.Library.Data.ValInt(txVersionMinor.Text);
            p.version.build = galrarix.Library.Data.ValInt(txVersionRev.Text);
            p.prefixTablesWithProductCode = ckProductPrefixTables.Checked;
            p.publisherImport = ckProductPublisherImport.Checked;
            p.localConnectionUse = ckProductLocalConnection.Checked;
            p.identityModel = ckProductIdentityModel.Checked;
            p.restartService = ckProductServiceRestart.Checked;
            p.automaticAdjustments = ckProductAutomaticAdjustments.Checked;
            p.breakOnFirstError = ckProductBreakOnFirstError.Checked;
            p.sqlConstraints = ckProductConstraints.Checked;
            p.excelWorkbook = ckProductExcelWorkbook.Checked;
            p.permissions = ckProductPermissions.Checked;
            p.allowQueryBuilder = ckProductAllowQueryBuilder.Checked;
            p.clearHistory = ckProductClearHistory.Checked;
            p.createTestData = ckProductDataCreateTest.Checked;
            p.iconShowInMenu = ckProductMenuIcons.Checked;
            p.iconShowExcel = ckProductExcelIcons.Checked;
            p.iconShowPdf = ckProductPDFIcons.Checked;
            p.showInfo = ckProductReportInfo.Checked;
            p.fabricWarehouseSql = ckProductFabricWarehouse.Checked;
            p.lookupsShowActiveOnly = ckProductLookupsShowActiveOnly.Checked;
            p.lookupsShowActiveColumn = txProductLookupsShowActiveOnly.Text.Trim();
            p.menuFilterTable = ckProductMenuFilterInHeader.Checked ? txProductMenuFilterInHeader.Text.Trim() : "";
            p.newRecordUrlParams = ckProductNewRecordParam.Checked ? txProductNewRecordParam.Text.Trim() : "";
            p.permissionsUserTableCode = cbProductPermissionsUserTable.Text.Trim();
        }

        /// <summary>
        /// Checks the product before it is saved or built: a code, unique table codes and SQL names,
        /// unique field codes within each table. Problems are shown; showOk also reports success.
        /// </summary>
        private bool ProductCheck(bool showOk)
        {
            // Reads the product tab first, so the check covers edits not yet copied into the
            // product.
            ProductControlsRead();
            var problems = new System.Text.StringBuilder();
            if (_foundryItem.code.Length == 0) problems.AppendLine(LanguageTextGet("DataValueCannotBeLeftBlank", lbProductCode.Text));
            // Codes and SQL names are compared ignoring case, so tables "Cust" and "CUST" count as
            // a duplicate. A blank table code is reported and kept out of the duplicate set, and a
            // blank SQL table name is not checked.
            var tableCodes = new System.Collections.Generic.HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var sqlNames = new System.Collections.Generic.HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (Table t in _foundryItem.tables)
            {
                if (t.code.Length == 0) problems.AppendLine(LanguageTextGet("DataValueCannotBeLeftBlank", "Table " + t.description));
                else if (!tableCodes.Add(t.code)) problems.AppendLine(LanguageTextGet("DataDuplicate") + ": " + t.code);
                if (t.sqlTableName.Length > 0 && !sqlNames.Add(t.sqlTableName)) problems.AppendLine(LanguageTextGet("DataDuplicate") + ": " + t.code + " [" + t.sqlTableName + "]");
                // Field codes only need to be unique within their own table; the same field code
                // in two tables is allowed.
                var fieldCodes = new System.Collections.Generic.HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (Field f in t.fields)
                {
                    if (f.code.Length == 0) problems.AppendLine(LanguageTextGet("DataValueCannotBeLeftBlank", t.code + ".Field"));
                    else if (!fieldCodes.Add(f.code)) problems.AppendLine(LanguageTextGet("DataDuplicate") + ": " + t.code + "." + f.code);
                }
            }
            // All problems are gathered and shown in one message. Any problem makes the check
            // fail, so callers do not save.
            if (problems.Length > 0)
            {
                MessageBox.Show(problems.ToString(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            if (showOk) MessageBox.Show(LanguageTextGet("DataValid"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            return true;
        }

        private bool ProductSaveAs()
        {
            using (var dialog = new SaveFileDialog())
            {
                dialog.Filter = "Foundry (*.xml)|*.xml|*.*|*.*";
                // Example: product code "ABC" suggests "ABC.xml"; with no code, the name is left
                // empty.
                dialog.InitialDirectory = ProductFilePath(true);
                dialog.FileName = _foundryItem.code.Length > 0 ? _foundryItem.code + ".xml" : "";
                // Cancel returns false and leaves _currentFileName as it was.
                if (dialog.ShowDialog(this) != DialogResult.OK) return false;
                _currentFileName = dialog.FileName;
            }
            // The chosen name is set before ProductSave runs, so ProductSave writes the file
            // instead of calling back into Save As.
            return ProductSave();
        }

        private bool ProductSave()
        {
            if (_currentFileName.Length == 0) return ProductSaveAs();
            // The last-modified stamp is set to local time just before the write, so it is part of
            // the saved file.
            _foundryItem.version.lastModified = DateTime.Now;
            _foundryItem.SerializeFileWrite(_currentFileName);
            // After a write, the saved code becomes the remembered one, and the product is no
            // longer new or unsaved.
            _orginalCode = _foundryItem.code;
            _newMode = false;
            _saveRequired = false;
            return true;
        }

        private void btSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Any check problem blocks the save. The title only changes when the write has
                // happened.
                if (!ProductCheck(false)) return;
                if (ProductSave()) Text = Text.Split('-')[0].Trim() + " - " + _foundryItem.code;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btOpen_Click(object sender, EventArgs e)
        {
            try
            {
                // With unsaved changes the user may save first, and if that check or save fails,
                // opening stops. Answering No opens without saving, and cancelling the file dialog
                // keeps the current product.
                if (_saveRequired && MessageBox.Show(LanguageTextGet("DataSaveConfirmBeforeContinue"), LanguageTextGet("DataSave"), MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    if (!ProductCheck(false) || !ProductSave()) return;
                }
                using (var dialog = new OpenFileDialog())
                {
                    dialog.Filter = "Foundry (*.xml)|*.xml|*.*|*.*";
                    dialog.InitialDirectory = ProductFilePath(false);
                    if (dialog.ShowDialog(this) != DialogResult.OK) return;
                    ProductOpen(dialog.FileName);
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btProductValidate_Click(object sender, EventArgs e)
        {
            try
            {
                ProductCheck(true);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>The tab that is switched to is refreshed from the product.</summary>
        private void tcMain_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The table selector is refilled under _displayField so that its handler does not
                // switch tables. The selector then shows _tableItem, or nothing when it is null.
                if (tcMain.SelectedTab == tabFields)
                {
                    _displayField = true;
                    cbFieldTableSelector.Items.Clear();
                    foreach (Table t in _foundryItem.tables) cbFieldTableSelector.Items.Add(t);
                    cbFieldTableSelector.SelectedItem = _tableItem;
                    lbFieldTableSelectorDescription.Text = _tableItem == null ? "" : _tableItem.description;
                    _displayField = false;
                    DisplayFieldsAll(Guid.Empty);
                }
                else if (tcMain.SelectedTab == tabRelationships)
                {
                    DisplayRelationships();
                }
                else if (tcMain.SelectedTab == tabProduct)
                {
                    // Reading and redisplaying the product tab shows the values as
                    // ProductControlsRead groomed them. The unsaved flag is restored, so this
                    // round trip on its own does not change it.
                    bool saveRequired = _saveRequired;
                    ProductControlsRead();
                    DisplayProduct();
                    _saveRequired = saveRequired;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>Another table picked on the Fields tab becomes the current table.</summary>
        private void cbFieldTableSelector_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignored while filling or when no table is selected. The matching list row is found
            // by its Tag, and with no matching row _tableViewItem stays null.
            if (_displayField || !(cbFieldTableSelector.SelectedItem is Table)) return;
            Table ti = (Table)cbFieldTableSelector.SelectedItem;
            _tableViewItem = null;
            foreach (ListViewItem row in lvTables.Items)
            {
                if (row.Tag == ti) { _tableViewItem = row; break; }
            }
            _tableItem = ti;
            // The selected field belonged to the old table, so it is cleared before the field list
            // is shown.
            _fieldItem = null;
            lbFieldTableSelectorDescription.Text = ti.description;
            DisplayFieldsAll(Guid.Empty);
        }

        /// <summary>
        /// Only user edits mark the product unsaved; DisplayProduct sets _displayMode to hold this
        /// off.
        /// </summary>
        private void txProductCode_TextChanged(object sender, EventArgs e)
        {
            if (!_displayMode) _saveRequired = true;
        }

        private void txProductCode_Enter(object sender, EventArgs e)
        {
            // Remembers the code as it was on entering the box, so leaving the box can tell
            // whether the database name still followed it.
            _productCodeOrginal = txProductCode.Text;
        }

        /// <summary>A new product's database name follows its code until it is set apart.</summary>
        private void txProductCode_Leave(object sender, EventArgs e)
        {
            string code = galrarix.Library.Strings.CodeGroomForInvalidChars(txProductCode.Text.Trim());
            if (txProductCode.Text != code) txProductCode.Text = code;
            // The database name follows the code while it is blank or equals the code from entry,
            // ignoring case. Example: with code "Sales" and database "sales", changing the code to
            // "Orders" makes the database "Orders", while a database named "SalesDb" is kept.
            if (txProductDatabaseName.Text.Trim().Length == 0 || txProductDatabaseName.Text.Trim().Equals(_productCodeOrginal, StringComparison.OrdinalIgnoreCase))
                txProductDatabaseName.Text = code;
        }

        private void txProductDescription_TextChanged(object sender, EventArgs e)
        {
            if (!_displayMode) _saveRequired = true;
        }

        private void txProductDatabaseName_TextChanged(object sender, EventArgs e)
        {
            if (!_displayMode) _saveRequired = true;
        }

        private void txProductOutputFolder_TextChanged(object sender, EventArgs e)
        {
            if (!_displayMode) _saveRequired = true;
        }

        private void ckProductLocalConnection_CheckedChanged(object sender, EventArgs e)
        {
            if (!_displayMode) _saveRequired = true;
        }

        private void btProductOutputFolderLookup_Click(object sender, EventArgs e)
        {
            using (var dialog = new FolderBrowserDialog())
            {
                // Starts at the current output folder, or at ProductFilePath(false) when none is
                // set.
                dialog.SelectedPath = txProductOutputFolder.Text.Length > 0 ? txProductOutputFolder.Text : ProductFilePath(false);
                if (dialog.ShowDialog(this) == DialogResult.OK) txProductOutputFolder.Text = dialog.SelectedPath;
            }
        }
    }
}
