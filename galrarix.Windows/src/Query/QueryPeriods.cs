/*
 * Shows the period records returned by the gateway's query service in a list view and edits the
 * selected record in a details panel, with import, export and bulk delete through a checklist
 * picker. Every call to the query service passes the session ID and service code given to the
 * constructor. Periods_Shown runs once: it translates the form, loads button images, clears the
 * details and calls Display, which fetches the list into _list and rebuilds the columns. Selecting
 * a row makes its item _editItem and fills the details through DisplayItem; DisplayRowSave
 * validates the controls, writes them back into that same object and commits it. Display(false,
 * true) redraws from the cached _list with the find text applied, without a server round trip.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace galrarix.Windows.Query
{
    public partial class QueryPeriods : Form
    {
        /// <summary>
        /// Gateway to the server: its query service fetches, commits and deletes periods, and its
        /// server side supplies the current user code and the localization source. Stays null with
        /// the parameterless constructor.
        /// </summary>
        public galrarix.Gateway.Main _gateway = null;
        /// <summary>
        /// Session passed to every query call and to the current-user lookup.
        /// </summary>
        private Guid _userSessionID;
        /// <summary>
        /// Cached copy of the last fetched list. Display() replaces it on each fetch and falls back
        /// to an empty list when the fetch fails, so later loops can iterate it; Display(false,
        /// ...) and btSideNew_Click read and extend it without going to the server.
        /// </summary>
        private galrarix.Query.Periods.List _list = null;
        /// <summary>
        /// The item shown in the details panel. When set from a row selection it is the very object
        /// held in _list, so DisplayRowSave's writes change the cached list too.
        /// </summary>
        public galrarix.Query.Periods.Item _editItem = null;
        /// <summary>
        /// Clone taken by DisplayRowEdit before the controls are filled, keeping the item as it was
        /// when editing began.
        /// </summary>
        private galrarix.Query.Periods.Item _editBeforeItem = null;
        private Localization _localization = null;
        /// <summary>
        /// When true, Periods_Shown relabels the Close button with the translated ButtonOK text and
        /// shows the Apply button.
        /// </summary>
        public bool _lookupMode = false;
        /// <summary>
        /// When true, PermssionsOK refuses with a message, DisplayRowSave refuses to save and
        /// DisplayRowEdit disables the details group.
        /// </summary>
        private bool _accessDenied = false;
        /// <summary>
        /// True only while DisplayRowEdit runs; its finally block resets it.
        /// </summary>
        private bool _editDisplayMode = false;
        /// <summary>
        /// Guards Periods_Shown so translation, image loading and the first fetch happen once even
        /// if Shown is raised again.
        /// </summary>
        private bool _shownDone = false;
        /// <summary>
        /// True while DisplayClear or DisplayItem write into the controls; DisplayRowSave returns
        /// false while it is set, so control values half-way through being loaded are never
        /// committed.
        /// </summary>
        private bool _displayingItem = false;
        /// <summary>
        /// Service code passed with the session to every query call.
        /// </summary>
        private string _serviceCode = "";

        /// <summary>
        /// With this constructor _gateway stays null: Periods_Shown skips localization, and
        /// Display's list fetch throws into its catch, which logs the error.
        /// </summary>
        public QueryPeriods()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A null localization here is replaced on first show by one built from the gateway's
        /// language data.
        /// </summary>
        public QueryPeriods(galrarix.Gateway.Main gateway, Guid userSessionID, string serviceCode, Localization localization)
        {
            InitializeComponent();
            _gateway = gateway;
            _userSessionID = userSessionID;
            _serviceCode = serviceCode;
            _localization = localization;
        }

        /// <summary>
        /// Same as the four-argument constructor, plus the lookup flag that Periods_Shown reads.
        /// </summary>
        public QueryPeriods(galrarix.Gateway.Main gateway, Guid userSessionID, string serviceCode, Localization localization, bool lookupMode)
        {
            InitializeComponent();
            _gateway = gateway;
            _userSessionID = userSessionID;
            _serviceCode = serviceCode;
            _localization = localization;
            _lookupMode = lookupMode;
        }

        private void Periods_Load(object sender, EventArgs e)
        {
        }

        private void Periods_Shown(object sender, EventArgs e)
        {
            // Return early on a second Shown so the setup below is not repeated.
            if (_shownDone) return;
            _shownDone = true;

            galrarix.Library.DpiScaling.WindowsDPIScaleFix(this, btClose, gpDetails);

            try
            {
                //-- Localization --
                if (_gateway != null)
                {
                    // Without a supplied localization one is built from the server's language
                    // data; either way the whole form is translated. Any failure here is
                    // swallowed, so the form still opens untranslated.
                    if (_localization == null)
                    {
                        _localization = new Localization(_gateway.server.languages.LocalizationCreate());
                        _localization.TranslateWinForm(this);
                    }
                    else
                    {
                        _localization.TranslateWinForm(this);
                    }
                }
            }
            catch { }

            try
            {
                // Fill the shared image list, then point each button at it by key. A failure
                // leaves the buttons without images but does not stop the form from opening.
                galrarix.Windows.Library.ImageList.Load(imageListMain);

                // Side Menu
                btSideNew.ImageList = imageListMain;
                btSideNew.ImageKey = "New";
                btSideDelete.ImageList = imageListMain;
                btSideDelete.ImageKey = "Delete";
                btSideRefresh.ImageList = imageListMain;
                btSideRefresh.ImageKey = "Refresh";
                btSideCopy.ImageList = imageListMain;
                btSideCopy.ImageKey = "Copy";
                btSidePaste.ImageList = imageListMain;
                btSidePaste.ImageKey = "Document";
                btDeleteAll.ImageList = imageListMain;
                btDeleteAll.ImageAlign = ContentAlignment.MiddleRight;
                btDeleteAll.ImageKey = "Delete";
                btExport.ImageList = imageListMain;
                btExport.ImageAlign = ContentAlignment.MiddleRight;
                btExport.ImageKey = "Export";
                btImportFile.ImageList = imageListMain;
                btImportFile.ImageAlign = ContentAlignment.MiddleRight;
                btImportFile.ImageKey = "Import";
            }
            catch { }

            //--- mode ---
            if (_lookupMode)
            {
                // In lookup mode the Close button reads as OK and the Apply button, hidden by
                // default, appears.
                btClose.Text = LanguageTextGet("ButtonOK");
                btApply.Visible = true;
            }

            //--- For Details Screen ---
            DisplayClear();

            // DisplayClear has put defaults in the details; Display now fetches and builds the
            // eleven columns whose order DisplayRow relies on.
            Display();
        }

        /// <summary>
        /// Redraws rows without rebuilding columns, so it relies on Display() having set the eleven
        /// columns first. With getData it refetches into _list and shows every row, ignoring the
        /// find text; without it, it redraws from the cached _list filtered by the find text. With
        /// selectEditItem it then reselects the row whose code matches _editItem.
        /// </summary>
        public void Display(bool getData, bool selectEditItem)
        {
            try
            {
                lvList.View = View.Details;
                lvList.FullRowSelect = true;
                lvList.HideSelection = false;
                lvList.Groups.Clear();
                lvList.ShowGroups = false;
                string filterText;
                // Find text shorter than two characters disables filtering: "q" becomes "" and
                // every row shows, while "q1" filters.
                string findText = txFind.Text.ToLower();
                if (findText.Length <= 1) findText = "";
                bool filterFound = false;


                // list
                lvList.Items.Clear();
                if (getData)
                {
                    // On failure the out text carries the server's message, shown in an error box;
                    // _list becomes empty and the list view stays cleared with nothing drawn.
                    if (!_gateway.query.PeriodsListGet(_userSessionID, _serviceCode, out _list, out filterText))
                    {
                        _list = new galrarix.Query.Periods.List();
                        MessageBox.Show(filterText, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    foreach (galrarix.Query.Periods.Item item in _list.items)
                    {
                        DisplayRow(item);
                    }
                }
                else
                {
                    // Covers a call made before any fetch has filled the cache.
                    if (_list == null) _list = new galrarix.Query.Periods.List();

                    foreach (galrarix.Query.Periods.Item item in _list.items)
                    {
                        // Each item starts as shown; only a find text of two or more characters
                        // can hide it.
                        filterFound = true;

                        if (findText.Length > 1)
                        {
                            filterFound = false;

                            // Case-insensitive substring match over six text fields, stopping at
                            // the first hit. Example: find "q1" matches an item whose quarter is
                            // "Q1", since both sides are lowered.
                            if (item.group.ToLower().Contains(findText)) filterFound = true;
                            else if (item.label.ToLower().Contains(findText)) filterFound = true;
                            else if (item.description.ToLower().Contains(findText)) filterFound = true;
                            else if (item.fiscalYear.ToLower().Contains(findText)) filterFound = true;
                            else if (item.quarter.ToLower().Contains(findText)) filterFound = true;
                            else if (item.codeUnique.ToLower().Contains(findText)) filterFound = true;
                        }

                        if (filterFound == true)
                        {
                            DisplayRow(item);
                        }
                    }
                }

                // Reselection needs a non-empty code on _editItem, so an item whose code is still
                // blank is not reselected.
                if (
                    (selectEditItem) &&
                    (_editItem != null) &&
                    (_editItem.codeUnique.Length > 0)
                   )
                {
                    for (int ai = 0; ai < lvList.Items.Count; ai++)
                    {
                        galrarix.Query.Periods.Item row = lvList.Items[ai].Tag as galrarix.Query.Periods.Item;
                        if (row == null) continue;
                        // Codes compare ignoring case; a matching row is selected and scrolled
                        // into view, which raises the list's selection events and so refreshes the
                        // details panel.
                        if (row.codeUnique.Equals(_editItem.codeUnique, StringComparison.OrdinalIgnoreCase))
                        {
                            lvList.Items[ai].Selected = true;
                            lvList.Items[ai].EnsureVisible();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged with the class and method name as their source.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Full refresh: sets the window icon, refetches the list, replaces the designer's columns
        /// with eleven translated ones and redraws every row. Unlike DisplayRow it neither greys
        /// disabled rows nor marks locked ones, and it ignores the find text.
        /// </summary>
        public void Display()
        {
            try
            {
                this.Icon = galrarix.Library.Icons.GetIcon("Calendar");

                string serverCommandReturn;

                // list
                if (!_gateway.query.PeriodsListGet(_userSessionID, _serviceCode, out _list, out serverCommandReturn))
                {
                    // A failed fetch is logged and the view continues with an empty list, so the
                    // columns are still rebuilt.
                    galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, serverCommandReturn);
                    _list = new galrarix.Query.Periods.List();
                }

                // build display
                lvList.FullRowSelect = true;
                lvList.BeginUpdate();

                // Column order must match the sub-item order written here and in DisplayRow:
                // group, year, period no, start, end, label, fiscal year, quarter, description,
                // locked, enabled.
                lvList.Columns.Clear();
                lvList.Columns.Add(LanguageTextGet("Group"), 370);
                lvList.Columns.Add(LanguageTextGet("Year"), 80);
                lvList.Columns.Add(LanguageTextGet("PeriodNo"), 80);
                lvList.Columns.Add(LanguageTextGet("StartDate"), 120);
                lvList.Columns.Add(LanguageTextGet("EndDate"), 120);
                lvList.Columns.Add(LanguageTextGet("Label"), 120);
                lvList.Columns.Add(LanguageTextGet("FiscalYear"), 80);
                lvList.Columns.Add(LanguageTextGet("Quarter"), 80);
                lvList.Columns.Add(LanguageTextGet("Description"), 120);
                lvList.Columns.Add(LanguageTextGet("Locked"), 70);
                lvList.Columns.Add(LanguageTextGet("Enabled"), 70);

                // Pending window messages are processed before the column widths are rescaled.
                System.Windows.Forms.Application.DoEvents();

                galrarix.Library.DpiScaling.ResizeListViewColumns(this, lvList);

                lvList.Items.Clear();
                ListViewItem listViewItem = new ListViewItem();
                ListViewItem listViewItemEdit = null;

                foreach (galrarix.Query.Periods.Item item in _list.items)
                {
                    listViewItem = new ListViewItem(item.group);
                    listViewItem.SubItems.Add(item.periodYear.ToString());
                    listViewItem.SubItems.Add(item.periodNo.ToString());
                    listViewItem.SubItems.Add(galrarix.Library.Strings.FormatObject(item.dateStart));
                    listViewItem.SubItems.Add(galrarix.Library.Strings.FormatObject(item.dateEnd));
                    listViewItem.SubItems.Add(item.label.ToString());
                    listViewItem.SubItems.Add(item.fiscalYear);
                    listViewItem.SubItems.Add(item.quarter);
                    listViewItem.SubItems.Add(item.description.ToString());
                    listViewItem.SubItems.Add(item.locked.ToString());
                    listViewItem.SubItems.Add(item.enabled.ToString());
                    listViewItem.Tag = item;

                    lvList.Items.Add(listViewItem);

                    // Remember the row for _editItem by case-insensitive code; if several match,
                    // the last one is kept. Selection waits until after EndUpdate.
                    if (
                        (_editItem != null) &&
                        (_editItem.codeUnique.Equals(item.codeUnique, StringComparison.OrdinalIgnoreCase))
                       )
                    {
                        listViewItemEdit = listViewItem;
                    }
                }

                lvList.EndUpdate();

                if (listViewItemEdit != null)
                {
                    listViewItemEdit.Selected = true;
                    listViewItemEdit.EnsureVisible();
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                // EndUpdate here keeps the list view from staying suspended after a failure
                // part-way through the rebuild.
                lvList.EndUpdate();
            }
        }

        private void lvDetails_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Acts only when exactly one row with a period item in its Tag is selected; clearing the
        /// selection leaves the details panel and _editItem unchanged.
        /// </summary>
        private void lvDetails_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (lvList.SelectedItems.Count <= 0) return;
                if (lvList.SelectedItems.Count != 1) return;
                if (lvList.SelectedItems[0].Tag == null) return;
                if ((lvList.SelectedItems[0].Tag is galrarix.Query.Periods.Item) == false) return;

                // _editItem becomes the row's own item object, not a copy.
                _editItem = lvList.SelectedItems[0].Tag as galrarix.Query.Periods.Item;

                DisplayItem();

                return;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Puts the detail controls to defaults for the current year Y: period year Y, period
        /// number 1, dates Y-01-01 to Y-01-31, enabled and not locked. _displayingItem is held true
        /// meanwhile and reset in finally, even on failure.
        /// </summary>
        private void DisplayClear()
        {
            try
            {
                _displayingItem = true;

                cbDetailsGroup.Text = "";
                spDetailsPeriodYear.Value = DateTime.Now.Year;
                spDetailsPeriodNo.Value = 1;
                txDetailsLabel.Text = "";
                txDetailsDescription.Text = "";
                txDetailsQuarter.Text = "";
                txDetailsFiscalYear.Text = "";
                dtDetailsDateStart.Value = galrarix.Library.Data.ValDate(DateTime.Now.Year.ToString() + "-01-01");
                dtDetailsDateEnd.Value = galrarix.Library.Data.ValDate(DateTime.Now.Year.ToString() + "-01-31");
                ckDetailsEnabled.Checked = true;
                ckDetailsLocked.Checked = false;
                lbVersion.Text = "";
                return;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                return;
            }
            finally
            {
                _displayingItem = false;
            }
        }

        /// <summary>
        /// Fills the details from _editItem. DisplayClear runs first so that fields left unset
        /// after a failure show defaults rather than the previous item's values.
        /// </summary>
        private void DisplayItem()
        {
            try
            {
                DisplayClear();

                // Must be set again here because DisplayClear's finally block has just reset it.
                _displayingItem = true;

                // A null _editItem leaves the defaults in place.
                if (_editItem == null) return;

                cbDetailsGroup.Text = _editItem.group;
                // NumericUpDown throws when the value is outside its range (year 1000 to 9999,
                // number 0 to 999); the catch then logs it and the fields after this point keep
                // their defaults.
                spDetailsPeriodYear.Value = _editItem.periodYear;
                spDetailsPeriodNo.Value = _editItem.periodNo;
                txDetailsLabel.Text = _editItem.label;
                txDetailsDescription.Text = _editItem.description;
                txDetailsQuarter.Text = _editItem.quarter;
                txDetailsFiscalYear.Text = _editItem.fiscalYear;
                dtDetailsDateStart.Value = _editItem.dateStart;
                dtDetailsDateEnd.Value = _editItem.dateEnd;
                ckDetailsEnabled.Checked = _editItem.enabled;
                ckDetailsLocked.Checked = _editItem.locked;
                // modifiedDate is stamped from UtcNow on save, hence the conversion to local time
                // for display.
                lbVersion.Text = _editItem.modifiedBy + "  " + _editItem.modifiedDate.ToLocalTime().ToString();
                return;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                return;
            }
            finally
            {
                _displayingItem = false;
            }
        }

        /// <summary>
        /// Returns the key itself when no localization is loaded.
        /// </summary>
        private string LanguageTextGet(string text)
        {
            if (_localization == null) return text;
            return _localization.GetText(text);
        }

        /// <summary>
        /// Without localization the parameter is appended after trimming a leading space, so
        /// "DataImportItemNumber" with "3" gives "DataImportItemNumber3", and an empty p1 gives the
        /// key alone.
        /// </summary>
        private string LanguageTextGet(string text, string p1)
        {
            if (_localization == null) return text + (" " + p1).TrimStart();
            return _localization.GetText(text, p1);
        }

        /// <summary>
        /// Starts a blank item that is not added to _list; until saved it exists only in _editItem.
        /// </summary>
        private void btDetailsClear_Click(object sender, EventArgs e)
        {
            _editItem = new galrarix.Query.Periods.Item();
            DisplayClear();
        }

        /// <summary>
        /// Only _accessDenied is checked; codeUnique is used solely in the message caption.
        /// </summary>
        public bool PermssionsOK(string codeUnique)
        {
            if (_accessDenied)
            {
                System.Windows.Forms.MessageBox.Show(LanguageTextGet("SecurityAccessDeniedToData"), LanguageTextGet("ApplicationPerm") + ": " + codeUnique, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Appends one row whose sub-items follow the column order set by Display(); disabled items
        /// are greyed and locked items take the Lock image key. A null item is skipped.
        /// </summary>
        public void DisplayRow(galrarix.Query.Periods.Item item)
        {
            if (item == null) return;

            ListViewItem listViewItem = lvList.Items.Add(item.group);
            listViewItem.ImageKey = "";
            listViewItem.SubItems.Add(item.periodYear.ToString());
            listViewItem.SubItems.Add(item.periodNo.ToString());
            listViewItem.SubItems.Add(galrarix.Library.Strings.FormatObject(item.dateStart));
            listViewItem.SubItems.Add(galrarix.Library.Strings.FormatObject(item.dateEnd));
            listViewItem.SubItems.Add(item.label);
            listViewItem.SubItems.Add(item.fiscalYear);
            listViewItem.SubItems.Add(item.quarter);
            listViewItem.SubItems.Add(item.description);
            listViewItem.SubItems.Add(item.locked.ToString());
            listViewItem.SubItems.Add(item.enabled.ToString());

            if (item.enabled == false)
            {
                listViewItem.ForeColor = System.Drawing.Color.Gray;
            }
            if (item.locked == true)
            {
                listViewItem.ImageKey = "Lock";
            }

            // Tag links the row back to the item, which the selection handler and the reselection
            // in Display read.
            listViewItem.Tag = item;
        }

        /// <summary>
        /// Rebuilds the caption from the group's AccessibleDescription each time, so repeated calls
        /// do not stack codes. Requires a non-null _editItem.
        /// </summary>
        public void DisplayRowEditDetails()
        {
            this.gpDetails.Text = LanguageTextGet(this.gpDetails.AccessibleDescription) + " -  #[" + _editItem.codeUnique + "]";
        }

        /// <summary>
        /// Prepares _editItem for editing: records its current code as the original code, clones it
        /// and copies every field into the controls. Unlike DisplayItem it neither clears first nor
        /// sets _displayingItem. A null _editItem throws at the first access and the catch logs it.
        /// </summary>
        public void DisplayRowEdit()
        {
            try
            {
                this.gpDetails.Enabled = !_accessDenied;
                _editDisplayMode = true;

                _editItem.orginalCodeUnique = _editItem.codeUnique;
                _editBeforeItem = _editItem.Clone();

                DisplayRowEditDetails();

                cbDetailsGroup.Text = _editItem.group;
                spDetailsPeriodYear.Value = _editItem.periodYear;
                spDetailsPeriodNo.Value = _editItem.periodNo;
                txDetailsLabel.Text = _editItem.label;
                txDetailsDescription.Text = _editItem.description;
                txDetailsQuarter.Text = _editItem.quarter;
                txDetailsFiscalYear.Text = _editItem.fiscalYear;
                dtDetailsDateStart.Value = _editItem.dateStart;
                dtDetailsDateEnd.Value = _editItem.dateEnd;
                ckDetailsEnabled.Checked = _editItem.enabled;
                ckDetailsLocked.Checked = _editItem.locked;
                lbVersion.Text = _editItem.modifiedBy + "  " + _editItem.modifiedDate.ToLocalTime().ToString();
                return;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                return;
            }
            finally
            {
                _editDisplayMode = false;
            }
        }

        /// <summary>
        /// Validates the detail controls, copies them into _editItem and commits it through the
        /// gateway. Returns false when an item is loading, no item is set, access is denied,
        /// validation fails or an exception occurs; otherwise true once the commit has been
        /// attempted, including when the server rejects it, which is only logged.
        /// </summary>
        private bool DisplayRowSave(bool forceSave)
        {
            try
            {

                // Stops saves triggered while the controls are being filled from an item.
                if (_displayingItem == true) return false;

                if ((_editItem == null) || _accessDenied)
                {
                    return false;
                }

                if (!PermssionsOK(_editItem.codeUnique))
                {
                    return false;
                }

                // The group must keep at least one character after CodeGroomForInvalidChars; the
                // same groomed text is what gets stored.
                if (galrarix.Library.Strings.CodeGroomForInvalidChars(cbDetailsGroup.Text.Trim()).Length == 0)
                {
                    MessageBox.Show(LanguageTextGet("DataValueCannotBeLeftBlankIsMandatory"), LanguageTextGet("Group"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                // Same bounds as the year control's range.
                if ((spDetailsPeriodYear.Value < 1000) || (spDetailsPeriodYear.Value > 9999))
                {
                    MessageBox.Show(LanguageTextGet("DateInvalid") + "\r\n" + spDetailsPeriodYear.Value.ToString(), LanguageTextGet("PeriodYear"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                if ((spDetailsPeriodNo.Value < 0) || (spDetailsPeriodNo.Value > 999))
                {
                    MessageBox.Show(LanguageTextGet("DateInvalid") + "\r\n" + spDetailsPeriodNo.Value.ToString(), LanguageTextGet("PeriodNo"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                // Start after end is refused; equal values pass. The comparison includes the time
                // of day the pickers carry.
                if (dtDetailsDateStart.Value.CompareTo(dtDetailsDateEnd.Value) > 0)
                {
                    MessageBox.Show(LanguageTextGet("DateInvalid"), LanguageTextGet("StartDate") + " / " + LanguageTextGet("EndDate"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                if (txDetailsLabel.Text.Trim().Length == 0)
                {
                    MessageBox.Show(LanguageTextGet("DataValueCannotBeLeftBlankIsMandatory"), LanguageTextGet("Label"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                // Fields are written into _editItem before the commit, so a rejected commit still
                // leaves the edited values in the object, and in _list when the item came from a
                // row.
                _editItem.group = galrarix.Library.Strings.CodeGroomForInvalidChars(cbDetailsGroup.Text.Trim());
                _editItem.label = txDetailsLabel.Text.Trim();
                _editItem.description = txDetailsDescription.Text.Trim();
                _editItem.quarter = txDetailsQuarter.Text.Trim();
                _editItem.fiscalYear = txDetailsFiscalYear.Text.Trim();
                _editItem.periodYear = galrarix.Library.Data.ValInt(spDetailsPeriodYear.Value);
                _editItem.periodNo = galrarix.Library.Data.ValInt(spDetailsPeriodNo.Value);
                _editItem.dateStart = galrarix.Library.Data.ValDate(dtDetailsDateStart.Value);
                _editItem.dateEnd = galrarix.Library.Data.ValDate(dtDetailsDateEnd.Value);

                // Modified-by and modified date are stamped here, the date in UTC.
                _editItem.modifiedBy = _gateway.server.user.GetCurrentUserCode(_userSessionID);
                _editItem.modifiedDate = DateTime.UtcNow;
                _editItem.enabled = ckDetailsEnabled.Checked;
                _editItem.locked = ckDetailsLocked.Checked;

                //- save
                string serverCommandReturn;

                if (!_gateway.query.PeriodsCommit(_userSessionID, _serviceCode, _editItem, out serverCommandReturn))
                {
                    galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, serverCommandReturn);
                }

                return true;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Deletes _editItem on the server by code after a Yes/No/Cancel prompt; only Yes proceeds.
        /// A server failure is logged and still returns true. Neither _list nor the list view is
        /// refreshed here.
        /// </summary>
        private bool RowDelete()
        {
            try
            {
                if (_editItem == null)
                {
                    return false;
                }

                System.Windows.Forms.DialogResult resultOK = MessageBox.Show(LanguageTextGet("DeleteItemConfirm") + "\r\n\r\n" + _editItem.codeUnique, LanguageTextGet("Delete"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                if (resultOK != System.Windows.Forms.DialogResult.Yes)
                {
                    return false;
                }

                //- delete
                string serverCommandReturn;

                if (!_gateway.query.PeriodsDelete(_userSessionID, _serviceCode, _editItem.codeUnique, out serverCommandReturn))
                {
                    galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, serverCommandReturn);
                }

                return true;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Opens help under the periods category; a failure is only logged.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            try
            {
                galrarix.Library.Help.Execute(galrarix.Library.Help.Category.FilterPeriods, "Periods", "");
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Refetches from the server and rebuilds the whole list, columns included.
        /// </summary>
        private void btRefresh_Click(object sender, EventArgs e)
        {
            Display();
        }

        /// <summary>
        /// Exports server data, not the cached _list: fetches a fresh list, lets the user tick
        /// items in a checklist, then writes the ticked ones to the chosen file with
        /// SerializeFileWrite.
        /// </summary>
        private void btExport_Click(object sender, EventArgs e)
        {
            string exportFile = "";

            try
            {
                galrarix.Query.Periods.List oList;
                string serverCommandReturn;

                if (!_gateway.query.PeriodsListGet(_userSessionID, _serviceCode, out oList, out serverCommandReturn))
                {
                    galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, serverCommandReturn);
                    return;
                }

                System.Collections.Generic.List<galrarix.Windows.Lookup.Item> items = new System.Collections.Generic.List<galrarix.Windows.Lookup.Item>();

                string iconItem = "Calendar";

                foreach (galrarix.Query.Periods.Item oItem in oList.items)
                {
                    // Items with a blank or whitespace-only group are left out of the picker and
                    // so cannot be exported.
                    if (oItem.group.Trim().Length == 0) continue;

                    // Each picker entry carries the period item as its tag; its text reads code:
                    // label: start..end.
                    galrarix.Windows.Lookup.Item oListItems = new galrarix.Windows.Lookup.Item(oItem.codeUnique, oItem.codeUnique + ": " + oItem.label + ": " + oItem.dateStart.ToString() + ".." + oItem.dateEnd.ToString(), iconItem, oItem);
                    items.Add(oListItems);
                }

                galrarix.Windows.Lookup.List lookupListForm = new galrarix.Windows.Lookup.List(LanguageTextGet("DataExportItems"), items, null, galrarix.Windows.Lookup.List.Mode.CheckList, _localization);

                // Anything but OK aborts; the ticked state is then read back from each entry's
                // selected flag.
                if (lookupListForm.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                galrarix.Query.Periods.List oDataToExport = new galrarix.Query.Periods.List();
                int dataRecordCount = 0;
                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i].selected == false) continue;
                    galrarix.Query.Periods.Item oExport = items[i].tag as galrarix.Query.Periods.Item;
                    if (oExport == null) continue;
                    oDataToExport.items.Add(oExport);
                    dataRecordCount = dataRecordCount + 1;
                }

                // Nothing ticked ends the export quietly, before the save dialog appears.
                if (dataRecordCount == 0)
                {
                    return;
                }

                saveFileDialog1.Title = LanguageTextGet("DataExportItems");
                saveFileDialog1.FileName = "Periods.prdList";

                if (saveFileDialog1.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                exportFile = saveFileDialog1.FileName;
                if (exportFile.Length == 0) return;

                oDataToExport.SerializeFileWrite(exportFile);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Reads items from a chosen file, lets the user tick which to keep, commits each ticked
        /// item to the server one at a time, then refetches the list.
        /// </summary>
        private void btImportFile_Click(object sender, EventArgs e)
        {
            string importFile = "";

            try
            {
                openFileDialog.Title = LanguageTextGet("DataImportItems");
                openFileDialog.FileName = "Periods.prdList";
                // The filter offers *.prdList, labelled with the form's title, plus all files.
                openFileDialog.Filter = this.Text + " (*.prdList)|*.prdList|" + LanguageTextGet("FilesAll") + " (*.*)|*.*";
                openFileDialog.CheckFileExists = true;
                openFileDialog.CheckPathExists = true;

                if (openFileDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                importFile = openFileDialog.FileName;

                galrarix.Query.Periods.List oDataImport = new galrarix.Query.Periods.List();
                oDataImport.SerializeFileRead(importFile);

                galrarix.Query.Periods.List oListAll;
                string serverCommandReturn;

                // A failed server fetch stops the import before the picker appears, so nothing is
                // committed.
                if (!_gateway.query.PeriodsListGet(_userSessionID, _serviceCode, out oListAll, out serverCommandReturn))
                {
                    galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, serverCommandReturn);
                    return;
                }

                System.Collections.Generic.List<galrarix.Windows.Lookup.Item> items = new System.Collections.Generic.List<galrarix.Windows.Lookup.Item>();

                string iconItem = "Calendar";

                foreach (galrarix.Query.Periods.Item oItem in oDataImport.items)
                {
                    // Items with a blank group in the file are not offered.
                    if (oItem.group.Trim().Length == 0) continue;

                    galrarix.Windows.Lookup.Item oListItems = new galrarix.Windows.Lookup.Item(oItem.codeUnique, oItem.codeUnique + ": " + oItem.label + ": " + oItem.dateStart.ToString() + ".." + oItem.dateEnd.ToString(), iconItem, oItem);
                    items.Add(oListItems);
                }

                galrarix.Windows.Lookup.List lookupListForm = new galrarix.Windows.Lookup.List(LanguageTextGet("DataImport"), items, null, galrarix.Windows.Lookup.List.Mode.CheckList, _localization);

                if (lookupListForm.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                int dateSavedRecords = 0;

                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i].selected == false) continue;
                    galrarix.Query.Periods.Item oImport = items[i].tag as galrarix.Query.Periods.Item;
                    if (oImport == null) continue;

                    //- save
                    if (!_gateway.query.PeriodsCommit(_userSessionID, _serviceCode, oImport, out serverCommandReturn))
                    {
                        // A failed commit shows the server's message: OK goes on with the next
                        // item, Cancel stops the loop.
                        if (MessageBox.Show(serverCommandReturn, "Error", MessageBoxButtons.OKCancel, MessageBoxIcon.Error) == System.Windows.Forms.DialogResult.Cancel)
                        {
                            break;
                        }
                    }

                    // The counter also rises for a failed item the user passed with OK: three
                    // ticked items with the second rejected and OK pressed report 3.
                    dateSavedRecords = dateSavedRecords + 1;
                }

                MessageBox.Show(LanguageTextGet("DataImportItemNumber", dateSavedRecords.ToString()), LanguageTextGet("DataImportItems"), MessageBoxButtons.OK, MessageBoxIcon.Information);

                // Refetch so the list shows what the server now holds.
                Display();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Fetches the current list, lets the user tick periods, and deletes each ticked one by
        /// code, with the same OK/Cancel handling on failure as the import.
        /// </summary>
        private void btDeleteAll_Click(object sender, EventArgs e)
        {
            try
            {
                galrarix.Query.Periods.List oListAll;
                string serverCommandReturn;

                if (!_gateway.query.PeriodsListGet(_userSessionID, _serviceCode, out oListAll, out serverCommandReturn))
                {
                    galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, serverCommandReturn);
                    return;
                }

                System.Collections.Generic.List<galrarix.Windows.Lookup.Item> items = new System.Collections.Generic.List<galrarix.Windows.Lookup.Item>();

                string iconItem = "Calendar";

                foreach (galrarix.Query.Periods.Item oItem in oListAll.items)
                {
                    if (oItem.group.Trim().Length == 0) continue;

                    galrarix.Windows.Lookup.Item oListItems = new galrarix.Windows.Lookup.Item(oItem.codeUnique, oItem.codeUnique + ": " + oItem.label + ": " + oItem.dateStart.ToString() + ".." + oItem.dateEnd.ToString(), iconItem, oItem);
                    items.Add(oListItems);
                }

                // The picker is titled with the button's own, possibly translated, text.
                galrarix.Windows.Lookup.List lookupListForm = new galrarix.Windows.Lookup.List(btDeleteAll.Text, items, null, galrarix.Windows.Lookup.List.Mode.CheckList, _localization);
                int dataRecordsDeleted = 0;

                if (lookupListForm.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i].selected == false) continue;
                    galrarix.Query.Periods.Item oDelete = items[i].tag as galrarix.Query.Periods.Item;
                    if (oDelete == null) continue;

                    //- delete
                    if (!_gateway.query.PeriodsDelete(_userSessionID, _serviceCode, oDelete.codeUnique, out serverCommandReturn))
                    {
                        if (MessageBox.Show(serverCommandReturn, "Error", MessageBoxButtons.OKCancel, MessageBoxIcon.Error) == System.Windows.Forms.DialogResult.Cancel)
                        {
                            break;
                        }
                    }

                    // As in the import, a failure passed with OK is still counted.
                    dataRecordsDeleted = dataRecordsDeleted + 1;
                }

                // No summary box appears when nothing was counted; once the picker was confirmed
                // the list is refetched regardless.
                if (dataRecordsDeleted > 0)
                {
                    MessageBox.Show(LanguageTextGet("WritebackSuccessfullyDeleted") + " " + dataRecordsDeleted.ToString(), btDeleteAll.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                Display();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Visible only in lookup mode. The form is closed and DialogResult set to Cancel, which a
        /// ShowDialog caller receives as the result.
        /// </summary>
        private void btApply_Click(object sender, EventArgs e)
        {
            this.Close();
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        /// <summary>
        /// Creates a new period: first tries to save what the panel shows into the present
        /// _editItem, then builds a fresh item stamped with the current user and UTC time, appends
        /// it to _list, loads it for editing and redraws from the cache.
        /// </summary>
        private void btSideNew_Click(object sender, EventArgs e)
        {
            try
            {

                if (_list == null)
                {
                    _list = new galrarix.Query.Periods.List();
                }

                // Commits the panel's edits to the previous item before _editItem is replaced; a
                // validation failure shows its warning but does not stop the new item.
                DisplayRowSave(false);

                _editItem = new galrarix.Query.Periods.Item();
                _editItem.orginalCodeUnique = _editItem.codeUnique;
                _editItem.modifiedDate = DateTime.UtcNow;
                _editItem.modifiedBy = _gateway.server.user.GetCurrentUserCode(_userSessionID);

                // The details are cleared for the new item's unset fields, so this call usually
                // stops at validation. The item is added to the list either way.
                DisplayClear();
                DisplayRowSave(true);

                _list.items.Add(_editItem);

                // Records the new item's code as its original code again and fills the controls
                // from it.
                DisplayRowEdit();
                // Redraws from _list with the find text applied, so a new item that misses the
                // filter is not drawn, and it is reselected only if its code is non-empty by now.
                this.Display(false, true);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btCancel_Click(object sender, EventArgs e)
        {

        }

        private void btSideDelete_Click(object sender, EventArgs e)
        {

        }
    }
}
