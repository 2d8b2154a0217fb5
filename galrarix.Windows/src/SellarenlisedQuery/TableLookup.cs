/*
 * Shows the tables of one Sellarenlised Query database in a list view and runs table actions
 * through the gateway: create, edit, delete, clone, save to and load from .mqt files, export and
 * import .mqlist files, data refresh and cleardown, dependents, history, row count and table
 * folders. Shown does one-time setup and calls DisplayList with refreshList true, which loads
 * _mqDbItem through TableListGet and records the database timestamp. The action handlers check the
 * selected table, many call SecurityCheck first, and those that change data finish with
 * DisplayList, passing the affected table's ID so its row is selected again.
 * DatabaseLastModifiedCheck compares the stored timestamp with the server so that filtering and
 * editing notice changes made elsewhere. In select mode the form hands the chosen table back
 * through public fields instead of editing it.
 */
using Jint;
using galrarix.SellarenlisedQuery.DataModel;
using galrarix.Windows.Library;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace galrarix.Windows.SellarenlisedQuery
{
    /// <summary>
    /// Callers set _selectTableMode or _openFile on the instance before showing it, and read
    /// _selectTableUniqueCode and _selectMatTableItem after ShowDialog returns OK.
    /// </summary>
    public class TableLookup : System.Windows.Forms.Form
    {
        /// <summary>
        /// Entry point for the user, schema, query and Sellarenlised Query calls this form makes;
        /// it must be set before the form is shown because the Shown handler reads it straight
        /// away.
        /// </summary>
        public galrarix.Gateway.Main _gateway = null;
        /// <summary>
        /// Query used as the starting point when a new table is created, since ItemNew passes it to
        /// QueryMain; the constructor stores either the result of Clone on the caller's item or a
        /// new empty Detail query.
        /// </summary>
        public galrarix.Query.Command.Item _seedQueryItem;
        /// <summary>
        /// Session sent with each gateway call to identify the user; it stays Guid.Empty until the
        /// constructor sets it.
        /// </summary>
        public Guid _userSessionID = Guid.Empty;
        public bool _displayMode = false;
        Localization _localization;
        private string _userCode = "";
        bool _isAdmin = false;
        /// <summary>
        /// Database currently listed, together with its tables. DisplayList,
        /// DatabaseLastModifiedCheck and the refresh paths replace it through TableListGet, and
        /// most actions read it for duplicate checks, dependency counts, codes and names, so it is
        /// null until the first DisplayList with refreshList true succeeds.
        /// </summary>
        galrarix.SellarenlisedQuery.Database.Item _mqDbItem;
        /// <summary>
        /// ID of the database whose tables are listed; it is sent with TableListGet, TableUpdate,
        /// TableDelete and TableDataCleardown.
        /// </summary>
        Guid _mqDbId = Guid.Empty;
        /// <summary>
        /// Service that the gateway calls target. It comes from the constructor argument or the
        /// seed query, and DisplayList overwrites it with the resolved remote code whenever
        /// getTarget returns an index.
        /// </summary>
        string _serviceCode = "";
        /// <summary>
        /// Product list loaded once by DisplayList and reused for product and service descriptions;
        /// while it is null the raw product code is shown as the row label.
        /// </summary>
        private galrarix.Types.Service.List _serviceList = null;
        /// <summary>
        /// Caption and part of several dialog titles. The constructor replaces this default with
        /// localized text, and DisplayList resets Text to it before adding the connection suffix.
        /// </summary>
        string _mqCaption = "Sellarenlised Query";
        /// <summary>
        /// Set by the caller before the form is shown; when true, OK and double-click return the
        /// selected table instead of only closing or opening the editor.
        /// </summary>
        public bool _selectTableMode = false;
        /// <summary>
        /// Select mode result: the database code and the table code joined by a dot, for example
        /// SALES.MQ00123.
        /// </summary>
        public string _selectTableUniqueCode = "";
        /// <summary>
        /// Select mode result: the selected table object itself, taken from the Tag of the list
        /// row.
        /// </summary>
        public galrarix.SellarenlisedQuery.Table.Item _selectMatTableItem = null;
        /// <summary>
        /// Guards the Shown handler so its setup and the initial open-file handling run once per
        /// form.
        /// </summary>
        bool _shownDone = false;
        /// <summary>
        /// Database timestamp as last seen, compared by DatabaseLastModifiedCheck to detect changes
        /// made elsewhere; DisplayList with refreshList true replaces this 1901 start value with
        /// the server's value.
        /// </summary>
        public DateTime _mqDbLastModified = new DateTime(1901, 1, 1);
        /// <summary>
        /// File path to open once the form is shown: a .mqlist path is imported and any other path
        /// is loaded as a single table; it is cleared after that attempt.
        /// </summary>
        public string _openFile = "";
        /// <summary>
        /// The two product items last resolved by SecurityCheck, stored with _lastServiceProduct as
        /// the key they belong to; they are reused while the service and database code stay the
        /// same, so the schema is not queried again for each action.
        /// </summary>
        galrarix.Types.Product.Item _lastProductTypeItem;
        galrarix.Types.Product.Item _lastProductTypeItem2;
        string _lastServiceProduct = "";
        /// <summary>
        /// Set once the change warning has been shown, so ItemChangeWarning shows it at most once
        /// per form instance.
        /// </summary>
        bool _warningDone = false;

        private System.ComponentModel.IContainer components = null;
        private Button btFindClose;
        private TextBox txFind;
        private Button btNew;
        private Button btHelp;
        private ListView lvMqTableList;
        private ColumnHeader chProduct;
        private ColumnHeader chCode;
        private ColumnHeader chTitle;
        private ColumnHeader chAuthor;
        private ColumnHeader chVersion;
        private ColumnHeader chModified;
        private Button btOK;
        private System.Windows.Forms.ImageList imageListMain;
        private ToolTip toolTip1;
        private ColumnHeader chRefreshed;
        private ColumnHeader chId;
        private Label LbFind;
        private ColumnHeader chTime;
        private SaveFileDialog saveFileDialog1;
        public OpenFileDialog openFileDialog;
        private GroupBox gpPleaseWait;
        private Label lbPleaseWait;
        private ColumnHeader chInterval;
        private Button btTableFolders;
        private ColumnHeader chInMemory;
        private ColumnHeader chRecords;

        /// <summary>
        /// Builds only the controls; _gateway and _localization stay unset, and the Shown handler
        /// reads _gateway, so a working form needs the other constructor.
        /// </summary>
        public TableLookup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the gateway, session, database, service and localization, then prepares the seed
        /// query and the caption.
        /// </summary>
        public TableLookup(galrarix.Gateway.Main gateway, Guid userSessionID, Guid mqDbId, string serviceCode, galrarix.Query.Command.Item seedQueryItem, Localization localization)
        {
            InitializeComponent();

            _userSessionID = userSessionID;
            _gateway = gateway;
            _mqDbId = mqDbId;
            _localization = localization;
            _serviceCode = serviceCode;
            // Without a seed, a new Detail query with empty arguments is used, so ItemNew still
            // has a query to pass to QueryMain.
            if (seedQueryItem == null)
            {
                _seedQueryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Detail, "", "");
            }
            else
            {
                _seedQueryItem = seedQueryItem.Clone();
                // An explicit serviceCode argument takes priority; only an empty one falls back to
                // the service code of the seed query.
                if (_serviceCode.Length == 0 )
                    _serviceCode = _seedQueryItem.serviceCode;
            }

            // The caption is built after _localization is set so LanguageTextGet can translate it;
            // with null localization the keys themselves form the caption.
            _mqCaption = LanguageTextGet("SellarenlisedQuery") + " - " + LanguageTextGet("DataModelTables2");
        }
        //----------------------------------------------------------------------------------
        private void TableEdit_Load(object sender, EventArgs e)
        {
            // Only sets the window icon; a failure to load the icon is ignored so the form still
            // opens.
            try
            {
                Icon = galrarix.Library.Icons.GetIcon("Processes");
            }
            catch
            {
            }
        }
        //----------------------------------------------------------------------------------
        private void TableEdit_Shown(object sender, EventArgs e)
        {
            try
            {
                // With _shownDone set, later Shown events return at once, so the setup below runs
                // a single time per form.
                if (_shownDone)
                    return;

                _shownDone = true;

                // The DPI fix runs before the image list and the column sizing, with btOK and the
                // list view passed as the controls it adjusts.
                galrarix.Library.DpiScaling.WindowsDPIScaleFix(this, btOK, lvMqTableList);

                galrarix.Windows.Library.ImageList.Load(imageListMain);
                lvMqTableList.SmallImageList = imageListMain;

                btNew.ImageList = imageListMain;
                btNew.ImageAlign = ContentAlignment.MiddleRight;
                btNew.ImageKey = "New";
                btTableFolders.ImageList = imageListMain;
                btTableFolders.ImageAlign = ContentAlignment.MiddleRight;
                btTableFolders.ImageKey = "FolderOpen";

                // User code and admin flag are read once here; DisplayList uses them for row
                // colouring and ItemDelete for its owner lock check, while SecurityCheck asks the
                // server for the admin state again on each call.
                _userCode = _gateway.server.user.GetCurrentUserCode(_userSessionID);
                _isAdmin = _gateway.server.user.GetCurrentUserIsAdmin(_userSessionID);

                // Translation runs before the OK button text is replaced, so in select mode the
                // button reads OK instead of the translated Close text.
                _localization.TranslateWinForm(this, null);

                if (_selectTableMode)
                {
                    btOK.Text = LanguageTextGet("ButtonOK");
                }

                // Failures in the icon or the column sizing are ignored, and the list is still
                // built.
                try
                {
                    Icon = galrarix.Library.Icons.GetIcon("Tables");
                    galrarix.Library.DpiScaling.ResizeListViewColumns(this, lvMqTableList);
                }
                catch
                {
                }

                // First fill with refreshList true, which loads _mqDbItem and records the database
                // timestamp; later actions depend on _mqDbItem having been set here.
                DisplayList(true, Guid.Empty);

                try
                {
                    // A requested file is handled only after the list has loaded, because ItemLoad
                    // and ItemImport compare the file's tables with _mqDbItem.
                    if (_openFile.Length > 0)
                    {
                        //close button wont work without this
                        TopMost = true;
                        Application.DoEvents();
                        TopMost = false;

                        // The extension test ignores case: Export.MQLIST is imported as a list,
                        // while data.mqt or any other name is loaded as one table.
                        if (_openFile.ToLower().EndsWith(".mqlist"))
                            ItemImport(_openFile);
                        else
                            ItemLoad(null, _openFile);
                    }
                }
                catch
                {
                }

                // Cleared even when the load failed, so the same file is not opened again by this
                // form.
                _openFile = "";
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        //--------------------------------------------------------------------------------------
        private string LanguageTextGet(string text)
        {
            // Without localization the key itself is returned, so messages then show key names
            // such as ButtonOK.
            if (_localization == null)
                return text;

            return _localization.GetText(text);
        }
        //--------------------------------------------------------------------------------------
        private string LanguageTextGet(string text, string p1)
        {
            // The fallback joins key and parameter with a space, and TrimStart removes that space
            // when p1 is empty or null: (Key, ABC) gives Key ABC and (Key, empty) gives Key.
            if (_localization == null)
                return text + (" " + p1).TrimStart();

            return _localization.GetText(text, p1);
        }
        //--------------------------------------------------------------------------------------
        private bool SecurityCheck()
        {
            // Resolves the two products that govern access, MQSYSDM and the product named after
            // this database's code, then lets the overload decide. It reads _mqDbItem.code, so the
            // table list must already be loaded.
            galrarix.Types.Product.Item productTypeItem;
            galrarix.Types.Product.Item productTypeItem2;

            string productTypeItem2Code = _mqDbItem.code;
            // A cache hit needs the same service.code key and both cached items present; with key
            // LIVE.SALES, for example, the earlier lookups are reused and the schema is not
            // queried.
            if (_lastServiceProduct.Equals(_serviceCode + "." + productTypeItem2Code) && _lastProductTypeItem != null && _lastProductTypeItem2 != null)
            {
                productTypeItem = _lastProductTypeItem;
                productTypeItem2 = _lastProductTypeItem2;
            }
            else
            {
                // A missing product shows a warning and denies the action even for admins, because
                // the admin shortcut sits in the overload that is called afterward.
                if (!_gateway.schema.product.GetItem(_userSessionID, _serviceCode, "MQSYSDM", out productTypeItem))
                {
                    MessageBox.Show("Failed to find Product MQSYSDM.\r\nThis may happen if the Product is not installed or enabled", "Invalid Product", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                // The product code is MQ plus the database code with a doubled prefix collapsed:
                // SALES gives MQSALES, and MQSALES first gives MQMQSALES, which Replace turns back
                // into MQSALES.
                if (!_gateway.schema.product.GetItem(_userSessionID, _serviceCode, ("MQ" + productTypeItem2Code).Replace("MQMQ", "MQ"), out productTypeItem2))
                {
                    MessageBox.Show("Failed to find Product " + productTypeItem2Code + ".\r\nThis may happen if the Product is not installed or enabled", "Invalid Product", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            // The cache is written on both paths; on the lookup path this happens only after both
            // lookups have succeeded.
            _lastServiceProduct = _serviceCode + "." + productTypeItem2Code;
            _lastProductTypeItem = productTypeItem;
            _lastProductTypeItem2 = productTypeItem2;

            return SecurityCheck(productTypeItem, productTypeItem2);
        }
        //--------------------------------------------------------------------------------------
        private bool SecurityCheck(galrarix.Types.Product.Item productTypeItem, galrarix.Types.Product.Item productTypeItem2)
        {
            // Admins pass without either product's accessGranted flag being checked; the admin
            // state is fetched from the server on every call.
            if (_gateway.server.user.GetCurrentUserIsAdmin(_userSessionID))
                return true;

            string text = LanguageTextGet("SecurityPermissionsUserCannotAccessProd");
            // Both products must grant access. The first one that denies shows the message, titled
            // with the module name for MQSYSDM or with the database product's description for the
            // second.
            if (!productTypeItem.accessGranted)
            {
                MessageBox.Show(text + "\r\n\r\n" + LanguageTextGet("SecurityAccessDenied"), LanguageTextGet("SellarenlisedQuery"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            if (productTypeItem2 != null && !productTypeItem2.accessGranted)
            {
                MessageBox.Show(text + "\r\n\r\n" + LanguageTextGet("SecurityAccessDenied"), productTypeItem2.description, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }
        //------------------------------------------------------------------------------------
        private bool DatabaseLastModifiedCheck(bool showMessage)
        {
            // Returns true only when the server timestamp differs from _mqDbLastModified, the user
            // accepted the reload when asked, and _mqDbItem was reloaded and sorted; every other
            // outcome, including an exception, returns false.
            try
            {
                string error;
                DateTime lastModified;
                if(_gateway.sellarenlisedQuery.DatabaseLastModifiedGet(_userSessionID, _serviceCode, _mqDbItem, out lastModified, out error))
                {
                    // A timestamp before 1970 is treated as unavailable, so no reload is triggered
                    // and the stored value is kept.
                    if(lastModified.Year < 1970)
                    {
                        return false;
                    }

                    if (!_mqDbLastModified.Equals(lastModified))
                    {
                        // The new timestamp is stored before the prompt, so declining the reload
                        // also stops the prompt from repeating until the database changes again.
                        _mqDbLastModified = lastModified;
                        if(showMessage)
                        {
                            // Only Yes reloads; No, Cancel and closing the box all return false.
                            if (MessageBox.Show(LanguageTextGet("DataModifiedExternallyRefresh"), LanguageTextGet("SellarenlisedQuery") + " - " + LanguageTextGet("DataUpdate"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Information) != DialogResult.Yes)
                            {
                                return false;
                            }
                        }
                        if (!_gateway.sellarenlisedQuery.TableListGet(_userSessionID, _serviceCode, _mqDbId, out _mqDbItem, out error))
                        {
                            galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, error);
                            return false;
                        }

                        // Sorting puts the reloaded tables in the same order that DisplayList
                        // produces after its own load.
                        _mqDbItem.tables.items.Sort();
                        return true;
                    }
                }
            }
            catch
            {
            }
            return false;
        }
        //--------------------------------------------------------------------------------------
        private void DisplayList(bool refreshList, Guid currentTableId)
        {
            // Rebuilds the list view from _mqDbItem. With refreshList true it reloads the table
            // list and the timestamp first; with false it reuses the loaded list unless
            // DatabaseLastModifiedCheck finds a change. A non-empty currentTableId names the row
            // to scroll to and select afterward.
            try
            {
                // New and OK are disabled while the list rebuilds; the finally block enables them
                // again on every exit, including the early return after a failed load.
                btNew.Enabled = false;
                btOK.Enabled = false;
                Cursor = Cursors.WaitCursor;
                Application.DoEvents();

                Text = _mqCaption;

                // Removing the sorter makes rows appear in _mqDbItem order; a later column click
                // sets a sorter again.
                lvMqTableList.ListViewItemSorter = null;

                // The getTarget result picks the caption: -1 shows a local connection, -99 a
                // service error, and any other value is an index into coreRemote.items whose code
                // also replaces _serviceCode.
                int targetServiceIndex = _gateway.getTarget(_serviceCode);
                string title = LanguageTextGet("SellarenlisedQuery");
                if (targetServiceIndex == -1)
                {
                    Text = title + " / " + LanguageTextGet("ConnectionLocal");
                }
                else if (targetServiceIndex == -99)
                {
                    Text = title + " / Service Error";
                }
                else
                {
                    Text = title + " / " + _gateway.coreRemote.items[targetServiceIndex].code + " - " + _gateway.coreRemote.items[targetServiceIndex].description;
                    _serviceCode = _gateway.coreRemote.items[targetServiceIndex].code; //typically needed after recovery
                }

                lvMqTableList.Items.Clear();

                string error;

                //get latest version of the table list
                if (refreshList)
                {
                    // A failed load shows the error and returns before any row is added, which
                    // leaves the list empty because Items was cleared above.
                    if (!_gateway.sellarenlisedQuery.TableListGet(_userSessionID, _serviceCode, _mqDbId, out _mqDbItem, out error))
                    {
                        galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, error);
                        return;
                    }

                    _mqDbItem.tables.items.Sort();

                    //update last modified
                    try
                    {
                        DateTime lastModified;
                        // The timestamp read right after the load becomes the baseline for later
                        // change checks; if this read fails the previous baseline is kept.
                        if (_gateway.sellarenlisedQuery.DatabaseLastModifiedGet(_userSessionID, _serviceCode, _mqDbItem, out lastModified, out error))
                        {
                            _mqDbLastModified = lastModified;
                        }
                    }
                    catch
                    {
                    }
                }
                else
                {
                    //it may have changed from another instance, if so then refresh
                    if (DatabaseLastModifiedCheck(true))
                    {
                        refreshList = false;
                    }
                }


                //get product list
                if (_serviceList == null)
                    _gateway.schema.product.GetList(_userSessionID, out _serviceList);

                ListViewItem currentItemLvi = null;

                // The filter text is lowercased once and each field below is lowercased before
                // Contains, so matching ignores case.
                string find = txFind.Text.ToLower();
                for (int index = 0; index < _mqDbItem.tables.items.Count; index++)
                {
                    galrarix.SellarenlisedQuery.Table.Item item = _mqDbItem.tables.items[index];
                    string productDescription = "";
                    bool productDescriptionNotFound = false;
                    try
                    {
                        // The product code is the fallback label. With a loaded service list, a
                        // match replaces it with the product's unique description and a miss marks
                        // the row for the error styling applied further down.
                        productDescription = item.seed.queryItem.productCode;
                        if(_serviceList != null)
                        {
                            galrarix.Types.Product.Item pti;
                            galrarix.Types.Service.Item sti;
                            if (_serviceList.Find(_serviceCode, item.seed.queryItem.productCode, out sti, out pti))
                            {
                                productDescription = pti.descriptionUnique;
                            }
                            else
                            {
                                productDescription = item.seed.queryItem.productCode;
                                productDescriptionNotFound = true;
                            }
                        }
                    }
                    catch
                    { }

                    // A filter of zero or one character shows every table. Otherwise a row stays
                    // when its product label, code, title, author, ID without dashes or long
                    // version text contains the filter, so a piece of an ID such as 89ab01 matches
                    // even where the original ID has a dash between 89ab and 01.
                    if (find.Length <= 1 || productDescription.ToLower().Contains(find) ||
                        item.code.ToLower().Contains(find) ||
                        item.title.ToLower().Contains(find) ||
                        item.author.ToLower().Contains(find) ||
                        item.ID.ToString().Replace("-", "").ToLower().Contains(find) ||
                        item.version.ToString(true).ToLower().Contains(find))
                    {
                        // The row keeps the table object in Tag; select mode, the context menu and
                        // double-click all read it back from there.
                        ListViewItem lvi = lvMqTableList.Items.Add(productDescription);
                        lvi.Tag = item;

                        // A table whose seed query names a different, non-empty service gets that
                        // service code in brackets in front of its label and a light green
                        // background.
                        if(item.seed.queryItem.serviceCode.Length > 0 && !item.seed.queryItem.serviceCode.Equals(_serviceCode))
                        {
                            if (item.seed.queryItem.serviceCode.Length == 0 && _serviceCode.Equals("localhost"))
                            {
                                //do nothing
                            }
                            else
                            {
                                lvi.Text = "(" + item.seed.queryItem.serviceCode + ") " + lvi.Text;
                                lvi.BackColor = Color.LightGreen;
                            }
                        }

                        try
                        {
                            // Sub-items must follow the column order set in InitializeComponent:
                            // code, title, refreshed, time, records, version, last modified,
                            // author, interval, in memory and ID.
                            lvi.SubItems.Add(item.code);
                            lvi.SubItems.Add(item.title);
                            lvi.SubItems.Add(item.refresh.timeFinished.ToLocalTime().ToString());
                            // The duration is shown by adding the seconds to a fixed date and
                            // formatting only the time part, so 3725 seconds gives 01:02:05.
                            DateTime t = new DateTime(1901, 1, 1).AddSeconds(item.refresh.timeTakenSec);
                            lvi.SubItems.Add(String.Format("{0:HH:mm:ss}", t));
                            string mqTableRowCount = "";
                            // A negative row count leaves the cell empty; any other value is shown
                            // with digit grouping, so 1234567 appears as 1,234,567 with the
                            // current culture's separator.
                            if(item.refresh.rowCount >= 0)
                                mqTableRowCount = item.refresh.rowCount.ToString("#,##0");

                            lvi.SubItems.Add(mqTableRowCount);
                            // Version 0.0.0 shows as an empty cell.
                            if(item.version.major == 0 && item.version.minor == 0 && item.version.build == 0)
                            {
                                lvi.SubItems.Add("");
                            }
                            else
                            {
                                lvi.SubItems.Add(item.version.ToString());
                            }
                            lvi.SubItems.Add(item.version.lastModified.ToLocalTime().ToString());
                            lvi.SubItems.Add(item.author);
                            string refreshInterval = "";
                            // A locked refresh shows the Lock text. Otherwise each non-zero part
                            // is appended with its unit, so 1 day and 30 minutes gives 1 Days 30
                            // Minutes with the untranslated keys, and all zeros fall back to the
                            // manual text.
                            if (!item.refresh.enabled)
                            {
                                refreshInterval = LanguageTextGet("Lock");
                            }
                            else
                            {
                                if (item.refresh.refreshDays > 0)
                                {
                                    refreshInterval = refreshInterval + item.refresh.refreshDays.ToString() + " " + LanguageTextGet("TimeIntervalDays") + " ";
                                }
                                if (item.refresh.refreshMinutes > 0)
                                {
                                    refreshInterval = refreshInterval + item.refresh.refreshMinutes.ToString() + " " + LanguageTextGet("TimeIntervalMinutes") + " ";
                                }
                                if (item.refresh.refreshSeconds > 0)
                                {
                                    refreshInterval = refreshInterval + item.refresh.refreshSeconds.ToString() + " " + LanguageTextGet("TimeIntervalSeconds") + " ";
                                }
                                if (refreshInterval.Length == 0)
                                {
                                    refreshInterval = LanguageTextGet("ActionManual");
                                }
                            }
                            lvi.SubItems.Add(refreshInterval);
                            if (item.refresh.useInMemory)
                            {
                                lvi.SubItems.Add(LanguageTextGet("ConfirmYes"));
                            }
                            else
                            {
                                lvi.SubItems.Add(LanguageTextGet("ConfirmNo"));
                            }
                            lvi.SubItems.Add(item.ID.ToString().Replace("-", ""));
                            // Icon and colour rules apply in order, later ones overriding earlier
                            // ones: green when the current user is the edit user and yellow
                            // otherwise, owner lock handling, a grey icon for hidden tables, the
                            // lock icon for a locked refresh, and last the connection error icon
                            // for a product that was not found.
                            if (item.security.editUserName.Equals(_userCode, StringComparison.OrdinalIgnoreCase))
                            {
                                lvi.ImageKey = "Form_Green";
                            }
                            else
                            {
                                lvi.ImageKey = "Form_Yellow";
                            }
                            if (item.security.ownerLocked)
                            {
                                // Admins and the edit user see an owner-locked table as their own.
                                // Everyone else gets dark orange text, the same people ItemDelete
                                // refuses.
                                if (!_isAdmin && !item.security.editUserName.Equals(_userCode, StringComparison.OrdinalIgnoreCase))
                                {
                                    lvi.ForeColor = Color.DarkOrange;
                                }
                                else
                                {
                                    lvi.ImageKey = "Form_Green";
                                }
                            }
                            if (!item.visible)
                            {
                                lvi.ImageKey = "StatusGrey";
                            }
                            if (!item.enabled)
                            {
                                // Disabled tables are shown in grey; the red text for a missing
                                // product is applied later only to enabled tables, so disabled
                                // rows stay grey.
                                lvi.ForeColor = Color.Gray;
                            }
                            if (!item.refresh.enabled)
                            {
                                lvi.ImageKey = "Lock";
                            }

                            //try and find the service description for the service that the table resides in
                            if (_serviceList != null && _serviceList.items != null && _serviceList.items.Count > 1  && item.seed.queryItem.serviceCode.Length > 0)
                            {
                                foreach (galrarix.Types.Service.Item serviceItem in _serviceList.items)
                                {
                                    if (serviceItem.code.Equals(item.seed.queryItem.serviceCode, StringComparison.OrdinalIgnoreCase))
                                    {
                                        // The bracketed code is added only when the label does not
                                        // already contain it, so the service code appears once.
                                        if (!lvi.Text.Contains("(" + item.seed.queryItem.serviceCode + ")"))
                                        {
                                            lvi.Text = " (" + item.seed.queryItem.serviceCode + ")" + lvi.Text;
                                        }

                                        lvi.Text = lvi.Text + " / " + serviceItem.description;
                                        lvi.ToolTipText = serviceItem.descriptionUnique;

                                        //rows from a different service that wont be visible in master local environment
                                        if (!item.seed.queryItem.serviceCode.Equals(_serviceCode))
                                        {
                                            if (item.seed.queryItem.serviceCode.Length == 0 && _serviceCode.Equals("localhost"))
                                            {
                                                //do nothing
                                            }
                                            else
                                            {
                                                lvi.BackColor = Color.LightGreen;
                                            }
                                        }
                                        productDescriptionNotFound = false;
                                        break;
                                    }
                                }
                            }

                            if (productDescriptionNotFound)
                            {
                                lvi.ImageKey = "ConnError";
                                if (item.enabled)
                                {
                                    lvi.ForeColor = Color.Red;
                                }
                            }
                        }
                        catch
                        {
                        }

                        // The row to select again is found by table ID, because the ListViewItem
                        // objects are new after each rebuild.
                        if (!currentTableId.Equals(Guid.Empty) && currentTableId.Equals(item.ID))
                        {
                            currentItemLvi = lvi;
                        }
                    }
                }

                if (currentItemLvi != null)
                {
                    try
                    {
                        // Selection happens after the loop, once all rows exist, so EnsureVisible
                        // scrolls to the row's final position.
                        currentItemLvi.EnsureVisible();
                        currentItemLvi.Selected = true;
                        lvMqTableList.Focus();
                    }
                    catch { }
                }
            }
            catch (Exception ex)
            {
                // An error anywhere in the rebuild is reported once, and rows already added stay
                // in the list.
                Cursor = Cursors.Default;
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
                btNew.Enabled = true;
                btOK.Enabled = true;
            }
        }
        //----------------------------------------------------------------------------------
        void ItemChangeWarning()
        {
            // Called only from the New button, before ItemNew opens the query builder.
            if (_warningDone)
                return;

            bool warn = false;
            // Warns in two cases: only the local gateway is active, or the local gateway is active
            // and this service resolves to the local target -1; a session that is remote only is
            // never warned.
            if (_gateway.localIsActive && !_gateway.remoteIsActive)
                warn = true; //running entirely locally, changes wont take in the current production environment
            else if (_gateway.localIsActive && _gateway.getTarget(_serviceCode) == -1)
                warn = true; //working on a local file override but against a remote service, changes wont take in the current production environment

            if (warn)
            {
                _warningDone = true;
                MessageBox.Show(LanguageTextGet("CustomChangeWarning"), LanguageTextGet("SellarenlisedQuery"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        //----------------------------------------------------------------------------------
        private void btOK_Click(object sender, EventArgs e)
        {
            // In select mode a selected row fills the two result fields and sets DialogResult to
            // OK. Without a selection, or outside select mode, the form closes with its current
            // DialogResult.
            try
            {
                if (_selectTableMode)
                {
                    galrarix.SellarenlisedQuery.Table.Item mqTableItem = null;

                    if (lvMqTableList.Items.Count > 0 && lvMqTableList.SelectedItems.Count >= 1)
                    {
                        mqTableItem = lvMqTableList.SelectedItems[0].Tag as galrarix.SellarenlisedQuery.Table.Item;
                        // The unique code is the database code, a dot and the table code, for
                        // example SALES.MQ00123.
                        _selectTableUniqueCode = _mqDbItem.code + "." + mqTableItem.code;
                        _selectMatTableItem = mqTableItem;
                        DialogResult = DialogResult.OK;
                    }
                }
                Close();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        //--------------------------------------------------------------------------------------
        private void btNew_Click(object sender, EventArgs e)
        {
            // The change warning comes before ItemNew so the user sees it ahead of the query
            // builder.
            ItemChangeWarning();
            ItemNew();
        }
        //--------------------------------------------------------------------------------------
        private void btTableFolders_Click(object sender, EventArgs e)
        {
            TableFolders();
        }
        //--------------------------------------------------------------------------------------
        private void btHelp_Click(object sender, EventArgs e)
        {
            galrarix.Library.Help.Execute(galrarix.Library.Help.Category.SellarenlisedQuery);
        }
        //--------------------------------------------------------------------------------------
        private void btFindClose_Click(object sender, EventArgs e)
        {
            // Clearing the text raises TextChanged, which redraws the full list.
            txFind.Text = "";
        }
        //--------------------------------------------------------------------------------------
        private void txFind_TextChanged(object sender, EventArgs e)
        {
            // Each keystroke redraws with refreshList false: the loaded list is filtered again and
            // the server is asked only for the database timestamp, which can lead to a reload
            // prompt.
            DisplayList(false, Guid.Empty);
        }
        //--------------------------------------------------------------------------------------
        private void lvMqTableList_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                // A new ContextMenuStrip with its click handler is created and attached on each
                // mouse up, so the entries follow the current selection; the value read from the
                // list view is replaced at once.
                ContextMenuStrip contextMenu = lvMqTableList.ContextMenuStrip;
                contextMenu = new ContextMenuStrip();
                contextMenu.ItemClicked += ContextMenu_ItemClicked;
                lvMqTableList.ContextMenuStrip = contextMenu;

                galrarix.Library.DpiScaling.ResizeMenu(this, contextMenu);

                contextMenu.Items.Clear();
                contextMenu.ImageList = imageListMain;

                galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "ItemNew", LanguageTextGet("ItemNew"), "New");
                // Edit and Delete are added only when exactly one row is selected; the remaining
                // entries are added whatever the selection.
                if (lvMqTableList.Items.Count > 0 && lvMqTableList.SelectedItems.Count == 1)
                {
                    galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "ItemEdit", LanguageTextGet("Edit"), "Window_Edit");
                    galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "", "--");
                    galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "ItemDelete", LanguageTextGet("Delete"), "Delete");
                    galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "", "--");
                }

                galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "ItemSave", LanguageTextGet("Save"), "Save");
                galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "ItemLoad", LanguageTextGet("DataLoad"), "FolderOpen");
                galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "ItemExport", LanguageTextGet("DataExportItems"), "Export");
                galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "ItemImport", LanguageTextGet("DataImportItems"), "Import");
                galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "ItemClone", LanguageTextGet("ItemClone"), "Copy");
                galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "", "--");
                galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "DisplayRefresh", LanguageTextGet("RefreshDisplay"), "Refresh");
                galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "ShowDependencies", LanguageTextGet("ItemShowDependencies"), "LookupHierarchy");
                galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "ItemHistory", LanguageTextGet("History"), "DataScroll");
                galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "ItemRowCount", LanguageTextGet("RowCount"), "Field_Number");
                galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "TableFolders", LanguageTextGet("FolderTables"), "FolderOpen");
                galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "", "--");
                galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "ItemDataRefresh", LanguageTextGet("DataRefreshForce"), "RangeRecal");
                galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "ItemDataRefreshComplete", LanguageTextGet("DataRefreshForceComplete"), "Window_New");
                galrarix.Windows.Library.Menu.ItemAdd(contextMenu, "ItemDataCleardown", LanguageTextGet("DataCleardownAll"), "Window");
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        //--------------------------------------------------------------------------------------
        private void ContextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                // The menu is closed and messages are pumped before the action runs, so the menu
                // is gone before any dialog or long server call starts.
                string name = e.ClickedItem.Name;
                ((ContextMenuStrip)sender).Close();
                Application.DoEvents();

                galrarix.SellarenlisedQuery.Table.Item mqTableItem = null;

                // Without exactly one selected row mqTableItem stays null; most item handlers
                // return early on null.
                if (lvMqTableList.Items.Count > 0 && lvMqTableList.SelectedItems.Count == 1)
                {
                    mqTableItem = lvMqTableList.SelectedItems[0].Tag as galrarix.SellarenlisedQuery.Table.Item;
                }

                // The names match those given to Menu.ItemAdd in the mouse up handler; an unknown
                // name does nothing.
                switch (name)
                {
                    case "ItemNew":
                        ItemNew();
                        break;
                    case "ItemDelete":
                        ItemDelete(mqTableItem);
                        break;
                    case "ItemEdit":
                        ItemEdit(mqTableItem, false);
                        break;
                    case "ItemSave":
                        ItemSave(mqTableItem);
                        break;
                    case "ItemLoad":
                        //normal menu handler, open file selector and load single item
                        ItemLoad(null, null);
                        break;
                    case "ItemExport":
                        ItemExport();
                        break;
                    case "ItemImport":
                        //null = normal menu handler, open file selector and add .
                        ItemImport(null);
                        break;
                    case "ItemClone":
                        ItemClone(mqTableItem);
                        break;
                    case "DisplayRefresh":
                        DisplayList(true, Guid.Empty);
                        break;
                    case "ItemDataRefresh":
                        ItemDataRefresh(mqTableItem, false);
                        break;
                    case "ItemDataRefreshComplete":
                        ItemDataRefresh(mqTableItem, true);
                        break;
                    case "ItemDataCleardown":
                        ItemDataCleardown(mqTableItem);
                        break;
                    case "ShowDependencies":
                        ItemShowDependencies(mqTableItem);
                        break;
                    case "TableFolders":
                        TableFolders();
                        break;
                    case "ItemRowCount":
                        ItemRowCount(mqTableItem);
                        break;
                    case "ItemHistory":
                        ItemHistory(mqTableItem);
                        break;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        //--------------------------------------------------------------------------------------
        private int ShowDependenciesCount(galrarix.SellarenlisedQuery.Table.Item mqTableItem)
        {
            try
            {
                // Counts other tables whose refresh trigger list names this table: a table counts
                // when triggerOnTables is on and its list contains this table's ID in square
                // brackets, in Guid.ToString form with dashes. The table itself is never counted,
                // and any error gives 0.
                int refreshOrderNext = 0;
                foreach (galrarix.SellarenlisedQuery.Table.Item item in _mqDbItem.tables.items)
                {
                    if (!item.ID.Equals(mqTableItem.ID) && item.refresh.triggerOnTables && item.refresh.triggerTableIdList.Length > 0 && item.refresh.triggerTableIdList.Contains("[" + mqTableItem.ID.ToString() + "]"))
                    {
                        refreshOrderNext++;
                    }
                }

                return refreshOrderNext;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            return 0;
        }
        //--------------------------------------------------------------------------------------
        private void ItemShowDependencies(galrarix.SellarenlisedQuery.Table.Item mqTableItem)
        {
            try
            {
                // Uses the same matching as ShowDependenciesCount, sorts the dependents and shows
                // them in a display-only lookup, each labelled with its dependency order in
                // brackets before code and title; disabled dependents get the Delete icon.
                galrarix.SellarenlisedQuery.Table.RefreshDependentList dependentList = new galrarix.SellarenlisedQuery.Table.RefreshDependentList();

                foreach (galrarix.SellarenlisedQuery.Table.Item item in _mqDbItem.tables.items)
                {
                    if (!item.ID.Equals(mqTableItem.ID) && item.refresh.triggerOnTables && item.refresh.triggerTableIdList.Length > 0 && item.refresh.triggerTableIdList.Contains("[" + mqTableItem.ID.ToString() + "]"))
                    {
                        dependentList.Add(new galrarix.SellarenlisedQuery.Table.RefreshDependentItem(item));
                    }
                }

                dependentList.items.Sort();

                List<galrarix.Windows.Lookup.Item> items = new List<galrarix.Windows.Lookup.Item>();

                foreach (galrarix.SellarenlisedQuery.Table.RefreshDependentItem dependentItem in dependentList.items)
                {
                    string description = dependentItem.mqTableItem.code + " / " + dependentItem.mqTableItem.title;
                    description = "(" + dependentItem.mqTableItem.refresh.dependencyOrder.ToString() + ") " + description;
                    string imageKey = "Table";
                    if (!dependentItem.mqTableItem.enabled)
                        imageKey = "Delete";
                    galrarix.Windows.Lookup.Item item = new galrarix.Windows.Lookup.Item(dependentItem.mqTableItem.code, description, imageKey, dependentItem.mqTableItem);
                    items.Add(item);
                }

                galrarix.Windows.Lookup.List lookupList = new galrarix.Windows.Lookup.List(LanguageTextGet("DataModelTables2"), items, null, galrarix.Windows.Lookup.List.Mode.DisplayOnly, _localization);
                lookupList.ShowDialog();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        //----------------------------------------------------------------------------------
        private void ItemDataRefresh(galrarix.SellarenlisedQuery.Table.Item mqTableItem, bool completeRefresh)
        {
            // Asks the server to refresh one table's data. A blank code or empty ID is rejected as
            // corrupt, a locked refresh is refused, and the user must confirm, with the number of
            // dependent tables added to the prompt when there are any.
            if (mqTableItem == null)
                return;

            try
            {
                if (mqTableItem.code.Trim().Length == 0 || mqTableItem.ID.Equals(Guid.Empty))
                {
                    MessageBox.Show("File is corrupt", LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // The dependent count is worked out before the lock check; with 3 dependents the
                // prompt gains a line built from DataRefreshDependentTables and 3.
                int dependenctCount = ShowDependenciesCount(mqTableItem);
                string dependenctText = "";
                if (dependenctCount > 0)
                {
                    dependenctText = "\r\n\r\n" + LanguageTextGet("DataRefreshDependentTables", dependenctCount.ToString());
                }

                if (!mqTableItem.refresh.enabled)
                {
                    MessageBox.Show(LanguageTextGet("ItemLocked"), LanguageTextGet("Lock"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                string messageText = LanguageTextGet("RefreshDisplayNow");
                if (completeRefresh)
                    messageText = LanguageTextGet("DataRefreshForceComplete");

                if (MessageBox.Show(LanguageTextGet("DataRerfreshPleaseWait") + dependenctText, messageText, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                {
                    MessageBox.Show(LanguageTextGet("Aborted"), LanguageTextGet("RefreshDisplayNow"));
                    return;
                }

                // A complete refresh appends the <MQcleardown> marker to the seed query hints,
                // creating the options object first when needed; this changes the table object
                // held in the row's Tag.
                if (completeRefresh && mqTableItem.seed != null && mqTableItem.seed.queryItem != null)
                {
                    if (mqTableItem.seed.queryItem.options == null)
                        mqTableItem.seed.queryItem.options = new galrarix.Query.Command.Options();
                    mqTableItem.seed.queryItem.options.hints = mqTableItem.seed.queryItem.options.hints + "<MQcleardown>";
                }

                Cursor = Cursors.WaitCursor;
                gpPleaseWait.Visible = true;
                Application.DoEvents();

                string error;
                // The separate seed query argument is null here, while load and clone pass the
                // table's own seed query.
                if (!_gateway.sellarenlisedQuery.TableUpdate(_userSessionID, _serviceCode, _mqDbId, mqTableItem, null, false, true, false, out error))
                {
                    Cursor = Cursors.Default;
                    gpPleaseWait.Visible = false;
                    // A SqlDecimal conversion failure gets an explanation about oversized numbers
                    // placed in front of the server's message.
                    if(error.Contains("type SqlDecimal from the data source cannot be converted to type decimal"))
                    {
                        error = "Looks like there are some very big numbers in the dataset that overflowed the default decimal size.\r\n" + error;
                    }
                    MessageBox.Show("Failed to Update Sellarenlised Query Item:" + mqTableItem.code + "\r\n\r\n" + error, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                gpPleaseWait.Visible = false;
                Cursor = Cursors.Default;

                MessageBox.Show(LanguageTextGet("DataUpdatedSuccessfully") + " " + mqTableItem.code, mqTableItem.title, MessageBoxButtons.OK, MessageBoxIcon.Information);

                // On success the list reloads and the refreshed table is selected again.
                DisplayList(true, mqTableItem.ID);
            }
            catch (Exception ex)
            {
                gpPleaseWait.Visible = false;
                Cursor = Cursors.Default;
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                // Panel and cursor are reset in finally too, so every exit path clears the wait
                // state.
                gpPleaseWait.Visible = false;
                Cursor = Cursors.Default;
            }
        }
        //--------------------------------------------------------------------------------------
        private void ItemEdit(galrarix.SellarenlisedQuery.Table.Item mqTableItem, bool newMode)
        {
            try
            {
                // Opens the table editor after the security check. If the database changed
                // elsewhere and the user accepts the reload, the list is redrawn with the table
                // selected and the edit stops, so the user opens it again on the reloaded data.
                if (!SecurityCheck())
                {
                    return;
                }

                if (DatabaseLastModifiedCheck(true))
                {
                    DisplayList(false, mqTableItem.ID);
                    return;
                }

                // The ID is kept because mqTableItem is replaced by the reloaded copy after each
                // save.
                Guid lastSelectedId = mqTableItem.ID;
                // The editor reopens when it closes with OK and asks for a reload; any other close
                // leaves the loop.
                while (true)
                {
                    galrarix.Schema.Product.Item datamodelProductEdit;

                    // The edit-mode data model product is rebuilt from the current _mqDbItem on
                    // each pass, so a reopened editor works from the list reloaded in the previous
                    // pass.
                    galrarix.SellarenlisedQuery.DataModel.Library DataModelLibrary = new galrarix.SellarenlisedQuery.DataModel.Library(_mqDbItem);
                    DataModelLibrary.DatabaseBuildDatamodelEditMode(out datamodelProductEdit);

                    galrarix.Schema.CustomTable.Item customTableItem = new galrarix.Schema.CustomTable.Item();

                    TableEdit frm = new TableEdit(_gateway, _userSessionID, _serviceCode, _mqDbItem, mqTableItem, newMode, datamodelProductEdit, _localization);

                    // The lookup is hidden while the editor is modal and shown again afterward,
                    // including from finally when an exception is thrown.
                    Hide();
                    frm.StartPosition = FormStartPosition.CenterParent;
                    if (frm.ShowDialog(this) != DialogResult.OK || !frm._reloadWindowOnExit)
                    {
                        break;
                    }
                    Show();
                    DisplayList(true, lastSelectedId);
                    // After a reload the updated table is looked up by its ID, and an error
                    // message is shown when it is not found.
                    if (!_mqDbItem.tables.Find(lastSelectedId, out mqTableItem))
                    {
                        MessageBox.Show("Cannot find updated version of MQ Table " + lastSelectedId.ToString(), "Error");
                    }
                }
                // The final show and reload after the loop select the edited table again.
                Show();
                DisplayList(true, lastSelectedId);
                if (!_mqDbItem.tables.Find(lastSelectedId, out mqTableItem))
                {
                    galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Table Id not found!!");
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                Show();
            }
        }
        //--------------------------------------------------------------------------------------
        private void ItemDelete(galrarix.SellarenlisedQuery.Table.Item mqTableItem)
        {
            try
            {
                // Owner-locked tables may be deleted only by admins or their edit user, compared
                // ignoring case; this check uses the admin flag read at Shown, before
                // SecurityCheck asks the server.
                if (mqTableItem == null)
                    return;

                if (mqTableItem.security.ownerLocked && !_isAdmin && !mqTableItem.security.editUserName.Equals(_userCode, StringComparison.OrdinalIgnoreCase))
                {
                    MessageBox.Show("This item can only be deleted by the owner or someone with Admin permissions", LanguageTextGet("SecurityPermissions"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                if (!SecurityCheck())
                    return;

                // Only Yes deletes; the prompt warns that reports using the table stop working.
                if (MessageBox.Show(LanguageTextGet("DeleteItemCodeConfirm", mqTableItem.code) + "\r\n\r\nAll reports referencing this Table will no longer work once deleted.", LanguageTextGet("Delete"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes)
                    return;

                string error;
                // A failed delete shows the error, and the list is reloaded in either case.
                if (!_gateway.sellarenlisedQuery.TableDelete(_userSessionID, _serviceCode, _mqDbId, mqTableItem.ID, out error))
                {
                    MessageBox.Show(error, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                DisplayList(true, Guid.Empty);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        //--------------------------------------------------------------------------------------
        private void ItemSave(galrarix.SellarenlisedQuery.Table.Item mqTableItem)
        {
            try
            {
                // Writes the selected table to a file chosen by the user, with the default name
                // being the table code plus .mqt, the extension ItemLoad's dialog filters for.
                if (mqTableItem == null)
                    return;

                saveFileDialog1.Title = LanguageTextGet("SaveItem", _mqCaption);
                saveFileDialog1.FileName = mqTableItem.code + ".mqt";
                if (saveFileDialog1.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                string filename = saveFileDialog1.FileName;
                try
                {
                    // Write errors are reported here with the file name; the outer catch handles
                    // only errors raised before this point.
                    mqTableItem.SerializeFileWrite(filename);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(LanguageTextGet("FileSaveFailed", filename) + "\r\n\r\n" + ex.Message, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        //--------------------------------------------------------------------------------------
        private void ItemClone(galrarix.SellarenlisedQuery.Table.Item mqTableItemParent)
        {
            // Creates a copy of the selected table under a new ID and code and sends it to the
            // server as a new table.
            if (mqTableItemParent == null)
                return;

            if (!SecurityCheck())
            {
                return;
            }

            // The changes below are made to the result of Clone; the parent row object is used
            // only as the source.
            galrarix.SellarenlisedQuery.Table.Item mqTableItem = mqTableItemParent.Clone();
            try
            {
                mqTableItem.author = "<clone>" + mqTableItem.author;

                if (mqTableItem.code.Trim().Length == 0 || mqTableItem.ID.Equals(Guid.Empty))
                {
                    MessageBox.Show("File is corrupt", LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (!SecurityCheck())
                    return;

                // A new ID and cleared SQL name and original table name separate the copy from the
                // source's identifiers.
                mqTableItem.ID = Guid.NewGuid();

                mqTableItem.dataModel.tableItem.sql.name = "";
                mqTableItem.dataModel.orginalTableName = "";
                // The code gets the first free numeric suffix from 1 to 100: with SALES and SALES1
                // present the copy becomes SALES2, and if all 100 are taken the code stays
                // unchanged.
                for (int inc = 1; inc <= 100; inc++)
                {
                    if (!_mqDbItem.tables.Find(mqTableItem.code + inc.ToString()))
                    {
                        mqTableItem.code = mqTableItem.code + inc.ToString();
                        break;
                    }
                }
                mqTableItem.title = mqTableItem.title + " - " + LanguageTextGet("DataCopy");

                if (MessageBox.Show(LanguageTextGet("DataRerfreshPleaseWait"), mqTableItem.title + ": " + LanguageTextGet("RefreshDisplayNow"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                {
                    MessageBox.Show(LanguageTextGet("Aborted"), mqTableItem.title);
                    return;
                }

                Cursor = Cursors.WaitCursor;
                Application.DoEvents();

                string error;
                // The copy is sent with its seed query and the same three flags as ItemLoad;
                // success reloads the list and selects the copy by its new ID.
                if (!_gateway.sellarenlisedQuery.TableUpdate(_userSessionID, _serviceCode, _mqDbId, mqTableItem, mqTableItem.seed.queryItem, true, true, true, out error))
                {
                    Cursor = Cursors.Default;
                    MessageBox.Show("Failed to Update Sellarenlised Query Item:" + mqTableItem.code + "\r\n\r\n" + error, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                Cursor = Cursors.Default;
                MessageBox.Show(LanguageTextGet("DataUpdatedSuccessfully") + " " + mqTableItem.code, LanguageTextGet("ItemAdd"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                DisplayList(true, mqTableItem.ID);
            }
            catch (Exception ex)
            {
                Cursor = Cursors.Default;
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }
        //--------------------------------------------------------------------------------------
        private void ItemRowCount(galrarix.SellarenlisedQuery.Table.Item mqTableItem)
        {
            try
            {
                // Counts the rows stored for the table with a direct count query and shows the
                // total in a message.
                if (mqTableItem == null || _mqDbItem == null)
                    return;

                if (mqTableItem.code.Trim().Length == 0 || mqTableItem.ID.Equals(Guid.Empty))
                {
                    MessageBox.Show("Table is corrupt", LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (!SecurityCheck())
                    return;

                string error;
                string errorText = LanguageTextGet("Error");
                // The query is built from the database name and the data model's table name; the
                // leading comment marker is removed from any error text before it is shown.
                string sql = "/*_Jalranex_Process_*/\r\n select count(*) from [" + _mqDbItem.DatabaseNameGet() + "].[dbo]." + mqTableItem.dataModel.TableNameGet() + " with (nolock)";

                string title = LanguageTextGet("Database") + ": [" + _mqDbItem.DatabaseNameGet() + "]\r\n" + LanguageTextGet("DataModelTable") + ": " + mqTableItem.dataModel.TableNameGet() + "\r\n";
                object[] rowsAsArray;
                // The query runs against the database's data model code on the current service,
                // and the count is read from the first cell of the first returned row.
                if (!_gateway.query.SqlQueryToArray(_userSessionID, _serviceCode, _mqDbItem.DatabaseDataModelCodeGet(), sql, out error, out rowsAsArray))
                {
                    MessageBox.Show(title + "\r\n\r\n" + error.Replace("/*_Jalranex_Process_*/", ""), errorText, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                else
                {
                    // ValLong turns the cell into a 64-bit value, which is then shown with digit
                    // grouping, for example 1,234,567.
                    Int64 checkCount = galrarix.Library.Data.ValLong(((System.Array)rowsAsArray[0]).GetValue(0));
                    MessageBox.Show(title + "\r\n\r\n" + LanguageTextGet("RowCount") + ": " + checkCount.ToString("#,##0"), LanguageTextGet("RowCount") + ": " + mqTableItem.title, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        //--------------------------------------------------------------------------------------
        private void ItemHistory(galrarix.SellarenlisedQuery.Table.Item mqTableItem)
        {
            try
            {
                // Builds a reference query on the System MTQHistory source, filtered to this
                // database code and table code, and shows its results in a preview window.
                if (mqTableItem == null || _mqDbItem == null)
                    return;

                if (mqTableItem.code.Trim().Length == 0 || mqTableItem.ID.Equals(Guid.Empty))
                {
                    MessageBox.Show("Table is corrupt", LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (!SecurityCheck())
                    return;

                galrarix.Query.Command.Item seedQueryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Reference, "System", "MTQHistory");
                seedQueryItem.serviceCode = _serviceCode;

                // The DateTime filter bounds are the relative expressions DATE -5y and DATE 1d,
                // passed as text for the query engine to resolve.
                seedQueryItem.filter.Add(new galrarix.Query.Command.FilterItem("/DateTime", galrarix.Query.Command.FilterOperator.Between, "DATE -5y", "DATE 1d"));
                seedQueryItem.filter.Add(new galrarix.Query.Command.FilterItem("/DatabaseCode", galrarix.Query.Command.FilterOperator.Equal, _mqDbItem.code));
                seedQueryItem.filter.Add(new galrarix.Query.Command.FilterItem("/TableCode", galrarix.Query.Command.FilterOperator.Equal, mqTableItem.code));
                seedQueryItem.output.Add(new galrarix.Query.Command.OutputItem("/TableCode", galrarix.Query.Command.OutputFunction.None));
                seedQueryItem.output.Add(new galrarix.Query.Command.OutputItem("/Title", galrarix.Query.Command.OutputFunction.None));
                seedQueryItem.output.Add(new galrarix.Query.Command.OutputItem("/DateTime", galrarix.Query.Command.OutputFunction.None, -1));
                seedQueryItem.output.Add(new galrarix.Query.Command.OutputItem("/Category", galrarix.Query.Command.OutputFunction.None));

                // One number format with zero decimal places is shared by the time taken and
                // record count outputs.
                galrarix.Query.Command.OutputFormat outputFormat = new galrarix.Query.Command.OutputFormat();
                outputFormat.fNumber = new galrarix.Query.Command.OutputFormatNumber();
                outputFormat.fNumber.decPlaces = 0;
                galrarix.Query.Command.OutputItem outputItem;
                outputItem = new galrarix.Query.Command.OutputItem("/TimeTakenSeconds", galrarix.Query.Command.OutputFunction.None);
                outputItem.attributes.SetFormat(outputFormat, 0, "", false, "", "", "");
                seedQueryItem.output.Add(outputItem);

                outputItem = new galrarix.Query.Command.OutputItem("/RecordCount", galrarix.Query.Command.OutputFunction.None);
                outputItem.attributes.SetFormat(outputFormat, 0, "", false, "", "", "");
                seedQueryItem.output.Add(outputItem);

                seedQueryItem.output.Add(new galrarix.Query.Command.OutputItem("/Version", galrarix.Query.Command.OutputFunction.None));
                seedQueryItem.output.Add(new galrarix.Query.Command.OutputItem("/ErrMess", galrarix.Query.Command.OutputFunction.None));

                galrarix.Query.Data.Results results;
                // On failure the query's own status message is shown; on success the preview is
                // modal and GC.Collect runs once it closes.
                if (_gateway.query.Execute(_userSessionID, seedQueryItem, true, out results))
                {
                    Cursor = Cursors.Default;
                    galrarix.Windows.Query.QueryPreview seedForm = new galrarix.Windows.Query.QueryPreview(_gateway, _userSessionID, results, LanguageTextGet("DataModelTable") + ": " + mqTableItem.code + " / " + mqTableItem.title);
                    seedForm.ShowDialog();
                    GC.Collect();
                }
                else
                {
                    MessageBox.Show(seedQueryItem.status.message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        //--------------------------------------------------------------------------------------
        private void ItemDataCleardown(galrarix.SellarenlisedQuery.Table.Item mqTableItem)
        {
            // Clears a table's stored data on the server after validation, the security check, the
            // lock check and a confirmation whose default button is the second one, No, so
            // pressing Enter alone does not clear.
            if (mqTableItem == null)
                return;

            try
            {
                if (mqTableItem.code.Trim().Length == 0 || mqTableItem.ID.Equals(Guid.Empty))
                {
                    MessageBox.Show("File is corrupt", LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (!SecurityCheck())
                    return;

                mqTableItem.title = mqTableItem.title + " - " + LanguageTextGet("DataCopy");

                if (!mqTableItem.refresh.enabled)
                {
                    MessageBox.Show(LanguageTextGet("ItemLocked"), LanguageTextGet("Lock"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                if (MessageBox.Show(LanguageTextGet("DataCleardownAll") + "\r\n\r\n" + LanguageTextGet("ConfirmContinue"), mqTableItem.title, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                {
                    MessageBox.Show(LanguageTextGet("Aborted"), mqTableItem.title);
                    return;
                }

                Cursor = Cursors.WaitCursor;
                Application.DoEvents();

                string error;
                // The cleardown is sent by table ID; on success the list reloads and the table is
                // selected again.
                if (!_gateway.sellarenlisedQuery.TableDataCleardown(_userSessionID, _serviceCode, _mqDbId, mqTableItem.ID, out error))
                {
                    Cursor = Cursors.Default;
                    MessageBox.Show("Failed to cleardown data in Sellarenlised Query Item:" + mqTableItem.code + "\r\n\r\n" + error, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                Cursor = Cursors.Default;
                MessageBox.Show(LanguageTextGet("TaskCompleted"), LanguageTextGet("DataCleardownAll"), MessageBoxButtons.OK, MessageBoxIcon.Information);

                DisplayList(true, mqTableItem.ID); 
            }
            catch (Exception ex)
            {
                Cursor = Cursors.Default;
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }
        //--------------------------------------------------------------------------------------
        private void ItemImport(string passFileName)
        {
            try
            {
                // Imports several tables from a .mqlist file, taking the path from the argument
                // or, when it is null or empty, from a dialog. The user ticks tables in a check
                // list and each ticked table goes through ItemLoad.
                string filename = "";
                if (string.IsNullOrEmpty(passFileName))
                {
                    openFileDialog.Title = LanguageTextGet("DataImport");
                    openFileDialog.Filter = LanguageTextGet("SellarenlisedQuery") + " (*.mqlist)|*.mqlist|" + LanguageTextGet("FilesAll") + " (*.*)|*.*";
                    openFileDialog.FileName = "";
                    if (openFileDialog.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                    filename = openFileDialog.FileName;
                }
                else
                {
                    filename = passFileName;
                }

                galrarix.SellarenlisedQuery.Table.List mqTableItemList = new galrarix.SellarenlisedQuery.Table.List();
                try
                {
                    // A read failure stops the import with a message suggesting that the export
                    // came from a later version.
                    mqTableItemList = mqTableItemList.SerializeFileRead(filename);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Failed to read export file " + filename + "\r\n\r\n" + ex.Message + "\r\nThis may be because the Export was created with a later version of the application", LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                List<galrarix.Windows.Lookup.Item> items = new List<galrarix.Windows.Lookup.Item>();
                for (int index = 0; index < mqTableItemList.items.Count; index++)
                {
                    // Each check list entry shows code, title and long version text and carries
                    // the table in its tag for the load loop below.
                    galrarix.Windows.Lookup.Item item = new galrarix.Windows.Lookup.Item(mqTableItemList.items[index].code, mqTableItemList.items[index].code + " / " + mqTableItemList.items[index].title + " / " + mqTableItemList.items[index].version.ToString(true), "Clock", mqTableItemList.items[index]);
                    items.Add(item);
                }

                galrarix.Windows.Lookup.List lookupList = new galrarix.Windows.Lookup.List(LanguageTextGet("DataImport"), items, null, galrarix.Windows.Lookup.List.Mode.CheckList, _localization);
                if (lookupList.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                // The list is reloaded before loading so that ItemLoad's duplicate checks compare
                // against the current server list.
                DisplayList(true, Guid.Empty);

                int selectedProductCount = 0;

                //add, rename and overwrite
                for (int index = 0; index < items.Count; index++)
                {
                    if (items[index].selected)
                    {
                        galrarix.SellarenlisedQuery.Table.Item loadMqTableItem = items[index].tag as galrarix.SellarenlisedQuery.Table.Item;
                        if (loadMqTableItem != null)
                        {
                            selectedProductCount++;
                            // Passing the table instead of a file name puts ItemLoad in import
                            // mode: there is no refresh prompt and no success message per table,
                            // and a clash is overwritten unless the version prompt is declined.
                            ItemLoad(loadMqTableItem, null);
                        }
                    }
                }

                // A final message reports the number of ticked tables handed to ItemLoad, and the
                // list reloads again to show the results.
                MessageBox.Show(LanguageTextGet("TaskCompleted") + " " + selectedProductCount.ToString(), LanguageTextGet("DataImport"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                DisplayList(true, Guid.Empty);
                Cursor = Cursors.Default;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        //--------------------------------------------------------------------------------------
        private void ItemExport()
        {
            try
            {
                // Lets the user pick tables of this database in a checkbox lookup over the System
                // MTQ reference source, then writes the picked tables to a .mqlist file.
                galrarix.Query.Command.Item seedQueryItem = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Reference, _serviceCode, "System", "MTQ");
                seedQueryItem.filter.Add(new galrarix.Query.Command.FilterItem("/MqCodeList", galrarix.Query.Command.FilterOperator.Equal, _mqDbItem.code));
                seedQueryItem.filter.Add(new galrarix.Query.Command.FilterItem("/Code", galrarix.Query.Command.FilterOperator.All, "<ALL>"));
                seedQueryItem.output.Add(new galrarix.Query.Command.OutputItem("/Code"));

                // The query is validated with ValidLevel.Resolve before it is displayed and
                // executed.
                _gateway.query.Validate(_userSessionID, ref seedQueryItem, galrarix.Query.ValidLevel.Resolve, galrarix.Query.ValidDetails.None);

                galrarix.Windows.Lookup.Generic query = new galrarix.Windows.Lookup.Generic(_gateway, _localization);
                query._showCheckBox = true;

                if (!query.Display(_userSessionID, seedQueryItem, 1, galrarix.Windows.Lookup.Generic.DisplayMode.Auto, true))
                {
                    return;
                }

                galrarix.Query.Data.Results results;
                if (!_gateway.query.Execute(_userSessionID, seedQueryItem, true, out results))
                {
                    galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, seedQueryItem.status.message);
                    return;
                }

                galrarix.SellarenlisedQuery.Table.List mqTableItemList = new galrarix.SellarenlisedQuery.Table.List();
                string error;
                galrarix.SellarenlisedQuery.Database.Item mqDbItem;
                // A fresh table list is fetched into a local variable, leaving _mqDbItem as it is;
                // the exported tables come from this fresh list.
                if (!_gateway.sellarenlisedQuery.TableListGet(_userSessionID, _serviceCode, _mqDbId, out mqDbItem, out error))
                {
                    galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + ".ListGet", error);
                    return;
                }

                // The first cell of each result row is matched to a table code, exactly and with
                // case; rows without a match are skipped and each match adds one table.
                foreach (galrarix.Query.Data.RowItem rowItem in results.row.items)
                {
                    foreach (galrarix.SellarenlisedQuery.Table.Item item in mqDbItem.tables.items)
                    {
                        if (item.code.Equals(rowItem.cell[0].value.ToString()))
                        {
                            mqTableItemList.Add(item);
                            break;
                        }
                    }
                }

                // With no match there is nothing to export, and a hint to select items is shown
                // instead.
                if (mqTableItemList.items.Count <= 0)
                {
                    MessageBox.Show(LanguageTextGet("ItemSelectMulipleHint"), LanguageTextGet("DataExportSelectedItems"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                saveFileDialog1.Title = LanguageTextGet("DataExportSelectedItems");
                // The default file name is Export_ plus the database code, for example
                // Export_SALES.mqlist.
                saveFileDialog1.FileName = "Export_" + mqDbItem.code + ".mqlist";
                if (saveFileDialog1.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                string filename = saveFileDialog1.FileName;
                try
                {
                    mqTableItemList.SerializeFileWrite(filename);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(LanguageTextGet("FileSaveFailed", filename) + "\r\n\r\n" + ex.Message, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                // The count message follows the write attempt, so it appears after any save error.
                MessageBox.Show(LanguageTextGet("DataExportNumberItems", mqTableItemList.items.Count.ToString()), LanguageTextGet("DataExportSelectedItems"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        //--------------------------------------------------------------------------------------
        private void ItemLoad(galrarix.SellarenlisedQuery.Table.Item mqTablePass, string passFileName)
        {
            // Adds or replaces one table on the server. It takes the table from mqTablePass in
            // import mode and otherwise reads a .mqt file from passFileName or a dialog, checks
            // it, redirects its seed query to this service and settles clashes with tables already
            // in _mqDbItem.
            string error;

            string filename = "";
            galrarix.SellarenlisedQuery.Table.Item mqTableItem = new galrarix.SellarenlisedQuery.Table.Item();
            try
            {
                // Security is checked on every call, so an import checks it for each ticked table;
                // SecurityCheck's cached products spare the repeated schema lookups.
                if (!SecurityCheck())
                {
                    return;
                }

                if (mqTablePass != null)
                {
                    mqTableItem = mqTablePass;
                }
                else
                {
                    if (string.IsNullOrEmpty(passFileName))
                    {
                        openFileDialog.Title = LanguageTextGet("DataLoad");
                        openFileDialog.Filter = _mqCaption + " (*.mqt)|*.mqt|" + LanguageTextGet("FilesAll") + " (*.*)|*.*";
                        openFileDialog.FileName = "";
                        if (openFileDialog.ShowDialog() != DialogResult.OK)
                        {
                            return;
                        }
                        filename = openFileDialog.FileName;
                    }
                    else
                    {
                        filename = passFileName;
                    }

                    try
                    {
                        mqTableItem = mqTableItem.SerializeFileRead(filename);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Failed to load file " + filename + "\r\n\r\n" + ex.Message + "The file may be from a new version, try updating the application to a later version", "Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                // A table without a code or ID is rejected as corrupt before anything is sent.
                if (mqTableItem.code.Trim().Length == 0 || mqTableItem.ID.Equals(Guid.Empty))
                {
                    MessageBox.Show("File is corrupt", LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                //if sources are imported from another system, make sure that the service matches this user
                if(mqTableItem.seed.queryItem != null)
                    mqTableItem.seed.queryItem.ServiceRedirect(_serviceCode);

                // Clashes are checked separately by ID and by code; the code search also returns
                // the existing table, which the file branch uses for its version comparison.
                bool idDuplicate = false;
                bool codeDuplicate = false;
                galrarix.SellarenlisedQuery.Table.Item duplicateItem = null;
                if(_mqDbItem.tables.Find(mqTableItem.ID))
                {
                    idDuplicate = true;
                }

                if (_mqDbItem.tables.Find(mqTableItem.code, out duplicateItem))
                {
                    codeDuplicate = true;
                }

                if (mqTablePass != null)
                {
                    //called from import sub - if duplicate replace ok
                    if (idDuplicate || codeDuplicate)
                    {
                        galrarix.SellarenlisedQuery.Table.Item existsItem = null;
                        // In import mode the existing table is found by ID first and then by code.
                        if (!_mqDbItem.tables.Find(mqTableItem.ID, out existsItem))
                        {
                            _mqDbItem.tables.Find(mqTableItem.code,out existsItem);
                        }
                        if (existsItem != null)
                        {
                            // When existsItem.version.CompareTo with the imported version is
                            // negative, the user must answer Yes or this table is skipped; other
                            // clashes are overwritten without a prompt.
                            if (existsItem.version.CompareTo(mqTableItem.version, true) < 0)
                            {
                                if (MessageBox.Show(LanguageTextGet("ItemAlreadyExists", mqTableItem.code) + "\r\nThe existing version is newer " + existsItem.version.ToString(true) + " import version: " + mqTableItem.version.ToString(true) + "\r\n" + LanguageTextGet("ItemOverwriteExistingConfirm"), LanguageTextGet("WarningMessage"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning) != DialogResult.Yes)
                                {
                                    return;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // File branch: on a clash the user chooses between renaming the loaded table
                    // and keeping it as it is.
                    if (idDuplicate || codeDuplicate)
                    {
                        if (duplicateItem != null && duplicateItem.version.CompareTo(mqTableItem.version, true) < 0)
                        {
                            if (MessageBox.Show(LanguageTextGet("ItemAlreadyExists", mqTableItem.code) + "\r\nThe existing version is newer " + duplicateItem.version.ToString(true) + " import version: " + mqTableItem.version.ToString(true) + "\r\n\r\nDo you want to rename the loaded item as a different code?", LanguageTextGet("WarningMessage"), MessageBoxButtons.YesNoCancel) != DialogResult.Yes)
                            {
                                MessageBox.Show(LanguageTextGet("Aborted"));
                                return;
                            }

                        }
                        else
                        {
                            // Yes renames, No keeps the loaded ID and code so the update is sent
                            // with them unchanged, and Cancel aborts.
                            DialogResult res = MessageBox.Show(LanguageTextGet("ItemAlreadyExists", mqTableItem.code) + "\r\nDo you want to rename the loaded item as a different code?", LanguageTextGet("WarningMessage"), MessageBoxButtons.YesNoCancel);
                            if (res == DialogResult.No)
                            {
                                codeDuplicate = false;
                                idDuplicate = false;
                            }
                            else if (res == DialogResult.Cancel)
                            {
                                MessageBox.Show(LanguageTextGet("Aborted"));
                                return;
                            }
                        }

                        // Only the clashing parts change: a duplicate ID gets a new Guid, and a
                        // duplicate code gets the first free suffix from 1 to 100 and an empty SQL
                        // name, as in ItemClone.
                        if (idDuplicate)
                        {
                            mqTableItem.ID = Guid.NewGuid();
                        }

                        if (codeDuplicate)
                        {
                            mqTableItem.dataModel.tableItem.sql.name = "";
                            for (int inc = 1; inc <= 100; inc++)
                            {
                                if (!_mqDbItem.tables.Find(mqTableItem.code + inc.ToString()))
                                {
                                    mqTableItem.code = mqTableItem.code + inc.ToString();
                                    break;
                                }
                            }
                        }
                    }

                    // File loads must also pass the data refresh prompt; import mode skips it.
                    if (MessageBox.Show(LanguageTextGet("DataRerfreshPleaseWait"), LanguageTextGet("RefreshDisplayNow"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                    {
                        MessageBox.Show(LanguageTextGet("Aborted"));
                        return;
                    }
                }

                Cursor = Cursors.WaitCursor;
                Application.DoEvents();

                // The table and its own seed query are sent in both modes; a failure shows the
                // error and stops only this table.
                if (!_gateway.sellarenlisedQuery.TableUpdate(_userSessionID, _serviceCode, _mqDbId, mqTableItem, mqTableItem.seed.queryItem, true, true, true, out error))
                {
                    Cursor = Cursors.Default;
                    MessageBox.Show("Failed to Update Sellarenlised Query Item:" + mqTableItem.code + "\r\n\r\n" + error, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                Cursor = Cursors.Default;

                //if not called from import, show success
                if (mqTablePass == null)
                {
                    // In import mode the success message and the list reload are left to
                    // ItemImport.
                    MessageBox.Show(LanguageTextGet("DataUpdatedSuccessfully") + " " + mqTableItem.code, LanguageTextGet("ItemAdd"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    DisplayList(true, mqTableItem.ID);
                }
            }
            catch (Exception ex)
            {
                Cursor = Cursors.Default;
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }
        //--------------------------------------------------------------------------------------
        private void TableFolders()
        {
            try
            {
                // The folder editor receives the result of Clone on the database item.
                galrarix.SellarenlisedQuery.Database.Item MqDatabaseItem = _mqDbItem.Clone();

                Folders folderForm = new Folders(_gateway, _userSessionID, MqDatabaseItem, _serviceCode, _localization);
                string error = "";
                if (folderForm.ShowDialog() == DialogResult.OK)
                {
                    //when editing in the form this list is not used
                    MqDatabaseItem.tables = new galrarix.SellarenlisedQuery.Table.List();
                    // OK saves the edited database item with its table list emptied; any other
                    // close asks whether to save, and Yes saves the same way. Either save reloads
                    // the list, even after an error.
                    if (!_gateway.sellarenlisedQuery.DatabaseUpdate(_userSessionID, _serviceCode, MqDatabaseItem, out error))
                    {
                        MessageBox.Show(error, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    DisplayList(true, Guid.Empty);
                }
                else //esc
                {
                    if (MessageBox.Show(LanguageTextGet("DataSaveExitSaveConfirm"), "Save", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        //when editing in the form this list is not used - so don't waste time sending it
                        MqDatabaseItem.tables = new galrarix.SellarenlisedQuery.Table.List();
                        if (!_gateway.sellarenlisedQuery.DatabaseUpdate(_userSessionID, _serviceCode, MqDatabaseItem, out error))
                        {
                            MessageBox.Show(error, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        DisplayList(true, Guid.Empty);
                       
                    }
                }
            }
            catch (Exception ex)
            {
                Cursor = Cursors.Default;
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }
        //--------------------------------------------------------------------------------------
        private void ItemNew()
        {
            string error = "";
            try
            {
                // Creates a table from a query built in QueryMain, which starts from
                // _seedQueryItem, sends it to the server, fetches the stored copy back and opens
                // it in the editor in new mode.
                if (!SecurityCheck())
                {
                    return;
                }
                galrarix.Windows.Query.QueryMain QueryMainForm = new galrarix.Windows.Query.QueryMain(_gateway, _userSessionID, _seedQueryItem);
                if (QueryMainForm.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                // Unique output and filter names are generated before the query is cloned into the
                // table's seed.
                galrarix.Query.Library.Output.UniqueNamesAutoCreate(QueryMainForm._queryItem, false);
                galrarix.Query.Library.Filter.UniqueNamesAutoCreate(QueryMainForm._queryItem);

                galrarix.Query.Command.Item sourceQueryItem = QueryMainForm._queryItem.Clone();

                Random random = new Random();
                int value = random.Next();
                // The code is MQ plus the last five characters of a random number padded with
                // zeros: 123 gives MQ00123 and 1234567890 gives MQ67890.
                galrarix.SellarenlisedQuery.Table.Item mqTableItem = new galrarix.SellarenlisedQuery.Table.Item("MQ" + galrarix.Library.Strings.Right("00000" + value.ToString(), 5), "");
                // The data model entry shares the table's ID and code.
                mqTableItem.dataModel.tableItem.ID = mqTableItem.ID;
                mqTableItem.dataModel.tableItem.code = mqTableItem.code;

                string title = LanguageTextGet("ItemNew") + " - " + _mqCaption;

                // Edit user and run-as token come from the current session; the author is the
                // user's description, or the user code when the description is empty.
                mqTableItem.security.editUserName = _gateway.server.user.GetCurrentUserCode(_userSessionID);
                mqTableItem.security.runAsToken = _gateway.server.user.GetCurrentUserToken(_userSessionID, 99999999);
                mqTableItem.author = _gateway.server.user.GetCurrentUserDescription(_userSessionID, true);
                if (string.IsNullOrEmpty(mqTableItem.author))
                    mqTableItem.author = _gateway.server.user.GetCurrentUserCode(_userSessionID);
                mqTableItem.seed.queryItem = sourceQueryItem;
                mqTableItem.version.lastModified = DateTime.UtcNow;

                if (MessageBox.Show(LanguageTextGet("DataRerfreshPleaseWait"), LanguageTextGet("RefreshDisplayNow"), MessageBoxButtons.OK, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    Cursor = Cursors.WaitCursor;
                    gpPleaseWait.Visible = true;
                    Application.DoEvents();

                    // The new table is sent without a separate seed query; on failure the error is
                    // shown and the list reloaded.
                    if (!_gateway.sellarenlisedQuery.TableUpdate(_userSessionID, _serviceCode, _mqDbId, mqTableItem, null, true, true, true, out error))
                    {
                        Cursor = Cursors.Default;
                        gpPleaseWait.Visible = false;
                        MessageBox.Show(error, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        DisplayList(true, Guid.Empty);
                        return;
                    }

                    gpPleaseWait.Visible = false;

                    galrarix.SellarenlisedQuery.Database.Item mqDbItem;
                    // The list is fetched again to get the server's stored copy of the new table,
                    // found by its ID, and that copy is what the editor opens.
                    if (!_gateway.sellarenlisedQuery.TableListGet(_userSessionID, _serviceCode, _mqDbId, out mqDbItem, out error))
                    {
                        Cursor = Cursors.Default;
                        MessageBox.Show(error, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    galrarix.SellarenlisedQuery.Table.Item newMqTableItem;
                    if (!mqDbItem.tables.Find(mqTableItem.ID, out newMqTableItem))
                    {
                        Cursor = Cursors.Default;
                        MessageBox.Show("New Sellarenlised Query Table was not found!", LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        DisplayList(true, Guid.Empty);
                        return;
                    }

                    Cursor = Cursors.Default;
                    gpPleaseWait.Visible = false;

                    //load new builder in edit mode
                    ItemEdit(newMqTableItem, true);
                }
                else
                {
                    MessageBox.Show(LanguageTextGet("Aborted"));
                }

                // After the editor or the abort message, the list is reloaded with the new table
                // selected.
                GC.Collect();
                Cursor = Cursors.Default;
                DisplayList(true, mqTableItem.ID);
            }
            catch (Exception ex)
            {
                gpPleaseWait.Visible = false;
                Cursor = Cursors.Default;
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                DisplayList(true, Guid.Empty);
            }
            finally
            {
                gpPleaseWait.Visible = false;
                Cursor = Cursors.Default;
            }
        }
        //--------------------------------------------------------------------------------------
        private void lvMqTableList_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
        //--------------------------------------------------------------------------------------
        private void lvMqTableList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // A double-click acts only on a single selected row: select mode confirms it through
            // btOK_Click, otherwise the editor opens.
            try
            {
                galrarix.SellarenlisedQuery.Table.Item mqTableItem = null;

                if (lvMqTableList.Items.Count > 0 && lvMqTableList.SelectedItems.Count == 1)
                {
                    mqTableItem = lvMqTableList.SelectedItems[0].Tag as galrarix.SellarenlisedQuery.Table.Item;
                    if (_selectTableMode)
                    {
                        btOK_Click(sender, e);
                    }
                    else
                    {
                        ItemEdit(mqTableItem, false);
                    }
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        //--------------------------------------------------------------------------------------
        private void lvMqTableList_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            try
            {
                // Each column keeps its own toggle in Tag: the first click sets Tag to R and sorts
                // with switchSortOrder false, the next clears Tag and sorts with it true. Tags
                // survive list rebuilds, but DisplayList removes the sorter.
                Cursor = Cursors.WaitCursor;
                Application.DoEvents();

                bool switchSortOrder = false;
                if (lvMqTableList.Columns[e.Column].Tag != null)
                {
                    switchSortOrder = true;
                    lvMqTableList.Columns[e.Column].Tag = null;
                }
                else
                {
                    lvMqTableList.Columns[e.Column].Tag = "R";
                }

                // The comparer gets the clicked column index, which matches the sub-item order set
                // in DisplayList.
                lvMqTableList.ListViewItemSorter = (IComparer)new galrarix.Windows.Lookup.ListViewItemComparer(e.Column, switchSortOrder);
                lvMqTableList.Sort();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }
        
        //--------------------------------------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, which holds the image list and the tooltip, and
            // then the base form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Designer layout: it creates the list view with its twelve columns, the find box, the
        /// buttons, the file dialogs and the hidden please-wait panel, and wires the event
        /// handlers. The list starts with a Please wait placeholder row that DisplayList clears,
        /// and the list view's AccessibleDescription holds one key per column in the same order as
        /// the columns.
        /// </summary>
        void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ListViewItem listViewItem1 = new ListViewItem("Please wait..");
            btFindClose = new Button();
            txFind = new TextBox();
            btNew = new Button();
            btHelp = new Button();
            lvMqTableList = new ListView();
            chProduct = new ColumnHeader();
            chCode = new ColumnHeader();
            chTitle = new ColumnHeader();
            chRefreshed = new ColumnHeader();
            chTime = new ColumnHeader();
            chVersion = new ColumnHeader();
            chModified = new ColumnHeader();
            chAuthor = new ColumnHeader();
            chInterval = new ColumnHeader();
            chInMemory = new ColumnHeader();
            chId = new ColumnHeader();
            btOK = new Button();
            imageListMain = new System.Windows.Forms.ImageList(components);
            toolTip1 = new ToolTip(components);
            LbFind = new Label();
            saveFileDialog1 = new SaveFileDialog();
            openFileDialog = new OpenFileDialog();
            gpPleaseWait = new GroupBox();
            lbPleaseWait = new Label();
            btTableFolders = new Button();
            chRecords = new ColumnHeader();
            gpPleaseWait.SuspendLayout();
            SuspendLayout();
            // 
            // btFindClose
            // 
            btFindClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btFindClose.Location = new Point(328, 533);
            btFindClose.Name = "btFindClose";
            btFindClose.Size = new Size(37, 27);
            btFindClose.TabIndex = 37;
            btFindClose.Text = "&X";
            btFindClose.UseVisualStyleBackColor = true;
            btFindClose.Click += btFindClose_Click;
            // 
            // txFind
            // 
            txFind.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            txFind.Location = new Point(196, 534);
            txFind.Name = "txFind";
            txFind.Size = new Size(131, 22);
            txFind.TabIndex = 36;
            txFind.TextChanged += txFind_TextChanged;
            // 
            // btNew
            // 
            btNew.AccessibleDescription = "ButtonNew";
            btNew.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btNew.Location = new Point(668, 530);
            btNew.Name = "btNew";
            btNew.Size = new Size(115, 32);
            btNew.TabIndex = 35;
            btNew.Text = "&New";
            btNew.UseVisualStyleBackColor = true;
            btNew.Click += btNew_Click;
            // 
            // btHelp
            // 
            btHelp.AccessibleDescription = "ButtonHelp";
            btHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btHelp.Location = new Point(5, 530);
            btHelp.Name = "btHelp";
            btHelp.Size = new Size(110, 33);
            btHelp.TabIndex = 34;
            btHelp.Text = "&Help";
            btHelp.UseVisualStyleBackColor = true;
            btHelp.Click += btHelp_Click;
            // 
            // lvMqTableList
            // 
            lvMqTableList.AccessibleDescription = "DataModelProduct|Code|Title|RefreshDisplay|Time|DataRecords|Version|LastModified|Author|Interval|InMemory|Id";
            lvMqTableList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lvMqTableList.Columns.AddRange(new ColumnHeader[] { chProduct, chCode, chTitle, chRefreshed, chTime, chRecords, chVersion, chModified, chAuthor, chInterval, chInMemory, chId });
            lvMqTableList.FullRowSelect = true;
            lvMqTableList.GridLines = true;
            lvMqTableList.HideSelection = false;
            lvMqTableList.Items.AddRange(new ListViewItem[] { listViewItem1 });
            lvMqTableList.Location = new Point(2, 2);
            lvMqTableList.MultiSelect = false;
            lvMqTableList.Name = "lvMqTableList";
            lvMqTableList.Size = new Size(1006, 526);
            lvMqTableList.TabIndex = 33;
            lvMqTableList.UseCompatibleStateImageBehavior = false;
            lvMqTableList.View = View.Details;
            lvMqTableList.ColumnClick += lvMqTableList_ColumnClick;
            lvMqTableList.SelectedIndexChanged += lvMqTableList_SelectedIndexChanged;
            lvMqTableList.MouseDoubleClick += lvMqTableList_MouseDoubleClick;
            lvMqTableList.MouseUp += lvMqTableList_MouseUp;
            // 
            // chProduct
            // 
            chProduct.Text = "Product";
            chProduct.Width = 125;
            // 
            // chCode
            // 
            chCode.Text = "Code";
            chCode.Width = 90;
            // 
            // chTitle
            // 
            chTitle.Text = "Title";
            chTitle.Width = 210;
            // 
            // chRefreshed
            // 
            chRefreshed.Text = "Refreshed";
            chRefreshed.Width = 140;
            // 
            // chTime
            // 
            chTime.Text = "Time";
            // 
            // chVersion
            // 
            chVersion.Text = "Version";
            chVersion.Width = 55;
            // 
            // chModified
            // 
            chModified.Text = "Last Modified";
            chModified.Width = 150;
            // 
            // chAuthor
            // 
            chAuthor.Text = "Author";
            chAuthor.Width = 90;
            // 
            // chInterval
            // 
            chInterval.Text = "Interval";
            // 
            // chInMemory
            // 
            chInMemory.Text = "In Memory";
            chInMemory.Width = 50;
            // 
            // chId
            // 
            chId.Text = "Id";
            chId.Width = 200;
            // 
            // btOK
            // 
            btOK.AccessibleDescription = "ButtonClose";
            btOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btOK.Location = new Point(893, 530);
            btOK.Name = "btOK";
            btOK.Size = new Size(115, 32);
            btOK.TabIndex = 32;
            btOK.Text = "&Close";
            btOK.UseVisualStyleBackColor = true;
            btOK.Click += btOK_Click;
            // 
            // imageListMain
            // 
            imageListMain.ColorDepth = ColorDepth.Depth32Bit;
            imageListMain.ImageSize = new Size(16, 16);
            imageListMain.TransparentColor = Color.Transparent;
            // 
            // toolTip1
            // 
            toolTip1.AutoPopDelay = 9000;
            toolTip1.InitialDelay = 500;
            toolTip1.ReshowDelay = 100;
            // 
            // LbFind
            // 
            LbFind.AccessibleDescription = "Find";
            LbFind.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            LbFind.AutoSize = true;
            LbFind.Location = new Point(136, 539);
            LbFind.Name = "LbFind";
            LbFind.Size = new Size(39, 17);
            LbFind.TabIndex = 38;
            LbFind.Text = "Find:";
            // 
            // openFileDialog
            // 
            openFileDialog.FileName = "openFileDialog";
            // 
            // gpPleaseWait
            // 
            gpPleaseWait.BackColor = Color.FromArgb(255, 255, 192);
            gpPleaseWait.Controls.Add(lbPleaseWait);
            gpPleaseWait.Location = new Point(50, 58);
            gpPleaseWait.Name = "gpPleaseWait";
            gpPleaseWait.Size = new Size(645, 73);
            gpPleaseWait.TabIndex = 40;
            gpPleaseWait.TabStop = false;
            gpPleaseWait.Visible = false;
            // 
            // lbPleaseWait
            // 
            lbPleaseWait.AccessibleDescription = "DataRerfreshPleaseWait";
            lbPleaseWait.AutoSize = true;
            lbPleaseWait.Font = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lbPleaseWait.Location = new Point(22, 23);
            lbPleaseWait.Name = "lbPleaseWait";
            lbPleaseWait.Size = new Size(332, 24);
            lbPleaseWait.TabIndex = 41;
            lbPleaseWait.Text = "Please wait while the data is refreshed.";
            // 
            // btTableFolders
            // 
            btTableFolders.AccessibleDescription = "FolderTables";
            btTableFolders.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btTableFolders.Location = new Point(501, 530);
            btTableFolders.Name = "btTableFolders";
            btTableFolders.Size = new Size(147, 32);
            btTableFolders.TabIndex = 41;
            btTableFolders.Text = "Table Folders";
            btTableFolders.UseVisualStyleBackColor = true;
            btTableFolders.Click += btTableFolders_Click;
            // 
            // chRecords
            // 
            chRecords.Text = "Records";
            chRecords.TextAlign = HorizontalAlignment.Right;
            chRecords.Width = 55;
            // 
            // TableLookup
            // 
            AutoScaleDimensions = new SizeF(120F, 120F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(1017, 565);
            Controls.Add(btTableFolders);
            Controls.Add(LbFind);
            Controls.Add(btFindClose);
            Controls.Add(txFind);
            Controls.Add(btNew);
            Controls.Add(btHelp);
            Controls.Add(btOK);
            Controls.Add(gpPleaseWait);
            Controls.Add(lvMqTableList);
            Name = "TableLookup";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Sellarenlised Query - Tables";
            Load += TableEdit_Load;
            Shown += TableEdit_Shown;
            gpPleaseWait.ResumeLayout(false);
            gpPleaseWait.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

    }
}
