/*
 * A modal editor for one link: the constructor builds a multiline text box and two buttons and
 * fills the box with the incoming link. Only OK copies the edited text back into _url. Cancel
 * leaves _url as it was passed in, so a caller should check DialogResult before treating _url as
 * an edit.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.Query
{
    /// <summary>
    /// Edits the content link of a dashboard tile; OK leaves the edited link in _url.
    /// </summary>
    public class QueryDashboardMediaUrl : System.Windows.Forms.Form
    {
        public string _url = "";
        private Localization _localization;
        private TextBox txUrl;
        private Button btOK;
        private Button btCancel;

        public QueryDashboardMediaUrl(galrarix.Gateway.Main gateway, Guid userSessionID, string serviceCode, string url, Localization localization)
        {
            // Null becomes an empty string, so a caller reading _url after Cancel never gets null.
            _url = url ?? "";
            _localization = localization;

            this.txUrl = new TextBox();
            this.btOK = new Button();
            this.btCancel = new Button();
            this.SuspendLayout();
            this.txUrl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            this.txUrl.Location = new Point(8, 8);
            this.txUrl.Multiline = true;
            this.txUrl.ScrollBars = ScrollBars.Vertical;
            this.txUrl.Size = new Size(504, 96);
            this.txUrl.Text = _url;
            this.btOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btOK.Location = new Point(356, 112);
            this.btOK.Text = "OK";
            this.btOK.Click += new EventHandler(this.btOK_Click);
            this.btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.btCancel.Location = new Point(436, 112);
            this.btCancel.Text = "Cancel";
            // Multiline does not turn on AcceptsReturn, so Enter in the box still runs btOK_Click,
            // and Esc picks btCancel, whose DialogResult closes the dialog without touching _url.
            this.AcceptButton = this.btOK;
            this.CancelButton = this.btCancel;
            this.ClientSize = new Size(520, 144);
            this.Controls.Add(this.txUrl);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.btCancel);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "URL";
            this.ResumeLayout(false);
            this.PerformLayout();
            // Captions are translated only when a Localization was given; otherwise the English
            // texts set above stay.
            if (_localization != null)
            {
                this.btOK.Text = _localization.GetText("OK");
                this.btCancel.Text = _localization.GetText("Cancel");
            }
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            // Trimming drops spaces and line breaks around the link; an entry of only blanks is
            // stored as an empty string.
            _url = txUrl.Text.Trim();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
