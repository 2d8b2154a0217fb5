/*
 * Event handlers for the form designer window that move data between dialogs, files and the form
 * item being edited, _formItem. There are four report-pack slots: publisher, dashboard page,
 * report rows and scheduler. Each slot has an import, a clear and an export handler. Import reads
 * a serialized list from a file into _formItem.reportPack, clear empties the slot, and export
 * writes it back out through the shared save dialog. Four JavaScript buttons open the script
 * editor on one of the _formItem.attr script strings and colour the button to show whether that
 * script holds code. The field list's context menu is rebuilt on every mouse-up, and its clicks,
 * including those routed from sub-menu items, are dispatched by item name to the side-panel button
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using galrarix.Windows.Property.Grid;
using galrarix.Windows.Studio;
using galrarix.Windows.Lookup;
using galrarix.Windows.Library;
using galrarix.Library;
using galrarix.Windows.UserControls;
using galrarix.Gateway;
using galrarix.Windows.Property;
using System.Windows.Forms;
using galrarix.Debug;
using System.Reflection;
using System.ComponentModel;
using System.Drawing;
using galrarix.FormDesigner;
using galrarix.Schema.Dash;

namespace galrarix.Windows
{
    public partial class FormDesigner : Form
    {
        /// <summary>
        /// Adds a task code picked in the scheduler lookup to the comma-separated list in
        /// txFormWorkflowAllowDeleteTasks, skipping a code already present; cancelling the lookup
        /// leaves the text as it was.
        /// </summary>
        private void btFormWorkflowAllowDeleteTasks_Click(object sender, EventArgs e)
        {
            try
            {
                Lookup.Scheduler dialog = new Lookup.Scheduler(_gateway, _userSessionID, _serviceCode, true, false);
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // Wrapping both the list and the code in commas makes this a whole-entry
                    // match, and upper-casing with spaces removed makes it ignore case and
                    // spacing. Example: the text "ab, CD" becomes ",AB,CD,", which contains ",CD,"
                    // for code "cd", so the handler returns; code "C" gives ",C,", which "CD" does
                    // not match, so it is added.
                    if (("," + txFormWorkflowAllowDeleteTasks.Text.ToUpper().Replace(" ", "") + ",").Contains("," + dialog._taskCode.ToUpper() + ","))
                    {
                        return;
                    }
                    // A separator is written only when the list already has text, so the first
                    // code gets no leading comma.
                    if (txFormWorkflowAllowDeleteTasks.Text.Length > 0)
                    {
                        txFormWorkflowAllowDeleteTasks.Text += ",";
                    }
                    // The code is appended in the case the lookup returned it, not upper-cased;
                    // the check above is what ignores case.
                    txFormWorkflowAllowDeleteTasks.Text += dialog._taskCode;
                }
                GC.Collect();
            }
            catch (Exception Ex)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, Ex.Message);
            }
        }
        /// <summary>
        /// Loads a publisher list from a .pbqlist file into the report pack. The dashboard page,
        /// report rows and scheduler import handlers below follow the same steps with their own
        /// file type and slot.
        /// </summary>
        private void btReportPackPublisherImport_Click(object sender, EventArgs e)
        {
            try
            {
                openFileDialog.Title = LanguageTextGet("DataImport");
                openFileDialog.Filter = LanguageTextGet("Publisher") + " (*.pbqlist)|*.pbqlist";
                // Clearing the name keeps a path from an earlier use of the shared dialog from
                // being offered again.
                openFileDialog.FileName = "";
                if (openFileDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                String exportFilePath = openFileDialog.FileName;
                galrarix.Query.Publish.List packageData = new galrarix.Query.Publish.List();
                try
                {
                    // SerializeFileRead returns the loaded list; the empty instance created above
                    // serves only to make this call.
                    packageData = packageData.SerializeFileRead(exportFilePath);
                }
                catch (Exception Ex2)
                {
                    // On a read failure the handler returns here, so the report pack and the text
                    // box keep whatever they held before.
                    MessageBox.Show("Failed to read export file " + exportFilePath + "\r\n\r\n" + Ex2.Message + "\r\nThis may be because the Export was created with a later version of the application", LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // The report pack is created on the first import, so a slot can be filled on a
                // form item that had no pack yet.
                if (_formItem.reportPack == null)
                {
                    _formItem.reportPack = new galrarix.FormDesigner.FormItemReportPack();
                }
                // The full path is kept on the report pack, where the export handler uses it to
                // prefill the save dialog; the text box shows only the file name.
                _formItem.reportPack.publisherPath = exportFilePath;
                txReportPackPublisher.Text = Path.GetFileName(exportFilePath);
                _formItem.reportPack.publisher = packageData;
            }
            catch (Exception Ex)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, Ex.Message);
            }
        }
        /// <summary>
        /// Same steps as the publisher import, for a dashboard page list read from a .dbplist file
        /// into the dashPage slot.
        /// </summary>
        private void btReportPackDashPageImport_Click(object sender, EventArgs e)
        {
            try
            {
                openFileDialog.Title = LanguageTextGet("DataImport");
                openFileDialog.Filter = LanguageTextGet("DashboardPage") + " (*.dbplist)|*.dbplist";
                openFileDialog.FileName = "";
                if (openFileDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                String exportFilePath = openFileDialog.FileName;
                galrarix.Schema.Dash.PageList packageData = new galrarix.Schema.Dash.PageList();
                try
                {
                    packageData = packageData.SerializeFileRead(exportFilePath);
                }
                catch (Exception Ex2)
                {
                    MessageBox.Show("Failed to read export file " + exportFilePath + "\r\n\r\n" + Ex2.Message + "\r\nThis may be because the Export was created with a later version of the application", LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                if (_formItem.reportPack == null)
                {
                    _formItem.reportPack = new galrarix.FormDesigner.FormItemReportPack();
                }
                _formItem.reportPack.dashPagePath = exportFilePath;
                txReportPackDashPage.Text = Path.GetFileName(exportFilePath);
                _formItem.reportPack.dashPage = packageData;
            }
            catch (Exception Ex)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, Ex.Message);
            }
        }
        /// <summary>
        /// Same steps as the publisher import, for report rows read from a .rprlist file into the
        /// reportingRows slot.
        /// </summary>
        private void btReportPackReportRowsImport_Click(object sender, EventArgs e)
        {
            try
            {
                openFileDialog.Title = LanguageTextGet("DataImport");
                openFileDialog.Filter = LanguageTextGet("ReportRows") + " (*.rprlist)|*.rprlist";
                openFileDialog.FileName = "";
                if (openFileDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                String exportFilePath = openFileDialog.FileName;
                galrarix.Query.ReportRows.List packageData = new galrarix.Query.ReportRows.List();
                try
                {
                    packageData = packageData.SerializeFileRead(exportFilePath);
                }
                catch (Exception Ex2)
                {
                    MessageBox.Show("Failed to read export file " + exportFilePath + "\r\n\r\n" + Ex2.Message + "\r\nThis may be because the Export was created with a later version of the application", LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                if (_formItem.reportPack == null)
                {
                    _formItem.reportPack = new galrarix.FormDesigner.FormItemReportPack();
                }
                _formItem.reportPack.reportingRowsPath = exportFilePath;
                txReportPackReportRows.Text = Path.GetFileName(exportFilePath);
                _formItem.reportPack.reportingRows = packageData;
            }
            catch (Exception Ex)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, Ex.Message);
            }
        }
        /// <summary>
        /// Same steps as the publisher import, for a scheduler task list read from a .tasklist file
        /// into the scheduler slot.
        /// </summary>
        private void btReportPackSchedulerImport_Click(object sender, EventArgs e)
        {
            try
            {
                openFileDialog.Title = LanguageTextGet("DataImport");
                openFileDialog.Filter = LanguageTextGet("Scheduler") + " (*.tasklist)|*.tasklist";
                openFileDialog.FileName = "";
                if (openFileDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                String exportFilePath = openFileDialog.FileName;
                galrarix.Types.Scheduler.List packageData = new galrarix.Types.Scheduler.List();
                try
                {
                    packageData = packageData.SerializeFileRead(exportFilePath);
                }
                catch (Exception Ex2)
                {
                    MessageBox.Show("Failed to read export file " + exportFilePath + "\r\n\r\n" + Ex2.Message + "\r\nThis may be because the Export was created with a later version of the application", LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                if (_formItem.reportPack == null)
                {
                    _formItem.reportPack = new galrarix.FormDesigner.FormItemReportPack();
                }
                _formItem.reportPack.schedulerPath = exportFilePath;
                txReportPackScheduler.Text = Path.GetFileName(exportFilePath);
                _formItem.reportPack.scheduler = packageData;
            }
            catch (Exception Ex)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, Ex.Message);
            }
        }
        /// <summary>
        /// Empties the publisher slot, its stored path and its text box; the report pack is created
        /// first if missing, so the clear also runs on a form item with no pack.
        /// </summary>
        private void btReportPackPublisherClear_Click(object sender, EventArgs e)
        {
            try
            {
                if (_formItem.reportPack == null)
                {
                    _formItem.reportPack = new galrarix.FormDesigner.FormItemReportPack();
                }
                _formItem.reportPack.publisherPath = "";
                txReportPackPublisher.Text = "";
                _formItem.reportPack.publisher = null;
            }
            catch
            {
            }
        }
        /// <summary>
        /// This clear does not create the report pack; when it is null the first assignment throws,
        /// and the empty catch leaves the path, text box and slot unchanged.
        /// </summary>
        private void btReportPackDashPageClear_Click(object sender, EventArgs e)
        {
            try
            {
                _formItem.reportPack.dashPagePath = "";
                txReportPackDashPage.Text = "";
                _formItem.reportPack.dashPage = null;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Like the dashboard page clear, this relies on the report pack existing; with none, the
        /// empty catch ends the handler with nothing changed.
        /// </summary>
        private void btReportPackReportRowsClear_Click(object sender, EventArgs e)
        {
            try
            {
                _formItem.reportPack.reportingRowsPath = "";
                txReportPackReportRows.Text = "";
                _formItem.reportPack.reportingRows = null;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Like the publisher clear, this creates the report pack when missing before emptying the
        /// scheduler slot.
        /// </summary>
        private void btReportPackSchedulerClear_Click(object sender, EventArgs e)
        {
            try
            {
                if (_formItem.reportPack == null)
                {
                    _formItem.reportPack = new galrarix.FormDesigner.FormItemReportPack();
                }
                _formItem.reportPack.schedulerPath = "";
                txReportPackScheduler.Text = "";
                _formItem.reportPack.scheduler = null;
            }
            catch
            {
            }
        }
        /// <summary>
        /// Writes the loaded publisher list to a file the user picks. The other three export
        /// handlers differ only in the slot, stored path and label they use.
        /// </summary>
        private void btReportPackPublisherExport_Click(object sender, EventArgs e)
        {
            try
            {
                // Nothing is exported when there is no pack or the slot was never imported or has
                // been cleared.
                if (_formItem.reportPack == null || _formItem.reportPack.publisher == null)
                {
                    return;
                }
                // The dialog title is taken from the slot's label on the form.
                saveFileDialog1.Title = lbReportPackPublisherImport.Text;
                // Prefilled with the full path stored at import, so by default the user is offered
                // the file the list came from.
                saveFileDialog1.FileName = _formItem.reportPack.publisherPath;
                if (saveFileDialog1.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                String exportFilePath = saveFileDialog1.FileName;
                try
                {
                    _formItem.reportPack.publisher.SerializeFileWrite(exportFilePath);
                }
                catch (Exception Ex2)
                {
                    // Only a write failure is reported, naming the path; any other error goes to
                    // the outer catch, which is empty and ends the handler with no message.
                    MessageBox.Show(LanguageTextGet("FileSaveFailed", exportFilePath) + "\r\n\r\n" + Ex2.Message, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Same steps as the publisher export, for the dashPage slot and its stored path.
        /// </summary>
        private void btReportPackDashPageExport_Click(object sender, EventArgs e)
        {
            try
            {
                if (_formItem.reportPack == null || _formItem.reportPack.dashPage == null)
                {
                    return;
                }
                saveFileDialog1.Title = lbReportPackDashPage.Text;
                saveFileDialog1.FileName = _formItem.reportPack.dashPagePath;
                if (saveFileDialog1.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                String exportFilePath = saveFileDialog1.FileName;
                try
                {
                    _formItem.reportPack.dashPage.SerializeFileWrite(exportFilePath);
                }
                catch (Exception Ex2)
                {
                    MessageBox.Show(LanguageTextGet("FileSaveFailed", exportFilePath) + "\r\n\r\n" + Ex2.Message, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Same steps as the publisher export, for the reportingRows slot and its stored path.
        /// </summary>
        private void btReportPackReportRowsExport_Click(object sender, EventArgs e)
        {
            try
            {
                if (_formItem.reportPack == null || _formItem.reportPack.reportingRows == null)
                {
                    return;
                }
                saveFileDialog1.Title = lbReportPackReportRows.Text;
                saveFileDialog1.FileName = _formItem.reportPack.reportingRowsPath;
                if (saveFileDialog1.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                String exportFilePath = saveFileDialog1.FileName;
                try
                {
                    _formItem.reportPack.reportingRows.SerializeFileWrite(exportFilePath);
                }
                catch (Exception Ex2)
                {
                    MessageBox.Show(LanguageTextGet("FileSaveFailed", exportFilePath) + "\r\n\r\n" + Ex2.Message, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Same steps as the publisher export, for the scheduler slot and its stored path.
        /// </summary>
        private void btReportPackSchedulerExport_Click(object sender, EventArgs e)
        {
            try
            {
                if (_formItem.reportPack == null || _formItem.reportPack.scheduler == null)
                {
                    return;
                }
                saveFileDialog1.Title = lbReportPackScheduler.Text;
                saveFileDialog1.FileName = _formItem.reportPack.schedulerPath;
                if (saveFileDialog1.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                String exportFilePath = saveFileDialog1.FileName;
                try
                {
                    _formItem.reportPack.scheduler.SerializeFileWrite(exportFilePath);
                }
                catch (Exception Ex2)
                {
                    MessageBox.Show(LanguageTextGet("FileSaveFailed", exportFilePath) + "\r\n\r\n" + Ex2.Message, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Builds a new context menu for the field list on each mouse-up and attaches it as the
        /// list's ContextMenuStrip, so the items offered reflect the selection at that moment.
        /// </summary>
        private void lvFields_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                ContextMenuStrip contextMenu = lvFields.ContextMenuStrip;
                contextMenu = new ContextMenuStrip();
                lvFields.ContextMenuStrip = contextMenu;
                // Each new menu gets its own subscription to ContextMenu_ItemClicked, which runs
                // the action matching the clicked item's name.
                contextMenu.ItemClicked += new ToolStripItemClickedEventHandler(ContextMenu_ItemClicked);
                galrarix.Library.DpiScaling.ResizeMenu(this, contextMenu);
                contextMenu.Items.Clear();
                contextMenu.ImageList = imageListMain;
                // The name given here, such as "FieldNew", is what ContextMenu_ItemClicked
                // switches on, so a name changed here must be changed there too.
                galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "FieldNew", _localization.GetText("ItemNew"), "New");
                galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "FieldNewJoin", _localization.GetText("DataModelCustomJoin"), "Join");
                // Delete, copy and paste are offered only when exactly one field is selected; new,
                // join, add defaults and refresh are always offered.
                if ((lvFields.Items.Count > 0)
                    &&
                    (lvFields.SelectedItems.Count == 1))
                {
                    galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "", "--");
                    galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "FieldDelete", _localization.GetText("Delete"), "Delete");
                    galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "FieldCopy", _localization.GetText("DataCopy"), "Copy");
                    galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "FieldPaste", _localization.GetText("DataPaste"), "AttributeNew");
                    // Move up and move down appear only when the list holds more than two fields;
                    // with one or two fields they are left out.
                    if (lvFields.Items.Count > 2)
                    {
                        galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "FieldMoveUp", LanguageTextGet("ItemMoveUp"), "Navigate_Up");
                        galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "FieldMoveDown", LanguageTextGet("ItemMoveDown"), "Navigate_Down");
                    }
                }
                galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "", "--");
                galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "FieldAddDefaults", _localization.GetText("ItemAdd") + " - " + _localization.GetText("Defaults"), "Attribute");
                galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "", "--");
                galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "FieldRefresh", _localization.GetText("RefreshDisplay"), "Refresh");
            }
            catch (Exception Ex)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, Ex.Message);
            }
        }
        /// <summary>
        /// Routes a sub-menu item click through the main dispatcher by passing the item's Name as
        /// the sender and null event arguments.
        /// </summary>
        private void ContextSubMenu_ItemClicked(object sender, EventArgs e)
        {
            try
            {
                String toolName = (sender as ToolStripDropDownItem).Name;
                ContextMenu_ItemClicked(toolName, null);
            }
            catch (Exception Ex)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, Ex.Message);
            }
        }
        /// <summary>
        /// Runs the action for a context-menu choice, taking the choice name either from the
        /// clicked item or from the sender string.
        /// </summary>
        private void ContextMenu_ItemClicked(Object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                String toolName = "";
                // A null e marks a call from ContextSubMenu_ItemClicked; there the sender is the
                // item name string, whose ToString returns it unchanged.
                if (e != null)
                {
                    toolName = e.ClickedItem.Name;
                    ((ContextMenuStrip)sender).Close();
                    // The menu is closed and pending window messages processed so it is off the
                    // screen before the chosen action runs.
                    System.Windows.Forms.Application.DoEvents();
                }
                else
                {
                    toolName = sender.ToString();
                }
                // A name with no matching case falls through and does nothing.
                switch (toolName)
                {
                    case "FieldRefresh":
                        // The side-panel button handlers are called directly with null sender and
                        // arguments.
                        btSideRefresh_Click(null, null);
                        break;
                    case "FieldNew":
                        btSideNew_Click(null, null);
                        break;
                    case "FieldNewJoin":
                        btSideJoinAdd_Click(null, null);
                        break;
                    case "FieldDelete":
                        btSideDelete_Click(null, null);
                        break;
                    case "FieldCopy":
                        btSideCopy_Click(null, null);
                        break;
                    case "FieldMoveUp":
                        btSideMoveUp_Click(null, null);
                        break;
                    case "FieldMoveDown":
                        btSideMoveDown_Click(null, null);
                        break;
                    case "FieldAddDefaults":
                        // Adds three default fields in turn by passing a marker string as the
                        // sender of btSideNew_Click; DoEvents after each call lets the window
                        // process the messages from one addition before the next begins.
                        btSideNew_Click(">Code", null); System.Windows.Forms.Application.DoEvents();
                        btSideNew_Click(">Name", null); System.Windows.Forms.Application.DoEvents();
                        btSideNew_Click(">Active", null); System.Windows.Forms.Application.DoEvents();
                        break;
                }
            }
            catch (Exception Ex)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, Ex.Message);
            }
        }
        /// <summary>
        /// Opens the JavaScript editor on the form item's jsLibrary script and stores the result.
        /// The setup, validate and submit handlers below do the same for their own script and
        /// button.
        /// </summary>
        private void btJsFormLibrary_Click(object sender, EventArgs e)
        {
            // This check is outside the try, so with no form item loaded the button does nothing
            // and no error is logged.
            if (_formItem == null)
            {
                return;
            }
            try
            {
                galrarix.Windows.Studio.EditSql sqlDialog = new galrarix.Windows.Studio.EditSql(_localization);
                sqlDialog._showReferenceButton = true;
                System.Windows.Forms.Application.DoEvents();
                // The stored script passes through GroomCrLfForTextBox before editing and again
                // when saved, so both directions use the same step.
                TypeEditorSqlParms sqlDialogSl = new TypeEditorSqlParms(galrarix.Library.Strings.GroomCrLfForTextBox(_formItem.attr.jsLibrary));
                // When Display returns false, the stored script and the button colour stay as they
                // were.
                if (sqlDialog.Display(LanguageTextGet("EditPopOut") + ": " + btJsFormLibrary.Text, UserControls.EditSql.Category.JavaScript, sqlDialogSl))
                {
                    // A script that is empty or only white space after GroomWhiteSpace and Trim is
                    // stored as an empty string and turns the button white; any other script is
                    // stored and turns it pale green, so the colour shows which scripts hold code.
                    if (galrarix.Library.Strings.GroomWhiteSpace(sqlDialogSl.sqlCommand).Trim().Length == 0)
                    {
                        _formItem.attr.jsLibrary = "";
                        btJsFormLibrary.BackColor = Color.White;
                    }
                    else
                    {
                        _formItem.attr.jsLibrary = galrarix.Library.Strings.GroomCrLfForTextBox(sqlDialogSl.sqlCommand);
                        btJsFormLibrary.BackColor = Color.PaleGreen;
                    }
                }
            }
            catch (Exception Ex)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, Ex.Message);
            }
        }
        /// <summary>
        /// Same steps as the library editor, for the jsSetup script and its button.
        /// </summary>
        private void btJsFormSetup_Click(object sender, EventArgs e)
        {
            if (_formItem == null)
            {
                return;
            }
            try
            {
                galrarix.Windows.Studio.EditSql sqlDialog = new galrarix.Windows.Studio.EditSql(_localization);
                sqlDialog._showReferenceButton = true;
                System.Windows.Forms.Application.DoEvents();
                TypeEditorSqlParms sqlDialogSl = new TypeEditorSqlParms(galrarix.Library.Strings.GroomCrLfForTextBox(_formItem.attr.jsSetup));
                if (sqlDialog.Display(LanguageTextGet("EditPopOut") + ": " + btJsFormSetup.Text, UserControls.EditSql.Category.JavaScript, sqlDialogSl))
                {
                    if (galrarix.Library.Strings.GroomWhiteSpace(sqlDialogSl.sqlCommand).Trim().Length == 0)
                    {
                        _formItem.attr.jsSetup = "";
                        btJsFormSetup.BackColor = Color.White;
                    }
                    else
                    {
                        _formItem.attr.jsSetup = galrarix.Library.Strings.GroomCrLfForTextBox(sqlDialogSl.sqlCommand);
                        btJsFormSetup.BackColor = Color.PaleGreen;
                    }
                }
            }
            catch (Exception Ex)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, Ex.Message);
            }
        }
        /// <summary>
        /// Same steps as the library editor, for the jsValidate script and its button.
        /// </summary>
        private void btJsFormValidate_Click(object sender, EventArgs e)
        {
            if (_formItem == null)
            {
                return;
            }
            try
            {
                galrarix.Windows.Studio.EditSql sqlDialog = new galrarix.Windows.Studio.EditSql(_localization);
                sqlDialog._showReferenceButton = true;
                System.Windows.Forms.Application.DoEvents();
                TypeEditorSqlParms sqlDialogSl = new TypeEditorSqlParms(galrarix.Library.Strings.GroomCrLfForTextBox(_formItem.attr.jsValidate));
                if (sqlDialog.Display(LanguageTextGet("EditPopOut") + ": " + btJsFormValidate.Text, UserControls.EditSql.Category.JavaScript, sqlDialogSl))
                {
                    if (galrarix.Library.Strings.GroomWhiteSpace(sqlDialogSl.sqlCommand).Trim().Length == 0)
                    {
                        _formItem.attr.jsValidate = "";
                        btJsFormValidate.BackColor = Color.White;
                    }
                    else
                    {
                        _formItem.attr.jsValidate = galrarix.Library.Strings.GroomCrLfForTextBox(sqlDialogSl.sqlCommand);
                        btJsFormValidate.BackColor = Color.PaleGreen;
                    }
                }
            }
            catch (Exception Ex)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, Ex.Message);
            }
        }
        /// <summary>
        /// Same steps as the library editor; this button edits the jsSubmitComplete script.
        /// </summary>
        private void btJsFormSubmit_Click(object sender, EventArgs e)
        {
            if (_formItem == null)
            {
                return;
            }
            try
            {
                galrarix.Windows.Studio.EditSql sqlDialog = new galrarix.Windows.Studio.EditSql(_localization);
                sqlDialog._showReferenceButton = true;
                System.Windows.Forms.Application.DoEvents();
                TypeEditorSqlParms sqlDialogSl = new TypeEditorSqlParms(galrarix.Library.Strings.GroomCrLfForTextBox(_formItem.attr.jsSubmitComplete));
                if (sqlDialog.Display(LanguageTextGet("EditPopOut") + ": " + btJsFormSubmit.Text, UserControls.EditSql.Category.JavaScript, sqlDialogSl))
                {
                    if (galrarix.Library.Strings.GroomWhiteSpace(sqlDialogSl.sqlCommand).Trim().Length == 0)
                    {
                        _formItem.attr.jsSubmitComplete = "";
                        btJsFormSubmit.BackColor = Color.White;
                    }
                    else
                    {
                        _formItem.attr.jsSubmitComplete = galrarix.Library.Strings.GroomCrLfForTextBox(sqlDialogSl.sqlCommand);
                        btJsFormSubmit.BackColor = Color.PaleGreen;
                    }
                }
            }
            catch (Exception Ex)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, Ex.Message);
            }
        }
        private void txFormHeader_TextChanged(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// The condition text box can be edited only while the check box is ticked; unticking
        /// disables it but keeps its text.
        /// </summary>
        private void ckFormSecurityReadOnlyCondition_CheckedChanged(object sender, EventArgs e)
        {
            txFormSecurityReadOnlyCondition.Enabled = ckFormSecurityReadOnlyCondition.Checked;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer's components container is released only when disposing is true, meaning
            // an explicit Dispose call rather than finalization; base.Dispose then releases the
            // form itself.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
