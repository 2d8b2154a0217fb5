namespace galrarix.Windows.Query
{
	partial class QueryDrillThrough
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QueryDrillThrough));
			this.btNew = new System.Windows.Forms.Button();
			this.btHelp = new System.Windows.Forms.Button();
			this.lvDrillList = new System.Windows.Forms.ListView();
			this.clCode = new System.Windows.Forms.ColumnHeader();
			this.clTitle = new System.Windows.Forms.ColumnHeader();
			this.clDetails = new System.Windows.Forms.ColumnHeader();
			this.imageListMain = new System.Windows.Forms.ImageList(this.components);
			this.btOK = new System.Windows.Forms.Button();
			this.gpDetails = new System.Windows.Forms.GroupBox();
			this.cbOpenAs = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.gpLinkURL = new System.Windows.Forms.GroupBox();
			this.txLinkUrl = new System.Windows.Forms.TextBox();
			this.txLinkUrlParam = new System.Windows.Forms.TextBox();
			this.btLinkUrlParamLookup = new System.Windows.Forms.Button();
			this.lbUrlParameters = new System.Windows.Forms.Label();
			this.lbURLbase = new System.Windows.Forms.Label();
			this.btLinkUrlLookup = new System.Windows.Forms.Button();
			this.grDetailQueryOptions = new System.Windows.Forms.GroupBox();
			this.txReportTitle = new System.Windows.Forms.TextBox();
			this.txQueryParams = new System.Windows.Forms.TextBox();
			this.cbSplitFilter = new System.Windows.Forms.ComboBox();
			this.blSplit = new System.Windows.Forms.Label();
			this.cbMedia = new System.Windows.Forms.ComboBox();
			this.lbQueryDisplayAs = new System.Windows.Forms.Label();
			this.btQueryParams = new System.Windows.Forms.Button();
			this.lbDetailsQueryParams = new System.Windows.Forms.Label();
			this.btReportTitle = new System.Windows.Forms.Button();
			this.lbReportTitle = new System.Windows.Forms.Label();
			this.btTitle = new System.Windows.Forms.Button();
			this.cbType = new System.Windows.Forms.ComboBox();
			this.lbType = new System.Windows.Forms.Label();
			this.btEditQuery = new System.Windows.Forms.Button();
			this.txTitle = new System.Windows.Forms.TextBox();
			this.lbTitle = new System.Windows.Forms.Label();
			this.txCode = new System.Windows.Forms.TextBox();
			this.lbCode = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.btSideDelete = new System.Windows.Forms.Button();
			this.btSideNew = new System.Windows.Forms.Button();
			this.btSideMoveUp = new System.Windows.Forms.Button();
			this.btSideMoveDown = new System.Windows.Forms.Button();
			this.btSideClone = new System.Windows.Forms.Button();
			this.gpDetails.SuspendLayout();
			this.gpLinkURL.SuspendLayout();
			this.grDetailQueryOptions.SuspendLayout();
			this.SuspendLayout();
			// 
			// btNew
			// 
			this.btNew.AccessibleDescription = "ButtonNew";
			this.btNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btNew.Location = new System.Drawing.Point(560, 600);
			this.btNew.Name = "btNew";
			this.btNew.Size = new System.Drawing.Size(120, 32);
			this.btNew.TabIndex = 26;
			this.btNew.Text = "&New";
			this.btNew.UseVisualStyleBackColor = true;
			this.btNew.Click += new System.EventHandler(this.btNew_Click);
			// 
			// btHelp
			// 
			this.btHelp.AccessibleDescription = "ButtonHelp";
			this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btHelp.Location = new System.Drawing.Point(15, 600);
			this.btHelp.Name = "btHelp";
			this.btHelp.Size = new System.Drawing.Size(110, 33);
			this.btHelp.TabIndex = 25;
			this.btHelp.Text = "&Help";
			this.btHelp.UseVisualStyleBackColor = true;
			this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
			// 
			// lvDrillList
			// 
			this.lvDrillList.AccessibleDescription = "Code|Title|DetailsInformation";
			this.lvDrillList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.lvDrillList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.clCode,
			this.clTitle,
			this.clDetails});
			this.lvDrillList.FullRowSelect = true;
			this.lvDrillList.GridLines = true;
			this.lvDrillList.HideSelection = false;
			this.lvDrillList.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
			listViewItem1});
			this.lvDrillList.LargeImageList = this.imageListMain;
			this.lvDrillList.Location = new System.Drawing.Point(15, 15);
			this.lvDrillList.MultiSelect = false;
			this.lvDrillList.Name = "lvDrillList";
			this.lvDrillList.Size = new System.Drawing.Size(774, 189);
			this.lvDrillList.SmallImageList = this.imageListMain;
			this.lvDrillList.TabIndex = 24;
			this.lvDrillList.UseCompatibleStateImageBehavior = false;
			this.lvDrillList.View = System.Windows.Forms.View.Details;
			this.lvDrillList.SelectedIndexChanged += new System.EventHandler(this.lvDrillList_SelectedIndexChanged);
			this.lvDrillList.DoubleClick += new System.EventHandler(this.lvDrillList_DoubleClick);
			this.lvDrillList.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lvDrillList_MouseUp);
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
			// btOK
			// 
			this.btOK.AccessibleDescription = "ButtonClose";
			this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btOK.Location = new System.Drawing.Point(703, 600);
			this.btOK.Name = "btOK";
			this.btOK.Size = new System.Drawing.Size(115, 32);
			this.btOK.TabIndex = 23;
			this.btOK.Text = "&Close";
			this.btOK.UseVisualStyleBackColor = true;
			this.btOK.Click += new System.EventHandler(this.btOK_Click);
			// 
			// gpDetails
			// 
			this.gpDetails.AccessibleDescription = "DetailsInformation";
			this.gpDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.gpDetails.Controls.Add(this.cbOpenAs);
			this.gpDetails.Controls.Add(this.label1);
			this.gpDetails.Controls.Add(this.gpLinkURL);
			this.gpDetails.Controls.Add(this.grDetailQueryOptions);
			this.gpDetails.Controls.Add(this.btTitle);
			this.gpDetails.Controls.Add(this.cbType);
			this.gpDetails.Controls.Add(this.lbType);
			this.gpDetails.Controls.Add(this.btEditQuery);
			this.gpDetails.Controls.Add(this.txTitle);
			this.gpDetails.Controls.Add(this.lbTitle);
			this.gpDetails.Controls.Add(this.txCode);
			this.gpDetails.Controls.Add(this.lbCode);
			this.gpDetails.Location = new System.Drawing.Point(15, 212);
			this.gpDetails.Name = "gpDetails";
			this.gpDetails.Size = new System.Drawing.Size(803, 378);
			this.gpDetails.TabIndex = 27;
			this.gpDetails.TabStop = false;
			this.gpDetails.Text = "Details";
			// 
			// cbOpenAs
			// 
			this.cbOpenAs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbOpenAs.FormattingEnabled = true;
			this.cbOpenAs.Location = new System.Drawing.Point(385, 47);
			this.cbOpenAs.Name = "cbOpenAs";
			this.cbOpenAs.Size = new System.Drawing.Size(175, 24);
			this.cbOpenAs.TabIndex = 36;
			this.cbOpenAs.SelectedIndexChanged += new System.EventHandler(this.cbOpenAs_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.AccessibleDescription = "ItemOpen";
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(382, 27);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(43, 17);
			this.label1.TabIndex = 35;
			this.label1.Text = "Open";
			this.toolTip1.SetToolTip(this.label1, "This option is used in the Web Channel to control how the content is shown in a Browser.\r\nFor example as a Overlay Window on the same page or to Open in a new Tab.");
			// 
			// gpLinkURL
			// 
			this.gpLinkURL.AccessibleDescription = "Link";
			this.gpLinkURL.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.gpLinkURL.Controls.Add(this.txLinkUrl);
			this.gpLinkURL.Controls.Add(this.txLinkUrlParam);
			this.gpLinkURL.Controls.Add(this.btLinkUrlParamLookup);
			this.gpLinkURL.Controls.Add(this.lbUrlParameters);
			this.gpLinkURL.Controls.Add(this.lbURLbase);
			this.gpLinkURL.Controls.Add(this.btLinkUrlLookup);
			this.gpLinkURL.Location = new System.Drawing.Point(688, 12);
			this.gpLinkURL.Name = "gpLinkURL";
			this.gpLinkURL.Size = new System.Drawing.Size(762, 170);
			this.gpLinkURL.TabIndex = 32;
			this.gpLinkURL.TabStop = false;
			this.gpLinkURL.Text = "Link";
			this.gpLinkURL.Visible = false;
			// 
			// txLinkUrl
			// 
			this.txLinkUrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.txLinkUrl.Location = new System.Drawing.Point(22, 42);
			this.txLinkUrl.Name = "txLinkUrl";
			this.txLinkUrl.Size = new System.Drawing.Size(661, 22);
			this.txLinkUrl.TabIndex = 4;
			this.txLinkUrl.TextChanged += new System.EventHandler(this.txLinkURL_TextChanged);
			// 
			// txLinkUrlParam
			// 
			this.txLinkUrlParam.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.txLinkUrlParam.Location = new System.Drawing.Point(22, 115);
			this.txLinkUrlParam.Name = "txLinkUrlParam";
			this.txLinkUrlParam.Size = new System.Drawing.Size(664, 22);
			this.txLinkUrlParam.TabIndex = 6;
			this.toolTip1.SetToolTip(this.txLinkUrlParam, "You may add additional URL parameters to override some attributes of the Drill Through Report such as suppressing the Title for example &showTitle=0&winWidth=1000&winHeight=800\r\nSee the Web Channel Help for details on parameters");
			this.txLinkUrlParam.TextChanged += new System.EventHandler(this.txLinkUrlParam_TextChanged);
			// 
			// btLinkUrlParamLookup
			// 
			this.btLinkUrlParamLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btLinkUrlParamLookup.Location = new System.Drawing.Point(693, 113);
			this.btLinkUrlParamLookup.Name = "btLinkUrlParamLookup";
			this.btLinkUrlParamLookup.Size = new System.Drawing.Size(38, 28);
			this.btLinkUrlParamLookup.TabIndex = 9;
			this.btLinkUrlParamLookup.Text = "...";
			this.btLinkUrlParamLookup.UseVisualStyleBackColor = true;
			this.btLinkUrlParamLookup.Click += new System.EventHandler(this.btLinkUrlParamLookup_Click);
			// 
			// lbUrlParameters
			// 
			this.lbUrlParameters.AccessibleDescription = "UrlParameters";
			this.lbUrlParameters.AutoSize = true;
			this.lbUrlParameters.Location = new System.Drawing.Point(17, 95);
			this.lbUrlParameters.Name = "lbUrlParameters";
			this.lbUrlParameters.Size = new System.Drawing.Size(113, 17);
			this.lbUrlParameters.TabIndex = 8;
			this.lbUrlParameters.Text = "URL Parameters";
			// 
			// lbURLbase
			// 
			this.lbURLbase.AccessibleDescription = "UrlLink";
			this.lbURLbase.AutoSize = true;
			this.lbURLbase.Location = new System.Drawing.Point(17, 22);
			this.lbURLbase.Name = "lbURLbase";
			this.lbURLbase.Size = new System.Drawing.Size(66, 17);
			this.lbURLbase.TabIndex = 7;
			this.lbURLbase.Text = "URL Link";
			// 
			// btLinkUrlLookup
			// 
			this.btLinkUrlLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btLinkUrlLookup.Location = new System.Drawing.Point(693, 40);
			this.btLinkUrlLookup.Name = "btLinkUrlLookup";
			this.btLinkUrlLookup.Size = new System.Drawing.Size(38, 28);
			this.btLinkUrlLookup.TabIndex = 5;
			this.btLinkUrlLookup.Text = "...";
			this.btLinkUrlLookup.UseVisualStyleBackColor = true;
			this.btLinkUrlLookup.Click += new System.EventHandler(this.btLinkUrlLookup_Click);
			// 
			// grDetailQueryOptions
			// 
			this.grDetailQueryOptions.AccessibleDescription = "Options";
			this.grDetailQueryOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.grDetailQueryOptions.Controls.Add(this.txReportTitle);
			this.grDetailQueryOptions.Controls.Add(this.txQueryParams);
			this.grDetailQueryOptions.Controls.Add(this.cbSplitFilter);
			this.grDetailQueryOptions.Controls.Add(this.blSplit);
			this.grDetailQueryOptions.Controls.Add(this.cbMedia);
			this.grDetailQueryOptions.Controls.Add(this.lbQueryDisplayAs);
			this.grDetailQueryOptions.Controls.Add(this.btQueryParams);
			this.grDetailQueryOptions.Controls.Add(this.lbDetailsQueryParams);
			this.grDetailQueryOptions.Controls.Add(this.btReportTitle);
			this.grDetailQueryOptions.Controls.Add(this.lbReportTitle);
			this.grDetailQueryOptions.Location = new System.Drawing.Point(18, 150);
			this.grDetailQueryOptions.Name = "grDetailQueryOptions";
			this.grDetailQueryOptions.Size = new System.Drawing.Size(762, 207);
			this.grDetailQueryOptions.TabIndex = 34;
			this.grDetailQueryOptions.TabStop = false;
			this.grDetailQueryOptions.Text = "Options";
			this.grDetailQueryOptions.Visible = false;
			// 
			// txReportTitle
			// 
			this.txReportTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.txReportTitle.Location = new System.Drawing.Point(27, 52);
			this.txReportTitle.Name = "txReportTitle";
			this.txReportTitle.Size = new System.Drawing.Size(671, 22);
			this.txReportTitle.TabIndex = 35;
			this.txReportTitle.TextChanged += new System.EventHandler(this.txReportTitle_TextChanged);
			// 
			// txQueryParams
			// 
			this.txQueryParams.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.txQueryParams.Location = new System.Drawing.Point(27, 110);
			this.txQueryParams.Name = "txQueryParams";
			this.txQueryParams.Size = new System.Drawing.Size(671, 22);
			this.txQueryParams.TabIndex = 37;
			this.txQueryParams.TextChanged += new System.EventHandler(this.txQueryParams_TextChanged);
			// 
			// cbSplitFilter
			// 
			this.cbSplitFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.cbSplitFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbSplitFilter.FormattingEnabled = true;
			this.cbSplitFilter.Location = new System.Drawing.Point(290, 167);
			this.cbSplitFilter.Name = "cbSplitFilter";
			this.cbSplitFilter.Size = new System.Drawing.Size(206, 24);
			this.cbSplitFilter.TabIndex = 43;
			this.toolTip1.SetToolTip(this.cbSplitFilter, "Will create a separate Report for each unique Filter value");
			this.cbSplitFilter.SelectedIndexChanged += new System.EventHandler(this.cbSplitFilter_SelectedIndexChanged);
			// 
			// blSplit
			// 
			this.blSplit.AccessibleDescription = "SplitCreateBasedOnFilter";
			this.blSplit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.blSplit.AutoSize = true;
			this.blSplit.Location = new System.Drawing.Point(287, 147);
			this.blSplit.Name = "blSplit";
			this.blSplit.Size = new System.Drawing.Size(233, 17);
			this.blSplit.TabIndex = 42;
			this.blSplit.Text = "Create Split Reports based on Filter";
			// 
			// cbMedia
			// 
			this.cbMedia.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.cbMedia.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbMedia.FormattingEnabled = true;
			this.cbMedia.Location = new System.Drawing.Point(27, 167);
			this.cbMedia.Name = "cbMedia";
			this.cbMedia.Size = new System.Drawing.Size(196, 24);
			this.cbMedia.TabIndex = 41;
			this.toolTip1.SetToolTip(this.cbMedia, "Normally the Drill Through will be of the same media as it\'s Parent Report but this can be overridden");
			this.cbMedia.SelectedIndexChanged += new System.EventHandler(this.cbMedia_SelectedIndexChanged);
			// 
			// lbQueryDisplayAs
			// 
			this.lbQueryDisplayAs.AccessibleDescription = "WebChannelDisplayAs";
			this.lbQueryDisplayAs.AccessibleName = "";
			this.lbQueryDisplayAs.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.lbQueryDisplayAs.AutoSize = true;
			this.lbQueryDisplayAs.Location = new System.Drawing.Point(22, 145);
			this.lbQueryDisplayAs.Name = "lbQueryDisplayAs";
			this.lbQueryDisplayAs.Size = new System.Drawing.Size(175, 17);
			this.lbQueryDisplayAs.TabIndex = 40;
			this.lbQueryDisplayAs.Text = "In Web Channel display as";
			// 
			// btQueryParams
			// 
			this.btQueryParams.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btQueryParams.Location = new System.Drawing.Point(705, 108);
			this.btQueryParams.Name = "btQueryParams";
			this.btQueryParams.Size = new System.Drawing.Size(38, 28);
			this.btQueryParams.TabIndex = 39;
			this.btQueryParams.Text = "...";
			this.btQueryParams.UseVisualStyleBackColor = true;
			this.btQueryParams.Click += new System.EventHandler(this.btQueryParams_Click);
			// 
			// lbDetailsQueryParams
			// 
			this.lbDetailsQueryParams.AccessibleDescription = "UrlParameters";
			this.lbDetailsQueryParams.AutoSize = true;
			this.lbDetailsQueryParams.Location = new System.Drawing.Point(22, 90);
			this.lbDetailsQueryParams.Name = "lbDetailsQueryParams";
			this.lbDetailsQueryParams.Size = new System.Drawing.Size(113, 17);
			this.lbDetailsQueryParams.TabIndex = 38;
			this.lbDetailsQueryParams.Text = "URL Parameters";
			this.toolTip1.SetToolTip(this.lbDetailsQueryParams, "You may add additional URL parameters to override some attributes of the Drill Through Report such as suppressing the Title for example &showTitle=0&showTitle=0&winWidth=1000&winHeight=800");
			// 
			// btReportTitle
			// 
			this.btReportTitle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btReportTitle.Location = new System.Drawing.Point(705, 52);
			this.btReportTitle.Name = "btReportTitle";
			this.btReportTitle.Size = new System.Drawing.Size(38, 28);
			this.btReportTitle.TabIndex = 36;
			this.btReportTitle.Text = "...";
			this.btReportTitle.UseVisualStyleBackColor = true;
			this.btReportTitle.Click += new System.EventHandler(this.btReportTitle_Click);
			// 
			// lbReportTitle
			// 
			this.lbReportTitle.AccessibleDescription = "ReportTitle";
			this.lbReportTitle.AutoSize = true;
			this.lbReportTitle.Location = new System.Drawing.Point(22, 32);
			this.lbReportTitle.Name = "lbReportTitle";
			this.lbReportTitle.Size = new System.Drawing.Size(82, 17);
			this.lbReportTitle.TabIndex = 34;
			this.lbReportTitle.Text = "Report Title";
			this.toolTip1.SetToolTip(this.lbReportTitle, "The Title will default to the Menu Title if not set");
			// 
			// btTitle
			// 
			this.btTitle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btTitle.Location = new System.Drawing.Point(728, 103);
			this.btTitle.Name = "btTitle";
			this.btTitle.Size = new System.Drawing.Size(38, 28);
			this.btTitle.TabIndex = 33;
			this.btTitle.Text = "...";
			this.btTitle.UseVisualStyleBackColor = true;
			this.btTitle.Click += new System.EventHandler(this.btTitle_Click);
			// 
			// cbType
			// 
			this.cbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbType.FormattingEnabled = true;
			this.cbType.Location = new System.Drawing.Point(182, 47);
			this.cbType.Name = "cbType";
			this.cbType.Size = new System.Drawing.Size(151, 24);
			this.cbType.TabIndex = 30;
			this.cbType.SelectedIndexChanged += new System.EventHandler(this.cbType_SelectedIndexChanged);
			// 
			// lbType
			// 
			this.lbType.AccessibleDescription = "Type";
			this.lbType.AutoSize = true;
			this.lbType.Location = new System.Drawing.Point(177, 28);
			this.lbType.Name = "lbType";
			this.lbType.Size = new System.Drawing.Size(40, 17);
			this.lbType.TabIndex = 29;
			this.lbType.Text = "Type";
			this.toolTip1.SetToolTip(this.lbType, resources.GetString("lbType.ToolTip"));
			// 
			// btEditQuery
			// 
			this.btEditQuery.AccessibleDescription = "QueryEdit";
			this.btEditQuery.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btEditQuery.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btEditQuery.Location = new System.Drawing.Point(603, 42);
			this.btEditQuery.Name = "btEditQuery";
			this.btEditQuery.Size = new System.Drawing.Size(163, 33);
			this.btEditQuery.TabIndex = 28;
			this.btEditQuery.Text = "&Edit Query";
			this.btEditQuery.UseVisualStyleBackColor = true;
			this.btEditQuery.Click += new System.EventHandler(this.btEditQuery_Click);
			// 
			// txTitle
			// 
			this.txTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.txTitle.Location = new System.Drawing.Point(18, 105);
			this.txTitle.Name = "txTitle";
			this.txTitle.Size = new System.Drawing.Size(697, 22);
			this.txTitle.TabIndex = 3;
			this.toolTip1.SetToolTip(this.txTitle, "The Menu Title appears when an user right clicks the row to select a Drill Through");
			this.txTitle.TextChanged += new System.EventHandler(this.txTitle_TextChanged);
			// 
			// lbTitle
			// 
			this.lbTitle.AccessibleDescription = "MenuTitle";
			this.lbTitle.AutoSize = true;
			this.lbTitle.Location = new System.Drawing.Point(15, 85);
			this.lbTitle.Name = "lbTitle";
			this.lbTitle.Size = new System.Drawing.Size(74, 17);
			this.lbTitle.TabIndex = 2;
			this.lbTitle.Text = "Menu Title";
			// 
			// txCode
			// 
			this.txCode.Location = new System.Drawing.Point(18, 47);
			this.txCode.Name = "txCode";
			this.txCode.Size = new System.Drawing.Size(124, 22);
			this.txCode.TabIndex = 1;
			this.txCode.TextChanged += new System.EventHandler(this.txCode_TextChanged);
			// 
			// lbCode
			// 
			this.lbCode.AccessibleDescription = "Code";
			this.lbCode.AutoSize = true;
			this.lbCode.Location = new System.Drawing.Point(15, 27);
			this.lbCode.Name = "lbCode";
			this.lbCode.Size = new System.Drawing.Size(41, 17);
			this.lbCode.TabIndex = 0;
			this.lbCode.Text = "Code";
			// 
			// toolTip1
			// 
			this.toolTip1.AutoPopDelay = 9000;
			this.toolTip1.InitialDelay = 500;
			this.toolTip1.ReshowDelay = 100;
			// 
			// btSideDelete
			// 
			this.btSideDelete.AccessibleDescription = "|Delete";
			this.btSideDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btSideDelete.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.btSideDelete.ImageList = this.imageListMain;
			this.btSideDelete.Location = new System.Drawing.Point(797, 88);
			this.btSideDelete.Name = "btSideDelete";
			this.btSideDelete.Size = new System.Drawing.Size(30, 33);
			this.btSideDelete.TabIndex = 29;
			this.btSideDelete.UseVisualStyleBackColor = true;
			this.btSideDelete.Click += new System.EventHandler(this.btSideDelete_Click);
			// 
			// btSideNew
			// 
			this.btSideNew.AccessibleDescription = "|ButtonNew";
			this.btSideNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btSideNew.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.btSideNew.ImageList = this.imageListMain;
			this.btSideNew.Location = new System.Drawing.Point(797, 15);
			this.btSideNew.Name = "btSideNew";
			this.btSideNew.Size = new System.Drawing.Size(30, 33);
			this.btSideNew.TabIndex = 28;
			this.btSideNew.UseVisualStyleBackColor = true;
			this.btSideNew.Click += new System.EventHandler(this.btSideNew_Click);
			// 
			// btSideMoveUp
			// 
			this.btSideMoveUp.AccessibleDescription = "|ItemMoveUp";
			this.btSideMoveUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btSideMoveUp.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.btSideMoveUp.ImageList = this.imageListMain;
			this.btSideMoveUp.Location = new System.Drawing.Point(797, 128);
			this.btSideMoveUp.Name = "btSideMoveUp";
			this.btSideMoveUp.Size = new System.Drawing.Size(30, 33);
			this.btSideMoveUp.TabIndex = 30;
			this.btSideMoveUp.UseVisualStyleBackColor = true;
			this.btSideMoveUp.Click += new System.EventHandler(this.btSideMoveUp_Click);
			// 
			// btSideMoveDown
			// 
			this.btSideMoveDown.AccessibleDescription = "|ItemMoveDown";
			this.btSideMoveDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btSideMoveDown.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.btSideMoveDown.ImageList = this.imageListMain;
			this.btSideMoveDown.Location = new System.Drawing.Point(797, 169);
			this.btSideMoveDown.Name = "btSideMoveDown";
			this.btSideMoveDown.Size = new System.Drawing.Size(30, 33);
			this.btSideMoveDown.TabIndex = 31;
			this.btSideMoveDown.UseVisualStyleBackColor = true;
			this.btSideMoveDown.Click += new System.EventHandler(this.btSideMoveDown_Click);
			// 
			// btSideClone
			// 
			this.btSideClone.AccessibleDescription = "|ItemClone";
			this.btSideClone.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btSideClone.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.btSideClone.ImageList = this.imageListMain;
			this.btSideClone.Location = new System.Drawing.Point(797, 54);
			this.btSideClone.Name = "btSideClone";
			this.btSideClone.Size = new System.Drawing.Size(30, 33);
			this.btSideClone.TabIndex = 32;
			this.btSideClone.UseVisualStyleBackColor = true;
			this.btSideClone.Click += new System.EventHandler(this.btSideClone_Click);
			// 
			// QueryDrillThrough
			// 
			this.AccessibleDescription = "QueryDrillThrough";
			this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(833, 637);
			this.Controls.Add(this.btSideClone);
			this.Controls.Add(this.btSideMoveDown);
			this.Controls.Add(this.btSideMoveUp);
			this.Controls.Add(this.btSideDelete);
			this.Controls.Add(this.btSideNew);
			this.Controls.Add(this.gpDetails);
			this.Controls.Add(this.btNew);
			this.Controls.Add(this.btHelp);
			this.Controls.Add(this.lvDrillList);
			this.Controls.Add(this.btOK);
			this.Name = "QueryDrillThrough";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Drill Through";
			this.Load += new System.EventHandler(this.QueryDrillThrough_Load);
			this.Shown += new System.EventHandler(this.QueryDrillThrough_Shown);
			this.gpDetails.ResumeLayout(false);
			this.gpDetails.PerformLayout();
			this.gpLinkURL.ResumeLayout(false);
			this.gpLinkURL.PerformLayout();
			this.grDetailQueryOptions.ResumeLayout(false);
			this.grDetailQueryOptions.PerformLayout();
			this.ResumeLayout(false);

		}

		private System.Windows.Forms.Button btNew;
		private System.Windows.Forms.Button btHelp;
		private System.Windows.Forms.ListView lvDrillList;
		private System.Windows.Forms.ColumnHeader clCode;
		private System.Windows.Forms.ColumnHeader clTitle;
		private System.Windows.Forms.Button btOK;
		private System.Windows.Forms.ImageList imageListMain;
		private System.Windows.Forms.GroupBox gpDetails;
		private System.Windows.Forms.TextBox txTitle;
		private System.Windows.Forms.Label lbTitle;
		private System.Windows.Forms.TextBox txCode;
		private System.Windows.Forms.Label lbCode;
		private System.Windows.Forms.Button btEditQuery;
		private System.Windows.Forms.ComboBox cbType;
		private System.Windows.Forms.Label lbType;
		private System.Windows.Forms.GroupBox gpLinkURL;
		private System.Windows.Forms.Button btLinkUrlLookup;
		private System.Windows.Forms.TextBox txLinkUrl;
		private System.Windows.Forms.Button btLinkUrlParamLookup;
		private System.Windows.Forms.Label lbUrlParameters;
		private System.Windows.Forms.Label lbURLbase;
		private System.Windows.Forms.TextBox txLinkUrlParam;
		private System.Windows.Forms.Button btTitle;
		private System.Windows.Forms.ColumnHeader clDetails;
		private System.Windows.Forms.GroupBox grDetailQueryOptions;
		private System.Windows.Forms.Button btReportTitle;
		private System.Windows.Forms.TextBox txReportTitle;
		private System.Windows.Forms.Label lbReportTitle;
		private System.Windows.Forms.Button btQueryParams;
		private System.Windows.Forms.Label lbDetailsQueryParams;
		private System.Windows.Forms.TextBox txQueryParams;
		private System.Windows.Forms.ComboBox cbMedia;
		private System.Windows.Forms.Label lbQueryDisplayAs;
		private System.Windows.Forms.ComboBox cbSplitFilter;
		private System.Windows.Forms.Label blSplit;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Button btSideDelete;
		private System.Windows.Forms.Button btSideNew;
		private System.Windows.Forms.Button btSideMoveUp;
		private System.Windows.Forms.Button btSideMoveDown;
		private System.Windows.Forms.ComboBox cbOpenAs;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btSideClone;
	}
}
