namespace galrarix.Windows.Query
{
    partial class QueryPublishLayout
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QueryPublishLayout));
            this.gpGeneral = new System.Windows.Forms.GroupBox();
            this.spTabSizeHeight = new System.Windows.Forms.NumericUpDown();
            this.ckTabSizeHeightAuto = new System.Windows.Forms.CheckBox();
            this.spTabFontSize = new System.Windows.Forms.NumericUpDown();
            this.lbTabBackColor = new System.Windows.Forms.Label();
            this.cbTabBackgroundColor = new System.Windows.Forms.ComboBox();
            this.ckTabFontSize = new System.Windows.Forms.CheckBox();
            this.gpTitle = new System.Windows.Forms.GroupBox();
            this.txTitle = new System.Windows.Forms.TextBox();
            this.cmtTitleFormat = new System.Windows.Forms.Button();
            this.cbTitleAlign = new System.Windows.Forms.ComboBox();
            this.lbTitleAlignment = new System.Windows.Forms.Label();
            this.btTitleLookup = new System.Windows.Forms.Button();
            this.pcPreview = new System.Windows.Forms.PictureBox();
            this.cbTabOrientation = new System.Windows.Forms.ComboBox();
            this.lbTabOrientation = new System.Windows.Forms.Label();
            this.spColumns = new System.Windows.Forms.NumericUpDown();
            this.lbColumns = new System.Windows.Forms.Label();
            this.cbStyle = new System.Windows.Forms.ComboBox();
            this.lbStyle = new System.Windows.Forms.Label();
            this.lvLayoutItems = new System.Windows.Forms.ListView();
            this.clDescription = new System.Windows.Forms.ColumnHeader();
            this.clLocation = new System.Windows.Forms.ColumnHeader();
            this.cmMoveDown = new System.Windows.Forms.Button();
            this.cmMoveUp = new System.Windows.Forms.Button();
            this.gpDetails = new System.Windows.Forms.GroupBox();
            this.lbDetailUseRowSelectToRefreshLevel = new System.Windows.Forms.Label();
            this.spDetailUseRowSelectToRefreshLevel = new System.Windows.Forms.NumericUpDown();
            this.btSecurity = new System.Windows.Forms.Button();
            this.btUrlParamLookup = new System.Windows.Forms.Button();
            this.btTabTitleLookup = new System.Windows.Forms.Button();
            this.ckPromptingSubmitByDefault = new System.Windows.Forms.CheckBox();
            this.ckPromptHide = new System.Windows.Forms.CheckBox();
            this.ckDetailsPromptingOnly = new System.Windows.Forms.CheckBox();
            this.ckDetailUseRowSelectToRefresh = new System.Windows.Forms.CheckBox();
            this.LbSource = new System.Windows.Forms.Label();
            this.cbDetailSourceType = new System.Windows.Forms.ComboBox();
            this.gpDetailSize = new System.Windows.Forms.GroupBox();
            this.spDetailZoomAll = new System.Windows.Forms.NumericUpDown();
            this.ckDetailZoomAll = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.spDetailSizeWidthPercentage = new System.Windows.Forms.NumericUpDown();
            this.opWidthAuto = new System.Windows.Forms.RadioButton();
            this.spDetailSizeWidthPixel = new System.Windows.Forms.NumericUpDown();
            this.opWidthAsPercentage = new System.Windows.Forms.RadioButton();
            this.opWidthInPixels = new System.Windows.Forms.RadioButton();
            this.ckDetailShowScrollBar = new System.Windows.Forms.CheckBox();
            this.spDetailSizeHeight = new System.Windows.Forms.NumericUpDown();
            this.lbDetailSizeHeight = new System.Windows.Forms.Label();
            this.ckDetailSizeHeightAuto = new System.Windows.Forms.CheckBox();
            this.ckDetailDisplayOnSubmit = new System.Windows.Forms.CheckBox();
            this.txDetailsAdditionParams = new System.Windows.Forms.TextBox();
            this.lbDetailsAdditionParams = new System.Windows.Forms.Label();
            this.ckDetailSpanColumns = new System.Windows.Forms.CheckBox();
            this.btDetailSourceLookup = new System.Windows.Forms.Button();
            this.txDetailTabTitle = new System.Windows.Forms.TextBox();
            this.lbTabTitle = new System.Windows.Forms.Label();
            this.cbDetailMediaType = new System.Windows.Forms.ComboBox();
            this.lbDetailMediaType = new System.Windows.Forms.Label();
            this.txDetailSource = new System.Windows.Forms.TextBox();
            this.lbDetailSource = new System.Windows.Forms.Label();
            this.btHelp = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.btOK = new System.Windows.Forms.Button();
            this.imageListMain = new System.Windows.Forms.ImageList(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.cmAdd = new System.Windows.Forms.Button();
            this.cmDelete = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.fontDialog1 = new System.Windows.Forms.FontDialog();
            this.gpGeneral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spTabSizeHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spTabFontSize)).BeginInit();
            this.gpTitle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcPreview)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spColumns)).BeginInit();
            this.gpDetails.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailUseRowSelectToRefreshLevel)).BeginInit();
            this.gpDetailSize.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailZoomAll)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailSizeWidthPercentage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailSizeWidthPixel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailSizeHeight)).BeginInit();
            this.SuspendLayout();
            // 
            // gpGeneral
            // 
            this.gpGeneral.AccessibleDescription = "GeneralInformation";
            this.gpGeneral.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpGeneral.Controls.Add(this.spTabSizeHeight);
            this.gpGeneral.Controls.Add(this.ckTabSizeHeightAuto);
            this.gpGeneral.Controls.Add(this.spTabFontSize);
            this.gpGeneral.Controls.Add(this.lbTabBackColor);
            this.gpGeneral.Controls.Add(this.cbTabBackgroundColor);
            this.gpGeneral.Controls.Add(this.ckTabFontSize);
            this.gpGeneral.Controls.Add(this.gpTitle);
            this.gpGeneral.Controls.Add(this.pcPreview);
            this.gpGeneral.Controls.Add(this.cbTabOrientation);
            this.gpGeneral.Controls.Add(this.lbTabOrientation);
            this.gpGeneral.Controls.Add(this.spColumns);
            this.gpGeneral.Controls.Add(this.lbColumns);
            this.gpGeneral.Controls.Add(this.cbStyle);
            this.gpGeneral.Controls.Add(this.lbStyle);
            this.gpGeneral.Location = new System.Drawing.Point(15, 7);
            this.gpGeneral.Name = "gpGeneral";
            this.gpGeneral.Size = new System.Drawing.Size(1087, 152);
            this.gpGeneral.TabIndex = 0;
            this.gpGeneral.TabStop = false;
            this.gpGeneral.Text = "General";
            this.gpGeneral.Enter += new System.EventHandler(this.gpGeneral_Enter);
            // 
            // spTabSizeHeight
            // 
            this.spTabSizeHeight.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.spTabSizeHeight.Location = new System.Drawing.Point(707, 52);
            this.spTabSizeHeight.Maximum = new decimal(new int[] {
            999999,
            0,
            0,
            0});
            this.spTabSizeHeight.Name = "spTabSizeHeight";
            this.spTabSizeHeight.Size = new System.Drawing.Size(92, 22);
            this.spTabSizeHeight.TabIndex = 76;
            this.toolTip1.SetToolTip(this.spTabSizeHeight, "This height will be applied to the Content area");
            this.spTabSizeHeight.Value = new decimal(new int[] {
            810,
            0,
            0,
            0});
            // 
            // ckTabSizeHeightAuto
            // 
            this.ckTabSizeHeightAuto.AccessibleDescription = "SizeHeightAuto";
            this.ckTabSizeHeightAuto.AutoSize = true;
            this.ckTabSizeHeightAuto.Location = new System.Drawing.Point(707, 23);
            this.ckTabSizeHeightAuto.Name = "ckTabSizeHeightAuto";
            this.ckTabSizeHeightAuto.Size = new System.Drawing.Size(104, 21);
            this.ckTabSizeHeightAuto.TabIndex = 75;
            this.ckTabSizeHeightAuto.Text = "Auto Height";
            this.ckTabSizeHeightAuto.UseVisualStyleBackColor = true;
            this.ckTabSizeHeightAuto.CheckedChanged += new System.EventHandler(this.ckTabSizeHeightAuto_CheckedChanged);
            // 
            // spTabFontSize
            // 
            this.spTabFontSize.Location = new System.Drawing.Point(567, 52);
            this.spTabFontSize.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.spTabFontSize.Name = "spTabFontSize";
            this.spTabFontSize.Size = new System.Drawing.Size(57, 22);
            this.spTabFontSize.TabIndex = 74;
            this.toolTip1.SetToolTip(this.spTabFontSize, "The Tab Font size");
            this.spTabFontSize.Value = new decimal(new int[] {
            12,
            0,
            0,
            0});
            // 
            // lbTabBackColor
            // 
            this.lbTabBackColor.AccessibleDescription = "ColourBackground";
            this.lbTabBackColor.AutoSize = true;
            this.lbTabBackColor.Location = new System.Drawing.Point(408, 22);
            this.lbTabBackColor.Name = "lbTabBackColor";
            this.lbTabBackColor.Size = new System.Drawing.Size(129, 17);
            this.lbTabBackColor.TabIndex = 72;
            this.lbTabBackColor.Text = "Background Colour";
            // 
            // cbTabBackgroundColor
            // 
            this.cbTabBackgroundColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTabBackgroundColor.FormattingEnabled = true;
            this.cbTabBackgroundColor.Location = new System.Drawing.Point(412, 45);
            this.cbTabBackgroundColor.Name = "cbTabBackgroundColor";
            this.cbTabBackgroundColor.Size = new System.Drawing.Size(131, 24);
            this.cbTabBackgroundColor.TabIndex = 71;
            // 
            // ckTabFontSize
            // 
            this.ckTabFontSize.AccessibleDescription = "FontDefaultSize";
            this.ckTabFontSize.AutoSize = true;
            this.ckTabFontSize.Location = new System.Drawing.Point(567, 22);
            this.ckTabFontSize.Name = "ckTabFontSize";
            this.ckTabFontSize.Size = new System.Drawing.Size(138, 21);
            this.ckTabFontSize.TabIndex = 73;
            this.ckTabFontSize.Text = "Default Font Size";
            this.ckTabFontSize.UseVisualStyleBackColor = true;
            this.ckTabFontSize.CheckedChanged += new System.EventHandler(this.ckTabFontSize_CheckedChanged);
            // 
            // gpTitle
            // 
            this.gpTitle.AccessibleDescription = "Title";
            this.gpTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpTitle.Controls.Add(this.txTitle);
            this.gpTitle.Controls.Add(this.cmtTitleFormat);
            this.gpTitle.Controls.Add(this.cbTitleAlign);
            this.gpTitle.Controls.Add(this.lbTitleAlignment);
            this.gpTitle.Controls.Add(this.btTitleLookup);
            this.gpTitle.Location = new System.Drawing.Point(12, 78);
            this.gpTitle.Name = "gpTitle";
            this.gpTitle.Size = new System.Drawing.Size(880, 65);
            this.gpTitle.TabIndex = 70;
            this.gpTitle.TabStop = false;
            this.gpTitle.Text = "Title";
            // 
            // txTitle
            // 
            this.txTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txTitle.Location = new System.Drawing.Point(7, 32);
            this.txTitle.Name = "txTitle";
            this.txTitle.Size = new System.Drawing.Size(611, 22);
            this.txTitle.TabIndex = 63;
            this.txTitle.TextChanged += new System.EventHandler(this.txTitle_TextChanged);
            // 
            // cmtTitleFormat
            // 
            this.cmtTitleFormat.AccessibleDescription = "Font";
            this.cmtTitleFormat.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmtTitleFormat.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmtTitleFormat.Location = new System.Drawing.Point(673, 30);
            this.cmtTitleFormat.Name = "cmtTitleFormat";
            this.cmtTitleFormat.Size = new System.Drawing.Size(72, 28);
            this.cmtTitleFormat.TabIndex = 67;
            this.cmtTitleFormat.Text = "Font";
            this.cmtTitleFormat.UseVisualStyleBackColor = true;
            this.cmtTitleFormat.Click += new System.EventHandler(this.cmtTitleFormat_Click);
            // 
            // cbTitleAlign
            // 
            this.cbTitleAlign.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbTitleAlign.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTitleAlign.FormattingEnabled = true;
            this.cbTitleAlign.Location = new System.Drawing.Point(767, 32);
            this.cbTitleAlign.Name = "cbTitleAlign";
            this.cbTitleAlign.Size = new System.Drawing.Size(104, 24);
            this.cbTitleAlign.TabIndex = 69;
            this.cbTitleAlign.SelectedIndexChanged += new System.EventHandler(this.cbTitleAlign_SelectedIndexChanged);
            // 
            // lbTitleAlignment
            // 
            this.lbTitleAlignment.AccessibleDescription = "Alignment";
            this.lbTitleAlignment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbTitleAlignment.AutoSize = true;
            this.lbTitleAlignment.Location = new System.Drawing.Point(763, 12);
            this.lbTitleAlignment.Name = "lbTitleAlignment";
            this.lbTitleAlignment.Size = new System.Drawing.Size(70, 17);
            this.lbTitleAlignment.TabIndex = 68;
            this.lbTitleAlignment.Text = "Alignment";
            this.lbTitleAlignment.Click += new System.EventHandler(this.lbTitleAlignment_Click);
            // 
            // btTitleLookup
            // 
            this.btTitleLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btTitleLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btTitleLookup.Location = new System.Drawing.Point(630, 30);
            this.btTitleLookup.Name = "btTitleLookup";
            this.btTitleLookup.Size = new System.Drawing.Size(37, 28);
            this.btTitleLookup.TabIndex = 64;
            this.btTitleLookup.Text = "...";
            this.toolTip1.SetToolTip(this.btTitleLookup, "Reference various values such as current user and date");
            this.btTitleLookup.UseVisualStyleBackColor = true;
            this.btTitleLookup.Click += new System.EventHandler(this.btTitleLookup_Click);
            // 
            // pcPreview
            // 
            this.pcPreview.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pcPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pcPreview.Location = new System.Drawing.Point(902, 25);
            this.pcPreview.Name = "pcPreview";
            this.pcPreview.Size = new System.Drawing.Size(177, 119);
            this.pcPreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pcPreview.TabIndex = 65;
            this.pcPreview.TabStop = false;
            this.toolTip1.SetToolTip(this.pcPreview, "Preview of Dashboard sections");
            // 
            // cbTabOrientation
            // 
            this.cbTabOrientation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTabOrientation.FormattingEnabled = true;
            this.cbTabOrientation.Location = new System.Drawing.Point(177, 43);
            this.cbTabOrientation.Name = "cbTabOrientation";
            this.cbTabOrientation.Size = new System.Drawing.Size(104, 24);
            this.cbTabOrientation.TabIndex = 61;
            this.cbTabOrientation.SelectedIndexChanged += new System.EventHandler(this.cbTabOrientation_SelectedIndexChanged);
            // 
            // lbTabOrientation
            // 
            this.lbTabOrientation.AccessibleDescription = "TabOrientation";
            this.lbTabOrientation.AutoSize = true;
            this.lbTabOrientation.Location = new System.Drawing.Point(173, 22);
            this.lbTabOrientation.Name = "lbTabOrientation";
            this.lbTabOrientation.Size = new System.Drawing.Size(107, 17);
            this.lbTabOrientation.TabIndex = 60;
            this.lbTabOrientation.Text = "Tab Orientation";
            // 
            // spColumns
            // 
            this.spColumns.Location = new System.Drawing.Point(320, 43);
            this.spColumns.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.spColumns.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spColumns.Name = "spColumns";
            this.spColumns.Size = new System.Drawing.Size(67, 22);
            this.spColumns.TabIndex = 59;
            this.toolTip1.SetToolTip(this.spColumns, "The number of columns in Dashboard");
            this.spColumns.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spColumns.ValueChanged += new System.EventHandler(this.spColumns_ValueChanged);
            // 
            // lbColumns
            // 
            this.lbColumns.AccessibleDescription = "ColumnsData";
            this.lbColumns.AutoSize = true;
            this.lbColumns.Location = new System.Drawing.Point(317, 22);
            this.lbColumns.Name = "lbColumns";
            this.lbColumns.Size = new System.Drawing.Size(62, 17);
            this.lbColumns.TabIndex = 55;
            this.lbColumns.Text = "Columns";
            // 
            // cbStyle
            // 
            this.cbStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbStyle.FormattingEnabled = true;
            this.cbStyle.Location = new System.Drawing.Point(12, 43);
            this.cbStyle.Name = "cbStyle";
            this.cbStyle.Size = new System.Drawing.Size(141, 24);
            this.cbStyle.TabIndex = 54;
            this.toolTip1.SetToolTip(this.cbStyle, "Select from a Tabbed up Report format or free form Dashboard where Reports are stacked into Rows and Columns");
            this.cbStyle.SelectedIndexChanged += new System.EventHandler(this.cbStyle_SelectedIndexChanged);
            // 
            // lbStyle
            // 
            this.lbStyle.AccessibleDescription = "Style";
            this.lbStyle.AutoSize = true;
            this.lbStyle.Location = new System.Drawing.Point(7, 22);
            this.lbStyle.Name = "lbStyle";
            this.lbStyle.Size = new System.Drawing.Size(39, 17);
            this.lbStyle.TabIndex = 0;
            this.lbStyle.Text = "Style";
            // 
            // lvLayoutItems
            // 
            this.lvLayoutItems.AccessibleDescription = "Description|Location";
            this.lvLayoutItems.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvLayoutItems.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.clDescription,
            this.clLocation});
            this.lvLayoutItems.FullRowSelect = true;
            this.lvLayoutItems.GridLines = true;
            this.lvLayoutItems.HideSelection = false;
            this.lvLayoutItems.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1});
            this.lvLayoutItems.Location = new System.Drawing.Point(15, 167);
            this.lvLayoutItems.MultiSelect = false;
            this.lvLayoutItems.Name = "lvLayoutItems";
            this.lvLayoutItems.Size = new System.Drawing.Size(1042, 178);
            this.lvLayoutItems.TabIndex = 64;
            this.lvLayoutItems.UseCompatibleStateImageBehavior = false;
            this.lvLayoutItems.View = System.Windows.Forms.View.Details;
            this.lvLayoutItems.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lvPivotDefaults_ItemSelectionChanged);
            // 
            // clDescription
            // 
            this.clDescription.Text = "Output Item Description";
            this.clDescription.Width = 300;
            // 
            // clLocation
            // 
            this.clLocation.Text = "Location";
            this.clLocation.Width = 80;
            // 
            // cmMoveDown
            // 
            this.cmMoveDown.AccessibleDescription = "|ItemMoveDown";
            this.cmMoveDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmMoveDown.Location = new System.Drawing.Point(1067, 272);
            this.cmMoveDown.Name = "cmMoveDown";
            this.cmMoveDown.Size = new System.Drawing.Size(35, 28);
            this.cmMoveDown.TabIndex = 67;
            this.toolTip1.SetToolTip(this.cmMoveDown, "Move down");
            this.cmMoveDown.UseVisualStyleBackColor = true;
            this.cmMoveDown.Click += new System.EventHandler(this.cmMoveDown_Click);
            // 
            // cmMoveUp
            // 
            this.cmMoveUp.AccessibleDescription = "|ItemMoveUp";
            this.cmMoveUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmMoveUp.Location = new System.Drawing.Point(1067, 235);
            this.cmMoveUp.Name = "cmMoveUp";
            this.cmMoveUp.Size = new System.Drawing.Size(35, 28);
            this.cmMoveUp.TabIndex = 66;
            this.toolTip1.SetToolTip(this.cmMoveUp, "Move up");
            this.cmMoveUp.UseVisualStyleBackColor = true;
            this.cmMoveUp.Click += new System.EventHandler(this.cmMoveUp_Click);
            // 
            // gpDetails
            // 
            this.gpDetails.AccessibleDescription = "DetailsInformation";
            this.gpDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpDetails.Controls.Add(this.lbDetailUseRowSelectToRefreshLevel);
            this.gpDetails.Controls.Add(this.spDetailUseRowSelectToRefreshLevel);
            this.gpDetails.Controls.Add(this.btSecurity);
            this.gpDetails.Controls.Add(this.btUrlParamLookup);
            this.gpDetails.Controls.Add(this.btTabTitleLookup);
            this.gpDetails.Controls.Add(this.ckPromptingSubmitByDefault);
            this.gpDetails.Controls.Add(this.ckPromptHide);
            this.gpDetails.Controls.Add(this.ckDetailsPromptingOnly);
            this.gpDetails.Controls.Add(this.ckDetailUseRowSelectToRefresh);
            this.gpDetails.Controls.Add(this.LbSource);
            this.gpDetails.Controls.Add(this.cbDetailSourceType);
            this.gpDetails.Controls.Add(this.gpDetailSize);
            this.gpDetails.Controls.Add(this.ckDetailDisplayOnSubmit);
            this.gpDetails.Controls.Add(this.txDetailsAdditionParams);
            this.gpDetails.Controls.Add(this.lbDetailsAdditionParams);
            this.gpDetails.Controls.Add(this.ckDetailSpanColumns);
            this.gpDetails.Controls.Add(this.btDetailSourceLookup);
            this.gpDetails.Controls.Add(this.txDetailTabTitle);
            this.gpDetails.Controls.Add(this.lbTabTitle);
            this.gpDetails.Controls.Add(this.cbDetailMediaType);
            this.gpDetails.Controls.Add(this.lbDetailMediaType);
            this.gpDetails.Controls.Add(this.txDetailSource);
            this.gpDetails.Controls.Add(this.lbDetailSource);
            this.gpDetails.Location = new System.Drawing.Point(15, 353);
            this.gpDetails.Name = "gpDetails";
            this.gpDetails.Size = new System.Drawing.Size(1087, 327);
            this.gpDetails.TabIndex = 68;
            this.gpDetails.TabStop = false;
            this.gpDetails.Text = "Details";
            // 
            // lbDetailUseRowSelectToRefreshLevel
            // 
            this.lbDetailUseRowSelectToRefreshLevel.AccessibleDescription = "LevelDepth";
            this.lbDetailUseRowSelectToRefreshLevel.Location = new System.Drawing.Point(248, 211);
            this.lbDetailUseRowSelectToRefreshLevel.Name = "lbDetailUseRowSelectToRefreshLevel";
            this.lbDetailUseRowSelectToRefreshLevel.Size = new System.Drawing.Size(103, 17);
            this.lbDetailUseRowSelectToRefreshLevel.TabIndex = 85;
            this.lbDetailUseRowSelectToRefreshLevel.Text = "Level";
            this.lbDetailUseRowSelectToRefreshLevel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // spDetailUseRowSelectToRefreshLevel
            // 
            this.spDetailUseRowSelectToRefreshLevel.Location = new System.Drawing.Point(357, 209);
            this.spDetailUseRowSelectToRefreshLevel.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this.spDetailUseRowSelectToRefreshLevel.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spDetailUseRowSelectToRefreshLevel.Name = "spDetailUseRowSelectToRefreshLevel";
            this.spDetailUseRowSelectToRefreshLevel.Size = new System.Drawing.Size(50, 22);
            this.spDetailUseRowSelectToRefreshLevel.TabIndex = 84;
            this.toolTip1.SetToolTip(this.spDetailUseRowSelectToRefreshLevel, "Refresh all content with with no Row Selections or higher Row Selection Levels.\r\nLevel 1 is the top most level.  For example Level 3 will numbers receive filter values from both Level 1 and 2.");
            this.spDetailUseRowSelectToRefreshLevel.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spDetailUseRowSelectToRefreshLevel.ValueChanged += new System.EventHandler(this.spDetailUseRowSelectToRefreshLevel_ValueChanged_1);
            // 
            // btSecurity
            // 
            this.btSecurity.AccessibleDescription = "Security";
            this.btSecurity.Location = new System.Drawing.Point(207, 48);
            this.btSecurity.Name = "btSecurity";
            this.btSecurity.Size = new System.Drawing.Size(115, 27);
            this.btSecurity.TabIndex = 83;
            this.btSecurity.Text = "Security";
            this.toolTip1.SetToolTip(this.btSecurity, "Restrict access to this section of the Layout");
            this.btSecurity.UseVisualStyleBackColor = true;
            this.btSecurity.Click += new System.EventHandler(this.btSecurity_Click);
            // 
            // btUrlParamLookup
            // 
            this.btUrlParamLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btUrlParamLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btUrlParamLookup.Location = new System.Drawing.Point(1042, 292);
            this.btUrlParamLookup.Name = "btUrlParamLookup";
            this.btUrlParamLookup.Size = new System.Drawing.Size(37, 28);
            this.btUrlParamLookup.TabIndex = 82;
            this.btUrlParamLookup.Text = "...";
            this.toolTip1.SetToolTip(this.btUrlParamLookup, "Reference various values such as current user and date");
            this.btUrlParamLookup.UseVisualStyleBackColor = true;
            this.btUrlParamLookup.Click += new System.EventHandler(this.btUrlParamLookup_Click);
            // 
            // btTabTitleLookup
            // 
            this.btTabTitleLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btTabTitleLookup.Location = new System.Drawing.Point(453, 292);
            this.btTabTitleLookup.Name = "btTabTitleLookup";
            this.btTabTitleLookup.Size = new System.Drawing.Size(37, 28);
            this.btTabTitleLookup.TabIndex = 81;
            this.btTabTitleLookup.Text = "...";
            this.toolTip1.SetToolTip(this.btTabTitleLookup, "Reference various values such as current user and date");
            this.btTabTitleLookup.UseVisualStyleBackColor = true;
            this.btTabTitleLookup.Click += new System.EventHandler(this.btTabTitleLookup_Click);
            // 
            // ckPromptingSubmitByDefault
            // 
            this.ckPromptingSubmitByDefault.AccessibleDescription = "SubmitDataByDefault";
            this.ckPromptingSubmitByDefault.AutoSize = true;
            this.ckPromptingSubmitByDefault.Location = new System.Drawing.Point(620, 152);
            this.ckPromptingSubmitByDefault.Name = "ckPromptingSubmitByDefault";
            this.ckPromptingSubmitByDefault.Size = new System.Drawing.Size(141, 21);
            this.ckPromptingSubmitByDefault.TabIndex = 80;
            this.ckPromptingSubmitByDefault.Text = "Submit by Default";
            this.toolTip1.SetToolTip(this.ckPromptingSubmitByDefault, resources.GetString("ckPromptingSubmitByDefault.ToolTip"));
            this.ckPromptingSubmitByDefault.UseVisualStyleBackColor = true;
            this.ckPromptingSubmitByDefault.CheckedChanged += new System.EventHandler(this.ckPromptingSubmitByDefault_CheckedChanged);
            // 
            // ckPromptHide
            // 
            this.ckPromptHide.AccessibleDescription = "PromptsHide";
            this.ckPromptHide.AutoSize = true;
            this.ckPromptHide.Location = new System.Drawing.Point(620, 212);
            this.ckPromptHide.Name = "ckPromptHide";
            this.ckPromptHide.Size = new System.Drawing.Size(115, 21);
            this.ckPromptHide.TabIndex = 79;
            this.ckPromptHide.Text = "Hide Prompts";
            this.toolTip1.SetToolTip(this.ckPromptHide, resources.GetString("ckPromptHide.ToolTip"));
            this.ckPromptHide.UseVisualStyleBackColor = true;
            this.ckPromptHide.CheckedChanged += new System.EventHandler(this.ckPromptHide_CheckedChanged);
            // 
            // ckDetailsPromptingOnly
            // 
            this.ckDetailsPromptingOnly.AccessibleDescription = "PromptingOnly";
            this.ckDetailsPromptingOnly.AutoSize = true;
            this.ckDetailsPromptingOnly.Location = new System.Drawing.Point(620, 182);
            this.ckDetailsPromptingOnly.Name = "ckDetailsPromptingOnly";
            this.ckDetailsPromptingOnly.Size = new System.Drawing.Size(124, 21);
            this.ckDetailsPromptingOnly.TabIndex = 78;
            this.ckDetailsPromptingOnly.Text = "Prompting only";
            this.toolTip1.SetToolTip(this.ckDetailsPromptingOnly, resources.GetString("ckDetailsPromptingOnly.ToolTip"));
            this.ckDetailsPromptingOnly.UseVisualStyleBackColor = true;
            this.ckDetailsPromptingOnly.CheckedChanged += new System.EventHandler(this.ckDetailsPromptingOnly_CheckedChanged);
            // 
            // ckDetailUseRowSelectToRefresh
            // 
            this.ckDetailUseRowSelectToRefresh.AccessibleDescription = "RowSelectionToRefreshSec";
            this.ckDetailUseRowSelectToRefresh.AutoSize = true;
            this.ckDetailUseRowSelectToRefresh.Location = new System.Drawing.Point(207, 182);
            this.ckDetailUseRowSelectToRefresh.Name = "ckDetailUseRowSelectToRefresh";
            this.ckDetailUseRowSelectToRefresh.Size = new System.Drawing.Size(306, 21);
            this.ckDetailUseRowSelectToRefresh.TabIndex = 67;
            this.ckDetailUseRowSelectToRefresh.Text = "Use Row Selection to refresh other sections";
            this.toolTip1.SetToolTip(this.ckDetailUseRowSelectToRefresh, resources.GetString("ckDetailUseRowSelectToRefresh.ToolTip"));
            this.ckDetailUseRowSelectToRefresh.UseVisualStyleBackColor = true;
            this.ckDetailUseRowSelectToRefresh.CheckedChanged += new System.EventHandler(this.ckDetailUseRowSelectToRefresh_CheckedChanged);
            // 
            // LbSource
            // 
            this.LbSource.AccessibleDescription = "Content";
            this.LbSource.AutoSize = true;
            this.LbSource.Location = new System.Drawing.Point(7, 23);
            this.LbSource.Name = "LbSource";
            this.LbSource.Size = new System.Drawing.Size(57, 17);
            this.LbSource.TabIndex = 66;
            this.LbSource.Text = "Content";
            // 
            // cbDetailSourceType
            // 
            this.cbDetailSourceType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDetailSourceType.FormattingEnabled = true;
            this.cbDetailSourceType.Location = new System.Drawing.Point(12, 48);
            this.cbDetailSourceType.Name = "cbDetailSourceType";
            this.cbDetailSourceType.Size = new System.Drawing.Size(157, 24);
            this.cbDetailSourceType.TabIndex = 65;
            this.toolTip1.SetToolTip(this.cbDetailSourceType, "It is possible to create Dashboards over not only Published Reports but also Data Entry pages and external Web Pages.\r\nSelect the Content Source here");
            this.cbDetailSourceType.SelectedIndexChanged += new System.EventHandler(this.cbDetailSourceType_SelectedIndexChanged);
            // 
            // gpDetailSize
            // 
            this.gpDetailSize.AccessibleDescription = "SizeDisplay";
            this.gpDetailSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.gpDetailSize.Controls.Add(this.spDetailZoomAll);
            this.gpDetailSize.Controls.Add(this.ckDetailZoomAll);
            this.gpDetailSize.Controls.Add(this.groupBox1);
            this.gpDetailSize.Controls.Add(this.ckDetailShowScrollBar);
            this.gpDetailSize.Controls.Add(this.spDetailSizeHeight);
            this.gpDetailSize.Controls.Add(this.lbDetailSizeHeight);
            this.gpDetailSize.Controls.Add(this.ckDetailSizeHeightAuto);
            this.gpDetailSize.Location = new System.Drawing.Point(800, 17);
            this.gpDetailSize.Name = "gpDetailSize";
            this.gpDetailSize.Size = new System.Drawing.Size(278, 272);
            this.gpDetailSize.TabIndex = 64;
            this.gpDetailSize.TabStop = false;
            this.gpDetailSize.Text = "Size";
            // 
            // spDetailZoomAll
            // 
            this.spDetailZoomAll.DecimalPlaces = 1;
            this.spDetailZoomAll.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.spDetailZoomAll.Location = new System.Drawing.Point(198, 237);
            this.spDetailZoomAll.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.spDetailZoomAll.Minimum = new decimal(new int[] {
            3,
            0,
            0,
            65536});
            this.spDetailZoomAll.Name = "spDetailZoomAll";
            this.spDetailZoomAll.Size = new System.Drawing.Size(72, 22);
            this.spDetailZoomAll.TabIndex = 93;
            this.spDetailZoomAll.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.spDetailZoomAll.ValueChanged += new System.EventHandler(this.spDetailZoomAll_ValueChanged);
            // 
            // ckDetailZoomAll
            // 
            this.ckDetailZoomAll.AccessibleDescription = "Zoom";
            this.ckDetailZoomAll.AutoSize = true;
            this.ckDetailZoomAll.Location = new System.Drawing.Point(29, 237);
            this.ckDetailZoomAll.Name = "ckDetailZoomAll";
            this.ckDetailZoomAll.Size = new System.Drawing.Size(66, 21);
            this.ckDetailZoomAll.TabIndex = 92;
            this.ckDetailZoomAll.Text = "Zoom";
            this.ckDetailZoomAll.UseVisualStyleBackColor = true;
            this.ckDetailZoomAll.CheckedChanged += new System.EventHandler(this.ckDetailZoomAll_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.AccessibleDescription = "SizeWidth";
            this.groupBox1.Controls.Add(this.spDetailSizeWidthPercentage);
            this.groupBox1.Controls.Add(this.opWidthAuto);
            this.groupBox1.Controls.Add(this.spDetailSizeWidthPixel);
            this.groupBox1.Controls.Add(this.opWidthAsPercentage);
            this.groupBox1.Controls.Add(this.opWidthInPixels);
            this.groupBox1.Location = new System.Drawing.Point(7, 21);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(263, 117);
            this.groupBox1.TabIndex = 65;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Width";
            // 
            // spDetailSizeWidthPercentage
            // 
            this.spDetailSizeWidthPercentage.Location = new System.Drawing.Point(190, 82);
            this.spDetailSizeWidthPercentage.Name = "spDetailSizeWidthPercentage";
            this.spDetailSizeWidthPercentage.Size = new System.Drawing.Size(73, 22);
            this.spDetailSizeWidthPercentage.TabIndex = 65;
            this.spDetailSizeWidthPercentage.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.spDetailSizeWidthPercentage.ValueChanged += new System.EventHandler(this.spDetailSizeWidthPercentage_ValueChanged);
            // 
            // opWidthAuto
            // 
            this.opWidthAuto.AccessibleDescription = "SizeWidthAuto";
            this.opWidthAuto.AutoSize = true;
            this.opWidthAuto.Location = new System.Drawing.Point(22, 23);
            this.opWidthAuto.Name = "opWidthAuto";
            this.opWidthAuto.Size = new System.Drawing.Size(98, 21);
            this.opWidthAuto.TabIndex = 64;
            this.opWidthAuto.TabStop = true;
            this.opWidthAuto.Text = "Auto Width";
            this.opWidthAuto.UseVisualStyleBackColor = true;
            this.opWidthAuto.CheckedChanged += new System.EventHandler(this.opWidthAuto_CheckedChanged);
            // 
            // spDetailSizeWidthPixel
            // 
            this.spDetailSizeWidthPixel.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.spDetailSizeWidthPixel.Location = new System.Drawing.Point(190, 52);
            this.spDetailSizeWidthPixel.Maximum = new decimal(new int[] {
            999999,
            0,
            0,
            0});
            this.spDetailSizeWidthPixel.Name = "spDetailSizeWidthPixel";
            this.spDetailSizeWidthPixel.Size = new System.Drawing.Size(73, 22);
            this.spDetailSizeWidthPixel.TabIndex = 48;
            this.spDetailSizeWidthPixel.Value = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.spDetailSizeWidthPixel.ValueChanged += new System.EventHandler(this.spDetailSizeWidth_ValueChanged);
            // 
            // opWidthAsPercentage
            // 
            this.opWidthAsPercentage.AccessibleDescription = "SizeWidthAsPercentage";
            this.opWidthAsPercentage.AutoSize = true;
            this.opWidthAsPercentage.Location = new System.Drawing.Point(22, 82);
            this.opWidthAsPercentage.Name = "opWidthAsPercentage";
            this.opWidthAsPercentage.Size = new System.Drawing.Size(100, 21);
            this.opWidthAsPercentage.TabIndex = 63;
            this.opWidthAsPercentage.TabStop = true;
            this.opWidthAsPercentage.Text = "Width as %";
            this.opWidthAsPercentage.UseVisualStyleBackColor = true;
            this.opWidthAsPercentage.CheckedChanged += new System.EventHandler(this.opWidthAsPercentage_CheckedChanged);
            // 
            // opWidthInPixels
            // 
            this.opWidthInPixels.AccessibleDescription = "SizeWidthinPixels";
            this.opWidthInPixels.AutoSize = true;
            this.opWidthInPixels.Location = new System.Drawing.Point(22, 52);
            this.opWidthInPixels.Name = "opWidthInPixels";
            this.opWidthInPixels.Size = new System.Drawing.Size(119, 21);
            this.opWidthInPixels.TabIndex = 62;
            this.opWidthInPixels.TabStop = true;
            this.opWidthInPixels.Text = "Width in pixels";
            this.opWidthInPixels.UseVisualStyleBackColor = true;
            this.opWidthInPixels.CheckedChanged += new System.EventHandler(this.opWidthInPixels_CheckedChanged);
            // 
            // ckDetailShowScrollBar
            // 
            this.ckDetailShowScrollBar.AccessibleDescription = "ScrollBarsShow";
            this.ckDetailShowScrollBar.AutoSize = true;
            this.ckDetailShowScrollBar.Location = new System.Drawing.Point(29, 210);
            this.ckDetailShowScrollBar.Name = "ckDetailShowScrollBar";
            this.ckDetailShowScrollBar.Size = new System.Drawing.Size(136, 21);
            this.ckDetailShowScrollBar.TabIndex = 61;
            this.ckDetailShowScrollBar.Text = "Show Scroll Bars";
            this.toolTip1.SetToolTip(this.ckDetailShowScrollBar, "Depending on the Browser scroll bars may appear even when you have set a fixed height that shows all the content.\r\nIn these cases untick Show Scall Bars");
            this.ckDetailShowScrollBar.UseVisualStyleBackColor = true;
            this.ckDetailShowScrollBar.CheckedChanged += new System.EventHandler(this.ckDetailShowScrollBar_CheckedChanged);
            // 
            // spDetailSizeHeight
            // 
            this.spDetailSizeHeight.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.spDetailSizeHeight.Location = new System.Drawing.Point(198, 174);
            this.spDetailSizeHeight.Maximum = new decimal(new int[] {
            999999,
            0,
            0,
            0});
            this.spDetailSizeHeight.Name = "spDetailSizeHeight";
            this.spDetailSizeHeight.Size = new System.Drawing.Size(73, 22);
            this.spDetailSizeHeight.TabIndex = 51;
            this.spDetailSizeHeight.Value = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.spDetailSizeHeight.ValueChanged += new System.EventHandler(this.spDetailSizeHeight_ValueChanged);
            // 
            // lbDetailSizeHeight
            // 
            this.lbDetailSizeHeight.AccessibleDescription = "SizeHeightInPixels";
            this.lbDetailSizeHeight.AutoSize = true;
            this.lbDetailSizeHeight.Location = new System.Drawing.Point(49, 176);
            this.lbDetailSizeHeight.Name = "lbDetailSizeHeight";
            this.lbDetailSizeHeight.Size = new System.Drawing.Size(103, 17);
            this.lbDetailSizeHeight.TabIndex = 52;
            this.lbDetailSizeHeight.Text = "Height in pixels";
            // 
            // ckDetailSizeHeightAuto
            // 
            this.ckDetailSizeHeightAuto.AccessibleDescription = "SizeHeightAuto";
            this.ckDetailSizeHeightAuto.AutoSize = true;
            this.ckDetailSizeHeightAuto.Location = new System.Drawing.Point(29, 147);
            this.ckDetailSizeHeightAuto.Name = "ckDetailSizeHeightAuto";
            this.ckDetailSizeHeightAuto.Size = new System.Drawing.Size(104, 21);
            this.ckDetailSizeHeightAuto.TabIndex = 50;
            this.ckDetailSizeHeightAuto.Text = "Auto Height";
            this.toolTip1.SetToolTip(this.ckDetailSizeHeightAuto, "It\'s best to set the Height otherwise the content will display differently depending on the Browser.\r\n");
            this.ckDetailSizeHeightAuto.UseVisualStyleBackColor = true;
            this.ckDetailSizeHeightAuto.CheckedChanged += new System.EventHandler(this.ckDetailSizeHeightAuto_CheckedChanged);
            // 
            // ckDetailDisplayOnSubmit
            // 
            this.ckDetailDisplayOnSubmit.AccessibleDescription = "DisplayAfterSubmitButtonClicked";
            this.ckDetailDisplayOnSubmit.AutoSize = true;
            this.ckDetailDisplayOnSubmit.Location = new System.Drawing.Point(207, 237);
            this.ckDetailDisplayOnSubmit.Name = "ckDetailDisplayOnSubmit";
            this.ckDetailDisplayOnSubmit.Size = new System.Drawing.Size(250, 21);
            this.ckDetailDisplayOnSubmit.TabIndex = 63;
            this.ckDetailDisplayOnSubmit.Text = "Display after Submit Button Clicked";
            this.toolTip1.SetToolTip(this.ckDetailDisplayOnSubmit, resources.GetString("ckDetailDisplayOnSubmit.ToolTip"));
            this.ckDetailDisplayOnSubmit.UseVisualStyleBackColor = true;
            this.ckDetailDisplayOnSubmit.CheckedChanged += new System.EventHandler(this.ckDetailDisplayOnSubmit_CheckedChanged);
            // 
            // txDetailsAdditionParams
            // 
            this.txDetailsAdditionParams.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txDetailsAdditionParams.Location = new System.Drawing.Point(515, 295);
            this.txDetailsAdditionParams.Name = "txDetailsAdditionParams";
            this.txDetailsAdditionParams.Size = new System.Drawing.Size(519, 22);
            this.txDetailsAdditionParams.TabIndex = 62;
            this.txDetailsAdditionParams.TextChanged += new System.EventHandler(this.txDetailsAdditionParams_TextChanged);
            // 
            // lbDetailsAdditionParams
            // 
            this.lbDetailsAdditionParams.AccessibleDescription = "UrlParameters";
            this.lbDetailsAdditionParams.AutoSize = true;
            this.lbDetailsAdditionParams.Location = new System.Drawing.Point(515, 273);
            this.lbDetailsAdditionParams.Name = "lbDetailsAdditionParams";
            this.lbDetailsAdditionParams.Size = new System.Drawing.Size(113, 17);
            this.lbDetailsAdditionParams.TabIndex = 61;
            this.lbDetailsAdditionParams.Text = "URL Parameters";
            this.toolTip1.SetToolTip(this.lbDetailsAdditionParams, "Pass additional URL parameters to the target Report here\r\n\r\ne.g.\r\n\r\n&openInNewWin=blank&openHeight=800");
            // 
            // ckDetailSpanColumns
            // 
            this.ckDetailSpanColumns.AccessibleDescription = "ColumnsSpanDisplay";
            this.ckDetailSpanColumns.AutoSize = true;
            this.ckDetailSpanColumns.Location = new System.Drawing.Point(207, 152);
            this.ckDetailSpanColumns.Name = "ckDetailSpanColumns";
            this.ckDetailSpanColumns.Size = new System.Drawing.Size(121, 21);
            this.ckDetailSpanColumns.TabIndex = 60;
            this.ckDetailSpanColumns.Text = "Span Columns";
            this.toolTip1.SetToolTip(this.ckDetailSpanColumns, "Enable this to force the display to span across all the columns when a dashbaord has more than one column.");
            this.ckDetailSpanColumns.UseVisualStyleBackColor = true;
            this.ckDetailSpanColumns.CheckedChanged += new System.EventHandler(this.ckDetailSpanColumns_CheckedChanged);
            // 
            // btDetailSourceLookup
            // 
            this.btDetailSourceLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btDetailSourceLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btDetailSourceLookup.Location = new System.Drawing.Point(720, 103);
            this.btDetailSourceLookup.Name = "btDetailSourceLookup";
            this.btDetailSourceLookup.Size = new System.Drawing.Size(37, 28);
            this.btDetailSourceLookup.TabIndex = 59;
            this.btDetailSourceLookup.Text = "...";
            this.btDetailSourceLookup.UseVisualStyleBackColor = true;
            this.btDetailSourceLookup.Click += new System.EventHandler(this.btCodeLookup_Click);
            // 
            // txDetailTabTitle
            // 
            this.txDetailTabTitle.Location = new System.Drawing.Point(12, 295);
            this.txDetailTabTitle.Name = "txDetailTabTitle";
            this.txDetailTabTitle.Size = new System.Drawing.Size(434, 22);
            this.txDetailTabTitle.TabIndex = 58;
            this.txDetailTabTitle.TextChanged += new System.EventHandler(this.txDetailTabTitle_TextChanged);
            // 
            // lbTabTitle
            // 
            this.lbTabTitle.AccessibleDescription = "TabTitle";
            this.lbTabTitle.AutoSize = true;
            this.lbTabTitle.Location = new System.Drawing.Point(7, 273);
            this.lbTabTitle.Name = "lbTabTitle";
            this.lbTabTitle.Size = new System.Drawing.Size(64, 17);
            this.lbTabTitle.TabIndex = 57;
            this.lbTabTitle.Text = "Tab Title";
            // 
            // cbDetailMediaType
            // 
            this.cbDetailMediaType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDetailMediaType.FormattingEnabled = true;
            this.cbDetailMediaType.Location = new System.Drawing.Point(12, 162);
            this.cbDetailMediaType.Name = "cbDetailMediaType";
            this.cbDetailMediaType.Size = new System.Drawing.Size(157, 24);
            this.cbDetailMediaType.TabIndex = 56;
            this.toolTip1.SetToolTip(this.cbDetailMediaType, "It is possible to show the same Report using different Media Types.\r\nFor example you may show the Report first as a Table then a Chart ");
            this.cbDetailMediaType.SelectedIndexChanged += new System.EventHandler(this.cbDetailMediaType_SelectedIndexChanged);
            // 
            // lbDetailMediaType
            // 
            this.lbDetailMediaType.AccessibleDescription = "Media";
            this.lbDetailMediaType.AutoSize = true;
            this.lbDetailMediaType.Location = new System.Drawing.Point(7, 142);
            this.lbDetailMediaType.Name = "lbDetailMediaType";
            this.lbDetailMediaType.Size = new System.Drawing.Size(46, 17);
            this.lbDetailMediaType.TabIndex = 55;
            this.lbDetailMediaType.Text = "Media";
            // 
            // txDetailSource
            // 
            this.txDetailSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txDetailSource.Location = new System.Drawing.Point(12, 107);
            this.txDetailSource.Name = "txDetailSource";
            this.txDetailSource.Size = new System.Drawing.Size(701, 22);
            this.txDetailSource.TabIndex = 2;
            this.txDetailSource.TextChanged += new System.EventHandler(this.txDetailSource_TextChanged);
            // 
            // lbDetailSource
            // 
            this.lbDetailSource.AccessibleDescription = "ReportCode";
            this.lbDetailSource.AutoSize = true;
            this.lbDetailSource.Location = new System.Drawing.Point(7, 85);
            this.lbDetailSource.Name = "lbDetailSource";
            this.lbDetailSource.Size = new System.Drawing.Size(88, 17);
            this.lbDetailSource.TabIndex = 1;
            this.lbDetailSource.Text = "Report Code";
            this.toolTip1.SetToolTip(this.lbDetailSource, "Finance.ProfitAndLoss\r\n\r\nor\r\n\r\n/Report/?query=_Writeback&productcode=MQQATEST&tablecode=MQ50382\r\n\r\n\r\n");
            // 
            // btHelp
            // 
            this.btHelp.AccessibleDescription = "ButtonHelp";
            this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btHelp.Location = new System.Drawing.Point(15, 688);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(107, 33);
            this.btHelp.TabIndex = 69;
            this.btHelp.Text = "&Help";
            this.btHelp.UseVisualStyleBackColor = true;
            this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
            // 
            // btCancel
            // 
            this.btCancel.AccessibleDescription = "ButtonCancel";
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.Location = new System.Drawing.Point(990, 688);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(112, 33);
            this.btCancel.TabIndex = 70;
            this.btCancel.Text = "&Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // btOK
            // 
            this.btOK.AccessibleDescription = "ButtonOK";
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.Location = new System.Drawing.Point(855, 688);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(115, 33);
            this.btOK.TabIndex = 71;
            this.btOK.Text = "&OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // imageListMain
            // 
            this.imageListMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListMain.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListMain.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // cmAdd
            // 
            this.cmAdd.AccessibleDescription = "|ItemNew";
            this.cmAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmAdd.Location = new System.Drawing.Point(1067, 167);
            this.cmAdd.Name = "cmAdd";
            this.cmAdd.Size = new System.Drawing.Size(35, 28);
            this.cmAdd.TabIndex = 72;
            this.toolTip1.SetToolTip(this.cmAdd, "Add a new item");
            this.cmAdd.UseVisualStyleBackColor = true;
            this.cmAdd.Click += new System.EventHandler(this.cmAdd_Click);
            // 
            // cmDelete
            // 
            this.cmDelete.AccessibleDescription = "|Delete";
            this.cmDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cmDelete.Location = new System.Drawing.Point(1067, 198);
            this.cmDelete.Name = "cmDelete";
            this.cmDelete.Size = new System.Drawing.Size(35, 28);
            this.cmDelete.TabIndex = 73;
            this.toolTip1.SetToolTip(this.cmDelete, "Delete item");
            this.cmDelete.UseVisualStyleBackColor = true;
            this.cmDelete.Click += new System.EventHandler(this.cmDelete_Click);
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // QueryPublishLayout
            // 
            this.AccessibleDescription = "PublisherLayout";
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1117, 727);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btHelp);
            this.Controls.Add(this.cmDelete);
            this.Controls.Add(this.cmAdd);
            this.Controls.Add(this.cmMoveDown);
            this.Controls.Add(this.cmMoveUp);
            this.Controls.Add(this.gpDetails);
            this.Controls.Add(this.lvLayoutItems);
            this.Controls.Add(this.gpGeneral);
            this.Name = "QueryPublishLayout";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Layout";
            this.Load += new System.EventHandler(this.QueryPublishLayout_Load);
            this.Shown += new System.EventHandler(this.QueryPublishLayout_Shown);
            this.gpGeneral.ResumeLayout(false);
            this.gpGeneral.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spTabSizeHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spTabFontSize)).EndInit();
            this.gpTitle.ResumeLayout(false);
            this.gpTitle.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcPreview)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spColumns)).EndInit();
            this.gpDetails.ResumeLayout(false);
            this.gpDetails.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailUseRowSelectToRefreshLevel)).EndInit();
            this.gpDetailSize.ResumeLayout(false);
            this.gpDetailSize.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailZoomAll)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailSizeWidthPercentage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailSizeWidthPixel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spDetailSizeHeight)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.GroupBox gpGeneral;
        private System.Windows.Forms.Label lbStyle;
        private System.Windows.Forms.ComboBox cbStyle;
        private System.Windows.Forms.ListView lvLayoutItems;
        private System.Windows.Forms.ColumnHeader clDescription;
        private System.Windows.Forms.ColumnHeader clLocation;
        private System.Windows.Forms.Button cmMoveDown;
        private System.Windows.Forms.Button cmMoveUp;
        private System.Windows.Forms.GroupBox gpDetails;
        private System.Windows.Forms.Label lbDetailSource;
        private System.Windows.Forms.ComboBox cbDetailMediaType;
        private System.Windows.Forms.Label lbDetailMediaType;
        private System.Windows.Forms.TextBox txDetailSource;
        private System.Windows.Forms.Button btHelp;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.ImageList imageListMain;
        private System.Windows.Forms.TextBox txDetailTabTitle;
        private System.Windows.Forms.Label lbTabTitle;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button cmAdd;
        private System.Windows.Forms.Button cmDelete;
        private System.Windows.Forms.Button btDetailSourceLookup;
        private System.Windows.Forms.Label lbColumns;
        private System.Windows.Forms.NumericUpDown spColumns;
        private System.Windows.Forms.CheckBox ckDetailSpanColumns;
        private System.Windows.Forms.TextBox txDetailsAdditionParams;
        private System.Windows.Forms.Label lbDetailsAdditionParams;
        private System.Windows.Forms.CheckBox ckDetailDisplayOnSubmit;
        private System.Windows.Forms.GroupBox gpDetailSize;
        private System.Windows.Forms.NumericUpDown spDetailSizeHeight;
        private System.Windows.Forms.Label lbDetailSizeHeight;
        private System.Windows.Forms.CheckBox ckDetailSizeHeightAuto;
        private System.Windows.Forms.NumericUpDown spDetailSizeWidthPixel;
        private System.Windows.Forms.CheckBox ckDetailShowScrollBar;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Label LbSource;
        private System.Windows.Forms.ComboBox cbDetailSourceType;
        private System.Windows.Forms.ComboBox cbTabOrientation;
        private System.Windows.Forms.Label lbTabOrientation;
        private System.Windows.Forms.Button btTitleLookup;
        private System.Windows.Forms.TextBox txTitle;
        private System.Windows.Forms.PictureBox pcPreview;
        private System.Windows.Forms.FontDialog fontDialog1;
        private System.Windows.Forms.Button cmtTitleFormat;
        private System.Windows.Forms.ComboBox cbTitleAlign;
        private System.Windows.Forms.Label lbTitleAlignment;
        private System.Windows.Forms.GroupBox gpTitle;
        private System.Windows.Forms.ComboBox cbTabBackgroundColor;
        private System.Windows.Forms.Label lbTabBackColor;
        private System.Windows.Forms.NumericUpDown spTabFontSize;
        private System.Windows.Forms.CheckBox ckTabFontSize;
        private System.Windows.Forms.CheckBox ckTabSizeHeightAuto;
        private System.Windows.Forms.NumericUpDown spTabSizeHeight;
        private System.Windows.Forms.CheckBox ckDetailUseRowSelectToRefresh;
        private System.Windows.Forms.CheckBox ckDetailsPromptingOnly;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.NumericUpDown spDetailSizeWidthPercentage;
        private System.Windows.Forms.RadioButton opWidthAuto;
        private System.Windows.Forms.RadioButton opWidthAsPercentage;
        private System.Windows.Forms.RadioButton opWidthInPixels;
        private System.Windows.Forms.CheckBox ckPromptHide;
        private System.Windows.Forms.CheckBox ckPromptingSubmitByDefault;
        private System.Windows.Forms.Button btUrlParamLookup;
        private System.Windows.Forms.Button btTabTitleLookup;
        private System.Windows.Forms.Button btSecurity;
        private System.Windows.Forms.NumericUpDown spDetailZoomAll;
        private System.Windows.Forms.CheckBox ckDetailZoomAll;
        private System.Windows.Forms.Label lbDetailUseRowSelectToRefreshLevel;
        private System.Windows.Forms.NumericUpDown spDetailUseRowSelectToRefreshLevel;
    }
}
