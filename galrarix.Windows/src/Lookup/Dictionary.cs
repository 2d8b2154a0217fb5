using System;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.Lookup
{
    /// <summary>
    /// The product's dictionary: in select mode an entry is chosen for a description (OK links it, Retry
    /// unlinks it so that the description is edited as free text); otherwise the text of the description's
    /// entry is edited. OK writes the entry text and the link into the DetailsEdit.
    /// </summary>
    public class Dictionary : System.Windows.Forms.Form
    {
        private galrarix.Schema.Dictionary.DetailsEdit _detailsEdit;
        private bool _selectMode;

        private ListView lvEntries;
        private TextBox txText;
        private Panel pnBottom;
        private Button btOK;
        private Button btCancel;
        private Button btFreeText;

        public Dictionary()
        {
            InitializeComponent();
        }

        public DialogResult Display(string title, galrarix.Schema.Dictionary.DetailsEdit detailsEdit, bool selectMode)
        {
            _detailsEdit = detailsEdit;
            _selectMode = selectMode;
            this.Text = title.Length > 0 ? title : "Dictionary";
            btFreeText.Visible = selectMode;
            lvEntries.Enabled = selectMode;

            galrarix.Schema.Dictionary.Item current = detailsEdit.description != null ? detailsEdit.description.dictionary : null;
            if (current == null && detailsEdit.description != null) detailsEdit.productItem.dictionary.FindID(detailsEdit.description.dictionaryID, out current);
            lvEntries.BeginUpdate();
            foreach (galrarix.Schema.Dictionary.Item item in detailsEdit.productItem.dictionary.items)
            {
                ListViewItem row = lvEntries.Items.Add(new ListViewItem(new string[] { item.code, item.text }));
                row.Tag = item;
                if (item == current) { row.Selected = true; row.EnsureVisible(); }
            }
            lvEntries.EndUpdate();
            txText.Text = current != null ? current.text : "";
            return ShowDialog();
        }

        private void InitializeComponent()
        {
            this.lvEntries = new ListView();
            this.txText = new TextBox();
            this.pnBottom = new Panel();
            this.btOK = new Button();
            this.btCancel = new Button();
            this.btFreeText = new Button();
            this.pnBottom.SuspendLayout();
            this.pnBottom.Size = new System.Drawing.Size(480, 40);
            this.SuspendLayout();

            this.lvEntries.Dock = DockStyle.Fill;
            this.lvEntries.View = View.Details;
            this.lvEntries.FullRowSelect = true;
            this.lvEntries.HideSelection = false;
            this.lvEntries.MultiSelect = false;
            this.lvEntries.Columns.Add("Code", 160);
            this.lvEntries.Columns.Add("Text", 300);
            this.lvEntries.Name = "lvEntries";
            this.lvEntries.SelectedIndexChanged += new EventHandler(this.lvEntries_SelectedIndexChanged);

            this.txText.Dock = DockStyle.Bottom;
            this.txText.Multiline = true;
            this.txText.Height = 60;
            this.txText.Name = "txText";

            this.btFreeText.Text = "Free Text";
            this.btFreeText.Location = new Point(8, 8);
            this.btFreeText.Name = "btFreeText";
            this.btFreeText.Click += new EventHandler(this.btFreeText_Click);
            this.btOK.Text = "OK";
            this.btOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btOK.Location = new Point(316, 8);
            this.btOK.Name = "btOK";
            this.btOK.Click += new EventHandler(this.btOK_Click);
            this.btCancel.Text = "Cancel";
            this.btCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btCancel.Location = new Point(396, 8);
            this.btCancel.Name = "btCancel";
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.pnBottom.Dock = DockStyle.Bottom;
            this.pnBottom.Height = 40;
            this.pnBottom.Controls.Add(this.btFreeText);
            this.pnBottom.Controls.Add(this.btOK);
            this.pnBottom.Controls.Add(this.btCancel);

            this.CancelButton = this.btCancel;
            this.ClientSize = new Size(480, 440);
            this.Controls.Add(this.lvEntries);
            this.Controls.Add(this.txText);
            this.Controls.Add(this.pnBottom);
            this.Name = "Dictionary";
            this.StartPosition = FormStartPosition.CenterParent;
            this.pnBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void lvEntries_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lvEntries.SelectedItems.Count > 0) txText.Text = ((galrarix.Schema.Dictionary.Item)lvEntries.SelectedItems[0].Tag).text;
        }

        private void btFreeText_Click(object sender, EventArgs e)
        {
            if (_detailsEdit.description == null) _detailsEdit.description = new galrarix.Schema.Description();
            _detailsEdit.description.dictionaryID = Guid.Empty;
            _detailsEdit.description.dictionary = null;
            this.DialogResult = DialogResult.Retry;
            this.Close();
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            galrarix.Schema.Dictionary.Item item = null;
            if (lvEntries.SelectedItems.Count > 0) item = (galrarix.Schema.Dictionary.Item)lvEntries.SelectedItems[0].Tag;
            if (item == null) return;
            item.text = txText.Text;
            if (_detailsEdit.description == null) _detailsEdit.description = new galrarix.Schema.Description();
            _detailsEdit.description.dictionaryID = item.ID;
            _detailsEdit.description.dictionary = item;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
