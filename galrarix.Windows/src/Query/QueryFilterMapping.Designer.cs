namespace galrarix.Windows.Query
{
    partial class QueryFilterMapping
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QueryFilterMapping));
            btOK = new System.Windows.Forms.Button();
            btHelp = new System.Windows.Forms.Button();
            lvList = new System.Windows.Forms.ListView();
            clGroup = new System.Windows.Forms.ColumnHeader();
            clCode = new System.Windows.Forms.ColumnHeader();
            clCategory = new System.Windows.Forms.ColumnHeader();
            clTitle = new System.Windows.Forms.ColumnHeader();
            clMapping = new System.Windows.Forms.ColumnHeader();
            clLastModified = new System.Windows.Forms.ColumnHeader();
            clVersion = new System.Windows.Forms.ColumnHeader();
            clAuthor = new System.Windows.Forms.ColumnHeader();
            imageListMain = new System.Windows.Forms.ImageList(components);
            gpDetails = new System.Windows.Forms.GroupBox();
            txDescription = new System.Windows.Forms.TextBox();
            txCode = new System.Windows.Forms.TextBox();
            txMapping = new System.Windows.Forms.TextBox();
            txAuthor = new System.Windows.Forms.TextBox();
            btTextPopoutEdit = new System.Windows.Forms.Button();
            label10 = new System.Windows.Forms.Label();
            txCodePath = new System.Windows.Forms.TextBox();
            label3 = new System.Windows.Forms.Label();
            gpVersion = new System.Windows.Forms.GroupBox();
            lbLastModifiedBy = new System.Windows.Forms.Label();
            btHistory = new System.Windows.Forms.Button();
            txVersionMajor = new System.Windows.Forms.TextBox();
            txVersionMinor = new System.Windows.Forms.TextBox();
            txVersionRev = new System.Windows.Forms.TextBox();
            lbLastModified = new System.Windows.Forms.Label();
            label4 = new System.Windows.Forms.Label();
            label5 = new System.Windows.Forms.Label();
            label6 = new System.Windows.Forms.Label();
            ckEnabled = new System.Windows.Forms.CheckBox();
            label2 = new System.Windows.Forms.Label();
            cbCategory = new System.Windows.Forms.ComboBox();
            label1 = new System.Windows.Forms.Label();
            cbGroup = new System.Windows.Forms.ComboBox();
            lbGroup = new System.Windows.Forms.Label();
            lbDescription = new System.Windows.Forms.Label();
            lbCode = new System.Windows.Forms.Label();
            btSideRefresh = new System.Windows.Forms.Button();
            btSideClone = new System.Windows.Forms.Button();
            btSideDelete = new System.Windows.Forms.Button();
            btSideNew = new System.Windows.Forms.Button();
            toolTip1 = new System.Windows.Forms.ToolTip(components);
            btApply = new System.Windows.Forms.Button();
            btFindClose = new System.Windows.Forms.Button();
            LbFind = new System.Windows.Forms.Label();
            txFind = new System.Windows.Forms.TextBox();
            btExport = new System.Windows.Forms.Button();
            saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            openFileDialog = new System.Windows.Forms.OpenFileDialog();
            btImport = new System.Windows.Forms.Button();
            btCancel = new System.Windows.Forms.Button();
            lbAccessDenied = new System.Windows.Forms.Label();
            btMappingSystemProperties = new System.Windows.Forms.Button();
            btCodePathSystemProperties = new System.Windows.Forms.Button();
            gpDetails.SuspendLayout();
            gpVersion.SuspendLayout();
            SuspendLayout();
            // 
            // btOK
            // 
            btOK.AccessibleDescription = "ButtonClose";
            btOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btOK.Location = new System.Drawing.Point(868, 612);
            btOK.Name = "btOK";
            btOK.Size = new System.Drawing.Size(115, 33);
            btOK.TabIndex = 77;
            btOK.Text = "&Close";
            btOK.UseVisualStyleBackColor = true;
            btOK.Click += btOK_Click;
            // 
            // btHelp
            // 
            btHelp.AccessibleDescription = "ButtonHelp";
            btHelp.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            btHelp.Location = new System.Drawing.Point(11, 612);
            btHelp.Name = "btHelp";
            btHelp.Size = new System.Drawing.Size(107, 33);
            btHelp.TabIndex = 75;
            btHelp.Text = "&Help";
            btHelp.UseVisualStyleBackColor = true;
            btHelp.Click += btHelp_Click;
            // 
            // lvList
            // 
            lvList.AccessibleDescription = "Group|Code|Category|Description|ItemMapping|LastModified|Version|Author";
            lvList.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            lvList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { clGroup, clCode, clCategory, clTitle, clMapping, clLastModified, clVersion, clAuthor });
            lvList.FullRowSelect = true;
            lvList.GridLines = true;
            lvList.HideSelection = false;
            lvList.Location = new System.Drawing.Point(11, 10);
            lvList.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            lvList.MultiSelect = false;
            lvList.Name = "lvList";
            lvList.ShowGroups = false;
            lvList.Size = new System.Drawing.Size(934, 191);
            lvList.SmallImageList = imageListMain;
            lvList.TabIndex = 78;
            lvList.UseCompatibleStateImageBehavior = false;
            lvList.View = System.Windows.Forms.View.Details;
            lvList.ColumnClick += lvList_ColumnClick;
            lvList.SelectedIndexChanged += lvList_SelectedIndexChanged;
            // 
            // clGroup
            // 
            clGroup.Text = "Group";
            clGroup.Width = 90;
            // 
            // clCode
            // 
            clCode.Text = "Code";
            clCode.Width = 100;
            // 
            // clCategory
            // 
            clCategory.Text = "Category";
            clCategory.Width = 90;
            // 
            // clTitle
            // 
            clTitle.Text = "Title";
            clTitle.Width = 200;
            // 
            // clMapping
            // 
            clMapping.Text = "Mapping";
            clMapping.Width = 300;
            // 
            // clLastModified
            // 
            clLastModified.Width = 120;
            // 
            // clAuthor
            // 
            clAuthor.Width = 180;
            // 
            // imageListMain
            // 
            imageListMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            imageListMain.ImageSize = new System.Drawing.Size(16, 16);
            imageListMain.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // gpDetails
            // 
            gpDetails.AccessibleDescription = "DetailsInformation";
            gpDetails.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            gpDetails.Controls.Add(btCodePathSystemProperties);
            gpDetails.Controls.Add(btMappingSystemProperties);
            gpDetails.Controls.Add(txDescription);
            gpDetails.Controls.Add(txCode);
            gpDetails.Controls.Add(txMapping);
            gpDetails.Controls.Add(txAuthor);
            gpDetails.Controls.Add(btTextPopoutEdit);
            gpDetails.Controls.Add(label10);
            gpDetails.Controls.Add(txCodePath);
            gpDetails.Controls.Add(label3);
            gpDetails.Controls.Add(gpVersion);
            gpDetails.Controls.Add(ckEnabled);
            gpDetails.Controls.Add(label2);
            gpDetails.Controls.Add(cbCategory);
            gpDetails.Controls.Add(label1);
            gpDetails.Controls.Add(cbGroup);
            gpDetails.Controls.Add(lbGroup);
            gpDetails.Controls.Add(lbDescription);
            gpDetails.Controls.Add(lbCode);
            gpDetails.Location = new System.Drawing.Point(12, 207);
            gpDetails.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            gpDetails.Name = "gpDetails";
            gpDetails.Padding = new System.Windows.Forms.Padding(4, 3, 4, 3);
            gpDetails.Size = new System.Drawing.Size(972, 398);
            gpDetails.TabIndex = 79;
            gpDetails.TabStop = false;
            gpDetails.Text = "Details";
            // 
            // txDescription
            // 
            txDescription.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txDescription.Location = new System.Drawing.Point(20, 81);
            txDescription.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            txDescription.MaxLength = 500;
            txDescription.Name = "txDescription";
            txDescription.Size = new System.Drawing.Size(936, 22);
            txDescription.TabIndex = 3;
            txDescription.TextChanged += txDescription_TextChanged;
            // 
            // txCode
            // 
            txCode.Location = new System.Drawing.Point(20, 38);
            txCode.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            txCode.MaxLength = 20;
            txCode.Name = "txCode";
            txCode.Size = new System.Drawing.Size(204, 22);
            txCode.TabIndex = 1;
            txCode.TextChanged += txCode_TextChanged;
            // 
            // txMapping
            // 
            txMapping.AccessibleDescription = "";
            txMapping.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txMapping.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            txMapping.Location = new System.Drawing.Point(20, 134);
            txMapping.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            txMapping.MaxLength = 20000;
            txMapping.Multiline = true;
            txMapping.Name = "txMapping";
            txMapping.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            txMapping.Size = new System.Drawing.Size(936, 106);
            txMapping.TabIndex = 39;
            txMapping.TextChanged += txMapping_TextChanged;
            // 
            // txAuthor
            // 
            txAuthor.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            txAuthor.Location = new System.Drawing.Point(736, 38);
            txAuthor.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            txAuthor.MaxLength = 100;
            txAuthor.Name = "txAuthor";
            txAuthor.Size = new System.Drawing.Size(218, 22);
            txAuthor.TabIndex = 23;
            txAuthor.TextChanged += txAuthor_TextChanged;
            // 
            // btTextPopoutEdit
            // 
            btTextPopoutEdit.AccessibleDescription = "EditPopOut";
            btTextPopoutEdit.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btTextPopoutEdit.Location = new System.Drawing.Point(758, 110);
            btTextPopoutEdit.Margin = new System.Windows.Forms.Padding(4);
            btTextPopoutEdit.Name = "btTextPopoutEdit";
            btTextPopoutEdit.Size = new System.Drawing.Size(165, 25);
            btTextPopoutEdit.TabIndex = 161;
            btTextPopoutEdit.Text = "Pop Out Edit";
            btTextPopoutEdit.UseVisualStyleBackColor = true;
            btTextPopoutEdit.Click += btTextPopoutEdit_Click;
            // 
            // label10
            // 
            label10.AccessibleDescription = "Author";
            label10.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            label10.AutoSize = true;
            label10.Location = new System.Drawing.Point(732, 18);
            label10.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label10.Name = "label10";
            label10.Size = new System.Drawing.Size(50, 17);
            label10.TabIndex = 21;
            label10.Text = "Author";
            // 
            // txCodePath
            // 
            txCodePath.AccessibleDescription = "";
            txCodePath.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txCodePath.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            txCodePath.Location = new System.Drawing.Point(20, 265);
            txCodePath.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            txCodePath.MaxLength = 20000;
            txCodePath.Multiline = true;
            txCodePath.Name = "txCodePath";
            txCodePath.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            txCodePath.Size = new System.Drawing.Size(538, 54);
            txCodePath.TabIndex = 45;
            txCodePath.TextChanged += txCodePath_TextChanged;
            // 
            // label3
            // 
            label3.AccessibleDescription = "LookupCodePaths";
            label3.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(20, 246);
            label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(132, 17);
            label3.TabIndex = 44;
            label3.Text = "Lookup Code Paths";
            toolTip1.SetToolTip(label3, resources.GetString("label3.ToolTip"));
            // 
            // gpVersion
            // 
            gpVersion.AccessibleDescription = "Version";
            gpVersion.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            gpVersion.Controls.Add(lbLastModifiedBy);
            gpVersion.Controls.Add(btHistory);
            gpVersion.Controls.Add(txVersionMajor);
            gpVersion.Controls.Add(txVersionMinor);
            gpVersion.Controls.Add(txVersionRev);
            gpVersion.Controls.Add(lbLastModified);
            gpVersion.Controls.Add(label4);
            gpVersion.Controls.Add(label5);
            gpVersion.Controls.Add(label6);
            gpVersion.Location = new System.Drawing.Point(20, 325);
            gpVersion.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            gpVersion.Name = "gpVersion";
            gpVersion.Padding = new System.Windows.Forms.Padding(4, 3, 4, 3);
            gpVersion.Size = new System.Drawing.Size(945, 67);
            gpVersion.TabIndex = 43;
            gpVersion.TabStop = false;
            gpVersion.Text = "Version";
            // 
            // lbLastModifiedBy
            // 
            lbLastModifiedBy.AutoSize = true;
            lbLastModifiedBy.ForeColor = System.Drawing.Color.Navy;
            lbLastModifiedBy.Location = new System.Drawing.Point(281, 34);
            lbLastModifiedBy.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lbLastModifiedBy.Name = "lbLastModifiedBy";
            lbLastModifiedBy.Size = new System.Drawing.Size(20, 17);
            lbLastModifiedBy.TabIndex = 24;
            lbLastModifiedBy.Text = "...";
            // 
            // btHistory
            // 
            btHistory.AccessibleDescription = "History";
            btHistory.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btHistory.Location = new System.Drawing.Point(837, 29);
            btHistory.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btHistory.Name = "btHistory";
            btHistory.Size = new System.Drawing.Size(98, 27);
            btHistory.TabIndex = 22;
            btHistory.Text = "History";
            toolTip1.SetToolTip(btHistory, "Create and edit various Report details and comments such as the change history.");
            btHistory.UseVisualStyleBackColor = true;
            btHistory.Click += btHistory_Click;
            // 
            // txVersionMajor
            // 
            txVersionMajor.Location = new System.Drawing.Point(20, 34);
            txVersionMajor.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            txVersionMajor.MaxLength = 4;
            txVersionMajor.Name = "txVersionMajor";
            txVersionMajor.Size = new System.Drawing.Size(60, 22);
            txVersionMajor.TabIndex = 11;
            txVersionMajor.TextChanged += txVersionMajor_TextChanged;
            // 
            // txVersionMinor
            // 
            txVersionMinor.Location = new System.Drawing.Point(112, 34);
            txVersionMinor.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            txVersionMinor.MaxLength = 4;
            txVersionMinor.Name = "txVersionMinor";
            txVersionMinor.Size = new System.Drawing.Size(60, 22);
            txVersionMinor.TabIndex = 12;
            txVersionMinor.TextChanged += txVersionMinor_TextChanged;
            // 
            // txVersionRev
            // 
            txVersionRev.Location = new System.Drawing.Point(200, 34);
            txVersionRev.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            txVersionRev.MaxLength = 4;
            txVersionRev.Name = "txVersionRev";
            txVersionRev.Size = new System.Drawing.Size(59, 22);
            txVersionRev.TabIndex = 14;
            txVersionRev.TextChanged += txVersionRev_TextChanged;
            // 
            // lbLastModified
            // 
            lbLastModified.AutoSize = true;
            lbLastModified.ForeColor = System.Drawing.Color.Navy;
            lbLastModified.Location = new System.Drawing.Point(281, 11);
            lbLastModified.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lbLastModified.Name = "lbLastModified";
            lbLastModified.Size = new System.Drawing.Size(20, 17);
            lbLastModified.TabIndex = 17;
            lbLastModified.Text = "...";
            // 
            // label4
            // 
            label4.AccessibleDescription = "VersionRevision";
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(196, 15);
            label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(62, 17);
            label4.TabIndex = 16;
            label4.Text = "Revision";
            // 
            // label5
            // 
            label5.AccessibleDescription = "VersionMinor";
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(107, 15);
            label5.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(43, 17);
            label5.TabIndex = 15;
            label5.Text = "Minor";
            // 
            // label6
            // 
            label6.AccessibleDescription = "VersionMajor";
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(20, 15);
            label6.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(43, 17);
            label6.TabIndex = 13;
            label6.Text = "Major";
            // 
            // ckEnabled
            // 
            ckEnabled.AccessibleDescription = "Enabled";
            ckEnabled.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            ckEnabled.AutoSize = true;
            ckEnabled.Location = new System.Drawing.Point(857, 0);
            ckEnabled.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            ckEnabled.Name = "ckEnabled";
            ckEnabled.Size = new System.Drawing.Size(82, 21);
            ckEnabled.TabIndex = 42;
            ckEnabled.Text = "Enabled";
            ckEnabled.UseVisualStyleBackColor = true;
            ckEnabled.CheckedChanged += ckEnabled_CheckedChanged;
            // 
            // label2
            // 
            label2.AccessibleDescription = "ItemMapping";
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(20, 114);
            label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(62, 17);
            label2.TabIndex = 38;
            label2.Text = "Mapping";
            toolTip1.SetToolTip(label2, resources.GetString("label2.ToolTip"));
            // 
            // cbCategory
            // 
            cbCategory.AccessibleDescription = "";
            cbCategory.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            cbCategory.FormattingEnabled = true;
            cbCategory.Location = new System.Drawing.Point(476, 38);
            cbCategory.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            cbCategory.MaxLength = 100;
            cbCategory.Name = "cbCategory";
            cbCategory.Size = new System.Drawing.Size(233, 25);
            cbCategory.TabIndex = 37;
            cbCategory.SelectedIndexChanged += cbCategory_SelectedIndexChanged;
            cbCategory.TextUpdate += cbCategory_TextUpdate;
            // 
            // label1
            // 
            label1.AccessibleDescription = "Category";
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(473, 18);
            label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(65, 17);
            label1.TabIndex = 36;
            label1.Text = "Category";
            // 
            // cbGroup
            // 
            cbGroup.AccessibleDescription = "|GroupCategorizeReportsHint";
            cbGroup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            cbGroup.FormattingEnabled = true;
            cbGroup.Location = new System.Drawing.Point(244, 38);
            cbGroup.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            cbGroup.MaxLength = 15;
            cbGroup.Name = "cbGroup";
            cbGroup.Size = new System.Drawing.Size(203, 25);
            cbGroup.TabIndex = 35;
            cbGroup.SelectedIndexChanged += cbGroup_SelectedIndexChanged;
            cbGroup.TextUpdate += cbGroup_TextUpdate;
            // 
            // lbGroup
            // 
            lbGroup.AccessibleDescription = "Group";
            lbGroup.AutoSize = true;
            lbGroup.Location = new System.Drawing.Point(240, 18);
            lbGroup.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lbGroup.Name = "lbGroup";
            lbGroup.Size = new System.Drawing.Size(48, 17);
            lbGroup.TabIndex = 34;
            lbGroup.Text = "Group";
            // 
            // lbDescription
            // 
            lbDescription.AccessibleDescription = "Description";
            lbDescription.AutoSize = true;
            lbDescription.Location = new System.Drawing.Point(20, 62);
            lbDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lbDescription.Name = "lbDescription";
            lbDescription.Size = new System.Drawing.Size(79, 17);
            lbDescription.TabIndex = 2;
            lbDescription.Text = "Description";
            // 
            // lbCode
            // 
            lbCode.AccessibleDescription = "Code|FilterMappingHint";
            lbCode.AutoSize = true;
            lbCode.Location = new System.Drawing.Point(20, 18);
            lbCode.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lbCode.Name = "lbCode";
            lbCode.Size = new System.Drawing.Size(41, 17);
            lbCode.TabIndex = 0;
            lbCode.Text = "Code";
            // 
            // btSideRefresh
            // 
            btSideRefresh.AccessibleDescription = "|RefreshDisplay";
            btSideRefresh.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btSideRefresh.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            btSideRefresh.Location = new System.Drawing.Point(951, 129);
            btSideRefresh.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btSideRefresh.Name = "btSideRefresh";
            btSideRefresh.Size = new System.Drawing.Size(32, 32);
            btSideRefresh.TabIndex = 83;
            btSideRefresh.UseVisualStyleBackColor = true;
            btSideRefresh.Click += btSideRefresh_Click;
            // 
            // btSideClone
            // 
            btSideClone.AccessibleDescription = "|ItemClone";
            btSideClone.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btSideClone.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            btSideClone.Location = new System.Drawing.Point(951, 90);
            btSideClone.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btSideClone.Name = "btSideClone";
            btSideClone.Size = new System.Drawing.Size(32, 32);
            btSideClone.TabIndex = 82;
            btSideClone.UseVisualStyleBackColor = true;
            btSideClone.Click += btSideClone_Click;
            // 
            // btSideDelete
            // 
            btSideDelete.AccessibleDescription = "|Delete";
            btSideDelete.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btSideDelete.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            btSideDelete.Location = new System.Drawing.Point(951, 50);
            btSideDelete.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btSideDelete.Name = "btSideDelete";
            btSideDelete.Size = new System.Drawing.Size(32, 32);
            btSideDelete.TabIndex = 81;
            btSideDelete.UseVisualStyleBackColor = true;
            btSideDelete.Click += btSideDelete_Click;
            // 
            // btSideNew
            // 
            btSideNew.AccessibleDescription = "|ButtonNew";
            btSideNew.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btSideNew.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            btSideNew.Location = new System.Drawing.Point(951, 10);
            btSideNew.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            btSideNew.Name = "btSideNew";
            btSideNew.Size = new System.Drawing.Size(32, 32);
            btSideNew.TabIndex = 80;
            btSideNew.UseVisualStyleBackColor = true;
            btSideNew.Click += btSideNew_Click;
            // 
            // toolTip1
            // 
            toolTip1.AutoPopDelay = 9000;
            toolTip1.InitialDelay = 500;
            toolTip1.ReshowDelay = 100;
            toolTip1.ShowAlways = true;
            // 
            // btApply
            // 
            btApply.AccessibleDescription = "ButtonApply";
            btApply.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btApply.Location = new System.Drawing.Point(628, 612);
            btApply.Name = "btApply";
            btApply.Size = new System.Drawing.Size(115, 33);
            btApply.TabIndex = 84;
            btApply.Text = "&Apply";
            btApply.UseVisualStyleBackColor = true;
            btApply.Click += btApply_Click;
            // 
            // btFindClose
            // 
            btFindClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            btFindClose.Location = new System.Drawing.Point(346, 616);
            btFindClose.Margin = new System.Windows.Forms.Padding(4);
            btFindClose.Name = "btFindClose";
            btFindClose.Size = new System.Drawing.Size(40, 27);
            btFindClose.TabIndex = 86;
            btFindClose.Text = "&X";
            btFindClose.UseVisualStyleBackColor = true;
            btFindClose.Click += btFindClose_Click;
            // 
            // LbFind
            // 
            LbFind.AccessibleDescription = "Find";
            LbFind.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            LbFind.Location = new System.Drawing.Point(117, 622);
            LbFind.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            LbFind.Name = "LbFind";
            LbFind.Size = new System.Drawing.Size(83, 16);
            LbFind.TabIndex = 87;
            LbFind.Text = "Find";
            LbFind.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            LbFind.Click += LbFind_Click;
            // 
            // txFind
            // 
            txFind.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            txFind.Location = new System.Drawing.Point(208, 618);
            txFind.Margin = new System.Windows.Forms.Padding(4);
            txFind.Name = "txFind";
            txFind.Size = new System.Drawing.Size(136, 22);
            txFind.TabIndex = 85;
            txFind.TextChanged += txFind_TextChanged;
            // 
            // btExport
            // 
            btExport.AccessibleDescription = "DataExport";
            btExport.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btExport.Location = new System.Drawing.Point(396, 612);
            btExport.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            btExport.Name = "btExport";
            btExport.Size = new System.Drawing.Size(109, 33);
            btExport.TabIndex = 88;
            btExport.Text = "Export";
            btExport.UseVisualStyleBackColor = true;
            btExport.Click += btExport_Click;
            // 
            // openFileDialog
            // 
            openFileDialog.FileName = "openFileDialog";
            // 
            // btImport
            // 
            btImport.AccessibleDescription = "DataImport";
            btImport.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btImport.Location = new System.Drawing.Point(510, 612);
            btImport.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            btImport.Name = "btImport";
            btImport.Size = new System.Drawing.Size(109, 33);
            btImport.TabIndex = 89;
            btImport.Text = "Import";
            btImport.UseVisualStyleBackColor = true;
            btImport.Click += btImport_Click;
            // 
            // btCancel
            // 
            btCancel.AccessibleDescription = "ButtonCancel";
            btCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btCancel.Location = new System.Drawing.Point(748, 612);
            btCancel.Name = "btCancel";
            btCancel.Size = new System.Drawing.Size(115, 33);
            btCancel.TabIndex = 90;
            btCancel.Text = "&Cancel";
            btCancel.UseVisualStyleBackColor = true;
            btCancel.Visible = false;
            btCancel.Click += btCancel_Click;
            // 
            // lbAccessDenied
            // 
            lbAccessDenied.AccessibleDescription = "SecurityAccessDeniedToData";
            lbAccessDenied.AutoSize = true;
            lbAccessDenied.BackColor = System.Drawing.Color.FromArgb(255, 192, 192);
            lbAccessDenied.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            lbAccessDenied.FlatStyle = System.Windows.Forms.FlatStyle.System;
            lbAccessDenied.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            lbAccessDenied.ForeColor = System.Drawing.Color.Red;
            lbAccessDenied.Location = new System.Drawing.Point(328, 93);
            lbAccessDenied.Name = "lbAccessDenied";
            lbAccessDenied.Size = new System.Drawing.Size(480, 50);
            lbAccessDenied.TabIndex = 102;
            lbAccessDenied.Text = "Access Denied\r\nYour permission settings do not allow access to this data";
            lbAccessDenied.Visible = false;
            // 
            // btMappingSystemProperties
            // 
            btMappingSystemProperties.AccessibleDescription = "|SystemProperties";
            btMappingSystemProperties.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btMappingSystemProperties.Location = new System.Drawing.Point(930, 108);
            btMappingSystemProperties.Name = "btMappingSystemProperties";
            btMappingSystemProperties.Size = new System.Drawing.Size(30, 27);
            btMappingSystemProperties.TabIndex = 162;
            btMappingSystemProperties.UseVisualStyleBackColor = true;
            btMappingSystemProperties.Click += btMappingSystemProperties_Click;
            // 
            // btCodePathSystemProperties
            // 
            btCodePathSystemProperties.AccessibleDescription = "|SystemProperties";
            btCodePathSystemProperties.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btCodePathSystemProperties.Location = new System.Drawing.Point(565, 265);
            btCodePathSystemProperties.Name = "btCodePathSystemProperties";
            btCodePathSystemProperties.Size = new System.Drawing.Size(30, 27);
            btCodePathSystemProperties.TabIndex = 163;
            btCodePathSystemProperties.UseVisualStyleBackColor = true;
            btCodePathSystemProperties.Click += btCodePathSystemProperties_Click;
            // 
            // QueryFilterMapping
            // 
            AccessibleDescription = "FilterMapping";
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(997, 647);
            Controls.Add(lbAccessDenied);
            Controls.Add(btCancel);
            Controls.Add(btImport);
            Controls.Add(btExport);
            Controls.Add(btFindClose);
            Controls.Add(LbFind);
            Controls.Add(txFind);
            Controls.Add(btApply);
            Controls.Add(btSideRefresh);
            Controls.Add(btSideClone);
            Controls.Add(btSideDelete);
            Controls.Add(btSideNew);
            Controls.Add(gpDetails);
            Controls.Add(lvList);
            Controls.Add(btOK);
            Controls.Add(btHelp);
            Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            Name = "QueryFilterMapping";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Filter Mapping";
            Load += QueryFilterMapping_Load;
            Shown += QueryFilterMapping_Shown;
            gpDetails.ResumeLayout(false);
            gpDetails.PerformLayout();
            gpVersion.ResumeLayout(false);
            gpVersion.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.Button btHelp;
        private System.Windows.Forms.ListView lvList;
        private System.Windows.Forms.ColumnHeader clCode;
        private System.Windows.Forms.ColumnHeader clTitle;
        private System.Windows.Forms.ColumnHeader clMapping;
        private System.Windows.Forms.ColumnHeader clGroup;
        private System.Windows.Forms.ColumnHeader clCategory;
        private System.Windows.Forms.GroupBox gpDetails;
        private System.Windows.Forms.TextBox txDescription;
        private System.Windows.Forms.Label lbDescription;
        private System.Windows.Forms.TextBox txCode;
        private System.Windows.Forms.Label lbCode;
        private System.Windows.Forms.ComboBox cbCategory;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbGroup;
        private System.Windows.Forms.Label lbGroup;
        private System.Windows.Forms.TextBox txMapping;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox ckEnabled;
        private System.Windows.Forms.Button btSideRefresh;
        private System.Windows.Forms.Button btSideClone;
        private System.Windows.Forms.Button btSideDelete;
        private System.Windows.Forms.Button btSideNew;
        private System.Windows.Forms.ColumnHeader clLastModified;
        private System.Windows.Forms.ColumnHeader clVersion;
        private System.Windows.Forms.ImageList imageListMain;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button btApply;
        private System.Windows.Forms.Button btFindClose;
        private System.Windows.Forms.Label LbFind;
        private System.Windows.Forms.TextBox txFind;
        private System.Windows.Forms.GroupBox gpVersion;
        private System.Windows.Forms.TextBox txVersionMajor;
        private System.Windows.Forms.TextBox txVersionMinor;
        private System.Windows.Forms.TextBox txVersionRev;
        private System.Windows.Forms.Label lbLastModified;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Button btHistory;
        private System.Windows.Forms.TextBox txAuthor;
        private System.Windows.Forms.Label lbLastModifiedBy;
        private System.Windows.Forms.ColumnHeader clAuthor;
        private System.Windows.Forms.Button btExport;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        public System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.Button btImport;
        private System.Windows.Forms.TextBox txCodePath;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btTextPopoutEdit;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.Label lbAccessDenied;
        private System.Windows.Forms.Button btCodePathSystemProperties;
        private System.Windows.Forms.Button btMappingSystemProperties;
    }
}
