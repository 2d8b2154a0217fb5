namespace galrarix.Windows.Query
{
    partial class QueryPublish
    {
        private void InitializeComponentPart3()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QueryPublish));
            this.spStackFiltersItemsPerRow.Name = "spStackFiltersItemsPerRow";
            this.spStackFiltersItemsPerRow.Size = new System.Drawing.Size(45, 23);
            this.spStackFiltersItemsPerRow.TabIndex = 71;
            this.spStackFiltersItemsPerRow.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // ckPromptRemovePadding
            // 
            this.ckPromptRemovePadding.AccessibleDescription = "PaddingRemove";
            this.ckPromptRemovePadding.AutoSize = true;
            this.ckPromptRemovePadding.Location = new System.Drawing.Point(22, 77);
            this.ckPromptRemovePadding.Name = "ckPromptRemovePadding";
            this.ckPromptRemovePadding.Size = new System.Drawing.Size(138, 21);
            this.ckPromptRemovePadding.TabIndex = 69;
            this.ckPromptRemovePadding.Text = "Remove Padding";
            this.toolTip1.SetToolTip(this.ckPromptRemovePadding, "Removing padding will mean the Report has less of a border around it");
            this.ckPromptRemovePadding.UseVisualStyleBackColor = true;
            // 
            // ckPromptShowTitle
            // 
            this.ckPromptShowTitle.AccessibleDescription = "TitleShow";
            this.ckPromptShowTitle.AutoSize = true;
            this.ckPromptShowTitle.Location = new System.Drawing.Point(22, 50);
            this.ckPromptShowTitle.Name = "ckPromptShowTitle";
            this.ckPromptShowTitle.Size = new System.Drawing.Size(95, 21);
            this.ckPromptShowTitle.TabIndex = 68;
            this.ckPromptShowTitle.Text = "Show Title";
            this.ckPromptShowTitle.UseVisualStyleBackColor = true;
            // 
            // cbReportPromptBackColor
            // 
            this.cbReportPromptBackColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbReportPromptBackColor.FormattingEnabled = true;
            this.cbReportPromptBackColor.Location = new System.Drawing.Point(287, 176);
            this.cbReportPromptBackColor.Name = "cbReportPromptBackColor";
            this.cbReportPromptBackColor.Size = new System.Drawing.Size(216, 25);
            this.cbReportPromptBackColor.TabIndex = 67;
            // 
            // ckReportShowPrompts
            // 
            this.ckReportShowPrompts.AccessibleDescription = "Enable";
            this.ckReportShowPrompts.AutoSize = true;
            this.ckReportShowPrompts.Location = new System.Drawing.Point(22, 23);
            this.ckReportShowPrompts.Name = "ckReportShowPrompts";
            this.ckReportShowPrompts.Size = new System.Drawing.Size(74, 21);
            this.ckReportShowPrompts.TabIndex = 25;
            this.ckReportShowPrompts.Text = "Enable";
            this.ckReportShowPrompts.UseVisualStyleBackColor = true;
            this.ckReportShowPrompts.CheckedChanged += new System.EventHandler(this.ckReportAllowPrompts_CheckedChanged);
            // 
            // lbReportPromptBackColor
            // 
            this.lbReportPromptBackColor.AccessibleDescription = "ColourBackground";
            this.lbReportPromptBackColor.AutoSize = true;
            this.lbReportPromptBackColor.Location = new System.Drawing.Point(283, 156);
            this.lbReportPromptBackColor.Name = "lbReportPromptBackColor";
            this.lbReportPromptBackColor.Size = new System.Drawing.Size(129, 17);
            this.lbReportPromptBackColor.TabIndex = 66;
            this.lbReportPromptBackColor.Text = "Background Colour";
            // 
            // grCustomHtmlWrapper
            // 
            this.grCustomHtmlWrapper.AccessibleDescription = "CustomHTML|PublisherCustomHtmlHint";
            this.grCustomHtmlWrapper.Controls.Add(this.btCustomHtmlEdit);
            this.grCustomHtmlWrapper.Controls.Add(this.ckCustomHtmlEnable);
            this.grCustomHtmlWrapper.Location = new System.Drawing.Point(348, 318);
            this.grCustomHtmlWrapper.Name = "grCustomHtmlWrapper";
            this.grCustomHtmlWrapper.Size = new System.Drawing.Size(294, 66);
            this.grCustomHtmlWrapper.TabIndex = 68;
            this.grCustomHtmlWrapper.TabStop = false;
            this.grCustomHtmlWrapper.Text = "Custom HTML";
            this.toolTip1.SetToolTip(this.grCustomHtmlWrapper, resources.GetString("grCustomHtmlWrapper.ToolTip"));
            // 
            // btCustomHtmlEdit
            // 
            this.btCustomHtmlEdit.AccessibleDescription = "Edit";
            this.btCustomHtmlEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCustomHtmlEdit.Location = new System.Drawing.Point(184, 23);
            this.btCustomHtmlEdit.Name = "btCustomHtmlEdit";
            this.btCustomHtmlEdit.Size = new System.Drawing.Size(85, 28);
            this.btCustomHtmlEdit.TabIndex = 1;
            this.btCustomHtmlEdit.Text = "Edit";
            this.btCustomHtmlEdit.UseVisualStyleBackColor = true;
            this.btCustomHtmlEdit.Click += new System.EventHandler(this.btCustomHtmlEdit_Click);
            // 
            // ckCustomHtmlEnable
            // 
            this.ckCustomHtmlEnable.AccessibleDescription = "Enable";
            this.ckCustomHtmlEnable.AutoSize = true;
            this.ckCustomHtmlEnable.Location = new System.Drawing.Point(22, 27);
            this.ckCustomHtmlEnable.Name = "ckCustomHtmlEnable";
            this.ckCustomHtmlEnable.Size = new System.Drawing.Size(74, 21);
            this.ckCustomHtmlEnable.TabIndex = 0;
            this.ckCustomHtmlEnable.Text = "Enable";
            this.ckCustomHtmlEnable.UseVisualStyleBackColor = true;
            this.ckCustomHtmlEnable.CheckedChanged += new System.EventHandler(this.ckCustomHtmlEnable_CheckedChanged);
            // 
            // cbReportDefaultType
            // 
            this.cbReportDefaultType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbReportDefaultType.FormattingEnabled = true;
            this.cbReportDefaultType.Location = new System.Drawing.Point(22, 33);
            this.cbReportDefaultType.Name = "cbReportDefaultType";
            this.cbReportDefaultType.Size = new System.Drawing.Size(201, 25);
            this.cbReportDefaultType.TabIndex = 53;
            this.toolTip1.SetToolTip(this.cbReportDefaultType, resources.GetString("cbReportDefaultType.ToolTip"));
            this.cbReportDefaultType.SelectedIndexChanged += new System.EventHandler(this.cbReportDefaultType_SelectedIndexChanged);
            // 
            // btDefaultSaveAsFileName
            // 
            this.btDefaultSaveAsFileName.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            this.btDefaultSaveAsFileName.Location = new System.Drawing.Point(767, 34);
            this.btDefaultSaveAsFileName.Name = "btDefaultSaveAsFileName";
            this.btDefaultSaveAsFileName.Size = new System.Drawing.Size(32, 27);
            this.btDefaultSaveAsFileName.TabIndex = 76;
            this.btDefaultSaveAsFileName.Text = "...";
            this.btDefaultSaveAsFileName.UseVisualStyleBackColor = true;
            this.btDefaultSaveAsFileName.Click += new System.EventHandler(this.btDefaultSaveAsFileName_Click);
            // 
            // lbReportType
            // 
            this.lbReportType.AccessibleDescription = "DefaultType";
            this.lbReportType.AutoSize = true;
            this.lbReportType.Location = new System.Drawing.Point(17, 13);
            this.lbReportType.Name = "lbReportType";
            this.lbReportType.Size = new System.Drawing.Size(89, 17);
            this.lbReportType.TabIndex = 52;
            this.lbReportType.Text = "Default Type";
            // 
            // txDefaultSaveAsFileName
            // 
            this.txDefaultSaveAsFileName.AccessibleDescription = "";
            this.txDefaultSaveAsFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txDefaultSaveAsFileName.Location = new System.Drawing.Point(317, 35);
            this.txDefaultSaveAsFileName.MaxLength = 200;
            this.txDefaultSaveAsFileName.Name = "txDefaultSaveAsFileName";
            this.txDefaultSaveAsFileName.Size = new System.Drawing.Size(441, 23);
            this.txDefaultSaveAsFileName.TabIndex = 75;
            this.txDefaultSaveAsFileName.TextChanged += new System.EventHandler(this.txDefaultSaveAsFileName_TextChanged);
            // 
            // lbDefaultSaveAsFileName
            // 
            this.lbDefaultSaveAsFileName.AccessibleDescription = "FileNameDefaultSaveAs";
            this.lbDefaultSaveAsFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lbDefaultSaveAsFileName.AutoSize = true;
            this.lbDefaultSaveAsFileName.Location = new System.Drawing.Point(317, 15);
            this.lbDefaultSaveAsFileName.Name = "lbDefaultSaveAsFileName";
            this.lbDefaultSaveAsFileName.Size = new System.Drawing.Size(170, 17);
            this.lbDefaultSaveAsFileName.TabIndex = 74;
            this.lbDefaultSaveAsFileName.Text = "Default Save As Filename";
            // 
            // ckReportEnabled
            // 
            this.ckReportEnabled.AccessibleDescription = "Enabled";
            this.ckReportEnabled.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ckReportEnabled.AutoSize = true;
            this.ckReportEnabled.Checked = true;
            this.ckReportEnabled.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckReportEnabled.Location = new System.Drawing.Point(823, 12);
            this.ckReportEnabled.Name = "ckReportEnabled";
            this.ckReportEnabled.Size = new System.Drawing.Size(82, 21);
            this.ckReportEnabled.TabIndex = 34;
            this.ckReportEnabled.Text = "Enabled";
            this.ckReportEnabled.UseVisualStyleBackColor = true;
            // 
            // pcReportDefault1
            // 
            this.pcReportDefault1.Location = new System.Drawing.Point(229, 23);
            this.pcReportDefault1.Name = "pcReportDefault1";
            this.pcReportDefault1.Size = new System.Drawing.Size(47, 38);
            this.pcReportDefault1.TabIndex = 74;
            this.pcReportDefault1.TabStop = false;
            // 
            // tabTable
            // 
            this.tabTable.AccessibleDescription = "TableReport";
            this.tabTable.Controls.Add(this.ckTableEnabled);
            this.tabTable.Controls.Add(this.grTableSubTotalRow);
            this.tabTable.Controls.Add(this.gpTableSize);
            this.tabTable.Controls.Add(this.gpTableGeneral);
            this.tabTable.Controls.Add(this.gpTableData);
            this.tabTable.Controls.Add(this.gpTableHeaderRow);
            this.tabTable.Controls.Add(this.gpTableRows);
            this.tabTable.Controls.Add(this.grTableTotalRow);
            this.tabTable.Location = new System.Drawing.Point(4, 26);
            this.tabTable.Name = "tabTable";
            this.tabTable.Size = new System.Drawing.Size(964, 685);
            this.tabTable.TabIndex = 7;
            this.tabTable.Text = "Table";
            this.tabTable.UseVisualStyleBackColor = true;
            // 
            // ckTableEnabled
            // 
            this.ckTableEnabled.AccessibleDescription = "Enabled";
            this.ckTableEnabled.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ckTableEnabled.AutoSize = true;
            this.ckTableEnabled.Checked = true;
            this.ckTableEnabled.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckTableEnabled.Location = new System.Drawing.Point(819, 14);
            this.ckTableEnabled.Name = "ckTableEnabled";
            this.ckTableEnabled.Size = new System.Drawing.Size(82, 21);
            this.ckTableEnabled.TabIndex = 58;
            this.ckTableEnabled.Text = "Enabled";
            this.ckTableEnabled.UseVisualStyleBackColor = true;
            // 
            // grTableSubTotalRow
            // 
            this.grTableSubTotalRow.AccessibleDescription = "TableSubTotalRowsSub";
            this.grTableSubTotalRow.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.grTableSubTotalRow.Controls.Add(this.lbTableSubTotalLevel);
            this.grTableSubTotalRow.Controls.Add(this.spTableSubRowLevel);
            this.grTableSubTotalRow.Controls.Add(this.cbTableSubTotalRowBackColor);
            this.grTableSubTotalRow.Controls.Add(this.lbTableSubTotalRowBackColor);
            this.grTableSubTotalRow.Location = new System.Drawing.Point(327, 472);
            this.grTableSubTotalRow.Name = "grTableSubTotalRow";
            this.grTableSubTotalRow.Size = new System.Drawing.Size(610, 80);
            this.grTableSubTotalRow.TabIndex = 71;
            this.grTableSubTotalRow.TabStop = false;
            this.grTableSubTotalRow.Text = "Sub Total Rows";
            // 
            // lbTableSubTotalLevel
            // 
            this.lbTableSubTotalLevel.AccessibleDescription = "LevelDepth";
            this.lbTableSubTotalLevel.AutoSize = true;
            this.lbTableSubTotalLevel.Location = new System.Drawing.Point(13, 42);
            this.lbTableSubTotalLevel.Name = "lbTableSubTotalLevel";
            this.lbTableSubTotalLevel.Size = new System.Drawing.Size(42, 17);
            this.lbTableSubTotalLevel.TabIndex = 71;
            this.lbTableSubTotalLevel.Text = "Level";
            // 
            // spTableSubRowLevel
            // 
            this.spTableSubRowLevel.Location = new System.Drawing.Point(225, 42);
            this.spTableSubRowLevel.Maximum = new decimal(new int[] { 5, 0, 0, 0 });
            this.spTableSubRowLevel.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.spTableSubRowLevel.Name = "spTableSubRowLevel";
            this.spTableSubRowLevel.Size = new System.Drawing.Size(52, 23);
            this.spTableSubRowLevel.TabIndex = 70;
            this.toolTip1.SetToolTip(this.spTableSubRowLevel, "Sub Totals can be nested.  In these cases Level 1 is the outer most Sub Total.\r\nLevel 2 would be the next level down.  Select the Level to apply the background color" +
        " too");
            this.spTableSubRowLevel.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.spTableSubRowLevel.ValueChanged += new System.EventHandler(this.spTableSubRowLevel_ValueChanged);
            // 
            // cbTableSubTotalRowBackColor
            // 
            this.cbTableSubTotalRowBackColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTableSubTotalRowBackColor.FormattingEnabled = true;
            this.cbTableSubTotalRowBackColor.Location = new System.Drawing.Point(303, 42);
            this.cbTableSubTotalRowBackColor.Name = "cbTableSubTotalRowBackColor";
            this.cbTableSubTotalRowBackColor.Size = new System.Drawing.Size(159, 25);
            this.cbTableSubTotalRowBackColor.TabIndex = 69;
            this.cbTableSubTotalRowBackColor.SelectedIndexChanged += new System.EventHandler(this.cbTableSubTotalRowBackColor_SelectedIndexChanged);
            // 
            // lbTableSubTotalRowBackColor
            // 
            this.lbTableSubTotalRowBackColor.AccessibleDescription = "ColourBackground";
            this.lbTableSubTotalRowBackColor.AutoSize = true;
            this.lbTableSubTotalRowBackColor.Location = new System.Drawing.Point(300, 22);
            this.lbTableSubTotalRowBackColor.Name = "lbTableSubTotalRowBackColor";
            this.lbTableSubTotalRowBackColor.Size = new System.Drawing.Size(129, 17);
            this.lbTableSubTotalRowBackColor.TabIndex = 68;
            this.lbTableSubTotalRowBackColor.Text = "Background Colour";
            // 
            // gpTableSize
            // 
            this.gpTableSize.AccessibleDescription = "SizeDisplay";
            this.gpTableSize.Controls.Add(this.ckTableScrollVert);
            this.gpTableSize.Controls.Add(this.ckTableScrollHorz);
            this.gpTableSize.Controls.Add(this.spTableMarginWidth);
            this.gpTableSize.Controls.Add(this.ckTableMarginWidthAuto);
            this.gpTableSize.Controls.Add(this.spTableFontSize);
            this.gpTableSize.Controls.Add(this.ckTableFontSizeAuto);
            this.gpTableSize.Controls.Add(this.spTableSizeHeight);
            this.gpTableSize.Controls.Add(this.lbTableSizeHeight);
            this.gpTableSize.Controls.Add(this.ckTableSizeHeightAuto);
            this.gpTableSize.Controls.Add(this.spTableSizeWidth);
            this.gpTableSize.Controls.Add(this.lbTableSizeWidth);
            this.gpTableSize.Controls.Add(this.ckTableSizeWidthAuto);
            this.gpTableSize.Location = new System.Drawing.Point(18, 372);
            this.gpTableSize.Name = "gpTableSize";
            this.gpTableSize.Size = new System.Drawing.Size(300, 297);
            this.gpTableSize.TabIndex = 70;
            this.gpTableSize.TabStop = false;
            this.gpTableSize.Text = "Size";
            // 
            // ckTableScrollVert
            // 
            this.ckTableScrollVert.AccessibleDescription = "ScrollVertical";
            this.ckTableScrollVert.AutoSize = true;
            this.ckTableScrollVert.Location = new System.Drawing.Point(10, 230);
            this.ckTableScrollVert.Name = "ckTableScrollVert";
            this.ckTableScrollVert.Size = new System.Drawing.Size(135, 21);
            this.ckTableScrollVert.TabIndex = 78;
            this.ckTableScrollVert.Text = "Vertical Scrolling";
            this.toolTip1.SetToolTip(this.ckTableScrollVert, "Places Scolling bar on Table content directly instead of the outer frame");
            this.ckTableScrollVert.UseVisualStyleBackColor = true;
            // 
            // ckTableScrollHorz
            // 
            this.ckTableScrollHorz.AccessibleDescription = "ScrollHorizontal";
            this.ckTableScrollHorz.AutoSize = true;
            this.ckTableScrollHorz.Location = new System.Drawing.Point(15, 122);
            this.ckTableScrollHorz.Name = "ckTableScrollHorz";
            this.ckTableScrollHorz.Size = new System.Drawing.Size(152, 21);
            this.ckTableScrollHorz.TabIndex = 77;
            this.ckTableScrollHorz.Text = "Horizontal Scrolling";
            this.toolTip1.SetToolTip(this.ckTableScrollHorz, "Places Scolling bar on Table content directly instead of the outer frame");
            this.ckTableScrollHorz.UseVisualStyleBackColor = true;
            // 
            // spTableMarginWidth
            // 
            this.spTableMarginWidth.Location = new System.Drawing.Point(192, 262);
            this.spTableMarginWidth.Maximum = new decimal(new int[] { 999999, 0, 0, 0 });
            this.spTableMarginWidth.Name = "spTableMarginWidth";
            this.spTableMarginWidth.Size = new System.Drawing.Size(82, 23);
            this.spTableMarginWidth.TabIndex = 76;
            this.toolTip1.SetToolTip(this.spTableMarginWidth, "Increase or decrease the Table or Table Grid left margin width.\r\nWhen using verti" +
        "cal navigation menus or tabs this also sets the width of the navigation area.");
            this.spTableMarginWidth.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // ckTableMarginWidthAuto
            // 
            this.ckTableMarginWidthAuto.AccessibleDescription = "SizeWidthMarginAuto";
            this.ckTableMarginWidthAuto.AutoSize = true;
            this.ckTableMarginWidthAuto.Location = new System.Drawing.Point(10, 267);
            this.ckTableMarginWidthAuto.Name = "ckTableMarginWidthAuto";
            this.ckTableMarginWidthAuto.Size = new System.Drawing.Size(146, 21);
            this.ckTableMarginWidthAuto.TabIndex = 75;
            this.ckTableMarginWidthAuto.Text = "Auto Margin Width";
            this.ckTableMarginWidthAuto.UseVisualStyleBackColor = true;
            this.ckTableMarginWidthAuto.CheckedChanged += new System.EventHandler(this.ckTableMarginWidthAuto_CheckedChanged);
            // 
            // spTableFontSize
            // 
            this.spTableFontSize.Location = new System.Drawing.Point(192, 25);
            this.spTableFontSize.Minimum = new decimal(new int[] { 5, 0, 0, 0 });
            this.spTableFontSize.Name = "spTableFontSize";
            this.spTableFontSize.Size = new System.Drawing.Size(82, 23);
            this.spTableFontSize.TabIndex = 55;
            this.toolTip1.SetToolTip(this.spTableFontSize, "Increase or decrease the font size of data that appears in the Tables, Trees and " +
        "navigation Menues");
            this.spTableFontSize.Value = new decimal(new int[] { 12, 0, 0, 0 });
            // 
            // ckTableFontSizeAuto
            // 
            this.ckTableFontSizeAuto.AccessibleDescription = "FontDefaultSize";
            this.ckTableFontSizeAuto.AutoSize = true;
            this.ckTableFontSizeAuto.Location = new System.Drawing.Point(17, 27);
            this.ckTableFontSizeAuto.Name = "ckTableFontSizeAuto";
            this.ckTableFontSizeAuto.Size = new System.Drawing.Size(138, 21);
            this.ckTableFontSizeAuto.TabIndex = 54;
            this.ckTableFontSizeAuto.Text = "Default Font Size";
            this.ckTableFontSizeAuto.UseVisualStyleBackColor = true;
            this.ckTableFontSizeAuto.CheckedChanged += new System.EventHandler(this.ckTableFontSizeSelect_CheckedChanged);
            // 
            // spTableSizeHeight
            // 
            this.spTableSizeHeight.Increment = new decimal(new int[] { 100, 0, 0, 0 });
            this.spTableSizeHeight.Location = new System.Drawing.Point(190, 192);
            this.spTableSizeHeight.Maximum = new decimal(new int[] { 999999, 0, 0, 0 });
            this.spTableSizeHeight.Name = "spTableSizeHeight";
            this.spTableSizeHeight.Size = new System.Drawing.Size(82, 23);
            this.spTableSizeHeight.TabIndex = 51;
            this.toolTip1.SetToolTip(this.spTableSizeHeight, "This height will only be applied when the Table appears as part of a Prompting Re" +
        "port or is displayed directly.\r\nThe height is not applied if the Table is being d" +
        "isplayed as part of a Dashboard ");
            this.spTableSizeHeight.Value = new decimal(new int[] { 2000, 0, 0, 0 });
            // 
            // lbTableSizeHeight
            // 
            this.lbTableSizeHeight.AccessibleDescription = "SizeHeightInPixels";
            this.lbTableSizeHeight.AutoSize = true;
            this.lbTableSizeHeight.Location = new System.Drawing.Point(27, 197);
            this.lbTableSizeHeight.Name = "lbTableSizeHeight";
            this.lbTableSizeHeight.Size = new System.Drawing.Size(103, 17);
            this.lbTableSizeHeight.TabIndex = 52;
            this.lbTableSizeHeight.Text = "Height in pixels";
            // 
            // ckTableSizeHeightAuto
            // 
            this.ckTableSizeHeightAuto.AccessibleDescription = "SizeHeightAuto";
            this.ckTableSizeHeightAuto.AutoSize = true;
            this.ckTableSizeHeightAuto.Location = new System.Drawing.Point(12, 168);
            this.ckTableSizeHeightAuto.Name = "ckTableSizeHeightAuto";
            this.ckTableSizeHeightAuto.Size = new System.Drawing.Size(104, 21);
            this.ckTableSizeHeightAuto.TabIndex = 50;
            this.ckTableSizeHeightAuto.Text = "Auto Height";
            this.ckTableSizeHeightAuto.UseVisualStyleBackColor = true;
            this.ckTableSizeHeightAuto.CheckedChanged += new System.EventHandler(this.ckTableSizeHeightAuto_CheckedChanged);
            // 
            // spTableSizeWidth
            // 
            this.spTableSizeWidth.Increment = new decimal(new int[] { 100, 0, 0, 0 });
            this.spTableSizeWidth.Location = new System.Drawing.Point(192, 93);
            this.spTableSizeWidth.Maximum = new decimal(new int[] { 999999, 0, 0, 0 });
            this.spTableSizeWidth.Name = "spTableSizeWidth";
            this.spTableSizeWidth.Size = new System.Drawing.Size(82, 23);
            this.spTableSizeWidth.TabIndex = 48;
            this.spTableSizeWidth.Value = new decimal(new int[] { 2000, 0, 0, 0 });
            // 
            // lbTableSizeWidth
            // 
            this.lbTableSizeWidth.AccessibleDescription = "SizeWidthinPixels";
            this.lbTableSizeWidth.AutoSize = true;
            this.lbTableSizeWidth.Location = new System.Drawing.Point(47, 98);
            this.lbTableSizeWidth.Name = "lbTableSizeWidth";
            this.lbTableSizeWidth.Size = new System.Drawing.Size(98, 17);
            this.lbTableSizeWidth.TabIndex = 49;
            this.lbTableSizeWidth.Text = "Width in pixels";
            // 
            // ckTableSizeWidthAuto
            // 
            this.ckTableSizeWidthAuto.AccessibleDescription = "SizeWidthAuto";
            this.ckTableSizeWidthAuto.AutoSize = true;
            this.ckTableSizeWidthAuto.Location = new System.Drawing.Point(15, 70);
            this.ckTableSizeWidthAuto.Name = "ckTableSizeWidthAuto";
            this.ckTableSizeWidthAuto.Size = new System.Drawing.Size(99, 21);
            this.ckTableSizeWidthAuto.TabIndex = 45;
            this.ckTableSizeWidthAuto.Text = "Auto Width";
            this.ckTableSizeWidthAuto.UseVisualStyleBackColor = true;
            this.ckTableSizeWidthAuto.CheckedChanged += new System.EventHandler(this.ckTableSizeWidthAuto_CheckedChanged);
            // 
            // gpTableGeneral
            // 
            this.gpTableGeneral.AccessibleDescription = "GeneralInformation";
            this.gpTableGeneral.Controls.Add(this.ckTableShowPrompts);
            this.gpTableGeneral.Controls.Add(this.ckTableShowTitle);
            this.gpTableGeneral.Controls.Add(this.cbTableAlignment);
            this.gpTableGeneral.Controls.Add(this.lbTableAlignment);
            this.gpTableGeneral.Controls.Add(this.ckTableShowDescription);
            this.gpTableGeneral.Controls.Add(this.ckTableShowColumnBorder);
            this.gpTableGeneral.Controls.Add(this.ckTableShowBorder);
            this.gpTableGeneral.Controls.Add(this.ckTableRemovePadding);
            this.gpTableGeneral.Controls.Add(this.cbTableBackgroundColor);
            this.gpTableGeneral.Controls.Add(this.label7);
            this.gpTableGeneral.Location = new System.Drawing.Point(18, 32);
            this.gpTableGeneral.Name = "gpTableGeneral";
            this.gpTableGeneral.Size = new System.Drawing.Size(300, 323);
            this.gpTableGeneral.TabIndex = 69;
            this.gpTableGeneral.TabStop = false;
            this.gpTableGeneral.Text = "General";
            // 
            // ckTableShowPrompts
            // 
            this.ckTableShowPrompts.AccessibleDescription = "PromptsShow";
            this.ckTableShowPrompts.AutoSize = true;
            this.ckTableShowPrompts.Location = new System.Drawing.Point(18, 27);
            this.ckTableShowPrompts.Name = "ckTableShowPrompts";
            this.ckTableShowPrompts.Size = new System.Drawing.Size(120, 21);
            this.ckTableShowPrompts.TabIndex = 66;
            this.ckTableShowPrompts.Text = "Show Prompts";
            this.ckTableShowPrompts.UseVisualStyleBackColor = true;
            // 
            // ckTableShowTitle
            // 
            this.ckTableShowTitle.AccessibleDescription = "TitleShow";
            this.ckTableShowTitle.AutoSize = true;
            this.ckTableShowTitle.Location = new System.Drawing.Point(18, 57);
            this.ckTableShowTitle.Name = "ckTableShowTitle";
            this.ckTableShowTitle.Size = new System.Drawing.Size(95, 21);
            this.ckTableShowTitle.TabIndex = 49;
            this.ckTableShowTitle.Text = "Show Title";
            this.ckTableShowTitle.UseVisualStyleBackColor = true;
            // 
            // cbTableAlignment
            // 
            this.cbTableAlignment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbTableAlignment.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTableAlignment.FormattingEnabled = true;
            this.cbTableAlignment.Location = new System.Drawing.Point(38, 275);
            this.cbTableAlignment.Name = "cbTableAlignment";
            this.cbTableAlignment.Size = new System.Drawing.Size(144, 25);
            this.cbTableAlignment.TabIndex = 74;
            // 
            // lbTableAlignment
            // 
            this.lbTableAlignment.AccessibleDescription = "Alignment";
            this.lbTableAlignment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbTableAlignment.AutoSize = true;
            this.lbTableAlignment.Location = new System.Drawing.Point(35, 255);
            this.lbTableAlignment.Name = "lbTableAlignment";
            this.lbTableAlignment.Size = new System.Drawing.Size(70, 17);
            this.lbTableAlignment.TabIndex = 73;
            this.lbTableAlignment.Text = "Alignment";
            // 
            // ckTableShowDescription
            // 
            this.ckTableShowDescription.AccessibleDescription = "DescriptionShow";
            this.ckTableShowDescription.AutoSize = true;
            this.ckTableShowDescription.Location = new System.Drawing.Point(18, 85);
            this.ckTableShowDescription.Name = "ckTableShowDescription";
            this.ckTableShowDescription.Size = new System.Drawing.Size(139, 21);
            this.ckTableShowDescription.TabIndex = 54;
            this.ckTableShowDescription.Text = "Show Description";
            this.ckTableShowDescription.UseVisualStyleBackColor = true;
            // 
            // ckTableShowColumnBorder
            // 
            this.ckTableShowColumnBorder.AccessibleDescription = "TableColumnBordersShow";
            this.ckTableShowColumnBorder.AutoSize = true;
            this.ckTableShowColumnBorder.Location = new System.Drawing.Point(17, 142);
            this.ckTableShowColumnBorder.Name = "ckTableShowColumnBorder";
            this.ckTableShowColumnBorder.Size = new System.Drawing.Size(169, 21);
            this.ckTableShowColumnBorder.TabIndex = 62;
            this.ckTableShowColumnBorder.Text = "Show Column Borders";
            this.toolTip1.SetToolTip(this.ckTableShowColumnBorder, "These are the Table row column borders");
            this.ckTableShowColumnBorder.UseVisualStyleBackColor = true;
            // 
            // ckTableShowBorder
            // 
            this.ckTableShowBorder.AccessibleDescription = "TableBorderShow";
            this.ckTableShowBorder.AutoSize = true;
            this.ckTableShowBorder.Location = new System.Drawing.Point(18, 113);
            this.ckTableShowBorder.Name = "ckTableShowBorder";
            this.ckTableShowBorder.Size = new System.Drawing.Size(151, 21);
            this.ckTableShowBorder.TabIndex = 61;
            this.ckTableShowBorder.Text = "Show Table Border";
            this.ckTableShowBorder.UseVisualStyleBackColor = true;
            // 
            // ckTableRemovePadding
            // 
            this.ckTableRemovePadding.AccessibleDescription = "PaddingRemove|PaddingRemoveHint";
            this.ckTableRemovePadding.AutoSize = true;
            this.ckTableRemovePadding.Location = new System.Drawing.Point(17, 172);
            this.ckTableRemovePadding.Name = "ckTableRemovePadding";
            this.ckTableRemovePadding.Size = new System.Drawing.Size(138, 21);
            this.ckTableRemovePadding.TabIndex = 63;
            this.ckTableRemovePadding.Text = "Remove Padding";
            this.toolTip1.SetToolTip(this.ckTableRemovePadding, "Removing padding will mean the Table will have less space around it");
            this.ckTableRemovePadding.UseVisualStyleBackColor = true;
            // 
            // cbTableBackgroundColor
            // 
            this.cbTableBackgroundColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTableBackgroundColor.FormattingEnabled = true;
            this.cbTableBackgroundColor.Location = new System.Drawing.Point(18, 225);
            this.cbTableBackgroundColor.Name = "cbTableBackgroundColor";
            this.cbTableBackgroundColor.Size = new System.Drawing.Size(144, 25);
            this.cbTableBackgroundColor.TabIndex = 65;
            // 
            // label7
            // 
            this.label7.AccessibleDescription = "ColourBackground";
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(15, 205);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(129, 17);
            this.label7.TabIndex = 64;
            this.label7.Text = "Background Colour";
            // 
            // gpTableData
            // 
            this.gpTableData.AccessibleDescription = "Data";
            this.gpTableData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gpTableData.Controls.Add(this.label8);
            this.gpTableData.Controls.Add(this.spTableRefresh);
            this.gpTableData.Controls.Add(this.lbTableRefresh);
            this.gpTableData.Controls.Add(this.spTableRowLimit);
            this.gpTableData.Controls.Add(this.lbReportRowLimit);
            this.gpTableData.Controls.Add(this.lbTablePageSize);
            this.gpTableData.Controls.Add(this.spTablePageSize);
            this.gpTableData.Location = new System.Drawing.Point(327, 32);
            this.gpTableData.Name = "gpTableData";
            this.gpTableData.Size = new System.Drawing.Size(610, 117);
            this.gpTableData.TabIndex = 68;
            this.gpTableData.TabStop = false;
            this.gpTableData.Text = "Data";
            // 
            // label8
            // 
            this.label8.AccessibleDescription = "TimeIntervalSeconds";
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(305, 86);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(61, 17);
            this.label8.TabIndex = 60;
            this.label8.Text = "seconds";
            // 
            // spTableRefresh
            // 
            this.spTableRefresh.Location = new System.Drawing.Point(225, 83);
            this.spTableRefresh.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.spTableRefresh.Name = "spTableRefresh";
            this.spTableRefresh.Size = new System.Drawing.Size(72, 23);
            this.spTableRefresh.TabIndex = 59;
            this.toolTip1.SetToolTip(this.spTableRefresh, "The number of seconds before the page refreshes.\r\nThis is used when you want a r" +
        "eport to auto refresh every few minutes to pick up new data.");
            // 
            // lbTableRefresh
            // 
            this.lbTableRefresh.AccessibleDescription = "PageRefreshTimeEvery";
            this.lbTableRefresh.AutoSize = true;
            this.lbTableRefresh.Location = new System.Drawing.Point(22, 86);
            this.lbTableRefresh.Name = "lbTableRefresh";
            this.lbTableRefresh.Size = new System.Drawing.Size(129, 17);
            this.lbTableRefresh.TabIndex = 58;
            this.lbTableRefresh.Text = "Page refresh every";
            // 
            // spTableRowLimit
            // 
            this.spTableRowLimit.Location = new System.Drawing.Point(225, 27);
            this.spTableRowLimit.Maximum = new decimal(new int[] { 9999, 0, 0, 0 });
            this.spTableRowLimit.Name = "spTableRowLimit";
            this.spTableRowLimit.Size = new System.Drawing.Size(73, 23);
            this.spTableRowLimit.TabIndex = 53;
            this.toolTip1.SetToolTip(this.spTableRowLimit, resources.GetString("spTableRowLimit.ToolTip"));
            // 
            // lbReportRowLimit
            // 
            this.lbReportRowLimit.AccessibleDescription = "RowDataLimit";
            this.lbReportRowLimit.AutoSize = true;
            this.lbReportRowLimit.Location = new System.Drawing.Point(22, 27);
            this.lbReportRowLimit.Name = "lbReportRowLimit";
            this.lbReportRowLimit.Size = new System.Drawing.Size(150, 17);
            this.lbReportRowLimit.TabIndex = 52;
            this.lbReportRowLimit.Text = "Limit data row count to";
            // 
            // lbTablePageSize
            // 
            this.lbTablePageSize.AccessibleDescription = "PageSize";
            this.lbTablePageSize.AutoSize = true;
            this.lbTablePageSize.Location = new System.Drawing.Point(19, 57);
            this.lbTablePageSize.Name = "lbTablePageSize";
            this.lbTablePageSize.Size = new System.Drawing.Size(72, 17);
            this.lbTablePageSize.TabIndex = 57;
            this.lbTablePageSize.Text = "Page Size";
            // 
            // spTablePageSize
            // 
            this.spTablePageSize.Location = new System.Drawing.Point(224, 54);
            this.spTablePageSize.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.spTablePageSize.Name = "spTablePageSize";
            this.spTablePageSize.Size = new System.Drawing.Size(72, 23);
            this.spTablePageSize.TabIndex = 56;
            this.toolTip1.SetToolTip(this.spTablePageSize, "Set the default number of rows to appear on a Report Page.\r\nIf there are more row" +
        "s of data than can fit on one Page a Page Navigator will automatically appear");
            // 
            // gpTableHeaderRow
            // 
            this.gpTableHeaderRow.AccessibleDescription = "HeaderRow";
            this.gpTableHeaderRow.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gpTableHeaderRow.Controls.Add(this.ckTableFreezeHeader);
            this.gpTableHeaderRow.Controls.Add(this.btTableDetailsReportLookup);
            this.gpTableHeaderRow.Controls.Add(this.txTableDetailsReport);
            this.gpTableHeaderRow.Controls.Add(this.ckTableDetailsReport);
            this.gpTableHeaderRow.Controls.Add(this.ckTableShowColumnHeaderBorder);
            this.gpTableHeaderRow.Controls.Add(this.cbTableHeaderRowBackColor);
            this.gpTableHeaderRow.Controls.Add(this.lbTableHeaderRow);
            this.gpTableHeaderRow.Controls.Add(this.ckTableShowHeader);
            this.gpTableHeaderRow.Location = new System.Drawing.Point(327, 155);
            this.gpTableHeaderRow.Name = "gpTableHeaderRow";
            this.gpTableHeaderRow.Size = new System.Drawing.Size(610, 145);
            this.gpTableHeaderRow.TabIndex = 67;
            this.gpTableHeaderRow.TabStop = false;
            this.gpTableHeaderRow.Text = "Header Row";
            // 
            // ckTableFreezeHeader
            // 
            this.ckTableFreezeHeader.AccessibleDescription = "FreezeHeaderRow";
            this.ckTableFreezeHeader.AutoSize = true;
            this.ckTableFreezeHeader.Location = new System.Drawing.Point(17, 58);
            this.ckTableFreezeHeader.Name = "ckTableFreezeHeader";
            this.ckTableFreezeHeader.Size = new System.Drawing.Size(156, 21);
            this.ckTableFreezeHeader.TabIndex = 67;
            this.ckTableFreezeHeader.Text = "Freeze Header Row";
            this.ckTableFreezeHeader.UseVisualStyleBackColor = true;
            // 
            // btTableDetailsReportLookup
            // 
            this.btTableDetailsReportLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btTableDetailsReportLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btTableDetailsReportLookup.Location = new System.Drawing.Point(567, 113);
            this.btTableDetailsReportLookup.Name = "btTableDetailsReportLookup";
            this.btTableDetailsReportLookup.Size = new System.Drawing.Size(37, 23);
            this.btTableDetailsReportLookup.TabIndex = 66;
            this.btTableDetailsReportLookup.Text = "...";
            this.btTableDetailsReportLookup.UseVisualStyleBackColor = true;
            this.btTableDetailsReportLookup.Click += new System.EventHandler(this.btTableDetailsReportLookup_Click);
            // 
            // txTableDetailsReport
            // 
            this.txTableDetailsReport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txTableDetailsReport.Location = new System.Drawing.Point(302, 113);
            this.txTableDetailsReport.MaxLength = 200;
            this.txTableDetailsReport.Name = "txTableDetailsReport";
            this.txTableDetailsReport.Size = new System.Drawing.Size(261, 23);
            this.txTableDetailsReport.TabIndex = 65;
            // 
            // ckTableDetailsReport
            // 
            this.ckTableDetailsReport.AccessibleDescription = "DetailsReport";
            this.ckTableDetailsReport.AutoSize = true;
            this.ckTableDetailsReport.Location = new System.Drawing.Point(17, 114);
            this.ckTableDetailsReport.Name = "ckTableDetailsReport";
            this.ckTableDetailsReport.Size = new System.Drawing.Size(120, 21);
            this.ckTableDetailsReport.TabIndex = 64;
            this.ckTableDetailsReport.Text = "Details Report";
            this.toolTip1.SetToolTip(this.ckTableDetailsReport, resources.GetString("ckTableDetailsReport.ToolTip"));
            this.ckTableDetailsReport.UseVisualStyleBackColor = true;
            this.ckTableDetailsReport.CheckedChanged += new System.EventHandler(this.ckTableDetailsReport_CheckedChanged);
            // 
            // ckTableShowColumnHeaderBorder
            // 
            this.ckTableShowColumnHeaderBorder.AccessibleDescription = "TableColumnBordersShow";
            this.ckTableShowColumnHeaderBorder.AutoSize = true;
            this.ckTableShowColumnHeaderBorder.Location = new System.Drawing.Point(17, 86);
            this.ckTableShowColumnHeaderBorder.Name = "ckTableShowColumnHeaderBorder";
            this.ckTableShowColumnHeaderBorder.Size = new System.Drawing.Size(169, 21);
            this.ckTableShowColumnHeaderBorder.TabIndex = 63;
            this.ckTableShowColumnHeaderBorder.Text = "Show Column Borders";
            this.toolTip1.SetToolTip(this.ckTableShowColumnHeaderBorder, "These are the column borders in the Header Row");
            this.ckTableShowColumnHeaderBorder.UseVisualStyleBackColor = true;
            // 
            // cbTableHeaderRowBackColor
            // 
            this.cbTableHeaderRowBackColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTableHeaderRowBackColor.FormattingEnabled = true;
            this.cbTableHeaderRowBackColor.Location = new System.Drawing.Point(303, 43);
            this.cbTableHeaderRowBackColor.Name = "cbTableHeaderRowBackColor";
            this.cbTableHeaderRowBackColor.Size = new System.Drawing.Size(159, 25);
            this.cbTableHeaderRowBackColor.TabIndex = 53;
            // 
            // lbTableHeaderRow
            // 
            this.lbTableHeaderRow.AccessibleDescription = "ColourBackground";
            this.lbTableHeaderRow.AutoSize = true;
            this.lbTableHeaderRow.Location = new System.Drawing.Point(300, 23);
            this.lbTableHeaderRow.Name = "lbTableHeaderRow";
            this.lbTableHeaderRow.Size = new System.Drawing.Size(129, 17);
            this.lbTableHeaderRow.TabIndex = 52;
            this.lbTableHeaderRow.Text = "Background Colour";
            // 
            // ckTableShowHeader
            // 
            this.ckTableShowHeader.AccessibleDescription = "HeaderRowShow";
            this.ckTableShowHeader.AutoSize = true;
            this.ckTableShowHeader.Location = new System.Drawing.Point(17, 30);
            this.ckTableShowHeader.Name = "ckTableShowHeader";
            this.ckTableShowHeader.Size = new System.Drawing.Size(146, 21);
            this.ckTableShowHeader.TabIndex = 60;
            this.ckTableShowHeader.Text = "Show Header Row";
            this.ckTableShowHeader.UseVisualStyleBackColor = true;
            // 
            // gpTableRows
            // 
            this.gpTableRows.AccessibleDescription = "TableRows";
            this.gpTableRows.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gpTableRows.Controls.Add(this.cbTableStyleNormal);
            this.gpTableRows.Controls.Add(this.lbTableNormalRows);
            this.gpTableRows.Controls.Add(this.label14);
            this.gpTableRows.Controls.Add(this.ckTableShowRowSelect);
            this.gpTableRows.Controls.Add(this.cbTableStyle);
            this.gpTableRows.Controls.Add(this.lbTableAlternatingRows);
            this.gpTableRows.Controls.Add(this.spTableAlternatingRows);
            this.gpTableRows.Controls.Add(this.lbReportStyle);
            this.gpTableRows.Location = new System.Drawing.Point(327, 307);
            this.gpTableRows.Name = "gpTableRows";
            this.gpTableRows.Size = new System.Drawing.Size(610, 155);
            this.gpTableRows.TabIndex = 66;
            this.gpTableRows.TabStop = false;
            this.gpTableRows.Text = "Table Rows";
            // 
            // cbTableStyleNormal
            // 
            this.cbTableStyleNormal.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTableStyleNormal.FormattingEnabled = true;
            this.cbTableStyleNormal.Location = new System.Drawing.Point(303, 63);
            this.cbTableStyleNormal.Name = "cbTableStyleNormal";
            this.cbTableStyleNormal.Size = new System.Drawing.Size(159, 25);
            this.cbTableStyleNormal.TabIndex = 65;
            // 
            // lbTableNormalRows
            // 
            this.lbTableNormalRows.AccessibleDescription = "RowsData";
            this.lbTableNormalRows.AutoSize = true;
            this.lbTableNormalRows.Location = new System.Drawing.Point(20, 68);
            this.lbTableNormalRows.Name = "lbTableNormalRows";
            this.lbTableNormalRows.Size = new System.Drawing.Size(42, 17);
            this.lbTableNormalRows.TabIndex = 63;
            this.lbTableNormalRows.Text = "Rows";
            // 
            // label14
            // 
            this.label14.AccessibleDescription = "ColourBackground";
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(300, 43);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(129, 17);
            this.label14.TabIndex = 64;
            this.label14.Text = "Background Colour";
            // 
            // ckTableShowRowSelect
            // 
            this.ckTableShowRowSelect.AccessibleDescription = "TableRowSelectionShow";
            this.ckTableShowRowSelect.AutoSize = true;
            this.ckTableShowRowSelect.Location = new System.Drawing.Point(22, 27);
            this.ckTableShowRowSelect.Name = "ckTableShowRowSelect";
            this.ckTableShowRowSelect.Size = new System.Drawing.Size(157, 21);
            this.ckTableShowRowSelect.TabIndex = 61;
            this.ckTableShowRowSelect.Text = "Show Row Selection";
            this.ckTableShowRowSelect.UseVisualStyleBackColor = true;
            // 
            // cbTableStyle
            // 
            this.cbTableStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTableStyle.FormattingEnabled = true;
            this.cbTableStyle.Location = new System.Drawing.Point(303, 113);
            this.cbTableStyle.Name = "cbTableStyle";
            this.cbTableStyle.Size = new System.Drawing.Size(159, 25);
            this.cbTableStyle.TabIndex = 51;
            this.toolTip1.SetToolTip(this.cbTableStyle, "If the Alternating Rows is 1 or more then the color will be set for Alernating Ro" +
        "ws.\r\nIf you set the Alternating Rows to Zero then all rows of the Table will be s" +
        "et to this color.");
            // 
            // lbTableAlternatingRows
            // 
            this.lbTableAlternatingRows.AccessibleDescription = "TableAlternatingRows";
            this.lbTableAlternatingRows.AutoSize = true;
            this.lbTableAlternatingRows.Location = new System.Drawing.Point(20, 113);
            this.lbTableAlternatingRows.Name = "lbTableAlternatingRows";
            this.lbTableAlternatingRows.Size = new System.Drawing.Size(114, 17);
            this.lbTableAlternatingRows.TabIndex = 45;
            this.lbTableAlternatingRows.Text = "Alternating Rows";
            // 
            // spTableAlternatingRows
            // 
            this.spTableAlternatingRows.Location = new System.Drawing.Point(225, 113);
            this.spTableAlternatingRows.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.spTableAlternatingRows.Name = "spTableAlternatingRows";
            this.spTableAlternatingRows.Size = new System.Drawing.Size(52, 23);
            this.spTableAlternatingRows.TabIndex = 44;
            this.toolTip1.SetToolTip(this.spTableAlternatingRows, "Set to zero to make all rows the same color.");
            // 
            // lbReportStyle
            // 
            this.lbReportStyle.AccessibleDescription = "ColourBackground";
            this.lbReportStyle.AutoSize = true;
            this.lbReportStyle.Location = new System.Drawing.Point(300, 93);
            this.lbReportStyle.Name = "lbReportStyle";
            this.lbReportStyle.Size = new System.Drawing.Size(129, 17);
            this.lbReportStyle.TabIndex = 50;
            this.lbReportStyle.Text = "Background Colour";
            // 
            // grTableTotalRow
            // 
            this.grTableTotalRow.AccessibleDescription = "TableTotalRow";
            this.grTableTotalRow.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.grTableTotalRow.Controls.Add(this.cbTableTotalRowBackColor);
            this.grTableTotalRow.Controls.Add(this.lbTableTotalRowBackColor);
            this.grTableTotalRow.Controls.Add(this.lbTableTotalCaption);
            this.grTableTotalRow.Controls.Add(this.ckTableShowTotalRow);
            this.grTableTotalRow.Controls.Add(this.txReportTotalCaption);
            this.grTableTotalRow.Location = new System.Drawing.Point(327, 570);
            this.grTableTotalRow.Name = "grTableTotalRow";
            this.grTableTotalRow.Size = new System.Drawing.Size(610, 98);
            this.grTableTotalRow.TabIndex = 59;
            this.grTableTotalRow.TabStop = false;
            this.grTableTotalRow.Text = "Total Row";
            // 
            // cbTableTotalRowBackColor
            // 
            this.cbTableTotalRowBackColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTableTotalRowBackColor.FormattingEnabled = true;
            this.cbTableTotalRowBackColor.Location = new System.Drawing.Point(307, 63);
            this.cbTableTotalRowBackColor.Name = "cbTableTotalRowBackColor";
            this.cbTableTotalRowBackColor.Size = new System.Drawing.Size(159, 25);
            this.cbTableTotalRowBackColor.TabIndex = 67;
            // 
            // lbTableTotalRowBackColor
            // 
            this.lbTableTotalRowBackColor.AccessibleDescription = "ColourBackground";
            this.lbTableTotalRowBackColor.AutoSize = true;
            this.lbTableTotalRowBackColor.Location = new System.Drawing.Point(302, 43);
            this.lbTableTotalRowBackColor.Name = "lbTableTotalRowBackColor";
            this.lbTableTotalRowBackColor.Size = new System.Drawing.Size(129, 17);
            this.lbTableTotalRowBackColor.TabIndex = 66;
            this.lbTableTotalRowBackColor.Text = "Background Colour";
            // 
            // lbTableTotalCaption
            // 
            this.lbTableTotalCaption.AccessibleDescription = "TableTotalRowCaption";
            this.lbTableTotalCaption.AutoSize = true;
            this.lbTableTotalCaption.Location = new System.Drawing.Point(20, 67);
            this.lbTableTotalCaption.Name = "lbTableTotalCaption";
            this.lbTableTotalCaption.Size = new System.Drawing.Size(92, 17);
            this.lbTableTotalCaption.TabIndex = 47;
            this.lbTableTotalCaption.Text = "Total Caption";
            // 
            // ckTableShowTotalRow
            // 
            this.ckTableShowTotalRow.AccessibleDescription = "TableTotalRowShow";
            this.ckTableShowTotalRow.AutoSize = true;
            this.ckTableShowTotalRow.Location = new System.Drawing.Point(17, 35);
            this.ckTableShowTotalRow.Name = "ckTableShowTotalRow";
            this.ckTableShowTotalRow.Size = new System.Drawing.Size(131, 21);
            this.ckTableShowTotalRow.TabIndex = 46;
            this.ckTableShowTotalRow.Text = "Show Total Row";
            this.ckTableShowTotalRow.UseVisualStyleBackColor = true;
            // 
            // txReportTotalCaption
            // 
            this.txReportTotalCaption.Location = new System.Drawing.Point(165, 63);
            this.txReportTotalCaption.MaxLength = 200;
            this.txReportTotalCaption.Name = "txReportTotalCaption";
            this.txReportTotalCaption.Size = new System.Drawing.Size(114, 23);
            this.txReportTotalCaption.TabIndex = 48;
            this.toolTip1.SetToolTip(this.txReportTotalCaption, "You can change the Total row caption or even blank it out by using a space");
            // 
            // tabChart
            // 
            this.tabChart.AccessibleDescription = "Chart";
            this.tabChart.Controls.Add(this.gpChartAdditionalAttr);
            this.tabChart.Controls.Add(this.ckChartEnabled);
            this.tabChart.Controls.Add(this.gpChartColor);
            this.tabChart.Controls.Add(this.gpChartLegend);
            this.tabChart.Controls.Add(this.gpChartAppearance);
            this.tabChart.Controls.Add(this.grChartCategory);
            this.tabChart.Controls.Add(this.gpChartSize);
            this.tabChart.Controls.Add(this.grChartDataAxis);
            this.tabChart.Location = new System.Drawing.Point(4, 26);
            this.tabChart.Name = "tabChart";
            this.tabChart.Size = new System.Drawing.Size(964, 685);
            this.tabChart.TabIndex = 5;
            this.tabChart.Text = "Chart";
            this.tabChart.UseVisualStyleBackColor = true;
            // 
            // gpChartAdditionalAttr
            // 
            this.gpChartAdditionalAttr.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gpChartAdditionalAttr.BackColor = System.Drawing.Color.Transparent;
            this.gpChartAdditionalAttr.Controls.Add(this.gpChartMapLabelDefaults);
            this.gpChartAdditionalAttr.Controls.Add(this.lbChartAdditionalApiKey);
            this.gpChartAdditionalAttr.Controls.Add(this.gpChartHeatMapColorSelect);
            this.gpChartAdditionalAttr.Controls.Add(this.gpChartMapOverlay);
            this.gpChartAdditionalAttr.Controls.Add(this.txChartAdditionalCenterLatLng);
            this.gpChartAdditionalAttr.Controls.Add(this.label36);
            this.gpChartAdditionalAttr.Controls.Add(this.txChartAdditionalZoom);
            this.gpChartAdditionalAttr.Controls.Add(this.label35);
            this.gpChartAdditionalAttr.Controls.Add(this.txChartAdditionalApiKey);
            this.gpChartAdditionalAttr.Location = new System.Drawing.Point(935, 9);
            this.gpChartAdditionalAttr.Name = "gpChartAdditionalAttr";
            this.gpChartAdditionalAttr.Size = new System.Drawing.Size(528, 529);
            this.gpChartAdditionalAttr.TabIndex = 68;
            this.gpChartAdditionalAttr.TabStop = false;
            this.gpChartAdditionalAttr.Text = "Google Maps";
            // 
            // gpChartMapLabelDefaults
            // 
            this.gpChartMapLabelDefaults.AccessibleDescription = "LabelDefaults";
            this.gpChartMapLabelDefaults.Controls.Add(this.label34);
            this.gpChartMapLabelDefaults.Controls.Add(this.cbChartAdditionalLabelHideFeature);
            this.gpChartMapLabelDefaults.Controls.Add(this.ckChartAdditionalLabelOffsetX);
            this.gpChartMapLabelDefaults.Controls.Add(this.spChartAdditionalLabelOffsetX);
            this.gpChartMapLabelDefaults.Controls.Add(this.ckChartAdditionalLabelOffsetY);
            this.gpChartMapLabelDefaults.Controls.Add(this.spChartAdditionalLabelOffsetY);
            this.gpChartMapLabelDefaults.Controls.Add(this.ckChartAdditionalLabelFontSize);
            this.gpChartMapLabelDefaults.Controls.Add(this.spChartAdditionalLabelFontSize);
            this.gpChartMapLabelDefaults.Location = new System.Drawing.Point(20, 135);
            this.gpChartMapLabelDefaults.Name = "gpChartMapLabelDefaults";
            this.gpChartMapLabelDefaults.Size = new System.Drawing.Size(491, 80);
            this.gpChartMapLabelDefaults.TabIndex = 78;
            this.gpChartMapLabelDefaults.TabStop = false;
            this.gpChartMapLabelDefaults.Text = "Label Defaults";
            // 
            // label34
            // 
            this.label34.AccessibleDescription = "FilterHide";
            this.label34.AutoSize = true;
            this.label34.Location = new System.Drawing.Point(23, 51);
            this.label34.Name = "label34";
            this.label34.Size = new System.Drawing.Size(72, 17);
            this.label34.TabIndex = 83;
            this.label34.Text = "Hide Filter";
            // 
            // cbChartAdditionalLabelHideFeature
            // 
            this.cbChartAdditionalLabelHideFeature.FormattingEnabled = true;
            this.cbChartAdditionalLabelHideFeature.Items.AddRange(new object[] {
            "",
            "all",
            "road",
            "road.local",
            "road.highway",
            "road.arterial",
            "pos",
            "pos.business",
            "poi.attraction",
            "poi.park",
            "transit",
            "transit.line",
            "transit.station.rail",
            "landscape",
            "landscape.natural",
            "landscape.natural.landcover",
            "landscape.natural.terrain",
            "administrative.country",
            "administrative.locality",
            "administrative.neighborhood",
            "administrative.province",
            ""});
            this.cbChartAdditionalLabelHideFeature.Location = new System.Drawing.Point(155, 51);
            this.cbChartAdditionalLabelHideFeature.Name = "cbChartAdditionalLabelHideFeature";
            this.cbChartAdditionalLabelHideFeature.Size = new System.Drawing.Size(87, 25);
            this.cbChartAdditionalLabelHideFeature.TabIndex = 82;
            this.toolTip1.SetToolTip(this.cbChartAdditionalLabelHideFeature, resources.GetString("cbChartAdditionalLabelHideFeature.ToolTip"));
            // 
            // ckChartAdditionalLabelOffsetX
            // 
            this.ckChartAdditionalLabelOffsetX.AccessibleDescription = "OffsetX";
            this.ckChartAdditionalLabelOffsetX.AutoSize = true;
            this.ckChartAdditionalLabelOffsetX.Location = new System.Drawing.Point(258, 51);
            this.ckChartAdditionalLabelOffsetX.Name = "ckChartAdditionalLabelOffsetX";
            this.ckChartAdditionalLabelOffsetX.Size = new System.Drawing.Size(81, 21);
            this.ckChartAdditionalLabelOffsetX.TabIndex = 81;
            this.ckChartAdditionalLabelOffsetX.Text = "Offset X";
            this.toolTip1.SetToolTip(this.ckChartAdditionalLabelOffsetX, resources.GetString("ckChartAdditionalLabelOffsetX.ToolTip"));
            this.ckChartAdditionalLabelOffsetX.UseVisualStyleBackColor = true;
            this.ckChartAdditionalLabelOffsetX.CheckedChanged += new System.EventHandler(this.ckChartAdditionalLabelOffsetX_CheckedChanged);
            // 
            // spChartAdditionalLabelOffsetX
            // 
            this.spChartAdditionalLabelOffsetX.AccessibleDescription = "OffsetY";
            this.spChartAdditionalLabelOffsetX.Location = new System.Drawing.Point(400, 51);
            this.spChartAdditionalLabelOffsetX.Maximum = new decimal(new int[] {
            90000,
            0,
            0,
            0});
            this.spChartAdditionalLabelOffsetX.Minimum = new decimal(new int[] {
            90000,
            0,
            0,
            -2147483648});
            this.spChartAdditionalLabelOffsetX.Name = "spChartAdditionalLabelOffsetX";
            this.spChartAdditionalLabelOffsetX.Size = new System.Drawing.Size(55, 23);
            this.spChartAdditionalLabelOffsetX.TabIndex = 80;
            // 
            // ckChartAdditionalLabelOffsetY
            // 
            this.ckChartAdditionalLabelOffsetY.AccessibleDescription = "OffsetY";
            this.ckChartAdditionalLabelOffsetY.AutoSize = true;
            this.ckChartAdditionalLabelOffsetY.Location = new System.Drawing.Point(258, 24);
            this.ckChartAdditionalLabelOffsetY.Name = "ckChartAdditionalLabelOffsetY";
            this.ckChartAdditionalLabelOffsetY.Size = new System.Drawing.Size(81, 21);
            this.ckChartAdditionalLabelOffsetY.TabIndex = 79;
            this.ckChartAdditionalLabelOffsetY.Text = "Offset Y";
            this.toolTip1.SetToolTip(this.ckChartAdditionalLabelOffsetY, resources.GetString("ckChartAdditionalLabelOffsetY.ToolTip"));
            this.ckChartAdditionalLabelOffsetY.UseVisualStyleBackColor = true;
            this.ckChartAdditionalLabelOffsetY.CheckedChanged += new System.EventHandler(this.ckChartAdditionalLabelOffsetY_CheckedChanged);
            // 
            // spChartAdditionalLabelOffsetY
            // 
            this.spChartAdditionalLabelOffsetY.Location = new System.Drawing.Point(400, 24);
            this.spChartAdditionalLabelOffsetY.Maximum = new decimal(new int[] {
            90000,
            0,
            0,
            0});
            this.spChartAdditionalLabelOffsetY.Minimum = new decimal(new int[] {
            90000,
            0,
            0,
            -2147483648});
            this.spChartAdditionalLabelOffsetY.Name = "spChartAdditionalLabelOffsetY";
            this.spChartAdditionalLabelOffsetY.Size = new System.Drawing.Size(55, 23);
            this.spChartAdditionalLabelOffsetY.TabIndex = 78;
            // 
            // ckChartAdditionalLabelFontSize
            // 
            this.ckChartAdditionalLabelFontSize.AccessibleDescription = "FontSize";
            this.ckChartAdditionalLabelFontSize.AutoSize = true;
            this.ckChartAdditionalLabelFontSize.Location = new System.Drawing.Point(23, 24);
            this.ckChartAdditionalLabelFontSize.Name = "ckChartAdditionalLabelFontSize";
            this.ckChartAdditionalLabelFontSize.Size = new System.Drawing.Size(89, 21);
            this.ckChartAdditionalLabelFontSize.TabIndex = 77;
            this.ckChartAdditionalLabelFontSize.Text = "Font Size";
            this.toolTip1.SetToolTip(this.ckChartAdditionalLabelFontSize, "Set the default label size in pixels.\r\n\r\nTo specify set a Labels font size set th" +
        "e style output property called labelSize.");
            this.ckChartAdditionalLabelFontSize.UseVisualStyleBackColor = true;
            this.ckChartAdditionalLabelFontSize.CheckedChanged += new System.EventHandler(this.ckChartAdditionalLabelFontSize_CheckedChanged);
            // 
            // spChartAdditionalLabelFontSize
            // 
            this.spChartAdditionalLabelFontSize.Location = new System.Drawing.Point(155, 24);
            this.spChartAdditionalLabelFontSize.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.spChartAdditionalLabelFontSize.Name = "spChartAdditionalLabelFontSize";
            this.spChartAdditionalLabelFontSize.Size = new System.Drawing.Size(55, 23);
            this.spChartAdditionalLabelFontSize.TabIndex = 76;
            this.spChartAdditionalLabelFontSize.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // lbChartAdditionalApiKey
            // 
            this.lbChartAdditionalApiKey.AccessibleDescription = "APIKey";
            this.lbChartAdditionalApiKey.AutoSize = true;
            this.lbChartAdditionalApiKey.Location = new System.Drawing.Point(17, 34);
            this.lbChartAdditionalApiKey.Name = "lbChartAdditionalApiKey";
            this.lbChartAdditionalApiKey.Size = new System.Drawing.Size(57, 17);
            this.lbChartAdditionalApiKey.TabIndex = 9;
            this.lbChartAdditionalApiKey.TabStop = true;
            this.lbChartAdditionalApiKey.Text = "API Key";
            this.lbChartAdditionalApiKey.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbChartAdditionalApiKey_LinkClicked);
            // 
            // gpChartHeatMapColorSelect
            // 
            this.gpChartHeatMapColorSelect.AccessibleDescription = "Heatmap";
            this.gpChartHeatMapColorSelect.Controls.Add(this.label41);
            this.gpChartHeatMapColorSelect.Controls.Add(this.txChartHeatMapOpacity);
            this.gpChartHeatMapColorSelect.Controls.Add(this.txChartHeatMapRadius);
            this.gpChartHeatMapColorSelect.Controls.Add(this.label38);
            this.gpChartHeatMapColorSelect.Controls.Add(this.label37);
            this.gpChartHeatMapColorSelect.Controls.Add(this.opChartHeatMapColorBlueRed);
            this.gpChartHeatMapColorSelect.Controls.Add(this.opChartHeatMapColorGreenRed);
            this.gpChartHeatMapColorSelect.Location = new System.Drawing.Point(20, 217);
            this.gpChartHeatMapColorSelect.Name = "gpChartHeatMapColorSelect";
            this.gpChartHeatMapColorSelect.Size = new System.Drawing.Size(491, 90);
            this.gpChartHeatMapColorSelect.TabIndex = 8;
            this.gpChartHeatMapColorSelect.TabStop = false;
            this.gpChartHeatMapColorSelect.Text = "Heatmap";
            // 
            // label41
            // 
            this.label41.AccessibleDescription = "Colour";
            this.label41.AutoSize = true;
            this.label41.Location = new System.Drawing.Point(25, 28);
            this.label41.Name = "label41";
            this.label41.Size = new System.Drawing.Size(41, 17);
            this.label41.TabIndex = 7;
            this.label41.Text = "Color";
            // 
            // txChartHeatMapOpacity
            // 
            this.txChartHeatMapOpacity.Location = new System.Drawing.Point(339, 53);
            this.txChartHeatMapOpacity.Name = "txChartHeatMapOpacity";
            this.txChartHeatMapOpacity.Size = new System.Drawing.Size(54, 23);
            this.txChartHeatMapOpacity.TabIndex = 6;
            this.toolTip1.SetToolTip(this.txChartHeatMapOpacity, "0.1 to 1.0");
            // 
            // txChartHeatMapRadius
            // 
            this.txChartHeatMapRadius.Location = new System.Drawing.Point(120, 53);
            this.txChartHeatMapRadius.Name = "txChartHeatMapRadius";
            this.txChartHeatMapRadius.Size = new System.Drawing.Size(54, 23);
            this.txChartHeatMapRadius.TabIndex = 5;
            this.toolTip1.SetToolTip(this.txChartHeatMapRadius, "1 to 300");
            // 
            // label38
            // 
            this.label38.AccessibleDescription = "ColourOpacity";
            this.label38.AutoSize = true;
            this.label38.Location = new System.Drawing.Point(261, 56);
            this.label38.Name = "label38";
            this.label38.Size = new System.Drawing.Size(56, 17);
            this.label38.TabIndex = 4;
            this.label38.Text = "Opacity";
            // 
            // label37
            // 
            this.label37.AccessibleDescription = "Radius";
            this.label37.AutoSize = true;
            this.label37.Location = new System.Drawing.Point(25, 56);
            this.label37.Name = "label37";
            this.label37.Size = new System.Drawing.Size(52, 17);
            this.label37.TabIndex = 3;
            this.label37.Text = "Radius";
            // 
            // opChartHeatMapColorBlueRed
            // 
            this.opChartHeatMapColorBlueRed.AutoSize = true;
            this.opChartHeatMapColorBlueRed.Location = new System.Drawing.Point(263, 26);
            this.opChartHeatMapColorBlueRed.Name = "opChartHeatMapColorBlueRed";
            this.opChartHeatMapColorBlueRed.Size = new System.Drawing.Size(87, 21);
            this.opChartHeatMapColorBlueRed.TabIndex = 1;
            this.opChartHeatMapColorBlueRed.TabStop = true;
            this.opChartHeatMapColorBlueRed.Text = "Blue/Red";
            this.opChartHeatMapColorBlueRed.UseVisualStyleBackColor = true;
            // 
            // opChartHeatMapColorGreenRed
            // 
            this.opChartHeatMapColorGreenRed.AutoSize = true;
            this.opChartHeatMapColorGreenRed.Location = new System.Drawing.Point(117, 26);
            this.opChartHeatMapColorGreenRed.Name = "opChartHeatMapColorGreenRed";
            this.opChartHeatMapColorGreenRed.Size = new System.Drawing.Size(99, 21);
            this.opChartHeatMapColorGreenRed.TabIndex = 0;
            this.opChartHeatMapColorGreenRed.TabStop = true;
            this.opChartHeatMapColorGreenRed.Text = "Green/Red";
            this.opChartHeatMapColorGreenRed.UseVisualStyleBackColor = true;
            // 
            // gpChartMapOverlay
            // 
            this.gpChartMapOverlay.AccessibleDescription = "Overlays";
            this.gpChartMapOverlay.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gpChartMapOverlay.Controls.Add(this.txChartMapOverlayUrlGeoJson2);
            this.gpChartMapOverlay.Controls.Add(this.label40);
            this.gpChartMapOverlay.Controls.Add(this.label39);
            this.gpChartMapOverlay.Controls.Add(this.txChartMapOverlayUrlGeoJson1);
            this.gpChartMapOverlay.Controls.Add(this.txChartMapOverlayUrlKml2);
            this.gpChartMapOverlay.Controls.Add(this.txChartMapOverlayUrlKml1);
            this.gpChartMapOverlay.Location = new System.Drawing.Point(20, 310);
            this.gpChartMapOverlay.Name = "gpChartMapOverlay";
            this.gpChartMapOverlay.Size = new System.Drawing.Size(494, 211);
            this.gpChartMapOverlay.TabIndex = 6;
            this.gpChartMapOverlay.TabStop = false;
            this.gpChartMapOverlay.Text = "Overlays";
            // 
            // txChartMapOverlayUrlGeoJson2
            // 
            this.txChartMapOverlayUrlGeoJson2.Location = new System.Drawing.Point(17, 175);
            this.txChartMapOverlayUrlGeoJson2.Name = "txChartMapOverlayUrlGeoJson2";
            this.txChartMapOverlayUrlGeoJson2.Size = new System.Drawing.Size(455, 23);
            this.txChartMapOverlayUrlGeoJson2.TabIndex = 7;
        }
    }
}
