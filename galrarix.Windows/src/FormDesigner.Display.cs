/*
 * Copies the form definition held in _formItem, plus the user and user-group lists fetched through
 * _gateway, into the designer's controls. DisplayAll is the main entry: it fills the general,
 * styling, security, workflow, report and organisation controls, then calls DisplaySchedule, which
 * passes any CUSTOM date list on to DisplayScheduleCustom. DisplaySecurityRestrictDetails first
 * runs DisplaySecurityUserDetails so that _userGroupList and _userList are loaded, then resolves
 * each restriction entry of _securityGroup against those two lists. DisplayFieldAttrGet builds a
 * one-line text summary of a field's settings from localized labels. DisplayAll and the two
 * security methods catch exceptions and report them through Debug.Log.ShowError instead of passing
 * them to the caller.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using galrarix.Windows.Library;
using galrarix.Types;
using galrarix.Library;
using galrarix.FormDesigner;
using galrarix.Gateway;
using System.Diagnostics;

namespace galrarix.Windows {
    public partial class FormDesigner : System.Windows.Forms.Form {

        #region Display Form
        /// <summary>
        /// Loads every control from _formItem in a single pass inside one try block. A
        /// NumericUpDown raises an exception when given a Value outside its Minimum and Maximum. If
        /// any assignment here fails, the outer catch logs the error and every control after that
        /// point keeps whatever it held before, so the order of the steps decides what is still
        /// shown after a failure.
        /// </summary>
        private void DisplayAll() {
            try {
                // Set before any control value is assigned, so the flag is already true while the
                // assignments below run.
                _displayMode = true;
                // The id is shown with an "FM" prefix, so id 42 appears as "FM42".
                this.txFormId.Text = "FM" + this._formItem.id;
                this.txFormCode.Text = this._formItem.code;
                this.txFormTitle.Text = this._formItem.title;
                this.txFormDescription.Text = this._formItem.description;
                this.txFormComments.Text = this._formItem.comments;
                this.txFormAuthor.Text = this._formItem.author;
                this.txFormReference.Text = this._formItem.reference1;
                this.txFormReference2.Text = this._formItem.reference2;
                this.ckFormNavigationButtonsShow.Checked = this._formItem.navigateButtonsShow;
                // Assigning a NumericUpDown value outside the spinner's range throws, and the
                // outer catch then ends the method.
                this.spFormDependencyOrder.Value = this._formItem.dependencyOrder;
                this.ckEnabled.Checked = _formItem.enabled;

                // An empty mandatory style is shown as the literal choice "None". Any other value
                // goes through Strings.CamelCase so it can match a combo entry.
                if (_formItem.attr.styleMandatory.Length == 0) {
                    this.cbFormMandatoryStyle.Text = "None";
                } else {
                    this.cbFormMandatoryStyle.Text = Strings.CamelCase(_formItem.attr.styleMandatory);
                }

                // Image loading has its own empty catch, so a broken branding image cannot stop
                // the rest of the display. A null image leaves the picture box and its name label
                // as they were.
                try {
                    // Display Branding Images
                    if (_formItem.attr.branding.image1.image != null) {
                        this.pcStylingImage1.SizeMode = PictureBoxSizeMode.Zoom;
                        this.pcStylingImage1.Image = _formItem.attr.branding.image1.image;
                        this.lbStylingImageName1.Text = _formItem.attr.branding.image1.name;
                    }

                    if (_formItem.attr.branding.image2.image != null) {
                        this.pcStylingImage2.SizeMode = PictureBoxSizeMode.Zoom;
                        this.pcStylingImage2.Image = _formItem.attr.branding.image2.image;
                        this.lbStylingImageName2.Text = _formItem.attr.branding.image2.name;
                    }
                } catch { }

                // The theme checkbox only shows whether a theme string is present. Whitespace
                // alone counts as no theme because the value is trimmed first.
                this.ckFormThemeEdit.Checked = _formItem.attr.styleTheme.Trim().Length > 0;
                this.cbFormAlignment.Text = Strings.CamelCase(_formItem.attr.styleAlignment);

                this.txFormSubmitCaption.Text = _formItem.attr.submitCaption;
                this.txFormSubmitMessage.Text = _formItem.attr.submitMessage;
                this.txFormLinkCaption.Text = _formItem.attr.urlLinkCaption;
                this.txFormLinkUrl.Text = _formItem.attr.urlLink;
                this.txFormRedirectURL.Text = _formItem.attr.urlRedirect;
                // Header and footer text is passed through Strings.GroomCrLfForTextBox before
                // display. The single-line link and URL fields above are assigned as stored.
                this.txFormHeader.Text = Strings.GroomCrLfForTextBox(_formItem.attr.header);
                this.txFormFooter.Text = Strings.GroomCrLfForTextBox(_formItem.attr.footer);
                this.txFormInheritPublishedReportStyling.Text = _formItem.attr.inheritPublisher;
                this.txFormUrlParameters.Text = _formItem.attr.urlParameters;
                ckFormShowTitle.Checked = _formItem.attr.titleShow;
                ckFormShowDescription.Checked = _formItem.attr.descriptionShow;

                // Each script button turns PaleGreen when its script text is non-empty and White
                // when it is empty. This is the only sign on this page that a script exists.
                btJsFormLibrary.BackColor = _formItem.attr.jsLibrary.Length > 0 ? System.Drawing.Color.PaleGreen : System.Drawing.Color.White;
                btJsFormSetup.BackColor = _formItem.attr.jsSetup.Length > 0 ? System.Drawing.Color.PaleGreen : System.Drawing.Color.White;
                btJsFormValidate.BackColor = _formItem.attr.jsValidate.Length > 0 ? System.Drawing.Color.PaleGreen : System.Drawing.Color.White;
                btJsFormSubmit.BackColor = _formItem.attr.jsSubmitComplete.Length > 0 ? System.Drawing.Color.PaleGreen : System.Drawing.Color.White;

                // Borders ON/OFF
                if (_formItem.attr.bordersShow == 0) {
                    this.cbFormBorders.SelectedIndex = 0;
                } else if (_formItem.attr.bordersShow == -1) {
                    this.cbFormBorders.SelectedIndex = 1;
                } else if (_formItem.attr.bordersShow == 1) {
                    this.cbFormBorders.SelectedIndex = 2;
                } else if (_formItem.attr.bordersShow == 2) {
                    this.cbFormBorders.SelectedIndex = 3;
                } else if (_formItem.attr.bordersShow == -2) {
                    this.cbFormBorders.SelectedIndex = 4;
                }

                // Title Alignment
                if (_formItem.attr.titleAlignment.Equals("center", StringComparison.OrdinalIgnoreCase)) {
                    this.cbFormTitleAlign.SelectedIndex = 1;
                } else if (_formItem.attr.titleAlignment.Equals("left", StringComparison.OrdinalIgnoreCase)) {
                    this.cbFormTitleAlign.SelectedIndex = 2;
                } else if (_formItem.attr.titleAlignment.Equals("right", StringComparison.OrdinalIgnoreCase)) {
                    this.cbFormTitleAlign.SelectedIndex = 3;
                } else {
                    this.cbFormTitleAlign.SelectedIndex = 0;
                }

                // Sizing
                if (_formItem.attr.fontSizeDefault >= 5) {
                    this.ckFormFontSizeDefault.Checked = true;
                    this.spFormFontSizeDefault.Enabled = true;
                    this.spFormFontSizeDefault.Value = Data.ValDecimal(_formItem.attr.fontSizeDefault);
                } else {
                    this.ckFormFontSizeDefault.Checked = false;
                    this.spFormFontSizeDefault.Enabled = false;
                }

                // The height limit is 20. A stored height of 19 or less is treated as having no
                // default height.
                if (_formItem.attr.formHeight >= 20) {
                    this.ckFormDefaultHeight.Checked = true;
                    this.spFormDefaultHeight.Enabled = true;
                    this.spFormDefaultHeight.Value = Data.ValDecimal(_formItem.attr.formHeight);
                } else {
                    this.ckFormDefaultHeight.Checked = false;
                    this.spFormDefaultHeight.Enabled = false;
                }

                if (_formItem.attr.titleFontSize >= 5) {
                    this.ckFormTitleFontSize.Checked = true;
                    this.spFormTitleFontSize.Enabled = true;
                    this.spFormTitleFontSize.Value = Data.ValDecimal(_formItem.attr.titleFontSize);
                } else {
                    this.ckFormTitleFontSize.Checked = false;
                    this.spFormTitleFontSize.Enabled = false;
                }

                if (_formItem.attr.descriptionFontSize >= 5) {
                    this.ckFormDescFontSize.Checked = true;
                    this.spFormDescFontSize.Enabled = true;
                    this.spFormDescFontSize.Value = Data.ValDecimal(_formItem.attr.descriptionFontSize);
                } else {
                    this.ckFormDescFontSize.Checked = false;
                    this.spFormDescFontSize.Enabled = false;
                }

                // Security
                this.ckFormSecurityAllowEdit.Checked = _formItem.security.allowEdit;
                this.ckFormSecurityAllowDelete.Checked = _formItem.security.allowDelete;
                this.ckFormSecurityAllowPublicSubmissions.Checked = _formItem.security.allowPublic;
                this.ckFormSecurityReadOnlyCondition.Checked = _formItem.security.recReadOnly;
                this.txFormSecurityReadOnlyCondition.Text = _formItem.security.recReadOnlyCond;
                // Must run after the checkbox on the line above is set, because the text box's
                // enabled state is read back from that checkbox.
                this.txFormSecurityReadOnlyCondition.Enabled = this.ckFormSecurityReadOnlyCondition.Checked;

                // Version Control
                DisplayTitle();
                DisplayVersion();

                // Submission Workflow
                this.ckFormWorkflowEnable.Checked = _formItem.workflow.enable;
                gpFormWorkflowOptions.Enabled = this.ckFormWorkflowEnable.Checked;
                gpFormWorkflowWorkingRange.Enabled = this.ckFormWorkflowEnable.Checked;
                gpFormWorkflowShowAttr.Enabled = this.ckFormWorkflowEnable.Checked;
                this.gpFormSubmissionPending.Enabled = this.ckFormWorkflowEnable.Checked;
                this.gpFormSubmissionFinalization.Enabled = this.ckFormWorkflowEnable.Checked;

                // Submission Workflow - Pending
                this.ckFormSubmissionPendingEnabled.Enabled = this.ckFormWorkflowEnable.Checked;
                this.ckFormSubmissionFinalizationEnabled.Enabled = this.ckFormWorkflowEnable.Checked;
                this.ckFormSubmissionPendingEnabled.Checked = _formItem.workflow.pending.enable;
                // This second assignment runs after the one made from the workflow flag, so the
                // pending group's final enabled state follows pending.enable alone. The same holds
                // for the finalization group further down.
                this.gpFormSubmissionPending.Enabled = _formItem.workflow.pending.enable;

                // The five day thresholds are cast to decimal for the spinners. A value outside a
                // spinner's range throws here and ends the display through the outer catch.
                this.spFormWorkflowPendingSoon.Value = (decimal)_formItem.workflow.pending.days1;
                this.spFormWorkflowPendingDue.Value = (decimal)_formItem.workflow.pending.days2;
                this.spFormWorkflowPendingOverdue.Value = (decimal)_formItem.workflow.pending.days3;
                this.spFormWorkflowPendingLate.Value = (decimal)_formItem.workflow.pending.days4;
                this.spFormWorkflowPendingExpired.Value = (decimal)_formItem.workflow.pending.days5;

                this.spFormWorkflowRangeFrom.Value = _formItem.workflow.range.slotsFrom;
                this.spFormWorkflowRangeTo.Value = _formItem.workflow.range.slotsTo;

                // Submission Workflow - Approval
                this.ckFormSubmissionFinalizationEnabled.Checked = _formItem.workflow.finalise.enable;
                // As with the pending group, this later assignment sets the finalization group's
                // enabled state from finalise.enable.
                this.gpFormSubmissionFinalization.Enabled = _formItem.workflow.finalise.enable;

                this.spFormWorkflowFinalSoon.Value = (decimal)_formItem.workflow.finalise.days1;
                this.spFormWorkflowFinalDue.Value = (decimal)_formItem.workflow.finalise.days2;
                this.spFormWorkflowFinalOverdue.Value = (decimal)_formItem.workflow.finalise.days3;
                this.spFormWorkflowFinalLate.Value = (decimal)_formItem.workflow.finalise.days4;
                this.spFormWorkflowFinalExpired.Value = (decimal)_formItem.workflow.finalise.days5;
                this.txFormWorkflowFinalStatusList.Text = _formItem.workflow.finalise.statusList;

                // Submission Workflow - Other
                ckFormWorkflowPreventFutureDates.Checked = _formItem.workflow.submitPreventFutureDates;
                ckFormWorkflowAllowIncomplete.Checked = _formItem.workflow.allowIncomplete;
                ckFormWorkflowAllowAdjustments.Checked = _formItem.workflow.allowAdjustments;

                // Submission Workflow - Stages
                ckFormWorkflowAllowCreate.Checked = _formItem.workflow.allowSubmit;
                // approvalOptions is searched as a substring, so a value such as "REV,AP2" checks
                // ckFormWorkflowAllowReview and ckFormWorkflowAllowApprova2 and leaves AP1 and AP3
                // clear. The separator does not matter.
                ckFormWorkflowAllowReview.Checked = _formItem.workflow.approvalOptions.Contains("REV");
                ckFormWorkflowAllowApprova1.Checked = _formItem.workflow.approvalOptions.Contains("AP1");
                ckFormWorkflowAllowApprova2.Checked = _formItem.workflow.approvalOptions.Contains("AP2");
                ckFormWorkflowAllowApprova3.Checked = _formItem.workflow.approvalOptions.Contains("AP3");

                // Submission Workflow - Stage Labels
                txFormWorkflowAllowReviewCustomLabel.Text = _formItem.workflow.labelReview;
                ckFormWorkflowAllowReviewCustomLabelShow.Checked = _formItem.workflow.labelReviewShow;

                txFormWorkflowAllowApproval1CustomLabel.Text = _formItem.workflow.labelApproval1;
                ckFormWorkflowAllowApproval1CustomLabelShow.Checked = _formItem.workflow.labelApproval1Show;

                txFormWorkflowAllowApproval2CustomLabel.Text = _formItem.workflow.labelApproval2;
                ckFormWorkflowAllowApproval2CustomLabelShow.Checked = _formItem.workflow.labelApproval2Show;

                txFormWorkflowAllowApproval3CustomLabel.Text = _formItem.workflow.labelApproval3;
                ckFormWorkflowAllowApproval3CustomLabelShow.Checked = _formItem.workflow.labelApproval3Show;

                // Submission Workflow - Task Notifications
                txFormWorkflowAllowCreateTasks.Text = _formItem.workflow.tasksSubmit;
                txFormWorkflowAllowDeleteTasks.Text = _formItem.workflow.tasksDelete;
                txFormWorkflowAllowReviewTasks.Text = _formItem.workflow.tasksReview;
                txFormWorkflowAllowApproval1Tasks.Text = _formItem.workflow.tasksApproval1;
                txFormWorkflowAllowApproval2Tasks.Text = _formItem.workflow.tasksApproval2;
                txFormWorkflowAllowApproval3Tasks.Text = _formItem.workflow.tasksApproval3;

                // Workflow Show Status
                ckFormWorkflowShowAttrColour.Checked = _formItem.workflow.showColor;
                ckFormWorkflowShowAttrComments.Checked = _formItem.workflow.showComments;
                ckFormWorkflowShowAttrStatus.Checked = _formItem.workflow.showStatus;
                ckFormWorkflowShowAttrRef1.Checked = _formItem.workflow.showRef1;
                ckFormWorkflowShowAttrRef2.Checked = _formItem.workflow.showRef2;

                txFormCustomReportTitle1.Text = _formItem.report.drill1.title;
                cbFormCustomReportUrl1.Text = _formItem.report.drill1.url;
                txFormCustomReportTitle2.Text = _formItem.report.drill2.title;
                cbFormCustomReportUrl2.Text = _formItem.report.drill2.url;
                txFormCustomReportTitle3.Text = _formItem.report.drill3.title;
                cbFormCustomReportUrl3.Text = _formItem.report.drill3.url;

                // Schedule
                DisplaySchedule();

                DisplayFieldsAll("");

                // Organisation Tabs
                this.cbFormGroup.Items.Clear();
                this.cbFormCategory.Items.Clear();
                // Seen values are recorded as bracketed text. For groups "A", "B", "A", groupFound
                // grows to "[A][B]" and the combo gets A and B only. An empty group becomes "[]"
                // and is added once as an empty entry.
                string groupFound = "";
                string catFound = "";
                foreach (FormItem formItem in this._list.items) {
                    if (groupFound.Contains("[" + formItem.group + "]") == false) {
                        this.cbFormGroup.Items.Add(formItem.group);
                        groupFound = groupFound + "[" + formItem.group + "]";
                    }
                    if (catFound.Contains("[" + formItem.category + "]") == false) {
                        this.cbFormCategory.Items.Add(formItem.category);
                        catFound = catFound + "[" + formItem.category + "]";
                    }
                }
                // Setting Text after the lists are filled shows the current form's own group and
                // category, even if that text is not among the items.
                this.cbFormGroup.Text = _formItem.group;
                this.cbFormCategory.Text = _formItem.category;

                // The lock only matters when an owner code is stored. Editing stays possible for
                // an administrator or for the user whose code equals the owner code, compared
                // without regard to case.
                if (_formItem.security.ownerLocked != null && _formItem.security.ownerLocked.Length > 0) {
                    bool isAllowedToLock = (_gateway.server.user.GetCurrentUserIsAdmin(_userSessionID) || _formItem.security.ownerLocked.Equals(_gateway.server.user.GetCurrentUserCode(_userSessionID), StringComparison.OrdinalIgnoreCase));
                    // Anyone else gets an information box naming the owner, and the apply, save,
                    // conditional-delete and clear-all buttons are disabled for this session of
                    // the designer.
                    if (isAllowedToLock == false) {
                        MessageBox.Show(LanguageTextGet("SecurityItemEditByOwnerOrAdminOnly"), LanguageTextGet("SecurityPermissions") + ": " + _formItem.security.ownerLocked, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        this.btApply.Enabled = false;
                        this.btSave.Enabled = false;
                        this.btDeleteDataConditional.Enabled = false;
                        this.btCleardownAllData.Enabled = false;
                    }
                    // The owner-lock checkbox is checked whenever an owner is stored, whether or
                    // not the current user may edit.
                    ckFormOwnerLock.Checked = true;
                }

                // A year after 2000 is taken as a real expiry date and shown converted with
                // ToLocalTime. Anything earlier, such as DateTime.MinValue, means "no expiry": the
                // picker is disabled and preset to one year from now, so ticking the box later
                // starts from a sensible date.
                if (_formItem.schedule.expiresOn.Year > 2000) {
                    ckFormSecurityExpiresOn.Checked = true;
                    dtFormSecurityExpiresOn.Value = _formItem.schedule.expiresOn.ToLocalTime();
                    dtFormSecurityExpiresOn.Enabled = true;
                } else {
                    ckFormSecurityExpiresOn.Checked = false;
                    dtFormSecurityExpiresOn.Value = DateTime.Now.AddYears(1);
                    dtFormSecurityExpiresOn.Enabled = false;
                }

                // Same rule for the start date, except the disabled picker is preset to one month
                // before now.
                if (_formItem.schedule.startsOn.Year > 2000) {
                    ckFormSecurityStartsOn.Checked = true;
                    dtFormSecurityStartsOn.Value = _formItem.schedule.startsOn.ToLocalTime();
                    dtFormSecurityStartsOn.Enabled = true;
                } else {
                    ckFormSecurityStartsOn.Checked = false;
                    dtFormSecurityStartsOn.Value = DateTime.Now.AddMonths(-1);
                    dtFormSecurityStartsOn.Enabled = false;
                }

                txFormScheduleDateLablesList.Text = Strings.GroomCrLfForTextBox(_formItem.schedule.dateLabels);

                // Report Pack
                try {
                    // All four boxes are cleared first, so names from a previously shown form do
                    // not linger when this form has no report pack or a part is missing.
                    txReportPackPublisher.Text = "";
                    txReportPackDashPage.Text = "";
                    txReportPackReportRows.Text = "";
                    txReportPackScheduler.Text = "";
                    // Each part is tested for null on its object, but the name shown is the
                    // file-name part of the matching path string, taken with Path.GetFileName. Any
                    // exception here is swallowed so the rest of the display still runs.
                    if (_formItem.reportPack != null) {
                        if (_formItem.reportPack.publisher != null) {
                            txReportPackPublisher.Text = Path.GetFileName(_formItem.reportPack.publisherPath);
                        }
                        if (_formItem.reportPack.dashPage != null) {
                            txReportPackDashPage.Text = Path.GetFileName(_formItem.reportPack.dashPagePath);
                        }
                        if (_formItem.reportPack.reportingRows != null) {
                            txReportPackReportRows.Text = Path.GetFileName(_formItem.reportPack.reportingRowsPath);
                        }
                        if (_formItem.reportPack.scheduler != null) {
                            txReportPackScheduler.Text = Path.GetFileName(_formItem.reportPack.schedulerPath);
                        }
                    }
                } catch { }

                // Runs last, after every control holds the form's values.
                HighlightButtonDisplay();
            } catch (Exception e) {
                // The log entry names the concrete type and this method, followed by the exception
                // message.
                Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message);
            }
        }

        /// <summary>
        /// Loads the schedule controls from _formItem.schedule. It has no catch of its own, so when
        /// called from DisplayAll, errors surface in DisplayAll's handler. FormScheduleModeChanged
        /// is always called right after the mode radio is set, so any dependent controls are
        /// updated before the settings are applied.
        /// </summary>
        public void DisplaySchedule() {
            // Zero or a negative limit means "no daily limit". The spinner is then disabled and
            // keeps its previous value.
            if (_formItem.schedule.limitRecordsPerDay > 0) {
                this.ckFormScheduleLimitRecordsPerDay.Checked = true;
                this.spFormScheduleLimitRecordsPerDay.Enabled = true;
                this.spFormScheduleLimitRecordsPerDay.Value = _formItem.schedule.limitRecordsPerDay;
            } else {
                this.spFormScheduleLimitRecordsPerDay.Enabled = false;
                this.ckFormScheduleLimitRecordsPerDay.Checked = false;
            }
            this.ckFormSchedulerAllowOnlyOneRecord.Checked = this._formItem.schedule.limitOneOnly;

            // The mode is None when the mode text is empty or "NONE" in any case, or when there
            // are no settings at all. An empty settings string therefore wins even over a
            // non-empty mode.
            if (_formItem.schedule.mode.Length == 0 || _formItem.schedule.mode.Equals("NONE", StringComparison.OrdinalIgnoreCase) || _formItem.schedule.settings.Length == 0) {
                this.opFormScheduleModeNone.Checked = true;
                FormScheduleModeChanged();
                return;
            }

            // A settings string starting with "CUSTOM:" in any case holds an explicit date list.
            // It is handed whole to DisplayScheduleCustom once the custom mode radio is checked.
            if (_formItem.schedule.settings.StartsWith("CUSTOM:", StringComparison.OrdinalIgnoreCase)) {
                this.opFormScheduleModeCustom.Checked = true;
                FormScheduleModeChanged();
                DisplayScheduleCustom(_formItem.schedule.settings);
                return;
            } else {
                this.opFormScheduleModeScheduled.Checked = true;
                FormScheduleModeChanged();
                // "EVERYDAY" checks the everyday box and disables the weekday, month-day and month
                // groups. Their checkboxes keep whatever state they had before.
                if (_formItem.schedule.settings.Equals("EVERYDAY", StringComparison.OrdinalIgnoreCase)) {
                    this.ckFormScheduleEveryday.Checked = true;
                    this.gpFormScheduleWeekdays.Enabled = false;
                    this.gpFormScheduleMonthDays.Enabled = false;
                    this.gpFormScheduleMonth.Enabled = false;
                    return;
                } else {
                    this.ckFormScheduleEveryday.Checked = false;

                    // The remaining settings are a string of codes, each tested with Contains on
                    // the whole string: N1 to N5 for the first to fourth and last occurrence, W1
                    // (Sunday) to W7 (Saturday), D01 to D31 for days of the month, L for the last
                    // day, and M01 to M12 for months. For example, "W2W6D15M01" checks Monday,
                    // Friday, day 15 and month 1. Codes must be zero-padded, because "D5" would
                    // not match D05.
                    string sched = _formItem.schedule.settings;

                    ckFormScheduleOnFirst.Checked = sched.Contains("N1");
                    ckFormScheduleOnSecond.Checked = sched.Contains("N2");
                    ckFormScheduleOnThird.Checked = sched.Contains("N3");
                    ckFormScheduleOnFourth.Checked = sched.Contains("N4");
                    ckFormScheduleOnLast.Checked = sched.Contains("N5");

                    ckFormScheduleDaySun.Checked = sched.Contains("W1");
                    ckFormScheduleDayMon.Checked = sched.Contains("W2");
                    ckFormScheduleDayTue.Checked = sched.Contains("W3");
                    ckFormScheduleDayWed.Checked = sched.Contains("W4");
                    ckFormScheduleDayThu.Checked = sched.Contains("W5");
                    ckFormScheduleDayFri.Checked = sched.Contains("W6");
                    ckFormScheduleDaySat.Checked = sched.Contains("W7");

                    ckFormScheduleDay1.Checked = sched.Contains("D01");
                    ckFormScheduleDay2.Checked = sched.Contains("D02");
                    ckFormScheduleDay3.Checked = sched.Contains("D03");
                    ckFormScheduleDay4.Checked = sched.Contains("D04");
                    ckFormScheduleDay5.Checked = sched.Contains("D05");
                    ckFormScheduleDay6.Checked = sched.Contains("D06");
                    ckFormScheduleDay7.Checked = sched.Contains("D07");
                    ckFormScheduleDay8.Checked = sched.Contains("D08");
                    ckFormScheduleDay9.Checked = sched.Contains("D09");
                    ckFormScheduleDay10.Checked = sched.Contains("D10");
                    ckFormScheduleDay11.Checked = sched.Contains("D11");
                    ckFormScheduleDay12.Checked = sched.Contains("D12");
                    ckFormScheduleDay13.Checked = sched.Contains("D13");
                    ckFormScheduleDay14.Checked = sched.Contains("D14");
                    ckFormScheduleDay15.Checked = sched.Contains("D15");
                    ckFormScheduleDay16.Checked = sched.Contains("D16");
                    ckFormScheduleDay17.Checked = sched.Contains("D17");
                    ckFormScheduleDay18.Checked = sched.Contains("D18");
                    ckFormScheduleDay19.Checked = sched.Contains("D19");
                    ckFormScheduleDay20.Checked = sched.Contains("D20");
                    ckFormScheduleDay21.Checked = sched.Contains("D21");
                    ckFormScheduleDay22.Checked = sched.Contains("D22");
                    ckFormScheduleDay23.Checked = sched.Contains("D23");
                    ckFormScheduleDay24.Checked = sched.Contains("D24");
                    ckFormScheduleDay25.Checked = sched.Contains("D25");
                    ckFormScheduleDay26.Checked = sched.Contains("D26");
                    ckFormScheduleDay27.Checked = sched.Contains("D27");
                    ckFormScheduleDay28.Checked = sched.Contains("D28");
                    ckFormScheduleDay29.Checked = sched.Contains("D29");
                    ckFormScheduleDay30.Checked = sched.Contains("D30");
                    ckFormScheduleDay31.Checked = sched.Contains("D31");
                    // The last-day box is checked whenever the letter "L" appears anywhere in the
                    // settings string.
                    ckFormScheduleDayLast.Checked = sched.Contains("L");

                    ckFormScheduleMonth1.Checked = sched.Contains("M01");
                    ckFormScheduleMonth2.Checked = sched.Contains("M02");
                    ckFormScheduleMonth3.Checked = sched.Contains("M03");
                    ckFormScheduleMonth4.Checked = sched.Contains("M04");
                    ckFormScheduleMonth5.Checked = sched.Contains("M05");
                    ckFormScheduleMonth6.Checked = sched.Contains("M06");
                    ckFormScheduleMonth7.Checked = sched.Contains("M07");
                    ckFormScheduleMonth8.Checked = sched.Contains("M08");
                    ckFormScheduleMonth9.Checked = sched.Contains("M09");
                    ckFormScheduleMonth10.Checked = sched.Contains("M10");
                    ckFormScheduleMonth11.Checked = sched.Contains("M11");
                    ckFormScheduleMonth12.Checked = sched.Contains("M12");
                }
            }
        }

        /// <summary>
        /// Fills the custom-dates list from a "CUSTOM:"-prefixed, comma-separated list of dates.
        /// Each entry is parsed with Data.ValDate, collected into a GeneralList, sorted, and then
        /// written to the list view from the end of the sorted list back to the start.
        /// </summary>
        private void DisplayScheduleCustom(string settings) {
            //CUSTOM:2023-11-03,2023-11-10,2023-11-17,2023-11-24,2023-12-01,2023-12-08

            galrarix.Schema.GeneralList.List br = new galrarix.Schema.GeneralList.List();

            // Replacing the prefix with a comma turns "CUSTOM:2024-01-05,2024-01-12" into
            // ",2024-01-05,2024-01-12". Splitting that gives an empty first entry, which the check
            // below skips along with any remaining token that starts with CUSTOM.
            foreach (string c in settings.Replace("CUSTOM:", ",").Split(new char[] { ',' })) {
                if (c.Trim().Length == 0 || c.StartsWith("CUSTOM", StringComparison.OrdinalIgnoreCase)) {
                    continue;
                }
                DateTime dt = Data.ValDate(c.Trim());
                // The item text comes from Strings.FormatObject of the date, and the DateTime
                // itself is kept in the item's tag for reading back below.
                br.Add(new galrarix.Schema.GeneralList.Item(Strings.FormatObject(dt), 0, dt));
            }
            // Sorting uses the GeneralList items' own comparison. The loop below then walks the
            // result backwards, so the list view shows the items in reverse of that sorted order.
            br.items.Sort();

            this.lvFormScheduleCustomDatesList.Items.Clear();
            this.lvFormScheduleCustomDatesList.View = View.Details;

            for (int i = br.items.Count - 1; i >= 0; i--) {
                DateTime dt = (DateTime)br.items[i].tag;
                // Rows show the long date format of the current culture, and each row's Tag holds
                // the DateTime for later use.
                ListViewItem item = new ListViewItem(dt.ToLongDateString());
                item.Tag = dt;
                this.lvFormScheduleCustomDatesList.Items.Add(item);
            }
        }

        /// <summary>
        /// Builds the security tree once, with a "UserGroups" root and a "Users" root filled from
        /// the gateway. The out parameters store the fetched lists in _userGroupList and _userList,
        /// which DisplaySecurityRestrictDetails then reads. If a gateway call returns false, its
        /// root stays empty.
        /// </summary>
        private void DisplaySecurityUserDetails() {
            // Check already displayed
            if (this.tvSecurityList.Nodes.Count > 0) {
                return;
            }

            try {
                this.Cursor = Cursors.WaitCursor;
                this.tvSecurityList.Nodes.Clear();
                this.lvSecurityRestrict.Items.Clear();
                this.lvSecurityRestrict.MultiSelect = false;
                this.lvSecurityRestrict.HideSelection = false;
                this.lvSecurityRestrict.GridLines = false;

                var gp = tvSecurityList.Nodes.Add(LanguageTextGet("UserGroups"));
                if (_gateway.server.userGroups.GetList(_userSessionID, _serviceCode, out _userGroupList)) {
                    foreach (galrarix.Types.UserGroup.Item listItem in this._userGroupList.items) {
                        TreeNode node = gp.Nodes.Add(listItem.GetNodeDescription());
                        node.Tag = listItem;
                        Library.TreeView.NodeIconSet(node, "UserGroup");
                        // Disabled groups are still listed but drawn in red. Disabled users,
                        // below, are left out of the tree entirely.
                        if (listItem.disabled) {
                            node.ForeColor = System.Drawing.Color.Red;
                        }
                    }
                }

                var us = tvSecurityList.Nodes.Add(LanguageTextGet("Users"));
                if (_gateway.server.user.GetList(_userSessionID, _serviceCode, out _userList)) {
                    // An empty user list on a successful call adds a single node with the Error
                    // icon under the Users root.
                    if (_userList.items.Count == 0) {
                        Library.TreeView.NodeIconSet(us.Nodes.Add("Jalranex App Service needs updating"), "Error");
                    }
                    foreach (galrarix.Types.User.Item listItem in this._userList.items) {
                        if (listItem.disabled == false) {
                            TreeNode node = us.Nodes.Add(listItem.GetNodeDescription());
                            node.Tag = listItem;
                            // A user code containing a backslash gets the "UserWindows" icon, and
                            // all other codes get "User".
                            Library.TreeView.NodeIconSet(node, (listItem.code.Contains("\\") ? "UserWindows" : "User"));
                        }
                    }
                }

                // The cursor is reset on both the normal and the exception path, because the catch
                // cannot rely on this line having run.
                this.Cursor = Cursors.Default;
            } catch (Exception e) {
                this.Cursor = Cursors.Default;
                Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message);
            }
        }

        /// <summary>
        /// Shows the restriction list of _securityGroup for whichever stage radio is checked. The
        /// list view's Tag holds the stage code now displayed ("SUBMIT", "REVIEW", "APP1", "APP2"
        /// or "APP3"), and the list is rebuilt only when that code changes. _displaySecurtityMode
        /// stays true for the whole call and is cleared in the finally block, even on the early
        /// returns.
        /// </summary>
        private void DisplaySecurityRestrictDetails() {
            try {
                _displaySecurtityMode = true;
                // Loads the user and group lists first, because the lookups below depend on them.
                DisplaySecurityUserDetails();
                // Evaluated before the null check below, so with no security group the
                // admin-exclude box is simply cleared.
                this.ckSecurityAdminExclude.Checked = this._securityGroup != null && this._securityGroup.adminExclude;

                if (this._securityGroup == null) {
                    this.lvSecurityRestrict.Items.Clear();
                    this.lvSecurityRestrict.Tag = null;
                    return;
                }

                // Check already displayed
                if (this.lvSecurityRestrict.Tag != null) {
                    if (opFormSecurityStageCreate.Checked && this.lvSecurityRestrict.Tag.ToString().Equals("SUBMIT")) {
                        return;
                    } else if (opFormSecurityStageReview.Checked && this.lvSecurityRestrict.Tag.ToString().Equals("REVIEW")) {
                        return;
                    } else if (opFormSecurityStageApproval1.Checked && this.lvSecurityRestrict.Tag.ToString().Equals("APP1")) {
                        return;
                    } else if (opFormSecurityStageApproval2.Checked && this.lvSecurityRestrict.Tag.ToString().Equals("APP2")) {
                        return;
                    } else if (opFormSecurityStageApproval3.Checked && this.lvSecurityRestrict.Tag.ToString().Equals("APP3")) {
                        return;
                    }

                    this.lvSecurityRestrict.Items.Clear();
                }

                // Get new Security List
                if (opFormSecurityStageCreate.Checked) {
                    this.lvSecurityRestrict.Tag = "SUBMIT";
                } else if (opFormSecurityStageReview.Checked) {
                    this.lvSecurityRestrict.Tag = "REVIEW";
                } else if (opFormSecurityStageApproval1.Checked) {
                    this.lvSecurityRestrict.Tag = "APP1";
                } else if (opFormSecurityStageApproval2.Checked) {
                    this.lvSecurityRestrict.Tag = "APP2";
                } else if (opFormSecurityStageApproval3.Checked) {
                    this.lvSecurityRestrict.Tag = "APP3";
                } else {
                    // When no stage radio is checked, the Tag is cleared and nothing is listed.
                    this.lvSecurityRestrict.Tag = null;
                    return;
                }

                this.Cursor = Cursors.WaitCursor;

                string deletedString = LanguageTextGet("Deleted") + ": ";
                // Empty lists replace missing ones, so the lookups below run and every entry is
                // shown as deleted instead of throwing.
                if (_userGroupList == null) {
                    _userGroupList = new galrarix.Types.UserGroup.List();
                }
                if (_userList == null) {
                    _userList = new galrarix.Types.User.List();
                }

                foreach (galrarix.FormDesigner.SecurityRestrictItem securityRestrictItem in this._securityGroup.restrict) {
                    // Each entry starts as "<Deleted text>: <ID>" with the Error icon. That text
                    // stays when neither lookup finds the ID.
                    string nameDescription = deletedString + securityRestrictItem.ID.ToString();
                    bool htmlFound = false;
                    string keyImage = "Error";
                    bool disabled = false;

                    foreach (Types.UserGroup.Item listItem in this._userGroupList.items) {
                        // A group only matches when both the ID and the entry's Group category
                        // agree, which stops a user ID from being shown as a group.
                        if (securityRestrictItem.ID.Equals(listItem.ID) &&
                            securityRestrictItem.category == galrarix.FormDesigner.SecurityRestrictItem.Category.Group) {
                            htmlFound = true;
                            nameDescription = listItem.GetNodeDescription();
                            keyImage = "UserGroup";
                            disabled = listItem.disabled;
                            break;
                        }
                    }
                    if (!htmlFound) {
                        // The user lookup compares IDs only and does not check the category. It is
                        // reached only when no group matched.
                        foreach (Types.User.Item listItem in this._userList.items) {
                            if (securityRestrictItem.ID.Equals(listItem.ID)) {
                                htmlFound = true;
                                nameDescription = listItem.GetNodeDescription();
                                keyImage = (listItem.code.Contains("\\") ? "UserWindows" : "User");
                                disabled = listItem.disabled;
                                break;
                            }
                        }
                    }

                    ListViewItem item = this.lvSecurityRestrict.Items.Add(nameDescription);
                    item.Tag = securityRestrictItem;
                    item.ImageKey = keyImage;
                    // Red marks an entry that could not be resolved or that points to a disabled
                    // user or group.
                    if (htmlFound == false || disabled) {
                        item.ForeColor = System.Drawing.Color.Red;
                    }
                }

                this.Cursor = Cursors.Default;
                return;
            } catch (Exception e) {
                this.Cursor = Cursors.Default;
                Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, e.Message);
            } finally {
                _displaySecurtityMode = false;
            }
        }

        /// <summary>
        /// Returns a space-separated summary of a field's non-empty settings, each shown as a
        /// localized label, a colon and the value. The leading space from the first append is
        /// trimmed away, so a field with nothing set gives "".
        /// </summary>
        private string DisplayFieldAttrGet(galrarix.FormDesigner.FieldItem field) {
            string text = "";

            // Join fields are summarised differently and return early. The text is the join table
            // code followed by the source codes of columns whose source and target codes are both
            // set, e.g. "<DataModelJoin>:Orders / <DataModelFields2>: custId date".
            if (field.IsJoin()) {

                text = text + " " + LanguageTextGet("DataModelJoin") + ":" + field.join.tableCode + " / " + LanguageTextGet("DataModelFields2") + ":";
                foreach (galrarix.FormDesigner.FieldItemJoinColumnItem column in field.join.columns) {
                    if (column.source.code.Length > 0 && column.target.code.Length > 0) {
                        text = text + " " + column.source.code;
                    }
                }
                return text.Trim();
            }

            // The checks run in a fixed order, so the summary always lists calculated, default,
            // incomplete, flag, validation, component, tab and frame in that sequence. For
            // example, calculated "a+b" with columnPos 2 gives "<FieldIsCalculated>:a+b
            // <ColumnData>:2".
            if (field.attr.calculated.Length > 0) {
                text = text + " " + LanguageTextGet("FieldIsCalculated") + ":" + field.attr.calculated;
            }
            if (field.attr.defaultValue.Length > 0) {
                text = text + " " + LanguageTextGet("Default") + ":" + field.attr.defaultValue;
            }
            if (field.attr.checkIncomplete.Length > 0) {
                text = text + " " + LanguageTextGet("Incomplete") + ":" + field.attr.checkIncomplete;
            }
            if (field.attr.checkFlagged.Length > 0) {
                text = text + " " + LanguageTextGet("Flag") + ":" + field.attr.checkFlagged;
            }
            if (field.attr.validation.Length > 0) {
                text = text + " " + LanguageTextGet("Validation") + ":" + field.attr.validation;
            }
            if (field.attr.component.Length > 0) {
                text = text + " " + LanguageTextGet("Component") + ":" + field.attr.component;
            }
            if (field.attr.groupTab.Length > 0) {
                text = text + " " + LanguageTextGet("FormTab") + ":" + field.attr.groupTab;
            }
            if (field.attr.groupFrame.Length > 0) {
                text = text + " " + LanguageTextGet("FormFrame") + ":" + field.attr.groupFrame;
            }

            // Column position only appears when it is above zero.
            if (field.attr.columnPos > 0) {
                text = text + " " + LanguageTextGet("ColumnData") + ":" + field.attr.columnPos.ToString();
            }
            if (field.lookup.method.Length > 0) {
                text = text + " " + LanguageTextGet("Lookup") + ":" + field.lookup.method;
            }
            // collapseDisplay is appended as raw text without a label.
            if (field.attr.collapseDisplay.Length > 0) {
                text = text + " " + field.attr.collapseDisplay;
            }
            // For the visible and read-only conditions, only a label is added to say a condition
            // exists, not the condition text.
            if (field.attr.conditionVisible.Length > 0) {
                text = text + " " + LanguageTextGet("VisibleCondition");
            }
            if (field.attr.conditionReadonly.Length > 0) {
                text = text + " " + LanguageTextGet("ReadonlyCondition");
            }

            return text.Trim();
        }
        #endregion
    }
}
