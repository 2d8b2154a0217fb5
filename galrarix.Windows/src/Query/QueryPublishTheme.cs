/*
 * Dialog that edits a report's custom style text in a monospaced editor and hands the trimmed
 * result back through _style when OK is pressed. The text is loaded into the editor on Load, Clear
 * empties only the editor, and Cancel leaves _style as it was passed in.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.Query
{
    /// <summary>
    /// Editor of a report's custom HTML theme (the style sheet the published page carries); _style is the
    /// theme after OK (empty when cleared).
    /// </summary>
    public class QueryPublishTheme : Form
    {
        /// <summary>
        /// Read by the caller after OK; it still holds the passed-in text after Cancel.
        /// </summary>
        public string _style = "";
        private galrarix.Query.Publish.Item _publishItem;
        private Localization _localization;

        private galrarix.Windows.UserControls.EditSql txStyle;
        private Panel pnBottom;
        private Button btClear;
        private Button btOK;
        private Button btCancel;

        public QueryPublishTheme(galrarix.Query.Publish.Item publishItem, string style, Localization localization)
        {
            InitializeComponent();
            _publishItem = publishItem;
            // A null style is held as an empty string, so the editor always starts with text.
            _style = style ?? "";
            _localization = localization;
        }

        private string LanguageTextGet(string text)
        {
            if (_localization == null) return text;
            return _localization.GetText(text);
        }

        private void InitializeComponent()
        {
            this.txStyle = new galrarix.Windows.UserControls.EditSql();
            this.pnBottom = new Panel();
            this.btClear = new Button();
            this.btOK = new Button();
            this.btCancel = new Button();
            this.pnBottom.SuspendLayout();
            this.pnBottom.Size = new System.Drawing.Size(660, 40);
            this.SuspendLayout();

            this.txStyle.Dock = DockStyle.Fill;
            this.txStyle.Font = new Font("Courier New", 9.75F);
            this.txStyle.scriptCategory = galrarix.Windows.UserControls.EditSql.Category.None;
            this.txStyle.Name = "txStyle";

            this.btClear.Text = "Clear";
            this.btClear.Location = new Point(8, 8);
            this.btClear.Name = "btClear";
            this.btClear.Click += new EventHandler(this.btClear_Click);
            this.btOK.Text = "OK";
            this.btOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btOK.Location = new Point(496, 8);
            this.btOK.Name = "btOK";
            this.btOK.Click += new EventHandler(this.btOK_Click);
            this.btCancel.Text = "Cancel";
            this.btCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btCancel.Location = new Point(576, 8);
            this.btCancel.Name = "btCancel";
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.pnBottom.Dock = DockStyle.Bottom;
            this.pnBottom.Height = 40;
            this.pnBottom.Controls.Add(this.btClear);
            this.pnBottom.Controls.Add(this.btOK);
            this.pnBottom.Controls.Add(this.btCancel);

            this.CancelButton = this.btCancel;
            this.ClientSize = new Size(660, 460);
            this.Controls.Add(this.txStyle);
            this.Controls.Add(this.pnBottom);
            this.Name = "QueryPublishTheme";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Load += new EventHandler(this.QueryPublishTheme_Load);
            this.pnBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void QueryPublishTheme_Load(object sender, EventArgs e)
        {
            // The title shows the publish item's code, so the item must be set before the form
            // loads.
            this.Text = LanguageTextGet("CustomTheme") + ": " + _publishItem.code;
            btClear.Text = LanguageTextGet("Clear");
            btOK.Text = LanguageTextGet("OK");
            btCancel.Text = LanguageTextGet("Cancel");
            txStyle.buffer = _style;
        }

        private void btClear_Click(object sender, EventArgs e)
        {
            txStyle.buffer = "";
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            // Surrounding whitespace is trimmed, so an all-blank editor returns an empty style.
            _style = txStyle.buffer.Trim();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
