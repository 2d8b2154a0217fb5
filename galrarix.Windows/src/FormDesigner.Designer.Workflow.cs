/*
 * Lays out the Workflow tab and the schedule limit group, setting positions, default spinner
 * values and tooltips, and hooking checkbox and button events to the form's handlers.
 */
using Microsoft.VisualBasic;
using Microsoft.Identity.Client;

using galrarix;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Collections.Concurrent;
using System.Text;
using galrarix.Types;
using System.ComponentModel;
using Microsoft.VisualBasic.Logging;

namespace galrarix.Windows
{
    /// <summary>
    /// Form Builder Editor
    /// </summary>
    public partial class FormDesigner : Form
    {
        #region UI Initialization
        /// <summary>
        /// In each decimal array the fourth element carries the sign, and -2147483648 makes the
        /// value negative. So most spinners here span -30000 to 32000, while the From spinner spans
        /// -3654 to 0 and starts at -21.
        /// </summary>
        private void InitializeComponentPart5()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDesigner));
            this.gpFormScheduleLimit.Size = new System.Drawing.Size(428, 58);
            this.gpFormScheduleLimit.TabIndex = 95;
            this.gpFormScheduleLimit.TabStop = false;
            this.gpFormScheduleLimit.Text = "Limit";
            // 
            // spFormScheduleLimitRecordsPerDay
            // 
            this.spFormScheduleLimitRecordsPerDay.Location = new System.Drawing.Point(314, 21);
            this.spFormScheduleLimitRecordsPerDay.Margin = new System.Windows.Forms.Padding(2);
            this.spFormScheduleLimitRecordsPerDay.Maximum = new decimal(new int[] {
            32000,
            0,
            0,
            0});
            this.spFormScheduleLimitRecordsPerDay.Minimum = new decimal(new int[] {
            30000,
            0,
            0,
            -2147483648});
            this.spFormScheduleLimitRecordsPerDay.Name = "spFormScheduleLimitRecordsPerDay";
            this.spFormScheduleLimitRecordsPerDay.Size = new System.Drawing.Size(58, 22);
            this.spFormScheduleLimitRecordsPerDay.TabIndex = 94;
            this.spFormScheduleLimitRecordsPerDay.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // ckFormScheduleLimitRecordsPerDay
            // 
            this.ckFormScheduleLimitRecordsPerDay.AccessibleDescription = "RecordsPerDay";
            this.ckFormScheduleLimitRecordsPerDay.AutoSize = true;
            this.ckFormScheduleLimitRecordsPerDay.Location = new System.Drawing.Point(48, 21);
            this.ckFormScheduleLimitRecordsPerDay.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleLimitRecordsPerDay.Name = "ckFormScheduleLimitRecordsPerDay";
            this.ckFormScheduleLimitRecordsPerDay.Size = new System.Drawing.Size(135, 21);
            this.ckFormScheduleLimitRecordsPerDay.TabIndex = 0;
            this.ckFormScheduleLimitRecordsPerDay.Text = "Records per day";
            this.ckFormScheduleLimitRecordsPerDay.UseVisualStyleBackColor = true;
            this.ckFormScheduleLimitRecordsPerDay.CheckedChanged += new System.EventHandler(this.ckFormScheduleLimitRecordsPerDay_CheckedChanged);
            // 
            // tabWorkflow
            // 
            this.tabWorkflow.Controls.Add(this.ckFormWorkflowEnable);
            this.tabWorkflow.Controls.Add(this.ckFormSubmissionPendingEnabled);
            this.tabWorkflow.Controls.Add(this.ckFormSubmissionFinalizationEnabled);
            this.tabWorkflow.Controls.Add(this.gpFormWorkflowShowAttr);
            this.tabWorkflow.Controls.Add(this.gpFormWorkflowWorkingRange);
            this.tabWorkflow.Controls.Add(this.gpFormSubmissionPending);
            this.tabWorkflow.Controls.Add(this.gpFormWorkflowOptions);
            this.tabWorkflow.Controls.Add(this.gpFormSubmissionFinalization);
            this.tabWorkflow.Location = new System.Drawing.Point(4, 25);
            this.tabWorkflow.Margin = new System.Windows.Forms.Padding(2);
            this.tabWorkflow.Name = "tabWorkflow";
            this.tabWorkflow.Size = new System.Drawing.Size(994, 739);
            this.tabWorkflow.TabIndex = 5;
            this.tabWorkflow.Text = "Workflow";
            this.tabWorkflow.UseVisualStyleBackColor = true;
            // 
            // ckFormWorkflowEnable
            // 
            this.ckFormWorkflowEnable.AccessibleDescription = "Enabled";
            this.ckFormWorkflowEnable.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.ckFormWorkflowEnable.AutoSize = true;
            this.ckFormWorkflowEnable.Location = new System.Drawing.Point(863, 0);
            this.ckFormWorkflowEnable.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormWorkflowEnable.Name = "ckFormWorkflowEnable";
            this.ckFormWorkflowEnable.Size = new System.Drawing.Size(82, 21);
            this.ckFormWorkflowEnable.TabIndex = 103;
            this.ckFormWorkflowEnable.Text = "Enabled";
            this.ckFormWorkflowEnable.UseVisualStyleBackColor = true;
            this.ckFormWorkflowEnable.CheckedChanged += new System.EventHandler(this.ckFormWorkflowEnable_CheckedChanged);
            // 
            // ckFormSubmissionPendingEnabled
            // 
            this.ckFormSubmissionPendingEnabled.AccessibleDescription = "Enabled";
            this.ckFormSubmissionPendingEnabled.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.ckFormSubmissionPendingEnabled.AutoSize = true;
            this.ckFormSubmissionPendingEnabled.Location = new System.Drawing.Point(863, 560);
            this.ckFormSubmissionPendingEnabled.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormSubmissionPendingEnabled.Name = "ckFormSubmissionPendingEnabled";
            this.ckFormSubmissionPendingEnabled.Size = new System.Drawing.Size(82, 21);
            this.ckFormSubmissionPendingEnabled.TabIndex = 98;
            this.ckFormSubmissionPendingEnabled.Text = "Enabled";
            this.ckFormSubmissionPendingEnabled.UseVisualStyleBackColor = true;
            this.ckFormSubmissionPendingEnabled.CheckedChanged += new System.EventHandler(this.ckFormSubmissionPendingEnabled_CheckedChanged);
            // 
            // ckFormSubmissionFinalizationEnabled
            // 
            this.ckFormSubmissionFinalizationEnabled.AccessibleDescription = "Enabled";
            this.ckFormSubmissionFinalizationEnabled.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.ckFormSubmissionFinalizationEnabled.AutoSize = true;
            this.ckFormSubmissionFinalizationEnabled.Location = new System.Drawing.Point(863, 648);
            this.ckFormSubmissionFinalizationEnabled.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormSubmissionFinalizationEnabled.Name = "ckFormSubmissionFinalizationEnabled";
            this.ckFormSubmissionFinalizationEnabled.Size = new System.Drawing.Size(82, 21);
            this.ckFormSubmissionFinalizationEnabled.TabIndex = 100;
            this.ckFormSubmissionFinalizationEnabled.Text = "Enabled";
            this.ckFormSubmissionFinalizationEnabled.UseVisualStyleBackColor = true;
            this.ckFormSubmissionFinalizationEnabled.CheckedChanged += new System.EventHandler(this.ckFormSubmissionFinalizationEnabled_CheckedChanged);
            // 
            // gpFormWorkflowShowAttr
            // 
            this.gpFormWorkflowShowAttr.AccessibleDescription = "AttributesShow";
            this.gpFormWorkflowShowAttr.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.gpFormWorkflowShowAttr.Controls.Add(this.ckFormWorkflowShowAttrRef2);
            this.gpFormWorkflowShowAttr.Controls.Add(this.ckFormWorkflowShowAttrRef1);
            this.gpFormWorkflowShowAttr.Controls.Add(this.ckFormWorkflowShowAttrStatus);
            this.gpFormWorkflowShowAttr.Controls.Add(this.ckFormWorkflowShowAttrComments);
            this.gpFormWorkflowShowAttr.Controls.Add(this.ckFormWorkflowShowAttrColour);
            this.gpFormWorkflowShowAttr.Location = new System.Drawing.Point(420, 477);
            this.gpFormWorkflowShowAttr.Name = "gpFormWorkflowShowAttr";
            this.gpFormWorkflowShowAttr.Size = new System.Drawing.Size(558, 82);
            this.gpFormWorkflowShowAttr.TabIndex = 102;
            this.gpFormWorkflowShowAttr.TabStop = false;
            this.gpFormWorkflowShowAttr.Text = "Show Attributes";
            // 
            // ckFormWorkflowShowAttrRef2
            // 
            this.ckFormWorkflowShowAttrRef2.AccessibleDescription = "DataReference+ 2";
            this.ckFormWorkflowShowAttrRef2.AutoSize = true;
            this.ckFormWorkflowShowAttrRef2.Location = new System.Drawing.Point(315, 57);
            this.ckFormWorkflowShowAttrRef2.Name = "ckFormWorkflowShowAttrRef2";
            this.ckFormWorkflowShowAttrRef2.Size = new System.Drawing.Size(108, 21);
            this.ckFormWorkflowShowAttrRef2.TabIndex = 4;
            this.ckFormWorkflowShowAttrRef2.Text = "Reference 2";
            this.ckFormWorkflowShowAttrRef2.UseVisualStyleBackColor = true;
            // 
            // ckFormWorkflowShowAttrRef1
            // 
            this.ckFormWorkflowShowAttrRef1.AccessibleDescription = "DataReference+ 1";
            this.ckFormWorkflowShowAttrRef1.AutoSize = true;
            this.ckFormWorkflowShowAttrRef1.Location = new System.Drawing.Point(315, 30);
            this.ckFormWorkflowShowAttrRef1.Name = "ckFormWorkflowShowAttrRef1";
            this.ckFormWorkflowShowAttrRef1.Size = new System.Drawing.Size(108, 21);
            this.ckFormWorkflowShowAttrRef1.TabIndex = 3;
            this.ckFormWorkflowShowAttrRef1.Text = "Reference 1";
            this.ckFormWorkflowShowAttrRef1.UseVisualStyleBackColor = true;
            // 
            // ckFormWorkflowShowAttrStatus
            // 
            this.ckFormWorkflowShowAttrStatus.AccessibleDescription = "Status";
            this.ckFormWorkflowShowAttrStatus.AutoSize = true;
            this.ckFormWorkflowShowAttrStatus.Location = new System.Drawing.Point(178, 30);
            this.ckFormWorkflowShowAttrStatus.Name = "ckFormWorkflowShowAttrStatus";
            this.ckFormWorkflowShowAttrStatus.Size = new System.Drawing.Size(70, 21);
            this.ckFormWorkflowShowAttrStatus.TabIndex = 2;
            this.ckFormWorkflowShowAttrStatus.Text = "Status";
            this.ckFormWorkflowShowAttrStatus.UseVisualStyleBackColor = true;
            // 
            // ckFormWorkflowShowAttrComments
            // 
            this.ckFormWorkflowShowAttrComments.AccessibleDescription = "Comments";
            this.ckFormWorkflowShowAttrComments.AutoSize = true;
            this.ckFormWorkflowShowAttrComments.Location = new System.Drawing.Point(20, 57);
            this.ckFormWorkflowShowAttrComments.Name = "ckFormWorkflowShowAttrComments";
            this.ckFormWorkflowShowAttrComments.Size = new System.Drawing.Size(96, 21);
            this.ckFormWorkflowShowAttrComments.TabIndex = 1;
            this.ckFormWorkflowShowAttrComments.Text = "Comments";
            this.ckFormWorkflowShowAttrComments.UseVisualStyleBackColor = true;
            // 
            // ckFormWorkflowShowAttrColour
            // 
            this.ckFormWorkflowShowAttrColour.AccessibleDescription = "Colour";
            this.ckFormWorkflowShowAttrColour.AutoSize = true;
            this.ckFormWorkflowShowAttrColour.Location = new System.Drawing.Point(20, 30);
            this.ckFormWorkflowShowAttrColour.Name = "ckFormWorkflowShowAttrColour";
            this.ckFormWorkflowShowAttrColour.Size = new System.Drawing.Size(71, 21);
            this.ckFormWorkflowShowAttrColour.TabIndex = 0;
            this.ckFormWorkflowShowAttrColour.Text = "Colour";
            this.ckFormWorkflowShowAttrColour.UseVisualStyleBackColor = true;
            // 
            // gpFormWorkflowWorkingRange
            // 
            this.gpFormWorkflowWorkingRange.AccessibleDescription = "WorkingRange";
            this.gpFormWorkflowWorkingRange.Controls.Add(this.label33);
            this.gpFormWorkflowWorkingRange.Controls.Add(this.label32);
            this.gpFormWorkflowWorkingRange.Controls.Add(this.label29);
            this.gpFormWorkflowWorkingRange.Controls.Add(this.spFormWorkflowRangeTo);
            this.gpFormWorkflowWorkingRange.Controls.Add(this.spFormWorkflowRangeFrom);
            this.gpFormWorkflowWorkingRange.Location = new System.Drawing.Point(20, 477);
            this.gpFormWorkflowWorkingRange.Margin = new System.Windows.Forms.Padding(4);
            this.gpFormWorkflowWorkingRange.Name = "gpFormWorkflowWorkingRange";
            this.gpFormWorkflowWorkingRange.Padding = new System.Windows.Forms.Padding(4);
            this.gpFormWorkflowWorkingRange.Size = new System.Drawing.Size(384, 82);
            this.gpFormWorkflowWorkingRange.TabIndex = 101;
            this.gpFormWorkflowWorkingRange.TabStop = false;
            this.gpFormWorkflowWorkingRange.Text = "Working Range";
            // 
            // label33
            // 
            this.label33.AccessibleDescription = "EndTo";
            this.label33.AutoSize = true;
            this.label33.Location = new System.Drawing.Point(130, 21);
            this.label33.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label33.Name = "label33";
            this.label33.Size = new System.Drawing.Size(25, 17);
            this.label33.TabIndex = 101;
            this.label33.Text = "To";
            // 
            // label32
            // 
            this.label32.AccessibleDescription = "StartFrom";
            this.label32.AutoSize = true;
            this.label32.Location = new System.Drawing.Point(31, 21);
            this.label32.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label32.Name = "label32";
            this.label32.Size = new System.Drawing.Size(40, 17);
            this.label32.TabIndex = 100;
            this.label32.Text = "From";
            // 
            // label29
            // 
            this.label29.AccessibleDescription = "ScheduledDates";
            this.label29.AutoSize = true;
            this.label29.Location = new System.Drawing.Point(198, 42);
            this.label29.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(116, 17);
            this.label29.TabIndex = 99;
            this.label29.Text = "Scheduled Dates";
            this.toolTip1.SetToolTip(this.label29, resources.GetString("label29.ToolTip"));
            // 
            // spFormWorkflowRangeTo
            // 
            this.spFormWorkflowRangeTo.Location = new System.Drawing.Point(134, 40);
            this.spFormWorkflowRangeTo.Margin = new System.Windows.Forms.Padding(2);
            this.spFormWorkflowRangeTo.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.spFormWorkflowRangeTo.Name = "spFormWorkflowRangeTo";
            this.spFormWorkflowRangeTo.Size = new System.Drawing.Size(58, 22);
            this.spFormWorkflowRangeTo.TabIndex = 98;
            this.spFormWorkflowRangeTo.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            // 
            // spFormWorkflowRangeFrom
            // 
            this.spFormWorkflowRangeFrom.Location = new System.Drawing.Point(31, 40);
            this.spFormWorkflowRangeFrom.Margin = new System.Windows.Forms.Padding(2);
            this.spFormWorkflowRangeFrom.Maximum = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spFormWorkflowRangeFrom.Minimum = new decimal(new int[] {
            3654,
            0,
            0,
            -2147483648});
            this.spFormWorkflowRangeFrom.Name = "spFormWorkflowRangeFrom";
            this.spFormWorkflowRangeFrom.Size = new System.Drawing.Size(58, 22);
            this.spFormWorkflowRangeFrom.TabIndex = 92;
            this.spFormWorkflowRangeFrom.Value = new decimal(new int[] {
            21,
            0,
            0,
            -2147483648});
            // 
            // gpFormSubmissionPending
            // 
            this.gpFormSubmissionPending.AccessibleDescription = "SubmissionPending";
            this.gpFormSubmissionPending.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.gpFormSubmissionPending.Controls.Add(this.spFormWorkflowPendingExpired);
            this.gpFormSubmissionPending.Controls.Add(this.label20);
            this.gpFormSubmissionPending.Controls.Add(this.label13);
            this.gpFormSubmissionPending.Controls.Add(this.spFormWorkflowPendingLate);
            this.gpFormSubmissionPending.Controls.Add(this.spFormWorkflowPendingOverdue);
            this.gpFormSubmissionPending.Controls.Add(this.spFormWorkflowPendingDue);
            this.gpFormSubmissionPending.Controls.Add(this.spFormWorkflowPendingSoon);
            this.gpFormSubmissionPending.Controls.Add(this.label10);
            this.gpFormSubmissionPending.Controls.Add(this.label9);
            this.gpFormSubmissionPending.Controls.Add(this.label8);
            this.gpFormSubmissionPending.Controls.Add(this.label7);
            this.gpFormSubmissionPending.Location = new System.Drawing.Point(20, 569);
            this.gpFormSubmissionPending.Margin = new System.Windows.Forms.Padding(2);
            this.gpFormSubmissionPending.Name = "gpFormSubmissionPending";
            this.gpFormSubmissionPending.Padding = new System.Windows.Forms.Padding(2);
            this.gpFormSubmissionPending.Size = new System.Drawing.Size(958, 82);
            this.gpFormSubmissionPending.TabIndex = 95;
            this.gpFormSubmissionPending.TabStop = false;
            this.gpFormSubmissionPending.Text = "Submission Pending";
            // 
            // spFormWorkflowPendingExpired
            // 
            this.spFormWorkflowPendingExpired.Location = new System.Drawing.Point(452, 48);
            this.spFormWorkflowPendingExpired.Margin = new System.Windows.Forms.Padding(2);
            this.spFormWorkflowPendingExpired.Maximum = new decimal(new int[] {
            32000,
            0,
            0,
            0});
            this.spFormWorkflowPendingExpired.Minimum = new decimal(new int[] {
            30000,
            0,
            0,
            -2147483648});
            this.spFormWorkflowPendingExpired.Name = "spFormWorkflowPendingExpired";
            this.spFormWorkflowPendingExpired.Size = new System.Drawing.Size(58, 22);
            this.spFormWorkflowPendingExpired.TabIndex = 97;
            // 
            // label20
            // 
            this.label20.AccessibleDescription = "IntervalExpired";
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(449, 28);
            this.label20.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(55, 17);
            this.label20.TabIndex = 96;
            this.label20.Text = "Expired";
            // 
            // label13
            // 
            this.label13.AccessibleDescription = "TimeIntervalDays";
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(526, 48);
            this.label13.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(40, 17);
            this.label13.TabIndex = 95;
            this.label13.Text = "Days";
            // 
            // spFormWorkflowPendingLate
            // 
            this.spFormWorkflowPendingLate.Location = new System.Drawing.Point(339, 48);
            this.spFormWorkflowPendingLate.Margin = new System.Windows.Forms.Padding(2);
            this.spFormWorkflowPendingLate.Maximum = new decimal(new int[] {
            32000,
            0,
            0,
            0});
            this.spFormWorkflowPendingLate.Minimum = new decimal(new int[] {
            30000,
            0,
            0,
            -2147483648});
            this.spFormWorkflowPendingLate.Name = "spFormWorkflowPendingLate";
            this.spFormWorkflowPendingLate.Size = new System.Drawing.Size(58, 22);
            this.spFormWorkflowPendingLate.TabIndex = 94;
            this.spFormWorkflowPendingLate.Value = new decimal(new int[] {
            7,
            0,
            0,
            0});
            // 
            // spFormWorkflowPendingOverdue
            // 
            this.spFormWorkflowPendingOverdue.Location = new System.Drawing.Point(235, 48);
            this.spFormWorkflowPendingOverdue.Margin = new System.Windows.Forms.Padding(2);
            this.spFormWorkflowPendingOverdue.Maximum = new decimal(new int[] {
            32000,
            0,
            0,
            0});
            this.spFormWorkflowPendingOverdue.Minimum = new decimal(new int[] {
            30000,
            0,
            0,
            -2147483648});
            this.spFormWorkflowPendingOverdue.Name = "spFormWorkflowPendingOverdue";
            this.spFormWorkflowPendingOverdue.Size = new System.Drawing.Size(58, 22);
            this.spFormWorkflowPendingOverdue.TabIndex = 93;
            this.spFormWorkflowPendingOverdue.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // spFormWorkflowPendingDue
            // 
            this.spFormWorkflowPendingDue.Location = new System.Drawing.Point(132, 48);
            this.spFormWorkflowPendingDue.Margin = new System.Windows.Forms.Padding(2);
            this.spFormWorkflowPendingDue.Maximum = new decimal(new int[] {
            32000,
            0,
            0,
            0});
            this.spFormWorkflowPendingDue.Minimum = new decimal(new int[] {
            30000,
            0,
            0,
            -2147483648});
            this.spFormWorkflowPendingDue.Name = "spFormWorkflowPendingDue";
            this.spFormWorkflowPendingDue.Size = new System.Drawing.Size(58, 22);
            this.spFormWorkflowPendingDue.TabIndex = 92;
            // 
            // spFormWorkflowPendingSoon
            // 
            this.spFormWorkflowPendingSoon.Location = new System.Drawing.Point(32, 48);
            this.spFormWorkflowPendingSoon.Margin = new System.Windows.Forms.Padding(2);
            this.spFormWorkflowPendingSoon.Maximum = new decimal(new int[] {
            32000,
            0,
            0,
            0});
            this.spFormWorkflowPendingSoon.Minimum = new decimal(new int[] {
            30000,
            0,
            0,
            -2147483648});
            this.spFormWorkflowPendingSoon.Name = "spFormWorkflowPendingSoon";
            this.spFormWorkflowPendingSoon.Size = new System.Drawing.Size(58, 22);
            this.spFormWorkflowPendingSoon.TabIndex = 91;
            this.spFormWorkflowPendingSoon.Value = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            // 
            // label10
            // 
            this.label10.AccessibleDescription = "PendingLate";
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(336, 28);
            this.label10.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(36, 17);
            this.label10.TabIndex = 85;
            this.label10.Text = "Late";
            // 
            // label9
            // 
            this.label9.AccessibleDescription = "PendingOverdue";
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(232, 28);
            this.label9.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(63, 17);
            this.label9.TabIndex = 84;
            this.label9.Text = "Overdue";
            // 
            // label8
            // 
            this.label8.AccessibleDescription = "PendingDue";
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(130, 28);
            this.label8.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(34, 17);
            this.label8.TabIndex = 83;
            this.label8.Text = "Due";
            // 
            // label7
            // 
            this.label7.AccessibleDescription = "PendingSoon";
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(30, 28);
            this.label7.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(41, 17);
            this.label7.TabIndex = 82;
            this.label7.Text = "Soon";
            // 
            // gpFormWorkflowOptions
            // 
            this.gpFormWorkflowOptions.AccessibleDescription = "ProcessingOptions";
            this.gpFormWorkflowOptions.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.gpFormWorkflowOptions.Controls.Add(this.gpFormWorkflowDelete);
            this.gpFormWorkflowOptions.Controls.Add(this.ckFormWorkflowAllowAdjustments);
            this.gpFormWorkflowOptions.Controls.Add(this.ckFormWorkflowAllowIncomplete);
            this.gpFormWorkflowOptions.Controls.Add(this.gpFormWorkflowCreateEdit);
            this.gpFormWorkflowOptions.Controls.Add(this.groupBox5);
            this.gpFormWorkflowOptions.Controls.Add(this.groupBox4);
            this.gpFormWorkflowOptions.Controls.Add(this.groupBox3);
            this.gpFormWorkflowOptions.Controls.Add(this.gpFormWorkflowAllowReview);
            this.gpFormWorkflowOptions.Location = new System.Drawing.Point(20, 8);
            this.gpFormWorkflowOptions.Margin = new System.Windows.Forms.Padding(2);
            this.gpFormWorkflowOptions.Name = "gpFormWorkflowOptions";
            this.gpFormWorkflowOptions.Padding = new System.Windows.Forms.Padding(2);
            this.gpFormWorkflowOptions.Size = new System.Drawing.Size(958, 462);
            this.gpFormWorkflowOptions.TabIndex = 9;
            this.gpFormWorkflowOptions.TabStop = false;
            this.gpFormWorkflowOptions.Text = "Processing Options";
            // 
            // gpFormWorkflowDelete
            // 
            this.gpFormWorkflowDelete.AccessibleDescription = "Delete";
            this.gpFormWorkflowDelete.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.gpFormWorkflowDelete.Controls.Add(this.btFormWorkflowAllowDeleteTasks);
            this.gpFormWorkflowDelete.Controls.Add(this.txFormWorkflowAllowDeleteTasks);
            this.gpFormWorkflowDelete.Controls.Add(this.label50);
            this.gpFormWorkflowDelete.Controls.Add(this.ckFormSecurityAllowDelete);
            this.gpFormWorkflowDelete.Location = new System.Drawing.Point(16, 98);
            this.gpFormWorkflowDelete.Name = "gpFormWorkflowDelete";
            this.gpFormWorkflowDelete.Size = new System.Drawing.Size(918, 60);
            this.gpFormWorkflowDelete.TabIndex = 15;
            this.gpFormWorkflowDelete.TabStop = false;
            this.gpFormWorkflowDelete.Text = "Delete";
            // 
            // btFormWorkflowAllowDeleteTasks
            // 
            this.btFormWorkflowAllowDeleteTasks.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btFormWorkflowAllowDeleteTasks.Location = new System.Drawing.Point(875, 31);
            this.btFormWorkflowAllowDeleteTasks.Margin = new System.Windows.Forms.Padding(2);
            this.btFormWorkflowAllowDeleteTasks.Name = "btFormWorkflowAllowDeleteTasks";
            this.btFormWorkflowAllowDeleteTasks.Size = new System.Drawing.Size(32, 22);
            this.btFormWorkflowAllowDeleteTasks.TabIndex = 101;
            this.btFormWorkflowAllowDeleteTasks.Text = "...";
            this.btFormWorkflowAllowDeleteTasks.UseVisualStyleBackColor = true;
            this.btFormWorkflowAllowDeleteTasks.Click += new System.EventHandler(this.btFormWorkflowAllowDeleteTasks_Click);
            // 
            // txFormWorkflowAllowDeleteTasks
            // 
            this.txFormWorkflowAllowDeleteTasks.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.txFormWorkflowAllowDeleteTasks.Location = new System.Drawing.Point(475, 31);
            this.txFormWorkflowAllowDeleteTasks.Margin = new System.Windows.Forms.Padding(2);
            this.txFormWorkflowAllowDeleteTasks.Name = "txFormWorkflowAllowDeleteTasks";
            this.txFormWorkflowAllowDeleteTasks.Size = new System.Drawing.Size(391, 22);
            this.txFormWorkflowAllowDeleteTasks.TabIndex = 100;
            // 
            // label50
            // 
            this.label50.AccessibleDescription = "ScheduledTasks";
            this.label50.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.label50.Location = new System.Drawing.Point(474, 6);
            this.label50.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label50.Name = "label50";
            this.label50.Size = new System.Drawing.Size(201, 20);
            this.label50.TabIndex = 99;
            this.label50.Text = "Scheduled Tasks";
            this.label50.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolTip1.SetToolTip(this.label50, resources.GetString("label50.ToolTip"));
            // 
            // ckFormSecurityAllowDelete
            // 
            this.ckFormSecurityAllowDelete.AccessibleDescription = "DeleteAllow";
            this.ckFormSecurityAllowDelete.AutoSize = true;
            this.ckFormSecurityAllowDelete.Location = new System.Drawing.Point(19, 22);
            this.ckFormSecurityAllowDelete.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormSecurityAllowDelete.Name = "ckFormSecurityAllowDelete";
            this.ckFormSecurityAllowDelete.Size = new System.Drawing.Size(107, 21);
            this.ckFormSecurityAllowDelete.TabIndex = 7;
            this.ckFormSecurityAllowDelete.Text = "Allow Delete";
            this.ckFormSecurityAllowDelete.UseVisualStyleBackColor = true;
            // 
            // ckFormWorkflowAllowAdjustments
            // 
            this.ckFormWorkflowAllowAdjustments.AccessibleDescription = "AllowApprovalAdjustments";
            this.ckFormWorkflowAllowAdjustments.AutoSize = true;
            this.ckFormWorkflowAllowAdjustments.Location = new System.Drawing.Point(35, 163);
            this.ckFormWorkflowAllowAdjustments.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormWorkflowAllowAdjustments.Name = "ckFormWorkflowAllowAdjustments";
            this.ckFormWorkflowAllowAdjustments.Size = new System.Drawing.Size(201, 21);
            this.ckFormWorkflowAllowAdjustments.TabIndex = 14;
            this.ckFormWorkflowAllowAdjustments.Text = "Allow approval adjustments";
            this.toolTip1.SetToolTip(this.ckFormWorkflowAllowAdjustments, resources.GetString("ckFormWorkflowAllowAdjustments.ToolTip"));
            this.ckFormWorkflowAllowAdjustments.UseVisualStyleBackColor = true;
            // 
            // ckFormWorkflowAllowIncomplete
            // 
            this.ckFormWorkflowAllowIncomplete.AccessibleDescription = "AllowApprovalWhenIncomplete";
            this.ckFormWorkflowAllowIncomplete.AutoSize = true;
            this.ckFormWorkflowAllowIncomplete.Location = new System.Drawing.Point(491, 163);
            this.ckFormWorkflowAllowIncomplete.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormWorkflowAllowIncomplete.Name = "ckFormWorkflowAllowIncomplete";
            this.ckFormWorkflowAllowIncomplete.Size = new System.Drawing.Size(265, 21);
            this.ckFormWorkflowAllowIncomplete.TabIndex = 13;
            this.ckFormWorkflowAllowIncomplete.Text = "Allow approval even when incomplete";
            this.toolTip1.SetToolTip(this.ckFormWorkflowAllowIncomplete, resources.GetString("ckFormWorkflowAllowIncomplete.ToolTip"));
            this.ckFormWorkflowAllowIncomplete.UseVisualStyleBackColor = true;
            // 
            // gpFormWorkflowCreateEdit
            // 
            this.gpFormWorkflowCreateEdit.AccessibleDescription = "CreateOrEdit";
            this.gpFormWorkflowCreateEdit.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.gpFormWorkflowCreateEdit.Controls.Add(this.ckFormWorkflowPreventFutureDates);
            this.gpFormWorkflowCreateEdit.Controls.Add(this.ckFormWorkflowAllowCreate);
            this.gpFormWorkflowCreateEdit.Controls.Add(this.btFormWorkflowAllowCreateTasks);
            this.gpFormWorkflowCreateEdit.Controls.Add(this.txFormWorkflowAllowCreateTasks);
            this.gpFormWorkflowCreateEdit.Controls.Add(this.label27);
            this.gpFormWorkflowCreateEdit.Location = new System.Drawing.Point(16, 19);
            this.gpFormWorkflowCreateEdit.Margin = new System.Windows.Forms.Padding(2);
            this.gpFormWorkflowCreateEdit.Name = "gpFormWorkflowCreateEdit";
            this.gpFormWorkflowCreateEdit.Padding = new System.Windows.Forms.Padding(2);
            this.gpFormWorkflowCreateEdit.Size = new System.Drawing.Size(918, 74);
            this.gpFormWorkflowCreateEdit.TabIndex = 12;
            this.gpFormWorkflowCreateEdit.TabStop = false;
            this.gpFormWorkflowCreateEdit.Text = "Create or Edit";
            // 
            // ckFormWorkflowPreventFutureDates
            // 
            this.ckFormWorkflowPreventFutureDates.AccessibleDescription = "PreventFutureScheduledDates";
            this.ckFormWorkflowPreventFutureDates.AutoSize = true;
            this.ckFormWorkflowPreventFutureDates.Location = new System.Drawing.Point(19, 46);
            this.ckFormWorkflowPreventFutureDates.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormWorkflowPreventFutureDates.Name = "ckFormWorkflowPreventFutureDates";
            this.ckFormWorkflowPreventFutureDates.Size = new System.Drawing.Size(228, 21);
            this.ckFormWorkflowPreventFutureDates.TabIndex = 98;
            this.ckFormWorkflowPreventFutureDates.Text = "Prevent future scheduled dates";
            this.toolTip1.SetToolTip(this.ckFormWorkflowPreventFutureDates, resources.GetString("ckFormWorkflowPreventFutureDates.ToolTip"));
            this.ckFormWorkflowPreventFutureDates.UseVisualStyleBackColor = true;
            // 
            // ckFormWorkflowAllowCreate
            // 
            this.ckFormWorkflowAllowCreate.AccessibleDescription = "Enabled";
            this.ckFormWorkflowAllowCreate.AutoSize = true;
            this.ckFormWorkflowAllowCreate.Location = new System.Drawing.Point(19, 21);
            this.ckFormWorkflowAllowCreate.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormWorkflowAllowCreate.Name = "ckFormWorkflowAllowCreate";
            this.ckFormWorkflowAllowCreate.Size = new System.Drawing.Size(82, 21);
            this.ckFormWorkflowAllowCreate.TabIndex = 99;
            this.ckFormWorkflowAllowCreate.Text = "Enabled";
            this.toolTip1.SetToolTip(this.ckFormWorkflowAllowCreate, "Enable to allow the creation or editing of data records.\r\n\r\nWhen unchecked new r" +
        "ecords or the edting of existing records will be prevented making the data in th" +
        "e Table read only.\r\n");
            this.ckFormWorkflowAllowCreate.UseVisualStyleBackColor = true;
            // 
            // btFormWorkflowAllowCreateTasks
            // 
            this.btFormWorkflowAllowCreateTasks.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btFormWorkflowAllowCreateTasks.Location = new System.Drawing.Point(875, 38);
            this.btFormWorkflowAllowCreateTasks.Margin = new System.Windows.Forms.Padding(2);
            this.btFormWorkflowAllowCreateTasks.Name = "btFormWorkflowAllowCreateTasks";
            this.btFormWorkflowAllowCreateTasks.Size = new System.Drawing.Size(32, 22);
            this.btFormWorkflowAllowCreateTasks.TabIndex = 98;
            this.btFormWorkflowAllowCreateTasks.Text = "...";
            this.btFormWorkflowAllowCreateTasks.UseVisualStyleBackColor = true;
            this.btFormWorkflowAllowCreateTasks.Click += new System.EventHandler(this.btFormWorkflowAllowCreateTasks_Click);
            // 
            // txFormWorkflowAllowCreateTasks
            // 
            this.txFormWorkflowAllowCreateTasks.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.txFormWorkflowAllowCreateTasks.Location = new System.Drawing.Point(475, 38);
            this.txFormWorkflowAllowCreateTasks.Margin = new System.Windows.Forms.Padding(2);
            this.txFormWorkflowAllowCreateTasks.Name = "txFormWorkflowAllowCreateTasks";
            this.txFormWorkflowAllowCreateTasks.Size = new System.Drawing.Size(391, 22);
            this.txFormWorkflowAllowCreateTasks.TabIndex = 97;
            // 
            // label27
            // 
            this.label27.AccessibleDescription = "ScheduledTasks";
            this.label27.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.label27.Location = new System.Drawing.Point(474, 13);
            this.label27.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(201, 20);
            this.label27.TabIndex = 8;
            this.label27.Text = "Scheduled Tasks";
            this.label27.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolTip1.SetToolTip(this.label27, resources.GetString("label27.ToolTip"));
            // 
            // groupBox5
            // 
            this.groupBox5.AccessibleDescription = "ApprovalThirdLevel";
            this.groupBox5.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.groupBox5.Controls.Add(this.label46);
            this.groupBox5.Controls.Add(this.ckFormWorkflowAllowApproval3CustomLabelShow);
            this.groupBox5.Controls.Add(this.txFormWorkflowAllowApproval3CustomLabel);
            this.groupBox5.Controls.Add(this.txFormWorkflowAllowApproval3Tasks);
            this.groupBox5.Controls.Add(this.btFormWorkflowAllowApproval3Tasks);
            this.groupBox5.Controls.Add(this.label26);
            this.groupBox5.Controls.Add(this.ckFormWorkflowAllowApprova3);
            this.groupBox5.Location = new System.Drawing.Point(16, 392);
            this.groupBox5.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox5.Size = new System.Drawing.Size(918, 64);
            this.groupBox5.TabIndex = 11;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Third Level Approval";
            // 
            // label46
            // 
            this.label46.AccessibleDescription = "CustomLabel";
            this.label46.AutoSize = true;
            this.label46.Location = new System.Drawing.Point(133, 13);
            this.label46.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label46.Name = "label46";
            this.label46.Size = new System.Drawing.Size(94, 17);
            this.label46.TabIndex = 104;
            this.label46.Text = "Custom Label";
            // 
            // ckFormWorkflowAllowApproval3CustomLabelShow
            // 
            this.ckFormWorkflowAllowApproval3CustomLabelShow.AccessibleDescription = "OptionShow";
            this.ckFormWorkflowAllowApproval3CustomLabelShow.AutoSize = true;
            this.ckFormWorkflowAllowApproval3CustomLabelShow.Location = new System.Drawing.Point(312, 35);
            this.ckFormWorkflowAllowApproval3CustomLabelShow.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormWorkflowAllowApproval3CustomLabelShow.Name = "ckFormWorkflowAllowApproval3CustomLabelShow";
            this.ckFormWorkflowAllowApproval3CustomLabelShow.Size = new System.Drawing.Size(64, 21);
            this.ckFormWorkflowAllowApproval3CustomLabelShow.TabIndex = 103;
            this.ckFormWorkflowAllowApproval3CustomLabelShow.Text = "Show";
            this.toolTip1.SetToolTip(this.ckFormWorkflowAllowApproval3CustomLabelShow, "Show the label beside the checkbox in the Form List in addition to the floating " +
        "tooltip");
            this.ckFormWorkflowAllowApproval3CustomLabelShow.UseVisualStyleBackColor = true;
            // 
            // txFormWorkflowAllowApproval3CustomLabel
            // 
            this.txFormWorkflowAllowApproval3CustomLabel.Location = new System.Drawing.Point(136, 35);
            this.txFormWorkflowAllowApproval3CustomLabel.Margin = new System.Windows.Forms.Padding(2);
            this.txFormWorkflowAllowApproval3CustomLabel.Name = "txFormWorkflowAllowApproval3CustomLabel";
            this.txFormWorkflowAllowApproval3CustomLabel.Size = new System.Drawing.Size(162, 22);
            this.txFormWorkflowAllowApproval3CustomLabel.TabIndex = 102;
            // 
            // txFormWorkflowAllowApproval3Tasks
            // 
            this.txFormWorkflowAllowApproval3Tasks.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.txFormWorkflowAllowApproval3Tasks.Location = new System.Drawing.Point(475, 34);
            this.txFormWorkflowAllowApproval3Tasks.Margin = new System.Windows.Forms.Padding(2);
            this.txFormWorkflowAllowApproval3Tasks.Name = "txFormWorkflowAllowApproval3Tasks";
            this.txFormWorkflowAllowApproval3Tasks.Size = new System.Drawing.Size(391, 22);
            this.txFormWorkflowAllowApproval3Tasks.TabIndex = 97;
            // 
            // btFormWorkflowAllowApproval3Tasks
            // 
            this.btFormWorkflowAllowApproval3Tasks.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btFormWorkflowAllowApproval3Tasks.Location = new System.Drawing.Point(875, 35);
            this.btFormWorkflowAllowApproval3Tasks.Margin = new System.Windows.Forms.Padding(2);
            this.btFormWorkflowAllowApproval3Tasks.Name = "btFormWorkflowAllowApproval3Tasks";
            this.btFormWorkflowAllowApproval3Tasks.Size = new System.Drawing.Size(32, 22);
            this.btFormWorkflowAllowApproval3Tasks.TabIndex = 98;
            this.btFormWorkflowAllowApproval3Tasks.Text = "...";
            this.btFormWorkflowAllowApproval3Tasks.UseVisualStyleBackColor = true;
            this.btFormWorkflowAllowApproval3Tasks.Click += new System.EventHandler(this.btFormWorkflowAllowApproval3Tasks_Click);
            // 
            // label26
            // 
            this.label26.AccessibleDescription = "ScheduledTasks";
            this.label26.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.label26.Location = new System.Drawing.Point(474, 11);
            this.label26.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(201, 20);
            this.label26.TabIndex = 8;
            this.label26.Text = "Scheduled Tasks";
            this.label26.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolTip1.SetToolTip(this.label26, resources.GetString("label26.ToolTip"));
            // 
            // ckFormWorkflowAllowApprova3
            // 
            this.ckFormWorkflowAllowApprova3.AccessibleDescription = "Enabled";
            this.ckFormWorkflowAllowApprova3.AutoSize = true;
            this.ckFormWorkflowAllowApprova3.Location = new System.Drawing.Point(19, 34);
            this.ckFormWorkflowAllowApprova3.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormWorkflowAllowApprova3.Name = "ckFormWorkflowAllowApprova3";
            this.ckFormWorkflowAllowApprova3.Size = new System.Drawing.Size(82, 21);
            this.ckFormWorkflowAllowApprova3.TabIndex = 6;
            this.ckFormWorkflowAllowApprova3.Text = "Enabled";
            this.ckFormWorkflowAllowApprova3.UseVisualStyleBackColor = true;
            // 
            // groupBox4
            // 
            this.groupBox4.AccessibleDescription = "ApprovalSecondLevel";
            this.groupBox4.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.groupBox4.Controls.Add(this.label45);
            this.groupBox4.Controls.Add(this.ckFormWorkflowAllowApproval2CustomLabelShow);
            this.groupBox4.Controls.Add(this.txFormWorkflowAllowApproval2CustomLabel);
            this.groupBox4.Controls.Add(this.txFormWorkflowAllowApproval2Tasks);
            this.groupBox4.Controls.Add(this.btFormWorkflowAllowApproval2Tasks);
            this.groupBox4.Controls.Add(this.label25);
            this.groupBox4.Controls.Add(this.ckFormWorkflowAllowApprova2);
            this.groupBox4.Location = new System.Drawing.Point(16, 324);
            this.groupBox4.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox4.Size = new System.Drawing.Size(918, 64);
            this.groupBox4.TabIndex = 10;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Second Level Approval";
            // 
            // label45
            // 
            this.label45.AccessibleDescription = "CustomLabel";
            this.label45.AutoSize = true;
            this.label45.Location = new System.Drawing.Point(133, 13);
            this.label45.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label45.Name = "label45";
            this.label45.Size = new System.Drawing.Size(94, 17);
            this.label45.TabIndex = 104;
            this.label45.Text = "Custom Label";
            // 
            // ckFormWorkflowAllowApproval2CustomLabelShow
            // 
            this.ckFormWorkflowAllowApproval2CustomLabelShow.AccessibleDescription = "OptionShow";
            this.ckFormWorkflowAllowApproval2CustomLabelShow.AutoSize = true;
            this.ckFormWorkflowAllowApproval2CustomLabelShow.Location = new System.Drawing.Point(312, 35);
            this.ckFormWorkflowAllowApproval2CustomLabelShow.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormWorkflowAllowApproval2CustomLabelShow.Name = "ckFormWorkflowAllowApproval2CustomLabelShow";
            this.ckFormWorkflowAllowApproval2CustomLabelShow.Size = new System.Drawing.Size(64, 21);
            this.ckFormWorkflowAllowApproval2CustomLabelShow.TabIndex = 103;
            this.ckFormWorkflowAllowApproval2CustomLabelShow.Text = "Show";
            this.toolTip1.SetToolTip(this.ckFormWorkflowAllowApproval2CustomLabelShow, "Show the label beside the checkbox in the Form List in addition to the floating " +
        "tooltip");
            this.ckFormWorkflowAllowApproval2CustomLabelShow.UseVisualStyleBackColor = true;
            // 
            // txFormWorkflowAllowApproval2CustomLabel
            // 
            this.txFormWorkflowAllowApproval2CustomLabel.Location = new System.Drawing.Point(136, 35);
            this.txFormWorkflowAllowApproval2CustomLabel.Margin = new System.Windows.Forms.Padding(2);
            this.txFormWorkflowAllowApproval2CustomLabel.Name = "txFormWorkflowAllowApproval2CustomLabel";
            this.txFormWorkflowAllowApproval2CustomLabel.Size = new System.Drawing.Size(162, 22);
            this.txFormWorkflowAllowApproval2CustomLabel.TabIndex = 102;
            // 
            // txFormWorkflowAllowApproval2Tasks
            // 
            this.txFormWorkflowAllowApproval2Tasks.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.txFormWorkflowAllowApproval2Tasks.Location = new System.Drawing.Point(475, 35);
            this.txFormWorkflowAllowApproval2Tasks.Margin = new System.Windows.Forms.Padding(2);
            this.txFormWorkflowAllowApproval2Tasks.Name = "txFormWorkflowAllowApproval2Tasks";
            this.txFormWorkflowAllowApproval2Tasks.Size = new System.Drawing.Size(391, 22);
            this.txFormWorkflowAllowApproval2Tasks.TabIndex = 97;
            // 
            // btFormWorkflowAllowApproval2Tasks
            // 
            this.btFormWorkflowAllowApproval2Tasks.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btFormWorkflowAllowApproval2Tasks.Location = new System.Drawing.Point(875, 35);
            this.btFormWorkflowAllowApproval2Tasks.Margin = new System.Windows.Forms.Padding(2);
            this.btFormWorkflowAllowApproval2Tasks.Name = "btFormWorkflowAllowApproval2Tasks";
            this.btFormWorkflowAllowApproval2Tasks.Size = new System.Drawing.Size(32, 25);
            this.btFormWorkflowAllowApproval2Tasks.TabIndex = 98;
            this.btFormWorkflowAllowApproval2Tasks.Text = "...";
            this.btFormWorkflowAllowApproval2Tasks.UseVisualStyleBackColor = true;
            this.btFormWorkflowAllowApproval2Tasks.Click += new System.EventHandler(this.btFormWorkflowAllowApproval2Tasks_Click);
            // 
            // label25
            // 
            this.label25.AccessibleDescription = "ScheduledTasks";
            this.label25.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.label25.Location = new System.Drawing.Point(474, 10);
            this.label25.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(201, 20);
            this.label25.TabIndex = 8;
            this.label25.Text = "Scheduled Tasks";
            this.label25.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolTip1.SetToolTip(this.label25, resources.GetString("label25.ToolTip"));
            // 
            // ckFormWorkflowAllowApprova2
            // 
            this.ckFormWorkflowAllowApprova2.AccessibleDescription = "Enabled";
            this.ckFormWorkflowAllowApprova2.AutoSize = true;
            this.ckFormWorkflowAllowApprova2.Location = new System.Drawing.Point(19, 33);
            this.ckFormWorkflowAllowApprova2.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormWorkflowAllowApprova2.Name = "ckFormWorkflowAllowApprova2";
            this.ckFormWorkflowAllowApprova2.Size = new System.Drawing.Size(82, 21);
            this.ckFormWorkflowAllowApprova2.TabIndex = 5;
            this.ckFormWorkflowAllowApprova2.Text = "Enabled";
            this.ckFormWorkflowAllowApprova2.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.AccessibleDescription = "ApprovalFirstLevel";
            this.groupBox3.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.groupBox3.Controls.Add(this.label44);
            this.groupBox3.Controls.Add(this.ckFormWorkflowAllowApproval1CustomLabelShow);
            this.groupBox3.Controls.Add(this.txFormWorkflowAllowApproval1CustomLabel);
            this.groupBox3.Controls.Add(this.txFormWorkflowAllowApproval1Tasks);
            this.groupBox3.Controls.Add(this.btFormWorkflowAllowApproval1Tasks);
            this.groupBox3.Controls.Add(this.label24);
            this.groupBox3.Controls.Add(this.ckFormWorkflowAllowApprova1);
            this.groupBox3.Location = new System.Drawing.Point(16, 256);
            this.groupBox3.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox3.Size = new System.Drawing.Size(918, 64);
            this.groupBox3.TabIndex = 9;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "First Level Approval";
            // 
            // label44
            // 
            this.label44.AccessibleDescription = "CustomLabel";
            this.label44.AutoSize = true;
            this.label44.Location = new System.Drawing.Point(133, 13);
            this.label44.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label44.Name = "label44";
            this.label44.Size = new System.Drawing.Size(94, 17);
            this.label44.TabIndex = 104;
            this.label44.Text = "Custom Label";
            // 
            // ckFormWorkflowAllowApproval1CustomLabelShow
            // 
            this.ckFormWorkflowAllowApproval1CustomLabelShow.AccessibleDescription = "OptionShow";
            this.ckFormWorkflowAllowApproval1CustomLabelShow.AutoSize = true;
            this.ckFormWorkflowAllowApproval1CustomLabelShow.Location = new System.Drawing.Point(312, 35);
            this.ckFormWorkflowAllowApproval1CustomLabelShow.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormWorkflowAllowApproval1CustomLabelShow.Name = "ckFormWorkflowAllowApproval1CustomLabelShow";
            this.ckFormWorkflowAllowApproval1CustomLabelShow.Size = new System.Drawing.Size(64, 21);
            this.ckFormWorkflowAllowApproval1CustomLabelShow.TabIndex = 103;
            this.ckFormWorkflowAllowApproval1CustomLabelShow.Text = "Show";
            this.toolTip1.SetToolTip(this.ckFormWorkflowAllowApproval1CustomLabelShow, "Show the label beside the checkbox in the Form List in addition to the floating " +
        "tooltip");
            this.ckFormWorkflowAllowApproval1CustomLabelShow.UseVisualStyleBackColor = true;
            // 
            // txFormWorkflowAllowApproval1CustomLabel
            // 
            this.txFormWorkflowAllowApproval1CustomLabel.Location = new System.Drawing.Point(136, 35);
            this.txFormWorkflowAllowApproval1CustomLabel.Margin = new System.Windows.Forms.Padding(2);
            this.txFormWorkflowAllowApproval1CustomLabel.Name = "txFormWorkflowAllowApproval1CustomLabel";
            this.txFormWorkflowAllowApproval1CustomLabel.Size = new System.Drawing.Size(162, 22);
            this.txFormWorkflowAllowApproval1CustomLabel.TabIndex = 102;
            // 
            // txFormWorkflowAllowApproval1Tasks
            // 
            this.txFormWorkflowAllowApproval1Tasks.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.txFormWorkflowAllowApproval1Tasks.Location = new System.Drawing.Point(475, 32);
            this.txFormWorkflowAllowApproval1Tasks.Margin = new System.Windows.Forms.Padding(2);
            this.txFormWorkflowAllowApproval1Tasks.Name = "txFormWorkflowAllowApproval1Tasks";
            this.txFormWorkflowAllowApproval1Tasks.Size = new System.Drawing.Size(391, 22);
            this.txFormWorkflowAllowApproval1Tasks.TabIndex = 97;
            // 
            // btFormWorkflowAllowApproval1Tasks
            // 
            this.btFormWorkflowAllowApproval1Tasks.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btFormWorkflowAllowApproval1Tasks.Location = new System.Drawing.Point(875, 35);
            this.btFormWorkflowAllowApproval1Tasks.Margin = new System.Windows.Forms.Padding(2);
            this.btFormWorkflowAllowApproval1Tasks.Name = "btFormWorkflowAllowApproval1Tasks";
            this.btFormWorkflowAllowApproval1Tasks.Size = new System.Drawing.Size(32, 22);
            this.btFormWorkflowAllowApproval1Tasks.TabIndex = 98;
            this.btFormWorkflowAllowApproval1Tasks.Text = "...";
            this.btFormWorkflowAllowApproval1Tasks.UseVisualStyleBackColor = true;
            this.btFormWorkflowAllowApproval1Tasks.Click += new System.EventHandler(this.btFormWorkflowAllowApproval1Tasks_Click);
            // 
            // label24
            // 
            this.label24.AccessibleDescription = "ScheduledTasks";
            this.label24.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.label24.Location = new System.Drawing.Point(474, 10);
            this.label24.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(201, 20);
            this.label24.TabIndex = 8;
            this.label24.Text = "Scheduled Tasks";
            this.label24.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolTip1.SetToolTip(this.label24, resources.GetString("label24.ToolTip"));
            // 
            // ckFormWorkflowAllowApprova1
            // 
            this.ckFormWorkflowAllowApprova1.AccessibleDescription = "Enabled";
            this.ckFormWorkflowAllowApprova1.AutoSize = true;
            this.ckFormWorkflowAllowApprova1.Location = new System.Drawing.Point(19, 32);
            this.ckFormWorkflowAllowApprova1.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormWorkflowAllowApprova1.Name = "ckFormWorkflowAllowApprova1";
            this.ckFormWorkflowAllowApprova1.Size = new System.Drawing.Size(82, 21);
            this.ckFormWorkflowAllowApprova1.TabIndex = 4;
            this.ckFormWorkflowAllowApprova1.Text = "Enabled";
            this.ckFormWorkflowAllowApprova1.UseVisualStyleBackColor = true;
            // 
            // gpFormWorkflowAllowReview
            // 
            this.gpFormWorkflowAllowReview.AccessibleDescription = "Review";
            this.gpFormWorkflowAllowReview.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.gpFormWorkflowAllowReview.Controls.Add(this.label43);
            this.gpFormWorkflowAllowReview.Controls.Add(this.txFormWorkflowAllowReviewTasks);
            this.gpFormWorkflowAllowReview.Controls.Add(this.ckFormWorkflowAllowReviewCustomLabelShow);
            this.gpFormWorkflowAllowReview.Controls.Add(this.txFormWorkflowAllowReviewCustomLabel);
            this.gpFormWorkflowAllowReview.Controls.Add(this.btFormWorkflowAllowReviewTasks);
            this.gpFormWorkflowAllowReview.Controls.Add(this.label23);
            this.gpFormWorkflowAllowReview.Controls.Add(this.ckFormWorkflowAllowReview);
            this.gpFormWorkflowAllowReview.Location = new System.Drawing.Point(16, 188);
            this.gpFormWorkflowAllowReview.Margin = new System.Windows.Forms.Padding(2);
            this.gpFormWorkflowAllowReview.Name = "gpFormWorkflowAllowReview";
            this.gpFormWorkflowAllowReview.Padding = new System.Windows.Forms.Padding(2);
            this.gpFormWorkflowAllowReview.Size = new System.Drawing.Size(918, 64);
            this.gpFormWorkflowAllowReview.TabIndex = 8;
            this.gpFormWorkflowAllowReview.TabStop = false;
            this.gpFormWorkflowAllowReview.Text = "Review";
            // 
            // label43
            // 
            this.label43.AccessibleDescription = "CustomLabel";
            this.label43.AutoSize = true;
            this.label43.Location = new System.Drawing.Point(133, 13);
            this.label43.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label43.Name = "label43";
            this.label43.Size = new System.Drawing.Size(94, 17);
            this.label43.TabIndex = 101;
            this.label43.Text = "Custom Label";
            // 
            // txFormWorkflowAllowReviewTasks
            // 
            this.txFormWorkflowAllowReviewTasks.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.txFormWorkflowAllowReviewTasks.Location = new System.Drawing.Point(477, 35);
            this.txFormWorkflowAllowReviewTasks.Margin = new System.Windows.Forms.Padding(2);
            this.txFormWorkflowAllowReviewTasks.Name = "txFormWorkflowAllowReviewTasks";
            this.txFormWorkflowAllowReviewTasks.Size = new System.Drawing.Size(389, 22);
            this.txFormWorkflowAllowReviewTasks.TabIndex = 97;
            // 
            // ckFormWorkflowAllowReviewCustomLabelShow
            // 
            this.ckFormWorkflowAllowReviewCustomLabelShow.AccessibleDescription = "OptionShow";
            this.ckFormWorkflowAllowReviewCustomLabelShow.AutoSize = true;
            this.ckFormWorkflowAllowReviewCustomLabelShow.Location = new System.Drawing.Point(312, 35);
            this.ckFormWorkflowAllowReviewCustomLabelShow.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormWorkflowAllowReviewCustomLabelShow.Name = "ckFormWorkflowAllowReviewCustomLabelShow";
            this.ckFormWorkflowAllowReviewCustomLabelShow.Size = new System.Drawing.Size(64, 21);
            this.ckFormWorkflowAllowReviewCustomLabelShow.TabIndex = 100;
            this.ckFormWorkflowAllowReviewCustomLabelShow.Text = "Show";
            this.toolTip1.SetToolTip(this.ckFormWorkflowAllowReviewCustomLabelShow, "Show the label beside the checkbox in the Form List in addition to the floating " +
        "tooltip");
            this.ckFormWorkflowAllowReviewCustomLabelShow.UseVisualStyleBackColor = true;
            // 
            // txFormWorkflowAllowReviewCustomLabel
            // 
            this.txFormWorkflowAllowReviewCustomLabel.Location = new System.Drawing.Point(136, 35);
            this.txFormWorkflowAllowReviewCustomLabel.Margin = new System.Windows.Forms.Padding(2);
            this.txFormWorkflowAllowReviewCustomLabel.Name = "txFormWorkflowAllowReviewCustomLabel";
            this.txFormWorkflowAllowReviewCustomLabel.Size = new System.Drawing.Size(162, 22);
            this.txFormWorkflowAllowReviewCustomLabel.TabIndex = 99;
            // 
            // btFormWorkflowAllowReviewTasks
            // 
            this.btFormWorkflowAllowReviewTasks.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btFormWorkflowAllowReviewTasks.Location = new System.Drawing.Point(875, 35);
            this.btFormWorkflowAllowReviewTasks.Margin = new System.Windows.Forms.Padding(2);
            this.btFormWorkflowAllowReviewTasks.Name = "btFormWorkflowAllowReviewTasks";
            this.btFormWorkflowAllowReviewTasks.Size = new System.Drawing.Size(32, 22);
            this.btFormWorkflowAllowReviewTasks.TabIndex = 98;
            this.btFormWorkflowAllowReviewTasks.Text = "...";
            this.btFormWorkflowAllowReviewTasks.UseVisualStyleBackColor = true;
            this.btFormWorkflowAllowReviewTasks.Click += new System.EventHandler(this.btFormWorkflowAllowReviewTasks_Click);
            // 
            // label23
            // 
            this.label23.AccessibleDescription = "ScheduledTasks";
            this.label23.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.label23.Location = new System.Drawing.Point(474, 10);
            this.label23.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(201, 20);
            this.label23.TabIndex = 8;
            this.label23.Text = "Scheduled Tasks";
            this.label23.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolTip1.SetToolTip(this.label23, resources.GetString("label23.ToolTip"));
            // 
            // ckFormWorkflowAllowReview
            // 
            this.ckFormWorkflowAllowReview.AccessibleDescription = "Enabled";
            this.ckFormWorkflowAllowReview.AutoSize = true;
            this.ckFormWorkflowAllowReview.Location = new System.Drawing.Point(19, 34);
            this.ckFormWorkflowAllowReview.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormWorkflowAllowReview.Name = "ckFormWorkflowAllowReview";
            this.ckFormWorkflowAllowReview.Size = new System.Drawing.Size(82, 21);
            this.ckFormWorkflowAllowReview.TabIndex = 3;
            this.ckFormWorkflowAllowReview.Text = "Enabled";
            this.ckFormWorkflowAllowReview.UseVisualStyleBackColor = true;
            // 
            // gpFormSubmissionFinalization
            // 
            this.gpFormSubmissionFinalization.AccessibleDescription = "SubmissionFinalization";
            this.gpFormSubmissionFinalization.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.gpFormSubmissionFinalization.Controls.Add(this.spFormWorkflowFinalExpired);
            this.gpFormSubmissionFinalization.Controls.Add(this.label21);
            this.gpFormSubmissionFinalization.Controls.Add(this.label19);
            this.gpFormSubmissionFinalization.Controls.Add(this.txFormWorkflowFinalStatusList);
            this.gpFormSubmissionFinalization.Controls.Add(this.label11);
            this.gpFormSubmissionFinalization.Controls.Add(this.spFormWorkflowFinalLate);
            this.gpFormSubmissionFinalization.Controls.Add(this.spFormWorkflowFinalOverdue);
            this.gpFormSubmissionFinalization.Controls.Add(this.spFormWorkflowFinalDue);
            this.gpFormSubmissionFinalization.Controls.Add(this.spFormWorkflowFinalSoon);
            this.gpFormSubmissionFinalization.Controls.Add(this.label14);
            this.gpFormSubmissionFinalization.Controls.Add(this.label15);
            this.gpFormSubmissionFinalization.Controls.Add(this.label16);
            this.gpFormSubmissionFinalization.Controls.Add(this.label17);
            this.gpFormSubmissionFinalization.Location = new System.Drawing.Point(20, 655);
            this.gpFormSubmissionFinalization.Margin = new System.Windows.Forms.Padding(2);
            this.gpFormSubmissionFinalization.Name = "gpFormSubmissionFinalization";
            this.gpFormSubmissionFinalization.Padding = new System.Windows.Forms.Padding(2);
            this.gpFormSubmissionFinalization.Size = new System.Drawing.Size(958, 82);
            this.gpFormSubmissionFinalization.TabIndex = 96;
            this.gpFormSubmissionFinalization.TabStop = false;
            this.gpFormSubmissionFinalization.Text = "Submission Finalisation";
            // 
            // spFormWorkflowFinalExpired
            // 
            this.spFormWorkflowFinalExpired.Location = new System.Drawing.Point(451, 52);
            this.spFormWorkflowFinalExpired.Margin = new System.Windows.Forms.Padding(2);
            this.spFormWorkflowFinalExpired.Maximum = new decimal(new int[] {
            32000,
            0,
            0,
            0});
            this.spFormWorkflowFinalExpired.Minimum = new decimal(new int[] {
            30000,
            0,
            0,
            -2147483648});
            this.spFormWorkflowFinalExpired.Name = "spFormWorkflowFinalExpired";
            this.spFormWorkflowFinalExpired.Size = new System.Drawing.Size(58, 22);
            this.spFormWorkflowFinalExpired.TabIndex = 99;
            this.spFormWorkflowFinalExpired.Value = new decimal(new int[] {
            60,
            0,
            0,
            0});
            // 
            // label21
            // 
            this.label21.AccessibleDescription = "IntervalExpired";
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(448, 32);
            this.label21.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(55, 17);
            this.label21.TabIndex = 98;
            this.label21.Text = "Expired";
            // 
            // label19
            // 
            this.label19.AccessibleDescription = "StatusFinalisedList";
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(641, 31);
            this.label19.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(134, 17);
            this.label19.TabIndex = 97;
            this.label19.Text = "Finalised Status List";
            this.label19.Visible = false;
            // 
            // txFormWorkflowFinalStatusList
            // 
            this.txFormWorkflowFinalStatusList.BackColor = System.Drawing.SystemColors.Highlight;
            this.txFormWorkflowFinalStatusList.Location = new System.Drawing.Point(644, 51);
            this.txFormWorkflowFinalStatusList.Margin = new System.Windows.Forms.Padding(2);
            this.txFormWorkflowFinalStatusList.Name = "txFormWorkflowFinalStatusList";
            this.txFormWorkflowFinalStatusList.Size = new System.Drawing.Size(290, 22);
            this.txFormWorkflowFinalStatusList.TabIndex = 96;
            this.txFormWorkflowFinalStatusList.Visible = false;
            // 
            // label11
            // 
            this.label11.AccessibleDescription = "TimeIntervalDays";
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(525, 51);
            this.label11.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(40, 17);
            this.label11.TabIndex = 95;
            this.label11.Text = "Days";
            // 
            // spFormWorkflowFinalLate
            // 
            this.spFormWorkflowFinalLate.Location = new System.Drawing.Point(338, 50);
            this.spFormWorkflowFinalLate.Margin = new System.Windows.Forms.Padding(2);
            this.spFormWorkflowFinalLate.Maximum = new decimal(new int[] {
            32000,
            0,
            0,
            0});
            this.spFormWorkflowFinalLate.Minimum = new decimal(new int[] {
            30000,
            0,
            0,
            -2147483648});
            this.spFormWorkflowFinalLate.Name = "spFormWorkflowFinalLate";
            this.spFormWorkflowFinalLate.Size = new System.Drawing.Size(58, 22);
            this.spFormWorkflowFinalLate.TabIndex = 94;
            this.spFormWorkflowFinalLate.Value = new decimal(new int[] {
            7,
            0,
            0,
            0});
            // 
            // spFormWorkflowFinalOverdue
            // 
            this.spFormWorkflowFinalOverdue.Location = new System.Drawing.Point(234, 50);
            this.spFormWorkflowFinalOverdue.Margin = new System.Windows.Forms.Padding(2);
            this.spFormWorkflowFinalOverdue.Maximum = new decimal(new int[] {
            32000,
            0,
            0,
            0});
            this.spFormWorkflowFinalOverdue.Minimum = new decimal(new int[] {
            30000,
            0,
            0,
            -2147483648});
            this.spFormWorkflowFinalOverdue.Name = "spFormWorkflowFinalOverdue";
            this.spFormWorkflowFinalOverdue.Size = new System.Drawing.Size(58, 22);
            this.spFormWorkflowFinalOverdue.TabIndex = 93;
        }
        #endregion
    }
}
