namespace galrarix.Windows.Query
{
    partial class QueryPublisherTemplates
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem("Please wait...");
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QueryPublisherTemplates));
            this.btClose = new System.Windows.Forms.Button();
            this.btHelp = new System.Windows.Forms.Button();
            this.lvList = new System.Windows.Forms.ListView();
            this.chCode = new System.Windows.Forms.ColumnHeader();
            this.chName = new System.Windows.Forms.ColumnHeader();
            this.chScope = new System.Windows.Forms.ColumnHeader();
            this.gpDetails = new System.Windows.Forms.GroupBox();
            this.gpVersion = new System.Windows.Forms.GroupBox();
            this.lbDetailsModifiedBy = new System.Windows.Forms.Label();
            this.txDetailsVersionMajor = new System.Windows.Forms.TextBox();
            this.txDetailsVersionMinor = new System.Windows.Forms.TextBox();
            this.txDetailsVersionRev = new System.Windows.Forms.TextBox();
            this.btDetailsHistory = new System.Windows.Forms.Button();
            this.lbDetailsVersion = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.ckDetailsOwnerLock = new System.Windows.Forms.CheckBox();
            this.gpDetailsFooter = new System.Windows.Forms.GroupBox();
            this.ckDetailsFooterApplyPdf = new System.Windows.Forms.CheckBox();
            this.ckDetailsFooterApplyExcel = new System.Windows.Forms.CheckBox();
            this.btDetailsFooterFontReset = new System.Windows.Forms.Button();
            this.btDetailsFooterFontSet = new System.Windows.Forms.Button();
            this.cbDetailsFooterTextAlign = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.txDetailsFooterTitle = new System.Windows.Forms.TextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.spDetailsFooterImageWidth = new System.Windows.Forms.NumericUpDown();
            this.label13 = new System.Windows.Forms.Label();
            this.spDetailsFooterImageHeight = new System.Windows.Forms.NumericUpDown();
            this.label14 = new System.Windows.Forms.Label();
            this.cbDetailsFooterImageAlign = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.btDetailsFooterImageLoad = new System.Windows.Forms.Button();
            this.btDetailsFooterImageClear = new System.Windows.Forms.Button();
            this.pcDetailsFooterImage = new System.Windows.Forms.PictureBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.spDetailsFooterMarginRight = new System.Windows.Forms.NumericUpDown();
            this.spDetailsFooterMarginLeft = new System.Windows.Forms.NumericUpDown();
            this.spDetailsFooterMarginBottom = new System.Windows.Forms.NumericUpDown();
            this.spDetailsFooterMarginTop = new System.Windows.Forms.NumericUpDown();
            this.txDetailsScope = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.gpDetailsHeader = new System.Windows.Forms.GroupBox();
            this.ckDetailsHeaderApplyPdf = new System.Windows.Forms.CheckBox();
            this.ckDetailsHeaderApplyExcel = new System.Windows.Forms.CheckBox();
            this.btDetailsHeaderFontReset = new System.Windows.Forms.Button();
            this.btDetailsHeaderFontSet = new System.Windows.Forms.Button();
            this.cbDetailsHeaderTextAlign = new System.Windows.Forms.ComboBox();
            this.lbTitleAlignment = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.txDetailsHeaderTitle = new System.Windows.Forms.TextBox();
            this.gpHeaderImage = new System.Windows.Forms.GroupBox();
            this.spDetailsHeaderImageWidth = new System.Windows.Forms.NumericUpDown();
            this.label9 = new System.Windows.Forms.Label();
            this.spDetailsHeaderImageHeight = new System.Windows.Forms.NumericUpDown();
            this.lbTableSizeHeight = new System.Windows.Forms.Label();
            this.cbDetailsHeaderImageAlign = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btDetailsHeaderImageLoad = new System.Windows.Forms.Button();
            this.btDetailsHeaderImageClear = new System.Windows.Forms.Button();
            this.pcDetailsHeaderImage = new System.Windows.Forms.PictureBox();
            this.gpHeaderMargin = new System.Windows.Forms.GroupBox();
            this.spDetailsHeaderMarginRight = new System.Windows.Forms.NumericUpDown();
            this.spDetailsHeaderMarginLeft = new System.Windows.Forms.NumericUpDown();
            this.spDetailsHeaderMarginBottom = new System.Windows.Forms.NumericUpDown();
            this.spDetailsHeaderMarginTop = new System.Windows.Forms.NumericUpDown();
            this.txDetailsDescription = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.txDetailsCode = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.ckDetailsEnabled = new System.Windows.Forms.CheckBox();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.button1 = new System.Windows.Forms.Button();
            this.btImportFile = new System.Windows.Forms.Button();
            this.btExport = new System.Windows.Forms.Button();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.imageListMain = new System.Windows.Forms.ImageList(this.components);
            this.btSideRefresh = new System.Windows.Forms.Button();
            this.btSideCopy = new System.Windows.Forms.Button();
            this.btSideDelete = new System.Windows.Forms.Button();
            this.btSideNew = new System.Windows.Forms.Button();
            this.fontDialog1 = new System.Windows.Forms.FontDialog();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.ckDetailsHeaderApplyFilterCriteria = new System.Windows.Forms.CheckBox();
            this.ckDetailsFooterApplyFilterCriteria = new System.Windows.Forms.CheckBox();
            this.gpDetails.SuspendLayout();
            this.gpVersion.SuspendLayout();
            this.gpDetailsFooter.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailsFooterImageWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailsFooterImageHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcDetailsFooterImage)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailsFooterMarginRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailsFooterMarginLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailsFooterMarginBottom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailsFooterMarginTop)).BeginInit();
            this.gpDetailsHeader.SuspendLayout();
            this.gpHeaderImage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailsHeaderImageWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailsHeaderImageHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcDetailsHeaderImage)).BeginInit();
            this.gpHeaderMargin.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailsHeaderMarginRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailsHeaderMarginLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailsHeaderMarginBottom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailsHeaderMarginTop)).BeginInit();
            this.SuspendLayout();
            // 
            // btClose
            // 
            this.btClose.AccessibleDescription = "ButtonClose";
            this.btClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btClose.Location = new System.Drawing.Point(915, 759);
            this.btClose.Margin = new System.Windows.Forms.Padding(4);
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size(121, 34);
            this.btClose.TabIndex = 37;
            this.btClose.Text = "&Close";
            this.btClose.UseVisualStyleBackColor = true;
            this.btClose.Click += new System.EventHandler(this.btClose_Click);
            // 
            // btHelp
            // 
            this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btHelp.Location = new System.Drawing.Point(-268, 755);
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
            this.chCode,
            this.chName,
            this.chScope});
            this.lvList.FullRowSelect = true;
            this.lvList.GridLines = true;
            this.lvList.HideSelection = false;
            this.lvList.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1});
            this.lvList.Location = new System.Drawing.Point(15, 15);
            this.lvList.Margin = new System.Windows.Forms.Padding(4);
            this.lvList.MultiSelect = false;
            this.lvList.Name = "lvList";
            this.lvList.Size = new System.Drawing.Size(984, 169);
            this.lvList.TabIndex = 39;
            this.lvList.UseCompatibleStateImageBehavior = false;
            this.lvList.View = System.Windows.Forms.View.Details;
            this.lvList.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lvDetails_ItemSelectionChanged);
            this.lvList.SelectedIndexChanged += new System.EventHandler(this.lvDetails_SelectedIndexChanged);
            // 
            // chCode
            // 
            this.chCode.Text = "Code";
            this.chCode.Width = 100;
            // 
            // chName
            // 
            this.chName.Text = "Name";
            this.chName.Width = 250;
            // 
            // chScope
            // 
            this.chScope.Text = "Scope";
            this.chScope.Width = 360;
            // 
            // gpDetails
            // 
            this.gpDetails.AccessibleDescription = "DetailsInformation";
            this.gpDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.gpDetails.Controls.Add(this.gpVersion);
            this.gpDetails.Controls.Add(this.ckDetailsOwnerLock);
            this.gpDetails.Controls.Add(this.gpDetailsFooter);
            this.gpDetails.Controls.Add(this.txDetailsScope);
            this.gpDetails.Controls.Add(this.label2);
            this.gpDetails.Controls.Add(this.gpDetailsHeader);
            this.gpDetails.Controls.Add(this.txDetailsDescription);
            this.gpDetails.Controls.Add(this.label6);
            this.gpDetails.Controls.Add(this.txDetailsCode);
            this.gpDetails.Controls.Add(this.label5);
            this.gpDetails.Controls.Add(this.ckDetailsEnabled);
            this.gpDetails.Location = new System.Drawing.Point(13, 192);
            this.gpDetails.Margin = new System.Windows.Forms.Padding(4);
            this.gpDetails.Name = "gpDetails";
            this.gpDetails.Padding = new System.Windows.Forms.Padding(4);
            this.gpDetails.Size = new System.Drawing.Size(1017, 557);
            this.gpDetails.TabIndex = 40;
            this.gpDetails.TabStop = false;
            this.gpDetails.Text = "Details";
            // 
            // gpVersion
            // 
            this.gpVersion.AccessibleDescription = "Version";
            this.gpVersion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.gpVersion.Controls.Add(this.lbDetailsModifiedBy);
            this.gpVersion.Controls.Add(this.txDetailsVersionMajor);
            this.gpVersion.Controls.Add(this.txDetailsVersionMinor);
            this.gpVersion.Controls.Add(this.txDetailsVersionRev);
            this.gpVersion.Controls.Add(this.btDetailsHistory);
            this.gpVersion.Controls.Add(this.lbDetailsVersion);
            this.gpVersion.Controls.Add(this.label10);
            this.gpVersion.Controls.Add(this.label11);
            this.gpVersion.Controls.Add(this.label12);
            this.gpVersion.Location = new System.Drawing.Point(7, 467);
            this.gpVersion.Name = "gpVersion";
            this.gpVersion.Size = new System.Drawing.Size(1003, 87);
            this.gpVersion.TabIndex = 71;
            this.gpVersion.TabStop = false;
            this.gpVersion.Text = "Version";
            // 
            // lbDetailsModifiedBy
            // 
            this.lbDetailsModifiedBy.AutoSize = true;
            this.lbDetailsModifiedBy.ForeColor = System.Drawing.Color.Navy;
            this.lbDetailsModifiedBy.Location = new System.Drawing.Point(283, 30);
            this.lbDetailsModifiedBy.Name = "lbDetailsModifiedBy";
            this.lbDetailsModifiedBy.Size = new System.Drawing.Size(26, 17);
            this.lbDetailsModifiedBy.TabIndex = 19;
            this.lbDetailsModifiedBy.Text = "xxx";
            // 
            // txDetailsVersionMajor
            // 
            this.txDetailsVersionMajor.Location = new System.Drawing.Point(22, 50);
            this.txDetailsVersionMajor.MaxLength = 4;
            this.txDetailsVersionMajor.Name = "txDetailsVersionMajor";
            this.txDetailsVersionMajor.Size = new System.Drawing.Size(56, 22);
            this.txDetailsVersionMajor.TabIndex = 11;
            this.txDetailsVersionMajor.TextChanged += new System.EventHandler(this.txDetailsVersionMajor_TextChanged);
            // 
            // txDetailsVersionMinor
            // 
            this.txDetailsVersionMinor.Location = new System.Drawing.Point(107, 50);
            this.txDetailsVersionMinor.MaxLength = 4;
            this.txDetailsVersionMinor.Name = "txDetailsVersionMinor";
            this.txDetailsVersionMinor.Size = new System.Drawing.Size(56, 22);
            this.txDetailsVersionMinor.TabIndex = 12;
            this.txDetailsVersionMinor.TextChanged += new System.EventHandler(this.txDetailsVersionMinor_TextChanged);
            // 
            // txDetailsVersionRev
            // 
            this.txDetailsVersionRev.Location = new System.Drawing.Point(190, 50);
            this.txDetailsVersionRev.MaxLength = 4;
            this.txDetailsVersionRev.Name = "txDetailsVersionRev";
            this.txDetailsVersionRev.Size = new System.Drawing.Size(56, 22);
            this.txDetailsVersionRev.TabIndex = 14;
            this.txDetailsVersionRev.TextChanged += new System.EventHandler(this.txDetailsVersionRev_TextChanged);
            // 
            // btDetailsHistory
            // 
            this.btDetailsHistory.AccessibleDescription = "History";
            this.btDetailsHistory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btDetailsHistory.Location = new System.Drawing.Point(903, 52);
            this.btDetailsHistory.Name = "btDetailsHistory";
            this.btDetailsHistory.Size = new System.Drawing.Size(92, 28);
            this.btDetailsHistory.TabIndex = 18;
            this.btDetailsHistory.Text = "History";
            this.btDetailsHistory.UseVisualStyleBackColor = true;
            this.btDetailsHistory.Click += new System.EventHandler(this.btDetailsHistory_Click);
            // 
            // lbDetailsVersion
            // 
            this.lbDetailsVersion.AutoSize = true;
            this.lbDetailsVersion.ForeColor = System.Drawing.Color.Navy;
            this.lbDetailsVersion.Location = new System.Drawing.Point(283, 55);
            this.lbDetailsVersion.Name = "lbDetailsVersion";
            this.lbDetailsVersion.Size = new System.Drawing.Size(26, 17);
            this.lbDetailsVersion.TabIndex = 17;
            this.lbDetailsVersion.Text = "xxx";
            // 
            // label10
            // 
            this.label10.AccessibleDescription = "VersionRevision";
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(187, 30);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(62, 17);
            this.label10.TabIndex = 16;
            this.label10.Text = "Revision";
            // 
            // label11
            // 
            this.label11.AccessibleDescription = "VersionMinor";
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(103, 30);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(43, 17);
            this.label11.TabIndex = 15;
            this.label11.Text = "Minor";
            // 
            // label12
            // 
            this.label12.AccessibleDescription = "VersionMajor";
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(22, 30);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(43, 17);
            this.label12.TabIndex = 13;
            this.label12.Text = "Major";
            // 
            // ckDetailsOwnerLock
            // 
            this.ckDetailsOwnerLock.AccessibleDescription = "SecurityRestrictToThisAccOrAdmin";
            this.ckDetailsOwnerLock.AutoSize = true;
            this.ckDetailsOwnerLock.Location = new System.Drawing.Point(27, 78);
            this.ckDetailsOwnerLock.Name = "ckDetailsOwnerLock";
            this.ckDetailsOwnerLock.Size = new System.Drawing.Size(379, 21);
            this.ckDetailsOwnerLock.TabIndex = 70;
            this.ckDetailsOwnerLock.Text = "Restrict editing to this User Account or an Administrator";
            this.ckDetailsOwnerLock.UseVisualStyleBackColor = true;
            this.ckDetailsOwnerLock.CheckedChanged += new System.EventHandler(this.ckDetailsOwnerLock_CheckedChanged);
            // 
            // gpDetailsFooter
            // 
            this.gpDetailsFooter.AccessibleDescription = "Footer";
            this.gpDetailsFooter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.gpDetailsFooter.Controls.Add(this.ckDetailsFooterApplyFilterCriteria);
            this.gpDetailsFooter.Controls.Add(this.ckDetailsFooterApplyPdf);
            this.gpDetailsFooter.Controls.Add(this.ckDetailsFooterApplyExcel);
            this.gpDetailsFooter.Controls.Add(this.btDetailsFooterFontReset);
            this.gpDetailsFooter.Controls.Add(this.btDetailsFooterFontSet);
            this.gpDetailsFooter.Controls.Add(this.cbDetailsFooterTextAlign);
            this.gpDetailsFooter.Controls.Add(this.label4);
            this.gpDetailsFooter.Controls.Add(this.label7);
            this.gpDetailsFooter.Controls.Add(this.txDetailsFooterTitle);
            this.gpDetailsFooter.Controls.Add(this.groupBox2);
            this.gpDetailsFooter.Controls.Add(this.groupBox3);
            this.gpDetailsFooter.Location = new System.Drawing.Point(7, 296);
            this.gpDetailsFooter.Name = "gpDetailsFooter";
            this.gpDetailsFooter.Size = new System.Drawing.Size(1003, 165);
            this.gpDetailsFooter.TabIndex = 69;
            this.gpDetailsFooter.TabStop = false;
            this.gpDetailsFooter.Text = "Footer";
            // 
            // ckDetailsFooterApplyPdf
            // 
            this.ckDetailsFooterApplyPdf.AccessibleDescription = "FormatPDF";
            this.ckDetailsFooterApplyPdf.AutoSize = true;
            this.ckDetailsFooterApplyPdf.Location = new System.Drawing.Point(25, 136);
            this.ckDetailsFooterApplyPdf.Name = "ckDetailsFooterApplyPdf";
            this.ckDetailsFooterApplyPdf.Size = new System.Drawing.Size(57, 21);
            this.ckDetailsFooterApplyPdf.TabIndex = 81;
            this.ckDetailsFooterApplyPdf.Text = "PDF";
            this.ckDetailsFooterApplyPdf.UseVisualStyleBackColor = true;
            this.ckDetailsFooterApplyPdf.CheckedChanged += new System.EventHandler(this.ckDetailsFooterApplyPdf_CheckedChanged);
            // 
            // ckDetailsFooterApplyExcel
            // 
            this.ckDetailsFooterApplyExcel.AccessibleDescription = "Excel";
            this.ckDetailsFooterApplyExcel.AutoSize = true;
            this.ckDetailsFooterApplyExcel.Location = new System.Drawing.Point(106, 136);
            this.ckDetailsFooterApplyExcel.Name = "ckDetailsFooterApplyExcel";
            this.ckDetailsFooterApplyExcel.Size = new System.Drawing.Size(63, 21);
            this.ckDetailsFooterApplyExcel.TabIndex = 80;
            this.ckDetailsFooterApplyExcel.Text = "Excel";
            this.ckDetailsFooterApplyExcel.UseVisualStyleBackColor = true;
            this.ckDetailsFooterApplyExcel.CheckedChanged += new System.EventHandler(this.ckDetailsFooterApplyExcel_CheckedChanged);
            // 
            // btDetailsFooterFontReset
            // 
            this.btDetailsFooterFontReset.AccessibleDescription = "Reset";
            this.btDetailsFooterFontReset.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btDetailsFooterFontReset.Location = new System.Drawing.Point(180, 24);
            this.btDetailsFooterFontReset.Name = "btDetailsFooterFontReset";
            this.btDetailsFooterFontReset.Size = new System.Drawing.Size(82, 27);
            this.btDetailsFooterFontReset.TabIndex = 79;
            this.btDetailsFooterFontReset.Text = "Reset";
            this.btDetailsFooterFontReset.UseVisualStyleBackColor = true;
            this.btDetailsFooterFontReset.Click += new System.EventHandler(this.btDetailsFooterFontReset_Click);
            // 
            // btDetailsFooterFontSet
            // 
            this.btDetailsFooterFontSet.AccessibleDescription = "Font";
            this.btDetailsFooterFontSet.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btDetailsFooterFontSet.Location = new System.Drawing.Point(280, 24);
            this.btDetailsFooterFontSet.Name = "btDetailsFooterFontSet";
            this.btDetailsFooterFontSet.Size = new System.Drawing.Size(82, 27);
            this.btDetailsFooterFontSet.TabIndex = 78;
            this.btDetailsFooterFontSet.Text = "Font";
            this.btDetailsFooterFontSet.UseVisualStyleBackColor = true;
            // 
            // cbDetailsFooterTextAlign
            // 
            this.cbDetailsFooterTextAlign.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDetailsFooterTextAlign.FormattingEnabled = true;
            this.cbDetailsFooterTextAlign.Location = new System.Drawing.Point(25, 106);
            this.cbDetailsFooterTextAlign.Name = "cbDetailsFooterTextAlign";
            this.cbDetailsFooterTextAlign.Size = new System.Drawing.Size(104, 24);
            this.cbDetailsFooterTextAlign.TabIndex = 74;
            this.cbDetailsFooterTextAlign.SelectedIndexChanged += new System.EventHandler(this.cbDetailsFooterTextAlign_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AccessibleDescription = "Alignment";
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(22, 83);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(70, 17);
            this.label4.TabIndex = 73;
            this.label4.Text = "Alignment";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label7
            // 
            this.label7.AccessibleDescription = "Title";
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(17, 32);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(35, 17);
            this.label7.TabIndex = 61;
            this.label7.Text = "Title";
            // 
            // txDetailsFooterTitle
            // 
            this.txDetailsFooterTitle.Location = new System.Drawing.Point(20, 52);
            this.txDetailsFooterTitle.Name = "txDetailsFooterTitle";
            this.txDetailsFooterTitle.Size = new System.Drawing.Size(342, 22);
            this.txDetailsFooterTitle.TabIndex = 60;
            this.txDetailsFooterTitle.TextChanged += new System.EventHandler(this.txDetailsFooterTitle_TextChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.AccessibleDescription = "DataImage";
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.spDetailsFooterImageWidth);
            this.groupBox2.Controls.Add(this.label13);
            this.groupBox2.Controls.Add(this.spDetailsFooterImageHeight);
            this.groupBox2.Controls.Add(this.label14);
            this.groupBox2.Controls.Add(this.cbDetailsFooterImageAlign);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this.btDetailsFooterImageLoad);
            this.groupBox2.Controls.Add(this.btDetailsFooterImageClear);
            this.groupBox2.Controls.Add(this.pcDetailsFooterImage);
            this.groupBox2.Location = new System.Drawing.Point(591, 18);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(404, 141);
            this.groupBox2.TabIndex = 5;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Image";
            // 
            // spDetailsFooterImageWidth
            // 
            this.spDetailsFooterImageWidth.Location = new System.Drawing.Point(214, 114);
            this.spDetailsFooterImageWidth.Maximum = new decimal(new int[] {
            9000,
            0,
            0,
            0});
            this.spDetailsFooterImageWidth.Name = "spDetailsFooterImageWidth";
            this.spDetailsFooterImageWidth.Size = new System.Drawing.Size(64, 22);
            this.spDetailsFooterImageWidth.TabIndex = 82;
            this.spDetailsFooterImageWidth.ValueChanged += new System.EventHandler(this.spDetailsFooterImageWidth_ValueChanged);
            // 
            // label13
            // 
            this.label13.AccessibleDescription = "SizeWidth";
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(211, 94);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(44, 17);
            this.label13.TabIndex = 83;
            this.label13.Text = "Width";
            this.toolTip1.SetToolTip(this.label13, "The image width in millimeters.  The height and width will be auto adjusted if set to zero.\r\n");
            // 
            // spDetailsFooterImageHeight
            // 
            this.spDetailsFooterImageHeight.Location = new System.Drawing.Point(117, 113);
            this.spDetailsFooterImageHeight.Maximum = new decimal(new int[] {
            9000,
            0,
            0,
            0});
            this.spDetailsFooterImageHeight.Name = "spDetailsFooterImageHeight";
            this.spDetailsFooterImageHeight.Size = new System.Drawing.Size(64, 22);
            this.spDetailsFooterImageHeight.TabIndex = 80;
            this.spDetailsFooterImageHeight.ValueChanged += new System.EventHandler(this.spDetailsFooterImageHeight_ValueChanged);
            // 
            // label14
            // 
            this.label14.AccessibleDescription = "SizeHeight";
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(114, 93);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(49, 17);
            this.label14.TabIndex = 81;
            this.label14.Text = "Height";
            this.toolTip1.SetToolTip(this.label14, "The image height in millimeters.  The height and width will be auto adjusted if set to zero.\r\n\r\n");
            // 
            // cbDetailsFooterImageAlign
            // 
            this.cbDetailsFooterImageAlign.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDetailsFooterImageAlign.FormattingEnabled = true;
            this.cbDetailsFooterImageAlign.Location = new System.Drawing.Point(15, 111);
            this.cbDetailsFooterImageAlign.Name = "cbDetailsFooterImageAlign";
            this.cbDetailsFooterImageAlign.Size = new System.Drawing.Size(82, 24);
            this.cbDetailsFooterImageAlign.TabIndex = 75;
            this.cbDetailsFooterImageAlign.SelectedIndexChanged += new System.EventHandler(this.comboBox2_SelectedIndexChanged);
            // 
            // label8
            // 
            this.label8.AccessibleDescription = "Alignment";
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(12, 92);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(70, 17);
            this.label8.TabIndex = 74;
            this.label8.Text = "Alignment";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btDetailsFooterImageLoad
            // 
            this.btDetailsFooterImageLoad.AccessibleDescription = "DataLoad";
            this.btDetailsFooterImageLoad.Location = new System.Drawing.Point(15, 23);
            this.btDetailsFooterImageLoad.Name = "btDetailsFooterImageLoad";
            this.btDetailsFooterImageLoad.Size = new System.Drawing.Size(82, 25);
            this.btDetailsFooterImageLoad.TabIndex = 0;
            this.btDetailsFooterImageLoad.Text = "Load";
            this.btDetailsFooterImageLoad.UseVisualStyleBackColor = true;
            this.btDetailsFooterImageLoad.Click += new System.EventHandler(this.btDetailsFooterImageLoad_Click);
            // 
            // btDetailsFooterImageClear
            // 
            this.btDetailsFooterImageClear.AccessibleDescription = "DataClear";
            this.btDetailsFooterImageClear.Location = new System.Drawing.Point(15, 52);
            this.btDetailsFooterImageClear.Name = "btDetailsFooterImageClear";
            this.btDetailsFooterImageClear.Size = new System.Drawing.Size(82, 25);
            this.btDetailsFooterImageClear.TabIndex = 1;
            this.btDetailsFooterImageClear.Text = "Clear";
            this.btDetailsFooterImageClear.UseVisualStyleBackColor = true;
            this.btDetailsFooterImageClear.Click += new System.EventHandler(this.btDetailsFooterImageClear_Click);
            // 
            // pcDetailsFooterImage
            // 
            this.pcDetailsFooterImage.Location = new System.Drawing.Point(103, 21);
            this.pcDetailsFooterImage.Name = "pcDetailsFooterImage";
            this.pcDetailsFooterImage.Size = new System.Drawing.Size(25, 30);
            this.pcDetailsFooterImage.TabIndex = 3;
            this.pcDetailsFooterImage.TabStop = false;
            // 
            // groupBox3
            // 
            this.groupBox3.AccessibleDescription = "SizeMargin";
            this.groupBox3.Controls.Add(this.spDetailsFooterMarginRight);
            this.groupBox3.Controls.Add(this.spDetailsFooterMarginLeft);
            this.groupBox3.Controls.Add(this.spDetailsFooterMarginBottom);
            this.groupBox3.Controls.Add(this.spDetailsFooterMarginTop);
            this.groupBox3.Location = new System.Drawing.Point(387, 18);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(196, 87);
            this.groupBox3.TabIndex = 4;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Margins";
            // 
            // spDetailsFooterMarginRight
            // 
            this.spDetailsFooterMarginRight.AccessibleDescription = "|AlignmentRight";
            this.spDetailsFooterMarginRight.Location = new System.Drawing.Point(133, 35);
            this.spDetailsFooterMarginRight.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.spDetailsFooterMarginRight.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this.spDetailsFooterMarginRight.Name = "spDetailsFooterMarginRight";
            this.spDetailsFooterMarginRight.Size = new System.Drawing.Size(48, 22);
            this.spDetailsFooterMarginRight.TabIndex = 85;
            this.spDetailsFooterMarginRight.ValueChanged += new System.EventHandler(this.spDetailsFooterMarginRight_ValueChanged);
            // 
            // spDetailsFooterMarginLeft
            // 
            this.spDetailsFooterMarginLeft.AccessibleDescription = "|AlignmentLeft";
            this.spDetailsFooterMarginLeft.Location = new System.Drawing.Point(16, 35);
            this.spDetailsFooterMarginLeft.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.spDetailsFooterMarginLeft.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this.spDetailsFooterMarginLeft.Name = "spDetailsFooterMarginLeft";
            this.spDetailsFooterMarginLeft.Size = new System.Drawing.Size(55, 22);
            this.spDetailsFooterMarginLeft.TabIndex = 84;
            this.spDetailsFooterMarginLeft.ValueChanged += new System.EventHandler(this.spDetailsFooterMarginLeft_ValueChanged);
            // 
            // spDetailsFooterMarginBottom
            // 
            this.spDetailsFooterMarginBottom.AccessibleDescription = "|LocationBottom";
            this.spDetailsFooterMarginBottom.Location = new System.Drawing.Point(77, 52);
            this.spDetailsFooterMarginBottom.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.spDetailsFooterMarginBottom.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this.spDetailsFooterMarginBottom.Name = "spDetailsFooterMarginBottom";
            this.spDetailsFooterMarginBottom.Size = new System.Drawing.Size(50, 22);
            this.spDetailsFooterMarginBottom.TabIndex = 83;
            this.spDetailsFooterMarginBottom.ValueChanged += new System.EventHandler(this.spDetailsFooterMarginBottom_ValueChanged);
            // 
            // spDetailsFooterMarginTop
            // 
            this.spDetailsFooterMarginTop.AccessibleDescription = "|LocationTop";
            this.spDetailsFooterMarginTop.Location = new System.Drawing.Point(77, 24);
            this.spDetailsFooterMarginTop.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.spDetailsFooterMarginTop.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this.spDetailsFooterMarginTop.Name = "spDetailsFooterMarginTop";
            this.spDetailsFooterMarginTop.Size = new System.Drawing.Size(50, 22);
            this.spDetailsFooterMarginTop.TabIndex = 82;
            this.spDetailsFooterMarginTop.ValueChanged += new System.EventHandler(this.spDetailsFooterMarginTop_ValueChanged);
            // 
            // txDetailsScope
            // 
            this.txDetailsScope.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txDetailsScope.Location = new System.Drawing.Point(475, 50);
            this.txDetailsScope.Name = "txDetailsScope";
            this.txDetailsScope.Size = new System.Drawing.Size(509, 22);
            this.txDetailsScope.TabIndex = 68;
            this.txDetailsScope.TextChanged += new System.EventHandler(this.txDetailsScope_TextChanged);
            // 
            // label2
            // 
            this.label2.AccessibleDescription = "DataScope";
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(472, 27);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(48, 17);
            this.label2.TabIndex = 67;
            this.label2.Text = "Scope";
            this.toolTip1.SetToolTip(this.label2, resources.GetString("label2.ToolTip"));
            // 
            // gpDetailsHeader
            // 
            this.gpDetailsHeader.AccessibleDescription = "Header";
            this.gpDetailsHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.gpDetailsHeader.Controls.Add(this.ckDetailsHeaderApplyFilterCriteria);
            this.gpDetailsHeader.Controls.Add(this.ckDetailsHeaderApplyPdf);
            this.gpDetailsHeader.Controls.Add(this.ckDetailsHeaderApplyExcel);
            this.gpDetailsHeader.Controls.Add(this.btDetailsHeaderFontReset);
            this.gpDetailsHeader.Controls.Add(this.btDetailsHeaderFontSet);
            this.gpDetailsHeader.Controls.Add(this.cbDetailsHeaderTextAlign);
            this.gpDetailsHeader.Controls.Add(this.lbTitleAlignment);
            this.gpDetailsHeader.Controls.Add(this.label1);
            this.gpDetailsHeader.Controls.Add(this.txDetailsHeaderTitle);
            this.gpDetailsHeader.Controls.Add(this.gpHeaderImage);
            this.gpDetailsHeader.Controls.Add(this.gpHeaderMargin);
            this.gpDetailsHeader.Location = new System.Drawing.Point(7, 125);
            this.gpDetailsHeader.Name = "gpDetailsHeader";
            this.gpDetailsHeader.Size = new System.Drawing.Size(1003, 165);
            this.gpDetailsHeader.TabIndex = 66;
            this.gpDetailsHeader.TabStop = false;
            this.gpDetailsHeader.Text = "Header";
            // 
            // ckDetailsHeaderApplyPdf
            // 
            this.ckDetailsHeaderApplyPdf.AccessibleDescription = "FormatPDF";
            this.ckDetailsHeaderApplyPdf.AutoSize = true;
            this.ckDetailsHeaderApplyPdf.Location = new System.Drawing.Point(20, 132);
            this.ckDetailsHeaderApplyPdf.Name = "ckDetailsHeaderApplyPdf";
            this.ckDetailsHeaderApplyPdf.Size = new System.Drawing.Size(57, 21);
            this.ckDetailsHeaderApplyPdf.TabIndex = 81;
            this.ckDetailsHeaderApplyPdf.Text = "PDF";
            this.ckDetailsHeaderApplyPdf.UseVisualStyleBackColor = true;
            this.ckDetailsHeaderApplyPdf.CheckedChanged += new System.EventHandler(this.ckDetailsHeaderApplyPdf_CheckedChanged);
            // 
            // ckDetailsHeaderApplyExcel
            // 
            this.ckDetailsHeaderApplyExcel.AccessibleDescription = "Excel";
            this.ckDetailsHeaderApplyExcel.AutoSize = true;
            this.ckDetailsHeaderApplyExcel.Location = new System.Drawing.Point(107, 132);
            this.ckDetailsHeaderApplyExcel.Name = "ckDetailsHeaderApplyExcel";
            this.ckDetailsHeaderApplyExcel.Size = new System.Drawing.Size(63, 21);
            this.ckDetailsHeaderApplyExcel.TabIndex = 80;
            this.ckDetailsHeaderApplyExcel.Text = "Excel";
            this.ckDetailsHeaderApplyExcel.UseVisualStyleBackColor = true;
            this.ckDetailsHeaderApplyExcel.CheckedChanged += new System.EventHandler(this.ckDetailsHeaderApplyExcel_CheckedChanged);
            // 
            // btDetailsHeaderFontReset
            // 
            this.btDetailsHeaderFontReset.AccessibleDescription = "Reset";
            this.btDetailsHeaderFontReset.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btDetailsHeaderFontReset.Location = new System.Drawing.Point(180, 24);
            this.btDetailsHeaderFontReset.Name = "btDetailsHeaderFontReset";
            this.btDetailsHeaderFontReset.Size = new System.Drawing.Size(82, 27);
            this.btDetailsHeaderFontReset.TabIndex = 79;
            this.btDetailsHeaderFontReset.Text = "Reset";
            this.btDetailsHeaderFontReset.UseVisualStyleBackColor = true;
            this.btDetailsHeaderFontReset.Click += new System.EventHandler(this.btDetailsHeaderFontReset_Click);
            // 
            // btDetailsHeaderFontSet
            // 
            this.btDetailsHeaderFontSet.AccessibleDescription = "Font";
            this.btDetailsHeaderFontSet.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btDetailsHeaderFontSet.Location = new System.Drawing.Point(280, 24);
            this.btDetailsHeaderFontSet.Name = "btDetailsHeaderFontSet";
            this.btDetailsHeaderFontSet.Size = new System.Drawing.Size(82, 27);
            this.btDetailsHeaderFontSet.TabIndex = 78;
            this.btDetailsHeaderFontSet.Text = "Font";
            this.btDetailsHeaderFontSet.UseVisualStyleBackColor = true;
            this.btDetailsHeaderFontSet.Click += new System.EventHandler(this.btDetailsHeaderFontSet_Click);
            // 
            // cbDetailsHeaderTextAlign
            // 
            this.cbDetailsHeaderTextAlign.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDetailsHeaderTextAlign.FormattingEnabled = true;
            this.cbDetailsHeaderTextAlign.Location = new System.Drawing.Point(20, 103);
            this.cbDetailsHeaderTextAlign.Name = "cbDetailsHeaderTextAlign";
            this.cbDetailsHeaderTextAlign.Size = new System.Drawing.Size(104, 24);
            this.cbDetailsHeaderTextAlign.TabIndex = 74;
            this.cbDetailsHeaderTextAlign.SelectedIndexChanged += new System.EventHandler(this.cbDetailsHeaderTextAlign_SelectedIndexChanged);
            // 
            // lbTitleAlignment
            // 
            this.lbTitleAlignment.AccessibleDescription = "Alignment";
            this.lbTitleAlignment.AutoSize = true;
            this.lbTitleAlignment.Location = new System.Drawing.Point(17, 83);
            this.lbTitleAlignment.Name = "lbTitleAlignment";
            this.lbTitleAlignment.Size = new System.Drawing.Size(70, 17);
            this.lbTitleAlignment.TabIndex = 73;
            this.lbTitleAlignment.Text = "Alignment";
            this.lbTitleAlignment.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.AccessibleDescription = "Title";
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(17, 32);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 17);
            this.label1.TabIndex = 61;
            this.label1.Text = "Title";
            // 
            // txDetailsHeaderTitle
            // 
            this.txDetailsHeaderTitle.Location = new System.Drawing.Point(20, 52);
            this.txDetailsHeaderTitle.Name = "txDetailsHeaderTitle";
            this.txDetailsHeaderTitle.Size = new System.Drawing.Size(342, 22);
            this.txDetailsHeaderTitle.TabIndex = 60;
            this.txDetailsHeaderTitle.TextChanged += new System.EventHandler(this.txDetailsHeaderTitle_TextChanged);
            // 
            // gpHeaderImage
            // 
            this.gpHeaderImage.AccessibleDescription = "DataImage";
            this.gpHeaderImage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.gpHeaderImage.Controls.Add(this.spDetailsHeaderImageWidth);
            this.gpHeaderImage.Controls.Add(this.label9);
            this.gpHeaderImage.Controls.Add(this.spDetailsHeaderImageHeight);
            this.gpHeaderImage.Controls.Add(this.lbTableSizeHeight);
            this.gpHeaderImage.Controls.Add(this.cbDetailsHeaderImageAlign);
            this.gpHeaderImage.Controls.Add(this.label3);
            this.gpHeaderImage.Controls.Add(this.btDetailsHeaderImageLoad);
            this.gpHeaderImage.Controls.Add(this.btDetailsHeaderImageClear);
            this.gpHeaderImage.Controls.Add(this.pcDetailsHeaderImage);
            this.gpHeaderImage.Location = new System.Drawing.Point(591, 18);
            this.gpHeaderImage.Name = "gpHeaderImage";
            this.gpHeaderImage.Size = new System.Drawing.Size(404, 141);
            this.gpHeaderImage.TabIndex = 5;
            this.gpHeaderImage.TabStop = false;
            this.gpHeaderImage.Text = "Image";
            // 
            // spDetailsHeaderImageWidth
            // 
            this.spDetailsHeaderImageWidth.Location = new System.Drawing.Point(214, 113);
            this.spDetailsHeaderImageWidth.Maximum = new decimal(new int[] {
            9000,
            0,
            0,
            0});
            this.spDetailsHeaderImageWidth.Name = "spDetailsHeaderImageWidth";
            this.spDetailsHeaderImageWidth.Size = new System.Drawing.Size(64, 22);
            this.spDetailsHeaderImageWidth.TabIndex = 78;
            this.spDetailsHeaderImageWidth.ValueChanged += new System.EventHandler(this.spDetailsHeaderImageWidth_ValueChanged);
            // 
            // label9
            // 
            this.label9.AccessibleDescription = "SizeWidth";
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(211, 93);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(44, 17);
            this.label9.TabIndex = 79;
            this.label9.Text = "Width";
            this.toolTip1.SetToolTip(this.label9, "The image width in millimeters.  The height and width will be auto adjusted if set to zero.\r\n");
            // 
            // spDetailsHeaderImageHeight
            // 
            this.spDetailsHeaderImageHeight.Location = new System.Drawing.Point(117, 112);
            this.spDetailsHeaderImageHeight.Maximum = new decimal(new int[] {
            9000,
            0,
            0,
            0});
            this.spDetailsHeaderImageHeight.Name = "spDetailsHeaderImageHeight";
            this.spDetailsHeaderImageHeight.Size = new System.Drawing.Size(64, 22);
            this.spDetailsHeaderImageHeight.TabIndex = 76;
            this.spDetailsHeaderImageHeight.ValueChanged += new System.EventHandler(this.spDetailsHeaderImageHeight_ValueChanged);
            // 
            // lbTableSizeHeight
            // 
            this.lbTableSizeHeight.AccessibleDescription = "SizeHeight";
            this.lbTableSizeHeight.AutoSize = true;
            this.lbTableSizeHeight.Location = new System.Drawing.Point(114, 92);
            this.lbTableSizeHeight.Name = "lbTableSizeHeight";
            this.lbTableSizeHeight.Size = new System.Drawing.Size(49, 17);
            this.lbTableSizeHeight.TabIndex = 77;
            this.lbTableSizeHeight.Text = "Height";
            this.toolTip1.SetToolTip(this.lbTableSizeHeight, "The image height in millimeters.  The height and width will be auto adjusted if set to zero.\r\n");
            // 
            // cbDetailsHeaderImageAlign
            // 
            this.cbDetailsHeaderImageAlign.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDetailsHeaderImageAlign.FormattingEnabled = true;
            this.cbDetailsHeaderImageAlign.Location = new System.Drawing.Point(15, 111);
            this.cbDetailsHeaderImageAlign.Name = "cbDetailsHeaderImageAlign";
            this.cbDetailsHeaderImageAlign.Size = new System.Drawing.Size(82, 24);
            this.cbDetailsHeaderImageAlign.TabIndex = 75;
            this.cbDetailsHeaderImageAlign.SelectedIndexChanged += new System.EventHandler(this.cbDetailsHeaderImageAlign_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AccessibleDescription = "Alignment";
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 92);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(70, 17);
            this.label3.TabIndex = 74;
            this.label3.Text = "Alignment";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btDetailsHeaderImageLoad
            // 
            this.btDetailsHeaderImageLoad.AccessibleDescription = "DataLoad";
            this.btDetailsHeaderImageLoad.Location = new System.Drawing.Point(15, 23);
            this.btDetailsHeaderImageLoad.Name = "btDetailsHeaderImageLoad";
            this.btDetailsHeaderImageLoad.Size = new System.Drawing.Size(82, 25);
            this.btDetailsHeaderImageLoad.TabIndex = 0;
            this.btDetailsHeaderImageLoad.Text = "Load";
            this.btDetailsHeaderImageLoad.UseVisualStyleBackColor = true;
            this.btDetailsHeaderImageLoad.Click += new System.EventHandler(this.btDetailsHeaderImageLoad_Click);
            // 
            // btDetailsHeaderImageClear
            // 
            this.btDetailsHeaderImageClear.AccessibleDescription = "DataClear";
            this.btDetailsHeaderImageClear.Location = new System.Drawing.Point(15, 52);
            this.btDetailsHeaderImageClear.Name = "btDetailsHeaderImageClear";
            this.btDetailsHeaderImageClear.Size = new System.Drawing.Size(82, 25);
            this.btDetailsHeaderImageClear.TabIndex = 1;
            this.btDetailsHeaderImageClear.Text = "Clear";
            this.btDetailsHeaderImageClear.UseVisualStyleBackColor = true;
            this.btDetailsHeaderImageClear.Click += new System.EventHandler(this.btDetailsHeaderImageClear_Click);
            // 
            // pcDetailsHeaderImage
            // 
            this.pcDetailsHeaderImage.Location = new System.Drawing.Point(103, 21);
            this.pcDetailsHeaderImage.Name = "pcDetailsHeaderImage";
            this.pcDetailsHeaderImage.Size = new System.Drawing.Size(25, 30);
            this.pcDetailsHeaderImage.TabIndex = 3;
            this.pcDetailsHeaderImage.TabStop = false;
            // 
            // gpHeaderMargin
            // 
            this.gpHeaderMargin.AccessibleDescription = "SizeMargin";
            this.gpHeaderMargin.Controls.Add(this.spDetailsHeaderMarginRight);
            this.gpHeaderMargin.Controls.Add(this.spDetailsHeaderMarginLeft);
            this.gpHeaderMargin.Controls.Add(this.spDetailsHeaderMarginBottom);
            this.gpHeaderMargin.Controls.Add(this.spDetailsHeaderMarginTop);
            this.gpHeaderMargin.Location = new System.Drawing.Point(387, 18);
            this.gpHeaderMargin.Name = "gpHeaderMargin";
            this.gpHeaderMargin.Size = new System.Drawing.Size(196, 87);
            this.gpHeaderMargin.TabIndex = 4;
            this.gpHeaderMargin.TabStop = false;
            this.gpHeaderMargin.Text = "Margins";
            // 
            // spDetailsHeaderMarginRight
            // 
            this.spDetailsHeaderMarginRight.AccessibleDescription = "|AlignmentRight";
            this.spDetailsHeaderMarginRight.Location = new System.Drawing.Point(133, 35);
            this.spDetailsHeaderMarginRight.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.spDetailsHeaderMarginRight.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this.spDetailsHeaderMarginRight.Name = "spDetailsHeaderMarginRight";
            this.spDetailsHeaderMarginRight.Size = new System.Drawing.Size(48, 22);
            this.spDetailsHeaderMarginRight.TabIndex = 85;
            this.spDetailsHeaderMarginRight.ValueChanged += new System.EventHandler(this.spDetailsHeaderMarginRight_ValueChanged);
            // 
            // spDetailsHeaderMarginLeft
            // 
            this.spDetailsHeaderMarginLeft.AccessibleDescription = "|AlignmentLeft";
            this.spDetailsHeaderMarginLeft.Location = new System.Drawing.Point(16, 35);
            this.spDetailsHeaderMarginLeft.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.spDetailsHeaderMarginLeft.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this.spDetailsHeaderMarginLeft.Name = "spDetailsHeaderMarginLeft";
            this.spDetailsHeaderMarginLeft.Size = new System.Drawing.Size(55, 22);
            this.spDetailsHeaderMarginLeft.TabIndex = 84;
            this.spDetailsHeaderMarginLeft.ValueChanged += new System.EventHandler(this.spDetailsHeaderMarginLeft_ValueChanged);
            // 
            // spDetailsHeaderMarginBottom
            // 
            this.spDetailsHeaderMarginBottom.AccessibleDescription = "|LocationBottom";
            this.spDetailsHeaderMarginBottom.Location = new System.Drawing.Point(77, 52);
            this.spDetailsHeaderMarginBottom.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.spDetailsHeaderMarginBottom.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this.spDetailsHeaderMarginBottom.Name = "spDetailsHeaderMarginBottom";
            this.spDetailsHeaderMarginBottom.Size = new System.Drawing.Size(50, 22);
            this.spDetailsHeaderMarginBottom.TabIndex = 83;
            this.spDetailsHeaderMarginBottom.ValueChanged += new System.EventHandler(this.spDetailsHeaderMarginBottom_ValueChanged);
            // 
            // spDetailsHeaderMarginTop
            // 
            this.spDetailsHeaderMarginTop.AccessibleDescription = "|LocationTop";
            this.spDetailsHeaderMarginTop.Location = new System.Drawing.Point(77, 24);
            this.spDetailsHeaderMarginTop.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.spDetailsHeaderMarginTop.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this.spDetailsHeaderMarginTop.Name = "spDetailsHeaderMarginTop";
            this.spDetailsHeaderMarginTop.Size = new System.Drawing.Size(50, 22);
            this.spDetailsHeaderMarginTop.TabIndex = 82;
            this.spDetailsHeaderMarginTop.ValueChanged += new System.EventHandler(this.spDetailsHeaderMarginTop_ValueChanged);
            // 
            // txDetailsDescription
            // 
            this.txDetailsDescription.Location = new System.Drawing.Point(179, 50);
            this.txDetailsDescription.Name = "txDetailsDescription";
            this.txDetailsDescription.Size = new System.Drawing.Size(272, 22);
            this.txDetailsDescription.TabIndex = 59;
            this.txDetailsDescription.TextChanged += new System.EventHandler(this.txDetailsDescription_TextChanged);
            // 
            // label6
            // 
            this.label6.AccessibleDescription = "Description";
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(176, 27);
            this.label6.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(79, 17);
            this.label6.TabIndex = 58;
            this.label6.Text = "Description";
            // 
            // txDetailsCode
            // 
            this.txDetailsCode.Location = new System.Drawing.Point(27, 50);
            this.txDetailsCode.Name = "txDetailsCode";
            this.txDetailsCode.Size = new System.Drawing.Size(126, 22);
            this.txDetailsCode.TabIndex = 57;
            this.txDetailsCode.TextChanged += new System.EventHandler(this.txDetailsCode_TextChanged);
            // 
            // label5
            // 
            this.label5.AccessibleDescription = "Code";
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(24, 27);
            this.label5.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(45, 17);
            this.label5.TabIndex = 56;
            this.label5.Text = "Code";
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
            this.ckDetailsEnabled.CheckedChanged += new System.EventHandler(this.ckDetailsEnabled_CheckedChanged);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog";
            // 
            // button1
            // 
            this.button1.AccessibleDescription = "ButtonHelp";
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button1.Location = new System.Drawing.Point(13, 757);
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
            this.btImportFile.Location = new System.Drawing.Point(474, 757);
            this.btImportFile.Margin = new System.Windows.Forms.Padding(4);
            this.btImportFile.Name = "btImportFile";
            this.btImportFile.Size = new System.Drawing.Size(129, 34);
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
            this.btExport.Location = new System.Drawing.Point(349, 757);
            this.btExport.Margin = new System.Windows.Forms.Padding(4);
            this.btExport.Name = "btExport";
            this.btExport.Size = new System.Drawing.Size(117, 34);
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
            // btSideRefresh
            // 
            this.btSideRefresh.AccessibleDescription = "|RefreshDisplay";
            this.btSideRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btSideRefresh.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btSideRefresh.ImageList = this.imageListMain;
            this.btSideRefresh.Location = new System.Drawing.Point(1006, 151);
            this.btSideRefresh.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btSideRefresh.Name = "btSideRefresh";
            this.btSideRefresh.Size = new System.Drawing.Size(30, 33);
            this.btSideRefresh.TabIndex = 54;
            this.btSideRefresh.UseVisualStyleBackColor = true;
            this.btSideRefresh.Click += new System.EventHandler(this.btSideRefresh_Click);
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
            this.btSideCopy.Click += new System.EventHandler(this.btSideCopy_Click);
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
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 9000;
            this.toolTip1.InitialDelay = 300;
            this.toolTip1.ReshowDelay = 100;
            // 
            // ckDetailsHeaderApplyFilterCriteria
            // 
            this.ckDetailsHeaderApplyFilterCriteria.AccessibleDescription = "FilterCriteria";
            this.ckDetailsHeaderApplyFilterCriteria.AutoSize = true;
            this.ckDetailsHeaderApplyFilterCriteria.Location = new System.Drawing.Point(180, 132);
            this.ckDetailsHeaderApplyFilterCriteria.Name = "ckDetailsHeaderApplyFilterCriteria";
            this.ckDetailsHeaderApplyFilterCriteria.Size = new System.Drawing.Size(110, 21);
            this.ckDetailsHeaderApplyFilterCriteria.TabIndex = 82;
            this.ckDetailsHeaderApplyFilterCriteria.Text = "Filter Criteria";
            this.toolTip1.SetToolTip(this.ckDetailsHeaderApplyFilterCriteria, "Show the filter criteria in the title description area of the report");
            this.ckDetailsHeaderApplyFilterCriteria.UseVisualStyleBackColor = true;
            this.ckDetailsHeaderApplyFilterCriteria.CheckedChanged += new System.EventHandler(this.ckDetailsHeaderApplyFilterCriteria_CheckedChanged);
            // 
            // ckDetailsFooterApplyFilterCriteria
            // 
            this.ckDetailsFooterApplyFilterCriteria.AccessibleDescription = "FilterCriteria";
            this.ckDetailsFooterApplyFilterCriteria.AutoSize = true;
            this.ckDetailsFooterApplyFilterCriteria.Location = new System.Drawing.Point(180, 136);
            this.ckDetailsFooterApplyFilterCriteria.Name = "ckDetailsFooterApplyFilterCriteria";
            this.ckDetailsFooterApplyFilterCriteria.Size = new System.Drawing.Size(110, 21);
            this.ckDetailsFooterApplyFilterCriteria.TabIndex = 83;
            this.ckDetailsFooterApplyFilterCriteria.Text = "Filter Criteria";
            this.toolTip1.SetToolTip(this.ckDetailsFooterApplyFilterCriteria, "Show the filter criteria in the title description area of the report");
            this.ckDetailsFooterApplyFilterCriteria.UseVisualStyleBackColor = true;
            this.ckDetailsFooterApplyFilterCriteria.CheckedChanged += new System.EventHandler(this.ckDetailsFooterApplyFilterCriteria_CheckedChanged);
            // 
            // QueryPublisherTemplates
            // 
            this.AccessibleDescription = "Templates";
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1045, 793);
            this.Controls.Add(this.btSideRefresh);
            this.Controls.Add(this.btSideCopy);
            this.Controls.Add(this.btSideDelete);
            this.Controls.Add(this.btSideNew);
            this.Controls.Add(this.btImportFile);
            this.Controls.Add(this.btExport);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.btClose);
            this.Controls.Add(this.gpDetails);
            this.Controls.Add(this.lvList);
            this.Controls.Add(this.btHelp);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "QueryPublisherTemplates";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Templates";
            this.Load += new System.EventHandler(this.QueryPublisherTemplates_Load);
            this.Shown += new System.EventHandler(this.QueryPublisherTemplates_Shown);
            this.gpDetails.ResumeLayout(false);
            this.gpDetails.PerformLayout();
            this.gpVersion.ResumeLayout(false);
            this.gpVersion.PerformLayout();
            this.gpDetailsFooter.ResumeLayout(false);
            this.gpDetailsFooter.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailsFooterImageWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailsFooterImageHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcDetailsFooterImage)).EndInit();
            this.groupBox3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.spDetailsFooterMarginRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailsFooterMarginLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailsFooterMarginBottom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailsFooterMarginTop)).EndInit();
            this.gpDetailsHeader.ResumeLayout(false);
            this.gpDetailsHeader.PerformLayout();
            this.gpHeaderImage.ResumeLayout(false);
            this.gpHeaderImage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailsHeaderImageWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailsHeaderImageHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcDetailsHeaderImage)).EndInit();
            this.gpHeaderMargin.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.spDetailsHeaderMarginRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailsHeaderMarginLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailsHeaderMarginBottom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailsHeaderMarginTop)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btClose;
        private System.Windows.Forms.Button btHelp;
        private System.Windows.Forms.ListView lvList;
        private System.Windows.Forms.ColumnHeader chCode;
        private System.Windows.Forms.ColumnHeader chName;
        private System.Windows.Forms.GroupBox gpDetails;
        public System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button btImportFile;
        private System.Windows.Forms.Button btExport;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.ImageList imageListMain;
        private System.Windows.Forms.Button btSideRefresh;
        private System.Windows.Forms.Button btSideCopy;
        private System.Windows.Forms.Button btSideDelete;
        private System.Windows.Forms.Button btSideNew;
        private System.Windows.Forms.CheckBox ckDetailsEnabled;
        private System.Windows.Forms.ColumnHeader chScope;
        private System.Windows.Forms.TextBox txDetailsDescription;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txDetailsCode;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox gpDetailsHeader;
        private System.Windows.Forms.GroupBox gpHeaderMargin;
        private System.Windows.Forms.PictureBox pcDetailsHeaderImage;
        private System.Windows.Forms.Button btDetailsHeaderImageLoad;
        private System.Windows.Forms.Button btDetailsHeaderImageClear;
        private System.Windows.Forms.GroupBox gpHeaderImage;
        private System.Windows.Forms.NumericUpDown spDetailsHeaderMarginRight;
        private System.Windows.Forms.NumericUpDown spDetailsHeaderMarginLeft;
        private System.Windows.Forms.NumericUpDown spDetailsHeaderMarginBottom;
        private System.Windows.Forms.NumericUpDown spDetailsHeaderMarginTop;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txDetailsHeaderTitle;
        private System.Windows.Forms.ComboBox cbDetailsHeaderTextAlign;
        private System.Windows.Forms.Label lbTitleAlignment;
        private System.Windows.Forms.CheckBox ckDetailsHeaderApplyPdf;
        private System.Windows.Forms.CheckBox ckDetailsHeaderApplyExcel;
        private System.Windows.Forms.Button btDetailsHeaderFontReset;
        private System.Windows.Forms.Button btDetailsHeaderFontSet;
        private System.Windows.Forms.TextBox txDetailsScope;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbDetailsHeaderImageAlign;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox gpDetailsFooter;
        private System.Windows.Forms.CheckBox ckDetailsFooterApplyPdf;
        private System.Windows.Forms.CheckBox ckDetailsFooterApplyExcel;
        private System.Windows.Forms.Button btDetailsFooterFontReset;
        private System.Windows.Forms.Button btDetailsFooterFontSet;
        private System.Windows.Forms.ComboBox cbDetailsFooterTextAlign;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox txDetailsFooterTitle;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ComboBox cbDetailsFooterImageAlign;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button btDetailsFooterImageLoad;
        private System.Windows.Forms.Button btDetailsFooterImageClear;
        private System.Windows.Forms.PictureBox pcDetailsFooterImage;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.NumericUpDown spDetailsFooterMarginRight;
        private System.Windows.Forms.NumericUpDown spDetailsFooterMarginLeft;
        private System.Windows.Forms.NumericUpDown spDetailsFooterMarginBottom;
        private System.Windows.Forms.NumericUpDown spDetailsFooterMarginTop;
        private System.Windows.Forms.CheckBox ckDetailsOwnerLock;
        private System.Windows.Forms.GroupBox gpVersion;
        private System.Windows.Forms.Label lbDetailsModifiedBy;
        private System.Windows.Forms.TextBox txDetailsVersionMajor;
        private System.Windows.Forms.TextBox txDetailsVersionMinor;
        private System.Windows.Forms.TextBox txDetailsVersionRev;
        private System.Windows.Forms.Button btDetailsHistory;
        private System.Windows.Forms.Label lbDetailsVersion;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.FontDialog fontDialog1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.NumericUpDown spDetailsFooterImageWidth;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.NumericUpDown spDetailsFooterImageHeight;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.NumericUpDown spDetailsHeaderImageWidth;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.NumericUpDown spDetailsHeaderImageHeight;
        private System.Windows.Forms.Label lbTableSizeHeight;
        private System.Windows.Forms.CheckBox ckDetailsFooterApplyFilterCriteria;
        private System.Windows.Forms.CheckBox ckDetailsHeaderApplyFilterCriteria;
    }
}
