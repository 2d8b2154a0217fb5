/*
 * Handles the Foundry form's events for editing tables and fields: the search boxes and filters,
 * the right-click menus of the two lists, the script and SQL pop-out editors, and the data-entry
 * form size, column and record-lock settings. Most handlers return early while _displayTable or
 * _displayField is set or no row is selected, and otherwise write the control's value into
 * _tableItem or _fieldItem and redraw the matching list row with DisplayTableRow or
 * DisplayFieldRow. Both context menus send clicks to ContextMenu_ItemClicked, which maps each item
 * name to an existing button handler. Most handlers catch exceptions and report them through
 * Log.ShowError, labelled with the form's type name and the handler's name.
 */
using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.ServiceProcess;
using System.Windows.Forms;
using galrarix.Debug;
using galrarix.Library;
using Microsoft.VisualBasic;
using Renci.SshNet;
using galrarix.Eval;

namespace galrarix.Windows
{
    public partial class Foundry : Form
    {
        // ========================================================================================
        //TABLE SCHEMA
        // ========================================================================================

        private void txTableFind_TextChanged(object sender, EventArgs e)
        {
            // Every keystroke in the table search box reruns the side-panel refresh, so the table
            // list is rebuilt as the user types.
            try
            {
                // Null sender and args are passed because the refresh handler is called directly
                // here, not raised by a control.
                this.btSideRefresh_Click(null, null);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txFieldFind_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Rebuilds the whole field list on each keystroke, passing Guid.Empty as the
                // argument.
                this.DisplayFieldsAll(Guid.Empty);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btFieldFindClear_Click(object sender, EventArgs e)
        {
            // Setting Text to an empty string raises txFieldFind_TextChanged when the box held
            // text, so clearing it also refreshes the field list; if the box is already empty, no
            // event fires and nothing is redrawn.
            this.txFieldFind.Text = "";
        }

        private void ckFieldValidWritebackOnly_CheckedChanged(object sender, EventArgs e)
        {
            // While _displayField is set, the checkbox change is ignored, so setting the checkbox
            // while a field is being displayed does not write back into _fieldItem.
            if (_displayField) { return; }
            // With no field row selected there is no _fieldItem to update.
            if (_fieldViewItem == null) { return; }

            try
            {
                // Stores the flag in the selected field's filter, then redraws that row so the
                // list shows the new value.
                _fieldItem.filter.validWritebackOnly = this.ckFieldValidWritebackOnly.Checked;
                this.DisplayFieldRow(_fieldViewItem, _fieldItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        // ========================================================================================
        //CONTEXT MENUS
        // ========================================================================================

        private void lvTables_MouseUp(object sender, MouseEventArgs e)
        {
            // Each mouse-up, from any button, discards the old menu and builds a new one, so the
            // items always match the current selection and item count.
            try
            {
                ContextMenuStrip contextMenu1 = this.lvTables.ContextMenuStrip;

                // The strip read on the line above is replaced at once by a new ContextMenuStrip;
                // the new one is wired to ContextMenu_ItemClicked and attached to the list before
                // items are added.
                contextMenu1 = new ContextMenuStrip();
                contextMenu1.ItemClicked += new ToolStripItemClickedEventHandler(this.ContextMenu_ItemClicked);
                this.lvTables.ContextMenuStrip = contextMenu1;

                // Scales the menu to the form's DPI before items are added.
                galrarix.Library.DpiScaling.ResizeMenu(this, contextMenu1);

                contextMenu1.Items.Clear();
                contextMenu1.ImageList = this.imageListMain;

                // Each item's name (the first string) is the tag that ContextMenu_ItemClicked
                // switches on; the last string names an image in imageListMain.
                galrarix.Windows.Library.Menu.ItemAdd(contextMenu1, "TableNew", this._localization.GetText("ItemNew"), "New");

                // Delete, copy and paste appear only when the list has items and exactly one row
                // is selected; with no selection or several selected rows the menu offers only New
                // and Refresh.
                if (lvTables.Items.Count > 0)
                {
                    if (lvTables.SelectedItems.Count == 1)
                    {
                        // An empty name with the text "--" adds a separator;
                        // ContextMenu_ItemClicked has no case for an empty name, so clicking it
                        // does nothing.
                        galrarix.Windows.Library.Menu.ItemAdd(contextMenu1, "", "--");
                        galrarix.Windows.Library.Menu.ItemAdd(contextMenu1, "TableDelete", this._localization.GetText("Delete"), "Delete");
                        galrarix.Windows.Library.Menu.ItemAdd(contextMenu1, "TableCopy", this._localization.GetText("DataCopy"), "Copy");
                        galrarix.Windows.Library.Menu.ItemAdd(contextMenu1, "TablePaste", this._localization.GetText("DataPaste"), "AttributeNew");
                        // Move up and move down are added only when the list holds more than two
                        // items; with one or two items the menu omits them even when a row is
                        // selected.
                        if (lvTables.Items.Count > 2)
                        {
                            galrarix.Windows.Library.Menu.ItemAdd(contextMenu1, "TableMoveUp", LanguageTextGet("ItemMoveUp"), "Navigate_Up");
                            galrarix.Windows.Library.Menu.ItemAdd(contextMenu1, "TableMoveDown", LanguageTextGet("ItemMoveDown"), "Navigate_Down");

                        }
                    }
                }

                // Refresh is added last and in every case, whatever the selection.
                galrarix.Windows.Library.Menu.ItemAdd(contextMenu1, "TableRefresh", this._localization.GetText("RefreshDisplay"), "Refresh");

            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void lvFields_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                // Builds the field menu the same way as the table menu: a new strip on each
                // mouse-up, wired to ContextMenu_ItemClicked.
                ContextMenuStrip contextMenu1 = this.lvFields.ContextMenuStrip;

                contextMenu1 = new ContextMenuStrip();
                contextMenu1.ItemClicked += new ToolStripItemClickedEventHandler(this.ContextMenu_ItemClicked);
                this.lvFields.ContextMenuStrip = contextMenu1;

                galrarix.Library.DpiScaling.ResizeMenu(this, contextMenu1);

                contextMenu1.Items.Clear();
                contextMenu1.ImageList = this.imageListMain;

                // New and custom join are always offered, even when the list is empty.
                galrarix.Windows.Library.Menu.ItemAdd(contextMenu1, "FieldNew", this._localization.GetText("ItemNew"), "New");
                galrarix.Windows.Library.Menu.ItemAdd(contextMenu1, "FieldNewJoin", this._localization.GetText("DataModelCustomJoin"), "Join");

                // Delete, copy, paste and the move items follow the same rules as the table menu:
                // one selected row, and more than two rows for moving.
                if (lvFields.Items.Count > 0)
                {
                    if (lvFields.SelectedItems.Count == 1)
                    {
                        galrarix.Windows.Library.Menu.ItemAdd(contextMenu1, "", "--");

                        galrarix.Windows.Library.Menu.ItemAdd(contextMenu1, "FieldDelete", this._localization.GetText("Delete"), "Delete");
                        galrarix.Windows.Library.Menu.ItemAdd(contextMenu1, "FieldCopy", this._localization.GetText("DataCopy"), "Copy");
                        galrarix.Windows.Library.Menu.ItemAdd(contextMenu1, "FieldPaste", this._localization.GetText("DataPaste"), "AttributeNew");

                        if (lvFields.Items.Count > 2)
                        {
                            galrarix.Windows.Library.Menu.ItemAdd(contextMenu1, "FieldMoveUp", LanguageTextGet("ItemMoveUp"), "Navigate_Up");
                            galrarix.Windows.Library.Menu.ItemAdd(contextMenu1, "FieldMoveDown", LanguageTextGet("ItemMoveDown"), "Navigate_Down");
                        }
                    }
                }

                // Below this separator are the preset field groups, shown whatever the selection;
                // each name is expanded into one or more field names in ContextMenu_ItemClicked.
                galrarix.Windows.Library.Menu.ItemAdd(contextMenu1, "", "--");

                // Each label joins localized words with " - " and " / ", for example the word for
                // ItemAdd, then " - ", then the word for Defaults.
                galrarix.Windows.Library.Menu.ItemAdd(contextMenu1, "FieldAddDefaults", this._localization.GetText("ItemAdd") + " - " + this._localization.GetText("Defaults"), "Attribute");
                galrarix.Windows.Library.Menu.ItemAdd(contextMenu1, "FieldAddActive", this._localization.GetText("ItemAdd") + " - " + this._localization.GetText("Active"), "Field_YesNo");
                galrarix.Windows.Library.Menu.ItemAdd(contextMenu1, "FieldAddEnabled", this._localization.GetText("ItemAdd") + " - " + this._localization.GetText("Enabled"), "Field_YesNo");
                galrarix.Windows.Library.Menu.ItemAdd(contextMenu1, "FieldAddFileAttachment", this._localization.GetText("ItemAdd") + " - " + this._localization.GetText("FileAttachment"), "File");
                galrarix.Windows.Library.Menu.ItemAdd(contextMenu1, "FieldAddFileImage", this._localization.GetText("ItemAdd") + " - " + this._localization.GetText("DataImage"), "Field_Picture");
                galrarix.Windows.Library.Menu.ItemAdd(contextMenu1, "FieldLastModified", this._localization.GetText("ItemAdd") + " - " + this._localization.GetText("DataModifiedBy") + " / " + this._localization.GetText("LastModified"), "UserAdd");
                galrarix.Windows.Library.Menu.ItemAdd(contextMenu1, "FieldCreatedDate", this._localization.GetText("ItemAdd") + " - " + this._localization.GetText("CreatedDate"), "UserAdd");
                galrarix.Windows.Library.Menu.ItemAdd(contextMenu1, "FieldFutureText", this._localization.GetText("ItemAdd") + " - " + this._localization.GetText("FutureUse") + " / " + this._localization.GetText("Text"), "Field_Text");
                galrarix.Windows.Library.Menu.ItemAdd(contextMenu1, "FieldFutureNumbers", this._localization.GetText("ItemAdd") + " - " + this._localization.GetText("FutureUse") + " / " + this._localization.GetText("Numbers"), "Field_Number");
                galrarix.Windows.Library.Menu.ItemAdd(contextMenu1, "FieldFutureDates", this._localization.GetText("ItemAdd") + " - " + this._localization.GetText("FutureUse") + " / " + this._localization.GetText("Dates"), "Field_Date");
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ContextSubMenu_ItemClicked(object sender, EventArgs e)
        {
            try
            {
                string itemName;
                // Reads the Name of the clicked submenu item, which must be one of the tags listed
                // in ContextMenu_ItemClicked.
                itemName = (sender as ToolStripDropDownItem).Name;
                // Passes the name as the sender with null args, which makes
                // ContextMenu_ItemClicked take the tag from sender.ToString() instead of from the
                // clicked item.
                this.ContextMenu_ItemClicked(itemName, null);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ContextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                // Two calling conventions reach this method: from a menu strip, with args set,
                // where the tag is the clicked item's name; or with null args, where the sender is
                // the tag string itself.
                string tag;
                tag = "";
                if (e != null)
                {
                    // The sender must be the ContextMenuStrip here; the cast below fails for any
                    // other sender, and the catch reports it.
                    tag = e.ClickedItem.Name;
                    // https://stackoverflow.com/questions/26230707/how-to-close-context-menu
                    ((ContextMenuStrip)sender).Close();
                    // Closing the strip and pumping messages lets the menu disappear before the
                    // chosen action runs, which may open dialogs or take some time.
                    Application.DoEvents();
                }
                else
                {
                    // With no args the sender is expected to be the tag string; a null sender
                    // makes this line throw, and the catch reports it.
                    tag = sender.ToString();
                }

                // Tags with no matching case, such as the empty name of a separator, fall through
                // and do nothing.
                switch (tag)
                {
                    // ----------------------------------------------------
                    // TABLE SCHEMA
                    // ----------------------------------------------------

                    case "TableNew":
                        // The table and field cases call the same handlers as the side-panel
                        // buttons, with null sender and args, so the menu and buttons share one
                        // code path.
                        this.btSideNew_Click(null, null);
                        break;

                    case "TableDelete":
                        this.btSideDelete_Click(null, null);
                        break;

                    case "TableCopy":
                        this.btSideCopy_Click(null, null);
                        break;

                    case "TablePaste":
                        this.btSidePaste_Click(null, null);
                        break;

                    case "TableMoveUp":
                        this.btSideMoveUp_Click(null, null);
                        break;

                    case "TableMoveDown":
                        this.btSideMoveDown_Click(null, null);
                        break;

                    case "TableRefresh":
                        this.btSideRefresh_Click(null, null);
                        break;

                    // ----------------------------------------------------
                    // FIELD SCHEMA
                    // ----------------------------------------------------

                    case "FieldNew":
                        // The field cases mirror the table cases, each calling the matching field
                        // side-panel button handler.
                        this.btFieldSideNew_Click(null, null);
                        break;

                    case "FieldNewJoin":
                        this.btFieldSideNewJoin_Click(null, null);
                        break;

                    case "FieldDelete":
                        this.btFieldSideDelete_Click(null, null);
                        break;

                    case "FieldCopy":
                        this.btFieldSideCopy_Click(null, null);
                        break;

                    case "FieldPaste":
                        this.btFieldSidePaste_Click(null, null);
                        break;

                    case "FieldMoveUp":
                        this.btFieldSideMoveUp_Click(null, null);
                        break;

                    case "FieldMoveDown":
                        this.btFieldSideMoveDown_Click(null, null);
                        break;

                    // ----------------------------------------------------
                    // ITEM NEW
                    // ----------------------------------------------------

                    case "FieldAddDefaults":
                        // Preset groups call the field-new handler once per name, in order, with
                        // the name string as the sender; Defaults adds the code, name and active
                        // entries in that order.
                        btFieldSideNew_Click(">Code", null);
                        // Pumping messages after each call lets the form process pending events
                        // and redraw before the next name is passed.
                        Application.DoEvents();
                        btFieldSideNew_Click(">Name", null);
                        Application.DoEvents();
                        btFieldSideNew_Click(">Active", null);
                        Application.DoEvents();
                        break;

                    case "FieldAddActive":
                        // Single-name presets make one call followed by the same message pump.
                        btFieldSideNew_Click(">Active", null);
                        Application.DoEvents();
                        break;

                    case "FieldAddEnabled":
                        btFieldSideNew_Click(">Enabled", null);
                        Application.DoEvents();
                        break;

                    case "FieldAddFileAttachment":
                        btFieldSideNew_Click(">Attachment", null);
                        Application.DoEvents();
                        break;

                    case "FieldAddFileImage":
                        btFieldSideNew_Click(">Image", null);
                        Application.DoEvents();
                        break;

                    case "FieldLastModified":
                        // Modified By and Modified Date are always added together, in that order.
                        btFieldSideNew_Click(">Modified By", null);
                        Application.DoEvents();
                        btFieldSideNew_Click(">Modified Date", null);
                        Application.DoEvents();
                        break;

                    case "FieldCreatedDate":
                        btFieldSideNew_Click(">Created Date", null);
                        Application.DoEvents();
                        break;

                    case "FieldFutureText":
                        // Each reserve group passes three numbered names in order, 1 to 3; the
                        // text, number and date groups differ only in the names they pass.
                        btFieldSideNew_Click(">Reserve Text 1", null);
                        Application.DoEvents();
                        btFieldSideNew_Click(">Reserve Text 2", null);
                        Application.DoEvents();
                        btFieldSideNew_Click(">Reserve Text 3", null);
                        Application.DoEvents();
                        break;

                    case "FieldFutureNumbers":
                        btFieldSideNew_Click(">Reserve Num 1", null);
                        Application.DoEvents();
                        btFieldSideNew_Click(">Reserve Num 2", null);
                        Application.DoEvents();
                        btFieldSideNew_Click(">Reserve Num 3", null);
                        Application.DoEvents();
                        break;

                    case "FieldFutureDates":
                        btFieldSideNew_Click(">Reserve Date 1", null);
                        Application.DoEvents();
                        btFieldSideNew_Click(">Reserve Date 2", null);
                        Application.DoEvents();
                        btFieldSideNew_Click(">Reserve Date 3", null);
                        Application.DoEvents();
                        break;

                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        // ========================================================================================
        //Entry Form
        // ========================================================================================

        private void btTableJsFormLibrary_Click(object sender, EventArgs e)
        {
            // Skipped while the table is being displayed or when no table row is selected; the
            // four script buttons below share this guard and the same editing steps.
            if (_displayTable) { return; }
            if (_tableViewItem == null) { return; }

            try
            {
                // Pumps pending messages before the modal editor opens.
                Application.DoEvents();
                galrarix.Windows.Studio.EditSql editJs = new Studio.EditSql(_localization);
                editJs._showReferenceButton = true;
                // The current library script is passed through GroomCrLfForTextBox before the
                // editor gets it.
                galrarix.Windows.Property.Grid.TypeEditorSqlParms parm = new Windows.Property.Grid.TypeEditorSqlParms(galrarix.Library.Strings.GroomCrLfForTextBox(_tableItem.jsLibrary));
                // Display returns true only when the user accepts; on false nothing below runs and
                // the stored script and button color stay as they were.
                if (editJs.Display(LanguageTextGet("EditPopOut") + ": " + btTableJsFormLibrary.Text, galrarix.Windows.UserControls.EditSql.Category.JavaScript, parm))
                {
                    // A script holding only white space counts as empty: the field is stored as ""
                    // and the button goes white; any other text is stored and the button goes pale
                    // green, so the color shows at a glance whether a script is set.
                    if (galrarix.Library.Strings.GroomWhiteSpace(parm.sqlCommand).Trim().Length == 0)
                    {
                        _tableItem.jsLibrary = "";
                        btTableJsFormLibrary.BackColor = Color.White;
                    }
                    else
                    {
                        // The accepted text is groomed again before it is stored, the same way as
                        // when it was loaded.
                        _tableItem.jsLibrary = galrarix.Library.Strings.GroomCrLfForTextBox(parm.sqlCommand);
                        btTableJsFormLibrary.BackColor = Color.PaleGreen;
                    }
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btTableJsFormSetup_Click(object sender, EventArgs e)
        {
            if (_displayTable) { return; }
            if (_tableViewItem == null) { return; }

            try
            {
                Application.DoEvents();
                galrarix.Windows.Studio.EditSql editJs = new Studio.EditSql(_localization);
                editJs._showReferenceButton = true;
                // Same steps as the library button, applied to jsSetup.
                galrarix.Windows.Property.Grid.TypeEditorSqlParms parm = new Windows.Property.Grid.TypeEditorSqlParms(galrarix.Library.Strings.GroomCrLfForTextBox(_tableItem.jsSetup));
                if (editJs.Display(LanguageTextGet("EditPopOut") + ": " + btTableJsFormSetup.Text, galrarix.Windows.UserControls.EditSql.Category.JavaScript, parm))
                {
                    if (galrarix.Library.Strings.GroomWhiteSpace(parm.sqlCommand).Trim().Length == 0)
                    {
                        _tableItem.jsSetup = "";
                        btTableJsFormSetup.BackColor = Color.White;
                    }
                    else
                    {
                        _tableItem.jsSetup = galrarix.Library.Strings.GroomCrLfForTextBox(parm.sqlCommand);
                        btTableJsFormSetup.BackColor = Color.PaleGreen;
                    }
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btTableJsFormValidate_Click(object sender, EventArgs e)
        {
            if (_displayTable) { return; }
            if (_tableViewItem == null) { return; }

            try
            {
                Application.DoEvents();
                galrarix.Windows.Studio.EditSql editJs = new Studio.EditSql(_localization);
                editJs._showReferenceButton = true;
                // Same steps, applied to jsSubmit, the script edited by the validate button.
                galrarix.Windows.Property.Grid.TypeEditorSqlParms parm = new Windows.Property.Grid.TypeEditorSqlParms(galrarix.Library.Strings.GroomCrLfForTextBox(_tableItem.jsSubmit));
                if (editJs.Display(LanguageTextGet("EditPopOut") + ": " + btTableJsFormValidate.Text, galrarix.Windows.UserControls.EditSql.Category.JavaScript, parm))
                {
                    if (galrarix.Library.Strings.GroomWhiteSpace(parm.sqlCommand).Trim().Length == 0)
                    {
                        _tableItem.jsSubmit = "";
                        btTableJsFormValidate.BackColor = Color.White;
                    }
                    else
                    {
                        _tableItem.jsSubmit = galrarix.Library.Strings.GroomCrLfForTextBox(parm.sqlCommand);
                        btTableJsFormValidate.BackColor = Color.PaleGreen;
                    }
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btTableJsFormSubmitted_Click(object sender, EventArgs e)
        {
            if (_displayTable) { return; }
            if (_tableViewItem == null) { return; }

            try
            {
                Application.DoEvents();
                galrarix.Windows.Studio.EditSql editJs = new Studio.EditSql(_localization);
                editJs._showReferenceButton = true;
                // Same steps, applied to jsSubmitComplete, the script edited by the submitted
                // button.
                galrarix.Windows.Property.Grid.TypeEditorSqlParms parm = new Windows.Property.Grid.TypeEditorSqlParms(galrarix.Library.Strings.GroomCrLfForTextBox(_tableItem.jsSubmitComplete));
                if (editJs.Display(LanguageTextGet("EditPopOut") + ": " + btTableJsFormSubmitted.Text, galrarix.Windows.UserControls.EditSql.Category.JavaScript, parm))
                {
                    if (galrarix.Library.Strings.GroomWhiteSpace(parm.sqlCommand).Trim().Length == 0)
                    {
                        _tableItem.jsSubmitComplete = "";
                        btTableJsFormSubmitted.BackColor = Color.White;
                    }
                    else
                    {
                        _tableItem.jsSubmitComplete = galrarix.Library.Strings.GroomCrLfForTextBox(parm.sqlCommand);
                        btTableJsFormSubmitted.BackColor = Color.PaleGreen;
                    }
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Converts the text of a size box to a stored number: 0 means auto or unset, -2 means full
        /// screen size, -3 means 80% of screen width, and any other result is a pixel count from
        /// 100 to 2000.
        /// </summary>
        int DataEntryFormSizeGet(string buf)
        {
            // Lower-casing and removing "px" and every space lets forms like "800 PX" or "Screen
            // Width" reduce to "800" and "screenwidth" before the checks below.
            buf = buf.ToLower().Replace("px", "").Replace(" ", "").Trim();

            if ((buf.Length == 0) || (buf.Equals("auto")))
            {
                return 0;
            }

            // The percent test must come before the plain screen test; for example "Screen Width
            // 80%" becomes "screenwidth80%" and returns -3, whereas "Screen Height" becomes
            // "screenheight" and returns -2.
            if ((buf.StartsWith("screen")) && (buf.Contains("%")))
            {
                return -3;
            }

            if ((buf.StartsWith("screen")))
            {
                return -2;
            }

            // Any other text is read as an integer by ValInt.
            int n = galrarix.Library.Data.ValInt(buf);

            // Values under 100 or over 2000 become 0; for example "800" stays 800, "50" gives 0
            // and "2500" gives 0.
            if (n < 0) { n = 0; }
            if (n > 2000) { n = 0; }
            if (n < 100) { n = 0; }
            if (buf.Equals("auto")) { n = 0; }

            return n;
        }

        /// <summary>
        /// Turns a stored size back into the text shown in a size box, the reverse of
        /// DataEntryFormSizeGet; for example -2 gives "Screen Width" or "Screen Height" and 800
        /// gives "800px", each of which DataEntryFormSizeGet reads back to the same number.
        /// </summary>
        string DataEntryFormSizeSet(int value, bool isWidth)
        {
            if (value == -2)
            {
                if (isWidth)
                {
                    return "Screen Width";
                }
                else
                {
                    return "Screen Height";
                }
            }

            // The 80% form is written only for width; for height -3 gives an empty string, which
            // DataEntryFormSizeGet reads back as 0.
            if (value == -3)
            {
                if (isWidth)
                {
                    return "Screen Width 80%";
                }
                else
                {
                    return "";
                }
            }

            // 0 and any other negative value not handled above are shown as an empty box.
            if (value <= 0)
            {
                return "";
            }


            return value.ToString() + "px";
        }

        private void txTableWritebackEntryFormWidth_TextChanged(object sender, EventArgs e)
        {
            if (_displayTable) { return; }
            if (_tableViewItem == null) { return; }

            try
            {
                // Every change in the width box is parsed and stored at once, then the row is
                // redrawn; text that does not parse to a valid size stores 0.
                this._tableItem.dataEntryWidth = DataEntryFormSizeGet(this.txTableWritebackEntryFormWidth.Text);
                this.DisplayTableRow(this._tableViewItem, this._tableItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txTableWritebackEntryFormHeight_TextChanged(object sender, EventArgs e)
        {
            if (_displayTable) { return; }
            if (_tableViewItem == null) { return; }

            try
            {
                // Same as the width handler, applied to dataEntryHeight.
                this._tableItem.dataEntryHeight = DataEntryFormSizeGet(this.txTableWritebackEntryFormHeight.Text);
                this.DisplayTableRow(this._tableViewItem, this._tableItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txTableWritebackEntryFormColumns_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_displayTable) { return; }
            if (_tableViewItem == null) { return; }

            try
            {
                // Only list positions 2 and 3 store a column count, equal to the position; any
                // other position, including -1 for no selection, stores 0.
                _tableItem.dataEntryColumns = 0;
                if (txTableWritebackEntryFormColumns.SelectedIndex == 2) { _tableItem.dataEntryColumns = 2; }
                if (txTableWritebackEntryFormColumns.SelectedIndex == 3) { _tableItem.dataEntryColumns = 3; }

                this.DisplayTableRow(this._tableViewItem, this._tableItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btResourceImportCopy_Click(object sender, EventArgs e)
        {
            try
            {
                // The link text is regenerated before copying, so the clipboard gets the current
                // value rather than whatever the box last showed.
                DisplayResourceImportLink();
                // Any exception from building or copying the link is caught and dropped, with no
                // message shown.
                galrarix.Library.Misc.ClipBoard(txResourceImport.Text);
            }
            catch
            {
            }
        }

        private void ckProductLookupsShowActiveOnly_CheckedChanged(object sender, EventArgs e)
        {
            // The text box can be edited only while its checkbox is ticked.
            txProductLookupsShowActiveOnly.Enabled = ckProductLookupsShowActiveOnly.Checked;
        }

        private void ckTableWritebackLockRecCondition_CheckedChanged(object sender, EventArgs e)
        {
            // Enables the condition box to match the checkbox; unticking it also clears the stored
            // lock condition on _tableItem.
            txTableWritebackLockRecCondition.Enabled = ckTableWritebackLockRecCondition.Checked;
            if(!txTableWritebackLockRecCondition.Enabled)
            {
                _tableItem.WritebackRecLock = "";
            }
        }

        /// <summary>
        /// Has no body, so a selection in this box is stored only through its TextChanged handler
        /// below.
        /// </summary>
        private void txTableWritebackLockRecCondition_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void txTableWritebackLockRecCondition_TextChanged(object sender, EventArgs e)
        {
            if (_displayTable) { return; }
            if (_tableViewItem == null) { return; }

            try
            {
                // The trimmed condition is stored only while the checkbox is ticked; otherwise the
                // stored condition is cleared, and in both cases the row is redrawn.
                if (ckTableWritebackLockRecCondition.Checked)
                {
                    _tableItem.WritebackRecLock = txTableWritebackLockRecCondition.Text.Trim();
                }
                else
                {
                    _tableItem.WritebackRecLock = "";
                }
                this.DisplayTableRow(this._tableViewItem, this._tableItem);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btTableDesignSqlWhereRoot_Click(object sender, EventArgs e)
        {
            if (_displayTable) { return; }
            if (_tableViewItem == null) { return; }

            try
            {
                string buf;
                // The stored root filter is groomed for the text box before the editor receives
                // it.
                buf = galrarix.Library.Strings.GroomCrLfForTextBox(_tableItem.sqlWhereRoot);

                try
                {
                    // ----------------------------------
                    // UI
                    // ----------------------------------

                    galrarix.Windows.Studio.EditSql editSql = new Studio.EditSql(_localization);


                    // ----------------------------------
                    // Create a dummy record
                    // ----------------------------------
                    galrarix.Schema.Product.Item product;
                    // Silent mode is switched on only around building the data model, so that call
                    // runs with _logSilentMode set; the finally below switches it off again even
                    // if the call throws.
                    this._logSilentMode = true;
                    this.ProductCreateDatamodel(out product);
                    this._logSilentMode = false;
                    // When no product model comes back, an empty product is used so the editor
                    // still opens.
                    if (product == null)
                    {
                        product = new galrarix.Schema.Product.Item();
                    }

                    editSql._showReferenceButton = true;
                    // Unlike the script editors, the parameters also carry the product model and a
                    // true flag, and the editor is opened in the SQL category.
                    galrarix.Windows.Property.Grid.TypeEditorSqlParms parm = new Windows.Property.Grid.TypeEditorSqlParms(buf, product, true);
                    if (editSql.Display(this.btTableDesignSqlWhere.Text, galrarix.Windows.UserControls.EditSql.Category.Sql, parm))
                    {
                        // White space alone clears the filter and turns the button white; any
                        // other text is stored as the editor returned it, without grooming, and
                        // turns the button pale green.
                        if (galrarix.Library.Strings.GroomWhiteSpace(parm.sqlCommand).Trim().Length == 0)
                        {
                            this.btTableDesignSqlWhereRoot.BackColor = Color.White;
                            _tableItem.sqlWhereRoot = "";
                        }
                        else
                        {
                            this.btTableDesignSqlWhereRoot.BackColor = Color.PaleGreen;
                            _tableItem.sqlWhereRoot = parm.sqlCommand;
                        }
                        // Only this editor sets _saveRequired on accept; the script editors above
                        // do not set it.
                        _saveRequired = true;
                    }

                }
                catch (Exception ex)
                {
                    // Errors from the editor are reported here so the finally can reset silent
                    // mode; the outer catch reports anything thrown before this try is entered.
                    galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
                }
                finally
                {
                    this._logSilentMode = false;
                }


            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckProductMenuFilterInHeader_CheckedChanged(object sender, EventArgs e)
        {
            // As with the other checkbox handlers, the paired text box is enabled only while the
            // box is ticked.
            txProductMenuFilterInHeader.Enabled = ckProductMenuFilterInHeader.Checked;
        }

        private void ckProductNewRecordParam_CheckedChanged(object sender, EventArgs e)
        {
            txProductNewRecordParam.Enabled = ckProductNewRecordParam.Checked;
        }

        /// <summary>
        /// Has no body; text typed in this box is not stored by this handler.
        /// </summary>
        private void txProductMenuFilterInHeader_TextChanged(object sender, EventArgs e)
        {
        }

        private void lvResources_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            try
            {
                // The wait cursor is set before sorting, and the finally restores the default
                // cursor on every path, including the early return and any exception.
                this.Cursor = Cursors.WaitCursor;
                Application.DoEvents();

                bool newSelection;
                newSelection = false;
                // Each column's Tag is a toggle: a click on a column with a null Tag sets it to
                // "R" and passes false, and the next click clears it and passes true, so repeated
                // clicks on one column alternate the flag.
                if (lvResources.Columns[e.Column].Tag != null)
                {
                    newSelection = true;
                    lvResources.Columns[e.Column].Tag = null;
                }
                else
                {
                    lvResources.Columns[e.Column].Tag = "R";
                }

                // A new comparer is built for the clicked column on every click; assigning it and
                // calling Sort reorders the list at once.
                lvResources.ListViewItemSorter = new galrarix.Windows.Lookup.ListViewItemComparer(e.Column, newSelection);
                lvResources.Sort();


                // Returning from inside the try still runs the finally, so the cursor is reset.
                return;

            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Frees the designer's components container only on an explicit dispose, then lets the
            // base Form release its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


    }
}
