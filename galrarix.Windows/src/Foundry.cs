/*
 * Implements a Windows Forms editor window for a foundry Item, with tabs for the product, tables,
 * fields, relationships, value lists, resources and logging. The constructor that takes a gateway,
 * a session ID and a file path stores them in fields for later use. On Load the form scales itself
 * for DPI, loads a shared image list onto the tabs and buttons, and builds localization from the
 * gateway before translating tab captions and prompt strings. Every user-facing string goes
 * through the LanguageTextGet overloads, which fall back to the raw key when localization could
 * not be created. Closing the form checks the save-required flag first, and Help opens a topic
 * chosen by the selected tab's index.
 */
using System;
using System.Windows.Forms;
using galrarix.Schema.Foundry;

namespace galrarix.Windows
{
    public partial class Foundry : Form
    {
        /// <summary>
        /// Set by the second constructor. Foundry_Load reads server.languages from it to build
        /// localization, so if it is null that step throws inside its own silent try and every
        /// caption keeps its raw key.
        /// </summary>
        public Gateway.Main _gateway;
        
        /// <summary>
        /// Session identifier taken as given from the second constructor; nothing shown here reads
        /// it.
        /// </summary>
        public Guid _userSessionID;
        /// <summary>
        /// Has no initializer, so it is still false when the constructor tests it. Setting it from
        /// outside only happens after construction, when the constructor's branch has already run.
        /// </summary>
        public bool _newMode;
        // Localization
        private Localization _localization;
        // Item being managed
        public Item _foundryItem = new Item();
        /// <summary>
        /// Editing state for the table, field, value list and resource currently selected, each
        /// paired with its ListViewItem row. They all start null, and the matching display flags
        /// start false.
        /// </summary>
        private Table _tableItem;
        private ListViewItem _tableViewItem;
        private bool _displayTable;
        private Field _fieldItem;
        private ListViewItem _fieldViewItem;
        private ValueListItem _valueList;
        private ListViewItem _valueListViewItem;
        private ResourceItem _resourceItem;
        private ListViewItem _resourceViewItem;

        // Flags
        private bool _displayField;
        private bool _displayValueList;
        /// <summary>
        /// When true, btCancel_Click asks whether to save before closing. When false, the form
        /// closes without asking.
        /// </summary>
        private bool _saveRequired;
        /// <summary>
        /// Public and starts as an empty string, so callers can read or set it without a null
        /// check.
        /// </summary>
        public string _serviceCode = "";
        /// <summary>
        /// Given the code of the freshly created _foundryItem in the constructor, because _newMode
        /// is always false at that point.
        /// </summary>
        private string _orginalCode = "";
        // Connection
        private Connection.ItemInstance _conn;
        private Schema.Product.Item _connPi;
        /// <summary>
        /// This and _confirmNo are filled in Foundry_Load from the ConfirmYes and ConfirmNo keys.
        /// They hold the raw keys if localization failed, and stay empty if Load throws before
        /// reaching those lines.
        /// </summary>
        private string _confirmYes = "";
        private string _confirmNo = "";
        private string _currentFileName = "";
        private string _originalTableDescription = "";
        /// <summary>
        /// Starts as MySQL until something assigns another platform.
        /// </summary>
        private Connection.Platform _connPlateform = Connection.Platform.MySQL;
        private int _loggingErrors;
        private string _productCodeOrginal = "";
        private Table _copyTableItem;
        private Field _copyFieldItem;
        private bool _displayMode;

        //Logging
        private string _loggingErrorsLabel = "";
        /// <summary>
        /// File path passed to the second constructor. It stays empty when the parameterless
        /// constructor is used.
        /// </summary>
        private string _openFile = "";
        private bool _displayTablesAll = false;
        private bool _logSilentMode = false;
        private bool _displayResoursesAll = false;
        private bool _displayResourceItem = false;
        private bool _displayValueListsAll = false;
        private bool _displayFieldsAll = false;

        //Solution Checks
        private string _logLastDesc = "";
        private string _logLastCode = "";
        private string _logLastTask = "";
        private bool _shownDone = false;

