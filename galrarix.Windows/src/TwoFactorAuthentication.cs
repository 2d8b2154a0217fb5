/*
 * Runs the dialog that sets up time-based two-factor codes for one user. The caller builds the
 * form, may set public fields such as _siteSetupMode, _editMode and _twoFactorSecretKeyUsed, then
 * calls Display. The one-time Shown handler reads those fields, creates or reuses the secret,
 * picks the issuer description and draws the QR code, which DisplayQR redraws whenever the
 * description changes. Activate checks a typed six-digit code against the secret and, in account
 * mode, saves both through the gateway before closing with OK. Deactivate clears the server
 * setting, and a two-second timer refreshes a preview label until the form closes.
 */
using System;
using System.Windows.Forms;
using galrarix.Library;
using galrarix.Windows.Library;
using System.Drawing;
using galrarix.Library.QR;
using QRCoder;
using System.Diagnostics;
using galrarix.Library.Security2FA;
using System.Reflection;

namespace galrarix.Windows {
    public partial class TwoFactorAuthentication : Form {
        /// <summary>
        /// Null when the parameterless constructor is used; the LanguageTextGet helpers then return
        /// the key text itself.
        /// </summary>
        private Localization _localization;
        private Gateway.Main _gateway;
        #region Properties

        // Get
        public string _userName = "";
        /// <summary>
        /// Read once in the Shown handler to label the main button "Change" rather than "Activate"
        /// and to enable Deactivate.
        /// </summary>
        public bool _userTwoFactorCodeUsed;
        // Get / Set
        public bool _twoFactorAllowUserEdit = true;
        /// <summary>
        /// In edit mode the caller must supply the existing secret here; otherwise the Shown
        /// handler overwrites it with a new random one.
        /// </summary>
        public string _twoFactorSecretKeyUsed = "";
        /// <summary>
        /// Makes the "allow user deactivation" box visible; only in this mode can an unchecked box
        /// add the lock marker on activation.
        /// </summary>
        public bool _siteSetupMode;
        public bool _editMode;
        /// <summary>
        /// Set only after the server accepts the update in account mode, and cleared again by a
        /// successful deactivation.
        /// </summary>
        public bool _activateDone;
        public Guid _userSessionID;
        /// <summary>
        /// When false, Activate only checks the code locally without calling the gateway, and the
        /// Deactivate button is hidden.
        /// </summary>
        public bool _setUserAccountMode;
        public string _serviceCode = "";

        #endregion
        /// <summary>
        /// Keeps the Shown work to a single run; a second run would generate a new secret and
        /// invalidate a QR code already scanned.
        /// </summary>
        private bool _shownDone;

        /// <summary>
        /// Leaves _gateway and _localization null, so the gateway-based steps in the Shown handler
        /// fail inside their own catch blocks.
        /// </summary>
        public TwoFactorAuthentication() {
            InitializeComponent();
        }

