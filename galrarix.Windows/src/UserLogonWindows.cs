/*
 * Modal dialog that signs on as another Windows account by impersonating it; the domain is filled
 * in from the current user's domain. btOK_Click stores the impersonation context in the public
 * field, where the caller reads it once the dialog closes with OK. When an administrator is
 * required and the account lacks that role, the impersonation is undone and the dialog stays open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows
{
    /// <summary>
    /// Logon with another Windows account (domain, user, password). OK impersonates that account through
    /// galrarix.Library.Security; with adminRequired the account must hold the Administrator role.
    /// </summary>
    public class UserLogonWindows : System.Windows.Forms.Form
    {
        #region Fields

        /// <summary>
        /// Filled in by btOK_Click. After a failed administrator check it is undone and set back to
        /// null.
        /// </summary>
        public System.Security.Principal.WindowsImpersonationContext _impersonationContext;
        private bool _adminRequired;

        private Label lbMessage;
        private Label lbDomain;
        private Label lbUser;
        private Label lbPassword;
        private TextBox txDomain;
        private TextBox txUser;
        private TextBox txPassword;
        private Button btOK;
        private Button btCancel;

        #endregion Fields

        #region Constructors

        public UserLogonWindows(bool adminRequired)
        {
            InitializeComponent();
            _adminRequired = adminRequired;
            txDomain.Text = Environment.UserDomainName;
        }

        #endregion Constructors

        #region Methods

        private void InitializeComponent()
        {
            this.lbMessage = new Label();
            this.lbDomain = new Label();
            this.lbUser = new Label();
            this.lbPassword = new Label();
            this.txDomain = new TextBox();
            this.txUser = new TextBox();
            this.txPassword = new TextBox();
            this.btOK = new Button();
            this.btCancel = new Button();
            this.SuspendLayout();

            this.lbMessage.Location = new Point(12, 9);
            this.lbMessage.Size = new Size(296, 20);
            this.lbDomain.Text = "Domain";
            this.lbDomain.Location = new Point(12, 38);
            this.lbDomain.Size = new Size(80, 20);
            this.txDomain.Location = new Point(96, 35);
            this.txDomain.Size = new Size(212, 20);
            this.lbUser.Text = "User";
            this.lbUser.Location = new Point(12, 66);
            this.lbUser.Size = new Size(80, 20);
            this.txUser.Location = new Point(96, 63);
            this.txUser.Size = new Size(212, 20);
            this.lbPassword.Text = "Password";
            this.lbPassword.Location = new Point(12, 94);
            this.lbPassword.Size = new Size(80, 20);
            this.txPassword.Location = new Point(96, 91);
            this.txPassword.Size = new Size(212, 20);
            this.txPassword.UseSystemPasswordChar = true;
            this.btOK.Text = "OK";
            this.btOK.Location = new Point(152, 126);
            this.btOK.Click += new EventHandler(this.btOK_Click);
            this.btCancel.Text = "Cancel";
            this.btCancel.Location = new Point(233, 126);
            this.btCancel.DialogResult = DialogResult.Cancel;

            this.AcceptButton = this.btOK;
            this.CancelButton = this.btCancel;
            this.ClientSize = new Size(320, 160);
            this.Controls.Add(this.lbMessage);
            this.Controls.Add(this.lbDomain);
            this.Controls.Add(this.txDomain);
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
            this.Text = "Windows Logon";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            try
            {
                if (galrarix.Library.Security.WindowsImpersonateUser(txUser.Text.Trim(), txDomain.Text.Trim(), txPassword.Text, out _impersonationContext) == false)
                {
                    lbMessage.Text = "Invalid Windows account or password";
                    return;
                }
                // The role test runs after impersonation has begun, so GetCurrent reports the
                // account just signed on rather than the one running the program.
                if (_adminRequired && new System.Security.Principal.WindowsPrincipal(System.Security.Principal.WindowsIdentity.GetCurrent()).IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator) == false)
                {
                    galrarix.Library.Security.WindowsImpersonateUndo(_impersonationContext);
                    _impersonationContext = null;
                    lbMessage.Text = "The account has no Administrator role";
                    return;
                }
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                // Exceptions are shown in the message label and the dialog stays open.
                lbMessage.Text = ex.Message;
            }
        }

        #endregion Methods
    }
}
