using System;
using System.Drawing;
using System.Windows.Forms;
using galrarix.Library;
using galrarix.Server;
using System.Reflection;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Linq;
using galrarix.Server.Settings;
using System.IO;
using System.Text;

namespace galrarix.Windows.Misc
{
	public class GlobalProperties : System.Windows.Forms.Form
	{
        public galrarix.Gateway.Main _gateway;
        System.Guid _userSessionID;
        string _serviceCode = "";
        public galrarix.Server.Settings.Item _updateItem;
        Localization _localization;
        public bool _lookupMode = false;
        private System.ComponentModel.IContainer components;

        #region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem("Please wait...");
            this.btDetailsDelete = new System.Windows.Forms.Button();
            this.btClose = new System.Windows.Forms.Button();
            this.btHelp = new System.Windows.Forms.Button();
            this.lvDetails = new System.Windows.Forms.ListView();
            this.chCode = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.chDataType = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.chValue = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.gpDetails = new System.Windows.Forms.GroupBox();
            this.btImport = new System.Windows.Forms.Button();
            this.btDetailsClear = new System.Windows.Forms.Button();
            this.btDetailsSave = new System.Windows.Forms.Button();
            this.cbDataType = new System.Windows.Forms.ComboBox();
            this.lbDataType = new System.Windows.Forms.Label();
            this.txTextValue = new System.Windows.Forms.TextBox();
            this.txNumberValue = new System.Windows.Forms.TextBox();
            this.txDateValue = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lbCode = new System.Windows.Forms.Label();
            this.txCode = new System.Windows.Forms.TextBox();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.button1 = new System.Windows.Forms.Button();
            this.btRefresh = new System.Windows.Forms.Button();
            this.btImportFile = new System.Windows.Forms.Button();
            this.btExport = new System.Windows.Forms.Button();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.imageListMain = new System.Windows.Forms.ImageList(this.components);
            this.btDeleteAll = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.gpDetails.SuspendLayout();
            this.SuspendLayout();
            // 
            // btDetailsDelete
            // 
            this.btDetailsDelete.AccessibleDescription = "Delete";
            this.btDetailsDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btDetailsDelete.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btDetailsDelete.Location = new System.Drawing.Point(870, 183);
            this.btDetailsDelete.Margin = new System.Windows.Forms.Padding(4);
            this.btDetailsDelete.Name = "btDetailsDelete";
            this.btDetailsDelete.Size = new System.Drawing.Size(139, 34);
            this.btDetailsDelete.TabIndex = 38;
            this.btDetailsDelete.Text = "&Delete";
            this.btDetailsDelete.UseVisualStyleBackColor = true;
            this.btDetailsDelete.Click += new System.EventHandler(this.btDetailsDelete_Click);
            // 
            // btClose
            // 
            this.btClose.AccessibleDescription = "ButtonClose";
            this.btClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btClose.Location = new System.Drawing.Point(891, 718);
            this.btClose.Margin = new System.Windows.Forms.Padding(4);
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size(139, 34);
            this.btClose.TabIndex = 37;
            this.btClose.Text = "&Close";
            this.btClose.UseVisualStyleBackColor = true;
            this.btClose.Click += new System.EventHandler(this.btSave_Click);
            // 
            // btHelp
            // 
            this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btHelp.Location = new System.Drawing.Point(-268, 716);
            this.btHelp.Margin = new System.Windows.Forms.Padding(4);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(99, 35);
            this.btHelp.TabIndex = 36;
            this.btHelp.Text = "&Help";
            this.btHelp.UseVisualStyleBackColor = true;
            // 
            // lvDetails
            // 
            this.lvDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvDetails.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chCode,
            this.chDataType,
            this.chValue});
            this.lvDetails.FullRowSelect = true;
            this.lvDetails.GridLines = true;
            this.lvDetails.HideSelection = false;
            this.lvDetails.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1});
            this.lvDetails.Location = new System.Drawing.Point(15, 15);
            this.lvDetails.Margin = new System.Windows.Forms.Padding(4);
            this.lvDetails.MultiSelect = false;
            this.lvDetails.Name = "lvDetails";
            this.lvDetails.Size = new System.Drawing.Size(1014, 399);
            this.lvDetails.TabIndex = 39;
            this.lvDetails.UseCompatibleStateImageBehavior = false;
            this.lvDetails.View = System.Windows.Forms.View.Details;
            this.lvDetails.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lvDetails_ItemSelectionChanged);
            this.lvDetails.SelectedIndexChanged += new System.EventHandler(this.lvDetails_SelectedIndexChanged);
            // 
            // chCode
            // 
            this.chCode.Text = "Code";
            this.chCode.Width = 200;
            // 
            // chDataType
            // 
            this.chDataType.Text = "Data Type";
            this.chDataType.Width = 100;
            // 
            // chValue
            // 
            this.chValue.Text = "Value";
            this.chValue.Width = 300;
            // 
            // gpDetails
            // 
            this.gpDetails.AccessibleDescription = "DetailsInformation";
            this.gpDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpDetails.Controls.Add(this.btImport);
            this.gpDetails.Controls.Add(this.btDetailsClear);
            this.gpDetails.Controls.Add(this.btDetailsSave);
            this.gpDetails.Controls.Add(this.btDetailsDelete);
            this.gpDetails.Controls.Add(this.cbDataType);
            this.gpDetails.Controls.Add(this.lbDataType);
            this.gpDetails.Controls.Add(this.txTextValue);
            this.gpDetails.Controls.Add(this.txNumberValue);
            this.gpDetails.Controls.Add(this.txDateValue);
            this.gpDetails.Controls.Add(this.label1);
            this.gpDetails.Controls.Add(this.lbCode);
            this.gpDetails.Controls.Add(this.txCode);
            this.gpDetails.Location = new System.Drawing.Point(15, 422);
            this.gpDetails.Margin = new System.Windows.Forms.Padding(4);
            this.gpDetails.Name = "gpDetails";
            this.gpDetails.Padding = new System.Windows.Forms.Padding(4);
            this.gpDetails.Size = new System.Drawing.Size(1017, 288);
            this.gpDetails.TabIndex = 40;
            this.gpDetails.TabStop = false;
            this.gpDetails.Text = "Details";
            // 
            // btImport
            // 
            this.btImport.AccessibleDescription = "DataImportContent";
            this.btImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btImport.Location = new System.Drawing.Point(870, 228);
            this.btImport.Margin = new System.Windows.Forms.Padding(4);
            this.btImport.Name = "btImport";
            this.btImport.Size = new System.Drawing.Size(139, 34);
            this.btImport.TabIndex = 49;
            this.btImport.Text = "Import Content";
            this.btImport.UseVisualStyleBackColor = true;
            this.btImport.Click += new System.EventHandler(this.btImport_Click);
            // 
            // btDetailsClear
            // 
            this.btDetailsClear.AccessibleDescription = "ButtonNew";
            this.btDetailsClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btDetailsClear.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btDetailsClear.Location = new System.Drawing.Point(870, 101);
            this.btDetailsClear.Margin = new System.Windows.Forms.Padding(4);
            this.btDetailsClear.Name = "btDetailsClear";
            this.btDetailsClear.Size = new System.Drawing.Size(139, 34);
            this.btDetailsClear.TabIndex = 40;
            this.btDetailsClear.Text = "&New";
            this.btDetailsClear.UseVisualStyleBackColor = true;
            this.btDetailsClear.Click += new System.EventHandler(this.btDetailsClear_Click);
            // 
            // btDetailsSave
            // 
            this.btDetailsSave.AccessibleDescription = "Save";
            this.btDetailsSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btDetailsSave.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btDetailsSave.Location = new System.Drawing.Point(870, 142);
            this.btDetailsSave.Margin = new System.Windows.Forms.Padding(4);
            this.btDetailsSave.Name = "btDetailsSave";
            this.btDetailsSave.Size = new System.Drawing.Size(139, 34);
            this.btDetailsSave.TabIndex = 39;
            this.btDetailsSave.Text = "&Save";
            this.btDetailsSave.UseVisualStyleBackColor = true;
            this.btDetailsSave.Click += new System.EventHandler(this.btDetailsSave_Click);
            // 
            // cbDataType
            // 
            this.cbDataType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbDataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDataType.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbDataType.FormattingEnabled = true;
            this.cbDataType.Items.AddRange(new object[] {
            "String",
            "Date Time",
            "Decimal",
            "Double",
            "Integer",
            "Boolean",
            "GUID"});
            this.cbDataType.Location = new System.Drawing.Point(704, 43);
            this.cbDataType.Margin = new System.Windows.Forms.Padding(4);
            this.cbDataType.Name = "cbDataType";
            this.cbDataType.Size = new System.Drawing.Size(158, 28);
            this.cbDataType.TabIndex = 48;
            this.cbDataType.SelectedIndexChanged += new System.EventHandler(this.cbDataType_SelectedIndexChanged);
            // 
            // lbDataType
            // 
            this.lbDataType.AccessibleDescription = "DataType";
            this.lbDataType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbDataType.AutoSize = true;
            this.lbDataType.Location = new System.Drawing.Point(701, 19);
            this.lbDataType.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbDataType.Name = "lbDataType";
            this.lbDataType.Size = new System.Drawing.Size(74, 17);
            this.lbDataType.TabIndex = 47;
            this.lbDataType.Text = "Data Type";
            // 
            // txTextValue
            // 
            this.txTextValue.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txTextValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txTextValue.Location = new System.Drawing.Point(27, 101);
            this.txTextValue.Margin = new System.Windows.Forms.Padding(4);
            this.txTextValue.MaxLength = 65767;
            this.txTextValue.Multiline = true;
            this.txTextValue.Name = "txTextValue";
            this.txTextValue.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txTextValue.Size = new System.Drawing.Size(835, 179);
            this.txTextValue.TabIndex = 46;
            this.txTextValue.TextChanged += new System.EventHandler(this.txTextValue_TextChanged);
            // 
            // txNumberValue
            // 
            this.txNumberValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txNumberValue.Location = new System.Drawing.Point(28, 149);
            this.txNumberValue.Margin = new System.Windows.Forms.Padding(4);
            this.txNumberValue.Name = "txNumberValue";
            this.txNumberValue.Size = new System.Drawing.Size(192, 26);
            this.txNumberValue.TabIndex = 45;
            // 
            // txDateValue
            // 
            this.txDateValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txDateValue.Location = new System.Drawing.Point(28, 206);
            this.txDateValue.Margin = new System.Windows.Forms.Padding(4);
            this.txDateValue.Name = "txDateValue";
            this.txDateValue.Size = new System.Drawing.Size(186, 26);
            this.txDateValue.TabIndex = 44;
            // 
            // label1
            // 
            this.label1.AccessibleDescription = "Value";
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(24, 74);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(44, 17);
            this.label1.TabIndex = 43;
            this.label1.Text = "Value";
            // 
            // lbCode
            // 
            this.lbCode.AccessibleDescription = "UniqueCode";
            this.lbCode.AutoSize = true;
            this.lbCode.Location = new System.Drawing.Point(24, 22);
            this.lbCode.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbCode.Name = "lbCode";
            this.lbCode.Size = new System.Drawing.Size(90, 17);
            this.lbCode.TabIndex = 42;
            this.lbCode.Text = "Unique Code";
            // 
            // txCode
            // 
            this.txCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txCode.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txCode.Location = new System.Drawing.Point(27, 43);
            this.txCode.Margin = new System.Windows.Forms.Padding(4);
            this.txCode.MaxLength = 75;
            this.txCode.Name = "txCode";
            this.txCode.Size = new System.Drawing.Size(641, 26);
            this.txCode.TabIndex = 41;
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = "openFileDialog";
            // 
            // button1
            // 
            this.button1.AccessibleDescription = "ButtonHelp";
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button1.Location = new System.Drawing.Point(15, 718);
            this.button1.Margin = new System.Windows.Forms.Padding(4);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(124, 34);
            this.button1.TabIndex = 41;
            this.button1.Text = "&Help";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // btRefresh
            // 
            this.btRefresh.AccessibleDescription = "RefreshDisplay";
            this.btRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btRefresh.Location = new System.Drawing.Point(590, 718);
            this.btRefresh.Margin = new System.Windows.Forms.Padding(4);
            this.btRefresh.Name = "btRefresh";
            this.btRefresh.Size = new System.Drawing.Size(139, 34);
            this.btRefresh.TabIndex = 42;
            this.btRefresh.Text = "&Refresh";
            this.btRefresh.UseVisualStyleBackColor = true;
            this.btRefresh.Click += new System.EventHandler(this.btRefresh_Click);
            // 
            // btImportFile
            // 
            this.btImportFile.AccessibleDescription = "DataImport";
            this.btImportFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btImportFile.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btImportFile.Location = new System.Drawing.Point(296, 718);
            this.btImportFile.Margin = new System.Windows.Forms.Padding(4);
            this.btImportFile.Name = "btImportFile";
            this.btImportFile.Size = new System.Drawing.Size(139, 34);
            this.btImportFile.TabIndex = 44;
            this.btImportFile.Text = "&Import";
            this.btImportFile.UseVisualStyleBackColor = true;
            this.btImportFile.Click += new System.EventHandler(this.btImportFile_Click);
            // 
            // btExport
            // 
            this.btExport.AccessibleDescription = "DataExport";
            this.btExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btExport.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btExport.Location = new System.Drawing.Point(147, 718);
            this.btExport.Margin = new System.Windows.Forms.Padding(4);
            this.btExport.Name = "btExport";
            this.btExport.Size = new System.Drawing.Size(139, 34);
            this.btExport.TabIndex = 43;
            this.btExport.Text = "&Export";
            this.btExport.UseVisualStyleBackColor = true;
            this.btExport.Click += new System.EventHandler(this.btExport_Click);
            // 
            // imageListMain
            // 
            this.imageListMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListMain.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListMain.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // btDeleteAll
            // 
            this.btDeleteAll.AccessibleDescription = "DeleteAll";
            this.btDeleteAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btDeleteAll.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btDeleteAll.Location = new System.Drawing.Point(443, 718);
            this.btDeleteAll.Margin = new System.Windows.Forms.Padding(4);
            this.btDeleteAll.Name = "btDeleteAll";
            this.btDeleteAll.Size = new System.Drawing.Size(139, 34);
            this.btDeleteAll.TabIndex = 45;
            this.btDeleteAll.Text = "Delete All";
            this.btDeleteAll.UseVisualStyleBackColor = true;
            this.btDeleteAll.Click += new System.EventHandler(this.btDeleteAll_Click);
            // 
            // btCancel
            // 
            this.btCancel.AccessibleDescription = "ButtonCancel";
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.Location = new System.Drawing.Point(744, 718);
            this.btCancel.Margin = new System.Windows.Forms.Padding(4);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(139, 34);
            this.btCancel.TabIndex = 46;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Visible = false;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // GlobalProperties
            // 
            this.AccessibleDescription = "SystemProperties";
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1045, 754);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btDeleteAll);
            this.Controls.Add(this.btImportFile);
            this.Controls.Add(this.btExport);
            this.Controls.Add(this.btRefresh);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.btClose);
            this.Controls.Add(this.gpDetails);
            this.Controls.Add(this.lvDetails);
            this.Controls.Add(this.btHelp);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "GlobalProperties";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "System Properties";
            this.Load += new System.EventHandler(this.GlobalProperties_Load);
            this.Shown += new System.EventHandler(this.GlobalProperties_Shown);
            this.gpDetails.ResumeLayout(false);
            this.gpDetails.PerformLayout();
            this.ResumeLayout(false);

        }
		#endregion

        private System.Windows.Forms.Button btDetailsDelete;
		private System.Windows.Forms.Button btClose;
		private System.Windows.Forms.Button btHelp;
		private System.Windows.Forms.ListView lvDetails;
		private System.Windows.Forms.ColumnHeader chCode;
		private System.Windows.Forms.ColumnHeader chDataType;
		private System.Windows.Forms.ColumnHeader chValue;
		private System.Windows.Forms.GroupBox gpDetails;
		private System.Windows.Forms.Button btDetailsClear;
		private System.Windows.Forms.Button btDetailsSave;
        private System.Windows.Forms.ComboBox cbDataType;
        private System.Windows.Forms.Label lbDataType;
        private System.Windows.Forms.TextBox txTextValue;
        private System.Windows.Forms.TextBox txNumberValue;
        private System.Windows.Forms.TextBox txDateValue;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lbCode;
        private System.Windows.Forms.TextBox txCode;
        private System.Windows.Forms.Button btImport;
        public OpenFileDialog openFileDialog;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button btRefresh;
        private System.Windows.Forms.Button btImportFile;
        private System.Windows.Forms.Button btExport;
        private SaveFileDialog saveFileDialog1;
        private ImageList imageListMain;
        private System.Windows.Forms.Button btDeleteAll;
        private System.Windows.Forms.Button btCancel;
        bool _shownDone;
        bool _displayingItem = false;

        public GlobalProperties()
		{
			InitializeComponent();
        }

        public GlobalProperties(galrarix.Gateway.Main gateway, Guid userSessionID, string serviceCode, Localization localization)
        {
            InitializeComponent();
            _gateway = gateway;
            _userSessionID = userSessionID;
            _serviceCode = serviceCode;
            _localization = localization;
        }

        public GlobalProperties(galrarix.Gateway.Main gateway, Guid userSessionID, string serviceCode, Localization localization, bool lookupMode)
        {
            InitializeComponent();
            _gateway = gateway;
            _userSessionID = userSessionID;
            _serviceCode = serviceCode;
            _localization = localization;
            _lookupMode = lookupMode;
        }

        private void GlobalProperties_Load(object sender, EventArgs e)
        {

        }

        private void GlobalProperties_Shown(object sender, EventArgs e)
        {
            if (_shownDone)
                return;
            _shownDone = true;

            DpiScaling.WindowsDPIScaleFix(this, btClose, gpDetails);

            try
            {
                if (_gateway != null)
                {
                    if (_localization == null)
                    {
                        _localization = new Localization(_gateway.server.languages.LocalizationCreate());
                        _localization.TranslateWinForm(this, null);
                    }
                    else
                        _localization.TranslateWinForm(this, null);
                }
            }
            catch { }

            try
            {
                Windows.Library.ImageList.Load(imageListMain);
                btDetailsClear.ImageList = imageListMain; btDetailsClear.ImageAlign = ContentAlignment.MiddleRight; btDetailsClear.ImageKey = "New";
                btDetailsDelete.ImageList = imageListMain; btDetailsDelete.ImageAlign = ContentAlignment.MiddleRight; btDetailsDelete.ImageKey = "Delete";
                btDeleteAll.ImageList = imageListMain; btDeleteAll.ImageAlign = ContentAlignment.MiddleRight; btDeleteAll.ImageKey = "Delete";
                btDetailsSave.ImageList = imageListMain; btDetailsSave.ImageAlign = ContentAlignment.MiddleRight; btDetailsSave.ImageKey = "Save";
                btExport.ImageList = imageListMain; btExport.ImageAlign = ContentAlignment.MiddleRight; btExport.ImageKey = "Export";
                btImportFile.ImageList = imageListMain; btImportFile.ImageAlign = ContentAlignment.MiddleRight; btImportFile.ImageKey = "Import";
                btRefresh.ImageList = imageListMain; btRefresh.ImageAlign = ContentAlignment.MiddleRight; btRefresh.ImageKey = "Refresh";
            }
            catch { }

            if (_lookupMode)
            {
                btClose.Text = LanguageTextGet("ButtonOK");
                btCancel.Visible = true;
            }

            DisplayClear();
            Display();
        }

        public void Display()
        {
            try
            {
                Icon = galrarix.Library.Icons.GetIcon("Attribute");
                Server.Settings.List list = _gateway.server.settings.GlobalValueList(_userSessionID, _serviceCode);
                lvDetails.FullRowSelect = true;
                lvDetails.BeginUpdate();

                lvDetails.Columns.Clear();
                lvDetails.Columns.Add(LanguageTextGet("Code"), 370);
                lvDetails.Columns.Add(LanguageTextGet("DataType"), 80);
                lvDetails.Columns.Add(LanguageTextGet("Value"), 1400);
                Application.DoEvents();
                DpiScaling.ResizeListViewColumns(this, lvDetails);

                lvDetails.Items.Clear();
                ListViewItem lvi = new ListViewItem();

                ListViewItem selectItem = null;
                foreach (Server.Settings.Item item in list.items)
                {
                    try
                    {
                        lvi = new ListViewItem(item.code);
                        if (item.encrypt)
                        {
                            lvi.SubItems.Add("Encrypt");
                            lvi.BackColor = Color.Yellow;
                            lvi.SubItems.Add(Strings.FormatObject(item.RawGet()));
                        }
                        else
                        {
                            lvi.SubItems.Add(item.value.GetType().ToString().Replace("System.", "").Replace("String", "Text").Replace("Int32", "Integer"));

                            lvi.SubItems.Add(Strings.FormatObject(item.value));
                        }
                    }
                    catch
                    {
                        item.value = "";
                        lvi.SubItems.Add("Text");
                        lvi.SubItems.Add("Corrupt encryption buffer!!");
                        lvi.ForeColor = Color.Red;
                    }
                    lvi.Tag = item;
                    lvDetails.Items.Add(lvi);
                    if (_updateItem != null)
                    {
                        if (_updateItem.code.Equals(item.code, StringComparison.OrdinalIgnoreCase))
                        {
                            selectItem = lvi;
                        }
                    }
                }
                lvDetails.EndUpdate();
                if (selectItem != null)
                {
                    selectItem.Selected = true;
                    selectItem.EnsureVisible();
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError((this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name), ex.Message);
                lvDetails.EndUpdate();
            }
        }

        private void btSave_Click(object sender, EventArgs e)
		{
            try
            {
                if (_lookupMode)
                    DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception Ex)
            {
                galrarix.Debug.Log.ShowError((this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name), Ex.Message);
            }
        }

        private void lvDetails_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
        }

        private void lvDetails_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                btDetailsSave.Enabled = false;
                btDetailsDelete.Enabled = false;
                btImport.Enabled = false;
                if (lvDetails.SelectedItems.Count == 1)
                {
                    if (lvDetails.SelectedItems[0].Tag == null)
                        return;
                    if ((!(lvDetails.SelectedItems[0].Tag is Server.Settings.Item)))
                        return;
                    _updateItem = lvDetails.SelectedItems[0].Tag as Server.Settings.Item;
                    btDetailsSave.Enabled = true;
                    btDetailsDelete.Enabled = true;
                    btImport.Enabled = true;
                    DisplayItem();
                }
            }
            catch (Exception Ex)
            {
                galrarix.Debug.Log.ShowError((this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name), Ex.Message);
            }
        }

        private void DisplayClear()
        {
            try
            {
                _displayingItem = true;
                txCode.Text = "";
                txDateValue.Text = Strings.FormatObjectDate(DateTime.Now, true, false);
                txNumberValue.Text = "0";
                txTextValue.Text = "";
                cbDataType.Items.Clear();
                cbDataType.Items.Add("Text");
                cbDataType.Items.Add("Date Time");
                cbDataType.Items.Add("Decimal");
                cbDataType.Items.Add("Double");
                cbDataType.Items.Add("Integer");
                cbDataType.Items.Add("Boolean");
                cbDataType.Items.Add("GUID");
                cbDataType.Items.Add("Encrypt");
                cbDataType.SelectedIndex = 0;

                txTextValue.Visible = true;
                txDateValue.Visible = false;
                txNumberValue.Visible = false;
                txNumberValue.Top = txTextValue.Top;
                txNumberValue.Left = txTextValue.Left;
                txNumberValue.Width = txCode.Width + 50;
                txDateValue.Top = txTextValue.Top;
                txDateValue.Left = txTextValue.Left;
                txDateValue.Width = txCode.Width + 50;

                btImport.Enabled = true;
            }
            catch (Exception Ex)
            {
                galrarix.Debug.Log.ShowError((this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name), Ex.Message);
            }
            finally
            {
                _displayingItem = false;
            }            
        }

        private void DisplayItem()
        {
            try
            {
                DisplayClear();
                _displayingItem = true;

                if (_updateItem == null)
                    return;

                txCode.Text = _updateItem.code;
                txTextValue.BackColor = txCode.BackColor;
                if (_updateItem.encrypt)
                {
                    btDetailsSave.Enabled = false;
                    btImport.Enabled = false;
                    txTextValue.BackColor = Color.Yellow;
                    txTextValue.Text = Strings.FormatObject(_updateItem.RawGet());
                    _updateItem.SetServerPrefixCode("Def.Global.");
                    try
                    {
                        object t = _updateItem.value;   //?Force decryption error display
                    }
                    catch (Exception ex)
                    {
                        txTextValue.Text = ex.Message;
                    }
                    cbDataType.SelectedIndex = 7;
                }
                else if (_updateItem.value is string)
                {
                    txTextValue.Text = Strings.GroomCrLfForTextBox(Strings.FormatObject(_updateItem.value));
                    cbDataType.SelectedIndex = 0;
                    btImport.Enabled = true;
                }
                else if (_updateItem.value is DateTime)
                {
                    txTextValue.Visible = false;
                    txDateValue.Visible = true;
                    txDateValue.Text = Strings.FormatObject(_updateItem.value);
                    cbDataType.SelectedIndex = 1;
                    btImport.Enabled = false;
                }
                else if (_updateItem.value is Decimal)
                {
                    txTextValue.Visible = false;
                    txNumberValue.Visible = true;
                    txNumberValue.Text = Strings.FormatObject(_updateItem.value);
                    btImport.Enabled = false;
                    cbDataType.SelectedIndex = 2;
                }
                else if (_updateItem.value is Double)
                {
                    txTextValue.Visible = false;
                    txNumberValue.Visible = true;
                    txNumberValue.Text = Strings.FormatObject(_updateItem.value);
                    btImport.Enabled = false;
                    cbDataType.SelectedIndex = 3;
                }
                else if (_updateItem.value is Int32 || _updateItem.value is int || _updateItem.value is long)
                {
                    txTextValue.Visible = false;
                    txNumberValue.Visible = true;
                    txNumberValue.Text = Strings.FormatObject(_updateItem.value);
                    btImport.Enabled = false;
                    cbDataType.SelectedIndex = 4;
                }
                else if (_updateItem.value is bool || _updateItem.value is Boolean)
                {
                    txTextValue.Visible = false;
                    txNumberValue.Visible = true;
                    txNumberValue.Text = Strings.FormatObject(_updateItem.value);
                    btImport.Enabled = false;
                    cbDataType.SelectedIndex = 5;
                }
                else if (_updateItem.value is Guid)
                {
                    txTextValue.Visible = false;
                    txNumberValue.Visible = true;
                    txNumberValue.Text = Strings.FormatObject(_updateItem.value);
                    btImport.Enabled = false;
                    cbDataType.SelectedIndex = 6;
                }
                else
                {
                    txTextValue.Text = Strings.GroomCrLfForTextBox(Strings.FormatObject(_updateItem.value));
                    cbDataType.SelectedIndex = 0;
                    btImport.Enabled = true;
                }
            }
            catch (Exception Ex)
            {
                galrarix.Debug.Log.ShowError((this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name), Ex.Message);
            }
            finally
            {
                _displayingItem = false;
            }
        }

        private string LanguageTextGet(string text)
        {
            if (_localization == null)
                return text;
            else
                return this._localization.GetText(text);
        }

        private string LanguageTextGet(string text, string p1)
        {
            if (_localization == null)
                return text + (" " + p1).TrimStart();
            else
                return this._localization.GetText(text, p1);
        }

        private void btDetailsClear_Click(object sender, EventArgs e)
        {
            _updateItem = new galrarix.Server.Settings.Item();
            DisplayClear();
            txCode.Text = "<EnterCode>";
        }

        private void btDetailsSave_Click(object sender, EventArgs e)
        {
            try
            {
                if (_displayingItem)
                    return;

                if (_updateItem == null)
                    return;
                _updateItem.code = txCode.Text.Trim().Replace("\t", "").Replace("\n", "").Replace("\r", "");
                if (_updateItem.code.Length == 0)
                {
                    MessageBox.Show(LanguageTextGet("CodePleaseEnter"), LanguageTextGet("DataInvalid"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                if (("Def.Global." + _updateItem.code).Length > 80)
                {
                    MessageBox.Show(LanguageTextGet("CodeLengthIsTooLongMaxIs", "80"), LanguageTextGet("DataInvalid"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                _updateItem.encrypt = false;
                switch (cbDataType.SelectedIndex)
                {
                    case 0: //String
                        _updateItem.value = txTextValue.Text;
                        break;
                    case 1: //DateTime
                        _updateItem.value = Data.ValDateTime(txDateValue.Text);
                        break;
                    case 2: //Decimal
                        _updateItem.value = Data.ValDecimal(txNumberValue.Text);
                        break;
                    case 3: //Double
                        _updateItem.value = Data.ValDouble(txNumberValue.Text);
                        break;
                    case 4: //Int
                        _updateItem.value = Data.ValInt(txNumberValue.Text);
                        break;
                    case 5: //Bool
                        _updateItem.value = Data.ValBool(txNumberValue.Text);
                        break;
                    case 6: //Guid
                        _updateItem.value = Data.ValGuid(txNumberValue.Text);
                        break;
                    case 7: //Encryption
                        if (txTextValue.BackColor == Color.Yellow)
                        {
                            MessageBox.Show("Cannot Save encryption value you must replace it with a new value", LanguageTextGet("DataEncryption"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                        _gateway.server.settings.GlobalValueUpdate(_userSessionID, _serviceCode, _updateItem.code, true, txTextValue.Text);
                        Display();
                        return;
                    default:
                        _updateItem.value = txTextValue.Text;
                        break;
                }
                _gateway.server.settings.GlobalValueUpdate(_userSessionID, _serviceCode, _updateItem.code, false, _updateItem.value);
                Display();
            }
            catch (Exception Ex)
            {
                galrarix.Debug.Log.ShowError((this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name), Ex.Message);
            }
        }

        private void btDetailsDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (_updateItem == null)
                    return;
                if (MessageBox.Show(LanguageTextGet("DeleteItemConfirm") + "\r\n\r\n" + txCode.Text, LanguageTextGet("Delete"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes)
                    return;
                _gateway.server.settings.GlobalValueRemove(_userSessionID, _serviceCode, txCode.Text.Trim());
                Display();
            }
            catch (Exception Ex)
            {
                galrarix.Debug.Log.ShowError((this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name), Ex.Message);
            }
        }

        private void cbDataType_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayingItem)
                    return;

                if (_updateItem == null)
                    return;

                txTextValue.Visible = false;
                txNumberValue.Visible = false;
                txDateValue.Visible = false;

                btImport.Enabled = false;
                switch (cbDataType.SelectedIndex)
                {
                    case 0: //String
                        txTextValue.Visible = true;
                        btImport.Enabled = true;
                        break;
                    case 1: //DateTime
                        txDateValue.Visible = true;
                        break;
                    case 2: //Decimal
                    case 3: //Double
                    case 4: //Int
                    case 5: //Bool
                    case 6: //Guid
                        txNumberValue.Visible = true;
                        break;
                    default:
                        txTextValue.Visible = true;
                        break;
                }
            }
            catch (Exception Ex)
            {
                galrarix.Debug.Log.ShowError((this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name), Ex.Message);
            }
        }

        private void btImport_Click(object sender, EventArgs e)
        {
            try
            {
                openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);
                openFileDialog.Title = LanguageTextGet("DataImportContent");
                openFileDialog.Filter = LanguageTextGet("FilesAll") + " (*.*)|*.*|Text(*.txt)|*.txt|HTML (*.html)|*.html|HTM (*.htm)|*.htm";
                openFileDialog.FileName = "MyText.txt";
                if (openFileDialog.ShowDialog() != DialogResult.OK)
                    return;
                string fileName = openFileDialog.FileName.Trim();
                if (!System.IO.File.Exists(fileName))
                {
                    MessageBox.Show("Invalid File\r\n" + fileName, "Error");
                    return;
                }
                string data = System.IO.File.ReadAllText(fileName, System.Text.Encoding.Default);
                txTextValue.Text = data;
            }
            catch (Exception Ex)
            {
                galrarix.Debug.Log.ShowError((this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name), Ex.Message);
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            try
            {
                galrarix.Library.Help.Execute(galrarix.Library.Help.Category.SystemProperties, "QueryBuilderSystemProperties", "");
            }
            catch (Exception Ex)
            {
                galrarix.Debug.Log.ShowError((this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name), Ex.Message);
            }
        }

        private void btRefresh_Click(object sender, EventArgs e)
        {
            Display();
        }

        private void btExport_Click(object sender, EventArgs e)
        {
            string fileName = "";
            try
            {
                Server.Settings.List list = _gateway.server.settings.GlobalValueList(_userSessionID, _serviceCode);
                List<Lookup.Item> items = new List<Lookup.Item>();
                string iconName = "Field_String";
                foreach (galrarix.Server.Settings.Item queryField in list.items)
                {
                    if (queryField.code.Trim().Length == 0)
                        continue;
                    string dataType = (queryField.value != null ? queryField.value.GetType() : queryField.GetType()).ToString().Replace("System.", "").Replace("String", "Text");
                    iconName = "Field_String";
                    if (dataType.StartsWith("Date", StringComparison.OrdinalIgnoreCase))
                        iconName = "Field_DateTime";
                    else if (dataType.StartsWith("Int", StringComparison.OrdinalIgnoreCase))
                    {
                        dataType = "Integer";
                        iconName = "Field_Number";
                    }
                    else if (dataType.StartsWith("Double", StringComparison.OrdinalIgnoreCase))
                        iconName = "Field_Number";
                    else if (dataType.StartsWith("Dec", StringComparison.OrdinalIgnoreCase))
                        iconName = "Field_Number";
                    else if (dataType.StartsWith("GUID", StringComparison.OrdinalIgnoreCase))
                        iconName = "Field_ID";
                    else if (dataType.StartsWith("Bool", StringComparison.OrdinalIgnoreCase))
                        iconName = "Field_Boolean";
                    object value = queryField.value;
                    if (queryField.encrypt)
                    {
                        value = queryField.RawGet();
                        dataType = "Encrypt";
                        iconName = "Lock";
                    }

                    Lookup.Item item = new Lookup.Item(queryField.code, queryField.code + ": " + dataType + ": " + value, iconName, queryField);
                    items.Add(item);
                }

                Lookup.List i = new Lookup.List(LanguageTextGet("DataExportItems"), items, null, Windows.Lookup.List.Mode.CheckList, _localization);
                if (i.ShowDialog() != DialogResult.OK)
                    return;

                galrarix.Server.SystemProperties.List exportList = new galrarix.Server.SystemProperties.List();
                int count = 0;
                for (int pos = 0; pos < items.Count; pos++)
                {
                    if (items[pos].selected)
                    {
                        Server.Settings.Item queryField = items[pos].tag as galrarix.Server.Settings.Item;
                        if (queryField == null)
                            continue;
                        exportList.items.Add(new Server.SystemProperties.Item(queryField.code.Trim(), queryField.RawGet(), queryField.encrypt));
                        count++;
                    }
                }
                if (count == 0)
                    return;

                saveFileDialog1.Title = LanguageTextGet("DataExportItems");
                saveFileDialog1.FileName = "SystemProperties.sysList";
                if (saveFileDialog1.ShowDialog() != DialogResult.OK)
                    return;
                fileName = saveFileDialog1.FileName;
                if (fileName.Length == 0)
                    return;
                exportList.SerializeFileWrite(fileName);
            }
            catch (Exception Ex)
            {
                galrarix.Debug.Log.ShowError((this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name), Ex.Message);
            }
        }

        private void btImportFile_Click(object sender, EventArgs e)
        {
            string fileName = "";
            try
            {
                openFileDialog.Title = LanguageTextGet("DataImportItems");
                openFileDialog.FileName = "SystemProperties.sysList";
                openFileDialog.Filter = this.Text + " (*.sysList)|*.sysList|" + LanguageTextGet("FilesAll") + " (*.*)|*.*";
                openFileDialog.CheckFileExists = true;
                openFileDialog.CheckPathExists = true;
                if (openFileDialog.ShowDialog() != DialogResult.OK)
                    return;
                fileName = openFileDialog.FileName;

                Server.Settings.List list = new galrarix.Server.SystemProperties.List().SerializeFileRead(fileName).ServerSettingGet();
                List<Lookup.Item> items = new List<Lookup.Item>();
                string iconName = "Field_String";
                foreach (galrarix.Server.Settings.Item queryField in list.items)
                {
                    if (queryField.code.Trim().Length == 0)
                        continue;
                    string dataType = queryField.value.GetType().ToString().Replace("System.", "").Replace("String", "Text");
                    iconName = "Field_String";
                    if (dataType.StartsWith("Date", StringComparison.OrdinalIgnoreCase))
                        iconName = "Field_DateTime";
                    else if (dataType.StartsWith("Int", StringComparison.OrdinalIgnoreCase))
                    {
                        dataType = "Integer";
                        iconName = "Field_Number";
                    }
                    else if (dataType.StartsWith("Double", StringComparison.OrdinalIgnoreCase))
                        iconName = "Field_Number";
                    else if (dataType.StartsWith("Dec", StringComparison.OrdinalIgnoreCase))
                        iconName = "Field_Number";
                    else if (dataType.StartsWith("GUID", StringComparison.OrdinalIgnoreCase))
                        iconName = "Field_ID";
                    else if (dataType.StartsWith("Bool", StringComparison.OrdinalIgnoreCase))
                        iconName = "Field_Boolean";
                    object value = queryField.value;
                    if (queryField.encrypt)
                    {
                        value = queryField.RawGet();
                        dataType = "Encrypt";
                        iconName = "Lock";
                    }

                    Lookup.Item item = new Lookup.Item(queryField.code, queryField.code + ": " + dataType + ": " + value, iconName, queryField);
                    items.Add(item);
                }

                Lookup.List i = new Lookup.List(LanguageTextGet("DataImport"), items, null, Windows.Lookup.List.Mode.CheckList, _localization);
                if (i.ShowDialog() != DialogResult.OK)
                    return;

                int count = 0;
                for (int pos = 0; pos < items.Count; pos++)
                {
                    if (items[pos].selected)
                    {
                        Server.Settings.Item queryField = items[pos].tag as galrarix.Server.Settings.Item;
                        if (queryField == null)
                            continue;
                        _gateway.server.settings.GlobalValueUpdate(_userSessionID, _serviceCode, queryField.code.Trim(), queryField.encrypt, queryField.value);
                        count++;
                    }
                }

                MessageBox.Show(LanguageTextGet("DataImportItemNumber", count.ToString()), LanguageTextGet("DataImportItems"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                Display();
            }
            catch (Exception Ex)
            {
                galrarix.Debug.Log.ShowError((this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name), Ex.Message);
            }
        }

        private void txTextValue_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (_displayingItem)
                    return;
                if (txTextValue.BackColor == Color.Yellow)
                {
                    btDetailsSave.Enabled = true;
                    btImport.Enabled = true;
                    txTextValue.BackColor = Color.Wheat;
                    txTextValue.Text = "";
                }
            }
            catch { }
        }

        private void btDeleteAll_Click(object sender, EventArgs e)
        {
            try
            {
                galrarix.Server.Settings.List list = _gateway.server.settings.GlobalValueList(_userSessionID, _serviceCode);
                List<Lookup.Item> items = new List<Lookup.Item>();
                string iconName = "Field_String";
                foreach (galrarix.Server.Settings.Item queryField in list.items)
                {
                    if (queryField.code.Trim().Length == 0)
                        continue;
                    string dataType = (queryField.value != null ? queryField.value.GetType() : queryField.GetType()).ToString().Replace("System.", "").Replace("String", "Text");
                    iconName = "Field_String";
                    if (dataType.StartsWith("Date", StringComparison.OrdinalIgnoreCase))
                        iconName = "Field_DateTime";
                    else if (dataType.StartsWith("Int", StringComparison.OrdinalIgnoreCase))
                    {
                        dataType = "Integer";
                        iconName = "Field_Number";
                    }
                    else if (dataType.StartsWith("Double", StringComparison.OrdinalIgnoreCase))
                        iconName = "Field_Number";
                    else if (dataType.StartsWith("Dec", StringComparison.OrdinalIgnoreCase))
                        iconName = "Field_Number";
                    else if (dataType.StartsWith("GUID", StringComparison.OrdinalIgnoreCase))
                        iconName = "Field_ID";
                    else if (dataType.StartsWith("Bool", StringComparison.OrdinalIgnoreCase))
                        iconName = "Field_Boolean";
                    object value = queryField.value;
                    if (queryField.encrypt)
                    {
                        value = queryField.RawGet();
                        dataType = "Encrypt";
                        iconName = "Lock";
                    }

                    Lookup.Item item = new Lookup.Item(queryField.code, queryField.code + ": " + dataType + ": " + value, iconName, queryField);
                    items.Add(item);
                }

                Lookup.List i = new Lookup.List(this.btDeleteAll.Text, items, null, Windows.Lookup.List.Mode.CheckList, _localization);
                int count = 0;
                if (i.ShowDialog() != DialogResult.OK)
                    return;


                for (int pos = 0; pos < items.Count; pos++)
                {
                    if (items[pos].selected)
                    {
                        Server.Settings.Item queryField = items[pos].tag as galrarix.Server.Settings.Item;
                        if (queryField == null)
                            continue;
                        _gateway.server.settings.GlobalValueRemove(_userSessionID, _serviceCode, queryField.code.Trim());
                        count++;
                    }
                }

                if (count > 0)
                    MessageBox.Show(LanguageTextGet("WritebackSuccessfullyDeleted") + " " + count.ToString(), this.btDeleteAll.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                Display();
            }
            catch (Exception Ex)
            {
                galrarix.Debug.Log.ShowError((this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name), Ex.Message);
            }
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            Close();
            DialogResult = DialogResult.Cancel;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
    }
}