        /// <summary>
        /// Designer-managed container for non-visual components such as the image list and tooltip;
        /// the fields after it are the form's controls.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Foundry_Load looks up its tab pages by their Name strings, while btHelp_Click uses their
        /// index. Renaming a tab breaks the first, and reordering tabs changes which help topic
        /// each tab opens.
        /// </summary>
        private TabControl tcMain;
        private TabPage tabProduct;
        private TabPage tabTables;
        private Button btHelp;
        private Button btSave;
        private Button btClose;
        private ImageList imageListMain;
        private ToolTip toolTip1;
        public OpenFileDialog openFileDialog1;
        private GroupBox gpProductDetails;
        private TextBox txProductAuthor;
        private Label lbProductAuthor;
        private TextBox txProductComments;
        private Label lbProductComments;
        private TextBox txProductDescription;
        private Label lbProductDescription;
        private TextBox txProductCode;
        private Label lbProductCode;
        private GroupBox gpVersion;
        private TextBox txVersionMajor;
        private TextBox txVersionMinor;
        private TextBox txVersionRev;
        private Label lbVersion;
        private Label label4;
        private Label label5;
        private Label label6;
        private ListView lvTables;
        private Button btSideDelete;
        private Button btSideNew;
        private CheckBox ckProductPrefixTables;
        private Button btSideMoveUp;
        private Button btSideMoveDown;
        private TabPage tabRelationships;
        private TabPage tabFields;
        public SaveFileDialog saveFileDialog1;
        private Button btOpen;
        private TextBox txProductDatabaseName;
        private Label lbProductDatabase;
        private ListView lvFields;
        private GroupBox gpFieldDetails;
        private Label label1;
        private CheckBox ckFieldIsUnique;
        private CheckBox ckFieldVisible;
        private TextBox txFieldSqlColumnName;
        private Label lbFieldSqlColName;
        private TextBox txFieldCode;
        private Label lbFieldCode;
        private TextBox txFieldDescription;
        private CheckBox ckFieldMultipleLines;
        private ComboBox cbFieldDataType;
        private Label lbFieldDataType;
        private Label lbFieldDescription;
        private CheckBox ckFieldAllowNulls;
        private Button btProductExcute;
        private TextBox txFieldLength;
        private Label label2;
        private CheckBox ckFieldIndex;
        private TabPage tabLogging;
        private ListView lvLogging;
        private GroupBox gpBranding;
        private GroupBox gpProductImage;
        private PictureBox pcProductImage;
        private Button btProductImageLoad;
        private Button btProductImageClear;
        private GroupBox gpProductIcon;
        private PictureBox pcProductIcon;
        private Button btProductIconLoad;
        private Button btProductIconClear;
        private ComboBox cbFieldFolder;
        private GroupBox gpJoin;
        private ComboBox cbFieldJoinField;
        private Label lbFieldJoinTo;
        private ComboBox cbFieldJoinTable;
        private Label label3;
        private Label lbFieldTableSelectorDescription;
        private Label lbFieldTableSelect;
        private ComboBox cbFieldTableSelector;
        private ComboBox cbFieldJoinFrom3;
        private ComboBox cbFieldJoinFrom2;
        private ComboBox cbFieldJoinTo3;
        private ComboBox cbFieldJoinTo2;
        private GroupBox gpFieldJoinAdditional;
        private ComboBox cbFieldJoinTo4;
        private ComboBox cbFieldJoinFrom4;
        private Label label8;
        private Label label7;
        private GroupBox gpProductOptions;
        private CheckBox ckProductPublisherImport;
        private CheckBox ckProductLocalConnection;
        private TextBox txProductID;
        private Label lbProductID;
        private CheckBox ckProductIdentityModel;
        private GroupBox gpFieldFilter;
        private CheckBox ckFieldFilterSingleValuesOnly;
        private TextBox txFieldFilterDefault2;
        private Label label9;
        private TextBox txFieldFilterDefault1;
        private Label lbFieldFilterDefault1;
        private CheckBox ckFieldFilterMandatory;
        private CheckBox ckFieldFiltersDropDown;
        private Button btFieldsEditQuery;
        private Button btLoggingShowDetails;
        private Button btProductValidate;
        private Label lbLoggingErrors;
        private CheckBox ckProductServiceRestart;
        private CheckBox ckProductAutomaticAdjustments;
        private TreeView tvRelationships;
        private Button btFieldSideMoveUp;
        private Button btFieldSideMoveDown;
        private Button btFieldSideDelete;
        private Button btFieldSideNew;
        private TextBox txProductURL;
        private Label lbProductURL;
        private TextBox txProductCopyRight;
        private Label lbProductCopyright;
        private CheckBox ckProductBreakOnFirstError;
        private ComboBox cbFieldJoinOp;
        private ComboBox cbFieldJoinOp4;
        private ComboBox cbFieldJoinOp3;
        private ComboBox cbFieldJoinOp2;
        private ComboBox cbFieldJoinFieldFrom;
        private Label lbFieldJoinFrom;
        private TabPage tabValueLists;
        private Button btSideValueListDelete;
        private Button btSideValueListNew;
        private ListView lvValueLists;
        private GroupBox gpValueListDetails;
        private Label lbValueListValues;
        private TextBox txValueListBuffer;
        private TextBox txValueListCode;
        private Label label11;
        private TextBox txValueListDescription;
        private Label label12;
        private ComboBox cbFieldValueList;
        private Label lbFieldDetailsValueList;
        private GroupBox gpFieldValidation;
        private TextBox txFieldValidTo;
        private Label label13;
        private TextBox txFieldValidFrom;
        private Label lbFilterValidFrom;
        private TextBox txProductUrlDefaultReports;
        private Label lbProductUrlDefault;
        private ComboBox cbFieldJoinOp5;
        private ComboBox cbFieldJoinTo5;
        private ComboBox cbFieldJoinFrom5;
        private CheckBox ckProductConstraints;
        private CheckBox ckFieldJoinConstraints;
        private CheckBox ckFieldIsCalculated;
        private CheckBox ckFieldFiltersCascading;
        private CheckBox ckProductExcelWorkbook;
        private TextBox txProductOutputFolder;
        private Label label15;
        private Button btProductOutputFolderLookup;
        public FolderBrowserDialog folderBrowserDialog;
        private Button btFieldSidePaste;
        private Button btFieldSideCopy;
        private Button btSidePaste;
        private Button btSideCopy;
        private Button btFieldJoinCustomSQL;
        private Button btFieldSqlColumnNameLookup;
        private Button btProductCustomSQL;
        private Button btSideRefresh;
        private Button btFieldSideNewJoin;
        private CheckBox ckFieldFiltersReport;
        private ComboBox cbFieldJoinTo7;
        private ComboBox cbFieldJoinOp7;
        private ComboBox cbFieldJoinFrom7;
        private ComboBox cbFieldJoinOp6;
        private ComboBox cbFieldJoinTo6;
        private ComboBox cbFieldJoinFrom6;
        private GroupBox gpValueListType;
        private RadioButton opValueListTypeSqlStateValue;
        private RadioButton opValueListTypeTextStateValue;
        private RadioButton opValueListTypeLookup;
        private ComboBox cbFieldOutputDefault;
        private Label label16;
        private Button btTemplates;
        private GroupBox gpProductSecurity;
        private Label label17;
        private ComboBox cbProductPermissionsUserTable;
        private CheckBox ckProductPermissions;
        private Button btFieldAdvanced;
        private RadioButton opValueListTypeSqlProcess;
        private RadioButton opValueListTypeSqlStateValueUser;
        private Button btValueSideMoveUp;
        private Button btValueSideMoveDown;
        private Button btFieldValidFrom;
        private RadioButton opValueListTypeJavaScript;
        private RadioButton opValueListTypeJavaScriptUser;
        private RadioButton opValueListTypeJavaScriptProcess;
        private TabPage tabResources;
        private Button btResouceSideMoveUp;
        private Button btResouceSideMoveDown;
        private Button btResouceSideDelete;
        private Button btResouceSideNew;
        private GroupBox gpResourceDetails;
        private Button btResourceLookup;
        private GroupBox groupBox2;
        private RadioButton opResourceScheduledTask;
        private RadioButton opResourceFile;
        private RadioButton opResourceReportRows;
        private RadioButton opResourceDashboardPage;
        private RadioButton opResourcePublisher;
        private TextBox txResourceCode;
        private Label label19;
        private ListView lvResources;
        private RadioButton opResourceNone;
        private Button btResouceSideRefresh;
        private RadioButton opResourceFolder;
        private CheckBox ckResourceDataModelInclude;
        private CheckBox ckResourceExecute;
        private Label lbResourceMenu;
        private ComboBox cbResourceMenu;
        private TextBox txResourceMenuTitle;
        private Label lbResourceMenuTitle;
        private GroupBox groupBox1;
        private Button btProductCustomSQLPreprocess;
        private RadioButton opResourceFileOpen;
        private CheckBox ckProductAllowQueryBuilder;
        private CheckBox ckProductClearHistory;
        private GroupBox gpTableDetails;
        private GroupBox groupBox3;
        private CheckBox ckTableMenuShow;
        private Button btTableDesignSqlJoin;
        private Button btTableDesignSqlWhere;
        private CheckBox ckTableEnabled;
        private CheckBox ckTableVisible;
        private CheckBox ckTablePermissions;
        private CheckBox ckTableLoadData;
        private CheckBox ckTableAudit;
        private CheckBox ckTableCascadingDelete;
        private TextBox txTableOrder;
        private Label label10;
        private Button btTableSQLNameLookup;
        private GroupBox gpTableDesignCustomize;
        private Button btTableDesignEditWritebackPostProcessSQL;
        private Button btTableDesignEditWritebackPreProcessSQL;
        private Button btTableDesignEditWritebackDeleteSQL;
        private Button btTableDesignEditWritebackSQL;
        private CheckBox ckTableWriteback;
        private GroupBox gpTableDesignBasedOnQuery;
        private CheckBox ckTableBaseDesignOnQuery;
        private Button btEditQuery;
        private ComboBox cbTableFolder;
        private Label lbTableFolder;
        private TextBox txTableSQLName;
        private Label lbTableSQLName;
        private TextBox txTableCode;
        private Label lbTableCode;
        private TextBox txTableDescription;
        private ComboBox cbTableCategory;
        private Label lbTableCategory;
        private Label lbTableDescription;
        private GroupBox gpProductTheme;
        private Button btCustomThemeEdit;
        private RadioButton opThemeCustom;
        private RadioButton opThemeWhite;
        private RadioButton opThemeDefault;
        private CheckBox ckFieldJoinShowInGridEdit;
        private CheckBox ckTableWritebackOnlyVisible;
        private CheckBox ckTableCreateTestData;
        private TextBox txTableCreateTestDataCount;
        private CheckBox ckProductDataCreateTest;
        private CheckBox ckProductMenuIcons;
        private CheckBox ckFieldJoinShowDescription;
        private CheckBox ckProductFabricWarehouse;
        private CheckBox ckFieldFlag;
        private CheckBox ckFieldDisable;
        private CheckBox ckTableFlag;
        private Button btTableFindClear;
        private TextBox txTableFind;
        private Label label14;
        private TextBox txFieldFind;
        private Label label18;
        private Button btFieldFindClear;
        private CheckBox ckFieldValidWritebackOnly;
        private Button btTableJsFormValidate;
        private Button btTableJsFormSetup;
        private Button btTableJsFormLibrary;
        private GroupBox groupBox4;
        private ComboBox txTableWritebackEntryFormWidth;
        private Label label21;
        private Label label20;
        private ComboBox txTableWritebackEntryFormHeight;
        private ComboBox txTableWritebackEntryFormColumns;
        private Label label22;
        private Button btTableJsFormSubmitted;
        private GroupBox gpResourceImport;
        private TextBox txResourceImport;
        private Button btResourceImportCopy;
        private TextBox txProductLookupsShowActiveOnly;
        private CheckBox ckProductLookupsShowActiveOnly;
        private ComboBox txTableWritebackLockRecCondition;
        private CheckBox ckTableWritebackLockRecCondition;
        private CheckBox ckProductExcelIcons;
        private CheckBox ckProductPDFIcons;
        private Button btTableDesignSqlWhereRoot;
        private CheckBox ckProductMenuFilterInHeader;
        private TextBox txProductMenuFilterInHeader;
        private TextBox txProductNewRecordParam;
        private CheckBox ckProductNewRecordParam;
        private CheckBox ckProductCollapseAfterSubmit;
        private CheckBox ckTableWritebackTriggerOnRefresh;
        private Button btResouceSideSort;
        private CheckBox ckProductReportInfo;

