namespace galrarix.Windows.Studio
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Data.OleDb;
    using System.Data.SqlClient;
    using System.Data.Odbc;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Represents a dialog form for importing database table information.
    /// </summary>
    public partial class TableImport : Form
    {
        /// <summary>
        /// Initializes the components of the TableImport form.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TableImport));
            this.tvImportObjects = new System.Windows.Forms.TreeView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.btOK = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.gpFilter = new System.Windows.Forms.GroupBox();
            this.lbFilterClassName = new System.Windows.Forms.Label();
            this.btBrowseForFile = new System.Windows.Forms.Button();
            this.gpSwaggerMethods = new System.Windows.Forms.GroupBox();
            this.ckSwaggerMethodDelete = new System.Windows.Forms.CheckBox();
            this.ckSwaggerMethodPatch = new System.Windows.Forms.CheckBox();
            this.ckSwaggerMethodPut = new System.Windows.Forms.CheckBox();
            this.ckSwaggerMethodPost = new System.Windows.Forms.CheckBox();
            this.ckSwaggerMethodGet = new System.Windows.Forms.CheckBox();
            this.cbSource = new System.Windows.Forms.ComboBox();
            this.cbFilterClassName = new System.Windows.Forms.ComboBox();
            this.lbFilterRemoveClassName = new System.Windows.Forms.Label();
            this.txFilterRootClassName = new System.Windows.Forms.TextBox();
            this.txFilterShemaOwner = new System.Windows.Forms.TextBox();
            this.lbFilterTable = new System.Windows.Forms.Label();
            this.txFilterTables = new System.Windows.Forms.TextBox();
            this.lbFilterSchemaOwner = new System.Windows.Forms.Label();
            this.btGetTables = new System.Windows.Forms.Button();
            this.gpMofifiySchemaSql = new System.Windows.Forms.GroupBox();
            this.gpApi = new System.Windows.Forms.GroupBox();
            this.txApiFieldDataPaths = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.ckApiSystemObjectsCreate = new System.Windows.Forms.CheckBox();
            this.txFieldDepthMax = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.txFieldMax = new System.Windows.Forms.TextBox();
            this.txSuperFieldSet = new System.Windows.Forms.TextBox();
            this.lbSuperFieldSet = new System.Windows.Forms.Label();
            this.txFieldHideCondition = new System.Windows.Forms.TextBox();
            this.txTableHideCondition = new System.Windows.Forms.TextBox();
            this.txDefaultSqlSchemaName = new System.Windows.Forms.TextBox();
            this.txModulePrefix = new System.Windows.Forms.TextBox();
            this.lbDefaultSchema = new System.Windows.Forms.Label();
            this.ckCodePathBaseOnSqlColumnName = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txNewFieldsIntoFolder = new System.Windows.Forms.TextBox();
            this.ckMergeNewFieldsIntoFolder = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.ckExploreAllTables = new System.Windows.Forms.CheckBox();
            this.ckCreateDictionaryKeys = new System.Windows.Forms.CheckBox();
            this.ckMerge = new System.Windows.Forms.CheckBox();
            this.btGetJoinSQL = new System.Windows.Forms.Button();
            this.btGetKeysSchemaSQL = new System.Windows.Forms.Button();
            this.btGetFieldSchemaSQL = new System.Windows.Forms.Button();
            this.btGetTableSchemaSQL = new System.Windows.Forms.Button();
            this.lbStatus = new System.Windows.Forms.Label();
            this.btDeSelectAll = new System.Windows.Forms.Button();
            this.btSelectAll = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.btHelp = new System.Windows.Forms.Button();
            this.gpConfig = new System.Windows.Forms.GroupBox();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.gpFilter.SuspendLayout();
            this.gpSwaggerMethods.SuspendLayout();
            this.gpMofifiySchemaSql.SuspendLayout();
            this.gpApi.SuspendLayout();
            this.gpConfig.SuspendLayout();
            this.SuspendLayout();
            // 
            // tvImportObjects
            // 
            this.tvImportObjects.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tvImportObjects.CheckBoxes = true;
            this.tvImportObjects.ImageIndex = 0;
            this.tvImportObjects.ImageList = this.imageList1;
            this.tvImportObjects.Location = new System.Drawing.Point(12, 355);
            this.tvImportObjects.Name = "tvImportObjects";
            this.tvImportObjects.SelectedImageIndex = 0;
            this.tvImportObjects.Size = new System.Drawing.Size(1091, 331);
            this.tvImportObjects.TabIndex = 0;
            this.tvImportObjects.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.tvImportObjects_AfterCheck);
            this.tvImportObjects.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.tvImportObjects_AfterCollapse);
            this.tvImportObjects.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvImportObjects_BeforeExpand);
            this.tvImportObjects.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.tvImportObjects_AfterExpand);
            this.tvImportObjects.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvImportObjects_AfterSelect);
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // btOK
            // 
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btOK.Location = new System.Drawing.Point(859, 692);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(115, 36);
            this.btOK.TabIndex = 1;
            this.btOK.Text = "&OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // btCancel
            // 
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(997, 692);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(107, 36);
            this.btCancel.TabIndex = 2;
            this.btCancel.Text = "&Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // gpFilter
            // 
            this.gpFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpFilter.Controls.Add(this.lbFilterClassName);
            this.gpFilter.Controls.Add(this.btBrowseForFile);
            this.gpFilter.Controls.Add(this.gpSwaggerMethods);
            this.gpFilter.Controls.Add(this.cbSource);
            this.gpFilter.Controls.Add(this.cbFilterClassName);
            this.gpFilter.Controls.Add(this.lbFilterRemoveClassName);
            this.gpFilter.Controls.Add(this.txFilterRootClassName);
            this.gpFilter.Controls.Add(this.txFilterShemaOwner);
            this.gpFilter.Controls.Add(this.lbFilterTable);
            this.gpFilter.Controls.Add(this.txFilterTables);
            this.gpFilter.Controls.Add(this.lbFilterSchemaOwner);
            this.gpFilter.Location = new System.Drawing.Point(15, 6);
            this.gpFilter.Name = "gpFilter";
            this.gpFilter.Size = new System.Drawing.Size(378, 304);
            this.gpFilter.TabIndex = 9;
            this.gpFilter.TabStop = false;
            this.gpFilter.Text = "Filter Conditions";
            // 
            // lbFilterClassName
            // 
            this.lbFilterClassName.AutoSize = true;
            this.lbFilterClassName.Location = new System.Drawing.Point(15, 155);
            this.lbFilterClassName.Name = "lbFilterClassName";
            this.lbFilterClassName.Size = new System.Drawing.Size(118, 17);
            this.lbFilterClassName.TabIndex = 33;
            this.lbFilterClassName.Text = "Filter Class Name";
            this.lbFilterClassName.Visible = false;
            // 
            // btBrowseForFile
            // 
            this.btBrowseForFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btBrowseForFile.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.btBrowseForFile.Location = new System.Drawing.Point(253, 51);
            this.btBrowseForFile.Name = "btBrowseForFile";
            this.btBrowseForFile.Size = new System.Drawing.Size(116, 27);
            this.btBrowseForFile.TabIndex = 32;
            this.btBrowseForFile.Text = "Browse";
            this.btBrowseForFile.UseVisualStyleBackColor = false;
            this.btBrowseForFile.Visible = false;
            this.btBrowseForFile.Click += new System.EventHandler(this.btBrowseForFile_Click);
            // 
            // gpSwaggerMethods
            // 
            this.gpSwaggerMethods.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpSwaggerMethods.Controls.Add(this.ckSwaggerMethodDelete);
            this.gpSwaggerMethods.Controls.Add(this.ckSwaggerMethodPatch);
            this.gpSwaggerMethods.Controls.Add(this.ckSwaggerMethodPut);
            this.gpSwaggerMethods.Controls.Add(this.ckSwaggerMethodPost);
            this.gpSwaggerMethods.Controls.Add(this.ckSwaggerMethodGet);
            this.gpSwaggerMethods.Location = new System.Drawing.Point(15, 246);
            this.gpSwaggerMethods.Name = "gpSwaggerMethods";
            this.gpSwaggerMethods.Size = new System.Drawing.Size(354, 42);
            this.gpSwaggerMethods.TabIndex = 31;
            this.gpSwaggerMethods.TabStop = false;
            this.gpSwaggerMethods.Text = "Methods";
            this.gpSwaggerMethods.Visible = false;
            // 
            // ckSwaggerMethodDelete
            // 
            this.ckSwaggerMethodDelete.AutoSize = true;
            this.ckSwaggerMethodDelete.Location = new System.Drawing.Point(265, 15);
            this.ckSwaggerMethodDelete.Name = "ckSwaggerMethodDelete";
            this.ckSwaggerMethodDelete.Size = new System.Drawing.Size(69, 21);
            this.ckSwaggerMethodDelete.TabIndex = 4;
            this.ckSwaggerMethodDelete.Text = "delete";
            this.ckSwaggerMethodDelete.UseVisualStyleBackColor = true;
            // 
            // ckSwaggerMethodPatch
            // 
            this.ckSwaggerMethodPatch.AutoSize = true;
            this.ckSwaggerMethodPatch.Location = new System.Drawing.Point(194, 15);
            this.ckSwaggerMethodPatch.Name = "ckSwaggerMethodPatch";
            this.ckSwaggerMethodPatch.Size = new System.Drawing.Size(65, 21);
            this.ckSwaggerMethodPatch.TabIndex = 3;
            this.ckSwaggerMethodPatch.Text = "patch";
            this.ckSwaggerMethodPatch.UseVisualStyleBackColor = true;
            // 
            // ckSwaggerMethodPut
            // 
            this.ckSwaggerMethodPut.AutoSize = true;
            this.ckSwaggerMethodPut.Location = new System.Drawing.Point(138, 15);
            this.ckSwaggerMethodPut.Name = "ckSwaggerMethodPut";
            this.ckSwaggerMethodPut.Size = new System.Drawing.Size(50, 21);
            this.ckSwaggerMethodPut.TabIndex = 2;
            this.ckSwaggerMethodPut.Text = "put";
            this.ckSwaggerMethodPut.UseVisualStyleBackColor = true;
            // 
            // ckSwaggerMethodPost
            // 
            this.ckSwaggerMethodPost.AutoSize = true;
            this.ckSwaggerMethodPost.Location = new System.Drawing.Point(65, 15);
            this.ckSwaggerMethodPost.Name = "ckSwaggerMethodPost";
            this.ckSwaggerMethodPost.Size = new System.Drawing.Size(57, 21);
            this.ckSwaggerMethodPost.TabIndex = 1;
            this.ckSwaggerMethodPost.Text = "post";
            this.ckSwaggerMethodPost.UseVisualStyleBackColor = true;
            // 
            // ckSwaggerMethodGet
            // 
            this.ckSwaggerMethodGet.AutoSize = true;
            this.ckSwaggerMethodGet.Checked = true;
            this.ckSwaggerMethodGet.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckSwaggerMethodGet.Location = new System.Drawing.Point(7, 15);
            this.ckSwaggerMethodGet.Name = "ckSwaggerMethodGet";
            this.ckSwaggerMethodGet.Size = new System.Drawing.Size(50, 21);
            this.ckSwaggerMethodGet.TabIndex = 0;
            this.ckSwaggerMethodGet.Text = "get";
            this.ckSwaggerMethodGet.UseVisualStyleBackColor = true;
            // 
            // cbSource
            // 
            this.cbSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSource.FormattingEnabled = true;
            this.cbSource.Location = new System.Drawing.Point(18, 22);
            this.cbSource.Name = "cbSource";
            this.cbSource.Size = new System.Drawing.Size(351, 24);
            this.cbSource.TabIndex = 30;
            this.cbSource.SelectedIndexChanged += new System.EventHandler(this.cbSource_SelectedIndexChanged);
            // 
            // cbFilterClassName
            // 
            this.cbFilterClassName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbFilterClassName.FormattingEnabled = true;
            this.cbFilterClassName.Location = new System.Drawing.Point(18, 176);
            this.cbFilterClassName.Name = "cbFilterClassName";
            this.cbFilterClassName.Size = new System.Drawing.Size(351, 24);
            this.cbFilterClassName.TabIndex = 29;
            this.cbFilterClassName.Visible = false;
            this.cbFilterClassName.SelectedIndexChanged += new System.EventHandler(this.cbFilterClassName_SelectedIndexChanged);
            // 
            // lbFilterRemoveClassName
            // 
            this.lbFilterRemoveClassName.AutoSize = true;
            this.lbFilterRemoveClassName.Location = new System.Drawing.Point(15, 201);
            this.lbFilterRemoveClassName.Name = "lbFilterRemoveClassName";
            this.lbFilterRemoveClassName.Size = new System.Drawing.Size(173, 17);
            this.lbFilterRemoveClassName.TabIndex = 28;
            this.lbFilterRemoveClassName.Text = "Remove Class Root Name";
            this.lbFilterRemoveClassName.Visible = false;
            // 
            // txFilterRootClassName
            // 
            this.txFilterRootClassName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txFilterRootClassName.Location = new System.Drawing.Point(18, 221);
            this.txFilterRootClassName.Name = "txFilterRootClassName";
            this.txFilterRootClassName.Size = new System.Drawing.Size(351, 22);
            this.txFilterRootClassName.TabIndex = 27;
            this.toolTip1.SetToolTip(this.txFilterRootClassName, resources.GetString("txFilterRootClassName.ToolTip"));
            this.txFilterRootClassName.Visible = false;
            // 
            // txFilterShemaOwner
            // 
            this.txFilterShemaOwner.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txFilterShemaOwner.Location = new System.Drawing.Point(18, 80);
            this.txFilterShemaOwner.Name = "txFilterShemaOwner";
            this.txFilterShemaOwner.Size = new System.Drawing.Size(351, 22);
            this.txFilterShemaOwner.TabIndex = 12;
            this.txFilterShemaOwner.TextChanged += new System.EventHandler(this.txFilterShemaOwner_TextChanged);
            // 
            // lbFilterTable
            // 
            this.lbFilterTable.AutoSize = true;
            this.lbFilterTable.Location = new System.Drawing.Point(15, 108);
            this.lbFilterTable.Name = "lbFilterTable";
            this.lbFilterTable.Size = new System.Drawing.Size(122, 17);
            this.lbFilterTable.TabIndex = 11;
            this.lbFilterTable.Text = "Tables (eg Cat% )";
            // 
            // txFilterTables
            // 
            this.txFilterTables.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txFilterTables.Location = new System.Drawing.Point(18, 130);
            this.txFilterTables.Name = "txFilterTables";
            this.txFilterTables.Size = new System.Drawing.Size(351, 22);
            this.txFilterTables.TabIndex = 10;
            this.txFilterTables.TextChanged += new System.EventHandler(this.txFilterTables_TextChanged);
            // 
            // lbFilterSchemaOwner
            // 
            this.lbFilterSchemaOwner.AutoSize = true;
            this.lbFilterSchemaOwner.Location = new System.Drawing.Point(15, 57);
            this.lbFilterSchemaOwner.Name = "lbFilterSchemaOwner";
            this.lbFilterSchemaOwner.Size = new System.Drawing.Size(104, 17);
            this.lbFilterSchemaOwner.TabIndex = 9;
            this.lbFilterSchemaOwner.Text = "Schema Owner";
            // 
            // btGetTables
            // 
            this.btGetTables.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btGetTables.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.btGetTables.Image = global::galrarix.Windows.Properties.Resources.refresh;
            this.btGetTables.Location = new System.Drawing.Point(902, 316);
            this.btGetTables.Name = "btGetTables";
            this.btGetTables.Size = new System.Drawing.Size(202, 33);
            this.btGetTables.TabIndex = 10;
            this.btGetTables.Text = "&Get Tables";
            this.btGetTables.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btGetTables.TextImageRelation = System.Windows.Forms.TextImageRelation.TextBeforeImage;
            this.btGetTables.UseVisualStyleBackColor = false;
            this.btGetTables.Click += new System.EventHandler(this.btGetTables_Click);
            // 
            // gpMofifiySchemaSql
            // 
            this.gpMofifiySchemaSql.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.gpMofifiySchemaSql.Controls.Add(this.gpApi);
            this.gpMofifiySchemaSql.Controls.Add(this.txSuperFieldSet);
            this.gpMofifiySchemaSql.Controls.Add(this.lbSuperFieldSet);
            this.gpMofifiySchemaSql.Controls.Add(this.txFieldHideCondition);
            this.gpMofifiySchemaSql.Controls.Add(this.txTableHideCondition);
            this.gpMofifiySchemaSql.Controls.Add(this.txDefaultSqlSchemaName);
            this.gpMofifiySchemaSql.Controls.Add(this.txModulePrefix);
            this.gpMofifiySchemaSql.Controls.Add(this.lbDefaultSchema);
            this.gpMofifiySchemaSql.Controls.Add(this.ckCodePathBaseOnSqlColumnName);
            this.gpMofifiySchemaSql.Controls.Add(this.label2);
            this.gpMofifiySchemaSql.Controls.Add(this.txNewFieldsIntoFolder);
            this.gpMofifiySchemaSql.Controls.Add(this.ckMergeNewFieldsIntoFolder);
            this.gpMofifiySchemaSql.Controls.Add(this.label3);
            this.gpMofifiySchemaSql.Controls.Add(this.label1);
            this.gpMofifiySchemaSql.Controls.Add(this.ckExploreAllTables);
            this.gpMofifiySchemaSql.Controls.Add(this.ckCreateDictionaryKeys);
            this.gpMofifiySchemaSql.Controls.Add(this.ckMerge);
            this.gpMofifiySchemaSql.Location = new System.Drawing.Point(545, 6);
            this.gpMofifiySchemaSql.Name = "gpMofifiySchemaSql";
            this.gpMofifiySchemaSql.Size = new System.Drawing.Size(555, 304);
            this.gpMofifiySchemaSql.TabIndex = 11;
            this.gpMofifiySchemaSql.TabStop = false;
            this.gpMofifiySchemaSql.Text = "Options";
            // 
            // gpApi
            // 
            this.gpApi.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpApi.Controls.Add(this.txApiFieldDataPaths);
            this.gpApi.Controls.Add(this.label6);
            this.gpApi.Controls.Add(this.ckApiSystemObjectsCreate);
            this.gpApi.Controls.Add(this.txFieldDepthMax);
            this.gpApi.Controls.Add(this.label4);
            this.gpApi.Controls.Add(this.label5);
            this.gpApi.Controls.Add(this.txFieldMax);
            this.gpApi.Location = new System.Drawing.Point(314, 11);
            this.gpApi.Name = "gpApi";
            this.gpApi.Size = new System.Drawing.Size(235, 199);
            this.gpApi.TabIndex = 39;
            this.gpApi.TabStop = false;
            this.gpApi.Text = "API";
            this.toolTip1.SetToolTip(this.gpApi, "REST API Datamodel options");
            // 
            // txApiFieldDataPaths
            // 
            this.txApiFieldDataPaths.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txApiFieldDataPaths.Location = new System.Drawing.Point(147, 117);
            this.txApiFieldDataPaths.Name = "txApiFieldDataPaths";
            this.txApiFieldDataPaths.Size = new System.Drawing.Size(82, 22);
            this.txApiFieldDataPaths.TabIndex = 40;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(6, 122);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(113, 17);
            this.label6.TabIndex = 39;
            this.label6.Text = "Field node paths";
            this.toolTip1.SetToolTip(this.label6, resources.GetString("label6.ToolTip"));
            // 
            // ckApiSystemObjectsCreate
            // 
            this.ckApiSystemObjectsCreate.AutoSize = true;
            this.ckApiSystemObjectsCreate.BackColor = System.Drawing.SystemColors.Control;
            this.ckApiSystemObjectsCreate.Location = new System.Drawing.Point(10, 21);
            this.ckApiSystemObjectsCreate.Name = "ckApiSystemObjectsCreate";
            this.ckApiSystemObjectsCreate.Size = new System.Drawing.Size(171, 21);
            this.ckApiSystemObjectsCreate.TabIndex = 34;
            this.ckApiSystemObjectsCreate.Text = "Create System objects";
            this.ckApiSystemObjectsCreate.UseVisualStyleBackColor = false;
            this.ckApiSystemObjectsCreate.Visible = false;
            // 
            // txFieldDepthMax
            // 
            this.txFieldDepthMax.Location = new System.Drawing.Point(147, 83);
            this.txFieldDepthMax.Name = "txFieldDepthMax";
            this.txFieldDepthMax.Size = new System.Drawing.Size(47, 22);
            this.txFieldDepthMax.TabIndex = 38;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(8, 54);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(135, 17);
            this.label4.TabIndex = 35;
            this.label4.Text = "Max fields per Table";
            this.toolTip1.SetToolTip(this.label4, resources.GetString("label4.ToolTip"));
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(8, 88);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(124, 17);
            this.label5.TabIndex = 37;
            this.label5.Text = "Max Nested Depth";
            this.toolTip1.SetToolTip(this.label5, resources.GetString("label5.ToolTip"));
            // 
            // txFieldMax
            // 
            this.txFieldMax.Location = new System.Drawing.Point(147, 54);
            this.txFieldMax.Name = "txFieldMax";
            this.txFieldMax.Size = new System.Drawing.Size(47, 22);
            this.txFieldMax.TabIndex = 36;
            // 
            // txSuperFieldSet
            // 
            this.txSuperFieldSet.Location = new System.Drawing.Point(11, 272);
            this.txSuperFieldSet.Name = "txSuperFieldSet";
            this.txSuperFieldSet.Size = new System.Drawing.Size(236, 22);
            this.txSuperFieldSet.TabIndex = 33;
            this.toolTip1.SetToolTip(this.txSuperFieldSet, resources.GetString("txSuperFieldSet.ToolTip"));
            this.txSuperFieldSet.Visible = false;
            // 
            // lbSuperFieldSet
            // 
            this.lbSuperFieldSet.AutoSize = true;
            this.lbSuperFieldSet.Location = new System.Drawing.Point(10, 252);
            this.lbSuperFieldSet.Name = "lbSuperFieldSet";
            this.lbSuperFieldSet.Size = new System.Drawing.Size(80, 17);
            this.lbSuperFieldSet.TabIndex = 32;
            this.lbSuperFieldSet.Text = "Super Field";
            this.lbSuperFieldSet.Visible = false;
            // 
            // txFieldHideCondition
            // 
            this.txFieldHideCondition.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txFieldHideCondition.Location = new System.Drawing.Point(314, 272);
            this.txFieldHideCondition.Name = "txFieldHideCondition";
            this.txFieldHideCondition.Size = new System.Drawing.Size(235, 22);
            this.txFieldHideCondition.TabIndex = 24;
            // 
            // txTableHideCondition
            // 
            this.txTableHideCondition.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txTableHideCondition.Location = new System.Drawing.Point(314, 230);
            this.txTableHideCondition.Name = "txTableHideCondition";
            this.txTableHideCondition.Size = new System.Drawing.Size(235, 22);
            this.txTableHideCondition.TabIndex = 23;
            // 
            // txDefaultSqlSchemaName
            // 
            this.txDefaultSqlSchemaName.Location = new System.Drawing.Point(11, 227);
            this.txDefaultSqlSchemaName.Name = "txDefaultSqlSchemaName";
            this.txDefaultSqlSchemaName.Size = new System.Drawing.Size(236, 22);
            this.txDefaultSqlSchemaName.TabIndex = 31;
            this.toolTip1.SetToolTip(this.txDefaultSqlSchemaName, resources.GetString("txDefaultSqlSchemaName.ToolTip"));
            // 
            // txModulePrefix
            // 
            this.txModulePrefix.Location = new System.Drawing.Point(11, 185);
            this.txModulePrefix.Name = "txModulePrefix";
            this.txModulePrefix.Size = new System.Drawing.Size(236, 22);
            this.txModulePrefix.TabIndex = 28;
            this.toolTip1.SetToolTip(this.txModulePrefix, "When importing Tables from various modules you may want to disguise the set from" +
        " other Table sets/modules.\r\nIf you set the Module Prefix then call codes and des" +
        "criptions will contain this prefix.\r\n");
            // 
            // lbDefaultSchema
            // 
            this.lbDefaultSchema.AutoSize = true;
            this.lbDefaultSchema.Location = new System.Drawing.Point(8, 210);
            this.lbDefaultSchema.Name = "lbDefaultSchema";
            this.lbDefaultSchema.Size = new System.Drawing.Size(179, 17);
            this.lbDefaultSchema.TabIndex = 30;
            this.lbDefaultSchema.Text = "Default SQL Schema name";
            // 
            // ckCodePathBaseOnSqlColumnName
            // 
            this.ckCodePathBaseOnSqlColumnName.AutoSize = true;
            this.ckCodePathBaseOnSqlColumnName.Location = new System.Drawing.Point(15, 143);
            this.ckCodePathBaseOnSqlColumnName.Name = "ckCodePathBaseOnSqlColumnName";
            this.ckCodePathBaseOnSqlColumnName.Size = new System.Drawing.Size(283, 21);
            this.ckCodePathBaseOnSqlColumnName.TabIndex = 29;
            this.ckCodePathBaseOnSqlColumnName.Text = "Base meta codes on SQL object names.";
            this.toolTip1.SetToolTip(this.ckCodePathBaseOnSqlColumnName, resources.GetString("ckCodePathBaseOnSqlColumnName.ToolTip"));
            this.ckCodePathBaseOnSqlColumnName.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 168);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(93, 17);
            this.label2.TabIndex = 27;
            this.label2.Text = "Module Prefix";
            // 
            // txNewFieldsIntoFolder
            // 
            this.txNewFieldsIntoFolder.Location = new System.Drawing.Point(232, 54);
            this.txNewFieldsIntoFolder.Name = "txNewFieldsIntoFolder";
            this.txNewFieldsIntoFolder.Size = new System.Drawing.Size(66, 22);
            this.txNewFieldsIntoFolder.TabIndex = 26;
            this.txNewFieldsIntoFolder.Text = "Other";
            // 
            // ckMergeNewFieldsIntoFolder
            // 
            this.ckMergeNewFieldsIntoFolder.AutoSize = true;
            this.ckMergeNewFieldsIntoFolder.Checked = true;
            this.ckMergeNewFieldsIntoFolder.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckMergeNewFieldsIntoFolder.Location = new System.Drawing.Point(15, 56);
            this.ckMergeNewFieldsIntoFolder.Name = "ckMergeNewFieldsIntoFolder";
            this.ckMergeNewFieldsIntoFolder.Size = new System.Drawing.Size(211, 21);
            this.ckMergeNewFieldsIntoFolder.TabIndex = 25;
            this.ckMergeNewFieldsIntoFolder.Text = "Merge new Fields into Folder";
            this.toolTip1.SetToolTip(this.ckMergeNewFieldsIntoFolder, "New SQL columns can be merged into the Table under the specified Folder name\r\nto " +
        "help identify them easily. ");
            this.ckMergeNewFieldsIntoFolder.UseVisualStyleBackColor = true;
            this.ckMergeNewFieldsIntoFolder.CheckedChanged += new System.EventHandler(this.ckMergeNewFieldsIntoFolder_CheckedChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(314, 255);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(173, 17);
            this.label3.TabIndex = 22;
            this.label3.Text = "Apply Field Hide Condition";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(314, 213);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(179, 17);
            this.label1.TabIndex = 21;
            this.label1.Text = "Apply Table Hide Condition";
            // 
            // ckExploreAllTables
            // 
            this.ckExploreAllTables.AutoSize = true;
            this.ckExploreAllTables.Checked = true;
            this.ckExploreAllTables.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckExploreAllTables.Location = new System.Drawing.Point(15, 85);
            this.ckExploreAllTables.Name = "ckExploreAllTables";
            this.ckExploreAllTables.Size = new System.Drawing.Size(215, 21);
            this.ckExploreAllTables.TabIndex = 20;
            this.ckExploreAllTables.Text = "Explore Tables for new Fields";
            this.ckExploreAllTables.UseVisualStyleBackColor = true;
            // 
            // ckCreateDictionaryKeys
            // 
            this.ckCreateDictionaryKeys.AutoSize = true;
            this.ckCreateDictionaryKeys.Location = new System.Drawing.Point(15, 114);
            this.ckCreateDictionaryKeys.Name = "ckCreateDictionaryKeys";
            this.ckCreateDictionaryKeys.Size = new System.Drawing.Size(174, 21);
            this.ckCreateDictionaryKeys.TabIndex = 19;
            this.ckCreateDictionaryKeys.Text = "Create Dictionary Keys";
            this.toolTip1.SetToolTip(this.ckCreateDictionaryKeys, resources.GetString("ckCreateDictionaryKeys.ToolTip"));
            this.ckCreateDictionaryKeys.UseVisualStyleBackColor = true;
            // 
            // ckMerge
            // 
            this.ckMerge.AutoSize = true;
            this.ckMerge.Location = new System.Drawing.Point(15, 27);
            this.ckMerge.Name = "ckMerge";
            this.ckMerge.Size = new System.Drawing.Size(196, 21);
            this.ckMerge.TabIndex = 18;
            this.ckMerge.Text = "Merge with existing Tables";
            this.ckMerge.UseVisualStyleBackColor = true;
            // 
            // btGetJoinSQL
            // 
            this.btGetJoinSQL.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btGetJoinSQL.Location = new System.Drawing.Point(6, 138);
            this.btGetJoinSQL.Name = "btGetJoinSQL";
            this.btGetJoinSQL.Size = new System.Drawing.Size(118, 27);
            this.btGetJoinSQL.TabIndex = 17;
            this.btGetJoinSQL.Text = "Join Clauses";
            this.btGetJoinSQL.UseVisualStyleBackColor = true;
            this.btGetJoinSQL.Click += new System.EventHandler(this.btGetJoinSQL_Click);
            // 
            // btGetKeysSchemaSQL
            // 
            this.btGetKeysSchemaSQL.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btGetKeysSchemaSQL.Location = new System.Drawing.Point(6, 99);
            this.btGetKeysSchemaSQL.Name = "btGetKeysSchemaSQL";
            this.btGetKeysSchemaSQL.Size = new System.Drawing.Size(118, 27);
            this.btGetKeysSchemaSQL.TabIndex = 16;
            this.btGetKeysSchemaSQL.Text = "Keys";
            this.toolTip1.SetToolTip(this.btGetKeysSchemaSQL, "Define your own custom Keys SQL to better read the database contraints and primar" +
        "y indexes.\r\nThis information is used to auto genterate the joins between tables." +
        "\r\n");
            this.btGetKeysSchemaSQL.UseVisualStyleBackColor = true;
            this.btGetKeysSchemaSQL.Click += new System.EventHandler(this.btGetKeysSchemaSQL_Click);
            // 
            // btGetFieldSchemaSQL
            // 
            this.btGetFieldSchemaSQL.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btGetFieldSchemaSQL.Location = new System.Drawing.Point(6, 60);
            this.btGetFieldSchemaSQL.Name = "btGetFieldSchemaSQL";
            this.btGetFieldSchemaSQL.Size = new System.Drawing.Size(118, 27);
            this.btGetFieldSchemaSQL.TabIndex = 15;
            this.btGetFieldSchemaSQL.Text = "Fields";
            this.toolTip1.SetToolTip(this.btGetFieldSchemaSQL, "Create you own custom table and view column schema import SQL\r\nIf you have a data" +
        " dictionary you can join to it to get better column descriptions");
            this.btGetFieldSchemaSQL.UseVisualStyleBackColor = true;
            this.btGetFieldSchemaSQL.Click += new System.EventHandler(this.btGetFieldSchemaSQL_Click);
            // 
            // btGetTableSchemaSQL
            // 
            this.btGetTableSchemaSQL.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btGetTableSchemaSQL.Location = new System.Drawing.Point(6, 21);
            this.btGetTableSchemaSQL.Name = "btGetTableSchemaSQL";
            this.btGetTableSchemaSQL.Size = new System.Drawing.Size(118, 27);
            this.btGetTableSchemaSQL.TabIndex = 14;
            this.btGetTableSchemaSQL.Text = "&Tables && Views";
            this.toolTip1.SetToolTip(this.btGetTableSchemaSQL, "Create you own custom table and view schema import SQL\r\nIf you have a data dictio" +
        "nary you can join to it to get better table descriptions\r\n");
            this.btGetTableSchemaSQL.UseVisualStyleBackColor = true;
            this.btGetTableSchemaSQL.Click += new System.EventHandler(this.btGetTableSchemaSQL_Click);
            // 
            // lbStatus
            // 
            this.lbStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lbStatus.AutoSize = true;
            this.lbStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbStatus.ForeColor = System.Drawing.Color.Red;
            this.lbStatus.Location = new System.Drawing.Point(140, 705);
            this.lbStatus.Name = "lbStatus";
            this.lbStatus.Size = new System.Drawing.Size(45, 20);
            this.lbStatus.TabIndex = 21;
            this.lbStatus.Text = "xxxx";
            this.lbStatus.Visible = false;
            // 
            // btDeSelectAll
            // 
            this.btDeSelectAll.Location = new System.Drawing.Point(14, 316);
            this.btDeSelectAll.Name = "btDeSelectAll";
            this.btDeSelectAll.Size = new System.Drawing.Size(123, 33);
            this.btDeSelectAll.TabIndex = 22;
            this.btDeSelectAll.Text = "Deselect All";
            this.btDeSelectAll.UseVisualStyleBackColor = true;
            this.btDeSelectAll.Click += new System.EventHandler(this.btDeSelectAll_Click);
            // 
            // btSelectAll
            // 
            this.btSelectAll.Location = new System.Drawing.Point(144, 316);
            this.btSelectAll.Name = "btSelectAll";
            this.btSelectAll.Size = new System.Drawing.Size(123, 33);
            this.btSelectAll.TabIndex = 23;
            this.btSelectAll.Text = "Select All";
            this.btSelectAll.UseVisualStyleBackColor = true;
            this.btSelectAll.Click += new System.EventHandler(this.btSelectAll_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 9000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // 
            // btHelp
            // 
            this.btHelp.AccessibleDescription = "ButtonHelp";
            this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btHelp.Location = new System.Drawing.Point(12, 692);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(110, 33);
            this.btHelp.TabIndex = 29;
            this.btHelp.Text = "&Help";
            this.btHelp.UseVisualStyleBackColor = true;
            this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
            // 
            // gpConfig
            // 
            this.gpConfig.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.gpConfig.Controls.Add(this.btGetTableSchemaSQL);
            this.gpConfig.Controls.Add(this.btGetFieldSchemaSQL);
            this.gpConfig.Controls.Add(this.btGetKeysSchemaSQL);
            this.gpConfig.Controls.Add(this.btGetJoinSQL);
            this.gpConfig.Location = new System.Drawing.Point(409, 6);
            this.gpConfig.Name = "gpConfig";
            this.gpConfig.Size = new System.Drawing.Size(130, 304);
            this.gpConfig.TabIndex = 30;
            this.gpConfig.TabStop = false;
            this.gpConfig.Text = "Configure";
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = "openFileDialog";
            // 
            // TableImport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1112, 728);
            this.Controls.Add(this.gpConfig);
            this.Controls.Add(this.btHelp);
            this.Controls.Add(this.btSelectAll);
            this.Controls.Add(this.btDeSelectAll);
            this.Controls.Add(this.lbStatus);
            this.Controls.Add(this.gpMofifiySchemaSql);
            this.Controls.Add(this.btGetTables);
            this.Controls.Add(this.gpFilter);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.tvImportObjects);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "TableImport";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Import Objects";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TableImport_FormClosing);
            this.Load += new System.EventHandler(this.ImportTables_Load);
            this.gpFilter.ResumeLayout(false);
            this.gpFilter.PerformLayout();
            this.gpSwaggerMethods.ResumeLayout(false);
            this.gpSwaggerMethods.PerformLayout();
            this.gpMofifiySchemaSql.ResumeLayout(false);
            this.gpMofifiySchemaSql.PerformLayout();
            this.gpApi.ResumeLayout(false);
            this.gpApi.PerformLayout();
            this.gpConfig.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