        public TwoFactorAuthentication(Guid userSessionID, string serviceCode, string userName, bool setUserAccountMode, bool userTwoFactorCodeUsed, Gateway.Main gateway, Localization localization) {
            // Localization
            InitializeComponent();
            _localization = localization;
            _gateway = gateway;

            // Input
            _userName = userName;
            _userTwoFactorCodeUsed = userTwoFactorCodeUsed;
            _userSessionID = userSessionID;
            _setUserAccountMode = setUserAccountMode;
            _serviceCode = serviceCode;

            if (_serviceCode != null) {
                if (_serviceCode.Length == 0) {
                    serviceCode = null;
                }
            }
        }
        /// <summary>
        /// Returns true only when btOK_Click set DialogResult.OK; the Close button, the Escape key
        /// and any exception all give false.
        /// </summary>
        public bool Display() {
            try {
                if (this.ShowDialog() == DialogResult.OK) {
                    return true;
                }
                return false;
            }
            catch (Exception ex) {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        private string LanguageTextGet(string text) {
            if (_localization == null) {
                return text;
            }
            return _localization.GetText(text);
        }
        private string LanguageTextGet(string text, string p1) {
            if (_localization == null) {
                return text + " " + p1;
            }
            return _localization.GetText(text, p1);
        }
        /// <summary>
        /// Without localization the default value wins unless it is empty, in which case the key is
        /// returned.
        /// </summary>
        private string LanguageTextDefaultGet(string text, string defaultValue) {
            if (_localization == null) {
                if (defaultValue.Length == 0) {
                    return text;
                } else {
                    return defaultValue;
                }
            }
            return _localization.GetText(text);
        }

        /// <summary>
        /// Checks the code in order (blank, length, match against the secret), stopping at the
        /// first failure with a warning and leaving the form open.
        /// </summary>
        private void btOK_Click(object sender, EventArgs e) {
            try {
                string sec = txSecretKey.Text.Trim();
                string code = txTwoFactorCode.Text.Trim();
                // Input starting with "(" is treated as empty, so a bracketed hint left in the box
                // fails as blank.
                if (code.StartsWith("(")) { code = ""; }
                // A code such as "000000" whose ValInt result is 0 is reported as blank rather
                // than as invalid.
                if (code.Length == 0 || galrarix.Library.Data.ValInt(code) == 0) {
                    MessageBox.Show(LanguageTextGet("DataValueCannotBeLeftBlank", lbTwoFactorCode.Text), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    txTwoFactorCode.Focus();
                    return;
                }

                // Six digits matches the digits=6 parameter written into the QR URI; "12345" stops
                // here.
                if (code.Length != 6) {
                    MessageBox.Show(LanguageTextGet("TwoFactorCodeInvalid"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                if (!Util.IsValidSecret(sec, code)) {
                    MessageBox.Show(LanguageTextGet("TwoFactorCodeInvalid") + "\r\n\r\n" + code, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                if (_setUserAccountMode) {
                    string usersSiteLock = "";
                    // The marker goes to the server only when site setup mode is on and the
                    // administrator has unchecked user deactivation.
                    if (_siteSetupMode && !ckAllowUserChange.Checked) {
                        usersSiteLock = "<LK>";
                    }

                    string errorDescription;
                    if (!_gateway.server.user.TwoFactorUpdate("SL_2FA_#@#", _userSessionID, _serviceCode, _userName, sec, code, "", _localization.languageCode, usersSiteLock, out errorDescription)) {
                        // Both sides go through GroomWhiteSpace and are compared ignoring case, so
                        // spacing or case changes in the server message still map to the localized
                        // text.
                        if (Strings.GroomWhiteSpace(errorDescription).Equals(Strings.GroomWhiteSpace("Invalid User Name or Password"), StringComparison.OrdinalIgnoreCase)) {
                            errorDescription = LanguageTextGet("UserNameOrPasswordIsInvalid");
                        }
                        MessageBox.Show(errorDescription, LanguageTextGet("AuthenticationFailed"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }

                    _activateDone = true;
                }

                // Stops the preview timer before the modal message box, since the form is about to
                // close.
                timer1.Enabled = false;

                MessageBox.Show(LanguageTextGet("TwoFactorAuthenticationActivated") + "\r\n\r\n" + txSecretKey.Text, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);

                btDeactivate.Enabled = true;
                // Setting DialogResult before Close is what makes Display return true.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex) {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }


        private void btCancell_Click(object sender, EventArgs e) {
            this.Close();
        }

        /// <summary>
        /// Builds a standard otpauth key URI from the user name, the secret and the description
        /// used as issuer, then renders it into pcQR; any failure leaves the previous image in
        /// place.
        /// </summary>
        public void DisplayQR() {
            try {
                string SecretKey = txSecretKey.Text.Trim();

                // Colons, question marks and ampersands are removed so the issuer cannot split the
                // label or add extra query parameters.
                string description = txDescription.Text.Trim().Replace(":", "").Replace("?", "").Replace("&", "");
                string qrcodetext = "otpauth://totp/" + Strings.UrlEncode(_userName) + "?secret=" + SecretKey + "&issuer=" + Strings.UrlEncode(description) + "&algorithm=SHA1&digits=6&period=30";

                // Level L is the lowest error correction, giving the fewest modules for a given
                // text.
                QRCodeGenerator.ECCLevel eccLevel = QRCodeGenerator.ECCLevel.L;

                using (QRCodeGenerator qrGenerator = new QRCodeGenerator()) {
                    using (QRCodeData qrCodeData = qrGenerator.CreateQrCode(qrcodetext, eccLevel, false, false)) {
                        using (QRCode qrCode = new QRCode(qrCodeData)) {

                            // Five pixels per module, dark blue on white, no centre icon, and
                            // quiet-zone margins drawn.
                            pcQR.BackgroundImage = qrCode.GetGraphic(
                                5,
                                Color.DarkBlue,
                                Color.White,
                                (System.Drawing.Bitmap)null,
                                0,
                                6,
                                true);

                            // The box is resized to the bitmap plus 5 pixels and centres it, so
                            // the code is never stretched or cropped.
                            pcQR.Size = new Size(pcQR.BackgroundImage.Height + 5, pcQR.BackgroundImage.Width + 5);
                            pcQR.SizeMode = PictureBoxSizeMode.CenterImage;
                        }
                    }
                }
            }
            catch { }
        }


        /// <summary>
        /// The order matters: the secret box is filled before the description is changed, so the
        /// TextChanged redraw and the final DisplayQR both encode the current secret.
        /// </summary>
        private void TwoFactorAuthentication_Shown(object sender, EventArgs e) {
            if (_shownDone) {
                return;
            }
            _shownDone = true;

            #region Images
            // ============================================================== Images

            try {
                // ------------------ dpi
                DpiScaling.GetDPI(this);

                // Buttons
                galrarix.Windows.Library.ImageList.Load(imageListMain);

                Icon = galrarix.Library.Icons.GetIcon("Lock");
                btActivate.ImageList = imageListMain;
                btActivate.ImageKey = "RadioOptionOn";
                btActivate.ImageAlign = ContentAlignment.MiddleRight;
                btDeactivate.ImageList = imageListMain;
                btDeactivate.ImageKey = "Delete";
                btDeactivate.ImageAlign = ContentAlignment.MiddleRight;
                btDownloadApp.ImageList = imageListMain;
                btDownloadApp.ImageKey = "Import";
                btDownloadApp.ImageAlign = ContentAlignment.MiddleRight;

                // Looked up after ImageList.Load has filled the list; a missing key yields no
                // arrow image.
                pcNextStep.Image = imageListMain.Images["ArrowRightBlue"];
                pcNextStep.SizeMode = PictureBoxSizeMode.StretchImage;

                // Mode
                ckAllowUserChange.Visible = _siteSetupMode;
            }
            catch {
            }
            #endregion

            #region Localized
            // ============================================================== Localized
            try {
                // Translation runs first, and then the title is rebuilt with the user name so it
                // is not overwritten.
                if (_localization != null) {
                    // Localized
                    _localization.TranslateWinForm(this, null);
                    this.Text = LanguageTextGet("TwoFactorAuthentication") + ": " + _userName;
                }

                // Button
                if (_userTwoFactorCodeUsed) {
                    btActivate.Text = LanguageTextGet("Change");
                    btDeactivate.Enabled = true;
                }
                else {
                    btActivate.Text = LanguageTextGet("Activate");
                    btDeactivate.Enabled = false;
                }

                // Edit mode overrides the button text chosen above and restores the checkbox from
                // _twoFactorAllowUserEdit.
                if (_editMode) {
                    ckAllowUserChange.Checked = _twoFactorAllowUserEdit;
                    btActivate.Text = LanguageTextGet("DataUpdate");
                }
                else {
                    // "SL" plus the 32 upper-case hex digits of a new Guid, with 0, 1, 8 and 9
                    // replaced by X, Y, W and Z, so every character lies in the Base32 alphabet
                    // (A–Z, 2–7); "0a1b…" becomes "SLXAYB…". The result is then passed through
                    // Strings.MidZ with 0 and 16.
                    _twoFactorSecretKeyUsed = "SL" + Guid.NewGuid().ToString().ToUpper().Replace("-", "").Replace("0", "X").Replace("1", "Y").Replace("8", "W").Replace("9", "Z");
                    _twoFactorSecretKeyUsed = Strings.MidZ(_twoFactorSecretKeyUsed, 0, 16);
                }

                // SecretKey
                txSecretKey.Text = _twoFactorSecretKeyUsed;

                // Description
                try {
                    // The default description is only replaced when just one remote connection is
                    // active. Services whose code starts with "mdService" keep the default
                    // "Jalranex".
                    if (!_gateway.MultipleSourcesActive() && !_gateway.localIsActive && _gateway.remoteIsActive) {
                        try {
                            if (!_gateway.coreRemote.items[0].channel.serviceCode.StartsWith("mdService")) {
                                txDescription.Text = "Jalranex " + _gateway.coreRemote.items[0].channel.serviceCode;
                            }
                        }
                        catch { }
                    }
                }
                catch { }

                // User and Server
                try {
                    if (_serviceCode != null) {
                        // -1 marks the local connection, -99 a service error, and any other value
                        // indexes coreRemote.items for the title suffix.
                        int serverTarget = _gateway.getTarget(_serviceCode);
                        if (serverTarget == -1) {
                            this.Text = this.Text + " / " + _localization.GetText("ConnectionLocal");
                        }
                        else if (serverTarget == -99) {
                            this.Text = this.Text + " /  Service Error";
                        }
                        else {

                            this.Text = this.Text + " / " + _gateway.coreRemote.items[serverTarget].code + " - " + _gateway.coreRemote.items[serverTarget].description;
                        }
                    }
                }
                catch { }

                // Display QR Code
                DisplayQR();

                // Remove Deactivate
                if (!_setUserAccountMode) {
                    // Deactivation needs a server account, so the button is hidden outside account
                    // mode.
                    btDeactivate.Visible = false;
                }
            }
            catch (Exception ex) {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            #endregion
        }

        private void TwoFactorAuthentication_Load(object sender, EventArgs e) {
        }

        /// <summary>
        /// Opens a web search for the authenticator app in the default browser; a failure to start
        /// the browser is ignored.
        /// </summary>
        private void btDownloadApp_Click(object sender, EventArgs e) {
            try {
                Process.Start("https://www.google.com/search?q=google+authenticator+download&oq=google+authenticator+download");
            }
            catch { }
        }

        /// <summary>
        /// Runs on every keystroke, so the QR code always matches the issuer text currently shown.
        /// </summary>
        private void txDescription_TextChanged(object sender, EventArgs e) {
            DisplayQR();
        }

        /// <summary>
        /// Only a Yes answer proceeds; the update sends an empty secret, code and lock value for
        /// the user.
        /// </summary>
        private void btDeactivate_Click(object sender, EventArgs e) {
            try {
                if (MessageBox.Show(LanguageTextGet("ItemResetConfirm"), this.Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes) { return; }


                // ----------------------------- Cloud Service
                string errorDescription;

                if (!_gateway.server.user.TwoFactorUpdate("SL_2FA_#@#", _userSessionID, _serviceCode, _userName, "", "", "", _localization.languageCode, "", out errorDescription)) {

                    if (Strings.GroomWhiteSpace(errorDescription).Equals(Strings.GroomWhiteSpace("Invalid User Name or Password"), StringComparison.OrdinalIgnoreCase)) {
                        errorDescription = LanguageTextGet("UserNameOrPasswordIsInvalid");
                    }
                    MessageBox.Show(errorDescription, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                MessageBox.Show(LanguageTextGet("TwoFactorAuthenticationDeactivated"), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);

                // The form stays open and DialogResult is untouched, so the user can activate
                // again with the same secret.
                _activateDone = false;
                btActivate.Enabled = true;
                btActivate.Text = LanguageTextGet("Activate");
                btDeactivate.Enabled = false;
            }
            catch (Exception ex) {
                Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Fires every 2000 ms from form creation, since the timer is enabled in the designer.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e) {
            try {
                lbPreview.Text = Util.Preview(txSecretKey.Text);
            }
            catch { }
        }

        /// <summary>
        /// Clipboard errors, for example when another program holds the clipboard, are ignored.
        /// </summary>
        private void btCopy_Click(object sender, EventArgs e) {
            try {
                Clipboard.SetText(txSecretKey.Text);
            }
            catch { }
        }

        private void btHelp_Click(object sender, EventArgs e) {
            galrarix.Library.Help.Execute(galrarix.Library.Help.Category.Specify, "usertwofactor");
        }

        /// <summary>
        /// Stops the timer so no tick runs against controls of a closed form.
        /// </summary>
        private void TwoFactorAuthentication_FormClosed(object sender, FormClosedEventArgs e) {
            timer1.Enabled = false;
        }
    }
}
