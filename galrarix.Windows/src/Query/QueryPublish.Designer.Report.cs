namespace galrarix.Windows.Query
{
    public partial class QueryPublish : System.Windows.Forms.Form
    {
        private void InitializeComponentPart2()
        {
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(QueryPublish));
            this.gpOther.Controls.Add(this.txEmail);
            this.gpOther.Controls.Add(this.txAuthor);
            this.gpOther.Controls.Add(this.txLink);
            this.gpOther.Controls.Add(this.lbLink);
            this.gpOther.Controls.Add(this.lbEmail);
            this.gpOther.Controls.Add(this.lbAuthor);
            this.gpOther.Location = new System.Drawing.Point(13, 454);
            this.gpOther.Name = "gpOther";
            this.gpOther.Size = new System.Drawing.Size(945, 132);
            this.gpOther.TabIndex = 23;
            this.gpOther.TabStop = false;
            this.gpOther.Text = "Properties";
            // 
            // txMetaOther
            // 
            this.txMetaOther.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.txMetaOther.Location = new System.Drawing.Point(628, 90);
            this.txMetaOther.MaxLength = 100;
            this.txMetaOther.Name = "txMetaOther";
            this.txMetaOther.Size = new System.Drawing.Size(306, 23);
            this.txMetaOther.TabIndex = 19;
            // 
            // lbOther
            // 
            this.lbOther.AccessibleDescription = "Other";
            this.lbOther.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.lbOther.AutoSize = true;
            this.lbOther.Location = new System.Drawing.Point(625, 70);
            this.lbOther.Name = "lbOther";
            this.lbOther.Size = new System.Drawing.Size(44, 17);
            this.lbOther.TabIndex = 20;
            this.lbOther.Text = "Other";
            // 
            // txMetaRef
            // 
            this.txMetaRef.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.txMetaRef.Location = new System.Drawing.Point(628, 42);
            this.txMetaRef.MaxLength = 100;
            this.txMetaRef.Name = "txMetaRef";
            this.txMetaRef.Size = new System.Drawing.Size(306, 23);
            this.txMetaRef.TabIndex = 17;
            // 
            // lbMetaRef
            // 
            this.lbMetaRef.AccessibleDescription = "DataReference";
            this.lbMetaRef.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.lbMetaRef.AutoSize = true;
            this.lbMetaRef.Location = new System.Drawing.Point(625, 22);
            this.lbMetaRef.Name = "lbMetaRef";
            this.lbMetaRef.Size = new System.Drawing.Size(74, 17);
            this.lbMetaRef.TabIndex = 18;
            this.lbMetaRef.Text = "Reference";
            // 
            // txEmail
            // 
            this.txEmail.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txEmail.Location = new System.Drawing.Point(287, 42);
            this.txEmail.MaxLength = 200;
            this.txEmail.Name = "txEmail";
            this.txEmail.Size = new System.Drawing.Size(321, 23);
            this.txEmail.TabIndex = 12;
            // 
            // txAuthor
            // 
            this.txAuthor.Location = new System.Drawing.Point(18, 42);
            this.txAuthor.MaxLength = 100;
            this.txAuthor.Name = "txAuthor";
            this.txAuthor.Size = new System.Drawing.Size(242, 23);
            this.txAuthor.TabIndex = 11;
            // 
            // txLink
            // 
            this.txLink.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txLink.Location = new System.Drawing.Point(18, 90);
            this.txLink.MaxLength = 10000;
            this.txLink.Name = "txLink";
            this.txLink.Size = new System.Drawing.Size(590, 23);
            this.txLink.TabIndex = 14;
            // 
            // lbLink
            // 
            this.lbLink.AccessibleDescription = "Link";
            this.lbLink.AutoSize = true;
            this.lbLink.Location = new System.Drawing.Point(18, 70);
            this.lbLink.Name = "lbLink";
            this.lbLink.Size = new System.Drawing.Size(34, 17);
            this.lbLink.TabIndex = 16;
            this.lbLink.Text = "Link";
            // 
            // lbEmail
            // 
            this.lbEmail.AccessibleDescription = "Email";
            this.lbEmail.AutoSize = true;
            this.lbEmail.Location = new System.Drawing.Point(283, 22);
            this.lbEmail.Name = "lbEmail";
            this.lbEmail.Size = new System.Drawing.Size(42, 17);
            this.lbEmail.TabIndex = 15;
            this.lbEmail.Text = "Email";
            // 
            // lbAuthor
            // 
            this.lbAuthor.AccessibleDescription = "Author";
            this.lbAuthor.AutoSize = true;
            this.lbAuthor.Location = new System.Drawing.Point(18, 22);
            this.lbAuthor.Name = "lbAuthor";
            this.lbAuthor.Size = new System.Drawing.Size(50, 17);
            this.lbAuthor.TabIndex = 13;
            this.lbAuthor.Text = "Author";
            // 
            // gpDetails
            // 
            this.gpDetails.AccessibleDescription = "DetailsInformation";
            this.gpDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpDetails.Controls.Add(this.txCategory);
            this.gpDetails.Controls.Add(this.lbCategory);
            this.gpDetails.Controls.Add(this.cbGroup);
            this.gpDetails.Controls.Add(this.cmtDescFormatReset);
            this.gpDetails.Controls.Add(this.cmtTitleFormatReset);
            this.gpDetails.Controls.Add(this.cmtDescFormat);
            this.gpDetails.Controls.Add(this.pcReportDefault2);
            this.gpDetails.Controls.Add(this.cmtTitleFormat);
            this.gpDetails.Controls.Add(this.cbTitleAlign);
            this.gpDetails.Controls.Add(this.lbTitleAlignment);
            this.gpDetails.Controls.Add(this.btTitleReportReference);
            this.gpDetails.Controls.Add(this.txTitleReport);
            this.gpDetails.Controls.Add(this.lbTitleReport);
            this.gpDetails.Controls.Add(this.txTitle);
            this.gpDetails.Controls.Add(this.lbGroup);
            this.gpDetails.Controls.Add(this.btDescriptionReferenceLookup);
            this.gpDetails.Controls.Add(this.lbTitle);
            this.gpDetails.Controls.Add(this.txDescription);
            this.gpDetails.Controls.Add(this.label1);
            this.gpDetails.Controls.Add(this.txCode);
            this.gpDetails.Controls.Add(this.lbCode);
            this.gpDetails.Location = new System.Drawing.Point(7, 27);
            this.gpDetails.Name = "gpDetails";
            this.gpDetails.Size = new System.Drawing.Size(954, 420);
            this.gpDetails.TabIndex = 22;
            this.gpDetails.TabStop = false;
            this.gpDetails.Text = "Details";
            // 
            // txCategory
            // 
            this.txCategory.AccessibleDescription = "";
            this.txCategory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txCategory.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txCategory.Location = new System.Drawing.Point(533, 43);
            this.txCategory.MaxLength = 100;
            this.txCategory.Name = "txCategory";
            this.txCategory.Size = new System.Drawing.Size(304, 23);
            this.txCategory.TabIndex = 80;
            // 
            // lbCategory
            // 
            this.lbCategory.AccessibleDescription = "Category";
            this.lbCategory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbCategory.AutoSize = true;
            this.lbCategory.Location = new System.Drawing.Point(535, 22);
            this.lbCategory.Name = "lbCategory";
            this.lbCategory.Size = new System.Drawing.Size(65, 17);
            this.lbCategory.TabIndex = 79;
            this.lbCategory.Text = "Category";
            // 
            // cbGroup
            // 
            this.cbGroup.AccessibleDescription = "|GroupCategorizeReportsHint";
            this.cbGroup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbGroup.FormattingEnabled = true;
            this.cbGroup.Location = new System.Drawing.Point(293, 42);
            this.cbGroup.MaxLength = 20;
            this.cbGroup.Name = "cbGroup";
            this.cbGroup.Size = new System.Drawing.Size(234, 25);
            this.cbGroup.TabIndex = 24;
            this.toolTip1.SetToolTip(this.cbGroup, "Group is helpful to categorize Reports\r\n");
            this.cbGroup.TextChanged += new System.EventHandler(this.cbGroup_TextChanged);
            this.cbGroup.Leave += new System.EventHandler(this.cbGroup_Leave);
            // 
            // cmtDescFormatReset
            // 
            this.cmtDescFormatReset.AccessibleDescription = "Reset";
            this.cmtDescFormatReset.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.cmtDescFormatReset.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmtDescFormatReset.Location = new System.Drawing.Point(732, 217);
            this.cmtDescFormatReset.Name = "cmtDescFormatReset";
            this.cmtDescFormatReset.Size = new System.Drawing.Size(82, 27);
            this.cmtDescFormatReset.TabIndex = 78;
            this.cmtDescFormatReset.Text = "Reset";
            this.cmtDescFormatReset.UseVisualStyleBackColor = true;
            this.cmtDescFormatReset.Click += new System.EventHandler(this.cmtDescFormatReset_Click);
            // 
            // cmtTitleFormatReset
            // 
            this.cmtTitleFormatReset.AccessibleDescription = "Reset";
            this.cmtTitleFormatReset.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.cmtTitleFormatReset.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmtTitleFormatReset.Location = new System.Drawing.Point(732, 146);
            this.cmtTitleFormatReset.Name = "cmtTitleFormatReset";
            this.cmtTitleFormatReset.Size = new System.Drawing.Size(82, 27);
            this.cmtTitleFormatReset.TabIndex = 77;
            this.cmtTitleFormatReset.Text = "Reset";
            this.cmtTitleFormatReset.UseVisualStyleBackColor = true;
            this.cmtTitleFormatReset.Click += new System.EventHandler(this.cmtTitleFormatReset_Click);
            // 
            // cmtDescFormat
            // 
            this.cmtDescFormat.AccessibleDescription = "Font";
            this.cmtDescFormat.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.cmtDescFormat.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmtDescFormat.Location = new System.Drawing.Point(821, 217);
            this.cmtDescFormat.Name = "cmtDescFormat";
            this.cmtDescFormat.Size = new System.Drawing.Size(78, 27);
            this.cmtDescFormat.TabIndex = 76;
            this.cmtDescFormat.Text = "Font";
            this.cmtDescFormat.UseVisualStyleBackColor = true;
            this.cmtDescFormat.Click += new System.EventHandler(this.cmtDescFormat_Click);
            // 
            // pcReportDefault2
            // 
            this.pcReportDefault2.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.pcReportDefault2.Location = new System.Drawing.Point(856, 30);
            this.pcReportDefault2.Name = "pcReportDefault2";
            this.pcReportDefault2.Size = new System.Drawing.Size(47, 38);
            this.pcReportDefault2.TabIndex = 75;
            this.pcReportDefault2.TabStop = false;
            // 
            // cmtTitleFormat
            // 
            this.cmtTitleFormat.AccessibleDescription = "Font";
            this.cmtTitleFormat.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.cmtTitleFormat.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cmtTitleFormat.Location = new System.Drawing.Point(821, 146);
            this.cmtTitleFormat.Name = "cmtTitleFormat";
            this.cmtTitleFormat.Size = new System.Drawing.Size(82, 27);
            this.cmtTitleFormat.TabIndex = 70;
            this.cmtTitleFormat.Text = "Font";
            this.cmtTitleFormat.UseVisualStyleBackColor = true;
            this.cmtTitleFormat.Click += new System.EventHandler(this.cmtTitleFormat_Click);
            // 
            // cbTitleAlign
            // 
            this.cbTitleAlign.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.cbTitleAlign.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTitleAlign.FormattingEnabled = true;
            this.cbTitleAlign.Location = new System.Drawing.Point(606, 149);
            this.cbTitleAlign.Name = "cbTitleAlign";
            this.cbTitleAlign.Size = new System.Drawing.Size(104, 25);
            this.cbTitleAlign.TabIndex = 72;
            // 
            // lbTitleAlignment
            // 
            this.lbTitleAlignment.AccessibleDescription = "Alignment";
            this.lbTitleAlignment.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.lbTitleAlignment.AutoSize = true;
            this.lbTitleAlignment.Location = new System.Drawing.Point(530, 151);
            this.lbTitleAlignment.Name = "lbTitleAlignment";
            this.lbTitleAlignment.Size = new System.Drawing.Size(70, 17);
            this.lbTitleAlignment.TabIndex = 71;
            this.lbTitleAlignment.Text = "Alignment";
            this.lbTitleAlignment.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btTitleReportReference
            // 
            this.btTitleReportReference.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.btTitleReportReference.Location = new System.Drawing.Point(909, 177);
            this.btTitleReportReference.Name = "btTitleReportReference";
            this.btTitleReportReference.Size = new System.Drawing.Size(32, 27);
            this.btTitleReportReference.TabIndex = 40;
            this.btTitleReportReference.Text = "...";
            this.btTitleReportReference.UseVisualStyleBackColor = true;
            this.btTitleReportReference.Click += new System.EventHandler(this.btTitleReportReference_Click);
            // 
            // txTitleReport
            // 
            this.txTitleReport.AccessibleDescription = "|TilePublisherReportHint";
            this.txTitleReport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txTitleReport.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txTitleReport.Location = new System.Drawing.Point(22, 177);
            this.txTitleReport.MaxLength = 500;
            this.txTitleReport.Name = "txTitleReport";
            this.txTitleReport.Size = new System.Drawing.Size(881, 23);
            this.txTitleReport.TabIndex = 38;
            this.toolTip1.SetToolTip(this.txTitleReport, "The Report Title will default to the Title if left blank.\r\nIt is possible to embe" +
        "d HTML in the Title and also references");
            // 
            // lbTitleReport
            // 
            this.lbTitleReport.AccessibleDescription = "ReportTitle";
            this.lbTitleReport.AutoSize = true;
            this.lbTitleReport.Location = new System.Drawing.Point(22, 157);
            this.lbTitleReport.Name = "lbTitleReport";
            this.lbTitleReport.Size = new System.Drawing.Size(82, 17);
            this.lbTitleReport.TabIndex = 39;
            this.lbTitleReport.Text = "Report Title";
            // 
            // txTitle
            // 
            this.txTitle.AccessibleDescription = "|TitlePublisherHint";
            this.txTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txTitle.Location = new System.Drawing.Point(22, 95);
            this.txTitle.MaxLength = 200;
            this.txTitle.Name = "txTitle";
            this.txTitle.Size = new System.Drawing.Size(885, 23);
            this.txTitle.TabIndex = 2;
            this.toolTip1.SetToolTip(this.txTitle, "The Title appears in the Published Listing");
            // 
            // lbGroup
            // 
            this.lbGroup.AccessibleDescription = "Group";
            this.lbGroup.AutoSize = true;
            this.lbGroup.Location = new System.Drawing.Point(290, 22);
            this.lbGroup.Name = "lbGroup";
            this.lbGroup.Size = new System.Drawing.Size(48, 17);
            this.lbGroup.TabIndex = 23;
            this.lbGroup.Text = "Group";
            // 
            // btDescriptionReferenceLookup
            // 
            this.btDescriptionReferenceLookup.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.btDescriptionReferenceLookup.Location = new System.Drawing.Point(909, 247);
            this.btDescriptionReferenceLookup.Name = "btDescriptionReferenceLookup";
            this.btDescriptionReferenceLookup.Size = new System.Drawing.Size(32, 25);
            this.btDescriptionReferenceLookup.TabIndex = 37;
            this.btDescriptionReferenceLookup.Text = "...";
            this.btDescriptionReferenceLookup.UseVisualStyleBackColor = true;
            this.btDescriptionReferenceLookup.Click += new System.EventHandler(this.btDescriptionReferenceLookup_Click);
            // 
            // lbTitle
            // 
            this.lbTitle.AccessibleDescription = "Title";
            this.lbTitle.AutoSize = true;
            this.lbTitle.Location = new System.Drawing.Point(22, 75);
            this.lbTitle.Name = "lbTitle";
            this.lbTitle.Size = new System.Drawing.Size(35, 17);
            this.lbTitle.TabIndex = 4;
            this.lbTitle.Text = "Title";
            // 
            // txDescription
            // 
            this.txDescription.AccessibleDescription = "|PublisherDescriptionHint";
            this.txDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txDescription.Location = new System.Drawing.Point(22, 247);
            this.txDescription.MaxLength = 20000;
            this.txDescription.Multiline = true;
            this.txDescription.Name = "txDescription";
            this.txDescription.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txDescription.Size = new System.Drawing.Size(878, 159);
            this.txDescription.TabIndex = 3;
            this.toolTip1.SetToolTip(this.txDescription, "The description appears when the Report is dispayed.\r\nDescriptions can also includ" +
        "e embeded HTML and References");
            // 
            // label1
            // 
            this.label1.AccessibleDescription = "Description";
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(22, 227);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(79, 17);
            this.label1.TabIndex = 2;
            this.label1.Text = "Description";
            // 
            // txCode
            // 
            this.txCode.AccessibleDescription = "|CodeSpecialCharCannotBeUsedHint";
            this.txCode.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txCode.Location = new System.Drawing.Point(22, 42);
            this.txCode.MaxLength = 30;
            this.txCode.Name = "txCode";
            this.txCode.Size = new System.Drawing.Size(265, 23);
            this.txCode.TabIndex = 1;
            this.toolTip1.SetToolTip(this.txCode, "Special characters can not be used");
            this.txCode.TextChanged += new System.EventHandler(this.txCode_TextChanged);
            this.txCode.Leave += new System.EventHandler(this.txCode_Leave);
            // 
            // lbCode
            // 
            this.lbCode.AccessibleDescription = "Code";
            this.lbCode.AutoSize = true;
            this.lbCode.Location = new System.Drawing.Point(22, 22);
            this.lbCode.Name = "lbCode";
            this.lbCode.Size = new System.Drawing.Size(41, 17);
            this.lbCode.TabIndex = 0;
            this.lbCode.Text = "Code";
            // 
            // tabReport
            // 
            this.tabReport.AccessibleDescription = "Options";
            this.tabReport.Controls.Add(this.groupBox1);
            this.tabReport.Controls.Add(this.grCustomHeaderFooter);
            this.tabReport.Controls.Add(this.grReportOptions);
            this.tabReport.Controls.Add(this.gpLayout);
            this.tabReport.Controls.Add(this.grReportPrompts);
            this.tabReport.Controls.Add(this.grCustomHtmlWrapper);
            this.tabReport.Controls.Add(this.cbReportDefaultType);
            this.tabReport.Controls.Add(this.btDefaultSaveAsFileName);
            this.tabReport.Controls.Add(this.lbReportType);
            this.tabReport.Controls.Add(this.txDefaultSaveAsFileName);
            this.tabReport.Controls.Add(this.lbDefaultSaveAsFileName);
            this.tabReport.Controls.Add(this.ckReportEnabled);
            this.tabReport.Controls.Add(this.pcReportDefault1);
            this.tabReport.Location = new System.Drawing.Point(4, 26);
            this.tabReport.Name = "tabReport";
            this.tabReport.Size = new System.Drawing.Size(964, 685);
            this.tabReport.TabIndex = 4;
            this.tabReport.Text = "Options";
            this.tabReport.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.AccessibleDescription = "Resources";
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.groupBox1.Controls.Add(this.btResourcesEdit);
            this.groupBox1.Location = new System.Drawing.Point(660, 318);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(279, 66);
            this.groupBox1.TabIndex = 75;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Resources";
            this.toolTip1.SetToolTip(this.groupBox1, resources.GetString("groupBox1.ToolTip"));
            // 
            // btResourcesEdit
            // 
            this.btResourcesEdit.AccessibleDescription = "Edit";
            this.btResourcesEdit.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.btResourcesEdit.Location = new System.Drawing.Point(170, 22);
            this.btResourcesEdit.Name = "btResourcesEdit";
            this.btResourcesEdit.Size = new System.Drawing.Size(93, 28);
            this.btResourcesEdit.TabIndex = 1;
            this.btResourcesEdit.Text = "Edit";
            this.btResourcesEdit.UseVisualStyleBackColor = true;
            this.btResourcesEdit.Click += new System.EventHandler(this.btResourcesEdit_Click);
            // 
            // grCustomHeaderFooter
            // 
            this.grCustomHeaderFooter.AccessibleDescription = "StylesCustom";
            this.grCustomHeaderFooter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grCustomHeaderFooter.Controls.Add(this.ckCustomFontsExcludeData);
            this.grCustomHeaderFooter.Controls.Add(this.cbCustomFont);
            this.grCustomHeaderFooter.Controls.Add(this.ckCustomFonts);
            this.grCustomHeaderFooter.Controls.Add(this.ckCustomTheme);
            this.grCustomHeaderFooter.Controls.Add(this.btCustomThemeEdit);
            this.grCustomHeaderFooter.Controls.Add(this.btCustomHTMLColour);
            this.grCustomHeaderFooter.Controls.Add(this.ckCustomHtmlColours);
            this.grCustomHeaderFooter.Controls.Add(this.btCustomHTMLFooter);
            this.grCustomHeaderFooter.Controls.Add(this.btCustomHTMLHeader);
            this.grCustomHeaderFooter.Controls.Add(this.btCustomHTMLStyle);
            this.grCustomHeaderFooter.Controls.Add(this.ckCustomHtmlFooter);
            this.grCustomHeaderFooter.Controls.Add(this.ckCustomHtmlHeader);
            this.grCustomHeaderFooter.Controls.Add(this.ckCustomHtmlCssStyle);
            this.grCustomHeaderFooter.Location = new System.Drawing.Point(22, 391);
            this.grCustomHeaderFooter.Name = "grCustomHeaderFooter";
            this.grCustomHeaderFooter.Size = new System.Drawing.Size(917, 92);
            this.grCustomHeaderFooter.TabIndex = 73;
            this.grCustomHeaderFooter.TabStop = false;
            this.grCustomHeaderFooter.Text = "Custom Styles";
            // 
            // ckCustomFontsExcludeData
            // 
            this.ckCustomFontsExcludeData.AccessibleDescription = "DataExclude";
            this.ckCustomFontsExcludeData.AutoSize = true;
            this.ckCustomFontsExcludeData.Location = new System.Drawing.Point(623, 28);
            this.ckCustomFontsExcludeData.Name = "ckCustomFontsExcludeData";
            this.ckCustomFontsExcludeData.Size = new System.Drawing.Size(113, 21);
            this.ckCustomFontsExcludeData.TabIndex = 31;
            this.ckCustomFontsExcludeData.Text = "Exclude Data";
            this.toolTip1.SetToolTip(this.ckCustomFontsExcludeData, "Do not apply the custom Font to report data in tables but rather use the default" +
        " Font.");
            this.ckCustomFontsExcludeData.UseVisualStyleBackColor = true;
            this.ckCustomFontsExcludeData.Visible = false;
            // 
            // cbCustomFont
            // 
            this.cbCustomFont.BackColor = System.Drawing.SystemColors.Window;
            this.cbCustomFont.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCustomFont.FormattingEnabled = true;
            this.cbCustomFont.Items.AddRange(new object[] {
            "Arial",
            "Sans-Serif",
            "Serif",
            "System-ui",
            "Helvetica",
            "Calibri",
            "Clean",
            "Verdana",
            "Georgia",
            "Tahoma",
            "Arial Black",
            "Times New Roman",
            "Times",
            "Courier New",
            "Courier",
            "Monospace",
            "Impact",
            "Comic Sans MS",
            "Cursive",
            "Fantasy",
            "Montserrat",
            "Noto Sans JP",
            "Noto Serif JP",
            "Lora",
            "Concert One",
            "Kosugi Maru",
            "Oswald",
            "Roboto",
            "Slabo",
            "Phetsarath"});
            this.cbCustomFont.Location = new System.Drawing.Point(527, 55);
            this.cbCustomFont.Name = "cbCustomFont";
            this.cbCustomFont.Size = new System.Drawing.Size(212, 25);
            this.cbCustomFont.TabIndex = 30;
            // 
            // ckCustomFonts
            // 
            this.ckCustomFonts.AccessibleDescription = "Font";
            this.ckCustomFonts.AutoSize = true;
            this.ckCustomFonts.Location = new System.Drawing.Point(527, 28);
            this.ckCustomFonts.Name = "ckCustomFonts";
            this.ckCustomFonts.Size = new System.Drawing.Size(58, 21);
            this.ckCustomFonts.TabIndex = 29;
            this.ckCustomFonts.Text = "Font";
            this.toolTip1.SetToolTip(this.ckCustomFonts, "Use the selected Font as the default");
            this.ckCustomFonts.UseVisualStyleBackColor = true;
            this.ckCustomFonts.CheckedChanged += new System.EventHandler(this.ckCustomFonts_CheckedChanged);
            // 
            // ckCustomTheme
            // 
            this.ckCustomTheme.AccessibleDescription = "ReportAppearanceTheme";
            this.ckCustomTheme.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.ckCustomTheme.AutoSize = true;
            this.ckCustomTheme.Location = new System.Drawing.Point(808, 28);
            this.ckCustomTheme.Name = "ckCustomTheme";
            this.ckCustomTheme.Size = new System.Drawing.Size(74, 21);
            this.ckCustomTheme.TabIndex = 28;
            this.ckCustomTheme.Text = "Theme";
            this.ckCustomTheme.UseVisualStyleBackColor = true;
            this.ckCustomTheme.CheckedChanged += new System.EventHandler(this.ckCustomTheme_CheckedChanged);
            // 
            // btCustomThemeEdit
            // 
            this.btCustomThemeEdit.AccessibleDescription = "Edit";
            this.btCustomThemeEdit.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
            this.btCustomThemeEdit.Location = new System.Drawing.Point(808, 55);
            this.btCustomThemeEdit.Name = "btCustomThemeEdit";
            this.btCustomThemeEdit.Size = new System.Drawing.Size(93, 28);
            this.btCustomThemeEdit.TabIndex = 27;
            this.btCustomThemeEdit.Text = "Edit";
            this.btCustomThemeEdit.UseVisualStyleBackColor = true;
            this.btCustomThemeEdit.Click += new System.EventHandler(this.btCustomThemeEdit_Click);
            // 
            // btCustomHTMLColour
            // 
            this.btCustomHTMLColour.AccessibleDescription = "Edit";
            this.btCustomHTMLColour.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            this.btCustomHTMLColour.Location = new System.Drawing.Point(408, 55);
            this.btCustomHTMLColour.Name = "btCustomHTMLColour";
            this.btCustomHTMLColour.Size = new System.Drawing.Size(93, 28);
            this.btCustomHTMLColour.TabIndex = 8;
            this.btCustomHTMLColour.Text = "Edit";
            this.btCustomHTMLColour.UseVisualStyleBackColor = true;
            this.btCustomHTMLColour.Click += new System.EventHandler(this.btCustomHTMLColour_Click);
            // 
            // ckCustomHtmlColours
            // 
            this.ckCustomHtmlColours.AccessibleDescription = "Colours|ColourEnableHint";
            this.ckCustomHtmlColours.AutoSize = true;
            this.ckCustomHtmlColours.Location = new System.Drawing.Point(408, 28);
            this.ckCustomHtmlColours.Name = "ckCustomHtmlColours";
            this.ckCustomHtmlColours.Size = new System.Drawing.Size(70, 21);
            this.ckCustomHtmlColours.TabIndex = 7;
            this.ckCustomHtmlColours.Text = "Colors";
            this.toolTip1.SetToolTip(this.ckCustomHtmlColours, "Define your own colors to be used in the Report");
            this.ckCustomHtmlColours.UseVisualStyleBackColor = true;
            this.ckCustomHtmlColours.CheckedChanged += new System.EventHandler(this.ckCustomHtmlColours_CheckedChanged);
            // 
            // btCustomHTMLFooter
            // 
            this.btCustomHTMLFooter.AccessibleDescription = "Edit";
            this.btCustomHTMLFooter.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            this.btCustomHTMLFooter.Location = new System.Drawing.Point(285, 55);
            this.btCustomHTMLFooter.Name = "btCustomHTMLFooter";
            this.btCustomHTMLFooter.Size = new System.Drawing.Size(93, 28);
            this.btCustomHTMLFooter.TabIndex = 6;
            this.btCustomHTMLFooter.Text = "Edit";
            this.btCustomHTMLFooter.UseVisualStyleBackColor = true;
            this.btCustomHTMLFooter.Click += new System.EventHandler(this.btCustomHTMLFooter_Click);
            // 
            // btCustomHTMLHeader
            // 
            this.btCustomHTMLHeader.AccessibleDescription = "Edit";
            this.btCustomHTMLHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            this.btCustomHTMLHeader.Location = new System.Drawing.Point(150, 55);
            this.btCustomHTMLHeader.Name = "btCustomHTMLHeader";
            this.btCustomHTMLHeader.Size = new System.Drawing.Size(93, 28);
            this.btCustomHTMLHeader.TabIndex = 5;
            this.btCustomHTMLHeader.Text = "Edit";
            this.btCustomHTMLHeader.UseVisualStyleBackColor = true;
            this.btCustomHTMLHeader.Click += new System.EventHandler(this.btCustomHTMLHeader_Click);
            // 
            // btCustomHTMLStyle
            // 
            this.btCustomHTMLStyle.AccessibleDescription = "Edit";
            this.btCustomHTMLStyle.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            this.btCustomHTMLStyle.Location = new System.Drawing.Point(19, 55);
            this.btCustomHTMLStyle.Name = "btCustomHTMLStyle";
            this.btCustomHTMLStyle.Size = new System.Drawing.Size(93, 28);
            this.btCustomHTMLStyle.TabIndex = 4;
            this.btCustomHTMLStyle.Text = "Edit";
            this.btCustomHTMLStyle.UseVisualStyleBackColor = true;
            this.btCustomHTMLStyle.Click += new System.EventHandler(this.btCustomHTMLStyle_Click);
            // 
            // ckCustomHtmlFooter
            // 
            this.ckCustomHtmlFooter.AccessibleDescription = "Footer|FooterEnableHint";
            this.ckCustomHtmlFooter.AutoSize = true;
            this.ckCustomHtmlFooter.Location = new System.Drawing.Point(285, 28);
            this.ckCustomHtmlFooter.Name = "ckCustomHtmlFooter";
            this.ckCustomHtmlFooter.Size = new System.Drawing.Size(71, 21);
            this.ckCustomHtmlFooter.TabIndex = 3;
            this.ckCustomHtmlFooter.Text = "Footer";
            this.toolTip1.SetToolTip(this.ckCustomHtmlFooter, "Custom HTML Footers are inserted at the bottom of the HTML <body> section");
            this.ckCustomHtmlFooter.UseVisualStyleBackColor = true;
            this.ckCustomHtmlFooter.CheckedChanged += new System.EventHandler(this.ckCustomHtmlFooter_CheckedChanged);
            // 
            // ckCustomHtmlHeader
            // 
            this.ckCustomHtmlHeader.AccessibleDescription = "Header|HeaderCustomHtmlHint";
            this.ckCustomHtmlHeader.AutoSize = true;
            this.ckCustomHtmlHeader.Location = new System.Drawing.Point(150, 28);
            this.ckCustomHtmlHeader.Name = "ckCustomHtmlHeader";
            this.ckCustomHtmlHeader.Size = new System.Drawing.Size(77, 21);
            this.ckCustomHtmlHeader.TabIndex = 2;
            this.ckCustomHtmlHeader.Text = "Header";
            this.toolTip1.SetToolTip(this.ckCustomHtmlHeader, "Custom HTML Headers are good for creating a Header  at the top of the report.  Th" +
        "e HTML is inserted into the very start of the <body> section");
            this.ckCustomHtmlHeader.UseVisualStyleBackColor = true;
            this.ckCustomHtmlHeader.CheckedChanged += new System.EventHandler(this.ckCustomHtmlHeader_CheckedChanged);
            // 
            // ckCustomHtmlCssStyle
            // 
            this.ckCustomHtmlCssStyle.AccessibleDescription = "Css|CssEnableHint";
            this.ckCustomHtmlCssStyle.AutoSize = true;
            this.ckCustomHtmlCssStyle.Location = new System.Drawing.Point(22, 28);
            this.ckCustomHtmlCssStyle.Name = "ckCustomHtmlCssStyle";
            this.ckCustomHtmlCssStyle.Size = new System.Drawing.Size(57, 21);
            this.ckCustomHtmlCssStyle.TabIndex = 1;
            this.ckCustomHtmlCssStyle.Text = "CSS";
            this.toolTip1.SetToolTip(this.ckCustomHtmlCssStyle, "Create your own custom HTML CSS Style section that can override the existing repo" +
        "rt styling and also create new style attributes.");
            this.ckCustomHtmlCssStyle.UseVisualStyleBackColor = true;
            this.ckCustomHtmlCssStyle.CheckedChanged += new System.EventHandler(this.ckCustomHtmlCssStyle_CheckedChanged);
            // 
            // grReportOptions
            // 
            this.grReportOptions.AccessibleDescription = "Options";
            this.grReportOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grReportOptions.Controls.Add(this.ckSplitFilterBasedOnLookup);
            this.grReportOptions.Controls.Add(this.spZoomAll);
            this.grReportOptions.Controls.Add(this.ckZoomAll);
            this.grReportOptions.Controls.Add(this.gpOptionsIcons);
            this.grReportOptions.Controls.Add(this.btAnnotationsFilters);
            this.grReportOptions.Controls.Add(this.ckStatistics);
            this.grReportOptions.Controls.Add(this.btUrlParamsLookup);
            this.grReportOptions.Controls.Add(this.txUrlParameters);
            this.grReportOptions.Controls.Add(this.lbUrlParameters);
            this.grReportOptions.Controls.Add(this.cbSplitFilter);
            this.grReportOptions.Controls.Add(this.blSplit);
            this.grReportOptions.Controls.Add(this.ckMenuOptionsShow);
            this.grReportOptions.Location = new System.Drawing.Point(21, 489);
            this.grReportOptions.Name = "grReportOptions";
            this.grReportOptions.Size = new System.Drawing.Size(917, 193);
            this.grReportOptions.TabIndex = 72;
            this.grReportOptions.TabStop = false;
            this.grReportOptions.Text = "Options";
            // 
            // ckSplitFilterBasedOnLookup
            // 
            this.ckSplitFilterBasedOnLookup.AccessibleDescription = "SplitBasedOnLookup";
            this.ckSplitFilterBasedOnLookup.AutoSize = true;
            this.ckSplitFilterBasedOnLookup.Location = new System.Drawing.Point(20, 76);
            this.ckSplitFilterBasedOnLookup.Name = "ckSplitFilterBasedOnLookup";
            this.ckSplitFilterBasedOnLookup.Size = new System.Drawing.Size(216, 21);
            this.ckSplitFilterBasedOnLookup.TabIndex = 92;
            this.ckSplitFilterBasedOnLookup.Text = "Split based on Lookup values";
            this.toolTip1.SetToolTip(this.ckSplitFilterBasedOnLookup, resources.GetString("ckSplitFilterBasedOnLookup.ToolTip"));
            this.ckSplitFilterBasedOnLookup.UseVisualStyleBackColor = true;
            // 
            // spZoomAll
            // 
            this.spZoomAll.DecimalPlaces = 1;
            this.spZoomAll.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.spZoomAll.Location = new System.Drawing.Point(210, 109);
            this.spZoomAll.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.spZoomAll.Minimum = new decimal(new int[] {
            3,
            0,
            0,
            65536});
            this.spZoomAll.Name = "spZoomAll";
            this.spZoomAll.Size = new System.Drawing.Size(57, 23);
            this.spZoomAll.TabIndex = 91;
            this.spZoomAll.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // ckZoomAll
            // 
            this.ckZoomAll.AccessibleDescription = "Zoom";
            this.ckZoomAll.AutoSize = true;
            this.ckZoomAll.Location = new System.Drawing.Point(20, 109);
            this.ckZoomAll.Name = "ckZoomAll";
            this.ckZoomAll.Size = new System.Drawing.Size(66, 21);
            this.ckZoomAll.TabIndex = 90;
            this.ckZoomAll.Text = "Zoom";
            this.ckZoomAll.UseVisualStyleBackColor = true;
            this.ckZoomAll.CheckedChanged += new System.EventHandler(this.ckZoomAll_CheckedChanged);
            // 
            // gpOptionsIcons
            // 
            this.gpOptionsIcons.AccessibleDescription = "Icons";
            this.gpOptionsIcons.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.gpOptionsIcons.Controls.Add(this.ckIconsExcelData);
            this.gpOptionsIcons.Controls.Add(this.ckIconLogout);
            this.gpOptionsIcons.Controls.Add(this.ckIconsExcel);
            this.gpOptionsIcons.Controls.Add(this.ckIconsPrint);
            this.gpOptionsIcons.Controls.Add(this.ckIconsAnnotations);
            this.gpOptionsIcons.Controls.Add(this.ckIconsPdf);
            this.gpOptionsIcons.Location = new System.Drawing.Point(690, 11);
            this.gpOptionsIcons.Margin = new System.Windows.Forms.Padding(2);
            this.gpOptionsIcons.Name = "gpOptionsIcons";
            this.gpOptionsIcons.Padding = new System.Windows.Forms.Padding(2);
            this.gpOptionsIcons.Size = new System.Drawing.Size(212, 177);
            this.gpOptionsIcons.TabIndex = 89;
            this.gpOptionsIcons.TabStop = false;
            this.gpOptionsIcons.Text = "Icons";
            // 
            // ckIconsExcelData
            // 
            this.ckIconsExcelData.AccessibleDescription = "Excel + Data";
            this.ckIconsExcelData.AutoSize = true;
            this.ckIconsExcelData.Location = new System.Drawing.Point(13, 71);
            this.ckIconsExcelData.Name = "ckIconsExcelData";
            this.ckIconsExcelData.Size = new System.Drawing.Size(97, 21);
            this.ckIconsExcelData.TabIndex = 91;
            this.ckIconsExcelData.Text = "Excel Data";
            this.toolTip1.SetToolTip(this.ckIconsExcelData, "Show a download Excel Data Icon at the top right corner of the Report.\r\nExcel Dat" +
        "a is flattens the header row with no title or totals so the table is better suit" +
        "ed to be a dataset for pivot tables.");
            this.ckIconsExcelData.UseVisualStyleBackColor = true;
            // 
            // ckIconLogout
            // 
            this.ckIconLogout.AccessibleDescription = "UserLogout";
            this.ckIconLogout.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.ckIconLogout.AutoSize = true;
            this.ckIconLogout.Location = new System.Drawing.Point(13, 124);
            this.ckIconLogout.Name = "ckIconLogout";
            this.ckIconLogout.Size = new System.Drawing.Size(74, 21);
            this.ckIconLogout.TabIndex = 90;
            this.ckIconLogout.Text = "Logout";
            this.toolTip1.SetToolTip(this.ckIconLogout, "Show a logout icon at the top right corner of the report");
            this.ckIconLogout.UseVisualStyleBackColor = true;
            // 
            // ckIconsExcel
            // 
            this.ckIconsExcel.AccessibleDescription = "Excel";
            this.ckIconsExcel.AutoSize = true;
            this.ckIconsExcel.Location = new System.Drawing.Point(13, 44);
            this.ckIconsExcel.Name = "ckIconsExcel";
            this.ckIconsExcel.Size = new System.Drawing.Size(63, 21);
            this.ckIconsExcel.TabIndex = 89;
            this.ckIconsExcel.Text = "Excel";
            this.toolTip1.SetToolTip(this.ckIconsExcel, "Show a download Excel Icon at the top right corner of the Report.");
            this.ckIconsExcel.UseVisualStyleBackColor = true;
            // 
            // ckIconsPrint
            // 
            this.ckIconsPrint.AccessibleDescription = "Print";
            this.ckIconsPrint.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.ckIconsPrint.AutoSize = true;
            this.ckIconsPrint.Location = new System.Drawing.Point(13, 151);
            this.ckIconsPrint.Name = "ckIconsPrint";
            this.ckIconsPrint.Size = new System.Drawing.Size(59, 21);
            this.ckIconsPrint.TabIndex = 88;
            this.ckIconsPrint.Text = "Print";
            this.toolTip1.SetToolTip(this.ckIconsPrint, "Show Print Icon at the top right corner of the Report.\r\n");
            this.ckIconsPrint.UseVisualStyleBackColor = true;
            this.ckIconsPrint.Visible = false;
            // 
            // ckIconsAnnotations
            // 
            this.ckIconsAnnotations.AccessibleDescription = "Annotations";
            this.ckIconsAnnotations.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.ckIconsAnnotations.AutoSize = true;
            this.ckIconsAnnotations.Location = new System.Drawing.Point(13, 98);
            this.ckIconsAnnotations.Name = "ckIconsAnnotations";
            this.ckIconsAnnotations.Size = new System.Drawing.Size(105, 21);
            this.ckIconsAnnotations.TabIndex = 87;
            this.ckIconsAnnotations.Text = "Annotations";
            this.toolTip1.SetToolTip(this.ckIconsAnnotations, resources.GetString("ckIconsAnnotations.ToolTip"));
            this.ckIconsAnnotations.UseVisualStyleBackColor = true;
            // 
            // ckIconsPdf
            // 
            this.ckIconsPdf.AccessibleDescription = "FormatPDF";
            this.ckIconsPdf.AutoSize = true;
            this.ckIconsPdf.Location = new System.Drawing.Point(13, 21);
            this.ckIconsPdf.Name = "ckIconsPdf";
            this.ckIconsPdf.Size = new System.Drawing.Size(57, 21);
            this.ckIconsPdf.TabIndex = 86;
            this.ckIconsPdf.Text = "PDF";
            this.toolTip1.SetToolTip(this.ckIconsPdf, "Show a download PDF Icon at the top right corner of the Report.\r\n\r\nWhen using Page" +
        " designer, it will only appear if the report media is HTML\r\n");
            this.ckIconsPdf.UseVisualStyleBackColor = true;
            // 
            // btAnnotationsFilters
            // 
            this.btAnnotationsFilters.AccessibleDescription = "Annotations";
            this.btAnnotationsFilters.Location = new System.Drawing.Point(409, 76);
            this.btAnnotationsFilters.Name = "btAnnotationsFilters";
            this.btAnnotationsFilters.Size = new System.Drawing.Size(143, 27);
            this.btAnnotationsFilters.TabIndex = 81;
            this.btAnnotationsFilters.Text = "Annotations";
            this.btAnnotationsFilters.UseVisualStyleBackColor = true;
            this.btAnnotationsFilters.Click += new System.EventHandler(this.btAnnotationsFilters_Click);
            // 
            // ckStatistics
            // 
            this.ckStatistics.AccessibleDescription = "DataStatistics";
            this.ckStatistics.AutoSize = true;
            this.ckStatistics.Location = new System.Drawing.Point(409, 49);
            this.ckStatistics.Name = "ckStatistics";
            this.ckStatistics.Size = new System.Drawing.Size(86, 21);
            this.ckStatistics.TabIndex = 78;
            this.ckStatistics.Text = "Statistics";
            this.toolTip1.SetToolTip(this.ckStatistics, "Keep report statistics on when and by what user the report was accessed.  See th" +
        "e System Product to access the log entries.");
            this.ckStatistics.UseVisualStyleBackColor = true;
            // 
            // btUrlParamsLookup
            // 
            this.btUrlParamsLookup.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.btUrlParamsLookup.Location = new System.Drawing.Point(389, 153);
            this.btUrlParamsLookup.Name = "btUrlParamsLookup";
            this.btUrlParamsLookup.Size = new System.Drawing.Size(32, 27);
            this.btUrlParamsLookup.TabIndex = 77;
            this.btUrlParamsLookup.Text = "...";
            this.btUrlParamsLookup.UseVisualStyleBackColor = true;
            this.btUrlParamsLookup.Click += new System.EventHandler(this.btUrlParamsLookup_Click);
            // 
            // txUrlParameters
            // 
            this.txUrlParameters.AccessibleDescription = "PublisherUrlParamHint";
            this.txUrlParameters.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txUrlParameters.Location = new System.Drawing.Point(21, 153);
            this.txUrlParameters.Name = "txUrlParameters";
            this.txUrlParameters.Size = new System.Drawing.Size(362, 23);
            this.txUrlParameters.TabIndex = 73;
            this.toolTip1.SetToolTip(this.txUrlParameters, resources.GetString("txUrlParameters.ToolTip"));
            // 
            // lbUrlParameters
            // 
            this.lbUrlParameters.AccessibleDescription = "UrlParameters";
            this.lbUrlParameters.AutoSize = true;
            this.lbUrlParameters.Location = new System.Drawing.Point(16, 133);
            this.lbUrlParameters.Name = "lbUrlParameters";
            this.lbUrlParameters.Size = new System.Drawing.Size(113, 17);
            this.lbUrlParameters.TabIndex = 72;
            this.lbUrlParameters.Text = "URL Parameters";
            // 
            // cbSplitFilter
            // 
            this.cbSplitFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSplitFilter.FormattingEnabled = true;
            this.cbSplitFilter.Location = new System.Drawing.Point(20, 45);
            this.cbSplitFilter.Name = "cbSplitFilter";
            this.cbSplitFilter.Size = new System.Drawing.Size(247, 25);
            this.cbSplitFilter.TabIndex = 71;
            this.toolTip1.SetToolTip(this.cbSplitFilter, resources.GetString("cbSplitFilter.ToolTip"));
            this.cbSplitFilter.SelectedIndexChanged += new System.EventHandler(this.cbSplitFilter_SelectedIndexChanged);
            // 
            // blSplit
            // 
            this.blSplit.AccessibleDescription = "SplitCreateBasedOnFilter";
            this.blSplit.AutoSize = true;
            this.blSplit.Location = new System.Drawing.Point(18, 22);
            this.blSplit.Name = "blSplit";
            this.blSplit.Size = new System.Drawing.Size(233, 17);
            this.blSplit.TabIndex = 70;
            this.blSplit.Text = "Create Split Reports based on Filter";
            // 
            // ckMenuOptionsShow
            // 
            this.ckMenuOptionsShow.AccessibleDescription = "MenuShowAdvanced";
            this.ckMenuOptionsShow.AutoSize = true;
            this.ckMenuOptionsShow.Location = new System.Drawing.Point(409, 18);
            this.ckMenuOptionsShow.Name = "ckMenuOptionsShow";
            this.ckMenuOptionsShow.Size = new System.Drawing.Size(170, 21);
            this.ckMenuOptionsShow.TabIndex = 69;
            this.ckMenuOptionsShow.Text = "Show Advanced Menu";
            this.toolTip1.SetToolTip(this.ckMenuOptionsShow, "Hide or show advanded options on the Right Click menu.  For example hide the Quer" +
        "y Builder, Explorer menu options etc");
            this.ckMenuOptionsShow.UseVisualStyleBackColor = true;
            // 
            // gpLayout
            // 
            this.gpLayout.AccessibleDescription = "PublisherLayout|PublisherLayoutHint";
            this.gpLayout.Controls.Add(this.ckLayoutEnable);
            this.gpLayout.Controls.Add(this.btLayoutEdit);
            this.gpLayout.Location = new System.Drawing.Point(22, 318);
            this.gpLayout.Name = "gpLayout";
            this.gpLayout.Size = new System.Drawing.Size(310, 66);
            this.gpLayout.TabIndex = 71;
            this.gpLayout.TabStop = false;
            this.gpLayout.Text = "Layout";
            this.toolTip1.SetToolTip(this.gpLayout, "Organize one or more reports into a Dashboard or Tabs. Filter values from a main" +
        " report can be passed to sub-reports by giving the same names to Filters in Que" +
        "ry Builder.");
            // 
            // ckLayoutEnable
            // 
            this.ckLayoutEnable.AccessibleDescription = "Enable";
            this.ckLayoutEnable.AutoSize = true;
            this.ckLayoutEnable.Location = new System.Drawing.Point(22, 32);
            this.ckLayoutEnable.Name = "ckLayoutEnable";
            this.ckLayoutEnable.Size = new System.Drawing.Size(74, 21);
            this.ckLayoutEnable.TabIndex = 72;
            this.ckLayoutEnable.Text = "Enable";
            this.ckLayoutEnable.UseVisualStyleBackColor = true;
            this.ckLayoutEnable.CheckedChanged += new System.EventHandler(this.ckLayoutEnable_CheckedChanged);
            // 
            // btLayoutEdit
            // 
            this.btLayoutEdit.AccessibleDescription = "Edit";
            this.btLayoutEdit.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.btLayoutEdit.Location = new System.Drawing.Point(203, 23);
            this.btLayoutEdit.Name = "btLayoutEdit";
            this.btLayoutEdit.Size = new System.Drawing.Size(85, 28);
            this.btLayoutEdit.TabIndex = 70;
            this.btLayoutEdit.Text = "Edit";
            this.btLayoutEdit.UseVisualStyleBackColor = true;
            this.btLayoutEdit.Click += new System.EventHandler(this.btLayoutEdit_Click);
            // 
            // grReportPrompts
            // 
            this.grReportPrompts.AccessibleDescription = "Prompts";
            this.grReportPrompts.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grReportPrompts.Controls.Add(this.lbPromptFilterBehaviour);
            this.grReportPrompts.Controls.Add(this.ckPromptingUseWindow);
            this.grReportPrompts.Controls.Add(this.txPromptToLabel);
            this.grReportPrompts.Controls.Add(this.lbPromptToLabel);
            this.grReportPrompts.Controls.Add(this.cbReportPromptTitleBackColor);
            this.grReportPrompts.Controls.Add(this.lbPromptTitleOptions);
            this.grReportPrompts.Controls.Add(this.cbReportPromptDisplay);
            this.grReportPrompts.Controls.Add(this.ckPromptingSubmitByDefault);
            this.grReportPrompts.Controls.Add(this.ckPromptingOnly);
            this.grReportPrompts.Controls.Add(this.grPromptSize);
            this.grReportPrompts.Controls.Add(this.ckPromptMultiLine);
            this.grReportPrompts.Controls.Add(this.gpStackFilters);
            this.grReportPrompts.Controls.Add(this.ckPromptRemovePadding);
            this.grReportPrompts.Controls.Add(this.ckPromptShowTitle);
            this.grReportPrompts.Controls.Add(this.cbReportPromptBackColor);
            this.grReportPrompts.Controls.Add(this.ckReportShowPrompts);
            this.grReportPrompts.Controls.Add(this.lbReportPromptBackColor);
            this.grReportPrompts.Location = new System.Drawing.Point(22, 61);
            this.grReportPrompts.Name = "grReportPrompts";
            this.grReportPrompts.Size = new System.Drawing.Size(917, 251);
            this.grReportPrompts.TabIndex = 69;
            this.grReportPrompts.TabStop = false;
            this.grReportPrompts.Text = "Prompts";
            // 
            // lbPromptFilterBehaviour
            // 
            this.lbPromptFilterBehaviour.AccessibleDescription = "FilterBehaviour";
            this.lbPromptFilterBehaviour.AutoSize = true;
            this.lbPromptFilterBehaviour.Location = new System.Drawing.Point(18, 201);
            this.lbPromptFilterBehaviour.Name = "lbPromptFilterBehaviour";
            this.lbPromptFilterBehaviour.Size = new System.Drawing.Size(72, 17);
            this.lbPromptFilterBehaviour.TabIndex = 80;
            this.lbPromptFilterBehaviour.Text = "Behaviour";
            // 
            // ckPromptingUseWindow
            // 
            this.ckPromptingUseWindow.AccessibleDescription = "LookupWindow";
            this.ckPromptingUseWindow.AutoSize = true;
            this.ckPromptingUseWindow.Location = new System.Drawing.Point(22, 160);
            this.ckPromptingUseWindow.Name = "ckPromptingUseWindow";
            this.ckPromptingUseWindow.Size = new System.Drawing.Size(130, 21);
            this.ckPromptingUseWindow.TabIndex = 84;
            this.ckPromptingUseWindow.Text = "Lookup Window";
            this.toolTip1.SetToolTip(this.ckPromptingUseWindow, "Shows a Lookup in a dialog window instead of using the area under the prompt sect" +
        "ion");
            this.ckPromptingUseWindow.UseVisualStyleBackColor = true;
            // 
            // txPromptToLabel
            // 
            this.txPromptToLabel.Location = new System.Drawing.Point(287, 131);
            this.txPromptToLabel.Name = "txPromptToLabel";
            this.txPromptToLabel.Size = new System.Drawing.Size(171, 23);
            this.txPromptToLabel.TabIndex = 0;
            // 
            // lbPromptToLabel
            // 
            this.lbPromptToLabel.AccessibleDescription = "PromptToLabel";
            this.lbPromptToLabel.AutoSize = true;
            this.lbPromptToLabel.Location = new System.Drawing.Point(282, 111);
            this.lbPromptToLabel.Name = "lbPromptToLabel";
            this.lbPromptToLabel.Size = new System.Drawing.Size(113, 17);
            this.lbPromptToLabel.TabIndex = 83;
            this.lbPromptToLabel.Text = "Prompt To Label";
            // 
            // cbReportPromptTitleBackColor
            // 
            this.cbReportPromptTitleBackColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbReportPromptTitleBackColor.FormattingEnabled = true;
            this.cbReportPromptTitleBackColor.Location = new System.Drawing.Point(287, 221);
            this.cbReportPromptTitleBackColor.Name = "cbReportPromptTitleBackColor";
            this.cbReportPromptTitleBackColor.Size = new System.Drawing.Size(216, 25);
            this.cbReportPromptTitleBackColor.TabIndex = 82;
            // 
            // lbPromptTitleOptions
            // 
            this.lbPromptTitleOptions.AccessibleDescription = "Title";
            this.lbPromptTitleOptions.AutoSize = true;
            this.lbPromptTitleOptions.Location = new System.Drawing.Point(283, 201);
            this.lbPromptTitleOptions.Name = "lbPromptTitleOptions";
            this.lbPromptTitleOptions.Size = new System.Drawing.Size(35, 17);
            this.lbPromptTitleOptions.TabIndex = 81;
            this.lbPromptTitleOptions.Text = "Title";
            // 
            // cbReportPromptDisplay
            // 
            this.cbReportPromptDisplay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbReportPromptDisplay.FormattingEnabled = true;
            this.cbReportPromptDisplay.Location = new System.Drawing.Point(22, 221);
            this.cbReportPromptDisplay.Name = "cbReportPromptDisplay";
            this.cbReportPromptDisplay.Size = new System.Drawing.Size(221, 25);
            this.cbReportPromptDisplay.TabIndex = 79;
            // 
            // ckPromptingSubmitByDefault
            // 
            this.ckPromptingSubmitByDefault.AccessibleDescription = "SubmitDataByDefault";
            this.ckPromptingSubmitByDefault.AutoSize = true;
            this.ckPromptingSubmitByDefault.Location = new System.Drawing.Point(22, 132);
            this.ckPromptingSubmitByDefault.Name = "ckPromptingSubmitByDefault";
            this.ckPromptingSubmitByDefault.Size = new System.Drawing.Size(141, 21);
            this.ckPromptingSubmitByDefault.TabIndex = 78;
            this.ckPromptingSubmitByDefault.Text = "Submit by Default";
            this.ckPromptingSubmitByDefault.UseVisualStyleBackColor = true;
            // 
            // ckPromptingOnly
            // 
            this.ckPromptingOnly.AccessibleDescription = "PromptingOnly";
            this.ckPromptingOnly.AutoSize = true;
            this.ckPromptingOnly.Location = new System.Drawing.Point(22, 102);
            this.ckPromptingOnly.Name = "ckPromptingOnly";
            this.ckPromptingOnly.Size = new System.Drawing.Size(124, 21);
            this.ckPromptingOnly.TabIndex = 77;
            this.ckPromptingOnly.Text = "Prompting only";
            this.toolTip1.SetToolTip(this.ckPromptingOnly, resources.GetString("ckPromptingOnly.ToolTip"));
            this.ckPromptingOnly.UseVisualStyleBackColor = true;
            // 
            // grPromptSize
            // 
            this.grPromptSize.AccessibleDescription = "SizeDisplay";
            this.grPromptSize.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grPromptSize.Controls.Add(this.spPromptFontSize);
            this.grPromptSize.Controls.Add(this.ckPromptFontSize);
            this.grPromptSize.Controls.Add(this.cbReportPromptScrolBar);
            this.grPromptSize.Controls.Add(this.lbPromptScrollBar);
            this.grPromptSize.Controls.Add(this.spPromptSizeWidth);
            this.grPromptSize.Controls.Add(this.lbPromptWidth);
            this.grPromptSize.Controls.Add(this.ckPromptAutoWidth);
            this.grPromptSize.Location = new System.Drawing.Point(576, 12);
            this.grPromptSize.Name = "grPromptSize";
            this.grPromptSize.Size = new System.Drawing.Size(319, 213);
            this.grPromptSize.TabIndex = 75;
            this.grPromptSize.TabStop = false;
            this.grPromptSize.Text = "Size";
            // 
            // spPromptFontSize
            // 
            this.spPromptFontSize.Location = new System.Drawing.Point(214, 105);
            this.spPromptFontSize.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.spPromptFontSize.Name = "spPromptFontSize";
            this.spPromptFontSize.Size = new System.Drawing.Size(57, 23);
            this.spPromptFontSize.TabIndex = 71;
            this.toolTip1.SetToolTip(this.spPromptFontSize, "Increase or decrease the font size of text that appears in the Prompt area");
            this.spPromptFontSize.Value = new decimal(new int[] {
            12,
            0,
            0,
            0});
            // 
            // ckPromptFontSize
            // 
            this.ckPromptFontSize.AccessibleDescription = "FontDefaultSize";
            this.ckPromptFontSize.AutoSize = true;
            this.ckPromptFontSize.Location = new System.Drawing.Point(12, 107);
            this.ckPromptFontSize.Name = "ckPromptFontSize";
            this.ckPromptFontSize.Size = new System.Drawing.Size(138, 21);
            this.ckPromptFontSize.TabIndex = 70;
            this.ckPromptFontSize.Text = "Default Font Size";
            this.ckPromptFontSize.UseVisualStyleBackColor = true;
            this.ckPromptFontSize.CheckedChanged += new System.EventHandler(this.ckPromptFontSize_CheckedChanged);
            // 
            // cbReportPromptScrolBar
            // 
            this.cbReportPromptScrolBar.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbReportPromptScrolBar.FormattingEnabled = true;
            this.cbReportPromptScrolBar.Location = new System.Drawing.Point(12, 163);
            this.cbReportPromptScrolBar.Name = "cbReportPromptScrolBar";
            this.cbReportPromptScrolBar.Size = new System.Drawing.Size(189, 25);
            this.cbReportPromptScrolBar.TabIndex = 69;
            this.toolTip1.SetToolTip(this.cbReportPromptScrolBar, "To suppress scroll bars set to Off.  This is most often used with Splits");
            // 
            // lbPromptScrollBar
            // 
            this.lbPromptScrollBar.AccessibleDescription = "Scrolling";
            this.lbPromptScrollBar.AutoSize = true;
            this.lbPromptScrollBar.Location = new System.Drawing.Point(7, 143);
            this.lbPromptScrollBar.Name = "lbPromptScrollBar";
            this.lbPromptScrollBar.Size = new System.Drawing.Size(62, 17);
            this.lbPromptScrollBar.TabIndex = 68;
            this.lbPromptScrollBar.Text = "Scrolling";
            // 
            // spPromptSizeWidth
            // 
            this.spPromptSizeWidth.Location = new System.Drawing.Point(214, 65);
            this.spPromptSizeWidth.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.spPromptSizeWidth.Name = "spPromptSizeWidth";
            this.spPromptSizeWidth.Size = new System.Drawing.Size(57, 23);
            this.spPromptSizeWidth.TabIndex = 51;
            this.spPromptSizeWidth.Value = new decimal(new int[] {
            800,
            0,
            0,
            0});
            // 
            // lbPromptWidth
            // 
            this.lbPromptWidth.AccessibleDescription = "SizeWidthinPixels";
            this.lbPromptWidth.AutoSize = true;
            this.lbPromptWidth.Location = new System.Drawing.Point(7, 67);
            this.lbPromptWidth.Name = "lbPromptWidth";
            this.lbPromptWidth.Size = new System.Drawing.Size(98, 17);
            this.lbPromptWidth.TabIndex = 52;
            this.lbPromptWidth.Text = "Width in pixels";
            // 
            // ckPromptAutoWidth
            // 
            this.ckPromptAutoWidth.AccessibleDescription = "SizeWidthAuto";
            this.ckPromptAutoWidth.AutoSize = true;
            this.ckPromptAutoWidth.Location = new System.Drawing.Point(12, 28);
            this.ckPromptAutoWidth.Name = "ckPromptAutoWidth";
            this.ckPromptAutoWidth.Size = new System.Drawing.Size(99, 21);
            this.ckPromptAutoWidth.TabIndex = 50;
            this.ckPromptAutoWidth.Text = "Auto Width";
            this.ckPromptAutoWidth.UseVisualStyleBackColor = true;
            this.ckPromptAutoWidth.CheckedChanged += new System.EventHandler(this.ckPromptAutoWidth_CheckedChanged);
            // 
            // ckPromptMultiLine
            // 
            this.ckPromptMultiLine.AccessibleDescription = "PromptStackFilters";
            this.ckPromptMultiLine.AutoSize = true;
            this.ckPromptMultiLine.Location = new System.Drawing.Point(295, 12);
            this.ckPromptMultiLine.Name = "ckPromptMultiLine";
            this.ckPromptMultiLine.Size = new System.Drawing.Size(107, 21);
            this.ckPromptMultiLine.TabIndex = 70;
            this.ckPromptMultiLine.Text = "Stack Filters";
            this.toolTip1.SetToolTip(this.ckPromptMultiLine, "Normally Filters are displayed streaming accross the page, but you can specify t" +
        "he number of filters to display on a row");
            this.ckPromptMultiLine.UseVisualStyleBackColor = true;
            this.ckPromptMultiLine.CheckedChanged += new System.EventHandler(this.ckPromptMultiLine_CheckedChanged);
            // 
            // gpStackFilters
            // 
            this.gpStackFilters.Controls.Add(this.ckPromptFilterOptions);
            this.gpStackFilters.Controls.Add(this.spPromptFilterOptions);
            this.gpStackFilters.Controls.Add(this.lbFilterStackItemsPerRow);
            this.gpStackFilters.Controls.Add(this.spStackFiltersItemsPerRow);
            this.gpStackFilters.Location = new System.Drawing.Point(287, 31);
            this.gpStackFilters.Name = "gpStackFilters";
            this.gpStackFilters.Size = new System.Drawing.Size(264, 69);
            this.gpStackFilters.TabIndex = 72;
            this.gpStackFilters.TabStop = false;
            // 
            // ckPromptFilterOptions
            // 
            this.ckPromptFilterOptions.AccessibleDescription = "FilterOptions|FilterOptionsPubHint";
            this.ckPromptFilterOptions.AutoSize = true;
            this.ckPromptFilterOptions.Location = new System.Drawing.Point(17, 45);
            this.ckPromptFilterOptions.Name = "ckPromptFilterOptions";
            this.ckPromptFilterOptions.Size = new System.Drawing.Size(114, 21);
            this.ckPromptFilterOptions.TabIndex = 75;
            this.ckPromptFilterOptions.Text = "Filter Options";
            this.toolTip1.SetToolTip(this.ckPromptFilterOptions, "Normally Filters are displayed streaming accross the page, but you can specify t" +
        "he number of filters to display on a row");
            this.ckPromptFilterOptions.UseVisualStyleBackColor = true;
            this.ckPromptFilterOptions.CheckedChanged += new System.EventHandler(this.ckPromptFilterOptions_CheckedChanged);
            // 
            // spPromptFilterOptions
            // 
            this.spPromptFilterOptions.AccessibleDescription = "|FilterOptionsPubHint";
            this.spPromptFilterOptions.Location = new System.Drawing.Point(196, 44);
            this.spPromptFilterOptions.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.spPromptFilterOptions.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.spPromptFilterOptions.Name = "spPromptFilterOptions";
            this.spPromptFilterOptions.Size = new System.Drawing.Size(45, 23);
            this.spPromptFilterOptions.TabIndex = 74;
            this.spPromptFilterOptions.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            // 
            // lbFilterStackItemsPerRow
            // 
            this.lbFilterStackItemsPerRow.AccessibleDescription = "ItemsPerRow|PublisherStackFiltersHint";
            this.lbFilterStackItemsPerRow.AutoSize = true;
            this.lbFilterStackItemsPerRow.Location = new System.Drawing.Point(14, 18);
            this.lbFilterStackItemsPerRow.Name = "lbFilterStackItemsPerRow";
            this.lbFilterStackItemsPerRow.Size = new System.Drawing.Size(97, 17);
            this.lbFilterStackItemsPerRow.TabIndex = 72;
            this.lbFilterStackItemsPerRow.Text = "Items per Row";
            // 
            // spStackFiltersItemsPerRow
            // 
            this.spStackFiltersItemsPerRow.AccessibleDescription = "|PublisherStackFiltersHint";
            this.spStackFiltersItemsPerRow.Location = new System.Drawing.Point(196, 18);
            this.spStackFiltersItemsPerRow.Maximum = new decimal(new int[] {
            12,
            0,
            0,
            0});
            this.spStackFiltersItemsPerRow.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
        }
    }
}
