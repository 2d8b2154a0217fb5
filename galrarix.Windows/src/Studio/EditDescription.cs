/*
 * A modal dialog that edits a DetailsEdit's description text in place. Display fills a multiline
 * box from di.description.xntext and writes the box back only when the dialog closes with OK.
 */
#nullable disable
using System;
using System.Windows.Forms;

namespace galrarix.Windows.Studio
{
    /// <summary>
    /// Edits the text of a description that has no dictionary entry (the property grid's description editor).
    /// </summary>
    public class EditDescription : Form
    {
        private TextBox txText;
        private Button btOK;
        private Button btCancel;

        public EditDescription()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.txText = new TextBox();
            this.btOK = new Button();
            this.btCancel = new Button();
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            this.txText.Dock = DockStyle.Fill;
            this.txText.Multiline = true;
            this.txText.ScrollBars = ScrollBars.Vertical;
            this.btOK.Text = "&OK";
            this.btOK.DialogResult = DialogResult.OK;
            this.btCancel.Text = "&Cancel";
            this.btCancel.DialogResult = DialogResult.Cancel;
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Height = 34;
            buttons.Controls.Add(this.btCancel);
            buttons.Controls.Add(this.btOK);
            this.Controls.Add(this.txText);
            this.Controls.Add(buttons);
            this.AcceptButton = this.btOK;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(460, 200);
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
        }

        /// <summary>Shows the description's text; OK writes the text back and answers true.</summary>
        public bool Display(string title, galrarix.Schema.Dictionary.DetailsEdit di)
        {
            this.Text = title;
            txText.Text = di.description.xntext;
            // Cancel, Escape or closing the window answer false and leave di untouched, because
            // the write-back below runs only on OK.
            if (this.ShowDialog() != DialogResult.OK) return false;
            di.description.xntext = txText.Text;
            return true;
        }
    }
}
