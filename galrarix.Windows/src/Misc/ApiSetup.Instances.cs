/*
 * Manages the instance and table-settings parts of the API setup form. Each instance row in
 * lvInstances carries an ApiSetupInstanceItem in its Tag. The editor handlers copy each edit into
 * the current item (_instanceItem) and its row (_instanceViewItem) and raise _instanceSaveData;
 * btInstanceSave_Click then sends every non-blank row to the gateway's writeback service in one
 * batch. TableDisplay reads table settings from the __sysMetaTableSettings table into the cached
 * _tableList and filters them into lvTables by instance and search text, and TableDisplayItem
 * fills the detail controls for one cached item. The three save flags decide whether closing asks
 * for confirmation first.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;
using galrarix.Library;
using galrarix.DataProvider;
using galrarix.Eval;

namespace galrarix.Windows.Misc
    {
    public partial class ApiSetup : System.Windows.Forms.Form
        {
        /// <summary>
        /// Closes the form. When instance, table or scheduler data has unsaved changes, it asks
        /// first and stops on any answer other than Yes.
        /// </summary>
        private void btClose_Click(System.Object sender, System.EventArgs e)
            {
            // Any exception from the prompt or the server shutdown is swallowed, so Close below
            // still runs and the form shuts even if the gateway server fails to stop.
            try
                {
                // Any one of the three dirty flags is enough to trigger the prompt. Cancel and No
                // both keep the form open.
                if (_instanceSaveData || _tableSaveData || _schedulerDataSave)
                    {
                    if (System.Windows.Forms.MessageBox.Show(_localization.GetText("DataSaveExitWithoutSavingConfirm"), _localization.GetText("DataSave"), System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes)
                        {
                        return;
                        }
                    }
                // The gateway server is shut down only after the user has agreed to leave, or when
                // nothing is dirty.
                _gateway.server.Shutdown();
                }
            catch
                {
                }
            Close();
            }

        /// <summary>
        /// Saves the whole instance list in one writeback batch. The display list for the instance
        /// table gives the column layout, and each qualifying row becomes one record in that
        /// layout.
        /// </summary>
        private void btInstanceSave_Click(System.Object sender, System.EventArgs e)
            {
            try
                {
                // Nothing is sent unless something was edited and there is at least one row. An
                // edited but empty list is therefore never written.
                if (!(_instanceSaveData && lvInstances.Items.Count > 0))
                    {
                    return;
                    }
                // Builds a Detail-mode request for the product's instance table. It is used only
                // to fetch the writeback display list that fixes the column order of each record.
                galrarix.Query.Command.Item son_id = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, _productItem.code, _instanceTable.code);
                galrarix.Types.Writeback.DisplayList son_dispList;
                galrarix.Types.Writeback.DataList son_datList = new galrarix.Types.Writeback.DataList();
                // Without a display list there is no column layout to fill, so the save is
                // abandoned before any record is built.
                if (!_gateway.writeback.GetDisplayList(_userSessionID, son_id, out son_dispList))
                    {
                    galrarix.Debug.Log.ShowError("Error when saving Instance data can't get display list", _instanceTable.code);
                    return;
                    }
                foreach (System.Windows.Forms.ListViewItem son_row in lvInstances.Items)
                    {
                    galrarix.Schema.Product.ApiSetupInstanceItem son_instItem = son_row.Tag as galrarix.Schema.Product.ApiSetupInstanceItem;
                    // A row is sent only if its Tag holds an instance item and at least one of
                    // code, description or data URL is non-empty. For example, a row whose three
                    // fields are all empty is skipped, even when other fields such as tenant or
                    // client id are filled.
                    if ((son_instItem != null) && (son_instItem.code.Length > 0 || son_instItem.description.Length > 0 || son_instItem.dataUrl.Length > 0))
                        {
                        galrarix.Types.Writeback.DataRecordItem son_rec = new galrarix.Types.Writeback.DataRecordItem();
                        // InstanceItemWritebackTansfer fills the record in display-list order and
                        // is expected to tag it with the source item, just as
                        // TableItemWritebackTansfer does for tables.
                        InstanceItemWritebackTansfer(son_dispList, son_rec, son_instItem);
                        son_datList.Add(son_rec);
                        }
                    }
                // The display list is attached to the batch so that Execute can read the columns
                // of every record.
                son_datList.displayList = son_dispList;
                galrarix.Types.Writeback.StatusList son_status;
                // On failure the general error message is shown, and the method returns without
                // reloading the list, so the user's edits stay on screen.
                if (!_gateway.writeback.Execute(_userSessionID, son_datList, out son_status))
                    {
                    System.Windows.Forms.MessageBox.Show(son_status.errorMessageGeneral, _localization.GetText("Error") + ": " + _localization.GetText("ApplicationInstance"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    // Tries to highlight the row at the index reported by the first status item. A
                    // missing item or an out-of-range index throws, which is swallowed, and the
                    // method just returns.
                    try
                        {
                        lvInstances.Items[son_status.items[0].rowIndex].Selected = true;
                        return;
                        }
                    catch
                        {
                        return;
                        }
                    }
                // On success the list is reloaded from storage, so the rows and their tags reflect
                // what was saved.
                InstanceDisplay();
                }
            catch (System.Exception son_E1)
                {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, son_E1.Message);
                return;
                }
            }

        /// <summary>
        /// Starts a new instance item, appends a row for it and selects that row. The item is not
        /// stored until the list is saved.
        /// </summary>
        private void btInstanceSideNew_Click(System.Object sender, System.EventArgs e)
            {
            try
                {
                _instanceItem = new galrarix.Schema.Product.ApiSetupInstanceItem();
                // The first instance in an empty list gets the fixed code PRIME.
                if (lvInstances.Items.Count == 0)
                    {
                    _instanceItem.code = "PRIME";
                    _instanceItem.description = "Primary Instance";
                    }
                else
                    {
                    // Later instances get a code built from the current time of day. For example,
                    // at 14:05:09 the code is SI140509, and the description is the localized
                    // new-item text followed by that code.
                    _instanceItem.code = "SI" + System.DateTime.Now.ToString("HHmmss");
                    _instanceItem.description = _localization.GetText("ItemNew") + " " + _instanceItem.code;
                    }
                // The cyan colour together with the enabled button shows that there are pending
                // changes, matching the dirty flag set next.
                btInstanceSave.BackColor = System.Drawing.Color.Cyan;
                btInstanceSave.Enabled = true;
                _instanceSaveData = true;
                System.Windows.Forms.ListViewItem son_row = new System.Windows.Forms.ListViewItem();
                // The row is added to the list before it is filled, so InstanceDisplayRowUpdate
                // works on a row that already belongs to the list view.
                lvInstances.Items.Add(son_row);
                InstanceDisplayRowUpdate(_instanceItem, son_row);
                son_row.Selected = true;
                }
            catch (System.Exception son_E1)
                {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, son_E1.Message);
                return;
                }
            }

        /// <summary>
        /// Duplicates the current instance item into a new row, with a fresh code and a marked
        /// description. It does nothing when no instance is current.
        /// </summary>
        private void btInstanceSideCopy_Click(System.Object sender, System.EventArgs e)
            {
            try
                {
                if (_instanceItem == null)
                    {
                    return;
                    }
                // Clone gives a separate item, so the edits below do not touch the source row's
                // item.
                galrarix.Schema.Product.ApiSetupInstanceItem son_item = _instanceItem.Clone();
                // This branch only runs if an item is current while the list has no rows. In that
                // case the copy takes the primary code and description, as a new item would.
                if (lvInstances.Items.Count == 0)
                    {
                    son_item.code = "PRIME";
                    son_item.description = "Primary Instance";
                    }
                else
                    {
                    // The time-based code follows the same scheme as a new item, for example
                    // SI093000 at 09:30:00. The copied description keeps the source text and adds
                    // the localized copy marker in parentheses.
                    son_item.code = "SI" + System.DateTime.Now.ToString("HHmmss");
                    son_item.description = son_item.description + " (" + _localization.GetText("DataCopy") + ")";
                    }
                // Resetting rowID to -1 stops the copy from carrying the source row's identifier
                // into the save.
                son_item.rowID = -1;
                btInstanceSave.BackColor = System.Drawing.Color.Cyan;
                btInstanceSave.Enabled = true;
                _instanceSaveData = true;
                System.Windows.Forms.ListViewItem son_row = new System.Windows.Forms.ListViewItem();
                lvInstances.Items.Add(son_row);
                InstanceDisplayRowUpdate(son_item, son_row);
                son_row.Selected = true;
                // The copy becomes the current item only after its row has been added and
                // selected.
                _instanceItem = son_item;
                }
            catch (System.Exception son_E1)
                {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, son_E1.Message);
                return;
                }
            }

        /// <summary>
        /// Reloads the instance list from storage and throws away any unsaved edits, after
        /// confirmation when there are some.
        /// </summary>
        private void btInstanceSideRefresh_Click(System.Object sender, System.EventArgs e)
            {
            try
                {
                // With pending edits the prompt runs, and only a No answer goes on to reload. Yes
                // and Cancel both return and leave the edits in place. With no pending edits it
                // reloads without asking.
                if (_instanceSaveData && System.Windows.Forms.MessageBox.Show(_localization.GetText("ApplyOrSaveBeforeUseFunc"), _localization.GetText("DataRefresh"), System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.No)
                    {
                    return;
                    }
                InstanceDisplay();
                }
            catch (System.Exception son_E1)
                {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, son_E1.Message);
                return;
                }
            }

        /// <summary>
        /// The side-panel delete and the main delete button share one path and both pass true. The
        /// cleardown button passes false.
        /// </summary>
        private void btInstanceSideDelete_Click(System.Object sender, System.EventArgs e)
            {
            InstanceDeleteOrCleardown(true);
            }

        private void btInstanceDelete_Click(System.Object sender, System.EventArgs e)
            {
            InstanceDeleteOrCleardown(true);
            }

        private void btInstanceCleardown_Click(System.Object sender, System.EventArgs e)
            {
            InstanceDeleteOrCleardown(false);
            }

        /// <summary>
        /// Each editor handler below uses the same pattern. It does nothing while
        /// _instanceDisplayMode is set or no item is current, reports the old and new value to
        /// InstanceItemChange before assigning, and then redraws the current row.
        /// </summary>
        private void txInstanceCode_TextChanged(System.Object sender, System.EventArgs e)
            {
            try
                {
                if (_instanceDisplayMode || _instanceItem == null)
                    {
                    return;
                    }
                // The code is trimmed and stripped of invalid characters before it is compared, so
                // the change is reported with the value that will actually be stored.
                InstanceItemChange(_instanceItem.code, galrarix.Library.Strings.CodeGroomForInvalidChars(txInstanceCode.Text.Trim()));
                _instanceItem.code = galrarix.Library.Strings.CodeGroomForInvalidChars(txInstanceCode.Text.Trim());
                // The groomed code is written back into the box, so the box shows exactly what the
                // item holds once invalid characters are removed.
                txInstanceCode.Text = _instanceItem.code;
                InstanceDisplayRowUpdate(_instanceItem, _instanceViewItem);
                }
            catch (System.Exception son_E1)
                {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, son_E1.Message);
                return;
                }
            }

        /// <summary>
        /// Description edits are trimmed before they are stored. Leading or trailing spaces never
        /// reach the item.
        /// </summary>
        private void txInstanceDescription_TextChanged(System.Object sender, System.EventArgs e)
            {
            try
                {
                if (_instanceDisplayMode || _instanceItem == null)
                    {
                    return;
                    }
                InstanceItemChange(_instanceItem.description, txInstanceDescription.Text.Trim());
                _instanceItem.description = txInstanceDescription.Text.Trim();
                InstanceDisplayRowUpdate(_instanceItem, _instanceViewItem);
                }
            catch (System.Exception son_E1)
                {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, son_E1.Message);
                return;
                }
            }

        /// <summary>
        /// The data URL counts as content on save. A row with only a data URL is still written.
        /// </summary>
        private void txInstanceDataUrl_TextChanged(System.Object sender, System.EventArgs e)
            {
            try
                {
                if (_instanceDisplayMode || _instanceItem == null)
                    {
                    return;
                    }
                InstanceItemChange(_instanceItem.dataUrl, txInstanceDataUrl.Text.Trim());
                _instanceItem.dataUrl = txInstanceDataUrl.Text.Trim();
                InstanceDisplayRowUpdate(_instanceItem, _instanceViewItem);
                }
            catch (System.Exception son_E1)
                {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, son_E1.Message);
                return;
                }
            }

        private void txInstanceAppUrl_TextChanged(System.Object sender, System.EventArgs e)
            {
            try
                {
                if (_instanceDisplayMode || _instanceItem == null)
                    {
                    return;
                    }
                InstanceItemChange(_instanceItem.appUrl, txInstanceAppUrl.Text.Trim());
                _instanceItem.appUrl = txInstanceAppUrl.Text.Trim();
                InstanceDisplayRowUpdate(_instanceItem, _instanceViewItem);
                }
            catch (System.Exception son_E1)
                {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, son_E1.Message);
                return;
                }
            }

        private void txInstanceTenantID_TextChanged(System.Object sender, System.EventArgs e)
            {
            try
                {
                if (_instanceDisplayMode || _instanceItem == null)
                    {
                    return;
                    }
                InstanceItemChange(_instanceItem.tenantId, txInstanceTenantID.Text.Trim());
                _instanceItem.tenantId = txInstanceTenantID.Text.Trim();
                InstanceDisplayRowUpdate(_instanceItem, _instanceViewItem);
                }
            catch (System.Exception son_E1)
                {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, son_E1.Message);
                return;
                }
            }

        private void txInstanceClientId_TextChanged(System.Object sender, System.EventArgs e)
            {
            try
                {
                if (_instanceDisplayMode || _instanceItem == null)
                    {
                    return;
                    }
                InstanceItemChange(_instanceItem.clientId, txInstanceClientId.Text.Trim());
                _instanceItem.clientId = txInstanceClientId.Text.Trim();
                InstanceDisplayRowUpdate(_instanceItem, _instanceViewItem);
                }
            catch (System.Exception son_E1)
                {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, son_E1.Message);
                return;
                }
            }

        /// <summary>
        /// Like the other text fields, the client secret is stored trimmed on the in-memory item
        /// and is written to storage only on save.
        /// </summary>
        private void txInstanceClientSecret_TextChanged(System.Object sender, System.EventArgs e)
            {
            try
                {
                if (_instanceDisplayMode || _instanceItem == null)
                    {
                    return;
                    }
                InstanceItemChange(_instanceItem.clientSecret, txInstanceClientSecret.Text.Trim());
                _instanceItem.clientSecret = txInstanceClientSecret.Text.Trim();
                InstanceDisplayRowUpdate(_instanceItem, _instanceViewItem);
                }
            catch (System.Exception son_E1)
                {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, son_E1.Message);
                return;
                }
            }

        private void txInstanceUserName_TextChanged(System.Object sender, System.EventArgs e)
            {
            try
                {
                if (_instanceDisplayMode || _instanceItem == null)
                    {
                    return;
                    }
                InstanceItemChange(_instanceItem.userName, txInstanceUserName.Text.Trim());
                _instanceItem.userName = txInstanceUserName.Text.Trim();
                InstanceDisplayRowUpdate(_instanceItem, _instanceViewItem);
                }
            catch (System.Exception son_E1)
                {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, son_E1.Message);
                return;
                }
            }

        private void txInstanceUserPassword_TextChanged(System.Object sender, System.EventArgs e)
            {
            try
                {
                if (_instanceDisplayMode || _instanceItem == null)
                    {
                    return;
                    }
                InstanceItemChange(_instanceItem.userPassword, txInstanceUserPassword.Text.Trim());
                _instanceItem.userPassword = txInstanceUserPassword.Text.Trim();
                InstanceDisplayRowUpdate(_instanceItem, _instanceViewItem);
                }
            catch (System.Exception son_E1)
                {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, son_E1.Message);
                return;
                }
            }

        private void txInstanceOther_TextChanged(System.Object sender, System.EventArgs e)
            {
            try
                {
                if (_instanceDisplayMode || _instanceItem == null)
                    {
                    return;
                    }
                InstanceItemChange(_instanceItem.other, txInstanceOther.Text.Trim());
                _instanceItem.other = txInstanceOther.Text.Trim();
                InstanceDisplayRowUpdate(_instanceItem, _instanceViewItem);
                }
            catch (System.Exception son_E1)
                {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, son_E1.Message);
                return;
                }
            }

        private void txInstanceMetadata_TextChanged(System.Object sender, System.EventArgs e)
            {
            try
                {
                if (_instanceDisplayMode || _instanceItem == null)
                    {
                    return;
                    }
                InstanceItemChange(_instanceItem.meta, txInstanceMetadata.Text.Trim());
                _instanceItem.meta = txInstanceMetadata.Text.Trim();
                InstanceDisplayRowUpdate(_instanceItem, _instanceViewItem);
                }
            catch (System.Exception son_E1)
                {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, son_E1.Message);
                return;
                }
            }

        /// <summary>
        /// Boolean options go to InstanceItemChange as their string forms, such as "False" and
        /// "True", so the same string-based change check covers checkboxes and text boxes.
        /// </summary>
        private void ckInstanceActive_CheckedChanged(System.Object sender, System.EventArgs e)
            {
            try
                {
                if (_instanceDisplayMode || _instanceItem == null)
                    {
                    return;
                    }
                InstanceItemChange(_instanceItem.active.ToString(), ckInstanceActive.Checked.ToString());
                _instanceItem.active = ckInstanceActive.Checked;
                InstanceDisplayRowUpdate(_instanceItem, _instanceViewItem);
                }
            catch (System.Exception son_E1)
                {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, son_E1.Message);
                return;
                }
            }

        private void ckInstanceSync_CheckedChanged(System.Object sender, System.EventArgs e)
            {
            try
                {
                if (_instanceDisplayMode || _instanceItem == null)
                    {
                    return;
                    }
                InstanceItemChange(_instanceItem.sync.ToString(), ckInstanceSync.Checked.ToString());
                _instanceItem.sync = ckInstanceSync.Checked;
                InstanceDisplayRowUpdate(_instanceItem, _instanceViewItem);
                }
            catch (System.Exception son_E1)
                {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, son_E1.Message);
                return;
                }
            }

        private void ckInstanceAsynchronous_CheckedChanged(System.Object sender, System.EventArgs e)
            {
            try
                {
                if (_instanceDisplayMode || _instanceItem == null)
                    {
                    return;
                    }
                InstanceItemChange(_instanceItem.async.ToString(), ckInstanceAsynchronous.Checked.ToString());
                _instanceItem.async = ckInstanceAsynchronous.Checked;
                InstanceDisplayRowUpdate(_instanceItem, _instanceViewItem);
                }
            catch (System.Exception son_E1)
                {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, son_E1.Message);
                return;
                }
            }
        /// <summary>
        /// Rebuilds lvTables from the cached _tableList without querying again, keeping only items
        /// that pass both the search text and the instance filter. It does nothing if TableDisplay
        /// has not yet loaded the cache.
        /// </summary>
        public void TableDisplaySearchRefresh()
            {
            try
                {
                if (_tableList == null)
                    {
                    return;
                    }
                lvTables.Items.Clear();
                // The search text is lowercased once. Each candidate field is lowercased too, so
                // the substring match ignores case.
                String son_search = txTableSearch.Text.ToLower();
                String son_search2 = cbTableSearchInstance.Text;
                foreach (galrarix.Schema.Product.ApiSetupTableItem son_item in _tableList.items)
                    {
                    // An empty search matches every item. Otherwise a match in any of seven fields
                    // is enough: SQL name, description, module, preserve field, preserve data,
                    // delta field or sync mode. For example, "delta" matches every item whose mode
                    // is DELTA.
                    if (son_search.Length == 0 || son_item.sqlTableName.ToLower().Contains(son_search) || son_item.tableDescription.ToLower().Contains(son_search) || son_item.module.ToLower().Contains(son_search) || son_item.apiSyncPreserveField.ToLower().Contains(son_search) || son_item.apiSyncPreserveData.ToLower().Contains(son_search) || son_item.apiSyncDeltaField.ToLower().Contains(son_search) || son_item.apiSyncMode.ToLower().Contains(son_search))
                        {
                        // An empty instance filter shows items of every instance. "<DEFAULT>"
                        // shows only items with no instance code, and any other value must equal
                        // the item's instance code, ignoring case.
                        if (son_search2.Length > 0)
                            {
                            if (son_search2.Equals("<DEFAULT>"))
                                {
                                if (son_item.instanceCode.Length > 0)
                                    {
                                    continue;
                                    }
                                }
                            else if (!son_item.instanceCode.Equals(son_search2, StringComparison.OrdinalIgnoreCase))
                                {
                                continue;
                                }
                            }
                        // The row is added before it is filled, in the same order TableDisplay
                        // uses.
                        ListViewItem son_row = new System.Windows.Forms.ListViewItem();
                        lvTables.Items.Add(son_row);
                        TableDisplayRowUpdate(son_item, son_row);
                        }
                    }
                }
            catch (System.Exception son_E1)
                {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, son_E1.Message);
                return;
                }
            }

                /// <summary>
                /// Builds one writeback record from a table-settings item. It walks the display
                /// list in order and appends the item value for each column path it recognises, so
                /// the record's values follow the display list's column order. A display item whose
                /// path matches none of these adds nothing to the row.
                /// </summary>
                public void TableItemWritebackTansfer(galrarix.Types.Writeback.DisplayList wbdispList, galrarix.Types.Writeback.DataRecordItem row, galrarix.Schema.Product.ApiSetupTableItem record)
                    {
                    foreach (galrarix.Types.Writeback.DisplayItem son_dim in wbdispList.items)
                        {
                        if (son_dim.codePath.Equals("/TableModule"))
                            {
                            row.Add(record.module);
                            }
                        else if (son_dim.codePath.Equals("/SqlTableName"))
                            {
                            row.Add(record.sqlTableName);
                            }
                        else if (son_dim.codePath.Equals("/TableCode"))
                            {
                            row.Add(record.tableCode);
                            }
                        else if (son_dim.codePath.Equals("/TableDescr"))
                            {
                            row.Add(record.tableDescription);
                            }
                        else if (son_dim.codePath.Equals("/TableLevel"))
                            {
                            row.Add(record.tableLevel);
                            }
                        else if (son_dim.codePath.Equals("/__sysSyncInstances/Code"))
                            {
                            // An empty instance code is written as null rather than an empty
                            // string, so the default instance is stored as a missing instance
                            // reference.
                            if (record.instanceCode.Length == 0)
                                {
                                row.Add((object)null);
                                }
                            else
                                {
                                row.Add(record.instanceCode);
                                }
                            }
                        else if (son_dim.codePath.Equals("/TableSyncActive"))
                            {
                            // The sync-active flag is boxed explicitly so that the bool is passed
                            // as an object value.
                            row.Add((object)record.tableSyncActive);
                            }
                        else if (son_dim.codePath.Equals("/ApiSyncMode"))
                            {
                            row.Add(record.apiSyncMode);
                            }
                        else if (son_dim.codePath.Equals("/__sysMetaColumns*Delta/SqlColumnName"))
                            {
                            row.Add(record.apiSyncDeltaField);
                            }
                        else if (son_dim.codePath.Equals("/ApiSyncDeltaOffset"))
                            {
                            row.Add(record.apiSyncDeltaOffset);
                            }
                        else if (son_dim.codePath.Equals("/__sysMetaColumns*Preserve/SqlColumnName"))
                            {
                            row.Add(record.apiSyncPreserveField);
                            }
                        else if (son_dim.codePath.Equals("/ApiSyncPreserveData"))
                            {
                            row.Add(record.apiSyncPreserveData);
                            }
                        }
                    // The record keeps a reference to its source item, so a writeback result can
                    // be traced back to the item it came from.
                    row.tag = record;
                    }

        /// <summary>
        /// Loads every row of __sysMetaTableSettings into a new _tableList, rebuilds the lvTables
        /// columns and fills the list with the rows that pass the current filters. Afterwards the
        /// first row is selected, or the detail is cleared, and the save state is reset. If the
        /// settings table is missing or the query fails, it marks _failed and closes the form.
        /// </summary>
        public void TableDisplay()
            {
            try
                {
                _tableList = new galrarix.Schema.Product.ApiSetupTableList();
                // The filter text is read before the combo is cleared, so the user's choice can be
                // restored after the list is rebuilt.
                String son_search2 = cbTableSearchInstance.Text;
                cbTableSearchInstance.Items.Clear();
                cbTableSearchInstance.Items.Add("");
                cbTableSearchInstance.Items.Add("<DEFAULT>");
                // The filter offers an empty entry (all instances), "<DEFAULT>" (no instance) and
                // each non-empty instance code from _instanceList.
                foreach (galrarix.Schema.Product.ApiSetupInstanceItem son_instance in _instanceList.items)
                    {
                    if (son_instance.code.Length > 0)
                        {
                        cbTableSearchInstance.Items.Add(son_instance.code);
                        }
                    }
                // On the first load the filter starts at "<DEFAULT>". On later loads the previous
                // choice is kept, even if that code is no longer in the list.
                if (_tableDisplayFirstTime)
                    {
                    cbTableSearchInstance.Text = "<DEFAULT>";
                    }
                else
                    {
                    cbTableSearchInstance.Text = son_search2;
                    }
                // FindCode also sets _tableSettingsTable, which the query below needs for its
                // table code.
                if (!_productItem.table.FindCode("__sysMetaTableSettings", out _tableSettingsTable))
                    {
                    System.Windows.Forms.MessageBox.Show("Cannot find API table __sysMetaTableSettings" + _useControlPanelInstance, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    _failed = true;
                    Close();
                    return;
                    }
                galrarix.Query.Command.Item son_reqI = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, _productItem.code, _tableSettingsTable.code);
                // The thirteen output columns are added in a fixed order. Row cells are read by
                // position below, so cell 0 is TableModule and cell 12 is ApiSyncPreserveData.
                // Adding, removing or reordering an output changes which field every later cell
                // index fills.
                son_reqI.output.Add(new galrarix.Query.Command.OutputItem("/TableModule"));
                son_reqI.output.Add(new galrarix.Query.Command.OutputItem("/SqlTableName"));
                son_reqI.output.Add(new galrarix.Query.Command.OutputItem("/TableCode"));
                son_reqI.output.Add(new galrarix.Query.Command.OutputItem("/TableDescr"));
                son_reqI.output.Add(new galrarix.Query.Command.OutputItem("/TableLevel"));
                son_reqI.output.Add(new galrarix.Query.Command.OutputItem("/InstanceID"));
                son_reqI.output.Add(new galrarix.Query.Command.OutputItem("/__sysSyncInstances/Code"));
                son_reqI.output.Add(new galrarix.Query.Command.OutputItem("/TableSyncActive"));
                son_reqI.output.Add(new galrarix.Query.Command.OutputItem("/ApiSyncMode"));
                son_reqI.output.Add(new galrarix.Query.Command.OutputItem("/ApiSyncDeltaField"));
                son_reqI.output.Add(new galrarix.Query.Command.OutputItem("/ApiSyncDeltaOffset"));
                son_reqI.output.Add(new galrarix.Query.Command.OutputItem("/ApiSyncPreserveField"));
                son_reqI.output.Add(new galrarix.Query.Command.OutputItem("/ApiSyncPreserveData"));
                galrarix.Query.Data.Results son_results;
                // A failed query is reported with the request's status message, and the form
                // closes with _failed set.
                if (!_gateway.query.Execute(_userSessionID, son_reqI, true, out son_results))
                    {
                    System.Windows.Forms.MessageBox.Show("Cannot query table __sysMetaTableSettings most likely due to mismatch in schema" + _useControlPanelInstance + "\r\n\r\n" + son_reqI.status.message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    _failed = true;
                    Close();
                    return;
                    }
                // Clear removes the columns as well as the items, so the column set is rebuilt
                // from scratch each time.
                lvTables.Clear();
                TableColAdd("TableModule", txTableModule, lbTableModule, 200);
                TableColAdd("SqlTableName", txTableSqlTableName, lbTableSqlTableName, 300);
                TableColAdd("TableDescr", txTableDescription, lbTableDescription, 300);
                TableColAdd("Instance", txTableInstance, lbTableInstance, 100);
                // The checkbox and the sync-mode group use the overload without a label control.
                TableColAdd("TableSyncActive", ckTableSync, 60);
                TableColAdd("ApiSyncMode", gpTableSyncMode, 80);
                TableColAdd("ApiSyncDeltaField", cbTableSyncDeltaField, lbTableSyncDeltaField, 120);
                TableColAdd("ApiSyncDeltaOffset", txTableSyncDeltaOffset, lbTableSyncDeltaOffset, 80);
                TableColAdd("ApiSyncPreserveField", cbTableSyncDisableField, lbTableSyncDisableField, 120);
                TableColAdd("ApiSyncPreserveData", txTableSyncDisableData, lbTableSyncDisableData, 1000);
                foreach (galrarix.Query.Data.RowItem son_row in son_results.row.items)
                    {
                    galrarix.Schema.Product.ApiSetupTableItem son_item = new galrarix.Schema.Product.ApiSetupTableItem();
                    son_item.module = galrarix.Library.Strings.FormatObject(son_row.cell[0].value);
                    son_item.sqlTableName = galrarix.Library.Strings.FormatObject(son_row.cell[1].value);
                    son_item.tableCode = galrarix.Library.Strings.FormatObject(son_row.cell[2].value);
                    son_item.tableDescription = galrarix.Library.Strings.FormatObject(son_row.cell[3].value);
                    // Level and instance id are read as integers through ValInt. Sync-active is
                    // read as a yes/no value through IsYes.
                    son_item.tableLevel = galrarix.Library.Data.ValInt(son_row.cell[4].value);
                    son_item.instanceId = galrarix.Library.Data.ValInt(son_row.cell[5].value);
                    son_item.instanceCode = galrarix.Library.Strings.FormatObject(son_row.cell[6].value);
                    son_item.tableSyncActive = galrarix.Library.Data.IsYes(son_row.cell[7].value);
                    String son_mode = galrarix.Library.Strings.FormatObject(son_row.cell[8].value).ToUpper();
                    // The stored mode is normalised. Empty, "<NULL>" or any value starting with F
                    // becomes FULL, anything starting with D becomes DELTA, and other values are
                    // kept uppercased. For example, "delta" becomes DELTA and "x" becomes X.
                    if (son_mode == null || son_mode.Length == 0 || son_mode.Equals("<NULL>") || son_mode.StartsWith("F"))
                        {
                        son_item.apiSyncMode = "FULL";
                        }
                    else if (son_mode.StartsWith("D"))
                        {
                        son_item.apiSyncMode = "DELTA";
                        }
                    else
                        {
                        son_item.apiSyncMode = son_mode;
                        }
                    son_item.apiSyncDeltaField = galrarix.Library.Strings.FormatObject(son_row.cell[9].value);
                    son_item.apiSyncDeltaOffset = galrarix.Library.Strings.FormatObject(son_row.cell[10].value);
                    son_item.apiSyncPreserveField = galrarix.Library.Strings.FormatObject(son_row.cell[11].value);
                    son_item.apiSyncPreserveData = galrarix.Library.Strings.FormatObject(son_row.cell[12].value);
                    // Every row goes into the cache before filtering, so TableDisplaySearchRefresh
                    // can later show rows hidden now.
                    _tableList.items.Add(son_item);
                    // Same instance filter as TableDisplaySearchRefresh. An empty filter shows
                    // everything, "<DEFAULT>" shows only rows without an instance code, and any
                    // other value needs a case-insensitive match.
                    if (cbTableSearchInstance.Text.Length > 0)
                        {
                        if (cbTableSearchInstance.Text.Equals("<DEFAULT>"))
                            {
                            if (son_item.instanceCode.Length > 0)
                                {
                                continue;
                                }
                            }
                        else if (!cbTableSearchInstance.Text.Equals(son_item.instanceCode, StringComparison.OrdinalIgnoreCase))
                            {
                            continue;
                            }
                        }
                    // Same seven-field, case-insensitive substring test as
                    // TableDisplaySearchRefresh, written here as "skip the row if no field
                    // contains the text".
                    if (txTableSearch.Text.Length > 0)
                        {
                        String son_search = txTableSearch.Text.ToLower();
                        if (!son_item.sqlTableName.ToLower().Contains(son_search) && !son_item.tableDescription.ToLower().Contains(son_search) && !son_item.module.ToLower().Contains(son_search) && !son_item.apiSyncPreserveField.ToLower().Contains(son_search) && !son_item.apiSyncPreserveData.ToLower().Contains(son_search) && !son_item.apiSyncDeltaField.ToLower().Contains(son_search) && !son_item.apiSyncMode.ToLower().Contains(son_search))
                            {
                            continue;
                            }
                        }
                    System.Windows.Forms.ListViewItem son_viewItem = new System.Windows.Forms.ListViewItem();
                    lvTables.Items.Add(son_viewItem);
                    TableDisplayRowUpdate(son_item, son_viewItem);
                    }
                // Selecting the first row shows its detail. With no visible rows the detail text
                // boxes are blanked instead.
                if (lvTables.Items.Count > 0)
                    {
                    lvTables.Items[0].Selected = true;
                    }
                else
                    {
                    TableItemClear();
                    }
                // The first-load flag is cleared here, so later reloads keep the user's instance
                // filter.
                _tableDisplayFirstTime = false;
                _tableSaveData = false;
                // The save button takes the close button's colour and is disabled, marking the
                // freshly loaded data as clean.
                btTableSave.BackColor = btClose.BackColor;
                btTableSave.Enabled = false;
                }
            catch (System.Exception son_E1)
                {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, son_E1.Message);
                return;
                }
            }
        /// <summary>
        /// Fills the table detail controls from _tableItem. This covers instance, names, sync flag,
        /// mode, the delta-field and preserve-field choices built from the data table's columns,
        /// the offset and the preserve data.
        /// </summary>
        public void TableDisplayItem()
            {
            try
                {
                // The flag stays raised while the controls are set from code. The finally block
                // clears it even if filling throws.
                _tableDisplayMode = true;
                // An item with no instance code is shown as "<DEFAULT>", matching the filter's
                // label for the default instance.
                if (_tableItem.instanceCode.Length == 0)
                    {
                    txTableInstance.Text = "<DEFAULT>";
                    }
                else
                    {
                    txTableInstance.Text = _tableItem.instanceCode;
                    }
                txTableModule.Text = _tableItem.module;
                txTableSqlTableName.Text = _tableItem.sqlTableName;
                txTableDescription.Text = _tableItem.tableDescription;
                ckTableSync.Checked = _tableItem.tableSyncActive;
                // Only a mode equal to DELTA, ignoring case, selects the delta option. FULL and
                // any other mode, such as X, show as full.
                if (_tableItem.apiSyncMode.Equals("DELTA", StringComparison.OrdinalIgnoreCase))
                    {
                    opTableSyncModeDelta.Checked = true;
                    }
                else
                    {
                    opTableSyncModeFull.Checked = true;
                    }
                // The delta-update group can only be edited when the mode is delta.
                gpTableDeltaUpdate.Enabled = !opTableSyncModeFull.Checked;
                // Both field lists start with an empty entry, which stands for "no field".
                cbTableSyncDeltaField.Items.Clear();
                cbTableSyncDeltaField.Items.Add("");
                cbTableSyncDisableField.Items.Clear();
                cbTableSyncDisableField.Items.Add("");
                galrarix.Schema.Table.Item son_datatable;
                // The field choices are built only when the item's table code resolves to a table
                // of the product. Otherwise both lists hold just the empty entry.
                if (_productItem.table.FindCode(_tableItem.tableCode, out son_datatable))
                    {
                    String son_suffixDt = " / " + _localization.GetText("Date");
                    String son_suffixDtm = " / " + _localization.GetText("DateTime");
                    String son_suffixNum = " / " + _localization.GetText("Number");
                    String son_suffixTxt = " / " + _localization.GetText("Text");
                    // Binary columns are labelled with the same localized Text suffix as plain
                    // text columns.
                    String son_suffixBlb = " / " + _localization.GetText("Text");
                    String son_suffixBol = " / " + _localization.GetText("DataTypeBoolean");
                    String son_suffixGuid = " / " + "GUID";
                    bool son_foundDelta = false;
                    bool son_foundPreserveField = false;
                    foreach (galrarix.Schema.Field.Item son_datacolumn in son_datatable.field.items)
                        {
                        // Only plain fields are offered. Columns whose code starts with "__" and
                        // those whose SQL name contains "+" or "{" are left out.
                        if ((son_datacolumn.category == galrarix.Schema.Field.Category.Field) && !son_datacolumn.code.StartsWith("__") && !son_datacolumn.sql.name.Contains("+") && !son_datacolumn.sql.name.Contains("{"))
                            {
                            // Date columns go into both lists. They get the Date suffix when the
                            // SQL type is a plain date and the DateTime suffix otherwise. For
                            // example, a column Modified of SQL type Date is listed as "Modified /
                            // " followed by the localized Date text.
                            if (son_datacolumn.dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Date)
                                {
                                String son_suffixField = son_suffixDtm;
                                if (son_datacolumn.sql.dataType == galrarix.Schema.Field.SqlDataType.Date)
                                    {
                                    son_suffixField = son_suffixDt;
                                    }
                                cbTableSyncDeltaField.Items.Add(son_datacolumn.sql.name + son_suffixField);
                                // The stored delta field is matched against the trimmed SQL name,
                                // ignoring case, and the entry just appended is selected.
                                if (_tableItem.apiSyncDeltaField.Length > 0 && _tableItem.apiSyncDeltaField.Equals(son_datacolumn.sql.name.Trim(), StringComparison.OrdinalIgnoreCase))
                                    {
                                    son_foundDelta = true;
                                    cbTableSyncDeltaField.SelectedIndex = cbTableSyncDeltaField.Items.Count - 1;
                                    }
                                cbTableSyncDisableField.Items.Add(son_datacolumn.sql.name + son_suffixField);
                                }
                            else if (son_datacolumn.dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Number)
                                {
                                cbTableSyncDeltaField.Items.Add(son_datacolumn.sql.name + son_suffixNum);
                                if (_tableItem.apiSyncDeltaField.Length > 0 && _tableItem.apiSyncDeltaField.Equals(son_datacolumn.sql.name.Trim(), StringComparison.OrdinalIgnoreCase))
                                    {
                                    son_foundDelta = true;
                                    cbTableSyncDeltaField.SelectedIndex = cbTableSyncDeltaField.Items.Count - 1;
                                    }
                                cbTableSyncDisableField.Items.Add(son_datacolumn.sql.name + son_suffixNum);
                                }
                            else if (son_datacolumn.dataTypeBase != galrarix.Schema.Field.CalDataTypeBase.String)
                                {
                                if (son_datacolumn.dataTypeBase == galrarix.Schema.Field.CalDataTypeBase.Binary)
                                    {
                                    cbTableSyncDisableField.Items.Add(son_datacolumn.sql.name + son_suffixBlb);
                                    }
                                else if (son_datacolumn.dataType == galrarix.Schema.Field.CalDataType.GUID)
                                    {
                                    cbTableSyncDisableField.Items.Add(son_datacolumn.sql.name + son_suffixGuid);
                                    }
                                else if (son_datacolumn.sql.dataType == galrarix.Schema.Field.SqlDataType.Boolean)
                                    {
                                    cbTableSyncDisableField.Items.Add(son_datacolumn.sql.name + son_suffixBol);
                                    }
                                else
                                    {
                                    cbTableSyncDisableField.Items.Add(son_datacolumn.sql.name + son_suffixTxt);
                                    }
                                }
                            // The preserve-field match uses the same case-insensitive,
                            // trimmed-name test as the delta field and selects the entry most
                            // recently appended to the preserve list.
                            if (_tableItem.apiSyncPreserveField.Length > 0 && _tableItem.apiSyncPreserveField.Equals(son_datacolumn.sql.name.Trim(), StringComparison.OrdinalIgnoreCase))
                                {
                                son_foundPreserveField = true;
                                cbTableSyncDisableField.SelectedIndex = cbTableSyncDisableField.Items.Count - 1;
                                }
                            }
                        }
                    // Any failure while adding or setting these fallback entries is swallowed, and
                    // the rest of the detail is still filled.
                    try
                        {
                        // A stored field name that matched no listed column is still shown, by
                        // appending its raw name and setting it as the text. The saved value
                        // therefore stays visible even when the column is filtered out or missing.
                        if (!son_foundDelta && _tableItem.apiSyncDeltaField.Length > 0)
                            {
                            cbTableSyncDeltaField.Items.Add(_tableItem.apiSyncDeltaField);
                            cbTableSyncDeltaField.Text = _tableItem.apiSyncDeltaField;
                            }
                        if (!son_foundPreserveField && _tableItem.apiSyncPreserveField.Length > 0)
                            {
                            cbTableSyncDisableField.Items.Add(_tableItem.apiSyncPreserveField);
                            cbTableSyncDisableField.Text = _tableItem.apiSyncPreserveField;
                            }
                        }
                    catch
                        {
                        }
                    }
                // Offset and preserve data are set outside the table lookup, so they are filled
                // even when the table code does not resolve.
                txTableSyncDeltaOffset.Text = _tableItem.apiSyncDeltaOffset;
                txTableSyncDisableData.Text = _tableItem.apiSyncPreserveData;
                }
            catch (System.Exception son_E1)
                {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, son_E1.Message);
                return;
                }
            finally
                {
                _tableDisplayMode = false;
                }
            }
        /// <summary>
        /// Blanks only the four detail text boxes shown when no table row is visible. The sync
        /// checkbox, mode options and field lists keep their current values.
        /// </summary>
        public void TableItemClear()
            {
            txTableInstance.Text = "";
            txTableModule.Text = "";
            txTableSqlTableName.Text = "";
            txTableDescription.Text = "";
            }
        }
    }
