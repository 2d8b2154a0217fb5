using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.Query
{
    public partial class QueryDashboard
    {
        /// <summary>
        /// Designer layout: General (page details, version, zoom, styling), Tiles (tile list, tile details, preview) and Links (report links, QR code) tabs, with the form buttons below.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tcMain = new System.Windows.Forms.TabControl();
            this.tabGeneral = new System.Windows.Forms.TabPage();
            this.gpPageResize = new System.Windows.Forms.GroupBox();
            this.lbPageZoom = new System.Windows.Forms.Label();
            this.spPageZoom = new System.Windows.Forms.NumericUpDown();
            this.gpVersion = new System.Windows.Forms.GroupBox();
            this.txVersionMajor = new System.Windows.Forms.TextBox();
            this.txVersionMinor = new System.Windows.Forms.TextBox();
            this.txVersionRev = new System.Windows.Forms.TextBox();
            this.lbVersion = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.gpHeaderDetails = new System.Windows.Forms.GroupBox();
            this.ckPageOwnerLock = new System.Windows.Forms.CheckBox();
            this.txPageAuthor = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txPageComments = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txPageDescription = new System.Windows.Forms.TextBox();
            this.lbHeaderDescription = new System.Windows.Forms.Label();
            this.txPageCode = new System.Windows.Forms.TextBox();
            this.lbPageCode = new System.Windows.Forms.Label();
            this.tabTiles = new System.Windows.Forms.TabPage();
            this.btSideMoveUp = new System.Windows.Forms.Button();
            this.btSideMoveDown = new System.Windows.Forms.Button();
            this.btSideRefresh = new System.Windows.Forms.Button();
            this.btSideDelete = new System.Windows.Forms.Button();
            this.btSideNew = new System.Windows.Forms.Button();
            this.lvRows = new System.Windows.Forms.ListView();
            this.gpLineDetails = new System.Windows.Forms.GroupBox();
            this.txRowDescription = new System.Windows.Forms.TextBox();
            this.txRowTitle = new System.Windows.Forms.TextBox();
            this.lbRowTitle = new System.Windows.Forms.Label();
            this.lbDescription = new System.Windows.Forms.Label();
            this.btApply = new System.Windows.Forms.Button();
            this.btHelp = new System.Windows.Forms.Button();
            this.btSave = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.imageListMain = new System.Windows.Forms.ImageList(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.cbPageGroup = new System.Windows.Forms.ComboBox();
            this.lbGroup = new System.Windows.Forms.Label();
            this.txPageTitle = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.lbModifiedBy = new System.Windows.Forms.Label();
            this.ckPageEnabled = new System.Windows.Forms.CheckBox();
            this.txPageEmail = new System.Windows.Forms.TextBox();
            this.lbEmail = new System.Windows.Forms.Label();
            this.pcPreview = new System.Windows.Forms.PictureBox();
            this.gpPageStyling = new System.Windows.Forms.GroupBox();
            this.gpPageColourBackground = new System.Windows.Forms.GroupBox();
            this.lbPageBackgroundPage = new System.Windows.Forms.Label();
            this.btPageBackgroundPage = new System.Windows.Forms.Button();
            this.lbPageBackgroundTiles = new System.Windows.Forms.Label();
            this.btPageBackgroundTiles = new System.Windows.Forms.Button();
            this.gpPageSpacing = new System.Windows.Forms.GroupBox();
            this.label20 = new System.Windows.Forms.Label();
            this.spPageSpacingTop = new System.Windows.Forms.NumericUpDown();
            this.label19 = new System.Windows.Forms.Label();
            this.spPageSpacingLeft = new System.Windows.Forms.NumericUpDown();
            this.label18 = new System.Windows.Forms.Label();
            this.spPageSpacingHorz = new System.Windows.Forms.NumericUpDown();
            this.label17 = new System.Windows.Forms.Label();
            this.spPageSpacingVert = new System.Windows.Forms.NumericUpDown();
            this.ckPageResponsiveDesign = new System.Windows.Forms.CheckBox();
            this.gpPagePack = new System.Windows.Forms.GroupBox();
            this.ckPagePackHorz = new System.Windows.Forms.CheckBox();
            this.ckPagePackVert = new System.Windows.Forms.CheckBox();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.ckPageBackgroundTiles = new System.Windows.Forms.CheckBox();
            this.ckPageBackgroundPage = new System.Windows.Forms.CheckBox();
            this.cbPageBorders = new System.Windows.Forms.ComboBox();
            this.label22 = new System.Windows.Forms.Label();
            this.txPageImageUrl = new System.Windows.Forms.TextBox();
            this.label21 = new System.Windows.Forms.Label();
            this.gpPageTileContent = new System.Windows.Forms.GroupBox();
            this.label24 = new System.Windows.Forms.Label();
            this.cbPageTileContentBorders = new System.Windows.Forms.ComboBox();
            this.label23 = new System.Windows.Forms.Label();
            this.cbPageTileContentColors = new System.Windows.Forms.ComboBox();
            this.lbRefreshHint = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.btView = new System.Windows.Forms.Button();
            this.txRowCode = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txRowContentExpandedUrl = new System.Windows.Forms.TextBox();
            this.txRowContentUrl = new System.Windows.Forms.TextBox();
            this.lbRowContentUrl = new System.Windows.Forms.Label();
            this.lbRowExpandedContentUrl = new System.Windows.Forms.Label();
            this.gpRowTitle = new System.Windows.Forms.GroupBox();
            this.ckRowDescriptionHide = new System.Windows.Forms.CheckBox();
            this.ckRowTitleHide = new System.Windows.Forms.CheckBox();
            this.spRowTitleHeight = new System.Windows.Forms.NumericUpDown();
            this.ckRowTitleFontBold = new System.Windows.Forms.CheckBox();
            this.lbRowTitleFontColor = new System.Windows.Forms.Label();
            this.btRowTitleFontColor = new System.Windows.Forms.Button();
            this.lbRowTitleBackColor = new System.Windows.Forms.Label();
            this.btRowTitleBackColor = new System.Windows.Forms.Button();
            this.txRowContentTooltip = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.gpRowOptions = new System.Windows.Forms.GroupBox();
            this.label13 = new System.Windows.Forms.Label();
            this.cbRowBorders = new System.Windows.Forms.ComboBox();
            this.lbRowRowSelectorLevel = new System.Windows.Forms.Label();
            this.spRowRowSelectorLevel = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.spRowZoom = new System.Windows.Forms.NumericUpDown();
            this.ckRowAlwaysOnTop = new System.Windows.Forms.CheckBox();
            this.ckRowScrollBarsShow = new System.Windows.Forms.CheckBox();
            this.ckRowAutoFit = new System.Windows.Forms.CheckBox();
            this.ckRowTitleFontColor = new System.Windows.Forms.CheckBox();
            this.ckRowTitleBackColor = new System.Windows.Forms.CheckBox();
            this.gpRowLocation = new System.Windows.Forms.GroupBox();
            this.label15 = new System.Windows.Forms.Label();
            this.spRowLocationHeight = new System.Windows.Forms.NumericUpDown();
            this.label14 = new System.Windows.Forms.Label();
            this.spRowLocationWidth = new System.Windows.Forms.NumericUpDown();
            this.label10 = new System.Windows.Forms.Label();
            this.spRowLocationTop = new System.Windows.Forms.NumericUpDown();
            this.label8 = new System.Windows.Forms.Label();
            this.spRowLocationLeft = new System.Windows.Forms.NumericUpDown();
            this.ckRowTileBackColor = new System.Windows.Forms.CheckBox();
            this.lbRowTileBackColor = new System.Windows.Forms.Label();
            this.btRowTileBackColor = new System.Windows.Forms.Button();
            this.ckRowTitleHeight = new System.Windows.Forms.CheckBox();
            this.txRowTitleFontColor = new System.Windows.Forms.TextBox();
            this.txRowTitleBackColor = new System.Windows.Forms.TextBox();
            this.txPageBackgroundTiles = new System.Windows.Forms.TextBox();
            this.txPageBackgroundPage = new System.Windows.Forms.TextBox();
            this.txRowTileBackColor = new System.Windows.Forms.TextBox();
            this.tabLinks = new System.Windows.Forms.TabPage();
            this.btRowContentCustomHtml = new System.Windows.Forms.Button();
            this.label16 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.pcReportQR = new System.Windows.Forms.PictureBox();
            this.txReportLink = new System.Windows.Forms.TextBox();
            this.btReportLink = new System.Windows.Forms.Button();
            this.lbReportLink = new System.Windows.Forms.Label();
            this.txReportLinkLocked = new System.Windows.Forms.TextBox();
            this.btReportLinkLocked = new System.Windows.Forms.Button();
            this.label25 = new System.Windows.Forms.Label();
            this.btRowContentExpandedUrl = new System.Windows.Forms.Button();
            this.btRowContentUrl = new System.Windows.Forms.Button();
            this.btRowContentExpandedUrlMedia = new System.Windows.Forms.Button();
            this.btRowContentUrlMedia = new System.Windows.Forms.Button();
            this.btPreviewAlign = new System.Windows.Forms.Button();
            this.btSideSort = new System.Windows.Forms.Button();
            this.btRowPreviewAlign = new System.Windows.Forms.Button();
            this.ckPreviewSnapToGrid = new System.Windows.Forms.CheckBox();
            this.btRowPreviewPack = new System.Windows.Forms.Button();
            this.btPreviewPack = new System.Windows.Forms.Button();
            this.ckPageRequiresLogon = new System.Windows.Forms.CheckBox();
            this.ckRowHeaderFreeze = new System.Windows.Forms.CheckBox();
            this.tcMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabGeneral
            // 
            this.tabGeneral.Name = "tabGeneral";
            this.tabGeneral.Text = "General";
            this.tabGeneral.UseVisualStyleBackColor = true;
            this.tabGeneral.Controls.AddRange(new System.Windows.Forms.Control[] { this.gpPageResize, this.gpVersion, this.gpHeaderDetails, this.gpPageStyling });
            // 
            // gpPageResize
            // 
            this.gpPageResize.Location = new System.Drawing.Point(8, 428);
            this.gpPageResize.Size = new System.Drawing.Size(206, 54);
            this.gpPageResize.Name = "gpPageResize";
            this.gpPageResize.Text = "Resize";
            this.gpPageResize.Controls.AddRange(new System.Windows.Forms.Control[] { this.lbPageZoom, this.spPageZoom });
            // 
            // lbPageZoom
            // 
            this.lbPageZoom.Location = new System.Drawing.Point(10, 20);
            this.lbPageZoom.Size = new System.Drawing.Size(110, 22);
            this.lbPageZoom.Name = "lbPageZoom";
            this.lbPageZoom.Text = "Zoom";
            // 
            // spPageZoom
            // 
            this.spPageZoom.Location = new System.Drawing.Point(126, 20);
            this.spPageZoom.Size = new System.Drawing.Size(70, 22);
            this.spPageZoom.Name = "spPageZoom";
            this.spPageZoom.DecimalPlaces = 2;
            this.spPageZoom.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.spPageZoom.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            this.spPageZoom.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // gpVersion
            // 
            this.gpVersion.Location = new System.Drawing.Point(8, 368);
            this.gpVersion.Size = new System.Drawing.Size(266, 54);
            this.gpVersion.Name = "gpVersion";
            this.gpVersion.Text = "Version";
            this.gpVersion.Controls.AddRange(new System.Windows.Forms.Control[] { this.txVersionMajor, this.txVersionMinor, this.txVersionRev, this.lbVersion, this.label4, this.label5, this.label6 });
            // 
            // txVersionMajor
            // 
            this.txVersionMajor.Location = new System.Drawing.Point(76, 20);
            this.txVersionMajor.Size = new System.Drawing.Size(40, 22);
            this.txVersionMajor.Name = "txVersionMajor";
            // 
            // txVersionMinor
            // 
            this.txVersionMinor.Location = new System.Drawing.Point(138, 20);
            this.txVersionMinor.Size = new System.Drawing.Size(40, 22);
            this.txVersionMinor.Name = "txVersionMinor";
            // 
            // txVersionRev
            // 
            this.txVersionRev.Location = new System.Drawing.Point(200, 20);
            this.txVersionRev.Size = new System.Drawing.Size(40, 22);
            this.txVersionRev.Name = "txVersionRev";
            // 
            // lbVersion
            // 
            this.lbVersion.Location = new System.Drawing.Point(10, 20);
            this.lbVersion.Size = new System.Drawing.Size(60, 22);
            this.lbVersion.Name = "lbVersion";
            this.lbVersion.Text = "Version";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(122, 20);
            this.label4.Size = new System.Drawing.Size(10, 22);
            this.label4.Name = "label4";
            this.label4.Text = ".";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(184, 20);
            this.label5.Size = new System.Drawing.Size(10, 22);
            this.label5.Name = "label5";
            this.label5.Text = ".";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(246, 20);
            this.label6.Size = new System.Drawing.Size(10, 22);
            this.label6.Name = "label6";
            this.label6.Text = "";
            // 
            // gpHeaderDetails
            // 
            this.gpHeaderDetails.Location = new System.Drawing.Point(8, 8);
            this.gpHeaderDetails.Size = new System.Drawing.Size(356, 354);
            this.gpHeaderDetails.Name = "gpHeaderDetails";
            this.gpHeaderDetails.Text = "Details";
            this.gpHeaderDetails.Controls.AddRange(new System.Windows.Forms.Control[] { this.ckPageOwnerLock, this.txPageAuthor, this.label2, this.txPageComments, this.label1, this.txPageDescription, this.lbHeaderDescription, this.txPageCode, this.lbPageCode, this.cbPageGroup, this.lbGroup, this.txPageTitle, this.label12, this.lbModifiedBy, this.ckPageEnabled, this.txPageEmail, this.lbEmail, this.ckPageRequiresLogon });
            // 
            // ckPageOwnerLock
            // 
            this.ckPageOwnerLock.Location = new System.Drawing.Point(10, 260);
            this.ckPageOwnerLock.Size = new System.Drawing.Size(200, 22);
            this.ckPageOwnerLock.Name = "ckPageOwnerLock";
            this.ckPageOwnerLock.Text = "Owner Lock";
            // 
            // txPageAuthor
            // 
            this.txPageAuthor.Location = new System.Drawing.Point(126, 170);
            this.txPageAuthor.Size = new System.Drawing.Size(220, 22);
            this.txPageAuthor.Name = "txPageAuthor";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(10, 170);
            this.label2.Size = new System.Drawing.Size(110, 22);
            this.label2.Name = "label2";
            this.label2.Text = "Author";
            // 
            // txPageComments
            // 
            this.txPageComments.Location = new System.Drawing.Point(126, 140);
            this.txPageComments.Size = new System.Drawing.Size(220, 22);
            this.txPageComments.Name = "txPageComments";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(10, 140);
            this.label1.Size = new System.Drawing.Size(110, 22);
            this.label1.Name = "label1";
            this.label1.Text = "Comments";
            // 
            // txPageDescription
            // 
            this.txPageDescription.Location = new System.Drawing.Point(126, 110);
            this.txPageDescription.Size = new System.Drawing.Size(220, 22);
            this.txPageDescription.Name = "txPageDescription";
            // 
            // lbHeaderDescription
            // 
            this.lbHeaderDescription.Location = new System.Drawing.Point(10, 110);
            this.lbHeaderDescription.Size = new System.Drawing.Size(110, 22);
            this.lbHeaderDescription.Name = "lbHeaderDescription";
            this.lbHeaderDescription.Text = "Description";
            // 
            // txPageCode
            // 
            this.txPageCode.Location = new System.Drawing.Point(126, 50);
            this.txPageCode.Size = new System.Drawing.Size(220, 22);
            this.txPageCode.Name = "txPageCode";
            // 
            // lbPageCode
            // 
            this.lbPageCode.Location = new System.Drawing.Point(10, 50);
            this.lbPageCode.Size = new System.Drawing.Size(110, 22);
            this.lbPageCode.Name = "lbPageCode";
            this.lbPageCode.Text = "Code";
            // 
            // tabTiles
            // 
            this.tabTiles.Name = "tabTiles";
            this.tabTiles.Text = "Tiles";
            this.tabTiles.UseVisualStyleBackColor = true;
            this.tabTiles.Controls.AddRange(new System.Windows.Forms.Control[] { this.btSideMoveUp, this.btSideMoveDown, this.btSideRefresh, this.btSideDelete, this.btSideNew, this.lvRows, this.gpLineDetails, this.pcPreview, this.btPreviewAlign, this.btSideSort, this.ckPreviewSnapToGrid, this.btPreviewPack });
            // 
            // btSideMoveUp
            // 
            this.btSideMoveUp.Location = new System.Drawing.Point(140, 8);
            this.btSideMoveUp.Size = new System.Drawing.Size(62, 24);
            this.btSideMoveUp.Name = "btSideMoveUp";
            this.btSideMoveUp.Text = "Up";
            this.btSideMoveUp.Click += new System.EventHandler(this.btSideMoveUp_Click);
            // 
            // btSideMoveDown
            // 
            this.btSideMoveDown.Location = new System.Drawing.Point(206, 8);
            this.btSideMoveDown.Size = new System.Drawing.Size(62, 24);
            this.btSideMoveDown.Name = "btSideMoveDown";
            this.btSideMoveDown.Text = "Down";
            this.btSideMoveDown.Click += new System.EventHandler(this.btSideMoveDown_Click);
            // 
            // btSideRefresh
            // 
            this.btSideRefresh.Location = new System.Drawing.Point(272, 8);
            this.btSideRefresh.Size = new System.Drawing.Size(62, 24);
            this.btSideRefresh.Name = "btSideRefresh";
            this.btSideRefresh.Text = "Refresh";
            this.btSideRefresh.Click += new System.EventHandler(this.btSideRefresh_Click);
            // 
            // btSideDelete
            // 
            this.btSideDelete.Location = new System.Drawing.Point(74, 8);
            this.btSideDelete.Size = new System.Drawing.Size(62, 24);
            this.btSideDelete.Name = "btSideDelete";
            this.btSideDelete.Text = "Delete";
            this.btSideDelete.Click += new System.EventHandler(this.btSideDelete_Click);
            // 
            // btSideNew
            // 
            this.btSideNew.Location = new System.Drawing.Point(8, 8);
            this.btSideNew.Size = new System.Drawing.Size(62, 24);
            this.btSideNew.Name = "btSideNew";
            this.btSideNew.Text = "New";
            this.btSideNew.Click += new System.EventHandler(this.btSideNew_Click);
            // 
            // lvRows
            // 
            this.lvRows.Location = new System.Drawing.Point(8, 36);
            this.lvRows.Size = new System.Drawing.Size(392, 300);
            this.lvRows.Name = "lvRows";
            this.lvRows.FullRowSelect = true;
            this.lvRows.HideSelection = false;
            this.lvRows.MultiSelect = false;
            this.lvRows.SmallImageList = this.imageListMain;
            this.lvRows.View = System.Windows.Forms.View.Details;
            this.lvRows.SelectedIndexChanged += new System.EventHandler(this.lvRows_SelectedIndexChanged);
            this.lvRows.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lvRows_ItemSelectionChanged);
            this.lvRows.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lvRows_KeyUp);
            // 
            // gpLineDetails
            // 
            this.gpLineDetails.Location = new System.Drawing.Point(408, 8);
            this.gpLineDetails.Size = new System.Drawing.Size(456, 726);
            this.gpLineDetails.Name = "gpLineDetails";
            this.gpLineDetails.Text = "Tile";
            this.gpLineDetails.Controls.AddRange(new System.Windows.Forms.Control[] { this.txRowDescription, this.txRowTitle, this.lbRowTitle, this.lbDescription, this.txRowCode, this.label3, this.txRowContentExpandedUrl, this.txRowContentUrl, this.lbRowContentUrl, this.lbRowExpandedContentUrl, this.gpRowTitle, this.txRowContentTooltip, this.label9, this.gpRowOptions, this.gpRowLocation, this.btRowContentCustomHtml, this.btRowContentExpandedUrl, this.btRowContentUrl, this.btRowContentExpandedUrlMedia, this.btRowContentUrlMedia });
            // 
            // txRowDescription
            // 
            this.txRowDescription.Location = new System.Drawing.Point(126, 80);
            this.txRowDescription.Size = new System.Drawing.Size(220, 22);
            this.txRowDescription.Name = "txRowDescription";
            this.txRowDescription.TextChanged += new System.EventHandler(this.txRowDescription_TextChanged);
            // 
            // txRowTitle
            // 
            this.txRowTitle.Location = new System.Drawing.Point(126, 50);
            this.txRowTitle.Size = new System.Drawing.Size(220, 22);
            this.txRowTitle.Name = "txRowTitle";
            this.txRowTitle.TextChanged += new System.EventHandler(this.txRowTitle_TextChanged);
            // 
            // lbRowTitle
            // 
            this.lbRowTitle.Location = new System.Drawing.Point(10, 50);
            this.lbRowTitle.Size = new System.Drawing.Size(110, 22);
            this.lbRowTitle.Name = "lbRowTitle";
            this.lbRowTitle.Text = "Title";
            // 
            // lbDescription
            // 
            this.lbDescription.Location = new System.Drawing.Point(10, 80);
            this.lbDescription.Size = new System.Drawing.Size(110, 22);
            this.lbDescription.Name = "lbDescription";
            this.lbDescription.Text = "Description";
            // 
            // btApply
            // 
            this.btApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btApply.Location = new System.Drawing.Point(588, 780);
            this.btApply.Size = new System.Drawing.Size(90, 26);
            this.btApply.Name = "btApply";
            this.btApply.Text = "Apply";
            this.btApply.Click += new System.EventHandler(this.btApply_Click);
            // 
            // btHelp
            // 
            this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btHelp.Location = new System.Drawing.Point(8, 780);
            this.btHelp.Size = new System.Drawing.Size(90, 26);
            this.btHelp.Name = "btHelp";
            this.btHelp.Text = "Help";
            this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
            // 
            // btSave
            // 
            this.btSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btSave.Location = new System.Drawing.Point(684, 780);
            this.btSave.Size = new System.Drawing.Size(90, 26);
            this.btSave.Name = "btSave";
            this.btSave.Text = "Save";
            this.btSave.Click += new System.EventHandler(this.btSave_Click);
            // 
            // btCancel
            // 
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.Location = new System.Drawing.Point(780, 780);
            this.btCancel.Size = new System.Drawing.Size(90, 26);
            this.btCancel.Name = "btCancel";
            this.btCancel.Text = "Cancel";
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // cbPageGroup
            // 
            this.cbPageGroup.Location = new System.Drawing.Point(126, 20);
            this.cbPageGroup.Size = new System.Drawing.Size(180, 22);
            this.cbPageGroup.Name = "cbPageGroup";
            // 
            // lbGroup
            // 
            this.lbGroup.Location = new System.Drawing.Point(10, 20);
            this.lbGroup.Size = new System.Drawing.Size(110, 22);
            this.lbGroup.Name = "lbGroup";
            this.lbGroup.Text = "Group";
            // 
            // txPageTitle
            // 
            this.txPageTitle.Location = new System.Drawing.Point(126, 80);
            this.txPageTitle.Size = new System.Drawing.Size(220, 22);
            this.txPageTitle.Name = "txPageTitle";
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(10, 80);
            this.label12.Size = new System.Drawing.Size(110, 22);
            this.label12.Name = "label12";
            this.label12.Text = "Title";
            // 
            // lbModifiedBy
            // 
            this.lbModifiedBy.Location = new System.Drawing.Point(10, 320);
            this.lbModifiedBy.Size = new System.Drawing.Size(110, 22);
            this.lbModifiedBy.Name = "lbModifiedBy";
            this.lbModifiedBy.Text = "";
            // 
            // ckPageEnabled
            // 
            this.ckPageEnabled.Location = new System.Drawing.Point(10, 230);
            this.ckPageEnabled.Size = new System.Drawing.Size(200, 22);
            this.ckPageEnabled.Name = "ckPageEnabled";
            this.ckPageEnabled.Text = "Enabled";
            // 
            // txPageEmail
            // 
            this.txPageEmail.Location = new System.Drawing.Point(126, 200);
            this.txPageEmail.Size = new System.Drawing.Size(220, 22);
            this.txPageEmail.Name = "txPageEmail";
            // 
            // lbEmail
            // 
            this.lbEmail.Location = new System.Drawing.Point(10, 200);
            this.lbEmail.Size = new System.Drawing.Size(110, 22);
            this.lbEmail.Name = "lbEmail";
            this.lbEmail.Text = "Email";
            // 
            // pcPreview
            // 
            this.pcPreview.Location = new System.Drawing.Point(8, 374);
            this.pcPreview.Size = new System.Drawing.Size(392, 260);
            this.pcPreview.Name = "pcPreview";
            this.pcPreview.Click += new System.EventHandler(this.pcPreview_Click);
            this.pcPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pcPreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Normal;
            this.pcPreview.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pcPreview_MouseMove);
            this.pcPreview.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pcPreview_MouseUp);
            this.pcPreview.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pcPreview_MouseDown);
            // 
            // gpPageStyling
            // 
            this.gpPageStyling.Location = new System.Drawing.Point(372, 8);
            this.gpPageStyling.Size = new System.Drawing.Size(356, 550);
            this.gpPageStyling.Name = "gpPageStyling";
            this.gpPageStyling.Text = "Styling";
            this.gpPageStyling.Controls.AddRange(new System.Windows.Forms.Control[] { this.gpPageColourBackground, this.gpPageSpacing, this.ckPageResponsiveDesign, this.gpPagePack, this.cbPageBorders, this.label22, this.txPageImageUrl, this.label21, this.gpPageTileContent });
            // 
            // gpPageColourBackground
            // 
            this.gpPageColourBackground.Location = new System.Drawing.Point(10, 110);
            this.gpPageColourBackground.Size = new System.Drawing.Size(260, 84);
            this.gpPageColourBackground.Name = "gpPageColourBackground";
            this.gpPageColourBackground.Text = "Background Colours";
            this.gpPageColourBackground.Controls.AddRange(new System.Windows.Forms.Control[] { this.lbPageBackgroundPage, this.btPageBackgroundPage, this.lbPageBackgroundTiles, this.btPageBackgroundTiles, this.ckPageBackgroundTiles, this.ckPageBackgroundPage, this.txPageBackgroundTiles, this.txPageBackgroundPage });
            // 
            // lbPageBackgroundPage
            // 
            this.lbPageBackgroundPage.Location = new System.Drawing.Point(106, 20);
            this.lbPageBackgroundPage.Size = new System.Drawing.Size(24, 22);
            this.lbPageBackgroundPage.Name = "lbPageBackgroundPage";
            this.lbPageBackgroundPage.Text = "";
            this.lbPageBackgroundPage.Click += new System.EventHandler(this.lbPageBackgroundPage_Click);
            // 
            // btPageBackgroundPage
            // 
            this.btPageBackgroundPage.Location = new System.Drawing.Point(222, 20);
            this.btPageBackgroundPage.Size = new System.Drawing.Size(28, 24);
            this.btPageBackgroundPage.Name = "btPageBackgroundPage";
            this.btPageBackgroundPage.Text = "...";
            this.btPageBackgroundPage.Click += new System.EventHandler(this.btPageBackgroundPage_Click);
            // 
            // lbPageBackgroundTiles
            // 
            this.lbPageBackgroundTiles.Location = new System.Drawing.Point(106, 50);
            this.lbPageBackgroundTiles.Size = new System.Drawing.Size(24, 22);
            this.lbPageBackgroundTiles.Name = "lbPageBackgroundTiles";
            this.lbPageBackgroundTiles.Text = "";
            this.lbPageBackgroundTiles.Click += new System.EventHandler(this.lbPageBackgroundTiles_Click);
            // 
            // btPageBackgroundTiles
            // 
            this.btPageBackgroundTiles.Location = new System.Drawing.Point(222, 50);
            this.btPageBackgroundTiles.Size = new System.Drawing.Size(28, 24);
            this.btPageBackgroundTiles.Name = "btPageBackgroundTiles";
            this.btPageBackgroundTiles.Text = "...";
            this.btPageBackgroundTiles.Click += new System.EventHandler(this.btPageBackgroundTiles_Click);
            // 
            // gpPageSpacing
            // 
            this.gpPageSpacing.Location = new System.Drawing.Point(10, 204);
            this.gpPageSpacing.Size = new System.Drawing.Size(206, 144);
            this.gpPageSpacing.Name = "gpPageSpacing";
            this.gpPageSpacing.Text = "Spacing";
            this.gpPageSpacing.Controls.AddRange(new System.Windows.Forms.Control[] { this.label20, this.spPageSpacingTop, this.label19, this.spPageSpacingLeft, this.label18, this.spPageSpacingHorz, this.label17, this.spPageSpacingVert });
            // 
            // label20
            // 
            this.label20.Location = new System.Drawing.Point(10, 20);
            this.label20.Size = new System.Drawing.Size(110, 22);
            this.label20.Name = "label20";
            this.label20.Text = "Top";
            // 
            // spPageSpacingTop
            // 
            this.spPageSpacingTop.Location = new System.Drawing.Point(126, 20);
            this.spPageSpacingTop.Size = new System.Drawing.Size(70, 22);
            this.spPageSpacingTop.Name = "spPageSpacingTop";
            this.spPageSpacingTop.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.spPageSpacingTop.Minimum = new decimal(new int[] { 1000, 0, 0, -2147483648 });
            // 
            // label19
            // 
            this.label19.Location = new System.Drawing.Point(10, 50);
            this.label19.Size = new System.Drawing.Size(110, 22);
            this.label19.Name = "label19";
            this.label19.Text = "Left";
            // 
            // spPageSpacingLeft
            // 
            this.spPageSpacingLeft.Location = new System.Drawing.Point(126, 50);
            this.spPageSpacingLeft.Size = new System.Drawing.Size(70, 22);
            this.spPageSpacingLeft.Name = "spPageSpacingLeft";
            this.spPageSpacingLeft.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.spPageSpacingLeft.Minimum = new decimal(new int[] { 1000, 0, 0, -2147483648 });
            // 
            // label18
            // 
            this.label18.Location = new System.Drawing.Point(10, 80);
            this.label18.Size = new System.Drawing.Size(110, 22);
            this.label18.Name = "label18";
            this.label18.Text = "Horizontal";
            // 
            // spPageSpacingHorz
            // 
            this.spPageSpacingHorz.Location = new System.Drawing.Point(126, 80);
            this.spPageSpacingHorz.Size = new System.Drawing.Size(70, 22);
            this.spPageSpacingHorz.Name = "spPageSpacingHorz";
            this.spPageSpacingHorz.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            // 
            // label17
            // 
            this.label17.Location = new System.Drawing.Point(10, 110);
            this.label17.Size = new System.Drawing.Size(110, 22);
            this.label17.Name = "label17";
            this.label17.Text = "Vertical";
            // 
            // spPageSpacingVert
            // 
            this.spPageSpacingVert.Location = new System.Drawing.Point(126, 110);
            this.spPageSpacingVert.Size = new System.Drawing.Size(70, 22);
            this.spPageSpacingVert.Name = "spPageSpacingVert";
            this.spPageSpacingVert.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            // 
            // ckPageResponsiveDesign
            // 
            this.ckPageResponsiveDesign.Location = new System.Drawing.Point(10, 80);
            this.ckPageResponsiveDesign.Size = new System.Drawing.Size(200, 22);
            this.ckPageResponsiveDesign.Name = "ckPageResponsiveDesign";
            this.ckPageResponsiveDesign.Text = "Responsive Design";
            // 
            // gpPagePack
            // 
            this.gpPagePack.Location = new System.Drawing.Point(10, 358);
            this.gpPagePack.Size = new System.Drawing.Size(220, 84);
            this.gpPagePack.Name = "gpPagePack";
            this.gpPagePack.Text = "Pack";
            this.gpPagePack.Controls.AddRange(new System.Windows.Forms.Control[] { this.ckPagePackHorz, this.ckPagePackVert });
            // 
            // ckPagePackHorz
            // 
            this.ckPagePackHorz.Location = new System.Drawing.Point(10, 20);
            this.ckPagePackHorz.Size = new System.Drawing.Size(200, 22);
            this.ckPagePackHorz.Name = "ckPagePackHorz";
            this.ckPagePackHorz.Text = "Pack Horizontal";
            // 
            // ckPagePackVert
            // 
            this.ckPagePackVert.Location = new System.Drawing.Point(10, 50);
            this.ckPagePackVert.Size = new System.Drawing.Size(200, 22);
            this.ckPagePackVert.Name = "ckPagePackVert";
            this.ckPagePackVert.Text = "Pack Vertical";
            // 
            // ckPageBackgroundTiles
            // 
            this.ckPageBackgroundTiles.Location = new System.Drawing.Point(10, 50);
            this.ckPageBackgroundTiles.Size = new System.Drawing.Size(90, 22);
            this.ckPageBackgroundTiles.Name = "ckPageBackgroundTiles";
            this.ckPageBackgroundTiles.Text = "Tiles";
            this.ckPageBackgroundTiles.CheckedChanged += new System.EventHandler(this.ckPageBackgroundTiles_CheckedChanged);
            // 
            // ckPageBackgroundPage
            // 
            this.ckPageBackgroundPage.Location = new System.Drawing.Point(10, 20);
            this.ckPageBackgroundPage.Size = new System.Drawing.Size(90, 22);
            this.ckPageBackgroundPage.Name = "ckPageBackgroundPage";
            this.ckPageBackgroundPage.Text = "Page";
            this.ckPageBackgroundPage.CheckedChanged += new System.EventHandler(this.ckPageBackgroundPage_CheckedChanged);
            // 
            // cbPageBorders
            // 
            this.cbPageBorders.Location = new System.Drawing.Point(126, 50);
            this.cbPageBorders.Size = new System.Drawing.Size(180, 22);
            this.cbPageBorders.Name = "cbPageBorders";
            this.cbPageBorders.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // label22
            // 
            this.label22.Location = new System.Drawing.Point(10, 50);
            this.label22.Size = new System.Drawing.Size(110, 22);
            this.label22.Name = "label22";
            this.label22.Text = "Borders";
            // 
            // txPageImageUrl
            // 
            this.txPageImageUrl.Location = new System.Drawing.Point(126, 20);
            this.txPageImageUrl.Size = new System.Drawing.Size(220, 22);
            this.txPageImageUrl.Name = "txPageImageUrl";
            // 
            // label21
            // 
            this.label21.Location = new System.Drawing.Point(10, 20);
            this.label21.Size = new System.Drawing.Size(110, 22);
            this.label21.Name = "label21";
            this.label21.Text = "Image URL";
            // 
            // gpPageTileContent
            // 
            this.gpPageTileContent.Location = new System.Drawing.Point(10, 452);
            this.gpPageTileContent.Size = new System.Drawing.Size(316, 84);
            this.gpPageTileContent.Name = "gpPageTileContent";
            this.gpPageTileContent.Text = "Tile Content";
            this.gpPageTileContent.Controls.AddRange(new System.Windows.Forms.Control[] { this.label24, this.cbPageTileContentBorders, this.label23, this.cbPageTileContentColors });
            // 
            // label24
            // 
            this.label24.Location = new System.Drawing.Point(10, 50);
            this.label24.Size = new System.Drawing.Size(110, 22);
            this.label24.Name = "label24";
            this.label24.Text = "Borders";
            // 
            // cbPageTileContentBorders
            // 
            this.cbPageTileContentBorders.Location = new System.Drawing.Point(126, 50);
            this.cbPageTileContentBorders.Size = new System.Drawing.Size(180, 22);
            this.cbPageTileContentBorders.Name = "cbPageTileContentBorders";
            this.cbPageTileContentBorders.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // label23
            // 
            this.label23.Location = new System.Drawing.Point(10, 20);
            this.label23.Size = new System.Drawing.Size(110, 22);
            this.label23.Name = "label23";
            this.label23.Text = "Colors";
            // 
            // cbPageTileContentColors
            // 
            this.cbPageTileContentColors.Location = new System.Drawing.Point(126, 20);
            this.cbPageTileContentColors.Size = new System.Drawing.Size(180, 22);
            this.cbPageTileContentColors.Name = "cbPageTileContentColors";
            this.cbPageTileContentColors.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // 
            // lbRefreshHint
            // 
            this.lbRefreshHint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lbRefreshHint.AutoSize = true;
            this.lbRefreshHint.Location = new System.Drawing.Point(112, 756);
            this.lbRefreshHint.Visible = false;
            this.lbRefreshHint.Name = "lbRefreshHint";
            this.lbRefreshHint.Text = "";
            // 
            // btView
            // 
            this.btView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btView.Location = new System.Drawing.Point(112, 780);
            this.btView.Size = new System.Drawing.Size(90, 26);
            this.btView.Name = "btView";
            this.btView.Text = "View";
            this.btView.Click += new System.EventHandler(this.btView_Click);
            // 
            // txRowCode
            // 
            this.txRowCode.Location = new System.Drawing.Point(126, 20);
            this.txRowCode.Size = new System.Drawing.Size(220, 22);
            this.txRowCode.Name = "txRowCode";
            this.txRowCode.TextChanged += new System.EventHandler(this.txRowCode_TextChanged);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(10, 20);
            this.label3.Size = new System.Drawing.Size(110, 22);
            this.label3.Name = "label3";
            this.label3.Text = "Code";
            // 
            // txRowContentExpandedUrl
            // 
            this.txRowContentExpandedUrl.Location = new System.Drawing.Point(126, 140);
            this.txRowContentExpandedUrl.Size = new System.Drawing.Size(220, 22);
            this.txRowContentExpandedUrl.Name = "txRowContentExpandedUrl";
            this.txRowContentExpandedUrl.TextChanged += new System.EventHandler(this.txRowContentExpandedUrl_TextChanged);
            // 
            // txRowContentUrl
            // 
            this.txRowContentUrl.Location = new System.Drawing.Point(126, 110);
            this.txRowContentUrl.Size = new System.Drawing.Size(220, 22);
            this.txRowContentUrl.Name = "txRowContentUrl";
            this.txRowContentUrl.TextChanged += new System.EventHandler(this.txRowContentUrl_TextChanged);
            // 
            // lbRowContentUrl
            // 
            this.lbRowContentUrl.Location = new System.Drawing.Point(10, 110);
            this.lbRowContentUrl.Size = new System.Drawing.Size(110, 22);
            this.lbRowContentUrl.Name = "lbRowContentUrl";
            this.lbRowContentUrl.Text = "Content URL";
            // 
            // lbRowExpandedContentUrl
            // 
            this.lbRowExpandedContentUrl.Location = new System.Drawing.Point(10, 140);
            this.lbRowExpandedContentUrl.Size = new System.Drawing.Size(110, 22);
            this.lbRowExpandedContentUrl.Name = "lbRowExpandedContentUrl";
            this.lbRowExpandedContentUrl.Text = "Expanded URL";
            // 
            // gpRowTitle
            // 
            this.gpRowTitle.Location = new System.Drawing.Point(10, 230);
            this.gpRowTitle.Size = new System.Drawing.Size(426, 144);
            this.gpRowTitle.Name = "gpRowTitle";
            this.gpRowTitle.Text = "Title";
            this.gpRowTitle.Controls.AddRange(new System.Windows.Forms.Control[] { this.ckRowDescriptionHide, this.ckRowTitleHide, this.spRowTitleHeight, this.ckRowTitleFontBold, this.lbRowTitleFontColor, this.btRowTitleFontColor, this.lbRowTitleBackColor, this.btRowTitleBackColor, this.ckRowTitleFontColor, this.ckRowTitleBackColor, this.ckRowTitleHeight, this.txRowTitleFontColor, this.txRowTitleBackColor });
            // 
            // ckRowDescriptionHide
            // 
            this.ckRowDescriptionHide.Location = new System.Drawing.Point(216, 20);
            this.ckRowDescriptionHide.Size = new System.Drawing.Size(200, 22);
            this.ckRowDescriptionHide.Name = "ckRowDescriptionHide";
            this.ckRowDescriptionHide.Text = "Hide Description";
            this.ckRowDescriptionHide.CheckedChanged += new System.EventHandler(this.ckRowDescriptionHide_CheckedChanged);
            // 
            // ckRowTitleHide
            // 
            this.ckRowTitleHide.Location = new System.Drawing.Point(10, 20);
            this.ckRowTitleHide.Size = new System.Drawing.Size(200, 22);
            this.ckRowTitleHide.Name = "ckRowTitleHide";
            this.ckRowTitleHide.Text = "Hide Title";
            this.ckRowTitleHide.CheckedChanged += new System.EventHandler(this.ckRowTitleHide_CheckedChanged);
            // 
            // spRowTitleHeight
            // 
            this.spRowTitleHeight.Location = new System.Drawing.Point(126, 50);
            this.spRowTitleHeight.Size = new System.Drawing.Size(60, 22);
            this.spRowTitleHeight.Name = "spRowTitleHeight";
            this.spRowTitleHeight.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.spRowTitleHeight.ValueChanged += new System.EventHandler(this.spRowTitleHeight_ValueChanged);
            // 
            // ckRowTitleFontBold
            // 
            this.ckRowTitleFontBold.Location = new System.Drawing.Point(192, 50);
            this.ckRowTitleFontBold.Size = new System.Drawing.Size(200, 22);
            this.ckRowTitleFontBold.Name = "ckRowTitleFontBold";
            this.ckRowTitleFontBold.Text = "Bold";
            this.ckRowTitleFontBold.CheckedChanged += new System.EventHandler(this.ckRowTitleFontBold_CheckedChanged);
            // 
            // lbRowTitleFontColor
            // 
            this.lbRowTitleFontColor.Location = new System.Drawing.Point(126, 80);
            this.lbRowTitleFontColor.Size = new System.Drawing.Size(24, 22);
            this.lbRowTitleFontColor.Name = "lbRowTitleFontColor";
            this.lbRowTitleFontColor.Text = "";
            this.lbRowTitleFontColor.Click += new System.EventHandler(this.lbRowTitleFontColor_Click);
            // 
            // btRowTitleFontColor
            // 
            this.btRowTitleFontColor.Location = new System.Drawing.Point(242, 80);
            this.btRowTitleFontColor.Size = new System.Drawing.Size(28, 24);
            this.btRowTitleFontColor.Name = "btRowTitleFontColor";
            this.btRowTitleFontColor.Text = "...";
            this.btRowTitleFontColor.Click += new System.EventHandler(this.btRowTitleFontColor_Click);
            // 
            // lbRowTitleBackColor
            // 
            this.lbRowTitleBackColor.Location = new System.Drawing.Point(126, 110);
            this.lbRowTitleBackColor.Size = new System.Drawing.Size(24, 22);
            this.lbRowTitleBackColor.Name = "lbRowTitleBackColor";
            this.lbRowTitleBackColor.Text = "";
            this.lbRowTitleBackColor.Click += new System.EventHandler(this.lbRowTitleBackColor_Click);
            // 
            // btRowTitleBackColor
            // 
            this.btRowTitleBackColor.Location = new System.Drawing.Point(242, 110);
            this.btRowTitleBackColor.Size = new System.Drawing.Size(28, 24);
            this.btRowTitleBackColor.Name = "btRowTitleBackColor";
            this.btRowTitleBackColor.Text = "...";
            this.btRowTitleBackColor.Click += new System.EventHandler(this.btRowTitleBackColor_Click);
            // 
            // txRowContentTooltip
            // 
            this.txRowContentTooltip.Location = new System.Drawing.Point(126, 170);
            this.txRowContentTooltip.Size = new System.Drawing.Size(220, 22);
            this.txRowContentTooltip.Name = "txRowContentTooltip";
            this.txRowContentTooltip.TextChanged += new System.EventHandler(this.txRowContentTooltip_TextChanged);
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(10, 170);
            this.label9.Size = new System.Drawing.Size(110, 22);
            this.label9.Name = "label9";
            this.label9.Text = "Tooltip";
            // 
            // gpRowOptions
            // 
            this.gpRowOptions.Location = new System.Drawing.Point(10, 384);
            this.gpRowOptions.Size = new System.Drawing.Size(426, 204);
            this.gpRowOptions.Name = "gpRowOptions";
            this.gpRowOptions.Text = "Options";
            this.gpRowOptions.Controls.AddRange(new System.Windows.Forms.Control[] { this.label13, this.cbRowBorders, this.lbRowRowSelectorLevel, this.spRowRowSelectorLevel, this.label7, this.spRowZoom, this.ckRowAlwaysOnTop, this.ckRowScrollBarsShow, this.ckRowAutoFit, this.ckRowTileBackColor, this.lbRowTileBackColor, this.btRowTileBackColor, this.txRowTileBackColor, this.ckRowHeaderFreeze });
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(10, 20);
            this.label13.Size = new System.Drawing.Size(110, 22);
            this.label13.Name = "label13";
            this.label13.Text = "Borders";
            // 
            // cbRowBorders
            // 
            this.cbRowBorders.Location = new System.Drawing.Point(126, 20);
            this.cbRowBorders.Size = new System.Drawing.Size(180, 22);
            this.cbRowBorders.Name = "cbRowBorders";
            this.cbRowBorders.SelectedIndexChanged += new System.EventHandler(this.cbRowBorders_SelectedIndexChanged);
            this.cbRowBorders.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbRowBorders.Items.AddRange(new object[] { "Default", "Shadow", "Thin", "Medium", "Thick", "None" });
            // 
            // lbRowRowSelectorLevel
            // 
            this.lbRowRowSelectorLevel.Location = new System.Drawing.Point(10, 50);
            this.lbRowRowSelectorLevel.Size = new System.Drawing.Size(110, 22);
            this.lbRowRowSelectorLevel.Name = "lbRowRowSelectorLevel";
            this.lbRowRowSelectorLevel.Text = "Row Selector Level";
            // 
            // spRowRowSelectorLevel
            // 
            this.spRowRowSelectorLevel.Location = new System.Drawing.Point(126, 50);
            this.spRowRowSelectorLevel.Size = new System.Drawing.Size(70, 22);
            this.spRowRowSelectorLevel.Name = "spRowRowSelectorLevel";
            this.spRowRowSelectorLevel.ValueChanged += new System.EventHandler(this.spRowRowSelectorLevel_ValueChanged);
            this.spRowRowSelectorLevel.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(10, 80);
            this.label7.Size = new System.Drawing.Size(110, 22);
            this.label7.Name = "label7";
            this.label7.Text = "Zoom";
            // 
            // spRowZoom
            // 
            this.spRowZoom.Location = new System.Drawing.Point(126, 80);
            this.spRowZoom.Size = new System.Drawing.Size(70, 22);
            this.spRowZoom.Name = "spRowZoom";
            this.spRowZoom.ValueChanged += new System.EventHandler(this.spRowZoom_ValueChanged);
            this.spRowZoom.DecimalPlaces = 2;
            this.spRowZoom.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.spRowZoom.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            this.spRowZoom.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // ckRowAlwaysOnTop
            // 
            this.ckRowAlwaysOnTop.Location = new System.Drawing.Point(10, 110);
            this.ckRowAlwaysOnTop.Size = new System.Drawing.Size(200, 22);
            this.ckRowAlwaysOnTop.Name = "ckRowAlwaysOnTop";
            this.ckRowAlwaysOnTop.CheckedChanged += new System.EventHandler(this.ckRowAlwaysOnTop_CheckedChanged);
            this.ckRowAlwaysOnTop.Text = "Always On Top";
            // 
            // ckRowScrollBarsShow
            // 
            this.ckRowScrollBarsShow.Location = new System.Drawing.Point(216, 110);
            this.ckRowScrollBarsShow.Size = new System.Drawing.Size(200, 22);
            this.ckRowScrollBarsShow.Name = "ckRowScrollBarsShow";
            this.ckRowScrollBarsShow.CheckedChanged += new System.EventHandler(this.ckRowScrollBarsShow_CheckedChanged);
            this.ckRowScrollBarsShow.Text = "Scroll Bars";
            // 
            // ckRowAutoFit
            // 
            this.ckRowAutoFit.Location = new System.Drawing.Point(10, 140);
            this.ckRowAutoFit.Size = new System.Drawing.Size(200, 22);
            this.ckRowAutoFit.Name = "ckRowAutoFit";
            this.ckRowAutoFit.CheckedChanged += new System.EventHandler(this.ckRowAutoFit_CheckedChanged);
            this.ckRowAutoFit.Text = "Auto Fit";
            // 
            // ckRowTitleFontColor
            // 
            this.ckRowTitleFontColor.Location = new System.Drawing.Point(10, 80);
            this.ckRowTitleFontColor.Size = new System.Drawing.Size(110, 22);
            this.ckRowTitleFontColor.Name = "ckRowTitleFontColor";
            this.ckRowTitleFontColor.Text = "Font Color";
            this.ckRowTitleFontColor.CheckedChanged += new System.EventHandler(this.ckRowTitleFontColor_CheckedChanged);
            // 
            // ckRowTitleBackColor
            // 
            this.ckRowTitleBackColor.Location = new System.Drawing.Point(10, 110);
            this.ckRowTitleBackColor.Size = new System.Drawing.Size(110, 22);
            this.ckRowTitleBackColor.Name = "ckRowTitleBackColor";
            this.ckRowTitleBackColor.Text = "Back Color";
            this.ckRowTitleBackColor.CheckedChanged += new System.EventHandler(this.ckRowTitleBackColor_CheckedChanged);
            // 
            // gpRowLocation
            // 
            this.gpRowLocation.Location = new System.Drawing.Point(10, 598);
            this.gpRowLocation.Size = new System.Drawing.Size(398, 114);
            this.gpRowLocation.Name = "gpRowLocation";
            this.gpRowLocation.Text = "Location";
            this.gpRowLocation.Controls.AddRange(new System.Windows.Forms.Control[] { this.label15, this.spRowLocationHeight, this.label14, this.spRowLocationWidth, this.label10, this.spRowLocationTop, this.label8, this.spRowLocationLeft, this.btRowPreviewAlign, this.btRowPreviewPack });
            // 
            // label15
            // 
            this.label15.Location = new System.Drawing.Point(202, 50);
            this.label15.Size = new System.Drawing.Size(110, 22);
            this.label15.Name = "label15";
            this.label15.Text = "Height";
            // 
            // spRowLocationHeight
            // 
            this.spRowLocationHeight.Location = new System.Drawing.Point(318, 50);
            this.spRowLocationHeight.Size = new System.Drawing.Size(70, 22);
            this.spRowLocationHeight.Name = "spRowLocationHeight";
            this.spRowLocationHeight.ValueChanged += new System.EventHandler(this.spRowLocationHeight_ValueChanged);
            this.spRowLocationHeight.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            // 
            // label14
            // 
            this.label14.Location = new System.Drawing.Point(10, 50);
            this.label14.Size = new System.Drawing.Size(110, 22);
            this.label14.Name = "label14";
            this.label14.Text = "Width";
            // 
            // spRowLocationWidth
            // 
            this.spRowLocationWidth.Location = new System.Drawing.Point(126, 50);
            this.spRowLocationWidth.Size = new System.Drawing.Size(70, 22);
            this.spRowLocationWidth.Name = "spRowLocationWidth";
            this.spRowLocationWidth.ValueChanged += new System.EventHandler(this.spRowLocationWidth_ValueChanged);
            this.spRowLocationWidth.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(202, 20);
            this.label10.Size = new System.Drawing.Size(110, 22);
            this.label10.Name = "label10";
            this.label10.Text = "Top";
            // 
            // spRowLocationTop
            // 
            this.spRowLocationTop.Location = new System.Drawing.Point(318, 20);
            this.spRowLocationTop.Size = new System.Drawing.Size(70, 22);
            this.spRowLocationTop.Name = "spRowLocationTop";
            this.spRowLocationTop.ValueChanged += new System.EventHandler(this.spRowLocationTop_ValueChanged);
            this.spRowLocationTop.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.spRowLocationTop.Minimum = new decimal(new int[] { 1000, 0, 0, -2147483648 });
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(10, 20);
            this.label8.Size = new System.Drawing.Size(110, 22);
            this.label8.Name = "label8";
            this.label8.Text = "Left";
            // 
            // spRowLocationLeft
            // 
            this.spRowLocationLeft.Location = new System.Drawing.Point(126, 20);
            this.spRowLocationLeft.Size = new System.Drawing.Size(70, 22);
            this.spRowLocationLeft.Name = "spRowLocationLeft";
            this.spRowLocationLeft.ValueChanged += new System.EventHandler(this.spRowLocationLeft_ValueChanged);
            this.spRowLocationLeft.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.spRowLocationLeft.Minimum = new decimal(new int[] { 1000, 0, 0, -2147483648 });
            // 
            // ckRowTileBackColor
            // 
            this.ckRowTileBackColor.Location = new System.Drawing.Point(10, 170);
            this.ckRowTileBackColor.Size = new System.Drawing.Size(130, 22);
            this.ckRowTileBackColor.Name = "ckRowTileBackColor";
            this.ckRowTileBackColor.Text = "Tile Back Color";
            this.ckRowTileBackColor.CheckedChanged += new System.EventHandler(this.ckRowTileBackColor_CheckedChanged);
            // 
            // lbRowTileBackColor
            // 
            this.lbRowTileBackColor.Location = new System.Drawing.Point(146, 170);
            this.lbRowTileBackColor.Size = new System.Drawing.Size(24, 22);
            this.lbRowTileBackColor.Name = "lbRowTileBackColor";
            this.lbRowTileBackColor.Text = "";
            this.lbRowTileBackColor.Click += new System.EventHandler(this.lbRowTileBackColor_Click);
            // 
            // btRowTileBackColor
            // 
            this.btRowTileBackColor.Location = new System.Drawing.Point(262, 170);
            this.btRowTileBackColor.Size = new System.Drawing.Size(28, 24);
            this.btRowTileBackColor.Name = "btRowTileBackColor";
            this.btRowTileBackColor.Text = "...";
            this.btRowTileBackColor.Click += new System.EventHandler(this.btRowTileBackColor_Click);
            // 
            // ckRowTitleHeight
            // 
            this.ckRowTitleHeight.Location = new System.Drawing.Point(10, 50);
            this.ckRowTitleHeight.Size = new System.Drawing.Size(110, 22);
            this.ckRowTitleHeight.Name = "ckRowTitleHeight";
            this.ckRowTitleHeight.Text = "Title Height";
            this.ckRowTitleHeight.CheckedChanged += new System.EventHandler(this.ckRowTitleHeight_CheckedChanged);
            // 
            // txRowTitleFontColor
            // 
            this.txRowTitleFontColor.Location = new System.Drawing.Point(156, 80);
            this.txRowTitleFontColor.Size = new System.Drawing.Size(80, 22);
            this.txRowTitleFontColor.Name = "txRowTitleFontColor";
            this.txRowTitleFontColor.TextChanged += new System.EventHandler(this.txRowTitleFontColor_TextChanged);
            // 
            // txRowTitleBackColor
            // 
            this.txRowTitleBackColor.Location = new System.Drawing.Point(156, 110);
            this.txRowTitleBackColor.Size = new System.Drawing.Size(80, 22);
            this.txRowTitleBackColor.Name = "txRowTitleBackColor";
            this.txRowTitleBackColor.TextChanged += new System.EventHandler(this.txRowTitleBackColor_TextChanged);
            // 
            // txPageBackgroundTiles
            // 
            this.txPageBackgroundTiles.Location = new System.Drawing.Point(136, 50);
            this.txPageBackgroundTiles.Size = new System.Drawing.Size(80, 22);
            this.txPageBackgroundTiles.Name = "txPageBackgroundTiles";
            this.txPageBackgroundTiles.TextChanged += new System.EventHandler(this.txPageBackgroundTiles_TextChanged);
            // 
            // txPageBackgroundPage
            // 
            this.txPageBackgroundPage.Location = new System.Drawing.Point(136, 20);
            this.txPageBackgroundPage.Size = new System.Drawing.Size(80, 22);
            this.txPageBackgroundPage.Name = "txPageBackgroundPage";
            this.txPageBackgroundPage.TextChanged += new System.EventHandler(this.txPageBackgroundPage_TextChanged);
            // 
            // txRowTileBackColor
            // 
            this.txRowTileBackColor.Location = new System.Drawing.Point(176, 170);
            this.txRowTileBackColor.Size = new System.Drawing.Size(80, 22);
            this.txRowTileBackColor.Name = "txRowTileBackColor";
            this.txRowTileBackColor.TextChanged += new System.EventHandler(this.txRowTileBackColor_TextChanged);
            // 
            // tabLinks
            // 
            this.tabLinks.Name = "tabLinks";
            this.tabLinks.Click += new System.EventHandler(this.tabLinks_Click);
            this.tabLinks.Text = "Links";
            this.tabLinks.UseVisualStyleBackColor = true;
            this.tabLinks.Controls.AddRange(new System.Windows.Forms.Control[] { this.label16, this.label11, this.pcReportQR, this.txReportLink, this.btReportLink, this.lbReportLink, this.txReportLinkLocked, this.btReportLinkLocked, this.label25 });
            // 
            // btRowContentCustomHtml
            // 
            this.btRowContentCustomHtml.Location = new System.Drawing.Point(10, 200);
            this.btRowContentCustomHtml.Size = new System.Drawing.Size(90, 24);
            this.btRowContentCustomHtml.Name = "btRowContentCustomHtml";
            this.btRowContentCustomHtml.Click += new System.EventHandler(this.btRowContentCustomHtml_Click);
            this.btRowContentCustomHtml.Text = "Custom HTML";
            // 
            // label16
            // 
            this.label16.Location = new System.Drawing.Point(8, 80);
            this.label16.Size = new System.Drawing.Size(600, 22);
            this.label16.Name = "label16";
            this.label16.Text = "";
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(8, 104);
            this.label11.Size = new System.Drawing.Size(600, 22);
            this.label11.Name = "label11";
            this.label11.Text = "";
            // 
            // pcReportQR
            // 
            this.pcReportQR.Location = new System.Drawing.Point(8, 130);
            this.pcReportQR.Size = new System.Drawing.Size(200, 200);
            this.pcReportQR.Name = "pcReportQR";
            this.pcReportQR.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pcReportQR.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            // 
            // txReportLink
            // 
            this.txReportLink.Location = new System.Drawing.Point(124, 12);
            this.txReportLink.Size = new System.Drawing.Size(520, 22);
            this.txReportLink.Name = "txReportLink";
            this.txReportLink.TextChanged += new System.EventHandler(this.txReportLink_TextChanged);
            this.txReportLink.ReadOnly = true;
            // 
            // btReportLink
            // 
            this.btReportLink.Location = new System.Drawing.Point(650, 12);
            this.btReportLink.Size = new System.Drawing.Size(90, 24);
            this.btReportLink.Name = "btReportLink";
            this.btReportLink.Click += new System.EventHandler(this.btReportLink_Click);
            this.btReportLink.Text = "Copy";
            // 
            // lbReportLink
            // 
            this.lbReportLink.Location = new System.Drawing.Point(8, 12);
            this.lbReportLink.Size = new System.Drawing.Size(110, 22);
            this.lbReportLink.Name = "lbReportLink";
            this.lbReportLink.Text = "Report Link";
            // 
            // txReportLinkLocked
            // 
            this.txReportLinkLocked.Location = new System.Drawing.Point(124, 42);
            this.txReportLinkLocked.Size = new System.Drawing.Size(520, 22);
            this.txReportLinkLocked.Name = "txReportLinkLocked";
            this.txReportLinkLocked.ReadOnly = true;
            // 
            // btReportLinkLocked
            // 
            this.btReportLinkLocked.Location = new System.Drawing.Point(650, 42);
            this.btReportLinkLocked.Size = new System.Drawing.Size(90, 24);
            this.btReportLinkLocked.Name = "btReportLinkLocked";
            this.btReportLinkLocked.Click += new System.EventHandler(this.btReportLinkLocked_Click);
            this.btReportLinkLocked.Text = "Copy";
            // 
            // label25
            // 
            this.label25.Location = new System.Drawing.Point(8, 42);
            this.label25.Size = new System.Drawing.Size(110, 22);
            this.label25.Name = "label25";
            this.label25.Text = "Locked Link";
            // 
            // btRowContentExpandedUrl
            // 
            this.btRowContentExpandedUrl.Location = new System.Drawing.Point(352, 140);
            this.btRowContentExpandedUrl.Size = new System.Drawing.Size(28, 24);
            this.btRowContentExpandedUrl.Name = "btRowContentExpandedUrl";
            this.btRowContentExpandedUrl.Click += new System.EventHandler(this.btRowContentExpandedUrl_Click);
            this.btRowContentExpandedUrl.Text = "...";
            // 
            // btRowContentUrl
            // 
            this.btRowContentUrl.Location = new System.Drawing.Point(352, 110);
            this.btRowContentUrl.Size = new System.Drawing.Size(28, 24);
            this.btRowContentUrl.Name = "btRowContentUrl";
            this.btRowContentUrl.Click += new System.EventHandler(this.btRowContentUrl_Click);
            this.btRowContentUrl.Text = "...";
            // 
            // btRowContentExpandedUrlMedia
            // 
            this.btRowContentExpandedUrlMedia.Location = new System.Drawing.Point(386, 140);
            this.btRowContentExpandedUrlMedia.Size = new System.Drawing.Size(60, 24);
            this.btRowContentExpandedUrlMedia.Name = "btRowContentExpandedUrlMedia";
            this.btRowContentExpandedUrlMedia.Click += new System.EventHandler(this.btRowContentExpandedUrlMedia_Click);
            this.btRowContentExpandedUrlMedia.Text = "Media";
            // 
            // btRowContentUrlMedia
            // 
            this.btRowContentUrlMedia.Location = new System.Drawing.Point(386, 110);
            this.btRowContentUrlMedia.Size = new System.Drawing.Size(60, 24);
            this.btRowContentUrlMedia.Name = "btRowContentUrlMedia";
            this.btRowContentUrlMedia.Click += new System.EventHandler(this.btRowContentUrlMedia_Click);
            this.btRowContentUrlMedia.Text = "Media";
            // 
            // btPreviewAlign
            // 
            this.btPreviewAlign.Location = new System.Drawing.Point(8, 344);
            this.btPreviewAlign.Size = new System.Drawing.Size(90, 24);
            this.btPreviewAlign.Name = "btPreviewAlign";
            this.btPreviewAlign.Click += new System.EventHandler(this.btPreviewAlign_Click);
            this.btPreviewAlign.Text = "Align";
            // 
            // btSideSort
            // 
            this.btSideSort.Location = new System.Drawing.Point(338, 8);
            this.btSideSort.Size = new System.Drawing.Size(62, 24);
            this.btSideSort.Name = "btSideSort";
            this.btSideSort.Text = "Sort";
            this.btSideSort.Click += new System.EventHandler(this.btSideSort_Click);
            // 
            // btRowPreviewAlign
            // 
            this.btRowPreviewAlign.Location = new System.Drawing.Point(10, 80);
            this.btRowPreviewAlign.Size = new System.Drawing.Size(90, 24);
            this.btRowPreviewAlign.Name = "btRowPreviewAlign";
            this.btRowPreviewAlign.Click += new System.EventHandler(this.btRowPreviewAlign_Click);
            this.btRowPreviewAlign.Text = "Align";
            // 
            // ckPreviewSnapToGrid
            // 
            this.ckPreviewSnapToGrid.Location = new System.Drawing.Point(200, 346);
            this.ckPreviewSnapToGrid.Size = new System.Drawing.Size(150, 22);
            this.ckPreviewSnapToGrid.Name = "ckPreviewSnapToGrid";
            this.ckPreviewSnapToGrid.Text = "Snap To Grid";
            // 
            // btRowPreviewPack
            // 
            this.btRowPreviewPack.Location = new System.Drawing.Point(106, 80);
            this.btRowPreviewPack.Size = new System.Drawing.Size(90, 24);
            this.btRowPreviewPack.Name = "btRowPreviewPack";
            this.btRowPreviewPack.Click += new System.EventHandler(this.btRowPreviewPack_Click);
            this.btRowPreviewPack.Text = "Pack";
            // 
            // btPreviewPack
            // 
            this.btPreviewPack.Location = new System.Drawing.Point(104, 344);
            this.btPreviewPack.Size = new System.Drawing.Size(90, 24);
            this.btPreviewPack.Name = "btPreviewPack";
            this.btPreviewPack.Click += new System.EventHandler(this.btPreviewPack_Click);
            this.btPreviewPack.Text = "Pack";
            // 
            // ckPageRequiresLogon
            // 
            this.ckPageRequiresLogon.Location = new System.Drawing.Point(10, 290);
            this.ckPageRequiresLogon.Size = new System.Drawing.Size(200, 22);
            this.ckPageRequiresLogon.Name = "ckPageRequiresLogon";
            this.ckPageRequiresLogon.Text = "Requires Logon";
            // 
            // ckRowHeaderFreeze
            // 
            this.ckRowHeaderFreeze.Location = new System.Drawing.Point(216, 140);
            this.ckRowHeaderFreeze.Size = new System.Drawing.Size(200, 22);
            this.ckRowHeaderFreeze.Name = "ckRowHeaderFreeze";
            this.ckRowHeaderFreeze.CheckedChanged += new System.EventHandler(this.ckRowHeaderFreeze_CheckedChanged);
            this.ckRowHeaderFreeze.Text = "Freeze Header";
            // 
            // tcMain
            // 
            this.tcMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tcMain.Controls.AddRange(new System.Windows.Forms.Control[] { this.tabGeneral, this.tabTiles, this.tabLinks });
            this.tcMain.ImageList = this.imageListMain;
            this.tcMain.Location = new System.Drawing.Point(4, 4);
            this.tcMain.Name = "tcMain";
            this.tcMain.SelectedIndex = 0;
            this.tcMain.Size = new System.Drawing.Size(876, 768);
            this.tcMain.SelectedIndexChanged += new System.EventHandler(this.tcMain_SelectedIndexChanged);
            this.imageListMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListMain.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListMain.TransparentColor = System.Drawing.Color.Transparent;
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // QueryDashboard
            // 
            this.ClientSize = new System.Drawing.Size(884, 816);
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.lbRefreshHint, this.tcMain, this.btHelp, this.btView, this.btApply, this.btSave, this.btCancel });
            this.Name = "QueryDashboard";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Dashboard Page";
            this.Load += new System.EventHandler(this.QueryDashboard_Load);
            this.Shown += new System.EventHandler(this.QueryDashboard_Shown);
            this.Resize += new System.EventHandler(this.QueryDashboard_Resize);
            this.ResizeEnd += new System.EventHandler(this.QueryDashboard_ResizeEnd);
            this.AutoSizeChanged += new System.EventHandler(this.QueryDashboard_AutoSizeChanged);
            this.MaximizedBoundsChanged += new System.EventHandler(this.QueryDashboard_MaximizedBoundsChanged);
            this.MaximumSizeChanged += new System.EventHandler(this.QueryDashboard_MaximumSizeChanged);
            this.MinimumSizeChanged += new System.EventHandler(this.QueryDashboard_MinimumSizeChanged);
            this.DockChanged += new System.EventHandler(this.QueryDashboard_DockChanged);
            this.tcMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
