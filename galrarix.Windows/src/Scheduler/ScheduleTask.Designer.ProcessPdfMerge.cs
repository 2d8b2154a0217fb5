namespace galrarix.Windows.Scheduler {

    public partial class ScheduleTask : System.Windows.Forms.Form {


        private void InitializeComponentPart9() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScheduleTask));
            ckActionQueryQueryCsvFileAppend.Name = "ckActionQueryQueryCsvFileAppend";
            ckActionQueryQueryCsvFileAppend.Size = new System.Drawing.Size(79, 21);
            ckActionQueryQueryCsvFileAppend.TabIndex = 144;
            ckActionQueryQueryCsvFileAppend.Text = "Append";
            toolTip1.SetToolTip(ckActionQueryQueryCsvFileAppend, "Append to the existing CSV or create it if it does not exist.");
            ckActionQueryQueryCsvFileAppend.UseVisualStyleBackColor = true;
            ckActionQueryQueryCsvFileAppend.CheckedChanged += new System.EventHandler(ckActionQueryQueryCsvFileAppend_CheckedChanged);
            // 
            // ckActionQueryQueryPdfFileAppend
            // 
            ckActionQueryQueryPdfFileAppend.AccessibleDescription = "DataAppend";
            ckActionQueryQueryPdfFileAppend.AutoSize = true;
            ckActionQueryQueryPdfFileAppend.Location = new System.Drawing.Point(113, 208);
            ckActionQueryQueryPdfFileAppend.Name = "ckActionQueryQueryPdfFileAppend";
            ckActionQueryQueryPdfFileAppend.Size = new System.Drawing.Size(79, 21);
            ckActionQueryQueryPdfFileAppend.TabIndex = 143;
            ckActionQueryQueryPdfFileAppend.Text = "Append";
            toolTip1.SetToolTip(ckActionQueryQueryPdfFileAppend, "Append to the existing PDF file or create it if it does not exist.\r\n \r\nUse with Query Combinations to produce one PDF report with sections for every query output value.");
            ckActionQueryQueryPdfFileAppend.UseVisualStyleBackColor = true;
            ckActionQueryQueryPdfFileAppend.CheckedChanged += new System.EventHandler(ckActionQueryQueryPdfFileAppend_CheckedChanged);
            // 
            // cbActionQueryQueryCsvEncoding
            // 
            cbActionQueryQueryCsvEncoding.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            cbActionQueryQueryCsvEncoding.FormattingEnabled = true;
            cbActionQueryQueryCsvEncoding.Items.AddRange(new object[] { "", "ANSI", "Unicode", "UTF7", "UTF8", "UTF16", "UTF32", "Shift-JIS", "BigEndianUnicode", "BOM", "Code Page No. e.g. 932", "iso code e.g. iso-2022-jp" });
            cbActionQueryQueryCsvEncoding.Location = new System.Drawing.Point(193, 35);
            cbActionQueryQueryCsvEncoding.Name = "cbActionQueryQueryCsvEncoding";
            cbActionQueryQueryCsvEncoding.Size = new System.Drawing.Size(107, 24);
            cbActionQueryQueryCsvEncoding.TabIndex = 138;
            cbActionQueryQueryCsvEncoding.SelectedIndexChanged += new System.EventHandler(cbActionQueryQueryCsvEncoding_SelectedIndexChanged);
            cbActionQueryQueryCsvEncoding.TextChanged += new System.EventHandler(cbActionQueryQueryCsvEncoding_TextChanged);
            // 
            // btActionQueryQueryPDFLookup
            // 
            btActionQueryQueryPDFLookup.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btActionQueryQueryPDFLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btActionQueryQueryPDFLookup.Location = new System.Drawing.Point(453, 229);
            btActionQueryQueryPDFLookup.Name = "btActionQueryQueryPDFLookup";
            btActionQueryQueryPDFLookup.Size = new System.Drawing.Size(37, 25);
            btActionQueryQueryPDFLookup.TabIndex = 136;
            btActionQueryQueryPDFLookup.Text = "...";
            btActionQueryQueryPDFLookup.UseVisualStyleBackColor = true;
            btActionQueryQueryPDFLookup.Click += new System.EventHandler(btActionQueryQueryPDFLookup_Click);
            // 
            // txActionQueryQueryPDFFile
            // 
            txActionQueryQueryPDFFile.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txActionQueryQueryPDFFile.Location = new System.Drawing.Point(23, 233);
            txActionQueryQueryPDFFile.Name = "txActionQueryQueryPDFFile";
            txActionQueryQueryPDFFile.Size = new System.Drawing.Size(421, 22);
            txActionQueryQueryPDFFile.TabIndex = 135;
            toolTip1.SetToolTip(txActionQueryQueryPDFFile, "Enter the filename for the PDF output.\r\n\r\ne.g \\Export\\MyReport.pdf\r\n\r\nWhen set the T" +
                    "itle and Description will appear at the top of the report\r\nwhile the password i" +
                    "s used to secure the PDF\r\n\r\n");
            txActionQueryQueryPDFFile.TextChanged += new System.EventHandler(txActionQueryQueryPDFFile_TextChanged);
            // 
            // ckActionQueryQueryPDFFile
            // 
            ckActionQueryQueryPDFFile.AccessibleDescription = "";
            ckActionQueryQueryPDFFile.AutoSize = true;
            ckActionQueryQueryPDFFile.Location = new System.Drawing.Point(23, 208);
            ckActionQueryQueryPDFFile.Name = "ckActionQueryQueryPDFFile";
            ckActionQueryQueryPDFFile.Size = new System.Drawing.Size(57, 21);
            ckActionQueryQueryPDFFile.TabIndex = 134;
            ckActionQueryQueryPDFFile.Text = "PDF";
            ckActionQueryQueryPDFFile.UseVisualStyleBackColor = true;
            ckActionQueryQueryPDFFile.CheckedChanged += new System.EventHandler(ckActionQueryQueryPDFFile_CheckedChanged);
            // 
            // btActionQueryQueryExcelFileSheetName
            // 
            btActionQueryQueryExcelFileSheetName.AccessibleDescription = "";
            btActionQueryQueryExcelFileSheetName.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btActionQueryQueryExcelFileSheetName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btActionQueryQueryExcelFileSheetName.Location = new System.Drawing.Point(453, 98);
            btActionQueryQueryExcelFileSheetName.Name = "btActionQueryQueryExcelFileSheetName";
            btActionQueryQueryExcelFileSheetName.Size = new System.Drawing.Size(37, 25);
            btActionQueryQueryExcelFileSheetName.TabIndex = 133;
            btActionQueryQueryExcelFileSheetName.Text = "...";
            btActionQueryQueryExcelFileSheetName.UseVisualStyleBackColor = true;
            btActionQueryQueryExcelFileSheetName.Click += new System.EventHandler(btActionQueryQueryExcelFileSheetName_Click);
            // 
            // label80
            // 
            label80.AccessibleDescription = "SheetName";
            label80.Location = new System.Drawing.Point(198, 103);
            label80.Name = "label80";
            label80.Size = new System.Drawing.Size(139, 17);
            label80.TabIndex = 132;
            label80.Text = "Sheet Name";
            label80.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            toolTip1.SetToolTip(label80, resources.GetString("label80.ToolTip"));
            // 
            // txActionQueryQueryExcelFileSheetName
            // 
            txActionQueryQueryExcelFileSheetName.AccessibleDescription = "";
            txActionQueryQueryExcelFileSheetName.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txActionQueryQueryExcelFileSheetName.Location = new System.Drawing.Point(343, 99);
            txActionQueryQueryExcelFileSheetName.Name = "txActionQueryQueryExcelFileSheetName";
            txActionQueryQueryExcelFileSheetName.Size = new System.Drawing.Size(99, 22);
            txActionQueryQueryExcelFileSheetName.TabIndex = 131;
            txActionQueryQueryExcelFileSheetName.TextChanged += new System.EventHandler(txActionQueryQueryExcelFileSheetName_TextChanged);
            // 
            // btActionQueryQueryExcelFileLookup
            // 
            btActionQueryQueryExcelFileLookup.AccessibleDescription = "";
            btActionQueryQueryExcelFileLookup.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btActionQueryQueryExcelFileLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btActionQueryQueryExcelFileLookup.Location = new System.Drawing.Point(453, 123);
            btActionQueryQueryExcelFileLookup.Name = "btActionQueryQueryExcelFileLookup";
            btActionQueryQueryExcelFileLookup.Size = new System.Drawing.Size(37, 25);
            btActionQueryQueryExcelFileLookup.TabIndex = 130;
            btActionQueryQueryExcelFileLookup.Text = "...";
            btActionQueryQueryExcelFileLookup.UseVisualStyleBackColor = true;
            btActionQueryQueryExcelFileLookup.Click += new System.EventHandler(btActionQueryQueryExcelFileLookup_Click);
            // 
            // txActionQueryQueryExcelFile
            // 
            txActionQueryQueryExcelFile.AccessibleDescription = "";
            txActionQueryQueryExcelFile.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txActionQueryQueryExcelFile.Location = new System.Drawing.Point(23, 128);
            txActionQueryQueryExcelFile.Name = "txActionQueryQueryExcelFile";
            txActionQueryQueryExcelFile.Size = new System.Drawing.Size(421, 22);
            txActionQueryQueryExcelFile.TabIndex = 129;
            toolTip1.SetToolTip(txActionQueryQueryExcelFile, "Enter the filename for the Excel XLSX output.\r\n\r\ne.g \\Export\\MyReport.xlsx\r\n\r\nWhen" +
                    " set the Title and Description will appear at the top of the report\r\nwhile the" +
                    " password is used to secure the workbook");
            txActionQueryQueryExcelFile.TextChanged += new System.EventHandler(txActionQueryQueryExcelFile_TextChanged);
            // 
            // ckActionQueryQueryExcelFile
            // 
            ckActionQueryQueryExcelFile.AccessibleDescription = "Excel";
            ckActionQueryQueryExcelFile.AutoSize = true;
            ckActionQueryQueryExcelFile.Location = new System.Drawing.Point(23, 101);
            ckActionQueryQueryExcelFile.Name = "ckActionQueryQueryExcelFile";
            ckActionQueryQueryExcelFile.Size = new System.Drawing.Size(63, 21);
            ckActionQueryQueryExcelFile.TabIndex = 128;
            ckActionQueryQueryExcelFile.Text = "Excel";
            ckActionQueryQueryExcelFile.UseVisualStyleBackColor = true;
            ckActionQueryQueryExcelFile.CheckedChanged += new System.EventHandler(ckActionQueryQueryExcelFile_CheckedChanged);
            // 
            // btActionQueryQueryXmlFileLookup
            // 
            btActionQueryQueryXmlFileLookup.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btActionQueryQueryXmlFileLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btActionQueryQueryXmlFileLookup.Location = new System.Drawing.Point(453, 336);
            btActionQueryQueryXmlFileLookup.Name = "btActionQueryQueryXmlFileLookup";
            btActionQueryQueryXmlFileLookup.Size = new System.Drawing.Size(37, 25);
            btActionQueryQueryXmlFileLookup.TabIndex = 127;
            btActionQueryQueryXmlFileLookup.Text = "...";
            btActionQueryQueryXmlFileLookup.UseVisualStyleBackColor = true;
            btActionQueryQueryXmlFileLookup.Click += new System.EventHandler(btActionQueryQueryXmlFileLookup_Click);
            // 
            // txActionQueryQueryXmlFile
            // 
            txActionQueryQueryXmlFile.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txActionQueryQueryXmlFile.Location = new System.Drawing.Point(23, 338);
            txActionQueryQueryXmlFile.Name = "txActionQueryQueryXmlFile";
            txActionQueryQueryXmlFile.Size = new System.Drawing.Size(421, 22);
            txActionQueryQueryXmlFile.TabIndex = 126;
            toolTip1.SetToolTip(txActionQueryQueryXmlFile, "Enter the filename for the XML output.\r\n\r\n\\Export\\data.xml");
            txActionQueryQueryXmlFile.TextChanged += new System.EventHandler(txActionQueryQueryXmlFile_TextChanged);
            // 
            // ckActionQueryQueryXmlFile
            // 
            ckActionQueryQueryXmlFile.AccessibleDescription = "";
            ckActionQueryQueryXmlFile.AutoSize = true;
            ckActionQueryQueryXmlFile.Location = new System.Drawing.Point(23, 313);
            ckActionQueryQueryXmlFile.Name = "ckActionQueryQueryXmlFile";
            ckActionQueryQueryXmlFile.Size = new System.Drawing.Size(58, 21);
            ckActionQueryQueryXmlFile.TabIndex = 125;
            ckActionQueryQueryXmlFile.Text = "XML";
            ckActionQueryQueryXmlFile.UseVisualStyleBackColor = true;
            ckActionQueryQueryXmlFile.CheckedChanged += new System.EventHandler(ckActionQueryQueryXmlFile_CheckedChanged);
            // 
            // btActionQueryQueryJSONFileLookup
            // 
            btActionQueryQueryJSONFileLookup.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btActionQueryQueryJSONFileLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btActionQueryQueryJSONFileLookup.Location = new System.Drawing.Point(453, 283);
            btActionQueryQueryJSONFileLookup.Name = "btActionQueryQueryJSONFileLookup";
            btActionQueryQueryJSONFileLookup.Size = new System.Drawing.Size(37, 25);
            btActionQueryQueryJSONFileLookup.TabIndex = 124;
            btActionQueryQueryJSONFileLookup.Text = "...";
            btActionQueryQueryJSONFileLookup.UseVisualStyleBackColor = true;
            btActionQueryQueryJSONFileLookup.Click += new System.EventHandler(btActionQueryQueryJSONFileLookup_Click);
            // 
            // txActionQueryQueryJSONFile
            // 
            txActionQueryQueryJSONFile.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txActionQueryQueryJSONFile.Location = new System.Drawing.Point(23, 286);
            txActionQueryQueryJSONFile.Name = "txActionQueryQueryJSONFile";
            txActionQueryQueryJSONFile.Size = new System.Drawing.Size(421, 22);
            txActionQueryQueryJSONFile.TabIndex = 123;
            toolTip1.SetToolTip(txActionQueryQueryJSONFile, "Enter the filename for the JSON array output.\r\n\r\n\\Export\\data.json\r\n\r\nThe qu" +
                    "ery output names are used as the JSON names");
            txActionQueryQueryJSONFile.TextChanged += new System.EventHandler(txActionQueryQueryJSONFile_TextChanged);
            // 
            // ckActionQueryQueryJSONlFile
            // 
            ckActionQueryQueryJSONlFile.AccessibleDescription = "";
            ckActionQueryQueryJSONlFile.AutoSize = true;
            ckActionQueryQueryJSONlFile.Location = new System.Drawing.Point(23, 259);
            ckActionQueryQueryJSONlFile.Name = "ckActionQueryQueryJSONlFile";
            ckActionQueryQueryJSONlFile.Size = new System.Drawing.Size(67, 21);
            ckActionQueryQueryJSONlFile.TabIndex = 122;
            ckActionQueryQueryJSONlFile.Text = "JSON";
            ckActionQueryQueryJSONlFile.UseVisualStyleBackColor = true;
            ckActionQueryQueryJSONlFile.CheckedChanged += new System.EventHandler(ckActionQueryQueryJSONlFile_CheckedChanged);
            // 
            // ckActionQueryQueryCsvFileQuotes
            // 
            ckActionQueryQueryCsvFileQuotes.AccessibleDescription = "Quotes";
            ckActionQueryQueryCsvFileQuotes.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            ckActionQueryQueryCsvFileQuotes.AutoSize = true;
            ckActionQueryQueryCsvFileQuotes.Location = new System.Drawing.Point(316, 39);
            ckActionQueryQueryCsvFileQuotes.Name = "ckActionQueryQueryCsvFileQuotes";
            ckActionQueryQueryCsvFileQuotes.Size = new System.Drawing.Size(76, 21);
            ckActionQueryQueryCsvFileQuotes.TabIndex = 121;
            ckActionQueryQueryCsvFileQuotes.Text = "Quotes";
            toolTip1.SetToolTip(ckActionQueryQueryCsvFileQuotes, "Put values in double quotes\r\n");
            ckActionQueryQueryCsvFileQuotes.UseVisualStyleBackColor = true;
            ckActionQueryQueryCsvFileQuotes.CheckedChanged += new System.EventHandler(ckActionQueryQueryCsvFileQuotes_CheckedChanged);
            // 
            // cbActionQueryQueryCsvDelimiter
            // 
            cbActionQueryQueryCsvDelimiter.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            cbActionQueryQueryCsvDelimiter.FormattingEnabled = true;
            cbActionQueryQueryCsvDelimiter.Items.AddRange(new object[] { "Comma", "Tab", "Space", "Fixed", "Blank", "CRLF", "LF", "CR", ";", "Enter Char" });
            cbActionQueryQueryCsvDelimiter.Location = new System.Drawing.Point(86, 35);
            cbActionQueryQueryCsvDelimiter.Name = "cbActionQueryQueryCsvDelimiter";
            cbActionQueryQueryCsvDelimiter.Size = new System.Drawing.Size(84, 24);
            cbActionQueryQueryCsvDelimiter.TabIndex = 120;
            cbActionQueryQueryCsvDelimiter.SelectedIndexChanged += new System.EventHandler(cbActionQueryQueryCsvDelimiter_SelectedIndexChanged);
            cbActionQueryQueryCsvDelimiter.TextChanged += new System.EventHandler(cbActionQueryQueryCsvDelimiter_TextChanged);
            // 
            // label61
            // 
            label61.AccessibleDescription = "FormatCSVDelimiter";
            label61.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            label61.AutoSize = true;
            label61.Location = new System.Drawing.Point(81, 15);
            label61.Name = "label61";
            label61.Size = new System.Drawing.Size(94, 17);
            label61.TabIndex = 119;
            label61.Text = "CSV Delimiter";
            toolTip1.SetToolTip(label61, resources.GetString("label61.ToolTip"));
            // 
            // btActionQueryQueryCsvFileLookup
            // 
            btActionQueryQueryCsvFileLookup.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btActionQueryQueryCsvFileLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btActionQueryQueryCsvFileLookup.Location = new System.Drawing.Point(453, 68);
            btActionQueryQueryCsvFileLookup.Name = "btActionQueryQueryCsvFileLookup";
            btActionQueryQueryCsvFileLookup.Size = new System.Drawing.Size(37, 25);
            btActionQueryQueryCsvFileLookup.TabIndex = 65;
            btActionQueryQueryCsvFileLookup.Text = "...";
            btActionQueryQueryCsvFileLookup.UseVisualStyleBackColor = true;
            btActionQueryQueryCsvFileLookup.Click += new System.EventHandler(btActionQueryQueryCsvFileLookup_Click);
            // 
            // btActionQueryQueryHtmlFileLookup
            // 
            btActionQueryQueryHtmlFileLookup.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btActionQueryQueryHtmlFileLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btActionQueryQueryHtmlFileLookup.Location = new System.Drawing.Point(453, 178);
            btActionQueryQueryHtmlFileLookup.Name = "btActionQueryQueryHtmlFileLookup";
            btActionQueryQueryHtmlFileLookup.Size = new System.Drawing.Size(37, 25);
            btActionQueryQueryHtmlFileLookup.TabIndex = 63;
            btActionQueryQueryHtmlFileLookup.Text = "...";
            btActionQueryQueryHtmlFileLookup.UseVisualStyleBackColor = true;
            btActionQueryQueryHtmlFileLookup.Click += new System.EventHandler(btActionQueryQueryHtmlFileLookup_Click);
            // 
            // txActionQueryQueryCsvFile
            // 
            txActionQueryQueryCsvFile.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txActionQueryQueryCsvFile.Location = new System.Drawing.Point(23, 69);
            txActionQueryQueryCsvFile.Name = "txActionQueryQueryCsvFile";
            txActionQueryQueryCsvFile.Size = new System.Drawing.Size(419, 22);
            txActionQueryQueryCsvFile.TabIndex = 10;
            toolTip1.SetToolTip(txActionQueryQueryCsvFile, resources.GetString("txActionQueryQueryCsvFile.ToolTip"));
            txActionQueryQueryCsvFile.TextChanged += new System.EventHandler(txActionQueryQueryCsvFile_TextChanged);
            // 
            // txActionQueryQueryHtmlFile
            // 
            txActionQueryQueryHtmlFile.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txActionQueryQueryHtmlFile.Location = new System.Drawing.Point(23, 179);
            txActionQueryQueryHtmlFile.Name = "txActionQueryQueryHtmlFile";
            txActionQueryQueryHtmlFile.Size = new System.Drawing.Size(421, 22);
            txActionQueryQueryHtmlFile.TabIndex = 8;
            toolTip1.SetToolTip(txActionQueryQueryHtmlFile, "Enter the filename for the HTML output.\r\n\r\ne.g \\Export\\MyReport.html\r\n\r\nWhen set" +
                    " the Title and Description will appear at the top of the report");
            txActionQueryQueryHtmlFile.TextChanged += new System.EventHandler(txActionQueryQueryHtmlFile_TextChanged);
            // 
            // ckActionQueryQueryCsvFile
            // 
            ckActionQueryQueryCsvFile.AccessibleDescription = "";
            ckActionQueryQueryCsvFile.AutoSize = true;
            ckActionQueryQueryCsvFile.Location = new System.Drawing.Point(23, 38);
            ckActionQueryQueryCsvFile.Name = "ckActionQueryQueryCsvFile";
            ckActionQueryQueryCsvFile.Size = new System.Drawing.Size(57, 21);
            ckActionQueryQueryCsvFile.TabIndex = 5;
            ckActionQueryQueryCsvFile.Text = "CSV";
            ckActionQueryQueryCsvFile.UseVisualStyleBackColor = true;
            ckActionQueryQueryCsvFile.CheckedChanged += new System.EventHandler(ckActionQueryQueryCsvFile_CheckedChanged);
            // 
            // ckActionQueryQueryHtmlFile
            // 
            ckActionQueryQueryHtmlFile.AccessibleDescription = "FormatHTML";
            ckActionQueryQueryHtmlFile.AutoSize = true;
            ckActionQueryQueryHtmlFile.Location = new System.Drawing.Point(23, 153);
            ckActionQueryQueryHtmlFile.Name = "ckActionQueryQueryHtmlFile";
            ckActionQueryQueryHtmlFile.Size = new System.Drawing.Size(68, 21);
            ckActionQueryQueryHtmlFile.TabIndex = 1;
            ckActionQueryQueryHtmlFile.Text = "HTML";
            ckActionQueryQueryHtmlFile.UseVisualStyleBackColor = true;
            ckActionQueryQueryHtmlFile.CheckedChanged += new System.EventHandler(ckActionQueryQueryHtmlFile_CheckedChanged);
            // 
            // txActionQueryQueryReportTitleLookyp
            // 
            txActionQueryQueryReportTitleLookyp.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            txActionQueryQueryReportTitleLookyp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            txActionQueryQueryReportTitleLookyp.Location = new System.Drawing.Point(405, 190);
            txActionQueryQueryReportTitleLookyp.Name = "txActionQueryQueryReportTitleLookyp";
            txActionQueryQueryReportTitleLookyp.Size = new System.Drawing.Size(37, 25);
            txActionQueryQueryReportTitleLookyp.TabIndex = 138;
            txActionQueryQueryReportTitleLookyp.Text = "...";
            txActionQueryQueryReportTitleLookyp.UseVisualStyleBackColor = true;
            txActionQueryQueryReportTitleLookyp.Click += new System.EventHandler(txActionQueryQueryReportTitleLookyp_Click);
            // 
            // txActionQueryQueryReportDescriptionLookup
            // 
            txActionQueryQueryReportDescriptionLookup.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            txActionQueryQueryReportDescriptionLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            txActionQueryQueryReportDescriptionLookup.Location = new System.Drawing.Point(405, 237);
            txActionQueryQueryReportDescriptionLookup.Name = "txActionQueryQueryReportDescriptionLookup";
            txActionQueryQueryReportDescriptionLookup.Size = new System.Drawing.Size(37, 25);
            txActionQueryQueryReportDescriptionLookup.TabIndex = 136;
            txActionQueryQueryReportDescriptionLookup.Text = "...";
            txActionQueryQueryReportDescriptionLookup.UseVisualStyleBackColor = true;
            txActionQueryQueryReportDescriptionLookup.Click += new System.EventHandler(txActionQueryQueryReportDescriptionLookup_Click);
            // 
            // txActionQueryQueryReportPassword
            // 
            txActionQueryQueryReportPassword.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            txActionQueryQueryReportPassword.Location = new System.Drawing.Point(21, 421);
            txActionQueryQueryReportPassword.MaxLength = 60;
            txActionQueryQueryReportPassword.Name = "txActionQueryQueryReportPassword";
            txActionQueryQueryReportPassword.PasswordChar = '*';
            txActionQueryQueryReportPassword.Size = new System.Drawing.Size(151, 22);
            txActionQueryQueryReportPassword.TabIndex = 134;
            toolTip1.SetToolTip(txActionQueryQueryReportPassword, "Protect the Excel or PDF file with a password.");
            txActionQueryQueryReportPassword.TextChanged += new System.EventHandler(txActionQueryQueryReportPassword_TextChanged);
            // 
            // label81
            // 
            label81.AccessibleDescription = "Password";
            label81.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            label81.AutoSize = true;
            label81.Location = new System.Drawing.Point(21, 401);
            label81.Name = "label81";
            label81.Size = new System.Drawing.Size(69, 17);
            label81.TabIndex = 133;
            label81.Text = "Password";
            toolTip1.SetToolTip(label81, "The description to display at the top of Excel XLSX and HTML reports");
            // 
            // txActionQueryQueryReportDescription
            // 
            txActionQueryQueryReportDescription.AcceptsReturn = true;
            txActionQueryQueryReportDescription.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txActionQueryQueryReportDescription.Location = new System.Drawing.Point(20, 237);
            txActionQueryQueryReportDescription.Multiline = true;
            txActionQueryQueryReportDescription.Name = "txActionQueryQueryReportDescription";
            txActionQueryQueryReportDescription.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            txActionQueryQueryReportDescription.Size = new System.Drawing.Size(381, 154);
            txActionQueryQueryReportDescription.TabIndex = 132;
            txActionQueryQueryReportDescription.TextChanged += new System.EventHandler(txActionQueryQueryReportDescription_TextChanged);
            // 
            // label79
            // 
            label79.AccessibleDescription = "Description";
            label79.AutoSize = true;
            label79.Location = new System.Drawing.Point(20, 217);
            label79.Name = "label79";
            label79.Size = new System.Drawing.Size(79, 17);
            label79.TabIndex = 131;
            label79.Text = "Description";
            toolTip1.SetToolTip(label79, "The description to display at the top of Excel XLSX and HTML reports");
            // 
            // txActionQueryQueryReportTitle
            // 
            txActionQueryQueryReportTitle.AccessibleDescription = "";
            txActionQueryQueryReportTitle.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txActionQueryQueryReportTitle.Location = new System.Drawing.Point(20, 192);
            txActionQueryQueryReportTitle.Name = "txActionQueryQueryReportTitle";
            txActionQueryQueryReportTitle.Size = new System.Drawing.Size(381, 22);
            txActionQueryQueryReportTitle.TabIndex = 130;
            txActionQueryQueryReportTitle.TextChanged += new System.EventHandler(txActionQueryQueryReportTitle_TextChanged);
            // 
            // label41
            // 
            label41.AccessibleDescription = "ReportTitle";
            label41.AutoSize = true;
            label41.Location = new System.Drawing.Point(20, 172);
            label41.Name = "label41";
            label41.Size = new System.Drawing.Size(82, 17);
            label41.TabIndex = 121;
            label41.Text = "Report Title";
            toolTip1.SetToolTip(label41, "The title to display at the top of Excel XLSX and HTML reports\r\n");
            // 
            // label64
            // 
            label64.AccessibleDescription = "QueryParameters";
            label64.AutoSize = true;
            label64.Location = new System.Drawing.Point(20, 47);
            label64.Name = "label64";
            label64.Size = new System.Drawing.Size(124, 17);
            label64.TabIndex = 120;
            label64.Text = "Query Parameters";
            toolTip1.SetToolTip(label64, resources.GetString("label64.ToolTip"));
            // 
            // btActionQueryQueryParamsLookup
            // 
            btActionQueryQueryParamsLookup.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btActionQueryQueryParamsLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btActionQueryQueryParamsLookup.Location = new System.Drawing.Point(405, 67);
            btActionQueryQueryParamsLookup.Name = "btActionQueryQueryParamsLookup";
            btActionQueryQueryParamsLookup.Size = new System.Drawing.Size(37, 25);
            btActionQueryQueryParamsLookup.TabIndex = 94;
            btActionQueryQueryParamsLookup.Text = "...";
            btActionQueryQueryParamsLookup.UseVisualStyleBackColor = true;
            btActionQueryQueryParamsLookup.Click += new System.EventHandler(btActionQueryQueryParamsLookup_Click);
            // 
            // txActionQueryQueryParams
            // 
            txActionQueryQueryParams.AcceptsReturn = true;
            txActionQueryQueryParams.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txActionQueryQueryParams.Location = new System.Drawing.Point(20, 67);
            txActionQueryQueryParams.Multiline = true;
            txActionQueryQueryParams.Name = "txActionQueryQueryParams";
            txActionQueryQueryParams.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            txActionQueryQueryParams.Size = new System.Drawing.Size(381, 97);
            txActionQueryQueryParams.TabIndex = 93;
            txActionQueryQueryParams.TextChanged += new System.EventHandler(txActionQueryQueryParams_TextChanged);
            // 
            // btActionQueryQueryBilder
            // 
            btActionQueryQueryBilder.AccessibleDescription = "QueryEdit";
            btActionQueryQueryBilder.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            btActionQueryQueryBilder.Location = new System.Drawing.Point(17, 10);
            btActionQueryQueryBilder.Name = "btActionQueryQueryBilder";
            btActionQueryQueryBilder.Size = new System.Drawing.Size(150, 33);
            btActionQueryQueryBilder.TabIndex = 92;
            btActionQueryQueryBilder.Text = "&Edit Query";
            toolTip1.SetToolTip(btActionQueryQueryBilder, resources.GetString("btActionQueryQueryBilder.ToolTip"));
            btActionQueryQueryBilder.UseVisualStyleBackColor = true;
            btActionQueryQueryBilder.Click += new System.EventHandler(btActionQueryQueryBilder_Click);
            // 
            // tabActionProcess
            // 
            tabActionProcess.AccessibleDescription = "DataModelProcesses";
            tabActionProcess.Controls.Add(btActionProcessParamsLookup);
            tabActionProcess.Controls.Add(label60);
            tabActionProcess.Controls.Add(txActionProcessParams);
            tabActionProcess.Controls.Add(btActionProcessStatusFileLookup);
            tabActionProcess.Controls.Add(btActionProcessStatusFileLookup2);
            tabActionProcess.Controls.Add(label59);
            tabActionProcess.Controls.Add(txActionProcessStatusFile);
            tabActionProcess.Controls.Add(btActionProcessProcessCodeLookup);
            tabActionProcess.Controls.Add(label58);
            tabActionProcess.Controls.Add(txActionProcessProcessCode);
            tabActionProcess.Controls.Add(btActionProcessModuleCodeLookup);
            tabActionProcess.Controls.Add(label57);
            tabActionProcess.Controls.Add(txActionProcessModuleCode);
            tabActionProcess.Controls.Add(btActionProcessProductCodeLookup);
            tabActionProcess.Controls.Add(label56);
            tabActionProcess.Controls.Add(txActionProcessProductCode);
            tabActionProcess.Location = new System.Drawing.Point(4, 25);
            tabActionProcess.Name = "tabActionProcess";
            tabActionProcess.Size = new System.Drawing.Size(950, 448);
            tabActionProcess.TabIndex = 15;
            tabActionProcess.Text = "Process";
            tabActionProcess.UseVisualStyleBackColor = true;
            // 
            // btActionProcessParamsLookup
            // 
            btActionProcessParamsLookup.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btActionProcessParamsLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btActionProcessParamsLookup.Location = new System.Drawing.Point(900, 37);
            btActionProcessParamsLookup.Name = "btActionProcessParamsLookup";
            btActionProcessParamsLookup.Size = new System.Drawing.Size(37, 25);
            btActionProcessParamsLookup.TabIndex = 123;
            btActionProcessParamsLookup.Text = "...";
            btActionProcessParamsLookup.UseVisualStyleBackColor = true;
            btActionProcessParamsLookup.Click += new System.EventHandler(btActionProcessParamsLookup_Click);
            // 
            // label60
            // 
            label60.AccessibleDescription = "DataParameters";
            label60.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            label60.AutoSize = true;
            label60.Location = new System.Drawing.Point(492, 18);
            label60.Name = "label60";
            label60.Size = new System.Drawing.Size(81, 17);
            label60.TabIndex = 122;
            label60.Text = "Parameters";
            // 
            // txActionProcessParams
            // 
            txActionProcessParams.AcceptsReturn = true;
            txActionProcessParams.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            txActionProcessParams.Location = new System.Drawing.Point(497, 38);
            txActionProcessParams.Multiline = true;
            txActionProcessParams.Name = "txActionProcessParams";
            txActionProcessParams.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            txActionProcessParams.Size = new System.Drawing.Size(396, 377);
            txActionProcessParams.TabIndex = 121;
            toolTip1.SetToolTip(txActionProcessParams, resources.GetString("txActionProcessParams.ToolTip"));
            txActionProcessParams.TextChanged += new System.EventHandler(txActionProcessParams_TextChanged);
            // 
            // btActionProcessStatusFileLookup
            // 
            btActionProcessStatusFileLookup.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btActionProcessStatusFileLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btActionProcessStatusFileLookup.Location = new System.Drawing.Point(383, 207);
            btActionProcessStatusFileLookup.Name = "btActionProcessStatusFileLookup";
            btActionProcessStatusFileLookup.Size = new System.Drawing.Size(37, 25);
            btActionProcessStatusFileLookup.TabIndex = 116;
            btActionProcessStatusFileLookup.Text = "...";
            btActionProcessStatusFileLookup.UseVisualStyleBackColor = true;
            btActionProcessStatusFileLookup.Click += new System.EventHandler(btActionProcessStatusFileLookup_Click);
            // 
            // btActionProcessStatusFileLookup2
            // 
            btActionProcessStatusFileLookup2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btActionProcessStatusFileLookup2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btActionProcessStatusFileLookup2.Location = new System.Drawing.Point(427, 207);
            btActionProcessStatusFileLookup2.Name = "btActionProcessStatusFileLookup2";
            btActionProcessStatusFileLookup2.Size = new System.Drawing.Size(37, 25);
            btActionProcessStatusFileLookup2.TabIndex = 115;
            btActionProcessStatusFileLookup2.Text = "...";
            btActionProcessStatusFileLookup2.UseVisualStyleBackColor = true;
            btActionProcessStatusFileLookup2.Click += new System.EventHandler(btActionProcessStatusFileLookup2_Click);
            // 
            // label59
            // 
            label59.AccessibleDescription = "FileStatus";
            label59.AutoSize = true;
            label59.Location = new System.Drawing.Point(13, 188);
            label59.Name = "label59";
            label59.Size = new System.Drawing.Size(74, 17);
            label59.TabIndex = 114;
            label59.Text = "Status File";
            // 
            // txActionProcessStatusFile
            // 
            txActionProcessStatusFile.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txActionProcessStatusFile.Location = new System.Drawing.Point(17, 207);
            txActionProcessStatusFile.Name = "txActionProcessStatusFile";
            txActionProcessStatusFile.Size = new System.Drawing.Size(357, 22);
            txActionProcessStatusFile.TabIndex = 113;
            toolTip1.SetToolTip(txActionProcessStatusFile, resources.GetString("txActionProcessStatusFile.ToolTip"));
            txActionProcessStatusFile.TextChanged += new System.EventHandler(txActionProcessStatusFile_TextChanged);
            // 
            // btActionProcessProcessCodeLookup
            // 
            btActionProcessProcessCodeLookup.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btActionProcessProcessCodeLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btActionProcessProcessCodeLookup.Location = new System.Drawing.Point(383, 148);
            btActionProcessProcessCodeLookup.Name = "btActionProcessProcessCodeLookup";
            btActionProcessProcessCodeLookup.Size = new System.Drawing.Size(37, 25);
            btActionProcessProcessCodeLookup.TabIndex = 106;
            btActionProcessProcessCodeLookup.Text = "...";
            btActionProcessProcessCodeLookup.UseVisualStyleBackColor = true;
            btActionProcessProcessCodeLookup.Click += new System.EventHandler(btActionProcessProcessCodeLookup_Click);
            // 
            // label58
            // 
            label58.AccessibleDescription = "Process";
            label58.AutoSize = true;
            label58.Location = new System.Drawing.Point(17, 130);
            label58.Name = "label58";
            label58.Size = new System.Drawing.Size(59, 17);
            label58.TabIndex = 105;
            label58.Text = "Process";
            // 
            // txActionProcessProcessCode
            // 
            txActionProcessProcessCode.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txActionProcessProcessCode.Location = new System.Drawing.Point(17, 148);
            txActionProcessProcessCode.MaxLength = 100;
            txActionProcessProcessCode.Name = "txActionProcessProcessCode";
            txActionProcessProcessCode.Size = new System.Drawing.Size(357, 22);
            txActionProcessProcessCode.TabIndex = 104;
            toolTip1.SetToolTip(txActionProcessProcessCode, "The Datamodel Process Code.\r\n\r\nYou will need to open the Datamodel to find this co" +
                    "de\r\n\r\n\r\ne.g  \r\n\r\nPostTransactions");
            txActionProcessProcessCode.TextChanged += new System.EventHandler(txActionProcessProcessCode_TextChanged);
            // 
            // btActionProcessModuleCodeLookup
            // 
            btActionProcessModuleCodeLookup.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btActionProcessModuleCodeLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btActionProcessModuleCodeLookup.Location = new System.Drawing.Point(383, 90);
            btActionProcessModuleCodeLookup.Name = "btActionProcessModuleCodeLookup";
            btActionProcessModuleCodeLookup.Size = new System.Drawing.Size(37, 25);
            btActionProcessModuleCodeLookup.TabIndex = 103;
            btActionProcessModuleCodeLookup.Text = "...";
            btActionProcessModuleCodeLookup.UseVisualStyleBackColor = true;
            btActionProcessModuleCodeLookup.Click += new System.EventHandler(btActionProcessModuleCodeLookup_Click);
            // 
            // label57
            // 
            label57.AccessibleDescription = "Module";
            label57.AutoSize = true;
            label57.Location = new System.Drawing.Point(17, 72);
            label57.Name = "label57";
            label57.Size = new System.Drawing.Size(54, 17);
            label57.TabIndex = 102;
            label57.Text = "Module";
            // 
            // txActionProcessModuleCode
            // 
            txActionProcessModuleCode.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txActionProcessModuleCode.Location = new System.Drawing.Point(17, 90);
            txActionProcessModuleCode.MaxLength = 100;
            txActionProcessModuleCode.Name = "txActionProcessModuleCode";
            txActionProcessModuleCode.Size = new System.Drawing.Size(357, 22);
            txActionProcessModuleCode.TabIndex = 101;
            toolTip1.SetToolTip(txActionProcessModuleCode, "The Datamodel Process Module Code.\r\n\r\nYou will need to open the Datamodel to find " +
                    "this code\r\n\r\n\r\ne.g  \r\n\r\nJournals");
            txActionProcessModuleCode.TextChanged += new System.EventHandler(txActionProcessModuleCode_TextChanged);
            // 
            // btActionProcessProductCodeLookup
            // 
            btActionProcessProductCodeLookup.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btActionProcessProductCodeLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btActionProcessProductCodeLookup.Location = new System.Drawing.Point(383, 37);
            btActionProcessProductCodeLookup.Name = "btActionProcessProductCodeLookup";
            btActionProcessProductCodeLookup.Size = new System.Drawing.Size(37, 25);
            btActionProcessProductCodeLookup.TabIndex = 97;
            btActionProcessProductCodeLookup.Text = "...";
            btActionProcessProductCodeLookup.UseVisualStyleBackColor = true;
            btActionProcessProductCodeLookup.Click += new System.EventHandler(btActionProcessProductCodeLookup_Click);
            // 
            // label56
            // 
            label56.AccessibleDescription = "ProductCode";
            label56.AutoSize = true;
            label56.Location = new System.Drawing.Point(17, 15);
            label56.Name = "label56";
            label56.Size = new System.Drawing.Size(94, 17);
            label56.TabIndex = 96;
            label56.Text = "Product Code";
            // 
            // txActionProcessProductCode
            // 
            txActionProcessProductCode.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txActionProcessProductCode.Location = new System.Drawing.Point(17, 38);
            txActionProcessProductCode.MaxLength = 100;
            txActionProcessProductCode.Name = "txActionProcessProductCode";
            txActionProcessProductCode.Size = new System.Drawing.Size(357, 22);
            txActionProcessProductCode.TabIndex = 95;
            toolTip1.SetToolTip(txActionProcessProductCode, "The unique Datamodel Product Code.  \r\n\r\nThis only makes sense if the Datamodel has" +
                    " processes defined.");
            txActionProcessProductCode.TextChanged += new System.EventHandler(txActionProcessProductCode_TextChanged);
            // 
            // tabActionPdfMerge
            // 
            tabActionPdfMerge.AccessibleDescription = "FormatPDFMerge";
            tabActionPdfMerge.Controls.Add(btActionPdfMergeSaveAsFile);
            tabActionPdfMerge.Controls.Add(btActionPdfMergeFooter);
            tabActionPdfMerge.Controls.Add(label71);
            tabActionPdfMerge.Controls.Add(txActionPdfMergeFooter);
            tabActionPdfMerge.Controls.Add(btActionPdfMergeFileList);
            tabActionPdfMerge.Controls.Add(ckActionPdfMergeProtect);
            tabActionPdfMerge.Controls.Add(btActionPdfMergeAuthor);
            tabActionPdfMerge.Controls.Add(label70);
            tabActionPdfMerge.Controls.Add(txActionPdfMergeAuthor);
            tabActionPdfMerge.Controls.Add(btActionPdfMergeSubject);
            tabActionPdfMerge.Controls.Add(label69);
            tabActionPdfMerge.Controls.Add(txActionPdfMergeSubject);
            tabActionPdfMerge.Controls.Add(btActionPdfMergeTitle);
            tabActionPdfMerge.Controls.Add(label68);
            tabActionPdfMerge.Controls.Add(txActionPdfMergeTitle);
            tabActionPdfMerge.Controls.Add(label67);
            tabActionPdfMerge.Controls.Add(txActionPdfMergeFileList);
            tabActionPdfMerge.Controls.Add(label65);
            tabActionPdfMerge.Controls.Add(btActionPdfMergeSaveAs);
            tabActionPdfMerge.Controls.Add(txActionPdfMergeSaveAs);
            tabActionPdfMerge.Controls.Add(label66);
            tabActionPdfMerge.Controls.Add(txActionPdfMergePassword);
            tabActionPdfMerge.Location = new System.Drawing.Point(4, 25);
            tabActionPdfMerge.Name = "tabActionPdfMerge";
            tabActionPdfMerge.Padding = new System.Windows.Forms.Padding(3);
            tabActionPdfMerge.Size = new System.Drawing.Size(950, 448);
            tabActionPdfMerge.TabIndex = 16;
            tabActionPdfMerge.Text = "PDF Merge";
            tabActionPdfMerge.UseVisualStyleBackColor = true;
            // 
            // btActionPdfMergeSaveAsFile
            // 
            btActionPdfMergeSaveAsFile.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btActionPdfMergeSaveAsFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btActionPdfMergeSaveAsFile.Location = new System.Drawing.Point(407, 28);
            btActionPdfMergeSaveAsFile.Name = "btActionPdfMergeSaveAsFile";
            btActionPdfMergeSaveAsFile.Size = new System.Drawing.Size(37, 25);
            btActionPdfMergeSaveAsFile.TabIndex = 140;
            btActionPdfMergeSaveAsFile.Text = "...";
            btActionPdfMergeSaveAsFile.UseVisualStyleBackColor = true;
            btActionPdfMergeSaveAsFile.Click += new System.EventHandler(btActionPdfMergeSaveAsFile_Click);
            // 
            // btActionPdfMergeFooter
            // 
            btActionPdfMergeFooter.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btActionPdfMergeFooter.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btActionPdfMergeFooter.Location = new System.Drawing.Point(407, 242);
            btActionPdfMergeFooter.Name = "btActionPdfMergeFooter";
            btActionPdfMergeFooter.Size = new System.Drawing.Size(37, 25);
            btActionPdfMergeFooter.TabIndex = 139;
            btActionPdfMergeFooter.Text = "...";
            btActionPdfMergeFooter.UseVisualStyleBackColor = true;
            btActionPdfMergeFooter.Click += new System.EventHandler(btActionPdfMergeFooter_Click);
            // 
            // label71
            // 
            label71.AccessibleDescription = "Footer";
            label71.AutoSize = true;
            label71.Location = new System.Drawing.Point(15, 223);
            label71.Name = "label71";
            label71.Size = new System.Drawing.Size(49, 17);
            label71.TabIndex = 138;
            label71.Text = "Footer";
            toolTip1.SetToolTip(label71, resources.GetString("label71.ToolTip"));
            // 
            // txActionPdfMergeFooter
            // 
            txActionPdfMergeFooter.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txActionPdfMergeFooter.Location = new System.Drawing.Point(15, 243);
            txActionPdfMergeFooter.Name = "txActionPdfMergeFooter";
            txActionPdfMergeFooter.Size = new System.Drawing.Size(381, 22);
            txActionPdfMergeFooter.TabIndex = 137;
            txActionPdfMergeFooter.TextChanged += new System.EventHandler(txActionPdfMergeFooter_TextChanged);
            // 
            // btActionPdfMergeFileList
            // 
            btActionPdfMergeFileList.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btActionPdfMergeFileList.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btActionPdfMergeFileList.Location = new System.Drawing.Point(905, 48);
            btActionPdfMergeFileList.Name = "btActionPdfMergeFileList";
            btActionPdfMergeFileList.Size = new System.Drawing.Size(37, 27);
            btActionPdfMergeFileList.TabIndex = 136;
            btActionPdfMergeFileList.Text = "...";
            btActionPdfMergeFileList.UseVisualStyleBackColor = true;
            btActionPdfMergeFileList.Click += new System.EventHandler(btActionPdfMergeFileList_Click);
            // 
            // ckActionPdfMergeProtect
            // 
            ckActionPdfMergeProtect.AccessibleDescription = "SecurityProtect";
            ckActionPdfMergeProtect.AutoSize = true;
            ckActionPdfMergeProtect.Location = new System.Drawing.Point(322, 297);
            ckActionPdfMergeProtect.Name = "ckActionPdfMergeProtect";
            ckActionPdfMergeProtect.Size = new System.Drawing.Size(75, 21);
            ckActionPdfMergeProtect.TabIndex = 135;
            ckActionPdfMergeProtect.Text = "Protect";
            toolTip1.SetToolTip(ckActionPdfMergeProtect, "When protected a PDF can not be printed, or modified\r\n");
            ckActionPdfMergeProtect.UseVisualStyleBackColor = true;
            ckActionPdfMergeProtect.CheckedChanged += new System.EventHandler(ckActionPdfMergeProtect_CheckedChanged);
            // 
            // btActionPdfMergeAuthor
            // 
            btActionPdfMergeAuthor.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btActionPdfMergeAuthor.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btActionPdfMergeAuthor.Location = new System.Drawing.Point(407, 182);
            btActionPdfMergeAuthor.Name = "btActionPdfMergeAuthor";
            btActionPdfMergeAuthor.Size = new System.Drawing.Size(37, 25);
            btActionPdfMergeAuthor.TabIndex = 134;
            btActionPdfMergeAuthor.Text = "...";
            btActionPdfMergeAuthor.UseVisualStyleBackColor = true;
            btActionPdfMergeAuthor.Click += new System.EventHandler(btActionPdfMergeAuthor_Click);
            // 
            // label70
            // 
            label70.AccessibleDescription = "Author";
            label70.AutoSize = true;
            label70.Location = new System.Drawing.Point(15, 162);
            label70.Name = "label70";
            label70.Size = new System.Drawing.Size(50, 17);
            label70.TabIndex = 133;
            label70.Text = "Author";
            // 
            // txActionPdfMergeAuthor
            // 
            txActionPdfMergeAuthor.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txActionPdfMergeAuthor.Location = new System.Drawing.Point(15, 182);
            txActionPdfMergeAuthor.Name = "txActionPdfMergeAuthor";
            txActionPdfMergeAuthor.Size = new System.Drawing.Size(381, 22);
            txActionPdfMergeAuthor.TabIndex = 132;
            txActionPdfMergeAuthor.TextChanged += new System.EventHandler(txActionPdfMergeAuthor_TextChanged);
            // 
            // btActionPdfMergeSubject
            // 
            btActionPdfMergeSubject.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btActionPdfMergeSubject.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btActionPdfMergeSubject.Location = new System.Drawing.Point(407, 128);
            btActionPdfMergeSubject.Name = "btActionPdfMergeSubject";
            btActionPdfMergeSubject.Size = new System.Drawing.Size(37, 25);
            btActionPdfMergeSubject.TabIndex = 131;
            btActionPdfMergeSubject.Text = "...";
            btActionPdfMergeSubject.UseVisualStyleBackColor = true;
            btActionPdfMergeSubject.Click += new System.EventHandler(btActionPdfMergeSubject_Click);
            // 
            // label69
            // 
            label69.AccessibleDescription = "Subject";
            label69.AutoSize = true;
            label69.Location = new System.Drawing.Point(15, 110);
            label69.Name = "label69";
            label69.Size = new System.Drawing.Size(55, 17);
            label69.TabIndex = 130;
            label69.Text = "Subject";
            // 
            // txActionPdfMergeSubject
            // 
            txActionPdfMergeSubject.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txActionPdfMergeSubject.Location = new System.Drawing.Point(15, 130);
            txActionPdfMergeSubject.Name = "txActionPdfMergeSubject";
            txActionPdfMergeSubject.Size = new System.Drawing.Size(381, 22);
            txActionPdfMergeSubject.TabIndex = 129;
            txActionPdfMergeSubject.TextChanged += new System.EventHandler(txActionPdfMergeSubject_TextChanged);
            // 
            // btActionPdfMergeTitle
            // 
            btActionPdfMergeTitle.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btActionPdfMergeTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btActionPdfMergeTitle.Location = new System.Drawing.Point(407, 78);
            btActionPdfMergeTitle.Name = "btActionPdfMergeTitle";
            btActionPdfMergeTitle.Size = new System.Drawing.Size(37, 25);
            btActionPdfMergeTitle.TabIndex = 128;
            btActionPdfMergeTitle.Text = "...";
            btActionPdfMergeTitle.UseVisualStyleBackColor = true;
            btActionPdfMergeTitle.Click += new System.EventHandler(btActionPdfMergeTitle_Click);
            // 
            // label68
            // 
            label68.AccessibleDescription = "Title";
            label68.AutoSize = true;
            label68.Location = new System.Drawing.Point(15, 60);
            label68.Name = "label68";
            label68.Size = new System.Drawing.Size(35, 17);
            label68.TabIndex = 127;
            label68.Text = "Title";
            // 
            // txActionPdfMergeTitle
            // 
            txActionPdfMergeTitle.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txActionPdfMergeTitle.Location = new System.Drawing.Point(15, 80);
            txActionPdfMergeTitle.Name = "txActionPdfMergeTitle";
            txActionPdfMergeTitle.Size = new System.Drawing.Size(381, 22);
            txActionPdfMergeTitle.TabIndex = 126;
            txActionPdfMergeTitle.TextChanged += new System.EventHandler(txActionPdfMergeTitle_TextChanged);
            // 
            // label67
            // 
            label67.AccessibleDescription = "FileList";
            label67.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            label67.AutoSize = true;
            label67.Location = new System.Drawing.Point(512, 28);
            label67.Name = "label67";
            label67.Size = new System.Drawing.Size(56, 17);
            label67.TabIndex = 125;
            label67.Text = "File List";
            toolTip1.SetToolTip(label67, resources.GetString("label67.ToolTip"));
            // 
            // txActionPdfMergeFileList
            // 
            txActionPdfMergeFileList.AcceptsReturn = true;
            txActionPdfMergeFileList.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            txActionPdfMergeFileList.Location = new System.Drawing.Point(515, 48);
            txActionPdfMergeFileList.Multiline = true;
            txActionPdfMergeFileList.Name = "txActionPdfMergeFileList";
            txActionPdfMergeFileList.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            txActionPdfMergeFileList.Size = new System.Drawing.Size(381, 357);
            txActionPdfMergeFileList.TabIndex = 124;
            txActionPdfMergeFileList.TextChanged += new System.EventHandler(txActionPdfMergeFileList_TextChanged);
            // 
            // label65
            // 
            label65.AccessibleDescription = "SaveAs";
            label65.AutoSize = true;
            label65.Location = new System.Drawing.Point(15, 8);
            label65.Name = "label65";
            label65.Size = new System.Drawing.Size(60, 17);
            label65.TabIndex = 123;
            label65.Text = "Save As";
            toolTip1.SetToolTip(label65, "Save PDF as this file name\r\ne.g.\r\nBoardReport.PDF\r\n\r\nor\r\n\r\nReport{_Date.Time.Sec." +
                    "Stamp} {%Account}.CSV");
            // 
            // btActionPdfMergeSaveAs
            // 
            btActionPdfMergeSaveAs.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btActionPdfMergeSaveAs.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btActionPdfMergeSaveAs.Location = new System.Drawing.Point(450, 28);
            btActionPdfMergeSaveAs.Name = "btActionPdfMergeSaveAs";
            btActionPdfMergeSaveAs.Size = new System.Drawing.Size(37, 25);
            btActionPdfMergeSaveAs.TabIndex = 122;
            btActionPdfMergeSaveAs.Text = "...";
            btActionPdfMergeSaveAs.UseVisualStyleBackColor = true;
            btActionPdfMergeSaveAs.Click += new System.EventHandler(btActionPdfMergeSaveAs_Click);
            // 
            // txActionPdfMergeSaveAs
            // 
            txActionPdfMergeSaveAs.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txActionPdfMergeSaveAs.Location = new System.Drawing.Point(15, 28);
            txActionPdfMergeSaveAs.Name = "txActionPdfMergeSaveAs";
            txActionPdfMergeSaveAs.Size = new System.Drawing.Size(381, 22);
            txActionPdfMergeSaveAs.TabIndex = 121;
            txActionPdfMergeSaveAs.TextChanged += new System.EventHandler(txActionPdfMergeSaveAs_TextChanged);
            // 
            // label66
            // 
            label66.AccessibleDescription = "Password";
            label66.AutoSize = true;
            label66.Location = new System.Drawing.Point(15, 277);
            label66.Name = "label66";
            label66.Size = new System.Drawing.Size(69, 17);
            label66.TabIndex = 120;
            label66.Text = "Password";
            toolTip1.SetToolTip(label66, "Password protect the PDF file.  \r\n\r\nYou will need this password to open the PDF");
            // 
            // txActionPdfMergePassword
            // 
            txActionPdfMergePassword.Location = new System.Drawing.Point(15, 297);
            txActionPdfMergePassword.MaxLength = 100;
            txActionPdfMergePassword.Name = "txActionPdfMergePassword";
            txActionPdfMergePassword.PasswordChar = '*';
            txActionPdfMergePassword.Size = new System.Drawing.Size(207, 22);
            txActionPdfMergePassword.TabIndex = 119;
            txActionPdfMergePassword.TextChanged += new System.EventHandler(txActionPdfMergePassword_TextChanged);
            // 
            // tabActionBackup
            // 
            tabActionBackup.AccessibleDescription = "Backup";
            tabActionBackup.Controls.Add(ckActionBackupZip);
            tabActionBackup.Controls.Add(btActionBackupSaveAsFile);
            tabActionBackup.Controls.Add(label72);
            tabActionBackup.Controls.Add(btActionBackupSave);
            tabActionBackup.Controls.Add(txActionBackupSaveAs);
            tabActionBackup.Location = new System.Drawing.Point(4, 25);
            tabActionBackup.Name = "tabActionBackup";
            tabActionBackup.Padding = new System.Windows.Forms.Padding(3);
            tabActionBackup.Size = new System.Drawing.Size(950, 448);
            tabActionBackup.TabIndex = 17;
            tabActionBackup.Text = "Backup";
            tabActionBackup.UseVisualStyleBackColor = true;
            // 
            // ckActionBackupZip
            // 
            ckActionBackupZip.AccessibleDescription = "";
            ckActionBackupZip.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            ckActionBackupZip.AutoSize = true;
            ckActionBackupZip.Location = new System.Drawing.Point(22, 67);
            ckActionBackupZip.Name = "ckActionBackupZip";
            ckActionBackupZip.Size = new System.Drawing.Size(51, 21);
            ckActionBackupZip.TabIndex = 145;
            ckActionBackupZip.Text = "ZIP";
            ckActionBackupZip.UseVisualStyleBackColor = true;
            ckActionBackupZip.CheckedChanged += new System.EventHandler(ckActionBackupZip_CheckedChanged);
            // 
            // btActionBackupSaveAsFile
            // 
            btActionBackupSaveAsFile.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btActionBackupSaveAsFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btActionBackupSaveAsFile.Location = new System.Drawing.Point(408, 35);
            btActionBackupSaveAsFile.Name = "btActionBackupSaveAsFile";
            btActionBackupSaveAsFile.Size = new System.Drawing.Size(37, 25);
            btActionBackupSaveAsFile.TabIndex = 144;
            btActionBackupSaveAsFile.Text = "...";
            btActionBackupSaveAsFile.UseVisualStyleBackColor = true;
            btActionBackupSaveAsFile.Click += new System.EventHandler(btActionBackupSaveAsFile_Click);
            // 
            // label72
            // 
            label72.AccessibleDescription = "SaveAs";
            label72.AutoSize = true;
            label72.Location = new System.Drawing.Point(22, 15);
            label72.Name = "label72";
            label72.Size = new System.Drawing.Size(60, 17);
            label72.TabIndex = 143;
            label72.Text = "Save As";
            toolTip1.SetToolTip(label72, resources.GetString("label72.ToolTip"));
            // 
            // btActionBackupSave
            // 
            btActionBackupSave.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btActionBackupSave.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btActionBackupSave.Location = new System.Drawing.Point(452, 35);
            btActionBackupSave.Name = "btActionBackupSave";
        }
    }
}
