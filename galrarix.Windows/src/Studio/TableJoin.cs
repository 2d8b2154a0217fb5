/*
 * Edits fieldItem.sql.join in a text box beside the list of the product's table codes.
 * Double-clicking a code inserts a LEFT OUTER JOIN, and OK writes the text back; Cancel leaves the
 * field unchanged.
 */
#nullable disable
using System;
using System.Windows.Forms;

namespace galrarix.Windows.Studio
{
    /// <summary>
    /// Edits the SQL join clause of a join field. Double-clicking a table inserts a join to it: in field-join mode
    /// with the placeholders the field's own link resolves, otherwise with the table's SQL name and code as alias.
    /// </summary>
    public class TableJoin : Form
    {
        private readonly galrarix.Schema.Product.Item _productItem;
        private readonly galrarix.Schema.Field.Item _fieldItem;
        private readonly bool _fieldJoinMode;
        private TextBox txJoin;
        private ListBox lbTables;
        private Button btOK;
        private Button btCancel;

        public TableJoin(galrarix.Schema.Product.Item productItem, Guid rootTableID, galrarix.Schema.Field.Item fieldItem, bool fieldJoinMode)
        {
            _productItem = productItem;
            _fieldItem = fieldItem;
            _fieldJoinMode = fieldJoinMode;
            InitializeComponent();
            galrarix.Schema.Table.Item rootTable;
            // The title shows the root table's code, followed by the {_Table.Alias} placeholder,
            // only when rootTableID is found.
            this.Text = "Join" + (productItem.table.FindID(rootTableID, out rootTable) ? ": " + rootTable.code + " ({_Table.Alias})" : "");
            txJoin.Text = fieldItem.sql.join;
            foreach (galrarix.Schema.Table.Item table in productItem.table.items) lbTables.Items.Add(table.code);
        }

        private void InitializeComponent()
        {
            this.txJoin = new TextBox();
            this.lbTables = new ListBox();
            this.btOK = new Button();
            this.btCancel = new Button();
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            this.txJoin.Dock = DockStyle.Fill;
            this.txJoin.Multiline = true;
            this.txJoin.ScrollBars = ScrollBars.Both;
            this.txJoin.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 9f);
            this.lbTables.Dock = DockStyle.Right;
            this.lbTables.Width = 180;
            this.lbTables.DoubleClick += new EventHandler(this.lbTables_DoubleClick);
            this.btOK.Text = "&OK";
            this.btOK.Click += new EventHandler(this.btOK_Click);
            this.btCancel.Text = "&Cancel";
            this.btCancel.DialogResult = DialogResult.Cancel;
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Height = 34;
            buttons.Controls.Add(this.btCancel);
            buttons.Controls.Add(this.btOK);
            this.Controls.Add(this.txJoin);
            this.Controls.Add(this.lbTables);
            this.Controls.Add(buttons);
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(700, 320);
            this.StartPosition = FormStartPosition.CenterParent;
        }

        private void lbTables_DoubleClick(object sender, EventArgs e)
        {
            galrarix.Schema.Table.Item table;
            if (lbTables.SelectedItem == null || !_productItem.table.FindCode((string)lbTables.SelectedItem, out table)) return;
            // Column names are left blank after each dot for the user to fill. A table with SQL
            // name dbo.Orders and code Orders gives LEFT OUTER JOIN dbo.Orders Orders ON Orders. =
            // {_Table.Alias}.; field-join mode ignores the table and uses placeholders.
            string join = _fieldJoinMode ? "LEFT OUTER JOIN {_Join.Table.SQL.Name} {_Join.Alias} ON {_Join.Alias}. = {_Table.Alias}."
                                         : "LEFT OUTER JOIN " + table.sql.name + " " + table.code + " ON " + table.code + ". = {_Table.Alias}.";
            // SelectedText replaces any selection, or inserts at the caret.
            txJoin.SelectedText = join;
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            _fieldItem.sql.join = txJoin.Text;
            this.DialogResult = DialogResult.OK;
        }
    }
}
