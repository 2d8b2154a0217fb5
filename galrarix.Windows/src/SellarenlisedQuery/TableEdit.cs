/*
 * Edits one table item and saves it through the gateway in a single TableUpdate call. The
 * constructor copies the item's values into the controls. btEditQuery_Click opens the query
 * builder on a clone of the seed query and keeps the accepted result in _seedQueryItem without
 * touching the table. btOK_Click writes the controls back into _mqTableItem, works out from the
 * new seed whether a data refresh or a resync is needed, and sends everything. The fields are
 * written before the call, so a failed save still leaves the caller's item holding the edited
 * values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.SellarenlisedQuery
{
    /// <summary>
    /// One table of a Sellarenlised Query database: title, description, comments, enabled and visible,
    /// its refresh interval, and its seed query (edited in the query builder). OK sends the table to the
    /// service; a changed seed refreshes the data when its filters changed and rebuilds the table when its
    /// outputs changed. After a save the lookup window reloads (_reloadWindowOnExit).
    /// </summary>
    public class TableEdit : Form
    {
        /// <summary>
        /// Set only after TableUpdate succeeds.
        /// </summary>
        public bool _reloadWindowOnExit = false;
        private readonly galrarix.Gateway.Main _gateway;
        private readonly Guid _userSessionID;
        private readonly string _serviceCode;
        private readonly galrarix.SellarenlisedQuery.Database.Item _mqDbItem;
        private readonly galrarix.SellarenlisedQuery.Table.Item _mqTableItem;
        private readonly bool _newMode;
        private readonly Localization _localization;
        /// <summary>
        /// Stays null until the query builder returns OK; while null, TableUpdate receives null and
        /// no seed comparison is made.
        /// </summary>
        private galrarix.Query.Command.Item _seedQueryItem;
        private TextBox txTitle;
        private TextBox txDescription;
        private TextBox txComments;
        private CheckBox ckEnabled;
        private CheckBox ckVisible;
        private CheckBox ckRefreshEnabled;
        private NumericUpDown spRefreshDays;
        private NumericUpDown spRefreshHours;
        private NumericUpDown spRefreshMinutes;
        private Button btEditQuery;
        private Button btOK;
        private Button btCancel;

        public TableEdit(galrarix.Gateway.Main gateway, Guid userSessionID, string serviceCode, galrarix.SellarenlisedQuery.Database.Item mqDbItem,
            galrarix.SellarenlisedQuery.Table.Item mqTableItem, bool newMode, galrarix.Schema.Product.Item datamodelProductEdit, Localization localization)
        {
            _gateway = gateway;
            _userSessionID = userSessionID;
            _serviceCode = serviceCode;
            _mqDbItem = mqDbItem;
            _mqTableItem = mqTableItem;
            _newMode = newMode;
            _localization = localization;
            // InitializeComponent calls LanguageTextGet, so _localization must be assigned first;
            // the control values below need the controls it creates.
            InitializeComponent();
            Text = LanguageTextGet("Table") + " - " + mqTableItem.code;
            txTitle.Text = mqTableItem.title;
            txDescription.Text = mqTableItem.description ?? "";
            txComments.Text = galrarix.Library.Strings.GroomCrLfForTextBox(mqTableItem.comments ?? "");
            ckEnabled.Checked = mqTableItem.enabled;
            ckVisible.Checked = mqTableItem.visible;
            ckRefreshEnabled.Checked = mqTableItem.refresh.enabled;
            // Clamped to 0 through the spinner's Maximum, because NumericUpDown.Value throws
            // outside its range. For example, a stored refreshHours of 30 shows as 23, and OK then
            // saves 23.
            spRefreshDays.Value = Math.Min(spRefreshDays.Maximum, Math.Max(0, mqTableItem.refresh.refreshDays));
            spRefreshHours.Value = Math.Min(spRefreshHours.Maximum, Math.Max(0, mqTableItem.refresh.refreshHours));
            spRefreshMinutes.Value = Math.Min(spRefreshMinutes.Maximum, Math.Max(0, mqTableItem.refresh.refreshMinutes));
        }

        private void InitializeComponent()
        {
            this.txTitle = new TextBox();
            this.txDescription = new TextBox();
            this.txComments = new TextBox();
            this.ckEnabled = new CheckBox();
            this.ckVisible = new CheckBox();
            this.ckRefreshEnabled = new CheckBox();
            this.spRefreshDays = new NumericUpDown();
            this.spRefreshHours = new NumericUpDown();
            this.spRefreshMinutes = new NumericUpDown();
            this.btEditQuery = new Button();
            this.btOK = new Button();
            this.btCancel = new Button();
            this.SuspendLayout();
            Row("Title", this.txTitle, 12);
            Row("Description", this.txDescription, 42);
            Row("Comments", this.txComments, 72);
            this.txComments.Multiline = true;
            this.txComments.Height = 60;
            this.ckEnabled.Text = LanguageTextGet("Enabled");
            this.ckEnabled.Location = new Point(130, 140);
            this.ckEnabled.AutoSize = true;
            this.ckVisible.Text = LanguageTextGet("Visible");
            this.ckVisible.Location = new Point(260, 140);
            this.ckVisible.AutoSize = true;
            this.ckRefreshEnabled.Text = LanguageTextGet("DataRefresh");
            this.ckRefreshEnabled.Location = new Point(12, 176);
            this.ckRefreshEnabled.AutoSize = true;
            Spin(this.spRefreshDays, "Days", 130, 999);
            Spin(this.spRefreshHours, "Hours", 250, 23);
            Spin(this.spRefreshMinutes, "Minutes", 370, 59);
            this.btEditQuery.Text = LanguageTextGet("QueryEdit");
            this.btEditQuery.Location = new Point(12, 214);
            this.btEditQuery.Size = new Size(140, 28);
            this.btEditQuery.Click += new EventHandler(this.btEditQuery_Click);
            this.btOK.Text = "OK";
            this.btOK.Location = new Point(332, 254);
            this.btOK.Size = new Size(80, 28);
            this.btOK.Click += new EventHandler(this.btOK_Click);
            this.btCancel.Text = "Cancel";
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.btCancel.Location = new Point(418, 254);
            this.btCancel.Size = new Size(80, 28);
            this.AcceptButton = this.btOK;
            this.CancelButton = this.btCancel;
            this.ClientSize = new Size(510, 292);
            this.Controls.AddRange(new Control[] { this.ckEnabled, this.ckVisible, this.ckRefreshEnabled, this.btEditQuery, this.btOK, this.btCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TableEdit";
            this.ResumeLayout(false);
        }

        private void Row(string caption, TextBox text, int top)
        {
            // Labels are created here and not kept in fields; the caption is localized.
            var label = new Label { Text = LanguageTextGet(caption), Location = new Point(12, top + 3), AutoSize = true };
            text.Location = new Point(130, top);
            text.Size = new Size(368, 22);
            Controls.Add(label);
            Controls.Add(text);
        }

        private void Spin(NumericUpDown spin, string caption, int left, int maximum)
        {
            spin.Maximum = maximum;
            spin.Location = new Point(left, 176);
            spin.Size = new Size(55, 22);
            Controls.Add(spin);
            // The unit label sits just to the right of its spinner, on the same row as the refresh
            // check box.
            Controls.Add(new Label { Text = LanguageTextGet(caption), Location = new Point(left + 58, 179), AutoSize = true });
        }

        private string LanguageTextGet(string text)
        {
            return _localization == null ? text : _localization.GetText(text);
        }

        private void btEditQuery_Click(object sender, EventArgs e)
        {
            try
            {
                // Starts from the last accepted edit, else from the stored seed. Cloning means a
                // cancelled builder leaves both untouched, and a null query opens nothing.
                var queryItem = (_seedQueryItem ?? _mqTableItem.seed.queryItem)?.Clone();
                if (queryItem == null) return;
                using (var queryMain = new galrarix.Windows.Query.QueryMain(_gateway, _userSessionID, queryItem))
                {
                    if (queryMain.ShowDialog(this) != DialogResult.OK) return;
                    // Unique output and filter names are generated before the edited query is
                    // kept.
                    galrarix.Query.Library.Output.UniqueNamesAutoCreate(queryMain._queryItem, false);
                    galrarix.Query.Library.Filter.UniqueNamesAutoCreate(queryMain._queryItem);
                    _seedQueryItem = queryMain._queryItem;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            try
            {
                _mqTableItem.title = txTitle.Text.Trim();
                _mqTableItem.description = txDescription.Text.Trim();
                _mqTableItem.comments = txComments.Text;
                _mqTableItem.enabled = ckEnabled.Checked;
                _mqTableItem.visible = ckVisible.Checked;
                _mqTableItem.refresh.enabled = ckRefreshEnabled.Checked;
                _mqTableItem.refresh.refreshDays = (int)spRefreshDays.Value;
                _mqTableItem.refresh.refreshHours = (int)spRefreshHours.Value;
                _mqTableItem.refresh.refreshMinutes = (int)spRefreshMinutes.Value;
                _mqTableItem.version.lastModified = DateTime.UtcNow;
                // A new table always gets a data refresh and a resync.
                bool forceDataRefresh = _newMode, requiresReSync = _newMode;
                if (_seedQueryItem != null)
                {
                    // The edited seed is compared with the stored seed, which this form never
                    // replaces, so repeated query edits are all measured against the saved
                    // version; |= keeps a true from _newMode.
                    forceDataRefresh |= _mqTableItem.seed.FiltersHaveChangedWillNeedDataRefresh(_seedQueryItem);
                    requiresReSync |= _mqTableItem.seed.OutputsHaveChangedWillNeedRebuildMerge(_seedQueryItem);
                }
                // The wait cursor is reset on every exit path, including the exception handler.
                Cursor = Cursors.WaitCursor;
                if (!_gateway.sellarenlisedQuery.TableUpdate(_userSessionID, _serviceCode, _mqDbItem.ID, _mqTableItem, _seedQueryItem, _newMode, forceDataRefresh, requiresReSync, out string error))
                {
                    Cursor = Cursors.Default;
                    // On failure the dialog stays open with the edited values, and
                    // _reloadWindowOnExit stays false.
                    MessageBox.Show(error, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                Cursor = Cursors.Default;
                _reloadWindowOnExit = true;
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                Cursor = Cursors.Default;
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
    }
}
