using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.Query
{
    public partial class FilterAttributes : Form
    {
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(FilterAttributes));
            this.btOK = new Button();
            this.imageListMain = new ImageList(this.components);
            this.btCancel = new Button();
            this.tabAttributes = new TabControl();
            this.tbQuerySettings = new TabPage();
            this.cbLocalDatasetAffinity = new ComboBox();
            this.lbLocalDatasetAffinity = new Label();
            this.ckSuppressTotalRow = new CheckBox();
            this.cbTotalCaption = new ComboBox();
            this.lbTableTotalCaption = new Label();
            this.ckSuppressZeroRows = new CheckBox();
            this.ckCacheResults = new CheckBox();
            this.grCacheRefresh = new GroupBox();
            this.spRefreshSeconds = new NumericUpDown();
            this.lbRefreshSeconds = new Label();
            this.spRefreshMinutes = new NumericUpDown();
            this.lbRefreshMinutes = new Label();
            this.spRefreshHours = new NumericUpDown();
            this.lbRefreshHours = new Label();
            this.spRefreshDays = new NumericUpDown();
            this.lbRefreshDays = new Label();
            this.spSuppressReportingColumnsUpTo = new NumericUpDown();
            this.ckSuppressReportingColumns = new CheckBox();
            this.ckDistinctMode = new CheckBox();
            this.gpTop = new GroupBox();
            this.upTopPercentage = new NumericUpDown();
            this.lbTopPercentage = new Label();
            this.upTopRows = new NumericUpDown();
            this.opTopNone = new RadioButton();
            this.opTopPercent = new RadioButton();
            this.opTopRows = new RadioButton();
            this.tbFilterAtttributes = new TabPage();
            this.gpBehaviour = new GroupBox();
            this.ckBehaviourHidden = new CheckBox();
            this.opBehaviourSingle = new RadioButton();
            this.opBehaviourDefault = new RadioButton();
            this.ckPromptOnly = new CheckBox();
            this.lbSysFieldLabel = new Label();
            this.gpFilterOther = new GroupBox();
            this.ckFilterValueListBasedOnDescription = new CheckBox();
            this.txFilterWhenBlankUseDefault = new ComboBox();
            this.ckFilterWhenBlankUseDefault = new CheckBox();
            this.ckFilterMappingExclude = new CheckBox();
            this.ckSeriesUseLookup = new CheckBox();
            this.ckRemoveAllFromLookups = new CheckBox();
            this.ckCaseInsensitive = new CheckBox();
            this.ckApplyToSqlJoin = new CheckBox();
            this.ckMandatory = new CheckBox();
            this.gpFilterOptions = new GroupBox();
            this.ckWildCardSearch = new CheckBox();
            this.label4 = new Label();
            this.label3 = new Label();
            this.txCheckBoxNo = new TextBox();
            this.txCheckBoxYes = new TextBox();
            this.opPromptCheckbox = new RadioButton();
            this.ckFilterLock = new CheckBox();
            this.txFilterWidth = new TextBox();
            this.txComments = new TextBox();
            this.lbFilterWidth = new Label();
            this.opPromptsDefault = new RadioButton();
            this.opPromptShowInPicklist = new RadioButton();
            this.opPromptsAutoComplete = new RadioButton();
            this.gpPickListCustom = new GroupBox();
            this.ckShowInPicklistStatic = new CheckBox();
            this.ckShowInPicklistAllowAnyValues = new CheckBox();
            this.ckShowInPicklistMultiSelect = new CheckBox();
            this.lbFilterPickListCustomList = new Label();
            this.ckShowInPicklistShowDescription = new CheckBox();
            this.btPicklistCustomEdit = new Button();
            this.txPickListCustom = new TextBox();
            this.lbComments = new Label();
            this.txDescription = new TextBox();
            this.txName = new TextBox();
            this.txValue2 = new TextBox();
            this.txValue1 = new TextBox();
            this.gpSubQueries = new GroupBox();
            this.opSubQueryLookupRestricts = new RadioButton();
            this.ckSubQueryLookupUseFirstValue = new CheckBox();
            this.opSubQueryForLookup = new RadioButton();
            this.opSubQueryDefault = new RadioButton();
            this.btSubQueryEdit = new Button();
            this.btSubQueryDelete = new Button();
            this.btValue2ExpressionLookup = new Button();
            this.btValue1ExpressionLookup = new Button();
            this.lbDescription = new Label();
            this.lbName = new Label();
            this.lbValue2 = new Label();
            this.LbValue = new Label();
            this.cbOperators = new ComboBox();
            this.lbOperators = new Label();
            this.gpFilterLogicOps = new GroupBox();
            this.opLogicOpAnd = new RadioButton();
            this.opLogicOpOr = new RadioButton();
            this.opLogicOpAuto = new RadioButton();
            this.gpFilterGrouping = new GroupBox();
            this.upGroupingBracketsClose = new NumericUpDown();
            this.upGroupingBracketsOpen = new NumericUpDown();
            this.label2 = new Label();
            this.label1 = new Label();
            this.tbFilterFunctions = new TabPage();
            this.grFilterPane = new GroupBox();
            this.cbFilterPanelComponent = new ComboBox();
            this.lbFilterPanelComponent = new Label();
            this.txFormatCustom = new ComboBox();
            this.cbFilterPaneState = new ComboBox();
            this.label8 = new Label();
            this.lbCustomPaneFormat = new Label();
            this.gpPeriodOptions = new GroupBox();
            this.opPeriodOptionsCustom = new RadioButton();
            this.opPeriodOptionsDefault = new RadioButton();
            this.label5 = new Label();
            this.spPeriodOptionsFinStartMonth = new NumericUpDown();
            this.label7 = new Label();
            this.lbFormatPeriodPreview = new Label();
            this.label6 = new Label();
            this.cbPeriodOptionsFormat = new ComboBox();
            this.gpHaving = new GroupBox();
            this.opHavingAverageDistinct = new RadioButton();
            this.opHavingCountDistinct = new RadioButton();
            this.opHavingSumDistinct = new RadioButton();
            this.opHavingAverage = new RadioButton();
            this.opHavingMax = new RadioButton();
            this.opHavingMin = new RadioButton();
            this.opHavingCount = new RadioButton();
            this.opHavingSum = new RadioButton();
            this.opHavingNone = new RadioButton();
            this.gpStringOptions = new GroupBox();
            this.gpStringSegment = new GroupBox();
            this.txStringSubStringLength = new TextBox();
            this.txStringSubstringPosition = new TextBox();
            this.lbStringSubStringLength = new Label();
            this.lbStringSubstringPosition = new Label();
            this.opStringSubString = new RadioButton();
            this.opStringNone = new RadioButton();
            this.gpDateOptions = new GroupBox();
            this.opDateTimeUtc = new RadioButton();
            this.opDateWeekMonday = new RadioButton();
            this.opDateWeekSunday = new RadioButton();
            this.opDateTime = new RadioButton();
            this.opHourPart = new RadioButton();
            this.opTimePart = new RadioButton();
            this.opDatePart = new RadioButton();
            this.opDateYearMonth = new RadioButton();
            this.opDateYearQuarter = new RadioButton();
            this.opDateWeekDay = new RadioButton();
            this.opDateQuarter = new RadioButton();
            this.opDateDayOfYear = new RadioButton();
            this.opDateDay = new RadioButton();
            this.opDateWeek = new RadioButton();
            this.opDateMonth = new RadioButton();
            this.opDateYear = new RadioButton();
            this.opDateNone = new RadioButton();
            this.btHelp = new Button();
            this.toolTip1 = new ToolTip(this.components);
            this.tabAttributes.SuspendLayout();
            this.tbQuerySettings.SuspendLayout();
            this.grCacheRefresh.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spRefreshSeconds)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spRefreshMinutes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spRefreshHours)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spRefreshDays)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spSuppressReportingColumnsUpTo)).BeginInit();
            this.gpTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upTopPercentage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.upTopRows)).BeginInit();
            this.tbFilterAtttributes.SuspendLayout();
            this.gpBehaviour.SuspendLayout();
            this.gpFilterOther.SuspendLayout();
            this.gpFilterOptions.SuspendLayout();
            this.gpPickListCustom.SuspendLayout();
            this.gpSubQueries.SuspendLayout();
            this.gpFilterLogicOps.SuspendLayout();
            this.gpFilterGrouping.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upGroupingBracketsClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.upGroupingBracketsOpen)).BeginInit();
            this.tbFilterFunctions.SuspendLayout();
            this.grFilterPane.SuspendLayout();
            this.gpPeriodOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spPeriodOptionsFinStartMonth)).BeginInit();
            this.gpHaving.SuspendLayout();
            this.gpStringOptions.SuspendLayout();
            this.gpStringSegment.SuspendLayout();
            this.gpDateOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // btOK
            // 
            this.btOK.AccessibleDescription = "ButtonOK";
            this.btOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btOK.Location = new Point(642, 712);
            this.btOK.Name = "btOK";
            this.btOK.Size = new Size(128, 33);
            this.btOK.TabIndex = 6;
            this.btOK.Text = "&OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new global::System.EventHandler(this.btOK_Click);
            // 
            // imageListMain
            // 
            this.imageListMain.ColorDepth = ColorDepth.Depth32Bit;
            this.imageListMain.ImageSize = new Size(16, 16);
            this.imageListMain.TransparentColor = Color.Transparent;
            // 
            // btCancel
            // 
            this.btCancel.AccessibleDescription = "ButtonCancel";
            this.btCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btCancel.Location = new Point(783, 712);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new Size(128, 33);
            this.btCancel.TabIndex = 13;
            this.btCancel.Text = "&Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new global::System.EventHandler(this.btCancel_Click);
            // 
            // tabAttributes
            // 
            this.tabAttributes.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.tabAttributes.Controls.Add(this.tbQuerySettings);
            this.tabAttributes.Controls.Add(this.tbFilterAtttributes);
            this.tabAttributes.Controls.Add(this.tbFilterFunctions);
            this.tabAttributes.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.tabAttributes.Location = new Point(4, 4);
            this.tabAttributes.Name = "tabAttributes";
            this.tabAttributes.SelectedIndex = 0;
            this.tabAttributes.Size = new Size(918, 702);
            this.tabAttributes.TabIndex = 18;
            // 
            // tbQuerySettings
            // 
            this.tbQuerySettings.AccessibleDescription = "GeneralInformation";
            this.tbQuerySettings.Controls.Add(this.cbLocalDatasetAffinity);
            this.tbQuerySettings.Controls.Add(this.lbLocalDatasetAffinity);
            this.tbQuerySettings.Controls.Add(this.ckSuppressTotalRow);
            this.tbQuerySettings.Controls.Add(this.cbTotalCaption);
            this.tbQuerySettings.Controls.Add(this.lbTableTotalCaption);
            this.tbQuerySettings.Controls.Add(this.ckSuppressZeroRows);
            this.tbQuerySettings.Controls.Add(this.ckCacheResults);
            this.tbQuerySettings.Controls.Add(this.grCacheRefresh);
            this.tbQuerySettings.Controls.Add(this.spSuppressReportingColumnsUpTo);
            this.tbQuerySettings.Controls.Add(this.ckSuppressReportingColumns);
            this.tbQuerySettings.Controls.Add(this.ckDistinctMode);
            this.tbQuerySettings.Controls.Add(this.gpTop);
            this.tbQuerySettings.Location = new Point(4, 26);
            this.tbQuerySettings.Name = "tbQuerySettings";
            this.tbQuerySettings.Padding = new Padding(3);
            this.tbQuerySettings.Size = new Size(910, 672);
            this.tbQuerySettings.TabIndex = 0;
            this.tbQuerySettings.Text = "General";
            this.tbQuerySettings.UseVisualStyleBackColor = true;
            this.tbQuerySettings.Click += new global::System.EventHandler(this.tbQuerySettings_Click);
            // 
            // cbLocalDatasetAffinity
            // 
            this.cbLocalDatasetAffinity.FormattingEnabled = true;
            this.cbLocalDatasetAffinity.Location = new Point(46, 432);
            this.cbLocalDatasetAffinity.Name = "cbLocalDatasetAffinity";
            this.cbLocalDatasetAffinity.Size = new Size(360, 25);
            this.cbLocalDatasetAffinity.TabIndex = 53;
            // 
            // lbLocalDatasetAffinity
            // 
            this.lbLocalDatasetAffinity.AccessibleDescription = "AffinityLocalDataset";
            this.lbLocalDatasetAffinity.AutoSize = true;
            this.lbLocalDatasetAffinity.Location = new Point(44, 412);
            this.lbLocalDatasetAffinity.Name = "lbLocalDatasetAffinity";
            this.lbLocalDatasetAffinity.Size = new Size(141, 17);
            this.lbLocalDatasetAffinity.TabIndex = 52;
            this.lbLocalDatasetAffinity.Text = "Local Dataset Affinity";
            // 
            // ckSuppressTotalRow
            // 
            this.ckSuppressTotalRow.AccessibleDescription = "TableTotalRowSuppress";
            this.ckSuppressTotalRow.AutoSize = true;
            this.ckSuppressTotalRow.Location = new Point(46, 339);
            this.ckSuppressTotalRow.Name = "ckSuppressTotalRow";
            this.ckSuppressTotalRow.Size = new Size(157, 21);
            this.ckSuppressTotalRow.TabIndex = 51;
            this.ckSuppressTotalRow.Text = "Suppress Total Row";
            this.ckSuppressTotalRow.UseVisualStyleBackColor = true;
            // 
            // cbTotalCaption
            // 
            this.cbTotalCaption.FormattingEnabled = true;
            this.cbTotalCaption.Location = new Point(260, 370);
            this.cbTotalCaption.Name = "cbTotalCaption";
            this.cbTotalCaption.Size = new Size(146, 25);
            this.cbTotalCaption.TabIndex = 50;
            // 
            // lbTableTotalCaption
            // 
            this.lbTableTotalCaption.AccessibleDescription = "TableTotalRowCaption";
            this.lbTableTotalCaption.AutoSize = true;
            this.lbTableTotalCaption.Location = new Point(44, 372);
            this.lbTableTotalCaption.Name = "lbTableTotalCaption";
            this.lbTableTotalCaption.Size = new Size(92, 17);
            this.lbTableTotalCaption.TabIndex = 49;
            this.lbTableTotalCaption.Text = "Total Caption";
            // 
            // ckSuppressZeroRows
            // 
            this.ckSuppressZeroRows.AccessibleDescription = "RowDataSuppressZeroRows";
            this.ckSuppressZeroRows.AutoSize = true;
            this.ckSuppressZeroRows.Location = new Point(47, 220);
            this.ckSuppressZeroRows.Name = "ckSuppressZeroRows";
            this.ckSuppressZeroRows.Size = new Size(162, 21);
            this.ckSuppressZeroRows.TabIndex = 23;
            this.ckSuppressZeroRows.Text = "Suppress Zero Rows";
            this.toolTip1.SetToolTip(this.ckSuppressZeroRows, "Will remove a row in a Report if all the numeric values are zero");
            this.ckSuppressZeroRows.UseVisualStyleBackColor = true;
            // 
            // ckCacheResults
            // 
            this.ckCacheResults.AutoSize = true;
            this.ckCacheResults.Enabled = false;
            this.ckCacheResults.Location = new Point(542, 37);
            this.ckCacheResults.Name = "ckCacheResults";
            this.ckCacheResults.Size = new Size(196, 21);
            this.ckCacheResults.TabIndex = 21;
            this.ckCacheResults.Text = "Enable Caching of Results";
            this.ckCacheResults.UseVisualStyleBackColor = true;
            this.ckCacheResults.Visible = false;
            this.ckCacheResults.CheckedChanged += new global::System.EventHandler(ckCacheResults_CheckedChanged);
            // 
            // grCacheRefresh
            // 
            this.grCacheRefresh.Controls.Add(this.spRefreshSeconds);
            this.grCacheRefresh.Controls.Add(this.lbRefreshSeconds);
            this.grCacheRefresh.Controls.Add(this.spRefreshMinutes);
            this.grCacheRefresh.Controls.Add(this.lbRefreshMinutes);
            this.grCacheRefresh.Controls.Add(this.spRefreshHours);
            this.grCacheRefresh.Controls.Add(this.lbRefreshHours);
            this.grCacheRefresh.Controls.Add(this.spRefreshDays);
            this.grCacheRefresh.Controls.Add(this.lbRefreshDays);
            this.grCacheRefresh.Enabled = false;
            this.grCacheRefresh.Location = new Point(542, 67);
            this.grCacheRefresh.Name = "grCacheRefresh";
            this.grCacheRefresh.Size = new Size(302, 203);
            this.grCacheRefresh.TabIndex = 22;
            this.grCacheRefresh.TabStop = false;
            this.grCacheRefresh.Text = "Refresh Cache when older than";
            this.grCacheRefresh.Visible = false;
            // 
            // spRefreshSeconds
            // 
            this.spRefreshSeconds.Location = new Point(107, 140);
            this.spRefreshSeconds.Name = "spRefreshSeconds";
            this.spRefreshSeconds.Size = new Size(52, 23);
            this.spRefreshSeconds.TabIndex = 12;
            // 
            // lbRefreshSeconds
            // 
            this.lbRefreshSeconds.AutoSize = true;
            this.lbRefreshSeconds.Location = new Point(22, 142);
            this.lbRefreshSeconds.Name = "lbRefreshSeconds";
            this.lbRefreshSeconds.Size = new Size(63, 17);
            this.lbRefreshSeconds.TabIndex = 24;
            this.lbRefreshSeconds.Text = "Seconds";
            // 
            // spRefreshMinutes
            // 
            this.spRefreshMinutes.Location = new Point(107, 107);
            this.spRefreshMinutes.Name = "spRefreshMinutes";
            this.spRefreshMinutes.Size = new Size(52, 23);
            this.spRefreshMinutes.TabIndex = 11;
            // 
            // lbRefreshMinutes
            // 
            this.lbRefreshMinutes.AutoSize = true;
            this.lbRefreshMinutes.Location = new Point(22, 110);
            this.lbRefreshMinutes.Name = "lbRefreshMinutes";
            this.lbRefreshMinutes.Size = new Size(57, 17);
            this.lbRefreshMinutes.TabIndex = 22;
            this.lbRefreshMinutes.Text = "Minutes";
            // 
            // spRefreshHours
            // 
            this.spRefreshHours.Location = new Point(107, 75);
            this.spRefreshHours.Name = "spRefreshHours";
            this.spRefreshHours.Size = new Size(52, 23);
            this.spRefreshHours.TabIndex = 10;
            // 
            // lbRefreshHours
            // 
            this.lbRefreshHours.AutoSize = true;
            this.lbRefreshHours.Location = new Point(22, 77);
            this.lbRefreshHours.Name = "lbRefreshHours";
            this.lbRefreshHours.Size = new Size(46, 17);
            this.lbRefreshHours.TabIndex = 20;
            this.lbRefreshHours.Text = "Hours";
            // 
            // spRefreshDays
            // 
            this.spRefreshDays.Location = new Point(107, 42);
            this.spRefreshDays.Maximum = new decimal(new int[] {
        1000,
        0,
        0,
        0});
            this.spRefreshDays.Name = "spRefreshDays";
            this.spRefreshDays.Size = new Size(52, 23);
            this.spRefreshDays.TabIndex = 9;
            // 
            // lbRefreshDays
            // 
            this.lbRefreshDays.AutoSize = true;
            this.lbRefreshDays.Location = new Point(22, 45);
            this.lbRefreshDays.Name = "lbRefreshDays";
            this.lbRefreshDays.Size = new Size(40, 17);
            this.lbRefreshDays.TabIndex = 18;
            this.lbRefreshDays.Text = "Days";
            // 
            // spSuppressReportingColumnsUpTo
            // 
            this.spSuppressReportingColumnsUpTo.Location = new Point(263, 287);
            this.spSuppressReportingColumnsUpTo.Maximum = new decimal(new int[] {
        10,
        0,
        0,
        0});
            this.spSuppressReportingColumnsUpTo.Minimum = new decimal(new int[] {
        1,
        0,
        0,
        0});
            this.spSuppressReportingColumnsUpTo.Name = "spSuppressReportingColumnsUpTo";
            this.spSuppressReportingColumnsUpTo.Size = new Size(53, 23);
            this.spSuppressReportingColumnsUpTo.TabIndex = 5;
            this.spSuppressReportingColumnsUpTo.Value = new decimal(new int[] {
        1,
        0,
        0,
        0});
            // 
            // ckSuppressReportingColumns
            // 
            this.ckSuppressReportingColumns.AccessibleDescription = "RowDataClearRepeatingUpToColumn|RowDataClearRepeatingUpToColumnHint";
            this.ckSuppressReportingColumns.AutoSize = true;
            this.ckSuppressReportingColumns.Location = new Point(47, 260);
            this.ckSuppressReportingColumns.Name = "ckSuppressReportingColumns";
            this.ckSuppressReportingColumns.Size = new Size(284, 21);
            this.ckSuppressReportingColumns.TabIndex = 2;
            this.ckSuppressReportingColumns.Text = "Suppress repeating values up to column";
            this.toolTip1.SetToolTip(this.ckSuppressReportingColumns, "When creating Reports you may want to clear repeating values and only show the values when they change.\r\nThis can make the Report easier to read");
            this.ckSuppressReportingColumns.UseVisualStyleBackColor = true;
            this.ckSuppressReportingColumns.CheckedChanged += new global::System.EventHandler(ckSuppressReportingColumns_CheckedChanged);
            // 
            // ckDistinctMode
            // 
            this.ckDistinctMode.AccessibleDescription = "RowDataSqlDistinctValues|RowDataSqlDistinctValuesHint";
            this.ckDistinctMode.AutoSize = true;
            this.ckDistinctMode.Location = new Point(47, 185);
            this.ckDistinctMode.Name = "ckDistinctMode";
            this.ckDistinctMode.Size = new Size(123, 21);
            this.ckDistinctMode.TabIndex = 1;
            this.ckDistinctMode.Text = "Distinct Values";
            this.toolTip1.SetToolTip(this.ckDistinctMode, "Distinct Values can be used to remove duplicate rows in a Report");
            this.ckDistinctMode.UseVisualStyleBackColor = true;
            // 
            // gpTop
            // 
            this.gpTop.AccessibleDescription = "RowDataSqlTopOptions";
            this.gpTop.Controls.Add(this.upTopPercentage);
            this.gpTop.Controls.Add(this.lbTopPercentage);
            this.gpTop.Controls.Add(this.upTopRows);
            this.gpTop.Controls.Add(this.opTopNone);
            this.gpTop.Controls.Add(this.opTopPercent);
            this.gpTop.Controls.Add(this.opTopRows);
            this.gpTop.Location = new Point(18, 20);
            this.gpTop.Name = "gpTop";
            this.gpTop.Size = new Size(423, 142);
            this.gpTop.TabIndex = 0;
            this.gpTop.TabStop = false;
            this.gpTop.Text = "Top Options";
            // 
            // upTopPercentage
            // 
            this.upTopPercentage.Location = new Point(245, 93);
            this.upTopPercentage.Minimum = new decimal(new int[] {
        1,
        0,
        0,
        0});
            this.upTopPercentage.Name = "upTopPercentage";
            this.upTopPercentage.Size = new Size(62, 23);
            this.upTopPercentage.TabIndex = 4;
            this.upTopPercentage.Value = new decimal(new int[] {
        1,
        0,
        0,
        0});
            // 
            // lbTopPercentage
            // 
            this.lbTopPercentage.AutoSize = true;
            this.lbTopPercentage.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.lbTopPercentage.Location = new Point(242, 95);
            this.lbTopPercentage.Name = "lbTopPercentage";
            this.lbTopPercentage.Size = new Size(24, 20);
            this.lbTopPercentage.TabIndex = 5;
            this.lbTopPercentage.Text = "%";
            // 
            // upTopRows
            // 
            this.upTopRows.Increment = new decimal(new int[] {
        10,
        0,
        0,
        0});
            this.upTopRows.Location = new Point(245, 62);
            this.upTopRows.Maximum = new decimal(new int[] {
        100000000,
        0,
        0,
        0});
            this.upTopRows.Minimum = new decimal(new int[] {
        1,
        0,
        0,
        0});
            this.upTopRows.Name = "upTopRows";
            this.upTopRows.Size = new Size(102, 23);
            this.upTopRows.TabIndex = 3;
            this.upTopRows.ThousandsSeparator = true;
            this.upTopRows.Value = new decimal(new int[] {
        1,
        0,
        0,
        0});
            // 
            // opTopNone
            // 
            this.opTopNone.AccessibleDescription = "RowDataAll";
            this.opTopNone.AutoSize = true;
            this.opTopNone.Location = new Point(28, 37);
            this.opTopNone.Name = "opTopNone";
            this.opTopNone.Size = new Size(82, 21);
            this.opTopNone.TabIndex = 2;
            this.opTopNone.TabStop = true;
            this.opTopNone.Text = "All Rows";
            this.opTopNone.UseVisualStyleBackColor = true;
            this.opTopNone.CheckedChanged += new global::System.EventHandler(opTopNone_CheckedChanged);
            // 
            // opTopPercent
            // 
            this.opTopPercent.AccessibleDescription = "RowDataSqlTopPercentage";
            this.opTopPercent.AutoSize = true;
            this.opTopPercent.Location = new Point(28, 95);
            this.opTopPercent.Name = "opTopPercent";
            this.opTopPercent.Size = new Size(131, 21);
            this.opTopPercent.TabIndex = 1;
            this.opTopPercent.TabStop = true;
            this.opTopPercent.Text = "Top Percentage";
            this.opTopPercent.UseVisualStyleBackColor = true;
            this.opTopPercent.CheckedChanged += new global::System.EventHandler(opTopPercent_CheckedChanged);
            // 
            // opTopRows
            // 
            this.opTopRows.AccessibleDescription = "RowDataSqlTopNumRows|RowDataSqlTopNumRowsHint";
            this.opTopRows.AutoSize = true;
            this.opTopRows.Location = new Point(28, 65);
            this.opTopRows.Name = "opTopRows";
            this.opTopRows.Size = new Size(114, 21);
            this.opTopRows.TabIndex = 0;
            this.opTopRows.TabStop = true;
            this.opTopRows.Text = "Top (n) Rows";
            this.toolTip1.SetToolTip(this.opTopRows, "Restrict the number of rows returned to the first (n) rows");
            this.opTopRows.UseVisualStyleBackColor = true;
            this.opTopRows.CheckedChanged += new global::System.EventHandler(opTopRows_CheckedChanged);
            // 
            // tbFilterAtttributes
            // 
            this.tbFilterAtttributes.AccessibleDescription = "Attributes";
            this.tbFilterAtttributes.Controls.Add(this.gpBehaviour);
            this.tbFilterAtttributes.Controls.Add(this.gpFilterOther);
            this.tbFilterAtttributes.Controls.Add(this.gpFilterOptions);
            this.tbFilterAtttributes.Controls.Add(this.txDescription);
            this.tbFilterAtttributes.Controls.Add(this.txName);
            this.tbFilterAtttributes.Controls.Add(this.txValue2);
            this.tbFilterAtttributes.Controls.Add(this.txValue1);
            this.tbFilterAtttributes.Controls.Add(this.gpSubQueries);
            this.tbFilterAtttributes.Controls.Add(this.btValue2ExpressionLookup);
            this.tbFilterAtttributes.Controls.Add(this.btValue1ExpressionLookup);
            this.tbFilterAtttributes.Controls.Add(this.lbDescription);
            this.tbFilterAtttributes.Controls.Add(this.lbName);
            this.tbFilterAtttributes.Controls.Add(this.lbValue2);
            this.tbFilterAtttributes.Controls.Add(this.LbValue);
            this.tbFilterAtttributes.Controls.Add(this.cbOperators);
            this.tbFilterAtttributes.Controls.Add(this.lbOperators);
            this.tbFilterAtttributes.Controls.Add(this.gpFilterLogicOps);
            this.tbFilterAtttributes.Controls.Add(this.gpFilterGrouping);
            this.tbFilterAtttributes.Location = new Point(4, 26);
            this.tbFilterAtttributes.Name = "tbFilterAtttributes";
            this.tbFilterAtttributes.Padding = new Padding(3);
            this.tbFilterAtttributes.Size = new Size(910, 672);
            this.tbFilterAtttributes.TabIndex = 1;
            this.tbFilterAtttributes.Text = "Attributes";
            this.tbFilterAtttributes.UseVisualStyleBackColor = true;
            // 
            // gpBehaviour
            // 
            this.gpBehaviour.AccessibleDescription = "FilterBehaviour|FilterBehaviourHint";
            this.gpBehaviour.Controls.Add(this.ckBehaviourHidden);
            this.gpBehaviour.Controls.Add(this.opBehaviourSingle);
            this.gpBehaviour.Controls.Add(this.opBehaviourDefault);
            this.gpBehaviour.Controls.Add(this.ckPromptOnly);
            this.gpBehaviour.Controls.Add(this.lbSysFieldLabel);
            this.gpBehaviour.Location = new Point(12, 251);
            this.gpBehaviour.Name = "gpBehaviour";
            this.gpBehaviour.Size = new Size(430, 83);
            this.gpBehaviour.TabIndex = 50;
            this.gpBehaviour.TabStop = false;
            this.gpBehaviour.Text = "Behaviour";
            // 
            // ckBehaviourHidden
            // 
            this.ckBehaviourHidden.AccessibleDescription = "ItemHidden";
            this.ckBehaviourHidden.AutoSize = true;
            this.ckBehaviourHidden.Location = new Point(22, 47);
            this.ckBehaviourHidden.Name = "ckBehaviourHidden";
            this.ckBehaviourHidden.Size = new Size(75, 21);
            this.ckBehaviourHidden.TabIndex = 2;
            this.ckBehaviourHidden.Text = "Hidden";
            this.ckBehaviourHidden.UseVisualStyleBackColor = true;
            this.ckBehaviourHidden.CheckedChanged += new global::System.EventHandler(ckBehaviourHidden_CheckedChanged);
            // 
            // opBehaviourSingle
            // 
            this.opBehaviourSingle.AccessibleDescription = "FilterSingleValuesOnly";
            this.opBehaviourSingle.AutoSize = true;
            this.opBehaviourSingle.Location = new Point(138, 21);
            this.opBehaviourSingle.Name = "opBehaviourSingle";
            this.opBehaviourSingle.Size = new Size(148, 21);
            this.opBehaviourSingle.TabIndex = 1;
            this.opBehaviourSingle.TabStop = true;
            this.opBehaviourSingle.Text = "Single Values Only";
            this.opBehaviourSingle.UseVisualStyleBackColor = true;
            this.opBehaviourSingle.CheckedChanged += new global::System.EventHandler(opBehaviourSingle_CheckedChanged);
            // 
            // opBehaviourDefault
            // 
            this.opBehaviourDefault.AccessibleDescription = "Default";
            this.opBehaviourDefault.AutoSize = true;
            this.opBehaviourDefault.Location = new Point(22, 23);
            this.opBehaviourDefault.Name = "opBehaviourDefault";
            this.opBehaviourDefault.Size = new Size(74, 21);
            this.opBehaviourDefault.TabIndex = 0;
            this.opBehaviourDefault.TabStop = true;
            this.opBehaviourDefault.Text = "Default";
            this.opBehaviourDefault.UseVisualStyleBackColor = true;
            this.opBehaviourDefault.CheckedChanged += new global::System.EventHandler(opBehaviourDefault_CheckedChanged);
            // 
            // ckPromptOnly
            // 
            this.ckPromptOnly.AccessibleDescription = "FilterPromptOnly|FilterPromptOnlyHint";
            this.ckPromptOnly.AutoSize = true;
            this.ckPromptOnly.Location = new Point(138, 47);
            this.ckPromptOnly.Name = "ckPromptOnly";
            this.ckPromptOnly.Size = new Size(143, 21);
            this.ckPromptOnly.TabIndex = 33;
            this.ckPromptOnly.Text = "Prompt Only Filter";
            this.toolTip1.SetToolTip(this.ckPromptOnly, resources.GetString("ckPromptOnly.ToolTip"));
            this.ckPromptOnly.UseVisualStyleBackColor = true;
            // 
            // lbSysFieldLabel
            // 
            this.lbSysFieldLabel.AccessibleDescription = "FilterPromptOnly";
            this.lbSysFieldLabel.AutoSize = true;
            this.lbSysFieldLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lbSysFieldLabel.ForeColor = Color.FromArgb(0, 0, 192);
            this.lbSysFieldLabel.Location = new Point(135, 63);
            this.lbSysFieldLabel.Name = "lbSysFieldLabel";
            this.lbSysFieldLabel.Size = new Size(139, 17);
            this.lbSysFieldLabel.TabIndex = 44;
            this.lbSysFieldLabel.Text = "Prompt Only Filter";
            this.lbSysFieldLabel.Visible = false;
            // 
            // gpFilterOther
            // 
            this.gpFilterOther.AccessibleDescription = "Other";
            this.gpFilterOther.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.gpFilterOther.Controls.Add(this.ckFilterValueListBasedOnDescription);
            this.gpFilterOther.Controls.Add(this.txFilterWhenBlankUseDefault);
            this.gpFilterOther.Controls.Add(this.ckFilterWhenBlankUseDefault);
            this.gpFilterOther.Controls.Add(this.ckFilterMappingExclude);
            this.gpFilterOther.Controls.Add(this.ckSeriesUseLookup);
            this.gpFilterOther.Controls.Add(this.ckRemoveAllFromLookups);
            this.gpFilterOther.Controls.Add(this.ckCaseInsensitive);
            this.gpFilterOther.Controls.Add(this.ckApplyToSqlJoin);
            this.gpFilterOther.Controls.Add(this.ckMandatory);
            this.gpFilterOther.Location = new Point(462, 233);
            this.gpFilterOther.Margin = new Padding(2);
            this.gpFilterOther.Name = "gpFilterOther";
            this.gpFilterOther.Padding = new Padding(2);
            this.gpFilterOther.Size = new Size(432, 201);
            this.gpFilterOther.TabIndex = 49;
            this.gpFilterOther.TabStop = false;
            this.gpFilterOther.Text = "Other";
            // 
            // ckFilterValueListBasedOnDescription
            // 
            this.ckFilterValueListBasedOnDescription.AccessibleDescription = "FilterBasedOnDescriptionInsteadOfCode";
            this.ckFilterValueListBasedOnDescription.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.ckFilterValueListBasedOnDescription.AutoSize = true;
            this.ckFilterValueListBasedOnDescription.Location = new Point(17, 156);
            this.ckFilterValueListBasedOnDescription.Name = "ckFilterValueListBasedOnDescription";
            this.ckFilterValueListBasedOnDescription.Size = new Size(298, 21);
            this.ckFilterValueListBasedOnDescription.TabIndex = 54;
            this.ckFilterValueListBasedOnDescription.Text = "Filter based on description instead of code";
            this.toolTip1.SetToolTip(this.ckFilterValueListBasedOnDescription, resources.GetString("ckFilterValueListBasedOnDescription.ToolTip"));
            this.ckFilterValueListBasedOnDescription.UseVisualStyleBackColor = true;
            // 
            // txFilterWhenBlankUseDefault
            // 
            this.txFilterWhenBlankUseDefault.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.txFilterWhenBlankUseDefault.FormattingEnabled = true;
            this.txFilterWhenBlankUseDefault.Items.AddRange(new object[] {
            "!!!",
            "2099-01-01",
            "<null_or_blank>",
            "<ALL>"});
            this.txFilterWhenBlankUseDefault.Location = new Point(335, 179);
            this.txFilterWhenBlankUseDefault.Name = "txFilterWhenBlankUseDefault";
            this.txFilterWhenBlankUseDefault.Size = new Size(92, 25);
            this.txFilterWhenBlankUseDefault.TabIndex = 53;
            this.txFilterWhenBlankUseDefault.Visible = false;
            // 
            // ckFilterWhenBlankUseDefault
            // 
            this.ckFilterWhenBlankUseDefault.AccessibleDescription = "FilterWhenBlankUseDefault";
            this.ckFilterWhenBlankUseDefault.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.ckFilterWhenBlankUseDefault.AutoSize = true;
            this.ckFilterWhenBlankUseDefault.BackColor = Color.DarkRed;
            this.ckFilterWhenBlankUseDefault.Location = new Point(17, 181);
            this.ckFilterWhenBlankUseDefault.Name = "ckFilterWhenBlankUseDefault";
            this.ckFilterWhenBlankUseDefault.Size = new Size(221, 21);
            this.ckFilterWhenBlankUseDefault.TabIndex = 52;
            this.ckFilterWhenBlankUseDefault.Text = "When blank, use default value";
            this.toolTip1.SetToolTip(this.ckFilterWhenBlankUseDefault, resources.GetString("ckFilterWhenBlankUseDefault.ToolTip"));
            this.ckFilterWhenBlankUseDefault.UseVisualStyleBackColor = false;
            this.ckFilterWhenBlankUseDefault.Visible = false;
            this.ckFilterWhenBlankUseDefault.CheckedChanged += new global::System.EventHandler(ckFilterWhenBlankUseDefault_CheckedChanged);
            // 
            // ckFilterMappingExclude
            // 
            this.ckFilterMappingExclude.AccessibleDescription = "FilterMappingExclude";
            this.ckFilterMappingExclude.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.ckFilterMappingExclude.AutoSize = true;
            this.ckFilterMappingExclude.Location = new Point(17, 134);
            this.ckFilterMappingExclude.Name = "ckFilterMappingExclude";
            this.ckFilterMappingExclude.Size = new Size(172, 21);
            this.ckFilterMappingExclude.TabIndex = 51;
            this.ckFilterMappingExclude.Text = "Exclude Filter Mapping";
            this.toolTip1.SetToolTip(this.ckFilterMappingExclude, "Exclude Filter Mapping codes from the Lookup selection.\r\nThis is useful for Reporting Rows and other reports where\r\nFilter Mapping should be excluded from that style of report.");
            this.ckFilterMappingExclude.UseVisualStyleBackColor = true;
            this.ckFilterMappingExclude.CheckedChanged += new global::System.EventHandler(ckFilterMappingExclude_CheckedChanged);
            // 
            // ckSeriesUseLookup
            // 
            this.ckSeriesUseLookup.AccessibleDescription = "FilterLookupValuesDriveOutSeries";
            this.ckSeriesUseLookup.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.ckSeriesUseLookup.AutoSize = true;
            this.ckSeriesUseLookup.Location = new Point(17, 111);
            this.ckSeriesUseLookup.Name = "ckSeriesUseLookup";
            this.ckSeriesUseLookup.Size = new Size(288, 21);
            this.ckSeriesUseLookup.TabIndex = 50;
            this.ckSeriesUseLookup.Text = "Use Lookup values to drive output series";
            this.toolTip1.SetToolTip(this.ckSeriesUseLookup, resources.GetString("ckSeriesUseLookup.ToolTip"));
            this.ckSeriesUseLookup.UseVisualStyleBackColor = true;
            // 
            // ckRemoveAllFromLookups
            // 
            this.ckRemoveAllFromLookups.AccessibleDescription = "FilterRemoveAllFromLookups";
            this.ckRemoveAllFromLookups.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.ckRemoveAllFromLookups.AutoSize = true;
            this.ckRemoveAllFromLookups.Location = new Point(17, 42);
            this.ckRemoveAllFromLookups.Name = "ckRemoveAllFromLookups";
            this.ckRemoveAllFromLookups.Size = new Size(242, 21);
            this.ckRemoveAllFromLookups.TabIndex = 49;
            this.ckRemoveAllFromLookups.Text = "Remove \'<ALL> All\' from Lookups\r\n";
            this.ckRemoveAllFromLookups.UseVisualStyleBackColor = true;
            // 
            // ckCaseInsensitive
            // 
            this.ckCaseInsensitive.AccessibleDescription = "FilterCaseInsensitive";
            this.ckCaseInsensitive.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.ckCaseInsensitive.AutoSize = true;
            this.ckCaseInsensitive.Location = new Point(17, 65);
            this.ckCaseInsensitive.Name = "ckCaseInsensitive";
            this.ckCaseInsensitive.Size = new Size(132, 21);
            this.ckCaseInsensitive.TabIndex = 20;
            this.ckCaseInsensitive.Text = "Case Insensitive";
            this.ckCaseInsensitive.UseVisualStyleBackColor = true;
            // 
            // ckApplyToSqlJoin
            // 
            this.ckApplyToSqlJoin.AccessibleDescription = "FilterApplyToSQLJoin";
            this.ckApplyToSqlJoin.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.ckApplyToSqlJoin.AutoSize = true;
            this.ckApplyToSqlJoin.Location = new Point(17, 88);
            this.ckApplyToSqlJoin.Name = "ckApplyToSqlJoin";
            this.ckApplyToSqlJoin.Size = new Size(208, 21);
            this.ckApplyToSqlJoin.TabIndex = 48;
            this.ckApplyToSqlJoin.Text = "Apply Filter only to SQL Join";
            this.toolTip1.SetToolTip(this.ckApplyToSqlJoin, resources.GetString("ckApplyToSqlJoin.ToolTip"));
            this.ckApplyToSqlJoin.UseVisualStyleBackColor = true;
            // 
            // ckMandatory
            // 
            this.ckMandatory.AccessibleDescription = "FilterValuesAreMandatory";
            this.ckMandatory.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.ckMandatory.AutoSize = true;
            this.ckMandatory.Location = new Point(17, 19);
            this.ckMandatory.Name = "ckMandatory";
            this.ckMandatory.Size = new Size(307, 21);
            this.ckMandatory.TabIndex = 39;
            this.ckMandatory.Text = "Filter values are mandatory and must be set";
            this.toolTip1.SetToolTip(this.ckMandatory, "This option will prevent the Report being run with blank values");
            this.ckMandatory.UseVisualStyleBackColor = true;
            // 
            // gpFilterOptions
            // 
            this.gpFilterOptions.AccessibleDescription = "WebChannel";
            this.gpFilterOptions.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.gpFilterOptions.Controls.Add(this.txCheckBoxYes);
            this.gpFilterOptions.Controls.Add(this.txCheckBoxNo);
            this.gpFilterOptions.Controls.Add(this.ckWildCardSearch);
            this.gpFilterOptions.Controls.Add(this.label4);
            this.gpFilterOptions.Controls.Add(this.label3);
            this.gpFilterOptions.Controls.Add(this.opPromptCheckbox);
            this.gpFilterOptions.Controls.Add(this.ckFilterLock);
            this.gpFilterOptions.Controls.Add(this.txFilterWidth);
            this.gpFilterOptions.Controls.Add(this.txComments);
            this.gpFilterOptions.Controls.Add(this.lbFilterWidth);
            this.gpFilterOptions.Controls.Add(this.opPromptsDefault);
            this.gpFilterOptions.Controls.Add(this.opPromptShowInPicklist);
            this.gpFilterOptions.Controls.Add(this.opPromptsAutoComplete);
            this.gpFilterOptions.Controls.Add(this.gpPickListCustom);
            this.gpFilterOptions.Controls.Add(this.lbComments);
            this.gpFilterOptions.Location = new Point(11, 340);
            this.gpFilterOptions.Name = "gpFilterOptions";
            this.gpFilterOptions.Size = new Size(430, 332);
            this.gpFilterOptions.TabIndex = 47;
            this.gpFilterOptions.TabStop = false;
            this.gpFilterOptions.Text = "Web Channel";
            this.gpFilterOptions.Enter += new global::System.EventHandler(gpFilterOptions_Enter);
            // 
            // ckWildCardSearch
            // 
            this.ckWildCardSearch.AccessibleDescription = "FilterUseLikeSearch";
            this.ckWildCardSearch.AutoSize = true;
            this.ckWildCardSearch.Location = new Point(210, 22);
            this.ckWildCardSearch.Name = "ckWildCardSearch";
            this.ckWildCardSearch.Size = new Size(157, 21);
            this.ckWildCardSearch.TabIndex = 57;
            this.ckWildCardSearch.Text = "Use wildcard search";
            this.toolTip1.SetToolTip(this.ckWildCardSearch, "By default, the Lookup search will display any item starting with the entered text.\r\nWhen enabled, Wildcard will search for any item containing the entered text.");
            this.ckWildCardSearch.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.AccessibleDescription = "CheckboxTicked";
            this.label4.AutoSize = true;
            this.label4.Font = new Font("Microsoft Sans Serif", 10.2F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.label4.Location = new Point(293, 208);
            this.label4.Name = "label4";
            this.label4.Size = new Size(25, 20);
            this.label4.TabIndex = 56;
            this.label4.Text = "❎";
            this.label4.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label3
            // 
            this.label3.AccessibleDescription = "CheckboxTicked";
            this.label3.AutoSize = true;
            this.label3.Font = new Font("Microsoft Sans Serif", 10.2F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.label3.Location = new Point(171, 208);
            this.label3.Name = "label3";
            this.label3.Size = new Size(25, 20);
            this.label3.TabIndex = 55;
            this.label3.Text = "✅";
            this.label3.TextAlign = ContentAlignment.MiddleRight;
            // 
            // txCheckBoxNo
            // 
            this.txCheckBoxNo.Location = new Point(316, 207);
            this.txCheckBoxNo.Name = "txCheckBoxNo";
            this.txCheckBoxNo.Size = new Size(107, 23);
            this.txCheckBoxNo.TabIndex = 54;
            this.toolTip1.SetToolTip(this.txCheckBoxNo, "Enter the value to return when the checkbox is not ticked.\r\ne.g. No or <ALL> etc");
            // 
            // txCheckBoxYes
            // 
            this.txCheckBoxYes.Location = new Point(202, 207);
            this.txCheckBoxYes.Name = "txCheckBoxYes";
            this.txCheckBoxYes.Size = new Size(85, 23);
            this.txCheckBoxYes.TabIndex = 53;
            this.toolTip1.SetToolTip(this.txCheckBoxYes, "Enter the value to return when the checkbox is ticked.\r\ne.g. Yes or <ALL>");
            // 
            // opPromptCheckbox
            // 
            this.opPromptCheckbox.AccessibleDescription = "Checkbox";
            this.opPromptCheckbox.AutoSize = true;
            this.opPromptCheckbox.Location = new Point(18, 208);
            this.opPromptCheckbox.Name = "opPromptCheckbox";
            this.opPromptCheckbox.Size = new Size(90, 21);
            this.opPromptCheckbox.TabIndex = 52;
            this.opPromptCheckbox.TabStop = true;
            this.opPromptCheckbox.Text = "Checkbox";
            this.toolTip1.SetToolTip(this.opPromptCheckbox, "Display the filter as a checkbox where the values returns will depend on ☑ value or the ☒ value\r\n\r\nThis option only applies to the Web Channel reports.\r\n");
            this.opPromptCheckbox.UseVisualStyleBackColor = true;
            // 
            // ckFilterLock
            // 
            this.ckFilterLock.AccessibleDescription = "Lock";
            this.ckFilterLock.AutoSize = true;
            this.ckFilterLock.Location = new Point(13, 250);
            this.ckFilterLock.Name = "ckFilterLock";
            this.ckFilterLock.Size = new Size(60, 21);
            this.ckFilterLock.TabIndex = 51;
            this.ckFilterLock.Text = "Lock";
            this.toolTip1.SetToolTip(this.ckFilterLock, "Lock the filter input box so the value can be seen but not changed.");
            this.ckFilterLock.UseVisualStyleBackColor = true;
            // 
            // txFilterWidth
            // 
            this.txFilterWidth.AccessibleDescription = "";
            this.txFilterWidth.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.txFilterWidth.Location = new Point(202, 247);
            this.txFilterWidth.Name = "txFilterWidth";
            this.txFilterWidth.Size = new Size(61, 24);
            this.txFilterWidth.TabIndex = 50;
            // 
            // txComments
            // 
            this.txComments.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.txComments.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.txComments.Location = new Point(13, 294);
            this.txComments.MaxLength = 10000;
            this.txComments.Multiline = true;
            this.txComments.Name = "txComments";
            this.txComments.ScrollBars = ScrollBars.Vertical;
            this.txComments.Size = new Size(403, 30);
            this.txComments.TabIndex = 43;
            // 
            // lbFilterWidth
            // 
            this.lbFilterWidth.AccessibleDescription = "SizeWidth|FilterWidthHint";
            this.lbFilterWidth.Location = new Point(125, 250);
            this.lbFilterWidth.Name = "lbFilterWidth";
            this.lbFilterWidth.Size = new Size(66, 17);
            this.lbFilterWidth.TabIndex = 49;
            this.lbFilterWidth.Text = "Width";
            this.lbFilterWidth.TextAlign = ContentAlignment.MiddleRight;
            this.toolTip1.SetToolTip(this.lbFilterWidth, "The filter input box width in pixels.  Leave blank for default.");
            // 
            // opPromptsDefault
            // 
            this.opPromptsDefault.AccessibleDescription = "Default";
            this.opPromptsDefault.AccessibleName = "";
            this.opPromptsDefault.AutoSize = true;
            this.opPromptsDefault.Location = new Point(13, 23);
            this.opPromptsDefault.Name = "opPromptsDefault";
            this.opPromptsDefault.Size = new Size(74, 21);
            this.opPromptsDefault.TabIndex = 48;
            this.opPromptsDefault.TabStop = true;
            this.opPromptsDefault.Text = "Default";
            this.toolTip1.SetToolTip(this.opPromptsDefault, "The default Lookup will allow users to search for values");
            this.opPromptsDefault.UseVisualStyleBackColor = true;
            this.opPromptsDefault.CheckedChanged += new global::System.EventHandler(opPromptsDefault_CheckedChanged);
            // 
            // opPromptShowInPicklist
            // 
            this.opPromptShowInPicklist.AccessibleDescription = "FilterShowAsPickList";
            this.opPromptShowInPicklist.AutoSize = true;
            this.opPromptShowInPicklist.Location = new Point(13, 73);
            this.opPromptShowInPicklist.Name = "opPromptShowInPicklist";
            this.opPromptShowInPicklist.Size = new Size(273, 21);
            this.opPromptShowInPicklist.TabIndex = 47;
            this.opPromptShowInPicklist.TabStop = true;
            this.opPromptShowInPicklist.Text = "Show Filter values in Dropdown Picklist";
            this.toolTip1.SetToolTip(this.opPromptShowInPicklist, resources.GetString("opPromptShowInPicklist.ToolTip"));
            this.opPromptShowInPicklist.UseVisualStyleBackColor = true;
            this.opPromptShowInPicklist.CheckedChanged += new global::System.EventHandler(opPromptShowInPicklist_CheckedChanged);
            // 
            // opPromptsAutoComplete
            // 
            this.opPromptsAutoComplete.AccessibleDescription = "AutoSearch";
            this.opPromptsAutoComplete.AutoSize = true;
            this.opPromptsAutoComplete.Location = new Point(13, 48);
            this.opPromptsAutoComplete.Name = "opPromptsAutoComplete";
            this.opPromptsAutoComplete.Size = new Size(106, 21);
            this.opPromptsAutoComplete.TabIndex = 46;
            this.opPromptsAutoComplete.TabStop = true;
            this.opPromptsAutoComplete.Text = "Auto-search";
            this.toolTip1.SetToolTip(this.opPromptsAutoComplete, resources.GetString("opPromptsAutoComplete.ToolTip"));
            this.opPromptsAutoComplete.UseVisualStyleBackColor = true;
            this.opPromptsAutoComplete.CheckedChanged += new global::System.EventHandler(opPromptsAutoComplete_CheckedChanged);
            // 
            // gpPickListCustom
            // 
            this.gpPickListCustom.AccessibleDescription = "";
            this.gpPickListCustom.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.gpPickListCustom.Controls.Add(this.ckShowInPicklistStatic);
            this.gpPickListCustom.Controls.Add(this.ckShowInPicklistAllowAnyValues);
            this.gpPickListCustom.Controls.Add(this.ckShowInPicklistMultiSelect);
            this.gpPickListCustom.Controls.Add(this.lbFilterPickListCustomList);
            this.gpPickListCustom.Controls.Add(this.ckShowInPicklistShowDescription);
            this.gpPickListCustom.Controls.Add(this.btPicklistCustomEdit);
            this.gpPickListCustom.Controls.Add(this.txPickListCustom);
            this.gpPickListCustom.Location = new Point(18, 88);
            this.gpPickListCustom.Name = "gpPickListCustom";
            this.gpPickListCustom.Size = new Size(405, 112);
            this.gpPickListCustom.TabIndex = 41;
            this.gpPickListCustom.TabStop = false;
            // 
            // ckShowInPicklistStatic
            // 
            this.ckShowInPicklistStatic.AccessibleDescription = "DataStaticList";
            this.ckShowInPicklistStatic.AccessibleName = "";
            this.ckShowInPicklistStatic.AutoSize = true;
            this.ckShowInPicklistStatic.Location = new Point(20, 37);
            this.ckShowInPicklistStatic.Name = "ckShowInPicklistStatic";
            this.ckShowInPicklistStatic.Size = new Size(91, 21);
            this.ckShowInPicklistStatic.TabIndex = 49;
            this.ckShowInPicklistStatic.Text = "Static List";
            this.toolTip1.SetToolTip(this.ckShowInPicklistStatic, "Static lists will not be refreshed once loaded.  \r\nIf you have cascading lookups" +
        " where the list will change based on the values of other filters\r\nthen untick St" +
        "atic List.");
            this.ckShowInPicklistStatic.UseVisualStyleBackColor = true;
            // 
            // ckShowInPicklistAllowAnyValues
            // 
            this.ckShowInPicklistAllowAnyValues.AccessibleDescription = "FilterAllowAnyValues";
            this.ckShowInPicklistAllowAnyValues.AutoSize = true;
            this.ckShowInPicklistAllowAnyValues.Location = new Point(192, 37);
            this.ckShowInPicklistAllowAnyValues.Name = "ckShowInPicklistAllowAnyValues";
            this.ckShowInPicklistAllowAnyValues.Size = new Size(137, 21);
            this.ckShowInPicklistAllowAnyValues.TabIndex = 48;
            this.ckShowInPicklistAllowAnyValues.Text = "Allow Any Values";
            this.toolTip1.SetToolTip(this.ckShowInPicklistAllowAnyValues, "Normally only values in the Drop Down List can be selected but\r\nwith this option " +
        "you can enter any value even if they are not in the list.");
            this.ckShowInPicklistAllowAnyValues.UseVisualStyleBackColor = true;
            this.ckShowInPicklistAllowAnyValues.CheckedChanged += new global::System.EventHandler(ckShowInPicklistAllowAnyValues_CheckedChanged);
            // 
            // ckShowInPicklistMultiSelect
            // 
            this.ckShowInPicklistMultiSelect.AccessibleDescription = "DataMultipleSelect";
            this.ckShowInPicklistMultiSelect.AutoSize = true;
            this.ckShowInPicklistMultiSelect.Location = new Point(192, 11);
            this.ckShowInPicklistMultiSelect.Name = "ckShowInPicklistMultiSelect";
            this.ckShowInPicklistMultiSelect.Size = new Size(121, 21);
            this.ckShowInPicklistMultiSelect.TabIndex = 47;
            this.ckShowInPicklistMultiSelect.Text = "Multiple Select";
            this.toolTip1.SetToolTip(this.ckShowInPicklistMultiSelect, "Allow multiple selection of filter values in the Dropdown List\r\nWhen this option " +
        "is active there is just a single Dropdown shown instead\r\nof a from and to Dropdow" +
        "n list.");
            this.ckShowInPicklistMultiSelect.UseVisualStyleBackColor = true;
            // 
            // lbFilterPickListCustomList
            // 
            this.lbFilterPickListCustomList.AccessibleDescription = "CustomList";
            this.lbFilterPickListCustomList.AutoSize = true;
            this.lbFilterPickListCustomList.Location = new Point(17, 64);
            this.lbFilterPickListCustomList.Name = "lbFilterPickListCustomList";
            this.lbFilterPickListCustomList.Size = new Size(81, 17);
            this.lbFilterPickListCustomList.TabIndex = 46;
            this.lbFilterPickListCustomList.Text = "Custom List";
            this.toolTip1.SetToolTip(this.lbFilterPickListCustomList, resources.GetString("lbFilterPickListCustomList.ToolTip"));
            // 
            // ckShowInPicklistShowDescription
            // 
            this.ckShowInPicklistShowDescription.AccessibleDescription = "DescriptionShow";
            this.ckShowInPicklistShowDescription.AutoSize = true;
            this.ckShowInPicklistShowDescription.Location = new Point(20, 11);
            this.ckShowInPicklistShowDescription.Name = "ckShowInPicklistShowDescription";
            this.ckShowInPicklistShowDescription.Size = new Size(139, 21);
            this.ckShowInPicklistShowDescription.TabIndex = 45;
            this.ckShowInPicklistShowDescription.Text = "Show Description";
            this.toolTip1.SetToolTip(this.ckShowInPicklistShowDescription, "Show the Value and Description if present in the Dropdown list");
            this.ckShowInPicklistShowDescription.UseVisualStyleBackColor = true;
            // 
            // btPicklistCustomEdit
            // 
            this.btPicklistCustomEdit.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btPicklistCustomEdit.Location = new Point(369, 84);
            this.btPicklistCustomEdit.Name = "btPicklistCustomEdit";
            this.btPicklistCustomEdit.Size = new Size(32, 25);
            this.btPicklistCustomEdit.TabIndex = 38;
            this.btPicklistCustomEdit.Text = "...";
            this.btPicklistCustomEdit.UseVisualStyleBackColor = true;
            this.btPicklistCustomEdit.Click += new global::System.EventHandler(btPicklistCustomEdit_Click);
            // 
            // txPickListCustom
            // 
            this.txPickListCustom.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.txPickListCustom.Location = new Point(20, 84);
            this.txPickListCustom.Name = "txPickListCustom";
            this.txPickListCustom.Size = new Size(341, 23);
            this.txPickListCustom.TabIndex = 26;
            // 
            // lbComments
            // 
            this.lbComments.AccessibleDescription = "Comments";
            this.lbComments.AutoSize = true;
            this.lbComments.Location = new Point(10, 274);
            this.lbComments.Name = "lbComments";
            this.lbComments.Size = new Size(74, 17);
            this.lbComments.TabIndex = 42;
            this.lbComments.Text = "Comments";
            // 
            // txDescription
            // 
            this.txDescription.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.txDescription.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.txDescription.Location = new Point(12, 221);
            this.txDescription.Name = "txDescription";
            this.txDescription.Size = new Size(429, 24);
            this.txDescription.TabIndex = 30;
            // 
            // txName
            // 
            this.txName.AccessibleDescription = "|FilterNameHint";
            this.txName.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.txName.Location = new Point(12, 171);
            this.txName.Name = "txName";
            this.txName.Size = new Size(271, 24);
            this.txName.TabIndex = 28;
            // 
            // txValue2
            // 
            this.txValue2.AccessibleDescription = "|FilterValueToOptionsHint";
            this.txValue2.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.txValue2.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.txValue2.Location = new Point(12, 122);
            this.txValue2.Name = "txValue2";
            this.txValue2.Size = new Size(392, 24);
            this.txValue2.TabIndex = 25;
            this.txValue2.TextChanged += new global::System.EventHandler(txValue2_TextChanged);
            // 
            // txValue1
            // 
            this.txValue1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.txValue1.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.txValue1.Location = new Point(12, 77);
            this.txValue1.Name = "txValue1";
            this.txValue1.Size = new Size(391, 24);
            this.txValue1.TabIndex = 23;
            this.txValue1.TextChanged += new global::System.EventHandler(txValue1_TextChanged);
            // 
            // gpSubQueries
            // 
            this.gpSubQueries.AccessibleDescription = "QuerySubFilterBasedOn";
            this.gpSubQueries.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.gpSubQueries.Controls.Add(this.opSubQueryLookupRestricts);
            this.gpSubQueries.Controls.Add(this.ckSubQueryLookupUseFirstValue);
            this.gpSubQueries.Controls.Add(this.opSubQueryForLookup);
            this.gpSubQueries.Controls.Add(this.opSubQueryDefault);
            this.gpSubQueries.Controls.Add(this.btSubQueryEdit);
            this.gpSubQueries.Controls.Add(this.btSubQueryDelete);
            this.gpSubQueries.Location = new Point(462, 439);
            this.gpSubQueries.Name = "gpSubQueries";
            this.gpSubQueries.Size = new Size(432, 231);
            this.gpSubQueries.TabIndex = 38;
            this.gpSubQueries.TabStop = false;
            this.gpSubQueries.Text = "Filter based on Sub Query";
            // 
            // opSubQueryLookupRestricts
            // 
            this.opSubQueryLookupRestricts.AccessibleDescription = "QuerySubFilterUsedForLookupAndRestricts|QuerySubFilterUsedForLookupAndRestHint";
            this.opSubQueryLookupRestricts.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.opSubQueryLookupRestricts.Location = new Point(22, 159);
            this.opSubQueryLookupRestricts.Name = "opSubQueryLookupRestricts";
            this.opSubQueryLookupRestricts.Size = new Size(404, 39);
            this.opSubQueryLookupRestricts.TabIndex = 38;
            this.opSubQueryLookupRestricts.Text = "Sub Query is used for Lookup but also restricts values";
            this.toolTip1.SetToolTip(this.opSubQueryLookupRestricts, resources.GetString("opSubQueryLookupRestricts.ToolTip"));
            this.opSubQueryLookupRestricts.UseVisualStyleBackColor = true;
            this.opSubQueryLookupRestricts.CheckedChanged += new global::System.EventHandler(opSubQueryLookupRestricts_CheckedChanged);
            // 
            // ckSubQueryLookupUseFirstValue
            // 
            this.ckSubQueryLookupUseFirstValue.AccessibleDescription = "FilterUseFirstValueAsDefault";
            this.ckSubQueryLookupUseFirstValue.AutoSize = true;
            this.ckSubQueryLookupUseFirstValue.Location = new Point(52, 198);
            this.ckSubQueryLookupUseFirstValue.Name = "ckSubQueryLookupUseFirstValue";
            this.ckSubQueryLookupUseFirstValue.Size = new Size(186, 21);
            this.ckSubQueryLookupUseFirstValue.TabIndex = 41;
            this.ckSubQueryLookupUseFirstValue.Text = "Use first value as default";
            this.toolTip1.SetToolTip(this.ckSubQueryLookupUseFirstValue, "Use the first value in the Sub Query as the default Filter value that the user see" +
        "s.\r\nThis is handy when using Dropdown Picklists when you want the first item to b" +
        "e the default.");
            this.ckSubQueryLookupUseFirstValue.UseVisualStyleBackColor = true;
            // 
            // opSubQueryForLookup
            // 
            this.opSubQueryForLookup.AccessibleDescription = "QuerySubFilterIsUsedForLookup|QuerySubFilterIsUsedForLookupHint";
            this.opSubQueryForLookup.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.opSubQueryForLookup.AutoSize = true;
            this.opSubQueryForLookup.Location = new Point(22, 138);
            this.opSubQueryForLookup.Name = "opSubQueryForLookup";
            this.opSubQueryForLookup.Size = new Size(316, 21);
            this.opSubQueryForLookup.TabIndex = 37;
            this.opSubQueryForLookup.Text = "Sub Query is used for Lookup value selection";
            this.toolTip1.SetToolTip(this.opSubQueryForLookup, "The Sub Query is used to customize the Lookup");
            this.opSubQueryForLookup.UseVisualStyleBackColor = true;
            this.opSubQueryForLookup.CheckedChanged += new global::System.EventHandler(opSubQueryForLookup_CheckedChanged);
            // 
            // opSubQueryDefault
            // 
            this.opSubQueryDefault.AccessibleDescription = "QuerySubFilterUsesValuesButNoLookup|QuerySubFilterUsesValuesButNoLookupHint";
            this.opSubQueryDefault.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.opSubQueryDefault.AutoSize = true;
            this.opSubQueryDefault.Checked = true;
            this.opSubQueryDefault.Location = new Point(22, 110);
            this.opSubQueryDefault.Name = "opSubQueryDefault";
            this.opSubQueryDefault.Size = new Size(388, 21);
            this.opSubQueryDefault.TabIndex = 36;
            this.opSubQueryDefault.TabStop = true;
            this.opSubQueryDefault.Text = "Filter uses Sub Query values and no Lookup is displayed";
            this.toolTip1.SetToolTip(this.opSubQueryDefault, resources.GetString("opSubQueryDefault.ToolTip"));
            this.opSubQueryDefault.UseVisualStyleBackColor = true;
            this.opSubQueryDefault.CheckedChanged += new global::System.EventHandler(opSubQueryDefault_CheckedChanged);
            // 
            // btSubQueryEdit
            // 
            this.btSubQueryEdit.AccessibleDescription = "ItemCreate|FilterSubQueryHint";
            this.btSubQueryEdit.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btSubQueryEdit.ImageAlign = ContentAlignment.MiddleRight;
            this.btSubQueryEdit.ImageList = this.imageListMain;
            this.btSubQueryEdit.Location = new Point(22, 37);
            this.btSubQueryEdit.Name = "btSubQueryEdit";
            this.btSubQueryEdit.Size = new Size(208, 30);
            this.btSubQueryEdit.TabIndex = 34;
            this.btSubQueryEdit.Text = "Create";
            this.toolTip1.SetToolTip(this.btSubQueryEdit, resources.GetString("btSubQueryEdit.ToolTip"));
            this.btSubQueryEdit.UseVisualStyleBackColor = true;
            this.btSubQueryEdit.Visible = false;
            this.btSubQueryEdit.Click += new global::System.EventHandler(btSubQueryEdit_Click);
            // 
            // btSubQueryDelete
            // 
            this.btSubQueryDelete.AccessibleDescription = "Delete";
            this.btSubQueryDelete.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btSubQueryDelete.ImageAlign = ContentAlignment.MiddleRight;
            this.btSubQueryDelete.Location = new Point(22, 73);
            this.btSubQueryDelete.Name = "btSubQueryDelete";
            this.btSubQueryDelete.Size = new Size(208, 28);
            this.btSubQueryDelete.TabIndex = 35;
            this.btSubQueryDelete.Text = "&Delete";
            this.btSubQueryDelete.UseVisualStyleBackColor = true;
            this.btSubQueryDelete.Click += new global::System.EventHandler(btSubQueryDelete_Click);
            // 
            // btValue2ExpressionLookup
            // 
            this.btValue2ExpressionLookup.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btValue2ExpressionLookup.Location = new Point(410, 122);
            this.btValue2ExpressionLookup.Name = "btValue2ExpressionLookup";
            this.btValue2ExpressionLookup.Size = new Size(32, 25);
            this.btValue2ExpressionLookup.TabIndex = 37;
            this.btValue2ExpressionLookup.Text = "...";
            this.btValue2ExpressionLookup.UseVisualStyleBackColor = true;
            this.btValue2ExpressionLookup.Click += new global::System.EventHandler(btValue2ExpressionLookup_Click);
            // 
            // btValue1ExpressionLookup
            // 
            this.btValue1ExpressionLookup.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btValue1ExpressionLookup.Location = new Point(410, 77);
            this.btValue1ExpressionLookup.Name = "btValue1ExpressionLookup";
            this.btValue1ExpressionLookup.Size = new Size(32, 25);
            this.btValue1ExpressionLookup.TabIndex = 36;
            this.btValue1ExpressionLookup.Text = "...";
            this.btValue1ExpressionLookup.UseVisualStyleBackColor = true;
            this.btValue1ExpressionLookup.Click += new global::System.EventHandler(btValue1ExpressionLookup_Click);
            // 
            // lbDescription
            // 
            this.lbDescription.AccessibleDescription = "Description";
            this.lbDescription.AutoSize = true;
            this.lbDescription.Location = new Point(12, 201);
            this.lbDescription.Name = "lbDescription";
            this.lbDescription.Size = new Size(79, 17);
            this.lbDescription.TabIndex = 29;
            this.lbDescription.Text = "Description";
            // 
            // lbName
            // 
            this.lbName.AccessibleDescription = "FilterName";
            this.lbName.AutoSize = true;
            this.lbName.Location = new Point(12, 151);
            this.lbName.Name = "lbName";
            this.lbName.Size = new Size(80, 17);
            this.lbName.TabIndex = 27;
            this.lbName.Text = "Filter Name";
            this.toolTip1.SetToolTip(this.lbName, "Name Filters so that their values can be referenced by Outputs, Expressions and a" +
        "lso other Filters");
            // 
            // lbValue2
            // 
            this.lbValue2.AccessibleDescription = "Value";
            this.lbValue2.AutoSize = true;
            this.lbValue2.Location = new Point(12, 102);
            this.lbValue2.Name = "lbValue2";
            this.lbValue2.Size = new Size(44, 17);
            this.lbValue2.TabIndex = 26;
            this.lbValue2.Text = "Value";
            this.toolTip1.SetToolTip(this.lbValue2, "To mirror the from value in the to value, use <same_as>");
            // 
            // LbValue
            // 
            this.LbValue.AccessibleDescription = "Value";
            this.LbValue.AutoSize = true;
            this.LbValue.Location = new Point(12, 57);
            this.LbValue.Name = "LbValue";
            this.LbValue.Size = new Size(44, 17);
            this.LbValue.TabIndex = 24;
            this.LbValue.Text = "Value";
            // 
            // cbOperators
            // 
            this.cbOperators.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbOperators.FormattingEnabled = true;
            this.cbOperators.Location = new Point(12, 29);
            this.cbOperators.Name = "cbOperators";
            this.cbOperators.Size = new Size(271, 25);
            this.cbOperators.TabIndex = 22;
            this.cbOperators.SelectedIndexChanged += new global::System.EventHandler(cbOperators_SelectedIndexChanged);
            // 
            // lbOperators
            // 
            this.lbOperators.AccessibleDescription = "FilterOperators";
            this.lbOperators.AutoSize = true;
            this.lbOperators.Location = new Point(12, 7);
            this.lbOperators.Name = "lbOperators";
            this.lbOperators.Size = new Size(72, 17);
            this.lbOperators.TabIndex = 21;
            this.lbOperators.Text = "Operators";
            // 
            // gpFilterLogicOps
            // 
            this.gpFilterLogicOps.AccessibleDescription = "FunctionLogicalOperators|FilterLogicalOperatorsHint";
            this.gpFilterLogicOps.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.gpFilterLogicOps.Controls.Add(this.opLogicOpAnd);
            this.gpFilterLogicOps.Controls.Add(this.opLogicOpOr);
            this.gpFilterLogicOps.Controls.Add(this.opLogicOpAuto);
            this.gpFilterLogicOps.Location = new Point(462, 108);
            this.gpFilterLogicOps.Name = "gpFilterLogicOps";
            this.gpFilterLogicOps.Size = new Size(432, 119);
            this.gpFilterLogicOps.TabIndex = 19;
            this.gpFilterLogicOps.TabStop = false;
            this.gpFilterLogicOps.Text = "Logical Operators";
            this.toolTip1.SetToolTip(this.gpFilterLogicOps, "By default the Query Engine will automatically apply AND OR logic to filters.\r\nTo" +
        " override this logic select OR or AND and then use the Brackets to control the g" +
        "rouping");
            // 
            // opLogicOpAnd
            // 
            this.opLogicOpAnd.AccessibleDescription = "FunctionLogicalOperatorsAND";
            this.opLogicOpAnd.AutoSize = true;
            this.opLogicOpAnd.Location = new Point(17, 82);
            this.opLogicOpAnd.Name = "opLogicOpAnd";
            this.opLogicOpAnd.Size = new Size(58, 21);
            this.opLogicOpAnd.TabIndex = 2;
            this.opLogicOpAnd.TabStop = true;
            this.opLogicOpAnd.Text = "AND";
            this.opLogicOpAnd.UseVisualStyleBackColor = true;
            // 
            // opLogicOpOr
            // 
            this.opLogicOpOr.AccessibleDescription = "FunctionLogicalOperatorsOR";
            this.opLogicOpOr.AutoSize = true;
            this.opLogicOpOr.Location = new Point(17, 54);
            this.opLogicOpOr.Name = "opLogicOpOr";
            this.opLogicOpOr.Size = new Size(50, 21);
            this.opLogicOpOr.TabIndex = 1;
            this.opLogicOpOr.TabStop = true;
            this.opLogicOpOr.Text = "OR";
            this.opLogicOpOr.UseVisualStyleBackColor = true;
            // 
            // opLogicOpAuto
            // 
            this.opLogicOpAuto.AccessibleDescription = "Automatic";
            this.opLogicOpAuto.AutoSize = true;
            this.opLogicOpAuto.Location = new Point(17, 26);
            this.opLogicOpAuto.Name = "opLogicOpAuto";
            this.opLogicOpAuto.Size = new Size(91, 21);
            this.opLogicOpAuto.TabIndex = 0;
            this.opLogicOpAuto.TabStop = true;
            this.opLogicOpAuto.Text = "Automatic";
            this.opLogicOpAuto.UseVisualStyleBackColor = true;
            // 
            // gpFilterGrouping
            // 
            this.gpFilterGrouping.AccessibleDescription = "FilterGrouping|FilterGroupingHint";
            this.gpFilterGrouping.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.gpFilterGrouping.Controls.Add(this.upGroupingBracketsClose);
            this.gpFilterGrouping.Controls.Add(this.upGroupingBracketsOpen);
            this.gpFilterGrouping.Controls.Add(this.label2);
            this.gpFilterGrouping.Controls.Add(this.label1);
            this.gpFilterGrouping.Location = new Point(462, 10);
            this.gpFilterGrouping.Name = "gpFilterGrouping";
            this.gpFilterGrouping.Size = new Size(432, 92);
            this.gpFilterGrouping.TabIndex = 18;
            this.gpFilterGrouping.TabStop = false;
            this.gpFilterGrouping.Text = "Filter Grouping";
            this.toolTip1.SetToolTip(this.gpFilterGrouping, resources.GetString("gpFilterGrouping.ToolTip"));
            // 
            // upGroupingBracketsClose
            // 
            this.upGroupingBracketsClose.Location = new Point(250, 62);
            this.upGroupingBracketsClose.Maximum = new decimal(new int[] {
        10,
        0,
        0,
        0});
            this.upGroupingBracketsClose.Name = "upGroupingBracketsClose";
            this.upGroupingBracketsClose.Size = new Size(70, 23);
            this.upGroupingBracketsClose.TabIndex = 11;
            // 
            // upGroupingBracketsOpen
            // 
            this.upGroupingBracketsOpen.Location = new Point(250, 30);
            this.upGroupingBracketsOpen.Maximum = new decimal(new int[] {
        10,
        0,
        0,
        0});
            this.upGroupingBracketsOpen.Name = "upGroupingBracketsOpen";
            this.upGroupingBracketsOpen.Size = new Size(70, 23);
            this.upGroupingBracketsOpen.TabIndex = 10;
            // 
            // label2
            // 
            this.label2.AccessibleDescription = "FunctionBracketsClosing";
            this.label2.AutoSize = true;
            this.label2.Location = new Point(18, 62);
            this.label2.Name = "label2";
            this.label2.Size = new Size(113, 17);
            this.label2.TabIndex = 9;
            this.label2.Text = "Closing Brackets";
            // 
            // label1
            // 
            this.label1.AccessibleDescription = "FunctionBracketsOpening";
            this.label1.AutoSize = true;
            this.label1.Location = new Point(18, 32);
            this.label1.Name = "label1";
            this.label1.Size = new Size(121, 17);
            this.label1.TabIndex = 8;
            this.label1.Text = "Opening Brackets";
            // 
            // tbFilterFunctions
            // 
            this.tbFilterFunctions.AccessibleDescription = "Functions";
            this.tbFilterFunctions.Controls.Add(this.grFilterPane);
            this.tbFilterFunctions.Controls.Add(this.gpPeriodOptions);
            this.tbFilterFunctions.Controls.Add(this.gpHaving);
            this.tbFilterFunctions.Controls.Add(this.gpStringOptions);
            this.tbFilterFunctions.Controls.Add(this.gpDateOptions);
            this.tbFilterFunctions.Location = new Point(4, 26);
            this.tbFilterFunctions.Name = "tbFilterFunctions";
            this.tbFilterFunctions.Size = new Size(910, 672);
            this.tbFilterFunctions.TabIndex = 2;
            this.tbFilterFunctions.Text = "Functions";
            this.tbFilterFunctions.UseVisualStyleBackColor = true;
            // 
            // grFilterPane
            // 
            this.grFilterPane.AccessibleDescription = "FilterPane";
            this.grFilterPane.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.grFilterPane.Controls.Add(this.cbFilterPanelComponent);
            this.grFilterPane.Controls.Add(this.lbFilterPanelComponent);
            this.grFilterPane.Controls.Add(this.txFormatCustom);
            this.grFilterPane.Controls.Add(this.cbFilterPaneState);
            this.grFilterPane.Controls.Add(this.label8);
            this.grFilterPane.Controls.Add(this.lbCustomPaneFormat);
            this.grFilterPane.Location = new Point(15, 529);
            this.grFilterPane.Name = "grFilterPane";
            this.grFilterPane.Size = new Size(508, 125);
            this.grFilterPane.TabIndex = 77;
            this.grFilterPane.TabStop = false;
            this.grFilterPane.Text = "Filter Pane";
            // 
            // cbFilterPanelComponent
            // 
            this.cbFilterPanelComponent.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbFilterPanelComponent.FormattingEnabled = true;
            this.cbFilterPanelComponent.Items.AddRange(new object[] {
            "Auto",
            "Checkbox",
            "Radio Button",
            "Input Box",
            "Dropdown",
            "Dropdown Multiselect",
            "View Selector",
            "Switch",
            "Password"});
            this.cbFilterPanelComponent.Location = new Point(286, 41);
            this.cbFilterPanelComponent.Name = "cbFilterPanelComponent";
            this.cbFilterPanelComponent.Size = new Size(196, 25);
            this.cbFilterPanelComponent.TabIndex = 50;
            // 
            // lbFilterPanelComponent
            // 
            this.lbFilterPanelComponent.AccessibleDescription = "Component";
            this.lbFilterPanelComponent.AutoSize = true;
            this.lbFilterPanelComponent.Location = new Point(283, 20);
            this.lbFilterPanelComponent.Name = "lbFilterPanelComponent";
            this.lbFilterPanelComponent.Size = new Size(80, 17);
            this.lbFilterPanelComponent.TabIndex = 49;
            this.lbFilterPanelComponent.Text = "Component";
            this.toolTip1.SetToolTip(this.lbFilterPanelComponent, resources.GetString("lbFilterPanelComponent.ToolTip"));
            // 
            // txFormatCustom
            // 
            this.txFormatCustom.FormattingEnabled = true;
            this.txFormatCustom.Items.AddRange(new object[] {
            "%code% - %description%",
            "%description% - %code%",
            "%code% / %description%",
            "%description%",
            "%code%"});
            this.txFormatCustom.Location = new Point(28, 41);
            this.txFormatCustom.Name = "txFormatCustom";
            this.txFormatCustom.Size = new Size(233, 25);
            this.txFormatCustom.TabIndex = 48;
            // 
            // cbFilterPaneState
            // 
            this.cbFilterPaneState.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbFilterPaneState.FormattingEnabled = true;
            this.cbFilterPaneState.Items.AddRange(new object[] {
            "Auto",
            "Expand",
            "Collapse"});
            this.cbFilterPaneState.Location = new Point(27, 89);
            this.cbFilterPaneState.Name = "cbFilterPaneState";
            this.cbFilterPaneState.Size = new Size(121, 25);
            this.cbFilterPaneState.TabIndex = 47;
            // 
            // label8
            // 
            this.label8.AccessibleDescription = "ExpandCollapse";
            this.label8.AutoSize = true;
            this.label8.Location = new Point(24, 69);
            this.label8.Name = "label8";
            this.label8.Size = new Size(121, 17);
            this.label8.TabIndex = 46;
            this.label8.Text = "Expand / Collapse";
            this.toolTip1.SetToolTip(this.label8, resources.GetString("label8.ToolTip"));
            // 
            // lbCustomPaneFormat
            // 
            this.lbCustomPaneFormat.AccessibleDescription = "FormatCustom";
            this.lbCustomPaneFormat.AutoSize = true;
            this.lbCustomPaneFormat.Location = new Point(24, 20);
            this.lbCustomPaneFormat.Name = "lbCustomPaneFormat";
            this.lbCustomPaneFormat.Size = new Size(103, 17);
            this.lbCustomPaneFormat.TabIndex = 44;
            this.lbCustomPaneFormat.Text = "Custom Format";
            this.toolTip1.SetToolTip(this.lbCustomPaneFormat, resources.GetString("lbCustomPaneFormat.ToolTip"));
            // 
            // gpPeriodOptions
            // 
            this.gpPeriodOptions.AccessibleDescription = "PeriodOptions";
            this.gpPeriodOptions.Controls.Add(this.opPeriodOptionsCustom);
            this.gpPeriodOptions.Controls.Add(this.opPeriodOptionsDefault);
            this.gpPeriodOptions.Controls.Add(this.label5);
            this.gpPeriodOptions.Controls.Add(this.spPeriodOptionsFinStartMonth);
            this.gpPeriodOptions.Controls.Add(this.label7);
            this.gpPeriodOptions.Controls.Add(this.lbFormatPeriodPreview);
            this.gpPeriodOptions.Controls.Add(this.label6);
            this.gpPeriodOptions.Controls.Add(this.cbPeriodOptionsFormat);
            this.gpPeriodOptions.Location = new Point(435, 3);
            this.gpPeriodOptions.Name = "gpPeriodOptions";
            this.gpPeriodOptions.Size = new Size(327, 419);
            this.gpPeriodOptions.TabIndex = 76;
            this.gpPeriodOptions.TabStop = false;
            this.gpPeriodOptions.Text = "Period Options";
            // 
            // opPeriodOptionsCustom
            // 
            this.opPeriodOptionsCustom.AccessibleDescription = "Customize";
            this.opPeriodOptionsCustom.AutoSize = true;
            this.opPeriodOptionsCustom.Location = new Point(17, 52);
            this.opPeriodOptionsCustom.Name = "opPeriodOptionsCustom";
            this.opPeriodOptionsCustom.Size = new Size(94, 21);
            this.opPeriodOptionsCustom.TabIndex = 85;
            this.opPeriodOptionsCustom.TabStop = true;
            this.opPeriodOptionsCustom.Text = "Customize";
            this.opPeriodOptionsCustom.UseVisualStyleBackColor = true;
            this.opPeriodOptionsCustom.CheckedChanged += new global::System.EventHandler(opPeriodOptionsCustom_CheckedChanged);
            // 
            // opPeriodOptionsDefault
            // 
            this.opPeriodOptionsDefault.AccessibleDescription = "Default";
            this.opPeriodOptionsDefault.AutoSize = true;
            this.opPeriodOptionsDefault.Location = new Point(17, 22);
            this.opPeriodOptionsDefault.Name = "opPeriodOptionsDefault";
            this.opPeriodOptionsDefault.Size = new Size(74, 21);
            this.opPeriodOptionsDefault.TabIndex = 84;
            this.opPeriodOptionsDefault.TabStop = true;
            this.opPeriodOptionsDefault.Text = "Default";
            this.opPeriodOptionsDefault.UseVisualStyleBackColor = true;
            this.opPeriodOptionsDefault.CheckedChanged += new global::System.EventHandler(opPeriodOptionsDefault_CheckedChanged);
            // 
            // label5
            // 
            this.label5.AccessibleDescription = "FormatDisplay";
            this.label5.AutoSize = true;
            this.label5.Location = new Point(35, 84);
            this.label5.Name = "label5";
            this.label5.Size = new Size(102, 17);
            this.label5.TabIndex = 83;
            this.label5.Text = "Display Format";
            // 
            // spPeriodOptionsFinStartMonth
            // 
            this.spPeriodOptionsFinStartMonth.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.spPeriodOptionsFinStartMonth.Location = new Point(248, 145);
            this.spPeriodOptionsFinStartMonth.Maximum = new decimal(new int[] {
        12,
        0,
        0,
        0});
            this.spPeriodOptionsFinStartMonth.Minimum = new decimal(new int[] {
        1,
        0,
        0,
        0});
            this.spPeriodOptionsFinStartMonth.Name = "spPeriodOptionsFinStartMonth";
            this.spPeriodOptionsFinStartMonth.Size = new Size(56, 24);
            this.spPeriodOptionsFinStartMonth.TabIndex = 82;
            this.spPeriodOptionsFinStartMonth.Value = new decimal(new int[] {
        1,
        0,
        0,
        0});
            this.spPeriodOptionsFinStartMonth.ValueChanged += new global::System.EventHandler(spPeriodOptionsFinStartMonth_ValueChanged);
            // 
            // label7
            // 
            this.label7.AccessibleDescription = "FinancialYearStart";
            this.label7.AutoSize = true;
            this.label7.Location = new Point(35, 144);
            this.label7.Name = "label7";
            this.label7.Size = new Size(132, 17);
            this.label7.TabIndex = 81;
            this.label7.Text = "Financial Year Start";
            // 
            // lbFormatPeriodPreview
            // 
            this.lbFormatPeriodPreview.AutoSize = true;
            this.lbFormatPeriodPreview.ForeColor = Color.FromArgb(0, 0, 192);
            this.lbFormatPeriodPreview.Location = new Point(36, 200);
            this.lbFormatPeriodPreview.Name = "lbFormatPeriodPreview";
            this.lbFormatPeriodPreview.Size = new Size(23, 17);
            this.lbFormatPeriodPreview.TabIndex = 4;
            this.lbFormatPeriodPreview.Text = "---";
            // 
            // label6
            // 
            this.label6.AccessibleDescription = "DataSample";
            this.label6.AutoSize = true;
            this.label6.Location = new Point(36, 173);
            this.label6.Name = "label6";
            this.label6.Size = new Size(55, 17);
            this.label6.TabIndex = 3;
            this.label6.Text = "Sample";
            // 
            // cbPeriodOptionsFormat
            // 
            this.cbPeriodOptionsFormat.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbPeriodOptionsFormat.FormattingEnabled = true;
            this.cbPeriodOptionsFormat.Items.AddRange(new object[] {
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
            this.cbPeriodOptionsFormat.Location = new Point(38, 108);
            this.cbPeriodOptionsFormat.Name = "cbPeriodOptionsFormat";
            this.cbPeriodOptionsFormat.Size = new Size(266, 25);
            this.cbPeriodOptionsFormat.TabIndex = 0;
            this.cbPeriodOptionsFormat.SelectedIndexChanged += new global::System.EventHandler(cbPeriodOptionsFormat_SelectedIndexChanged);
            this.cbPeriodOptionsFormat.TextChanged += new global::System.EventHandler(cbPeriodOptionsFormat_TextChanged);
            // 
            // gpHaving
            // 
            this.gpHaving.AccessibleDescription = "FilterSqlHaving|FilterSqlHavingHint";
            this.gpHaving.Controls.Add(this.opHavingAverageDistinct);
            this.gpHaving.Controls.Add(this.opHavingCountDistinct);
            this.gpHaving.Controls.Add(this.opHavingSumDistinct);
            this.gpHaving.Controls.Add(this.opHavingAverage);
            this.gpHaving.Controls.Add(this.opHavingMax);
            this.gpHaving.Controls.Add(this.opHavingMin);
            this.gpHaving.Controls.Add(this.opHavingCount);
            this.gpHaving.Controls.Add(this.opHavingSum);
            this.gpHaving.Controls.Add(this.opHavingNone);
            this.gpHaving.Location = new Point(354, 15);
            this.gpHaving.Name = "gpHaving";
            this.gpHaving.Size = new Size(327, 297);
            this.gpHaving.TabIndex = 5;
            this.gpHaving.TabStop = false;
            this.gpHaving.Text = "Having";
            this.toolTip1.SetToolTip(this.gpHaving, resources.GetString("gpHaving.ToolTip"));
            // 
            // opHavingAverageDistinct
            // 
            this.opHavingAverageDistinct.AccessibleDescription = "DataDistinctAverage";
            this.opHavingAverageDistinct.AutoSize = true;
            this.opHavingAverageDistinct.Location = new Point(37, 253);
            this.opHavingAverageDistinct.Name = "opHavingAverageDistinct";
            this.opHavingAverageDistinct.Size = new Size(132, 21);
            this.opHavingAverageDistinct.TabIndex = 8;
            this.opHavingAverageDistinct.TabStop = true;
            this.opHavingAverageDistinct.Text = "Distinct Average";
            this.opHavingAverageDistinct.UseVisualStyleBackColor = true;
            // 
            // opHavingCountDistinct
            // 
            this.opHavingCountDistinct.AccessibleDescription = "DataDistinctCount";
            this.opHavingCountDistinct.AutoSize = true;
            this.opHavingCountDistinct.Location = new Point(37, 225);
            this.opHavingCountDistinct.Name = "opHavingCountDistinct";
            this.opHavingCountDistinct.Size = new Size(116, 21);
            this.opHavingCountDistinct.TabIndex = 7;
            this.opHavingCountDistinct.TabStop = true;
            this.opHavingCountDistinct.Text = "Distinct Count";
            this.opHavingCountDistinct.UseVisualStyleBackColor = true;
            // 
            // opHavingSumDistinct
            // 
            this.opHavingSumDistinct.AccessibleDescription = "DataDistinctSum";
            this.opHavingSumDistinct.AutoSize = true;
            this.opHavingSumDistinct.Location = new Point(37, 197);
            this.opHavingSumDistinct.Name = "opHavingSumDistinct";
            this.opHavingSumDistinct.Size = new Size(107, 21);
            this.opHavingSumDistinct.TabIndex = 6;
            this.opHavingSumDistinct.TabStop = true;
            this.opHavingSumDistinct.Text = "Distinct Sum";
            this.opHavingSumDistinct.UseVisualStyleBackColor = true;
            // 
            // opHavingAverage
            // 
            this.opHavingAverage.AccessibleDescription = "DataAverage";
            this.opHavingAverage.AutoSize = true;
            this.opHavingAverage.Location = new Point(37, 167);
            this.opHavingAverage.Name = "opHavingAverage";
            this.opHavingAverage.Size = new Size(82, 21);
            this.opHavingAverage.TabIndex = 5;
            this.opHavingAverage.TabStop = true;
            this.opHavingAverage.Text = "Average";
            this.opHavingAverage.UseVisualStyleBackColor = true;
            // 
            // opHavingMax
            // 
            this.opHavingMax.AccessibleDescription = "DataMaximum";
            this.opHavingMax.AutoSize = true;
            this.opHavingMax.Location = new Point(37, 138);
            this.opHavingMax.Name = "opHavingMax";
            this.opHavingMax.Size = new Size(87, 21);
            this.opHavingMax.TabIndex = 4;
            this.opHavingMax.TabStop = true;
            this.opHavingMax.Text = "Maximum";
            this.opHavingMax.UseVisualStyleBackColor = true;
            // 
            // opHavingMin
            // 
            this.opHavingMin.AccessibleDescription = "DataMinimum";
            this.opHavingMin.AutoSize = true;
            this.opHavingMin.Location = new Point(37, 110);
            this.opHavingMin.Name = "opHavingMin";
            this.opHavingMin.Size = new Size(84, 21);
            this.opHavingMin.TabIndex = 3;
            this.opHavingMin.TabStop = true;
            this.opHavingMin.Text = "Minimum";
            this.opHavingMin.UseVisualStyleBackColor = true;
            // 
            // opHavingCount
            // 
            this.opHavingCount.AccessibleDescription = "DataCount";
            this.opHavingCount.AutoSize = true;
            this.opHavingCount.Location = new Point(37, 82);
            this.opHavingCount.Name = "opHavingCount";
            this.opHavingCount.Size = new Size(66, 21);
            this.opHavingCount.TabIndex = 2;
            this.opHavingCount.TabStop = true;
            this.opHavingCount.Text = "Count";
            this.opHavingCount.UseVisualStyleBackColor = true;
            // 
            // opHavingSum
            // 
            this.opHavingSum.AccessibleDescription = "DataSum";
            this.opHavingSum.AutoSize = true;
            this.opHavingSum.Location = new Point(37, 52);
            this.opHavingSum.Name = "opHavingSum";
            this.opHavingSum.Size = new Size(57, 21);
            this.opHavingSum.TabIndex = 1;
            this.opHavingSum.TabStop = true;
            this.opHavingSum.Text = "Sum";
            this.opHavingSum.UseVisualStyleBackColor = true;
            // 
            // opHavingNone
            // 
            this.opHavingNone.AccessibleDescription = "FunctionNone";
            this.opHavingNone.AutoSize = true;
            this.opHavingNone.Location = new Point(37, 23);
            this.opHavingNone.Name = "opHavingNone";
            this.opHavingNone.Size = new Size(63, 21);
            this.opHavingNone.TabIndex = 0;
            this.opHavingNone.TabStop = true;
            this.opHavingNone.Text = "None";
            this.opHavingNone.UseVisualStyleBackColor = true;
            // 
            // gpStringOptions
            // 
            this.gpStringOptions.AccessibleDescription = "TextOptions|TextOptionsHint";
            this.gpStringOptions.Controls.Add(this.gpStringSegment);
            this.gpStringOptions.Controls.Add(this.opStringSubString);
            this.gpStringOptions.Controls.Add(this.opStringNone);
            this.gpStringOptions.Location = new Point(583, 435);
            this.gpStringOptions.Name = "gpStringOptions";
            this.gpStringOptions.Size = new Size(327, 213);
            this.gpStringOptions.TabIndex = 4;
            this.gpStringOptions.TabStop = false;
            this.gpStringOptions.Text = "Text Options";
            this.toolTip1.SetToolTip(this.gpStringOptions, "Filter on a sub section of a text field.\r\nFor example you may wisth to just filte" +
        "r on the first three letters of an code");
            // 
            // gpStringSegment
            // 
            this.gpStringSegment.Controls.Add(this.txStringSubStringLength);
            this.gpStringSegment.Controls.Add(this.txStringSubstringPosition);
            this.gpStringSegment.Controls.Add(this.lbStringSubStringLength);
            this.gpStringSegment.Controls.Add(this.lbStringSubstringPosition);
            this.gpStringSegment.Location = new Point(32, 97);
            this.gpStringSegment.Name = "gpStringSegment";
            this.gpStringSegment.Size = new Size(215, 97);
            this.gpStringSegment.TabIndex = 3;
            this.gpStringSegment.TabStop = false;
            // 
            // txStringSubStringLength
            // 
            this.txStringSubStringLength.Location = new Point(157, 60);
            this.txStringSubStringLength.MaxLength = 4;
            this.txStringSubStringLength.Name = "txStringSubStringLength";
            this.txStringSubStringLength.Size = new Size(49, 23);
            this.txStringSubStringLength.TabIndex = 3;
            // 
            // txStringSubstringPosition
            // 
            this.txStringSubstringPosition.Location = new Point(157, 20);
            this.txStringSubstringPosition.MaxLength = 4;
            this.txStringSubstringPosition.Name = "txStringSubstringPosition";
            this.txStringSubstringPosition.Size = new Size(49, 23);
            this.txStringSubstringPosition.TabIndex = 2;
            // 
            // lbStringSubStringLength
            // 
            this.lbStringSubStringLength.AccessibleDescription = "DataLength2";
            this.lbStringSubStringLength.AutoSize = true;
            this.lbStringSubStringLength.Location = new Point(18, 60);
            this.lbStringSubStringLength.Name = "lbStringSubStringLength";
            this.lbStringSubStringLength.Size = new Size(52, 17);
            this.lbStringSubStringLength.TabIndex = 1;
            this.lbStringSubStringLength.Text = "Length";
            // 
            // lbStringSubstringPosition
            // 
            this.lbStringSubstringPosition.AccessibleDescription = "DataPositionStart";
            this.lbStringSubstringPosition.AutoSize = true;
            this.lbStringSubstringPosition.Location = new Point(18, 20);
            this.lbStringSubstringPosition.Name = "lbStringSubstringPosition";
            this.lbStringSubstringPosition.Size = new Size(92, 17);
            this.lbStringSubstringPosition.TabIndex = 0;
            this.lbStringSubstringPosition.Text = "Start Position";
            // 
            // opStringSubString
            // 
            this.opStringSubString.AccessibleDescription = "TextSegment";
            this.opStringSubString.AutoSize = true;
            this.opStringSubString.Location = new Point(17, 67);
            this.opStringSubString.Name = "opStringSubString";
            this.opStringSubString.Size = new Size(85, 21);
            this.opStringSubString.TabIndex = 2;
            this.opStringSubString.TabStop = true;
            this.opStringSubString.Text = "Segment";
            this.opStringSubString.UseVisualStyleBackColor = true;
            this.opStringSubString.CheckedChanged += new global::System.EventHandler(opStringSubString_CheckedChanged);
            // 
            // opStringNone
            // 
            this.opStringNone.AccessibleDescription = "FunctionNone";
            this.opStringNone.AutoSize = true;
            this.opStringNone.Location = new Point(17, 37);
            this.opStringNone.Name = "opStringNone";
            this.opStringNone.Size = new Size(63, 21);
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
            this.gpDateOptions.Location = new Point(15, 15);
            this.gpDateOptions.Name = "gpDateOptions";
            this.gpDateOptions.Size = new Size(327, 508);
            this.gpDateOptions.TabIndex = 3;
            this.gpDateOptions.TabStop = false;
            this.gpDateOptions.Text = "Date Options";
            // 
            // opDateTimeUtc
            // 
            this.opDateTimeUtc.AccessibleDescription = "DateTimeUtc";
            this.opDateTimeUtc.AutoSize = true;
            this.opDateTimeUtc.Location = new Point(28, 392);
            this.opDateTimeUtc.Name = "opDateTimeUtc";
            this.opDateTimeUtc.Size = new Size(126, 21);
            this.opDateTimeUtc.TabIndex = 20;
            this.opDateTimeUtc.TabStop = true;
            this.opDateTimeUtc.Text = "Date Time UTC";
            this.opDateTimeUtc.UseVisualStyleBackColor = true;
            // 
            // opDateWeekMonday
            // 
            this.opDateWeekMonday.AccessibleDescription = "WeekFrom1stMonday";
            this.opDateWeekMonday.AutoSize = true;
            this.opDateWeekMonday.Location = new Point(28, 252);
            this.opDateWeekMonday.Name = "opDateWeekMonday";
            this.opDateWeekMonday.Size = new Size(196, 21);
            this.opDateWeekMonday.TabIndex = 19;
            this.opDateWeekMonday.TabStop = true;
            this.opDateWeekMonday.Text = "Week ( from first Monday )";
            this.opDateWeekMonday.UseVisualStyleBackColor = true;
            // 
            // opDateWeekSunday
            // 
            this.opDateWeekSunday.AccessibleDescription = "WeekFrom1stSunday";
            this.opDateWeekSunday.AutoSize = true;
            this.opDateWeekSunday.Location = new Point(28, 224);
            this.opDateWeekSunday.Name = "opDateWeekSunday";
            this.opDateWeekSunday.Size = new Size(194, 21);
            this.opDateWeekSunday.TabIndex = 18;
            this.opDateWeekSunday.TabStop = true;
            this.opDateWeekSunday.Text = "Week ( from first Sunday )";
            this.opDateWeekSunday.UseVisualStyleBackColor = true;
            // 
            // opDateTime
            // 
            this.opDateTime.AccessibleDescription = "DateTime";
            this.opDateTime.AutoSize = true;
            this.opDateTime.Location = new Point(28, 364);
            this.opDateTime.Name = "opDateTime";
            this.opDateTime.Size = new Size(94, 21);
            this.opDateTime.TabIndex = 17;
            this.opDateTime.TabStop = true;
            this.opDateTime.Text = "Date Time";
            this.opDateTime.UseVisualStyleBackColor = true;
            // 
            // opHourPart
            // 
            this.opHourPart.AccessibleDescription = "HourPart";
            this.opHourPart.AutoSize = true;
            this.opHourPart.Location = new Point(27, 476);
            this.opHourPart.Name = "opHourPart";
            this.opHourPart.Size = new Size(90, 21);
            this.opHourPart.TabIndex = 16;
            this.opHourPart.TabStop = true;
            this.opHourPart.Text = "Hour Part";
            this.opHourPart.UseVisualStyleBackColor = true;
            // 
            // opTimePart
            // 
            this.opTimePart.AccessibleDescription = "TimePart";
            this.opTimePart.AutoSize = true;
            this.opTimePart.Location = new Point(27, 448);
            this.opTimePart.Name = "opTimePart";
            this.opTimePart.Size = new Size(90, 21);
            this.opTimePart.TabIndex = 15;
            this.opTimePart.TabStop = true;
            this.opTimePart.Text = "Time Part";
            this.opTimePart.UseVisualStyleBackColor = true;
            // 
            // opDatePart
            // 
            this.opDatePart.AccessibleDescription = "DatePart";
            this.opDatePart.AutoSize = true;
            this.opDatePart.Location = new Point(27, 420);
            this.opDatePart.Name = "opDatePart";
            this.opDatePart.Size = new Size(89, 21);
            this.opDatePart.TabIndex = 14;
            this.opDatePart.TabStop = true;
            this.opDatePart.Text = "Date Part";
            this.opDatePart.UseVisualStyleBackColor = true;
            // 
            // opDateYearMonth
            // 
            this.opDateYearMonth.AccessibleDescription = "YearMonth";
            this.opDateYearMonth.AutoSize = true;
            this.opDateYearMonth.Location = new Point(28, 112);
            this.opDateYearMonth.Name = "opDateYearMonth";
            this.opDateYearMonth.Size = new Size(110, 21);
            this.opDateYearMonth.TabIndex = 13;
            this.opDateYearMonth.TabStop = true;
            this.opDateYearMonth.Text = "Year / Month";
            this.opDateYearMonth.UseVisualStyleBackColor = true;
            // 
            // opDateYearQuarter
            // 
            this.opDateYearQuarter.AccessibleDescription = "YearQuarter";
            this.opDateYearQuarter.AutoSize = true;
            this.opDateYearQuarter.Location = new Point(28, 84);
            this.opDateYearQuarter.Name = "opDateYearQuarter";
            this.opDateYearQuarter.Size = new Size(120, 21);
            this.opDateYearQuarter.TabIndex = 12;
            this.opDateYearQuarter.TabStop = true;
            this.opDateYearQuarter.Text = "Year / Quarter";
            this.opDateYearQuarter.UseVisualStyleBackColor = true;
            // 
            // opDateWeekDay
            // 
            this.opDateWeekDay.AccessibleDescription = "Weekday";
            this.opDateWeekDay.AutoSize = true;
            this.opDateWeekDay.Location = new Point(28, 280);
            this.opDateWeekDay.Name = "opDateWeekDay";
            this.opDateWeekDay.Size = new Size(88, 21);
            this.opDateWeekDay.TabIndex = 7;
            this.opDateWeekDay.TabStop = true;
            this.opDateWeekDay.Text = "Weekday";
            this.opDateWeekDay.UseVisualStyleBackColor = true;
            // 
            // opDateQuarter
            // 
            this.opDateQuarter.AccessibleDescription = "DateQuarter";
            this.opDateQuarter.AutoSize = true;
            this.opDateQuarter.Location = new Point(28, 140);
            this.opDateQuarter.Name = "opDateQuarter";
            this.opDateQuarter.Size = new Size(78, 21);
            this.opDateQuarter.TabIndex = 6;
            this.opDateQuarter.TabStop = true;
            this.opDateQuarter.Text = "Quarter";
            this.opDateQuarter.UseVisualStyleBackColor = true;
            // 
            // opDateDayOfYear
            // 
            this.opDateDayOfYear.AccessibleDescription = "DayOfYear";
            this.opDateDayOfYear.AutoSize = true;
            this.opDateDayOfYear.Location = new Point(28, 336);
            this.opDateDayOfYear.Name = "opDateDayOfYear";
            this.opDateDayOfYear.Size = new Size(104, 21);
            this.opDateDayOfYear.TabIndex = 5;
            this.opDateDayOfYear.TabStop = true;
            this.opDateDayOfYear.Text = "Day of Year";
            this.opDateDayOfYear.UseVisualStyleBackColor = true;
            // 
            // opDateDay
            // 
            this.opDateDay.AccessibleDescription = "DayOfMonth";
            this.opDateDay.AutoSize = true;
            this.opDateDay.Location = new Point(28, 308);
            this.opDateDay.Name = "opDateDay";
            this.opDateDay.Size = new Size(113, 21);
            this.opDateDay.TabIndex = 4;
            this.opDateDay.TabStop = true;
            this.opDateDay.Text = "Day of Month";
            this.opDateDay.UseVisualStyleBackColor = true;
            // 
            // opDateWeek
            // 
            this.opDateWeek.AccessibleDescription = "WeekFrom1stJan";
            this.opDateWeek.AutoSize = true;
            this.opDateWeek.Location = new Point(28, 196);
            this.opDateWeek.Name = "opDateWeek";
            this.opDateWeek.Size = new Size(165, 21);
            this.opDateWeek.TabIndex = 3;
            this.opDateWeek.TabStop = true;
            this.opDateWeek.Text = "Week ( from Jan 1st )";
            this.opDateWeek.UseVisualStyleBackColor = true;
            // 
            // opDateMonth
            // 
            this.opDateMonth.AccessibleDescription = "Month";
            this.opDateMonth.AutoSize = true;
            this.opDateMonth.Location = new Point(28, 168);
            this.opDateMonth.Name = "opDateMonth";
            this.opDateMonth.Size = new Size(68, 21);
            this.opDateMonth.TabIndex = 2;
            this.opDateMonth.TabStop = true;
            this.opDateMonth.Text = "Month";
            this.opDateMonth.UseVisualStyleBackColor = true;
            // 
            // opDateYear
            // 
            this.opDateYear.AccessibleDescription = "Year";
            this.opDateYear.AutoSize = true;
            this.opDateYear.Location = new Point(28, 56);
            this.opDateYear.Name = "opDateYear";
            this.opDateYear.Size = new Size(59, 21);
            this.opDateYear.TabIndex = 1;
            this.opDateYear.TabStop = true;
            this.opDateYear.Text = "Year";
            this.opDateYear.UseVisualStyleBackColor = true;
            // 
            // opDateNone
            // 
            this.opDateNone.AccessibleDescription = "Default";
            this.opDateNone.AutoSize = true;
            this.opDateNone.Location = new Point(28, 28);
            this.opDateNone.Name = "opDateNone";
            this.opDateNone.Size = new Size(74, 21);
            this.opDateNone.TabIndex = 0;
            this.opDateNone.TabStop = true;
            this.opDateNone.Text = "Default";
            this.opDateNone.UseVisualStyleBackColor = true;
            // 
            // btHelp
            // 
            this.btHelp.AccessibleDescription = "ButtonHelp";
            this.btHelp.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btHelp.Location = new Point(15, 712);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new Size(128, 33);
            this.btHelp.TabIndex = 19;
            this.btHelp.Text = "&Help";
            this.btHelp.UseVisualStyleBackColor = true;
            this.btHelp.Click += new global::System.EventHandler(btHelp_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 9900;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // 
            // FilterAttributes
            // 
            this.AutoScaleDimensions = new SizeF(120F, 120F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(923, 748);
            this.Controls.Add(this.btHelp);
            this.Controls.Add(this.tabAttributes);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);
            this.Name = "FilterAttributes";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Filter Attributes";
            this.Load += new global::System.EventHandler(FilterAttributes_Load);
            this.Shown += new global::System.EventHandler(QueryFilterAttributes_Shown);
            this.tabAttributes.ResumeLayout(false);
            this.tbQuerySettings.ResumeLayout(false);
            this.tbQuerySettings.PerformLayout();
            this.grCacheRefresh.ResumeLayout(false);
            this.grCacheRefresh.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spRefreshSeconds)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spRefreshMinutes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spRefreshHours)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spRefreshDays)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spSuppressReportingColumnsUpTo)).EndInit();
            this.gpTop.ResumeLayout(false);
            this.gpTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upTopPercentage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.upTopRows)).EndInit();
            this.tbFilterAtttributes.ResumeLayout(false);
            this.tbFilterAtttributes.PerformLayout();
            this.gpBehaviour.ResumeLayout(false);
            this.gpBehaviour.PerformLayout();
            this.gpFilterOther.ResumeLayout(false);
            this.gpFilterOther.PerformLayout();
            this.gpFilterOptions.ResumeLayout(false);
            this.gpFilterOptions.PerformLayout();
            this.gpPickListCustom.ResumeLayout(false);
            this.gpPickListCustom.PerformLayout();
            this.gpSubQueries.ResumeLayout(false);
            this.gpSubQueries.PerformLayout();
            this.gpFilterLogicOps.ResumeLayout(false);
            this.gpFilterLogicOps.PerformLayout();
            this.gpFilterGrouping.ResumeLayout(false);
            this.gpFilterGrouping.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upGroupingBracketsClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.upGroupingBracketsOpen)).EndInit();
            this.tbFilterFunctions.ResumeLayout(false);
            this.grFilterPane.ResumeLayout(false);
            this.grFilterPane.PerformLayout();
            this.gpPeriodOptions.ResumeLayout(false);
            this.gpPeriodOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spPeriodOptionsFinStartMonth)).EndInit();
            this.gpHaving.ResumeLayout(false);
            this.gpHaving.PerformLayout();
            this.gpStringOptions.ResumeLayout(false);
            this.gpStringOptions.PerformLayout();
            this.gpStringSegment.ResumeLayout(false);
            this.gpStringSegment.PerformLayout();
            this.gpDateOptions.ResumeLayout(false);
            this.gpDateOptions.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
