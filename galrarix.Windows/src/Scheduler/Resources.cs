/*
 * Lets a user view and edit the resources of one TaskItem: a list view shows every item of
 * _taskItem.resources, and selecting a row loads that item into the detail controls. DisplayList
 * rebuilds all rows, DisplayRow renders one item into one row, and DisplayDetails fills the edit
 * controls from _taskResourceItem. Each edit handler writes its control's value straight back to
 * _taskResourceItem and redraws its row through _ItemView, so the list and the item stay in step
 * without a save step. The shared flag _displayMode is true while code fills controls, which stops
 * those handlers from writing the values being loaded back into the item. Sync, export, import and
 * preview delegate file work to TaskResourceItem and TaskResourceList, passing
 * _taskItem.folderDefault.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using System.Security.Policy;
using System.Windows.Forms;
using galrarix.Gateway;
using galrarix.Library;
using galrarix.Types.Scheduler;
using galrarix.Windows.Property.Grid;
using galrarix.Windows.Studio;
using galrarix.Windows.UserControls;
using Log = galrarix.Debug.Log;
using galrarix;
using galrarix.Types;
using galrarix.Windows;
using galrarix.Windows.Library;
using ListView = System.Windows.Forms.ListView;

namespace galrarix.Windows.Scheduler
{
    public partial class Resources : Form
    {
        public Main _gateway;
        public Guid _userSessionID;
        /// <summary>
        /// True only while DisplayClear or DisplayDetails is filling controls; every change handler
        /// returns early while it is set.
        /// </summary>
        public Boolean _displayMode = false;
        private Localization _localization;
        /// <summary>
        /// The list row of the selected item; null when nothing is selected, which makes the edit
        /// handlers do nothing.
        /// </summary>
        public ListViewItem _ItemView;
        public TaskItem _taskItem;
        /// <summary>
        /// The item being edited. The row's Tag holds the same object, so edits made through this
        /// field show in the list after DisplayRow.
        /// </summary>
        public TaskResourceItem _taskResourceItem;
        /// <summary>
        /// When true, Load shows the Cancel button and relabels the close button as OK, so the
        /// caller can read DialogResult.
        /// </summary>
        public Boolean _lookupMode = false;
        /// <summary>
        /// Set on the first Shown event so the DPI fix is applied once.
        /// </summary>
        private Boolean _displayDone;

        public Resources(Main gateway, Guid userSessionID, TaskItem taskItem, Localization localization)
        {
            InitializeComponent();
            _userSessionID = userSessionID;
            _gateway = gateway;
            _taskItem = taskItem;
            _localization = localization;
        }

        /// <summary>
        /// Same as the other constructor, plus the lookup-mode flag that Resources_Load reads.
        /// </summary>
        public Resources(Main gateway, Guid userSessionID, TaskItem taskItem, Localization localization, Boolean lookupMode)
        {
            InitializeComponent();
            _userSessionID = userSessionID;
            _gateway = gateway;
            _taskItem = taskItem;
            _localization = localization;
            _lookupMode = lookupMode;
        }

        /// <summary>
        /// Falls back to the raw key when no localization exists, which can only happen before
        /// Resources_Load replaces _localization.
        /// </summary>
        String LanguageTextGet(String text)
        {
            if (_localization == null) return text;
            return _localization.GetText(text);
        }

        /// <summary>
        /// Without localization, p1 is appended to the key; a null p1 gives " ", which TrimStart
        /// reduces to "", so the key alone comes back.
        /// </summary>
        String LanguageTextGet(String text, String p1)
        {
            if (_localization == null) return text + (" " + p1).TrimStart();
            return _localization.GetText(text, p1);
        }

        private void Resources_Load(object sender, EventArgs e)
        {
            try
            {
                // The image list must be loaded before the buttons and rows below refer to it by
                // key.
                galrarix.Windows.Library.ImageList.Load(imageListMain);
                lvDetails.SmallImageList = imageListMain;

                // Replaces whatever localization the constructor received with one built from the
                // gateway server, then translates this form's controls and tooltips.
                _localization = new Localization(_gateway.server.languages.LocalizationCreate());
                _localization.TranslateWinForm(this, toolTip1);

                btResourceNew.ImageList = imageListMain;
                btResourceNew.ImageKey = "New";

                btResourceDelete.ImageList = imageListMain;
                btResourceDelete.ImageKey = "Delete";

                btActionWritebackFileStatusLookup2.ImageList = imageListMain;
                btActionWritebackFileStatusLookup2.ImageKey = "FolderOpen";
                btActionWritebackFileStatusLookup2.Text = "";

                btCancel.Visible = _lookupMode;
                if (_lookupMode)
                {
                    btOK.Text = LanguageTextGet("ButtonOK");
                }

                // An empty code builds the list with no row selected, so the details stay as the
                // designer left them until the user picks a row.
                DisplayList("");
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }

            // The icon is set in its own try block so that a failure here is ignored and does not
            // show an error after a successful load.
            try
            {
                Icon = galrarix.Library.Icons.GetIcon("Document2");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Rebuilds every sub-item of the row in the column order that DisplayList creates: code,
        /// status, description, then path or the "Text" label, size, deploy marker and local
        /// last-modified time. Text items end after the time; file and folder items also get a
        /// status image chosen below.
        /// </summary>
        void DisplayRow(TaskResourceItem i, ListViewItem row)
        {
            row.SubItems.Clear();
            row.Text = i.code;
            row.SubItems.Add(i.status);
            row.SubItems.Add(i.description);
            if (i.IsCategoryText())
            {
                row.ImageKey = "VisualStudio";
                row.SubItems.Add(LanguageTextGet("Text"));
                // Sizes up to 9999 are shown in bytes; larger ones in whole kilobytes, for example
                // 20480 bytes gives 20480 / 1024 = 20, shown as "20k".
                if (i.fileSize <= 9999)
                {
                    row.SubItems.Add(i.fileSize.ToString("N0"));
                }
                else
                {
                    row.SubItems.Add((i.fileSize / 1024).ToString("N0") + "k"); // because if it's over 9999 then it will jump to 6 char width
                }
                row.SubItems.Add("");
                row.SubItems.Add(Strings.FormatObject(i.fileLastModifiedUTC.ToLocalTime()));
            }
            else
            {
                row.SubItems.Add(i.path);
                if (i.fileSize <= 9999)
                {
                    row.SubItems.Add(i.fileSize.ToString("N0"));

                }
                else
                {
                    row.SubItems.Add((i.fileSize / 1024).ToString("N0") + "k"); // because if it's over 9999 then it will jump to 6 char width
                }

                if (i.deploy)
                {
                    row.ForeColor = System.Drawing.Color.DarkBlue;
                    row.SubItems.Add(LanguageTextGet("Deploy"));
                }
                else
                {
                    row.SubItems.Add("");
                }

                row.SubItems.Add(Strings.FormatObject(i.fileLastModifiedUTC.ToLocalTime()));
                // Image choice, later tests winning: blank code or path gives grey; otherwise size
                // 0 gives yellow; otherwise a missing file gives blue; any non-empty status then
                // overrides to red.
                row.ImageKey = "RadioOptionOn";
                if (i.code.Trim().Length == 0 || i.path.Trim().Length == 0)
                {
                    row.ImageKey = "StatusGrey";
                }
                else if (i.fileSize == 0)
                {
                    row.ImageKey = "StatusYellow";
                }
                else if (i.fileExists == false)
                {
                    row.ImageKey = "StatusBlue";
                }
                if (i.status.Length > 0)
                {
                    row.ImageKey = "StatusRed";
                }
            }
            // The Tag links the row back to its item; lvDetails_SelectedIndexChanged reads it to
            // find the item to edit.
            row.Tag = i;
        }

        /// <summary>
        /// Empties the main detail fields under _displayMode so the emptied values are not written
        /// into any item.
        /// </summary>
        void DisplayClear()
        {
            try
            {
                _displayMode = true;
                txDetailsCode.Text = "";
                txDetailsDescription.Text = "";
                txDetailsPath.Text = "";
                ckDetailsDeploy.Checked = false;
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                _displayMode = false;
            }
        }

        /// <summary>
        /// Loads _taskResourceItem into every detail control. The category branch checks the
        /// matching radio button and empties the fields that do not apply to that category, for
        /// example text items get no path and deploy is unchecked.
        /// </summary>
        void DisplayDetails()
        {
            try
            {
                _displayMode = true;
                txDetailsCode.Text = _taskResourceItem.code;

                // The reference label shows the tag form of the code; btReportLink_Click copies
                // exactly this text.
                lbDetailLink.Text = "<ResourceImport=" + _taskResourceItem.code + "/>";
                txDetailsDescription.Text = _taskResourceItem.description;
                if (_taskResourceItem.IsCategoryText())
                {
                    txDetailsTextContent.Text = Strings.GroomCrLfForTextBox(_taskResourceItem.GetStringContent());
                    txDetailsPath.Text = "";
                    ckDetailsDeploy.Checked = false;
                    opDetailCatgoryText.Checked = true;
                }
                else if (_taskResourceItem.IsCategoryFolder())
                {
                    opDetailCatgoryFolder.Checked = true;
                    txDetailsPath.Text = _taskResourceItem.path;
                    ckDetailsDeploy.Checked = _taskResourceItem.deploy;
                    txDetailsTextContent.Text = "";
                }
                else
                {
                    opDetailCatgoryFile.Checked = true;
                    txDetailsPath.Text = _taskResourceItem.path;
                    ckDetailsDeploy.Checked = _taskResourceItem.deploy;
                    txDetailsTextContent.Text = "";
                }

                // Called while _displayMode is still true, so the radio buttons' own handlers stay
                // silent; this call shows the right panel and redraws the row itself.
                DisplayCategoryDetails();

                txVersionMajor.Text = _taskResourceItem.version.major.ToString();
                txVersionMinor.Text = _taskResourceItem.version.minor.ToString();
                // The Revision box shows and edits version.build; GetVersion writes it back to the
                // same field.
                txVersionRev.Text = _taskResourceItem.version.build.ToString();
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                _displayMode = false;
                // Runs even after an error so the detail panel is never left disabled.
                gpDetails.Enabled = true;
            }
        }

        private void btHelp_Click(object sender, EventArgs e)
        {
            galrarix.Library.Help.Execute(galrarix.Library.Help.Category.Scheduler, "schedulerresources");
        }

        private void Resources_Shown(object sender, EventArgs e)
        {
            // Later Shown events return here, so the scaling fix is not applied twice.
            if (_displayDone) return;
            _displayDone = true;
            galrarix.Library.DpiScaling.WindowsDPIScaleFix(this, btOK, gpDetails);
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            try
            {
                Application.DoEvents();
                Close();
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void lvDetails_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                Application.DoEvents();
                // Cleared first so that, if no row is selected, the edit handlers find no row and
                // do nothing.
                _ItemView = null;

                if (lvDetails.SelectedItems.Count >= 1)
                {
                    // The item comes from the row's Tag, set by DisplayRow; DisplayDetails then
                    // fills the controls from it.
                    _taskResourceItem = lvDetails.SelectedItems[0].Tag as TaskResourceItem;
                    _ItemView = lvDetails.SelectedItems[0];
                    DisplayDetails();
                    gpDetails.Enabled = true;
                }
                else
                {
                    // Only the visible fields are emptied; _taskResourceItem keeps its last value.
                    DisplayClear();
                }
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the columns and all rows from _taskItem.resources, then selects the row whose
        /// code equals currentCode. A null or empty code selects nothing; if several items share
        /// the code, the last one wins. Selecting the row raises SelectedIndexChanged, which loads
        /// it into the details.
        /// </summary>
        void DisplayList(String currentCode)
        {
            try
            {
                Application.DoEvents();
                if (_taskItem == null) return;
                // The sorter is removed before rows are added, so the order shown is the order
                // that items.Sort leaves in the list.
                lvDetails.ListViewItemSorter = null;
                lvDetails.Items.Clear();
                // The designer's columns are replaced with seven localized ones that match the
                // sub-items DisplayRow adds.
                lvDetails.Columns.Clear();
                lvDetails.Columns.Add("code", LanguageTextGet("Code"), 160);
                lvDetails.Columns.Add("status", LanguageTextGet("Status"), 70);
                lvDetails.Columns.Add("desc", LanguageTextGet("Description"), 170);
                lvDetails.Columns.Add("path", LanguageTextGet("DataPath"), 200);
                lvDetails.Columns.Add("size", LanguageTextGet("SizeDisplay"), 50);
                lvDetails.Columns.Add("Deploy", LanguageTextGet("Deploy"), 45);
                lvDetails.Columns.Add("LastModified", LanguageTextGet("LastModified"), 140);

                lvDetails.MultiSelect = false;
                lvDetails.FullRowSelect = true;
                lvDetails.SmallImageList = imageListMain;
                galrarix.Library.DpiScaling.ResizeListViewColumns(this, lvDetails);

                ListViewItem lvi = null;

                if (_taskItem.resources == null)
                {
                    // A task with no resource list gets an empty one, so the loop and later edits
                    // always have a list to work on.
                    _taskItem.resources = new TaskResourceList();
                }

                _taskItem.resources.items.Sort();

                foreach (TaskResourceItem i in _taskItem.resources.items)
                {
                    ListViewItem row = lvDetails.Items.Add(i.code);
                    DisplayRow(i, row);
                    if (currentCode != null && currentCode.Length > 0 && currentCode.Equals(i.code))
                    {
                        lvi = row;
                    }
                }

                if (lvi != null)
                {
                    lvi.Selected = true;
                }
            }
            catch (Exception ex)
            {
                this.Cursor = Cursors.Default;
                Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Adds a blank item to the task and reselects it by code, which loads it into the details
        /// through the selection handler.
        /// </summary>
        private void btResourceNew_Click(object sender, EventArgs e)
        {
            try
            {
                if (_taskItem == null) return;
                if (_taskItem.resources == null)
                {
                    _taskItem.resources = new TaskResourceList();
                }

                Application.DoEvents();
                _taskResourceItem = new TaskResourceItem();
                // The code is "RS" plus the 12-hour clock time down to hundredths, for example
                // 14:05:09.37 gives "RS02050937"; it is not checked against codes already in the
                // list.
                _taskResourceItem.code = "RS" + DateTime.Now.ToString("hhmmssff");
                _taskItem.resources.items.Add(_taskResourceItem);
                gpDetails.Enabled = true;
                DisplayList(_taskResourceItem.code);
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btResourceDelete_Click(object sender, EventArgs e)
        {
            try
            {
                // Deletion needs a list with rows and a current item; the item removed is
                // _taskResourceItem.
                if (lvDetails.Items.Count <= 0) return;
                if (_taskResourceItem == null) return;

                Application.DoEvents();
                // Only an explicit Yes goes on; No, Cancel or closing the box leaves the list
                // unchanged.
                if (System.Windows.Forms.MessageBox.Show(
                    LanguageTextGet("DeleteItemCodeConfirm", _taskResourceItem.code), _taskResourceItem.code + ": " + _taskResourceItem.description,
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return;
                }

                _taskItem.resources.items.Remove(_taskResourceItem);
                // A null code rebuilds the list with no selection.
                DisplayList(null);
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txDetailsCode_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // All edit handlers need a selected row (_ItemView) and its item. Without one
                // there is nothing to write to, and DisplayRow would get a null row.
                if (_displayMode || _ItemView == null || _taskResourceItem == null) return;
                // The trimmed code is groomed by Strings.CodeGroomForInvalidChars and written back
                // to the box so that the box shows the stored code.
                _taskResourceItem.code = Strings.CodeGroomForInvalidChars(txDetailsCode.Text.Trim());
                txDetailsCode.Text = _taskResourceItem.code;

                // Kept in the same form as in DisplayDetails so the copied reference follows code
                // edits.
                lbDetailLink.Text = "<ResourceImport=" + _taskResourceItem.code + "/>";
                DisplayRow(_taskResourceItem, _ItemView);
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txDetailsDescription_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayMode || _ItemView == null || _taskResourceItem == null) return;
                _taskResourceItem.description = txDetailsDescription.Text;
                DisplayRow(_taskResourceItem, _ItemView);
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txDetailsPath_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayMode || _ItemView == null || _taskResourceItem == null) return;
                // Path is stored as typed; the lookup button and FilterPathAdjustForFolderDefault
                // also reach this handler by setting the box's text.
                _taskResourceItem.path = txDetailsPath.Text;
                DisplayRow(_taskResourceItem, _ItemView);
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckDetailsDeploy_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayMode || _ItemView == null || _taskResourceItem == null) return;
                _taskResourceItem.deploy = ckDetailsDeploy.Checked;
                DisplayRow(_taskResourceItem, _ItemView);
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Trims the path and compares it, ignoring case, with the task's default folder with a
        /// backslash added. The backslash stops "C:\Data" from matching "C:\Database\x". For
        /// "C:\Data" (8 characters with the backslash) and "c:\data\a.txt", the path matches and
        /// Strings.MidZ is called with 7 and 1000. An empty or null path gives "".
        /// </summary>
        String FilterPathAdjustForFolderDefault(String path)
        {
            if (path == null || path.Trim().Length == 0) return "";
            path = path.Trim();
            String folderDefault = _taskItem.folderDefault.Trim();
            if (folderDefault.Length > 0)
            {
                if (folderDefault.EndsWith("\\") == false) folderDefault += "\\";
                if (path.ToLower().StartsWith(folderDefault.ToLower()))
                {
                    path = Strings.MidZ(path, folderDefault.Length - 1, 1000).Trim();
                }
            }

            return path;
        }

        private void btActionWritebackFileStatusLookup2_Click(object sender, EventArgs e)
        {
            try
            {
                if (_displayMode || _ItemView == null || _taskResourceItem == null) return;
                // The folder radio picks a folder dialog; File and Text both use the file dialog.
                if (opDetailCatgoryFolder.Checked)
                {
                    folderBrowserDialog.Description = txDetailsPath.Text;
                    folderBrowserDialog.RootFolder = Environment.SpecialFolder.MyComputer;
                    folderBrowserDialog.ShowNewFolderButton = true;
                    if (folderBrowserDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    {
                        return;
                    }
                    String fn = folderBrowserDialog.SelectedPath.Trim();

                    // A folder that does not exist imports nothing, but the row is still redrawn
                    // below.
                    if (Files.FolderExists(fn))
                    {
                        if (Files.FolderIsSafe(fn) == false)
                        {
                            System.Windows.Forms.MessageBox.Show("Folder is not allowed " + fn, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }

                        var size = Files.FolderSize(fn);
                        // Folders over 50,000,000 bytes need a Yes from the user before they are
                        // imported.
                        if (size > 50000000)
                        {
                            if (System.Windows.Forms.MessageBox.Show(LanguageTextGet("FileSize") + ": " +
                                                                            (size / 1024).ToString() + "k\r\n" +
                                                                            "Are you sure you want to import this Folder as it is quite big?", LanguageTextGet("Folder"), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning) != System.Windows.Forms.DialogResult.Yes)
                            {
                                return;
                            }
                        }

                        // Each text assignment goes through txDetailsPath_TextChanged, so the
                        // item's path ends up as the filtered value set after the import.
                        txDetailsPath.Text = fn;
                        _taskResourceItem.Import(_taskItem.folderDefault, fn);
                        txDetailsPath.Text = FilterPathAdjustForFolderDefault(fn);
                    }
                }
                else
                {
                    openFileDialog.Title = LanguageTextGet("FileName");
                    openFileDialog.Filter = LanguageTextGet("FilesAll") + @" (*.*)|*.*";
                    openFileDialog.FileName = txDetailsPath.Text.Trim();
                    if (openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    {
                        return;
                    }

                    // Import runs only when the chosen file exists, and any import error is
                    // ignored; the path box is updated either way.
                    try
                    {
                        if (File.Exists(openFileDialog.FileName))
                        {
                            _taskResourceItem.Import(_taskItem.folderDefault, openFileDialog.FileName);
                        }
                    }
                    catch
                    {
                    }

                    txDetailsPath.Text = FilterPathAdjustForFolderDefault(openFileDialog.FileName);
                }
                DisplayRow(_taskResourceItem, _ItemView);
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Reads all three version boxes on every change to any of them; any error, such as a
        /// missing row or item, is ignored.
        /// </summary>
        void GetVersion()
        {
            try
            {
                _taskResourceItem.version.major = Data.ValInt(txVersionMajor.Text);
                _taskResourceItem.version.minor = Data.ValInt(txVersionMinor.Text);
                _taskResourceItem.version.build = Data.ValInt(txVersionRev.Text);
                DisplayRow(_taskResourceItem, _ItemView);
            }
            catch
            {
            }
        }

        private void txVersionMajor_TextChanged(object sender, EventArgs e)
        {
            if (_displayMode || _taskResourceItem == null || _ItemView == null) return;
            GetVersion();
        }

        private void txVersionMinor_TextChanged(object sender, EventArgs e)
        {
            if (_displayMode || _taskResourceItem == null || _ItemView == null) return;
            GetVersion();
        }

        private void txVersionRev_TextChanged(object sender, EventArgs e)
        {
            if (_displayMode || _taskResourceItem == null || _ItemView == null) return;
            GetVersion();
        }

        private void btSync_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                Application.DoEvents();
                // Syncs the task's whole resource list against the default folder, then rebuilds
                // the list with no row selected.
                _taskItem.resources.Sync(_taskItem.folderDefault, false, true);
                DisplayList("");
                Cursor.Current = Cursors.Default;
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btReportLink_Click(object sender, EventArgs e)
        {
            try
            {
                galrarix.Library.Misc.ClipBoard(lbDetailLink.Text);
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btExport_Click(object sender, EventArgs e)
        {
            try
            {
                if (_displayMode || _ItemView == null || _taskResourceItem == null) return;
                Application.DoEvents();
                // Export is skipped for items with no stored content.
                if (_taskResourceItem.rawBuf == null || _taskResourceItem.rawBuf.Length == 0) return;

                saveFileDialog1.Title = LanguageTextGet("DataExport");
                // The suggested name is the code, replaced by the file-name part of the path when
                // a path is set.
                saveFileDialog1.FileName = _taskResourceItem.code;
                if (_taskResourceItem.path.Length > 0)
                {
                    saveFileDialog1.FileName = Path.GetFileName(_taskResourceItem.path);
                }

                if (saveFileDialog1.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                String fn;
                fn = saveFileDialog1.FileName;
                _taskResourceItem.Export(_taskItem.folderDefault, fn);
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Shows the item's content in EditText for viewing only; the dialog's result is not read,
        /// and errors go to a message box.
        /// </summary>
        private void btPreview_Click(object sender, EventArgs e)
        {
            try
            {
                if (_displayMode || _ItemView == null || _taskResourceItem == null) return;
                Application.DoEvents();
                if (_taskResourceItem.rawBuf == null || _taskResourceItem.rawBuf.Length == 0) return;

                String buffer;
                buffer = _taskResourceItem.GetStringContent();

                galrarix.Windows.Misc.EditText editText = new galrarix.Windows.Misc.EditText(_taskResourceItem.code, buffer, _localization);
                editText.ShowDialog();
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Shows the file panel for File or Folder and the text panel for Text, aligning both with
        /// the description box. It sets the item's category from the radio buttons: File or none
        /// gives "", Text gives "Text", Folder gives "Folder". It then redraws the row, so
        /// _ItemView must be set before it is called.
        /// </summary>
        void DisplayCategoryDetails()
        {
            Application.DoEvents();
            gpDetailsFileMode.Visible = opDetailCatgoryFile.Checked || opDetailCatgoryFolder.Checked;
            gpDetailsTextMode.Visible = opDetailCatgoryText.Checked;

            gpDetailsFileMode.Left = txDetailsDescription.Left;
            gpDetailsTextMode.Left = txDetailsDescription.Left;

            gpDetailsFileMode.Width = txDetailsDescription.Width;
            gpDetailsTextMode.Width = txDetailsDescription.Width;

            if (opDetailCatgoryFile.Checked)
            {
                _taskResourceItem.category = "";
                gpDetailsFileMode.Text = LanguageTextGet("FileAttributes");
            }
            else if (opDetailCatgoryText.Checked)
            {
                _taskResourceItem.category = "Text";
            }
            else if (opDetailCatgoryFolder.Checked)
            {
                _taskResourceItem.category = "Folder";
                gpDetailsFileMode.Text = LanguageTextGet("Folder");
            }
            else
            {
                _taskResourceItem.category = "";
            }

            DisplayRow(_taskResourceItem, _ItemView);
        }

        private void opDetailCatgoryFile_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // A radio change fires for both the button turned off and the one turned on; each
                // call reads the same checked states, so the second call gives the same result.
                if (_displayMode || _ItemView == null || _taskResourceItem == null) return;
                DisplayCategoryDetails();
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void opDetailCatgoryText_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayMode || _ItemView == null || _taskResourceItem == null) return;
                DisplayCategoryDetails();
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txDetailsTextContent_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayMode || _ItemView == null || _taskResourceItem == null) return;
                // Content of 2000 characters or more is not stored on each keystroke; the Leave
                // handler or the pop-out editor stores it.
                if (txDetailsTextContent.Text.Length < 2000)
                {
                    _taskResourceItem.SetStringContent(txDetailsTextContent.Text);
                    _taskResourceItem.fileLastModifiedUTC = DateTime.UtcNow;
                    DisplayRow(_taskResourceItem, _ItemView);
                }
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btTextPopoutEdit_Click(object sender, EventArgs e)
        {
            try
            {
                if (_displayMode || _ItemView == null || _taskResourceItem == null) return;

                Application.DoEvents();

                // The pop-out editor is forced to plain text; parms carries the content in and
                // returns the edited text in sqlCommand.
                galrarix.Windows.Studio.EditSql editSql = new galrarix.Windows.Studio.EditSql(_localization);
                editSql._showReferenceButton = true;
                editSql.forcePlainText = true;
                TypeEditorSqlParms parms = new TypeEditorSqlParms(Strings.GroomCrLfForTextBox(txDetailsTextContent.Text));

                if (editSql.Display(LanguageTextGet("EditPopOut") + ": " + _taskResourceItem.code, galrarix.Windows.UserControls.EditSql.Category.None, parms))
                {
                    DisplayRow(_taskResourceItem, _ItemView);
                    // A result that is only whitespace becomes an empty text box. The content is
                    // then stored on the item here, whatever its length.
                    if (parms.sqlCommand.Trim().Length == 0)
                    {
                        txDetailsTextContent.Text = "";
                    }
                    else
                    {
                        txDetailsTextContent.Text = Strings.GroomCrLfForTextBox(parms.sqlCommand);
                    }
                    _taskResourceItem.SetStringContent(txDetailsTextContent.Text);
                    _taskResourceItem.fileLastModifiedUTC = DateTime.UtcNow;
                    DisplayRow(_taskResourceItem, _ItemView);
                }
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txDetailsTextContent_Leave(object sender, EventArgs e)
        {
            try
            {
                if (_displayMode || _ItemView == null || _taskResourceItem == null) return;
                // Stores the content whatever its length, covering text the TextChanged handler
                // skipped.
                _taskResourceItem.SetStringContent(txDetailsTextContent.Text);
                _taskResourceItem.fileLastModifiedUTC = DateTime.UtcNow;
                DisplayRow(_taskResourceItem, _ItemView);
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btEdit_Click(object sender, EventArgs e)
        {
            try
            {
                if (_displayMode || _ItemView == null || _taskResourceItem == null) return;
                Application.DoEvents();
                if (_taskResourceItem.rawBuf == null || _taskResourceItem.rawBuf.Length == 0) return;
                // Text items are edited in the content box, so this button does nothing for them.
                if (_taskResourceItem.IsCategoryText()) return;
                String buffer;
                buffer = _taskResourceItem.GetStringContent();

                galrarix.Windows.Misc.EditText editText;
                editText = new galrarix.Windows.Misc.EditText(_taskResourceItem.code, buffer, _localization);
                // The item is changed only when the user accepts the dialog and the text differs
                // from what was loaded.
                if (editText.ShowDialog() == DialogResult.OK && editText._buffer.Equals(buffer) == false)
                {
                    _taskResourceItem.SetStringContent(editText._buffer);
                    System.Windows.Forms.MessageBox.Show(LanguageTextGet("TaskResourceEditChangesAreTemp"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void opDetailCatgoryFolder_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayMode || _ItemView == null || _taskResourceItem == null) return;
                DisplayCategoryDetails();
            }
            catch (Exception ex)
            {
                Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            // The result is set before Close so the caller reads Cancel.
            this.DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
