/*
 * Wraps QueryDefine in a resizable window with Preview, OK and Cancel buttons on a panel docked at
 * the bottom. The constructor only stores the gateway, session, item and modes. Load then
 * localizes the texts, picks the cancel button's handler from the modes and hands everything to
 * DisplayStart. Preview and OK both build an item from the control, but only OK stores it in
 * _queryItem. The two public methods let a host read, and write into, the filter cell being edited
 * while the window is open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using galrarix.Windows.UserControls;

namespace galrarix.Windows.Query
{
    /// <summary>
    /// The query builder window: the QueryDefine control (fields, filters, outputs) with Preview, OK and Cancel.
    /// OK (or Close, where it is the only button) leaves the built query in _queryItem.
    /// </summary>
    public class QueryMain : System.Windows.Forms.Form
    {
        #region Fields

        /// <summary>
        /// Keeps the incoming query until OK, or the close-only button, replaces it with the built
        /// item; after Cancel it still holds what was passed in.
        /// </summary>
        public galrarix.Query.Command.Item _queryItem;
        private galrarix.Gateway.Main _gateway;
        private Guid _userSessionID;
        private QueryDefineAdditionalModes _modes;
        private Localization _localization;

        private QueryDefine queryDefine1;
        private Panel pnBottom;
        private Button btPreview;
        private Button btOK;
        private Button btCancel;

        #endregion Fields

        #region Constructors

        public QueryMain(galrarix.Gateway.Main gateway, Guid userSessionID, galrarix.Query.Command.Item queryItem)
            : this(gateway, userSessionID, queryItem, new QueryDefineAdditionalModes())
        {
        }

        /// <summary>
        /// Null modes become a default QueryDefineAdditionalModes, so Load can read its title and
        /// showOnlyCloseButton without a null check.
        /// </summary>
        public QueryMain(galrarix.Gateway.Main gateway, Guid userSessionID, galrarix.Query.Command.Item queryItem, QueryDefineAdditionalModes modes)
        {
            InitializeComponent();
            _gateway = gateway;
            _userSessionID = userSessionID;
            _queryItem = queryItem;
            _modes = modes ?? new QueryDefineAdditionalModes();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// queryDefine1 is added before pnBottom, and the control added last docks first, so the
        /// panel takes the bottom 40 pixels and the QueryDefine fills the rest. btCancel gets its
        /// click handler in Load, because the choice depends on _modes.
        /// </summary>
        private void InitializeComponent()
        {
            this.queryDefine1 = new QueryDefine();
            this.pnBottom = new Panel();
            this.btPreview = new Button();
            this.btOK = new Button();
            this.btCancel = new Button();
            this.pnBottom.SuspendLayout();
            this.pnBottom.Size = new System.Drawing.Size(780, 40);
            this.SuspendLayout();

            this.queryDefine1.Dock = DockStyle.Fill;
            this.queryDefine1.Name = "queryDefine1";

            this.btPreview.Text = "Preview";
            this.btPreview.Location = new Point(8, 8);
            this.btPreview.Name = "btPreview";
            this.btPreview.Click += new EventHandler(this.btPreview_Click);
            this.btOK.Text = "OK";
            this.btOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btOK.Location = new Point(616, 8);
            this.btOK.Name = "btOK";
            this.btOK.Click += new EventHandler(this.btOK_Click);
            this.btCancel.Text = "Cancel";
            this.btCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btCancel.Location = new Point(696, 8);
            this.btCancel.Name = "btCancel";
            this.btCancel.DialogResult = DialogResult.Cancel;

            this.pnBottom.Dock = DockStyle.Bottom;
            this.pnBottom.Height = 40;
            this.pnBottom.Controls.Add(this.btPreview);
            this.pnBottom.Controls.Add(this.btOK);
            this.pnBottom.Controls.Add(this.btCancel);

            this.CancelButton = this.btCancel;
            this.ClientSize = new Size(780, 560);
            this.Controls.Add(this.queryDefine1);
            this.Controls.Add(this.pnBottom);
            this.Name = "QueryMain";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Query Builder";
            this.Load += new EventHandler(this.QueryMain_Load);
            this.pnBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void QueryMain_Load(object sender, EventArgs e)
        {
            try
            {
                // If this gateway call throws, the catch logs the error and every later step is
                // skipped, including DisplayStart, which leaves the control empty.
                _localization = new Localization(_gateway.server.languages.LocalizationCreate());
                this.Icon = galrarix.Library.Icons.GetIcon("QueryBuilder");
                galrarix.Library.DpiScaling.GetDPI(this);
                // An empty title in the modes means the localized default; for example, a title of
                // "" gives the caption GetText("QueryBuilder").
                this.Text = _modes.title.Length > 0 ? _modes.title : _localization.GetText("QueryBuilder");
                btPreview.Text = _localization.GetText("Preview");
                btOK.Text = _localization.GetText("OK");
                // Example: showOnlyCloseButton true leaves one visible button captioned Close;
                // false shows both OK and Cancel.
                btCancel.Text = _localization.GetText(_modes.showOnlyCloseButton ? "Close" : "Cancel");
                btOK.Visible = !_modes.showOnlyCloseButton;
                // Close is then the only way out: it keeps the query as OK does (009 stores it as the last query).
                if (_modes.showOnlyCloseButton) btCancel.Click += new EventHandler(this.btOK_Click);
                // Cancel closes the window itself: the Excel add-in shows it with Show, where DialogResult alone closes nothing.
                else btCancel.Click += new EventHandler(this.btCancel_Click);
                // Called last, so the control receives the localization created above.
                queryDefine1.DisplayStart(_gateway, _userSessionID, _queryItem, _modes, _localization);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btPreview_Click(object sender, EventArgs e)
        {
            try
            {
                galrarix.Query.Command.Item queryItem;
                // The filters first take the values typed in the grid (the unresolved build writes them), then resolve.
                if (!queryDefine1.QueryItemGet(out queryItem) || !queryDefine1.QueryItemGet(out queryItem, true, true, true)) return;
                // The preview gets the window's current caption as its title and is disposed when
                // it closes; the built item goes only to the preview and never into _queryItem.
                using (QueryPreview preview = new QueryPreview(_gateway, _userSessionID, queryItem, false, this.Text))
                {
                    preview.ShowDialog(this);
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            galrarix.Query.Command.Item queryItem;
            // A false result keeps the window open and _queryItem unchanged, so the user can
            // correct the query.
            if (!queryDefine1.QueryItemGet(out queryItem, false, false)) return;
            _queryItem = queryItem;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            // No DialogResult is set here; btCancel's own DialogResult.Cancel supplies it when the
            // window is modal.
            this.Close();
        }

        /// <summary>
        /// The value being edited in the filter grid (for example a cell reference typed there), or "".
        /// </summary>
        public string QueryFilterCurrentEditValue()
        {
            DataGridViewCell cell = queryDefine1.gridFilter.CurrentCell;
            // Returns an empty string when no cell is current, for example when the filter grid
            // has no rows.
            if (cell == null) return "";
            // While a cell is being edited, its Value still holds the committed content, so the
            // editing control's text is read instead. For example, typing 20 over 10 returns "20"
            // before the edit is committed.
            object value = queryDefine1.gridFilter.IsCurrentCellInEditMode ? queryDefine1.gridFilter.EditingControl.Text : cell.Value;
            return galrarix.Library.Strings.FormatObject(value);
        }

        /// <summary>
        /// A reference pushed by the host (for example a selected cell) goes into the filter value being edited.
        /// </summary>
        public void QueryDefineReferenceObjectsPush(object sender, QueryDefineReferenceObjectsPushEventArgs e)
        {
            DataGridViewCell cell = queryDefine1.gridFilter.CurrentCell;
            // Does nothing when there is no current cell or when that cell is read-only.
            if (cell == null || cell.ReadOnly) return;
            // The edit is ended first, so the text still pending in the editing control is
            // committed now and cannot later overwrite the pushed reference.
            queryDefine1.gridFilter.EndEdit();
            cell.Value = e.locationReference;
        }

        #endregion Methods
    }
}
