namespace galrarix.Windows.Query
{
    partial class QueryPeriods
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem("Please wait...");
            this.btClose = new System.Windows.Forms.Button();
            this.btHelp = new System.Windows.Forms.Button();
            this.lvList = new System.Windows.Forms.ListView();
            this.chGroup = new System.Windows.Forms.ColumnHeader();
            this.chCode = new System.Windows.Forms.ColumnHeader();
            this.chLabel = new System.Windows.Forms.ColumnHeader();
            this.chYear = new System.Windows.Forms.ColumnHeader();
            this.chPeriodNo = new System.Windows.Forms.ColumnHeader();
            this.chDateStart = new System.Windows.Forms.ColumnHeader();
            this.chDateEnd = new System.Windows.Forms.ColumnHeader();
            this.chLocked = new System.Windows.Forms.ColumnHeader();
            this.chEnabled = new System.Windows.Forms.ColumnHeader();
            this.gpDetails = new System.Windows.Forms.GroupBox();
            this.lbVersion = new System.Windows.Forms.Label();
            this.txDetailsFiscalYear = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.txDetailsQuarter = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.ckDetailsLocked = new System.Windows.Forms.CheckBox();
            this.txDetailsDescription = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.txDetailsLabel = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.spDetailsPeriodNo = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.spDetailsPeriodYear = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.dtDetailsDateEnd = new System.Windows.Forms.DateTimePicker();
            this.dtDetailsDateStart = new System.Windows.Forms.DateTimePicker();
            this.ckDetailsEnabled = new System.Windows.Forms.CheckBox();
            this.cbDetailsGroup = new System.Windows.Forms.ComboBox();
            this.lbGroup = new System.Windows.Forms.Label();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.button1 = new System.Windows.Forms.Button();
            this.btImportFile = new System.Windows.Forms.Button();
            this.btExport = new System.Windows.Forms.Button();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.imageListMain = new System.Windows.Forms.ImageList(this.components);
            this.btDeleteAll = new System.Windows.Forms.Button();
            this.btApply = new System.Windows.Forms.Button();
            this.btSideRefresh = new System.Windows.Forms.Button();
            this.btSidePaste = new System.Windows.Forms.Button();
            this.btSideCopy = new System.Windows.Forms.Button();
            this.btSideDelete = new System.Windows.Forms.Button();
            this.btSideNew = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.btFindClose = new System.Windows.Forms.Button();
            this.LbFind = new System.Windows.Forms.Label();
            this.txFind = new System.Windows.Forms.TextBox();
            this.gpDetails.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailsPeriodNo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailsPeriodYear)).BeginInit();
            this.SuspendLayout();
            // 
            // btClose
            // 
            this.btClose.AccessibleDescription = "ButtonClose";
            this.btClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btClose.Location = new System.Drawing.Point(931, 720);
            this.btClose.Margin = new System.Windows.Forms.Padding(4);
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size(105, 34);
            this.btClose.TabIndex = 37;
            this.btClose.Text = "&Close";
            this.btClose.UseVisualStyleBackColor = true;
            // 
            // btHelp
            // 
            this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btHelp.Location = new System.Drawing.Point(-268, 716);
            this.btHelp.Margin = new System.Windows.Forms.Padding(4);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(99, 35);
            this.btHelp.TabIndex = 36;
            this.btHelp.Text = "&Help";
            this.btHelp.UseVisualStyleBackColor = true;
            // 
            // lvList
            // 
            this.lvList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lvList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chGroup,
            this.chCode,
            this.chLabel,
            this.chYear,
            this.chPeriodNo,
            this.chDateStart,
            this.chDateEnd,
            this.chLocked,
            this.chEnabled});
            this.lvList.FullRowSelect = true;
            this.lvList.GridLines = true;
            this.lvList.HideSelection = false;
            this.lvList.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1});
            this.lvList.Location = new System.Drawing.Point(15, 15);
            this.lvList.Margin = new System.Windows.Forms.Padding(4);
            this.lvList.MultiSelect = false;
            this.lvList.Name = "lvList";
            this.lvList.Size = new System.Drawing.Size(984, 399);
            this.lvList.TabIndex = 39;
            this.lvList.UseCompatibleStateImageBehavior = false;
            this.lvList.View = System.Windows.Forms.View.Details;
            this.lvList.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lvDetails_ItemSelectionChanged);
            this.lvList.SelectedIndexChanged += new System.EventHandler(this.lvDetails_SelectedIndexChanged);
            // 
            // chGroup
            // 
            this.chGroup.Text = "Group";
            this.chGroup.Width = 100;
            // 
            // chCode
            // 
            this.chCode.Text = "Code";
            this.chCode.Width = 100;
            // 
            // chLabel
            // 
            this.chLabel.Text = "Label";
            this.chLabel.Width = 150;
            // 
            // chYear
            // 
            this.chYear.Text = "Year";
            // 
            // chPeriodNo
            // 
            this.chPeriodNo.Text = "Period No";
            this.chPeriodNo.Width = 80;
            // 
            // chDateStart
            // 
            this.chDateStart.Text = "Start Date";
            this.chDateStart.Width = 110;
            // 
            // chDateEnd
            // 
            this.chDateEnd.Text = "End Date";
            this.chDateEnd.Width = 110;
            // 
            // chLocked
            // 
            this.chLocked.Text = "Locked";
            // 
            // chEnabled
            // 
            this.chEnabled.Text = "Enabed";
            // 
            // gpDetails
            // 
            this.gpDetails.AccessibleDescription = "DetailsInformation";
            this.gpDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.gpDetails.Controls.Add(this.lbVersion);
            this.gpDetails.Controls.Add(this.txDetailsFiscalYear);
            this.gpDetails.Controls.Add(this.label8);
            this.gpDetails.Controls.Add(this.txDetailsQuarter);
            this.gpDetails.Controls.Add(this.label7);
            this.gpDetails.Controls.Add(this.ckDetailsLocked);
            this.gpDetails.Controls.Add(this.txDetailsDescription);
            this.gpDetails.Controls.Add(this.label6);
            this.gpDetails.Controls.Add(this.txDetailsLabel);
            this.gpDetails.Controls.Add(this.label5);
            this.gpDetails.Controls.Add(this.label4);
            this.gpDetails.Controls.Add(this.label3);
            this.gpDetails.Controls.Add(this.spDetailsPeriodNo);
            this.gpDetails.Controls.Add(this.label2);
            this.gpDetails.Controls.Add(this.spDetailsPeriodYear);
            this.gpDetails.Controls.Add(this.label1);
            this.gpDetails.Controls.Add(this.dtDetailsDateEnd);
            this.gpDetails.Controls.Add(this.dtDetailsDateStart);
            this.gpDetails.Controls.Add(this.ckDetailsEnabled);
            this.gpDetails.Controls.Add(this.cbDetailsGroup);
            this.gpDetails.Controls.Add(this.lbGroup);
            this.gpDetails.Location = new System.Drawing.Point(15, 422);
            this.gpDetails.Margin = new System.Windows.Forms.Padding(4);
            this.gpDetails.Name = "gpDetails";
            this.gpDetails.Padding = new System.Windows.Forms.Padding(4);
            this.gpDetails.Size = new System.Drawing.Size(1017, 288);
            this.gpDetails.TabIndex = 40;
            this.gpDetails.TabStop = false;
            this.gpDetails.Text = "Details";
            // 
            // lbVersion
            // 
            this.lbVersion.AutoSize = true;
            this.lbVersion.ForeColor = System.Drawing.Color.Navy;
            this.lbVersion.Location = new System.Drawing.Point(24, 258);
            this.lbVersion.Name = "lbVersion";
            this.lbVersion.Size = new System.Drawing.Size(26, 17);
            this.lbVersion.TabIndex = 65;
            this.lbVersion.Text = "xxx";
            // 
            // txDetailsFiscalYear
            // 
            this.txDetailsFiscalYear.Location = new System.Drawing.Point(753, 109);
            this.txDetailsFiscalYear.Name = "txDetailsFiscalYear";
            this.txDetailsFiscalYear.Size = new System.Drawing.Size(199, 22);
            this.txDetailsFiscalYear.TabIndex = 64;
            // 
            // label8
            // 
            this.label8.AccessibleDescription = "FiscalYear";
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(750, 86);
            this.label8.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(78, 17);
            this.label8.TabIndex = 63;
            this.label8.Text = "Fiscal Year";
            // 
            // txDetailsQuarter
            // 
            this.txDetailsQuarter.Location = new System.Drawing.Point(531, 109);
            this.txDetailsQuarter.Name = "txDetailsQuarter";
            this.txDetailsQuarter.Size = new System.Drawing.Size(199, 22);
            this.txDetailsQuarter.TabIndex = 62;
            // 
            // label7
            // 
            this.label7.AccessibleDescription = "Quarter";
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(528, 86);
            this.label7.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(57, 17);
            this.label7.TabIndex = 61;
            this.label7.Text = "Quarter";
            // 
            // ckDetailsLocked
            // 
            this.ckDetailsLocked.AccessibleDescription = "Locked";
            this.ckDetailsLocked.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ckDetailsLocked.AutoSize = true;
            this.ckDetailsLocked.Location = new System.Drawing.Point(876, 33);
            this.ckDetailsLocked.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.ckDetailsLocked.Name = "ckDetailsLocked";
            this.ckDetailsLocked.Size = new System.Drawing.Size(76, 21);
            this.ckDetailsLocked.TabIndex = 60;
            this.ckDetailsLocked.Text = "Locked";
            this.ckDetailsLocked.UseVisualStyleBackColor = true;
            // 
            // txDetailsDescription
            // 
            this.txDetailsDescription.Location = new System.Drawing.Point(298, 50);
            this.txDetailsDescription.Name = "txDetailsDescription";
            this.txDetailsDescription.Size = new System.Drawing.Size(432, 22);
            this.txDetailsDescription.TabIndex = 59;
            // 
            // label6
            // 
            this.label6.AccessibleDescription = "Description";
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(295, 27);
            this.label6.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(79, 17);
            this.label6.TabIndex = 58;
            this.label6.Text = "Description";
            // 
            // txDetailsLabel
            // 
            this.txDetailsLabel.Location = new System.Drawing.Point(298, 110);
            this.txDetailsLabel.Name = "txDetailsLabel";
            this.txDetailsLabel.Size = new System.Drawing.Size(211, 22);
            this.txDetailsLabel.TabIndex = 57;
            // 
            // label5
            // 
            this.label5.AccessibleDescription = "Label";
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(295, 87);
            this.label5.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(48, 17);
            this.label5.TabIndex = 56;
            this.label5.Text = "Label";
            // 
            // label4
            // 
            this.label4.AccessibleDescription = "EndDate";
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(295, 146);
            this.label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(75, 17);
            this.label4.TabIndex = 55;
            this.label4.Text = "End Date";
            // 
            // label3
            // 
            this.label3.AccessibleDescription = "StartDate";
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(23, 146);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(82, 17);
            this.label3.TabIndex = 54;
            this.label3.Text = "Start Date";
            // 
            // spDetailsPeriodNo
            // 
            this.spDetailsPeriodNo.Location = new System.Drawing.Point(149, 110);
            this.spDetailsPeriodNo.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.spDetailsPeriodNo.Name = "spDetailsPeriodNo";
            this.spDetailsPeriodNo.Size = new System.Drawing.Size(88, 22);
            this.spDetailsPeriodNo.TabIndex = 53;
            // 
            // label2
            // 
            this.label2.AccessibleDescription = "PeriodNo";
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(146, 87);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(80, 17);
            this.label2.TabIndex = 52;
            this.label2.Text = "Period No";
            // 
            // spDetailsPeriodYear
            // 
            this.spDetailsPeriodYear.Location = new System.Drawing.Point(26, 110);
            this.spDetailsPeriodYear.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.spDetailsPeriodYear.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.spDetailsPeriodYear.Name = "spDetailsPeriodYear";
            this.spDetailsPeriodYear.Size = new System.Drawing.Size(88, 22);
            this.spDetailsPeriodYear.TabIndex = 51;
            this.spDetailsPeriodYear.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            // 
            // label1
            // 
            this.label1.AccessibleDescription = "PeriodYear";
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(23, 87);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(94, 17);
            this.label1.TabIndex = 50;
            this.label1.Text = "Period Year";
            // 
            // dtDetailsDateEnd
            // 
            this.dtDetailsDateEnd.Location = new System.Drawing.Point(298, 166);
            this.dtDetailsDateEnd.Name = "dtDetailsDateEnd";
            this.dtDetailsDateEnd.Size = new System.Drawing.Size(211, 22);
            this.dtDetailsDateEnd.TabIndex = 49;
            // 
            // dtDetailsDateStart
            // 
            this.dtDetailsDateStart.Location = new System.Drawing.Point(26, 166);
            this.dtDetailsDateStart.Name = "dtDetailsDateStart";
            this.dtDetailsDateStart.Size = new System.Drawing.Size(211, 22);
            this.dtDetailsDateStart.TabIndex = 48;
            // 
            // ckDetailsEnabled
            // 
            this.ckDetailsEnabled.AccessibleDescription = "Enabled";
            this.ckDetailsEnabled.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ckDetailsEnabled.AutoSize = true;
            this.ckDetailsEnabled.Location = new System.Drawing.Point(876, 0);
            this.ckDetailsEnabled.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.ckDetailsEnabled.Name = "ckDetailsEnabled";
            this.ckDetailsEnabled.Size = new System.Drawing.Size(82, 21);
            this.ckDetailsEnabled.TabIndex = 47;
            this.ckDetailsEnabled.Text = "Enabled";
            this.ckDetailsEnabled.UseVisualStyleBackColor = true;
            // 
            // cbDetailsGroup
            // 
            this.cbDetailsGroup.AccessibleDescription = "";
            this.cbDetailsGroup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbDetailsGroup.FormattingEnabled = true;
            this.cbDetailsGroup.Location = new System.Drawing.Point(27, 47);
            this.cbDetailsGroup.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.cbDetailsGroup.MaxLength = 15;
            this.cbDetailsGroup.Name = "cbDetailsGroup";
            this.cbDetailsGroup.Size = new System.Drawing.Size(211, 25);
            this.cbDetailsGroup.TabIndex = 46;
            // 
            // lbGroup
            // 
            this.lbGroup.AccessibleDescription = "Group";
            this.lbGroup.AutoSize = true;
            this.lbGroup.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbGroup.Location = new System.Drawing.Point(23, 27);
            this.lbGroup.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbGroup.Name = "lbGroup";
            this.lbGroup.Size = new System.Drawing.Size(53, 17);
            this.lbGroup.TabIndex = 45;
            this.lbGroup.Text = "Group";
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = "openFileDialog";
            // 
            // button1
            // 
            this.button1.AccessibleDescription = "ButtonHelp";
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button1.Location = new System.Drawing.Point(13, 718);
            this.button1.Margin = new System.Windows.Forms.Padding(4);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(86, 34);
            this.button1.TabIndex = 41;
            this.button1.Text = "&Help";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // btImportFile
            // 
            this.btImportFile.AccessibleDescription = "DataImport";
            this.btImportFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btImportFile.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btImportFile.Location = new System.Drawing.Point(474, 718);
            this.btImportFile.Margin = new System.Windows.Forms.Padding(4);
            this.btImportFile.Name = "btImportFile";
            this.btImportFile.Size = new System.Drawing.Size(105, 34);
            this.btImportFile.TabIndex = 44;
            this.btImportFile.Text = "&Import";
            this.btImportFile.UseVisualStyleBackColor = true;
            this.btImportFile.Click += new System.EventHandler(this.btImportFile_Click);
            // 
            // btExport
            // 
            this.btExport.AccessibleDescription = "DataExport";
            this.btExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btExport.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btExport.Location = new System.Drawing.Point(361, 718);
            this.btExport.Margin = new System.Windows.Forms.Padding(4);
            this.btExport.Name = "btExport";
            this.btExport.Size = new System.Drawing.Size(105, 34);
            this.btExport.TabIndex = 43;
            this.btExport.Text = "&Export";
            this.btExport.UseVisualStyleBackColor = true;
            this.btExport.Click += new System.EventHandler(this.btExport_Click);
            // 
            // imageListMain
            // 
            this.imageListMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListMain.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListMain.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // btDeleteAll
            // 
            this.btDeleteAll.AccessibleDescription = "DeleteAll";
            this.btDeleteAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btDeleteAll.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btDeleteAll.Location = new System.Drawing.Point(587, 720);
            this.btDeleteAll.Margin = new System.Windows.Forms.Padding(4);
            this.btDeleteAll.Name = "btDeleteAll";
            this.btDeleteAll.Size = new System.Drawing.Size(96, 34);
            this.btDeleteAll.TabIndex = 45;
            this.btDeleteAll.Text = "Delete All";
            this.btDeleteAll.UseVisualStyleBackColor = true;
            this.btDeleteAll.Click += new System.EventHandler(this.btDeleteAll_Click);
            // 
            // btApply
            // 
            this.btApply.AccessibleDescription = "ButtonApply";
            this.btApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btApply.Location = new System.Drawing.Point(691, 720);
            this.btApply.Margin = new System.Windows.Forms.Padding(4);
            this.btApply.Name = "btApply";
            this.btApply.Size = new System.Drawing.Size(105, 34);
            this.btApply.TabIndex = 46;
            this.btApply.Text = "Apply";
            this.btApply.UseVisualStyleBackColor = true;
            this.btApply.Visible = false;
            this.btApply.Click += new System.EventHandler(this.btApply_Click);
            // 
            // btSideRefresh
            // 
            this.btSideRefresh.AccessibleDescription = "|RefreshDisplay";
            this.btSideRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btSideRefresh.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btSideRefresh.ImageList = this.imageListMain;
            this.btSideRefresh.Location = new System.Drawing.Point(1006, 174);
            this.btSideRefresh.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btSideRefresh.Name = "btSideRefresh";
            this.btSideRefresh.Size = new System.Drawing.Size(30, 33);
            this.btSideRefresh.TabIndex = 54;
            this.btSideRefresh.UseVisualStyleBackColor = true;
            // 
            // btSidePaste
            // 
            this.btSidePaste.AccessibleDescription = "|DataPaste";
            this.btSidePaste.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btSidePaste.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btSidePaste.ImageList = this.imageListMain;
            this.btSidePaste.Location = new System.Drawing.Point(1006, 125);
            this.btSidePaste.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btSidePaste.Name = "btSidePaste";
            this.btSidePaste.Size = new System.Drawing.Size(30, 33);
            this.btSidePaste.TabIndex = 53;
            this.btSidePaste.UseVisualStyleBackColor = true;
            // 
            // btSideCopy
            // 
            this.btSideCopy.AccessibleDescription = "|DataCopy";
            this.btSideCopy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btSideCopy.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btSideCopy.ImageList = this.imageListMain;
            this.btSideCopy.Location = new System.Drawing.Point(1006, 89);
            this.btSideCopy.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btSideCopy.Name = "btSideCopy";
            this.btSideCopy.Size = new System.Drawing.Size(30, 33);
            this.btSideCopy.TabIndex = 52;
            this.btSideCopy.UseVisualStyleBackColor = true;
            // 
            // btSideDelete
            // 
            this.btSideDelete.AccessibleDescription = "|Delete";
            this.btSideDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btSideDelete.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btSideDelete.ImageList = this.imageListMain;
            this.btSideDelete.Location = new System.Drawing.Point(1006, 52);
            this.btSideDelete.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btSideDelete.Name = "btSideDelete";
            this.btSideDelete.Size = new System.Drawing.Size(30, 33);
            this.btSideDelete.TabIndex = 49;
            this.btSideDelete.UseVisualStyleBackColor = true;
            this.btSideDelete.Click += new System.EventHandler(this.btSideDelete_Click);
            // 
            // btSideNew
            // 
            this.btSideNew.AccessibleDescription = "|ItemNew";
            this.btSideNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btSideNew.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btSideNew.ImageList = this.imageListMain;
            this.btSideNew.Location = new System.Drawing.Point(1006, 15);
            this.btSideNew.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btSideNew.Name = "btSideNew";
            this.btSideNew.Size = new System.Drawing.Size(30, 33);
            this.btSideNew.TabIndex = 48;
            this.btSideNew.UseVisualStyleBackColor = true;
            this.btSideNew.Click += new System.EventHandler(this.btSideNew_Click);
            // 
            // btCancel
            // 
            this.btCancel.AccessibleDescription = "ButtonCancel";
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.Location = new System.Drawing.Point(819, 720);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(105, 33);
            this.btCancel.TabIndex = 91;
            this.btCancel.Text = "&Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Visible = false;
            // 
            // btFindClose
            // 
            this.btFindClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btFindClose.Location = new System.Drawing.Point(328, 722);
            this.btFindClose.Margin = new System.Windows.Forms.Padding(4);
            this.btFindClose.Name = "btFindClose";
            this.btFindClose.Size = new System.Drawing.Size(30, 27);
            this.btFindClose.TabIndex = 93;
            this.btFindClose.Text = "&X";
            this.btFindClose.UseVisualStyleBackColor = true;
            // 
            // LbFind
            // 
            this.LbFind.AccessibleDescription = "Find";
            this.LbFind.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.LbFind.Location = new System.Drawing.Point(99, 728);
            this.LbFind.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.LbFind.Name = "LbFind";
            this.LbFind.Size = new System.Drawing.Size(83, 16);
            this.LbFind.TabIndex = 94;
            this.LbFind.Text = "Find";
            this.LbFind.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txFind
            // 
            this.txFind.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txFind.Location = new System.Drawing.Point(190, 724);
            this.txFind.Margin = new System.Windows.Forms.Padding(4);
            this.txFind.Name = "txFind";
            this.txFind.Size = new System.Drawing.Size(136, 22);
            this.txFind.TabIndex = 92;
            // 
            // QueryPeriods
            // 
            this.AccessibleDescription = "Periods";
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1045, 754);
            this.Controls.Add(this.btFindClose);
            this.Controls.Add(this.LbFind);
            this.Controls.Add(this.txFind);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btSideRefresh);
            this.Controls.Add(this.btSidePaste);
            this.Controls.Add(this.btSideCopy);
            this.Controls.Add(this.btSideDelete);
            this.Controls.Add(this.btSideNew);
            this.Controls.Add(this.btApply);
            this.Controls.Add(this.btDeleteAll);
            this.Controls.Add(this.btImportFile);
            this.Controls.Add(this.btExport);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.btClose);
            this.Controls.Add(this.gpDetails);
            this.Controls.Add(this.lvList);
            this.Controls.Add(this.btHelp);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "QueryPeriods";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Periods";
            this.Load += new System.EventHandler(this.Periods_Load);
            this.Shown += new System.EventHandler(this.Periods_Shown);
            this.gpDetails.ResumeLayout(false);
            this.gpDetails.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailsPeriodNo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailsPeriodYear)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button btClose;
        private System.Windows.Forms.Button btHelp;
        private System.Windows.Forms.ListView lvList;
        private System.Windows.Forms.ColumnHeader chGroup;
        private System.Windows.Forms.ColumnHeader chCode;
        private System.Windows.Forms.ColumnHeader chLabel;
        private System.Windows.Forms.GroupBox gpDetails;
        public System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button btImportFile;
        private System.Windows.Forms.Button btExport;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.ImageList imageListMain;
        private System.Windows.Forms.Button btDeleteAll;
        private System.Windows.Forms.Button btApply;
        private System.Windows.Forms.Button btSideRefresh;
        private System.Windows.Forms.Button btSidePaste;
        private System.Windows.Forms.Button btSideCopy;
        private System.Windows.Forms.Button btSideDelete;
        private System.Windows.Forms.Button btSideNew;
        private System.Windows.Forms.CheckBox ckDetailsEnabled;
        private System.Windows.Forms.ComboBox cbDetailsGroup;
        private System.Windows.Forms.Label lbGroup;
        private System.Windows.Forms.DateTimePicker dtDetailsDateEnd;
        private System.Windows.Forms.DateTimePicker dtDetailsDateStart;
        private System.Windows.Forms.ColumnHeader chYear;
        private System.Windows.Forms.ColumnHeader chPeriodNo;
        private System.Windows.Forms.ColumnHeader chDateStart;
        private System.Windows.Forms.ColumnHeader chDateEnd;
        private System.Windows.Forms.ColumnHeader chLocked;
        private System.Windows.Forms.ColumnHeader chEnabled;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown spDetailsPeriodYear;
        private System.Windows.Forms.TextBox txDetailsDescription;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txDetailsLabel;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown spDetailsPeriodNo;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txDetailsFiscalYear;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox txDetailsQuarter;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.CheckBox ckDetailsLocked;
        private System.Windows.Forms.Label lbVersion;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.Button btFindClose;
        private System.Windows.Forms.Label LbFind;
        private System.Windows.Forms.TextBox txFind;
    }
}
