/*
 * Derives the task's file-safe code, group and dotted unique code from the form, and handles a
 * save that needs Windows admin rights. When the task must run whether or not the user is logged
 * on, it clears that flag, commits the task through the gateway if the caller has not, rewrites
 * the local Windows scheduler entry with resolved credentials, then asks the user to elevate.
 * Otherwise it shows the scheduler permissions error with the caller's text and offers the same
 * elevation. Choosing elevation records the run-as fields, sets DialogResult to OK and closes the
 * form.
 */
using System;
using System.Windows.Forms;
using galrarix.Gateway;
using galrarix.Types.Scheduler;
using galrarix.Library;
using System.Linq;

using System.Threading.Tasks;
using System.Drawing;


namespace galrarix.Windows.Scheduler
{
    public partial class ScheduleTask : System.Windows.Forms.Form
    {
        /// <summary>
        /// Trims the text and passes it through both grooming helpers. Single and double quotes are
        /// stripped last, so no quote survives, whatever the helpers return.
        /// </summary>
        private string GetCode()
        {
            return Files.GroomInvalidFileNameChars(Strings.CodeGroomForInvalidChars(txCode.Text.Trim())).Replace("'", "").Replace("\"", "");
        }
        /// <summary>
        /// Cleans the group combo text exactly as GetCode cleans the code box.
        /// </summary>
        private string GetGroup()
        {
            return Files.GroomInvalidFileNameChars(Strings.CodeGroomForInvalidChars(cbGroup.Text.Trim())).Replace("'", "").Replace("\"", "");
        }
        /// <summary>
        /// Joins group and code with a dot: group "Daily" and code "Backup" give "Daily.Backup",
        /// while an empty cleaned group gives just "Backup". GetGroup is called twice and rereads
        /// the combo box each time.
        /// </summary>
        private string GetUniqueCode()
        {
            string sc = GetCode();
            if (GetGroup().Length > 0)
            {
                sc = GetGroup() + "." + sc;
            }
            return sc;

        }

