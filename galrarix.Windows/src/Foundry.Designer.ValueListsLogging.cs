namespace galrarix.Windows
{
    public partial class Foundry : System.Windows.Forms.Form
    {
        private void InitializeComponentPart4()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Foundry));
            this.toolTip1.SetToolTip(this.ckFieldMultipleLines, "During writeback can the user enter multiple lines\r\nNormally you would set the Data Length to max or blank\r\nand the Data Type to String in these cases.");
            this.ckFieldMultipleLines.UseVisualStyleBackColor = true;
            this.ckFieldMultipleLines.CheckedChanged += new System.EventHandler(this.ckFieldMultipleLines_CheckedChanged);
            // 
            // cbFieldDataType
            // 
            this.cbFieldDataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFieldDataType.FormattingEnabled = true;
            this.cbFieldDataType.Location = new System.Drawing.Point(12, 37);
            this.cbFieldDataType.Name = "cbFieldDataType";
            this.cbFieldDataType.Size = new System.Drawing.Size(182, 24);
            this.cbFieldDataType.TabIndex = 7;
            this.cbFieldDataType.SelectedIndexChanged += new System.EventHandler(this.cbFieldDataType_SelectedIndexChanged);
            // 
            // lbFieldDataType
            // 
            this.lbFieldDataType.AccessibleDescription = "DataType";
            this.lbFieldDataType.AutoSize = true;
            this.lbFieldDataType.Location = new System.Drawing.Point(8, 17);
            this.lbFieldDataType.Name = "lbFieldDataType";
            this.lbFieldDataType.Size = new System.Drawing.Size(74, 17);
            this.lbFieldDataType.TabIndex = 6;
            this.lbFieldDataType.Text = "Data Type";
            this.toolTip1.SetToolTip(this.lbFieldDataType, resources.GetString("lbFieldDataType.ToolTip"));
            // 
            // lbFieldDescription
            // 
            this.lbFieldDescription.AccessibleDescription = "Description";
            this.lbFieldDescription.AutoSize = true;
            this.lbFieldDescription.Location = new System.Drawing.Point(9, 70);
            this.lbFieldDescription.Name = "lbFieldDescription";
            this.lbFieldDescription.Size = new System.Drawing.Size(79, 17);
            this.lbFieldDescription.TabIndex = 4;
            this.lbFieldDescription.Text = "Description";
            this.toolTip1.SetToolTip(this.lbFieldDescription, resources.GetString("lbFieldDescription.ToolTip"));
            // 
            // lvFields
            // 
            this.lvFields.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvFields.FullRowSelect = true;
            this.lvFields.HideSelection = false;
            this.lvFields.Location = new System.Drawing.Point(8, 45);
            this.lvFields.MultiSelect = false;
            this.lvFields.Name = "lvFields";
            this.lvFields.Size = new System.Drawing.Size(996, 184);
            this.lvFields.SmallImageList = this.imageListMain;
            this.lvFields.TabIndex = 1;
            this.lvFields.UseCompatibleStateImageBehavior = false;
            this.lvFields.View = System.Windows.Forms.View.Details;
            this.lvFields.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lvFields_ItemSelectionChanged);
            this.lvFields.SelectedIndexChanged += new System.EventHandler(this.lvFields_SelectedIndexChanged);
            this.lvFields.DoubleClick += new System.EventHandler(this.lvFields_DoubleClick);
            this.lvFields.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lvFields_MouseUp);
            // 
            // tabValueLists
            // 
            this.tabValueLists.Controls.Add(this.btValueSideMoveUp);
            this.tabValueLists.Controls.Add(this.btValueSideMoveDown);
            this.tabValueLists.Controls.Add(this.btSideValueListDelete);
            this.tabValueLists.Controls.Add(this.btSideValueListNew);
            this.tabValueLists.Controls.Add(this.gpValueListDetails);
            this.tabValueLists.Controls.Add(this.lvValueLists);
            this.tabValueLists.Location = new System.Drawing.Point(4, 25);
            this.tabValueLists.Name = "tabValueLists";
            this.tabValueLists.Size = new System.Drawing.Size(1074, 766);
            this.tabValueLists.TabIndex = 5;
            this.tabValueLists.Text = "Values";
            this.tabValueLists.UseVisualStyleBackColor = true;
            // 
            // btValueSideMoveUp
            // 
            this.btValueSideMoveUp.AccessibleDescription = "|ItemMoveUp";
            this.btValueSideMoveUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btValueSideMoveUp.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btValueSideMoveUp.ImageList = this.imageListMain;
            this.btValueSideMoveUp.Location = new System.Drawing.Point(1032, 103);
            this.btValueSideMoveUp.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btValueSideMoveUp.Name = "btValueSideMoveUp";
            this.btValueSideMoveUp.Size = new System.Drawing.Size(30, 33);
            this.btValueSideMoveUp.TabIndex = 45;
            this.btValueSideMoveUp.UseVisualStyleBackColor = true;
            this.btValueSideMoveUp.Click += new System.EventHandler(this.btValueSideMoveUp_Click);
            // 
            // btValueSideMoveDown
            // 
            this.btValueSideMoveDown.AccessibleDescription = "|ItemMoveDown";
            this.btValueSideMoveDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btValueSideMoveDown.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btValueSideMoveDown.ImageList = this.imageListMain;
            this.btValueSideMoveDown.Location = new System.Drawing.Point(1032, 140);
            this.btValueSideMoveDown.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btValueSideMoveDown.Name = "btValueSideMoveDown";
            this.btValueSideMoveDown.Size = new System.Drawing.Size(30, 33);
            this.btValueSideMoveDown.TabIndex = 44;
            this.btValueSideMoveDown.UseVisualStyleBackColor = true;
            this.btValueSideMoveDown.Click += new System.EventHandler(this.btValueSideMoveDown_Click);
            // 
            // btSideValueListDelete
            // 
            this.btSideValueListDelete.AccessibleDescription = "|Delete";
            this.btSideValueListDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btSideValueListDelete.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btSideValueListDelete.ImageList = this.imageListMain;
            this.btSideValueListDelete.Location = new System.Drawing.Point(1032, 52);
            this.btSideValueListDelete.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btSideValueListDelete.Name = "btSideValueListDelete";
            this.btSideValueListDelete.Size = new System.Drawing.Size(30, 33);
            this.btSideValueListDelete.TabIndex = 36;
            this.btSideValueListDelete.UseVisualStyleBackColor = true;
            this.btSideValueListDelete.Click += new System.EventHandler(this.btSideValueListDelete_Click);
            // 
            // btSideValueListNew
            // 
            this.btSideValueListNew.AccessibleDescription = "|ItemNew";
            this.btSideValueListNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btSideValueListNew.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btSideValueListNew.ImageList = this.imageListMain;
            this.btSideValueListNew.Location = new System.Drawing.Point(1032, 15);
            this.btSideValueListNew.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btSideValueListNew.Name = "btSideValueListNew";
            this.btSideValueListNew.Size = new System.Drawing.Size(30, 33);
            this.btSideValueListNew.TabIndex = 35;
            this.btSideValueListNew.UseVisualStyleBackColor = true;
            this.btSideValueListNew.Click += new System.EventHandler(this.btSideValueListNew_Click);
            // 
            // gpValueListDetails
            // 
            this.gpValueListDetails.Controls.Add(this.gpValueListType);
            this.gpValueListDetails.Controls.Add(this.lbValueListValues);
            this.gpValueListDetails.Controls.Add(this.txValueListBuffer);
            this.gpValueListDetails.Controls.Add(this.txValueListCode);
            this.gpValueListDetails.Controls.Add(this.label11);
            this.gpValueListDetails.Controls.Add(this.txValueListDescription);
            this.gpValueListDetails.Controls.Add(this.label12);
            this.gpValueListDetails.AccessibleDescription = "DetailsInformation";
            this.gpValueListDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpValueListDetails.BackColor = System.Drawing.Color.WhiteSmoke;
            this.gpValueListDetails.Location = new System.Drawing.Point(17, 230);
            this.gpValueListDetails.Name = "gpValueListDetails";
            this.gpValueListDetails.Size = new System.Drawing.Size(1042, 500);
            this.gpValueListDetails.TabIndex = 37;
            this.gpValueListDetails.TabStop = false;
            this.gpValueListDetails.Text = "Details";
            // 
            // gpValueListType
            // 
            this.gpValueListType.Controls.Add(this.opValueListTypeJavaScriptProcess);
            this.gpValueListType.Controls.Add(this.opValueListTypeJavaScriptUser);
            this.gpValueListType.Controls.Add(this.opValueListTypeJavaScript);
            this.gpValueListType.Controls.Add(this.opValueListTypeSqlStateValueUser);
            this.gpValueListType.Controls.Add(this.opValueListTypeSqlProcess);
            this.gpValueListType.Controls.Add(this.opValueListTypeSqlStateValue);
            this.gpValueListType.Controls.Add(this.opValueListTypeTextStateValue);
            this.gpValueListType.Controls.Add(this.opValueListTypeLookup);
            this.gpValueListType.AccessibleDescription = "Type";
            this.gpValueListType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpValueListType.Location = new System.Drawing.Point(295, 17);
            this.gpValueListType.Name = "gpValueListType";
            this.gpValueListType.Size = new System.Drawing.Size(740, 79);
            this.gpValueListType.TabIndex = 21;
            this.gpValueListType.TabStop = false;
            this.gpValueListType.Text = "Type";
            // 
            // opValueListTypeJavaScriptProcess
            // 
            this.opValueListTypeJavaScriptProcess.AccessibleDescription = "";
            this.opValueListTypeJavaScriptProcess.AutoSize = true;
            this.opValueListTypeJavaScriptProcess.Location = new System.Drawing.Point(170, 49);
            this.opValueListTypeJavaScriptProcess.Name = "opValueListTypeJavaScriptProcess";
            this.opValueListTypeJavaScriptProcess.Size = new System.Drawing.Size(150, 21);
            this.opValueListTypeJavaScriptProcess.TabIndex = 7;
            this.opValueListTypeJavaScriptProcess.TabStop = true;
            this.opValueListTypeJavaScriptProcess.Text = "JavaScript Process";
            this.toolTip1.SetToolTip(this.opValueListTypeJavaScriptProcess, resources.GetString("opValueListTypeJavaScriptProcess.ToolTip"));
            this.opValueListTypeJavaScriptProcess.UseVisualStyleBackColor = true;
            this.opValueListTypeJavaScriptProcess.CheckedChanged += new System.EventHandler(this.opValueListTypeJavaScriptProcess_CheckedChanged);
            // 
            // opValueListTypeJavaScriptUser
            // 
            this.opValueListTypeJavaScriptUser.AccessibleDescription = "";
            this.opValueListTypeJavaScriptUser.AutoSize = true;
            this.opValueListTypeJavaScriptUser.Location = new System.Drawing.Point(514, 52);
            this.opValueListTypeJavaScriptUser.Name = "opValueListTypeJavaScriptUser";
            this.opValueListTypeJavaScriptUser.Size = new System.Drawing.Size(138, 21);
            this.opValueListTypeJavaScriptUser.TabIndex = 6;
            this.opValueListTypeJavaScriptUser.TabStop = true;
            this.opValueListTypeJavaScriptUser.Text = "JavaScript - User";
            this.toolTip1.SetToolTip(this.opValueListTypeJavaScriptUser, "Execute Javascript that can also add State Values at the user logon Event");
            this.opValueListTypeJavaScriptUser.UseVisualStyleBackColor = true;
            this.opValueListTypeJavaScriptUser.CheckedChanged += new System.EventHandler(this.opValueListTypeJavaScriptUser_CheckedChanged);
            // 
            // opValueListTypeJavaScript
            // 
            this.opValueListTypeJavaScript.AccessibleDescription = "";
            this.opValueListTypeJavaScript.AutoSize = true;
            this.opValueListTypeJavaScript.Location = new System.Drawing.Point(330, 49);
            this.opValueListTypeJavaScript.Name = "opValueListTypeJavaScript";
            this.opValueListTypeJavaScript.Size = new System.Drawing.Size(95, 21);
            this.opValueListTypeJavaScript.TabIndex = 5;
            this.opValueListTypeJavaScript.TabStop = true;
            this.opValueListTypeJavaScript.Text = "JavaScript";
            this.toolTip1.SetToolTip(this.opValueListTypeJavaScript, "Execute Javascript that can also add State Values");
            this.opValueListTypeJavaScript.UseVisualStyleBackColor = true;
            this.opValueListTypeJavaScript.CheckedChanged += new System.EventHandler(this.opValueListTypeJavaScript_CheckedChanged);
            // 
            // opValueListTypeSqlStateValueUser
            // 
            this.opValueListTypeSqlStateValueUser.AccessibleDescription = "";
            this.opValueListTypeSqlStateValueUser.AutoSize = true;
            this.opValueListTypeSqlStateValueUser.Location = new System.Drawing.Point(514, 22);
            this.opValueListTypeSqlStateValueUser.Name = "opValueListTypeSqlStateValueUser";
            this.opValueListTypeSqlStateValueUser.Size = new System.Drawing.Size(177, 21);
            this.opValueListTypeSqlStateValueUser.TabIndex = 4;
            this.opValueListTypeSqlStateValueUser.TabStop = true;
            this.opValueListTypeSqlStateValueUser.Text = "SQL State Value - User";
            this.toolTip1.SetToolTip(this.opValueListTypeSqlStateValueUser, resources.GetString("opValueListTypeSqlStateValueUser.ToolTip"));
            this.opValueListTypeSqlStateValueUser.UseVisualStyleBackColor = true;
            this.opValueListTypeSqlStateValueUser.CheckedChanged += new System.EventHandler(this.opValueListTypeSqlStateValueUser_CheckedChanged);
            // 
            // opValueListTypeSqlProcess
            // 
            this.opValueListTypeSqlProcess.AccessibleDescription = "StudioSQLProcess";
            this.opValueListTypeSqlProcess.AutoSize = true;
            this.opValueListTypeSqlProcess.Location = new System.Drawing.Point(31, 49);
            this.opValueListTypeSqlProcess.Name = "opValueListTypeSqlProcess";
            this.opValueListTypeSqlProcess.Size = new System.Drawing.Size(112, 21);
            this.opValueListTypeSqlProcess.TabIndex = 3;
            this.opValueListTypeSqlProcess.TabStop = true;
            this.opValueListTypeSqlProcess.Text = "SQL Process";
            this.toolTip1.SetToolTip(this.opValueListTypeSqlProcess, resources.GetString("opValueListTypeSqlProcess.ToolTip"));
            this.opValueListTypeSqlProcess.UseVisualStyleBackColor = true;
            this.opValueListTypeSqlProcess.CheckedChanged += new System.EventHandler(this.opValueListTypeSqlProcess_CheckedChanged);
            // 
            // opValueListTypeSqlStateValue
            // 
            this.opValueListTypeSqlStateValue.AccessibleDescription = "StudioSQLStateValue";
            this.opValueListTypeSqlStateValue.AutoSize = true;
            this.opValueListTypeSqlStateValue.Location = new System.Drawing.Point(330, 22);
            this.opValueListTypeSqlStateValue.Name = "opValueListTypeSqlStateValue";
            this.opValueListTypeSqlStateValue.Size = new System.Drawing.Size(134, 21);
            this.opValueListTypeSqlStateValue.TabIndex = 2;
            this.opValueListTypeSqlStateValue.TabStop = true;
            this.opValueListTypeSqlStateValue.Text = "SQL State Value";
            this.toolTip1.SetToolTip(this.opValueListTypeSqlStateValue, resources.GetString("opValueListTypeSqlStateValue.ToolTip"));
            this.opValueListTypeSqlStateValue.UseVisualStyleBackColor = true;
            this.opValueListTypeSqlStateValue.CheckedChanged += new System.EventHandler(this.opValueListTypeSqlStateValue_CheckedChanged);
            // 
            // opValueListTypeTextStateValue
            // 
            this.opValueListTypeTextStateValue.AccessibleDescription = "StudioTextStateValue";
            this.opValueListTypeTextStateValue.AutoSize = true;
            this.opValueListTypeTextStateValue.Location = new System.Drawing.Point(170, 20);
            this.opValueListTypeTextStateValue.Name = "opValueListTypeTextStateValue";
            this.opValueListTypeTextStateValue.Size = new System.Drawing.Size(133, 21);
            this.opValueListTypeTextStateValue.TabIndex = 1;
            this.opValueListTypeTextStateValue.TabStop = true;
            this.opValueListTypeTextStateValue.Text = "Text State Value";
            this.toolTip1.SetToolTip(this.opValueListTypeTextStateValue, "Create a Text State Value in the Datamodel onStartup event \r\nThis can then be ref" +
        "erenced in various locations by using {=YourCode}\r\n\r\n");
            this.opValueListTypeTextStateValue.UseVisualStyleBackColor = true;
            this.opValueListTypeTextStateValue.CheckedChanged += new System.EventHandler(this.opValueListTypeTextStateValue_CheckedChanged);
            // 
            // opValueListTypeLookup
            // 
            this.opValueListTypeLookup.AccessibleDescription = "ItemValueList";
            this.opValueListTypeLookup.AutoSize = true;
            this.opValueListTypeLookup.Location = new System.Drawing.Point(31, 22);
            this.opValueListTypeLookup.Name = "opValueListTypeLookup";
            this.opValueListTypeLookup.Size = new System.Drawing.Size(91, 21);
            this.opValueListTypeLookup.TabIndex = 0;
            this.opValueListTypeLookup.TabStop = true;
            this.opValueListTypeLookup.Text = "Value List";
            this.toolTip1.SetToolTip(this.opValueListTypeLookup, resources.GetString("opValueListTypeLookup.ToolTip"));
            this.opValueListTypeLookup.UseVisualStyleBackColor = true;
            this.opValueListTypeLookup.CheckedChanged += new System.EventHandler(this.opValueListTypeLookup_CheckedChanged);
            // 
            // lbValueListValues
            // 
            this.lbValueListValues.AccessibleDescription = "DataValues";
            this.lbValueListValues.AutoSize = true;
            this.lbValueListValues.Location = new System.Drawing.Point(15, 142);
            this.lbValueListValues.Name = "lbValueListValues";
            this.lbValueListValues.Size = new System.Drawing.Size(51, 17);
            this.lbValueListValues.TabIndex = 20;
            this.lbValueListValues.Text = "Values";
            this.toolTip1.SetToolTip(this.lbValueListValues, resources.GetString("lbValueListValues.ToolTip"));
            // 
            // txValueListBuffer
            // 
            this.txValueListBuffer.AcceptsReturn = true;
            this.txValueListBuffer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txValueListBuffer.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txValueListBuffer.Location = new System.Drawing.Point(18, 162);
            this.txValueListBuffer.MaxLength = 60000;
            this.txValueListBuffer.Multiline = true;
            this.txValueListBuffer.Name = "txValueListBuffer";
            this.txValueListBuffer.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txValueListBuffer.Size = new System.Drawing.Size(1016, 329);
            this.txValueListBuffer.TabIndex = 19;
            this.txValueListBuffer.TextChanged += new System.EventHandler(this.txValueListBuffer_TextChanged);
            // 
            // txValueListCode
            // 
            this.txValueListCode.Location = new System.Drawing.Point(18, 53);
            this.txValueListCode.MaxLength = 30;
            this.txValueListCode.Name = "txValueListCode";
            this.txValueListCode.Size = new System.Drawing.Size(214, 22);
            this.txValueListCode.TabIndex = 18;
            this.txValueListCode.TextChanged += new System.EventHandler(this.txValueListCode_TextChanged);
            // 
            // label11
            // 
            this.label11.AccessibleDescription = "Code";
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(15, 28);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(41, 17);
            this.label11.TabIndex = 17;
            this.label11.Text = "Code";
            this.toolTip1.SetToolTip(this.label11, "The unique code for the value\r\n\r\nIf the Type of Value is Value List or Text State" +
        " Value then code will be used as the state value code.\r\n\r\n\r\n");
            // 
            // txValueListDescription
            // 
            this.txValueListDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txValueListDescription.Location = new System.Drawing.Point(18, 102);
            this.txValueListDescription.MaxLength = 500;
            this.txValueListDescription.Name = "txValueListDescription";
            this.txValueListDescription.Size = new System.Drawing.Size(1016, 22);
            this.txValueListDescription.TabIndex = 16;
            this.txValueListDescription.TextChanged += new System.EventHandler(this.txValueListDescription_TextChanged);
            // 
            // label12
            // 
            this.label12.AccessibleDescription = "Description";
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(15, 82);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(79, 17);
            this.label12.TabIndex = 15;
            this.label12.Text = "Description";
            // 
            // lvValueLists
            // 
            this.lvValueLists.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvValueLists.Location = new System.Drawing.Point(17, 15);
            this.lvValueLists.Name = "lvValueLists";
            this.lvValueLists.Size = new System.Drawing.Size(1007, 206);
            this.lvValueLists.SmallImageList = this.imageListMain;
            this.lvValueLists.TabIndex = 34;
            this.lvValueLists.UseCompatibleStateImageBehavior = false;
            this.lvValueLists.View = System.Windows.Forms.View.Details;
            this.lvValueLists.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lvValueLists_ItemSelectionChanged);
            // 
            // tabResources
            // 
            this.tabResources.Controls.Add(this.btResouceSideSort);
            this.tabResources.Controls.Add(this.btResouceSideRefresh);
            this.tabResources.Controls.Add(this.btResouceSideMoveUp);
            this.tabResources.Controls.Add(this.btResouceSideMoveDown);
            this.tabResources.Controls.Add(this.btResouceSideDelete);
            this.tabResources.Controls.Add(this.btResouceSideNew);
            this.tabResources.Controls.Add(this.gpResourceDetails);
            this.tabResources.Controls.Add(this.lvResources);
            this.tabResources.Location = new System.Drawing.Point(4, 25);
            this.tabResources.Margin = new System.Windows.Forms.Padding(2);
            this.tabResources.Name = "tabResources";
            this.tabResources.Size = new System.Drawing.Size(1074, 766);
            this.tabResources.TabIndex = 6;
            this.tabResources.Text = "Resources";
            this.tabResources.UseVisualStyleBackColor = true;
            // 
            // btResouceSideSort
            // 
            this.btResouceSideSort.AccessibleDescription = "|DataSort";
            this.btResouceSideSort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btResouceSideSort.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btResouceSideSort.ImageList = this.imageListMain;
            this.btResouceSideSort.Location = new System.Drawing.Point(1031, 244);
            this.btResouceSideSort.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btResouceSideSort.Name = "btResouceSideSort";
            this.btResouceSideSort.Size = new System.Drawing.Size(30, 33);
            this.btResouceSideSort.TabIndex = 53;
            this.btResouceSideSort.UseVisualStyleBackColor = true;
            this.btResouceSideSort.Click += new System.EventHandler(this.btResouceSideSort_Click);
            // 
            // btResouceSideRefresh
            // 
            this.btResouceSideRefresh.AccessibleDescription = "|RefreshDisplay";
            this.btResouceSideRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btResouceSideRefresh.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btResouceSideRefresh.ImageList = this.imageListMain;
            this.btResouceSideRefresh.Location = new System.Drawing.Point(1031, 194);
            this.btResouceSideRefresh.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btResouceSideRefresh.Name = "btResouceSideRefresh";
            this.btResouceSideRefresh.Size = new System.Drawing.Size(30, 33);
            this.btResouceSideRefresh.TabIndex = 52;
            this.btResouceSideRefresh.UseVisualStyleBackColor = true;
            this.btResouceSideRefresh.Click += new System.EventHandler(this.btResouceSideRefresh_Click);
            // 
            // btResouceSideMoveUp
            // 
            this.btResouceSideMoveUp.AccessibleDescription = "|ItemMoveUp";
            this.btResouceSideMoveUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btResouceSideMoveUp.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btResouceSideMoveUp.ImageList = this.imageListMain;
            this.btResouceSideMoveUp.Location = new System.Drawing.Point(1031, 100);
            this.btResouceSideMoveUp.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btResouceSideMoveUp.Name = "btResouceSideMoveUp";
            this.btResouceSideMoveUp.Size = new System.Drawing.Size(30, 33);
            this.btResouceSideMoveUp.TabIndex = 51;
            this.btResouceSideMoveUp.UseVisualStyleBackColor = true;
            this.btResouceSideMoveUp.Click += new System.EventHandler(this.btResouceSideMoveUp_Click);
            // 
            // btResouceSideMoveDown
            // 
            this.btResouceSideMoveDown.AccessibleDescription = "|ItemMoveDown";
            this.btResouceSideMoveDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btResouceSideMoveDown.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btResouceSideMoveDown.ImageList = this.imageListMain;
            this.btResouceSideMoveDown.Location = new System.Drawing.Point(1031, 137);
            this.btResouceSideMoveDown.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btResouceSideMoveDown.Name = "btResouceSideMoveDown";
            this.btResouceSideMoveDown.Size = new System.Drawing.Size(30, 33);
            this.btResouceSideMoveDown.TabIndex = 50;
            this.btResouceSideMoveDown.UseVisualStyleBackColor = true;
            this.btResouceSideMoveDown.Click += new System.EventHandler(this.btResouceSideMoveDown_Click);
            // 
            // btResouceSideDelete
            // 
            this.btResouceSideDelete.AccessibleDescription = "|Delete";
            this.btResouceSideDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btResouceSideDelete.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btResouceSideDelete.ImageList = this.imageListMain;
            this.btResouceSideDelete.Location = new System.Drawing.Point(1031, 48);
            this.btResouceSideDelete.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btResouceSideDelete.Name = "btResouceSideDelete";
            this.btResouceSideDelete.Size = new System.Drawing.Size(30, 33);
            this.btResouceSideDelete.TabIndex = 48;
            this.btResouceSideDelete.UseVisualStyleBackColor = true;
            this.btResouceSideDelete.Click += new System.EventHandler(this.btResouceSideDelete_Click);
            // 
            // btResouceSideNew
            // 
            this.btResouceSideNew.AccessibleDescription = "|ItemNew";
            this.btResouceSideNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btResouceSideNew.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btResouceSideNew.ImageList = this.imageListMain;
            this.btResouceSideNew.Location = new System.Drawing.Point(1031, 12);
            this.btResouceSideNew.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.btResouceSideNew.Name = "btResouceSideNew";
            this.btResouceSideNew.Size = new System.Drawing.Size(30, 33);
            this.btResouceSideNew.TabIndex = 47;
            this.btResouceSideNew.UseVisualStyleBackColor = true;
            this.btResouceSideNew.Click += new System.EventHandler(this.btResouceSideNew_Click);
            // 
            // gpResourceDetails
            // 
            this.gpResourceDetails.Controls.Add(this.gpResourceImport);
            this.gpResourceDetails.Controls.Add(this.txResourceMenuTitle);
            this.gpResourceDetails.Controls.Add(this.lbResourceMenuTitle);
            this.gpResourceDetails.Controls.Add(this.cbResourceMenu);
            this.gpResourceDetails.Controls.Add(this.lbResourceMenu);
            this.gpResourceDetails.Controls.Add(this.ckResourceExecute);
            this.gpResourceDetails.Controls.Add(this.ckResourceDataModelInclude);
            this.gpResourceDetails.Controls.Add(this.btResourceLookup);
            this.gpResourceDetails.Controls.Add(this.groupBox2);
            this.gpResourceDetails.Controls.Add(this.txResourceCode);
            this.gpResourceDetails.Controls.Add(this.label19);
            this.gpResourceDetails.AccessibleDescription = "DetailsInformation";
            this.gpResourceDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpResourceDetails.BackColor = System.Drawing.Color.WhiteSmoke;
            this.gpResourceDetails.Location = new System.Drawing.Point(15, 470);
            this.gpResourceDetails.Name = "gpResourceDetails";
            this.gpResourceDetails.Size = new System.Drawing.Size(1042, 293);
            this.gpResourceDetails.TabIndex = 49;
            this.gpResourceDetails.TabStop = false;
            this.gpResourceDetails.Text = "Details";
            // 
            // gpResourceImport
            // 
            this.gpResourceImport.Controls.Add(this.btResourceImportCopy);
            this.gpResourceImport.Controls.Add(this.txResourceImport);
            this.gpResourceImport.AccessibleDescription = "LinkReferences";
            this.gpResourceImport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpResourceImport.Location = new System.Drawing.Point(323, 133);
            this.gpResourceImport.Name = "gpResourceImport";
            this.gpResourceImport.Size = new System.Drawing.Size(700, 62);
            this.gpResourceImport.TabIndex = 103;
            this.gpResourceImport.TabStop = false;
            this.gpResourceImport.Text = "Link References";
            // 
            // btResourceImportCopy
            // 
            this.btResourceImportCopy.AccessibleDescription = "DataCopy";
            this.btResourceImportCopy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btResourceImportCopy.Location = new System.Drawing.Point(619, 21);
            this.btResourceImportCopy.Name = "btResourceImportCopy";
            this.btResourceImportCopy.Size = new System.Drawing.Size(74, 29);
            this.btResourceImportCopy.TabIndex = 1;
            this.btResourceImportCopy.Text = "Copy";
            this.toolTip1.SetToolTip(this.btResourceImportCopy, resources.GetString("btResourceImportCopy.ToolTip"));
            this.btResourceImportCopy.UseVisualStyleBackColor = true;
            this.btResourceImportCopy.Click += new System.EventHandler(this.btResourceImportCopy_Click);
            // 
            // txResourceImport
            // 
            this.txResourceImport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txResourceImport.Enabled = false;
            this.txResourceImport.Location = new System.Drawing.Point(27, 26);
            this.txResourceImport.Name = "txResourceImport";
            this.txResourceImport.Size = new System.Drawing.Size(573, 22);
            this.txResourceImport.TabIndex = 0;
            this.toolTip1.SetToolTip(this.txResourceImport, "\r\n.\r\n ");
            // 
            // txResourceMenuTitle
            // 
            this.txResourceMenuTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txResourceMenuTitle.Location = new System.Drawing.Point(395, 250);
            this.txResourceMenuTitle.MaxLength = 30;
            this.txResourceMenuTitle.Name = "txResourceMenuTitle";
            this.txResourceMenuTitle.Size = new System.Drawing.Size(628, 22);
            this.txResourceMenuTitle.TabIndex = 102;
            this.txResourceMenuTitle.TextChanged += new System.EventHandler(this.txResourceMenuTitle_TextChanged);
            // 
            // lbResourceMenuTitle
            // 
            this.lbResourceMenuTitle.AccessibleDescription = "MenuTitle";
            this.lbResourceMenuTitle.AutoSize = true;
            this.lbResourceMenuTitle.Location = new System.Drawing.Point(391, 230);
            this.lbResourceMenuTitle.Name = "lbResourceMenuTitle";
            this.lbResourceMenuTitle.Size = new System.Drawing.Size(74, 17);
            this.lbResourceMenuTitle.TabIndex = 101;
            this.lbResourceMenuTitle.Text = "Menu Title";
            this.toolTip1.SetToolTip(this.lbResourceMenuTitle, resources.GetString("lbResourceMenuTitle.ToolTip"));
            // 
            // cbResourceMenu
            // 
            this.cbResourceMenu.FormattingEnabled = true;
            this.cbResourceMenu.Location = new System.Drawing.Point(20, 248);
            this.cbResourceMenu.Name = "cbResourceMenu";
            this.cbResourceMenu.Size = new System.Drawing.Size(356, 24);
            this.cbResourceMenu.TabIndex = 100;
            this.cbResourceMenu.SelectedIndexChanged += new System.EventHandler(this.cbResourceMenu_SelectedIndexChanged);
            this.cbResourceMenu.TextChanged += new System.EventHandler(this.cbResourceMenu_TextChanged);
            // 
            // lbResourceMenu
            // 
            this.lbResourceMenu.AccessibleDescription = "Menu";
            this.lbResourceMenu.AutoSize = true;
            this.lbResourceMenu.Location = new System.Drawing.Point(16, 228);
            this.lbResourceMenu.Name = "lbResourceMenu";
            this.lbResourceMenu.Size = new System.Drawing.Size(43, 17);
            this.lbResourceMenu.TabIndex = 99;
            this.lbResourceMenu.Text = "Menu";
            this.toolTip1.SetToolTip(this.lbResourceMenu, resources.GetString("lbResourceMenu.ToolTip"));
            // 
            // ckResourceExecute
            // 
            this.ckResourceExecute.AccessibleDescription = "ProcessExecute";
            this.ckResourceExecute.AutoSize = true;
            this.ckResourceExecute.Location = new System.Drawing.Point(20, 133);
            this.ckResourceExecute.Margin = new System.Windows.Forms.Padding(2);
            this.ckResourceExecute.Name = "ckResourceExecute";
            this.ckResourceExecute.Size = new System.Drawing.Size(80, 21);
            this.ckResourceExecute.TabIndex = 97;
            this.ckResourceExecute.Text = "Execute";
            this.toolTip1.SetToolTip(this.ckResourceExecute, resources.GetString("ckResourceExecute.ToolTip"));
            this.ckResourceExecute.UseVisualStyleBackColor = true;
            this.ckResourceExecute.CheckedChanged += new System.EventHandler(this.ckResourceExecute_CheckedChanged);
            // 
            // ckResourceDataModelInclude
            // 
            this.ckResourceDataModelInclude.AccessibleDescription = "DataModel";
            this.ckResourceDataModelInclude.AutoSize = true;
            this.ckResourceDataModelInclude.Location = new System.Drawing.Point(191, 133);
            this.ckResourceDataModelInclude.Margin = new System.Windows.Forms.Padding(2);
            this.ckResourceDataModelInclude.Name = "ckResourceDataModelInclude";
            this.ckResourceDataModelInclude.Size = new System.Drawing.Size(98, 21);
            this.ckResourceDataModelInclude.TabIndex = 96;
            this.ckResourceDataModelInclude.Text = "DataModel";
            this.toolTip1.SetToolTip(this.ckResourceDataModelInclude, "The resource is to be embedded in the Datamodel.\r\n\r\nFor example if you want the P" +
        "ublished report or Scheduled Task to be a part of the Datamodel \r\nor you have a" +
        " Folder with HTML content.");
            this.ckResourceDataModelInclude.UseVisualStyleBackColor = true;
            this.ckResourceDataModelInclude.CheckedChanged += new System.EventHandler(this.ckResourceDataModelInclude_CheckedChanged);
            // 
            // btResourceLookup
            // 
            this.btResourceLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btResourceLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btResourceLookup.Location = new System.Drawing.Point(840, 202);
            this.btResourceLookup.Name = "btResourceLookup";
            this.btResourceLookup.Size = new System.Drawing.Size(37, 22);
            this.btResourceLookup.TabIndex = 95;
            this.btResourceLookup.Text = "...";
            this.btResourceLookup.UseVisualStyleBackColor = true;
            this.btResourceLookup.Click += new System.EventHandler(this.btResourceLookup_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.opResourceFileOpen);
            this.groupBox2.Controls.Add(this.opResourceFolder);
            this.groupBox2.Controls.Add(this.opResourceNone);
            this.groupBox2.Controls.Add(this.opResourceScheduledTask);
            this.groupBox2.Controls.Add(this.opResourceFile);
            this.groupBox2.Controls.Add(this.opResourceReportRows);
            this.groupBox2.Controls.Add(this.opResourceDashboardPage);
            this.groupBox2.Controls.Add(this.opResourcePublisher);
            this.groupBox2.AccessibleDescription = "Type";
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Location = new System.Drawing.Point(20, 37);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(1004, 80);
            this.groupBox2.TabIndex = 21;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Type";
            // 
            // opResourceFileOpen
            // 
            this.opResourceFileOpen.AccessibleDescription = "FileOpen";
            this.opResourceFileOpen.AutoSize = true;
            this.opResourceFileOpen.Location = new System.Drawing.Point(287, 49);
            this.opResourceFileOpen.Name = "opResourceFileOpen";
            this.opResourceFileOpen.Size = new System.Drawing.Size(90, 21);
            this.opResourceFileOpen.TabIndex = 7;
            this.opResourceFileOpen.TabStop = true;
            this.opResourceFileOpen.Text = "Open File";
            this.toolTip1.SetToolTip(this.opResourceFileOpen, resources.GetString("opResourceFileOpen.ToolTip"));
            this.opResourceFileOpen.UseVisualStyleBackColor = true;
            this.opResourceFileOpen.CheckedChanged += new System.EventHandler(this.opResourceFileOpen_CheckedChanged);
            // 
            // opResourceFolder
            // 
            this.opResourceFolder.AccessibleDescription = "Folder";
            this.opResourceFolder.AutoSize = true;
            this.opResourceFolder.Location = new System.Drawing.Point(126, 49);
            this.opResourceFolder.Name = "opResourceFolder";
            this.opResourceFolder.Size = new System.Drawing.Size(69, 21);
            this.opResourceFolder.TabIndex = 6;
            this.opResourceFolder.TabStop = true;
            this.opResourceFolder.Text = "Folder";
            this.toolTip1.SetToolTip(this.opResourceFolder, resources.GetString("opResourceFolder.ToolTip"));
            this.opResourceFolder.UseVisualStyleBackColor = true;
            this.opResourceFolder.CheckedChanged += new System.EventHandler(this.opResourceFolder_CheckedChanged);
            // 
            // opResourceNone
            // 
            this.opResourceNone.AccessibleDescription = "FunctionNone";
            this.opResourceNone.AutoSize = true;
            this.opResourceNone.Location = new System.Drawing.Point(14, 22);
            this.opResourceNone.Name = "opResourceNone";
            this.opResourceNone.Size = new System.Drawing.Size(63, 21);
            this.opResourceNone.TabIndex = 5;
            this.opResourceNone.TabStop = true;
            this.opResourceNone.Text = "None";
            this.opResourceNone.UseVisualStyleBackColor = true;
            this.opResourceNone.CheckedChanged += new System.EventHandler(this.opResourceNone_CheckedChanged);
            // 
            // opResourceScheduledTask
            // 
            this.opResourceScheduledTask.AccessibleDescription = "ScheduleTask";
            this.opResourceScheduledTask.AutoSize = true;
            this.opResourceScheduledTask.Location = new System.Drawing.Point(683, 22);
            this.opResourceScheduledTask.Name = "opResourceScheduledTask";
            this.opResourceScheduledTask.Size = new System.Drawing.Size(131, 21);
            this.opResourceScheduledTask.TabIndex = 4;
            this.opResourceScheduledTask.TabStop = true;
            this.opResourceScheduledTask.Text = "Scheduled Task";
            this.toolTip1.SetToolTip(this.opResourceScheduledTask, resources.GetString("opResourceScheduledTask.ToolTip"));
            this.opResourceScheduledTask.UseVisualStyleBackColor = true;
            this.opResourceScheduledTask.CheckedChanged += new System.EventHandler(this.opResourceScheduledTask_CheckedChanged);
            // 
            // opResourceFile
            // 
            this.opResourceFile.AccessibleDescription = "File";
            this.opResourceFile.AutoSize = true;
            this.opResourceFile.Location = new System.Drawing.Point(14, 49);
            this.opResourceFile.Name = "opResourceFile";
            this.opResourceFile.Size = new System.Drawing.Size(51, 21);
            this.opResourceFile.TabIndex = 3;
            this.opResourceFile.TabStop = true;
            this.opResourceFile.Text = "File";
            this.toolTip1.SetToolTip(this.opResourceFile, resources.GetString("opResourceFile.ToolTip"));
            this.opResourceFile.UseVisualStyleBackColor = true;
            this.opResourceFile.CheckedChanged += new System.EventHandler(this.opResourceFile_CheckedChanged);
            // 
            // opResourceReportRows
            // 
            this.opResourceReportRows.AccessibleDescription = "ReportRows";
            this.opResourceReportRows.AutoSize = true;
            this.opResourceReportRows.Location = new System.Drawing.Point(483, 22);
            this.opResourceReportRows.Name = "opResourceReportRows";
            this.opResourceReportRows.Size = new System.Drawing.Size(110, 21);
            this.opResourceReportRows.TabIndex = 2;
            this.opResourceReportRows.TabStop = true;
            this.opResourceReportRows.Text = "Report Rows";
            this.toolTip1.SetToolTip(this.opResourceReportRows, "Import your own custom Reportng Rows related to this project.");
            this.opResourceReportRows.UseVisualStyleBackColor = true;
            this.opResourceReportRows.CheckedChanged += new System.EventHandler(this.opResourceReportRows_CheckedChanged);
            // 
            // opResourceDashboardPage
            // 
            this.opResourceDashboardPage.AccessibleDescription = "DashboardPage";
            this.opResourceDashboardPage.AutoSize = true;
            this.opResourceDashboardPage.Location = new System.Drawing.Point(287, 22);
            this.opResourceDashboardPage.Name = "opResourceDashboardPage";
            this.opResourceDashboardPage.Size = new System.Drawing.Size(136, 21);
            this.opResourceDashboardPage.TabIndex = 1;
            this.opResourceDashboardPage.TabStop = true;
            this.opResourceDashboardPage.Text = "Dashboard Page";
            this.toolTip1.SetToolTip(this.opResourceDashboardPage, resources.GetString("opResourceDashboardPage.ToolTip"));
            this.opResourceDashboardPage.UseVisualStyleBackColor = true;
            this.opResourceDashboardPage.CheckedChanged += new System.EventHandler(this.opResourceDashboardPage_CheckedChanged);
            // 
            // opResourcePublisher
            // 
            this.opResourcePublisher.AccessibleDescription = "Publisher";
            this.opResourcePublisher.AutoSize = true;
            this.opResourcePublisher.Location = new System.Drawing.Point(126, 22);
            this.opResourcePublisher.Name = "opResourcePublisher";
            this.opResourcePublisher.Size = new System.Drawing.Size(88, 21);
            this.opResourcePublisher.TabIndex = 0;
            this.opResourcePublisher.TabStop = true;
            this.opResourcePublisher.Text = "Publisher";
            this.toolTip1.SetToolTip(this.opResourcePublisher, resources.GetString("opResourcePublisher.ToolTip"));
            this.opResourcePublisher.UseVisualStyleBackColor = true;
            this.opResourcePublisher.CheckedChanged += new System.EventHandler(this.opResourcePublisher_CheckedChanged);
            // 
            // txResourceCode
            // 
            this.txResourceCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txResourceCode.Location = new System.Drawing.Point(19, 203);
            this.txResourceCode.MaxLength = 1000;
            this.txResourceCode.Name = "txResourceCode";
            this.txResourceCode.Size = new System.Drawing.Size(815, 22);
            this.txResourceCode.TabIndex = 18;
            this.txResourceCode.TextChanged += new System.EventHandler(this.txResourceCode_TextChanged);
            // 
            // label19
            // 
            this.label19.AccessibleDescription = "Code";
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(16, 178);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(41, 17);
            this.label19.TabIndex = 17;
            this.label19.Text = "Code";
            this.toolTip1.SetToolTip(this.label19, "The unique resouce code for the value\r\n");
            // 
            // lvResources
            // 
            this.lvResources.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvResources.Location = new System.Drawing.Point(15, 12);
            this.lvResources.Name = "lvResources";
            this.lvResources.Size = new System.Drawing.Size(1007, 441);
            this.lvResources.SmallImageList = this.imageListMain;
            this.lvResources.TabIndex = 46;
            this.lvResources.UseCompatibleStateImageBehavior = false;
            this.lvResources.View = System.Windows.Forms.View.Details;
            this.lvResources.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvResources_ColumnClick);
            this.lvResources.SelectedIndexChanged += new System.EventHandler(this.lvResources_SelectedIndexChanged);
            // 
            // tabRelationships
            // 
            this.tabRelationships.Controls.Add(this.tvRelationships);
            this.tabRelationships.Location = new System.Drawing.Point(4, 25);
            this.tabRelationships.Name = "tabRelationships";
            this.tabRelationships.Size = new System.Drawing.Size(1074, 766);
            this.tabRelationships.TabIndex = 2;
            this.tabRelationships.Text = "Relationships";
            this.tabRelationships.UseVisualStyleBackColor = true;
            // 
            // tvRelationships
            // 
            this.tvRelationships.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tvRelationships.Location = new System.Drawing.Point(5, 3);
            this.tvRelationships.Name = "tvRelationships";
            this.tvRelationships.Size = new System.Drawing.Size(1056, 717);
            this.tvRelationships.TabIndex = 0;
            this.toolTip1.SetToolTip(this.tvRelationships, "Double click item to jump to the detailed display");
            this.tvRelationships.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvRelationships_AfterSelect);
            this.tvRelationships.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvRelationships_NodeMouseDoubleClick);
            // 
            // tabLogging
            // 
            this.tabLogging.Controls.Add(this.lbLoggingErrors);
            this.tabLogging.Controls.Add(this.btLoggingShowDetails);
            this.tabLogging.Controls.Add(this.lvLogging);
            this.tabLogging.Location = new System.Drawing.Point(4, 25);
            this.tabLogging.Name = "tabLogging";
            this.tabLogging.Size = new System.Drawing.Size(1074, 766);
            this.tabLogging.TabIndex = 4;
            this.tabLogging.Text = "Logging";
            this.tabLogging.UseVisualStyleBackColor = true;
            // 
            // lbLoggingErrors
            // 
            this.lbLoggingErrors.AccessibleDescription = "Errors";
            this.lbLoggingErrors.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbLoggingErrors.AutoSize = true;
            this.lbLoggingErrors.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbLoggingErrors.ForeColor = System.Drawing.Color.Red;
            this.lbLoggingErrors.Location = new System.Drawing.Point(817, 10);
            this.lbLoggingErrors.Name = "lbLoggingErrors";
            this.lbLoggingErrors.Size = new System.Drawing.Size(61, 18);
            this.lbLoggingErrors.TabIndex = 4;
            this.lbLoggingErrors.Text = "Errors:";
            this.lbLoggingErrors.Visible = false;
            // 
            // btLoggingShowDetails
            // 
            this.btLoggingShowDetails.AccessibleDescription = "ViewShowDetailed";
            this.btLoggingShowDetails.Location = new System.Drawing.Point(17, 3);
            this.btLoggingShowDetails.Name = "btLoggingShowDetails";
            this.btLoggingShowDetails.Size = new System.Drawing.Size(163, 28);
            this.btLoggingShowDetails.TabIndex = 3;
            this.btLoggingShowDetails.Text = "Show Detailed View";
            this.toolTip1.SetToolTip(this.btLoggingShowDetails, "Jump to the selected Item");
            this.btLoggingShowDetails.UseVisualStyleBackColor = true;
            this.btLoggingShowDetails.Click += new System.EventHandler(this.btLoggingShowDetails_Click);
            // 
            // lvLogging
            // 
            this.lvLogging.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvLogging.Location = new System.Drawing.Point(17, 40);
            this.lvLogging.Name = "lvLogging";
            this.lvLogging.Size = new System.Drawing.Size(1041, 672);
            this.lvLogging.SmallImageList = this.imageListMain;
            this.lvLogging.TabIndex = 2;
            this.toolTip1.SetToolTip(this.lvLogging, "Double click on the item to jump to that object");
            this.lvLogging.UseCompatibleStateImageBehavior = false;
            this.lvLogging.View = System.Windows.Forms.View.Details;
            this.lvLogging.SelectedIndexChanged += new System.EventHandler(this.lvLogging_SelectedIndexChanged);
            this.lvLogging.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lvLogging_MouseDoubleClick);
            // 
            // btHelp
            // 
            this.btHelp.AccessibleDescription = "ButtonHelp";
            this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btHelp.Location = new System.Drawing.Point(7, 795);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(107, 33);
            this.btHelp.TabIndex = 27;
            this.btHelp.Text = "&Help";
            this.btHelp.UseVisualStyleBackColor = true;
            this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
            // 
            // btSave
            // 
            this.btSave.AccessibleDescription = "Save";
            this.btSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btSave.Location = new System.Drawing.Point(437, 795);
            this.btSave.Name = "btSave";
            this.btSave.Size = new System.Drawing.Size(137, 33);
            this.btSave.TabIndex = 26;
            this.btSave.Text = "&Save";
            this.btSave.UseVisualStyleBackColor = true;
            this.btSave.Click += new System.EventHandler(this.btSave_Click);
            // 
            // btClose
            // 
            this.btClose.AccessibleDescription = "ButtonClose";
            this.btClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btClose.Location = new System.Drawing.Point(977, 795);
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size(107, 33);
            this.btClose.TabIndex = 25;
            this.btClose.Text = "&Close";
            this.btClose.UseVisualStyleBackColor = true;
            this.btClose.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 25000;
            this.toolTip1.InitialDelay = 300;
            this.toolTip1.IsBalloon = true;
            this.toolTip1.ReshowDelay = 100;
            // 
            // btOpen
            // 
            this.btOpen.AccessibleDescription = "ItemOpen";
            this.btOpen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btOpen.Location = new System.Drawing.Point(290, 795);
            this.btOpen.Name = "btOpen";
            this.btOpen.Size = new System.Drawing.Size(138, 33);
            this.btOpen.TabIndex = 28;
            this.btOpen.Text = "&Open";
            this.toolTip1.SetToolTip(this.btOpen, "Load a Foundry file project from the file system.\r\nYou can also find various Fou" +
        "ndry example projects online on \r\nthe Jalranex Resources web site");
            this.btOpen.UseVisualStyleBackColor = true;
            this.btOpen.Click += new System.EventHandler(this.btOpen_Click);
            // 
            // btTemplates
            // 
            this.btTemplates.AccessibleDescription = "Templates";
            this.btTemplates.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btTemplates.Location = new System.Drawing.Point(122, 795);
            this.btTemplates.Name = "btTemplates";
            this.btTemplates.Size = new System.Drawing.Size(162, 33);
            this.btTemplates.TabIndex = 30;
            this.btTemplates.Text = "&Templates";
            this.toolTip1.SetToolTip(this.btTemplates, "Create a new Foundry Project based on an existing Template");
            this.btTemplates.UseVisualStyleBackColor = true;
            this.btTemplates.Click += new System.EventHandler(this.btTemplates_Click);
            // 
            // btProductExcute
            // 
            this.btProductExcute.AccessibleDescription = "ProcessExecute";
            this.btProductExcute.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btProductExcute.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.btProductExcute.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btProductExcute.Location = new System.Drawing.Point(822, 795);
            this.btProductExcute.Name = "btProductExcute";
            this.btProductExcute.Size = new System.Drawing.Size(127, 33);
            this.btProductExcute.TabIndex = 26;
            this.btProductExcute.Text = "&Execute";
            this.btProductExcute.UseVisualStyleBackColor = false;
            this.btProductExcute.Click += new System.EventHandler(this.btProductExcute_Click);
            // 
            // btProductValidate
            // 
            this.btProductValidate.AccessibleDescription = "DataValidate";
            this.btProductValidate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btProductValidate.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btProductValidate.Location = new System.Drawing.Point(687, 795);
            this.btProductValidate.Name = "btProductValidate";
            this.btProductValidate.Size = new System.Drawing.Size(127, 33);
            this.btProductValidate.TabIndex = 29;
            this.btProductValidate.Text = "&Validate";
            this.btProductValidate.UseVisualStyleBackColor = true;
            this.btProductValidate.Click += new System.EventHandler(this.btProductValidate_Click);
            // 
            // folderBrowserDialog
            // 
            this.folderBrowserDialog.RootFolder = System.Environment.SpecialFolder.Personal;
            // 
            // ckProductReportInfo
            // 
            this.ckProductReportInfo.AccessibleDescription = "Information";
            this.ckProductReportInfo.AutoSize = true;
            this.ckProductReportInfo.Location = new System.Drawing.Point(325, 228);
            this.ckProductReportInfo.Name = "ckProductReportInfo";
            this.ckProductReportInfo.Size = new System.Drawing.Size(100, 21);
            this.ckProductReportInfo.TabIndex = 118;
            this.ckProductReportInfo.Text = "Information";
            this.toolTip1.SetToolTip(this.ckProductReportInfo, "Include information meta about the Filters used as an Excel Sheet \r\nor Summary Pa" +
        "ge for PDF when downloading the report.");
            this.ckProductReportInfo.UseVisualStyleBackColor = true;
            // 
            // Foundry
            // 
            this.AccessibleDescription = "Foundry";
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1087, 830);
            this.Controls.Add(this.btTemplates);
            this.Controls.Add(this.btProductValidate);
            this.Controls.Add(this.btProductExcute);
            this.Controls.Add(this.btOpen);
            this.Controls.Add(this.btHelp);
            this.Controls.Add(this.btSave);
            this.Controls.Add(this.btClose);
            this.Controls.Add(this.tcMain);
            this.Name = "Foundry";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Foundry";
            this.Load += new System.EventHandler(this.Foundry_Load);
            this.Shown += new System.EventHandler(this.Foundry_Shown);
            this.tcMain.ResumeLayout(false);
            this.tabProduct.ResumeLayout(false);
            this.gpProductOptions.ResumeLayout(false);
            this.gpProductOptions.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.gpProductSecurity.ResumeLayout(false);
            this.gpProductSecurity.PerformLayout();
            this.gpBranding.ResumeLayout(false);
            this.gpBranding.PerformLayout();
            this.gpProductTheme.ResumeLayout(false);
            this.gpProductTheme.PerformLayout();
            this.gpProductImage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pcProductImage)).EndInit();
            this.gpProductIcon.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pcProductIcon)).EndInit();
            this.gpVersion.ResumeLayout(false);
            this.gpVersion.PerformLayout();
            this.gpProductDetails.ResumeLayout(false);
            this.gpProductDetails.PerformLayout();
            this.tabTables.ResumeLayout(false);
            this.gpTableDetails.ResumeLayout(false);
            this.gpTableDetails.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.gpTableDesignCustomize.ResumeLayout(false);
            this.gpTableDesignCustomize.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.gpTableDesignBasedOnQuery.ResumeLayout(false);
            this.gpTableDesignBasedOnQuery.PerformLayout();
            this.tabFields.ResumeLayout(false);
            this.tabFields.PerformLayout();
            this.gpFieldDetails.ResumeLayout(false);
            this.gpFieldDetails.PerformLayout();
            this.gpFieldValidation.ResumeLayout(false);
            this.gpFieldValidation.PerformLayout();
            this.gpFieldFilter.ResumeLayout(false);
            this.gpFieldFilter.PerformLayout();
            this.gpJoin.ResumeLayout(false);
            this.gpJoin.PerformLayout();
            this.gpFieldJoinAdditional.ResumeLayout(false);
            this.gpFieldJoinAdditional.PerformLayout();
            this.tabValueLists.ResumeLayout(false);
            this.gpValueListDetails.ResumeLayout(false);
            this.gpValueListDetails.PerformLayout();
            this.gpValueListType.ResumeLayout(false);
            this.gpValueListType.PerformLayout();
            this.tabResources.ResumeLayout(false);
            this.gpResourceDetails.ResumeLayout(false);
            this.gpResourceDetails.PerformLayout();
            this.gpResourceImport.ResumeLayout(false);
            this.gpResourceImport.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.tabRelationships.ResumeLayout(false);
            this.tabLogging.ResumeLayout(false);
            this.tabLogging.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
