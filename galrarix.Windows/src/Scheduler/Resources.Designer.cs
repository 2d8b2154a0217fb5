namespace galrarix.Windows.Scheduler
{
    partial class Resources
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
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem(new string[] {
            "test",
            "Automatic"}, -1);
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Resources));
            this.btOK = new System.Windows.Forms.Button();
            this.btHelp = new System.Windows.Forms.Button();
            this.lvDetails = new System.Windows.Forms.ListView();
            this.clCode = new System.Windows.Forms.ColumnHeader();
            this.clTitle = new System.Windows.Forms.ColumnHeader();
            this.clDetails = new System.Windows.Forms.ColumnHeader();
            this.imageListMain = new System.Windows.Forms.ImageList(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.ckDetailsDeploy = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.lbDetailsCode = new System.Windows.Forms.Label();
            this.btSync = new System.Windows.Forms.Button();
            this.btExport = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btReportLink = new System.Windows.Forms.Button();
            this.lbDetailLink = new System.Windows.Forms.Label();
            this.btPreview = new System.Windows.Forms.Button();
            this.txDetailsCode = new System.Windows.Forms.TextBox();
            this.txDetailsPath = new System.Windows.Forms.TextBox();
            this.gpDetails = new System.Windows.Forms.GroupBox();
            this.opDetailCatgoryFolder = new System.Windows.Forms.RadioButton();
            this.gpDetailsFileMode = new System.Windows.Forms.GroupBox();
            this.btActionWritebackFileStatusLookup2 = new System.Windows.Forms.Button();
            this.opDetailCatgoryText = new System.Windows.Forms.RadioButton();
            this.opDetailCatgoryFile = new System.Windows.Forms.RadioButton();
            this.gpDetailsTextMode = new System.Windows.Forms.GroupBox();
            this.btTextPopoutEdit = new System.Windows.Forms.Button();
            this.txDetailsTextContent = new System.Windows.Forms.TextBox();
            this.gpVersion = new System.Windows.Forms.GroupBox();
            this.txVersionMajor = new System.Windows.Forms.TextBox();
            this.txVersionMinor = new System.Windows.Forms.TextBox();
            this.txVersionRev = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.txDetailsDescription = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btResourceDelete = new System.Windows.Forms.Button();
            this.btResourceNew = new System.Windows.Forms.Button();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.btEdit = new System.Windows.Forms.Button();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.btCancel = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.gpDetails.SuspendLayout();
            this.gpDetailsFileMode.SuspendLayout();
            this.gpDetailsTextMode.SuspendLayout();
            this.gpVersion.SuspendLayout();
            this.SuspendLayout();
            // 
            // btOK
            // 
            this.btOK.AccessibleDescription = "ButtonClose";
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.Location = new System.Drawing.Point(778, 592);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(120, 32);
            this.btOK.TabIndex = 26;
            this.btOK.Text = "&Close";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // btHelp
            // 
            this.btHelp.AccessibleDescription = "ButtonHelp";
            this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btHelp.Location = new System.Drawing.Point(15, 592);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(110, 33);
            this.btHelp.TabIndex = 25;
            this.btHelp.Text = "&Help";
            this.btHelp.UseVisualStyleBackColor = true;
            this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
            // 
            // lvDetails
            // 
            this.lvDetails.AccessibleDescription = "";
            this.lvDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvDetails.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.clCode,
            this.clTitle,
            this.clDetails});
            this.lvDetails.FullRowSelect = true;
            this.lvDetails.GridLines = true;
            this.lvDetails.HideSelection = false;
            this.lvDetails.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1});
            this.lvDetails.LargeImageList = this.imageListMain;
            this.lvDetails.Location = new System.Drawing.Point(15, 10);
            this.lvDetails.MultiSelect = false;
            this.lvDetails.Name = "lvDetails";
            this.lvDetails.Size = new System.Drawing.Size(980, 187);
            this.lvDetails.SmallImageList = this.imageListMain;
            this.lvDetails.TabIndex = 24;
            this.lvDetails.UseCompatibleStateImageBehavior = false;
            this.lvDetails.View = System.Windows.Forms.View.Details;
            this.lvDetails.SelectedIndexChanged += new System.EventHandler(this.lvDetails_SelectedIndexChanged);
            // 
            // clCode
            // 
            this.clCode.Text = "Code";
            this.clCode.Width = 120;
            // 
            // clTitle
            // 
            this.clTitle.Text = "Title";
            this.clTitle.Width = 250;
            // 
            // clDetails
            // 
            this.clDetails.Text = "Details";
            this.clDetails.Width = 300;
            // 
            // imageListMain
            // 
            this.imageListMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListMain.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListMain.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 9000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // 
            // ckDetailsDeploy
            // 
            this.ckDetailsDeploy.AccessibleDescription = "Deploy";
            this.ckDetailsDeploy.AutoSize = true;
            this.ckDetailsDeploy.Location = new System.Drawing.Point(15, 82);
            this.ckDetailsDeploy.Name = "ckDetailsDeploy";
            this.ckDetailsDeploy.Size = new System.Drawing.Size(74, 21);
            this.ckDetailsDeploy.TabIndex = 8;
            this.ckDetailsDeploy.Text = "Deploy";
            this.toolTip1.SetToolTip(this.ckDetailsDeploy, "To force the file to deploy to the file system, turn on deploy.\r\n\r\nThe file will only be deployed if the file does not already exist or it's an older date time.\r\n\r\n");
            this.ckDetailsDeploy.UseVisualStyleBackColor = true;
            this.ckDetailsDeploy.CheckedChanged += new System.EventHandler(this.ckDetailsDeploy_CheckedChanged);
            // 
            // label2
            // 
            this.label2.AccessibleDescription = "DataPath";
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 24);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(37, 17);
            this.label2.TabIndex = 6;
            this.label2.Text = "Path";
            this.toolTip1.SetToolTip(this.label2, resources.GetString("label2.ToolTip"));
            // 
            // lbDetailsCode
            // 
            this.lbDetailsCode.AccessibleDescription = "Code";
            this.lbDetailsCode.AutoSize = true;
            this.lbDetailsCode.Location = new System.Drawing.Point(23, 27);
            this.lbDetailsCode.Name = "lbDetailsCode";
            this.lbDetailsCode.Size = new System.Drawing.Size(41, 17);
            this.lbDetailsCode.TabIndex = 2;
            this.lbDetailsCode.Text = "Code";
            this.toolTip1.SetToolTip(this.lbDetailsCode, resources.GetString("lbDetailsCode.ToolTip"));
            // 
            // btSync
            // 
            this.btSync.AccessibleDescription = "DataSync";
            this.btSync.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btSync.Location = new System.Drawing.Point(555, 592);
            this.btSync.Name = "btSync";
            this.btSync.Size = new System.Drawing.Size(120, 32);
            this.btSync.TabIndex = 42;
            this.btSync.Text = "Sync";
            this.toolTip1.SetToolTip(this.btSync, "Force a sync of the Resources with the file system\r\n\r\nWhere required new versions of files will be imported and \r\nwhen deploy is on files will be exported if required.");
            this.btSync.UseVisualStyleBackColor = true;
            this.btSync.Click += new System.EventHandler(this.btSync_Click);
            // 
            // btExport
            // 
            this.btExport.AccessibleDescription = "DataExport";
            this.btExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btExport.Location = new System.Drawing.Point(388, 592);
            this.btExport.Name = "btExport";
            this.btExport.Size = new System.Drawing.Size(120, 32);
            this.btExport.TabIndex = 43;
            this.btExport.Text = "Export";
            this.toolTip1.SetToolTip(this.btExport, "Force the export of a Task resource to the file system.");
            this.btExport.UseVisualStyleBackColor = true;
            this.btExport.Click += new System.EventHandler(this.btExport_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.AccessibleDescription = "DataReference";
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.btReportLink);
            this.groupBox1.Controls.Add(this.lbDetailLink);
            this.groupBox1.Location = new System.Drawing.Point(319, 21);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(678, 59);
            this.groupBox1.TabIndex = 117;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Reference";
            this.toolTip1.SetToolTip(this.groupBox1, resources.GetString("groupBox1.ToolTip"));
            // 
            // btReportLink
            // 
            this.btReportLink.AccessibleDescription = "DataCopy";
            this.btReportLink.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btReportLink.Location = new System.Drawing.Point(570, 21);
            this.btReportLink.Name = "btReportLink";
            this.btReportLink.Size = new System.Drawing.Size(91, 25);
            this.btReportLink.TabIndex = 117;
            this.btReportLink.Text = "Copy";
            this.btReportLink.UseVisualStyleBackColor = true;
            this.btReportLink.Click += new System.EventHandler(this.btReportLink_Click);
            // 
            // lbDetailLink
            // 
            this.lbDetailLink.AutoSize = true;
            this.lbDetailLink.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbDetailLink.ForeColor = System.Drawing.Color.Blue;
            this.lbDetailLink.Location = new System.Drawing.Point(23, 28);
            this.lbDetailLink.Name = "lbDetailLink";
            this.lbDetailLink.Size = new System.Drawing.Size(18, 18);
            this.lbDetailLink.TabIndex = 116;
            this.lbDetailLink.Text = "..";
            this.toolTip1.SetToolTip(this.lbDetailLink, resources.GetString("lbDetailLink.ToolTip"));
            // 
            // btPreview
            // 
            this.btPreview.AccessibleDescription = "DataPreview";
            this.btPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btPreview.Location = new System.Drawing.Point(263, 592);
            this.btPreview.Name = "btPreview";
            this.btPreview.Size = new System.Drawing.Size(120, 32);
            this.btPreview.TabIndex = 44;
            this.btPreview.Text = "Preview";
            this.toolTip1.SetToolTip(this.btPreview, ".");
            this.btPreview.UseVisualStyleBackColor = true;
            this.btPreview.Click += new System.EventHandler(this.btPreview_Click);
            // 
            // txDetailsCode
            // 
            this.txDetailsCode.Location = new System.Drawing.Point(27, 47);
            this.txDetailsCode.Name = "txDetailsCode";
            this.txDetailsCode.Size = new System.Drawing.Size(227, 22);
            this.txDetailsCode.TabIndex = 3;
            this.txDetailsCode.TextChanged += new System.EventHandler(this.txDetailsCode_TextChanged);
            // 
            // txDetailsPath
            // 
            this.txDetailsPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txDetailsPath.Location = new System.Drawing.Point(16, 44);
            this.txDetailsPath.Name = "txDetailsPath";
            this.txDetailsPath.Size = new System.Drawing.Size(457, 22);
            this.txDetailsPath.TabIndex = 7;
            this.txDetailsPath.TextChanged += new System.EventHandler(this.txDetailsPath_TextChanged);
            // 
            // gpDetails
            // 
            this.gpDetails.AccessibleDescription = "DetailsInformation";
            this.gpDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpDetails.Controls.Add(this.opDetailCatgoryFolder);
            this.gpDetails.Controls.Add(this.gpDetailsFileMode);
            this.gpDetails.Controls.Add(this.opDetailCatgoryText);
            this.gpDetails.Controls.Add(this.opDetailCatgoryFile);
            this.gpDetails.Controls.Add(this.gpDetailsTextMode);
            this.gpDetails.Controls.Add(this.groupBox1);
            this.gpDetails.Controls.Add(this.gpVersion);
            this.gpDetails.Controls.Add(this.txDetailsDescription);
            this.gpDetails.Controls.Add(this.label1);
            this.gpDetails.Controls.Add(this.txDetailsCode);
            this.gpDetails.Controls.Add(this.lbDetailsCode);
            this.gpDetails.Location = new System.Drawing.Point(15, 203);
            this.gpDetails.Name = "gpDetails";
            this.gpDetails.Size = new System.Drawing.Size(1017, 383);
            this.gpDetails.TabIndex = 27;
            this.gpDetails.TabStop = false;
            this.gpDetails.Text = "Details";
            // 
            // opDetailCatgoryFolder
            // 
            this.opDetailCatgoryFolder.AccessibleDescription = "Folder";
            this.opDetailCatgoryFolder.AutoSize = true;
            this.opDetailCatgoryFolder.Location = new System.Drawing.Point(209, 136);
            this.opDetailCatgoryFolder.Name = "opDetailCatgoryFolder";
            this.opDetailCatgoryFolder.Size = new System.Drawing.Size(69, 21);
            this.opDetailCatgoryFolder.TabIndex = 122;
            this.opDetailCatgoryFolder.TabStop = true;
            this.opDetailCatgoryFolder.Text = "Folder";
            this.opDetailCatgoryFolder.UseVisualStyleBackColor = true;
            this.opDetailCatgoryFolder.CheckedChanged += new System.EventHandler(this.opDetailCatgoryFolder_CheckedChanged);
            // 
            // gpDetailsFileMode
            // 
            this.gpDetailsFileMode.AccessibleDescription = "FileAttributes";
            this.gpDetailsFileMode.Controls.Add(this.txDetailsPath);
            this.gpDetailsFileMode.Controls.Add(this.label2);
            this.gpDetailsFileMode.Controls.Add(this.ckDetailsDeploy);
            this.gpDetailsFileMode.Controls.Add(this.btActionWritebackFileStatusLookup2);
            this.gpDetailsFileMode.Location = new System.Drawing.Point(20, 163);
            this.gpDetailsFileMode.Name = "gpDetailsFileMode";
            this.gpDetailsFileMode.Size = new System.Drawing.Size(536, 214);
            this.gpDetailsFileMode.TabIndex = 121;
            this.gpDetailsFileMode.TabStop = false;
            this.gpDetailsFileMode.Text = "File Attributes";
            this.gpDetailsFileMode.Visible = false;
            // 
            // btActionWritebackFileStatusLookup2
            // 
            this.btActionWritebackFileStatusLookup2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btActionWritebackFileStatusLookup2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionWritebackFileStatusLookup2.Location = new System.Drawing.Point(480, 41);
            this.btActionWritebackFileStatusLookup2.Margin = new System.Windows.Forms.Padding(4);
            this.btActionWritebackFileStatusLookup2.Name = "btActionWritebackFileStatusLookup2";
            this.btActionWritebackFileStatusLookup2.Size = new System.Drawing.Size(36, 25);
            this.btActionWritebackFileStatusLookup2.TabIndex = 113;
            this.btActionWritebackFileStatusLookup2.Text = "...";
            this.btActionWritebackFileStatusLookup2.UseVisualStyleBackColor = true;
            this.btActionWritebackFileStatusLookup2.Click += new System.EventHandler(this.btActionWritebackFileStatusLookup2_Click);
            // 
            // opDetailCatgoryText
            // 
            this.opDetailCatgoryText.AccessibleDescription = "Text";
            this.opDetailCatgoryText.AutoSize = true;
            this.opDetailCatgoryText.Location = new System.Drawing.Point(122, 136);
            this.opDetailCatgoryText.Name = "opDetailCatgoryText";
            this.opDetailCatgoryText.Size = new System.Drawing.Size(56, 21);
            this.opDetailCatgoryText.TabIndex = 120;
            this.opDetailCatgoryText.TabStop = true;
            this.opDetailCatgoryText.Text = "Text";
            this.opDetailCatgoryText.UseVisualStyleBackColor = true;
            this.opDetailCatgoryText.CheckedChanged += new System.EventHandler(this.opDetailCatgoryText_CheckedChanged);
            // 
            // opDetailCatgoryFile
            // 
            this.opDetailCatgoryFile.AccessibleDescription = "File";
            this.opDetailCatgoryFile.AutoSize = true;
            this.opDetailCatgoryFile.Location = new System.Drawing.Point(25, 136);
            this.opDetailCatgoryFile.Name = "opDetailCatgoryFile";
            this.opDetailCatgoryFile.Size = new System.Drawing.Size(51, 21);
            this.opDetailCatgoryFile.TabIndex = 119;
            this.opDetailCatgoryFile.TabStop = true;
            this.opDetailCatgoryFile.Text = "File";
            this.opDetailCatgoryFile.UseVisualStyleBackColor = true;
            this.opDetailCatgoryFile.CheckedChanged += new System.EventHandler(this.opDetailCatgoryFile_CheckedChanged);
            // 
            // gpDetailsTextMode
            // 
            this.gpDetailsTextMode.AccessibleDescription = "Content";
            this.gpDetailsTextMode.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpDetailsTextMode.Controls.Add(this.btTextPopoutEdit);
            this.gpDetailsTextMode.Controls.Add(this.txDetailsTextContent);
            this.gpDetailsTextMode.Location = new System.Drawing.Point(573, 163);
            this.gpDetailsTextMode.Name = "gpDetailsTextMode";
            this.gpDetailsTextMode.Size = new System.Drawing.Size(395, 214);
            this.gpDetailsTextMode.TabIndex = 118;
            this.gpDetailsTextMode.TabStop = false;
            this.gpDetailsTextMode.Text = "Content";
            this.gpDetailsTextMode.Visible = false;
            // 
            // btTextPopoutEdit
            // 
            this.btTextPopoutEdit.AccessibleDescription = "EditPopOut";
            this.btTextPopoutEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btTextPopoutEdit.Location = new System.Drawing.Point(233, 7);
            this.btTextPopoutEdit.Margin = new System.Windows.Forms.Padding(4);
            this.btTextPopoutEdit.Name = "btTextPopoutEdit";
            this.btTextPopoutEdit.Size = new System.Drawing.Size(155, 27);
            this.btTextPopoutEdit.TabIndex = 160;
            this.btTextPopoutEdit.Text = "Pop Out Edit";
            this.btTextPopoutEdit.UseVisualStyleBackColor = true;
            this.btTextPopoutEdit.Click += new System.EventHandler(this.btTextPopoutEdit_Click);
            // 
            // txDetailsTextContent
            // 
            this.txDetailsTextContent.AcceptsReturn = true;
            this.txDetailsTextContent.AcceptsTab = true;
            this.txDetailsTextContent.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txDetailsTextContent.Font = new System.Drawing.Font("Courier New", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txDetailsTextContent.Location = new System.Drawing.Point(25, 41);
            this.txDetailsTextContent.MaxLength = 0;
            this.txDetailsTextContent.Multiline = true;
            this.txDetailsTextContent.Name = "txDetailsTextContent";
            this.txDetailsTextContent.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txDetailsTextContent.Size = new System.Drawing.Size(361, 167);
            this.txDetailsTextContent.TabIndex = 0;
            this.txDetailsTextContent.TextChanged += new System.EventHandler(this.txDetailsTextContent_TextChanged);
            this.txDetailsTextContent.Leave += new System.EventHandler(this.txDetailsTextContent_Leave);
            // 
            // gpVersion
            // 
            this.gpVersion.AccessibleDescription = "Version";
            this.gpVersion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpVersion.Controls.Add(this.txVersionMajor);
            this.gpVersion.Controls.Add(this.txVersionMinor);
            this.gpVersion.Controls.Add(this.txVersionRev);
            this.gpVersion.Controls.Add(this.label4);
            this.gpVersion.Controls.Add(this.label5);
            this.gpVersion.Controls.Add(this.label6);
            this.gpVersion.Location = new System.Drawing.Point(916, 127);
            this.gpVersion.Margin = new System.Windows.Forms.Padding(4);
            this.gpVersion.Name = "gpVersion";
            this.gpVersion.Padding = new System.Windows.Forms.Padding(4);
            this.gpVersion.Size = new System.Drawing.Size(476, 67);
            this.gpVersion.TabIndex = 114;
            this.gpVersion.TabStop = false;
            this.gpVersion.Text = "Version";
            this.gpVersion.Visible = false;
            // 
            // txVersionMajor
            // 
            this.txVersionMajor.Location = new System.Drawing.Point(68, 36);
            this.txVersionMajor.Margin = new System.Windows.Forms.Padding(4);
            this.txVersionMajor.MaxLength = 4;
            this.txVersionMajor.Name = "txVersionMajor";
            this.txVersionMajor.Size = new System.Drawing.Size(56, 22);
            this.txVersionMajor.TabIndex = 11;
            this.txVersionMajor.TextChanged += new System.EventHandler(this.txVersionMajor_TextChanged);
            // 
            // txVersionMinor
            // 
            this.txVersionMinor.Location = new System.Drawing.Point(154, 36);
            this.txVersionMinor.Margin = new System.Windows.Forms.Padding(4);
            this.txVersionMinor.MaxLength = 4;
            this.txVersionMinor.Name = "txVersionMinor";
            this.txVersionMinor.Size = new System.Drawing.Size(56, 22);
            this.txVersionMinor.TabIndex = 12;
            this.txVersionMinor.TextChanged += new System.EventHandler(this.txVersionMinor_TextChanged);
            // 
            // txVersionRev
            // 
            this.txVersionRev.Location = new System.Drawing.Point(237, 36);
            this.txVersionRev.Margin = new System.Windows.Forms.Padding(4);
            this.txVersionRev.MaxLength = 4;
            this.txVersionRev.Name = "txVersionRev";
            this.txVersionRev.Size = new System.Drawing.Size(55, 22);
            this.txVersionRev.TabIndex = 14;
            this.txVersionRev.TextChanged += new System.EventHandler(this.txVersionRev_TextChanged);
            // 
            // label4
            // 
            this.label4.AccessibleDescription = "VersionRevision";
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(233, 16);
            this.label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(62, 17);
            this.label4.TabIndex = 16;
            this.label4.Text = "Revision";
            // 
            // label5
            // 
            this.label5.AccessibleDescription = "VersionMinor";
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(152, 16);
            this.label5.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(43, 17);
            this.label5.TabIndex = 15;
            this.label5.Text = "Minor";
            // 
            // label6
            // 
            this.label6.AccessibleDescription = "VersionMajor";
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(68, 16);
            this.label6.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(43, 17);
            this.label6.TabIndex = 13;
            this.label6.Text = "Major";
            // 
            // txDetailsDescription
            // 
            this.txDetailsDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txDetailsDescription.Location = new System.Drawing.Point(27, 92);
            this.txDetailsDescription.Name = "txDetailsDescription";
            this.txDetailsDescription.Size = new System.Drawing.Size(970, 22);
            this.txDetailsDescription.TabIndex = 5;
            this.txDetailsDescription.TextChanged += new System.EventHandler(this.txDetailsDescription_TextChanged);
            // 
            // label1
            // 
            this.label1.AccessibleDescription = "Description";
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(23, 72);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(79, 17);
            this.label1.TabIndex = 4;
            this.label1.Text = "Description";
            // 
            // btResourceDelete
            // 
            this.btResourceDelete.AccessibleDescription = "|Delete";
            this.btResourceDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btResourceDelete.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btResourceDelete.ImageList = this.imageListMain;
            this.btResourceDelete.Location = new System.Drawing.Point(1002, 46);
            this.btResourceDelete.Margin = new System.Windows.Forms.Padding(4, 1, 4, 1);
            this.btResourceDelete.Name = "btResourceDelete";
            this.btResourceDelete.Size = new System.Drawing.Size(30, 34);
            this.btResourceDelete.TabIndex = 41;
            this.btResourceDelete.UseVisualStyleBackColor = true;
            this.btResourceDelete.Click += new System.EventHandler(this.btResourceDelete_Click);
            // 
            // btResourceNew
            // 
            this.btResourceNew.AccessibleDescription = "|ItemNew";
            this.btResourceNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btResourceNew.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btResourceNew.ImageList = this.imageListMain;
            this.btResourceNew.Location = new System.Drawing.Point(1002, 10);
            this.btResourceNew.Margin = new System.Windows.Forms.Padding(4, 1, 4, 1);
            this.btResourceNew.Name = "btResourceNew";
            this.btResourceNew.Size = new System.Drawing.Size(30, 34);
            this.btResourceNew.TabIndex = 40;
            this.btResourceNew.UseVisualStyleBackColor = true;
            this.btResourceNew.Click += new System.EventHandler(this.btResourceNew_Click);
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = "openFileDialog";
            // 
            // btEdit
            // 
            this.btEdit.AccessibleDescription = "Edit";
            this.btEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btEdit.Location = new System.Drawing.Point(137, 592);
            this.btEdit.Name = "btEdit";
            this.btEdit.Size = new System.Drawing.Size(120, 32);
            this.btEdit.TabIndex = 45;
            this.btEdit.Text = "Edit";
            this.btEdit.UseVisualStyleBackColor = true;
            this.btEdit.Click += new System.EventHandler(this.btEdit_Click);
            // 
            // folderBrowserDialog
            // 
            this.folderBrowserDialog.RootFolder = System.Environment.SpecialFolder.Personal;
            // 
            // btCancel
            // 
            this.btCancel.AccessibleDescription = "ButtonCancel";
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.Location = new System.Drawing.Point(904, 592);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(127, 32);
            this.btCancel.TabIndex = 47;
            this.btCancel.Text = "&Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Visible = false;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // Resources
            // 
            this.AccessibleDescription = "Resources";
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1036, 628);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btEdit);
            this.Controls.Add(this.btPreview);
            this.Controls.Add(this.btExport);
            this.Controls.Add(this.btSync);
            this.Controls.Add(this.btResourceDelete);
            this.Controls.Add(this.btResourceNew);
            this.Controls.Add(this.gpDetails);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.btHelp);
            this.Controls.Add(this.lvDetails);
            this.Name = "Resources";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Resources";
            this.Load += new System.EventHandler(this.Resources_Load);
            this.Shown += new System.EventHandler(this.Resources_Shown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.gpDetails.ResumeLayout(false);
            this.gpDetails.PerformLayout();
            this.gpDetailsFileMode.ResumeLayout(false);
            this.gpDetailsFileMode.PerformLayout();
            this.gpDetailsTextMode.ResumeLayout(false);
            this.gpDetailsTextMode.PerformLayout();
            this.gpVersion.ResumeLayout(false);
            this.gpVersion.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.Button btHelp;
        private System.Windows.Forms.ListView lvDetails;
        private System.Windows.Forms.ColumnHeader clCode;
        private System.Windows.Forms.ColumnHeader clTitle;
        private System.Windows.Forms.ImageList imageListMain;
        private System.Windows.Forms.ColumnHeader clDetails;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.GroupBox gpDetails;
        private System.Windows.Forms.TextBox txDetailsPath;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txDetailsDescription;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txDetailsCode;
        private System.Windows.Forms.Label lbDetailsCode;
        private System.Windows.Forms.Button btResourceDelete;
        private System.Windows.Forms.Button btResourceNew;
        private System.Windows.Forms.CheckBox ckDetailsDeploy;
        private System.Windows.Forms.Button btActionWritebackFileStatusLookup2;
        public System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.GroupBox gpVersion;
        private System.Windows.Forms.TextBox txVersionMajor;
        private System.Windows.Forms.TextBox txVersionMinor;
        private System.Windows.Forms.TextBox txVersionRev;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button btSync;
        private System.Windows.Forms.Button btExport;
        private System.Windows.Forms.Label lbDetailLink;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btReportLink;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.Button btPreview;
        private System.Windows.Forms.GroupBox gpDetailsFileMode;
        private System.Windows.Forms.RadioButton opDetailCatgoryText;
        private System.Windows.Forms.RadioButton opDetailCatgoryFile;
        private System.Windows.Forms.GroupBox gpDetailsTextMode;
        private System.Windows.Forms.TextBox txDetailsTextContent;
        private System.Windows.Forms.Button btTextPopoutEdit;
        private System.Windows.Forms.Button btEdit;
        private System.Windows.Forms.RadioButton opDetailCatgoryFolder;
        public System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        private System.Windows.Forms.Button btCancel;
    }
}
