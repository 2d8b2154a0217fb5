/*
 * Sets position, size, tab order, tooltips and change handlers for table-mode, Excel and Word
 * action controls.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;


namespace galrarix.Windows.Scheduler
{
    public partial class ScheduleTask : Form
    {
    
        /// <summary>
        /// Every control field assigned here must already be constructed, or the first property
        /// assignment throws.
        /// </summary>
        void InitializeComponentPart5()
        {

            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(galrarix.Windows.Scheduler.ScheduleTask));
            this.txActionSellarenlisedQueryTableModeUpdateOptionsOffset.MaxLength = 100;
            this.txActionSellarenlisedQueryTableModeUpdateOptionsOffset.Name = "txActionSellarenlisedQueryTableModeUpdateOptionsOffset";
            this.txActionSellarenlisedQueryTableModeUpdateOptionsOffset.Size = new System.Drawing.Size(512, 22);
            this.txActionSellarenlisedQueryTableModeUpdateOptionsOffset.TabIndex = 32;
            this.txActionSellarenlisedQueryTableModeUpdateOptionsOffset.TextChanged += new System.EventHandler(this.txActionSellarenlisedQueryTableModeUpdateOptionsOffset_TextChanged);
            // 
            // label161
            // 
            this.label161.AccessibleDescription = "ValueOffsets";
            this.label161.AutoSize = true;
            this.label161.Location = new System.Drawing.Point(15, 20);
            this.label161.Name = "label161";
            this.label161.Size = new System.Drawing.Size(53, 17);
            this.label161.TabIndex = 31;
            this.label161.Text = "Offsets";
            this.toolTip1.SetToolTip(this.label161, resources.GetString("label161.ToolTip"));
            // 
            // opActionSellarenlisedQueryTableModeDataForceRefresh
            // 
            this.opActionSellarenlisedQueryTableModeDataForceRefresh.AccessibleDescription = "DataRefreshForceComplete";
            this.opActionSellarenlisedQueryTableModeDataForceRefresh.AutoSize = true;
            this.opActionSellarenlisedQueryTableModeDataForceRefresh.Location = new System.Drawing.Point(17, 74);
            this.opActionSellarenlisedQueryTableModeDataForceRefresh.Name = "opActionSellarenlisedQueryTableModeDataForceRefresh";
            this.opActionSellarenlisedQueryTableModeDataForceRefresh.Size = new System.Drawing.Size(216, 21);
            this.opActionSellarenlisedQueryTableModeDataForceRefresh.TabIndex = 69;
            this.opActionSellarenlisedQueryTableModeDataForceRefresh.TabStop = true;
            this.opActionSellarenlisedQueryTableModeDataForceRefresh.Text = "Force Complete Data Refresh";
            this.toolTip1.SetToolTip(this.opActionSellarenlisedQueryTableModeDataForceRefresh, resources.GetString("opActionSellarenlisedQueryTableModeDataForceRefresh.ToolTip"));
            this.opActionSellarenlisedQueryTableModeDataForceRefresh.UseVisualStyleBackColor = true;
            this.opActionSellarenlisedQueryTableModeDataForceRefresh.CheckedChanged += new System.EventHandler(this.opActionSellarenlisedQueryTableModeDataForceRefresh_CheckedChanged);
            // 
            // opActionSellarenlisedQueryTableModeLock
            // 
            this.opActionSellarenlisedQueryTableModeLock.AccessibleDescription = "Lock";
            this.opActionSellarenlisedQueryTableModeLock.AutoSize = true;
            this.opActionSellarenlisedQueryTableModeLock.Location = new System.Drawing.Point(17, 197);
            this.opActionSellarenlisedQueryTableModeLock.Name = "opActionSellarenlisedQueryTableModeLock";
            this.opActionSellarenlisedQueryTableModeLock.Size = new System.Drawing.Size(59, 21);
            this.opActionSellarenlisedQueryTableModeLock.TabIndex = 68;
            this.opActionSellarenlisedQueryTableModeLock.TabStop = true;
            this.opActionSellarenlisedQueryTableModeLock.Text = "Lock";
            this.toolTip1.SetToolTip(this.opActionSellarenlisedQueryTableModeLock, "Lock the Table so requests for data refreshes or cleardowns will be refused.\r\n\r\n" +
        "This preserves the Table data and prevents accidental changes.");
            this.opActionSellarenlisedQueryTableModeLock.UseVisualStyleBackColor = true;
            this.opActionSellarenlisedQueryTableModeLock.CheckedChanged += new System.EventHandler(this.opActionSellarenlisedQueryTableModeLock_CheckedChanged);
            // 
            // opActionSellarenlisedQueryTableModeUnlock
            // 
            this.opActionSellarenlisedQueryTableModeUnlock.AccessibleDescription = "Unlock";
            this.opActionSellarenlisedQueryTableModeUnlock.AutoSize = true;
            this.opActionSellarenlisedQueryTableModeUnlock.Location = new System.Drawing.Point(17, 156);
            this.opActionSellarenlisedQueryTableModeUnlock.Name = "opActionSellarenlisedQueryTableModeUnlock";
            this.opActionSellarenlisedQueryTableModeUnlock.Size = new System.Drawing.Size(72, 21);
            this.opActionSellarenlisedQueryTableModeUnlock.TabIndex = 67;
            this.opActionSellarenlisedQueryTableModeUnlock.TabStop = true;
            this.opActionSellarenlisedQueryTableModeUnlock.Text = "Unlock";
            this.toolTip1.SetToolTip(this.opActionSellarenlisedQueryTableModeUnlock, "Unlock the Table so it can be refreshed.\r\nData refreshes are not possible while" +
        " a Table is locked.");
            this.opActionSellarenlisedQueryTableModeUnlock.UseVisualStyleBackColor = true;
            this.opActionSellarenlisedQueryTableModeUnlock.CheckedChanged += new System.EventHandler(this.opActionSellarenlisedQueryTableModeUnlock_CheckedChanged);
            // 
            // opActionSellarenlisedQueryTableModeDataRefresh
            // 
            this.opActionSellarenlisedQueryTableModeDataRefresh.AccessibleDescription = "DataRefresh";
            this.opActionSellarenlisedQueryTableModeDataRefresh.AutoSize = true;
            this.opActionSellarenlisedQueryTableModeDataRefresh.Location = new System.Drawing.Point(17, 33);
            this.opActionSellarenlisedQueryTableModeDataRefresh.Name = "opActionSellarenlisedQueryTableModeDataRefresh";
            this.opActionSellarenlisedQueryTableModeDataRefresh.Size = new System.Drawing.Size(113, 21);
            this.opActionSellarenlisedQueryTableModeDataRefresh.TabIndex = 66;
            this.opActionSellarenlisedQueryTableModeDataRefresh.TabStop = true;
            this.opActionSellarenlisedQueryTableModeDataRefresh.Text = "Data Refresh";
            this.toolTip1.SetToolTip(this.opActionSellarenlisedQueryTableModeDataRefresh, resources.GetString("opActionSellarenlisedQueryTableModeDataRefresh.ToolTip"));
            this.opActionSellarenlisedQueryTableModeDataRefresh.UseVisualStyleBackColor = true;
            this.opActionSellarenlisedQueryTableModeDataRefresh.CheckedChanged += new System.EventHandler(this.opActionSellarenlisedQueryTableModeDataRefresh_CheckedChanged);
            // 
            // opActionSellarenlisedQueryTableModeCleardown
            // 
            this.opActionSellarenlisedQueryTableModeCleardown.AccessibleDescription = "DataCleardownAll";
            this.opActionSellarenlisedQueryTableModeCleardown.AutoSize = true;
            this.opActionSellarenlisedQueryTableModeCleardown.Location = new System.Drawing.Point(17, 115);
            this.opActionSellarenlisedQueryTableModeCleardown.Name = "opActionSellarenlisedQueryTableModeCleardown";
            this.opActionSellarenlisedQueryTableModeCleardown.Size = new System.Drawing.Size(148, 21);
            this.opActionSellarenlisedQueryTableModeCleardown.TabIndex = 65;
            this.opActionSellarenlisedQueryTableModeCleardown.TabStop = true;
            this.opActionSellarenlisedQueryTableModeCleardown.Text = "Cleardown All Data";
            this.toolTip1.SetToolTip(this.opActionSellarenlisedQueryTableModeCleardown, resources.GetString("opActionSellarenlisedQueryTableModeCleardown.ToolTip"));
            this.opActionSellarenlisedQueryTableModeCleardown.UseVisualStyleBackColor = true;
            this.opActionSellarenlisedQueryTableModeCleardown.CheckedChanged += new System.EventHandler(this.opActionSellarenlisedQueryTableModeCleardown_CheckedChanged);
            // 
            // btActionSellarenlisedQueryLookup
            // 
            this.btActionSellarenlisedQueryLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btActionSellarenlisedQueryLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionSellarenlisedQueryLookup.Location = new System.Drawing.Point(447, 31);
            this.btActionSellarenlisedQueryLookup.Name = "btActionSellarenlisedQueryLookup";
            this.btActionSellarenlisedQueryLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionSellarenlisedQueryLookup.TabIndex = 63;
            this.btActionSellarenlisedQueryLookup.Text = "...";
            this.btActionSellarenlisedQueryLookup.UseVisualStyleBackColor = true;
            this.btActionSellarenlisedQueryLookup.Click += new System.EventHandler(this.btActionSellarenlisedQueryLookup_Click);
            // 
            // lbActionSellarenledQueryTableCode
            // 
            this.lbActionSellarenledQueryTableCode.AccessibleDescription = "TableCode";
            this.lbActionSellarenledQueryTableCode.AutoSize = true;
            this.lbActionSellarenledQueryTableCode.Location = new System.Drawing.Point(28, 10);
            this.lbActionSellarenledQueryTableCode.Name = "lbActionSellarenledQueryTableCode";
            this.lbActionSellarenledQueryTableCode.Size = new System.Drawing.Size(81, 17);
            this.lbActionSellarenledQueryTableCode.TabIndex = 62;
            this.lbActionSellarenledQueryTableCode.Text = "Table Code";
            // 
            // txActionSellarenlisedQueryTableCode
            // 
            this.txActionSellarenlisedQueryTableCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txActionSellarenlisedQueryTableCode.Location = new System.Drawing.Point(28, 33);
            this.txActionSellarenlisedQueryTableCode.Name = "txActionSellarenlisedQueryTableCode";
            this.txActionSellarenlisedQueryTableCode.Size = new System.Drawing.Size(411, 22);
            this.txActionSellarenlisedQueryTableCode.TabIndex = 61;
            this.txActionSellarenlisedQueryTableCode.TextChanged += new System.EventHandler(this.txActionSellarenlisedQueryTableCode_TextChanged);
            // 
            // tabActionExcel
            // 
            this.tabActionExcel.AccessibleDescription = "Excel";
            this.tabActionExcel.AccessibleName = "";
            this.tabActionExcel.Controls.Add(this.lbActionExcelRequiresConfiguration);
            this.tabActionExcel.Controls.Add(this.txActionExcelFilePwd);
            this.tabActionExcel.Controls.Add(this.txActionExcelFile);
            this.tabActionExcel.Controls.Add(this.btExcelWritebackExecutePopout);
            this.tabActionExcel.Controls.Add(this.txExcelWritebackExecute);
            this.tabActionExcel.Controls.Add(this.ckExcelWritebackExecute);
            this.tabActionExcel.Controls.Add(this.txActionExcelFilterParams);
            this.tabActionExcel.Controls.Add(this.btExcelRunAsServiceAccountEdit);
            this.tabActionExcel.Controls.Add(this.lbExcelRunAsServiceAccount);
            this.tabActionExcel.Controls.Add(this.txExcelRunAsServiceAccount);
            this.tabActionExcel.Controls.Add(this.ckExcelRunAsService);
            this.tabActionExcel.Controls.Add(this.label158);
            this.tabActionExcel.Controls.Add(this.ckExcelDisplayDeleteHidden);
            this.tabActionExcel.Controls.Add(this.ckExcelWorkbookSaveFile);
            this.tabActionExcel.Controls.Add(this.btActionExcelFileLookup2);
            this.tabActionExcel.Controls.Add(this.ckExcelDetachJalranexFormulas);
            this.tabActionExcel.Controls.Add(this.ckExcelWorkbookRecalculate);
            this.tabActionExcel.Controls.Add(this.groupBox1);
            this.tabActionExcel.Controls.Add(this.ckExcelRequiresJalraNexAddin);
            this.tabActionExcel.Controls.Add(this.btActionExcelFilterParamsLookup);
            this.tabActionExcel.Controls.Add(this.label14);
            this.tabActionExcel.Controls.Add(this.btActionExcelFileLookup);
            this.tabActionExcel.Controls.Add(this.lbActionExcelFile);
            this.tabActionExcel.Location = new System.Drawing.Point(4, 25);
            this.tabActionExcel.Name = "tabActionExcel";
            this.tabActionExcel.Size = new System.Drawing.Size(950, 448);
            this.tabActionExcel.TabIndex = 3;
            this.tabActionExcel.Text = "Excel";
            this.tabActionExcel.UseVisualStyleBackColor = true;
            // 
            // lbActionExcelRequiresConfiguration
            // 
            this.lbActionExcelRequiresConfiguration.AccessibleDescription = "";
            this.lbActionExcelRequiresConfiguration.BackColor = System.Drawing.Color.MediumPurple;
            this.lbActionExcelRequiresConfiguration.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbActionExcelRequiresConfiguration.ForeColor = System.Drawing.Color.White;
            this.lbActionExcelRequiresConfiguration.Location = new System.Drawing.Point(130, 10);
            this.lbActionExcelRequiresConfiguration.Name = "lbActionExcelRequiresConfiguration";
            this.lbActionExcelRequiresConfiguration.Size = new System.Drawing.Size(299, 17);
            this.lbActionExcelRequiresConfiguration.TabIndex = 146;
            this.lbActionExcelRequiresConfiguration.Text = "Note: Excel Requires Configuration";
            this.lbActionExcelRequiresConfiguration.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTip1.SetToolTip(this.lbActionExcelRequiresConfiguration, resources.GetString("lbActionExcelRequiresConfiguration.ToolTip"));
            // 
            // txActionExcelFilePwd
            // 
            this.txActionExcelFilePwd.Location = new System.Drawing.Point(14, 81);
            this.txActionExcelFilePwd.MaxLength = 60;
            this.txActionExcelFilePwd.Name = "txActionExcelFilePwd";
            this.txActionExcelFilePwd.PasswordChar = '*';
            this.txActionExcelFilePwd.Size = new System.Drawing.Size(204, 22);
            this.txActionExcelFilePwd.TabIndex = 138;
            this.txActionExcelFilePwd.TextChanged += new System.EventHandler(this.txActionExcelFilePwd_TextChanged);
            // 
            // txActionExcelFile
            // 
            this.txActionExcelFile.Location = new System.Drawing.Point(14, 30);
            this.txActionExcelFile.Name = "txActionExcelFile";
            this.txActionExcelFile.Size = new System.Drawing.Size(327, 22);
            this.txActionExcelFile.TabIndex = 67;
            this.txActionExcelFile.TextChanged += new System.EventHandler(this.txActionExcelFile_TextChanged);
            // 
            // btExcelWritebackExecutePopout
            // 
            this.btExcelWritebackExecutePopout.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btExcelWritebackExecutePopout.Location = new System.Drawing.Point(389, 322);
            this.btExcelWritebackExecutePopout.Name = "btExcelWritebackExecutePopout";
            this.btExcelWritebackExecutePopout.Size = new System.Drawing.Size(37, 25);
            this.btExcelWritebackExecutePopout.TabIndex = 145;
            this.btExcelWritebackExecutePopout.Text = "...";
            this.btExcelWritebackExecutePopout.UseVisualStyleBackColor = true;
            this.btExcelWritebackExecutePopout.Click += new System.EventHandler(this.btExcelWritebackExecutePopout_Click);
            // 
            // txExcelWritebackExecute
            // 
            this.txExcelWritebackExecute.Enabled = false;
            this.txExcelWritebackExecute.Location = new System.Drawing.Point(187, 323);
            this.txExcelWritebackExecute.Name = "txExcelWritebackExecute";
            this.txExcelWritebackExecute.Size = new System.Drawing.Size(197, 22);
            this.txExcelWritebackExecute.TabIndex = 144;
            this.toolTip1.SetToolTip(this.txExcelWritebackExecute, resources.GetString("txExcelWritebackExecute.ToolTip"));
            this.txExcelWritebackExecute.TextChanged += new System.EventHandler(this.txExcelWritebackExecute_TextChanged);
            // 
            // ckExcelWritebackExecute
            // 
            this.ckExcelWritebackExecute.AccessibleDescription = "WritebackExecute";
            this.ckExcelWritebackExecute.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ckExcelWritebackExecute.AutoSize = true;
            this.ckExcelWritebackExecute.Location = new System.Drawing.Point(14, 326);
            this.ckExcelWritebackExecute.Name = "ckExcelWritebackExecute";
            this.ckExcelWritebackExecute.Size = new System.Drawing.Size(147, 21);
            this.ckExcelWritebackExecute.TabIndex = 143;
            this.ckExcelWritebackExecute.Text = "Execute Writeback";
            this.ckExcelWritebackExecute.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.toolTip1.SetToolTip(this.ckExcelWritebackExecute, "Execute writeback templates\r\n\r\nFormat \r\n\r\nSheetName1:TemplateName1 , SheetName2" +
        ":TemplateName2\r\n\r\nIf the sheet name is omitted then the template must be on the" +
        " Active worksheet.\r\n\r\n");
            this.ckExcelWritebackExecute.UseVisualStyleBackColor = true;
            this.ckExcelWritebackExecute.CheckedChanged += new System.EventHandler(this.ckExcelWritebackExecute_CheckedChanged);
            // 
            // txActionExcelFilterParams
            // 
            this.txActionExcelFilterParams.AcceptsReturn = true;
            this.txActionExcelFilterParams.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.txActionExcelFilterParams.Location = new System.Drawing.Point(14, 126);
            this.txActionExcelFilterParams.Multiline = true;
            this.txActionExcelFilterParams.Name = "txActionExcelFilterParams";
            this.txActionExcelFilterParams.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txActionExcelFilterParams.Size = new System.Drawing.Size(370, 74);
            this.txActionExcelFilterParams.TabIndex = 89;
            this.txActionExcelFilterParams.TextChanged += new System.EventHandler(this.txActionExcelFilterParams_TextChanged);
            // 
            // btExcelRunAsServiceAccountEdit
            // 
            this.btExcelRunAsServiceAccountEdit.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btExcelRunAsServiceAccountEdit.Location = new System.Drawing.Point(347, 408);
            this.btExcelRunAsServiceAccountEdit.Name = "btExcelRunAsServiceAccountEdit";
            this.btExcelRunAsServiceAccountEdit.Size = new System.Drawing.Size(37, 25);
            this.btExcelRunAsServiceAccountEdit.TabIndex = 142;
            this.btExcelRunAsServiceAccountEdit.Text = "...";
            this.btExcelRunAsServiceAccountEdit.UseVisualStyleBackColor = true;
            this.btExcelRunAsServiceAccountEdit.Click += new System.EventHandler(this.btExcelRunAsServiceAccountEdit_Click);
            // 
            // lbExcelRunAsServiceAccount
            // 
            this.lbExcelRunAsServiceAccount.AccessibleDescription = "UserAccount";
            this.lbExcelRunAsServiceAccount.AutoSize = true;
            this.lbExcelRunAsServiceAccount.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lbExcelRunAsServiceAccount.Location = new System.Drawing.Point(35, 388);
            this.lbExcelRunAsServiceAccount.Name = "lbExcelRunAsServiceAccount";
            this.lbExcelRunAsServiceAccount.Size = new System.Drawing.Size(93, 17);
            this.lbExcelRunAsServiceAccount.TabIndex = 141;
            this.lbExcelRunAsServiceAccount.Text = "User Account";
            this.lbExcelRunAsServiceAccount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolTip1.SetToolTip(this.lbExcelRunAsServiceAccount, resources.GetString("lbExcelRunAsServiceAccount.ToolTip"));
            // 
            // txExcelRunAsServiceAccount
            // 
            this.txExcelRunAsServiceAccount.Enabled = false;
            this.txExcelRunAsServiceAccount.Location = new System.Drawing.Point(38, 408);
            this.txExcelRunAsServiceAccount.Name = "txExcelRunAsServiceAccount";
            this.txExcelRunAsServiceAccount.Size = new System.Drawing.Size(303, 22);
            this.txExcelRunAsServiceAccount.TabIndex = 140;
            this.txExcelRunAsServiceAccount.TextChanged += new System.EventHandler(this.txExcelRunAsServiceAccount_TextChanged);
            // 
            // ckExcelRunAsService
            // 
            this.ckExcelRunAsService.AccessibleDescription = "OfficeRunAsService";
            this.ckExcelRunAsService.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ckExcelRunAsService.AutoSize = true;
            this.ckExcelRunAsService.Location = new System.Drawing.Point(14, 369);
            this.ckExcelRunAsService.Name = "ckExcelRunAsService";
            this.ckExcelRunAsService.Size = new System.Drawing.Size(179, 21);
            this.ckExcelRunAsService.TabIndex = 139;
            this.ckExcelRunAsService.Text = "Run Office as a Service";
            this.ckExcelRunAsService.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.toolTip1.SetToolTip(this.ckExcelRunAsService, resources.GetString("ckExcelRunAsService.ToolTip"));
            this.ckExcelRunAsService.UseVisualStyleBackColor = true;
            this.ckExcelRunAsService.CheckedChanged += new System.EventHandler(this.ckExcelRunAsService_CheckedChanged);
            // 
            // label158
            // 
            this.label158.AccessibleDescription = "Password";
            this.label158.AutoSize = true;
            this.label158.Location = new System.Drawing.Point(14, 63);
            this.label158.Name = "label158";
            this.label158.Size = new System.Drawing.Size(69, 17);
            this.label158.TabIndex = 137;
            this.label158.Text = "Password";
            this.toolTip1.SetToolTip(this.label158, resources.GetString("label158.ToolTip"));
            // 
            // ckExcelDisplayDeleteHidden
            // 
            this.ckExcelDisplayDeleteHidden.AccessibleDescription = "ExcelSheetDeleteHidden";
            this.ckExcelDisplayDeleteHidden.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ckExcelDisplayDeleteHidden.AutoSize = true;
            this.ckExcelDisplayDeleteHidden.Location = new System.Drawing.Point(14, 302);
            this.ckExcelDisplayDeleteHidden.Name = "ckExcelDisplayDeleteHidden";
            this.ckExcelDisplayDeleteHidden.Size = new System.Drawing.Size(166, 21);
            this.ckExcelDisplayDeleteHidden.TabIndex = 80;
            this.ckExcelDisplayDeleteHidden.Text = "Delete hidden Sheets";
            this.ckExcelDisplayDeleteHidden.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.toolTip1.SetToolTip(this.ckExcelDisplayDeleteHidden, resources.GetString("ckExcelDisplayDeleteHidden.ToolTip"));
            this.ckExcelDisplayDeleteHidden.UseVisualStyleBackColor = true;
            this.ckExcelDisplayDeleteHidden.CheckedChanged += new System.EventHandler(this.ckExcelDisplayDeleteHidden_CheckedChanged);
            // 
            // ckExcelWorkbookSaveFile
            // 
            this.ckExcelWorkbookSaveFile.AccessibleDescription = "FileSave";
            this.ckExcelWorkbookSaveFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ckExcelWorkbookSaveFile.AutoSize = true;
            this.ckExcelWorkbookSaveFile.Location = new System.Drawing.Point(14, 206);
            this.ckExcelWorkbookSaveFile.Name = "ckExcelWorkbookSaveFile";
            this.ckExcelWorkbookSaveFile.Size = new System.Drawing.Size(88, 21);
            this.ckExcelWorkbookSaveFile.TabIndex = 105;
            this.ckExcelWorkbookSaveFile.Text = "Save File";
            this.toolTip1.SetToolTip(this.ckExcelWorkbookSaveFile, "Save the orginal file after processing.");
            this.ckExcelWorkbookSaveFile.UseVisualStyleBackColor = true;
            this.ckExcelWorkbookSaveFile.CheckedChanged += new System.EventHandler(this.ckExcelWorkbookSaveFile_CheckedChanged);
            // 
            // btActionExcelFileLookup2
            // 
            this.btActionExcelFileLookup2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionExcelFileLookup2.Location = new System.Drawing.Point(392, 30);
            this.btActionExcelFileLookup2.Name = "btActionExcelFileLookup2";
            this.btActionExcelFileLookup2.Size = new System.Drawing.Size(37, 25);
            this.btActionExcelFileLookup2.TabIndex = 95;
            this.btActionExcelFileLookup2.Text = "...";
            this.btActionExcelFileLookup2.UseVisualStyleBackColor = true;
            this.btActionExcelFileLookup2.Click += new System.EventHandler(this.btActionExcelFileLookup2_Click);
            // 
            // ckExcelDetachJalranexFormulas
            // 
            this.ckExcelDetachJalranexFormulas.AccessibleDescription = "ExcelJalraNexFormulasDetach";
            this.ckExcelDetachJalranexFormulas.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ckExcelDetachJalranexFormulas.AutoSize = true;
            this.ckExcelDetachJalranexFormulas.Location = new System.Drawing.Point(14, 278);
            this.ckExcelDetachJalranexFormulas.Name = "ckExcelDetachJalranexFormulas";
            this.ckExcelDetachJalranexFormulas.Size = new System.Drawing.Size(218, 21);
            this.ckExcelDetachJalranexFormulas.TabIndex = 94;
            this.ckExcelDetachJalranexFormulas.Text = "Detach Jalranex Formulas";
            this.toolTip1.SetToolTip(this.ckExcelDetachJalranexFormulas, resources.GetString("ckExcelDetachJalranexFormulas.ToolTip"));
            this.ckExcelDetachJalranexFormulas.UseVisualStyleBackColor = true;
            this.ckExcelDetachJalranexFormulas.CheckedChanged += new System.EventHandler(this.ckExcelDetachJalranexFormulas_CheckedChanged);
            // 
            // ckExcelWorkbookRecalculate
            // 
            this.ckExcelWorkbookRecalculate.AccessibleDescription = "ExcelWorkbookRecalculate";
            this.ckExcelWorkbookRecalculate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ckExcelWorkbookRecalculate.AutoSize = true;
            this.ckExcelWorkbookRecalculate.Location = new System.Drawing.Point(14, 230);
            this.ckExcelWorkbookRecalculate.Name = "ckExcelWorkbookRecalculate";
            this.ckExcelWorkbookRecalculate.Size = new System.Drawing.Size(172, 21);
            this.ckExcelWorkbookRecalculate.TabIndex = 93;
            this.ckExcelWorkbookRecalculate.Text = "Recalculate Workbook";
            this.toolTip1.SetToolTip(this.ckExcelWorkbookRecalculate, resources.GetString("ckExcelWorkbookRecalculate.ToolTip"));
            this.ckExcelWorkbookRecalculate.UseVisualStyleBackColor = true;
            this.ckExcelWorkbookRecalculate.CheckedChanged += new System.EventHandler(this.ckExcelWorkbookRecalculate_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.AccessibleDescription = "SaveAs";
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.groupBox27);
            this.groupBox1.Controls.Add(this.btActionExcelSaveAsCSVLookup);
            this.groupBox1.Controls.Add(this.txActionExcelSaveAsCSV);
            this.groupBox1.Controls.Add(this.ckActionExcelMediaCSV);
            this.groupBox1.Controls.Add(this.gpExcelDisplayContent);
            this.groupBox1.Controls.Add(this.btActionExcelSaveAsHTMLLookup);
            this.groupBox1.Controls.Add(this.btActionExcelSaveAsExcelLookup);
            this.groupBox1.Controls.Add(this.btActionExcelSaveAsPDFLookup);
            this.groupBox1.Controls.Add(this.txActionExcelSaveAsHTML);
            this.groupBox1.Controls.Add(this.txActionExcelSaveAsExcel);
            this.groupBox1.Controls.Add(this.txActionExcelSaveAsPDF);
            this.groupBox1.Controls.Add(this.ckActionExcelMediaExcel);
            this.groupBox1.Controls.Add(this.ckActionExcelMediaPDF);
            this.groupBox1.Controls.Add(this.ckActionExcelMediaHTML);
            this.groupBox1.Location = new System.Drawing.Point(452, 7);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(493, 426);
            this.groupBox1.TabIndex = 92;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Save As";
            // 
            // groupBox27
            // 
            this.groupBox27.AccessibleDescription = "Response";
            this.groupBox27.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox27.Controls.Add(this.txActionExcelResponseTaskStatusFile);
            this.groupBox27.Controls.Add(this.ckActionExcelResponseTaskStatusFileAppend);
            this.groupBox27.Controls.Add(this.label166);
            this.groupBox27.Controls.Add(this.txActionExcelResponseTaskParam);
            this.groupBox27.Controls.Add(this.label168);
            this.groupBox27.Controls.Add(this.btActionExcelResponseTaskStatusFileLookup2);
            this.groupBox27.Controls.Add(this.btActionExcelResponseTaskStatusFileLookup);
            this.groupBox27.Location = new System.Drawing.Point(10, 299);
            this.groupBox27.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox27.Name = "groupBox27";
            this.groupBox27.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox27.Size = new System.Drawing.Size(483, 122);
            this.groupBox27.TabIndex = 150;
            this.groupBox27.TabStop = false;
            this.groupBox27.Text = "Response";
            this.toolTip1.SetToolTip(this.groupBox27, "Store the response if any in the following Task Parameter Name\r\nor filename.");
            // 
            // txActionExcelResponseTaskStatusFile
            // 
            this.txActionExcelResponseTaskStatusFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txActionExcelResponseTaskStatusFile.Location = new System.Drawing.Point(12, 89);
            this.txActionExcelResponseTaskStatusFile.Name = "txActionExcelResponseTaskStatusFile";
            this.txActionExcelResponseTaskStatusFile.Size = new System.Drawing.Size(361, 22);
            this.txActionExcelResponseTaskStatusFile.TabIndex = 109;
            this.txActionExcelResponseTaskStatusFile.TextChanged += new System.EventHandler(this.txActionExcelResponseTaskStatusFile_TextChanged);
            // 
            // ckActionExcelResponseTaskStatusFileAppend
            // 
            this.ckActionExcelResponseTaskStatusFileAppend.AccessibleDescription = "DataAppend";
            this.ckActionExcelResponseTaskStatusFileAppend.AutoSize = true;
            this.ckActionExcelResponseTaskStatusFileAppend.Location = new System.Drawing.Point(209, 69);
            this.ckActionExcelResponseTaskStatusFileAppend.Name = "ckActionExcelResponseTaskStatusFileAppend";
            this.ckActionExcelResponseTaskStatusFileAppend.Size = new System.Drawing.Size(79, 21);
            this.ckActionExcelResponseTaskStatusFileAppend.TabIndex = 127;
            this.ckActionExcelResponseTaskStatusFileAppend.Text = "Append";
            this.toolTip1.SetToolTip(this.ckActionExcelResponseTaskStatusFileAppend, "Append results to existing file");
            this.ckActionExcelResponseTaskStatusFileAppend.UseVisualStyleBackColor = true;
            this.ckActionExcelResponseTaskStatusFileAppend.CheckedChanged += new System.EventHandler(this.ckActionExcelResponseTaskStatusFileAppend_CheckedChanged);
            // 
            // label166
            // 
            this.label166.AccessibleDescription = "TaskParameterName";
            this.label166.AutoSize = true;
            this.label166.Location = new System.Drawing.Point(9, 22);
            this.label166.Name = "label166";
            this.label166.Size = new System.Drawing.Size(150, 17);
            this.label166.TabIndex = 130;
            this.label166.Text = "Task Parameter Name";
            this.toolTip1.SetToolTip(this.label166, resources.GetString("label166.ToolTip"));
            // 
            // txActionExcelResponseTaskParam
            // 
            this.txActionExcelResponseTaskParam.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txActionExcelResponseTaskParam.Location = new System.Drawing.Point(12, 42);
            this.txActionExcelResponseTaskParam.Name = "txActionExcelResponseTaskParam";
            this.txActionExcelResponseTaskParam.Size = new System.Drawing.Size(360, 22);
            this.txActionExcelResponseTaskParam.TabIndex = 122;
            this.txActionExcelResponseTaskParam.TextChanged += new System.EventHandler(this.txActionExcelResponseTaskParam_TextChanged);
            // 
            // label168
            // 
            this.label168.AccessibleDescription = "FileStatus";
            this.label168.AutoSize = true;
            this.label168.Location = new System.Drawing.Point(12, 69);
            this.label168.Name = "label168";
            this.label168.Size = new System.Drawing.Size(74, 17);
            this.label168.TabIndex = 110;
            this.label168.Text = "Status File";
            this.toolTip1.SetToolTip(this.label168, resources.GetString("label168.ToolTip"));
            // 
            // btActionExcelResponseTaskStatusFileLookup2
            // 
            this.btActionExcelResponseTaskStatusFileLookup2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btActionExcelResponseTaskStatusFileLookup2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionExcelResponseTaskStatusFileLookup2.Location = new System.Drawing.Point(427, 89);
            this.btActionExcelResponseTaskStatusFileLookup2.Name = "btActionExcelResponseTaskStatusFileLookup2";
            this.btActionExcelResponseTaskStatusFileLookup2.Size = new System.Drawing.Size(37, 25);
            this.btActionExcelResponseTaskStatusFileLookup2.TabIndex = 111;
            this.btActionExcelResponseTaskStatusFileLookup2.Text = "...";
            this.btActionExcelResponseTaskStatusFileLookup2.UseVisualStyleBackColor = true;
            this.btActionExcelResponseTaskStatusFileLookup2.Click += new System.EventHandler(this.btActionExcelResponseTaskStatusFileLookup2_Click);
            // 
            // btActionExcelResponseTaskStatusFileLookup
            // 
            this.btActionExcelResponseTaskStatusFileLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btActionExcelResponseTaskStatusFileLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionExcelResponseTaskStatusFileLookup.Location = new System.Drawing.Point(382, 89);
            this.btActionExcelResponseTaskStatusFileLookup.Name = "btActionExcelResponseTaskStatusFileLookup";
            this.btActionExcelResponseTaskStatusFileLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionExcelResponseTaskStatusFileLookup.TabIndex = 112;
            this.btActionExcelResponseTaskStatusFileLookup.Text = "...";
            this.btActionExcelResponseTaskStatusFileLookup.UseVisualStyleBackColor = true;
            this.btActionExcelResponseTaskStatusFileLookup.Click += new System.EventHandler(this.btActionExcelResponseTaskStatusFileLookup_Click);
            // 
            // btActionExcelSaveAsCSVLookup
            // 
            this.btActionExcelSaveAsCSVLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btActionExcelSaveAsCSVLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionExcelSaveAsCSVLookup.Location = new System.Drawing.Point(450, 79);
            this.btActionExcelSaveAsCSVLookup.Name = "btActionExcelSaveAsCSVLookup";
            this.btActionExcelSaveAsCSVLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionExcelSaveAsCSVLookup.TabIndex = 98;
            this.btActionExcelSaveAsCSVLookup.Text = "...";
            this.btActionExcelSaveAsCSVLookup.UseVisualStyleBackColor = true;
            this.btActionExcelSaveAsCSVLookup.Click += new System.EventHandler(this.btActionExcelSaveAsCSVLookup_Click);
            // 
            // txActionExcelSaveAsCSV
            // 
            this.txActionExcelSaveAsCSV.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txActionExcelSaveAsCSV.Location = new System.Drawing.Point(120, 79);
            this.txActionExcelSaveAsCSV.Name = "txActionExcelSaveAsCSV";
            this.txActionExcelSaveAsCSV.Size = new System.Drawing.Size(323, 22);
            this.txActionExcelSaveAsCSV.TabIndex = 97;
            this.txActionExcelSaveAsCSV.TextChanged += new System.EventHandler(this.txActionExcelSaveAsCSV_TextChanged);
            // 
            // ckActionExcelMediaCSV
            // 
            this.ckActionExcelMediaCSV.AccessibleDescription = "";
            this.ckActionExcelMediaCSV.AutoSize = true;
            this.ckActionExcelMediaCSV.Location = new System.Drawing.Point(23, 79);
            this.ckActionExcelMediaCSV.Name = "ckActionExcelMediaCSV";
            this.ckActionExcelMediaCSV.Size = new System.Drawing.Size(57, 21);
            this.ckActionExcelMediaCSV.TabIndex = 96;
            this.ckActionExcelMediaCSV.Text = "CSV";
            this.toolTip1.SetToolTip(this.ckActionExcelMediaCSV, resources.GetString("ckActionExcelMediaCSV.ToolTip"));
            this.ckActionExcelMediaCSV.UseVisualStyleBackColor = true;
            this.ckActionExcelMediaCSV.CheckedChanged += new System.EventHandler(this.ckActionExcelMediaCSV_CheckedChanged);
            // 
            // gpExcelDisplayContent
            // 
            this.gpExcelDisplayContent.AccessibleDescription = "ContentDisplay";
            this.gpExcelDisplayContent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpExcelDisplayContent.Controls.Add(this.btActionExcelActiveSheetSetLookup);
            this.gpExcelDisplayContent.Controls.Add(this.txActionExcelActiveSheetSet);
            this.gpExcelDisplayContent.Controls.Add(this.label157);
            this.gpExcelDisplayContent.Controls.Add(this.txActionExcelSheetName);
            this.gpExcelDisplayContent.Controls.Add(this.opExcelDisplaySpecifiedSheet);
            this.gpExcelDisplayContent.Controls.Add(this.opExcelDisplayAllSheets);
            this.gpExcelDisplayContent.Controls.Add(this.opExcelDisplayActiveSheet);
            this.gpExcelDisplayContent.Location = new System.Drawing.Point(8, 138);
            this.gpExcelDisplayContent.Name = "gpExcelDisplayContent";
            this.gpExcelDisplayContent.Size = new System.Drawing.Size(479, 155);
            this.gpExcelDisplayContent.TabIndex = 95;
            this.gpExcelDisplayContent.TabStop = false;
            this.gpExcelDisplayContent.Text = "Display Content";
            // 
            // btActionExcelActiveSheetSetLookup
            // 
            this.btActionExcelActiveSheetSetLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btActionExcelActiveSheetSetLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionExcelActiveSheetSetLookup.Location = new System.Drawing.Point(430, 128);
            this.btActionExcelActiveSheetSetLookup.Name = "btActionExcelActiveSheetSetLookup";
            this.btActionExcelActiveSheetSetLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionExcelActiveSheetSetLookup.TabIndex = 82;
            this.btActionExcelActiveSheetSetLookup.Text = "...";
            this.btActionExcelActiveSheetSetLookup.UseVisualStyleBackColor = true;
            this.btActionExcelActiveSheetSetLookup.Click += new System.EventHandler(this.btActionExcelActiveSheetSetLookup_Click);
            // 
            // txActionExcelActiveSheetSet
            // 
            this.txActionExcelActiveSheetSet.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txActionExcelActiveSheetSet.Location = new System.Drawing.Point(250, 128);
            this.txActionExcelActiveSheetSet.Name = "txActionExcelActiveSheetSet";
            this.txActionExcelActiveSheetSet.Size = new System.Drawing.Size(174, 22);
            this.txActionExcelActiveSheetSet.TabIndex = 81;
            this.txActionExcelActiveSheetSet.TextChanged += new System.EventHandler(this.txActionExcelActiveSheetSet_TextChanged);
            // 
            // label157
            // 
            this.label157.AccessibleDescription = "ExcelActiveSheet";
            this.label157.AutoSize = true;
            this.label157.Location = new System.Drawing.Point(154, 131);
            this.label157.Name = "label157";
            this.label157.Size = new System.Drawing.Size(87, 17);
            this.label157.TabIndex = 80;
            this.label157.Text = "Active Sheet";
            this.label157.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolTip1.SetToolTip(this.label157, resources.GetString("label157.ToolTip"));
            // 
            // txActionExcelSheetName
            // 
            this.txActionExcelSheetName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txActionExcelSheetName.Location = new System.Drawing.Point(43, 99);
            this.txActionExcelSheetName.Name = "txActionExcelSheetName";
            this.txActionExcelSheetName.Size = new System.Drawing.Size(424, 22);
            this.txActionExcelSheetName.TabIndex = 79;
            this.toolTip1.SetToolTip(this.txActionExcelSheetName, resources.GetString("txActionExcelSheetName.ToolTip"));
            this.txActionExcelSheetName.TextChanged += new System.EventHandler(this.txActionExcelSheetName_TextChanged);
            // 
            // opExcelDisplaySpecifiedSheet
            // 
            this.opExcelDisplaySpecifiedSheet.AccessibleDescription = "ExcelSpecifiedSheetName|ExcelSpecifiedSheetNameHint";
            this.opExcelDisplaySpecifiedSheet.AutoSize = true;
            this.opExcelDisplaySpecifiedSheet.Location = new System.Drawing.Point(18, 75);
            this.opExcelDisplaySpecifiedSheet.Name = "opExcelDisplaySpecifiedSheet";
            this.opExcelDisplaySpecifiedSheet.Size = new System.Drawing.Size(169, 21);
            this.opExcelDisplaySpecifiedSheet.TabIndex = 2;
            this.opExcelDisplaySpecifiedSheet.TabStop = true;
            this.opExcelDisplaySpecifiedSheet.Text = "Specified Sheet Name";
            this.toolTip1.SetToolTip(this.opExcelDisplaySpecifiedSheet, "If a Worksheet Print Area is defined then this will be used otherwise the whole W" +
        "orksheet will be displayed");
            this.opExcelDisplaySpecifiedSheet.UseVisualStyleBackColor = true;
            this.opExcelDisplaySpecifiedSheet.CheckedChanged += new System.EventHandler(this.opExcelDisplaySpecifiedSheet_CheckedChanged);
            // 
            // opExcelDisplayAllSheets
            // 
            this.opExcelDisplayAllSheets.AccessibleDescription = "ExcelAllSheets|ExcelAllSheetsHint";
            this.opExcelDisplayAllSheets.AutoSize = true;
            this.opExcelDisplayAllSheets.Location = new System.Drawing.Point(18, 48);
            this.opExcelDisplayAllSheets.Name = "opExcelDisplayAllSheets";
            this.opExcelDisplayAllSheets.Size = new System.Drawing.Size(92, 21);
            this.opExcelDisplayAllSheets.TabIndex = 1;
            this.opExcelDisplayAllSheets.TabStop = true;
            this.opExcelDisplayAllSheets.Text = "All Sheets";
            this.toolTip1.SetToolTip(this.opExcelDisplayAllSheets, resources.GetString("opExcelDisplayAllSheets.ToolTip"));
            this.opExcelDisplayAllSheets.UseVisualStyleBackColor = true;
            this.opExcelDisplayAllSheets.CheckedChanged += new System.EventHandler(this.opExcelDisplayAllSheets_CheckedChanged);
            // 
            // opExcelDisplayActiveSheet
            // 
            this.opExcelDisplayActiveSheet.AccessibleDescription = "ExcelActiveSheetOnly|ExcelActiveSheetOnlyHint";
            this.opExcelDisplayActiveSheet.AutoSize = true;
            this.opExcelDisplayActiveSheet.Location = new System.Drawing.Point(18, 21);
            this.opExcelDisplayActiveSheet.Name = "opExcelDisplayActiveSheet";
            this.opExcelDisplayActiveSheet.Size = new System.Drawing.Size(141, 21);
            this.opExcelDisplayActiveSheet.TabIndex = 0;
            this.opExcelDisplayActiveSheet.TabStop = true;
            this.opExcelDisplayActiveSheet.Text = "Active Sheet Only";
            this.toolTip1.SetToolTip(this.opExcelDisplayActiveSheet, "The Active Worksheet is the one that was Visible when the Workbook was saved.\r\nIf" +
        " a Worksheet Print Area is defined then this will be used otherwise the whole Wo" +
        "rksheet will be displayed");
            this.opExcelDisplayActiveSheet.UseVisualStyleBackColor = true;
            this.opExcelDisplayActiveSheet.CheckedChanged += new System.EventHandler(this.opExcelDisplayActiveSheet_CheckedChanged);
            // 
            // btActionExcelSaveAsHTMLLookup
            // 
            this.btActionExcelSaveAsHTMLLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btActionExcelSaveAsHTMLLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionExcelSaveAsHTMLLookup.Location = new System.Drawing.Point(450, 107);
            this.btActionExcelSaveAsHTMLLookup.Name = "btActionExcelSaveAsHTMLLookup";
            this.btActionExcelSaveAsHTMLLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionExcelSaveAsHTMLLookup.TabIndex = 63;
            this.btActionExcelSaveAsHTMLLookup.Text = "...";
            this.btActionExcelSaveAsHTMLLookup.UseVisualStyleBackColor = true;
            this.btActionExcelSaveAsHTMLLookup.Click += new System.EventHandler(this.btActionExcelSaveAsHTMLLookup_Click);
            // 
            // btActionExcelSaveAsExcelLookup
            // 
            this.btActionExcelSaveAsExcelLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btActionExcelSaveAsExcelLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionExcelSaveAsExcelLookup.Location = new System.Drawing.Point(450, 51);
            this.btActionExcelSaveAsExcelLookup.Name = "btActionExcelSaveAsExcelLookup";
            this.btActionExcelSaveAsExcelLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionExcelSaveAsExcelLookup.TabIndex = 62;
            this.btActionExcelSaveAsExcelLookup.Text = "...";
            this.btActionExcelSaveAsExcelLookup.UseVisualStyleBackColor = true;
            this.btActionExcelSaveAsExcelLookup.Click += new System.EventHandler(this.btActionExcelSaveAsExcelLookup_Click);
            // 
            // btActionExcelSaveAsPDFLookup
            // 
            this.btActionExcelSaveAsPDFLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btActionExcelSaveAsPDFLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionExcelSaveAsPDFLookup.Location = new System.Drawing.Point(450, 21);
            this.btActionExcelSaveAsPDFLookup.Name = "btActionExcelSaveAsPDFLookup";
            this.btActionExcelSaveAsPDFLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionExcelSaveAsPDFLookup.TabIndex = 61;
            this.btActionExcelSaveAsPDFLookup.Text = "...";
            this.btActionExcelSaveAsPDFLookup.UseVisualStyleBackColor = true;
            this.btActionExcelSaveAsPDFLookup.Click += new System.EventHandler(this.btActionExcelSaveAsPDFLookup_Click);
            // 
            // txActionExcelSaveAsHTML
            // 
            this.txActionExcelSaveAsHTML.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txActionExcelSaveAsHTML.Location = new System.Drawing.Point(120, 107);
            this.txActionExcelSaveAsHTML.Name = "txActionExcelSaveAsHTML";
            this.txActionExcelSaveAsHTML.Size = new System.Drawing.Size(322, 22);
            this.txActionExcelSaveAsHTML.TabIndex = 8;
            this.txActionExcelSaveAsHTML.TextChanged += new System.EventHandler(this.txActionExcelSaveAsHTML_TextChanged);
            // 
            // txActionExcelSaveAsExcel
            // 
            this.txActionExcelSaveAsExcel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txActionExcelSaveAsExcel.Location = new System.Drawing.Point(120, 51);
            this.txActionExcelSaveAsExcel.Name = "txActionExcelSaveAsExcel";
            this.txActionExcelSaveAsExcel.Size = new System.Drawing.Size(322, 22);
            this.txActionExcelSaveAsExcel.TabIndex = 7;
            this.txActionExcelSaveAsExcel.TextChanged += new System.EventHandler(this.txActionExcelSaveAsExcel_TextChanged);
            // 
            // txActionExcelSaveAsPDF
            // 
            this.txActionExcelSaveAsPDF.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txActionExcelSaveAsPDF.Location = new System.Drawing.Point(120, 23);
            this.txActionExcelSaveAsPDF.Name = "txActionExcelSaveAsPDF";
            this.txActionExcelSaveAsPDF.Size = new System.Drawing.Size(322, 22);
            this.txActionExcelSaveAsPDF.TabIndex = 6;
            this.txActionExcelSaveAsPDF.TextChanged += new System.EventHandler(this.txActionExcelSaveAsPDF_TextChanged);
            // 
            // ckActionExcelMediaExcel
            // 
            this.ckActionExcelMediaExcel.AccessibleDescription = "Excel";
            this.ckActionExcelMediaExcel.AutoSize = true;
            this.ckActionExcelMediaExcel.Location = new System.Drawing.Point(23, 50);
            this.ckActionExcelMediaExcel.Name = "ckActionExcelMediaExcel";
            this.ckActionExcelMediaExcel.Size = new System.Drawing.Size(63, 21);
            this.ckActionExcelMediaExcel.TabIndex = 3;
            this.ckActionExcelMediaExcel.Text = "Excel";
            this.toolTip1.SetToolTip(this.ckActionExcelMediaExcel, resources.GetString("ckActionExcelMediaExcel.ToolTip"));
            this.ckActionExcelMediaExcel.UseVisualStyleBackColor = true;
            this.ckActionExcelMediaExcel.CheckedChanged += new System.EventHandler(this.ckActionExcelMediaExcel_CheckedChanged);
            // 
            // ckActionExcelMediaPDF
            // 
            this.ckActionExcelMediaPDF.AccessibleDescription = "FormatPDF";
            this.ckActionExcelMediaPDF.AutoSize = true;
            this.ckActionExcelMediaPDF.Location = new System.Drawing.Point(23, 21);
            this.ckActionExcelMediaPDF.Name = "ckActionExcelMediaPDF";
            this.ckActionExcelMediaPDF.Size = new System.Drawing.Size(57, 21);
            this.ckActionExcelMediaPDF.TabIndex = 2;
            this.ckActionExcelMediaPDF.Text = "PDF";
            this.toolTip1.SetToolTip(this.ckActionExcelMediaPDF, resources.GetString("ckActionExcelMediaPDF.ToolTip"));
            this.ckActionExcelMediaPDF.UseVisualStyleBackColor = true;
            this.ckActionExcelMediaPDF.CheckedChanged += new System.EventHandler(this.ckActionExcelMediaPDF_CheckedChanged);
            // 
            // ckActionExcelMediaHTML
            // 
            this.ckActionExcelMediaHTML.AccessibleDescription = "FormatHTML";
            this.ckActionExcelMediaHTML.AutoSize = true;
            this.ckActionExcelMediaHTML.Location = new System.Drawing.Point(23, 108);
            this.ckActionExcelMediaHTML.Name = "ckActionExcelMediaHTML";
            this.ckActionExcelMediaHTML.Size = new System.Drawing.Size(68, 21);
            this.ckActionExcelMediaHTML.TabIndex = 1;
            this.ckActionExcelMediaHTML.Text = "HTML";
            this.toolTip1.SetToolTip(this.ckActionExcelMediaHTML, resources.GetString("ckActionExcelMediaHTML.ToolTip"));
            this.ckActionExcelMediaHTML.UseVisualStyleBackColor = true;
            this.ckActionExcelMediaHTML.CheckedChanged += new System.EventHandler(this.ckActionExcelMediaHTML_CheckedChanged);
            // 
            // ckExcelRequiresJalraNexAddin
            // 
            this.ckExcelRequiresJalraNexAddin.AccessibleDescription = "JalraNexAddInRequires";
            this.ckExcelRequiresJalraNexAddin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ckExcelRequiresJalraNexAddin.AutoSize = true;
            this.ckExcelRequiresJalraNexAddin.Location = new System.Drawing.Point(14, 254);
            this.ckExcelRequiresJalraNexAddin.Name = "ckExcelRequiresJalraNexAddin";
            this.ckExcelRequiresJalraNexAddin.Size = new System.Drawing.Size(242, 21);
            this.ckExcelRequiresJalraNexAddin.TabIndex = 81;
            this.ckExcelRequiresJalraNexAddin.Text = "Requires the JalraNex Add-in";
            this.ckExcelRequiresJalraNexAddin.UseVisualStyleBackColor = true;
            this.ckExcelRequiresJalraNexAddin.CheckedChanged += new System.EventHandler(this.ckExcelRequiresJalraNexAddin_CheckedChanged);
            // 
            // btActionExcelFilterParamsLookup
            // 
            this.btActionExcelFilterParamsLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionExcelFilterParamsLookup.Location = new System.Drawing.Point(392, 126);
            this.btActionExcelFilterParamsLookup.Name = "btActionExcelFilterParamsLookup";
            this.btActionExcelFilterParamsLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionExcelFilterParamsLookup.TabIndex = 91;
            this.btActionExcelFilterParamsLookup.Text = "...";
            this.btActionExcelFilterParamsLookup.UseVisualStyleBackColor = true;
            this.btActionExcelFilterParamsLookup.Click += new System.EventHandler(this.btActionExcelFilterParamsLookup_Click);
            // 
            // label14
            // 
            this.label14.AccessibleDescription = "DataParameters";
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(14, 106);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(81, 17);
            this.label14.TabIndex = 90;
            this.label14.Text = "Parameters";
            this.toolTip1.SetToolTip(this.label14, resources.GetString("label14.ToolTip"));
            // 
            // btActionExcelFileLookup
            // 
            this.btActionExcelFileLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionExcelFileLookup.Location = new System.Drawing.Point(349, 30);
            this.btActionExcelFileLookup.Name = "btActionExcelFileLookup";
            this.btActionExcelFileLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionExcelFileLookup.TabIndex = 69;
            this.btActionExcelFileLookup.Text = "...";
            this.btActionExcelFileLookup.UseVisualStyleBackColor = true;
            this.btActionExcelFileLookup.Click += new System.EventHandler(this.btActionExcelFileLookup_Click);
            // 
            // lbActionExcelFile
            // 
            this.lbActionExcelFile.AccessibleDescription = "File";
            this.lbActionExcelFile.AutoSize = true;
            this.lbActionExcelFile.Location = new System.Drawing.Point(14, 7);
            this.lbActionExcelFile.Name = "lbActionExcelFile";
            this.lbActionExcelFile.Size = new System.Drawing.Size(30, 17);
            this.lbActionExcelFile.TabIndex = 68;
            this.lbActionExcelFile.Text = "File";
            this.toolTip1.SetToolTip(this.lbActionExcelFile, resources.GetString("lbActionExcelFile.ToolTip"));
            // 
            // tabActionWord
            // 
            this.tabActionWord.AccessibleDescription = "OfficeWord";
            this.tabActionWord.Controls.Add(this.txActionWordBookmarks);
            this.tabActionWord.Controls.Add(this.btActionWordRunAsServiceUser);
            this.tabActionWord.Controls.Add(this.lbActionWordRunAsServiceUser);
            this.tabActionWord.Controls.Add(this.txActionWordRunAsServiceUser);
            this.tabActionWord.Controls.Add(this.ckActionWordRunAsService);
            this.tabActionWord.Controls.Add(this.txActionWordFilePwd);
            this.tabActionWord.Controls.Add(this.label159);
            this.tabActionWord.Controls.Add(this.ckActionWordSaveFile);
            this.tabActionWord.Controls.Add(this.label46);
            this.tabActionWord.Controls.Add(this.txActionWordFile);
            this.tabActionWord.Controls.Add(this.btActionWordBookmarksLookup);
            this.tabActionWord.Controls.Add(this.label47);
            this.tabActionWord.Controls.Add(this.btActionWordLookup2);
            this.tabActionWord.Controls.Add(this.groupBox3);
            this.tabActionWord.Controls.Add(this.btActionWordLookup);
            this.tabActionWord.Location = new System.Drawing.Point(4, 25);
            this.tabActionWord.Name = "tabActionWord";
            this.tabActionWord.Size = new System.Drawing.Size(950, 448);
            this.tabActionWord.TabIndex = 13;
            this.tabActionWord.Text = "Word";
            this.tabActionWord.UseVisualStyleBackColor = true;
            // 
            // txActionWordBookmarks
            // 
            this.txActionWordBookmarks.AcceptsReturn = true;
            this.txActionWordBookmarks.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.txActionWordBookmarks.Location = new System.Drawing.Point(15, 137);
            this.txActionWordBookmarks.Multiline = true;
            this.txActionWordBookmarks.Name = "txActionWordBookmarks";
            this.txActionWordBookmarks.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txActionWordBookmarks.Size = new System.Drawing.Size(381, 166);
            this.txActionWordBookmarks.TabIndex = 99;
            this.txActionWordBookmarks.TextChanged += new System.EventHandler(this.txActionWordBookmarks_TextChanged);
            // 
            // btActionWordRunAsServiceUser
            // 
            this.btActionWordRunAsServiceUser.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionWordRunAsServiceUser.Location = new System.Drawing.Point(303, 395);
            this.btActionWordRunAsServiceUser.Name = "btActionWordRunAsServiceUser";
            this.btActionWordRunAsServiceUser.Size = new System.Drawing.Size(37, 25);
            this.btActionWordRunAsServiceUser.TabIndex = 146;
            this.btActionWordRunAsServiceUser.Text = "...";
            this.btActionWordRunAsServiceUser.UseVisualStyleBackColor = true;
            this.btActionWordRunAsServiceUser.Click += new System.EventHandler(this.btActionWordRunAsServiceUser_Click);
            // 
            // lbActionWordRunAsServiceUser
            // 
            this.lbActionWordRunAsServiceUser.AccessibleDescription = "UserAccount";
            this.lbActionWordRunAsServiceUser.AutoSize = true;
            this.lbActionWordRunAsServiceUser.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lbActionWordRunAsServiceUser.Location = new System.Drawing.Point(34, 375);
            this.lbActionWordRunAsServiceUser.Name = "lbActionWordRunAsServiceUser";
            this.lbActionWordRunAsServiceUser.Size = new System.Drawing.Size(93, 17);
            this.lbActionWordRunAsServiceUser.TabIndex = 145;
            this.lbActionWordRunAsServiceUser.Text = "User Account";
            this.lbActionWordRunAsServiceUser.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolTip1.SetToolTip(this.lbActionWordRunAsServiceUser, resources.GetString("lbActionWordRunAsServiceUser.ToolTip"));
            // 
            // txActionWordRunAsServiceUser
            // 
            this.txActionWordRunAsServiceUser.Enabled = false;
            this.txActionWordRunAsServiceUser.Location = new System.Drawing.Point(37, 395);
            this.txActionWordRunAsServiceUser.Name = "txActionWordRunAsServiceUser";
            this.txActionWordRunAsServiceUser.Size = new System.Drawing.Size(259, 22);
            this.txActionWordRunAsServiceUser.TabIndex = 144;
            // 
            // ckActionWordRunAsService
            // 
            this.ckActionWordRunAsService.AccessibleDescription = "OfficeRunAsService";
            this.ckActionWordRunAsService.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ckActionWordRunAsService.AutoSize = true;
            this.ckActionWordRunAsService.Location = new System.Drawing.Point(15, 351);
            this.ckActionWordRunAsService.Name = "ckActionWordRunAsService";
            this.ckActionWordRunAsService.Size = new System.Drawing.Size(179, 21);
            this.ckActionWordRunAsService.TabIndex = 143;
            this.ckActionWordRunAsService.Text = "Run Office as a Service";
            this.ckActionWordRunAsService.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.toolTip1.SetToolTip(this.ckActionWordRunAsService, resources.GetString("ckActionWordRunAsService.ToolTip"));
            this.ckActionWordRunAsService.UseVisualStyleBackColor = true;
            this.ckActionWordRunAsService.CheckedChanged += new System.EventHandler(this.ckActionWordRunAsService_CheckedChanged);
            // 
            // txActionWordFilePwd
            // 
            this.txActionWordFilePwd.Location = new System.Drawing.Point(15, 80);
            this.txActionWordFilePwd.MaxLength = 60;
            this.txActionWordFilePwd.Name = "txActionWordFilePwd";
            this.txActionWordFilePwd.PasswordChar = '*';
            this.txActionWordFilePwd.Size = new System.Drawing.Size(151, 22);
            this.txActionWordFilePwd.TabIndex = 140;
            this.txActionWordFilePwd.TextChanged += new System.EventHandler(this.txActionWordFilePwd_TextChanged);
            // 
            // label159
            // 
            this.label159.AccessibleDescription = "Password";
            this.label159.AutoSize = true;
            this.label159.Location = new System.Drawing.Point(15, 60);
            this.label159.Name = "label159";
            this.label159.Size = new System.Drawing.Size(69, 17);
            this.label159.TabIndex = 139;
            this.label159.Text = "Password";
            this.toolTip1.SetToolTip(this.label159, resources.GetString("label159.ToolTip"));
            // 
            // ckActionWordSaveFile
            // 
            this.ckActionWordSaveFile.AccessibleDescription = "FileSave";
            this.ckActionWordSaveFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ckActionWordSaveFile.AutoSize = true;
            this.ckActionWordSaveFile.Location = new System.Drawing.Point(15, 321);
            this.ckActionWordSaveFile.Name = "ckActionWordSaveFile";
            this.ckActionWordSaveFile.Size = new System.Drawing.Size(88, 21);
            this.ckActionWordSaveFile.TabIndex = 104;
            this.ckActionWordSaveFile.Text = "Save File";
            this.toolTip1.SetToolTip(this.ckActionWordSaveFile, "Save the orginal file after processing.");
            this.ckActionWordSaveFile.UseVisualStyleBackColor = true;
            this.ckActionWordSaveFile.CheckedChanged += new System.EventHandler(this.ckActionWordSaveFile_CheckedChanged);
            // 
            // label46
            // 
            this.label46.AccessibleDescription = "File";
            this.label46.AutoSize = true;
            this.label46.Location = new System.Drawing.Point(15, 8);
            this.label46.Name = "label46";
            this.label46.Size = new System.Drawing.Size(30, 17);
            this.label46.TabIndex = 97;
            this.label46.Text = "File";
            // 
            // txActionWordFile
            // 
            this.txActionWordFile.Location = new System.Drawing.Point(15, 32);
            this.txActionWordFile.Name = "txActionWordFile";
            this.txActionWordFile.Size = new System.Drawing.Size(336, 22);
            this.txActionWordFile.TabIndex = 96;
            this.toolTip1.SetToolTip(this.txActionWordFile, resources.GetString("txActionWordFile.ToolTip"));
            this.txActionWordFile.TextChanged += new System.EventHandler(this.txActionWordFile_TextChanged);
            // 
            // btActionWordBookmarksLookup
            // 
            this.btActionWordBookmarksLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionWordBookmarksLookup.Location = new System.Drawing.Point(403, 135);
            this.btActionWordBookmarksLookup.Name = "btActionWordBookmarksLookup";
            this.btActionWordBookmarksLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionWordBookmarksLookup.TabIndex = 101;
            this.btActionWordBookmarksLookup.Text = "...";
            this.btActionWordBookmarksLookup.UseVisualStyleBackColor = true;
            this.btActionWordBookmarksLookup.Click += new System.EventHandler(this.btActionWordBookmarksLookup_Click);
            // 
            // label47
            // 
            this.label47.AccessibleDescription = "Bookmarks";
            this.label47.AutoSize = true;
            this.label47.Location = new System.Drawing.Point(12, 116);
            this.label47.Name = "label47";
            this.label47.Size = new System.Drawing.Size(78, 17);
            this.label47.TabIndex = 100;
            this.label47.Text = "Bookmarks";
            this.toolTip1.SetToolTip(this.label47, resources.GetString("label47.ToolTip"));
            // 
            // btActionWordLookup2
            // 
            this.btActionWordLookup2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionWordLookup2.Location = new System.Drawing.Point(403, 32);
            this.btActionWordLookup2.Name = "btActionWordLookup2";
            this.btActionWordLookup2.Size = new System.Drawing.Size(37, 25);
            this.btActionWordLookup2.TabIndex = 103;
            this.btActionWordLookup2.Text = "...";
            this.btActionWordLookup2.UseVisualStyleBackColor = true;
            this.btActionWordLookup2.Click += new System.EventHandler(this.btActionWordLookup2_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.AccessibleDescription = "SaveAs";
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox3.Controls.Add(this.btActionWordToHTML);
            this.groupBox3.Controls.Add(this.btActionWordToWordLookup);
            this.groupBox3.Controls.Add(this.btActionWordToPDFLookup);
            this.groupBox3.Controls.Add(this.txActionWordToHTML);
            this.groupBox3.Controls.Add(this.txActionWordToWord);
            this.groupBox3.Controls.Add(this.txActionWordToPDF);
            this.groupBox3.Controls.Add(this.ckActionWordToWord);
            this.groupBox3.Controls.Add(this.ckActionWordToPDF);
            this.groupBox3.Controls.Add(this.ckActionWordToHTML);
            this.groupBox3.Location = new System.Drawing.Point(446, 10);
        }
    }
}