        /// <summary>
        /// Builds the controls only. Gateway, session and file path keep their defaults, so when
        /// the form loads, creating localization throws on the null gateway, the error is
        /// swallowed, and captions show raw keys.
        /// </summary>
        public Foundry()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Stores the gateway, session ID and file path for use once the form loads. Nothing here
        /// talks to the gateway yet; localization waits until Foundry_Load.
        /// </summary>
        public Foundry(Gateway.Main gateway, Guid userSessionID, string openFile)
        {
            InitializeComponent();
            
            Application.EnableVisualStyles();
            
            _gateway = gateway;
            _userSessionID = userSessionID;
            _openFile = openFile;
            
            // Always taken here, since _newMode is false during construction. _orginalCode
            // therefore records whatever code a new Item starts with.
            if (!_newMode)
            {
                _orginalCode = _foundryItem.code;
            }
        }
        
        /// <summary>
        /// Everything runs inside one outer try, so the first exception skips every later image and
        /// caption step. The error is logged, and setting the icon is still attempted in its own
        /// try at the end.
        /// </summary>
        private void Foundry_Load(object sender, EventArgs e)
        {
            try
            {
                // Scaling happens first, so the image and caption changes below apply to an
                // already DPI-adjusted form.
                galrarix.Library.DpiScaling.GetDPI(this);

                // The image list must be loaded before any ImageKey is assigned below; otherwise
                // those keys resolve to no image.
                Windows.Library.ImageList.Load(imageListMain);
                tcMain.ImageList = imageListMain;
                
                // TabPages[name] returns null for an unknown name, so a renamed tab page throws
                // here and sends control to the outer catch, leaving the rest of Load undone.
                tcMain.TabPages["tabProduct"].ImageKey = "Product";
                tcMain.TabPages["tabTables"].ImageKey = "Tables";
                tcMain.TabPages["tabFields"].ImageKey = "Field";
                tcMain.TabPages["tabValueLists"].ImageKey = "Processes";
                tcMain.TabPages["tabResources"].ImageKey = "Import";
                tcMain.TabPages["tabRelationships"].ImageKey = "Join";
                tcMain.TabPages["tabLogging"].ImageKey = "Setup";

                // The relationships tree shares the same image list, so its nodes can use the same
                // image keys as the tabs and buttons.
                tvRelationships.ImageList = imageListMain;
                
                btEditQuery.ImageList = imageListMain; btEditQuery.ImageKey = "QueryBuilder";
                btFieldsEditQuery.ImageList = imageListMain;  btFieldsEditQuery.ImageKey = "QueryBuilder";
                btProductExcute.ImageList = imageListMain; btProductExcute.ImageKey = "Factory";
                btProductValidate.ImageList = imageListMain; btProductValidate.ImageKey = "Setup";
                
                // For these four command buttons the image sits on the right edge, unlike the
                // sidebar buttons further down, which keep the default alignment.
                btClose.ImageList = imageListMain; btClose.ImageAlign = System.Drawing.ContentAlignment.MiddleRight; btClose.ImageKey = "Delete";
                btSave.ImageList = imageListMain; btSave.ImageAlign = System.Drawing.ContentAlignment.MiddleRight; btSave.ImageKey = "Save";
                btOpen.ImageList = imageListMain; btOpen.ImageAlign = System.Drawing.ContentAlignment.MiddleRight; btOpen.ImageKey = "FolderOpen";
                btTemplates.ImageList = imageListMain; btTemplates.ImageAlign = System.Drawing.ContentAlignment.MiddleRight; btTemplates.ImageKey = "Dictionary";
                
                // Kept in its own try with an empty catch. If creating or applying localization
                // fails, _localization stays null or half-used, and LanguageTextGet then returns
                // keys unchanged instead of stopping Load.
                try
                {
                    _localization = new Localization(_gateway.server.languages.LocalizationCreate());
                    _localization.TranslateWinForm(this, toolTip1);
                    // Must come after TranslateWinForm, so it builds on the already translated
                    // text of the plain option. For example, a translated base "State value" gives
                    // "State value - User", with "User" itself translated.
                    opValueListTypeSqlStateValueUser.Text = opValueListTypeSqlStateValue.Text + " - " + LanguageTextGet("User");
                }
                catch
                {
                }
                
                // Tab captions are set after TranslateWinForm, so these keys override whatever
                // text the general form translation gave the tabs.
                tcMain.TabPages["tabProduct"].Text = LanguageTextGet("DataModelProduct");
                tcMain.TabPages["tabTables"].Text = LanguageTextGet("DataModelTables2");
                tcMain.TabPages["tabFields"].Text = LanguageTextGet("DataModelFields2");
                tcMain.TabPages["tabRelationships"].Text = LanguageTextGet("ItemRelationships");
                tcMain.TabPages["tabValueLists"].Text = LanguageTextGet("DataValues");
                tcMain.TabPages["tabResources"].Text = LanguageTextGet("Resources");
                tcMain.TabPages["tabLogging"].Text = LanguageTextGet("DataLogging");
                
                _confirmYes = LanguageTextGet("ConfirmYes");
                _confirmNo = LanguageTextGet("ConfirmNo");
                
                // Built once with a trailing colon and space, for example "Errors: ". A count can
                // then be appended directly when the logging label is updated.
                _loggingErrorsLabel = LanguageTextGet("Errors") + ": ";
                
                // The sidebar buttons for tables, fields, value lists and resources all get images
                // from the shared list by key. A key missing from the list leaves that button
                // without an image but does not throw.
                btSideNew.ImageList = imageListMain; btSideNew.ImageKey = "New";
                btSideMoveUp.ImageList = imageListMain; btSideMoveUp.ImageKey = "Navigate_Up"; 
                btSideMoveDown.ImageList = imageListMain; btSideMoveDown.ImageKey = "Navigate_Down";
                btSideDelete.ImageList = imageListMain; btSideDelete.ImageKey = "Delete";
                btSideRefresh.ImageList = imageListMain; btSideRefresh.ImageKey = "Refresh";
                
                btFieldSideNew.ImageList = imageListMain; btFieldSideNew.ImageKey = "New";
                btFieldSideNewJoin.ImageList = imageListMain; btFieldSideNewJoin.ImageKey = "Join";
                btFieldSideMoveUp.ImageList = imageListMain; btFieldSideMoveUp.ImageKey = "Navigate_Up"; 
                btFieldSideMoveDown.ImageList = imageListMain; btFieldSideMoveDown.ImageKey = "Navigate_Down";
                btFieldSideDelete.ImageList = imageListMain; btFieldSideDelete.ImageKey = "Delete";
                btFieldSideCopy.ImageList = imageListMain; btFieldSideCopy.ImageKey = "Copy";
                btFieldSidePaste.ImageList = imageListMain; btFieldSidePaste.ImageKey = "Document";
               
                btSideCopy.ImageList = imageListMain; btSideCopy.ImageKey = "Copy";
                btSidePaste.ImageList = imageListMain; btSidePaste.ImageKey = "Document";
                
                btSideValueListNew.ImageList = imageListMain; btSideValueListNew.ImageKey = "New";
                btSideValueListDelete.ImageList = imageListMain; btSideValueListDelete.ImageKey = "Delete";
                btValueSideMoveUp.ImageList = imageListMain; btValueSideMoveUp.ImageKey = "Navigate_Up"; 
                btValueSideMoveDown.ImageList = imageListMain; btValueSideMoveDown.ImageKey = "Navigate_Down";

                btResouceSideNew.ImageList = imageListMain; btResouceSideNew.ImageKey = "New";
                btResouceSideDelete.ImageList = imageListMain; btResouceSideDelete.ImageKey = "Delete";
                btResouceSideMoveUp.ImageList = imageListMain; btResouceSideMoveUp.ImageKey = "Navigate_Up"; 
                btResouceSideMoveDown.ImageList = imageListMain; btResouceSideMoveDown.ImageKey = "Navigate_Down";
                btResouceSideRefresh.ImageList = imageListMain; btResouceSideRefresh.ImageKey = "Refresh";
                btResouceSideSort.ImageList = imageListMain; btResouceSideSort.ImageKey = "SortAscending";
            }
            catch (Exception ex)
            {
                // Reports the failure with the full type name plus the current method name, so the
                // message shows it came from this form's Load.
                Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            
            // Separate from the main block, so a failure anywhere above still lets the icon be
            // attempted, and a missing icon is ignored.
            try
            {
                Icon = galrarix.Library.Icons.GetIcon("Factory");
            }
            catch
            {
            }
        }

        /// <summary>
        /// With unsaved changes, Yes validates and saves before closing, No closes and discards the
        /// changes, and Cancel keeps the form open. Without unsaved changes, it closes straight
        /// away.
        /// </summary>
        private void btCancel_Click(object sender, EventArgs e)
        {
            if (_saveRequired)
            {
                // YesNoCancel gives three outcomes; only Yes and Cancel are handled explicitly,
                // and No falls through to the close below.
                DialogResult result = MessageBox.Show(LanguageTextGet("DataSaveConfirmBeforeContinue"), LanguageTextGet("DataSave"), MessageBoxButtons.YesNoCancel);
                if (result == DialogResult.Yes)
                {
                    // ProductCheck(false) must pass before saving. If it fails, the method returns
                    // and the form stays open with its changes.
                    if (!ProductCheck(false))
                    {
                        return;
                    };

                    // The save handler is called directly with null sender and args, so it must
                    // not depend on either argument.
                    btSave_Click(null, null);
                }
                else if (result == DialogResult.Cancel)
                {
                    // Cancel leaves both the form and the unsaved changes as they are.
                    return;
                }
            }

            // The result is Cancel even when the user chose Yes and the save ran, so the caller
            // cannot tell from this value whether anything was saved.
            DialogResult = DialogResult.Cancel;
            Close();
        }
        
        /// <summary>
        /// Picks a help category from the selected tab's position. Any exception from the help
        /// launcher is swallowed, so a failed help request never disturbs the editor.
        /// </summary>
        private void btHelp_Click(object sender, EventArgs e)
        {
            try
            {
                // Tab order is assumed to be 0 product, 1 tables, 2 fields, 3 relationships, 4
                // value lists, 5 resources and 6 logging, matching the categories below.
                if (tcMain.SelectedIndex == 0)
                {
                   galrarix.Library.Help.Execute(galrarix.Library.Help.Category.FoundryProduct);
                }
                else if (tcMain.SelectedIndex == 1)
                {
                    galrarix.Library.Help.Execute(galrarix.Library.Help.Category.FoundryTables);
                }
                else if (tcMain.SelectedIndex == 2)
                {
                    galrarix.Library.Help.Execute(galrarix.Library.Help.Category.FoundryFields);
                }
                else if (tcMain.SelectedIndex == 3 )
                {
                    galrarix.Library.Help.Execute(galrarix.Library.Help.Category.FoundryRelationships);
                }
                else if (tcMain.SelectedIndex == 4 )
                {
                    galrarix.Library.Help.Execute(galrarix.Library.Help.Category.FoundryValueLists);
                }
                else if (tcMain.SelectedIndex == 5)
                {
                    galrarix.Library.Help.Execute(galrarix.Library.Help.Category.FoundryResources);
                }
                else if (tcMain.SelectedIndex == 6)
                {
                    galrarix.Library.Help.Execute(galrarix.Library.Help.Category.FoundryLogging);
                }
                else
                {
                    // Reached when SelectedIndex is -1 (no tab selected) or above 6, for example
                    // if a tab is added; it opens the general Foundry help.
                    galrarix.Library.Help.Execute(galrarix.Library.Help.Category.Foundry);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the key itself when localization was never created, so callers always get a
        /// non-null display string even if Load's localization step failed.
        /// </summary>
        private string LanguageTextGet(string text)
        {
            if (_localization == null) return text;
            return _localization.GetText(text);
        }

        /// <summary>
        /// Variant that adds one parameter. With localization it passes both values to GetText;
        /// without it, it appends the parameter to the key.
        /// </summary>
        private string LanguageTextGet(string text, string p1)
        {
            // Fallback join, for example text "Errors" and p1 "3" gives "Errors 3". An empty or
            // null p1 gives " ", which TrimStart turns into "", so the result is just "Errors"
            // with no trailing space.
            if (_localization == null) return text + (" " + p1).TrimStart();
            return _localization.GetText(text, p1);
        }
    }


}
