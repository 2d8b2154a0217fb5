/*
 * A modal dialog for editing the advanced export settings held in the pageDesigner of one publish
 * item. On Load, each stored setting is copied into its control. OK copies the controls back into
 * the same item and closes with DialogResult.OK. Cancel only closes, so the item is changed only
 * on the OK path. The Word format is stored as a useDocx flag plus a wordFormat string, and the
 * Excel format as the useXlsx flag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using galrarix.Windows;

namespace galrarix.Windows.Query
{
    public class PublishPageDesignAdvanced : Form
    {
        /// <summary>
        /// Optional. When it is null, the Load handler skips translating the form's texts.
        /// </summary>
        private Localization _localization;
        /// <summary>
        /// Item whose pageDesigner is read in Load and overwritten in btOK_Click. It is not
        /// null-checked here, so a null item fails inside each handler's try block.
        /// </summary>
        private galrarix.Query.Publish.Item _pi;

        /// <summary>
        /// The controls exist before the fields are stored, and nothing reads the fields until Load
        /// fires.
        /// </summary>
        public PublishPageDesignAdvanced(Localization localization, galrarix.Query.Publish.Item pi)
        {
            this.InitializeComponent();
            this._localization = localization;
            this._pi = pi;
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            try
            {
                // The password is cleared first, so a failure while reading the text box leaves it
                // empty rather than keeping the previous value.
                this._pi.pageDesigner.password = "";
                try
                {
                    // Leading and trailing whitespace is trimmed, then every space is removed, so
                    // " a b " becomes "ab".
                    this._pi.pageDesigner.password = this.txPassword.Text.Trim().Replace(" ", "");
                }
                catch
                {
                }

                this._pi.pageDesigner.allowEdit = this.ckPermissionsEdit.Checked;
                this._pi.pageDesigner.allowPrint = this.btPermissionsPrint.Checked;
                this._pi.pageDesigner.showFilters = this.ckFiltersShow.Checked;
                this._pi.pageDesigner.showInfo = this.ckInfoShow.Checked;
                this._pi.pageDesigner.multipleSheets = this.ckExcelMultipleWorksheets.Checked;
                this._pi.pageDesigner.showGrid = this.ckExcelShowGridLines.Checked;
                this._pi.pageDesigner.autoHeight = this.ckExcelAutoHeight.Checked;
                this._pi.pageDesigner.useStandard = this.ckExcelStandardLayout.Checked;
                this._pi.pageDesigner.sheetName = this.txSheetName.Text.Trim();
                this._pi.pageDesigner.companyName = this.txCompanyName.Text.Trim();

                // Compatibility stays empty unless the combo shows non-blank text. Picking the
                // blank first entry filled in Load stores "".
                this._pi.pageDesigner.compatibility = "";
                if (this.cbCompatibility.Text.Trim().Length > 0)
                {
                    this._pi.pageDesigner.compatibility = this.cbCompatibility.Text.Trim();
                }

                // Checking DOCX sets useDocx and leaves wordFormat as "". RTF and HTML store their
                // name in wordFormat with useDocx false. If no option is checked, both stay
                // cleared.
                this._pi.pageDesigner.wordFormat = "";
                this._pi.pageDesigner.useDocx = false;
                if (this.opWordDOCX.Checked)
                {
                    this._pi.pageDesigner.useDocx = true;
                }
                else if (this.opWordDOCRTL.Checked)
                {
                    this._pi.pageDesigner.wordFormat = "RTF";
                }
                else if (this.opWordDOCHTML.Checked)
                {
                    this._pi.pageDesigner.wordFormat = "HTML";
                }

                // Only the XLSX option sets the flag; XLS, or no choice, stores false.
                this._pi.pageDesigner.useXlsx = false;
                if (this.opExcelXLSX.Checked)
                {
                    this._pi.pageDesigner.useXlsx = true;
                }
            }
            catch (Exception ex)
            {
                // After the error is shown, execution still falls through to close with OK, and
                // any settings assigned before the failure remain on the item.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Closes without writing anything to the item.
        /// </summary>
        private void btCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void QueryPublishPageDesignAdvanced_Load(object sender, EventArgs e)
        {
            // Any exception, for example a null compatibility or wordFormat, is swallowed, and the
            // controls after the failing step keep their designer defaults.
            try
            {
                // Translation runs before the settings are copied, so only static texts are
                // localized.
                if (this._localization != null)
                    this._localization.TranslateWinForm(this, null);


                this.txPassword.Text = this._pi.pageDesigner.password;
                this.ckPermissionsEdit.Checked = this._pi.pageDesigner.allowEdit;
                this.btPermissionsPrint.Checked = this._pi.pageDesigner.allowPrint;
                this.ckFiltersShow.Checked = this._pi.pageDesigner.showFilters;
                this.ckInfoShow.Checked = this._pi.pageDesigner.showInfo;
                this.ckExcelMultipleWorksheets.Checked = this._pi.pageDesigner.multipleSheets;
                this.ckExcelShowGridLines.Checked = this._pi.pageDesigner.showGrid;
                this.ckExcelAutoHeight.Checked = this._pi.pageDesigner.autoHeight;
                this.ckExcelStandardLayout.Checked = this._pi.pageDesigner.useStandard;
                this.txSheetName.Text = this._pi.pageDesigner.sheetName;
                this.txCompanyName.Text = this._pi.pageDesigner.companyName;

                // The list is rebuilt on every load. The empty first entry stands for no
                // compatibility.
                this.cbCompatibility.Items.Clear();
                this.cbCompatibility.Items.Add("");
                this.cbCompatibility.Items.Add("2007");
                this.cbCompatibility.Items.Add("2010");
                this.cbCompatibility.Items.Add("2013");

                if (this._pi.pageDesigner.compatibility.Length > 0)
                {
                    this.cbCompatibility.Text = this._pi.pageDesigner.compatibility;
                }

                // Matching uses Contains, and anything without "RTF" or "HTML" loads as DOCX. For
                // example, wordFormat "" with useDocx false loads as DOCX, and pressing OK then
                // saves useDocx true.
                if (this._pi.pageDesigner.wordFormat.Contains("RTF"))
                {
                    this.opWordDOCRTL.Checked = true;
                }
                else if (this._pi.pageDesigner.wordFormat.Contains("HTML"))
                {
                    this.opWordDOCHTML.Checked = true;
                }
                else
                {
                    this.opWordDOCX.Checked = true;
                }

                // useXlsx false always selects XLS, so exactly one Excel option is checked after
                // load.
                if (this._pi.pageDesigner.useXlsx)
                {
                    this.opExcelXLSX.Checked = true;
                }
                else
                {
                    this.opExcelXLS.Checked = true;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The components container owns toolTip1, so disposing it here releases the tooltip along
        /// with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and positions every control, attaches the tooltips, and wires the OK and Cancel
        /// click handlers and the Load handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btOK = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.txPassword = new System.Windows.Forms.TextBox();
            this.grPermissions = new System.Windows.Forms.GroupBox();
            this.btPermissionsPrint = new System.Windows.Forms.CheckBox();
            this.ckPermissionsEdit = new System.Windows.Forms.CheckBox();
            this.grExcel = new System.Windows.Forms.GroupBox();
            this.ckExcelStandardLayout = new System.Windows.Forms.CheckBox();
            this.txSheetName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.ckExcelAutoHeight = new System.Windows.Forms.CheckBox();
            this.opExcelXLSX = new System.Windows.Forms.RadioButton();
            this.opExcelXLS = new System.Windows.Forms.RadioButton();
            this.ckExcelMultipleWorksheets = new System.Windows.Forms.CheckBox();
            this.ckExcelShowGridLines = new System.Windows.Forms.CheckBox();
            this.btCancel = new System.Windows.Forms.Button();
            this.gpWord = new System.Windows.Forms.GroupBox();
            this.opWordDOCHTML = new System.Windows.Forms.RadioButton();
            this.label4 = new System.Windows.Forms.Label();
            this.cbCompatibility = new System.Windows.Forms.ComboBox();
            this.txCompanyName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.opWordDOCX = new System.Windows.Forms.RadioButton();
            this.opWordDOCRTL = new System.Windows.Forms.RadioButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.ckFiltersShow = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.ckInfoShow = new System.Windows.Forms.CheckBox();
            this.grPermissions.SuspendLayout();
            this.grExcel.SuspendLayout();
            this.gpWord.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btOK
            // 
            this.btOK.AccessibleDescription = "ButtonOK";
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.Location = new System.Drawing.Point(342, 434);
            this.btOK.Margin = new System.Windows.Forms.Padding(4);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(115, 34);
            this.btOK.TabIndex = 74;
            this.btOK.Text = "&OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // label1
            // 
            this.label1.AccessibleDescription = "Password";
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(22, 29);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(69, 17);
            this.label1.TabIndex = 75;
            this.label1.Text = "Password";
            // 
            // txPassword
            // 
            this.txPassword.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txPassword.Location = new System.Drawing.Point(26, 49);
            this.txPassword.Margin = new System.Windows.Forms.Padding(4);
            this.txPassword.Name = "txPassword";
            this.txPassword.PasswordChar = '*';
            this.txPassword.Size = new System.Drawing.Size(214, 26);
            this.txPassword.TabIndex = 76;
            // 
            // grPermissions
            // 
            this.grPermissions.AccessibleDescription = "SecurityPermissions";
            this.grPermissions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grPermissions.Controls.Add(this.btPermissionsPrint);
            this.grPermissions.Controls.Add(this.ckPermissionsEdit);
            this.grPermissions.Controls.Add(this.txPassword);
            this.grPermissions.Controls.Add(this.label1);
            this.grPermissions.Location = new System.Drawing.Point(15, 15);
            this.grPermissions.Margin = new System.Windows.Forms.Padding(4);
            this.grPermissions.Name = "grPermissions";
            this.grPermissions.Padding = new System.Windows.Forms.Padding(4);
            this.grPermissions.Size = new System.Drawing.Size(276, 148);
            this.grPermissions.TabIndex = 77;
            this.grPermissions.TabStop = false;
            this.grPermissions.Text = "Permissions";
            // 
            // btPermissionsPrint
            // 
            this.btPermissionsPrint.AccessibleDescription = "Print";
            this.btPermissionsPrint.AutoSize = true;
            this.btPermissionsPrint.Location = new System.Drawing.Point(26, 114);
            this.btPermissionsPrint.Margin = new System.Windows.Forms.Padding(4);
            this.btPermissionsPrint.Name = "btPermissionsPrint";
            this.btPermissionsPrint.Size = new System.Drawing.Size(59, 21);
            this.btPermissionsPrint.TabIndex = 78;
            this.btPermissionsPrint.Text = "Print";
            this.btPermissionsPrint.UseVisualStyleBackColor = true;
            // 
            // ckPermissionsEdit
            // 
            this.ckPermissionsEdit.AccessibleDescription = "Edit";
            this.ckPermissionsEdit.AutoSize = true;
            this.ckPermissionsEdit.Location = new System.Drawing.Point(26, 85);
            this.ckPermissionsEdit.Margin = new System.Windows.Forms.Padding(4);
            this.ckPermissionsEdit.Name = "ckPermissionsEdit";
            this.ckPermissionsEdit.Size = new System.Drawing.Size(54, 21);
            this.ckPermissionsEdit.TabIndex = 77;
            this.ckPermissionsEdit.Text = "Edit";
            this.ckPermissionsEdit.UseVisualStyleBackColor = true;
            // 
            // grExcel
            // 
            this.grExcel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grExcel.Controls.Add(this.ckExcelStandardLayout);
            this.grExcel.Controls.Add(this.txSheetName);
            this.grExcel.Controls.Add(this.label2);
            this.grExcel.Controls.Add(this.ckExcelAutoHeight);
            this.grExcel.Controls.Add(this.opExcelXLSX);
            this.grExcel.Controls.Add(this.opExcelXLS);
            this.grExcel.Controls.Add(this.ckExcelMultipleWorksheets);
            this.grExcel.Controls.Add(this.ckExcelShowGridLines);
            this.grExcel.Location = new System.Drawing.Point(16, 170);
            this.grExcel.Margin = new System.Windows.Forms.Padding(4);
            this.grExcel.Name = "grExcel";
            this.grExcel.Padding = new System.Windows.Forms.Padding(4);
            this.grExcel.Size = new System.Drawing.Size(275, 256);
            this.grExcel.TabIndex = 78;
            this.grExcel.TabStop = false;
            this.grExcel.Text = "Excel";
            // 
            // ckExcelStandardLayout
            // 
            this.ckExcelStandardLayout.AccessibleDescription = "UseStandardLayout";
            this.ckExcelStandardLayout.AutoSize = true;
            this.ckExcelStandardLayout.Location = new System.Drawing.Point(24, 169);
            this.ckExcelStandardLayout.Margin = new System.Windows.Forms.Padding(4);
            this.ckExcelStandardLayout.Name = "ckExcelStandardLayout";
            this.ckExcelStandardLayout.Size = new System.Drawing.Size(164, 21);
            this.ckExcelStandardLayout.TabIndex = 78;
            this.ckExcelStandardLayout.Text = "Use Standard Layout";
            this.toolTip1.SetToolTip(this.ckExcelStandardLayout, "Validates if this page only has a standard table.\r\nSystem detects child component" +
        "s of this page and if it\'s a standard table it will export it with a better spe" +
        "ed.");
            this.ckExcelStandardLayout.UseVisualStyleBackColor = true;
            // 
            // txSheetName
            // 
            this.txSheetName.Location = new System.Drawing.Point(25, 131);
            this.txSheetName.Margin = new System.Windows.Forms.Padding(4);
            this.txSheetName.Name = "txSheetName";
            this.txSheetName.Size = new System.Drawing.Size(189, 22);
            this.txSheetName.TabIndex = 77;
            // 
            // label2
            // 
            this.label2.AccessibleDescription = "SheetName";
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(21, 111);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(86, 17);
            this.label2.TabIndex = 76;
            this.label2.Text = "Sheet Name";
            // 
            // ckExcelAutoHeight
            // 
            this.ckExcelAutoHeight.AccessibleDescription = "SizeHeightAuto";
            this.ckExcelAutoHeight.AutoSize = true;
            this.ckExcelAutoHeight.Location = new System.Drawing.Point(25, 82);
            this.ckExcelAutoHeight.Margin = new System.Windows.Forms.Padding(4);
            this.ckExcelAutoHeight.Name = "ckExcelAutoHeight";
            this.ckExcelAutoHeight.Size = new System.Drawing.Size(104, 21);
            this.ckExcelAutoHeight.TabIndex = 4;
            this.ckExcelAutoHeight.Text = "Auto Height";
            this.ckExcelAutoHeight.UseVisualStyleBackColor = true;
            // 
            // opExcelXLSX
            // 
            this.opExcelXLSX.AutoSize = true;
            this.opExcelXLSX.Location = new System.Drawing.Point(102, 198);
            this.opExcelXLSX.Margin = new System.Windows.Forms.Padding(4);
            this.opExcelXLSX.Name = "opExcelXLSX";
            this.opExcelXLSX.Size = new System.Drawing.Size(64, 21);
            this.opExcelXLSX.TabIndex = 3;
            this.opExcelXLSX.TabStop = true;
            this.opExcelXLSX.Text = "XLSX";
            this.opExcelXLSX.UseVisualStyleBackColor = true;
            // 
            // opExcelXLS
            // 
            this.opExcelXLS.AutoSize = true;
            this.opExcelXLS.Location = new System.Drawing.Point(26, 198);
            this.opExcelXLS.Margin = new System.Windows.Forms.Padding(4);
            this.opExcelXLS.Name = "opExcelXLS";
            this.opExcelXLS.Size = new System.Drawing.Size(55, 21);
            this.opExcelXLS.TabIndex = 2;
            this.opExcelXLS.TabStop = true;
            this.opExcelXLS.Text = "XLS";
            this.opExcelXLS.UseVisualStyleBackColor = true;
            // 
            // ckExcelMultipleWorksheets
            // 
            this.ckExcelMultipleWorksheets.AccessibleDescription = "ExcelSheetCreateMuliple";
            this.ckExcelMultipleWorksheets.AutoSize = true;
            this.ckExcelMultipleWorksheets.Location = new System.Drawing.Point(25, 54);
            this.ckExcelMultipleWorksheets.Margin = new System.Windows.Forms.Padding(4);
            this.ckExcelMultipleWorksheets.Name = "ckExcelMultipleWorksheets";
            this.ckExcelMultipleWorksheets.Size = new System.Drawing.Size(203, 21);
            this.ckExcelMultipleWorksheets.TabIndex = 1;
            this.ckExcelMultipleWorksheets.Text = "Create multiple Worksheets";
            this.ckExcelMultipleWorksheets.UseVisualStyleBackColor = true;
            // 
            // ckExcelShowGridLines
            // 
            this.ckExcelShowGridLines.AccessibleDescription = "GridLinesShow";
            this.ckExcelShowGridLines.AutoSize = true;
            this.ckExcelShowGridLines.Location = new System.Drawing.Point(25, 25);
            this.ckExcelShowGridLines.Margin = new System.Windows.Forms.Padding(4);
            this.ckExcelShowGridLines.Name = "ckExcelShowGridLines";
            this.ckExcelShowGridLines.Size = new System.Drawing.Size(133, 21);
            this.ckExcelShowGridLines.TabIndex = 0;
            this.ckExcelShowGridLines.Text = "Show Grid Lines";
            this.ckExcelShowGridLines.UseVisualStyleBackColor = true;
            // 
            // btCancel
            // 
            this.btCancel.AccessibleDescription = "ButtonCancel";
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.Location = new System.Drawing.Point(465, 434);
            this.btCancel.Margin = new System.Windows.Forms.Padding(4);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(109, 34);
            this.btCancel.TabIndex = 79;
            this.btCancel.Text = "&Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // gpWord
            // 
            this.gpWord.AccessibleDescription = "OfficeWord";
            this.gpWord.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpWord.Controls.Add(this.opWordDOCHTML);
            this.gpWord.Controls.Add(this.label4);
            this.gpWord.Controls.Add(this.cbCompatibility);
            this.gpWord.Controls.Add(this.txCompanyName);
            this.gpWord.Controls.Add(this.label3);
            this.gpWord.Controls.Add(this.opWordDOCX);
            this.gpWord.Controls.Add(this.opWordDOCRTL);
            this.gpWord.Location = new System.Drawing.Point(310, 170);
            this.gpWord.Margin = new System.Windows.Forms.Padding(4);
            this.gpWord.Name = "gpWord";
            this.gpWord.Padding = new System.Windows.Forms.Padding(4);
            this.gpWord.Size = new System.Drawing.Size(264, 256);
            this.gpWord.TabIndex = 80;
            this.gpWord.TabStop = false;
            this.gpWord.Text = "Office Word";
            // 
            // opWordDOCHTML
            // 
            this.opWordDOCHTML.AutoSize = true;
            this.opWordDOCHTML.Location = new System.Drawing.Point(15, 181);
            this.opWordDOCHTML.Margin = new System.Windows.Forms.Padding(4);
            this.opWordDOCHTML.Name = "opWordDOCHTML";
            this.opWordDOCHTML.Size = new System.Drawing.Size(110, 21);
            this.opWordDOCHTML.TabIndex = 82;
            this.opWordDOCHTML.TabStop = true;
            this.opWordDOCHTML.Text = "DOC - HTML";
            this.opWordDOCHTML.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.AccessibleDescription = "Compatibility";
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(15, 88);
            this.label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(87, 17);
            this.label4.TabIndex = 81;
            this.label4.Text = "Compatibility";
            // 
            // cbCompatibility
            // 
            this.cbCompatibility.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCompatibility.FormattingEnabled = true;
            this.cbCompatibility.Location = new System.Drawing.Point(15, 108);
            this.cbCompatibility.Margin = new System.Windows.Forms.Padding(4);
            this.cbCompatibility.Name = "cbCompatibility";
            this.cbCompatibility.Size = new System.Drawing.Size(189, 24);
            this.cbCompatibility.TabIndex = 80;
            // 
            // txCompanyName
            // 
            this.txCompanyName.Location = new System.Drawing.Point(15, 51);
            this.txCompanyName.Margin = new System.Windows.Forms.Padding(4);
            this.txCompanyName.Name = "txCompanyName";
            this.txCompanyName.Size = new System.Drawing.Size(189, 22);
            this.txCompanyName.TabIndex = 79;
            // 
            // label3
            // 
            this.label3.AccessibleDescription = "CompanyName";
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(15, 31);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(108, 17);
            this.label3.TabIndex = 78;
            this.label3.Text = "Company Name";
            // 
            // opWordDOCX
            // 
            this.opWordDOCX.AutoSize = true;
            this.opWordDOCX.Location = new System.Drawing.Point(15, 214);
            this.opWordDOCX.Margin = new System.Windows.Forms.Padding(4);
            this.opWordDOCX.Name = "opWordDOCX";
            this.opWordDOCX.Size = new System.Drawing.Size(68, 21);
            this.opWordDOCX.TabIndex = 5;
            this.opWordDOCX.TabStop = true;
            this.opWordDOCX.Text = "DOCX";
            this.opWordDOCX.UseVisualStyleBackColor = true;
            // 
            // opWordDOCRTL
            // 
            this.opWordDOCRTL.AutoSize = true;
            this.opWordDOCRTL.Location = new System.Drawing.Point(15, 152);
            this.opWordDOCRTL.Margin = new System.Windows.Forms.Padding(4);
            this.opWordDOCRTL.Name = "opWordDOCRTL";
            this.opWordDOCRTL.Size = new System.Drawing.Size(99, 21);
            this.opWordDOCRTL.TabIndex = 4;
            this.opWordDOCRTL.TabStop = true;
            this.opWordDOCRTL.Text = "DOC - RTF";
            this.opWordDOCRTL.UseVisualStyleBackColor = true;
            // 
            // ckFiltersShow
            // 
            this.ckFiltersShow.AccessibleDescription = "FiltersShow";
            this.ckFiltersShow.AutoSize = true;
            this.ckFiltersShow.Location = new System.Drawing.Point(18, 36);
            this.ckFiltersShow.Margin = new System.Windows.Forms.Padding(4);
            this.ckFiltersShow.Name = "ckFiltersShow";
            this.ckFiltersShow.Size = new System.Drawing.Size(106, 21);
            this.ckFiltersShow.TabIndex = 1;
            this.ckFiltersShow.Text = "Show Filters";
            this.toolTip1.SetToolTip(this.ckFiltersShow, "Opens a dialog window with the filters to be printed for this document.");
            this.ckFiltersShow.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.ckInfoShow);
            this.groupBox1.Controls.Add(this.ckFiltersShow);
            this.groupBox1.Location = new System.Drawing.Point(310, 15);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(264, 148);
            this.groupBox1.TabIndex = 81;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Options";
            // 
            // ckInfoShow
            // 
            this.ckInfoShow.AccessibleDescription = "Information";
            this.ckInfoShow.AutoSize = true;
            this.ckInfoShow.Location = new System.Drawing.Point(19, 65);
            this.ckInfoShow.Margin = new System.Windows.Forms.Padding(4);
            this.ckInfoShow.Name = "ckInfoShow";
            this.ckInfoShow.Size = new System.Drawing.Size(100, 21);
            this.ckInfoShow.TabIndex = 2;
            this.ckInfoShow.Text = "Information";
            this.toolTip1.SetToolTip(this.ckInfoShow, "Opens a dialog window with useful document information - document name, number of" +
        " records, generating date, time and user.");
            this.ckInfoShow.UseVisualStyleBackColor = true;
            // 
            // PublishPageDesignAdvanced
            // 
            this.AccessibleDescription = "SettingsAdvanced";
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(589, 474);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.gpWord);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.grExcel);
            this.Controls.Add(this.grPermissions);
            this.Controls.Add(this.btOK);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "PublishPageDesignAdvanced";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Advanced";
            this.Load += new System.EventHandler(this.QueryPublishPageDesignAdvanced_Load);
            this.grPermissions.ResumeLayout(false);
            this.grPermissions.PerformLayout();
            this.grExcel.ResumeLayout(false);
            this.grExcel.PerformLayout();
            this.gpWord.ResumeLayout(false);
            this.gpWord.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
        private System.ComponentModel.IContainer components;
        private Button btOK;
        private Label label1;
        private TextBox txPassword;
        private GroupBox grPermissions;
        private CheckBox btPermissionsPrint;
        private CheckBox ckPermissionsEdit;
        private GroupBox grExcel;
        private CheckBox ckExcelAutoHeight;
        private RadioButton opExcelXLSX;
        private RadioButton opExcelXLS;
        private CheckBox ckExcelMultipleWorksheets;
        private CheckBox ckExcelShowGridLines;
        private Button btCancel;
        private TextBox txSheetName;
        private Label label2;
        private GroupBox gpWord;
        private TextBox txCompanyName;
        private Label label3;
        private RadioButton opWordDOCX;
        private RadioButton opWordDOCRTL;
        private Label label4;
        private ComboBox cbCompatibility;
        private RadioButton opWordDOCHTML;
        private CheckBox ckExcelStandardLayout;
        private ToolTip toolTip1;
        private GroupBox groupBox1;
        private CheckBox ckFiltersShow;
        private CheckBox ckInfoShow;
    }
}
