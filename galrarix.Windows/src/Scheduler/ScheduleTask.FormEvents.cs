/*
 * Connects the scheduler task editor's controls to three objects: the task in _taskItem, the
 * action being edited in _taskActionItem, and the trigger being edited in _taskTriggerItem. Load
 * copies the task into the General and History controls while _displayMode is set, so that change
 * handlers firing during the fill do nothing. Each action or trigger handler first checks
 * _displayTaskActionItem or _displayTaskTriggerItem and the bound list row. It then writes the
 * control's value into the item, as a field, a media or arguments flag, or a named parameter, and
 * passes the item and its row to DisplayActionRow or DisplayTriggerRow. Lookup buttons route the
 * text of their box through ReferenceValueLookup, and Save and Apply both end in SaveData.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using galrarix.Library;
using galrarix.Types.Scheduler;

namespace galrarix.Windows.Scheduler
{
    public partial class ScheduleTask : Form
    {
        // Form events, Save/Apply/Cancel/Help, the General page, trigger detail handlers and the
        // option handlers of the action pages that DisplayActionDetail fills.
        private void ScheduleTask_Load(object sender, EventArgs e)
        {
            try
            {
                // Assigning txCode.Text and cbGroup.Text below raises txCode_TextChanged. With
                // _displayMode set, that handler returns at once and does not retitle the form
                // before the fill is done.
                _displayMode = true;
                // The code and group boxes are filled first; the title built from them is set
                // once, at the end of the method, from codeUnique.
                txCode.Text = _taskItem.code;
                cbGroup.Text = _taskItem.group;
                // The two location choices are added only while the list is empty, so loading the
                // form again does not add duplicates of "[Server]" and the machine name.
                if (cbLocation.Items.Count == 0)
                {
                    cbLocation.Items.Add("[Server]");
                    cbLocation.Items.Add(Environment.MachineName);
                }
                // Setting Text rather than picking an item lets a stored location that is neither
                // entry still show as typed text.
                cbLocation.Text = _taskItem.runLocation;
                txRestrictServices.Text = _taskItem.restrictServices;
                txDescription.Text = _taskItem.description;
                ckEnabled.Checked = _taskItem.enabled;
                // Comments and parameters pass through GroomCrLfForTextBox before display, as both
                // boxes may show several lines.
                txComments.Text = galrarix.Library.Strings.GroomCrLfForTextBox(_taskItem.comments);
                txAuthor.Text = _taskItem.author;
                // The iteration and retry limits are shown as plain integer text; SaveData, not
                // this method, turns them back into numbers.
                txIterationsMax.Text = _taskItem.iterationsMax.ToString();
                txRetryMax.Text = _taskItem.retryMax.ToString();
                cbErrorsLogMessageCategory.Text = _taskItem.errorCategorylogMessage;
                txFolderDefault.Text = _taskItem.folderDefault;
                txParameters.Text = galrarix.Library.Strings.GroomCrLfForTextBox(_taskItem.Parameters);
                txOnErrorTaskCode.Text = _taskItem.onErrorTaskCode;
                ckTriggerPreventTaskRunningMoreThanOnceAtTime.Checked = _taskItem.preventDoubleRun;
                // SaveData stores -1 for "clear all previous" and a positive value for "older than".
                ckHistoryClearAllPrevious.Checked = _taskItem.historyClearOption < 0;
                // Only a positive option fills the older-than box. For example, 30 gives an
                // unchecked box and "30", -1 gives a checked box and an empty text, and 0 gives
                // unchecked and empty.
                txHistoryOlderThan.Text = _taskItem.historyClearOption > 0 ? _taskItem.historyClearOption.ToString() : "";
                // The match ignores case, so "[all]" also selects All. Any other value, including
                // an empty string, falls through to the errors-only option.
                if (_taskItem.historyMode.Equals("[All]", StringComparison.OrdinalIgnoreCase))
                    opHistoryLoggingAll.Checked = true;
                else if (_taskItem.historyMode.Equals("[None]", StringComparison.OrdinalIgnoreCase))
                    opHistoryLoggingNone.Checked = true;
                else
                    opHistoryLoggingErrors.Checked = true;
                // Version numbers and the last-modified time come from _taskItem.version through
                // DisplayVersion.
                DisplayVersion();

                // Columns are added only when the list has none, so a second Load keeps one set of
                // headers; the header text comes from LanguageTextGet and each width is fixed in
                // pixels.
                if (lvActions.Columns.Count == 0)
                {
                    lvActions.Columns.Add(LanguageTextGet("Code"), 150);
                    lvActions.Columns.Add(LanguageTextGet("Type"), 150);
                    lvActions.Columns.Add(LanguageTextGet("Description"), 300);
                    lvActions.Columns.Add(LanguageTextGet("Conditional"), 150);
                    lvActions.Columns.Add(LanguageTextGet("ErrorOn"), 150);
                }
                if (lvTriggers.Columns.Count == 0)
                {
                    lvTriggers.Columns.Add(LanguageTextGet("Code"), 200);
                    lvTriggers.Columns.Add(LanguageTextGet("Type"), 200);
                    lvTriggers.Columns.Add(LanguageTextGet("Start"), 200);
                    lvTriggers.Columns.Add(LanguageTextGet("Expires"), 200);
                }
                // The trigger choice lists are filled before the trigger list is drawn, and both
                // lists are drawn with null, which is passed to DisplayTriggerList and
                // DisplayActionList as their argument.
                TriggerListsFill();
                DisplayTriggerList(null);
                DisplayActionList(null);
                // The title uses the stored codeUnique here, whereas later code or group edits
                // rebuild it through GetUniqueCode.
                Text = LanguageTextGet("SchedulerTask") + ": " + _taskItem.codeUnique;
            }
            catch (Exception ex)
            {
                // Any failure while filling is reported with the full class and method name. Load
                // then returns normally, so the dialog still opens with whatever fields were
                // filled before the error.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                // The flag is cleared in finally, so a failed fill does not leave the title
                // handler switched off for the rest of the session.
                _displayMode = false;
            }
        }

        private void ScheduleTask_Shown(object sender, EventArgs e)
        {
            // Shown is handled once; _shownDone keeps a later Shown event from running the scaling
            // and focus steps a second time.
            if (_shownDone) return;
            _shownDone = true;
            // The scaling pass is given this form and btSave; its third argument is null.
            galrarix.Library.DpiScaling.WindowsDPIScaleFix(this, btSave, null);
            // Focus goes to the code box after scaling, so the user can type the task code at
            // once.
            txCode.Focus();
        }

        private void ScheduleTask_Resize(object sender, EventArgs e)
        {
            // Controls follow the window through their anchors; a minimised window has nothing to lay out.
            if (WindowState == FormWindowState.Minimized) return;
            // Invalidate makes the tab control repaint at its new size.
            tcMain.Invalidate();
        }

        private void DisplayVersion()
        {
            // The version's build number is shown in the box named for the revision.
            txVersionMajor.Text = _taskItem.version.major.ToString();
            txVersionMinor.Text = _taskItem.version.minor.ToString();
            txVersionRev.Text = _taskItem.version.build.ToString();
            // The last-modified time is converted to local time and shown in the "g" format, the
            // culture's short date followed by its short time.
            lbVersion.Text = _taskItem.version.lastModified.ToLocalTime().ToString("g");
        }

        private void btSave_Click(object sender, EventArgs e)
        {
            // Save passes false as the first argument of SaveData; Apply differs from it only in
            // passing true there.
            SaveData(false, false);
        }

        private void btApply_Click(object sender, EventArgs e)
        {
            // Same call as Save apart from the first argument, true.
            SaveData(true, false);
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            // DialogResult is set before Close, so the caller sees Cancel and SaveData is not
            // called.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void btHelp_Click(object sender, EventArgs e)
        {
            // Opens the help topic "schedulertask" under the scheduler help category.
            galrarix.Library.Help.Execute(galrarix.Library.Help.Category.Scheduler, "schedulertask");
        }

        private void tcMain_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void tabActionFolder_Click(object sender, EventArgs e)
        {
        }

        private void txCode_TextChanged(object sender, EventArgs e)
        {
            // Returns while Load is filling the controls, so the title is written once there from
            // the stored codeUnique.
            if (_displayMode) return;
            // Any code or group edit rebuilds the title as the localised "SchedulerTask" label, ":
            // " and the code from GetUniqueCode.
            Text = LanguageTextGet("SchedulerTask") + ": " + GetUniqueCode();
        }

        private void cbGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A group picked from the list is handled the same way as a code edit, since the title
            // depends on both.
            txCode_TextChanged(sender, e);
        }

        private void cbGroup_TextChanged(object sender, EventArgs e)
        {
            // Typing a group name also retitles the form, covering names that are not in the list.
            txCode_TextChanged(sender, e);
        }

        private void cbLocation_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void txParameters_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Clears the task's run history on the server (0 minutes: all of it).
        /// </summary>
        private void btHistoryDelete_Click(object sender, EventArgs e)
        {
            // Anything but OK in the confirmation, including closing the box, leaves the history
            // untouched.
            if (MessageBox.Show(LanguageTextGet("ConfirmDelete") + " " + tabHistory.Text, tabHistory.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK) return;
            string errorMessage;
            // The last argument, 0, is the minutes value that the summary says clears all history;
            // the server reports a failure through errorMessage.
            if (!_gateway.server.scheduler.HistoryDelete(_userSessionID, _serviceCode, _taskItem.codeUnique, 0, out errorMessage))
            {
                // On failure the message is shown and the list is kept, so the screen still
                // matches what the server holds.
                MessageBox.Show(errorMessage, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The list is cleared only after the server call succeeds.
            lvHistory.Items.Clear();
        }

        /// <summary>
        /// Shows the selected history row, every column on its own line.
        /// </summary>
        private void lvHistory_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // A double-click with no row selected does nothing.
            if (lvHistory.SelectedItems.Count == 0) return;
            string text = "";
            // Each sub-item becomes one "header: value" line, each ending with CR LF. For a row
            // with three sub-items under "Code", "Start" and "End", the box shows three lines,
            // such as "Code: A1".
            for (int loop = 0; loop < lvHistory.SelectedItems[0].SubItems.Count; loop++)
            {
                // A row can have more sub-items than the list has columns; such extra values get
                // an empty header and are shown as ": value".
                string header = loop < lvHistory.Columns.Count ? lvHistory.Columns[loop].Text : "";
                text += header + ": " + lvHistory.SelectedItems[0].SubItems[loop].Text + "\r\n";
            }
            // The text is shown in an information box titled with the History tab's caption.
            MessageBox.Show(text, tabHistory.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// The Microsoft Graph mode signs on with a tenant; SMTP needs host, port, SSL and the account.
        /// </summary>
        private void EmailOptionsDisplayToggle()
        {
            // One flag drives both sets: the tenant label and box are visible only in the mode of
            // opActionEmailModeMicrosoft, and the host, port and SSL controls only in the other
            // mode.
            bool graph = opActionEmailModeMicrosoft.Checked;
            lbActionEmailTenantId.Visible = graph;
            txActionEmailTenantId.Visible = graph;
            lbActionEmailHost.Visible = !graph;
            cbActionEmailHost.Visible = !graph;
            lbActionEmailPort.Visible = !graph;
            txActionEmailPort.Visible = !graph;
            ckActionEmailUseSSL.Visible = !graph;
        }

        /// <summary>
        /// The delete options apply only when delete mode is on; with neither unique nor identity
        /// chosen, the delete goes on all record fields.
        /// </summary>
        private void ActionWritebackDeleteOptionsSet(bool display)
        {
            // All three options follow the delete checkbox, so with delete off none of them can be
            // changed.
            opActionWritebackDeleteDefault.Enabled = ckActionWritebackDelete.Checked;
            opActionWritebackDeleteUnique.Enabled = ckActionWritebackDelete.Checked;
            opActionWritebackDeleteIdentity.Enabled = ckActionWritebackDelete.Checked;
            // Only a display call sets the default, and only when neither other option is checked,
            // so an action saved with unique or identity keeps that choice on display.
            if (display && !opActionWritebackDeleteUnique.Checked && !opActionWritebackDeleteIdentity.Checked)
                opActionWritebackDeleteDefault.Checked = true;
        }

        /// <summary>
        /// Stores the chosen source in the order DisplayActionDetail lists them and shows its group only.
        /// </summary>
        private void ActionWritebackSourceChanged()
        {
            // Returns while DisplayActionDetail fills the page or when no action row is bound, so
            // filling the combo does not write the source back.
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The array order must match the combo's item order: index 0 is CSV and index 5 is
                // JsonTaskParam, and each index also picks the group shown below.
                string[] sources = { "CSV", "Excel", "Query", "SQL", "JsonFile", "JsonTaskParam" };
                int index = cbActionWritebackSource.SelectedIndex;
                // SelectedIndex is -1 when nothing is picked; that, or an index past the array,
                // leaves the item and the groups unchanged.
                if (index < 0 || index >= sources.Length) return;
                // Exactly one source group is visible for an index from 0 to 5. For example, index
                // 2 shows only the Query group and stores "Query".
                grActionWritebackSourceCSVFile.Visible = index == 0;
                grActionWritebackSourceExcel.Visible = index == 1;
                grActionWritebackSourceQuery.Visible = index == 2;
                grActionWritebackSourceSQL.Visible = index == 3;
                grActionWritebackSourceJsonFile.Visible = index == 4;
                grActionWritebackSourceJsonTaskParam.Visible = index == 5;
                // The source is stored by name under "_WritebackSource", not by index, so the
                // stored value holds even if the combo order changes.
                _taskActionItem.parameters.ValueSet("_WritebackSource", sources[index]);
                // Choosing CSV drops any query attached to the action; the other sources keep it,
                // including Query, whose builder edits it.
                if (index == 0) _taskActionItem.queryItem = null;
                // The list row is redrawn after the item changes, so its columns show the new
                // source at once.
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// One filter criterion for file delete/copy/move: its media flag, and the text of its box as
        /// the criteria, as DisplayActionDetail reads them.
        /// </summary>
        private void ActionFileCriteriaUpdate()
        {
            // All three criteria flags are removed first, so media holds at most one of them after
            // the update. For example, "M[CriteriaFileSizeLessOrEqualTo]" with older-than now
            // picked becomes "M[CriteriaDateCompare]".
            _taskActionItem.media = _taskActionItem.media.Replace("[CriteriaDateCompare]", "").Replace("[CriteriaFileSizeLessOrEqualTo]", "").Replace("[CriteriaFileSizeGreaterOrEqualTo]", "");
            // Each input is enabled only while its own option is picked. The older-than browse
            // button follows the same option.
            txActionFileCriteriaOlderThan.Enabled = opActionFileCriteriaOlderThan.Checked;
            btActionFileCriteriaOlderThan.Enabled = opActionFileCriteriaOlderThan.Checked;
            txActionFileCriteriaSizeLessOrEqualTo.Enabled = opActionFileCriteriaSizeLessOrEqualTo.Checked;
            txActionFileCriteriaSizeGreaterOrEqualTo.Enabled = opActionFileCriteriaSizeGreaterOrEqualTo.Checked;
            // With no criteria option picked, no flag is added and "_FileFilterCriteria" is stored
            // as an empty string.
            string criteria = "";
            // The options are tested in this order, and only the first picked one counts; radio
            // options normally allow just one.
            if (opActionFileCriteriaOlderThan.Checked)
            {
                _taskActionItem.media += "[CriteriaDateCompare]";
                // Criteria text is trimmed, so "  7 " is stored as "7".
                criteria = txActionFileCriteriaOlderThan.Text.Trim();
            }
            else if (opActionFileCriteriaSizeLessOrEqualTo.Checked)
            {
                _taskActionItem.media += "[CriteriaFileSizeLessOrEqualTo]";
                criteria = txActionFileCriteriaSizeLessOrEqualTo.Text.Trim();
            }
            else if (opActionFileCriteriaSizeGreaterOrEqualTo.Checked)
            {
                _taskActionItem.media += "[CriteriaFileSizeGreaterOrEqualTo]";
                criteria = txActionFileCriteriaSizeGreaterOrEqualTo.Text.Trim();
            }
            // The criteria parameter is rewritten on every call, so switching options replaces the
            // previous option's text.
            _taskActionItem.parameters.ValueSet("_FileFilterCriteria", criteria);
        }

        /// <summary>
        /// The file-exists condition: its media flag and its box as the arguments; no flag means the
        /// file does not exist.
        /// </summary>
        private void ActionFileExistsUpdate()
        {
            // Every file-exists flag is stripped before one is added back, so media never carries
            // two of them after this method runs.
            _taskActionItem.media = _taskActionItem.media.Replace("[DateCompare]", "").Replace("[ContainsDoesNot]", "").Replace("[Contains]", "").Replace("[FileSizeLessOrEqualTo]", "").Replace("[AlreadyExists]", "");
            // Each text box is enabled only while its option is picked; the already-exists option
            // has no box.
            txActionFileExistsDateCompare.Enabled = opActionFileExistsDateTimeCompare.Checked;
            txActionFileContains.Enabled = opActionFileContains.Checked;
            txActionFileContainsDoesNot.Enabled = opActionFileContainsDoesNot.Checked;
            txActionFileSizeLessEqualTo.Enabled = opActionFileSizeLessOrEqualTo.Checked;
            // The first picked option wins, and arguments always ends up replaced, so text from a
            // former option does not stay behind.
            if (opActionFileExistsDateTimeCompare.Checked)
            {
                _taskActionItem.media += "[DateCompare]";
                _taskActionItem.arguments = txActionFileExistsDateCompare.Text.Trim();
            }
            else if (opActionFileContains.Checked)
            {
                _taskActionItem.media += "[Contains]";
                // The contains and does-not-contain texts are stored untrimmed, so their leading
                // and trailing spaces stay part of the text; the date and size values are trimmed.
                _taskActionItem.arguments = txActionFileContains.Text;
            }
            else if (opActionFileContainsDoesNot.Checked)
            {
                _taskActionItem.media += "[ContainsDoesNot]";
                _taskActionItem.arguments = txActionFileContainsDoesNot.Text;
            }
            else if (opActionFileSizeLessOrEqualTo.Checked)
            {
                _taskActionItem.media += "[FileSizeLessOrEqualTo]";
                _taskActionItem.arguments = txActionFileSizeLessEqualTo.Text.Trim();
            }
            else if (opActionFileExistsAlready.Checked)
            {
                _taskActionItem.media += "[AlreadyExists]";
                // Already-exists needs no value, so arguments is cleared along with setting its
                // flag.
                _taskActionItem.arguments = "";
            }
            else
            {
                // With no option picked, no flag is added and arguments is empty, the state the
                // summary ties to a file that does not exist.
                _taskActionItem.arguments = "";
            }
        }

        private void opActionPublisherMethodChrome_CheckedChanged(object sender, EventArgs e)
        {
            // Returns during detail display or with no bound action row, so filling the radio
            // buttons does not rewrite "_Method".
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The method is worked out from all the buttons, not from the sender:
                // opActionPublisherMethodChrome gives "Headless", the Jalranex option gives
                // "Jalranex", and the default option gives "".
                string method = "";
                if (opActionPublisherMethodChrome.Checked) method = "Headless";
                else if (opActionPublisherMethodJalranex.Checked) method = "Jalranex";
                // Empty "_Method" is what the default option stores.
                _taskActionItem.parameters.ValueSet("_Method", method);
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void opActionPublisherMethodDefault_CheckedChanged(object sender, EventArgs e)
        {
            // The default button runs the same code as the other two, so whichever button raises
            // the event, the stored value matches the button now checked.
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                string method = "";
                if (opActionPublisherMethodChrome.Checked) method = "Headless";
                else if (opActionPublisherMethodJalranex.Checked) method = "Jalranex";
                _taskActionItem.parameters.ValueSet("_Method", method);
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void opActionPublisherMethodJalranex_CheckedChanged(object sender, EventArgs e)
        {
            // Same logic again; unchecking one button and checking another raise two events, and
            // both store the same final value.
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                string method = "";
                if (opActionPublisherMethodChrome.Checked) method = "Headless";
                else if (opActionPublisherMethodJalranex.Checked) method = "Jalranex";
                _taskActionItem.parameters.ValueSet("_Method", method);
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void opActionEmailModeMicrosoft_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The mode value comes only from opActionEmailModeMicrosoft: checked stores
                // "Microsoft.Graph.API", unchecked stores "SMTP".
                _taskActionItem.parameters.ValueSet("_EmailMode", opActionEmailModeMicrosoft.Checked ? "Microsoft.Graph.API" : "SMTP");
                // The value is stored before the controls are toggled, and the row is redrawn
                // last, so the row reflects the stored mode.
                EmailOptionsDisplayToggle();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void opActionEmailModeSMTP_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The SMTP button shares the same code and reads the other button, so both events
                // of one switch store the same mode.
                _taskActionItem.parameters.ValueSet("_EmailMode", opActionEmailModeMicrosoft.Checked ? "Microsoft.Graph.API" : "SMTP");
                EmailOptionsDisplayToggle();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void opExcelDisplayActiveSheet_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The sheet name box is usable only with the specified-sheet option.
                txActionExcelSheetName.Enabled = opExcelDisplaySpecifiedSheet.Checked;
                // Leaving the specified-sheet option clears the name, so a name typed earlier is
                // not stored for the other options.
                if (!opExcelDisplaySpecifiedSheet.Checked) txActionExcelSheetName.Text = "";
                // Active sheet stores "ActiveSheet", specified sheet stores the trimmed name, and
                // all sheets stores an empty string, because the box was just cleared.
                _taskActionItem.parameters.ValueSet("_ExcelSheetName", opExcelDisplayActiveSheet.Checked ? "ActiveSheet" : txActionExcelSheetName.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void opExcelDisplayAllSheets_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The all-sheets handler shares this code; the value depends on which option is
                // checked, not on the sender.
                txActionExcelSheetName.Enabled = opExcelDisplaySpecifiedSheet.Checked;
                if (!opExcelDisplaySpecifiedSheet.Checked) txActionExcelSheetName.Text = "";
                _taskActionItem.parameters.ValueSet("_ExcelSheetName", opExcelDisplayActiveSheet.Checked ? "ActiveSheet" : txActionExcelSheetName.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void opExcelDisplaySpecifiedSheet_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The specified-sheet handler shares this code; a name typed afterwards is not
                // read by this handler.
                txActionExcelSheetName.Enabled = opExcelDisplaySpecifiedSheet.Checked;
                if (!opExcelDisplaySpecifiedSheet.Checked) txActionExcelSheetName.Text = "";
                _taskActionItem.parameters.ValueSet("_ExcelSheetName", opExcelDisplayActiveSheet.Checked ? "ActiveSheet" : txActionExcelSheetName.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void opActionSellarenlisedQueryDbRefresh_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // "[ShrinkDb]" is removed first and appended again only if shrink is checked, so
                // arguments holds it at most once. For example, "x[ShrinkDb]" becomes "x" when
                // refresh is picked.
                _taskActionItem.arguments = _taskActionItem.arguments.Replace("[ShrinkDb]", "");
                // The flag is appended at the end of arguments, after any other text already
                // there.
                if (opActionSellarenlisedQueryDbShrink.Checked) _taskActionItem.arguments += "[ShrinkDb]";
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void opActionSellarenlisedQueryDbShrink_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The shrink handler shares the refresh handler's code; both read the shrink
                // button.
                _taskActionItem.arguments = _taskActionItem.arguments.Replace("[ShrinkDb]", "");
                if (opActionSellarenlisedQueryDbShrink.Checked) _taskActionItem.arguments += "[ShrinkDb]";
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void opActionWebPageMethodDefault_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The headless options group is enabled only while the headless method is picked.
                gpActionWebPageChromeHeadless.Enabled = opActionWebPageMethodChromeHeadless.Checked;
                // Picking the headless method stores "ChromeHeadless" under "_WebPageMethod"; the
                // default method stores an empty string.
                _taskActionItem.parameters.ValueSet("_WebPageMethod", opActionWebPageMethodChromeHeadless.Checked ? "ChromeHeadless" : "");
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// The web page's URL (targetCode), file name (arguments), URL parameters, header, sign-in and Chrome
        /// headless boxes, stored as the action detail shows them.
        /// </summary>
        private void txActionWebPage_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // One handler serves all the web page boxes and rewrites every value on each
                // keystroke, so the item always matches all boxes together.
                _taskActionItem.targetCode = txActionWebPageURL.Text.Trim();
                _taskActionItem.arguments = txActionWebPageFileName.Text.Trim();
                // URL parameters and header content are stored untrimmed, keeping their
                // whitespace; the other single-line values are trimmed.
                _taskActionItem.parameters.ValueSet("_WebPageUrlParams", txActionWebPageUrlParams.Text);
                _taskActionItem.parameters.ValueSet("_WebPageHeaderContent", txActionWebPageHeaderContent.Text);
                _taskActionItem.parameters.ValueSet("_WebPageUserName", txActionWebPageUserName.Text.Trim());
                // The password is stored exactly as typed, without trimming, so leading or
                // trailing spaces stay in it.
                _taskActionItem.parameters.ValueSet("_WebPageUserPwd", txActionWebPagePassword.Text);
                _taskActionItem.parameters.ValueSet("_WebPageChromeWaitSeconds", txActionWebPageChromeWaitSeconds.Text.Trim());
                _taskActionItem.parameters.ValueSet("_WebPageFileChromeZoom", txActionWebPageChromeZoom.Text.Trim());
                _taskActionItem.parameters.ValueSet("_WebPageChromeArgs", txActionWebPageChromeArgs.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void opActionWebPageChromeTypeImage_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The image and PDF option groups are enabled opposite to each other, so only the
                // chosen output's settings can be changed.
                gpActionWebPageChromeTypeImageOptions.Enabled = opActionWebPageChromeTypeImage.Checked;
                gpActionWebPageChromeTypePDFOptions.Enabled = !opActionWebPageChromeTypeImage.Checked;
                // Image output stores "PNG"; anything else stores "PDF".
                _taskActionItem.parameters.ValueSet("_WebPageChromeType", opActionWebPageChromeTypeImage.Checked ? "PNG" : "PDF");
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void opActionFileCriteriaNone_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The whole criteria state is rebuilt from all the controls, so this handler
                // serves every criteria option and box.
                ActionFileCriteriaUpdate();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void opActionFileCriteriaOlderThan_CheckedChanged(object sender, EventArgs e)
        {
            // Every criteria option and text handler forwards here, so the guard and the error
            // handling sit in one place.
            opActionFileCriteriaNone_CheckedChanged(sender, e);
        }

        private void opActionFileCriteriaSizeGreaterOrEqualTo_CheckedChanged(object sender, EventArgs e)
        {
            opActionFileCriteriaNone_CheckedChanged(sender, e);
        }

        private void opActionFileCriteriaSizeLessOrEqualTo_CheckedChanged(object sender, EventArgs e)
        {
            opActionFileCriteriaNone_CheckedChanged(sender, e);
        }

        private void txActionFileCriteriaOlderThan_TextChanged(object sender, EventArgs e)
        {
            // Editing the older-than text also rebuilds the criteria, so the stored
            // "_FileFilterCriteria" follows each keystroke.
            opActionFileCriteriaNone_CheckedChanged(sender, e);
        }

        private void txActionFileCriteriaOlderThan_SelectedIndexChanged(object sender, EventArgs e)
        {
            opActionFileCriteriaNone_CheckedChanged(sender, e);
        }

        private void txActionFileCriteriaSizeGreaterOrEqualTo_TextChanged(object sender, EventArgs e)
        {
            opActionFileCriteriaNone_CheckedChanged(sender, e);
        }

        private void txActionFileCriteriaSizeLessOrEqualTo_TextChanged(object sender, EventArgs e)
        {
            opActionFileCriteriaNone_CheckedChanged(sender, e);
        }

        private void opActionFileExistsDoesNot_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // ActionFileExistsUpdate rebuilds the flag and arguments from all the file-exists
                // controls before the row is redrawn.
                ActionFileExistsUpdate();
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void opActionFileExistsAlready_CheckedChanged(object sender, EventArgs e)
        {
            // The other file-exists options forward here, so the guard and error handling are
            // shared.
            opActionFileExistsDoesNot_CheckedChanged(sender, e);
        }

        private void opActionFileExistsDateTimeCompare_CheckedChanged(object sender, EventArgs e)
        {
            opActionFileExistsDoesNot_CheckedChanged(sender, e);
        }

        private void opActionFileContains_CheckedChanged(object sender, EventArgs e)
        {
            opActionFileExistsDoesNot_CheckedChanged(sender, e);
        }

        private void opActionFileContainsDoesNot_CheckedChanged(object sender, EventArgs e)
        {
            opActionFileExistsDoesNot_CheckedChanged(sender, e);
        }

        private void txActionFileExistsDateCompare_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Picking a date compare value from the combo also rebuilds the condition, so the
            // trimmed text goes into arguments.
            opActionFileExistsDoesNot_CheckedChanged(sender, e);
        }

        private void txActionFileWaitAction_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // The wait action is stored as the trimmed combo text, so a typed value is kept as
                // well as a picked one.
                _taskActionItem.parameters.ValueSet("_FileWaitAction", txActionFileWaitAction.Text.Trim());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void opActionWritebackDeleteDefault_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // Both flags are stored as bool text, "True" or "False". For example, picking the
                // default option stores "False" for both, which the summary above ties to deleting
                // on all record fields.
                _taskActionItem.parameters.ValueSet("_WritebackModeDeleteUnique", opActionWritebackDeleteUnique.Checked.ToString());
                _taskActionItem.parameters.ValueSet("_WritebackModeDeleteIdentity", opActionWritebackDeleteIdentity.Checked.ToString());
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btActionBackupSaveAsFile_Click(object sender, EventArgs e)
        {
            String referenceValue = txActionBackupSaveAs.Text;
            // The box's text goes in by ref, and the box is updated only when ReferenceValueLookup
            // returns true, so a cancelled lookup leaves it as typed.
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionBackupSaveAs.Text = referenceValue;
        }

        private void btActionConditional_Click(object sender, EventArgs e)
        {
            String referenceValue = txActionConditional.Text;
            // The conditional lookup uses the same call, passing false as the first argument like
            // the other file and text lookups.
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionConditional.Text = referenceValue;
        }

        private void btActionFileCriteriaOlderThan_Click(object sender, EventArgs e)
        {
            String referenceValue = txActionFileCriteriaOlderThan.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionFileCriteriaOlderThan.Text = referenceValue;
        }

        private void btActionFileToTextFileName2_Click(object sender, EventArgs e)
        {
            String referenceValue = txActionFileToTextFileName.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionFileToTextFileName.Text = referenceValue;
        }

        private void btActionFileToTextFileName_Click(object sender, EventArgs e)
        {
            String referenceValue = txActionFileToTextFileName.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionFileToTextFileName.Text = referenceValue;
        }

        private void btActionFileToTextFileNameSaveAs2_Click(object sender, EventArgs e)
        {
            String referenceValue = txActionFileToTextFileNameSaveAs.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionFileToTextFileNameSaveAs.Text = referenceValue;
        }

        private void btActionFileToTextFileNameSaveAs_Click(object sender, EventArgs e)
        {
            String referenceValue = txActionFileToTextFileNameSaveAs.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionFileToTextFileNameSaveAs.Text = referenceValue;
        }

        private void btActionPdfMergeAuthor_Click(object sender, EventArgs e)
        {
            String referenceValue = txActionPdfMergeAuthor.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionPdfMergeAuthor.Text = referenceValue;
        }

        private void btActionPdfMergeFileList_Click(object sender, EventArgs e)
        {
            String referenceValue = txActionPdfMergeFileList.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionPdfMergeFileList.Text = referenceValue;
        }

        private void btActionPdfMergeFooter_Click(object sender, EventArgs e)
        {
            String referenceValue = txActionPdfMergeFooter.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionPdfMergeFooter.Text = referenceValue;
        }

        private void btActionPdfMergeSaveAsFile_Click(object sender, EventArgs e)
        {
            String referenceValue = txActionPdfMergeSaveAs.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionPdfMergeSaveAs.Text = referenceValue;
        }

        private void btActionPdfMergeSaveAs_Click(object sender, EventArgs e)
        {
            String referenceValue = txActionPdfMergeSaveAs.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionPdfMergeSaveAs.Text = referenceValue;
        }

        private void btActionPdfMergeSubject_Click(object sender, EventArgs e)
        {
            String referenceValue = txActionPdfMergeSubject.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionPdfMergeSubject.Text = referenceValue;
        }

        private void btActionPdfMergeTitle_Click(object sender, EventArgs e)
        {
            String referenceValue = txActionPdfMergeTitle.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionPdfMergeTitle.Text = referenceValue;
        }

        private void btActionWordToHTML_Click(object sender, EventArgs e)
        {
            String referenceValue = txActionWordToHTML.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionWordToHTML.Text = referenceValue;
        }

        private void btActionFileLookupFile_Click(object sender, EventArgs e)
        {
            String referenceValue = txActionFile.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionFile.Text = referenceValue;
        }

        private void cbTriggerType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_displayTaskTriggerItem || _taskTriggerItemView == null) return;

            try
            {
                // The type is set through TypeSet with the combo's text, then the row and the
                // detail page are redrawn.
                _taskTriggerItem.TypeSet(cbTriggerType.Text);
                DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
                // The detail is redrawn after the row, as a new type can change which trigger
                // controls apply.
                DisplayTriggerDetail();
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckTriggerEnabled_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskTriggerItem || _taskTriggerItemView == null) return;

            try
            {
                // The enabled flag is copied straight from the checkbox, and only the row is
                // redrawn.
                _taskTriggerItem.enabled = ckTriggerEnabled.Checked;
                DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void dtTriggerStartDate_ValueChanged(object sender, EventArgs e)
        {
            if (_displayTaskTriggerItem || _taskTriggerItemView == null) return;

            try
            {
                // The start is the day from the date picker plus the time of day from the time
                // picker. For example, a chosen day and 14:30 in the time picker give that day at
                // 14:30.
                _taskTriggerItem.startOn = dtTriggerStartDate.Value.Date + dtTriggerStartTime.Value.TimeOfDay;
                DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void dtTriggerStartTime_ValueChanged(object sender, EventArgs e)
        {
            if (_displayTaskTriggerItem || _taskTriggerItemView == null) return;

            try
            {
                // Either picker rebuilds the full start value from both, so changing only the time
                // keeps the chosen day.
                _taskTriggerItem.startOn = dtTriggerStartDate.Value.Date + dtTriggerStartTime.Value.TimeOfDay;
                DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void dtTriggerExpireDate_ValueChanged(object sender, EventArgs e)
        {
            if (_displayTaskTriggerItem || _taskTriggerItemView == null) return;

            try
            {
                // Expiry handling is shared by both pickers and the checkbox. The enabled flag and
                // the pickers' state always follow the checkbox.
                _taskTriggerItem.expireOnEnabled = ckTriggerExpiresOn.Checked;
                dtTriggerExpireDate.Enabled = ckTriggerExpiresOn.Checked;
                dtTriggerExpireTime.Enabled = ckTriggerExpiresOn.Checked;
                // The expiry value is rebuilt from both pickers even when expiry is off, so the
                // last picked time stays stored.
                _taskTriggerItem.expireOn = dtTriggerExpireDate.Value.Date + dtTriggerExpireTime.Value.TimeOfDay;
                DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void dtTriggerExpireTime_ValueChanged(object sender, EventArgs e)
        {
            if (_displayTaskTriggerItem || _taskTriggerItemView == null) return;

            try
            {
                // The time picker rebuilds the full expiry from the date and time pickers, like
                // the date picker.
                _taskTriggerItem.expireOnEnabled = ckTriggerExpiresOn.Checked;
                dtTriggerExpireDate.Enabled = ckTriggerExpiresOn.Checked;
                dtTriggerExpireTime.Enabled = ckTriggerExpiresOn.Checked;
                _taskTriggerItem.expireOn = dtTriggerExpireDate.Value.Date + dtTriggerExpireTime.Value.TimeOfDay;
                DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckTriggerExpiresOn_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskTriggerItem || _taskTriggerItemView == null) return;

            try
            {
                // Checking expiry enables both pickers and stores the flag together with the
                // pickers' current combined value.
                _taskTriggerItem.expireOnEnabled = ckTriggerExpiresOn.Checked;
                dtTriggerExpireDate.Enabled = ckTriggerExpiresOn.Checked;
                dtTriggerExpireTime.Enabled = ckTriggerExpiresOn.Checked;
                _taskTriggerItem.expireOn = dtTriggerExpireDate.Value.Date + dtTriggerExpireTime.Value.TimeOfDay;
                DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void cbTriggerDelayTaskUpTo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_displayTaskTriggerItem || _taskTriggerItemView == null) return;

            try
            {
                // The interval combo is enabled only while its checkbox is checked.
                cbTriggerDelayTaskUpTo.Enabled = ckTriggerDelayTaskUpToEnabled.Checked;
                // With the checkbox off the delay is stored as 0 seconds; otherwise the combo's
                // label is converted by TriggerIntervalConvertLableToSeconds.
                _taskTriggerItem.delayTaskForSeconds = ckTriggerDelayTaskUpToEnabled.Checked ? TriggerIntervalConvertLableToSeconds(cbTriggerDelayTaskUpTo, cbTriggerDelayTaskUpTo.Text) : 0;
                DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckTriggerDelayTaskUpToEnabled_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskTriggerItem || _taskTriggerItemView == null) return;

            try
            {
                // The checkbox handler repeats the combo's logic, so toggling it stores either 0
                // or the converted current label.
                cbTriggerDelayTaskUpTo.Enabled = ckTriggerDelayTaskUpToEnabled.Checked;
                _taskTriggerItem.delayTaskForSeconds = ckTriggerDelayTaskUpToEnabled.Checked ? TriggerIntervalConvertLableToSeconds(cbTriggerDelayTaskUpTo, cbTriggerDelayTaskUpTo.Text) : 0;
                DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void cbTriggerStopTaskIfLongerThan_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_displayTaskTriggerItem || _taskTriggerItemView == null) return;

            try
            {
                // The stop-after limit follows the same rule: 0 seconds when off, else the
                // converted label.
                cbTriggerStopTaskIfLongerThan.Enabled = ckTriggerStopTaskIfLongerThanEnabled.Checked;
                _taskTriggerItem.stopTaskIfLongerThanSeconds = ckTriggerStopTaskIfLongerThanEnabled.Checked ? TriggerIntervalConvertLableToSeconds(cbTriggerStopTaskIfLongerThan, cbTriggerStopTaskIfLongerThan.Text) : 0;
                DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckTriggerStopTaskIfLongerThanEnabled_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskTriggerItem || _taskTriggerItemView == null) return;

            try
            {
                cbTriggerStopTaskIfLongerThan.Enabled = ckTriggerStopTaskIfLongerThanEnabled.Checked;
                // Toggling the stop checkbox recomputes the stored seconds from the combo's
                // current label.
                _taskTriggerItem.stopTaskIfLongerThanSeconds = ckTriggerStopTaskIfLongerThanEnabled.Checked ? TriggerIntervalConvertLableToSeconds(cbTriggerStopTaskIfLongerThan, cbTriggerStopTaskIfLongerThan.Text) : 0;
                DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void cbTriggerRepeatTaskEvery_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_displayTaskTriggerItem || _taskTriggerItemView == null) return;

            try
            {
                // The repeat interval follows the same rule: 0 when its checkbox is off.
                cbTriggerRepeatTaskEvery.Enabled = ckTriggerRepeatTaskEveryEnabled.Checked;
                _taskTriggerItem.repeatTaskEverySeconds = ckTriggerRepeatTaskEveryEnabled.Checked ? TriggerIntervalConvertLableToSeconds(cbTriggerRepeatTaskEvery, cbTriggerRepeatTaskEvery.Text) : 0;
                DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void ckTriggerRepeatTaskEveryEnabled_CheckedChanged(object sender, EventArgs e)
        {
            if (_displayTaskTriggerItem || _taskTriggerItemView == null) return;

            try
            {
                cbTriggerRepeatTaskEvery.Enabled = ckTriggerRepeatTaskEveryEnabled.Checked;
                // Toggling repeat recomputes the stored seconds from the combo's current label.
                _taskTriggerItem.repeatTaskEverySeconds = ckTriggerRepeatTaskEveryEnabled.Checked ? TriggerIntervalConvertLableToSeconds(cbTriggerRepeatTaskEvery, cbTriggerRepeatTaskEvery.Text) : 0;
                DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txTriggerDailyRecur_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskTriggerItem || _taskTriggerItemView == null) return;

            try
            {
                // The daily count is the trimmed text converted by Data.ValInt and stored in
                // recurEvery.
                _taskTriggerItem.recurEvery = Data.ValInt(txTriggerDailyRecur.Text.Trim());
                DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txTriggerWeeklyRecur_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskTriggerItem || _taskTriggerItemView == null) return;

            try
            {
                // The weekly box writes the same recurEvery field as the daily box, so whichever
                // box was edited last sets the value.
                _taskTriggerItem.recurEvery = Data.ValInt(txTriggerWeeklyRecur.Text.Trim());
                DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void txTriggerFileChangeFilterExclude_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskTriggerItem || _taskTriggerItemView == null) return;

            try
            {
                // The exclude filter is stored trimmed under "_MonitorFilterExclude".
                _taskTriggerItem.parameters.ValueSet("_MonitorFilterExclude", txTriggerFileChangeFilterExclude.Text.Trim());
                DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void cbTriggerOnEventLog_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_displayTaskTriggerItem || _taskTriggerItemView == null) return;

            try
            {
                // The event log name goes into attributes, trimmed, not into a named parameter.
                _taskTriggerItem.attributes = cbTriggerOnEventLog.Text.Trim();
                DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void cbTriggerOnEventLog_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskTriggerItem || _taskTriggerItemView == null) return;

            try
            {
                // Handling TextChanged as well as SelectedIndexChanged stores a typed log name,
                // not only one picked from the list.
                _taskTriggerItem.attributes = cbTriggerOnEventLog.Text.Trim();
                DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void cbTriggerOnEventSource_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_displayTaskTriggerItem || _taskTriggerItemView == null) return;

            try
            {
                // The event source is stored trimmed under "_EventSource".
                _taskTriggerItem.parameters.ValueSet("_EventSource", cbTriggerOnEventSource.Text.Trim());
                DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void cbTriggerOnEventSource_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskTriggerItem || _taskTriggerItemView == null) return;

            try
            {
                // Typed sources are stored too, through the same call as the picked ones.
                _taskTriggerItem.parameters.ValueSet("_EventSource", cbTriggerOnEventSource.Text.Trim());
                DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void cbTriggerOnEventEventID_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_displayTaskTriggerItem || _taskTriggerItemView == null) return;

            try
            {
                // The event ID is kept as trimmed text under "_EventID" and is not converted to a
                // number here.
                _taskTriggerItem.parameters.ValueSet("_EventID", cbTriggerOnEventEventID.Text.Trim());
                DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void cbTriggerOnEventEventID_TextChanged(object sender, EventArgs e)
        {
            if (_displayTaskTriggerItem || _taskTriggerItemView == null) return;

            try
            {
                // A typed ID is stored on each keystroke, the same way as a picked one.
                _taskTriggerItem.parameters.ValueSet("_EventID", cbTriggerOnEventEventID.Text.Trim());
                DisplayTriggerRow(_taskTriggerItem, _taskTriggerItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Edits the action's query in the query builder; the edited query is kept on the action.
        /// </summary>
        private void ActionQueryEdit()
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;

            try
            {
                // An action with no query opens the builder on a new empty item; if that dialog is
                // cancelled, queryItem stays null.
                galrarix.Query.Command.Item queryItem = _taskActionItem.queryItem ?? new galrarix.Query.Command.Item();
                // The using block disposes the builder after its result is read, including on the
                // early return when the dialog is cancelled.
                using (galrarix.Windows.Query.QueryMain queryMain = new galrarix.Windows.Query.QueryMain(_gateway, _userSessionID, queryItem))
                {
                    // Anything but OK returns before the row is redrawn and leaves the action's
                    // query unchanged.
                    if (queryMain.ShowDialog() != DialogResult.OK) return;
                    // The action takes the dialog's _queryItem after OK.
                    _taskActionItem.queryItem = queryMain._queryItem;
                }
                // The row is redrawn only after an accepted edit.
                DisplayActionRow(_taskActionItem, _taskActionItemView);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        private void btActionQueryQueryBilder_Click(object sender, EventArgs e)
        {
            // The query page's builder button and the writeback query button both open the same
            // editor on the action's one queryItem.
            ActionQueryEdit();
        }

        private void btActionWritebackSourceQuery_Click(object sender, EventArgs e)
        {
            // The writeback query source shares the action's queryItem with the query action.
            ActionQueryEdit();
        }

        private void btActionTaskLookup_Click(object sender, EventArgs e)
        {
            String referenceValue = txActionTaskCode.Text;
            // The task-code lookup is the only one here that passes true as ReferenceValueLookup's
            // first argument; the box is updated only when the lookup returns true.
            if (ReferenceValueLookup(true, ref referenceValue))
                txActionTaskCode.Text = referenceValue;
        }

        private void btActionSellarenlisedQueryLookup_Click(object sender, EventArgs e)
        {
            String referenceValue = txActionSellarenlisedQueryTableCode.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionSellarenlisedQueryTableCode.Text = referenceValue;
        }

        private void btActionPublisherReportLookup_Click(object sender, EventArgs e)
        {
            String referenceValue = txActionPublisherReportCode.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionPublisherReportCode.Text = referenceValue;
        }

        private void txActionPublisherLookup_Click(object sender, EventArgs e)
        {
            // Clicking the report box runs the same lookup as its button.
            btActionPublisherReportLookup_Click(sender, e);
        }

        private void btActionPublisherReportRefLookupExcel_Click(object sender, EventArgs e)
        {
            String referenceValue = txActionPublisherSaveAsExcel.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionPublisherSaveAsExcel.Text = referenceValue;
        }

        private void btActionPublisherReportRefLookupHTML_Click(object sender, EventArgs e)
        {
            String referenceValue = txActionPublisherSaveAsHTML.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionPublisherSaveAsHTML.Text = referenceValue;
        }

        private void btActionPublisherReportRefLookupImage_Click(object sender, EventArgs e)
        {
            String referenceValue = txActionPublisherSaveAsCSV.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionPublisherSaveAsCSV.Text = referenceValue;
        }

        private void btActionPublisherReportRefLookupPDF_Click(object sender, EventArgs e)
        {
            String referenceValue = txActionPublisherSaveAsPDF.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionPublisherSaveAsPDF.Text = referenceValue;
        }

        private void btActionPublisherReportRefLookupWord_Click(object sender, EventArgs e)
        {
            String referenceValue = txActionPublisherSaveAsWord.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionPublisherSaveAsWord.Text = referenceValue;
        }

        private void btActionWordLookup_Click(object sender, EventArgs e)
        {
            String referenceValue = txActionWordFile.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionWordFile.Text = referenceValue;
        }

        private void btActionWordLookup2_Click(object sender, EventArgs e)
        {
            // The second Word lookup button runs the first one's handler, so both fill
            // txActionWordFile.
            btActionWordLookup_Click(sender, e);
        }

        private void btActionWritebackLookup_Click(object sender, EventArgs e)
        {
            String referenceValue = txActionWritebackFile.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionWritebackFile.Text = referenceValue;
        }

        private void btActionWritebackLookup2_Click(object sender, EventArgs e)
        {
            // The second writeback lookup button fills the same file box as the first.
            btActionWritebackLookup_Click(sender, e);
        }

        private void btActionWritebackTableFieldsLookup_Click(object sender, EventArgs e)
        {
            String referenceValue = txActionWritebackTableCode.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionWritebackTableCode.Text = referenceValue;
        }

        private void btActionMsTeamsMesTemplateDesigner_Click(object sender, EventArgs e)
        {
            String referenceValue = txActionMsTeamsMesContent.Text;
            if (ReferenceValueLookup(false, ref referenceValue))
                txActionMsTeamsMesContent.Text = referenceValue;
        }

        private void prActionConnection_Leave(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;
            // Leaving the connection control redraws the action row, so its columns catch up with
            // any change made there.
            DisplayActionRow(_taskActionItem, _taskActionItemView);
        }

        private void txActionJavaScriptScriptHighlight_Leave(object sender, EventArgs e)
        {
            if (_displayTaskActionItem || _taskActionItemView == null) return;
            // Leaving the script box redraws the action row in the same way.
            DisplayActionRow(_taskActionItem, _taskActionItemView);
        }

    }
}
