/*
 * Shows the lookup values of one filter of a query in a two-column list and writes the chosen code
 * back into that filter. Display runs the server lookup, fills the list with codes and
 * descriptions, preselects the row that matches the filter's current value and shows the form
 * modally. btOK_Click is reached from OK, Enter or a double-click, and it closes the form only
 * when a row is selected, so Display can always read the selection.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.Lookup
{
    /// <summary>
    /// Value picker of one filter of a query (for example a product's super field): the filter's lookup
    /// values as the server returns them; the value chosen is written into the filter's first value, and
    /// _queryItem is the query with it. showALL adds an "All" row that clears the value.
    /// </summary>
    public class DynamicList : System.Windows.Forms.Form
    {
        /// <summary>
        /// Set this before calling Display; the All row has an empty code, so choosing it stores an
        /// empty value.
        /// </summary>
        public bool showALL = true;
        /// <summary>
        /// Holds the same query object that was passed to Display, whose filter is changed in
        /// place.
        /// </summary>
        public galrarix.Query.Command.Item _queryItem;

        private galrarix.Gateway.Main _gateway;
        private Localization _localization;
        private Guid _userSessionID;
        private int _filterIndex;

        private ListView lvValues;
        private Panel pnBottom;
        private Button btOK;
        private Button btCancel;

        public DynamicList(galrarix.Gateway.Main gateway)
            : this(gateway, null)
        {
        }

        public DynamicList(galrarix.Gateway.Main gateway, Localization localization)
        {
            InitializeComponent();
            _gateway = gateway;
            _localization = localization;
        }

        public bool Display(Guid userSessionID, galrarix.Query.Command.Item queryItem)
        {
            return Display(userSessionID, queryItem, 0);
        }

        /// <summary>
        /// True when a value was chosen; queryItem.filter.items[filterIndex] then holds it.
        /// </summary>
        public bool Display(Guid userSessionID, galrarix.Query.Command.Item queryItem, int filterIndex)
        {
            try
            {
                _userSessionID = userSessionID;
                _queryItem = queryItem;
                _filterIndex = filterIndex;
                // When the constructor received no localization, one is created here once and kept
                // for later calls.
                if (_localization == null) _localization = new Localization(_gateway.server.languages.LocalizationCreate());
                galrarix.Query.Command.FilterItem filterItem = queryItem.filter.items[filterIndex];
                this.Text = _localization.GetText("Lookup") + ": " + filterItem.codePath;
                btOK.Text = _localization.GetText("OK");
                btCancel.Text = _localization.GetText("Cancel");

                galrarix.Query.Command.Item lookupQueryItem;
                galrarix.Query.Data.Results results;
                // On failure, the status message of the returned query is shown when there is one;
                // otherwise only the window title is shown.
                if (!_gateway.query.lookup.Execute(userSessionID, queryItem, filterIndex, out lookupQueryItem, out results))
                {
                    MessageBox.Show(lookupQueryItem != null ? lookupQueryItem.status.message : this.Text, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                // The filter's first value, or an empty string when it has none, decides which row
                // starts selected.
                string current = filterItem.items.Count > 0 ? filterItem.items[0].value : "";
                if (showALL) lvValues.Items.Add(new ListViewItem(new string[] { "", _localization.GetText("All") }));
                foreach (galrarix.Query.Data.RowItem row in results.row.items)
                {
                    string code = galrarix.Library.Strings.FormatObject(row.cell[0].value);
                    // A row with only one cell shows its code as the description too.
                    string description = row.cell.Count > 1 ? galrarix.Library.Strings.FormatObject(row.cell[1].value) : code;
                    ListViewItem listItem = lvValues.Items.Add(new ListViewItem(new string[] { code, description }));
                    if (code.Equals(current)) listItem.Selected = true;
                }
                if (ShowDialog() != DialogResult.OK) return false;

                // Text is the first column, the code; btOK_Click guarantees that a row is selected
                // here.
                string value = lvValues.SelectedItems[0].Text;
                // A filter without values gets one; otherwise only the first value is replaced and
                // any others stay.
                if (filterItem.items.Count == 0) filterItem.items.Add(new galrarix.Query.Command.FilterValue(value));
                else filterItem.items[0].value = value;
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is logged under the class and method name and is treated as no
                // choice.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// lvValues is added before pnBottom, so the bottom panel is docked first and the list
        /// fills the rest; Display later replaces the button texts with localized ones.
        /// </summary>
        private void InitializeComponent()
        {
            this.lvValues = new ListView();
            this.pnBottom = new Panel();
            this.btOK = new Button();
            this.btCancel = new Button();
            this.pnBottom.SuspendLayout();
            this.pnBottom.Size = new System.Drawing.Size(400, 40);
            this.SuspendLayout();

            this.lvValues.Dock = DockStyle.Fill;
            this.lvValues.View = View.Details;
            this.lvValues.FullRowSelect = true;
            this.lvValues.HideSelection = false;
            this.lvValues.MultiSelect = false;
            this.lvValues.Columns.Add("Code", 140);
            this.lvValues.Columns.Add("Description", 240);
            this.lvValues.Name = "lvValues";
            this.lvValues.DoubleClick += new EventHandler(this.btOK_Click);

            this.btOK.Text = "OK";
            this.btOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btOK.Location = new Point(236, 8);
            this.btOK.Name = "btOK";
            this.btOK.Click += new EventHandler(this.btOK_Click);
            this.btCancel.Text = "Cancel";
            this.btCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btCancel.Location = new Point(316, 8);
            this.btCancel.Name = "btCancel";
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.pnBottom.Dock = DockStyle.Bottom;
            this.pnBottom.Height = 40;
            this.pnBottom.Controls.Add(this.btOK);
            this.pnBottom.Controls.Add(this.btCancel);

            this.AcceptButton = this.btOK;
            this.CancelButton = this.btCancel;
            this.ClientSize = new Size(400, 420);
            this.Controls.Add(this.lvValues);
            this.Controls.Add(this.pnBottom);
            this.Name = "DynamicList";
            this.StartPosition = FormStartPosition.CenterParent;
            this.pnBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            // With nothing selected, OK and double-click do nothing and the form stays open.
            if (lvValues.SelectedItems.Count == 0) return;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
