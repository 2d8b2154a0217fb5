/*
 * Sets up the controls on the Page, Pivot and Spreadsheet tabs, placing them in their containers
 * and hooking up their event handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;


namespace galrarix.Windows.Query {
    public partial class QueryPublish : Form {

        /// <summary>
        /// Expects every control field to exist already, since it only sets their properties and
        /// does not create them.
        /// </summary>
        private void InitializeComponentPart5() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QueryPublish));
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem(new string[] { "test", "Automatic" }, -1);
            this.tabPage.Controls.Add(this.btPageDesignerQuerySideMoveDown);
            this.tabPage.Controls.Add(this.btPageDesignerQuerySideMoveUp);
            this.tabPage.Controls.Add(this.btPageDesignerQuerySideDelete);
            this.tabPage.Controls.Add(this.btPageDesignerQuerySideNew);
            this.tabPage.Location = new System.Drawing.Point(4, 26);
            this.tabPage.Name = "tabPage";
            this.tabPage.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage.Size = new System.Drawing.Size(964, 685);
            this.tabPage.TabIndex = 11;
            this.tabPage.Text = "Page";
            this.tabPage.UseVisualStyleBackColor = true;
            this.tabPage.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.tabPage_MouseDoubleClick);
            // 
            // btPageDesignerTemplateDown
            // 
            this.btPageDesignerTemplateDown.AccessibleDescription = "|ItemMoveDown";
            this.btPageDesignerTemplateDown.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btPageDesignerTemplateDown.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btPageDesignerTemplateDown.ImageList = this.imageListMain;
            this.btPageDesignerTemplateDown.Location = new System.Drawing.Point(928, 157);
            this.btPageDesignerTemplateDown.Name = "btPageDesignerTemplateDown";
            this.btPageDesignerTemplateDown.Size = new System.Drawing.Size(30, 33);
            this.btPageDesignerTemplateDown.TabIndex = 65;
            this.btPageDesignerTemplateDown.UseVisualStyleBackColor = true;
            this.btPageDesignerTemplateDown.Click += new System.EventHandler(this.btPageDesignerTemplateDown_Click);
            // 
            // imageListMain
            // 
            this.imageListMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListMain.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListMain.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // btPageDesignerTemplateMoveUp
            // 
            this.btPageDesignerTemplateMoveUp.AccessibleDescription = "|ItemMoveUp";
            this.btPageDesignerTemplateMoveUp.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btPageDesignerTemplateMoveUp.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btPageDesignerTemplateMoveUp.ImageList = this.imageListMain;
            this.btPageDesignerTemplateMoveUp.Location = new System.Drawing.Point(928, 117);
            this.btPageDesignerTemplateMoveUp.Name = "btPageDesignerTemplateMoveUp";
            this.btPageDesignerTemplateMoveUp.Size = new System.Drawing.Size(30, 33);
            this.btPageDesignerTemplateMoveUp.TabIndex = 64;
            this.btPageDesignerTemplateMoveUp.UseVisualStyleBackColor = true;
            this.btPageDesignerTemplateMoveUp.Click += new System.EventHandler(this.btPageDesignerTemplateMoveUp_Click);
            // 
            // btPageDesignerTemplateDelete
            // 
            this.btPageDesignerTemplateDelete.AccessibleDescription = "|Delete";
            this.btPageDesignerTemplateDelete.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btPageDesignerTemplateDelete.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btPageDesignerTemplateDelete.ImageList = this.imageListMain;
            this.btPageDesignerTemplateDelete.Location = new System.Drawing.Point(928, 75);
            this.btPageDesignerTemplateDelete.Name = "btPageDesignerTemplateDelete";
            this.btPageDesignerTemplateDelete.Size = new System.Drawing.Size(30, 33);
            this.btPageDesignerTemplateDelete.TabIndex = 63;
            this.btPageDesignerTemplateDelete.UseVisualStyleBackColor = true;
            this.btPageDesignerTemplateDelete.Click += new System.EventHandler(this.btPageDesignerTemplateDelete_Click);
            // 
            // btPageDesignerTemplateSideNew
            // 
            this.btPageDesignerTemplateSideNew.AccessibleDescription = "|ItemNew";
            this.btPageDesignerTemplateSideNew.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btPageDesignerTemplateSideNew.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btPageDesignerTemplateSideNew.ImageList = this.imageListMain;
            this.btPageDesignerTemplateSideNew.Location = new System.Drawing.Point(928, 33);
            this.btPageDesignerTemplateSideNew.Name = "btPageDesignerTemplateSideNew";
            this.btPageDesignerTemplateSideNew.Size = new System.Drawing.Size(30, 33);
            this.btPageDesignerTemplateSideNew.TabIndex = 62;
            this.btPageDesignerTemplateSideNew.UseVisualStyleBackColor = true;
            this.btPageDesignerTemplateSideNew.Click += new System.EventHandler(this.btPageDesignerTemplateSideNew_Click);
            // 
            // lvPageDesignTemplates
            // 
            this.lvPageDesignTemplates.AccessibleDescription = "Name|Media";
            this.lvPageDesignTemplates.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lvPageDesignTemplates.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colName,
            this.colMedia});
            this.lvPageDesignTemplates.FullRowSelect = true;
            this.lvPageDesignTemplates.GridLines = true;
            this.lvPageDesignTemplates.HideSelection = false;
            this.lvPageDesignTemplates.Location = new System.Drawing.Point(20, 33);
            this.lvPageDesignTemplates.MultiSelect = false;
            this.lvPageDesignTemplates.Name = "lvPageDesignTemplates";
            this.lvPageDesignTemplates.Size = new System.Drawing.Size(901, 156);
            this.lvPageDesignTemplates.SmallImageList = this.imageListMain;
            this.lvPageDesignTemplates.TabIndex = 61;
            this.lvPageDesignTemplates.UseCompatibleStateImageBehavior = false;
            this.lvPageDesignTemplates.View = System.Windows.Forms.View.Details;
            this.lvPageDesignTemplates.SelectedIndexChanged += new System.EventHandler(this.lvPageDesignTemplates_SelectedIndexChanged);
            this.lvPageDesignTemplates.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lvPageDesignTemplates_MouseDoubleClick);
            this.lvPageDesignTemplates.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lvPageDesignTemplates_MouseUp);
            // 
            // colName
            // 
            this.colName.Text = "Name";
            this.colName.Width = 200;
            // 
            // colMedia
            // 
            this.colMedia.Text = "Media";
            this.colMedia.Width = 410;
            // 
            // label20
            // 
            this.label20.AccessibleDescription = "Templates";
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(20, 13);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(74, 17);
            this.label20.TabIndex = 60;
            this.label20.Text = "Templates";
            // 
            // lvPageDesignerQueryList
            // 
            this.lvPageDesignerQueryList.AccessibleDescription = "Name|Description";
            this.lvPageDesignerQueryList.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lvPageDesignerQueryList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.clCode,
            this.clTitle});
            this.lvPageDesignerQueryList.FullRowSelect = true;
            this.lvPageDesignerQueryList.GridLines = true;
            this.lvPageDesignerQueryList.HideSelection = false;
            this.lvPageDesignerQueryList.LargeImageList = this.imageListMain;
            this.lvPageDesignerQueryList.Location = new System.Drawing.Point(20, 497);
            this.lvPageDesignerQueryList.MultiSelect = false;
            this.lvPageDesignerQueryList.Name = "lvPageDesignerQueryList";
            this.lvPageDesignerQueryList.Size = new System.Drawing.Size(901, 176);
            this.lvPageDesignerQueryList.SmallImageList = this.imageListMain;
            this.lvPageDesignerQueryList.TabIndex = 32;
            this.toolTip1.SetToolTip(this.lvPageDesignerQueryList, resources.GetString("lvPageDesignerQueryList.ToolTip"));
            this.lvPageDesignerQueryList.UseCompatibleStateImageBehavior = false;
            this.lvPageDesignerQueryList.View = System.Windows.Forms.View.Details;
            this.lvPageDesignerQueryList.SelectedIndexChanged += new System.EventHandler(this.lvPageDesignerQueryList_SelectedIndexChanged);
            this.lvPageDesignerQueryList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lvPageDesignerQueryList_MouseDoubleClick);
            this.lvPageDesignerQueryList.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lvPageDesignerQueryList_MouseUp);
            // 
            // clCode
            // 
            this.clCode.Text = "Name";
            this.clCode.Width = 120;
            // 
            // clTitle
            // 
            this.clTitle.Text = "Description";
            this.clTitle.Width = 500;
            // 
            // ckPageEnabled
            // 
            this.ckPageEnabled.AccessibleDescription = "Enabled";
            this.ckPageEnabled.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.ckPageEnabled.AutoSize = true;
            this.ckPageEnabled.Checked = true;
            this.ckPageEnabled.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckPageEnabled.Location = new System.Drawing.Point(813, 8);
            this.ckPageEnabled.Name = "ckPageEnabled";
            this.ckPageEnabled.Size = new System.Drawing.Size(82, 21);
            this.ckPageEnabled.TabIndex = 59;
            this.ckPageEnabled.Text = "Enabled";
            this.ckPageEnabled.UseVisualStyleBackColor = true;
            // 
            // btPageDesignerQuerySideEdit
            // 
            this.btPageDesignerQuerySideEdit.AccessibleDescription = "|QueryEdit";
            this.btPageDesignerQuerySideEdit.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btPageDesignerQuerySideEdit.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btPageDesignerQuerySideEdit.ImageList = this.imageListMain;
            this.btPageDesignerQuerySideEdit.Location = new System.Drawing.Point(928, 533);
            this.btPageDesignerQuerySideEdit.Name = "btPageDesignerQuerySideEdit";
            this.btPageDesignerQuerySideEdit.Size = new System.Drawing.Size(30, 33);
            this.btPageDesignerQuerySideEdit.TabIndex = 40;
            this.btPageDesignerQuerySideEdit.UseVisualStyleBackColor = true;
            this.btPageDesignerQuerySideEdit.Click += new System.EventHandler(this.btPageDesignerQuerySideEdit_Click);
            // 
            // gpPageDesigner
            // 
            this.gpPageDesigner.AccessibleDescription = "PageDesigner";
            this.gpPageDesigner.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.gpPageDesigner.Controls.Add(this.grPageMediaPdfMerge);
            this.gpPageDesigner.Controls.Add(this.btPageDesignAdvanced);
            this.gpPageDesigner.Controls.Add(this.grPageMedia);
            this.gpPageDesigner.Controls.Add(this.lvPageDesignerSubReports);
            this.gpPageDesigner.Controls.Add(this.gpPageDesignerPreview);
            this.gpPageDesigner.Controls.Add(this.label17);
            this.gpPageDesigner.Controls.Add(this.btPageDesignerEdit);
            this.gpPageDesigner.Controls.Add(this.btPageDesignerClear);
            this.gpPageDesigner.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gpPageDesigner.Location = new System.Drawing.Point(20, 198);
            this.gpPageDesigner.Name = "gpPageDesigner";
            this.gpPageDesigner.Size = new System.Drawing.Size(938, 275);
            this.gpPageDesigner.TabIndex = 39;
            this.gpPageDesigner.TabStop = false;
            this.gpPageDesigner.Text = "Page Designer";
            // 
            // grPageMediaPdfMerge
            // 
            this.grPageMediaPdfMerge.AccessibleDescription = "FormatPDFMerge";
            this.grPageMediaPdfMerge.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.grPageMediaPdfMerge.Controls.Add(this.txPageMediaPDFMergeBookmark);
            this.grPageMediaPdfMerge.Controls.Add(this.label30);
            this.grPageMediaPdfMerge.Controls.Add(this.ckPageMediaPDFMerge);
            this.grPageMediaPdfMerge.Location = new System.Drawing.Point(632, 23);
            this.grPageMediaPdfMerge.Margin = new System.Windows.Forms.Padding(2);
            this.grPageMediaPdfMerge.Name = "grPageMediaPdfMerge";
            this.grPageMediaPdfMerge.Padding = new System.Windows.Forms.Padding(2);
            this.grPageMediaPdfMerge.Size = new System.Drawing.Size(301, 116);
            this.grPageMediaPdfMerge.TabIndex = 87;
            this.grPageMediaPdfMerge.TabStop = false;
            this.grPageMediaPdfMerge.Text = "PDF Merge";
            // 
            // txPageMediaPDFMergeBookmark
            // 
            this.txPageMediaPDFMergeBookmark.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txPageMediaPDFMergeBookmark.Location = new System.Drawing.Point(13, 80);
            this.txPageMediaPDFMergeBookmark.Margin = new System.Windows.Forms.Padding(2);
            this.txPageMediaPDFMergeBookmark.Name = "txPageMediaPDFMergeBookmark";
            this.txPageMediaPDFMergeBookmark.Size = new System.Drawing.Size(277, 23);
            this.txPageMediaPDFMergeBookmark.TabIndex = 88;
            this.txPageMediaPDFMergeBookmark.TextChanged += new System.EventHandler(this.txPageMediaPDFMergeBookmark_TextChanged);
            // 
            // label30
            // 
            this.label30.AccessibleDescription = "Bookmark";
            this.label30.AutoSize = true;
            this.label30.Location = new System.Drawing.Point(10, 58);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(71, 17);
            this.label30.TabIndex = 87;
            this.label30.Text = "Bookmark";
            this.label30.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolTip1.SetToolTip(this.label30, "Create a Bookmark to allow users to jump to the start of this section of the Report.");
            this.label30.UseMnemonic = false;
            // 
            // ckPageMediaPDFMerge
            // 
            this.ckPageMediaPDFMerge.AccessibleDescription = "Enable";
            this.ckPageMediaPDFMerge.AutoSize = true;
            this.ckPageMediaPDFMerge.Location = new System.Drawing.Point(13, 25);
            this.ckPageMediaPDFMerge.Name = "ckPageMediaPDFMerge";
            this.ckPageMediaPDFMerge.Size = new System.Drawing.Size(74, 21);
            this.ckPageMediaPDFMerge.TabIndex = 86;
            this.ckPageMediaPDFMerge.Text = "Enable";
            this.toolTip1.SetToolTip(this.ckPageMediaPDFMerge, "All templates enabled for PDF merge will be combined into one PDF report.");
            this.ckPageMediaPDFMerge.UseVisualStyleBackColor = true;
            this.ckPageMediaPDFMerge.CheckedChanged += new System.EventHandler(this.ckPageMediaPDFMerge_CheckedChanged);
            // 
            // btPageDesignAdvanced
            // 
            this.btPageDesignAdvanced.AccessibleDescription = "SettingsAdvanced";
            this.btPageDesignAdvanced.Location = new System.Drawing.Point(10, 107);
            this.btPageDesignAdvanced.Name = "btPageDesignAdvanced";
            this.btPageDesignAdvanced.Size = new System.Drawing.Size(146, 32);
            this.btPageDesignAdvanced.TabIndex = 85;
            this.btPageDesignAdvanced.Text = "Advanced";
            this.btPageDesignAdvanced.UseVisualStyleBackColor = true;
            this.btPageDesignAdvanced.Click += new System.EventHandler(this.btPageDesignAdvanced_Click);
            // 
            // grPageMedia
            // 
            this.grPageMedia.AccessibleDescription = "Media";
            this.grPageMedia.Controls.Add(this.ckPageMediaImage);
            this.grPageMedia.Controls.Add(this.ckPageMediaWord);
            this.grPageMedia.Controls.Add(this.ckPageMediaExcel);
            this.grPageMedia.Controls.Add(this.ckPageMediaPDF);
            this.grPageMedia.Controls.Add(this.ckPageMediaHTML);
            this.grPageMedia.Controls.Add(this.ckPageMediaDefault);
            this.grPageMedia.Location = new System.Drawing.Point(313, 23);
            this.grPageMedia.Name = "grPageMedia";
            this.grPageMedia.Size = new System.Drawing.Size(300, 116);
            this.grPageMedia.TabIndex = 84;
            this.grPageMedia.TabStop = false;
            this.grPageMedia.Text = "Media";
            this.toolTip1.SetToolTip(this.grPageMedia, "Design Templates that target a specific media types. For example you can have a report displayed as HTML but but when displaying as PDF it uses a different template design.");
            // 
            // ckPageMediaImage
            // 
            this.ckPageMediaImage.AccessibleDescription = "DataImagesPictures";
            this.ckPageMediaImage.AutoSize = true;
            this.ckPageMediaImage.Location = new System.Drawing.Point(148, 83);
            this.ckPageMediaImage.Name = "ckPageMediaImage";
            this.ckPageMediaImage.Size = new System.Drawing.Size(68, 21);
            this.ckPageMediaImage.TabIndex = 5;
            this.ckPageMediaImage.Text = "Image";
            this.ckPageMediaImage.UseVisualStyleBackColor = true;
            this.ckPageMediaImage.CheckedChanged += new System.EventHandler(this.ckPageMediaImage_CheckedChanged);
            // 
            // ckPageMediaWord
            // 
            this.ckPageMediaWord.AccessibleDescription = "OfficeWord";
            this.ckPageMediaWord.AutoSize = true;
            this.ckPageMediaWord.Location = new System.Drawing.Point(148, 53);
            this.ckPageMediaWord.Name = "ckPageMediaWord";
            this.ckPageMediaWord.Size = new System.Drawing.Size(64, 21);
            this.ckPageMediaWord.TabIndex = 4;
            this.ckPageMediaWord.Text = "Word";
            this.ckPageMediaWord.UseVisualStyleBackColor = true;
            this.ckPageMediaWord.CheckedChanged += new System.EventHandler(this.ckPageMediaWord_CheckedChanged);
            // 
            // ckPageMediaExcel
            // 
            this.ckPageMediaExcel.AccessibleDescription = "Excel";
            this.ckPageMediaExcel.AutoSize = true;
            this.ckPageMediaExcel.Location = new System.Drawing.Point(148, 25);
            this.ckPageMediaExcel.Name = "ckPageMediaExcel";
            this.ckPageMediaExcel.Size = new System.Drawing.Size(63, 21);
            this.ckPageMediaExcel.TabIndex = 3;
            this.ckPageMediaExcel.Text = "Excel";
            this.ckPageMediaExcel.UseVisualStyleBackColor = true;
            this.ckPageMediaExcel.CheckedChanged += new System.EventHandler(this.ckPageMediaExcel_CheckedChanged);
            // 
            // ckPageMediaPDF
            // 
            this.ckPageMediaPDF.AccessibleDescription = "FormatPDF";
            this.ckPageMediaPDF.AutoSize = true;
            this.ckPageMediaPDF.Location = new System.Drawing.Point(22, 82);
            this.ckPageMediaPDF.Name = "ckPageMediaPDF";
            this.ckPageMediaPDF.Size = new System.Drawing.Size(57, 21);
            this.ckPageMediaPDF.TabIndex = 2;
            this.ckPageMediaPDF.Text = "PDF";
            this.ckPageMediaPDF.UseVisualStyleBackColor = true;
            this.ckPageMediaPDF.CheckedChanged += new System.EventHandler(this.ckPageMediaPDF_CheckedChanged);
            // 
            // ckPageMediaHTML
            // 
            this.ckPageMediaHTML.AccessibleDescription = "FormatHTML";
            this.ckPageMediaHTML.AutoSize = true;
            this.ckPageMediaHTML.Location = new System.Drawing.Point(22, 55);
            this.ckPageMediaHTML.Name = "ckPageMediaHTML";
            this.ckPageMediaHTML.Size = new System.Drawing.Size(68, 21);
            this.ckPageMediaHTML.TabIndex = 1;
            this.ckPageMediaHTML.Text = "HTML";
            this.ckPageMediaHTML.UseVisualStyleBackColor = true;
            this.ckPageMediaHTML.CheckedChanged += new System.EventHandler(this.ckPageMediaHTML_CheckedChanged);
            // 
            // ckPageMediaDefault
            // 
            this.ckPageMediaDefault.AccessibleDescription = "Default";
            this.ckPageMediaDefault.AutoSize = true;
            this.ckPageMediaDefault.Location = new System.Drawing.Point(22, 25);
            this.ckPageMediaDefault.Name = "ckPageMediaDefault";
            this.ckPageMediaDefault.Size = new System.Drawing.Size(75, 21);
            this.ckPageMediaDefault.TabIndex = 0;
            this.ckPageMediaDefault.Text = "Default";
            this.ckPageMediaDefault.UseVisualStyleBackColor = true;
            // 
            // lvPageDesignerSubReports
            // 
            this.lvPageDesignerSubReports.AccessibleDescription = "Name|Publisher|DataParameters";
            this.lvPageDesignerSubReports.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lvPageDesignerSubReports.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5});
            this.lvPageDesignerSubReports.FullRowSelect = true;
            this.lvPageDesignerSubReports.GridLines = true;
            this.lvPageDesignerSubReports.HideSelection = false;
            this.lvPageDesignerSubReports.LargeImageList = this.imageListMain;
            this.lvPageDesignerSubReports.Location = new System.Drawing.Point(10, 172);
            this.lvPageDesignerSubReports.MultiSelect = false;
            this.lvPageDesignerSubReports.Name = "lvPageDesignerSubReports";
            this.lvPageDesignerSubReports.Size = new System.Drawing.Size(912, 94);
            this.lvPageDesignerSubReports.SmallImageList = this.imageListMain;
            this.lvPageDesignerSubReports.TabIndex = 41;
            this.lvPageDesignerSubReports.UseCompatibleStateImageBehavior = false;
            this.lvPageDesignerSubReports.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Name";
            this.columnHeader3.Width = 120;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Publisher";
            this.columnHeader4.Width = 200;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Parameters";
            this.columnHeader5.Width = 320;
            // 
            // gpPageDesignerPreview
            // 
            this.gpPageDesignerPreview.AccessibleDescription = "DataPreview";
            this.gpPageDesignerPreview.Controls.Add(this.spPageDesignPreviewRowLimit);
            this.gpPageDesignerPreview.Controls.Add(this.lbPageDesignerTopNRows);
            this.gpPageDesignerPreview.Location = new System.Drawing.Point(162, 22);
            this.gpPageDesignerPreview.Name = "gpPageDesignerPreview";
            this.gpPageDesignerPreview.Size = new System.Drawing.Size(133, 117);
            this.gpPageDesignerPreview.TabIndex = 83;
            this.gpPageDesignerPreview.TabStop = false;
            this.gpPageDesignerPreview.Text = "Preview";
            // 
            // spPageDesignPreviewRowLimit
            // 
            this.spPageDesignPreviewRowLimit.Increment = new decimal(new int[] { 1000, 0, 0, 0 });
            this.spPageDesignPreviewRowLimit.Location = new System.Drawing.Point(11, 47);
            this.spPageDesignPreviewRowLimit.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.spPageDesignPreviewRowLimit.Name = "spPageDesignPreviewRowLimit";
            this.spPageDesignPreviewRowLimit.Size = new System.Drawing.Size(91, 23);
            this.spPageDesignPreviewRowLimit.TabIndex = 83;
            this.toolTip1.SetToolTip(this.spPageDesignPreviewRowLimit, "When designing a Report it is often better to restrict the data to the first (n) rows for performance reasons.  Set to 0 to remove limits");
            this.spPageDesignPreviewRowLimit.ValueChanged += new System.EventHandler(this.spPageDesignPreviewRowLimit_ValueChanged);
            // 
            // lbPageDesignerTopNRows
            // 
            this.lbPageDesignerTopNRows.AccessibleDescription = "RowDataSqlTopNumRows";
            this.lbPageDesignerTopNRows.AutoSize = true;
            this.lbPageDesignerTopNRows.Location = new System.Drawing.Point(7, 27);
            this.lbPageDesignerTopNRows.Name = "lbPageDesignerTopNRows";
            this.lbPageDesignerTopNRows.Size = new System.Drawing.Size(93, 17);
            this.lbPageDesignerTopNRows.TabIndex = 81;
            this.lbPageDesignerTopNRows.Text = "Top (n) Rows";
            this.lbPageDesignerTopNRows.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label17
            // 
            this.label17.AccessibleDescription = "ReportsSub";
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(7, 152);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(87, 17);
            this.label17.TabIndex = 42;
            this.label17.Text = "Sub Reports";
            // 
            // btPageDesignerEdit
            // 
            this.btPageDesignerEdit.AccessibleDescription = "Edit";
            this.btPageDesignerEdit.Location = new System.Drawing.Point(10, 23);
            this.btPageDesignerEdit.Name = "btPageDesignerEdit";
            this.btPageDesignerEdit.Size = new System.Drawing.Size(146, 32);
            this.btPageDesignerEdit.TabIndex = 0;
            this.btPageDesignerEdit.Text = "Edit";
            this.btPageDesignerEdit.UseVisualStyleBackColor = true;
            this.btPageDesignerEdit.Click += new System.EventHandler(this.btPageDesignerEdit_Click_1);
            // 
            // btPageDesignerClear
            // 
            this.btPageDesignerClear.AccessibleDescription = "DataClear";
            this.btPageDesignerClear.Location = new System.Drawing.Point(10, 65);
            this.btPageDesignerClear.Name = "btPageDesignerClear";
            this.btPageDesignerClear.Size = new System.Drawing.Size(146, 32);
            this.btPageDesignerClear.TabIndex = 38;
            this.btPageDesignerClear.Text = "Clear";
            this.btPageDesignerClear.UseVisualStyleBackColor = true;
            this.btPageDesignerClear.Click += new System.EventHandler(this.btPageDesignerClear_Click_1);
            // 
            // lbPageDesignerListOfSubQueries
            // 
            this.lbPageDesignerListOfSubQueries.AccessibleDescription = "QuerySubList";
            this.lbPageDesignerListOfSubQueries.AutoSize = true;
            this.lbPageDesignerListOfSubQueries.Location = new System.Drawing.Point(20, 477);
            this.lbPageDesignerListOfSubQueries.Name = "lbPageDesignerListOfSubQueries";
            this.lbPageDesignerListOfSubQueries.Size = new System.Drawing.Size(129, 17);
            this.lbPageDesignerListOfSubQueries.TabIndex = 37;
            this.lbPageDesignerListOfSubQueries.Text = "List of Sub Queries";
            // 
            // btPageDesignerQuerySideMoveDown
            // 
            this.btPageDesignerQuerySideMoveDown.AccessibleDescription = "|ItemMoveDown";
            this.btPageDesignerQuerySideMoveDown.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btPageDesignerQuerySideMoveDown.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btPageDesignerQuerySideMoveDown.ImageList = this.imageListMain;
            this.btPageDesignerQuerySideMoveDown.Location = new System.Drawing.Point(928, 640);
            this.btPageDesignerQuerySideMoveDown.Name = "btPageDesignerQuerySideMoveDown";
            this.btPageDesignerQuerySideMoveDown.Size = new System.Drawing.Size(30, 33);
            this.btPageDesignerQuerySideMoveDown.TabIndex = 36;
            this.btPageDesignerQuerySideMoveDown.UseVisualStyleBackColor = true;
            this.btPageDesignerQuerySideMoveDown.Click += new System.EventHandler(this.btPageDesignerQuerySideMoveDown_Click);
            // 
            // btPageDesignerQuerySideMoveUp
            // 
            this.btPageDesignerQuerySideMoveUp.AccessibleDescription = "|ItemMoveUp";
            this.btPageDesignerQuerySideMoveUp.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btPageDesignerQuerySideMoveUp.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btPageDesignerQuerySideMoveUp.ImageList = this.imageListMain;
            this.btPageDesignerQuerySideMoveUp.Location = new System.Drawing.Point(928, 605);
            this.btPageDesignerQuerySideMoveUp.Name = "btPageDesignerQuerySideMoveUp";
            this.btPageDesignerQuerySideMoveUp.Size = new System.Drawing.Size(30, 33);
            this.btPageDesignerQuerySideMoveUp.TabIndex = 35;
            this.btPageDesignerQuerySideMoveUp.UseVisualStyleBackColor = true;
            this.btPageDesignerQuerySideMoveUp.Click += new System.EventHandler(this.btPageDesignerQuerySideMoveUp_Click);
            // 
            // btPageDesignerQuerySideDelete
            // 
            this.btPageDesignerQuerySideDelete.AccessibleDescription = "|Delete";
            this.btPageDesignerQuerySideDelete.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btPageDesignerQuerySideDelete.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btPageDesignerQuerySideDelete.ImageList = this.imageListMain;
            this.btPageDesignerQuerySideDelete.Location = new System.Drawing.Point(928, 570);
            this.btPageDesignerQuerySideDelete.Name = "btPageDesignerQuerySideDelete";
            this.btPageDesignerQuerySideDelete.Size = new System.Drawing.Size(30, 33);
            this.btPageDesignerQuerySideDelete.TabIndex = 34;
            this.btPageDesignerQuerySideDelete.UseVisualStyleBackColor = true;
            this.btPageDesignerQuerySideDelete.Click += new System.EventHandler(this.btPageDesignerQuerySideDelete_Click);
            // 
            // btPageDesignerQuerySideNew
            // 
            this.btPageDesignerQuerySideNew.AccessibleDescription = "|ItemNew";
            this.btPageDesignerQuerySideNew.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btPageDesignerQuerySideNew.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btPageDesignerQuerySideNew.ImageList = this.imageListMain;
            this.btPageDesignerQuerySideNew.Location = new System.Drawing.Point(928, 497);
            this.btPageDesignerQuerySideNew.Name = "btPageDesignerQuerySideNew";
            this.btPageDesignerQuerySideNew.Size = new System.Drawing.Size(30, 33);
            this.btPageDesignerQuerySideNew.TabIndex = 33;
            this.btPageDesignerQuerySideNew.UseVisualStyleBackColor = true;
            this.btPageDesignerQuerySideNew.Click += new System.EventHandler(this.btPageDesignerQuerySideNew_Click);
            // 
            // tabPivot
            // 
            this.tabPivot.AccessibleDescription = "Pivot";
            this.tabPivot.Controls.Add(this.grPivotTotals);
            this.tabPivot.Controls.Add(this.lbPivotHint);
            this.tabPivot.Controls.Add(this.gpPivotGeneral);
            this.tabPivot.Controls.Add(this.cmPivotMoveDown);
            this.tabPivot.Controls.Add(this.cmPivotMoveUp);
            this.tabPivot.Controls.Add(this.lvPivotDefaults);
            this.tabPivot.Controls.Add(this.gpPivotDefaultLocation);
            this.tabPivot.Controls.Add(this.gpPivotPageSize);
            this.tabPivot.Controls.Add(this.ckPivotEnabled);
            this.tabPivot.Location = new System.Drawing.Point(4, 26);
            this.tabPivot.Name = "tabPivot";
            this.tabPivot.Size = new System.Drawing.Size(964, 685);
            this.tabPivot.TabIndex = 8;
            this.tabPivot.Text = "Pivot";
            this.tabPivot.UseVisualStyleBackColor = true;
            // 
            // grPivotTotals
            // 
            this.grPivotTotals.AccessibleDescription = "TableTotals";
            this.grPivotTotals.Controls.Add(this.ckPivotRowTotalShow);
            this.grPivotTotals.Controls.Add(this.ckPivotSubTotalsShow);
            this.grPivotTotals.Controls.Add(this.ckPivotColumnTotalsShow);
            this.grPivotTotals.Controls.Add(this.gpPivotShowRowSubTotalUpTo);
            this.grPivotTotals.Location = new System.Drawing.Point(308, 62);
            this.grPivotTotals.Name = "grPivotTotals";
            this.grPivotTotals.Size = new System.Drawing.Size(332, 317);
            this.grPivotTotals.TabIndex = 77;
            this.grPivotTotals.TabStop = false;
            this.grPivotTotals.Text = "Totals";
            // 
            // ckPivotRowTotalShow
            // 
            this.ckPivotRowTotalShow.AccessibleDescription = "TableRowTotalShow";
            this.ckPivotRowTotalShow.AutoSize = true;
            this.ckPivotRowTotalShow.Location = new System.Drawing.Point(27, 77);
            this.ckPivotRowTotalShow.Name = "ckPivotRowTotalShow";
            this.ckPivotRowTotalShow.Size = new System.Drawing.Size(131, 21);
            this.ckPivotRowTotalShow.TabIndex = 1;
            this.ckPivotRowTotalShow.Text = "Show Row Total";
            this.ckPivotRowTotalShow.UseVisualStyleBackColor = true;
            // 
            // ckPivotSubTotalsShow
            // 
            this.ckPivotSubTotalsShow.AccessibleDescription = "TableRowSubTotalsShow";
            this.ckPivotSubTotalsShow.AutoSize = true;
            this.ckPivotSubTotalsShow.Location = new System.Drawing.Point(27, 117);
            this.ckPivotSubTotalsShow.Name = "ckPivotSubTotalsShow";
            this.ckPivotSubTotalsShow.Size = new System.Drawing.Size(167, 21);
            this.ckPivotSubTotalsShow.TabIndex = 2;
            this.ckPivotSubTotalsShow.Text = "Show Row Sub Totals";
            this.ckPivotSubTotalsShow.UseVisualStyleBackColor = true;
            this.ckPivotSubTotalsShow.CheckedChanged += new System.EventHandler(this.ckPivotSubTotalsShow_CheckedChanged);
            // 
            // ckPivotColumnTotalsShow
            // 
            this.ckPivotColumnTotalsShow.AccessibleDescription = "TableColumnTotalsShow";
            this.ckPivotColumnTotalsShow.AutoSize = true;
            this.ckPivotColumnTotalsShow.Location = new System.Drawing.Point(27, 38);
            this.ckPivotColumnTotalsShow.Name = "ckPivotColumnTotalsShow";
            this.ckPivotColumnTotalsShow.Size = new System.Drawing.Size(158, 21);
            this.ckPivotColumnTotalsShow.TabIndex = 0;
            this.ckPivotColumnTotalsShow.Text = "Show Column Totals";
            this.ckPivotColumnTotalsShow.UseVisualStyleBackColor = true;
            // 
            // gpPivotShowRowSubTotalUpTo
            // 
            this.gpPivotShowRowSubTotalUpTo.Controls.Add(this.spPivotRowSubTotalsShowUpTo);
            this.gpPivotShowRowSubTotalUpTo.Controls.Add(this.lbPivotShowSubTotalUpTo);
            this.gpPivotShowRowSubTotalUpTo.Location = new System.Drawing.Point(42, 135);
            this.gpPivotShowRowSubTotalUpTo.Name = "gpPivotShowRowSubTotalUpTo";
            this.gpPivotShowRowSubTotalUpTo.Size = new System.Drawing.Size(255, 78);
            this.gpPivotShowRowSubTotalUpTo.TabIndex = 61;
            this.gpPivotShowRowSubTotalUpTo.TabStop = false;
            // 
            // spPivotRowSubTotalsShowUpTo
            // 
            this.spPivotRowSubTotalsShowUpTo.Location = new System.Drawing.Point(192, 35);
            this.spPivotRowSubTotalsShowUpTo.Maximum = new decimal(new int[] { 99, 0, 0, 0 });
            this.spPivotRowSubTotalsShowUpTo.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.spPivotRowSubTotalsShowUpTo.Name = "spPivotRowSubTotalsShowUpTo";
            this.spPivotRowSubTotalsShowUpTo.Size = new System.Drawing.Size(55, 23);
            this.spPivotRowSubTotalsShowUpTo.TabIndex = 59;
            this.spPivotRowSubTotalsShowUpTo.Value = new decimal(new int[] { 99, 0, 0, 0 });
            // 
            // lbPivotShowSubTotalUpTo
            // 
            this.lbPivotShowSubTotalUpTo.AccessibleDescription = "LevelUpTo";
            this.lbPivotShowSubTotalUpTo.AutoSize = true;
            this.lbPivotShowSubTotalUpTo.Location = new System.Drawing.Point(22, 35);
            this.lbPivotShowSubTotalUpTo.Name = "lbPivotShowSubTotalUpTo";
            this.lbPivotShowSubTotalUpTo.Size = new System.Drawing.Size(80, 17);
            this.lbPivotShowSubTotalUpTo.TabIndex = 60;
            this.lbPivotShowSubTotalUpTo.Text = "Up to Level";
            // 
            // lbPivotHint
            // 
            this.lbPivotHint.AccessibleDescription = "PublisherPivotHint";
            this.lbPivotHint.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lbPivotHint.ForeColor = System.Drawing.Color.Gray;
            this.lbPivotHint.Location = new System.Drawing.Point(35, 17);
            this.lbPivotHint.Name = "lbPivotHint";
            this.lbPivotHint.Size = new System.Drawing.Size(703, 42);
            this.lbPivotHint.TabIndex = 76;
            this.lbPivotHint.Text = "The Pivot will inherit some of the Table attributes such as colors, alignment and Font size";
            // 
            // gpPivotGeneral
            // 
            this.gpPivotGeneral.AccessibleDescription = "GeneralInformation";
            this.gpPivotGeneral.Controls.Add(this.ckPivotReatingClear);
            this.gpPivotGeneral.Controls.Add(this.ckPivotShowNavigation);
            this.gpPivotGeneral.Controls.Add(this.ckPivotShowPrompts);
            this.gpPivotGeneral.Controls.Add(this.ckPivotShowTitle);
            this.gpPivotGeneral.Controls.Add(this.ckPivotShowDescription);
            this.gpPivotGeneral.Controls.Add(this.ckPivotShowOptions);
            this.gpPivotGeneral.Location = new System.Drawing.Point(27, 60);
            this.gpPivotGeneral.Name = "gpPivotGeneral";
            this.gpPivotGeneral.Size = new System.Drawing.Size(270, 197);
            this.gpPivotGeneral.TabIndex = 66;
            this.gpPivotGeneral.TabStop = false;
            this.gpPivotGeneral.Text = "General";
            // 
            // ckPivotReatingClear
            // 
            this.ckPivotReatingClear.AccessibleDescription = "RowDataClearRepeatingValues|RowDataClearRepeatingUpToColumnHint";
            this.ckPivotReatingClear.AutoSize = true;
            this.ckPivotReatingClear.Location = new System.Drawing.Point(22, 167);
            this.ckPivotReatingClear.Name = "ckPivotReatingClear";
            this.ckPivotReatingClear.Size = new System.Drawing.Size(132, 21);
            this.ckPivotReatingClear.TabIndex = 64;
            this.ckPivotReatingClear.Text = "Clear Repeating";
            this.ckPivotReatingClear.UseVisualStyleBackColor = true;
            // 
            // ckPivotShowNavigation
            // 
            this.ckPivotShowNavigation.AccessibleDescription = "NavigationShow";
            this.ckPivotShowNavigation.AutoSize = true;
            this.ckPivotShowNavigation.Location = new System.Drawing.Point(22, 110);
            this.ckPivotShowNavigation.Name = "ckPivotShowNavigation";
            this.ckPivotShowNavigation.Size = new System.Drawing.Size(135, 21);
            this.ckPivotShowNavigation.TabIndex = 63;
            this.ckPivotShowNavigation.Text = "Show Navigation";
            this.ckPivotShowNavigation.UseVisualStyleBackColor = true;
            // 
            // ckPivotShowPrompts
            // 
            this.ckPivotShowPrompts.AccessibleDescription = "PromptsShow";
            this.ckPivotShowPrompts.AutoSize = true;
            this.ckPivotShowPrompts.Location = new System.Drawing.Point(22, 23);
            this.ckPivotShowPrompts.Name = "ckPivotShowPrompts";
            this.ckPivotShowPrompts.Size = new System.Drawing.Size(120, 21);
            this.ckPivotShowPrompts.TabIndex = 62;
            this.ckPivotShowPrompts.Text = "Show Prompts";
            this.ckPivotShowPrompts.UseVisualStyleBackColor = true;
            // 
            // ckPivotShowTitle
            // 
            this.ckPivotShowTitle.AccessibleDescription = "TitleShow";
            this.ckPivotShowTitle.AutoSize = true;
            this.ckPivotShowTitle.Location = new System.Drawing.Point(22, 52);
            this.ckPivotShowTitle.Name = "ckPivotShowTitle";
            this.ckPivotShowTitle.Size = new System.Drawing.Size(95, 21);
            this.ckPivotShowTitle.TabIndex = 55;
            this.ckPivotShowTitle.Text = "Show Title";
            this.ckPivotShowTitle.UseVisualStyleBackColor = true;
            // 
            // ckPivotShowDescription
            // 
            this.ckPivotShowDescription.AccessibleDescription = "DescriptionShow";
            this.ckPivotShowDescription.AutoSize = true;
            this.ckPivotShowDescription.Location = new System.Drawing.Point(22, 82);
            this.ckPivotShowDescription.Name = "ckPivotShowDescription";
            this.ckPivotShowDescription.Size = new System.Drawing.Size(139, 21);
            this.ckPivotShowDescription.TabIndex = 56;
            this.ckPivotShowDescription.Text = "Show Description";
            this.ckPivotShowDescription.UseVisualStyleBackColor = true;
            // 
            // ckPivotShowOptions
            // 
            this.ckPivotShowOptions.AccessibleDescription = "OptionsShow";
            this.ckPivotShowOptions.AutoSize = true;
            this.ckPivotShowOptions.Location = new System.Drawing.Point(22, 138);
            this.ckPivotShowOptions.Name = "ckPivotShowOptions";
            this.ckPivotShowOptions.Size = new System.Drawing.Size(117, 21);
            this.ckPivotShowOptions.TabIndex = 61;
            this.ckPivotShowOptions.Text = "Show Options";
            this.ckPivotShowOptions.UseVisualStyleBackColor = true;
            // 
            // cmPivotMoveDown
            // 
            this.cmPivotMoveDown.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.cmPivotMoveDown.ImageList = this.imageListMain;
            this.cmPivotMoveDown.Location = new System.Drawing.Point(648, 515);
            this.cmPivotMoveDown.Name = "cmPivotMoveDown";
            this.cmPivotMoveDown.Size = new System.Drawing.Size(35, 28);
            this.cmPivotMoveDown.TabIndex = 65;
            this.cmPivotMoveDown.UseVisualStyleBackColor = true;
            this.cmPivotMoveDown.Click += new System.EventHandler(this.cmPivotMoveDown_Click);
            // 
            // cmPivotMoveUp
            // 
            this.cmPivotMoveUp.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.cmPivotMoveUp.ImageList = this.imageListMain;
            this.cmPivotMoveUp.Location = new System.Drawing.Point(648, 478);
            this.cmPivotMoveUp.Name = "cmPivotMoveUp";
            this.cmPivotMoveUp.Size = new System.Drawing.Size(35, 28);
            this.cmPivotMoveUp.TabIndex = 64;
            this.cmPivotMoveUp.UseVisualStyleBackColor = true;
            this.cmPivotMoveUp.Click += new System.EventHandler(this.cmPivotMoveUp_Click);
            // 
            // lvPivotDefaults
            // 
            this.lvPivotDefaults.AccessibleDescription = "Description|Location";
            this.lvPivotDefaults.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lvPivotDefaults.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.clDescription,
            this.clLocation});
            this.lvPivotDefaults.FullRowSelect = true;
            this.lvPivotDefaults.GridLines = true;
            this.lvPivotDefaults.HideSelection = false;
            this.lvPivotDefaults.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1});
            this.lvPivotDefaults.Location = new System.Drawing.Point(27, 400);
            this.lvPivotDefaults.MultiSelect = false;
            this.lvPivotDefaults.Name = "lvPivotDefaults";
            this.lvPivotDefaults.Size = new System.Drawing.Size(612, 219);
            this.lvPivotDefaults.TabIndex = 63;
            this.lvPivotDefaults.UseCompatibleStateImageBehavior = false;
            this.lvPivotDefaults.View = System.Windows.Forms.View.Details;
            this.lvPivotDefaults.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lvPivotDefaults_ItemSelectionChanged);
            // 
            // clDescription
            // 
            this.clDescription.Text = "Description";
            this.clDescription.Width = 300;
            // 
            // clLocation
            // 
            this.clLocation.Text = "Location";
            this.clLocation.Width = 80;
            // 
            // gpPivotDefaultLocation
            // 
            this.gpPivotDefaultLocation.AccessibleDescription = "LocationDefault";
            this.gpPivotDefaultLocation.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.gpPivotDefaultLocation.Controls.Add(this.opPivotLocationMeasure);
            this.gpPivotDefaultLocation.Controls.Add(this.opPivotLocationColumn);
            this.gpPivotDefaultLocation.Controls.Add(this.opPivotLocationRow);
            this.gpPivotDefaultLocation.Controls.Add(this.opPivotLocationSlicer);
            this.gpPivotDefaultLocation.Location = new System.Drawing.Point(692, 400);
            this.gpPivotDefaultLocation.Name = "gpPivotDefaultLocation";
            this.gpPivotDefaultLocation.Size = new System.Drawing.Size(248, 220);
            this.gpPivotDefaultLocation.TabIndex = 62;
            this.gpPivotDefaultLocation.TabStop = false;
            this.gpPivotDefaultLocation.Text = "Default Location";
            // 
            // opPivotLocationMeasure
            // 
            this.opPivotLocationMeasure.AccessibleDescription = "PivotMeasure";
            this.opPivotLocationMeasure.AutoSize = true;
            this.opPivotLocationMeasure.Location = new System.Drawing.Point(23, 123);
            this.opPivotLocationMeasure.Name = "opPivotLocationMeasure";
            this.opPivotLocationMeasure.Size = new System.Drawing.Size(84, 21);
            this.opPivotLocationMeasure.TabIndex = 3;
            this.opPivotLocationMeasure.TabStop = true;
            this.opPivotLocationMeasure.Text = "Measure";
            this.opPivotLocationMeasure.UseVisualStyleBackColor = true;
            this.opPivotLocationMeasure.CheckedChanged += new System.EventHandler(this.opPivotLocationMeasure_CheckedChanged);
            // 
            // opPivotLocationColumn
            // 
            this.opPivotLocationColumn.AccessibleDescription = "ColumnData";
            this.opPivotLocationColumn.AutoSize = true;
            this.opPivotLocationColumn.Location = new System.Drawing.Point(23, 95);
            this.opPivotLocationColumn.Name = "opPivotLocationColumn";
            this.opPivotLocationColumn.Size = new System.Drawing.Size(76, 21);
            this.opPivotLocationColumn.TabIndex = 2;
            this.opPivotLocationColumn.TabStop = true;
            this.opPivotLocationColumn.Text = "Column";
            this.opPivotLocationColumn.UseVisualStyleBackColor = true;
            this.opPivotLocationColumn.CheckedChanged += new System.EventHandler(this.opPivotLocationColumn_CheckedChanged);
            // 
            // opPivotLocationRow
            // 
            this.opPivotLocationRow.AccessibleDescription = "RowData";
            this.opPivotLocationRow.AutoSize = true;
            this.opPivotLocationRow.Location = new System.Drawing.Point(23, 67);
            this.opPivotLocationRow.Name = "opPivotLocationRow";
            this.opPivotLocationRow.Size = new System.Drawing.Size(56, 21);
            this.opPivotLocationRow.TabIndex = 1;
            this.opPivotLocationRow.TabStop = true;
            this.opPivotLocationRow.Text = "Row";
            this.opPivotLocationRow.UseVisualStyleBackColor = true;
            this.opPivotLocationRow.CheckedChanged += new System.EventHandler(this.opPivotLocationRow_CheckedChanged);
            // 
            // opPivotLocationSlicer
            // 
            this.opPivotLocationSlicer.AccessibleDescription = "PivotSlicer";
            this.opPivotLocationSlicer.AutoSize = true;
            this.opPivotLocationSlicer.Location = new System.Drawing.Point(23, 37);
            this.opPivotLocationSlicer.Name = "opPivotLocationSlicer";
            this.opPivotLocationSlicer.Size = new System.Drawing.Size(64, 21);
            this.opPivotLocationSlicer.TabIndex = 0;
            this.opPivotLocationSlicer.TabStop = true;
            this.opPivotLocationSlicer.Text = "Slicer";
            this.opPivotLocationSlicer.UseVisualStyleBackColor = true;
            this.opPivotLocationSlicer.CheckedChanged += new System.EventHandler(this.opPivotLocationSlicer_CheckedChanged);
            // 
            // gpPivotPageSize
            // 
            this.gpPivotPageSize.AccessibleDescription = "PageSize";
            this.gpPivotPageSize.Controls.Add(this.spPivotColumnSize);
            this.gpPivotPageSize.Controls.Add(this.lbPivotColumnSize);
            this.gpPivotPageSize.Controls.Add(this.spPivotRowSize);
            this.gpPivotPageSize.Controls.Add(this.lbPivotRowSize);
            this.gpPivotPageSize.Location = new System.Drawing.Point(27, 273);
            this.gpPivotPageSize.Name = "gpPivotPageSize";
            this.gpPivotPageSize.Size = new System.Drawing.Size(270, 107);
            this.gpPivotPageSize.TabIndex = 60;
            this.gpPivotPageSize.TabStop = false;
            this.gpPivotPageSize.Text = "Page Size";
            // 
            // spPivotColumnSize
            // 
            this.spPivotColumnSize.Location = new System.Drawing.Point(147, 65);
            this.spPivotColumnSize.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.spPivotColumnSize.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.spPivotColumnSize.Name = "spPivotColumnSize";
            this.spPivotColumnSize.Size = new System.Drawing.Size(67, 23);
            this.spPivotColumnSize.TabIndex = 60;
            this.spPivotColumnSize.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // lbPivotColumnSize
            // 
            this.lbPivotColumnSize.AccessibleDescription = "ColumnsData";
            this.lbPivotColumnSize.AutoSize = true;
            this.lbPivotColumnSize.Location = new System.Drawing.Point(23, 67);
            this.lbPivotColumnSize.Name = "lbPivotColumnSize";
            this.lbPivotColumnSize.Size = new System.Drawing.Size(62, 17);
            this.lbPivotColumnSize.TabIndex = 61;
            this.lbPivotColumnSize.Text = "Columns";
            // 
            // spPivotRowSize
            // 
            this.spPivotRowSize.Location = new System.Drawing.Point(147, 23);
            this.spPivotRowSize.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.spPivotRowSize.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.spPivotRowSize.Name = "spPivotRowSize";
            this.spPivotRowSize.Size = new System.Drawing.Size(67, 23);
            this.spPivotRowSize.TabIndex = 58;
            this.spPivotRowSize.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // lbPivotRowSize
            // 
            this.lbPivotRowSize.AccessibleDescription = "RowsData";
            this.lbPivotRowSize.AutoSize = true;
            this.lbPivotRowSize.Location = new System.Drawing.Point(23, 27);
            this.lbPivotRowSize.Name = "lbPivotRowSize";
            this.lbPivotRowSize.Size = new System.Drawing.Size(42, 17);
            this.lbPivotRowSize.TabIndex = 59;
            this.lbPivotRowSize.Text = "Rows";
            // 
            // ckPivotEnabled
            // 
            this.ckPivotEnabled.AccessibleDescription = "Enabled";
            this.ckPivotEnabled.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.ckPivotEnabled.AutoSize = true;
            this.ckPivotEnabled.Checked = true;
            this.ckPivotEnabled.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckPivotEnabled.Location = new System.Drawing.Point(841, 17);
            this.ckPivotEnabled.Name = "ckPivotEnabled";
            this.ckPivotEnabled.Size = new System.Drawing.Size(82, 21);
            this.ckPivotEnabled.TabIndex = 36;
            this.ckPivotEnabled.Text = "Enabled";
            this.ckPivotEnabled.UseVisualStyleBackColor = true;
            // 
            // tabExcel
            // 
            this.tabExcel.AccessibleDescription = "Spreadsheet";
            this.tabExcel.Controls.Add(this.gpExcelWebLock);
            this.tabExcel.Controls.Add(this.gpExcelLegacyOptions);
            this.tabExcel.Controls.Add(this.ckExcelLegacy);
            this.tabExcel.Controls.Add(this.gpExcelOptions);
            this.tabExcel.Controls.Add(this.grExcelSize);
            this.tabExcel.Controls.Add(this.gpExcelDisplayContent);
            this.tabExcel.Controls.Add(this.ckExcelEnabled);
            this.tabExcel.Controls.Add(this.gpExcel);
            this.tabExcel.Controls.Add(this.gpExcelLegacyMedia);
            this.tabExcel.Location = new System.Drawing.Point(4, 26);
            this.tabExcel.Name = "tabExcel";
            this.tabExcel.Padding = new System.Windows.Forms.Padding(3);
            this.tabExcel.Size = new System.Drawing.Size(964, 685);
            this.tabExcel.TabIndex = 10;
            this.tabExcel.Text = "Spreadsheet";
            this.tabExcel.UseVisualStyleBackColor = true;
            // 
            // gpExcelWebLock
            // 
            this.gpExcelWebLock.AccessibleDescription = "Lock";
            this.gpExcelWebLock.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.gpExcelWebLock.Controls.Add(this.opExcelWebLockAllowSelection);
            this.gpExcelWebLock.Controls.Add(this.opExcelWebLockReportMode);
            this.gpExcelWebLock.Controls.Add(this.opExcelWebLockEverything);
            this.gpExcelWebLock.Controls.Add(this.opExcelWebLockFormula);
            this.gpExcelWebLock.Controls.Add(this.opExcelWebLockUseDefaults);
            this.gpExcelWebLock.Location = new System.Drawing.Point(329, 165);
            this.gpExcelWebLock.Name = "gpExcelWebLock";
            this.gpExcelWebLock.Size = new System.Drawing.Size(254, 145);
            this.gpExcelWebLock.TabIndex = 5;
            this.gpExcelWebLock.TabStop = false;
            this.gpExcelWebLock.Text = "Lock";
            // 
            // opExcelWebLockAllowSelection
            // 
            this.opExcelWebLockAllowSelection.AccessibleDescription = "CellSelectionAllow";
            this.opExcelWebLockAllowSelection.AutoSize = true;
            this.opExcelWebLockAllowSelection.Location = new System.Drawing.Point(18, 118);
            this.opExcelWebLockAllowSelection.Name = "opExcelWebLockAllowSelection";
            this.opExcelWebLockAllowSelection.Size = new System.Drawing.Size(147, 21);
            this.opExcelWebLockAllowSelection.TabIndex = 9;
            this.opExcelWebLockAllowSelection.Text = "Allow cell selection";
            this.toolTip1.SetToolTip(this.opExcelWebLockAllowSelection, resources.GetString("opExcelWebLockAllowSelection.ToolTip"));
            this.opExcelWebLockAllowSelection.UseVisualStyleBackColor = true;
            // 
            // opExcelWebLockReportMode
            // 
            this.opExcelWebLockReportMode.AccessibleDescription = "ReportMode";
            this.opExcelWebLockReportMode.AutoSize = true;
            this.opExcelWebLockReportMode.Location = new System.Drawing.Point(17, 70);
            this.opExcelWebLockReportMode.Name = "opExcelWebLockReportMode";
            this.opExcelWebLockReportMode.Size = new System.Drawing.Size(111, 21);
            this.opExcelWebLockReportMode.TabIndex = 8;
            this.opExcelWebLockReportMode.TabStop = true;
            this.opExcelWebLockReportMode.Text = "Report Mode";
            this.toolTip1.SetToolTip(this.opExcelWebLockReportMode, resources.GetString("opExcelWebLockReportMode.ToolTip"));
            this.opExcelWebLockReportMode.UseVisualStyleBackColor = true;
            // 
            // opExcelWebLockEverything
            // 
            this.opExcelWebLockEverything.AccessibleDescription = "Everything";
            this.opExcelWebLockEverything.AutoSize = true;
            this.opExcelWebLockEverything.Location = new System.Drawing.Point(18, 94);
            this.opExcelWebLockEverything.Name = "opExcelWebLockEverything";
            this.opExcelWebLockEverything.Size = new System.Drawing.Size(96, 21);
            this.opExcelWebLockEverything.TabIndex = 7;
            this.opExcelWebLockEverything.TabStop = true;
            this.opExcelWebLockEverything.Text = "Everything";
            this.toolTip1.SetToolTip(this.opExcelWebLockEverything, "All cells in the Workbook are locked");
            this.opExcelWebLockEverything.UseVisualStyleBackColor = true;
            // 
            // opExcelWebLockFormula
            // 
            this.opExcelWebLockFormula.AccessibleDescription = "Formulas";
            this.opExcelWebLockFormula.AutoSize = true;
            this.opExcelWebLockFormula.Location = new System.Drawing.Point(17, 46);
            this.opExcelWebLockFormula.Name = "opExcelWebLockFormula";
            this.opExcelWebLockFormula.Size = new System.Drawing.Size(87, 21);
            this.opExcelWebLockFormula.TabIndex = 6;
            this.opExcelWebLockFormula.TabStop = true;
            this.opExcelWebLockFormula.Text = "Formulas";
            this.toolTip1.SetToolTip(this.opExcelWebLockFormula, "All Excel formula are locked to prevent users from editing them.");
            this.opExcelWebLockFormula.UseVisualStyleBackColor = true;
            // 
            // opExcelWebLockUseDefaults
            // 
            this.opExcelWebLockUseDefaults.AccessibleDescription = "DefaultsUse";
            this.opExcelWebLockUseDefaults.AutoSize = true;
            this.opExcelWebLockUseDefaults.Location = new System.Drawing.Point(17, 22);
            this.opExcelWebLockUseDefaults.Name = "opExcelWebLockUseDefaults";
            this.opExcelWebLockUseDefaults.Size = new System.Drawing.Size(110, 21);
            this.opExcelWebLockUseDefaults.TabIndex = 5;
            this.opExcelWebLockUseDefaults.TabStop = true;
            this.opExcelWebLockUseDefaults.Text = "Use Defaults";
            this.toolTip1.SetToolTip(this.opExcelWebLockUseDefaults, "Only cells that are locked in the orginal Workbook are locked.");
            this.opExcelWebLockUseDefaults.UseVisualStyleBackColor = true;
            // 
            // gpExcelLegacyOptions
            // 
            this.gpExcelLegacyOptions.AccessibleDescription = "Options";
            this.gpExcelLegacyOptions.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.gpExcelLegacyOptions.Controls.Add(this.lbExcelRequiresConfiguration);
            this.gpExcelLegacyOptions.Controls.Add(this.txExcelRunAsServiceUser);
            this.gpExcelLegacyOptions.Controls.Add(this.btExcelRunAsServiceUser);
            this.gpExcelLegacyOptions.Controls.Add(this.ckExcelRequiresJalraNexAddin);
            this.gpExcelLegacyOptions.Controls.Add(this.lbActionWordRunAsServiceUser);
            this.gpExcelLegacyOptions.Controls.Add(this.ckExcelRunAsService);
            this.gpExcelLegacyOptions.Location = new System.Drawing.Point(107, 16);
            this.gpExcelLegacyOptions.Name = "gpExcelLegacyOptions";
            this.gpExcelLegacyOptions.Size = new System.Drawing.Size(499, 128);
            this.gpExcelLegacyOptions.TabIndex = 151;
            this.gpExcelLegacyOptions.TabStop = false;
            this.gpExcelLegacyOptions.Text = "Options";
            // 
            // lbExcelRequiresConfiguration
            // 
            this.lbExcelRequiresConfiguration.AccessibleDescription = "";
            this.lbExcelRequiresConfiguration.BackColor = System.Drawing.Color.MediumPurple;
            this.lbExcelRequiresConfiguration.ForeColor = System.Drawing.Color.White;
            this.lbExcelRequiresConfiguration.Location = new System.Drawing.Point(101, 14);
            this.lbExcelRequiresConfiguration.Name = "lbExcelRequiresConfiguration";
            this.lbExcelRequiresConfiguration.Size = new System.Drawing.Size(299, 17);
            this.lbExcelRequiresConfiguration.TabIndex = 151;
            this.lbExcelRequiresConfiguration.Text = "Note: Excel Requires Configuration";
            this.lbExcelRequiresConfiguration.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.toolTip1.SetToolTip(this.lbExcelRequiresConfiguration, resources.GetString("lbExcelRequiresConfiguration.ToolTip"));
            // 
            // txExcelRunAsServiceUser
            // 
            this.txExcelRunAsServiceUser.Enabled = false;
            this.txExcelRunAsServiceUser.Location = new System.Drawing.Point(180, 87);
            this.txExcelRunAsServiceUser.Name = "txExcelRunAsServiceUser";
            this.txExcelRunAsServiceUser.Size = new System.Drawing.Size(259, 23);
            this.txExcelRunAsServiceUser.TabIndex = 148;
            // 
            // btExcelRunAsServiceUser
            // 
            this.btExcelRunAsServiceUser.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btExcelRunAsServiceUser.Location = new System.Drawing.Point(446, 87);
            this.btExcelRunAsServiceUser.Name = "btExcelRunAsServiceUser";
            this.btExcelRunAsServiceUser.Size = new System.Drawing.Size(37, 25);
            this.btExcelRunAsServiceUser.TabIndex = 150;
            this.btExcelRunAsServiceUser.Text = "...";
            this.btExcelRunAsServiceUser.UseVisualStyleBackColor = true;
            this.btExcelRunAsServiceUser.Click += new System.EventHandler(this.btExcelRunAsServiceUser_Click);
            // 
            // ckExcelRequiresJalraNexAddin
            // 
            this.ckExcelRequiresJalraNexAddin.AccessibleDescription = "JalraNexAddInRequires";
            this.ckExcelRequiresJalraNexAddin.AutoSize = true;
            this.ckExcelRequiresJalraNexAddin.Location = new System.Drawing.Point(25, 33);
            this.ckExcelRequiresJalraNexAddin.Name = "ckExcelRequiresJalraNexAddin";
            this.ckExcelRequiresJalraNexAddin.Size = new System.Drawing.Size(242, 21);
            this.ckExcelRequiresJalraNexAddin.TabIndex = 80;
            this.ckExcelRequiresJalraNexAddin.Text = "Requires the JalraNex Add-in";
            this.ckExcelRequiresJalraNexAddin.UseVisualStyleBackColor = true;
            this.ckExcelRequiresJalraNexAddin.CheckedChanged += new System.EventHandler(this.ckExcelRequiresJalraNexAddin_CheckedChanged);
            // 
            // lbActionWordRunAsServiceUser
            // 
            this.lbActionWordRunAsServiceUser.AccessibleDescription = "UserAccount";
            this.lbActionWordRunAsServiceUser.AutoSize = true;
            this.lbActionWordRunAsServiceUser.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lbActionWordRunAsServiceUser.Location = new System.Drawing.Point(81, 88);
            this.lbActionWordRunAsServiceUser.Name = "lbActionWordRunAsServiceUser";
            this.lbActionWordRunAsServiceUser.Size = new System.Drawing.Size(93, 17);
            this.lbActionWordRunAsServiceUser.TabIndex = 149;
            this.lbActionWordRunAsServiceUser.Text = "User Account";
            this.toolTip1.SetToolTip(this.lbActionWordRunAsServiceUser, resources.GetString("lbActionWordRunAsServiceUser.ToolTip"));
            // 
            // ckExcelRunAsService
            // 
            this.ckExcelRunAsService.AccessibleDescription = "OfficeRunAsService";
            this.ckExcelRunAsService.AutoSize = true;
            this.ckExcelRunAsService.Location = new System.Drawing.Point(25, 60);
            this.ckExcelRunAsService.Name = "ckExcelRunAsService";
            this.ckExcelRunAsService.Size = new System.Drawing.Size(179, 21);
            this.ckExcelRunAsService.TabIndex = 147;
            this.ckExcelRunAsService.Text = "Run Office as a Service";
            this.ckExcelRunAsService.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.toolTip1.SetToolTip(this.ckExcelRunAsService, resources.GetString("ckExcelRunAsService.ToolTip"));
            this.ckExcelRunAsService.UseVisualStyleBackColor = true;
            // 
            // ckExcelLegacy
            // 
            this.ckExcelLegacy.AccessibleDescription = "Legacy";
            this.ckExcelLegacy.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.ckExcelLegacy.AutoSize = true;
            this.ckExcelLegacy.Location = new System.Drawing.Point(700, 12);
            this.ckExcelLegacy.Name = "ckExcelLegacy";
            this.ckExcelLegacy.Size = new System.Drawing.Size(76, 21);
            this.ckExcelLegacy.TabIndex = 153;
            this.ckExcelLegacy.Text = "Legacy";
            this.toolTip1.SetToolTip(this.ckExcelLegacy, "The new default is to use HTML5 web based Excel that do not require the Excel application to be installed.\r\n\r\nEnable Legacy for backward compatibility with older versions of Jalranex");
            this.ckExcelLegacy.UseVisualStyleBackColor = true;
            this.ckExcelLegacy.CheckedChanged += new System.EventHandler(this.ckExcelLegacy_CheckedChanged);
            // 
            // gpExcelOptions
            // 
            this.gpExcelOptions.AccessibleDescription = "Options";
            this.gpExcelOptions.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.gpExcelOptions.Controls.Add(this.ckExcelWebRecalcRowEdit);
            this.gpExcelOptions.Controls.Add(this.cbExcelWebBackgroundColor);
            this.gpExcelOptions.Controls.Add(this.label48);
            this.gpExcelOptions.Controls.Add(this.gpExcelDownload);
            this.gpExcelOptions.Controls.Add(this.gpExcelActiveSheet);
            this.gpExcelOptions.Controls.Add(this.gpExcelWebShow);
            this.gpExcelOptions.Controls.Add(this.ckExcelWebRecalcOnLoad);
            this.gpExcelOptions.Location = new System.Drawing.Point(12, 316);
            this.gpExcelOptions.Name = "gpExcelOptions";
            this.gpExcelOptions.Size = new System.Drawing.Size(933, 363);
            this.gpExcelOptions.TabIndex = 152;
            this.gpExcelOptions.TabStop = false;
            this.gpExcelOptions.Text = "Options";
            // 
            // ckExcelWebRecalcRowEdit
            // 
            this.ckExcelWebRecalcRowEdit.AccessibleDescription = "RowEditRecalculateMode";
            this.ckExcelWebRecalcRowEdit.AutoSize = true;
            this.ckExcelWebRecalcRowEdit.Location = new System.Drawing.Point(24, 49);
            this.ckExcelWebRecalcRowEdit.Name = "ckExcelWebRecalcRowEdit";
            this.ckExcelWebRecalcRowEdit.Size = new System.Drawing.Size(202, 21);
            this.ckExcelWebRecalcRowEdit.TabIndex = 85;
            this.ckExcelWebRecalcRowEdit.Text = "Row Edit Recalculate Mode";
            this.toolTip1.SetToolTip(this.ckExcelWebRecalcRowEdit, resources.GetString("ckExcelWebRecalcRowEdit.ToolTip"));
            this.ckExcelWebRecalcRowEdit.UseVisualStyleBackColor = true;
            // 
            // cbExcelWebBackgroundColor
            // 
            this.cbExcelWebBackgroundColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbExcelWebBackgroundColor.FormattingEnabled = true;
            this.cbExcelWebBackgroundColor.Location = new System.Drawing.Point(24, 255);
            this.cbExcelWebBackgroundColor.Name = "cbExcelWebBackgroundColor";
            this.cbExcelWebBackgroundColor.Size = new System.Drawing.Size(144, 25);
            this.cbExcelWebBackgroundColor.TabIndex = 84;
            // 
            // label48
            // 
            this.label48.AccessibleDescription = "ColourBackground";
            this.label48.AutoSize = true;
            this.label48.Location = new System.Drawing.Point(21, 235);
            this.label48.Name = "label48";
            this.label48.Size = new System.Drawing.Size(129, 17);
            this.label48.TabIndex = 83;
            this.label48.Text = "Background Colour";
            // 
            // gpExcelDownload
            // 
            this.gpExcelDownload.AccessibleDescription = "UrlDownload";
            this.gpExcelDownload.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.gpExcelDownload.Controls.Add(this.ckExcelDownloadExcel);
            this.gpExcelDownload.Controls.Add(this.gpExcelDownloadExcel);
            this.gpExcelDownload.Controls.Add(this.ckExcelDownloadPdf);
            this.gpExcelDownload.Controls.Add(this.gpExcelDownloadPdf);
            this.gpExcelDownload.Controls.Add(this.txExcelDownloadFilename);
        }
    }
}
