/*
 * Sets position, size, anchoring, labels, tooltips and change handlers for the ScheduleTask form's
 * writeback JSON, delete-option, command-line, folder-copy and email controls, and nests child
 * controls inside their tab pages and group boxes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection.Emit;
using System.Resources;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Xml.Serialization;
using galrarix.Windows;

using galrarix.Windows.Library;
using galrarix.Windows.Scheduler;
using galrarix.Eval;
using galrarix.Engine;
using galrarix.Types;
using galrarix.Library;
using System.Net.Http;
using galrarix.DataProvider;
using System.Net.Http.Headers;
using System.Linq.Expressions;

namespace galrarix.Windows.Scheduler
{
    public partial class ScheduleTask : Form
    {
        /// <summary>
        /// Tooltips not written inline are looked up by key in ScheduleTask's resources through the
        /// ComponentResourceManager that is created first.
        /// </summary>
        private void InitializeComponentPart7() 
        {
             System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScheduleTask));
            this.grActionWritebackSourceJsonTaskParam.Text = "JSON";
            this.txActionWritebackJsonTaskParamSelectFields.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.txActionWritebackJsonTaskParamSelectFields.Location = new System.Drawing.Point(24, 216);
            this.txActionWritebackJsonTaskParamSelectFields.Name = "txActionWritebackJsonTaskParamSelectFields";
            this.txActionWritebackJsonTaskParamSelectFields.Size = new System.Drawing.Size(395, 22);
            this.txActionWritebackJsonTaskParamSelectFields.TabIndex = 175;
            this.txActionWritebackJsonTaskParamSelectFields.TextChanged += new System.EventHandler(this.txActionWritebackJsonTaskParamSelectFields_TextChanged);
            // 
            // label170
            // 
            this.label170.AccessibleDescription = "FieldSelectionList";
            this.label170.AutoSize = true;
            this.label170.Location = new System.Drawing.Point(24, 193);
            this.label170.Name = "label170";
            this.label170.Size = new System.Drawing.Size(126, 17);
            this.label170.TabIndex = 174;
            this.label170.Text = "Field Selection List";
            this.toolTip1.SetToolTip(this.label170, ((string)(resources.GetObject("label170.ToolTip"))));
            // 
            // txActionWritebackJsonTaskParamExpandField
            // 
            this.txActionWritebackJsonTaskParamExpandField.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.txActionWritebackJsonTaskParamExpandField.Location = new System.Drawing.Point(24, 148);
            this.txActionWritebackJsonTaskParamExpandField.Name = "txActionWritebackJsonTaskParamExpandField";
            this.txActionWritebackJsonTaskParamExpandField.Size = new System.Drawing.Size(395, 22);
            this.txActionWritebackJsonTaskParamExpandField.TabIndex = 165;
            this.txActionWritebackJsonTaskParamExpandField.TextChanged += new System.EventHandler(this.txActionWritebackJsonTaskParamExpandField_TextChanged);
            // 
            // label164
            // 
            this.label164.AccessibleDescription = "JsonExpandFields";
            this.label164.AutoSize = true;
            this.label164.Location = new System.Drawing.Point(24, 125);
            this.label164.Name = "label164";
            this.label164.Size = new System.Drawing.Size(137, 17);
            this.label164.TabIndex = 164;
            this.label164.Text = "JSON Expand Fields";
            this.toolTip1.SetToolTip(this.label164, ((string)(resources.GetObject("label164.ToolTip"))));
            // 
            // cbActionWritebackJsonTaskParam
            // 
            this.cbActionWritebackJsonTaskParam.FormattingEnabled = true;
            this.cbActionWritebackJsonTaskParam.Location = new System.Drawing.Point(24, 46);
            this.cbActionWritebackJsonTaskParam.Name = "cbActionWritebackJsonTaskParam";
            this.cbActionWritebackJsonTaskParam.Size = new System.Drawing.Size(312, 24);
            this.cbActionWritebackJsonTaskParam.TabIndex = 162;
            this.cbActionWritebackJsonTaskParam.SelectedIndexChanged += new System.EventHandler(this.cbActionWritebackJsonTaskParam_SelectedIndexChanged);
            this.cbActionWritebackJsonTaskParam.TextChanged += new System.EventHandler(this.cbActionWritebackJsonTaskParam_TextChanged);
            // 
            // txActionWritebackJsonTaskParamStartPosition
            // 
            this.txActionWritebackJsonTaskParamStartPosition.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.txActionWritebackJsonTaskParamStartPosition.Location = new System.Drawing.Point(24, 97);
            this.txActionWritebackJsonTaskParamStartPosition.Name = "txActionWritebackJsonTaskParamStartPosition";
            this.txActionWritebackJsonTaskParamStartPosition.Size = new System.Drawing.Size(395, 22);
            this.txActionWritebackJsonTaskParamStartPosition.TabIndex = 161;
            this.txActionWritebackJsonTaskParamStartPosition.TextChanged += new System.EventHandler(this.txActionWritebackJsonTaskParamStartPosition_TextChanged);
            // 
            // label151
            // 
            this.label151.AccessibleDescription = "TaskParameterName";
            this.label151.AutoSize = true;
            this.label151.Location = new System.Drawing.Point(24, 26);
            this.label151.Name = "label151";
            this.label151.Size = new System.Drawing.Size(150, 17);
            this.label151.TabIndex = 160;
            this.label151.Text = "Task Parameter Name";
            this.toolTip1.SetToolTip(this.label151, ((string)(resources.GetObject("label151.ToolTip"))));
            // 
            // label152
            // 
            this.label152.AccessibleDescription = "DataPositionStart";
            this.label152.AutoSize = true;
            this.label152.Location = new System.Drawing.Point(24, 74);
            this.label152.Name = "label152";
            this.label152.Size = new System.Drawing.Size(92, 17);
            this.label152.TabIndex = 158;
            this.label152.Text = "Start Position";
            this.toolTip1.SetToolTip(this.label152, ((string)(resources.GetObject("label152.ToolTip"))));
            // 
            // ckActionWritebackDelete
            // 
            this.ckActionWritebackDelete.AccessibleDescription = "Delete";
            this.ckActionWritebackDelete.AutoSize = true;
            this.ckActionWritebackDelete.Location = new System.Drawing.Point(16, 139);
            this.ckActionWritebackDelete.Name = "ckActionWritebackDelete";
            this.ckActionWritebackDelete.Size = new System.Drawing.Size(71, 21);
            this.ckActionWritebackDelete.TabIndex = 126;
            this.ckActionWritebackDelete.Text = "Delete";
            this.toolTip1.SetToolTip(this.ckActionWritebackDelete, "Delete records");
            this.ckActionWritebackDelete.UseVisualStyleBackColor = true;
            this.ckActionWritebackDelete.CheckedChanged += new System.EventHandler(this.ckActionWritebackDelete_CheckedChanged);
            // 
            // gpActionWritebackDelete
            // 
            this.gpActionWritebackDelete.AccessibleDescription = "";
            this.gpActionWritebackDelete.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.gpActionWritebackDelete.Controls.Add(this.opActionWritebackDeleteDefault);
            this.gpActionWritebackDelete.Controls.Add(this.opActionWritebackDeleteUnique);
            this.gpActionWritebackDelete.Controls.Add(this.opActionWritebackDeleteIdentity);
            this.gpActionWritebackDelete.Location = new System.Drawing.Point(16, 140);
            this.gpActionWritebackDelete.Margin = new System.Windows.Forms.Padding(2);
            this.gpActionWritebackDelete.Name = "gpActionWritebackDelete";
            this.gpActionWritebackDelete.Padding = new System.Windows.Forms.Padding(2);
            this.gpActionWritebackDelete.Size = new System.Drawing.Size(363, 93);
            this.gpActionWritebackDelete.TabIndex = 125;
            this.gpActionWritebackDelete.TabStop = false;
            // 
            // opActionWritebackDeleteDefault
            // 
            this.opActionWritebackDeleteDefault.AccessibleDescription = "WritebackDeleteBasedAllRecordFields";
            this.opActionWritebackDeleteDefault.AutoSize = true;
            this.opActionWritebackDeleteDefault.Checked = true;
            this.opActionWritebackDeleteDefault.Location = new System.Drawing.Point(22, 22);
            this.opActionWritebackDeleteDefault.Name = "opActionWritebackDeleteDefault";
            this.opActionWritebackDeleteDefault.Size = new System.Drawing.Size(247, 21);
            this.opActionWritebackDeleteDefault.TabIndex = 124;
            this.opActionWritebackDeleteDefault.TabStop = true;
            this.opActionWritebackDeleteDefault.Text = "Delete Based On All Record Fields";
            this.toolTip1.SetToolTip(this.opActionWritebackDeleteDefault, "Delete records based on all the fields.");
            this.opActionWritebackDeleteDefault.UseVisualStyleBackColor = true;
            this.opActionWritebackDeleteDefault.CheckedChanged += new System.EventHandler(this.opActionWritebackDeleteDefault_CheckedChanged);
            // 
            // opActionWritebackDeleteUnique
            // 
            this.opActionWritebackDeleteUnique.AccessibleDescription = "WritebackDeleteBasedUniqueKeysOnly";
            this.opActionWritebackDeleteUnique.AutoSize = true;
            this.opActionWritebackDeleteUnique.Location = new System.Drawing.Point(22, 43);
            this.opActionWritebackDeleteUnique.Name = "opActionWritebackDeleteUnique";
            this.opActionWritebackDeleteUnique.Size = new System.Drawing.Size(231, 21);
            this.opActionWritebackDeleteUnique.TabIndex = 122;
            this.opActionWritebackDeleteUnique.Text = "Delete Based Unique Keys Only";
            this.toolTip1.SetToolTip(this.opActionWritebackDeleteUnique, "Just provide the unique primary keys when deleting the data.");
            this.opActionWritebackDeleteUnique.UseVisualStyleBackColor = true;
            this.opActionWritebackDeleteUnique.CheckedChanged += new System.EventHandler(this.opActionWritebackDeleteUnique_CheckedChanged);
            // 
            // opActionWritebackDeleteIdentity
            // 
            this.opActionWritebackDeleteIdentity.AccessibleDescription = "WritebackDeleteBasedIdentiyOnly";
            this.opActionWritebackDeleteIdentity.AutoSize = true;
            this.opActionWritebackDeleteIdentity.Location = new System.Drawing.Point(22, 64);
            this.opActionWritebackDeleteIdentity.Name = "opActionWritebackDeleteIdentity";
            this.opActionWritebackDeleteIdentity.Size = new System.Drawing.Size(246, 21);
            this.opActionWritebackDeleteIdentity.TabIndex = 123;
            this.opActionWritebackDeleteIdentity.Text = "Delete Based Record Identity Only";
            this.toolTip1.SetToolTip(this.opActionWritebackDeleteIdentity, "Delete records based on the unique database identity record number.");
            this.opActionWritebackDeleteIdentity.UseVisualStyleBackColor = true;
            this.opActionWritebackDeleteIdentity.CheckedChanged += new System.EventHandler(this.opActionWritebackDeleteIdentity_CheckedChanged);
            // 
            // btActionWritebackTableFieldsLookup
            // 
            this.btActionWritebackTableFieldsLookup.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btActionWritebackTableFieldsLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionWritebackTableFieldsLookup.Location = new System.Drawing.Point(342, 110);
            this.btActionWritebackTableFieldsLookup.Name = "btActionWritebackTableFieldsLookup";
            this.btActionWritebackTableFieldsLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionWritebackTableFieldsLookup.TabIndex = 119;
            this.btActionWritebackTableFieldsLookup.Text = "...";
            this.toolTip1.SetToolTip(this.btActionWritebackTableFieldsLookup, ((string)(resources.GetObject("btActionWritebackTableFieldsLookup.ToolTip"))));
            this.btActionWritebackTableFieldsLookup.UseVisualStyleBackColor = true;
            this.btActionWritebackTableFieldsLookup.Click += new System.EventHandler(this.btActionWritebackTableFieldsLookup_Click);
            // 
            // ckActionWritebackBreakOnFirst
            // 
            this.ckActionWritebackBreakOnFirst.AccessibleDescription = "WritebackBreakOnFirstRowError";
            this.ckActionWritebackBreakOnFirst.AutoSize = true;
            this.ckActionWritebackBreakOnFirst.Location = new System.Drawing.Point(16, 271);
            this.ckActionWritebackBreakOnFirst.Name = "ckActionWritebackBreakOnFirst";
            this.ckActionWritebackBreakOnFirst.Size = new System.Drawing.Size(188, 21);
            this.ckActionWritebackBreakOnFirst.TabIndex = 108;
            this.ckActionWritebackBreakOnFirst.Text = "Break On First Row Error";
            this.ckActionWritebackBreakOnFirst.UseVisualStyleBackColor = true;
            this.ckActionWritebackBreakOnFirst.CheckedChanged += new System.EventHandler(this.ckActionWritebackBreakOnFirst_CheckedChanged);
            // 
            // ckActionWritebackValidate
            // 
            this.ckActionWritebackValidate.AccessibleDescription = "DataValidate";
            this.ckActionWritebackValidate.AutoSize = true;
            this.ckActionWritebackValidate.Location = new System.Drawing.Point(16, 247);
            this.ckActionWritebackValidate.Name = "ckActionWritebackValidate";
            this.ckActionWritebackValidate.Size = new System.Drawing.Size(81, 21);
            this.ckActionWritebackValidate.TabIndex = 107;
            this.ckActionWritebackValidate.Text = "Validate";
            this.toolTip1.SetToolTip(this.ckActionWritebackValidate, "Validate without committing the data");
            this.ckActionWritebackValidate.UseVisualStyleBackColor = true;
            this.ckActionWritebackValidate.CheckedChanged += new System.EventHandler(this.ckActionWritebackValidate_CheckedChanged);
            // 
            // btActionWritebackTableCodeLookup
            // 
            this.btActionWritebackTableCodeLookup.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btActionWritebackTableCodeLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionWritebackTableCodeLookup.Location = new System.Drawing.Point(301, 110);
            this.btActionWritebackTableCodeLookup.Name = "btActionWritebackTableCodeLookup";
            this.btActionWritebackTableCodeLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionWritebackTableCodeLookup.TabIndex = 100;
            this.btActionWritebackTableCodeLookup.Text = "...";
            this.btActionWritebackTableCodeLookup.UseVisualStyleBackColor = true;
            this.btActionWritebackTableCodeLookup.Click += new System.EventHandler(this.btActionWritebackTableCodeLookup_Click);
            // 
            // label20
            // 
            this.label20.AccessibleDescription = "TableCode";
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(16, 91);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(81, 17);
            this.label20.TabIndex = 99;
            this.label20.Text = "Table Code";
            // 
            // btActionWritebackSuperFieldLookup
            // 
            this.btActionWritebackSuperFieldLookup.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btActionWritebackSuperFieldLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionWritebackSuperFieldLookup.Location = new System.Drawing.Point(301, 65);
            this.btActionWritebackSuperFieldLookup.Name = "btActionWritebackSuperFieldLookup";
            this.btActionWritebackSuperFieldLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionWritebackSuperFieldLookup.TabIndex = 97;
            this.btActionWritebackSuperFieldLookup.Text = "...";
            this.btActionWritebackSuperFieldLookup.UseVisualStyleBackColor = true;
            this.btActionWritebackSuperFieldLookup.Click += new System.EventHandler(this.btActionWritebackSuperFieldLookup_Click);
            // 
            // label18
            // 
            this.label18.AccessibleDescription = "ProductSuperField";
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(16, 48);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(120, 17);
            this.label18.TabIndex = 96;
            this.label18.Text = "Super Field Value";
            // 
            // btActionWritebackProductCodeLookup
            // 
            this.btActionWritebackProductCodeLookup.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btActionWritebackProductCodeLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionWritebackProductCodeLookup.Location = new System.Drawing.Point(301, 23);
            this.btActionWritebackProductCodeLookup.Name = "btActionWritebackProductCodeLookup";
            this.btActionWritebackProductCodeLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionWritebackProductCodeLookup.TabIndex = 94;
            this.btActionWritebackProductCodeLookup.Text = "...";
            this.btActionWritebackProductCodeLookup.UseVisualStyleBackColor = true;
            this.btActionWritebackProductCodeLookup.Click += new System.EventHandler(this.btActionWritebackProductCodeLookup_Click);
            // 
            // label13
            // 
            this.label13.AccessibleDescription = "ProductCode";
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(16, 5); ;
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(94, 17);
            this.label13.TabIndex = 93;
            this.label13.Text = "Product Code";
            // 
            // tabActionCommandLine
            // 
            this.tabActionCommandLine.AccessibleDescription = "WindowsCommandLine";
            this.tabActionCommandLine.AccessibleName = "";
            this.tabActionCommandLine.Controls.Add(this.label23);
            this.tabActionCommandLine.Controls.Add(this.txActionCommandLineTimeout);
            this.tabActionCommandLine.Controls.Add(this.btActionCommandLineStartInLookup);
            this.tabActionCommandLine.Controls.Add(this.lbActionCommandLineStartIn);
            this.tabActionCommandLine.Controls.Add(this.txActionCommandLineStartIn);
            this.tabActionCommandLine.Controls.Add(this.btActionCommandLineArgumentsLookup);
            this.tabActionCommandLine.Controls.Add(this.label19);
            this.tabActionCommandLine.Controls.Add(this.txActionCommandLineArguments);
            this.tabActionCommandLine.Controls.Add(this.btActionCommandLineProgramLookup);
            this.tabActionCommandLine.Controls.Add(this.lbActionCommandLineProgram);
            this.tabActionCommandLine.Controls.Add(this.txActionCommandLineProgram);
            this.tabActionCommandLine.Location = new System.Drawing.Point(4, 25);
            this.tabActionCommandLine.Name = "tabActionCommandLine";
            this.tabActionCommandLine.Size = new System.Drawing.Size(950, 448);
            this.tabActionCommandLine.TabIndex = 2;
            this.tabActionCommandLine.Text = "Command Line";
            this.tabActionCommandLine.UseVisualStyleBackColor = true;
            // 
            // label23
            // 
            this.label23.AccessibleDescription = "WaitSecondsTimeout";
            this.label23.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(27, 368);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(217, 17);
            this.label23.TabIndex = 99;
            this.label23.Text = "Seconds to wait before timing out";
            // 
            // txActionCommandLineTimeout
            // 
            this.txActionCommandLineTimeout.AccessibleDescription = "";
            this.txActionCommandLineTimeout.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.txActionCommandLineTimeout.Location = new System.Drawing.Point(27, 388);
            this.txActionCommandLineTimeout.MaxLength = 100;
            this.txActionCommandLineTimeout.Name = "txActionCommandLineTimeout";
            this.txActionCommandLineTimeout.Size = new System.Drawing.Size(122, 22);
            this.txActionCommandLineTimeout.TabIndex = 98;
            this.txActionCommandLineTimeout.TextChanged += new System.EventHandler(this.txActionCommandLineTimeout_TextChanged);
            // 
            // btActionCommandLineStartInLookup
            // 
            this.btActionCommandLineStartInLookup.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btActionCommandLineStartInLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionCommandLineStartInLookup.Location = new System.Drawing.Point(897, 95);
            this.btActionCommandLineStartInLookup.Name = "btActionCommandLineStartInLookup";
            this.btActionCommandLineStartInLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionCommandLineStartInLookup.TabIndex = 97;
            this.btActionCommandLineStartInLookup.Text = "...";
            this.btActionCommandLineStartInLookup.UseVisualStyleBackColor = true;
            this.btActionCommandLineStartInLookup.Click += new System.EventHandler(this.btActionCommandLineStartInLookup_Click);
            // 
            // lbActionCommandLineStartIn
            // 
            this.lbActionCommandLineStartIn.AccessibleDescription = "ProgramStartInFolder";
            this.lbActionCommandLineStartIn.AutoSize = true;
            this.lbActionCommandLineStartIn.Location = new System.Drawing.Point(27, 72);
            this.lbActionCommandLineStartIn.Name = "lbActionCommandLineStartIn";
            this.lbActionCommandLineStartIn.Size = new System.Drawing.Size(155, 17);
            this.lbActionCommandLineStartIn.TabIndex = 96;
            this.lbActionCommandLineStartIn.Text = "Start Program In Folder";
            this.toolTip1.SetToolTip(this.lbActionCommandLineStartIn, "The Folder the program starts in.  This is optional\r\ne.g.\r\n\r\n%userprofile%/Sched" +
        "uler/\r\nor\r\n%temp%/Scheduler/\r\n");
            // 
            // txActionCommandLineStartIn
            // 
            this.txActionCommandLineStartIn.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.txActionCommandLineStartIn.Location = new System.Drawing.Point(27, 95);
            this.txActionCommandLineStartIn.Name = "txActionCommandLineStartIn";
            this.txActionCommandLineStartIn.Size = new System.Drawing.Size(862, 22);
            this.txActionCommandLineStartIn.TabIndex = 95;
            this.txActionCommandLineStartIn.TextChanged += new System.EventHandler(this.txActionCommandLineStartIn_TextChanged);
            // 
            // btActionCommandLineArgumentsLookup
            // 
            this.btActionCommandLineArgumentsLookup.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btActionCommandLineArgumentsLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionCommandLineArgumentsLookup.Location = new System.Drawing.Point(897, 148);
            this.btActionCommandLineArgumentsLookup.Name = "btActionCommandLineArgumentsLookup";
            this.btActionCommandLineArgumentsLookup.Size = new System.Drawing.Size(37, 27);
            this.btActionCommandLineArgumentsLookup.TabIndex = 94;
            this.btActionCommandLineArgumentsLookup.Text = "...";
            this.btActionCommandLineArgumentsLookup.UseVisualStyleBackColor = true;
            this.btActionCommandLineArgumentsLookup.Click += new System.EventHandler(this.btActionCommandLineArgumentsLookup_Click);
            // 
            // label19
            // 
            this.label19.AccessibleDescription = "Arguments";
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(27, 128);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(76, 17);
            this.label19.TabIndex = 93;
            this.label19.Text = "Arguments";
            this.toolTip1.SetToolTip(this.label19, ((string)(resources.GetObject("label19.ToolTip"))));
            // 
            // txActionCommandLineArguments
            // 
            this.txActionCommandLineArguments.AcceptsReturn = true;
            this.txActionCommandLineArguments.AcceptsTab = true;
            this.txActionCommandLineArguments.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.txActionCommandLineArguments.Font = new System.Drawing.Font("Courier New", 9.75F);
            this.txActionCommandLineArguments.Location = new System.Drawing.Point(27, 148);
            this.txActionCommandLineArguments.Multiline = true;
            this.txActionCommandLineArguments.Name = "txActionCommandLineArguments";
            this.txActionCommandLineArguments.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txActionCommandLineArguments.Size = new System.Drawing.Size(862, 212);
            this.txActionCommandLineArguments.TabIndex = 92;
            this.txActionCommandLineArguments.TextChanged += new System.EventHandler(this.txActionCommandLineArguments_TextChanged);
            // 
            // btActionCommandLineProgramLookup
            // 
            this.btActionCommandLineProgramLookup.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btActionCommandLineProgramLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionCommandLineProgramLookup.Location = new System.Drawing.Point(898, 37);
            this.btActionCommandLineProgramLookup.Name = "btActionCommandLineProgramLookup";
            this.btActionCommandLineProgramLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionCommandLineProgramLookup.TabIndex = 66;
            this.btActionCommandLineProgramLookup.Text = "...";
            this.btActionCommandLineProgramLookup.UseVisualStyleBackColor = true;
            this.btActionCommandLineProgramLookup.Click += new System.EventHandler(this.btActionCommandLineProgramLookup_Click);
            // 
            // lbActionCommandLineProgram
            // 
            this.lbActionCommandLineProgram.AccessibleDescription = "ProgramOrScript";
            this.lbActionCommandLineProgram.AutoSize = true;
            this.lbActionCommandLineProgram.Location = new System.Drawing.Point(27, 15);
            this.lbActionCommandLineProgram.Name = "lbActionCommandLineProgram";
            this.lbActionCommandLineProgram.Size = new System.Drawing.Size(122, 17);
            this.lbActionCommandLineProgram.TabIndex = 65;
            this.lbActionCommandLineProgram.Text = "Program Or Script";
            this.toolTip1.SetToolTip(this.lbActionCommandLineProgram, ((string)(resources.GetObject("lbActionCommandLineProgram.ToolTip"))));
            // 
            // txActionCommandLineProgram
            // 
            this.txActionCommandLineProgram.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.txActionCommandLineProgram.Location = new System.Drawing.Point(27, 38);
            this.txActionCommandLineProgram.Name = "txActionCommandLineProgram";
            this.txActionCommandLineProgram.Size = new System.Drawing.Size(862, 22);
            this.txActionCommandLineProgram.TabIndex = 64;
            this.txActionCommandLineProgram.TextChanged += new System.EventHandler(this.txActionCommandLineProgram_TextChanged);
            // 
            // tabActionFolder
            // 
            this.tabActionFolder.AccessibleDescription = "Folder";
            this.tabActionFolder.Controls.Add(this.btActionFolderLookup2);
            this.tabActionFolder.Controls.Add(this.gpActionFolderTo);
            this.tabActionFolder.Controls.Add(this.btActionFolderLookup);
            this.tabActionFolder.Controls.Add(this.lbActionFolder);
            this.tabActionFolder.Controls.Add(this.txActionFolder);
            this.tabActionFolder.Location = new System.Drawing.Point(4, 25);
            this.tabActionFolder.Name = "tabActionFolder";
            this.tabActionFolder.Size = new System.Drawing.Size(950, 448);
            this.tabActionFolder.TabIndex = 6;
            this.tabActionFolder.Text = "Folder";
            this.tabActionFolder.UseVisualStyleBackColor = true;
            this.tabActionFolder.Click += new System.EventHandler(this.tabActionFolder_Click);
            // 
            // btActionFolderLookup2
            // 
            this.btActionFolderLookup2.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btActionFolderLookup2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionFolderLookup2.Location = new System.Drawing.Point(820, 48);
            this.btActionFolderLookup2.Name = "btActionFolderLookup2";
            this.btActionFolderLookup2.Size = new System.Drawing.Size(37, 25);
            this.btActionFolderLookup2.TabIndex = 71;
            this.btActionFolderLookup2.Text = "...";
            this.btActionFolderLookup2.UseVisualStyleBackColor = true;
            this.btActionFolderLookup2.Click += new System.EventHandler(this.btActionFolderLookup2_Click);
            // 
            // gpActionFolderTo
            // 
            this.gpActionFolderTo.AccessibleDescription = "DataCopyTo";
            this.gpActionFolderTo.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.gpActionFolderTo.Controls.Add(this.txActionFolderZipPwd);
            this.gpActionFolderTo.Controls.Add(this.lbActionFolderZipPwd);
            this.gpActionFolderTo.Controls.Add(this.btActionFolderToLookup2);
            this.gpActionFolderTo.Controls.Add(this.btActionFolderToLookup);
            this.gpActionFolderTo.Controls.Add(this.lbActionFolderTo);
            this.gpActionFolderTo.Controls.Add(this.txActionFolderTo);
            this.gpActionFolderTo.Location = new System.Drawing.Point(25, 92);
            this.gpActionFolderTo.Name = "gpActionFolderTo";
            this.gpActionFolderTo.Size = new System.Drawing.Size(892, 138);
            this.gpActionFolderTo.TabIndex = 67;
            this.gpActionFolderTo.TabStop = false;
            this.gpActionFolderTo.Text = "Copy To";
            this.gpActionFolderTo.Visible = false;
            // 
            // txActionFolderZipPwd
            // 
            this.txActionFolderZipPwd.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.txActionFolderZipPwd.Location = new System.Drawing.Point(112, 80);
            this.txActionFolderZipPwd.MaxLength = 100;
            this.txActionFolderZipPwd.Name = "txActionFolderZipPwd";
            this.txActionFolderZipPwd.PasswordChar = '*';
            this.txActionFolderZipPwd.Size = new System.Drawing.Size(221, 22);
            this.txActionFolderZipPwd.TabIndex = 108;
            this.toolTip1.SetToolTip(this.txActionFolderZipPwd, "A password can be used to protect the zipped files");
            this.txActionFolderZipPwd.UseSystemPasswordChar = true;
            this.txActionFolderZipPwd.TextChanged += new System.EventHandler(this.txActionFolderZipPwd_TextChanged);
            // 
            // lbActionFolderZipPwd
            // 
            this.lbActionFolderZipPwd.AccessibleDescription = "Password";
            this.lbActionFolderZipPwd.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)));
            this.lbActionFolderZipPwd.AutoSize = true;
            this.lbActionFolderZipPwd.Location = new System.Drawing.Point(17, 83);
            this.lbActionFolderZipPwd.Name = "lbActionFolderZipPwd";
            this.lbActionFolderZipPwd.Size = new System.Drawing.Size(69, 17);
            this.lbActionFolderZipPwd.TabIndex = 107;
            this.lbActionFolderZipPwd.Text = "Password";
            this.lbActionFolderZipPwd.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btActionFolderToLookup2
            // 
            this.btActionFolderToLookup2.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btActionFolderToLookup2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionFolderToLookup2.Location = new System.Drawing.Point(793, 52);
            this.btActionFolderToLookup2.Name = "btActionFolderToLookup2";
            this.btActionFolderToLookup2.Size = new System.Drawing.Size(37, 25);
            this.btActionFolderToLookup2.TabIndex = 72;
            this.btActionFolderToLookup2.Text = "...";
            this.btActionFolderToLookup2.UseVisualStyleBackColor = true;
            this.btActionFolderToLookup2.Click += new System.EventHandler(this.btActionFolderToLookup2_Click);
            // 
            // btActionFolderToLookup
            // 
            this.btActionFolderToLookup.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btActionFolderToLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionFolderToLookup.Location = new System.Drawing.Point(836, 52);
            this.btActionFolderToLookup.Name = "btActionFolderToLookup";
            this.btActionFolderToLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionFolderToLookup.TabIndex = 69;
            this.btActionFolderToLookup.Text = "...";
            this.btActionFolderToLookup.UseVisualStyleBackColor = true;
            this.btActionFolderToLookup.Click += new System.EventHandler(this.btActionFolderToLookup_Click);
            // 
            // lbActionFolderTo
            // 
            this.lbActionFolderTo.AccessibleDescription = "Folder";
            this.lbActionFolderTo.AutoSize = true;
            this.lbActionFolderTo.Location = new System.Drawing.Point(15, 28);
            this.lbActionFolderTo.Name = "lbActionFolderTo";
            this.lbActionFolderTo.Size = new System.Drawing.Size(48, 17);
            this.lbActionFolderTo.TabIndex = 68;
            this.lbActionFolderTo.Text = "Folder";
            // 
            // txActionFolderTo
            // 
            this.txActionFolderTo.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.txActionFolderTo.Location = new System.Drawing.Point(15, 52);
            this.txActionFolderTo.Name = "txActionFolderTo";
            this.txActionFolderTo.Size = new System.Drawing.Size(771, 22);
            this.txActionFolderTo.TabIndex = 67;
            this.toolTip1.SetToolTip(this.txActionFolderTo, ((string)(resources.GetObject("txActionFolderTo.ToolTip"))));
            this.txActionFolderTo.TextChanged += new System.EventHandler(this.txActionFolderTo_TextChanged);
            // 
            // btActionFolderLookup
            // 
            this.btActionFolderLookup.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btActionFolderLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionFolderLookup.Location = new System.Drawing.Point(863, 48);
            this.btActionFolderLookup.Name = "btActionFolderLookup";
            this.btActionFolderLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionFolderLookup.TabIndex = 63;
            this.btActionFolderLookup.Text = "...";
            this.btActionFolderLookup.UseVisualStyleBackColor = true;
            this.btActionFolderLookup.Click += new System.EventHandler(this.btActionFolderLookup_Click);
            // 
            // lbActionFolder
            // 
            this.lbActionFolder.AccessibleDescription = "Folder";
            this.lbActionFolder.AutoSize = true;
            this.lbActionFolder.Location = new System.Drawing.Point(25, 25);
            this.lbActionFolder.Name = "lbActionFolder";
            this.lbActionFolder.Size = new System.Drawing.Size(48, 17);
            this.lbActionFolder.TabIndex = 62;
            this.lbActionFolder.Text = "Folder";
            // 
            // txActionFolder
            // 
            this.txActionFolder.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.txActionFolder.Location = new System.Drawing.Point(25, 48);
            this.txActionFolder.Name = "txActionFolder";
            this.txActionFolder.Size = new System.Drawing.Size(786, 22);
            this.txActionFolder.TabIndex = 61;
            this.toolTip1.SetToolTip(this.txActionFolder, ((string)(resources.GetObject("txActionFolder.ToolTip"))));
            this.txActionFolder.TextChanged += new System.EventHandler(this.txActionFolder_TextChanged);
            // 
            // tabActionEmail
            // 
            this.tabActionEmail.AccessibleDescription = "Email";
            this.tabActionEmail.Controls.Add(this.btActionEmailMessageFileLookup);
            this.tabActionEmail.Controls.Add(this.txActionEmailAttachementPassword);
            this.tabActionEmail.Controls.Add(this.label35);
            this.tabActionEmail.Controls.Add(this.btActionEmailPriorityLookup);
            this.tabActionEmail.Controls.Add(this.txActionEmailPriority);
            this.tabActionEmail.Controls.Add(this.label34);
            this.tabActionEmail.Controls.Add(this.txActionEmailAttachments);
            this.tabActionEmail.Controls.Add(this.ckActionEmailIsAttachmentsZip);
            this.tabActionEmail.Controls.Add(this.txActionEmailMessage);
            this.tabActionEmail.Controls.Add(this.btActionEmailAttachmentsLookup);
            this.tabActionEmail.Controls.Add(this.label32);
            this.tabActionEmail.Controls.Add(this.groupBox2);
            this.tabActionEmail.Controls.Add(this.ckActionEmailIsHTML);
            this.tabActionEmail.Controls.Add(this.btActionEmailMessageLookup);
            this.tabActionEmail.Controls.Add(this.label28);
            this.tabActionEmail.Controls.Add(this.btActionEmailSubjectLookup);
            this.tabActionEmail.Controls.Add(this.label27);
            this.tabActionEmail.Controls.Add(this.txActionEmailSubject);
            this.tabActionEmail.Controls.Add(this.btActionEmailCCLookup);
            this.tabActionEmail.Controls.Add(this.label26);
            this.tabActionEmail.Controls.Add(this.txActionEmailCC);
            this.tabActionEmail.Controls.Add(this.btActionEmailFromLookup);
            this.tabActionEmail.Controls.Add(this.label25);
            this.tabActionEmail.Controls.Add(this.txActionEmailFrom);
            this.tabActionEmail.Controls.Add(this.btActionEmailToLookup);
            this.tabActionEmail.Controls.Add(this.label24);
            this.tabActionEmail.Controls.Add(this.txActionEmailTo);
            this.tabActionEmail.Location = new System.Drawing.Point(4, 25);
            this.tabActionEmail.Name = "tabActionEmail";
            this.tabActionEmail.Size = new System.Drawing.Size(950, 448);
            this.tabActionEmail.TabIndex = 10;
            this.tabActionEmail.Text = "Email";
            this.tabActionEmail.UseVisualStyleBackColor = true;
            // 
            // btActionEmailMessageFileLookup
            // 
            this.btActionEmailMessageFileLookup.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btActionEmailMessageFileLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionEmailMessageFileLookup.Location = new System.Drawing.Point(907, 137);
            this.btActionEmailMessageFileLookup.Name = "btActionEmailMessageFileLookup";
            this.btActionEmailMessageFileLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionEmailMessageFileLookup.TabIndex = 105;
            this.btActionEmailMessageFileLookup.Text = "...";
            this.toolTip1.SetToolTip(this.btActionEmailMessageFileLookup, ((string)(resources.GetObject("btActionEmailMessageFileLookup.ToolTip"))));
            this.btActionEmailMessageFileLookup.UseVisualStyleBackColor = true;
            this.btActionEmailMessageFileLookup.Click += new System.EventHandler(this.btActionEmailMessageFileLookup_Click);
            // 
            // txActionEmailAttachementPassword
            // 
            this.txActionEmailAttachementPassword.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.txActionEmailAttachementPassword.Location = new System.Drawing.Point(762, 335);
            this.txActionEmailAttachementPassword.MaxLength = 100;
            this.txActionEmailAttachementPassword.Name = "txActionEmailAttachementPassword";
            this.txActionEmailAttachementPassword.PasswordChar = '*';
            this.txActionEmailAttachementPassword.Size = new System.Drawing.Size(136, 22);
            this.txActionEmailAttachementPassword.TabIndex = 104;
            this.toolTip1.SetToolTip(this.txActionEmailAttachementPassword, "A password can be used to protect zipping attachments");
            this.txActionEmailAttachementPassword.UseSystemPasswordChar = true;
            this.txActionEmailAttachementPassword.TextChanged += new System.EventHandler(this.txActionEmailAttachementPassword_TextChanged);
            // 
            // label35
            // 
            this.label35.AccessibleDescription = "Password";
            this.label35.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.label35.Location = new System.Drawing.Point(633, 340);
            this.label35.Name = "label35";
            this.label35.Size = new System.Drawing.Size(123, 17);
            this.label35.TabIndex = 103;
            this.label35.Text = "Password";
            this.label35.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btActionEmailPriorityLookup
            // 
            this.btActionEmailPriorityLookup.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btActionEmailPriorityLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionEmailPriorityLookup.Location = new System.Drawing.Point(907, 67);
            this.btActionEmailPriorityLookup.Name = "btActionEmailPriorityLookup";
            this.btActionEmailPriorityLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionEmailPriorityLookup.TabIndex = 102;
            this.btActionEmailPriorityLookup.Text = "...";
            this.btActionEmailPriorityLookup.UseVisualStyleBackColor = true;
            this.btActionEmailPriorityLookup.Click += new System.EventHandler(this.btActionEmailPriorityLookup_Click);
            // 
            // txActionEmailPriority
            // 
            this.txActionEmailPriority.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.txActionEmailPriority.Location = new System.Drawing.Point(762, 67);
            this.txActionEmailPriority.MaxLength = 100;
            this.txActionEmailPriority.Name = "txActionEmailPriority";
            this.txActionEmailPriority.Size = new System.Drawing.Size(136, 22);
            this.txActionEmailPriority.TabIndex = 101;
            this.toolTip1.SetToolTip(this.txActionEmailPriority, ((string)(resources.GetObject("txActionEmailPriority.ToolTip"))));
            this.txActionEmailPriority.TextChanged += new System.EventHandler(this.txActionEmailPriority_TextChanged);
            // 
            // label34
            // 
            this.label34.AccessibleDescription = "Priority";
            this.label34.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.label34.Location = new System.Drawing.Point(651, 70);
            this.label34.Name = "label34";
            this.label34.Size = new System.Drawing.Size(105, 17);
            this.label34.TabIndex = 98;
            this.label34.Text = "Priority";
            this.label34.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txActionEmailAttachments
            // 
            this.txActionEmailAttachments.AcceptsReturn = true;
            this.txActionEmailAttachments.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
            this.txActionEmailAttachments.Location = new System.Drawing.Point(453, 363);
            this.txActionEmailAttachments.Multiline = true;
            this.txActionEmailAttachments.Name = "txActionEmailAttachments";
            this.txActionEmailAttachments.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txActionEmailAttachments.Size = new System.Drawing.Size(444, 76);
            this.txActionEmailAttachments.TabIndex = 94;
            this.txActionEmailAttachments.TextChanged += new System.EventHandler(this.txActionEmailAttachments_TextChanged);
            // 
            // ckActionEmailIsAttachmentsZip
            // 
            this.ckActionEmailIsAttachmentsZip.AccessibleDescription = "";
            this.ckActionEmailIsAttachmentsZip.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.ckActionEmailIsAttachmentsZip.AutoSize = true;
            this.ckActionEmailIsAttachmentsZip.Location = new System.Drawing.Point(576, 336);
            this.ckActionEmailIsAttachmentsZip.Name = "ckActionEmailIsAttachmentsZip";
            this.ckActionEmailIsAttachmentsZip.Size = new System.Drawing.Size(51, 21);
            this.ckActionEmailIsAttachmentsZip.TabIndex = 97;
            this.ckActionEmailIsAttachmentsZip.Text = "ZIP";
            this.ckActionEmailIsAttachmentsZip.UseVisualStyleBackColor = true;
            this.ckActionEmailIsAttachmentsZip.CheckedChanged += new System.EventHandler(this.ckActionEmailIsAttachmentsZip_CheckedChanged);
            // 
            // txActionEmailMessage
            // 
            this.txActionEmailMessage.AcceptsReturn = true;
            this.txActionEmailMessage.AcceptsTab = true;
            this.txActionEmailMessage.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.txActionEmailMessage.Location = new System.Drawing.Point(455, 93);
            this.txActionEmailMessage.Multiline = true;
            this.txActionEmailMessage.Name = "txActionEmailMessage";
            this.txActionEmailMessage.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txActionEmailMessage.Size = new System.Drawing.Size(442, 232);
            this.txActionEmailMessage.TabIndex = 89;
            this.txActionEmailMessage.TextChanged += new System.EventHandler(this.txActionEmailMessage_TextChanged);
            // 
            // btActionEmailAttachmentsLookup
            // 
            this.btActionEmailAttachmentsLookup.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btActionEmailAttachmentsLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionEmailAttachmentsLookup.Location = new System.Drawing.Point(907, 368);
            this.btActionEmailAttachmentsLookup.Name = "btActionEmailAttachmentsLookup";
            this.btActionEmailAttachmentsLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionEmailAttachmentsLookup.TabIndex = 96;
            this.btActionEmailAttachmentsLookup.Text = "...";
            this.btActionEmailAttachmentsLookup.UseVisualStyleBackColor = true;
            this.btActionEmailAttachmentsLookup.Click += new System.EventHandler(this.btActionEmailAttachmentsLookup_Click);
            // 
            // label32
            // 
            this.label32.AccessibleDescription = "FileAttachments";
            this.label32.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
            this.label32.AutoSize = true;
            this.label32.Location = new System.Drawing.Point(453, 338);
            this.label32.Name = "label32";
            this.label32.Size = new System.Drawing.Size(94, 17);
            this.label32.TabIndex = 95;
            this.label32.Text = "Attachements";
            this.toolTip1.SetToolTip(this.label32, ((string)(resources.GetObject("label32.ToolTip"))));
            // 
            // groupBox2
            // 
            this.groupBox2.AccessibleDescription = "Configuration";
            this.groupBox2.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)));
            this.groupBox2.Controls.Add(this.lbActionEmailTenantId);
            this.groupBox2.Controls.Add(this.txActionEmailTenantId);
            this.groupBox2.Controls.Add(this.opActionEmailModeMicrosoft);
            this.groupBox2.Controls.Add(this.opActionEmailModeSMTP);
            this.groupBox2.Controls.Add(this.lbActionEmailTimeout);
            this.groupBox2.Controls.Add(this.txActionEmailTimeout);
            this.groupBox2.Controls.Add(this.btActionEmailUserAuthentication);
            this.groupBox2.Controls.Add(this.cbActionEmailHost);
            this.groupBox2.Controls.Add(this.lbActionEmailPort);
            this.groupBox2.Controls.Add(this.txActionEmailPort);
            this.groupBox2.Controls.Add(this.lbActionEmailPassword);
            this.groupBox2.Controls.Add(this.txActionEmailPassword);
            this.groupBox2.Controls.Add(this.lbActionEmailUserName);
            this.groupBox2.Controls.Add(this.txActionEmailUserName);
            this.groupBox2.Controls.Add(this.lbActionEmailHost);
            this.groupBox2.Controls.Add(this.ckActionEmailUseSSL);
            this.groupBox2.Location = new System.Drawing.Point(22, 170);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(425, 269);
            this.groupBox2.TabIndex = 93;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Configuration";
            // 
            // lbActionEmailTenantId
            // 
            this.lbActionEmailTenantId.AccessibleDescription = "TenantId";
            this.lbActionEmailTenantId.AutoSize = true;
            this.lbActionEmailTenantId.Location = new System.Drawing.Point(16, 113);
            this.lbActionEmailTenantId.Name = "lbActionEmailTenantId";
            this.lbActionEmailTenantId.Size = new System.Drawing.Size(68, 17);
            this.lbActionEmailTenantId.TabIndex = 145;
            this.lbActionEmailTenantId.Text = "Tenant Id";
            this.toolTip1.SetToolTip(this.lbActionEmailTenantId, "Enter Tenant ID e.g. 00000000-0000-0000-0000-000000000000");
            // 
            // txActionEmailTenantId
            // 
            this.txActionEmailTenantId.Location = new System.Drawing.Point(16, 133);
            this.txActionEmailTenantId.MaxLength = 100;
            this.txActionEmailTenantId.Name = "txActionEmailTenantId";
            this.txActionEmailTenantId.Size = new System.Drawing.Size(202, 22);
            this.txActionEmailTenantId.TabIndex = 144;
            this.txActionEmailTenantId.TextChanged += new System.EventHandler(this.txActionEmailTenantId_TextChanged);
            // 
            // opActionEmailModeMicrosoft
            // 
            this.opActionEmailModeMicrosoft.AutoSize = true;
            this.opActionEmailModeMicrosoft.Location = new System.Drawing.Point(99, 21);
            this.opActionEmailModeMicrosoft.Name = "opActionEmailModeMicrosoft";
            this.opActionEmailModeMicrosoft.Size = new System.Drawing.Size(86, 21);
            this.opActionEmailModeMicrosoft.TabIndex = 143;
            this.opActionEmailModeMicrosoft.TabStop = true;
            this.opActionEmailModeMicrosoft.Text = "Microsoft";
            this.toolTip1.SetToolTip(this.opActionEmailModeMicrosoft, resources.GetString("opActionEmailModeMicrosoft.ToolTip"));
            this.opActionEmailModeMicrosoft.UseVisualStyleBackColor = true;
            this.opActionEmailModeMicrosoft.CheckedChanged += new System.EventHandler(this.opActionEmailModeMicrosoft_CheckedChanged);
            // 
            // opActionEmailModeSMTP
            // 
            this.opActionEmailModeSMTP.AutoSize = true;
            this.opActionEmailModeSMTP.Location = new System.Drawing.Point(16, 21);
            this.opActionEmailModeSMTP.Name = "opActionEmailModeSMTP";
            this.opActionEmailModeSMTP.Size = new System.Drawing.Size(67, 21);
            this.opActionEmailModeSMTP.TabIndex = 142;
            this.opActionEmailModeSMTP.TabStop = true;
            this.opActionEmailModeSMTP.Text = "SMTP";
            this.toolTip1.SetToolTip(this.opActionEmailModeSMTP, resources.GetString("opActionEmailModeSMTP.ToolTip"));
            this.opActionEmailModeSMTP.UseVisualStyleBackColor = true;
            this.opActionEmailModeSMTP.CheckedChanged += new System.EventHandler(this.opActionEmailModeSMTP_CheckedChanged);
            // 
            // lbActionEmailTimeout
            // 
            this.lbActionEmailTimeout.AccessibleDescription = "Timeout";
            this.lbActionEmailTimeout.AutoSize = true;
            this.lbActionEmailTimeout.Location = new System.Drawing.Point(236, 91);
            this.lbActionEmailTimeout.Name = "lbActionEmailTimeout";
            this.lbActionEmailTimeout.Size = new System.Drawing.Size(59, 17);
            this.lbActionEmailTimeout.TabIndex = 141;
            this.lbActionEmailTimeout.Text = "Timeout";
            // 
            // txActionEmailTimeout
            // 
            this.txActionEmailTimeout.Location = new System.Drawing.Point(236, 111);
            this.txActionEmailTimeout.MaxLength = 100;
            this.txActionEmailTimeout.Name = "txActionEmailTimeout";
            this.txActionEmailTimeout.Size = new System.Drawing.Size(74, 22);
            this.txActionEmailTimeout.TabIndex = 140;
            this.toolTip1.SetToolTip(this.txActionEmailTimeout, "The default timeout is 100 seconds\r\n\r\nIf the email returns timeout error try inc" +
        "reasing the timeout.");
            this.txActionEmailTimeout.TextChanged += new System.EventHandler(this.txActionEmailTimeout_TextChanged);
            // 
            // btActionEmailUserAuthentication
            // 
            this.btActionEmailUserAuthentication.AccessibleDescription = "SecurityAuthentication";
            this.btActionEmailUserAuthentication.Location = new System.Drawing.Point(238, 182);
            this.btActionEmailUserAuthentication.Name = "btActionEmailUserAuthentication";
            this.btActionEmailUserAuthentication.Size = new System.Drawing.Size(164, 27);
            this.btActionEmailUserAuthentication.TabIndex = 139;
            this.btActionEmailUserAuthentication.Text = "Authentication";
            this.toolTip1.SetToolTip(this.btActionEmailUserAuthentication, "Authentication details can reference a central shared list.\r\nThis is the best wa" +
        "y to manage and secure your connections details.\r\n\r\ne.g.\r\n\r\nAuthRef:MySharedN" +
        "ame\r\n");
            this.btActionEmailUserAuthentication.UseVisualStyleBackColor = true;
            this.btActionEmailUserAuthentication.Click += new System.EventHandler(this.btActionEmailUserAuthentication_Click);
            // 
            // cbActionEmailHost
            // 
            this.cbActionEmailHost.FormattingEnabled = true;
            this.cbActionEmailHost.Items.AddRange(new object[] {
            "auto",
            "mail.gmx.com",
            "smtp.gmail.com",
            "smtp.live.com",
            "smtp.office365.com",
            "smtp.mail.yahoo.com",
            "plus.smtp.mail.yahoo.com",
            "smtp.mail.yahoo.co.uk",
            "smtp.mail.yahoo.com.au",
            "smtp.att.yahoo.com",
            "smtp.mail.me.com",
            "smtp.o2.ie",
            "smtp.o2.co.uk",
            "mail.o2online.de",
            "smtp.aol.com",
            "smtp.ntlworld.com",
            "pop3.btconnect.com",
            "mail.btopenworld.com",
            "mail.btinternet.com",
            "smtp.orange.net",
            "smtp.wanadoo.co.uk",
            "securesmtp.t-online.de",
            "smtp.1and1.com",
            "smtp.1und1.de",
            "smtp.comcast.net",
            "outgoing.verizon.net",
            "smtp.zoho.com",
            "smtp.mail.com",
            "mail.gmx.com",
            "email-smtp.us-west-2.amazonaws.com"});
            this.cbActionEmailHost.Location = new System.Drawing.Point(16, 65);
            this.cbActionEmailHost.Name = "cbActionEmailHost";
            this.cbActionEmailHost.Size = new System.Drawing.Size(202, 24);
            this.cbActionEmailHost.TabIndex = 102;
            this.toolTip1.SetToolTip(this.cbActionEmailHost, ((string)(resources.GetObject("cbActionEmailHost.ToolTip"))));
            this.cbActionEmailHost.SelectedIndexChanged += new System.EventHandler(this.cbActionEmailHost_SelectedIndexChanged);
            this.cbActionEmailHost.TextChanged += new System.EventHandler(this.cbActionEmailHost_TextChanged);
            // 
            // lbActionEmailPort
            // 
            this.lbActionEmailPort.AccessibleDescription = "EmailPortNo";
            this.lbActionEmailPort.AutoSize = true;
            this.lbActionEmailPort.Location = new System.Drawing.Point(234, 45);
            this.lbActionEmailPort.Name = "lbActionEmailPort";
            this.lbActionEmailPort.Size = new System.Drawing.Size(126, 17);
            this.lbActionEmailPort.TabIndex = 101;
            this.lbActionEmailPort.Text = "Email Port Number";
            this.toolTip1.SetToolTip(this.lbActionEmailPort, "NOTE:\r\nEnsure the email port is opened on the Firewall both inbound and outbound " +
        "on the App Server.");
            // 
            // txActionEmailPort
            // 
            this.txActionEmailPort.Location = new System.Drawing.Point(238, 65);
            this.txActionEmailPort.MaxLength = 100;
            this.txActionEmailPort.Name = "txActionEmailPort";
            this.txActionEmailPort.Size = new System.Drawing.Size(74, 22);
            this.txActionEmailPort.TabIndex = 100;
            this.toolTip1.SetToolTip(this.txActionEmailPort, ((string)(resources.GetObject("txActionEmailPort.ToolTip"))));
            this.txActionEmailPort.TextChanged += new System.EventHandler(this.txActionEmailPort_TextChanged);
            // 
            // lbActionEmailPassword
            // 
            this.lbActionEmailPassword.AccessibleDescription = "EmailPassword";
            this.lbActionEmailPassword.AutoSize = true;
            this.lbActionEmailPassword.Location = new System.Drawing.Point(16, 212);
            this.lbActionEmailPassword.Name = "lbActionEmailPassword";
            this.lbActionEmailPassword.Size = new System.Drawing.Size(107, 17);
            this.lbActionEmailPassword.TabIndex = 99;
            this.lbActionEmailPassword.Text = "Email Password";
            // 
            // txActionEmailPassword
            // 
            this.txActionEmailPassword.Location = new System.Drawing.Point(16, 232);
            this.txActionEmailPassword.MaxLength = 100;
            this.txActionEmailPassword.Name = "txActionEmailPassword";
            this.txActionEmailPassword.PasswordChar = '*';
            this.txActionEmailPassword.Size = new System.Drawing.Size(202, 22);
            this.txActionEmailPassword.TabIndex = 98;
            this.txActionEmailPassword.TextChanged += new System.EventHandler(this.txActionEmailPassword_TextChanged);
            // 
            // lbActionEmailUserName
            // 
            this.lbActionEmailUserName.AccessibleDescription = "EmailUserName";
            this.lbActionEmailUserName.AutoSize = true;
            this.lbActionEmailUserName.Location = new System.Drawing.Point(16, 164);
            this.lbActionEmailUserName.Name = "lbActionEmailUserName";
            this.lbActionEmailUserName.Size = new System.Drawing.Size(117, 17);
            this.lbActionEmailUserName.TabIndex = 97;
            this.lbActionEmailUserName.Text = "Email User Name";
            // 
            // txActionEmailUserName
            // 
            this.txActionEmailUserName.Location = new System.Drawing.Point(16, 184);
            this.txActionEmailUserName.MaxLength = 100;
            this.txActionEmailUserName.Name = "txActionEmailUserName";
            this.txActionEmailUserName.Size = new System.Drawing.Size(202, 22);
            this.txActionEmailUserName.TabIndex = 96;
            this.txActionEmailUserName.TextChanged += new System.EventHandler(this.txActionEmailUserName_TextChanged);
            // 
            // lbActionEmailHost
            // 
            this.lbActionEmailHost.AccessibleDescription = "HostServer";
            this.lbActionEmailHost.AutoSize = true;
            this.lbActionEmailHost.Location = new System.Drawing.Point(16, 45);
            this.lbActionEmailHost.Name = "lbActionEmailHost";
            this.lbActionEmailHost.Size = new System.Drawing.Size(37, 17);
            this.lbActionEmailHost.TabIndex = 95;
            this.lbActionEmailHost.Text = "Host";
            // 
            // ckActionEmailUseSSL
            // 
            this.ckActionEmailUseSSL.AccessibleDescription = "EmailUsesSSL";
            this.ckActionEmailUseSSL.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.ckActionEmailUseSSL.AutoSize = true;
            this.ckActionEmailUseSSL.Location = new System.Drawing.Point(238, 232);
            this.ckActionEmailUseSSL.Name = "ckActionEmailUseSSL";
            this.ckActionEmailUseSSL.Size = new System.Drawing.Size(128, 21);
            this.ckActionEmailUseSSL.TabIndex = 93;
            this.ckActionEmailUseSSL.Text = "Email uses SSL";
            this.toolTip1.SetToolTip(this.ckActionEmailUseSSL, ((string)(resources.GetObject("ckActionEmailUseSSL.ToolTip"))));
            this.ckActionEmailUseSSL.UseVisualStyleBackColor = true;
            this.ckActionEmailUseSSL.CheckedChanged += new System.EventHandler(this.ckActionEmailUseSSL_CheckedChanged);
            // 
            // ckActionEmailIsHTML
            // 
            this.ckActionEmailIsHTML.AccessibleDescription = "FormatHTML";
            this.ckActionEmailIsHTML.AutoSize = true;
            this.ckActionEmailIsHTML.Location = new System.Drawing.Point(577, 68);
            this.ckActionEmailIsHTML.Name = "ckActionEmailIsHTML";
            this.ckActionEmailIsHTML.Size = new System.Drawing.Size(68, 21);
            this.ckActionEmailIsHTML.TabIndex = 92;
            this.ckActionEmailIsHTML.Text = "HTML";
            this.ckActionEmailIsHTML.UseVisualStyleBackColor = true;
            this.ckActionEmailIsHTML.CheckedChanged += new System.EventHandler(this.ckActionEmailIsHTML_CheckedChanged);
            // 
            // btActionEmailMessageLookup
            // 
            this.btActionEmailMessageLookup.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btActionEmailMessageLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionEmailMessageLookup.Location = new System.Drawing.Point(907, 112);
            this.btActionEmailMessageLookup.Name = "btActionEmailMessageLookup";
            this.btActionEmailMessageLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionEmailMessageLookup.TabIndex = 91;
            this.btActionEmailMessageLookup.Text = "...";
            this.btActionEmailMessageLookup.UseVisualStyleBackColor = true;
            this.btActionEmailMessageLookup.Click += new System.EventHandler(this.btActionEmailMessageLookup_Click);
            // 
            // label28
            // 
            this.label28.AccessibleDescription = "Message";
            this.label28.AutoSize = true;
            this.label28.Location = new System.Drawing.Point(453, 70);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(65, 17);
            this.label28.TabIndex = 90;
            this.label28.Text = "Message";
            this.toolTip1.SetToolTip(this.label28, ((string)(resources.GetObject("label28.ToolTip"))));
            // 
            // btActionEmailSubjectLookup
            // 
            this.btActionEmailSubjectLookup.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btActionEmailSubjectLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionEmailSubjectLookup.Location = new System.Drawing.Point(907, 32);
            this.btActionEmailSubjectLookup.Name = "btActionEmailSubjectLookup";
            this.btActionEmailSubjectLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionEmailSubjectLookup.TabIndex = 81;
            this.btActionEmailSubjectLookup.Text = "...";
            this.btActionEmailSubjectLookup.UseVisualStyleBackColor = true;
            this.btActionEmailSubjectLookup.Click += new System.EventHandler(this.btActionEmailSubjectLookup_Click);
            // 
            // label27
            // 
            this.label27.AccessibleDescription = "Subject";
            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(452, 12);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(55, 17);
            this.label27.TabIndex = 80;
            this.label27.Text = "Subject";
            // 
            // txActionEmailSubject
            // 
            this.txActionEmailSubject.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.txActionEmailSubject.Location = new System.Drawing.Point(455, 32);
            this.txActionEmailSubject.Name = "txActionEmailSubject";
            this.txActionEmailSubject.Size = new System.Drawing.Size(442, 22);
            this.txActionEmailSubject.TabIndex = 79;
            this.toolTip1.SetToolTip(this.txActionEmailSubject, "The subject may contain parameters\r\n\r\ne.g.\r\n\r\nCustomer {%Account} lease  due " +
        "to expire on {%Expires}\r\n");
            this.txActionEmailSubject.TextChanged += new System.EventHandler(this.txActionEmailSubject_TextChanged);
            // 
            // btActionEmailCCLookup
            // 
            this.btActionEmailCCLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionEmailCCLookup.Location = new System.Drawing.Point(410, 137);
            this.btActionEmailCCLookup.Name = "btActionEmailCCLookup";
            this.btActionEmailCCLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionEmailCCLookup.TabIndex = 78;
            this.btActionEmailCCLookup.Text = "...";
            this.btActionEmailCCLookup.UseVisualStyleBackColor = true;
            this.btActionEmailCCLookup.Click += new System.EventHandler(this.btActionEmailCCLookup_Click);
            // 
            // label26
            // 
            this.label26.AccessibleDescription = "EmailCC";
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(17, 117);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(64, 17);
            this.label26.TabIndex = 77;
            this.label26.Text = "Email CC";
            // 
            // txActionEmailCC
            // 
            this.txActionEmailCC.Location = new System.Drawing.Point(22, 137);
            this.txActionEmailCC.Name = "txActionEmailCC";
            this.txActionEmailCC.Size = new System.Drawing.Size(381, 22);
            this.txActionEmailCC.TabIndex = 76;
            this.txActionEmailCC.TextChanged += new System.EventHandler(this.txActionEmailCC_TextChanged);
            // 
            // btActionEmailFromLookup
            // 
            this.btActionEmailFromLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionEmailFromLookup.Location = new System.Drawing.Point(410, 85);
            this.btActionEmailFromLookup.Name = "btActionEmailFromLookup";
            this.btActionEmailFromLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionEmailFromLookup.TabIndex = 75;
            this.btActionEmailFromLookup.Text = "...";
            this.btActionEmailFromLookup.UseVisualStyleBackColor = true;
            this.btActionEmailFromLookup.Click += new System.EventHandler(this.btActionEmailFromLookup_Click);
            // 
            // label25
            // 
            this.label25.AccessibleDescription = "EmailFrom";
            this.label25.AutoSize = true;
        }
    }
}
