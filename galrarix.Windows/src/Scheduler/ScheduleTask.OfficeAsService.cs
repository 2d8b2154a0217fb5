/*
 * Event handlers for the scheduler task form that copy edits from the Excel, Word,
 * Office-as-service, REST API, FTP, query-table, write-back and on-error controls into the
 * selected action item (_taskActionItem), then redraw its row with DisplayActionRow. Most handlers
 * share one guard: they return while _displayTaskActionItem is set or no row view
 * (_taskActionItemView) is bound, so only edits made against a bound row are written back. Values
 * go either into fixed fields of the item (media, program, targetCode, other, arguments, onError)
 * or into named entries through parameters.ValueSet. Credential buttons all go through
 * AuthenticationLookup, which opens a WebHeaderAuthentication dialog and writes the result into a
 * text box or the clipboard. OfficeRunAsServiceAccountEdit builds on that lookup to validate a
 * Windows account and store it on the server.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.Diagnostics;
using System.Security.Policy;
using Microsoft.Win32;
using System.Security.Principal;

namespace galrarix.Windows.Scheduler
{
    public partial class ScheduleTask : Form
    {
        #region Action_ckActionExcelMediaCSV
        /// <summary>
        /// Keeps at most one "[CSV]" tag at the end of media. Every existing tag is removed first,
        /// and one is appended only when the box is checked. Example: media "[A] [CSV]" becomes
        /// "[A]" after the replace and trim, then "[A][CSV]" if checked, or stays "[A]" if
        /// unchecked. Because removal always comes first, toggling the box repeatedly never stacks
        /// the tag.
        /// </summary>
        private void ckActionExcelMediaCSV_CheckedChanged(object sender, EventArgs e)
        {
            // Returns while _displayTaskActionItem is set or no row view is bound, so control
            // changes made in that state never write into the item. The same guard opens most
            // handlers below.
            if (_displayTaskActionItem || _taskActionItemView == null) return;
            try
            {
                _taskActionItem.media = _taskActionItem.media.Replace("[CSV]", "").Trim();
                if (ckActionExcelMediaCSV.Checked) _taskActionItem.media += "[CSV]";
                _taskActionItem.media = _taskActionItem.media.Trim();
                // Redraws the row from the updated item so the list shows the edit at once. Most
                // handlers in this file end the same way.
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                // Errors are reported through ShowError under "<type full name>.<method name>" and
                // are not rethrown. Any field already changed before the failure keeps its new
                // value.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }
        #endregion

        #region Action_txActionExcelSaveAsCSV
        private void txActionExcelSaveAsCSV_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;
            try
            {
                // The text is stored trimmed, so " out.csv " is saved as "out.csv" while the box
                // itself keeps the spaces.
                _taskActionItem.parameters.ValueSet("_ExcelSaveAsCSV", txActionExcelSaveAsCSV.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// ReferenceValueLookup receives the current text by ref. The box changes only when it
        /// returns true, and setting Text then raises TextChanged, so the handler above stores the
        /// chosen value.
        /// </summary>
        private void btActionExcelSaveAsCSVLookup_Click(object sender, EventArgs e)
        {
            string value = txActionExcelSaveAsCSV.Text;
            if (ReferenceValueLookup(false, ref value))
            {
                txActionExcelSaveAsCSV.Text = value;
            }
        }
        #endregion

        #region RESTAPI Copy Tasks
        /// <summary>
        /// Copies the POST URL to the clipboard, then confirms in a message box whose caption is
        /// the label's text.
        /// </summary>
        private void btRestApiPostUrlParamsCopy_Click(object sender, EventArgs e)
        {
            try
            {
                galrarix.Library.Misc.ClipBoard(txRestApiPostUrlParams.Text);
                System.Windows.Forms.MessageBox.Show(LanguageTextGet("SchedulerExecuteTask") + " POST", lbRestApiPostUrlParams.Text, System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// GET counterpart of the POST copy button, with the same clipboard and message-box steps.
        /// </summary>
        private void btRestApiGetUrlParamsCopy_Click(object sender, EventArgs e)
        {
            galrarix.Library.Misc.ClipBoard(txRestApiGetUrlParams.Text);
            System.Windows.Forms.MessageBox.Show(LanguageTextGet("SchedulerExecuteTask") + " GET", lbRestApiGetUrlParams.Text, System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
        #endregion

        #region Action_ckExcelDisplayDeleteHidden
        /// <summary>
        /// Stores the hidden-sheets option as "Y" or "N". Once the box has been toggled, an
        /// unchecked box records an explicit "N" rather than leaving the entry out.
        /// </summary>
        private void ckExcelDisplayDeleteHidden_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;
            try
            {
                if (ckExcelDisplayDeleteHidden.Checked)
                {
                    _taskActionItem.parameters.ValueSet("_ExcelDeleteHiddenSheets", "Y");
                }
                else
                {
                    _taskActionItem.parameters.ValueSet("_ExcelDeleteHiddenSheets", "N");
                }
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }
        #endregion

        #region Action_txActionExcelActiveSheet
        /// <summary>
        /// Stores the trimmed sheet name under "_ExcelActiveSheetSet". A blank box stores an empty
        /// string.
        /// </summary>
        private void txActionExcelActiveSheetSet_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;
            try
            {
                _taskActionItem.parameters.ValueSet("_ExcelActiveSheetSet", txActionExcelActiveSheetSet.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Same lookup pattern as the save-as-CSV button. A confirmed lookup updates the box, and
        /// its TextChanged handler then saves the value.
        /// </summary>
        private void btActionExcelActiveSheetSetLookup_Click(object sender, EventArgs e)
        {
            string value = txActionExcelActiveSheetSet.Text;
            if (ReferenceValueLookup (false, ref value))
            {
                txActionExcelActiveSheetSet.Text = value;
            }
        }
        #endregion

        #region Action_txActionExcelFilePwd
        /// <summary>
        /// The password is stored trimmed, so leading or trailing spaces in it are not kept.
        /// </summary>
        private void txActionExcelFilePwd_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;
            try
            {
                // Passes an extra true argument to ValueSet, as the Word password handler does.
                // The other ValueSet calls in this file leave it off.
                _taskActionItem.parameters.ValueSet("_ExcelPwd",txActionExcelFilePwd.Text.Trim(),true);
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }
        #endregion

        #region Action_ckExcelRunAsService
        /// <summary>
        /// Turns the Excel run-as-service option on or off as a "Y"/"N" parameter and sets which
        /// account controls can be used.
        /// </summary>
        private void ckExcelRunAsService_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;
            try
            {        
                // All three account controls are disabled first, and only the label and edit
                // button are re-enabled when the box is checked. The text box stays disabled in
                // both cases, so the account can only be set through the edit button.
                lbExcelRunAsServiceAccount.Enabled = false;
                txExcelRunAsServiceAccount.Enabled = false;
                btExcelRunAsServiceAccountEdit.Enabled = false;

                if (ckExcelRunAsService.Checked)
                {
                    _taskActionItem.parameters.ValueSet("_ExcelRunAsService", "Y");
                    lbExcelRunAsServiceAccount.Enabled = true;
                    btExcelRunAsServiceAccountEdit.Enabled = true;
                }
                else
                {
                    _taskActionItem.parameters.ValueSet("_ExcelRunAsService", "N");
                }
                DisplayActionRow(_taskActionItem, _taskActionItemView);                
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Opens the shared account editor for the Excel run-as-service controls. The boolean
        /// result is not used here.
        /// </summary>
        private void btExcelRunAsServiceAccountEdit_Click(object sender, EventArgs e)
        {
            OfficeRunAsServiceAccountEdit(txExcelRunAsServiceAccount, btExcelRunAsServiceAccountEdit);
        }

        /// <summary>
        /// Shared by the Excel, Word and Office-as-service edit buttons. It returns true only when
        /// the credential dialog is confirmed and the chosen Windows account passes server
        /// validation; in that case the account and password are saved with OfficeAsServiceSet. A
        /// cancel, a failed validation or an exception returns false and saves nothing.
        /// </summary>
        private bool OfficeRunAsServiceAccountEdit(System.Windows.Forms.TextBox textObj, System.Windows.Forms.Button btEdit)
        {
            try
            {
                string asServiceAccount = "";
                string asServicePwd = "";
                // The stored account and password are read before the lookup. The validated
                // password is what is written back at the save step below.
                _gateway.server.settings.OfficeAsServiceGet(_userSessionID, _serviceCode, "", out asServiceAccount, out asServicePwd);

                // Null controls are replaced with throwaway ones so AuthenticationLookup still has
                // a text box to write the user name into, and that text is what gets saved below.
                // With a null text box, the lookup would copy its result to the clipboard instead.
                if (textObj == null) textObj = new System.Windows.Forms.TextBox();
                if (btEdit == null) btEdit = new System.Windows.Forms.Button();


                // The lookup is restricted to "Windows" with site-setup accounts only. For a
                // "Windows:" or "Basic:" result, textObj therefore receives the plain user name
                // rather than an "AuthRef:" reference.
                if (AuthenticationLookup(textObj, btEdit, "Windows", true, out galrarix.Library.AuthenticationTypes authMsg))
                {
                    // The name and password returned by the dialog are checked against the server
                    // before anything is stored.
                    if (!_gateway.server.user.ValidateUser(authMsg.userName, authMsg.userPwd))
                    {
                        // AuthenticationLookup has already coloured the button green, yellow or
                        // transparent on OK, so red here overrides that colour to mark the failed
                        // check.
                        btEdit.BackColor = System.Drawing.Color.Red;

                        // The message shows the rejected user name and lists two possible causes:
                        // bad credentials, or a site setup that does not allow the account.
                        System.Windows.Forms.MessageBox.Show(
                            LanguageTextGet("UserNameOrPasswordIsInvalid") + "\r\n" +
                            authMsg.userName + "\r\n\r\n" +

                            LanguageTextGet("AuditPossibleIssues") + ":\r\n\r\n" +

                            "1) " + LanguageTextGet("UserNameOrPasswordIsInvalid") + "\r\n" +
                            "2) " + LanguageTextGet("UserSiteSetupNotTrusted") + "\r\n\r\n\r\n" +

                            LanguageTextGet("UserPermissionChangeInSiteSetup"),
                            
                            LanguageTextGet("OfficeRunAsService"),
                            
                            System.Windows.Forms.MessageBoxButtons.OK,
                            MessageBoxIcon.Exclamation

                            );

                        return false;
                    }

                    // Saves textObj.Text, which AuthenticationLookup has just set to the chosen
                    // user name, together with the password from the dialog. The empty third
                    // argument matches the one used in the read at the top.
                    _gateway.server.settings.OfficeAsServiceSet(_userSessionID, _serviceCode, "", textObj.Text, authMsg.userPwd);
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }


        private void txExcelRunAsServiceAccount_TextChanged(object sender, EventArgs e)
        {

        }
        #endregion

        #region Action_txActionWordFilePwd
        /// <summary>
        /// Word counterpart of the Excel password handler. The value is trimmed and passed with the
        /// same extra true argument, under "_WordPwd".
        /// </summary>
        private void txActionWordFilePwd_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;
            try
            {
                _taskActionItem.parameters.ValueSet("_WordPwd", txActionWordFilePwd.Text.Trim(), true);
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        #endregion

        #region Action_ckActionWordRunAsService
        /// <summary>
        /// Mirrors the Excel run-as-service handler for Word. The user text box stays disabled in
        /// both branches, and only the label and button are re-enabled when the box is checked.
        /// </summary>
        private void ckActionWordRunAsService_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;
            try
            {
                lbActionWordRunAsServiceUser.Enabled = false;
                txActionWordRunAsServiceUser.Enabled = false;
                btActionWordRunAsServiceUser.Enabled = false;

                if (ckActionWordRunAsService.Checked)
                {
                    _taskActionItem.parameters.ValueSet("_WordRunAsService", "Y");
                    lbActionWordRunAsServiceUser.Enabled = true;
                    btActionWordRunAsServiceUser.Enabled = true;
                }
                else
                {
                    _taskActionItem.parameters.ValueSet("_WordRunAsService", "N");
                }
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Opens the shared account editor for the Word run-as-service controls.
        /// </summary>
        private void btActionWordRunAsServiceUser_Click(object sender, EventArgs e)
        {
            OfficeRunAsServiceAccountEdit(txActionWordRunAsServiceUser, btActionWordRunAsServiceUser);
        }

        /// <summary>
        /// Rebuilds program, targetCode and other from the app check boxes and mode radio buttons
        /// on every call, so the item always matches the current controls. Example: both apps
        /// checked, Service mode and the UserLaunching option give program "[Excel][Word]",
        /// targetCode "[Service]" and other "[UserLaunching]". The method is public but still bound
        /// by the same guard, so it does nothing while no row is bound.
        /// </summary>
        public void ActionOfficeAsServiceAppSet()
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;
            try
            {
                // program is left empty when neither app box is checked. When both are checked,
                // the tags are joined with no separator.
                _taskActionItem.program = "";
                if (ckActionOfficeAsServiceAppExcel.Checked) _taskActionItem.program += "[Excel]";
                if (ckActionOfficeAsServiceAppWord.Checked) _taskActionItem.program += "[Word]";

                _taskActionItem.targetCode = "";
                // When neither mode button is checked, targetCode falls back to "[Restore]", the
                // same value the Restore button gives.
                if (opActionOfficeAsServiceModeService.Checked) _taskActionItem.targetCode = "[Service]";
                else if (opActionOfficeAsServiceModeRestore.Checked) _taskActionItem.targetCode = "[Restore]";
                else _taskActionItem.targetCode = "[Restore]";

                _taskActionItem.other = "";
                // other is filled whatever the mode, so a Service-mode item still carries a user
                // option. With neither user option checked, it defaults to "[UserInteractive]".
                if (opActionOfficeAsServiceModeRestoreUserInteractive.Checked) _taskActionItem.other = "[UserInteractive]";
                else if (opActionOfficeAsServiceModeRestoreUserLaunching.Checked) _taskActionItem.other = "[UserLaunching]";
                else _taskActionItem.other = "[UserInteractive]"; 

                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// All six app and mode controls use this rebuild. A radio button raises CheckedChanged
        /// both when it is cleared and when it is set, so switching modes runs the rebuild twice
        /// with the same end result.
        /// </summary>
        private void ckActionOfficeAsServiceAppExcel_CheckedChanged(object sender, EventArgs e)
        {
            ActionOfficeAsServiceAppSet();
        }

        private void ckActionOfficeAsServiceAppWord_CheckedChanged(object sender, EventArgs e)
        {
            ActionOfficeAsServiceAppSet();
        }

        private void opActionOfficeAsServiceModeService_CheckedChanged(object sender, EventArgs e)
        {
            ActionOfficeAsServiceAppSet();
        }

        private void opActionOfficeAsServiceModeRestore_CheckedChanged(object sender, EventArgs e)
        {
            ActionOfficeAsServiceAppSet();
        }

        private void opActionOfficeAsServiceModeRestoreUserInteractive_CheckedChanged(object sender, EventArgs e)
        {
            ActionOfficeAsServiceAppSet();
        }

        private void opActionOfficeAsServiceModeRestoreUserLaunching_CheckedChanged(object sender, EventArgs e)
        {
            ActionOfficeAsServiceAppSet();
        }

        /// <summary>
        /// Opens the shared account editor for the Office-as-service mode controls.
        /// </summary>
        private void btActionOfficeAsServiceModeService_Click(object sender, EventArgs e)
        {
            OfficeRunAsServiceAccountEdit(txActionOfficeAsServiceModeServiceUser, btActionOfficeAsServiceModeService);
        }

        /// <summary>
        /// Copies the webhook POST URL to the clipboard and confirms it with the webhook label as
        /// the caption.
        /// </summary>
        private void btRestApiWebhookPostUrlCopy_Click(object sender, EventArgs e)
        {
            try
            {
                galrarix.Library.Misc.ClipBoard(txRestApiWebhookPostUrl.Text);
                System.Windows.Forms.MessageBox.Show(LanguageTextGet("SchedulerExecuteTask") + " POST Webhook", lbRestApiWebhookPostUrl.Text, System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Copies the authorization header text to the clipboard and confirms it with the header
        /// label as the caption.
        /// </summary>
        private void btRestApiWebhookPostAuthHeaderUrlCopy_Click(object sender, EventArgs e)
        {
            galrarix.Library.Misc.ClipBoard(txRestApiAuthHeader.Text);
            System.Windows.Forms.MessageBox.Show(LanguageTextGet("SchedulerExecuteTask"), lbRestApiAuthHeader.Text, System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

        }

        #endregion

        #region ActionFTP Modes

        /// <summary>
        /// The three FTP mode buttons share the same guard and pass the work to
        /// ActionFtpModeUpdate, logging any exception.
        /// </summary>
        private void opActionFtpModeMove_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;
            try
            {
                ActionFtpModeUpdate();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void opActionFtpModeRename_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;
            try
            {
                ActionFtpModeUpdate();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void opActionFtpModeCopy_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;
            try
            {
                ActionFtpModeUpdate();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        #endregion

        #region AuthenticatedLookup
        /// <summary>
        /// Overload for callers that only need the success flag. It discards the credentials the
        /// dialog returns.
        /// </summary>
        private bool AuthenticationLookup(
            System.Windows.Forms.TextBox userDetailsTextBox, System.Windows.Forms.Button lookupButton, string restrictTo, bool siteSetupUsersOnly)
        {
            return AuthenticationLookup(userDetailsTextBox, lookupButton, restrictTo, siteSetupUsersOnly, out galrarix.Library.AuthenticationTypes auth);
        }


        /// <summary>
        /// Opens the credential dialog for the current user and task. On OK it returns true, puts
        /// the chosen credentials in auth, writes an "AuthRef:" reference or user name into the
        /// text box (or copies it to the clipboard when there is no box) and colours the button. On
        /// cancel or an exception it returns false, and auth stays the empty object created first.
        /// </summary>
        private bool AuthenticationLookup(
            System.Windows.Forms.TextBox userDetailsTextBox, System.Windows.Forms.Button lookupButton, string restrictTo, bool siteSetupUsersOnly, out galrarix.Library.AuthenticationTypes auth)
        {
            auth = new galrarix.Library.AuthenticationTypes();

            try
            {
                // Name of person using system
                string myUserCode = _gateway.server.user.GetCurrentUserCode(_userSessionID);

                // Admin user
                bool isAdmin = _gateway.server.user.GetCurrentUserIsAdmin(_userSessionID);

                string useDetails = "";
                if (userDetailsTextBox != null)
                {
                    // The box text is trimmed and its "AuthRef:" marker is removed before the
                    // dialog receives it as the current details. For example, "AuthRef:abc" is
                    // passed as "abc".
                    useDetails = galrarix.Library.Strings.ReplaceFirst(userDetailsTextBox.Text.Trim(), "AuthRef:", "");
                }

                // credential security
                string appID = GetUniqueCode();
                // appID combines the task's unique code with the action code when an action is
                // selected, for example "TASK01/ACT2". Otherwise it is the task code alone.
                if (_taskActionItem != null) appID = appID + "/" + _taskActionItem.code;


                // Start up Web Authentication
                galrarix.Windows.Security.WebHeaderAuthentication authNtlm = new galrarix.Windows.Security.WebHeaderAuthentication(
                    _userSessionID,
                    _gateway,
                    _serviceCode,
                    useDetails,
                    myUserCode,
                    appID,
                    isAdmin,
                    _localization);

                // The caller's restriction list is passed through trimmed. For example, the FTP
                // button passes "Basic,PublicKey" and the JavaScript button passes an empty
                // string.
                authNtlm._restrictTo = restrictTo.Trim();
                authNtlm._restrictSiteSetupAccountsOnly = siteSetupUsersOnly;
                // This check runs after the caller's restriction is set. While the Microsoft email
                // mode is selected, every caller's restriction, not only the email button's, is
                // replaced with "AzureGraph".
                if (opActionEmailModeMicrosoft.Checked) authNtlm._restrictTo = "AzureGraph";

                if (authNtlm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // auth is replaced only on OK, so a cancelled dialog leaves the caller with
                    // the empty object created at the top.
                    auth = authNtlm._auth;

                    // Assign the value
                    useDetails = "AuthRef:" + authNtlm._resultToken;

                    if (userDetailsTextBox != null)
                    {
                        // Tag is reset to an empty string on every confirmed selection.
                        userDetailsTextBox.Tag = "";

                        // With siteSetupUsersOnly, a result containing "Windows:" or "Basic:"
                        // anywhere shows only the user name, and the box takes txActionCode's
                        // background. Every other result, and every result when the flag is off,
                        // shows the full "AuthRef:" reference.
                        if (siteSetupUsersOnly)
                        {
                            userDetailsTextBox.BackColor = txActionCode.BackColor;
                            if (useDetails.Contains("Windows:"))
                            {
                                userDetailsTextBox.Text = authNtlm._auth.userName;
                            }
                            else if (useDetails.Contains("Basic:"))
                            {
                                userDetailsTextBox.Text = authNtlm._auth.userName;
                            }
                            else
                            {
                                userDetailsTextBox.Text = useDetails;
                            }
                        }
                        else
                        {
                            userDetailsTextBox.Text = useDetails;
                        }

                        if (opActionEmailModeMicrosoft.Checked) authNtlm._restrictTo = "AzureGraph";
                    }
                    else
                    {
                        // Callers with no text box, such as the SQL and JavaScript buttons, get
                        // the reference copied to the clipboard and shown in a message box so it
                        // can be pasted elsewhere.
                        galrarix.Library.Misc.ClipBoard(useDetails);

                        System.Windows.Forms.MessageBox.Show(LanguageTextGet("Clipboard") + "\r\n" +
                            useDetails, 
                            LanguageTextGet("SecurityAuthenticationSharedNames"),
                            System.Windows.Forms.MessageBoxButtons.OK,
                            MessageBoxIcon.Asterisk
                            );
                    }

                    // Set button colours
                    if (lookupButton != null)
                    {
                        // Button colours: transparent when the credentials have no auth type, pale
                        // green when they do, and yellow instead when HasExpired reports them as
                        // expired.
                        if (authNtlm._auth.AuthTypeGet() == galrarix.Library.AuthenticationTypes.AuthType.None)
                        {
                            lookupButton.BackColor = System.Drawing.Color.Transparent;
                        }
                        else
                        {
                            lookupButton.BackColor = System.Drawing.Color.PaleGreen;
                            if (authNtlm._auth.HasExpired())
                            {
                                lookupButton.BackColor = System.Drawing.Color.Yellow;
                            }
                        }
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The FTP lookup allows Basic and PublicKey without the site-setup flag, so the user-name
        /// box receives the full "AuthRef:" reference.
        /// </summary>
        private void btActionFtpAuthentication_Click(object sender, EventArgs e)
        {
            AuthenticationLookup(txActionFtpUserName, btActionFtpAuthentication, "Basic,PublicKey", false);
        }

        private void btActionEmailUserAuthentication_Click(object sender, EventArgs e)
        {
            AuthenticationLookup(txActionEmailUserName, btActionEmailUserAuthentication, "Basic", false);
            // Once a stored reference is in the user-name box under Microsoft mode, the tenant and
            // password boxes are cleared.
            if (opActionEmailModeMicrosoft.Checked && txActionEmailUserName.Text.StartsWith("AuthRef:"))
            {
                // Stored reference in use, tenant and password not needed
                txActionEmailTenantId.Text = "";
                txActionEmailPassword.Text = "";
            }
        }

        /// <summary>
        /// SQL credentials have no target box, so the reference goes to the clipboard.
        /// </summary>
        private void btActionSQLAuthentication_Click(object sender, EventArgs e)
        {
            AuthenticationLookup(null, null, "Basic,Windows", false);
        }

        /// <summary>
        /// Passes an empty restriction and no target box, so the reference goes to the clipboard.
        /// </summary>
        private void btActionJavaScriptScriptAuthentication_Click(object sender, EventArgs e)
        {
            AuthenticationLookup(null, null, "", false);
        }
        /// <summary>
        /// Writes the chosen reference into the query-execute password box and colours its button.
        /// </summary>
        private void btAllowQueryExecutePasswordAuthentication_Click(object sender, EventArgs e)
        {
            AuthenticationLookup(txAllowQueryExecutePassword, btAllowQueryExecutePasswordAuthentication, "Basic,Windows", false);
        }

        #endregion

        #region Action_Mode_Sellarenlised_Query_Table_Events
        /// <summary>
        /// Single rebuild point for the query-table action. Every mode button, the update-options
        /// box and the offset box call it with null arguments, which it never reads. It first
        /// clears arguments, media, other and the two option parameters, then refills them from
        /// whichever mode is checked, so values from an earlier mode never carry over. If no mode
        /// is checked, the fields stay cleared and the options' visibility is left as it was.
        /// </summary>
        private void opActionSellarenlisedQueryTableModeDataRefresh_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;
            try
            {
                _taskActionItem.arguments = "";
                _taskActionItem.media = "";
                _taskActionItem.other = "";

                _taskActionItem.parameters.ValueSet("_MQTableDeleteCriteria", "");
                _taskActionItem.parameters.ValueSet("_MQTableOutputOverride", "");

                // In refresh mode the update options are shown, and they take effect only while
                // their check box is ticked.
                if (opActionSellarenlisedQueryTableModeDataRefresh.Checked)
                {
                    ckActionSellarenlisedQueryTableModeUpdateOptions.Visible = true;
                    gpActionSellarenlisedQueryTableModeUpdateOptions.Visible = true;

                    if (ckActionSellarenlisedQueryTableModeUpdateOptions.Checked)
                    {
                        // media takes the offset text untrimmed. The query, delete criteria and
                        // output override are trimmed, and each is stored only when
                        // GroomWhiteSpace leaves something, so a whitespace-only query leaves
                        // other empty.
                        _taskActionItem.media = txActionSellarenlisedQueryTableModeUpdateOptionsOffset.Text;
                        gpActionSellarenlisedQueryTableModeUpdateOptions.Enabled = true;
                        if (galrarix.Library.Strings.GroomWhiteSpace(txActionSellarenlisedQueryTableModeUpdateOptionsQuery.Text).Length > 0)
                        {
                            _taskActionItem.other = txActionSellarenlisedQueryTableModeUpdateOptionsQuery.Text.Trim();
                        }
                        else
                        {
                            _taskActionItem.other = "";
                        }

                        if (galrarix.Library.Strings.GroomWhiteSpace(txActionSellarenlisedQueryTableModeDeleteDataCriteria.Text).Length > 0)
                        {
                            _taskActionItem.parameters.ValueSet("_MQTableDeleteCriteria", txActionSellarenlisedQueryTableModeDeleteDataCriteria.Text.Trim());
                        }

                        if (galrarix.Library.Strings.GroomWhiteSpace(txActionSellarenlisedQueryTableModeOutputOverride.Text).Length > 0)
                        {
                            _taskActionItem.parameters.ValueSet("_MQTableOutputOverride", txActionSellarenlisedQueryTableModeOutputOverride.Text.Trim());
                        }
                    }
                    else
                    {
                        // With the options box unticked, the group stays visible but disabled, and
                        // media, other and both parameters keep the empty values from the reset.
                        gpActionSellarenlisedQueryTableModeUpdateOptions.Enabled = false;
                    }

                }
                else if (opActionSellarenlisedQueryTableModeDataForceRefresh.Checked)
                {
                    // arguments was reset to "" above, so += leaves exactly one mode tag. Example:
                    // options ticked, offset "5" and query "  SELECT 1 " give arguments
                    // "[ForceRefresh]", media "5" and other "SELECT 1".
                    _taskActionItem.arguments += "[ForceRefresh]";

                    ckActionSellarenlisedQueryTableModeUpdateOptions.Visible = true;
                    gpActionSellarenlisedQueryTableModeUpdateOptions.Visible = true;

                    if (ckActionSellarenlisedQueryTableModeUpdateOptions.Checked)
                    {
                        gpActionSellarenlisedQueryTableModeUpdateOptions.Enabled = true;
                        _taskActionItem.media = txActionSellarenlisedQueryTableModeUpdateOptionsOffset.Text;

                        if (galrarix.Library.Strings.GroomWhiteSpace(txActionSellarenlisedQueryTableModeUpdateOptionsQuery.Text).Length > 0)
                        {
                            _taskActionItem.other = txActionSellarenlisedQueryTableModeUpdateOptionsQuery.Text.Trim();
                        }
                        else
                        {
                            _taskActionItem.other = "";
                        }

                        if (galrarix.Library.Strings.GroomWhiteSpace(txActionSellarenlisedQueryTableModeDeleteDataCriteria.Text).Length > 0)
                        {
                            _taskActionItem.parameters.ValueSet("_MQTableDeleteCriteria", txActionSellarenlisedQueryTableModeDeleteDataCriteria.Text.Trim());
                        }

                        if (galrarix.Library.Strings.GroomWhiteSpace(txActionSellarenlisedQueryTableModeOutputOverride.Text).Length > 0)
                        {
                            _taskActionItem.parameters.ValueSet("_MQTableOutputOverride", txActionSellarenlisedQueryTableModeOutputOverride.Text.Trim());
                        }
                    }
                    else
                    {
                        gpActionSellarenlisedQueryTableModeUpdateOptions.Enabled = false;
                    }
                }
                else if (opActionSellarenlisedQueryTableModeCleardown.Checked)
                {
                    // Cleardown, Unlock and Lock hide the update options, so only the mode tag in
                    // arguments is set and the other fields stay cleared.
                    ckActionSellarenlisedQueryTableModeUpdateOptions.Visible = false;
                    gpActionSellarenlisedQueryTableModeUpdateOptions.Visible = false;
                    _taskActionItem.arguments += "[Cleardown]";
                }
                else if (opActionSellarenlisedQueryTableModeUnlock.Checked)
                {
                    ckActionSellarenlisedQueryTableModeUpdateOptions.Visible = false;
                    gpActionSellarenlisedQueryTableModeUpdateOptions.Visible = false;
                    _taskActionItem.arguments += "[Unlock]";
                }
                else if (opActionSellarenlisedQueryTableModeLock.Checked)
                {
                    ckActionSellarenlisedQueryTableModeUpdateOptions.Visible = false;
                    gpActionSellarenlisedQueryTableModeUpdateOptions.Visible = false;
                    _taskActionItem.arguments += "[Lock]";
                }

                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }


        /// <summary>
        /// Forwards to the shared rebuild, like the Unlock, Lock and ForceRefresh handlers below.
        /// </summary>
        private void opActionSellarenlisedQueryTableModeCleardown_CheckedChanged(object sender, EventArgs e)
        {
            opActionSellarenlisedQueryTableModeDataRefresh_CheckedChanged(null, null);
        }


        private void opActionSellarenlisedQueryTableModeUnlock_CheckedChanged(object sender, EventArgs e)
        {
            opActionSellarenlisedQueryTableModeDataRefresh_CheckedChanged(null, null);
        }


        private void opActionSellarenlisedQueryTableModeLock_CheckedChanged(object sender, EventArgs e)
        {
            opActionSellarenlisedQueryTableModeDataRefresh_CheckedChanged(null, null);
        }

        private void opActionSellarenlisedQueryTableModeDataForceRefresh_CheckedChanged(object sender, EventArgs e)
        {
            opActionSellarenlisedQueryTableModeDataRefresh_CheckedChanged(null, null);
        }



        #endregion

        #region Action_Mode_SQL_Params

        /// <summary>
        /// A confirmed offset lookup replaces the box text, and the box's TextChanged handler then
        /// reruns the rebuild so media picks up the new value.
        /// </summary>
        private void btActionSellarenlisedQueryTableModeUpdateOptionsOffsetLookup_Click(object sender, EventArgs e)
        {
            string useValue = txActionSellarenlisedQueryTableModeUpdateOptionsOffset.Text;
            if (ReferenceValueLookup(false, ref useValue))
            {
                txActionSellarenlisedQueryTableModeUpdateOptionsOffset.Text = useValue;
            }
        }

        /// <summary>
        /// The looked-up query is passed through GroomCrLfForTextBox before it is placed in the
        /// query box.
        /// </summary>
        private void btActionSellarenlisedQueryTableModeUpdateOptionsQueryLookup_Click(object sender, EventArgs e)
        {
            string useValue = txActionSellarenlisedQueryTableModeUpdateOptionsQuery.Text;
            if (ReferenceValueLookup(false, ref useValue))
            {
                txActionSellarenlisedQueryTableModeUpdateOptionsQuery.Text = galrarix.Library.Strings.GroomCrLfForTextBox(useValue);
            }
        }

        /// <summary>
        /// Reruns the rebuild on every keystroke, so media always follows the offset box.
        /// </summary>
        private void txActionSellarenlisedQueryTableModeUpdateOptionsOffset_TextChanged(object sender, EventArgs e)
        {
            opActionSellarenlisedQueryTableModeDataRefresh_CheckedChanged(null, null);
        }

        /// <summary>
        /// Ticking or unticking the options reruns the rebuild, which enables or disables the group
        /// and fills or clears the option fields.
        /// </summary>
        private void ckActionSellarenlisedQueryTableModeUpdateOptions_CheckedChanged(object sender, EventArgs e)
        {
            opActionSellarenlisedQueryTableModeDataRefresh_CheckedChanged(null, null);
        }

        #endregion

        #region Action_WriteBackControlText
        /// <summary>
        /// Stores the status parameter name under "_WritebackStatusToTaskParam" after cleaning it.
        /// </summary>
        private void txActionWritebackStatusReponseParam_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;
            try
            {
                // The text is cleaned by CodeGroomForInvalidChars and then trimmed.
                string control = galrarix.Library.Strings.CodeGroomForInvalidChars(txActionWritebackStatusReponseParam.Text).Trim();
                _taskActionItem.parameters.ValueSet("_WritebackStatusToTaskParam", control);
                // The cleaned value is written back so the box shows exactly what was stored.
                txActionWritebackStatusReponseParam.Text = control;
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }
        #endregion

        #region Action_WriteBackFieldText
        /// <summary>
        /// Stores the trimmed field list under "_WritebackJsonExpandFields".
        /// </summary>
        private void txActionWritebackJsonExpandField_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;
            try
            {
                _taskActionItem.parameters.ValueSet("_WritebackJsonExpandFields", txActionWritebackJsonExpandField.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }


        #endregion

        #region Action_txActionWritebackJsonTaskParamExpandField
        /// <summary>
        /// Stores the trimmed task-parameter field under "_WritebackJsonTaskParamExpandField".
        /// </summary>
        private void txActionWritebackJsonTaskParamExpandField_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;
            try
            {
                _taskActionItem.parameters.ValueSet("_WritebackJsonTaskParamExpandField", txActionWritebackJsonTaskParamExpandField.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }
        #endregion

        #region Action_OnError
        /// <summary>
        /// The on-error target goes into the item's onError field, trimmed, rather than into
        /// parameters.
        /// </summary>
        private void txActionOnError_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;
            try
            {
                _taskActionItem.onError = txActionOnError.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Builds a pick list of jump targets for an error. It offers the enabled actions of this
        /// task, then the enabled scheduler tasks other than this one.
        /// </summary>
        private void btActionOnErrorLookup_Click(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;
            try
            {
                System.Collections.Generic.List<galrarix.Windows.Lookup.Item> items = new System.Collections.Generic.List<galrarix.Windows.Lookup.Item>();

                // Skips disabled actions and the action being edited. That code comparison is an
                // ordinal, case-sensitive Equals.
                foreach (galrarix.Types.Scheduler.TaskActionItem taskItem in _taskItem.actions.items)
                {
                    if (taskItem.enabled && !taskItem.code.Equals(_taskActionItem.code))
                    {
                        galrarix.Windows.Lookup.Item item = new galrarix.Windows.Lookup.Item(taskItem.code, taskItem.code + " / " + taskItem.description, taskItem.IconGet(), taskItem);
                        items.Add(item);
                    }
                }


                // If ListGet returns false, no tasks are added and only this task's actions are
                // offered.
                if (_gateway.server.scheduler.ListGet(_userSessionID, _serviceCode, false, "", out galrarix.Types.Scheduler.List tasks, out string error))
                {
                    foreach (galrarix.Types.Scheduler.TaskItem task in tasks.tasks)
                    {
                        // The current task is excluded by unique code, ignoring case, so "abc" and
                        // "ABC" count as the same task.
                        if (task.enabled && !task.codeUnique.Equals(GetUniqueCode(), StringComparison.OrdinalIgnoreCase))
                        {
                            galrarix.Windows.Lookup.Item taskItem = new galrarix.Windows.Lookup.Item(task.codeUnique, task.codeUnique + " / " + task.description, "Clock", task);
                            items.Add(taskItem);
                        }
                    }
                }

                galrarix.Windows.Lookup.List lookupList = new galrarix.Windows.Lookup.List(LanguageTextGet("ErrorOn") + " / " + LanguageTextGet("ActionGoto"), items, null, galrarix.Windows.Lookup.List.Mode.None, _localization);
                // The current box text preselects an entry, and the copy option is hidden.
                lookupList._currentCode = txActionOnError.Text;
                lookupList._hideCopy = true;

                // Cancel leaves the box unchanged. On OK the chosen code is written to the box,
                // whose TextChanged handler stores it in onError.
                if (lookupList.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;
                txActionOnError.Text = lookupList._currentCode;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }


        #endregion

        #region Task_ContactDetails
        private void txAuthor_TextChanged(object sender, EventArgs e)
        {

        }
        #endregion

        /// <summary>
        /// Stores the trimmed select-field list under "_WritebackJsonSelectFields" and redraws the
        /// row.
        /// </summary>
        private void txActionWritebackJsonSelectFields_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;
            try
            {
                _taskActionItem.parameters.ValueSet("_WritebackJsonSelectFields", txActionWritebackJsonSelectFields.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }
    }
}
