/*
 * Lays out the publisher save-as, caching and query tab controls, hooking each edit to its change
 * handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using galrarix.Library;
using System.Windows.Forms;

namespace galrarix.Windows.Scheduler
{
    public partial class ScheduleTask : Form
    {
        /// <summary>
        /// Longer tooltip texts come from the form's resources via the manager created first.
        /// </summary>
        private void InitializeComponentPart4()
        {

			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScheduleTask));

			// 
			// grActionPublisherPageMedia
			// 
			this.grActionPublisherPageMedia.Controls.Add(this.txActionPublisherSaveAsExcelSheetName);
			this.grActionPublisherPageMedia.Controls.Add(this.ckActionPublisherSaveAsExcelAppend);
			this.grActionPublisherPageMedia.Controls.Add(this.cbActionPublisherSaveAsCsvEncode);
			this.grActionPublisherPageMedia.Controls.Add(this.label84);
			this.grActionPublisherPageMedia.Controls.Add(this.ckActionPublisherSaveAsCsvQuotes);
			this.grActionPublisherPageMedia.Controls.Add(this.cbActionPublisherSaveAsCsvDelimiter);
			this.grActionPublisherPageMedia.Controls.Add(this.label62);
			this.grActionPublisherPageMedia.Controls.Add(this.ckActionPublisherSaveAsCsvHeader);
			this.grActionPublisherPageMedia.Controls.Add(this.btActionPublisherReportRefLookupImage);
			this.grActionPublisherPageMedia.Controls.Add(this.btActionPublisherReportRefLookupWord);
			this.grActionPublisherPageMedia.Controls.Add(this.btActionPublisherReportRefLookupHTML);
			this.grActionPublisherPageMedia.Controls.Add(this.btActionPublisherReportRefLookupExcel);
			this.grActionPublisherPageMedia.Controls.Add(this.txActionPublisherSaveAsCSV);
			this.grActionPublisherPageMedia.Controls.Add(this.btActionPublisherReportRefLookupPDF);
			this.grActionPublisherPageMedia.Controls.Add(this.txActionPublisherSaveAsWord);
			this.grActionPublisherPageMedia.Controls.Add(this.txActionPublisherSaveAsHTML);
			this.grActionPublisherPageMedia.Controls.Add(this.txActionPublisherSaveAsExcel);
			this.grActionPublisherPageMedia.Controls.Add(this.txActionPublisherSaveAsPDF);
			this.grActionPublisherPageMedia.Controls.Add(this.ckActionPublisherPageMediaCSV);
			this.grActionPublisherPageMedia.Controls.Add(this.ckActionPublisherPageMediaWord);
			this.grActionPublisherPageMedia.Controls.Add(this.ckActionPublisherPageMediaExcel);
			this.grActionPublisherPageMedia.Controls.Add(this.ckActionPublisherPageMediaPDF);
			this.grActionPublisherPageMedia.Controls.Add(this.ckActionPublisherPageMediaHTML);
			this.grActionPublisherPageMedia.Location = new System.Drawing.Point(447, 7);
			this.grActionPublisherPageMedia.Name = "grActionPublisherPageMedia";
			this.grActionPublisherPageMedia.Size = new System.Drawing.Size(493, 396);
			this.grActionPublisherPageMedia.TabIndex = 85;
			this.grActionPublisherPageMedia.TabStop = false;
			this.grActionPublisherPageMedia.Text = "Save As";
			// 
			// btActionPublisherReportRefLookupJSON
			// 
			this.btActionPublisherReportRefLookupJSON.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this.btActionPublisherReportRefLookupJSON.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.btActionPublisherReportRefLookupJSON.Location = new Point(452, 366);
			this.btActionPublisherReportRefLookupJSON.Name = "btActionPublisherReportRefLookupJSON";
			this.btActionPublisherReportRefLookupJSON.Size = new Size(37, 25);
			this.btActionPublisherReportRefLookupJSON.TabIndex = 148;
			this.btActionPublisherReportRefLookupJSON.Text = "...";
			this.btActionPublisherReportRefLookupJSON.UseVisualStyleBackColor = true;
			this.btActionPublisherReportRefLookupJSON.Click += new EventHandler(this.btActionPublisherReportRefLookupJSON_Click);
			// 
			// txActionPublisherSaveAsJSON
			// 
			this.txActionPublisherSaveAsJSON.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txActionPublisherSaveAsJSON.Location = new Point(24, 366);
			this.txActionPublisherSaveAsJSON.Name = "txActionPublisherSaveAsJSON";
			this.txActionPublisherSaveAsJSON.Size = new Size(421, 22);
			this.txActionPublisherSaveAsJSON.TabIndex = 147;
			this.txActionPublisherSaveAsJSON.TextChanged += new EventHandler(this.txActionPublisherSaveAsJSON_TextChanged);
			// 
			// ckActionPublisherPageMediaJSON
			// 
			this.ckActionPublisherPageMediaJSON.AccessibleDescription = "";
			this.ckActionPublisherPageMediaJSON.AutoSize = true;
			this.ckActionPublisherPageMediaJSON.Location = new Point(24, 338);
			this.ckActionPublisherPageMediaJSON.Name = "ckActionPublisherPageMediaJSON";
			this.ckActionPublisherPageMediaJSON.Size = new Size(107, 21);
			this.ckActionPublisherPageMediaJSON.TabIndex = 146;
			this.ckActionPublisherPageMediaJSON.Text = "JSON / XML";
			this.toolTip1.SetToolTip(this.ckActionPublisherPageMediaJSON, "Based on the file extension save as JSON or XML\r\n\r\ne.g.    filename.json or filename" +
        ".xml\r\n\r\nJSON files use the Query Output Names for their names.");
			this.ckActionPublisherPageMediaJSON.UseVisualStyleBackColor = true;
			this.ckActionPublisherPageMediaJSON.CheckedChanged += new EventHandler(this.ckActionPublisherPageMediaJSON_CheckedChanged);
			// 
			// ckActionPublisherSaveAsPDFAppend
			// 
			this.ckActionPublisherSaveAsPDFAppend.AccessibleDescription = "DataAppend";
			this.ckActionPublisherSaveAsPDFAppend.AutoSize = true;
			this.ckActionPublisherSaveAsPDFAppend.Location = new Point(122, 21);
			this.ckActionPublisherSaveAsPDFAppend.Name = "ckActionPublisherSaveAsPDFAppend";
			this.ckActionPublisherSaveAsPDFAppend.Size = new Size(79, 21);
			this.ckActionPublisherSaveAsPDFAppend.TabIndex = 145;
			this.ckActionPublisherSaveAsPDFAppend.Text = "Append";
			this.toolTip1.SetToolTip(this.ckActionPublisherSaveAsPDFAppend, "Append to the existing PDF file or create it if it does not exist.\r\n \r\nUse with Qu" +
        "ery Combinations to produce one PDF report with sections for every query output v" +
        "alue.");
			this.ckActionPublisherSaveAsPDFAppend.UseVisualStyleBackColor = true;
			this.ckActionPublisherSaveAsPDFAppend.CheckedChanged += new EventHandler(this.ckActionPublisherSaveAsPDFAppend_CheckedChanged);
			// 
			// button2
			// 
			this.button2.AccessibleDescription = "";
			this.button2.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this.button2.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.button2.Location = new Point(450, 80);
			this.button2.Name = "button2";
			this.button2.Size = new Size(37, 25);
			this.button2.TabIndex = 144;
			this.button2.Text = "...";
			this.button2.UseVisualStyleBackColor = true;
			// 
			// label88
			// 
			this.label88.AccessibleDescription = "SheetName";
			this.label88.AutoSize = true;
			this.label88.Location = new Point(242, 80);
			this.label88.Name = "label88";
			this.label88.Size = new Size(86, 17);
			this.label88.TabIndex = 143;
			this.label88.Text = "Sheet Name";
			this.toolTip1.SetToolTip(this.label88, resources.GetString("label88.ToolTip"));
			// 
			// txActionPublisherSaveAsExcelSheetName
			// 
			this.txActionPublisherSaveAsExcelSheetName.AccessibleDescription = "";
			this.txActionPublisherSaveAsExcelSheetName.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txActionPublisherSaveAsExcelSheetName.Location = new Point(342, 80);
			this.txActionPublisherSaveAsExcelSheetName.Name = "txActionPublisherSaveAsExcelSheetName";
			this.txActionPublisherSaveAsExcelSheetName.Size = new Size(99, 22);
			this.txActionPublisherSaveAsExcelSheetName.TabIndex = 142;
			this.txActionPublisherSaveAsExcelSheetName.TextChanged += new EventHandler(this.txActionPublisherSaveAsExcelSheetName_TextChanged);
			// 
			// ckActionPublisherSaveAsExcelAppend
			// 
			this.ckActionPublisherSaveAsExcelAppend.AccessibleDescription = "DataAppend";
			this.ckActionPublisherSaveAsExcelAppend.AutoSize = true;
			this.ckActionPublisherSaveAsExcelAppend.Location = new Point(122, 80);
			this.ckActionPublisherSaveAsExcelAppend.Name = "ckActionPublisherSaveAsExcelAppend";
			this.ckActionPublisherSaveAsExcelAppend.Size = new Size(79, 21);
			this.ckActionPublisherSaveAsExcelAppend.TabIndex = 141;
			this.ckActionPublisherSaveAsExcelAppend.Text = "Append";
			this.toolTip1.SetToolTip(this.ckActionPublisherSaveAsExcelAppend, resources.GetString("ckActionPublisherSaveAsExcelAppend.ToolTip"));
			this.ckActionPublisherSaveAsExcelAppend.UseVisualStyleBackColor = true;
			this.ckActionPublisherSaveAsExcelAppend.CheckedChanged += new EventHandler(this.ckActionPublisherSaveAsExcelAppend_CheckedChanged);
			// 
			// cbActionPublisherSaveAsCsvEncode
			// 
			this.cbActionPublisherSaveAsCsvEncode.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right));
			this.cbActionPublisherSaveAsCsvEncode.FormattingEnabled = true;
			this.cbActionPublisherSaveAsCsvEncode.Items.AddRange(new object[] {
            "",
            "ANSI",
            "Unicode",
            "UTF7",
            "UTF8",
            "UTF16",
            "UTF32",
            "Shift-JIS",
            "BigEndianUnicode",
            "BOM",
            "Code Page No. e.g. 932",
            "iso code e.g. iso-2022-jp"});
			this.cbActionPublisherSaveAsCsvEncode.Location = new Point(215, 271);
			this.cbActionPublisherSaveAsCsvEncode.Name = "cbActionPublisherSaveAsCsvEncode";
			this.cbActionPublisherSaveAsCsvEncode.Size = new Size(107, 24);
			this.cbActionPublisherSaveAsCsvEncode.TabIndex = 140;
			this.cbActionPublisherSaveAsCsvEncode.SelectedIndexChanged += new EventHandler(this.cbActionPublisherSaveAsCsvEncode_SelectedIndexChanged);
			this.cbActionPublisherSaveAsCsvEncode.TextChanged += new EventHandler(this.cbActionPublisherSaveAsCsvEncode_TextChanged);
			// 
			// label84
			// 
			this.label84.AccessibleDescription = "DataEncoding";
			this.label84.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this.label84.AutoSize = true;
			this.label84.Location = new Point(215, 251);
			this.label84.Name = "label84";
			this.label84.Size = new Size(67, 17);
			this.label84.TabIndex = 139;
			this.label84.Text = "Encoding";
			this.toolTip1.SetToolTip(this.label84, "The text encoding to use when creating the CSV file.\r\n");
			// 
			// ckActionPublisherSaveAsCsvQuotes
			// 
			this.ckActionPublisherSaveAsCsvQuotes.AccessibleDescription = "Quotes";
			this.ckActionPublisherSaveAsCsvQuotes.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this.ckActionPublisherSaveAsCsvQuotes.AutoSize = true;
			this.ckActionPublisherSaveAsCsvQuotes.Location = new Point(341, 276);
			this.ckActionPublisherSaveAsCsvQuotes.Name = "ckActionPublisherSaveAsCsvQuotes";
			this.ckActionPublisherSaveAsCsvQuotes.Size = new Size(76, 21);
			this.ckActionPublisherSaveAsCsvQuotes.TabIndex = 121;
			this.ckActionPublisherSaveAsCsvQuotes.Text = "Quotes";
			this.toolTip1.SetToolTip(this.ckActionPublisherSaveAsCsvQuotes, "Put values in double quotes\r\n");
			this.ckActionPublisherSaveAsCsvQuotes.UseVisualStyleBackColor = true;
			this.ckActionPublisherSaveAsCsvQuotes.CheckedChanged += new EventHandler(this.ckActionPublisherSaveAsCsvQuotes_CheckedChanged);
			// 
			// cbActionPublisherSaveAsCsvDelimiter
			// 
			this.cbActionPublisherSaveAsCsvDelimiter.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right));
			this.cbActionPublisherSaveAsCsvDelimiter.FormattingEnabled = true;
			this.cbActionPublisherSaveAsCsvDelimiter.Items.AddRange(new object[] {
            "Comma",
            "Tab",
            "Space",
            "Blank",
            "Fixed",
            ";",
            "CRLF",
            "LF",
            "CR",
            "Enter Char"});
			this.cbActionPublisherSaveAsCsvDelimiter.Location = new Point(102, 271);
			this.cbActionPublisherSaveAsCsvDelimiter.Name = "cbActionPublisherSaveAsCsvDelimiter";
			this.cbActionPublisherSaveAsCsvDelimiter.Size = new Size(84, 24);
			this.cbActionPublisherSaveAsCsvDelimiter.TabIndex = 120;
			this.cbActionPublisherSaveAsCsvDelimiter.SelectedIndexChanged += new EventHandler(this.cbActionPublisherSaveAsCsvDelimiter_SelectedIndexChanged);
			this.cbActionPublisherSaveAsCsvDelimiter.TextChanged += new EventHandler(this.cbActionPublisherSaveAsCsvDelimiter_TextChanged);
			// 
			// label62
			// 
			this.label62.AccessibleDescription = "FormatCSVDelimiter";
			this.label62.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this.label62.AutoSize = true;
			this.label62.Location = new Point(99, 251);
			this.label62.Name = "label62";
			this.label62.Size = new Size(94, 17);
			this.label62.TabIndex = 119;
			this.label62.Text = "CSV Delimiter";
			this.toolTip1.SetToolTip(this.label62, resources.GetString("label62.ToolTip"));
			// 
			// ckActionPublisherSaveAsCsvHeader
			// 
			this.ckActionPublisherSaveAsCsvHeader.AccessibleDescription = "HeaderRow";
			this.ckActionPublisherSaveAsCsvHeader.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this.ckActionPublisherSaveAsCsvHeader.AutoSize = true;
			this.ckActionPublisherSaveAsCsvHeader.Location = new Point(341, 251);
			this.ckActionPublisherSaveAsCsvHeader.Name = "ckActionPublisherSaveAsCsvHeader";
			this.ckActionPublisherSaveAsCsvHeader.Size = new Size(108, 21);
			this.ckActionPublisherSaveAsCsvHeader.TabIndex = 118;
			this.ckActionPublisherSaveAsCsvHeader.Text = "Header Row";
			this.toolTip1.SetToolTip(this.ckActionPublisherSaveAsCsvHeader, "Does the CSV file have a Header Row at the start\r\n");
			this.ckActionPublisherSaveAsCsvHeader.UseVisualStyleBackColor = true;
			this.ckActionPublisherSaveAsCsvHeader.CheckedChanged += new EventHandler(this.ckActionPublisherSaveAsCsvHeader_CheckedChanged);
			// 
			// btActionPublisherReportRefLookupImage
			// 
			this.btActionPublisherReportRefLookupImage.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this.btActionPublisherReportRefLookupImage.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.btActionPublisherReportRefLookupImage.Location = new Point(452, 305);
			this.btActionPublisherReportRefLookupImage.Name = "btActionPublisherReportRefLookupImage";
			this.btActionPublisherReportRefLookupImage.Size = new Size(37, 25);
			this.btActionPublisherReportRefLookupImage.TabIndex = 65;
			this.btActionPublisherReportRefLookupImage.Text = "...";
			this.btActionPublisherReportRefLookupImage.UseVisualStyleBackColor = true;
			this.btActionPublisherReportRefLookupImage.Click += new EventHandler(this.btActionPublisherReportRefLookupImage_Click);
			// 
			// btActionPublisherReportRefLookupWord
			// 
			this.btActionPublisherReportRefLookupWord.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this.btActionPublisherReportRefLookupWord.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.btActionPublisherReportRefLookupWord.Location = new Point(450, 224);
			this.btActionPublisherReportRefLookupWord.Name = "btActionPublisherReportRefLookupWord";
			this.btActionPublisherReportRefLookupWord.Size = new Size(37, 25);
			this.btActionPublisherReportRefLookupWord.TabIndex = 64;
			this.btActionPublisherReportRefLookupWord.Text = "...";
			this.btActionPublisherReportRefLookupWord.UseVisualStyleBackColor = true;
			this.btActionPublisherReportRefLookupWord.Click += new EventHandler(this.btActionPublisherReportRefLookupWord_Click);
			// 
			// btActionPublisherReportRefLookupHTML
			// 
			this.btActionPublisherReportRefLookupHTML.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this.btActionPublisherReportRefLookupHTML.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.btActionPublisherReportRefLookupHTML.Location = new Point(450, 168);
			this.btActionPublisherReportRefLookupHTML.Name = "btActionPublisherReportRefLookupHTML";
			this.btActionPublisherReportRefLookupHTML.Size = new Size(37, 25);
			this.btActionPublisherReportRefLookupHTML.TabIndex = 63;
			this.btActionPublisherReportRefLookupHTML.Text = "...";
			this.btActionPublisherReportRefLookupHTML.UseVisualStyleBackColor = true;
			this.btActionPublisherReportRefLookupHTML.Click += new EventHandler(this.btActionPublisherReportRefLookupHTML_Click);
			// 
			// btActionPublisherReportRefLookupExcel
			// 
			this.btActionPublisherReportRefLookupExcel.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this.btActionPublisherReportRefLookupExcel.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.btActionPublisherReportRefLookupExcel.Location = new Point(450, 108);
			this.btActionPublisherReportRefLookupExcel.Name = "btActionPublisherReportRefLookupExcel";
			this.btActionPublisherReportRefLookupExcel.Size = new Size(37, 25);
			this.btActionPublisherReportRefLookupExcel.TabIndex = 62;
			this.btActionPublisherReportRefLookupExcel.Text = "...";
			this.btActionPublisherReportRefLookupExcel.UseVisualStyleBackColor = true;
			this.btActionPublisherReportRefLookupExcel.Click += new EventHandler(this.btActionPublisherReportRefLookupExcel_Click);
			// 
			// txActionPublisherSaveAsCSV
			// 
			this.txActionPublisherSaveAsCSV.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txActionPublisherSaveAsCSV.Location = new Point(24, 305);
			this.txActionPublisherSaveAsCSV.Name = "txActionPublisherSaveAsCSV";
			this.txActionPublisherSaveAsCSV.Size = new Size(419, 22);
			this.txActionPublisherSaveAsCSV.TabIndex = 10;
			this.toolTip1.SetToolTip(this.txActionPublisherSaveAsCSV, resources.GetString("txActionPublisherSaveAsCSV.ToolTip"));
			this.txActionPublisherSaveAsCSV.TextChanged += new EventHandler(this.txActionPublisherSaveAsCSV_TextChanged);
			// 
			// btActionPublisherReportRefLookupPDF
			// 
			this.btActionPublisherReportRefLookupPDF.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this.btActionPublisherReportRefLookupPDF.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.btActionPublisherReportRefLookupPDF.Location = new Point(448, 44);
			this.btActionPublisherReportRefLookupPDF.Name = "btActionPublisherReportRefLookupPDF";
			this.btActionPublisherReportRefLookupPDF.Size = new Size(37, 25);
			this.btActionPublisherReportRefLookupPDF.TabIndex = 61;
			this.btActionPublisherReportRefLookupPDF.Text = "...";
			this.btActionPublisherReportRefLookupPDF.UseVisualStyleBackColor = true;
			this.btActionPublisherReportRefLookupPDF.Click += new EventHandler(this.btActionPublisherReportRefLookupPDF_Click);
			// 
			// txActionPublisherSaveAsWord
			// 
			this.txActionPublisherSaveAsWord.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txActionPublisherSaveAsWord.Location = new Point(22, 224);
			this.txActionPublisherSaveAsWord.Name = "txActionPublisherSaveAsWord";
			this.txActionPublisherSaveAsWord.Size = new Size(421, 22);
			this.txActionPublisherSaveAsWord.TabIndex = 9;
			this.txActionPublisherSaveAsWord.TextChanged += new EventHandler(this.txActionPublisherSaveAsWord_TextChanged);
			// 
			// txActionPublisherSaveAsHTML
			// 
			this.txActionPublisherSaveAsHTML.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txActionPublisherSaveAsHTML.Location = new Point(22, 168);
			this.txActionPublisherSaveAsHTML.Name = "txActionPublisherSaveAsHTML";
			this.txActionPublisherSaveAsHTML.Size = new Size(421, 22);
			this.txActionPublisherSaveAsHTML.TabIndex = 8;
			this.txActionPublisherSaveAsHTML.TextChanged += new EventHandler(this.txActionPublisherSaveAsHTML_TextChanged);
			// 
			// txActionPublisherSaveAsExcel
			// 
			this.txActionPublisherSaveAsExcel.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txActionPublisherSaveAsExcel.Location = new Point(22, 110);
			this.txActionPublisherSaveAsExcel.Name = "txActionPublisherSaveAsExcel";
			this.txActionPublisherSaveAsExcel.Size = new Size(421, 22);
			this.txActionPublisherSaveAsExcel.TabIndex = 7;
			this.toolTip1.SetToolTip(this.txActionPublisherSaveAsExcel, resources.GetString("txActionPublisherSaveAsExcel.ToolTip"));
			this.txActionPublisherSaveAsExcel.TextChanged += new EventHandler(this.txActionPublisherSaveAsExcel_TextChanged);
			// 
			// txActionPublisherSaveAsPDF
			// 
			this.txActionPublisherSaveAsPDF.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txActionPublisherSaveAsPDF.Location = new Point(20, 46);
			this.txActionPublisherSaveAsPDF.Name = "txActionPublisherSaveAsPDF";
			this.txActionPublisherSaveAsPDF.Size = new Size(421, 22);
			this.txActionPublisherSaveAsPDF.TabIndex = 6;
			this.toolTip1.SetToolTip(this.txActionPublisherSaveAsPDF, resources.GetString("txActionPublisherSaveAsPDF.ToolTip"));
			this.txActionPublisherSaveAsPDF.TextChanged += new EventHandler(this.txActionPublisherSaveAsPDF_TextChanged);
			// 
			// ckActionPublisherPageMediaCSV
			// 
			this.ckActionPublisherPageMediaCSV.AccessibleDescription = "";
			this.ckActionPublisherPageMediaCSV.AutoSize = true;
			this.ckActionPublisherPageMediaCSV.Location = new Point(24, 268);
			this.ckActionPublisherPageMediaCSV.Name = "ckActionPublisherPageMediaCSV";
			this.ckActionPublisherPageMediaCSV.Size = new Size(57, 21);
			this.ckActionPublisherPageMediaCSV.TabIndex = 5;
			this.ckActionPublisherPageMediaCSV.Text = "CSV";
			this.ckActionPublisherPageMediaCSV.UseVisualStyleBackColor = true;
			this.ckActionPublisherPageMediaCSV.CheckedChanged += new EventHandler(this.ckActionPublisherPageMediaCSV_CheckedChanged);
			// 
			// ckActionPublisherPageMediaWord
			// 
			this.ckActionPublisherPageMediaWord.AccessibleDescription = "OfficeWord";
			this.ckActionPublisherPageMediaWord.AutoSize = true;
			this.ckActionPublisherPageMediaWord.Location = new Point(22, 196);
			this.ckActionPublisherPageMediaWord.Name = "ckActionPublisherPageMediaWord";
			this.ckActionPublisherPageMediaWord.Size = new Size(64, 21);
			this.ckActionPublisherPageMediaWord.TabIndex = 4;
			this.ckActionPublisherPageMediaWord.Text = "Word";
			this.ckActionPublisherPageMediaWord.UseVisualStyleBackColor = true;
			this.ckActionPublisherPageMediaWord.CheckedChanged += new EventHandler(this.ckActionPublisherPageMediaWord_CheckedChanged);
			// 
			// ckActionPublisherPageMediaExcel
			// 
			this.ckActionPublisherPageMediaExcel.AccessibleDescription = "Excel";
			this.ckActionPublisherPageMediaExcel.AutoSize = true;
			this.ckActionPublisherPageMediaExcel.Location = new Point(22, 80);
			this.ckActionPublisherPageMediaExcel.Name = "ckActionPublisherPageMediaExcel";
			this.ckActionPublisherPageMediaExcel.Size = new Size(63, 21);
			this.ckActionPublisherPageMediaExcel.TabIndex = 3;
			this.ckActionPublisherPageMediaExcel.Text = "Excel";
			this.ckActionPublisherPageMediaExcel.UseVisualStyleBackColor = true;
			this.ckActionPublisherPageMediaExcel.CheckedChanged += new EventHandler(this.ckActionPublisherPageMediaExcel_CheckedChanged);
			// 
			// ckActionPublisherPageMediaPDF
			// 
			this.ckActionPublisherPageMediaPDF.AccessibleDescription = "FormatPDF";
			this.ckActionPublisherPageMediaPDF.AutoSize = true;
			this.ckActionPublisherPageMediaPDF.Location = new Point(22, 21);
			this.ckActionPublisherPageMediaPDF.Name = "ckActionPublisherPageMediaPDF";
			this.ckActionPublisherPageMediaPDF.Size = new Size(57, 21);
			this.ckActionPublisherPageMediaPDF.TabIndex = 2;
			this.ckActionPublisherPageMediaPDF.Text = "PDF";
			this.ckActionPublisherPageMediaPDF.UseVisualStyleBackColor = true;
			this.ckActionPublisherPageMediaPDF.CheckedChanged += new EventHandler(this.ckActionPublisherPageMediaPDF_CheckedChanged);
			// 
			// ckActionPublisherPageMediaHTML
			// 
			this.ckActionPublisherPageMediaHTML.AccessibleDescription = "FormatHTML";
			this.ckActionPublisherPageMediaHTML.AutoSize = true;
			this.ckActionPublisherPageMediaHTML.Location = new Point(22, 139);
			this.ckActionPublisherPageMediaHTML.Name = "ckActionPublisherPageMediaHTML";
			this.ckActionPublisherPageMediaHTML.Size = new Size(68, 21);
			this.ckActionPublisherPageMediaHTML.TabIndex = 1;
			this.ckActionPublisherPageMediaHTML.Text = "HTML";
			this.ckActionPublisherPageMediaHTML.UseVisualStyleBackColor = true;
			this.ckActionPublisherPageMediaHTML.CheckedChanged += new EventHandler(this.ckActionPublisherPageMediaHTML_CheckedChanged);
			// 
			// txActionPublisherLookup
			// 
			this.txActionPublisherLookup.AccessibleDescription = "Publisher";
			this.txActionPublisherLookup.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this.txActionPublisherLookup.Location = new Point(263, 83);
			this.txActionPublisherLookup.Name = "txActionPublisherLookup";
			this.txActionPublisherLookup.Size = new Size(130, 27);
			this.txActionPublisherLookup.TabIndex = 137;
			this.txActionPublisherLookup.Text = "Publisher";
			this.txActionPublisherLookup.UseVisualStyleBackColor = true;
			this.txActionPublisherLookup.Click += new EventHandler(this.txActionPublisherLookup_Click);
			// 
			// txActionPublisherQueryPwd
			// 
			this.txActionPublisherQueryPwd.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left));
			this.txActionPublisherQueryPwd.Location = new Point(17, 423);
			this.txActionPublisherQueryPwd.MaxLength = 60;
			this.txActionPublisherQueryPwd.Name = "txActionPublisherQueryPwd";
			this.txActionPublisherQueryPwd.PasswordChar = '*';
			this.txActionPublisherQueryPwd.Size = new Size(151, 22);
			this.txActionPublisherQueryPwd.TabIndex = 136;
			this.txActionPublisherQueryPwd.TextChanged += new EventHandler(this.txActionPublisherQueryPwd_TextChanged);
			// 
			// label82
			// 
			this.label82.AccessibleDescription = "Password";
			this.label82.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left));
			this.label82.AutoSize = true;
			this.label82.Location = new Point(17, 403);
			this.label82.Name = "label82";
			this.label82.Size = new Size(69, 17);
			this.label82.TabIndex = 135;
			this.label82.Text = "Password";
			this.toolTip1.SetToolTip(this.label82, "Protect files like Excel or PDF with a password.\r\nIf left blank the password set" +
        " in the publisher report will be used.\r\n");
			// 
			// btActionPublisherQueryParamsLookup
			// 
			this.btActionPublisherQueryParamsLookup.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this.btActionPublisherQueryParamsLookup.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.btActionPublisherQueryParamsLookup.Location = new Point(403, 117);
			this.btActionPublisherQueryParamsLookup.Name = "btActionPublisherQueryParamsLookup";
			this.btActionPublisherQueryParamsLookup.Size = new Size(37, 25);
			this.btActionPublisherQueryParamsLookup.TabIndex = 88;
			this.btActionPublisherQueryParamsLookup.Text = "...";
			this.btActionPublisherQueryParamsLookup.UseVisualStyleBackColor = true;
			this.btActionPublisherQueryParamsLookup.Click += new EventHandler(this.btActionPublisherQueryParamsLookup_Click);
			// 
			// label7
			// 
			this.label7.AccessibleDescription = "QueryParameters";
			this.label7.AutoSize = true;
			this.label7.Location = new Point(15, 97);
			this.label7.Name = "label7";
			this.label7.Size = new Size(124, 17);
			this.label7.TabIndex = 87;
			this.label7.Text = "Query Parameters";
			this.toolTip1.SetToolTip(this.label7, resources.GetString("label7.ToolTip"));
			// 
			// txActionPublisherQueryParams
			// 
			this.txActionPublisherQueryParams.AcceptsReturn = true;
			this.txActionPublisherQueryParams.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
			this.txActionPublisherQueryParams.Location = new Point(15, 117);
			this.txActionPublisherQueryParams.Multiline = true;
			this.txActionPublisherQueryParams.Name = "txActionPublisherQueryParams";
			this.txActionPublisherQueryParams.ScrollBars = ScrollBars.Both;
			this.txActionPublisherQueryParams.Size = new Size(381, 282);
			this.txActionPublisherQueryParams.TabIndex = 86;
			this.txActionPublisherQueryParams.TextChanged += new EventHandler(this.txActionPublisherQueryParams_TextChanged);
			// 
			// btActionPublisherReportLookup
			// 
			this.btActionPublisherReportLookup.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this.btActionPublisherReportLookup.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.btActionPublisherReportLookup.Location = new Point(403, 50);
			this.btActionPublisherReportLookup.Name = "btActionPublisherReportLookup";
			this.btActionPublisherReportLookup.Size = new Size(37, 25);
			this.btActionPublisherReportLookup.TabIndex = 60;
			this.btActionPublisherReportLookup.Text = "...";
			this.btActionPublisherReportLookup.UseVisualStyleBackColor = true;
			this.btActionPublisherReportLookup.Click += new EventHandler(this.btActionPublisherReportLookup_Click);
			// 
			// lbActionPublisherCode
			// 
			this.lbActionPublisherCode.AccessibleDescription = "ReportCode";
			this.lbActionPublisherCode.AutoSize = true;
			this.lbActionPublisherCode.Location = new Point(15, 32);
			this.lbActionPublisherCode.Name = "lbActionPublisherCode";
			this.lbActionPublisherCode.Size = new Size(88, 17);
			this.lbActionPublisherCode.TabIndex = 1;
			this.lbActionPublisherCode.Text = "Report Code";
			this.toolTip1.SetToolTip(this.lbActionPublisherCode, resources.GetString("lbActionPublisherCode.ToolTip"));
			// 
			// txActionPublisherReportCode
			// 
			this.txActionPublisherReportCode.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txActionPublisherReportCode.Location = new Point(15, 52);
			this.txActionPublisherReportCode.MaxLength = 100;
			this.txActionPublisherReportCode.Name = "txActionPublisherReportCode";
			this.txActionPublisherReportCode.Size = new Size(381, 22);
			this.txActionPublisherReportCode.TabIndex = 0;
			this.txActionPublisherReportCode.TextChanged += new EventHandler(this.txActionPublisherReportCode_TextChanged);
			// 
			// tabActionPublisherCache
			// 
			this.tabActionPublisherCache.AccessibleDescription = "Caching";
			this.tabActionPublisherCache.Controls.Add(this.groupBox35);
			this.tabActionPublisherCache.Controls.Add(this.cbActionPublisherCacheLanguage);
			this.tabActionPublisherCache.Controls.Add(this.label193);
			this.tabActionPublisherCache.Controls.Add(this.label92);
			this.tabActionPublisherCache.Controls.Add(this.txActionPublisherCacheTimeoutSec);
			this.tabActionPublisherCache.Controls.Add(this.btActionPublisherCacheParamsLookup);
			this.tabActionPublisherCache.Controls.Add(this.label48);
			this.tabActionPublisherCache.Controls.Add(this.txActionPublisherCacheParams);
			this.tabActionPublisherCache.Controls.Add(this.btActionPublisherCacheCodeLookup);
			this.tabActionPublisherCache.Controls.Add(this.label49);
			this.tabActionPublisherCache.Controls.Add(this.txActionPublisherCacheCode);
			this.tabActionPublisherCache.Location = new Point(4, 25);
			this.tabActionPublisherCache.Name = "tabActionPublisherCache";
			this.tabActionPublisherCache.Size = new Size(950, 448);
			this.tabActionPublisherCache.TabIndex = 14;
			this.tabActionPublisherCache.Text = "Caching";
			this.tabActionPublisherCache.UseVisualStyleBackColor = true;
			// 
			// groupBox35
			// 
			this.groupBox35.AccessibleDescription = "Method";
			this.groupBox35.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.groupBox35.Controls.Add(this.opActionPublisherMethodJalranex);
			this.groupBox35.Controls.Add(this.opActionPublisherMethodDefault);
			this.groupBox35.Controls.Add(this.opActionPublisherMethodChrome);
			this.groupBox35.Location = new Point(482, 82);
			this.groupBox35.Margin = new System.Windows.Forms.Padding(2);
			this.groupBox35.Name = "groupBox35";
			this.groupBox35.Padding = new System.Windows.Forms.Padding(2);
			this.groupBox35.Size = new Size(452, 139);
			this.groupBox35.TabIndex = 124;
			this.groupBox35.TabStop = false;
			this.groupBox35.Text = "Method";
			// 
			// opActionPublisherMethodJalranex
			// 
			this.opActionPublisherMethodJalranex.AccessibleDescription = "";
			this.opActionPublisherMethodJalranex.AutoSize = true;
			this.opActionPublisherMethodJalranex.Location = new Point(28, 60);
			this.opActionPublisherMethodJalranex.Margin = new System.Windows.Forms.Padding(2);
			this.opActionPublisherMethodJalranex.Name = "opActionPublisherMethodJalranex";
			this.opActionPublisherMethodJalranex.Size = new Size(106, 21);
			this.opActionPublisherMethodJalranex.TabIndex = 123;
			this.opActionPublisherMethodJalranex.TabStop = true;
			this.opActionPublisherMethodJalranex.Text = "Jalranex";
			this.toolTip1.SetToolTip(this.opActionPublisherMethodJalranex, "Use Jalranex to touch the URL endpoint to trigger the cache. \r\nThis may fail i" +
        "f the APP Server is setup for NTLM in which case Chrome or Edge would be better.\r" +
        "\n");
			this.opActionPublisherMethodJalranex.UseVisualStyleBackColor = true;
			this.opActionPublisherMethodJalranex.CheckedChanged += new EventHandler(this.opActionPublisherMethodJalranex_CheckedChanged);
			// 
			// opActionPublisherMethodDefault
			// 
			this.opActionPublisherMethodDefault.AccessibleDescription = "Automatic";
			this.opActionPublisherMethodDefault.AutoSize = true;
			this.opActionPublisherMethodDefault.Location = new Point(28, 32);
			this.opActionPublisherMethodDefault.Margin = new System.Windows.Forms.Padding(2);
			this.opActionPublisherMethodDefault.Name = "opActionPublisherMethodDefault";
			this.opActionPublisherMethodDefault.Size = new Size(91, 21);
			this.opActionPublisherMethodDefault.TabIndex = 121;
			this.opActionPublisherMethodDefault.TabStop = true;
			this.opActionPublisherMethodDefault.Text = "Automatic";
			this.toolTip1.SetToolTip(this.opActionPublisherMethodDefault, resources.GetString("opActionPublisherMethodDefault.ToolTip"));
			this.opActionPublisherMethodDefault.UseVisualStyleBackColor = true;
			this.opActionPublisherMethodDefault.CheckedChanged += new EventHandler(this.opActionPublisherMethodDefault_CheckedChanged);
			// 
			// opActionPublisherMethodChrome
			// 
			this.opActionPublisherMethodChrome.AutoSize = true;
			this.opActionPublisherMethodChrome.Location = new Point(28, 85);
			this.opActionPublisherMethodChrome.Margin = new System.Windows.Forms.Padding(2);
			this.opActionPublisherMethodChrome.Name = "opActionPublisherMethodChrome";
			this.opActionPublisherMethodChrome.Size = new Size(234, 21);
			this.opActionPublisherMethodChrome.TabIndex = 122;
			this.opActionPublisherMethodChrome.TabStop = true;
			this.opActionPublisherMethodChrome.Text = "Google Chrome / Microsoft Edge";
			this.toolTip1.SetToolTip(this.opActionPublisherMethodChrome, resources.GetString("opActionPublisherMethodChrome.ToolTip"));
			this.opActionPublisherMethodChrome.UseVisualStyleBackColor = true;
			this.opActionPublisherMethodChrome.CheckedChanged += new EventHandler(this.opActionPublisherMethodChrome_CheckedChanged);
			// 
			// cbActionPublisherCacheLanguage
			// 
			this.cbActionPublisherCacheLanguage.FormattingEnabled = true;
			this.cbActionPublisherCacheLanguage.Location = new Point(482, 33);
			this.cbActionPublisherCacheLanguage.Name = "cbActionPublisherCacheLanguage";
			this.cbActionPublisherCacheLanguage.Size = new Size(148, 24);
			this.cbActionPublisherCacheLanguage.TabIndex = 100;
			this.cbActionPublisherCacheLanguage.SelectedIndexChanged += new EventHandler(this.cbActionPublisherCacheLanguage_SelectedIndexChanged);
			this.cbActionPublisherCacheLanguage.TextChanged += new EventHandler(this.cbActionPublisherCacheLanguage_TextChanged);
			// 
			// label193
			// 
			this.label193.AccessibleDescription = "Language";
			this.label193.AutoSize = true;
			this.label193.Location = new Point(479, 13);
			this.label193.Name = "label193";
			this.label193.Size = new Size(72, 17);
			this.label193.TabIndex = 99;
			this.label193.Text = "Language";
			// 
			// label92
			// 
			this.label92.AccessibleDescription = "WaitSecondsTimeout";
			this.label92.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left));
			this.label92.AutoSize = true;
			this.label92.Location = new Point(107, 418);
			this.label92.Name = "label92";
			this.label92.Size = new Size(217, 17);
			this.label92.TabIndex = 96;
			this.label92.Text = "Seconds to wait before timing out";
			// 
			// txActionPublisherCacheTimeoutSec
			// 
			this.txActionPublisherCacheTimeoutSec.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left));
			this.txActionPublisherCacheTimeoutSec.Location = new Point(17, 413);
			this.txActionPublisherCacheTimeoutSec.MaxLength = 100;
			this.txActionPublisherCacheTimeoutSec.Name = "txActionPublisherCacheTimeoutSec";
			this.txActionPublisherCacheTimeoutSec.Size = new Size(81, 22);
			this.txActionPublisherCacheTimeoutSec.TabIndex = 95;
			this.toolTip1.SetToolTip(this.txActionPublisherCacheTimeoutSec, resources.GetString("txActionPublisherCacheTimeoutSec.ToolTip"));
			this.txActionPublisherCacheTimeoutSec.TextChanged += new EventHandler(this.txActionPublisherCacheTimeoutSec_TextChanged);
			// 
			// btActionPublisherCacheParamsLookup
			// 
			this.btActionPublisherCacheParamsLookup.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.btActionPublisherCacheParamsLookup.Location = new Point(407, 100);
			this.btActionPublisherCacheParamsLookup.Name = "btActionPublisherCacheParamsLookup";
			this.btActionPublisherCacheParamsLookup.Size = new Size(37, 25);
			this.btActionPublisherCacheParamsLookup.TabIndex = 94;
			this.btActionPublisherCacheParamsLookup.Text = "...";
			this.btActionPublisherCacheParamsLookup.UseVisualStyleBackColor = true;
			this.btActionPublisherCacheParamsLookup.Click += new EventHandler(this.btActionPublisherCacheParamsLookup_Click);
			// 
			// label48
			// 
			this.label48.AccessibleDescription = "QueryParameters";
			this.label48.AutoSize = true;
			this.label48.Location = new Point(13, 82);
			this.label48.Name = "label48";
			this.label48.Size = new Size(124, 17);
			this.label48.TabIndex = 93;
			this.label48.Text = "Query Parameters";
			this.toolTip1.SetToolTip(this.label48, resources.GetString("label48.ToolTip"));
			// 
			// txActionPublisherCacheParams
			// 
			this.txActionPublisherCacheParams.AcceptsReturn = true;
			this.txActionPublisherCacheParams.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left)));
			this.txActionPublisherCacheParams.Location = new Point(17, 102);
			this.txActionPublisherCacheParams.Multiline = true;
			this.txActionPublisherCacheParams.Name = "txActionPublisherCacheParams";
			this.txActionPublisherCacheParams.ScrollBars = ScrollBars.Both;
			this.txActionPublisherCacheParams.Size = new Size(381, 297);
			this.txActionPublisherCacheParams.TabIndex = 92;
			this.toolTip1.SetToolTip(this.txActionPublisherCacheParams, "\r\n");
			this.txActionPublisherCacheParams.TextChanged += new EventHandler(this.txActionPublisherCacheParams_TextChanged);
			// 
			// btActionPublisherCacheCodeLookup
			// 
			this.btActionPublisherCacheCodeLookup.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.btActionPublisherCacheCodeLookup.Location = new Point(407, 33);
			this.btActionPublisherCacheCodeLookup.Name = "btActionPublisherCacheCodeLookup";
			this.btActionPublisherCacheCodeLookup.Size = new Size(37, 25);
			this.btActionPublisherCacheCodeLookup.TabIndex = 91;
			this.btActionPublisherCacheCodeLookup.Text = "...";
			this.btActionPublisherCacheCodeLookup.UseVisualStyleBackColor = true;
			this.btActionPublisherCacheCodeLookup.Click += new EventHandler(this.btActionPublisherCacheCodeLookup_Click);
			// 
			// label49
			// 
			this.label49.AccessibleDescription = "ReportCode";
			this.label49.AutoSize = true;
			this.label49.Location = new Point(17, 12);
			this.label49.Name = "label49";
			this.label49.Size = new Size(88, 17);
			this.label49.TabIndex = 90;
			this.label49.Text = "Report Code";
			this.toolTip1.SetToolTip(this.label49, resources.GetString("label49.ToolTip"));
			// 
			// txActionPublisherCacheCode
			// 
			this.txActionPublisherCacheCode.Location = new Point(17, 35);
			this.txActionPublisherCacheCode.MaxLength = 100;
			this.txActionPublisherCacheCode.Name = "txActionPublisherCacheCode";
			this.txActionPublisherCacheCode.Size = new Size(381, 22);
			this.txActionPublisherCacheCode.TabIndex = 89;
			this.toolTip1.SetToolTip(this.txActionPublisherCacheCode, resources.GetString("txActionPublisherCacheCode.ToolTip"));
			this.txActionPublisherCacheCode.TextChanged += new EventHandler(this.txActionPublisherCacheCode_TextChanged);
			// 
			// tabActionSellarenlisedQuery
			// 
			this.tabActionSellarenlisedQuery.AccessibleDescription = "SellarenlisedQuery";
			this.tabActionSellarenlisedQuery.AccessibleName = "";
			this.tabActionSellarenlisedQuery.Controls.Add(this.gpActionSellarenlisedQueryDbAction);
			this.tabActionSellarenlisedQuery.Controls.Add(this.gpActionSellarenlisedQueryTableMode);
			this.tabActionSellarenlisedQuery.Controls.Add(this.btActionSellarenlisedQueryLookup);
			this.tabActionSellarenlisedQuery.Controls.Add(this.lbActionSellarenledQueryTableCode);
			this.tabActionSellarenlisedQuery.Controls.Add(this.txActionSellarenlisedQueryTableCode);
			this.tabActionSellarenlisedQuery.Location = new Point(4, 25);
			this.tabActionSellarenlisedQuery.Name = "tabActionSellarenlisedQuery";
			this.tabActionSellarenlisedQuery.Padding = new System.Windows.Forms.Padding(3);
			this.tabActionSellarenlisedQuery.Size = new Size(950, 448);
			this.tabActionSellarenlisedQuery.TabIndex = 1;
			this.tabActionSellarenlisedQuery.Text = "Sellarenlised Query";
			this.tabActionSellarenlisedQuery.UseVisualStyleBackColor = true;
			// 
			// gpActionSellarenlisedQueryDbAction
			// 
			this.gpActionSellarenlisedQueryDbAction.AccessibleDescription = "SchedulerAction";
			this.gpActionSellarenlisedQueryDbAction.Controls.Add(this.opActionSellarenlisedQueryDbShrink);
			this.gpActionSellarenlisedQueryDbAction.Controls.Add(this.opActionSellarenlisedQueryDbRefresh);
			this.gpActionSellarenlisedQueryDbAction.Location = new Point(530, 31);
			this.gpActionSellarenlisedQueryDbAction.Name = "gpActionSellarenlisedQueryDbAction";
			this.gpActionSellarenlisedQueryDbAction.Size = new Size(405, 141);
			this.gpActionSellarenlisedQueryDbAction.TabIndex = 67;
			this.gpActionSellarenlisedQueryDbAction.TabStop = false;
			this.gpActionSellarenlisedQueryDbAction.Text = "Action";
			// 
			// opActionSellarenlisedQueryDbShrink
			// 
			this.opActionSellarenlisedQueryDbShrink.AccessibleDescription = "Shrink";
			this.opActionSellarenlisedQueryDbShrink.AutoSize = true;
			this.opActionSellarenlisedQueryDbShrink.Location = new Point(38, 67);
			this.opActionSellarenlisedQueryDbShrink.Name = "opActionSellarenlisedQueryDbShrink";
			this.opActionSellarenlisedQueryDbShrink.Size = new Size(69, 21);
			this.opActionSellarenlisedQueryDbShrink.TabIndex = 71;
			this.opActionSellarenlisedQueryDbShrink.TabStop = true;
			this.opActionSellarenlisedQueryDbShrink.Text = "Shrink";
			this.toolTip1.SetToolTip(this.opActionSellarenlisedQueryDbShrink, resources.GetString("opActionSellarenlisedQueryDbShrink.ToolTip"));
			this.opActionSellarenlisedQueryDbShrink.UseVisualStyleBackColor = true;
			this.opActionSellarenlisedQueryDbShrink.CheckedChanged += new EventHandler(this.opActionSellarenlisedQueryDbShrink_CheckedChanged);
			// 
			// opActionSellarenlisedQueryDbRefresh
			// 
			this.opActionSellarenlisedQueryDbRefresh.AccessibleDescription = "DataRefreshForceComplete";
			this.opActionSellarenlisedQueryDbRefresh.AutoSize = true;
			this.opActionSellarenlisedQueryDbRefresh.Location = new Point(38, 34);
			this.opActionSellarenlisedQueryDbRefresh.Name = "opActionSellarenlisedQueryDbRefresh";
			this.opActionSellarenlisedQueryDbRefresh.Size = new Size(216, 21);
			this.opActionSellarenlisedQueryDbRefresh.TabIndex = 70;
			this.opActionSellarenlisedQueryDbRefresh.TabStop = true;
			this.opActionSellarenlisedQueryDbRefresh.Text = "Force Complete Data Refresh";
			this.toolTip1.SetToolTip(this.opActionSellarenlisedQueryDbRefresh, resources.GetString("opActionSellarenlisedQueryDbRefresh.ToolTip"));
			this.opActionSellarenlisedQueryDbRefresh.UseVisualStyleBackColor = true;
			this.opActionSellarenlisedQueryDbRefresh.CheckedChanged += new EventHandler(this.opActionSellarenlisedQueryDbRefresh_CheckedChanged);
			// 
			// gpActionSellarenlisedQueryTableMode
			// 
			this.gpActionSellarenlisedQueryTableMode.AccessibleDescription = "Mode";
			this.gpActionSellarenlisedQueryTableMode.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.gpActionSellarenlisedQueryTableMode.Controls.Add(this.ckActionSellarenlisedQueryTableModeUpdateOptions);
			this.gpActionSellarenlisedQueryTableMode.Controls.Add(this.gpActionSellarenlisedQueryTableModeUpdateOptions);
			this.gpActionSellarenlisedQueryTableMode.Controls.Add(this.opActionSellarenlisedQueryTableModeDataForceRefresh);
			this.gpActionSellarenlisedQueryTableMode.Controls.Add(this.opActionSellarenlisedQueryTableModeLock);
			this.gpActionSellarenlisedQueryTableMode.Controls.Add(this.opActionSellarenlisedQueryTableModeUnlock);
			this.gpActionSellarenlisedQueryTableMode.Controls.Add(this.opActionSellarenlisedQueryTableModeDataRefresh);
			this.gpActionSellarenlisedQueryTableMode.Controls.Add(this.opActionSellarenlisedQueryTableModeCleardown);
			this.gpActionSellarenlisedQueryTableMode.Location = new Point(28, 62);
			this.gpActionSellarenlisedQueryTableMode.Name = "gpActionSellarenlisedQueryTableMode";
			this.gpActionSellarenlisedQueryTableMode.Size = new Size(919, 380);
			this.gpActionSellarenlisedQueryTableMode.TabIndex = 66;
			this.gpActionSellarenlisedQueryTableMode.TabStop = false;
			this.gpActionSellarenlisedQueryTableMode.Text = "Mode";
			// 
			// ckActionSellarenlisedQueryTableModeUpdateOptions
			// 
			this.ckActionSellarenlisedQueryTableModeUpdateOptions.AccessibleDescription = "DataUpdateOptions";
			this.ckActionSellarenlisedQueryTableModeUpdateOptions.AutoSize = true;
			this.ckActionSellarenlisedQueryTableModeUpdateOptions.Location = new Point(322, 21);
			this.ckActionSellarenlisedQueryTableModeUpdateOptions.Name = "ckActionSellarenlisedQueryTableModeUpdateOptions";
			this.ckActionSellarenlisedQueryTableModeUpdateOptions.Size = new Size(163, 21);
			this.ckActionSellarenlisedQueryTableModeUpdateOptions.TabIndex = 71;
			this.ckActionSellarenlisedQueryTableModeUpdateOptions.Text = "Data Update Options";
			this.ckActionSellarenlisedQueryTableModeUpdateOptions.UseVisualStyleBackColor = true;
			this.ckActionSellarenlisedQueryTableModeUpdateOptions.CheckedChanged += new EventHandler(this.ckActionSellarenlisedQueryTableModeUpdateOptions_CheckedChanged);
			// 
			// gpActionSellarenlisedQueryTableModeUpdateOptions
			// 
			this.gpActionSellarenlisedQueryTableModeUpdateOptions.AccessibleDescription = "";
			this.gpActionSellarenlisedQueryTableModeUpdateOptions.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
			this.gpActionSellarenlisedQueryTableModeUpdateOptions.Controls.Add(this.btActionSellarenlisedQueryTableModeOutputOverrideLookup);
			this.gpActionSellarenlisedQueryTableModeUpdateOptions.Controls.Add(this.label197);
			this.gpActionSellarenlisedQueryTableModeUpdateOptions.Controls.Add(this.txActionSellarenlisedQueryTableModeOutputOverride);
			this.gpActionSellarenlisedQueryTableModeUpdateOptions.Controls.Add(this.btActionSellarenlisedQueryTableModeDeleteDataCriteriaLookup);
			this.gpActionSellarenlisedQueryTableModeUpdateOptions.Controls.Add(this.label194);
			this.gpActionSellarenlisedQueryTableModeUpdateOptions.Controls.Add(this.txActionSellarenlisedQueryTableModeDeleteDataCriteria);
			this.gpActionSellarenlisedQueryTableModeUpdateOptions.Controls.Add(this.btActionSellarenlisedQueryTableModeUpdateOptionsQueryLookup);
			this.gpActionSellarenlisedQueryTableModeUpdateOptions.Controls.Add(this.label187);
			this.gpActionSellarenlisedQueryTableModeUpdateOptions.Controls.Add(this.txActionSellarenlisedQueryTableModeUpdateOptionsQuery);
			this.gpActionSellarenlisedQueryTableModeUpdateOptions.Controls.Add(this.btActionSellarenlisedQueryTableModeUpdateOptionsOffsetLookup);
			this.gpActionSellarenlisedQueryTableModeUpdateOptions.Controls.Add(this.txActionSellarenlisedQueryTableModeUpdateOptionsOffset);
			this.gpActionSellarenlisedQueryTableModeUpdateOptions.Controls.Add(this.label161);
			this.gpActionSellarenlisedQueryTableModeUpdateOptions.Location = new Point(316, 33);
			this.gpActionSellarenlisedQueryTableModeUpdateOptions.Name = "gpActionSellarenlisedQueryTableModeUpdateOptions";
			this.gpActionSellarenlisedQueryTableModeUpdateOptions.Size = new Size(597, 341);
			this.gpActionSellarenlisedQueryTableModeUpdateOptions.TabIndex = 70;
			this.gpActionSellarenlisedQueryTableModeUpdateOptions.TabStop = false;
			// 
			// btActionSellarenlisedQueryTableModeOutputOverrideLookup
			// 
			this.btActionSellarenlisedQueryTableModeOutputOverrideLookup.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this.btActionSellarenlisedQueryTableModeOutputOverrideLookup.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.btActionSellarenlisedQueryTableModeOutputOverrideLookup.Location = new Point(537, 259);
			this.btActionSellarenlisedQueryTableModeOutputOverrideLookup.Name = "btActionSellarenlisedQueryTableModeOutputOverrideLookup";
			this.btActionSellarenlisedQueryTableModeOutputOverrideLookup.Size = new Size(37, 26);
			this.btActionSellarenlisedQueryTableModeOutputOverrideLookup.TabIndex = 96;
			this.btActionSellarenlisedQueryTableModeOutputOverrideLookup.Text = "...";
			this.btActionSellarenlisedQueryTableModeOutputOverrideLookup.UseVisualStyleBackColor = true;
			this.btActionSellarenlisedQueryTableModeOutputOverrideLookup.Click += new EventHandler(this.btActionSellarenlisedQueryTableModeOutputOverrideLookup_Click);
			// 
			// label197
			// 
			this.label197.AccessibleDescription = "OutputsOverrideValues";
			this.label197.AutoSize = true;
			this.label197.Location = new Point(15, 239);
			this.label197.Name = "label197";
			this.label197.Size = new Size(157, 17);
			this.label197.TabIndex = 95;
			this.label197.Text = "Override Output Values";
			this.toolTip1.SetToolTip(this.label197, resources.GetString("label197.ToolTip"));
			// 
			// txActionSellarenlisedQueryTableModeOutputOverride
			// 
			this.txActionSellarenlisedQueryTableModeOutputOverride.AcceptsReturn = true;
			this.txActionSellarenlisedQueryTableModeOutputOverride.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
			this.txActionSellarenlisedQueryTableModeOutputOverride.Location = new Point(15, 259);
			this.txActionSellarenlisedQueryTableModeOutputOverride.Multiline = true;
			this.txActionSellarenlisedQueryTableModeOutputOverride.Name = "txActionSellarenlisedQueryTableModeOutputOverride";
			this.txActionSellarenlisedQueryTableModeOutputOverride.ScrollBars = ScrollBars.Both;
			this.txActionSellarenlisedQueryTableModeOutputOverride.Size = new Size(512, 76);
			this.txActionSellarenlisedQueryTableModeOutputOverride.TabIndex = 94;
			this.txActionSellarenlisedQueryTableModeOutputOverride.TextChanged += new EventHandler(this.txActionSellarenlisedQueryTableModeOutputOverride_TextChanged);
			// 
			// btActionSellarenlisedQueryTableModeDeleteDataCriteriaLookup
			// 
			this.btActionSellarenlisedQueryTableModeDeleteDataCriteriaLookup.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this.btActionSellarenlisedQueryTableModeDeleteDataCriteriaLookup.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.btActionSellarenlisedQueryTableModeDeleteDataCriteriaLookup.Location = new Point(537, 177);
			this.btActionSellarenlisedQueryTableModeDeleteDataCriteriaLookup.Name = "btActionSellarenlisedQueryTableModeDeleteDataCriteriaLookup";
			this.btActionSellarenlisedQueryTableModeDeleteDataCriteriaLookup.Size = new Size(37, 25);
			this.btActionSellarenlisedQueryTableModeDeleteDataCriteriaLookup.TabIndex = 93;
			this.btActionSellarenlisedQueryTableModeDeleteDataCriteriaLookup.Text = "...";
			this.btActionSellarenlisedQueryTableModeDeleteDataCriteriaLookup.UseVisualStyleBackColor = true;
			this.btActionSellarenlisedQueryTableModeDeleteDataCriteriaLookup.Click += new EventHandler(this.btActionSellarenlisedQueryTableModeDeleteDataCriteriaLookup_Click);
			// 
			// label194
			// 
			this.label194.AccessibleDescription = "DeletionCriteria";
			this.label194.AutoSize = true;
			this.label194.Location = new Point(16, 159);
			this.label194.Name = "label194";
			this.label194.Size = new Size(109, 17);
			this.label194.TabIndex = 92;
			this.label194.Text = "Deletion Criteria";
			this.toolTip1.SetToolTip(this.label194, resources.GetString("label194.ToolTip"));
			// 
			// txActionSellarenlisedQueryTableModeDeleteDataCriteria
			// 
			this.txActionSellarenlisedQueryTableModeDeleteDataCriteria.AcceptsReturn = true;
			this.txActionSellarenlisedQueryTableModeDeleteDataCriteria.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
			this.txActionSellarenlisedQueryTableModeDeleteDataCriteria.Location = new Point(15, 179);
			this.txActionSellarenlisedQueryTableModeDeleteDataCriteria.Multiline = true;
			this.txActionSellarenlisedQueryTableModeDeleteDataCriteria.Name = "txActionSellarenlisedQueryTableModeDeleteDataCriteria";
			this.txActionSellarenlisedQueryTableModeDeleteDataCriteria.ScrollBars = ScrollBars.Both;
			this.txActionSellarenlisedQueryTableModeDeleteDataCriteria.Size = new Size(512, 57);
			this.txActionSellarenlisedQueryTableModeDeleteDataCriteria.TabIndex = 91;
			this.txActionSellarenlisedQueryTableModeDeleteDataCriteria.TextChanged += new EventHandler(this.txActionSellarenlisedQueryTableModeDeleteDataCriteria_TextChanged);
			// 
			// btActionSellarenlisedQueryTableModeUpdateOptionsQueryLookup
			// 
			this.btActionSellarenlisedQueryTableModeUpdateOptionsQueryLookup.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this.btActionSellarenlisedQueryTableModeUpdateOptionsQueryLookup.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.btActionSellarenlisedQueryTableModeUpdateOptionsQueryLookup.Location = new Point(537, 92);
			this.btActionSellarenlisedQueryTableModeUpdateOptionsQueryLookup.Name = "btActionSellarenlisedQueryTableModeUpdateOptionsQueryLookup";
			this.btActionSellarenlisedQueryTableModeUpdateOptionsQueryLookup.Size = new Size(37, 25);
			this.btActionSellarenlisedQueryTableModeUpdateOptionsQueryLookup.TabIndex = 90;
			this.btActionSellarenlisedQueryTableModeUpdateOptionsQueryLookup.Text = "...";
			this.btActionSellarenlisedQueryTableModeUpdateOptionsQueryLookup.UseVisualStyleBackColor = true;
			this.btActionSellarenlisedQueryTableModeUpdateOptionsQueryLookup.Click += new EventHandler(this.btActionSellarenlisedQueryTableModeUpdateOptionsQueryLookup_Click);
			// 
			// label187
			// 
			this.label187.AccessibleDescription = "QueryParameters";
			this.label187.AutoSize = true;
			this.label187.Location = new Point(15, 74);
			this.label187.Name = "label187";
			this.label187.Size = new Size(124, 17);
			this.label187.TabIndex = 89;
			this.label187.Text = "Query Parameters";
			this.toolTip1.SetToolTip(this.label187, resources.GetString("label187.ToolTip"));
			// 
			// txActionSellarenlisedQueryTableModeUpdateOptionsQuery
			// 
			this.txActionSellarenlisedQueryTableModeUpdateOptionsQuery.AcceptsReturn = true;
			this.txActionSellarenlisedQueryTableModeUpdateOptionsQuery.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txActionSellarenlisedQueryTableModeUpdateOptionsQuery.Location = new Point(15, 94);
			this.txActionSellarenlisedQueryTableModeUpdateOptionsQuery.Multiline = true;
			this.txActionSellarenlisedQueryTableModeUpdateOptionsQuery.Name = "txActionSellarenlisedQueryTableModeUpdateOptionsQuery";
			this.txActionSellarenlisedQueryTableModeUpdateOptionsQuery.ScrollBars = ScrollBars.Both;
			this.txActionSellarenlisedQueryTableModeUpdateOptionsQuery.Size = new Size(512, 62);
			this.txActionSellarenlisedQueryTableModeUpdateOptionsQuery.TabIndex = 88;
			this.txActionSellarenlisedQueryTableModeUpdateOptionsQuery.TextChanged += new EventHandler(this.txActionSellarenlisedQueryTableModeUpdateOptionsQuery_TextChanged);
			// 
			// btActionSellarenlisedQueryTableModeUpdateOptionsOffsetLookup
			// 
			this.btActionSellarenlisedQueryTableModeUpdateOptionsOffsetLookup.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this.btActionSellarenlisedQueryTableModeUpdateOptionsOffsetLookup.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.btActionSellarenlisedQueryTableModeUpdateOptionsOffsetLookup.Location = new Point(537, 42);
			this.btActionSellarenlisedQueryTableModeUpdateOptionsOffsetLookup.Name = "btActionSellarenlisedQueryTableModeUpdateOptionsOffsetLookup";
			this.btActionSellarenlisedQueryTableModeUpdateOptionsOffsetLookup.Size = new Size(37, 25);
			this.btActionSellarenlisedQueryTableModeUpdateOptionsOffsetLookup.TabIndex = 62;
			this.btActionSellarenlisedQueryTableModeUpdateOptionsOffsetLookup.Text = "...";
			this.btActionSellarenlisedQueryTableModeUpdateOptionsOffsetLookup.UseVisualStyleBackColor = true;
			this.btActionSellarenlisedQueryTableModeUpdateOptionsOffsetLookup.Click += new EventHandler(this.btActionSellarenlisedQueryTableModeUpdateOptionsOffsetLookup_Click);
			// 
			// txActionSellarenlisedQueryTableModeUpdateOptionsOffset
			// 
			this.txActionSellarenlisedQueryTableModeUpdateOptionsOffset.Location = new Point(15, 44);
		}
    }
}
