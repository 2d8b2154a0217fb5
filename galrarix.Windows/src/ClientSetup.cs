/*
 * A dialog that edits the client's connection settings. On load it starts the client if needed and
 * lists the visible products. Choosing a product lists its connection templates, and choosing a
 * template fills a grid with that template's properties. The _templateShown field ties the grid
 * rows to the template they edit. GridCommit copies the grid back into the property objects before
 * the grid is cleared, and again on OK. OK then makes the shown template the product's only
 * enabled one and writes the client settings metadata.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows
{
    /// <summary>
    /// Client setup: for each product of the client settings, the connection template that is used and the
    /// values of its properties. OK enables the chosen template (only one per product), stores the values in
    /// their property's type and writes the client settings, as /connectionLocalSet does from the command line.
    /// </summary>
    public class ClientSetup : System.Windows.Forms.Form
    {
        #region Fields

        private galrarix.Core _core;
        private bool _studioMode;
        private bool _standAlone;

        private Label lbProduct;
        private ComboBox cbProduct;
        private Label lbConnection;
        private ComboBox cbConnection;
        private DataGridView gridProperty;
        private Panel pnBottom;
        private Button btOK;
        private Button btCancel;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Chains to the full constructor with standAlone set to false.
        /// </summary>
        public ClientSetup(galrarix.Core core, bool studioMode) : this(core, studioMode, false) { }

        public ClientSetup(galrarix.Core core, bool studioMode, bool standAlone)
        {
            // Builds the controls before the fields are stored; the form's handlers only use _core
            // once the Load event fires, by which time it is set.
            InitializeComponent();
            _core = core;
            _studioMode = studioMode;
            _standAlone = standAlone;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Rows cannot be added or deleted and the Property column is read-only, so the grid always
        /// has one row per property of the shown template, and only the Value column can be edited.
        /// Cancel closes the dialog through its DialogResult without running btOK_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbProduct = new Label();
            this.cbProduct = new ComboBox();
            this.lbConnection = new Label();
            this.cbConnection = new ComboBox();
            this.gridProperty = new DataGridView();
            this.pnBottom = new Panel();
            this.btOK = new Button();
            this.btCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.gridProperty)).BeginInit();
            this.pnBottom.SuspendLayout();
            this.SuspendLayout();

            this.lbProduct.Text = "Product";
            this.lbProduct.Location = new Point(12, 15);
            this.lbProduct.Size = new Size(90, 20);
            this.cbProduct.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbProduct.Location = new Point(108, 12);
            this.cbProduct.Size = new Size(400, 21);
            this.cbProduct.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cbProduct.SelectedIndexChanged += new EventHandler(this.cbProduct_SelectedIndexChanged);
            this.lbConnection.Text = "Connection";
            this.lbConnection.Location = new Point(12, 42);
            this.lbConnection.Size = new Size(90, 20);
            this.cbConnection.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbConnection.Location = new Point(108, 39);
            this.cbConnection.Size = new Size(400, 21);
            this.cbConnection.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cbConnection.SelectedIndexChanged += new EventHandler(this.cbConnection_SelectedIndexChanged);
            this.gridProperty.Location = new Point(12, 70);
            this.gridProperty.Size = new Size(496, 220);
            this.gridProperty.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.gridProperty.AllowUserToAddRows = false;
            this.gridProperty.AllowUserToDeleteRows = false;
            this.gridProperty.RowHeadersVisible = false;
            this.gridProperty.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.gridProperty.Columns.Add("Property", "Property");
            this.gridProperty.Columns.Add("Value", "Value");
            this.gridProperty.Columns[0].ReadOnly = true;

            this.btOK.Text = "OK";
            this.btOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btOK.Location = new Point(352, 8);
            this.btOK.Click += new EventHandler(this.btOK_Click);
            this.btCancel.Text = "Cancel";
            this.btCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btCancel.Location = new Point(433, 8);
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.pnBottom.Dock = DockStyle.Bottom;
            this.pnBottom.Size = new Size(520, 40);
            this.pnBottom.Controls.Add(this.btOK);
            this.pnBottom.Controls.Add(this.btCancel);

            this.AcceptButton = this.btOK;
            this.CancelButton = this.btCancel;
            this.ClientSize = new Size(520, 340);
            this.Controls.Add(this.lbProduct);
            this.Controls.Add(this.cbProduct);
            this.Controls.Add(this.lbConnection);
            this.Controls.Add(this.cbConnection);
            this.Controls.Add(this.gridProperty);
            this.Controls.Add(this.pnBottom);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Client Setup";
            this.Load += new EventHandler(this.ClientSetup_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridProperty)).EndInit();
            this.pnBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void ClientSetup_Load(object sender, EventArgs e)
        {
            try
            {
                this.Icon = galrarix.Library.Icons.GetIcon("ClientSetup");
                // Starts the client only if it is not already initialized; a warning appears only
                // when startup fails with a message, and a failure with an empty message stays
                // silent. In both cases loading goes on.
                if (_core.client.initialized == false)
                {
                    string errorMessage;
                    if (_core.client.Startup(out errorMessage) == false && errorMessage.Length > 0)
                    {
                        MessageBox.Show(errorMessage, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                cbProduct.Items.Clear();
                foreach (galrarix.Client.Settings.Metadata.ProductItem item in _core.client.settings.metadata.product.items)
                {
                    // Hidden products are never offered.
                    if (item.IsHidden()) continue;
                    cbProduct.Items.Add(new ComboItem(item.product.codeUnique, item));
                }
                // Setting the index raises SelectedIndexChanged, which fills the connection list;
                // with no products, both lists and the grid stay empty.
                if (cbProduct.Items.Count > 0) cbProduct.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                // Any failure is logged under the class and method name, and the dialog stays
                // open.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void cbProduct_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Commits first, while _templateShown still points at the previous template, so edits
            // in the grid are saved there before its rows are cleared.
            GridCommit();
            cbConnection.Items.Clear();
            gridProperty.Rows.Clear();
            ComboItem product = cbProduct.SelectedItem as ComboItem;
            if (product == null) return;
            int selected = -1;
            foreach (galrarix.Connection.Template.Item template in ((galrarix.Client.Settings.Metadata.ProductItem)product.value).connectionTemplate.items)
            {
                // A template is listed if it is visible or enabled, so a hidden template that is
                // enabled still shows up as the current choice.
                if (template.visible == false && template.enabled == false) continue;
                int index = cbConnection.Items.Add(new ComboItem(template.description.getText(), template));
                // If several templates are enabled, the last one wins: with A and B both enabled,
                // B's index is selected.
                if (template.enabled) selected = index;
            }
            // Falls back to the first entry when none is enabled, and stays -1 when the list is
            // empty.
            if (selected < 0 && cbConnection.Items.Count > 0) selected = 0;
            cbConnection.SelectedIndex = selected;
        }

        private galrarix.Connection.Template.Item _templateShown;

        private void cbConnection_SelectedIndexChanged(object sender, EventArgs e)
        {
            GridCommit();
            gridProperty.Rows.Clear();
            ComboItem connection = cbConnection.SelectedItem as ComboItem;
            // Records which template the grid now edits, so that GridCommit and OK work on the
            // same one.
            _templateShown = connection == null ? null : (galrarix.Connection.Template.Item)connection.value;
            if (_templateShown == null) return;
            foreach (galrarix.Schema.Property.Item prop in _templateShown.property.items)
            {
                // A null value is shown as an empty cell; the row's Tag keeps the property so
                // GridCommit can write the value back.
                int row = gridProperty.Rows.Add(prop.description.getText(), prop.value == null ? "" : prop.value.ToString());
                gridProperty.Rows[row].Tag = prop;
            }
        }

        // Values typed in the grid are stored in the property's own type.
        private void GridCommit()
        {
            if (_templateShown == null) return;
            // Ends any cell edit in progress, so the text being typed reaches Cells[1].Value
            // before it is read.
            gridProperty.EndEdit();
            foreach (DataGridViewRow row in gridProperty.Rows)
            {
                galrarix.Schema.Property.Item prop = row.Tag as galrarix.Schema.Property.Item;
                if (prop == null) continue;
                // An empty cell is read as an empty string instead of null.
                object text = row.Cells[1].Value ?? "";
                switch (prop.dataType)
                {
                    case galrarix.Schema.Property.DataType.Integer: prop.value = galrarix.Library.Data.ValInt(text); break;
                    // Decimals go through double and are then cast, and that explicit cast throws
                    // OverflowException for NaN, infinity or values outside decimal's range.
                    case galrarix.Schema.Property.DataType.Decimal: prop.value = (decimal)galrarix.Library.Data.ValDouble(text); break;
                    case galrarix.Schema.Property.DataType.Boolean: prop.value = galrarix.Library.Data.ValBool(text); break;
                    case galrarix.Schema.Property.DataType.Date: prop.value = galrarix.Library.Data.ValDate(text); break;
                    case galrarix.Schema.Property.DataType.DateTime: prop.value = galrarix.Library.Data.ValDateTime(text); break;
                    // Text and any other types are stored as the cell's string.
                    default: prop.value = text.ToString(); break;
                }
            }
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            try
            {
                GridCommit();
                ComboItem product = cbProduct.SelectedItem as ComboItem;
                if (product != null && _templateShown != null)
                {
                    // Every template of the product is disabled first and the shown one is enabled
                    // after, which leaves exactly one enabled.
                    foreach (galrarix.Connection.Template.Item template in ((galrarix.Client.Settings.Metadata.ProductItem)product.value).connectionTemplate.items) { template.enabled = false; }
                    _templateShown.enabled = true;
                }
                // The settings are written even when no product or template is selected.
                _core.client.settings.metadata.SerializeWrite();
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Holds a display text and the product item or template behind a combo entry; the combo
        /// shows ToString, so the text is what the user sees.
        /// </summary>
        private class ComboItem
        {
            public string text;
            public object value;
            public ComboItem(string text, object value) { this.text = text; this.value = value; }
            public override string ToString() { return text; }
        }

        #endregion Methods
    }
}
