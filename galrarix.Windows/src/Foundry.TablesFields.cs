/*
 * Drives the Tables and Fields tabs of the editor. Each list is rebuilt from the in-memory
 * _foundryItem model and filtered by a find box, and the selected row feeds a detail pane whose
 * controls write straight back into the selected Table or Field. _tableItem/_tableViewItem and
 * _fieldItem/_fieldViewItem hold the current model object and its list row, and every edit handler
 * changes the model and then redraws that row. The _displayTable and _displayField flags mute the
 * edit handlers while a pane is being filled, and _displayTablesAll and _displayFieldsAll mute
 * selection handling while a list is rebuilt. Every row redraw sets _saveRequired, so a rebuild
 * saves that flag first and restores it afterwards.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using galrarix.Schema.Foundry;

namespace galrarix.Windows
{
    // Tables and Fields tabs: the list rows, the detail panes and the handlers the designer wires.
    public partial class Foundry : Form
    {
        // ========================================================================================
        //TABLES
        // ========================================================================================

        /// <summary>Fills a Tables row: code, description, category, SQL name, field count.</summary>
        private void DisplayTableRow(ListViewItem row, Table ti)
        {
            // A null row or table is ignored, so callers can pass _tableViewItem even when no row
            // is bound to the pane.
            if (row == null || ti == null) return;
            // The column headers are created on the first row fill rather than up front. Their
            // order fixes the SubItems indexes 1 to 4 used below.
            if (lvTables.Columns.Count == 0)
            {
                lvTables.Columns.Add(LanguageTextGet("Code"), 180);
                lvTables.Columns.Add(LanguageTextGet("Description"), 220);
                lvTables.Columns.Add(LanguageTextGet("Category"), 100);
                lvTables.Columns.Add(LanguageTextGet("SqlName"), 180);
                lvTables.Columns.Add(LanguageTextGet("Fields"), 60);
            }
            while (row.SubItems.Count < 5) row.SubItems.Add("");
            row.Text = ti.code;
            row.SubItems[1].Text = ti.description;
            row.SubItems[2].Text = ti.category.ToString();
            row.SubItems[3].Text = ti.sqlTableName;
            row.SubItems[4].Text = ti.fields.Count.ToString();
            // The icon is chosen in order of precedence: a disabled table shows "Delete" even if
            // it is flagged, then "Flag", and otherwise "Table".
            row.ImageKey = !ti.enabled ? "Delete" : (ti.isFlagged ? "Flag" : "Table");
            row.ForeColor = ti.enabled ? System.Drawing.SystemColors.WindowText : System.Drawing.SystemColors.GrayText;
            row.Tag = ti;
            // Any redraw counts as an edit, which is why every change handler ends by calling this
            // method. List rebuilds undo this by restoring the saved flag.
            _saveRequired = true;
        }

        /// <summary>Rebuilds the Tables list (filtered by the find box) and reselects the current table.</summary>
        private void btSideRefresh_Click(object sender, EventArgs e)
        {
            try
            {
                // The unsaved-changes flag is kept here because each DisplayTableRow call in the
                // loop sets it. Without this, a plain refresh would mark the model as changed.
                bool saveRequired = _saveRequired;
                // The current table is remembered by ID because Items.Clear drops every row,
                // including the one bound to it.
                Guid selectID = _tableItem == null ? Guid.Empty : _tableItem.ID;
                string find = txTableFind.Text.Trim();
                // This stops lvTables_SelectedIndexChanged from loading the detail pane while rows
                // are being cleared and added.
                _displayTablesAll = true;
                lvTables.BeginUpdate();
                lvTables.Items.Clear();
                ListViewItem selectRow = null;
                foreach (Table ti in _foundryItem.tables)
                {
                    // A table is shown when the find text is empty, or when it occurs anywhere in
                    // the code or the description, ignoring case. For example, "ord" matches a
                    // table with code "Orders".
                    if (find.Length > 0 && ti.code.IndexOf(find, StringComparison.OrdinalIgnoreCase) < 0 && ti.description.IndexOf(find, StringComparison.OrdinalIgnoreCase) < 0) continue;
                    ListViewItem row = lvTables.Items.Add(ti.code);
                    DisplayTableRow(row, ti);
                    if (ti.ID == selectID) selectRow = row;
                }
                lvTables.EndUpdate();
                _displayTablesAll = false;
                _saveRequired = saveRequired;
                // If the remembered table is filtered out or gone, the first visible row is used
                // instead. An empty list clears and disables the pane.
                if (selectRow == null && lvTables.Items.Count > 0) selectRow = lvTables.Items[0];
                // Setting Selected raises SelectedIndexChanged, and the mute flag is already
                // cleared by now, so the handler loads the pane for this row.
                if (selectRow != null) { selectRow.Selected = true; selectRow.EnsureVisible(); }
                else DisplayTableItem(null, null);
            }
            catch (Exception ex)
            {
                // The mute flag is cleared again here so a failed rebuild does not leave selection
                // handling switched off.
                _displayTablesAll = false;
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>Shows a table in the detail pane; null clears and disables it.</summary>
        private void DisplayTableItem(ListViewItem row, Table ti)
        {
            // Filling the controls below fires their Changed events. This flag makes those
            // handlers return early, and the finally block resets it even if filling fails.
            _displayTable = true;
            try
            {
                _tableViewItem = row;
                _tableItem = ti;
                // A null table disables the whole group, but the controls are still filled from a
                // blank Table so no old values stay visible.
                gpTableDetails.Enabled = ti != null;
                // The category combo is filled once with the enum names. The selection is then
                // matched by name, and cbTableCategory_SelectedIndexChanged parses the name back.
                if (cbTableCategory.Items.Count == 0) cbTableCategory.Items.AddRange(Enum.GetNames(typeof(TableCategory)));
                if (ti == null) ti = new Table();
                txTableCode.Text = ti.code;
                txTableDescription.Text = ti.description;
                txTableSQLName.Text = ti.sqlTableName;
                txTableOrder.Text = ti.order;
                cbTableCategory.SelectedItem = ti.category.ToString();
                // The folder list is rebuilt on every display from the distinct non-empty folder
                // names of all tables, so newly typed folders become choices for other tables.
                cbTableFolder.Items.Clear();
                foreach (Table t in _foundryItem.tables)
                {
                    if (t.folderName.Length > 0 && !cbTableFolder.Items.Contains(t.folderName)) cbTableFolder.Items.Add(t.folderName);
                }
                cbTableFolder.Text = ti.folderName;
                ckTableEnabled.Checked = ti.enabled;
                ckTableVisible.Checked = ti.visible;
                ckTableLoadData.Checked = ti.loadData;
                ckTableWriteback.Checked = ti.writeback;
                ckTableWritebackOnlyVisible.Checked = ti.writebackOnly;
                ckTableWritebackTriggerOnRefresh.Checked = ti.writebackRefreshNow;
                ckTableCascadingDelete.Checked = ti.cascadingDelete;
                ckTableAudit.Checked = ti.audit;
                ckTableBaseDesignOnQuery.Checked = ti.designOnly;
                ckTableMenuShow.Checked = ti.menuShow;
                ckTablePermissions.Checked = ti.permissions;
                ckTableCreateTestData.Checked = ti.createTestData;
                txTableCreateTestDataCount.Text = ti.createTestDataRows.ToString();
                ckTableFlag.Checked = ti.isFlagged;
                _originalTableDescription = ti.description;
            }
            finally
            {
                _displayTable = false;
            }
        }

        private void lvTables_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This ignores the selection churn that happens while btSideRefresh_Click clears and
            // refills the list.
            if (_displayTablesAll) return;
            try
            {
                // Exactly one selected row binds that row and its tagged Table. No selection, or
                // more than one, clears the pane.
                if (lvTables.SelectedItems.Count == 1) DisplayTableItem(lvTables.SelectedItems[0], lvTables.SelectedItems[0].Tag as Table);
                else DisplayTableItem(null, null);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// This is left empty so that selection is handled in one place only.
        /// </summary>
        private void lvTables_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // The selected row is shown by lvTables_SelectedIndexChanged.
        }

        /// <summary>A double click opens the table's fields on the Fields tab.</summary>
        private void lvTables_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Nothing happens unless a table is bound. The Fields tab works on _tableItem.
            if (_tableItem == null) return;
            tcMain.SelectedTab = tabFields;
        }

        private void lvTables_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete, Ctrl+C and Ctrl+V reuse the side button handlers. Handled stops the list
            // from also processing the key.
            if (e.KeyCode == Keys.Delete) { btSideDelete_Click(sender, e); e.Handled = true; }
            else if (e.Control && e.KeyCode == Keys.C) { btSideCopy_Click(sender, e); e.Handled = true; }
            else if (e.Control && e.KeyCode == Keys.V) { btSidePaste_Click(sender, e); e.Handled = true; }
        }

        private void lvTables_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Return acts like a double click. The null event args are never read by
            // lvTables_MouseDoubleClick.
            if (e.KeyChar == (char)Keys.Return) { lvTables_MouseDoubleClick(sender, null); e.Handled = true; }
        }

        private void btSideNew_Click(object sender, EventArgs e)
        {
            try
            {
                Table ti = new Table();
                // The number starts at the table count plus one and goes up until the code is
                // free. For example, with 3 tables where "Table4" exists, the new code is
                // "Table5".
                int no = _foundryItem.tables.Count + 1;
                while (_foundryItem.TableFindCode("Table" + no) != null) no++;
                ti.code = "Table" + no;
                ti.description = ti.code;
                ti.sqlTableName = ti.code;
                // Every new table starts with a hidden integer Row_ID field. New join fields join
                // on that column.
                ti.fields.Add(new Field("Row_ID", "Row_ID", "ID", galrarix.Schema.Field.CalDataType.Integer, 0, true, true) { visible = false });
                _foundryItem.tables.Add(ti);
                _foundryItem.TableOrderSet();
                // The new table is made current before the refresh, so the refresh selects its row
                // through the remembered ID.
                _tableItem = ti;
                // The find box is cleared so the new table cannot be filtered out of the rebuilt
                // list.
                txTableFind.Text = "";
                btSideRefresh_Click(sender, e);
                _saveRequired = true;
                txTableCode.Focus();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btSideDelete_Click(object sender, EventArgs e)
        {
            if (_tableItem == null) return;
            try
            {
                // Nothing changes unless the user answers Yes.
                if (MessageBox.Show(LanguageTextGet("DataDeleteConfirm", _tableItem.code), this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
                int index = _foundryItem.tables.IndexOf(_tableItem);
                _foundryItem.tables.Remove(_tableItem);
                _foundryItem.TableOrderSet();
                // After removal the previous table becomes current. For example, deleting the
                // table at index 2 selects the one now at index 1. Deleting index 0 leaves null,
                // so the refresh falls back to the first row.
                _tableItem = index > 0 && index <= _foundryItem.tables.Count ? _foundryItem.tables[index - 1] : null;
                btSideRefresh_Click(sender, e);
                _saveRequired = true;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btSideMoveUp_Click(object sender, EventArgs e)
        {
            if (_tableItem == null) return;
            // The refresh after the move redraws the list in the new order and reselects the moved
            // table by ID.
            _foundryItem.TableMoveUp(_tableItem);
            btSideRefresh_Click(sender, e);
            _saveRequired = true;
        }

        private void btSideMoveDown_Click(object sender, EventArgs e)
        {
            if (_tableItem == null) return;
            _foundryItem.TableMoveDown(_tableItem);
            btSideRefresh_Click(sender, e);
            _saveRequired = true;
        }

        private void btSideCopy_Click(object sender, EventArgs e)
        {
            if (_tableItem == null) return;
            // Ctrl+C or the Copy button stores a clone in _copyTableItem. Paste then builds each
            // new table from that stored clone.
            _copyTableItem = _tableItem.Clone(false);
        }

        /// <summary>Adds a copy of the copied table (new IDs, code made unique).</summary>
        private void btSidePaste_Click(object sender, EventArgs e)
        {
            if (_copyTableItem == null) return;
            try
            {
                // Each paste clones the stored item again, so one copy can be pasted several
                // times.
                Table ti = _copyTableItem.Clone(true);
                string code = ti.code;
                // The suffix counter goes up until the code is free. For example, if "Orders" and
                // "Orders_1" exist, the pasted table becomes "Orders_2".
                int no = 1;
                while (_foundryItem.TableFindCode(ti.code) != null) ti.code = code + "_" + (no++);
                _foundryItem.tables.Add(ti);
                _foundryItem.TableOrderSet();
                _tableItem = ti;
                btSideRefresh_Click(sender, e);
                _saveRequired = true;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txTableCode_TextChanged(object sender, EventArgs e)
        {
            if (_displayTable || _tableViewItem == null) return;
            // The box keeps the raw text the user typed, while the model and the list row get the
            // code returned by CodeGroomForInvalidChars.
            _tableItem.code = galrarix.Library.Strings.CodeGroomForInvalidChars(txTableCode.Text);
            DisplayTableRow(_tableViewItem, _tableItem);
        }

        private void txTableDescription_TextChanged(object sender, EventArgs e)
        {
            if (_displayTable || _tableViewItem == null) return;
            _tableItem.description = txTableDescription.Text;
            DisplayTableRow(_tableViewItem, _tableItem);
        }

        private void txTableSQLName_TextChanged(object sender, EventArgs e)
        {
            if (_displayTable || _tableViewItem == null) return;
            // Surrounding spaces are trimmed before the SQL name is stored. The same holds for the
            // order and folder boxes.
            _tableItem.sqlTableName = txTableSQLName.Text.Trim();
            DisplayTableRow(_tableViewItem, _tableItem);
        }

        private void txTableOrder_TextChanged(object sender, EventArgs e)
        {
            if (_displayTable || _tableViewItem == null) return;
            _tableItem.order = txTableOrder.Text.Trim();
            DisplayTableRow(_tableViewItem, _tableItem);
        }

        private void cbTableCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_displayTable || _tableViewItem == null || cbTableCategory.SelectedItem == null) return;
            // The combo holds enum names, so the name is parsed back to TableCategory. A null
            // selection is skipped by the guard above.
            _tableItem.category = (TableCategory)Enum.Parse(typeof(TableCategory), cbTableCategory.SelectedItem.ToString());
            DisplayTableRow(_tableViewItem, _tableItem);
        }

        private void cbTableFolder_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Picking from the list and typing both go through one handler.
            cbTableFolder_TextChanged(sender, e);
        }

        private void cbTableFolder_TextChanged(object sender, EventArgs e)
        {
            if (_displayTable || _tableViewItem == null) return;
            _tableItem.folderName = cbTableFolder.Text.Trim();
            DisplayTableRow(_tableViewItem, _tableItem);
        }

        private void ckTableEnabled_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTable || _tableViewItem == null) return;
            _tableItem.enabled = ckTableEnabled.Checked;
            DisplayTableRow(_tableViewItem, _tableItem);
        }

        private void ckTableVisible_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTable || _tableViewItem == null) return;
            _tableItem.visible = ckTableVisible.Checked;
            DisplayTableRow(_tableViewItem, _tableItem);
        }

        private void ckTableLoadData_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTable || _tableViewItem == null) return;
            // Setting ckTableCreateTestData.Checked here fires that box's own CheckedChanged
            // handler, because _displayTable is false at this point.
            _tableItem.loadData = ckTableLoadData.Checked;
            // Test data is loaded with the table's data, so it goes when loading goes.
            if (!_tableItem.loadData && _tableItem.createTestData) ckTableCreateTestData.Checked = false;
            DisplayTableRow(_tableViewItem, _tableItem);
        }

        private void ckTableWriteback_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTable || _tableViewItem == null) return;
            _tableItem.writeback = ckTableWriteback.Checked;
            DisplayTableRow(_tableViewItem, _tableItem);
        }

        private void ckTableWritebackTriggerOnRefresh_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTable || _tableViewItem == null) return;
            _tableItem.writebackRefreshNow = ckTableWritebackTriggerOnRefresh.Checked;
            DisplayTableRow(_tableViewItem, _tableItem);
        }

        private void ckTableCascadingDelete_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTable || _tableViewItem == null) return;
            _tableItem.cascadingDelete = ckTableCascadingDelete.Checked;
            DisplayTableRow(_tableViewItem, _tableItem);
        }

        private void ckTableAudit_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTable || _tableViewItem == null) return;
            _tableItem.audit = ckTableAudit.Checked;
            DisplayTableRow(_tableViewItem, _tableItem);
        }

        private void ckTableBaseDesignOnQuery_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTable || _tableViewItem == null) return;
            _tableItem.designOnly = ckTableBaseDesignOnQuery.Checked;
            DisplayTableRow(_tableViewItem, _tableItem);
        }

        private void ckTableMenuShow_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTable || _tableViewItem == null) return;
            _tableItem.menuShow = ckTableMenuShow.Checked;
            DisplayTableRow(_tableViewItem, _tableItem);
        }

        private void ckTablePermissions_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTable || _tableViewItem == null) return;
            _tableItem.permissions = ckTablePermissions.Checked;
            DisplayTableRow(_tableViewItem, _tableItem);
        }

        // ========================================================================================
        //FIELDS
        // ========================================================================================

        /// <summary>Fills a Fields row: code, description, data type, SQL column, joined table.</summary>
        private void DisplayFieldRow(ListViewItem row, Field fi)
        {
            // A null row or field is ignored, so callers can pass _fieldViewItem when no row is
            // bound.
            if (row == null || fi == null) return;
            // As for tables, the headers are created on the first fill and set the order of
            // SubItems 1 to 4.
            if (lvFields.Columns.Count == 0)
            {
                lvFields.Columns.Add(LanguageTextGet("Code"), 180);
                lvFields.Columns.Add(LanguageTextGet("Description"), 220);
                lvFields.Columns.Add(LanguageTextGet("DataType"), 100);
                lvFields.Columns.Add(LanguageTextGet("SqlName"), 180);
                lvFields.Columns.Add(LanguageTextGet("Join"), 160);
            }
            while (row.SubItems.Count < 5) row.SubItems.Add("");
            row.Text = fi.code;
            row.SubItems[1].Text = fi.description;
            row.SubItems[2].Text = fi.dataType.ToString();
            row.SubItems[3].Text = fi.sql.name;
            // Guid.Empty means the field has no join. A join to a table ID that cannot be found
            // also leaves the Join column blank.
            Table joined = fi.join.TableID == Guid.Empty ? null : _foundryItem.TableFindId(fi.join.TableID);
            row.SubItems[4].Text = joined == null ? "" : joined.code;
            // The icon is chosen in order of precedence: disabled ("Delete"), then joined
            // ("Join"), then flagged ("Flag"), and otherwise "Field".
            row.ImageKey = fi.isDisabled ? "Delete" : (joined != null ? "Join" : (fi.isFlagged ? "Flag" : "Field"));
            // A row is grayed when the field is disabled or hidden. Tables are grayed only when
            // disabled.
            row.ForeColor = fi.isDisabled || !fi.visible ? System.Drawing.SystemColors.GrayText : System.Drawing.SystemColors.WindowText;
            row.Tag = fi;
            _saveRequired = true;
        }

        /// <summary>Rebuilds the Fields list of the current table (filtered by the find box) and selects selectID, else the current field.</summary>
        private void DisplayFieldsAll(Guid selectID)
        {
            bool saveRequired = _saveRequired;
            // Guid.Empty means "keep the current field". Delete uses this after moving _fieldItem
            // to a neighbour.
            if (selectID == Guid.Empty && _fieldItem != null) selectID = _fieldItem.ID;
            string find = txFieldFind.Text.Trim();
            // This mutes lvFields_SelectedIndexChanged during the rebuild. DisplayFieldRow sets
            // _saveRequired, so that flag is saved above and restored below.
            _displayFieldsAll = true;
            lvFields.BeginUpdate();
            lvFields.Items.Clear();
            ListViewItem selectRow = null;
            // With no current table the list stays empty and the pane ends up cleared.
            if (_tableItem != null)
            {
                foreach (Field fi in _tableItem.fields)
                {
                    // The filter rule matches the Tables list: a case-insensitive substring of the
                    // code or the description.
                    if (find.Length > 0 && fi.code.IndexOf(find, StringComparison.OrdinalIgnoreCase) < 0 && fi.description.IndexOf(find, StringComparison.OrdinalIgnoreCase) < 0) continue;
                    ListViewItem row = lvFields.Items.Add(fi.code);
                    DisplayFieldRow(row, fi);
                    if (fi.ID == selectID) selectRow = row;
                }
            }
            lvFields.EndUpdate();
            _displayFieldsAll = false;
            _saveRequired = saveRequired;
            // If the wanted field is missing, the first visible row is used. If there are no rows,
            // the pane is cleared.
            if (selectRow == null && lvFields.Items.Count > 0) selectRow = lvFields.Items[0];
            if (selectRow != null) { selectRow.Selected = true; selectRow.EnsureVisible(); }
            else DisplayFieldItem(null, null);
        }

        /// <summary>Shows a field in the detail pane; null clears and disables it.</summary>
        private void DisplayFieldItem(ListViewItem row, Field fi)
        {
            // This mutes the field change handlers while the controls are filled. The finally
            // block resets it even on failure.
            _displayField = true;
            try
            {
                _fieldViewItem = row;
                _fieldItem = fi;
                gpFieldDetails.Enabled = fi != null;
                // Both enum combos are filled once with names and matched by name. Their handlers
                // parse the names back.
                if (cbFieldDataType.Items.Count == 0) cbFieldDataType.Items.AddRange(Enum.GetNames(typeof(galrarix.Schema.Field.CalDataType)));
                if (cbFieldOutputDefault.Items.Count == 0) cbFieldOutputDefault.Items.AddRange(Enum.GetNames(typeof(Field.OutputDefault)));
                // A blank Field supplies the values shown when no field is bound.
                if (fi == null) fi = new Field();
                txFieldCode.Text = fi.code;
                txFieldDescription.Text = fi.description;
                txFieldSqlColumnName.Text = fi.sql.name;
                txFieldLength.Text = fi.sql.length.ToString();
                cbFieldDataType.SelectedItem = fi.dataType.ToString();
                cbFieldOutputDefault.SelectedItem = fi.outputDefault.ToString();
                cbFieldFolder.Text = fi.folderName;
                ckFieldIsUnique.Checked = fi.sql.isUnique;
                ckFieldAllowNulls.Checked = fi.sql.isNullable;
                ckFieldVisible.Checked = fi.visible;
                ckFieldIsCalculated.Checked = fi.isCalculated;
                ckFieldMultipleLines.Checked = fi.writeback.allowMultipleLines;
                ckFieldFilterMandatory.Checked = fi.filter.isMandatory;
                ckFieldFilterSingleValuesOnly.Checked = fi.filter.isSingleValuesOnly;
                ckFieldFiltersDropDown.Checked = fi.filter.isDropdown;
                ckFieldFiltersCascading.Checked = fi.filter.isCascading;
                ckFieldValidWritebackOnly.Checked = fi.filter.validWritebackOnly;
                txFieldFilterDefault1.Text = fi.filter.defaultValue1;
                txFieldFilterDefault2.Text = fi.filter.defaultValue2;
                ckFieldFlag.Checked = fi.isFlagged;
                ckFieldDisable.Checked = fi.isDisabled;
                DisplayFieldJoin(fi);
            }
            finally
            {
                _displayField = false;
            }
        }

        private void lvFields_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This skips the selection events raised while DisplayFieldsAll clears and refills the
            // list.
            if (_displayFieldsAll) return;
            try
            {
                if (lvFields.SelectedItems.Count == 1) DisplayFieldItem(lvFields.SelectedItems[0], lvFields.SelectedItems[0].Tag as Field);
                else DisplayFieldItem(null, null);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void lvFields_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // The selected row is shown by lvFields_SelectedIndexChanged.
        }

        private void lvFields_DoubleClick(object sender, EventArgs e)
        {
            // A double click moves focus to the code box of the bound field.
            if (_fieldItem != null) txFieldCode.Focus();
        }

        private void btFieldSideNew_Click(object sender, EventArgs e)
        {
            if (_tableItem == null) return;
            try
            {
                // The number starts at the field count plus one and goes up until the code is
                // free. For example, with 2 fields where "Field3" exists, the new field becomes
                // "Field4".
                int no = _tableItem.fields.Count + 1;
                while (_tableItem.FindFieldCode("Field" + no) != null) no++;
                Field fi = new Field("Field" + no, "Field" + no, "Field " + no, galrarix.Schema.Field.CalDataType.String, 50);
                _tableItem.fields.Add(fi);
                // The find box is cleared so the new field is shown and selected by the rebuild.
                txFieldFind.Text = "";
                DisplayFieldsAll(fi.ID);
                // The table's row is redrawn so its Fields count column shows the new total.
                DisplayTableRow(_tableViewItem, _tableItem);
                txFieldCode.Focus();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>A new field that joins to another table: an ID column, joined on that table's Row_ID.</summary>
        private void btFieldSideNewJoin_Click(object sender, EventArgs e)
        {
            if (_tableItem == null) return;
            try
            {
                int no = _tableItem.fields.Count + 1;
                while (_tableItem.FindFieldCode("Join" + no) != null) no++;
                // The new join field is an integer column with code "Join<n>_ID". Focus then goes
                // to the join table combo, where the joined table is chosen.
                Field fi = new Field("Join" + no + "_ID", "Join" + no + "_ID", "Join " + no, galrarix.Schema.Field.CalDataType.Integer, 0);
                _tableItem.fields.Add(fi);
                DisplayFieldsAll(fi.ID);
                DisplayTableRow(_tableViewItem, _tableItem);
                cbFieldJoinTable.Focus();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btFieldSideDelete_Click(object sender, EventArgs e)
        {
            if (_tableItem == null || _fieldItem == null) return;
            if (MessageBox.Show(LanguageTextGet("DataDeleteConfirm", _fieldItem.code), this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            // The position is taken before removal so the previous field can become current.
            int index = _tableItem.fields.IndexOf(_fieldItem);
            _tableItem.fields.Remove(_fieldItem);
            // For example, deleting the field at index 3 makes the field now at index 2 current.
            // Deleting index 0 leaves null, and the rebuild falls back to the first row.
            _fieldItem = index > 0 && index <= _tableItem.fields.Count ? _tableItem.fields[index - 1] : null;
            DisplayFieldsAll(Guid.Empty);
            // The table row is redrawn so its field count drops.
            DisplayTableRow(_tableViewItem, _tableItem);
        }

        private void btFieldSideMoveUp_Click(object sender, EventArgs e)
        {
            if (_tableItem == null || _fieldItem == null) return;
            _tableItem.FieldMoveUp(_fieldItem);
            // The list is rebuilt in the new order with the moved field selected. _saveRequired is
            // set after the rebuild, because the rebuild restores the old value.
            DisplayFieldsAll(_fieldItem.ID);
            _saveRequired = true;
        }

        private void btFieldSideMoveDown_Click(object sender, EventArgs e)
        {
            if (_tableItem == null || _fieldItem == null) return;
            _tableItem.FieldMoveDown(_fieldItem);
            DisplayFieldsAll(_fieldItem.ID);
            _saveRequired = true;
        }

        private void btFieldSideCopy_Click(object sender, EventArgs e)
        {
            if (_fieldItem == null) return;
            // Field copy works like table copy, storing a clone in _copyFieldItem for later
            // pastes.
            _copyFieldItem = _fieldItem.Clone(false);
        }

        private void btFieldSidePaste_Click(object sender, EventArgs e)
        {
            if (_tableItem == null || _copyFieldItem == null) return;
            Field fi = _copyFieldItem.Clone(true);
            string code = fi.code;
            // The unique code is found as for tables. For example, if "Amount" and "Amount_1"
            // exist in this table, the pasted field becomes "Amount_2".
            int no = 1;
            while (_tableItem.FindFieldCode(fi.code) != null) fi.code = code + "_" + (no++);
            _tableItem.fields.Add(fi);
            DisplayFieldsAll(fi.ID);
            DisplayTableRow(_tableViewItem, _tableItem);
        }

        private void txFieldCode_TextChanged(object sender, EventArgs e)
        {
            if (_displayField || _fieldViewItem == null) return;
            // As with table codes, the code stored in the model is the one returned by
            // CodeGroomForInvalidChars, not the raw box text.
            _fieldItem.code = galrarix.Library.Strings.CodeGroomForInvalidChars(txFieldCode.Text);
            DisplayFieldRow(_fieldViewItem, _fieldItem);
        }

        private void txFieldDescription_TextChanged(object sender, EventArgs e)
        {
            if (_displayField || _fieldViewItem == null) return;
            _fieldItem.description = txFieldDescription.Text;
            DisplayFieldRow(_fieldViewItem, _fieldItem);
        }

        private void txFieldSqlColumnName_TextChanged(object sender, EventArgs e)
        {
            if (_displayField || _fieldViewItem == null) return;
            _fieldItem.sql.name = txFieldSqlColumnName.Text.Trim();
            DisplayFieldRow(_fieldViewItem, _fieldItem);
        }

        private void txFieldLength_TextChanged(object sender, EventArgs e)
        {
            if (_displayField || _fieldViewItem == null) return;
            // The length is converted with ValInt on every keystroke, so the model follows each
            // partial entry.
            _fieldItem.sql.length = galrarix.Library.Data.ValInt(txFieldLength.Text);
            DisplayFieldRow(_fieldViewItem, _fieldItem);
        }

        private void cbFieldDataType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_displayField || _fieldViewItem == null || cbFieldDataType.SelectedItem == null) return;
            // The combo holds CalDataType names, so the selected name is parsed back to the enum.
            _fieldItem.dataType = (galrarix.Schema.Field.CalDataType)Enum.Parse(typeof(galrarix.Schema.Field.CalDataType), cbFieldDataType.SelectedItem.ToString());
            DisplayFieldRow(_fieldViewItem, _fieldItem);
        }

        private void cbFieldOutputDefault_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_displayField || _fieldViewItem == null || cbFieldOutputDefault.SelectedItem == null) return;
            _fieldItem.outputDefault = (Field.OutputDefault)Enum.Parse(typeof(Field.OutputDefault), cbFieldOutputDefault.SelectedItem.ToString());
            DisplayFieldRow(_fieldViewItem, _fieldItem);
        }

        private void cbFieldFolder_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing a folder from the list goes through the same handler as typing one.
            cbFieldFolder_TextChanged(sender, e);
        }

        private void cbFieldFolder_TextChanged(object sender, EventArgs e)
        {
            if (_displayField || _fieldViewItem == null) return;
            _fieldItem.folderName = cbFieldFolder.Text.Trim();
            DisplayFieldRow(_fieldViewItem, _fieldItem);
        }

        private void ckFieldIsUnique_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayField || _fieldViewItem == null) return;
            _fieldItem.sql.isUnique = ckFieldIsUnique.Checked;
            DisplayFieldRow(_fieldViewItem, _fieldItem);
        }

        private void ckFieldAllowNulls_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayField || _fieldViewItem == null) return;
            _fieldItem.sql.isNullable = ckFieldAllowNulls.Checked;
            DisplayFieldRow(_fieldViewItem, _fieldItem);
        }

        private void ckFieldVisible_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayField || _fieldViewItem == null) return;
            _fieldItem.visible = ckFieldVisible.Checked;
            DisplayFieldRow(_fieldViewItem, _fieldItem);
        }

        private void ckFieldIsCalculated_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayField || _fieldViewItem == null) return;
            _fieldItem.isCalculated = ckFieldIsCalculated.Checked;
            DisplayFieldRow(_fieldViewItem, _fieldItem);
        }

        private void ckFieldMultipleLines_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayField || _fieldViewItem == null) return;
            _fieldItem.writeback.allowMultipleLines = ckFieldMultipleLines.Checked;
            DisplayFieldRow(_fieldViewItem, _fieldItem);
        }

        private void ckFieldFilterMandatory_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayField || _fieldViewItem == null) return;
            _fieldItem.filter.isMandatory = ckFieldFilterMandatory.Checked;
            DisplayFieldRow(_fieldViewItem, _fieldItem);
        }

        private void ckFieldFilterSingleValuesOnly_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayField || _fieldViewItem == null) return;
            _fieldItem.filter.isSingleValuesOnly = ckFieldFilterSingleValuesOnly.Checked;
            DisplayFieldRow(_fieldViewItem, _fieldItem);
        }

        private void ckFieldFiltersDropDown_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayField || _fieldViewItem == null) return;
            _fieldItem.filter.isDropdown = ckFieldFiltersDropDown.Checked;
            DisplayFieldRow(_fieldViewItem, _fieldItem);
        }

        private void ckFieldFiltersCascading_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayField || _fieldViewItem == null) return;
            _fieldItem.filter.isCascading = ckFieldFiltersCascading.Checked;
            DisplayFieldRow(_fieldViewItem, _fieldItem);
        }

        private void txFieldFilterDefault1_TextChanged(object sender, EventArgs e)
        {
            if (_displayField || _fieldViewItem == null) return;
            _fieldItem.filter.defaultValue1 = txFieldFilterDefault1.Text;
            DisplayFieldRow(_fieldViewItem, _fieldItem);
        }

        private void txFieldFilterDefault2_TextChanged(object sender, EventArgs e)
        {
            if (_displayField || _fieldViewItem == null) return;
            _fieldItem.filter.defaultValue2 = txFieldFilterDefault2.Text;
            // Like every field handler, this ends by redrawing the bound row, which also sets
            // _saveRequired.
            DisplayFieldRow(_fieldViewItem, _fieldItem);
        }
    }
}
