/*
 * Lays out the product details group and the Tables tab, and wires their tooltips and event
 * handlers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace galrarix.Windows
{
    public partial class Foundry : System.Windows.Forms.Form
    {
        private void InitializeComponentPart2()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Foundry));
            txVersionMajor.Size = new System.Drawing.Size(56, 22);
            txVersionMajor.TabIndex = 11;
            // txVersionMinor
            txVersionMinor.Location = new System.Drawing.Point(107, 40);
            txVersionMinor.MaxLength = 4;
            txVersionMinor.Name = "txVersionMinor";
            txVersionMinor.Size = new System.Drawing.Size(56, 22);
            txVersionMinor.TabIndex = 12;
            // txVersionRev
            txVersionRev.Location = new System.Drawing.Point(188, 40);
            txVersionRev.MaxLength = 4;
            txVersionRev.Name = "txVersionRev";
            txVersionRev.Size = new System.Drawing.Size(56, 22);
            txVersionRev.TabIndex = 14;
            // lbVersion
            lbVersion.AutoSize = true;
            lbVersion.ForeColor = System.Drawing.Color.Navy;
            lbVersion.Location = new System.Drawing.Point(282, 45);
            lbVersion.Name = "lbVersion";
            lbVersion.Size = new System.Drawing.Size(26, 17);
            lbVersion.TabIndex = 17;
            lbVersion.Text = "xxx";
            // label4
            label4.AccessibleDescription = "VersionRevision";
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(185, 20);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(62, 17);
            label4.TabIndex = 16;
            label4.Text = "Revision";
            // label5
            label5.AccessibleDescription = "VersionMinor";
            label5.AutoSize = true;
            label5.ForeColor = System.Drawing.Color.Black;
            label5.Location = new System.Drawing.Point(102, 20);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(43, 17);
            label5.TabIndex = 15;
            label5.Text = "Minor";
            // label6
            label6.AccessibleDescription = "VersionMajor";
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(20, 20);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(43, 17);
            label6.TabIndex = 13;
            label6.Text = "Major";
            // gpProductDetails
            gpProductDetails.AccessibleDescription = "DetailsInformation";
            gpProductDetails.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            gpProductDetails.BackColor = System.Drawing.Color.WhiteSmoke;
            gpProductDetails.Controls.Add(this.txProductUrlDefaultReports);
            gpProductDetails.Controls.Add(this.lbProductUrlDefault);
            gpProductDetails.Controls.Add(this.txProductID);
            gpProductDetails.Controls.Add(this.lbProductID);
            gpProductDetails.Controls.Add(this.txProductDatabaseName);
            gpProductDetails.Controls.Add(this.lbProductDatabase);
            gpProductDetails.Controls.Add(this.txProductAuthor);
            gpProductDetails.Controls.Add(this.lbProductAuthor);
            gpProductDetails.Controls.Add(this.txProductComments);
            gpProductDetails.Controls.Add(this.lbProductComments);
            gpProductDetails.Controls.Add(this.txProductDescription);
            gpProductDetails.Controls.Add(this.lbProductDescription);
            gpProductDetails.Controls.Add(this.txProductCode);
            gpProductDetails.Controls.Add(this.lbProductCode);
            gpProductDetails.Location = new System.Drawing.Point(7, 7);
            gpProductDetails.Name = "gpProductDetails";
            gpProductDetails.Size = new System.Drawing.Size(1053, 239);
            gpProductDetails.TabIndex = 0;
            gpProductDetails.TabStop = false;
            gpProductDetails.Text = "Details";
            // txProductUrlDefaultReports
            txProductUrlDefaultReports.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            txProductUrlDefaultReports.Location = new System.Drawing.Point(13, 209);
            txProductUrlDefaultReports.Name = "txProductUrlDefaultReports";
            txProductUrlDefaultReports.Size = new System.Drawing.Size(1019, 22);
            txProductUrlDefaultReports.TabIndex = 31;
            toolTip1.SetToolTip(this.txProductUrlDefaultReports, resources.GetString("txProductUrlDefaultReports.ToolTip"));
            // lbProductUrlDefault
            lbProductUrlDefault.AccessibleDescription = "UrlDefault";
            lbProductUrlDefault.AutoSize = true;
            lbProductUrlDefault.Location = new System.Drawing.Point(9, 189);
            lbProductUrlDefault.Name = "lbProductUrlDefault";
            lbProductUrlDefault.Size = new System.Drawing.Size(85, 17);
            lbProductUrlDefault.TabIndex = 30;
            lbProductUrlDefault.Text = "URL Default";
            // txProductID
            txProductID.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            txProductID.Enabled = false;
            txProductID.Location = new System.Drawing.Point(612, 93);
            txProductID.MaxLength = 60;
            txProductID.Name = "txProductID";
            txProductID.Size = new System.Drawing.Size(426, 22);
            txProductID.TabIndex = 29;
            // lbProductID
            lbProductID.AccessibleDescription = "ProductId";
            lbProductID.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            lbProductID.AutoSize = true;
            lbProductID.Location = new System.Drawing.Point(607, 73);
            lbProductID.Name = "lbProductID";
            lbProductID.Size = new System.Drawing.Size(74, 17);
            lbProductID.TabIndex = 28;
            lbProductID.Text = "Product ID";
            toolTip1.SetToolTip(this.lbProductID, "This GUID uniquely identifies the Product DataModel.\r\nIf you wanted  to distribute this DataModel and have it control by licnese files\r\nthen this GUID is used when registering the Product.");
            // txProductDatabaseName
            txProductDatabaseName.Location = new System.Drawing.Point(260, 93);
            txProductDatabaseName.MaxLength = 60;
            txProductDatabaseName.Name = "txProductDatabaseName";
            txProductDatabaseName.Size = new System.Drawing.Size(321, 22);
            txProductDatabaseName.TabIndex = 27;
            txProductDatabaseName.TextChanged += new System.EventHandler(this.txProductDatabaseName_TextChanged);
            // lbProductDatabase
            lbProductDatabase.AccessibleDescription = "Database";
            lbProductDatabase.AutoSize = true;
            lbProductDatabase.Location = new System.Drawing.Point(260, 73);
            lbProductDatabase.Name = "lbProductDatabase";
            lbProductDatabase.Size = new System.Drawing.Size(69, 17);
            lbProductDatabase.TabIndex = 26;
            lbProductDatabase.Text = "Database";
            toolTip1.SetToolTip(this.lbProductDatabase, resources.GetString("lbProductDatabase.ToolTip"));
            // txProductAuthor
            txProductAuthor.Location = new System.Drawing.Point(13, 93);
            txProductAuthor.Name = "txProductAuthor";
            txProductAuthor.Size = new System.Drawing.Size(214, 22);
            txProductAuthor.TabIndex = 7;
            // lbProductAuthor
            lbProductAuthor.AccessibleDescription = "Author";
            lbProductAuthor.AutoSize = true;
            lbProductAuthor.Location = new System.Drawing.Point(13, 73);
            lbProductAuthor.Name = "lbProductAuthor";
            lbProductAuthor.Size = new System.Drawing.Size(50, 17);
            lbProductAuthor.TabIndex = 6;
            lbProductAuthor.Text = "Author";
            toolTip1.SetToolTip(this.lbProductAuthor, "In most cases this will be your Company Name\r\n");
            // txProductComments
            txProductComments.AccessibleDescription = "Comments";
            txProductComments.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            txProductComments.Location = new System.Drawing.Point(13, 142);
            txProductComments.Multiline = true;
            txProductComments.Name = "txProductComments";
            txProductComments.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            txProductComments.Size = new System.Drawing.Size(1023, 42);
            txProductComments.TabIndex = 5;
            // lbProductComments
            lbProductComments.AccessibleDescription = "Comments";
            lbProductComments.AutoSize = true;
            lbProductComments.Location = new System.Drawing.Point(13, 122);
            lbProductComments.Name = "lbProductComments";
            lbProductComments.Size = new System.Drawing.Size(74, 17);
            lbProductComments.TabIndex = 4;
            lbProductComments.Text = "Comments";
            // txProductDescription
            txProductDescription.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            txProductDescription.Location = new System.Drawing.Point(260, 45);
            txProductDescription.MaxLength = 300;
            txProductDescription.Name = "txProductDescription";
            txProductDescription.Size = new System.Drawing.Size(776, 22);
            txProductDescription.TabIndex = 3;
            txProductDescription.TextChanged += new System.EventHandler(this.txProductDescription_TextChanged);
            // lbProductDescription
            lbProductDescription.AccessibleDescription = "Description";
            lbProductDescription.AutoSize = true;
            lbProductDescription.Location = new System.Drawing.Point(260, 23);
            lbProductDescription.Name = "lbProductDescription";
            lbProductDescription.Size = new System.Drawing.Size(79, 17);
            lbProductDescription.TabIndex = 2;
            lbProductDescription.Text = "Description";
            toolTip1.SetToolTip(this.lbProductDescription, "This is the Datamodel Description and it will appear when\r\nmaking connections to the Datamodel and also when creating reports.\r\n\r\n");
            // txProductCode
            txProductCode.Location = new System.Drawing.Point(13, 42);
            txProductCode.MaxLength = 10;
            txProductCode.Name = "txProductCode";
            txProductCode.Size = new System.Drawing.Size(144, 22);
            txProductCode.TabIndex = 1;
            txProductCode.TextChanged += new System.EventHandler(this.txProductCode_TextChanged);
            txProductCode.Enter += new System.EventHandler(this.txProductCode_Enter);
            txProductCode.Leave += new System.EventHandler(this.txProductCode_Leave);
            // lbProductCode
            lbProductCode.AccessibleDescription = "ProductCode";
            lbProductCode.AutoSize = true;
            lbProductCode.Location = new System.Drawing.Point(13, 20);
            lbProductCode.Name = "lbProductCode";
            lbProductCode.Size = new System.Drawing.Size(94, 17);
            lbProductCode.TabIndex = 0;
            lbProductCode.Text = "Product Code";
            toolTip1.SetToolTip(this.lbProductCode, resources.GetString("lbProductCode.ToolTip"));
            // tabTables
            tabTables.Controls.Add(btSideRefresh);
            tabTables.Controls.Add(btSidePaste);
            tabTables.Controls.Add(btSideCopy);
            tabTables.Controls.Add(btSideMoveUp);
            tabTables.Controls.Add(btSideMoveDown);
            tabTables.Controls.Add(btSideDelete);
            tabTables.Controls.Add(btSideNew);
            tabTables.Controls.Add(lvTables);
            tabTables.Controls.Add(gpTableDetails);
            tabTables.Location = new System.Drawing.Point(4, 25);
            tabTables.Name = "tabTables";
            tabTables.Padding = new System.Windows.Forms.Padding(3);
            tabTables.Size = new System.Drawing.Size(1074, 766);
            tabTables.TabIndex = 1;
            tabTables.Text = "Tables";
            tabTables.UseVisualStyleBackColor = true;
            // btSideRefresh
            btSideRefresh.AccessibleDescription = "|RefreshDisplay";
            btSideRefresh.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            btSideRefresh.BackgroundImageLayout = ImageLayout.Center;
            btSideRefresh.ImageList = imageListMain;
            btSideRefresh.Location = new System.Drawing.Point(1035, 226);
            btSideRefresh.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            btSideRefresh.Name = "btSideRefresh";
            btSideRefresh.Size = new System.Drawing.Size(30, 33);
            btSideRefresh.TabIndex = 47;
            btSideRefresh.UseVisualStyleBackColor = true;
            btSideRefresh.Click += new System.EventHandler(this.btSideRefresh_Click);
            // imageListMain
            imageListMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            imageListMain.ImageSize = new System.Drawing.Size(16, 16);
            imageListMain.TransparentColor = System.Drawing.Color.Transparent;
            // btSidePaste
            btSidePaste.AccessibleDescription = "|DataPaste";
            btSidePaste.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            btSidePaste.BackgroundImageLayout = ImageLayout.Center;
            btSidePaste.ImageList = imageListMain;
            btSidePaste.Location = new System.Drawing.Point(1035, 117);
            btSidePaste.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            btSidePaste.Name = "btSidePaste";
            btSidePaste.Size = new System.Drawing.Size(30, 33);
            btSidePaste.TabIndex = 46;
            btSidePaste.UseVisualStyleBackColor = true;
            btSidePaste.Click += new System.EventHandler(this.btSidePaste_Click);
            // btSideCopy
            btSideCopy.AccessibleDescription = "|DataCopy";
            btSideCopy.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            btSideCopy.BackgroundImageLayout = ImageLayout.Center;
            btSideCopy.ImageList = imageListMain;
            btSideCopy.Location = new System.Drawing.Point(1035, 81);
            btSideCopy.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            btSideCopy.Name = "btSideCopy";
            btSideCopy.Size = new System.Drawing.Size(30, 33);
            btSideCopy.TabIndex = 45;
            btSideCopy.UseVisualStyleBackColor = true;
            btSideCopy.Click += new System.EventHandler(this.btSideCopy_Click);
            // btSideMoveUp
            btSideMoveUp.AccessibleDescription = "|ItemMoveUp";
            btSideMoveUp.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            btSideMoveUp.BackgroundImageLayout = ImageLayout.Center;
            btSideMoveUp.ImageList = imageListMain;
            btSideMoveUp.Location = new System.Drawing.Point(1035, 152);
            btSideMoveUp.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            btSideMoveUp.Name = "btSideMoveUp";
            btSideMoveUp.Size = new System.Drawing.Size(30, 33);
            btSideMoveUp.TabIndex = 39;
            btSideMoveUp.UseVisualStyleBackColor = true;
            btSideMoveUp.Click += new System.EventHandler(this.btSideMoveUp_Click);
            // btSideMoveDown
            btSideMoveDown.AccessibleDescription = "|ItemMoveDown";
            btSideMoveDown.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            btSideMoveDown.BackgroundImageLayout = ImageLayout.Center;
            btSideMoveDown.ImageList = imageListMain;
            btSideMoveDown.Location = new System.Drawing.Point(1035, 189);
            btSideMoveDown.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            btSideMoveDown.Name = "btSideMoveDown";
            btSideMoveDown.Size = new System.Drawing.Size(30, 33);
            btSideMoveDown.TabIndex = 38;
            btSideMoveDown.UseVisualStyleBackColor = true;
            btSideMoveDown.Click += new System.EventHandler(this.btSideMoveDown_Click);
            // btSideDelete
            btSideDelete.AccessibleDescription = "|Delete";
            btSideDelete.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            btSideDelete.BackgroundImageLayout = ImageLayout.Center;
            btSideDelete.ImageList = imageListMain;
            btSideDelete.Location = new System.Drawing.Point(1035, 44);
            btSideDelete.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            btSideDelete.Name = "btSideDelete";
            btSideDelete.Size = new System.Drawing.Size(30, 33);
            btSideDelete.TabIndex = 33;
            btSideDelete.UseVisualStyleBackColor = true;
            btSideDelete.Click += new System.EventHandler(this.btSideDelete_Click);
            // btSideNew
            btSideNew.AccessibleDescription = "|ItemNew";
            btSideNew.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            btSideNew.BackgroundImageLayout = ImageLayout.Center;
            btSideNew.ImageList = imageListMain;
            btSideNew.Location = new System.Drawing.Point(1035, 7);
            btSideNew.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            btSideNew.Name = "btSideNew";
            btSideNew.Size = new System.Drawing.Size(30, 33);
            btSideNew.TabIndex = 32;
            btSideNew.UseVisualStyleBackColor = true;
            btSideNew.Click += new System.EventHandler(this.btSideNew_Click);
            // lvTables
            lvTables.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
            lvTables.FullRowSelect = true;
            lvTables.HideSelection = false;
            lvTables.Location = new System.Drawing.Point(7, 7);
            lvTables.MultiSelect = false;
            lvTables.Name = "lvTables";
            lvTables.Size = new System.Drawing.Size(1019, 321);
            lvTables.SmallImageList = imageListMain;
            lvTables.TabIndex = 0;
            lvTables.UseCompatibleStateImageBehavior = false;
            lvTables.View = System.Windows.Forms.View.Details;
            lvTables.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lvTables_ItemSelectionChanged);
            lvTables.SelectedIndexChanged += new System.EventHandler(this.lvTables_SelectedIndexChanged);
            lvTables.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvTables_KeyDown);
            lvTables.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lvTables_KeyPress);
            lvTables.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lvTables_MouseDoubleClick);
            lvTables.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lvTables_MouseUp);
            // gpTableDetails
            gpTableDetails.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            gpTableDetails.BackColor = System.Drawing.Color.WhiteSmoke;
            gpTableDetails.Controls.Add(btTableFindClear);
            gpTableDetails.Controls.Add(label14);
            gpTableDetails.Controls.Add(txTableFind);
            gpTableDetails.Controls.Add(groupBox3);
            gpTableDetails.Controls.Add(txTableOrder);
            gpTableDetails.Controls.Add(label10);
            gpTableDetails.Controls.Add(btTableSQLNameLookup);
            gpTableDetails.Controls.Add(gpTableDesignCustomize);
            gpTableDetails.Controls.Add(gpTableDesignBasedOnQuery);
            gpTableDetails.Controls.Add(cbTableFolder);
            gpTableDetails.Controls.Add(lbTableFolder);
            gpTableDetails.Controls.Add(txTableSQLName);
            gpTableDetails.Controls.Add(lbTableSQLName);
            gpTableDetails.Controls.Add(txTableCode);
            gpTableDetails.Controls.Add(lbTableCode);
            gpTableDetails.Controls.Add(txTableDescription);
            gpTableDetails.Controls.Add(cbTableCategory);
            gpTableDetails.Controls.Add(lbTableCategory);
            gpTableDetails.Controls.Add(lbTableDescription);
            gpTableDetails.Location = new System.Drawing.Point(7, 334);
            gpTableDetails.Name = "gpTableDetails";
            gpTableDetails.Size = new System.Drawing.Size(1053, 426);
            gpTableDetails.TabIndex = 4;
            gpTableDetails.TabStop = false;
            // btTableFindClear
            btTableFindClear.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            btTableFindClear.Location = new System.Drawing.Point(997, 2);
            btTableFindClear.Name = "btTableFindClear";
            btTableFindClear.Size = new System.Drawing.Size(28, 28);
            btTableFindClear.TabIndex = 49;
            btTableFindClear.Text = "x";
            btTableFindClear.UseVisualStyleBackColor = true;
            btTableFindClear.Click += new System.EventHandler(this.btTableFindClear_Click);
            // label14
            label14.AccessibleDescription = "Find";
            label14.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            label14.AutoSize = true;
            label14.Location = new System.Drawing.Point(815, 7);
            label14.Name = "label14";
            label14.Size = new System.Drawing.Size(35, 17);
            label14.TabIndex = 49;
            label14.Text = "Find";
            // txTableFind
            txTableFind.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            txTableFind.Location = new System.Drawing.Point(857, 4);
            txTableFind.Name = "txTableFind";
            txTableFind.Size = new System.Drawing.Size(131, 22);
            txTableFind.TabIndex = 48;
            txTableFind.TextChanged += new System.EventHandler(this.txTableFind_TextChanged);
            // groupBox3
            groupBox3.AccessibleDescription = "Options";
            groupBox3.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            groupBox3.BackColor = System.Drawing.Color.FromArgb(255, 255, 192);
            groupBox3.Controls.Add(btTableDesignSqlWhereRoot);
            groupBox3.Controls.Add(ckTableFlag);
            groupBox3.Controls.Add(ckTableMenuShow);
            groupBox3.Controls.Add(btTableDesignSqlJoin);
            groupBox3.Controls.Add(btTableDesignSqlWhere);
            groupBox3.Controls.Add(ckTableEnabled);
            groupBox3.Controls.Add(ckTableVisible);
            groupBox3.Controls.Add(ckTablePermissions);
            groupBox3.Controls.Add(ckTableLoadData);
            groupBox3.Controls.Add(ckTableAudit);
            groupBox3.Controls.Add(ckTableCascadingDelete);
            groupBox3.Location = new System.Drawing.Point(16, 113);
            groupBox3.Name = "groupBox3";
            groupBox3.Size = new System.Drawing.Size(1017, 90);
            groupBox3.TabIndex = 102;
            groupBox3.TabStop = false;
            groupBox3.Text = "Options";
            // btTableDesignSqlWhereRoot
            btTableDesignSqlWhereRoot.AccessibleDescription = "";
            btTableDesignSqlWhereRoot.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            btTableDesignSqlWhereRoot.BackColor = System.Drawing.Color.White;
            btTableDesignSqlWhereRoot.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F);
            btTableDesignSqlWhereRoot.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            btTableDesignSqlWhereRoot.Location = new System.Drawing.Point(411, 48);
            btTableDesignSqlWhereRoot.Name = "btTableDesignSqlWhereRoot";
            btTableDesignSqlWhereRoot.Size = new System.Drawing.Size(190, 27);
            btTableDesignSqlWhereRoot.TabIndex = 104;
            btTableDesignSqlWhereRoot.Text = "SQL Where Root";
            toolTip1.SetToolTip(this.btTableDesignSqlWhereRoot, resources.GetString("btTableDesignSqlWhereRoot.ToolTip"));
            btTableDesignSqlWhereRoot.UseVisualStyleBackColor = false;
            btTableDesignSqlWhereRoot.Click += new System.EventHandler(this.btTableDesignSqlWhereRoot_Click);
            // ckTableFlag
            ckTableFlag.AccessibleDescription = "Flag";
            ckTableFlag.AutoSize = true;
            ckTableFlag.Location = new System.Drawing.Point(19, 48);
            ckTableFlag.Name = "ckTableFlag";
            ckTableFlag.Size = new System.Drawing.Size(57, 21);
            ckTableFlag.TabIndex = 103;
            ckTableFlag.Text = "Flag";
            toolTip1.SetToolTip(this.ckTableFlag, "Use Flagging to highlight Tables that need additional confirmation and work in Foundry");
            ckTableFlag.UseVisualStyleBackColor = true;
            ckTableFlag.CheckedChanged += new System.EventHandler(this.ckTableFlag_CheckedChanged);
            // ckTableMenuShow
            ckTableMenuShow.AccessibleDescription = "Menu";
            ckTableMenuShow.AutoSize = true;
            ckTableMenuShow.Location = new System.Drawing.Point(619, 21);
            ckTableMenuShow.Name = "ckTableMenuShow";
            ckTableMenuShow.RightToLeft = System.Windows.Forms.RightToLeft.No;
            ckTableMenuShow.Size = new System.Drawing.Size(65, 21);
            ckTableMenuShow.TabIndex = 102;
            ckTableMenuShow.Text = "Menu";
            toolTip1.SetToolTip(this.ckTableMenuShow, "Show in the Web Channel menu");
            ckTableMenuShow.UseVisualStyleBackColor = true;
            ckTableMenuShow.CheckedChanged += new System.EventHandler(this.ckTableMenuShow_CheckedChanged);
            // btTableDesignSqlJoin
            btTableDesignSqlJoin.AccessibleDescription = "SQLJoin";
            btTableDesignSqlJoin.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            btTableDesignSqlJoin.BackColor = System.Drawing.Color.White;
            btTableDesignSqlJoin.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F);
            btTableDesignSqlJoin.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            btTableDesignSqlJoin.Location = new System.Drawing.Point(818, 48);
            btTableDesignSqlJoin.Name = "btTableDesignSqlJoin";
            btTableDesignSqlJoin.Size = new System.Drawing.Size(190, 27);
            btTableDesignSqlJoin.TabIndex = 98;
            btTableDesignSqlJoin.Text = "SQL Join";
            toolTip1.SetToolTip(this.btTableDesignSqlJoin, resources.GetString("btTableDesignSqlJoin.ToolTip"));
            btTableDesignSqlJoin.UseVisualStyleBackColor = false;
            btTableDesignSqlJoin.Click += new System.EventHandler(this.btTableDesignSqlJoin_Click);
            // btTableDesignSqlWhere
            btTableDesignSqlWhere.AccessibleDescription = "";
            btTableDesignSqlWhere.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            btTableDesignSqlWhere.BackColor = System.Drawing.Color.White;
            btTableDesignSqlWhere.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F);
            btTableDesignSqlWhere.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            btTableDesignSqlWhere.Location = new System.Drawing.Point(619, 48);
            btTableDesignSqlWhere.Name = "btTableDesignSqlWhere";
            btTableDesignSqlWhere.Size = new System.Drawing.Size(190, 27);
            btTableDesignSqlWhere.TabIndex = 101;
            btTableDesignSqlWhere.Text = "SQL Where";
            toolTip1.SetToolTip(this.btTableDesignSqlWhere, resources.GetString("btTableDesignSqlWhere.ToolTip"));
            btTableDesignSqlWhere.UseVisualStyleBackColor = false;
            btTableDesignSqlWhere.Click += new System.EventHandler(this.btTableDesignSqlWhere_Click);
            // ckTableEnabled
            ckTableEnabled.AccessibleDescription = "Enable";
            ckTableEnabled.AutoSize = true;
            ckTableEnabled.Location = new System.Drawing.Point(19, 21);
            ckTableEnabled.Name = "ckTableEnabled";
            ckTableEnabled.Size = new System.Drawing.Size(74, 21);
            ckTableEnabled.TabIndex = 29;
            ckTableEnabled.Text = "Enable";
            toolTip1.SetToolTip(this.ckTableEnabled, "If you disable a Table it will be excluded from the Execution process.\r\nAlso disable Tables when having trouble with it or it is not finished yet\r\n");
            ckTableEnabled.UseVisualStyleBackColor = true;
            ckTableEnabled.CheckedChanged += new System.EventHandler(this.ckTableEnabled_CheckedChanged);
            // ckTableVisible
            ckTableVisible.AccessibleDescription = "Visible";
            ckTableVisible.AutoSize = true;
            ckTableVisible.Location = new System.Drawing.Point(140, 21);
            ckTableVisible.Name = "ckTableVisible";
            ckTableVisible.Size = new System.Drawing.Size(71, 21);
            ckTableVisible.TabIndex = 12;
            ckTableVisible.Text = "Visible";
            toolTip1.SetToolTip(this.ckTableVisible, resources.GetString("ckTableVisible.ToolTip"));
            ckTableVisible.UseVisualStyleBackColor = true;
            ckTableVisible.CheckedChanged += new System.EventHandler(this.ckTableVisible_CheckedChanged);
            // ckTablePermissions
            ckTablePermissions.AccessibleDescription = "Security";
            ckTablePermissions.AutoSize = true;
            ckTablePermissions.Location = new System.Drawing.Point(909, 21);
            ckTablePermissions.Name = "ckTablePermissions";
            ckTablePermissions.Size = new System.Drawing.Size(81, 21);
            ckTablePermissions.TabIndex = 100;
            ckTablePermissions.Text = "Security";
            toolTip1.SetToolTip(this.ckTablePermissions, resources.GetString("ckTablePermissions.ToolTip"));
            ckTablePermissions.UseVisualStyleBackColor = true;
            ckTablePermissions.CheckedChanged += new System.EventHandler(this.ckTablePermissions_CheckedChanged);
            // ckTableLoadData
            ckTableLoadData.AccessibleDescription = "DataLoad2";
            ckTableLoadData.AutoSize = true;
            ckTableLoadData.Location = new System.Drawing.Point(256, 21);
            ckTableLoadData.Name = "ckTableLoadData";
            ckTableLoadData.Size = new System.Drawing.Size(96, 21);
            ckTableLoadData.TabIndex = 25;
            ckTableLoadData.Text = "Load Data";
            toolTip1.SetToolTip(this.ckTableLoadData, resources.GetString("ckTableLoadData.ToolTip"));
            ckTableLoadData.UseVisualStyleBackColor = true;
            ckTableLoadData.CheckedChanged += new System.EventHandler(this.ckTableLoadData_CheckedChanged);
            // ckTableAudit
            ckTableAudit.AccessibleDescription = "Audit";
            ckTableAudit.AutoSize = true;
            ckTableAudit.Location = new System.Drawing.Point(772, 21);
            ckTableAudit.Name = "ckTableAudit";
            ckTableAudit.Size = new System.Drawing.Size(62, 21);
            ckTableAudit.TabIndex = 99;
            ckTableAudit.Text = "Audit";
            toolTip1.SetToolTip(this.ckTableAudit, resources.GetString("ckTableAudit.ToolTip"));
            ckTableAudit.UseVisualStyleBackColor = true;
            ckTableAudit.CheckedChanged += new System.EventHandler(this.ckTableAudit_CheckedChanged);
            // ckTableCascadingDelete
            ckTableCascadingDelete.AccessibleDescription = "DeleteCascading";
            ckTableCascadingDelete.AutoSize = true;
            ckTableCascadingDelete.Location = new System.Drawing.Point(411, 21);
            ckTableCascadingDelete.Name = "ckTableCascadingDelete";
            ckTableCascadingDelete.Size = new System.Drawing.Size(141, 21);
            ckTableCascadingDelete.TabIndex = 32;
            ckTableCascadingDelete.Text = "Cascading Delete";
            toolTip1.SetToolTip(this.ckTableCascadingDelete, resources.GetString("ckTableCascadingDelete.ToolTip"));
            ckTableCascadingDelete.UseVisualStyleBackColor = true;
            ckTableCascadingDelete.CheckedChanged += new System.EventHandler(this.ckTableCascadingDelete_CheckedChanged);
            // txTableOrder
            txTableOrder.Location = new System.Drawing.Point(801, 85);
            txTableOrder.MaxLength = 30;
            txTableOrder.Name = "txTableOrder";
            txTableOrder.Size = new System.Drawing.Size(187, 22);
            txTableOrder.TabIndex = 97;
            txTableOrder.TextChanged += new System.EventHandler(this.txTableOrder_TextChanged);
            // label10
            label10.AccessibleDescription = "DependencyOrder";
            label10.AutoSize = true;
            label10.Location = new System.Drawing.Point(797, 65);
            label10.Name = "label10";
            label10.Size = new System.Drawing.Size(129, 17);
            label10.TabIndex = 96;
            label10.Text = "Dependency Order";
            toolTip1.SetToolTip(this.label10, "If the auto load order is incorrect you can manually set the order in which tables are loaded\r\n");
            // btTableSQLNameLookup
            btTableSQLNameLookup.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            btTableSQLNameLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            btTableSQLNameLookup.Location = new System.Drawing.Point(997, 36);
            btTableSQLNameLookup.Name = "btTableSQLNameLookup";
            btTableSQLNameLookup.Size = new System.Drawing.Size(37, 22);
            btTableSQLNameLookup.TabIndex = 95;
            btTableSQLNameLookup.Text = "...";
            btTableSQLNameLookup.UseVisualStyleBackColor = true;
            btTableSQLNameLookup.Click += new System.EventHandler(this.btTableSQLNameLookup_Click);
            // gpTableDesignCustomize
            gpTableDesignCustomize.AccessibleDescription = "Writeback";
            gpTableDesignCustomize.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            gpTableDesignCustomize.BackColor = System.Drawing.Color.FromArgb(255, 224, 192);
            gpTableDesignCustomize.Controls.Add(ckTableWritebackTriggerOnRefresh);
            gpTableDesignCustomize.Controls.Add(txTableWritebackLockRecCondition);
            gpTableDesignCustomize.Controls.Add(ckTableWritebackLockRecCondition);
            gpTableDesignCustomize.Controls.Add(btTableJsFormSubmitted);
            gpTableDesignCustomize.Controls.Add(groupBox4);
            gpTableDesignCustomize.Controls.Add(btTableJsFormLibrary);
            gpTableDesignCustomize.Controls.Add(btTableJsFormValidate);
            gpTableDesignCustomize.Controls.Add(btTableJsFormSetup);
            gpTableDesignCustomize.Controls.Add(txTableCreateTestDataCount);
            gpTableDesignCustomize.Controls.Add(ckTableCreateTestData);
            gpTableDesignCustomize.Controls.Add(ckTableWritebackOnlyVisible);
            gpTableDesignCustomize.Controls.Add(btTableDesignEditWritebackPostProcessSQL);
            gpTableDesignCustomize.Controls.Add(btTableDesignEditWritebackPreProcessSQL);
            gpTableDesignCustomize.Controls.Add(btTableDesignEditWritebackDeleteSQL);
            gpTableDesignCustomize.Controls.Add(btTableDesignEditWritebackSQL);
            gpTableDesignCustomize.Controls.Add(ckTableWriteback);
            gpTableDesignCustomize.Location = new System.Drawing.Point(15, 209);
            gpTableDesignCustomize.Name = "gpTableDesignCustomize";
            gpTableDesignCustomize.Size = new System.Drawing.Size(1018, 139);
            gpTableDesignCustomize.TabIndex = 33;
            gpTableDesignCustomize.TabStop = false;
            gpTableDesignCustomize.Text = "Writeback";
            // ckTableWritebackTriggerOnRefresh
            ckTableWritebackTriggerOnRefresh.AccessibleDescription = "RefreshDisplayNow";
            ckTableWritebackTriggerOnRefresh.AutoSize = true;
            ckTableWritebackTriggerOnRefresh.Location = new System.Drawing.Point(226, 23);
            ckTableWritebackTriggerOnRefresh.Name = "ckTableWritebackTriggerOnRefresh";
            ckTableWritebackTriggerOnRefresh.Size = new System.Drawing.Size(111, 21);
            ckTableWritebackTriggerOnRefresh.TabIndex = 113;
            ckTableWritebackTriggerOnRefresh.Text = "Refresh Now";
            toolTip1.SetToolTip(this.ckTableWritebackTriggerOnRefresh, resources.GetString("ckTableWritebackTriggerOnRefresh.ToolTip"));
            ckTableWritebackTriggerOnRefresh.UseVisualStyleBackColor = true;
            ckTableWritebackTriggerOnRefresh.CheckedChanged += new System.EventHandler(this.ckTableWritebackTriggerOnRefresh_CheckedChanged);
            // txTableWritebackLockRecCondition
            txTableWritebackLockRecCondition.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            txTableWritebackLockRecCondition.FormattingEnabled = true;
            txTableWritebackLockRecCondition.Items.AddRange(new object[] {
            "{_User.IsAdmin}=0",
            "{_User.IsAdmin}=0 AND {=Perm-AppLevel::IsAdmin^1}=0 ",
            "IsYes(\"{/Lock}\") AND {_User.IsAdmin}=0",
            "IsYes(\"{/Lock}\") AND {_User.IsAdmin}=0 AND {=Perm-AppLevel::IsAdmin^1}=0",
            "IsYes(\"{/Approved}\") AND {_User.IsAdmin}=0",
            "IsYes(\"{/Approved}\") AND {_User.IsAdmin}=0 AND {=Perm-AppLevel::IsAdmin^1}=0",
            "IsYes(\"{/Reviewed}\") AND {_User.IsAdmin}=0",
            "IsYes(\"{/Reviewed}\") AND {_User.IsAdmin}=0 AND {=Perm-AppLevel::IsAdmin^1}=0"});
            txTableWritebackLockRecCondition.Location = new System.Drawing.Point(155, 99);
            txTableWritebackLockRecCondition.Name = "txTableWritebackLockRecCondition";
            txTableWritebackLockRecCondition.Size = new System.Drawing.Size(193, 24);
            txTableWritebackLockRecCondition.TabIndex = 112;
            txTableWritebackLockRecCondition.SelectedIndexChanged += new System.EventHandler(this.txTableWritebackLockRecCondition_SelectedIndexChanged);
            txTableWritebackLockRecCondition.TextChanged += new System.EventHandler(this.txTableWritebackLockRecCondition_TextChanged);
            // ckTableWritebackLockRecCondition
            ckTableWritebackLockRecCondition.AccessibleDescription = "ItemReadyOnly";
            ckTableWritebackLockRecCondition.AutoSize = true;
            ckTableWritebackLockRecCondition.Location = new System.Drawing.Point(17, 98);
            ckTableWritebackLockRecCondition.Name = "ckTableWritebackLockRecCondition";
            ckTableWritebackLockRecCondition.Size = new System.Drawing.Size(101, 21);
            ckTableWritebackLockRecCondition.TabIndex = 111;
            ckTableWritebackLockRecCondition.Text = "Read Only ";
            toolTip1.SetToolTip(this.ckTableWritebackLockRecCondition, resources.GetString("ckTableWritebackLockRecCondition.ToolTip"));
            ckTableWritebackLockRecCondition.UseVisualStyleBackColor = true;
            ckTableWritebackLockRecCondition.CheckedChanged += new System.EventHandler(this.ckTableWritebackLockRecCondition_CheckedChanged);
            // btTableJsFormSubmitted
            btTableJsFormSubmitted.AccessibleDescription = "FormSubmit";
            btTableJsFormSubmitted.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            btTableJsFormSubmitted.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            btTableJsFormSubmitted.BackColor = System.Drawing.Color.White;
            btTableJsFormSubmitted.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F);
            btTableJsFormSubmitted.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            btTableJsFormSubmitted.Location = new System.Drawing.Point(822, 106);
            btTableJsFormSubmitted.Name = "btTableJsFormSubmitted";
            btTableJsFormSubmitted.Size = new System.Drawing.Size(190, 27);
            btTableJsFormSubmitted.TabIndex = 110;
            btTableJsFormSubmitted.Text = "Form Submit";
            toolTip1.SetToolTip(this.btTableJsFormSubmitted, resources.GetString("btTableJsFormSubmitted.ToolTip"));
            btTableJsFormSubmitted.UseVisualStyleBackColor = false;
            btTableJsFormSubmitted.Click += new System.EventHandler(this.btTableJsFormSubmitted_Click);
            // groupBox4
            groupBox4.AccessibleDescription = "DataEntryForm";
            groupBox4.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            groupBox4.Controls.Add(txTableWritebackEntryFormColumns);
            groupBox4.Controls.Add(label22);
            groupBox4.Controls.Add(txTableWritebackEntryFormHeight);
            groupBox4.Controls.Add(txTableWritebackEntryFormWidth);
            groupBox4.Controls.Add(label21);
            groupBox4.Controls.Add(label20);
            groupBox4.Location = new System.Drawing.Point(379, 17);
            groupBox4.Name = "groupBox4";
            groupBox4.Size = new System.Drawing.Size(235, 116);
            groupBox4.TabIndex = 109;
            groupBox4.TabStop = false;
            groupBox4.Text = "Data Entry Form";
            // txTableWritebackEntryFormColumns
            txTableWritebackEntryFormColumns.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            txTableWritebackEntryFormColumns.FormattingEnabled = true;
            txTableWritebackEntryFormColumns.Items.AddRange(new object[] {
            "",
            "Auto",
            "2",
            "3",
            "4"});
            txTableWritebackEntryFormColumns.Location = new System.Drawing.Point(108, 82);
            txTableWritebackEntryFormColumns.Name = "txTableWritebackEntryFormColumns";
            txTableWritebackEntryFormColumns.Size = new System.Drawing.Size(124, 24);
            txTableWritebackEntryFormColumns.TabIndex = 113;
            txTableWritebackEntryFormColumns.SelectedIndexChanged += new System.EventHandler(this.txTableWritebackEntryFormColumns_SelectedIndexChanged);
            // label22
            label22.AccessibleDescription = "ColumnsData";
            label22.AutoSize = true;
            label22.Location = new System.Drawing.Point(23, 81);
            label22.Name = "label22";
            label22.Size = new System.Drawing.Size(62, 17);
            label22.TabIndex = 112;
            label22.Text = "Columns";
            // txTableWritebackEntryFormHeight
            txTableWritebackEntryFormHeight.FormattingEnabled = true;
            txTableWritebackEntryFormHeight.Items.AddRange(new object[] {
            "Auto",
            "Screen Height",
            "450px",
            "500px",
            "600px",
            "700px",
            "800px",
            "900px",
            "1000px"});
            txTableWritebackEntryFormHeight.Location = new System.Drawing.Point(108, 52);
            txTableWritebackEntryFormHeight.Name = "txTableWritebackEntryFormHeight";
            txTableWritebackEntryFormHeight.Size = new System.Drawing.Size(124, 24);
            txTableWritebackEntryFormHeight.TabIndex = 111;
            txTableWritebackEntryFormHeight.TextChanged += new System.EventHandler(this.txTableWritebackEntryFormHeight_TextChanged);
            // txTableWritebackEntryFormWidth
            txTableWritebackEntryFormWidth.FormattingEnabled = true;
            txTableWritebackEntryFormWidth.Items.AddRange(new object[] {
            "Auto",
            "Screen Width",
            "Screen Width 80%",
            "600px",
            "720px",
            "800px",
            "870px",
            "900px",
            "1000px",
            "1265px",
            "1420px",
            "1600px",
            "1920px"});
            txTableWritebackEntryFormWidth.Location = new System.Drawing.Point(108, 22);
            txTableWritebackEntryFormWidth.Name = "txTableWritebackEntryFormWidth";
            txTableWritebackEntryFormWidth.Size = new System.Drawing.Size(124, 24);
            txTableWritebackEntryFormWidth.TabIndex = 110;
            txTableWritebackEntryFormWidth.TextChanged += new System.EventHandler(this.txTableWritebackEntryFormWidth_TextChanged);
            // label21
            label21.AccessibleDescription = "SizeHeight";
            label21.AutoSize = true;
            label21.Location = new System.Drawing.Point(23, 53);
            label21.Name = "label21";
            label21.Size = new System.Drawing.Size(49, 17);
            label21.TabIndex = 109;
            label21.Text = "Height";
            // label20
            label20.AccessibleDescription = "SizeWidth";
            label20.AutoSize = true;
            label20.Location = new System.Drawing.Point(23, 25);
            label20.Name = "label20";
            label20.Size = new System.Drawing.Size(44, 17);
            label20.TabIndex = 108;
            label20.Text = "Width";
            // btTableJsFormLibrary
            btTableJsFormLibrary.AccessibleDescription = "FormLibrary";
            btTableJsFormLibrary.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            btTableJsFormLibrary.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            btTableJsFormLibrary.BackColor = System.Drawing.Color.White;
            btTableJsFormLibrary.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F);
            btTableJsFormLibrary.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            btTableJsFormLibrary.Location = new System.Drawing.Point(822, 17);
            btTableJsFormLibrary.Name = "btTableJsFormLibrary";
            btTableJsFormLibrary.Size = new System.Drawing.Size(190, 27);
            btTableJsFormLibrary.TabIndex = 107;
            btTableJsFormLibrary.Text = "Form Library";
            toolTip1.SetToolTip(this.btTableJsFormLibrary, resources.GetString("btTableJsFormLibrary.ToolTip"));
            btTableJsFormLibrary.UseVisualStyleBackColor = false;
            btTableJsFormLibrary.Click += new System.EventHandler(this.btTableJsFormLibrary_Click);
            // btTableJsFormValidate
            btTableJsFormValidate.AccessibleDescription = "FormValidate";
            btTableJsFormValidate.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            btTableJsFormValidate.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            btTableJsFormValidate.BackColor = System.Drawing.Color.White;
            btTableJsFormValidate.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F);
            btTableJsFormValidate.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            btTableJsFormValidate.Location = new System.Drawing.Point(822, 75);
            btTableJsFormValidate.Name = "btTableJsFormValidate";
            btTableJsFormValidate.Size = new System.Drawing.Size(190, 27);
            btTableJsFormValidate.TabIndex = 106;
            btTableJsFormValidate.Text = "Form Validate";
            toolTip1.SetToolTip(this.btTableJsFormValidate, resources.GetString("btTableJsFormValidate.ToolTip"));
            btTableJsFormValidate.UseVisualStyleBackColor = false;
            btTableJsFormValidate.Click += new System.EventHandler(this.btTableJsFormValidate_Click);
            // btTableJsFormSetup
            btTableJsFormSetup.AccessibleDescription = "FormSetup";
            btTableJsFormSetup.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            btTableJsFormSetup.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            btTableJsFormSetup.BackColor = System.Drawing.Color.White;
            btTableJsFormSetup.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F);
            btTableJsFormSetup.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            btTableJsFormSetup.Location = new System.Drawing.Point(822, 45);
            btTableJsFormSetup.Name = "btTableJsFormSetup";
            btTableJsFormSetup.Size = new System.Drawing.Size(190, 27);
            btTableJsFormSetup.TabIndex = 105;
            btTableJsFormSetup.Text = "Form Setup";
            toolTip1.SetToolTip(this.btTableJsFormSetup, resources.GetString("btTableJsFormSetup.ToolTip"));
            btTableJsFormSetup.UseVisualStyleBackColor = false;
            btTableJsFormSetup.Click += new System.EventHandler(this.btTableJsFormSetup_Click);
            // txTableCreateTestDataCount
            txTableCreateTestDataCount.Location = new System.Drawing.Point(298, 72);
            txTableCreateTestDataCount.Name = "txTableCreateTestDataCount";
            txTableCreateTestDataCount.Size = new System.Drawing.Size(50, 22);
            txTableCreateTestDataCount.TabIndex = 104;
            toolTip1.SetToolTip(this.txTableCreateTestDataCount, "Number of records to create e.g. 5, 25 or 300");
            txTableCreateTestDataCount.TextChanged += new System.EventHandler(this.txTableCreateTestDataCount_TextChanged);
            // ckTableCreateTestData
            ckTableCreateTestData.AccessibleDescription = "DataCreateTest";
            ckTableCreateTestData.AutoSize = true;
            ckTableCreateTestData.Location = new System.Drawing.Point(17, 73);
            ckTableCreateTestData.Name = "ckTableCreateTestData";
            ckTableCreateTestData.Size = new System.Drawing.Size(138, 21);
            ckTableCreateTestData.TabIndex = 103;
            ckTableCreateTestData.Text = "Create Test Data";
            toolTip1.SetToolTip(this.ckTableCreateTestData, "Auto create test data when no query is defined");
            ckTableCreateTestData.UseVisualStyleBackColor = true;
            ckTableCreateTestData.CheckedChanged += new System.EventHandler(this.ckTableCreateTestData_CheckedChanged);
            // ckTableWritebackOnlyVisible
            ckTableWritebackOnlyVisible.AccessibleDescription = "WritebackOnly";
            ckTableWritebackOnlyVisible.AutoSize = true;
            ckTableWritebackOnlyVisible.Location = new System.Drawing.Point(17, 48);
            ckTableWritebackOnlyVisible.Name = "ckTableWritebackOnlyVisible";
            ckTableWritebackOnlyVisible.Size = new System.Drawing.Size(126, 21);
            ckTableWritebackOnlyVisible.TabIndex = 29;
            ckTableWritebackOnlyVisible.Text = "Writeback Only";
            toolTip1.SetToolTip(this.ckTableWritebackOnlyVisible, "Enabling this will mean the table will only be visible as a Writeback Table.\r\nIt will not be available for running queries.");
            ckTableWritebackOnlyVisible.UseVisualStyleBackColor = true;
            ckTableWritebackOnlyVisible.CheckedChanged += new System.EventHandler(this.ckTableWritebackOnlyVisible_CheckedChanged);
            // btTableDesignEditWritebackPostProcessSQL
            btTableDesignEditWritebackPostProcessSQL.AccessibleDescription = "ProcessPost";
            btTableDesignEditWritebackPostProcessSQL.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            btTableDesignEditWritebackPostProcessSQL.BackColor = System.Drawing.Color.White;
            btTableDesignEditWritebackPostProcessSQL.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F);
            btTableDesignEditWritebackPostProcessSQL.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            btTableDesignEditWritebackPostProcessSQL.Location = new System.Drawing.Point(620, 45);
            btTableDesignEditWritebackPostProcessSQL.Name = "btTableDesignEditWritebackPostProcessSQL";
            btTableDesignEditWritebackPostProcessSQL.Size = new System.Drawing.Size(190, 27);
            btTableDesignEditWritebackPostProcessSQL.TabIndex = 28;
            btTableDesignEditWritebackPostProcessSQL.Text = "Post-process";
            toolTip1.SetToolTip(this.btTableDesignEditWritebackPostProcessSQL, resources.GetString("btTableDesignEditWritebackPostProcessSQL.ToolTip"));
            btTableDesignEditWritebackPostProcessSQL.UseVisualStyleBackColor = false;
            btTableDesignEditWritebackPostProcessSQL.Click += new System.EventHandler(this.btTableDesignEditWritebackPostProcessSQL_Click);
            // btTableDesignEditWritebackPreProcessSQL
            btTableDesignEditWritebackPreProcessSQL.AccessibleDescription = "ProcessPre";
            btTableDesignEditWritebackPreProcessSQL.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            btTableDesignEditWritebackPreProcessSQL.BackColor = System.Drawing.Color.White;
            btTableDesignEditWritebackPreProcessSQL.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F);
            btTableDesignEditWritebackPreProcessSQL.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            btTableDesignEditWritebackPreProcessSQL.Location = new System.Drawing.Point(620, 17);
            btTableDesignEditWritebackPreProcessSQL.Name = "btTableDesignEditWritebackPreProcessSQL";
            btTableDesignEditWritebackPreProcessSQL.Size = new System.Drawing.Size(190, 27);
            btTableDesignEditWritebackPreProcessSQL.TabIndex = 27;
            btTableDesignEditWritebackPreProcessSQL.Text = "Preprocess";
            toolTip1.SetToolTip(this.btTableDesignEditWritebackPreProcessSQL, resources.GetString("btTableDesignEditWritebackPreProcessSQL.ToolTip"));
            btTableDesignEditWritebackPreProcessSQL.UseVisualStyleBackColor = false;
            btTableDesignEditWritebackPreProcessSQL.Click += new System.EventHandler(this.btTableDesignEditWritebackPreProcessSQL_Click);
            // btTableDesignEditWritebackDeleteSQL
            btTableDesignEditWritebackDeleteSQL.AccessibleDescription = "WritebackSQLDelete";
            btTableDesignEditWritebackDeleteSQL.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            btTableDesignEditWritebackDeleteSQL.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            btTableDesignEditWritebackDeleteSQL.BackColor = System.Drawing.Color.White;
            btTableDesignEditWritebackDeleteSQL.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F);
            btTableDesignEditWritebackDeleteSQL.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            btTableDesignEditWritebackDeleteSQL.Location = new System.Drawing.Point(620, 106);
            btTableDesignEditWritebackDeleteSQL.Name = "btTableDesignEditWritebackDeleteSQL";
            btTableDesignEditWritebackDeleteSQL.Size = new System.Drawing.Size(190, 27);
            btTableDesignEditWritebackDeleteSQL.TabIndex = 26;
            btTableDesignEditWritebackDeleteSQL.Text = "Writeback SQL Delete";
            toolTip1.SetToolTip(this.btTableDesignEditWritebackDeleteSQL, resources.GetString("btTableDesignEditWritebackDeleteSQL.ToolTip"));
            btTableDesignEditWritebackDeleteSQL.UseVisualStyleBackColor = false;
            btTableDesignEditWritebackDeleteSQL.Click += new System.EventHandler(this.btTableDesignEditWritebackDeleteSQL_Click);
            // btTableDesignEditWritebackSQL
            btTableDesignEditWritebackSQL.AccessibleDescription = "WritebackSQLRec";
            btTableDesignEditWritebackSQL.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            btTableDesignEditWritebackSQL.BackColor = System.Drawing.Color.White;
            btTableDesignEditWritebackSQL.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F);
            btTableDesignEditWritebackSQL.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            btTableDesignEditWritebackSQL.Location = new System.Drawing.Point(620, 78);
            btTableDesignEditWritebackSQL.Name = "btTableDesignEditWritebackSQL";
            btTableDesignEditWritebackSQL.Size = new System.Drawing.Size(190, 27);
            btTableDesignEditWritebackSQL.TabIndex = 25;
            btTableDesignEditWritebackSQL.Text = "Writeback SQL Record";
            toolTip1.SetToolTip(this.btTableDesignEditWritebackSQL, "By default the writeback SQL to update and insert records is automatically generated.\r\nUse this option when you want to write your own custom SQL logic.");
            btTableDesignEditWritebackSQL.UseVisualStyleBackColor = false;
            btTableDesignEditWritebackSQL.Click += new System.EventHandler(this.btTableDesignEditWritebackSQL_Click);
            // ckTableWriteback
            ckTableWriteback.AccessibleDescription = "WritebackAllow";
            ckTableWriteback.AutoSize = true;
            ckTableWriteback.Location = new System.Drawing.Point(17, 23);
            ckTableWriteback.Name = "ckTableWriteback";
            ckTableWriteback.Size = new System.Drawing.Size(129, 21);
            ckTableWriteback.TabIndex = 26;
            ckTableWriteback.Text = "Allow Writeback";
            toolTip1.SetToolTip(this.ckTableWriteback, "Users will be allowed to edit and add new records into the Table");
            ckTableWriteback.UseVisualStyleBackColor = true;
            ckTableWriteback.CheckedChanged += new System.EventHandler(this.ckTableWriteback_CheckedChanged);
            // gpTableDesignBasedOnQuery
            gpTableDesignBasedOnQuery.AccessibleDescription = "Design";
            gpTableDesignBasedOnQuery.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            gpTableDesignBasedOnQuery.BackColor = System.Drawing.Color.FromArgb(220, 255, 255);
            gpTableDesignBasedOnQuery.Controls.Add(ckTableBaseDesignOnQuery);
            gpTableDesignBasedOnQuery.Controls.Add(btEditQuery);
            gpTableDesignBasedOnQuery.Location = new System.Drawing.Point(15, 354);
            gpTableDesignBasedOnQuery.Name = "gpTableDesignBasedOnQuery";
            gpTableDesignBasedOnQuery.Size = new System.Drawing.Size(1018, 65);
            gpTableDesignBasedOnQuery.TabIndex = 31;
            gpTableDesignBasedOnQuery.TabStop = false;
            gpTableDesignBasedOnQuery.Text = "Design";
            // ckTableBaseDesignOnQuery
            ckTableBaseDesignOnQuery.AccessibleDescription = "TableBasedOnQuery";
            ckTableBaseDesignOnQuery.AutoSize = true;
            ckTableBaseDesignOnQuery.Location = new System.Drawing.Point(17, 24);
            ckTableBaseDesignOnQuery.Name = "ckTableBaseDesignOnQuery";
            ckTableBaseDesignOnQuery.Size = new System.Drawing.Size(171, 21);
            ckTableBaseDesignOnQuery.TabIndex = 0;
            ckTableBaseDesignOnQuery.Text = "Base design on Query";
            toolTip1.SetToolTip(this.ckTableBaseDesignOnQuery, resources.GetString("ckTableBaseDesignOnQuery.ToolTip"));
            ckTableBaseDesignOnQuery.UseVisualStyleBackColor = true;
            ckTableBaseDesignOnQuery.CheckedChanged += new System.EventHandler(this.ckTableBaseDesignOnQuery_CheckedChanged);
            // btEditQuery
            btEditQuery.AccessibleDescription = "QueryEdit";
            btEditQuery.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            btEditQuery.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            btEditQuery.Location = new System.Drawing.Point(853, 17);
            btEditQuery.Name = "btEditQuery";
            btEditQuery.Size = new System.Drawing.Size(150, 33);
            btEditQuery.TabIndex = 24;
            btEditQuery.Text = "&Edit Query";
            toolTip1.SetToolTip(this.btEditQuery, resources.GetString("btEditQuery.ToolTip"));
            btEditQuery.UseVisualStyleBackColor = true;
            btEditQuery.Click += new System.EventHandler(this.btEditQuery_Click);
            // cbTableFolder
            cbTableFolder.FormattingEnabled = true;
            cbTableFolder.Location = new System.Drawing.Point(482, 83);
            cbTableFolder.Name = "cbTableFolder";
            cbTableFolder.Size = new System.Drawing.Size(292, 24);
            cbTableFolder.TabIndex = 30;
            cbTableFolder.SelectedIndexChanged += new System.EventHandler(this.cbTableFolder_SelectedIndexChanged);
            cbTableFolder.TextChanged += new System.EventHandler(this.cbTableFolder_TextChanged);
            // lbTableFolder
            lbTableFolder.AccessibleDescription = "Folder";
            lbTableFolder.AutoSize = true;
            lbTableFolder.Location = new System.Drawing.Point(482, 63);
            lbTableFolder.Name = "lbTableFolder";
            lbTableFolder.Size = new System.Drawing.Size(48, 17);
            lbTableFolder.TabIndex = 27;
            lbTableFolder.Text = "Folder";
            toolTip1.SetToolTip(this.lbTableFolder, resources.GetString("lbTableFolder.ToolTip"));
            // txTableSQLName
            txTableSQLName.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            txTableSQLName.Location = new System.Drawing.Point(482, 38);
            txTableSQLName.MaxLength = 300000;
            txTableSQLName.Name = "txTableSQLName";
            txTableSQLName.Size = new System.Drawing.Size(506, 22);
            txTableSQLName.TabIndex = 16;
            txTableSQLName.TextChanged += new System.EventHandler(this.txTableSQLName_TextChanged);
            // lbTableSQLName
            lbTableSQLName.AccessibleDescription = "TableSQLName";
            lbTableSQLName.AutoSize = true;
            lbTableSQLName.Location = new System.Drawing.Point(478, 18);
            lbTableSQLName.Name = "lbTableSQLName";
            lbTableSQLName.Size = new System.Drawing.Size(117, 17);
            lbTableSQLName.TabIndex = 15;
            lbTableSQLName.Text = "Table SQL Name";
            toolTip1.SetToolTip(this.lbTableSQLName, resources.GetString("lbTableSQLName.ToolTip"));
            // txTableCode
            txTableCode.Location = new System.Drawing.Point(208, 38);
            txTableCode.MaxLength = 50;
            txTableCode.Name = "txTableCode";
            txTableCode.Size = new System.Drawing.Size(252, 22);
            txTableCode.TabIndex = 14;
            txTableCode.TextChanged += new System.EventHandler(this.txTableCode_TextChanged);
            // lbTableCode
            lbTableCode.AccessibleDescription = "TableCode";
            lbTableCode.AutoSize = true;
            lbTableCode.Location = new System.Drawing.Point(205, 18);
            lbTableCode.Name = "lbTableCode";
            lbTableCode.Size = new System.Drawing.Size(81, 17);
            lbTableCode.TabIndex = 13;
            lbTableCode.Text = "Table Code";
            toolTip1.SetToolTip(this.lbTableCode, resources.GetString("lbTableCode.ToolTip"));
            // txTableDescription
            txTableDescription.Location = new System.Drawing.Point(16, 83);
            txTableDescription.MaxLength = 500;
            txTableDescription.Name = "txTableDescription";
            txTableDescription.Size = new System.Drawing.Size(444, 22);
            txTableDescription.TabIndex = 5;
            txTableDescription.TextChanged += new System.EventHandler(this.txTableDescription_TextChanged);
            // cbTableCategory
            cbTableCategory.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbTableCategory.FormattingEnabled = true;
            cbTableCategory.Location = new System.Drawing.Point(16, 36);
            cbTableCategory.Name = "cbTableCategory";
            cbTableCategory.Size = new System.Drawing.Size(166, 24);
            cbTableCategory.TabIndex = 7;
            cbTableCategory.SelectedIndexChanged += new System.EventHandler(this.cbTableCategory_SelectedIndexChanged);
            // lbTableCategory
            lbTableCategory.AccessibleDescription = "Category";
            lbTableCategory.AutoSize = true;
        }
    }
}
