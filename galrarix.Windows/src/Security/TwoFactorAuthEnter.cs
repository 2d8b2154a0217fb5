/*
 * Shows a modal dialog that collects a six-digit second-factor code and checks it through the
 * gateway's user server, using a session ID, user name and password that the caller supplies. The
 * caller builds the form with either a Core or a ready gateway, then calls Display. Display
 * returns true only when btOK_Click has had the code accepted and has set DialogResult to OK.
 * Texts are resolved through LanguageTextGet, which can build localization from the gateway on
 * first use. Cancel closes the server session, and repeated rejected codes end the dialog as a
 * cancel.
 */
using System;
using System.Windows.Forms;

using galrarix.Library;
using galrarix.Debug;
using galrarix.Types;

namespace galrarix.Windows.Security
{
    public class TwoFactorAuthEnter : Form
    {
        private Core _core;
        private galrarix.Gateway.Main _gateway;
        public Guid _userSessionID;
        /// <summary>
        /// Counts the codes sent to the server by this form instance; both full constructors start
        /// it at zero, and nothing resets it afterwards.
        /// </summary>
        private int _attemptCount;
        private string _userName = "";
        /// <summary>
        /// Kept in a field so the same password is sent again with every code the server checks.
        /// </summary>
        private string _userPwd = "";

        public Localization _localization;
        /// <summary>
        /// Holds the last trimmed entry from btOK_Click, so a caller can read it after the dialog
        /// closes; it is emptied when the entry starts with "(".
        /// </summary>
        public string _userTwoFactorCode = "";

        private System.ComponentModel.IContainer components = null;
        private TextBox txTwoFactorCode;
        private Label lbTwoFactorCode;
        private Button btCancell;
        private Button btOK;
        private TextBox txUserName;
        private Label lbUserName;
        private Button btHelp;

        /// <summary>
        /// Sets no gateway, localization or user data, so LanguageTextGet returns keys unchanged
        /// and the TranslateWinForm call in Load throws into its catch before the user name is
        /// shown.
        /// </summary>
        public TwoFactorAuthEnter()
        {
            InitializeComponent();
        }

