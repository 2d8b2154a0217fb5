/*
 * Lists "(none)" and each join field of the details' table, preselecting the one whose ID equals
 * details.linkID; OK or a double-click writes the chosen entry's linkID back to details, or
 * Guid.Empty for "(none)".
 */
#nullable disable
using System;
using System.Windows.Forms;

namespace galrarix.Windows.Studio
{
    /// <summary>
    /// Picks the join field of the table whose joined table is inherited (DetailsEditSqlInheritTableJoin.linkID).
    /// </summary>
    public class TableInheritJoin : Form
    {
        private readonly galrarix.Schema.Field.DetailsEditSqlInheritTableJoin _details;
        private ListBox lbJoins;
        private Button btOK;
        private Button btCancel;

        public TableInheritJoin(galrarix.Schema.Field.DetailsEditSqlInheritTableJoin details)
        {
            _details = details;
            InitializeComponent();
            lbJoins.Items.Add("(none)");
            lbJoins.SelectedIndex = 0;
            foreach (galrarix.Schema.Field.Item field in details.tableItem.field.items)
            {
                if (field.category != galrarix.Schema.Field.Category.Join) continue;
                // Each entry is a new details object built with that join field's ID.
                lbJoins.Items.Add(new galrarix.Schema.Field.DetailsEditSqlInheritTableJoin(details.productItem, details.tableItem, field.ID));
                if (field.ID == details.linkID) lbJoins.SelectedIndex = lbJoins.Items.Count - 1;
            }
        }

        private void InitializeComponent()
        {
            this.lbJoins = new ListBox();
            this.btOK = new Button();
            this.btCancel = new Button();
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            this.lbJoins.Dock = DockStyle.Fill;
            this.lbJoins.DoubleClick += new EventHandler(this.btOK_Click);
            this.btOK.Text = "&OK";
            this.btOK.Click += new EventHandler(this.btOK_Click);
            this.btCancel.Text = "&Cancel";
            this.btCancel.DialogResult = DialogResult.Cancel;
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Height = 34;
            buttons.Controls.Add(this.btCancel);
            buttons.Controls.Add(this.btOK);
            this.Controls.Add(this.lbJoins);
            this.Controls.Add(buttons);
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(420, 300);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Inherit Join";
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            galrarix.Schema.Field.DetailsEditSqlInheritTableJoin join = lbJoins.SelectedItem as galrarix.Schema.Field.DetailsEditSqlInheritTableJoin;
            // The "(none)" entry is a string, so the cast gives null and Guid.Empty is stored;
            // setting DialogResult closes the modal form.
            _details.linkID = join == null ? Guid.Empty : join.linkID;
            this.DialogResult = DialogResult.OK;
        }
    }
}
