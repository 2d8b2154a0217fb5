/*
 * Copies edits from the action controls of the schedule-task form into the current action item,
 * _taskActionItem, and then calls DisplayActionRow so that the item's row in _taskActionItemView
 * shows the new values. The controls cover MQTT server, MQTT client, Node.js, JavaScript, webhook,
 * file-mode, exit-expression and zip actions. Most handlers share one guard: they return at once
 * while _displayTaskActionItem is true or there is no view row. Any exception is passed to
 * galrarix.Debug.Log.ShowError. Values go either into the item's general fields (targetCode,
 * media, other, program, arguments), whose meaning depends on the action type, or into named
 * entries of its parameters collection. Checkbox groups are rebuilt from empty into bracketed tag
 * strings. Lookup buttons write their result back into a control rather than into the item.
 */
using Jint.Runtime;
using galrarix.Library;
using galrarix.Types.Scheduler;
using galrarix.Types.Service;
using galrarix.Windows.Studio;
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace galrarix.Windows.Scheduler
{
	public partial class ScheduleTask : Form
	{
		/// <summary>
		/// Only refreshes the timer-trigger display. Unlike the action handlers below, it has no
		/// guard and writes nothing into the action item.
		/// </summary>
		private void ckTriggerServiceTimerDaySat_CheckedChanged(object sender, EventArgs e)
		{
			DisplayTriggerServiceTimerRelatedAttributes();
		}

        private void txActionMqttServiceCode_TextChanged(object sender, EventArgs e)
        {
            // The guard makes the handler a no-op while _displayTaskActionItem is true or no view
            // row exists. Control changes made in that state never reach _taskActionItem or
            // DisplayActionRow.
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // For an MQTT server action, targetCode holds the service code, passed through
                // Strings.CodeGroomForInvalidChars after trimming. The MQTT client URL handler
                // stores its URL in the same field without that grooming.
                _taskActionItem.targetCode = Strings.CodeGroomForInvalidChars(txActionMqttServiceCode.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                // Reports the failure as "<full class name>.<method name>" together with the
                // exception message only. The stack trace is not passed on, and the handler then
                // returns normally.
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void cbActionMqttServerCommsProtocol_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Any text that starts with "Web", in any case, maps to the fixed value
                // "WebSockets". Every other text, including an empty one, maps to "TCP", so media
                // always ends up holding one of these two strings.
                if (cbActionMqttServerCommsProtocol.Text.StartsWith("Web", StringComparison.OrdinalIgnoreCase))
                {
                    _taskActionItem.media = "WebSockets"; 
                }
                else
                {
                    _taskActionItem.media = "TCP";
                }
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionMqttServerCommsPort_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // other is cleared first, so an entry outside the accepted range leaves it empty
                // instead of keeping the previous port. For example, "1883" is stored as "1883",
                // while "0", "-1" or "999999" store "".
                _taskActionItem.other = "";
                int iVal = Data.ValInt(txActionMqttServerCommsPort.Text.Trim());
                if (iVal > 0 && iVal < 999999)
                {
                    _taskActionItem.other = iVal.ToString();
                }
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionMqttServerConnectionBacklog_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Only values from 1 to 999999998 are kept, as their decimal string. Anything else
                // passes an empty string to ValueSet under "_MqttServerConnectionBacklog" rather
                // than skipping the call.
                int iVal = Data.ValInt(txActionMqttServerConnectionBacklog.Text.Trim());
                string valTxt = "";
                if (iVal > 0 && iVal < 999999999)
                {
                    valTxt = iVal.ToString();
                }
                _taskActionItem.parameters.ValueSet("_MqttServerConnectionBacklog", valTxt);
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionMqttServerConnectionTimeout_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Follows the same range rule as the backlog handler, but stores the result under
                // "_MqttServerCommsTimeout". For example, "30" stores "30" and "0" stores "".
                int iVal = Data.ValInt(txActionMqttServerConnectionTimeout.Text.Trim());
                string valTxt = "";
                if (iVal > 0 && iVal < 999999999)
                {
                    valTxt = iVal.ToString();
                }
                _taskActionItem.parameters.ValueSet("_MqttServerCommsTimeout", valTxt);
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        
        /// <summary>
        /// Rebuilds program from the three sign-on checkboxes each time any of them changes. The
        /// tags always appear in the fixed order [UserSignOn], [UserSiteSetup], [UserSpecify]. For
        /// example, with sign-on and specify checked the result is "[UserSignOn][UserSpecify]".
        /// Each box is tested on its own, so the site-setup and specify tags are appended even when
        /// sign-on itself is unchecked. Because the guard returns first,
        /// gpActionMqttServerRequireSignOn is not enabled or disabled while _displayTaskActionItem
        /// is true.
        /// </summary>
        public void ActionMqttServerRequiresSignOnOptionsSet()
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Starting from an empty string is what removes the tag of a box that was just
                // unchecked. The group is disabled first and re-enabled only when sign-on is
                // checked.
                _taskActionItem.program = "";
                gpActionMqttServerRequireSignOn.Enabled = false;
                if (ckActionMqttServerRequireSignOn.Checked == true)
                {
                    gpActionMqttServerRequireSignOn.Enabled = true;
                    _taskActionItem.program += "[UserSignOn]";
                }
                if (ckActionMqttServerRequireSignOnUseSiteSetup.Checked == true)
                {
                    _taskActionItem.program += "[UserSiteSetup]";
                }
                if (ckActionMqttServerRequireSignOnUseSpecify.Checked == true)
                {
                    _taskActionItem.program += "[UserSpecify]";
                }
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds program for an MQTT client action in the fixed order [UserSiteSetup],
        /// [UserSpecify], [Retain]. For example, site setup plus retain gives
        /// "[UserSiteSetup][Retain]". It uses the same program field as the server sign-on options,
        /// so whichever of the two methods runs last decides its content.
        /// </summary>
        public void ActionMqttClientOptionsSet()
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Reset to empty so that an unchecked box drops its tag. All three boxes are then
                // read afresh.
                _taskActionItem.program = "";
                if (ckActionMqttClientAuthSiteSetup.Checked == true)
                {
                    _taskActionItem.program += "[UserSiteSetup]";
                }
                if (ckActionMqttClientAuthSpecify.Checked == true)
                {
                    _taskActionItem.program += "[UserSpecify]";
                }
                if (ckActionMqttClientRetain.Checked == true)
                {
                    _taskActionItem.program += "[Retain]";
                }
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// This handler and the next two delegate to the same rebuild, so the tag string never
        /// depends on which checkbox changed.
        /// </summary>
        private void ckActionMqttServerRequireSignOn_CheckedChanged(object sender, EventArgs e)
        {
            ActionMqttServerRequiresSignOnOptionsSet();
        }

        private void ckActionMqttServerRequireSignOnUseSiteSetup_CheckedChanged(object sender, EventArgs e)
        {
            ActionMqttServerRequiresSignOnOptionsSet();
        }

        private void ckActionMqttServerRequireSignOnUseSpecify_CheckedChanged(object sender, EventArgs e)
        {
            ActionMqttServerRequiresSignOnOptionsSet();
        }

        private void txActionMqttServerRequireSignOnUseSpecifyUserName_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The user name is trimmed before it is stored under
                // "_MqttServerUserSpecifyUserName".
                _taskActionItem.parameters.ValueSet("_MqttServerUserSpecifyUserName", txActionMqttServerRequireSignOnUseSpecifyUserName.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionMqttServerRequireSignOnUseSpecifyUserPassword_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Leading and trailing whitespace is dropped, and the value is handed to ValueSet
                // with encrypt: true under "_MqttServerUserSpecifyUserPwd".
                _taskActionItem.parameters.ValueSet("_MqttServerUserSpecifyUserPwd", txActionMqttServerRequireSignOnUseSpecifyUserPassword.Text.Trim(), encrypt: true);
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionMqttServerClearHistory_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // bool.ToString() stores "True" or "False".
                _taskActionItem.parameters.ValueSet("_MqttServerClearHistory", ckActionMqttServerClearHistory.Checked.ToString());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionJavaScriptScriptHighlight_Load(object sender, EventArgs e)
        {

        }

        private void ckActionJavaScriptScriptService_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Stored as "True" or "False" under "_JavaScriptService".
                _taskActionItem.parameters.ValueSet("_JavaScriptService", ckActionJavaScriptScriptService.Checked.ToString());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }

        }

        private void txActionNodeJsScript_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Each tab becomes seven spaces. The text is not trimmed, so script indentation
                // and blank edge lines are kept.
                _taskActionItem.arguments = txActionNodeJsScript.Text.Replace("\t", "       ");
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btActionNodeJsPopOut_Click(object sender, EventArgs e)
        {
            try
            {
                // Processes pending window messages before the editor dialog is built.
                Application.DoEvents();

                galrarix.Windows.Studio.EditSql scriptEdit = new EditSql(_localization);
                scriptEdit._showReferenceButton = true;
                // The editor starts from the control's buffer with its line breaks groomed, and
                // opens in the JavaScript category. Its title is the localized "EditPopOut" text
                // followed by the action code.
                galrarix.Windows.Property.Grid.TypeEditorSqlParms scriptEditParms = new galrarix.Windows.Property.Grid.TypeEditorSqlParms(Strings.GroomCrLfForTextBox(txActionNodeJsScript.buffer));
                if (scriptEdit.Display(LanguageTextGet("EditPopOut") + ": " + _taskActionItem.code, galrarix.Windows.UserControls.EditSql.Category.JavaScript, scriptEditParms) == true)
                {
                    // When the dialog returns true, an all-whitespace result clears the buffer.
                    // Any other result is groomed and tab-expanded the same way as typed text. The
                    // result goes only into the control's buffer; the item reads buffer when the
                    // editor loses focus, as handled below.
                    if (scriptEditParms.sqlCommand.Trim().Length == 0)
                    {
                        txActionNodeJsScript.buffer = "";
                    }
                    else
                    {
                        txActionNodeJsScript.buffer = Strings.GroomCrLfForTextBox(scriptEditParms.sqlCommand).Replace("\t", "       ");
                    }
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionNodeJsScript_Leave(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // On leaving the script editor, arguments is taken from the control's buffer with
                // the same tab expansion. DisplayActionRow is not called here.
                _taskActionItem.arguments = txActionNodeJsScript.buffer.Replace("\t", "       ");
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionNodeJsFolder_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // For a Node.js action, the trimmed folder path, or a resource token from the
                // lookup below, is stored in media.
                _taskActionItem.media = txActionNodeJsFolder.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionNodeJsScript_Load(object sender, EventArgs e)
        {
            
        }

        private void btActionNodeJsFolderLookup_Click(object sender, EventArgs e)
        {
            try
            {
                // Creates an empty resource list when none exists, so the Count check below cannot
                // fail on null.
                if (_taskItem.resources == null) _taskItem.resources = new TaskResourceList();
                // When the task has any resources, only the resource lookup is offered. The chosen
                // item's code becomes a "<ResourceImport=code/>" token. Cancelling, or closing
                // without a selection, leaves the folder text unchanged.
                if (_taskItem.resources.items.Count > 0)
                {
                    Resources resourceList = new Resources(_gateway, _userSessionID, _taskItem, _localization, lookupMode: true);
                    if (resourceList.ShowDialog() == DialogResult.OK && resourceList._taskResourceItem != null)
                    {
                        txActionNodeJsFolder.Text = "<ResourceImport=" + resourceList._taskResourceItem.code + "/>";
                    }
                }
                else
                {
                    // With no resources, a folder browser rooted at My Computer is shown instead.
                    // Cancelling returns without changing the text box.
                    folderBrowserDialog.Description = "NodeJs: " + LanguageTextGet("Folder");
                    folderBrowserDialog.RootFolder = System.Environment.SpecialFolder.MyComputer;
                    folderBrowserDialog.ShowNewFolderButton = true;
                    if (folderBrowserDialog.ShowDialog() != DialogResult.OK) return;
                    txActionNodeJsFolder.Text = folderBrowserDialog.SelectedPath;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionNodeJsIsService_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Stored as "True" or "False" under "_NodeJsService".
                _taskActionItem.parameters.ValueSet("_NodeJsService", ckActionNodeJsIsService.Checked.ToString());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionWebhookURL_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The webhook URL is trimmed and kept in media.
                _taskActionItem.media = txActionWebhookURL.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionWebhookPostData_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Post data keeps its surrounding whitespace. Only tabs are expanded, to seven
                // spaces.
                _taskActionItem.arguments = txActionWebhookPostData.Text.Replace("\t", "       ");
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionWebhookContentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // For a webhook action, other holds the trimmed content type.
                _taskActionItem.other = txActionWebhookContentType.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btActionWebhookURL_Click(object sender, EventArgs e)
        {
            string cmVal = txActionWebhookURL.Text;
            // ReferenceValueLookup edits cmVal in place. The text box is updated only when it
            // returns true, so a cancelled lookup leaves the text unchanged.
            if (ReferenceValueLookup(false, ref cmVal) == true)
            {
                txActionWebhookURL.Text = cmVal;
            }
        }

        private void txActionMqttClientUrl_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void txActionMqttClientTopic_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void txActionMqttClientId_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // For an MQTT client action, other holds the client id. The same field holds the
                // server port, the webhook content type and the file-mode tags for other action
                // types.
                _taskActionItem.other = txActionMqttClientId.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionMqttClientTimeout_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Values from 1 to 999999998 are stored under "_MqttClientCommsTimeout"; anything
                // else stores "".
                int iVal = Data.ValInt(txActionMqttClientTimeout.Text.Trim());
                string valTxt = "";
                if (iVal > 0 && iVal < 999999999)
                {
                    valTxt = iVal.ToString();
                }
                _taskActionItem.parameters.ValueSet("_MqttClientCommsTimeout", valTxt);
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionMqttClientAuthUserName_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Trimmed before it is stored under "_MqttClientUserSpecifyUserName".
                _taskActionItem.parameters.ValueSet("_MqttClientUserSpecifyUserName", txActionMqttClientAuthUserName.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionMqttClientAuthUserPassword_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Trimmed, and stored with encrypt: true under "_MqttClientUserSpecifyUserPwd".
                _taskActionItem.parameters.ValueSet("_MqttClientUserSpecifyUserPwd", txActionMqttClientAuthUserPassword.Text.Trim(), encrypt: true);
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Both auth checkboxes, like the retain box further down, rebuild the whole client tag
        /// string.
        /// </summary>
        private void ckActionMqttClientAuthSiteSetup_CheckedChanged(object sender, EventArgs e)
        {
            ActionMqttClientOptionsSet();
        }

        private void ckActionMqttClientAuthSpecify_CheckedChanged(object sender, EventArgs e)
        {
            ActionMqttClientOptionsSet();
        }

        private void txActionMqttClientContent_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The message content keeps its whitespace, with tabs expanded to seven spaces.
                _taskActionItem.arguments = txActionMqttClientContent.Text.Replace("\t", "       ");
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btActionWebhookPostDataLookup_Click(object sender, EventArgs e)
        {
            try
            {
                // Changes the control text only when the lookup reports success. Unlike the URL
                // lookup, any exception here is caught and logged.
                string cmVal = txActionWebhookPostData.Text;
                if (ReferenceValueLookup(false, ref cmVal) == true)
                {
                    txActionWebhookPostData.Text = cmVal;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btActionMqttClientContentLookup_Click(object sender, EventArgs e)
        {
            try
            {
                string cmVal = txActionMqttClientContent.Text;
                if (ReferenceValueLookup(false, ref cmVal) == true)
                {
                    txActionMqttClientContent.Text = cmVal;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btActionMqttClientIdLookup_Click(object sender, EventArgs e)
        {
            try
            {
                string cmVal = txActionMqttClientId.Text;
                if (ReferenceValueLookup(false, ref cmVal) == true)
                {
                    txActionMqttClientId.Text = cmVal;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btActionMqttClientUrlLookup_Click(object sender, EventArgs e)
        {
            try
            {
                string cmVal = txActionMqttClientUrl.Text;
                if (ReferenceValueLookup(false, ref cmVal) == true)
                {
                    txActionMqttClientUrl.Text = cmVal;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btActionMqttClientTopicLookup_Click(object sender, EventArgs e)
        {
            try
            {
                string cmVal = txActionMqttClientTopic.Text;
                if (ReferenceValueLookup(false, ref cmVal) == true)
                {
                    txActionMqttClientTopic.Text = cmVal;
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btActionMqttClientContentLookup2_Click(object sender, EventArgs e)
        {
            try
            {
                // Lets the user pick a file, JSON or any type. The path is first adjusted by
                // FilterPathAdjustForFolderDefault, and an empty adjusted path ends the method
                // without inserting anything.
                openFileDialog.Title = LanguageTextGet("MqttClient");
                openFileDialog.Filter = "JSON (*.json)|*.json" + "|" + LanguageTextGet("FilesAll") + " (*.*)|*.*";
                openFileDialog.FileName = "";
                if (openFileDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                string cmVal = FilterPathAdjustForFolderDefault(openFileDialog.FileName);
                if (cmVal.Length == 0)
                {
                    return;
                }

                try
                {
                    // Skips resources that lack a code or a path, then compares paths
                    // case-insensitively. For each match the user is asked whether to link to it.
                    // Yes inserts a resource token and ends the method; No continues the scan, so
                    // several matching resources can each prompt.
                    foreach (TaskResourceItem resourceItem in _taskItem.resources.items)
                    {
                        if (resourceItem.code.Length == 0 || resourceItem.path.Length == 0) continue;

                        if (resourceItem.path.Equals(cmVal, StringComparison.OrdinalIgnoreCase))
                        {
                            if (MessageBox.Show("This file path is already in Task Resources\r\nDo you want to make a link to the Task Resource?", LanguageTextGet("Resources"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                // Reading SelectedText and assigning the sum replaces the
                                // selection with itself plus a new line and the token. The token
                                // therefore lands after the selected text rather than over it.
                                txActionMqttClientContent.SelectedText += "\r\n<ResourceImport=" + resourceItem.code + "/>";
                                return;
                            }
                        }
                    }
                }
                catch { }

                txActionMqttClientContent.SelectedText = "<file=" + cmVal + ">";
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionMqttClientUrl_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // For an MQTT client action, targetCode holds the broker URL, trimmed but not
                // passed through the code grooming used for the server's service code.
                _taskActionItem.targetCode = txActionMqttClientUrl.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionMqttClientTopic_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // For an MQTT client action, the trimmed topic is stored in media.
                _taskActionItem.media = txActionMqttClientTopic.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionMqttClientRetain_CheckedChanged(object sender, EventArgs e)
        {
            ActionMqttClientOptionsSet();
        }

        private void cbActionMqttClientQOS_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Stores the list position, not its text. For example, the third entry gives "2",
                // and no selection gives "-1".
                _taskActionItem.parameters.ValueSet("_MqttClientQos", cbActionMqttClientQOS.SelectedIndex.ToString());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionQueryTaskParameters_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Any existing "[TASKP]" is removed first and appended again only when the box is
                // checked. Toggling therefore never duplicates the tag. For example, "abc[TASKP]"
                // becomes "abc" when unchecked and "abc[TASKP]" again when checked.
                _taskActionItem.media = _taskActionItem.media.Replace("[TASKP]", "").Trim();
                if (ckActionQueryTaskParameters.Checked == true)
                {
                    _taskActionItem.media = _taskActionItem.media + "[TASKP]";
                }
                _taskActionItem.media = _taskActionItem.media.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void opActionFileModeExit_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // All the file-mode option and text handlers pass through the same guard and then
                // rebuild other through ActionFileModeUpdate.
                ActionFileModeUpdate();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Encodes the selected file-mode option into other, checking the options in the fixed
        /// order exit, delete, goto-action, execute-task, save-as-param; the first one that is
        /// checked applies. A goto, execute or param option whose name box is blank falls through,
        /// leaving other empty. For example, goto "Step3" gives "[GotoAction&lt;Step3&gt;]".
        /// Execute-task "T1" with parameters "a=1" gives "[ExecuteTask&lt;T1:|:a=1&gt;]", where the
        /// parameter text is not trimmed. This method has no guard of its own; its callers check it
        /// first.
        /// </summary>
        private void ActionFileModeUpdate()
        {
            try
            {
                _taskActionItem.other = "";
                if (opActionFileModeExit.Checked == true)
                {
                    _taskActionItem.other = "";
                }
                else if (opActionFileModeDelete.Checked == true)
                {
                    _taskActionItem.other = "[DeleteFile]";
                }
                else if (opActionFileGotoAction.Checked == true && txActionFileGotoAction.Text.Trim().Length > 0)
                {
                    _taskActionItem.other = "[GotoAction<" + txActionFileGotoAction.Text.Trim() + ">]";
                }
                else if (opActionFileTaskExecute.Checked == true && txActionFileTaskExecute.Text.Trim().Length > 0)
                {
                    _taskActionItem.other = "[ExecuteTask<" + txActionFileTaskExecute.Text.Trim() + ":|:" + txActionFileTaskExecuteParms.Text + ">]";
                }
                else if (opActionFileTaskParamSaveAs.Checked == true && cbActionFileTaskParamName.Text.Trim().Length > 0)
                {
                    _taskActionItem.other = "[SetTaskParam<" + cbActionFileTaskParamName.Text.Trim() + ">]";
                }
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }


        }

        private void opActionFileModeDelete_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                ActionFileModeUpdate();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckActionWritebackFileStatusAppend_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Stored as "True" or "False" under "_WritebackFileStatusAppend".
                _taskActionItem.parameters.ValueSet("_WritebackFileStatusAppend", ckActionWritebackFileStatusAppend.Checked.ToString());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btActionFileGotoAction_Click(object sender, EventArgs e)
        {
            string cmVal = txActionFileGotoAction.Text;
            if (ReferenceValueLookup(false, ref cmVal) == true)
            {
                txActionFileGotoAction.Text = cmVal;
            }
        }

        private void opActionFileGotoAction_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                ActionFileModeUpdate();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionFileGotoAction_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                ActionFileModeUpdate();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btActionFileTaskExecute_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens a task picker for the current gateway, session and service code. On OK the
                // picked task code is copied into the execute-task box. A collection is then
                // forced whether or not a task was picked.
                galrarix.Windows.Lookup.Scheduler taskList = new galrarix.Windows.Lookup.Scheduler(_gateway, _userSessionID, _serviceCode, canDoubleClick: true);
                if (taskList.ShowDialog() == DialogResult.OK)
                {
                    // Setting the box's text leads, through its change handler, to
                    // ActionFileModeUpdate rebuilding the execute-task tag with the new code.
                    txActionFileTaskExecute.Text = taskList._taskCode;
                }
                GC.Collect();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionFileTaskExecute_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                ActionFileModeUpdate();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionFileTaskExecuteParms_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The parameter text is part of the "[ExecuteTask<task:|:params>]" tag, so editing
                // it rebuilds other as well. The tag changes only while execute-task is the
                // selected option and a task code is present.
                ActionFileModeUpdate();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btActionFileTaskExecuteParms_Click(object sender, EventArgs e)
        {
            string cmVal = txActionFileTaskExecuteParms.Text;
            if (ReferenceValueLookup(false, ref cmVal) == true)
            {
                txActionFileTaskExecuteParms.Text = cmVal;
            }
        }

        private void opActionFileTaskExecute_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                ActionFileModeUpdate();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txActionExitExpression_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The exit expression is trimmed and kept in arguments. The script, post-data and
                // content handlers use the same field for their own text.
                _taskActionItem.arguments = txActionExitExpression.Text.Trim();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btActionExitExpression_Click(object sender, EventArgs e)
        {
            string cmVal = txActionExitExpression.Text;
            if (ReferenceValueLookup(false, ref cmVal) == true)
            {
                txActionExitExpression.Text = cmVal;
            }
        }

        private void txActionFileSpecify_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The zip specification is stored untrimmed with encrypt: true under
                // "_FileZipSpecify".
                _taskActionItem.parameters.ValueSet("_FileZipSpecify", txActionFileSpecify.Text, encrypt: true);
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
    }
}
