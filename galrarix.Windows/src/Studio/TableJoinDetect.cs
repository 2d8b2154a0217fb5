/*
 * Display reads the foreign keys of the product's primary connection and links them to the
 * product's tables. It keeps each resolved key whose two tables are both in the product and not
 * yet joined. The kept keys are listed, ticked or not as addAll says, with _keys and the list
 * sharing indexes. After the dialog, or at once when addAll is set, _JoinAdd builds a join field
 * on the referencing table for each chosen key.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace galrarix.Windows.Studio
{
    /// <summary>
    /// Detects joins from the foreign keys of the product's database: lists each key between two product tables that
    /// has no join field yet, and adds a join field for each key ticked.
    /// </summary>
    public class TableJoinDetect : Form
    {
        public StudioMain parentWin;
        private galrarix.Schema.Product.Item _productItem;
        /// <summary>
        /// Kept keys in the order of their list rows, so index i reads the tick of row i.
        /// </summary>
        private List<galrarix.Schema.ForeignKey.Item> _keys = new List<galrarix.Schema.ForeignKey.Item>();
        private CheckedListBox lbKeys;
        private Button btOK;
        private Button btCancel;

        public TableJoinDetect()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lbKeys = new CheckedListBox();
            this.btOK = new Button();
            this.btCancel = new Button();
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            this.lbKeys.Dock = DockStyle.Fill;
            this.lbKeys.CheckOnClick = true;
            this.btOK.Text = "&Add Joins";
            this.btOK.AutoSize = true;
            this.btOK.DialogResult = DialogResult.OK;
            this.btCancel.Text = "&Cancel";
            this.btCancel.DialogResult = DialogResult.Cancel;
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Height = 34;
            buttons.Controls.Add(this.btCancel);
            buttons.Controls.Add(this.btOK);
            this.Controls.Add(this.lbKeys);
            this.Controls.Add(buttons);
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(560, 400);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Detect Joins";
        }

        /// <summary>Lists the joins found; addAll adds them all without asking.</summary>
        public void Display(galrarix.Core core, galrarix.Schema.Product.Item productItem, bool addAll)
        {
            _productItem = productItem;
            galrarix.Connection.ItemDetails connDetails = productItem.connection.GetPrimaryConnection(productItem.connectionTemplate);
            galrarix.Schema.ForeignKey.List keys = new galrarix.Schema.Import.ForeignKeys().Read(connDetails, "");
            keys.LinkTablesAndColumnsBasedOnConstriants(productItem.table, keys);
            foreach (galrarix.Schema.ForeignKey.Item key in keys.items)
            {
                galrarix.Schema.Table.Item table1, table2;
                if (!key.resolved || !productItem.table.FindID(key.table1.ID, out table1) || !productItem.table.FindID(key.table2.ID, out table2)) continue;
                // A key is skipped when table1 already has a join field named after the constraint
                // or linking to table2, so a second key between the same two tables is skipped
                // too.
                if (table1.field.items.Exists(f => f.category == galrarix.Schema.Field.Category.Join && (f.sql.orginal.name == key.table1.constriantName || f.linkID == table2.ID))) continue;
                _keys.Add(key);
                lbKeys.Items.Add(table1.code + " -> " + table2.code + "  (" + key.table1.constriantName + ")", addAll);
            }
            // With nothing found, only the interactive call says so.
            if (_keys.Count == 0) { if (!addAll) MessageBox.Show("No new joins were found.", this.Text); return; }
            // Cancel adds nothing; addAll skips the dialog.
            if (!addAll && this.ShowDialog(parentWin) != DialogResult.OK) return;
            for (int i = 0; i < _keys.Count; i++) if (addAll || lbKeys.GetItemChecked(i)) _JoinAdd(_keys[i]);
        }

        /// <summary>A join field on the key's table to the table it references, ON the key's column pairs.</summary>
        private void _JoinAdd(galrarix.Schema.ForeignKey.Item key)
        {
            galrarix.Schema.Table.Item table1, table2;
            // Both lookups succeed, since Display kept only keys whose tables it found.
            _productItem.table.FindID(key.table1.ID, out table1);
            _productItem.table.FindID(key.table2.ID, out table2);
            galrarix.Schema.Field.Item join = new galrarix.Schema.Field.Item();
            join.category = galrarix.Schema.Field.Category.Join;
            join.linkID = table2.ID;
            join.code = "";
            join.description.xntext = "{_Join.Table.Description}";
            join.sql.orginal.name = key.table1.constriantName;
            join.sql.join = "LEFT OUTER JOIN {_Join.Table.SQL.Name} {_Join.Alias} ON ";
            // Columns pair by position: a two-column key gives {_Join.Alias}.B1 =
            // {_Table.Alias}.A1 AND {_Join.Alias}.B2 = {_Table.Alias}.A2, with A from table1 and B
            // from table2 as nameProtected gives them.
            for (int i = 0; i < key.table1.items.Count; i++)
            {
                if (i != 0) join.sql.join += " AND ";
                join.sql.join += "{_Join.Alias}." + key.table2.items[i].nameProtected + " = {_Table.Alias}." + key.table1.items[i].nameProtected;
            }
            join.sql.join += "\r\n";
            // The join is marked as an extension when the product is one.
            join.isExtension = _productItem.IsExtension();
            table1.field.Add(join);
            table1.field.hierarchy.Add(join, table1);
        }
    }
}
