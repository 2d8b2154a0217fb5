/*
 * Event handlers for the ScheduleTask form that copy edits from action and trigger controls into
 * the currently selected _taskActionItem or _taskTriggerItem, then redraw that item's list row
 * with DisplayActionRow or DisplayTriggerRow. Values are written either into item fields (media,
 * other, targetCode, program, arguments, attributes) or as named entries in the item's parameters
 * through ValueSet. Every handler that stores a value first returns early while the matching
 * display flag is set or no row view is bound. Lookup buttons only fill a text box from a dialog
 * or ReferenceValueLookup and leave storing to that box's TextChanged event. Most handlers report
 * exceptions through Log.ShowError, and a few swallow them silently.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Net.Http;
using System.Data.Common;
using System.ServiceProcess;
using System.Security.Policy;

using galrarix;
using galrarix.Debug;
using galrarix.Library;
using galrarix.Types;
using galrarix.Engine;

using OfficeOpenXml;
using Microsoft.VisualBasic.ApplicationServices;
using System.Drawing;
using Microsoft.Win32;
using System.Management;
using Microsoft.Identity.Client;


namespace galrarix.Windows.Scheduler
{
    public partial class ScheduleTask : Form
    {
        /// <summary>
        /// Stores the select-fields text, trimmed, under the _WritebackJsonTaskParamSelectFields
        /// parameter of the current action, then redraws the action's row so the list shows the
        /// edit at once.
        /// </summary>
        private void txActionWritebackJsonTaskParamSelectFields_TextChanged(object sender, EventArgs e)
        {
            // While _displayTaskActionItem is true, the form's own filling of controls must not
            // write back into the item, so the handler returns here. A null _taskActionItemView
            // means there is no row to redraw, so nothing is stored in that case either.
            if (_displayTaskActionItem || _taskActionItemView == null) { return; }

            try
            {
                _taskActionItem.parameters.ValueSet("_WritebackJsonTaskParamSelectFields", txActionWritebackJsonTaskParamSelectFields.Text.Trim());

                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception exc)
            {
                // The message names its source as the full class name plus the current method
                // name, found by reflection, so each handler's report is distinct without a
                // hard-coded string.
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        /// <summary>
        /// Runs ReferenceValueLookup on the JSON save-as text and copies the edited content back
        /// only when the lookup returns true. Nothing is stored here; the new text reaches the
        /// action only through the box's TextChanged event.
        /// </summary>
        private void btActionPublisherReportRefLookupJSON_Click(object sender, EventArgs e)
        {
            string content = txActionPublisherSaveAsJSON.Text;
            if (ReferenceValueLookup(false, ref content) == true) { txActionPublisherSaveAsJSON.Text = content; }
        }

        /// <summary>
        /// Toggles a "[JSON]" tag inside the media string instead of using a separate parameter, so
        /// the flag is kept together with whatever else media holds.
        /// </summary>
        private void ckActionPublisherPageMediaJSON_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) { return; }

            try
            {
                // Removing the tag first and re-adding it only when checked keeps at most one
                // copy. For example, media "A [JSON]" becomes "A" when unchecked, and checking
                // again gives "A[JSON]" with no space in between.
                _taskActionItem.media = _taskActionItem.media.Replace("[JSON]", "").Trim();
                if (ckActionPublisherPageMediaJSON.Checked == true) { _taskActionItem.media += "[JSON]"; }
                _taskActionItem.media = _taskActionItem.media.Trim();

                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        /// <summary>
        /// Stores the trimmed JSON save-as text under _PublisherSaveAsJSON and refreshes the row.
        /// </summary>
        private void txActionPublisherSaveAsJSON_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) { return; }

            try
            {
                _taskActionItem.parameters.ValueSet("_PublisherSaveAsJSON", txActionPublisherSaveAsJSON.Text.Trim());

                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        /// <summary>
        /// Saves the checkbox through bool.ToString(), so the parameter holds "True" or "False",
        /// not the "Y"/"N" form that _ExcelWritebackExecute uses further down.
        /// </summary>
        private void ckActionWritebackSkipErrorsAndCommit_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) { return; }

            try
            {
                _taskActionItem.parameters.ValueSet("_WritebackModeSkipErrorsAndCommit", ckActionWritebackSkipErrorsAndCommit.Checked.ToString());

                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        /// <summary>
        /// Keyboard shortcuts for the actions list. Delete, Insert, U and D call the delete, new,
        /// move-up and move-down button handlers, passing null event args, so those handlers must
        /// not read their e parameter.
        /// </summary>
        private void lvActions_KeyUp(object sender, KeyEventArgs e)
        {
            // Any exception thrown by the called button handlers is discarded here without a
            // message.
            try
            {
                if (e.KeyCode == Keys.Delete) { btActionDelete_Click(sender, null); }
                else if (e.KeyCode == Keys.Insert) { btActionNew_Click(sender, null); }
                else if (e.KeyCode == Keys.U) { btActionMoveUp_Click(sender, null); }
                else if (e.KeyCode == Keys.D) { btActionMoveDown_Click(sender, null); }
            }
            catch { }
        }

        /// <summary>
        /// Stores "Y" or "N" under _ExcelWritebackExecute and enables the execute-list box only
        /// while the box is checked.
        /// </summary>
        private void ckExcelWritebackExecute_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) { return; }

            try
            {
                if (ckExcelWritebackExecute.Checked == true)
                {
                    _taskActionItem.parameters.ValueSet("_ExcelWritebackExecute", "Y");
                }
                else
                {
                    _taskActionItem.parameters.ValueSet("_ExcelWritebackExecute", "N");
                }

                // Unchecking disables the list box but does not clear _ExcelWritebackExecuteList,
                // so the stored list survives and comes back when the box is checked again.
                txExcelWritebackExecute.Enabled = ckExcelWritebackExecute.Checked;

                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        /// <summary>
        /// Stores the trimmed execute list under _ExcelWritebackExecuteList.
        /// </summary>
        private void txExcelWritebackExecute_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) { return; }

            try
            {
                _taskActionItem.parameters.ValueSet("_ExcelWritebackExecuteList", txExcelWritebackExecute.Text.Trim());

                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        private void txActionExcelResponseTaskStatusFile_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) { return; }

            try
            {
                // The status file path is stored untrimmed, unlike most neighbouring fields, so
                // leading or trailing spaces stay part of _ExcelWritebackFileStatus.
                _taskActionItem.parameters.ValueSet("_ExcelWritebackFileStatus", txActionExcelResponseTaskStatusFile.Text);
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        /// <summary>
        /// Lets the user pick the status file. The chosen path passes through
        /// FilterPathAdjustForFolderDefault before it is placed in the box. A cancelled dialog
        /// leaves the box untouched.
        /// </summary>
        private void btActionExcelResponseTaskStatusFileLookup_Click(object sender, EventArgs e)
        {
            try
            {
                openFileDialog.Title = LanguageTextGet("FileName");
                openFileDialog.Filter = LanguageTextGet("FilesAll") + " (*.*)|*.*";
                // openFileDialog is shared by several lookups, so Title, Filter and FileName are
                // set on every call. Seeding FileName with the current text opens the dialog on
                // the file already configured.
                openFileDialog.FileName = txActionExcelResponseTaskStatusFile.Text;
                if (openFileDialog.ShowDialog() != DialogResult.OK) { return; }

                txActionExcelResponseTaskStatusFile.Text = FilterPathAdjustForFolderDefault(openFileDialog.FileName);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        /// <summary>
        /// Same reference-lookup flow as the JSON save-as button, applied to the status file box.
        /// </summary>
        private void btActionExcelResponseTaskStatusFileLookup2_Click(object sender, EventArgs e)
        {
            string content = txActionExcelResponseTaskStatusFile.Text;
            if (ReferenceValueLookup(false, ref content) == true) { txActionExcelResponseTaskStatusFile.Text = content; }
        }

        /// <summary>
        /// Cleans the task parameter name with CodeGroomForInvalidChars and trims it before storing
        /// it under _ExcelWritebackStatusToTaskParam.
        /// </summary>
        private void txActionExcelResponseTaskParam_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) { return; }

            try
            {
                string param = global::galrarix.Library.Strings.CodeGroomForInvalidChars(txActionExcelResponseTaskParam.Text).Trim();

                _taskActionItem.parameters.ValueSet("_ExcelWritebackStatusToTaskParam", param);
                // Writing the cleaned name back makes the box show exactly what was stored. When
                // cleaning changed the text, this assignment raises TextChanged again and
                // re-enters this handler with the cleaned text.
                txActionExcelResponseTaskParam.Text = param;

                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        /// <summary>
        /// Stores "True" or "False" under _ExcelWritebackFileStatusAppend.
        /// </summary>
        private void ckActionExcelResponseTaskStatusFileAppend_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) { return; }

            try
            {
                _taskActionItem.parameters.ValueSet("_ExcelWritebackFileStatusAppend", ckActionExcelResponseTaskStatusFileAppend.Checked.ToString());

                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        /// <summary>
        /// Reference lookup for the execute-list box. The result is stored by that box's
        /// TextChanged handler, not here.
        /// </summary>
        private void btExcelWritebackExecutePopout_Click(object sender, EventArgs e)
        {
            string content = txExcelWritebackExecute.Text;
            if (ReferenceValueLookup(false, ref content) == true) { txExcelWritebackExecute.Text = content; }
        }

        /// <summary>
        /// Records the kind of OCR source in the item's other field, as either "[URL]" or "[File]".
        /// </summary>
        private void opActionOcrSourceURL_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) { return; }

            try
            {
                _taskActionItem.other = "";

                // Both radio handlers read only opActionOcrSourceURL, so the result does not
                // depend on which button raised the event. If URL is checked the value is "[URL]";
                // in every other state it is "[File]".
                if (opActionOcrSourceURL.Checked == true)
                {
                    _taskActionItem.other = "[URL]";
                }
                else
                {
                    _taskActionItem.other = "[File]";
                }

                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        /// <summary>
        /// Twin of the URL handler. One radio switch raises CheckedChanged on both buttons, and
        /// each computes the same value from opActionOcrSourceURL, so the second write repeats the
        /// first.
        /// </summary>
        private void opActionOcrSourceFile_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) { return; }

            try
            {
                _taskActionItem.other = "";

                if (opActionOcrSourceURL.Checked == true)
                {
                    _taskActionItem.other = "[URL]";
                }
                else
                {
                    _taskActionItem.other = "[File]";
                }

                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        /// <summary>
        /// The OCR source file name is kept in the item's targetCode field, trimmed.
        /// </summary>
        private void txActionOcrSourceFileName_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) { return; }

            try
            {
                _taskActionItem.targetCode = txActionOcrSourceFileName.Text.Trim();

                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        private void txActionOcrSourceUrl_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) { return; }

            try
            {
                // Assigning media replaces its whole content with the trimmed URL.
                _taskActionItem.media = txActionOcrSourceUrl.Text.Trim();

                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        /// <summary>
        /// Stores the combo box's displayed Text, trimmed, under _OcrContentType. Because Text is
        /// used rather than SelectedItem, whatever string the box shows is what gets saved.
        /// </summary>
        private void cbActionOcrSourceContentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) { return; }

            try
            {
                _taskActionItem.parameters.ValueSet("_OcrContentType", cbActionOcrSourceContentType.Text.Trim());

                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        /// <summary>
        /// Stores the displayed language text, trimmed, under _OcrLanguage, read the same way as
        /// the content type.
        /// </summary>
        private void cbActionOcrSourceLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) { return; }

            try
            {
                _taskActionItem.parameters.ValueSet("_OcrLanguage", cbActionOcrSourceLanguage.Text.Trim());

                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        /// <summary>
        /// Sets _OcrSaveAsType to "TEXT" when the text option is checked, and to "JSON" otherwise.
        /// </summary>
        private void opActionOcrSaveAsText_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) { return; }

            try
            {
                if(opActionOcrSaveAsText.Checked == true) { _taskActionItem.parameters.ValueSet("_OcrSaveAsType", "TEXT"); }
                else { _taskActionItem.parameters.ValueSet("_OcrSaveAsType", "JSON"); }

                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        /// <summary>
        /// As with the source pair, both save-as handlers read only opActionOcrSaveAsText, so the
        /// two events from one switch write the same value twice.
        /// </summary>
        private void opActionOcrSaveAsJson_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) { return; }

            try
            {
                if (opActionOcrSaveAsText.Checked == true) { _taskActionItem.parameters.ValueSet("_OcrSaveAsType", "TEXT"); }
                else { _taskActionItem.parameters.ValueSet("_OcrSaveAsType", "JSON"); }

                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        /// <summary>
        /// The name of the task parameter that receives the OCR result is kept in the item's
        /// arguments field, trimmed.
        /// </summary>
        private void txActionOcrSaveAsTaskParamName_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) { return; }

            try
            {
                _taskActionItem.arguments = txActionOcrSaveAsTaskParamName.Text.Trim();

                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        /// <summary>
        /// The OCR output file path is kept in the item's program field, trimmed.
        /// </summary>
        private void txActionOcrSaveAsFile_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) { return; }

            try
            {
                _taskActionItem.program = txActionOcrSaveAsFile.Text.Trim();

                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        /// <summary>
        /// Shows the key box in LightPink while it holds five characters or fewer, and in white
        /// otherwise. For example, "abcde" turns pink and "abcdef" turns white. The colour is only
        /// a cue: a short key is still stored.
        /// </summary>
        private void txActionOcrApiKey_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) { return; }

            try
            {
                if(txActionOcrApiKey.Text.Length <= 5) { txActionOcrApiKey.BackColor = Color.LightPink; }
                else { txActionOcrApiKey.BackColor = Color.White; }

                // The key is stored trimmed under _OcrApiKey.
                _taskActionItem.parameters.ValueSet("_OcrApiKey", txActionOcrApiKey.Text.Trim());

                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);

            }
        }

        /// <summary>
        /// Opens the link label's target with Process.Start; any exception from starting it is
        /// swallowed.
        /// </summary>
        private void lbActionOcrApiKey_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                Process.Start("https://ocr.space/ocrapi#free");
            }
            catch { }
        }

        /// <summary>
        /// Stores the first match text untrimmed under _OcrTextMatch1, so surrounding spaces remain
        /// part of the stored value.
        /// </summary>
        private void txActionOcrTextMatch1_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) { return; }

            try
            {
                _taskActionItem.parameters.ValueSet("_OcrTextMatch1", txActionOcrTextMatch1.Text);

                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        /// <summary>
        /// Stores the second match text untrimmed under _OcrTextMatch2, matching the first.
        /// </summary>
        private void txActionOcrTextMatch2_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) { return; }

            try
            {
                _taskActionItem.parameters.ValueSet("_OcrTextMatch2", txActionOcrTextMatch2.Text);

                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        /// <summary>
        /// Picks the OCR source file through the shared open dialog. Errors here are swallowed
        /// silently, unlike the status-file lookup, which reports them.
        /// </summary>
        private void btActionOcrSourceFileName_Click(object sender, EventArgs e)
        {
            try
            {
                openFileDialog.Title = LanguageTextGet("FileName");
                openFileDialog.Filter = LanguageTextGet("FilesAll") + " (*.*)|*.*";
                openFileDialog.FileName = txActionOcrSourceFileName.Text;
                if (openFileDialog.ShowDialog() != DialogResult.OK) { return; }

                txActionOcrSourceFileName.Text = FilterPathAdjustForFolderDefault(openFileDialog.FileName);
            }
            catch { }
        }

        /// <summary>
        /// Chooses the OCR output file with the same open dialog, resetting its Title, Filter and
        /// FileName so settings left over from an earlier lookup do not carry over.
        /// </summary>
        private void btActionOcrSaveAsFile_Click(object sender, EventArgs e)
        {
            try
            {
                openFileDialog.Title = LanguageTextGet("FileName");
                openFileDialog.Filter = LanguageTextGet("FilesAll") + " (*.*)|*.*";
                openFileDialog.FileName = txActionOcrSaveAsFile.Text;
                if (openFileDialog.ShowDialog() != DialogResult.OK) { return; }

                txActionOcrSaveAsFile.Text = FilterPathAdjustForFolderDefault(openFileDialog.FileName);
            }
            catch { }
        }

        /// <summary>
        /// Reference lookup for the OCR output path; the path is stored only when the lookup
        /// returns true.
        /// </summary>
        private void btActionOcrSaveAsFile2_Click(object sender, EventArgs e)
        {
            try
            {
                string content = txActionOcrSaveAsFile.Text ;
                if (ReferenceValueLookup(false, ref content) == true) { txActionOcrSaveAsFile.Text = content; }
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        /// <summary>
        /// Reference lookup for the OCR source file name, stored through the box's TextChanged
        /// event.
        /// </summary>
        private void btActionOcrSourceFileName2_Click(object sender, EventArgs e)
        {
            try
            {
                string content = txActionOcrSourceFileName.Text;
                if (ReferenceValueLookup(false, ref content) == true) { txActionOcrSourceFileName.Text = content; }
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        /// <summary>
        /// Reference lookup for the OCR source URL, following the same copy-back-on-true rule.
        /// </summary>
        private void btActionOcrSourceUrl_Click(object sender, EventArgs e)
        {
            try
            {
                string content = txActionOcrSourceUrl.Text;
                if (ReferenceValueLookup(false, ref content) == true) { txActionOcrSourceUrl.Text = content; }
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        /// <summary>
        /// Opens the web header authentication dialog for the OCR source URL. The dialog is seeded
        /// with the stored _OcrUrlAuth token, the current user's code and admin flag, and a key
        /// built as GetUniqueCode() plus "/" plus the action code.
        /// </summary>
        private void btActionOcrSourceUrlAuth_Click(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) { return; }

            try
            {
                string currentUserCode = _gateway.server.user.GetCurrentUserCode(_userSessionID);
                bool adminIsSysUser = _gateway.server.user.GetCurrentUserIsAdmin(_userSessionID);
                // The empty default means an action with no saved authentication passes an empty
                // token to the dialog.
                string parameters = _taskActionItem.parameters.FindValue("_OcrUrlAuth", "");

                galrarix.Windows.Security.WebHeaderAuthentication authenticationWindow = new Security.WebHeaderAuthentication(_userSessionID, _gateway, _serviceCode, parameters, currentUserCode, GetUniqueCode() + "/" + _taskActionItem.code, adminIsSysUser, _localization);
                
                if (authenticationWindow.ShowDialog() == DialogResult.OK)
                {
                    // On OK, the dialog's result token replaces the stored one. DisplayActionRow
                    // is not called afterwards, so the row is not redrawn by this step.
                    parameters = authenticationWindow._resultToken;
                    _taskActionItem.parameters.ValueSet("_OcrUrlAuth", parameters);

                    // The button turns PaleGreen when an authentication type is set and
                    // transparent for AuthType.None, as a visible cue that credentials are
                    // configured.
                    if (authenticationWindow._auth.AuthTypeGet() == global::galrarix.Library.AuthenticationTypes.AuthType.None) { btActionOcrSourceUrlAuth.BackColor = Color.Transparent; }
                    else { btActionOcrSourceUrlAuth.BackColor = Color.PaleGreen; }
                }
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        private void txActionFtpPublicKeyAuthFile_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) { return; }

            try
            {
                // Stores the key file path trimmed under _FtpPublicKeyAuthPath, passing an extra
                // true argument to ValueSet.
                _taskActionItem.parameters.ValueSet("_FtpPublicKeyAuthPath", txActionFtpPublicKeyAuthFile.Text.Trim(), true);
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        /// <summary>
        /// Reference lookup for the key file path box.
        /// </summary>
        private void btActionFtpPublicKeyAuthFile_Click(object sender, EventArgs e)
        {
            string content = txActionFtpPublicKeyAuthFile.Text;
            if (ReferenceValueLookup(false, ref content) == true) { txActionFtpPublicKeyAuthFile.Text = content; }
        }

        /// <summary>
        /// Trigger handlers follow the same pattern as the action handlers but use
        /// _displayTaskTriggerItem, _taskTriggerItemView and DisplayTriggerRow. Each selected
        /// file-change detail is kept as a bracketed tag in attributes.
        /// </summary>
        private void ckTriggerFileChangeEventFileName_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskTriggerItem || _taskTriggerItemView == null) { return; }

            try
            {
                // Example: with attributes "[FileName][Size]", unchecking removes "[FileName]" and
                // leaves "[Size]"; checking again gives "[Size][FileName]". Tag order therefore
                // follows click order, and a tag never appears twice.
                _taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[FileName]", "").Trim();
                if (ckTriggerFileChangeEventFileName.Checked == true) { _taskTriggerItem.attributes += "[FileName]"; }
                _taskTriggerItem.attributes = _taskTriggerItem.attributes.Trim();

                DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);

            }
        }

        private void ckTriggerFileChangeEventFolderName_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskTriggerItem || _taskTriggerItemView == null) { return; }

            try
            {
                // String.Replace matches case-sensitively, so only the exact "[FolderName]"
                // spelling is removed.
                _taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[FolderName]", "").Trim();
                if (ckTriggerFileChangeEventFolderName.Checked == true) { _taskTriggerItem.attributes += "[FolderName]"; }
                _taskTriggerItem.attributes = _taskTriggerItem.attributes.Trim();

                DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);

            }
        }

        private void ckTriggerFileChangeEventAttributes_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskTriggerItem || _taskTriggerItemView == null) { return; }

            try
            {
                // Replace removes every occurrence, so even a string that somehow held
                // "[Attributes]" twice ends with at most one copy.
                _taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[Attributes]", "").Trim();
                if (ckTriggerFileChangeEventAttributes.Checked == true) { _taskTriggerItem.attributes += "[Attributes]"; }
                _taskTriggerItem.attributes = _taskTriggerItem.attributes.Trim();

                DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);

            }
        }

        private void ckTriggerFileChangeEventFileSize_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskTriggerItem || _taskTriggerItemView == null) { return; }

            try
            {
                // If attributes is null, Replace throws. The exception is caught and logged below,
                // and the item is not changed.
                _taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[Size]", "").Trim();
                if (ckTriggerFileChangeEventFileSize.Checked == true) { _taskTriggerItem.attributes += "[Size]"; }
                _taskTriggerItem.attributes = _taskTriggerItem.attributes.Trim();

                DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);

            }
        }

        private void ckTriggerFileChangeEventLastWrite_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskTriggerItem || _taskTriggerItemView == null) { return; }

            try
            {
                // Toggles the "[LastWrite]" tag with the same remove-then-append steps.
                _taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[LastWrite]", "").Trim();
                if (ckTriggerFileChangeEventLastWrite.Checked == true) { _taskTriggerItem.attributes += "[LastWrite]"; }
                _taskTriggerItem.attributes = _taskTriggerItem.attributes.Trim();

                DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);

            }
        }

        private void ckTriggerFileChangeEventLastAccess_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskTriggerItem || _taskTriggerItemView == null) { return; }

            try
            {
                // Toggles the "[LastAccess]" tag; the final Trim drops the space left when a tag
                // is removed from the middle.
                _taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[LastAccess]", "").Trim();
                if (ckTriggerFileChangeEventLastAccess.Checked == true) { _taskTriggerItem.attributes += "[LastAccess]"; }
                _taskTriggerItem.attributes = _taskTriggerItem.attributes.Trim();

                DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);

            }
        }

        private void ckTriggerFileChangeEventCreationTime_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskTriggerItem || _taskTriggerItemView == null) { return; }

            try
            {
                // Toggles the "[CreationTime]" tag.
                _taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[CreationTime]", "").Trim();
                if (ckTriggerFileChangeEventCreationTime.Checked == true) { _taskTriggerItem.attributes += "[CreationTime]"; }
                _taskTriggerItem.attributes = _taskTriggerItem.attributes.Trim();

                DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);

            }
        }

        private void ckTriggerFileChangeEventSecurity_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskTriggerItem || _taskTriggerItemView == null) { return; }

            try
            {
                // Toggles the "[Security]" tag.
                _taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[Security]", "").Trim();
                if (ckTriggerFileChangeEventSecurity.Checked == true) { _taskTriggerItem.attributes += "[Security]"; }
                _taskTriggerItem.attributes = _taskTriggerItem.attributes.Trim();

                DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);

            }
        }

        private void txTriggerFileChangeFolder_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskTriggerItem || _taskTriggerItemView == null) { return; }

            try
            {
                // Stores the folder to watch under _MonitorFolder, trimmed.
                _taskTriggerItem.parameters.ValueSet("_MonitorFolder", txTriggerFileChangeFolder.Text.Trim());

                DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        private void txTriggerFileChangeFilter_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskTriggerItem || _taskTriggerItemView == null) { return; }

            try
            {
                // Stores the trimmed file filter under _MonitorFilter.
                _taskTriggerItem.parameters.ValueSet("_MonitorFilter", txTriggerFileChangeFilter.Text.Trim());

                DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        /// <summary>
        /// Opens a folder browser rooted at My Computer, with the new-folder button shown. The
        /// selected path is copied as is, without the FilterPathAdjustForFolderDefault step that
        /// the file lookups apply.
        /// </summary>
        private void btTriggerFileChangeFolder_Click(object sender, EventArgs e)
        {
            try
            {
                folderBrowserDialog.Description = LanguageTextGet("Folder");
                folderBrowserDialog.RootFolder = Environment.SpecialFolder.MyComputer;
                folderBrowserDialog.ShowNewFolderButton = true;

                if (folderBrowserDialog.ShowDialog() != DialogResult.OK) { return; }

                txTriggerFileChangeFolder.Text = folderBrowserDialog.SelectedPath;
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        private void ckTriggerFileChangeIncludeSubFolders_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskTriggerItem || _taskTriggerItemView == null) { return; }

            try
            {
                // Stores "True" or "False" under _MonitorSubFolders.
                _taskTriggerItem.parameters.ValueSet("_MonitorSubFolders", ckTriggerFileChangeIncludeSubFolders.Checked.ToString());

                DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);
            }
        }

        private void ckTriggerFileChangeEventFileOnCreated_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskTriggerItem || _taskTriggerItemView == null) { return; }

            try
            {
                // Toggles the "[OnCreated]" event tag in attributes.
                _taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[OnCreated]", "").Trim();
                if (ckTriggerFileChangeEventFileOnCreated.Checked == true) { _taskTriggerItem.attributes += "[OnCreated]"; }
                _taskTriggerItem.attributes = _taskTriggerItem.attributes.Trim();

                DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);

            }
        }

        private void ckTriggerFileChangeEventFileOnChanged_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskTriggerItem || _taskTriggerItemView == null) { return; }

            try
            {
                // Toggles the "[OnChanged]" event tag in attributes, using the same
                // remove-then-append steps.
                _taskTriggerItem.attributes = _taskTriggerItem.attributes.Replace("[OnChanged]", "").Trim();
                if (ckTriggerFileChangeEventFileOnChanged.Checked == true) { _taskTriggerItem.attributes += "[OnChanged]"; }
                _taskTriggerItem.attributes = _taskTriggerItem.attributes.Trim();

                DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
            }
            catch (Exception exc)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exc.Message);

            }
        }
    }
}
