/*
 * Keeps two tabs of the Foundry form in step with _foundryItem: the value lists and the resources.
 * Both tabs work the same way. A Display...All method rebuilds its ListView from the model and
 * selects a row, selecting a row fills the detail controls, and edits in those controls write back
 * into the item and redraw its row. _displayValueList and _displayResourceItem are set while
 * controls are filled, so their change events don't write the shown values back;
 * _displayValueListsAll and _displayResoursesAll likewise mute selection events during a rebuild.
 * Every row redraw sets _saveRequired, and the full rebuilds restore its earlier value, so only
 * real edits mark the document changed.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using galrarix.Schema.Foundry;

namespace galrarix.Windows
{
    // Value Lists and Resources tabs: the list rows, the detail panes and the handlers the designer wires.
    public partial class Foundry : Form
    {
        // ========================================================================================
        //VALUE LISTS
        // ========================================================================================

        private void DisplayValueListRow(ListViewItem row, ValueListItem vl)
        {
            // Columns are added when the first row is drawn, so the list needs no designer
            // columns; later calls leave them as they are.
            if (lvValueLists.Columns.Count == 0)
            {
                lvValueLists.Columns.Add(LanguageTextGet("Code"), 200);
                lvValueLists.Columns.Add(LanguageTextGet("Description"), 260);
                lvValueLists.Columns.Add(LanguageTextGet("Type"), 140);
            }
            while (row.SubItems.Count < 3) row.SubItems.Add("");
            // A row made by Items.Add has only one cell, so the padding above must run before
            // SubItems[1] and [2] are written; column 0 is the row's own Text.
            row.Text = vl.code;
            row.SubItems[1].Text = vl.description;
            row.SubItems[2].Text = vl.type;
            row.ImageKey = "Processes";
            // Tag holds the model object, so the selection handler can get from the row back to
            // its ValueListItem.
            row.Tag = vl;
            // Every redraw counts as an edit; DisplayValueListsAll saves and restores this flag
            // around its loop, so a plain rebuild does not leave it set.
            _saveRequired = true;
        }

        private void DisplayValueListsAll(Guid selectID)
        {
            // Kept here and written back after the loop, because each DisplayValueListRow call
            // below sets _saveRequired.
            bool saveRequired = _saveRequired;
            // While set, lvValueLists_ItemSelectionChanged returns, so clearing and refilling the
            // list does not redraw the detail pane for each row.
            _displayValueListsAll = true;
            lvValueLists.BeginUpdate();
            lvValueLists.Items.Clear();
            ListViewItem selectRow = null;
            foreach (ValueListItem vl in _foundryItem.valueLists.items)
            {
                ListViewItem row = lvValueLists.Items.Add(vl.code);
                DisplayValueListRow(row, vl);
                // If no item has selectID (the delete handler passes Guid.Empty), the first row is
                // chosen below instead.
                if (vl.ID == selectID) selectRow = row;
            }
            lvValueLists.EndUpdate();
            _displayValueListsAll = false;
            _saveRequired = saveRequired;
            if (selectRow == null && lvValueLists.Items.Count > 0) selectRow = lvValueLists.Items[0];
            // Setting Selected raises ItemSelectionChanged, which is no longer muted and fills the
            // detail pane; an empty list clears the pane directly instead.
            if (selectRow != null) { selectRow.Selected = true; selectRow.EnsureVisible(); }
            else DisplayValueListItem(null, null);
        }

        /// <summary>
        /// Shows a value list. A plain list (no type) shows its rows in the buffer, one a line as
        /// "code,description[,value]"; the other types keep their script in the buffer as it is.
        /// </summary>
        private void DisplayValueListItem(ListViewItem row, ValueListItem vl)
        {
            // While set, the TextChanged and CheckedChanged handlers ignore the changes made
            // below; the finally block resets it even if filling throws.
            _displayValueList = true;
            try
            {
                // The row and item kept here are what the edit handlers write to; when they are
                // null the handlers return at once.
                _valueListViewItem = row;
                _valueList = vl;
                txValueListCode.Enabled = txValueListDescription.Enabled = txValueListBuffer.Enabled = vl != null;
                // With nothing selected, a new empty ValueListItem supplies the values shown, so
                // the fields show its defaults and not the text of the last item.
                if (vl == null) vl = new ValueListItem();
                txValueListCode.Text = vl.code;
                txValueListDescription.Text = vl.description;
                // Any type other than the seven named ones, "" included, checks the lookup option.
                // The CheckedChanged that this raises is ignored by ValueListTypeSet while
                // _displayValueList is set.
                switch (vl.type)
                {
                    case "TextStateValue": opValueListTypeTextStateValue.Checked = true; break;
                    case "SqlStateValue": opValueListTypeSqlStateValue.Checked = true; break;
                    case "SqlStateValueUser": opValueListTypeSqlStateValueUser.Checked = true; break;
                    case "JavaScript": opValueListTypeJavaScript.Checked = true; break;
                    case "JavaScriptUser": opValueListTypeJavaScriptUser.Checked = true; break;
                    case "SqlProcess": opValueListTypeSqlProcess.Checked = true; break;
                    case "JavaScriptProcess": opValueListTypeJavaScriptProcess.Checked = true; break;
                    default: opValueListTypeLookup.Checked = true; break;
                }
                // The empty type shows its rows as text; any other type shows its stored buf after
                // Strings.GroomCrLfForTextBox.
                txValueListBuffer.Text = vl.type.Length == 0 ? ValueListRowsText(vl) : galrarix.Library.Strings.GroomCrLfForTextBox(vl.buf);
            }
            finally
            {
                _displayValueList = false;
            }
        }

        /// <summary>
        /// Row code "A" and description "Alpha" with rawValue "" give "A,Alpha\r\n"; with rawValue
        /// "1" they give "A,Alpha,1\r\n". This is the form ValueListRowsSet reads back.
        /// </summary>
        private static string ValueListRowsText(ValueListItem vl)
        {
            var sb = new System.Text.StringBuilder();
            foreach (ValueListRowItem r in vl.items)
            {
                sb.Append(r.code).Append(',').Append(r.description);
                if (r.rawValue.Length > 0) sb.Append(',').Append(r.rawValue);
                sb.Append("\r\n");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Rebuilds vl.items from scratch on every call, so the text is the whole list; rows
        /// dropped from the text are dropped from the list.
        /// </summary>
        private static void ValueListRowsSet(ValueListItem vl, string text)
        {
            vl.items.Clear();
            // Removing "\r" first lets CRLF and LF line endings split the same way.
            foreach (string line in text.Replace("\r", "").Split('\n'))
            {
                // Blank or whitespace-only lines add no row.
                if (line.Trim().Length == 0) continue;
                // With a limit of 3, later commas stay in the value: "B, Beta , x,y" gives code
                // "B", description "Beta" and value "x,y". A line "C" alone gives code "C",
                // description "C" and an empty value.
                string[] parts = line.Split(new[] { ',' }, 3);
                vl.items.Add(new ValueListRowItem(parts[0].Trim(), parts.Length > 1 ? parts[1].Trim() : parts[0].Trim(), parts.Length > 2 ? parts[2].Trim() : ""));
            }
        }

        private void lvValueLists_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // Ignored while DisplayValueListsAll rebuilds the list.
            if (_displayValueListsAll) return;
            try
            {
                // Only a single selected row is shown; no selection or several selected rows clear
                // the pane.
                if (lvValueLists.SelectedItems.Count == 1) DisplayValueListItem(lvValueLists.SelectedItems[0], lvValueLists.SelectedItems[0].Tag as ValueListItem);
                else DisplayValueListItem(null, null);
            }
            catch (Exception ex)
            {
                // Errors are reported through Log.ShowError with the type and method name, instead
                // of leaving the event handler.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btSideValueListNew_Click(object sender, EventArgs e)
        {
            ValueListItem vl = new ValueListItem();
            // The code comes from the count of lists, so with three lists the new one is
            // "vlList4"; its description starts equal to its code.
            int no = _foundryItem.valueLists.items.Count + 1;
            vl.code = "vlList" + no;
            vl.description = vl.code;
            _foundryItem.valueLists.items.Add(vl);
            // The rebuild selects the new list by its ID, so the detail pane shows it before focus
            // moves to its code.
            DisplayValueListsAll(vl.ID);
            txValueListCode.Focus();
        }

        private void btSideValueListDelete_Click(object sender, EventArgs e)
        {
            if (_valueList == null) return;
            // Any answer other than Yes leaves the list untouched.
            if (MessageBox.Show(LanguageTextGet("DeleteItemCodeConfirm", _valueList.code), this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            _foundryItem.valueLists.items.Remove(_valueList);
            // Guid.Empty matches no row here, so the first remaining list is selected, or the pane
            // is cleared if none remain.
            DisplayValueListsAll(Guid.Empty);
            // Set after the rebuild, because DisplayValueListsAll restores the flag it found on
            // entry.
            _saveRequired = true;
        }

        private void btValueSideMoveUp_Click(object sender, EventArgs e)
        {
            if (_valueList == null) return;
            _foundryItem.valueLists.FieldMoveUp(_valueList);
            // Rebuilding with the same ID keeps the moved list selected at its new position.
            DisplayValueListsAll(_valueList.ID);
            _saveRequired = true;
        }

        private void btValueSideMoveDown_Click(object sender, EventArgs e)
        {
            if (_valueList == null) return;
            // Rebuilding with the same ID keeps the moved list selected at its new position.
            _foundryItem.valueLists.FieldMoveDown(_valueList);
            DisplayValueListsAll(_valueList.ID);
            _saveRequired = true;
        }

        private void txValueListCode_TextChanged(object sender, EventArgs e)
        {
            // Ignores changes made while the pane is being filled, and changes made with no list
            // selected.
            if (_displayValueList || _valueListViewItem == null) return;
            // The code is stored after CodeGroomForInvalidChars; the text box keeps what was
            // typed.
            _valueList.code = galrarix.Library.Strings.CodeGroomForInvalidChars(txValueListCode.Text);
            DisplayValueListRow(_valueListViewItem, _valueList);
        }

        private void txValueListDescription_TextChanged(object sender, EventArgs e)
        {
            if (_displayValueList || _valueListViewItem == null) return;
            _valueList.description = txValueListDescription.Text;
            DisplayValueListRow(_valueListViewItem, _valueList);
        }

        private void txValueListBuffer_TextChanged(object sender, EventArgs e)
        {
            if (_displayValueList || _valueListViewItem == null) return;
            // The type decides where the text goes: a lookup list is parsed into rows on every
            // change, and other types store the text as it is.
            if (_valueList.type.Length == 0) ValueListRowsSet(_valueList, txValueListBuffer.Text);
            else _valueList.buf = txValueListBuffer.Text;
            DisplayValueListRow(_valueListViewItem, _valueList);
        }

        /// <summary>Sets the list's type from the checked option; the buffer moves between rows and script.</summary>
        private void ValueListTypeSet(RadioButton option, string type)
        {
            // Both the option being unchecked and the one being checked raise CheckedChanged; the
            // Checked test keeps only the newly checked one, so the type is set once.
            if (_displayValueList || _valueListViewItem == null || !option.Checked) return;
            // The buffer is read before the type changes, so its text carries over: from lookup to
            // a script type, the row text becomes buf; from a script type to lookup, the script
            // lines are parsed as rows.
            string text = txValueListBuffer.Text;
            _valueList.type = type;
            if (type.Length == 0) ValueListRowsSet(_valueList, text);
            else _valueList.buf = text;
            DisplayValueListRow(_valueListViewItem, _valueList);
        }

        /// <summary>
        /// Lookup is stored as the empty type.
        /// </summary>
        private void opValueListTypeLookup_CheckedChanged(object sender, EventArgs e) { ValueListTypeSet(opValueListTypeLookup, ""); }
        private void opValueListTypeTextStateValue_CheckedChanged(object sender, EventArgs e) { ValueListTypeSet(opValueListTypeTextStateValue, "TextStateValue"); }
        private void opValueListTypeSqlStateValue_CheckedChanged(object sender, EventArgs e) { ValueListTypeSet(opValueListTypeSqlStateValue, "SqlStateValue"); }
        private void opValueListTypeSqlStateValueUser_CheckedChanged(object sender, EventArgs e) { ValueListTypeSet(opValueListTypeSqlStateValueUser, "SqlStateValueUser"); }
        private void opValueListTypeJavaScript_CheckedChanged(object sender, EventArgs e) { ValueListTypeSet(opValueListTypeJavaScript, "JavaScript"); }
        private void opValueListTypeJavaScriptUser_CheckedChanged(object sender, EventArgs e) { ValueListTypeSet(opValueListTypeJavaScriptUser, "JavaScriptUser"); }
        private void opValueListTypeSqlProcess_CheckedChanged(object sender, EventArgs e) { ValueListTypeSet(opValueListTypeSqlProcess, "SqlProcess"); }
        private void opValueListTypeJavaScriptProcess_CheckedChanged(object sender, EventArgs e) { ValueListTypeSet(opValueListTypeJavaScriptProcess, "JavaScriptProcess"); }

        // ========================================================================================
        //RESOURCES
        // ========================================================================================

        private void DisplayResourceItemRow(ListViewItem row, ResourceItem ri)
        {
            // Called with null when nothing is shown; that draws nothing.
            if (row == null || ri == null) return;
            // Columns are added when the first row is drawn.
            if (lvResources.Columns.Count == 0)
            {
                lvResources.Columns.Add(LanguageTextGet("Type"), 110);
                lvResources.Columns.Add(LanguageTextGet("Code"), 220);
                lvResources.Columns.Add(LanguageTextGet("Description"), 200);
                lvResources.Columns.Add(LanguageTextGet("Menu"), 120);
                lvResources.Columns.Add(LanguageTextGet("Status"), 160);
                lvResources.Columns.Add(LanguageTextGet("Modified"), 130);
                lvResources.Columns.Add(LanguageTextGet("Size"), 70);
            }
            while (row.SubItems.Count < 7) row.SubItems.Add("");
            row.Text = ri.type;
            row.SubItems[1].Text = ri.code;
            row.SubItems[2].Text = ri.description;
            // Menu "Tools" with title "Import" shows "Tools / Import"; with no title it shows
            // "Tools".
            row.SubItems[3].Text = ri.menu + (ri.menuTitle.Length > 0 ? " / " + ri.menuTitle : "");
            row.SubItems[4].Text = ri.status;
            // DateTime.MinValue is shown blank; other dates are converted to local time, for
            // example "2020-01-31 14:05".
            row.SubItems[5].Text = ri.modifiedDate == DateTime.MinValue ? "" : ri.modifiedDate.ToLocalTime().ToString("yyyy-MM-dd HH:mm");
            row.SubItems[6].Text = ri.size.ToString();
            row.ImageKey = "Import";
            row.Tag = ri;
            // As with value lists, each redraw marks an edit, and DisplayResourcesAll restores the
            // flag afterwards.
            _saveRequired = true;
        }

        private void DisplayResourcesAll(Guid selectID)
        {
            bool saveRequired = _saveRequired;
            // Unlike value lists, Guid.Empty here means keep the current resource selected, and
            // the first row is used only if that fails.
            if (selectID == Guid.Empty && _resourceItem != null) selectID = _resourceItem.ID;
            // Mutes lvResources_SelectedIndexChanged during the rebuild.
            _displayResoursesAll = true;
            lvResources.BeginUpdate();
            lvResources.Items.Clear();
            ListViewItem selectRow = null;
            foreach (ResourceItem ri in _foundryItem.resources.items)
            {
                ListViewItem row = lvResources.Items.Add(ri.type);
                DisplayResourceItemRow(row, ri);
                if (ri.ID == selectID) selectRow = row;
            }
            lvResources.EndUpdate();
            _displayResoursesAll = false;
            _saveRequired = saveRequired;
            if (selectRow == null && lvResources.Items.Count > 0) selectRow = lvResources.Items[0];
            // Setting Selected raises SelectedIndexChanged, which fills the pane.
            if (selectRow != null) { selectRow.Selected = true; selectRow.EnsureVisible(); }
            else DisplayResourceItem(null, null);
        }

        private void DisplayResourceItem(ListViewItem row, ResourceItem ri)
        {
            // While set, ResourceTypeSet and txResourceCode_TextChanged ignore the control changes
            // made below.
            _displayResourceItem = true;
            try
            {
                _resourceViewItem = row;
                _resourceItem = ri;
                // A new empty ResourceItem supplies blank values when nothing is selected;
                // _resourceItem stays null.
                if (ri == null) ri = new ResourceItem();
                // Unknown or empty types check the None option.
                switch (ri.type)
                {
                    case "Publisher": opResourcePublisher.Checked = true; break;
                    case "DashboardPage": opResourceDashboardPage.Checked = true; break;
                    case "ReportRows": opResourceReportRows.Checked = true; break;
                    case "ScheduledTask": opResourceScheduledTask.Checked = true; break;
                    case "File": opResourceFile.Checked = true; break;
                    case "FileOpen": opResourceFileOpen.Checked = true; break;
                    case "Folder": opResourceFolder.Checked = true; break;
                    default: opResourceNone.Checked = true; break;
                }
                txResourceCode.Text = ri.code;
                cbResourceMenu.Text = ri.menu;
                txResourceMenuTitle.Text = ri.menuTitle;
                ckResourceDataModelInclude.Checked = ri.dataModelEmbedded;
                ckResourceExecute.Checked = ri.execute;
                // Reads _resourceItem and not ri, so with no selection the link is blank.
                DisplayResourceImportLink();
            }
            finally
            {
                _displayResourceItem = false;
            }
        }

        /// <summary>
        /// The import link of a resource embedded in the data model: the product code, the type and
        /// the code, as the data model installer looks it up.
        /// </summary>
        private void DisplayResourceImportLink()
        {
            // Foundry code "crm", type "File" and code "a.txt" give "crm/File/a.txt"; the link is
            // blank unless the resource is embedded and has a type.
            txResourceImport.Text = _resourceItem != null && _resourceItem.dataModelEmbedded && _resourceItem.type.Length > 0
                ? _foundryItem.code + "/" + _resourceItem.type + "/" + _resourceItem.code
                : "";
        }

        /// <summary>Sets the current resource's type from the checked option and syncs its content.</summary>
        private void ResourceTypeSet()
        {
            // Ignores option changes made while the pane is being filled or with nothing selected.
            if (_displayResourceItem || _resourceViewItem == null || _resourceItem == null) return;
            try
            {
                // The first checked option wins; None, or no checked option, gives "".
                string type = opResourcePublisher.Checked ? "Publisher"
                    : opResourceDashboardPage.Checked ? "DashboardPage"
                    : opResourceReportRows.Checked ? "ReportRows"
                    : opResourceScheduledTask.Checked ? "ScheduledTask"
                    : opResourceFile.Checked ? "File"
                    : opResourceFileOpen.Checked ? "FileOpen"
                    : opResourceFolder.Checked ? "Folder"
                    : "";
                // Events from both the unchecked and the checked option reach this method;
                // whichever finds the type already stored returns, so the content is reset only
                // once.
                if (type == _resourceItem.type) return;
                _resourceItem.type = type;
                // The old type's content is dropped before ResourceSyncItem runs for the new type.
                _resourceItem.buf = "";
                ResourceSyncItem(_resourceItem, true);
                // Refreshed after the type changes, because the link contains the type.
                DisplayResourceImportLink();
                DisplayResourceItemRow(_resourceViewItem, _resourceItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Every option calls ResourceTypeSet, which reads all the options itself and so needs no
        /// argument.
        /// </summary>
        private void opResourceNone_CheckedChanged(object sender, EventArgs e) { ResourceTypeSet(); }
        private void opResourcePublisher_CheckedChanged(object sender, EventArgs e) { ResourceTypeSet(); }
        private void opResourceDashboardPage_CheckedChanged(object sender, EventArgs e) { ResourceTypeSet(); }
        private void opResourceReportRows_CheckedChanged(object sender, EventArgs e) { ResourceTypeSet(); }
        private void opResourceScheduledTask_CheckedChanged(object sender, EventArgs e) { ResourceTypeSet(); }
        private void opResourceFile_CheckedChanged(object sender, EventArgs e) { ResourceTypeSet(); }

        private void lvResources_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignored while DisplayResourcesAll rebuilds the list.
            if (_displayResoursesAll) return;
            try
            {
                // Only a single selected row is shown; otherwise the pane is cleared.
                if (lvResources.SelectedItems.Count == 1) DisplayResourceItem(lvResources.SelectedItems[0], lvResources.SelectedItems[0].Tag as ResourceItem);
                else DisplayResourceItem(null, null);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txResourceCode_TextChanged(object sender, EventArgs e)
        {
            if (_displayResourceItem || _resourceViewItem == null || _resourceItem == null) return;
            try
            {
                // The trimmed code is stored first, because ResourceSyncItem, the import link and
                // the row all read the updated item.
                _resourceItem.code = txResourceCode.Text.Trim();
                ResourceSyncItem(_resourceItem, true);
                DisplayResourceImportLink();
                DisplayResourceItemRow(_resourceViewItem, _resourceItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btResouceSideNew_Click(object sender, EventArgs e)
        {
            // The resource list is created on first use.
            if (_foundryItem.resources == null) _foundryItem.resources = new ResourceList();
            ResourceItem ri = new ResourceItem();
            // displayOrder is the count before the add, so it is the new item's zero-based
            // position at the end; with two resources it is 2.
            ri.displayOrder = _foundryItem.resources.items.Count;
            _foundryItem.resources.items.Add(ri);
            // The rebuild selects the new resource, so its detail pane is shown before focus moves
            // to the code.
            DisplayResourcesAll(ri.ID);
            txResourceCode.Focus();
        }

        /// <summary>Picks the file or folder of a File, FileOpen or Folder resource.</summary>
        private void btResourceLookup_Click(object sender, EventArgs e)
        {
            if (_resourceItem == null) return;
            try
            {
                // Only Folder, File and FileOpen open a dialog; other types do nothing.
                if (_resourceItem.type == "Folder")
                {
                    using (var dialog = new FolderBrowserDialog())
                    {
                        // The dialog starts from the current code.
                        dialog.SelectedPath = txResourceCode.Text;
                        // Setting txResourceCode.Text raises txResourceCode_TextChanged, which
                        // stores the path in the resource. Cancelling the dialog changes nothing.
                        if (dialog.ShowDialog(this) == DialogResult.OK) txResourceCode.Text = dialog.SelectedPath;
                    }
                }
                else if (_resourceItem.type == "File" || _resourceItem.type == "FileOpen")
                {
                    using (var dialog = new OpenFileDialog())
                    {
                        dialog.FileName = txResourceCode.Text;
                        if (dialog.ShowDialog(this) == DialogResult.OK) txResourceCode.Text = dialog.FileName;
                    }
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
    }
}
