/*
 * Sets the layout, tooltips and change handlers for the file-to-text action, the action list
 * buttons and the trigger schedule controls.
 */
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace galrarix.Windows.Scheduler;

public partial class ScheduleTask : Form
{
    /// <summary>
    /// The trigger details group starts disabled, and the longer tooltips are read from the form's
    /// resources.
    /// </summary>
    private void InitializeComponentPart13()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScheduleTask));
        this.groupBox32.Location = new System.Drawing.Point(10, 198);
        this.groupBox32.Name = "groupBox32";
        this.groupBox32.Size = new System.Drawing.Size(916, 164);
        this.groupBox32.TabIndex = 113;
        this.groupBox32.TabStop = false;
        this.groupBox32.Text = "Save As";
        // label183
        this.label183.AccessibleDescription = "TaskParameterName";
        this.label183.AutoSize = true;
        this.label183.Location = new System.Drawing.Point(28, 87);
        this.label183.Name = "label183";
        this.label183.Size = new System.Drawing.Size(150, 17);
        this.label183.TabIndex = 145;
        this.label183.Text = "Task Parameter Name";
        this.toolTip1.SetToolTip(this.label183, "Save the text results as a Task Parameter Name\r\n\r\nThis can then be used by other " +
                "Actions like Log Message to retrieve the results\r\n");
        // txActionFileToTextTaskNameSaveAs
        this.txActionFileToTextTaskNameSaveAs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.txActionFileToTextTaskNameSaveAs.Location = new System.Drawing.Point(31, 107);
        this.txActionFileToTextTaskNameSaveAs.Name = "txActionFileToTextTaskNameSaveAs";
        this.txActionFileToTextTaskNameSaveAs.Size = new System.Drawing.Size(190, 22);
        this.txActionFileToTextTaskNameSaveAs.TabIndex = 144;
        this.txActionFileToTextTaskNameSaveAs.TextChanged += new System.EventHandler(this.txActionFileToTextTaskNameSaveAs_TextChanged);
        // label182
        this.label182.AccessibleDescription = "FileText";
        this.label182.AutoSize = true;
        this.label182.Location = new System.Drawing.Point(28, 34);
        this.label182.Name = "label182";
        this.label182.Size = new System.Drawing.Size(61, 17);
        this.label182.TabIndex = 142;
        this.label182.Text = "Text File";
        this.toolTip1.SetToolTip(this.label182, "Save the Document file as a Text file\r\n\r\nMyInvoice1234.txt\r\nor\r\nMyInvoice1234.txt\r" +
                "\nor\r\n{_Year}{_Month}Accounts\\Account{%AccCode}.txt");
        // btActionFileToTextFileNameSaveAs2
        this.btActionFileToTextFileNameSaveAs2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.btActionFileToTextFileNameSaveAs2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.btActionFileToTextFileNameSaveAs2.Location = new System.Drawing.Point(834, 52);
        this.btActionFileToTextFileNameSaveAs2.Name = "btActionFileToTextFileNameSaveAs2";
        this.btActionFileToTextFileNameSaveAs2.Size = new System.Drawing.Size(37, 25);
        this.btActionFileToTextFileNameSaveAs2.TabIndex = 141;
        this.btActionFileToTextFileNameSaveAs2.Text = "...";
        this.btActionFileToTextFileNameSaveAs2.UseVisualStyleBackColor = true;
        this.btActionFileToTextFileNameSaveAs2.Click += new System.EventHandler(this.btActionFileToTextFileNameSaveAs2_Click);
        // btActionFileToTextFileNameSaveAs
        this.btActionFileToTextFileNameSaveAs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.btActionFileToTextFileNameSaveAs.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.btActionFileToTextFileNameSaveAs.Location = new System.Drawing.Point(791, 52);
        this.btActionFileToTextFileNameSaveAs.Name = "btActionFileToTextFileNameSaveAs";
        this.btActionFileToTextFileNameSaveAs.Size = new System.Drawing.Size(37, 25);
        this.btActionFileToTextFileNameSaveAs.TabIndex = 110;
        this.btActionFileToTextFileNameSaveAs.Text = "...";
        this.btActionFileToTextFileNameSaveAs.UseVisualStyleBackColor = true;
        this.btActionFileToTextFileNameSaveAs.Click += new System.EventHandler(this.btActionFileToTextFileNameSaveAs_Click);
        // txActionFileToTextFileNameSaveAs
        this.txActionFileToTextFileNameSaveAs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.txActionFileToTextFileNameSaveAs.Location = new System.Drawing.Point(31, 54);
        this.txActionFileToTextFileNameSaveAs.Name = "txActionFileToTextFileNameSaveAs";
        this.txActionFileToTextFileNameSaveAs.Size = new System.Drawing.Size(754, 22);
        this.txActionFileToTextFileNameSaveAs.TabIndex = 108;
        this.txActionFileToTextFileNameSaveAs.TextChanged += new System.EventHandler(this.txActionFileToTextFileNameSaveAs_TextChanged);
        // groupBox31
        this.groupBox31.AccessibleDescription = "Source";
        this.groupBox31.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.groupBox31.Controls.Add(this.groupBox33);
        this.groupBox31.Controls.Add(this.label181);
        this.groupBox31.Controls.Add(this.btActionFileToTextFileName2);
        this.groupBox31.Controls.Add(this.btActionFileToTextFileName);
        this.groupBox31.Controls.Add(this.txActionFileToTextFileName);
        this.groupBox31.Location = new System.Drawing.Point(10, 13);
        this.groupBox31.Name = "groupBox31";
        this.groupBox31.Size = new System.Drawing.Size(916, 179);
        this.groupBox31.TabIndex = 112;
        this.groupBox31.TabStop = false;
        this.groupBox31.Text = "Source";
        // groupBox33
        this.groupBox33.AccessibleDescription = "Options";
        this.groupBox33.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.groupBox33.Controls.Add(this.txActionFileToTextMatch2);
        this.groupBox33.Controls.Add(this.txActionFileToTextMatch1);
        this.groupBox33.Controls.Add(this.label184);
        this.groupBox33.Location = new System.Drawing.Point(33, 83);
        this.groupBox33.Name = "groupBox33";
        this.groupBox33.Size = new System.Drawing.Size(841, 77);
        this.groupBox33.TabIndex = 143;
        this.groupBox33.TabStop = false;
        this.groupBox33.Text = "Options";
        // txActionFileToTextMatch2
        this.txActionFileToTextMatch2.Location = new System.Drawing.Point(226, 44);
        this.txActionFileToTextMatch2.Name = "txActionFileToTextMatch2";
        this.txActionFileToTextMatch2.Size = new System.Drawing.Size(197, 22);
        this.txActionFileToTextMatch2.TabIndex = 146;
        this.toolTip1.SetToolTip(this.txActionFileToTextMatch2, "Text match 2\r\n\r\ne.g.\r\n\r\nBank Statement");
        this.txActionFileToTextMatch2.TextChanged += new System.EventHandler(this.txActionFileToTextMatch2_TextChanged);
        // txActionFileToTextMatch1
        this.txActionFileToTextMatch1.Location = new System.Drawing.Point(23, 44);
        this.txActionFileToTextMatch1.Name = "txActionFileToTextMatch1";
        this.txActionFileToTextMatch1.Size = new System.Drawing.Size(197, 22);
        this.txActionFileToTextMatch1.TabIndex = 145;
        this.toolTip1.SetToolTip(this.txActionFileToTextMatch1, "Text match 1\r\n\r\ne.g.  \r\n\r\nInvoice:\r\n\r\nor\r\n\r\nTimesheet");
        this.txActionFileToTextMatch1.TextChanged += new System.EventHandler(this.txActionFileToTextMatch1_TextChanged);
        // label184
        this.label184.AccessibleDescription = "TextMatch";
        this.label184.AutoSize = true;
        this.label184.Location = new System.Drawing.Point(20, 21);
        this.label184.Name = "label184";
        this.label184.Size = new System.Drawing.Size(77, 17);
        this.label184.TabIndex = 144;
        this.label184.Text = "Text Match";
        this.toolTip1.SetToolTip(this.label184, resources.GetString("label184.ToolTip"));
        // label181
        this.label181.AccessibleDescription = "File";
        this.label181.AutoSize = true;
        this.label181.Location = new System.Drawing.Point(28, 34);
        this.label181.Name = "label181";
        this.label181.Size = new System.Drawing.Size(30, 17);
        this.label181.TabIndex = 142;
        this.label181.Text = "File";
        this.toolTip1.SetToolTip(this.label181, "Microsoft Word or HTML file\r\n\r\nMyInvoice1234.docx\r\nor\r\nMyInvoice1234.html\r\nor\r\n{Y" +
                "ear}{_Month}Accounts\\Account{%AccCode}.docx\r\n\r\n\r\n");
        // btActionFileToTextFileName2
        this.btActionFileToTextFileName2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.btActionFileToTextFileName2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.btActionFileToTextFileName2.Location = new System.Drawing.Point(834, 52);
        this.btActionFileToTextFileName2.Name = "btActionFileToTextFileName2";
        this.btActionFileToTextFileName2.Size = new System.Drawing.Size(37, 25);
        this.btActionFileToTextFileName2.TabIndex = 141;
        this.btActionFileToTextFileName2.Text = "...";
        this.btActionFileToTextFileName2.UseVisualStyleBackColor = true;
        this.btActionFileToTextFileName2.Click += new System.EventHandler(this.btActionFileToTextFileName2_Click);
        // btActionFileToTextFileName
        this.btActionFileToTextFileName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.btActionFileToTextFileName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.btActionFileToTextFileName.Location = new System.Drawing.Point(791, 52);
        this.btActionFileToTextFileName.Name = "btActionFileToTextFileName";
        this.btActionFileToTextFileName.Size = new System.Drawing.Size(37, 25);
        this.btActionFileToTextFileName.TabIndex = 110;
        this.btActionFileToTextFileName.Text = "...";
        this.btActionFileToTextFileName.UseVisualStyleBackColor = true;
        this.btActionFileToTextFileName.Click += new System.EventHandler(this.btActionFileToTextFileName_Click);
        // txActionFileToTextFileName
        this.txActionFileToTextFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.txActionFileToTextFileName.Location = new System.Drawing.Point(31, 54);
        this.txActionFileToTextFileName.Name = "txActionFileToTextFileName";
        this.txActionFileToTextFileName.Size = new System.Drawing.Size(754, 22);
        this.txActionFileToTextFileName.TabIndex = 108;
        this.txActionFileToTextFileName.TextChanged += new System.EventHandler(this.txActionFileToTextFileName_TextChanged);
        //tabActionUserSync
        this.tabActionUserSync.AccessibleDescription = "UsersSynchronize";
        this.tabActionUserSync.Location = new System.Drawing.Point(4, 25);
        this.tabActionUserSync.Name = "tabActionUserSync";
        this.tabActionUserSync.Size = new System.Drawing.Size(950, 448);
        this.tabActionUserSync.TabIndex = 33;
        this.tabActionUserSync.Text = "Synchronize Users";
        this.tabActionUserSync.UseVisualStyleBackColor = true;
        //ckActionEnabled
        this.ckActionEnabled.AccessibleDescription = "Enabled";
        this.ckActionEnabled.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.ckActionEnabled.AutoSize = true;
        this.ckActionEnabled.Checked = true;
        this.ckActionEnabled.CheckState = System.Windows.Forms.CheckState.Checked;
        this.ckActionEnabled.Location = new System.Drawing.Point(825, 12);
        this.ckActionEnabled.Name = "ckActionEnabled";
        this.ckActionEnabled.Size = new System.Drawing.Size(82, 21);
        this.ckActionEnabled.TabIndex = 29;
        this.ckActionEnabled.Text = "Enabled";
        this.ckActionEnabled.UseVisualStyleBackColor = true;
        this.ckActionEnabled.CheckedChanged += new System.EventHandler(this.ckActionEnabled_CheckedChanged);
        //txActionCode
        this.txActionCode.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.txActionCode.Location = new System.Drawing.Point(269, 33);
        this.txActionCode.MaxLength = 40;
        this.txActionCode.Name = "txActionCode";
        this.txActionCode.Size = new System.Drawing.Size(232, 24);
        this.txActionCode.TabIndex = 10;
        this.toolTip1.SetToolTip(this.txActionCode, "Unique code to identify the Action");
        this.txActionCode.TextChanged += new System.EventHandler(this.txActionCode_TextChanged);
        //lbActionType
        this.lbActionType.AccessibleDescription = "Type";
        this.lbActionType.AutoSize = true;
        this.lbActionType.Location = new System.Drawing.Point(7, 12);
        this.lbActionType.Name = "lbActionType";
        this.lbActionType.Size = new System.Drawing.Size(40, 17);
        this.lbActionType.TabIndex = 8;
        this.lbActionType.Text = "Type";
        //lbActionDescription
        this.lbActionDescription.AccessibleDescription = "Description";
        this.lbActionDescription.AutoSize = true;
        this.lbActionDescription.Location = new System.Drawing.Point(506, 13);
        this.lbActionDescription.Name = "lbActionDescription";
        this.lbActionDescription.Size = new System.Drawing.Size(79, 17);
        this.lbActionDescription.TabIndex = 4;
        this.lbActionDescription.Text = "Description";
        //lbActionCode
        this.lbActionCode.AccessibleDescription = "Code";
        this.lbActionCode.AutoSize = true;
        this.lbActionCode.Location = new System.Drawing.Point(265, 12);
        this.lbActionCode.Name = "lbActionCode";
        this.lbActionCode.Size = new System.Drawing.Size(41, 17);
        this.lbActionCode.TabIndex = 2;
        this.lbActionCode.Text = "Code";
        //btActionMoveUp
        this.btActionMoveUp.AccessibleDescription = "|ItemMoveUp";
        this.btActionMoveUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.btActionMoveUp.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
        this.btActionMoveUp.ImageList = this.imageListMain;
        this.btActionMoveUp.Location = new System.Drawing.Point(940, 123);
        this.btActionMoveUp.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
        this.btActionMoveUp.Name = "btActionMoveUp";
        this.btActionMoveUp.Size = new System.Drawing.Size(30, 33);
        this.btActionMoveUp.TabIndex = 43;
        this.btActionMoveUp.UseVisualStyleBackColor = true;
        this.btActionMoveUp.Click += new System.EventHandler(this.btActionMoveUp_Click);
        //btActionMoveDown
        this.btActionMoveDown.AccessibleDescription = "|ItemMoveDown";
        this.btActionMoveDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.btActionMoveDown.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
        this.btActionMoveDown.ImageList = this.imageListMain;
        this.btActionMoveDown.Location = new System.Drawing.Point(940, 160);
        this.btActionMoveDown.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
        this.btActionMoveDown.Name = "btActionMoveDown";
        this.btActionMoveDown.Size = new System.Drawing.Size(30, 33);
        this.btActionMoveDown.TabIndex = 42;
        this.btActionMoveDown.UseVisualStyleBackColor = true;
        this.btActionMoveDown.Click += new System.EventHandler(this.btActionMoveDown_Click);
        //btActionCopy
        this.btActionCopy.AccessibleDescription = "|RowDataCopy";
        this.btActionCopy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.btActionCopy.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
        this.btActionCopy.ImageList = this.imageListMain;
        this.btActionCopy.Location = new System.Drawing.Point(940, 87);
        this.btActionCopy.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
        this.btActionCopy.Name = "btActionCopy";
        this.btActionCopy.Size = new System.Drawing.Size(30, 33);
        this.btActionCopy.TabIndex = 40;
        this.btActionCopy.UseVisualStyleBackColor = true;
        this.btActionCopy.Click += new System.EventHandler(this.btActionCopy_Click);
        //btActionDelete
        this.btActionDelete.AccessibleDescription = "|Delete";
        this.btActionDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.btActionDelete.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
        this.btActionDelete.ImageList = this.imageListMain;
        this.btActionDelete.Location = new System.Drawing.Point(940, 40);
        this.btActionDelete.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
        this.btActionDelete.Name = "btActionDelete";
        this.btActionDelete.Size = new System.Drawing.Size(30, 33);
        this.btActionDelete.TabIndex = 39;
        this.btActionDelete.UseVisualStyleBackColor = true;
        this.btActionDelete.Click += new System.EventHandler(this.btActionDelete_Click);
        //btActionNew
        this.btActionNew.AccessibleDescription = "|ItemNew";
        this.btActionNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.btActionNew.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
        this.btActionNew.ImageList = this.imageListMain;
        this.btActionNew.Location = new System.Drawing.Point(940, 3);
        this.btActionNew.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
        this.btActionNew.Name = "btActionNew";
        this.btActionNew.Size = new System.Drawing.Size(30, 33);
        this.btActionNew.TabIndex = 38;
        this.btActionNew.UseVisualStyleBackColor = true;
        this.btActionNew.Click += new System.EventHandler(this.btActionNew_Click);
        //tabTriggers
        this.tabTriggers.AccessibleDescription = "SchedulerTriggers";
        this.tabTriggers.Controls.Add(this.ckTriggerPreventTaskRunningMoreThanOnceAtTime);
        this.tabTriggers.Controls.Add(this.gpTriggerDetails);
        this.tabTriggers.Controls.Add(this.btTriggerDelete);
        this.tabTriggers.Controls.Add(this.btTriggerNew);
        this.tabTriggers.Controls.Add(this.lvTriggers);
        this.tabTriggers.Location = new System.Drawing.Point(4, 25);
        this.tabTriggers.Name = "tabTriggers";
        this.tabTriggers.Padding = new System.Windows.Forms.Padding(3);
        this.tabTriggers.Size = new System.Drawing.Size(975, 774);
        this.tabTriggers.TabIndex = 1;
        this.tabTriggers.Text = "Triggers";
        this.tabTriggers.UseVisualStyleBackColor = true;
        //ckTriggerPreventTaskRunningMoreThanOnceAtTime
        this.ckTriggerPreventTaskRunningMoreThanOnceAtTime.AccessibleDescription = "TaskPreventMoreThanOneAtTime";
        this.ckTriggerPreventTaskRunningMoreThanOnceAtTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        this.ckTriggerPreventTaskRunningMoreThanOnceAtTime.AutoSize = true;
        this.ckTriggerPreventTaskRunningMoreThanOnceAtTime.Location = new System.Drawing.Point(7, 722);
        this.ckTriggerPreventTaskRunningMoreThanOnceAtTime.Name = "ckTriggerPreventTaskRunningMoreThanOnceAtTime";
        this.ckTriggerPreventTaskRunningMoreThanOnceAtTime.Size = new System.Drawing.Size(371, 21);
        this.ckTriggerPreventTaskRunningMoreThanOnceAtTime.TabIndex = 16;
        this.ckTriggerPreventTaskRunningMoreThanOnceAtTime.Text = "Prevent task starting more than once at the same time";
        this.ckTriggerPreventTaskRunningMoreThanOnceAtTime.UseVisualStyleBackColor = true;
        this.ckTriggerPreventTaskRunningMoreThanOnceAtTime.CheckedChanged += new System.EventHandler(this.ckTriggerPreventTaskRunningMoreThanOnceAtTime_CheckedChanged);
        //gpTriggerDetails
        this.gpTriggerDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.gpTriggerDetails.Controls.Add(this.gpTriggerStartTime);
        this.gpTriggerDetails.Controls.Add(this.lbTriggerServiceTimerMaxProcesses);
        this.gpTriggerDetails.Controls.Add(this.ckTriggerServiceTimerOutOfProcess);
        this.gpTriggerDetails.Controls.Add(this.txTriggerServiceTimerMaxProcesses);
        this.gpTriggerDetails.Controls.Add(this.cbTriggerDelayTaskUpTo);
        this.gpTriggerDetails.Controls.Add(this.ckTriggerDelayTaskUpToEnabled);
        this.gpTriggerDetails.Controls.Add(this.cbTriggerStopTaskIfLongerThan);
        this.gpTriggerDetails.Controls.Add(this.ckTriggerStopTaskIfLongerThanEnabled);
        this.gpTriggerDetails.Controls.Add(this.cbTriggerRepeatTaskEvery);
        this.gpTriggerDetails.Controls.Add(this.ckTriggerRepeatTaskEveryEnabled);
        this.gpTriggerDetails.Controls.Add(this.ckTriggerEnabled);
        this.gpTriggerDetails.Controls.Add(this.ckTriggerExpiresOn);
        this.gpTriggerDetails.Controls.Add(this.gpTriggerExpiresOn);
        this.gpTriggerDetails.Controls.Add(this.tabTriggerDetails);
        this.gpTriggerDetails.Controls.Add(this.cbTriggerType);
        this.gpTriggerDetails.Controls.Add(this.lbTriggerType);
        this.gpTriggerDetails.Enabled = false;
        this.gpTriggerDetails.Location = new System.Drawing.Point(-5, 174);
        this.gpTriggerDetails.Name = "gpTriggerDetails";
        this.gpTriggerDetails.Size = new System.Drawing.Size(967, 542);
        this.gpTriggerDetails.TabIndex = 4;
        this.gpTriggerDetails.TabStop = false;
        //gpTriggerStartTime
        this.gpTriggerStartTime.AccessibleDescription = "StartTime";
        this.gpTriggerStartTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.gpTriggerStartTime.Controls.Add(this.label196);
        this.gpTriggerStartTime.Controls.Add(this.dtTriggerStartTime);
        this.gpTriggerStartTime.Controls.Add(this.dtTriggerStartDate);
        this.gpTriggerStartTime.Location = new System.Drawing.Point(512, 12);
        this.gpTriggerStartTime.Name = "gpTriggerStartTime";
        this.gpTriggerStartTime.Size = new System.Drawing.Size(448, 59);
        this.gpTriggerStartTime.TabIndex = 5;
        this.gpTriggerStartTime.TabStop = false;
        this.gpTriggerStartTime.Text = "Start Time";
        //label196
        this.label196.AccessibleDescription = "ServerLocalTime";
        this.label196.AutoSize = true;
        this.label196.ForeColor = System.Drawing.Color.DarkCyan;
        this.label196.Location = new System.Drawing.Point(307, 9);
        this.label196.Name = "label196";
        this.label196.Size = new System.Drawing.Size(113, 17);
        this.label196.TabIndex = 48;
        this.label196.Text = "Server local time";
        //dtTriggerStartTime
        this.dtTriggerStartTime.CustomFormat = "";
        this.dtTriggerStartTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
        this.dtTriggerStartTime.Location = new System.Drawing.Point(306, 31);
        this.dtTriggerStartTime.Name = "dtTriggerStartTime";
        this.dtTriggerStartTime.ShowUpDown = true;
        this.dtTriggerStartTime.Size = new System.Drawing.Size(121, 22);
        this.dtTriggerStartTime.TabIndex = 7;
        this.dtTriggerStartTime.ValueChanged += new System.EventHandler(this.dtTriggerStartTime_ValueChanged);
        //dtTriggerStartDate
        this.dtTriggerStartDate.Location = new System.Drawing.Point(16, 31);
        this.dtTriggerStartDate.Name = "dtTriggerStartDate";
        this.dtTriggerStartDate.Size = new System.Drawing.Size(284, 22);
        this.dtTriggerStartDate.TabIndex = 6;
        this.dtTriggerStartDate.ValueChanged += new System.EventHandler(this.dtTriggerStartDate_ValueChanged);
        //lbTriggerServiceTimerMaxProcesses
        this.lbTriggerServiceTimerMaxProcesses.AccessibleDescription = "ProcessMaxNumber";
        this.lbTriggerServiceTimerMaxProcesses.AutoSize = true;
        this.lbTriggerServiceTimerMaxProcesses.Location = new System.Drawing.Point(15, 520);
        this.lbTriggerServiceTimerMaxProcesses.Name = "lbTriggerServiceTimerMaxProcesses";
        this.lbTriggerServiceTimerMaxProcesses.Size = new System.Drawing.Size(204, 17);
        this.lbTriggerServiceTimerMaxProcesses.TabIndex = 20;
        this.lbTriggerServiceTimerMaxProcesses.Text = "Maximum number of Processes";
        this.lbTriggerServiceTimerMaxProcesses.Visible = false;
        //ckTriggerServiceTimerOutOfProcess
        this.ckTriggerServiceTimerOutOfProcess.AccessibleDescription = "ProcessRunAsOutOfProcess";
        this.ckTriggerServiceTimerOutOfProcess.AutoSize = true;
        this.ckTriggerServiceTimerOutOfProcess.Location = new System.Drawing.Point(512, 518);
        this.ckTriggerServiceTimerOutOfProcess.Name = "ckTriggerServiceTimerOutOfProcess";
        this.ckTriggerServiceTimerOutOfProcess.Size = new System.Drawing.Size(170, 21);
        this.ckTriggerServiceTimerOutOfProcess.TabIndex = 18;
        this.ckTriggerServiceTimerOutOfProcess.Text = "Run as out of Process";
        this.toolTip1.SetToolTip(this.ckTriggerServiceTimerOutOfProcess, resources.GetString("ckTriggerServiceTimerOutOfProcess.ToolTip"));
        this.ckTriggerServiceTimerOutOfProcess.UseVisualStyleBackColor = true;
        this.ckTriggerServiceTimerOutOfProcess.Visible = false;
        this.ckTriggerServiceTimerOutOfProcess.CheckedChanged += new System.EventHandler(this.ckTriggerServiceTimerOutOfProcess_CheckedChanged);
        //txTriggerServiceTimerMaxProcesses
        this.txTriggerServiceTimerMaxProcesses.Location = new System.Drawing.Point(282, 514);
        this.txTriggerServiceTimerMaxProcesses.MaxLength = 100;
        this.txTriggerServiceTimerMaxProcesses.Name = "txTriggerServiceTimerMaxProcesses";
        this.txTriggerServiceTimerMaxProcesses.Size = new System.Drawing.Size(44, 22);
        this.txTriggerServiceTimerMaxProcesses.TabIndex = 19;
        this.txTriggerServiceTimerMaxProcesses.Visible = false;
        this.txTriggerServiceTimerMaxProcesses.TextChanged += new System.EventHandler(this.txTriggerServiceTimerMaxProcesses_TextChanged);
        //cbTriggerDelayTaskUpTo
        this.cbTriggerDelayTaskUpTo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.cbTriggerDelayTaskUpTo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cbTriggerDelayTaskUpTo.FormattingEnabled = true;
        this.cbTriggerDelayTaskUpTo.Location = new System.Drawing.Point(802, 417);
        this.cbTriggerDelayTaskUpTo.Name = "cbTriggerDelayTaskUpTo";
        this.cbTriggerDelayTaskUpTo.Size = new System.Drawing.Size(151, 24);
        this.cbTriggerDelayTaskUpTo.TabIndex = 15;
        this.cbTriggerDelayTaskUpTo.SelectedIndexChanged += new System.EventHandler(this.cbTriggerDelayTaskUpTo_SelectedIndexChanged);
        //ckTriggerDelayTaskUpToEnabled
        this.ckTriggerDelayTaskUpToEnabled.AccessibleDescription = "TaskDelayForUpTo";
        this.ckTriggerDelayTaskUpToEnabled.AutoSize = true;
        this.ckTriggerDelayTaskUpToEnabled.Location = new System.Drawing.Point(512, 418);
        this.ckTriggerDelayTaskUpToEnabled.Name = "ckTriggerDelayTaskUpToEnabled";
        this.ckTriggerDelayTaskUpToEnabled.Size = new System.Drawing.Size(153, 21);
        this.ckTriggerDelayTaskUpToEnabled.TabIndex = 14;
        this.ckTriggerDelayTaskUpToEnabled.Text = "Delay task for up to";
        this.ckTriggerDelayTaskUpToEnabled.UseVisualStyleBackColor = true;
        this.ckTriggerDelayTaskUpToEnabled.CheckedChanged += new System.EventHandler(this.ckTriggerDelayTaskUpToEnabled_CheckedChanged);
        //cbTriggerStopTaskIfLongerThan
        this.cbTriggerStopTaskIfLongerThan.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.cbTriggerStopTaskIfLongerThan.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cbTriggerStopTaskIfLongerThan.FormattingEnabled = true;
        this.cbTriggerStopTaskIfLongerThan.Location = new System.Drawing.Point(802, 483);
        this.cbTriggerStopTaskIfLongerThan.Name = "cbTriggerStopTaskIfLongerThan";
        this.cbTriggerStopTaskIfLongerThan.Size = new System.Drawing.Size(151, 24);
        this.cbTriggerStopTaskIfLongerThan.TabIndex = 13;
        this.cbTriggerStopTaskIfLongerThan.SelectedIndexChanged += new System.EventHandler(this.cbTriggerStopTaskIfLongerThan_SelectedIndexChanged);
        //ckTriggerStopTaskIfLongerThanEnabled
        this.ckTriggerStopTaskIfLongerThanEnabled.AccessibleDescription = "TaskStopIfRunsLongerThan";
        this.ckTriggerStopTaskIfLongerThanEnabled.AutoSize = true;
        this.ckTriggerStopTaskIfLongerThanEnabled.Location = new System.Drawing.Point(512, 487);
        this.ckTriggerStopTaskIfLongerThanEnabled.Name = "ckTriggerStopTaskIfLongerThanEnabled";
        this.ckTriggerStopTaskIfLongerThanEnabled.Size = new System.Drawing.Size(219, 21);
        this.ckTriggerStopTaskIfLongerThanEnabled.TabIndex = 12;
        this.ckTriggerStopTaskIfLongerThanEnabled.Text = "Stop task if it runs longer than";
        this.ckTriggerStopTaskIfLongerThanEnabled.UseVisualStyleBackColor = true;
        this.ckTriggerStopTaskIfLongerThanEnabled.CheckedChanged += new System.EventHandler(this.ckTriggerStopTaskIfLongerThanEnabled_CheckedChanged);
        //cbTriggerRepeatTaskEvery
        this.cbTriggerRepeatTaskEvery.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.cbTriggerRepeatTaskEvery.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cbTriggerRepeatTaskEvery.FormattingEnabled = true;
        this.cbTriggerRepeatTaskEvery.Location = new System.Drawing.Point(802, 450);
        this.cbTriggerRepeatTaskEvery.Name = "cbTriggerRepeatTaskEvery";
        this.cbTriggerRepeatTaskEvery.Size = new System.Drawing.Size(151, 24);
        this.cbTriggerRepeatTaskEvery.TabIndex = 11;
        this.cbTriggerRepeatTaskEvery.SelectedIndexChanged += new System.EventHandler(this.cbTriggerRepeatTaskEvery_SelectedIndexChanged);
        //ckTriggerRepeatTaskEveryEnabled
        this.ckTriggerRepeatTaskEveryEnabled.AccessibleDescription = "TaskRepeatEvery";
        this.ckTriggerRepeatTaskEveryEnabled.AutoSize = true;
        this.ckTriggerRepeatTaskEveryEnabled.Location = new System.Drawing.Point(512, 452);
        this.ckTriggerRepeatTaskEveryEnabled.Name = "ckTriggerRepeatTaskEveryEnabled";
        this.ckTriggerRepeatTaskEveryEnabled.Size = new System.Drawing.Size(151, 21);
        this.ckTriggerRepeatTaskEveryEnabled.TabIndex = 10;
        this.ckTriggerRepeatTaskEveryEnabled.Text = "Repeat Task Every";
        this.ckTriggerRepeatTaskEveryEnabled.UseVisualStyleBackColor = true;
        this.ckTriggerRepeatTaskEveryEnabled.CheckedChanged += new System.EventHandler(this.ckTriggerRepeatTaskEveryEnabled_CheckedChanged);
        //ckTriggerEnabled
        this.ckTriggerEnabled.AccessibleDescription = "Enabled";
        this.ckTriggerEnabled.AutoSize = true;
        this.ckTriggerEnabled.Location = new System.Drawing.Point(395, 37);
        this.ckTriggerEnabled.Name = "ckTriggerEnabled";
        this.ckTriggerEnabled.Size = new System.Drawing.Size(82, 21);
        this.ckTriggerEnabled.TabIndex = 9;
        this.ckTriggerEnabled.Text = "Enabled";
        this.ckTriggerEnabled.UseVisualStyleBackColor = true;
        this.ckTriggerEnabled.CheckedChanged += new System.EventHandler(this.ckTriggerEnabled_CheckedChanged);
        //ckTriggerExpiresOn
        this.ckTriggerExpiresOn.AccessibleDescription = "ExpiresOn";
        this.ckTriggerExpiresOn.AutoSize = true;
        this.ckTriggerExpiresOn.Location = new System.Drawing.Point(17, 417);
        this.ckTriggerExpiresOn.Name = "ckTriggerExpiresOn";
        this.ckTriggerExpiresOn.Size = new System.Drawing.Size(99, 21);
        this.ckTriggerExpiresOn.TabIndex = 8;
        this.ckTriggerExpiresOn.Text = "Expires On";
        this.ckTriggerExpiresOn.UseVisualStyleBackColor = true;
        this.ckTriggerExpiresOn.CheckedChanged += new System.EventHandler(this.ckTriggerExpiresOn_CheckedChanged);
        //gpTriggerExpiresOn
        this.gpTriggerExpiresOn.AccessibleDescription = "";
        this.gpTriggerExpiresOn.Controls.Add(this.dtTriggerExpireTime);
        this.gpTriggerExpiresOn.Controls.Add(this.dtTriggerExpireDate);
        this.gpTriggerExpiresOn.Location = new System.Drawing.Point(17, 432);
        this.gpTriggerExpiresOn.Name = "gpTriggerExpiresOn";
        this.gpTriggerExpiresOn.Size = new System.Drawing.Size(460, 83);
        this.gpTriggerExpiresOn.TabIndex = 6;
        this.gpTriggerExpiresOn.TabStop = false;
        //dtTriggerExpireTime
        this.dtTriggerExpireTime.CustomFormat = "";
        this.dtTriggerExpireTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
        this.dtTriggerExpireTime.Location = new System.Drawing.Point(318, 28);
        this.dtTriggerExpireTime.Name = "dtTriggerExpireTime";
        this.dtTriggerExpireTime.ShowUpDown = true;
        this.dtTriggerExpireTime.Size = new System.Drawing.Size(121, 22);
        this.dtTriggerExpireTime.TabIndex = 7;
        this.dtTriggerExpireTime.ValueChanged += new System.EventHandler(this.dtTriggerExpireTime_ValueChanged);
        //dtTriggerExpireDate
        this.dtTriggerExpireDate.Location = new System.Drawing.Point(27, 28);
        this.dtTriggerExpireDate.Name = "dtTriggerExpireDate";
        this.dtTriggerExpireDate.Size = new System.Drawing.Size(284, 22);
        this.dtTriggerExpireDate.TabIndex = 6;
        this.dtTriggerExpireDate.ValueChanged += new System.EventHandler(this.dtTriggerExpireDate_ValueChanged);
        //tabTriggerDetails
        this.tabTriggerDetails.AccessibleDescription = "";
        this.tabTriggerDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.tabTriggerDetails.Controls.Add(this.tabOnTime);
        this.tabTriggerDetails.Controls.Add(this.tabDaily);
        this.tabTriggerDetails.Controls.Add(this.tabWeekly);
        this.tabTriggerDetails.Controls.Add(this.tabMonthly);
        this.tabTriggerDetails.Controls.Add(this.tabOnEvent);
        this.tabTriggerDetails.Controls.Add(this.tabServiceTimer);
        this.tabTriggerDetails.Controls.Add(this.tabMessageQueue);
        this.tabTriggerDetails.Controls.Add(this.tabFileSystemChange);
        this.tabTriggerDetails.Location = new System.Drawing.Point(7, 77);
        this.tabTriggerDetails.Name = "tabTriggerDetails";
        this.tabTriggerDetails.SelectedIndex = 0;
        this.tabTriggerDetails.Size = new System.Drawing.Size(947, 335);
        this.tabTriggerDetails.TabIndex = 4;
        //tabOnTime
        this.tabOnTime.AccessibleDescription = "TimeIntervalOnTime";
        this.tabOnTime.Location = new System.Drawing.Point(4, 25);
        this.tabOnTime.Name = "tabOnTime";
        this.tabOnTime.Padding = new System.Windows.Forms.Padding(3);
        this.tabOnTime.Size = new System.Drawing.Size(939, 306);
        this.tabOnTime.TabIndex = 0;
        this.tabOnTime.Text = "On Time";
        this.tabOnTime.UseVisualStyleBackColor = true;
        //tabDaily
        this.tabDaily.AccessibleDescription = "TimeIntervalDaily";
        this.tabDaily.Controls.Add(this.label37);
        this.tabDaily.Controls.Add(this.label36);
        this.tabDaily.Controls.Add(this.txTriggerDailyRecur);
        this.tabDaily.Location = new System.Drawing.Point(4, 25);
        this.tabDaily.Name = "tabDaily";
        this.tabDaily.Padding = new System.Windows.Forms.Padding(3);
        this.tabDaily.Size = new System.Drawing.Size(939, 306);
        this.tabDaily.TabIndex = 1;
        this.tabDaily.Text = "Daily";
        this.tabDaily.UseVisualStyleBackColor = true;
        //label37
        this.label37.AccessibleDescription = "TimeIntervalDays";
        this.label37.AutoSize = true;
        this.label37.Location = new System.Drawing.Point(82, 42);
        this.label37.Name = "label37";
        this.label37.Size = new System.Drawing.Size(38, 17);
        this.label37.TabIndex = 10;
        this.label37.Text = "days";
        //label36
        this.label36.AccessibleDescription = "IntervalRecurEvery";
        this.label36.AutoSize = true;
        this.label36.Location = new System.Drawing.Point(27, 18);
        this.label36.Name = "label36";
        this.label36.Size = new System.Drawing.Size(85, 17);
        this.label36.TabIndex = 9;
        this.label36.Text = "Recur every";
        //txTriggerDailyRecur
        this.txTriggerDailyRecur.Location = new System.Drawing.Point(30, 38);
        this.txTriggerDailyRecur.MaxLength = 3;
        this.txTriggerDailyRecur.Name = "txTriggerDailyRecur";
        this.txTriggerDailyRecur.Size = new System.Drawing.Size(44, 22);
        this.txTriggerDailyRecur.TabIndex = 8;
        this.txTriggerDailyRecur.TextChanged += new System.EventHandler(this.txTriggerDailyRecur_TextChanged);
        //tabWeekly
        this.tabWeekly.AccessibleDescription = "TimeIntervalWeekly";
        this.tabWeekly.Controls.Add(this.ckTriggerWeeklySaturday);
        this.tabWeekly.Controls.Add(this.ckTriggerWeeklyFriday);
        this.tabWeekly.Controls.Add(this.ckTriggerWeeklyThursday);
        this.tabWeekly.Controls.Add(this.ckTriggerWeeklyWednesday);
        this.tabWeekly.Controls.Add(this.ckTriggerWeeklyTuesday);
        this.tabWeekly.Controls.Add(this.ckTriggerWeeklySunday);
        this.tabWeekly.Controls.Add(this.ckTriggerWeeklyMonday);
        this.tabWeekly.Controls.Add(this.label38);
        this.tabWeekly.Controls.Add(this.label39);
        this.tabWeekly.Controls.Add(this.txTriggerWeeklyRecur);
        this.tabWeekly.Location = new System.Drawing.Point(4, 25);
        this.tabWeekly.Name = "tabWeekly";
        this.tabWeekly.Size = new System.Drawing.Size(939, 306);
        this.tabWeekly.TabIndex = 2;
        this.tabWeekly.Text = "Weekly";
        this.tabWeekly.UseVisualStyleBackColor = true;
        //ckTriggerWeeklySaturday
        this.ckTriggerWeeklySaturday.AccessibleDescription = "WeekDaySaturday";
        this.ckTriggerWeeklySaturday.AutoSize = true;
        this.ckTriggerWeeklySaturday.Location = new System.Drawing.Point(270, 125);
        this.ckTriggerWeeklySaturday.Name = "ckTriggerWeeklySaturday";
        this.ckTriggerWeeklySaturday.Size = new System.Drawing.Size(87, 21);
        this.ckTriggerWeeklySaturday.TabIndex = 17;
        this.ckTriggerWeeklySaturday.Text = "Saturday";
        this.ckTriggerWeeklySaturday.UseVisualStyleBackColor = true;
        this.ckTriggerWeeklySaturday.CheckedChanged += new System.EventHandler(this.ckTriggerWeeklySaturday_CheckedChanged);
        //ckTriggerWeeklyFriday
        this.ckTriggerWeeklyFriday.AccessibleDescription = "WeekDayFriday";
        this.ckTriggerWeeklyFriday.AutoSize = true;
        this.ckTriggerWeeklyFriday.Location = new System.Drawing.Point(145, 125);
        this.ckTriggerWeeklyFriday.Name = "ckTriggerWeeklyFriday";
        this.ckTriggerWeeklyFriday.Size = new System.Drawing.Size(69, 21);
        this.ckTriggerWeeklyFriday.TabIndex = 16;
        this.ckTriggerWeeklyFriday.Text = "Friday";
        this.ckTriggerWeeklyFriday.UseVisualStyleBackColor = true;
        this.ckTriggerWeeklyFriday.CheckedChanged += new System.EventHandler(this.ckTriggerWeeklyFriday_CheckedChanged);
        //ckTriggerWeeklyThursday
        this.ckTriggerWeeklyThursday.AccessibleDescription = "WeekDayThursday";
        this.ckTriggerWeeklyThursday.AutoSize = true;
        this.ckTriggerWeeklyThursday.Location = new System.Drawing.Point(27, 125);
        this.ckTriggerWeeklyThursday.Name = "ckTriggerWeeklyThursday";
        this.ckTriggerWeeklyThursday.Size = new System.Drawing.Size(90, 21);
        this.ckTriggerWeeklyThursday.TabIndex = 15;
        this.ckTriggerWeeklyThursday.Text = "Thursday";
        this.ckTriggerWeeklyThursday.UseVisualStyleBackColor = true;
        this.ckTriggerWeeklyThursday.CheckedChanged += new System.EventHandler(this.ckTriggerWeeklyThursday_CheckedChanged);
        //ckTriggerWeeklyWednesday
        this.ckTriggerWeeklyWednesday.AccessibleDescription = "WeekDayWednesday";
        this.ckTriggerWeeklyWednesday.AutoSize = true;
        this.ckTriggerWeeklyWednesday.Location = new System.Drawing.Point(408, 87);
        this.ckTriggerWeeklyWednesday.Name = "ckTriggerWeeklyWednesday";
        this.ckTriggerWeeklyWednesday.Size = new System.Drawing.Size(105, 21);
        this.ckTriggerWeeklyWednesday.TabIndex = 14;
        this.ckTriggerWeeklyWednesday.Text = "Wednesday";
        this.ckTriggerWeeklyWednesday.UseVisualStyleBackColor = true;
        this.ckTriggerWeeklyWednesday.CheckedChanged += new System.EventHandler(this.ckTriggerWeeklyWednesday_CheckedChanged);
        //ckTriggerWeeklyTuesday
        this.ckTriggerWeeklyTuesday.AccessibleDescription = "WeekDayTuesday";
        this.ckTriggerWeeklyTuesday.AutoSize = true;
        this.ckTriggerWeeklyTuesday.Location = new System.Drawing.Point(272, 87);
        this.ckTriggerWeeklyTuesday.Name = "ckTriggerWeeklyTuesday";
        this.ckTriggerWeeklyTuesday.Size = new System.Drawing.Size(85, 21);
        this.ckTriggerWeeklyTuesday.TabIndex = 13;
        this.ckTriggerWeeklyTuesday.Text = "Tuesday";
        this.ckTriggerWeeklyTuesday.UseVisualStyleBackColor = true;
        this.ckTriggerWeeklyTuesday.CheckedChanged += new System.EventHandler(this.ckTriggerWeeklyTuesday_CheckedChanged);
        //ckTriggerWeeklySunday
        this.ckTriggerWeeklySunday.AccessibleDescription = "WeekDaySunday";
        this.ckTriggerWeeklySunday.AutoSize = true;
        this.ckTriggerWeeklySunday.Location = new System.Drawing.Point(27, 87);
        this.ckTriggerWeeklySunday.Name = "ckTriggerWeeklySunday";
        this.ckTriggerWeeklySunday.Size = new System.Drawing.Size(78, 21);
        this.ckTriggerWeeklySunday.TabIndex = 12;
        this.ckTriggerWeeklySunday.Text = "Sunday";
        this.ckTriggerWeeklySunday.UseVisualStyleBackColor = true;
        this.ckTriggerWeeklySunday.CheckedChanged += new System.EventHandler(this.ckTriggerWeeklySunday_CheckedChanged);
        //ckTriggerWeeklyMonday
        this.ckTriggerWeeklyMonday.AccessibleDescription = "WeekDayMonday";
        this.ckTriggerWeeklyMonday.AutoSize = true;
        this.ckTriggerWeeklyMonday.Location = new System.Drawing.Point(145, 87);
        this.ckTriggerWeeklyMonday.Name = "ckTriggerWeeklyMonday";
        this.ckTriggerWeeklyMonday.Size = new System.Drawing.Size(80, 21);
        this.ckTriggerWeeklyMonday.TabIndex = 11;
        this.ckTriggerWeeklyMonday.Text = "Monday";
        this.ckTriggerWeeklyMonday.UseVisualStyleBackColor = true;
        this.ckTriggerWeeklyMonday.CheckedChanged += new System.EventHandler(this.ckTriggerWeeklyMonday_CheckedChanged);
        //label38
        this.label38.AccessibleDescription = "TimeIntervalWeeks";
        this.label38.AutoSize = true;
        this.label38.Location = new System.Drawing.Point(78, 43);
        this.label38.Name = "label38";
        this.label38.Size = new System.Drawing.Size(47, 17);
        this.label38.TabIndex = 10;
        this.label38.Text = "weeks";
        //label39
        this.label39.AccessibleDescription = "IntervalRecurEvery";
        this.label39.AutoSize = true;
        this.label39.Location = new System.Drawing.Point(22, 20);
        this.label39.Name = "label39";
        this.label39.Size = new System.Drawing.Size(85, 17);
        this.label39.TabIndex = 9;
        this.label39.Text = "Recur every";
        //txTriggerWeeklyRecur
        this.txTriggerWeeklyRecur.Location = new System.Drawing.Point(27, 40);
        this.txTriggerWeeklyRecur.MaxLength = 100;
        this.txTriggerWeeklyRecur.Name = "txTriggerWeeklyRecur";
        this.txTriggerWeeklyRecur.Size = new System.Drawing.Size(44, 22);
        this.txTriggerWeeklyRecur.TabIndex = 8;
        this.txTriggerWeeklyRecur.TextChanged += new System.EventHandler(this.txTriggerWeeklyRecur_TextChanged);
        //tabMonthly
        this.tabMonthly.AccessibleDescription = "TimeIntervalMonthly";
        this.tabMonthly.Controls.Add(this.opTriggerMonthModeOn);
        this.tabMonthly.Controls.Add(this.opTriggerMonthModeDays);
        this.tabMonthly.Controls.Add(this.gpTriggerMonthlyOn);
        this.tabMonthly.Controls.Add(this.gpTriggerMonthlyDays);
        this.tabMonthly.Controls.Add(this.ckTriggerMonth12);
        this.tabMonthly.Controls.Add(this.ckTriggerMonth11);
        this.tabMonthly.Controls.Add(this.ckTriggerMonth10);
        this.tabMonthly.Controls.Add(this.ckTriggerMonth09);
        this.tabMonthly.Controls.Add(this.ckTriggerMonth08);
        this.tabMonthly.Controls.Add(this.ckTriggerMonth07);
        this.tabMonthly.Controls.Add(this.ckTriggerMonth06);
        this.tabMonthly.Controls.Add(this.ckTriggerMonth05);
        this.tabMonthly.Controls.Add(this.ckTriggerMonth04);
        this.tabMonthly.Controls.Add(this.ckTriggerMonth03);
        this.tabMonthly.Controls.Add(this.ckTriggerMonth02);
        this.tabMonthly.Controls.Add(this.ckTriggerMonth01);
        this.tabMonthly.Location = new System.Drawing.Point(4, 25);
        this.tabMonthly.Name = "tabMonthly";
        this.tabMonthly.Size = new System.Drawing.Size(939, 306);
        this.tabMonthly.TabIndex = 3;
        this.tabMonthly.Text = "Monthly";
        this.tabMonthly.UseVisualStyleBackColor = true;
        //opTriggerMonthModeOn
        this.opTriggerMonthModeOn.AccessibleDescription = "ActionOn";
        this.opTriggerMonthModeOn.AutoSize = true;
        this.opTriggerMonthModeOn.Location = new System.Drawing.Point(32, 197);
        this.opTriggerMonthModeOn.Name = "opTriggerMonthModeOn";
        this.opTriggerMonthModeOn.Size = new System.Drawing.Size(48, 21);
        this.opTriggerMonthModeOn.TabIndex = 27;
        this.opTriggerMonthModeOn.TabStop = true;
        this.opTriggerMonthModeOn.Text = "On";
        this.opTriggerMonthModeOn.UseVisualStyleBackColor = true;
        this.opTriggerMonthModeOn.CheckedChanged += new System.EventHandler(this.opTriggerMonthModeOn_CheckedChanged);
        //opTriggerMonthModeDays
        this.opTriggerMonthModeDays.AccessibleDescription = "TimeIntervalDays";
        this.opTriggerMonthModeDays.AutoSize = true;
        this.opTriggerMonthModeDays.Location = new System.Drawing.Point(27, 75);
        this.opTriggerMonthModeDays.Name = "opTriggerMonthModeDays";
        this.opTriggerMonthModeDays.Size = new System.Drawing.Size(61, 21);
        this.opTriggerMonthModeDays.TabIndex = 26;
        this.opTriggerMonthModeDays.TabStop = true;
        this.opTriggerMonthModeDays.Text = "Days";
        this.opTriggerMonthModeDays.UseVisualStyleBackColor = true;
        this.opTriggerMonthModeDays.CheckedChanged += new System.EventHandler(this.opTriggerMonthModeDays_CheckedChanged);
        //gpTriggerMonthlyOn
        this.gpTriggerMonthlyOn.Controls.Add(this.ckTriggerMonthOnLast);
        this.gpTriggerMonthlyOn.Controls.Add(this.ckTriggerMonthOnFourth);
        this.gpTriggerMonthlyOn.Controls.Add(this.ckTriggerMonthOnThird);
        this.gpTriggerMonthlyOn.Controls.Add(this.ckTriggerMonthOnSecond);
        this.gpTriggerMonthlyOn.Controls.Add(this.ckTriggerMonthOnFirst);
        this.gpTriggerMonthlyOn.Controls.Add(this.ckTriggerMonthOnSaturday);
        this.gpTriggerMonthlyOn.Controls.Add(this.ckTriggerMonthOnFriday);
        this.gpTriggerMonthlyOn.Controls.Add(this.ckTriggerMonthOnThursday);
        this.gpTriggerMonthlyOn.Controls.Add(this.ckTriggerMonthOnWednesday);
        this.gpTriggerMonthlyOn.Controls.Add(this.ckTriggerMonthOnTuesday);
        this.gpTriggerMonthlyOn.Controls.Add(this.ckTriggerMonthOnSunday);
        this.gpTriggerMonthlyOn.Controls.Add(this.ckTriggerMonthOnMonday);
        this.gpTriggerMonthlyOn.Location = new System.Drawing.Point(52, 197);
        this.gpTriggerMonthlyOn.Name = "gpTriggerMonthlyOn";
        this.gpTriggerMonthlyOn.Size = new System.Drawing.Size(877, 87);
        this.gpTriggerMonthlyOn.TabIndex = 28;
        this.gpTriggerMonthlyOn.TabStop = false;
        //ckTriggerMonthOnLast
        this.ckTriggerMonthOnLast.AccessibleDescription = "OrderLast";
        this.ckTriggerMonthOnLast.AutoSize = true;
        this.ckTriggerMonthOnLast.Location = new System.Drawing.Point(517, 28);
        this.ckTriggerMonthOnLast.Name = "ckTriggerMonthOnLast";
        this.ckTriggerMonthOnLast.Size = new System.Drawing.Size(57, 21);
        this.ckTriggerMonthOnLast.TabIndex = 29;
        this.ckTriggerMonthOnLast.Text = "Last";
        this.ckTriggerMonthOnLast.UseVisualStyleBackColor = true;
        this.ckTriggerMonthOnLast.CheckedChanged += new System.EventHandler(this.ckTriggerMonthOnLast_CheckedChanged);
        //ckTriggerMonthOnFourth
        this.ckTriggerMonthOnFourth.AccessibleDescription = "OrderFourth";
        this.ckTriggerMonthOnFourth.AutoSize = true;
        this.ckTriggerMonthOnFourth.Location = new System.Drawing.Point(373, 28);
        this.ckTriggerMonthOnFourth.Name = "ckTriggerMonthOnFourth";
        this.ckTriggerMonthOnFourth.Size = new System.Drawing.Size(71, 21);
        this.ckTriggerMonthOnFourth.TabIndex = 28;
        this.ckTriggerMonthOnFourth.Text = "Fourth";
        this.ckTriggerMonthOnFourth.UseVisualStyleBackColor = true;
        this.ckTriggerMonthOnFourth.CheckedChanged += new System.EventHandler(this.ckTriggerMonthOnFourth_CheckedChanged);
        //ckTriggerMonthOnThird
        this.ckTriggerMonthOnThird.AccessibleDescription = "OrderThird";
        this.ckTriggerMonthOnThird.AutoSize = true;
        this.ckTriggerMonthOnThird.Location = new System.Drawing.Point(252, 28);
        this.ckTriggerMonthOnThird.Name = "ckTriggerMonthOnThird";
        this.ckTriggerMonthOnThird.Size = new System.Drawing.Size(63, 21);
        this.ckTriggerMonthOnThird.TabIndex = 27;
        this.ckTriggerMonthOnThird.Text = "Third";
        this.ckTriggerMonthOnThird.UseVisualStyleBackColor = true;
        this.ckTriggerMonthOnThird.CheckedChanged += new System.EventHandler(this.ckTriggerMonthOnThird_CheckedChanged);
        //ckTriggerMonthOnSecond
        this.ckTriggerMonthOnSecond.AccessibleDescription = "OrderSecond";
        this.ckTriggerMonthOnSecond.AutoSize = true;
        this.ckTriggerMonthOnSecond.Location = new System.Drawing.Point(132, 28);
        this.ckTriggerMonthOnSecond.Name = "ckTriggerMonthOnSecond";
        this.ckTriggerMonthOnSecond.Size = new System.Drawing.Size(78, 21);
        this.ckTriggerMonthOnSecond.TabIndex = 26;
        this.ckTriggerMonthOnSecond.Text = "Second";
        this.ckTriggerMonthOnSecond.UseVisualStyleBackColor = true;
        this.ckTriggerMonthOnSecond.CheckedChanged += new System.EventHandler(this.ckTriggerMonthOnSecond_CheckedChanged);
        //ckTriggerMonthOnFirst
        this.ckTriggerMonthOnFirst.AccessibleDescription = "OrderFirst";
        this.ckTriggerMonthOnFirst.AutoSize = true;
        this.ckTriggerMonthOnFirst.Location = new System.Drawing.Point(17, 28);
        this.ckTriggerMonthOnFirst.Name = "ckTriggerMonthOnFirst";
        this.ckTriggerMonthOnFirst.Size = new System.Drawing.Size(57, 21);
        this.ckTriggerMonthOnFirst.TabIndex = 25;
        this.ckTriggerMonthOnFirst.Text = "First";
        this.ckTriggerMonthOnFirst.UseVisualStyleBackColor = true;
        this.ckTriggerMonthOnFirst.CheckedChanged += new System.EventHandler(this.ckTriggerMonthOnFirst_CheckedChanged);
        //ckTriggerMonthOnSaturday
        this.ckTriggerMonthOnSaturday.AccessibleDescription = "WeekDaySaturday";
        this.ckTriggerMonthOnSaturday.AutoSize = true;
        this.ckTriggerMonthOnSaturday.Location = new System.Drawing.Point(748, 57);
        this.ckTriggerMonthOnSaturday.Name = "ckTriggerMonthOnSaturday";
        this.ckTriggerMonthOnSaturday.Size = new System.Drawing.Size(87, 21);
        this.ckTriggerMonthOnSaturday.TabIndex = 24;
        this.ckTriggerMonthOnSaturday.Text = "Saturday";
        this.ckTriggerMonthOnSaturday.UseVisualStyleBackColor = true;
        this.ckTriggerMonthOnSaturday.CheckedChanged += new System.EventHandler(this.ckTriggerMonthOnSaturday_CheckedChanged);
        //ckTriggerMonthOnFriday
        this.ckTriggerMonthOnFriday.AccessibleDescription = "WeekDayFriday";
        this.ckTriggerMonthOnFriday.AutoSize = true;
        this.ckTriggerMonthOnFriday.Location = new System.Drawing.Point(642, 57);
        this.ckTriggerMonthOnFriday.Name = "ckTriggerMonthOnFriday";
        this.ckTriggerMonthOnFriday.Size = new System.Drawing.Size(69, 21);
        this.ckTriggerMonthOnFriday.TabIndex = 23;
        this.ckTriggerMonthOnFriday.Text = "Friday";
        this.ckTriggerMonthOnFriday.UseVisualStyleBackColor = true;
        this.ckTriggerMonthOnFriday.CheckedChanged += new System.EventHandler(this.ckTriggerMonthOnFriday_CheckedChanged);
        //ckTriggerMonthOnThursday
        this.ckTriggerMonthOnThursday.AccessibleDescription = "WeekDayThursday";
        this.ckTriggerMonthOnThursday.AutoSize = true;
        this.ckTriggerMonthOnThursday.Location = new System.Drawing.Point(517, 57);
        this.ckTriggerMonthOnThursday.Name = "ckTriggerMonthOnThursday";
        this.ckTriggerMonthOnThursday.Size = new System.Drawing.Size(90, 21);
        this.ckTriggerMonthOnThursday.TabIndex = 22;
        this.ckTriggerMonthOnThursday.Text = "Thursday";
        this.ckTriggerMonthOnThursday.UseVisualStyleBackColor = true;
        this.ckTriggerMonthOnThursday.CheckedChanged += new System.EventHandler(this.ckTriggerMonthOnThursday_CheckedChanged);
        //ckTriggerMonthOnWednesday
        this.ckTriggerMonthOnWednesday.AccessibleDescription = "WeekDayWednesday";
        this.ckTriggerMonthOnWednesday.AutoSize = true;
        this.ckTriggerMonthOnWednesday.Location = new System.Drawing.Point(373, 57);
        this.ckTriggerMonthOnWednesday.Name = "ckTriggerMonthOnWednesday";
        this.ckTriggerMonthOnWednesday.Size = new System.Drawing.Size(105, 21);
        this.ckTriggerMonthOnWednesday.TabIndex = 21;
        this.ckTriggerMonthOnWednesday.Text = "Wednesday";
        this.ckTriggerMonthOnWednesday.UseVisualStyleBackColor = true;
        this.ckTriggerMonthOnWednesday.CheckedChanged += new System.EventHandler(this.ckTriggerMonthOnWednesday_CheckedChanged);
        //ckTriggerMonthOnTuesday
        this.ckTriggerMonthOnTuesday.AccessibleDescription = "WeekDayTuesday";
        this.ckTriggerMonthOnTuesday.AutoSize = true;
        this.ckTriggerMonthOnTuesday.Location = new System.Drawing.Point(252, 57);
        this.ckTriggerMonthOnTuesday.Name = "ckTriggerMonthOnTuesday";
        this.ckTriggerMonthOnTuesday.Size = new System.Drawing.Size(85, 21);
        this.ckTriggerMonthOnTuesday.TabIndex = 20;
        this.ckTriggerMonthOnTuesday.Text = "Tuesday";
        this.ckTriggerMonthOnTuesday.UseVisualStyleBackColor = true;
        this.ckTriggerMonthOnTuesday.CheckedChanged += new System.EventHandler(this.ckTriggerMonthOnTuesday_CheckedChanged);
        //ckTriggerMonthOnSunday
        this.ckTriggerMonthOnSunday.AccessibleDescription = "WeekDaySunday";
        this.ckTriggerMonthOnSunday.AutoSize = true;
        this.ckTriggerMonthOnSunday.Location = new System.Drawing.Point(17, 57);
        this.ckTriggerMonthOnSunday.Name = "ckTriggerMonthOnSunday";
        this.ckTriggerMonthOnSunday.Size = new System.Drawing.Size(78, 21);
        this.ckTriggerMonthOnSunday.TabIndex = 19;
        this.ckTriggerMonthOnSunday.Text = "Sunday";
        this.ckTriggerMonthOnSunday.UseVisualStyleBackColor = true;
        this.ckTriggerMonthOnSunday.CheckedChanged += new System.EventHandler(this.ckTriggerMonthOnSunday_CheckedChanged);
        //ckTriggerMonthOnMonday
        this.ckTriggerMonthOnMonday.AccessibleDescription = "WeekDayMonday";
        this.ckTriggerMonthOnMonday.AutoSize = true;
        this.ckTriggerMonthOnMonday.Location = new System.Drawing.Point(132, 57);
        this.ckTriggerMonthOnMonday.Name = "ckTriggerMonthOnMonday";
        this.ckTriggerMonthOnMonday.Size = new System.Drawing.Size(80, 21);
        this.ckTriggerMonthOnMonday.TabIndex = 18;
        this.ckTriggerMonthOnMonday.Text = "Monday";
        this.ckTriggerMonthOnMonday.UseVisualStyleBackColor = true;
        this.ckTriggerMonthOnMonday.CheckedChanged += new System.EventHandler(this.ckTriggerMonthOnMonday_CheckedChanged);
        //gpTriggerMonthlyDays
        this.gpTriggerMonthlyDays.Controls.Add(this.ckTriggerMonthDayLast);
        this.gpTriggerMonthlyDays.Controls.Add(this.ckTriggerMonthDay31);
        this.gpTriggerMonthlyDays.Controls.Add(this.ckTriggerMonthDay30);
        this.gpTriggerMonthlyDays.Controls.Add(this.ckTriggerMonthDay29);
        this.gpTriggerMonthlyDays.Controls.Add(this.ckTriggerMonthDay28);
        this.gpTriggerMonthlyDays.Controls.Add(this.ckTriggerMonthDay27);
        this.gpTriggerMonthlyDays.Controls.Add(this.ckTriggerMonthDay26);
        this.gpTriggerMonthlyDays.Controls.Add(this.ckTriggerMonthDay25);
        this.gpTriggerMonthlyDays.Controls.Add(this.ckTriggerMonthDay24);
        this.gpTriggerMonthlyDays.Controls.Add(this.ckTriggerMonthDay23);
        this.gpTriggerMonthlyDays.Controls.Add(this.ckTriggerMonthDay22);
        this.gpTriggerMonthlyDays.Controls.Add(this.ckTriggerMonthDay21);
        this.gpTriggerMonthlyDays.Controls.Add(this.ckTriggerMonthDay20);
        this.gpTriggerMonthlyDays.Controls.Add(this.ckTriggerMonthDay19);
        this.gpTriggerMonthlyDays.Controls.Add(this.ckTriggerMonthDay18);
        this.gpTriggerMonthlyDays.Controls.Add(this.ckTriggerMonthDay17);
        this.gpTriggerMonthlyDays.Controls.Add(this.ckTriggerMonthDay16);
        this.gpTriggerMonthlyDays.Controls.Add(this.ckTriggerMonthDay15);
        this.gpTriggerMonthlyDays.Controls.Add(this.ckTriggerMonthDay14);
        this.gpTriggerMonthlyDays.Controls.Add(this.ckTriggerMonthDay13);
        this.gpTriggerMonthlyDays.Controls.Add(this.ckTriggerMonthDay12);
        this.gpTriggerMonthlyDays.Controls.Add(this.ckTriggerMonthDay11);
        this.gpTriggerMonthlyDays.Controls.Add(this.ckTriggerMonthDay10);
        this.gpTriggerMonthlyDays.Controls.Add(this.ckTriggerMonthDay09);
        this.gpTriggerMonthlyDays.Controls.Add(this.ckTriggerMonthDay08);
        this.gpTriggerMonthlyDays.Controls.Add(this.ckTriggerMonthDay07);
        this.gpTriggerMonthlyDays.Controls.Add(this.ckTriggerMonthDay06);
        this.gpTriggerMonthlyDays.Controls.Add(this.ckTriggerMonthDay05);
        this.gpTriggerMonthlyDays.Controls.Add(this.ckTriggerMonthDay04);
        this.gpTriggerMonthlyDays.Controls.Add(this.ckTriggerMonthDay03);
        this.gpTriggerMonthlyDays.Controls.Add(this.ckTriggerMonthDay02);
        this.gpTriggerMonthlyDays.Controls.Add(this.ckTriggerMonthDay01);
        this.gpTriggerMonthlyDays.Location = new System.Drawing.Point(52, 75);
        this.gpTriggerMonthlyDays.Name = "gpTriggerMonthlyDays";
        this.gpTriggerMonthlyDays.Size = new System.Drawing.Size(877, 113);
        this.gpTriggerMonthlyDays.TabIndex = 25;
        this.gpTriggerMonthlyDays.TabStop = false;
        //ckTriggerMonthDayLast
        this.ckTriggerMonthDayLast.AccessibleDescription = "OrderLast";
        this.ckTriggerMonthDayLast.AutoSize = true;
        this.ckTriggerMonthDayLast.Location = new System.Drawing.Point(70, 82);
        this.ckTriggerMonthDayLast.Name = "ckTriggerMonthDayLast";
        this.ckTriggerMonthDayLast.Size = new System.Drawing.Size(57, 21);
        this.ckTriggerMonthDayLast.TabIndex = 45;
        this.ckTriggerMonthDayLast.Text = "Last";
        this.ckTriggerMonthDayLast.UseVisualStyleBackColor = true;
        this.ckTriggerMonthDayLast.CheckedChanged += new System.EventHandler(this.ckTriggerMonthDayLast_CheckedChanged);
        //ckTriggerMonthDay31
        this.ckTriggerMonthDay31.AccessibleDescription = "";
        this.ckTriggerMonthDay31.AutoSize = true;
        this.ckTriggerMonthDay31.Location = new System.Drawing.Point(17, 82);
        this.ckTriggerMonthDay31.Name = "ckTriggerMonthDay31";
        this.ckTriggerMonthDay31.Size = new System.Drawing.Size(46, 21);
        this.ckTriggerMonthDay31.TabIndex = 44;
        this.ckTriggerMonthDay31.Text = "31";
        this.ckTriggerMonthDay31.UseVisualStyleBackColor = true;
        this.ckTriggerMonthDay31.CheckedChanged += new System.EventHandler(this.ckTriggerMonthDay31_CheckedChanged);
        //ckTriggerMonthDay30
        this.ckTriggerMonthDay30.AccessibleDescription = "";
        this.ckTriggerMonthDay30.AutoSize = true;
        this.ckTriggerMonthDay30.Location = new System.Drawing.Point(768, 52);
        this.ckTriggerMonthDay30.Name = "ckTriggerMonthDay30";
        this.ckTriggerMonthDay30.Size = new System.Drawing.Size(46, 21);
        this.ckTriggerMonthDay30.TabIndex = 43;
        this.ckTriggerMonthDay30.Text = "30";
        this.ckTriggerMonthDay30.UseVisualStyleBackColor = true;
        this.ckTriggerMonthDay30.CheckedChanged += new System.EventHandler(this.ckTriggerMonthDay30_CheckedChanged);
        //ckTriggerMonthDay29
        this.ckTriggerMonthDay29.AccessibleDescription = "";
        this.ckTriggerMonthDay29.AutoSize = true;
        this.ckTriggerMonthDay29.Location = new System.Drawing.Point(715, 52);
        this.ckTriggerMonthDay29.Name = "ckTriggerMonthDay29";
        this.ckTriggerMonthDay29.Size = new System.Drawing.Size(46, 21);
        this.ckTriggerMonthDay29.TabIndex = 42;
        this.ckTriggerMonthDay29.Text = "29";
        this.ckTriggerMonthDay29.UseVisualStyleBackColor = true;
        this.ckTriggerMonthDay29.CheckedChanged += new System.EventHandler(this.ckTriggerMonthDay29_CheckedChanged);
        //ckTriggerMonthDay28
        this.ckTriggerMonthDay28.AccessibleDescription = "";
        this.ckTriggerMonthDay28.AutoSize = true;
        this.ckTriggerMonthDay28.Location = new System.Drawing.Point(662, 52);
        this.ckTriggerMonthDay28.Name = "ckTriggerMonthDay28";
        this.ckTriggerMonthDay28.Size = new System.Drawing.Size(46, 21);
        this.ckTriggerMonthDay28.TabIndex = 41;
        this.ckTriggerMonthDay28.Text = "28";
        this.ckTriggerMonthDay28.UseVisualStyleBackColor = true;
        this.ckTriggerMonthDay28.CheckedChanged += new System.EventHandler(this.ckTriggerMonthDay28_CheckedChanged);
        //ckTriggerMonthDay27
        this.ckTriggerMonthDay27.AccessibleDescription = "";
        this.ckTriggerMonthDay27.AutoSize = true;
        this.ckTriggerMonthDay27.Location = new System.Drawing.Point(607, 52);
        this.ckTriggerMonthDay27.Name = "ckTriggerMonthDay27";
        this.ckTriggerMonthDay27.Size = new System.Drawing.Size(46, 21);
        this.ckTriggerMonthDay27.TabIndex = 40;
        this.ckTriggerMonthDay27.Text = "27";
        this.ckTriggerMonthDay27.UseVisualStyleBackColor = true;
        this.ckTriggerMonthDay27.CheckedChanged += new System.EventHandler(this.ckTriggerMonthDay27_CheckedChanged);
        //ckTriggerMonthDay26
        this.ckTriggerMonthDay26.AccessibleDescription = "";
        this.ckTriggerMonthDay26.AutoSize = true;
        this.ckTriggerMonthDay26.Location = new System.Drawing.Point(553, 52);
        this.ckTriggerMonthDay26.Name = "ckTriggerMonthDay26";
        this.ckTriggerMonthDay26.Size = new System.Drawing.Size(46, 21);
        this.ckTriggerMonthDay26.TabIndex = 39;
        this.ckTriggerMonthDay26.Text = "26";
        this.ckTriggerMonthDay26.UseVisualStyleBackColor = true;
        this.ckTriggerMonthDay26.CheckedChanged += new System.EventHandler(this.ckTriggerMonthDay26_CheckedChanged);
        //ckTriggerMonthDay25
        this.ckTriggerMonthDay25.AccessibleDescription = "";
    }
}
