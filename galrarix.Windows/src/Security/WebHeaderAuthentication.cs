/*
 * Edits one authentication setting, either as a shared name or as a type with explicit
 * credentials, and turns the choice into a token string for the caller. The constructor trims the
 * incoming token and removes the first "AuthRef:" from it. Load fills the type list, has the
 * gateway parse the token into _auth and the fields, and then selects the matching type. Typing a
 * shared name disables the explicit fields. OK either checks the name with the server or builds a
 * token from the fields.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AuthenticationTypes = galrarix.Library.AuthenticationTypes;

namespace galrarix.Windows.Security
{
    /// <summary>
    /// Sign-in details of a web request, an email or a connection: either a shared authentication name
    /// (a System.AuthType.List.* setting of the server) or a type with its user, password, client, tenant,
    /// secret and scope. OK leaves the chosen details in _auth and the value callers store in _resultToken:
    /// the shared name, or the encrypted token of AuthenticationTypes.TokenGet ("" for None).
    /// _restrictTo (comma list of type names) limits the types offered; _restrictSiteSetupAccountsOnly
    /// limits them to the accounts site setup keeps (Basic and Windows).
    /// </summary>
    public class WebHeaderAuthentication : System.Windows.Forms.Form
    {
        #region Fields

        /// <summary>
        /// Replaced during Load when the token is non-empty, and again by a successful OK.
        /// </summary>
        public AuthenticationTypes _auth = new AuthenticationTypes();
        /// <summary>
        /// Stays "" when the dialog is cancelled.
        /// </summary>
        public string _resultToken = "";
        /// <summary>
        /// Both restriction fields are read only in Load, so they must be set after construction
        /// and before the form is shown.
        /// </summary>
        public string _restrictTo = "";
        public bool _restrictSiteSetupAccountsOnly = false;

        private Guid _userSessionID;
        private galrarix.Gateway.Main _gateway;
        private string _serviceCode;
        private string _token;
        private string _uniqueCode;
        private Localization _localization;

        private Label lbName;
        private Label lbType;
        private Label lbUser;
        private Label lbPassword;
        private Label lbClientID;
        private Label lbTenantID;
        private Label lbSecret;
        private Label lbScope;
        private TextBox txName;
        private ComboBox cbType;
        private TextBox txUser;
        private TextBox txPassword;
        private TextBox txClientID;
        private TextBox txTenantID;
        private TextBox txSecret;
        private TextBox txScope;
        private Button btOK;
        private Button btCancel;

        #endregion Fields

        #region Constructors

        public WebHeaderAuthentication(Guid userSessionID, galrarix.Gateway.Main gateway, string serviceCode, string token, string userCode, string uniqueCode, bool isAdmin, Localization localization)
        {
            InitializeComponent();
            _userSessionID = userSessionID;
            _gateway = gateway;
            _serviceCode = serviceCode;
            // An empty or null token ends as "", which makes Load skip parsing and leave the
            // default _auth.
            _token = galrarix.Library.Strings.ReplaceFirst((token ?? "").Trim(), "AuthRef:", "");
            _uniqueCode = uniqueCode ?? "";
            _localization = localization;
        }

        #endregion Constructors

        #region Methods

        private void InitializeComponent()
        {
            this.lbName = new Label();
            this.lbType = new Label();
            this.lbUser = new Label();
            this.lbPassword = new Label();
            this.lbClientID = new Label();
            this.lbTenantID = new Label();
            this.lbSecret = new Label();
            this.lbScope = new Label();
            this.txName = new TextBox();
            this.cbType = new ComboBox();
            this.txUser = new TextBox();
            this.txPassword = new TextBox();
            this.txClientID = new TextBox();
            this.txTenantID = new TextBox();
            this.txSecret = new TextBox();
            this.txScope = new TextBox();
            this.btOK = new Button();
            this.btCancel = new Button();
            this.SuspendLayout();

            Label[] labels = { lbName, lbType, lbUser, lbPassword, lbClientID, lbTenantID, lbSecret, lbScope };
            string[] texts = { "Shared Name", "Type", "User", "Password", "Client ID", "Tenant ID", "Secret", "Scope" };
            Control[] boxes = { txName, cbType, txUser, txPassword, txClientID, txTenantID, txSecret, txScope };
            for (int i = 0; i < labels.Length; i++)
            {
                labels[i].Text = texts[i];
                labels[i].Location = new Point(12, 15 + i * 28);
                labels[i].Size = new Size(90, 20);
                boxes[i].Location = new Point(106, 12 + i * 28);
                boxes[i].Size = new Size(300, 20);
                this.Controls.Add(labels[i]);
                this.Controls.Add(boxes[i]);
            }
            this.cbType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.txPassword.UseSystemPasswordChar = true;
            this.txSecret.UseSystemPasswordChar = true;
            this.txName.TextChanged += new EventHandler(this.txName_TextChanged);

            this.btOK.Text = "OK";
            this.btOK.Location = new Point(250, 240);
            this.btOK.Click += new EventHandler(this.btOK_Click);
            this.btCancel.Text = "Cancel";
            this.btCancel.Location = new Point(331, 240);
            this.btCancel.DialogResult = DialogResult.Cancel;

            this.AcceptButton = this.btOK;
            this.CancelButton = this.btCancel;
            this.ClientSize = new Size(420, 276);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.btCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Authentication";
            this.Load += new EventHandler(this.WebHeaderAuthentication_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void WebHeaderAuthentication_Load(object sender, EventArgs e)
        {
            try
            {
                if (_localization != null)
                {
                    this.Text = _localization.GetText("Authentication");
                    btOK.Text = _localization.GetText("OK");
                    btCancel.Text = _localization.GetText("Cancel");
                }
                // The unique code, when given, is shown after the title, e.g. "Authentication -
                // X1".
                if (_uniqueCode.Length > 0) this.Text += " - " + _uniqueCode;

                // The types offered: all, or those _restrictTo names; None clears the details.
                string restrictTo = _restrictSiteSetupAccountsOnly ? "Basic,Windows" : _restrictTo;
                // None is always added first, even under a restriction, so index 0 is the fallback
                // selection in the code below.
                cbType.Items.Add(AuthenticationTypes.AuthType.None.ToString());
                foreach (AuthenticationTypes.AuthType type in Enum.GetValues(typeof(AuthenticationTypes.AuthType)))
                {
                    // Named is never offered as a type; a named setting is shown through txName
                    // instead.
                    if (type == AuthenticationTypes.AuthType.None || type == AuthenticationTypes.AuthType.Named) continue;
                    // Each entry of the comma list is trimmed and compared case-insensitively, so
                    // " basic ,Windows" keeps Basic and Windows and drops the others.
                    if (restrictTo.Trim().Length > 0 && Array.Exists(restrictTo.Split(','), r => r.Trim().Equals(type.ToString(), StringComparison.OrdinalIgnoreCase)) == false) continue;
                    cbType.Items.Add(type.ToString());
                }

                string errorMessage;
                // _auth is an out argument, so with a non-empty token the call overwrites it even
                // when it returns false; with an empty token, short-circuiting leaves the default
                // instance.
                if (_token.Length > 0 && _gateway.query.AuthenticationParseGet(_userSessionID, _serviceCode, _token, out _auth, out errorMessage))
                {
                    // A named token only fills the name box; that change fires txName_TextChanged,
                    // which disables the explicit fields.
                    if (new AuthenticationTypes().IsNamed(_token)) { txName.Text = _token; }
                    else
                    {
                        txUser.Text = _auth.userName;
                        txPassword.Text = _auth.userPwd;
                        txClientID.Text = _auth.clientID;
                        txTenantID.Text = _auth.tenantID;
                        txSecret.Text = _auth.secret;
                        txScope.Text = _auth.scope;
                    }
                }
                // When the parsed type is not among the offered items, e.g. one filtered out by
                // _restrictTo, IndexOf returns -1 and None is selected.
                int index = cbType.Items.IndexOf(_auth.AuthTypeGet().ToString());
                cbType.SelectedIndex = index < 0 ? 0 : index;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txName_TextChanged(object sender, EventArgs e)
        {
            // A shared name carries its own details.
            bool direct = txName.Text.Trim().Length == 0;
            // The explicit fields are enabled only while the name box is blank after trimming.
            foreach (Control box in new Control[] { cbType, txUser, txPassword, txClientID, txTenantID, txSecret, txScope }) box.Enabled = direct;
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            try
            {
                AuthenticationTypes auth = new AuthenticationTypes();
                // Only the groomed name decides the path: a non-empty result means a shared name
                // and the explicit fields are ignored.
                string name = auth.NameGroom(txName.Text);
                if (name.Length > 0)
                {
                    // The shared name must exist on the server.
                    string errorMessage;
                    // On success the parse result replaces auth, and it becomes _auth below; on
                    // failure the server's message is shown and the dialog stays open.
                    if (_gateway.query.AuthenticationParseGet(_userSessionID, _serviceCode, name, out auth, out errorMessage) == false)
                    {
                        MessageBox.Show(errorMessage, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    // For a shared name the stored value is the name itself, not an encrypted
                    // token.
                    _resultToken = name;
                }
                else
                {
                    auth.AuthTypeSet(cbType.Text);
                    auth.userName = txUser.Text.Trim();
                    // Password and secret are kept exactly as typed, while the other text fields
                    // are trimmed.
                    auth.userPwd = txPassword.Text;
                    auth.clientID = txClientID.Text.Trim();
                    auth.tenantID = txTenantID.Text.Trim();
                    auth.secret = txSecret.Text;
                    auth.scope = txScope.Text.Trim();
                    _resultToken = auth.TokenGet();
                }
                _auth = auth;
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                // An exception leaves DialogResult unset, so the dialog stays open.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        #endregion Methods
    }
}
