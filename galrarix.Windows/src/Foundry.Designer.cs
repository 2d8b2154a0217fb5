#pragma warning disable CS0108

namespace galrarix.Windows
  {

  public partial class Foundry : System.Windows.Forms.Form
    {

    private void InitializeComponent()
      {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Foundry));
      this.tcMain = new System.Windows.Forms.TabControl();
      this.tabProduct = new System.Windows.Forms.TabPage();
      this.gpProductOptions = new System.Windows.Forms.GroupBox();
      this.ckProductCollapseAfterSubmit = new System.Windows.Forms.CheckBox();
      this.txProductNewRecordParam = new System.Windows.Forms.TextBox();
      this.ckProductNewRecordParam = new System.Windows.Forms.CheckBox();
      this.txProductMenuFilterInHeader = new System.Windows.Forms.TextBox();
      this.ckProductMenuFilterInHeader = new System.Windows.Forms.CheckBox();
      this.ckProductExcelIcons = new System.Windows.Forms.CheckBox();
      this.ckProductPDFIcons = new System.Windows.Forms.CheckBox();
      this.txProductLookupsShowActiveOnly = new System.Windows.Forms.TextBox();
      this.ckProductLookupsShowActiveOnly = new System.Windows.Forms.CheckBox();
      this.ckProductFabricWarehouse = new System.Windows.Forms.CheckBox();
      this.ckProductMenuIcons = new System.Windows.Forms.CheckBox();
      this.ckProductDataCreateTest = new System.Windows.Forms.CheckBox();
      this.ckProductClearHistory = new System.Windows.Forms.CheckBox();
      this.ckProductAllowQueryBuilder = new System.Windows.Forms.CheckBox();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.btProductCustomSQLPreprocess = new System.Windows.Forms.Button();
      this.btProductCustomSQL = new System.Windows.Forms.Button();
      this.ckProductServiceRestart = new System.Windows.Forms.CheckBox();
      this.ckProductExcelWorkbook = new System.Windows.Forms.CheckBox();
      this.ckProductPublisherImport = new System.Windows.Forms.CheckBox();
      this.gpProductSecurity = new System.Windows.Forms.GroupBox();      
      this.label17 = new System.Windows.Forms.Label();
      this.cbProductPermissionsUserTable = new System.Windows.Forms.ComboBox();
      this.ckProductPermissions = new System.Windows.Forms.CheckBox();      
      this.btProductOutputFolderLookup = new System.Windows.Forms.Button();
      this.txProductOutputFolder = new System.Windows.Forms.TextBox();
      this.label15 = new System.Windows.Forms.Label();
      this.ckProductConstraints = new System.Windows.Forms.CheckBox();
      this.ckProductBreakOnFirstError = new System.Windows.Forms.CheckBox();
      this.ckProductAutomaticAdjustments = new System.Windows.Forms.CheckBox();
      this.ckProductIdentityModel = new System.Windows.Forms.CheckBox();
      this.ckProductLocalConnection = new System.Windows.Forms.CheckBox();
      this.ckProductPrefixTables = new System.Windows.Forms.CheckBox();
      this.gpBranding = new System.Windows.Forms.GroupBox();
      this.gpProductTheme = new System.Windows.Forms.GroupBox();
      this.opThemeCustom = new System.Windows.Forms.RadioButton();
      this.opThemeWhite = new System.Windows.Forms.RadioButton();
      this.opThemeDefault = new System.Windows.Forms.RadioButton();
      this.btCustomThemeEdit = new System.Windows.Forms.Button();
      this.txProductCopyRight = new System.Windows.Forms.TextBox();
      this.lbProductCopyright = new System.Windows.Forms.Label();
      this.txProductURL = new System.Windows.Forms.TextBox();
      this.lbProductURL = new System.Windows.Forms.Label();
      this.gpProductImage = new System.Windows.Forms.GroupBox();
      this.pcProductImage = new System.Windows.Forms.PictureBox();
      this.btProductImageLoad = new System.Windows.Forms.Button();
      this.btProductImageClear = new System.Windows.Forms.Button();
      this.gpProductIcon = new System.Windows.Forms.GroupBox();
      this.pcProductIcon = new System.Windows.Forms.PictureBox();
      this.btProductIconLoad = new System.Windows.Forms.Button();
      this.btProductIconClear = new System.Windows.Forms.Button();
      this.gpVersion = new System.Windows.Forms.GroupBox();
      this.txVersionMajor = new System.Windows.Forms.TextBox();
      this.txVersionMinor = new System.Windows.Forms.TextBox();
      this.txVersionRev = new System.Windows.Forms.TextBox();
      this.lbVersion = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
      this.label5 = new System.Windows.Forms.Label();
      this.label6 = new System.Windows.Forms.Label();
      this.gpProductDetails = new System.Windows.Forms.GroupBox();
      this.txProductUrlDefaultReports = new System.Windows.Forms.TextBox();
      this.lbProductUrlDefault = new System.Windows.Forms.Label();
      this.txProductID = new System.Windows.Forms.TextBox();
      this.lbProductID = new System.Windows.Forms.Label();
      this.txProductDatabaseName = new System.Windows.Forms.TextBox();
      this.lbProductDatabase = new System.Windows.Forms.Label();
      this.txProductAuthor = new System.Windows.Forms.TextBox();
      this.lbProductAuthor = new System.Windows.Forms.Label();
      this.txProductComments = new System.Windows.Forms.TextBox();
      this.lbProductComments = new System.Windows.Forms.Label();
      this.txProductDescription = new System.Windows.Forms.TextBox();
      this.lbProductDescription = new System.Windows.Forms.Label();
      this.txProductCode = new System.Windows.Forms.TextBox();
      this.lbProductCode = new System.Windows.Forms.Label();
      this.tabTables = new System.Windows.Forms.TabPage();
      this.btSideRefresh = new System.Windows.Forms.Button();
      this.imageListMain = new System.Windows.Forms.ImageList(this.components);
      this.btSidePaste = new System.Windows.Forms.Button();
      this.btSideCopy = new System.Windows.Forms.Button();
      this.btSideMoveUp = new System.Windows.Forms.Button();
      this.btSideMoveDown = new System.Windows.Forms.Button();
      this.btSideDelete = new System.Windows.Forms.Button();
      this.btSideNew = new System.Windows.Forms.Button();
      this.lvTables = new System.Windows.Forms.ListView();
      this.gpTableDetails = new System.Windows.Forms.GroupBox();
      this.btTableFindClear = new System.Windows.Forms.Button();
      this.label14 = new System.Windows.Forms.Label();
      this.txTableFind = new System.Windows.Forms.TextBox();
      this.groupBox3 = new System.Windows.Forms.GroupBox();
      this.btTableDesignSqlWhereRoot = new System.Windows.Forms.Button();
      this.ckTableFlag = new System.Windows.Forms.CheckBox();
      this.ckTableMenuShow = new System.Windows.Forms.CheckBox();
      this.btTableDesignSqlJoin = new System.Windows.Forms.Button();
      this.btTableDesignSqlWhere = new System.Windows.Forms.Button();
      this.ckTableEnabled = new System.Windows.Forms.CheckBox();
      this.ckTableVisible = new System.Windows.Forms.CheckBox();
      this.ckTablePermissions = new System.Windows.Forms.CheckBox();
      this.ckTableLoadData = new System.Windows.Forms.CheckBox();
      this.ckTableAudit = new System.Windows.Forms.CheckBox();
      this.ckTableCascadingDelete = new System.Windows.Forms.CheckBox();
      this.txTableOrder = new System.Windows.Forms.TextBox();
      this.label10 = new System.Windows.Forms.Label();
      this.btTableSQLNameLookup = new System.Windows.Forms.Button();
      this.gpTableDesignCustomize = new System.Windows.Forms.GroupBox();
      this.ckTableWritebackTriggerOnRefresh = new System.Windows.Forms.CheckBox();
      this.txTableWritebackLockRecCondition = new System.Windows.Forms.ComboBox();
      this.ckTableWritebackLockRecCondition = new System.Windows.Forms.CheckBox();
      this.btTableJsFormSubmitted = new System.Windows.Forms.Button();
      this.groupBox4 = new System.Windows.Forms.GroupBox();
      this.txTableWritebackEntryFormColumns = new System.Windows.Forms.ComboBox();
      this.label22 = new System.Windows.Forms.Label();
      this.txTableWritebackEntryFormHeight = new System.Windows.Forms.ComboBox();
      this.txTableWritebackEntryFormWidth = new System.Windows.Forms.ComboBox();
      this.label21 = new System.Windows.Forms.Label();
      this.label20 = new System.Windows.Forms.Label();
      this.btTableJsFormLibrary = new System.Windows.Forms.Button();
      this.btTableJsFormValidate = new System.Windows.Forms.Button();
      this.btTableJsFormSetup = new System.Windows.Forms.Button();
      this.txTableCreateTestDataCount = new System.Windows.Forms.TextBox();
      this.ckTableCreateTestData = new System.Windows.Forms.CheckBox();
      this.ckTableWritebackOnlyVisible = new System.Windows.Forms.CheckBox();
      this.btTableDesignEditWritebackPostProcessSQL = new System.Windows.Forms.Button();
      this.btTableDesignEditWritebackPreProcessSQL = new System.Windows.Forms.Button();
      this.btTableDesignEditWritebackDeleteSQL = new System.Windows.Forms.Button();
      this.btTableDesignEditWritebackSQL = new System.Windows.Forms.Button();
      this.ckTableWriteback = new System.Windows.Forms.CheckBox();
      this.gpTableDesignBasedOnQuery = new System.Windows.Forms.GroupBox();
      this.ckTableBaseDesignOnQuery = new System.Windows.Forms.CheckBox();
      this.btEditQuery = new System.Windows.Forms.Button();
      this.cbTableFolder = new System.Windows.Forms.ComboBox();
      this.lbTableFolder = new System.Windows.Forms.Label();
      this.txTableSQLName = new System.Windows.Forms.TextBox();
      this.lbTableSQLName = new System.Windows.Forms.Label();
      this.txTableCode = new System.Windows.Forms.TextBox();
      this.lbTableCode = new System.Windows.Forms.Label();
      this.txTableDescription = new System.Windows.Forms.TextBox();
      this.cbTableCategory = new System.Windows.Forms.ComboBox();
      this.lbTableCategory = new System.Windows.Forms.Label();
      this.lbTableDescription = new System.Windows.Forms.Label();
      this.tabFields = new System.Windows.Forms.TabPage();
      this.btFieldFindClear = new System.Windows.Forms.Button();
      this.txFieldFind = new System.Windows.Forms.TextBox();
      this.label18 = new System.Windows.Forms.Label();
      this.btFieldSideNewJoin = new System.Windows.Forms.Button();
      this.btFieldSidePaste = new System.Windows.Forms.Button();
      this.btFieldSideCopy = new System.Windows.Forms.Button();
      this.btFieldSideMoveUp = new System.Windows.Forms.Button();
      this.btFieldSideMoveDown = new System.Windows.Forms.Button();
      this.btFieldSideDelete = new System.Windows.Forms.Button();
      this.btFieldSideNew = new System.Windows.Forms.Button();
      this.btFieldsEditQuery = new System.Windows.Forms.Button();
      this.lbFieldTableSelectorDescription = new System.Windows.Forms.Label();
      this.lbFieldTableSelect = new System.Windows.Forms.Label();
      this.cbFieldTableSelector = new System.Windows.Forms.ComboBox();
      this.gpFieldDetails = new System.Windows.Forms.GroupBox();
      this.ckFieldDisable = new System.Windows.Forms.CheckBox();
      this.ckFieldFlag = new System.Windows.Forms.CheckBox();
      this.btFieldAdvanced = new System.Windows.Forms.Button();
      this.label16 = new System.Windows.Forms.Label();
      this.cbFieldOutputDefault = new System.Windows.Forms.ComboBox();
      this.txFieldCode = new System.Windows.Forms.TextBox();
      this.txFieldSqlColumnName = new System.Windows.Forms.TextBox();
      this.btFieldSqlColumnNameLookup = new System.Windows.Forms.Button();
      this.ckFieldIsCalculated = new System.Windows.Forms.CheckBox();
      this.gpFieldValidation = new System.Windows.Forms.GroupBox();
      this.ckFieldValidWritebackOnly = new System.Windows.Forms.CheckBox();
      this.btFieldValidFrom = new System.Windows.Forms.Button();
      this.txFieldValidTo = new System.Windows.Forms.TextBox();
      this.label13 = new System.Windows.Forms.Label();
      this.txFieldValidFrom = new System.Windows.Forms.TextBox();
      this.lbFilterValidFrom = new System.Windows.Forms.Label();
      this.cbFieldValueList = new System.Windows.Forms.ComboBox();
      this.lbFieldDetailsValueList = new System.Windows.Forms.Label();
      this.ckFieldFilterMandatory = new System.Windows.Forms.CheckBox();
      this.gpFieldFilter = new System.Windows.Forms.GroupBox();
      this.ckFieldFiltersReport = new System.Windows.Forms.CheckBox();
      this.ckFieldFiltersCascading = new System.Windows.Forms.CheckBox();
      this.ckFieldFiltersDropDown = new System.Windows.Forms.CheckBox();
      this.ckFieldFilterSingleValuesOnly = new System.Windows.Forms.CheckBox();
      this.txFieldFilterDefault2 = new System.Windows.Forms.TextBox();
      this.label9 = new System.Windows.Forms.Label();
      this.txFieldFilterDefault1 = new System.Windows.Forms.TextBox();
      this.lbFieldFilterDefault1 = new System.Windows.Forms.Label();
      this.gpJoin = new System.Windows.Forms.GroupBox();
      this.ckFieldJoinShowDescription = new System.Windows.Forms.CheckBox();
      this.ckFieldJoinShowInGridEdit = new System.Windows.Forms.CheckBox();
      this.btFieldJoinCustomSQL = new System.Windows.Forms.Button();
      this.ckFieldJoinConstraints = new System.Windows.Forms.CheckBox();
      this.cbFieldJoinFieldFrom = new System.Windows.Forms.ComboBox();
      this.lbFieldJoinFrom = new System.Windows.Forms.Label();
      this.cbFieldJoinOp = new System.Windows.Forms.ComboBox();
      this.gpFieldJoinAdditional = new System.Windows.Forms.GroupBox();
      this.cbFieldJoinTo7 = new System.Windows.Forms.ComboBox();
      this.cbFieldJoinOp7 = new System.Windows.Forms.ComboBox();
      this.cbFieldJoinFrom7 = new System.Windows.Forms.ComboBox();
      this.cbFieldJoinOp6 = new System.Windows.Forms.ComboBox();
      this.cbFieldJoinTo6 = new System.Windows.Forms.ComboBox();
      this.cbFieldJoinFrom6 = new System.Windows.Forms.ComboBox();
      this.cbFieldJoinOp5 = new System.Windows.Forms.ComboBox();
      this.cbFieldJoinTo5 = new System.Windows.Forms.ComboBox();
      this.cbFieldJoinFrom5 = new System.Windows.Forms.ComboBox();
      this.cbFieldJoinOp4 = new System.Windows.Forms.ComboBox();
      this.cbFieldJoinOp3 = new System.Windows.Forms.ComboBox();
      this.cbFieldJoinOp2 = new System.Windows.Forms.ComboBox();
      this.cbFieldJoinTo4 = new System.Windows.Forms.ComboBox();
      this.cbFieldJoinFrom4 = new System.Windows.Forms.ComboBox();
      this.label8 = new System.Windows.Forms.Label();
      this.label7 = new System.Windows.Forms.Label();
      this.cbFieldJoinTo2 = new System.Windows.Forms.ComboBox();
      this.cbFieldJoinFrom3 = new System.Windows.Forms.ComboBox();
      this.cbFieldJoinFrom2 = new System.Windows.Forms.ComboBox();
      this.cbFieldJoinTo3 = new System.Windows.Forms.ComboBox();
      this.cbFieldJoinField = new System.Windows.Forms.ComboBox();
      this.lbFieldJoinTo = new System.Windows.Forms.Label();
      this.cbFieldJoinTable = new System.Windows.Forms.ComboBox();
      this.label3 = new System.Windows.Forms.Label();
      this.cbFieldFolder = new System.Windows.Forms.ComboBox();
      this.ckFieldIndex = new System.Windows.Forms.CheckBox();
      this.txFieldLength = new System.Windows.Forms.TextBox();
      this.label2 = new System.Windows.Forms.Label();
      this.ckFieldAllowNulls = new System.Windows.Forms.CheckBox();
      this.label1 = new System.Windows.Forms.Label();
      this.ckFieldIsUnique = new System.Windows.Forms.CheckBox();
      this.ckFieldVisible = new System.Windows.Forms.CheckBox();
      this.lbFieldSqlColName = new System.Windows.Forms.Label();
      this.lbFieldCode = new System.Windows.Forms.Label();
      this.txFieldDescription = new System.Windows.Forms.TextBox();
      this.ckFieldMultipleLines = new System.Windows.Forms.CheckBox();
      this.cbFieldDataType = new System.Windows.Forms.ComboBox();
      this.lbFieldDataType = new System.Windows.Forms.Label();
      this.lbFieldDescription = new System.Windows.Forms.Label();
      this.lvFields = new System.Windows.Forms.ListView();
      this.tabValueLists = new System.Windows.Forms.TabPage();
      this.btValueSideMoveUp = new System.Windows.Forms.Button();
      this.btValueSideMoveDown = new System.Windows.Forms.Button();
      this.btSideValueListDelete = new System.Windows.Forms.Button();
      this.btSideValueListNew = new System.Windows.Forms.Button();
      this.gpValueListDetails = new System.Windows.Forms.GroupBox();
      this.gpValueListType = new System.Windows.Forms.GroupBox();
      this.opValueListTypeJavaScriptProcess = new System.Windows.Forms.RadioButton();
      this.opValueListTypeJavaScriptUser = new System.Windows.Forms.RadioButton();
      this.opValueListTypeJavaScript = new System.Windows.Forms.RadioButton();
      this.opValueListTypeSqlStateValueUser = new System.Windows.Forms.RadioButton();
      this.opValueListTypeSqlProcess = new System.Windows.Forms.RadioButton();
      this.opValueListTypeSqlStateValue = new System.Windows.Forms.RadioButton();
      this.opValueListTypeTextStateValue = new System.Windows.Forms.RadioButton();
      this.opValueListTypeLookup = new System.Windows.Forms.RadioButton();
      this.lbValueListValues = new System.Windows.Forms.Label();
      this.txValueListBuffer = new System.Windows.Forms.TextBox();
      this.txValueListCode = new System.Windows.Forms.TextBox();
      this.label11 = new System.Windows.Forms.Label();
      this.txValueListDescription = new System.Windows.Forms.TextBox();
      this.label12 = new System.Windows.Forms.Label();
      this.lvValueLists = new System.Windows.Forms.ListView();
      this.tabResources = new System.Windows.Forms.TabPage();
      this.btResouceSideSort = new System.Windows.Forms.Button();
      this.btResouceSideRefresh = new System.Windows.Forms.Button();
      this.btResouceSideMoveUp = new System.Windows.Forms.Button();
      this.btResouceSideMoveDown = new System.Windows.Forms.Button();
      this.btResouceSideDelete = new System.Windows.Forms.Button();
      this.btResouceSideNew = new System.Windows.Forms.Button();
      this.gpResourceDetails = new System.Windows.Forms.GroupBox();
      this.gpResourceImport = new System.Windows.Forms.GroupBox();
      this.btResourceImportCopy = new System.Windows.Forms.Button();
      this.txResourceImport = new System.Windows.Forms.TextBox();
      this.txResourceMenuTitle = new System.Windows.Forms.TextBox();
      this.lbResourceMenuTitle = new System.Windows.Forms.Label();
      this.cbResourceMenu = new System.Windows.Forms.ComboBox();
      this.lbResourceMenu = new System.Windows.Forms.Label();
      this.ckResourceExecute = new System.Windows.Forms.CheckBox();
      this.ckResourceDataModelInclude = new System.Windows.Forms.CheckBox();
      this.btResourceLookup = new System.Windows.Forms.Button();
      this.groupBox2 = new System.Windows.Forms.GroupBox();
      this.opResourceFileOpen = new System.Windows.Forms.RadioButton();
      this.opResourceFolder = new System.Windows.Forms.RadioButton();
      this.opResourceNone = new System.Windows.Forms.RadioButton();
      this.opResourceScheduledTask = new System.Windows.Forms.RadioButton();
      this.opResourceFile = new System.Windows.Forms.RadioButton();
      this.opResourceReportRows = new System.Windows.Forms.RadioButton();
      this.opResourceDashboardPage = new System.Windows.Forms.RadioButton();
      this.opResourcePublisher = new System.Windows.Forms.RadioButton();
      this.txResourceCode = new System.Windows.Forms.TextBox();
      this.label19 = new System.Windows.Forms.Label();
      this.lvResources = new System.Windows.Forms.ListView();
      this.tabRelationships = new System.Windows.Forms.TabPage();
      this.tvRelationships = new System.Windows.Forms.TreeView();
      this.tabLogging = new System.Windows.Forms.TabPage();
      this.lbLoggingErrors = new System.Windows.Forms.Label();
      this.btLoggingShowDetails = new System.Windows.Forms.Button();
      this.lvLogging = new System.Windows.Forms.ListView();
      this.btHelp = new System.Windows.Forms.Button();
      this.btSave = new System.Windows.Forms.Button();
      this.btClose = new System.Windows.Forms.Button();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.btOpen = new System.Windows.Forms.Button();
      this.btTemplates = new System.Windows.Forms.Button();
      this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
      this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
      this.btProductExcute = new System.Windows.Forms.Button();
      this.btProductValidate = new System.Windows.Forms.Button();
      this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
      this.ckProductReportInfo = new System.Windows.Forms.CheckBox();
      this.tcMain.SuspendLayout();
      this.tabProduct.SuspendLayout();
      this.gpProductOptions.SuspendLayout();
      this.groupBox1.SuspendLayout();
      this.gpProductSecurity.SuspendLayout();
      this.gpBranding.SuspendLayout();
      this.gpProductTheme.SuspendLayout();
      this.gpProductImage.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(pcProductImage)).BeginInit();
      this.gpProductIcon.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(pcProductIcon)).BeginInit();
      this.gpVersion.SuspendLayout();
      this.gpProductDetails.SuspendLayout();
      this.tabTables.SuspendLayout();
      this.gpTableDetails.SuspendLayout();
      this.groupBox3.SuspendLayout();
      this.gpTableDesignCustomize.SuspendLayout();
      this.groupBox4.SuspendLayout();
      this.gpTableDesignBasedOnQuery.SuspendLayout();
      this.tabFields.SuspendLayout();
      this.gpFieldDetails.SuspendLayout();
      this.gpFieldValidation.SuspendLayout();
      this.gpFieldFilter.SuspendLayout();
      this.gpJoin.SuspendLayout();
      this.gpFieldJoinAdditional.SuspendLayout();
      this.tabValueLists.SuspendLayout();
      this.gpValueListDetails.SuspendLayout();
      this.gpValueListType.SuspendLayout();
      this.tabResources.SuspendLayout();
      this.gpResourceDetails.SuspendLayout();
      this.gpResourceImport.SuspendLayout();
      this.groupBox2.SuspendLayout();
      this.tabRelationships.SuspendLayout();
      this.tabLogging.SuspendLayout();
      this.SuspendLayout();
      // 
      // tcMain
      //       
      this.tcMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tcMain.Controls.Add(this.tabProduct);
      this.tcMain.Controls.Add(this.tabTables);
      this.tcMain.Controls.Add(this.tabFields);
      this.tcMain.Controls.Add(this.tabValueLists);
      this.tcMain.Controls.Add(this.tabResources);
      this.tcMain.Controls.Add(this.tabRelationships);
      this.tcMain.Controls.Add(this.tabLogging);
      this.tcMain.Location = new System.Drawing.Point(7, 0);
      this.tcMain.Name = "tcMain";
      this.tcMain.SelectedIndex = 0;
      this.tcMain.Size = new System.Drawing.Size(1082, 795);
      this.tcMain.TabIndex = 0;
      this.tcMain.SelectedIndexChanged += new System.EventHandler(this.tcMain_SelectedIndexChanged);
      // 
      // tabProduct
      // 
      this.tabProduct.Controls.Add(this.gpProductOptions);
      this.tabProduct.Controls.Add(this.gpBranding);
      this.tabProduct.Controls.Add(this.gpVersion);
      this.tabProduct.Controls.Add(this.gpProductDetails);
      this.tabProduct.Location = new System.Drawing.Point(4, 25);
      this.tabProduct.Name = "tabProduct";
      this.tabProduct.Padding = new System.Windows.Forms.Padding(3);
      this.tabProduct.Size = new System.Drawing.Size(1074, 766);
      this.tabProduct.TabIndex = 0;
      this.tabProduct.Text = "Product";
      this.tabProduct.UseVisualStyleBackColor = true;
      // 
      // gpProductOptions
      //       
      this.gpProductOptions.AccessibleDescription = "Options";
      this.gpProductOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.gpProductOptions.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
      this.gpProductOptions.Controls.Add(this.ckProductReportInfo);
      this.gpProductOptions.Controls.Add(this.ckProductCollapseAfterSubmit);
      this.gpProductOptions.Controls.Add(this.txProductNewRecordParam);
      this.gpProductOptions.Controls.Add(this.ckProductNewRecordParam);
      this.gpProductOptions.Controls.Add(this.txProductMenuFilterInHeader);
      this.gpProductOptions.Controls.Add(this.ckProductMenuFilterInHeader);
      this.gpProductOptions.Controls.Add(this.ckProductExcelIcons);
      this.gpProductOptions.Controls.Add(this.ckProductPDFIcons);
      this.gpProductOptions.Controls.Add(this.txProductLookupsShowActiveOnly);
      this.gpProductOptions.Controls.Add(this.ckProductLookupsShowActiveOnly);
      this.gpProductOptions.Controls.Add(this.ckProductFabricWarehouse);
      this.gpProductOptions.Controls.Add(this.ckProductMenuIcons);
      this.gpProductOptions.Controls.Add(this.ckProductDataCreateTest);
      this.gpProductOptions.Controls.Add(this.ckProductClearHistory);
      this.gpProductOptions.Controls.Add(this.ckProductAllowQueryBuilder);
      this.gpProductOptions.Controls.Add(this.groupBox1);
      this.gpProductOptions.Controls.Add(this.ckProductServiceRestart);
      this.gpProductOptions.Controls.Add(this.ckProductExcelWorkbook);
      this.gpProductOptions.Controls.Add(this.ckProductPublisherImport);
      this.gpProductOptions.Controls.Add(this.gpProductSecurity);
      this.gpProductOptions.Controls.Add(this.btProductOutputFolderLookup);
      this.gpProductOptions.Controls.Add(this.txProductOutputFolder);
      this.gpProductOptions.Controls.Add(this.label15);
      this.gpProductOptions.Controls.Add(this.ckProductConstraints);
      this.gpProductOptions.Controls.Add(this.ckProductBreakOnFirstError);
      this.gpProductOptions.Controls.Add(this.ckProductAutomaticAdjustments);
      this.gpProductOptions.Controls.Add(this.ckProductIdentityModel);
      this.gpProductOptions.Controls.Add(this.ckProductLocalConnection);
      this.gpProductOptions.Controls.Add(this.ckProductPrefixTables);
      this.gpProductOptions.Location = new System.Drawing.Point(7, 424);
      this.gpProductOptions.MinimumSize = new System.Drawing.Size(0, 162);
      this.gpProductOptions.Name = "gpProductOptions";
      this.gpProductOptions.Size = new System.Drawing.Size(1053, 258);
      this.gpProductOptions.TabIndex = 27;
      this.gpProductOptions.TabStop = false;
      this.gpProductOptions.Text = "Options";
      // 
      // ckProductCollapseAfterSubmit
      //       
      this.ckProductCollapseAfterSubmit.AccessibleDescription = "PromptCollapseAfterSubmit";
      this.ckProductCollapseAfterSubmit.AutoSize = true;
      this.ckProductCollapseAfterSubmit.Location = new System.Drawing.Point(23, 205);
      this.ckProductCollapseAfterSubmit.Name = "ckProductCollapseAfterSubmit";
      this.ckProductCollapseAfterSubmit.Size = new System.Drawing.Size(165, 21);
      this.ckProductCollapseAfterSubmit.TabIndex = 117;
      this.ckProductCollapseAfterSubmit.Text = "Collapse After Submit";
      this.toolTip1.SetToolTip(this.ckProductCollapseAfterSubmit , "Collapse the Published Filter section after Submit to give more room for the repo" +
              "rt to be displayed");
      this.ckProductCollapseAfterSubmit.UseVisualStyleBackColor = true;
      // 
      // txProductNewRecordParam
      //       
      this.txProductNewRecordParam.Location = new System.Drawing.Point(188, 181);
      this.txProductNewRecordParam.MaxLength = 2000;
      this.txProductNewRecordParam.Name = "txProductNewRecordParam";
      this.txProductNewRecordParam.Size = new System.Drawing.Size(120, 22);
      this.txProductNewRecordParam.TabIndex = 116;
      // 
      // ckProductNewRecordParam
      //       
      this.ckProductNewRecordParam.AccessibleDescription = "DataNewRecord";
      this.ckProductNewRecordParam.AutoSize = true;
      this.ckProductNewRecordParam.Location = new System.Drawing.Point(23, 182);
      this.ckProductNewRecordParam.Name = "ckProductNewRecordParam";
      this.ckProductNewRecordParam.Size = new System.Drawing.Size(107, 21);
      this.ckProductNewRecordParam.TabIndex = 115;
      this.ckProductNewRecordParam.Text = "New Record";
      this.toolTip1.SetToolTip(this.ckProductNewRecordParam , resources.GetString("ckProductNewRecordParam.ToolTip"));
      this.ckProductNewRecordParam.UseVisualStyleBackColor = true;
      this.ckProductNewRecordParam.CheckedChanged += new System.EventHandler(this.ckProductNewRecordParam_CheckedChanged);
      // 
      // txProductMenuFilterInHeader
      //       
      this.txProductMenuFilterInHeader.Location = new System.Drawing.Point(188, 158);
      this.txProductMenuFilterInHeader.MaxLength = 2000;
      this.txProductMenuFilterInHeader.Name = "txProductMenuFilterInHeader";
      this.txProductMenuFilterInHeader.Size = new System.Drawing.Size(120, 22);
      this.txProductMenuFilterInHeader.TabIndex = 114;
      this.txProductMenuFilterInHeader.TextChanged += new System.EventHandler(this.txProductMenuFilterInHeader_TextChanged);
      // 
      // ckProductMenuFilterInHeader
      //       
      this.ckProductMenuFilterInHeader.AccessibleDescription = "FiltersInHeader";
      this.ckProductMenuFilterInHeader.AutoSize = true;
      this.ckProductMenuFilterInHeader.Location = new System.Drawing.Point(23, 159);
      this.ckProductMenuFilterInHeader.Name = "ckProductMenuFilterInHeader";
      this.ckProductMenuFilterInHeader.Size = new System.Drawing.Size(134, 21);
      this.ckProductMenuFilterInHeader.TabIndex = 113;
      this.ckProductMenuFilterInHeader.Text = "Filters in Header";
      this.toolTip1.SetToolTip(this.ckProductMenuFilterInHeader , resources.GetString("ckProductMenuFilterInHeader.ToolTip"));
      this.ckProductMenuFilterInHeader.UseVisualStyleBackColor = true;
      this.ckProductMenuFilterInHeader.CheckedChanged += new System.EventHandler(this.ckProductMenuFilterInHeader_CheckedChanged);
      // 
      // ckProductExcelIcons
      //       
      this.ckProductExcelIcons.AccessibleDescription = "";
      this.ckProductExcelIcons.AutoSize = true;
      this.ckProductExcelIcons.Location = new System.Drawing.Point(325, 205);
      this.ckProductExcelIcons.Name = "ckProductExcelIcons";
      this.ckProductExcelIcons.Size = new System.Drawing.Size(100, 21);
      this.ckProductExcelIcons.TabIndex = 112;
      this.ckProductExcelIcons.Text = "Excel Icons";
      this.toolTip1.SetToolTip(this.ckProductExcelIcons , "Show the Excel download Icon on all reports");
      this.ckProductExcelIcons.UseVisualStyleBackColor = true;
      // 
      // ckProductPDFIcons
      //       
      this.ckProductPDFIcons.AccessibleDescription = "";
      this.ckProductPDFIcons.AutoSize = true;
      this.ckProductPDFIcons.Location = new System.Drawing.Point(325, 182);
      this.ckProductPDFIcons.Name = "ckProductPDFIcons";
      this.ckProductPDFIcons.Size = new System.Drawing.Size(94, 21);
      this.ckProductPDFIcons.TabIndex = 111;
      this.ckProductPDFIcons.Text = "PDF Icons";
      this.toolTip1.SetToolTip(this.ckProductPDFIcons , "Show the PDF download Icon on all reports");
      this.ckProductPDFIcons.UseVisualStyleBackColor = true;
      // 
      // txProductLookupsShowActiveOnly
      //       
      this.txProductLookupsShowActiveOnly.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.txProductLookupsShowActiveOnly.Location = new System.Drawing.Point(599, 204);
      this.txProductLookupsShowActiveOnly.MaxLength = 2000;
      this.txProductLookupsShowActiveOnly.Name = "txProductLookupsShowActiveOnly";
      this.txProductLookupsShowActiveOnly.Size = new System.Drawing.Size(346, 22);
      this.txProductLookupsShowActiveOnly.TabIndex = 110;
      this.toolTip1.SetToolTip(this.txProductLookupsShowActiveOnly , "If the Table Column is something different to [Active] then\r\nset it here e.g.  [E" +
              "nabled]\r\n\r\nMake sure the column is of type bit or int where none 0 values only " +
              "are shown in the lookup\r\n");
      // 
      // ckProductLookupsShowActiveOnly
      //       
      this.ckProductLookupsShowActiveOnly.AccessibleDescription = "LookupsShowActiveOnly";
      this.ckProductLookupsShowActiveOnly.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.ckProductLookupsShowActiveOnly.AutoSize = true;
      this.ckProductLookupsShowActiveOnly.Location = new System.Drawing.Point(599, 181);
      this.ckProductLookupsShowActiveOnly.Name = "ckProductLookupsShowActiveOnly";
      this.ckProductLookupsShowActiveOnly.Size = new System.Drawing.Size(243, 21);
      this.ckProductLookupsShowActiveOnly.TabIndex = 109;
      this.ckProductLookupsShowActiveOnly.Text = "Lookups show only active records";
      this.toolTip1.SetToolTip(this.ckProductLookupsShowActiveOnly , resources.GetString("ckProductLookupsShowActiveOnly.ToolTip"));
      this.ckProductLookupsShowActiveOnly.UseVisualStyleBackColor = true;
      this.ckProductLookupsShowActiveOnly.CheckedChanged += new System.EventHandler(this.ckProductLookupsShowActiveOnly_CheckedChanged);
      // 
      // ckProductFabricWarehouse
      //       
      this.ckProductFabricWarehouse.AccessibleDescription = "";
      this.ckProductFabricWarehouse.AutoSize = true;
      this.ckProductFabricWarehouse.Location = new System.Drawing.Point(325, 136);
      this.ckProductFabricWarehouse.Name = "ckProductFabricWarehouse";
      this.ckProductFabricWarehouse.Size = new System.Drawing.Size(178, 21);
      this.ckProductFabricWarehouse.TabIndex = 108;
      this.ckProductFabricWarehouse.Text = "Fabric Warehouse SQL";
      this.toolTip1.SetToolTip(this.ckProductFabricWarehouse , resources.GetString("ckProductFabricWarehouse.ToolTip"));
      this.ckProductFabricWarehouse.UseVisualStyleBackColor = true;
      // 
      // ckProductMenuIcons
      //       
      this.ckProductMenuIcons.AccessibleDescription = "MenuIcons";
      this.ckProductMenuIcons.AutoSize = true;
      this.ckProductMenuIcons.Location = new System.Drawing.Point(325, 159);
      this.ckProductMenuIcons.Name = "ckProductMenuIcons";
      this.ckProductMenuIcons.Size = new System.Drawing.Size(102, 21);
      this.ckProductMenuIcons.TabIndex = 107;
      this.ckProductMenuIcons.Text = "Menu Icons";
      this.toolTip1.SetToolTip(this.ckProductMenuIcons , "Show Menu Icons in Web Channel");
      this.ckProductMenuIcons.UseVisualStyleBackColor = true;
      // 
      // ckProductDataCreateTest
      //       
      this.ckProductDataCreateTest.AccessibleDescription = "DataCreateTest";
      this.ckProductDataCreateTest.AutoSize = true;
      this.ckProductDataCreateTest.Location = new System.Drawing.Point(23, 136);
      this.ckProductDataCreateTest.Name = "ckProductDataCreateTest";
      this.ckProductDataCreateTest.Size = new System.Drawing.Size(138, 21);
      this.ckProductDataCreateTest.TabIndex = 106;
      this.ckProductDataCreateTest.Text = "Create Test Data";
      this.toolTip1.SetToolTip(this.ckProductDataCreateTest , "This is the global level for turning on or off the creation of test data when no " +
              "query is defined on a table.\r\nNote that the table also needs this option enable" +
              "d before test data will be created.");
      this.ckProductDataCreateTest.UseVisualStyleBackColor = true;
      // 
      // ckProductClearHistory
      //       
      this.ckProductClearHistory.AccessibleDescription = "HistoryClear";
      this.ckProductClearHistory.AutoSize = true;
      this.ckProductClearHistory.Location = new System.Drawing.Point(325, 113);
      this.ckProductClearHistory.Name = "ckProductClearHistory";
      this.ckProductClearHistory.Size = new System.Drawing.Size(111, 21);
      this.ckProductClearHistory.TabIndex = 105;
      this.ckProductClearHistory.Text = "Clear History";
      this.toolTip1.SetToolTip(this.ckProductClearHistory , resources.GetString("ckProductClearHistory.ToolTip"));
      this.ckProductClearHistory.UseVisualStyleBackColor = true;
      // 
      // ckProductAllowQueryBuilder
      //       
      this.ckProductAllowQueryBuilder.AccessibleDescription = "UserAllowQueryBuilder";
      this.ckProductAllowQueryBuilder.AutoSize = true;
      this.ckProductAllowQueryBuilder.Location = new System.Drawing.Point(325, 90);
      this.ckProductAllowQueryBuilder.Name = "ckProductAllowQueryBuilder";
      this.ckProductAllowQueryBuilder.Size = new System.Drawing.Size(153, 21);
      this.ckProductAllowQueryBuilder.TabIndex = 104;
      this.ckProductAllowQueryBuilder.Text = "Allow Query Builder";
      this.toolTip1.SetToolTip(this.ckProductAllowQueryBuilder , "When enabled the user will be able to edit the Query behind reports\r\nin Query Bui" +
              "lder in the Web Channel.\r\n");
      this.ckProductAllowQueryBuilder.UseVisualStyleBackColor = true;
      // 
      // groupBox1
      //       
      this.groupBox1.AccessibleDescription = "SQLCustom";
      this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBox1.Controls.Add(this.btProductCustomSQLPreprocess);
      this.groupBox1.Controls.Add(this.btProductCustomSQL);
      this.groupBox1.Location = new System.Drawing.Point(596, 13);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(200, 115);
      this.groupBox1.TabIndex = 103;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "Custom SQL";
      // 
      // btProductCustomSQLPreprocess
      //       
      this.btProductCustomSQLPreprocess.AccessibleDescription = "ProcessPre";
      this.btProductCustomSQLPreprocess.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btProductCustomSQLPreprocess.BackColor = System.Drawing.Color.White;
      this.btProductCustomSQLPreprocess.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F);
      this.btProductCustomSQLPreprocess.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.btProductCustomSQLPreprocess.Location = new System.Drawing.Point(16, 31);
      this.btProductCustomSQLPreprocess.Name = "btProductCustomSQLPreprocess";
      this.btProductCustomSQLPreprocess.Size = new System.Drawing.Size(150, 27);
      this.btProductCustomSQLPreprocess.TabIndex = 96;
      this.btProductCustomSQLPreprocess.Text = "Preprocess";
      this.toolTip1.SetToolTip(this.btProductCustomSQLPreprocess , resources.GetString("btProductCustomSQLPreprocess.ToolTip"));
      this.btProductCustomSQLPreprocess.UseVisualStyleBackColor = false;
      this.btProductCustomSQLPreprocess.Click += new System.EventHandler(this.btProductCustomSQLPreprocess_Click);
      // 
      // btProductCustomSQL
      //       
      this.btProductCustomSQL.AccessibleDescription = "ProcessPost";
      this.btProductCustomSQL.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btProductCustomSQL.BackColor = System.Drawing.Color.White;
      this.btProductCustomSQL.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F);
      this.btProductCustomSQL.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.btProductCustomSQL.Location = new System.Drawing.Point(16, 68);
      this.btProductCustomSQL.Name = "btProductCustomSQL";
      this.btProductCustomSQL.Size = new System.Drawing.Size(150, 27);
      this.btProductCustomSQL.TabIndex = 95;
      this.btProductCustomSQL.Text = "Post Process";
      this.toolTip1.SetToolTip(this.btProductCustomSQL , resources.GetString("btProductCustomSQL.ToolTip"));
      this.btProductCustomSQL.UseVisualStyleBackColor = false;
      this.btProductCustomSQL.Click += new System.EventHandler(this.btProductCustomSQL_Click);
      // 
      // ckProductServiceRestart
      //       
      this.ckProductServiceRestart.AccessibleDescription = "ServiceRestart";
      this.ckProductServiceRestart.AutoSize = true;
      this.ckProductServiceRestart.Location = new System.Drawing.Point(325, 21);
      this.ckProductServiceRestart.Name = "ckProductServiceRestart";
      this.ckProductServiceRestart.Size = new System.Drawing.Size(127, 21);
      this.ckProductServiceRestart.TabIndex = 29;
      this.ckProductServiceRestart.Text = "Service Restart";
      this.toolTip1.SetToolTip(this.ckProductServiceRestart , "To view the Publisher Report Pack in the Web Channel the Jalranex Windows Ser" +
              "vice will\r\nhave to be restarted.  If you don\'t want this to happen you can turn " +
              "it off and manually do it.\r\n\r\n");
      this.ckProductServiceRestart.UseVisualStyleBackColor = true;
      // 
      // ckProductExcelWorkbook
      //       
      this.ckProductExcelWorkbook.AccessibleDescription = "ExcelWorkbook";
      this.ckProductExcelWorkbook.AutoSize = true;
      this.ckProductExcelWorkbook.Location = new System.Drawing.Point(325, 67);
      this.ckProductExcelWorkbook.Name = "ckProductExcelWorkbook";
      this.ckProductExcelWorkbook.Size = new System.Drawing.Size(131, 21);
      this.ckProductExcelWorkbook.TabIndex = 33;
      this.ckProductExcelWorkbook.Text = "Excel Workbook";
      this.toolTip1.SetToolTip(this.ckProductExcelWorkbook , resources.GetString("ckProductExcelWorkbook.ToolTip"));
      this.ckProductExcelWorkbook.UseVisualStyleBackColor = true;
      this.ckProductExcelWorkbook.CheckedChanged += new System.EventHandler(this.ckProductExcelWorkbook_CheckedChanged);
      // 
      // ckProductPublisherImport
      //       
      this.ckProductPublisherImport.AccessibleDescription = "PublishedReports";
      this.ckProductPublisherImport.AutoSize = true;
      this.ckProductPublisherImport.Location = new System.Drawing.Point(325, 44);
      this.ckProductPublisherImport.Name = "ckProductPublisherImport";
      this.ckProductPublisherImport.Size = new System.Drawing.Size(146, 21);
      this.ckProductPublisherImport.TabIndex = 27;
      this.ckProductPublisherImport.Text = "Published Reports";
      this.toolTip1.SetToolTip(this.ckProductPublisherImport , resources.GetString("ckProductPublisherImport.ToolTip"));
      this.ckProductPublisherImport.UseVisualStyleBackColor = true;
      // 
      // gpProductSecurity
      //       
      this.gpProductSecurity.AccessibleDescription = "Security";
      this.gpProductSecurity.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));      
      this.gpProductSecurity.Controls.Add(this.label17);
      this.gpProductSecurity.Controls.Add(this.cbProductPermissionsUserTable);
      this.gpProductSecurity.Controls.Add(this.ckProductPermissions);
      this.gpProductSecurity.Location = new System.Drawing.Point(802, 13);
      this.gpProductSecurity.Name = "gpProductSecurity";
      this.gpProductSecurity.Size = new System.Drawing.Size(245, 117);
      this.gpProductSecurity.TabIndex = 102;
      this.gpProductSecurity.TabStop = false;
      this.gpProductSecurity.Text = "Security";
      // 
      // label17
      //       
      this.label17.AccessibleDescription = "UserTable";
      this.label17.AutoSize = true;
      this.label17.Location = new System.Drawing.Point(15, 52);
      this.label17.Name = "label17";
      this.label17.Size = new System.Drawing.Size(78, 17);
      this.label17.TabIndex = 103;
      this.label17.Text = "User Table";
      // 
      // cbProductPermissionsUserTable
      //       
      this.cbProductPermissionsUserTable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.cbProductPermissionsUserTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbProductPermissionsUserTable.FormattingEnabled = true;
      this.cbProductPermissionsUserTable.Location = new System.Drawing.Point(18, 72);
      this.cbProductPermissionsUserTable.Name = "cbProductPermissionsUserTable";
      this.cbProductPermissionsUserTable.Size = new System.Drawing.Size(204, 24);
      this.cbProductPermissionsUserTable.TabIndex = 102;
      this.toolTip1.SetToolTip(this.cbProductPermissionsUserTable , resources.GetString("cbProductPermissionsUserTable.ToolTip"));
      // 
      // ckProductPermissions
      //       
      this.ckProductPermissions.AccessibleDescription = "Enable";
      this.ckProductPermissions.AutoSize = true;
      this.ckProductPermissions.Location = new System.Drawing.Point(18, 26);
      this.ckProductPermissions.Name = "ckProductPermissions";
      this.ckProductPermissions.Size = new System.Drawing.Size(74, 21);
      this.ckProductPermissions.TabIndex = 101;
      this.ckProductPermissions.Text = "Enable";
      this.toolTip1.SetToolTip(this.ckProductPermissions , resources.GetString("ckProductPermissions.ToolTip"));
      this.ckProductPermissions.UseVisualStyleBackColor = true;
      // 
      // btProductOutputFolderLookup
      //       
      this.btProductOutputFolderLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btProductOutputFolderLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.btProductOutputFolderLookup.Location = new System.Drawing.Point(953, 149);
      this.btProductOutputFolderLookup.Name = "btProductOutputFolderLookup";
      this.btProductOutputFolderLookup.Size = new System.Drawing.Size(37, 22);
      this.btProductOutputFolderLookup.TabIndex = 94;
      this.btProductOutputFolderLookup.Text = "...";
      this.btProductOutputFolderLookup.UseVisualStyleBackColor = true;
      this.btProductOutputFolderLookup.Click += new System.EventHandler(this.btProductOutputFolderLookup_Click);
      // 
      // txProductOutputFolder
      //       
      this.txProductOutputFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.txProductOutputFolder.Location = new System.Drawing.Point(596, 151);
      this.txProductOutputFolder.MaxLength = 2000;
      this.txProductOutputFolder.Name = "txProductOutputFolder";
      this.txProductOutputFolder.Size = new System.Drawing.Size(349, 22);
      this.txProductOutputFolder.TabIndex = 35;
      this.txProductOutputFolder.TextChanged += new System.EventHandler(this.txProductOutputFolder_TextChanged);
      // 
      // label15
      //       
      this.label15.AccessibleDescription = "Folder";
      this.label15.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.label15.AutoSize = true;
      this.label15.Location = new System.Drawing.Point(596, 131);
      this.label15.Name = "label15";
      this.label15.Size = new System.Drawing.Size(48, 17);
      this.label15.TabIndex = 34;
      this.label15.Text = "Folder";
      this.toolTip1.SetToolTip(this.label15 , resources.GetString("label15.ToolTip"));
      // 
      // ckProductConstraints
      //       
      this.ckProductConstraints.AccessibleDescription = "SQLCreateConstraints";
      this.ckProductConstraints.AutoSize = true;
      this.ckProductConstraints.Location = new System.Drawing.Point(23, 67);
      this.ckProductConstraints.Name = "ckProductConstraints";
      this.ckProductConstraints.Size = new System.Drawing.Size(147, 21);
      this.ckProductConstraints.TabIndex = 32;
      this.ckProductConstraints.Text = "Create Constraints";
      this.toolTip1.SetToolTip(this.ckProductConstraints , resources.GetString("ckProductConstraints.ToolTip"));
      this.ckProductConstraints.UseVisualStyleBackColor = true;
      // 
      // ckProductBreakOnFirstError
      //       
      this.ckProductBreakOnFirstError.AccessibleDescription = "ErrorBreakOnFirstError";
      this.ckProductBreakOnFirstError.AutoSize = true;
      this.ckProductBreakOnFirstError.Location = new System.Drawing.Point(23, 113);
      this.ckProductBreakOnFirstError.Name = "ckProductBreakOnFirstError";
      this.ckProductBreakOnFirstError.Size = new System.Drawing.Size(149, 21);
      this.ckProductBreakOnFirstError.TabIndex = 31;
      this.ckProductBreakOnFirstError.Text = "Break on first error";
      this.toolTip1.SetToolTip(this.ckProductBreakOnFirstError , "Sometimes if there are errors the processes that follow will also fail because o" +
              "f the first error.\r\nTo prevent this set break on first error");
      this.ckProductBreakOnFirstError.UseVisualStyleBackColor = true;
      this.ckProductBreakOnFirstError.CheckedChanged += new System.EventHandler(this.ckProductBreakOnFirstError_CheckedChanged);
      // 
      // ckProductAutomaticAdjustments
      //       
      this.ckProductAutomaticAdjustments.AccessibleDescription = "AutomaticAdjustments";
      this.ckProductAutomaticAdjustments.AutoSize = true;
      this.ckProductAutomaticAdjustments.Location = new System.Drawing.Point(23, 228);
      this.ckProductAutomaticAdjustments.Name = "ckProductAutomaticAdjustments";
      this.ckProductAutomaticAdjustments.Size = new System.Drawing.Size(173, 21);
      this.ckProductAutomaticAdjustments.TabIndex = 30;
      this.ckProductAutomaticAdjustments.Text = "Automatic Adjustments";
      this.toolTip1.SetToolTip(this.ckProductAutomaticAdjustments , "When turned on Automatic Adjustments will modify various settings to avoid commo" +
              "n errors.\r\nFor example it will determine and set Unique Fields based on the Join" +
              "s defined between Tables.\r\n");
      this.ckProductAutomaticAdjustments.UseVisualStyleBackColor = true;
      // 
      // ckProductIdentityModel
      //       
      this.ckProductIdentityModel.AccessibleDescription = "IdentityModel";
      this.ckProductIdentityModel.AutoSize = true;
      this.ckProductIdentityModel.Location = new System.Drawing.Point(23, 44);
      this.ckProductIdentityModel.Name = "ckProductIdentityModel";
      this.ckProductIdentityModel.Size = new System.Drawing.Size(117, 21);
      this.ckProductIdentityModel.TabIndex = 28;
      this.ckProductIdentityModel.Text = "Identity Model";
      this.toolTip1.SetToolTip(this.ckProductIdentityModel , resources.GetString("ckProductIdentityModel.ToolTip"));
      this.ckProductIdentityModel.UseVisualStyleBackColor = true;
      // 
      // ckProductLocalConnection
      //       
      this.ckProductLocalConnection.AccessibleDescription = "ConnectionLocal";
      this.ckProductLocalConnection.AutoSize = true;
      this.ckProductLocalConnection.Location = new System.Drawing.Point(23, 90);
      this.ckProductLocalConnection.Name = "ckProductLocalConnection";
      this.ckProductLocalConnection.Size = new System.Drawing.Size(139, 21);
      this.ckProductLocalConnection.TabIndex = 26;
      this.ckProductLocalConnection.Text = "Local Connection";
      this.toolTip1.SetToolTip(this.ckProductLocalConnection , "Use the Local Connection to create and load data into the Database.\r\nIf unchecke" +
              "d then just the files will be created.");
      this.ckProductLocalConnection.UseVisualStyleBackColor = true;
      this.ckProductLocalConnection.CheckedChanged += new System.EventHandler(this.ckProductLocalConnection_CheckedChanged);
      // 
      // ckProductPrefixTables
      //       
      this.ckProductPrefixTables.AccessibleDescription = "DataModelPrefixTableProdCode";
      this.ckProductPrefixTables.AutoSize = true;
      this.ckProductPrefixTables.Location = new System.Drawing.Point(23, 21);
      this.ckProductPrefixTables.Name = "ckProductPrefixTables";
      this.ckProductPrefixTables.Size = new System.Drawing.Size(248, 21);
      this.ckProductPrefixTables.TabIndex = 25;
      this.ckProductPrefixTables.Text = "Prefix all Tables with Product Code";
      this.toolTip1.SetToolTip(this.ckProductPrefixTables , resources.GetString("ckProductPrefixTables.ToolTip"));
      this.ckProductPrefixTables.UseVisualStyleBackColor = true;
      // 
      // gpBranding
      //       
      this.gpBranding.AccessibleDescription = "ApplicationBranding";
      this.gpBranding.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.gpBranding.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
      this.gpBranding.Controls.Add(this.gpProductTheme);
      this.gpBranding.Controls.Add(this.txProductCopyRight);
      this.gpBranding.Controls.Add(this.lbProductCopyright);
      this.gpBranding.Controls.Add(this.txProductURL);
      this.gpBranding.Controls.Add(this.lbProductURL);
      this.gpBranding.Controls.Add(this.gpProductImage);
      this.gpBranding.Controls.Add(this.gpProductIcon);
      this.gpBranding.Location = new System.Drawing.Point(6, 252);
      this.gpBranding.Name = "gpBranding";
      this.gpBranding.Size = new System.Drawing.Size(1053, 166);
      this.gpBranding.TabIndex = 26;
      this.gpBranding.TabStop = false;
      this.gpBranding.Text = "Branding";
      // 
      // gpProductTheme
      //       
      this.gpProductTheme.AccessibleDescription = "ReportAppearanceTheme";
      this.gpProductTheme.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.gpProductTheme.Controls.Add(this.opThemeCustom);
      this.gpProductTheme.Controls.Add(this.opThemeWhite);
      this.gpProductTheme.Controls.Add(this.opThemeDefault);
      this.gpProductTheme.Controls.Add(this.btCustomThemeEdit);
      this.gpProductTheme.Location = new System.Drawing.Point(758, 21);
      this.gpProductTheme.Name = "gpProductTheme";
      this.gpProductTheme.Size = new System.Drawing.Size(286, 94);
      this.gpProductTheme.TabIndex = 11;
      this.gpProductTheme.TabStop = false;
      this.gpProductTheme.Text = "Theme";
      // 
      // opThemeCustom
      //       
      this.opThemeCustom.AccessibleDescription = "Customize";
      this.opThemeCustom.AutoSize = true;
      this.opThemeCustom.Location = new System.Drawing.Point(15, 67);
      this.opThemeCustom.Name = "opThemeCustom";
      this.opThemeCustom.Size = new System.Drawing.Size(94, 21);
      this.opThemeCustom.TabIndex = 33;
      this.opThemeCustom.TabStop = true;
      this.opThemeCustom.Text = "Customise";
      this.opThemeCustom.UseVisualStyleBackColor = true;
      this.opThemeCustom.CheckedChanged += new System.EventHandler(this.opThemeCustom_CheckedChanged);
      // 
      // opThemeWhite
      //       
      this.opThemeWhite.AutoSize = true;
      this.opThemeWhite.Location = new System.Drawing.Point(15, 44);
      this.opThemeWhite.Name = "opThemeWhite";
      this.opThemeWhite.Size = new System.Drawing.Size(65, 21);
      this.opThemeWhite.TabIndex = 32;
      this.opThemeWhite.TabStop = true;
      this.opThemeWhite.Text = "White";
      this.opThemeWhite.UseVisualStyleBackColor = true;
      this.opThemeWhite.CheckedChanged += new System.EventHandler(this.opThemeWhite_CheckedChanged);
      // 
      // opThemeDefault
      //       
      this.opThemeDefault.AccessibleDescription = "Default";
      this.opThemeDefault.AutoSize = true;
      this.opThemeDefault.Location = new System.Drawing.Point(15, 21);
      this.opThemeDefault.Name = "opThemeDefault";
      this.opThemeDefault.Size = new System.Drawing.Size(74, 21);
      this.opThemeDefault.TabIndex = 31;
      this.opThemeDefault.TabStop = true;
      this.opThemeDefault.Text = "Default";
      this.opThemeDefault.UseVisualStyleBackColor = true;
      this.opThemeDefault.CheckedChanged += new System.EventHandler(this.opThemeDefault_CheckedChanged);
      // 
      // btCustomThemeEdit
      //       
      this.btCustomThemeEdit.AccessibleDescription = "Edit";
      this.btCustomThemeEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.btCustomThemeEdit.Location = new System.Drawing.Point(173, 60);
      this.btCustomThemeEdit.Name = "btCustomThemeEdit";
      this.btCustomThemeEdit.Size = new System.Drawing.Size(93, 28);
      this.btCustomThemeEdit.TabIndex = 29;
      this.btCustomThemeEdit.Text = "Edit";
      this.btCustomThemeEdit.UseVisualStyleBackColor = true;
      this.btCustomThemeEdit.Click += new System.EventHandler(this.btCustomThemeEdit_Click);
      // 
      // txProductCopyRight
      //       
      this.txProductCopyRight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.txProductCopyRight.Location = new System.Drawing.Point(758, 137);
      this.txProductCopyRight.MaxLength = 2000;
      this.txProductCopyRight.Name = "txProductCopyRight";
      this.txProductCopyRight.Size = new System.Drawing.Size(286, 22);
      this.txProductCopyRight.TabIndex = 10;
      // 
      // lbProductCopyright
      //       
      this.lbProductCopyright.AccessibleDescription = "Copyright";
      this.lbProductCopyright.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.lbProductCopyright.AutoSize = true;
      this.lbProductCopyright.Location = new System.Drawing.Point(755, 118);
      this.lbProductCopyright.Name = "lbProductCopyright";
      this.lbProductCopyright.Size = new System.Drawing.Size(68, 17);
      this.lbProductCopyright.TabIndex = 9;
      this.lbProductCopyright.Text = "Copyright";
      // 
      // txProductURL
      //       
      this.txProductURL.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.txProductURL.Location = new System.Drawing.Point(15, 137);
      this.txProductURL.MaxLength = 2000;
      this.txProductURL.Name = "txProductURL";
      this.txProductURL.Size = new System.Drawing.Size(719, 22);
      this.txProductURL.TabIndex = 8;
      // 
      // lbProductURL
      //       
      this.lbProductURL.AccessibleDescription = "UrlLink";
      this.lbProductURL.AutoSize = true;
      this.lbProductURL.Location = new System.Drawing.Point(15, 117);
      this.lbProductURL.Name = "lbProductURL";
      this.lbProductURL.Size = new System.Drawing.Size(66, 17);
      this.lbProductURL.TabIndex = 7;
      this.lbProductURL.Text = "URL Link";
      this.toolTip1.SetToolTip(this.lbProductURL , "When the Web Channel header image is clicked this URL link will be used\r\n");
      // 
      // gpProductImage
      //       
      this.gpProductImage.AccessibleDescription = "HeaderImage";
      this.gpProductImage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.gpProductImage.Controls.Add(this.pcProductImage);
      this.gpProductImage.Controls.Add(this.btProductImageLoad);
      this.gpProductImage.Controls.Add(this.btProductImageClear);
      this.gpProductImage.Location = new System.Drawing.Point(252, 21);
      this.gpProductImage.Name = "gpProductImage";
      this.gpProductImage.Size = new System.Drawing.Size(482, 94);
      this.gpProductImage.TabIndex = 3;
      this.gpProductImage.TabStop = false;
      this.gpProductImage.Text = "Header Image";
      this.toolTip1.SetToolTip(this.gpProductImage , "This Image will be used in the Header of the Published Report Page");
      // 
      // pcProductImage
      //       
      this.pcProductImage.Location = new System.Drawing.Point(97, 12);
      this.pcProductImage.Name = "pcProductImage";
      this.pcProductImage.Size = new System.Drawing.Size(25, 30);
      this.pcProductImage.TabIndex = 3;
      this.pcProductImage.TabStop = false;
      // 
      // btProductImageLoad
      //       
      this.btProductImageLoad.AccessibleDescription = "DataLoad";
      this.btProductImageLoad.Location = new System.Drawing.Point(7, 23);
      this.btProductImageLoad.Name = "btProductImageLoad";
      this.btProductImageLoad.Size = new System.Drawing.Size(82, 28);
      this.btProductImageLoad.TabIndex = 0;
      this.btProductImageLoad.Text = "Load";
      this.btProductImageLoad.UseVisualStyleBackColor = true;
      this.btProductImageLoad.Click += new System.EventHandler(this.btProductImageLoad_Click);
      // 
      // btProductImageClear
      //       
      this.btProductImageClear.AccessibleDescription = "DataClear";
      this.btProductImageClear.Location = new System.Drawing.Point(7, 60);
      this.btProductImageClear.Name = "btProductImageClear";
      this.btProductImageClear.Size = new System.Drawing.Size(82, 28);
      this.btProductImageClear.TabIndex = 1;
      this.btProductImageClear.Text = "Clear";
      this.btProductImageClear.UseVisualStyleBackColor = true;
      this.btProductImageClear.Click += new System.EventHandler(this.btProductImageClear_Click);
      // 
      // gpProductIcon
      //       
      this.gpProductIcon.AccessibleDescription = "IconImage";
      this.gpProductIcon.Controls.Add(this.pcProductIcon);
      this.gpProductIcon.Controls.Add(this.btProductIconLoad);
      this.gpProductIcon.Controls.Add(this.btProductIconClear);
      this.gpProductIcon.Location = new System.Drawing.Point(16, 21);
      this.gpProductIcon.Name = "gpProductIcon";
      this.gpProductIcon.Size = new System.Drawing.Size(227, 94);
      this.gpProductIcon.TabIndex = 2;
      this.gpProductIcon.TabStop = false;
      this.gpProductIcon.Text = "Icon";
      this.toolTip1.SetToolTip(this.gpProductIcon , "This Icon will be used as Product Icon");
      // 
      // pcProductIcon
      //       
      this.pcProductIcon.Location = new System.Drawing.Point(108, 23);
      this.pcProductIcon.Name = "pcProductIcon";
      this.pcProductIcon.Size = new System.Drawing.Size(32, 28);
      this.pcProductIcon.TabIndex = 2;
      this.pcProductIcon.TabStop = false;
      // 
      // btProductIconLoad
      //       
      this.btProductIconLoad.AccessibleDescription = "DataLoad";
      this.btProductIconLoad.Location = new System.Drawing.Point(7, 23);
      this.btProductIconLoad.Name = "btProductIconLoad";
      this.btProductIconLoad.Size = new System.Drawing.Size(82, 28);
      this.btProductIconLoad.TabIndex = 0;
      this.btProductIconLoad.Text = "Load";
      this.toolTip1.SetToolTip(this.btProductIconLoad , "This Icon will appear when selecting the Datamodel in Query Builder");
      this.btProductIconLoad.UseVisualStyleBackColor = true;
      this.btProductIconLoad.Click += new System.EventHandler(this.btProductIconLoad_Click);
      // 
      // btProductIconClear
      //       
      this.btProductIconClear.AccessibleDescription = "DataClear";
      this.btProductIconClear.Location = new System.Drawing.Point(7, 60);
      this.btProductIconClear.Name = "btProductIconClear";
      this.btProductIconClear.Size = new System.Drawing.Size(82, 28);
      this.btProductIconClear.TabIndex = 1;
      this.btProductIconClear.Text = "Clear";
      this.btProductIconClear.UseVisualStyleBackColor = true;
      this.btProductIconClear.Click += new System.EventHandler(this.btProductIconClear_Click);
      // 
      // gpVersion
      //       
      this.gpVersion.AccessibleDescription = "Version";
      this.gpVersion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.gpVersion.BackColor = System.Drawing.Color.WhiteSmoke;
      this.gpVersion.Controls.Add(this.txVersionMajor);
      this.gpVersion.Controls.Add(this.txVersionMinor);
      this.gpVersion.Controls.Add(this.txVersionRev);
      this.gpVersion.Controls.Add(this.lbVersion);
      this.gpVersion.Controls.Add(this.label4);
      this.gpVersion.Controls.Add(this.label5);
      this.gpVersion.Controls.Add(this.label6);
      this.gpVersion.Location = new System.Drawing.Point(7, 688);
      this.gpVersion.Name = "gpVersion";
      this.gpVersion.Size = new System.Drawing.Size(1053, 72);
      this.gpVersion.TabIndex = 25;
      this.gpVersion.TabStop = false;
      this.gpVersion.Text = "Version";
      // 
      // txVersionMajor
      //       
      this.txVersionMajor.Location = new System.Drawing.Point(20, 40);
      this.txVersionMajor.MaxLength = 4;
      this.txVersionMajor.Name = "txVersionMajor";
      this.InitializeComponentPart2();
      this.InitializeComponentPart3();
      this.InitializeComponentPart4();
      }
    }
  }
