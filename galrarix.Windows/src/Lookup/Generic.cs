using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.Lookup
{
    /// <summary>
    /// Value lookup of a query filter: runs the gateway's lookup query for the filter at filterIndex, lists the
    /// rows, and writes the chosen row's code (first cell) into that filter. With _showCheckBox any number of
    /// rows can be ticked and the filter gets one value per ticked row.
    /// </summary>
    public class Generic : System.Windows.Forms.Form
    {
        /// <summary>
        /// Auto takes the filter's own operator; Value sets a single value; ValueRange fills the from and to values.
        /// </summary>
        public enum DisplayMode
        {
            Auto,
            Value,
            ValueRange
        }

        #region Fields

        public bool _showCheckBox;
        private galrarix.Gateway.Main _gateway;
        private Localization _localization;
        private galrarix.Query.Data.Results _results;

        private ListView lvRows;
        private Panel pnBottom;
        private Button btOK;
        private Button btCancel;

        #endregion Fields

        #region Constructors

        public Generic(galrarix.Gateway.Main gateway)
            : this(gateway, null)
        {
        }

        public Generic(galrarix.Gateway.Main gateway, Localization localization)
        {
            InitializeComponent();
            _gateway = gateway;
            _localization = localization;
        }

        #endregion Constructors

        #region Methods

        public bool Display(Guid userSessionID, galrarix.Query.Command.Item queryItem, int filterIndex, DisplayMode mode)
        {
            return Display(userSessionID, queryItem, filterIndex, mode, false);
        }

        /// <summary>
        /// Returns true when a value was chosen and written into queryItem.filter.items[filterIndex].
        /// </summary>
        public bool Display(Guid userSessionID, galrarix.Query.Command.Item queryItem, int filterIndex, DisplayMode mode, bool multiSelect)
        {
            try
            {
                if (queryItem == null || filterIndex < 0 || filterIndex >= queryItem.filter.items.Count) return false;

                galrarix.Query.Command.Item lookupQueryItem;
                if (!_gateway.query.lookup.Execute(userSessionID, queryItem, filterIndex, out lookupQueryItem, out _results) || _results == null)
                {
                    string message = (lookupQueryItem != null && lookupQueryItem.status != null) ? lookupQueryItem.status.message : "";
                    MessageBox.Show(message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                galrarix.Query.Command.FilterItem filterItem = queryItem.filter.items[filterIndex];
                this.Text = filterItem.name;
                lvRows.CheckBoxes = _showCheckBox || multiSelect;
                lvRows.MultiSelect = mode == DisplayMode.ValueRange;
                DisplayRows();

                if (this.ShowDialog() != DialogResult.OK) return false;

                List<string> codes = new List<string>();
                if (lvRows.CheckBoxes)
                {
                    foreach (ListViewItem row in lvRows.CheckedItems) codes.Add(row.Text);
                }
                else
                {
                    foreach (ListViewItem row in lvRows.SelectedItems) codes.Add(row.Text);
                }
                if (codes.Count == 0) return false;
                if (mode == DisplayMode.Value && codes.Count > 1) codes.RemoveRange(1, codes.Count - 1);
                if (mode == DisplayMode.ValueRange && codes.Count > 2) codes.RemoveRange(1, codes.Count - 2);

                filterItem.items.Clear();
                foreach (string code in codes) filterItem.items.Add(new galrarix.Query.Command.FilterValue(code, code));
                return true;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        private void DisplayRows()
        {
            lvRows.BeginUpdate();
            lvRows.Items.Clear();
            lvRows.Columns.Clear();
            if (_results.column != null)
            {
                foreach (galrarix.Query.Data.ColumnItem column in _results.column.items)
                {
                    lvRows.Columns.Add(column.caption, 160);
                }
            }
            if (lvRows.Columns.Count == 0) lvRows.Columns.Add("", 300);
            if (_results.row != null)
            {
                foreach (galrarix.Query.Data.RowItem rowItem in _results.row.items)
                {
                    if (rowItem.cell.Count == 0) continue;
                    ListViewItem row = new ListViewItem(galrarix.Library.Strings.FormatObject(rowItem.cell[0].value));
                    for (int i = 1; i < rowItem.cell.Count; i++) row.SubItems.Add(galrarix.Library.Strings.FormatObject(rowItem.cell[i].value));
                    lvRows.Items.Add(row);
                }
            }
            lvRows.EndUpdate();
        }

        private void InitializeComponent()
        {
            this.lvRows = new ListView();
            this.pnBottom = new Panel();
            this.btOK = new Button();
            this.btCancel = new Button();
            this.pnBottom.SuspendLayout();
            this.pnBottom.Size = new System.Drawing.Size(588, 40);
            this.SuspendLayout();

            this.lvRows.Dock = DockStyle.Fill;
            this.lvRows.View = View.Details;
            this.lvRows.FullRowSelect = true;
            this.lvRows.HideSelection = false;
            this.lvRows.DoubleClick += new EventHandler(this.lvRows_DoubleClick);

            this.btOK.Text = "OK";
            this.btOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btOK.Location = new Point(424, 8);
            this.btOK.DialogResult = DialogResult.OK;
            this.btCancel.Text = "Cancel";
            this.btCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btCancel.Location = new Point(504, 8);
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.pnBottom.Dock = DockStyle.Bottom;
            this.pnBottom.Height = 40;
            this.pnBottom.Controls.Add(this.btOK);
            this.pnBottom.Controls.Add(this.btCancel);

            this.AcceptButton = this.btOK;
            this.CancelButton = this.btCancel;
            this.ClientSize = new Size(588, 420);
            this.Controls.Add(this.lvRows);
            this.Controls.Add(this.pnBottom);
            this.StartPosition = FormStartPosition.CenterParent;
            this.ShowInTaskbar = false;
            this.MinimizeBox = false;
            this.Load += new EventHandler(this.Generic_Load);
            this.pnBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void Generic_Load(object sender, EventArgs e)
        {
            if (_localization == null) return;
            btOK.Text = _localization.GetText("OK");
            btCancel.Text = _localization.GetText("Cancel");
        }

        private void lvRows_DoubleClick(object sender, EventArgs e)
        {
            if (lvRows.CheckBoxes) return;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        #endregion Methods
    }
}
