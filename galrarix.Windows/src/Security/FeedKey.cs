/*
 * A Windows Forms dialog for editing one feed key from a user's feed key list: whether it is
 * enabled, its description and its expiry, with the resulting token shown as text and as a QR
 * code. Each edit is written straight into the key object passed in and the token is rebuilt. OK
 * adds the key to the list if it is missing and saves the whole list encrypted; Delete removes it
 * and saves; Cancel puts back the three values captured on load. Saving goes through either a Core
 * or a gateway Main, depending on which constructor opened the dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using galrarix.Debug;
using galrarix.Gateway;
using galrarix.Library;
using galrarix.Library.QR;
using QRCoder;
using galrarix.Types.Security;

namespace galrarix.Windows.Security
{
    public class FeedKey : Form
    {
        private Core _core;
        private Main _gateway;
        /// <summary>
        /// Used only on the gateway path, where it is passed with _serviceCode to every settings
        /// call.
        /// </summary>
        public Guid _userSessionID = Guid.Empty;
        private galrarix.Types.Security.FeedKey _feedKey;
        private FeedKeyList _feedKeyList;
        public Localization _localization;
        /// <summary>
        /// Starts false, so change handlers fired before Load has run will write into _feedKey.
        /// </summary>
        private bool _displayMode;
        /// <summary>
        /// Set only after all three originals are captured on load. If capturing fails part way,
        /// Cancel restores nothing rather than restoring partial values.
        /// </summary>
        private bool _originalSaved;
        private bool _originalEnabled;
        private string _originalDescription;
        private DateTime _originalExpiresOnUtc;

        private IContainer components;
        private Button btCancell;
        private Button btOK;
        private CheckBox ckEnabled;
        private Label lbExpires;
        private TextBox txFeedKey;
        private Label lbToken;
        private Button btCopyToClipboard;
        private DateTimePicker dtExpiresOn;
        private Button btDelete;
        private GroupBox gpDetails;
        private Button btHelp;
        private ToolTip toolTip1;
        private TextBox txDescription;
        private Label label1;
        private Label lbCreated;
        private PictureBox pcQR;

        /// <summary>
        /// Together with _feedKeyList, this produces the settings key through SettingsKeyIdGet, so
        /// each user's list is stored under its own entry.
        /// </summary>
        private Guid _userId = Guid.Empty;
        private string _userName = "";
        public string _serviceCode = "";

        /// <summary>
        /// Only builds the controls; every reference field stays null and both identifier fields
        /// stay Guid.Empty.
        /// </summary>
        public FeedKey() {
            InitializeComponent();
        }

        /// <summary>
        /// Core path: _gateway stays null, which UpdateDatabase uses to pick the direct settings
        /// calls, and _serviceCode stays empty.
        /// </summary>
        public FeedKey(Core core, Localization localization, Guid userSessionID, Guid userId, string userName, FeedKeyList feedKeyList, galrarix.Types.Security.FeedKey feedKey) {
            InitializeComponent();

            _core = core;
            _userSessionID = userSessionID;
            _feedKey = feedKey;
            _feedKeyList = feedKeyList;
            _localization = localization;
            _userName = userName;
            _userId = userId;
        }

        /// <summary>
        /// Gateway path: _core stays null. The caller may pass a null localization, which
        /// LanguageTextGet then creates lazily.
        /// </summary>
        public FeedKey(Main gateway, string serviceCode, Localization localization, Guid userSessionID, Guid userId, string userName, FeedKeyList feedKeyList, galrarix.Types.Security.FeedKey feedKey) {
            InitializeComponent();

            _gateway = gateway;
            _serviceCode = serviceCode;
            _userSessionID = userSessionID;
            _feedKey = feedKey;
            _feedKeyList = feedKeyList;
            _localization = localization;
            _userName = userName;
            _userId = userId;
        }

        /// <summary>
        /// Nothing is written to the store here, and edits already made to the shared _feedKey
        /// object are undone.
        /// </summary>
        private void btCancell_Click(object sender, EventArgs e) {
            if (_originalSaved) {
                _feedKey.enabled = _originalEnabled;
                _feedKey.description = _originalDescription;
                _feedKey.expiresOnUtc = _originalExpiresOnUtc;
            }
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Updates the in-memory list and then persists the entire list, not just this key, so
        /// edits to other keys in the same list object are saved too.
        /// </summary>
        private void UpdateDatabase(bool delete) {
            if (delete) {
                // Membership is checked by id first, so deleting a key never in the list is
                // harmless and saving an existing key never adds it twice.
                if (_feedKeyList.Find(_feedKey.id)) {
                    _feedKeyList.items.Remove(_feedKey);
                }
            } else {
                if (!_feedKeyList.Find(_feedKey.id)) {
                    _feedKeyList.items.Add(_feedKey);
                }
            }

            // The dialog is opened through one of two constructors, so exactly one of _core and
            // _gateway is set; the gateway path also passes the session ID and service code to the
            // settings store.
            if (_core != null) {
                // When the list ends up empty, the settings entry is removed rather than stored as
                // an empty encrypted buffer.
                if (_feedKeyList.items.Count == 0) {
                    _core.server.settings.Remove(_feedKeyList.SettingsKeyIdGet(_userId));
                } else {
                    _core.server.settings.Update(_feedKeyList.SettingsKeyIdGet(_userId), _feedKeyList.BufferEncrypt(), true, true);
                }
            } else {
                if (_feedKeyList.items.Count == 0) {
                    _gateway.server.settings.Remove(_userSessionID, _serviceCode, "", _feedKeyList.SettingsKeyIdGet(_userId));
                } else {
                    _gateway.server.settings.Update(_userSessionID, _serviceCode, "", _feedKeyList.SettingsKeyIdGet(_userId), true, _feedKeyList.BufferEncrypt());
                }
            }
        }

        /// <summary>
        /// Edits are made directly on _feedKey, so the list entry already holds them; this call
        /// adds the key if new and writes the encrypted list.
        /// </summary>
        private void btOK_Click(object sender, EventArgs e) {
            UpdateDatabase(false);

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Returns the translated text for a key, or the key itself when no translation can be
        /// produced.
        /// </summary>
        private string LanguageTextGet(string text) {
            try {
                // When opened through the gateway without a Localization, one is created on first
                // use. Any failure falls back to returning the key text unchanged.
                if (_gateway != null && _localization == null) {
                    try {
                        _localization = new Localization(_gateway.server.languages.LocalizationCreate());
                        _localization.LanguageClientDefaultGet();
                    } catch {
                    }
                }
                if (_localization == null) { return text; }
                return _localization.GetText(text);
            } catch {
                return text;
            }
        }

        /// <summary>
        /// The title step and the filling step have separate try blocks, so a failure while
        /// translating the form or building the title still lets the fields load. For example, the
        /// title is built as the translated ClientSecret, " / ", the translated
        /// AuthenticationFeedKey, ": " and the user name.
        /// </summary>
        private void FeedKey_Load(object sender, EventArgs e) {
            try {
                DpiScaling.GetDPI(this);

                Icon = global::galrarix.Library.Icons.GetIcon("Key");
                _localization.TranslateWinForm(this);

                Text = LanguageTextGet("ClientSecret") + " / " + LanguageTextGet("AuthenticationFeedKey") + ": " + this._userName;
            } catch {
            }

            // _displayMode stays true while the controls are filled from _feedKey, so their change
            // handlers do not write the values back or rebuild the token for each field.
            _displayMode = true;
            try {
                _originalEnabled = _feedKey.enabled;
                _originalDescription = _feedKey.description;
                _originalExpiresOnUtc = _feedKey.expiresOnUtc;
                _originalSaved = true;
                ckEnabled.Checked = _feedKey.enabled;
                txDescription.Text = _feedKey.description;
                // Expiry is stored in UTC and shown in local time; dtExpiresOn_ValueChanged
                // converts it back with ToUniversalTime.
                dtExpiresOn.Value = _feedKey.expiresOnUtc.ToLocalTime();
                // The creation time is only displayed and is never edited, so it is not part of
                // the values Cancel restores.
                lbCreated.Text = LanguageTextGet("CreatedDate") + ": " + _feedKey.createdOnUtc.ToLocalTime().ToString();

                // Setting ckEnabled.Checked fires ckEnabled_CheckedChanged, but only when the
                // value changes, so the group state is also set here directly.
                gpDetails.Enabled = _feedKey.enabled;
                DisplayFeedKey();
            } catch {
            }

            _displayMode = false;
        }

        /// <summary>
        /// The token is rebuilt from _feedKey after every edit, because it changes with the enabled
        /// flag, the description and the expiry.
        /// </summary>
        public void DisplayFeedKey() {
            try {
                txFeedKey.Text = _feedKey.TokenGet();
                using (QRCodeGenerator qrGenerator = new QRCodeGenerator())
                using (QRCodeData qrCodeData = qrGenerator.CreateQrCode(txFeedKey.Text, QRCodeGenerator.ECCLevel.M))
                using (QRCode qrCode = new QRCode(qrCodeData))
                {
                    // Module size 5 with a 6-module quiet zone; the picture box is then sized 5
                    // pixels larger than the image so the centred code is not clipped.
                    pcQR.BackgroundImage = qrCode.GetGraphic(5, Color.DarkBlue, Color.White, null, 0, 6);

                    // The box follows the image size. For example, a 185-pixel image gives a 190
                    // by 190 box.
                    pcQR.Size = new Size(pcQR.BackgroundImage.Height + 5, pcQR.BackgroundImage.Width + 5);
                    pcQR.SizeMode = PictureBoxSizeMode.CenterImage;
                }
            } catch {
                // On any failure the token box shows a visible marker in place of a token, and the
                // QR image keeps its previous contents.
                txFeedKey.Text = "!!!!";
            }
        }

        /// <summary>
        /// ckEnabled lies outside gpDetails, so unchecking it greys out the description, expiry and
        /// token controls while the check box itself stays usable.
        /// </summary>
        private void ckEnabled_CheckedChanged(object sender, EventArgs e) {
            // The details group follows the check box even while loading; only the write to
            // _feedKey is skipped in display mode.
            gpDetails.Enabled = ckEnabled.Checked;

            if (_displayMode) { return; }
            _feedKey.enabled = ckEnabled.Checked;
            DisplayFeedKey();
        }

        /// <summary>
        /// For example, a user at UTC+2 who picks 10:00 gets 08:00 stored in expiresOnUtc.
        /// </summary>
        private void dtExpiresOn_ValueChanged(object sender, EventArgs e) {
            if (_displayMode) { return; }
            _feedKey.expiresOnUtc = dtExpiresOn.Value.ToUniversalTime();
            DisplayFeedKey();
        }

        /// <summary>
        /// The inner catch reports the error to the user; the outer catch keeps any failure in that
        /// report from propagating.
        /// </summary>
        private void btCopyToClipboard_Click(object sender, EventArgs e) {
            try {
                try {
                    // The token is rebuilt before copying so the clipboard gets the value for the
                    // current edits. Copying does not save; only OK writes to the store.
                    DisplayFeedKey();
                    global::galrarix.Library.Misc.ClipBoard(_feedKey.TokenGet());
                    MessageBox.Show(LanguageTextGet("FeedKeyTokenUseWithRestAPI") + "\r\n\r\n" + LanguageTextGet("PressOkToSave"), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                } catch (Exception ex) {
                    // Logged under the full type name and this method's name,
                    // btCopyToClipboard_Click.
                    Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                }
            } catch {
            }
        }

        private void btDelete_Click(object sender, EventArgs e) {
            try {
                // Only Yes deletes; No and Cancel leave the dialog open with its edits intact.
                if (MessageBox.Show(LanguageTextGet("DeleteItemConfirm"), Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) == DialogResult.Yes) {
                    // A delete failure is swallowed by the outer catch, and the dialog then stays
                    // open.
                    UpdateDatabase(true);
                    // Retry is returned instead of OK so the caller can tell a deletion apart from
                    // a save.
                    DialogResult = DialogResult.Retry;
                    Close();
                }
            } catch {
            }
        }

        /// <summary>
        /// Opens help under the "userfeedkey" topic.
        /// </summary>
        private void btHelp_Click(object sender, EventArgs e) {
            global::galrarix.Library.Help.Execute(global::galrarix.Library.Help.Category.Specify, "userfeedkey");
        }

        /// <summary>
        /// Fires on every keystroke, so the token and QR code are rebuilt once per character typed.
        /// </summary>
        private void txDescription_TextChanged(object sender, EventArgs e) {
            if (_displayMode) { return; }

            _feedKey.description = txDescription.Text;
            DisplayFeedKey();
        }

        /// <summary>
        /// Disposes the designer container, which owns toolTip1, before the base form releases its
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and attaches every event handler; the handlers above only run because
        /// of these hookups. btCancell also has DialogResult.Cancel, so the form closes with Cancel
        /// after its click handler restores the originals. Every token-related control is placed
        /// inside gpDetails, so the enabled flag controls all of them at once.
        /// </summary>
        private void InitializeComponent() {
            components = new Container();
            btCancell = new Button();
            btOK = new Button();
            ckEnabled = new CheckBox();
            lbExpires = new Label();
            txFeedKey = new TextBox();
            lbToken = new Label();
            btCopyToClipboard = new Button();
            dtExpiresOn = new DateTimePicker();
            btDelete = new Button();
            gpDetails = new GroupBox();
            txDescription = new TextBox();
            label1 = new Label();
            btHelp = new Button();
            toolTip1 = new ToolTip(components);
            lbCreated = new Label();
            pcQR = new PictureBox();
            gpDetails.SuspendLayout();
            ((ISupportInitialize)pcQR).BeginInit();
            SuspendLayout();

            // btCancell
            btCancell.AccessibleDescription = "ButtonCancel";
            btCancell.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btCancell.DialogResult = DialogResult.Cancel;
            btCancell.Location = new Point(589, 544);
            btCancell.Margin = new Padding(4, 3, 4, 3);
            btCancell.Name = "btCancell";
            btCancell.Size = new Size(114, 34);
            btCancell.TabIndex = 26;
            btCancell.Text = "&Cancel";
            btCancell.UseVisualStyleBackColor = true;
            btCancell.Click += new EventHandler(btCancell_Click);

            // btOK
            btOK.AccessibleDescription = "ButtonOK";
            btOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btOK.Location = new Point(472, 544);
            btOK.Margin = new Padding(4, 3, 4, 3);
            btOK.Name = "btOK";
            btOK.Size = new Size(110, 34);
            btOK.TabIndex = 25;
            btOK.Text = "&OK";
            btOK.UseVisualStyleBackColor = true;
            btOK.Click += new EventHandler(btOK_Click);

            // ckEnabled
            ckEnabled.AccessibleDescription = "Enable";
            ckEnabled.AutoSize = true;
            ckEnabled.Location = new Point(11, 18);
            ckEnabled.Margin = new Padding(3, 2, 3, 2);
            ckEnabled.Name = "ckEnabled";
            ckEnabled.Size = new Size(74, 21);
            ckEnabled.TabIndex = 27;
            ckEnabled.Text = "Enable";
            ckEnabled.UseVisualStyleBackColor = true;
            ckEnabled.CheckedChanged += new EventHandler(ckEnabled_CheckedChanged);

            // lbExpires
            lbExpires.AccessibleDescription = "ExpiresOn";
            lbExpires.AutoSize = true;
            lbExpires.Location = new Point(20, 64);
            lbExpires.Name = "lbExpires";
            lbExpires.Size = new Size(77, 17);
            lbExpires.TabIndex = 31;
            lbExpires.Text = "Expires On";

            // txFeedKey
            txFeedKey.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txFeedKey.Location = new Point(20, 143);
            txFeedKey.Margin = new Padding(3, 2, 3, 2);
            txFeedKey.Name = "txFeedKey";
            txFeedKey.Size = new Size(649, 22);
            txFeedKey.TabIndex = 32;

            // lbToken
            lbToken.AccessibleDescription = "AuthenticationToken";
            lbToken.AutoSize = true;
            lbToken.Location = new Point(20, 125);
            lbToken.Name = "lbToken";
            lbToken.Size = new Size(48, 17);
            lbToken.TabIndex = 33;
            lbToken.Text = "Token";
            toolTip1.SetToolTip(lbToken, "The Token can be pass in the header as Basic authentication when calling the REST API\r\nThis is automatically done when using Power BI with Feed Key authentication.");

            // btCopyToClipboard
            btCopyToClipboard.AccessibleDescription = "ClipboardCopyTo";
            btCopyToClipboard.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btCopyToClipboard.Location = new Point(446, 107);
            btCopyToClipboard.Margin = new Padding(4, 3, 4, 3);
            btCopyToClipboard.Name = "btCopyToClipboard";
            btCopyToClipboard.Size = new Size(222, 28);
            btCopyToClipboard.TabIndex = 34;
            btCopyToClipboard.Text = "Copy to Clipboard";
            btCopyToClipboard.UseVisualStyleBackColor = true;
            btCopyToClipboard.Click += new EventHandler(btCopyToClipboard_Click);

            // dtExpiresOn
            dtExpiresOn.CustomFormat = "MMMM  dd,  yyyy  HH:mm";
            dtExpiresOn.Format = DateTimePickerFormat.Custom;
            dtExpiresOn.Location = new Point(20, 83);
            dtExpiresOn.Margin = new Padding(3, 2, 3, 2);
            dtExpiresOn.Name = "dtExpiresOn";
            dtExpiresOn.Size = new Size(317, 22);
            dtExpiresOn.TabIndex = 35;
            dtExpiresOn.ValueChanged += new EventHandler(dtExpiresOn_ValueChanged);

            // btDelete
            btDelete.AccessibleDescription = "Delete";
            btDelete.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btDelete.Location = new Point(171, 544);
            btDelete.Margin = new Padding(4, 3, 4, 3);
            btDelete.Name = "btDelete";
            btDelete.Size = new Size(110, 34);
            btDelete.TabIndex = 36;
            btDelete.Text = "&Delete";
            btDelete.UseVisualStyleBackColor = true;
            btDelete.Click += new EventHandler(btDelete_Click);

            // gpDetails
            gpDetails.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            gpDetails.Controls.Add(pcQR);
            gpDetails.Controls.Add(txDescription);
            gpDetails.Controls.Add(label1);
            gpDetails.Controls.Add(btCopyToClipboard);
            gpDetails.Controls.Add(dtExpiresOn);
            gpDetails.Controls.Add(lbExpires);
            gpDetails.Controls.Add(txFeedKey);
            gpDetails.Controls.Add(lbToken);
            gpDetails.Location = new Point(11, 42);
            gpDetails.Margin = new Padding(3, 2, 3, 2);
            gpDetails.Name = "gpDetails";
            gpDetails.Padding = new Padding(3, 2, 3, 2);
            gpDetails.Size = new Size(691, 497);
            gpDetails.TabIndex = 37;
            gpDetails.TabStop = false;

            // txDescription
            txDescription.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txDescription.Location = new Point(19, 36);
            txDescription.Margin = new Padding(3, 2, 3, 2);
            txDescription.Name = "txDescription";
            txDescription.Size = new Size(649, 22);
            txDescription.TabIndex = 36;
            txDescription.TextChanged += new EventHandler(txDescription_TextChanged);

            // label1
            label1.AccessibleDescription = "Description";
            label1.AutoSize = true;
            label1.Location = new Point(20, 17);
            label1.Name = "label1";
            label1.Size = new Size(79, 17);
            label1.TabIndex = 37;
            label1.Text = "Description";

            // btHelp
            btHelp.AccessibleDescription = "ButtonHelp";
            btHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btHelp.Location = new Point(12, 544);
            btHelp.Margin = new Padding(4, 3, 4, 3);
            btHelp.Name = "btHelp";
            btHelp.Size = new Size(123, 34);
            btHelp.TabIndex = 38;
            btHelp.Text = "Help";
            btHelp.UseVisualStyleBackColor = true;
            btHelp.Click += new EventHandler(btHelp_Click);

            // toolTip1
            toolTip1.AutoPopDelay = 9900;
            toolTip1.InitialDelay = 500;
            toolTip1.ReshowDelay = 100;

            // lbCreated
            lbCreated.AutoSize = true;
            lbCreated.ForeColor = Color.MediumBlue;
            lbCreated.Location = new Point(278, 20);
            lbCreated.Name = "lbCreated";
            lbCreated.Size = new Size(16, 17);
            lbCreated.TabIndex = 39;
            lbCreated.Text = "..";

            // pcQR
            pcQR.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            pcQR.Location = new Point(24, 178);
            pcQR.Margin = new Padding(2);
            pcQR.Name = "pcQR";
            pcQR.Size = new Size(218, 175);
            pcQR.TabIndex = 87;
            pcQR.TabStop = false;

            // FeedKey
            AccessibleDescription = "AuthenticationFeedKey";
            AccessibleRole = AccessibleRole.None;
            AutoScaleDimensions = new SizeF(8f, 16f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(714, 581);
            Controls.Add(lbCreated);
            Controls.Add(btHelp);
            Controls.Add(gpDetails);
            Controls.Add(btDelete);
            Controls.Add(ckEnabled);
            Controls.Add(btCancell);
            Controls.Add(btOK);
            Margin = new Padding(3, 2, 3, 2);
            Name = "FeedKey";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Feed Key";
            Load += new EventHandler(FeedKey_Load);
            gpDetails.ResumeLayout(false);
            gpDetails.PerformLayout();
            ((ISupportInitialize)pcQR).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
