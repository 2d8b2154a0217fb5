/*
 * Edits the resource list of one publisher item in a Windows Forms dialog. The top list shows each
 * resource, and the details panel below edits the selected one. Selecting a row loads its
 * ResourceItem from the row Tag into _pubResourceItem and the row into _ItemView. Each change
 * handler then writes its control back into that same item object and redraws the row through
 * DisplayRow. While DisplayDetails or DisplayClear fill the controls, they raise _displayMode so
 * those handlers do nothing. DisplayResourceLink builds the import tag and the download URLs from
 * a base URL that it looks up once through the gateway.
 */
using System;
using System.Windows.Forms;
using galrarix.Library;
using galrarix.Windows.Library;
using System.ServiceModel;
using galrarix.Gateway;
using galrarix.Types;
using galrarix.Debug;
using galrarix.DataProvider;
using System.ServiceModel.Channels;
using galrarix.Query.Publish;
using galrarix.Query.Library;

namespace galrarix.Windows.Query
    {
    /// <summary>
    /// The caller passes in the publisher item, and the form changes that item's resources list
    /// directly. Closing with Cancel does not undo edits already made, because nothing in the form
    /// restores the earlier items.
    /// </summary>
    public class PublisherResources : System.Windows.Forms.Form
    {

        #region Parameters
        /// <summary>
        /// Read at Load for the server languages, and in DisplayResourceLink to find the service
        /// target and its external REST URL.
        /// </summary>
        public Main _gateway = null;
        public Guid _userSessionID;
        /// <summary>
        /// Key passed to _gateway.getTarget to pick which remote entry supplies the base URL for
        /// the links.
        /// </summary>
        public string _serviceCode = "";
        /// <summary>
        /// Reset in the finally blocks of DisplayClear and DisplayDetails, so an exception while
        /// filling the controls cannot leave every edit handler switched off.
        /// </summary>
        public bool _displayMode;
        /// <summary>
        /// When this is null, LanguageTextGet returns the key itself. Resources_Load always
        /// replaces it with an instance built from the server languages.
        /// </summary>
        private Localization _localization;

        /// <summary>
        /// The row of the selected resource, or null when nothing is selected. Handlers use it both
        /// as the row to redraw and as the sign that an item is open for editing.
        /// </summary>
        public ListViewItem _ItemView = null;
        /// <summary>
        /// Base folder passed to import, export and Sync, and stripped from picked paths. It is
        /// empty by default, and then picked paths are kept whole.
        /// </summary>
        public string _folderDefault = "";
        public galrarix.Query.Publish.Item _publisherItem;
        /// <summary>
        /// The selection handler does not clear this when the selection empties, so the edit
        /// handlers also test _ItemView before writing.
        /// </summary>
        public galrarix.Query.Publish.ResourceItem _pubResourceItem;
        /// <summary>
        /// Stays empty until DisplayResourceLink first resolves it. It is never reset, so every
        /// later link on this form uses the same base.
        /// </summary>
        public string _restServiceURL = "";
        /// <summary>
        /// Set only by the constructor. At Load it shows the Cancel button and relabels the OK
        /// button.
        /// </summary>
        public bool _lookupMode = false;
        private bool _displayDone = false;
        #endregion
        #region Windows Constructor
        /// <summary>
        /// Only stores its arguments after the designer build. The list is built at Load, so public
        /// fields such as _folderDefault can still be set between construction and showing the
        /// form.
        /// </summary>
        public PublisherResources(Main gateway, Guid userSessionID, string serviceCode, galrarix.Query.Publish.Item publisherItem, Localization localization, Boolean lookupMode) : base()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            _userSessionID = userSessionID;
            _gateway = gateway;
            _serviceCode = serviceCode;
            _publisherItem = publisherItem;
            _localization = localization;
            _lookupMode = lookupMode;
        }
        #endregion

        /// <summary>
        /// Looks up a translated text by key. Without a Localization, the key itself is shown, so a
        /// row's deploy column would read "Deploy".
        /// </summary>
        string LanguageTextGet(string text)
        {
            if (_localization == null) { return text; }
            return _localization.GetText(text);
        }
        /// <summary>
        /// The one-parameter form is used for the delete prompt, where p1 is the resource code.
        /// </summary>
        string LanguageTextGet(string text, string p1)
        {
            // Without localization the key is returned with p1 appended. When p1 is empty the trim
            // leaves the key unchanged.
            if (_localization == null) { return text + (" " + p1).TrimStart(); }
            return _localization.GetText(text, p1);
        }

        /// <summary>
        /// Sets up images, translation and the lookup-mode buttons, then builds the list. Errors in
        /// that block are logged and the form still opens. The icon is set in its own try, so it
        /// runs even after the first block fails, and any failure of its own is ignored.
        /// </summary>
        private void Resources_Load(object sender, System.EventArgs e)
        {
            try
            {
                // The shared image list is filled before any ImageKey is assigned, here or in
                // DisplayRow, so the keys resolve.
                galrarix.Windows.Library.ImageList.Load(imageListMain);
                this.lvDetails.SmallImageList = imageListMain;

                // This replaces the Localization passed to the constructor, so every text lookup
                // after Load uses the instance built from the server languages.
                _localization = new Localization(_gateway.server.languages.LocalizationCreate());
                _localization.TranslateWinForm(this, this.toolTip1);

                btResourceNew.ImageList = imageListMain;
                btResourceNew.ImageKey = "New";
                btResourceDelete.ImageList = imageListMain;
                btResourceDelete.ImageKey = "Delete";
                this.btActionWritebackFileStatusLookup2.ImageList = imageListMain;
                this.btActionWritebackFileStatusLookup2.ImageKey = "FolderOpen";
                // The browse button shows only its image, so the designer text "..." is cleared.
                btActionWritebackFileStatusLookup2.Text = "";

                if (_lookupMode)
                {
                    // In lookup mode the button reads OK instead of the designer text "&Close".
                    btOK.Text = LanguageTextGet("ButtonOK");
                    btCancel.Visible = true;
                }
                else
                {
                    btCancel.Visible = false;
                }

                // An empty code rebuilds the rows with nothing selected, so the details boxes stay
                // empty until a row is picked.
                DisplayList("");

            }
            catch (Exception ex)
            {
                // The log source is the form's full type name plus the method name, for example
                // "galrarix.Windows.Query.PublisherResources.Resources_Load".
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
            try
            {
                this.Icon = galrarix.Library.Icons.GetIcon("Document2");
            }
            catch
            {
            }

        }

        /// <summary>
        /// Rewrites every cell of a row from the item. Tag keeps the item so the selection handler
        /// can read it back.
        /// </summary>
        private void DisplayRow(ResourceItem i, ListViewItem row)
        {
            // Cells are added after Text in the column order that DisplayList builds: status,
            // description, path, size, deploy and last modified.
            row.SubItems.Clear();
            row.Text = i.code;
            row.SubItems.Add(i.status);
            row.SubItems.Add(i.description);

            // A text resource shows the word "Text" in the path column and leaves the deploy
            // column blank.
            if (i.IsCategoryText())
            {
                row.ImageKey = "VisualStudio";
                row.SubItems.Add(LanguageTextGet("Text"));
                // N0 groups thousands with no decimals, so 1234567 bytes shows as 1,234,567 under
                // an English culture.
                row.SubItems.Add(i.fileSize.ToString("N0"));
                row.SubItems.Add("");
                // The item keeps the time in UTC, and the row shows it in local time.
                row.SubItems.Add(galrarix.Library.Strings.FormatObject(i.fileLastModifiedUTC.ToLocalTime()));

            }
            else
            {
                // The path is shown exactly as stored, which the path handler trims and which the
                // browse button makes relative to _folderDefault.
                row.SubItems.Add(i.path);
                row.SubItems.Add(i.fileSize.ToString("N0"));
                if (i.deploy)
                {
                    row.ForeColor = System.Drawing.Color.DarkBlue;
                    row.SubItems.Add(LanguageTextGet("Deploy"));
                }
                else
                {
                    row.SubItems.Add("");
                }
                row.SubItems.Add(galrarix.Library.Strings.FormatObject(i.fileLastModifiedUTC.ToLocalTime()));

                // Icon precedence: grey when the code or path is blank, else yellow for zero size,
                // else blue when the file is missing, else the default. A non-empty status
                // overrides all of these with red.
                row.ImageKey = "RadioOptionOn";
                if (i.code.Trim().Length == 0 || i.path.Trim().Length == 0) { row.ImageKey = "StatusGrey"; }
                else if (i.fileSize == 0) { row.ImageKey = "StatusYellow"; }
                else if (!i.fileExists) { row.ImageKey = "StatusBlue"; }
                if (i.status.Length > 0) { row.ImageKey = "StatusRed"; }
            }
            row.Tag = i;

        }

        /// <summary>
        /// Used when the selection becomes empty. It resets only code, description, path and
        /// deploy, and leaves the enabled state of gpDetails unchanged.
        /// </summary>
        private void DisplayClear()
        {
            try
            {
                // The flag stops the change handlers from writing back to the item while the
                // controls are being cleared.
                _displayMode = true;

                txDetailsCode.Text = "";
                txDetailsDescription.Text = "";
                txDetailsPath.Text = "";
                ckDetailsDeploy.Checked = false;

            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                _displayMode = false;
            }

        }

        /// <summary>
        /// Fills every detail control from _pubResourceItem, which must be set. A null item throws
        /// at the first read, the error is logged, and the panel is still enabled by the finally
        /// block.
        /// </summary>
        private void DisplayDetails()
        {
            try
            {
                // While this flag is set, every TextChanged and CheckedChanged handler returns at
                // once. Filling the controls therefore never writes back into _pubResourceItem or
                // redraws the row.
                _displayMode = true;

                txDetailsCode.Text = _pubResourceItem.code;
                // The ".." placeholders are replaced by DisplayResourceLink at the end of this
                // method.
                this.lbDetailLink.Text = "..";
                this.lbDetailLinkUrl.Text = "..";
                txDetailsDescription.Text = _pubResourceItem.description;

                if (_pubResourceItem.IsCategoryText())
                {
                    // The content goes through GroomCrLfForTextBox before display, as the pop-out
                    // editor's result does.
                    txDetailsTextContent.Text = galrarix.Library.Strings.GroomCrLfForTextBox(_pubResourceItem.GetStringContent());
                    txDetailsPath.Text = "";
                    ckDetailsDeploy.Checked = false;
                    // Setting the radio button raises CheckedChanged, which the flag suppresses.
                    // DisplayCategoryDetails is then called explicitly below.
                    opDetailCatgoryText.Checked = true;
                }
                else
                {
                    // Both radio buttons sit directly in gpDetails, so checking one unchecks the
                    // other.
                    opDetailCatgoryFile.Checked = true;
                    txDetailsPath.Text = _pubResourceItem.path;
                    ckDetailsDeploy.Checked = _pubResourceItem.deploy;
                    txDetailsTextContent.Text = "";
                }
                // This also writes the category back to the item from the radio buttons, so the
                // item's category always follows what is displayed.
                DisplayCategoryDetails();
                // gpVersion is hidden by the designer, and nothing here shows it. These boxes are
                // filled and stored even though they are not visible.
                txVersionMajor.Text = _pubResourceItem.version.major.ToString();
                txVersionMinor.Text = _pubResourceItem.version.minor.ToString();
                txVersionRev.Text = _pubResourceItem.version.build.ToString();

                // The sub-folder field is editable only for deployed files, because only the
                // deploy link uses it.
                this.lbDetailsDeploySubFolders.Enabled = ckDetailsDeploy.Checked;
                txDetailsDeploySubFolders.Enabled = ckDetailsDeploy.Checked;
                this.txDetailsDeploySubFolders.Text = _pubResourceItem.subFolder;

                // Called last so that the links read the path and sub-folder boxes already filled
                // above.
                DisplayResourceLink();


            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                _displayMode = false;
                // This is in finally so the details panel is enabled even when filling the
                // controls throws.
                gpDetails.Enabled = true;
            }

        }

        #region Form Navigation
        private void btHelp_Click(object sender, System.EventArgs e)
        {
            // Opens the help topic for this form under the publish category.
            galrarix.Library.Help.Execute(galrarix.Library.Help.Category.QueryPublish, "publisherResources");
        }

        private void Resources_Shown(object sender, System.EventArgs e)
        {
            // The DPI correction runs on the first Shown event only. Running it again would scale
            // the controls a second time.
            if (_displayDone) { return; }
            _displayDone = true;
            DpiScaling.WindowsDPIScaleFix(this, btOK, gpDetails);
        }
        #endregion

        /// <summary>
        /// Close runs before DialogResult is set, so the result is assigned while the form is
        /// already closing.
        /// </summary>
        private void btOK_Click(object sender, System.EventArgs e)
        {
            try {
                Application.DoEvents();
                this.Close();
                DialogResult = DialogResult.OK;
                }
            catch (Exception ex)         {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void lvDetails_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                // DoEvents lets pending UI messages run before the details are rebuilt.
                Application.DoEvents();
                // _ItemView is cleared first, so with no selection every edit handler sees null
                // and ignores input.
                _ItemView = null;

                // MultiSelect is off, so at most one row is selected and index 0 is that row.
                if (lvDetails.SelectedItems.Count >= 1)
                {
                    // The item comes from the row Tag that DisplayRow set, not from a position in
                    // the list.
                    _pubResourceItem = lvDetails.SelectedItems[0].Tag as galrarix.Query.Publish.ResourceItem;
                    _ItemView = lvDetails.SelectedItems[0];
                    DisplayDetails();
                    gpDetails.Enabled = true;

                }
                else
                {
                    // Only the boxes are emptied here. The item in _pubResourceItem stays
                    // referenced, and gpDetails keeps its enabled state.
                    DisplayClear();

                }
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        #region List Management
        /// <summary>
        /// Rebuilds the columns and rows from the publisher item, then reselects the row whose code
        /// equals currentCode. A null or empty code selects nothing.
        /// </summary>
        private void DisplayList(string currentCode)
        {

            try
            {
                Application.DoEvents();
                // Without a publisher item, the designer's list is left as it is, including its
                // sample row "test".
                if (_publisherItem == null) { return; }

                // The sorter is removed so rows keep the order of the sorted resource list, not a
                // view sort.
                lvDetails.ListViewItemSorter = null;
                lvDetails.Items.Clear();
                // Clearing the columns replaces the three designer columns with the seven that
                // DisplayRow fills.
                lvDetails.Columns.Clear();

                // The arguments are the column key, the translated header and a width in pixels,
                // such as 160 for the code column.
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

                DpiScaling.ResizeListViewColumns(this, lvDetails);

                ListViewItem showItem = null;
                // A missing list is created here, so the sort and loop below never see null.
                if (_publisherItem.resources == null) { _publisherItem.resources = new galrarix.Query.Publish.ResourceList(); }
                // The sort is done in place, so the item's own resource list is reordered too, not
                // just the view.
                _publisherItem.resources.items.Sort();

                foreach (galrarix.Query.Publish.ResourceItem i in _publisherItem.resources.items)
                {
                    // DisplayRow overwrites the text passed to Add and then sets the other cells.
                    ListViewItem row = lvDetails.Items.Add(i.code);
                    DisplayRow(i, row);
                    // The match is exact and case-sensitive. If two resources share a code, the
                    // last one in sorted order becomes the selected row.
                    if (currentCode!=null && currentCode.Length > 0 && currentCode.Equals(i.code))
                    {
                        showItem = row;
                    }
                }

                // Selecting the row raises SelectedIndexChanged, which loads the details panel for
                // it.
                if (showItem != null) { showItem.Selected = true; }
            }
            catch (Exception ex)
            {
                // The cursor is reset so a failure part way through does not leave a busy cursor.
                this.Cursor = Cursors.Default;
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Adds a blank resource with a generated code to the publisher item and then selects it.
        /// </summary>
        private void btResourceNew_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (_publisherItem == null) { return; }
                // A missing resource list is created here, so the Add below has a target.
                if (_publisherItem.resources == null){_publisherItem.resources = new galrarix.Query.Publish.ResourceList(); }
                Application.DoEvents();
                _pubResourceItem = new galrarix.Query.Publish.ResourceItem();
                // The code uses a 12-hour clock to hundredths. At 14:05:09.37 it becomes
                // "RS02050937", and the same time twelve hours apart gives the same code. Nothing
                // here checks for duplicates.
                _pubResourceItem.code = "RS" + System.DateTime.Now.ToString("hhmmssff");
                _publisherItem.resources.items.Add(_pubResourceItem);
                // The panel is enabled ahead of the rebuild, and the reselect in DisplayList loads
                // the new item into it.
                gpDetails.Enabled = true;
                // Passing the new code reselects the new row, which loads it into the details
                // panel.
                DisplayList(_pubResourceItem.code);

            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }

         }

        /// <summary>
        /// Deletes the current _pubResourceItem from the publisher's list after the user confirms.
        /// </summary>
        private void btResourceDelete_Click(object sender, System.EventArgs e)
        {
            try 
            {
            // With an empty list there is nothing to delete.
            if (lvDetails.Items.Count <= 0) { return; }
            if (_pubResourceItem == null) { return; }

            Application.DoEvents();
            // The prompt is the translated key with the code as its parameter. The caption joins
            // code and description, for example "RS02050937: Logo".
            DialogResult rtn = MessageBox.Show(LanguageTextGet("DeleteItemCodeConfirm", _pubResourceItem.code), _pubResourceItem.code + ": " + _pubResourceItem.description, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            // Both No and Cancel leave the list unchanged.
            if (rtn != DialogResult.Yes) {return; }
            // Remove is given the same object that was taken from the row Tag or created by the
            // New button.
            _publisherItem.resources.items.Remove(_pubResourceItem);
            // A null code rebuilds the list with no row selected.
            DisplayList(null);
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Builds the two reference texts for the selected item: the import tag and the download
        /// URL. A deployed file instead gets a custom-folder URL in the tag label.
        /// </summary>
        private void DisplayResourceLink()
        {
            // A failed lookup is swallowed, so the links below are still built, possibly on an
            // empty base.
            try
            {
                // The base URL is resolved once and cached in _restServiceURL. Later calls reuse
                // it.
                if (_restServiceURL.Length == 0)
                {
                    // getTarget gives an index into coreRemote.items for the service code.
                    int targetService = _gateway.getTarget(_serviceCode);
                    // -1 and -99 from getTarget both mean no target, and the URL stays empty
                    // before UrlBase is applied.
                    if (targetService != -1 && targetService != -99)
                    {
                        _restServiceURL = _gateway.coreRemote.items[targetService].externalRestUrl;
                    }
                    // UrlBase is applied whether or not a target was found. If the result is still
                    // empty, the whole lookup runs again on the next call.
                    _restServiceURL = galrarix.Query.Library.Publish.UrlBase(_restServiceURL);
                }
            }
            catch
            {
            }
            // Tag form, for example "<ResourceImport=RS02050937/>".
            lbDetailLink.Text = "<ResourceImport=" + _pubResourceItem.code + "/>";
            // Here the base is joined as it is, while the deploy branch below adds a missing
            // trailing "/" itself. For base B, publisher P1 and code RS1, the result is B +
            // "File/Publisher/P1/RS1".
            lbDetailLinkUrl.Text = _restServiceURL + "File/Publisher/" + _publisherItem.codeUnique + "/" + _pubResourceItem.code;
            // The deploy link needs a path, because its last segment is the path's file name.
            if (_pubResourceItem.deploy && txDetailsPath.Text.Trim().Length > 0)
            {
                // The deploy URL starts from the same cached base.
                string url = _restServiceURL;
                if (!url.EndsWith("/")) { url = url + "/"; }
                url = url + "File/Custom/";
                // The sub-folder is read from the box, not from the item. The sub-folder handler
                // stores the same text trimmed.
                string subFolder = txDetailsDeploySubFolders.Text.Trim();
                if (subFolder.Length > 0)
                {
                    // Only the first "/" is removed. A sub-folder "/img/logos" becomes
                    // "img/logos/".
                    if (subFolder.StartsWith("/")) { subFolder = galrarix.Library.Strings.ReplaceFirst(subFolder, "/", ""); }
                    if (!subFolder.EndsWith("/")) { subFolder += "/"; }
                    // With an empty sub-folder the file name follows "File/Custom/" directly.
                    url += subFolder;
                }

                // Result example: base + "File/Custom/img/logos/logo.png". The query string is
                // added below.
                url += System.IO.Path.GetFileName(txDetailsPath.Text.Trim());
                // These tests use the URL as typed, without lowercasing, so "LOGO.PNG" gets no
                // contentType here. The branch below lowercases first.
                if (url.EndsWith(".png")) { url += "?contentType=image/png"; }
                else if (url.EndsWith(".jpg")) { url += "?contentType=image/jpeg"; }
                else if (url.EndsWith(".ashx")) { url += "?contentType=image/jpeg"; }
                else if (url.EndsWith(".gif")) { url += "?contentType=image/gif"; }
                else if (url.EndsWith(".ico")) { url += "?contentType=image/x-icon"; }
                else if (url.EndsWith(".pdf")) { url += "?contentType=image/pdf"; }
                else if (url.EndsWith(".html")) { url += "?contentType=text/html"; }
                else if (url.EndsWith(".css")) { url += "?contentType=text/css"; }
                else if (url.EndsWith(".csv")) { url += "?contentType=application/vnd.ms-excel"; }
                else if (url.EndsWith(".txt")) { url += "?contentType=text/plain"; }
                else if (url.EndsWith(".json")) { url += "?contentType=application/json"; }
                else if (url.EndsWith(".xml")) { url += "?contentType=application/xml"; }
                else if (url.EndsWith(".js")) { url += "?contentType=application/javascript"; }
                else if (url.EndsWith(".mp4")) { url += "?contentType=video/mp4"; }
                else if (url.EndsWith(".kmz")) { url += "?contentType=application/vnd.google-earth.kmz"; }
                else if (url.EndsWith(".kml")) { url += "?contentType=application/vnd.google-earth.kml+xml"; }

                // In deploy mode the custom URL replaces the import tag in lbDetailLink, and
                // lbDetailLinkUrl keeps the publisher URL.
                lbDetailLink.Text = url;
            }
            else if (txDetailsPath.Text.Trim().Length > 0)
            {
                // Despite the name, ext holds the whole lowercased file name. Only its ending is
                // tested.
                string ext = System.IO.Path.GetFileName(txDetailsPath.Text.Trim()).ToLower();
                // This branch starts from the publisher URL set above and only adds a content
                // type.
                string url = lbDetailLinkUrl.Text;
                // For the path "C:\img\Logo.PNG", ext is "logo.png", so the URL gets
                // "?contentType=image/png". A name with none of the listed endings gets no query
                // string.
                if (ext.EndsWith(".png")) { url += "?contentType=image/png"; }
                else if (ext.EndsWith(".jpg")) { url += "?contentType=image/jpeg"; }
                else if (ext.EndsWith(".ashx")) { url += "?contentType=image/jpeg"; }
                else if (ext.EndsWith(".gif")) { url += "?contentType=image/gif"; }
                else if (ext.EndsWith(".ico")) { url += "?contentType=image/x-icon"; }
                else if (ext.EndsWith(".pdf")) { url += "?contentType=image/pdf"; }
                else if (ext.EndsWith(".html")) { url += "?contentType=text/html"; }
                else if (ext.EndsWith(".css")) { url += "?contentType=text/css"; }
                else if (ext.EndsWith(".csv")) { url += "?contentType=application/vnd.ms-excel"; }
                else if (ext.EndsWith(".txt")) { url += "?contentType=text/plain"; }
                else if (ext.EndsWith(".json")) { url += "?contentType=application/json"; }
                else if (ext.EndsWith(".xml")) { url += "?contentType=application/xml"; }
                else if (ext.EndsWith(".js")) { url += "?contentType=application/javascript"; }
                else if (ext.EndsWith(".mp4")) { url += "?contentType=video/mp4"; }
                else if (ext.EndsWith(".kmz")) { url += "?contentType=application/vnd.google-earth.kmz"; }
                else if (ext.EndsWith(".kml")) { url += "?contentType=application/vnd.google-earth.kml+xml"; }

                // Only the URL label changes in this branch, and lbDetailLink keeps the import
                // tag. With no path at all, both labels keep the values set above the branches.
                lbDetailLinkUrl.Text = url;
            }

        }

        #region Details
        private void txDetailsCode_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Every edit handler uses this guard: it ignores changes made while the controls
                // are being filled, and changes made with no selected row.
                if (_displayMode || _ItemView == null || _pubResourceItem == null) { return; }
                // Invalid characters are removed and the cleaned code is written back into the
                // box. Setting an equal Text raises no further TextChanged, so this does not loop.
                _pubResourceItem.code = galrarix.Library.Strings.CodeGroomForInvalidChars(txDetailsCode.Text.Trim());
                txDetailsCode.Text = _pubResourceItem.code;
                // The link texts include the code, so they are rebuilt on every change.
                DisplayResourceLink();
                // The row is redrawn so that the code column and the grey status icon follow the
                // edit.
                DisplayRow(_pubResourceItem, _ItemView);
            }

            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txDetailsDescription_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayMode || _ItemView == null || _pubResourceItem == null) { return; }
                // The description is stored untrimmed, unlike code, path and sub-folder.
                _pubResourceItem.description  = txDetailsDescription.Text;

                DisplayRow(_pubResourceItem, _ItemView);
            }

            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }

        }

        private void txDetailsPath_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayMode || _ItemView == null || _pubResourceItem == null) { return; }
                // The path is stored trimmed, while the box keeps what the user typed.
                _pubResourceItem.path = txDetailsPath.Text.Trim();
                // The links include the path's file name and ending, so they are rebuilt on each
                // change.
                DisplayResourceLink();
                DisplayRow(_pubResourceItem, _ItemView);
            }

            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
       
        }

        private void ckDetailsDeploy_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayMode || _ItemView == null || _pubResourceItem == null) { return; }
                // The deploy flag decides which link form DisplayResourceLink builds and whether
                // the row turns dark blue.
                _pubResourceItem.deploy = (ckDetailsDeploy.Checked) ;
                // The enabled state mirrors DisplayDetails, so the sub-folder box can be edited
                // only while deploy is on.
                lbDetailsDeploySubFolders.Enabled = ckDetailsDeploy.Checked;
                txDetailsDeploySubFolders.Enabled = ckDetailsDeploy.Checked;
                DisplayResourceLink();
                DisplayRow(_pubResourceItem, _ItemView);
            }

            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Strips _folderDefault from the front of a path, ignoring case. A trailing backslash is
        /// added to the default first, so "C:\data" does not match "C:\database\x". An empty or
        /// null path gives "".
        /// </summary>
        private string FilterPathAdjustForFolderDefault(string path)
        {
            if (path == null || path.Trim().Length == 0) { return ""; }
            path = path.Trim();
            // With _folderDefault "C:\data", defaultPath becomes "C:\data\" with 8 characters, and
            // MidZ then gets start 7 and length 1000.
            string defaultPath = _folderDefault.Trim();
            if (defaultPath.Length > 0)
            {
                if (!defaultPath.EndsWith("\\")) { defaultPath = defaultPath + "\\"; }
                // Both sides are lowercased first, so the default "c:\Data" also matches
                // "C:\data\file.txt".
                if (path.ToLower().StartsWith(defaultPath.ToLower()))
                {
                    // The start passed to MidZ is one less than the prefix length.
                    path = galrarix.Library.Strings.MidZ(path, defaultPath.Length - 1, 1000).Trim();
                }
            }

            // Paths outside the default folder, and all paths when the default is empty, come back
            // only trimmed.
            return path;
        }

        /// <summary>
        /// Lets the user pick a file, imports its content into the item, and puts the picked path
        /// in the path box with the default folder stripped.
        /// </summary>
        private void btActionWritebackFileStatusLookup2_Click(object sender, EventArgs e)
        {
            try
            {
                if (_displayMode || _ItemView == null || _pubResourceItem == null) { return; }

                openFileDialog.Title = LanguageTextGet("FileName");
                openFileDialog.Filter = LanguageTextGet("FilesAll") + " (*.*)|*.*";
                // The dialog opens on the current path text.
                openFileDialog.FileName = txDetailsPath.Text.Trim();

                if (openFileDialog.ShowDialog() != DialogResult.OK) { return; }

                try
                {
                    // Import failures are ignored. The path below is set whether or not the
                    // content was read.
                    if (System.IO.File.Exists(openFileDialog.FileName))
                    {
                        // FileImport gets the default folder and the full picked file name, not
                        // the stripped one.
                        _pubResourceItem.FileImport(_folderDefault, openFileDialog.FileName);
                    }
                }
                catch 
                {
                }
                   
                // Setting the path raises TextChanged, which stores it in the item and rebuilds
                // the links.
                txDetailsPath.Text = FilterPathAdjustForFolderDefault(openFileDialog.FileName);
                DisplayRow(_pubResourceItem, _ItemView);
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }

        }

        /// <summary>
        /// Reads all three version boxes on any change, so one edit stores all three parts. Errors
        /// are ignored and the item keeps its earlier values.
        /// </summary>
        private void GetVersion()
        {
            try
            {
                _pubResourceItem.version.major = Data.ValInt( txVersionMajor.Text);
                _pubResourceItem.version.minor = Data.ValInt( txVersionMinor.Text);
                _pubResourceItem.version.build = Data.ValInt( txVersionRev.Text);
                DisplayRow(_pubResourceItem, _ItemView);
            }

            catch
            {
            }
        }

        /// <summary>
        /// The three version handlers share this guard, and each calls GetVersion, which rereads
        /// all three boxes.
        /// </summary>
        private void txVersionMajor_TextChanged(object sender, EventArgs e)
        {
            if (_displayMode || _pubResourceItem == null || _ItemView == null) { return; }
            GetVersion();
        }

        private void txVersionMinor_TextChanged(object sender, EventArgs e)
        {
            if (_displayMode || _pubResourceItem == null || _ItemView == null) { return; }
            GetVersion();
        }

        private void txVersionRev_TextChanged(object sender, EventArgs e)
        {
            if (_displayMode || _pubResourceItem == null || _ItemView == null) { return; }
            GetVersion();
        }
        #endregion

        /// <summary>
        /// Needs a publisher item that has a resource list. A null list throws inside the try, and
        /// the error is only logged.
        /// </summary>
        private void btSync_Click(object sender, EventArgs e)
        {
            try
            {
                Application.DoEvents();
                // The default folder is passed to Sync, and the list is redrawn afterwards because
                // Sync can change the items.
                _publisherItem.resources.Sync(_folderDefault, false, true);
                // An empty code leaves no row selected after the rebuild, so the user must pick
                // the row again.
                DisplayList("");
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Copies the upper reference label, which holds the import tag or, for a deployed file
        /// with a path, the full custom URL.
        /// </summary>
        private void btReportLink_Click(object sender, EventArgs e)
        {
            try
            {
                galrarix.Library.Misc.ClipBoard(this.lbDetailLink.Text);
            }
             catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
                 }

        /// <summary>
        /// Writes the item's stored content to a file the user chooses.
        /// </summary>
        private void btExport_Click(object sender, EventArgs e)
        {
            try
            {
                if (_displayMode || _ItemView == null || _pubResourceItem == null) { return; }

                Application.DoEvents();
                // Items with no content have nothing to export, so the dialog is not shown.
                if (_pubResourceItem.rawBuf == null || _pubResourceItem.rawBuf.Length == 0) { return; }

                saveFileDialog1.Title = LanguageTextGet("DataExport");
                // The code is the fallback file name, for example "RS02050937".
                saveFileDialog1.FileName = _pubResourceItem.code;
                // The file name from the path is suggested when there is a path, otherwise the
                // code.
                if (_pubResourceItem.path.Length > 0) { saveFileDialog1.FileName = System.IO.Path.GetFileName(_pubResourceItem.path); }

                // Cancelling the dialog ends the export without writing.
                if (saveFileDialog1.ShowDialog() != DialogResult.OK) { return; }

                // FileExport gets the default folder and the full chosen file name.
                _pubResourceItem.FileExport(_folderDefault, saveFileDialog1.FileName);
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Shows the content in a text window. Unlike most handlers here, errors appear in a
        /// warning box instead of the log.
        /// </summary>
        private void btPreview_Click(object sender, EventArgs e)
        {
            try
            {
                if (_displayMode || _ItemView == null || _pubResourceItem == null) { return; }

                Application.DoEvents();
                if (_pubResourceItem.rawBuf == null || _pubResourceItem.rawBuf.Length == 0) { return; }

                // The window's result is not read, so edits made in it do not reach the item.
                galrarix.Windows.Misc.EditText eform = new galrarix.Windows.Misc.EditText(_pubResourceItem.code, _pubResourceItem.GetStringContent(), _localization);
                eform.ShowDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }


        #region Text Mode
        /// <summary>
        /// Shows the group matching the chosen category and lines both groups up with the
        /// description box. It also writes the category to the item: "" for file and "Text" for
        /// text.
        /// </summary>
        private void DisplayCategoryDetails()
        {
            Application.DoEvents();
            // After DisplayDetails one radio button is checked, so one group shows and the other
            // hides.
            gpDetailsFileMode.Visible = opDetailCatgoryFile.Checked;
            gpDetailsTextMode.Visible = opDetailCatgoryText.Checked;
            gpDetailsFileMode.Left = this.txDetailsDescription.Left;
            gpDetailsTextMode.Left = this.txDetailsDescription.Left;
            gpDetailsFileMode.Width = this.txDetailsDescription.Width;
            gpDetailsTextMode.Width = this.txDetailsDescription.Width;

            if (opDetailCatgoryFile.Checked)
            {
                _pubResourceItem.category = "";
            }
            else
            {
                _pubResourceItem.category = "Text";
            }

            // The row is redrawn because DisplayRow uses the category to choose between the text
            // layout and the file layout.
            DisplayRow(_pubResourceItem, _ItemView);

        }

        /// <summary>
        /// Switching the category raises CheckedChanged on both radio buttons. Both handlers call
        /// DisplayCategoryDetails, so it runs twice for one switch.
        /// </summary>
        private void opDetailCatgoryFile_CheckedChanged(object sender, EventArgs e)
        {
            try   {
                if (_displayMode || _ItemView == null || _pubResourceItem == null) { return; }
                DisplayCategoryDetails();
            }

            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }

    
        }

        private void opDetailCatgoryText_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayMode || _ItemView == null || _pubResourceItem == null) { return; }
                DisplayCategoryDetails();
            }

            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
       
        }

        private void txDetailsTextContent_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayMode || _ItemView == null || _pubResourceItem == null) { return; }
                // While typing, content is stored only when under 2000 characters, to avoid
                // re-encoding large text on every keystroke. Longer text is stored by the Leave
                // handler.
                if (txDetailsTextContent.Text.Length < 2000)
                {
                    _pubResourceItem.SetStringContent(txDetailsTextContent.Text);
                    // Each stored edit stamps the current UTC time, which DisplayRow shows in
                    // local time.
                    _pubResourceItem.fileLastModifiedUTC = System.DateTime.UtcNow;
                    DisplayRow(_pubResourceItem, _ItemView);
                }
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }

        }

        /// <summary>
        /// Opens the larger editor in plain-text mode on the current box text and copies the result
        /// back on OK.
        /// </summary>
        private void btTextPopoutEdit_Click(object sender, EventArgs e)
        {
            try
            {
                if (_displayMode || _ItemView == null || _pubResourceItem == null) { return; }

                Application.DoEvents();

                galrarix.Windows.Studio.EditSql f = new galrarix.Windows.Studio.EditSql(_localization);
                f._showReferenceButton = true;
                f.forcePlainText = true;
                // The parameter object carries the text in, and its sqlCommand field carries the
                // edited text back out.
                galrarix.Windows.Property.Grid.TypeEditorSqlParms parm = new galrarix.Windows.Property.Grid.TypeEditorSqlParms(galrarix.Library.Strings.GroomCrLfForTextBox(txDetailsTextContent.Text));

                // On OK the row is redrawn first. The text is then placed in the box and stored in
                // the item through the Leave handler.
                if (f.Display(LanguageTextGet("EditPopOut") +": " + _pubResourceItem.code, galrarix.Windows.UserControls.EditSql.Category.None, parm))
                {
                    DisplayRow(_pubResourceItem, _ItemView);
                    // Whitespace-only results clear the box completely.
                    if (parm.sqlCommand.Trim().Length == 0)
                    {
                        txDetailsTextContent.Text = "";
                    }
                    else
                    {
                        txDetailsTextContent.Text = galrarix.Library.Strings.GroomCrLfForTextBox(parm.sqlCommand);
                    }
                    // The assignment above raises TextChanged, which stores content only under
                    // 2000 characters. Calling the Leave handler directly stores the text whatever
                    // its length.
                    txDetailsTextContent_Leave(txDetailsTextContent, EventArgs.Empty);

                }
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }

        }

        /// <summary>
        /// Stores the text content whatever its length. This is the path that saves content of 2000
        /// characters or more.
        /// </summary>
        private void txDetailsTextContent_Leave(object sender, EventArgs e)
        {
            try
            {
                if (_displayMode || _ItemView == null || _pubResourceItem == null) { return; }

                _pubResourceItem.SetStringContent(txDetailsTextContent.Text);
                _pubResourceItem.fileLastModifiedUTC = System.DateTime.UtcNow;
                DisplayRow(_pubResourceItem, _ItemView);
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }

        }
        #endregion

        /// <summary>
        /// Opens a file resource's content as text for editing. It returns at once when the item
        /// has no content.
        /// </summary>
        private void btEdit_Click(object sender, EventArgs e)
        {
            try
            {
                if (_displayMode || _ItemView == null || _pubResourceItem == null) { return; }

                Application.DoEvents();
                if (_pubResourceItem.rawBuf == null || _pubResourceItem.rawBuf.Length == 0) { return; }
                // Text resources are edited in the content box, not here.
                if (_pubResourceItem.IsCategoryText()) { return; }
                // The original text is kept so that an unchanged result leaves the item as it was.
                string puffer = _pubResourceItem.GetStringContent();
                galrarix.Windows.Misc.EditText eform = new galrarix.Windows.Misc.EditText(_pubResourceItem.code, puffer, _localization);
                if (eform.ShowDialog() == DialogResult.OK)
                {
                    // The item is changed only when the text differs, and the user is then told
                    // the change is temporary.
                    if (!eform._buffer.Equals(puffer))
                    {
                        _pubResourceItem.SetStringContent(eform._buffer);
                        MessageBox.Show(LanguageTextGet("TaskResourceEditChangesAreTemp"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors show in a warning box, as in the preview handler.
                MessageBox.Show(ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

        }

        /// <summary>
        /// DialogResult is set before Close, so the caller sees Cancel. Edits already made to the
        /// items stay in place.
        /// </summary>
        private void btCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void txDetailsDeploySubFolders_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayMode || _ItemView == null || _pubResourceItem == null) { return; }
                // Stored trimmed, and the link builder trims the box text again when it reads it.
                _pubResourceItem.subFolder = txDetailsDeploySubFolders.Text.Trim();
                DisplayResourceLink();
                DisplayRow(_pubResourceItem, _ItemView);
            }

            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Copies the URL from "/File" onward, dropping the server base, so the copied link is
        /// relative.
        /// </summary>
        private void btReportLinkUrl_Click(object sender, EventArgs e)
        {
            try
            {
                // For a label ending in "/api/File/Publisher/P1/RS1", the copied text is
                // "/File/Publisher/P1/RS1".
                string report = this.lbDetailLinkUrl.Text;
                // IndexOf finds the first "/File", so a base URL that itself contains "/File"
                // would be cut there.
                report = galrarix.Library.Strings.MidZ(report, report.IndexOf("/File"), report.Length);
                galrarix.Library.Misc.ClipBoard(report);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Holds the image list and the tooltip, and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.Button btHelp;
        /// <summary>
        /// Single-select details list whose rows carry their ResourceItem in Tag. The designer's
        /// sample row and columns are replaced by DisplayList.
        /// </summary>
        private System.Windows.Forms.ListView lvDetails;
        private System.Windows.Forms.ColumnHeader clCode;
        private System.Windows.Forms.ColumnHeader clTitle;
        private System.Windows.Forms.ImageList imageListMain;
        private System.Windows.Forms.ColumnHeader clDetails;
        private System.Windows.Forms.ToolTip toolTip1;
        /// <summary>
        /// Enabled by DisplayDetails and the selection and New handlers. DisplayClear leaves its
        /// enabled state as it is.
        /// </summary>
        private System.Windows.Forms.GroupBox gpDetails;
        private System.Windows.Forms.TextBox txDetailsPath;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txDetailsDescription;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txDetailsCode;
        private System.Windows.Forms.Label lbDetailsCode;
        private System.Windows.Forms.Button btResourceDelete;
        private System.Windows.Forms.Button btResourceNew;
        private System.Windows.Forms.CheckBox ckDetailsDeploy;
        /// <summary>
        /// Browse button beside the path box. It opens the file picker that imports content.
        /// </summary>
        private System.Windows.Forms.Button btActionWritebackFileStatusLookup2;
        public System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.Button btSync;
        private System.Windows.Forms.Button btExport;
        /// <summary>
        /// Holds the import tag or the deploy URL. The btReportLink button copies it.
        /// </summary>
        private System.Windows.Forms.Label lbDetailLink;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btReportLink;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.Button btPreview;
        /// <summary>
        /// Shown only for file resources, at the description box's left edge and width.
        /// </summary>
        private System.Windows.Forms.GroupBox gpDetailsFileMode;
        private System.Windows.Forms.RadioButton opDetailCatgoryText;
        private System.Windows.Forms.RadioButton opDetailCatgoryFile;
        /// <summary>
        /// Shown only for text resources, with the same placement as the file group.
        /// </summary>
        private System.Windows.Forms.GroupBox gpDetailsTextMode;
        /// <summary>
        /// Multi-line content box with MaxLength 0. It stores content while typing under 2000
        /// characters, and at any length on Leave.
        /// </summary>
        private System.Windows.Forms.TextBox txDetailsTextContent;
        private System.Windows.Forms.Button btTextPopoutEdit;
        private System.Windows.Forms.Button btEdit;
        /// <summary>
        /// Hidden by the designer, but its boxes are still filled and stored.
        /// </summary>
        private System.Windows.Forms.GroupBox gpVersion;
        private System.Windows.Forms.TextBox txVersionMajor;
        private System.Windows.Forms.TextBox txVersionMinor;
        private System.Windows.Forms.TextBox txVersionRev;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        /// <summary>
        /// Hidden by the designer and shown only in lookup mode.
        /// </summary>
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.TextBox txDetailsDeploySubFolders;
        private System.Windows.Forms.Label lbDetailsDeploySubFolders;
        private System.Windows.Forms.Button btReportLinkUrl;
        /// <summary>
        /// Holds the publisher download URL, with a content type for known endings. btReportLinkUrl
        /// copies it from "/File" onward.
        /// </summary>
        private System.Windows.Forms.Label lbDetailLinkUrl;

        protected override void Dispose(bool disposing)
        {
            // Components are disposed only on an explicit Dispose, not from a finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires every event handler, including Load and Shown. The three
        /// column headers and the sample row "test" placed here last only until DisplayList runs
        /// with a publisher item.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem(new string[] { "test", "Automatic" }, -1);
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PublisherResources));
            this.btOK = new System.Windows.Forms.Button();
            this.btHelp = new System.Windows.Forms.Button();
            this.lvDetails = new System.Windows.Forms.ListView();
            this.clCode = new System.Windows.Forms.ColumnHeader();
            this.clTitle = new System.Windows.Forms.ColumnHeader();
            this.clDetails = new System.Windows.Forms.ColumnHeader();
            this.imageListMain = new System.Windows.Forms.ImageList(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.ckDetailsDeploy = new System.Windows.Forms.CheckBox();
            this.btPreview = new System.Windows.Forms.Button();
            this.lbDetailsDeploySubFolders = new System.Windows.Forms.Label();
            this.lbDetailLink = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lbDetailsCode = new System.Windows.Forms.Label();
            this.btSync = new System.Windows.Forms.Button();
            this.btExport = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btReportLinkUrl = new System.Windows.Forms.Button();
            this.lbDetailLinkUrl = new System.Windows.Forms.Label();
            this.btReportLink = new System.Windows.Forms.Button();
            this.txDetailsCode = new System.Windows.Forms.TextBox();
            this.txDetailsPath = new System.Windows.Forms.TextBox();
            this.gpDetails = new System.Windows.Forms.GroupBox();
            this.gpDetailsFileMode = new System.Windows.Forms.GroupBox();
            this.txDetailsDeploySubFolders = new System.Windows.Forms.TextBox();
            this.btActionWritebackFileStatusLookup2 = new System.Windows.Forms.Button();
            this.opDetailCatgoryText = new System.Windows.Forms.RadioButton();
            this.opDetailCatgoryFile = new System.Windows.Forms.RadioButton();
            this.gpDetailsTextMode = new System.Windows.Forms.GroupBox();
            this.btTextPopoutEdit = new System.Windows.Forms.Button();
            this.txDetailsTextContent = new System.Windows.Forms.TextBox();
            this.gpVersion = new System.Windows.Forms.GroupBox();
            this.txVersionMajor = new System.Windows.Forms.TextBox();
            this.txVersionMinor = new System.Windows.Forms.TextBox();
            this.txVersionRev = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.txDetailsDescription = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btResourceDelete = new System.Windows.Forms.Button();
            this.btResourceNew = new System.Windows.Forms.Button();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.btEdit = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.gpDetails.SuspendLayout();
            this.gpDetailsFileMode.SuspendLayout();
            this.gpDetailsTextMode.SuspendLayout();
            this.gpVersion.SuspendLayout();
            this.SuspendLayout();
            // 
            // btOK
            // 
            this.btOK.AccessibleDescription = "ButtonClose";
            this.btOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btOK.Location = new System.Drawing.Point(768, 592);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(120, 32);
            this.btOK.TabIndex = 26;
            this.btOK.Text = "&Close";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // btHelp
            // 
            this.btHelp.AccessibleDescription = "ButtonHelp";
            this.btHelp.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.btHelp.Location = new System.Drawing.Point(14, 592);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(110, 33);
            this.btHelp.TabIndex = 25;
            this.btHelp.Text = "&Help";
            this.btHelp.UseVisualStyleBackColor = true;
            this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
            // 
            // lvDetails
            // 
            this.lvDetails.AccessibleDescription = "";
            this.lvDetails.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lvDetails.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.clCode, this.clTitle, this.clDetails });
            this.lvDetails.FullRowSelect = true;
            this.lvDetails.GridLines = true;
            this.lvDetails.HideSelection = false;
            this.lvDetails.Items.AddRange(new System.Windows.Forms.ListViewItem[] { listViewItem1 });
            this.lvDetails.LargeImageList = this.imageListMain;
            this.lvDetails.Location = new System.Drawing.Point(15, 10);
            this.lvDetails.MultiSelect = false;
            this.lvDetails.Name = "lvDetails";
            this.lvDetails.Size = new System.Drawing.Size(980, 187);
            this.lvDetails.SmallImageList = this.imageListMain;
            this.lvDetails.TabIndex = 24;
            this.lvDetails.UseCompatibleStateImageBehavior = false;
            this.lvDetails.View = System.Windows.Forms.View.Details;
            this.lvDetails.SelectedIndexChanged += new System.EventHandler(this.lvDetails_SelectedIndexChanged);
            // 
            // clCode
            // 
            this.clCode.Text = "Code";
            this.clCode.Width = 120;
            // 
            // clTitle
            // 
            this.clTitle.Text = "Title";
            this.clTitle.Width = 250;
            // 
            // clDetails
            // 
            this.clDetails.Text = "Details";
            this.clDetails.Width = 300;
            // 
            // imageListMain
            // 
            this.imageListMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListMain.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListMain.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 15000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // 
            // ckDetailsDeploy
            // 
            this.ckDetailsDeploy.AccessibleDescription = "Deploy";
            this.ckDetailsDeploy.AutoSize = true;
            this.ckDetailsDeploy.Location = new System.Drawing.Point(15, 82);
            this.ckDetailsDeploy.Name = "ckDetailsDeploy";
            this.ckDetailsDeploy.Size = new System.Drawing.Size(74, 21);
            this.ckDetailsDeploy.TabIndex = 8;
            this.ckDetailsDeploy.Text = "Deploy";
            this.toolTip1.SetToolTip(this.ckDetailsDeploy, resources.GetString("ckDetailsDeploy.ToolTip"));
            this.ckDetailsDeploy.UseVisualStyleBackColor = true;
            this.ckDetailsDeploy.CheckedChanged += new System.EventHandler(this.ckDetailsDeploy_CheckedChanged);
            // 
            // btPreview
            // 
            this.btPreview.AccessibleDescription = "DataPreview";
            this.btPreview.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.btPreview.Location = new System.Drawing.Point(262, 592);
            this.btPreview.Name = "btPreview";
            this.btPreview.Size = new System.Drawing.Size(120, 32);
            this.btPreview.TabIndex = 44;
            this.btPreview.Text = "Preview";
            this.toolTip1.SetToolTip(this.btPreview, ".");
            this.btPreview.UseVisualStyleBackColor = true;
            this.btPreview.Click += new System.EventHandler(this.btPreview_Click);
            // 
            // lbDetailsDeploySubFolders
            // 
            this.lbDetailsDeploySubFolders.AccessibleDescription = "FoldersSub";
            this.lbDetailsDeploySubFolders.AutoSize = true;
            this.lbDetailsDeploySubFolders.Location = new System.Drawing.Point(39, 107);
            this.lbDetailsDeploySubFolders.Name = "lbDetailsDeploySubFolders";
            this.lbDetailsDeploySubFolders.Size = new System.Drawing.Size(84, 17);
            this.lbDetailsDeploySubFolders.TabIndex = 114;
            this.lbDetailsDeploySubFolders.Text = "Sub Folders";
            this.toolTip1.SetToolTip(this.lbDetailsDeploySubFolders, resources.GetString("lbDetailsDeploySubFolders.ToolTip"));
            // 
            // lbDetailLink
            // 
            this.lbDetailLink.AutoSize = true;
            this.lbDetailLink.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.lbDetailLink.ForeColor = System.Drawing.Color.Blue;
            this.lbDetailLink.Location = new System.Drawing.Point(94, 27);
            this.lbDetailLink.Name = "lbDetailLink";
            this.lbDetailLink.Size = new System.Drawing.Size(16, 17);
            this.lbDetailLink.TabIndex = 116;
            this.lbDetailLink.Text = "..";
            this.toolTip1.SetToolTip(this.lbDetailLink, resources.GetString("lbDetailLink.ToolTip"));
            // 
            // label2
            // 
            this.label2.AccessibleDescription = "DataPath";
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 24);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(37, 17);
            this.label2.TabIndex = 6;
            this.label2.Text = "Path";
            // 
            // lbDetailsCode
            // 
            this.lbDetailsCode.AccessibleDescription = "Code";
            this.lbDetailsCode.AutoSize = true;
            this.lbDetailsCode.Location = new System.Drawing.Point(23, 27);
            this.lbDetailsCode.Name = "lbDetailsCode";
            this.lbDetailsCode.Size = new System.Drawing.Size(41, 17);
            this.lbDetailsCode.TabIndex = 2;
            this.lbDetailsCode.Text = "Code";
            // 
            // btSync
            // 
            this.btSync.AccessibleDescription = "DataSync";
            this.btSync.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btSync.Location = new System.Drawing.Point(612, 592);
            this.btSync.Name = "btSync";
            this.btSync.Size = new System.Drawing.Size(120, 32);
            this.btSync.TabIndex = 42;
            this.btSync.Text = "Sync";
            this.btSync.UseVisualStyleBackColor = true;
            this.btSync.Click += new System.EventHandler(this.btSync_Click);
            // 
            // btExport
            // 
            this.btExport.AccessibleDescription = "DataExport";
            this.btExport.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.btExport.Location = new System.Drawing.Point(387, 592);
            this.btExport.Name = "btExport";
            this.btExport.Size = new System.Drawing.Size(120, 32);
            this.btExport.TabIndex = 43;
            this.btExport.Text = "Export";
            this.btExport.UseVisualStyleBackColor = true;
            this.btExport.Click += new System.EventHandler(this.btExport_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.AccessibleDescription = "DataReference";
            this.groupBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.groupBox1.Controls.Add(this.btReportLinkUrl);
            this.groupBox1.Controls.Add(this.lbDetailLinkUrl);
            this.groupBox1.Controls.Add(this.btReportLink);
            this.groupBox1.Controls.Add(this.lbDetailLink);
            this.groupBox1.Location = new System.Drawing.Point(268, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(729, 83);
            this.groupBox1.TabIndex = 117;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Reference";
            // 
            // btReportLinkUrl
            // 
            this.btReportLinkUrl.AccessibleDescription = "DataCopy";
            this.btReportLinkUrl.Location = new System.Drawing.Point(7, 52);
            this.btReportLinkUrl.Name = "btReportLinkUrl";
            this.btReportLinkUrl.Size = new System.Drawing.Size(81, 25);
            this.btReportLinkUrl.TabIndex = 119;
            this.btReportLinkUrl.Text = "Copy";
            this.btReportLinkUrl.UseVisualStyleBackColor = true;
            this.btReportLinkUrl.Click += new System.EventHandler(this.btReportLinkUrl_Click);
            // 
            // lbDetailLinkUrl
            // 
            this.lbDetailLinkUrl.AutoSize = true;
            this.lbDetailLinkUrl.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.lbDetailLinkUrl.ForeColor = System.Drawing.Color.Blue;
            this.lbDetailLinkUrl.Location = new System.Drawing.Point(94, 56);
            this.lbDetailLinkUrl.Name = "lbDetailLinkUrl";
            this.lbDetailLinkUrl.Size = new System.Drawing.Size(16, 17);
            this.lbDetailLinkUrl.TabIndex = 118;
            this.lbDetailLinkUrl.Text = "..";
            // 
            // btReportLink
            // 
            this.btReportLink.AccessibleDescription = "DataCopy";
            this.btReportLink.Location = new System.Drawing.Point(6, 23);
            this.btReportLink.Name = "btReportLink";
            this.btReportLink.Size = new System.Drawing.Size(82, 25);
            this.btReportLink.TabIndex = 117;
            this.btReportLink.Text = "Copy";
            this.btReportLink.UseVisualStyleBackColor = true;
            this.btReportLink.Click += new System.EventHandler(this.btReportLink_Click);
            // 
            // txDetailsCode
            // 
            this.txDetailsCode.Location = new System.Drawing.Point(27, 47);
            this.txDetailsCode.Name = "txDetailsCode";
            this.txDetailsCode.Size = new System.Drawing.Size(214, 22);
            this.txDetailsCode.TabIndex = 3;
            this.txDetailsCode.TextChanged += new System.EventHandler(this.txDetailsCode_TextChanged);
            // 
            // txDetailsPath
            // 
            this.txDetailsPath.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txDetailsPath.Location = new System.Drawing.Point(16, 44);
            this.txDetailsPath.Name = "txDetailsPath";
            this.txDetailsPath.Size = new System.Drawing.Size(457, 22);
            this.txDetailsPath.TabIndex = 7;
            this.txDetailsPath.TextChanged += new System.EventHandler(this.txDetailsPath_TextChanged);
            // 
            // gpDetails
            // 
            this.gpDetails.AccessibleDescription = "DetailsInformation";
            this.gpDetails.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.gpDetails.Controls.Add(this.gpDetailsFileMode);
            this.gpDetails.Controls.Add(this.opDetailCatgoryText);
            this.gpDetails.Controls.Add(this.opDetailCatgoryFile);
            this.gpDetails.Controls.Add(this.gpDetailsTextMode);
            this.gpDetails.Controls.Add(this.groupBox1);
            this.gpDetails.Controls.Add(this.gpVersion);
            this.gpDetails.Controls.Add(this.txDetailsDescription);
            this.gpDetails.Controls.Add(this.label1);
            this.gpDetails.Controls.Add(this.txDetailsCode);
            this.gpDetails.Controls.Add(this.lbDetailsCode);
            this.gpDetails.Location = new System.Drawing.Point(15, 203);
            this.gpDetails.Name = "gpDetails";
            this.gpDetails.Size = new System.Drawing.Size(1017, 383);
            this.gpDetails.TabIndex = 27;
            this.gpDetails.TabStop = false;
            this.gpDetails.Text = "Details";
            // 
            // gpDetailsFileMode
            // 
            this.gpDetailsFileMode.AccessibleDescription = "FileAttributes";
            this.gpDetailsFileMode.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.gpDetailsFileMode.Controls.Add(this.txDetailsDeploySubFolders);
            this.gpDetailsFileMode.Controls.Add(this.lbDetailsDeploySubFolders);
            this.gpDetailsFileMode.Controls.Add(this.txDetailsPath);
            this.gpDetailsFileMode.Controls.Add(this.label2);
            this.gpDetailsFileMode.Controls.Add(this.ckDetailsDeploy);
            this.gpDetailsFileMode.Controls.Add(this.btActionWritebackFileStatusLookup2);
            this.gpDetailsFileMode.Location = new System.Drawing.Point(20, 163);
            this.gpDetailsFileMode.Name = "gpDetailsFileMode";
            this.gpDetailsFileMode.Size = new System.Drawing.Size(536, 214);
            this.gpDetailsFileMode.TabIndex = 121;
            this.gpDetailsFileMode.TabStop = false;
            this.gpDetailsFileMode.Text = "File Attributes";
            this.gpDetailsFileMode.Visible = false;
            // 
            // txDetailsDeploySubFolders
            // 
            this.txDetailsDeploySubFolders.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txDetailsDeploySubFolders.Location = new System.Drawing.Point(43, 127);
            this.txDetailsDeploySubFolders.Name = "txDetailsDeploySubFolders";
            this.txDetailsDeploySubFolders.Size = new System.Drawing.Size(457, 22);
            this.txDetailsDeploySubFolders.TabIndex = 115;
            this.txDetailsDeploySubFolders.TextChanged += new System.EventHandler(this.txDetailsDeploySubFolders_TextChanged);
            // 
            // btActionWritebackFileStatusLookup2
            // 
            this.btActionWritebackFileStatusLookup2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btActionWritebackFileStatusLookup2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.btActionWritebackFileStatusLookup2.Location = new System.Drawing.Point(480, 41);
            this.btActionWritebackFileStatusLookup2.Margin = new System.Windows.Forms.Padding(4);
            this.btActionWritebackFileStatusLookup2.Name = "btActionWritebackFileStatusLookup2";
            this.btActionWritebackFileStatusLookup2.Size = new System.Drawing.Size(36, 25);
            this.btActionWritebackFileStatusLookup2.TabIndex = 113;
            this.btActionWritebackFileStatusLookup2.Text = "...";
            this.btActionWritebackFileStatusLookup2.UseVisualStyleBackColor = true;
            this.btActionWritebackFileStatusLookup2.Click += new System.EventHandler(this.btActionWritebackFileStatusLookup2_Click);
            // 
            // opDetailCatgoryText
            // 
            this.opDetailCatgoryText.AccessibleDescription = "Text";
            this.opDetailCatgoryText.AutoSize = true;
            this.opDetailCatgoryText.Location = new System.Drawing.Point(122, 136);
            this.opDetailCatgoryText.Name = "opDetailCatgoryText";
            this.opDetailCatgoryText.Size = new System.Drawing.Size(56, 21);
            this.opDetailCatgoryText.TabIndex = 120;
            this.opDetailCatgoryText.TabStop = true;
            this.opDetailCatgoryText.Text = "Text";
            this.opDetailCatgoryText.UseVisualStyleBackColor = true;
            this.opDetailCatgoryText.CheckedChanged += new System.EventHandler(this.opDetailCatgoryText_CheckedChanged);
            // 
            // opDetailCatgoryFile
            // 
            this.opDetailCatgoryFile.AccessibleDescription = "File";
            this.opDetailCatgoryFile.AutoSize = true;
            this.opDetailCatgoryFile.Location = new System.Drawing.Point(25, 136);
            this.opDetailCatgoryFile.Name = "opDetailCatgoryFile";
            this.opDetailCatgoryFile.Size = new System.Drawing.Size(51, 21);
            this.opDetailCatgoryFile.TabIndex = 119;
            this.opDetailCatgoryFile.TabStop = true;
            this.opDetailCatgoryFile.Text = "File";
            this.opDetailCatgoryFile.UseVisualStyleBackColor = true;
            this.opDetailCatgoryFile.CheckedChanged += new System.EventHandler(this.opDetailCatgoryFile_CheckedChanged);
            // 
            // gpDetailsTextMode
            // 
            this.gpDetailsTextMode.AccessibleDescription = "Content";
            this.gpDetailsTextMode.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.gpDetailsTextMode.Controls.Add(this.btTextPopoutEdit);
            this.gpDetailsTextMode.Controls.Add(this.txDetailsTextContent);
            this.gpDetailsTextMode.Location = new System.Drawing.Point(573, 163);
            this.gpDetailsTextMode.Name = "gpDetailsTextMode";
            this.gpDetailsTextMode.Size = new System.Drawing.Size(395, 214);
            this.gpDetailsTextMode.TabIndex = 118;
            this.gpDetailsTextMode.TabStop = false;
            this.gpDetailsTextMode.Text = "Content";
            this.gpDetailsTextMode.Visible = false;
            // 
            // btTextPopoutEdit
            // 
            this.btTextPopoutEdit.AccessibleDescription = "EditPopOut";
            this.btTextPopoutEdit.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btTextPopoutEdit.Location = new System.Drawing.Point(233, 7);
            this.btTextPopoutEdit.Margin = new System.Windows.Forms.Padding(4);
            this.btTextPopoutEdit.Name = "btTextPopoutEdit";
            this.btTextPopoutEdit.Size = new System.Drawing.Size(155, 27);
            this.btTextPopoutEdit.TabIndex = 160;
            this.btTextPopoutEdit.Text = "Pop Out Edit";
            this.btTextPopoutEdit.UseVisualStyleBackColor = true;
            this.btTextPopoutEdit.Click += new System.EventHandler(this.btTextPopoutEdit_Click);
            // 
            // txDetailsTextContent
            // 
            this.txDetailsTextContent.AcceptsReturn = true;
            this.txDetailsTextContent.AcceptsTab = true;
            this.txDetailsTextContent.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txDetailsTextContent.Font = new System.Drawing.Font("Courier New", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.txDetailsTextContent.Location = new System.Drawing.Point(25, 41);
            this.txDetailsTextContent.MaxLength = 0;
            this.txDetailsTextContent.Multiline = true;
            this.txDetailsTextContent.Name = "txDetailsTextContent";
            this.txDetailsTextContent.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txDetailsTextContent.Size = new System.Drawing.Size(361, 167);
            this.txDetailsTextContent.TabIndex = 0;
            this.txDetailsTextContent.TextChanged += new System.EventHandler(this.txDetailsTextContent_TextChanged);
            this.txDetailsTextContent.Leave += new System.EventHandler(this.txDetailsTextContent_Leave);
            // 
            // gpVersion
            // 
            this.gpVersion.AccessibleDescription = "Version";
            this.gpVersion.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.gpVersion.Controls.Add(this.txVersionMajor);
            this.gpVersion.Controls.Add(this.txVersionMinor);
            this.gpVersion.Controls.Add(this.txVersionRev);
            this.gpVersion.Controls.Add(this.label4);
            this.gpVersion.Controls.Add(this.label5);
            this.gpVersion.Controls.Add(this.label6);
            this.gpVersion.Location = new System.Drawing.Point(970, 130);
            this.gpVersion.Margin = new System.Windows.Forms.Padding(4);
            this.gpVersion.Name = "gpVersion";
            this.gpVersion.Padding = new System.Windows.Forms.Padding(4);
            this.gpVersion.Size = new System.Drawing.Size(476, 67);
            this.gpVersion.TabIndex = 114;
            this.gpVersion.TabStop = false;
            this.gpVersion.Text = "Version";
            this.gpVersion.Visible = false;
            // 
            // txVersionMajor
            // 
            this.txVersionMajor.Location = new System.Drawing.Point(68, 36);
            this.txVersionMajor.Margin = new System.Windows.Forms.Padding(4);
            this.txVersionMajor.MaxLength = 4;
            this.txVersionMajor.Name = "txVersionMajor";
            this.txVersionMajor.Size = new System.Drawing.Size(56, 22);
            this.txVersionMajor.TabIndex = 11;
            this.txVersionMajor.TextChanged += new System.EventHandler(this.txVersionMajor_TextChanged);
            // 
            // txVersionMinor
            // 
            this.txVersionMinor.Location = new System.Drawing.Point(154, 36);
            this.txVersionMinor.Margin = new System.Windows.Forms.Padding(4);
            this.txVersionMinor.MaxLength = 4;
            this.txVersionMinor.Name = "txVersionMinor";
            this.txVersionMinor.Size = new System.Drawing.Size(56, 22);
            this.txVersionMinor.TabIndex = 12;
            this.txVersionMinor.TextChanged += new System.EventHandler(this.txVersionMinor_TextChanged);
            // 
            // txVersionRev
            // 
            this.txVersionRev.Location = new System.Drawing.Point(237, 36);
            this.txVersionRev.Margin = new System.Windows.Forms.Padding(4);
            this.txVersionRev.MaxLength = 4;
            this.txVersionRev.Name = "txVersionRev";
            this.txVersionRev.Size = new System.Drawing.Size(55, 22);
            this.txVersionRev.TabIndex = 14;
            this.txVersionRev.TextChanged += new System.EventHandler(this.txVersionRev_TextChanged);
            // 
            // label4
            // 
            this.label4.AccessibleDescription = "VersionRevision";
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(233, 16);
            this.label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(62, 17);
            this.label4.TabIndex = 16;
            this.label4.Text = "Revision";
            // 
            // label5
            // 
            this.label5.AccessibleDescription = "VersionMinor";
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(152, 16);
            this.label5.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(43, 17);
            this.label5.TabIndex = 15;
            this.label5.Text = "Minor";
            // 
            // label6
            // 
            this.label6.AccessibleDescription = "VersionMajor";
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(68, 16);
            this.label6.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(43, 17);
            this.label6.TabIndex = 13;
            this.label6.Text = "Major";
            // 
            // txDetailsDescription
            // 
            this.txDetailsDescription.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txDetailsDescription.Location = new System.Drawing.Point(27, 101);
            this.txDetailsDescription.Name = "txDetailsDescription";
            this.txDetailsDescription.Size = new System.Drawing.Size(970, 22);
            this.txDetailsDescription.TabIndex = 5;
            this.txDetailsDescription.TextChanged += new System.EventHandler(this.txDetailsDescription_TextChanged);
            // 
            // label1
            // 
            this.label1.AccessibleDescription = "Description";
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(23, 81);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(79, 17);
            this.label1.TabIndex = 4;
            this.label1.Text = "Description";
            // 
            // btResourceDelete
            // 
            this.btResourceDelete.AccessibleDescription = "|Delete";
            this.btResourceDelete.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btResourceDelete.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btResourceDelete.ImageList = this.imageListMain;
            this.btResourceDelete.Location = new System.Drawing.Point(1002, 46);
            this.btResourceDelete.Margin = new System.Windows.Forms.Padding(4, 1, 4, 1);
            this.btResourceDelete.Name = "btResourceDelete";
            this.btResourceDelete.Size = new System.Drawing.Size(30, 34);
            this.btResourceDelete.TabIndex = 41;
            this.btResourceDelete.UseVisualStyleBackColor = true;
            this.btResourceDelete.Click += new System.EventHandler(this.btResourceDelete_Click);
            // 
            // btResourceNew
            // 
            this.btResourceNew.AccessibleDescription = "|ItemNew";
            this.btResourceNew.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btResourceNew.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btResourceNew.ImageList = this.imageListMain;
            this.btResourceNew.Location = new System.Drawing.Point(1002, 10);
            this.btResourceNew.Margin = new System.Windows.Forms.Padding(4, 1, 4, 1);
            this.btResourceNew.Name = "btResourceNew";
            this.btResourceNew.Size = new System.Drawing.Size(30, 34);
            this.btResourceNew.TabIndex = 40;
            this.btResourceNew.UseVisualStyleBackColor = true;
            this.btResourceNew.Click += new System.EventHandler(this.btResourceNew_Click);
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = "openFileDialog";
            // 
            // btEdit
            // 
            this.btEdit.AccessibleDescription = "Edit";
            this.btEdit.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.btEdit.Location = new System.Drawing.Point(136, 592);
            this.btEdit.Name = "btEdit";
            this.btEdit.Size = new System.Drawing.Size(120, 32);
            this.btEdit.TabIndex = 45;
            this.btEdit.Text = "Edit";
            this.btEdit.UseVisualStyleBackColor = true;
            this.btEdit.Click += new System.EventHandler(this.btEdit_Click);
            // 
            // btCancel
            // 
            this.btCancel.AccessibleDescription = "ButtonCancel";
            this.btCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btCancel.Location = new System.Drawing.Point(904, 592);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(127, 32);
            this.btCancel.TabIndex = 46;
            this.btCancel.Text = "&Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Visible = false;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // PublisherResources
            // 
            this.AccessibleDescription = "Resources";
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1036, 628);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btEdit);
            this.Controls.Add(this.btPreview);
            this.Controls.Add(this.btExport);
            this.Controls.Add(this.btSync);
            this.Controls.Add(this.btResourceDelete);
            this.Controls.Add(this.btResourceNew);
            this.Controls.Add(this.gpDetails);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.btHelp);
            this.Controls.Add(this.lvDetails);
            this.Name = "PublisherResources";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Resources";
            this.Load += new System.EventHandler(this.Resources_Load);
            this.Shown += new System.EventHandler(this.Resources_Shown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.gpDetails.ResumeLayout(false);
            this.gpDetails.PerformLayout();
            this.gpDetailsFileMode.ResumeLayout(false);
            this.gpDetailsFileMode.PerformLayout();
            this.gpDetailsTextMode.ResumeLayout(false);
            this.gpDetailsTextMode.PerformLayout();
            this.gpVersion.ResumeLayout(false);
            this.gpVersion.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
