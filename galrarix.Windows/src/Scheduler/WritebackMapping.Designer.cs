namespace galrarix.Windows.Scheduler {
    partial class WritebackMapping {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem(new string[] {
            "test",
            "Automatic"}, -1);
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WritebackMapping));
            this.btOK = new System.Windows.Forms.Button();
            this.btHelp = new System.Windows.Forms.Button();
            this.lvDetails = new System.Windows.Forms.ListView();
            this.clCode = new System.Windows.Forms.ColumnHeader();
            this.clTitle = new System.Windows.Forms.ColumnHeader();
            this.clDetails = new System.Windows.Forms.ColumnHeader();
            this.imageListMain = new System.Windows.Forms.ImageList(this.components);
            this.btCancel = new System.Windows.Forms.Button();
            this.opTypeUseDefaultValue = new System.Windows.Forms.RadioButton();
            this.gpDetailsFixedWidth = new System.Windows.Forms.GroupBox();
            this.txDetailsFixedStartPos = new System.Windows.Forms.TextBox();
            this.lbDetailsFixedWidth = new System.Windows.Forms.Label();
            this.lbDetailsDataPositionStart = new System.Windows.Forms.Label();
            this.txDetailsFixedWidth = new System.Windows.Forms.TextBox();
            this.btDetailsExpressions = new System.Windows.Forms.Button();
            this.txDetailsExpressions = new System.Windows.Forms.TextBox();
            this.txDetailsColumnIndex = new System.Windows.Forms.TextBox();
            this.lbTableColumnIndex = new System.Windows.Forms.Label();
            this.lbDetailsMapValues = new System.Windows.Forms.Label();
            this.txDetailsMapping = new System.Windows.Forms.TextBox();
            this.lbDetailsExpression = new System.Windows.Forms.Label();
            this.opTypeMapping = new System.Windows.Forms.RadioButton();
            this.opTypeExpression = new System.Windows.Forms.RadioButton();
            this.opTypeConstant = new System.Windows.Forms.RadioButton();
            this.opTypeColumnName = new System.Windows.Forms.RadioButton();
            this.opTypeColumnIndex = new System.Windows.Forms.RadioButton();
            this.opTypeAuto = new System.Windows.Forms.RadioButton();
            this.txDetailsDefaultValue = new System.Windows.Forms.TextBox();
            this.lbDetailsDefaultValue = new System.Windows.Forms.Label();
            this.txDetailsColumnName = new System.Windows.Forms.TextBox();
            this.lbDetailsTableColumnName = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.ckSettingsTimeSpaces = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.ckBlockSizeIgnoreErrors = new System.Windows.Forms.CheckBox();
            this.ckSettingsAutoMapping = new System.Windows.Forms.CheckBox();
            this.opTypeExcludeFromUpdate = new System.Windows.Forms.RadioButton();
            this.opSettingsAutoMappingNameDesc = new System.Windows.Forms.RadioButton();
            this.opSettingsAutoMappingDefault = new System.Windows.Forms.RadioButton();
            this.opSettingsAutoMappingIgnoreErrors = new System.Windows.Forms.RadioButton();
            this.tbSection = new System.Windows.Forms.TabControl();
            this.tbSettings = new System.Windows.Forms.TabPage();
            this.gpSettingsBatchSize = new System.Windows.Forms.GroupBox();
            this.txSettingsBatchSizeRowCount = new System.Windows.Forms.TextBox();
            this.gpRowFilter = new System.Windows.Forms.GroupBox();
            this.btSettingRowFilter = new System.Windows.Forms.Button();
            this.txSettingsRowFilter = new System.Windows.Forms.TextBox();
            this.tbField = new System.Windows.Forms.TabPage();
            this.btTypeExcludeFromUpdateApplyToAll = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.gpDetailsFixedWidth.SuspendLayout();
            this.tbSection.SuspendLayout();
            this.tbSettings.SuspendLayout();
            this.gpSettingsBatchSize.SuspendLayout();
            this.gpRowFilter.SuspendLayout();
            this.tbField.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btOK
            // 
            this.btOK.AccessibleDescription = "ButtonOK";
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.Location = new System.Drawing.Point(698, 626);
            this.btOK.Margin = new System.Windows.Forms.Padding(2);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(120, 32);
            this.btOK.TabIndex = 26;
            this.btOK.Text = "&OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // btHelp
            // 
            this.btHelp.AccessibleDescription = "ButtonHelp";
            this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btHelp.Location = new System.Drawing.Point(15, 626);
            this.btHelp.Margin = new System.Windows.Forms.Padding(2);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(110, 32);
            this.btHelp.TabIndex = 25;
            this.btHelp.Text = "&Help";
            this.btHelp.UseVisualStyleBackColor = true;
            this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
            // 
            // lvDetails
            // 
            this.lvDetails.AccessibleDescription = "";
            this.lvDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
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
            this.lvDetails.Location = new System.Drawing.Point(15, 15);
            this.lvDetails.Margin = new System.Windows.Forms.Padding(2);
            this.lvDetails.MultiSelect = false;
            this.lvDetails.Name = "lvDetails";
            this.lvDetails.Size = new System.Drawing.Size(952, 247);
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
            // btCancel
            // 
            this.btCancel.AccessibleDescription = "ButtonCancel";
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.Location = new System.Drawing.Point(841, 626);
            this.btCancel.Margin = new System.Windows.Forms.Padding(2);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(115, 32);
            this.btCancel.TabIndex = 23;
            this.btCancel.Text = "&Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // opTypeUseDefaultValue
            // 
            this.opTypeUseDefaultValue.AccessibleDescription = "DefaultValue";
            this.opTypeUseDefaultValue.AutoSize = true;
            this.opTypeUseDefaultValue.Location = new System.Drawing.Point(18, 228);
            this.opTypeUseDefaultValue.Margin = new System.Windows.Forms.Padding(2);
            this.opTypeUseDefaultValue.Name = "opTypeUseDefaultValue";
            this.opTypeUseDefaultValue.Size = new System.Drawing.Size(114, 21);
            this.opTypeUseDefaultValue.TabIndex = 51;
            this.opTypeUseDefaultValue.TabStop = true;
            this.opTypeUseDefaultValue.Text = "Default Value";
            this.opTypeUseDefaultValue.UseVisualStyleBackColor = true;
            this.opTypeUseDefaultValue.CheckedChanged += new System.EventHandler(this.opTypeUseDefaultValue_CheckedChanged);
            // 
            // gpDetailsFixedWidth
            // 
            this.gpDetailsFixedWidth.AccessibleDescription = "FixedWidth";
            this.gpDetailsFixedWidth.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.gpDetailsFixedWidth.Controls.Add(this.txDetailsFixedStartPos);
            this.gpDetailsFixedWidth.Controls.Add(this.lbDetailsFixedWidth);
            this.gpDetailsFixedWidth.Controls.Add(this.lbDetailsDataPositionStart);
            this.gpDetailsFixedWidth.Controls.Add(this.txDetailsFixedWidth);
            this.gpDetailsFixedWidth.Location = new System.Drawing.Point(772, 12);
            this.gpDetailsFixedWidth.Margin = new System.Windows.Forms.Padding(2);
            this.gpDetailsFixedWidth.Name = "gpDetailsFixedWidth";
            this.gpDetailsFixedWidth.Padding = new System.Windows.Forms.Padding(2);
            this.gpDetailsFixedWidth.Size = new System.Drawing.Size(168, 150);
            this.gpDetailsFixedWidth.TabIndex = 50;
            this.gpDetailsFixedWidth.TabStop = false;
            this.gpDetailsFixedWidth.Text = "Fixed Width";
            // 
            // txDetailsFixedStartPos
            // 
            this.txDetailsFixedStartPos.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txDetailsFixedStartPos.Location = new System.Drawing.Point(18, 58);
            this.txDetailsFixedStartPos.Margin = new System.Windows.Forms.Padding(2);
            this.txDetailsFixedStartPos.Name = "txDetailsFixedStartPos";
            this.txDetailsFixedStartPos.Size = new System.Drawing.Size(84, 22);
            this.txDetailsFixedStartPos.TabIndex = 49;
            this.txDetailsFixedStartPos.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txDetailsFixedStartPos.TextChanged += new System.EventHandler(this.txDetailsFixedStartPos_TextChanged);
            // 
            // lbDetailsFixedWidth
            // 
            this.lbDetailsFixedWidth.AccessibleDescription = "SizeWidth";
            this.lbDetailsFixedWidth.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbDetailsFixedWidth.AutoSize = true;
            this.lbDetailsFixedWidth.Location = new System.Drawing.Point(15, 88);
            this.lbDetailsFixedWidth.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbDetailsFixedWidth.Name = "lbDetailsFixedWidth";
            this.lbDetailsFixedWidth.Size = new System.Drawing.Size(44, 17);
            this.lbDetailsFixedWidth.TabIndex = 46;
            this.lbDetailsFixedWidth.Text = "Width";
            this.toolTip1.SetToolTip(this.lbDetailsFixedWidth, "Use this when mapping to fixed width column CSVs\r\nThe fixed width is the number of characters in the column. \r\n");
            // 
            // lbDetailsDataPositionStart
            // 
            this.lbDetailsDataPositionStart.AccessibleDescription = "DataPositionStart";
            this.lbDetailsDataPositionStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbDetailsDataPositionStart.AutoSize = true;
            this.lbDetailsDataPositionStart.Location = new System.Drawing.Point(15, 38);
            this.lbDetailsDataPositionStart.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbDetailsDataPositionStart.Name = "lbDetailsDataPositionStart";
            this.lbDetailsDataPositionStart.Size = new System.Drawing.Size(92, 17);
            this.lbDetailsDataPositionStart.TabIndex = 48;
            this.lbDetailsDataPositionStart.Text = "Start Position";
            this.toolTip1.SetToolTip(this.lbDetailsDataPositionStart, "Use this when mapping to fixed width column CSVs\r\nThe start position is the number of characters at which the column starts. \r\n");
            // 
            // txDetailsFixedWidth
            // 
            this.txDetailsFixedWidth.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txDetailsFixedWidth.Location = new System.Drawing.Point(18, 108);
            this.txDetailsFixedWidth.Margin = new System.Windows.Forms.Padding(2);
            this.txDetailsFixedWidth.Name = "txDetailsFixedWidth";
            this.txDetailsFixedWidth.Size = new System.Drawing.Size(84, 22);
            this.txDetailsFixedWidth.TabIndex = 47;
            this.txDetailsFixedWidth.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txDetailsFixedWidth.TextChanged += new System.EventHandler(this.txDetailsFixedWidth_TextChanged);
            // 
            // btDetailsExpressions
            // 
            this.btDetailsExpressions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btDetailsExpressions.Location = new System.Drawing.Point(738, 175);
            this.btDetailsExpressions.Margin = new System.Windows.Forms.Padding(2);
            this.btDetailsExpressions.Name = "btDetailsExpressions";
            this.btDetailsExpressions.Size = new System.Drawing.Size(26, 25);
            this.btDetailsExpressions.TabIndex = 33;
            this.btDetailsExpressions.Text = "...";
            this.btDetailsExpressions.UseVisualStyleBackColor = true;
            this.btDetailsExpressions.Visible = false;
            this.btDetailsExpressions.Click += new System.EventHandler(this.btDetailsExpressions_Click);
            // 
            // txDetailsExpressions
            // 
            this.txDetailsExpressions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txDetailsExpressions.Location = new System.Drawing.Point(178, 175);
            this.txDetailsExpressions.Margin = new System.Windows.Forms.Padding(2);
            this.txDetailsExpressions.Multiline = true;
            this.txDetailsExpressions.Name = "txDetailsExpressions";
            this.txDetailsExpressions.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txDetailsExpressions.Size = new System.Drawing.Size(555, 38);
            this.txDetailsExpressions.TabIndex = 41;
            this.txDetailsExpressions.Visible = false;
            this.txDetailsExpressions.TextChanged += new System.EventHandler(this.txDetailsExpressions_TextChanged);
            // 
            // txDetailsColumnIndex
            // 
            this.txDetailsColumnIndex.Location = new System.Drawing.Point(178, 78);
            this.txDetailsColumnIndex.Margin = new System.Windows.Forms.Padding(2);
            this.txDetailsColumnIndex.Name = "txDetailsColumnIndex";
            this.txDetailsColumnIndex.Size = new System.Drawing.Size(86, 22);
            this.txDetailsColumnIndex.TabIndex = 45;
            this.txDetailsColumnIndex.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txDetailsColumnIndex.Visible = false;
            this.txDetailsColumnIndex.TextChanged += new System.EventHandler(this.txDetailsColumnIndex_TextChanged);
            // 
            // lbTableColumnIndex
            // 
            this.lbTableColumnIndex.AccessibleDescription = "TableColumnIndex";
            this.lbTableColumnIndex.AutoSize = true;
            this.lbTableColumnIndex.Location = new System.Drawing.Point(178, 58);
            this.lbTableColumnIndex.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbTableColumnIndex.Name = "lbTableColumnIndex";
            this.lbTableColumnIndex.Size = new System.Drawing.Size(92, 17);
            this.lbTableColumnIndex.TabIndex = 44;
            this.lbTableColumnIndex.Text = "Column Index";
            this.toolTip1.SetToolTip(this.lbTableColumnIndex, "The source column index starting at 1\r\nIf the column index is left blank then it will use the destination column index by default.\r\ne.g\r\n\r\n3\r\n");
            this.lbTableColumnIndex.Visible = false;
            // 
            // lbDetailsMapValues
            // 
            this.lbDetailsMapValues.AccessibleDescription = "ItemMapValues";
            this.lbDetailsMapValues.AutoSize = true;
            this.lbDetailsMapValues.Location = new System.Drawing.Point(178, 220);
            this.lbDetailsMapValues.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbDetailsMapValues.Name = "lbDetailsMapValues";
            this.lbDetailsMapValues.Size = new System.Drawing.Size(82, 17);
            this.lbDetailsMapValues.TabIndex = 43;
            this.lbDetailsMapValues.Text = "Map Values";
            this.toolTip1.SetToolTip(this.lbDetailsMapValues, resources.GetString("lbDetailsMapValues.ToolTip"));
            this.lbDetailsMapValues.Visible = false;
            // 
            // txDetailsMapping
            // 
            this.txDetailsMapping.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txDetailsMapping.Location = new System.Drawing.Point(178, 240);
            this.txDetailsMapping.Margin = new System.Windows.Forms.Padding(2);
            this.txDetailsMapping.Multiline = true;
            this.txDetailsMapping.Name = "txDetailsMapping";
            this.txDetailsMapping.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txDetailsMapping.Size = new System.Drawing.Size(555, 44);
            this.txDetailsMapping.TabIndex = 42;
            this.txDetailsMapping.Visible = false;
            this.txDetailsMapping.TextChanged += new System.EventHandler(this.txDetailsMapping_TextChanged);
            // 
            // lbDetailsExpression
            // 
            this.lbDetailsExpression.AccessibleDescription = "QueryExpression";
            this.lbDetailsExpression.AutoSize = true;
            this.lbDetailsExpression.Location = new System.Drawing.Point(178, 155);
            this.lbDetailsExpression.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbDetailsExpression.Name = "lbDetailsExpression";
            this.lbDetailsExpression.Size = new System.Drawing.Size(77, 17);
            this.lbDetailsExpression.TabIndex = 40;
            this.lbDetailsExpression.Text = "Expression";
            this.toolTip1.SetToolTip(this.lbDetailsExpression, resources.GetString("lbDetailsExpression.ToolTip"));
            this.lbDetailsExpression.Visible = false;
            // 
            // opTypeMapping
            // 
            this.opTypeMapping.AccessibleDescription = "ItemMapping";
            this.opTypeMapping.AutoSize = true;
            this.opTypeMapping.Location = new System.Drawing.Point(18, 192);
            this.opTypeMapping.Margin = new System.Windows.Forms.Padding(2);
            this.opTypeMapping.Name = "opTypeMapping";
            this.opTypeMapping.Size = new System.Drawing.Size(83, 21);
            this.opTypeMapping.TabIndex = 39;
            this.opTypeMapping.TabStop = true;
            this.opTypeMapping.Text = "Mapping";
            this.toolTip1.SetToolTip(this.opTypeMapping, "Map the incoming values into new values.");
            this.opTypeMapping.UseVisualStyleBackColor = true;
            this.opTypeMapping.CheckedChanged += new System.EventHandler(this.opTypeMapping_CheckedChanged);
            // 
            // opTypeExpression
            // 
            this.opTypeExpression.AccessibleDescription = "QueryExpression";
            this.opTypeExpression.AutoSize = true;
            this.opTypeExpression.Location = new System.Drawing.Point(18, 158);
            this.opTypeExpression.Margin = new System.Windows.Forms.Padding(2);
            this.opTypeExpression.Name = "opTypeExpression";
            this.opTypeExpression.Size = new System.Drawing.Size(98, 21);
            this.opTypeExpression.TabIndex = 38;
            this.opTypeExpression.TabStop = true;
            this.opTypeExpression.Text = "Expression";
            this.opTypeExpression.UseVisualStyleBackColor = true;
            this.opTypeExpression.CheckedChanged += new System.EventHandler(this.opTypeExpression_CheckedChanged);
            // 
            // opTypeConstant
            // 
            this.opTypeConstant.AccessibleDescription = "ValueConstant";
            this.opTypeConstant.AutoSize = true;
            this.opTypeConstant.Location = new System.Drawing.Point(18, 124);
            this.opTypeConstant.Margin = new System.Windows.Forms.Padding(2);
            this.opTypeConstant.Name = "opTypeConstant";
            this.opTypeConstant.Size = new System.Drawing.Size(85, 21);
            this.opTypeConstant.TabIndex = 37;
            this.opTypeConstant.TabStop = true;
            this.opTypeConstant.Text = "Constant";
            this.opTypeConstant.UseVisualStyleBackColor = true;
            this.opTypeConstant.CheckedChanged += new System.EventHandler(this.opTypeConstant_CheckedChanged);
            // 
            // opTypeColumnName
            // 
            this.opTypeColumnName.AccessibleDescription = "TableColumnName";
            this.opTypeColumnName.AutoSize = true;
            this.opTypeColumnName.Location = new System.Drawing.Point(18, 90);
            this.opTypeColumnName.Margin = new System.Windows.Forms.Padding(2);
            this.opTypeColumnName.Name = "opTypeColumnName";
            this.opTypeColumnName.Size = new System.Drawing.Size(117, 21);
            this.opTypeColumnName.TabIndex = 36;
            this.opTypeColumnName.TabStop = true;
            this.opTypeColumnName.Text = "Column Name";
            this.toolTip1.SetToolTip(this.opTypeColumnName, "Map");
            this.opTypeColumnName.UseVisualStyleBackColor = true;
            this.opTypeColumnName.CheckedChanged += new System.EventHandler(this.opTypeColumnName_CheckedChanged);
            // 
            // opTypeColumnIndex
            // 
            this.opTypeColumnIndex.AccessibleDescription = "TableColumnIndex";
            this.opTypeColumnIndex.AutoSize = true;
            this.opTypeColumnIndex.Location = new System.Drawing.Point(18, 56);
            this.opTypeColumnIndex.Margin = new System.Windows.Forms.Padding(2);
            this.opTypeColumnIndex.Name = "opTypeColumnIndex";
            this.opTypeColumnIndex.Size = new System.Drawing.Size(113, 21);
            this.opTypeColumnIndex.TabIndex = 35;
            this.opTypeColumnIndex.TabStop = true;
            this.opTypeColumnIndex.Text = "Column Index";
            this.opTypeColumnIndex.UseVisualStyleBackColor = true;
            this.opTypeColumnIndex.CheckedChanged += new System.EventHandler(this.opTypeColumnIndex_CheckedChanged);
            // 
            // opTypeAuto
            // 
            this.opTypeAuto.AccessibleDescription = "Automatic";
            this.opTypeAuto.AutoSize = true;
            this.opTypeAuto.Location = new System.Drawing.Point(18, 22);
            this.opTypeAuto.Margin = new System.Windows.Forms.Padding(2);
            this.opTypeAuto.Name = "opTypeAuto";
            this.opTypeAuto.Size = new System.Drawing.Size(58, 21);
            this.opTypeAuto.TabIndex = 34;
            this.opTypeAuto.TabStop = true;
            this.opTypeAuto.Text = "Auto";
            this.opTypeAuto.UseVisualStyleBackColor = true;
            this.opTypeAuto.CheckedChanged += new System.EventHandler(this.opTypeAuto_CheckedChanged);
            // 
            // txDetailsDefaultValue
            // 
            this.txDetailsDefaultValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txDetailsDefaultValue.Location = new System.Drawing.Point(178, 124);
            this.txDetailsDefaultValue.Margin = new System.Windows.Forms.Padding(2);
            this.txDetailsDefaultValue.Name = "txDetailsDefaultValue";
            this.txDetailsDefaultValue.Size = new System.Drawing.Size(472, 22);
            this.txDetailsDefaultValue.TabIndex = 3;
            this.toolTip1.SetToolTip(this.txDetailsDefaultValue, "The Menu Title appears when an user right clicks the row to select a Drill Through");
            this.txDetailsDefaultValue.Visible = false;
            this.txDetailsDefaultValue.TextChanged += new System.EventHandler(this.txDetailsDefaultValue_TextChanged);
            // 
            // lbDetailsDefaultValue
            // 
            this.lbDetailsDefaultValue.AccessibleDescription = "DefaultValue";
            this.lbDetailsDefaultValue.AutoSize = true;
            this.lbDetailsDefaultValue.Location = new System.Drawing.Point(178, 104);
            this.lbDetailsDefaultValue.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbDetailsDefaultValue.Name = "lbDetailsDefaultValue";
            this.lbDetailsDefaultValue.Size = new System.Drawing.Size(93, 17);
            this.lbDetailsDefaultValue.TabIndex = 2;
            this.lbDetailsDefaultValue.Text = "Default Value";
            this.toolTip1.SetToolTip(this.lbDetailsDefaultValue, "Set the destination value as as the specified constant.\r\n\r\ne.g. 12345\r\n\r\nIt is also possible to reference Query Combination values \r\n\r\ne.g.  {%QueryCombinationOutputName}\r\n");
            this.lbDetailsDefaultValue.Visible = false;
            // 
            // txDetailsColumnName
            // 
            this.txDetailsColumnName.Location = new System.Drawing.Point(178, 32);
            this.txDetailsColumnName.Margin = new System.Windows.Forms.Padding(2);
            this.txDetailsColumnName.Name = "txDetailsColumnName";
            this.txDetailsColumnName.Size = new System.Drawing.Size(328, 22);
            this.txDetailsColumnName.TabIndex = 1;
            this.txDetailsColumnName.Visible = false;
            this.txDetailsColumnName.TextChanged += new System.EventHandler(this.txDetailsColumnName_TextChanged);
            // 
            // lbDetailsTableColumnName
            // 
            this.lbDetailsTableColumnName.AccessibleDescription = "TableColumnName";
            this.lbDetailsTableColumnName.AutoSize = true;
            this.lbDetailsTableColumnName.Location = new System.Drawing.Point(178, 12);
            this.lbDetailsTableColumnName.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbDetailsTableColumnName.Name = "lbDetailsTableColumnName";
            this.lbDetailsTableColumnName.Size = new System.Drawing.Size(96, 17);
            this.lbDetailsTableColumnName.TabIndex = 0;
            this.lbDetailsTableColumnName.Text = "Column Name";
            this.toolTip1.SetToolTip(this.lbDetailsTableColumnName, "The name or description of the source header column\r\n\r\ne.g.\r\n\r\nDEPARTMENT_CODE\r\n\r\nor\r\n\r\nCustomer Name");
            this.lbDetailsTableColumnName.Visible = false;
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 9000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // 
            // label1
            // 
            this.label1.AccessibleDescription = "QueryExpression";
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(18, 24);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(77, 17);
            this.label1.TabIndex = 43;
            this.label1.Text = "Expression";
            this.toolTip1.SetToolTip(this.label1, resources.GetString("label1.ToolTip"));
            // 
            // ckSettingsTimeSpaces
            // 
            this.ckSettingsTimeSpaces.AccessibleDescription = "DataTrimSpaces";
            this.ckSettingsTimeSpaces.AutoSize = true;
            this.ckSettingsTimeSpaces.Location = new System.Drawing.Point(37, 20);
            this.ckSettingsTimeSpaces.Margin = new System.Windows.Forms.Padding(4);
            this.ckSettingsTimeSpaces.Name = "ckSettingsTimeSpaces";
            this.ckSettingsTimeSpaces.Size = new System.Drawing.Size(109, 21);
            this.ckSettingsTimeSpaces.TabIndex = 167;
            this.ckSettingsTimeSpaces.Text = "Trim Spaces";
            this.toolTip1.SetToolTip(this.ckSettingsTimeSpaces, "To trim leading and trailing spaces from data enabled this setting.");
            this.ckSettingsTimeSpaces.UseVisualStyleBackColor = true;
            this.ckSettingsTimeSpaces.CheckedChanged += new System.EventHandler(this.ckSettingsTimeSpaces_CheckedChanged);
            // 
            // label2
            // 
            this.label2.AccessibleDescription = "RowCount";
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(21, 31);
            this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(76, 17);
            this.label2.TabIndex = 44;
            this.label2.Text = "Row Count";
            this.toolTip1.SetToolTip(this.label2, resources.GetString("label2.ToolTip"));
            // 
            // ckBlockSizeIgnoreErrors
            // 
            this.ckBlockSizeIgnoreErrors.AccessibleDescription = "IgnoreErrors";
            this.ckBlockSizeIgnoreErrors.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ckBlockSizeIgnoreErrors.AutoSize = true;
            this.ckBlockSizeIgnoreErrors.Checked = true;
            this.ckBlockSizeIgnoreErrors.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckBlockSizeIgnoreErrors.Location = new System.Drawing.Point(23, 80);
            this.ckBlockSizeIgnoreErrors.Margin = new System.Windows.Forms.Padding(4);
            this.ckBlockSizeIgnoreErrors.Name = "ckBlockSizeIgnoreErrors";
            this.ckBlockSizeIgnoreErrors.Size = new System.Drawing.Size(113, 21);
            this.ckBlockSizeIgnoreErrors.TabIndex = 64;
            this.ckBlockSizeIgnoreErrors.Text = "Ignore Errors";
            this.toolTip1.SetToolTip(this.ckBlockSizeIgnoreErrors, resources.GetString("ckBlockSizeIgnoreErrors.ToolTip"));
            this.ckBlockSizeIgnoreErrors.UseVisualStyleBackColor = true;
            this.ckBlockSizeIgnoreErrors.CheckedChanged += new System.EventHandler(this.ckBlockSizeIgnoreErrors_CheckedChanged);
            // 
            // ckSettingsAutoMapping
            // 
            this.ckSettingsAutoMapping.AccessibleDescription = "MapAuto";
            this.ckSettingsAutoMapping.AutoSize = true;
            this.ckSettingsAutoMapping.Location = new System.Drawing.Point(37, 49);
            this.ckSettingsAutoMapping.Margin = new System.Windows.Forms.Padding(4);
            this.ckSettingsAutoMapping.Name = "ckSettingsAutoMapping";
            this.ckSettingsAutoMapping.Size = new System.Drawing.Size(117, 21);
            this.ckSettingsAutoMapping.TabIndex = 169;
            this.ckSettingsAutoMapping.Text = "Auto Mapping";
            this.toolTip1.SetToolTip(this.ckSettingsAutoMapping, resources.GetString("ckSettingsAutoMapping.ToolTip"));
            this.ckSettingsAutoMapping.UseVisualStyleBackColor = true;
            this.ckSettingsAutoMapping.CheckedChanged += new System.EventHandler(this.ckSettingsAutoMapping_CheckedChanged);
            // 
            // opTypeExcludeFromUpdate
            // 
            this.opTypeExcludeFromUpdate.AccessibleDescription = "DataUpdateExclude";
            this.opTypeExcludeFromUpdate.AutoSize = true;
            this.opTypeExcludeFromUpdate.Location = new System.Drawing.Point(18, 263);
            this.opTypeExcludeFromUpdate.Margin = new System.Windows.Forms.Padding(2);
            this.opTypeExcludeFromUpdate.Name = "opTypeExcludeFromUpdate";
            this.opTypeExcludeFromUpdate.Size = new System.Drawing.Size(160, 21);
            this.opTypeExcludeFromUpdate.TabIndex = 52;
            this.opTypeExcludeFromUpdate.TabStop = true;
            this.opTypeExcludeFromUpdate.Text = "Exclude from Update";
            this.toolTip1.SetToolTip(this.opTypeExcludeFromUpdate, resources.GetString("opTypeExcludeFromUpdate.ToolTip"));
            this.opTypeExcludeFromUpdate.UseVisualStyleBackColor = true;
            this.opTypeExcludeFromUpdate.CheckedChanged += new System.EventHandler(this.opTypeExcludeFromUpdate_CheckedChanged);
            // 
            // opSettingsAutoMappingNameDesc
            // 
            this.opSettingsAutoMappingNameDesc.AccessibleDescription = "NameOrDescription";
            this.opSettingsAutoMappingNameDesc.AutoSize = true;
            this.opSettingsAutoMappingNameDesc.Location = new System.Drawing.Point(103, 104);
            this.opSettingsAutoMappingNameDesc.Name = "opSettingsAutoMappingNameDesc";
            this.opSettingsAutoMappingNameDesc.Size = new System.Drawing.Size(156, 21);
            this.opSettingsAutoMappingNameDesc.TabIndex = 173;
            this.opSettingsAutoMappingNameDesc.TabStop = true;
            this.opSettingsAutoMappingNameDesc.Text = "Name or description";
            this.toolTip1.SetToolTip(this.opSettingsAutoMappingNameDesc, "Raise an error if Auto Mapping does not find a match based on the name or description.\r\n");
            this.opSettingsAutoMappingNameDesc.UseVisualStyleBackColor = true;
            this.opSettingsAutoMappingNameDesc.CheckedChanged += new System.EventHandler(this.opSettingsAutoMappingNameDesc_CheckedChanged);
            // 
            // opSettingsAutoMappingDefault
            // 
            this.opSettingsAutoMappingDefault.AccessibleDescription = "Default";
            this.opSettingsAutoMappingDefault.AutoSize = true;
            this.opSettingsAutoMappingDefault.Location = new System.Drawing.Point(103, 77);
            this.opSettingsAutoMappingDefault.Name = "opSettingsAutoMappingDefault";
            this.opSettingsAutoMappingDefault.Size = new System.Drawing.Size(74, 21);
            this.opSettingsAutoMappingDefault.TabIndex = 174;
            this.opSettingsAutoMappingDefault.TabStop = true;
            this.opSettingsAutoMappingDefault.Text = "Default";
            this.toolTip1.SetToolTip(this.opSettingsAutoMappingDefault, resources.GetString("opSettingsAutoMappingDefault.ToolTip"));
            this.opSettingsAutoMappingDefault.UseVisualStyleBackColor = true;
            this.opSettingsAutoMappingDefault.CheckedChanged += new System.EventHandler(this.opSettingsAutoMappingDefault_CheckedChanged);
            // 
            // opSettingsAutoMappingIgnoreErrors
            // 
            this.opSettingsAutoMappingIgnoreErrors.AccessibleDescription = "IgnoreErrors";
            this.opSettingsAutoMappingIgnoreErrors.AutoSize = true;
            this.opSettingsAutoMappingIgnoreErrors.Location = new System.Drawing.Point(103, 131);
            this.opSettingsAutoMappingIgnoreErrors.Name = "opSettingsAutoMappingIgnoreErrors";
            this.opSettingsAutoMappingIgnoreErrors.Size = new System.Drawing.Size(112, 21);
            this.opSettingsAutoMappingIgnoreErrors.TabIndex = 175;
            this.opSettingsAutoMappingIgnoreErrors.TabStop = true;
            this.opSettingsAutoMappingIgnoreErrors.Text = "Ignore Errors";
            this.toolTip1.SetToolTip(this.opSettingsAutoMappingIgnoreErrors, resources.GetString("opSettingsAutoMappingIgnoreErrors.ToolTip"));
            this.opSettingsAutoMappingIgnoreErrors.UseVisualStyleBackColor = true;
            this.opSettingsAutoMappingIgnoreErrors.CheckedChanged += new System.EventHandler(this.opSettingsAutoMappingIgnoreErrors_CheckedChanged);
            // 
            // tbSection
            // 
            this.tbSection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbSection.Controls.Add(this.tbSettings);
            this.tbSection.Controls.Add(this.tbField);
            this.tbSection.Location = new System.Drawing.Point(15, 266);
            this.tbSection.Margin = new System.Windows.Forms.Padding(2);
            this.tbSection.Name = "tbSection";
            this.tbSection.SelectedIndex = 0;
            this.tbSection.Size = new System.Drawing.Size(952, 353);
            this.tbSection.TabIndex = 28;
            // 
            // tbSettings
            // 
            this.tbSettings.AccessibleDescription = "WritebackSettings";
            this.tbSettings.Controls.Add(this.groupBox1);
            this.tbSettings.Controls.Add(this.gpSettingsBatchSize);
            this.tbSettings.Controls.Add(this.gpRowFilter);
            this.tbSettings.Location = new System.Drawing.Point(4, 25);
            this.tbSettings.Margin = new System.Windows.Forms.Padding(2);
            this.tbSettings.Name = "tbSettings";
            this.tbSettings.Padding = new System.Windows.Forms.Padding(2);
            this.tbSettings.Size = new System.Drawing.Size(944, 324);
            this.tbSettings.TabIndex = 1;
            this.tbSettings.Text = "Writeback Settings";
            this.tbSettings.UseVisualStyleBackColor = true;
            // 
            // gpSettingsBatchSize
            // 
            this.gpSettingsBatchSize.AccessibleDescription = "BatchSize";
            this.gpSettingsBatchSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.gpSettingsBatchSize.Controls.Add(this.ckBlockSizeIgnoreErrors);
            this.gpSettingsBatchSize.Controls.Add(this.txSettingsBatchSizeRowCount);
            this.gpSettingsBatchSize.Controls.Add(this.label2);
            this.gpSettingsBatchSize.Location = new System.Drawing.Point(537, 194);
            this.gpSettingsBatchSize.Margin = new System.Windows.Forms.Padding(2);
            this.gpSettingsBatchSize.Name = "gpSettingsBatchSize";
            this.gpSettingsBatchSize.Padding = new System.Windows.Forms.Padding(2);
            this.gpSettingsBatchSize.Size = new System.Drawing.Size(400, 113);
            this.gpSettingsBatchSize.TabIndex = 168;
            this.gpSettingsBatchSize.TabStop = false;
            this.gpSettingsBatchSize.Text = "Batch Size";
            // 
            // txSettingsBatchSizeRowCount
            // 
            this.txSettingsBatchSizeRowCount.Location = new System.Drawing.Point(23, 51);
            this.txSettingsBatchSizeRowCount.Margin = new System.Windows.Forms.Padding(2);
            this.txSettingsBatchSizeRowCount.Name = "txSettingsBatchSizeRowCount";
            this.txSettingsBatchSizeRowCount.Size = new System.Drawing.Size(86, 22);
            this.txSettingsBatchSizeRowCount.TabIndex = 46;
            this.txSettingsBatchSizeRowCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txSettingsBatchSizeRowCount.TextChanged += new System.EventHandler(this.txSettingsBatchSizeRowCount_TextChanged);
            // 
            // gpRowFilter
            // 
            this.gpRowFilter.AccessibleDescription = "RowFilter";
            this.gpRowFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpRowFilter.Controls.Add(this.btSettingRowFilter);
            this.gpRowFilter.Controls.Add(this.label1);
            this.gpRowFilter.Controls.Add(this.txSettingsRowFilter);
            this.gpRowFilter.Location = new System.Drawing.Point(19, 14);
            this.gpRowFilter.Margin = new System.Windows.Forms.Padding(2);
            this.gpRowFilter.Name = "gpRowFilter";
            this.gpRowFilter.Padding = new System.Windows.Forms.Padding(2);
            this.gpRowFilter.Size = new System.Drawing.Size(502, 293);
            this.gpRowFilter.TabIndex = 45;
            this.gpRowFilter.TabStop = false;
            this.gpRowFilter.Text = "Row Filter";
            // 
            // btSettingRowFilter
            // 
            this.btSettingRowFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btSettingRowFilter.Location = new System.Drawing.Point(472, 44);
            this.btSettingRowFilter.Margin = new System.Windows.Forms.Padding(2);
            this.btSettingRowFilter.Name = "btSettingRowFilter";
            this.btSettingRowFilter.Size = new System.Drawing.Size(26, 25);
            this.btSettingRowFilter.TabIndex = 42;
            this.btSettingRowFilter.Text = "...";
            this.btSettingRowFilter.UseVisualStyleBackColor = true;
            this.btSettingRowFilter.Click += new System.EventHandler(this.btSettingRowFilter_Click);
            // 
            // txSettingsRowFilter
            // 
            this.txSettingsRowFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txSettingsRowFilter.Location = new System.Drawing.Point(20, 44);
            this.txSettingsRowFilter.Margin = new System.Windows.Forms.Padding(2);
            this.txSettingsRowFilter.Multiline = true;
            this.txSettingsRowFilter.Name = "txSettingsRowFilter";
            this.txSettingsRowFilter.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txSettingsRowFilter.Size = new System.Drawing.Size(446, 230);
            this.txSettingsRowFilter.TabIndex = 44;
            this.txSettingsRowFilter.TextChanged += new System.EventHandler(this.txSettingsRowFilter_TextChanged);
            // 
            // tbField
            // 
            this.tbField.AccessibleDescription = "FieldAttributes";
            this.tbField.Controls.Add(this.btTypeExcludeFromUpdateApplyToAll);
            this.tbField.Controls.Add(this.opTypeExcludeFromUpdate);
            this.tbField.Controls.Add(this.opTypeUseDefaultValue);
            this.tbField.Controls.Add(this.txDetailsColumnName);
            this.tbField.Controls.Add(this.gpDetailsFixedWidth);
            this.tbField.Controls.Add(this.lbDetailsTableColumnName);
            this.tbField.Controls.Add(this.btDetailsExpressions);
            this.tbField.Controls.Add(this.lbDetailsDefaultValue);
            this.tbField.Controls.Add(this.txDetailsExpressions);
            this.tbField.Controls.Add(this.txDetailsDefaultValue);
            this.tbField.Controls.Add(this.txDetailsColumnIndex);
            this.tbField.Controls.Add(this.opTypeAuto);
            this.tbField.Controls.Add(this.lbTableColumnIndex);
            this.tbField.Controls.Add(this.opTypeColumnIndex);
            this.tbField.Controls.Add(this.lbDetailsMapValues);
            this.tbField.Controls.Add(this.opTypeColumnName);
            this.tbField.Controls.Add(this.txDetailsMapping);
            this.tbField.Controls.Add(this.opTypeConstant);
            this.tbField.Controls.Add(this.lbDetailsExpression);
            this.tbField.Controls.Add(this.opTypeExpression);
            this.tbField.Controls.Add(this.opTypeMapping);
            this.tbField.Location = new System.Drawing.Point(4, 25);
            this.tbField.Margin = new System.Windows.Forms.Padding(2);
            this.tbField.Name = "tbField";
            this.tbField.Padding = new System.Windows.Forms.Padding(2);
            this.tbField.Size = new System.Drawing.Size(944, 324);
            this.tbField.TabIndex = 0;
            this.tbField.Text = "Field Attributes";
            this.tbField.UseVisualStyleBackColor = true;
            // 
            // btTypeExcludeFromUpdateApplyToAll
            // 
            this.btTypeExcludeFromUpdateApplyToAll.AccessibleDescription = "ApplyToAll";
            this.btTypeExcludeFromUpdateApplyToAll.Location = new System.Drawing.Point(269, 257);
            this.btTypeExcludeFromUpdateApplyToAll.Name = "btTypeExcludeFromUpdateApplyToAll";
            this.btTypeExcludeFromUpdateApplyToAll.Size = new System.Drawing.Size(140, 32);
            this.btTypeExcludeFromUpdateApplyToAll.TabIndex = 53;
            this.btTypeExcludeFromUpdateApplyToAll.Text = "Apply to all";
            this.btTypeExcludeFromUpdateApplyToAll.UseVisualStyleBackColor = true;
            this.btTypeExcludeFromUpdateApplyToAll.Click += new System.EventHandler(this.btTypeExcludeFromUpdateApplyToAll_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.ckSettingsTimeSpaces);
            this.groupBox1.Controls.Add(this.opSettingsAutoMappingIgnoreErrors);
            this.groupBox1.Controls.Add(this.ckSettingsAutoMapping);
            this.groupBox1.Controls.Add(this.opSettingsAutoMappingDefault);
            this.groupBox1.Controls.Add(this.opSettingsAutoMappingNameDesc);
            this.groupBox1.Location = new System.Drawing.Point(537, 14);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(400, 175);
            this.groupBox1.TabIndex = 176;
            this.groupBox1.TabStop = false;
            // 
            // WritebackMapping
            // 
            this.AccessibleDescription = "Writeback";
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(971, 663);
            this.Controls.Add(this.tbSection);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.btHelp);
            this.Controls.Add(this.lvDetails);
            this.Controls.Add(this.btCancel);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "WritebackMapping";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Writeback";
            this.Load += new System.EventHandler(this.WritebackMapping_Load);
            this.Shown += new System.EventHandler(this.WritebackMapping_Shown);
            this.gpDetailsFixedWidth.ResumeLayout(false);
            this.gpDetailsFixedWidth.PerformLayout();
            this.tbSection.ResumeLayout(false);
            this.tbSettings.ResumeLayout(false);
            this.gpSettingsBatchSize.ResumeLayout(false);
            this.gpSettingsBatchSize.PerformLayout();
            this.gpRowFilter.ResumeLayout(false);
            this.gpRowFilter.PerformLayout();
            this.tbField.ResumeLayout(false);
            this.tbField.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.Button btHelp;
        private System.Windows.Forms.ListView lvDetails;
        private System.Windows.Forms.ColumnHeader clCode;
        private System.Windows.Forms.ColumnHeader clTitle;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.ImageList imageListMain;
        private System.Windows.Forms.TextBox txDetailsDefaultValue;
        private System.Windows.Forms.Label lbDetailsDefaultValue;
        private System.Windows.Forms.TextBox txDetailsColumnName;
        private System.Windows.Forms.Label lbDetailsTableColumnName;
        private System.Windows.Forms.Button btDetailsExpressions;
        private System.Windows.Forms.ColumnHeader clDetails;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.RadioButton opTypeColumnName;
        private System.Windows.Forms.RadioButton opTypeColumnIndex;
        private System.Windows.Forms.RadioButton opTypeAuto;
        private System.Windows.Forms.RadioButton opTypeConstant;
        private System.Windows.Forms.RadioButton opTypeMapping;
        private System.Windows.Forms.RadioButton opTypeExpression;
        private System.Windows.Forms.TextBox txDetailsExpressions;
        private System.Windows.Forms.Label lbDetailsExpression;
        private System.Windows.Forms.TextBox txDetailsColumnIndex;
        private System.Windows.Forms.Label lbTableColumnIndex;
        private System.Windows.Forms.Label lbDetailsMapValues;
        private System.Windows.Forms.TextBox txDetailsMapping;
        private System.Windows.Forms.TextBox txDetailsFixedWidth;
        private System.Windows.Forms.Label lbDetailsFixedWidth;
        private System.Windows.Forms.GroupBox gpDetailsFixedWidth;
        private System.Windows.Forms.TextBox txDetailsFixedStartPos;
        private System.Windows.Forms.Label lbDetailsDataPositionStart;
        private System.Windows.Forms.RadioButton opTypeUseDefaultValue;
        private System.Windows.Forms.TabControl tbSection;
        private System.Windows.Forms.TabPage tbField;
        private System.Windows.Forms.TabPage tbSettings;
        private System.Windows.Forms.GroupBox gpRowFilter;
        private System.Windows.Forms.TextBox txSettingsRowFilter;
        private System.Windows.Forms.Button btSettingRowFilter;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox ckSettingsTimeSpaces;
        private System.Windows.Forms.GroupBox gpSettingsBatchSize;
        private System.Windows.Forms.TextBox txSettingsBatchSizeRowCount;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox ckBlockSizeIgnoreErrors;
        private System.Windows.Forms.CheckBox ckSettingsAutoMapping;
        private System.Windows.Forms.RadioButton opTypeExcludeFromUpdate;
        private System.Windows.Forms.Button btTypeExcludeFromUpdateApplyToAll;
        private System.Windows.Forms.RadioButton opSettingsAutoMappingDefault;
        private System.Windows.Forms.RadioButton opSettingsAutoMappingNameDesc;
        private System.Windows.Forms.RadioButton opSettingsAutoMappingIgnoreErrors;
        private System.Windows.Forms.GroupBox groupBox1;
    }
}
