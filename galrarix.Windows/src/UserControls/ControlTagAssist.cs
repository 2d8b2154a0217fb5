using System;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.UserControls
{
    /// <summary>
    /// Picks one of the product's state values as a control tag ({=code}) to put into a script; result
    /// holds the tag chosen.
    /// </summary>
    public class ControlTagAssist : Form
    {
        public string result = "";
        private ListBox lbTags;
        private Button btOK;
        private Button btCancel;

        public ControlTagAssist(galrarix.Schema.Product.Item productItem)
        {
            this.lbTags = new ListBox();
            this.btOK = new Button();
            this.btCancel = new Button();
            this.lbTags.Dock = DockStyle.Fill;
            this.lbTags.IntegralHeight = false;
            this.lbTags.DoubleClick += new EventHandler(this.btOK_Click);
            foreach (galrarix.Schema.State.Item item in productItem.stateValues.items)
            {
                this.lbTags.Items.Add("{=" + item.code + "}");
            }
            this.btOK.Text = "OK";
            this.btOK.Dock = DockStyle.Bottom;
            this.btOK.Click += new EventHandler(this.btOK_Click);
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.btCancel.Location = new Point(-100, -100);
            this.Controls.Add(this.lbTags);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.btCancel);
            this.CancelButton = this.btCancel;
            this.ClientSize = new Size(300, 360);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Control Tags";
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            if (lbTags.SelectedItem == null) return;
            result = lbTags.SelectedItem.ToString();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
