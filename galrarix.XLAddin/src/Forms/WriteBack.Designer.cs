namespace galrarix.XLAddin.Forms
{
    partial class WriteBack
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WriteBack));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.workbookToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fileToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.fileXMLToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.workbookToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.fileToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.fileXMLToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.macroButtonsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.createWritebackToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.writebackValidateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.activeDataEntryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.editWritebackToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.writebackCellToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.allToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lbProduct = new System.Windows.Forms.Label();
            this.txtProduct = new System.Windows.Forms.TextBox();
            this.txtSuperField = new System.Windows.Forms.TextBox();
            this.lbSuperField = new System.Windows.Forms.Label();
            this.txtTable = new System.Windows.Forms.TextBox();
            this.lbTable = new System.Windows.Forms.Label();
            this.btnProduct = new System.Windows.Forms.Button();
            this.btnSuperField = new System.Windows.Forms.Button();
            this.btnTable = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.txtWriteBackName = new System.Windows.Forms.TextBox();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.pgFields = new System.Windows.Forms.PropertyGrid();
            this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.lookupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.driverToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.useSelectRangeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.mapSelectedTableColumnToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.autobindAllTableColumnsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.pgOptions = new System.Windows.Forms.PropertyGrid();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.pgProcessingOptions = new System.Windows.Forms.PropertyGrid();
            this.txtSuperFieldResolved = new System.Windows.Forms.TextBox();
            this.btnValidatePost = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnValidate = new System.Windows.Forms.Button();
            this.txtServiceCode = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btnValidatePreview = new System.Windows.Forms.Button();
            this.btnWritebackName = new System.Windows.Forms.Button();
            this.txtServiceCodeResolved = new System.Windows.Forms.TextBox();
            this.cmbCompanyNamedRangeLookup = new System.Windows.Forms.ComboBox();
            this.pnlFindSort = new System.Windows.Forms.Panel();
            this.btnToggleMandatory = new System.Windows.Forms.Button();
            this.btnDriver = new System.Windows.Forms.Button();
            this.btnLookup = new System.Windows.Forms.Button();
            this.btnHideUnmapped = new System.Windows.Forms.Button();
            this.btnOrdinal = new System.Windows.Forms.Button();
            this.btnSortCat = new System.Windows.Forms.Button();
            this.btnAlphaSortAsc = new System.Windows.Forms.Button();
            this.btnFilter = new System.Windows.Forms.Button();
            this.txtFilter = new System.Windows.Forms.TextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.fileSystemWatcherMain1 = new galrarix.Server.TaskPolling.FileSystemWatcherMain();
            this.menuStrip1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.contextMenu.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.pnlFindSort.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fileSystemWatcherMain1)).BeginInit();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.macroButtonsToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Padding = new System.Windows.Forms.Padding(9, 3, 0, 3);
            this.menuStrip1.Size = new System.Drawing.Size(758, 35);
            this.menuStrip1.TabIndex = 2;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.deleteToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(54, 29);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.AccessibleDescription = "ItemOpen";
            this.openToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.workbookToolStripMenuItem,
            this.fileToolStripMenuItem1,
            this.fileXMLToolStripMenuItem1});
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Size = new System.Drawing.Size(164, 34);
            this.openToolStripMenuItem.Text = "Open";
            // 
            // workbookToolStripMenuItem
            // 
            this.workbookToolStripMenuItem.AccessibleDescription = "ExcelWorkbook2";
            this.workbookToolStripMenuItem.Name = "workbookToolStripMenuItem";
            this.workbookToolStripMenuItem.Size = new System.Drawing.Size(198, 34);
            this.workbookToolStripMenuItem.Text = "Workbook";
            this.workbookToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // fileToolStripMenuItem1
            // 
            this.fileToolStripMenuItem1.AccessibleDescription = "File";
            this.fileToolStripMenuItem1.Name = "fileToolStripMenuItem1";
            this.fileToolStripMenuItem1.Size = new System.Drawing.Size(198, 34);
            this.fileToolStripMenuItem1.Text = "File";
            this.fileToolStripMenuItem1.Click += new System.EventHandler(this.fileToolStripMenuItem1_Click);
            // 
            // fileXMLToolStripMenuItem1
            // 
            this.fileXMLToolStripMenuItem1.Name = "fileXMLToolStripMenuItem1";
            this.fileXMLToolStripMenuItem1.Size = new System.Drawing.Size(198, 34);
            this.fileXMLToolStripMenuItem1.Text = "File XML";
            this.fileXMLToolStripMenuItem1.Click += new System.EventHandler(this.fileXMLToolStripMenuItem1_Click);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.AccessibleDescription = "Save";
            this.saveToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.workbookToolStripMenuItem1,
            this.fileToolStripMenuItem2,
            this.fileXMLToolStripMenuItem});
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(164, 34);
            this.saveToolStripMenuItem.Text = "Save";
            // 
            // workbookToolStripMenuItem1
            // 
            this.workbookToolStripMenuItem1.AccessibleDescription = "ExcelWorkbook2";
            this.workbookToolStripMenuItem1.Name = "workbookToolStripMenuItem1";
            this.workbookToolStripMenuItem1.Size = new System.Drawing.Size(198, 34);
            this.workbookToolStripMenuItem1.Text = "Workbook";
            this.workbookToolStripMenuItem1.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // fileToolStripMenuItem2
            // 
            this.fileToolStripMenuItem2.AccessibleDescription = "File";
            this.fileToolStripMenuItem2.Name = "fileToolStripMenuItem2";
            this.fileToolStripMenuItem2.Size = new System.Drawing.Size(198, 34);
            this.fileToolStripMenuItem2.Text = "File";
            this.fileToolStripMenuItem2.Click += new System.EventHandler(this.fileToolStripMenuItem2_Click);
            // 
            // fileXMLToolStripMenuItem
            // 
            this.fileXMLToolStripMenuItem.Name = "fileXMLToolStripMenuItem";
            this.fileXMLToolStripMenuItem.Size = new System.Drawing.Size(198, 34);
            this.fileXMLToolStripMenuItem.Text = "File XML";
            this.fileXMLToolStripMenuItem.Click += new System.EventHandler(this.fileXMLToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.AccessibleDescription = "Delete";
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(164, 34);
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // macroButtonsToolStripMenuItem
            // 
            this.macroButtonsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.createWritebackToolStripMenuItem,
            this.writebackValidateToolStripMenuItem,
            this.activeDataEntryToolStripMenuItem,
            this.toolStripMenuItem2,
            this.editWritebackToolStripMenuItem,
            this.writebackCellToolStripMenuItem,
            this.allToolStripMenuItem});
            this.macroButtonsToolStripMenuItem.Name = "macroButtonsToolStripMenuItem";
            this.macroButtonsToolStripMenuItem.Size = new System.Drawing.Size(89, 29);
            this.macroButtonsToolStripMenuItem.Text = "Buttons";
            // 
            // createWritebackToolStripMenuItem
            // 
            this.createWritebackToolStripMenuItem.Name = "createWritebackToolStripMenuItem";
            this.createWritebackToolStripMenuItem.Size = new System.Drawing.Size(284, 34);
            this.createWritebackToolStripMenuItem.Text = "Execute Writeback";
            this.createWritebackToolStripMenuItem.Click += new System.EventHandler(this.createWritebackToolStripMenuItem_Click);
            // 
            // writebackValidateToolStripMenuItem
            // 
            this.writebackValidateToolStripMenuItem.Name = "writebackValidateToolStripMenuItem";
            this.writebackValidateToolStripMenuItem.Size = new System.Drawing.Size(284, 34);
            this.writebackValidateToolStripMenuItem.Text = "Writeback Validate";
            this.writebackValidateToolStripMenuItem.Click += new System.EventHandler(this.writebackValidateToolStripMenuItem_Click);
            // 
            // activeDataEntryToolStripMenuItem
            // 
            this.activeDataEntryToolStripMenuItem.Name = "activeDataEntryToolStripMenuItem";
            this.activeDataEntryToolStripMenuItem.Size = new System.Drawing.Size(284, 34);
            this.activeDataEntryToolStripMenuItem.Text = "Active Data Entry";
            this.activeDataEntryToolStripMenuItem.Click += new System.EventHandler(this.activeDataEntryToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(284, 34);
            this.toolStripMenuItem2.Text = "Active Data Entry Edit";
            this.toolStripMenuItem2.Click += new System.EventHandler(this.toolStripMenuItem2_Click);
            // 
            // editWritebackToolStripMenuItem
            // 
            this.editWritebackToolStripMenuItem.Name = "editWritebackToolStripMenuItem";
            this.editWritebackToolStripMenuItem.Size = new System.Drawing.Size(284, 34);
            this.editWritebackToolStripMenuItem.Text = "Edit Writeback";
            this.editWritebackToolStripMenuItem.Click += new System.EventHandler(this.editWritebackToolStripMenuItem_Click);
            // 
            // writebackCellToolStripMenuItem
            // 
            this.writebackCellToolStripMenuItem.Name = "writebackCellToolStripMenuItem";
            this.writebackCellToolStripMenuItem.Size = new System.Drawing.Size(284, 34);
            this.writebackCellToolStripMenuItem.Text = "Writeback Helper";
            this.writebackCellToolStripMenuItem.Click += new System.EventHandler(this.writebackCellToolStripMenuItem_Click);
            // 
            // allToolStripMenuItem
            // 
            this.allToolStripMenuItem.Name = "allToolStripMenuItem";
            this.allToolStripMenuItem.Size = new System.Drawing.Size(284, 34);
            this.allToolStripMenuItem.Text = "All";
            this.allToolStripMenuItem.Click += new System.EventHandler(this.allToolStripMenuItem_Click);
            // 
            // lbProduct
            // 
            this.lbProduct.AccessibleDescription = "DataModelProduct";
            this.lbProduct.AutoSize = true;
            this.lbProduct.Location = new System.Drawing.Point(18, 43);
            this.lbProduct.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbProduct.Name = "lbProduct";
            this.lbProduct.Size = new System.Drawing.Size(44, 13);
            this.lbProduct.TabIndex = 3;
            this.lbProduct.Text = "Product";
            // 
            // txtProduct
            // 
            this.txtProduct.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtProduct.Location = new System.Drawing.Point(20, 69);
            this.txtProduct.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtProduct.Name = "txtProduct";
            this.txtProduct.ReadOnly = true;
            this.txtProduct.Size = new System.Drawing.Size(517, 20);
            this.txtProduct.TabIndex = 4;
            // 
            // txtSuperField
            // 
            this.txtSuperField.Enabled = false;
            this.txtSuperField.Location = new System.Drawing.Point(20, 129);
            this.txtSuperField.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtSuperField.Name = "txtSuperField";
            this.txtSuperField.Size = new System.Drawing.Size(198, 20);
            this.txtSuperField.TabIndex = 6;
            this.txtSuperField.TextChanged += new System.EventHandler(this.txtSuperField_TextChanged);
            // 
            // lbSuperField
            // 
            this.lbSuperField.AccessibleDescription = "Company";
            this.lbSuperField.AutoSize = true;
            this.lbSuperField.Location = new System.Drawing.Point(18, 105);
            this.lbSuperField.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbSuperField.Name = "lbSuperField";
            this.lbSuperField.Size = new System.Drawing.Size(51, 13);
            this.lbSuperField.TabIndex = 5;
            this.lbSuperField.Text = "Company";
            // 
            // txtTable
            // 
            this.txtTable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTable.Location = new System.Drawing.Point(20, 189);
            this.txtTable.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtTable.Name = "txtTable";
            this.txtTable.ReadOnly = true;
            this.txtTable.Size = new System.Drawing.Size(672, 20);
            this.txtTable.TabIndex = 8;
            // 
            // lbTable
            // 
            this.lbTable.AccessibleDescription = "DataModelTable";
            this.lbTable.AutoSize = true;
            this.lbTable.Location = new System.Drawing.Point(18, 165);
            this.lbTable.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbTable.Name = "lbTable";
            this.lbTable.Size = new System.Drawing.Size(34, 13);
            this.lbTable.TabIndex = 7;
            this.lbTable.Text = "Table";
            // 
            // btnProduct
            // 
            this.btnProduct.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnProduct.Location = new System.Drawing.Point(702, 69);
            this.btnProduct.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnProduct.Name = "btnProduct";
            this.btnProduct.Size = new System.Drawing.Size(38, 29);
            this.btnProduct.TabIndex = 9;
            this.btnProduct.Text = "...";
            this.btnProduct.UseVisualStyleBackColor = true;
            this.btnProduct.Click += new System.EventHandler(this.btnProduct_Click);
            // 
            // btnSuperField
            // 
            this.btnSuperField.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSuperField.Enabled = false;
            this.btnSuperField.Location = new System.Drawing.Point(702, 129);
            this.btnSuperField.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnSuperField.Name = "btnSuperField";
            this.btnSuperField.Size = new System.Drawing.Size(38, 29);
            this.btnSuperField.TabIndex = 10;
            this.btnSuperField.Text = "...";
            this.btnSuperField.UseVisualStyleBackColor = true;
            this.btnSuperField.Click += new System.EventHandler(this.btnSuperField_Click);
            // 
            // btnTable
            // 
            this.btnTable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTable.Enabled = false;
            this.btnTable.Location = new System.Drawing.Point(702, 189);
            this.btnTable.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnTable.Name = "btnTable";
            this.btnTable.Size = new System.Drawing.Size(38, 29);
            this.btnTable.TabIndex = 11;
            this.btnTable.Text = "...";
            this.btnTable.UseVisualStyleBackColor = true;
            this.btnTable.Click += new System.EventHandler(this.btnTable_Click);
            // 
            // btnClose
            // 
            this.btnClose.AccessibleDescription = "ButtonClose";
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(627, 775);
            this.btnClose.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(112, 38);
            this.btnClose.TabIndex = 12;
            this.btnClose.Text = "&Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // label1
            // 
            this.label1.AccessibleDescription = "WritebackName";
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(22, 231);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(87, 13);
            this.label1.TabIndex = 13;
            this.label1.Text = "Writeback Name";
            // 
            // txtWriteBackName
            // 
            this.txtWriteBackName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtWriteBackName.Location = new System.Drawing.Point(20, 257);
            this.txtWriteBackName.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtWriteBackName.Name = "txtWriteBackName";
            this.txtWriteBackName.Size = new System.Drawing.Size(672, 20);
            this.txtWriteBackName.TabIndex = 14;
            this.txtWriteBackName.TextChanged += new System.EventHandler(this.txtWriteBackName_TextChanged);
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Location = new System.Drawing.Point(18, 297);
            this.tabControl1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(722, 469);
            this.tabControl1.TabIndex = 15;
            // 
            // tabPage1
            // 
            this.tabPage1.AccessibleDescription = "DataModelFields2";
            this.tabPage1.Controls.Add(this.pgFields);
            this.tabPage1.Location = new System.Drawing.Point(4, 29);
            this.tabPage1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.tabPage1.Size = new System.Drawing.Size(714, 436);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Fields";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // pgFields
            // 
            this.pgFields.ContextMenuStrip = this.contextMenu;
            this.pgFields.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgFields.Location = new System.Drawing.Point(4, 5);
            this.pgFields.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.pgFields.Name = "pgFields";
            this.pgFields.PropertySort = System.Windows.Forms.PropertySort.NoSort;
            this.pgFields.Size = new System.Drawing.Size(706, 426);
            this.pgFields.TabIndex = 1;
            this.pgFields.ToolbarVisible = false;
            this.pgFields.PropertySortChanged += new System.EventHandler(this.pgFields_PropertySortChanged);
            // 
            // contextMenu
            // 
            this.contextMenu.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lookupToolStripMenuItem,
            this.driverToolStripMenuItem,
            this.useSelectRangeToolStripMenuItem,
            this.toolStripMenuItem1,
            this.mapSelectedTableColumnToolStripMenuItem,
            this.autobindAllTableColumnsToolStripMenuItem});
            this.contextMenu.Name = "contextMenu";
            this.contextMenu.Size = new System.Drawing.Size(386, 196);
            this.contextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenu_Opening);
            // 
            // lookupToolStripMenuItem
            // 
            this.lookupToolStripMenuItem.Name = "lookupToolStripMenuItem";
            this.lookupToolStripMenuItem.Size = new System.Drawing.Size(385, 32);
            this.lookupToolStripMenuItem.Text = "Lookup";
            this.lookupToolStripMenuItem.Click += new System.EventHandler(this.lookupToolStripMenuItem_Click);
            // 
            // driverToolStripMenuItem
            // 
            this.driverToolStripMenuItem.Name = "driverToolStripMenuItem";
            this.driverToolStripMenuItem.Size = new System.Drawing.Size(385, 32);
            this.driverToolStripMenuItem.Text = "Driver";
            this.driverToolStripMenuItem.Click += new System.EventHandler(this.driverToolStripMenuItem_Click);
            // 
            // useSelectRangeToolStripMenuItem
            // 
            this.useSelectRangeToolStripMenuItem.Name = "useSelectRangeToolStripMenuItem";
            this.useSelectRangeToolStripMenuItem.Size = new System.Drawing.Size(385, 32);
            this.useSelectRangeToolStripMenuItem.Text = "Use Selected Range Absolute Address";
            this.useSelectRangeToolStripMenuItem.Click += new System.EventHandler(this.useSelectRangeToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.AccessibleDescription = "ExcelUseSelectedRangeRelativeAddress";
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(385, 32);
            this.toolStripMenuItem1.Text = "Use Selected Range Relative Address";
            this.toolStripMenuItem1.Click += new System.EventHandler(this.useSelectedRangeRelative);
            // 
            // mapSelectedTableColumnToolStripMenuItem
            // 
            this.mapSelectedTableColumnToolStripMenuItem.Name = "mapSelectedTableColumnToolStripMenuItem";
            this.mapSelectedTableColumnToolStripMenuItem.Size = new System.Drawing.Size(385, 32);
            this.mapSelectedTableColumnToolStripMenuItem.Text = "Map Selected Table Column";
            this.mapSelectedTableColumnToolStripMenuItem.Click += new System.EventHandler(this.mapSelectedTableColumnToolStripMenuItem_Click);
            // 
            // autobindAllTableColumnsToolStripMenuItem
            // 
            this.autobindAllTableColumnsToolStripMenuItem.Name = "autobindAllTableColumnsToolStripMenuItem";
            this.autobindAllTableColumnsToolStripMenuItem.Size = new System.Drawing.Size(385, 32);
            this.autobindAllTableColumnsToolStripMenuItem.Text = "Autobind All Table Columns";
            this.autobindAllTableColumnsToolStripMenuItem.Click += new System.EventHandler(this.autobindAllTableColumnsToolStripMenuItem_Click);
            // 
            // tabPage2
            // 
            this.tabPage2.AccessibleDescription = "Options";
            this.tabPage2.Controls.Add(this.pgOptions);
            this.tabPage2.Location = new System.Drawing.Point(4, 29);
            this.tabPage2.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.tabPage2.Size = new System.Drawing.Size(714, 436);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Options";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // pgOptions
            // 
            this.pgOptions.ContextMenuStrip = this.contextMenu;
            this.pgOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgOptions.Location = new System.Drawing.Point(4, 5);
            this.pgOptions.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.pgOptions.Name = "pgOptions";
            this.pgOptions.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.pgOptions.Size = new System.Drawing.Size(706, 426);
            this.pgOptions.TabIndex = 2;
            this.pgOptions.ToolbarVisible = false;
            // 
            // tabPage3
            // 
            this.tabPage3.AccessibleDescription = "ProcessingOptions";
            this.tabPage3.Controls.Add(this.pgProcessingOptions);
            this.tabPage3.Location = new System.Drawing.Point(4, 29);
            this.tabPage3.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(714, 436);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Processing Options";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // pgProcessingOptions
            // 
            this.pgProcessingOptions.ContextMenuStrip = this.contextMenu;
            this.pgProcessingOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgProcessingOptions.Location = new System.Drawing.Point(0, 0);
            this.pgProcessingOptions.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.pgProcessingOptions.Name = "pgProcessingOptions";
            this.pgProcessingOptions.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.pgProcessingOptions.Size = new System.Drawing.Size(714, 436);
            this.pgProcessingOptions.TabIndex = 3;
            this.pgProcessingOptions.ToolbarVisible = false;
            // 
            // txtSuperFieldResolved
            // 
            this.txtSuperFieldResolved.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSuperFieldResolved.Enabled = false;
            this.txtSuperFieldResolved.Location = new System.Drawing.Point(256, 129);
            this.txtSuperFieldResolved.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtSuperFieldResolved.Name = "txtSuperFieldResolved";
            this.txtSuperFieldResolved.ReadOnly = true;
            this.txtSuperFieldResolved.Size = new System.Drawing.Size(434, 20);
            this.txtSuperFieldResolved.TabIndex = 16;
            this.txtSuperFieldResolved.TextChanged += new System.EventHandler(this.txtSuperFieldResolved_TextChanged);
            // 
            // btnValidatePost
            // 
            this.btnValidatePost.AccessibleDescription = "ProcessExecute";
            this.btnValidatePost.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnValidatePost.Location = new System.Drawing.Point(482, 775);
            this.btnValidatePost.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnValidatePost.Name = "btnValidatePost";
            this.btnValidatePost.Size = new System.Drawing.Size(136, 38);
            this.btnValidatePost.TabIndex = 17;
            this.btnValidatePost.Text = "&Execute";
            this.btnValidatePost.UseVisualStyleBackColor = true;
            this.btnValidatePost.Click += new System.EventHandler(this.btnValidatePost_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.AccessibleDescription = "ButtonHelp";
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnHelp.Location = new System.Drawing.Point(18, 775);
            this.btnHelp.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(118, 38);
            this.btnHelp.TabIndex = 18;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnValidate
            // 
            this.btnValidate.AccessibleDescription = "DataValidate";
            this.btnValidate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnValidate.Location = new System.Drawing.Point(336, 775);
            this.btnValidate.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnValidate.Name = "btnValidate";
            this.btnValidate.Size = new System.Drawing.Size(136, 38);
            this.btnValidate.TabIndex = 19;
            this.btnValidate.Text = "&Validate";
            this.btnValidate.UseVisualStyleBackColor = true;
            this.btnValidate.Click += new System.EventHandler(this.btnValidate_Click);
            // 
            // txtServiceCode
            // 
            this.txtServiceCode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtServiceCode.Location = new System.Drawing.Point(548, 69);
            this.txtServiceCode.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtServiceCode.Name = "txtServiceCode";
            this.txtServiceCode.Size = new System.Drawing.Size(73, 20);
            this.txtServiceCode.TabIndex = 20;
            this.txtServiceCode.TextChanged += new System.EventHandler(this.txtServiceCode_TextChanged);
            // 
            // label2
            // 
            this.label2.AccessibleDescription = "ServiceCode";
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(538, 43);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(71, 13);
            this.label2.TabIndex = 21;
            this.label2.Text = "Service Code";
            // 
            // btnValidatePreview
            // 
            this.btnValidatePreview.AccessibleDescription = "DataPreview";
            this.btnValidatePreview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnValidatePreview.Location = new System.Drawing.Point(190, 775);
            this.btnValidatePreview.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnValidatePreview.Name = "btnValidatePreview";
            this.btnValidatePreview.Size = new System.Drawing.Size(136, 38);
            this.btnValidatePreview.TabIndex = 22;
            this.btnValidatePreview.Text = "&Preview";
            this.btnValidatePreview.UseVisualStyleBackColor = true;
            this.btnValidatePreview.Click += new System.EventHandler(this.btnValidatePreview_Click);
            // 
            // btnWritebackName
            // 
            this.btnWritebackName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnWritebackName.Location = new System.Drawing.Point(702, 257);
            this.btnWritebackName.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnWritebackName.Name = "btnWritebackName";
            this.btnWritebackName.Size = new System.Drawing.Size(38, 29);
            this.btnWritebackName.TabIndex = 23;
            this.btnWritebackName.Text = "...";
            this.btnWritebackName.UseVisualStyleBackColor = true;
            this.btnWritebackName.Click += new System.EventHandler(this.btnWritebackName_Click);
            // 
            // txtServiceCodeResolved
            // 
            this.txtServiceCodeResolved.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtServiceCodeResolved.Enabled = false;
            this.txtServiceCodeResolved.Location = new System.Drawing.Point(632, 69);
            this.txtServiceCodeResolved.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtServiceCodeResolved.Name = "txtServiceCodeResolved";
            this.txtServiceCodeResolved.ReadOnly = true;
            this.txtServiceCodeResolved.Size = new System.Drawing.Size(60, 20);
            this.txtServiceCodeResolved.TabIndex = 24;
            // 
            // cmbCompanyNamedRangeLookup
            // 
            this.cmbCompanyNamedRangeLookup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCompanyNamedRangeLookup.Enabled = false;
            this.cmbCompanyNamedRangeLookup.FormattingEnabled = true;
            this.cmbCompanyNamedRangeLookup.Location = new System.Drawing.Point(20, 129);
            this.cmbCompanyNamedRangeLookup.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.cmbCompanyNamedRangeLookup.Name = "cmbCompanyNamedRangeLookup";
            this.cmbCompanyNamedRangeLookup.Size = new System.Drawing.Size(226, 28);
            this.cmbCompanyNamedRangeLookup.TabIndex = 25;
            this.cmbCompanyNamedRangeLookup.SelectedValueChanged += new System.EventHandler(this.cmbCompanyNamedRangeLookup_SelectedValueChanged);
            // 
            // pnlFindSort
            // 
            this.pnlFindSort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlFindSort.Controls.Add(this.btnToggleMandatory);
            this.pnlFindSort.Controls.Add(this.btnDriver);
            this.pnlFindSort.Controls.Add(this.btnLookup);
            this.pnlFindSort.Controls.Add(this.btnHideUnmapped);
            this.pnlFindSort.Controls.Add(this.btnOrdinal);
            this.pnlFindSort.Controls.Add(this.btnSortCat);
            this.pnlFindSort.Controls.Add(this.btnAlphaSortAsc);
            this.pnlFindSort.Controls.Add(this.btnFilter);
            this.pnlFindSort.Controls.Add(this.txtFilter);
            this.pnlFindSort.Location = new System.Drawing.Point(364, 294);
            this.pnlFindSort.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.pnlFindSort.Name = "pnlFindSort";
            this.pnlFindSort.Size = new System.Drawing.Size(369, 32);
            this.pnlFindSort.TabIndex = 26;
            // 
            // btnToggleMandatory
            // 
            this.btnToggleMandatory.AccessibleDescription = "|WritebackToggleMandatoryTooltip";
            this.btnToggleMandatory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnToggleMandatory.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnToggleMandatory.Location = new System.Drawing.Point(81, 0);
            this.btnToggleMandatory.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnToggleMandatory.Name = "btnToggleMandatory";
            this.btnToggleMandatory.Size = new System.Drawing.Size(30, 31);
            this.btnToggleMandatory.TabIndex = 12;
            this.btnToggleMandatory.Text = "☆";
            this.toolTip1.SetToolTip(this.btnToggleMandatory, "Toggle mandatory fields");
            this.btnToggleMandatory.UseVisualStyleBackColor = true;
            this.btnToggleMandatory.Click += new System.EventHandler(this.btnToggleMandatory_Click);
            // 
            // btnDriver
            // 
            this.btnDriver.AccessibleDescription = "|WritebackBtnDriverTooltip";
            this.btnDriver.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDriver.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnDriver.Location = new System.Drawing.Point(4, 0);
            this.btnDriver.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnDriver.Name = "btnDriver";
            this.btnDriver.Size = new System.Drawing.Size(30, 31);
            this.btnDriver.TabIndex = 11;
            this.btnDriver.Text = "★";
            this.toolTip1.SetToolTip(this.btnDriver, "Set selected field as driver");
            this.btnDriver.UseVisualStyleBackColor = true;
            this.btnDriver.Click += new System.EventHandler(this.btnDriver_Click);
            // 
            // btnLookup
            // 
            this.btnLookup.AccessibleDescription = "|WritebackBtnLookupTooltip";
            this.btnLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnLookup.Location = new System.Drawing.Point(36, 0);
            this.btnLookup.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnLookup.Name = "btnLookup";
            this.btnLookup.Size = new System.Drawing.Size(30, 31);
            this.btnLookup.TabIndex = 10;
            this.btnLookup.Text = "...";
            this.toolTip1.SetToolTip(this.btnLookup, "Show lookup for selected field");
            this.btnLookup.UseVisualStyleBackColor = true;
            this.btnLookup.Click += new System.EventHandler(this.btnLookup_Click);
            // 
            // btnHideUnmapped
            // 
            this.btnHideUnmapped.AccessibleDescription = "|WritebackToggleMappedTooltip";
            this.btnHideUnmapped.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHideUnmapped.Image = global::galrarix.XLAddin.Properties.Resources.Filter;
            this.btnHideUnmapped.Location = new System.Drawing.Point(112, 0);
            this.btnHideUnmapped.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnHideUnmapped.Name = "btnHideUnmapped";
            this.btnHideUnmapped.Size = new System.Drawing.Size(30, 31);
            this.btnHideUnmapped.TabIndex = 9;
            this.toolTip1.SetToolTip(this.btnHideUnmapped, "Toggle Mapped/Unmapped Fields");
            this.btnHideUnmapped.UseVisualStyleBackColor = true;
            this.btnHideUnmapped.Click += new System.EventHandler(this.btnHideUnmapped_Click);
            // 
            // btnOrdinal
            // 
            this.btnOrdinal.AccessibleDescription = "|WritebackSortDefaultTooltip";
            this.btnOrdinal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOrdinal.Image = global::galrarix.XLAddin.Properties.Resources.table;
            this.btnOrdinal.Location = new System.Drawing.Point(156, 0);
            this.btnOrdinal.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnOrdinal.Name = "btnOrdinal";
            this.btnOrdinal.Size = new System.Drawing.Size(30, 31);
            this.btnOrdinal.TabIndex = 8;
            this.toolTip1.SetToolTip(this.btnOrdinal, "Sort fields into datamodel order - default order");
            this.btnOrdinal.UseVisualStyleBackColor = true;
            this.btnOrdinal.Click += new System.EventHandler(this.btnOrdinal_Click);
            // 
            // btnSortCat
            // 
            this.btnSortCat.AccessibleDescription = "|WritebackSortCategoryTooltip";
            this.btnSortCat.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSortCat.Image = global::galrarix.XLAddin.Properties.Resources.text_code_colored;
            this.btnSortCat.Location = new System.Drawing.Point(188, 0);
            this.btnSortCat.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnSortCat.Name = "btnSortCat";
            this.btnSortCat.Size = new System.Drawing.Size(30, 31);
            this.btnSortCat.TabIndex = 7;
            this.toolTip1.SetToolTip(this.btnSortCat, "Sort fields into Categories");
            this.btnSortCat.UseVisualStyleBackColor = true;
            this.btnSortCat.Click += new System.EventHandler(this.btnSortCat_Click);
            // 
            // btnAlphaSortAsc
            // 
            this.btnAlphaSortAsc.AccessibleDescription = "|WritebackSortAlphaTooltip";
            this.btnAlphaSortAsc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAlphaSortAsc.Image = global::galrarix.XLAddin.Properties.Resources.sort_ascending;
            this.btnAlphaSortAsc.Location = new System.Drawing.Point(219, 0);
            this.btnAlphaSortAsc.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnAlphaSortAsc.Name = "btnAlphaSortAsc";
            this.btnAlphaSortAsc.Size = new System.Drawing.Size(30, 31);
            this.btnAlphaSortAsc.TabIndex = 6;
            this.toolTip1.SetToolTip(this.btnAlphaSortAsc, "Sort fields alphabetically");
            this.btnAlphaSortAsc.UseVisualStyleBackColor = true;
            this.btnAlphaSortAsc.Click += new System.EventHandler(this.btnAlphaSortAsc_Click);
            // 
            // btnFilter
            // 
            this.btnFilter.AccessibleDescription = "|WritebackSearchTooltip";
            this.btnFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFilter.Image = global::galrarix.XLAddin.Properties.Resources.find;
            this.btnFilter.Location = new System.Drawing.Point(339, 0);
            this.btnFilter.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnFilter.Name = "btnFilter";
            this.btnFilter.Size = new System.Drawing.Size(30, 31);
            this.btnFilter.TabIndex = 4;
            this.toolTip1.SetToolTip(this.btnFilter, "Search fields");
            this.btnFilter.UseVisualStyleBackColor = true;
            this.btnFilter.Click += new System.EventHandler(this.btnFilter_Click);
            // 
            // txtFilter
            // 
            this.txtFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFilter.Location = new System.Drawing.Point(252, 2);
            this.txtFilter.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtFilter.Name = "txtFilter";
            this.txtFilter.Size = new System.Drawing.Size(82, 20);
            this.txtFilter.TabIndex = 3;
            this.txtFilter.TextChanged += new System.EventHandler(this.txtFilter_TextChanged);
            // 
            // toolTip1
            // 
            this.toolTip1.IsBalloon = true;
            // 
            // fileSystemWatcherMain1
            // 
            this.fileSystemWatcherMain1.EnableRaisingEvents = true;
            this.fileSystemWatcherMain1.SynchronizingObject = this;
            // 
            // WriteBack
            // 
            this.AccessibleDescription = "Writeback";
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(758, 832);
            this.Controls.Add(this.pnlFindSort);
            this.Controls.Add(this.txtServiceCodeResolved);
            this.Controls.Add(this.btnWritebackName);
            this.Controls.Add(this.btnValidatePreview);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtServiceCode);
            this.Controls.Add(this.btnValidate);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.txtSuperFieldResolved);
            this.Controls.Add(this.btnValidatePost);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.txtWriteBackName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnTable);
            this.Controls.Add(this.btnSuperField);
            this.Controls.Add(this.btnProduct);
            this.Controls.Add(this.txtTable);
            this.Controls.Add(this.lbTable);
            this.Controls.Add(this.txtSuperField);
            this.Controls.Add(this.lbSuperField);
            this.Controls.Add(this.txtProduct);
            this.Controls.Add(this.lbProduct);
            this.Controls.Add(this.menuStrip1);
            this.Controls.Add(this.cmbCompanyNamedRangeLookup);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.MinimumSize = new System.Drawing.Size(770, 862);
            this.Name = "WriteBack";
            this.Text = "Writeback";
            this.Load += new System.EventHandler(this.WriteBack_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.contextMenu.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.pnlFindSort.ResumeLayout(false);
            this.pnlFindSort.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fileSystemWatcherMain1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.Label lbProduct;
        private System.Windows.Forms.TextBox txtProduct;
        private System.Windows.Forms.TextBox txtSuperField;
        private System.Windows.Forms.Label lbSuperField;
        private System.Windows.Forms.TextBox txtTable;
        private System.Windows.Forms.Label lbTable;
        private System.Windows.Forms.Button btnProduct;
        private System.Windows.Forms.Button btnSuperField;
        private System.Windows.Forms.Button btnTable;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtWriteBackName;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.PropertyGrid pgFields;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.PropertyGrid pgOptions;
        private System.Windows.Forms.TextBox txtSuperFieldResolved;
        private System.Windows.Forms.Button btnValidatePost;
        private System.Windows.Forms.ContextMenuStrip contextMenu;
        private System.Windows.Forms.ToolStripMenuItem lookupToolStripMenuItem;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Button btnValidate;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.PropertyGrid pgProcessingOptions;
        private System.Windows.Forms.ToolStripMenuItem useSelectRangeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.TextBox txtServiceCode;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnValidatePreview;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.Button btnWritebackName;
        private System.Windows.Forms.ToolStripMenuItem workbookToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem workbookToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem driverToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fileXMLToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem fileXMLToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem macroButtonsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem createWritebackToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem writebackValidateToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem activeDataEntryToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem allToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editWritebackToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.TextBox txtServiceCodeResolved;
        private System.Windows.Forms.ToolStripMenuItem writebackCellToolStripMenuItem;
        private System.Windows.Forms.ComboBox cmbCompanyNamedRangeLookup;
        private System.Windows.Forms.Panel pnlFindSort;
        private System.Windows.Forms.Button btnFilter;
        private System.Windows.Forms.TextBox txtFilter;
        private System.Windows.Forms.Button btnAlphaSortAsc;
        private System.Windows.Forms.Button btnOrdinal;
        private System.Windows.Forms.Button btnSortCat;
        private System.Windows.Forms.Button btnHideUnmapped;
        private System.Windows.Forms.Button btnLookup;
        private System.Windows.Forms.Button btnDriver;
        private System.Windows.Forms.ToolTip toolTip1;
        private galrarix.Server.TaskPolling.FileSystemWatcherMain fileSystemWatcherMain1;
        private System.Windows.Forms.Button btnToggleMandatory;
        private System.Windows.Forms.ToolStripMenuItem mapSelectedTableColumnToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem autobindAllTableColumnsToolStripMenuItem;
    }
}
