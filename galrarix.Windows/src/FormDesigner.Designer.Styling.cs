/*
 * Lays out the field details, the Styling tab with its title, submit, link, JavaScript and image
 * groups, and part of the Schedule tab, wiring change and click events to handlers. Most controls
 * go through Place, which sets name, text, position, size and tab order in one call.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows
{
    public partial class FormDesigner : Form
    {
        /// <summary>
        /// The field list and the field's code, caption, description, comments and collection; the Styling
        /// tab (mandatory style, alignment, borders, theme, sizes, header and footer, title, submit, link,
        /// JavaScript and images); and the Schedule tab's page with its date range and single-record groups.
        /// </summary>
        private void InitializeComponentPart3()
        {
            // 
            // lvFields
            // 
            this.lvFields.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lvFields.FullRowSelect = true;
            this.lvFields.HideSelection = false;
            this.lvFields.Location = new System.Drawing.Point(3, 8);
            this.lvFields.MultiSelect = false;
            this.lvFields.Name = "lvFields";
            this.lvFields.Size = new System.Drawing.Size(946, 304);
            this.lvFields.TabIndex = 0;
            this.lvFields.UseCompatibleStateImageBehavior = false;
            this.lvFields.View = System.Windows.Forms.View.Details;
            this.lvFields.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lvFields_ItemSelectionChanged);
            this.lvFields.SelectedIndexChanged += new System.EventHandler(this.lvFields_SelectedIndexChanged);
            this.lvFields.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvFields_KeyDown);
            this.lvFields.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lvFields_KeyPress);
            this.lvFields.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lvFields_MouseUp);
            // 
            // field details
            // 
            Place(this.lbFieldCodeUser, "lbFieldCodeUser", "Code", 14, 38, 41, 17, 0);
            Place(this.txFieldCodeUser, "txFieldCodeUser", "", 110, 35, 213, 22, 1);
            this.txFieldCodeUser.TextChanged += new System.EventHandler(this.txFieldCodeUser_TextChanged);
            Place(this.lbFieldICollection, "lbFieldICollection", "Collection", 340, 38, 70, 17, 0);
            Place(this.cbFieldCollection, "cbFieldCollection", "", 420, 35, 200, 24, 2);
            this.cbFieldCollection.SelectedIndexChanged += new System.EventHandler(this.cbFieldCollection_SelectedIndexChanged);
            this.cbFieldCollection.TextChanged += new System.EventHandler(this.cbFieldCollection_TextChanged);
            Place(this.lbDescription, "lbDescription", "Description", 14, 86, 79, 17, 0);
            Place(this.txFieldDescription, "txFieldDescription", "", 110, 83, 510, 22, 3);
            this.txFieldDescription.TextChanged += new System.EventHandler(this.txDescription_TextChanged);
            Place(this.lbFieldCaption, "lbFieldCaption", "Caption", 14, 120, 56, 17, 0);
            Place(this.txFieldCaption, "txFieldCaption", "", 110, 117, 510, 22, 4);
            this.txFieldCaption.TextChanged += new System.EventHandler(this.txFieldCaption_TextChanged);
            Place(this.lbFieldComments, "lbFieldComments", "Comments", 14, 155, 74, 17, 0);
            Place(this.txFieldComments, "txFieldComments", "", 110, 152, 510, 22, 5);
            this.txFieldComments.TextChanged += new System.EventHandler(this.txFieldComments_TextChanged);
            Place(this.ckFieldEnabled, "ckFieldEnabled", "Enabled", 110, 178, 82, 21, 6);
            this.ckFieldEnabled.AccessibleDescription = "Enabled";
            this.ckFieldEnabled.CheckedChanged += new System.EventHandler(this.ckFieldEnabled_CheckedChanged);
            // 
            // tabStyle
            // 
            this.tabStyle.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.lbFormMandatoryStyle, this.cbFormMandatoryStyle, this.lbFormAlignment, this.cbFormAlignment, this.label40, this.cbFormBorders,
                this.ckFormThemeEdit, this.btFormThemeEdit, this.ckFormFontSizeDefault, this.spFormFontSizeDefault, this.ckFormDefaultHeight, this.spFormDefaultHeight,
                this.label28, this.txFormUrlParameters, this.lbFormInheritPublisher, this.txFormInheritPublishedReportStyling, this.btFormInheritPublishedReportStyling,
                this.lbFormHeader, this.txFormHeader, this.btFormHeaderLookup, this.lbFormFooter, this.txFormFooter, this.btFormFooterLookup,
                this.gpFormTitleSection, this.gpFormSubmit, this.gpFormLink, this.gpFormJavaScript, this.gpFormImage });
            this.tabStyle.Location = new System.Drawing.Point(4, 25);
            this.tabStyle.Name = "tabStyle";
            this.tabStyle.Size = new System.Drawing.Size(994, 739);
            this.tabStyle.TabIndex = 2;
            this.tabStyle.Text = "Styling";
            this.tabStyle.UseVisualStyleBackColor = true;

            Place(this.lbFormMandatoryStyle, "lbFormMandatoryStyle", "Mandatory Style", 15, 15, 110, 17, 0);
            Place(this.cbFormMandatoryStyle, "cbFormMandatoryStyle", "", 160, 12, 180, 24, 1);
            this.cbFormMandatoryStyle.Items.AddRange(new object[] { "None", "Asterisk", "Highlight" });
            Place(this.lbFormAlignment, "lbFormAlignment", "Alignment", 15, 45, 70, 17, 0);
            Place(this.cbFormAlignment, "cbFormAlignment", "", 160, 42, 180, 24, 2);
            this.cbFormAlignment.Items.AddRange(new object[] { "Default", "Stacked", "Left", "Center", "Right" });
            Place(this.label40, "label40", "Borders", 15, 75, 60, 17, 0);
            Place(this.cbFormBorders, "cbFormBorders", "", 160, 72, 180, 24, 3);
            this.cbFormBorders.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFormBorders.Items.AddRange(new object[] { "Default", "None", "Show", "Show All", "Hide All" });
            Place(this.ckFormThemeEdit, "ckFormThemeEdit", "Theme", 15, 104, 120, 21, 4);
            this.ckFormThemeEdit.CheckedChanged += new System.EventHandler(this.ckFormThemeEdit_CheckedChanged);
            Place(this.btFormThemeEdit, "btFormThemeEdit", "...", 160, 102, 37, 24, 5);
            this.btFormThemeEdit.Click += new System.EventHandler(this.btFormThemeEdit_Click);
            Place(this.ckFormFontSizeDefault, "ckFormFontSizeDefault", "Font Size", 15, 134, 120, 21, 6);
            this.ckFormFontSizeDefault.CheckedChanged += new System.EventHandler(this.ckFormFontSizeDefault_CheckedChanged);
            Place(this.spFormFontSizeDefault, "spFormFontSizeDefault", "", 160, 133, 70, 22, 7);
            this.spFormFontSizeDefault.Minimum = new decimal(5);
            this.spFormFontSizeDefault.Maximum = new decimal(200);
            Place(this.ckFormDefaultHeight, "ckFormDefaultHeight", "Form Height", 15, 164, 120, 21, 8);
            this.ckFormDefaultHeight.CheckedChanged += new System.EventHandler(this.ckFormDefaultHeight_CheckedChanged);
            Place(this.spFormDefaultHeight, "spFormDefaultHeight", "", 160, 163, 70, 22, 9);
            this.spFormDefaultHeight.Minimum = new decimal(20);
            this.spFormDefaultHeight.Maximum = new decimal(10000);
            Place(this.label28, "label28", "URL Parameters", 15, 195, 110, 17, 0);
            Place(this.txFormUrlParameters, "txFormUrlParameters", "", 160, 192, 300, 22, 10);
            Place(this.lbFormInheritPublisher, "lbFormInheritPublisher", "Inherit Publisher", 15, 225, 130, 17, 0);
            Place(this.txFormInheritPublishedReportStyling, "txFormInheritPublishedReportStyling", "", 160, 222, 300, 22, 11);
            Place(this.btFormInheritPublishedReportStyling, "btFormInheritPublishedReportStyling", "...", 465, 221, 37, 24, 12);
            this.btFormInheritPublishedReportStyling.Click += new System.EventHandler(this.btFormInheritPublishedReportStyling_Click);
            Place(this.lbFormHeader, "lbFormHeader", "Header", 15, 258, 52, 17, 0);
            Place(this.txFormHeader, "txFormHeader", "", 15, 278, 445, 90, 13);
            this.txFormHeader.Multiline = true;
            this.txFormHeader.TextChanged += new System.EventHandler(this.txFormHeader_TextChanged);
            Place(this.btFormHeaderLookup, "btFormHeaderLookup", "...", 465, 278, 37, 24, 14);
            this.btFormHeaderLookup.Click += new System.EventHandler(this.btFormHeaderLookup_Click);
            Place(this.lbFormFooter, "lbFormFooter", "Footer", 15, 375, 50, 17, 0);
            Place(this.txFormFooter, "txFormFooter", "", 15, 395, 445, 90, 15);
            this.txFormFooter.Multiline = true;
            Place(this.btFormFooterLookup, "btFormFooterLookup", "...", 465, 395, 37, 24, 16);
            this.btFormFooterLookup.Click += new System.EventHandler(this.btFormFooterLookup_Click);
            // 
            // gpFormTitleSection
            // 
            this.gpFormTitleSection.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.ckFormShowTitle, this.ckFormShowDescription, this.lbFormTitleAlignment, this.cbFormTitleAlign,
                this.ckFormTitleFontSize, this.spFormTitleFontSize, this.ckFormDescFontSize, this.spFormDescFontSize });
            Place(this.gpFormTitleSection, "gpFormTitleSection", "Title", 520, 8, 460, 150, 17);
            Place(this.ckFormShowTitle, "ckFormShowTitle", "Show Title", 15, 25, 160, 21, 0);
            Place(this.ckFormShowDescription, "ckFormShowDescription", "Show Description", 15, 52, 160, 21, 1);
            Place(this.lbFormTitleAlignment, "lbFormTitleAlignment", "Alignment", 200, 27, 80, 17, 0);
            Place(this.cbFormTitleAlign, "cbFormTitleAlign", "", 290, 24, 150, 24, 2);
            this.cbFormTitleAlign.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFormTitleAlign.Items.AddRange(new object[] { "Default", "Center", "Left", "Right" });
            Place(this.ckFormTitleFontSize, "ckFormTitleFontSize", "Title Font Size", 15, 85, 170, 21, 3);
            this.ckFormTitleFontSize.CheckedChanged += new System.EventHandler(this.ckFormTitleFontSize_CheckedChanged);
            Place(this.spFormTitleFontSize, "spFormTitleFontSize", "", 200, 84, 70, 22, 4);
            this.spFormTitleFontSize.Minimum = new decimal(5);
            this.spFormTitleFontSize.Maximum = new decimal(200);
            Place(this.ckFormDescFontSize, "ckFormDescFontSize", "Description Font Size", 15, 115, 180, 21, 5);
            this.ckFormDescFontSize.CheckedChanged += new System.EventHandler(this.ckFormDescFontSize_CheckedChanged);
            Place(this.spFormDescFontSize, "spFormDescFontSize", "", 200, 114, 70, 22, 6);
            this.spFormDescFontSize.Minimum = new decimal(5);
            this.spFormDescFontSize.Maximum = new decimal(200);
            // 
            // gpFormSubmit
            // 
            this.gpFormSubmit.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.lbFormSubmitCaption, this.txFormSubmitCaption, this.lbFormSubmitMessage, this.txFormSubmitMessage, this.btFormSubmitMessageLookup,
                this.lbFormRedirectURL, this.txFormRedirectURL, this.btFormRedirectURLLookup });
            Place(this.gpFormSubmit, "gpFormSubmit", "Submit", 520, 165, 460, 120, 18);
            Place(this.lbFormSubmitCaption, "lbFormSubmitCaption", "Caption", 15, 28, 110, 17, 0);
            Place(this.txFormSubmitCaption, "txFormSubmitCaption", "", 140, 25, 260, 22, 0);
            Place(this.lbFormSubmitMessage, "lbFormSubmitMessage", "Message", 15, 58, 110, 17, 0);
            Place(this.txFormSubmitMessage, "txFormSubmitMessage", "", 140, 55, 260, 22, 1);
            Place(this.btFormSubmitMessageLookup, "btFormSubmitMessageLookup", "...", 405, 54, 37, 24, 2);
            this.btFormSubmitMessageLookup.Click += new System.EventHandler(this.btFormSubmitMessageLookup_Click);
            Place(this.lbFormRedirectURL, "lbFormRedirectURL", "Redirect URL", 15, 88, 110, 17, 0);
            Place(this.txFormRedirectURL, "txFormRedirectURL", "", 140, 85, 260, 22, 3);
            Place(this.btFormRedirectURLLookup, "btFormRedirectURLLookup", "...", 405, 84, 37, 24, 4);
            this.btFormRedirectURLLookup.Click += new System.EventHandler(this.btFormRedirectURLLookup_Click);
            // 
            // gpFormLink
            // 
            this.gpFormLink.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.lbFormLinkCaption, this.txFormLinkCaption, this.lbFormLinkUrl, this.txFormLinkUrl, this.button5 });
            Place(this.gpFormLink, "gpFormLink", "Link", 520, 292, 460, 90, 19);
            Place(this.lbFormLinkCaption, "lbFormLinkCaption", "Caption", 15, 28, 110, 17, 0);
            Place(this.txFormLinkCaption, "txFormLinkCaption", "", 140, 25, 260, 22, 0);
            Place(this.lbFormLinkUrl, "lbFormLinkUrl", "URL", 15, 58, 110, 17, 0);
            Place(this.txFormLinkUrl, "txFormLinkUrl", "", 140, 55, 260, 22, 1);
            Place(this.button5, "button5", "...", 405, 54, 37, 24, 2);
            this.button5.Click += new System.EventHandler(this.button5_Click);
            // 
            // gpFormJavaScript
            // 
            this.gpFormJavaScript.Controls.AddRange(new System.Windows.Forms.Control[] { this.btJsFormLibrary, this.btJsFormSetup, this.btJsFormValidate, this.btJsFormSubmit });
            Place(this.gpFormJavaScript, "gpFormJavaScript", "JavaScript", 520, 390, 460, 70, 20);
            Place(this.btJsFormLibrary, "btJsFormLibrary", "Library", 15, 25, 100, 30, 0);
            this.btJsFormLibrary.Click += new System.EventHandler(this.btJsFormLibrary_Click);
            Place(this.btJsFormSetup, "btJsFormSetup", "Setup", 125, 25, 100, 30, 1);
            this.btJsFormSetup.Click += new System.EventHandler(this.btJsFormSetup_Click);
            Place(this.btJsFormValidate, "btJsFormValidate", "Validate", 235, 25, 100, 30, 2);
            this.btJsFormValidate.Click += new System.EventHandler(this.btJsFormValidate_Click);
            Place(this.btJsFormSubmit, "btJsFormSubmit", "Submitted", 345, 25, 100, 30, 3);
            this.btJsFormSubmit.Click += new System.EventHandler(this.btJsFormSubmit_Click);
            // 
            // gpFormImage
            // 
            this.gpFormImage.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.pcStylingImage1, this.btStylingImageLoad1, this.btStylingImageClear1, this.btStylingImageLink1, this.lbStylingImageName1,
                this.pcStylingImage2, this.btStylingImageLoad2, this.btStylingImageClear2, this.btStylingImageLink2, this.lbStylingImageName2 });
            Place(this.gpFormImage, "gpFormImage", "Images", 15, 495, 965, 160, 21);
            Place(this.pcStylingImage1, "pcStylingImage1", "", 15, 25, 100, 100, 0);
            this.pcStylingImage1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pcStylingImage1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            Place(this.btStylingImageLoad1, "btStylingImageLoad1", "Load", 125, 25, 90, 28, 1);
            this.btStylingImageLoad1.Click += new System.EventHandler(this.btStylingImageLoad1_Click);
            Place(this.btStylingImageClear1, "btStylingImageClear1", "Clear", 125, 60, 90, 28, 2);
            this.btStylingImageClear1.Click += new System.EventHandler(this.btStylingImageClear1_Click);
            Place(this.btStylingImageLink1, "btStylingImageLink1", "Link", 125, 95, 90, 28, 3);
            this.btStylingImageLink1.Click += new System.EventHandler(this.btStylingImageLink1_Click);
            Place(this.lbStylingImageName1, "lbStylingImageName1", "", 15, 132, 440, 17, 0);
            Place(this.pcStylingImage2, "pcStylingImage2", "", 480, 25, 100, 100, 4);
            this.pcStylingImage2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pcStylingImage2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            Place(this.btStylingImageLoad2, "btStylingImageLoad2", "Load", 590, 25, 90, 28, 5);
            this.btStylingImageLoad2.Click += new System.EventHandler(this.btStylingImageLoad2_Click);
            Place(this.btStylingImageClear2, "btStylingImageClear2", "Clear", 590, 60, 90, 28, 6);
            this.btStylingImageClear2.Click += new System.EventHandler(this.btStylingImageClear2_Click);
            Place(this.btStylingImageLink2, "btStylingImageLink2", "Link", 590, 95, 90, 28, 7);
            this.btStylingImageLink2.Click += new System.EventHandler(this.btStylingImageLink2_Click);
            Place(this.lbStylingImageName2, "lbStylingImageName2", "", 480, 132, 440, 17, 0);
            // 
            // tabSchedule
            // 
            this.tabSchedule.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.gpFormScheduleMode, this.gpFormScheduleDateRange, this.gpFormScheduleLimitModeNone, this.gpFormScheduleScheduledDates,
                this.gpFormScheduleDateLablesList, this.gpFormScheduleCustomDates, this.gpFormScheduleLimit });
            this.tabSchedule.Location = new System.Drawing.Point(4, 25);
            this.tabSchedule.Name = "tabSchedule";
            this.tabSchedule.Size = new System.Drawing.Size(994, 739);
            this.tabSchedule.TabIndex = 4;
            this.tabSchedule.Text = "Schedule";
            this.tabSchedule.UseVisualStyleBackColor = true;
            // 
            // gpFormScheduleDateRange
            // 
            this.gpFormScheduleDateRange.Controls.AddRange(new System.Windows.Forms.Control[] { this.ckFormSecurityStartsOn, this.dtFormSecurityStartsOn, this.ckFormSecurityExpiresOn, this.dtFormSecurityExpiresOn });
            Place(this.gpFormScheduleDateRange, "gpFormScheduleDateRange", "Date Range", 18, 82, 718, 80, 102);
            this.dtFormSecurityStartsOn.Location = new System.Drawing.Point(56, 44);
            Place(this.ckFormSecurityExpiresOn, "ckFormSecurityExpiresOn", "Expiry Date", 330, 19, 110, 21, 100);
            this.ckFormSecurityExpiresOn.AccessibleDescription = "ExpiryDate";
            this.ckFormSecurityExpiresOn.CheckedChanged += new System.EventHandler(this.ckFormSecurityExpiresOn_CheckedChanged);
            Place(this.dtFormSecurityExpiresOn, "dtFormSecurityExpiresOn", "", 330, 44, 213, 22, 101);
            this.dtFormSecurityExpiresOn.MinDate = new System.DateTime(2000, 1, 1, 0, 0, 0, 0);
            this.dtFormSecurityExpiresOn.MaxDate = new System.DateTime(2100, 12, 31, 0, 0, 0, 0);
            // 
            // gpFormScheduleLimitModeNone
            // 
            this.gpFormScheduleLimitModeNone.Controls.Add(this.ckFormSchedulerAllowOnlyOneRecord);
            Place(this.gpFormScheduleLimitModeNone, "gpFormScheduleLimitModeNone", "Limit", 751, 82, 231, 80, 103);
            Place(this.ckFormSchedulerAllowOnlyOneRecord, "ckFormSchedulerAllowOnlyOneRecord", "Only one record", 15, 32, 200, 21, 0);

            this.tvFind.DoubleClick += new System.EventHandler(this.tvFind_DoubleClick);
        }

        /// <summary>Names, places and sizes one control of the parts laid out above.</summary>
        private static void Place(Control control, string name, string text, int x, int y, int width, int height, int tabIndex)
        {
            control.Name = name;
            control.Text = text;
            // Coordinates are relative to the parent, so children of a group box are placed within
            // that box.
            control.Location = new Point(x, y);
            control.Size = new Size(width, height);
            control.TabIndex = tabIndex;
            // Setting AutoSize after Size lets a label's text decide its final size, so the given
            // width and height only hold for non-label controls.
            if (control is Label) ((Label)control).AutoSize = true;
        }
    }
}
