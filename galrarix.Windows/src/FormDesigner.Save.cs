/*
 * Saves the form definition being edited in the designer, and adds or copies fields in its field
 * list. SaveData checks the form code and the field ids and codes, asks the user before a change
 * to the unique-field set or an unresolved read-only condition, copies the dialog's control values
 * into the shared _formItem, and passes it to the gateway's Commit. The Apply and Save buttons
 * both call SaveData, but only Save closes the dialog. After a successful commit the *Original
 * values are reset to the saved state, so the next save compares against it. The side-panel
 * handlers keep field order numbers contiguous, reseed new ids until none collide, then redisplay
 * the list with the new field selected.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace galrarix.Windows
{
    public partial class FormDesigner: Form
    {
        /// <summary>
        /// Every early return below still passes through the finally block, which restores the
        /// cursor and the buttons. With applyMode true the dialog stays open after a successful
        /// commit; with false it closes with DialogResult.OK.
        /// </summary>
        private void SaveData(bool applyMode)
        {
            try
            {
                // The action buttons are disabled so they cannot be clicked again while the save
                // runs. DoEvents lets the disabled state paint before the long work starts.
                btSave.Enabled = false;
                btApply.Enabled = false;
                btQueryBuilder.Enabled = false;
                btView.Enabled = false;
                btGrid.Enabled = false;
                Application.DoEvents();
                // A null field list is replaced by an empty one so the duplicate scan and later
                // loops can enumerate it without a null check.
                if (_formItem.fields == null) { _formItem.fields = new List<galrarix.FormDesigner.FieldItem>(); }
                // The form code is the one required value; a blank or whitespace-only code stops
                // the save before anything is changed.
                if (txFormCode.Text.Trim().Length == 0)
                {
                    MessageBox.Show(LanguageTextGet("DataValueCannotBeLeftBlank", lbFormCode.Text), LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // A new form gets its id seeded here, before any comparison or commit relies on
                // it.
                if (_formItem.id.Length == 0) { _formItem.IdUniqueSeed(); }

                _formItem.FieldOrderSet();
                // lxFieldCodes and lxCodeList collect every id and code seen so far as upper-cased
                // "[X]" tokens, so a later Contains test finds repeats regardless of case. For
                // example, ids "f1" then "F1" leave "[F1]" in the list, and the second one is
                // added to lxDupIds.
                string lxDupIds = "";
                string lxDupCodes = "";
                string lxResponse;
                string lxFieldCodes = "";
                string lxCodeList = "";
                bool lbRebuildFieldUnique = false;
                foreach (galrarix.FormDesigner.FieldItem fieldChk in _formItem.fields)
                {
                    // Empty ids and empty codes are skipped, so several fields with no code are
                    // never reported as duplicates.
                    if (fieldChk.id.Length > 0)
                    {
                        if (lxFieldCodes.Contains("[" + fieldChk.id.ToString().ToUpper() + "]"))
                        {
                            if (lxDupIds.Length > 0) { lxDupIds += ","; }
                            lxDupIds += fieldChk.id;
                        }
                        lxFieldCodes += "[" + fieldChk.id.ToUpper() + "]";
                    }
                    if (fieldChk.code.Length > 0)
                    {
                        if (lxCodeList.Contains("[" + fieldChk.code.ToString().ToUpper() + "]"))
                        {
                            if (lxDupCodes.Length > 0) { lxDupCodes += ","; }
                            lxDupCodes += fieldChk.code;
                        }
                        lxCodeList += "[" + fieldChk.code.ToUpper() + "]";
                    }
                }
                // Duplicate ids are reported before duplicate codes; each message lists the
                // repeated values separated by commas, and the save stops.
                if (lxDupIds.Length > 0)
                {
                    MessageBox.Show("There are some duplicate field ids.\r\nPlease rename them so that they are unique.\r\n\r\n" + lxDupIds, LanguageTextGet("Id"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                if (lxDupCodes.Length > 0)
                {
                    MessageBox.Show("There are some duplicate field codes.\r\nPlease rename them so that they are unique.\r\n\r\n" + lxDupCodes, LanguageTextGet("FieldCode"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                lbRebuildFieldUnique = false;
                // The unique-field list is compared case-insensitively with the one captured when
                // the form was loaded or last saved. A difference needs confirmation and sets the
                // flag that adds "[KeyRebuild]" to the commit command.
                if (!_uniqueFieldListOriginal.Equals(UniqueFieldListGet(), StringComparison.OrdinalIgnoreCase))
                {
                    if (MessageBox.Show(LanguageTextGet("FieldUniqueChanged") + "\r\n" + LanguageTextGet("DataAutoAdjust") + "\r\n\r\n" + LanguageTextGet("ConfirmContinue"), LanguageTextGet("IsUnique") + ":  " + _uniqueFieldListOriginal, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK) { return; }
                    lbRebuildFieldUnique = true;
                }
                // The form code is passed through CodeGroomForInvalidChars, so the stored code can
                // differ from what the user typed.
                _formItem.code = galrarix.Library.Strings.CodeGroomForInvalidChars(txFormCode.Text.Trim());
                _formItem.title = txFormTitle.Text.Trim();
                _formItem.description = txFormDescription.Text.Trim();
                _formItem.comments = txFormComments.Text.Trim();
                _formItem.author = txFormAuthor.Text.Trim();
                _formItem.reference1 = txFormReference.Text.Trim();
                _formItem.reference2 = txFormReference2.Text.Trim();
                _formItem.navigateButtonsShow = ckFormNavigationButtonsShow.Checked;
                _formItem.dependencyOrder = galrarix.Library.Data.ValInt(spFormDependencyOrder.Value);
                _formItem.enabled = ckEnabled.Checked;
                _formItem.group = cbFormGroup.Text.Trim();
                _formItem.category = cbFormCategory.Text.Trim();
                _formItem.attr.styleMandatory = cbFormMandatoryStyle.Text.Trim().ToUpper();
                _formItem.attr.styleAlignment = cbFormAlignment.Text.Trim().ToUpper();
                _formItem.attr.submitCaption = txFormSubmitCaption.Text.Trim();
                _formItem.attr.submitMessage = txFormSubmitMessage.Text.Trim();
                _formItem.attr.urlRedirect = txFormRedirectURL.Text.Trim();
                _formItem.attr.urlLinkCaption = txFormLinkCaption.Text.Trim();
                _formItem.attr.urlLink = txFormLinkUrl.Text.Trim();
                // Header, footer, inheritance and URL parameter text is only TrimEnd-ed, so
                // leading whitespace or indentation the user typed is kept.
                _formItem.attr.header = txFormHeader.Text.TrimEnd();
                _formItem.attr.footer = txFormFooter.Text.TrimEnd();
                _formItem.attr.inheritPublisher = txFormInheritPublishedReportStyling.Text.TrimEnd();
                _formItem.attr.urlParameters = txFormUrlParameters.Text.TrimEnd();

                _formItem.attr.titleShow = ckFormShowTitle.Checked;
                _formItem.attr.descriptionShow = ckFormShowDescription.Checked;
                // Title alignment maps combo positions 1, 2 and 3 to "center", "left" and "right";
                // position 0 or no selection stores an empty string.
                if (cbFormTitleAlign.SelectedIndex == 1) { _formItem.attr.titleAlignment = "center"; }
                else if (cbFormTitleAlign.SelectedIndex == 2) { _formItem.attr.titleAlignment = "left"; }
                else if (cbFormTitleAlign.SelectedIndex == 3) { _formItem.attr.titleAlignment = "right"; }
                else { _formItem.attr.titleAlignment = ""; }
                // Border positions map out of order: 0→0, 1→-1, 2→1, 3→2, 4→-2, and anything else
                // (including no selection) → 0.
                if (cbFormBorders.SelectedIndex == 0) { _formItem.attr.bordersShow = 0; }
                else if (cbFormBorders.SelectedIndex == 2) { _formItem.attr.bordersShow = 1; }
                else if (cbFormBorders.SelectedIndex == 1) { _formItem.attr.bordersShow = -1; }
                else if (cbFormBorders.SelectedIndex == 3) { _formItem.attr.bordersShow = 2; }
                else if (cbFormBorders.SelectedIndex == 4) { _formItem.attr.bordersShow = -2; }
                else { _formItem.attr.bordersShow = 0; }

                // Each font size is reset to 0 first and is only set when its box is checked and
                // the spinner is at least 5. For example, checked with 4 stores 0.
                _formItem.attr.fontSizeDefault = 0;
                if (ckFormFontSizeDefault.Checked && spFormFontSizeDefault.Value >= 5)
                {
                    _formItem.attr.fontSizeDefault = galrarix.Library.Data.ValDouble(spFormFontSizeDefault.Value);
                }

                // Unlike the font sizes, formHeight is not reset here, so when the box is
                // unchecked it keeps whatever value _formItem already held.
                if (ckFormDefaultHeight.Checked && spFormDefaultHeight.Value >= 0)
                {
                    _formItem.attr.formHeight = galrarix.Library.Data.ValInt(spFormDefaultHeight.Value);
                }

                _formItem.attr.titleFontSize = 0;
                if (ckFormTitleFontSize.Checked && spFormTitleFontSize.Value >= 5)
                {
                    _formItem.attr.titleFontSize = galrarix.Library.Data.ValDouble(spFormTitleFontSize.Value);
                }

                _formItem.attr.descriptionFontSize = 0;
                if (ckFormDescFontSize.Checked && spFormDescFontSize.Value >= 5)
                {
                    _formItem.attr.descriptionFontSize = galrarix.Library.Data.ValDouble(spFormDescFontSize.Value);
                }
                _formItem.workflow.range.slotsFrom = galrarix.Library.Data.ValInt(spFormWorkflowRangeFrom.Value);
                _formItem.workflow.range.slotsTo = galrarix.Library.Data.ValInt(spFormWorkflowRangeTo.Value);
                _formItem.workflow.pending.enable = ckFormSubmissionPendingEnabled.Checked;
                _formItem.workflow.pending.days1 = (double)spFormWorkflowPendingSoon.Value;
                _formItem.workflow.pending.days2 = (double)spFormWorkflowPendingDue.Value;
                _formItem.workflow.pending.days3 = (double)spFormWorkflowPendingOverdue.Value;
                _formItem.workflow.pending.days4 = (double)spFormWorkflowPendingLate.Value;
                _formItem.workflow.pending.days5 = (double)spFormWorkflowPendingExpired.Value;
                _formItem.workflow.finalise.enable = ckFormSubmissionFinalizationEnabled.Checked;
                _formItem.workflow.finalise.days1 = (double)spFormWorkflowFinalSoon.Value;
                _formItem.workflow.finalise.days2 = (double)spFormWorkflowFinalDue.Value;
                _formItem.workflow.finalise.days3 = (double)spFormWorkflowFinalOverdue.Value;
                _formItem.workflow.finalise.days4 = (double)spFormWorkflowFinalLate.Value;
                _formItem.workflow.finalise.days5 = (double)spFormWorkflowFinalExpired.Value;
                // Spaces are stripped and "|" becomes ",". For example, "Done | Closed" is stored
                // as "Done,Closed".
                _formItem.workflow.finalise.statusList = txFormWorkflowFinalStatusList.Text.Trim().Replace(" ", "").Replace("|", ",");
                _formItem.workflow.submitPreventFutureDates = ckFormWorkflowPreventFutureDates.Checked;
                _formItem.workflow.allowIncomplete = ckFormWorkflowAllowIncomplete.Checked;
                _formItem.workflow.allowAdjustments = ckFormWorkflowAllowAdjustments.Checked;
                // approvalOptions is rebuilt from empty with every token prefixed by a comma, so
                // the string starts with ",". allowSubmit defaults to true and is only cleared in
                // the read-only case below.
                _formItem.workflow.approvalOptions = "";
                _formItem.workflow.allowSubmit = true;
                _formItem.workflow.enable = ckFormWorkflowEnable.Checked;
                // With workflow disabled only ",NONE" is recorded. Otherwise tokens are appended
                // in a fixed order. For example, create unchecked with review and approval 1
                // checked gives ",READONLY,REV,AP1" and allowSubmit false.
                if (!_formItem.workflow.enable)
                {
                    _formItem.workflow.approvalOptions += ",NONE";
                }
                else
                {
                    if (!ckFormWorkflowAllowCreate.Checked)
                    {
                        _formItem.workflow.approvalOptions += ",READONLY";
                        _formItem.workflow.allowSubmit = false;
                    }
                    if (ckFormWorkflowAllowReview.Checked) { _formItem.workflow.approvalOptions += ",REV"; }
                    if (ckFormWorkflowAllowApprova1.Checked) { _formItem.workflow.approvalOptions += ",AP1"; }
                    if (ckFormWorkflowAllowApprova2.Checked) { _formItem.workflow.approvalOptions += ",AP2"; }
                    if (ckFormWorkflowAllowApprova3.Checked) { _formItem.workflow.approvalOptions += ",AP3"; }
                }
                // Each custom label keeps its text, but its show flag is forced false when the
                // matching review or approval option is unchecked.
                _formItem.workflow.labelReview = txFormWorkflowAllowReviewCustomLabel.Text.Trim();
                _formItem.workflow.labelReviewShow = ckFormWorkflowAllowReviewCustomLabelShow.Checked;
                if (!ckFormWorkflowAllowReview.Checked) { _formItem.workflow.labelReviewShow = false; }
                _formItem.workflow.labelApproval1 = txFormWorkflowAllowApproval1CustomLabel.Text.Trim();
                _formItem.workflow.labelApproval1Show = ckFormWorkflowAllowApproval1CustomLabelShow.Checked;
                if (!ckFormWorkflowAllowApprova1.Checked) { _formItem.workflow.labelApproval1Show = false; }
                _formItem.workflow.labelApproval2 = txFormWorkflowAllowApproval2CustomLabel.Text.Trim();
                _formItem.workflow.labelApproval2Show = ckFormWorkflowAllowApproval2CustomLabelShow.Checked;
                if (!ckFormWorkflowAllowApprova2.Checked) { _formItem.workflow.labelApproval2Show = false; }
                _formItem.workflow.labelApproval3 = txFormWorkflowAllowApproval3CustomLabel.Text.Trim();
                _formItem.workflow.labelApproval3Show = ckFormWorkflowAllowApproval3CustomLabelShow.Checked;
                if (!ckFormWorkflowAllowApprova3.Checked) { _formItem.workflow.labelApproval3Show = false; }
                _formItem.workflow.showColor = ckFormWorkflowShowAttrColour.Checked;
                _formItem.workflow.showComments = ckFormWorkflowShowAttrComments.Checked;
                _formItem.workflow.showStatus = ckFormWorkflowShowAttrStatus.Checked;
                _formItem.workflow.showRef1 = ckFormWorkflowShowAttrRef1.Checked;
                _formItem.workflow.showRef2 = ckFormWorkflowShowAttrRef2.Checked;
                if (_formItem.workflow.approvalOptions.StartsWith(",")) { galrarix.Library.Strings.ReplaceFirst(_formItem.workflow.approvalOptions, ",", ""); }
                // Each task list is normalised the same way: spaces removed, ";" turned into ",",
                // one pass collapsing ",," and then ", " as separator. For example, " a; b,,c"
                // becomes "a, b, c". The guard ignores only spaces and commas, so input made of
                // those alone stores "".
                _formItem.workflow.tasksSubmit = "";
                if (txFormWorkflowAllowCreateTasks.Text.Replace(" ", "").Replace(",", "").Length > 0) { _formItem.workflow.tasksSubmit = txFormWorkflowAllowCreateTasks.Text.Replace(" ", "").Replace(";", ",").Replace(",,", ",").Replace(",", ", "); }
                _formItem.workflow.tasksDelete = "";
                if (txFormWorkflowAllowDeleteTasks.Text.Replace(" ", "").Replace(",", "").Length > 0) { _formItem.workflow.tasksDelete = txFormWorkflowAllowDeleteTasks.Text.Replace(" ", "").Replace(";", ",").Replace(",,", ",").Replace(",", ", "); }
                _formItem.workflow.tasksReview = "";
                if (txFormWorkflowAllowReviewTasks.Text.Replace(" ", "").Replace(",", "").Length > 0) { _formItem.workflow.tasksReview = txFormWorkflowAllowReviewTasks.Text.Replace(" ", "").Replace(";", ",").Replace(",,", ",").Replace(",", ", "); }
                _formItem.workflow.tasksApproval1 = "";
                if (txFormWorkflowAllowApproval1Tasks.Text.Replace(" ", "").Replace(",", "").Length > 0) { _formItem.workflow.tasksApproval1 = txFormWorkflowAllowApproval1Tasks.Text.Replace(" ", "").Replace(";", ",").Replace(",,", ",").Replace(",", ", "); }
                _formItem.workflow.tasksApproval2 = "";
                if (txFormWorkflowAllowApproval2Tasks.Text.Replace(" ", "").Replace(",", "").Length > 0) { _formItem.workflow.tasksApproval2 = txFormWorkflowAllowApproval2Tasks.Text.Replace(" ", "").Replace(";", ",").Replace(",,", ",").Replace(",", ", "); }
                _formItem.workflow.tasksApproval3 = "";
                if (txFormWorkflowAllowApproval3Tasks.Text.Replace(" ", "").Replace(",", "").Length > 0) { _formItem.workflow.tasksApproval3 = txFormWorkflowAllowApproval3Tasks.Text.Replace(" ", "").Replace(";", ",").Replace(",,", ",").Replace(",", ", "); }

                // Schedule values are reset first, so a mode that does not set a value leaves the
                // default. The per-day record limit is applied in every mode, but limitOneOnly is
                // only taken from its checkbox in NONE mode.
                _formItem.schedule.mode = "NONE";
                _formItem.schedule.settings = "";
                _formItem.schedule.limitOneOnly = false;
                _formItem.schedule.limitRecordsPerDay = 0;
                if (ckFormScheduleLimitRecordsPerDay.Checked)
                {
                    _formItem.schedule.limitRecordsPerDay = galrarix.Library.Data.ValInt(spFormScheduleLimitRecordsPerDay.Value);
                }
                if (opFormScheduleModeNone.Checked)
                {
                    _formItem.schedule.mode = "NONE";
                    _formItem.schedule.limitOneOnly = ckFormSchedulerAllowOnlyOneRecord.Checked;
                }
                else if (opFormScheduleModeScheduled.Checked)
                {
                    // Unless Everyday is checked, settings is a concatenation of tokens with no
                    // separators, in the fixed order N, W, D, L, M. For example, checking the
                    // "first" occurrence, Monday, Month1 and Month7 gives "N1W2M01M07"; checking
                    // nothing gives "".
                    _formItem.schedule.mode = "SCHEDULE";
                    if (ckFormScheduleEveryday.Checked)
                    {
                        _formItem.schedule.settings = "EVERYDAY";
                    }
                    else
                    {
                        string lxSettings = "";
                        if (ckFormScheduleOnFirst.Checked) { lxSettings += "N1"; }
                        if (ckFormScheduleOnSecond.Checked) { lxSettings += "N2"; }
                        if (ckFormScheduleOnThird.Checked) { lxSettings += "N3"; }
                        if (ckFormScheduleOnFourth.Checked) { lxSettings += "N4"; }
                        if (ckFormScheduleOnLast.Checked) { lxSettings += "N5"; }
                        if (ckFormScheduleDaySun.Checked) { lxSettings += "W1"; }
                        if (ckFormScheduleDayMon.Checked) { lxSettings += "W2"; }
                        if (ckFormScheduleDayTue.Checked) { lxSettings += "W3"; }
                        if (ckFormScheduleDayWed.Checked) { lxSettings += "W4"; }
                        if (ckFormScheduleDayThu.Checked) { lxSettings += "W5"; }
                        if (ckFormScheduleDayFri.Checked) { lxSettings += "W6"; }
                        if (ckFormScheduleDaySat.Checked) { lxSettings += "W7"; }
                        if (ckFormScheduleDay1.Checked) { lxSettings += "D01"; }
                        if (ckFormScheduleDay2.Checked) { lxSettings += "D02"; }
                        if (ckFormScheduleDay3.Checked) { lxSettings += "D03"; }
                        if (ckFormScheduleDay4.Checked) { lxSettings += "D04"; }
                        if (ckFormScheduleDay5.Checked) { lxSettings += "D05"; }
                        if (ckFormScheduleDay6.Checked) { lxSettings += "D06"; }
                        if (ckFormScheduleDay7.Checked) { lxSettings += "D07"; }
                        if (ckFormScheduleDay8.Checked) { lxSettings += "D08"; }
                        if (ckFormScheduleDay9.Checked) { lxSettings += "D09"; }
                        if (ckFormScheduleDay10.Checked) { lxSettings += "D10"; }
                        if (ckFormScheduleDay11.Checked) { lxSettings += "D11"; }
                        if (ckFormScheduleDay12.Checked) { lxSettings += "D12"; }
                        if (ckFormScheduleDay13.Checked) { lxSettings += "D13"; }
                        if (ckFormScheduleDay14.Checked) { lxSettings += "D14"; }
                        if (ckFormScheduleDay15.Checked) { lxSettings += "D15"; }
                        if (ckFormScheduleDay16.Checked) { lxSettings += "D16"; }
                        if (ckFormScheduleDay17.Checked) { lxSettings += "D17"; }
                        if (ckFormScheduleDay18.Checked) { lxSettings += "D18"; }
                        if (ckFormScheduleDay19.Checked) { lxSettings += "D19"; }
                        if (ckFormScheduleDay20.Checked) { lxSettings += "D20"; }
                        if (ckFormScheduleDay21.Checked) { lxSettings += "D21"; }
                        if (ckFormScheduleDay22.Checked) { lxSettings += "D22"; }
                        if (ckFormScheduleDay23.Checked) { lxSettings += "D23"; }
                        if (ckFormScheduleDay24.Checked) { lxSettings += "D24"; }
                        if (ckFormScheduleDay25.Checked) { lxSettings += "D25"; }
                        if (ckFormScheduleDay26.Checked) { lxSettings += "D26"; }
                        if (ckFormScheduleDay27.Checked) { lxSettings += "D27"; }
                        if (ckFormScheduleDay28.Checked) { lxSettings += "D28"; }
                        if (ckFormScheduleDay29.Checked) { lxSettings += "D29"; }
                        if (ckFormScheduleDay30.Checked) { lxSettings += "D30"; }
                        if (ckFormScheduleDay31.Checked) { lxSettings += "D31"; }
                        if (ckFormScheduleDayLast.Checked) { lxSettings += "L"; }
                        if (ckFormScheduleMonth1.Checked) { lxSettings += "M01"; }
                        if (ckFormScheduleMonth2.Checked) { lxSettings += "M02"; }
                        if (ckFormScheduleMonth3.Checked) { lxSettings += "M03"; }
                        if (ckFormScheduleMonth4.Checked) { lxSettings += "M04"; }
                        if (ckFormScheduleMonth5.Checked) { lxSettings += "M05"; }
                        if (ckFormScheduleMonth6.Checked) { lxSettings += "M06"; }
                        if (ckFormScheduleMonth7.Checked) { lxSettings += "M07"; }
                        if (ckFormScheduleMonth8.Checked) { lxSettings += "M08"; }
                        if (ckFormScheduleMonth9.Checked) { lxSettings += "M09"; }
                        if (ckFormScheduleMonth10.Checked) { lxSettings += "M10"; }
                        if (ckFormScheduleMonth11.Checked) { lxSettings += "M11"; }
                        if (ckFormScheduleMonth12.Checked) { lxSettings += "M12"; }
                        _formItem.schedule.settings = lxSettings;
                    }
                }
                else if (opFormScheduleModeCustom.Checked && lvFormScheduleCustomDatesList.Items.Count > 0)
                {
                    _formItem.schedule.mode = "CUSTOM";
                    string lxCustomDates = "";
                    foreach (ListViewItem lxItem in lvFormScheduleCustomDatesList.Items)
                    {
                        string lxDate = galrarix.Library.Strings.FormatObject(lxItem.Tag);
                        if (galrarix.Library.Data.IsDate(lxDate))
                        {
                            if (lxCustomDates.Length > 0) { lxCustomDates += ", "; }
                            lxCustomDates += lxDate;
                        }
                    }
                    if (lxCustomDates.Length > 0) { _formItem.schedule.settings = "CUSTOM: " + lxCustomDates; }

                }
                // Labels are only parsed when the text is not blank after GroomWhiteSpace and
                // contains at least one "=".
                _formItem.schedule.dateLabels = "";
                if (galrarix.Library.Strings.GroomWhiteSpace(txFormScheduleDateLablesList.Text).Length > 0 && txFormScheduleDateLablesList.Text.Contains("="))
                {
                    // Carriage returns become line feeds and three passes collapse runs of blank
                    // lines before splitting. Lines without "=" are skipped later in any case.
                    foreach (string lxNote in txFormScheduleDateLablesList.Text.Trim().Replace("\r", "\n").Replace("\n\n", "\n").Replace("\n\n", "\n").Replace("\n\n", "\n").Split('\n'))
                    {
                        string lxLine = lxNote.Trim();
                        if (lxLine.Length == 0 || !lxLine.Contains("=")) { continue; }
                        // The label is up to 100 characters after the first "=", trimmed, with
                        // square brackets removed. The part before "=" must parse as a date. For
                        // example, "<date>=[Holiday]" is stored as "<yyyy-MM-dd>=Holiday" followed
                        // by a line feed. Lines whose date does not parse are dropped without a
                        // message.
                        string lxTitle = galrarix.Library.Strings.MidZ(lxLine, lxLine.IndexOf("=") + 1, 100).Trim().Replace("[", "").Replace("]", "");
                        lxLine = galrarix.Library.Strings.MidZ(lxLine, 0, lxLine.IndexOf("="));
                        if (galrarix.Library.Data.IsDate(lxLine)) { _formItem.schedule.dateLabels += galrarix.Library.Data.ValDate(lxLine).ToString("yyyy-MM-dd") + "=" + lxTitle + "\n"; }
                    }
                }
                // The version numbers come from free text through ValInt rather than from
                // spinners.
                _formItem.version.major = galrarix.Library.Data.ValInt(txVersionMajor.Text);
                _formItem.version.minor = galrarix.Library.Data.ValInt(txVersionMinor.Text);
                _formItem.version.build = galrarix.Library.Data.ValInt(txVersionRev.Text);

                // The modifier and the UTC timestamp are written before the commit, so they are
                // already on _formItem even if Commit later fails.
                _formItem.modifiedBy = _userCode;
                _formItem.version.lastModified = DateTime.UtcNow;

                _formItem.security.ownerLocked = "";
                if (ckFormOwnerLock.Checked)
                {
                    _formItem.security.ownerLocked = _userCode;
                }
                _formItem.security.allowEdit = ckFormSecurityAllowEdit.Checked;
                _formItem.security.allowDelete = ckFormSecurityAllowDelete.Checked;
                _formItem.security.allowPublic = ckFormSecurityAllowPublicSubmissions.Checked;
                _formItem.security.recReadOnly = ckFormSecurityReadOnlyCondition.Checked;
                _formItem.security.recReadOnlyCond = txFormSecurityReadOnlyCondition.Text;
                // The read-only condition is checked only when it is enabled and contains "{/".
                // Each "{/...}" block's inner name must match a field id or caption exactly
                // (case-sensitive). Unmatched blocks are listed, and the user can continue or
                // cancel.
                if (_formItem.security.recReadOnly && _formItem.security.recReadOnlyCond.Contains("{/"))
                {
                    string lxP1 = _formItem.security.recReadOnlyCond;
                    string lxP2;
                    string lxP3;
                    string lxErrors = "";
                    // The loop runs for i = 1 to 9, so at most nine blocks are checked. Each found
                    // block is removed from the working copy so the next FindBlock call reaches
                    // the following block. Replace removes every identical copy of a block at
                    // once, so a block repeated in the condition is checked only once.
                    for (int i = 1; i < 10; i++)
                    {
                        if (!galrarix.Library.Strings.FindBlock("{/", "}", ref lxP1, out lxP3, out lxP2)) { break; }
                        lxP1 = lxP1.Replace(lxP3, "");
                        bool lbFound = false;
                        foreach (galrarix.FormDesigner.FieldItem field in _formItem.fields)
                        {
                            if (field.id.Equals(lxP2) || field.caption.Equals(lxP2))
                            {
                                lbFound = true; break;
                            }
                        }
                        if (!lbFound)
                        {
                            if (lxErrors.Length > 0) { lxErrors += ", "; }
                            lxErrors += lxP3;
                        }
                    }
                    if (lxErrors.Length > 0 && MessageBox.Show(LanguageTextGet("DataInvalid") + ": " + lxErrors + "\r\n\r\n" + LanguageTextGet("ConfirmContinue"), ckFormSecurityReadOnlyCondition.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK) { return; }
                }
                // Start and expiry times are stored in UTC when checked, and as DateTime.MinValue
                // when unchecked.
                if (ckFormSecurityExpiresOn.Checked) { try { _formItem.schedule.expiresOn = dtFormSecurityExpiresOn.Value.ToUniversalTime(); } catch { } } else { _formItem.schedule.expiresOn = DateTime.MinValue; }
                if (ckFormSecurityStartsOn.Checked) { try { _formItem.schedule.startsOn = dtFormSecurityStartsOn.Value.ToUniversalTime(); } catch { } } else { _formItem.schedule.startsOn = DateTime.MinValue; }
                // The field order is normalised again right before the commit.
                _formItem.FieldOrderSet();

                _formItem.report.drill1.title = txFormCustomReportTitle1.Text.Trim();
                _formItem.report.drill1.url = cbFormCustomReportUrl1.Text.Trim();
                _formItem.report.drill2.title = txFormCustomReportTitle2.Text.Trim();
                _formItem.report.drill2.url = cbFormCustomReportUrl2.Text.Trim();
                _formItem.report.drill3.title = txFormCustomReportTitle3.Text.Trim();
                _formItem.report.drill3.url = cbFormCustomReportUrl3.Text.Trim();

                // A reportPack whose four parts (publisher, dashPage, reportingRows, scheduler)
                // are all null is dropped entirely, so an empty pack is not sent.
                if (_formItem.reportPack != null && _formItem.reportPack.publisher == null && _formItem.reportPack.dashPage == null && _formItem.reportPack.reportingRows == null && _formItem.reportPack.scheduler == null) { _formItem.reportPack = null; }

                string lxListCmd = "";
                if (lbRebuildFieldUnique) { lxListCmd += "[KeyRebuild]"; }
                // The refresh hint is placed 3 pixels above btView and left-aligned with it.
                // DoEvents shows it before the commit blocks the UI thread.
                this.Cursor = Cursors.WaitCursor;
                lbRefreshHint.Visible = true;
                lbRefreshHint.Top = btView.Top - (lbRefreshHint.Height + 3);
                lbRefreshHint.Left = btView.Left;
                Application.DoEvents();
                // Commit receives the session, service code, the whole form item and the command
                // string; on failure its response text is shown to the user.
                if (!_gateway.formDesigner.Commit(_userSessionID, _serviceCode, _formItem, lxListCmd, out lxResponse))
                {
                    lbRefreshHint.Visible = false;
                    this.Cursor = Cursors.Default;
                    MessageBox.Show("Failed to update Form Designer \r\n\r\n" + lxResponse, LanguageTextGet("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // After a failed commit that requested a key rebuild, clearing the stored list
                    // makes the next save see a difference and ask again, unless the current
                    // unique list is itself empty.
                    if (lbRebuildFieldUnique) { _uniqueFieldListOriginal = ""; }
                    return;
                }
                // Only after a successful commit are the original id, the unique-field list and
                // each field's idOriginal reset to the committed values. Later saves then compare
                // against this state instead of the one captured at load.
                timer1.Start();
                _saveDone = true;
                _idOriginal = _formItem.id; _formItem.idOriginal = _formItem.id;
                _uniqueFieldListOriginal = UniqueFieldListGet();
                foreach (galrarix.FormDesigner.FieldItem item in _formItem.fields) { item.idOriginal = item.id; }
                DisplayVersion();
                if (!applyMode) { DialogResult = DialogResult.OK; Close(); }
            }
            catch (Exception ex)
            {
                // Any exception is logged and shown with the class and method name; the finally
                // block still re-enables the buttons.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                // This runs on every exit path, including the validation returns and the failed
                // commit, so the buttons are always re-enabled and the cursor restored.
                this.Cursor = Cursors.Default;
                btSave.Enabled = true;
                btApply.Enabled = true;
                btQueryBuilder.Enabled = true;
                btView.Enabled = true;
                btGrid.Enabled = true;
                Application.DoEvents();
            }
        }
        /// <summary>
        /// Apply keeps the designer open after a successful save.
        /// </summary>
        private void btApply_Click(object sender, EventArgs e) { SaveData(true); }
        /// <summary>
        /// Save closes the designer with OK when SaveData succeeds. A failed save leaves the dialog
        /// open because SaveData returns without closing.
        /// </summary>
        private void btSave_Click(object sender, EventArgs e)
        {
            try { SaveData(false); }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        /// <summary>
        /// When a field is selected, the new field takes its order number and every field beyond it
        /// moves up one. For example, with the selected field at order 3 of 5, orders 4 and 5
        /// become 5 and 6, and the new field gets 3, so it lands beside the selected field after
        /// Sort and FieldOrderSet. With no selection, the fields are renumbered 1..n and the new
        /// field gets n+1, the last position.
        /// </summary>
        private void btSideNew_Click(object sender, EventArgs e)
        {
            try
            {
                int lxOrder = 0;
                _formItem.FieldOrderSet();
                if (_fieldItem != null)
                {
                    lxOrder = _fieldItem.order;
                    foreach (galrarix.FormDesigner.FieldItem field in _formItem.fields)
                    {
                        if (field.order > lxOrder) { field.order += 1; }
                    }
                }
                else
                {
                    lxOrder = 0;
                    foreach (galrarix.FormDesigner.FieldItem field in _formItem.fields) { lxOrder += 1; field.order = lxOrder; }
                    lxOrder += 1;
                }
                _fieldItem = new galrarix.FormDesigner.FieldItem();
                _fieldItem.order = lxOrder;
                _fieldItem.dataType = "String";
                _fieldItem.attr.isMandatory = false;
                _fieldItem.attr.isNullable = false;
                // The first field of an empty form defaults to a mandatory, unique "Code" field;
                // later fields default to an optional "String".
                if (_formItem.fields.Count == 0)
                {
                    _fieldItem.dataType = "Code"; _fieldItem.attr.isMandatory = true; _fieldItem.attr.isUnique = true;
                }
                // lbUnique is set when a collision is found. The id is then reseeded and the list
                // rescanned, for at most 100 passes, and the loop stops after the first pass with
                // no match.
                for (int i = 0; i < 100; i++)
                {
                    bool lbUnique = false;
                    foreach (galrarix.FormDesigner.FieldItem field in _formItem.fields)
                    {
                        if (field.id.Equals(_fieldItem.id)) { _fieldItem.IdUniqueSeed(); lbUnique = true; }
                    }
                    if (!lbUnique) { break; }
                }
                _fieldItem.caption = LanguageTextGet("ItemCaption") + " " + _fieldItem.id;
                // A string sender starting with ">" supplies the caption, and the caption's prefix
                // picks the type. For example, ">Code" gives caption "Code", type "Code",
                // mandatory and unique; "Active..." gives "YesNo".
                if (sender is string && sender.ToString().StartsWith(">"))
                {
                    _fieldItem.attr.isMandatory = false; _fieldItem.attr.isNullable = false;
                    _fieldItem.caption = sender.ToString().Replace(">", "");
                    if (_fieldItem.caption.StartsWith("Code")) { _fieldItem.dataType = "Code"; _fieldItem.attr.isMandatory = true; _fieldItem.attr.isUnique = true; }
                    else if (_fieldItem.caption.StartsWith("Name")) { _fieldItem.dataType = "String"; }
                    else if (_fieldItem.caption.StartsWith("Active")) { _fieldItem.dataType = "YesNo"; }
                }
                // After adding, the list is sorted and renumbered, and the display is rebuilt with
                // the new field selected by its id.
                _formItem.fields.Add(_fieldItem);
                _formItem.fields.Sort();
                _formItem.FieldOrderSet();
                DisplayFieldsAll(_fieldItem.id);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
        /// <summary>
        /// Copying requires a selected field. The fields are renumbered 1..n first, so the copy's
        /// order n+1 places it last; no Sort is needed because that order is the highest.
        /// </summary>
        private void btSideCopy_Click(object sender, EventArgs e)
        {
            try
            {
                if (_fieldItem == null) { return; }
                int lxOrder = 0;
                foreach (galrarix.FormDesigner.FieldItem field in _formItem.fields) { lxOrder += 1; field.order = lxOrder; }
                // The clone replaces _fieldItem, so the copy becomes the current selection. It
                // gets a suffixed caption and a reseeded id if its id matches any existing field,
                // using the same 100-pass loop as for new fields.
                _fieldItem = _fieldItem.Clone(true);
                _fieldItem.caption += " (" + LanguageTextGet("DataCopy") + ")";
                _fieldItem.order = lxOrder + 1;
                for (int i = 0; i < 100; i++)
                {
                    bool lbUnique = false;
                    foreach (galrarix.FormDesigner.FieldItem field in _formItem.fields)
                    {
                        if (field.id.Equals(_fieldItem.id)) { _fieldItem.IdUniqueSeed(); lbUnique = true; }
                    }
                    if (!lbUnique) { break; }
                }
                _formItem.fields.Add(_fieldItem);
                _formItem.FieldOrderSet();
                DisplayFieldsAll(_fieldItem.id);
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
    }
}
