/*
 * Lays out the monthly-trigger day and month checkboxes, the On Event combo boxes and the Service
 * Timer tab, whose month and day boxes start checked.
 */
using System.Threading;

using System.Windows.Forms;
using System;
using System.Drawing;
using galrarix.Gateway;
using galrarix.Library;
using System.Security.Principal;
using galrarix.Types;
using galrarix.DataProvider;
using System.ServiceProcess;
using System.Net.NetworkInformation;
using System.ServiceModel;
using System.Web;

namespace galrarix.Windows.Scheduler
{
	public partial class ScheduleTask : System.Windows.Forms.Form
	{
		/// <summary>
		/// Only sets properties on existing control fields, so those controls must already be
		/// constructed when this runs.
		/// </summary>
		private void InitializeComponentPart14()
		{
			ckTriggerMonthDay25.AutoSize = true;
			ckTriggerMonthDay25.Location = new System.Drawing.Point(500, 52);
			ckTriggerMonthDay25.Name = "ckTriggerMonthDay25";
			ckTriggerMonthDay25.Size = new System.Drawing.Size(46, 21);
			ckTriggerMonthDay25.TabIndex = 38;
			ckTriggerMonthDay25.Text = "25";
			ckTriggerMonthDay25.UseVisualStyleBackColor = true;
			ckTriggerMonthDay25.CheckedChanged += new System.EventHandler(ckTriggerMonthDay25_CheckedChanged);
			// 
			// ckTriggerMonthDay24
			// 
			ckTriggerMonthDay24.AccessibleDescription = "";
			ckTriggerMonthDay24.AutoSize = true;
			ckTriggerMonthDay24.Location = new System.Drawing.Point(447, 52);
			ckTriggerMonthDay24.Name = "ckTriggerMonthDay24";
			ckTriggerMonthDay24.Size = new System.Drawing.Size(46, 21);
			ckTriggerMonthDay24.TabIndex = 37;
			ckTriggerMonthDay24.Text = "24";
			ckTriggerMonthDay24.UseVisualStyleBackColor = true;
			ckTriggerMonthDay24.CheckedChanged += new System.EventHandler(ckTriggerMonthDay24_CheckedChanged);
			// 
			// ckTriggerMonthDay23
			// 
			ckTriggerMonthDay23.AccessibleDescription = "";
			ckTriggerMonthDay23.AutoSize = true;
			ckTriggerMonthDay23.Location = new System.Drawing.Point(392, 52);
			ckTriggerMonthDay23.Name = "ckTriggerMonthDay23";
			ckTriggerMonthDay23.Size = new System.Drawing.Size(46, 21);
			ckTriggerMonthDay23.TabIndex = 36;
			ckTriggerMonthDay23.Text = "23";
			ckTriggerMonthDay23.UseVisualStyleBackColor = true;
			ckTriggerMonthDay23.CheckedChanged += new System.EventHandler(ckTriggerMonthDay23_CheckedChanged);
			// 
			// ckTriggerMonthDay22
			// 
			ckTriggerMonthDay22.AccessibleDescription = "";
			ckTriggerMonthDay22.AutoSize = true;
			ckTriggerMonthDay22.Location = new System.Drawing.Point(338, 52);
			ckTriggerMonthDay22.Name = "ckTriggerMonthDay22";
			ckTriggerMonthDay22.Size = new System.Drawing.Size(46, 21);
			ckTriggerMonthDay22.TabIndex = 35;
			ckTriggerMonthDay22.Text = "22";
			ckTriggerMonthDay22.UseVisualStyleBackColor = true;
			ckTriggerMonthDay22.CheckedChanged += new System.EventHandler(ckTriggerMonthDay22_CheckedChanged);
			// 
			// ckTriggerMonthDay21
			// 
			ckTriggerMonthDay21.AccessibleDescription = "";
			ckTriggerMonthDay21.AutoSize = true;
			ckTriggerMonthDay21.Location = new System.Drawing.Point(285, 52);
			ckTriggerMonthDay21.Name = "ckTriggerMonthDay21";
			ckTriggerMonthDay21.Size = new System.Drawing.Size(46, 21);
			ckTriggerMonthDay21.TabIndex = 34;
			ckTriggerMonthDay21.Text = "21";
			ckTriggerMonthDay21.UseVisualStyleBackColor = true;
			ckTriggerMonthDay21.CheckedChanged += new System.EventHandler(ckTriggerMonthDay21_CheckedChanged);
			// 
			// ckTriggerMonthDay20
			// 
			ckTriggerMonthDay20.AccessibleDescription = "";
			ckTriggerMonthDay20.AutoSize = true;
			ckTriggerMonthDay20.Location = new System.Drawing.Point(232, 52);
			ckTriggerMonthDay20.Name = "ckTriggerMonthDay20";
			ckTriggerMonthDay20.Size = new System.Drawing.Size(46, 21);
			ckTriggerMonthDay20.TabIndex = 33;
			ckTriggerMonthDay20.Text = "20";
			ckTriggerMonthDay20.UseVisualStyleBackColor = true;
			ckTriggerMonthDay20.CheckedChanged += new System.EventHandler(ckTriggerMonthDay20_CheckedChanged);
			// 
			// ckTriggerMonthDay19
			// 
			ckTriggerMonthDay19.AccessibleDescription = "";
			ckTriggerMonthDay19.AutoSize = true;
			ckTriggerMonthDay19.Location = new System.Drawing.Point(177, 52);
			ckTriggerMonthDay19.Name = "ckTriggerMonthDay19";
			ckTriggerMonthDay19.Size = new System.Drawing.Size(46, 21);
			ckTriggerMonthDay19.TabIndex = 32;
			ckTriggerMonthDay19.Text = "19";
			ckTriggerMonthDay19.UseVisualStyleBackColor = true;
			ckTriggerMonthDay19.CheckedChanged += new System.EventHandler(ckTriggerMonthDay19_CheckedChanged);
			// 
			// ckTriggerMonthDay18
			// 
			ckTriggerMonthDay18.AccessibleDescription = "";
			ckTriggerMonthDay18.AutoSize = true;
			ckTriggerMonthDay18.Location = new System.Drawing.Point(123, 52);
			ckTriggerMonthDay18.Name = "ckTriggerMonthDay18";
			ckTriggerMonthDay18.Size = new System.Drawing.Size(46, 21);
			ckTriggerMonthDay18.TabIndex = 31;
			ckTriggerMonthDay18.Text = "18";
			ckTriggerMonthDay18.UseVisualStyleBackColor = true;
			ckTriggerMonthDay18.CheckedChanged += new System.EventHandler(ckTriggerMonthDay18_CheckedChanged);
			// 
			// ckTriggerMonthDay17
			// 
			ckTriggerMonthDay17.AccessibleDescription = "";
			ckTriggerMonthDay17.AutoSize = true;
			ckTriggerMonthDay17.Location = new System.Drawing.Point(68, 52);
			ckTriggerMonthDay17.Name = "ckTriggerMonthDay17";
			ckTriggerMonthDay17.Size = new System.Drawing.Size(46, 21);
			ckTriggerMonthDay17.TabIndex = 30;
			ckTriggerMonthDay17.Text = "17";
			ckTriggerMonthDay17.UseVisualStyleBackColor = true;
			ckTriggerMonthDay17.CheckedChanged += new System.EventHandler(ckTriggerMonthDay17_CheckedChanged);
			// 
			// ckTriggerMonthDay16
			// 
			ckTriggerMonthDay16.AccessibleDescription = "";
			ckTriggerMonthDay16.AutoSize = true;
			ckTriggerMonthDay16.Location = new System.Drawing.Point(17, 52);
			ckTriggerMonthDay16.Name = "ckTriggerMonthDay16";
			ckTriggerMonthDay16.Size = new System.Drawing.Size(46, 21);
			ckTriggerMonthDay16.TabIndex = 29;
			ckTriggerMonthDay16.Text = "16";
			ckTriggerMonthDay16.UseVisualStyleBackColor = true;
			ckTriggerMonthDay16.CheckedChanged += new System.EventHandler(ckTriggerMonthDay16_CheckedChanged);
			// 
			// ckTriggerMonthDay15
			// 
			ckTriggerMonthDay15.AccessibleDescription = "";
			ckTriggerMonthDay15.AutoSize = true;
			ckTriggerMonthDay15.Location = new System.Drawing.Point(768, 23);
			ckTriggerMonthDay15.Name = "ckTriggerMonthDay15";
			ckTriggerMonthDay15.Size = new System.Drawing.Size(46, 21);
			ckTriggerMonthDay15.TabIndex = 28;
			ckTriggerMonthDay15.Text = "15";
			ckTriggerMonthDay15.UseVisualStyleBackColor = true;
			ckTriggerMonthDay15.CheckedChanged += new System.EventHandler(ckTriggerMonthDay15_CheckedChanged);
			// 
			// ckTriggerMonthDay14
			// 
			ckTriggerMonthDay14.AccessibleDescription = "";
			ckTriggerMonthDay14.AutoSize = true;
			ckTriggerMonthDay14.Location = new System.Drawing.Point(715, 23);
			ckTriggerMonthDay14.Name = "ckTriggerMonthDay14";
			ckTriggerMonthDay14.Size = new System.Drawing.Size(46, 21);
			ckTriggerMonthDay14.TabIndex = 27;
			ckTriggerMonthDay14.Text = "14";
			ckTriggerMonthDay14.UseVisualStyleBackColor = true;
			ckTriggerMonthDay14.CheckedChanged += new System.EventHandler(ckTriggerMonthDay14_CheckedChanged);
			// 
			// ckTriggerMonthDay13
			// 
			ckTriggerMonthDay13.AccessibleDescription = "";
			ckTriggerMonthDay13.AutoSize = true;
			ckTriggerMonthDay13.Location = new System.Drawing.Point(662, 23);
			ckTriggerMonthDay13.Name = "ckTriggerMonthDay13";
			ckTriggerMonthDay13.Size = new System.Drawing.Size(46, 21);
			ckTriggerMonthDay13.TabIndex = 26;
			ckTriggerMonthDay13.Text = "13";
			ckTriggerMonthDay13.UseVisualStyleBackColor = true;
			ckTriggerMonthDay13.CheckedChanged += new System.EventHandler(ckTriggerMonthDay13_CheckedChanged);
			// 
			// ckTriggerMonthDay12
			// 
			ckTriggerMonthDay12.AccessibleDescription = "";
			ckTriggerMonthDay12.AutoSize = true;
			ckTriggerMonthDay12.Location = new System.Drawing.Point(607, 23);
			ckTriggerMonthDay12.Name = "ckTriggerMonthDay12";
			ckTriggerMonthDay12.Size = new System.Drawing.Size(46, 21);
			ckTriggerMonthDay12.TabIndex = 25;
			ckTriggerMonthDay12.Text = "12";
			ckTriggerMonthDay12.UseVisualStyleBackColor = true;
			ckTriggerMonthDay12.CheckedChanged += new System.EventHandler(ckTriggerMonthDay12_CheckedChanged);
			// 
			// ckTriggerMonthDay11
			// 
			ckTriggerMonthDay11.AccessibleDescription = "";
			ckTriggerMonthDay11.AutoSize = true;
			ckTriggerMonthDay11.Location = new System.Drawing.Point(553, 23);
			ckTriggerMonthDay11.Name = "ckTriggerMonthDay11";
			ckTriggerMonthDay11.Size = new System.Drawing.Size(46, 21);
			ckTriggerMonthDay11.TabIndex = 24;
			ckTriggerMonthDay11.Text = "11";
			ckTriggerMonthDay11.UseVisualStyleBackColor = true;
			ckTriggerMonthDay11.CheckedChanged += new System.EventHandler(ckTriggerMonthDay11_CheckedChanged);
			// 
			// ckTriggerMonthDay10
			// 
			ckTriggerMonthDay10.AccessibleDescription = "";
			ckTriggerMonthDay10.AutoSize = true;
			ckTriggerMonthDay10.Location = new System.Drawing.Point(500, 23);
			ckTriggerMonthDay10.Name = "ckTriggerMonthDay10";
			ckTriggerMonthDay10.Size = new System.Drawing.Size(46, 21);
			ckTriggerMonthDay10.TabIndex = 23;
			ckTriggerMonthDay10.Text = "10";
			ckTriggerMonthDay10.UseVisualStyleBackColor = true;
			ckTriggerMonthDay10.CheckedChanged += new System.EventHandler(ckTriggerMonthDay10_CheckedChanged);
			// 
			// ckTriggerMonthDay09
			// 
			ckTriggerMonthDay09.AccessibleDescription = "";
			ckTriggerMonthDay09.AutoSize = true;
			ckTriggerMonthDay09.Location = new System.Drawing.Point(447, 23);
			ckTriggerMonthDay09.Name = "ckTriggerMonthDay09";
			ckTriggerMonthDay09.Size = new System.Drawing.Size(38, 21);
			ckTriggerMonthDay09.TabIndex = 22;
			ckTriggerMonthDay09.Text = "9";
			ckTriggerMonthDay09.UseVisualStyleBackColor = true;
			ckTriggerMonthDay09.CheckedChanged += new System.EventHandler(ckTriggerMonthDay09_CheckedChanged);
			// 
			// ckTriggerMonthDay08
			// 
			ckTriggerMonthDay08.AccessibleDescription = "";
			ckTriggerMonthDay08.AutoSize = true;
			ckTriggerMonthDay08.Location = new System.Drawing.Point(392, 23);
			ckTriggerMonthDay08.Name = "ckTriggerMonthDay08";
			ckTriggerMonthDay08.Size = new System.Drawing.Size(38, 21);
			ckTriggerMonthDay08.TabIndex = 21;
			ckTriggerMonthDay08.Text = "8";
			ckTriggerMonthDay08.UseVisualStyleBackColor = true;
			ckTriggerMonthDay08.CheckedChanged += new System.EventHandler(ckTriggerMonthDay08_CheckedChanged);
			// 
			// ckTriggerMonthDay07
			// 
			ckTriggerMonthDay07.AccessibleDescription = "";
			ckTriggerMonthDay07.AutoSize = true;
			ckTriggerMonthDay07.Location = new System.Drawing.Point(338, 23);
			ckTriggerMonthDay07.Name = "ckTriggerMonthDay07";
			ckTriggerMonthDay07.Size = new System.Drawing.Size(38, 21);
			ckTriggerMonthDay07.TabIndex = 20;
			ckTriggerMonthDay07.Text = "7";
			ckTriggerMonthDay07.UseVisualStyleBackColor = true;
			ckTriggerMonthDay07.CheckedChanged += new System.EventHandler(ckTriggerMonthDay07_CheckedChanged);
			// 
			// ckTriggerMonthDay06
			// 
			ckTriggerMonthDay06.AccessibleDescription = "";
			ckTriggerMonthDay06.AutoSize = true;
			ckTriggerMonthDay06.Location = new System.Drawing.Point(285, 23);
			ckTriggerMonthDay06.Name = "ckTriggerMonthDay06";
			ckTriggerMonthDay06.Size = new System.Drawing.Size(38, 21);
			ckTriggerMonthDay06.TabIndex = 19;
			ckTriggerMonthDay06.Text = "6";
			ckTriggerMonthDay06.UseVisualStyleBackColor = true;
			ckTriggerMonthDay06.CheckedChanged += new System.EventHandler(ckTriggerMonthDay06_CheckedChanged);
			// 
			// ckTriggerMonthDay05
			// 
			ckTriggerMonthDay05.AccessibleDescription = "";
			ckTriggerMonthDay05.AutoSize = true;
			ckTriggerMonthDay05.Location = new System.Drawing.Point(232, 23);
			ckTriggerMonthDay05.Name = "ckTriggerMonthDay05";
			ckTriggerMonthDay05.Size = new System.Drawing.Size(38, 21);
			ckTriggerMonthDay05.TabIndex = 18;
			ckTriggerMonthDay05.Text = "5";
			ckTriggerMonthDay05.UseVisualStyleBackColor = true;
			ckTriggerMonthDay05.CheckedChanged += new System.EventHandler(ckTriggerMonthDay05_CheckedChanged);
			// 
			// ckTriggerMonthDay04
			// 
			ckTriggerMonthDay04.AccessibleDescription = "";
			ckTriggerMonthDay04.AutoSize = true;
			ckTriggerMonthDay04.Location = new System.Drawing.Point(177, 23);
			ckTriggerMonthDay04.Name = "ckTriggerMonthDay04";
			ckTriggerMonthDay04.Size = new System.Drawing.Size(38, 21);
			ckTriggerMonthDay04.TabIndex = 17;
			ckTriggerMonthDay04.Text = "4";
			ckTriggerMonthDay04.UseVisualStyleBackColor = true;
			ckTriggerMonthDay04.CheckedChanged += new System.EventHandler(ckTriggerMonthDay04_CheckedChanged);
			// 
			// ckTriggerMonthDay03
			// 
			ckTriggerMonthDay03.AccessibleDescription = "";
			ckTriggerMonthDay03.AutoSize = true;
			ckTriggerMonthDay03.Location = new System.Drawing.Point(123, 23);
			ckTriggerMonthDay03.Name = "ckTriggerMonthDay03";
			ckTriggerMonthDay03.Size = new System.Drawing.Size(38, 21);
			ckTriggerMonthDay03.TabIndex = 16;
			ckTriggerMonthDay03.Text = "3";
			ckTriggerMonthDay03.UseVisualStyleBackColor = true;
			ckTriggerMonthDay03.CheckedChanged += new System.EventHandler(ckTriggerMonthDay03_CheckedChanged);
			// 
			// ckTriggerMonthDay02
			// 
			ckTriggerMonthDay02.AccessibleDescription = "";
			ckTriggerMonthDay02.AutoSize = true;
			ckTriggerMonthDay02.Location = new System.Drawing.Point(70, 23);
			ckTriggerMonthDay02.Name = "ckTriggerMonthDay02";
			ckTriggerMonthDay02.Size = new System.Drawing.Size(38, 21);
			ckTriggerMonthDay02.TabIndex = 15;
			ckTriggerMonthDay02.Text = "2";
			ckTriggerMonthDay02.UseVisualStyleBackColor = true;
			ckTriggerMonthDay02.CheckedChanged += new System.EventHandler(ckTriggerMonthDay02_CheckedChanged);
			// 
			// ckTriggerMonthDay01
			// 
			ckTriggerMonthDay01.AccessibleDescription = "";
			ckTriggerMonthDay01.AutoSize = true;
			ckTriggerMonthDay01.Location = new System.Drawing.Point(17, 23);
			ckTriggerMonthDay01.Name = "ckTriggerMonthDay01";
			ckTriggerMonthDay01.Size = new System.Drawing.Size(38, 21);
			ckTriggerMonthDay01.TabIndex = 14;
			ckTriggerMonthDay01.Text = "1";
			ckTriggerMonthDay01.UseVisualStyleBackColor = true;
			ckTriggerMonthDay01.CheckedChanged += new System.EventHandler(ckTriggerMonthDay01_CheckedChanged);
			// 
			// ckTriggerMonth12
			// 
			ckTriggerMonth12.AccessibleDescription = "MonthDecember";
			ckTriggerMonth12.AutoSize = true;
			ckTriggerMonth12.Location = new System.Drawing.Point(748, 45);
			ckTriggerMonth12.Name = "ckTriggerMonth12";
			ckTriggerMonth12.Size = new System.Drawing.Size(55, 21);
			ckTriggerMonth12.TabIndex = 24;
			ckTriggerMonth12.Text = "Dec";
			ckTriggerMonth12.UseVisualStyleBackColor = true;
			ckTriggerMonth12.CheckedChanged += new System.EventHandler(ckTriggerMonth12_CheckedChanged);
			// 
			// ckTriggerMonth11
			// 
			ckTriggerMonth11.AccessibleDescription = "MonthNovember";
			ckTriggerMonth11.AutoSize = true;
			ckTriggerMonth11.Location = new System.Drawing.Point(602, 45);
			ckTriggerMonth11.Name = "ckTriggerMonth11";
			ckTriggerMonth11.Size = new System.Drawing.Size(55, 21);
			ckTriggerMonth11.TabIndex = 23;
			ckTriggerMonth11.Text = "Nov";
			ckTriggerMonth11.UseVisualStyleBackColor = true;
			ckTriggerMonth11.CheckedChanged += new System.EventHandler(ckTriggerMonth11_CheckedChanged);
			// 
			// ckTriggerMonth10
			// 
			ckTriggerMonth10.AccessibleDescription = "MonthOctober";
			ckTriggerMonth10.AutoSize = true;
			ckTriggerMonth10.Location = new System.Drawing.Point(458, 45);
			ckTriggerMonth10.Name = "ckTriggerMonth10";
			ckTriggerMonth10.Size = new System.Drawing.Size(52, 21);
			ckTriggerMonth10.TabIndex = 22;
			ckTriggerMonth10.Text = "Oct";
			ckTriggerMonth10.UseVisualStyleBackColor = true;
			ckTriggerMonth10.CheckedChanged += new System.EventHandler(ckTriggerMonth10_CheckedChanged);
			// 
			// ckTriggerMonth09
			// 
			ckTriggerMonth09.AccessibleDescription = "MonthSeptember";
			ckTriggerMonth09.AutoSize = true;
			ckTriggerMonth09.Location = new System.Drawing.Point(317, 45);
			ckTriggerMonth09.Name = "ckTriggerMonth09";
			ckTriggerMonth09.Size = new System.Drawing.Size(55, 21);
			ckTriggerMonth09.TabIndex = 21;
			ckTriggerMonth09.Text = "Sep";
			ckTriggerMonth09.UseVisualStyleBackColor = true;
			ckTriggerMonth09.CheckedChanged += new System.EventHandler(ckTriggerMonth09_CheckedChanged);
			// 
			// ckTriggerMonth08
			// 
			ckTriggerMonth08.AccessibleDescription = "MonthAugust";
			ckTriggerMonth08.AutoSize = true;
			ckTriggerMonth08.Location = new System.Drawing.Point(173, 45);
			ckTriggerMonth08.Name = "ckTriggerMonth08";
			ckTriggerMonth08.Size = new System.Drawing.Size(55, 21);
			ckTriggerMonth08.TabIndex = 20;
			ckTriggerMonth08.Text = "Aug";
			ckTriggerMonth08.UseVisualStyleBackColor = true;
			ckTriggerMonth08.CheckedChanged += new System.EventHandler(ckTriggerMonth08_CheckedChanged);
			// 
			// ckTriggerMonth07
			// 
			ckTriggerMonth07.AccessibleDescription = "MonthJuly";
			ckTriggerMonth07.AutoSize = true;
			ckTriggerMonth07.Location = new System.Drawing.Point(32, 45);
			ckTriggerMonth07.Name = "ckTriggerMonth07";
			ckTriggerMonth07.Size = new System.Drawing.Size(48, 21);
			ckTriggerMonth07.TabIndex = 19;
			ckTriggerMonth07.Text = "Jul";
			ckTriggerMonth07.UseVisualStyleBackColor = true;
			ckTriggerMonth07.CheckedChanged += new System.EventHandler(ckTriggerMonth07_CheckedChanged);
			// 
			// ckTriggerMonth06
			// 
			ckTriggerMonth06.AccessibleDescription = "MonthJune";
			ckTriggerMonth06.AutoSize = true;
			ckTriggerMonth06.Location = new System.Drawing.Point(748, 17);
			ckTriggerMonth06.Name = "ckTriggerMonth06";
			ckTriggerMonth06.Size = new System.Drawing.Size(53, 21);
			ckTriggerMonth06.TabIndex = 18;
			ckTriggerMonth06.Text = "Jun";
			ckTriggerMonth06.UseVisualStyleBackColor = true;
			ckTriggerMonth06.CheckedChanged += new System.EventHandler(ckTriggerMonth06_CheckedChanged);
			// 
			// ckTriggerMonth05
			// 
			ckTriggerMonth05.AccessibleDescription = "MonthMay";
			ckTriggerMonth05.AutoSize = true;
			ckTriggerMonth05.Location = new System.Drawing.Point(602, 17);
			ckTriggerMonth05.Name = "ckTriggerMonth05";
			ckTriggerMonth05.Size = new System.Drawing.Size(56, 21);
			ckTriggerMonth05.TabIndex = 17;
			ckTriggerMonth05.Text = "May";
			ckTriggerMonth05.UseVisualStyleBackColor = true;
			ckTriggerMonth05.CheckedChanged += new System.EventHandler(ckTriggerMonth05_CheckedChanged);
			// 
			// ckTriggerMonth04
			// 
			ckTriggerMonth04.AccessibleDescription = "MonthApril";
			ckTriggerMonth04.AutoSize = true;
			ckTriggerMonth04.Location = new System.Drawing.Point(458, 17);
			ckTriggerMonth04.Name = "ckTriggerMonth04";
			ckTriggerMonth04.Size = new System.Drawing.Size(52, 21);
			ckTriggerMonth04.TabIndex = 16;
			ckTriggerMonth04.Text = "Apr";
			ckTriggerMonth04.UseVisualStyleBackColor = true;
			ckTriggerMonth04.CheckedChanged += new System.EventHandler(ckTriggerMonth04_CheckedChanged);
			// 
			// ckTriggerMonth03
			// 
			ckTriggerMonth03.AccessibleDescription = "MonthMarch";
			ckTriggerMonth03.AutoSize = true;
			ckTriggerMonth03.Location = new System.Drawing.Point(317, 17);
			ckTriggerMonth03.Name = "ckTriggerMonth03";
			ckTriggerMonth03.Size = new System.Drawing.Size(54, 21);
			ckTriggerMonth03.TabIndex = 15;
			ckTriggerMonth03.Text = "Mar";
			ckTriggerMonth03.UseVisualStyleBackColor = true;
			ckTriggerMonth03.CheckedChanged += new System.EventHandler(ckTriggerMonth03_CheckedChanged);
			// 
			// ckTriggerMonth02
			// 
			ckTriggerMonth02.AccessibleDescription = "MonthFebruary";
			ckTriggerMonth02.AutoSize = true;
			ckTriggerMonth02.Location = new System.Drawing.Point(173, 17);
			ckTriggerMonth02.Name = "ckTriggerMonth02";
			ckTriggerMonth02.Size = new System.Drawing.Size(54, 21);
			ckTriggerMonth02.TabIndex = 14;
			ckTriggerMonth02.Text = "Feb";
			ckTriggerMonth02.UseVisualStyleBackColor = true;
			ckTriggerMonth02.CheckedChanged += new System.EventHandler(ckTriggerMonth02_CheckedChanged);
			// 
			// ckTriggerMonth01
			// 
			ckTriggerMonth01.AccessibleDescription = "MonthJanuary";
			ckTriggerMonth01.AutoSize = true;
			ckTriggerMonth01.Location = new System.Drawing.Point(32, 17);
			ckTriggerMonth01.Name = "ckTriggerMonth01";
			ckTriggerMonth01.Size = new System.Drawing.Size(53, 21);
			ckTriggerMonth01.TabIndex = 13;
			ckTriggerMonth01.Text = "Jan";
			ckTriggerMonth01.UseVisualStyleBackColor = true;
			ckTriggerMonth01.CheckedChanged += new System.EventHandler(ckTriggerMonth01_CheckedChanged);
			// 
			// tabOnEvent
			// 
			tabOnEvent.AccessibleDescription = "WindowsOnEvent";
			tabOnEvent.Controls.Add(this.label55);
			tabOnEvent.Controls.Add(this.label54);
			tabOnEvent.Controls.Add(this.label53);
			tabOnEvent.Controls.Add(cbTriggerOnEventEventID);
			tabOnEvent.Controls.Add(cbTriggerOnEventSource);
			tabOnEvent.Controls.Add(cbTriggerOnEventLog);
			tabOnEvent.Location = new System.Drawing.Point(4, 25);
			tabOnEvent.Name = "tabOnEvent";
			tabOnEvent.Size = new System.Drawing.Size(939, 306);
			tabOnEvent.TabIndex = 4;
			tabOnEvent.Text = "On Event";
			tabOnEvent.UseVisualStyleBackColor = true;
			// 
			// label55
			// 
			this.label55.AccessibleDescription = "WindowsEventID";
			this.label55.AutoSize = true;
			this.label55.Location = new System.Drawing.Point(25, 147);
			this.label55.Name = "label55";
			this.label55.Size = new System.Drawing.Size(61, 17);
			this.label55.TabIndex = 13;
			this.label55.Text = "Event ID";
			// 
			// label54
			// 
			this.label54.AccessibleDescription = "Source";
			this.label54.AutoSize = true;
			this.label54.Location = new System.Drawing.Point(25, 80);
			this.label54.Name = "label54";
			this.label54.Size = new System.Drawing.Size(53, 17);
			this.label54.TabIndex = 12;
			this.label54.Text = "Source";
			// 
			// label53
			// 
			this.label53.AccessibleDescription = "DataLog";
			this.label53.AutoSize = true;
			this.label53.Location = new System.Drawing.Point(25, 20);
			this.label53.Name = "label53";
			this.label53.Size = new System.Drawing.Size(32, 17);
			this.label53.TabIndex = 11;
			this.label53.Text = "Log";
			// 
			// cbTriggerOnEventEventID
			// 
			cbTriggerOnEventEventID.FormattingEnabled = true;
			cbTriggerOnEventEventID.Location = new System.Drawing.Point(25, 167);
			cbTriggerOnEventEventID.Name = "cbTriggerOnEventEventID";
			cbTriggerOnEventEventID.Size = new System.Drawing.Size(434, 24);
			cbTriggerOnEventEventID.TabIndex = 2;
			cbTriggerOnEventEventID.SelectedIndexChanged += new System.EventHandler(cbTriggerOnEventEventID_SelectedIndexChanged);
			cbTriggerOnEventEventID.TextChanged += new System.EventHandler(cbTriggerOnEventEventID_TextChanged);
			// 
			// cbTriggerOnEventSource
			// 
			cbTriggerOnEventSource.FormattingEnabled = true;
			cbTriggerOnEventSource.Location = new System.Drawing.Point(25, 100);
			cbTriggerOnEventSource.Name = "cbTriggerOnEventSource";
			cbTriggerOnEventSource.Size = new System.Drawing.Size(434, 24);
			cbTriggerOnEventSource.TabIndex = 1;
			cbTriggerOnEventSource.SelectedIndexChanged += new System.EventHandler(cbTriggerOnEventSource_SelectedIndexChanged);
			cbTriggerOnEventSource.TextChanged += new System.EventHandler(cbTriggerOnEventSource_TextChanged);
			// 
			// cbTriggerOnEventLog
			// 
			cbTriggerOnEventLog.FormattingEnabled = true;
			cbTriggerOnEventLog.Location = new System.Drawing.Point(27, 40);
			cbTriggerOnEventLog.Name = "cbTriggerOnEventLog";
			cbTriggerOnEventLog.Size = new System.Drawing.Size(434, 24);
			cbTriggerOnEventLog.TabIndex = 0;
			cbTriggerOnEventLog.SelectedIndexChanged += new System.EventHandler(cbTriggerOnEventLog_SelectedIndexChanged);
			cbTriggerOnEventLog.TextChanged += new System.EventHandler(cbTriggerOnEventLog_TextChanged);
			// 
			// tabServiceTimer
			// 
			tabServiceTimer.AccessibleDescription = "ServiceTimer";
			tabServiceTimer.Controls.Add(gpTriggerServiceTimerMonth);
			tabServiceTimer.Controls.Add(gpTriggerServiceTimerDaily);
			tabServiceTimer.Controls.Add(gpTriggerServiceTimerMonthDays);
			tabServiceTimer.Controls.Add(gpTriggerServiceTimerWeekdays);
			tabServiceTimer.Controls.Add(ckTriggerServiceTimerEveryday);
			tabServiceTimer.Controls.Add(gpTriggerServiceTimerInterval);
			tabServiceTimer.Controls.Add(opTriggerServiceTimerDaily);
			tabServiceTimer.Controls.Add(opTriggerServiceTimerInterval);
			tabServiceTimer.Controls.Add(this.label119);
			tabServiceTimer.Controls.Add(cbTriggerServiceTimerPriority);
			tabServiceTimer.Location = new System.Drawing.Point(4, 25);
			tabServiceTimer.Margin = new System.Windows.Forms.Padding(2);
			tabServiceTimer.Name = "tabServiceTimer";
			tabServiceTimer.Size = new System.Drawing.Size(939, 306);
			tabServiceTimer.TabIndex = 6;
			tabServiceTimer.Text = "Service Timer";
			tabServiceTimer.UseVisualStyleBackColor = true;
			// 
			// gpTriggerServiceTimerMonth
			// 
			gpTriggerServiceTimerMonth.AccessibleDescription = "Month";
			gpTriggerServiceTimerMonth.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			gpTriggerServiceTimerMonth.Controls.Add(ckTriggerServiceTimerMonth12);
			gpTriggerServiceTimerMonth.Controls.Add(ckTriggerServiceTimerMonth11);
			gpTriggerServiceTimerMonth.Controls.Add(ckTriggerServiceTimerMonth10);
			gpTriggerServiceTimerMonth.Controls.Add(ckTriggerServiceTimerMonth9);
			gpTriggerServiceTimerMonth.Controls.Add(ckTriggerServiceTimerMonth8);
			gpTriggerServiceTimerMonth.Controls.Add(ckTriggerServiceTimerMonth7);
			gpTriggerServiceTimerMonth.Controls.Add(ckTriggerServiceTimerMonth6);
			gpTriggerServiceTimerMonth.Controls.Add(ckTriggerServiceTimerMonth5);
			gpTriggerServiceTimerMonth.Controls.Add(ckTriggerServiceTimerMonth4);
			gpTriggerServiceTimerMonth.Controls.Add(ckTriggerServiceTimerMonth3);
			gpTriggerServiceTimerMonth.Controls.Add(ckTriggerServiceTimerMonth2);
			gpTriggerServiceTimerMonth.Controls.Add(ckTriggerServiceTimerMonth1);
			gpTriggerServiceTimerMonth.Location = new System.Drawing.Point(236, 229);
			gpTriggerServiceTimerMonth.Name = "gpTriggerServiceTimerMonth";
			gpTriggerServiceTimerMonth.Size = new System.Drawing.Size(691, 73);
			gpTriggerServiceTimerMonth.TabIndex = 37;
			gpTriggerServiceTimerMonth.TabStop = false;
			gpTriggerServiceTimerMonth.Text = "Month";
			// 
			// ckTriggerServiceTimerMonth12
			// 
			ckTriggerServiceTimerMonth12.AccessibleDescription = "MonthDecember";
			ckTriggerServiceTimerMonth12.AutoSize = true;
			ckTriggerServiceTimerMonth12.Checked = true;
			ckTriggerServiceTimerMonth12.CheckState = System.Windows.Forms.CheckState.Checked;
			ckTriggerServiceTimerMonth12.Location = new System.Drawing.Point(528, 47);
			ckTriggerServiceTimerMonth12.Name = "ckTriggerServiceTimerMonth12";
			ckTriggerServiceTimerMonth12.Size = new System.Drawing.Size(55, 21);
			ckTriggerServiceTimerMonth12.TabIndex = 36;
			ckTriggerServiceTimerMonth12.Text = "Dec";
			ckTriggerServiceTimerMonth12.UseVisualStyleBackColor = true;
			ckTriggerServiceTimerMonth12.CheckedChanged += new System.EventHandler(ckTriggerServiceTimerMonth12_CheckedChanged);
			// 
			// ckTriggerServiceTimerMonth11
			// 
			ckTriggerServiceTimerMonth11.AccessibleDescription = "MonthNovember";
			ckTriggerServiceTimerMonth11.AutoSize = true;
			ckTriggerServiceTimerMonth11.Checked = true;
			ckTriggerServiceTimerMonth11.CheckState = System.Windows.Forms.CheckState.Checked;
			ckTriggerServiceTimerMonth11.Location = new System.Drawing.Point(424, 47);
			ckTriggerServiceTimerMonth11.Name = "ckTriggerServiceTimerMonth11";
			ckTriggerServiceTimerMonth11.Size = new System.Drawing.Size(55, 21);
			ckTriggerServiceTimerMonth11.TabIndex = 35;
			ckTriggerServiceTimerMonth11.Text = "Nov";
			ckTriggerServiceTimerMonth11.UseVisualStyleBackColor = true;
			ckTriggerServiceTimerMonth11.CheckedChanged += new System.EventHandler(ckTriggerServiceTimerMonth11_CheckedChanged);
			// 
			// ckTriggerServiceTimerMonth10
			// 
			ckTriggerServiceTimerMonth10.AccessibleDescription = "MonthOctober";
			ckTriggerServiceTimerMonth10.AutoSize = true;
			ckTriggerServiceTimerMonth10.Checked = true;
			ckTriggerServiceTimerMonth10.CheckState = System.Windows.Forms.CheckState.Checked;
			ckTriggerServiceTimerMonth10.Location = new System.Drawing.Point(324, 46);
			ckTriggerServiceTimerMonth10.Name = "ckTriggerServiceTimerMonth10";
			ckTriggerServiceTimerMonth10.Size = new System.Drawing.Size(52, 21);
			ckTriggerServiceTimerMonth10.TabIndex = 34;
			ckTriggerServiceTimerMonth10.Text = "Oct";
			ckTriggerServiceTimerMonth10.UseVisualStyleBackColor = true;
			ckTriggerServiceTimerMonth10.CheckedChanged += new System.EventHandler(ckTriggerServiceTimerMonth10_CheckedChanged);
			// 
			// ckTriggerServiceTimerMonth9
			// 
			ckTriggerServiceTimerMonth9.AccessibleDescription = "MonthSeptember";
			ckTriggerServiceTimerMonth9.AutoSize = true;
			ckTriggerServiceTimerMonth9.Checked = true;
			ckTriggerServiceTimerMonth9.CheckState = System.Windows.Forms.CheckState.Checked;
			ckTriggerServiceTimerMonth9.Location = new System.Drawing.Point(222, 46);
			ckTriggerServiceTimerMonth9.Name = "ckTriggerServiceTimerMonth9";
			ckTriggerServiceTimerMonth9.Size = new System.Drawing.Size(55, 21);
			ckTriggerServiceTimerMonth9.TabIndex = 33;
			ckTriggerServiceTimerMonth9.Text = "Sep";
			ckTriggerServiceTimerMonth9.UseVisualStyleBackColor = true;
			ckTriggerServiceTimerMonth9.CheckedChanged += new System.EventHandler(ckTriggerServiceTimerMonth9_CheckedChanged);
			// 
			// ckTriggerServiceTimerMonth8
			// 
			ckTriggerServiceTimerMonth8.AccessibleDescription = "MonthAugust";
			ckTriggerServiceTimerMonth8.AutoSize = true;
			ckTriggerServiceTimerMonth8.Checked = true;
			ckTriggerServiceTimerMonth8.CheckState = System.Windows.Forms.CheckState.Checked;
			ckTriggerServiceTimerMonth8.Location = new System.Drawing.Point(119, 47);
			ckTriggerServiceTimerMonth8.Name = "ckTriggerServiceTimerMonth8";
			ckTriggerServiceTimerMonth8.Size = new System.Drawing.Size(55, 21);
			ckTriggerServiceTimerMonth8.TabIndex = 32;
			ckTriggerServiceTimerMonth8.Text = "Aug";
			ckTriggerServiceTimerMonth8.UseVisualStyleBackColor = true;
			ckTriggerServiceTimerMonth8.CheckedChanged += new System.EventHandler(ckTriggerServiceTimerMonth8_CheckedChanged);
			// 
			// ckTriggerServiceTimerMonth7
			// 
			ckTriggerServiceTimerMonth7.AccessibleDescription = "MonthJuly";
			ckTriggerServiceTimerMonth7.AutoSize = true;
			ckTriggerServiceTimerMonth7.Checked = true;
			ckTriggerServiceTimerMonth7.CheckState = System.Windows.Forms.CheckState.Checked;
			ckTriggerServiceTimerMonth7.Location = new System.Drawing.Point(18, 46);
			ckTriggerServiceTimerMonth7.Name = "ckTriggerServiceTimerMonth7";
			ckTriggerServiceTimerMonth7.Size = new System.Drawing.Size(48, 21);
			ckTriggerServiceTimerMonth7.TabIndex = 31;
			ckTriggerServiceTimerMonth7.Text = "Jul";
			ckTriggerServiceTimerMonth7.UseVisualStyleBackColor = true;
			ckTriggerServiceTimerMonth7.CheckedChanged += new System.EventHandler(ckTriggerServiceTimerMonth7_CheckedChanged);
			// 
			// ckTriggerServiceTimerMonth6
			// 
			ckTriggerServiceTimerMonth6.AccessibleDescription = "MonthJune";
			ckTriggerServiceTimerMonth6.AutoSize = true;
			ckTriggerServiceTimerMonth6.Checked = true;
			ckTriggerServiceTimerMonth6.CheckState = System.Windows.Forms.CheckState.Checked;
			ckTriggerServiceTimerMonth6.Location = new System.Drawing.Point(528, 24);
			ckTriggerServiceTimerMonth6.Name = "ckTriggerServiceTimerMonth6";
			ckTriggerServiceTimerMonth6.Size = new System.Drawing.Size(53, 21);
			ckTriggerServiceTimerMonth6.TabIndex = 30;
			ckTriggerServiceTimerMonth6.Text = "Jun";
			ckTriggerServiceTimerMonth6.UseVisualStyleBackColor = true;
			ckTriggerServiceTimerMonth6.CheckedChanged += new System.EventHandler(ckTriggerServiceTimerMonth6_CheckedChanged);
			// 
			// ckTriggerServiceTimerMonth5
			// 
			ckTriggerServiceTimerMonth5.AccessibleDescription = "MonthMay";
			ckTriggerServiceTimerMonth5.AutoSize = true;
			ckTriggerServiceTimerMonth5.Checked = true;
			ckTriggerServiceTimerMonth5.CheckState = System.Windows.Forms.CheckState.Checked;
			ckTriggerServiceTimerMonth5.Location = new System.Drawing.Point(424, 24);
			ckTriggerServiceTimerMonth5.Name = "ckTriggerServiceTimerMonth5";
			ckTriggerServiceTimerMonth5.Size = new System.Drawing.Size(56, 21);
			ckTriggerServiceTimerMonth5.TabIndex = 29;
			ckTriggerServiceTimerMonth5.Text = "May";
			ckTriggerServiceTimerMonth5.UseVisualStyleBackColor = true;
			ckTriggerServiceTimerMonth5.CheckedChanged += new System.EventHandler(ckTriggerServiceTimerMonth5_CheckedChanged);
			// 
			// ckTriggerServiceTimerMonth4
			// 
			ckTriggerServiceTimerMonth4.AccessibleDescription = "MonthApril";
			ckTriggerServiceTimerMonth4.AutoSize = true;
			ckTriggerServiceTimerMonth4.Checked = true;
			ckTriggerServiceTimerMonth4.CheckState = System.Windows.Forms.CheckState.Checked;
			ckTriggerServiceTimerMonth4.Location = new System.Drawing.Point(324, 24);
			ckTriggerServiceTimerMonth4.Name = "ckTriggerServiceTimerMonth4";
			ckTriggerServiceTimerMonth4.Size = new System.Drawing.Size(52, 21);
			ckTriggerServiceTimerMonth4.TabIndex = 28;
			ckTriggerServiceTimerMonth4.Text = "Apr";
			ckTriggerServiceTimerMonth4.UseVisualStyleBackColor = true;
			ckTriggerServiceTimerMonth4.CheckedChanged += new System.EventHandler(ckTriggerServiceTimerMonth4_CheckedChanged);
			// 
			// ckTriggerServiceTimerMonth3
			// 
			ckTriggerServiceTimerMonth3.AccessibleDescription = "MonthMarch";
			ckTriggerServiceTimerMonth3.AutoSize = true;
			ckTriggerServiceTimerMonth3.Checked = true;
			ckTriggerServiceTimerMonth3.CheckState = System.Windows.Forms.CheckState.Checked;
			ckTriggerServiceTimerMonth3.Location = new System.Drawing.Point(222, 24);
			ckTriggerServiceTimerMonth3.Name = "ckTriggerServiceTimerMonth3";
			ckTriggerServiceTimerMonth3.Size = new System.Drawing.Size(54, 21);
			ckTriggerServiceTimerMonth3.TabIndex = 27;
			ckTriggerServiceTimerMonth3.Text = "Mar";
			ckTriggerServiceTimerMonth3.UseVisualStyleBackColor = true;
			ckTriggerServiceTimerMonth3.CheckedChanged += new System.EventHandler(ckTriggerServiceTimerMonth3_CheckedChanged);
			// 
			// ckTriggerServiceTimerMonth2
			// 
			ckTriggerServiceTimerMonth2.AccessibleDescription = "MonthFebruary";
			ckTriggerServiceTimerMonth2.AutoSize = true;
			ckTriggerServiceTimerMonth2.Checked = true;
			ckTriggerServiceTimerMonth2.CheckState = System.Windows.Forms.CheckState.Checked;
			ckTriggerServiceTimerMonth2.Location = new System.Drawing.Point(119, 24);
			ckTriggerServiceTimerMonth2.Name = "ckTriggerServiceTimerMonth2";
			ckTriggerServiceTimerMonth2.Size = new System.Drawing.Size(54, 21);
			ckTriggerServiceTimerMonth2.TabIndex = 26;
			ckTriggerServiceTimerMonth2.Text = "Feb";
			ckTriggerServiceTimerMonth2.UseVisualStyleBackColor = true;
			ckTriggerServiceTimerMonth2.CheckedChanged += new System.EventHandler(ckTriggerServiceTimerMonth2_CheckedChanged);
			// 
			// ckTriggerServiceTimerMonth1
			// 
			ckTriggerServiceTimerMonth1.AccessibleDescription = "MonthJanuary";
			ckTriggerServiceTimerMonth1.AutoSize = true;
			ckTriggerServiceTimerMonth1.Checked = true;
			ckTriggerServiceTimerMonth1.CheckState = System.Windows.Forms.CheckState.Checked;
			ckTriggerServiceTimerMonth1.Location = new System.Drawing.Point(18, 24);
			ckTriggerServiceTimerMonth1.Name = "ckTriggerServiceTimerMonth1";
			ckTriggerServiceTimerMonth1.Size = new System.Drawing.Size(53, 21);
			ckTriggerServiceTimerMonth1.TabIndex = 25;
			ckTriggerServiceTimerMonth1.Text = "Jan";
			ckTriggerServiceTimerMonth1.UseVisualStyleBackColor = true;
			ckTriggerServiceTimerMonth1.CheckedChanged += new System.EventHandler(ckTriggerServiceTimerMonth1_CheckedChanged);
			// 
			// gpTriggerServiceTimerDaily
			// 
			gpTriggerServiceTimerDaily.AccessibleDescription = "";
			gpTriggerServiceTimerDaily.Controls.Add(lbServerLocalTime);
			gpTriggerServiceTimerDaily.Controls.Add(pkTriggerServiceTimerDailyStartTime);
			gpTriggerServiceTimerDaily.Controls.Add(this.label118);
			gpTriggerServiceTimerDaily.Location = new System.Drawing.Point(7, 123);
			gpTriggerServiceTimerDaily.Margin = new System.Windows.Forms.Padding(2);
			gpTriggerServiceTimerDaily.Name = "gpTriggerServiceTimerDaily";
			gpTriggerServiceTimerDaily.Padding = new System.Windows.Forms.Padding(2);
			gpTriggerServiceTimerDaily.Size = new System.Drawing.Size(184, 86);
			gpTriggerServiceTimerDaily.TabIndex = 27;
			gpTriggerServiceTimerDaily.TabStop = false;
			// 
			// lbServerLocalTime
			// 
			lbServerLocalTime.AccessibleDescription = "ServerLocalTime";
			lbServerLocalTime.AutoSize = true;
			lbServerLocalTime.ForeColor = System.Drawing.Color.DarkCyan;
			lbServerLocalTime.Location = new System.Drawing.Point(20, 59);
			lbServerLocalTime.Name = "lbServerLocalTime";
			lbServerLocalTime.Size = new System.Drawing.Size(113, 17);
			lbServerLocalTime.TabIndex = 46;
			lbServerLocalTime.Text = "Server local time";
			// 
			// pkTriggerServiceTimerDailyStartTime
			// 
			pkTriggerServiceTimerDailyStartTime.CustomFormat = "";
			pkTriggerServiceTimerDailyStartTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
			pkTriggerServiceTimerDailyStartTime.Location = new System.Drawing.Point(20, 34);
			pkTriggerServiceTimerDailyStartTime.Name = "pkTriggerServiceTimerDailyStartTime";
			pkTriggerServiceTimerDailyStartTime.ShowUpDown = true;
			pkTriggerServiceTimerDailyStartTime.Size = new System.Drawing.Size(121, 22);
			pkTriggerServiceTimerDailyStartTime.TabIndex = 23;
			pkTriggerServiceTimerDailyStartTime.ValueChanged += new System.EventHandler(pkTriggerServiceTimerDailyStartTime_ValueChanged);
			pkTriggerServiceTimerDailyStartTime.Leave += new System.EventHandler(pkTriggerServiceTimerDailyStartTime_Leave);
			// 
			// label118
			// 
			this.label118.AccessibleDescription = "StartTime";
			this.label118.AutoSize = true;
			this.label118.Location = new System.Drawing.Point(19, 13);
			this.label118.Name = "label118";
			this.label118.Size = new System.Drawing.Size(73, 17);
			this.label118.TabIndex = 26;
			this.label118.Text = "Start Time";
			// 
			// gpTriggerServiceTimerMonthDays
			// 
			gpTriggerServiceTimerMonthDays.AccessibleDescription = "DayOfMonth";
			gpTriggerServiceTimerMonthDays.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			gpTriggerServiceTimerMonthDays.Controls.Add(ckTriggerServiceTimerDayLast);
			gpTriggerServiceTimerMonthDays.Controls.Add(ckTriggerServiceTimerDay31);
			gpTriggerServiceTimerMonthDays.Controls.Add(ckTriggerServiceTimerDay30);
			gpTriggerServiceTimerMonthDays.Controls.Add(ckTriggerServiceTimerDay29);
			gpTriggerServiceTimerMonthDays.Controls.Add(ckTriggerServiceTimerDay28);
			gpTriggerServiceTimerMonthDays.Controls.Add(ckTriggerServiceTimerDay27);
			gpTriggerServiceTimerMonthDays.Controls.Add(ckTriggerServiceTimerDay26);
			gpTriggerServiceTimerMonthDays.Controls.Add(ckTriggerServiceTimerDay25);
			gpTriggerServiceTimerMonthDays.Controls.Add(ckTriggerServiceTimerDay24);
			gpTriggerServiceTimerMonthDays.Controls.Add(ckTriggerServiceTimerDay23);
			gpTriggerServiceTimerMonthDays.Controls.Add(ckTriggerServiceTimerDay22);
			gpTriggerServiceTimerMonthDays.Controls.Add(ckTriggerServiceTimerDay21);
			gpTriggerServiceTimerMonthDays.Controls.Add(ckTriggerServiceTimerDay20);
			gpTriggerServiceTimerMonthDays.Controls.Add(ckTriggerServiceTimerDay19);
			gpTriggerServiceTimerMonthDays.Controls.Add(ckTriggerServiceTimerDay18);
			gpTriggerServiceTimerMonthDays.Controls.Add(ckTriggerServiceTimerDay17);
			gpTriggerServiceTimerMonthDays.Controls.Add(ckTriggerServiceTimerDay16);
			gpTriggerServiceTimerMonthDays.Controls.Add(ckTriggerServiceTimerDay15);
			gpTriggerServiceTimerMonthDays.Controls.Add(ckTriggerServiceTimerDay14);
			gpTriggerServiceTimerMonthDays.Controls.Add(ckTriggerServiceTimerDay13);
			gpTriggerServiceTimerMonthDays.Controls.Add(ckTriggerServiceTimerDay12);
			gpTriggerServiceTimerMonthDays.Controls.Add(ckTriggerServiceTimerDay11);
			gpTriggerServiceTimerMonthDays.Controls.Add(ckTriggerServiceTimerDay10);
			gpTriggerServiceTimerMonthDays.Controls.Add(ckTriggerServiceTimerDay9);
			gpTriggerServiceTimerMonthDays.Controls.Add(ckTriggerServiceTimerDay8);
			gpTriggerServiceTimerMonthDays.Controls.Add(ckTriggerServiceTimerDay7);
			gpTriggerServiceTimerMonthDays.Controls.Add(ckTriggerServiceTimerDay6);
			gpTriggerServiceTimerMonthDays.Controls.Add(ckTriggerServiceTimerDay5);
			gpTriggerServiceTimerMonthDays.Controls.Add(ckTriggerServiceTimerDay4);
			gpTriggerServiceTimerMonthDays.Controls.Add(ckTriggerServiceTimerDay3);
			gpTriggerServiceTimerMonthDays.Controls.Add(ckTriggerServiceTimerDay2);
			gpTriggerServiceTimerMonthDays.Controls.Add(ckTriggerServiceTimerDay1);
			gpTriggerServiceTimerMonthDays.Location = new System.Drawing.Point(236, 94);
			gpTriggerServiceTimerMonthDays.Name = "gpTriggerServiceTimerMonthDays";
			gpTriggerServiceTimerMonthDays.Size = new System.Drawing.Size(691, 130);
			gpTriggerServiceTimerMonthDays.TabIndex = 36;
			gpTriggerServiceTimerMonthDays.TabStop = false;
			gpTriggerServiceTimerMonthDays.Text = "Day Of Month";
			// 
			// ckTriggerServiceTimerDayLast
			// 
			ckTriggerServiceTimerDayLast.AccessibleDescription = "OrderLast";
			ckTriggerServiceTimerDayLast.AutoSize = true;
			ckTriggerServiceTimerDayLast.Checked = true;
			ckTriggerServiceTimerDayLast.CheckState = System.Windows.Forms.CheckState.Checked;
			ckTriggerServiceTimerDayLast.Location = new System.Drawing.Point(71, 101);
			ckTriggerServiceTimerDayLast.Name = "ckTriggerServiceTimerDayLast";
			ckTriggerServiceTimerDayLast.Size = new System.Drawing.Size(57, 21);
			ckTriggerServiceTimerDayLast.TabIndex = 45;
			ckTriggerServiceTimerDayLast.Text = "Last";
			ckTriggerServiceTimerDayLast.UseVisualStyleBackColor = true;
			ckTriggerServiceTimerDayLast.CheckedChanged += new System.EventHandler(ckTriggerServiceTimerDayLast_CheckedChanged);
			// 
			// ckTriggerServiceTimerDay31
			// 
			ckTriggerServiceTimerDay31.AccessibleDescription = "";
			ckTriggerServiceTimerDay31.AutoSize = true;
			ckTriggerServiceTimerDay31.Checked = true;
			ckTriggerServiceTimerDay31.CheckState = System.Windows.Forms.CheckState.Checked;
			ckTriggerServiceTimerDay31.Location = new System.Drawing.Point(18, 101);
			ckTriggerServiceTimerDay31.Name = "ckTriggerServiceTimerDay31";
			ckTriggerServiceTimerDay31.Size = new System.Drawing.Size(46, 21);
			ckTriggerServiceTimerDay31.TabIndex = 44;
			ckTriggerServiceTimerDay31.Text = "31";
			ckTriggerServiceTimerDay31.UseVisualStyleBackColor = true;
			ckTriggerServiceTimerDay31.CheckedChanged += new System.EventHandler(ckTriggerServiceTimerDay31_CheckedChanged);
			// 
			// ckTriggerServiceTimerDay30
			// 
			ckTriggerServiceTimerDay30.AccessibleDescription = "";
			ckTriggerServiceTimerDay30.AutoSize = true;
			ckTriggerServiceTimerDay30.Checked = true;
			ckTriggerServiceTimerDay30.CheckState = System.Windows.Forms.CheckState.Checked;
			ckTriggerServiceTimerDay30.Location = new System.Drawing.Point(501, 75);
			ckTriggerServiceTimerDay30.Name = "ckTriggerServiceTimerDay30";
			ckTriggerServiceTimerDay30.Size = new System.Drawing.Size(46, 21);
			ckTriggerServiceTimerDay30.TabIndex = 43;
			ckTriggerServiceTimerDay30.Text = "30";
			ckTriggerServiceTimerDay30.UseVisualStyleBackColor = true;
			ckTriggerServiceTimerDay30.CheckedChanged += new System.EventHandler(ckTriggerServiceTimerDay30_CheckedChanged);
			// 
			// ckTriggerServiceTimerDay29
			// 
			ckTriggerServiceTimerDay29.AccessibleDescription = "";
			ckTriggerServiceTimerDay29.AutoSize = true;
			ckTriggerServiceTimerDay29.Checked = true;
			ckTriggerServiceTimerDay29.CheckState = System.Windows.Forms.CheckState.Checked;
			ckTriggerServiceTimerDay29.Location = new System.Drawing.Point(448, 75);
			ckTriggerServiceTimerDay29.Name = "ckTriggerServiceTimerDay29";
			ckTriggerServiceTimerDay29.Size = new System.Drawing.Size(46, 21);
			ckTriggerServiceTimerDay29.TabIndex = 42;
			ckTriggerServiceTimerDay29.Text = "29";
			ckTriggerServiceTimerDay29.UseVisualStyleBackColor = true;
			ckTriggerServiceTimerDay29.CheckedChanged += new System.EventHandler(ckTriggerServiceTimerDay29_CheckedChanged);
			// 
			// ckTriggerServiceTimerDay28
			// 
			ckTriggerServiceTimerDay28.AccessibleDescription = "";
			ckTriggerServiceTimerDay28.AutoSize = true;
			ckTriggerServiceTimerDay28.Checked = true;
			ckTriggerServiceTimerDay28.CheckState = System.Windows.Forms.CheckState.Checked;
			ckTriggerServiceTimerDay28.Location = new System.Drawing.Point(395, 75);
			ckTriggerServiceTimerDay28.Name = "ckTriggerServiceTimerDay28";
			ckTriggerServiceTimerDay28.Size = new System.Drawing.Size(46, 21);
			ckTriggerServiceTimerDay28.TabIndex = 41;
			ckTriggerServiceTimerDay28.Text = "28";
			ckTriggerServiceTimerDay28.UseVisualStyleBackColor = true;
			ckTriggerServiceTimerDay28.CheckedChanged += new System.EventHandler(ckTriggerServiceTimerDay28_CheckedChanged);
			// 
			// ckTriggerServiceTimerDay27
			// 
			ckTriggerServiceTimerDay27.AccessibleDescription = "";
			ckTriggerServiceTimerDay27.AutoSize = true;
			ckTriggerServiceTimerDay27.Checked = true;
			ckTriggerServiceTimerDay27.CheckState = System.Windows.Forms.CheckState.Checked;
			ckTriggerServiceTimerDay27.Location = new System.Drawing.Point(340, 75);
			ckTriggerServiceTimerDay27.Name = "ckTriggerServiceTimerDay27";
			ckTriggerServiceTimerDay27.Size = new System.Drawing.Size(46, 21);
			ckTriggerServiceTimerDay27.TabIndex = 40;
			ckTriggerServiceTimerDay27.Text = "27";
			ckTriggerServiceTimerDay27.UseVisualStyleBackColor = true;
			ckTriggerServiceTimerDay27.CheckedChanged += new System.EventHandler(ckTriggerServiceTimerDay27_CheckedChanged);
			// 
			// ckTriggerServiceTimerDay26
			// 
			ckTriggerServiceTimerDay26.AccessibleDescription = "";
			ckTriggerServiceTimerDay26.AutoSize = true;
			ckTriggerServiceTimerDay26.Checked = true;
			ckTriggerServiceTimerDay26.CheckState = System.Windows.Forms.CheckState.Checked;
			ckTriggerServiceTimerDay26.Location = new System.Drawing.Point(286, 75);
			ckTriggerServiceTimerDay26.Name = "ckTriggerServiceTimerDay26";
			ckTriggerServiceTimerDay26.Size = new System.Drawing.Size(46, 21);
			ckTriggerServiceTimerDay26.TabIndex = 39;
			ckTriggerServiceTimerDay26.Text = "26";
			ckTriggerServiceTimerDay26.UseVisualStyleBackColor = true;
			ckTriggerServiceTimerDay26.CheckedChanged += new System.EventHandler(ckTriggerServiceTimerDay26_CheckedChanged);
			// 
			// ckTriggerServiceTimerDay25
			// 
			ckTriggerServiceTimerDay25.AccessibleDescription = "";
			ckTriggerServiceTimerDay25.AutoSize = true;
			ckTriggerServiceTimerDay25.Checked = true;
			ckTriggerServiceTimerDay25.CheckState = System.Windows.Forms.CheckState.Checked;
			ckTriggerServiceTimerDay25.Location = new System.Drawing.Point(233, 75);
			ckTriggerServiceTimerDay25.Name = "ckTriggerServiceTimerDay25";
			ckTriggerServiceTimerDay25.Size = new System.Drawing.Size(46, 21);
			ckTriggerServiceTimerDay25.TabIndex = 38;
			ckTriggerServiceTimerDay25.Text = "25";
			ckTriggerServiceTimerDay25.UseVisualStyleBackColor = true;
			ckTriggerServiceTimerDay25.CheckedChanged += new System.EventHandler(ckTriggerServiceTimerDay25_CheckedChanged);
			// 
			// ckTriggerServiceTimerDay24
			// 
			ckTriggerServiceTimerDay24.AccessibleDescription = "";
			ckTriggerServiceTimerDay24.AutoSize = true;
			ckTriggerServiceTimerDay24.Checked = true;
			ckTriggerServiceTimerDay24.CheckState = System.Windows.Forms.CheckState.Checked;
			ckTriggerServiceTimerDay24.Location = new System.Drawing.Point(180, 75);
			ckTriggerServiceTimerDay24.Name = "ckTriggerServiceTimerDay24";
			ckTriggerServiceTimerDay24.Size = new System.Drawing.Size(46, 21);
			ckTriggerServiceTimerDay24.TabIndex = 37;
			ckTriggerServiceTimerDay24.Text = "24";
			ckTriggerServiceTimerDay24.UseVisualStyleBackColor = true;
			ckTriggerServiceTimerDay24.CheckedChanged += new System.EventHandler(ckTriggerServiceTimerDay24_CheckedChanged);
			// 
			// ckTriggerServiceTimerDay23
			// 
			ckTriggerServiceTimerDay23.AccessibleDescription = "";
			ckTriggerServiceTimerDay23.AutoSize = true;
			ckTriggerServiceTimerDay23.Checked = true;
			ckTriggerServiceTimerDay23.CheckState = System.Windows.Forms.CheckState.Checked;
			ckTriggerServiceTimerDay23.Location = new System.Drawing.Point(124, 75);
			ckTriggerServiceTimerDay23.Name = "ckTriggerServiceTimerDay23";
			ckTriggerServiceTimerDay23.Size = new System.Drawing.Size(46, 21);
			ckTriggerServiceTimerDay23.TabIndex = 36;
			ckTriggerServiceTimerDay23.Text = "23";
			ckTriggerServiceTimerDay23.UseVisualStyleBackColor = true;
			ckTriggerServiceTimerDay23.CheckedChanged += new System.EventHandler(ckTriggerServiceTimerDay23_CheckedChanged);
			// 
			// ckTriggerServiceTimerDay22
			// 
			ckTriggerServiceTimerDay22.AccessibleDescription = "";
			ckTriggerServiceTimerDay22.AutoSize = true;
			ckTriggerServiceTimerDay22.Checked = true;
			ckTriggerServiceTimerDay22.CheckState = System.Windows.Forms.CheckState.Checked;
			ckTriggerServiceTimerDay22.Location = new System.Drawing.Point(71, 75);
			ckTriggerServiceTimerDay22.Name = "ckTriggerServiceTimerDay22";
			ckTriggerServiceTimerDay22.Size = new System.Drawing.Size(46, 21);
			ckTriggerServiceTimerDay22.TabIndex = 35;
			ckTriggerServiceTimerDay22.Text = "22";
			ckTriggerServiceTimerDay22.UseVisualStyleBackColor = true;
			ckTriggerServiceTimerDay22.CheckedChanged += new System.EventHandler(ckTriggerServiceTimerDay22_CheckedChanged);
			// 
			// ckTriggerServiceTimerDay21
			// 
			ckTriggerServiceTimerDay21.AccessibleDescription = "";
			ckTriggerServiceTimerDay21.AutoSize = true;
			ckTriggerServiceTimerDay21.Checked = true;
			ckTriggerServiceTimerDay21.CheckState = System.Windows.Forms.CheckState.Checked;
			ckTriggerServiceTimerDay21.Location = new System.Drawing.Point(18, 75);
			ckTriggerServiceTimerDay21.Name = "ckTriggerServiceTimerDay21";
			ckTriggerServiceTimerDay21.Size = new System.Drawing.Size(46, 21);
			ckTriggerServiceTimerDay21.TabIndex = 34;
			ckTriggerServiceTimerDay21.Text = "21";
			ckTriggerServiceTimerDay21.UseVisualStyleBackColor = true;
			ckTriggerServiceTimerDay21.CheckedChanged += new System.EventHandler(ckTriggerServiceTimerDay21_CheckedChanged);
			// 
			// ckTriggerServiceTimerDay20
			// 
			ckTriggerServiceTimerDay20.AccessibleDescription = "";
			ckTriggerServiceTimerDay20.AutoSize = true;
			ckTriggerServiceTimerDay20.Checked = true;
			ckTriggerServiceTimerDay20.CheckState = System.Windows.Forms.CheckState.Checked;
			ckTriggerServiceTimerDay20.Location = new System.Drawing.Point(501, 48);
			ckTriggerServiceTimerDay20.Name = "ckTriggerServiceTimerDay20";
			ckTriggerServiceTimerDay20.Size = new System.Drawing.Size(46, 21);
			ckTriggerServiceTimerDay20.TabIndex = 33;
			ckTriggerServiceTimerDay20.Text = "20";
			ckTriggerServiceTimerDay20.UseVisualStyleBackColor = true;
			ckTriggerServiceTimerDay20.CheckedChanged += new System.EventHandler(ckTriggerServiceTimerDay20_CheckedChanged);
			// 
			// ckTriggerServiceTimerDay19
			// 
			ckTriggerServiceTimerDay19.AccessibleDescription = "";
			ckTriggerServiceTimerDay19.AutoSize = true;
			ckTriggerServiceTimerDay19.Checked = true;
			ckTriggerServiceTimerDay19.CheckState = System.Windows.Forms.CheckState.Checked;
			ckTriggerServiceTimerDay19.Location = new System.Drawing.Point(448, 48);
			ckTriggerServiceTimerDay19.Name = "ckTriggerServiceTimerDay19";
			ckTriggerServiceTimerDay19.Size = new System.Drawing.Size(46, 21);
			ckTriggerServiceTimerDay19.TabIndex = 32;
			ckTriggerServiceTimerDay19.Text = "19";
			ckTriggerServiceTimerDay19.UseVisualStyleBackColor = true;
			ckTriggerServiceTimerDay19.CheckedChanged += new System.EventHandler(ckTriggerServiceTimerDay19_CheckedChanged);
			// 
			// ckTriggerServiceTimerDay18
			// 
			ckTriggerServiceTimerDay18.AccessibleDescription = "";
			ckTriggerServiceTimerDay18.AutoSize = true;
			ckTriggerServiceTimerDay18.Checked = true;
			ckTriggerServiceTimerDay18.CheckState = System.Windows.Forms.CheckState.Checked;
			ckTriggerServiceTimerDay18.Location = new System.Drawing.Point(395, 48);
			ckTriggerServiceTimerDay18.Name = "ckTriggerServiceTimerDay18";
			ckTriggerServiceTimerDay18.Size = new System.Drawing.Size(46, 21);
			ckTriggerServiceTimerDay18.TabIndex = 31;
			ckTriggerServiceTimerDay18.Text = "18";
			ckTriggerServiceTimerDay18.UseVisualStyleBackColor = true;
			ckTriggerServiceTimerDay18.CheckedChanged += new System.EventHandler(ckTriggerServiceTimerDay18_CheckedChanged);
			// 
			// ckTriggerServiceTimerDay17
			// 
			ckTriggerServiceTimerDay17.AccessibleDescription = "";
			ckTriggerServiceTimerDay17.AutoSize = true;
			ckTriggerServiceTimerDay17.Checked = true;
			ckTriggerServiceTimerDay17.CheckState = System.Windows.Forms.CheckState.Checked;
			ckTriggerServiceTimerDay17.Location = new System.Drawing.Point(340, 48);
			ckTriggerServiceTimerDay17.Name = "ckTriggerServiceTimerDay17";
			ckTriggerServiceTimerDay17.Size = new System.Drawing.Size(46, 21);
			ckTriggerServiceTimerDay17.TabIndex = 30;
			ckTriggerServiceTimerDay17.Text = "17";
			ckTriggerServiceTimerDay17.UseVisualStyleBackColor = true;
			ckTriggerServiceTimerDay17.CheckedChanged += new System.EventHandler(ckTriggerServiceTimerDay17_CheckedChanged);
			// 
			// ckTriggerServiceTimerDay16
			// 
			ckTriggerServiceTimerDay16.AccessibleDescription = "";
			ckTriggerServiceTimerDay16.AutoSize = true;
			ckTriggerServiceTimerDay16.Checked = true;
			ckTriggerServiceTimerDay16.CheckState = System.Windows.Forms.CheckState.Checked;
			ckTriggerServiceTimerDay16.Location = new System.Drawing.Point(286, 48);
			ckTriggerServiceTimerDay16.Name = "ckTriggerServiceTimerDay16";
			ckTriggerServiceTimerDay16.Size = new System.Drawing.Size(46, 21);
			ckTriggerServiceTimerDay16.TabIndex = 29;
			ckTriggerServiceTimerDay16.Text = "16";
			ckTriggerServiceTimerDay16.UseVisualStyleBackColor = true;
			ckTriggerServiceTimerDay16.CheckedChanged += new System.EventHandler(ckTriggerServiceTimerDay16_CheckedChanged);
			// 
			// ckTriggerServiceTimerDay15
			// 
			ckTriggerServiceTimerDay15.AccessibleDescription = "";
			ckTriggerServiceTimerDay15.AutoSize = true;
			ckTriggerServiceTimerDay15.Checked = true;
			ckTriggerServiceTimerDay15.CheckState = System.Windows.Forms.CheckState.Checked;
			ckTriggerServiceTimerDay15.Location = new System.Drawing.Point(233, 48);
			ckTriggerServiceTimerDay15.Name = "ckTriggerServiceTimerDay15";
			ckTriggerServiceTimerDay15.Size = new System.Drawing.Size(46, 21);
			ckTriggerServiceTimerDay15.TabIndex = 28;
			ckTriggerServiceTimerDay15.Text = "15";
			ckTriggerServiceTimerDay15.UseVisualStyleBackColor = true;
			ckTriggerServiceTimerDay15.CheckedChanged += new System.EventHandler(ckTriggerServiceTimerDay15_CheckedChanged);
			// 
			// ckTriggerServiceTimerDay14
			// 
			ckTriggerServiceTimerDay14.AccessibleDescription = "";
			ckTriggerServiceTimerDay14.AutoSize = true;
			ckTriggerServiceTimerDay14.Checked = true;
			ckTriggerServiceTimerDay14.CheckState = System.Windows.Forms.CheckState.Checked;
			ckTriggerServiceTimerDay14.Location = new System.Drawing.Point(180, 48);
			ckTriggerServiceTimerDay14.Name = "ckTriggerServiceTimerDay14";
			ckTriggerServiceTimerDay14.Size = new System.Drawing.Size(46, 21);
			ckTriggerServiceTimerDay14.TabIndex = 27;
			ckTriggerServiceTimerDay14.Text = "14";
			ckTriggerServiceTimerDay14.UseVisualStyleBackColor = true;
			ckTriggerServiceTimerDay14.CheckedChanged += new System.EventHandler(ckTriggerServiceTimerDay14_CheckedChanged);
			// 
			// ckTriggerServiceTimerDay13
			// 
			ckTriggerServiceTimerDay13.AccessibleDescription = "";
			ckTriggerServiceTimerDay13.AutoSize = true;
			ckTriggerServiceTimerDay13.Checked = true;
			ckTriggerServiceTimerDay13.CheckState = System.Windows.Forms.CheckState.Checked;
			ckTriggerServiceTimerDay13.Location = new System.Drawing.Point(124, 48);
			ckTriggerServiceTimerDay13.Name = "ckTriggerServiceTimerDay13";
			ckTriggerServiceTimerDay13.Size = new System.Drawing.Size(46, 21);
			ckTriggerServiceTimerDay13.TabIndex = 26;
			ckTriggerServiceTimerDay13.Text = "13";
			ckTriggerServiceTimerDay13.UseVisualStyleBackColor = true;
			ckTriggerServiceTimerDay13.CheckedChanged += new System.EventHandler(ckTriggerServiceTimerDay13_CheckedChanged);
			// 
			// ckTriggerServiceTimerDay12
			// 
			ckTriggerServiceTimerDay12.AccessibleDescription = "";
			ckTriggerServiceTimerDay12.AutoSize = true;
			ckTriggerServiceTimerDay12.Checked = true;
			ckTriggerServiceTimerDay12.CheckState = System.Windows.Forms.CheckState.Checked;
			ckTriggerServiceTimerDay12.Location = new System.Drawing.Point(71, 48);
			ckTriggerServiceTimerDay12.Name = "ckTriggerServiceTimerDay12";
			ckTriggerServiceTimerDay12.Size = new System.Drawing.Size(46, 21);
			ckTriggerServiceTimerDay12.TabIndex = 25;
			ckTriggerServiceTimerDay12.Text = "12";
			ckTriggerServiceTimerDay12.UseVisualStyleBackColor = true;
			ckTriggerServiceTimerDay12.CheckedChanged += new System.EventHandler(ckTriggerServiceTimerDay12_CheckedChanged);
			// 
			// ckTriggerServiceTimerDay11
			// 
			ckTriggerServiceTimerDay11.AccessibleDescription = "";
			ckTriggerServiceTimerDay11.AutoSize = true;
			ckTriggerServiceTimerDay11.Checked = true;
			ckTriggerServiceTimerDay11.CheckState = System.Windows.Forms.CheckState.Checked;
			ckTriggerServiceTimerDay11.Location = new System.Drawing.Point(18, 48);
			ckTriggerServiceTimerDay11.Name = "ckTriggerServiceTimerDay11";
			ckTriggerServiceTimerDay11.Size = new System.Drawing.Size(46, 21);
			ckTriggerServiceTimerDay11.TabIndex = 24;
			ckTriggerServiceTimerDay11.Text = "11";
			ckTriggerServiceTimerDay11.UseVisualStyleBackColor = true;
		}
	}
}
