/*
 * Lays out part of the ScheduleTask form: the Save As group, the Task tab and the Writeback tab
 * with its source panels, wiring each control to its event handler.
 */
using System;
using System.IO;
using System.Runtime;
using System.Drawing;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Collections.Generic;
using galrarix.Types;
using System.Threading.Tasks;
using Microsoft.VisualBasic.FileIO;
using Newtonsoft.Json.Linq;
namespace galrarix.Windows.Scheduler
{
	public partial class ScheduleTask : System.Windows.Forms.Form {

		/// <summary>
		/// Only sets properties, so every control it touches must already be constructed; tooltips
		/// not written inline are loaded by key from the form's resources.
		/// </summary>
		private void InitializeComponentPart6()
		{
		  System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScheduleTask));
		  this.groupBox3.Name = "groupBox3";
		  this.groupBox3.Size = new System.Drawing.Size(490, 222);
		  this.groupBox3.TabIndex = 102;
		  this.groupBox3.TabStop = false;
		  this.groupBox3.Text = "Save As";
		  // 
		  // btActionWordToHTML
		  // 
		  this.btActionWordToHTML.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
		  this.btActionWordToHTML.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		  this.btActionWordToHTML.Location = new System.Drawing.Point(447, 165);
		  this.btActionWordToHTML.Name = "btActionWordToHTML";
		  this.btActionWordToHTML.Size = new System.Drawing.Size(37, 25);
		  this.btActionWordToHTML.TabIndex = 63;
		  this.btActionWordToHTML.Text = "...";
		  this.btActionWordToHTML.UseVisualStyleBackColor = true;
		  this.btActionWordToHTML.Click += new System.EventHandler(this.btActionWordToHTML_Click);
		  // 
		  // btActionWordToWordLookup
		  // 
		  this.btActionWordToWordLookup.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
		  this.btActionWordToWordLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		  this.btActionWordToWordLookup.Location = new System.Drawing.Point(447, 108);
		  this.btActionWordToWordLookup.Name = "btActionWordToWordLookup";
		  this.btActionWordToWordLookup.Size = new System.Drawing.Size(37, 25);
		  this.btActionWordToWordLookup.TabIndex = 62;
		  this.btActionWordToWordLookup.Text = "...";
		  this.btActionWordToWordLookup.UseVisualStyleBackColor = true;
		  this.btActionWordToWordLookup.Click += new System.EventHandler(this.btActionWordToWordLookup_Click);
		  // 
		  // btActionWordToPDFLookup
		  // 
		  this.btActionWordToPDFLookup.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
		  this.btActionWordToPDFLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		  this.btActionWordToPDFLookup.Location = new System.Drawing.Point(447, 50);
		  this.btActionWordToPDFLookup.Name = "btActionWordToPDFLookup";
		  this.btActionWordToPDFLookup.Size = new System.Drawing.Size(37, 25);
		  this.btActionWordToPDFLookup.TabIndex = 61;
		  this.btActionWordToPDFLookup.Text = "...";
		  this.btActionWordToPDFLookup.UseVisualStyleBackColor = true;
		  this.btActionWordToPDFLookup.Click += new System.EventHandler(this.btActionWordToPDFLookup_Click);
		  // 
		  // txActionWordToHTML
		  // 
		  this.txActionWordToHTML.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		  this.txActionWordToHTML.Location = new System.Drawing.Point(22, 165);
		  this.txActionWordToHTML.Name = "txActionWordToHTML";
		  this.txActionWordToHTML.Size = new System.Drawing.Size(418, 22);
		  this.txActionWordToHTML.TabIndex = 8;
		  this.toolTip1.SetToolTip(this.txActionWordToHTML, "Enter the filename of the HTML file to output\r\n\r\n");
		  this.txActionWordToHTML.TextChanged += new System.EventHandler(this.txActionWordToHTML_TextChanged);
		  // 
		  // txActionWordToWord
		  // 
		  this.txActionWordToWord.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		  this.txActionWordToWord.Location = new System.Drawing.Point(22, 108);
		  this.txActionWordToWord.Name = "txActionWordToWord";
		  this.txActionWordToWord.Size = new System.Drawing.Size(418, 22);
		  this.txActionWordToWord.TabIndex = 7;
		  this.txActionWordToWord.TextChanged += new System.EventHandler(this.txActionWordToWord_TextChanged);
		  // 
		  // txActionWordToPDF
		  // 
		  this.txActionWordToPDF.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		  this.txActionWordToPDF.Location = new System.Drawing.Point(22, 52);
		  this.txActionWordToPDF.Name = "txActionWordToPDF";
		  this.txActionWordToPDF.Size = new System.Drawing.Size(418, 22);
		  this.txActionWordToPDF.TabIndex = 6;
		  this.toolTip1.SetToolTip(this.txActionWordToPDF, resources.GetString("txActionWordToPDF.ToolTip"));
		  this.txActionWordToPDF.TextChanged += new System.EventHandler(this.txActionWordToPDF_TextChanged);
		  // 
		  // ckActionWordToWord
		  // 
		  this.ckActionWordToWord.AccessibleDescription = "OfficeWord";
		  this.ckActionWordToWord.AutoSize = true;
		  this.ckActionWordToWord.Location = new System.Drawing.Point(22, 82);
		  this.ckActionWordToWord.Name = "ckActionWordToWord";
		  this.ckActionWordToWord.Size = new System.Drawing.Size(64, 21);
		  this.ckActionWordToWord.TabIndex = 3;
		  this.ckActionWordToWord.Text = "Word";
		  this.ckActionWordToWord.UseVisualStyleBackColor = true;
		  this.ckActionWordToWord.CheckedChanged += new System.EventHandler(this.ckActionWordToWord_CheckedChanged);
		  // 
		  // ckActionWordToPDF
		  // 
		  this.ckActionWordToPDF.AccessibleDescription = "FormatPDF";
		  this.ckActionWordToPDF.AutoSize = true;
		  this.ckActionWordToPDF.Location = new System.Drawing.Point(22, 27);
		  this.ckActionWordToPDF.Name = "ckActionWordToPDF";
		  this.ckActionWordToPDF.Size = new System.Drawing.Size(57, 21);
		  this.ckActionWordToPDF.TabIndex = 2;
		  this.ckActionWordToPDF.Text = "PDF";
		  this.ckActionWordToPDF.UseVisualStyleBackColor = true;
		  this.ckActionWordToPDF.CheckedChanged += new System.EventHandler(this.ckActionWordToPDF_CheckedChanged);
		  // 
		  // ckActionWordToHTML
		  // 
		  this.ckActionWordToHTML.AccessibleDescription = "FormatHTML";
		  this.ckActionWordToHTML.AutoSize = true;
		  this.ckActionWordToHTML.Location = new System.Drawing.Point(22, 138);
		  this.ckActionWordToHTML.Name = "ckActionWordToHTML";
		  this.ckActionWordToHTML.Size = new System.Drawing.Size(68, 21);
		  this.ckActionWordToHTML.TabIndex = 1;
		  this.ckActionWordToHTML.Text = "HTML";
		  this.ckActionWordToHTML.UseVisualStyleBackColor = true;
		  this.ckActionWordToHTML.CheckedChanged += new System.EventHandler(this.ckActionWordToHTML_CheckedChanged);
		  // 
		  // btActionWordLookup
		  // 
		  this.btActionWordLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		  this.btActionWordLookup.Location = new System.Drawing.Point(360, 32);
		  this.btActionWordLookup.Name = "btActionWordLookup";
		  this.btActionWordLookup.Size = new System.Drawing.Size(37, 25);
		  this.btActionWordLookup.TabIndex = 98;
		  this.btActionWordLookup.Text = "...";
		  this.btActionWordLookup.UseVisualStyleBackColor = true;
		  this.btActionWordLookup.Click += new System.EventHandler(this.btActionWordLookup_Click);
		  // 
		  // tabActionTask
		  // 
		  this.tabActionTask.AccessibleDescription = "Task";
		  this.tabActionTask.Controls.Add(this.btActionTaskParametersLookup);
		  this.tabActionTask.Controls.Add(this.label15);
		  this.tabActionTask.Controls.Add(this.txActionTaskParameters);
		  this.tabActionTask.Controls.Add(this.btActionTaskLookup);
		  this.tabActionTask.Controls.Add(this.label16);
		  this.tabActionTask.Controls.Add(this.txActionTaskCode);
		  this.tabActionTask.Location = new System.Drawing.Point(4, 25);
		  this.tabActionTask.Name = "tabActionTask";
		  this.tabActionTask.Size = new System.Drawing.Size(950, 448);
		  this.tabActionTask.TabIndex = 8;
		  this.tabActionTask.Text = "Task";
		  this.tabActionTask.UseVisualStyleBackColor = true;
		  // 
		  // btActionTaskParametersLookup
		  // 
		  this.btActionTaskParametersLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		  this.btActionTaskParametersLookup.Location = new System.Drawing.Point(407, 102);
		  this.btActionTaskParametersLookup.Name = "btActionTaskParametersLookup";
		  this.btActionTaskParametersLookup.Size = new System.Drawing.Size(37, 25);
		  this.btActionTaskParametersLookup.TabIndex = 94;
		  this.btActionTaskParametersLookup.Text = "...";
		  this.btActionTaskParametersLookup.UseVisualStyleBackColor = true;
		  this.btActionTaskParametersLookup.Click += new System.EventHandler(this.btActionTaskParametersLookup_Click);
		  // 
		  // label15
		  // 
		  this.label15.AccessibleDescription = "TaskParameters";
		  this.label15.AutoSize = true;
		  this.label15.Location = new System.Drawing.Point(15, 82);
		  this.label15.Name = "label15";
		  this.label15.Size = new System.Drawing.Size(116, 17);
		  this.label15.TabIndex = 93;
		  this.label15.Text = "Task Parameters";
		  this.toolTip1.SetToolTip(this.label15, "Override the target Task Global parameters by name\r\ne.g.\r\n\r\nCompany=ABC\r\nAccount=1" +
        "000\r\nAccount_2=4000\r\nPeriod={_Year}/{_Month}\r\nJsonData={_Task.Param.Data}\r\n");
		  // 
		  // txActionTaskParameters
		  // 
		  this.txActionTaskParameters.AcceptsReturn = true;
		  this.txActionTaskParameters.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
		  this.txActionTaskParameters.Location = new System.Drawing.Point(18, 102);
		  this.txActionTaskParameters.Multiline = true;
		  this.txActionTaskParameters.Name = "txActionTaskParameters";
		  this.txActionTaskParameters.ScrollBars = System.Windows.Forms.ScrollBars.Both;
		  this.txActionTaskParameters.Size = new System.Drawing.Size(381, 302);
		  this.txActionTaskParameters.TabIndex = 92;
		  this.txActionTaskParameters.TextChanged += new System.EventHandler(this.txActionTaskParameters_TextChanged);
		  // 
		  // btActionTaskLookup
		  // 
		  this.btActionTaskLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		  this.btActionTaskLookup.Location = new System.Drawing.Point(407, 35);
		  this.btActionTaskLookup.Name = "btActionTaskLookup";
		  this.btActionTaskLookup.Size = new System.Drawing.Size(37, 25);
		  this.btActionTaskLookup.TabIndex = 91;
		  this.btActionTaskLookup.Text = "...";
		  this.btActionTaskLookup.UseVisualStyleBackColor = true;
		  this.btActionTaskLookup.Click += new System.EventHandler(this.btActionTaskLookup_Click);
		  // 
		  // label16
		  // 
		  this.label16.AccessibleDescription = "Code";
		  this.label16.AutoSize = true;
		  this.label16.Location = new System.Drawing.Point(18, 12);
		  this.label16.Name = "label16";
		  this.label16.Size = new System.Drawing.Size(41, 17);
		  this.label16.TabIndex = 90;
		  this.label16.Text = "Code";
		  this.toolTip1.SetToolTip(this.label16, "Call another Task and pass parameters to it if required.");
		  // 
		  // txActionTaskCode
		  // 
		  this.txActionTaskCode.Location = new System.Drawing.Point(18, 37);
		  this.txActionTaskCode.MaxLength = 100;
		  this.txActionTaskCode.Name = "txActionTaskCode";
		  this.txActionTaskCode.Size = new System.Drawing.Size(381, 22);
		  this.txActionTaskCode.TabIndex = 89;
		  this.toolTip1.SetToolTip(this.txActionTaskCode, "The Task unique code to execute which can also be dynamic and based on parameters" +
        "\r\n\r\ne.g.\r\n\r\nSendEmailsToManagers\r\n\r\nor\r\n\r\n_Expression( IIF( {%OverdueDays} > 9" +
        "0, \"TaskOver90Days\",\"TaskReminder\" ) )\r\n");
		  this.txActionTaskCode.TextChanged += new System.EventHandler(this.txActionTaskCode_TextChanged);
		  // 
		  // tabActionWriteback
		  // 
		  this.tabActionWriteback.AccessibleDescription = "Writeback";
		  this.tabActionWriteback.Controls.Add(this.label192);
		  this.tabActionWriteback.Controls.Add(this.txActionWritebackProductCode);
		  this.tabActionWriteback.Controls.Add(this.txActionWritebackTableCode);
		  this.tabActionWriteback.Controls.Add(this.txActionWritebackSuperField);
		  this.tabActionWriteback.Controls.Add(this.ckActionWritebackSkipErrorsAndCommit);
		  this.tabActionWriteback.Controls.Add(this.groupBox25);
		  this.tabActionWriteback.Controls.Add(this.btActionWritebackOptions);
		  this.tabActionWriteback.Controls.Add(this.gpActionWritebackSource);
		  this.tabActionWriteback.Controls.Add(this.ckActionWritebackDelete);
		  this.tabActionWriteback.Controls.Add(this.gpActionWritebackDelete);
		  this.tabActionWriteback.Controls.Add(this.btActionWritebackTableFieldsLookup);
		  this.tabActionWriteback.Controls.Add(this.ckActionWritebackBreakOnFirst);
		  this.tabActionWriteback.Controls.Add(this.ckActionWritebackValidate);
		  this.tabActionWriteback.Controls.Add(this.btActionWritebackTableCodeLookup);
		  this.tabActionWriteback.Controls.Add(this.label20);
		  this.tabActionWriteback.Controls.Add(this.btActionWritebackSuperFieldLookup);
		  this.tabActionWriteback.Controls.Add(this.label18);
		  this.tabActionWriteback.Controls.Add(this.btActionWritebackProductCodeLookup);
		  this.tabActionWriteback.Controls.Add(this.label13);
		  this.tabActionWriteback.Location = new System.Drawing.Point(4, 25);
		  this.tabActionWriteback.Name = "tabActionWriteback";
		  this.tabActionWriteback.Size = new System.Drawing.Size(950, 448);
		  this.tabActionWriteback.TabIndex = 9;
		  this.tabActionWriteback.Text = "Writeback";
		  this.tabActionWriteback.UseVisualStyleBackColor = true;
		  // 
		  // label192
		  // 
		  this.label192.AccessibleDescription = "ItemMapping";
		  this.label192.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
		  this.label192.AutoSize = true;
		  this.label192.Location = new System.Drawing.Point(314, 91);
		  this.label192.Name = "label192";
		  this.label192.Size = new System.Drawing.Size(62, 17);
		  this.label192.TabIndex = 151;
		  this.label192.Text = "Mapping";
		  this.label192.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
		  // 
		  // txActionWritebackProductCode
		  // 
		  this.txActionWritebackProductCode.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		  this.txActionWritebackProductCode.Location = new System.Drawing.Point(16, 24);
		  this.txActionWritebackProductCode.MaxLength = 100;
		  this.txActionWritebackProductCode.Name = "txActionWritebackProductCode";
		  this.txActionWritebackProductCode.Size = new System.Drawing.Size(276, 22);
		  this.txActionWritebackProductCode.TabIndex = 92;
		  this.toolTip1.SetToolTip(this.txActionWritebackProductCode, "The unique Product Code.  \r\nHowever the Product must support writebacks and \r\nthe" +
        " User account must be setup in Site Setup as well to allow access\r\n\r\ne.g\r\n\r\nSAP" +
        "BusOne\r\n");
		  this.txActionWritebackProductCode.TextChanged += new System.EventHandler(this.txActionWritebackProductCode_TextChanged);
		  // 
		  // txActionWritebackTableCode
		  // 
		  this.txActionWritebackTableCode.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		  this.txActionWritebackTableCode.Location = new System.Drawing.Point(16, 110);
		  this.txActionWritebackTableCode.MaxLength = 100;
		  this.txActionWritebackTableCode.Name = "txActionWritebackTableCode";
		  this.txActionWritebackTableCode.Size = new System.Drawing.Size(276, 22);
		  this.txActionWritebackTableCode.TabIndex = 98;
		  this.toolTip1.SetToolTip(this.txActionWritebackTableCode, "The unique Writeback Table Code\r\n\r\ne.g.\r\n\r\nJournalWb\r\n");
		  this.txActionWritebackTableCode.TextChanged += new System.EventHandler(this.txActionWritebackTableCode_TextChanged);
		  // 
		  // txActionWritebackSuperField
		  // 
		  this.txActionWritebackSuperField.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		  this.txActionWritebackSuperField.Location = new System.Drawing.Point(16, 67);
		  this.txActionWritebackSuperField.MaxLength = 100;
		  this.txActionWritebackSuperField.Name = "txActionWritebackSuperField";
		  this.txActionWritebackSuperField.Size = new System.Drawing.Size(276, 22);
		  this.txActionWritebackSuperField.TabIndex = 95;
		  this.toolTip1.SetToolTip(this.txActionWritebackSuperField, "Depending on the Product it may require a Company or Business Unit of some kind" +
        "\r\n\r\ne.g.\r\n\r\n{%Company}\r\nor\r\nCompany ABC");
		  this.txActionWritebackSuperField.TextChanged += new System.EventHandler(this.txActionWritebackSuperField_TextChanged);
		  // 
		  // ckActionWritebackSkipErrorsAndCommit
		  // 
		  this.ckActionWritebackSkipErrorsAndCommit.AccessibleDescription = "WritebackSkipErrorsAndCommit";
		  this.ckActionWritebackSkipErrorsAndCommit.AutoSize = true;
		  this.ckActionWritebackSkipErrorsAndCommit.Location = new System.Drawing.Point(16, 295);
		  this.ckActionWritebackSkipErrorsAndCommit.Name = "ckActionWritebackSkipErrorsAndCommit";
		  this.ckActionWritebackSkipErrorsAndCommit.Size = new System.Drawing.Size(178, 21);
		  this.ckActionWritebackSkipErrorsAndCommit.TabIndex = 150;
		  this.ckActionWritebackSkipErrorsAndCommit.Text = "Skip Errors and Commit";
		  this.toolTip1.SetToolTip(this.ckActionWritebackSkipErrorsAndCommit, resources.GetString("ckActionWritebackSkipErrorsAndCommit.ToolTip"));
		  this.ckActionWritebackSkipErrorsAndCommit.UseVisualStyleBackColor = true;
		  this.ckActionWritebackSkipErrorsAndCommit.CheckedChanged += new System.EventHandler(this.ckActionWritebackSkipErrorsAndCommit_CheckedChanged);
		  // 
		  // groupBox25
		  // 
		  this.groupBox25.AccessibleDescription = "Response";
		  this.groupBox25.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		  this.groupBox25.Controls.Add(this.txActionWritebackFileStatus);
		  this.groupBox25.Controls.Add(this.ckActionWritebackFileStatusAppend);
		  this.groupBox25.Controls.Add(this.label163);
		  this.groupBox25.Controls.Add(this.txActionWritebackStatusReponseParam);
		  this.groupBox25.Controls.Add(this.label22);
		  this.groupBox25.Controls.Add(this.btActionWritebackFileStatusLookup);
		  this.groupBox25.Controls.Add(this.btActionWritebackFileStatusLookup2);
		  this.groupBox25.Location = new System.Drawing.Point(15, 327);
		  this.groupBox25.Margin = new System.Windows.Forms.Padding(2);
		  this.groupBox25.Name = "groupBox25";
		  this.groupBox25.Padding = new System.Windows.Forms.Padding(2);
		  this.groupBox25.Size = new System.Drawing.Size(364, 118);
		  this.groupBox25.TabIndex = 149;
		  this.groupBox25.TabStop = false;
		  this.groupBox25.Text = "Response";
		  this.toolTip1.SetToolTip(this.groupBox25, "Store the response if any in the following Task Parameter Name\r\nor filename.");
		  // 
		  // txActionWritebackFileStatus
		  // 
		  this.txActionWritebackFileStatus.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		  this.txActionWritebackFileStatus.Location = new System.Drawing.Point(12, 89);
		  this.txActionWritebackFileStatus.Name = "txActionWritebackFileStatus";
		  this.txActionWritebackFileStatus.Size = new System.Drawing.Size(242, 22);
		  this.txActionWritebackFileStatus.TabIndex = 109;
		  this.txActionWritebackFileStatus.TextChanged += new System.EventHandler(this.txActionWritebackFileStatus_TextChanged);
		  // 
		  // ckActionWritebackFileStatusAppend
		  // 
		  this.ckActionWritebackFileStatusAppend.AccessibleDescription = "DataAppend";
		  this.ckActionWritebackFileStatusAppend.AutoSize = true;
		  this.ckActionWritebackFileStatusAppend.Location = new System.Drawing.Point(209, 69);
		  this.ckActionWritebackFileStatusAppend.Name = "ckActionWritebackFileStatusAppend";
		  this.ckActionWritebackFileStatusAppend.Size = new System.Drawing.Size(79, 21);
		  this.ckActionWritebackFileStatusAppend.TabIndex = 127;
		  this.ckActionWritebackFileStatusAppend.Text = "Append";
		  this.toolTip1.SetToolTip(this.ckActionWritebackFileStatusAppend, "Append results to existing file");
		  this.ckActionWritebackFileStatusAppend.UseVisualStyleBackColor = true;
		  this.ckActionWritebackFileStatusAppend.CheckedChanged += new System.EventHandler(this.ckActionWritebackFileStatusAppend_CheckedChanged);
		  // 
		  // label163
		  // 
		  this.label163.AccessibleDescription = "TaskParameterName";
		  this.label163.AutoSize = true;
		  this.label163.Location = new System.Drawing.Point(9, 22);
		  this.label163.Name = "label163";
		  this.label163.Size = new System.Drawing.Size(150, 17);
		  this.label163.TabIndex = 130;
		  this.label163.Text = "Task Parameter Name";
		  this.toolTip1.SetToolTip(this.label163, resources.GetString("label163.ToolTip"));
		  // 
		  // txActionWritebackStatusReponseParam
		  // 
		  this.txActionWritebackStatusReponseParam.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		  this.txActionWritebackStatusReponseParam.Location = new System.Drawing.Point(12, 42);
		  this.txActionWritebackStatusReponseParam.Name = "txActionWritebackStatusReponseParam";
		  this.txActionWritebackStatusReponseParam.Size = new System.Drawing.Size(241, 22);
		  this.txActionWritebackStatusReponseParam.TabIndex = 122;
		  this.txActionWritebackStatusReponseParam.TextChanged += new System.EventHandler(this.txActionWritebackStatusReponseParam_TextChanged);
		  // 
		  // label22
		  // 
		  this.label22.AccessibleDescription = "FileStatus";
		  this.label22.AutoSize = true;
		  this.label22.Location = new System.Drawing.Point(12, 69);
		  this.label22.Name = "label22";
		  this.label22.Size = new System.Drawing.Size(74, 17);
		  this.label22.TabIndex = 110;
		  this.label22.Text = "Status File";
		  this.toolTip1.SetToolTip(this.label22, resources.GetString("label22.ToolTip"));
		  // 
		  // btActionWritebackFileStatusLookup
		  // 
		  this.btActionWritebackFileStatusLookup.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
		  this.btActionWritebackFileStatusLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		  this.btActionWritebackFileStatusLookup.Location = new System.Drawing.Point(308, 89);
		  this.btActionWritebackFileStatusLookup.Name = "btActionWritebackFileStatusLookup";
		  this.btActionWritebackFileStatusLookup.Size = new System.Drawing.Size(37, 25);
		  this.btActionWritebackFileStatusLookup.TabIndex = 111;
		  this.btActionWritebackFileStatusLookup.Text = "...";
		  this.btActionWritebackFileStatusLookup.UseVisualStyleBackColor = true;
		  this.btActionWritebackFileStatusLookup.Click += new System.EventHandler(this.btActionWritebackFileStatusLookup_Click);
		  // 
		  // btActionWritebackFileStatusLookup2
		  // 
		  this.btActionWritebackFileStatusLookup2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
		  this.btActionWritebackFileStatusLookup2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		  this.btActionWritebackFileStatusLookup2.Location = new System.Drawing.Point(263, 89);
		  this.btActionWritebackFileStatusLookup2.Name = "btActionWritebackFileStatusLookup2";
		  this.btActionWritebackFileStatusLookup2.Size = new System.Drawing.Size(37, 25);
		  this.btActionWritebackFileStatusLookup2.TabIndex = 112;
		  this.btActionWritebackFileStatusLookup2.Text = "...";
		  this.btActionWritebackFileStatusLookup2.UseVisualStyleBackColor = true;
		  this.btActionWritebackFileStatusLookup2.Click += new System.EventHandler(this.btActionWritebackFileStatusLookup2_Click);
		  // 
		  // btActionWritebackOptions
		  // 
		  this.btActionWritebackOptions.AccessibleDescription = "Options";
		  this.btActionWritebackOptions.AccessibleName = "";
		  this.btActionWritebackOptions.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
		  this.btActionWritebackOptions.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		  this.btActionWritebackOptions.Location = new System.Drawing.Point(254, 242);
		  this.btActionWritebackOptions.Name = "btActionWritebackOptions";
		  this.btActionWritebackOptions.Size = new System.Drawing.Size(125, 26);
		  this.btActionWritebackOptions.TabIndex = 128;
		  this.btActionWritebackOptions.Text = "Options";
		  this.toolTip1.SetToolTip(this.btActionWritebackOptions, "Writebacks may have additional custom options which can be set here.");
		  this.btActionWritebackOptions.UseVisualStyleBackColor = true;
		  this.btActionWritebackOptions.Click += new System.EventHandler(this.btActionWritebackOptions_Click);
		  // 
		  // gpActionWritebackSource
		  // 
		  this.gpActionWritebackSource.AccessibleDescription = "Source";
		  this.gpActionWritebackSource.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
		  this.gpActionWritebackSource.Controls.Add(this.grActionWritebackSourceCSVFile);
		  this.gpActionWritebackSource.Controls.Add(this.grActionWritebackSourceJsonFile);
		  this.gpActionWritebackSource.Controls.Add(this.label148);
		  this.gpActionWritebackSource.Controls.Add(this.cbActionWritebackSource);
		  this.gpActionWritebackSource.Controls.Add(this.grActionWritebackSourceSQL);
		  this.gpActionWritebackSource.Controls.Add(this.grActionWritebackSourceQuery);
		  this.gpActionWritebackSource.Controls.Add(this.grActionWritebackSourceExcel);
		  this.gpActionWritebackSource.Controls.Add(this.grActionWritebackSourceJsonTaskParam);
		  this.gpActionWritebackSource.Location = new System.Drawing.Point(390, 3);
		  this.gpActionWritebackSource.Name = "gpActionWritebackSource";
		  this.gpActionWritebackSource.Size = new System.Drawing.Size(547, 442);
		  this.gpActionWritebackSource.TabIndex = 118;
		  this.gpActionWritebackSource.TabStop = false;
		  this.gpActionWritebackSource.Text = "Source";
		  // 
		  // grActionWritebackSourceCSVFile
		  // 
		  this.grActionWritebackSourceCSVFile.AccessibleDescription = "DataCsvFile";
		  this.grActionWritebackSourceCSVFile.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		  this.grActionWritebackSourceCSVFile.Controls.Add(this.label191);
		  this.grActionWritebackSourceCSVFile.Controls.Add(this.cbActionWritebackCsvEncoding);
		  this.grActionWritebackSourceCSVFile.Controls.Add(this.label146);
		  this.grActionWritebackSourceCSVFile.Controls.Add(this.txActionWritebackFile);
		  this.grActionWritebackSourceCSVFile.Controls.Add(this.ckActionWritebackHasHeader);
		  this.grActionWritebackSourceCSVFile.Controls.Add(this.btActionWritebackLookup2);
		  this.grActionWritebackSourceCSVFile.Controls.Add(this.btActionWritebackLookup);
		  this.grActionWritebackSourceCSVFile.Controls.Add(this.ckActionWritebackFixedWidth);
		  this.grActionWritebackSourceCSVFile.Controls.Add(this.label50);
		  this.grActionWritebackSourceCSVFile.Controls.Add(this.cbActionWritebackDelimiter);
		  this.grActionWritebackSourceCSVFile.Controls.Add(this.label51);
		  this.grActionWritebackSourceCSVFile.Controls.Add(this.cbActionWritebackComments);
		  this.grActionWritebackSourceCSVFile.Location = new System.Drawing.Point(50, 15);
		  this.grActionWritebackSourceCSVFile.Name = "grActionWritebackSourceCSVFile";
		  this.grActionWritebackSourceCSVFile.Size = new System.Drawing.Size(526, 245);
		  this.grActionWritebackSourceCSVFile.TabIndex = 157;
		  this.grActionWritebackSourceCSVFile.TabStop = false;
		  this.grActionWritebackSourceCSVFile.Text = "CSV File";
		  // 
		  // label191
		  // 
		  this.label191.AccessibleDescription = "DataEncoding";
		  this.label191.Anchor = System.Windows.Forms.AnchorStyles.Left;
		  this.label191.AutoSize = true;
		  this.label191.Location = new System.Drawing.Point(145, 164);
		  this.label191.Name = "label191";
		  this.label191.Size = new System.Drawing.Size(67, 17);
		  this.label191.TabIndex = 155;
		  this.label191.Text = "Encoding";
		  this.toolTip1.SetToolTip(this.label191, resources.GetString("label191.ToolTip"));
		  // 
		  // cbActionWritebackCsvEncoding
		  // 
		  this.cbActionWritebackCsvEncoding.Anchor = System.Windows.Forms.AnchorStyles.Left;
		  this.cbActionWritebackCsvEncoding.FormattingEnabled = true;
		  this.cbActionWritebackCsvEncoding.Items.AddRange(new object[] {
            "",
            "ANSI",
            "Unicode",
            "UTF7",
            "UTF8",
            "UTF16",
            "UTF32",
            "Shift-JIS",
            "BigEndianUnicode",
            "BOM",
            "Code Page No. e.g. 932",
            "iso code e.g. iso-2022-jp"});
		  this.cbActionWritebackCsvEncoding.Location = new System.Drawing.Point(145, 186);
		  this.cbActionWritebackCsvEncoding.Name = "cbActionWritebackCsvEncoding";
		  this.cbActionWritebackCsvEncoding.Size = new System.Drawing.Size(114, 24);
		  this.cbActionWritebackCsvEncoding.TabIndex = 156;
		  this.cbActionWritebackCsvEncoding.SelectedIndexChanged += new System.EventHandler(this.cbActionWritebackCsvEncoding_SelectedIndexChanged);
		  this.cbActionWritebackCsvEncoding.TextChanged += new System.EventHandler(this.cbActionWritebackCsvEncoding_TextChanged);
		  // 
		  // label146
		  // 
		  this.label146.AccessibleDescription = "FileName";
		  this.label146.AutoSize = true;
		  this.label146.Location = new System.Drawing.Point(20, 36);
		  this.label146.Name = "label146";
		  this.label146.Size = new System.Drawing.Size(65, 17);
		  this.label146.TabIndex = 154;
		  this.label146.Text = "Filename";
		  this.toolTip1.SetToolTip(this.label146, resources.GetString("label146.ToolTip"));
		  // 
		  // txActionWritebackFile
		  // 
		  this.txActionWritebackFile.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		  this.txActionWritebackFile.Location = new System.Drawing.Point(20, 56);
		  this.txActionWritebackFile.Name = "txActionWritebackFile";
		  this.txActionWritebackFile.Size = new System.Drawing.Size(397, 22);
		  this.txActionWritebackFile.TabIndex = 101;
		  this.toolTip1.SetToolTip(this.txActionWritebackFile, resources.GetString("txActionWritebackFile.ToolTip"));
		  this.txActionWritebackFile.TextChanged += new System.EventHandler(this.txActionWritebackFile_TextChanged);
		  // 
		  // ckActionWritebackHasHeader
		  // 
		  this.ckActionWritebackHasHeader.AccessibleDescription = "HeaderRow";
		  this.ckActionWritebackHasHeader.AutoSize = true;
		  this.ckActionWritebackHasHeader.Location = new System.Drawing.Point(20, 98);
		  this.ckActionWritebackHasHeader.Name = "ckActionWritebackHasHeader";
		  this.ckActionWritebackHasHeader.Size = new System.Drawing.Size(108, 21);
		  this.ckActionWritebackHasHeader.TabIndex = 105;
		  this.ckActionWritebackHasHeader.Text = "Header Row";
		  this.toolTip1.SetToolTip(this.ckActionWritebackHasHeader, "Does the CSV file have a Header Row at the start\r\n");
		  this.ckActionWritebackHasHeader.UseVisualStyleBackColor = true;
		  this.ckActionWritebackHasHeader.CheckedChanged += new System.EventHandler(this.ckActionWritebackHasHeader_CheckedChanged);
		  // 
		  // btActionWritebackLookup2
		  // 
		  this.btActionWritebackLookup2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
		  this.btActionWritebackLookup2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		  this.btActionWritebackLookup2.Location = new System.Drawing.Point(426, 56);
		  this.btActionWritebackLookup2.Name = "btActionWritebackLookup2";
		  this.btActionWritebackLookup2.Size = new System.Drawing.Size(37, 25);
		  this.btActionWritebackLookup2.TabIndex = 113;
		  this.btActionWritebackLookup2.Text = "...";
		  this.btActionWritebackLookup2.UseVisualStyleBackColor = true;
		  this.btActionWritebackLookup2.Click += new System.EventHandler(this.btActionWritebackLookup2_Click);
		  // 
		  // btActionWritebackLookup
		  // 
		  this.btActionWritebackLookup.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
		  this.btActionWritebackLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		  this.btActionWritebackLookup.Location = new System.Drawing.Point(469, 56);
		  this.btActionWritebackLookup.Name = "btActionWritebackLookup";
		  this.btActionWritebackLookup.Size = new System.Drawing.Size(37, 25);
		  this.btActionWritebackLookup.TabIndex = 103;
		  this.btActionWritebackLookup.Text = "...";
		  this.btActionWritebackLookup.UseVisualStyleBackColor = true;
		  this.btActionWritebackLookup.Click += new System.EventHandler(this.btActionWritebackLookup_Click);
		  // 
		  // ckActionWritebackFixedWidth
		  // 
		  this.ckActionWritebackFixedWidth.AccessibleDescription = "FixedWidth";
		  this.ckActionWritebackFixedWidth.AutoSize = true;
		  this.ckActionWritebackFixedWidth.Location = new System.Drawing.Point(20, 130);
		  this.ckActionWritebackFixedWidth.Name = "ckActionWritebackFixedWidth";
		  this.ckActionWritebackFixedWidth.Size = new System.Drawing.Size(103, 21);
		  this.ckActionWritebackFixedWidth.TabIndex = 153;
		  this.ckActionWritebackFixedWidth.Text = "Fixed Width";
		  this.toolTip1.SetToolTip(this.ckActionWritebackFixedWidth, resources.GetString("ckActionWritebackFixedWidth.ToolTip"));
		  this.ckActionWritebackFixedWidth.UseVisualStyleBackColor = true;
		  this.ckActionWritebackFixedWidth.CheckedChanged += new System.EventHandler(this.ckActionWritebackFixedWidth_CheckedChanged);
		  // 
		  // label50
		  // 
		  this.label50.AccessibleDescription = "FormatCSVDelimiter";
		  this.label50.AutoSize = true;
		  this.label50.Location = new System.Drawing.Point(20, 164);
		  this.label50.Name = "label50";
		  this.label50.Size = new System.Drawing.Size(94, 17);
		  this.label50.TabIndex = 114;
		  this.label50.Text = "CSV Delimiter";
		  this.toolTip1.SetToolTip(this.label50, resources.GetString("label50.ToolTip"));
		  // 
		  // cbActionWritebackDelimiter
		  // 
		  this.cbActionWritebackDelimiter.FormattingEnabled = true;
		  this.cbActionWritebackDelimiter.Items.AddRange(new object[] {
            "Comma",
            "Tab",
            "Space",
            ";",
            "Enter Char"});
		  this.cbActionWritebackDelimiter.Location = new System.Drawing.Point(20, 186);
		  this.cbActionWritebackDelimiter.Name = "cbActionWritebackDelimiter";
		  this.cbActionWritebackDelimiter.Size = new System.Drawing.Size(84, 24);
		  this.cbActionWritebackDelimiter.TabIndex = 115;
		  this.cbActionWritebackDelimiter.SelectedIndexChanged += new System.EventHandler(this.cbActionWritebackDelimiter_SelectedIndexChanged);
		  this.cbActionWritebackDelimiter.TextChanged += new System.EventHandler(this.cbActionWritebackDelimiter_TextChanged);
		  // 
		  // label51
		  // 
		  this.label51.AccessibleDescription = "Comments";
		  this.label51.AutoSize = true;
		  this.label51.Location = new System.Drawing.Point(292, 164);
		  this.label51.Name = "label51";
		  this.label51.Size = new System.Drawing.Size(74, 17);
		  this.label51.TabIndex = 116;
		  this.label51.Text = "Comments";
		  this.toolTip1.SetToolTip(this.label51, "When the CSV contains comments that begin with a certain character use this\r\n\r\ne" +
        ".g.\r\n\r\n#\r\n\r\n//\r\n\r\n/*\r\n");
		  // 
		  // cbActionWritebackComments
		  // 
		  this.cbActionWritebackComments.FormattingEnabled = true;
		  this.cbActionWritebackComments.Items.AddRange(new object[] {
            "",
            "#",
            "Enter Char"});
		  this.cbActionWritebackComments.Location = new System.Drawing.Point(292, 186);
		  this.cbActionWritebackComments.Name = "cbActionWritebackComments";
		  this.cbActionWritebackComments.Size = new System.Drawing.Size(108, 24);
		  this.cbActionWritebackComments.TabIndex = 117;
		  this.cbActionWritebackComments.SelectedIndexChanged += new System.EventHandler(this.cbActionWritebackComments_SelectedIndexChanged);
		  this.cbActionWritebackComments.TextChanged += new System.EventHandler(this.cbActionWritebackComments_TextChanged);
		  // 
		  // grActionWritebackSourceJsonFile
		  // 
		  this.grActionWritebackSourceJsonFile.Controls.Add(this.txActionWritebackJsonSelectFields);
		  this.grActionWritebackSourceJsonFile.Controls.Add(this.label169);
		  this.grActionWritebackSourceJsonFile.Controls.Add(this.txActionWritebackJsonExpandField);
		  this.grActionWritebackSourceJsonFile.Controls.Add(this.label162);
		  this.grActionWritebackSourceJsonFile.Controls.Add(this.label149);
		  this.grActionWritebackSourceJsonFile.Controls.Add(this.txActionWritebackJsonStartPosition);
		  this.grActionWritebackSourceJsonFile.Controls.Add(this.txActionWritebackJsonFile);
		  this.grActionWritebackSourceJsonFile.Controls.Add(this.btActionWritebackJsonFileLookup);
		  this.grActionWritebackSourceJsonFile.Controls.Add(this.btActionWritebackJsonFileLookup2);
		  this.grActionWritebackSourceJsonFile.Controls.Add(this.label150);
		  this.grActionWritebackSourceJsonFile.Location = new System.Drawing.Point(408, 15);
		  this.grActionWritebackSourceJsonFile.Name = "grActionWritebackSourceJsonFile";
		  this.grActionWritebackSourceJsonFile.Size = new System.Drawing.Size(520, 335);
		  this.grActionWritebackSourceJsonFile.TabIndex = 163;
		  this.grActionWritebackSourceJsonFile.TabStop = false;
		  this.grActionWritebackSourceJsonFile.Text = "JSON File";
		  // 
		  // txActionWritebackJsonSelectFields
		  // 
		  this.txActionWritebackJsonSelectFields.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		  this.txActionWritebackJsonSelectFields.Location = new System.Drawing.Point(30, 211);
		  this.txActionWritebackJsonSelectFields.Name = "txActionWritebackJsonSelectFields";
		  this.txActionWritebackJsonSelectFields.Size = new System.Drawing.Size(395, 22);
		  this.txActionWritebackJsonSelectFields.TabIndex = 169;
		  this.txActionWritebackJsonSelectFields.TextChanged += new System.EventHandler(this.txActionWritebackJsonSelectFields_TextChanged);
		  // 
		  // label169
		  // 
		  this.label169.AccessibleDescription = "FieldSelectionList";
		  this.label169.AutoSize = true;
		  this.label169.Location = new System.Drawing.Point(27, 188);
		  this.label169.Name = "label169";
		  this.label169.Size = new System.Drawing.Size(126, 17);
		  this.label169.TabIndex = 168;
		  this.label169.Text = "Field Selection List";
		  this.toolTip1.SetToolTip(this.label169, resources.GetString("label169.ToolTip"));
		  // 
		  // txActionWritebackJsonExpandField
		  // 
		  this.txActionWritebackJsonExpandField.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		  this.txActionWritebackJsonExpandField.Location = new System.Drawing.Point(28, 151);
		  this.txActionWritebackJsonExpandField.Name = "txActionWritebackJsonExpandField";
		  this.txActionWritebackJsonExpandField.Size = new System.Drawing.Size(395, 22);
		  this.txActionWritebackJsonExpandField.TabIndex = 163;
		  this.txActionWritebackJsonExpandField.TextChanged += new System.EventHandler(this.txActionWritebackJsonExpandField_TextChanged);
		  // 
		  // label162
		  // 
		  this.label162.AccessibleDescription = "JsonExpandFields";
		  this.label162.AutoSize = true;
		  this.label162.Location = new System.Drawing.Point(25, 128);
		  this.label162.Name = "label162";
		  this.label162.Size = new System.Drawing.Size(137, 17);
		  this.label162.TabIndex = 162;
		  this.label162.Text = "JSON Expand Fields";
		  this.toolTip1.SetToolTip(this.label162, resources.GetString("label162.ToolTip"));
		  // 
		  // label149
		  // 
		  this.label149.AccessibleDescription = "FileName";
		  this.label149.AutoSize = true;
		  this.label149.Location = new System.Drawing.Point(23, 26);
		  this.label149.Name = "label149";
		  this.label149.Size = new System.Drawing.Size(65, 17);
		  this.label149.TabIndex = 160;
		  this.label149.Text = "Filename";
		  this.toolTip1.SetToolTip(this.label149, resources.GetString("label149.ToolTip"));
		  // 
		  // txActionWritebackJsonStartPosition
		  // 
		  this.txActionWritebackJsonStartPosition.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		  this.txActionWritebackJsonStartPosition.Location = new System.Drawing.Point(28, 100);
		  this.txActionWritebackJsonStartPosition.Name = "txActionWritebackJsonStartPosition";
		  this.txActionWritebackJsonStartPosition.Size = new System.Drawing.Size(395, 22);
		  this.txActionWritebackJsonStartPosition.TabIndex = 161;
		  this.txActionWritebackJsonStartPosition.TextChanged += new System.EventHandler(this.txActionWritebackJsonStartPosition_TextChanged);
		  // 
		  // txActionWritebackJsonFile
		  // 
		  this.txActionWritebackJsonFile.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		  this.txActionWritebackJsonFile.Location = new System.Drawing.Point(26, 49);
		  this.txActionWritebackJsonFile.Name = "txActionWritebackJsonFile";
		  this.txActionWritebackJsonFile.Size = new System.Drawing.Size(397, 22);
		  this.txActionWritebackJsonFile.TabIndex = 155;
		  this.txActionWritebackJsonFile.TextChanged += new System.EventHandler(this.txActionWritebackJsonFile_TextChanged);
		  // 
		  // btActionWritebackJsonFileLookup
		  // 
		  this.btActionWritebackJsonFileLookup.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
		  this.btActionWritebackJsonFileLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		  this.btActionWritebackJsonFileLookup.Location = new System.Drawing.Point(429, 46);
		  this.btActionWritebackJsonFileLookup.Name = "btActionWritebackJsonFileLookup";
		  this.btActionWritebackJsonFileLookup.Size = new System.Drawing.Size(37, 25);
		  this.btActionWritebackJsonFileLookup.TabIndex = 157;
		  this.btActionWritebackJsonFileLookup.Text = "...";
		  this.btActionWritebackJsonFileLookup.UseVisualStyleBackColor = true;
		  this.btActionWritebackJsonFileLookup.Click += new System.EventHandler(this.btActionWritebackJsonFileLookup_Click);
		  // 
		  // btActionWritebackJsonFileLookup2
		  // 
		  this.btActionWritebackJsonFileLookup2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
		  this.btActionWritebackJsonFileLookup2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		  this.btActionWritebackJsonFileLookup2.Location = new System.Drawing.Point(472, 46);
		  this.btActionWritebackJsonFileLookup2.Name = "btActionWritebackJsonFileLookup2";
		  this.btActionWritebackJsonFileLookup2.Size = new System.Drawing.Size(37, 25);
		  this.btActionWritebackJsonFileLookup2.TabIndex = 156;
		  this.btActionWritebackJsonFileLookup2.Text = "...";
		  this.btActionWritebackJsonFileLookup2.UseVisualStyleBackColor = true;
		  this.btActionWritebackJsonFileLookup2.Click += new System.EventHandler(this.btActionWritebackJsonFileLookup2_Click);
		  // 
		  // label150
		  // 
		  this.label150.AccessibleDescription = "DataPositionStart";
		  this.label150.AutoSize = true;
		  this.label150.Location = new System.Drawing.Point(25, 77);
		  this.label150.Name = "label150";
		  this.label150.Size = new System.Drawing.Size(92, 17);
		  this.label150.TabIndex = 158;
		  this.label150.Text = "Start Position";
		  this.toolTip1.SetToolTip(this.label150, resources.GetString("label150.ToolTip"));
		  // 
		  // label148
		  // 
		  this.label148.AccessibleDescription = "Type";
		  this.label148.AutoSize = true;
		  this.label148.Location = new System.Drawing.Point(13, 22);
		  this.label148.Name = "label148";
		  this.label148.Size = new System.Drawing.Size(40, 17);
		  this.label148.TabIndex = 162;
		  this.label148.Text = "Type";
		  // 
		  // cbActionWritebackSource
		  // 
		  this.cbActionWritebackSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
		  this.cbActionWritebackSource.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		  this.cbActionWritebackSource.FormattingEnabled = true;
		  this.cbActionWritebackSource.Location = new System.Drawing.Point(13, 42);
		  this.cbActionWritebackSource.Name = "cbActionWritebackSource";
		  this.cbActionWritebackSource.Size = new System.Drawing.Size(298, 26);
		  this.cbActionWritebackSource.TabIndex = 161;
		  this.cbActionWritebackSource.SelectedIndexChanged += new System.EventHandler(this.cbActionWritebackSource_SelectedIndexChanged);
		  // 
		  // grActionWritebackSourceSQL
		  // 
		  this.grActionWritebackSourceSQL.AccessibleDescription = "SQL";
		  this.grActionWritebackSourceSQL.Controls.Add(this.btActionWritebackSourceSQLEdit);
		  this.grActionWritebackSourceSQL.Location = new System.Drawing.Point(350, 248);
		  this.grActionWritebackSourceSQL.Name = "grActionWritebackSourceSQL";
		  this.grActionWritebackSourceSQL.Size = new System.Drawing.Size(518, 139);
		  this.grActionWritebackSourceSQL.TabIndex = 160;
		  this.grActionWritebackSourceSQL.TabStop = false;
		  this.grActionWritebackSourceSQL.Text = "SQL";
		  // 
		  // btActionWritebackSourceSQLEdit
		  // 
		  this.btActionWritebackSourceSQLEdit.AccessibleDescription = "SQLAttributes";
		  this.btActionWritebackSourceSQLEdit.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
		  this.btActionWritebackSourceSQLEdit.Location = new System.Drawing.Point(31, 50);
		  this.btActionWritebackSourceSQLEdit.Name = "btActionWritebackSourceSQLEdit";
		  this.btActionWritebackSourceSQLEdit.Size = new System.Drawing.Size(245, 44);
		  this.btActionWritebackSourceSQLEdit.TabIndex = 155;
		  this.btActionWritebackSourceSQLEdit.Text = "SQL Attributes";
		  this.toolTip1.SetToolTip(this.btActionWritebackSourceSQLEdit, "Use SQL to generate the dataset that will be used for the Writeback.");
		  this.btActionWritebackSourceSQLEdit.UseVisualStyleBackColor = true;
		  this.btActionWritebackSourceSQLEdit.Click += new System.EventHandler(this.btActionWritebackSourceSQLEdit_Click);
		  // 
		  // grActionWritebackSourceQuery
		  // 
		  this.grActionWritebackSourceQuery.AccessibleDescription = "Query";
		  this.grActionWritebackSourceQuery.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		  this.grActionWritebackSourceQuery.Controls.Add(this.txActionWritebackQueryParams);
		  this.grActionWritebackSourceQuery.Controls.Add(this.btActionWritebackSourceQuery);
		  this.grActionWritebackSourceQuery.Controls.Add(this.label21);
		  this.grActionWritebackSourceQuery.Controls.Add(this.btActionWritebackQueryParamsLookup);
		  this.grActionWritebackSourceQuery.Location = new System.Drawing.Point(299, 57);
		  this.grActionWritebackSourceQuery.Name = "grActionWritebackSourceQuery";
		  this.grActionWritebackSourceQuery.Size = new System.Drawing.Size(523, 213);
		  this.grActionWritebackSourceQuery.TabIndex = 159;
		  this.grActionWritebackSourceQuery.TabStop = false;
		  this.grActionWritebackSourceQuery.Text = "Query";
		  // 
		  // txActionWritebackQueryParams
		  // 
		  this.txActionWritebackQueryParams.AcceptsReturn = true;
		  this.txActionWritebackQueryParams.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
		  this.txActionWritebackQueryParams.Location = new System.Drawing.Point(16, 94);
		  this.txActionWritebackQueryParams.Multiline = true;
		  this.txActionWritebackQueryParams.Name = "txActionWritebackQueryParams";
		  this.txActionWritebackQueryParams.ScrollBars = System.Windows.Forms.ScrollBars.Both;
		  this.txActionWritebackQueryParams.Size = new System.Drawing.Size(455, 112);
		  this.txActionWritebackQueryParams.TabIndex = 118;
		  this.txActionWritebackQueryParams.TextChanged += new System.EventHandler(this.txActionWritebackQueryParams_TextChanged);
		  // 
		  // btActionWritebackSourceQuery
		  // 
		  this.btActionWritebackSourceQuery.AccessibleDescription = "QueryEdit";
		  this.btActionWritebackSourceQuery.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
		  this.btActionWritebackSourceQuery.Location = new System.Drawing.Point(18, 21);
		  this.btActionWritebackSourceQuery.Name = "btActionWritebackSourceQuery";
		  this.btActionWritebackSourceQuery.Size = new System.Drawing.Size(173, 32);
		  this.btActionWritebackSourceQuery.TabIndex = 116;
		  this.btActionWritebackSourceQuery.Text = "&Edit Query";
		  this.toolTip1.SetToolTip(this.btActionWritebackSourceQuery, resources.GetString("btActionWritebackSourceQuery.ToolTip"));
		  this.btActionWritebackSourceQuery.UseVisualStyleBackColor = true;
		  this.btActionWritebackSourceQuery.Click += new System.EventHandler(this.btActionWritebackSourceQuery_Click);
		  // 
		  // label21
		  // 
		  this.label21.AccessibleDescription = "QueryParameters";
		  this.label21.AutoSize = true;
		  this.label21.Location = new System.Drawing.Point(13, 74);
		  this.label21.Name = "label21";
		  this.label21.Size = new System.Drawing.Size(124, 17);
		  this.label21.TabIndex = 119;
		  this.label21.Text = "Query Parameters";
		  this.toolTip1.SetToolTip(this.label21, resources.GetString("label21.ToolTip"));
		  // 
		  // btActionWritebackQueryParamsLookup
		  // 
		  this.btActionWritebackQueryParamsLookup.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
		  this.btActionWritebackQueryParamsLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		  this.btActionWritebackQueryParamsLookup.Location = new System.Drawing.Point(477, 92);
		  this.btActionWritebackQueryParamsLookup.Name = "btActionWritebackQueryParamsLookup";
		  this.btActionWritebackQueryParamsLookup.Size = new System.Drawing.Size(37, 25);
		  this.btActionWritebackQueryParamsLookup.TabIndex = 120;
		  this.btActionWritebackQueryParamsLookup.Text = "...";
		  this.btActionWritebackQueryParamsLookup.UseVisualStyleBackColor = true;
		  this.btActionWritebackQueryParamsLookup.Click += new System.EventHandler(this.btActionWritebackQueryParamsLookup_Click);
		  // 
		  // grActionWritebackSourceExcel
		  // 
		  this.grActionWritebackSourceExcel.AccessibleDescription = "Excel";
		  this.grActionWritebackSourceExcel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		  this.grActionWritebackSourceExcel.Controls.Add(this.label147);
		  this.grActionWritebackSourceExcel.Controls.Add(this.txActionWritebackFileExcel);
		  this.grActionWritebackSourceExcel.Controls.Add(this.btActionWritebackFileExcelLookup);
		  this.grActionWritebackSourceExcel.Controls.Add(this.btActionWritebackFileExcelLookup2);
		  this.grActionWritebackSourceExcel.Controls.Add(this.txActionWritebackFileExcelSheetName);
		  this.grActionWritebackSourceExcel.Controls.Add(this.label89);
		  this.grActionWritebackSourceExcel.Controls.Add(this.txActionWritebackFileExcelDriver);
		  this.grActionWritebackSourceExcel.Controls.Add(this.btActionWritebackFileExcelSheetNameLookup);
		  this.grActionWritebackSourceExcel.Controls.Add(this.label91);
		  this.grActionWritebackSourceExcel.Controls.Add(this.label90);
		  this.grActionWritebackSourceExcel.Controls.Add(this.ckActionWritebackFileExcelHeader);
		  this.grActionWritebackSourceExcel.Controls.Add(this.txActionWritebackFileExcelOffset);
		  this.grActionWritebackSourceExcel.Location = new System.Drawing.Point(180, 70);
		  this.grActionWritebackSourceExcel.Name = "grActionWritebackSourceExcel";
		  this.grActionWritebackSourceExcel.Size = new System.Drawing.Size(526, 264);
		  this.grActionWritebackSourceExcel.TabIndex = 158;
		  this.grActionWritebackSourceExcel.TabStop = false;
		  this.grActionWritebackSourceExcel.Text = "Excel";
		  // 
		  // label147
		  // 
		  this.label147.AccessibleDescription = "FileName";
		  this.label147.AutoSize = true;
		  this.label147.Location = new System.Drawing.Point(33, 27);
		  this.label147.Name = "label147";
		  this.label147.Size = new System.Drawing.Size(65, 17);
		  this.label147.TabIndex = 155;
		  this.label147.Text = "Filename";
		  // 
		  // txActionWritebackFileExcel
		  // 
		  this.txActionWritebackFileExcel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		  this.txActionWritebackFileExcel.Location = new System.Drawing.Point(33, 47);
		  this.txActionWritebackFileExcel.Name = "txActionWritebackFileExcel";
		  this.txActionWritebackFileExcel.Size = new System.Drawing.Size(398, 22);
		  this.txActionWritebackFileExcel.TabIndex = 122;
		  this.toolTip1.SetToolTip(this.txActionWritebackFileExcel, resources.GetString("txActionWritebackFileExcel.ToolTip"));
		  this.txActionWritebackFileExcel.TextChanged += new System.EventHandler(this.txActionWritebackFileExcel_TextChanged);
		  // 
		  // btActionWritebackFileExcelLookup
		  // 
		  this.btActionWritebackFileExcelLookup.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
		  this.btActionWritebackFileExcelLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		  this.btActionWritebackFileExcelLookup.Location = new System.Drawing.Point(438, 47);
		  this.btActionWritebackFileExcelLookup.Name = "btActionWritebackFileExcelLookup";
		  this.btActionWritebackFileExcelLookup.Size = new System.Drawing.Size(37, 25);
		  this.btActionWritebackFileExcelLookup.TabIndex = 124;
		  this.btActionWritebackFileExcelLookup.Text = "...";
		  this.btActionWritebackFileExcelLookup.UseVisualStyleBackColor = true;
		  this.btActionWritebackFileExcelLookup.Click += new System.EventHandler(this.btActionWritebackFileExcelLookup_Click);
		  // 
		  // btActionWritebackFileExcelLookup2
		  // 
		  this.btActionWritebackFileExcelLookup2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
		  this.btActionWritebackFileExcelLookup2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		  this.btActionWritebackFileExcelLookup2.Location = new System.Drawing.Point(483, 47);
		  this.btActionWritebackFileExcelLookup2.Name = "btActionWritebackFileExcelLookup2";
		  this.btActionWritebackFileExcelLookup2.Size = new System.Drawing.Size(37, 25);
		  this.btActionWritebackFileExcelLookup2.TabIndex = 123;
		  this.btActionWritebackFileExcelLookup2.Text = "...";
		  this.btActionWritebackFileExcelLookup2.UseVisualStyleBackColor = true;
		  this.btActionWritebackFileExcelLookup2.Click += new System.EventHandler(this.btActionWritebackFileExcelLookup2_Click);
		  // 
		  // txActionWritebackFileExcelSheetName
		  // 
		  this.txActionWritebackFileExcelSheetName.AccessibleDescription = "";
		  this.txActionWritebackFileExcelSheetName.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		  this.txActionWritebackFileExcelSheetName.Location = new System.Drawing.Point(33, 106);
		  this.txActionWritebackFileExcelSheetName.Name = "txActionWritebackFileExcelSheetName";
		  this.txActionWritebackFileExcelSheetName.Size = new System.Drawing.Size(398, 22);
		  this.txActionWritebackFileExcelSheetName.TabIndex = 145;
		  this.txActionWritebackFileExcelSheetName.TextChanged += new System.EventHandler(this.txActionWritebackFileExcelSheetName_TextChanged);
		  // 
		  // label89
		  // 
		  this.label89.AccessibleDescription = "SheetName";
		  this.label89.AutoSize = true;
		  this.label89.Location = new System.Drawing.Point(33, 86);
		  this.label89.Name = "label89";
		  this.label89.Size = new System.Drawing.Size(86, 17);
		  this.label89.TabIndex = 146;
		  this.label89.Text = "Sheet Name";
		  this.label89.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		  this.toolTip1.SetToolTip(this.label89, resources.GetString("label89.ToolTip"));
		  // 
		  // txActionWritebackFileExcelDriver
		  // 
		  this.txActionWritebackFileExcelDriver.AccessibleDescription = "";
		  this.txActionWritebackFileExcelDriver.Location = new System.Drawing.Point(190, 199);
		  this.txActionWritebackFileExcelDriver.Name = "txActionWritebackFileExcelDriver";
		  this.txActionWritebackFileExcelDriver.Size = new System.Drawing.Size(57, 22);
		  this.txActionWritebackFileExcelDriver.TabIndex = 152;
		  this.txActionWritebackFileExcelDriver.TextChanged += new System.EventHandler(this.txActionWritebackFileExcelDriver_TextChanged);
		  // 
		  // btActionWritebackFileExcelSheetNameLookup
		  // 
		  this.btActionWritebackFileExcelSheetNameLookup.AccessibleDescription = "";
		  this.btActionWritebackFileExcelSheetNameLookup.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		  this.btActionWritebackFileExcelSheetNameLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		  this.btActionWritebackFileExcelSheetNameLookup.Location = new System.Drawing.Point(438, 106);
		  this.btActionWritebackFileExcelSheetNameLookup.Name = "btActionWritebackFileExcelSheetNameLookup";
		  this.btActionWritebackFileExcelSheetNameLookup.Size = new System.Drawing.Size(37, 25);
		  this.btActionWritebackFileExcelSheetNameLookup.TabIndex = 147;
		  this.btActionWritebackFileExcelSheetNameLookup.Text = "...";
		  this.btActionWritebackFileExcelSheetNameLookup.UseVisualStyleBackColor = true;
		  this.btActionWritebackFileExcelSheetNameLookup.Click += new System.EventHandler(this.btActionWritebackFileExcelSheetNameLookup_Click);
		  // 
		  // label91
		  // 
		  this.label91.AccessibleDescription = "WritebackDriver";
		  this.label91.AutoSize = true;
		  this.label91.Location = new System.Drawing.Point(187, 179);
		  this.label91.Name = "label91";
		  this.label91.Size = new System.Drawing.Size(46, 17);
		  this.label91.TabIndex = 151;
		  this.label91.Text = "Driver";
		  this.label91.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		  this.toolTip1.SetToolTip(this.label91, resources.GetString("label91.ToolTip"));
		  // 
		  // label90
		  // 
		  this.label90.AccessibleDescription = "LocationOffset";
		  this.label90.AutoSize = true;
		  this.label90.Location = new System.Drawing.Point(33, 179);
		  this.label90.Name = "label90";
		  this.label90.Size = new System.Drawing.Size(46, 17);
		  this.label90.TabIndex = 148;
		  this.label90.Text = "Offset";
		  this.label90.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		  this.toolTip1.SetToolTip(this.label90, resources.GetString("label90.ToolTip"));
		  // 
		  // ckActionWritebackFileExcelHeader
		  // 
		  this.ckActionWritebackFileExcelHeader.AccessibleDescription = "HeaderRow";
		  this.ckActionWritebackFileExcelHeader.AutoSize = true;
		  this.ckActionWritebackFileExcelHeader.Location = new System.Drawing.Point(33, 150);
		  this.ckActionWritebackFileExcelHeader.Name = "ckActionWritebackFileExcelHeader";
		  this.ckActionWritebackFileExcelHeader.Size = new System.Drawing.Size(108, 21);
		  this.ckActionWritebackFileExcelHeader.TabIndex = 150;
		  this.ckActionWritebackFileExcelHeader.Text = "Header Row";
		  this.toolTip1.SetToolTip(this.ckActionWritebackFileExcelHeader, "Does the Excel worksheet have a Header Row on the first row\r\n");
		  this.ckActionWritebackFileExcelHeader.UseVisualStyleBackColor = true;
		  this.ckActionWritebackFileExcelHeader.CheckedChanged += new System.EventHandler(this.ckActionWritebackFileExcelHeader_CheckedChanged);
		  // 
		  // txActionWritebackFileExcelOffset
		  // 
		  this.txActionWritebackFileExcelOffset.AccessibleDescription = "";
		  this.txActionWritebackFileExcelOffset.Location = new System.Drawing.Point(33, 199);
		  this.txActionWritebackFileExcelOffset.Name = "txActionWritebackFileExcelOffset";
		  this.txActionWritebackFileExcelOffset.Size = new System.Drawing.Size(57, 22);
		  this.txActionWritebackFileExcelOffset.TabIndex = 149;
		  this.txActionWritebackFileExcelOffset.TextChanged += new System.EventHandler(this.txActionWritebackFileExcelOffset_TextChanged);
		  // 
		  // grActionWritebackSourceJsonTaskParam
		  // 
		  this.grActionWritebackSourceJsonTaskParam.Controls.Add(this.txActionWritebackJsonTaskParamSelectFields);
		  this.grActionWritebackSourceJsonTaskParam.Controls.Add(this.label170);
		  this.grActionWritebackSourceJsonTaskParam.Controls.Add(this.txActionWritebackJsonTaskParamExpandField);
		  this.grActionWritebackSourceJsonTaskParam.Controls.Add(this.label164);
		  this.grActionWritebackSourceJsonTaskParam.Controls.Add(this.cbActionWritebackJsonTaskParam);
		  this.grActionWritebackSourceJsonTaskParam.Controls.Add(this.txActionWritebackJsonTaskParamStartPosition);
		  this.grActionWritebackSourceJsonTaskParam.Controls.Add(this.label151);
		  this.grActionWritebackSourceJsonTaskParam.Controls.Add(this.label152);
		  this.grActionWritebackSourceJsonTaskParam.Location = new System.Drawing.Point(13, 79);
		  this.grActionWritebackSourceJsonTaskParam.Name = "grActionWritebackSourceJsonTaskParam";
		  this.grActionWritebackSourceJsonTaskParam.Size = new System.Drawing.Size(520, 330);
		  this.grActionWritebackSourceJsonTaskParam.TabIndex = 164;
		  this.grActionWritebackSourceJsonTaskParam.TabStop = false;
		}
	}
}
