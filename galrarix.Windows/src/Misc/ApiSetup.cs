/*
 * Windows Forms setup dialog that lists and maintains a product's API instance records. The
 * constructor opens an administrator session through a local gateway, finds the product, forces
 * its licence type, marks the session for site setup and assigns control images. The first time
 * the form is shown it looks for a help file, then InstanceDisplay queries the __sysSyncInstances
 * table, rebuilds the list columns from that table's field schema and adds one list row per
 * record. Selecting a row copies its item into the edit controls, and delete or reset sends a
 * writeback delete for that record and reloads the list. Most steps share _userSessionID,
 * _productItem, _instanceTable and _instanceItem, and _failed stops later steps once setup cannot
 * go on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace galrarix.Windows.Misc
{
    public partial class ApiSetup : System.Windows.Forms.Form
    {
        #region Constructors

        /// <summary>
        /// Only builds the designer controls. No core, gateway, session or product is set, so
        /// _productItem stays null and the Shown and display methods have nothing to work with.
        /// </summary>
        public ApiSetup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each step below depends on the one before it: the session ID is needed to look up the
        /// product session, and the product is needed for the connection-test check. So any failure
        /// shows a message, sets _failed and returns before later steps run.
        /// </summary>
        public ApiSetup(Core core, string productCode, Localization localization)
        {
            try
            {
                InitializeComponent();
                System.Windows.Forms.Application.EnableVisualStyles();
                _core = core;
                _localization = localization;
                _gateway = new galrarix.Gateway.Main();
                _gateway.coreLocal = core;
                _gateway.localIsActive = true;
                // Uses any administrator account to create the session. If none is found,
                // _userSessionID stays Guid.Empty and the check below reports the failure.
                galrarix.Server.User.Item userItem = _core.server.user.FindAdminAny();
                if (userItem != null)
                {
                    galrarix.Types.User.Details userTokenDetails;
                    // The token is built from the admin user's code. Its arguments are passed as
                    // they stand, and the session itself is given the value 60 below.
                    string userToken = galrarix.Server.User.List.UserTokenCreate(userItem.code, "", "!!!", 14398560);
                    if (_core.server.user.SessionCreate(userToken, null, 60, App.AppID.Explorer, "", "", _languageCode, out userTokenDetails))
                    {
                        _userSessionID = userTokenDetails.userSessionID;
                    }
                }
                // Guid.Empty here means no admin user was found or SessionCreate returned false.
                // Both cases end setup, because every gateway call later needs this session ID.
                if (_userSessionID.Equals(System.Guid.Empty))
                {
                    System.Windows.Forms.MessageBox.Show("Cannot create session to use in Setup" + _useControlPanelInstance, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    _failed = true;
                    return;
                }
                if (!_core.product.FindCode(productCode, out _productItem))
                {
                    System.Windows.Forms.MessageBox.Show("Cannot find product " + productCode + _useControlPanelInstance, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    _failed = true;
                    return;
                }
                // Casts the App enum through int to the schema's internal enum. This relies on
                // both enums using the same numeric value for Enterprise.
                _productItem.licenceType = (global::galrarix.Schema.Product.Item.LicenceTypeInternal)(int)App.LicenceType.Enterprise;
                galrarix.Server.UserSession.Item iSes;
                // If the session is found, it is flagged for site setup. iSes is also read below
                // for the language code when no localization was passed in.
                if (_core.server.userSession.FindID(_userSessionID, out iSes))
                {
                    iSes.siteSetupMode = true;
                }
                // A caller may pass null, and the localization is then built from the session's
                // language. _languageCode is taken from whichever localization ends up in use.
                if (_localization == null)
                {
                    _localization = new galrarix.Windows.Localization(_core, iSes.language.code, true);
                }
                _languageCode = _localization.languageCode;
                // The image list must be loaded before the ImageKey assignments below, since each
                // key names an image in imageListMain.
                galrarix.Windows.Library.ImageList.Load(imageListMain);

                btInstanceSideNew.ImageList = imageListMain;
                btInstanceSideNew.ImageKey = "New";
                btInstanceSideCopy.ImageList = imageListMain;
                btInstanceSideCopy.ImageKey = "Copy";
                btInstanceSideDelete.ImageList = imageListMain;
                btInstanceSideDelete.ImageKey = "Delete";
                btInstanceSideRefresh.ImageList = imageListMain;
                btInstanceSideRefresh.ImageKey = "Refresh";

                btTablesSideRefresh.ImageList = imageListMain;
                btTablesSideRefresh.ImageKey = "Refresh";
                btTablesSyncDisable.ImageList = imageListMain;
                btTablesSyncDisable.ImageKey = "RadioOptionOff";
                btTablesSyncEnable.ImageList = imageListMain;
                btTablesSyncEnable.ImageKey = "RadioOptionOn";

                btLogSideRefresh.ImageList = imageListMain;
                btLogSideRefresh.ImageKey = "Refresh";
                btSchedulerLastRunRefresh.ImageList = imageListMain;
                btSchedulerLastRunRefresh.ImageKey = "Refresh";
                tabInstances.ImageKey = "Attribute";
                tabTables.ImageKey = "Table";
                tabScheduler.ImageKey = "Clock";
                tabLogging.ImageKey = "Audit";

                btInstanceConnectionTest.ImageList = imageListMain;
                btInstanceConnectionTest.ImageKey = "Connection";
                btInstanceDelete.ImageList = imageListMain;
                btInstanceDelete.ImageKey = "Delete";
                btInstanceCleardown.ImageList = imageListMain;
                btInstanceCleardown.ImageKey = "ConnDisabled";
                btTableDataCleardown.ImageList = imageListMain;
                btTableDataCleardown.ImageKey = "ConnDisabled";

                // The button is hidden first, so any exception while reading the product's process
                // events leaves it hidden instead of aborting the constructor.
                try
                {
                    btInstanceConnectionTest.Visible = false;
                    galrarix.Schema.Process.Item processItem;
                    // The test button is shown only when all three hold: the onTestConnection
                    // event is active, its module contains a process coded ApiConnectionTest, and
                    // that process is enabled.
                    if (_productItem.processEvents.onTestConnection.Active() && _productItem.processEvents.onTestConnection.module.FindCode("ApiConnectionTest", out processItem))
                    {
                        if (processItem.enabled)
                        {
                            btInstanceConnectionTest.Visible = true;
                        }
                    }
                }
                catch
                {
                }
            }
            catch (System.Exception ex)
            {
                // Errors are reported with the type and method name. The form stays open, but
                // _failed is not set on this path.
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Runs its body once per form. It does nothing if the constructor failed, and _shownDone
        /// stops any later Shown event from loading the list again.
        /// </summary>
        private void ApiSetup_Shown(object sender, System.EventArgs e)
        {
            try
            {
                if (_failed)
                {
                    return;
                }
                if (_shownDone)
                {
                    return;
                }
                //
                //  Help
                //
                try
                {
                    // Asks for include files in the Help folder category; the two flags are passed
                    // as they stand. An empty result leaves btHelp as the designer set it.
                    List<global::galrarix.Schema.IncludeFile.Item> iFiles = _productItem.includeFiles.GetFileByCategory((global::galrarix.Schema.IncludeFile.FolderCategory)((int)App.IncludeFile.FolderCategory.Help), false, true);
                    if (iFiles.Count > 0)
                    {
                        foreach (galrarix.Schema.IncludeFile.Item iFile in iFiles)
                        {
                            // The first Help file whose code is "Setup", compared ignoring case,
                            // wins. Its path is the product's internal file folder plus the file
                            // name, for example folder "C:\p\help\" and file "setup.htm" give
                            // "C:\p\help\setup.htm".
                            if (iFile.code.Equals("Setup", StringComparison.OrdinalIgnoreCase))
                            {
                                _helpFile = _productItem.includeFiles.GetInternalFileFolder(iFile) + iFile.fileName;
                                btHelp.Visible = true;
                                break;
                            }
                        }
                    }
                }
                catch
                {
                }
                // The flag is set after the help lookup, whose own catch means a help error still
                // lets the instance list load.
                _shownDone = true;
                InstanceDisplay();
            }
            catch (System.Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// deleteMode true deletes the selected instance record; false sends the same delete
        /// request tagged "[Cleardown]" as a reset. Either way it needs a selected _instanceItem
        /// and at least one list row.
        /// </summary>
        public void InstanceDeleteOrCleardown(bool deleteMode)
        {
            try
            {
                if (_instanceItem == null || lvInstances.Items.Count == 0)
                {
                    return;
                }
                string title = _localization.GetText("Reset");
                // The title is computed before the dialogs, so prompts, error captions and log
                // text all name the chosen action.
                if(deleteMode)
                {
                    title = _localization.GetText("Delete");
                }
                if (deleteMode)
                {
                    // Delete asks twice, and only Yes both times proceeds. No or Cancel on either
                    // dialog returns without changes.
                    if (System.Windows.Forms.MessageBox.Show(_localization.GetText("DataDeleteAllConfirm") + "\r\n\r\n" + _localization.GetText("ApplicationInstance") + ": " + _instanceItem.code, title, System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes)
                    {
                        return;
                    }
                    if (System.Windows.Forms.MessageBox.Show(_localization.GetText("DeleteItemAreYouSureConfirm") + "\r\n\r\n" + _localization.GetText("ApplicationInstance") + ": " + _instanceItem.code, title, System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes)
                    {
                        return;
                    }
                }
                else
                {
                    // Reset asks once, with the same Yes-only rule.
                    if (System.Windows.Forms.MessageBox.Show(_localization.GetText("ItemResetConfirm") + "\r\n\r\n" + _localization.GetText("ApplicationInstance") + ": " + _instanceItem.code, title, System.Windows.Forms.MessageBoxButtons.YesNoCancel, System.Windows.Forms.MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.Yes)
                    {
                        return;
                    }
                }
                galrarix.Query.Command.Item qCmd = new galrarix.Query.Command.Item(global::galrarix.Query.QueryMode.Lookup, _productItem.code, _instanceTable.code);
                galrarix.Types.Writeback.DisplayList dispList;
                galrarix.Types.Writeback.DataList dataList = new global::galrarix.Types.Writeback.DataList();
                // The display list gives the column order that the writeback expects, so the data
                // row below must be built from it, not from a fixed field order.
                if (!_gateway.writeback.GetDisplayList(_userSessionID, qCmd, out dispList))
                {
                    galrarix.Debug.Log.ShowError("Error during " + title + " Instance data: can't get display list", _instanceTable.code);
                    return;
                }
                galrarix.Types.Writeback.StatusList iStatus;
                // A clone of the selected item is sent, so the writeback row's tag does not point
                // at the object held by the list view.
                var iInstance = _instanceItem.Clone();
                galrarix.Types.Writeback.DataRecordItem dataRow = new global::galrarix.Types.Writeback.DataRecordItem();
                InstanceItemWritebackTansfer(dispList, dataRow, iInstance);
                dataList.Add(dataRow);
                dataList.displayList = dispList;
                // Together these flags ask for a delete matched on the record's identity only. The
                // Row_ID value carried in the row supplies that identity.
                dataList.options.deleteBasedIdentityOnly = true;
                dataList.options.deleteMode = true;
                if (!deleteMode)
                {
                    dataList.options.other = "[Cleardown]";
                }
                // On failure the general error from the status list is shown and the list is left
                // as it was. On success, dependent views are cleared and the instance list is
                // reloaded.
                if (!_gateway.writeback.Execute(_userSessionID, dataList, out iStatus))
                {
                    System.Windows.Forms.MessageBox.Show(iStatus.errorMessageGeneral, _localization.GetText("Error") + " - " + title, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                }
                else
                {
                    // The table list is cleared only when it holds unsaved edits. The three log
                    // lists are always cleared because they may show data for the removed or reset
                    // instance.
                    if (_tableSaveData)
                    {
                        lvTables.Items.Clear();
                    }
                    lvLogInstances.Items.Clear();
                    lvLogHistory.Items.Clear();
                    lvLogStatistics.Items.Clear();
                    InstanceDisplay();
                }
            }
            catch (System.Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the whole instance view from the database: a new _instanceList, fresh columns
        /// and one row per record, then resets the save state. Errors close the form, and Close
        /// runs here even when the form is still being shown.
        /// </summary>
        public void InstanceDisplay()
        {
            try
            {
                _instanceList = new global::galrarix.Schema.Product.ApiSetupInstanceList();
                // _instanceTable must be set before InstanceColAdd runs, because each column looks
                // up its field schema in this table.
                if (!_productItem.table.FindCode("__sysSyncInstances", out _instanceTable))
                {
                    System.Windows.Forms.MessageBox.Show("Cannot find API table __sysSyncInstances" + _useControlPanelInstance, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    _failed = true;
                    Close();
                    return;
                }
                galrarix.Query.Command.Item qCmd = new galrarix.Query.Command.Item(global::galrarix.Query.QueryMode.Lookup, _productItem.code, _instanceTable.code);
                // The order of these outputs fixes the cell indexes read below: Code is cell 0 and
                // Row_ID is cell 15. Adding or moving an output means renumbering those reads.
                qCmd.output.Add(new galrarix.Query.Command.OutputItem("/Code"));
                qCmd.output.Add(new galrarix.Query.Command.OutputItem("/Description"));
                qCmd.output.Add(new galrarix.Query.Command.OutputItem("/DataUrl"));
                qCmd.output.Add(new galrarix.Query.Command.OutputItem("/AppUrl"));
                qCmd.output.Add(new galrarix.Query.Command.OutputItem("/TenantID"));
                qCmd.output.Add(new galrarix.Query.Command.OutputItem("/ClientID"));
                qCmd.output.Add(new galrarix.Query.Command.OutputItem("/ClientSecret"));
                qCmd.output.Add(new galrarix.Query.Command.OutputItem("/UserName"));
                qCmd.output.Add(new galrarix.Query.Command.OutputItem("/UserPassword"));
                qCmd.output.Add(new galrarix.Query.Command.OutputItem("/Other"));
                qCmd.output.Add(new galrarix.Query.Command.OutputItem("/Meta"));
                qCmd.output.Add(new galrarix.Query.Command.OutputItem("/Active"));
                qCmd.output.Add(new galrarix.Query.Command.OutputItem("/Sync"));
                qCmd.output.Add(new galrarix.Query.Command.OutputItem("/Async"));
                qCmd.output.Add(new galrarix.Query.Command.OutputItem("/Status"));
                qCmd.output.Add(new galrarix.Query.Command.OutputItem("/Row_ID")); // last column
                galrarix.Query.Data.Results iData;
                // A false result usually means a field listed above is not in the table. The
                // query's status message is appended to the error shown.
                if (!_gateway.query.Execute(_userSessionID, qCmd, true, out iData))
                {
                    System.Windows.Forms.MessageBox.Show("Cannot query table " + "__sysSyncInstances" + " most likely due to mismatch in schema" + _useControlPanelInstance + "\r\n\r\n" + qCmd.status.message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                    _failed = true;
                    Close();
                    return;
                }
                //
                //  ListView
                //
                lvInstances.Clear();
                // Only columns with a width above zero are created: Async, ClientSecret and
                // UserPassword get no column. That leaves 11 columns, in the same order that
                // InstanceDisplayRowUpdate adds text: code, description, active, sync, data URL,
                // app URL, tenant, client, user name, other and meta.
                InstanceColAdd("Code", txInstanceCode, lbInstanceCode, 110);
                InstanceColAdd("Description", txInstanceDescription, lbInstanceDescription, 250);
                InstanceColAdd("Active", ckInstanceActive, 60);
                InstanceColAdd("Sync", ckInstanceSync, 60);
                InstanceColAdd("Async", ckInstanceAsynchronous, 0);
                InstanceColAdd("DataUrl", txInstanceDataUrl, lbInstanceDataUrl, 200);
                InstanceColAdd("AppUrl", txInstanceAppUrl, lbInstanceAppUrl, 200);
                InstanceColAdd("TenantID", txInstanceTenantID, lbInstanceTenantId, 140);
                InstanceColAdd("ClientID", txInstanceClientId, lbInstanceClientId, 140);
                InstanceColAdd("ClientSecret", txInstanceClientSecret, lbInstanceClientSecret, 0);
                InstanceColAdd("UserName", txInstanceUserName, lbInstanceUserName, 100);
                InstanceColAdd("UserPassword", txInstanceUserPassword, lbInstanceUserPassword, 0);
                InstanceColAdd("Other", txInstanceOther, lbInstanceOther, 100);
                InstanceColAdd("Meta", txInstanceMetadata, lbInstanceMetadata, 100);
                //
                //  Data
                //
                foreach (galrarix.Query.Data.RowItem row in iData.row.items)
                {
                    galrarix.Schema.Product.ApiSetupInstanceItem iIns = new global::galrarix.Schema.Product.ApiSetupInstanceItem();
                    
                    // Text fields go through FormatObject, and the three flags through IsYes.
                    // Row_ID becomes an int and later identifies the record for writeback.
                    iIns.code = galrarix.Library.Strings.FormatObject(row.cell[0].value);
                    iIns.description = galrarix.Library.Strings.FormatObject(row.cell[1].value);
                    iIns.dataUrl = galrarix.Library.Strings.FormatObject(row.cell[2].value);
                    iIns.appUrl = galrarix.Library.Strings.FormatObject(row.cell[3].value);
                    iIns.tenantId = galrarix.Library.Strings.FormatObject(row.cell[4].value);
                    iIns.clientId = galrarix.Library.Strings.FormatObject(row.cell[5].value);
                    iIns.clientSecret = galrarix.Library.Strings.FormatObject(row.cell[6].value);
                    iIns.userName = galrarix.Library.Strings.FormatObject(row.cell[7].value);
                    iIns.userPassword = galrarix.Library.Strings.FormatObject(row.cell[8].value);
                    iIns.other = galrarix.Library.Strings.FormatObject(row.cell[9].value);
                    iIns.meta = galrarix.Library.Strings.FormatObject(row.cell[10].value);
                    iIns.active = galrarix.Library.Data.IsYes(row.cell[11].value);
                    iIns.sync = galrarix.Library.Data.IsYes(row.cell[12].value);
                    iIns.async = galrarix.Library.Data.IsYes(row.cell[13].value);
                    iIns.status = galrarix.Library.Strings.FormatObject(row.cell[14].value);
                    iIns.rowID = galrarix.Library.Data.ValInt(row.cell[15].value);

                    _instanceList.items.Add(iIns);
                    System.Windows.Forms.ListViewItem lvi = new System.Windows.Forms.ListViewItem();
                    // The row is added to the list before it is filled. InstanceDisplayRowUpdate
                    // also stores the item in the row's Tag, which the selection handler reads
                    // back.
                    lvInstances.Items.Add(lvi);
                    InstanceDisplayRowUpdate(iIns, lvi);
                }
                if (lvInstances.Items.Count > 0)
                {
                    // Selecting the first row raises ItemSelectionChanged, which fills the edit
                    // controls. With no rows the controls are reset to their defaults instead.
                    lvInstances.Items[0].Selected = true;
                }
                else
                {
                    InstanceItemClear();
                }
                // After a reload nothing is pending, so the save button returns to the close
                // button's color and is disabled until InstanceItemChange marks an edit.
                _instanceSaveData = false;
                btInstanceSave.BackColor = btClose.BackColor;
                btInstanceSave.Enabled = false;
            }
            catch (System.Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// This overload and the next both forward to the full form with null for the control type
        /// they lack.
        /// </summary>
        public void InstanceColAdd(string code, System.Windows.Forms.TextBox textbox, System.Windows.Forms.Label label, int width)
        {
            InstanceColAdd(code, textbox, null, label, width);
        }

        public void InstanceColAdd(string code, System.Windows.Forms.CheckBox checkbox, int width)
        {
            InstanceColAdd(code, null, checkbox, null, width);
        }

        /// <summary>
        /// Creates the list column if width is above zero, then applies the field schema to the
        /// column and controls. With width 0 there is no column, but the edit controls are still
        /// hidden, relabelled or given tooltips.
        /// </summary>
        public void InstanceColAdd(string code, System.Windows.Forms.TextBox textbox, System.Windows.Forms.CheckBox checkbox, System.Windows.Forms.Label label, int width)
        {
            try
            {
                System.Windows.Forms.ColumnHeader ch = null;
                if (width > 0)
                {
                    // The header text comes from the label, else the checkbox, else "??". The
                    // column Name is always the field code, so it can be found by code later.
                    if (label != null)
                    {
                        ch = lvInstances.Columns.Add(label.Text, width);
                    }
                    else if (checkbox != null)
                    {
                        ch = lvInstances.Columns.Add(checkbox.Text, width);
                    }
                    else
                    {
                        ch = lvInstances.Columns.Add("??", width);
                    }
                    ch.Name = code;
                }
                //
                //  Set Language labels per field
                //
                global::galrarix.Schema.Field.Item iField = _instanceTable.field.FindItemByCode(code);
                // A code with no matching field in _instanceTable leaves the column and controls
                // exactly as the designer made them.
                if (iField != null)
                {
                    // A field marked not visible is hidden by setting the column width to 0 and
                    // hiding each control that was passed in.
                    if (!iField.visible)
                    {
                        // hide
                        if (ch != null)
                        {
                            ch.Width = 0;
                        }
                        if (label != null)
                        {
                            label.Visible = false;
                        }
                        if (textbox != null)
                        {
                            textbox.Visible = false;
                        }
                        if (checkbox != null)
                        {
                            checkbox.Visible = false;
                        }
                    }
                    else
                    {
                        //
                        // re-label
                        //
                        string label1 = iField.description.getText();
                        // Relabels only when all of these hold: the label has a non-empty
                        // AccessibleDescription, the schema text is not one of the five built-in
                        // names, and it differs from the current label ignoring case. For example,
                        // a schema description "Tenant" on a label showing "Tenant ID" renames
                        // both the label and the column.
                        if (label != null && label.AccessibleDescription.Length > 0 && !label1.Equals("Code") && !label1.Equals("Description") && !label1.Equals("Active") && !label1.Equals("Synchronize") && !label1.Equals("Asynchronous") && !label1.Equals(label.Text, StringComparison.OrdinalIgnoreCase))
                        {
                            if (ch != null)
                            {
                                ch.Text = label1;
                            }
                            if (label != null)
                            {
                                label.Text = label1;
                            }
                            if (checkbox != null)
                            {
                                checkbox.Text = label1;
                            }
                        }
                        // Checkboxes get the same rule, checked against the checkbox text.
                        if (checkbox != null && checkbox.AccessibleDescription.Length > 0 && !label1.Equals(checkbox.Text, StringComparison.OrdinalIgnoreCase) && !label1.Equals("Code") && !label1.Equals("Description") && !label1.Equals("Active") && !label1.Equals("Synchronize") && !label1.Equals("Asynchronous"))
                        {
                            if (ch != null)
                            {
                                ch.Text = label1;
                            }
                            if (checkbox != null)
                            {
                                checkbox.Text = label1;
                            }
                        }
                        try
                        {
                            // The extended description becomes the tooltip on the text box or
                            // checkbox. Errors here are swallowed so a bad tooltip doesn't undo
                            // the relabelling already done.
                            string text2 = iField.descriptionExt.getText();
                            if (text2 != null && text2.Length > 0)
                            {
                                if (textbox != null)
                                {
                                    toolTip1.SetToolTip(textbox, text2);
                                }
                                if (checkbox != null)
                                {
                                    toolTip1.SetToolTip(checkbox, text2);
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Copies the selected _instanceItem into the edit controls. _instanceDisplayMode is true
        /// only while this copy runs, and the finally block clears it even if an assignment throws.
        /// </summary>
        public void InstanceDisplayItem()
        {
            try
            {
                _instanceDisplayMode = true;
                txInstanceCode.Text = _instanceItem.code;
                txInstanceDescription.Text = _instanceItem.description;
                txInstanceDataUrl.Text = _instanceItem.dataUrl;
                txInstanceAppUrl.Text = _instanceItem.appUrl;
                txInstanceTenantID.Text = _instanceItem.tenantId;
                txInstanceClientId.Text = _instanceItem.clientId;
                txInstanceClientSecret.Text = _instanceItem.clientSecret;
                txInstanceUserName.Text = _instanceItem.userName;
                txInstanceUserPassword.Text = _instanceItem.userPassword;
                txInstanceOther.Text = _instanceItem.other;
                txInstanceMetadata.Text = _instanceItem.meta;
                ckInstanceActive.Checked = _instanceItem.active;
                ckInstanceSync.Checked = _instanceItem.sync;
                ckInstanceAsynchronous.Checked = _instanceItem.async;
            }
            catch (System.Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                _instanceDisplayMode = false;
            }
        }

        /// <summary>
        /// Refills one list row from an instance item. The subitems are cleared first so the same
        /// row can be refreshed after an edit without values piling up.
        /// </summary>
        public void InstanceDisplayRowUpdate(galrarix.Schema.Product.ApiSetupInstanceItem ins, System.Windows.Forms.ListViewItem lvi)
        {
            try
            {
                lvi.SubItems.Clear();
                lvi.Text = ins.code;
                lvi.SubItems.Add(ins.description);
                // Inactive instances are drawn gray and active ones black. Active and Sync are
                // shown as _labelYes or _labelNo.
                if (ins.active)
                {
                    lvi.SubItems.Add(_labelYes); // Active
                    lvi.ForeColor = System.Drawing.Color.Black;
                }
                else
                {
                    lvi.SubItems.Add(_labelNo); // Active
                    lvi.ForeColor = System.Drawing.Color.Gray;
                }
                if (ins.sync)
                {
                    lvi.SubItems.Add(_labelYes); // Sync
                }
                else
                {
                    lvi.SubItems.Add(_labelNo); // Sync
                }
                // ClientSecret, UserPassword and Async are left out here, matching the columns
                // that InstanceDisplay does not create.
                lvi.SubItems.Add(ins.dataUrl);
                lvi.SubItems.Add(ins.appUrl);
                lvi.SubItems.Add(ins.tenantId);
                lvi.SubItems.Add(ins.clientId);
                lvi.SubItems.Add(ins.userName);
                lvi.SubItems.Add(ins.other);
                lvi.SubItems.Add(ins.meta);
                lvi.Tag = ins;
            }
            catch (System.Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Resets the edit controls to a blank new instance. Text is empty, Active and Sync are
        /// checked, and Async is unchecked.
        /// </summary>
        public void InstanceItemClear()
        {
            txInstanceCode.Text = "";
            txInstanceDescription.Text = "";
            txInstanceDataUrl.Text = "";
            txInstanceAppUrl.Text = "";
            txInstanceTenantID.Text = "";
            txInstanceClientId.Text = "";
            txInstanceClientSecret.Text = "";
            txInstanceUserName.Text = "";
            txInstanceUserPassword.Text = "";
            txInstanceOther.Text = "";
            txInstanceMetadata.Text = "";
            ckInstanceActive.Checked = true;
            ckInstanceSync.Checked = true;
            ckInstanceAsynchronous.Checked=false;
        }

        /// <summary>
        /// Marks unsaved data when the old and new text differ, for example "abc" to "abd" turns
        /// the save button cyan and enables it. The flag is never cleared here, so a later change
        /// back to the same text keeps the button enabled until InstanceDisplay resets it.
        /// </summary>
        public void InstanceItemChange(string value, string newValue)
        {
            if ((value == null && newValue != null) || !value.Equals(newValue))
            {
                btInstanceSave.BackColor = System.Drawing.Color.Cyan;
                _instanceSaveData = true;
            }
            btInstanceSave.Enabled = _instanceSaveData;
        }

        /// <summary>
        /// Fills the writeback row with one value per display item, in display-list order, by
        /// matching each column's code path to a record field. A path not listed here adds no value
        /// to the row.
        /// </summary>
        public void InstanceItemWritebackTansfer(galrarix.Types.Writeback.DisplayList wbdispList, galrarix.Types.Writeback.DataRecordItem row, galrarix.Schema.Product.ApiSetupInstanceItem record)
        {
            foreach (galrarix.Types.Writeback.DisplayItem display in wbdispList.items)
            {
                if (display.codePath.Equals("/Row_ID"))
                {
                    row.Add(record.rowID);
                }
                else if (display.codePath.Equals("/Code"))
                {
                    row.Add(record.code);
                }
                else if (display.codePath.Equals("/Description"))
                {
                    row.Add(record.description);
                }
                else if (display.codePath.Equals("/Active"))
                {
                    row.Add(record.active);
                }
                else if (display.codePath.Equals("/Sync"))
                {
                    row.Add(record.sync);
                }
                else if (display.codePath.Equals("/Status"))
                {
                    row.Add(record.status);
                }
                else if (display.codePath.Equals("/DataUrl"))
                {
                    row.Add(record.dataUrl);
                }
                else if (display.codePath.Equals("/AppUrl"))
                {
                    row.Add(record.appUrl);
                }
                else if (display.codePath.Equals("/TenantID"))
                {
                    row.Add(record.tenantId);
                }
                else if (display.codePath.Equals("/ClientID")) 
                {
                    row.Add(record.clientId);
                }
                else if (display.codePath.Equals("/ClientSecret"))
                {
                    row.Add(record.clientSecret);
                }
                else if (display.codePath.Equals("/UserName"))
                {
                    row.Add(record.userName);
                }
                else if (display.codePath.Equals("/UserPassword"))
                {
                    row.Add(record.userPassword);
                }
                else if (display.codePath.Equals("/Async"))
                {
                    row.Add(record.async);
                }
                else if (display.codePath.Equals("/Other"))
                {
                    row.Add(record.other);
                }
                else if (display.codePath.Equals("/Meta"))
                {
                    row.Add(record.meta);
                }
            }
            // The source record is kept on the row's tag.
            row.tag = record;
        }
        #endregion

        #region Variables

        //
        //  GENERAL
        //
        public String _languageCode = "";
        /// <summary>
        /// Appended to each fatal setup message to point the user to the web-based Control Panel
        /// instead.
        /// </summary>
        public string _useControlPanelInstance = "\r\nInstead try starting the Service and open the Control Panel in the Web Channel to complete the Setup";
        /// <summary>
        /// Text used in the Active and Sync list columns.
        /// </summary>
        public string _labelYes = "Y";
        public string _labelNo = "N";

        //
        //  Product System
        //
        public Core _core;
        public Localization _localization;
        public galrarix.Gateway.Main _gateway;
        /// <summary>
        /// Created in the constructor and passed to every gateway query and writeback. Guid.Empty
        /// means setup failed.
        /// </summary>
        public System.Guid _userSessionID;
        public galrarix.Schema.Product.Item _productItem;

        /// <summary>
        /// The __sysSyncInstances table, found in InstanceDisplay. Column building and the delete
        /// writeback both use it.
        /// </summary>
        public galrarix.Schema.Table.Item _instanceTable;
        public galrarix.Schema.Table.Item _tableSettingsTable;
        /// <summary>
        /// Set when the session, product or instance table can't be loaded. The Shown handler then
        /// does nothing.
        /// </summary>
        public bool _failed;
        /// <summary>
        /// The instance currently selected in lvInstances, or null when none is selected. Delete
        /// and reset do nothing while it is null.
        /// </summary>
        private galrarix.Schema.Product.ApiSetupInstanceItem _instanceItem;
        private galrarix.Schema.Product.ApiSetupInstanceList _instanceList;
        private System.Windows.Forms.ListViewItem _instanceViewItem;
        /// <summary>
        /// True once an edit differs from the loaded value, and cleared by InstanceDisplay.
        /// </summary>
        public bool _instanceSaveData;

        private galrarix.Schema.Product.ApiSetupTableItem _tableItem;
        private galrarix.Schema.Product.ApiSetupTableList _tableList;
        private System.Windows.Forms.ListViewItem _tableViewItem;
        public bool _tableDisplayFirstTime = true;
        /// <summary>
        /// When true at a successful instance delete or reset, the table list is cleared.
        /// </summary>
        public bool _tableSaveData;

        private bool _shownDone;
        private bool _instanceDisplayMode;
        private bool _tableDisplayMode;

        private bool _schedulerDisplayDone;
        private galrarix.Types.Scheduler.TaskItem _taskItem;
        private galrarix.Types.Scheduler.TaskTriggerItem _taskTriggerItem;
        private bool _schedulerDataSave;
        private bool _schedulerDisplayMode;
        private IContainer components;
        public string _serviceCode = "";

        public string _urlBase = "";
        public string _helpFile = "";
        private TabControl tabMain;
        private TabPage tabInstances;
        private TabPage tabTables;
        private Button btInstanceSideDelete;
        private Button btInstanceSideNew;
        private ListView lvInstances;
        private Button btInstanceSideCopy;
        private TextBox txInstanceCode;
        private Label lbInstanceCode;
        private TextBox txInstanceDescription;
        private Label lbInstanceDescription;
        private TextBox txInstanceAppUrl;
        private Label lbInstanceAppUrl;
        private TextBox txInstanceDataUrl;
        private Label lbInstanceDataUrl;
        private CheckBox ckInstanceSync;
        private CheckBox ckInstanceActive;
        private CheckBox ckInstanceAsynchronous;
        private TextBox txInstanceClientSecret;
        private Label lbInstanceClientSecret;
        private TextBox txInstanceClientId;
        private Label lbInstanceClientId;
        private TextBox txInstanceTenantID;
        private Label lbInstanceTenantId;
        private Button btInstanceSave;
        private Button btClose;
        private TextBox txInstanceUserPassword;
        private Label lbInstanceUserPassword;
        private TextBox txInstanceUserName;
        private Label lbInstanceUserName;
        private ImageList imageListMain;
        private ToolTip toolTip1;
        private TextBox txInstanceMetadata;
        private Label lbInstanceMetadata;
        private TextBox txInstanceOther;
        private Label lbInstanceOther;
        private Button btInstanceSideRefresh;
        private TabPage tabLogging;
        private Button btTablesSideRefresh;
        private ListView lvTables;
        private Button btTableSave;
        private GroupBox gpTableDisable;
        private ComboBox cbTableSyncDisableField;
        private Label lbTableSyncDisableField;
        private TextBox txTableSyncDisableData;
        private Label lbTableSyncDisableData;
        private GroupBox gpTableDeltaUpdate;
        private ComboBox cbTableSyncDeltaField;
        private Label lbTableSyncDeltaField;
        private TextBox txTableSyncDeltaOffset;
        private Label lbTableSyncDeltaOffset;
        private TextBox txTableInstance;
        private Label lbTableInstance;
        private TextBox txTableSqlTableName;
        private Label lbTableSqlTableName;
        private CheckBox ckTableSync;
        private TextBox txTableDescription;
        private Label lbTableDescription;
        private TextBox txTableModule;
        private Label lbTableModule;
        private GroupBox gpTableSyncMode;
        private RadioButton opTableSyncModeDelta;
        private RadioButton opTableSyncModeFull;
        private GroupBox gpTableSearch;
        private Button btTableSearchClear;
        private ComboBox cbTableSearchInstance;
        private Label label1;
        private TextBox txTableSearch;
        private Label lbTableFind;
        private TabPage tabScheduler;
        private Label lbLogStatistics;
        private ListView lvLogStatistics;
        private Label lbLogHistory;
        private ListView lvLogHistory;
        private Button btLogSideRefresh;
        private Label lbLogInstances;
        private ListView lvLogInstances;
        private Button btInstanceDelete;
        private Button btInstanceCleardown;
        private Button btLogHistoryDrilldown;
        private Button btWebChannel;
        private Button btInstanceConnectionTest;
        private GroupBox gpSchedulerTimer;
        private RadioButton opTriggerServiceTimerDaily;
        private RadioButton opTriggerServiceTimerInterval;
        private GroupBox gpTriggerServiceTimerInterval;
        private CheckBox ckTriggerServiceTimerIntervalTimeRange;
        private GroupBox gpTriggerServiceTimerIntervalTimeRange;
        private DateTimePicker pkTriggerServiceTimerIntervalTimeRangeFinish;
        private Label label121;
        private DateTimePicker pkTriggerServiceTimerIntervalTimeRangeStart;
        private Label label120;
        private ComboBox cbTriggerServiceTimerInterval;
        private Label label117;
        private GroupBox gpTriggerServiceTimerDaily;
        private DateTimePicker pkTriggerServiceTimerDailyStartTime;
        private Label label118;
        private Button btSchedulerSave;
        private CheckBox ckSchedulerEnabled;
        private TextBox txSchedulerTimeTaken;
        private Label label3;
        private TextBox txSchedulerTimeFinished;
        private Label label2;
        private TextBox txSchedulerTimeLastRun;
        private Label lbSchedulerTaskLastRun;
        private Button btSchedulerLastRunRefresh;
        private Button btHelp;
        private Button btTablesSyncEnable;
        private Button btTablesSyncDisable;
        private Button btTableDataCleardown;

        #endregion

        private void lvInstances_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Pending window messages are processed first, then the selection is read again. Both
        /// references are cleared before that, so with no selection they stay null and the edit
        /// controls are reset.
        /// </summary>
        private void lvInstances_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            try
            {
                System.Windows.Forms.Application.DoEvents();
                _instanceItem = null;
                _instanceViewItem = null;
                if (lvInstances.SelectedItems.Count >= 1)
                {
                    // The row's Tag holds the item that InstanceDisplayRowUpdate stored, so the
                    // edit controls show that same object.
                    _instanceItem = lvInstances.SelectedItems[0].Tag as galrarix.Schema.Product.ApiSetupInstanceItem;
                    _instanceViewItem = lvInstances.SelectedItems[0];
                    InstanceDisplayItem();
                }
                else
                {
                    InstanceItemClear();
                }
            }
            catch (System.Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }
    }
}
