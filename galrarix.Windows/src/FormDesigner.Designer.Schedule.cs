/*
 * Lays out the schedule controls: mode options, date labels, custom dates, and month, day and
 * weekday checkboxes.
 */
using galrarix.Library;
using galrarix.Types;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Net.Http;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace galrarix.Windows
{
    public partial class FormDesigner : Form
    {
        /// <summary>
        /// Only sets properties and handlers on existing fields, so those controls must already be
        /// constructed; the date groups start hidden.
        /// </summary>
        void InitializeComponentPart4()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDesigner));
            // 
            // dtFormSecurityStartsOn
            // 
            this.dtFormSecurityStartsOn.MaxDate = new System.DateTime(2100, 12, 31, 0, 0, 0, 0);
            this.dtFormSecurityStartsOn.MinDate = new System.DateTime(2000, 1, 1, 0, 0, 0, 0);
            this.dtFormSecurityStartsOn.Name = "dtFormSecurityStartsOn";
            this.dtFormSecurityStartsOn.Size = new System.Drawing.Size(213, 22);
            this.dtFormSecurityStartsOn.TabIndex = 98;
            // 
            // ckFormSecurityStartsOn
            // 
            this.ckFormSecurityStartsOn.AccessibleDescription = "StartDate";
            this.ckFormSecurityStartsOn.AutoSize = true;
            this.ckFormSecurityStartsOn.Location = new System.Drawing.Point(56, 19);
            this.ckFormSecurityStartsOn.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormSecurityStartsOn.Name = "ckFormSecurityStartsOn";
            this.ckFormSecurityStartsOn.Size = new System.Drawing.Size(94, 21);
            this.ckFormSecurityStartsOn.TabIndex = 99;
            this.ckFormSecurityStartsOn.Text = "Start Date";
            this.toolTip1.SetToolTip(this.ckFormSecurityStartsOn, "Prevent the entry of data before the starting date.\r\n\r\nThis is useful when there " +
        "is a predefined start date when data entry can start and not before.\r\n");
            this.ckFormSecurityStartsOn.UseVisualStyleBackColor = true;
            this.ckFormSecurityStartsOn.CheckedChanged += new System.EventHandler(this.ckFormSecurityStartsOn_CheckedChanged);
            // 
            // gpFormScheduleMode
            // 
            this.gpFormScheduleMode.AccessibleDescription = "Mode";
            this.gpFormScheduleMode.Controls.Add(this.opFormScheduleModeCustom);
            this.gpFormScheduleMode.Controls.Add(this.opFormScheduleModeScheduled);
            this.gpFormScheduleMode.Controls.Add(this.opFormScheduleModeNone);
            this.gpFormScheduleMode.Location = new System.Drawing.Point(18, 18);
            this.gpFormScheduleMode.Name = "gpFormScheduleMode";
            this.gpFormScheduleMode.Size = new System.Drawing.Size(964, 58);
            this.gpFormScheduleMode.TabIndex = 101;
            this.gpFormScheduleMode.TabStop = false;
            this.gpFormScheduleMode.Text = "Mode";
            // 
            // opFormScheduleModeCustom
            // 
            this.opFormScheduleModeCustom.AccessibleDescription = "CustomDates";
            this.opFormScheduleModeCustom.AutoSize = true;
            this.opFormScheduleModeCustom.Location = new System.Drawing.Point(365, 22);
            this.opFormScheduleModeCustom.Name = "opFormScheduleModeCustom";
            this.opFormScheduleModeCustom.Size = new System.Drawing.Size(117, 21);
            this.opFormScheduleModeCustom.TabIndex = 2;
            this.opFormScheduleModeCustom.TabStop = true;
            this.opFormScheduleModeCustom.Text = "Custom Dates";
            this.opFormScheduleModeCustom.UseVisualStyleBackColor = true;
            this.opFormScheduleModeCustom.CheckedChanged += new System.EventHandler(this.opFormScheduleModeCustom_CheckedChanged);
            // 
            // opFormScheduleModeScheduled
            // 
            this.opFormScheduleModeScheduled.AccessibleDescription = "Scheduled";
            this.opFormScheduleModeScheduled.AutoSize = true;
            this.opFormScheduleModeScheduled.Location = new System.Drawing.Point(173, 22);
            this.opFormScheduleModeScheduled.Name = "opFormScheduleModeScheduled";
            this.opFormScheduleModeScheduled.Size = new System.Drawing.Size(96, 21);
            this.opFormScheduleModeScheduled.TabIndex = 1;
            this.opFormScheduleModeScheduled.TabStop = true;
            this.opFormScheduleModeScheduled.Text = "Scheduled";
            this.opFormScheduleModeScheduled.UseVisualStyleBackColor = true;
            this.opFormScheduleModeScheduled.CheckedChanged += new System.EventHandler(this.opFormScheduleModeScheduled_CheckedChanged);
            // 
            // opFormScheduleModeNone
            // 
            this.opFormScheduleModeNone.AccessibleDescription = "FunctionNone";
            this.opFormScheduleModeNone.AutoSize = true;
            this.opFormScheduleModeNone.Location = new System.Drawing.Point(18, 22);
            this.opFormScheduleModeNone.Name = "opFormScheduleModeNone";
            this.opFormScheduleModeNone.Size = new System.Drawing.Size(63, 21);
            this.opFormScheduleModeNone.TabIndex = 0;
            this.opFormScheduleModeNone.TabStop = true;
            this.opFormScheduleModeNone.Text = "None";
            this.opFormScheduleModeNone.UseVisualStyleBackColor = true;
            this.opFormScheduleModeNone.CheckedChanged += new System.EventHandler(this.opFormScheduleModeNone_CheckedChanged);
            // 
            // gpFormScheduleDateLablesList
            // 
            this.gpFormScheduleDateLablesList.AccessibleDescription = "DateLabels";
            this.gpFormScheduleDateLablesList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.gpFormScheduleDateLablesList.Controls.Add(this.txFormScheduleDateLablesList);
            this.gpFormScheduleDateLablesList.Controls.Add(this.btFormScheduleDateLablesRemove);
            this.gpFormScheduleDateLablesList.Controls.Add(this.btFormScheduleDateLablesAdd);
            this.gpFormScheduleDateLablesList.Controls.Add(this.dtFormScheduleDateLablesPick);
            this.gpFormScheduleDateLablesList.Location = new System.Drawing.Point(751, 170);
            this.gpFormScheduleDateLablesList.Name = "gpFormScheduleDateLablesList";
            this.gpFormScheduleDateLablesList.Size = new System.Drawing.Size(231, 434);
            this.gpFormScheduleDateLablesList.TabIndex = 100;
            this.gpFormScheduleDateLablesList.TabStop = false;
            this.gpFormScheduleDateLablesList.Text = "Date Labels";
            // 
            // txFormScheduleDateLablesList
            // 
            this.txFormScheduleDateLablesList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txFormScheduleDateLablesList.Location = new System.Drawing.Point(13, 103);
            this.txFormScheduleDateLablesList.Multiline = true;
            this.txFormScheduleDateLablesList.Name = "txFormScheduleDateLablesList";
            this.txFormScheduleDateLablesList.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txFormScheduleDateLablesList.Size = new System.Drawing.Size(198, 314);
            this.txFormScheduleDateLablesList.TabIndex = 13;
            this.toolTip1.SetToolTip(this.txFormScheduleDateLablesList, resources.GetString("txFormScheduleDateLablesList.ToolTip"));
            // 
            // btFormScheduleDateLablesRemove
            // 
            this.btFormScheduleDateLablesRemove.AccessibleDescription = "ItemRemove";
            this.btFormScheduleDateLablesRemove.Location = new System.Drawing.Point(114, 61);
            this.btFormScheduleDateLablesRemove.Margin = new System.Windows.Forms.Padding(2);
            this.btFormScheduleDateLablesRemove.Name = "btFormScheduleDateLablesRemove";
            this.btFormScheduleDateLablesRemove.Size = new System.Drawing.Size(97, 29);
            this.btFormScheduleDateLablesRemove.TabIndex = 12;
            this.btFormScheduleDateLablesRemove.Text = "Remove";
            this.btFormScheduleDateLablesRemove.UseVisualStyleBackColor = true;
            this.btFormScheduleDateLablesRemove.Click += new System.EventHandler(this.btFormScheduleDateLablesRemove_Click);
            // 
            // btFormScheduleDateLablesAdd
            // 
            this.btFormScheduleDateLablesAdd.AccessibleDescription = "ItemAdd";
            this.btFormScheduleDateLablesAdd.Location = new System.Drawing.Point(13, 61);
            this.btFormScheduleDateLablesAdd.Margin = new System.Windows.Forms.Padding(2);
            this.btFormScheduleDateLablesAdd.Name = "btFormScheduleDateLablesAdd";
            this.btFormScheduleDateLablesAdd.Size = new System.Drawing.Size(97, 29);
            this.btFormScheduleDateLablesAdd.TabIndex = 11;
            this.btFormScheduleDateLablesAdd.Text = "Add";
            this.toolTip1.SetToolTip(this.btFormScheduleDateLablesAdd, "Assign labels to scheduled dates to better explain the scheduled event date\r\n\r\nE" +
        ".g.  2023 Q1 , 2023 Q2, 2023 Q3 etc");
            this.btFormScheduleDateLablesAdd.UseVisualStyleBackColor = true;
            this.btFormScheduleDateLablesAdd.Click += new System.EventHandler(this.btFormScheduleDateLablesAdd_Click);
            // 
            // dtFormScheduleDateLablesPick
            // 
            this.dtFormScheduleDateLablesPick.CustomFormat = "";
            this.dtFormScheduleDateLablesPick.DropDownAlign = System.Windows.Forms.LeftRightAlignment.Right;
            this.dtFormScheduleDateLablesPick.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtFormScheduleDateLablesPick.Location = new System.Drawing.Point(13, 32);
            this.dtFormScheduleDateLablesPick.Margin = new System.Windows.Forms.Padding(2);
            this.dtFormScheduleDateLablesPick.MaxDate = new System.DateTime(2100, 12, 31, 0, 0, 0, 0);
            this.dtFormScheduleDateLablesPick.MinDate = new System.DateTime(2000, 1, 1, 0, 0, 0, 0);
            this.dtFormScheduleDateLablesPick.Name = "dtFormScheduleDateLablesPick";
            this.dtFormScheduleDateLablesPick.Size = new System.Drawing.Size(198, 22);
            this.dtFormScheduleDateLablesPick.TabIndex = 10;
            // 
            // gpFormScheduleCustomDates
            // 
            this.gpFormScheduleCustomDates.AccessibleDescription = "CustomDates";
            this.gpFormScheduleCustomDates.Controls.Add(this.btFormScheduleCustomDatesRemove);
            this.gpFormScheduleCustomDates.Controls.Add(this.btFormScheduleCustomDatesAdd);
            this.gpFormScheduleCustomDates.Controls.Add(this.lvFormScheduleCustomDatesList);
            this.gpFormScheduleCustomDates.Controls.Add(this.dtFormScheduleCustomDatesPick);
            this.gpFormScheduleCustomDates.Location = new System.Drawing.Point(576, 621);
            this.gpFormScheduleCustomDates.Margin = new System.Windows.Forms.Padding(2);
            this.gpFormScheduleCustomDates.Name = "gpFormScheduleCustomDates";
            this.gpFormScheduleCustomDates.Padding = new System.Windows.Forms.Padding(2);
            this.gpFormScheduleCustomDates.Size = new System.Drawing.Size(386, 440);
            this.gpFormScheduleCustomDates.TabIndex = 94;
            this.gpFormScheduleCustomDates.TabStop = false;
            this.gpFormScheduleCustomDates.Text = "Custom Dates";
            this.gpFormScheduleCustomDates.Visible = false;
            // 
            // btFormScheduleCustomDatesRemove
            // 
            this.btFormScheduleCustomDatesRemove.AccessibleDescription = "ItemRemove";
            this.btFormScheduleCustomDatesRemove.Location = new System.Drawing.Point(184, 70);
            this.btFormScheduleCustomDatesRemove.Margin = new System.Windows.Forms.Padding(2);
            this.btFormScheduleCustomDatesRemove.Name = "btFormScheduleCustomDatesRemove";
            this.btFormScheduleCustomDatesRemove.Size = new System.Drawing.Size(118, 32);
            this.btFormScheduleCustomDatesRemove.TabIndex = 9;
            this.btFormScheduleCustomDatesRemove.Text = "Remove";
            this.btFormScheduleCustomDatesRemove.UseVisualStyleBackColor = true;
            this.btFormScheduleCustomDatesRemove.Click += new System.EventHandler(this.btFormScheduleCustomDatesRemove_Click);
            // 
            // btFormScheduleCustomDatesAdd
            // 
            this.btFormScheduleCustomDatesAdd.AccessibleDescription = "ItemAdd";
            this.btFormScheduleCustomDatesAdd.Location = new System.Drawing.Point(48, 70);
            this.btFormScheduleCustomDatesAdd.Margin = new System.Windows.Forms.Padding(2);
            this.btFormScheduleCustomDatesAdd.Name = "btFormScheduleCustomDatesAdd";
            this.btFormScheduleCustomDatesAdd.Size = new System.Drawing.Size(118, 32);
            this.btFormScheduleCustomDatesAdd.TabIndex = 8;
            this.btFormScheduleCustomDatesAdd.Text = "Add";
            this.btFormScheduleCustomDatesAdd.UseVisualStyleBackColor = true;
            this.btFormScheduleCustomDatesAdd.Click += new System.EventHandler(this.btFormScheduleCustomDatesAdd_Click);
            // 
            // lvFormScheduleCustomDatesList
            // 
            this.lvFormScheduleCustomDatesList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lvFormScheduleCustomDatesList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.clDate});
            this.lvFormScheduleCustomDatesList.FullRowSelect = true;
            this.lvFormScheduleCustomDatesList.HideSelection = false;
            this.lvFormScheduleCustomDatesList.Location = new System.Drawing.Point(48, 125);
            this.lvFormScheduleCustomDatesList.Margin = new System.Windows.Forms.Padding(2);
            this.lvFormScheduleCustomDatesList.MultiSelect = false;
            this.lvFormScheduleCustomDatesList.Name = "lvFormScheduleCustomDatesList";
            this.lvFormScheduleCustomDatesList.Size = new System.Drawing.Size(305, 299);
            this.lvFormScheduleCustomDatesList.TabIndex = 7;
            this.lvFormScheduleCustomDatesList.UseCompatibleStateImageBehavior = false;
            this.lvFormScheduleCustomDatesList.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lvFormScheduleCustomDatesList_ItemSelectionChanged);
            this.lvFormScheduleCustomDatesList.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lvFormScheduleCustomDatesList_KeyUp);
            // 
            // clDate
            // 
            this.clDate.Text = "Scheduled Date";
            this.clDate.Width = 300;
            // 
            // dtFormScheduleCustomDatesPick
            // 
            this.dtFormScheduleCustomDatesPick.CustomFormat = "d MMM yyyy";
            this.dtFormScheduleCustomDatesPick.DropDownAlign = System.Windows.Forms.LeftRightAlignment.Right;
            this.dtFormScheduleCustomDatesPick.Location = new System.Drawing.Point(48, 32);
            this.dtFormScheduleCustomDatesPick.Margin = new System.Windows.Forms.Padding(2);
            this.dtFormScheduleCustomDatesPick.MaxDate = new System.DateTime(2100, 12, 31, 0, 0, 0, 0);
            this.dtFormScheduleCustomDatesPick.MinDate = new System.DateTime(2000, 1, 1, 0, 0, 0, 0);
            this.dtFormScheduleCustomDatesPick.Name = "dtFormScheduleCustomDatesPick";
            this.dtFormScheduleCustomDatesPick.Size = new System.Drawing.Size(254, 22);
            this.dtFormScheduleCustomDatesPick.TabIndex = 6;
            // 
            // gpFormScheduleScheduledDates
            // 
            this.gpFormScheduleScheduledDates.AccessibleDescription = "ScheduledDates";
            this.gpFormScheduleScheduledDates.Controls.Add(this.gpFormScheduleMonth);
            this.gpFormScheduleScheduledDates.Controls.Add(this.ckFormScheduleEveryday);
            this.gpFormScheduleScheduledDates.Controls.Add(this.gpFormScheduleMonthDays);
            this.gpFormScheduleScheduledDates.Controls.Add(this.gpFormScheduleWeekdays);
            this.gpFormScheduleScheduledDates.Location = new System.Drawing.Point(18, 170);
            this.gpFormScheduleScheduledDates.Margin = new System.Windows.Forms.Padding(2);
            this.gpFormScheduleScheduledDates.Name = "gpFormScheduleScheduledDates";
            this.gpFormScheduleScheduledDates.Padding = new System.Windows.Forms.Padding(2);
            this.gpFormScheduleScheduledDates.Size = new System.Drawing.Size(718, 434);
            this.gpFormScheduleScheduledDates.TabIndex = 93;
            this.gpFormScheduleScheduledDates.TabStop = false;
            this.gpFormScheduleScheduledDates.Text = "Scheduled Dates";
            this.gpFormScheduleScheduledDates.Visible = false;
            // 
            // gpFormScheduleMonth
            // 
            this.gpFormScheduleMonth.AccessibleDescription = "Month";
            this.gpFormScheduleMonth.Controls.Add(this.ckFormScheduleMonth12);
            this.gpFormScheduleMonth.Controls.Add(this.ckFormScheduleMonth11);
            this.gpFormScheduleMonth.Controls.Add(this.ckFormScheduleMonth10);
            this.gpFormScheduleMonth.Controls.Add(this.ckFormScheduleMonth9);
            this.gpFormScheduleMonth.Controls.Add(this.ckFormScheduleMonth8);
            this.gpFormScheduleMonth.Controls.Add(this.ckFormScheduleMonth7);
            this.gpFormScheduleMonth.Controls.Add(this.ckFormScheduleMonth6);
            this.gpFormScheduleMonth.Controls.Add(this.ckFormScheduleMonth5);
            this.gpFormScheduleMonth.Controls.Add(this.ckFormScheduleMonth4);
            this.gpFormScheduleMonth.Controls.Add(this.ckFormScheduleMonth3);
            this.gpFormScheduleMonth.Controls.Add(this.ckFormScheduleMonth2);
            this.gpFormScheduleMonth.Controls.Add(this.ckFormScheduleMonth1);
            this.gpFormScheduleMonth.Location = new System.Drawing.Point(14, 335);
            this.gpFormScheduleMonth.Margin = new System.Windows.Forms.Padding(2);
            this.gpFormScheduleMonth.Name = "gpFormScheduleMonth";
            this.gpFormScheduleMonth.Padding = new System.Windows.Forms.Padding(2);
            this.gpFormScheduleMonth.Size = new System.Drawing.Size(691, 82);
            this.gpFormScheduleMonth.TabIndex = 92;
            this.gpFormScheduleMonth.TabStop = false;
            this.gpFormScheduleMonth.Text = "Month";
            // 
            // ckFormScheduleMonth12
            // 
            this.ckFormScheduleMonth12.AccessibleDescription = "MonthDecember";
            this.ckFormScheduleMonth12.AutoSize = true;
            this.ckFormScheduleMonth12.Checked = true;
            this.ckFormScheduleMonth12.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleMonth12.Location = new System.Drawing.Point(528, 48);
            this.ckFormScheduleMonth12.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleMonth12.Name = "ckFormScheduleMonth12";
            this.ckFormScheduleMonth12.Size = new System.Drawing.Size(55, 21);
            this.ckFormScheduleMonth12.TabIndex = 36;
            this.ckFormScheduleMonth12.Text = "Dec";
            this.ckFormScheduleMonth12.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleMonth11
            // 
            this.ckFormScheduleMonth11.AccessibleDescription = "MonthNovember";
            this.ckFormScheduleMonth11.AutoSize = true;
            this.ckFormScheduleMonth11.Checked = true;
            this.ckFormScheduleMonth11.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleMonth11.Location = new System.Drawing.Point(424, 48);
            this.ckFormScheduleMonth11.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleMonth11.Name = "ckFormScheduleMonth11";
            this.ckFormScheduleMonth11.Size = new System.Drawing.Size(55, 21);
            this.ckFormScheduleMonth11.TabIndex = 35;
            this.ckFormScheduleMonth11.Text = "Nov";
            this.ckFormScheduleMonth11.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleMonth10
            // 
            this.ckFormScheduleMonth10.AccessibleDescription = "MonthOctober";
            this.ckFormScheduleMonth10.AutoSize = true;
            this.ckFormScheduleMonth10.Checked = true;
            this.ckFormScheduleMonth10.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleMonth10.Location = new System.Drawing.Point(324, 46);
            this.ckFormScheduleMonth10.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleMonth10.Name = "ckFormScheduleMonth10";
            this.ckFormScheduleMonth10.Size = new System.Drawing.Size(52, 21);
            this.ckFormScheduleMonth10.TabIndex = 34;
            this.ckFormScheduleMonth10.Text = "Oct";
            this.ckFormScheduleMonth10.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleMonth9
            // 
            this.ckFormScheduleMonth9.AccessibleDescription = "MonthSeptember";
            this.ckFormScheduleMonth9.AutoSize = true;
            this.ckFormScheduleMonth9.Checked = true;
            this.ckFormScheduleMonth9.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleMonth9.Location = new System.Drawing.Point(222, 46);
            this.ckFormScheduleMonth9.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleMonth9.Name = "ckFormScheduleMonth9";
            this.ckFormScheduleMonth9.Size = new System.Drawing.Size(55, 21);
            this.ckFormScheduleMonth9.TabIndex = 33;
            this.ckFormScheduleMonth9.Text = "Sep";
            this.ckFormScheduleMonth9.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleMonth8
            // 
            this.ckFormScheduleMonth8.AccessibleDescription = "MonthAugust";
            this.ckFormScheduleMonth8.AutoSize = true;
            this.ckFormScheduleMonth8.Checked = true;
            this.ckFormScheduleMonth8.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleMonth8.Location = new System.Drawing.Point(119, 48);
            this.ckFormScheduleMonth8.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleMonth8.Name = "ckFormScheduleMonth8";
            this.ckFormScheduleMonth8.Size = new System.Drawing.Size(55, 21);
            this.ckFormScheduleMonth8.TabIndex = 32;
            this.ckFormScheduleMonth8.Text = "Aug";
            this.ckFormScheduleMonth8.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleMonth7
            // 
            this.ckFormScheduleMonth7.AccessibleDescription = "MonthJuly";
            this.ckFormScheduleMonth7.AutoSize = true;
            this.ckFormScheduleMonth7.Checked = true;
            this.ckFormScheduleMonth7.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleMonth7.Location = new System.Drawing.Point(18, 46);
            this.ckFormScheduleMonth7.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleMonth7.Name = "ckFormScheduleMonth7";
            this.ckFormScheduleMonth7.Size = new System.Drawing.Size(48, 21);
            this.ckFormScheduleMonth7.TabIndex = 31;
            this.ckFormScheduleMonth7.Text = "Jul";
            this.ckFormScheduleMonth7.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleMonth6
            // 
            this.ckFormScheduleMonth6.AccessibleDescription = "MonthJune";
            this.ckFormScheduleMonth6.AutoSize = true;
            this.ckFormScheduleMonth6.Checked = true;
            this.ckFormScheduleMonth6.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleMonth6.Location = new System.Drawing.Point(528, 24);
            this.ckFormScheduleMonth6.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleMonth6.Name = "ckFormScheduleMonth6";
            this.ckFormScheduleMonth6.Size = new System.Drawing.Size(53, 21);
            this.ckFormScheduleMonth6.TabIndex = 30;
            this.ckFormScheduleMonth6.Text = "Jun";
            this.ckFormScheduleMonth6.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleMonth5
            // 
            this.ckFormScheduleMonth5.AccessibleDescription = "MonthMay";
            this.ckFormScheduleMonth5.AutoSize = true;
            this.ckFormScheduleMonth5.Checked = true;
            this.ckFormScheduleMonth5.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleMonth5.Location = new System.Drawing.Point(424, 24);
            this.ckFormScheduleMonth5.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleMonth5.Name = "ckFormScheduleMonth5";
            this.ckFormScheduleMonth5.Size = new System.Drawing.Size(56, 21);
            this.ckFormScheduleMonth5.TabIndex = 29;
            this.ckFormScheduleMonth5.Text = "May";
            this.ckFormScheduleMonth5.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleMonth4
            // 
            this.ckFormScheduleMonth4.AccessibleDescription = "MonthApril";
            this.ckFormScheduleMonth4.AutoSize = true;
            this.ckFormScheduleMonth4.Checked = true;
            this.ckFormScheduleMonth4.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleMonth4.Location = new System.Drawing.Point(324, 24);
            this.ckFormScheduleMonth4.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleMonth4.Name = "ckFormScheduleMonth4";
            this.ckFormScheduleMonth4.Size = new System.Drawing.Size(52, 21);
            this.ckFormScheduleMonth4.TabIndex = 28;
            this.ckFormScheduleMonth4.Text = "Apr";
            this.ckFormScheduleMonth4.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleMonth3
            // 
            this.ckFormScheduleMonth3.AccessibleDescription = "MonthMarch";
            this.ckFormScheduleMonth3.AutoSize = true;
            this.ckFormScheduleMonth3.Checked = true;
            this.ckFormScheduleMonth3.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleMonth3.Location = new System.Drawing.Point(222, 24);
            this.ckFormScheduleMonth3.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleMonth3.Name = "ckFormScheduleMonth3";
            this.ckFormScheduleMonth3.Size = new System.Drawing.Size(54, 21);
            this.ckFormScheduleMonth3.TabIndex = 27;
            this.ckFormScheduleMonth3.Text = "Mar";
            this.ckFormScheduleMonth3.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleMonth2
            // 
            this.ckFormScheduleMonth2.AccessibleDescription = "MonthFebruary";
            this.ckFormScheduleMonth2.AutoSize = true;
            this.ckFormScheduleMonth2.Checked = true;
            this.ckFormScheduleMonth2.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleMonth2.Location = new System.Drawing.Point(119, 24);
            this.ckFormScheduleMonth2.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleMonth2.Name = "ckFormScheduleMonth2";
            this.ckFormScheduleMonth2.Size = new System.Drawing.Size(54, 21);
            this.ckFormScheduleMonth2.TabIndex = 26;
            this.ckFormScheduleMonth2.Text = "Feb";
            this.ckFormScheduleMonth2.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleMonth1
            // 
            this.ckFormScheduleMonth1.AccessibleDescription = "MonthJanuary";
            this.ckFormScheduleMonth1.AutoSize = true;
            this.ckFormScheduleMonth1.Checked = true;
            this.ckFormScheduleMonth1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleMonth1.Location = new System.Drawing.Point(18, 24);
            this.ckFormScheduleMonth1.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleMonth1.Name = "ckFormScheduleMonth1";
            this.ckFormScheduleMonth1.Size = new System.Drawing.Size(53, 21);
            this.ckFormScheduleMonth1.TabIndex = 25;
            this.ckFormScheduleMonth1.Text = "Jan";
            this.ckFormScheduleMonth1.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleEveryday
            // 
            this.ckFormScheduleEveryday.AccessibleDescription = "TimeIntervalEveryday";
            this.ckFormScheduleEveryday.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ckFormScheduleEveryday.AutoSize = true;
            this.ckFormScheduleEveryday.Checked = true;
            this.ckFormScheduleEveryday.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleEveryday.Location = new System.Drawing.Point(14, 36);
            this.ckFormScheduleEveryday.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleEveryday.Name = "ckFormScheduleEveryday";
            this.ckFormScheduleEveryday.Size = new System.Drawing.Size(89, 21);
            this.ckFormScheduleEveryday.TabIndex = 90;
            this.ckFormScheduleEveryday.Text = "Everyday";
            this.toolTip1.SetToolTip(this.ckFormScheduleEveryday, "Turn off everyday to select the specific days to restrict when the task can be tr" +
        "iggered");
            this.ckFormScheduleEveryday.UseVisualStyleBackColor = true;
            this.ckFormScheduleEveryday.CheckedChanged += new System.EventHandler(this.ckFormScheduleEveryday_CheckedChanged);
            // 
            // gpFormScheduleMonthDays
            // 
            this.gpFormScheduleMonthDays.AccessibleDescription = "DayOfMonth";
            this.gpFormScheduleMonthDays.Controls.Add(this.ckFormScheduleDayLast);
            this.gpFormScheduleMonthDays.Controls.Add(this.ckFormScheduleDay31);
            this.gpFormScheduleMonthDays.Controls.Add(this.ckFormScheduleDay30);
            this.gpFormScheduleMonthDays.Controls.Add(this.ckFormScheduleDay29);
            this.gpFormScheduleMonthDays.Controls.Add(this.ckFormScheduleDay28);
            this.gpFormScheduleMonthDays.Controls.Add(this.ckFormScheduleDay27);
            this.gpFormScheduleMonthDays.Controls.Add(this.ckFormScheduleDay26);
            this.gpFormScheduleMonthDays.Controls.Add(this.ckFormScheduleDay25);
            this.gpFormScheduleMonthDays.Controls.Add(this.ckFormScheduleDay24);
            this.gpFormScheduleMonthDays.Controls.Add(this.ckFormScheduleDay23);
            this.gpFormScheduleMonthDays.Controls.Add(this.ckFormScheduleDay22);
            this.gpFormScheduleMonthDays.Controls.Add(this.ckFormScheduleDay21);
            this.gpFormScheduleMonthDays.Controls.Add(this.ckFormScheduleDay20);
            this.gpFormScheduleMonthDays.Controls.Add(this.ckFormScheduleDay19);
            this.gpFormScheduleMonthDays.Controls.Add(this.ckFormScheduleDay18);
            this.gpFormScheduleMonthDays.Controls.Add(this.ckFormScheduleDay17);
            this.gpFormScheduleMonthDays.Controls.Add(this.ckFormScheduleDay16);
            this.gpFormScheduleMonthDays.Controls.Add(this.ckFormScheduleDay15);
            this.gpFormScheduleMonthDays.Controls.Add(this.ckFormScheduleDay14);
            this.gpFormScheduleMonthDays.Controls.Add(this.ckFormScheduleDay13);
            this.gpFormScheduleMonthDays.Controls.Add(this.ckFormScheduleDay12);
            this.gpFormScheduleMonthDays.Controls.Add(this.ckFormScheduleDay11);
            this.gpFormScheduleMonthDays.Controls.Add(this.ckFormScheduleDay10);
            this.gpFormScheduleMonthDays.Controls.Add(this.ckFormScheduleDay9);
            this.gpFormScheduleMonthDays.Controls.Add(this.ckFormScheduleDay8);
            this.gpFormScheduleMonthDays.Controls.Add(this.ckFormScheduleDay7);
            this.gpFormScheduleMonthDays.Controls.Add(this.ckFormScheduleDay6);
            this.gpFormScheduleMonthDays.Controls.Add(this.ckFormScheduleDay5);
            this.gpFormScheduleMonthDays.Controls.Add(this.ckFormScheduleDay4);
            this.gpFormScheduleMonthDays.Controls.Add(this.ckFormScheduleDay3);
            this.gpFormScheduleMonthDays.Controls.Add(this.ckFormScheduleDay2);
            this.gpFormScheduleMonthDays.Controls.Add(this.ckFormScheduleDay1);
            this.gpFormScheduleMonthDays.Location = new System.Drawing.Point(14, 190);
            this.gpFormScheduleMonthDays.Margin = new System.Windows.Forms.Padding(2);
            this.gpFormScheduleMonthDays.Name = "gpFormScheduleMonthDays";
            this.gpFormScheduleMonthDays.Padding = new System.Windows.Forms.Padding(2);
            this.gpFormScheduleMonthDays.Size = new System.Drawing.Size(691, 130);
            this.gpFormScheduleMonthDays.TabIndex = 91;
            this.gpFormScheduleMonthDays.TabStop = false;
            this.gpFormScheduleMonthDays.Text = "Day Of Month";
            // 
            // ckFormScheduleDayLast
            // 
            this.ckFormScheduleDayLast.AccessibleDescription = "OrderLast";
            this.ckFormScheduleDayLast.AutoSize = true;
            this.ckFormScheduleDayLast.Checked = true;
            this.ckFormScheduleDayLast.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDayLast.Location = new System.Drawing.Point(71, 101);
            this.ckFormScheduleDayLast.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDayLast.Name = "ckFormScheduleDayLast";
            this.ckFormScheduleDayLast.Size = new System.Drawing.Size(57, 21);
            this.ckFormScheduleDayLast.TabIndex = 45;
            this.ckFormScheduleDayLast.Text = "Last";
            this.ckFormScheduleDayLast.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDay31
            // 
            this.ckFormScheduleDay31.AccessibleDescription = "";
            this.ckFormScheduleDay31.AutoSize = true;
            this.ckFormScheduleDay31.Checked = true;
            this.ckFormScheduleDay31.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDay31.Location = new System.Drawing.Point(18, 101);
            this.ckFormScheduleDay31.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDay31.Name = "ckFormScheduleDay31";
            this.ckFormScheduleDay31.Size = new System.Drawing.Size(46, 21);
            this.ckFormScheduleDay31.TabIndex = 44;
            this.ckFormScheduleDay31.Text = "31";
            this.ckFormScheduleDay31.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDay30
            // 
            this.ckFormScheduleDay30.AccessibleDescription = "";
            this.ckFormScheduleDay30.AutoSize = true;
            this.ckFormScheduleDay30.Checked = true;
            this.ckFormScheduleDay30.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDay30.Location = new System.Drawing.Point(501, 75);
            this.ckFormScheduleDay30.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDay30.Name = "ckFormScheduleDay30";
            this.ckFormScheduleDay30.Size = new System.Drawing.Size(46, 21);
            this.ckFormScheduleDay30.TabIndex = 43;
            this.ckFormScheduleDay30.Text = "30";
            this.ckFormScheduleDay30.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDay29
            // 
            this.ckFormScheduleDay29.AccessibleDescription = "";
            this.ckFormScheduleDay29.AutoSize = true;
            this.ckFormScheduleDay29.Checked = true;
            this.ckFormScheduleDay29.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDay29.Location = new System.Drawing.Point(448, 75);
            this.ckFormScheduleDay29.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDay29.Name = "ckFormScheduleDay29";
            this.ckFormScheduleDay29.Size = new System.Drawing.Size(46, 21);
            this.ckFormScheduleDay29.TabIndex = 42;
            this.ckFormScheduleDay29.Text = "29";
            this.ckFormScheduleDay29.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDay28
            // 
            this.ckFormScheduleDay28.AccessibleDescription = "";
            this.ckFormScheduleDay28.AutoSize = true;
            this.ckFormScheduleDay28.Checked = true;
            this.ckFormScheduleDay28.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDay28.Location = new System.Drawing.Point(395, 75);
            this.ckFormScheduleDay28.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDay28.Name = "ckFormScheduleDay28";
            this.ckFormScheduleDay28.Size = new System.Drawing.Size(46, 21);
            this.ckFormScheduleDay28.TabIndex = 41;
            this.ckFormScheduleDay28.Text = "28";
            this.ckFormScheduleDay28.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDay27
            // 
            this.ckFormScheduleDay27.AccessibleDescription = "";
            this.ckFormScheduleDay27.AutoSize = true;
            this.ckFormScheduleDay27.Checked = true;
            this.ckFormScheduleDay27.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDay27.Location = new System.Drawing.Point(340, 75);
            this.ckFormScheduleDay27.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDay27.Name = "ckFormScheduleDay27";
            this.ckFormScheduleDay27.Size = new System.Drawing.Size(46, 21);
            this.ckFormScheduleDay27.TabIndex = 40;
            this.ckFormScheduleDay27.Text = "27";
            this.ckFormScheduleDay27.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDay26
            // 
            this.ckFormScheduleDay26.AccessibleDescription = "";
            this.ckFormScheduleDay26.AutoSize = true;
            this.ckFormScheduleDay26.Checked = true;
            this.ckFormScheduleDay26.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDay26.Location = new System.Drawing.Point(286, 75);
            this.ckFormScheduleDay26.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDay26.Name = "ckFormScheduleDay26";
            this.ckFormScheduleDay26.Size = new System.Drawing.Size(46, 21);
            this.ckFormScheduleDay26.TabIndex = 39;
            this.ckFormScheduleDay26.Text = "26";
            this.ckFormScheduleDay26.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDay25
            // 
            this.ckFormScheduleDay25.AccessibleDescription = "";
            this.ckFormScheduleDay25.AutoSize = true;
            this.ckFormScheduleDay25.Checked = true;
            this.ckFormScheduleDay25.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDay25.Location = new System.Drawing.Point(232, 75);
            this.ckFormScheduleDay25.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDay25.Name = "ckFormScheduleDay25";
            this.ckFormScheduleDay25.Size = new System.Drawing.Size(46, 21);
            this.ckFormScheduleDay25.TabIndex = 38;
            this.ckFormScheduleDay25.Text = "25";
            this.ckFormScheduleDay25.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDay24
            // 
            this.ckFormScheduleDay24.AccessibleDescription = "";
            this.ckFormScheduleDay24.AutoSize = true;
            this.ckFormScheduleDay24.Checked = true;
            this.ckFormScheduleDay24.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDay24.Location = new System.Drawing.Point(180, 75);
            this.ckFormScheduleDay24.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDay24.Name = "ckFormScheduleDay24";
            this.ckFormScheduleDay24.Size = new System.Drawing.Size(46, 21);
            this.ckFormScheduleDay24.TabIndex = 37;
            this.ckFormScheduleDay24.Text = "24";
            this.ckFormScheduleDay24.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDay23
            // 
            this.ckFormScheduleDay23.AccessibleDescription = "";
            this.ckFormScheduleDay23.AutoSize = true;
            this.ckFormScheduleDay23.Checked = true;
            this.ckFormScheduleDay23.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDay23.Location = new System.Drawing.Point(124, 75);
            this.ckFormScheduleDay23.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDay23.Name = "ckFormScheduleDay23";
            this.ckFormScheduleDay23.Size = new System.Drawing.Size(46, 21);
            this.ckFormScheduleDay23.TabIndex = 36;
            this.ckFormScheduleDay23.Text = "23";
            this.ckFormScheduleDay23.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDay22
            // 
            this.ckFormScheduleDay22.AccessibleDescription = "";
            this.ckFormScheduleDay22.AutoSize = true;
            this.ckFormScheduleDay22.Checked = true;
            this.ckFormScheduleDay22.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDay22.Location = new System.Drawing.Point(71, 75);
            this.ckFormScheduleDay22.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDay22.Name = "ckFormScheduleDay22";
            this.ckFormScheduleDay22.Size = new System.Drawing.Size(46, 21);
            this.ckFormScheduleDay22.TabIndex = 35;
            this.ckFormScheduleDay22.Text = "22";
            this.ckFormScheduleDay22.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDay21
            // 
            this.ckFormScheduleDay21.AccessibleDescription = "";
            this.ckFormScheduleDay21.AutoSize = true;
            this.ckFormScheduleDay21.Checked = true;
            this.ckFormScheduleDay21.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDay21.Location = new System.Drawing.Point(18, 75);
            this.ckFormScheduleDay21.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDay21.Name = "ckFormScheduleDay21";
            this.ckFormScheduleDay21.Size = new System.Drawing.Size(46, 21);
            this.ckFormScheduleDay21.TabIndex = 34;
            this.ckFormScheduleDay21.Text = "21";
            this.ckFormScheduleDay21.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDay20
            // 
            this.ckFormScheduleDay20.AccessibleDescription = "";
            this.ckFormScheduleDay20.AutoSize = true;
            this.ckFormScheduleDay20.Checked = true;
            this.ckFormScheduleDay20.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDay20.Location = new System.Drawing.Point(501, 48);
            this.ckFormScheduleDay20.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDay20.Name = "ckFormScheduleDay20";
            this.ckFormScheduleDay20.Size = new System.Drawing.Size(46, 21);
            this.ckFormScheduleDay20.TabIndex = 33;
            this.ckFormScheduleDay20.Text = "20";
            this.ckFormScheduleDay20.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDay19
            // 
            this.ckFormScheduleDay19.AccessibleDescription = "";
            this.ckFormScheduleDay19.AutoSize = true;
            this.ckFormScheduleDay19.Checked = true;
            this.ckFormScheduleDay19.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDay19.Location = new System.Drawing.Point(448, 48);
            this.ckFormScheduleDay19.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDay19.Name = "ckFormScheduleDay19";
            this.ckFormScheduleDay19.Size = new System.Drawing.Size(46, 21);
            this.ckFormScheduleDay19.TabIndex = 32;
            this.ckFormScheduleDay19.Text = "19";
            this.ckFormScheduleDay19.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDay18
            // 
            this.ckFormScheduleDay18.AccessibleDescription = "";
            this.ckFormScheduleDay18.AutoSize = true;
            this.ckFormScheduleDay18.Checked = true;
            this.ckFormScheduleDay18.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDay18.Location = new System.Drawing.Point(395, 48);
            this.ckFormScheduleDay18.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDay18.Name = "ckFormScheduleDay18";
            this.ckFormScheduleDay18.Size = new System.Drawing.Size(46, 21);
            this.ckFormScheduleDay18.TabIndex = 31;
            this.ckFormScheduleDay18.Text = "18";
            this.ckFormScheduleDay18.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDay17
            // 
            this.ckFormScheduleDay17.AccessibleDescription = "";
            this.ckFormScheduleDay17.AutoSize = true;
            this.ckFormScheduleDay17.Checked = true;
            this.ckFormScheduleDay17.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDay17.Location = new System.Drawing.Point(340, 48);
            this.ckFormScheduleDay17.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDay17.Name = "ckFormScheduleDay17";
            this.ckFormScheduleDay17.Size = new System.Drawing.Size(46, 21);
            this.ckFormScheduleDay17.TabIndex = 30;
            this.ckFormScheduleDay17.Text = "17";
            this.ckFormScheduleDay17.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDay16
            // 
            this.ckFormScheduleDay16.AccessibleDescription = "";
            this.ckFormScheduleDay16.AutoSize = true;
            this.ckFormScheduleDay16.Checked = true;
            this.ckFormScheduleDay16.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDay16.Location = new System.Drawing.Point(286, 48);
            this.ckFormScheduleDay16.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDay16.Name = "ckFormScheduleDay16";
            this.ckFormScheduleDay16.Size = new System.Drawing.Size(46, 21);
            this.ckFormScheduleDay16.TabIndex = 29;
            this.ckFormScheduleDay16.Text = "16";
            this.ckFormScheduleDay16.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDay15
            // 
            this.ckFormScheduleDay15.AccessibleDescription = "";
            this.ckFormScheduleDay15.AutoSize = true;
            this.ckFormScheduleDay15.Checked = true;
            this.ckFormScheduleDay15.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDay15.Location = new System.Drawing.Point(232, 48);
            this.ckFormScheduleDay15.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDay15.Name = "ckFormScheduleDay15";
            this.ckFormScheduleDay15.Size = new System.Drawing.Size(46, 21);
            this.ckFormScheduleDay15.TabIndex = 28;
            this.ckFormScheduleDay15.Text = "15";
            this.ckFormScheduleDay15.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDay14
            // 
            this.ckFormScheduleDay14.AccessibleDescription = "";
            this.ckFormScheduleDay14.AutoSize = true;
            this.ckFormScheduleDay14.Checked = true;
            this.ckFormScheduleDay14.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDay14.Location = new System.Drawing.Point(180, 48);
            this.ckFormScheduleDay14.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDay14.Name = "ckFormScheduleDay14";
            this.ckFormScheduleDay14.Size = new System.Drawing.Size(46, 21);
            this.ckFormScheduleDay14.TabIndex = 27;
            this.ckFormScheduleDay14.Text = "14";
            this.ckFormScheduleDay14.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDay13
            // 
            this.ckFormScheduleDay13.AccessibleDescription = "";
            this.ckFormScheduleDay13.AutoSize = true;
            this.ckFormScheduleDay13.Checked = true;
            this.ckFormScheduleDay13.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDay13.Location = new System.Drawing.Point(124, 48);
            this.ckFormScheduleDay13.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDay13.Name = "ckFormScheduleDay13";
            this.ckFormScheduleDay13.Size = new System.Drawing.Size(46, 21);
            this.ckFormScheduleDay13.TabIndex = 26;
            this.ckFormScheduleDay13.Text = "13";
            this.ckFormScheduleDay13.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDay12
            // 
            this.ckFormScheduleDay12.AccessibleDescription = "";
            this.ckFormScheduleDay12.AutoSize = true;
            this.ckFormScheduleDay12.Checked = true;
            this.ckFormScheduleDay12.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDay12.Location = new System.Drawing.Point(71, 48);
            this.ckFormScheduleDay12.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDay12.Name = "ckFormScheduleDay12";
            this.ckFormScheduleDay12.Size = new System.Drawing.Size(46, 21);
            this.ckFormScheduleDay12.TabIndex = 25;
            this.ckFormScheduleDay12.Text = "12";
            this.ckFormScheduleDay12.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDay11
            // 
            this.ckFormScheduleDay11.AccessibleDescription = "";
            this.ckFormScheduleDay11.AutoSize = true;
            this.ckFormScheduleDay11.Checked = true;
            this.ckFormScheduleDay11.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDay11.Location = new System.Drawing.Point(18, 48);
            this.ckFormScheduleDay11.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDay11.Name = "ckFormScheduleDay11";
            this.ckFormScheduleDay11.Size = new System.Drawing.Size(46, 21);
            this.ckFormScheduleDay11.TabIndex = 24;
            this.ckFormScheduleDay11.Text = "11";
            this.ckFormScheduleDay11.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDay10
            // 
            this.ckFormScheduleDay10.AccessibleDescription = "";
            this.ckFormScheduleDay10.AutoSize = true;
            this.ckFormScheduleDay10.Checked = true;
            this.ckFormScheduleDay10.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDay10.Location = new System.Drawing.Point(501, 21);
            this.ckFormScheduleDay10.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDay10.Name = "ckFormScheduleDay10";
            this.ckFormScheduleDay10.Size = new System.Drawing.Size(46, 21);
            this.ckFormScheduleDay10.TabIndex = 23;
            this.ckFormScheduleDay10.Text = "10";
            this.ckFormScheduleDay10.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDay9
            // 
            this.ckFormScheduleDay9.AccessibleDescription = "";
            this.ckFormScheduleDay9.AutoSize = true;
            this.ckFormScheduleDay9.Checked = true;
            this.ckFormScheduleDay9.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDay9.Location = new System.Drawing.Point(448, 21);
            this.ckFormScheduleDay9.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDay9.Name = "ckFormScheduleDay9";
            this.ckFormScheduleDay9.Size = new System.Drawing.Size(38, 21);
            this.ckFormScheduleDay9.TabIndex = 22;
            this.ckFormScheduleDay9.Text = "9";
            this.ckFormScheduleDay9.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDay8
            // 
            this.ckFormScheduleDay8.AccessibleDescription = "";
            this.ckFormScheduleDay8.AutoSize = true;
            this.ckFormScheduleDay8.Checked = true;
            this.ckFormScheduleDay8.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDay8.Location = new System.Drawing.Point(395, 21);
            this.ckFormScheduleDay8.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDay8.Name = "ckFormScheduleDay8";
            this.ckFormScheduleDay8.Size = new System.Drawing.Size(38, 21);
            this.ckFormScheduleDay8.TabIndex = 21;
            this.ckFormScheduleDay8.Text = "8";
            this.ckFormScheduleDay8.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDay7
            // 
            this.ckFormScheduleDay7.AccessibleDescription = "";
            this.ckFormScheduleDay7.AutoSize = true;
            this.ckFormScheduleDay7.Checked = true;
            this.ckFormScheduleDay7.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDay7.Location = new System.Drawing.Point(340, 21);
            this.ckFormScheduleDay7.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDay7.Name = "ckFormScheduleDay7";
            this.ckFormScheduleDay7.Size = new System.Drawing.Size(38, 21);
            this.ckFormScheduleDay7.TabIndex = 20;
            this.ckFormScheduleDay7.Text = "7";
            this.ckFormScheduleDay7.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDay6
            // 
            this.ckFormScheduleDay6.AccessibleDescription = "";
            this.ckFormScheduleDay6.AutoSize = true;
            this.ckFormScheduleDay6.Checked = true;
            this.ckFormScheduleDay6.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDay6.Location = new System.Drawing.Point(286, 21);
            this.ckFormScheduleDay6.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDay6.Name = "ckFormScheduleDay6";
            this.ckFormScheduleDay6.Size = new System.Drawing.Size(38, 21);
            this.ckFormScheduleDay6.TabIndex = 19;
            this.ckFormScheduleDay6.Text = "6";
            this.ckFormScheduleDay6.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDay5
            // 
            this.ckFormScheduleDay5.AccessibleDescription = "";
            this.ckFormScheduleDay5.AutoSize = true;
            this.ckFormScheduleDay5.Checked = true;
            this.ckFormScheduleDay5.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDay5.Location = new System.Drawing.Point(232, 21);
            this.ckFormScheduleDay5.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDay5.Name = "ckFormScheduleDay5";
            this.ckFormScheduleDay5.Size = new System.Drawing.Size(38, 21);
            this.ckFormScheduleDay5.TabIndex = 18;
            this.ckFormScheduleDay5.Text = "5";
            this.ckFormScheduleDay5.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDay4
            // 
            this.ckFormScheduleDay4.AccessibleDescription = "";
            this.ckFormScheduleDay4.AutoSize = true;
            this.ckFormScheduleDay4.Checked = true;
            this.ckFormScheduleDay4.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDay4.Location = new System.Drawing.Point(180, 21);
            this.ckFormScheduleDay4.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDay4.Name = "ckFormScheduleDay4";
            this.ckFormScheduleDay4.Size = new System.Drawing.Size(38, 21);
            this.ckFormScheduleDay4.TabIndex = 17;
            this.ckFormScheduleDay4.Text = "4";
            this.ckFormScheduleDay4.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDay3
            // 
            this.ckFormScheduleDay3.AccessibleDescription = "";
            this.ckFormScheduleDay3.AutoSize = true;
            this.ckFormScheduleDay3.Checked = true;
            this.ckFormScheduleDay3.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDay3.Location = new System.Drawing.Point(124, 21);
            this.ckFormScheduleDay3.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDay3.Name = "ckFormScheduleDay3";
            this.ckFormScheduleDay3.Size = new System.Drawing.Size(38, 21);
            this.ckFormScheduleDay3.TabIndex = 16;
            this.ckFormScheduleDay3.Text = "3";
            this.ckFormScheduleDay3.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDay2
            // 
            this.ckFormScheduleDay2.AccessibleDescription = "";
            this.ckFormScheduleDay2.AutoSize = true;
            this.ckFormScheduleDay2.Checked = true;
            this.ckFormScheduleDay2.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDay2.Location = new System.Drawing.Point(71, 21);
            this.ckFormScheduleDay2.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDay2.Name = "ckFormScheduleDay2";
            this.ckFormScheduleDay2.Size = new System.Drawing.Size(38, 21);
            this.ckFormScheduleDay2.TabIndex = 15;
            this.ckFormScheduleDay2.Text = "2";
            this.ckFormScheduleDay2.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDay1
            // 
            this.ckFormScheduleDay1.AccessibleDescription = "";
            this.ckFormScheduleDay1.AutoSize = true;
            this.ckFormScheduleDay1.Checked = true;
            this.ckFormScheduleDay1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDay1.Location = new System.Drawing.Point(18, 21);
            this.ckFormScheduleDay1.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDay1.Name = "ckFormScheduleDay1";
            this.ckFormScheduleDay1.Size = new System.Drawing.Size(38, 21);
            this.ckFormScheduleDay1.TabIndex = 14;
            this.ckFormScheduleDay1.Text = "1";
            this.ckFormScheduleDay1.UseVisualStyleBackColor = true;
            // 
            // gpFormScheduleWeekdays
            // 
            this.gpFormScheduleWeekdays.AccessibleDescription = "Weekday";
            this.gpFormScheduleWeekdays.Controls.Add(this.ckFormScheduleOnLast);
            this.gpFormScheduleWeekdays.Controls.Add(this.ckFormScheduleDaySun);
            this.gpFormScheduleWeekdays.Controls.Add(this.ckFormScheduleOnFourth);
            this.gpFormScheduleWeekdays.Controls.Add(this.ckFormScheduleDaySat);
            this.gpFormScheduleWeekdays.Controls.Add(this.ckFormScheduleOnThird);
            this.gpFormScheduleWeekdays.Controls.Add(this.ckFormScheduleDayMon);
            this.gpFormScheduleWeekdays.Controls.Add(this.ckFormScheduleOnSecond);
            this.gpFormScheduleWeekdays.Controls.Add(this.ckFormScheduleOnFirst);
            this.gpFormScheduleWeekdays.Controls.Add(this.ckFormScheduleDayFri);
            this.gpFormScheduleWeekdays.Controls.Add(this.ckFormScheduleDayTue);
            this.gpFormScheduleWeekdays.Controls.Add(this.ckFormScheduleDayThu);
            this.gpFormScheduleWeekdays.Controls.Add(this.ckFormScheduleDayWed);
            this.gpFormScheduleWeekdays.Location = new System.Drawing.Point(18, 71);
            this.gpFormScheduleWeekdays.Margin = new System.Windows.Forms.Padding(2);
            this.gpFormScheduleWeekdays.Name = "gpFormScheduleWeekdays";
            this.gpFormScheduleWeekdays.Padding = new System.Windows.Forms.Padding(2);
            this.gpFormScheduleWeekdays.Size = new System.Drawing.Size(691, 99);
            this.gpFormScheduleWeekdays.TabIndex = 89;
            this.gpFormScheduleWeekdays.TabStop = false;
            this.gpFormScheduleWeekdays.Text = "Weekday";
            // 
            // ckFormScheduleOnLast
            // 
            this.ckFormScheduleOnLast.AccessibleDescription = "OrderLast";
            this.ckFormScheduleOnLast.AutoSize = true;
            this.ckFormScheduleOnLast.Location = new System.Drawing.Point(406, 31);
            this.ckFormScheduleOnLast.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleOnLast.Name = "ckFormScheduleOnLast";
            this.ckFormScheduleOnLast.Size = new System.Drawing.Size(57, 21);
            this.ckFormScheduleOnLast.TabIndex = 97;
            this.ckFormScheduleOnLast.Text = "Last";
            this.ckFormScheduleOnLast.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDaySun
            // 
            this.ckFormScheduleDaySun.AccessibleDescription = "WeekDaySunday";
            this.ckFormScheduleDaySun.AutoSize = true;
            this.ckFormScheduleDaySun.Checked = true;
            this.ckFormScheduleDaySun.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDaySun.Location = new System.Drawing.Point(18, 59);
            this.ckFormScheduleDaySun.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDaySun.Name = "ckFormScheduleDaySun";
            this.ckFormScheduleDaySun.Size = new System.Drawing.Size(78, 21);
            this.ckFormScheduleDaySun.TabIndex = 28;
            this.ckFormScheduleDaySun.Text = "Sunday";
            this.ckFormScheduleDaySun.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleOnFourth
            // 
            this.ckFormScheduleOnFourth.AccessibleDescription = "OrderFourth";
            this.ckFormScheduleOnFourth.AutoSize = true;
            this.ckFormScheduleOnFourth.Location = new System.Drawing.Point(286, 32);
            this.ckFormScheduleOnFourth.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleOnFourth.Name = "ckFormScheduleOnFourth";
            this.ckFormScheduleOnFourth.Size = new System.Drawing.Size(71, 21);
            this.ckFormScheduleOnFourth.TabIndex = 96;
            this.ckFormScheduleOnFourth.Text = "Fourth";
            this.ckFormScheduleOnFourth.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDaySat
            // 
            this.ckFormScheduleDaySat.AccessibleDescription = "WeekDaySaturday";
            this.ckFormScheduleDaySat.AutoSize = true;
            this.ckFormScheduleDaySat.Checked = true;
            this.ckFormScheduleDaySat.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDaySat.Location = new System.Drawing.Point(592, 59);
            this.ckFormScheduleDaySat.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDaySat.Name = "ckFormScheduleDaySat";
            this.ckFormScheduleDaySat.Size = new System.Drawing.Size(87, 21);
            this.ckFormScheduleDaySat.TabIndex = 33;
            this.ckFormScheduleDaySat.Text = "Saturday";
            this.ckFormScheduleDaySat.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleOnThird
            // 
            this.ckFormScheduleOnThird.AccessibleDescription = "OrderThird";
            this.ckFormScheduleOnThird.AutoSize = true;
            this.ckFormScheduleOnThird.Location = new System.Drawing.Point(188, 32);
            this.ckFormScheduleOnThird.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleOnThird.Name = "ckFormScheduleOnThird";
            this.ckFormScheduleOnThird.Size = new System.Drawing.Size(63, 21);
            this.ckFormScheduleOnThird.TabIndex = 95;
            this.ckFormScheduleOnThird.Text = "Third";
            this.ckFormScheduleOnThird.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDayMon
            // 
            this.ckFormScheduleDayMon.AccessibleDescription = "WeekDayMonday";
            this.ckFormScheduleDayMon.AutoSize = true;
            this.ckFormScheduleDayMon.Checked = true;
            this.ckFormScheduleDayMon.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDayMon.Location = new System.Drawing.Point(102, 59);
            this.ckFormScheduleDayMon.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDayMon.Name = "ckFormScheduleDayMon";
            this.ckFormScheduleDayMon.Size = new System.Drawing.Size(80, 21);
            this.ckFormScheduleDayMon.TabIndex = 27;
            this.ckFormScheduleDayMon.Text = "Monday";
            this.ckFormScheduleDayMon.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleOnSecond
            // 
            this.ckFormScheduleOnSecond.AccessibleDescription = "OrderSecond";
            this.ckFormScheduleOnSecond.AutoSize = true;
            this.ckFormScheduleOnSecond.Location = new System.Drawing.Point(102, 32);
            this.ckFormScheduleOnSecond.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleOnSecond.Name = "ckFormScheduleOnSecond";
            this.ckFormScheduleOnSecond.Size = new System.Drawing.Size(78, 21);
            this.ckFormScheduleOnSecond.TabIndex = 94;
            this.ckFormScheduleOnSecond.Text = "Second";
            this.ckFormScheduleOnSecond.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleOnFirst
            // 
            this.ckFormScheduleOnFirst.AccessibleDescription = "OrderFirst";
            this.ckFormScheduleOnFirst.AutoSize = true;
            this.ckFormScheduleOnFirst.Location = new System.Drawing.Point(18, 32);
            this.ckFormScheduleOnFirst.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleOnFirst.Name = "ckFormScheduleOnFirst";
            this.ckFormScheduleOnFirst.Size = new System.Drawing.Size(57, 21);
            this.ckFormScheduleOnFirst.TabIndex = 93;
            this.ckFormScheduleOnFirst.Text = "First";
            this.ckFormScheduleOnFirst.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDayFri
            // 
            this.ckFormScheduleDayFri.AccessibleDescription = "WeekDayFriday";
            this.ckFormScheduleDayFri.AutoSize = true;
            this.ckFormScheduleDayFri.Checked = true;
            this.ckFormScheduleDayFri.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDayFri.Location = new System.Drawing.Point(509, 59);
            this.ckFormScheduleDayFri.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDayFri.Name = "ckFormScheduleDayFri";
            this.ckFormScheduleDayFri.Size = new System.Drawing.Size(69, 21);
            this.ckFormScheduleDayFri.TabIndex = 32;
            this.ckFormScheduleDayFri.Text = "Friday";
            this.ckFormScheduleDayFri.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDayTue
            // 
            this.ckFormScheduleDayTue.AccessibleDescription = "WeekDayTuesday";
            this.ckFormScheduleDayTue.AutoSize = true;
            this.ckFormScheduleDayTue.Checked = true;
            this.ckFormScheduleDayTue.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDayTue.Location = new System.Drawing.Point(188, 59);
            this.ckFormScheduleDayTue.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDayTue.Name = "ckFormScheduleDayTue";
            this.ckFormScheduleDayTue.Size = new System.Drawing.Size(85, 21);
            this.ckFormScheduleDayTue.TabIndex = 29;
            this.ckFormScheduleDayTue.Text = "Tuesday";
            this.ckFormScheduleDayTue.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDayThu
            // 
            this.ckFormScheduleDayThu.AccessibleDescription = "WeekDayThursday";
            this.ckFormScheduleDayThu.AutoSize = true;
            this.ckFormScheduleDayThu.Checked = true;
            this.ckFormScheduleDayThu.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDayThu.Location = new System.Drawing.Point(406, 58);
            this.ckFormScheduleDayThu.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDayThu.Name = "ckFormScheduleDayThu";
            this.ckFormScheduleDayThu.Size = new System.Drawing.Size(90, 21);
            this.ckFormScheduleDayThu.TabIndex = 31;
            this.ckFormScheduleDayThu.Text = "Thursday";
            this.ckFormScheduleDayThu.UseVisualStyleBackColor = true;
            // 
            // ckFormScheduleDayWed
            // 
            this.ckFormScheduleDayWed.AccessibleDescription = "WeekDayWednesday";
            this.ckFormScheduleDayWed.AutoSize = true;
            this.ckFormScheduleDayWed.Checked = true;
            this.ckFormScheduleDayWed.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckFormScheduleDayWed.Location = new System.Drawing.Point(286, 59);
            this.ckFormScheduleDayWed.Margin = new System.Windows.Forms.Padding(2);
            this.ckFormScheduleDayWed.Name = "ckFormScheduleDayWed";
            this.ckFormScheduleDayWed.Size = new System.Drawing.Size(105, 21);
            this.ckFormScheduleDayWed.TabIndex = 30;
            this.ckFormScheduleDayWed.Text = "Wednesday";
            this.ckFormScheduleDayWed.UseVisualStyleBackColor = true;
            // 
            // gpFormScheduleLimit
            // 
            this.gpFormScheduleLimit.AccessibleDescription = "Limit";
            this.gpFormScheduleLimit.Controls.Add(this.spFormScheduleLimitRecordsPerDay);
            this.gpFormScheduleLimit.Controls.Add(this.ckFormScheduleLimitRecordsPerDay);
            this.gpFormScheduleLimit.Location = new System.Drawing.Point(18, 617);
            this.gpFormScheduleLimit.Margin = new System.Windows.Forms.Padding(2);
            this.gpFormScheduleLimit.Name = "gpFormScheduleLimit";
            this.gpFormScheduleLimit.Padding = new System.Windows.Forms.Padding(2);
        }
    }
}
