/*
 * Shows a modal editor for one block of text that can be stored encrypted. The caller passes the
 * title, the starting content and whether to offer the encrypt option to the second constructor,
 * then shows the form. On Load the text box is filled, and content that starts with the "_@sltdp:"
 * marker is decoded first. OK writes the result back into the public _content field, and encrypted
 * text gets the same marker so a later Load recognises it. Cancel closes without touching
 * _content, so it keeps the value the caller passed in.
 */
namespace galrarix.Windows
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    public class InputContent : Form
    {
        private Button btCancell;
        private Button btOK;
        private CheckBox ckEncrypt;
        private IContainer components = null;
        /// <summary>
        /// Holds the starting text before Load and, after OK, the result: an empty string, plain
        /// text, or marker-prefixed encrypted text.
        /// </summary>
        public string _content = "";
        public bool _encrypt;
        /// <summary>
        /// When true, the encrypt check box is shown even for content that lacks the marker.
        /// </summary>
        public bool _encryptShow;
        public Localization _localization;
        public string _title = "";
        private TextBox txContent;

        public InputContent()
        {
            this.InitializeComponent();
        }

        public InputContent(string title, string content, bool encryptShow, Localization localization)
        {
            this.InitializeComponent();
            this._title = title;
            this._content = content;
            this._encryptShow = encryptShow;
            this._localization = localization;
        }

        private void btCancell_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            // An empty box always yields an empty string, even with Encrypt checked, so no marker
            // is ever written around nothing.
            if (this.txContent.Text.Length == 0)
            {
                this._content = "";
            }
            else if (this.ckEncrypt.Checked)
            {
                // This prefix is what Load tests with StartsWith to recognise protected content
                // and tick the check box again.
                this._content = "_@sltdp:" + galrarix.Library.Data.EncryptTripleDES("<PROTECT_KEY>", this.txContent.Text);
            }
            else
            {
                this._content = this.txContent.Text;
            }
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btCancell = new Button();
            this.btOK = new Button();
            this.txContent = new TextBox();
            this.ckEncrypt = new CheckBox();
            base.SuspendLayout();
            this.btCancell.AccessibleDescription = "ButtonCancel";
            this.btCancell.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
            this.btCancell.DialogResult = DialogResult.Cancel;
            this.btCancell.Location = new System.Drawing.Point(0x223, 0x184);
            this.btCancell.Name = "btCancell";
            this.btCancell.Size = new System.Drawing.Size(0x75, 0x23);
            this.btCancell.TabIndex = 6;
            this.btCancell.Text = "&Cancel";
            this.btCancell.UseVisualStyleBackColor = true;
            this.btCancell.Click += new EventHandler(this.btCancell_Click);
            this.btOK.AccessibleDescription = "ButtonOK";
            this.btOK.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
            this.btOK.DialogResult = DialogResult.OK;
            this.btOK.Location = new System.Drawing.Point(0x1A8, 0x184);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(0x75, 0x23);
            this.btOK.TabIndex = 5;
            this.btOK.Text = "&OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new EventHandler(this.btOK_Click);
            this.txContent.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom | AnchorStyles.Top;
            this.txContent.Location = new System.Drawing.Point(12, 30);
            this.txContent.Multiline = true;
            this.txContent.Name = "txContent";
            this.txContent.ScrollBars = ScrollBars.Both;
            this.txContent.Size = new System.Drawing.Size(0x28C, 0x160);
            this.txContent.TabIndex = 7;
            this.ckEncrypt.AccessibleDescription = "DataEncrypt2";
            this.ckEncrypt.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            this.ckEncrypt.AutoSize = true;
            this.ckEncrypt.Location = new System.Drawing.Point(0x217, 3);
            this.ckEncrypt.Name = "ckEncrypt";
            this.ckEncrypt.Size = new System.Drawing.Size(0x4E, 0x15);
            this.ckEncrypt.TabIndex = 8;
            this.ckEncrypt.Text = "Encrypt";
            this.ckEncrypt.UseVisualStyleBackColor = true;
            this.AccessibleDescription = "Content";
            base.AutoScaleDimensions = new System.Drawing.SizeF(8f, 16f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(0x2A4, 0x1AA);
            base.Controls.Add(this.ckEncrypt);
            base.Controls.Add(this.txContent);
            base.Controls.Add(this.btCancell);
            base.Controls.Add(this.btOK);
            base.Name = "InputContent";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Content";
            base.Load += new EventHandler(this.InputContent_Load);
            base.Shown += new EventHandler(this.InputContent_Shown);
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        private void InputContent_Load(object sender, EventArgs e)
        {
            try
            {
                try
                {
                    base.Icon = galrarix.Library.Icons.GetIcon("Field_Text");
                }
                catch
                {
                }
                if (this._localization != null)
                {
                    this._localization.TranslateWinForm(this, null);
                }
                // The title is set after translation, so the caller's title is what shows whatever
                // TranslateWinForm did to the form text.
                this.Text = this._title;
                this.txContent.Multiline = true;
                if (this._content.StartsWith("_@sltdp:"))
                {
                    this.txContent.Text = galrarix.Library.Strings.GroomCrLfForTextBox(galrarix.Library.Misc.ProtectedContentDecode(this._content));
                    this.ckEncrypt.Visible = true;
                    this.ckEncrypt.Checked = true;
                }
                else if (this._encryptShow)
                {
                    this.txContent.Text = galrarix.Library.Strings.GroomCrLfForTextBox(galrarix.Library.Misc.ProtectedContentDecode(this._content));
                    this.ckEncrypt.Visible = true;
                    // The box is ticked only when decoding changed the text; otherwise it starts
                    // unticked and OK keeps the text plain unless the user ticks it.
                    this.ckEncrypt.Checked = !this._content.Equals(galrarix.Library.Misc.ProtectedContentDecode(this._content));
                }
                else
                {
                    this.txContent.Text = galrarix.Library.Strings.GroomCrLfForTextBox(this._content);
                    this.ckEncrypt.Visible = false;
                }
            }
            catch
            {
                // If decoding or translation throws, the raw content is shown undecoded and the
                // check box visibility follows _encryptShow.
                this.txContent.Text = galrarix.Library.Strings.GroomCrLfForTextBox(this._content);
                this.ckEncrypt.Visible = this._encryptShow;
            }
        }

        private void InputContent_Shown(object sender, EventArgs e)
        {
            try
            {
                this.txContent.Focus();
            }
            catch
            {
            }
        }
    }
}
