/*
 * SaveData moves the scheduled-task editor's control values into _taskItem, checks them, asks the
 * user to confirm or repair risky settings, and then commits the task through
 * _gateway.server.scheduler.TaskCommit. Steps run in a fixed order: required-field checks, copying
 * fields, run-as account checks, location-move warnings, Windows scheduler run options, resource
 * sync, an early exit for test mode, network path checks, trigger rules, office run-as-service
 * prompts, the commit and cleanup of a renamed code. Fields already copied into _taskItem stay
 * there when a later step returns false. The form-level fields _newMode, _orginalCodeUnique and
 * _triggerNagDone carry state between saves.
 */
using galrarix.Debug;
using galrarix.Library;
using galrarix.Schema.Language;
using galrarix.Types.Field;
using galrarix.Types.Scheduler;
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace galrarix.Windows.Scheduler
{
    public partial class ScheduleTask : Form
    {
        /// <summary>
        /// With applyMode true the form stays open, and the office run-as-service prompts and the
        /// no-trigger prompt are skipped. With testMode true the method returns true right after
        /// the resource sync, before the network checks, the trigger rules and the commit. The
        /// result is true after a commit, and also after a failed commit when the user picks OK to
        /// continue. It is false whenever a check or a Cancel answer stops the save, or when any
        /// exception is thrown.
        /// </summary>
        private bool SaveData(bool applyMode, bool testMode)
        {
            // Every step sits inside this try, so an exception thrown anywhere is logged by the
            // catch at the end and the method returns false. Changes already made to _taskItem
            // stay in place.
            try
            {
                // These two fields are cleared at the start of every save. Nothing later in this
                // method sets them again.
                _runAsSetNoLogon = false;
                _runAsTaskUniqueCode = "";

                // The trigger and action loops further down read .items with no null check, so
                // both containers must exist before any of them runs.
                if (_taskItem.actions == null)
                {
                    _taskItem.actions = new TaskAction();
                }

                if (_taskItem.tiggers == null)
                {
                    _taskItem.tiggers = new TaskTrigger();
                }

                // The blank check comes before the length check, so an empty code gets the "cannot
                // be left blank" message rather than the too-short one.
                if (GetCode().Length == 0)
                {
                    MessageBox.Show(LanguageTextGet("DataValueCannotBeLeftBlank", lbCode.Text), LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }

                // A code needs at least three characters: "AB" is rejected and "ABC" passes. This
                // check blocks the save and offers no way to continue.
                if (GetCode().Length < 3)
                {
                    MessageBox.Show(LanguageTextGet("CodeLengthIsTooShortMinIs", "3"), LanguageTextGet("DataInvalid"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }

                // The location text is trimmed and compared without regard to case, so " [server]
                // " also requires server-side permission for this session and service code.
                if (cbLocation.Text.Trim().Equals("[Server]", StringComparison.OrdinalIgnoreCase))
                {
                    if (!_gateway.server.scheduler.UserAllowServerSide(_userSessionID, _serviceCode))
                    {
                        MessageBox.Show("You don't have permissions to save and run Scheduled tasks on the Server.  Server side permissions are controled in Site Setup under Product Settings / System.  You can always change the location to run locally on your computer", LanguageTextGet("ApplicationPerm"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                }

                // The limit counts the separator dot. A 30-character code with a 20-character
                // group gives 30 + 1 + 20 = 51, which is over 50 and rejected. The message shows
                // the combined length.
                if (string.Concat(GetCode(), ".", GetGroup()).Length > 50)
                {
                    MessageBox.Show("The group and code when combined is too long.\r\nThe combined max length is 50\r\nPlease reduce the code or group length.\r\nCurrent lenght is: " + string.Concat(GetCode(), ".", GetGroup()).Length, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                // From here the form values are written into _taskItem. Every check above has
                // passed, but later checks can still stop the save after these values are in
                // place.
                _taskItem.code = GetCode();
                _taskItem.group = GetGroup();
                _taskItem.runLocation = cbLocation.Text.Trim();
                // Every space is removed, not only the ends, so "A, B" is stored as "A,B".
                _taskItem.restrictServices = txRestrictServices.Text.Replace(" ", "");
                _taskItem.description = txDescription.Text.Trim();
                _taskItem.enabled = ckEnabled.Checked;
                _taskItem.comments = txComments.Text.Trim();
                _taskItem.author = txAuthor.Text.Trim();
                _taskItem.iterationsMax = Data.ValInt(txIterationsMax.Text.Trim());
                _taskItem.retryMax = Data.ValInt(txRetryMax.Text.Trim());
                _taskItem.errorCategorylogMessage = cbErrorsLogMessageCategory.Text.Trim();
                _taskItem.folderDefault = txFolderDefault.Text.Trim();
                // Unlike most fields, Parameters and onErrorTaskCode are stored untrimmed. The
                // message-queue check later looks for "name=" inside Parameters exactly as typed.
                _taskItem.Parameters = txParameters.Text;
                _taskItem.onErrorTaskCode = txOnErrorTaskCode.Text;
                _taskItem.preventDoubleRun = ckTriggerPreventTaskRunningMoreThanOnceAtTime.Checked;
                // historyClearOption starts at 0. A value in txHistoryOlderThan above zero is
                // stored as it is and takes precedence over the check box. Otherwise -1 records
                // that all previous history is cleared when ckHistoryClearAllPrevious is checked.
                // Zero, a negative value or an empty box with the check box cleared leaves 0.
                _taskItem.historyClearOption = 0;
                if (Data.ValFloat(txHistoryOlderThan.Text) > 0)
                {
                    _taskItem.historyClearOption = Data.ValFloat(txHistoryOlderThan.Text);
                }
                else if (ckHistoryClearAllPrevious.Checked)
                {
                    _taskItem.historyClearOption = -1;
                }
                // txVersionRev feeds version.build. lastModified is stamped in UTC on every save
                // attempt that reaches this point, even one that later fails.
                _taskItem.version.major = Data.ValInt(txVersionMajor.Text);
                _taskItem.version.minor = Data.ValInt(txVersionMinor.Text);
                _taskItem.version.build = Data.ValInt(txVersionRev.Text);
                _taskItem.version.lastModified = DateTime.UtcNow;

                // The editing user recorded here also becomes runAsUserName when the refresh mode
                // is "[Editor]" or blank.
                _taskItem.security.editUserName = _gateway.server.user.GetCurrentUserCode(_userSessionID);

                // Both the errors-only option and no option selected give an empty historyMode.
                // Only the All and None options write the bracketed markers.
                _taskItem.historyMode = "";
                if (opHistoryLoggingErrors.Checked)
                {
                    _taskItem.historyMode = "";
                }
                else if (opHistoryLoggingAll.Checked)
                {
                    _taskItem.historyMode = "[All]";
                }
                else if (opHistoryLoggingNone.Checked)
                {
                    _taskItem.historyMode = "[None]";
                }

                // Index 0 in cbLanguage means no override. For any other entry the active language
                // whose code ends the combo text after a space is taken, so an entry ending " fr"
                // yields "fr". A failure while reading languages leaves overrideLanguage empty and
                // the save goes on.
                _taskItem.overrideLanguage = "";
                try
                {
                    if (cbLanguage.SelectedIndex > 0)
                    {
                        var allLanguages = _localization.GetActiveLanguages();
                        foreach (galrarix.Schema.Language.Item item in allLanguages.items)
                        {
                            if (cbLanguage.Text.Length > 0 && cbLanguage.Text.EndsWith(" " + item.code, StringComparison.OrdinalIgnoreCase))
                            {
                                _taskItem.overrideLanguage = item.code;
                                break;
                            }
                        }
                    }
                }
                catch
                {
                }


                // In RunAs mode, txRunAsAccount.Tag holds the token that is stored and
                // txRunAsAccount.Text holds the account shown. An "AuthRef:" entry is resolved and
                // checked with soft warnings the user may accept. Any other entry must carry a Tag
                // token that validates, or the save stops.
                if (opRefreshAccountRunAccount.Checked)
                {
                    string userTokenOrg = Strings.FormatObject(txRunAsAccount.Tag);

                    // The edit button color reports the state: LightGreen when the reference
                    // resolves, Orange when resolving fails, Yellow when it has expired, Red when
                    // the credentials do not validate. In every warning below, OK keeps saving and
                    // Cancel returns false.
                    if (txRunAsAccount.Text.StartsWith("AuthRef:"))
                    {
                        btRunAsAccountEdit.BackColor = Color.LightGreen;
                        if (!_gateway.query.AuthenticationParseGet(_userSessionID, _serviceCode, txRunAsAccount.Text, out AuthenticationTypes authenticatedUser, out string msg))
                        {
                            btRunAsAccountEdit.BackColor = Color.Orange;
                            if (MessageBox.Show(LanguageTextGet("DataInvalid") + "\r\n" +
                                txRunAsAccount.Text + "\r\n\r\n" +
                                msg, opRefreshAccountRunAccount.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            // An expired reference only warns. The credential check below still
                            // runs for it, so the user can see two prompts in a row.
                            if (authenticatedUser.HasExpired())
                            {
                                btRunAsAccountEdit.BackColor = Color.Yellow;
                                if (MessageBox.Show(LanguageTextGet("ExpiredActionPeriod") + "\r\n" +
                                    txRunAsAccount.Text, opRefreshAccountRunAccount.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                                {
                                    return false;
                                }
                            }

                            // The resolved name and password are validated directly, so a
                            // reference that resolves but holds stale credentials is caught here.
                            if (!_gateway.server.user.ValidateUser(authenticatedUser.userName, authenticatedUser.userPwd))
                            {
                                btRunAsAccountEdit.BackColor = Color.Red;
                                if (MessageBox.Show(LanguageTextGet("UserNameOrPasswordIsInvalid") + "\r\n" +
                                    authenticatedUser.userName + "\r\n\r\n" +
                                    LanguageTextGet("AuditPossibleIssues") + ":" + "\r\n\r\n" +
                                    LanguageTextGet("UserSiteSetupNotTrusted") + "\r\n" +
                                    LanguageTextGet("UserPermissionChangeInSiteSetup"), opRefreshAccountRunAccount.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without an "AuthRef:" prefix, an empty Tag means no token was captured.
                        // That is a hard stop offering only OK.
                        if (userTokenOrg.Length == 0)
                        {
                            btRunAsAccountEdit.BackColor = Color.Red;
                            MessageBox.Show(LanguageTextGet("UserNameOrPasswordIsInvalid"), opRefreshAccountRunAccount.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }

                        // The Tag token is validated with an empty password through the
                        // four-argument overload. Its outputs ss and mustWaitToChangePwd are not
                        // used.
                        if (!_gateway.server.user.ValidateUser(userTokenOrg, "", out string ss, out bool mustWaitToChangePwd))
                        {
                            btRunAsAccountEdit.BackColor = Color.Red;
                            MessageBox.Show(LanguageTextGet("UserNameOrPasswordIsInvalid"), opRefreshAccountRunAccount.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }
                    }

                    // runAsUserName keeps the text as typed, which can be the "AuthRef:" reference
                    // itself, while runAsToken takes the Tag value, which is empty in the AuthRef
                    // case unless the Tag held one.
                    _taskItem.security.refreshUserMode = "[RunAs]";
                    _taskItem.security.runAsUserName = txRunAsAccount.Text;
                    _taskItem.security.runAsToken = userTokenOrg;
                }
                else if (opRefreshAccountCurrent.Checked)
                {
                    // "[Editor]" and the default branch store the same user and a freshly fetched
                    // current token with the same argument. Only the refreshUserMode marker
                    // differs between them.
                    _taskItem.security.refreshUserMode = "[Editor]";
                    _taskItem.security.runAsUserName = _taskItem.security.editUserName;
                    _taskItem.security.runAsToken = _gateway.server.user.GetCurrentUserToken(_userSessionID, 99999999);
                }
                else
                {
                    _taskItem.security.refreshUserMode = "";
                    _taskItem.security.runAsUserName = _taskItem.security.editUserName;
                    _taskItem.security.runAsToken = _gateway.server.user.GetCurrentUserToken(_userSessionID, 99999999);
                }

                // A language suffix is cut off, keeping only what comes before the first
                // "&userLanguage=". This stops suffixes from piling up across saves, so
                // "UT=abc&userLanguage=de" becomes "UT=abc" first.
                if (_taskItem.security.runAsToken.Contains("&userLanguage="))
                {
                    _taskItem.security.runAsToken = Strings.MidZ(_taskItem.security.runAsToken, 0, _taskItem.security.runAsToken.IndexOf("&userLanguage="));
                }

                // The override is appended only to tokens that start with "UT=". With override
                // "fr", "UT=abc" becomes "UT=abc&userLanguage=fr". Other tokens stay as they are.
                if (_taskItem.overrideLanguage.Length > 0)
                {
                    if (_taskItem.security.runAsToken.StartsWith("UT="))
                    {
                        _taskItem.security.runAsToken += "&userLanguage=" + _taskItem.overrideLanguage;
                    }
                }

                // The move warning applies only when the task had a stored location and the new
                // one differs without regard to case. Moving from "[Server]" to this machine or to
                // a blank location is exempt, and so is moving from this machine to "[Server]".
                if (_locationOrginal.Length > 0 && !_locationOrginal.Equals(_taskItem.runLocation, StringComparison.OrdinalIgnoreCase))
                {
                    if (!(_locationOrginal.Equals("[Server]", StringComparison.OrdinalIgnoreCase) &&
                        (_taskItem.runLocation.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase) || _taskItem.runLocation.Length == 0)))
                    {
                        if (!((_locationOrginal.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase) && _taskItem.runLocation.Equals("[Server]", StringComparison.OrdinalIgnoreCase))))
                        {
                            // Only WindowsEvent triggers raise the move warning. A task with no
                            // such trigger moves without any prompt.
                            bool warnUser = false;
                            foreach (TaskTriggerItem item in _taskItem.tiggers.items)
                            {
                                if (item.TypeEnum == TaskTriggerItem.Type.WindowsEvent ||
                               item.TypeEnum == TaskTriggerItem.Type.WindowsEvent ||
                               item.TypeEnum == TaskTriggerItem.Type.WindowsEvent ||
                               item.TypeEnum == TaskTriggerItem.Type.WindowsEvent)
                                {
                                    warnUser = true;
                                    break;
                                }
                            }

                            if (warnUser)
                            {
                                // Any answer other than OK stops the save. A second prompt follows
                                // only when the old location is another machine, naming that
                                // location and asking the user to delete its trigger by hand.
                                if (MessageBox.Show(LanguageTextGet("SchedulerTaskLocationMove"), LanguageTextGet("Location") + ": " + _locationOrginal, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
                                {
                                    return false;
                                }

                                if (!_locationOrginal.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase))
                                {
                                    if (MessageBox.Show(LanguageTextGet("SchedulerTaskTriggerManualDelete", _locationOrginal), LanguageTextGet("Task") + ": " + _taskItem.codeUnique, MessageBoxButtons.OKCancel, MessageBoxIcon.Information) != DialogResult.OK)
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }


                // ownerLocked holds the current user code only while the lock box is checked, so
                // clearing the box on a later save removes the lock.
                _taskItem.ownerLocked = "";
                if (ckOwnerLock.Checked)
                {
                    _taskItem.ownerLocked = _gateway.server.user.GetCurrentUserCode(_userSessionID);
                }

                _taskItem.allowQueryExecute = ckAllowQueryExecute.Checked;
                // The query-execute password is cleared first, so an empty box removes a stored
                // password. A non-empty box stores the output of Data.EncryptTripleDES instead of
                // the typed text. If encryption throws, the field stays empty and the save
                // continues.
                _taskItem.allowQueryPwd = "";
                try
                {
                    if (txAllowQueryExecutePassword.Text.Trim().Length > 0)
                    {
                        _taskItem.allowQueryPwd = Data.EncryptTripleDES("QUERY_EXECUTE_KEY_PLACEHOLDER", txAllowQueryExecutePassword.Text.Trim());
                    }
                }
                catch
                {
                }

                _taskItem.allowOpenAccess = ckAllowOpenAccess.Checked;

                // runOptionUser is taken from TxWinSchedRunAsServiceAccount whichever run option
                // is selected. The option buttons below decide runOptionMode: "ServiceAccount",
                // "UseThisUserAcc", "S4U" or empty.
                _taskItem.runWhetherUserLoggedOnOrNot = ckRunWhetherUserIsLoggedOnOrNot.Checked;
                _taskItem.runWithHighestPrivileges = ckRunWithHighestPrivileges.Checked;
                _taskItem.runOptionUser = TxWinSchedRunAsServiceAccount.Text.Trim();

                if (opWinSchedRunAsServiceAccount.Checked)
                {
                    _taskItem.runOptionMode = "ServiceAccount";
                }
                else if (opUseThisUserAccount.Checked)
                {
                    // An explicit account is required only when the task runs whether or not the
                    // user is logged on. Without that flag, a blank account is accepted.
                    if (_taskItem.runWhetherUserLoggedOnOrNot && txUseThisUserAccount.Text.Trim().Length == 0)
                    {
                        MessageBox.Show(LanguageTextGet("DataValueCannotBeLeftBlank", lbUseThisUserAccount.Text), opUseThisUserAccount.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }

                    _taskItem.runOptionMode = "UseThisUserAcc";
                    _taskItem.security.runWinTaskUser = txUseThisUserAccount.Text;

                    // An "AuthRef:" account stores no encrypted password, since runWinTaskUserAttr
                    // is cleared. It is checked with the same resolve, expiry and credential steps
                    // as the RunAs account, and each warning can be accepted with OK.
                    if (txUseThisUserAccount.Text.StartsWith("AuthRef:"))
                    {
                        _taskItem.security.runWinTaskUserAttr = "";

                        btRunAsAccountEdit.BackColor = Color.LightGreen;
                        if (!_gateway.query.AuthenticationParseGet(_userSessionID, _serviceCode, txUseThisUserAccount.Text, out AuthenticationTypes authenticatedUser, out string msg))
                        {
                            btRunAsAccountEdit.BackColor = Color.Orange;
                            if (MessageBox.Show(LanguageTextGet("DataInvalid") + "\r\n" +
                                txUseThisUserAccount.Text + "\r\n\r\n" +
                                msg, opUseThisUserAccount.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            if (authenticatedUser.HasExpired())
                            {
                                btRunAsAccountEdit.BackColor = Color.Yellow;
                                if (MessageBox.Show(LanguageTextGet("ExpiredActionPeriod") + "\r\n" +
                                    txUseThisUserAccount.Text, opUseThisUserAccount.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                                {
                                    return false;
                                }
                            }


                            if (!_gateway.server.user.ValidateUser(authenticatedUser.userName, authenticatedUser.userPwd))
                            {
                                btRunAsAccountEdit.BackColor = Color.Red;
                                if (MessageBox.Show(LanguageTextGet("UserNameOrPasswordIsInvalid") + "\r\n" +
                                    authenticatedUser.userName + "\r\n\r\n" +
                                    LanguageTextGet("AuditPossibleIssues") + ":" + "\r\n\r\n" +
                                    LanguageTextGet("UserSiteSetupNotTrusted") + "\r\n" +
                                    LanguageTextGet("UserPermissionChangeInSiteSetup"), opUseThisUserAccount.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                    else
                    {
                        // For a plain account the password comes from the text box Tag. Its
                        // encryption key joins a fixed prefix with the upper-cased account name,
                        // so the same password stored under a different account name uses a
                        // different key.
                        btRunAsAccountEdit.BackColor = Color.Transparent;
                        string runWinTaskUserPwd = Strings.FormatObject(txUseThisUserAccount.Tag);
                        _taskItem.security.runWinTaskUserAttr = Data.EncryptTripleDES("RUN_AS_KEY_PLACEHOLDER-" + _taskItem.security.runWinTaskUser.ToUpper(), runWinTaskUserPwd);
                    }
                }
                else if (opWinSchedRunAsUserS4U.Checked)
                {
                    _taskItem.runOptionMode = "S4U";
                }
                else
                {
                    _taskItem.runOptionMode = "";
                }

                // The wait cursor plus DoEvents lets the form repaint before a resource sync that
                // may take time.
                Cursor.Current = Cursors.WaitCursor;
                Application.DoEvents();

                //clean resources
                try
                {
                    // A sync failure is only logged. The save goes on, and the cursor is reset
                    // after the catch either way.
                    _taskItem.resources.Sync(_taskItem.folderDefault, false, false);
                }
                catch (Exception ex)
                {
                    Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                }

                Cursor.Current = Cursors.Default;


                //TEST mode
                if (testMode)
                {
                    return true;
                }



                //network path checks
                if (_taskItem.runWhetherUserLoggedOnOrNot)
                {
                    bool isUsingNetworkLocations = false;

                    // The default folder needs only one leading backslash in this test, while the
                    // action checks below need two. "\share" matches here and "\\server\share"
                    // matches everywhere.
                    if (_taskItem.folderDefault.StartsWith("\\"))
                    {
                        isUsingNetworkLocations = true;
                    }

                    // Disabled actions are skipped. An exception while reading one action's fields
                    // is swallowed and the scan moves on to the next action.
                    foreach (TaskActionItem action in _taskItem.actions.items)
                    {
                        try
                        {
                            if (!action.enabled)
                            {
                                continue;
                            }

                            switch (action.TypeEnum)
                            {
                                case TaskActionItem.Type.Email:
                                    if (action.targetCode.Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    if (Strings.GroomCrLfForTextBox(action.parameters.FindValue("_EmailAttachements", "")).StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    if (action.parameters.FindValue("_EmailMessage", "").Contains("<file=\\\\"))
                                        isUsingNetworkLocations = true;
                                    break;

                                // Command-line actions check the target, the start-in folder and
                                // the arguments for a leading UNC path.
                                case TaskActionItem.Type.CommandLine:
                                    if (action.targetCode.Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    if (action.parameters.FindValue("_CmdLineStartIn", "").Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    if (action.targetCode.Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    if (action.arguments.Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    break;

                                // Spreadsheet save-as actions check the target and each of the
                                // four output paths (PDF, workbook, CSV, HTML).
                                case TaskActionItem.Type.ExcelSaveAs:
                                    if (action.targetCode.Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    if (action.parameters.FindValue("_ExcelSaveAsPDF", "").Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    if (action.parameters.FindValue("_ExcelSaveAsExcel", "").Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    if (action.parameters.FindValue("_ExcelSaveAsCSV", "").Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    if (action.parameters.FindValue("_ExcelSaveAsHTML", "").Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    break;

                                // Publisher save-as actions check only their six output
                                // parameters, not the target code.
                                case TaskActionItem.Type.PublisherSaveAs:
                                    if (action.parameters.FindValue("_PublisherSaveAsPDF", "").Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    if (action.parameters.FindValue("_PublisherSaveAsExcel", "").Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    if (action.parameters.FindValue("_PublisherSaveAsWord", "").Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    if (action.parameters.FindValue("_PublisherSaveAsHTML", "").Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    if (action.parameters.FindValue("_PublisherSaveAsCSV", "").Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    if (action.parameters.FindValue("_PublisherSaveAsJSON", "").Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    break;

                                // Query, MqttClient and FileZip actions share one set of checks:
                                // the six query output files plus the target and the arguments.
                                case TaskActionItem.Type.Query:
                                case TaskActionItem.Type.MqttClient:
                                case TaskActionItem.Type.FileZip:
                                    if (action.parameters.FindValue("_QueryCsvFile", "").Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    if (action.parameters.FindValue("_QueryHtmlFile", "").Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    if (action.parameters.FindValue("_QueryJsonFile", "").Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    if (action.parameters.FindValue("_QueryXmlFile", "").Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    if (action.parameters.FindValue("_QueryXlsxFile", "").Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;

                                    if (action.parameters.FindValue("_QueryPdfFile", "").Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    if (action.targetCode.Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    if (action.arguments.Trim().Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    if (action.targetCode.Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    if (action.arguments.Trim().Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    break;

                                case TaskActionItem.Type.Process:
                                case TaskActionItem.Type.JavaScript:
                                    if (action.arguments.Trim().Contains("<file=\\\\"))
                                        isUsingNetworkLocations = true;
                                    break;

                                // Document save-as actions check their PDF, document and HTML
                                // output paths.
                                case TaskActionItem.Type.WordSaveAs:
                                    if (action.parameters.FindValue("_WordSaveAsPDF", "").Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    if (action.parameters.FindValue("_WordSaveAsWord", "").Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    if (action.parameters.FindValue("_WordSaveAsHTML", "").Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    break;

                                // Writeback actions check the target, the status file and the
                                // workbook file paths.
                                case TaskActionItem.Type.Writeback:
                                    if (action.targetCode.Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    if (action.parameters.FindValue("_WritebackFileStatus", "").Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    if (action.parameters.FindValue("_WritebackExcelFile", "").Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    break;

                                case TaskActionItem.Type.FileCopy:
                                case TaskActionItem.Type.WebPageSaveAs:
                                    if (action.targetCode.Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    break;

                                case TaskActionItem.Type.FTP:
                                    if (action.targetCode.Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    break;

                                case TaskActionItem.Type.Task:
                                    if (action.arguments.Trim().Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    break;

                                // Actions of type None check the target code and the program path.
                                case TaskActionItem.Type.None:
                                    if (action.targetCode.Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    if (action.targetCode.Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    if (action.program.Trim().StartsWith("\\\\"))
                                        isUsingNetworkLocations = true;
                                    break;

                                // Webhook and team-message actions each have one response file
                                // path to check.
                                case TaskActionItem.Type.WebHooks:
                                    if (action.parameters.FindValue("_WebhookSaveAsFile", "").Trim().StartsWith("\\\\")) isUsingNetworkLocations = true;
                                    break;

                                case TaskActionItem.Type.MicrosoftTeams:
                                    if (action.parameters.FindValue("_MsTeamsResponseFileName", "").Trim().StartsWith("\\\\")) isUsingNetworkLocations = true;
                                    break;
                            }
                        }
                        catch
                        {
                        }
                    }

                    // When a UNC path is found and the task is not using its own account, Yes
                    // selects the account option, turns on highest privileges, opens the account
                    // editor and returns false so the user saves again. No saves unchanged and
                    // Cancel aborts. With an account already chosen but no highest privileges, Yes
                    // sets both the check box and _taskItem and the save continues.
                    if (isUsingNetworkLocations)
                    {
                        if (!testMode)
                        {
                            if (!_taskItem.runOptionMode.Equals("UseThisUserAcc"))
                            {
                                DialogResult dr = MessageBox.Show(LanguageTextGet("TaskIsUsingNetworkResources") + "\r\n\r\n" + LanguageTextGet("SettingFixNowConfirm"), gpRunWinTaskAs.Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                                if (dr == DialogResult.Cancel)
                                {
                                    return false;
                                }
                                else if (dr == DialogResult.Yes)
                                {
                                    opUseThisUserAccount.Checked = true;
                                    Application.DoEvents();
                                    ckRunWithHighestPrivileges.Checked = true;
                                    Application.DoEvents();
                                    btUseThisUserAccountEdit_Click(null, null);
                                    return false;
                                }
                            }
                            else if (!_taskItem.runWithHighestPrivileges)
                            {
                                DialogResult dr = MessageBox.Show(LanguageTextGet("TaskIsUsingNetworkResources") + "\r\n\r\n" + LanguageTextGet("EnableSettingConfirm", ckRunWithHighestPrivileges.Text), gpRunWinTaskAs.Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                                if (dr == DialogResult.Cancel)
                                {
                                    return false;
                                }
                                else if (dr == DialogResult.Yes)
                                {
                                    ckRunWithHighestPrivileges.Checked = true;
                                    Application.DoEvents();
                                    _taskItem.runWithHighestPrivileges = true;
                                }
                            }
                        }
                    }
                }

                // The comparison ignores case, so an on-error code of "TASK1" on task "task1" is
                // refused, since the task would call itself whenever it fails.
                if (_taskItem.onErrorTaskCode.Equals(_taskItem.codeUnique, StringComparison.OrdinalIgnoreCase))
                {
                    MessageBox.Show("Confirm the task code in '" + gpOnError.Text + "' because it's the same as the main task code.\r\nThis means that if an error occures this task will loop forever calling itself.", LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // With the server-timer-only restriction on, the first enabled trigger of any
                // other type stops the save. Disabled triggers are ignored.
                if (App.restrictServerSideServiceTimersOnly)
                {
                    foreach (TaskTriggerItem trigger in _taskItem.tiggers.items)
                    {
                        if (trigger.enabled && trigger.TypeEnum != TaskTriggerItem.Type.ServiceTimer && trigger.TypeEnum != TaskTriggerItem.Type.ServiceTimer)
                        {
                            MessageBox.Show("Only triggers of type 'Service Timer' are allowed. Please change all the Trigger types to use Service Timers.\r\n\r\nThis setting can be set in Site Setup / Product Settings / System", LanguageTextGet("SchedulerTrigger") + ": " + trigger.code, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }
                    }
                }

                // A renamed task's old code is deleted once the commit succeeds; a change of letter
                // case alone is deleted first, since a database that ignores case would then delete
                // the new task.
                bool deleteOriginal = !_newMode && !_taskItem.codeUnique.Equals(_orginalCodeUnique);
                // When only letter case changes, for example "Task1" to "TASK1", the old code is
                // deleted now and deleteOriginal is cleared so the post-commit delete does not
                // run. A failed delete is only reported and the save continues.
                if (deleteOriginal && _taskItem.codeUnique.Equals(_orginalCodeUnique, StringComparison.OrdinalIgnoreCase))
                {
                    deleteOriginal = false;
                    if (!_gateway.server.scheduler.TaskDelete(_userSessionID, _serviceCode, _orginalCodeUnique, "", out string deleteMessage))
                    {
                        MessageBox.Show("Failed to delete old Schedule Task code\r\nWill add new code\r\n" + deleteMessage, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }


                // hasTriggers counts every trigger, even disabled ones. Among enabled triggers
                // that are not ServiceTimer, MessageQueue and FileSystemChange set hasTriggerEvent
                // and the rest set hasEnabledTriggers. hasTriggerOut takes the processOut value of
                // the last event trigger seen, and it later decides whether the out-of-process
                // prompt appears.
                bool hasTriggers = false;
                bool hasEnabledTriggers = false;
                bool hasTriggerEvent = false;
                bool hasTriggerOut = false;
                foreach (TaskTriggerItem trigger in _taskItem.tiggers.items)
                {
                    hasTriggers = true;
                    if (trigger.enabled)
                    {
                        // Enabled ServiceTimer triggers skip every rule in this block, including
                        // the expiry check.
                        if (trigger.TypeEnum != TaskTriggerItem.Type.ServiceTimer)
                        {
                            if (trigger.TypeEnum == TaskTriggerItem.Type.MessageQueue || trigger.TypeEnum == TaskTriggerItem.Type.ServiceTimer || trigger.TypeEnum == TaskTriggerItem.Type.FileSystemChange)
                            {
                                hasTriggerEvent = true;
                                if (trigger.processOut)
                                {
                                    hasTriggerOut = true;
                                }
                                else
                                {
                                    hasTriggerOut = false;
                                }
                            }
                            else
                            {
                                hasEnabledTriggers = true;
                            }


                            // A message-queue trigger needs a queue path in attributes. Each of
                            // its three mapping parameters, when set, must appear as "name=" in
                            // the task Parameters: a message-id parameter of "MsgId" requires
                            // "MsgId=" there.
                            if (trigger.TypeEnum == TaskTriggerItem.Type.MessageQueue)
                            {
                                string cap = LanguageTextGet("Error") + ": " + gpTaskParameters.Text;
                                if (trigger.attributes.Trim().Length == 0)
                                {
                                    MessageBox.Show("Message Queue path cannot be left blank '" + trigger.code + "'", cap, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    return false;
                                }

                                string regKey = trigger.parameters.FindValue("_TriggerMessageQueueMessageId", "").Trim();
                                string info = "Message Queue parameter %%% missing in Task Parameters. Please add it to Task Parameters.\r\ne.g.\r\n" + regKey + "=";
                                if (regKey.Length > 0)
                                {
                                    if (!_taskItem.Parameters.Contains(regKey + "="))
                                    {
                                        MessageBox.Show(info.Replace("%%%", regKey), cap, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        return false;
                                    }
                                }

                                regKey = trigger.parameters.FindValue("_TriggerMessageQueueMessageData", "").Trim();
                                if (regKey.Length > 0)
                                {
                                    if (!_taskItem.Parameters.Contains(regKey + "="))
                                    {
                                        MessageBox.Show(info.Replace("%%%", regKey), cap, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        return false;
                                    }
                                }

                                regKey = trigger.parameters.FindValue("_TriggerMessageQueueMessageLabel", "").Trim();
                                if (regKey.Length > 0)
                                {
                                    if (!_taskItem.Parameters.Contains(regKey + "="))
                                    {
                                        MessageBox.Show(info.Replace("%%%", regKey), cap, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        return false;
                                    }
                                }
                            }
                            else if (trigger.TypeEnum == TaskTriggerItem.Type.WindowsEvent)
                            {
                                // An event-log trigger needs a log in attributes. An _EventSource
                                // parameter that exists must not be blank, but a trigger without
                                // that parameter passes.
                                if (trigger.enabled)
                                {
                                    if (trigger.attributes.Trim().Length == 0)
                                    {
                                        MessageBox.Show("Trigger Event Log cannot be left blank '" + trigger.code + "'", LanguageTextGet("SchedulerTrigger"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        return false;
                                    }

                                    TaskParametersItem triggerItem = default(TaskParametersItem);
                                    if (trigger.parameters.Find("_EventSource", out triggerItem))
                                    {
                                        if (triggerItem.value.Trim().Length == 0)
                                        {
                                            MessageBox.Show("Trigger Event Source cannot be left blank '" + trigger.code + "'", LanguageTextGet("SchedulerTrigger"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            return false;
                                        }
                                    }
                                }
                            }
                            else if (trigger.TypeEnum == TaskTriggerItem.Type.FileSystemChange)
                            {
                                if (trigger.enabled)
                                {
                                    // The monitored folder is required. "C:", "C:\" and anything
                                    // under "C:\Windows" are refused, except paths under
                                    // "C:\Windows\Temp". So "C:\Windows\System32" fails, while
                                    // "C:\Windows\Temp\in", "C:\Data" and "D:\" pass.
                                    string regKey = trigger.parameters.FindValue("_MonitorFolder", "").Trim();

                                    if (regKey.Trim().Length == 0)
                                    {
                                        MessageBox.Show(LanguageTextGet("WritebackMandatoryField") + ": " + LanguageTextGet("FolderToMonitor") + "\r\n" + trigger.code, LanguageTextGet("SchedulerTrigger"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        return false;
                                    }

                                    if (regKey.Equals("C:", StringComparison.OrdinalIgnoreCase) || regKey.Equals(@"C:\", StringComparison.OrdinalIgnoreCase) || regKey.StartsWith(@"C:\Windows", StringComparison.OrdinalIgnoreCase))
                                    {
                                        if (!regKey.StartsWith(@"C:\Windows\Temp", StringComparison.OrdinalIgnoreCase))
                                        {
                                            MessageBox.Show(LanguageTextGet("FolderToMonitor") + ": " + "Access to this File System Change path is restricted or is too general" + "\r\n" + regKey + "\r\n" + trigger.code, LanguageTextGet("SchedulerTrigger"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            return false;
                                        }
                                    }

                                    // attributes must contain at least one "[On" event marker.
                                    // After every "[On" is removed another "[" must remain as the
                                    // notify setting: "[OnCreated]" fails the second check,
                                    // "[OnCreated][X]" passes.
                                    if (trigger.attributes.Trim().Length == 0 || !trigger.attributes.Contains("[On"))
                                    {
                                        MessageBox.Show(LanguageTextGet("WritebackMandatoryField") + ": " + LanguageTextGet("EventTypes") + "\r\n" + trigger.code, LanguageTextGet("SchedulerTrigger"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        return false;
                                    }
                                    else
                                    {
                                        if (!trigger.attributes.Replace("[On", "").Contains("["))
                                        {
                                            MessageBox.Show(LanguageTextGet("WritebackMandatoryField") + ": " + LanguageTextGet("Notify") + "\r\n" + trigger.code, LanguageTextGet("SchedulerTrigger"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                            return false;
                                        }
                                    }
                                }
                            }

                            // An enabled WindowsEvent trigger with expiry turned on must expire
                            // more than 20 seconds after the local time now. At 10:00:00, an
                            // expiry of 10:00:15 is rejected and 10:00:30 passes.
                            if (trigger.expireOnEnabled && trigger.enabled)
                            {
                                if (trigger.TypeEnum == TaskTriggerItem.Type.WindowsEvent || trigger.TypeEnum == TaskTriggerItem.Type.WindowsEvent || trigger.TypeEnum == TaskTriggerItem.Type.WindowsEvent || trigger.TypeEnum == TaskTriggerItem.Type.WindowsEvent)
                                {
                                    if (trigger.expireOn.CompareTo(DateTime.Now.AddSeconds(20)) < 0)
                                    {
                                        MessageBox.Show(LanguageTextGet("ExpiredActionPeriod") + "\r\n" + "\r\n" + LanguageTextGet("ExpiresOn") + ": " + trigger.expireOn.ToLongTimeString(), LanguageTextGet("SchedulerTrigger"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }

                // A disabled task is treated as having no enabled schedule triggers, which skips
                // the setup warning. hasTriggerEvent is not cleared, so the office prompts can
                // still appear.
                if (!_taskItem.enabled)
                {
                    hasEnabledTriggers = false;
                }

                // The client-setup warning applies only to an enabled schedule trigger on a task
                // that runs whether or not the user is logged on, through an active local gateway
                // with no remote one, and without a dedicated account.
                if (hasEnabledTriggers)
                {
                    if (_taskItem.runWhetherUserLoggedOnOrNot)
                    {
                        if (_gateway.localIsActive && !_gateway.remoteIsActive)
                        {
                            try
                            {
                                if (!opUseThisUserAccount.Checked)
                                {
                                    string regPath = @"Software\" + Core.environment.projectName + @"\UserSettings";
                                    object saSet;
                                    bool showWarning = true;
                                    // A missing registry value means the warning is shown.
                                    // Answering No writes "No" under the current user's key so
                                    // later saves skip it. Yes and Cancel both continue, and any
                                    // registry error is ignored.
                                    if (WinRegistry.RegFind(WinRegistry.RegCatetory.CurrentUser, regPath, "SchedulerClientSetupWarning", out saSet, ""))
                                    {
                                        showWarning = Data.IsYes(Strings.FormatObject(saSet).Trim());
                                    }

                                    if (showWarning)
                                    {
                                        if (MessageBox.Show(LanguageTextGet("ScheduleTaskSetupWarning") + "\r\n\r\n" + LanguageTextGet("MessageAnswerNoToNeveShow"), LanguageTextGet("ClientSetup") + " - " + LanguageTextGet("SecurityPermissions"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) == DialogResult.No)
                                        {
                                            WinRegistry.RegCommit(WinRegistry.RegCatetory.CurrentUser, regPath, "SchedulerClientSetupWarning", "No");
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }

                // The office run-as-service checks run only for a final save, never in apply mode.
                if (!applyMode)
                {
                    //check enable run as service all actions
                    bool allowRunAsService = false;
                    bool allowRunAsServiceWord = false;
                    string runAsServiceFalseActionName = "";
                    string runAsServiceFalseActionNameWord = "";
                    foreach (TaskActionItem action in _taskItem.actions.items)
                    {
                        //excel
                        if (action.enabled && action.TypeEnum == TaskActionItem.Type.ExcelSaveAs)
                        {
                            // allowRunAsService marks that an enabled spreadsheet save-as action
                            // exists. Codes of such actions whose _ExcelRunAsService is not yes
                            // are collected as a list, for example "A1, A3". An empty list means
                            // every one already runs as a service.
                            allowRunAsService = true;
                            if (!Data.IsYes(action.parameters.FindValue("_ExcelRunAsService", "N")))
                            {
                                if (runAsServiceFalseActionName.Length > 0)
                                {
                                    runAsServiceFalseActionName += ", ";
                                }
                                runAsServiceFalseActionName += action.code;
                            }
                        }

                        //word
                        if (action.enabled && action.TypeEnum == TaskActionItem.Type.WordSaveAs)
                        {
                            // The same bookkeeping for document save-as actions, using
                            // _WordRunAsService and its own list of codes.
                            allowRunAsServiceWord = true;
                            if (!Data.IsYes(action.parameters.FindValue("_WordRunAsService", "N")))
                            {
                                if (runAsServiceFalseActionNameWord.Length > 0)
                                {
                                    runAsServiceFalseActionNameWord += ", ";
                                }
                                runAsServiceFalseActionNameWord += action.code;
                            }
                        }
                    }

                    string beenUnableShowText = LanguageTextGet("OfficeAutomationAdjustToWorkCorrectly") + "\r\n\r\n";

                    //out of process setting
                    string officeRunAsServiceUser = "";
                    string officeRunAsServicePassword = "";
                    // One stored service account and password serve both the spreadsheet and
                    // document checks below.
                    _gateway.server.settings.OfficeAsServiceGet(_userSessionID, _serviceCode, "", out officeRunAsServiceUser, out officeRunAsServicePassword);

                    //excel
                    if (allowRunAsService)
                    {
                        // When every spreadsheet action already runs as a service, a blank stored
                        // user or password prompts for it, unless the user is an "AuthRef:"
                        // reference. Yes opens the account editor and a false result from it
                        // aborts. No continues without credentials.
                        if (runAsServiceFalseActionName.Length == 0)
                        {
                            if (!officeRunAsServiceUser.StartsWith("AuthRef:", StringComparison.OrdinalIgnoreCase))
                            {
                                if (officeRunAsServiceUser.Trim().Length == 0 || officeRunAsServicePassword.Trim().Length == 0)
                                {
                                    DialogResult dr = MessageBox.Show(beenUnableShowText + LanguageTextGet("UserNameAndPassword") + "\r\n\r\n" + LanguageTextGet("SettingFixNowConfirm"), "Excel: " + ckExcelRunAsService.Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                                    if (dr == DialogResult.Cancel)
                                    {
                                        return false;
                                    }
                                    else if (dr == DialogResult.Yes)
                                    {
                                        if (!OfficeRunAsServiceAccountEdit(txExcelRunAsServiceAccount, btExcelRunAsServiceAccountEdit))
                                        {
                                            return false;
                                        }
                                    }
                                }
                            }

                            // When event triggers exist and hasTriggerOut is false, Yes sets
                            // processOut on enabled FileSystemChange triggers only. The outer test
                            // excludes ServiceTimer, so MessageQueue triggers are left as they
                            // are.
                            if (hasTriggerEvent && !hasTriggerOut)
                            {
                                DialogResult dr = MessageBox.Show(beenUnableShowText + LanguageTextGet("EnableSettingConfirm", LanguageTextGet("ProcessRunAsOutOfProcess")), "Excel: " + ckExcelRunAsService.Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                                if (dr == DialogResult.Cancel)
                                {
                                    return false;
                                }
                                else if (dr == DialogResult.Yes)
                                {
                                    for (int i = 0; i < _taskItem.tiggers.items.Count; i++)
                                    {
                                        TaskTriggerItem tiggersItem = _taskItem.tiggers.items[i];
                                        if (tiggersItem.enabled && tiggersItem.TypeEnum != TaskTriggerItem.Type.ServiceTimer)
                                        {
                                            if ((tiggersItem.TypeEnum == TaskTriggerItem.Type.FileSystemChange || tiggersItem.TypeEnum == TaskTriggerItem.Type.ServiceTimer))
                                            {
                                                hasTriggerOut = true;
                                                tiggersItem.processOut = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (hasEnabledTriggers || hasTriggerEvent)
                        {
                            DialogResult dr = MessageBox.Show(beenUnableShowText + LanguageTextGet("EnableSettingConfirm", LanguageTextGet("OfficeRunAsService")), "Excel: " + ckExcelRunAsService.Text + ": " + runAsServiceFalseActionName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                            if (dr == DialogResult.Cancel)
                            {
                                return false;
                            }
                            else if (dr == DialogResult.Yes)
                            {
                                for (int i = 0; i < _taskItem.actions.items.Count; i++)
                                {
                                    TaskActionItem actionItem = _taskItem.actions.items[i];
                                    if (actionItem.enabled)
                                    {
                                        if (actionItem.TypeEnum == TaskActionItem.Type.ExcelSaveAs)
                                        {
                                            if (!Data.IsYes(actionItem.parameters.FindValue("_ExcelRunAsService", "N")))
                                            {
                                                actionItem.parameters.ValueSet("_ExcelRunAsService", "Y");
                                            }
                                        }
                                    }
                                }

                                if (officeRunAsServiceUser.Trim().Length == 0 || officeRunAsServicePassword.Trim().Length == 0)
                                {
                                    dr = MessageBox.Show(beenUnableShowText + LanguageTextGet("UserNameAndPassword") + "\r\n\r\n" + LanguageTextGet("SettingFixNowConfirm"), "Excel: " + ckExcelRunAsService.Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                                    if (dr == DialogResult.Cancel)
                                    {
                                        return false;
                                    }
                                    else if (dr == DialogResult.Yes)
                                    {
                                        if (!OfficeRunAsServiceAccountEdit(txExcelRunAsServiceAccount, btExcelRunAsServiceAccountEdit))
                                        {
                                            return false;
                                        }
                                    }
                                }

                                if (hasTriggerEvent && !hasTriggerOut)
                                {
                                    dr = MessageBox.Show(beenUnableShowText + LanguageTextGet("EnableSettingConfirm", LanguageTextGet("ProcessRunAsOutOfProcess")), "Excel: " + ckExcelRunAsService.Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                                    if (dr == DialogResult.Cancel)
                                    {
                                        return false;
                                    }
                                    else if (dr == DialogResult.Yes)
                                    {
                                        for (int i = 0; i < _taskItem.tiggers.items.Count; i++)
                                        {
                                            TaskTriggerItem tiggersItem = _taskItem.tiggers.items[i];
                                            if (tiggersItem.enabled && tiggersItem.TypeEnum != TaskTriggerItem.Type.ServiceTimer)
                                            {
                                                if ((tiggersItem.TypeEnum == TaskTriggerItem.Type.FileSystemChange || tiggersItem.TypeEnum == TaskTriggerItem.Type.ServiceTimer))
                                                {
                                                    hasTriggerOut = true;
                                                    tiggersItem.processOut = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    //word
                    if (allowRunAsServiceWord)
                    {
                        // The document checks mirror the spreadsheet ones but never exempt an
                        // "AuthRef:" user from the credential prompt. Because hasTriggerOut may
                        // already be true from the spreadsheet block, the out-of-process prompt is
                        // not asked twice.
                        if (runAsServiceFalseActionNameWord.Length == 0)
                        {
                            if (officeRunAsServiceUser.Trim().Length == 0 || officeRunAsServicePassword.Trim().Length == 0)
                            {
                                DialogResult dr = MessageBox.Show(beenUnableShowText + LanguageTextGet("UserNameAndPassword") + "\r\n\r\n" + LanguageTextGet("SettingFixNowConfirm"), "Word: " + ckActionWordRunAsService.Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                                if (dr == DialogResult.Cancel)
                                {
                                    return false;
                                }
                                else if (dr == DialogResult.Yes)
                                {
                                    if (!OfficeRunAsServiceAccountEdit(txActionWordRunAsServiceUser, btActionWordRunAsServiceUser))
                                    {
                                        return false;
                                    }
                                }
                            }

                            if (hasTriggerEvent && !hasTriggerOut)
                            {
                                DialogResult dr = MessageBox.Show(beenUnableShowText + LanguageTextGet("EnableSettingConfirm", LanguageTextGet("ProcessRunAsOutOfProcess")), "Word: " + ckActionWordRunAsService.Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                                if (dr == DialogResult.Cancel)
                                {
                                    return false;
                                }
                                else if (dr == DialogResult.Yes)
                                {
                                    for (int i = 0; i < _taskItem.tiggers.items.Count; i++)
                                    {
                                        TaskTriggerItem tiggersItem = _taskItem.tiggers.items[i];
                                        if (tiggersItem.enabled && tiggersItem.TypeEnum != TaskTriggerItem.Type.ServiceTimer)
                                        {
                                            if ((tiggersItem.TypeEnum == TaskTriggerItem.Type.FileSystemChange || tiggersItem.TypeEnum == TaskTriggerItem.Type.ServiceTimer))
                                            {
                                                hasTriggerOut = true;
                                                tiggersItem.processOut = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (hasEnabledTriggers || hasTriggerEvent)
                        {
                            DialogResult dr = MessageBox.Show(beenUnableShowText + LanguageTextGet("EnableSettingConfirm", LanguageTextGet("OfficeRunAsService")), "Word: " + ckActionWordRunAsService.Text + ": " + runAsServiceFalseActionNameWord, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                            if (dr == DialogResult.Cancel)
                            {
                                return false;
                            }
                            else if (dr == DialogResult.Yes)
                            {
                                for (int i = 0; i < _taskItem.actions.items.Count; i++)
                                {
                                    TaskActionItem actionItem = _taskItem.actions.items[i];
                                    if (actionItem.enabled)
                                    {
                                        if (actionItem.TypeEnum == TaskActionItem.Type.WordSaveAs)
                                        {
                                            if (!Data.IsYes(actionItem.parameters.FindValue("_WordRunAsService", "N")))
                                            {
                                                actionItem.parameters.ValueSet("_WordRunAsService", "Y");
                                            }
                                        }
                                    }
                                }

                                if (officeRunAsServiceUser.Trim().Length == 0 || officeRunAsServicePassword.Trim().Length == 0)
                                {
                                    dr = MessageBox.Show(beenUnableShowText + LanguageTextGet("UserNameAndPassword") + "\r\n\r\n" + LanguageTextGet("SettingFixNowConfirm"), "Word: " + ckActionWordRunAsService.Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                                    if (dr == DialogResult.Cancel)
                                    {
                                        return false;
                                    }
                                    else if (dr == DialogResult.Yes)
                                    {
                                        if (!OfficeRunAsServiceAccountEdit(txActionWordRunAsServiceUser, btActionWordRunAsServiceUser))
                                        {
                                            return false;
                                        }
                                    }
                                }

                                if (hasTriggerEvent && !hasTriggerOut)
                                {
                                    dr = MessageBox.Show(beenUnableShowText + LanguageTextGet("EnableSettingConfirm", LanguageTextGet("ProcessRunAsOutOfProcess")), "Word: " + ckActionWordRunAsService.Text, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                                    if (dr == DialogResult.Cancel)
                                    {
                                        return false;
                                    }
                                    else if (dr == DialogResult.Yes)
                                    {
                                        for (int i = 0; i < _taskItem.tiggers.items.Count; i++)
                                        {
                                            TaskTriggerItem tiggersItem = _taskItem.tiggers.items[i];
                                            if (tiggersItem.enabled && tiggersItem.TypeEnum != TaskTriggerItem.Type.ServiceTimer)
                                            {
                                                if ((tiggersItem.TypeEnum == TaskTriggerItem.Type.FileSystemChange || tiggersItem.TypeEnum == TaskTriggerItem.Type.ServiceTimer))
                                                {
                                                    hasTriggerOut = true;
                                                    tiggersItem.processOut = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // _newMode is copied before the commit, because a successful commit clears it and
                // the no-trigger prompt needs to know whether this was a new task.
                bool orginalIsNewMode = _newMode;

                string errorMessage = "";
                string toExecute = "";
                // The execute hint is "<ServiceCode:X/>" for service code X, or an empty string
                // when there is no service code.
                if (_serviceCode.Length > 0)
                {
                    toExecute = "<ServiceCode:" + _serviceCode + "/>";
                }

                // Four outcomes follow. Access-denied errors hand off to SaveDataPermissionsRunAs,
                // and its true result returns false. A ":UserId:" error and any other error let OK
                // continue past the failure. Continuing skips the renamed-code delete but still
                // updates _orginalCodeUnique and may close the form with true.
                if (!_gateway.server.scheduler.TaskCommit(_userSessionID, _serviceCode, _taskItem, toExecute, out errorMessage))
                {

                    if (IsWindowsTaskSchedulerAccessDeniedPermissions(errorMessage))
                    {
                        if (SaveDataPermissionsRunAs(false, ""))
                        {
                            return false;
                        }
                    }
                    else if (errorMessage.Contains(":UserId:"))
                    {
                        if (MessageBox.Show(LanguageTextGet("UserNameOrPasswordIsInvalid") + "\r\n\r\n" + errorMessage + "\r\n\r\n" + LanguageTextGet("ConfirmContinue"), LanguageTextGet("Error") + ":" + gpRunWinTaskAs.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Error) == DialogResult.Cancel)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (MessageBox.Show("Failed to update Schedule Task\r\n\r\n" + errorMessage + "\r\n\r\n" + LanguageTextGet("ConfirmContinue"), LanguageTextGet("Error"), MessageBoxButtons.OKCancel, MessageBoxIcon.Error) == DialogResult.Cancel)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    // After a successful commit the form stops being in new mode, and a renamed
                    // task's old code is deleted. A failed delete is only reported.
                    _newMode = false;
                    if (deleteOriginal && !_gateway.server.scheduler.TaskDelete(_userSessionID, _serviceCode, _orginalCodeUnique, "", out string deleteMessage))
                    {
                        MessageBox.Show("Failed to delete old Schedule Task code\r\nWill add new code\r\n" + deleteMessage, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }

                // The saved code becomes the baseline, so a later save in apply mode is compared
                // against it when deciding whether a rename needs a delete.
                _orginalCodeUnique = _taskItem.codeUnique;
                DisplayVersion();

                //send nag message that enable without enabling triggers wont do anything
                if (!applyMode && !hasTriggers && !_triggerNagDone && orginalIsNewMode)
                {
                    _triggerNagDone = true;
                    if (MessageBox.Show(LanguageTextGet("SchedulerTriggerNoneDefined") + "\r\n" + LanguageTextGet("ConfirmContinue"), LanguageTextGet("SchedulerTriggers"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning) != DialogResult.Yes)
                    {
                        return false;
                    }
                }

                // A final save closes the form with DialogResult.OK. In apply mode the form stays
                // open and the method returns true.
                if (!applyMode)
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }

                return true;
            }
            catch (Exception ex)
            {
                // The error is logged under the type and method name. Depending on where the
                // exception was thrown, the commit may already have happened before the method
                // returns false.
                Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }

            return false;
        }
    }
}
