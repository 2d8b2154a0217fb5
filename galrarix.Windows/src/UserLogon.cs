/*
 * Shows a modal sign-in dialog and hands back a gateway session for the user code and password
 * entered. Display fills in the message and user code, sets the admin check and then blocks in
 * ShowDialog. btOK_Click does the work: it creates the session through the gateway's user service
 * and, in admin mode, checks that the new session belongs to an administrator. The session is
 * stored and the dialog closed with OK only when every step succeeds, so a cancelled dialog leaves
 * Display returning false with Guid.Empty.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows
{
    /// <summary>
    /// Sign-in window of the interactive programs: user code and password, checked by the gateway's
    /// SessionCreate. Display returns true with the new session once the gateway accepts them; in admin
    /// mode the user must also be an administrator.
    /// </summary>
    public class UserLogon : System.Windows.Forms.Form
    {
        #region Fields

        /// <summary>
        /// Set by the caller before Display. When it is null, the Load handler keeps the built-in
        /// English captions and the logon sends an empty language code.
        /// </summary>
        public Localization _localization;
        private galrarix.Gateway.Main _gateway;
        private bool _adminMode;
        private Guid _userSessionID = Guid.Empty;

        private Label lbMessage;
        private Label lbUser;
        private Label lbPassword;
        private TextBox txUser;
        private TextBox txPassword;
        private Button btOK;
        private Button btCancel;

        #endregion Fields

        #region Constructors

        public UserLogon(galrarix.Gateway.Main gateway)
        {
            InitializeComponent();
            _gateway = gateway;
        }

        #endregion Constructors

        #region Methods

        public bool Display(string message, string userCode, bool adminMode, out Guid userSessionID)
        {
            return Display(message, userCode, adminMode, false, out userSessionID);
        }

        /// <summary>
        /// adminRequired: the account signed on here must be an administrator (a proof of admin rights
        /// asked for by a window running under a general user's session).
        /// </summary>
        public bool Display(string message, string userCode, bool adminMode, bool adminRequired, out Guid userSessionID)
        {
            // adminRequired is merged into the same flag, so both overloads share the one admin
            // check in btOK_Click.
            _adminMode = adminMode || adminRequired;
            lbMessage.Text = message ?? "";
            txUser.Text = userCode ?? "";
            userSessionID = Guid.Empty;
            // The OK button has no DialogResult of its own, so the dialog ends with OK only when
            // btOK_Click accepts the logon. Cancel and Esc end it with Cancel, and the out value
            // stays Guid.Empty.
            if (this.ShowDialog() != DialogResult.OK) return false;
            userSessionID = _userSessionID;
            return true;
        }

        private void InitializeComponent()
        {
            this.lbMessage = new Label();
            this.lbUser = new Label();
            this.lbPassword = new Label();
            this.txUser = new TextBox();
            this.txPassword = new TextBox();
            this.btOK = new Button();
            this.btCancel = new Button();
            this.SuspendLayout();

            this.lbMessage.Location = new Point(12, 9);
            this.lbMessage.Size = new Size(296, 20);
            this.lbUser.Text = "User";
            this.lbUser.Location = new Point(12, 38);
            this.lbUser.Size = new Size(80, 20);
            this.txUser.Location = new Point(96, 35);
            this.txUser.Size = new Size(212, 20);
            this.lbPassword.Text = "Password";
            this.lbPassword.Location = new Point(12, 66);
            this.lbPassword.Size = new Size(80, 20);
            this.txPassword.Location = new Point(96, 63);
            this.txPassword.Size = new Size(212, 20);
            this.txPassword.UseSystemPasswordChar = true;
            this.btOK.Text = "OK";
            this.btOK.Location = new Point(152, 98);
            this.btOK.Click += new EventHandler(this.btOK_Click);
            this.btCancel.Text = "Cancel";
            this.btCancel.Location = new Point(233, 98);
            this.btCancel.DialogResult = DialogResult.Cancel;

            this.AcceptButton = this.btOK;
            this.CancelButton = this.btCancel;
            this.ClientSize = new Size(320, 132);
            this.Controls.Add(this.lbMessage);
            this.Controls.Add(this.lbUser);
            this.Controls.Add(this.txUser);
            this.Controls.Add(this.lbPassword);
            this.Controls.Add(this.txPassword);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.btCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Logon";
            this.Load += new EventHandler(this.UserLogon_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void UserLogon_Load(object sender, EventArgs e)
        {
            if (_localization != null)
            {
                this.Text = _localization.GetText("Logon");
                lbUser.Text = _localization.GetText("User");
                lbPassword.Text = _localization.GetText("Password");
                btOK.Text = _localization.GetText("OK");
                btCancel.Text = _localization.GetText("Cancel");
            }
            // When a user code is already filled in, the focus goes straight to the password.
            if (txUser.Text.Length > 0) this.ActiveControl = txPassword;
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            try
            {
                string userCode = txUser.Text.Trim();
                // A blank user code only puts the focus back in the field; there is no gateway
                // call and no message.
                if (userCode.Length == 0) { this.ActiveControl = txUser; return; }

                string languageCode = _localization != null ? _localization.languageCode : "";
                Guid userSessionID;
                // A refused logon clears the password and keeps the dialog open for another try.
                if (_gateway.server.user.SessionCreate(userCode, txPassword.Text, languageCode ?? "", 30, out userSessionID) == false)
                {
                    lbMessage.Text = "Invalid user or password";
                    txPassword.Text = "";
                    this.ActiveControl = txPassword;
                    return;
                }
                // The check runs on the session just created, so an account that signs on but is
                // not an administrator is turned away here.
                if (_adminMode && _gateway.server.user.GetCurrentUserIsAdmin(userSessionID) == false)
                {
                    lbMessage.Text = "Administrator rights are needed";
                    txPassword.Text = "";
                    this.ActiveControl = txUser;
                    return;
                }
                _userSessionID = userSessionID;
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                // Unexpected errors are reported and the dialog stays open.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        #endregion Methods
    }
}
