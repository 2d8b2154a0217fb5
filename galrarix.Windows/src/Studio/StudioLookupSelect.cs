/*
 * The dialog loads a lookup's category, mode, row limit and parameter list into its controls and
 * lists the product's tables for the first link. Whenever the table choice changes, the field list
 * is refilled from that table so the second link can be picked. Nothing is written back until OK,
 * which parses the chosen enum names, turns "(none)" into Guid.Empty and sets DialogResult; Cancel
 * leaves the lookup details untouched.
 */
#nullable disable
using System;
using System.Windows.Forms;

namespace galrarix.Windows.Studio
{
    /// <summary>
    /// Edits where a field's filter lookup comes from: its category, the table (and field) it inherits from,
    /// its mode, the row limit and parameters. OK writes them into the lookup details handed in.
    /// </summary>
    public class StudioLookupSelect : Form
    {
        private readonly galrarix.Schema.Field.DetailsEditFieldLookup _details;
        private ComboBox cbCategory;
        private ComboBox cbTable;
        private ComboBox cbField;
        private ComboBox cbMode;
        private NumericUpDown nmTop;
        private TextBox txParmList;
        private Button btOK;
        private Button btCancel;

        public StudioLookupSelect(galrarix.Schema.Field.DetailsEditFieldLookup details)
        {
            _details = details;
            InitializeComponent();
            galrarix.Schema.Field.ItemLookup lookup = details.lookupDetails;
            // The combo items are the enum names from Enum.GetNames, so the string form matches
            // one of them; if nothing matches, no item is selected and OK keeps the old value.
            cbCategory.SelectedItem = lookup.category.ToString();
            cbMode.SelectedItem = lookup.mode.ToString();
            // The value is clamped because NumericUpDown rejects values outside its range: a top
            // of -5 shows 0, and 2,000,000 shows 1,000,000.
            nmTop.Value = Math.Max(0, Math.Min(lookup.top, (int)nmTop.Maximum));
            txParmList.Text = lookup.parmList;
            cbTable.Items.Add("(none)");
            // Selecting an index raises cbTable_SelectedIndexChanged; a later match on linkID
            // raises it again, loading that table's fields.
            cbTable.SelectedIndex = 0;
            foreach (galrarix.Schema.Table.Item table in details.productItem.table.items)
            {
                cbTable.Items.Add(new _Entry(table.code + " \\ " + table.description.getText(), table));
                if (table.ID == lookup.linkID) cbTable.SelectedIndex = cbTable.Items.Count - 1;
            }
        }

        /// <summary>
        /// ToString supplies the combo's display text, while item keeps the schema object so OK can
        /// read its ID.
        /// </summary>
        private class _Entry
        {
            public string text;
            public object item;
            public _Entry(string text, object item) { this.text = text; this.item = item; }
            public override string ToString() { return text; }
        }

        private void InitializeComponent()
        {
            this.cbCategory = new ComboBox();
            this.cbTable = new ComboBox();
            this.cbField = new ComboBox();
            this.cbMode = new ComboBox();
            this.nmTop = new NumericUpDown();
            this.txParmList = new TextBox();
            this.btOK = new Button();
            this.btCancel = new Button();
            TableLayoutPanel layout = new TableLayoutPanel();
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            this.cbCategory.Items.AddRange(Enum.GetNames(typeof(galrarix.Schema.Field.ItemLookupCategory)));
            this.cbMode.Items.AddRange(Enum.GetNames(typeof(galrarix.Schema.Field.ItemLookupMode)));
            this.nmTop.Maximum = 1000000;
            this.cbTable.SelectedIndexChanged += new EventHandler(this.cbTable_SelectedIndexChanged);
            layout.Dock = DockStyle.Fill;
            layout.ColumnCount = 2;
            string[] labels = { "Category", "Table", "Field", "Mode", "Top rows", "Parameters" };
            Control[] controls = { this.cbCategory, this.cbTable, this.cbField, this.cbMode, this.nmTop, this.txParmList };
            for (int i = 0; i < labels.Length; i++)
            {
                layout.Controls.Add(new Label { Text = labels[i], AutoSize = true, Anchor = AnchorStyles.Left }, 0, i);
                controls[i].Dock = DockStyle.Fill;
                if (controls[i] is ComboBox) ((ComboBox)controls[i]).DropDownStyle = ComboBoxStyle.DropDownList;
                layout.Controls.Add(controls[i], 1, i);
            }
            this.btOK.Text = "&OK";
            this.btOK.Click += new EventHandler(this.btOK_Click);
            this.btCancel.Text = "&Cancel";
            this.btCancel.DialogResult = DialogResult.Cancel;
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Height = 34;
            buttons.Controls.Add(this.btCancel);
            buttons.Controls.Add(this.btOK);
            this.Controls.Add(layout);
            this.Controls.Add(buttons);
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(480, 240);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Lookup";
        }

        /// <summary>The fields of the table chosen, selecting the lookup's second link.</summary>
        private void cbTable_SelectedIndexChanged(object sender, EventArgs e)
        {
            cbField.Items.Clear();
            cbField.Items.Add("(none)");
            cbField.SelectedIndex = 0;
            // "(none)" is a plain string, so the cast gives null and the field list holds only
            // "(none)".
            _Entry entry = cbTable.SelectedItem as _Entry;
            if (entry == null) return;
            foreach (galrarix.Schema.Field.Item field in ((galrarix.Schema.Table.Item)entry.item).field.items)
            {
                cbField.Items.Add(new _Entry(field.code + " \\ " + field.description.getText(), field));
                if (field.ID == _details.lookupDetails.link2ID) cbField.SelectedIndex = cbField.Items.Count - 1;
            }
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            galrarix.Schema.Field.ItemLookup lookup = _details.lookupDetails;
            if (cbCategory.SelectedItem != null) lookup.category = (galrarix.Schema.Field.ItemLookupCategory)Enum.Parse(typeof(galrarix.Schema.Field.ItemLookupCategory), (string)cbCategory.SelectedItem);
            if (cbMode.SelectedItem != null) lookup.mode = (galrarix.Schema.Field.ItemLookupMode)Enum.Parse(typeof(galrarix.Schema.Field.ItemLookupMode), (string)cbMode.SelectedItem);
            _Entry table = cbTable.SelectedItem as _Entry;
            _Entry field = cbField.SelectedItem as _Entry;
            // A "(none)" selection in either combo stores Guid.Empty for that link.
            lookup.linkID = table == null ? Guid.Empty : ((galrarix.Schema.Table.Item)table.item).ID;
            lookup.link2ID = field == null ? Guid.Empty : ((galrarix.Schema.Field.Item)field.item).ID;
            lookup.top = (int)nmTop.Value;
            lookup.parmList = txParmList.Text;
            // Setting DialogResult closes the modal dialog and returns OK to its caller.
            this.DialogResult = DialogResult.OK;
        }
    }
}
