namespace galrarix.Windows.Studio
{
    partial class StudioSearch
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StudioSearch));
            this.gpFind = new System.Windows.Forms.GroupBox();
            this.txReplaceWith = new System.Windows.Forms.ComboBox();
            this.txFindWhat = new System.Windows.Forms.ComboBox();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsSpecial = new System.Windows.Forms.ToolStripDropDownButton();
            this.hideAllTablesInListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.unhideAllTablesInListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteAllTablesInListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setTablesToWritebackEnabledToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setAllTableToAutoSchemaSyncToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setTableSyncModuleNameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tableAppendWhereClauseRoot = new System.Windows.Forms.ToolStripMenuItem();
            this.tableAppendWhereClause = new System.Windows.Forms.ToolStripMenuItem();
            this.appendToTableDescriptionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.trimTablesInList = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.hideAllFieldsInListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.unhideAllFieldsInListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteAllFieldsInListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fieldsTrimDescriptions = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.applyDescriptionToFieldsInListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.applyFieldDataTypeToFieldsInListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.applySQLDataTypeToAllFieldsInListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.applySQLFieldLengthToAllFieldsInListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.applyHideConditionToAllFieldsInListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.applyFieldFilterDetailsToFieldsInListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.applyFieldLookupDetailsToFieldsInListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.applyFieldOutputDetailsToFieldsInListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.applySQLDetailsToAllFieldsInListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.applyBehaviourToAllFieldsInListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.applyWritebackEnabledToAllFieldsInListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.applyFieldCommentsReplace = new System.Windows.Forms.ToolStripMenuItem();
            this.applyFieldCommentsAppend = new System.Windows.Forms.ToolStripMenuItem();
            this.addFieldToAllTableContainingTheseFieldsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addJoinToAllTableContainingTheseFieldsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.applySQLWhereDetailsToAllTablesInListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.applySQLJoinDetailsToAllTablesInListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.applyBehaviourDetailsToAllTablesInListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.applyEventDetailsToAllTablesInListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.btFindSub = new System.Windows.Forms.Button();
            this.gpFindOptions = new System.Windows.Forms.GroupBox();
            this.ckOptionsReplaceAsSuffix = new System.Windows.Forms.CheckBox();
            this.ckOptionsReplaceAsPrefix = new System.Windows.Forms.CheckBox();
            this.ckOptionsSqlLike = new System.Windows.Forms.CheckBox();
            this.ckOptionsEndsWith = new System.Windows.Forms.CheckBox();
            this.ckOptionsStartsWith = new System.Windows.Forms.CheckBox();
            this.ckLanguage = new System.Windows.Forms.CheckBox();
            this.txSearchLanguage = new System.Windows.Forms.TextBox();
            this.ckOptionsNot = new System.Windows.Forms.CheckBox();
            this.ckOptionsResolveDictionaryRef = new System.Windows.Forms.CheckBox();
            this.ckOptionsIgnorWhiteSpace = new System.Windows.Forms.CheckBox();
            this.ckOptionsOnlyDisabled = new System.Windows.Forms.CheckBox();
            this.ckOptionsExcludeDisabled = new System.Windows.Forms.CheckBox();
            this.ckOptionsMatchCase = new System.Windows.Forms.CheckBox();
            this.ckOptionsRegularExpressions = new System.Windows.Forms.CheckBox();
            this.btReplaceAll = new System.Windows.Forms.Button();
            this.btFind = new System.Windows.Forms.Button();
            this.gpTargetProperties = new System.Windows.Forms.GroupBox();
            this.ckPropertiesTablesWritebackExclude = new System.Windows.Forms.CheckBox();
            this.ckPropertiesTablesWritebackOnly = new System.Windows.Forms.CheckBox();
            this.ckPropertiesSqlOriginalColumn = new System.Windows.Forms.CheckBox();
            this.ckPropertiesSqlOriginalTableName = new System.Windows.Forms.CheckBox();
            this.ckPropertiesSqlOriginalTableSchema = new System.Windows.Forms.CheckBox();
            this.ckPropertiesDataTypeSqlOriginal = new System.Windows.Forms.CheckBox();
            this.ckPropertiesDataTypeSql = new System.Windows.Forms.CheckBox();
            this.ckPropertiesDynamicChanges = new System.Windows.Forms.CheckBox();
            this.ckPropertiesFilterDefaults = new System.Windows.Forms.CheckBox();
            this.ckPropertiesFieldValidation = new System.Windows.Forms.CheckBox();
            this.ckPropertiesHideCondition = new System.Windows.Forms.CheckBox();
            this.ckPropertiesOther = new System.Windows.Forms.CheckBox();
            this.ckPropertiesDataTypes = new System.Windows.Forms.CheckBox();
            this.ckPropertiesComments = new System.Windows.Forms.CheckBox();
            this.ckPropertiesGUID = new System.Windows.Forms.CheckBox();
            this.ckPropertiesDescriptions = new System.Windows.Forms.CheckBox();
            this.ckPropertiesCodes = new System.Windows.Forms.CheckBox();
            this.ckPropertiesScript = new System.Windows.Forms.CheckBox();
            this.ckPropertiesSql = new System.Windows.Forms.CheckBox();
            this.ckPropertiesAll = new System.Windows.Forms.CheckBox();
            this.gpLookIn = new System.Windows.Forms.GroupBox();
            this.ckGroupSqlTables = new System.Windows.Forms.CheckBox();
            this.ckGroupSqlViews = new System.Windows.Forms.CheckBox();
            this.ckGroupJoins = new System.Windows.Forms.CheckBox();
            this.ckGroupSolutions = new System.Windows.Forms.CheckBox();
            this.ckGroupAll = new System.Windows.Forms.CheckBox();
            this.ckGroupDictionary = new System.Windows.Forms.CheckBox();
            this.ckGroupProcesses = new System.Windows.Forms.CheckBox();
            this.ckGroupLookups = new System.Windows.Forms.CheckBox();
            this.ckGroupFields = new System.Windows.Forms.CheckBox();
            this.ckGroupTablesAndViews = new System.Windows.Forms.CheckBox();
            this.ckReplaceWith = new System.Windows.Forms.CheckBox();
            this.lbFindWhat = new System.Windows.Forms.Label();
            this.btClose = new System.Windows.Forms.Button();
            this.gridPreview = new System.Windows.Forms.DataGridView();
            this.itemIconKey = new System.Windows.Forms.DataGridViewImageColumn();
            this.itemDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.parentDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.contents = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.btHelp = new System.Windows.Forms.Button();
            this.btCopy = new System.Windows.Forms.Button();
            this.txCompareA = new System.Windows.Forms.TextBox();
            this.gpCompareAB = new System.Windows.Forms.GroupBox();
            this.lbCompareB = new System.Windows.Forms.Label();
            this.lbCompareA = new System.Windows.Forms.Label();
            this.txCompareB = new System.Windows.Forms.TextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.ckOptionsIsBlank = new System.Windows.Forms.CheckBox();
            this.ckOptionsReplaceWhole = new System.Windows.Forms.CheckBox();
            this.gpFind.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.gpFindOptions.SuspendLayout();
            this.gpTargetProperties.SuspendLayout();
            this.gpLookIn.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridPreview)).BeginInit();
            this.gpCompareAB.SuspendLayout();
            this.SuspendLayout();
            // 
            // gpFind
            // 
            this.gpFind.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpFind.Controls.Add(this.ckOptionsReplaceWhole);
            this.gpFind.Controls.Add(this.txReplaceWith);
            this.gpFind.Controls.Add(this.txFindWhat);
            this.gpFind.Controls.Add(this.toolStrip1);
            this.gpFind.Controls.Add(this.btFindSub);
            this.gpFind.Controls.Add(this.gpFindOptions);
            this.gpFind.Controls.Add(this.btReplaceAll);
            this.gpFind.Controls.Add(this.btFind);
            this.gpFind.Controls.Add(this.gpTargetProperties);
            this.gpFind.Controls.Add(this.gpLookIn);
            this.gpFind.Controls.Add(this.ckReplaceWith);
            this.gpFind.Controls.Add(this.lbFindWhat);
            this.gpFind.Location = new System.Drawing.Point(4, 4);
            this.gpFind.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.gpFind.Name = "gpFind";
            this.gpFind.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.gpFind.Size = new System.Drawing.Size(1236, 744);
            this.gpFind.TabIndex = 0;
            this.gpFind.TabStop = false;
            this.gpFind.Enter += new System.EventHandler(this.gpFind_Enter);
            // 
            // txReplaceWith
            // 
            this.txReplaceWith.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(128)))));
            this.txReplaceWith.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txReplaceWith.FormattingEnabled = true;
            this.txReplaceWith.Location = new System.Drawing.Point(27, 122);
            this.txReplaceWith.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.txReplaceWith.Name = "txReplaceWith";
            this.txReplaceWith.Size = new System.Drawing.Size(802, 37);
            this.txReplaceWith.TabIndex = 14;
            // 
            // txFindWhat
            // 
            this.txFindWhat.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txFindWhat.FormattingEnabled = true;
            this.txFindWhat.Location = new System.Drawing.Point(27, 48);
            this.txFindWhat.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.txFindWhat.Name = "txFindWhat";
            this.txFindWhat.Size = new System.Drawing.Size(802, 37);
            this.txFindWhat.TabIndex = 13;
            this.txFindWhat.SelectedIndexChanged += new System.EventHandler(this.txFindWhat_SelectedIndexChanged);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsSpecial});
            this.toolStrip1.Location = new System.Drawing.Point(1051, 122);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Padding = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.toolStrip1.Size = new System.Drawing.Size(179, 37);
            this.toolStrip1.TabIndex = 12;
            this.toolStrip1.Text = "Special";
            // 
            // tsSpecial
            // 
            this.tsSpecial.BackColor = System.Drawing.SystemColors.Control;
            this.tsSpecial.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsSpecial.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.hideAllTablesInListToolStripMenuItem,
            this.unhideAllTablesInListToolStripMenuItem,
            this.deleteAllTablesInListToolStripMenuItem,
            this.setTablesToWritebackEnabledToolStripMenuItem,
            this.setAllTableToAutoSchemaSyncToolStripMenuItem,
            this.setTableSyncModuleNameToolStripMenuItem,
            this.tableAppendWhereClauseRoot,
            this.tableAppendWhereClause,
            this.appendToTableDescriptionToolStripMenuItem,
            this.trimTablesInList,
            this.toolStripSeparator1,
            this.hideAllFieldsInListToolStripMenuItem,
            this.unhideAllFieldsInListToolStripMenuItem,
            this.deleteAllFieldsInListToolStripMenuItem,
            this.fieldsTrimDescriptions,
            this.toolStripSeparator2,
            this.applyDescriptionToFieldsInListToolStripMenuItem,
            this.applyFieldDataTypeToFieldsInListToolStripMenuItem,
            this.applySQLDataTypeToAllFieldsInListToolStripMenuItem,
            this.applySQLFieldLengthToAllFieldsInListToolStripMenuItem,
            this.applyHideConditionToAllFieldsInListToolStripMenuItem,
            this.applyFieldFilterDetailsToFieldsInListToolStripMenuItem,
            this.applyFieldLookupDetailsToFieldsInListToolStripMenuItem,
            this.applyFieldOutputDetailsToFieldsInListToolStripMenuItem,
            this.applySQLDetailsToAllFieldsInListToolStripMenuItem,
            this.applyBehaviourToAllFieldsInListToolStripMenuItem,
            this.applyWritebackEnabledToAllFieldsInListToolStripMenuItem,
            this.applyFieldCommentsReplace,
            this.applyFieldCommentsAppend,
            this.addFieldToAllTableContainingTheseFieldsToolStripMenuItem,
            this.addJoinToAllTableContainingTheseFieldsToolStripMenuItem,
            this.toolStripSeparator3,
            this.applySQLWhereDetailsToAllTablesInListToolStripMenuItem,
            this.applySQLJoinDetailsToAllTablesInListToolStripMenuItem,
            this.applyBehaviourDetailsToAllTablesInListToolStripMenuItem,
            this.applyEventDetailsToAllTablesInListToolStripMenuItem});
            this.tsSpecial.Image = ((System.Drawing.Image)(resources.GetObject("tsSpecial.Image")));
            this.tsSpecial.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsSpecial.Name = "tsSpecial";
            this.tsSpecial.Size = new System.Drawing.Size(174, 34);
            this.tsSpecial.Text = "Special Actions";
            this.tsSpecial.ToolTipText = resources.GetString("tsSpecial.ToolTipText");
            // 
            // hideAllTablesInListToolStripMenuItem
            // 
            this.hideAllTablesInListToolStripMenuItem.Name = "hideAllTablesInListToolStripMenuItem";
            this.hideAllTablesInListToolStripMenuItem.Size = new System.Drawing.Size(586, 34);
            this.hideAllTablesInListToolStripMenuItem.Text = "Hide all Tables in List";
            this.hideAllTablesInListToolStripMenuItem.Click += new System.EventHandler(this.hideAllTablesInListToolStripMenuItem_Click);
            // 
            // unhideAllTablesInListToolStripMenuItem
            // 
            this.unhideAllTablesInListToolStripMenuItem.Name = "unhideAllTablesInListToolStripMenuItem";
            this.unhideAllTablesInListToolStripMenuItem.Size = new System.Drawing.Size(586, 34);
            this.unhideAllTablesInListToolStripMenuItem.Text = "Unhide all Tables in List";
            this.unhideAllTablesInListToolStripMenuItem.Click += new System.EventHandler(this.unhideAllTablesInListToolStripMenuItem_Click);
            // 
            // deleteAllTablesInListToolStripMenuItem
            // 
            this.deleteAllTablesInListToolStripMenuItem.Name = "deleteAllTablesInListToolStripMenuItem";
            this.deleteAllTablesInListToolStripMenuItem.Size = new System.Drawing.Size(586, 34);
            this.deleteAllTablesInListToolStripMenuItem.Text = "Delete all Tables in List";
            this.deleteAllTablesInListToolStripMenuItem.Click += new System.EventHandler(this.deleteAllTablesInListToolStripMenuItem_Click);
            // 
            // setTablesToWritebackEnabledToolStripMenuItem
            // 
            this.setTablesToWritebackEnabledToolStripMenuItem.Name = "setTablesToWritebackEnabledToolStripMenuItem";
            this.setTablesToWritebackEnabledToolStripMenuItem.Size = new System.Drawing.Size(586, 34);
            this.setTablesToWritebackEnabledToolStripMenuItem.Text = "Set Tables to Writeback Enabled";
            this.setTablesToWritebackEnabledToolStripMenuItem.Click += new System.EventHandler(this.setTablesToWritebackEnabledToolStripMenuItem_Click);
            // 
            // setAllTableToAutoSchemaSyncToolStripMenuItem
            // 
            this.setAllTableToAutoSchemaSyncToolStripMenuItem.Name = "setAllTableToAutoSchemaSyncToolStripMenuItem";
            this.setAllTableToAutoSchemaSyncToolStripMenuItem.Size = new System.Drawing.Size(586, 34);
            this.setAllTableToAutoSchemaSyncToolStripMenuItem.Text = "Set Table to Auto Schema Sync ON";
            this.setAllTableToAutoSchemaSyncToolStripMenuItem.Click += new System.EventHandler(this.setAllTableToAutoSchemaSyncToolStripMenuItem_Click);
            // 
            // setTableSyncModuleNameToolStripMenuItem
            // 
            this.setTableSyncModuleNameToolStripMenuItem.Name = "setTableSyncModuleNameToolStripMenuItem";
            this.setTableSyncModuleNameToolStripMenuItem.Size = new System.Drawing.Size(586, 34);
            this.setTableSyncModuleNameToolStripMenuItem.Text = "Set Table Auto Sync Module Name";
            this.setTableSyncModuleNameToolStripMenuItem.Click += new System.EventHandler(this.setTableSyncModuleNameToolStripMenuItem_Click);
            // 
            // tableAppendWhereClauseRoot
            // 
            this.tableAppendWhereClauseRoot.Name = "tableAppendWhereClauseRoot";
            this.tableAppendWhereClauseRoot.Size = new System.Drawing.Size(586, 34);
            this.tableAppendWhereClauseRoot.Text = "Append (Replace with) \u2013 to Table Where Clause Root ";
            this.tableAppendWhereClauseRoot.Click += new System.EventHandler(this.tableAppendWhereClauseRoot_Click);
            // 
            // tableAppendWhereClause
            // 
            this.tableAppendWhereClause.Name = "tableAppendWhereClause";
            this.tableAppendWhereClause.Size = new System.Drawing.Size(586, 34);
            this.tableAppendWhereClause.Text = "Append (Replace with) \u2013 to Table Where Clause";
            this.tableAppendWhereClause.Click += new System.EventHandler(this.tableAppendWhereClause_Click);
            // 
            // appendToTableDescriptionToolStripMenuItem
            // 
            this.appendToTableDescriptionToolStripMenuItem.Name = "appendToTableDescriptionToolStripMenuItem";
            this.appendToTableDescriptionToolStripMenuItem.Size = new System.Drawing.Size(586, 34);
            this.appendToTableDescriptionToolStripMenuItem.Text = "Append to Table Description";
            this.appendToTableDescriptionToolStripMenuItem.Click += new System.EventHandler(this.appendToTableDescriptionToolStripMenuItem_Click);
            // 
            // trimTablesInList
            // 
            this.trimTablesInList.Name = "trimTablesInList";
            this.trimTablesInList.Size = new System.Drawing.Size(586, 34);
            this.trimTablesInList.Text = "Trim Descriptions of all Tables in List";
            this.trimTablesInList.Click += new System.EventHandler(this.trimTablesInList_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(583, 6);
            // 
            // hideAllFieldsInListToolStripMenuItem
            // 
            this.hideAllFieldsInListToolStripMenuItem.Name = "hideAllFieldsInListToolStripMenuItem";
            this.hideAllFieldsInListToolStripMenuItem.Size = new System.Drawing.Size(586, 34);
            this.hideAllFieldsInListToolStripMenuItem.Text = "Hide all Fields in List";
            this.hideAllFieldsInListToolStripMenuItem.Click += new System.EventHandler(this.hideAllFieldsInListToolStripMenuItem_Click);
            // 
            // unhideAllFieldsInListToolStripMenuItem
            // 
            this.unhideAllFieldsInListToolStripMenuItem.Name = "unhideAllFieldsInListToolStripMenuItem";
            this.unhideAllFieldsInListToolStripMenuItem.Size = new System.Drawing.Size(586, 34);
            this.unhideAllFieldsInListToolStripMenuItem.Text = "Unhide all Fields in List";
            this.unhideAllFieldsInListToolStripMenuItem.Click += new System.EventHandler(this.unhideAllFieldsInListToolStripMenuItem_Click);
            // 
            // deleteAllFieldsInListToolStripMenuItem
            // 
            this.deleteAllFieldsInListToolStripMenuItem.Name = "deleteAllFieldsInListToolStripMenuItem";
            this.deleteAllFieldsInListToolStripMenuItem.Size = new System.Drawing.Size(586, 34);
            this.deleteAllFieldsInListToolStripMenuItem.Text = "Delete all Fields in List";
            this.deleteAllFieldsInListToolStripMenuItem.Click += new System.EventHandler(this.deleteAllFieldsInListToolStripMenuItem_Click);
            // 
            // fieldsTrimDescriptions
            // 
            this.fieldsTrimDescriptions.Name = "fieldsTrimDescriptions";
            this.fieldsTrimDescriptions.Size = new System.Drawing.Size(586, 34);
            this.fieldsTrimDescriptions.Text = "Trim Descriptions of all Fields in List";
            this.fieldsTrimDescriptions.Click += new System.EventHandler(this.fieldsTrimDescriptions_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(583, 6);
            // 
            // applyDescriptionToFieldsInListToolStripMenuItem
            // 
            this.applyDescriptionToFieldsInListToolStripMenuItem.Name = "applyDescriptionToFieldsInListToolStripMenuItem";
            this.applyDescriptionToFieldsInListToolStripMenuItem.Size = new System.Drawing.Size(586, 34);
            this.applyDescriptionToFieldsInListToolStripMenuItem.Text = "Apply Description to all Fields in List";
            this.applyDescriptionToFieldsInListToolStripMenuItem.Click += new System.EventHandler(this.applyDescriptionToFieldsInListToolStripMenuItem_Click);
            // 
            // applyFieldDataTypeToFieldsInListToolStripMenuItem
            // 
            this.applyFieldDataTypeToFieldsInListToolStripMenuItem.Name = "applyFieldDataTypeToFieldsInListToolStripMenuItem";
            this.applyFieldDataTypeToFieldsInListToolStripMenuItem.Size = new System.Drawing.Size(586, 34);
            this.applyFieldDataTypeToFieldsInListToolStripMenuItem.Text = "Apply Data Type (Display) to all Fields in List";
            this.applyFieldDataTypeToFieldsInListToolStripMenuItem.Click += new System.EventHandler(this.applyFieldDataTypeToFieldsInListToolStripMenuItem_Click);
            // 
            // applySQLDataTypeToAllFieldsInListToolStripMenuItem
            // 
            this.applySQLDataTypeToAllFieldsInListToolStripMenuItem.Name = "applySQLDataTypeToAllFieldsInListToolStripMenuItem";
            this.applySQLDataTypeToAllFieldsInListToolStripMenuItem.Size = new System.Drawing.Size(586, 34);
            this.applySQLDataTypeToAllFieldsInListToolStripMenuItem.Text = "Apply Data Type (SQL) to all Fields in List";
            this.applySQLDataTypeToAllFieldsInListToolStripMenuItem.Click += new System.EventHandler(this.applySQLDataTypeToAllFieldsInListToolStripMenuItem_Click);
            // 
            // applySQLFieldLengthToAllFieldsInListToolStripMenuItem
            // 
            this.applySQLFieldLengthToAllFieldsInListToolStripMenuItem.Name = "applySQLFieldLengthToAllFieldsInListToolStripMenuItem";
            this.applySQLFieldLengthToAllFieldsInListToolStripMenuItem.Size = new System.Drawing.Size(586, 34);
            this.applySQLFieldLengthToAllFieldsInListToolStripMenuItem.Text = "Apply SQL Field Length to all Fields in List";
            this.applySQLFieldLengthToAllFieldsInListToolStripMenuItem.Click += new System.EventHandler(this.applySQLFieldLengthToAllFieldsInListToolStripMenuItem_Click);
            // 
            // applyHideConditionToAllFieldsInListToolStripMenuItem
            // 
            this.applyHideConditionToAllFieldsInListToolStripMenuItem.Name = "applyHideConditionToAllFieldsInListToolStripMenuItem";
            this.applyHideConditionToAllFieldsInListToolStripMenuItem.Size = new System.Drawing.Size(586, 34);
            this.applyHideConditionToAllFieldsInListToolStripMenuItem.Text = "Apply Hide Condition to all Fields in List";
            this.applyHideConditionToAllFieldsInListToolStripMenuItem.Click += new System.EventHandler(this.applyHideConditionToAllFieldsInListToolStripMenuItem_Click);
            // 
            // applyFieldFilterDetailsToFieldsInListToolStripMenuItem
            // 
            this.applyFieldFilterDetailsToFieldsInListToolStripMenuItem.Name = "applyFieldFilterDetailsToFieldsInListToolStripMenuItem";
            this.applyFieldFilterDetailsToFieldsInListToolStripMenuItem.Size = new System.Drawing.Size(586, 34);
            this.applyFieldFilterDetailsToFieldsInListToolStripMenuItem.Text = "Apply Filter details to all Fields in List";
            this.applyFieldFilterDetailsToFieldsInListToolStripMenuItem.Click += new System.EventHandler(this.applyFieldFilterDetailsToFieldsInListToolStripMenuItem_Click);
            // 
            // applyFieldLookupDetailsToFieldsInListToolStripMenuItem
            // 
            this.applyFieldLookupDetailsToFieldsInListToolStripMenuItem.Name = "applyFieldLookupDetailsToFieldsInListToolStripMenuItem";
            this.applyFieldLookupDetailsToFieldsInListToolStripMenuItem.Size = new System.Drawing.Size(586, 34);
            this.applyFieldLookupDetailsToFieldsInListToolStripMenuItem.Text = "Apply Lookup details to all Fields in List";
            this.applyFieldLookupDetailsToFieldsInListToolStripMenuItem.Click += new System.EventHandler(this.applyFieldLookupDetailsToFieldsInListToolStripMenuItem_Click);
            // 
            // applyFieldOutputDetailsToFieldsInListToolStripMenuItem
            // 
            this.applyFieldOutputDetailsToFieldsInListToolStripMenuItem.Name = "applyFieldOutputDetailsToFieldsInListToolStripMenuItem";
            this.applyFieldOutputDetailsToFieldsInListToolStripMenuItem.Size = new System.Drawing.Size(586, 34);
            this.applyFieldOutputDetailsToFieldsInListToolStripMenuItem.Text = "Apply Output details to all Fields in List";
            this.applyFieldOutputDetailsToFieldsInListToolStripMenuItem.Click += new System.EventHandler(this.applyFieldOutputDetailsToFieldsInListToolStripMenuItem_Click);
            // 
            // applySQLDetailsToAllFieldsInListToolStripMenuItem
            // 
            this.applySQLDetailsToAllFieldsInListToolStripMenuItem.Name = "applySQLDetailsToAllFieldsInListToolStripMenuItem";
            this.applySQLDetailsToAllFieldsInListToolStripMenuItem.Size = new System.Drawing.Size(586, 34);
            this.applySQLDetailsToAllFieldsInListToolStripMenuItem.Text = "Apply SQL details to all Fields in List";
            this.applySQLDetailsToAllFieldsInListToolStripMenuItem.Click += new System.EventHandler(this.applySQLDetailsToAllFieldsInListToolStripMenuItem_Click);
            // 
            // applyBehaviourToAllFieldsInListToolStripMenuItem
            // 
            this.applyBehaviourToAllFieldsInListToolStripMenuItem.Name = "applyBehaviourToAllFieldsInListToolStripMenuItem";
            this.applyBehaviourToAllFieldsInListToolStripMenuItem.Size = new System.Drawing.Size(586, 34);
            this.applyBehaviourToAllFieldsInListToolStripMenuItem.Text = "Apply Behaviour details to all Fields in List";
            this.applyBehaviourToAllFieldsInListToolStripMenuItem.Click += new System.EventHandler(this.applyBehaviourToAllFieldsInListToolStripMenuItem_Click);
            // 
            // applyWritebackEnabledToAllFieldsInListToolStripMenuItem
            // 
            this.applyWritebackEnabledToAllFieldsInListToolStripMenuItem.Name = "applyWritebackEnabledToAllFieldsInListToolStripMenuItem";
            this.applyWritebackEnabledToAllFieldsInListToolStripMenuItem.Size = new System.Drawing.Size(586, 34);
            this.applyWritebackEnabledToAllFieldsInListToolStripMenuItem.Text = "Apply Writeback enabled to all Fields in List";
            this.applyWritebackEnabledToAllFieldsInListToolStripMenuItem.Click += new System.EventHandler(this.applyWritebackEnabledToAllFieldsInListToolStripMenuItem_Click);
            // 
            // applyFieldCommentsReplace
            // 
            this.applyFieldCommentsReplace.Name = "applyFieldCommentsReplace";
            this.applyFieldCommentsReplace.Size = new System.Drawing.Size(586, 34);
            this.applyFieldCommentsReplace.Text = "Apply Field Comments to all Fields in List";
            this.applyFieldCommentsReplace.Click += new System.EventHandler(this.applyFieldCommentsReplace_Click);
            // 
            // applyFieldCommentsAppend
            // 
            this.applyFieldCommentsAppend.Name = "applyFieldCommentsAppend";
            this.applyFieldCommentsAppend.Size = new System.Drawing.Size(586, 34);
            this.applyFieldCommentsAppend.Text = "Append Field Comments to all Fields in List";
            this.applyFieldCommentsAppend.Click += new System.EventHandler(this.applyFieldCommentsAppend_Click);
            // 
            // addFieldToAllTableContainingTheseFieldsToolStripMenuItem
            // 
            this.addFieldToAllTableContainingTheseFieldsToolStripMenuItem.Name = "addFieldToAllTableContainingTheseFieldsToolStripMenuItem";
            this.addFieldToAllTableContainingTheseFieldsToolStripMenuItem.Size = new System.Drawing.Size(586, 34);
            this.addFieldToAllTableContainingTheseFieldsToolStripMenuItem.Text = "Add Field to all Tables containing Fields in List";
            this.addFieldToAllTableContainingTheseFieldsToolStripMenuItem.Click += new System.EventHandler(this.addFieldToAllTableContainingTheseFieldsToolStripMenuItem_Click);
            // 
            // addJoinToAllTableContainingTheseFieldsToolStripMenuItem
            // 
            this.addJoinToAllTableContainingTheseFieldsToolStripMenuItem.Name = "addJoinToAllTableContainingTheseFieldsToolStripMenuItem";
            this.addJoinToAllTableContainingTheseFieldsToolStripMenuItem.Size = new System.Drawing.Size(586, 34);
            this.addJoinToAllTableContainingTheseFieldsToolStripMenuItem.Text = "Add Join to all Tables containing Fields in List";
            this.addJoinToAllTableContainingTheseFieldsToolStripMenuItem.Click += new System.EventHandler(this.addJoinToAllTableContainingTheseFieldsToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(583, 6);
            // 
            // applySQLWhereDetailsToAllTablesInListToolStripMenuItem
            // 
            this.applySQLWhereDetailsToAllTablesInListToolStripMenuItem.Name = "applySQLWhereDetailsToAllTablesInListToolStripMenuItem";
            this.applySQLWhereDetailsToAllTablesInListToolStripMenuItem.Size = new System.Drawing.Size(586, 34);
            this.applySQLWhereDetailsToAllTablesInListToolStripMenuItem.Text = "Apply SQL Where details to all Tables in List";
            this.applySQLWhereDetailsToAllTablesInListToolStripMenuItem.Click += new System.EventHandler(this.applySQLWhereDetailsToAllTablesInListToolStripMenuItem_Click);
            // 
            // applySQLJoinDetailsToAllTablesInListToolStripMenuItem
            // 
            this.applySQLJoinDetailsToAllTablesInListToolStripMenuItem.Name = "applySQLJoinDetailsToAllTablesInListToolStripMenuItem";
            this.applySQLJoinDetailsToAllTablesInListToolStripMenuItem.Size = new System.Drawing.Size(586, 34);
            this.applySQLJoinDetailsToAllTablesInListToolStripMenuItem.Text = "Apply SQL Join details to all Tables in List";
            this.applySQLJoinDetailsToAllTablesInListToolStripMenuItem.Click += new System.EventHandler(this.applySQLJoinDetailsToAllTablesInListToolStripMenuItem_Click);
            // 
            // applyBehaviourDetailsToAllTablesInListToolStripMenuItem
            // 
            this.applyBehaviourDetailsToAllTablesInListToolStripMenuItem.Name = "applyBehaviourDetailsToAllTablesInListToolStripMenuItem";
            this.applyBehaviourDetailsToAllTablesInListToolStripMenuItem.Size = new System.Drawing.Size(586, 34);
            this.applyBehaviourDetailsToAllTablesInListToolStripMenuItem.Text = "Apply Behaviour details to all Tables in List";
            this.applyBehaviourDetailsToAllTablesInListToolStripMenuItem.Click += new System.EventHandler(this.applyBehaviourDetailsToAllTablesInListToolStripMenuItem_Click);
            // 
            // applyEventDetailsToAllTablesInListToolStripMenuItem
            // 
            this.applyEventDetailsToAllTablesInListToolStripMenuItem.Name = "applyEventDetailsToAllTablesInListToolStripMenuItem";
            this.applyEventDetailsToAllTablesInListToolStripMenuItem.Size = new System.Drawing.Size(586, 34);
            this.applyEventDetailsToAllTablesInListToolStripMenuItem.Text = "Apply Event details to all Tables in List";
            this.applyEventDetailsToAllTablesInListToolStripMenuItem.Click += new System.EventHandler(this.applyEventDetailsToAllTablesInListToolStripMenuItem_Click);
            // 
            // btFindSub
            // 
            this.btFindSub.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btFindSub.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btFindSub.Location = new System.Drawing.Point(1036, 48);
            this.btFindSub.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btFindSub.Name = "btFindSub";
            this.btFindSub.Size = new System.Drawing.Size(195, 49);
            this.btFindSub.TabIndex = 10;
            this.btFindSub.Text = "Find &Subset";
            this.btFindSub.UseVisualStyleBackColor = true;
            this.btFindSub.Click += new System.EventHandler(this.btFindSub_Click);
            // 
            // gpFindOptions
            // 
            this.gpFindOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpFindOptions.BackColor = System.Drawing.Color.PaleGoldenrod;
            this.gpFindOptions.Controls.Add(this.ckOptionsIsBlank);
            this.gpFindOptions.Controls.Add(this.ckOptionsReplaceAsSuffix);
            this.gpFindOptions.Controls.Add(this.ckOptionsReplaceAsPrefix);
            this.gpFindOptions.Controls.Add(this.ckOptionsSqlLike);
            this.gpFindOptions.Controls.Add(this.ckOptionsEndsWith);
            this.gpFindOptions.Controls.Add(this.ckOptionsStartsWith);
            this.gpFindOptions.Controls.Add(this.ckLanguage);
            this.gpFindOptions.Controls.Add(this.txSearchLanguage);
            this.gpFindOptions.Controls.Add(this.ckOptionsNot);
            this.gpFindOptions.Controls.Add(this.ckOptionsResolveDictionaryRef);
            this.gpFindOptions.Controls.Add(this.ckOptionsIgnorWhiteSpace);
            this.gpFindOptions.Controls.Add(this.ckOptionsOnlyDisabled);
            this.gpFindOptions.Controls.Add(this.ckOptionsExcludeDisabled);
            this.gpFindOptions.Controls.Add(this.ckOptionsMatchCase);
            this.gpFindOptions.Controls.Add(this.ckOptionsRegularExpressions);
            this.gpFindOptions.Location = new System.Drawing.Point(17, 186);
            this.gpFindOptions.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.gpFindOptions.Name = "gpFindOptions";
            this.gpFindOptions.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.gpFindOptions.Size = new System.Drawing.Size(311, 542);
            this.gpFindOptions.TabIndex = 8;
            this.gpFindOptions.TabStop = false;
            this.gpFindOptions.Text = "Options";
            // 
            // ckOptionsReplaceAsSuffix
            // 
            this.ckOptionsReplaceAsSuffix.AutoSize = true;
            this.ckOptionsReplaceAsSuffix.Location = new System.Drawing.Point(14, 500);
            this.ckOptionsReplaceAsSuffix.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckOptionsReplaceAsSuffix.Name = "ckOptionsReplaceAsSuffix";
            this.ckOptionsReplaceAsSuffix.Size = new System.Drawing.Size(237, 29);
            this.ckOptionsReplaceAsSuffix.TabIndex = 19;
            this.ckOptionsReplaceAsSuffix.Text = "Replace adds as Suffix";
            this.ckOptionsReplaceAsSuffix.UseVisualStyleBackColor = true;
            // 
            // ckOptionsReplaceAsPrefix
            // 
            this.ckOptionsReplaceAsPrefix.AutoSize = true;
            this.ckOptionsReplaceAsPrefix.Location = new System.Drawing.Point(14, 462);
            this.ckOptionsReplaceAsPrefix.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckOptionsReplaceAsPrefix.Name = "ckOptionsReplaceAsPrefix";
            this.ckOptionsReplaceAsPrefix.Size = new System.Drawing.Size(237, 29);
            this.ckOptionsReplaceAsPrefix.TabIndex = 18;
            this.ckOptionsReplaceAsPrefix.Text = "Replace adds as Prefix";
            this.ckOptionsReplaceAsPrefix.UseVisualStyleBackColor = true;
            // 
            // ckOptionsSqlLike
            // 
            this.ckOptionsSqlLike.AutoSize = true;
            this.ckOptionsSqlLike.Location = new System.Drawing.Point(14, 69);
            this.ckOptionsSqlLike.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckOptionsSqlLike.Name = "ckOptionsSqlLike";
            this.ckOptionsSqlLike.Size = new System.Drawing.Size(179, 29);
            this.ckOptionsSqlLike.TabIndex = 17;
            this.ckOptionsSqlLike.Text = "SQL Like Match";
            this.toolTip1.SetToolTip(this.ckOptionsSqlLike, "Use SQL like type matches  \r\ne.g. \r\n\r\n%ABC%  \r\n%ABC \r\nABC% \r\n\r\nor more advanded\r" +
        "\n\r\nABC[0-9]X%\r\n");
            this.ckOptionsSqlLike.UseVisualStyleBackColor = true;
            // 
            // ckOptionsEndsWith
            // 
            this.ckOptionsEndsWith.AutoSize = true;
            this.ckOptionsEndsWith.Location = new System.Drawing.Point(14, 396);
            this.ckOptionsEndsWith.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckOptionsEndsWith.Name = "ckOptionsEndsWith";
            this.ckOptionsEndsWith.Size = new System.Drawing.Size(128, 29);
            this.ckOptionsEndsWith.TabIndex = 16;
            this.ckOptionsEndsWith.Text = "Ends With";
            this.ckOptionsEndsWith.UseVisualStyleBackColor = true;
            // 
            // ckOptionsStartsWith
            // 
            this.ckOptionsStartsWith.AutoSize = true;
            this.ckOptionsStartsWith.Location = new System.Drawing.Point(14, 360);
            this.ckOptionsStartsWith.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckOptionsStartsWith.Name = "ckOptionsStartsWith";
            this.ckOptionsStartsWith.Size = new System.Drawing.Size(134, 29);
            this.ckOptionsStartsWith.TabIndex = 15;
            this.ckOptionsStartsWith.Text = "Starts With";
            this.ckOptionsStartsWith.UseVisualStyleBackColor = true;
            // 
            // ckLanguage
            // 
            this.ckLanguage.AutoSize = true;
            this.ckLanguage.Location = new System.Drawing.Point(14, 323);
            this.ckLanguage.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckLanguage.Name = "ckLanguage";
            this.ckLanguage.Size = new System.Drawing.Size(126, 29);
            this.ckLanguage.TabIndex = 14;
            this.ckLanguage.Text = "Language";
            this.ckLanguage.UseVisualStyleBackColor = true;
            // 
            // txSearchLanguage
            // 
            this.txSearchLanguage.Location = new System.Drawing.Point(172, 325);
            this.txSearchLanguage.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.txSearchLanguage.Name = "txSearchLanguage";
            this.txSearchLanguage.Size = new System.Drawing.Size(88, 29);
            this.txSearchLanguage.TabIndex = 8;
            this.txSearchLanguage.TextChanged += new System.EventHandler(this.txSearchLanguage_TextChanged);
            // 
            // ckOptionsNot
            // 
            this.ckOptionsNot.AutoSize = true;
            this.ckOptionsNot.Location = new System.Drawing.Point(14, 251);
            this.ckOptionsNot.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckOptionsNot.Name = "ckOptionsNot";
            this.ckOptionsNot.Size = new System.Drawing.Size(224, 29);
            this.ckOptionsNot.TabIndex = 13;
            this.ckOptionsNot.Text = "Reverse Logic (NOT)";
            this.ckOptionsNot.UseVisualStyleBackColor = true;
            // 
            // ckOptionsResolveDictionaryRef
            // 
            this.ckOptionsResolveDictionaryRef.AutoSize = true;
            this.ckOptionsResolveDictionaryRef.Location = new System.Drawing.Point(14, 287);
            this.ckOptionsResolveDictionaryRef.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckOptionsResolveDictionaryRef.Name = "ckOptionsResolveDictionaryRef";
            this.ckOptionsResolveDictionaryRef.Size = new System.Drawing.Size(249, 29);
            this.ckOptionsResolveDictionaryRef.TabIndex = 12;
            this.ckOptionsResolveDictionaryRef.Text = "Resolve Dictionary Keys";
            this.ckOptionsResolveDictionaryRef.UseVisualStyleBackColor = true;
            // 
            // ckOptionsIgnorWhiteSpace
            // 
            this.ckOptionsIgnorWhiteSpace.AutoSize = true;
            this.ckOptionsIgnorWhiteSpace.Location = new System.Drawing.Point(14, 214);
            this.ckOptionsIgnorWhiteSpace.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckOptionsIgnorWhiteSpace.Name = "ckOptionsIgnorWhiteSpace";
            this.ckOptionsIgnorWhiteSpace.Size = new System.Drawing.Size(211, 29);
            this.ckOptionsIgnorWhiteSpace.TabIndex = 11;
            this.ckOptionsIgnorWhiteSpace.Text = "Ignore White Space";
            this.ckOptionsIgnorWhiteSpace.UseVisualStyleBackColor = true;
            // 
            // ckOptionsOnlyDisabled
            // 
            this.ckOptionsOnlyDisabled.AutoSize = true;
            this.ckOptionsOnlyDisabled.Location = new System.Drawing.Point(14, 178);
            this.ckOptionsOnlyDisabled.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckOptionsOnlyDisabled.Name = "ckOptionsOnlyDisabled";
            this.ckOptionsOnlyDisabled.Size = new System.Drawing.Size(249, 29);
            this.ckOptionsOnlyDisabled.TabIndex = 10;
            this.ckOptionsOnlyDisabled.Text = "Only Disabled or Hidden";
            this.ckOptionsOnlyDisabled.UseVisualStyleBackColor = true;
            // 
            // ckOptionsExcludeDisabled
            // 
            this.ckOptionsExcludeDisabled.AutoSize = true;
            this.ckOptionsExcludeDisabled.Location = new System.Drawing.Point(14, 141);
            this.ckOptionsExcludeDisabled.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckOptionsExcludeDisabled.Name = "ckOptionsExcludeDisabled";
            this.ckOptionsExcludeDisabled.Size = new System.Drawing.Size(278, 29);
            this.ckOptionsExcludeDisabled.TabIndex = 9;
            this.ckOptionsExcludeDisabled.Text = "Exclude Disabled or Hidden";
            this.ckOptionsExcludeDisabled.UseVisualStyleBackColor = true;
            // 
            // ckOptionsMatchCase
            // 
            this.ckOptionsMatchCase.AutoSize = true;
            this.ckOptionsMatchCase.Checked = true;
            this.ckOptionsMatchCase.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckOptionsMatchCase.Location = new System.Drawing.Point(14, 32);
            this.ckOptionsMatchCase.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckOptionsMatchCase.Name = "ckOptionsMatchCase";
            this.ckOptionsMatchCase.Size = new System.Drawing.Size(144, 29);
            this.ckOptionsMatchCase.TabIndex = 5;
            this.ckOptionsMatchCase.Text = "Match Case";
            this.ckOptionsMatchCase.UseVisualStyleBackColor = true;
            // 
            // ckOptionsRegularExpressions
            // 
            this.ckOptionsRegularExpressions.AutoSize = true;
            this.ckOptionsRegularExpressions.Location = new System.Drawing.Point(14, 105);
            this.ckOptionsRegularExpressions.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckOptionsRegularExpressions.Name = "ckOptionsRegularExpressions";
            this.ckOptionsRegularExpressions.Size = new System.Drawing.Size(217, 29);
            this.ckOptionsRegularExpressions.TabIndex = 0;
            this.ckOptionsRegularExpressions.Text = "Regular Expressions";
            this.ckOptionsRegularExpressions.UseVisualStyleBackColor = true;
            // 
            // btReplaceAll
            // 
            this.btReplaceAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btReplaceAll.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(128)))));
            this.btReplaceAll.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btReplaceAll.Location = new System.Drawing.Point(864, 122);
            this.btReplaceAll.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btReplaceAll.Name = "btReplaceAll";
            this.btReplaceAll.Size = new System.Drawing.Size(154, 49);
            this.btReplaceAll.TabIndex = 8;
            this.btReplaceAll.Text = "Replace &All";
            this.btReplaceAll.UseVisualStyleBackColor = false;
            this.btReplaceAll.Click += new System.EventHandler(this.btReplaceAll_Click);
            // 
            // btFind
            // 
            this.btFind.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btFind.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btFind.Location = new System.Drawing.Point(864, 48);
            this.btFind.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btFind.Name = "btFind";
            this.btFind.Size = new System.Drawing.Size(154, 49);
            this.btFind.TabIndex = 9;
            this.btFind.Text = "&Find";
            this.btFind.UseVisualStyleBackColor = true;
            this.btFind.Click += new System.EventHandler(this.btFind_Click);
            // 
            // gpTargetProperties
            // 
            this.gpTargetProperties.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpTargetProperties.BackColor = System.Drawing.Color.Lavender;
            this.gpTargetProperties.Controls.Add(this.ckPropertiesTablesWritebackExclude);
            this.gpTargetProperties.Controls.Add(this.ckPropertiesTablesWritebackOnly);
            this.gpTargetProperties.Controls.Add(this.ckPropertiesSqlOriginalColumn);
            this.gpTargetProperties.Controls.Add(this.ckPropertiesSqlOriginalTableName);
            this.gpTargetProperties.Controls.Add(this.ckPropertiesSqlOriginalTableSchema);
            this.gpTargetProperties.Controls.Add(this.ckPropertiesDataTypeSqlOriginal);
            this.gpTargetProperties.Controls.Add(this.ckPropertiesDataTypeSql);
            this.gpTargetProperties.Controls.Add(this.ckPropertiesDynamicChanges);
            this.gpTargetProperties.Controls.Add(this.ckPropertiesFilterDefaults);
            this.gpTargetProperties.Controls.Add(this.ckPropertiesFieldValidation);
            this.gpTargetProperties.Controls.Add(this.ckPropertiesHideCondition);
            this.gpTargetProperties.Controls.Add(this.ckPropertiesOther);
            this.gpTargetProperties.Controls.Add(this.ckPropertiesDataTypes);
            this.gpTargetProperties.Controls.Add(this.ckPropertiesComments);
            this.gpTargetProperties.Controls.Add(this.ckPropertiesGUID);
            this.gpTargetProperties.Controls.Add(this.ckPropertiesDescriptions);
            this.gpTargetProperties.Controls.Add(this.ckPropertiesCodes);
            this.gpTargetProperties.Controls.Add(this.ckPropertiesScript);
            this.gpTargetProperties.Controls.Add(this.ckPropertiesSql);
            this.gpTargetProperties.Controls.Add(this.ckPropertiesAll);
            this.gpTargetProperties.Location = new System.Drawing.Point(567, 186);
            this.gpTargetProperties.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.gpTargetProperties.Name = "gpTargetProperties";
            this.gpTargetProperties.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.gpTargetProperties.Size = new System.Drawing.Size(652, 542);
            this.gpTargetProperties.TabIndex = 7;
            this.gpTargetProperties.TabStop = false;
            this.gpTargetProperties.Text = "Include Properties";
            // 
            // ckPropertiesTablesWritebackExclude
            // 
            this.ckPropertiesTablesWritebackExclude.AutoSize = true;
            this.ckPropertiesTablesWritebackExclude.Location = new System.Drawing.Point(318, 302);
            this.ckPropertiesTablesWritebackExclude.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckPropertiesTablesWritebackExclude.Name = "ckPropertiesTablesWritebackExclude";
            this.ckPropertiesTablesWritebackExclude.Size = new System.Drawing.Size(266, 29);
            this.ckPropertiesTablesWritebackExclude.TabIndex = 19;
            this.ckPropertiesTablesWritebackExclude.Text = "Exclude Writeback Tables";
            this.ckPropertiesTablesWritebackExclude.UseVisualStyleBackColor = true;
            // 
            // ckPropertiesTablesWritebackOnly
            // 
            this.ckPropertiesTablesWritebackOnly.AutoSize = true;
            this.ckPropertiesTablesWritebackOnly.Location = new System.Drawing.Point(318, 265);
            this.ckPropertiesTablesWritebackOnly.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckPropertiesTablesWritebackOnly.Name = "ckPropertiesTablesWritebackOnly";
            this.ckPropertiesTablesWritebackOnly.Size = new System.Drawing.Size(237, 29);
            this.ckPropertiesTablesWritebackOnly.TabIndex = 18;
            this.ckPropertiesTablesWritebackOnly.Text = "Writeback Tables Only";
            this.ckPropertiesTablesWritebackOnly.UseVisualStyleBackColor = true;
            // 
            // ckPropertiesSqlOriginalColumn
            // 
            this.ckPropertiesSqlOriginalColumn.AutoSize = true;
            this.ckPropertiesSqlOriginalColumn.Location = new System.Drawing.Point(318, 227);
            this.ckPropertiesSqlOriginalColumn.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckPropertiesSqlOriginalColumn.Name = "ckPropertiesSqlOriginalColumn";
            this.ckPropertiesSqlOriginalColumn.Size = new System.Drawing.Size(224, 29);
            this.ckPropertiesSqlOriginalColumn.TabIndex = 17;
            this.ckPropertiesSqlOriginalColumn.Text = "Original SQL Column";
            this.ckPropertiesSqlOriginalColumn.UseVisualStyleBackColor = true;
            this.ckPropertiesSqlOriginalColumn.CheckedChanged += new System.EventHandler(this.ckPropertiesSqlOriginalColumn_CheckedChanged);
            // 
            // ckPropertiesSqlOriginalTableName
            // 
            this.ckPropertiesSqlOriginalTableName.AutoSize = true;
            this.ckPropertiesSqlOriginalTableName.Location = new System.Drawing.Point(318, 189);
            this.ckPropertiesSqlOriginalTableName.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckPropertiesSqlOriginalTableName.Name = "ckPropertiesSqlOriginalTableName";
            this.ckPropertiesSqlOriginalTableName.Size = new System.Drawing.Size(263, 29);
            this.ckPropertiesSqlOriginalTableName.TabIndex = 16;
            this.ckPropertiesSqlOriginalTableName.Text = "Original SQL Table Name";
            this.ckPropertiesSqlOriginalTableName.UseVisualStyleBackColor = true;
            this.ckPropertiesSqlOriginalTableName.CheckedChanged += new System.EventHandler(this.ckPropertiesSqlOriginalTableName_CheckedChanged);
            // 
            // ckPropertiesSqlOriginalTableSchema
            // 
            this.ckPropertiesSqlOriginalTableSchema.AutoSize = true;
            this.ckPropertiesSqlOriginalTableSchema.Location = new System.Drawing.Point(318, 151);
            this.ckPropertiesSqlOriginalTableSchema.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckPropertiesSqlOriginalTableSchema.Name = "ckPropertiesSqlOriginalTableSchema";
            this.ckPropertiesSqlOriginalTableSchema.Size = new System.Drawing.Size(284, 29);
            this.ckPropertiesSqlOriginalTableSchema.TabIndex = 15;
            this.ckPropertiesSqlOriginalTableSchema.Text = "Original SQL Table Schema";
            this.ckPropertiesSqlOriginalTableSchema.UseVisualStyleBackColor = true;
            this.ckPropertiesSqlOriginalTableSchema.CheckedChanged += new System.EventHandler(this.ckPropertiesSqlOriginalTableSchema_CheckedChanged);
            // 
            // ckPropertiesDataTypeSqlOriginal
            // 
            this.ckPropertiesDataTypeSqlOriginal.AutoSize = true;
            this.ckPropertiesDataTypeSqlOriginal.Location = new System.Drawing.Point(318, 113);
            this.ckPropertiesDataTypeSqlOriginal.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckPropertiesDataTypeSqlOriginal.Name = "ckPropertiesDataTypeSqlOriginal";
            this.ckPropertiesDataTypeSqlOriginal.Size = new System.Drawing.Size(247, 29);
            this.ckPropertiesDataTypeSqlOriginal.TabIndex = 14;
            this.ckPropertiesDataTypeSqlOriginal.Text = "Original SQL Data Type";
            this.ckPropertiesDataTypeSqlOriginal.UseVisualStyleBackColor = true;
            this.ckPropertiesDataTypeSqlOriginal.CheckedChanged += new System.EventHandler(this.ckPropertiesDataTypeSqlOriginal_CheckedChanged);
            // 
            // ckPropertiesDataTypeSql
            // 
            this.ckPropertiesDataTypeSql.AutoSize = true;
            this.ckPropertiesDataTypeSql.Location = new System.Drawing.Point(318, 76);
            this.ckPropertiesDataTypeSql.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckPropertiesDataTypeSql.Name = "ckPropertiesDataTypeSql";
            this.ckPropertiesDataTypeSql.Size = new System.Drawing.Size(175, 29);
            this.ckPropertiesDataTypeSql.TabIndex = 13;
            this.ckPropertiesDataTypeSql.Text = "SQL Data Type";
            this.ckPropertiesDataTypeSql.UseVisualStyleBackColor = true;
            this.ckPropertiesDataTypeSql.CheckedChanged += new System.EventHandler(this.ckPropertiesDataTypeSql_CheckedChanged);
            // 
            // ckPropertiesDynamicChanges
            // 
            this.ckPropertiesDynamicChanges.AutoSize = true;
            this.ckPropertiesDynamicChanges.Location = new System.Drawing.Point(8, 428);
            this.ckPropertiesDynamicChanges.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckPropertiesDynamicChanges.Name = "ckPropertiesDynamicChanges";
            this.ckPropertiesDynamicChanges.Size = new System.Drawing.Size(199, 29);
            this.ckPropertiesDynamicChanges.TabIndex = 12;
            this.ckPropertiesDynamicChanges.Text = "Dynamic Changes";
            this.ckPropertiesDynamicChanges.UseVisualStyleBackColor = true;
            this.ckPropertiesDynamicChanges.CheckedChanged += new System.EventHandler(this.ckPropertiesDynamicChanges_CheckedChanged);
            // 
            // ckPropertiesFilterDefaults
            // 
            this.ckPropertiesFilterDefaults.AutoSize = true;
            this.ckPropertiesFilterDefaults.Location = new System.Drawing.Point(10, 273);
            this.ckPropertiesFilterDefaults.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckPropertiesFilterDefaults.Name = "ckPropertiesFilterDefaults";
            this.ckPropertiesFilterDefaults.Size = new System.Drawing.Size(156, 29);
            this.ckPropertiesFilterDefaults.TabIndex = 11;
            this.ckPropertiesFilterDefaults.Text = "Filter Defaults";
            this.ckPropertiesFilterDefaults.UseVisualStyleBackColor = true;
            this.ckPropertiesFilterDefaults.CheckedChanged += new System.EventHandler(this.ckPropertiesFilterDefaults_CheckedChanged);
            // 
            // ckPropertiesFieldValidation
            // 
            this.ckPropertiesFieldValidation.AutoSize = true;
            this.ckPropertiesFieldValidation.Location = new System.Drawing.Point(10, 234);
            this.ckPropertiesFieldValidation.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckPropertiesFieldValidation.Name = "ckPropertiesFieldValidation";
            this.ckPropertiesFieldValidation.Size = new System.Drawing.Size(171, 29);
            this.ckPropertiesFieldValidation.TabIndex = 10;
            this.ckPropertiesFieldValidation.Text = "Field Validation";
            this.ckPropertiesFieldValidation.UseVisualStyleBackColor = true;
            this.ckPropertiesFieldValidation.CheckedChanged += new System.EventHandler(this.ckPropertiesFieldValidation_CheckedChanged);
            // 
            // ckPropertiesHideCondition
            // 
            this.ckPropertiesHideCondition.AutoSize = true;
            this.ckPropertiesHideCondition.Location = new System.Drawing.Point(10, 312);
            this.ckPropertiesHideCondition.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckPropertiesHideCondition.Name = "ckPropertiesHideCondition";
            this.ckPropertiesHideCondition.Size = new System.Drawing.Size(166, 29);
            this.ckPropertiesHideCondition.TabIndex = 9;
            this.ckPropertiesHideCondition.Text = "Hide Condition";
            this.ckPropertiesHideCondition.UseVisualStyleBackColor = true;
            this.ckPropertiesHideCondition.CheckedChanged += new System.EventHandler(this.ckPropertiesHideCondition_CheckedChanged);
            // 
            // ckPropertiesOther
            // 
            this.ckPropertiesOther.AutoSize = true;
            this.ckPropertiesOther.Location = new System.Drawing.Point(318, 340);
            this.ckPropertiesOther.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckPropertiesOther.Name = "ckPropertiesOther";
            this.ckPropertiesOther.Size = new System.Drawing.Size(87, 29);
            this.ckPropertiesOther.TabIndex = 8;
            this.ckPropertiesOther.Text = "Other";
            this.ckPropertiesOther.UseVisualStyleBackColor = true;
            this.ckPropertiesOther.CheckedChanged += new System.EventHandler(this.ckPropertiesOther_CheckedChanged);
            // 
            // ckPropertiesDataTypes
            // 
            this.ckPropertiesDataTypes.AutoSize = true;
            this.ckPropertiesDataTypes.Location = new System.Drawing.Point(318, 38);
            this.ckPropertiesDataTypes.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckPropertiesDataTypes.Name = "ckPropertiesDataTypes";
            this.ckPropertiesDataTypes.Size = new System.Drawing.Size(139, 29);
            this.ckPropertiesDataTypes.TabIndex = 7;
            this.ckPropertiesDataTypes.Text = "Data Types";
            this.ckPropertiesDataTypes.UseVisualStyleBackColor = true;
            this.ckPropertiesDataTypes.CheckedChanged += new System.EventHandler(this.ckPropertiesDataTypes_CheckedChanged);
            // 
            // ckPropertiesComments
            // 
            this.ckPropertiesComments.AutoSize = true;
            this.ckPropertiesComments.Location = new System.Drawing.Point(8, 389);
            this.ckPropertiesComments.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckPropertiesComments.Name = "ckPropertiesComments";
            this.ckPropertiesComments.Size = new System.Drawing.Size(133, 29);
            this.ckPropertiesComments.TabIndex = 6;
            this.ckPropertiesComments.Text = "Comments";
            this.ckPropertiesComments.UseVisualStyleBackColor = true;
            this.ckPropertiesComments.CheckedChanged += new System.EventHandler(this.ckPropertiesComments_CheckedChanged);
            // 
            // ckPropertiesGUID
            // 
            this.ckPropertiesGUID.AutoSize = true;
            this.ckPropertiesGUID.Location = new System.Drawing.Point(10, 195);
            this.ckPropertiesGUID.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckPropertiesGUID.Name = "ckPropertiesGUID";
            this.ckPropertiesGUID.Size = new System.Drawing.Size(86, 29);
            this.ckPropertiesGUID.TabIndex = 5;
            this.ckPropertiesGUID.Text = "GUID";
            this.ckPropertiesGUID.UseVisualStyleBackColor = true;
            this.ckPropertiesGUID.CheckedChanged += new System.EventHandler(this.ckPropertiesGUID_CheckedChanged);
            // 
            // ckPropertiesDescriptions
            // 
            this.ckPropertiesDescriptions.AutoSize = true;
            this.ckPropertiesDescriptions.Location = new System.Drawing.Point(8, 350);
            this.ckPropertiesDescriptions.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckPropertiesDescriptions.Name = "ckPropertiesDescriptions";
            this.ckPropertiesDescriptions.Size = new System.Drawing.Size(145, 29);
            this.ckPropertiesDescriptions.TabIndex = 4;
            this.ckPropertiesDescriptions.Text = "Descriptions";
            this.ckPropertiesDescriptions.UseVisualStyleBackColor = true;
            this.ckPropertiesDescriptions.CheckedChanged += new System.EventHandler(this.ckPropertiesDescriptions_CheckedChanged);
            // 
            // ckPropertiesCodes
            // 
            this.ckPropertiesCodes.AutoSize = true;
            this.ckPropertiesCodes.Location = new System.Drawing.Point(10, 155);
            this.ckPropertiesCodes.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckPropertiesCodes.Name = "ckPropertiesCodes";
            this.ckPropertiesCodes.Size = new System.Drawing.Size(96, 29);
            this.ckPropertiesCodes.TabIndex = 3;
            this.ckPropertiesCodes.Text = "Codes";
            this.ckPropertiesCodes.UseVisualStyleBackColor = true;
            this.ckPropertiesCodes.CheckedChanged += new System.EventHandler(this.ckPropertiesCodes_CheckedChanged);
            // 
            // ckPropertiesScript
            // 
            this.ckPropertiesScript.AutoSize = true;
            this.ckPropertiesScript.Location = new System.Drawing.Point(10, 116);
            this.ckPropertiesScript.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckPropertiesScript.Name = "ckPropertiesScript";
            this.ckPropertiesScript.Size = new System.Drawing.Size(98, 29);
            this.ckPropertiesScript.TabIndex = 2;
            this.ckPropertiesScript.Text = "Scripts";
            this.ckPropertiesScript.UseVisualStyleBackColor = true;
            this.ckPropertiesScript.CheckedChanged += new System.EventHandler(this.ckPropertiesScript_CheckedChanged);
            // 
            // ckPropertiesSql
            // 
            this.ckPropertiesSql.AutoSize = true;
            this.ckPropertiesSql.Location = new System.Drawing.Point(10, 77);
            this.ckPropertiesSql.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckPropertiesSql.Name = "ckPropertiesSql";
            this.ckPropertiesSql.Size = new System.Drawing.Size(79, 29);
            this.ckPropertiesSql.TabIndex = 1;
            this.ckPropertiesSql.Text = "SQL";
            this.ckPropertiesSql.UseVisualStyleBackColor = true;
            this.ckPropertiesSql.CheckedChanged += new System.EventHandler(this.ckPropertiesSql_CheckedChanged);
            // 
            // ckPropertiesAll
            // 
            this.ckPropertiesAll.AutoSize = true;
            this.ckPropertiesAll.Checked = true;
            this.ckPropertiesAll.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckPropertiesAll.Location = new System.Drawing.Point(10, 38);
            this.ckPropertiesAll.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckPropertiesAll.Name = "ckPropertiesAll";
            this.ckPropertiesAll.Size = new System.Drawing.Size(60, 29);
            this.ckPropertiesAll.TabIndex = 0;
            this.ckPropertiesAll.Text = "All";
            this.ckPropertiesAll.UseVisualStyleBackColor = true;
            this.ckPropertiesAll.CheckedChanged += new System.EventHandler(this.ckPropertiesAll_CheckedChanged);
            // 
            // gpLookIn
            // 
            this.gpLookIn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpLookIn.BackColor = System.Drawing.Color.PaleTurquoise;
            this.gpLookIn.Controls.Add(this.ckGroupSqlTables);
            this.gpLookIn.Controls.Add(this.ckGroupSqlViews);
            this.gpLookIn.Controls.Add(this.ckGroupJoins);
            this.gpLookIn.Controls.Add(this.ckGroupSolutions);
            this.gpLookIn.Controls.Add(this.ckGroupAll);
            this.gpLookIn.Controls.Add(this.ckGroupDictionary);
            this.gpLookIn.Controls.Add(this.ckGroupProcesses);
            this.gpLookIn.Controls.Add(this.ckGroupLookups);
            this.gpLookIn.Controls.Add(this.ckGroupFields);
            this.gpLookIn.Controls.Add(this.ckGroupTablesAndViews);
            this.gpLookIn.Location = new System.Drawing.Point(339, 186);
            this.gpLookIn.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.gpLookIn.Name = "gpLookIn";
            this.gpLookIn.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.gpLookIn.Size = new System.Drawing.Size(220, 542);
            this.gpLookIn.TabIndex = 6;
            this.gpLookIn.TabStop = false;
            this.gpLookIn.Text = "Look In Objects";
            // 
            // ckGroupSqlTables
            // 
            this.ckGroupSqlTables.AutoSize = true;
            this.ckGroupSqlTables.Location = new System.Drawing.Point(10, 109);
            this.ckGroupSqlTables.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckGroupSqlTables.Name = "ckGroupSqlTables";
            this.ckGroupSqlTables.Size = new System.Drawing.Size(98, 29);
            this.ckGroupSqlTables.TabIndex = 9;
            this.ckGroupSqlTables.Text = "Tables";
            this.ckGroupSqlTables.UseVisualStyleBackColor = true;
            this.ckGroupSqlTables.CheckedChanged += new System.EventHandler(this.ckGroupSqlTables_CheckedChanged);
            // 
            // ckGroupSqlViews
            // 
            this.ckGroupSqlViews.AutoSize = true;
            this.ckGroupSqlViews.Location = new System.Drawing.Point(10, 147);
            this.ckGroupSqlViews.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckGroupSqlViews.Name = "ckGroupSqlViews";
            this.ckGroupSqlViews.Size = new System.Drawing.Size(91, 29);
            this.ckGroupSqlViews.TabIndex = 8;
            this.ckGroupSqlViews.Text = "Views";
            this.ckGroupSqlViews.UseVisualStyleBackColor = true;
            this.ckGroupSqlViews.CheckedChanged += new System.EventHandler(this.ckGroupSqlViews_CheckedChanged);
            // 
            // ckGroupJoins
            // 
            this.ckGroupJoins.AutoSize = true;
            this.ckGroupJoins.Location = new System.Drawing.Point(10, 223);
            this.ckGroupJoins.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckGroupJoins.Name = "ckGroupJoins";
            this.ckGroupJoins.Size = new System.Drawing.Size(85, 29);
            this.ckGroupJoins.TabIndex = 7;
            this.ckGroupJoins.Text = "Joins";
            this.ckGroupJoins.UseVisualStyleBackColor = true;
            this.ckGroupJoins.CheckedChanged += new System.EventHandler(this.ckGroupJoins_CheckedChanged);
            // 
            // ckGroupSolutions
            // 
            this.ckGroupSolutions.AutoSize = true;
            this.ckGroupSolutions.Location = new System.Drawing.Point(10, 336);
            this.ckGroupSolutions.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckGroupSolutions.Name = "ckGroupSolutions";
            this.ckGroupSolutions.Size = new System.Drawing.Size(119, 29);
            this.ckGroupSolutions.TabIndex = 6;
            this.ckGroupSolutions.Text = "Solutions";
            this.ckGroupSolutions.UseVisualStyleBackColor = true;
            this.ckGroupSolutions.CheckedChanged += new System.EventHandler(this.ckGroupSolutions_CheckedChanged);
            // 
            // ckGroupAll
            // 
            this.ckGroupAll.AutoSize = true;
            this.ckGroupAll.Checked = true;
            this.ckGroupAll.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckGroupAll.Location = new System.Drawing.Point(10, 32);
            this.ckGroupAll.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckGroupAll.Name = "ckGroupAll";
            this.ckGroupAll.Size = new System.Drawing.Size(60, 29);
            this.ckGroupAll.TabIndex = 5;
            this.ckGroupAll.Text = "All";
            this.ckGroupAll.UseVisualStyleBackColor = true;
            this.ckGroupAll.CheckedChanged += new System.EventHandler(this.ckGroupAll_CheckedChanged);
            // 
            // ckGroupDictionary
            // 
            this.ckGroupDictionary.AutoSize = true;
            this.ckGroupDictionary.Location = new System.Drawing.Point(10, 374);
            this.ckGroupDictionary.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckGroupDictionary.Name = "ckGroupDictionary";
            this.ckGroupDictionary.Size = new System.Drawing.Size(124, 29);
            this.ckGroupDictionary.TabIndex = 4;
            this.ckGroupDictionary.Text = "Dictionary";
            this.ckGroupDictionary.UseVisualStyleBackColor = true;
            this.ckGroupDictionary.CheckedChanged += new System.EventHandler(this.ckGroupDictionary_CheckedChanged);
            // 
            // ckGroupProcesses
            // 
            this.ckGroupProcesses.AutoSize = true;
            this.ckGroupProcesses.Location = new System.Drawing.Point(10, 298);
            this.ckGroupProcesses.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckGroupProcesses.Name = "ckGroupProcesses";
            this.ckGroupProcesses.Size = new System.Drawing.Size(130, 29);
            this.ckGroupProcesses.TabIndex = 3;
            this.ckGroupProcesses.Text = "Processes";
            this.ckGroupProcesses.UseVisualStyleBackColor = true;
            this.ckGroupProcesses.CheckedChanged += new System.EventHandler(this.ckGroupProcesses_CheckedChanged);
            // 
            // ckGroupLookups
            // 
            this.ckGroupLookups.AutoSize = true;
            this.ckGroupLookups.Location = new System.Drawing.Point(10, 260);
            this.ckGroupLookups.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckGroupLookups.Name = "ckGroupLookups";
            this.ckGroupLookups.Size = new System.Drawing.Size(113, 29);
            this.ckGroupLookups.TabIndex = 2;
            this.ckGroupLookups.Text = "Lookups";
            this.ckGroupLookups.UseVisualStyleBackColor = true;
            this.ckGroupLookups.CheckedChanged += new System.EventHandler(this.ckGroupLookups_CheckedChanged);
            // 
            // ckGroupFields
            // 
            this.ckGroupFields.AutoSize = true;
            this.ckGroupFields.Location = new System.Drawing.Point(10, 185);
            this.ckGroupFields.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckGroupFields.Name = "ckGroupFields";
            this.ckGroupFields.Size = new System.Drawing.Size(90, 29);
            this.ckGroupFields.TabIndex = 1;
            this.ckGroupFields.Text = "Fields";
            this.ckGroupFields.UseVisualStyleBackColor = true;
            this.ckGroupFields.CheckedChanged += new System.EventHandler(this.ckGroupFields_CheckedChanged);
            // 
            // ckGroupTablesAndViews
            // 
            this.ckGroupTablesAndViews.AutoSize = true;
            this.ckGroupTablesAndViews.Location = new System.Drawing.Point(10, 71);
            this.ckGroupTablesAndViews.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckGroupTablesAndViews.Name = "ckGroupTablesAndViews";
            this.ckGroupTablesAndViews.Size = new System.Drawing.Size(174, 29);
            this.ckGroupTablesAndViews.TabIndex = 0;
            this.ckGroupTablesAndViews.Text = "Tables && Views";
            this.ckGroupTablesAndViews.UseVisualStyleBackColor = true;
            this.ckGroupTablesAndViews.CheckedChanged += new System.EventHandler(this.ckGroupTables_CheckedChanged);
            // 
            // ckReplaceWith
            // 
            this.ckReplaceWith.AutoSize = true;
            this.ckReplaceWith.Location = new System.Drawing.Point(27, 94);
            this.ckReplaceWith.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.ckReplaceWith.Name = "ckReplaceWith";
            this.ckReplaceWith.Size = new System.Drawing.Size(154, 29);
            this.ckReplaceWith.TabIndex = 4;
            this.ckReplaceWith.Text = "Replace with:";
            this.ckReplaceWith.UseVisualStyleBackColor = true;
            this.ckReplaceWith.CheckedChanged += new System.EventHandler(this.ckReplaceWith_CheckedChanged);
            // 
            // lbFindWhat
            // 
            this.lbFindWhat.AutoSize = true;
            this.lbFindWhat.Location = new System.Drawing.Point(20, 17);
            this.lbFindWhat.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbFindWhat.Name = "lbFindWhat";
            this.lbFindWhat.Size = new System.Drawing.Size(102, 25);
            this.lbFindWhat.TabIndex = 0;
            this.lbFindWhat.Text = "Find what:";
            // 
            // btClose
            // 
            this.btClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btClose.Location = new System.Drawing.Point(1061, 1094);
            this.btClose.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size(164, 45);
            this.btClose.TabIndex = 7;
            this.btClose.Text = "&Close";
            this.btClose.UseVisualStyleBackColor = true;
            this.btClose.Click += new System.EventHandler(this.btClose_Click);
            // 
            // gridPreview
            // 
            this.gridPreview.AllowUserToAddRows = false;
            this.gridPreview.AllowUserToDeleteRows = false;
            this.gridPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridPreview.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridPreview.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.itemIconKey,
            this.itemDescription,
            this.parentDescription,
            this.contents});
            this.gridPreview.Location = new System.Drawing.Point(4, 768);
            this.gridPreview.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.gridPreview.Name = "gridPreview";
            this.gridPreview.ReadOnly = true;
            this.gridPreview.Size = new System.Drawing.Size(1236, 313);
            this.gridPreview.TabIndex = 10;
            this.gridPreview.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.gridPreview_ColumnHeaderMouseClick);
            this.gridPreview.UserDeletedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.gridPreview_UserDeletedRow);
            this.gridPreview.MouseClick += new System.Windows.Forms.MouseEventHandler(this.gridPreview_MouseClick);
            this.gridPreview.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.gridPreview_MouseDoubleClick);
            // 
            // itemIconKey
            // 
            this.itemIconKey.HeaderText = " ";
            this.itemIconKey.Name = "itemIconKey";
            this.itemIconKey.ReadOnly = true;
            this.itemIconKey.Width = 20;
            // 
            // itemDescription
            // 
            this.itemDescription.HeaderText = "Description";
            this.itemDescription.Name = "itemDescription";
            this.itemDescription.ReadOnly = true;
            this.itemDescription.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.itemDescription.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.itemDescription.Width = 150;
            // 
            // parentDescription
            // 
            this.parentDescription.HeaderText = "Parent";
            this.parentDescription.Name = "parentDescription";
            this.parentDescription.ReadOnly = true;
            this.parentDescription.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.parentDescription.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.parentDescription.Width = 150;
            // 
            // contents
            // 
            this.contents.HeaderText = "Contents";
            this.contents.Name = "contents";
            this.contents.ReadOnly = true;
            this.contents.Width = 400;
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // btHelp
            // 
            this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btHelp.Location = new System.Drawing.Point(4, 1094);
            this.btHelp.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(157, 45);
            this.btHelp.TabIndex = 20;
            this.btHelp.Text = "&Help";
            this.btHelp.UseVisualStyleBackColor = true;
            this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
            // 
            // btCopy
            // 
            this.btCopy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btCopy.Location = new System.Drawing.Point(193, 1094);
            this.btCopy.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.btCopy.Name = "btCopy";
            this.btCopy.Size = new System.Drawing.Size(157, 45);
            this.btCopy.TabIndex = 21;
            this.btCopy.Text = "&Copy";
            this.btCopy.UseVisualStyleBackColor = true;
            this.btCopy.Click += new System.EventHandler(this.btCopy_Click);
            // 
            // txCompareA
            // 
            this.txCompareA.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.txCompareA.Location = new System.Drawing.Point(10, 57);
            this.txCompareA.Multiline = true;
            this.txCompareA.Name = "txCompareA";
            this.txCompareA.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txCompareA.Size = new System.Drawing.Size(768, 123);
            this.txCompareA.TabIndex = 15;
            // 
            // gpCompareAB
            // 
            this.gpCompareAB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpCompareAB.Controls.Add(this.lbCompareB);
            this.gpCompareAB.Controls.Add(this.lbCompareA);
            this.gpCompareAB.Controls.Add(this.txCompareB);
            this.gpCompareAB.Controls.Add(this.txCompareA);
            this.gpCompareAB.Location = new System.Drawing.Point(4, 859);
            this.gpCompareAB.Name = "gpCompareAB";
            this.gpCompareAB.Size = new System.Drawing.Size(1236, 188);
            this.gpCompareAB.TabIndex = 16;
            this.gpCompareAB.TabStop = false;
            this.gpCompareAB.Text = "Compare A and B Details";
            this.gpCompareAB.Visible = false;
            // 
            // lbCompareB
            // 
            this.lbCompareB.AutoSize = true;
            this.lbCompareB.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbCompareB.Location = new System.Drawing.Point(780, 25);
            this.lbCompareB.Name = "lbCompareB";
            this.lbCompareB.Size = new System.Drawing.Size(34, 24);
            this.lbCompareB.TabIndex = 18;
            this.lbCompareB.Text = "  ..";
            // 
            // lbCompareA
            // 
            this.lbCompareA.AutoSize = true;
            this.lbCompareA.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbCompareA.Location = new System.Drawing.Point(22, 31);
            this.lbCompareA.Name = "lbCompareA";
            this.lbCompareA.Size = new System.Drawing.Size(40, 24);
            this.lbCompareA.TabIndex = 17;
            this.lbCompareA.Text = "  ...";
            // 
            // txCompareB
            // 
            this.txCompareB.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txCompareB.Location = new System.Drawing.Point(785, 57);
            this.txCompareB.Multiline = true;
            this.txCompareB.Name = "txCompareB";
            this.txCompareB.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txCompareB.Size = new System.Drawing.Size(444, 123);
            this.txCompareB.TabIndex = 16;
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 25000;
            this.toolTip1.InitialDelay = 300;
            this.toolTip1.IsBalloon = true;
            this.toolTip1.ReshowDelay = 100;
            // 
            // ckOptionsIsBlank
            // 
            this.ckOptionsIsBlank.AutoSize = true;
            this.ckOptionsIsBlank.Location = new System.Drawing.Point(14, 428);
            this.ckOptionsIsBlank.Margin = new System.Windows.Forms.Padding(4);
            this.ckOptionsIsBlank.Name = "ckOptionsIsBlank";
            this.ckOptionsIsBlank.Size = new System.Drawing.Size(107, 29);
            this.ckOptionsIsBlank.TabIndex = 20;
            this.ckOptionsIsBlank.Text = "Is Blank";
            this.ckOptionsIsBlank.UseVisualStyleBackColor = true;
            // 
            // ckOptionsReplaceWhole
            // 
            this.ckOptionsReplaceWhole.AutoSize = true;
            this.ckOptionsReplaceWhole.Location = new System.Drawing.Point(453, 93);
            this.ckOptionsReplaceWhole.Margin = new System.Windows.Forms.Padding(4);
            this.ckOptionsReplaceWhole.Name = "ckOptionsReplaceWhole";
            this.ckOptionsReplaceWhole.Size = new System.Drawing.Size(294, 29);
            this.ckOptionsReplaceWhole.TabIndex = 15;
            this.ckOptionsReplaceWhole.Text = "Set Whole Object as Replace";
            this.ckOptionsReplaceWhole.UseVisualStyleBackColor = true;
            // 
            // StudioSearch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(168F, 168F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1249, 1140);
            this.Controls.Add(this.btCopy);
            this.Controls.Add(this.btHelp);
            this.Controls.Add(this.btClose);
            this.Controls.Add(this.gpCompareAB);
            this.Controls.Add(this.gridPreview);
            this.Controls.Add(this.gpFind);
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "StudioSearch";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Studio Search";
            this.Load += new System.EventHandler(this.StudioSearch_Load);
            this.Shown += new System.EventHandler(this.StudioSearch_Shown);
            this.Resize += new System.EventHandler(this.StudioSearch_Resize);
            this.gpFind.ResumeLayout(false);
            this.gpFind.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.gpFindOptions.ResumeLayout(false);
            this.gpFindOptions.PerformLayout();
            this.gpTargetProperties.ResumeLayout(false);
            this.gpTargetProperties.PerformLayout();
            this.gpLookIn.ResumeLayout(false);
            this.gpLookIn.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridPreview)).EndInit();
            this.gpCompareAB.ResumeLayout(false);
            this.gpCompareAB.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
