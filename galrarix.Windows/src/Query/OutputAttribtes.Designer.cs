namespace galrarix.Windows.Query {
    partial class OutputAttribtes {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing ) {
            if ( disposing && ( components != null )) {
                components.Dispose();
                }
            base.Dispose( disposing );
            }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(galrarix.Windows.Query.OutputAttribtes));
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabFunctions = new System.Windows.Forms.TabPage();
			this.gpMapping = new System.Windows.Forms.GroupBox();
			this.txMappingFilterMapList = new System.Windows.Forms.TextBox();
			this.cbMappingFilterMapReturnValue = new System.Windows.Forms.ComboBox();
			this.label4 = new System.Windows.Forms.Label();
			this.lbFilterMapFilterMapList = new System.Windows.Forms.Label();
			this.lbFilterMapDriver = new System.Windows.Forms.Label();
			this.btMappingFilterMapList = new System.Windows.Forms.Button();
			this.cbMappingFilterMapType = new System.Windows.Forms.ComboBox();
			this.txMappingCustomList = new System.Windows.Forms.TextBox();
			this.opMappingCustom = new System.Windows.Forms.RadioButton();
			this.opMappingFilterMap = new System.Windows.Forms.RadioButton();
			this.opMappingNone = new System.Windows.Forms.RadioButton();
			this.gpStringOptions = new System.Windows.Forms.GroupBox();
			this.gpStringSegment = new System.Windows.Forms.GroupBox();
			this.txStringSubStringLength = new System.Windows.Forms.TextBox();
			this.txStringSubstringPosition = new System.Windows.Forms.TextBox();
			this.lbStringSubStringLength = new System.Windows.Forms.Label();
			this.lbStringSubstringPosition = new System.Windows.Forms.Label();
			this.opStringSubString = new System.Windows.Forms.RadioButton();
			this.opStringNone = new System.Windows.Forms.RadioButton();
			this.gpDateOptions = new System.Windows.Forms.GroupBox();
			this.opDateTimeUtc = new System.Windows.Forms.RadioButton();
			this.opDateWeekMonday = new System.Windows.Forms.RadioButton();
			this.opDateWeekSunday = new System.Windows.Forms.RadioButton();
			this.opDateTime = new System.Windows.Forms.RadioButton();
			this.opHourPart = new System.Windows.Forms.RadioButton();
			this.opTimePart = new System.Windows.Forms.RadioButton();
			this.opDatePart = new System.Windows.Forms.RadioButton();
			this.opDateYearMonth = new System.Windows.Forms.RadioButton();
			this.opDateYearQuarter = new System.Windows.Forms.RadioButton();
			this.opDateWeekDay = new System.Windows.Forms.RadioButton();
			this.opDateQuarter = new System.Windows.Forms.RadioButton();
			this.opDateDayOfYear = new System.Windows.Forms.RadioButton();
			this.opDateDay = new System.Windows.Forms.RadioButton();
			this.opDateWeek = new System.Windows.Forms.RadioButton();
			this.opDateMonth = new System.Windows.Forms.RadioButton();
			this.opDateYear = new System.Windows.Forms.RadioButton();
			this.opDateNone = new System.Windows.Forms.RadioButton();
			this.gpNumberOptions = new System.Windows.Forms.GroupBox();
			this.gpScalingFactor = new System.Windows.Forms.GroupBox();
			this.txNumberScalingFactor = new System.Windows.Forms.TextBox();
			this.opScaleScale = new System.Windows.Forms.RadioButton();
			this.opScaleReverseSign = new System.Windows.Forms.RadioButton();
			this.opScaleAbsolute = new System.Windows.Forms.RadioButton();
			this.opScaleNone = new System.Windows.Forms.RadioButton();
			this.gpAggregations = new System.Windows.Forms.GroupBox();
			this.opAggregationDistinctSum = new System.Windows.Forms.RadioButton();
			this.opAggregationDistinctAverage = new System.Windows.Forms.RadioButton();
			this.opAggregationDistinctCount = new System.Windows.Forms.RadioButton();
			this.opAggregationMax = new System.Windows.Forms.RadioButton();
			this.opAggregationMin = new System.Windows.Forms.RadioButton();
			this.opAggregationAverage = new System.Windows.Forms.RadioButton();
			this.opAggregationCount = new System.Windows.Forms.RadioButton();
			this.opAggregationSum = new System.Windows.Forms.RadioButton();
			this.opAggregationNone = new System.Windows.Forms.RadioButton();
			this.gpLookupColumns = new System.Windows.Forms.GroupBox();
			this.opLookupDescription = new System.Windows.Forms.RadioButton();
			this.opLookupCode = new System.Windows.Forms.RadioButton();
			this.grOutputFilters = new System.Windows.Forms.GroupBox();
			this.btFiltedOutputsClearDynamicDriver = new System.Windows.Forms.Button();
			this.imageListMain = new System.Windows.Forms.ImageList(this.components);
			this.btFiltedOutputsSetDynamicDriver = new System.Windows.Forms.Button();
			this.lvOutputFilters = new System.Windows.Forms.ListView();
			this.tabGeneral = new System.Windows.Forms.TabPage();
			this.gpVisibility = new System.Windows.Forms.GroupBox();
			this.opVisible = new System.Windows.Forms.RadioButton();
			this.opVisibleObscured = new System.Windows.Forms.RadioButton();
			this.opVisibleHidden = new System.Windows.Forms.RadioButton();
			this.btCaptionExpressionLookup = new System.Windows.Forms.Button();
			this.btHeaderExpressionLookup = new System.Windows.Forms.Button();
			this.lbCaptionOrginal = new System.Windows.Forms.Label();
			this.lbHeaderOrginal = new System.Windows.Forms.Label();
			this.btSubQueryEdit = new System.Windows.Forms.Button();
			this.txName = new System.Windows.Forms.TextBox();
			this.lbName = new System.Windows.Forms.Label();
			this.ckAllowNullValues = new System.Windows.Forms.CheckBox();
			this.cbShowTotal = new System.Windows.Forms.ComboBox();
			this.lbShowTotal = new System.Windows.Forms.Label();
			this.txCaption = new System.Windows.Forms.TextBox();
			this.ckCustomiseCaption = new System.Windows.Forms.CheckBox();
			this.ckCustomiseHeader = new System.Windows.Forms.CheckBox();
			this.txHeader = new System.Windows.Forms.TextBox();
			this.tabEvalExpression = new System.Windows.Forms.TabPage();
			this.splitContainerExpression = new System.Windows.Forms.SplitContainer();
			this.cbExpressionDataType = new System.Windows.Forms.ComboBox();
			this.lbExpressionDataType = new System.Windows.Forms.Label();
			this.LbExpressionFormula = new System.Windows.Forms.Label();
			this.LbExpressionUniqueCode = new System.Windows.Forms.Label();
			this.txExpressionCode = new System.Windows.Forms.TextBox();
			this.btSystemProperties = new System.Windows.Forms.Button();
			this.tvFind = new System.Windows.Forms.TreeView();
			this.btFindClose = new System.Windows.Forms.Button();
			this.LbFind = new System.Windows.Forms.Label();
			this.txFind = new System.Windows.Forms.TextBox();
			this.tvExpressionList = new System.Windows.Forms.TreeView();
			this.LbExpressionObjects = new System.Windows.Forms.Label();
			this.tabSorting = new System.Windows.Forms.TabPage();
			this.gpGroupingOptions = new System.Windows.Forms.GroupBox();
			this.ckGroupingBasic = new System.Windows.Forms.RadioButton();
			this.ckGroupingCollapsed = new System.Windows.Forms.RadioButton();
			this.ckGroupingExpand = new System.Windows.Forms.RadioButton();
			this.ckGroupingNone = new System.Windows.Forms.RadioButton();
			this.lbExcelGroupingWarning = new System.Windows.Forms.Label();
			this.cmSortDescending = new System.Windows.Forms.Button();
			this.cmSortAscending = new System.Windows.Forms.Button();
			this.cmSortMoveDown = new System.Windows.Forms.Button();
			this.cmSortMoveUp = new System.Windows.Forms.Button();
			this.cmSortRemove = new System.Windows.Forms.Button();
			this.cmSortAdd = new System.Windows.Forms.Button();
			this.lvSorted = new System.Windows.Forms.ListView();
			this.lvUnsorted = new System.Windows.Forms.ListView();
			this.tabFormatting = new System.Windows.Forms.TabPage();
			this.ckTotalRowCustomize = new System.Windows.Forms.CheckBox();
			this.grTotalRow = new System.Windows.Forms.GroupBox();
			this.opTotalLevelData = new System.Windows.Forms.RadioButton();
			this.opTotalLevelTotal4 = new System.Windows.Forms.RadioButton();
			this.opTotalLevelTotal3 = new System.Windows.Forms.RadioButton();
			this.opTotalLevelTotal2 = new System.Windows.Forms.RadioButton();
			this.opTotalLevelTotal1 = new System.Windows.Forms.RadioButton();
			this.opTotalLevelTotalGrand = new System.Windows.Forms.RadioButton();
			this.opTotalLevelTotal = new System.Windows.Forms.RadioButton();
			this.btApplyToAllOutputsTotal = new System.Windows.Forms.Button();
			this.cbTotalFontColor = new System.Windows.Forms.ComboBox();
			this.label5 = new System.Windows.Forms.Label();
			this.cbTotalBackColor = new System.Windows.Forms.ComboBox();
			this.label8 = new System.Windows.Forms.Label();
			this.ckFormatPeriods = new System.Windows.Forms.CheckBox();
			this.grFormatPeriods = new System.Windows.Forms.GroupBox();
			this.spFormatPeriodsFinStartMonth = new System.Windows.Forms.NumericUpDown();
			this.label7 = new System.Windows.Forms.Label();
			this.btApplyToAllOutputsPeriods = new System.Windows.Forms.Button();
			this.lbFormatPeriodPreview = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.cbFormatPeriods = new System.Windows.Forms.ComboBox();
			this.grWidth = new System.Windows.Forms.GroupBox();
			this.btApplyToAllOutputsMisc = new System.Windows.Forms.Button();
			this.cbCustomizeFontColor = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.lbTitleAlignment = new System.Windows.Forms.Label();
			this.cbCustomizeBackColor = new System.Windows.Forms.ComboBox();
			this.lbReportPromptBackColor = new System.Windows.Forms.Label();
			this.cbAlign = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.spWidth = new System.Windows.Forms.NumericUpDown();
			this.ckWidthCustomize = new System.Windows.Forms.CheckBox();
			this.lbCustomFormatingExcelWarning = new System.Windows.Forms.Label();
			this.ckFormatDate = new System.Windows.Forms.CheckBox();
			this.ckFormatNumber = new System.Windows.Forms.CheckBox();
			this.grFormatDate = new System.Windows.Forms.GroupBox();
			this.btApplyToAllOutputsDates = new System.Windows.Forms.Button();
			this.lbFormatDatePreview = new System.Windows.Forms.Label();
			this.lbFormatDateSample = new System.Windows.Forms.Label();
			this.cbFormatDate = new System.Windows.Forms.ComboBox();
			this.grFormatNumber = new System.Windows.Forms.GroupBox();
			this.btApplyToAllOutputsNums = new System.Windows.Forms.Button();
			this.cbFormatNumberSuffix = new System.Windows.Forms.ComboBox();
			this.lbFormatNumberSuffix = new System.Windows.Forms.Label();
			this.ckFormatNumberShowZeros = new System.Windows.Forms.CheckBox();
			this.ckFormatNumberShowNegInRed = new System.Windows.Forms.CheckBox();
			this.ckFormatNumberShowNegInBrackets = new System.Windows.Forms.CheckBox();
			this.cbFormatNumber1000Sep = new System.Windows.Forms.ComboBox();
			this.cbFormatNumberSep = new System.Windows.Forms.ComboBox();
			this.lbFormatNumber1000Sep = new System.Windows.Forms.Label();
			this.lbFormatNumberSep = new System.Windows.Forms.Label();
			this.spFormatNumberDecimalPlaces = new System.Windows.Forms.NumericUpDown();
			this.label1 = new System.Windows.Forms.Label();
			this.lbFormatCurrencyPrefix = new System.Windows.Forms.Label();
			this.cbFormatCurrency = new System.Windows.Forms.ComboBox();
			this.tabRanking = new System.Windows.Forms.TabPage();
			this.btRankingDelete = new System.Windows.Forms.Button();
			this.btRankingNew = new System.Windows.Forms.Button();
			this.grRankingDetails = new System.Windows.Forms.GroupBox();
			this.cbRankingFilterName = new System.Windows.Forms.ComboBox();
			this.lbRankingFilterName = new System.Windows.Forms.Label();
			this.txRankingDescription = new System.Windows.Forms.TextBox();
			this.lbRankingDescription = new System.Windows.Forms.Label();
			this.grRankingLocation = new System.Windows.Forms.GroupBox();
			this.opRankingLocationDefault = new System.Windows.Forms.RadioButton();
			this.opRankingLocationBottom = new System.Windows.Forms.RadioButton();
			this.opRankingLocationTop = new System.Windows.Forms.RadioButton();
			this.lvRanking = new System.Windows.Forms.ListView();
			this.btOK = new System.Windows.Forms.Button();
			this.btHelp = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.txExpressionBuffer = new galrarix.Windows.UserControls.EditExpression();
			this.tabControl1.SuspendLayout();
			this.tabFunctions.SuspendLayout();
			this.gpMapping.SuspendLayout();
			this.gpStringOptions.SuspendLayout();
			this.gpStringSegment.SuspendLayout();
			this.gpDateOptions.SuspendLayout();
			this.gpNumberOptions.SuspendLayout();
			this.gpScalingFactor.SuspendLayout();
			this.gpAggregations.SuspendLayout();
			this.gpLookupColumns.SuspendLayout();
			this.grOutputFilters.SuspendLayout();
			this.tabGeneral.SuspendLayout();
			this.gpVisibility.SuspendLayout();
			this.tabEvalExpression.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainerExpression)).BeginInit();
			this.splitContainerExpression.Panel1.SuspendLayout();
			this.splitContainerExpression.Panel2.SuspendLayout();
			this.splitContainerExpression.SuspendLayout();
			this.tabSorting.SuspendLayout();
			this.gpGroupingOptions.SuspendLayout();
			this.tabFormatting.SuspendLayout();
			this.grTotalRow.SuspendLayout();
			this.grFormatPeriods.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.spFormatPeriodsFinStartMonth)).BeginInit();
			this.grWidth.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.spWidth)).BeginInit();
			this.grFormatDate.SuspendLayout();
			this.grFormatNumber.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.spFormatNumberDecimalPlaces)).BeginInit();
			this.tabRanking.SuspendLayout();
			this.grRankingDetails.SuspendLayout();
			this.grRankingLocation.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl1.Controls.Add(this.tabFunctions);
			this.tabControl1.Controls.Add(this.tabGeneral);
			this.tabControl1.Controls.Add(this.tabEvalExpression);
			this.tabControl1.Controls.Add(this.tabFormatting);
			this.tabControl1.Controls.Add(this.tabSorting);
			this.tabControl1.Controls.Add(this.tabRanking);
			this.tabControl1.Location = new System.Drawing.Point(1, 5);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(985, 731);
			this.tabControl1.TabIndex = 0;
			this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
			// 
			// tabFunctions
			// 
			this.tabFunctions.AccessibleDescription = "Functions";
			this.tabFunctions.Controls.Add(this.gpMapping);
			this.tabFunctions.Controls.Add(this.gpStringOptions);
			this.tabFunctions.Controls.Add(this.gpDateOptions);
			this.tabFunctions.Controls.Add(this.gpNumberOptions);
			this.tabFunctions.Controls.Add(this.gpAggregations);
			this.tabFunctions.Controls.Add(this.gpLookupColumns);
			this.tabFunctions.Controls.Add(this.grOutputFilters);
			this.tabFunctions.Location = new System.Drawing.Point(4, 25);
			this.tabFunctions.Name = "tabFunctions";
			this.tabFunctions.Padding = new System.Windows.Forms.Padding(3);
			this.tabFunctions.Size = new System.Drawing.Size(977, 702);
			this.tabFunctions.TabIndex = 2;
			this.tabFunctions.Text = "Functions";
			this.tabFunctions.UseVisualStyleBackColor = true;
			// 
			// gpMapping
			// 
			this.gpMapping.AccessibleDescription = "ItemMapping";
			this.gpMapping.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
			this.gpMapping.Controls.Add(this.txMappingFilterMapList);
			this.gpMapping.Controls.Add(this.cbMappingFilterMapReturnValue);
			this.gpMapping.Controls.Add(this.label4);
			this.gpMapping.Controls.Add(this.lbFilterMapFilterMapList);
			this.gpMapping.Controls.Add(this.lbFilterMapDriver);
			this.gpMapping.Controls.Add(this.btMappingFilterMapList);
			this.gpMapping.Controls.Add(this.cbMappingFilterMapType);
			this.gpMapping.Controls.Add(this.txMappingCustomList);
			this.gpMapping.Controls.Add(this.opMappingCustom);
			this.gpMapping.Controls.Add(this.opMappingFilterMap);
			this.gpMapping.Controls.Add(this.opMappingNone);
			this.gpMapping.Location = new System.Drawing.Point(290, 315);
			this.gpMapping.Margin = new System.Windows.Forms.Padding(2);
			this.gpMapping.Name = "gpMapping";
			this.gpMapping.Padding = new System.Windows.Forms.Padding(2);
			this.gpMapping.Size = new System.Drawing.Size(270, 371);
			this.gpMapping.TabIndex = 7;
			this.gpMapping.TabStop = false;
			this.gpMapping.Text = "Mapping";
			// 
			// txMappingFilterMapList
			// 
			this.txMappingFilterMapList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txMappingFilterMapList.Location = new System.Drawing.Point(38, 141);
			this.txMappingFilterMapList.Margin = new System.Windows.Forms.Padding(2);
			this.txMappingFilterMapList.Name = "txMappingFilterMapList";
			this.txMappingFilterMapList.Size = new System.Drawing.Size(187, 22);
			this.txMappingFilterMapList.TabIndex = 7;
			// 
			// cbMappingFilterMapReturnValue
			// 
			this.cbMappingFilterMapReturnValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbMappingFilterMapReturnValue.FormattingEnabled = true;
			this.cbMappingFilterMapReturnValue.Location = new System.Drawing.Point(38, 182);
			this.cbMappingFilterMapReturnValue.Margin = new System.Windows.Forms.Padding(2);
			this.cbMappingFilterMapReturnValue.Name = "cbMappingFilterMapReturnValue";
			this.cbMappingFilterMapReturnValue.Size = new System.Drawing.Size(219, 24);
			this.cbMappingFilterMapReturnValue.TabIndex = 9;
			// 
			// label4
			// 
			this.label4.AccessibleDescription = "ReturnValue";
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(38, 165);
			this.label4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(91, 17);
			this.label4.TabIndex = 12;
			this.label4.Text = "Return Value";
			// 
			// lbFilterMapFilterMapList
			// 
			this.lbFilterMapFilterMapList.AccessibleDescription = "ItemList";
			this.lbFilterMapFilterMapList.AutoSize = true;
			this.lbFilterMapFilterMapList.Location = new System.Drawing.Point(38, 121);
			this.lbFilterMapFilterMapList.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.lbFilterMapFilterMapList.Name = "lbFilterMapFilterMapList";
			this.lbFilterMapFilterMapList.Size = new System.Drawing.Size(30, 17);
			this.lbFilterMapFilterMapList.TabIndex = 11;
			this.lbFilterMapFilterMapList.Text = "List";
			this.toolTip1.SetToolTip(this.lbFilterMapFilterMapList, "F1,F2,F3");
			this.lbFilterMapFilterMapList.MouseEnter += new System.EventHandler(this.lbFilterMapFilterMapList_MouseEnter);
			// 
			// lbFilterMapDriver
			// 
			this.lbFilterMapDriver.AccessibleDescription = "WritebackDriver";
			this.lbFilterMapDriver.AutoSize = true;
			this.lbFilterMapDriver.Location = new System.Drawing.Point(38, 75);
			this.lbFilterMapDriver.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.lbFilterMapDriver.Name = "lbFilterMapDriver";
			this.lbFilterMapDriver.Size = new System.Drawing.Size(46, 17);
			this.lbFilterMapDriver.TabIndex = 10;
			this.lbFilterMapDriver.Text = "Driver";
			// 
			// btMappingFilterMapList
			// 
			this.btMappingFilterMapList.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btMappingFilterMapList.Location = new System.Drawing.Point(227, 141);
			this.btMappingFilterMapList.Margin = new System.Windows.Forms.Padding(2);
			this.btMappingFilterMapList.Name = "btMappingFilterMapList";
			this.btMappingFilterMapList.Size = new System.Drawing.Size(30, 22);
			this.btMappingFilterMapList.TabIndex = 8;
			this.btMappingFilterMapList.Text = "...";
			this.btMappingFilterMapList.UseVisualStyleBackColor = true;
			this.btMappingFilterMapList.Click += new System.EventHandler(this.btMappingFilterMapList_Click);
			// 
			// cbMappingFilterMapType
			// 
			this.cbMappingFilterMapType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbMappingFilterMapType.FormattingEnabled = true;
			this.cbMappingFilterMapType.Location = new System.Drawing.Point(38, 94);
			this.cbMappingFilterMapType.Margin = new System.Windows.Forms.Padding(2);
			this.cbMappingFilterMapType.Name = "cbMappingFilterMapType";
			this.cbMappingFilterMapType.Size = new System.Drawing.Size(219, 24);
			this.cbMappingFilterMapType.TabIndex = 6;
			// 
			// txMappingCustomList
			// 
			this.txMappingCustomList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txMappingCustomList.Location = new System.Drawing.Point(38, 242);
			this.txMappingCustomList.Margin = new System.Windows.Forms.Padding(2);
			this.txMappingCustomList.Multiline = true;
			this.txMappingCustomList.Name = "txMappingCustomList";
			this.txMappingCustomList.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txMappingCustomList.Size = new System.Drawing.Size(219, 111);
			this.txMappingCustomList.TabIndex = 5;
			// 
			// opMappingCustom
			// 
			this.opMappingCustom.AccessibleDescription = "CustomList";
			this.opMappingCustom.AutoSize = true;
			this.opMappingCustom.Location = new System.Drawing.Point(12, 217);
			this.opMappingCustom.Name = "opMappingCustom";
			this.opMappingCustom.Size = new System.Drawing.Size(102, 21);
			this.opMappingCustom.TabIndex = 4;
			this.opMappingCustom.TabStop = true;
			this.opMappingCustom.Text = "Custom List";
			this.toolTip1.SetToolTip(this.opMappingCustom, resources.GetString("opMappingCustom.ToolTip"));
			this.opMappingCustom.UseVisualStyleBackColor = true;
			this.opMappingCustom.CheckedChanged += new System.EventHandler(this.opMappingCustom_CheckedChanged);
			this.opMappingCustom.MouseEnter += new System.EventHandler(this.opMappingCustom_MouseEnter);
			// 
			// opMappingFilterMap
			// 
			this.opMappingFilterMap.AccessibleDescription = "FilterMapping";
			this.opMappingFilterMap.AutoSize = true;
			this.opMappingFilterMap.Location = new System.Drawing.Point(17, 48);
			this.opMappingFilterMap.Name = "opMappingFilterMap";
			this.opMappingFilterMap.Size = new System.Drawing.Size(118, 21);
			this.opMappingFilterMap.TabIndex = 3;
			this.opMappingFilterMap.TabStop = true;
			this.opMappingFilterMap.Text = "Filter Mapping";
			this.opMappingFilterMap.UseVisualStyleBackColor = true;
			this.opMappingFilterMap.CheckedChanged += new System.EventHandler(this.opMappingFilterMap_CheckedChanged);
			// 
			// opMappingNone
			// 
			this.opMappingNone.AccessibleDescription = "FunctionNone";
			this.opMappingNone.AutoSize = true;
			this.opMappingNone.Location = new System.Drawing.Point(17, 22);
			this.opMappingNone.Name = "opMappingNone";
			this.opMappingNone.Size = new System.Drawing.Size(63, 21);
			this.opMappingNone.TabIndex = 2;
			this.opMappingNone.TabStop = true;
			this.opMappingNone.Text = "None";
			this.opMappingNone.UseVisualStyleBackColor = true;
			this.opMappingNone.CheckedChanged += new System.EventHandler(this.opMappingNone_CheckedChanged);
			// 
			// gpStringOptions
			// 
			this.gpStringOptions.AccessibleDescription = "TextOptions|TextSegmentHint";
			this.gpStringOptions.Controls.Add(this.gpStringSegment);
			this.gpStringOptions.Controls.Add(this.opStringSubString);
			this.gpStringOptions.Controls.Add(this.opStringNone);
			this.gpStringOptions.Location = new System.Drawing.Point(290, 73);
			this.gpStringOptions.Name = "gpStringOptions";
			this.gpStringOptions.Size = new System.Drawing.Size(270, 208);
			this.gpStringOptions.TabIndex = 3;
			this.gpStringOptions.TabStop = false;
			this.gpStringOptions.Text = "Text Options";
			this.toolTip1.SetToolTip(this.gpStringOptions, "Use Segment to display just a section of a text field\r\nFor example just the first" +
					" three letters of a code");
			// 
			// gpStringSegment
			// 
			this.gpStringSegment.Controls.Add(this.txStringSubStringLength);
			this.gpStringSegment.Controls.Add(this.txStringSubstringPosition);
			this.gpStringSegment.Controls.Add(this.lbStringSubStringLength);
			this.gpStringSegment.Controls.Add(this.lbStringSubstringPosition);
			this.gpStringSegment.Location = new System.Drawing.Point(38, 77);
			this.gpStringSegment.Name = "gpStringSegment";
			this.gpStringSegment.Size = new System.Drawing.Size(218, 96);
			this.gpStringSegment.TabIndex = 3;
			this.gpStringSegment.TabStop = false;
			// 
			// txStringSubStringLength
			// 
			this.txStringSubStringLength.Location = new System.Drawing.Point(150, 60);
			this.txStringSubStringLength.MaxLength = 4;
			this.txStringSubStringLength.Name = "txStringSubStringLength";
			this.txStringSubStringLength.Size = new System.Drawing.Size(49, 22);
			this.txStringSubStringLength.TabIndex = 3;
			// 
			// txStringSubstringPosition
			// 
			this.txStringSubstringPosition.Location = new System.Drawing.Point(150, 20);
			this.txStringSubstringPosition.MaxLength = 4;
			this.txStringSubstringPosition.Name = "txStringSubstringPosition";
			this.txStringSubstringPosition.Size = new System.Drawing.Size(49, 22);
			this.txStringSubstringPosition.TabIndex = 2;
			// 
			// lbStringSubStringLength
			// 
			this.lbStringSubStringLength.AccessibleDescription = "DataLength2";
			this.lbStringSubStringLength.AutoSize = true;
			this.lbStringSubStringLength.Location = new System.Drawing.Point(18, 60);
			this.lbStringSubStringLength.Name = "lbStringSubStringLength";
			this.lbStringSubStringLength.Size = new System.Drawing.Size(52, 17);
			this.lbStringSubStringLength.TabIndex = 1;
			this.lbStringSubStringLength.Text = "Length";
			// 
			// lbStringSubstringPosition
			// 
			this.lbStringSubstringPosition.AccessibleDescription = "DataPositionStart";
			this.lbStringSubstringPosition.AutoSize = true;
			this.lbStringSubstringPosition.Location = new System.Drawing.Point(18, 20);
			this.lbStringSubstringPosition.Name = "lbStringSubstringPosition";
			this.lbStringSubstringPosition.Size = new System.Drawing.Size(92, 17);
			this.lbStringSubstringPosition.TabIndex = 0;
			this.lbStringSubstringPosition.Text = "Start Position";
			// 
			// opStringSubString
			// 
			this.opStringSubString.AccessibleDescription = "TextSegment";
			this.opStringSubString.AutoSize = true;
			this.opStringSubString.Location = new System.Drawing.Point(17, 57);
			this.opStringSubString.Name = "opStringSubString";
			this.opStringSubString.Size = new System.Drawing.Size(85, 21);
			this.opStringSubString.TabIndex = 2;
			this.opStringSubString.TabStop = true;
			this.opStringSubString.Text = "Segment";
			this.opStringSubString.UseVisualStyleBackColor = true;
			this.opStringSubString.CheckedChanged += new System.EventHandler(this.opStringSubString_CheckedChanged);
			// 
			// opStringNone
			// 
			this.opStringNone.AccessibleDescription = "FunctionNone";
			this.opStringNone.AutoSize = true;
			this.opStringNone.Location = new System.Drawing.Point(17, 27);
			this.opStringNone.Name = "opStringNone";
			this.opStringNone.Size = new System.Drawing.Size(63, 21);
			this.opStringNone.TabIndex = 1;
			this.opStringNone.TabStop = true;
			this.opStringNone.Text = "None";
			this.opStringNone.UseVisualStyleBackColor = true;
			// 
			// gpDateOptions
			// 
			this.gpDateOptions.AccessibleDescription = "DateOptions";
			this.gpDateOptions.Controls.Add(this.opDateTimeUtc);
			this.gpDateOptions.Controls.Add(this.opDateWeekMonday);
			this.gpDateOptions.Controls.Add(this.opDateWeekSunday);
			this.gpDateOptions.Controls.Add(this.opDateTime);
			this.gpDateOptions.Controls.Add(this.opHourPart);
			this.gpDateOptions.Controls.Add(this.opTimePart);
			this.gpDateOptions.Controls.Add(this.opDatePart);
			this.gpDateOptions.Controls.Add(this.opDateYearMonth);
			this.gpDateOptions.Controls.Add(this.opDateYearQuarter);
			this.gpDateOptions.Controls.Add(this.opDateWeekDay);
			this.gpDateOptions.Controls.Add(this.opDateQuarter);
			this.gpDateOptions.Controls.Add(this.opDateDayOfYear);
			this.gpDateOptions.Controls.Add(this.opDateDay);
			this.gpDateOptions.Controls.Add(this.opDateWeek);
			this.gpDateOptions.Controls.Add(this.opDateMonth);
			this.gpDateOptions.Controls.Add(this.opDateYear);
			this.gpDateOptions.Controls.Add(this.opDateNone);
			this.gpDateOptions.Location = new System.Drawing.Point(7, 170);
			this.gpDateOptions.Name = "gpDateOptions";
			this.gpDateOptions.Size = new System.Drawing.Size(270, 521);
			this.gpDateOptions.TabIndex = 2;
			this.gpDateOptions.TabStop = false;
			this.gpDateOptions.Text = "Date Options";
			// 
			// opDateTimeUtc
			// 
			this.opDateTimeUtc.AccessibleDescription = "DateTimeUtc";
			this.opDateTimeUtc.AutoSize = true;
			this.opDateTimeUtc.Location = new System.Drawing.Point(27, 392);
			this.opDateTimeUtc.Name = "opDateTimeUtc";
			this.opDateTimeUtc.Size = new System.Drawing.Size(130, 21);
			this.opDateTimeUtc.TabIndex = 16;
			this.opDateTimeUtc.TabStop = true;
			this.opDateTimeUtc.Text = "Date Time  UTC";
			this.opDateTimeUtc.UseVisualStyleBackColor = true;
			// 
			// opDateWeekMonday
			// 
			this.opDateWeekMonday.AccessibleDescription = "WeekFrom1stMonday";
			this.opDateWeekMonday.AutoSize = true;
			this.opDateWeekMonday.Location = new System.Drawing.Point(27, 252);
			this.opDateWeekMonday.Name = "opDateWeekMonday";
			this.opDateWeekMonday.Size = new System.Drawing.Size(196, 21);
			this.opDateWeekMonday.TabIndex = 15;
			this.opDateWeekMonday.TabStop = true;
			this.opDateWeekMonday.Text = "Week ( from first Monday )";
			this.opDateWeekMonday.UseVisualStyleBackColor = true;
			// 
			// opDateWeekSunday
			// 
			this.opDateWeekSunday.AccessibleDescription = "WeekFrom1stSunday";
			this.opDateWeekSunday.AutoSize = true;
			this.opDateWeekSunday.Location = new System.Drawing.Point(27, 224);
			this.opDateWeekSunday.Name = "opDateWeekSunday";
			this.opDateWeekSunday.Size = new System.Drawing.Size(194, 21);
			this.opDateWeekSunday.TabIndex = 14;
			this.opDateWeekSunday.TabStop = true;
			this.opDateWeekSunday.Text = "Week ( from first Sunday )";
			this.opDateWeekSunday.UseVisualStyleBackColor = true;
			// 
			// opDateTime
			// 
			this.opDateTime.AccessibleDescription = "DateTime";
			this.opDateTime.AutoSize = true;
			this.opDateTime.Location = new System.Drawing.Point(27, 364);
			this.opDateTime.Name = "opDateTime";
			this.opDateTime.Size = new System.Drawing.Size(98, 21);
			this.opDateTime.TabIndex = 13;
			this.opDateTime.TabStop = true;
			this.opDateTime.Text = "Date Time ";
			this.opDateTime.UseVisualStyleBackColor = true;
			this.opDateTime.CheckedChanged += new System.EventHandler(this.opDateTime_CheckedChanged);
			// 
			// opHourPart
			// 
			this.opHourPart.AccessibleDescription = "HourPart";
			this.opHourPart.AutoSize = true;
			this.opHourPart.Location = new System.Drawing.Point(27, 476);
			this.opHourPart.Name = "opHourPart";
			this.opHourPart.Size = new System.Drawing.Size(90, 21);
			this.opHourPart.TabIndex = 12;
			this.opHourPart.TabStop = true;
			this.opHourPart.Text = "Hour Part";
			this.opHourPart.UseVisualStyleBackColor = true;
			// 
			// opTimePart
			// 
			this.opTimePart.AccessibleDescription = "TimePart";
			this.opTimePart.AutoSize = true;
			this.opTimePart.Location = new System.Drawing.Point(27, 448);
			this.opTimePart.Name = "opTimePart";
			this.opTimePart.Size = new System.Drawing.Size(90, 21);
			this.opTimePart.TabIndex = 11;
			this.opTimePart.TabStop = true;
			this.opTimePart.Text = "Time Part";
			this.opTimePart.UseVisualStyleBackColor = true;
			// 
			// opDatePart
			// 
			this.opDatePart.AccessibleDescription = "DatePart";
			this.opDatePart.AutoSize = true;
			this.opDatePart.Location = new System.Drawing.Point(27, 420);
			this.opDatePart.Name = "opDatePart";
			this.opDatePart.Size = new System.Drawing.Size(89, 21);
			this.opDatePart.TabIndex = 10;
			this.opDatePart.TabStop = true;
			this.opDatePart.Text = "Date Part";
			this.opDatePart.UseVisualStyleBackColor = true;
			this.opDatePart.CheckedChanged += new System.EventHandler(this.opDatePart_CheckedChanged);
			// 
			// opDateYearMonth
			// 
			this.opDateYearMonth.AccessibleDescription = "YearMonth";
			this.opDateYearMonth.AutoSize = true;
			this.opDateYearMonth.Location = new System.Drawing.Point(27, 112);
			this.opDateYearMonth.Name = "opDateYearMonth";
			this.opDateYearMonth.Size = new System.Drawing.Size(110, 21);
			this.opDateYearMonth.TabIndex = 9;
			this.opDateYearMonth.TabStop = true;
			this.opDateYearMonth.Text = "Year / Month";
			this.opDateYearMonth.UseVisualStyleBackColor = true;
			// 
			// opDateYearQuarter
			// 
			this.opDateYearQuarter.AccessibleDescription = "YearQuarter";
			this.opDateYearQuarter.AutoSize = true;
			this.opDateYearQuarter.Location = new System.Drawing.Point(27, 84);
			this.opDateYearQuarter.Name = "opDateYearQuarter";
			this.opDateYearQuarter.Size = new System.Drawing.Size(120, 21);
			this.opDateYearQuarter.TabIndex = 8;
			this.opDateYearQuarter.TabStop = true;
			this.opDateYearQuarter.Text = "Year / Quarter";
			this.opDateYearQuarter.UseVisualStyleBackColor = true;
			// 
			// opDateWeekDay
			// 
			this.opDateWeekDay.AccessibleDescription = "Weekday";
			this.opDateWeekDay.AutoSize = true;
			this.opDateWeekDay.Location = new System.Drawing.Point(27, 280);
			this.opDateWeekDay.Name = "opDateWeekDay";
			this.opDateWeekDay.Size = new System.Drawing.Size(88, 21);
			this.opDateWeekDay.TabIndex = 7;
			this.opDateWeekDay.TabStop = true;
			this.opDateWeekDay.Text = "Weekday";
			this.opDateWeekDay.UseVisualStyleBackColor = true;
			// 
			// opDateQuarter
			// 
			this.opDateQuarter.AccessibleDescription = "DateQuarter";
			this.opDateQuarter.AutoSize = true;
			this.opDateQuarter.Location = new System.Drawing.Point(27, 140);
			this.opDateQuarter.Name = "opDateQuarter";
			this.opDateQuarter.Size = new System.Drawing.Size(78, 21);
			this.opDateQuarter.TabIndex = 6;
			this.opDateQuarter.TabStop = true;
			this.opDateQuarter.Text = "Quarter";
			this.opDateQuarter.UseVisualStyleBackColor = true;
			// 
			// opDateDayOfYear
			// 
			this.opDateDayOfYear.AccessibleDescription = "DayOfYear";
			this.opDateDayOfYear.AutoSize = true;
			this.opDateDayOfYear.Location = new System.Drawing.Point(27, 336);
			this.opDateDayOfYear.Name = "opDateDayOfYear";
			this.opDateDayOfYear.Size = new System.Drawing.Size(104, 21);
			this.opDateDayOfYear.TabIndex = 5;
			this.opDateDayOfYear.TabStop = true;
			this.opDateDayOfYear.Text = "Day of Year";
			this.opDateDayOfYear.UseVisualStyleBackColor = true;
			// 
			// opDateDay
			// 
			this.opDateDay.AccessibleDescription = "DayOfMonth";
			this.opDateDay.AutoSize = true;
			this.opDateDay.Location = new System.Drawing.Point(27, 308);
			this.opDateDay.Name = "opDateDay";
			this.opDateDay.Size = new System.Drawing.Size(113, 21);
			this.opDateDay.TabIndex = 4;
			this.opDateDay.TabStop = true;
			this.opDateDay.Text = "Day of Month";
			this.opDateDay.UseVisualStyleBackColor = true;
			// 
			// opDateWeek
			// 
			this.opDateWeek.AccessibleDescription = "WeekFrom1stJan";
			this.opDateWeek.AutoSize = true;
			this.opDateWeek.Location = new System.Drawing.Point(27, 196);
			this.opDateWeek.Name = "opDateWeek";
			this.opDateWeek.Size = new System.Drawing.Size(165, 21);
			this.opDateWeek.TabIndex = 3;
			this.opDateWeek.TabStop = true;
			this.opDateWeek.Text = "Week ( from Jan 1st )";
			this.opDateWeek.UseVisualStyleBackColor = true;
			// 
			// opDateMonth
			// 
			this.opDateMonth.AccessibleDescription = "Month";
			this.opDateMonth.AutoSize = true;
			this.opDateMonth.Location = new System.Drawing.Point(27, 168);
			this.opDateMonth.Name = "opDateMonth";
			this.opDateMonth.Size = new System.Drawing.Size(68, 21);
			this.opDateMonth.TabIndex = 2;
			this.opDateMonth.TabStop = true;
			this.opDateMonth.Text = "Month";
			this.opDateMonth.UseVisualStyleBackColor = true;
			// 
			// opDateYear
			// 
			this.opDateYear.AccessibleDescription = "Year";
			this.opDateYear.AutoSize = true;
			this.opDateYear.Location = new System.Drawing.Point(27, 56);
			this.opDateYear.Name = "opDateYear";
			this.opDateYear.Size = new System.Drawing.Size(59, 21);
			this.opDateYear.TabIndex = 1;
			this.opDateYear.TabStop = true;
			this.opDateYear.Text = "Year";
			this.opDateYear.UseVisualStyleBackColor = true;
			// 
			// opDateNone
			// 
			this.opDateNone.AccessibleDescription = "Default";
			this.opDateNone.AutoSize = true;
			this.opDateNone.Location = new System.Drawing.Point(27, 28);
			this.opDateNone.Name = "opDateNone";
			this.opDateNone.Size = new System.Drawing.Size(74, 21);
			this.opDateNone.TabIndex = 0;
			this.opDateNone.TabStop = true;
			this.opDateNone.Text = "Default";
			this.opDateNone.UseVisualStyleBackColor = true;
			// 
			// gpNumberOptions
			// 
			this.gpNumberOptions.AccessibleDescription = "NumberOptions";
			this.gpNumberOptions.Controls.Add(this.gpScalingFactor);
			this.gpNumberOptions.Controls.Add(this.opScaleScale);
			this.gpNumberOptions.Controls.Add(this.opScaleReverseSign);
			this.gpNumberOptions.Controls.Add(this.opScaleAbsolute);
			this.gpNumberOptions.Controls.Add(this.opScaleNone);
			this.gpNumberOptions.Location = new System.Drawing.Point(20, 12);
			this.gpNumberOptions.Name = "gpNumberOptions";
			this.gpNumberOptions.Size = new System.Drawing.Size(270, 237);
			this.gpNumberOptions.TabIndex = 1;
			this.gpNumberOptions.TabStop = false;
			this.gpNumberOptions.Text = "Number Options";
			// 
			// gpScalingFactor
			// 
			this.gpScalingFactor.AccessibleDescription = "NumberScalingFactor|NumberScalingFactorHint";
			this.gpScalingFactor.Controls.Add(this.txNumberScalingFactor);
			this.gpScalingFactor.Location = new System.Drawing.Point(27, 147);
			this.gpScalingFactor.Name = "gpScalingFactor";
			this.gpScalingFactor.Size = new System.Drawing.Size(235, 65);
			this.gpScalingFactor.TabIndex = 5;
			this.gpScalingFactor.TabStop = false;
			this.gpScalingFactor.Text = "Scaling Factor  ( n * scale )";
			this.toolTip1.SetToolTip(this.gpScalingFactor, "The Scaling Factor can be used to both increase or decrease the value of numbers." +
					"\r\nUse 0.xxx to decrease the numbers and 1 or greater to increase them");
			// 
			// txNumberScalingFactor
			// 
			this.txNumberScalingFactor.Location = new System.Drawing.Point(35, 25);
			this.txNumberScalingFactor.MaxLength = 20;
			this.txNumberScalingFactor.Name = "txNumberScalingFactor";
			this.txNumberScalingFactor.Size = new System.Drawing.Size(134, 22);
			this.txNumberScalingFactor.TabIndex = 0;
			this.toolTip1.SetToolTip(this.txNumberScalingFactor, "Scaling is useful for scaling large numbers to show smaller units such as million" +
					"s.  If you wish to divide instead of multiply for example divide by 2, use 0.5 i" +
					"nstead");
			// 
			// opScaleScale
			// 
			this.opScaleScale.AccessibleDescription = "NumberScale";
			this.opScaleScale.AutoSize = true;
			this.opScaleScale.Location = new System.Drawing.Point(18, 112);
			this.opScaleScale.Name = "opScaleScale";
			this.opScaleScale.Size = new System.Drawing.Size(64, 21);
			this.opScaleScale.TabIndex = 4;
			this.opScaleScale.TabStop = true;
			this.opScaleScale.Text = "Scale";
			this.opScaleScale.UseVisualStyleBackColor = true;
			this.opScaleScale.CheckedChanged += new System.EventHandler(this.opScaleScale_CheckedChanged);
			// 
			// opScaleReverseSign
			// 
			this.opScaleReverseSign.AccessibleDescription = "NumberReverseSign";
			this.opScaleReverseSign.AutoSize = true;
			this.opScaleReverseSign.Location = new System.Drawing.Point(18, 83);
			this.opScaleReverseSign.Name = "opScaleReverseSign";
			this.opScaleReverseSign.Size = new System.Drawing.Size(114, 21);
			this.opScaleReverseSign.TabIndex = 3;
			this.opScaleReverseSign.TabStop = true;
			this.opScaleReverseSign.Text = "Reverse Sign";
			this.opScaleReverseSign.UseVisualStyleBackColor = true;
			// 
			// opScaleAbsolute
			// 
			this.opScaleAbsolute.AccessibleDescription = "NumberAbsolute";
			this.opScaleAbsolute.AutoSize = true;
			this.opScaleAbsolute.Location = new System.Drawing.Point(18, 55);
			this.opScaleAbsolute.Name = "opScaleAbsolute";
			this.opScaleAbsolute.Size = new System.Drawing.Size(84, 21);
			this.opScaleAbsolute.TabIndex = 2;
			this.opScaleAbsolute.TabStop = true;
			this.opScaleAbsolute.Text = "Absolute";
			this.opScaleAbsolute.UseVisualStyleBackColor = true;
			// 
			// opScaleNone
			// 
			this.opScaleNone.AccessibleDescription = "FunctionNone";
			this.opScaleNone.AutoSize = true;
			this.opScaleNone.Location = new System.Drawing.Point(18, 27);
			this.opScaleNone.Name = "opScaleNone";
			this.opScaleNone.Size = new System.Drawing.Size(63, 21);
			this.opScaleNone.TabIndex = 1;
			this.opScaleNone.TabStop = true;
			this.opScaleNone.Text = "None";
			this.opScaleNone.UseVisualStyleBackColor = true;
			// 
			// gpAggregations
			// 
			this.gpAggregations.AccessibleDescription = "DataAggregations";
			this.gpAggregations.Controls.Add(this.opAggregationDistinctSum);
			this.gpAggregations.Controls.Add(this.opAggregationDistinctAverage);
			this.gpAggregations.Controls.Add(this.opAggregationDistinctCount);
			this.gpAggregations.Controls.Add(this.opAggregationMax);
			this.gpAggregations.Controls.Add(this.opAggregationMin);
			this.gpAggregations.Controls.Add(this.opAggregationAverage);
			this.gpAggregations.Controls.Add(this.opAggregationCount);
			this.gpAggregations.Controls.Add(this.opAggregationSum);
			this.gpAggregations.Controls.Add(this.opAggregationNone);
			this.gpAggregations.Location = new System.Drawing.Point(307, 12);
			this.gpAggregations.Name = "gpAggregations";
			this.gpAggregations.Size = new System.Drawing.Size(227, 297);
			this.gpAggregations.TabIndex = 0;
			this.gpAggregations.TabStop = false;
			this.gpAggregations.Text = "Aggregations";
			// 
			// opAggregationDistinctSum
			// 
			this.opAggregationDistinctSum.AccessibleDescription = "DataDistinctSum";
			this.opAggregationDistinctSum.AutoSize = true;
			this.opAggregationDistinctSum.Location = new System.Drawing.Point(17, 207);
			this.opAggregationDistinctSum.Name = "opAggregationDistinctSum";
			this.opAggregationDistinctSum.Size = new System.Drawing.Size(107, 21);
			this.opAggregationDistinctSum.TabIndex = 8;
			this.opAggregationDistinctSum.TabStop = true;
			this.opAggregationDistinctSum.Text = "Distinct Sum";
			this.opAggregationDistinctSum.UseVisualStyleBackColor = true;
			this.opAggregationDistinctSum.CheckedChanged += new System.EventHandler(this.opAggregationDistinctSum_CheckedChanged);
			// 
			// opAggregationDistinctAverage
			// 
			this.opAggregationDistinctAverage.AccessibleDescription = "DataDistinctAverage";
			this.opAggregationDistinctAverage.AutoSize = true;
			this.opAggregationDistinctAverage.Location = new System.Drawing.Point(17, 262);
			this.opAggregationDistinctAverage.Name = "opAggregationDistinctAverage";
			this.opAggregationDistinctAverage.Size = new System.Drawing.Size(132, 21);
			this.opAggregationDistinctAverage.TabIndex = 7;
			this.opAggregationDistinctAverage.TabStop = true;
			this.opAggregationDistinctAverage.Text = "Distinct Average";
			this.opAggregationDistinctAverage.UseVisualStyleBackColor = true;
			this.opAggregationDistinctAverage.CheckedChanged += new System.EventHandler(this.opAggregationDistinctAverage_CheckedChanged);
			// 
			// opAggregationDistinctCount
			// 
			this.opAggregationDistinctCount.AccessibleDescription = "DataDistinctCount";
			this.opAggregationDistinctCount.AutoSize = true;
			this.opAggregationDistinctCount.Location = new System.Drawing.Point(17, 235);
			this.opAggregationDistinctCount.Name = "opAggregationDistinctCount";
			this.opAggregationDistinctCount.Size = new System.Drawing.Size(116, 21);
			this.opAggregationDistinctCount.TabIndex = 6;
			this.opAggregationDistinctCount.TabStop = true;
			this.opAggregationDistinctCount.Text = "Distinct Count";
			this.opAggregationDistinctCount.UseVisualStyleBackColor = true;
			this.opAggregationDistinctCount.CheckedChanged += new System.EventHandler(this.opAggregationDistinctCount_CheckedChanged);
			// 
			// opAggregationMax
			// 
			this.opAggregationMax.AccessibleDescription = "DataMaximum";
			this.opAggregationMax.AutoSize = true;
			this.opAggregationMax.Location = new System.Drawing.Point(17, 177);
			this.opAggregationMax.Name = "opAggregationMax";
			this.opAggregationMax.Size = new System.Drawing.Size(87, 21);
			this.opAggregationMax.TabIndex = 5;
			this.opAggregationMax.TabStop = true;
			this.opAggregationMax.Text = "Maximum";
			this.opAggregationMax.UseVisualStyleBackColor = true;
			this.opAggregationMax.CheckedChanged += new System.EventHandler(this.opAggregationMax_CheckedChanged);
			// 
			// opAggregationMin
			// 
			this.opAggregationMin.AccessibleDescription = "DataMinimum";
			this.opAggregationMin.AutoSize = true;
			this.opAggregationMin.Location = new System.Drawing.Point(17, 148);
			this.opAggregationMin.Name = "opAggregationMin";
			this.opAggregationMin.Size = new System.Drawing.Size(84, 21);
			this.opAggregationMin.TabIndex = 4;
			this.opAggregationMin.TabStop = true;
			this.opAggregationMin.Text = "Minimum";
			this.opAggregationMin.UseVisualStyleBackColor = true;
			this.opAggregationMin.CheckedChanged += new System.EventHandler(this.opAggregationMin_CheckedChanged);
			// 
			// opAggregationAverage
			// 
			this.opAggregationAverage.AccessibleDescription = "DataAverage";
			this.opAggregationAverage.AutoSize = true;
			this.opAggregationAverage.Location = new System.Drawing.Point(17, 120);
			this.opAggregationAverage.Name = "opAggregationAverage";
			this.opAggregationAverage.Size = new System.Drawing.Size(82, 21);
			this.opAggregationAverage.TabIndex = 3;
			this.opAggregationAverage.TabStop = true;
			this.opAggregationAverage.Text = "Average";
			this.opAggregationAverage.UseVisualStyleBackColor = true;
			this.opAggregationAverage.CheckedChanged += new System.EventHandler(this.opAggregationAverage_CheckedChanged);
			// 
			// opAggregationCount
			// 
			this.opAggregationCount.AccessibleDescription = "DataCount";
			this.opAggregationCount.AutoSize = true;
			this.opAggregationCount.Location = new System.Drawing.Point(17, 92);
			this.opAggregationCount.Name = "opAggregationCount";
			this.opAggregationCount.Size = new System.Drawing.Size(66, 21);
			this.opAggregationCount.TabIndex = 2;
			this.opAggregationCount.TabStop = true;
			this.opAggregationCount.Text = "Count";
			this.opAggregationCount.UseVisualStyleBackColor = true;
			this.opAggregationCount.CheckedChanged += new System.EventHandler(this.opAggregationCount_CheckedChanged);
			// 
			// opAggregationSum
			// 
			this.opAggregationSum.AccessibleDescription = "DataSum";
			this.opAggregationSum.AutoSize = true;
			this.opAggregationSum.Location = new System.Drawing.Point(17, 62);
			this.opAggregationSum.Name = "opAggregationSum";
			this.opAggregationSum.Size = new System.Drawing.Size(57, 21);
			this.opAggregationSum.TabIndex = 1;
			this.opAggregationSum.TabStop = true;
			this.opAggregationSum.Text = "Sum";
			this.opAggregationSum.UseVisualStyleBackColor = true;
			this.opAggregationSum.CheckedChanged += new System.EventHandler(this.opAggregationSum_CheckedChanged);
			// 
			// opAggregationNone
			// 
			this.opAggregationNone.AccessibleDescription = "FunctionNone";
			this.opAggregationNone.AutoSize = true;
			this.opAggregationNone.Location = new System.Drawing.Point(17, 33);
			this.opAggregationNone.Name = "opAggregationNone";
			this.opAggregationNone.Size = new System.Drawing.Size(63, 21);
			this.opAggregationNone.TabIndex = 0;
			this.opAggregationNone.TabStop = true;
			this.opAggregationNone.Text = "None";
			this.opAggregationNone.UseVisualStyleBackColor = true;
			this.opAggregationNone.CheckedChanged += new System.EventHandler(this.opAggregationNone_CheckedChanged);
			// 
			// gpLookupColumns
			// 
			this.gpLookupColumns.AccessibleDescription = "LookupColumns";
			this.gpLookupColumns.Controls.Add(this.opLookupDescription);
			this.gpLookupColumns.Controls.Add(this.opLookupCode);
			this.gpLookupColumns.Location = new System.Drawing.Point(307, 553);
			this.gpLookupColumns.Name = "gpLookupColumns";
			this.gpLookupColumns.Size = new System.Drawing.Size(270, 115);
			this.gpLookupColumns.TabIndex = 6;
			this.gpLookupColumns.TabStop = false;
			this.gpLookupColumns.Text = "Lookup Columns";
			// 
			// opLookupDescription
			// 
			this.opLookupDescription.AccessibleDescription = "Description";
			this.opLookupDescription.AutoSize = true;
			this.opLookupDescription.Location = new System.Drawing.Point(27, 65);
			this.opLookupDescription.Name = "opLookupDescription";
			this.opLookupDescription.Size = new System.Drawing.Size(100, 21);
			this.opLookupDescription.TabIndex = 2;
			this.opLookupDescription.TabStop = true;
			this.opLookupDescription.Text = "Description";
			this.opLookupDescription.UseVisualStyleBackColor = true;
			// 
			// opLookupCode
			// 
			this.opLookupCode.AccessibleDescription = "Code";
			this.opLookupCode.AutoSize = true;
			this.opLookupCode.Location = new System.Drawing.Point(27, 37);
			this.opLookupCode.Name = "opLookupCode";
			this.opLookupCode.Size = new System.Drawing.Size(62, 21);
			this.opLookupCode.TabIndex = 1;
			this.opLookupCode.TabStop = true;
			this.opLookupCode.Text = "Code";
			this.opLookupCode.UseVisualStyleBackColor = true;
			// 
			// grOutputFilters
			// 
			this.grOutputFilters.AccessibleDescription = "QueryBuilderOutputApplyFilters";
			this.grOutputFilters.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.grOutputFilters.Controls.Add(this.btFiltedOutputsClearDynamicDriver);
			this.grOutputFilters.Controls.Add(this.btFiltedOutputsSetDynamicDriver);
			this.grOutputFilters.Controls.Add(this.lvOutputFilters);
			this.grOutputFilters.Location = new System.Drawing.Point(547, 12);
			this.grOutputFilters.Name = "grOutputFilters";
			this.grOutputFilters.Size = new System.Drawing.Size(418, 667);
			this.grOutputFilters.TabIndex = 5;
			this.grOutputFilters.TabStop = false;
			this.grOutputFilters.Text = "Apply Filters to this Output";
			// 
			// btFiltedOutputsClearDynamicDriver
			// 
			this.btFiltedOutputsClearDynamicDriver.AccessibleDescription = "OutputDynamicClear";
			this.btFiltedOutputsClearDynamicDriver.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.btFiltedOutputsClearDynamicDriver.ImageList = this.imageListMain;
			this.btFiltedOutputsClearDynamicDriver.Location = new System.Drawing.Point(7, 631);
			this.btFiltedOutputsClearDynamicDriver.Name = "btFiltedOutputsClearDynamicDriver";
			this.btFiltedOutputsClearDynamicDriver.Size = new System.Drawing.Size(403, 28);
			this.btFiltedOutputsClearDynamicDriver.TabIndex = 2;
			this.btFiltedOutputsClearDynamicDriver.Text = "Clear Dynamic Output";
			this.btFiltedOutputsClearDynamicDriver.UseVisualStyleBackColor = true;
			this.btFiltedOutputsClearDynamicDriver.Click += new System.EventHandler(this.btFiltedOutputsClearDynamicDriver_Click);
			// 
			// imageListMain
			// 
			this.imageListMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageListMain.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListMain.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// btFiltedOutputsSetDynamicDriver
			// 
			this.btFiltedOutputsSetDynamicDriver.AccessibleDescription = "OutputDynamicSet|OutputDynamicSetHint";
			this.btFiltedOutputsSetDynamicDriver.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.btFiltedOutputsSetDynamicDriver.ImageList = this.imageListMain;
			this.btFiltedOutputsSetDynamicDriver.Location = new System.Drawing.Point(7, 596);
			this.btFiltedOutputsSetDynamicDriver.Name = "btFiltedOutputsSetDynamicDriver";
			this.btFiltedOutputsSetDynamicDriver.Size = new System.Drawing.Size(403, 28);
			this.btFiltedOutputsSetDynamicDriver.TabIndex = 1;
			this.btFiltedOutputsSetDynamicDriver.Text = "Set as Dynamic Output";
			this.toolTip1.SetToolTip(this.btFiltedOutputsSetDynamicDriver, "Dynamic Outputs will create Reporting Columns for every unique Filter Value that" +
					" is bound to the output. ");
			this.btFiltedOutputsSetDynamicDriver.UseVisualStyleBackColor = true;
			this.btFiltedOutputsSetDynamicDriver.Click += new System.EventHandler(this.btFiltedOutputsSetDynamicDriver_Click);
			// 
			// lvOutputFilters
			// 
			this.lvOutputFilters.AccessibleDescription = "";
			this.lvOutputFilters.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lvOutputFilters.CheckBoxes = true;
			this.lvOutputFilters.Location = new System.Drawing.Point(7, 23);
			this.lvOutputFilters.Name = "lvOutputFilters";
			this.lvOutputFilters.Size = new System.Drawing.Size(402, 564);
			this.lvOutputFilters.TabIndex = 0;
			this.toolTip1.SetToolTip(this.lvOutputFilters, resources.GetString("lvOutputFilters.ToolTip"));
			this.lvOutputFilters.UseCompatibleStateImageBehavior = false;
			this.lvOutputFilters.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lvOutputFilters_ItemCheck);
			// 
			// tabGeneral
			// 
			this.tabGeneral.AccessibleDescription = "GeneralInformation";
			this.tabGeneral.Controls.Add(this.gpVisibility);
			this.tabGeneral.Controls.Add(this.btCaptionExpressionLookup);
			this.tabGeneral.Controls.Add(this.btHeaderExpressionLookup);
			this.tabGeneral.Controls.Add(this.lbCaptionOrginal);
			this.tabGeneral.Controls.Add(this.lbHeaderOrginal);
			this.tabGeneral.Controls.Add(this.btSubQueryEdit);
			this.tabGeneral.Controls.Add(this.txName);
			this.tabGeneral.Controls.Add(this.lbName);
			this.tabGeneral.Controls.Add(this.ckAllowNullValues);
			this.tabGeneral.Controls.Add(this.cbShowTotal);
			this.tabGeneral.Controls.Add(this.lbShowTotal);
			this.tabGeneral.Controls.Add(this.txCaption);
			this.tabGeneral.Controls.Add(this.ckCustomiseCaption);
			this.tabGeneral.Controls.Add(this.ckCustomiseHeader);
			this.tabGeneral.Controls.Add(this.txHeader);
			this.tabGeneral.Location = new System.Drawing.Point(4, 25);
			this.tabGeneral.Name = "tabGeneral";
			this.tabGeneral.Padding = new System.Windows.Forms.Padding(3);
			this.tabGeneral.Size = new System.Drawing.Size(977, 702);
			this.tabGeneral.TabIndex = 0;
			this.tabGeneral.Text = "General";
			this.tabGeneral.UseVisualStyleBackColor = true;
			// 
			// gpVisibility
			// 
			this.gpVisibility.AccessibleDescription = "Visibility";
			this.gpVisibility.Controls.Add(this.opVisible);
			this.gpVisibility.Controls.Add(this.opVisibleObscured);
			this.gpVisibility.Controls.Add(this.opVisibleHidden);
			this.gpVisibility.Location = new System.Drawing.Point(25, 222);
			this.gpVisibility.Name = "gpVisibility";
			this.gpVisibility.Size = new System.Drawing.Size(277, 122);
			this.gpVisibility.TabIndex = 36;
			this.gpVisibility.TabStop = false;
			this.gpVisibility.Text = "Visibility";
			// 
			// opVisible
			// 
			this.opVisible.AccessibleDescription = "Visible";
			this.opVisible.AutoSize = true;
			this.opVisible.Location = new System.Drawing.Point(25, 30);
			this.opVisible.Name = "opVisible";
			this.opVisible.Size = new System.Drawing.Size(70, 21);
			this.opVisible.TabIndex = 2;
			this.opVisible.TabStop = true;
			this.opVisible.Text = "Visible";
			this.opVisible.UseVisualStyleBackColor = true;
			// 
			// opVisibleObscured
			// 
			this.opVisibleObscured.AccessibleDescription = "OutputObscured|OutputObscuredHint";
			this.opVisibleObscured.AutoSize = true;
			this.opVisibleObscured.Location = new System.Drawing.Point(25, 92);
			this.opVisibleObscured.Name = "opVisibleObscured";
			this.opVisibleObscured.Size = new System.Drawing.Size(91, 21);
			this.opVisibleObscured.TabIndex = 1;
			this.opVisibleObscured.TabStop = true;
			this.opVisibleObscured.Text = "Obscured";
			this.opVisibleObscured.UseVisualStyleBackColor = true;
			// 
			// opVisibleHidden
			// 
			this.opVisibleHidden.AccessibleDescription = "ItemHidden|OutputHiddenHint";
			this.opVisibleHidden.AutoSize = true;
			this.opVisibleHidden.Location = new System.Drawing.Point(25, 62);
			this.opVisibleHidden.Name = "opVisibleHidden";
			this.opVisibleHidden.Size = new System.Drawing.Size(74, 21);
			this.opVisibleHidden.TabIndex = 0;
			this.opVisibleHidden.TabStop = true;
			this.opVisibleHidden.Text = "Hidden";
			this.opVisibleHidden.UseVisualStyleBackColor = true;
			// 
			// btCaptionExpressionLookup
			// 
			this.btCaptionExpressionLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btCaptionExpressionLookup.Location = new System.Drawing.Point(855, 113);
			this.btCaptionExpressionLookup.Name = "btCaptionExpressionLookup";
			this.btCaptionExpressionLookup.Size = new System.Drawing.Size(32, 28);
			this.btCaptionExpressionLookup.TabIndex = 35;
			this.btCaptionExpressionLookup.Text = "...";
			this.btCaptionExpressionLookup.UseVisualStyleBackColor = true;
			this.btCaptionExpressionLookup.Click += new System.EventHandler(this.btCaptionExpressionLookup_Click);
			// 
			// btHeaderExpressionLookup
			// 
			this.btHeaderExpressionLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btHeaderExpressionLookup.Location = new System.Drawing.Point(852, 512);
			this.btHeaderExpressionLookup.Name = "btHeaderExpressionLookup";
			this.btHeaderExpressionLookup.Size = new System.Drawing.Size(32, 28);
			this.btHeaderExpressionLookup.TabIndex = 34;
			this.btHeaderExpressionLookup.Text = "...";
			this.btHeaderExpressionLookup.UseVisualStyleBackColor = true;
			this.btHeaderExpressionLookup.Visible = false;
			this.btHeaderExpressionLookup.Click += new System.EventHandler(this.btHeaderExpressionLookup_Click);
			// 
			// lbCaptionOrginal
			// 
			this.lbCaptionOrginal.AutoSize = true;
			this.lbCaptionOrginal.Location = new System.Drawing.Point(235, 90);
			this.lbCaptionOrginal.Name = "lbCaptionOrginal";
			this.lbCaptionOrginal.Size = new System.Drawing.Size(20, 17);
			this.lbCaptionOrginal.TabIndex = 33;
			this.lbCaptionOrginal.Text = "...";
			// 
			// lbHeaderOrginal
			// 
			this.lbHeaderOrginal.AutoSize = true;
			this.lbHeaderOrginal.Location = new System.Drawing.Point(197, 483);
			this.lbHeaderOrginal.Name = "lbHeaderOrginal";
			this.lbHeaderOrginal.Size = new System.Drawing.Size(20, 17);
			this.lbHeaderOrginal.TabIndex = 32;
			this.lbHeaderOrginal.Text = "...";
			this.lbHeaderOrginal.Visible = false;
			// 
			// btSubQueryEdit
			// 
			this.btSubQueryEdit.AccessibleDescription = "QuerySubEdit|QuerySubQueryOutputEditHint";
			this.btSubQueryEdit.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btSubQueryEdit.ImageList = this.imageListMain;
			this.btSubQueryEdit.Location = new System.Drawing.Point(252, 37);
			this.btSubQueryEdit.Name = "btSubQueryEdit";
			this.btSubQueryEdit.Size = new System.Drawing.Size(180, 30);
			this.btSubQueryEdit.TabIndex = 31;
			this.btSubQueryEdit.Text = "Edit Sub Query";
			this.toolTip1.SetToolTip(this.btSubQueryEdit, resources.GetString("btSubQueryEdit.ToolTip"));
			this.btSubQueryEdit.UseVisualStyleBackColor = true;
			this.btSubQueryEdit.Visible = false;
			this.btSubQueryEdit.Click += new System.EventHandler(this.btSubQueryEdit_Click);
			// 
			// txName
			// 
			this.txName.AccessibleDescription = "|OutputNameHint";
			this.txName.Location = new System.Drawing.Point(25, 38);
			this.txName.Name = "txName";
			this.txName.Size = new System.Drawing.Size(202, 22);
			this.txName.TabIndex = 30;
			this.toolTip1.SetToolTip(this.txName, "This Name is used in Expressions and Sub Queries when referencing the value");
			// 
			// lbName
			// 
			this.lbName.AccessibleDescription = "OutputName";
			this.lbName.AutoSize = true;
			this.lbName.Location = new System.Drawing.Point(25, 18);
			this.lbName.Name = "lbName";
			this.lbName.Size = new System.Drawing.Size(92, 17);
			this.lbName.TabIndex = 29;
			this.lbName.Text = "Output Name";
			// 
			// ckAllowNullValues
			// 
			this.ckAllowNullValues.AccessibleDescription = "DataNullValuesShow|DataNullValuesShowHint";
			this.ckAllowNullValues.AutoSize = true;
			this.ckAllowNullValues.Location = new System.Drawing.Point(25, 367);
			this.ckAllowNullValues.Name = "ckAllowNullValues";
			this.ckAllowNullValues.Size = new System.Drawing.Size(139, 21);
			this.ckAllowNullValues.TabIndex = 9;
			this.ckAllowNullValues.Text = "Show Null Values";
			this.toolTip1.SetToolTip(this.ckAllowNullValues, "Depending on the data type values are shown as blank, 1900-01-01 for dates, or 0" +
					" for numbers.\r\nTo override this logic and show the Nulls as <Null> select this o" +
					"ption");
			this.ckAllowNullValues.UseVisualStyleBackColor = true;
			// 
			// cbShowTotal
			// 
			this.cbShowTotal.AccessibleDescription = "|TableTotalRowHint";
			this.cbShowTotal.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbShowTotal.FormattingEnabled = true;
			this.cbShowTotal.Location = new System.Drawing.Point(25, 423);
			this.cbShowTotal.Name = "cbShowTotal";
			this.cbShowTotal.Size = new System.Drawing.Size(202, 24);
			this.cbShowTotal.TabIndex = 8;
			this.toolTip1.SetToolTip(this.cbShowTotal, resources.GetString("cbShowTotal.ToolTip"));
			// 
			// lbShowTotal
			// 
			this.lbShowTotal.AccessibleDescription = "TableTotalRow";
			this.lbShowTotal.AutoSize = true;
			this.lbShowTotal.Location = new System.Drawing.Point(25, 403);
			this.lbShowTotal.Name = "lbShowTotal";
			this.lbShowTotal.Size = new System.Drawing.Size(71, 17);
			this.lbShowTotal.TabIndex = 7;
			this.lbShowTotal.Text = "Total Row";
			// 
			// txCaption
			// 
			this.txCaption.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txCaption.Location = new System.Drawing.Point(28, 113);
			this.txCaption.Multiline = true;
			this.txCaption.Name = "txCaption";
			this.txCaption.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txCaption.Size = new System.Drawing.Size(817, 99);
			this.txCaption.TabIndex = 5;
			// 
			// ckCustomiseCaption
			// 
			this.ckCustomiseCaption.AccessibleDescription = "DescriptionCustomize";
			this.ckCustomiseCaption.AutoSize = true;
			this.ckCustomiseCaption.Location = new System.Drawing.Point(27, 85);
			this.ckCustomiseCaption.Name = "ckCustomiseCaption";
			this.ckCustomiseCaption.Size = new System.Drawing.Size(170, 21);
			this.ckCustomiseCaption.TabIndex = 4;
			this.ckCustomiseCaption.Text = "Customize Description";
			this.ckCustomiseCaption.UseVisualStyleBackColor = true;
			this.ckCustomiseCaption.CheckedChanged += new System.EventHandler(this.ckCustomiseCaption_CheckedChanged);
			// 
			// ckCustomiseHeader
			// 
			this.ckCustomiseHeader.AutoSize = true;
			this.ckCustomiseHeader.Location = new System.Drawing.Point(25, 482);
			this.ckCustomiseHeader.Name = "ckCustomiseHeader";
			this.ckCustomiseHeader.Size = new System.Drawing.Size(146, 21);
			this.ckCustomiseHeader.TabIndex = 3;
			this.ckCustomiseHeader.Text = "Customize Header";
			this.ckCustomiseHeader.UseVisualStyleBackColor = true;
			this.ckCustomiseHeader.Visible = false;
			this.ckCustomiseHeader.CheckedChanged += new System.EventHandler(this.ckCustomiseHeader_CheckedChanged);
			// 
			// txHeader
			// 
			this.txHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txHeader.Location = new System.Drawing.Point(25, 512);
			this.txHeader.Name = "txHeader";
			this.txHeader.Size = new System.Drawing.Size(817, 26);
			this.txHeader.TabIndex = 2;
			this.txHeader.Visible = false;
			// 
			// tabEvalExpression
			// 
			this.tabEvalExpression.AccessibleDescription = "QueryExpression";
			this.tabEvalExpression.Controls.Add(this.splitContainerExpression);
			this.tabEvalExpression.Location = new System.Drawing.Point(4, 25);
			this.tabEvalExpression.Name = "tabEvalExpression";
			this.tabEvalExpression.Padding = new System.Windows.Forms.Padding(3);
			this.tabEvalExpression.Size = new System.Drawing.Size(977, 702);
			this.tabEvalExpression.TabIndex = 3;
			this.tabEvalExpression.Text = "Expression";
			this.tabEvalExpression.UseVisualStyleBackColor = true;
			// 
			// splitContainerExpression
			// 
			this.splitContainerExpression.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.splitContainerExpression.Location = new System.Drawing.Point(7, 7);
			this.splitContainerExpression.Margin = new System.Windows.Forms.Padding(2);
			this.splitContainerExpression.Name = "splitContainerExpression";
			this.splitContainerExpression.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainerExpression.Panel1
			// 
			this.splitContainerExpression.Panel1.BackColor = System.Drawing.Color.Transparent;
			this.splitContainerExpression.Panel1.Controls.Add(this.txExpressionBuffer);
			this.splitContainerExpression.Panel1.Controls.Add(this.cbExpressionDataType);
			this.splitContainerExpression.Panel1.Controls.Add(this.lbExpressionDataType);
			this.splitContainerExpression.Panel1.Controls.Add(this.LbExpressionFormula);
			this.splitContainerExpression.Panel1.Controls.Add(this.LbExpressionUniqueCode);
			this.splitContainerExpression.Panel1.Controls.Add(this.txExpressionCode);
			// 
			// splitContainerExpression.Panel2
			// 
			this.splitContainerExpression.Panel2.BackColor = System.Drawing.Color.Transparent;
			this.splitContainerExpression.Panel2.Controls.Add(this.btSystemProperties);
			this.splitContainerExpression.Panel2.Controls.Add(this.tvFind);
			this.splitContainerExpression.Panel2.Controls.Add(this.btFindClose);
			this.splitContainerExpression.Panel2.Controls.Add(this.LbFind);
			this.splitContainerExpression.Panel2.Controls.Add(this.txFind);
			this.splitContainerExpression.Panel2.Controls.Add(this.tvExpressionList);
			this.splitContainerExpression.Panel2.Controls.Add(this.LbExpressionObjects);
			this.splitContainerExpression.Panel2.SizeChanged += new System.EventHandler(this.splitContainerExpression_Panel2_SizeChanged);
			this.splitContainerExpression.Size = new System.Drawing.Size(960, 684);
			this.splitContainerExpression.SplitterDistance = 387;
			this.splitContainerExpression.SplitterWidth = 5;
			this.splitContainerExpression.TabIndex = 10;
			// 
			// cbExpressionDataType
			// 
			this.cbExpressionDataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbExpressionDataType.FormattingEnabled = true;
			this.cbExpressionDataType.Location = new System.Drawing.Point(302, 27);
			this.cbExpressionDataType.Name = "cbExpressionDataType";
			this.cbExpressionDataType.Size = new System.Drawing.Size(267, 24);
			this.cbExpressionDataType.TabIndex = 8;
			// 
			// lbExpressionDataType
			// 
			this.lbExpressionDataType.AccessibleDescription = "DataType";
			this.lbExpressionDataType.AutoSize = true;
			this.lbExpressionDataType.Location = new System.Drawing.Point(298, 5);
			this.lbExpressionDataType.Name = "lbExpressionDataType";
			this.lbExpressionDataType.Size = new System.Drawing.Size(74, 17);
			this.lbExpressionDataType.TabIndex = 9;
			this.lbExpressionDataType.Text = "Data Type";
			// 
			// LbExpressionFormula
			// 
			this.LbExpressionFormula.AccessibleDescription = "QueryExpressionFormula";
			this.LbExpressionFormula.AutoSize = true;
			this.LbExpressionFormula.Location = new System.Drawing.Point(2, 63);
			this.LbExpressionFormula.Name = "LbExpressionFormula";
			this.LbExpressionFormula.Size = new System.Drawing.Size(132, 17);
			this.LbExpressionFormula.TabIndex = 1;
			this.LbExpressionFormula.Text = "Expression Formula";
			// 
			// LbExpressionUniqueCode
			// 
			this.LbExpressionUniqueCode.AccessibleDescription = "UniqueCode";
			this.LbExpressionUniqueCode.AutoSize = true;
			this.LbExpressionUniqueCode.Location = new System.Drawing.Point(2, 7);
			this.LbExpressionUniqueCode.Name = "LbExpressionUniqueCode";
			this.LbExpressionUniqueCode.Size = new System.Drawing.Size(90, 17);
			this.LbExpressionUniqueCode.TabIndex = 2;
			this.LbExpressionUniqueCode.Text = "Unique Code";
			// 
			// txExpressionCode
			// 
			this.txExpressionCode.Location = new System.Drawing.Point(10, 30);
			this.txExpressionCode.Name = "txExpressionCode";
			this.txExpressionCode.Size = new System.Drawing.Size(236, 22);
			this.txExpressionCode.TabIndex = 3;
			this.toolTip1.SetToolTip(this.txExpressionCode, "This unique code helps to distinguish the Expression from others");
			// 
			// btSystemProperties
			// 
			this.btSystemProperties.AccessibleDescription = "SystemProperties";
			this.btSystemProperties.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btSystemProperties.Location = new System.Drawing.Point(801, 224);
			this.btSystemProperties.Name = "btSystemProperties";
			this.btSystemProperties.Size = new System.Drawing.Size(157, 28);
			this.btSystemProperties.TabIndex = 12;
			this.btSystemProperties.Text = "System Properties";
			this.btSystemProperties.UseVisualStyleBackColor = true;
			this.btSystemProperties.Click += new System.EventHandler(this.btSystemProperties_Click);
			// 
			// tvFind
			// 
			this.tvFind.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tvFind.Location = new System.Drawing.Point(377, 50);
			this.tvFind.Name = "tvFind";
			this.tvFind.Size = new System.Drawing.Size(538, 149);
			this.tvFind.TabIndex = 11;
			this.tvFind.Visible = false;
			this.tvFind.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvFind_AfterSelect);
			this.tvFind.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvFind_NodeMouseDoubleClick);
			// 
			// btFindClose
			// 
			this.btFindClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btFindClose.Location = new System.Drawing.Point(206, 226);
			this.btFindClose.Name = "btFindClose";
			this.btFindClose.Size = new System.Drawing.Size(37, 25);
			this.btFindClose.TabIndex = 9;
			this.btFindClose.Text = "&X";
			this.btFindClose.UseVisualStyleBackColor = true;
			this.btFindClose.Click += new System.EventHandler(this.btFindClose_Click);
			// 
			// LbFind
			// 
			this.LbFind.AccessibleDescription = "Find";
			this.LbFind.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.LbFind.AutoSize = true;
			this.LbFind.Location = new System.Drawing.Point(13, 233);
			this.LbFind.Name = "LbFind";
			this.LbFind.Size = new System.Drawing.Size(39, 17);
			this.LbFind.TabIndex = 10;
			this.LbFind.Text = "Find:";
			// 
			// txFind
			// 
			this.txFind.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.txFind.Location = new System.Drawing.Point(77, 228);
			this.txFind.Name = "txFind";
			this.txFind.Size = new System.Drawing.Size(122, 22);
			this.txFind.TabIndex = 8;
			this.txFind.TextChanged += new System.EventHandler(this.txFind_TextChanged);
			// 
			// tvExpressionList
			// 
			this.tvExpressionList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tvExpressionList.Location = new System.Drawing.Point(0, 20);
			this.tvExpressionList.Name = "tvExpressionList";
			this.tvExpressionList.Size = new System.Drawing.Size(959, 199);
			this.tvExpressionList.TabIndex = 6;
			this.tvExpressionList.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvExpressionList_AfterSelect);
			this.tvExpressionList.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvExpressionList_NodeMouseDoubleClick);
			// 
			// LbExpressionObjects
			// 
			this.LbExpressionObjects.AccessibleDescription = "Functions";
			this.LbExpressionObjects.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
			this.LbExpressionObjects.AutoSize = true;
			this.LbExpressionObjects.Location = new System.Drawing.Point(7, 0);
			this.LbExpressionObjects.Name = "LbExpressionObjects";
			this.LbExpressionObjects.Size = new System.Drawing.Size(69, 17);
			this.LbExpressionObjects.TabIndex = 5;
			this.LbExpressionObjects.Text = "Functions";
			// 
			// tabSorting
			// 
			this.tabSorting.AccessibleDescription = "OutputSortingAndGrouping";
			this.tabSorting.Controls.Add(this.gpGroupingOptions);
			this.tabSorting.Controls.Add(this.cmSortDescending);
			this.tabSorting.Controls.Add(this.cmSortAscending);
			this.tabSorting.Controls.Add(this.cmSortMoveDown);
			this.tabSorting.Controls.Add(this.cmSortMoveUp);
			this.tabSorting.Controls.Add(this.cmSortRemove);
			this.tabSorting.Controls.Add(this.cmSortAdd);
			this.tabSorting.Controls.Add(this.lvSorted);
			this.tabSorting.Controls.Add(this.lvUnsorted);
			this.tabSorting.Location = new System.Drawing.Point(4, 25);
			this.tabSorting.Name = "tabSorting";
			this.tabSorting.Padding = new System.Windows.Forms.Padding(3);
			this.tabSorting.Size = new System.Drawing.Size(977, 702);
			this.tabSorting.TabIndex = 1;
			this.tabSorting.Text = "Sorting & Grouping";
			this.tabSorting.UseVisualStyleBackColor = true;
			// 
			// gpGroupingOptions
			// 
			this.gpGroupingOptions.AccessibleDescription = "OutputGroupingOptions";
			this.gpGroupingOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gpGroupingOptions.Controls.Add(this.ckGroupingBasic);
			this.gpGroupingOptions.Controls.Add(this.ckGroupingCollapsed);
			this.gpGroupingOptions.Controls.Add(this.ckGroupingExpand);
			this.gpGroupingOptions.Controls.Add(this.ckGroupingNone);
			this.gpGroupingOptions.Controls.Add(this.lbExcelGroupingWarning);
			this.gpGroupingOptions.Enabled = false;
			this.gpGroupingOptions.Location = new System.Drawing.Point(413, 451);
			this.gpGroupingOptions.Name = "gpGroupingOptions";
			this.gpGroupingOptions.Size = new System.Drawing.Size(323, 187);
			this.gpGroupingOptions.TabIndex = 8;
			this.gpGroupingOptions.TabStop = false;
			this.gpGroupingOptions.Text = "Grouping Options";
			// 
			// ckGroupingBasic
			// 
			this.ckGroupingBasic.AccessibleDescription = "FunctionBasic|TableSubTotalRowCreateHint";
			this.ckGroupingBasic.AutoSize = true;
			this.ckGroupingBasic.Location = new System.Drawing.Point(22, 63);
			this.ckGroupingBasic.Name = "ckGroupingBasic";
			this.ckGroupingBasic.Size = new System.Drawing.Size(63, 21);
			this.ckGroupingBasic.TabIndex = 9;
			this.ckGroupingBasic.TabStop = true;
			this.ckGroupingBasic.Text = "Basic";
			this.toolTip1.SetToolTip(this.ckGroupingBasic, "Display a sub-total when the value changes");
			this.ckGroupingBasic.UseVisualStyleBackColor = true;
			this.ckGroupingBasic.CheckedChanged += new System.EventHandler(this.ckGroupingBasic_CheckedChanged);
			// 
			// ckGroupingCollapsed
			// 
			this.ckGroupingCollapsed.AccessibleDescription = "DisplayTreeCollaseButton";
			this.ckGroupingCollapsed.AutoSize = true;
			this.ckGroupingCollapsed.Location = new System.Drawing.Point(22, 122);
			this.ckGroupingCollapsed.Name = "ckGroupingCollapsed";
			this.ckGroupingCollapsed.Size = new System.Drawing.Size(91, 21);
			this.ckGroupingCollapsed.TabIndex = 8;
			this.ckGroupingCollapsed.TabStop = true;
			this.ckGroupingCollapsed.Text = "Collapsed";
			this.toolTip1.SetToolTip(this.ckGroupingCollapsed, "A expand button is displayed with the content collapsed");
			this.ckGroupingCollapsed.UseVisualStyleBackColor = true;
			this.ckGroupingCollapsed.CheckedChanged += new System.EventHandler(this.ckGroupingCollapsed_CheckedChanged);
			// 
			// ckGroupingExpand
			// 
			this.ckGroupingExpand.AccessibleDescription = "DisplayTreeExpand";
			this.ckGroupingExpand.AutoSize = true;
			this.ckGroupingExpand.Location = new System.Drawing.Point(22, 92);
			this.ckGroupingExpand.Name = "ckGroupingExpand";
			this.ckGroupingExpand.Size = new System.Drawing.Size(76, 21);
			this.ckGroupingExpand.TabIndex = 7;
			this.ckGroupingExpand.TabStop = true;
			this.ckGroupingExpand.Text = "Expand";
			this.toolTip1.SetToolTip(this.ckGroupingExpand, "A expand button is displayed with the content shown");
			this.ckGroupingExpand.UseVisualStyleBackColor = true;
			this.ckGroupingExpand.CheckedChanged += new System.EventHandler(this.ckGroupingExpand_CheckedChanged);
			// 
			// ckGroupingNone
			// 
			this.ckGroupingNone.AccessibleDescription = "FunctionNone";
			this.ckGroupingNone.AutoSize = true;
			this.ckGroupingNone.Location = new System.Drawing.Point(22, 35);
			this.ckGroupingNone.Name = "ckGroupingNone";
			this.ckGroupingNone.Size = new System.Drawing.Size(63, 21);
			this.ckGroupingNone.TabIndex = 6;
			this.ckGroupingNone.TabStop = true;
			this.ckGroupingNone.Text = "None";
			this.ckGroupingNone.UseVisualStyleBackColor = true;
			this.ckGroupingNone.CheckedChanged += new System.EventHandler(this.ckGroupingNone_CheckedChanged);
			// 
			// lbExcelGroupingWarning
			// 
			this.lbExcelGroupingWarning.AccessibleDescription = "OutputGroupingHint";
			this.lbExcelGroupingWarning.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lbExcelGroupingWarning.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			this.lbExcelGroupingWarning.Location = new System.Drawing.Point(193, 37);
			this.lbExcelGroupingWarning.Name = "lbExcelGroupingWarning";
			this.lbExcelGroupingWarning.Size = new System.Drawing.Size(122, 105);
			this.lbExcelGroupingWarning.TabIndex = 5;
			this.lbExcelGroupingWarning.Text = "Please Note:\r\nExcel Tables do not support Grouping Options";
			this.lbExcelGroupingWarning.Visible = false;
			// 
			// cmSortDescending
			// 
			this.cmSortDescending.AccessibleDescription = "|DataSortDescending";
			this.cmSortDescending.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cmSortDescending.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.cmSortDescending.ImageList = this.imageListMain;
			this.cmSortDescending.Location = new System.Drawing.Point(745, 62);
			this.cmSortDescending.Name = "cmSortDescending";
			this.cmSortDescending.Size = new System.Drawing.Size(30, 33);
			this.cmSortDescending.TabIndex = 7;
			this.cmSortDescending.UseVisualStyleBackColor = true;
			this.cmSortDescending.Click += new System.EventHandler(this.cmSortDescending_Click);
			// 
			// cmSortAscending
			// 
			this.cmSortAscending.AccessibleDescription = "|DataSortAscending";
			this.cmSortAscending.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cmSortAscending.ImageList = this.imageListMain;
			this.cmSortAscending.Location = new System.Drawing.Point(745, 22);
			this.cmSortAscending.Name = "cmSortAscending";
			this.cmSortAscending.Size = new System.Drawing.Size(30, 33);
			this.cmSortAscending.TabIndex = 6;
			this.cmSortAscending.UseVisualStyleBackColor = true;
			this.cmSortAscending.Click += new System.EventHandler(this.cmSortAscending_Click);
			// 
			// cmSortMoveDown
			// 
			this.cmSortMoveDown.AccessibleDescription = "|ItemMoveDown";
			this.cmSortMoveDown.ImageList = this.imageListMain;
			this.cmSortMoveDown.Location = new System.Drawing.Point(375, 203);
			this.cmSortMoveDown.Name = "cmSortMoveDown";
			this.cmSortMoveDown.Size = new System.Drawing.Size(30, 33);
			this.cmSortMoveDown.TabIndex = 5;
			this.cmSortMoveDown.UseVisualStyleBackColor = true;
			this.cmSortMoveDown.Click += new System.EventHandler(this.cmSortMoveDown_Click);
			// 
			// cmSortMoveUp
			// 
			this.cmSortMoveUp.AccessibleDescription = "|ItemMoveUp";
			this.cmSortMoveUp.ImageList = this.imageListMain;
			this.cmSortMoveUp.Location = new System.Drawing.Point(375, 162);
			this.cmSortMoveUp.Name = "cmSortMoveUp";
			this.cmSortMoveUp.Size = new System.Drawing.Size(30, 33);
			this.cmSortMoveUp.TabIndex = 4;
			this.cmSortMoveUp.UseVisualStyleBackColor = true;
			this.cmSortMoveUp.Click += new System.EventHandler(this.cmSortMoveUp_Click);
			// 
			// cmSortRemove
			// 
			this.cmSortRemove.AccessibleDescription = "|ItemRemove";
			this.cmSortRemove.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.cmSortRemove.ImageList = this.imageListMain;
			this.cmSortRemove.Location = new System.Drawing.Point(375, 103);
			this.cmSortRemove.Name = "cmSortRemove";
			this.cmSortRemove.Size = new System.Drawing.Size(30, 33);
			this.cmSortRemove.TabIndex = 3;
			this.cmSortRemove.UseVisualStyleBackColor = true;
			this.cmSortRemove.Click += new System.EventHandler(this.cmSortRemove_Click);
			// 
			// cmSortAdd
			// 
			this.cmSortAdd.AccessibleDescription = "|ItemAdd";
			this.cmSortAdd.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.cmSortAdd.ImageList = this.imageListMain;
			this.cmSortAdd.Location = new System.Drawing.Point(375, 62);
			this.cmSortAdd.Name = "cmSortAdd";
			this.cmSortAdd.Size = new System.Drawing.Size(30, 33);
			this.cmSortAdd.TabIndex = 2;
			this.cmSortAdd.UseVisualStyleBackColor = true;
			this.cmSortAdd.Click += new System.EventHandler(this.cmSortAdd_Click);
			// 
			// lvSorted
			// 
			this.lvSorted.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lvSorted.Location = new System.Drawing.Point(412, 22);
			this.lvSorted.Name = "lvSorted";
			this.lvSorted.Size = new System.Drawing.Size(324, 414);
			this.lvSorted.TabIndex = 1;
			this.lvSorted.UseCompatibleStateImageBehavior = false;
			this.lvSorted.SelectedIndexChanged += new System.EventHandler(this.lvSorted_SelectedIndexChanged);
			this.lvSorted.DoubleClick += new System.EventHandler(this.lvSorted_DoubleClick);
			this.lvSorted.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lvSorted_MouseUp);
			// 
			// lvUnsorted
			// 
			this.lvUnsorted.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
			this.lvUnsorted.Location = new System.Drawing.Point(18, 22);
			this.lvUnsorted.Name = "lvUnsorted";
			this.lvUnsorted.Size = new System.Drawing.Size(347, 615);
			this.lvUnsorted.TabIndex = 0;
			this.lvUnsorted.UseCompatibleStateImageBehavior = false;
			this.lvUnsorted.SelectedIndexChanged += new System.EventHandler(this.lvUnsorted_SelectedIndexChanged);
			this.lvUnsorted.DoubleClick += new System.EventHandler(this.lvUnsorted_DoubleClick);
			this.lvUnsorted.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lvUnsorted_MouseUp);
			// 
			// tabFormatting
			// 
			this.tabFormatting.AccessibleDescription = "OutputFormatting";
			this.tabFormatting.Controls.Add(this.ckTotalRowCustomize);
			this.tabFormatting.Controls.Add(this.grTotalRow);
			this.tabFormatting.Controls.Add(this.ckFormatPeriods);
			this.tabFormatting.Controls.Add(this.grFormatPeriods);
			this.tabFormatting.Controls.Add(this.grWidth);
			this.tabFormatting.Controls.Add(this.ckWidthCustomize);
			this.tabFormatting.Controls.Add(this.lbCustomFormatingExcelWarning);
			this.tabFormatting.Controls.Add(this.ckFormatDate);
			this.tabFormatting.Controls.Add(this.ckFormatNumber);
			this.tabFormatting.Controls.Add(this.grFormatDate);
			this.tabFormatting.Controls.Add(this.grFormatNumber);
			this.tabFormatting.Location = new System.Drawing.Point(4, 25);
			this.tabFormatting.Name = "tabFormatting";
			this.tabFormatting.Padding = new System.Windows.Forms.Padding(3);
			this.tabFormatting.Size = new System.Drawing.Size(977, 702);
			this.tabFormatting.TabIndex = 5;
			this.tabFormatting.Text = "Formatting";
			this.tabFormatting.UseVisualStyleBackColor = true;
			// 
			// ckTotalRowCustomize
			// 
			this.ckTotalRowCustomize.AccessibleDescription = "Customize|CustomFormattingHint";
			this.ckTotalRowCustomize.AutoSize = true;
			this.ckTotalRowCustomize.Location = new System.Drawing.Point(675, 380);
			this.ckTotalRowCustomize.Name = "ckTotalRowCustomize";
			this.ckTotalRowCustomize.Size = new System.Drawing.Size(95, 21);
			this.ckTotalRowCustomize.TabIndex = 77;
			this.ckTotalRowCustomize.Text = "Customize";
			this.toolTip1.SetToolTip(this.ckTotalRowCustomize, "Custom Formats do not apply to Excel because it has it\'s own formatting function" +
					"ality.  \r\nFormatting is applied to non-Excel Reports such as  Drill Throughs, Ex" +
					"plorer and the WebChannel");
			this.ckTotalRowCustomize.UseVisualStyleBackColor = true;
			this.ckTotalRowCustomize.CheckedChanged += new System.EventHandler(this.ckTotalRowCustomize_CheckedChanged);
			// 
			// grTotalRow
			// 
			this.grTotalRow.AccessibleDescription = "Data";
			this.grTotalRow.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.grTotalRow.Controls.Add(this.opTotalLevelData);
			this.grTotalRow.Controls.Add(this.opTotalLevelTotal4);
			this.grTotalRow.Controls.Add(this.opTotalLevelTotal3);
			this.grTotalRow.Controls.Add(this.opTotalLevelTotal2);
			this.grTotalRow.Controls.Add(this.opTotalLevelTotal1);
			this.grTotalRow.Controls.Add(this.opTotalLevelTotalGrand);
			this.grTotalRow.Controls.Add(this.opTotalLevelTotal);
			this.grTotalRow.Controls.Add(this.btApplyToAllOutputsTotal);
			this.grTotalRow.Controls.Add(this.cbTotalFontColor);
			this.grTotalRow.Controls.Add(this.label5);
			this.grTotalRow.Controls.Add(this.cbTotalBackColor);
			this.grTotalRow.Controls.Add(this.label8);
			this.grTotalRow.Location = new System.Drawing.Point(675, 407);
			this.grTotalRow.Name = "grTotalRow";
			this.grTotalRow.Size = new System.Drawing.Size(290, 279);
			this.grTotalRow.TabIndex = 76;
			this.grTotalRow.TabStop = false;
			this.grTotalRow.Text = "Data";
			// 
			// opTotalLevelData
			// 
			this.opTotalLevelData.AccessibleDescription = "ReportData";
			this.opTotalLevelData.AutoSize = true;
			this.opTotalLevelData.Location = new System.Drawing.Point(18, 28);
			this.opTotalLevelData.Name = "opTotalLevelData";
			this.opTotalLevelData.Size = new System.Drawing.Size(106, 21);
			this.opTotalLevelData.TabIndex = 90;
			this.opTotalLevelData.Text = "Report Data";
			this.opTotalLevelData.UseVisualStyleBackColor = true;
			this.opTotalLevelData.CheckedChanged += new System.EventHandler(this.opTotalLevelData_CheckedChanged);
			// 
			// opTotalLevelTotal4
			// 
			this.opTotalLevelTotal4.AccessibleDescription = "TableSubTotal+ 4";
			this.opTotalLevelTotal4.AutoSize = true;
			this.opTotalLevelTotal4.Location = new System.Drawing.Point(158, 109);
			this.opTotalLevelTotal4.Name = "opTotalLevelTotal4";
			this.opTotalLevelTotal4.Size = new System.Drawing.Size(93, 21);
			this.opTotalLevelTotal4.TabIndex = 89;
			this.opTotalLevelTotal4.Text = "Subtotal 4";
			this.opTotalLevelTotal4.UseVisualStyleBackColor = true;
			this.opTotalLevelTotal4.CheckedChanged += new System.EventHandler(this.opTotalLevelTotal4_CheckedChanged);
			// 
			// opTotalLevelTotal3
			// 
			this.opTotalLevelTotal3.AccessibleDescription = "TableSubTotal+ 3";
			this.opTotalLevelTotal3.AutoSize = true;
			this.opTotalLevelTotal3.Location = new System.Drawing.Point(18, 109);
			this.opTotalLevelTotal3.Name = "opTotalLevelTotal3";
			this.opTotalLevelTotal3.Size = new System.Drawing.Size(93, 21);
			this.opTotalLevelTotal3.TabIndex = 88;
			this.opTotalLevelTotal3.Text = "Subtotal 3";
			this.opTotalLevelTotal3.UseVisualStyleBackColor = true;
			this.opTotalLevelTotal3.CheckedChanged += new System.EventHandler(this.opTotalLevelTotal3_CheckedChanged);
			// 
			// opTotalLevelTotal2
			// 
			this.opTotalLevelTotal2.AccessibleDescription = "TableSubTotal+ 2";
			this.opTotalLevelTotal2.AutoSize = true;
			this.opTotalLevelTotal2.Location = new System.Drawing.Point(158, 82);
			this.opTotalLevelTotal2.Name = "opTotalLevelTotal2";
			this.opTotalLevelTotal2.Size = new System.Drawing.Size(93, 21);
			this.opTotalLevelTotal2.TabIndex = 87;
			this.opTotalLevelTotal2.Text = "Subtotal 2";
			this.opTotalLevelTotal2.UseVisualStyleBackColor = true;
			this.opTotalLevelTotal2.CheckedChanged += new System.EventHandler(this.opTotalLevelTotal2_CheckedChanged);
			// 
			// opTotalLevelTotal1
			// 
			this.opTotalLevelTotal1.AccessibleDescription = "TableSubTotal+ 1";
			this.opTotalLevelTotal1.AutoSize = true;
			this.opTotalLevelTotal1.Location = new System.Drawing.Point(18, 82);
			this.opTotalLevelTotal1.Name = "opTotalLevelTotal1";
			this.opTotalLevelTotal1.Size = new System.Drawing.Size(93, 21);
			this.opTotalLevelTotal1.TabIndex = 86;
			this.opTotalLevelTotal1.Text = "Subtotal 1";
			this.opTotalLevelTotal1.UseVisualStyleBackColor = true;
			this.opTotalLevelTotal1.CheckedChanged += new System.EventHandler(this.opTotalLevelTotal1_CheckedChanged);
			// 
			// opTotalLevelTotalGrand
			// 
			this.opTotalLevelTotalGrand.AccessibleDescription = "TableGrandTotal";
			this.opTotalLevelTotalGrand.AutoSize = true;
			this.opTotalLevelTotalGrand.Location = new System.Drawing.Point(158, 55);
			this.opTotalLevelTotalGrand.Name = "opTotalLevelTotalGrand";
			this.opTotalLevelTotalGrand.Size = new System.Drawing.Size(105, 21);
			this.opTotalLevelTotalGrand.TabIndex = 85;
			this.opTotalLevelTotalGrand.Text = "Grand Total";
			this.opTotalLevelTotalGrand.UseVisualStyleBackColor = true;
			this.opTotalLevelTotalGrand.CheckedChanged += new System.EventHandler(this.opTotalLevelTotalGrand_CheckedChanged);
			// 
			// opTotalLevelTotal
			// 
			this.opTotalLevelTotal.AccessibleDescription = "TableTotal";
			this.opTotalLevelTotal.AutoSize = true;
			this.opTotalLevelTotal.Checked = true;
			this.opTotalLevelTotal.Location = new System.Drawing.Point(18, 55);
			this.opTotalLevelTotal.Name = "opTotalLevelTotal";
			this.opTotalLevelTotal.Size = new System.Drawing.Size(61, 21);
			this.opTotalLevelTotal.TabIndex = 84;
			this.opTotalLevelTotal.TabStop = true;
			this.opTotalLevelTotal.Text = "Total";
			this.opTotalLevelTotal.UseVisualStyleBackColor = true;
			this.opTotalLevelTotal.CheckedChanged += new System.EventHandler(this.opTotalLevelTotal_CheckedChanged);
			// 
			// btApplyToAllOutputsTotal
			// 
			this.btApplyToAllOutputsTotal.AccessibleDescription = "ApplyToAllOutputs";
			this.btApplyToAllOutputsTotal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btApplyToAllOutputsTotal.Location = new System.Drawing.Point(18, 238);
			this.btApplyToAllOutputsTotal.Name = "btApplyToAllOutputsTotal";
			this.btApplyToAllOutputsTotal.Size = new System.Drawing.Size(256, 27);
			this.btApplyToAllOutputsTotal.TabIndex = 83;
			this.btApplyToAllOutputsTotal.Text = "Apply to all Outputs";
			this.btApplyToAllOutputsTotal.UseVisualStyleBackColor = true;
			this.btApplyToAllOutputsTotal.Click += new System.EventHandler(this.btApplyToAllOutputsTotal_Click);
			// 
			// cbTotalFontColor
			// 
			this.cbTotalFontColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbTotalFontColor.FormattingEnabled = true;
			this.cbTotalFontColor.Location = new System.Drawing.Point(18, 208);
			this.cbTotalFontColor.Name = "cbTotalFontColor";
			this.cbTotalFontColor.Size = new System.Drawing.Size(236, 24);
			this.cbTotalFontColor.TabIndex = 82;
			this.cbTotalFontColor.SelectedIndexChanged += new System.EventHandler(this.cbTotalFontColor_SelectedIndexChanged);
			// 
			// label5
			// 
			this.label5.AccessibleDescription = "FontColor";
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(18, 188);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(81, 17);
			this.label5.TabIndex = 81;
			this.label5.Text = "Font Colour";
			// 
			// cbTotalBackColor
			// 
			this.cbTotalBackColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbTotalBackColor.FormattingEnabled = true;
			this.cbTotalBackColor.Location = new System.Drawing.Point(18, 160);
			this.cbTotalBackColor.Name = "cbTotalBackColor";
			this.cbTotalBackColor.Size = new System.Drawing.Size(236, 24);
			this.cbTotalBackColor.TabIndex = 80;
			this.cbTotalBackColor.SelectedIndexChanged += new System.EventHandler(this.cbTotalBackColor_SelectedIndexChanged);
			// 
			// label8
			// 
			this.label8.AccessibleDescription = "ColourBackground";
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(18, 140);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(129, 17);
			this.label8.TabIndex = 79;
			this.label8.Text = "Background Colour";
			// 
			// ckFormatPeriods
			// 
			this.ckFormatPeriods.AccessibleDescription = "Customize|CustomFormattingHint";
			this.ckFormatPeriods.AutoSize = true;
			this.ckFormatPeriods.Location = new System.Drawing.Point(353, 10);
			this.ckFormatPeriods.Name = "ckFormatPeriods";
			this.ckFormatPeriods.Size = new System.Drawing.Size(95, 21);
			this.ckFormatPeriods.TabIndex = 75;
			this.ckFormatPeriods.Text = "Customize";
			this.toolTip1.SetToolTip(this.ckFormatPeriods, "Custom Formats do not apply to Excel because it has it\'s own formatting function" +
					"ality.  \r\nFormatting is applied to non-Excel Reports such as  Drill Throughs, Ex" +
					"plorer and the WebChannel\r\n");
			this.ckFormatPeriods.UseVisualStyleBackColor = true;
			this.ckFormatPeriods.CheckedChanged += new System.EventHandler(this.ckFormatPeriods_CheckedChanged);
			// 
			// grFormatPeriods
			// 
			this.grFormatPeriods.AccessibleDescription = "TimeIntervalPeriods";
			this.grFormatPeriods.Controls.Add(this.spFormatPeriodsFinStartMonth);
			this.grFormatPeriods.Controls.Add(this.label7);
			this.grFormatPeriods.Controls.Add(this.btApplyToAllOutputsPeriods);
			this.grFormatPeriods.Controls.Add(this.lbFormatPeriodPreview);
			this.grFormatPeriods.Controls.Add(this.label6);
			this.grFormatPeriods.Controls.Add(this.cbFormatPeriods);
			this.grFormatPeriods.Location = new System.Drawing.Point(353, 34);
			this.grFormatPeriods.Name = "grFormatPeriods";
			this.grFormatPeriods.Size = new System.Drawing.Size(297, 331);
			this.grFormatPeriods.TabIndex = 74;
			this.grFormatPeriods.TabStop = false;
			this.grFormatPeriods.Text = "Periods";
			// 
			// spFormatPeriodsFinStartMonth
			// 
			this.spFormatPeriodsFinStartMonth.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.spFormatPeriodsFinStartMonth.Location = new System.Drawing.Point(230, 66);
			this.spFormatPeriodsFinStartMonth.Maximum = new decimal(new int[] {
            12,
            0,
            0,
            0});
			this.spFormatPeriodsFinStartMonth.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.spFormatPeriodsFinStartMonth.Name = "spFormatPeriodsFinStartMonth";
			this.spFormatPeriodsFinStartMonth.Size = new System.Drawing.Size(56, 24);
			this.spFormatPeriodsFinStartMonth.TabIndex = 82;
			this.spFormatPeriodsFinStartMonth.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.spFormatPeriodsFinStartMonth.ValueChanged += new System.EventHandler(this.spFormatPeriodsFinStartMonth_ValueChanged);
			// 
			// label7
			// 
			this.label7.AccessibleDescription = "FinancialYearStart";
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(19, 66);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(132, 17);
			this.label7.TabIndex = 81;
			this.label7.Text = "Financial Year Start";
			// 
			// btApplyToAllOutputsPeriods
			// 
			this.btApplyToAllOutputsPeriods.AccessibleDescription = "ApplyToAllOutputs";
			this.btApplyToAllOutputsPeriods.Location = new System.Drawing.Point(20, 295);
			this.btApplyToAllOutputsPeriods.Name = "btApplyToAllOutputsPeriods";
			this.btApplyToAllOutputsPeriods.Size = new System.Drawing.Size(266, 27);
			this.btApplyToAllOutputsPeriods.TabIndex = 80;
			this.btApplyToAllOutputsPeriods.Text = "Apply to all Outputs";
			this.btApplyToAllOutputsPeriods.UseVisualStyleBackColor = true;
			this.btApplyToAllOutputsPeriods.Click += new System.EventHandler(this.btApplyToAllOutputsPeriods_Click);
			// 
			// lbFormatPeriodPreview
			// 
			this.lbFormatPeriodPreview.AutoSize = true;
			this.lbFormatPeriodPreview.Font = new System.Drawing.Font("Courier New", 7.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lbFormatPeriodPreview.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.lbFormatPeriodPreview.Location = new System.Drawing.Point(19, 110);
			this.lbFormatPeriodPreview.Name = "lbFormatPeriodPreview";
			this.lbFormatPeriodPreview.Size = new System.Drawing.Size(28, 15);
			this.lbFormatPeriodPreview.TabIndex = 4;
            this.lbFormatPeriodPreview.Text = "---";
			// 
			// label6
			// 
			this.label6.AccessibleDescription = "DataSample";
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(17, 93);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(55, 17);
			this.label6.TabIndex = 3;
			this.label6.Text = "Sample";
			// 
			// cbFormatPeriods
			// 
			this.cbFormatPeriods.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbFormatPeriods.FormattingEnabled = true;
			this.cbFormatPeriods.Items.AddRange(new object[] {
            "ffffppp",
            "ffff/pp",
            "ffff/ppp",
            "ffff-pp",
            "ffff-ppp",
            "ppp/ffff",
            "pp/ffff",
            "ppp-ffff",
            "pp-ffff",
            "yyyy MMM",
            "yyyy-MMM",
            "yyyy/MMM",
            "MMM yyyy",
            "MMM-yyyy",
            "MMM/yyyy",
            "CY yyyy MMM",
            "CY yyyy-MMM",
            "CY yyyy/MMM",
            "CY MMM yyyy",
            "CY MMM-yyyy",
            "CY MMM/yyyy",
            "FY ff MMM",
            "FY ffff MMM",
            "FY ssss/ff MMM",
            "FY ssss/ffff MMM",
            "FY ssss/ff MMMM",
            "FY ssss/ffff MMMM",
            "FY ssss-ff MMM",
            "FY ssss-ffff MMM",
            "FY ssss-ff MMMM",
            "FY ssss-ffff MMMM",
            "FY ssss/ff ppp",
            "FY ssss/ffff pp",
            "FY ssss-ff ppp",
            "FY ssss-ffff pp"});
			this.cbFormatPeriods.Location = new System.Drawing.Point(20, 34);
			this.cbFormatPeriods.Name = "cbFormatPeriods";
			this.cbFormatPeriods.Size = new System.Drawing.Size(266, 24);
			this.cbFormatPeriods.TabIndex = 0;
			this.cbFormatPeriods.SelectedIndexChanged += new System.EventHandler(this.cbFormatPeriods_SelectedIndexChanged);
			this.cbFormatPeriods.TextChanged += new System.EventHandler(this.cbFormatPeriods_TextChanged);
			// 
			// grWidth
			// 
			this.grWidth.AccessibleDescription = "Header";
			this.grWidth.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
			this.grWidth.Controls.Add(this.btApplyToAllOutputsMisc);
			this.grWidth.Controls.Add(this.cbCustomizeFontColor);
			this.grWidth.Controls.Add(this.label3);
			this.grWidth.Controls.Add(this.lbTitleAlignment);
			this.grWidth.Controls.Add(this.cbCustomizeBackColor);
			this.grWidth.Controls.Add(this.lbReportPromptBackColor);
			this.grWidth.Controls.Add(this.cbAlign);
			this.grWidth.Controls.Add(this.label2);
			this.grWidth.Controls.Add(this.spWidth);
			this.grWidth.Location = new System.Drawing.Point(353, 406);
			this.grWidth.Name = "grWidth";
			this.grWidth.Size = new System.Drawing.Size(297, 280);
			this.grWidth.TabIndex = 6;
			this.grWidth.TabStop = false;
			this.grWidth.Text = "Header";
			// 
			// btApplyToAllOutputsMisc
			// 
			this.btApplyToAllOutputsMisc.AccessibleDescription = "ApplyToAllOutputs";
			this.btApplyToAllOutputsMisc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btApplyToAllOutputsMisc.Location = new System.Drawing.Point(21, 239);
			this.btApplyToAllOutputsMisc.Name = "btApplyToAllOutputsMisc";
			this.btApplyToAllOutputsMisc.Size = new System.Drawing.Size(265, 27);
			this.btApplyToAllOutputsMisc.TabIndex = 79;
			this.btApplyToAllOutputsMisc.Text = "Apply to all Outputs";
			this.btApplyToAllOutputsMisc.UseVisualStyleBackColor = true;
			this.btApplyToAllOutputsMisc.Click += new System.EventHandler(this.btApplyToAllOutputsMisc_Click);
			// 
			// cbCustomizeFontColor
			// 
			this.cbCustomizeFontColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbCustomizeFontColor.FormattingEnabled = true;
			this.cbCustomizeFontColor.Location = new System.Drawing.Point(22, 209);
			this.cbCustomizeFontColor.Name = "cbCustomizeFontColor";
			this.cbCustomizeFontColor.Size = new System.Drawing.Size(236, 24);
			this.cbCustomizeFontColor.TabIndex = 78;
			// 
			// label3
			// 
			this.label3.AccessibleDescription = "FontColor";
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(18, 189);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(81, 17);
			this.label3.TabIndex = 77;
			this.label3.Text = "Font Colour";
			// 
			// lbTitleAlignment
			// 
			this.lbTitleAlignment.AccessibleDescription = "Alignment";
			this.lbTitleAlignment.AutoSize = true;
			this.lbTitleAlignment.Location = new System.Drawing.Point(18, 70);
			this.lbTitleAlignment.Name = "lbTitleAlignment";
			this.lbTitleAlignment.Size = new System.Drawing.Size(70, 17);
			this.lbTitleAlignment.TabIndex = 73;
			this.lbTitleAlignment.Text = "Alignment";
			// 
			// cbCustomizeBackColor
			// 
			this.cbCustomizeBackColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbCustomizeBackColor.FormattingEnabled = true;
			this.cbCustomizeBackColor.Location = new System.Drawing.Point(21, 161);
			this.cbCustomizeBackColor.Name = "cbCustomizeBackColor";
			this.cbCustomizeBackColor.Size = new System.Drawing.Size(236, 24);
			this.cbCustomizeBackColor.TabIndex = 76;
			// 
			// lbReportPromptBackColor
			// 
			this.lbReportPromptBackColor.AccessibleDescription = "ColourBackground";
			this.lbReportPromptBackColor.AutoSize = true;
			this.lbReportPromptBackColor.Location = new System.Drawing.Point(17, 141);
			this.lbReportPromptBackColor.Name = "lbReportPromptBackColor";
			this.lbReportPromptBackColor.Size = new System.Drawing.Size(129, 17);
			this.lbReportPromptBackColor.TabIndex = 75;
			this.lbReportPromptBackColor.Text = "Background Colour";
			// 
			// cbAlign
			// 
			this.cbAlign.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cbAlign.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbAlign.FormattingEnabled = true;
			this.cbAlign.Location = new System.Drawing.Point(153, 67);
			this.cbAlign.Name = "cbAlign";
			this.cbAlign.Size = new System.Drawing.Size(104, 24);
			this.cbAlign.TabIndex = 74;
			// 
			// label2
			// 
			this.label2.AccessibleDescription = "SizeWidthinPixels";
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(17, 33);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(98, 17);
			this.label2.TabIndex = 57;
			this.label2.Text = "Width in pixels";
			// 
			// spWidth
			// 
			this.spWidth.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.spWidth.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.spWidth.Location = new System.Drawing.Point(190, 29);
			this.spWidth.Maximum = new decimal(new int[] {
            2000,
            0,
            0,
            0});
			this.spWidth.Name = "spWidth";
			this.spWidth.Size = new System.Drawing.Size(68, 24);
			this.spWidth.TabIndex = 55;
			// 
			// ckWidthCustomize
			// 
			this.ckWidthCustomize.AccessibleDescription = "Customize";
			this.ckWidthCustomize.AutoSize = true;
			this.ckWidthCustomize.Location = new System.Drawing.Point(353, 380);
			this.ckWidthCustomize.Name = "ckWidthCustomize";
			this.ckWidthCustomize.Size = new System.Drawing.Size(95, 21);
			this.ckWidthCustomize.TabIndex = 5;
			this.ckWidthCustomize.Text = "Customize";
			this.toolTip1.SetToolTip(this.ckWidthCustomize, "Custom Formats do not apply to Excel because it has it\'s own formatting function" +
					"ality.  \r\nFormatting is applied to non-Excel Reports such as  Drill Throughs, Ex" +
					"plorer and the WebChannel");
			this.ckWidthCustomize.UseVisualStyleBackColor = true;
			this.ckWidthCustomize.CheckedChanged += new System.EventHandler(this.ckWidthCustomize_CheckedChanged);
			// 
			// lbCustomFormatingExcelWarning
			// 
			this.lbCustomFormatingExcelWarning.AccessibleDescription = "OutputFormattingHint";
			this.lbCustomFormatingExcelWarning.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lbCustomFormatingExcelWarning.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lbCustomFormatingExcelWarning.ForeColor = System.Drawing.Color.Maroon;
			this.lbCustomFormatingExcelWarning.Location = new System.Drawing.Point(675, 30);
			this.lbCustomFormatingExcelWarning.Name = "lbCustomFormatingExcelWarning";
			this.lbCustomFormatingExcelWarning.Size = new System.Drawing.Size(263, 271);
			this.lbCustomFormatingExcelWarning.TabIndex = 4;
			this.lbCustomFormatingExcelWarning.Text = "Please Note:\r\nCustom Formats do not apply to Excel Tables because they have their" +
				" own formatting functionality.";
			this.lbCustomFormatingExcelWarning.Visible = false;
			// 
			// ckFormatDate
			// 
			this.ckFormatDate.AccessibleDescription = "Customize|CustomFormattingHint";
			this.ckFormatDate.AutoSize = true;
			this.ckFormatDate.Location = new System.Drawing.Point(27, 380);
			this.ckFormatDate.Name = "ckFormatDate";
			this.ckFormatDate.Size = new System.Drawing.Size(95, 21);
			this.ckFormatDate.TabIndex = 3;
			this.ckFormatDate.Text = "Customize";
			this.toolTip1.SetToolTip(this.ckFormatDate, "Custom Formats do not apply to Excel because it has it\'s own formatting function" +
					"ality.  \r\nFormatting is applied to non-Excel Reports such as  Drill Throughs, Ex" +
					"plorer and the WebChannel\r\n");
			this.ckFormatDate.UseVisualStyleBackColor = true;
			this.ckFormatDate.CheckedChanged += new System.EventHandler(this.ckFormatDate_CheckedChanged);
			// 
			// ckFormatNumber
			// 
			this.ckFormatNumber.AccessibleDescription = "Customize|CustomFormattingHint";
			this.ckFormatNumber.AutoSize = true;
			this.ckFormatNumber.Location = new System.Drawing.Point(27, 10);
			this.ckFormatNumber.Name = "ckFormatNumber";
			this.ckFormatNumber.Size = new System.Drawing.Size(95, 21);
			this.ckFormatNumber.TabIndex = 1;
			this.ckFormatNumber.Text = "Customize";
			this.toolTip1.SetToolTip(this.ckFormatNumber, "Custom Formats do not apply to Excel because it has it\'s own formatting function" +
					"ality.  \r\nFormatting is applied to non-Excel Reports such as  Drill Throughs, Ex" +
					"plorer and the WebChannel");
			this.ckFormatNumber.UseVisualStyleBackColor = true;
			this.ckFormatNumber.CheckedChanged += new System.EventHandler(this.ckFormatNumber_CheckedChanged);
			// 
			// grFormatDate
			// 
			this.grFormatDate.AccessibleDescription = "Dates";
			this.grFormatDate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
			this.grFormatDate.Controls.Add(this.btApplyToAllOutputsDates);
			this.grFormatDate.Controls.Add(this.lbFormatDatePreview);
			this.grFormatDate.Controls.Add(this.lbFormatDateSample);
			this.grFormatDate.Controls.Add(this.cbFormatDate);
			this.grFormatDate.Location = new System.Drawing.Point(22, 406);
			this.grFormatDate.Name = "grFormatDate";
			this.grFormatDate.Size = new System.Drawing.Size(311, 280);
			this.grFormatDate.TabIndex = 2;
			this.grFormatDate.TabStop = false;
			this.grFormatDate.Text = "Dates";
			// 
			// btApplyToAllOutputsDates
			// 
			this.btApplyToAllOutputsDates.AccessibleDescription = "ApplyToAllOutputs";
			this.btApplyToAllOutputsDates.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btApplyToAllOutputsDates.Location = new System.Drawing.Point(20, 239);
			this.btApplyToAllOutputsDates.Name = "btApplyToAllOutputsDates";
			this.btApplyToAllOutputsDates.Size = new System.Drawing.Size(272, 27);
			this.btApplyToAllOutputsDates.TabIndex = 80;
			this.btApplyToAllOutputsDates.Text = "Apply to all Outputs";
			this.btApplyToAllOutputsDates.UseVisualStyleBackColor = true;
			this.btApplyToAllOutputsDates.Click += new System.EventHandler(this.btApplyToAllOutputsDates_Click);
			// 
			// lbFormatDatePreview
			// 
			this.lbFormatDatePreview.AutoSize = true;
			this.lbFormatDatePreview.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.lbFormatDatePreview.Location = new System.Drawing.Point(19, 90);
			this.lbFormatDatePreview.Name = "lbFormatDatePreview";
			this.lbFormatDatePreview.Size = new System.Drawing.Size(28, 17);
			this.lbFormatDatePreview.TabIndex = 4;
			this.lbFormatDatePreview.Text = "----";
			// 
			// lbFormatDateSample
			// 
			this.lbFormatDateSample.AccessibleDescription = "DataSample";
			this.lbFormatDateSample.AutoSize = true;
			this.lbFormatDateSample.Location = new System.Drawing.Point(19, 64);
			this.lbFormatDateSample.Name = "lbFormatDateSample";
			this.lbFormatDateSample.Size = new System.Drawing.Size(55, 17);
			this.lbFormatDateSample.TabIndex = 3;
			this.lbFormatDateSample.Text = "Sample";
			// 
			// cbFormatDate
			// 
			this.cbFormatDate.FormattingEnabled = true;
			this.cbFormatDate.Items.AddRange(new object[] {
            "yyyy/MM/dd",
            "yyyy-MM-dd",
            "yy/MMM/dd",
            "yy MMM dd",
            "yyyy MMMM dd",
            "yyyy/MMMM/dd",
            "MMM/dd",
            "MMM dd ddd",
            "dd/MM/yyyy",
            "dddd, MMMM d",
            "MM/dd/yy",
            "MMM/dd/yy",
            "MMM/dd/yyyy",
            "d/M/yyyy HH:mm:ss",
            "dd/M/yyyy h:mm tt",
            "HH:mm:ss",
            "h:mm tt"});
			this.cbFormatDate.Location = new System.Drawing.Point(20, 30);
			this.cbFormatDate.Name = "cbFormatDate";
			this.cbFormatDate.Size = new System.Drawing.Size(272, 24);
			this.cbFormatDate.TabIndex = 0;
			this.cbFormatDate.TextChanged += new System.EventHandler(this.cbFormatDate_TextChanged);
			// 
			// grFormatNumber
			// 
			this.grFormatNumber.AccessibleDescription = "Numbers";
			this.grFormatNumber.Controls.Add(this.btApplyToAllOutputsNums);
			this.grFormatNumber.Controls.Add(this.cbFormatNumberSuffix);
			this.grFormatNumber.Controls.Add(this.lbFormatNumberSuffix);
			this.grFormatNumber.Controls.Add(this.ckFormatNumberShowZeros);
			this.grFormatNumber.Controls.Add(this.ckFormatNumberShowNegInRed);
			this.grFormatNumber.Controls.Add(this.ckFormatNumberShowNegInBrackets);
			this.grFormatNumber.Controls.Add(this.cbFormatNumber1000Sep);
			this.grFormatNumber.Controls.Add(this.cbFormatNumberSep);
			this.grFormatNumber.Controls.Add(this.lbFormatNumber1000Sep);
			this.grFormatNumber.Controls.Add(this.lbFormatNumberSep);
			this.grFormatNumber.Controls.Add(this.spFormatNumberDecimalPlaces);
			this.grFormatNumber.Controls.Add(this.label1);
			this.grFormatNumber.Controls.Add(this.lbFormatCurrencyPrefix);
			this.grFormatNumber.Controls.Add(this.cbFormatCurrency);
			this.grFormatNumber.Location = new System.Drawing.Point(22, 34);
			this.grFormatNumber.Name = "grFormatNumber";
			this.grFormatNumber.Size = new System.Drawing.Size(311, 331);
			this.grFormatNumber.TabIndex = 0;
			this.grFormatNumber.TabStop = false;
			this.grFormatNumber.Text = "Numbers";
			// 
			// btApplyToAllOutputsNums
			// 
			this.btApplyToAllOutputsNums.AccessibleDescription = "ApplyToAllOutputs";
			this.btApplyToAllOutputsNums.Location = new System.Drawing.Point(20, 295);
			this.btApplyToAllOutputsNums.Name = "btApplyToAllOutputsNums";
			this.btApplyToAllOutputsNums.Size = new System.Drawing.Size(267, 27);
			this.btApplyToAllOutputsNums.TabIndex = 64;
			this.btApplyToAllOutputsNums.Text = "Apply to all Outputs";
			this.btApplyToAllOutputsNums.UseVisualStyleBackColor = true;
			this.btApplyToAllOutputsNums.Click += new System.EventHandler(this.btApplyToAllOutputsNums_Click);
			// 
			// cbFormatNumberSuffix
			// 
			this.cbFormatNumberSuffix.AccessibleDescription = "|FormatSuffixHint";
			this.cbFormatNumberSuffix.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cbFormatNumberSuffix.FormattingEnabled = true;
			this.cbFormatNumberSuffix.Items.AddRange(new object[] {
            "",
            "%",
            " €",
            " $",
            " £",
            " ¥",
            " D; C",
            "Neg;Pos",
            "USD",
            "EUR",
            "GBP",
            "AUD",
            "BTC",
            "ETH",
            "LTC",
            "TypeYourOwn"});
			this.cbFormatNumberSuffix.Location = new System.Drawing.Point(184, 172);
			this.cbFormatNumberSuffix.Name = "cbFormatNumberSuffix";
			this.cbFormatNumberSuffix.Size = new System.Drawing.Size(71, 26);
			this.cbFormatNumberSuffix.TabIndex = 63;
			this.toolTip1.SetToolTip(this.cbFormatNumberSuffix, "This is used to place text on the end of numbers.\r\nUse the \';\' to separate the te" +
					"xt to display for negative and positive  numbers\r\nFor example D;C to dispay D wh" +
					"en negative and C when 0 or highter ");
			// 
			// lbFormatNumberSuffix
			// 
            this.lbFormatNumberSuffix.AccessibleDescription = "FormatSuffix|FormatSuffixHint";
			this.lbFormatNumberSuffix.AutoSize = true;
			this.lbFormatNumberSuffix.Location = new System.Drawing.Point(22, 177);
			this.lbFormatNumberSuffix.Name = "lbFormatNumberSuffix";
			this.lbFormatNumberSuffix.Size = new System.Drawing.Size(42, 17);
			this.lbFormatNumberSuffix.TabIndex = 62;
			this.lbFormatNumberSuffix.Text = "Suffix";
			// 
			// ckFormatNumberShowZeros
			// 
			this.ckFormatNumberShowZeros.AccessibleDescription = "NumberZeroValuesShow";
			this.ckFormatNumberShowZeros.AutoSize = true;
			this.ckFormatNumberShowZeros.Checked = true;
			this.ckFormatNumberShowZeros.CheckState = System.Windows.Forms.CheckState.Checked;
			this.ckFormatNumberShowZeros.Location = new System.Drawing.Point(25, 262);
			this.ckFormatNumberShowZeros.Name = "ckFormatNumberShowZeros";
			this.ckFormatNumberShowZeros.Size = new System.Drawing.Size(141, 21);
			this.ckFormatNumberShowZeros.TabIndex = 61;
			this.ckFormatNumberShowZeros.Text = "Show zero values";
			this.ckFormatNumberShowZeros.UseVisualStyleBackColor = true;
			// 
			// ckFormatNumberShowNegInRed
			// 
			this.ckFormatNumberShowNegInRed.AccessibleDescription = "NumberNagativeValuesInRed";
			this.ckFormatNumberShowNegInRed.AutoSize = true;
			this.ckFormatNumberShowNegInRed.Location = new System.Drawing.Point(25, 234);
			this.ckFormatNumberShowNegInRed.Name = "ckFormatNumberShowNegInRed";
			this.ckFormatNumberShowNegInRed.Size = new System.Drawing.Size(212, 21);
			this.ckFormatNumberShowNegInRed.TabIndex = 60;
			this.ckFormatNumberShowNegInRed.Text = "Show negative values in Red";
			this.ckFormatNumberShowNegInRed.UseVisualStyleBackColor = true;
			// 
			// ckFormatNumberShowNegInBrackets
			// 
			this.ckFormatNumberShowNegInBrackets.AccessibleDescription = "NumberNegativeValueInBracketsShow";
			this.ckFormatNumberShowNegInBrackets.AutoSize = true;
			this.ckFormatNumberShowNegInBrackets.Location = new System.Drawing.Point(25, 204);
			this.ckFormatNumberShowNegInBrackets.Name = "ckFormatNumberShowNegInBrackets";
			this.ckFormatNumberShowNegInBrackets.Size = new System.Drawing.Size(240, 21);
			this.ckFormatNumberShowNegInBrackets.TabIndex = 59;
			this.ckFormatNumberShowNegInBrackets.Text = "Show negative values in brackets";
			this.ckFormatNumberShowNegInBrackets.UseVisualStyleBackColor = true;
			// 
			// cbFormatNumber1000Sep
			// 
			this.cbFormatNumber1000Sep.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cbFormatNumber1000Sep.FormattingEnabled = true;
			this.cbFormatNumber1000Sep.Items.AddRange(new object[] {
            "",
            ",",
            "."});
			this.cbFormatNumber1000Sep.Location = new System.Drawing.Point(208, 135);
			this.cbFormatNumber1000Sep.Name = "cbFormatNumber1000Sep";
			this.cbFormatNumber1000Sep.Size = new System.Drawing.Size(46, 25);
			this.cbFormatNumber1000Sep.TabIndex = 58;
			// 
			// cbFormatNumberSep
			// 
			this.cbFormatNumberSep.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cbFormatNumberSep.FormattingEnabled = true;
			this.cbFormatNumberSep.Items.AddRange(new object[] {
            ".",
            ","});
			this.cbFormatNumberSep.Location = new System.Drawing.Point(208, 95);
			this.cbFormatNumberSep.Name = "cbFormatNumberSep";
			this.cbFormatNumberSep.Size = new System.Drawing.Size(46, 25);
			this.cbFormatNumberSep.TabIndex = 57;
			// 
			// lbFormatNumber1000Sep
			// 
			this.lbFormatNumber1000Sep.AccessibleDescription = "NumberThousandSeparator";
			this.lbFormatNumber1000Sep.AutoSize = true;
			this.lbFormatNumber1000Sep.Location = new System.Drawing.Point(22, 140);
			this.lbFormatNumber1000Sep.Name = "lbFormatNumber1000Sep";
			this.lbFormatNumber1000Sep.Size = new System.Drawing.Size(139, 17);
			this.lbFormatNumber1000Sep.TabIndex = 56;
			this.lbFormatNumber1000Sep.Text = "Thousand Separator";
			// 
			// lbFormatNumberSep
			// 
			this.lbFormatNumberSep.AccessibleDescription = "NumberDecimalSeparator";
			this.lbFormatNumberSep.AutoSize = true;
			this.lbFormatNumberSep.Location = new System.Drawing.Point(22, 100);
			this.lbFormatNumberSep.Name = "lbFormatNumberSep";
			this.lbFormatNumberSep.Size = new System.Drawing.Size(125, 17);
			this.lbFormatNumberSep.TabIndex = 55;
			this.lbFormatNumberSep.Text = "Decimal Separator";
			// 
			// spFormatNumberDecimalPlaces
			// 
			this.spFormatNumberDecimalPlaces.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.spFormatNumberDecimalPlaces.Location = new System.Drawing.Point(184, 64);
			this.spFormatNumberDecimalPlaces.Maximum = new decimal(new int[] {
            9,
            0,
            0,
            0});
			this.spFormatNumberDecimalPlaces.Name = "spFormatNumberDecimalPlaces";
			this.spFormatNumberDecimalPlaces.Size = new System.Drawing.Size(72, 24);
			this.spFormatNumberDecimalPlaces.TabIndex = 54;
			// 
			// label1
			// 
			this.label1.AccessibleDescription = "NumberDecimalPlaces";
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(22, 67);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(104, 17);
			this.label1.TabIndex = 2;
			this.label1.Text = "Decimal Places";
			// 
			// lbFormatCurrencyPrefix
			// 
            this.lbFormatCurrencyPrefix.AccessibleDescription = "NumberCurrencyPrefix|NumberCurrencyPrefixHint";
			this.lbFormatCurrencyPrefix.AutoSize = true;
			this.lbFormatCurrencyPrefix.Location = new System.Drawing.Point(22, 35);
			this.lbFormatCurrencyPrefix.Name = "lbFormatCurrencyPrefix";
			this.lbFormatCurrencyPrefix.Size = new System.Drawing.Size(104, 17);
			this.lbFormatCurrencyPrefix.TabIndex = 1;
			this.lbFormatCurrencyPrefix.Text = "Currency Prefix";
			// 
			// cbFormatCurrency
			// 
			this.cbFormatCurrency.AccessibleDescription = "|NumberCurrencyPrefixHint";
			this.cbFormatCurrency.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cbFormatCurrency.FormattingEnabled = true;
			this.cbFormatCurrency.Items.AddRange(new object[] {
            "",
            "$",
            "€",
            "£",
            "¥",
            "₤",
            "¢",
            "฿",
            "USD",
            "GBP",
            "EUR",
            "AUD",
            "D ;C ",
            "Neg;Pos",
            "BTC",
            "ETH",
            "LTC",
            "TypeYourOwn"});
			this.cbFormatCurrency.Location = new System.Drawing.Point(184, 30);
			this.cbFormatCurrency.Name = "cbFormatCurrency";
			this.cbFormatCurrency.Size = new System.Drawing.Size(71, 26);
			this.cbFormatCurrency.TabIndex = 0;
            this.toolTip1.SetToolTip(this.cbFormatCurrency, "This is used to place text on the front of numbers.\r\nUse the ';' to separate the " +
					"text to display for negative and positive  numbers\r\nFor example D;C to dispay D" +
					" when negative and C when 0 or highter ");
			// 
			// tabRanking
			// 
			this.tabRanking.AccessibleDescription = "OutputRanking";
			this.tabRanking.Controls.Add(this.btRankingDelete);
			this.tabRanking.Controls.Add(this.btRankingNew);
			this.tabRanking.Controls.Add(this.grRankingDetails);
			this.tabRanking.Controls.Add(this.lvRanking);
			this.tabRanking.Location = new System.Drawing.Point(4, 25);
			this.tabRanking.Name = "tabRanking";
			this.tabRanking.Padding = new System.Windows.Forms.Padding(3);
			this.tabRanking.Size = new System.Drawing.Size(977, 702);
			this.tabRanking.TabIndex = 4;
			this.tabRanking.Text = "Ranking";
			this.tabRanking.UseVisualStyleBackColor = true;
			// 
			// btRankingDelete
			// 
			this.btRankingDelete.AccessibleDescription = "Delete";
			this.btRankingDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btRankingDelete.Location = new System.Drawing.Point(772, 60);
			this.btRankingDelete.Name = "btRankingDelete";
			this.btRankingDelete.Size = new System.Drawing.Size(97, 27);
			this.btRankingDelete.TabIndex = 3;
			this.btRankingDelete.Text = "Delete";
			this.btRankingDelete.UseVisualStyleBackColor = true;
			this.btRankingDelete.Click += new System.EventHandler(this.btRankingDelete_Click);
			// 
			// btRankingNew
			// 
			this.btRankingNew.AccessibleDescription = "ButtonNew";
			this.btRankingNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btRankingNew.Location = new System.Drawing.Point(772, 25);
			this.btRankingNew.Name = "btRankingNew";
			this.btRankingNew.Size = new System.Drawing.Size(97, 27);
			this.btRankingNew.TabIndex = 2;
			this.btRankingNew.Text = "New";
			this.btRankingNew.UseVisualStyleBackColor = true;
			this.btRankingNew.Click += new System.EventHandler(this.btRankingNew_Click);
			// 
			// grRankingDetails
			// 
			this.grRankingDetails.AccessibleDescription = "DetailsInformation";
			this.grRankingDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.grRankingDetails.Controls.Add(this.cbRankingFilterName);
			this.grRankingDetails.Controls.Add(this.lbRankingFilterName);
			this.grRankingDetails.Controls.Add(this.txRankingDescription);
			this.grRankingDetails.Controls.Add(this.lbRankingDescription);
			this.grRankingDetails.Controls.Add(this.grRankingLocation);
			this.grRankingDetails.Location = new System.Drawing.Point(18, 252);
			this.grRankingDetails.Name = "grRankingDetails";
			this.grRankingDetails.Size = new System.Drawing.Size(743, 163);
			this.grRankingDetails.TabIndex = 1;
			this.grRankingDetails.TabStop = false;
			this.grRankingDetails.Text = "Details";
			// 
			// cbRankingFilterName
			// 
			this.cbRankingFilterName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbRankingFilterName.FormattingEnabled = true;
			this.cbRankingFilterName.Location = new System.Drawing.Point(250, 113);
			this.cbRankingFilterName.Name = "cbRankingFilterName";
			this.cbRankingFilterName.Size = new System.Drawing.Size(396, 24);
			this.cbRankingFilterName.TabIndex = 4;
			this.cbRankingFilterName.SelectedIndexChanged += new System.EventHandler(this.cbRankingFilterName_SelectedIndexChanged);
			// 
			// lbRankingFilterName
			// 
			this.lbRankingFilterName.AccessibleDescription = "FilterName";
			this.lbRankingFilterName.AutoSize = true;
			this.lbRankingFilterName.Location = new System.Drawing.Point(245, 90);
			this.lbRankingFilterName.Name = "lbRankingFilterName";
			this.lbRankingFilterName.Size = new System.Drawing.Size(80, 17);
			this.lbRankingFilterName.TabIndex = 3;
			this.lbRankingFilterName.Text = "Filter Name";
			// 
			// txRankingDescription
			// 
			this.txRankingDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txRankingDescription.Location = new System.Drawing.Point(248, 50);
			this.txRankingDescription.Name = "txRankingDescription";
			this.txRankingDescription.Size = new System.Drawing.Size(467, 22);
			this.txRankingDescription.TabIndex = 2;
			this.txRankingDescription.TextChanged += new System.EventHandler(this.txRankingDescription_TextChanged);
			// 
			// lbRankingDescription
			// 
			this.lbRankingDescription.AccessibleDescription = "Description";
			this.lbRankingDescription.AutoSize = true;
			this.lbRankingDescription.Location = new System.Drawing.Point(245, 30);
			this.lbRankingDescription.Name = "lbRankingDescription";
			this.lbRankingDescription.Size = new System.Drawing.Size(79, 17);
			this.lbRankingDescription.TabIndex = 1;
			this.lbRankingDescription.Text = "Description";
			// 
			// grRankingLocation
			// 
			this.grRankingLocation.AccessibleDescription = "Location";
			this.grRankingLocation.Controls.Add(this.opRankingLocationDefault);
			this.grRankingLocation.Controls.Add(this.opRankingLocationBottom);
			this.grRankingLocation.Controls.Add(this.opRankingLocationTop);
			this.grRankingLocation.Location = new System.Drawing.Point(15, 28);
			this.grRankingLocation.Name = "grRankingLocation";
			this.grRankingLocation.Size = new System.Drawing.Size(198, 120);
			this.grRankingLocation.TabIndex = 0;
			this.grRankingLocation.TabStop = false;
			this.grRankingLocation.Text = "Location";
			// 
			// opRankingLocationDefault
			// 
			this.opRankingLocationDefault.AccessibleDescription = "Default";
			this.opRankingLocationDefault.AutoSize = true;
			this.opRankingLocationDefault.Location = new System.Drawing.Point(17, 25);
			this.opRankingLocationDefault.Name = "opRankingLocationDefault";
			this.opRankingLocationDefault.Size = new System.Drawing.Size(74, 21);
			this.opRankingLocationDefault.TabIndex = 2;
			this.opRankingLocationDefault.TabStop = true;
			this.opRankingLocationDefault.Text = "Default";
			this.opRankingLocationDefault.UseVisualStyleBackColor = true;
			this.opRankingLocationDefault.CheckedChanged += new System.EventHandler(this.opRankingLocationDefault_CheckedChanged);
			// 
			// opRankingLocationBottom
			// 
			this.opRankingLocationBottom.AccessibleDescription = "LocationBottom";
			this.opRankingLocationBottom.AutoSize = true;
			this.opRankingLocationBottom.Location = new System.Drawing.Point(17, 82);
			this.opRankingLocationBottom.Name = "opRankingLocationBottom";
			this.opRankingLocationBottom.Size = new System.Drawing.Size(73, 21);
			this.opRankingLocationBottom.TabIndex = 1;
			this.opRankingLocationBottom.TabStop = true;
			this.opRankingLocationBottom.Text = "Bottom";
			this.opRankingLocationBottom.UseVisualStyleBackColor = true;
			this.opRankingLocationBottom.CheckedChanged += new System.EventHandler(this.opRankingLocationBottom_CheckedChanged);
			// 
			// opRankingLocationTop
			// 
			this.opRankingLocationTop.AccessibleDescription = "LocationTop";
			this.opRankingLocationTop.AutoSize = true;
			this.opRankingLocationTop.Location = new System.Drawing.Point(17, 53);
			this.opRankingLocationTop.Name = "opRankingLocationTop";
			this.opRankingLocationTop.Size = new System.Drawing.Size(54, 21);
			this.opRankingLocationTop.TabIndex = 0;
			this.opRankingLocationTop.TabStop = true;
			this.opRankingLocationTop.Text = "Top";
			this.opRankingLocationTop.UseVisualStyleBackColor = true;
			this.opRankingLocationTop.CheckedChanged += new System.EventHandler(this.opRankingLocationTop_CheckedChanged);
			// 
			// lvRanking
			// 
			this.lvRanking.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lvRanking.Location = new System.Drawing.Point(17, 25);
			this.lvRanking.Name = "lvRanking";
			this.lvRanking.Size = new System.Drawing.Size(744, 191);
			this.lvRanking.TabIndex = 0;
			this.lvRanking.UseCompatibleStateImageBehavior = false;
			this.lvRanking.SelectedIndexChanged += new System.EventHandler(this.lvRanking_SelectedIndexChanged);
			this.lvRanking.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lvRanking_MouseUp);
			// 
			// btOK
			// 
			this.btOK.AccessibleDescription = "ButtonOK";
			this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btOK.Location = new System.Drawing.Point(842, 740);
			this.btOK.Name = "btOK";
			this.btOK.Size = new System.Drawing.Size(128, 33);
			this.btOK.TabIndex = 5;
			this.btOK.Text = "&OK";
			this.btOK.UseVisualStyleBackColor = true;
			this.btOK.Click += new System.EventHandler(this.btOK_Click);
			// 
			// btHelp
			// 
			this.btHelp.AccessibleDescription = "ButtonHelp";
			this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btHelp.Location = new System.Drawing.Point(15, 740);
			this.btHelp.Name = "btHelp";
			this.btHelp.Size = new System.Drawing.Size(128, 33);
			this.btHelp.TabIndex = 20;
			this.btHelp.Text = "&Help";
			this.btHelp.UseVisualStyleBackColor = true;
			this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
			// 
			// toolTip1
			// 
			this.toolTip1.AutoPopDelay = 9000;
			this.toolTip1.InitialDelay = 500;
			this.toolTip1.ReshowDelay = 100;
			// 
			// txExpressionBuffer
			// 
			this.txExpressionBuffer.BackColor = System.Drawing.Color.Transparent;
			this.txExpressionBuffer.buffer = "";
			this.txExpressionBuffer.Location = new System.Drawing.Point(0, 85);
			this.txExpressionBuffer.Margin = new System.Windows.Forms.Padding(5);
			this.txExpressionBuffer.Name = "txExpressionBuffer";
			this.txExpressionBuffer.Size = new System.Drawing.Size(958, 302);
			this.txExpressionBuffer.TabIndex = 10;
			// 
			// OutputAttribtes
			// 
			this.AccessibleDescription = "OutputAttributes";
			this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(982, 777);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.btHelp);
			this.Controls.Add(this.btOK);
			this.Name = "OutputAttribtes";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Output Attributes";
			this.Load += new System.EventHandler(this.OutputAttribtes_Load);
			this.Shown += new System.EventHandler(this.LookupQueryOutputAttribtes_Shown);
			this.Resize += new System.EventHandler(this.OutputAttribtes_Resize);
			this.tabControl1.ResumeLayout(false);
			this.tabFunctions.ResumeLayout(false);
			this.gpMapping.ResumeLayout(false);
			this.gpMapping.PerformLayout();
			this.gpStringOptions.ResumeLayout(false);
			this.gpStringOptions.PerformLayout();
			this.gpStringSegment.ResumeLayout(false);
			this.gpStringSegment.PerformLayout();
			this.gpDateOptions.ResumeLayout(false);
			this.gpDateOptions.PerformLayout();
			this.gpNumberOptions.ResumeLayout(false);
			this.gpNumberOptions.PerformLayout();
			this.gpScalingFactor.ResumeLayout(false);
			this.gpScalingFactor.PerformLayout();
			this.gpAggregations.ResumeLayout(false);
			this.gpAggregations.PerformLayout();
			this.gpLookupColumns.ResumeLayout(false);
			this.gpLookupColumns.PerformLayout();
			this.grOutputFilters.ResumeLayout(false);
			this.tabGeneral.ResumeLayout(false);
			this.tabGeneral.PerformLayout();
			this.gpVisibility.ResumeLayout(false);
			this.gpVisibility.PerformLayout();
			this.tabEvalExpression.ResumeLayout(false);
			this.splitContainerExpression.Panel1.ResumeLayout(false);
			this.splitContainerExpression.Panel1.PerformLayout();
			this.splitContainerExpression.Panel2.ResumeLayout(false);
			this.splitContainerExpression.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainerExpression)).EndInit();
			this.splitContainerExpression.ResumeLayout(false);
			this.tabSorting.ResumeLayout(false);
			this.gpGroupingOptions.ResumeLayout(false);
			this.gpGroupingOptions.PerformLayout();
			this.tabFormatting.ResumeLayout(false);
			this.tabFormatting.PerformLayout();
			this.grTotalRow.ResumeLayout(false);
			this.grTotalRow.PerformLayout();
			this.grFormatPeriods.ResumeLayout(false);
			this.grFormatPeriods.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.spFormatPeriodsFinStartMonth)).EndInit();
			this.grWidth.ResumeLayout(false);
			this.grWidth.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.spWidth)).EndInit();
			this.grFormatDate.ResumeLayout(false);
			this.grFormatDate.PerformLayout();
			this.grFormatNumber.ResumeLayout(false);
			this.grFormatNumber.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.spFormatNumberDecimalPlaces)).EndInit();
			this.tabRanking.ResumeLayout(false);
			this.grRankingDetails.ResumeLayout(false);
			this.grRankingDetails.PerformLayout();
			this.grRankingLocation.ResumeLayout(false);
			this.grRankingLocation.PerformLayout();
			this.ResumeLayout(false);

        }

		#endregion
	}
}
