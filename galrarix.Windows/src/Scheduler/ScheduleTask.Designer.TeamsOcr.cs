namespace galrarix.Windows.Scheduler
{
    public partial class ScheduleTask : System.Windows.Forms.Form
    {
		private void InitializeComponentPart12()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(galrarix.Windows.Scheduler.ScheduleTask));
			this.txActionFtpFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.txActionFtpFileName.Location = new System.Drawing.Point(9, 350);
			this.txActionFtpFileName.Name = "txActionFtpFileName";
			this.txActionFtpFileName.Size = new System.Drawing.Size(716, 22);
			this.txActionFtpFileName.TabIndex = 126;
			this.txActionFtpFileName.TextChanged += new System.EventHandler(this.txActionFtpFileName_TextChanged);
			// 
			// btActionFtpLink
			// 
			this.btActionFtpLink.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btActionFtpLink.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btActionFtpLink.Location = new System.Drawing.Point(516, 43);
			this.btActionFtpLink.Name = "btActionFtpLink";
			this.btActionFtpLink.Size = new System.Drawing.Size(37, 25);
			this.btActionFtpLink.TabIndex = 125;
			this.btActionFtpLink.Text = "...";
			this.btActionFtpLink.UseVisualStyleBackColor = true;
			this.btActionFtpLink.Click += new System.EventHandler(this.btActionFtpLink_Click);
			// 
			// label8
			// 
			this.label8.AccessibleDescription = "UrlLink";
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(9, 22);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(66, 17);
			this.label8.TabIndex = 124;
			this.label8.Text = "URL Link";
			this.toolTip1.SetToolTip(this.label8, resources.GetString("label8.ToolTip"));
			// 
			// txActionFtpLink
			// 
			this.txActionFtpLink.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.txActionFtpLink.Location = new System.Drawing.Point(9, 43);
			this.txActionFtpLink.Name = "txActionFtpLink";
			this.txActionFtpLink.Size = new System.Drawing.Size(501, 22);
			this.txActionFtpLink.TabIndex = 123;
			this.txActionFtpLink.TextChanged += new System.EventHandler(this.txActionFtpLink_TextChanged);
			// 
			// tabActionMicrosoftTeams
			// 
			this.tabActionMicrosoftTeams.AccessibleDescription = "MsTeamsSendMessage";
			this.tabActionMicrosoftTeams.Controls.Add(this.grActionMsTeamsMethodAdvanced);
			this.tabActionMicrosoftTeams.Controls.Add(this.grActionMsTeamsMethodBasic);
			this.tabActionMicrosoftTeams.Controls.Add(this.groupBox18);
			this.tabActionMicrosoftTeams.Controls.Add(this.groupBox17);
			this.tabActionMicrosoftTeams.Controls.Add(this.groupBox16);
			this.tabActionMicrosoftTeams.Location = new System.Drawing.Point(4, 25);
			this.tabActionMicrosoftTeams.Name = "tabActionMicrosoftTeams";
			this.tabActionMicrosoftTeams.Size = new System.Drawing.Size(950, 448);
			this.tabActionMicrosoftTeams.TabIndex = 29;
			this.tabActionMicrosoftTeams.Text = "Microsoft Teams";
			this.tabActionMicrosoftTeams.UseVisualStyleBackColor = true;
			// 
			// grActionMsTeamsMethodAdvanced
			// 
			this.grActionMsTeamsMethodAdvanced.AccessibleDescription = "PostContent";
			this.grActionMsTeamsMethodAdvanced.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.grActionMsTeamsMethodAdvanced.Controls.Add(this.btActionMsTeamsMesTemplateDesigner);
			this.grActionMsTeamsMethodAdvanced.Controls.Add(this.btActionMsTeamsMesPostContent2);
			this.grActionMsTeamsMethodAdvanced.Controls.Add(this.btActionMsTeamsMesPostContent);
			this.grActionMsTeamsMethodAdvanced.Controls.Add(this.txActionMsTeamsMesPostContent);
			this.grActionMsTeamsMethodAdvanced.Location = new System.Drawing.Point(388, 81);
			this.grActionMsTeamsMethodAdvanced.Name = "grActionMsTeamsMethodAdvanced";
			this.grActionMsTeamsMethodAdvanced.Size = new System.Drawing.Size(496, 320);
			this.grActionMsTeamsMethodAdvanced.TabIndex = 111;
			this.grActionMsTeamsMethodAdvanced.TabStop = false;
			this.grActionMsTeamsMethodAdvanced.Text = "POST Content";
			// 
			// btActionMsTeamsMesTemplateDesigner
			// 
			this.btActionMsTeamsMesTemplateDesigner.AccessibleDescription = "TemplateDesigner";
			this.btActionMsTeamsMesTemplateDesigner.Location = new System.Drawing.Point(280, 9);
			this.btActionMsTeamsMesTemplateDesigner.Name = "btActionMsTeamsMesTemplateDesigner";
			this.btActionMsTeamsMesTemplateDesigner.Size = new System.Drawing.Size(210, 28);
			this.btActionMsTeamsMesTemplateDesigner.TabIndex = 118;
			this.btActionMsTeamsMesTemplateDesigner.Text = "Template Designer";
			this.toolTip1.SetToolTip(this.btActionMsTeamsMesTemplateDesigner, resources.GetString("btActionMsTeamsMesTemplateDesigner.ToolTip"));
			this.btActionMsTeamsMesTemplateDesigner.UseVisualStyleBackColor = true;
			this.btActionMsTeamsMesTemplateDesigner.Click += new System.EventHandler(this.btActionMsTeamsMesTemplateDesigner_Click);
			// 
			// btActionMsTeamsMesPostContent2
			// 
			this.btActionMsTeamsMesPostContent2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btActionMsTeamsMesPostContent2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btActionMsTeamsMesPostContent2.Location = new System.Drawing.Point(451, 81);
			this.btActionMsTeamsMesPostContent2.Name = "btActionMsTeamsMesPostContent2";
			this.btActionMsTeamsMesPostContent2.Size = new System.Drawing.Size(37, 25);
			this.btActionMsTeamsMesPostContent2.TabIndex = 117;
			this.btActionMsTeamsMesPostContent2.Text = "...";
			this.toolTip1.SetToolTip(this.btActionMsTeamsMesPostContent2, resources.GetString("btActionMsTeamsMesPostContent2.ToolTip"));
			this.btActionMsTeamsMesPostContent2.UseVisualStyleBackColor = true;
			this.btActionMsTeamsMesPostContent2.Click += new System.EventHandler(this.btActionMsTeamsMesPostContent2_Click);
			// 
			// btActionMsTeamsMesPostContent
			// 
			this.btActionMsTeamsMesPostContent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btActionMsTeamsMesPostContent.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btActionMsTeamsMesPostContent.Location = new System.Drawing.Point(451, 47);
			this.btActionMsTeamsMesPostContent.Name = "btActionMsTeamsMesPostContent";
			this.btActionMsTeamsMesPostContent.Size = new System.Drawing.Size(37, 25);
			this.btActionMsTeamsMesPostContent.TabIndex = 111;
			this.btActionMsTeamsMesPostContent.Text = "...";
			this.btActionMsTeamsMesPostContent.UseVisualStyleBackColor = true;
			this.btActionMsTeamsMesPostContent.Click += new System.EventHandler(this.btActionMsTeamsMesPostContent_Click);
			// 
			// txActionMsTeamsMesPostContent
			// 
			this.txActionMsTeamsMesPostContent.AcceptsReturn = true;
			this.txActionMsTeamsMesPostContent.AcceptsTab = true;
			this.txActionMsTeamsMesPostContent.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.txActionMsTeamsMesPostContent.Location = new System.Drawing.Point(21, 43);
			this.txActionMsTeamsMesPostContent.Multiline = true;
			this.txActionMsTeamsMesPostContent.Name = "txActionMsTeamsMesPostContent";
			this.txActionMsTeamsMesPostContent.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txActionMsTeamsMesPostContent.Size = new System.Drawing.Size(424, 264);
			this.txActionMsTeamsMesPostContent.TabIndex = 110;
			this.txActionMsTeamsMesPostContent.TextChanged += new System.EventHandler(this.txActionMsTeamsMesPostContent_TextChanged);
			// 
			// grActionMsTeamsMethodBasic
			// 
			this.grActionMsTeamsMethodBasic.AccessibleDescription = "Content";
			this.grActionMsTeamsMethodBasic.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.grActionMsTeamsMethodBasic.Controls.Add(this.btActionMsTeamsMesContent2);
			this.grActionMsTeamsMethodBasic.Controls.Add(this.btActionMsTeamsMesPrioity);
			this.grActionMsTeamsMethodBasic.Controls.Add(this.txActionMsTeamsMesPrioity);
			this.grActionMsTeamsMethodBasic.Controls.Add(this.lbActionMsTeamsMesPrioity);
			this.grActionMsTeamsMethodBasic.Controls.Add(this.txActionMsTeamsMesContent);
			this.grActionMsTeamsMethodBasic.Controls.Add(this.ckActionMsTeamsMesIsHtml);
			this.grActionMsTeamsMethodBasic.Controls.Add(this.btActionMsTeamsMesContent);
			this.grActionMsTeamsMethodBasic.Controls.Add(this.label154);
			this.grActionMsTeamsMethodBasic.Controls.Add(this.btActionMsTeamsMesSubject);
			this.grActionMsTeamsMethodBasic.Controls.Add(this.label155);
			this.grActionMsTeamsMethodBasic.Controls.Add(this.txActionMsTeamsMesSubject);
			this.grActionMsTeamsMethodBasic.Location = new System.Drawing.Point(409, 81);
			this.grActionMsTeamsMethodBasic.Name = "grActionMsTeamsMethodBasic";
			this.grActionMsTeamsMethodBasic.Size = new System.Drawing.Size(517, 351);
			this.grActionMsTeamsMethodBasic.TabIndex = 0;
			this.grActionMsTeamsMethodBasic.TabStop = false;
			this.grActionMsTeamsMethodBasic.Text = "Content";
			// 
			// btActionMsTeamsMesContent2
			// 
			this.btActionMsTeamsMesContent2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btActionMsTeamsMesContent2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btActionMsTeamsMesContent2.Location = new System.Drawing.Point(469, 148);
			this.btActionMsTeamsMesContent2.Name = "btActionMsTeamsMesContent2";
			this.btActionMsTeamsMesContent2.Size = new System.Drawing.Size(37, 25);
			this.btActionMsTeamsMesContent2.TabIndex = 116;
			this.btActionMsTeamsMesContent2.Text = "...";
			this.toolTip1.SetToolTip(this.btActionMsTeamsMesContent2, resources.GetString("btActionMsTeamsMesContent2.ToolTip"));
			this.btActionMsTeamsMesContent2.UseVisualStyleBackColor = true;
			this.btActionMsTeamsMesContent2.Click += new System.EventHandler(this.btActionMsTeamsMesContent2_Click);
			// 
			// btActionMsTeamsMesPrioity
			// 
			this.btActionMsTeamsMesPrioity.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btActionMsTeamsMesPrioity.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btActionMsTeamsMesPrioity.Location = new System.Drawing.Point(469, 78);
			this.btActionMsTeamsMesPrioity.Name = "btActionMsTeamsMesPrioity";
			this.btActionMsTeamsMesPrioity.Size = new System.Drawing.Size(37, 25);
			this.btActionMsTeamsMesPrioity.TabIndex = 115;
			this.btActionMsTeamsMesPrioity.Text = "...";
			this.btActionMsTeamsMesPrioity.UseVisualStyleBackColor = true;
			this.btActionMsTeamsMesPrioity.Click += new System.EventHandler(this.btActionMsTeamsMesPrioity_Click);
			// 
			// txActionMsTeamsMesPrioity
			// 
			this.txActionMsTeamsMesPrioity.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.txActionMsTeamsMesPrioity.Location = new System.Drawing.Point(324, 78);
			this.txActionMsTeamsMesPrioity.MaxLength = 100;
			this.txActionMsTeamsMesPrioity.Name = "txActionMsTeamsMesPrioity";
			this.txActionMsTeamsMesPrioity.Size = new System.Drawing.Size(136, 22);
			this.txActionMsTeamsMesPrioity.TabIndex = 114;
			this.toolTip1.SetToolTip(this.txActionMsTeamsMesPrioity, resources.GetString("txActionMsTeamsMesPrioity.ToolTip"));
			this.txActionMsTeamsMesPrioity.TextChanged += new System.EventHandler(this.txActionMsTeamsMesPrioity_TextChanged);
			// 
			// lbActionMsTeamsMesPrioity
			// 
			this.lbActionMsTeamsMesPrioity.AccessibleDescription = "Priority";
			this.lbActionMsTeamsMesPrioity.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lbActionMsTeamsMesPrioity.AutoSize = true;
			this.lbActionMsTeamsMesPrioity.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.lbActionMsTeamsMesPrioity.Location = new System.Drawing.Point(256, 83);
			this.lbActionMsTeamsMesPrioity.Name = "lbActionMsTeamsMesPrioity";
			this.lbActionMsTeamsMesPrioity.Size = new System.Drawing.Size(52, 17);
			this.lbActionMsTeamsMesPrioity.TabIndex = 113;
			this.lbActionMsTeamsMesPrioity.Text = "Priority";
			this.lbActionMsTeamsMesPrioity.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txActionMsTeamsMesContent
			// 
			this.txActionMsTeamsMesContent.AcceptsReturn = true;
			this.txActionMsTeamsMesContent.AcceptsTab = true;
			this.txActionMsTeamsMesContent.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.txActionMsTeamsMesContent.Location = new System.Drawing.Point(19, 104);
			this.txActionMsTeamsMesContent.Multiline = true;
			this.txActionMsTeamsMesContent.Name = "txActionMsTeamsMesContent";
			this.txActionMsTeamsMesContent.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txActionMsTeamsMesContent.Size = new System.Drawing.Size(440, 235);
			this.txActionMsTeamsMesContent.TabIndex = 109;
			this.txActionMsTeamsMesContent.TextChanged += new System.EventHandler(this.txActionMsTeamsMesContent_TextChanged);
			// 
			// ckActionMsTeamsMesIsHtml
			// 
			this.ckActionMsTeamsMesIsHtml.AccessibleDescription = "FormatHTML";
			this.ckActionMsTeamsMesIsHtml.AutoSize = true;
			this.ckActionMsTeamsMesIsHtml.Location = new System.Drawing.Point(141, 79);
			this.ckActionMsTeamsMesIsHtml.Name = "ckActionMsTeamsMesIsHtml";
			this.ckActionMsTeamsMesIsHtml.Size = new System.Drawing.Size(68, 21);
			this.ckActionMsTeamsMesIsHtml.TabIndex = 112;
			this.ckActionMsTeamsMesIsHtml.Text = "HTML";
			this.toolTip1.SetToolTip(this.ckActionMsTeamsMesIsHtml, resources.GetString("ckActionMsTeamsMesIsHtml.ToolTip"));
			this.ckActionMsTeamsMesIsHtml.UseVisualStyleBackColor = true;
			this.ckActionMsTeamsMesIsHtml.CheckedChanged += new System.EventHandler(this.ckActionMsTeamsMesIsHtml_CheckedChanged);
			// 
			// btActionMsTeamsMesContent
			// 
			this.btActionMsTeamsMesContent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btActionMsTeamsMesContent.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btActionMsTeamsMesContent.Location = new System.Drawing.Point(469, 123);
			this.btActionMsTeamsMesContent.Name = "btActionMsTeamsMesContent";
			this.btActionMsTeamsMesContent.Size = new System.Drawing.Size(37, 25);
			this.btActionMsTeamsMesContent.TabIndex = 111;
			this.btActionMsTeamsMesContent.Text = "...";
			this.btActionMsTeamsMesContent.UseVisualStyleBackColor = true;
			this.btActionMsTeamsMesContent.Click += new System.EventHandler(this.btActionMsTeamsMesContent_Click);
			// 
			// label154
			// 
			this.label154.AccessibleDescription = "Message";
			this.label154.AutoSize = true;
			this.label154.Location = new System.Drawing.Point(17, 81);
			this.label154.Name = "label154";
			this.label154.Size = new System.Drawing.Size(65, 17);
			this.label154.TabIndex = 110;
			this.label154.Text = "Message";
			this.toolTip1.SetToolTip(this.label154, resources.GetString("label154.ToolTip"));
			// 
			// btActionMsTeamsMesSubject
			// 
			this.btActionMsTeamsMesSubject.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btActionMsTeamsMesSubject.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btActionMsTeamsMesSubject.Location = new System.Drawing.Point(469, 43);
			this.btActionMsTeamsMesSubject.Name = "btActionMsTeamsMesSubject";
			this.btActionMsTeamsMesSubject.Size = new System.Drawing.Size(37, 25);
			this.btActionMsTeamsMesSubject.TabIndex = 108;
			this.btActionMsTeamsMesSubject.Text = "...";
			this.btActionMsTeamsMesSubject.UseVisualStyleBackColor = true;
			this.btActionMsTeamsMesSubject.Click += new System.EventHandler(this.btActionMsTeamsMesSubject_Click);
			// 
			// label155
			// 
			this.label155.AccessibleDescription = "Subject";
			this.label155.AutoSize = true;
			this.label155.Location = new System.Drawing.Point(16, 23);
			this.label155.Name = "label155";
			this.label155.Size = new System.Drawing.Size(55, 17);
			this.label155.TabIndex = 107;
			this.label155.Text = "Subject";
			// 
			// txActionMsTeamsMesSubject
			// 
			this.txActionMsTeamsMesSubject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.txActionMsTeamsMesSubject.Location = new System.Drawing.Point(19, 43);
			this.txActionMsTeamsMesSubject.Name = "txActionMsTeamsMesSubject";
			this.txActionMsTeamsMesSubject.Size = new System.Drawing.Size(440, 22);
			this.txActionMsTeamsMesSubject.TabIndex = 106;
			this.toolTip1.SetToolTip(this.txActionMsTeamsMesSubject, "The subject may contain parameters\r\n\r\ne.g.\r\n\r\nCustomer {%Account} lease  due to expire on {%Expires}\r\n");
			this.txActionMsTeamsMesSubject.TextChanged += new System.EventHandler(this.txActionMsTeamsMesSubject_TextChanged);
			// 
			// groupBox18
			// 
			this.groupBox18.AccessibleDescription = "Response";
			this.groupBox18.Controls.Add(this.txActionMsTeamsResponseFileName);
			this.groupBox18.Controls.Add(this.btActionMsTeamsResponseFileName2);
			this.groupBox18.Controls.Add(this.label132);
			this.groupBox18.Controls.Add(this.btActionMsTeamsResponseFileName);
			this.groupBox18.Controls.Add(this.label156);
			this.groupBox18.Controls.Add(this.txActionMsTeamsResponseParamName);
			this.groupBox18.Location = new System.Drawing.Point(8, 243);
			this.groupBox18.Margin = new System.Windows.Forms.Padding(2);
			this.groupBox18.Name = "groupBox18";
			this.groupBox18.Padding = new System.Windows.Forms.Padding(2);
			this.groupBox18.Size = new System.Drawing.Size(374, 162);
			this.groupBox18.TabIndex = 149;
			this.groupBox18.TabStop = false;
			this.groupBox18.Text = "Response";
			this.toolTip1.SetToolTip(this.groupBox18, resources.GetString("groupBox18.ToolTip"));
			// 
			// txActionMsTeamsResponseFileName
			// 
			this.txActionMsTeamsResponseFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.txActionMsTeamsResponseFileName.Location = new System.Drawing.Point(17, 93);
			this.txActionMsTeamsResponseFileName.Name = "txActionMsTeamsResponseFileName";
			this.txActionMsTeamsResponseFileName.Size = new System.Drawing.Size(261, 22);
			this.txActionMsTeamsResponseFileName.TabIndex = 131;
			this.txActionMsTeamsResponseFileName.TextChanged += new System.EventHandler(this.txActionMsTeamsResponseFileName_TextChanged);
			// 
			// btActionMsTeamsResponseFileName2
			// 
			this.btActionMsTeamsResponseFileName2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btActionMsTeamsResponseFileName2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btActionMsTeamsResponseFileName2.Location = new System.Drawing.Point(327, 93);
			this.btActionMsTeamsResponseFileName2.Name = "btActionMsTeamsResponseFileName2";
			this.btActionMsTeamsResponseFileName2.Size = new System.Drawing.Size(37, 25);
			this.btActionMsTeamsResponseFileName2.TabIndex = 132;
			this.btActionMsTeamsResponseFileName2.Text = "...";
			this.btActionMsTeamsResponseFileName2.UseVisualStyleBackColor = true;
			this.btActionMsTeamsResponseFileName2.Click += new System.EventHandler(this.btActionMsTeamsResponseFileName2_Click);
			// 
			// label132
			// 
			this.label132.AccessibleDescription = "FileName";
			this.label132.AutoSize = true;
			this.label132.Location = new System.Drawing.Point(14, 73);
			this.label132.Name = "label132";
			this.label132.Size = new System.Drawing.Size(65, 17);
			this.label132.TabIndex = 133;
			this.label132.Text = "Filename";
			this.toolTip1.SetToolTip(this.label132, "The file name to save the response content to.\r\n\r\ne.g.\r\n\r\nNewMessage.json\r\n\r\nor\r\n\r\nNewMessag" +
        "e-{_Date.Time.Sec.Stamp}-{%OrderNo}.json\r\n\r\n");
			// 
			// btActionMsTeamsResponseFileName
			// 
			this.btActionMsTeamsResponseFileName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btActionMsTeamsResponseFileName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btActionMsTeamsResponseFileName.Location = new System.Drawing.Point(284, 93);
			this.btActionMsTeamsResponseFileName.Name = "btActionMsTeamsResponseFileName";
			this.btActionMsTeamsResponseFileName.Size = new System.Drawing.Size(37, 25);
			this.btActionMsTeamsResponseFileName.TabIndex = 134;
			this.btActionMsTeamsResponseFileName.Text = "...";
			this.btActionMsTeamsResponseFileName.UseVisualStyleBackColor = true;
			this.btActionMsTeamsResponseFileName.Click += new System.EventHandler(this.btActionMsTeamsResponseFileName_Click);
			// 
			// label156
			// 
			this.label156.AccessibleDescription = "TaskParameterName";
			this.label156.AutoSize = true;
			this.label156.Location = new System.Drawing.Point(14, 22);
			this.label156.Name = "label156";
			this.label156.Size = new System.Drawing.Size(150, 17);
			this.label156.TabIndex = 130;
			this.label156.Text = "Task Parameter Name";
			this.toolTip1.SetToolTip(this.label156, resources.GetString("label156.ToolTip"));
			// 
			// txActionMsTeamsResponseParamName
			// 
			this.txActionMsTeamsResponseParamName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.txActionMsTeamsResponseParamName.Location = new System.Drawing.Point(17, 42);
			this.txActionMsTeamsResponseParamName.Name = "txActionMsTeamsResponseParamName";
			this.txActionMsTeamsResponseParamName.Size = new System.Drawing.Size(166, 22);
			this.txActionMsTeamsResponseParamName.TabIndex = 122;
			this.txActionMsTeamsResponseParamName.TextChanged += new System.EventHandler(this.txActionMsTeamsResponseParamName_TextChanged);
			// 
			// groupBox17
			// 
			this.groupBox17.AccessibleDescription = "Connection";
			this.groupBox17.Controls.Add(this.txActionMsTeamsConnectionLink);
			this.groupBox17.Controls.Add(this.txActionMsTeamsConnectionWebhook);
			this.groupBox17.Controls.Add(this.btActionMsTeamsAuthenication);
			this.groupBox17.Controls.Add(this.opActionMsTeamsConnectionLink);
			this.groupBox17.Controls.Add(this.opActionMsTeamsConnectionWebhook);
			this.groupBox17.Location = new System.Drawing.Point(8, 17);
			this.groupBox17.Name = "groupBox17";
			this.groupBox17.Size = new System.Drawing.Size(374, 212);
			this.groupBox17.TabIndex = 2;
			this.groupBox17.TabStop = false;
			this.groupBox17.Text = "Connection";
			// 
			// txActionMsTeamsConnectionLink
			// 
			this.txActionMsTeamsConnectionLink.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.txActionMsTeamsConnectionLink.Location = new System.Drawing.Point(20, 64);
			this.txActionMsTeamsConnectionLink.Name = "txActionMsTeamsConnectionLink";
			this.txActionMsTeamsConnectionLink.Size = new System.Drawing.Size(337, 22);
			this.txActionMsTeamsConnectionLink.TabIndex = 120;
			this.txActionMsTeamsConnectionLink.TextChanged += new System.EventHandler(this.txActionMsTeamsConnectionLink_TextChanged);
			// 
			// txActionMsTeamsConnectionWebhook
			// 
			this.txActionMsTeamsConnectionWebhook.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.txActionMsTeamsConnectionWebhook.Location = new System.Drawing.Point(20, 168);
			this.txActionMsTeamsConnectionWebhook.Name = "txActionMsTeamsConnectionWebhook";
			this.txActionMsTeamsConnectionWebhook.Size = new System.Drawing.Size(337, 22);
			this.txActionMsTeamsConnectionWebhook.TabIndex = 119;
			this.txActionMsTeamsConnectionWebhook.TextChanged += new System.EventHandler(this.txActionMsTeamsConnectionWebhook_TextChanged);
			// 
			// btActionMsTeamsAuthenication
			// 
			this.btActionMsTeamsAuthenication.AccessibleDescription = "SecurityAuthentication";
			this.btActionMsTeamsAuthenication.Location = new System.Drawing.Point(20, 98);
			this.btActionMsTeamsAuthenication.Name = "btActionMsTeamsAuthenication";
			this.btActionMsTeamsAuthenication.Size = new System.Drawing.Size(187, 27);
			this.btActionMsTeamsAuthenication.TabIndex = 118;
			this.btActionMsTeamsAuthenication.Text = "Authentication";
			this.toolTip1.SetToolTip(this.btActionMsTeamsAuthenication, resources.GetString("btActionMsTeamsAuthenication.ToolTip"));
			this.btActionMsTeamsAuthenication.UseVisualStyleBackColor = true;
			this.btActionMsTeamsAuthenication.Click += new System.EventHandler(this.btActionMsTeamsAuthenication_Click);
			// 
			// opActionMsTeamsConnectionLink
			// 
			this.opActionMsTeamsConnectionLink.AccessibleDescription = "ChannelLink";
			this.opActionMsTeamsConnectionLink.AutoSize = true;
			this.opActionMsTeamsConnectionLink.Location = new System.Drawing.Point(20, 37);
			this.opActionMsTeamsConnectionLink.Name = "opActionMsTeamsConnectionLink";
			this.opActionMsTeamsConnectionLink.Size = new System.Drawing.Size(111, 21);
			this.opActionMsTeamsConnectionLink.TabIndex = 1;
			this.opActionMsTeamsConnectionLink.Text = "Channel Link";
			this.toolTip1.SetToolTip(this.opActionMsTeamsConnectionLink, "Use the Microsoft Teams \'Get link to Channel\' menu options and paste the Channel" +
        " Link here\r\n\r\ne.g.\r\n\r\nhttps://teams.microsoft.com/l/channel/19%3a0123456789abcd" +
        "ef0123456789abcdef%40thread.skype/.....");
			this.opActionMsTeamsConnectionLink.UseVisualStyleBackColor = true;
			this.opActionMsTeamsConnectionLink.CheckedChanged += new System.EventHandler(this.opActionMsTeamsConnectionLink_CheckedChanged);
			// 
			// opActionMsTeamsConnectionWebhook
			// 
			this.opActionMsTeamsConnectionWebhook.AutoSize = true;
			this.opActionMsTeamsConnectionWebhook.Checked = true;
			this.opActionMsTeamsConnectionWebhook.Location = new System.Drawing.Point(20, 139);
			this.opActionMsTeamsConnectionWebhook.Name = "opActionMsTeamsConnectionWebhook";
			this.opActionMsTeamsConnectionWebhook.Size = new System.Drawing.Size(165, 21);
			this.opActionMsTeamsConnectionWebhook.TabIndex = 0;
			this.opActionMsTeamsConnectionWebhook.TabStop = true;
			this.opActionMsTeamsConnectionWebhook.Text = "Workflows / Webhook";
			this.toolTip1.SetToolTip(this.opActionMsTeamsConnectionWebhook, resources.GetString("opActionMsTeamsConnectionWebhook.ToolTip"));
			this.opActionMsTeamsConnectionWebhook.UseVisualStyleBackColor = true;
			this.opActionMsTeamsConnectionWebhook.CheckedChanged += new System.EventHandler(this.opActionMsTeamsConnectionWebhook_CheckedChanged);
			// 
			// groupBox16
			// 
			this.groupBox16.AccessibleDescription = "Method";
			this.groupBox16.Controls.Add(this.opActionMsTeamsMethodAdvanced);
			this.groupBox16.Controls.Add(this.opActionMsTeamsMethodBasic);
			this.groupBox16.Location = new System.Drawing.Point(409, 23);
			this.groupBox16.Name = "groupBox16";
			this.groupBox16.Size = new System.Drawing.Size(516, 52);
			this.groupBox16.TabIndex = 1;
			this.groupBox16.TabStop = false;
			this.groupBox16.Text = "Method";
			// 
			// opActionMsTeamsMethodAdvanced
			// 
			this.opActionMsTeamsMethodAdvanced.AccessibleDescription = "SettingsAdvanced";
			this.opActionMsTeamsMethodAdvanced.AutoSize = true;
			this.opActionMsTeamsMethodAdvanced.Location = new System.Drawing.Point(235, 21);
			this.opActionMsTeamsMethodAdvanced.Name = "opActionMsTeamsMethodAdvanced";
			this.opActionMsTeamsMethodAdvanced.Size = new System.Drawing.Size(92, 21);
			this.opActionMsTeamsMethodAdvanced.TabIndex = 1;
			this.opActionMsTeamsMethodAdvanced.TabStop = true;
			this.opActionMsTeamsMethodAdvanced.Text = "Advanced";
			this.toolTip1.SetToolTip(this.opActionMsTeamsMethodAdvanced, resources.GetString("opActionMsTeamsMethodAdvanced.ToolTip"));
			this.opActionMsTeamsMethodAdvanced.UseVisualStyleBackColor = true;
			this.opActionMsTeamsMethodAdvanced.CheckedChanged += new System.EventHandler(this.opActionMsTeamsMethodAdvanced_CheckedChanged);
			// 
			// opActionMsTeamsMethodBasic
			// 
			this.opActionMsTeamsMethodBasic.AccessibleDescription = "FunctionBasic";
			this.opActionMsTeamsMethodBasic.AutoSize = true;
			this.opActionMsTeamsMethodBasic.Location = new System.Drawing.Point(32, 21);
			this.opActionMsTeamsMethodBasic.Name = "opActionMsTeamsMethodBasic";
			this.opActionMsTeamsMethodBasic.Size = new System.Drawing.Size(63, 21);
			this.opActionMsTeamsMethodBasic.TabIndex = 0;
			this.opActionMsTeamsMethodBasic.TabStop = true;
			this.opActionMsTeamsMethodBasic.Text = "Basic";
			this.toolTip1.SetToolTip(this.opActionMsTeamsMethodBasic, "Send a basic subject and message");
			this.opActionMsTeamsMethodBasic.UseVisualStyleBackColor = true;
			this.opActionMsTeamsMethodBasic.CheckedChanged += new System.EventHandler(this.opActionMsTeamsMethodBasic_CheckedChanged);
			// 
			// tabActionOfficeAsService
			// 
			this.tabActionOfficeAsService.AccessibleDescription = "OfficeRunAsService";
			this.tabActionOfficeAsService.Controls.Add(this.groupBox19);
			this.tabActionOfficeAsService.Controls.Add(this.groupBox15);
			this.tabActionOfficeAsService.Location = new System.Drawing.Point(4, 25);
			this.tabActionOfficeAsService.Name = "tabActionOfficeAsService";
			this.tabActionOfficeAsService.Size = new System.Drawing.Size(950, 448);
			this.tabActionOfficeAsService.TabIndex = 30;
			this.tabActionOfficeAsService.Text = "Office As Service";
			this.tabActionOfficeAsService.UseVisualStyleBackColor = true;
			// 
			// groupBox19
			// 
			this.groupBox19.AccessibleDescription = "Mode";
			this.groupBox19.Controls.Add(this.groupBox21);
			this.groupBox19.Controls.Add(this.groupBox20);
			this.groupBox19.Controls.Add(this.opActionOfficeAsServiceModeRestore);
			this.groupBox19.Controls.Add(this.opActionOfficeAsServiceModeService);
			this.groupBox19.Location = new System.Drawing.Point(282, 28);
			this.groupBox19.Name = "groupBox19";
			this.groupBox19.Size = new System.Drawing.Size(505, 313);
			this.groupBox19.TabIndex = 1;
			this.groupBox19.TabStop = false;
			this.groupBox19.Text = "Mode";
			// 
			// groupBox21
			// 
			this.groupBox21.Controls.Add(this.opActionOfficeAsServiceModeRestoreUserLaunching);
			this.groupBox21.Controls.Add(this.opActionOfficeAsServiceModeRestoreUserInteractive);
			this.groupBox21.Location = new System.Drawing.Point(90, 180);
			this.groupBox21.Name = "groupBox21";
			this.groupBox21.Size = new System.Drawing.Size(388, 104);
			this.groupBox21.TabIndex = 3;
			this.groupBox21.TabStop = false;
			// 
			// opActionOfficeAsServiceModeRestoreUserLaunching
			// 
			this.opActionOfficeAsServiceModeRestoreUserLaunching.AccessibleDescription = "UserLaunching";
			this.opActionOfficeAsServiceModeRestoreUserLaunching.AutoSize = true;
			this.opActionOfficeAsServiceModeRestoreUserLaunching.Location = new System.Drawing.Point(37, 61);
			this.opActionOfficeAsServiceModeRestoreUserLaunching.Name = "opActionOfficeAsServiceModeRestoreUserLaunching";
			this.opActionOfficeAsServiceModeRestoreUserLaunching.Size = new System.Drawing.Size(129, 21);
			this.opActionOfficeAsServiceModeRestoreUserLaunching.TabIndex = 3;
			this.opActionOfficeAsServiceModeRestoreUserLaunching.TabStop = true;
			this.opActionOfficeAsServiceModeRestoreUserLaunching.Text = "Launching User";
			this.opActionOfficeAsServiceModeRestoreUserLaunching.UseVisualStyleBackColor = true;
			this.opActionOfficeAsServiceModeRestoreUserLaunching.CheckedChanged += new System.EventHandler(this.opActionOfficeAsServiceModeRestoreUserLaunching_CheckedChanged);
			// 
			// opActionOfficeAsServiceModeRestoreUserInteractive
			// 
			this.opActionOfficeAsServiceModeRestoreUserInteractive.AccessibleDescription = "UserInteractive";
			this.opActionOfficeAsServiceModeRestoreUserInteractive.AutoSize = true;
			this.opActionOfficeAsServiceModeRestoreUserInteractive.Location = new System.Drawing.Point(37, 34);
			this.opActionOfficeAsServiceModeRestoreUserInteractive.Name = "opActionOfficeAsServiceModeRestoreUserInteractive";
			this.opActionOfficeAsServiceModeRestoreUserInteractive.Size = new System.Drawing.Size(128, 21);
			this.opActionOfficeAsServiceModeRestoreUserInteractive.TabIndex = 2;
			this.opActionOfficeAsServiceModeRestoreUserInteractive.TabStop = true;
			this.opActionOfficeAsServiceModeRestoreUserInteractive.Text = "Interactive User";
			this.opActionOfficeAsServiceModeRestoreUserInteractive.UseVisualStyleBackColor = true;
			this.opActionOfficeAsServiceModeRestoreUserInteractive.CheckedChanged += new System.EventHandler(this.opActionOfficeAsServiceModeRestoreUserInteractive_CheckedChanged);
			// 
			// groupBox20
			// 
			this.groupBox20.AccessibleDescription = "UserAccount";
			this.groupBox20.Controls.Add(this.btActionOfficeAsServiceModeService);
			this.groupBox20.Controls.Add(this.txActionOfficeAsServiceModeServiceUser);
			this.groupBox20.Location = new System.Drawing.Point(90, 60);
			this.groupBox20.Name = "groupBox20";
			this.groupBox20.Size = new System.Drawing.Size(388, 62);
			this.groupBox20.TabIndex = 2;
			this.groupBox20.TabStop = false;
			this.groupBox20.Text = "User Account";
			// 
			// btActionOfficeAsServiceModeService
			// 
			this.btActionOfficeAsServiceModeService.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btActionOfficeAsServiceModeService.Location = new System.Drawing.Point(336, 18);
			this.btActionOfficeAsServiceModeService.Name = "btActionOfficeAsServiceModeService";
			this.btActionOfficeAsServiceModeService.Size = new System.Drawing.Size(37, 25);
			this.btActionOfficeAsServiceModeService.TabIndex = 144;
			this.btActionOfficeAsServiceModeService.Text = "...";
			this.btActionOfficeAsServiceModeService.UseVisualStyleBackColor = true;
			this.btActionOfficeAsServiceModeService.Click += new System.EventHandler(this.btActionOfficeAsServiceModeService_Click);
			// 
			// txActionOfficeAsServiceModeServiceUser
			// 
			this.txActionOfficeAsServiceModeServiceUser.Enabled = false;
			this.txActionOfficeAsServiceModeServiceUser.Location = new System.Drawing.Point(18, 21);
			this.txActionOfficeAsServiceModeServiceUser.Name = "txActionOfficeAsServiceModeServiceUser";
			this.txActionOfficeAsServiceModeServiceUser.Size = new System.Drawing.Size(312, 22);
			this.txActionOfficeAsServiceModeServiceUser.TabIndex = 143;
			// 
			// opActionOfficeAsServiceModeRestore
			// 
			this.opActionOfficeAsServiceModeRestore.AccessibleDescription = "DataRestore";
			this.opActionOfficeAsServiceModeRestore.AutoSize = true;
			this.opActionOfficeAsServiceModeRestore.Location = new System.Drawing.Point(40, 141);
			this.opActionOfficeAsServiceModeRestore.Name = "opActionOfficeAsServiceModeRestore";
			this.opActionOfficeAsServiceModeRestore.Size = new System.Drawing.Size(79, 21);
			this.opActionOfficeAsServiceModeRestore.TabIndex = 1;
			this.opActionOfficeAsServiceModeRestore.TabStop = true;
			this.opActionOfficeAsServiceModeRestore.Text = "Restore";
			this.opActionOfficeAsServiceModeRestore.UseVisualStyleBackColor = true;
			this.opActionOfficeAsServiceModeRestore.CheckedChanged += new System.EventHandler(this.opActionOfficeAsServiceModeRestore_CheckedChanged);
			// 
			// opActionOfficeAsServiceModeService
			// 
			this.opActionOfficeAsServiceModeService.AccessibleDescription = "OfficeRunAsService";
			this.opActionOfficeAsServiceModeService.AutoSize = true;
			this.opActionOfficeAsServiceModeService.Location = new System.Drawing.Point(40, 22);
			this.opActionOfficeAsServiceModeService.Name = "opActionOfficeAsServiceModeService";
			this.opActionOfficeAsServiceModeService.Size = new System.Drawing.Size(178, 21);
			this.opActionOfficeAsServiceModeService.TabIndex = 0;
			this.opActionOfficeAsServiceModeService.TabStop = true;
			this.opActionOfficeAsServiceModeService.Text = "Run Office as a Service";
			this.opActionOfficeAsServiceModeService.UseVisualStyleBackColor = true;
			this.opActionOfficeAsServiceModeService.CheckedChanged += new System.EventHandler(this.opActionOfficeAsServiceModeService_CheckedChanged);
			// 
			// groupBox15
			// 
			this.groupBox15.AccessibleDescription = "Application";
			this.groupBox15.Controls.Add(this.ckActionOfficeAsServiceAppWord);
			this.groupBox15.Controls.Add(this.ckActionOfficeAsServiceAppExcel);
			this.groupBox15.Location = new System.Drawing.Point(23, 28);
			this.groupBox15.Name = "groupBox15";
			this.groupBox15.Size = new System.Drawing.Size(240, 100);
			this.groupBox15.TabIndex = 0;
			this.groupBox15.TabStop = false;
			this.groupBox15.Text = "Application";
			// 
			// ckActionOfficeAsServiceAppWord
			// 
			this.ckActionOfficeAsServiceAppWord.AccessibleDescription = "OfficeWord";
			this.ckActionOfficeAsServiceAppWord.AutoSize = true;
			this.ckActionOfficeAsServiceAppWord.Location = new System.Drawing.Point(39, 60);
			this.ckActionOfficeAsServiceAppWord.Name = "ckActionOfficeAsServiceAppWord";
			this.ckActionOfficeAsServiceAppWord.Size = new System.Drawing.Size(105, 21);
			this.ckActionOfficeAsServiceAppWord.TabIndex = 1;
			this.ckActionOfficeAsServiceAppWord.Text = "Office Word";
			this.ckActionOfficeAsServiceAppWord.UseVisualStyleBackColor = true;
			this.ckActionOfficeAsServiceAppWord.CheckedChanged += new System.EventHandler(this.ckActionOfficeAsServiceAppWord_CheckedChanged);
			// 
			// ckActionOfficeAsServiceAppExcel
			// 
			this.ckActionOfficeAsServiceAppExcel.AccessibleDescription = "Excel";
			this.ckActionOfficeAsServiceAppExcel.AutoSize = true;
			this.ckActionOfficeAsServiceAppExcel.Location = new System.Drawing.Point(39, 32);
			this.ckActionOfficeAsServiceAppExcel.Name = "ckActionOfficeAsServiceAppExcel";
			this.ckActionOfficeAsServiceAppExcel.Size = new System.Drawing.Size(63, 21);
			this.ckActionOfficeAsServiceAppExcel.TabIndex = 0;
			this.ckActionOfficeAsServiceAppExcel.Text = "Excel";
			this.ckActionOfficeAsServiceAppExcel.UseVisualStyleBackColor = true;
			this.ckActionOfficeAsServiceAppExcel.CheckedChanged += new System.EventHandler(this.ckActionOfficeAsServiceAppExcel_CheckedChanged);
			// 
			// tabActionOCR
			// 
			this.tabActionOCR.AccessibleDescription = "OCRImageorPDFtoText";
			this.tabActionOCR.Controls.Add(this.grActionOcrOutput);
			this.tabActionOCR.Controls.Add(this.grActionOcrOptions);
			this.tabActionOCR.Controls.Add(this.grActionOcrSource);
			this.tabActionOCR.Location = new System.Drawing.Point(4, 25);
			this.tabActionOCR.Name = "tabActionOCR";
			this.tabActionOCR.Padding = new System.Windows.Forms.Padding(3);
			this.tabActionOCR.Size = new System.Drawing.Size(950, 448);
			this.tabActionOCR.TabIndex = 31;
			this.tabActionOCR.Text = "OCR Image or PDF to Text";
			this.tabActionOCR.UseVisualStyleBackColor = true;
			// 
			// grActionOcrOutput
			// 
			this.grActionOcrOutput.AccessibleDescription = "Response";
			this.grActionOcrOutput.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.grActionOcrOutput.Controls.Add(this.groupBox28);
			this.grActionOcrOutput.Controls.Add(this.label175);
			this.grActionOcrOutput.Controls.Add(this.txActionOcrSaveAsTaskParamName);
			this.grActionOcrOutput.Controls.Add(this.btActionOcrSaveAsFile);
			this.grActionOcrOutput.Controls.Add(this.btActionOcrSaveAsFile2);
			this.grActionOcrOutput.Controls.Add(this.label174);
			this.grActionOcrOutput.Controls.Add(this.txActionOcrSaveAsFile);
			this.grActionOcrOutput.Location = new System.Drawing.Point(19, 286);
			this.grActionOcrOutput.Name = "grActionOcrOutput";
			this.grActionOcrOutput.Size = new System.Drawing.Size(916, 129);
			this.grActionOcrOutput.TabIndex = 113;
			this.grActionOcrOutput.TabStop = false;
			this.grActionOcrOutput.Text = "Response";
			// 
			// groupBox28
			// 
			this.groupBox28.AccessibleDescription = "SaveAs";
			this.groupBox28.Controls.Add(this.opActionOcrSaveAsJson);
			this.groupBox28.Controls.Add(this.opActionOcrSaveAsText);
			this.groupBox28.Location = new System.Drawing.Point(26, 27);
			this.groupBox28.Name = "groupBox28";
			this.groupBox28.Size = new System.Drawing.Size(167, 87);
			this.groupBox28.TabIndex = 144;
			this.groupBox28.TabStop = false;
			this.groupBox28.Text = "Save As";
			// 
			// opActionOcrSaveAsJson
			// 
			this.opActionOcrSaveAsJson.AccessibleDescription = "";
			this.opActionOcrSaveAsJson.AutoSize = true;
			this.opActionOcrSaveAsJson.Location = new System.Drawing.Point(30, 48);
			this.opActionOcrSaveAsJson.Name = "opActionOcrSaveAsJson";
			this.opActionOcrSaveAsJson.Size = new System.Drawing.Size(66, 21);
			this.opActionOcrSaveAsJson.TabIndex = 114;
			this.opActionOcrSaveAsJson.TabStop = true;
			this.opActionOcrSaveAsJson.Text = "JSON";
			this.toolTip1.SetToolTip(this.opActionOcrSaveAsJson, resources.GetString("opActionOcrSaveAsJson.ToolTip"));
			this.opActionOcrSaveAsJson.UseVisualStyleBackColor = true;
			this.opActionOcrSaveAsJson.CheckedChanged += new System.EventHandler(this.opActionOcrSaveAsJson_CheckedChanged);
			// 
			// opActionOcrSaveAsText
			// 
			this.opActionOcrSaveAsText.AccessibleDescription = "";
			this.opActionOcrSaveAsText.AutoSize = true;
			this.opActionOcrSaveAsText.Location = new System.Drawing.Point(30, 21);
			this.opActionOcrSaveAsText.Name = "opActionOcrSaveAsText";
			this.opActionOcrSaveAsText.Size = new System.Drawing.Size(65, 21);
			this.opActionOcrSaveAsText.TabIndex = 113;
			this.opActionOcrSaveAsText.TabStop = true;
			this.opActionOcrSaveAsText.Text = "TEXT";
			this.toolTip1.SetToolTip(this.opActionOcrSaveAsText, "Return plain text results");
			this.opActionOcrSaveAsText.UseVisualStyleBackColor = true;
			this.opActionOcrSaveAsText.CheckedChanged += new System.EventHandler(this.opActionOcrSaveAsText_CheckedChanged);
			// 
			// label175
			// 
			this.label175.AccessibleDescription = "TaskParameterName";
			this.label175.AutoSize = true;
			this.label175.Location = new System.Drawing.Point(258, 27);
			this.label175.Name = "label175";
			this.label175.Size = new System.Drawing.Size(150, 17);
			this.label175.TabIndex = 143;
			this.label175.Text = "Task Parameter Name";
			// 
			// txActionOcrSaveAsTaskParamName
			// 
			this.txActionOcrSaveAsTaskParamName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.txActionOcrSaveAsTaskParamName.Location = new System.Drawing.Point(261, 47);
			this.txActionOcrSaveAsTaskParamName.Name = "txActionOcrSaveAsTaskParamName";
			this.txActionOcrSaveAsTaskParamName.Size = new System.Drawing.Size(190, 22);
			this.txActionOcrSaveAsTaskParamName.TabIndex = 142;
			this.toolTip1.SetToolTip(this.txActionOcrSaveAsTaskParamName, "Save the results as a Task Parameter Name\r\n\r\nThis can then be used by other Acti" +
        "on like Log Message to retrieve the results");
			this.txActionOcrSaveAsTaskParamName.TextChanged += new System.EventHandler(this.txActionOcrSaveAsTaskParamName_TextChanged);
			// 
			// btActionOcrSaveAsFile
			// 
			this.btActionOcrSaveAsFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btActionOcrSaveAsFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btActionOcrSaveAsFile.Location = new System.Drawing.Point(816, 92);
			this.btActionOcrSaveAsFile.Name = "btActionOcrSaveAsFile";
			this.btActionOcrSaveAsFile.Size = new System.Drawing.Size(37, 25);
			this.btActionOcrSaveAsFile.TabIndex = 141;
			this.btActionOcrSaveAsFile.Text = "...";
			this.btActionOcrSaveAsFile.UseVisualStyleBackColor = true;
			this.btActionOcrSaveAsFile.Click += new System.EventHandler(this.btActionOcrSaveAsFile_Click);
			// 
			// btActionOcrSaveAsFile2
			// 
			this.btActionOcrSaveAsFile2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btActionOcrSaveAsFile2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btActionOcrSaveAsFile2.Location = new System.Drawing.Point(859, 92);
			this.btActionOcrSaveAsFile2.Name = "btActionOcrSaveAsFile2";
			this.btActionOcrSaveAsFile2.Size = new System.Drawing.Size(37, 25);
			this.btActionOcrSaveAsFile2.TabIndex = 140;
			this.btActionOcrSaveAsFile2.Text = "...";
			this.btActionOcrSaveAsFile2.UseVisualStyleBackColor = true;
			this.btActionOcrSaveAsFile2.Click += new System.EventHandler(this.btActionOcrSaveAsFile2_Click);
			// 
			// label174
			// 
			this.label174.AccessibleDescription = "File";
			this.label174.AutoSize = true;
			this.label174.Location = new System.Drawing.Point(258, 72);
			this.label174.Name = "label174";
			this.label174.Size = new System.Drawing.Size(30, 17);
			this.label174.TabIndex = 139;
			this.label174.Text = "File";
			// 
			// txActionOcrSaveAsFile
			// 
			this.txActionOcrSaveAsFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.txActionOcrSaveAsFile.Location = new System.Drawing.Point(261, 92);
			this.txActionOcrSaveAsFile.Name = "txActionOcrSaveAsFile";
			this.txActionOcrSaveAsFile.Size = new System.Drawing.Size(549, 22);
			this.txActionOcrSaveAsFile.TabIndex = 138;
			this.toolTip1.SetToolTip(this.txActionOcrSaveAsFile, "Save the results to a file\r\n\r\ne.g.\r\n\r\n%temp%/MyReceipt.txt\r\n\r\nor\r\n\r\n{_Year}{_Month" +
        "}Accounts/Account{%AccCode}.txt\r\n\r\nor \r\n\r\nresults.json");
			this.txActionOcrSaveAsFile.TextChanged += new System.EventHandler(this.txActionOcrSaveAsFile_TextChanged);
			// 
			// grActionOcrOptions
			// 
			this.grActionOcrOptions.AccessibleDescription = "Options";
			this.grActionOcrOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.grActionOcrOptions.Controls.Add(this.txActionOcrTextMatch2);
			this.grActionOcrOptions.Controls.Add(this.txActionOcrTextMatch1);
			this.grActionOcrOptions.Controls.Add(this.label173);
			this.grActionOcrOptions.Controls.Add(this.lbActionOcrApiKey);
			this.grActionOcrOptions.Controls.Add(this.txActionOcrApiKey);
			this.grActionOcrOptions.Location = new System.Drawing.Point(19, 208);
			this.grActionOcrOptions.Name = "grActionOcrOptions";
			this.grActionOcrOptions.Size = new System.Drawing.Size(916, 72);
			this.grActionOcrOptions.TabIndex = 112;
			this.grActionOcrOptions.TabStop = false;
			this.grActionOcrOptions.Text = "Options";
			// 
			// txActionOcrTextMatch2
			// 
			this.txActionOcrTextMatch2.Location = new System.Drawing.Point(466, 41);
			this.txActionOcrTextMatch2.Name = "txActionOcrTextMatch2";
			this.txActionOcrTextMatch2.Size = new System.Drawing.Size(197, 22);
			this.txActionOcrTextMatch2.TabIndex = 146;
			this.toolTip1.SetToolTip(this.txActionOcrTextMatch2, "Text match 2\r\n\r\ne.g.\r\n\r\nBank Statement");
			this.txActionOcrTextMatch2.TextChanged += new System.EventHandler(this.txActionOcrTextMatch2_TextChanged);
			// 
			// txActionOcrTextMatch1
			// 
			this.txActionOcrTextMatch1.Location = new System.Drawing.Point(263, 41);
			this.txActionOcrTextMatch1.Name = "txActionOcrTextMatch1";
			this.txActionOcrTextMatch1.Size = new System.Drawing.Size(197, 22);
			this.txActionOcrTextMatch1.TabIndex = 145;
			this.toolTip1.SetToolTip(this.txActionOcrTextMatch1, "Text match 1\r\n\r\ne.g.  \r\n\r\nInvoice:\r\n\r\nor\r\n\r\nTimesheet");
			this.txActionOcrTextMatch1.TextChanged += new System.EventHandler(this.txActionOcrTextMatch1_TextChanged);
			// 
			// label173
			// 
			this.label173.AccessibleDescription = "TextMatch";
			this.label173.AutoSize = true;
			this.label173.Location = new System.Drawing.Point(260, 18);
			this.label173.Name = "label173";
			this.label173.Size = new System.Drawing.Size(77, 17);
			this.label173.TabIndex = 144;
			this.label173.Text = "Text Match";
			this.toolTip1.SetToolTip(this.label173, resources.GetString("label173.ToolTip"));
			// 
			// lbActionOcrApiKey
			// 
			this.lbActionOcrApiKey.AccessibleDescription = "APIKey";
			this.lbActionOcrApiKey.AutoSize = true;
			this.lbActionOcrApiKey.Location = new System.Drawing.Point(23, 21);
			this.lbActionOcrApiKey.Name = "lbActionOcrApiKey";
			this.lbActionOcrApiKey.Size = new System.Drawing.Size(57, 17);
			this.lbActionOcrApiKey.TabIndex = 116;
			this.lbActionOcrApiKey.TabStop = true;
			this.lbActionOcrApiKey.Text = "API Key";
			this.toolTip1.SetToolTip(this.lbActionOcrApiKey, resources.GetString("lbActionOcrApiKey.ToolTip"));
			this.lbActionOcrApiKey.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbActionOcrApiKey_LinkClicked);
			// 
			// txActionOcrApiKey
			// 
			this.txActionOcrApiKey.Location = new System.Drawing.Point(26, 41);
			this.txActionOcrApiKey.Name = "txActionOcrApiKey";
			this.txActionOcrApiKey.Size = new System.Drawing.Size(218, 22);
			this.txActionOcrApiKey.TabIndex = 115;
			this.txActionOcrApiKey.TextChanged += new System.EventHandler(this.txActionOcrApiKey_TextChanged);
			// 
			// grActionOcrSource
			// 
			this.grActionOcrSource.AccessibleDescription = "Source";
			this.grActionOcrSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.grActionOcrSource.Controls.Add(this.btActionOcrSourceUrlAuth);
			this.grActionOcrSource.Controls.Add(this.btActionOcrSourceUrl);
			this.grActionOcrSource.Controls.Add(this.btActionOcrSourceFileName2);
			this.grActionOcrSource.Controls.Add(this.cbActionOcrSourceLanguage);
			this.grActionOcrSource.Controls.Add(this.label172);
			this.grActionOcrSource.Controls.Add(this.cbActionOcrSourceContentType);
			this.grActionOcrSource.Controls.Add(this.label171);
			this.grActionOcrSource.Controls.Add(this.opActionOcrSourceFile);
			this.grActionOcrSource.Controls.Add(this.opActionOcrSourceURL);
			this.grActionOcrSource.Controls.Add(this.txActionOcrSourceUrl);
			this.grActionOcrSource.Controls.Add(this.btActionOcrSourceFileName);
			this.grActionOcrSource.Controls.Add(this.txActionOcrSourceFileName);
			this.grActionOcrSource.Location = new System.Drawing.Point(19, 6);
			this.grActionOcrSource.Name = "grActionOcrSource";
			this.grActionOcrSource.Size = new System.Drawing.Size(916, 196);
			this.grActionOcrSource.TabIndex = 111;
			this.grActionOcrSource.TabStop = false;
			this.grActionOcrSource.Text = "Source";
			// 
			// btActionOcrSourceUrlAuth
			// 
			this.btActionOcrSourceUrlAuth.AccessibleDescription = "SecurityAuthentication";
			this.btActionOcrSourceUrlAuth.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btActionOcrSourceUrlAuth.Location = new System.Drawing.Point(623, 24);
			this.btActionOcrSourceUrlAuth.Name = "btActionOcrSourceUrlAuth";
			this.btActionOcrSourceUrlAuth.Size = new System.Drawing.Size(187, 27);
			this.btActionOcrSourceUrlAuth.TabIndex = 143;
			this.btActionOcrSourceUrlAuth.Text = "Authentication";
			this.toolTip1.SetToolTip(this.btActionOcrSourceUrlAuth, resources.GetString("btActionOcrSourceUrlAuth.ToolTip"));
			this.btActionOcrSourceUrlAuth.UseVisualStyleBackColor = true;
			this.btActionOcrSourceUrlAuth.Click += new System.EventHandler(this.btActionOcrSourceUrlAuth_Click);
			// 
			// btActionOcrSourceUrl
			// 
			this.btActionOcrSourceUrl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btActionOcrSourceUrl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btActionOcrSourceUrl.Location = new System.Drawing.Point(816, 53);
			this.btActionOcrSourceUrl.Name = "btActionOcrSourceUrl";
			this.btActionOcrSourceUrl.Size = new System.Drawing.Size(37, 25);
			this.btActionOcrSourceUrl.TabIndex = 142;
			this.btActionOcrSourceUrl.Text = "...";
			this.btActionOcrSourceUrl.UseVisualStyleBackColor = true;
			this.btActionOcrSourceUrl.Click += new System.EventHandler(this.btActionOcrSourceUrl_Click);
			// 
			// btActionOcrSourceFileName2
			// 
			this.btActionOcrSourceFileName2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btActionOcrSourceFileName2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btActionOcrSourceFileName2.Location = new System.Drawing.Point(859, 111);
			this.btActionOcrSourceFileName2.Name = "btActionOcrSourceFileName2";
			this.btActionOcrSourceFileName2.Size = new System.Drawing.Size(37, 25);
			this.btActionOcrSourceFileName2.TabIndex = 141;
			this.btActionOcrSourceFileName2.Text = "...";
			this.btActionOcrSourceFileName2.UseVisualStyleBackColor = true;
			this.btActionOcrSourceFileName2.Click += new System.EventHandler(this.btActionOcrSourceFileName2_Click);
			// 
			// cbActionOcrSourceLanguage
			// 
			this.cbActionOcrSourceLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbActionOcrSourceLanguage.FormattingEnabled = true;
			this.cbActionOcrSourceLanguage.Items.AddRange(new object[] {
            "Auto",
            "Arabic=ara",
            "Bulgarian=bul",
            "Chinese(Simplified)=chs",
            "Chinese(Traditional)=cht",
            "Croatian=hrv",
            "Czech=cze",
            "Danish=dan",
            "Dutch=dut",
            "English=eng",
            "Finnish=fin",
            "French=fre",
            "German=ger",
            "Greek=gre",
            "Hungarian=hun",
            "Korean=kor",
            "Italian=ita",
            "Japanese=jpn",
            "Polish=pol",
            "Portuguese=por",
            "Russian=rus",
            "Slovenian=slv",
            "Spanish=spa",
            "Swedish=swe",
            "Turkish=tur"});
			this.cbActionOcrSourceLanguage.Location = new System.Drawing.Point(261, 161);
			this.cbActionOcrSourceLanguage.Name = "cbActionOcrSourceLanguage";
			this.cbActionOcrSourceLanguage.Size = new System.Drawing.Size(199, 24);
			this.cbActionOcrSourceLanguage.TabIndex = 116;
			this.cbActionOcrSourceLanguage.SelectedIndexChanged += new System.EventHandler(this.cbActionOcrSourceLanguage_SelectedIndexChanged);
			// 
			// label172
			// 
			this.label172.AccessibleDescription = "Language";
			this.label172.AutoSize = true;
			this.label172.Location = new System.Drawing.Point(258, 141);
			this.label172.Name = "label172";
			this.label172.Size = new System.Drawing.Size(72, 17);
			this.label172.TabIndex = 115;
			this.label172.Text = "Language";
			// 
			// cbActionOcrSourceContentType
			// 
			this.cbActionOcrSourceContentType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbActionOcrSourceContentType.FormattingEnabled = true;
			this.cbActionOcrSourceContentType.Items.AddRange(new object[] {
            "Auto",
            "PDF",
            "Image - JPG",
            "Image - PNG",
            "Image - GIF",
            "Image - TIF",
            "Image - BMP"});
			this.cbActionOcrSourceContentType.Location = new System.Drawing.Point(26, 161);
			this.cbActionOcrSourceContentType.Name = "cbActionOcrSourceContentType";
			this.cbActionOcrSourceContentType.Size = new System.Drawing.Size(199, 24);
			this.cbActionOcrSourceContentType.TabIndex = 114;
			this.cbActionOcrSourceContentType.SelectedIndexChanged += new System.EventHandler(this.cbActionOcrSourceContentType_SelectedIndexChanged);
			// 
			// label171
			// 
			this.label171.AccessibleDescription = "ContentType";
			this.label171.AutoSize = true;
			this.label171.Location = new System.Drawing.Point(23, 141);
			this.label171.Name = "label171";
			this.label171.Size = new System.Drawing.Size(93, 17);
			this.label171.TabIndex = 113;
			this.label171.Text = "Content Type";
			// 
			// opActionOcrSourceFile
			// 
			this.opActionOcrSourceFile.AccessibleDescription = "File";
			this.opActionOcrSourceFile.AutoSize = true;
			this.opActionOcrSourceFile.Location = new System.Drawing.Point(26, 84);
			this.opActionOcrSourceFile.Name = "opActionOcrSourceFile";
			this.opActionOcrSourceFile.Size = new System.Drawing.Size(51, 21);
			this.opActionOcrSourceFile.TabIndex = 112;
			this.opActionOcrSourceFile.TabStop = true;
			this.opActionOcrSourceFile.Text = "File";
			this.opActionOcrSourceFile.UseVisualStyleBackColor = true;
			this.opActionOcrSourceFile.CheckedChanged += new System.EventHandler(this.opActionOcrSourceFile_CheckedChanged);
			// 
			// opActionOcrSourceURL
			// 
			this.opActionOcrSourceURL.AccessibleDescription = "UrlLink";
			this.opActionOcrSourceURL.AutoSize = true;
			this.opActionOcrSourceURL.Location = new System.Drawing.Point(26, 30);
			this.opActionOcrSourceURL.Name = "opActionOcrSourceURL";
			this.opActionOcrSourceURL.Size = new System.Drawing.Size(87, 21);
			this.opActionOcrSourceURL.TabIndex = 111;
			this.opActionOcrSourceURL.TabStop = true;
			this.opActionOcrSourceURL.Text = "URL Link";
			this.opActionOcrSourceURL.UseVisualStyleBackColor = true;
			this.opActionOcrSourceURL.CheckedChanged += new System.EventHandler(this.opActionOcrSourceURL_CheckedChanged);
			// 
			// txActionOcrSourceUrl
			// 
			this.txActionOcrSourceUrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.txActionOcrSourceUrl.Location = new System.Drawing.Point(56, 56);
			this.txActionOcrSourceUrl.Name = "txActionOcrSourceUrl";
			this.txActionOcrSourceUrl.Size = new System.Drawing.Size(754, 22);
			this.txActionOcrSourceUrl.TabIndex = 106;
			this.toolTip1.SetToolTip(this.txActionOcrSourceUrl, "URL address of document or image\r\n\r\nhttps://online.invoices.example/Accounts?Account" +
        "={%AccCode}");
			this.txActionOcrSourceUrl.TextChanged += new System.EventHandler(this.txActionOcrSourceUrl_TextChanged);
			// 
			// btActionOcrSourceFileName
			// 
			this.btActionOcrSourceFileName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btActionOcrSourceFileName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btActionOcrSourceFileName.Location = new System.Drawing.Point(816, 111);
			this.btActionOcrSourceFileName.Name = "btActionOcrSourceFileName";
			this.btActionOcrSourceFileName.Size = new System.Drawing.Size(37, 25);
			this.btActionOcrSourceFileName.TabIndex = 110;
			this.btActionOcrSourceFileName.Text = "...";
			this.btActionOcrSourceFileName.UseVisualStyleBackColor = true;
			this.btActionOcrSourceFileName.Click += new System.EventHandler(this.btActionOcrSourceFileName_Click);
			// 
			// txActionOcrSourceFileName
			// 
			this.txActionOcrSourceFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.txActionOcrSourceFileName.Location = new System.Drawing.Point(56, 113);
			this.txActionOcrSourceFileName.Name = "txActionOcrSourceFileName";
			this.txActionOcrSourceFileName.Size = new System.Drawing.Size(754, 22);
			this.txActionOcrSourceFileName.TabIndex = 108;
			this.toolTip1.SetToolTip(this.txActionOcrSourceFileName, "MyInvoice1234.jpg\r\nor\r\nMyInvoice1234.pdf\r\nor\r\n{_Year}{_Month}Accounts\\Account{" +
        "%AccCode}.pdf\r\n\r\n");
			this.txActionOcrSourceFileName.TextChanged += new System.EventHandler(this.txActionOcrSourceFileName_TextChanged);
			// 
			// tabActionFileToText
			// 
			this.tabActionFileToText.AccessibleDescription = "FileToText";
			this.tabActionFileToText.Controls.Add(this.groupBox32);
			this.tabActionFileToText.Controls.Add(this.groupBox31);
			this.tabActionFileToText.Location = new System.Drawing.Point(4, 25);
			this.tabActionFileToText.Name = "tabActionFileToText";
			this.tabActionFileToText.Size = new System.Drawing.Size(950, 448);
			this.tabActionFileToText.TabIndex = 32;
			this.tabActionFileToText.Text = "File to Text";
			this.tabActionFileToText.UseVisualStyleBackColor = true;
			// 
			// groupBox32
			// 
			this.groupBox32.AccessibleDescription = "SaveAs";
			this.groupBox32.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox32.Controls.Add(this.label183);
			this.groupBox32.Controls.Add(this.txActionFileToTextTaskNameSaveAs);
			this.groupBox32.Controls.Add(this.label182);
			this.groupBox32.Controls.Add(this.btActionFileToTextFileNameSaveAs2);
			this.groupBox32.Controls.Add(this.btActionFileToTextFileNameSaveAs);
			this.groupBox32.Controls.Add(this.txActionFileToTextFileNameSaveAs);
    }
	}
}
