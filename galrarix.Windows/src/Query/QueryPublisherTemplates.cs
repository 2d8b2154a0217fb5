/*
 * Edits the publish templates of one service code in a Windows form. A list of templates is
 * fetched through the gateway, and a details panel binds the selected template's code,
 * description, scope, owner lock, version and header and footer sections (title, alignment,
 * margins, image, font, output flags) to controls. Selecting a row makes that template the shared
 * _editItem, and takes a clone as a baseline. Most control handlers write straight into _editItem
 * and redraw its row. DisplayRowSave commits _editItem only when its serialized form differs from
 * the baseline, and it is called before the selection moves and before close, refresh, delete,
 * copy and new. The _displayingItem flag is raised while controls are filled from code, so their
 * change handlers neither write back nor save. Import and export move checked templates between
 * the server and a .ptmList file.
 */
using galrarix.Debug;
using galrarix.Gateway;
using galrarix.Library;
using galrarix.Query.Publish;
using galrarix.Windows.Library;
using galrarix.Windows.Lookup;
using galrarix.Windows.Misc;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace galrarix.Windows.Query
{
    public partial class QueryPublisherTemplates : Form
    {
        /// <summary>
        /// Gateway to the server, used for template list, commit and delete calls and for the
        /// current user lookups. Only the parameterised constructor sets it.
        /// </summary>
        public Main _gateway = null;
        /// <summary>
        /// Session passed to every gateway call, so the server can tell which user's rights apply.
        /// </summary>
        private Guid _userSessionID = Guid.Empty;
        /// <summary>
        /// Templates as last fetched or locally extended. Display() and Display(true, ...) replace
        /// it from the server, while new and copy append to it and Display(false, ...) redraws it
        /// as it stands.
        /// </summary>
        private TemplateList _list = null;
        /// <summary>
        /// Template bound to the details controls. Each row's Tag holds the same object, so edits
        /// made through this field also change the entry in _list and the row's Tag.
        /// </summary>
        public TemplateItem _editItem = null;
        /// <summary>
        /// Clone taken when editing starts and after each commit. DisplayRowSave compares its
        /// serialized form with _editItem's to skip unchanged templates. While it is null, that
        /// comparison is skipped and a commit goes ahead.
        /// </summary>
        private TemplateItem _editBeforeItem = null;
        /// <summary>
        /// Translator for screen text. While it is null, LanguageTextGet returns the lookup keys
        /// themselves.
        /// </summary>
        private Localization _localization = null;
        /// <summary>
        /// When true, DisplayRowSave refuses to commit, PermssionsOK shows an access denied box,
        /// and DisplayRowEdit disables the details panel.
        /// </summary>
        private bool _accessDenied = false;
        /// <summary>
        /// Filled in the Shown handler. An administrator may edit and import owner-locked templates
        /// regardless of who last modified them.
        /// </summary>
        public bool _isAdmin = false;
        /// <summary>
        /// Makes the Shown setup run only once per form instance.
        /// </summary>
        private bool _shownDone = false;
        /// <summary>
        /// Raised while controls are being filled from _editItem or reset, so every change handler
        /// returns early instead of writing the control values back or refreshing the row.
        /// </summary>
        private bool _displayingItem = false;
        /// <summary>
        /// Service code that scopes every template list, commit and delete call.
        /// </summary>
        private string _serviceCode = "";
        /// <summary>
        /// Code of the signed-in user. Each save stamps it into modifiedBy, and the owner lock
        /// compares it with modifiedBy, so the last user to save counts as the owner.
        /// </summary>
        public string _currentUser = "";

        /// <summary>
        /// Builds the controls only. Gateway, session, service code and localization keep their
        /// defaults.
        /// </summary>
        public QueryPublisherTemplates()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Constructor used for real editing. The gateway, session and service code given here are
        /// used by every later server call. A null localization is replaced in the Shown handler
        /// when a gateway exists.
        /// </summary>
        public QueryPublisherTemplates(galrarix.Gateway.Main gateway, Guid userSessionID, string serviceCode, Localization localization)
        {
            InitializeComponent();
            this._gateway = gateway;
            this._userSessionID = userSessionID;
            this._serviceCode = serviceCode;
            this._localization = localization;
        }

        /// <summary>
        /// All setup is done in the Shown handler, after the window has been created.
        /// </summary>
        private void QueryPublisherTemplates_Load(object sender, EventArgs e)
        {
        }

        private void QueryPublisherTemplates_Shown(object sender, EventArgs e)
        {
            // Shown can be raised again for the same instance. Without this guard, the combo items
            // would be rebuilt and the list reloaded a second time.
            if (_shownDone) { return; }
            _shownDone = true;

            // The DPI correction runs before translation and before the list is filled, so the
            // later column resize works on the corrected layout.
            galrarix.Library.DpiScaling.WindowsDPIScaleFix(this, btClose, gpDetails);

            // Language translation of screen labels.
            try
            {
                // Translation needs the gateway. If no localization was passed in, one is created
                // from the server's languages and kept in _localization, so every later
                // LanguageTextGet call translates as well.
                if (_gateway != null)
                {
                    if (_localization == null)
                    {
                        _localization = new Localization(_gateway.server.languages.LocalizationCreate());
                        _localization.TranslateWinForm(this, null);
                    }
                    else
                    {
                        _localization.TranslateWinForm(this, null);
                    }
                }
            }
            catch { }

            // All four alignment combos get Left, Centre and Right in that order. DisplayItem and
            // the SelectedIndexChanged handlers map index 0, 1 and 2 to those alignments, so
            // reordering these lines would swap alignments silently.
            try
            {
                cbDetailsHeaderTextAlign.Items.Clear();
                cbDetailsHeaderTextAlign.Items.Add(LanguageTextGet("AlignmentLeft"));
                cbDetailsHeaderTextAlign.Items.Add(LanguageTextGet("AlignmentCentre"));
                cbDetailsHeaderTextAlign.Items.Add(LanguageTextGet("AlignmentRight"));

                cbDetailsHeaderImageAlign.Items.Clear();
                cbDetailsHeaderImageAlign.Items.Add(LanguageTextGet("AlignmentLeft"));
                cbDetailsHeaderImageAlign.Items.Add(LanguageTextGet("AlignmentCentre"));
                cbDetailsHeaderImageAlign.Items.Add(LanguageTextGet("AlignmentRight"));

                cbDetailsFooterTextAlign.Items.Clear();
                cbDetailsFooterTextAlign.Items.Add(LanguageTextGet("AlignmentLeft"));
                cbDetailsFooterTextAlign.Items.Add(LanguageTextGet("AlignmentCentre"));
                cbDetailsFooterTextAlign.Items.Add(LanguageTextGet("AlignmentRight"));

                cbDetailsFooterImageAlign.Items.Clear();
                cbDetailsFooterImageAlign.Items.Add(LanguageTextGet("AlignmentLeft"));
                cbDetailsFooterImageAlign.Items.Add(LanguageTextGet("AlignmentCentre"));
                cbDetailsFooterImageAlign.Items.Add(LanguageTextGet("AlignmentRight"));

                // The shared image list is filled first, because the side, export and import
                // buttons pick their icons from it by key.
                galrarix.Windows.Library.ImageList.Load(imageListMain);

                btSideNew.ImageList = imageListMain;
                btSideNew.ImageKey = "New";

                btSideDelete.ImageList = imageListMain;
                btSideDelete.ImageKey = "Delete";

                btSideRefresh.ImageList = imageListMain;
                btSideRefresh.ImageKey = "Refresh";

                btSideCopy.ImageList = imageListMain;
                btSideCopy.ImageKey = "Copy";

                btExport.ImageList = imageListMain;
                btExport.ImageAlign = ContentAlignment.MiddleRight;
                btExport.ImageKey = "Export";
                btImportFile.ImageList = imageListMain;
                btImportFile.ImageAlign = ContentAlignment.MiddleRight;
                btImportFile.ImageKey = "Import";
            }
            catch { }

            // The user code and admin flag must be known before Display runs. Display selects a
            // row, which raises ItemSelectionChanged and reaches DisplayItem, and DisplayItem uses
            // both values to decide whether an owner-locked template may be edited.
            this._currentUser = this._gateway.server.user.GetCurrentUserCode(this._userSessionID);
            this._isAdmin = this._gateway.server.user.GetCurrentUserIsAdmin(this._userSessionID);

            // The panel is reset to blank values first, so nothing from the designer shows if the
            // list turns out empty.
            DisplayClear();
            Display();
        }

        /// <summary>
        /// Rebuilds only the rows, keeping the columns. With getData true the list is fetched again
        /// from the server. With getData false the current _list is redrawn, which new and copy use
        /// after adding an item locally. With selectEditItem true, the row whose code matches
        /// _editItem is selected again. Unlike Display(), this overload does not fall back to the
        /// first row.
        /// </summary>
        public void Display(bool getData, bool selectEditItem)
        {
            try
            {
                lvList.View = View.Details;
                lvList.FullRowSelect = true;
                lvList.HideSelection = false;
                // Groups are cleared and turned off, so every row is shown in one flat list.
                lvList.Groups.Clear();
                lvList.ShowGroups = false;
                lvList.Items.Clear();

                if (getData)
                {
                    string error;
                    // On failure _list becomes an empty list, so later loops over _list.items
                    // never meet a null list, and the server's error text is shown.
                    if (_gateway.query.PublishTemplatesListGet(_userSessionID, _serviceCode, out _list, out error))
                    {
                        foreach (TemplateItem item in _list.items)
                        {
                            DisplayRow(item);
                        }
                    }
                    else
                    {
                        _list = new TemplateList();
                        MessageBox.Show(error, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    // Guards against a redraw requested before any fetch has filled _list.
                    if (_list == null) { _list = new TemplateList(); }
                    foreach (TemplateItem item in _list.items)
                    {
                        DisplayRow(item);
                    }
                }

                // An _editItem with an empty code matches no row, so nothing is selected for it.
                if (selectEditItem && _editItem != null && _editItem.code.Length > 0)
                {
                    // The loop does not stop at the first match. Because the designer sets
                    // MultiSelect to false, selecting a later row with the same code replaces the
                    // earlier selection.
                    for (int ii = 0; ii < lvList.Items.Count; ii++)
                    {
                        var tag = lvList.Items[ii].Tag as TemplateItem;
                        // Codes are compared without regard to case, so "t1a2b" matches "T1A2B".
                        if (tag != null && tag.code.Equals(_editItem.code, StringComparison.OrdinalIgnoreCase))
                        {
                            // Selecting the row raises ItemSelectionChanged, which saves any
                            // pending edit and binds the row's template to the panel.
                            lvList.Items[ii].Selected = true;
                            lvList.Items[ii].EnsureVisible();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Full rebuild used at startup and after import. It fetches the list again and replaces
        /// the designer's three columns with four translated ones (code, description, scope,
        /// version). It then selects the row of the template being edited, or the first row when
        /// there is none.
        /// </summary>
        public void Display()
        {
            try
            {
                Icon = galrarix.Library.Icons.GetIcon("Attribute");
                string error;
                // A failed fetch is logged and replaced by an empty list, so the grid is still
                // rebuilt, with no rows.
                if (!_gateway.query.PublishTemplatesListGet(_userSessionID, _serviceCode, out _list, out error))
                {
                    galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, error);
                    _list = new TemplateList();
                }

                lvList.FullRowSelect = true;
                // BeginUpdate stops redrawing while the columns and rows are rebuilt. The catch
                // block also calls EndUpdate, so an exception does not leave the list frozen.
                lvList.BeginUpdate();
                lvList.Columns.Clear();
                lvList.Columns.Add(LanguageTextGet("Code"), 130);
                lvList.Columns.Add(LanguageTextGet("Description"), 180);
                lvList.Columns.Add(LanguageTextGet("DataScope"), 320);
                lvList.Columns.Add(LanguageTextGet("Version"), 110);
                // Lets pending window messages run after the new columns are added and before the
                // DPI column resize.
                Application.DoEvents();
                galrarix.Library.DpiScaling.ResizeListViewColumns(this, this.lvList);
                lvList.Items.Clear();

                ListViewItem row = new ListViewItem();
                ListViewItem rowToSelect = null;
                foreach (TemplateItem item in _list.items)
                {
                    row = new ListViewItem(item.code);
                    row.SubItems.Add(item.description);
                    row.SubItems.Add(item.scope);
                    row.SubItems.Add(item.version.ToString(false));
                    // Disabled templates are drawn gray. DisplayRow and DisplayRowRefresh apply
                    // the same rule.
                    if (!item.enabled)
                    {
                        row.ForeColor = System.Drawing.Color.Gray;
                    }
                    row.Tag = item;
                    lvList.Items.Add(row);
                    // Remembers the row whose code matches the template being edited (case
                    // ignored), so that the edit can resume on that row after the rebuild.
                    if (_editItem != null && _editItem.code.Equals(item.code, StringComparison.OrdinalIgnoreCase))
                    {
                        rowToSelect = row;
                    }
                }
                lvList.EndUpdate();
                // Selection is applied only after EndUpdate. The selection event then saves and
                // binds the template while the list is fully built.
                if (rowToSelect != null)
                {
                    rowToSelect.Selected = true;
                    rowToSelect.EnsureVisible();
                }
                // With nothing matched, the first row is selected so the details panel is filled
                // on first display. An empty list leaves the panel as DisplayClear set it.
                if (lvList.SelectedItems.Count == 0 && lvList.Items.Count > 0)
                {
                    lvList.Items[0].Selected = true;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                lvList.EndUpdate();
            }
        }

        /// <summary>
        /// When the selection moves, the event is raised for the row losing selection and for the
        /// row gaining it. The first call saves and then clears the panel, and the second binds the
        /// new template.
        /// </summary>
        private void lvDetails_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            try
            {
                // The save must come before _editItem is replaced, or pending edits to the
                // previous template would never be committed. Once _editItem is null, this save
                // returns at once.
                DisplayRowSave(false);
                _editItem = null;
                if (lvList.SelectedItems.Count > 0)
                {
                    _editItem = lvList.SelectedItems[0].Tag as TemplateItem;
                    // DisplayRowEdit takes a fresh baseline before binding, so changes are
                    // measured from this moment.
                    DisplayRowEdit();
                }
                else
                {
                    DisplayClear();
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Also raised on selection changes. It binds again through DisplayItem but takes no new
        /// baseline, so the baseline set by ItemSelectionChanged stays in effect.
        /// </summary>
        private void lvDetails_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (lvList.SelectedItems.Count == 1)
                {
                    // Rows without a TemplateItem Tag are ignored, such as the designer's "Please
                    // wait..." placeholder row.
                    if (lvList.SelectedItems[0].Tag == null) { return; }
                    if (!(lvList.SelectedItems[0].Tag is TemplateItem)) { return; }
                    _editItem = lvList.SelectedItems[0].Tag as TemplateItem;
                    DisplayItem();
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Resets every details control to the values of a blank template. Texts and images are
        /// emptied, margins and image sizes become 0, Enabled and the PDF, Excel and filter
        /// criteria flags become checked, and font tooltips are emptied. Alignment combos and
        /// version boxes are left alone, because DisplayItem and DisplayVersion set those.
        /// </summary>
        private void DisplayClear()
        {
            try
            {
                // Raised so the control changes below do not write into _editItem. The finally
                // block lowers it even if an assignment throws.
                _displayingItem = true;

                txDetailsCode.Text = "";
                txDetailsDescription.Text = "";
                txDetailsScope.Text = "";
                ckDetailsOwnerLock.Checked = false;
                ckDetailsEnabled.Checked = true;

                txDetailsHeaderTitle.Text = "";
                pcDetailsHeaderImage.Image = null;
                txDetailsFooterTitle.Text = "";
                pcDetailsFooterImage.Image = null;

                lbDetailsVersion.Text = "";
                lbDetailsModifiedBy.Text = "";

                this.toolTip1.SetToolTip(this.btDetailsHeaderFontSet, "");
                this.toolTip1.SetToolTip(this.btDetailsFooterFontSet, "");

                spDetailsHeaderMarginTop.Value = 0;
                spDetailsHeaderMarginBottom.Value = 0;
                spDetailsHeaderMarginLeft.Value = 0;
                spDetailsHeaderMarginRight.Value = 0;

                // Zero image sizes match the designer tooltips, which describe zero as automatic
                // sizing.
                spDetailsHeaderImageHeight.Value = 0;
                spDetailsHeaderImageWidth.Value = 0;

                ckDetailsHeaderApplyPdf.Checked = true;
                ckDetailsHeaderApplyExcel.Checked = true;
                ckDetailsHeaderApplyFilterCriteria.Checked = true;

                spDetailsFooterMarginTop.Value = 0;
                spDetailsFooterMarginBottom.Value = 0;
                spDetailsFooterMarginLeft.Value = 0;
                spDetailsFooterMarginRight.Value = 0;

                spDetailsFooterImageHeight.Value = 0;
                spDetailsFooterImageWidth.Value = 0;

                ckDetailsFooterApplyPdf.Checked = true;
                ckDetailsFooterApplyExcel.Checked = true;

                ckDetailsFooterApplyFilterCriteria.Checked = true;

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
        /// Fills the version boxes and labels from _editItem. It runs inside DisplayItem while
        /// _displayingItem is raised, so the version TextChanged handlers do not write back.
        /// </summary>
        private void DisplayVersion()
        {
            try
            {
                txDetailsVersionMajor.Text = "";
                txDetailsVersionMinor.Text = "";
                txDetailsVersionRev.Text = "";
                lbDetailsVersion.Text = "";
                lbDetailsModifiedBy.Text = "";

                // The boxes stay blank for version 0.0.0. For 1.2.0 they show "1", "2" and "0",
                // and the label shows the version's ToString(false) text.
                if (_editItem.version.major > 0 || _editItem.version.minor > 0 || _editItem.version.build > 0)
                {
                    txDetailsVersionMajor.Text = _editItem.version.major.ToString();
                    txDetailsVersionMinor.Text = _editItem.version.minor.ToString();
                    txDetailsVersionRev.Text = _editItem.version.build.ToString();
                    lbDetailsVersion.Text = _editItem.version.ToString(false);
                }
                // A year of 1901 or earlier is treated as unset, so a default DateTime (year 1)
                // adds no last-modified text.
                if (_editItem.version.lastModified.Year > 1901)
                {
                    lbDetailsVersion.Text += " " + _localization.GetText("LastModified") + ": " + _editItem.version.lastModified.ToString();
                }
                // The modified-by label is shown only when the template records who last modified
                // it.
                if (_editItem.modifiedBy.Length > 0)
                {
                    lbDetailsModifiedBy.Text = _localization.GetText("DataModifiedBy") + ": " + _editItem.modifiedBy;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Binds _editItem to every details control. The header and footer are each filled in their
        /// own try block, so a failure in one section does not stop the other. The panel's enabled
        /// state is then decided by the owner lock.
        /// </summary>
        private void DisplayItem()
        {
            try
            {
                DisplayClear();
                // DisplayClear's finally has just lowered the flag, so it is raised again before
                // filling controls. This finally lowers it once more.
                _displayingItem = true;
                // The group title is rebuilt from its translated AccessibleDescription key, then
                // the code is appended. Code "T1A2B" gives "Details - T1A2B" when the key
                // translates to "Details".
                gpDetails.Text = LanguageTextGet(gpDetails.AccessibleDescription);
                // With no template, the controls stay as DisplayClear left them, and the finally
                // block still lowers the flag.
                if (_editItem == null) { return; }
                gpDetails.Text += " - " + _editItem.code;
                txDetailsCode.Text = _editItem.code;
                txDetailsDescription.Text = _editItem.description;
                txDetailsScope.Text = _editItem.scope;
                ckDetailsOwnerLock.Checked = _editItem.ownerLocked;
                ckDetailsEnabled.Checked = _editItem.enabled;
                DisplayVersion();

                // Setting a NumericUpDown Value outside its range (-1000 to 1000 for margins, 0 to
                // 9000 for image sizes) throws. This block then jumps to its empty catch, and the
                // header fields after that point keep their cleared values.
                try
                {
                    txDetailsHeaderTitle.Text = _editItem.sectionHeader.title;
                    this.toolTip1.SetToolTip(this.btDetailsHeaderFontSet, LanguageTextGet("Font") + ":" + _editItem.sectionHeader.format.fontName + " " + LanguageTextGet("SizeDisplay") + ":" + _editItem.sectionHeader.format.fontSize);
                    spDetailsHeaderMarginLeft.Value = _editItem.sectionHeader.format.margin.left;
                    spDetailsHeaderMarginRight.Value = _editItem.sectionHeader.format.margin.right;
                    spDetailsHeaderMarginTop.Value = _editItem.sectionHeader.format.margin.top;
                    spDetailsHeaderMarginBottom.Value = _editItem.sectionHeader.format.margin.bottom;
                    ckDetailsHeaderApplyExcel.Checked = _editItem.sectionHeader.applyExcel;
                    ckDetailsHeaderApplyPdf.Checked = _editItem.sectionHeader.applyPdf;
                    ckDetailsHeaderApplyFilterCriteria.Checked = _editItem.sectionHeader.applyFilterCritera;
                    // The enum maps to combo index 0, 1 or 2. Any other alignment value leaves the
                    // combo's earlier selection in place, because DisplayClear does not reset
                    // combos.
                    if (_editItem.sectionHeader.format.align == TemplateItemFormatText.Alignment.Left)
                    {
                        cbDetailsHeaderTextAlign.SelectedIndex = 0;
                    }
                    else if (_editItem.sectionHeader.format.align == TemplateItemFormatText.Alignment.Center)
                    {
                        cbDetailsHeaderTextAlign.SelectedIndex = 1;
                    }
                    else if (_editItem.sectionHeader.format.align == TemplateItemFormatText.Alignment.Right)
                    {
                        cbDetailsHeaderTextAlign.SelectedIndex = 2;
                    }
                    if (_editItem.sectionHeader.image.align == TemplateItemImage.AlignImage.Left)
                    {
                        cbDetailsHeaderImageAlign.SelectedIndex = 0;
                    }
                    else if (_editItem.sectionHeader.image.align == TemplateItemImage.AlignImage.Center)
                    {
                        cbDetailsHeaderImageAlign.SelectedIndex = 1;
                    }
                    else if (_editItem.sectionHeader.image.align == TemplateItemImage.AlignImage.Right)
                    {
                        cbDetailsHeaderImageAlign.SelectedIndex = 2;
                    }

                    // The preview is cleared first, and an image is loaded only when the template
                    // holds a non-empty byte array. AutoSize then sizes the preview box to the
                    // image.
                    pcDetailsHeaderImage.Image = null;
                    if (_editItem.sectionHeader.image != null && _editItem.sectionHeader.image.imageByteArray != null && _editItem.sectionHeader.image.imageByteArray.Length > 0)
                    {
                        pcDetailsHeaderImage.Image = _editItem.sectionHeader.image.ImageGet();
                        pcDetailsHeaderImage.SizeMode = PictureBoxSizeMode.AutoSize;
                    }

                    spDetailsHeaderImageHeight.Value = _editItem.sectionHeader.image.height;
                    spDetailsHeaderImageWidth.Value = _editItem.sectionHeader.image.width;
                }
                catch { }

                // Mirrors the header block for the footer section. It is kept separate so that an
                // out-of-range value or a missing part in the header does not leave the footer
                // unfilled.
                try
                {
                    txDetailsFooterTitle.Text = _editItem.sectionFooter.title;
                    this.toolTip1.SetToolTip(this.btDetailsFooterFontSet, LanguageTextGet("Font") + ":" + _editItem.sectionFooter.format.fontName + " " + LanguageTextGet("SizeDisplay") + ":" + _editItem.sectionFooter.format.fontSize);
                    spDetailsFooterMarginLeft.Value = _editItem.sectionFooter.format.margin.left;
                    spDetailsFooterMarginRight.Value = _editItem.sectionFooter.format.margin.right;
                    spDetailsFooterMarginTop.Value = _editItem.sectionFooter.format.margin.top;
                    spDetailsFooterMarginBottom.Value = _editItem.sectionFooter.format.margin.bottom;
                    ckDetailsFooterApplyExcel.Checked = _editItem.sectionFooter.applyExcel;
                    ckDetailsFooterApplyPdf.Checked = _editItem.sectionFooter.applyPdf;
                    ckDetailsFooterApplyFilterCriteria.Checked = _editItem.sectionFooter.applyFilterCritera;
                    if (_editItem.sectionFooter.format.align == TemplateItemFormatText.Alignment.Left)
                    {
                        cbDetailsFooterTextAlign.SelectedIndex = 0;
                    }
                    else if (_editItem.sectionFooter.format.align == TemplateItemFormatText.Alignment.Center)
                    {
                        cbDetailsFooterTextAlign.SelectedIndex = 1;
                    }
                    else if (_editItem.sectionFooter.format.align == TemplateItemFormatText.Alignment.Right)
                    {
                        cbDetailsFooterTextAlign.SelectedIndex = 2;
                    }
                    if (_editItem.sectionFooter.image.align == TemplateItemImage.AlignImage.Left)
                    {
                        cbDetailsFooterImageAlign.SelectedIndex = 0;
                    }
                    else if (_editItem.sectionFooter.image.align == TemplateItemImage.AlignImage.Center)
                    {
                        cbDetailsFooterImageAlign.SelectedIndex = 1;
                    }
                    else if (_editItem.sectionFooter.image.align == TemplateItemImage.AlignImage.Right)
                    {
                        cbDetailsFooterImageAlign.SelectedIndex = 2;
                    }

                    pcDetailsFooterImage.Image = null;
                    if (_editItem.sectionFooter.image != null && _editItem.sectionFooter.image.imageByteArray != null && _editItem.sectionFooter.image.imageByteArray.Length > 0)
                    {
                        pcDetailsFooterImage.Image = _editItem.sectionFooter.image.ImageGet();
                        pcDetailsFooterImage.SizeMode = PictureBoxSizeMode.AutoSize;
                    }

                    spDetailsFooterImageHeight.Value = _editItem.sectionFooter.image.height;
                    spDetailsFooterImageWidth.Value = _editItem.sectionFooter.image.width;
                }
                catch { }

                // The panel is editable unless the template is owner-locked and the user is
                // neither its last modifier nor an administrator. If a locked template was last
                // modified by "abc", user "ABC" may edit it, while a non-admin "XYZ" sees a
                // disabled panel.
                gpDetails.Enabled = true;
                if (_editItem.ownerLocked)
                {
                    gpDetails.Enabled = _currentUser.Equals(_editItem.modifiedBy, StringComparison.OrdinalIgnoreCase) || _isAdmin;
                }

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
        /// Redraws the selected row from _editItem after each edit. Sub-items 1 to 3 exist because
        /// DisplayRow and Display each add three sub-items per row. Nothing happens when no row is
        /// selected or no template is being edited.
        /// </summary>
        public void DisplayRowRefresh()
        {
            try
            {
                if (lvList.SelectedItems.Count <= 0 || _editItem == null)
                {
                    return;
                }
                // The color is reset to black first. Gray then marks a disabled template, and red
                // marks an enabled template whose code is empty.
                lvList.SelectedItems[0].ForeColor = System.Drawing.Color.Black;
                lvList.SelectedItems[0].Text = _editItem.code;
                lvList.SelectedItems[0].SubItems[1].Text = _editItem.description;
                lvList.SelectedItems[0].SubItems[2].Text = _editItem.scope;
                lvList.SelectedItems[0].SubItems[3].Text = _editItem.version.ToString(false);

                if (!_editItem.enabled)
                {
                    lvList.SelectedItems[0].ForeColor = System.Drawing.Color.Gray;
                }
                else if (_editItem.code.Length == 0)
                {
                    lvList.SelectedItems[0].ForeColor = System.Drawing.Color.Red;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Returns the key itself while no localization exists, so "Code" shows as "Code".
        /// </summary>
        private string LanguageTextGet(string text)
        {
            if (_localization == null)
            {
                return text;
            }
            return _localization.GetText(text);
        }

        /// <summary>
        /// Without a localization, the parameter is appended after one space:
        /// ("DataImportItemNumber", "3") gives "DataImportItemNumber 3". An empty p1 adds nothing,
        /// because " " trims to "". TrimStart also removes any leading spaces of p1.
        /// </summary>
        private string LanguageTextGet(string text, string p1)
        {
            if (_localization == null)
            {
                return text + (" " + p1).TrimStart();
            }
            return _localization.GetText(text, p1);
        }

        private void btDetailsClear_Click(object sender, EventArgs e)
        {
            _editItem = new TemplateItem();
            DisplayClear();
        }

        // Return FALSE if no permission or TRUE otherwise (has permission access)
        public bool PermssionsOK(string codeUnique)
        {
            // The error box title carries the template code, so the user can see which template
            // was refused.
            if (_accessDenied)
            {
                MessageBox.Show(LanguageTextGet("SecurityAccessDeniedToData"), LanguageTextGet("ApplicationPerm") + ": " + codeUnique, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Appends one row for a template, with code, description, scope and version, in the same
        /// layout Display builds. The Tag holds the template object itself, so selecting the row
        /// later edits that same object. A null template adds no row.
        /// </summary>
        public void DisplayRow(TemplateItem item)
        {
            if (item == null)
            {
                return;
            }
            ListViewItem lvi = lvList.Items.Add(item.code);
            lvi.ImageKey = "";
            lvi.SubItems.Add(item.description);
            lvi.SubItems.Add(item.scope);
            lvi.SubItems.Add(item.version.ToString(false));
            if (!item.enabled)
            {
                lvi.ForeColor = System.Drawing.Color.Gray;
            }
            lvi.Tag = item;
        }

        /// <summary>
        /// Starts editing the current _editItem. It records the code it had when editing began and
        /// takes a clone as the baseline, then binds the controls.
        /// </summary>
        public void DisplayRowEdit()
        {
            try
            {
                gpDetails.Enabled = !_accessDenied;
                _displayingItem = true;
                // This is set before the clone, so the baseline already contains it, and this
                // field alone never makes DisplayRowSave see a change.
                _editItem.orginalCodeUnique = _editItem.code;
                _editBeforeItem = _editItem.Clone();
                DisplayItem();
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
        /// Commits _editItem to the server and returns true only when a commit was attempted. It
        /// returns false, without a commit, while controls are being filled, when there is no
        /// template, when access is denied, when the code is blank after grooming, or when nothing
        /// differs from the baseline.
        /// </summary>
        private bool DisplayRowSave(bool forceSave)
        {
            try
            {
                if (_displayingItem)
                {
                    return false;
                }
                if (_editItem == null || _accessDenied)
                {
                    return false;
                }
                if (!PermssionsOK(_editItem.code))
                {
                    return false;
                }

                // A code that is empty once trimmed and stripped of invalid characters, such as "
                // ", is refused with a warning. The template is then neither stamped nor
                // committed.
                if (galrarix.Library.Strings.CodeGroomForInvalidChars(_editItem.code.Trim()).Length == 0)
                {
                    MessageBox.Show(LanguageTextGet("DataValueCannotBeLeftBlankIsMandatory"), LanguageTextGet("Code"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                // Comparing serialized forms detects a change in any serialized field, including
                // images and history, without comparing them one by one. Unchanged templates are
                // not committed.
                if (_editBeforeItem != null && _editBeforeItem.SerializeStringWrite().Equals(_editItem.SerializeStringWrite()))
                {
                    return false;
                }

                // The stamps are applied after the comparison, so they never count as a change by
                // themselves. modifiedBy becomes the current user, which makes that user the owner
                // for the owner lock.
                _editItem.version.lastModified = DateTime.UtcNow;
                _editItem.modifiedBy = _currentUser;

                string error;
                if (!_gateway.query.PublishTemplateCommit(_userSessionID, _serviceCode, _editItem, out error))
                {
                    galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, error);
                }
                // The new baseline includes the stamps just written, so the next save sees a
                // change only if the user edits again.
                _editBeforeItem = _editItem.Clone();

                return true;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        private bool RowDelete()
        {
            try
            {
                if (_editItem == null)
                {
                    return false;
                }

                if (MessageBox.Show(LanguageTextGet("DeleteItemConfirm") + "\r\n\r\n" + _editItem.code, LanguageTextGet("Delete"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return false;
                }

                string error;
                if (!_gateway.query.PublishTemplateDelete(_userSessionID, _serviceCode, _editItem.code, out error))
                {
                    galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, error);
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
        /// Opens the help topic for publish templates.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            try
            {
                galrarix.Library.Help.Execute(galrarix.Library.Help.Category.QueryPublish, "PublishTemplates", "");
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btRefresh_Click(object sender, EventArgs e)
        {
            Display();
        }

        /// <summary>
        /// Exports checked templates to a file. It fetches the list again from the server instead
        /// of using _list, so the file holds the server's copies. Templates with a blank code are
        /// not offered. Nothing is written if the user cancels either dialog or checks no template.
        /// </summary>
        private void btExport_Click(object sender, EventArgs e)
        {
            string error = "";

            try
            {
                TemplateList listAll = new TemplateList();
                if (!_gateway.query.PublishTemplatesListGet(_userSessionID, _serviceCode, out listAll, out error))
                {
                    galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, error);
                    return;
                }

                List<galrarix.Windows.Lookup.Item> items = new List<galrarix.Windows.Lookup.Item>();
                string icon = "Attribute";
                foreach (TemplateItem item in listAll.items)
                {
                    if (item.code.Trim().Length > 0)
                    {
                        // Each lookup entry shows "code: description" and carries the template in
                        // its tag, so the checked entries can be turned back into templates
                        // afterwards.
                        galrarix.Windows.Lookup.Item newItem = new galrarix.Windows.Lookup.Item(item.code, item.code + ": " + item.description, icon, item);
                        items.Add(newItem);
                    }
                }

                // Check-list mode lets several templates be picked. The choices are read back from
                // each Item's selected field after the dialog closes.
                galrarix.Windows.Lookup.List lookup = new galrarix.Windows.Lookup.List(LanguageTextGet("DataExportItems"), items, null, galrarix.Windows.Lookup.List.Mode.CheckList, this._localization);
                if (lookup.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                TemplateList list = new TemplateList();
                int count = 0;
                for (int ii = 0; ii < items.Count; ii++)
                {
                    if (items[ii].selected)
                    {
                        TemplateItem item = items[ii].tag as TemplateItem;
                        if (item != null)
                        {
                            list.Add(item);
                            count += 1;
                        }
                    }
                }
                if (count == 0)
                {
                    return;
                }

                saveFileDialog1.Title = LanguageTextGet("DataExportItems");
                // Suggests a default file name with the .ptmList extension, which the import
                // dialog filters on.
                saveFileDialog1.FileName = "PublishTemplates.ptmList";
                if (saveFileDialog1.ShowDialog() != DialogResult.OK)
                {
                    // Cancel button used.
                    return;
                }
                string fileName = saveFileDialog1.FileName;
                // An empty file name writes nothing.
                if (fileName.Length == 0) { return; }

                list.SerializeFileWrite(fileName);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Imports checked templates from a .ptmList file. The file is read, its templates with
        /// non-blank codes are offered in a check list, and each checked one is committed to the
        /// server unless its owner lock forbids it. A count is reported at the end, and the list is
        /// fully rebuilt.
        /// </summary>
        private void btImportFile_Click(object sender, EventArgs e)
        {
            string error = "";

            try
            {
                openFileDialog1.Title = LanguageTextGet("DataImportItems");
                openFileDialog1.FileName = "PublishTemplates.ptmList";
                openFileDialog1.Filter = this.Text + " (*.ptmList)|*.ptmList|" + LanguageTextGet("FilesAll") + " (*.*)|*.*";
                openFileDialog1.CheckFileExists = true;
                openFileDialog1.CheckPathExists = true;
                if (openFileDialog1.ShowDialog() != DialogResult.OK)
                {
                    // Cancel button used.
                    return;
                }

                string fileName = openFileDialog1.FileName;
                TemplateList list = new TemplateList();
                // SerializeFileRead returns the list read from the file. The empty list created
                // above only serves to make that call.
                list = list.SerializeFileRead(fileName);

                TemplateList listAll;
                if (!_gateway.query.PublishTemplatesListGet(_userSessionID, _serviceCode, out listAll, out error))
                {
                    galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, error);
                    return;
                }

                List<galrarix.Windows.Lookup.Item> items = new List<galrarix.Windows.Lookup.Item>();
                string icon = "Attribute";
                foreach (TemplateItem item in list.items)
                {
                    if (item.code.Trim().Length > 0)
                    {
                        galrarix.Windows.Lookup.Item newItem = new galrarix.Windows.Lookup.Item(item.code, item.code + ": " + item.description, icon, item);
                        items.Add(newItem);
                    }
                }

                galrarix.Windows.Lookup.List lookup = new galrarix.Windows.Lookup.List(LanguageTextGet("DataImport"), items, null, galrarix.Windows.Lookup.List.Mode.CheckList, this._localization);
                if (lookup.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                int count = 0;
                for (int ii = 0; ii < items.Count; ii++)
                {
                    if (items[ii].selected)
                    {
                        TemplateItem item = items[ii].tag as TemplateItem;
                        if (item != null)
                        {
                            // The same owner rule as DisplayItem, judged by the modifiedBy stored
                            // in the file. A locked template last modified by someone else is
                            // skipped with a message unless the user is an administrator.
                            if (item.ownerLocked &&
                                !_isAdmin &&
                                !_currentUser.Equals(item.modifiedBy, StringComparison.OrdinalIgnoreCase))
                            {
                                MessageBox.Show(LanguageTextGet("LockedByOwnerMessage") + "\r\n" + item.code, LanguageTextGet("DataImport"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                                continue;
                            }
                            // The error box appears only when the commit fails. Choosing Cancel
                            // there stops the remaining imports, while OK goes on to the next
                            // template.
                            if (!_gateway.query.PublishTemplateCommit(_userSessionID, _serviceCode, item, out error) && MessageBox.Show(error, "Error", MessageBoxButtons.OKCancel, MessageBoxIcon.Error) == DialogResult.Cancel)
                            {
                                break;
                            }
                            count += 1;
                        }
                    }
                }
                // The count is passed as a parameter, so with no localization the text reads
                // "DataImportItemNumber 2" for two templates.
                MessageBox.Show(LanguageTextGet("DataImportItemNumber", count.ToString()), LanguageTextGet("DataImportItems"), MessageBoxButtons.OK, MessageBoxIcon.Information);

                // Refresh the display from database.
                Display();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Creates a template, commits it at once, adds it to the local list and selects it.
        /// Pending edits of the current template are saved first. With no rows shown, that save is
        /// skipped.
        /// </summary>
        private void btSideNew_Click(object sender, EventArgs e)
        {
            try
            {
                if (_list == null)
                {
                    _list = new TemplateList();
                }

                if (lvList.Items.Count > 0)
                {
                    DisplayRowSave(false);
                }

                _editItem = new TemplateItem();
                // The code is "T" followed by MidZ applied with 0 and 4 to a new upper-case Guid
                // string. It is not compared with existing codes here.
                _editItem.code = "T" + galrarix.Library.Strings.MidZ(Guid.NewGuid().ToString().ToUpper(), 0, 4);
                // The header image starts left-aligned, so the header image alignment combo has a
                // value to show for it.
                _editItem.sectionHeader.image.align = TemplateItemImage.AlignImage.Left;
                _editItem.orginalCodeUnique = _editItem.code;
                _editItem.version.lastModified = DateTime.UtcNow;
                _editItem.modifiedBy = _currentUser;
                // A blank baseline makes the new template serialize differently from it (its code
                // alone differs), so the following save commits it to the server.
                _editBeforeItem = new TemplateItem();

                DisplayRowSave(true);

                // Added locally after the commit, so Display(false, true) can redraw without a
                // fetch. That redraw selects the new row, which saves again; nothing has changed
                // by then, so nothing is committed, and the row is bound.
                _list.items.Add(_editItem);
                DisplayRowEdit();

                Display(false, true);

                // Falls back to the first row when no row matched the new code.
                if (lvList.SelectedItems.Count == 0)
                {
                    lvList.Items[0].Selected = true;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Deletes one template after a permission check and a Yes answer. Only Yes proceeds; No
        /// and Cancel both leave the template in place. The template is removed from the local
        /// list, deleted on the server, and the list is fetched again.
        /// </summary>
        private void ItemDelete(TemplateItem item)
        {
            try
            {
                if (item == null)
                {
                    return;
                }
                if (!PermssionsOK(item.code))
                {
                    return;
                }

                if (MessageBox.Show(LanguageTextGet("DeleteItemCodeConfirm", item.code), LanguageTextGet("Delete"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return;
                }

                // The local removal happens before the server call. Display(true, false) below
                // fetches the list again anyway, so the rows end up matching the server.
                _list.items.Remove(item);
                string error;
                if (!_gateway.query.PublishTemplateDelete(_userSessionID, _serviceCode, item.code, out error))
                {
                    MessageBox.Show(error, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                // With _editItem null, any DisplayRowSave reached while the list is rebuilt
                // returns without committing the deleted template.
                _editItem = null;
                _editBeforeItem = null;
                DisplayClear();
                Display(true, false);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Saves pending edits of the current template first, then deletes the template of the
        /// single selected row.
        /// </summary>
        private void btSideDelete_Click(object sender, EventArgs e)
        {
            try
            {
                DisplayRowSave(false);
                if (lvList.Items.Count > 0 && lvList.SelectedItems.Count == 1)
                {
                    var item = lvList.SelectedItems[0].Tag as TemplateItem;
                    ItemDelete(item);
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            };
        }

        /// <summary>
        /// Pending edits are committed before the form closes. Closing by other means does not run
        /// this save.
        /// </summary>
        private void btClose_Click(object sender, EventArgs e)
        {
            DisplayRowSave(false);
            this.Close();
        }

        /// <summary>
        /// Duplicates the selected template under a new code and commits the copy. The description
        /// is suffixed with the translated copy label: "Sales" becomes "Sales - (DataCopy)" with no
        /// localization. Author and modifiedBy become the current user.
        /// </summary>
        private void btSideCopy_Click(object sender, EventArgs e)
        {
            try
            {
                DisplayRowSave(false);
                if (lvList.Items.Count > 0 && lvList.SelectedItems.Count == 1)
                {
                    TemplateItem item = (lvList.SelectedItems[0].Tag as TemplateItem).Clone();
                    item.code = "T" + galrarix.Library.Strings.MidZ(Guid.NewGuid().ToString().ToUpper(), 0, 4);
                    item.description += " - (" + LanguageTextGet("DataCopy") + ")";
                    item.orginalCodeUnique = item.code;
                    item.modifiedBy = _currentUser;
                    item.version.lastModified = DateTime.UtcNow;
                    item.author = _currentUser;

                    _list.items.Add(item);
                    _editItem = item;
                    // The baseline still holds the source template, and the copy's code differs
                    // from it, so this save commits the copy. DisplayRowEdit then takes the copy
                    // as the new baseline, and the redraw selects its row.
                    DisplayRowSave(true);
                    DisplayRowEdit();
                    Display(false, true);
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Commits pending edits before fetching again, so they are not lost when _list is
        /// replaced. No row is selected again afterwards.
        /// </summary>
        private void btSideRefresh_Click(object sender, EventArgs e)
        {
            DisplayRowSave(false);
            Display(true, false);
        }

        /// <summary>
        /// Stores the code with invalid characters removed. When grooming changed the text, it is
        /// written back to the box. That raises this handler again, and the second pass stops
        /// because the text is already groomed.
        /// </summary>
        private void txDetailsCode_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayingItem || _editItem == null) { return; }
                _editItem.code = galrarix.Library.Strings.CodeGroomForInvalidChars(txDetailsCode.Text);
                if (!_editItem.code.Equals(txDetailsCode.Text))
                {
                    txDetailsCode.Text = _editItem.code;
                }
            }
            catch
            {
            }
            return;
        }

        private void txDetailsDescription_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Each edit goes straight into the shared template. Nothing is sent to the server
                // until DisplayRowSave runs, when the selection moves or the form closes.
                if (_displayingItem || _editItem == null) { return; }
                _editItem.description = txDetailsDescription.Text;
                DisplayRowRefresh();
            }
            catch
            {
            }
            return;
        }

        private void txDetailsScope_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayingItem || _editItem == null) { return; }
                // The scope is stored trimmed, but the box is not rewritten, so it may show spaces
                // the template does not hold.
                _editItem.scope = txDetailsScope.Text.Trim();
                DisplayRowRefresh();
            }
            catch
            {
            }
            return;
        }

        private void ckDetailsOwnerLock_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayingItem || _editItem == null) { return; }
                // The panel is not disabled here. The lock takes effect the next time DisplayItem
                // binds this template, using the modifiedBy stamped at save.
                _editItem.ownerLocked = ckDetailsOwnerLock.Checked;
                DisplayRowRefresh();
            }
            catch
            {
            }
            return;
        }

        private void ckDetailsEnabled_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayingItem || _editItem == null) { return; }
                // Unchecking makes DisplayRowRefresh draw the row gray. Checking it again makes
                // the row black, or red if the code is empty.
                _editItem.enabled = ckDetailsEnabled.Checked;
                DisplayRowRefresh();
            }
            catch
            {
            }
            return;
        }

        /// <summary>
        /// Loads a header image from a file into the preview and hands it to the template's
        /// ImageSet. The file dialog filters PNG, JPG and GIF and starts in the user's Pictures
        /// folder. The button does nothing while no template is being edited.
        /// </summary>
        private void btDetailsHeaderImageLoad_Click(object sender, EventArgs e)
        {
            try
            {
                if (_displayingItem || _editItem == null) { return; }
                this.openFileDialog1.Title = gpDetailsHeader.Text;
                this.openFileDialog1.Filter = "Picture PNG|*.png|Picture JPG|*.jpg|Picture GIF|*.gif|" + LanguageTextGet("FilesAll") + "|*.*";
                this.openFileDialog1.FileName = "";
                this.openFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                if (this.openFileDialog1.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                pcDetailsHeaderImage.Image = Image.FromFile(this.openFileDialog1.FileName);
                pcDetailsHeaderImage.SizeMode = PictureBoxSizeMode.AutoSize;
                _editItem.sectionHeader.image.ImageSet(pcDetailsHeaderImage.Image);
                DisplayRowRefresh();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btDetailsHeaderImageClear_Click(object sender, EventArgs e)
        {
            try
            {
                // The preview is cleared even while no item is being edited, but the item's image
                // is cleared only when one is.
                pcDetailsHeaderImage.Image = null;
                if (_displayingItem || _editItem == null) { return; }
                _editItem.sectionHeader.image.ImageSet(null);
                DisplayRowRefresh();
            }
            catch
            {
            }
            return;
        }

        /// <summary>
        /// Margins arrive as NumericUpDown decimals limited by the designer to -1000 to 1000, and
        /// ValDecimal converts them for the template. A value of 12 sets the header's left margin
        /// to 12.
        /// </summary>
        private void spDetailsHeaderMarginLeft_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayingItem || _editItem == null) { return; }
                _editItem.sectionHeader.format.margin.left = galrarix.Library.Data.ValDecimal(spDetailsHeaderMarginLeft.Value);
                DisplayRowRefresh();
            }
            catch
            {
            }
            return;
        }

        private void spDetailsHeaderMarginTop_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayingItem || _editItem == null) { return; }
                _editItem.sectionHeader.format.margin.top = galrarix.Library.Data.ValDecimal(spDetailsHeaderMarginTop.Value);
                DisplayRowRefresh();
            }
            catch
            {
            }
            return;
        }

        private void spDetailsHeaderMarginRight_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayingItem || _editItem == null) { return; }
                _editItem.sectionHeader.format.margin.right = galrarix.Library.Data.ValDecimal(spDetailsHeaderMarginRight.Value);
                DisplayRowRefresh();
            }
            catch
            {
            }
            return;
        }

        private void spDetailsHeaderMarginBottom_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayingItem || _editItem == null) { return; }
                _editItem.sectionHeader.format.margin.bottom = galrarix.Library.Data.ValDecimal(spDetailsHeaderMarginBottom.Value);
                DisplayRowRefresh();
            }
            catch
            {
            }
            return;
        }

        /// <summary>
        /// The title is stored as typed, without trimming, unlike the scope.
        /// </summary>
        private void txDetailsHeaderTitle_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayingItem || _editItem == null) { return; }
                _editItem.sectionHeader.title = txDetailsHeaderTitle.Text;
                DisplayRowRefresh();
            }
            catch
            {
            }
            return;
        }

        /// <summary>
        /// Sets whether the header is applied to Excel output.
        /// </summary>
        private void ckDetailsHeaderApplyExcel_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayingItem || _editItem == null) { return; }
                _editItem.sectionHeader.applyExcel = ckDetailsHeaderApplyExcel.Checked;
                DisplayRowRefresh();
            }
            catch
            {
            }
            return;
        }

        /// <summary>
        /// Sets whether the header is applied to PDF output.
        /// </summary>
        private void ckDetailsHeaderApplyPdf_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayingItem || _editItem == null) { return; }
                _editItem.sectionHeader.applyPdf = ckDetailsHeaderApplyPdf.Checked;
                DisplayRowRefresh();
            }
            catch
            {
            }
            return;
        }

        /// <summary>
        /// Index 0, 1 and 2 map to Left, Center and Right, following the item order set in the
        /// Shown handler. Index -1 (no selection) leaves the stored alignment unchanged but still
        /// refreshes the row.
        /// </summary>
        private void cbDetailsHeaderTextAlign_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayingItem || _editItem == null) { return; }
                if (cbDetailsHeaderTextAlign.SelectedIndex == 0)
                {
                    _editItem.sectionHeader.format.align = TemplateItemFormatText.Alignment.Left;
                }
                else if (cbDetailsHeaderTextAlign.SelectedIndex == 1)
                {
                    _editItem.sectionHeader.format.align = TemplateItemFormatText.Alignment.Center;
                }
                else if (cbDetailsHeaderTextAlign.SelectedIndex == 2)
                {
                    _editItem.sectionHeader.format.align = TemplateItemFormatText.Alignment.Right;
                }
                DisplayRowRefresh();
            }
            catch
            {
            }
            return;
        }

        /// <summary>
        /// Same index mapping as the text alignment, applied to the header image.
        /// </summary>
        private void cbDetailsHeaderImageAlign_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayingItem || _editItem == null) { return; }
                if (cbDetailsHeaderImageAlign.SelectedIndex == 0)
                {
                    _editItem.sectionHeader.image.align = TemplateItemImage.AlignImage.Left;
                }
                else if (cbDetailsHeaderImageAlign.SelectedIndex == 1)
                {
                    _editItem.sectionHeader.image.align = TemplateItemImage.AlignImage.Center;
                }
                else if (cbDetailsHeaderImageAlign.SelectedIndex == 2)
                {
                    _editItem.sectionHeader.image.align = TemplateItemImage.AlignImage.Right;
                }
                DisplayRowRefresh();
            }
            catch
            {
            }
            return;
        }

        /// <summary>
        /// Stores the footer title as typed, like the header title.
        /// </summary>
        private void txDetailsFooterTitle_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayingItem || _editItem == null) { return; }
                _editItem.sectionFooter.title = txDetailsFooterTitle.Text;
                DisplayRowRefresh();
            }
            catch
            {
            }
            return;
        }

        private void btDetailsFooterFontReset_Click(object sender, EventArgs e)
        {
        }

        private void btDetailsHeaderFontReset_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Footer counterpart of the header text alignment handler, with the same index mapping.
        /// </summary>
        private void cbDetailsFooterTextAlign_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayingItem || _editItem == null) { return; }
                if (cbDetailsFooterTextAlign.SelectedIndex == 0)
                {
                    _editItem.sectionFooter.format.align = TemplateItemFormatText.Alignment.Left;
                }
                else if (cbDetailsFooterTextAlign.SelectedIndex == 1)
                {
                    _editItem.sectionFooter.format.align = TemplateItemFormatText.Alignment.Center;
                }
                else if (cbDetailsFooterTextAlign.SelectedIndex == 2)
                {
                    _editItem.sectionFooter.format.align = TemplateItemFormatText.Alignment.Right;
                }
                DisplayRowRefresh();
            }
            catch
            {
            }
            return;
        }

        /// <summary>
        /// Sets whether the footer is applied to Excel output.
        /// </summary>
        private void ckDetailsFooterApplyExcel_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayingItem || _editItem == null) { return; }
                _editItem.sectionFooter.applyExcel = ckDetailsFooterApplyExcel.Checked;
                DisplayRowRefresh();
            }
            catch
            {
            }
            return;
        }

        /// <summary>
        /// Sets whether the footer is applied to PDF output.
        /// </summary>
        private void ckDetailsFooterApplyPdf_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayingItem || _editItem == null) { return; }
                _editItem.sectionFooter.applyPdf = ckDetailsFooterApplyPdf.Checked;
                DisplayRowRefresh();
            }
            catch
            {
            }
            return;
        }

        /// <summary>
        /// Footer margins follow the same -1000 to 1000 range and conversion as the header margins.
        /// </summary>
        private void spDetailsFooterMarginLeft_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayingItem || _editItem == null) { return; }
                _editItem.sectionFooter.format.margin.left = galrarix.Library.Data.ValDecimal(spDetailsFooterMarginLeft.Value);
                DisplayRowRefresh();
            }
            catch
            {
            }
            return;
        }

        private void spDetailsFooterMarginTop_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayingItem || _editItem == null) { return; }
                _editItem.sectionFooter.format.margin.top = galrarix.Library.Data.ValDecimal(spDetailsFooterMarginTop.Value);
                DisplayRowRefresh();
            }
            catch
            {
            }
            return;
        }

        private void spDetailsFooterMarginRight_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayingItem || _editItem == null) { return; }
                _editItem.sectionFooter.format.margin.right = galrarix.Library.Data.ValDecimal(spDetailsFooterMarginRight.Value);
                DisplayRowRefresh();
            }
            catch
            {
            }
            return;
        }

        private void spDetailsFooterMarginBottom_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayingItem || _editItem == null) { return; }
                _editItem.sectionFooter.format.margin.bottom = galrarix.Library.Data.ValDecimal(spDetailsFooterMarginBottom.Value);
                DisplayRowRefresh();
            }
            catch
            {
            }
            return;
        }

        /// <summary>
        /// Footer counterpart of the header image load. The dialog title is taken from the footer
        /// group's translated text.
        /// </summary>
        private void btDetailsFooterImageLoad_Click(object sender, EventArgs e)
        {
            try
            {
                if (_displayingItem || _editItem == null) { return; }
                this.openFileDialog1.Title = gpDetailsFooter.Text;
                this.openFileDialog1.Filter = "Picture PNG|*.png|Picture JPG|*.jpg|Picture GIF|*.gif|" + LanguageTextGet("FilesAll") + "|*.*";
                this.openFileDialog1.FileName = "";
                this.openFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                if (this.openFileDialog1.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                pcDetailsFooterImage.Image = Image.FromFile(this.openFileDialog1.FileName);
                pcDetailsFooterImage.SizeMode = PictureBoxSizeMode.AutoSize;
                _editItem.sectionFooter.image.ImageSet(pcDetailsFooterImage.Image);
                DisplayRowRefresh();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Like the header clear, the preview empties even with no template being edited, but
        /// ImageSet(null) runs only while one is.
        /// </summary>
        private void btDetailsFooterImageClear_Click(object sender, EventArgs e)
        {
            try
            {
                pcDetailsFooterImage.Image = null;
                if (_displayingItem || _editItem == null) { return; }
                _editItem.sectionFooter.image.ImageSet(null);
                DisplayRowRefresh();
            }
            catch
            {
            }
            return;
        }

        /// <summary>
        /// Wired by the designer to the footer image alignment combo. It uses the same index
        /// mapping as the header combos.
        /// </summary>
        private void comboBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayingItem || _editItem == null) { return; }
                if (cbDetailsFooterImageAlign.SelectedIndex == 0)
                {
                    _editItem.sectionFooter.image.align = TemplateItemImage.AlignImage.Left;
                }
                else if (cbDetailsFooterImageAlign.SelectedIndex == 1)
                {
                    _editItem.sectionFooter.image.align = TemplateItemImage.AlignImage.Center;
                }
                else if (cbDetailsFooterImageAlign.SelectedIndex == 2)
                {
                    _editItem.sectionFooter.image.align = TemplateItemImage.AlignImage.Right;
                }
                DisplayRowRefresh();
            }
            catch
            {
            }
            return;
        }

        /// <summary>
        /// The box allows at most four characters, and ValInt turns the text into the major number.
        /// The row's version column is redrawn from the template after each keystroke.
        /// </summary>
        private void txDetailsVersionMajor_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayingItem || _editItem == null) { return; }
                _editItem.version.major = galrarix.Library.Data.ValInt(txDetailsVersionMajor.Text);
                DisplayRowRefresh();
            }
            catch
            {
            }
            return;
        }

        /// <summary>
        /// Same as the major box, for the minor number.
        /// </summary>
        private void txDetailsVersionMinor_TextChanged(object sender, EventArgs e)
        {
            if (_displayingItem || _editItem == null) { return; }
            _editItem.version.minor = galrarix.Library.Data.ValInt(txDetailsVersionMinor.Text);
            DisplayRowRefresh();
            return;
        }

        private void txDetailsVersionRev_TextChanged(object sender, EventArgs e)
        {
            if (_displayingItem || _editItem == null) { return; }
            // The box labelled Revision is stored in version.build, the third part of the version.
            _editItem.version.build = galrarix.Library.Data.ValInt(txDetailsVersionRev.Text);
            DisplayRowRefresh();
        }

        /// <summary>
        /// Edits the template's history in a text dialog and replaces it only on OK. The row is not
        /// redrawn, but the changed history alters the serialized form, so the next DisplayRowSave
        /// commits it.
        /// </summary>
        private void btDetailsHistory_Click(object sender, EventArgs e)
        {
            try
            {
                galrarix.Windows.Misc.EditText dialog = new galrarix.Windows.Misc.EditText(LanguageTextGet("History"), _editItem.history, _localization);
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    _editItem.history = dialog.GetBuffer();
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Opens the font dialog on the header's stored font, size and HTML color, and stores the
        /// user's choice back into the header format. The tooltip is updated to show the new font
        /// and size.
        /// </summary>
        private void btDetailsHeaderFontSet_Click(object sender, EventArgs e)
        {
            try
            {
                TemplateItemFormatText format = _editItem.sectionHeader.format;

                string fontName = format.fontName;
                // Unset values get defaults: an empty font name becomes a default font, a size of
                // 3 or less becomes 12, and an unreadable color stays black.
                if (fontName.Length == 0) { fontName = "Arial"; }
                float fontSizePoints = format.fontSize;
                if (fontSizePoints <= 3) { fontSizePoints = 12; }
                System.Drawing.Color fontColor = System.Drawing.Color.Black;
                if (format.foreColor.Length > 0)
                {
                    try { fontColor = ColorTranslator.FromHtml(format.foreColor); } catch { }
                }

                Font font = new Font(fontName, fontSizePoints);
                this.fontDialog1.Color = fontColor;
                this.fontDialog1.Font = font;
                this.fontDialog1.ShowColor = true;
                if (this.fontDialog1.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                format.fontName = fontDialog1.Font.Name;
                format.fontSize = fontDialog1.Font.Size;
                // Sizes outside 3 up to but not including 100 are stored as 0. Choosing 150 stores
                // 0, while choosing 10 stores 10.
                if (format.fontSize < 3 || format.fontSize >= 100)
                {
                    format.fontSize = 0;
                }
                // The color is stored as an HTML color string, which the opening lines read back
                // with FromHtml.
                try { format.foreColor = ColorTranslator.ToHtml(this.fontDialog1.Color); } catch { }
                this.toolTip1.SetToolTip(this.btDetailsHeaderFontSet, LanguageTextGet("Font") + ":" + format.fontName + " " + LanguageTextGet("SizeDisplay") + ":" + format.fontSize);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Image height comes from the designer's 0 to 9000 spinner, which its tooltip gives in
        /// millimeters, with zero for automatic sizing.
        /// </summary>
        private void spDetailsHeaderImageHeight_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayingItem || _editItem == null) { return; }
                _editItem.sectionHeader.image.height = galrarix.Library.Data.ValDecimal(spDetailsHeaderImageHeight.Value);
                DisplayRowRefresh();
            }
            catch
            {
            }
            return;
        }

        /// <summary>
        /// Image width follows the same range and zero rule as the height.
        /// </summary>
        private void spDetailsHeaderImageWidth_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayingItem || _editItem == null) { return; }
                _editItem.sectionHeader.image.width = galrarix.Library.Data.ValDecimal(spDetailsHeaderImageWidth.Value);
                DisplayRowRefresh();
            }
            catch
            {
            }
            return;
        }

        /// <summary>
        /// Footer image height, under the same range and zero rule as the header's.
        /// </summary>
        private void spDetailsFooterImageHeight_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayingItem || _editItem == null) { return; }
                _editItem.sectionFooter.image.height = galrarix.Library.Data.ValDecimal(spDetailsFooterImageHeight.Value);
                DisplayRowRefresh();
            }
            catch
            {
            }
            return;
        }

        /// <summary>
        /// Footer image width, under the same range and zero rule as the header's.
        /// </summary>
        private void spDetailsFooterImageWidth_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayingItem || _editItem == null) { return; }
                _editItem.sectionFooter.image.width = galrarix.Library.Data.ValDecimal(spDetailsFooterImageWidth.Value);
                DisplayRowRefresh();
            }
            catch
            {
            }
            return;
        }

        /// <summary>
        /// Sets whether the header shows the filter criteria. The designer tooltip places them in
        /// the title description area of the report.
        /// </summary>
        private void ckDetailsHeaderApplyFilterCriteria_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayingItem || _editItem == null) { return; }
                _editItem.sectionHeader.applyFilterCritera = ckDetailsHeaderApplyFilterCriteria.Checked;
                DisplayRowRefresh();
            }
            catch
            {
            }
            return;
        }

        /// <summary>
        /// Sets whether the footer shows the filter criteria, under the same tooltip wording as the
        /// header flag.
        /// </summary>
        private void ckDetailsFooterApplyFilterCriteria_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayingItem || _editItem == null) { return; }
                _editItem.sectionFooter.applyFilterCritera = ckDetailsFooterApplyFilterCriteria.Checked;
                DisplayRowRefresh();
            }
            catch
            {
            }
            return;
        }
    }
}
