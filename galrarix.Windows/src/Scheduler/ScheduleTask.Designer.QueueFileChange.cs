/*
 * Lays out the scheduling form's trigger settings (day and weekday checkboxes, interval time
 * range, message-queue and file-change tabs) and wires each control to its change handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Net.Mail;
using System.Security.Cryptography;
using galrarix.Gateway;
using galrarix.Types;

namespace galrarix.Windows.Scheduler
{
    public partial class ScheduleTask : System.Windows.Forms.Form
    {
        /// <summary>
        /// Every control referenced here must already be constructed before this runs, because it
        /// only sets properties and attaches handlers.
        /// </summary>
        private void InitializeComponentPart15()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScheduleTask));
            this.ckTriggerServiceTimerDay11.CheckedChanged += new System.EventHandler(this.ckTriggerServiceTimerDay11_CheckedChanged);
            // 
            // ckTriggerServiceTimerDay10
            // 
            this.ckTriggerServiceTimerDay10.AccessibleDescription = "";
            this.ckTriggerServiceTimerDay10.AutoSize = true;
            this.ckTriggerServiceTimerDay10.Checked = true;
            this.ckTriggerServiceTimerDay10.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckTriggerServiceTimerDay10.Location = new System.Drawing.Point(501, 21);
            this.ckTriggerServiceTimerDay10.Name = "ckTriggerServiceTimerDay10";
            this.ckTriggerServiceTimerDay10.Size = new System.Drawing.Size(46, 21);
            this.ckTriggerServiceTimerDay10.TabIndex = 23;
            this.ckTriggerServiceTimerDay10.Text = "10";
            this.ckTriggerServiceTimerDay10.UseVisualStyleBackColor = true;
            this.ckTriggerServiceTimerDay10.CheckedChanged += new System.EventHandler(this.ckTriggerServiceTimerDay10_CheckedChanged);
            // 
            // ckTriggerServiceTimerDay9
            // 
            this.ckTriggerServiceTimerDay9.AccessibleDescription = "";
            this.ckTriggerServiceTimerDay9.AutoSize = true;
            this.ckTriggerServiceTimerDay9.Checked = true;
            this.ckTriggerServiceTimerDay9.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckTriggerServiceTimerDay9.Location = new System.Drawing.Point(448, 21);
            this.ckTriggerServiceTimerDay9.Name = "ckTriggerServiceTimerDay9";
            this.ckTriggerServiceTimerDay9.Size = new System.Drawing.Size(38, 21);
            this.ckTriggerServiceTimerDay9.TabIndex = 22;
            this.ckTriggerServiceTimerDay9.Text = "9";
            this.ckTriggerServiceTimerDay9.UseVisualStyleBackColor = true;
            this.ckTriggerServiceTimerDay9.CheckedChanged += new System.EventHandler(this.ckTriggerServiceTimerDay9_CheckedChanged);
            // 
            // ckTriggerServiceTimerDay8
            // 
            this.ckTriggerServiceTimerDay8.AccessibleDescription = "";
            this.ckTriggerServiceTimerDay8.AutoSize = true;
            this.ckTriggerServiceTimerDay8.Checked = true;
            this.ckTriggerServiceTimerDay8.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckTriggerServiceTimerDay8.Location = new System.Drawing.Point(395, 21);
            this.ckTriggerServiceTimerDay8.Name = "ckTriggerServiceTimerDay8";
            this.ckTriggerServiceTimerDay8.Size = new System.Drawing.Size(38, 21);
            this.ckTriggerServiceTimerDay8.TabIndex = 21;
            this.ckTriggerServiceTimerDay8.Text = "8";
            this.ckTriggerServiceTimerDay8.UseVisualStyleBackColor = true;
            this.ckTriggerServiceTimerDay8.CheckedChanged += new System.EventHandler(this.ckTriggerServiceTimerDay8_CheckedChanged);
            // 
            // ckTriggerServiceTimerDay7
            // 
            this.ckTriggerServiceTimerDay7.AccessibleDescription = "";
            this.ckTriggerServiceTimerDay7.AutoSize = true;
            this.ckTriggerServiceTimerDay7.Checked = true;
            this.ckTriggerServiceTimerDay7.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckTriggerServiceTimerDay7.Location = new System.Drawing.Point(340, 21);
            this.ckTriggerServiceTimerDay7.Name = "ckTriggerServiceTimerDay7";
            this.ckTriggerServiceTimerDay7.Size = new System.Drawing.Size(38, 21);
            this.ckTriggerServiceTimerDay7.TabIndex = 20;
            this.ckTriggerServiceTimerDay7.Text = "7";
            this.ckTriggerServiceTimerDay7.UseVisualStyleBackColor = true;
            this.ckTriggerServiceTimerDay7.CheckedChanged += new System.EventHandler(this.ckTriggerServiceTimerDay7_CheckedChanged);
            // 
            // ckTriggerServiceTimerDay6
            // 
            this.ckTriggerServiceTimerDay6.AccessibleDescription = "";
            this.ckTriggerServiceTimerDay6.AutoSize = true;
            this.ckTriggerServiceTimerDay6.Checked = true;
            this.ckTriggerServiceTimerDay6.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckTriggerServiceTimerDay6.Location = new System.Drawing.Point(286, 21);
            this.ckTriggerServiceTimerDay6.Name = "ckTriggerServiceTimerDay6";
            this.ckTriggerServiceTimerDay6.Size = new System.Drawing.Size(38, 21);
            this.ckTriggerServiceTimerDay6.TabIndex = 19;
            this.ckTriggerServiceTimerDay6.Text = "6";
            this.ckTriggerServiceTimerDay6.UseVisualStyleBackColor = true;
            this.ckTriggerServiceTimerDay6.CheckedChanged += new System.EventHandler(this.ckTriggerServiceTimerDay6_CheckedChanged);
            // 
            // ckTriggerServiceTimerDay5
            // 
            this.ckTriggerServiceTimerDay5.AccessibleDescription = "";
            this.ckTriggerServiceTimerDay5.AutoSize = true;
            this.ckTriggerServiceTimerDay5.Checked = true;
            this.ckTriggerServiceTimerDay5.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckTriggerServiceTimerDay5.Location = new System.Drawing.Point(233, 21);
            this.ckTriggerServiceTimerDay5.Name = "ckTriggerServiceTimerDay5";
            this.ckTriggerServiceTimerDay5.Size = new System.Drawing.Size(38, 21);
            this.ckTriggerServiceTimerDay5.TabIndex = 18;
            this.ckTriggerServiceTimerDay5.Text = "5";
            this.ckTriggerServiceTimerDay5.UseVisualStyleBackColor = true;
            this.ckTriggerServiceTimerDay5.CheckedChanged += new System.EventHandler(this.ckTriggerServiceTimerDay5_CheckedChanged);
            // 
            // ckTriggerServiceTimerDay4
            // 
            this.ckTriggerServiceTimerDay4.AccessibleDescription = "";
            this.ckTriggerServiceTimerDay4.AutoSize = true;
            this.ckTriggerServiceTimerDay4.Checked = true;
            this.ckTriggerServiceTimerDay4.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckTriggerServiceTimerDay4.Location = new System.Drawing.Point(180, 21);
            this.ckTriggerServiceTimerDay4.Name = "ckTriggerServiceTimerDay4";
            this.ckTriggerServiceTimerDay4.Size = new System.Drawing.Size(38, 21);
            this.ckTriggerServiceTimerDay4.TabIndex = 17;
            this.ckTriggerServiceTimerDay4.Text = "4";
            this.ckTriggerServiceTimerDay4.UseVisualStyleBackColor = true;
            this.ckTriggerServiceTimerDay4.CheckedChanged += new System.EventHandler(this.ckTriggerServiceTimerDay4_CheckedChanged);
            // 
            // ckTriggerServiceTimerDay3
            // 
            this.ckTriggerServiceTimerDay3.AccessibleDescription = "";
            this.ckTriggerServiceTimerDay3.AutoSize = true;
            this.ckTriggerServiceTimerDay3.Checked = true;
            this.ckTriggerServiceTimerDay3.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckTriggerServiceTimerDay3.Location = new System.Drawing.Point(124, 21);
            this.ckTriggerServiceTimerDay3.Name = "ckTriggerServiceTimerDay3";
            this.ckTriggerServiceTimerDay3.Size = new System.Drawing.Size(38, 21);
            this.ckTriggerServiceTimerDay3.TabIndex = 16;
            this.ckTriggerServiceTimerDay3.Text = "3";
            this.ckTriggerServiceTimerDay3.UseVisualStyleBackColor = true;
            this.ckTriggerServiceTimerDay3.CheckedChanged += new System.EventHandler(this.ckTriggerServiceTimerDay3_CheckedChanged);
            // 
            // ckTriggerServiceTimerDay2
            // 
            this.ckTriggerServiceTimerDay2.AccessibleDescription = "";
            this.ckTriggerServiceTimerDay2.AutoSize = true;
            this.ckTriggerServiceTimerDay2.Checked = true;
            this.ckTriggerServiceTimerDay2.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckTriggerServiceTimerDay2.Location = new System.Drawing.Point(71, 21);
            this.ckTriggerServiceTimerDay2.Name = "ckTriggerServiceTimerDay2";
            this.ckTriggerServiceTimerDay2.Size = new System.Drawing.Size(38, 21);
            this.ckTriggerServiceTimerDay2.TabIndex = 15;
            this.ckTriggerServiceTimerDay2.Text = "2";
            this.ckTriggerServiceTimerDay2.UseVisualStyleBackColor = true;
            this.ckTriggerServiceTimerDay2.CheckedChanged += new System.EventHandler(this.ckTriggerServiceTimerDay2_CheckedChanged);
            // 
            // ckTriggerServiceTimerDay1
            // 
            this.ckTriggerServiceTimerDay1.AccessibleDescription = "";
            this.ckTriggerServiceTimerDay1.AutoSize = true;
            this.ckTriggerServiceTimerDay1.Checked = true;
            this.ckTriggerServiceTimerDay1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckTriggerServiceTimerDay1.Location = new System.Drawing.Point(18, 21);
            this.ckTriggerServiceTimerDay1.Name = "ckTriggerServiceTimerDay1";
            this.ckTriggerServiceTimerDay1.Size = new System.Drawing.Size(38, 21);
            this.ckTriggerServiceTimerDay1.TabIndex = 14;
            this.ckTriggerServiceTimerDay1.Text = "1";
            this.ckTriggerServiceTimerDay1.UseVisualStyleBackColor = true;
            this.ckTriggerServiceTimerDay1.CheckedChanged += new System.EventHandler(this.ckTriggerServiceTimerDay1_CheckedChanged);
            // 
            // gpTriggerServiceTimerWeekdays
            // 
            this.gpTriggerServiceTimerWeekdays.AccessibleDescription = "Weekday";
            this.gpTriggerServiceTimerWeekdays.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.gpTriggerServiceTimerWeekdays.Controls.Add(this.ckTriggerServiceTimerDaySun);
            this.gpTriggerServiceTimerWeekdays.Controls.Add(this.ckTriggerServiceTimerDaySat);
            this.gpTriggerServiceTimerWeekdays.Controls.Add(this.ckTriggerServiceTimerDayMon);
            this.gpTriggerServiceTimerWeekdays.Controls.Add(this.ckTriggerServiceTimerDayFri);
            this.gpTriggerServiceTimerWeekdays.Controls.Add(this.ckTriggerServiceTimerDayTue);
            this.gpTriggerServiceTimerWeekdays.Controls.Add(this.ckTriggerServiceTimerDayThu);
            this.gpTriggerServiceTimerWeekdays.Controls.Add(this.ckTriggerServiceTimerDayWed);
            this.gpTriggerServiceTimerWeekdays.Location = new System.Drawing.Point(236, 35);
            this.gpTriggerServiceTimerWeekdays.Margin = new System.Windows.Forms.Padding(2);
            this.gpTriggerServiceTimerWeekdays.Name = "gpTriggerServiceTimerWeekdays";
            this.gpTriggerServiceTimerWeekdays.Padding = new System.Windows.Forms.Padding(2);
            this.gpTriggerServiceTimerWeekdays.Size = new System.Drawing.Size(691, 51);
            this.gpTriggerServiceTimerWeekdays.TabIndex = 34;
            this.gpTriggerServiceTimerWeekdays.TabStop = false;
            this.gpTriggerServiceTimerWeekdays.Text = "Weekday";
            // 
            // ckTriggerServiceTimerDaySun
            // 
            this.ckTriggerServiceTimerDaySun.AccessibleDescription = "WeekDaySunday";
            this.ckTriggerServiceTimerDaySun.AutoSize = true;
            this.ckTriggerServiceTimerDaySun.Checked = true;
            this.ckTriggerServiceTimerDaySun.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckTriggerServiceTimerDaySun.Location = new System.Drawing.Point(18, 22);
            this.ckTriggerServiceTimerDaySun.Name = "ckTriggerServiceTimerDaySun";
            this.ckTriggerServiceTimerDaySun.Size = new System.Drawing.Size(78, 21);
            this.ckTriggerServiceTimerDaySun.TabIndex = 28;
            this.ckTriggerServiceTimerDaySun.Text = "Sunday";
            this.ckTriggerServiceTimerDaySun.UseVisualStyleBackColor = true;
            this.ckTriggerServiceTimerDaySun.CheckedChanged += new System.EventHandler(this.ckTriggerServiceTimerDaySun_CheckedChanged);
            // 
            // ckTriggerServiceTimerDaySat
            // 
            this.ckTriggerServiceTimerDaySat.AccessibleDescription = "WeekDaySaturday";
            this.ckTriggerServiceTimerDaySat.AutoSize = true;
            this.ckTriggerServiceTimerDaySat.Checked = true;
            this.ckTriggerServiceTimerDaySat.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckTriggerServiceTimerDaySat.Location = new System.Drawing.Point(593, 22);
            this.ckTriggerServiceTimerDaySat.Name = "ckTriggerServiceTimerDaySat";
            this.ckTriggerServiceTimerDaySat.Size = new System.Drawing.Size(87, 21);
            this.ckTriggerServiceTimerDaySat.TabIndex = 33;
            this.ckTriggerServiceTimerDaySat.Text = "Saturday";
            this.ckTriggerServiceTimerDaySat.UseVisualStyleBackColor = true;
            this.ckTriggerServiceTimerDaySat.CheckedChanged += new System.EventHandler(this.ckTriggerServiceTimerDaySat_CheckedChanged);
            // 
            // ckTriggerServiceTimerDayMon
            // 
            this.ckTriggerServiceTimerDayMon.AccessibleDescription = "WeekDayMonday";
            this.ckTriggerServiceTimerDayMon.AutoSize = true;
            this.ckTriggerServiceTimerDayMon.Checked = true;
            this.ckTriggerServiceTimerDayMon.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckTriggerServiceTimerDayMon.Location = new System.Drawing.Point(102, 22);
            this.ckTriggerServiceTimerDayMon.Name = "ckTriggerServiceTimerDayMon";
            this.ckTriggerServiceTimerDayMon.Size = new System.Drawing.Size(80, 21);
            this.ckTriggerServiceTimerDayMon.TabIndex = 27;
            this.ckTriggerServiceTimerDayMon.Text = "Monday";
            this.ckTriggerServiceTimerDayMon.UseVisualStyleBackColor = true;
            this.ckTriggerServiceTimerDayMon.CheckedChanged += new System.EventHandler(this.ckTriggerServiceTimerDayMon_CheckedChanged);
            // 
            // ckTriggerServiceTimerDayFri
            // 
            this.ckTriggerServiceTimerDayFri.AccessibleDescription = "WeekDayFriday";
            this.ckTriggerServiceTimerDayFri.AutoSize = true;
            this.ckTriggerServiceTimerDayFri.Checked = true;
            this.ckTriggerServiceTimerDayFri.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckTriggerServiceTimerDayFri.Location = new System.Drawing.Point(509, 22);
            this.ckTriggerServiceTimerDayFri.Name = "ckTriggerServiceTimerDayFri";
            this.ckTriggerServiceTimerDayFri.Size = new System.Drawing.Size(69, 21);
            this.ckTriggerServiceTimerDayFri.TabIndex = 32;
            this.ckTriggerServiceTimerDayFri.Text = "Friday";
            this.ckTriggerServiceTimerDayFri.UseVisualStyleBackColor = true;
            this.ckTriggerServiceTimerDayFri.CheckedChanged += new System.EventHandler(this.ckTriggerServiceTimerDayFri_CheckedChanged);
            // 
            // ckTriggerServiceTimerDayTue
            // 
            this.ckTriggerServiceTimerDayTue.AccessibleDescription = "WeekDayTuesday";
            this.ckTriggerServiceTimerDayTue.AutoSize = true;
            this.ckTriggerServiceTimerDayTue.Checked = true;
            this.ckTriggerServiceTimerDayTue.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckTriggerServiceTimerDayTue.Location = new System.Drawing.Point(188, 22);
            this.ckTriggerServiceTimerDayTue.Name = "ckTriggerServiceTimerDayTue";
            this.ckTriggerServiceTimerDayTue.Size = new System.Drawing.Size(85, 21);
            this.ckTriggerServiceTimerDayTue.TabIndex = 29;
            this.ckTriggerServiceTimerDayTue.Text = "Tuesday";
            this.ckTriggerServiceTimerDayTue.UseVisualStyleBackColor = true;
            this.ckTriggerServiceTimerDayTue.CheckedChanged += new System.EventHandler(this.ckTriggerServiceTimerDayTue_CheckedChanged);
            // 
            // ckTriggerServiceTimerDayThu
            // 
            this.ckTriggerServiceTimerDayThu.AccessibleDescription = "WeekDayThursday";
            this.ckTriggerServiceTimerDayThu.AutoSize = true;
            this.ckTriggerServiceTimerDayThu.Checked = true;
            this.ckTriggerServiceTimerDayThu.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckTriggerServiceTimerDayThu.Location = new System.Drawing.Point(406, 21);
            this.ckTriggerServiceTimerDayThu.Name = "ckTriggerServiceTimerDayThu";
            this.ckTriggerServiceTimerDayThu.Size = new System.Drawing.Size(90, 21);
            this.ckTriggerServiceTimerDayThu.TabIndex = 31;
            this.ckTriggerServiceTimerDayThu.Text = "Thursday";
            this.ckTriggerServiceTimerDayThu.UseVisualStyleBackColor = true;
            this.ckTriggerServiceTimerDayThu.CheckedChanged += new System.EventHandler(this.ckTriggerServiceTimerDayThu_CheckedChanged);
            // 
            // ckTriggerServiceTimerDayWed
            // 
            this.ckTriggerServiceTimerDayWed.AccessibleDescription = "WeekDayWednesday";
            this.ckTriggerServiceTimerDayWed.AutoSize = true;
            this.ckTriggerServiceTimerDayWed.Checked = true;
            this.ckTriggerServiceTimerDayWed.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckTriggerServiceTimerDayWed.Location = new System.Drawing.Point(286, 22);
            this.ckTriggerServiceTimerDayWed.Name = "ckTriggerServiceTimerDayWed";
            this.ckTriggerServiceTimerDayWed.Size = new System.Drawing.Size(105, 21);
            this.ckTriggerServiceTimerDayWed.TabIndex = 30;
            this.ckTriggerServiceTimerDayWed.Text = "Wednesday";
            this.ckTriggerServiceTimerDayWed.UseVisualStyleBackColor = true;
            this.ckTriggerServiceTimerDayWed.CheckedChanged += new System.EventHandler(this.ckTriggerServiceTimerDayWed_CheckedChanged);
            // 
            // ckTriggerServiceTimerEveryday
            // 
            this.ckTriggerServiceTimerEveryday.AccessibleDescription = "TimeIntervalEveryday";
            this.ckTriggerServiceTimerEveryday.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ckTriggerServiceTimerEveryday.AutoSize = true;
            this.ckTriggerServiceTimerEveryday.Checked = true;
            this.ckTriggerServiceTimerEveryday.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckTriggerServiceTimerEveryday.Location = new System.Drawing.Point(236, 10);
            this.ckTriggerServiceTimerEveryday.Margin = new System.Windows.Forms.Padding(2);
            this.ckTriggerServiceTimerEveryday.Name = "ckTriggerServiceTimerEveryday";
            this.ckTriggerServiceTimerEveryday.Size = new System.Drawing.Size(89, 21);
            this.ckTriggerServiceTimerEveryday.TabIndex = 35;
            this.ckTriggerServiceTimerEveryday.Text = "Everyday";
            this.toolTip1.SetToolTip(this.ckTriggerServiceTimerEveryday, "Turn off everyday to select the specific days to restrict when the task can be tr" +
        "iggered");
            this.ckTriggerServiceTimerEveryday.UseVisualStyleBackColor = true;
            this.ckTriggerServiceTimerEveryday.CheckedChanged += new System.EventHandler(this.ckTriggerServiceTimerEveryday_CheckedChanged);
            // 
            // gpTriggerServiceTimerInterval
            // 
            this.gpTriggerServiceTimerInterval.AccessibleDescription = "";
            this.gpTriggerServiceTimerInterval.Controls.Add(this.ckTriggerServiceTimerIntervalTimeRange);
            this.gpTriggerServiceTimerInterval.Controls.Add(this.gpTriggerServiceTimerIntervalTimeRange);
            this.gpTriggerServiceTimerInterval.Controls.Add(this.cbTriggerServiceTimerInterval);
            this.gpTriggerServiceTimerInterval.Controls.Add(this.label117);
            this.gpTriggerServiceTimerInterval.Location = new System.Drawing.Point(22, 52);
            this.gpTriggerServiceTimerInterval.Margin = new System.Windows.Forms.Padding(2);
            this.gpTriggerServiceTimerInterval.Name = "gpTriggerServiceTimerInterval";
            this.gpTriggerServiceTimerInterval.Padding = new System.Windows.Forms.Padding(2);
            this.gpTriggerServiceTimerInterval.Size = new System.Drawing.Size(198, 250);
            this.gpTriggerServiceTimerInterval.TabIndex = 28;
            this.gpTriggerServiceTimerInterval.TabStop = false;
            // 
            // ckTriggerServiceTimerIntervalTimeRange
            // 
            this.ckTriggerServiceTimerIntervalTimeRange.AccessibleDescription = "TimeRange";
            this.ckTriggerServiceTimerIntervalTimeRange.AutoSize = true;
            this.ckTriggerServiceTimerIntervalTimeRange.Location = new System.Drawing.Point(10, 82);
            this.ckTriggerServiceTimerIntervalTimeRange.Margin = new System.Windows.Forms.Padding(2);
            this.ckTriggerServiceTimerIntervalTimeRange.Name = "ckTriggerServiceTimerIntervalTimeRange";
            this.ckTriggerServiceTimerIntervalTimeRange.Size = new System.Drawing.Size(107, 21);
            this.ckTriggerServiceTimerIntervalTimeRange.TabIndex = 36;
            this.ckTriggerServiceTimerIntervalTimeRange.Text = "Time Range";
            this.toolTip1.SetToolTip(this.ckTriggerServiceTimerIntervalTimeRange, resources.GetString("ckTriggerServiceTimerIntervalTimeRange.ToolTip"));
            this.ckTriggerServiceTimerIntervalTimeRange.UseVisualStyleBackColor = true;
            this.ckTriggerServiceTimerIntervalTimeRange.CheckedChanged += new System.EventHandler(this.ckTriggerServiceTimerIntervalTimeRange_CheckedChanged);
            // 
            // gpTriggerServiceTimerIntervalTimeRange
            // 
            this.gpTriggerServiceTimerIntervalTimeRange.AccessibleDescription = "";
            this.gpTriggerServiceTimerIntervalTimeRange.Controls.Add(this.label195);
            this.gpTriggerServiceTimerIntervalTimeRange.Controls.Add(this.pkTriggerServiceTimerIntervalTimeRangeFinish);
            this.gpTriggerServiceTimerIntervalTimeRange.Controls.Add(this.label121);
            this.gpTriggerServiceTimerIntervalTimeRange.Controls.Add(this.pkTriggerServiceTimerIntervalTimeRangeStart);
            this.gpTriggerServiceTimerIntervalTimeRange.Controls.Add(this.label120);
            this.gpTriggerServiceTimerIntervalTimeRange.Location = new System.Drawing.Point(20, 105);
            this.gpTriggerServiceTimerIntervalTimeRange.Margin = new System.Windows.Forms.Padding(2);
            this.gpTriggerServiceTimerIntervalTimeRange.Name = "gpTriggerServiceTimerIntervalTimeRange";
            this.gpTriggerServiceTimerIntervalTimeRange.Padding = new System.Windows.Forms.Padding(2);
            this.gpTriggerServiceTimerIntervalTimeRange.Size = new System.Drawing.Size(166, 139);
            this.gpTriggerServiceTimerIntervalTimeRange.TabIndex = 18;
            this.gpTriggerServiceTimerIntervalTimeRange.TabStop = false;
            // 
            // label195
            // 
            this.label195.AccessibleDescription = "ServerLocalTime";
            this.label195.AutoSize = true;
            this.label195.ForeColor = System.Drawing.Color.DarkCyan;
            this.label195.Location = new System.Drawing.Point(9, 117);
            this.label195.Name = "label195";
            this.label195.Size = new System.Drawing.Size(113, 17);
            this.label195.TabIndex = 47;
            this.label195.Text = "Server local time";
            // 
            // pkTriggerServiceTimerIntervalTimeRangeFinish
            // 
            this.pkTriggerServiceTimerIntervalTimeRangeFinish.CustomFormat = "";
            this.pkTriggerServiceTimerIntervalTimeRangeFinish.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.pkTriggerServiceTimerIntervalTimeRangeFinish.Location = new System.Drawing.Point(12, 92);
            this.pkTriggerServiceTimerIntervalTimeRangeFinish.Name = "pkTriggerServiceTimerIntervalTimeRangeFinish";
            this.pkTriggerServiceTimerIntervalTimeRangeFinish.ShowUpDown = true;
            this.pkTriggerServiceTimerIntervalTimeRangeFinish.Size = new System.Drawing.Size(121, 22);
            this.pkTriggerServiceTimerIntervalTimeRangeFinish.TabIndex = 29;
            this.pkTriggerServiceTimerIntervalTimeRangeFinish.Value = new System.DateTime(2018, 8, 29, 23, 0, 0, 0);
            this.pkTriggerServiceTimerIntervalTimeRangeFinish.ValueChanged += new System.EventHandler(this.pkTriggerServiceTimerIntervalTimeRangeFinish_ValueChanged);
            this.pkTriggerServiceTimerIntervalTimeRangeFinish.Leave += new System.EventHandler(this.pkTriggerServiceTimerIntervalTimeRangeFinish_Leave);
            // 
            // label121
            // 
            this.label121.AccessibleDescription = "TimeFinish";
            this.label121.AutoSize = true;
            this.label121.Location = new System.Drawing.Point(7, 72);
            this.label121.Name = "label121";
            this.label121.Size = new System.Drawing.Size(80, 17);
            this.label121.TabIndex = 30;
            this.label121.Text = "Finish Time";
            // 
            // pkTriggerServiceTimerIntervalTimeRangeStart
            // 
            this.pkTriggerServiceTimerIntervalTimeRangeStart.CustomFormat = "";
            this.pkTriggerServiceTimerIntervalTimeRangeStart.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            this.pkTriggerServiceTimerIntervalTimeRangeStart.Location = new System.Drawing.Point(12, 42);
            this.pkTriggerServiceTimerIntervalTimeRangeStart.Name = "pkTriggerServiceTimerIntervalTimeRangeStart";
            this.pkTriggerServiceTimerIntervalTimeRangeStart.ShowUpDown = true;
            this.pkTriggerServiceTimerIntervalTimeRangeStart.Size = new System.Drawing.Size(121, 22);
            this.pkTriggerServiceTimerIntervalTimeRangeStart.TabIndex = 27;
            this.pkTriggerServiceTimerIntervalTimeRangeStart.Value = new System.DateTime(2018, 8, 29, 5, 0, 0, 0);
            this.pkTriggerServiceTimerIntervalTimeRangeStart.ValueChanged += new System.EventHandler(this.pkTriggerServiceTimerIntervalTimeRangeStart_ValueChanged);
            this.pkTriggerServiceTimerIntervalTimeRangeStart.Leave += new System.EventHandler(this.pkTriggerServiceTimerIntervalTimeRangeStart_Leave);
            // 
            // label120
            // 
            this.label120.AccessibleDescription = "StartTime";
            this.label120.AutoSize = true;
            this.label120.Location = new System.Drawing.Point(7, 20);
            this.label120.Name = "label120";
            this.label120.Size = new System.Drawing.Size(73, 17);
            this.label120.TabIndex = 28;
            this.label120.Text = "Start Time";
            // 
            // cbTriggerServiceTimerInterval
            // 
            this.cbTriggerServiceTimerInterval.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbTriggerServiceTimerInterval.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTriggerServiceTimerInterval.FormattingEnabled = true;
            this.cbTriggerServiceTimerInterval.Location = new System.Drawing.Point(10, 42);
            this.cbTriggerServiceTimerInterval.Name = "cbTriggerServiceTimerInterval";
            this.cbTriggerServiceTimerInterval.Size = new System.Drawing.Size(159, 24);
            this.cbTriggerServiceTimerInterval.TabIndex = 17;
            this.cbTriggerServiceTimerInterval.SelectedIndexChanged += new System.EventHandler(this.cbTriggerServiceTimerInterval_SelectedIndexChanged);
            // 
            // label117
            // 
            this.label117.AccessibleDescription = "Interval";
            this.label117.AutoSize = true;
            this.label117.Location = new System.Drawing.Point(7, 22);
            this.label117.Name = "label117";
            this.label117.Size = new System.Drawing.Size(54, 17);
            this.label117.TabIndex = 16;
            this.label117.Text = "Interval";
            this.toolTip1.SetToolTip(this.label117, resources.GetString("label117.ToolTip"));
            // 
            // opTriggerServiceTimerDaily
            // 
            this.opTriggerServiceTimerDaily.AccessibleDescription = "TimeIntervalDaily";
            this.opTriggerServiceTimerDaily.AutoSize = true;
            this.opTriggerServiceTimerDaily.Location = new System.Drawing.Point(117, 9);
            this.opTriggerServiceTimerDaily.Margin = new System.Windows.Forms.Padding(2);
            this.opTriggerServiceTimerDaily.Name = "opTriggerServiceTimerDaily";
            this.opTriggerServiceTimerDaily.Size = new System.Drawing.Size(60, 21);
            this.opTriggerServiceTimerDaily.TabIndex = 25;
            this.opTriggerServiceTimerDaily.Text = "Daily";
            this.opTriggerServiceTimerDaily.UseVisualStyleBackColor = true;
            this.opTriggerServiceTimerDaily.CheckedChanged += new System.EventHandler(this.opTriggerServiceTimerDaily_CheckedChanged);
            // 
            // opTriggerServiceTimerInterval
            // 
            this.opTriggerServiceTimerInterval.AccessibleDescription = "Interval";
            this.opTriggerServiceTimerInterval.AutoSize = true;
            this.opTriggerServiceTimerInterval.Checked = true;
            this.opTriggerServiceTimerInterval.Location = new System.Drawing.Point(22, 9);
            this.opTriggerServiceTimerInterval.Margin = new System.Windows.Forms.Padding(2);
            this.opTriggerServiceTimerInterval.Name = "opTriggerServiceTimerInterval";
            this.opTriggerServiceTimerInterval.Size = new System.Drawing.Size(75, 21);
            this.opTriggerServiceTimerInterval.TabIndex = 24;
            this.opTriggerServiceTimerInterval.TabStop = true;
            this.opTriggerServiceTimerInterval.Text = "Interval";
            this.opTriggerServiceTimerInterval.UseVisualStyleBackColor = true;
            this.opTriggerServiceTimerInterval.CheckedChanged += new System.EventHandler(this.opTriggerServiceTimerInterval_CheckedChanged);
            // 
            // label119
            // 
            this.label119.AccessibleDescription = "Priority";
            this.label119.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label119.AutoSize = true;
            this.label119.Location = new System.Drawing.Point(702, 9);
            this.label119.Name = "label119";
            this.label119.Size = new System.Drawing.Size(52, 17);
            this.label119.TabIndex = 22;
            this.label119.Text = "Priority";
            this.label119.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cbTriggerServiceTimerPriority
            // 
            this.cbTriggerServiceTimerPriority.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbTriggerServiceTimerPriority.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTriggerServiceTimerPriority.FormattingEnabled = true;
            this.cbTriggerServiceTimerPriority.Location = new System.Drawing.Point(776, 6);
            this.cbTriggerServiceTimerPriority.Name = "cbTriggerServiceTimerPriority";
            this.cbTriggerServiceTimerPriority.Size = new System.Drawing.Size(151, 24);
            this.cbTriggerServiceTimerPriority.TabIndex = 21;
            this.cbTriggerServiceTimerPriority.SelectedIndexChanged += new System.EventHandler(this.cbTriggerServiceTimerPriority_SelectedIndexChanged);
            // 
            // tabMessageQueue
            // 
            this.tabMessageQueue.AccessibleDescription = "MessageQueue";
            this.tabMessageQueue.Controls.Add(this.label106);
            this.tabMessageQueue.Controls.Add(this.cbTriggerMessagePriority);
            this.tabMessageQueue.Controls.Add(this.cbTriggerMessageIntervalSec);
            this.tabMessageQueue.Controls.Add(this.cbTriggerMessageQueuePath);
            this.tabMessageQueue.Controls.Add(this.groupBox8);
            this.tabMessageQueue.Controls.Add(this.groupBox7);
            this.tabMessageQueue.Controls.Add(this.opTriggerMessageModeReceive);
            this.tabMessageQueue.Controls.Add(this.opTriggerMessageModePeek);
            this.tabMessageQueue.Controls.Add(this.label107);
            this.tabMessageQueue.Controls.Add(this.label105);
            this.tabMessageQueue.Location = new System.Drawing.Point(4, 25);
            this.tabMessageQueue.Margin = new System.Windows.Forms.Padding(2);
            this.tabMessageQueue.Name = "tabMessageQueue";
            this.tabMessageQueue.Size = new System.Drawing.Size(939, 306);
            this.tabMessageQueue.TabIndex = 5;
            this.tabMessageQueue.Text = "Message Queue";
            this.tabMessageQueue.UseVisualStyleBackColor = true;
            // 
            // label106
            // 
            this.label106.AccessibleDescription = "Priority";
            this.label106.AutoSize = true;
            this.label106.Location = new System.Drawing.Point(618, 18);
            this.label106.Name = "label106";
            this.label106.Size = new System.Drawing.Size(52, 17);
            this.label106.TabIndex = 25;
            this.label106.Text = "Priority";
            // 
            // cbTriggerMessagePriority
            // 
            this.cbTriggerMessagePriority.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTriggerMessagePriority.FormattingEnabled = true;
            this.cbTriggerMessagePriority.Location = new System.Drawing.Point(622, 40);
            this.cbTriggerMessagePriority.Name = "cbTriggerMessagePriority";
            this.cbTriggerMessagePriority.Size = new System.Drawing.Size(151, 24);
            this.cbTriggerMessagePriority.TabIndex = 24;
            this.cbTriggerMessagePriority.SelectedIndexChanged += new System.EventHandler(this.cbTriggerMessagePriority_SelectedIndexChanged);
            // 
            // cbTriggerMessageIntervalSec
            // 
            this.cbTriggerMessageIntervalSec.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTriggerMessageIntervalSec.FormattingEnabled = true;
            this.cbTriggerMessageIntervalSec.Location = new System.Drawing.Point(443, 40);
            this.cbTriggerMessageIntervalSec.Name = "cbTriggerMessageIntervalSec";
            this.cbTriggerMessageIntervalSec.Size = new System.Drawing.Size(151, 24);
            this.cbTriggerMessageIntervalSec.TabIndex = 23;
            this.cbTriggerMessageIntervalSec.SelectedIndexChanged += new System.EventHandler(this.cbTriggerMessageIntervalSec_SelectedIndexChanged);
            // 
            // cbTriggerMessageQueuePath
            // 
            this.cbTriggerMessageQueuePath.FormattingEnabled = true;
            this.cbTriggerMessageQueuePath.Items.AddRange(new object[] {
            ".\\Private$\\QueueName",
            ".\\Private$\\QueueName2",
            ".\\QueueName\\Journal$",
            ".\\Journal$",
            ".\\Deadletter$",
            ".\\XactDeadletter$",
            "MachineName\\Private$\\QueueName",
            "MachineName\\QueueName\\Journal$",
            "MachineName\\Journal$",
            "MachineName\\Deadletter$",
            "MachineName\\XactDeadletter$",
            "DIRECT=TCP:1.0.0.127\\MyQueue",
            "DIRECT=OS:MyServer\\MyQueue",
            "DIRECT=HTTP://1.0.0.127/MSMQ/MyQueue",
            "DIRECT=HTTPS://1.0.0.127/MSMQ/MyQueue",
            "DIRECT=HTTP://MyServer/MSMQ/MyQueue",
            "DIRECT=HTTPS://MyServer/MSMQ/MyQueue",
            "MACHINE=ComputerGUID;JOURNAL",
            "MACHINE=ComputerGUID;DEADLETTER",
            "MACHINE=ComputerGUID;DEADXACT",
            "",
            "",
            ""});
            this.cbTriggerMessageQueuePath.Location = new System.Drawing.Point(22, 40);
            this.cbTriggerMessageQueuePath.Name = "cbTriggerMessageQueuePath";
            this.cbTriggerMessageQueuePath.Size = new System.Drawing.Size(381, 24);
            this.cbTriggerMessageQueuePath.TabIndex = 22;
            this.cbTriggerMessageQueuePath.TextChanged += new System.EventHandler(this.cbTriggerMessageQueuePath_TextChanged);
            // 
            // groupBox8
            // 
            this.groupBox8.AccessibleDescription = "FilterOptions";
            this.groupBox8.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox8.Controls.Add(this.label112);
            this.groupBox8.Controls.Add(this.txTriggerMessageContainsBody);
            this.groupBox8.Controls.Add(this.label111);
            this.groupBox8.Controls.Add(this.txTriggerMessageContainsLabel);
            this.groupBox8.Location = new System.Drawing.Point(443, 112);
            this.groupBox8.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox8.Size = new System.Drawing.Size(477, 180);
            this.groupBox8.TabIndex = 21;
            this.groupBox8.TabStop = false;
            this.groupBox8.Text = "Filter Options";
            // 
            // label112
            // 
            this.label112.AccessibleDescription = "MessageData";
            this.label112.AutoSize = true;
            this.label112.Location = new System.Drawing.Point(22, 98);
            this.label112.Name = "label112";
            this.label112.Size = new System.Drawing.Size(99, 17);
            this.label112.TabIndex = 25;
            this.label112.Text = "Message Data";
            this.toolTip1.SetToolTip(this.label112, "Only trigger the Task if the Message body data contains this text\r\nThis options s" +
        "hould only be used with Peek so that the content is left on the queue\r\n\r\ne.g  <" +
        "items>\r\n");
            // 
            // txTriggerMessageContainsBody
            // 
            this.txTriggerMessageContainsBody.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txTriggerMessageContainsBody.Location = new System.Drawing.Point(22, 122);
            this.txTriggerMessageContainsBody.MaxLength = 100;
            this.txTriggerMessageContainsBody.Name = "txTriggerMessageContainsBody";
            this.txTriggerMessageContainsBody.Size = new System.Drawing.Size(434, 22);
            this.txTriggerMessageContainsBody.TabIndex = 24;
            this.txTriggerMessageContainsBody.TextChanged += new System.EventHandler(this.txTriggerMessageContainsBody_TextChanged);
            // 
            // label111
            // 
            this.label111.AccessibleDescription = "MessageLabel";
            this.label111.AutoSize = true;
            this.label111.Location = new System.Drawing.Point(20, 35);
            this.label111.Name = "label111";
            this.label111.Size = new System.Drawing.Size(104, 17);
            this.label111.TabIndex = 23;
            this.label111.Text = "Message Label";
            this.toolTip1.SetToolTip(this.label111, "Only trigger the Task if the Message Label contains this text\r\nThis options shou" +
        "ld only be used with Peek so that the content is left on the queue\r\n\r\ne,g.\r\n\r\n" +
        "Delivery Request\r\n\r\nor\r\n\r\nJOB TYPE:XX\r\n");
            // 
            // txTriggerMessageContainsLabel
            // 
            this.txTriggerMessageContainsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txTriggerMessageContainsLabel.Location = new System.Drawing.Point(22, 57);
            this.txTriggerMessageContainsLabel.MaxLength = 100;
            this.txTriggerMessageContainsLabel.Name = "txTriggerMessageContainsLabel";
            this.txTriggerMessageContainsLabel.Size = new System.Drawing.Size(434, 22);
            this.txTriggerMessageContainsLabel.TabIndex = 22;
            this.txTriggerMessageContainsLabel.TextChanged += new System.EventHandler(this.txTriggerMessageContainsLabel_TextChanged);
            // 
            // groupBox7
            // 
            this.groupBox7.AccessibleDescription = "TaskParameters";
            this.groupBox7.Controls.Add(this.label110);
            this.groupBox7.Controls.Add(this.txTriggerMessageLabelName);
            this.groupBox7.Controls.Add(this.txTriggerMessageIdName);
            this.groupBox7.Controls.Add(this.label109);
            this.groupBox7.Controls.Add(this.label108);
            this.groupBox7.Controls.Add(this.txTriggerMessageDataName);
            this.groupBox7.Location = new System.Drawing.Point(22, 112);
            this.groupBox7.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox7.Size = new System.Drawing.Size(378, 180);
            this.groupBox7.TabIndex = 20;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "Task Parameters";
            // 
            // label110
            // 
            this.label110.AccessibleDescription = "MessageLabel";
            this.label110.AutoSize = true;
            this.label110.Location = new System.Drawing.Point(27, 77);
            this.label110.Name = "label110";
            this.label110.Size = new System.Drawing.Size(104, 17);
            this.label110.TabIndex = 21;
            this.label110.Text = "Message Label";
            this.toolTip1.SetToolTip(this.label110, resources.GetString("label110.ToolTip"));
            // 
            // txTriggerMessageLabelName
            // 
            this.txTriggerMessageLabelName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txTriggerMessageLabelName.Location = new System.Drawing.Point(27, 98);
            this.txTriggerMessageLabelName.MaxLength = 100;
            this.txTriggerMessageLabelName.Name = "txTriggerMessageLabelName";
            this.txTriggerMessageLabelName.Size = new System.Drawing.Size(321, 22);
            this.txTriggerMessageLabelName.TabIndex = 20;
            this.txTriggerMessageLabelName.TextChanged += new System.EventHandler(this.txTriggerMessageLabelName_TextChanged);
            // 
            // txTriggerMessageIdName
            // 
            this.txTriggerMessageIdName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txTriggerMessageIdName.Location = new System.Drawing.Point(27, 47);
            this.txTriggerMessageIdName.MaxLength = 100;
            this.txTriggerMessageIdName.Name = "txTriggerMessageIdName";
            this.txTriggerMessageIdName.Size = new System.Drawing.Size(321, 22);
            this.txTriggerMessageIdName.TabIndex = 14;
            this.txTriggerMessageIdName.TextChanged += new System.EventHandler(this.txTriggerMessageIdName_TextChanged);
            // 
            // label109
            // 
            this.label109.AccessibleDescription = "MessageData";
            this.label109.AutoSize = true;
            this.label109.Location = new System.Drawing.Point(27, 127);
            this.label109.Name = "label109";
            this.label109.Size = new System.Drawing.Size(99, 17);
            this.label109.TabIndex = 19;
            this.label109.Text = "Message Data";
            this.toolTip1.SetToolTip(this.label109, resources.GetString("label109.ToolTip"));
            // 
            // label108
            // 
            this.label108.AccessibleDescription = "MessageId";
            this.label108.AutoSize = true;
            this.label108.Location = new System.Drawing.Point(27, 25);
            this.label108.Name = "label108";
            this.label108.Size = new System.Drawing.Size(80, 17);
            this.label108.TabIndex = 15;
            this.label108.Text = "Message Id";
            this.toolTip1.SetToolTip(this.label108, resources.GetString("label108.ToolTip"));
            // 
            // txTriggerMessageDataName
            // 
            this.txTriggerMessageDataName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txTriggerMessageDataName.Location = new System.Drawing.Point(27, 150);
            this.txTriggerMessageDataName.MaxLength = 100;
            this.txTriggerMessageDataName.Name = "txTriggerMessageDataName";
            this.txTriggerMessageDataName.Size = new System.Drawing.Size(321, 22);
            this.txTriggerMessageDataName.TabIndex = 18;
            this.txTriggerMessageDataName.TextChanged += new System.EventHandler(this.txTriggerMessageDataName_TextChanged);
            // 
            // opTriggerMessageModeReceive
            // 
            this.opTriggerMessageModeReceive.AccessibleDescription = "Receive";
            this.opTriggerMessageModeReceive.AutoSize = true;
            this.opTriggerMessageModeReceive.Location = new System.Drawing.Point(187, 68);
            this.opTriggerMessageModeReceive.Margin = new System.Windows.Forms.Padding(2);
            this.opTriggerMessageModeReceive.Name = "opTriggerMessageModeReceive";
            this.opTriggerMessageModeReceive.Size = new System.Drawing.Size(80, 21);
            this.opTriggerMessageModeReceive.TabIndex = 17;
            this.opTriggerMessageModeReceive.Text = "Receive";
            this.toolTip1.SetToolTip(this.opTriggerMessageModeReceive, resources.GetString("opTriggerMessageModeReceive.ToolTip"));
            this.opTriggerMessageModeReceive.UseVisualStyleBackColor = true;
            this.opTriggerMessageModeReceive.CheckedChanged += new System.EventHandler(this.opTriggerMessageModeReceive_CheckedChanged);
            // 
            // opTriggerMessageModePeek
            // 
            this.opTriggerMessageModePeek.AccessibleDescription = "Peek";
            this.opTriggerMessageModePeek.AutoSize = true;
            this.opTriggerMessageModePeek.Checked = true;
            this.opTriggerMessageModePeek.Location = new System.Drawing.Point(22, 68);
            this.opTriggerMessageModePeek.Margin = new System.Windows.Forms.Padding(2);
            this.opTriggerMessageModePeek.Name = "opTriggerMessageModePeek";
            this.opTriggerMessageModePeek.Size = new System.Drawing.Size(61, 21);
            this.opTriggerMessageModePeek.TabIndex = 16;
            this.opTriggerMessageModePeek.TabStop = true;
            this.opTriggerMessageModePeek.Text = "Peek";
            this.toolTip1.SetToolTip(this.opTriggerMessageModePeek, resources.GetString("opTriggerMessageModePeek.ToolTip"));
            this.opTriggerMessageModePeek.UseVisualStyleBackColor = true;
            this.opTriggerMessageModePeek.CheckedChanged += new System.EventHandler(this.opTriggerMessageModePeek_CheckedChanged);
            // 
            // label107
            // 
            this.label107.AccessibleDescription = "Interval";
            this.label107.AutoSize = true;
            this.label107.Location = new System.Drawing.Point(442, 18);
            this.label107.Name = "label107";
            this.label107.Size = new System.Drawing.Size(54, 17);
            this.label107.TabIndex = 13;
            this.label107.Text = "Interval";
            this.toolTip1.SetToolTip(this.label107, resources.GetString("label107.ToolTip"));
            // 
            // label105
            // 
            this.label105.AccessibleDescription = "DataPath";
            this.label105.AutoSize = true;
            this.label105.Location = new System.Drawing.Point(17, 18);
            this.label105.Name = "label105";
            this.label105.Size = new System.Drawing.Size(37, 17);
            this.label105.TabIndex = 2;
            this.label105.Text = "Path";
            this.toolTip1.SetToolTip(this.label105, resources.GetString("label105.ToolTip"));
            // 
            // tabFileSystemChange
            // 
            this.tabFileSystemChange.AccessibleDescription = "FileSystemChange";
            this.tabFileSystemChange.Controls.Add(this.ckTriggerFileChangeFilterFoldersExclude);
            this.tabFileSystemChange.Controls.Add(this.txTriggerFileChangeFilterExclude);
            this.tabFileSystemChange.Controls.Add(this.label179);
            this.tabFileSystemChange.Controls.Add(this.groupBox30);
            this.tabFileSystemChange.Controls.Add(this.ckTriggerFileChangeIncludeSubFolders);
            this.tabFileSystemChange.Controls.Add(this.txTriggerFileChangeFilter);
            this.tabFileSystemChange.Controls.Add(this.label178);
            this.tabFileSystemChange.Controls.Add(this.groupBox29);
            this.tabFileSystemChange.Controls.Add(this.btTriggerFileChangeFolder);
            this.tabFileSystemChange.Controls.Add(this.txTriggerFileChangeFolder);
            this.tabFileSystemChange.Controls.Add(this.label177);
            this.tabFileSystemChange.Location = new System.Drawing.Point(4, 25);
            this.tabFileSystemChange.Name = "tabFileSystemChange";
            this.tabFileSystemChange.Size = new System.Drawing.Size(939, 306);
            this.tabFileSystemChange.TabIndex = 7;
            this.tabFileSystemChange.Text = "File System Change";
            this.tabFileSystemChange.UseVisualStyleBackColor = true;
            // 
            // ckTriggerFileChangeFilterFoldersExclude
            // 
            this.ckTriggerFileChangeFilterFoldersExclude.AccessibleDescription = "FoldersExclude";
            this.ckTriggerFileChangeFilterFoldersExclude.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ckTriggerFileChangeFilterFoldersExclude.AutoSize = true;
            this.ckTriggerFileChangeFilterFoldersExclude.Location = new System.Drawing.Point(459, 95);
            this.ckTriggerFileChangeFilterFoldersExclude.Name = "ckTriggerFileChangeFilterFoldersExclude";
            this.ckTriggerFileChangeFilterFoldersExclude.Size = new System.Drawing.Size(130, 21);
            this.ckTriggerFileChangeFilterFoldersExclude.TabIndex = 82;
            this.ckTriggerFileChangeFilterFoldersExclude.Text = "Exclude Folders";
            this.toolTip1.SetToolTip(this.ckTriggerFileChangeFilterFoldersExclude, "Exclude Folders from the monitoring and only trigger on File changes.");
            this.ckTriggerFileChangeFilterFoldersExclude.UseVisualStyleBackColor = true;
            this.ckTriggerFileChangeFilterFoldersExclude.CheckedChanged += new System.EventHandler(this.ckTriggerFileChangeFilterFoldersExclude_CheckedChanged);
            // 
            // txTriggerFileChangeFilterExclude
            // 
            this.txTriggerFileChangeFilterExclude.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txTriggerFileChangeFilterExclude.Location = new System.Drawing.Point(227, 95);
            this.txTriggerFileChangeFilterExclude.Name = "txTriggerFileChangeFilterExclude";
            this.txTriggerFileChangeFilterExclude.Size = new System.Drawing.Size(168, 22);
            this.txTriggerFileChangeFilterExclude.TabIndex = 81;
            this.toolTip1.SetToolTip(this.txTriggerFileChangeFilterExclude, "e.g.\r\n\r\n*.tmp\r\n\r\nor\r\n\r\n*.tmp|*.dat|*.bin");
            this.txTriggerFileChangeFilterExclude.TextChanged += new System.EventHandler(this.txTriggerFileChangeFilterExclude_TextChanged);
            // 
            // label179
            // 
            this.label179.AccessibleDescription = "FilterExclude";
            this.label179.AutoSize = true;
            this.label179.Location = new System.Drawing.Point(224, 74);
            this.label179.Name = "label179";
            this.label179.Size = new System.Drawing.Size(92, 17);
            this.label179.TabIndex = 80;
            this.label179.Text = "Exclude Filter";
            this.toolTip1.SetToolTip(this.label179, "Exclude the following file types\r\n\r\ne.g.\r\n\r\n*.tmp\r\n\r\nor\r\n\r\n*.tmp|*.dat|*.bin\r\n" +
        "\r\nThis is useful when excluding Office Excel or Word temporary files.");
            // 
            // groupBox30
            // 
            this.groupBox30.AccessibleDescription = "EventTypes";
            this.groupBox30.Controls.Add(this.ckTriggerFileChangeEventFileOnRenamed);
            this.groupBox30.Controls.Add(this.ckTriggerFileChangeEventFileOnDeleted);
            this.groupBox30.Controls.Add(this.ckTriggerFileChangeEventFileOnChanged);
            this.groupBox30.Controls.Add(this.ckTriggerFileChangeEventFileOnCreated);
            this.groupBox30.Location = new System.Drawing.Point(24, 132);
            this.groupBox30.Name = "groupBox30";
            this.groupBox30.Size = new System.Drawing.Size(271, 145);
            this.groupBox30.TabIndex = 79;
            this.groupBox30.TabStop = false;
            this.groupBox30.Text = "Event Types";
            // 
            // ckTriggerFileChangeEventFileOnRenamed
            // 
            this.ckTriggerFileChangeEventFileOnRenamed.AccessibleDescription = "Renamed";
            this.ckTriggerFileChangeEventFileOnRenamed.AutoSize = true;
            this.ckTriggerFileChangeEventFileOnRenamed.Location = new System.Drawing.Point(27, 111);
            this.ckTriggerFileChangeEventFileOnRenamed.Name = "ckTriggerFileChangeEventFileOnRenamed";
            this.ckTriggerFileChangeEventFileOnRenamed.Size = new System.Drawing.Size(91, 21);
            this.ckTriggerFileChangeEventFileOnRenamed.TabIndex = 78;
            this.ckTriggerFileChangeEventFileOnRenamed.Text = "Renamed";
            this.ckTriggerFileChangeEventFileOnRenamed.UseVisualStyleBackColor = true;
            this.ckTriggerFileChangeEventFileOnRenamed.CheckedChanged += new System.EventHandler(this.ckTriggerFileChangeEventFileOnRenamed_CheckedChanged);
            // 
            // ckTriggerFileChangeEventFileOnDeleted
            // 
            this.ckTriggerFileChangeEventFileOnDeleted.AccessibleDescription = "Deleted";
            this.ckTriggerFileChangeEventFileOnDeleted.AutoSize = true;
            this.ckTriggerFileChangeEventFileOnDeleted.Location = new System.Drawing.Point(27, 84);
            this.ckTriggerFileChangeEventFileOnDeleted.Name = "ckTriggerFileChangeEventFileOnDeleted";
            this.ckTriggerFileChangeEventFileOnDeleted.Size = new System.Drawing.Size(79, 21);
            this.ckTriggerFileChangeEventFileOnDeleted.TabIndex = 77;
            this.ckTriggerFileChangeEventFileOnDeleted.Text = "Deleted";
            this.ckTriggerFileChangeEventFileOnDeleted.UseVisualStyleBackColor = true;
            this.ckTriggerFileChangeEventFileOnDeleted.CheckedChanged += new System.EventHandler(this.ckTriggerFileChangeEventFileOnDeleted_CheckedChanged);
            // 
            // ckTriggerFileChangeEventFileOnChanged
            // 
            this.ckTriggerFileChangeEventFileOnChanged.AccessibleDescription = "Changed";
            this.ckTriggerFileChangeEventFileOnChanged.AutoSize = true;
            this.ckTriggerFileChangeEventFileOnChanged.Location = new System.Drawing.Point(27, 57);
            this.ckTriggerFileChangeEventFileOnChanged.Name = "ckTriggerFileChangeEventFileOnChanged";
            this.ckTriggerFileChangeEventFileOnChanged.Size = new System.Drawing.Size(87, 21);
            this.ckTriggerFileChangeEventFileOnChanged.TabIndex = 76;
            this.ckTriggerFileChangeEventFileOnChanged.Text = "Changed";
            this.ckTriggerFileChangeEventFileOnChanged.UseVisualStyleBackColor = true;
            this.ckTriggerFileChangeEventFileOnChanged.CheckedChanged += new System.EventHandler(this.ckTriggerFileChangeEventFileOnChanged_CheckedChanged);
            // 
            // ckTriggerFileChangeEventFileOnCreated
            // 
            this.ckTriggerFileChangeEventFileOnCreated.AccessibleDescription = "Created";
            this.ckTriggerFileChangeEventFileOnCreated.AutoSize = true;
            this.ckTriggerFileChangeEventFileOnCreated.Location = new System.Drawing.Point(27, 30);
            this.ckTriggerFileChangeEventFileOnCreated.Name = "ckTriggerFileChangeEventFileOnCreated";
            this.ckTriggerFileChangeEventFileOnCreated.Size = new System.Drawing.Size(80, 21);
            this.ckTriggerFileChangeEventFileOnCreated.TabIndex = 75;
            this.ckTriggerFileChangeEventFileOnCreated.Text = "Created";
            this.ckTriggerFileChangeEventFileOnCreated.UseVisualStyleBackColor = true;
            this.ckTriggerFileChangeEventFileOnCreated.CheckedChanged += new System.EventHandler(this.ckTriggerFileChangeEventFileOnCreated_CheckedChanged);
            // 
            // ckTriggerFileChangeIncludeSubFolders
            // 
            this.ckTriggerFileChangeIncludeSubFolders.AccessibleDescription = "FoldersIncludeSub";
            this.ckTriggerFileChangeIncludeSubFolders.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ckTriggerFileChangeIncludeSubFolders.AutoSize = true;
            this.ckTriggerFileChangeIncludeSubFolders.Location = new System.Drawing.Point(585, 11);
            this.ckTriggerFileChangeIncludeSubFolders.Name = "ckTriggerFileChangeIncludeSubFolders";
            this.ckTriggerFileChangeIncludeSubFolders.Size = new System.Drawing.Size(155, 21);
            this.ckTriggerFileChangeIncludeSubFolders.TabIndex = 78;
            this.ckTriggerFileChangeIncludeSubFolders.Text = "Include Sub Folders";
            this.toolTip1.SetToolTip(this.ckTriggerFileChangeIncludeSubFolders, resources.GetString("ckTriggerFileChangeIncludeSubFolders.ToolTip"));
            this.ckTriggerFileChangeIncludeSubFolders.UseVisualStyleBackColor = true;
            this.ckTriggerFileChangeIncludeSubFolders.CheckedChanged += new System.EventHandler(this.ckTriggerFileChangeIncludeSubFolders_CheckedChanged);
            // 
            // txTriggerFileChangeFilter
            // 
            this.txTriggerFileChangeFilter.Location = new System.Drawing.Point(24, 95);
            this.txTriggerFileChangeFilter.Name = "txTriggerFileChangeFilter";
            this.txTriggerFileChangeFilter.Size = new System.Drawing.Size(168, 22);
            this.txTriggerFileChangeFilter.TabIndex = 77;
            this.toolTip1.SetToolTip(this.txTriggerFileChangeFilter, "e.g.\r\n\r\n*.txt\r\n\r\nor\r\n\r\n*.csv\r\n\r\nor\r\n\r\nSales*200?.xlsx");
            this.txTriggerFileChangeFilter.TextChanged += new System.EventHandler(this.txTriggerFileChangeFilter_TextChanged);
            // 
            // label178
            // 
            this.label178.AccessibleDescription = "FilterInclude";
            this.label178.AutoSize = true;
            this.label178.Location = new System.Drawing.Point(21, 74);
            this.label178.Name = "label178";
            this.label178.Size = new System.Drawing.Size(88, 17);
            this.label178.TabIndex = 76;
            this.label178.Text = "Include Filter";
            this.toolTip1.SetToolTip(this.label178, "Restrict the file type to only include\r\n\r\ne.g.\r\n\r\n*.txt\r\n\r\nor\r\n\r\n*.csv\r\n\r\no" +
        "r\r\n\r\nSales*200?.xlsx\r\n\r\nor \r\n\r\nMyDataFile.csv\r\n\r\nNote: Multiple filters are no" +
        "t supported");
            // 
            // groupBox29
            // 
            this.groupBox29.AccessibleDescription = "Notify";
            this.groupBox29.Controls.Add(this.ckTriggerFileChangeEventSecurity);
            this.groupBox29.Controls.Add(this.ckTriggerFileChangeEventCreationTime);
            this.groupBox29.Controls.Add(this.ckTriggerFileChangeEventLastAccess);
            this.groupBox29.Controls.Add(this.ckTriggerFileChangeEventLastWrite);
            this.groupBox29.Controls.Add(this.ckTriggerFileChangeEventFileSize);
            this.groupBox29.Controls.Add(this.ckTriggerFileChangeEventAttributes);
            this.groupBox29.Controls.Add(this.ckTriggerFileChangeEventFolderName);
            this.groupBox29.Controls.Add(this.ckTriggerFileChangeEventFileName);
            this.groupBox29.Location = new System.Drawing.Point(313, 132);
            this.groupBox29.Name = "groupBox29";
            this.groupBox29.Size = new System.Drawing.Size(470, 145);
            this.groupBox29.TabIndex = 75;
            this.groupBox29.TabStop = false;
            this.groupBox29.Text = "Notify";
            // 
            // ckTriggerFileChangeEventSecurity
            // 
            this.ckTriggerFileChangeEventSecurity.AccessibleDescription = "Security";
            this.ckTriggerFileChangeEventSecurity.AutoSize = true;
            this.ckTriggerFileChangeEventSecurity.Location = new System.Drawing.Point(277, 111);
            this.ckTriggerFileChangeEventSecurity.Name = "ckTriggerFileChangeEventSecurity";
            this.ckTriggerFileChangeEventSecurity.Size = new System.Drawing.Size(81, 21);
            this.ckTriggerFileChangeEventSecurity.TabIndex = 81;
            this.ckTriggerFileChangeEventSecurity.Text = "Security";
            this.ckTriggerFileChangeEventSecurity.UseVisualStyleBackColor = true;
            this.ckTriggerFileChangeEventSecurity.CheckedChanged += new System.EventHandler(this.ckTriggerFileChangeEventSecurity_CheckedChanged);
            // 
            // ckTriggerFileChangeEventCreationTime
            // 
            this.ckTriggerFileChangeEventCreationTime.AccessibleDescription = "CreationTime";
            this.ckTriggerFileChangeEventCreationTime.AutoSize = true;
            this.ckTriggerFileChangeEventCreationTime.Location = new System.Drawing.Point(277, 84);
            this.ckTriggerFileChangeEventCreationTime.Name = "ckTriggerFileChangeEventCreationTime";
            this.ckTriggerFileChangeEventCreationTime.Size = new System.Drawing.Size(118, 21);
            this.ckTriggerFileChangeEventCreationTime.TabIndex = 80;
            this.ckTriggerFileChangeEventCreationTime.Text = "Creation Time";
            this.ckTriggerFileChangeEventCreationTime.UseVisualStyleBackColor = true;
            this.ckTriggerFileChangeEventCreationTime.CheckedChanged += new System.EventHandler(this.ckTriggerFileChangeEventCreationTime_CheckedChanged);
            // 
            // ckTriggerFileChangeEventLastAccess
            // 
            this.ckTriggerFileChangeEventLastAccess.AccessibleDescription = "LastAccess";
            this.ckTriggerFileChangeEventLastAccess.AutoSize = true;
            this.ckTriggerFileChangeEventLastAccess.Location = new System.Drawing.Point(277, 57);
            this.ckTriggerFileChangeEventLastAccess.Name = "ckTriggerFileChangeEventLastAccess";
            this.ckTriggerFileChangeEventLastAccess.Size = new System.Drawing.Size(106, 21);
            this.ckTriggerFileChangeEventLastAccess.TabIndex = 79;
            this.ckTriggerFileChangeEventLastAccess.Text = "Last Access";
            this.ckTriggerFileChangeEventLastAccess.UseVisualStyleBackColor = true;
            this.ckTriggerFileChangeEventLastAccess.CheckedChanged += new System.EventHandler(this.ckTriggerFileChangeEventLastAccess_CheckedChanged);
            // 
            // ckTriggerFileChangeEventLastWrite
            // 
            this.ckTriggerFileChangeEventLastWrite.AccessibleDescription = "TimeLastWrite";
            this.ckTriggerFileChangeEventLastWrite.AutoSize = true;
            this.ckTriggerFileChangeEventLastWrite.Location = new System.Drawing.Point(277, 30);
            this.ckTriggerFileChangeEventLastWrite.Name = "ckTriggerFileChangeEventLastWrite";
            this.ckTriggerFileChangeEventLastWrite.Size = new System.Drawing.Size(94, 21);
            this.ckTriggerFileChangeEventLastWrite.TabIndex = 78;
            this.ckTriggerFileChangeEventLastWrite.Text = "Last Write";
            this.ckTriggerFileChangeEventLastWrite.UseVisualStyleBackColor = true;
            this.ckTriggerFileChangeEventLastWrite.CheckedChanged += new System.EventHandler(this.ckTriggerFileChangeEventLastWrite_CheckedChanged);
            // 
            // ckTriggerFileChangeEventFileSize
            // 
            this.ckTriggerFileChangeEventFileSize.AccessibleDescription = "FileSize";
            this.ckTriggerFileChangeEventFileSize.AutoSize = true;
            this.ckTriggerFileChangeEventFileSize.Location = new System.Drawing.Point(23, 111);
            this.ckTriggerFileChangeEventFileSize.Name = "ckTriggerFileChangeEventFileSize";
            this.ckTriggerFileChangeEventFileSize.Size = new System.Drawing.Size(83, 21);
            this.ckTriggerFileChangeEventFileSize.TabIndex = 77;
            this.ckTriggerFileChangeEventFileSize.Text = "File Size";
            this.ckTriggerFileChangeEventFileSize.UseVisualStyleBackColor = true;
            this.ckTriggerFileChangeEventFileSize.CheckedChanged += new System.EventHandler(this.ckTriggerFileChangeEventFileSize_CheckedChanged);
            // 
            // ckTriggerFileChangeEventAttributes
            // 
            this.ckTriggerFileChangeEventAttributes.AccessibleDescription = "FileAttributes";
            this.ckTriggerFileChangeEventAttributes.AutoSize = true;
            this.ckTriggerFileChangeEventAttributes.Location = new System.Drawing.Point(23, 84);
            this.ckTriggerFileChangeEventAttributes.Name = "ckTriggerFileChangeEventAttributes";
            this.ckTriggerFileChangeEventAttributes.Size = new System.Drawing.Size(116, 21);
            this.ckTriggerFileChangeEventAttributes.TabIndex = 76;
            this.ckTriggerFileChangeEventAttributes.Text = "File Attributes";
            this.ckTriggerFileChangeEventAttributes.UseVisualStyleBackColor = true;
            this.ckTriggerFileChangeEventAttributes.CheckedChanged += new System.EventHandler(this.ckTriggerFileChangeEventAttributes_CheckedChanged);
            // 
            // ckTriggerFileChangeEventFolderName
            // 
            this.ckTriggerFileChangeEventFolderName.AccessibleDescription = "FolderName";
            this.ckTriggerFileChangeEventFolderName.AutoSize = true;
            this.ckTriggerFileChangeEventFolderName.Location = new System.Drawing.Point(23, 57);
            this.ckTriggerFileChangeEventFolderName.Name = "ckTriggerFileChangeEventFolderName";
            this.ckTriggerFileChangeEventFolderName.Size = new System.Drawing.Size(111, 21);
            this.ckTriggerFileChangeEventFolderName.TabIndex = 75;
            this.ckTriggerFileChangeEventFolderName.Text = "Folder Name";
            this.ckTriggerFileChangeEventFolderName.UseVisualStyleBackColor = true;
            this.ckTriggerFileChangeEventFolderName.CheckedChanged += new System.EventHandler(this.ckTriggerFileChangeEventFolderName_CheckedChanged);
            // 
            // ckTriggerFileChangeEventFileName
            // 
            this.ckTriggerFileChangeEventFileName.AccessibleDescription = "FileName";
            this.ckTriggerFileChangeEventFileName.AutoSize = true;
            this.ckTriggerFileChangeEventFileName.Location = new System.Drawing.Point(23, 30);
            this.ckTriggerFileChangeEventFileName.Name = "ckTriggerFileChangeEventFileName";
            this.ckTriggerFileChangeEventFileName.Size = new System.Drawing.Size(93, 21);
            this.ckTriggerFileChangeEventFileName.TabIndex = 74;
            this.ckTriggerFileChangeEventFileName.Text = "File Name";
            this.ckTriggerFileChangeEventFileName.UseVisualStyleBackColor = true;
            this.ckTriggerFileChangeEventFileName.CheckedChanged += new System.EventHandler(this.ckTriggerFileChangeEventFileName_CheckedChanged);
            // 
            // btTriggerFileChangeFolder
            // 
            this.btTriggerFileChangeFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btTriggerFileChangeFolder.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btTriggerFileChangeFolder.Location = new System.Drawing.Point(746, 38);
            this.btTriggerFileChangeFolder.Name = "btTriggerFileChangeFolder";
            this.btTriggerFileChangeFolder.Size = new System.Drawing.Size(37, 25);
            this.btTriggerFileChangeFolder.TabIndex = 73;
            this.btTriggerFileChangeFolder.Text = "...";
            this.btTriggerFileChangeFolder.UseVisualStyleBackColor = true;
            this.btTriggerFileChangeFolder.Click += new System.EventHandler(this.btTriggerFileChangeFolder_Click);
            // 
            // txTriggerFileChangeFolder
            // 
            this.txTriggerFileChangeFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txTriggerFileChangeFolder.Location = new System.Drawing.Point(24, 38);
            this.txTriggerFileChangeFolder.Name = "txTriggerFileChangeFolder";
            this.txTriggerFileChangeFolder.Size = new System.Drawing.Size(716, 22);
            this.txTriggerFileChangeFolder.TabIndex = 71;
            this.toolTip1.SetToolTip(this.txTriggerFileChangeFolder, "e.g.\r\n\r\nC:\\Scheduler\\FileDropFolder");
            this.txTriggerFileChangeFolder.TextChanged += new System.EventHandler(this.txTriggerFileChangeFolder_TextChanged);
            // 
            // label177
            // 
            this.label177.AccessibleDescription = "FolderToMonitor";
            this.label177.AutoSize = true;
            this.label177.Location = new System.Drawing.Point(21, 18);
            this.label177.Name = "label177";
            this.label177.Size = new System.Drawing.Size(115, 17);
            this.label177.TabIndex = 10;
            this.label177.Text = "Folder to monitor";
            this.toolTip1.SetToolTip(this.label177, resources.GetString("label177.ToolTip"));
            // 
            // cbTriggerType
            // 
            this.cbTriggerType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTriggerType.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbTriggerType.FormattingEnabled = true;
            this.cbTriggerType.Location = new System.Drawing.Point(17, 32);
            this.cbTriggerType.Name = "cbTriggerType";
            this.cbTriggerType.Size = new System.Drawing.Size(366, 28);
            this.cbTriggerType.TabIndex = 3;
            this.toolTip1.SetToolTip(this.cbTriggerType, resources.GetString("cbTriggerType.ToolTip"));
            this.cbTriggerType.SelectedIndexChanged += new System.EventHandler(this.cbTriggerType_SelectedIndexChanged);
            // 
            // lbTriggerType
            // 
            this.lbTriggerType.AccessibleDescription = "Type";
            this.lbTriggerType.AutoSize = true;
            this.lbTriggerType.Location = new System.Drawing.Point(13, 12);
            this.lbTriggerType.Name = "lbTriggerType";
            this.lbTriggerType.Size = new System.Drawing.Size(40, 17);
            this.lbTriggerType.TabIndex = 2;
            this.lbTriggerType.Text = "Type";
        }
    }
}
