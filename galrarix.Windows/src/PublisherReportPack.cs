/*
 * Collects the settings of a report pack through public text boxes for group, title, default
 * content and branding image URL, plus a custom HTML theme kept on the public _publishItem. The
 * caller may fill _publishItem and the boxes before showing the dialog and reads them back after
 * OK. OK only closes the form; nothing is copied between the boxes and _publishItem here. The
 * Theme button opens QueryPublishTheme on the current theme and stores its result. Highlight
 * colours that button to show whether a custom theme is set.
 */
namespace galrarix.Windows
{
    using galrarix.Debug;
    using galrarix.Library;
    using galrarix.Windows.Query;
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using System.Windows.Forms;

    public class PublisherReportPack : Form
    {
        private Button btCancell;
        private Button btCustomThemeEdit;
        private Button btOK;
        private IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox1;
        private ImageList imageListMain;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        /// <summary>
        /// Public so the caller can supply the item before showing the form; only customHtmlTheme
        /// is read or changed here.
        /// </summary>
        public galrarix.Query.Publish.Item _publishItem = new galrarix.Query.Publish.Item();
        private Localization _localization;
        private ToolTip toolTip1;
        public TextBox txBrandingURL;
        public TextBox txDefaultContent;
        public TextBox txGroup;
        public TextBox txTitle;

        public PublisherReportPack()
        {
            this.InitializeComponent();
        }

        public PublisherReportPack(string title, Localization localization)
        {
            this.InitializeComponent();
            this._localization = localization;
            base.Text = title;
        }

        private void btCancell_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            base.Close();
        }

