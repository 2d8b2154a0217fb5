/*
 * Declares the fields of QueryPublish, a partial Windows Forms dialog class that derives from
 * Form. The public fields let a caller set a gateway object, a user session Guid, a new-mode flag
 * and a product type item on an instance. The private fields are flags, a group list, a
 * localization object and two held tab pages. The designer region holds the controls that make up
 * the dialog's tabs: buttons, check boxes, spinners, lists, radio buttons and file dialogs. No
 * field here has an initializer, so every reference field starts as null and every bool as false
 * until some code assigns it.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace galrarix.Windows.Query
{
    public partial class QueryPublish : System.Windows.Forms.Form
    {
        /// <summary>
        /// Public and with no initializer, so it stays null until assigned; dereferencing it before
        /// then throws a NullReferenceException.
        /// </summary>
        public galrarix.Gateway.Main _gateway;
        /// <summary>
        /// Guid is a value type, so this field can never be null; until assigned it simply holds
        /// the default Guid value.
        /// </summary>
        public Guid _userSessionID;

        /// <summary>
        /// Public mode flag that starts false; a caller has to set it to true explicitly, because
        /// nothing in the declaration switches it on.
        /// </summary>
        public bool _newMode;

        /// <summary>
        /// The list object is not created here, so the field is null until code creates it; calling
        /// Add or iterating it before then throws.
        /// </summary>
        List<string> _groups;

        /// <summary>
        /// Private with no initializer, so it is null until code within this class assigns it;
        /// nothing outside the class can set it.
        /// </summary>
        private Localization _localization;
        /// <summary>
        /// Starts false; being private, only members of this class can raise or clear it.
        /// </summary>
        bool _securityChanged;
        /// <summary>
        /// Starts false like every other bool here, so any check on it reads false until code
        /// within the class sets it.
        /// </summary>
        bool _shownDone;

        /// <summary>
        /// Public reference that starts null; a caller can assign it directly on the instance, and
        /// any code reading it must allow for it being unset.
        /// </summary>
        public galrarix.Types.Product.Item _userPermissionsSystemProductTypeItem;

        /// <summary>
        /// A TabPage object can exist outside any TabControl's TabPages collection; while this
        /// field refers to a page, that page and its child controls stay reachable even when the
        /// page is not shown in a tab control.
        /// </summary>
        TabPage _tabPreserveExcel;
        /// <summary>
        /// Second held TabPage, also null until assigned; the same rule applies: holding the
        /// reference does not place the page in a TabControl.
        /// </summary>
        TabPage _tabPreserveSilverlight;

        /// <summary>
        /// Private flag, false until set.
        /// </summary>
        bool _displayMode;

        /// <summary>
        /// Private flag, false until set; it is separate from the display flags below.
        /// </summary>
        bool _securityUserDetailsDisplayed;

        /// <summary>
        /// This flag and the two that follow are independent bools, not one enum, so any
        /// combination of the three can be true at the same time.
        /// </summary>
        bool _displayBandItemActive;
        bool _displayPivotMapItem;
        bool _displayFeedMapItem;

        /// <summary>
        /// Holds a reference to a query command item and starts null, so code that reads it must
        /// allow for there being no earlier query stored.
        /// </summary>
        galrarix.Query.Command.Item _pageDesignerLastFilteredQuery;

        /// <summary>
        /// Despite the handler-like name this is a plain bool field, not a method, so it cannot be
        /// attached to a control's event; it starts false.
        /// </summary>
        bool _pageDesignTemplate_SelectedIndexChanged;

        /// <summary>
        /// Together with the next field this forms two independent flags, so both can be true, both
        /// false, or one of each.
        /// </summary>
        bool _pageDesignerDisplayMode;
        bool _pageDesignerDisplayModeEdit;

        /// <summary>
        /// Private flag that starts false; only code inside this class can change it.
        /// </summary>
        bool _secretClientProvedAdmin;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region ? WINDOWS DESIGNER

        /// <summary>
        /// Every field in this region is a private control reference except openFileDialog, which
        /// is public; none is created here, so each one is null until the form's controls are
        /// constructed.
        /// </summary>
        private System.Windows.Forms.Button btCancel;
        /// <summary>
        /// When a Button's DialogResult is set to anything other than None, clicking it on a form
        /// shown with ShowDialog sets the form's DialogResult and closes the form; with None, only
        /// its Click handlers run.
        /// </summary>
        private System.Windows.Forms.Button btSave;
        private System.Windows.Forms.Button btHelp;
        /// <summary>
        /// A TabControl shows only the pages in its TabPages collection, in that collection's
        /// order; a TabPage field alone does not make the page appear.
        /// </summary>
        private System.Windows.Forms.TabControl tcMain;
        private System.Windows.Forms.TabPage tabGeneral;
        private System.Windows.Forms.GroupBox gpOther;
        private System.Windows.Forms.GroupBox gpDetails;
        /// <summary>
        /// CheckedChanged fires whenever Checked changes, including when code sets it, not only
        /// when the user clicks, so code that loads saved values into check boxes also triggers
        /// their handlers.
        /// </summary>
        private System.Windows.Forms.CheckBox ckEnabled;
        private System.Windows.Forms.TextBox txTitle;
        private System.Windows.Forms.Label lbTitle;
        private System.Windows.Forms.TextBox txDescription;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txCode;
        private System.Windows.Forms.Label lbCode;
        private System.Windows.Forms.TabPage tabFeed;
        private System.Windows.Forms.GroupBox gpFeedMapping;
        /// <summary>
        /// The seven opFeedMap radio buttons are declared together; RadioButtons that share one
        /// parent container and keep AutoCheck on clear each other automatically, so at most one of
        /// such a set is checked at a time.
        /// </summary>
        private System.Windows.Forms.RadioButton opFeedMapTitle;
        private System.Windows.Forms.RadioButton opFeedMapAuto;
        private System.Windows.Forms.RadioButton opFeedMapExclude;
        private System.Windows.Forms.RadioButton opFeedMapLink;
        private System.Windows.Forms.RadioButton opFeedMapUpdated;
        private System.Windows.Forms.RadioButton opFeedMapID;
        private System.Windows.Forms.RadioButton opFeedMapContent;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        /// <summary>
        /// A ListView draws its ColumnHeader columns only in Details view; in the other views the
        /// items show as icons or a plain list and the headers are not visible.
        /// </summary>
        private System.Windows.Forms.ListView lvFeedOutputs;
        /// <summary>
        /// Controls pick images from an ImageList by index or key, and the list is shared by
        /// reference, so changing its images affects every control that points to it.
        /// </summary>
        private System.Windows.Forms.ImageList imageListMain;
        private System.Windows.Forms.TabPage tabSecurity;
        private System.Windows.Forms.CheckBox ckShowInListings;
        private System.Windows.Forms.CheckBox ckOwnerLock;
        private System.Windows.Forms.GroupBox gpAccessCode;
        private System.Windows.Forms.TextBox txAccessCode;
        private System.Windows.Forms.Label lbKeyWord;
        private System.Windows.Forms.TextBox txAccessKeyHash;
        private System.Windows.Forms.Label lbAccessCodeHash;
        private System.Windows.Forms.Label lbAccessCodeSeed;
        private System.Windows.Forms.Button btEditQuery;
        private System.Windows.Forms.TabPage tabCache;
        private System.Windows.Forms.CheckBox ckCacheResults;
        private System.Windows.Forms.GroupBox grCacheRefresh;
        /// <summary>
        /// The refresh interval spinners for seconds, minutes, hours and days are four separate
        /// controls; nothing in their declarations ties them into one value, so any total has to be
        /// computed from the four Value properties.
        /// </summary>
        private System.Windows.Forms.NumericUpDown spRefreshSeconds;
        private System.Windows.Forms.Label lbRefreshSeconds;
        /// <summary>
        /// NumericUpDown.Value is a decimal held between Minimum and Maximum; assigning a value
        /// outside that range throws ArgumentOutOfRangeException rather than clamping it.
        /// </summary>
        private System.Windows.Forms.NumericUpDown spRefreshMinutes;
        private System.Windows.Forms.Label lbRefreshMinutes;
        private System.Windows.Forms.NumericUpDown spRefreshHours;
        private System.Windows.Forms.Label lbRefreshHours;
        private System.Windows.Forms.NumericUpDown spRefreshDays;
        private System.Windows.Forms.Label lbRefreshDays;
        private System.Windows.Forms.TabPage tabReport;
        private System.Windows.Forms.TextBox txLink;
        private System.Windows.Forms.Label lbLink;
        private System.Windows.Forms.TextBox txEmail;
        private System.Windows.Forms.Label lbEmail;
        private System.Windows.Forms.TextBox txAuthor;
        private System.Windows.Forms.Label lbAuthor;
        /// <summary>
        /// A DateTimePicker always holds a DateTime in Value; it can only represent "no date"
        /// through its Checked state when ShowCheckBox is turned on.
        /// </summary>
        private System.Windows.Forms.DateTimePicker dtExpiriesOn;
        private System.Windows.Forms.Label lbExpiresOn;
        private System.Windows.Forms.CheckBox ckFeedEnabled;
        private System.Windows.Forms.CheckBox ckReportEnabled;
        /// <summary>
        /// A new NumericUpDown allows 0 to 100 in steps of 1 with no decimal places; a row limit
        /// above 100 is only possible if Maximum is raised on the control.
        /// </summary>
        private System.Windows.Forms.NumericUpDown spFeedRowLimit;
        private System.Windows.Forms.Label lbFeedRowLimit;
        private System.Windows.Forms.TabPage tabChart;
        private System.Windows.Forms.CheckBox ckChartShowDescription;
        private System.Windows.Forms.CheckBox ckChartShowTitle;
        private System.Windows.Forms.CheckBox ckChartShowPrompts;
        private System.Windows.Forms.CheckBox ckChartEnabled;
        private System.Windows.Forms.CheckBox ckChartShowLegend;
        /// <summary>
        /// A ComboBox reports SelectedIndex -1 and SelectedItem null when nothing is selected, so
        /// code reading the chart type must handle that case before indexing into anything.
        /// </summary>
        private System.Windows.Forms.ComboBox cbChartType;
        private System.Windows.Forms.Label lbChartType;
        private System.Windows.Forms.GroupBox grChartCategory;
        /// <summary>
        /// With the default Minimum of 0 this rotation spinner cannot go below zero unless its
        /// Minimum is lowered.
        /// </summary>
        private System.Windows.Forms.NumericUpDown spChartCategoryRotation;
        private System.Windows.Forms.Label lbChartCategoryRotation;
        private System.Windows.Forms.TextBox txChartCategoryTitle;
        private System.Windows.Forms.Label lbChartCategoryTitle;
        private System.Windows.Forms.CheckBox ckChartCategoryShowTitle;
        private System.Windows.Forms.GroupBox grChartDataAxis;
        private System.Windows.Forms.NumericUpDown spChartDataRotation;
        private System.Windows.Forms.Label lbChartDataRotation;
        private System.Windows.Forms.TextBox txChartDataTitle;
        private System.Windows.Forms.Label lbChartDataShowTitle;
        private System.Windows.Forms.CheckBox ckChartDataShowTitle;
        private System.Windows.Forms.GroupBox gpChartSize;
        private System.Windows.Forms.NumericUpDown spChartSizeHeight;
        private System.Windows.Forms.Label lbChartSizeHeight;
        /// <summary>
        /// Each size dimension has an Auto check box and a spinner as separate controls; a CheckBox
        /// does not enable or disable another control on its own, so any link between the two must
        /// be made in code.
        /// </summary>
        private System.Windows.Forms.CheckBox ckChartSizeHeightAuto;
        private System.Windows.Forms.NumericUpDown spChartSizeWidth;
        private System.Windows.Forms.Label lbChartSizeWidth;
        private System.Windows.Forms.CheckBox ckChartSizeWidthAuto;
        private System.Windows.Forms.Label lbGroup;
        private System.Windows.Forms.ComboBox cbGroup;
        /// <summary>
        /// A GroupBox is a container: disabling or hiding it also disables or hides the controls
        /// inside it, and radio buttons placed in it form their own exclusive group.
        /// </summary>
        private System.Windows.Forms.GroupBox gpChartAppearance;
        private System.Windows.Forms.CheckBox ckChartShowCurrencySymbol;
        private System.Windows.Forms.ComboBox cbChartCurrencySymbol;
        private System.Windows.Forms.Label lbChartDataColor;
        private System.Windows.Forms.ComboBox cbChartDataColors;
        private System.Windows.Forms.NumericUpDown spChartDataWidth;
        private System.Windows.Forms.CheckBox ckChartSetWidth;
        private System.Windows.Forms.CheckBox ckChartScaleOnMinValue;
        private System.Windows.Forms.Button btApply;
        private System.Windows.Forms.GroupBox gpChartLegend;
        private System.Windows.Forms.Label lbChartLegendPosition;
        private System.Windows.Forms.ComboBox cbChartLegendPosition;
        private System.Windows.Forms.TabPage tabLinks;
        private System.Windows.Forms.Button btReportLink;
        private System.Windows.Forms.TextBox txReportLink;
        private System.Windows.Forms.Label lbReportLink;
        private System.Windows.Forms.Button cmPowerBiLink;
        private System.Windows.Forms.Button cmLinkAtom;
        private System.Windows.Forms.Button cmLinkRss;
        private System.Windows.Forms.TextBox txPowerBiLink;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txCSVLink;
        private System.Windows.Forms.Label lbFeedAtomLink;
        private System.Windows.Forms.TextBox txFeedRssLink;
        private System.Windows.Forms.Label lbFeedRssLink;
        private System.Windows.Forms.Button btTableLink;
        private System.Windows.Forms.TextBox txTableLink;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btChartLink;
        private System.Windows.Forms.TextBox txChartLink;
        private System.Windows.Forms.Label lbChartLink;
        private System.Windows.Forms.Button btListAllLink;
        private System.Windows.Forms.TextBox txListAllLink;
        private System.Windows.Forms.Label lbListAllLink;
        private System.Windows.Forms.CheckBox ckSecurityUserAuthenticationRequired;
        private System.Windows.Forms.TabPage tabTable;
        private System.Windows.Forms.TabPage tabPivot;
        private System.Windows.Forms.ComboBox cbReportDefaultType;
        private System.Windows.Forms.Label lbReportType;
        private System.Windows.Forms.CheckBox ckTableEnabled;
        private System.Windows.Forms.NumericUpDown spTablePageSize;
        private System.Windows.Forms.Label lbTablePageSize;
        private System.Windows.Forms.CheckBox ckTableShowDescription;
        private System.Windows.Forms.NumericUpDown spTableRowLimit;
        private System.Windows.Forms.Label lbReportRowLimit;
        private System.Windows.Forms.TextBox txReportTotalCaption;
        private System.Windows.Forms.ComboBox cbTableStyle;
        private System.Windows.Forms.Label lbReportStyle;
        private System.Windows.Forms.CheckBox ckTableShowTitle;
        private System.Windows.Forms.Label lbTableTotalCaption;
        private System.Windows.Forms.CheckBox ckTableShowTotalRow;
        private System.Windows.Forms.NumericUpDown spTableAlternatingRows;
        private System.Windows.Forms.Label lbTableAlternatingRows;
        private System.Windows.Forms.CheckBox ckPivotShowDescription;
        private System.Windows.Forms.CheckBox ckPivotShowTitle;
        private System.Windows.Forms.CheckBox ckPivotEnabled;
        private System.Windows.Forms.GroupBox gpPivotPageSize;
        private System.Windows.Forms.NumericUpDown spPivotColumnSize;
        private System.Windows.Forms.Label lbPivotColumnSize;
        private System.Windows.Forms.NumericUpDown spPivotRowSize;
        private System.Windows.Forms.Label lbPivotRowSize;
        private System.Windows.Forms.CheckBox ckPivotShowOptions;
        /// <summary>
        /// A ListView has no built-in reordering; the order of its Items is the order in which they
        /// were added or inserted, so moving an entry means removing it and inserting it at a new
        /// index.
        /// </summary>
        private System.Windows.Forms.ListView lvPivotDefaults;
        private System.Windows.Forms.ColumnHeader clDescription;
        private System.Windows.Forms.ColumnHeader clLocation;
        private System.Windows.Forms.GroupBox gpPivotDefaultLocation;
        /// <summary>
        /// These four location radio buttons follow the same rule as other radio sets: when they
        /// share one parent and use AutoCheck, checking one clears the others.
        /// </summary>
        private System.Windows.Forms.RadioButton opPivotLocationMeasure;
        private System.Windows.Forms.RadioButton opPivotLocationColumn;
        private System.Windows.Forms.RadioButton opPivotLocationRow;
        private System.Windows.Forms.RadioButton opPivotLocationSlicer;
        private System.Windows.Forms.GroupBox grSecurityRestrict;
        private System.Windows.Forms.ListView lvSecurityRestrict;
        private System.Windows.Forms.ColumnHeader coItem;
        /// <summary>
        /// TreeView nodes nest through each node's Nodes collection, so the selected node may be a
        /// leaf or the parent of further nodes, and SelectedNode is null when nothing is selected.
        /// </summary>
        private System.Windows.Forms.TreeView tvSecurityList;
        private System.Windows.Forms.Button btSecurityRestrictRemove;
        private System.Windows.Forms.Button btSecurityRestrictAdd;
        private System.Windows.Forms.GroupBox gpVersion;
        /// <summary>
        /// A TextBox accepts any text, so the three version parts are plain strings; turning them
        /// into numbers needs explicit parsing, which fails on empty or non-digit input.
        /// </summary>
        private System.Windows.Forms.TextBox txVersionRev;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txVersionMinor;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txVersionMajor;
        private System.Windows.Forms.Label lbVersion;
        private System.Windows.Forms.Button cmPivotMoveUp;
        private System.Windows.Forms.Button cmPivotMoveDown;
        private System.Windows.Forms.CheckBox ckSecurityShowInListWhenMember;
        private System.Windows.Forms.NumericUpDown spChartRowLimit;
        private System.Windows.Forms.Label lbChartLimitDataRowCount;
        private System.Windows.Forms.GroupBox grTableTotalRow;
        private System.Windows.Forms.Button btPivotLink;
        private System.Windows.Forms.TextBox txPivotLink;
        private System.Windows.Forms.Label lbPivotLink;
        private System.Windows.Forms.CheckBox ckTableShowBorder;
        private System.Windows.Forms.CheckBox ckTableShowColumnBorder;
        private System.Windows.Forms.CheckBox ckTableRemovePadding;
        private System.Windows.Forms.ComboBox cbTableBackgroundColor;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox cbTableTotalRowBackColor;
        private System.Windows.Forms.Label lbTableTotalRowBackColor;
        private System.Windows.Forms.GroupBox gpTableHeaderRow;
        private System.Windows.Forms.GroupBox gpTableRows;
        private System.Windows.Forms.ComboBox cbTableHeaderRowBackColor;
        private System.Windows.Forms.Label lbTableHeaderRow;
        private System.Windows.Forms.CheckBox ckTableShowHeader;
        private System.Windows.Forms.GroupBox gpTableData;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.NumericUpDown spTableRefresh;
        private System.Windows.Forms.Label lbTableRefresh;
        private System.Windows.Forms.GroupBox gpTableGeneral;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.NumericUpDown spChartRefresh;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.ComboBox cbChartBackgroundColor;
        private System.Windows.Forms.Label lbChartBackgroundColor;
        private System.Windows.Forms.CheckBox ckChartCategoryAxisShowGridLines;
        private System.Windows.Forms.CheckBox ckChartDataAxisShowGridLines;
        private System.Windows.Forms.Button btHistory;
        private System.Windows.Forms.Button btDescriptionReferenceLookup;
        private System.Windows.Forms.GroupBox gpTableSize;
        private System.Windows.Forms.NumericUpDown spTableSizeHeight;
        private System.Windows.Forms.Label lbTableSizeHeight;
        private System.Windows.Forms.CheckBox ckTableSizeHeightAuto;
        private System.Windows.Forms.NumericUpDown spTableSizeWidth;
        private System.Windows.Forms.Label lbTableSizeWidth;
        private System.Windows.Forms.CheckBox ckTableSizeWidthAuto;
        private System.Windows.Forms.GroupBox grReportPrompts;
        private System.Windows.Forms.GroupBox grCustomHtmlWrapper;
        private System.Windows.Forms.Button btCustomHtmlEdit;
        private System.Windows.Forms.CheckBox ckCustomHtmlEnable;
        private System.Windows.Forms.CheckBox ckPromptShowTitle;
        private System.Windows.Forms.ComboBox cbReportPromptBackColor;
        private System.Windows.Forms.CheckBox ckReportShowPrompts;
        private System.Windows.Forms.Label lbReportPromptBackColor;
        private System.Windows.Forms.CheckBox ckPromptRemovePadding;
        private System.Windows.Forms.GroupBox gpPivotGeneral;
        private System.Windows.Forms.CheckBox ckProductOwnedUnlock;
        private System.Windows.Forms.CheckBox ckPivotShowPrompts;
        private System.Windows.Forms.CheckBox ckTableShowPrompts;
        private System.Windows.Forms.NumericUpDown spTableFontSize;
        private System.Windows.Forms.CheckBox ckTableFontSizeAuto;
        /// <summary>
        /// A single ToolTip component can hold tip texts for many controls, each set through
        /// SetToolTip with the control and its text.
        /// </summary>
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button btLayoutEdit;
        private System.Windows.Forms.GroupBox gpLayout;
        private System.Windows.Forms.CheckBox ckLayoutEnable;
        private System.Windows.Forms.Button btTitleReportReference;
        private System.Windows.Forms.TextBox txTitleReport;
        private System.Windows.Forms.Label lbTitleReport;
        private System.Windows.Forms.Button cmtTitleFormat;
        private System.Windows.Forms.ComboBox cbTitleAlign;
        private System.Windows.Forms.Label lbTitleAlignment;
        /// <summary>
        /// A FontDialog returns DialogResult.OK from ShowDialog when the user accepts; only then
        /// does its Font property hold the chosen font.
        /// </summary>
        private System.Windows.Forms.FontDialog fontDialog1;
        private System.Windows.Forms.CheckBox ckPromptMultiLine;
        private System.Windows.Forms.GroupBox grReportOptions;
        private System.Windows.Forms.CheckBox ckMenuOptionsShow;
        private System.Windows.Forms.GroupBox gpStackFilters;
        private System.Windows.Forms.Label lbFilterStackItemsPerRow;
        private System.Windows.Forms.NumericUpDown spStackFiltersItemsPerRow;
        private System.Windows.Forms.TextBox txPromptToLabel;
        private System.Windows.Forms.CheckBox ckTableShowRowSelect;
        private System.Windows.Forms.GroupBox grPromptSize;
        private System.Windows.Forms.ComboBox cbReportPromptScrolBar;
        private System.Windows.Forms.Label lbPromptScrollBar;
        private System.Windows.Forms.NumericUpDown spPromptSizeWidth;
        private System.Windows.Forms.Label lbPromptWidth;
        private System.Windows.Forms.CheckBox ckPromptAutoWidth;
        private System.Windows.Forms.ComboBox cbSplitFilter;
        private System.Windows.Forms.Label blSplit;
        private System.Windows.Forms.TabPage tabSilverLight;
        private System.Windows.Forms.CheckBox ckSilverLightEnabled;
        private System.Windows.Forms.GroupBox gpSilverLightApplication;
        private System.Windows.Forms.Label lbSilverLightHint;
        private System.Windows.Forms.Button btSilverLightImport;
        /// <summary>
        /// This is the only public designer field, so code holding the form can reach the dialog
        /// directly; its FileName is meaningful only after ShowDialog returns DialogResult.OK.
        /// </summary>
        public System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.Button btSilverLightAppClear;
        private System.Windows.Forms.Label lbSilverLightAppSizeIs;
        private System.Windows.Forms.Label lbSilverLightAppSize;
        private System.Windows.Forms.Button btSilverLightAppExport;
        /// <summary>
        /// A SaveFileDialog asks before overwriting an existing file by default, because
        /// OverwritePrompt starts true; the chosen path is in FileName after an OK result.
        /// </summary>
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.GroupBox gpSilverLightSize;
        private System.Windows.Forms.NumericUpDown spSilverLightSizeHeight;
        private System.Windows.Forms.Label lbSilverLightSizeHeight;
        private System.Windows.Forms.CheckBox ckSilverLightHeightAuto;
        private System.Windows.Forms.NumericUpDown spSilverLightSizeWidth;
        private System.Windows.Forms.Label lbSilverLightSizeWidth;
        private System.Windows.Forms.CheckBox ckSilverLightWidthAuto;
        private System.Windows.Forms.ComboBox cbSilverLightMinVer;
        private System.Windows.Forms.Label lbSilverLightMinVer;
        private System.Windows.Forms.CheckBox ckSilverLightIsWindowLess;
        private System.Windows.Forms.Label lbSilverLightBaseHint;
        private System.Windows.Forms.TextBox txTableGridLink;
        private System.Windows.Forms.Button btTableGridLink;
        private System.Windows.Forms.Label lbLinkTableGrid;
        private System.Windows.Forms.Button btCacheCommandLine;
        private System.Windows.Forms.Label lbCacheHint;
        private System.Windows.Forms.Button btCacheStartWinTaskSched;
        private System.Windows.Forms.GroupBox grCustomHeaderFooter;
        private System.Windows.Forms.Button btCustomHTMLFooter;
        private System.Windows.Forms.Button btCustomHTMLHeader;
        private System.Windows.Forms.Button btCustomHTMLStyle;
        private System.Windows.Forms.CheckBox ckCustomHtmlFooter;
        private System.Windows.Forms.CheckBox ckCustomHtmlHeader;
        private System.Windows.Forms.CheckBox ckCustomHtmlCssStyle;
        private System.Windows.Forms.CheckBox ckPromptingOnly;
        private System.Windows.Forms.TextBox txUrlParameters;
        private System.Windows.Forms.Label lbUrlParameters;
        private System.Windows.Forms.NumericUpDown spTableMarginWidth;
        private System.Windows.Forms.CheckBox ckTableMarginWidthAuto;
        private System.Windows.Forms.ComboBox cbTableAlignment;
        private System.Windows.Forms.Label lbTableAlignment;
        private System.Windows.Forms.NumericUpDown spPromptFontSize;
        private System.Windows.Forms.CheckBox ckPromptFontSize;
        private System.Windows.Forms.TabPage tabExcel;
        private System.Windows.Forms.GroupBox gpExcel;
        private System.Windows.Forms.Button btExcelExport;
        private System.Windows.Forms.Label lbExcelFileSizeIs;
        private System.Windows.Forms.Label lbExcelFileSize;
        private System.Windows.Forms.Button btExcelClear;
        private System.Windows.Forms.Button btExcelImport;
        private System.Windows.Forms.CheckBox ckExcelEnabled;
        private System.Windows.Forms.GroupBox gpExcelDisplayContent;
        private System.Windows.Forms.TextBox txExcelDisplaySpecifiedSheetName;
        /// <summary>
        /// These three display radio buttons work with the sheet-name text box declared just above
        /// them; the text box is an ordinary control and stays editable no matter which option is
        /// checked, unless code changes that.
        /// </summary>
        private System.Windows.Forms.RadioButton opExcelDisplaySpecifiedSheet;
        private System.Windows.Forms.RadioButton opExcelDisplayAllSheets;
        private System.Windows.Forms.RadioButton opExcelDisplayActiveSheet;
        private System.Windows.Forms.GroupBox gpExcelLegacyMedia;
        /// <summary>
        /// Three format radio buttons; when they share a parent and use AutoCheck, exactly one
        /// stays checked once the user picks one.
        /// </summary>
        private System.Windows.Forms.RadioButton opExcelFormatXPS;
        private System.Windows.Forms.RadioButton opExcelFormatPDF;
        private System.Windows.Forms.RadioButton opExcelFormatHtml;
        private System.Windows.Forms.Label lbExcelFileName;
        private System.Windows.Forms.Label lbExcelFileNameIs;
        private System.Windows.Forms.GroupBox gpCacheSecurityOptions;
        private System.Windows.Forms.Label lbCachLevelUser;
        private System.Windows.Forms.Label lbCachLevelGroup;
        private System.Windows.Forms.Label lbCachLevelDefault;
        /// <summary>
        /// The three cache level radio buttons exclude each other only if they share the same
        /// parent container; the labels beside them are separate controls.
        /// </summary>
        private System.Windows.Forms.RadioButton opCacheSecurityLevelUser;
        private System.Windows.Forms.RadioButton opCacheSecurityLevelGroup;
        private System.Windows.Forms.RadioButton opCacheSecurityLevelDefault;
        private System.Windows.Forms.GroupBox grCachingWinScheduler;
        private System.Windows.Forms.PictureBox pcReportDefault2;
        private System.Windows.Forms.PictureBox pcReportDefault1;
        private System.Windows.Forms.CheckBox ckExcelRequiresJalraNexAddin;
        private System.Windows.Forms.Label lbExcelModifiedIs;
        private System.Windows.Forms.Label lbExcelModified;
        private System.Windows.Forms.Button btCustomHTMLColour;
        private System.Windows.Forms.CheckBox ckCustomHtmlColours;
        private System.Windows.Forms.Label lbPivotHint;
        private System.Windows.Forms.GroupBox grExcelSize;
        private System.Windows.Forms.NumericUpDown spExcelSizeHeight;
        private System.Windows.Forms.Label lbExcelSizeHeight;
        private System.Windows.Forms.CheckBox ckExcelHeightAuto;
        private System.Windows.Forms.NumericUpDown spExcelSizeWidth;
        private System.Windows.Forms.Label lbExcelSizeWidth;
        private System.Windows.Forms.CheckBox ckExcelWidthAuto;
        private System.Windows.Forms.GroupBox grTableSubTotalRow;
        private System.Windows.Forms.Label lbTableSubTotalLevel;
        private System.Windows.Forms.NumericUpDown spTableSubRowLevel;
        private System.Windows.Forms.ComboBox cbTableSubTotalRowBackColor;
        private System.Windows.Forms.Label lbTableSubTotalRowBackColor;
        private System.Windows.Forms.GroupBox grPivotTotals;
        private System.Windows.Forms.Label lbPivotShowSubTotalUpTo;
        private System.Windows.Forms.NumericUpDown spPivotRowSubTotalsShowUpTo;
        private System.Windows.Forms.CheckBox ckPivotSubTotalsShow;
        private System.Windows.Forms.CheckBox ckPivotRowTotalShow;
        private System.Windows.Forms.CheckBox ckPivotColumnTotalsShow;
        private System.Windows.Forms.GroupBox gpPivotShowRowSubTotalUpTo;
        private System.Windows.Forms.CheckBox ckPivotShowNavigation;
        private System.Windows.Forms.CheckBox ckPromptingSubmitByDefault;
        private System.Windows.Forms.CheckBox ckPivotReatingClear;
        private System.Windows.Forms.Button btChartCustomizeColors;
        private System.Windows.Forms.CheckBox ckChartCustomizeColors;
        private System.Windows.Forms.NumericUpDown spChartMarginRight;
        private System.Windows.Forms.NumericUpDown spChartMarginLeft;
        private System.Windows.Forms.NumericUpDown spChartMarginBottom;
        private System.Windows.Forms.NumericUpDown spChartMarginTop;
        private System.Windows.Forms.CheckBox ckChartAutoMargins;
        private System.Windows.Forms.ComboBox cbTableStyleNormal;
        private System.Windows.Forms.Label lbTableNormalRows;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.CheckBox ckTableShowColumnHeaderBorder;
        private System.Windows.Forms.NumericUpDown spChartScaleDecimal;
        private System.Windows.Forms.Label lbChartDecimalPlaces;
        private System.Windows.Forms.GroupBox gpSilverlightGroupLevel;
        private System.Windows.Forms.Label lbSilverGroupLevel;
        private System.Windows.Forms.NumericUpDown spSilverLightGroupLevel;
        private System.Windows.Forms.CheckBox ckSilverLightGroupCollapseAll;
        private System.Windows.Forms.Label lbPromptFilterBehaviour;
        /// <summary>
        /// With the default DropDown style a ComboBox lets the user type text that matches no item,
        /// so Text can differ from SelectedItem; only the DropDownList style restricts input to the
        /// listed items.
        /// </summary>
        private System.Windows.Forms.ComboBox cbReportPromptDisplay;
        private System.Windows.Forms.Label lbPromptToLabel;
        private System.Windows.Forms.ComboBox cbReportPromptTitleBackColor;
        private System.Windows.Forms.Label lbPromptTitleOptions;
        private System.Windows.Forms.CheckBox ckTableScrollVert;
        private System.Windows.Forms.CheckBox ckTableScrollHorz;

        private System.Windows.Forms.TabPage tabPage;
        private System.Windows.Forms.Button btPageDesignerEdit;
        private System.Windows.Forms.Button btPageDesignerQuerySideMoveDown;
        private System.Windows.Forms.Button btPageDesignerQuerySideMoveUp;
        private System.Windows.Forms.Button btPageDesignerQuerySideDelete;
        private System.Windows.Forms.Button btPageDesignerQuerySideNew;
        private System.Windows.Forms.ListView lvPageDesignerQueryList;
        private System.Windows.Forms.ColumnHeader clCode;
        private System.Windows.Forms.ColumnHeader clTitle;
        private System.Windows.Forms.Label lbPageDesignerListOfSubQueries;
        private System.Windows.Forms.GroupBox gpPageDesigner;
        private System.Windows.Forms.Button btPageDesignerClear;
        private System.Windows.Forms.Button btPageDesignerQuerySideEdit;
        private System.Windows.Forms.ListView lvPageDesignerSubReports;
        /// <summary>
        /// This is one of three column headers that belong together; a ListView shows them left to
        /// right in the order they appear in its Columns collection.
        /// </summary>
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.CheckBox ckPageEnabled;
        private System.Windows.Forms.GroupBox gpPageDesignerPreview;
        private System.Windows.Forms.NumericUpDown spPageDesignPreviewRowLimit;
        private System.Windows.Forms.Label lbPageDesignerTopNRows;
        private System.Windows.Forms.Button btPagePDFLink;
        private System.Windows.Forms.TextBox txPagePDFLink;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Button btPageHtmlLink;
        private System.Windows.Forms.TextBox txPageHtmlLink;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Button btPageDesignerTemplateDown;
        private System.Windows.Forms.Button btPageDesignerTemplateMoveUp;
        private System.Windows.Forms.Button btPageDesignerTemplateDelete;
        private System.Windows.Forms.Button btPageDesignerTemplateSideNew;
        private System.Windows.Forms.ListView lvPageDesignTemplates;
        private System.Windows.Forms.ColumnHeader colName;
        private System.Windows.Forms.ColumnHeader colMedia;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.GroupBox grPageMedia;
        /// <summary>
        /// Unlike radio buttons, check boxes in one group do not exclude each other, so any mix of
        /// these six page media options can be checked at once.
        /// </summary>
        private System.Windows.Forms.CheckBox ckPageMediaImage;
        private System.Windows.Forms.CheckBox ckPageMediaWord;
        private System.Windows.Forms.CheckBox ckPageMediaExcel;
        private System.Windows.Forms.CheckBox ckPageMediaPDF;
        private System.Windows.Forms.CheckBox ckPageMediaHTML;
        private System.Windows.Forms.CheckBox ckPageMediaDefault;
        private System.Windows.Forms.Button btDefaultSaveAsFileName;
        private System.Windows.Forms.TextBox txDefaultSaveAsFileName;
        private System.Windows.Forms.Label lbDefaultSaveAsFileName;
        private System.Windows.Forms.Button btUrlParamsLookup;
        private System.Windows.Forms.CheckBox ckStatistics;
        private System.Windows.Forms.Button btPageDesignAdvanced;
        private System.Windows.Forms.TextBox txJsonLink;
        private System.Windows.Forms.Button cmLinkJSON;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.CheckBox ckPromptingUseWindow;
        private System.Windows.Forms.Label lbModifiedBy;
        private System.Windows.Forms.GroupBox gpScheduler;
        private System.Windows.Forms.Button btSchedulerEdit;
        private System.Windows.Forms.Button btSchedulerNew;
        private System.Windows.Forms.CheckBox ckChartDataAxisShowValues;
        private System.Windows.Forms.GroupBox gpSecurityTwoFactor;
        private System.Windows.Forms.Button btSecurityTwoFactorDeactivate;
        private System.Windows.Forms.Button btSecurityTwoFactorActivate;
        private System.Windows.Forms.Label lbSecurityPeriodOfTimeSeconds;
        private System.Windows.Forms.NumericUpDown spSecurityPeriodOfTimeSecs;
        private System.Windows.Forms.CheckBox ckSecurityPeriodOfTime;
        private System.Windows.Forms.Button btTwoFactorRestore;
        private System.Windows.Forms.Button btView;
        /// <summary>
        /// A PictureBox displays whatever Image object is assigned to it; when that image is
        /// replaced, disposing the old one is left to the code that created it.
        /// </summary>
        private System.Windows.Forms.PictureBox pcReportQR;
        private System.Windows.Forms.GroupBox gpChartColor;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button btResourcesEdit;
        private System.Windows.Forms.Button btAnnotationsFilters;
        private System.Windows.Forms.Button cmtDescFormatReset;
        private System.Windows.Forms.Button cmtTitleFormatReset;
        private System.Windows.Forms.Button cmtDescFormat;
        private System.Windows.Forms.CheckBox ckChartShowLegendFontSize;
        private System.Windows.Forms.NumericUpDown spChartShowLegendFontSize;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.ComboBox cbChartLegendColor;
        private System.Windows.Forms.CheckBox ckChartCategoryTitleFontSize;
        private System.Windows.Forms.NumericUpDown spChartCategoryTitleFontSize;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.ComboBox cbChartCategoryTitleColor;
        private System.Windows.Forms.CheckBox ckChartDataTitleFontSize;
        private System.Windows.Forms.NumericUpDown spChartDataTitleFontSize;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.ComboBox cbChartDataTitleColor;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.ComboBox cbChartCategoryLabelColor;
        private System.Windows.Forms.CheckBox ckChartCategoryLabelFontSize;
        private System.Windows.Forms.NumericUpDown spChartCategoryLabelFontSize;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.ComboBox cbChartDataLabelColor;
        private System.Windows.Forms.CheckBox ckChartDataLabelFontSize;
        private System.Windows.Forms.NumericUpDown spChartDataLabelFontSize;
        private System.Windows.Forms.Label lbChartDataAxisShowValuesColor;
        private System.Windows.Forms.ComboBox cbChartDataAxisShowValuesColor;
        private System.Windows.Forms.NumericUpDown spChartDataAxisShowValuesFontSize;
        private System.Windows.Forms.CheckBox ckChartDataAxisShowValuesFontSize;
        private System.Windows.Forms.CheckBox ckChartDataColorsFlat;
        private System.Windows.Forms.GroupBox groupBox2;
        /// <summary>
        /// The band colour minimum and maximum are typed as free text, so no numeric or range check
        /// applies when they are entered.
        /// </summary>
        private System.Windows.Forms.TextBox txChartBandColorMin;
        private System.Windows.Forms.TextBox txChartBandColorMax;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.ComboBox cbChartBandColor;
        private System.Windows.Forms.ComboBox cbChartBandColorSelector;
        /// <summary>
        /// This spinner has the NumericUpDown defaults of 0 to 100 unless its range is changed on
        /// the control.
        /// </summary>
        private System.Windows.Forms.NumericUpDown spChartBandColorOpactiy;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.ComboBox cbChartDataLineStyle;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.CheckBox ckPageMediaPDFMerge;
        private System.Windows.Forms.GroupBox grPageMediaPdfMerge;
        private System.Windows.Forms.TextBox txPageMediaPDFMergeBookmark;
        private System.Windows.Forms.Label label30;
        private System.Windows.Forms.CheckBox ckPromptFilterOptions;
        private System.Windows.Forms.NumericUpDown spPromptFilterOptions;
        private System.Windows.Forms.TextBox txCategory;
        private System.Windows.Forms.Label lbCategory;
        private System.Windows.Forms.TextBox txMetaOther;
        private System.Windows.Forms.Label lbOther;
        private System.Windows.Forms.TextBox txMetaRef;
        private System.Windows.Forms.Label lbMetaRef;
        private System.Windows.Forms.TextBox txTableBasicLink;
        private System.Windows.Forms.Button btTableBasicHtmlLink;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.Button btSecurityRestrictClearAll;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label label33;
        private System.Windows.Forms.ComboBox cbSecruityAllowQueryBuilder;
        private System.Windows.Forms.Label label32;
        private System.Windows.Forms.ComboBox cbSecruityAllowPublisher;
        private System.Windows.Forms.CheckBox ckChartDataLineThicknessSet;
        private System.Windows.Forms.NumericUpDown spChartDataLineThickness;
        private System.Windows.Forms.Button btExcelRunAsServiceUser;
        private System.Windows.Forms.Label lbActionWordRunAsServiceUser;
        private System.Windows.Forms.TextBox txExcelRunAsServiceUser;
        private System.Windows.Forms.CheckBox ckExcelRunAsService;
        private System.Windows.Forms.Button btRestApiClientSecret;
        private System.Windows.Forms.GroupBox gpOptionsIcons;
        private System.Windows.Forms.CheckBox ckIconsAnnotations;
        private System.Windows.Forms.CheckBox ckIconsPdf;
        private System.Windows.Forms.CheckBox ckIconsPrint;
        private System.Windows.Forms.Button btCustomThemeEdit;
        private System.Windows.Forms.CheckBox ckCustomTheme;
        private System.Windows.Forms.NumericUpDown spZoomAll;
        private System.Windows.Forms.CheckBox ckZoomAll;
        private System.Windows.Forms.TextBox txTableDetailsReport;
        private System.Windows.Forms.CheckBox ckTableDetailsReport;
        private System.Windows.Forms.Button btTableDetailsReportLookup;
        private System.Windows.Forms.GroupBox gpChartAdditionalAttr;
        private System.Windows.Forms.TextBox txChartAdditionalCenterLatLng;
        private System.Windows.Forms.Label label36;
        private System.Windows.Forms.TextBox txChartAdditionalZoom;
        private System.Windows.Forms.Label label35;
        private System.Windows.Forms.TextBox txChartAdditionalApiKey;
        private System.Windows.Forms.CheckBox ckSplitFilterBasedOnLookup;
        private System.Windows.Forms.PictureBox chartPreview;
        private System.Windows.Forms.GroupBox gpChartHeatMapColorSelect;
        /// <summary>
        /// Opacity and radius are entered in TextBoxes rather than spinners, so the values arrive
        /// as strings and must be parsed, with empty or non-numeric input handled by the reader.
        /// </summary>
        private System.Windows.Forms.TextBox txChartHeatMapOpacity;
        private System.Windows.Forms.TextBox txChartHeatMapRadius;
        private System.Windows.Forms.Label label38;
        private System.Windows.Forms.Label label37;
        /// <summary>
        /// Two radio buttons for the heat map colour; in a shared parent with AutoCheck, checking
        /// one clears the other.
        /// </summary>
        private System.Windows.Forms.RadioButton opChartHeatMapColorBlueRed;
        private System.Windows.Forms.RadioButton opChartHeatMapColorGreenRed;
        private System.Windows.Forms.GroupBox gpChartMapOverlay;
        /// <summary>
        /// The four overlay fields are separate free-text boxes; an empty box is just an empty
        /// string, not null.
        /// </summary>
        private System.Windows.Forms.TextBox txChartMapOverlayUrlGeoJson1;
        private System.Windows.Forms.TextBox txChartMapOverlayUrlKml2;
        private System.Windows.Forms.TextBox txChartMapOverlayUrlKml1;
        private System.Windows.Forms.Label label40;
        private System.Windows.Forms.Label label39;
        private System.Windows.Forms.TextBox txChartMapOverlayUrlGeoJson2;
        private System.Windows.Forms.Label label41;
        /// <summary>
        /// A LinkLabel only raises LinkClicked when its link is clicked; it opens nothing by
        /// itself, so any navigation comes from its handler.
        /// </summary>
        private System.Windows.Forms.LinkLabel lbChartAdditionalApiKey;
        private System.Windows.Forms.CheckBox ckSecurityAdminAccessOnly;
        private System.Windows.Forms.GroupBox gpChartMapLabelDefaults;
        private System.Windows.Forms.CheckBox ckChartAdditionalLabelOffsetX;
        /// <summary>
        /// Label offsets use the NumericUpDown default Minimum of 0, so negative offsets are only
        /// possible if the Minimum is lowered.
        /// </summary>
        private System.Windows.Forms.NumericUpDown spChartAdditionalLabelOffsetX;
        private System.Windows.Forms.CheckBox ckChartAdditionalLabelOffsetY;
        private System.Windows.Forms.NumericUpDown spChartAdditionalLabelOffsetY;
        private System.Windows.Forms.CheckBox ckChartAdditionalLabelFontSize;
        private System.Windows.Forms.NumericUpDown spChartAdditionalLabelFontSize;
        private System.Windows.Forms.Button cmAuthHeaderLink;
        private System.Windows.Forms.TextBox txRestApiAuthHeaderLink;
        private System.Windows.Forms.Label lbRestApiAuthHeader;
        private System.Windows.Forms.Label label34;
        private System.Windows.Forms.ComboBox cbChartAdditionalLabelHideFeature;
        private System.Windows.Forms.ComboBox cbCustomFont;
        private System.Windows.Forms.CheckBox ckCustomFonts;
        private System.Windows.Forms.CheckBox ckCustomFontsExcludeData;
        private System.Windows.Forms.CheckBox ckIconsExcel;
        private System.Windows.Forms.CheckBox ckChartCategoryAxisShow;
        private System.Windows.Forms.CheckBox ckChartDataAxisShow;
        private System.Windows.Forms.CheckBox ckIconLogout;
        private System.Windows.Forms.GroupBox gpExcelLegacyOptions;
        private System.Windows.Forms.GroupBox gpExcelOptions;
        private System.Windows.Forms.GroupBox gpExcelWebShow;
        private System.Windows.Forms.CheckBox ckExcelWebShowToolBar;
        private System.Windows.Forms.CheckBox ckExcelWebShowSheetsBar;
        private System.Windows.Forms.CheckBox ckExcelWebShowFormulaBar;
        private System.Windows.Forms.CheckBox ckExcelWebRecalcOnLoad;
        private System.Windows.Forms.CheckBox ckExcelWebShowNameManager;
        private System.Windows.Forms.CheckBox ckExcelWebShowSheetRemove;
        private System.Windows.Forms.CheckBox ckExcelWebShowRowsAndColumns;
        private System.Windows.Forms.GroupBox gpExcelWebLock;
        /// <summary>
        /// The lock options here are radio buttons, together with opExcelWebLockReportMode declared
        /// further down; when they share one parent, only one of them can be checked.
        /// </summary>
        private System.Windows.Forms.RadioButton opExcelWebLockEverything;
        private System.Windows.Forms.RadioButton opExcelWebLockFormula;
        private System.Windows.Forms.RadioButton opExcelWebLockUseDefaults;
        private System.Windows.Forms.CheckBox ckExcelLegacy;
        private System.Windows.Forms.GroupBox gpExcelActiveSheet;
        private System.Windows.Forms.TextBox txExcelActiveSheetSpecifiedSheetName;
        /// <summary>
        /// Two radio buttons that choose between the default sheet and a named sheet; the name is
        /// read from the text box declared just above, which is a separate control.
        /// </summary>
        private System.Windows.Forms.RadioButton opExcelActiveSheetSpecifiedSheetName;
        private System.Windows.Forms.RadioButton opExcelActiveSheetUseDefaults;
        private System.Windows.Forms.GroupBox gpExcelDownload;
        private System.Windows.Forms.CheckBox ckExcelDownloadDetachFormulas;
        private System.Windows.Forms.TextBox txExcelDownloadTitle;
        private System.Windows.Forms.Label label43;
        private System.Windows.Forms.TextBox txExcelDownloadFilename;
        private System.Windows.Forms.Label label42;
        private System.Windows.Forms.CheckBox ckExcelDownloadLandscape;
        private System.Windows.Forms.CheckBox ckExcelDownloadPdf;
        private System.Windows.Forms.CheckBox ckExcelDownloadExcel;
        private System.Windows.Forms.GroupBox gpExcelDownloadPdf;
        private System.Windows.Forms.Label label47;
        private System.Windows.Forms.ComboBox cbExcelDownloadOutputArea;
        private System.Windows.Forms.CheckBox ckExcelDownloadFitToPage;
        private System.Windows.Forms.Label label46;
        private System.Windows.Forms.ComboBox cbExcelDownloadPageSize;
        private System.Windows.Forms.CheckBox ckExcelDownloadGridlines;
        private System.Windows.Forms.Label label45;
        /// <summary>
        /// Margins come from a NumericUpDown, so the value is a decimal between the control's
        /// Minimum and Maximum.
        /// </summary>
        private System.Windows.Forms.NumericUpDown spExcelDownloadMargins;
        private System.Windows.Forms.Label label44;
        private System.Windows.Forms.RadioButton opExcelWebLockReportMode;
        private System.Windows.Forms.CheckBox ckExcelWebShowRecalulate;
        private System.Windows.Forms.ComboBox cbExcelWebBackgroundColor;
        private System.Windows.Forms.Label label48;
        private System.Windows.Forms.CheckBox ckExcelWebShowPrompts;
        private System.Windows.Forms.CheckBox ckExcelWebShowTitle;
        private System.Windows.Forms.CheckBox ckExcelWebShowDescription;
        private System.Windows.Forms.CheckBox ckExcelWebShowTableFilters;
        private System.Windows.Forms.GroupBox gpExcelDownloadExcel;
        private System.Windows.Forms.Label label49;
        private System.Windows.Forms.ComboBox cbExcelDownloadOutputAreaXL;
        private System.Windows.Forms.CheckBox ckExcelWebShowListFilters;
        private System.Windows.Forms.Label lbExcelRequiresConfiguration;
        private System.Windows.Forms.CheckBox ckExcelDownloadUnicode;
        private System.Windows.Forms.CheckBox ckExcelWebRecalcRowEdit;
        /// <summary>
        /// Although its name starts like the radio buttons, this field is declared as a CheckBox,
        /// so it takes no part in any radio group's mutual exclusion and can be checked together
        /// with any lock option.
        /// </summary>
        private System.Windows.Forms.CheckBox opExcelWebLockAllowSelection;
        private System.Windows.Forms.CheckBox ckTableFreezeHeader;
        /// <summary>
        /// CheckBox.ThreeState is off by default, so unless it is turned on, Checked is a plain
        /// two-state value and CheckState is never Indeterminate from a user click.
        /// </summary>
        private System.Windows.Forms.CheckBox ckIconsExcelData;

        #endregion
    }
}