        public TwoFactorAuthEnter(Core core, Localization localization, Guid userSessionID, string userName, string userPwd)
        {
            InitializeComponent();
            _core = core;
            // Wires a new gateway to the given core and marks it local, so the server calls below
            // go through that core.
            _gateway = new galrarix.Gateway.Main();
            _gateway.coreLocal = core;
            _gateway.localIsActive = true;
            _userSessionID = userSessionID;
            _userName = userName;
            _userPwd = userPwd;
            _localization = localization;
            _attemptCount = 0;
        }
        /// <summary>
        /// Either this or the Core constructor sets up the dialog; the OK, Cancel and localization
        /// paths use only _gateway, which the Core constructor builds over its core.
        /// </summary>
        public TwoFactorAuthEnter(galrarix.Gateway.Main gateway, Localization localization, Guid userSessionID, string userName, string userPwd)
        {
            InitializeComponent();
            _gateway = gateway;
            _userSessionID = userSessionID;
            _userName = userName;
            _userPwd = userPwd;
            _localization = localization;
            _attemptCount = 0;
        }
        private string LanguageTextGet(string text)
        {
            #region ...
            try
            {
                // Builds localization on first use when none was given; if that fails, keys come back
                // as given.
                if (_gateway != null && _localization == null)
                {
                    try
                    {
                        _localization = new Localization(_gateway.server.languages.LocalizationCreate());
                        _localization.LanguageClientDefaultGet();
                    }
                    catch { }
                }
                if (_localization == null)
                {
                    return text;
                }
                return _localization.GetText(text);
            }
            catch
            {
                return text;
            }
            #endregion
        }
        private void btOK_Click(object sender, EventArgs e)
        {
            #region ...
            try
            {
                // Surrounding whitespace is dropped first, so " 123456 " counts as six characters.
                _userTwoFactorCode = txTwoFactorCode.Text.Trim();
                if (_userTwoFactorCode.StartsWith("("))
                {
                    _userTwoFactorCode = "";
                }

                // Accepts only exactly six characters that parse to a positive number, so "000000"
                // is refused along with letters and short or long entries; a code starting with
                // "(" was cleared above and fails here as empty.
                if (_userTwoFactorCode.Trim().Length != 6 || galrarix.Library.Data.ValInt(_userTwoFactorCode) <= 0)
                {
                    MessageBox.Show(LanguageTextGet("TwoFactorCodeInvalid"), LanguageTextGet("TwoFactorAuthentication"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                String _userNameTemp = _userName;
                String _userMessageOut;

                //get full user name information if available
                if (!_userSessionID.Equals(Guid.Empty) && galrarix.Library.Security.WindowsLooksLikeUserDomain(_userName))
                {
                    // The server's description replaces the typed name only when it has the
                    // user-plus-groups shape; otherwise the name as given is sent.
                    String _userDescription = _gateway.server.user.GetCurrentUserDescription(_userSessionID);
                    if (galrarix.Library.Security.WindowsLooksLikeUserPlusGroups(_userDescription))
                    {
                        _userNameTemp = _userDescription;
                    }
                }

                // Counted before the server call, so the sixth failed try shows the first message
                // and then closes; tries refused locally above are never counted.
                _attemptCount++;
                // Sends the session, the possibly expanded name, the password, the code and the
                // localization's language code; a false return fills _userMessageOut with the
                // reason. _localization has to be set here, or the call throws into the outer
                // catch and the dialog stays open unchanged.
                if (!_gateway.server.user.TwoFactorValidate(
                    "SL_2FA_#@#",
                    _userSessionID,
                    null,
                    _userNameTemp,
                    _userPwd,
                    _userTwoFactorCode,
                    "",
                    _localization.languageCode,
                    true,
                    "",
                    out _userMessageOut))
                {
                    // These two server replies are swapped for the same localized text, so the
                    // user cannot tell an unknown user from a wrong code; other replies are shown
                    // as sent.
                    if (_userMessageOut.StartsWith("Invalid Two-Factor Code", StringComparison.OrdinalIgnoreCase)
                        || _userMessageOut.StartsWith("Invalid User", StringComparison.OrdinalIgnoreCase))
                    {
                        _userMessageOut = LanguageTextGet("TwoFactorCodeInvalid");
                    }
                    MessageBox.Show(_userMessageOut, LanguageTextGet("TwoFactorAuthentication"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // Checked only after the server's own message has been shown, so on the last
                    // try the user sees two boxes in turn.
                    if (_attemptCount > 5)
                    {
                        MessageBox.Show(LanguageTextGet("PasswordTooManyAttempts"), LanguageTextGet("UserLoginFailed"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        // Setting Cancel makes Display return false, which the caller sees as a
                        // failed login; earlier failures return and leave the dialog open for
                        // another try.
                        DialogResult = System.Windows.Forms.DialogResult.Cancel;
                        Close();
                    }
                    return;
                }
                // This is the only path that yields OK, so Display returns true only after the
                // server has accepted a code.
                DialogResult = System.Windows.Forms.DialogResult.OK;
                Close();

            }
            catch { }
            #endregion
        }

        private void btCancell_Click(object sender, EventArgs e)
        {
            #region ...
            try
            {
                // The session is closed before the dialog shuts; the button's DialogResult of
                // Cancel makes Display return false.
                _gateway.server.user.SessionClose(_userSessionID);
                Close();
            }
            catch { }
            #endregion
        }

        public bool Display()
        {
            #region ...
            try
            {
                // Only OK counts as success; closing by any other means returns false.
                if (ShowDialog() == DialogResult.OK)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                // Logs under the full type name plus the method name, then reports failure instead
                // of rethrowing.
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                return false;
            }
            #endregion
        }

        private void TwoFactorAuthEnter_Load(object sender, EventArgs e)
        {
            #region ...
            try
            {
                this.Text = LanguageTextGet("TwoFactorAuthentication");

                // Runs after the title is set; the title uses the same key as the form's
                // AccessibleDescription.
                _localization.TranslateWinForm(this, null);

                // The name box is disabled and only shows the name; the name sent to the server
                // still comes from _userName.
                txUserName.Text = _userName;
            }
            catch { }
            #endregion
        }

        private void btHelp_Click(object sender, EventArgs e)
        {
            // Opens the help topic for this dialog under the Specify category.
            galrarix.Library.Help.Execute(galrarix.Library.Help.Category.Specify, "usertwofactor");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// btOK has no DialogResult of its own, so clicking it or pressing Enter (it is the
        /// AcceptButton) only runs btOK_Click, and the form stays open until that handler sets OK.
        /// btCancell carries Cancel, so the form ends with Cancel once its handler has closed the
        /// session. The AccessibleDescription values are the same strings used elsewhere as keys
        /// for LanguageTextGet, such as "TwoFactorAuthentication".
        /// </summary>
        private void InitializeComponent()
        {
            this.txTwoFactorCode = new System.Windows.Forms.TextBox();
            this.lbTwoFactorCode = new System.Windows.Forms.Label();
            this.btCancell = new System.Windows.Forms.Button();
            this.btOK = new System.Windows.Forms.Button();
            this.txUserName = new System.Windows.Forms.TextBox();
            this.lbUserName = new System.Windows.Forms.Label();
            this.btHelp = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // txTwoFactorCode
            // 
            this.txTwoFactorCode.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txTwoFactorCode.Location = new System.Drawing.Point(12, 73);
            this.txTwoFactorCode.Name = "txTwoFactorCode";
            this.txTwoFactorCode.Size = new System.Drawing.Size(100, 26);
            this.txTwoFactorCode.TabIndex = 0;
            // 
            // lbTwoFactorCode
            // 
            this.lbTwoFactorCode.AccessibleDescription = "TwoFactorCode";
            this.lbTwoFactorCode.AutoSize = true;
            this.lbTwoFactorCode.BackColor = System.Drawing.Color.Transparent;
            this.lbTwoFactorCode.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbTwoFactorCode.Location = new System.Drawing.Point(9, 57);
            this.lbTwoFactorCode.Name = "lbTwoFactorCode";
            this.lbTwoFactorCode.Size = new System.Drawing.Size(89, 13);
            this.lbTwoFactorCode.TabIndex = 47;
            this.lbTwoFactorCode.Text = "Two-Factor Code";
            // 
            // btCancell
            // 
            this.btCancell.AccessibleDescription = "ButtonCancel";
            this.btCancell.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancell.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancell.Location = new System.Drawing.Point(316, 45);
            this.btCancell.Name = "btCancell";
            this.btCancell.Size = new System.Drawing.Size(134, 28);
            this.btCancell.TabIndex = 49;
            this.btCancell.Text = "&Cancel";
            this.btCancell.UseVisualStyleBackColor = true;
            this.btCancell.Click += new System.EventHandler(this.btCancell_Click);
            // 
            // btOK
            // 
            this.btOK.AccessibleDescription = "UserLogin";
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.Location = new System.Drawing.Point(316, 10);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(134, 29);
            this.btOK.TabIndex = 48;
            this.btOK.Text = "&Login";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // txUserName
            // 
            this.txUserName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txUserName.Enabled = false;
            this.txUserName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txUserName.ForeColor = System.Drawing.SystemColors.WindowText;
            this.txUserName.Location = new System.Drawing.Point(12, 26);
            this.txUserName.Name = "txUserName";
            this.txUserName.Size = new System.Drawing.Size(289, 21);
            this.txUserName.TabIndex = 50;
            // 
            // lbUserName
            // 
            this.lbUserName.AccessibleDescription = "UserName";
            this.lbUserName.AutoSize = true;
            this.lbUserName.BackColor = System.Drawing.Color.Transparent;
            this.lbUserName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbUserName.Location = new System.Drawing.Point(9, 10);
            this.lbUserName.Name = "lbUserName";
            this.lbUserName.Size = new System.Drawing.Size(60, 13);
            this.lbUserName.TabIndex = 51;
            this.lbUserName.Text = "User Name";
            // 
            // btHelp
            // 
            this.btHelp.AccessibleDescription = "ButtonHelp";
            this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btHelp.Location = new System.Drawing.Point(316, 79);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(134, 28);
            this.btHelp.TabIndex = 52;
            this.btHelp.Text = "Help";
            this.btHelp.UseVisualStyleBackColor = true;
            this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
            // 
            // TwoFactorAuthEnter
            // 
            this.AcceptButton = this.btOK;
            this.AccessibleDescription = "TwoFactorAuthentication";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(453, 114);
            this.Controls.Add(this.btHelp);
            this.Controls.Add(this.txUserName);
            this.Controls.Add(this.lbUserName);
            this.Controls.Add(this.btCancell);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.lbTwoFactorCode);
            this.Controls.Add(this.txTwoFactorCode);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.Name = "TwoFactorAuthEnter";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Two-Factor Authentication";
            this.Load += new System.EventHandler(this.TwoFactorAuthEnter_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
