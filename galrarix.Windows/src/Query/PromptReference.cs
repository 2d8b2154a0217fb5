/*
 * Builds a two-column grid with one caption label and one text box per list item, keeping the
 * boxes in an array in the same order as list.items. The OK handler copies the boxes back into the
 * items by that index and then closes the dialog as OK. Cancel and the close box leave every tag
 * as it was. The caller reads the tags after the dialog returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.Query
{
    /// <summary>
    /// Asks for the values of the prompt references ({%...}, {@...}) of a query's filters: one row an item,
    /// its description and a value starting from the item's tag; OK puts each value into its item's tag.
    /// </summary>
    public class PromptReference : Form
    {
        private galrarix.Schema.GeneralList.List _list;
        /// <summary>
        /// _boxes[i] belongs to _list.items[i]; btOK_Click needs the item count and order to stay
        /// unchanged while the dialog is open.
        /// </summary>
        private TextBox[] _boxes;
        private TableLayoutPanel tlItems;
        private Panel pnBottom;
        private Button btOK;
        private Button btCancel;

        public PromptReference(galrarix.Schema.GeneralList.List list)
        {
            _list = list;
            this.tlItems = new TableLayoutPanel();
            this.pnBottom = new Panel();
            this.pnBottom.Size = new System.Drawing.Size(400, 40);
            this.btOK = new Button();
            this.btCancel = new Button();
            this.SuspendLayout();

            this.tlItems.Dock = DockStyle.Fill;
            this.tlItems.AutoScroll = true;
            this.tlItems.ColumnCount = 2;
            this.tlItems.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40));
            this.tlItems.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60));
            _boxes = new TextBox[list.items.Count];
            for (int i = 0; i < list.items.Count; i++)
            {
                galrarix.Schema.GeneralList.Item item = list.items[i];
                // Falls back to the item's code when the description is empty; description must
                // not be null.
                string caption = item.description.Length > 0 ? item.description : item.code;
                this.tlItems.Controls.Add(new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left }, 0, i);
                // A null tag shows as an empty box; any other tag shows as its ToString text, so
                // after OK it comes back as a string.
                _boxes[i] = new TextBox { Text = item.tag == null ? "" : item.tag.ToString(), Dock = DockStyle.Fill };
                this.tlItems.Controls.Add(_boxes[i], 1, i);
            }

            this.btOK.Text = "OK";
            this.btOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btOK.Location = new Point(236, 8);
            this.btOK.Click += new EventHandler(this.btOK_Click);
            this.btCancel.Text = "Cancel";
            this.btCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btCancel.Location = new Point(316, 8);
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.pnBottom.Dock = DockStyle.Bottom;
            this.pnBottom.Height = 40;
            this.pnBottom.Controls.Add(this.btOK);
            this.pnBottom.Controls.Add(this.btCancel);

            this.AcceptButton = this.btOK;
            this.CancelButton = this.btCancel;
            // Height is 60 plus 28 per item, capped at 500: 3 items give 144, while 20 items would
            // give 620 and are capped, with the table scrolling instead.
            this.ClientSize = new Size(400, Math.Min(500, 60 + list.items.Count * 28));
            this.Controls.Add(this.tlItems);
            // Added after the Fill table, so the bottom panel is docked first and the table takes
            // only the space left above it.
            this.Controls.Add(this.pnBottom);
            this.Name = "PromptReference";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Prompt";
            this.ResumeLayout(false);
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < _boxes.Length; i++)
            {
                // Every box is written back, even unchanged ones, so each tag becomes a string.
                _list.items[i].tag = _boxes[i].Text;
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
