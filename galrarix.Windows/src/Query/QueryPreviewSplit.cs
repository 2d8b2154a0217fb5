/*
 * Keeps an ordered list of split items, each holding a query, a header and its result data, shows
 * them in the left list view, and previews the selected one in the query preview control on the
 * right. Constructors fill _splitList from one query, a given list or an imported report pack, and
 * the Shown handler calls DisplayTree to build the rows and select one. Selecting a row reaches
 * DisplayItem, which records the item in _splitItem, hands its stored data to the preview and
 * keeps whatever data the preview returns. DrillAdd places a drilldown right after the item whose
 * query matches the parent query. Buttons and a right-click menu add, delete, edit, rename,
 * reorder, open and save items; most edits change _splitList and the list view together so their
 * indexes line up, while reordering changes only _splitList and then rebuilds the view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace galrarix.Windows.Query
{
    public class QueryPreviewSplit : Form
    {
        /// <summary>
        /// Used to create a server localization when none is given, and passed to the query editor
        /// and to the preview's DisplayStart.
        /// </summary>
        galrarix.Gateway.Main _gateway;
        Guid _userSessionID;
        /// <summary>
        /// When true, DisplayTree restyles the preview grid and gives the preview a reference to
        /// this form. The first two parameterized constructors set it to true, the last two take it
        /// from their argument, and the parameterless constructor leaves it false.
        /// </summary>
        bool _drillMode = false;
        Localization _localization;
        galrarix.Types.QueryReport.ReportDetailsPack _reportPack;
        
        /// <summary>
        /// Item order here must match the list view's row order, because DisplayTree selects a row
        /// by the index of _splitItem in this list. Constructors and the Open action replace this
        /// list as a whole.
        /// </summary>
        galrarix.Query.Split.List _splitList = new galrarix.Query.Split.List();
        private IContainer components;
        private UserControls.QueryPreview queryPreview1;
        private Button btOK;
        private ListView lvSplitList;
        private SplitContainer splitContainer1;
        private Button btDelete;
        private Button btNew;
        private ImageList imageListMain;
        private Button btEditQuery;
        private Button btSettings;
        private Button btFileOpen;
        private Button btFileSave;
        public SaveFileDialog saveFileDialog1;
        public OpenFileDialog openFileDialog1;
        /// <summary>
        /// Empty until a file is opened or saved. After that it sets the folder and file name the
        /// Open and Save dialogs start from.
        /// </summary>
        string _currentFileName = "";

        /// <summary>
        /// Builds the controls only. No gateway, session or localization is set, and _splitList
        /// stays the empty list from its initializer.
        /// </summary>
        public QueryPreviewSplit()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Starts with the empty list in drill mode. A null localization is replaced by one built
        /// from the gateway's server, so the gateway must not be null in that case.
        /// </summary>
        public QueryPreviewSplit(galrarix.Gateway.Main gateway, Guid userSessionID, Localization localization)
        {
            InitializeComponent();
            _gateway = gateway;
            _userSessionID = userSessionID;
            _localization = localization;
            if (_localization == null) _localization = new Localization(_gateway.server.languages.LocalizationCreate());
            _drillMode = true;
        }

        /// <summary>
        /// Fills a fresh list with the items imported from the report pack, in drill mode.
        /// </summary>
        public QueryPreviewSplit(galrarix.Gateway.Main gateway, Guid userSessionID, galrarix.Types.QueryReport.ReportDetailsPack reportPack, Localization localization)
        {
            InitializeComponent();
            _gateway = gateway;
            _userSessionID = userSessionID;
            _localization = localization;
            if (_localization == null) _localization = new Localization(_gateway.server.languages.LocalizationCreate());
            _drillMode = true;
            _splitList = new galrarix.Query.Split.List();
            _splitList.ReportPackImport(reportPack);
        }

        /// <summary>
        /// The item last passed to DisplayItem. Edit, rename and move act on it, DisplayTree
        /// reselects its row after a rebuild, and deleting the last row resets it to null.
        /// </summary>
        galrarix.Query.Split.Item _splitItem;

        /// <summary>
        /// Wraps one query in a single item whose header and row text are both the title. With no
        /// title, the default is the localized "Drilldown" plus the row count + 1. The list view is
        /// still empty right after InitializeComponent, so the default reads like "Drilldown 1".
        /// </summary>
        public QueryPreviewSplit(galrarix.Gateway.Main gateway, Guid userSessionID, galrarix.Query.Command.Item queryItem, string title, bool drillMode, Localization localization)
        {
            InitializeComponent();
            _gateway = gateway;
            _userSessionID = userSessionID;
            _localization = localization;
            if (_localization == null)
                _localization = new Localization(_gateway.server.languages.LocalizationCreate());

            if (string.IsNullOrEmpty(title))
                title = _localization.GetText("Drilldown") + " " + (lvSplitList.Items.Count + 1).ToString();

            galrarix.Query.Split.Item i = new galrarix.Query.Split.Item();
            i.tabHeader = title;
            i.value = title;
            i.queryItem = queryItem;
            this._splitList = new galrarix.Query.Split.List();
            this._splitList.items.Add(i);
            this._drillMode = drillMode;
        }

        /// <summary>
        /// Uses the given list as _splitList and sets the window caption to the title. An empty
        /// title gets the same "Drilldown 1" style default, because no rows exist yet.
        /// </summary>
        public QueryPreviewSplit(galrarix.Gateway.Main gateway, Guid userSessionID, galrarix.Query.Split.List splitList, string title, bool drillMode, Localization localization)
        {
            InitializeComponent();
            _gateway = gateway;
            _userSessionID = userSessionID;
            _splitList = splitList;
            _drillMode = drillMode;
            _localization = localization;
            if (_localization == null)
                _localization = new Localization(_gateway.server.languages.LocalizationCreate());
            if (string.IsNullOrEmpty(title))
                title = _localization.GetText("Drilldown") + " " + (lvSplitList.Items.Count + 1).ToString();
            if (title.Length >= 0)
                this.Text = title;
        }

        /// <summary>
        /// Returns the text for a localization key, or the key itself when no localization is set.
        /// </summary>
        private string LanguageTextGet(string text)
        {
            if (_localization == null)
                return text;
            else
                return _localization.GetText(text);
        }

        /// <summary>
        /// Same as the one-argument overload but with one parameter. Without localization the key
        /// and the parameter are joined; otherwise the localization inserts the parameter.
        /// </summary>
        private string LanguageTextGet(string text, string p1)
        {
            if (_localization == null)
                return text + (" " + (p1)).TrimStart();
            else
                return _localization.GetText(text, p1);
        }

        /// <summary>
        /// Only closes the form. Nothing is saved here.
        /// </summary>
        private void btOK_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Loads the shared images into imageListMain and sets the icon; failures here are logged
        /// or ignored, and loading goes on. It then translates the form's controls and puts the
        /// preview into explorer mode. The finally block re-enables the preview even when a step
        /// threw.
        /// </summary>
        private void QueryPreviewSplit_Load(object sender, EventArgs e)
        {
            try
            {
                try
                {
                    galrarix.Windows.Library.ImageList.Load(imageListMain);
                }
                catch (Exception ex)
                {
                    galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                }
                try
                {
                    this.Icon = galrarix.Library.Icons.GetIcon("Explorer");
                }
                catch
                {

                }

                // Covers the parameterless constructor, which sets no localization. This path
                // needs _gateway to be non-null.
                if (_localization == null)
                    _localization = new Localization(_gateway.server.languages.LocalizationCreate());
                _localization.TranslateWinForm(this);

                queryPreview1._explorerMode = true;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                queryPreview1.Enabled = true;
            }
        }

        /// <summary>
        /// Shown runs once the form is on screen. DoEvents lets the form paint before DisplayTree
        /// selects a row, which shows that row's preview. The preview stays disabled while this
        /// happens, and the finally block re-enables it on error.
        /// </summary>
        private void QueryPreviewSplit_Shown(object sender, EventArgs e)
        {
            try
            {
                queryPreview1.Enabled = false;
                Application.DoEvents();
                DisplayTree();
                queryPreview1.Enabled = true;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                queryPreview1.Enabled = true;
            }
        }

        private void lvSplitList_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // SelectedIndexChanged also fires when a row loses selection, leaving no selected
                // item. That case is ignored.
                if (lvSplitList.SelectedItems.Count <= 0)
                    return;

                // Tag holds the split item that DisplayTree, DrillAdd or btNew_Click attached to
                // the row.
                galrarix.Query.Split.Item splitItem = lvSplitList.SelectedItems[0].Tag as galrarix.Query.Split.Item;
                if (splitItem == null)
                    return;

                // Passing true lets a manual-extract item with no data yet open the query editor
                // before it runs.
                DisplayItem(splitItem, true);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the list view from _splitList, one row per item with its value as text and the
        /// item as Tag. It then selects the row of _splitItem, or the first row when _splitItem is
        /// null or no longer in the list. Selecting a row raises SelectedIndexChanged, which shows
        /// that item through DisplayItem. Errors are logged, and the finally block restores cursors
        /// and re-enables the preview.
        /// </summary>
        public void DisplayTree()
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                lvSplitList.Cursor = Cursors.WaitCursor;
                queryPreview1.Enabled = false;

                // Drill-mode look for the preview grid, plus a reference to this form handed to
                // the preview.
                if (_drillMode)
                {
                    queryPreview1.gridPreview.RowHeadersVisible = false;
                    queryPreview1.gridPreview.CellBorderStyle = DataGridViewCellBorderStyle.None;
                    queryPreview1.gridPreview.AlternatingRowsDefaultCellStyle.BackColor = galrarix.Library.Data.ColorConvertHtlmToDrawing("#F2F2F2");
                    queryPreview1.gridPreview.RowsDefaultCellStyle.BackColor = Color.White;
                    queryPreview1.gridPreview.Margin = new Padding(10, 4, 4, 4);
                    queryPreview1.gridPreview.BackgroundColor = Color.LightGray;
                    queryPreview1._previewSplitParent = this;
                }

                Application.DoEvents();

                lvSplitList.CheckBoxes = false;
                lvSplitList.BeginUpdate();
                // Clear removes columns as well as rows, so the single column is added again. Its
                // header is hidden by the designer setting, and the 1000 width keeps long titles
                // unclipped.
                lvSplitList.Clear();
                lvSplitList.Columns.Add(this._splitList.splitOnFilterTitle, 1000);
                lvSplitList.FullRowSelect = true;
                foreach (galrarix.Query.Split.Item q in this._splitList.items)
                {
                    var lvi = new ListViewItem(q.value);
                    lvi.Tag = q;
                    lvSplitList.Items.Add(lvi);
                }
                lvSplitList.EndUpdate();
                if (lvSplitList.Items.Count > 0)
                {
                    if (_splitList != null && _splitItem != null)
                    {
                        // This index is used as a row index. That only works because the loop
                        // above adds rows in _splitList order.
                        int index = _splitList.items.IndexOf(_splitItem);
                        if (index >= 0)
                            lvSplitList.Items[index].Selected = true;
                        else
                            lvSplitList.Items[0].Selected = true;
                    }
                    else
                        lvSplitList.Items[0].Selected = true;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                lvSplitList.EndUpdate();
                this.Cursor = Cursors.Default;
                lvSplitList.Cursor = Cursors.Default;
                queryPreview1.Enabled = true;
            }
        }

        /// <summary>
        /// Adds a drilldown item for qi and selects and shows it, without the manual-mode editor
        /// prompt. With no title the default uses the item count + 1; with 3 items it is "Drilldown
        /// 4".
        /// </summary>
        public void DrillAdd(galrarix.Query.Command.Item qi, string title, galrarix.Query.Command.Item parentQi)
        {
            galrarix.Query.Split.Item splitItem = new galrarix.Query.Split.Item();

            splitItem.queryItem = qi;

            if (string.IsNullOrEmpty(title))
                title = LanguageTextGet("Drilldown") + " " + (_splitList.items.Count + 1).ToString();
            splitItem.tabHeader = title;

            splitItem.value = splitItem.tabHeader;

            var lvi = new ListViewItem(splitItem.tabHeader);
            lvi.Tag = splitItem;

            // Finds the item whose query matches parentQi. Both sides are compared as clones with
            // debug off, top 0, output data types cleared and options removed, so queries that
            // differ only in those settings compare equal by their ToString text. Cloning keeps
            // the stored queries unchanged.
            if (parentQi != null)
            {
                galrarix.Query.Command.Item parentClone = parentQi.Clone();
                parentClone.debug = false;
                parentClone.filter.top = 0;
                parentClone.output.items.ForEach(row => row.dataType = galrarix.Schema.Field.CalDataType.None);
                parentClone.options = null;
                string s1clone = parentClone.ToString();

                int i = -1;
                for (int n = 0; n < _splitList.items.Count; n++)
                {
                    galrarix.Query.Command.Item clone = _splitList.items[n].queryItem.Clone();
                    clone.debug = false;
                    clone.filter.top = 0;
                    clone.output.items.ForEach(row => row.dataType = galrarix.Schema.Field.CalDataType.None);
                    clone.options = null;
                    if (clone.ToString().Equals(s1clone))
                    {
                        // The new header gets one more "⬤ " than the parent's leading marks. A
                        // parent with none gives "⬤ Drilldown 4". A parent "⬤ ⬤ Sales" gives "⬤ ⬤
                        // ⬤ Drilldown 4": one mark here, then one per parent mark in the loop. The
                        // loop runs at most 8 times, so a header gets at most 9 marks.
                        splitItem.tabHeader = "⬤ " + splitItem.tabHeader;
                        string s = _splitList.items[n].tabHeader;
                        if (s.StartsWith("⬤ "))
                        {
                            for (int n2 = 1; n2 < 9; n2++)
                            {
                                if (!s.StartsWith("⬤ "))
                                    break;
                                splitItem.tabHeader = "⬤ " + splitItem.tabHeader;
                                s = galrarix.Library.Strings.ReplaceFirst(s, "⬤ ", "");
                            }
                        }

                        lvi.Text = splitItem.tabHeader;
                        i = n;
                        break;
                    }
                }
                // With no matching parent the item goes at the end. With a single item, the match
                // can only be index 0, and inserting after it is the same as appending. Otherwise
                // the item is inserted right after its parent in both the list and the view.
                if (i == -1 || _splitList.items.Count == 1)
                {
                    _splitList.items.Add(splitItem);
                    lvSplitList.Items.Add(lvi);
                }
                else
                {
                    _splitList.items.Insert(i + 1, splitItem);
                    // If inserting the row throws, the row is appended instead.
                    try
                    {
                        lvSplitList.Items.Insert(i + 1, lvi);
                    }
                    catch
                    {
                        lvSplitList.Items.Add(lvi);
                    }
                }
            }
            else
            {
                _splitList.items.Add(splitItem);
                lvSplitList.Items.Add(lvi);
            }
            // Selecting the new row may also raise SelectedIndexChanged. The explicit call still
            // shows the item directly.
            lvi.Selected = true;
            DisplayItem(splitItem,false);
        }
        
        /// <summary>
        /// Makes the preview visible again (a delete of the last row hides it) and records the item
        /// as _splitItem. It may let the user edit a manual-extract query first. It then passes the
        /// item's stored data to the preview with _dataResultsUseCached set, and after DisplayStart
        /// stores the preview's _dataResults back into the item. Later visits therefore pass that
        /// data in again. Errors are logged, and the finally block restores cursors and enables the
        /// preview.
        /// </summary>
        public void DisplayItem(galrarix.Query.Split.Item splitItem, bool allowManualMode)
        {
            try
            {
                if (this.queryPreview1.Visible == false)
                {
                    this.queryPreview1.Visible = true;
                }

                _splitItem = splitItem;

                // Only on list selection, only for manual-extract items, and only while they have
                // no stored data. The query and stored data change only when the user presses OK
                // and the query text differs. Either way the item is displayed afterwards.
                if (allowManualMode && splitItem.manualExtract && splitItem.ds == null)
                {
                    galrarix.Windows.UserControls.QueryDefineAdditionalModes _reportMode = new galrarix.Windows.UserControls.QueryDefineAdditionalModes();
                    _reportMode.title = splitItem.tabHeader;
                    galrarix.Windows.Query.QueryMain frm = new galrarix.Windows.Query.QueryMain(_gateway, _userSessionID, _splitItem.queryItem, _reportMode);
                    if (frm.ShowDialog() == DialogResult.OK)
                    {
                        if (!_splitItem.queryItem.ToString().Equals(frm._queryItem.ToString()))
                        {
                            _splitItem.queryItem = frm._queryItem;
                            _splitItem.ds = null;
                        }
                    }
                }

                this.Cursor = Cursors.WaitCursor;
                lvSplitList.Cursor = Cursors.WaitCursor;
                queryPreview1.Cursor = Cursors.WaitCursor;
                Application.DoEvents();

                queryPreview1._title = splitItem.tabHeader;
                queryPreview1._dataResultsUseCached = true;
                queryPreview1._dataResults = splitItem.ds;
                queryPreview1.DisplayStart(_gateway, _userSessionID, splitItem.queryItem);
                splitItem.ds = queryPreview1._dataResults;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                queryPreview1.Enabled = true;
                this.Cursor = Cursors.Default;
                queryPreview1.Cursor = Cursors.Default;
                lvSplitList.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Deletes the selected item after a Yes/No/Cancel prompt; only Yes proceeds. The row is
        /// removed by index and the item by reference. Afterwards the first row is selected, which
        /// shows it. If no rows remain, the preview is hidden and _splitItem is cleared so edit and
        /// move actions do nothing.
        /// </summary>
        private void btDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (lvSplitList.SelectedItems.Count <= 0)
                    return;

                galrarix.Query.Split.Item splitItem = lvSplitList.SelectedItems[0].Tag as galrarix.Query.Split.Item;
                if (splitItem == null)
                    return;

                int i = lvSplitList.SelectedItems[0].Index;

                string s1 = LanguageTextGet("DeleteItemConfirm");

                if (DialogResult.Yes != MessageBox.Show(s1, splitItem.tabHeader, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question)) return;

                lvSplitList.Items.RemoveAt(i);
                _splitList.items.Remove(splitItem);

                if (lvSplitList.Items.Count > 0)
                    lvSplitList.Items[0].Selected = true;
                else
                {
                    queryPreview1.Visible = false;
                    _splitItem = null;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Starts from a clone of the last item's query, or from a default detail query on
        /// "System"/"Company" when the list is empty. On OK it adds an item titled with the
        /// localized "Report" plus row count + 1 (2 rows give "Report 3"). It then selects the new
        /// row, which shows it through the selection handler.
        /// </summary>
        private void btNew_Click(object sender, EventArgs e)
        {
            try
            {
                galrarix.Query.Command.Item newItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "System", "Company");

                if (_splitList.items.Count > 0)
                    newItem = _splitList.items[_splitList.items.Count - 1].queryItem.Clone();


                galrarix.Windows.UserControls.QueryDefineAdditionalModes _reportMode = new galrarix.Windows.UserControls.QueryDefineAdditionalModes();
                galrarix.Windows.Query.QueryMain frm = new galrarix.Windows.Query.QueryMain(_gateway, _userSessionID, newItem, _reportMode);
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    galrarix.Query.Split.Item i = new galrarix.Query.Split.Item();
                    string reportTitle = this._localization.GetText("Report") + " " + (this.lvSplitList.Items.Count + 1).ToString();
                    i.tabHeader = reportTitle;
                    i.value = reportTitle;
                    i.queryItem = frm._queryItem;
                    _splitList.items.Add(i);
                    ListViewItem lvi = new ListViewItem(reportTitle);
                    lvi.Tag = i;
                    lvSplitList.Items.Add(lvi);
                    lvi.Selected = true;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Opens the query editor on the current item. Only when OK is pressed and the query text
        /// changed is the query replaced, the stored data dropped and the item shown again.
        /// Dropping the data makes the preview start without old results.
        /// </summary>
        private void btEditQuery_Click(object sender, EventArgs e)
        {
            try
            {
                if (_splitItem ==null || _splitItem.queryItem ==null)
                    return;

                galrarix.Windows.UserControls.QueryDefineAdditionalModes _reportMode = new galrarix.Windows.UserControls.QueryDefineAdditionalModes();
                _reportMode.title = _splitItem.tabHeader;
                galrarix.Windows.Query.QueryMain frm = new galrarix.Windows.Query.QueryMain(_gateway, _userSessionID, _splitItem.queryItem, _reportMode);
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    if (!_splitItem.queryItem.ToString().Equals(frm._queryItem.ToString()))
                    {
                        _splitItem.queryItem = frm._queryItem;
                        _splitItem.ds = null;
                        DisplayItem(_splitItem, false);
                    }
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btSettings_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The dialog starts in the Personal folder, or in the last file's folder with its name.
        /// Errors while parsing that path are ignored, so the defaults stay. On OK the pack is
        /// read, replaces _splitList and becomes the current file, and DisplayTree rebuilds the
        /// rows. _splitItem still points to an item from the old list, so DisplayTree selects the
        /// first row.
        /// </summary>
        private void btFileOpen_Click(object sender, EventArgs e)
        {
            try
            {
                openFileDialog1.Title = LanguageTextGet("FileOpen");
                openFileDialog1.Filter = LanguageTextGet("ExplorerJalraNex") + "|*.xrp|" + LanguageTextGet("FilesAll") + "|*.*";
                openFileDialog1.FileName = "";
                openFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                if (_currentFileName.Length > 0)
                {
                    try
                    {
                        openFileDialog1.InitialDirectory = Path.GetDirectoryName(_currentFileName);
                        openFileDialog1.FileName = Path.GetFileName(_currentFileName);
                    }
                    catch
                    {
                    }
                }
                if (openFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    string fileName = openFileDialog1.FileName;
                    // The user can type a name into the dialog, so the file may not exist.
                    if (!File.Exists(fileName))
                    {
                        MessageBox.Show(LanguageTextGet("FileDoesNotExist") + "\r\n" + fileName, btFileOpen.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                    }

                    // A read failure is caught by the outer handler and logged. In that case
                    // _splitList and _currentFileName keep their old values.
                    galrarix.Types.QueryReport.ReportDetailsPack reportPack = new galrarix.Types.QueryReport.ReportDetailsPack();
                    reportPack.SerializeFileRead(fileName);
                    _splitList = new galrarix.Query.Split.List();
                    _splitList.ReportPackImport(reportPack);
                    _currentFileName = fileName;

                    DisplayTree();
                    return;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Saves all items as a report pack. Without a current file, the suggested name is "EX-"
        /// plus the current time in yyMMdd-HHmmss form plus ".xrp", in the Personal folder.
        /// </summary>
        private void btFileSave_Click(object sender, EventArgs e)
        {
            try
            {
                saveFileDialog1.Title = LanguageTextGet("SaveItem", LanguageTextGet("ExplorerJalraNex"));
                saveFileDialog1.Filter = LanguageTextGet("ExplorerJalraNex") + "|*.xrp|" + LanguageTextGet("FilesAll") + "|*.*";
                if (_currentFileName.Length == 0)
                {
                    saveFileDialog1.FileName = "EX-" + System.DateTime.Now.ToString("yyMMdd-HHmmss") + ".xrp";
                    saveFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }
                else
                {
                    saveFileDialog1.InitialDirectory = Path.GetDirectoryName(_currentFileName);
                    saveFileDialog1.FileName = Path.GetFileName(_currentFileName);
                }
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    string fileName = saveFileDialog1.FileName;

                    // Write errors are shown to the user with the exception text, and
                    // _currentFileName keeps its old value. Other errors reach the outer handler
                    // and are logged.
                    try
                    {
                        _splitList.ReportPackExport().SerializeFileWrite(fileName);
                        _currentFileName = fileName;
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(LanguageTextGet("FileSaveFailed", fileName) + "\r\n\r\n" + ex.Message, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Builds the right-click menu again on every right button release. The ContextMenuStrip is
        /// created once and ItemClicked is subscribed only then, so clicks are not handled twice.
        /// Its items are cleared and refilled each time.
        /// </summary>
        private void lvSplitList_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button != System.Windows.Forms.MouseButtons.Right)
                    return;

                ContextMenuStrip menu = lvSplitList.ContextMenuStrip;
                if (menu == null)
                {
                    menu = new ContextMenuStrip();
                    menu.ItemClicked += ContextMenu_ItemClicked;
                    lvSplitList.ContextMenuStrip = menu;
                    menu.ImageList = imageListMain;
                }
                menu.Items.Clear();

                galrarix.Library.DpiScaling.ResizeMenu(this, menu);

                galrarix.Windows.Library.Menu.ItemAdd(menu, "ItemNew", LanguageTextGet("ButtonNew"), "New");

                if (lvSplitList.SelectedItems.Count > 0)
                {
                    galrarix.Windows.Library.Menu.ItemAdd(menu, "ItemDelete", LanguageTextGet("Delete"), "Delete");
                    galrarix.Windows.Library.Menu.ItemAdd(menu, "ItemQueryEdit", LanguageTextGet("QueryEdit"), "QueryBuilder");
                    galrarix.Windows.Library.Menu.ItemAdd(menu, "ItemRename", LanguageTextGet("Renamed"), "Attribute");
                    // Move entries appear only with two or more rows, and only toward an end the
                    // selected row is not already at.
                    if (lvSplitList.Items.Count > 1)
                    {
                        if (lvSplitList.SelectedItems[0].Index > 0)
                            galrarix.Windows.Library.Menu.ItemAdd(menu, "ItemMoveUp", LanguageTextGet("ItemMoveUp"), "Navigate_Up");
                        if (lvSplitList.SelectedItems[0].Index < lvSplitList.Items.Count - 1)
                            galrarix.Windows.Library.Menu.ItemAdd(menu, "ItemMoveDown", LanguageTextGet("ItemMoveDown"), "Navigate_Down");
                        if (lvSplitList.SelectedItems[0].Index > 0)
                            galrarix.Windows.Library.Menu.ItemAdd(menu, "ItemMoveTop", LanguageTextGet("ItemMoveTop"), "Navigate_Top");
                        if (lvSplitList.SelectedItems[0].Index < lvSplitList.Items.Count - 1)
                            galrarix.Windows.Library.Menu.ItemAdd(menu, "ItemMoveBottom", LanguageTextGet("ItemMoveBottom"), "Navigate_Bottom");
                    }
                }

                galrarix.Windows.Library.Menu.ItemAdd(menu, "FileOpen", LanguageTextGet("FileOpen"), "FolderOpen");
                // Save is offered only when at least one row exists.
                if (lvSplitList.Items.Count > 0)
                    galrarix.Windows.Library.Menu.ItemAdd(menu, "FileSave", LanguageTextGet("FileSave"), "SaveAs");

                if (menu.Items.Count > 0)
                {
                    Application.DoEvents();
                    menu.Show();
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Runs a menu action by key. The key is the clicked item's Name; the menu is closed and
        /// events are pumped first, so it is gone before any dialog opens. When called without
        /// event args, the key comes from a drop-down item's Name or from sender.ToString(), which
        /// lets code pass a key string directly. The button handlers receive null arguments, which
        /// they do not read.
        /// </summary>
        private void ContextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                string key = "";
                if (e != null)
                {
                    key = e.ClickedItem.Name;
                    ((ContextMenuStrip)sender).Close();
                    Application.DoEvents();
                }
                else if (sender is ToolStripDropDownItem)
                {
                    ToolStripDropDownItem item = sender as ToolStripDropDownItem;
                    key = item.Name;
                    object tag = item.Tag;
                }
                else
                {
                    key = sender.ToString();
                }
                switch (key)
                {
                    case "ItemNew":

                        this.btNew_Click(null, null);

                        break;
                    case "ItemDelete":

                        this.btDelete_Click(null, null);

                        break;
                    case "ItemQueryEdit":

                        this.btEditQuery_Click(null, null);

                        break;
                    case "FileSave":

                        this.btFileSave_Click(null, null);

                        break;
                    case "FileOpen":

                        this.btFileOpen_Click(null, null);

                        break;
                    // Move actions change only _splitList, then DisplayTree rebuilds the rows and
                    // reselects _splitItem at its new index. For A, B, C with C current, MoveUp
                    // gives A, C, B and selects row 1.
                    case "ItemMoveUp":

                        if (_splitItem != null)
                        {
                            if (_splitList.items.IndexOf(_splitItem) > 0)
                            {
                                int i = _splitList.items.IndexOf(_splitItem);
                                _splitList.items.RemoveAt(i);
                                _splitList.items.Insert(i - 1, _splitItem);
                                DisplayTree();
                            }
                        }

                        break;
                    case "ItemMoveTop":

                        if (_splitItem != null)
                        {
                            if (_splitList.items.IndexOf(_splitItem) > 0)
                            {
                                int i = _splitList.items.IndexOf(_splitItem);
                                _splitList.items.RemoveAt(i);
                                _splitList.items.Insert(0, _splitItem);
                                DisplayTree();
                            }
                        }

                        break;
                    case "ItemMoveDown":

                        if (_splitItem != null)
                        {
                            if (_splitList.items.IndexOf(_splitItem) < _splitList.items.Count-1)
                            {
                                int i = _splitList.items.IndexOf(_splitItem);
                                _splitList.items.RemoveAt(i);
                                _splitList.items.Insert(i+1, _splitItem);
                                DisplayTree();
                            }
                        }

                        break;
                    case "ItemMoveBottom":

                        if (_splitItem != null)
                        {
                            if (_splitList.items.IndexOf(_splitItem) < _splitList.items.Count-1)
                            {
                                // After the removal Count is one lower, so inserting at Count
                                // appends the item at the end.
                                _splitList.items.RemoveAt(_splitList.items.IndexOf(_splitItem));
                                _splitList.items.Insert(_splitList.items.Count, _splitItem);
                                DisplayTree();
                            }
                        }

                        break;
                    case "ItemRename":

                        // InputPrompt edits tabHeader through ref. If Display returns false the
                        // handler returns; otherwise the item's value and the selected row's text
                        // are updated to the new header.
                        if (_splitItem != null || lvSplitList.SelectedItems.Count > 0)
                        {
                            galrarix.Windows.InputPrompt infoInput = new galrarix.Windows.InputPrompt(_localization);
                            if (!infoInput.Display(LanguageTextGet("ReportTitle"), LanguageTextGet("ItemRename2"), ref _splitItem.tabHeader)) return;
                            _splitItem.value = _splitItem.tabHeader;
                            lvSplitList.SelectedItems[0].Text = _splitItem.tabHeader;
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void lvSplitList_ContextMenuStripChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Disposes the designer container, which owns imageListMain, before the base form disposes
        /// its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the list view fills the split container's left panel, the preview fills
        /// the right panel, and the buttons sit along the bottom. The list view allows only one
        /// selection and keeps it visible without focus, so SelectedItems[0] is the only selected
        /// row. The Settings button is created hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btOK = new System.Windows.Forms.Button();
            this.lvSplitList = new System.Windows.Forms.ListView();
            this.imageListMain = new System.Windows.Forms.ImageList(this.components);
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.queryPreview1 = new galrarix.Windows.UserControls.QueryPreview();
            this.btDelete = new System.Windows.Forms.Button();
            this.btNew = new System.Windows.Forms.Button();
            this.btEditQuery = new System.Windows.Forms.Button();
            this.btSettings = new System.Windows.Forms.Button();
            this.btFileOpen = new System.Windows.Forms.Button();
            this.btFileSave = new System.Windows.Forms.Button();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btOK
            // 
            this.btOK.AccessibleDescription = "ButtonClose";
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.Location = new System.Drawing.Point(979, 556);
            this.btOK.Margin = new System.Windows.Forms.Padding(5);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(154, 32);
            this.btOK.TabIndex = 28;
            this.btOK.Text = "&Close";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // lvSplitList
            // 
            this.lvSplitList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvSplitList.FullRowSelect = true;
            this.lvSplitList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lvSplitList.HideSelection = false;
            this.lvSplitList.Location = new System.Drawing.Point(0, 0);
            this.lvSplitList.Margin = new System.Windows.Forms.Padding(5);
            this.lvSplitList.MultiSelect = false;
            this.lvSplitList.Name = "lvSplitList";
            this.lvSplitList.Size = new System.Drawing.Size(169, 554);
            this.lvSplitList.TabIndex = 29;
            this.lvSplitList.UseCompatibleStateImageBehavior = false;
            this.lvSplitList.View = System.Windows.Forms.View.Details;
            this.lvSplitList.SelectedIndexChanged += new System.EventHandler(this.lvSplitList_SelectedIndexChanged);
            this.lvSplitList.ContextMenuStripChanged += new System.EventHandler(this.lvSplitList_ContextMenuStripChanged);
            this.lvSplitList.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lvSplitList_MouseUp);
            // 
            // imageListMain
            // 
            this.imageListMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListMain.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListMain.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(5);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.lvSplitList);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.queryPreview1);
            this.splitContainer1.Size = new System.Drawing.Size(1147, 554);
            this.splitContainer1.SplitterDistance = 169;
            this.splitContainer1.SplitterWidth = 6;
            this.splitContainer1.TabIndex = 30;
            // 
            // queryPreview1
            // 
            this.queryPreview1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.queryPreview1.Location = new System.Drawing.Point(0, 0);
            this.queryPreview1.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.queryPreview1.Name = "queryPreview1";
            this.queryPreview1.queryItem = null;
            this.queryPreview1.Size = new System.Drawing.Size(972, 554);
            this.queryPreview1.TabIndex = 2;
            // 
            // btDelete
            // 
            this.btDelete.AccessibleDescription = "Delete";
            this.btDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btDelete.Location = new System.Drawing.Point(144, 556);
            this.btDelete.Margin = new System.Windows.Forms.Padding(5);
            this.btDelete.Name = "btDelete";
            this.btDelete.Size = new System.Drawing.Size(120, 32);
            this.btDelete.TabIndex = 31;
            this.btDelete.Text = "&Delete";
            this.btDelete.UseVisualStyleBackColor = true;
            this.btDelete.Click += new System.EventHandler(this.btDelete_Click);
            // 
            // btNew
            // 
            this.btNew.AccessibleDescription = "ButtonNew";
            this.btNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btNew.Location = new System.Drawing.Point(14, 556);
            this.btNew.Margin = new System.Windows.Forms.Padding(5);
            this.btNew.Name = "btNew";
            this.btNew.Size = new System.Drawing.Size(120, 32);
            this.btNew.TabIndex = 32;
            this.btNew.Text = "&New";
            this.btNew.UseVisualStyleBackColor = true;
            this.btNew.Click += new System.EventHandler(this.btNew_Click);
            // 
            // btEditQuery
            // 
            this.btEditQuery.AccessibleDescription = "QueryEdit";
            this.btEditQuery.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btEditQuery.Location = new System.Drawing.Point(274, 556);
            this.btEditQuery.Margin = new System.Windows.Forms.Padding(5);
            this.btEditQuery.Name = "btEditQuery";
            this.btEditQuery.Size = new System.Drawing.Size(129, 32);
            this.btEditQuery.TabIndex = 33;
            this.btEditQuery.Text = "&Edit Query";
            this.btEditQuery.UseVisualStyleBackColor = true;
            this.btEditQuery.Click += new System.EventHandler(this.btEditQuery_Click);
            // 
            // btSettings
            // 
            this.btSettings.AccessibleDescription = "DataSettings";
            this.btSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btSettings.Location = new System.Drawing.Point(413, 556);
            this.btSettings.Margin = new System.Windows.Forms.Padding(5);
            this.btSettings.Name = "btSettings";
            this.btSettings.Size = new System.Drawing.Size(120, 32);
            this.btSettings.TabIndex = 34;
            this.btSettings.Text = "Se&ttings";
            this.btSettings.UseVisualStyleBackColor = true;
            this.btSettings.Visible = false;
            this.btSettings.Click += new System.EventHandler(this.btSettings_Click);
            // 
            // btFileOpen
            // 
            this.btFileOpen.AccessibleDescription = "ItemOpen";
            this.btFileOpen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btFileOpen.Location = new System.Drawing.Point(543, 556);
            this.btFileOpen.Margin = new System.Windows.Forms.Padding(5);
            this.btFileOpen.Name = "btFileOpen";
            this.btFileOpen.Size = new System.Drawing.Size(120, 32);
            this.btFileOpen.TabIndex = 35;
            this.btFileOpen.Text = "&Open";
            this.btFileOpen.UseVisualStyleBackColor = true;
            this.btFileOpen.Click += new System.EventHandler(this.btFileOpen_Click);
            // 
            // btFileSave
            // 
            this.btFileSave.AccessibleDescription = "Save";
            this.btFileSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btFileSave.Location = new System.Drawing.Point(673, 556);
            this.btFileSave.Margin = new System.Windows.Forms.Padding(5);
            this.btFileSave.Name = "btFileSave";
            this.btFileSave.Size = new System.Drawing.Size(120, 32);
            this.btFileSave.TabIndex = 36;
            this.btFileSave.Text = "&Save";
            this.btFileSave.UseVisualStyleBackColor = true;
            this.btFileSave.Click += new System.EventHandler(this.btFileSave_Click);
            // 
            // QueryPreviewSplit
            // 
            this.AccessibleDescription = "ExplorerJalraNex";
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1147, 590);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.btFileSave);
            this.Controls.Add(this.btFileOpen);
            this.Controls.Add(this.btSettings);
            this.Controls.Add(this.btEditQuery);
            this.Controls.Add(this.btNew);
            this.Controls.Add(this.btDelete);
            this.Controls.Add(this.splitContainer1);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "QueryPreviewSplit";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Explorer";
            this.Load += new System.EventHandler(this.QueryPreviewSplit_Load);
            this.Shown += new System.EventHandler(this.QueryPreviewSplit_Shown);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
