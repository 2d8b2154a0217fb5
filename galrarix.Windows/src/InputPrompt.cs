/*
 * Runs one modal Windows Forms dialog in one of three layouts: free text, which can be masked or
 * multiline; a pick among four radio buttons; or a search and replace pair with a replace-all
 * checkbox. A caller sets up the controls through Display or DisplayFindReplace, which then calls
 * ShowDialog. Results go back through the ref value or the public search fields, and only on OK.
 * Load and Shown run inside ShowDialog: Shown translates captions and reapplies the find/replace
 * layout. Settings applied to an instance stay on it, so reusing one instance carries over the
 * mode, icon, font and multiline height.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using galrarix.Library;

namespace galrarix.Windows
{
    /// <summary>
    /// A modal prompt that takes text or a password, a pick among four options, or search and
    /// replace terms. Each Display method returns true only when the user confirms.
    /// </summary>
    public class InputPrompt : Form
    {
        /// <summary>
        /// This may be null, in which case captions are not translated.
        /// </summary>
        public Localization _localization;
        /// <summary>
        /// Callers read these three after DisplayFindReplace returns. Nothing else in this class
        /// reads them.
        /// </summary>
        public string _search = "";
        public string _replaceWith = "";
        public Boolean _replaceAll = true;
        /// <summary>
        /// Only DisplayFindReplace sets this, and nothing here clears it. Once it is set, every
        /// later Shown on the same instance hides the text prompt and shows the search group.
        /// </summary>
        public bool _searchReplaceMode = false;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btCancell;
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.TextBox TxInput;
        private System.Windows.Forms.Label LbMessage;
        private System.Windows.Forms.ImageList imageListMain;
        public System.Windows.Forms.RadioButton opSelect4;
        public System.Windows.Forms.RadioButton opSelect3;
        public System.Windows.Forms.RadioButton opSelect2;
        public System.Windows.Forms.RadioButton opSelect1;
        public System.Windows.Forms.GroupBox gpOptions;
        public System.Windows.Forms.GroupBox gpSearchAndReplace;
        public System.Windows.Forms.CheckBox ckReplaceAll;
        public System.Windows.Forms.Label lbDataReplace;
        public System.Windows.Forms.Label lbSearch;
        public System.Windows.Forms.TextBox txReplace;
        public System.Windows.Forms.TextBox txSearch;

        /// <summary>
        /// _localization stays null with this constructor, so Shown skips translation unless
        /// DisplayFindReplace supplies one.
        /// </summary>
        public InputPrompt()
        {
            InitializeComponent();
        }

        public InputPrompt(Localization localization)
        {
            InitializeComponent();
            this._localization = localization;
        }

        /// <summary>
        /// The designer also gives btOK DialogResult.OK. Setting it here and calling Close makes
        /// ShowDialog return OK, which is the only path by which the Display methods write results
        /// back.
        /// </summary>
        private void btOK_Click(object sender, EventArgs e)
        {
            try
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// A Cancel result makes both Display methods return false and leave the caller's value
        /// untouched.
        /// </summary>
        private void btCancell_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// By this point Display has already set gpOptions for its mode. This handler sets Visible
        /// to match Enabled once more before the form appears.
        /// </summary>
        private void InputPrompt_Load(object sender, EventArgs e)
        {
            // The option group is shown only when a caller has enabled it.
            if (gpOptions.Enabled == true)
            {
                gpOptions.Visible = true;
            }
            else
            {
                gpOptions.Visible = false;
            }
        }

        private void TxInput_TextChanged(object sender, EventArgs e)
        {

        }

        private void LbMessage_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Translation runs here, after Display has set the title and captions, so it acts on the
        /// final control texts.
        /// </summary>
        private void InputPrompt_Shown(object sender, EventArgs e)
        {
            try
            {
                if (_localization != null)
                    _localization.TranslateWinForm(this, null);
                // Focus is set here and not in Display because a control can take focus only once
                // the form is visible.
                TxInput.Focus();
            }
            catch
            {

            }

            // This is a separate try, so a failed translation or focus still lets the find/replace
            // layout run.
            try
            {
                // The layout is applied again after translation, and this pass also sets Top and
                // Width. Width is the outer form width, so subtracting 20 keeps the group inside
                // the borders.
                if (_searchReplaceMode == true)
                {
                    LbMessage.Visible = false;
                    TxInput.Visible = false;
                    gpSearchAndReplace.Visible = true;
                    gpSearchAndReplace.Left = 5;
                    gpSearchAndReplace.Top = 1;
                    // For example, an outer Width of 616 gives a group 596 wide starting at Left
                    // 5.
                    gpSearchAndReplace.Width = Width - 20;
                    txSearch.Focus();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reuses the text prompt's form by hiding LbMessage and TxInput. The localization argument
        /// replaces any value given to the constructor, and passing null turns translation off. Top
        /// and Width are set later in Shown.
        /// </summary>
        public bool DisplayFindReplace(string title, string search, string replaceWith, Boolean replaceAll, Localization localization)
        {
            this._localization = localization;
            try
            {
                // If the icon lookup fails, the current icon is kept.
                this.Icon = galrarix.Library.Icons.GetIcon(@"Find");
            }
            catch
            {
            }
            this.Text = title;
            txSearch.Text = search;
            txReplace.Text = replaceWith;
            ckReplaceAll.Checked = replaceAll;


            // These are stored before showing, so after Cancel the fields still hold the values
            // passed in.
            this._search = search;
            this._replaceWith = replaceWith;
            this._replaceAll = replaceAll;

            // This tells Shown to run the search layout after translation and to give txSearch the
            // focus in place of TxInput.
            this._searchReplaceMode = true;


            LbMessage.Visible = false;
            TxInput.Visible = false;
            gpSearchAndReplace.Visible = true;
            // This keeps the group above the controls whose area it overlaps.
            gpSearchAndReplace.BringToFront();
            gpSearchAndReplace.Left = 5;
            // The fields are refreshed from the controls only when the user confirms.
            if (this.ShowDialog() == DialogResult.OK)
            {
                this._search = txSearch.Text;
                this._replaceWith = txReplace.Text;
                this._replaceAll = ckReplaceAll.Checked;

                return true;
            }
            return false;
        }
        /// <summary>
        /// A plain single-line text prompt with no masking.
        /// </summary>
        public bool Display(string title, string caption, ref string value)
        {
            return Display(title, caption, ref value, false, false);
        }
        public bool Display(string title, string caption, ref string value, bool isPassword)
        {
            // A single-line prompt.
            return Display(title, caption, ref value, isPassword, false);
        }
        /// <summary>
        /// gpOptions.Enabled selects pick-list mode or text mode. The method configures the
        /// controls, runs ShowDialog, and writes value only on OK. For example, with gpOptions
        /// enabled and the third button checked, OK returns true with value "3".
        /// </summary>
        public bool Display(string title, string caption, ref string value, bool isPassword, bool allowMultiLine)
        {
            try
            {
                bool displayOptions = false;
                this.Text = title;
                // gpOptions.Enabled is the mode switch, and the designer sets it to false. A
                // caller must enable it and label opSelect1 to opSelect4 before calling to get a
                // pick list. In that mode isPassword and allowMultiLine are ignored.
                if (gpOptions.Enabled == true)
                {
                    // The caption becomes the group's title, and the group moves to LbMessage's
                    // spot, which is (12, 20) in the designer, so it takes the message's place.
                    this.gpOptions.Text = caption;
                    gpOptions.Top = LbMessage.Top;
                    gpOptions.Left = LbMessage.Left;
                    LbMessage.Visible = false;
                    TxInput.Visible = false;
                    displayOptions = true;
                    gpOptions.Visible = true;
                }
                else
                {
                    LbMessage.Text = caption;


                    if (isPassword == true)
                    {
                        try
                        {
                            this.Icon = galrarix.Library.Icons.GetIcon(@"Lock");
                        }
                        catch
                        {
                        }

                        TxInput.PasswordChar = '*';
                        // The larger bold font makes the masking characters easier to see, and
                        // Width 150 narrows the box. A later non-password call on the same
                        // instance restores neither the font nor the width.
                        TxInput.Font = new System.Drawing.Font(TxInput.Font.FontFamily, 12, FontStyle.Bold);
                        TxInput.Width = 150;
                    }
                    else
                    {
                        // '\0' turns masking off, undoing an earlier password call on the same
                        // instance.
                        TxInput.PasswordChar = '\0';
                        try
                        {
                            this.Icon = galrarix.Library.Icons.GetIcon(@"Information");
                        }
                        catch
                        {
                        }
                    }
                    // The incoming value pre-fills the box. Text typed by the user replaces it
                    // only on OK.
                    TxInput.Text = value;
                    if (allowMultiLine == true)
                    {
                        TxInput.Multiline = true;
                        TxInput.ScrollBars = ScrollBars.Both;
                        // This triples the current height, e.g. 22 to 66. A second call on the
                        // same instance triples it again.
                        TxInput.Height = TxInput.Height * 3;
                        // With no default button, Enter adds a new line in the multiline box
                        // instead of confirming.
                        AcceptButton = null;
                    }
                    else
                    {
                        // Switching back to single line also removes the scroll bars. The height
                        // from an earlier multiline call and the cleared AcceptButton are not
                        // restored.
                        TxInput.Multiline = false;
                        TxInput.ScrollBars = ScrollBars.None;
                    }
                }
                // This call blocks until the dialog closes, and the Load and Shown handlers run
                // within it.
                if (ShowDialog() == DialogResult.OK)
                {
                    if (displayOptions == true)
                    {
                        // If no option is checked, confirming still returns true, with value set
                        // to "". Otherwise value is "1" to "4".
                        value = "";
                        if (opSelect1.Checked == true)
                        {
                            value = "1";
                        }
                        else if (opSelect2.Checked == true)
                        {
                            value = "2";
                        }
                        else if (opSelect3.Checked == true)
                        {
                            value = "3";
                        }
                        else if (opSelect4.Checked == true)
                        {
                            value = "4";
                        }
                    }
                    else
                    {
                        // In text mode the whole box content is returned, including any new lines
                        // in multiline mode.
                        value = TxInput.Text;
                    }
                    return true;
                }
                else
                {
                    // On Cancel, the caller's value is left as passed.
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and reported as not confirmed.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The components container holds the image list. It is disposed before the base class
        /// disposes the form and its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer layout. gpOptions starts disabled and hidden, and gpSearchAndReplace
        /// starts hidden, so a fresh instance shows the plain text prompt. AcceptButton is btOK, so
        /// Enter confirms until multiline mode clears it. The buttons are anchored to the bottom
        /// right, and TxInput is anchored on all four sides, so they follow the form when it is
        /// resized.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btCancell = new System.Windows.Forms.Button();
            this.btOK = new System.Windows.Forms.Button();
            this.TxInput = new System.Windows.Forms.TextBox();
            this.LbMessage = new System.Windows.Forms.Label();
            this.imageListMain = new System.Windows.Forms.ImageList(this.components);
            this.gpOptions = new System.Windows.Forms.GroupBox();
            this.opSelect4 = new System.Windows.Forms.RadioButton();
            this.opSelect3 = new System.Windows.Forms.RadioButton();
            this.opSelect2 = new System.Windows.Forms.RadioButton();
            this.opSelect1 = new System.Windows.Forms.RadioButton();
            this.gpSearchAndReplace = new System.Windows.Forms.GroupBox();
            this.ckReplaceAll = new System.Windows.Forms.CheckBox();
            this.lbDataReplace = new System.Windows.Forms.Label();
            this.lbSearch = new System.Windows.Forms.Label();
            this.txReplace = new System.Windows.Forms.TextBox();
            this.txSearch = new System.Windows.Forms.TextBox();
            this.gpOptions.SuspendLayout();
            this.gpSearchAndReplace.SuspendLayout();
            this.SuspendLayout();
            // 
            // btCancell
            // 
            this.btCancell.AccessibleDescription = "ButtonCancel";
            this.btCancell.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancell.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancell.Location = new System.Drawing.Point(468, 172);
            this.btCancell.Name = "btCancell";
            this.btCancell.Size = new System.Drawing.Size(117, 35);
            this.btCancell.TabIndex = 4;
            this.btCancell.Text = "&Cancel";
            this.btCancell.UseVisualStyleBackColor = true;
            this.btCancell.Click += new System.EventHandler(this.btCancell_Click);
            // 
            // btOK
            // 
            this.btOK.AccessibleDescription = "ButtonOK";
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOK.Location = new System.Drawing.Point(345, 172);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(117, 35);
            this.btOK.TabIndex = 3;
            this.btOK.Text = "&OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // TxInput
            // 
            this.TxInput.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TxInput.Location = new System.Drawing.Point(15, 72);
            this.TxInput.Name = "TxInput";
            this.TxInput.Size = new System.Drawing.Size(569, 22);
            this.TxInput.TabIndex = 5;
            this.TxInput.TextChanged += new System.EventHandler(this.TxInput_TextChanged);
            // 
            // LbMessage
            // 
            this.LbMessage.AutoSize = true;
            this.LbMessage.Location = new System.Drawing.Point(12, 20);
            this.LbMessage.Name = "LbMessage";
            this.LbMessage.Size = new System.Drawing.Size(81, 17);
            this.LbMessage.TabIndex = 6;
            this.LbMessage.Text = "LbMessage";
            this.LbMessage.Click += new System.EventHandler(this.LbMessage_Click);
            // 
            // imageListMain
            // 
            this.imageListMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageListMain.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListMain.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // gpOptions
            // 
            this.gpOptions.Controls.Add(this.opSelect4);
            this.gpOptions.Controls.Add(this.opSelect3);
            this.gpOptions.Controls.Add(this.opSelect2);
            this.gpOptions.Controls.Add(this.opSelect1);
            this.gpOptions.Enabled = false;
            this.gpOptions.Location = new System.Drawing.Point(15, 15);
            this.gpOptions.Name = "gpOptions";
            this.gpOptions.Size = new System.Drawing.Size(570, 150);
            this.gpOptions.TabIndex = 7;
            this.gpOptions.TabStop = false;
            this.gpOptions.Visible = false;
            // 
            // opSelect4
            // 
            this.opSelect4.AutoSize = true;
            this.opSelect4.Location = new System.Drawing.Point(23, 113);
            this.opSelect4.Name = "opSelect4";
            this.opSelect4.Size = new System.Drawing.Size(92, 21);
            this.opSelect4.TabIndex = 3;
            this.opSelect4.TabStop = true;
            this.opSelect4.Text = "opSelect4";
            this.opSelect4.UseVisualStyleBackColor = true;
            // 
            // opSelect3
            // 
            this.opSelect3.AutoSize = true;
            this.opSelect3.Location = new System.Drawing.Point(23, 85);
            this.opSelect3.Name = "opSelect3";
            this.opSelect3.Size = new System.Drawing.Size(92, 21);
            this.opSelect3.TabIndex = 2;
            this.opSelect3.TabStop = true;
            this.opSelect3.Text = "opSelect3";
            this.opSelect3.UseVisualStyleBackColor = true;
            // 
            // opSelect2
            // 
            this.opSelect2.AutoSize = true;
            this.opSelect2.Location = new System.Drawing.Point(23, 53);
            this.opSelect2.Name = "opSelect2";
            this.opSelect2.Size = new System.Drawing.Size(92, 21);
            this.opSelect2.TabIndex = 1;
            this.opSelect2.TabStop = true;
            this.opSelect2.Text = "opSelect2";
            this.opSelect2.UseVisualStyleBackColor = true;
            // 
            // opSelect1
            // 
            this.opSelect1.AutoSize = true;
            this.opSelect1.Location = new System.Drawing.Point(23, 23);
            this.opSelect1.Name = "opSelect1";
            this.opSelect1.Size = new System.Drawing.Size(92, 21);
            this.opSelect1.TabIndex = 0;
            this.opSelect1.TabStop = true;
            this.opSelect1.Text = "opSelect1";
            this.opSelect1.UseVisualStyleBackColor = true;
            // 
            // gpSearchAndReplace
            // 
            this.gpSearchAndReplace.AccessibleDescription = "";
            this.gpSearchAndReplace.Controls.Add(this.ckReplaceAll);
            this.gpSearchAndReplace.Controls.Add(this.lbDataReplace);
            this.gpSearchAndReplace.Controls.Add(this.lbSearch);
            this.gpSearchAndReplace.Controls.Add(this.txReplace);
            this.gpSearchAndReplace.Controls.Add(this.txSearch);
            this.gpSearchAndReplace.Location = new System.Drawing.Point(186, -2);
            this.gpSearchAndReplace.Margin = new System.Windows.Forms.Padding(2);
            this.gpSearchAndReplace.Name = "gpSearchAndReplace";
            this.gpSearchAndReplace.Padding = new System.Windows.Forms.Padding(2);
            this.gpSearchAndReplace.Size = new System.Drawing.Size(346, 150);
            this.gpSearchAndReplace.TabIndex = 4;
            this.gpSearchAndReplace.TabStop = false;
            this.gpSearchAndReplace.Visible = false;
            // 
            // ckReplaceAll
            // 
            this.ckReplaceAll.AccessibleDescription = "DataReplaceAll";
            this.ckReplaceAll.AutoSize = true;
            this.ckReplaceAll.Location = new System.Drawing.Point(37, 125);
            this.ckReplaceAll.Margin = new System.Windows.Forms.Padding(2);
            this.ckReplaceAll.Name = "ckReplaceAll";
            this.ckReplaceAll.Size = new System.Drawing.Size(101, 21);
            this.ckReplaceAll.TabIndex = 4;
            this.ckReplaceAll.Text = "Replace All";
            this.ckReplaceAll.UseVisualStyleBackColor = true;
            // 
            // lbDataReplace
            // 
            this.lbDataReplace.AccessibleDescription = "DataReplace";
            this.lbDataReplace.AutoSize = true;
            this.lbDataReplace.Location = new System.Drawing.Point(37, 77);
            this.lbDataReplace.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbDataReplace.Name = "lbDataReplace";
            this.lbDataReplace.Size = new System.Drawing.Size(60, 17);
            this.lbDataReplace.TabIndex = 3;
            this.lbDataReplace.Text = "Replace";
            // 
            // lbSearch
            // 
            this.lbSearch.AccessibleDescription = "Search";
            this.lbSearch.AutoSize = true;
            this.lbSearch.Location = new System.Drawing.Point(37, 27);
            this.lbSearch.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbSearch.Name = "lbSearch";
            this.lbSearch.Size = new System.Drawing.Size(53, 17);
            this.lbSearch.TabIndex = 2;
            this.lbSearch.Text = "Search";
            // 
            // txReplace
            // 
            this.txReplace.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txReplace.Location = new System.Drawing.Point(37, 97);
            this.txReplace.Margin = new System.Windows.Forms.Padding(2);
            this.txReplace.Name = "txReplace";
            this.txReplace.Size = new System.Drawing.Size(282, 22);
            this.txReplace.TabIndex = 1;
            // 
            // txSearch
            // 
            this.txSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txSearch.Location = new System.Drawing.Point(37, 48);
            this.txSearch.Margin = new System.Windows.Forms.Padding(2);
            this.txSearch.Name = "txSearch";
            this.txSearch.Size = new System.Drawing.Size(282, 22);
            this.txSearch.TabIndex = 0;
            // 
            // InputPrompt
            // 
            this.AcceptButton = this.btOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(600, 212);
            this.Controls.Add(this.gpSearchAndReplace);
            this.Controls.Add(this.gpOptions);
            this.Controls.Add(this.LbMessage);
            this.Controls.Add(this.TxInput);
            this.Controls.Add(this.btCancell);
            this.Controls.Add(this.btOK);
            this.Name = "InputPrompt";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "InputPrompt";
            this.Load += new System.EventHandler(this.InputPrompt_Load);
            this.Shown += new System.EventHandler(this.InputPrompt_Shown);
            this.gpOptions.ResumeLayout(false);
            this.gpOptions.PerformLayout();
            this.gpSearchAndReplace.ResumeLayout(false);
            this.gpSearchAndReplace.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