        /// <summary>
        /// This will return true if we have to elevate permissions 
        /// </summary>
        private bool SaveDataPermissionsRunAs(bool wasGatewayCommit, string errorPass)
        {
            

            // The true branch is the no-logon case. The else branch is a plain permission failure
            // on an existing scheduler entry.
            if (_taskItem.runWhetherUserLoggedOnOrNot == true)
            {
                //Save data in another, process running as an Admin user - _runAsSetNoLogon = true
                System.Windows.Forms.DialogResult res;
                try
                {
                    string serviceStr = "";
                    if (_serviceCode.Length > 0)
                    {
                        serviceStr = "<ServiceCode:" + _serviceCode + "/>";
                    }

                    // The flag is cleared before the commit so the stored task does not carry it,
                    // and it stays cleared on _taskItem afterwards. On Yes, _runAsSetNoLogon =
                    // true carries the choice into the elevated run instead.
                    _taskItem.runWhetherUserLoggedOnOrNot = false;  //Set the State to not Logged In, for when running as an Admin (so we can save to SQL)

                    // Commits only when the caller's gateway commit has not already happened. The
                    // text returned through msg is not used.
                    if (wasGatewayCommit == false)
                    {
                        //Then we did nothing, so we have to save details
                        string msg;
                        _gateway.server.scheduler.TaskCommit(_userSessionID, _serviceCode, _taskItem, serviceStr, out msg);
                    }


                    //Windows task scheduler local delete to normal local user
                    global::galrarix.Library.Misc.WindowsSchedulerDelete(_taskItem);
                    // The local Windows scheduler entry is rewritten only when the run location is
                    // "[Server]" or this machine's name, both compared ignoring case. Other
                    // locations only get the delete above.
                    if (_taskItem.runLocation.Equals("[Server]", StringComparison.OrdinalIgnoreCase) || _taskItem.runLocation.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase))
                    {
                        //Task scheduler for this local machine
                        string runWindowsTaskUsername = _taskItem.security.runWinTaskUser;
                        string pwd = "";
                        try
                        {
                            // A user name starting with "AuthRef:" is a reference that the gateway
                            // resolves into a user name and password. If resolution fails, the
                            // account button turns orange and a warning offers OK or Cancel.
                            // Cancel returns false before the elevation prompt. OK goes on with
                            // the reference text as user name and an empty password.
                            if (runWindowsTaskUsername.StartsWith("AuthRef:"))
                            {
                                AuthenticationTypes authType;
                                string errorMessage;
                                if (_gateway.query.AuthenticationParseGet(_userSessionID, _serviceCode, runWindowsTaskUsername, out authType, out errorMessage) == false)
                                {
                                    btUseThisUserAccountEdit.BackColor = System.Drawing.Color.Orange;
                                    DialogResult dr = MessageBox.Show(LanguageTextGet("DataInvalid") + "\r\n" + runWindowsTaskUsername + "\r\n\r\n" + errorMessage, opUseThisUserAccount.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                                    if (dr == DialogResult.Cancel)
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    runWindowsTaskUsername = authType.userName;
                                    pwd = authType.userPwd;
                                }
                            }
                            else
                            {
                                // Otherwise the password is decrypted from runWinTaskUserAttr,
                                // using a key built from a fixed prefix and the upper-cased run-as
                                // user name.
                                pwd = Data.DecryptTripleDES("SL-SCTW-" + _taskItem.security.runWinTaskUser.ToUpper(), _taskItem.security.runWinTaskUserAttr);
                            }
                        }
                        catch
                        {

                        }

                        // If anything above threw, pwd is still empty and the entry is saved with
                        // it.
                        global::galrarix.Library.Misc.WindowsSchedulerSave(_taskItem, runWindowsTaskUsername, pwd, serviceStr);
                    }
                }
                catch
                {
                }
#pragma warning disable ES0002 // Invalid Language Text
                // This prompt is reached whether or not the steps in the try block threw, since
                // the outer catch lets control fall through.
                res = MessageBox.Show("You will have to elevate your Windows permissions to admin when saving a task that uses the \"" + ckRunWhetherUserIsLoggedOnOrNot.Text + "\" option.\r\n\r\nPlease close this application and enter Admin details.\r\n" + LanguageTextGet("ConfirmContinue"), LanguageTextGet("UserAdminRequired"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
#pragma warning restore ES0002 // Invalid Language Text

                

                // Yes records the elevation request, closes the form with OK and returns true. No
                // returns false. Cancel falls through to the notice below.
                if (res == DialogResult.Yes)
                {
                    this._runAsAdmin = true;
                    this._runAsSetNoLogon = true;
                    _runAsTaskUniqueCode = _taskItem.codeUnique;
                    DialogResult = System.Windows.Forms.DialogResult.OK;
                    this.Close();
                    return true;
                }

                else if (res == DialogResult.No)
                {
                    return false;
                }

                // The notice appears only when this method did the commit itself.
                if (wasGatewayCommit == false)
                {
                    MessageBox.Show("Saved the task without the '" + ckRunWhetherUserIsLoggedOnOrNot.Text + "' option.", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            else
            {
                //Try to save the existing entity in task scheduler, but the existing entity is higher rights than we have
#pragma warning disable ES0002 // Invalid Language Text
                DialogResult res = MessageBox.Show("Sorry, but there is a permissions error when saving the Windows Task Scheduler details.  Please select YES if you want to elevate your permissions and try again.\r\n\r\nThis error happens if the Windows Scheduler Triggers were originally created with a user Account that had Admin Permissions and now you are trying to over write then with a non-admin account.\r\nTo fix the problem please manually delete the Schedule items with this code in Windows Task Scheduler under the Jalranex folder\r\n\r\n" + errorPass, LanguageTextGet("UserAdminRequired"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
#pragma warning restore ES0002 // Invalid Language Text
                

                // In this branch runWhetherUserLoggedOnOrNot is false, so _runAsSetNoLogon is set
                // to false, unlike the Yes case above. No and Cancel both return false.
                if (res == DialogResult.Yes)
                {
                    this._runAsAdmin = true;
                    this._runAsSetNoLogon = _taskItem.runWhetherUserLoggedOnOrNot;
                    _runAsTaskUniqueCode = _taskItem.codeUnique;
                    DialogResult = System.Windows.Forms.DialogResult.OK;
                    this.Close();
                    return true;
                }
                else
                {
                    return false;
                }


            }

            // Only the Cancel path of the no-logon branch reaches this return.
            return false;

        }


        /// <summary>
        /// We try to determine if the Access Denied error is grumbling about change the Trigger with more user access, then what we are trying to save with
        /// </summary>
        private bool IsWindowsTaskSchedulerAccessDeniedPermissions(string errorMessage)
        {
            // Matches either the hex code text or the name in any letter case. For example,
            // "Access is denied (E_AccessDenied)" is upper-cased before the search, so it returns
            // true.
            if (errorMessage.Contains("0x80070005") || errorMessage.ToUpper().Contains("E_ACCESSDENIED"))
            {
                return true;
            }
            return false;
        }
    }
}
