/*
 * Lets a user review and edit per-table synchronisation settings, view three log grids, open a web
 * report and run a connection test. On the tables tab, selecting a row stores its item and list
 * row in _tableItem and _tableViewItem. Each detail-control handler then passes the old and new
 * value to TableItemChange, writes the new value into the item and repaints the row with
 * TableDisplayRowUpdate. TableItemChange sets the _tableSaveData flag and marks items changed, and
 * the save handler sends the changed items back through the gateway. Handlers ignore events while
 * _tableDisplayMode is set or no item is selected.
 */
using System.Reflection;
using System.Windows.Forms;
using galrarix.Debug;
using galrarix.Library;
using Log = galrarix.Debug.Log;

namespace galrarix.Windows.Misc
{
    public partial class ApiSetup : Form
    {
        /// <summary>
        /// Rebuilds one list row from an item's fields, colours it, and stores the item in Tag so
        /// the selection handler can read it back. The order of the subitems decides which column
        /// each value lands in, so it must follow the order in which the columns were added. It is
        /// called after every edit, so a row shows the new value at once.
        /// </summary>
        public void TableDisplayRowUpdate(galrarix.Schema.Product.ApiSetupTableItem i, ListViewItem lvi)
        {
            try
            {
                // Clearing first lets the same row be redrawn many times without a second set of
                // values being appended.
                lvi.SubItems.Clear();
                lvi.Text = i.module;
                lvi.SubItems.Add(i.sqlTableName);
                lvi.SubItems.Add(i.tableDescription);
                // An empty instance code is shown as <DEFAULT> instead of a blank cell.
                if (i.instanceCode.Length == 0) { lvi.SubItems.Add("<DEFAULT>"); }
                else { lvi.SubItems.Add(i.instanceCode); }
                if (i.tableSyncActive) { lvi.SubItems.Add(_labelYes); }
                else { lvi.SubItems.Add(_labelNo); }
                lvi.SubItems.Add(i.apiSyncMode);
                lvi.SubItems.Add(i.apiSyncDeltaField);
                lvi.SubItems.Add(i.apiSyncDeltaOffset);
                lvi.SubItems.Add(i.apiSyncPreserveField);
                lvi.SubItems.Add(i.apiSyncPreserveData);
                // Background colours are checked in order and the first match wins. An edited item
                // is LightCyan. Otherwise an inactive item gets no background and relies on grey
                // text. Otherwise a sync mode that does not start with F is Beige. Otherwise a
                // FULL item with both a preserve field and preserve data is Cornsilk. Example: an
                // active, unchanged DELTA row turns Beige even when its preserve values are set.
                if (i.changed) { lvi.BackColor = System.Drawing.Color.LightCyan; }
                else if (!i.tableSyncActive) { lvi.ForeColor = System.Drawing.Color.Gray; }
                else if (!i.apiSyncMode.StartsWith("F")) { lvi.BackColor = System.Drawing.Color.Beige; }
                else if (i.apiSyncPreserveField.Length > 0 && i.apiSyncPreserveData.Length > 0) { lvi.BackColor = System.Drawing.Color.Cornsilk; }
                // The foreground is set separately, so an inactive row that has been edited still
                // gets grey text on its LightCyan background, and a row that is switched back to
                // active returns to black text.
                if (i.tableSyncActive) { lvi.ForeColor = System.Drawing.Color.Black; }
                else { lvi.ForeColor = System.Drawing.Color.Gray; }
                lvi.Tag = i;
            }
            catch (System.Exception ex) { Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }
        }
        /// <summary>
        /// Marks the item dirty and highlights the save button when the new value differs from the
        /// old one. Both values are passed as strings, so callers convert booleans with ToString
        /// first. Callers must call this before they assign the new value, or both arguments would
        /// be the same.
        /// </summary>
        public void TableItemChange(galrarix.Schema.Product.ApiSetupTableItem i, string value, string newValue)
        {
            if (value == null && newValue != null || !value.Equals(newValue))
            {
                btTableSave.BackColor = System.Drawing.Color.Cyan;
                _tableSaveData = true;
                i.changed = true;
            }
            // This method never clears _tableSaveData, so a later call with an unchanged value
            // keeps the button enabled.
            btTableSave.Enabled = _tableSaveData;
        }
        /// <summary>
        /// The four short overloads forward to the full overload with null for each control type
        /// they do not take, so only the matching branches below run.
        /// </summary>
        public void TableColAdd(string code, TextBox textbox, Label label, int width) { TableColAdd(code, textbox, null, label, null, null, width); }
        public void TableColAdd(string code, CheckBox checkbox, int width) { TableColAdd(code, null, checkbox, null, null, null, width); }
        public void TableColAdd(string code, ComboBox comboBox, Label label, int width) { TableColAdd(code, null, null, label, comboBox, null, width); }
        public void TableColAdd(string code, GroupBox groupBox, int width) { TableColAdd(code, null, null, null, null, groupBox, width); }
        /// <summary>
        /// Adds a list column for one table field when width is positive and names the header after
        /// the field code. It then applies that field's schema settings to the column and to its
        /// detail controls. Example: with width 0 no column is created. A hidden field still hides
        /// its controls, but no relabelling happens, because relabelling needs a header.
        /// </summary>
        public void TableColAdd(string code, TextBox textbox, CheckBox checkbox, Label label, ComboBox comboBox, GroupBox groupBox, int width)
        {
            try
            {
                ColumnHeader ch = null;
                if (width > 0)
                {
                    // The header text comes from the first non-null of label, checkbox and group
                    // box. A text box or combo box on its own gives ??.
                    if (label != null) { ch = lvTables.Columns.Add(label.Text, width); }
                    else if (checkbox != null) { ch = lvTables.Columns.Add(checkbox.Text, width); }
                    else if (groupBox != null) { ch = lvTables.Columns.Add(groupBox.Text, width); }
                    else { ch = lvTables.Columns.Add("??", width); }
                    // Naming the header with the field code lets a column be found by its code
                    // instead of by its position.
                    ch.Name = code;
                }
                // The field schema for this code decides visibility. If no field matches, the
                // column and the controls stay as they were created.
                galrarix.Schema.Field.Item fi = _tableSettingsTable.field.FindItemByCode(code);
                if (fi != null)
                {
                    if (!fi.visible)
                    {
                        // A hidden field keeps its column at zero width rather than losing it.
                        // This keeps the subitem positions written by TableDisplayRowUpdate lined
                        // up with their headers.
                        if (ch != null) { ch.Width = 0; }
                        if (label != null) { label.Visible = false; }
                        if (textbox != null) { textbox.Visible = false; }
                        if (checkbox != null) { checkbox.Visible = false; }
                        if (comboBox != null) { comboBox.Visible = false; }
                        if (groupBox != null) { groupBox.Visible = false; }
                    }
                    else if (label != null && label.AccessibleDescription.Length > 0)
                    {
                        // The label's AccessibleDescription serves as the localization key for the
                        // translated caption.
                        string text = _localization.GetText(label.AccessibleDescription);
                        // Captions are replaced only when the translation differs from the header
                        // text, ignoring case. Text boxes and group boxes are never relabelled.
                        if (ch != null && !text.Equals(ch.Text, System.StringComparison.OrdinalIgnoreCase))
                        {
                            if (ch != null) { ch.Text = text; }
                            if (label != null) { label.Text = text; }
                            if (checkbox != null) { checkbox.Text = text; }
                            if (comboBox != null) { comboBox.Text = text; }
                        }
                    }
                }
            }
            catch (System.Exception ex) { Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }
        }
        /// <summary>
        /// The tables and logging tabs load only while their list is still empty, so switching back
        /// to them keeps their current content. The scheduler tab is redisplayed on every switch.
        /// </summary>
        private void tabMain_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (tabMain.SelectedTab.Name.Equals("tabTables")) { if (lvTables.Items.Count == 0) { TableDisplay(); } }
                else if (tabMain.SelectedTab.Name.Equals("tabLogging")) { if (lvLogInstances.Items.Count == 0) { LogDisplay(); } }
                else if (tabMain.SelectedTab.Name.Equals("tabScheduler")) { SchedulerDisplay(); }
            }
            catch (System.Exception ex) { Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }
        }
        private void btTablesSideRefresh_Click(object sender, System.EventArgs e)
        {
            try
            {
                // When there are unsaved edits, the user is asked first. Only a No answer goes on
                // to reload. Yes and Cancel both return, which leaves the edits in place so they
                // can be applied or saved.
                if (_tableSaveData && MessageBox.Show(_localization.GetText("ApplyOrSaveBeforeUseFunc"), _localization.GetText("DataRefresh"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.No) { return; }
                TableDisplay();
            }
            catch (System.Exception ex) { Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }
        }
        private void ckTableSync_CheckedChanged(object sender, System.EventArgs e)
        {
            try
            {
                // The guard stops control changes from counting as user edits while
                // _tableDisplayMode is set or no row is selected.
                if (_tableDisplayMode || _tableItem == null) { return; }
                // The boolean is compared as text, for example True against False, before the item
                // is updated.
                TableItemChange(_tableItem, _tableItem.tableSyncActive.ToString(), ckTableSync.Checked.ToString());
                _tableItem.tableSyncActive = ckTableSync.Checked;
                TableDisplayRowUpdate(_tableItem, _tableViewItem);
            }
            catch (System.Exception ex) { Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }
        }
        /// <summary>
        /// Serves both sync mode option buttons. The mode is read from whichever button is checked,
        /// and it falls back to FULL when neither is. The delta group box is enabled only for
        /// DELTA.
        /// </summary>
        private void opTableSyncModeFull_CheckedChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (_tableDisplayMode || _tableItem == null) { return; }
                string n = "FULL";
                if (opTableSyncModeFull.Checked) { n = "FULL"; }
                else if (opTableSyncModeDelta.Checked) { n = "DELTA"; }
                TableItemChange(_tableItem, _tableItem.apiSyncMode, n);
                _tableItem.apiSyncMode = n;
                gpTableDeltaUpdate.Enabled = n.Equals("DELTA");
                TableDisplayRowUpdate(_tableItem, _tableViewItem);
            }
            catch (System.Exception ex) { Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }
        }
        private void opTableSyncModeDelta_CheckedChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (_tableDisplayMode || _tableItem == null) { return; }
                // Delegates to the FULL handler, which reads the state of both buttons, so an
                // event from either button produces the same stored mode.
                opTableSyncModeFull_CheckedChanged(sender, e);
            }
            catch (System.Exception ex) { Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }
        }
        private void cbTableSyncDeltaField_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (_tableDisplayMode || _tableItem == null) { return; }
                string n = cbTableSyncDeltaField.Text;
                // Entries may carry extra text after " /". The text is cut with MidZ from index 0
                // up to the separator's index and then trimmed, and that result is what gets
                // compared and stored.
                if (n.Contains(" /")) { n = Strings.MidZ(n, 0, n.IndexOf(" /")).Trim(); }
                TableItemChange(_tableItem, _tableItem.apiSyncDeltaField, n);
                _tableItem.apiSyncDeltaField = n;
                TableDisplayRowUpdate(_tableItem, _tableViewItem);
            }
            catch (System.Exception ex) { Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }
        }
        private void txTableSyncDeltaOffset_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (_tableDisplayMode || _tableItem == null) { return; }
                TableItemChange(_tableItem, _tableItem.apiSyncDeltaOffset, txTableSyncDeltaOffset.Text);
                // The offset is trimmed before it is stored in the item.
                _tableItem.apiSyncDeltaOffset = txTableSyncDeltaOffset.Text.Trim();
                TableDisplayRowUpdate(_tableItem, _tableViewItem);
            }
            catch (System.Exception ex) { Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }
        }
        /// <summary>
        /// Works like the delta field handler but fills apiSyncPreserveField. Together with the
        /// preserve data, this field decides the Cornsilk row colour.
        /// </summary>
        private void cbTableSyncDisableField_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (_tableDisplayMode || _tableItem == null) { return; }
                string n = cbTableSyncDisableField.Text;
                if (n.Contains(" /")) { n = Strings.MidZ(n, 0, n.IndexOf(" /")).Trim(); }
                TableItemChange(_tableItem, _tableItem.apiSyncPreserveField, n);
                _tableItem.apiSyncPreserveField = n;
                TableDisplayRowUpdate(_tableItem, _tableViewItem);
            }
            catch (System.Exception ex) { Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }
        }
        private void txTableSyncDisableData_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (_tableDisplayMode || _tableItem == null) { return; }
                TableItemChange(_tableItem, _tableItem.apiSyncPreserveData, txTableSyncDisableData.Text);
                // Preserve data is trimmed before it is stored. An empty value removes the
                // Cornsilk highlight on the next repaint.
                _tableItem.apiSyncPreserveData = txTableSyncDisableData.Text.Trim();
                TableDisplayRowUpdate(_tableItem, _tableViewItem);
            }
            catch (System.Exception ex) { Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }
        }
        /// <summary>
        /// Sends every item marked as changed back as one writeback batch, then redisplays the
        /// tables on success. Nothing happens when there are no pending edits or no list is loaded.
        /// </summary>
        private void btTableSave_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (!_tableSaveData || _tableList == null) { return; }
                // The command targets the current product's settings table in writeback mode. Its
                // display list describes the record layout that each record is filled against.
                galrarix.Query.Command.Item ci = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Writeback, _productItem.code, _tableSettingsTable.code);
                galrarix.Types.Writeback.DisplayList cdl;
                galrarix.Types.Writeback.DataList cdtl = new galrarix.Types.Writeback.DataList();
                // Without a display list no records can be built, so saving stops before any data
                // is sent.
                if (!_gateway.writeback.GetDisplayList(_userSessionID, ci, out cdl)) { Log.ShowError("Error when saving table data can't get display list", _tableSettingsTable.code); return; }
                foreach (galrarix.Schema.Product.ApiSetupTableItem i in _tableList.items)
                {
                    // Only flagged items are sent. This method does not clear the flag, so a value
                    // that was edited and then typed back to its original is still sent.
                    if (!i.changed) { continue; }
                    galrarix.Types.Writeback.DataRecordItem cdti = new galrarix.Types.Writeback.DataRecordItem();
                    TableItemWritebackTansfer(cdl, cdti, i);
                    cdtl.Add(cdti);
                }
                cdtl.displayList = cdl;
                // DoEvents runs pending messages around the cursor change, so the wait cursor can
                // appear before the blocking Execute call.
                Application.DoEvents();
                Cursor = Cursors.WaitCursor;
                Application.DoEvents();
                galrarix.Types.Writeback.StatusList csl;
                if (!_gateway.writeback.Execute(_userSessionID, cdtl, out csl))
                {
                    Cursor = Cursors.Default;
                    // On failure the items keep their changed flags and _tableSaveData stays set,
                    // so the user can try saving again.
                    MessageBox.Show(csl.errorMessageGeneral, _localization.GetText("Error") + ": " + _localization.GetText("DataModelTables2"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    Cursor = Cursors.Default;
                    TableDisplay();
                }
            }
            catch (System.Exception ex) { Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }
            // This runs after the try block, so the cursor is reset even when an exception was
            // caught and logged.
            Cursor = Cursors.Default;

        }
        /// <summary>
        /// The stored selection is reset first, so edit handlers ignore control events until a new
        /// row is chosen. When several rows are selected, only the first one is edited.
        /// </summary>
        private void lvTables_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            try
            {
                Application.DoEvents();
                _tableItem = null;
                _tableViewItem = null;
                if (lvTables.SelectedItems.Count >= 1)
                {
                    // The item comes back from the Tag set in TableDisplayRowUpdate. The as cast
                    // leaves _tableItem null for a row whose Tag is not such an item.
                    _tableItem = lvTables.SelectedItems[0].Tag as galrarix.Schema.Product.ApiSetupTableItem;
                    _tableViewItem = lvTables.SelectedItems[0];
                    TableDisplayItem();
                }
                else { TableItemClear(); }
            }
            catch (System.Exception ex) { Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }
        }
        private void cbTableSearchInstance_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The search is not refreshed while the list is being populated.
            if (_tableDisplayMode) { return; }
            TableDisplaySearchRefresh();
        }
        private void txTableSearch_TextChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (_tableDisplayMode) { return; }
                TableDisplaySearchRefresh();
            }
            catch (System.Exception ex) { Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }
        }
        /// <summary>
        /// Setting Text raises txTableSearch_TextChanged, which refreshes the search. If the box is
        /// already empty, no event is raised.
        /// </summary>
        private void btTableSearchClear_Click(object sender, System.EventArgs e) { txTableSearch.Text = ""; }


        // LOGGING ---------------------------------------------------------------------------------------------


        public void LogColAdd(ListView lv, string dicCode, int width) { lv.Columns.Add(_localization.GetText(dicCode), width); }
        /// <summary>
        /// Numeric columns are right-aligned so that their digits line up.
        /// </summary>
        public void LogColAdd(ListView lv, string dicCode, int width, bool isNumber)
        {
            ColumnHeader ch = null;
            ch = lv.Columns.Add(_localization.GetText(dicCode), width);
            if (isNumber == true) { ch.TextAlign = HorizontalAlignment.Right; }
        }
        /// <summary>
        /// Loads a query template file and adapts it to the current product before parsing it into
        /// a command with SerializeStringRead. Every occurrence of one fixed literal code becomes
        /// this product's code. The Business code attribute is pointed at the product's super field
        /// when that field is active and set, and at a fixed system field otherwise.
        /// </summary>
        public galrarix.Query.Command.Item LogTemplateQueryAdjust(string fileName)
        {
            galrarix.Query.Command.Item commandItem = new galrarix.Query.Command.Item();

            string buffer = System.IO.File.ReadAllText(fileName).Replace("KeyPay2", _productItem.code);
            if (_productItem.superField.active && _productItem.superField.item != null) { buffer = buffer.Replace("code=\"Business\"", "code=\"" + _productItem.superField.item.code + "\""); }
            else { buffer = buffer.Replace("code=\"Business\"", "code=\"/__sysFldString\""); }

            return commandItem.SerializeStringRead(buffer);

        }
        /// <summary>
        /// Rebuilds the instance, history and statistics grids from three template queries, in that
        /// order. A missing template file ends the method and leaves the later grids empty. A
        /// failed query only shows a message and moves on to the next grid.
        /// </summary>
        public void LogDisplay()
        {
            try
            {
                galrarix.Query.Command.Item ci = null;
                // ListView.Clear removes columns as well as items, which is why each section adds
                // its columns again.
                lvLogInstances.Clear();
                lvLogHistory.Clear();
                lvLogStatistics.Clear();
                galrarix.Query.Data.Results cr;

                /// LOG INSTANCES --------------------------	
                /// API_SYS_ControlPanelInstanceStatus.qry
                string dir = Core.environment.directory.resources + "templates\\engine\\";
                // Templates are read from the engine folder under the resources directory. Each
                // file passes through LogTemplateQueryAdjust before it is executed.
                string file = dir + "API_SYS_ControlPanelInstanceStatus.qry";
                if (!System.IO.File.Exists(file)) { Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Missing file " + file); return; }
                ci = LogTemplateQueryAdjust(file);
                // Columns are added only when the query succeeds, so a failed query leaves its
                // grid with no columns.
                if (!_gateway.query.Execute(_userSessionID, ci, true, out cr)) { MessageBox.Show("Cannot query Instance Log" + _useControlPanelInstance + "\r\n\r\n" + ci.status.message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error); }
                else
                {
                    LogColAdd(lvLogInstances, "Code", 130);
                    LogColAdd(lvLogInstances, "Description", 220);
                    LogColAdd(lvLogInstances, "Active", 60);
                    LogColAdd(lvLogInstances, "Synchronize", 60);
                    LogColAdd(lvLogInstances, "Status", 150);
                    LogColAdd(lvLogInstances, "StartTime", 150);
                    LogColAdd(lvLogInstances, "EndTime", 150);
                    LogColAdd(lvLogInstances, "Time", 100);
                    LogColAdd(lvLogInstances, "Items", 80, true);
                    LogColAdd(lvLogInstances, "Errors", 80, true);
                    foreach (galrarix.Query.Data.RowItem ri in cr.row.items)
                    {
                        // Each cell is looked up by its result column name, so the template's
                        // column names must match these strings. The order of the subitems maps
                        // StaTim, EndTim and TimTak under the StartTime, EndTime and Time headers.
                        ListViewItem lvi = lvLogInstances.Items.Add(Strings.FormatObject(cr.RowValueGetBasedOnColumnName("Code", ri)));
                        lvi.SubItems.Add(Strings.FormatObject(cr.RowValueGetBasedOnColumnName("Description", ri)));
                        lvi.SubItems.Add(Strings.FormatObject(cr.RowValueGetBasedOnColumnName("Active", ri)));
                        lvi.SubItems.Add(Strings.FormatObject(cr.RowValueGetBasedOnColumnName("Synchronize", ri)));
                        string status = Strings.FormatObject(cr.RowValueGetBasedOnColumnName("Status", ri));
                        // Status text is matched by substring in a fixed order, so a status that
                        // contains both ERR and FINISH is coloured as an error. A status that
                        // matches none of them keeps the default colours.
                        if (status.Contains("SETUP")) { lvi.BackColor = System.Drawing.Color.DarkRed; lvi.ForeColor = System.Drawing.Color.White; }
                        else if (status.Contains("ERR")) { lvi.BackColor = System.Drawing.Color.Coral; }
                        else if (status.Contains("ABORT")) { lvi.BackColor = System.Drawing.Color.Lavender; }
                        else if (status.Contains("PROCESS")) { lvi.BackColor = System.Drawing.Color.LightCyan; }
                        else if (status.Contains("FINISH")) { lvi.BackColor = System.Drawing.Color.LightGreen; }
                        lvi.SubItems.Add(status);
                        lvi.SubItems.Add(Strings.FormatObject(cr.RowValueGetBasedOnColumnName("StaTim", ri)));
                        lvi.SubItems.Add(Strings.FormatObject(cr.RowValueGetBasedOnColumnName("EndTim", ri)));
                        lvi.SubItems.Add(Strings.FormatObject(cr.RowValueGetBasedOnColumnName("TimTak", ri)));
                        lvi.SubItems.Add(Strings.FormatObject(cr.RowValueGetBasedOnColumnName("Items", ri)));
                        lvi.SubItems.Add(Strings.FormatObject(cr.RowValueGetBasedOnColumnName("Errors", ri)));
                    }
                }

                /// LOG HISTORY --------------------------	
                /// API_SYS_ControlPanelHistory.qry
                file = dir + "API_SYS_ControlPanelHistory.qry";
                if (!System.IO.File.Exists(file)) { Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Missing file " + file); return; }
                ci = LogTemplateQueryAdjust(file);
                if (!_gateway.query.Execute(_userSessionID, ci, true, out cr)) { MessageBox.Show("Cannot query History Log" + _useControlPanelInstance + "\r\n\r\n" + ci.status.message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error); }
                else
                {
                    LogColAdd(lvLogHistory, "Id", 50, true);
                    LogColAdd(lvLogHistory, "ApplicationInstance", 130);
                    LogColAdd(lvLogHistory, "StartTime", 150);
                    LogColAdd(lvLogHistory, "LastActive", 150);
                    LogColAdd(lvLogHistory, "EndTime", 150);
                    LogColAdd(lvLogHistory, "Time", 100);
                    LogColAdd(lvLogHistory, "Status", 150);
                    LogColAdd(lvLogHistory, "Items", 80, true);
                    LogColAdd(lvLogHistory, "Errors", 80, true);
                    foreach (galrarix.Query.Data.RowItem ri in cr.row.items)
                    {
                        // The history query uses different result names from the instance grid,
                        // such as ID, Instance and TimeTaken.
                        ListViewItem lvi = lvLogHistory.Items.Add(Strings.FormatObject(cr.RowValueGetBasedOnColumnName("ID", ri)));
                        lvi.SubItems.Add(Strings.FormatObject(cr.RowValueGetBasedOnColumnName("Instance", ri)));
                        lvi.SubItems.Add(Strings.FormatObject(cr.RowValueGetBasedOnColumnName("StartTime", ri)));
                        lvi.SubItems.Add(Strings.FormatObject(cr.RowValueGetBasedOnColumnName("LastActive", ri)));
                        lvi.SubItems.Add(Strings.FormatObject(cr.RowValueGetBasedOnColumnName("EndTime", ri)));
                        lvi.SubItems.Add(Strings.FormatObject(cr.RowValueGetBasedOnColumnName("TimeTaken", ri)));
                        // The Drill value is not shown in any column. It is kept in the row's Tag,
                        // and that is what the drilldown button opens.
                        string drill = Strings.FormatObject(cr.RowValueGetBasedOnColumnName("Drill", ri));
                        string status = Strings.FormatObject(cr.RowValueGetBasedOnColumnName("Status", ri));
                        if (status.Contains("SETUP")) { lvi.BackColor = System.Drawing.Color.DarkRed; lvi.ForeColor = System.Drawing.Color.White; }
                        else if (status.Contains("ERR")) { lvi.BackColor = System.Drawing.Color.Coral; }
                        else if (status.Contains("ABORT")) { lvi.BackColor = System.Drawing.Color.Lavender; }
                        else if (status.Contains("PROCESS")) { lvi.BackColor = System.Drawing.Color.LightCyan; }
                        else if (status.Contains("FINISH")) { lvi.BackColor = System.Drawing.Color.LightGreen; }
                        lvi.SubItems.Add(status);
                        lvi.SubItems.Add(Strings.FormatObject(cr.RowValueGetBasedOnColumnName("Items", ri)));
                        lvi.SubItems.Add(Strings.FormatObject(cr.RowValueGetBasedOnColumnName("Errors", ri)));
                        lvi.Tag = drill;
                    }
                }

                /// LOG STATISTICS --------------------------	
                /// API_SYS_ControlPanelStats.qry
                file = dir + "API_SYS_ControlPanelStats.qry";
                if (!System.IO.File.Exists(file)) { Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Missing file " + file); return; }
                ci = LogTemplateQueryAdjust(file);
                if (!_gateway.query.Execute(_userSessionID, ci, true, out cr)) { MessageBox.Show("Cannot query Stats Log" + _useControlPanelInstance + "\r\n\r\n" + ci.status.message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error); }
                else
                {
                    LogColAdd(lvLogStatistics, "ApplicationInstance", 150);
                    LogColAdd(lvLogStatistics, "TableCount", 100, true);
                    LogColAdd(lvLogStatistics, "Disabled", 100, true);
                    LogColAdd(lvLogStatistics, "DeltaUpdate", 100, true);
                    LogColAdd(lvLogStatistics, "DisableData", 100, true);
                    LogColAdd(lvLogStatistics, "TableTotal", 100, true);
                    LogColAdd(lvLogStatistics, "Staged", 100, true);
                    LogColAdd(lvLogStatistics, "ItemNew", 100, true);
                    LogColAdd(lvLogStatistics, "Deleted", 100, true);
                    // Statistics headers differ from the result names they show. For example,
                    // Disabled shows SyncDisabled and TableTotal shows TotalRecords.
                    foreach (galrarix.Query.Data.RowItem ri in cr.row.items)
                    {
                        ListViewItem lvi = lvLogStatistics.Items.Add(Strings.FormatObject(cr.RowValueGetBasedOnColumnName("Instance", ri)));
                        lvi.SubItems.Add(Strings.FormatObject(cr.RowValueGetBasedOnColumnName("TableCount", ri)));
                        lvi.SubItems.Add(Strings.FormatObject(cr.RowValueGetBasedOnColumnName("SyncDisabled", ri)));
                        lvi.SubItems.Add(Strings.FormatObject(cr.RowValueGetBasedOnColumnName("SyncDelta", ri)));
                        lvi.SubItems.Add(Strings.FormatObject(cr.RowValueGetBasedOnColumnName("DisableData", ri)));
                        lvi.SubItems.Add(Strings.FormatObject(cr.RowValueGetBasedOnColumnName("TotalRecords", ri)));
                        lvi.SubItems.Add(Strings.FormatObject(cr.RowValueGetBasedOnColumnName("StagedRecords", ri)));
                        lvi.SubItems.Add(Strings.FormatObject(cr.RowValueGetBasedOnColumnName("NewRecords", ri)));
                        lvi.SubItems.Add(Strings.FormatObject(cr.RowValueGetBasedOnColumnName("DeletedRecords", ri)));
                    }
                }
            }
            catch (System.Exception ex) { Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }

        }
        /// <summary>
        /// Unlike the tab switch, the refresh button reloads the logs even when the grids already
        /// have rows.
        /// </summary>
        private void btLogSideRefresh_Click(object sender, System.EventArgs e) { LogDisplay(); }
        /// <summary>
        /// Starts the Drill value of the selected history row, or of the first row when none is
        /// selected, as a process target. An empty tag returns, and any exception is silently
        /// ignored.
        /// </summary>
        private void btLogHistoryDrilldown_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (lvLogHistory.Items.Count == 0) { return; }
                string drill = "";
                if (lvLogHistory.SelectedItems.Count == 0) { drill = Strings.FormatObject(lvLogHistory.Items[0].Tag); }
                else { drill = Strings.FormatObject(lvLogHistory.SelectedItems[0].Tag); }
                if (drill.Length == 0) { return; }
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(drill));
            }
            catch { }
        }
        /// <summary>
        /// Looks up a base address once, through a query that evaluates {_System.Rest.URL}, and
        /// caches it in _urlBase. It then opens the product's main system report under that
        /// address. Example: for product code ABC, the appended path is
        /// /Report/?query=_ABC_SYS.Main.
        /// </summary>
        private void btWebChannel_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (_urlBase.Length == 0)
                {
                    galrarix.Query.Command.Item ci = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Writeback, "System", "Company");
                    galrarix.Query.Command.OutputItem oi = new galrarix.Query.Command.OutputItem("REST");
                    oi.name = "REST";
                    oi.function = galrarix.Query.Command.OutputFunction.None;
                    oi.dataType = galrarix.Schema.Field.CalDataType.String;
                    oi.expression = new galrarix.Query.Command.Expression();
                    oi.expression.buffer = "\"{_System.Rest.URL}\"";
                    ci.output.Add(oi);
                    ci.output.Add(new galrarix.Query.Command.OutputItem("/Name"));
                    galrarix.Query.Data.Results cr;
                    // A failed lookup sets _failed and closes the whole form, not just this
                    // action.
                    if (!_gateway.query.Execute(_userSessionID, ci, true, out cr)) { MessageBox.Show("Cannot query table __sysSyncInstances most likely due to mismatch in schema" + _useControlPanelInstance + "\r\n\r\n" + ci.status.message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error); _failed = true; Close(); return; }
                    // Only the first cell of the first row is used. If the query returns no rows,
                    // _urlBase stays empty, so the next click queries again.
                    foreach (galrarix.Query.Data.RowItem ri in cr.row.items) { _urlBase = Strings.FormatObject(ri.cell[0].value); break; }
                }
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(_urlBase + "/Report/?query=_" + _productItem.code + "_SYS.Main"));
            }
            catch { }
        }
        /// <summary>
        /// Double-clicking selects the row under the pointer, so the drilldown opens that row's
        /// Drill value.
        /// </summary>
        private void lvLogHistory_MouseDoubleClick(object sender, MouseEventArgs e) { btLogHistoryDrilldown_Click(sender, e); }

        /// <summary>
        /// Runs the product's onTestConnection process event for the selected instance. It then
        /// reports the instance's errorMessage, or success when that message is null or empty.
        /// Nothing happens when no instance is selected or the event is inactive.
        /// </summary>
        private void btInstanceConnectionTest_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (_instanceItem == null) { return; }
                galrarix.Connection.Template.Item connection = null;
                if (!_productItem.processEvents.onTestConnection.Active()) { return; }
                Cursor = Cursors.Default;
                // The connection comes from the first product in the client metadata whose code
                // differs from this product's code. Its primary connection is taken and its
                // connection string is built before use.
                foreach (galrarix.Client.Settings.Metadata.ProductItem pi in _core.client.settings.metadata.product.items)
                {
                    if (pi.product.code.Equals(_productItem.code, System.StringComparison.OrdinalIgnoreCase)) { continue; }
                    connection = pi.connectionTemplate.GetPrimaryConnection();
                    connection.MakeConnectionString();
                    break;
                }
                // If no other product is listed, there is no connection, so the test stops with a
                // logged error.
                if (connection == null) { Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Cannot find connection for product " + _productItem.code); return; }
                galrarix.Schema.Process.Context cpc = new galrarix.Schema.Process.Context(galrarix.Schema.Process.Category.Other, _productItem, connection);

                // The process event reports its outcome through this apiInstance, and its
                // errorMessage is read afterwards.
                cpc.apiInstance = _instanceItem;
                _productItem.processServerSide.Execute(_productItem.processEvents.onTestConnection, _productItem, (galrarix.Schema.State.List)null, cpc);
                if (cpc.apiInstance.errorMessage != null && cpc.apiInstance.errorMessage.Length > 0) { MessageBox.Show(cpc.apiInstance.errorMessage, btInstanceConnectionTest.Text + ": " + _localization.GetText("Failed") + " / " + _instanceItem.code, MessageBoxButtons.OK, MessageBoxIcon.Error); } else { MessageBox.Show(_localization.GetText("ConnectedSuccessfully"), btInstanceConnectionTest.Text + ": " + _localization.GetText("Success") + " / " + _instanceItem.code, MessageBoxButtons.OK, MessageBoxIcon.Information); }
            }
            catch (System.Exception ex) { Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message); }
        }
        private void lvTables_SelectedIndexChanged(object sender, System.EventArgs e) { }
    }
}