        private void btCustomThemeEdit_Click(object sender, EventArgs e)
        {
            try
            {
                // The theme dialog receives both the item and its current theme. The new style is
                // kept only when that dialog returns OK, and Highlight then refreshes the button
                // colour.
                QueryPublishTheme theme = new QueryPublishTheme(this._publishItem, this._publishItem.customHtmlTheme, this._localization);
                if (theme.ShowDialog() == DialogResult.OK)
                {
                    this._publishItem.customHtmlTheme = theme._style;
                    this.Highlight();
                }
            }
            catch (Exception exception)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exception.Message);
            }
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            try
            {
                // Sets the result before closing so ShowDialog returns OK to the caller, which
                // then reads the public boxes.
                this.DialogResult = DialogResult.OK;
                base.Close();
            }
            catch (Exception exception)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exception.Message);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        public void Highlight()
        {
            // A non-empty custom theme turns the button pale green; an empty one restores a
            // transparent background.
            if (this._publishItem.customHtmlTheme.Length > 0)
            {
                this.btCustomThemeEdit.BackColor = System.Drawing.Color.PaleGreen;
            }
            else
            {
                this.btCustomThemeEdit.BackColor = System.Drawing.Color.Transparent;
            }
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PublisherReportPack));
            this.btCancell = new Button();
            this.btOK = new Button();
            this.imageListMain = new ImageList(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.txGroup = new TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txTitle = new TextBox();
            this.txDefaultContent = new TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btCustomThemeEdit = new Button();
            this.txBrandingURL = new TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.toolTip1 = new ToolTip(this.components);
            this.groupBox1.SuspendLayout();
            base.SuspendLayout();
            this.btCancell.AccessibleDescription = "ButtonCancel";
            this.btCancell.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
            this.btCancell.DialogResult = DialogResult.Cancel;
            this.btCancell.Location = new System.Drawing.Point(560, 0x17E);
            this.btCancell.Margin = new System.Windows.Forms.Padding(4);
            this.btCancell.Name = "btCancell";
            this.btCancell.Size = new System.Drawing.Size(0x74, 0x23);
            this.btCancell.TabIndex = 4;
            this.btCancell.Text = "&Cancel";
            this.btCancell.UseVisualStyleBackColor = true;
            this.btCancell.Click += new EventHandler(this.btCancell_Click);
            this.btOK.AccessibleDescription = "ButtonOK";
            this.btOK.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
            this.btOK.DialogResult = DialogResult.OK;
            this.btOK.Location = new System.Drawing.Point(0x1B4, 0x17E);
            this.btOK.Margin = new System.Windows.Forms.Padding(4);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(0x74, 0x23);
            this.btOK.TabIndex = 3;
            this.btOK.Text = "&OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new EventHandler(this.btOK_Click);
            this.imageListMain.ColorDepth = ColorDepth.Depth24Bit;
            this.imageListMain.ImageSize = new System.Drawing.Size(0x10, 0x10);
            this.imageListMain.TransparentColor = System.Drawing.Color.Transparent;
            this.label1.AccessibleDescription = "Group";
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(11, 12);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0x30, 0x11);
            this.label1.TabIndex = 5;
            this.label1.Text = "Group";
            this.toolTip1.SetToolTip(this.label1, "The Publisher Group code to apply when creating the menu");
            this.txGroup.Location = new System.Drawing.Point(15, 0x22);
            this.txGroup.Margin = new System.Windows.Forms.Padding(4);
            this.txGroup.MaxLength = 15;
            this.txGroup.Name = "txGroup";
            this.txGroup.Size = new System.Drawing.Size(0xcd, 0x16);
            this.txGroup.TabIndex = 6;
            this.toolTip1.SetToolTip(this.txGroup, resources.GetString("txGroup.ToolTip"));
            this.label2.AccessibleDescription = "Title";
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(11, 0x44);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(0x23, 0x11);
            this.label2.TabIndex = 7;
            this.label2.Text = "Title";
            this.txTitle.Location = new System.Drawing.Point(15, 0x58);
            this.txTitle.Margin = new System.Windows.Forms.Padding(4);
            this.txTitle.Name = "txTitle";
            this.txTitle.Size = new System.Drawing.Size(640, 0x16);
            this.txTitle.TabIndex = 8;
            this.toolTip1.SetToolTip(this.txTitle, "The title that will appear in the header section above the menu");
            this.txDefaultContent.Location = new System.Drawing.Point(15, 0x98);
            this.txDefaultContent.Margin = new System.Windows.Forms.Padding(4);
            this.txDefaultContent.Name = "txDefaultContent";
            this.txDefaultContent.Size = new System.Drawing.Size(640, 0x16);
            this.txDefaultContent.TabIndex = 12;
            this.toolTip1.SetToolTip(this.txDefaultContent, resources.GetString("txDefaultContent.ToolTip"));
            this.label4.AccessibleDescription = "ContentDefault";
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(11, 0x84);
            this.label4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(0x6a, 0x11);
            this.label4.TabIndex = 11;
            this.label4.Text = "Default Content";
            this.toolTip1.SetToolTip(this.label4, resources.GetString("label4.ToolTip"));
            this.groupBox1.AccessibleDescription = "ApplicationBranding";
            this.groupBox1.Controls.Add(this.btCustomThemeEdit);
            this.groupBox1.Controls.Add(this.txBrandingURL);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Location = new System.Drawing.Point(15, 0xc4);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox1.Size = new System.Drawing.Size(0x298, 0xb2);
            this.groupBox1.TabIndex = 13;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Branding";
            this.btCustomThemeEdit.AccessibleDescription = "ReportAppearanceTheme";
            this.btCustomThemeEdit.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
            this.btCustomThemeEdit.Location = new System.Drawing.Point(0x18, 0x67);
            this.btCustomThemeEdit.Name = "btCustomThemeEdit";
            this.btCustomThemeEdit.Size = new System.Drawing.Size(0x5d, 0x1c);
            this.btCustomThemeEdit.TabIndex = 0x1c;
            this.btCustomThemeEdit.Text = "Theme";
            this.btCustomThemeEdit.UseVisualStyleBackColor = true;
            this.btCustomThemeEdit.Click += new EventHandler(this.btCustomThemeEdit_Click);
            this.txBrandingURL.Location = new System.Drawing.Point(0x18, 0x3d);
            this.txBrandingURL.Margin = new System.Windows.Forms.Padding(4);
            this.txBrandingURL.Name = "txBrandingURL";
            this.txBrandingURL.Size = new System.Drawing.Size(0x268, 0x16);
            this.txBrandingURL.TabIndex = 12;
            this.toolTip1.SetToolTip(this.txBrandingURL, "This is the branding image URL address to appear in the Header\r\n\r\nhttp://logos" +
                    ".example/MyCompanyLogo.png\r\n");
            this.label3.AccessibleDescription = "HeaderImage";
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(20, 0x29);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(0x61, 0x11);
            this.label3.TabIndex = 11;
            this.label3.Text = "Header Image";
            this.toolTip1.SetToolTip(this.label3, resources.GetString("label3.ToolTip"));
            base.AcceptButton = this.btOK;
            base.AutoScaleDimensions = new System.Drawing.SizeF(120f, 120f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            base.ClientSize = new System.Drawing.Size(0x2b3, 0x1a5);
            base.Controls.Add(this.groupBox1);
            base.Controls.Add(this.txDefaultContent);
            base.Controls.Add(this.label4);
            base.Controls.Add(this.txTitle);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.txGroup);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.btCancell);
            base.Controls.Add(this.btOK);
            base.Margin = new System.Windows.Forms.Padding(4);
            base.Name = "PublisherReportPack";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Report Pack";
            base.Load += new EventHandler(this.InputPrompt_Load);
            base.Shown += new EventHandler(this.InputPrompt_Shown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        private void InputPrompt_Load(object sender, EventArgs e)
        {
            // Runs on Load so the button already reflects any theme the caller set on _publishItem
            // before showing the form.
            this.Highlight();
        }

        private void InputPrompt_Shown(object sender, EventArgs e)
        {
            try
            {
                if (this._localization != null)
                {
                    // Translation runs on Shown, after Load, so the texts it sets replace the
                    // designer defaults.
                    this._localization.TranslateWinForm(this, null);
                }
            }
            catch (Exception exception)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, exception.Message);
            }
        }
    }
}
