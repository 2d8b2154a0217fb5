namespace galrarix.Windows.Studio
{
    partial class ProductNew
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProductNew));
            this.LbMessage = new System.Windows.Forms.Label();
            this.TxProductDescription = new System.Windows.Forms.TextBox();
            this.btCancell = new System.Windows.Forms.Button();
            this.btOK = new System.Windows.Forms.Button();
            this.lbCode = new System.Windows.Forms.Label();
            this.txCode = new System.Windows.Forms.TextBox();
            this.gpTagetPlatforms = new System.Windows.Forms.GroupBox();
            this.lbTargetPlatform = new System.Windows.Forms.Label();
            this.lvPlatforms = new System.Windows.Forms.ListView();
            this.btHelp = new System.Windows.Forms.Button();
            this.ckExtension = new System.Windows.Forms.CheckBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.gpType = new System.Windows.Forms.GroupBox();
            this.opTypeWrapper = new System.Windows.Forms.RadioButton();
            this.opTypeExtension = new System.Windows.Forms.RadioButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.gpTagetPlatforms.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.gpType.SuspendLayout();
            this.SuspendLayout();
            // 
            // LbMessage
            // 
            this.LbMessage.AutoSize = true;
            this.LbMessage.Location = new System.Drawing.Point(18, 8);
            this.LbMessage.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.LbMessage.Name = "LbMessage";
            this.LbMessage.Size = new System.Drawing.Size(79, 17);
            this.LbMessage.TabIndex = 10;
            this.LbMessage.Text = "Description";
            // 
            // TxProductDescription
            // 
            this.TxProductDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TxProductDescription.Location = new System.Drawing.Point(18, 28);
            this.TxProductDescription.Margin = new System.Windows.Forms.Padding(2);
            this.TxProductDescription.Name = "TxProductDescription";
            this.TxProductDescription.Size = new System.Drawing.Size(560, 22);
            this.TxProductDescription.TabIndex = 9;
            this.TxProductDescription.TextChanged += new System.EventHandler(this.TxProductDescription_TextChanged);
            // 
            // btCancell
            // 
            this.btCancell.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancell.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancell.Location = new System.Drawing.Point(578, 568);
            this.btCancell.Margin = new System.Windows.Forms.Padding(2);
            this.btCancell.Name = "btCancell";
            this.btCancell.Size = new System.Drawing.Size(110, 35);
            this.btCancell.TabIndex = 8;
            this.btCancell.Text = "&Cancel";
            this.btCancell.UseVisualStyleBackColor = true;
            this.btCancell.Click += new System.EventHandler(this.btCancell_Click);
            // 
            // btOK
            // 
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.Location = new System.Drawing.Point(465, 568);
            this.btOK.Margin = new System.Windows.Forms.Padding(2);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(108, 35);
            this.btOK.TabIndex = 7;
            this.btOK.Text = "&OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // lbCode
            // 
            this.lbCode.AutoSize = true;
            this.lbCode.Location = new System.Drawing.Point(18, 66);
            this.lbCode.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbCode.Name = "lbCode";
            this.lbCode.Size = new System.Drawing.Size(90, 17);
            this.lbCode.TabIndex = 11;
            this.lbCode.Text = "Unique Code";
            this.toolTip1.SetToolTip(this.lbCode, resources.GetString("lbCode.ToolTip"));
            // 
            // txCode
            // 
            this.txCode.Location = new System.Drawing.Point(18, 86);
            this.txCode.Margin = new System.Windows.Forms.Padding(2);
            this.txCode.Name = "txCode";
            this.txCode.Size = new System.Drawing.Size(142, 22);
            this.txCode.TabIndex = 12;
            this.txCode.Click += new System.EventHandler(this.txCode_Click);
            this.txCode.TextChanged += new System.EventHandler(this.txCode_TextChanged);
            // 
            // gpTagetPlatforms
            // 
            this.gpTagetPlatforms.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpTagetPlatforms.Controls.Add(this.lbTargetPlatform);
            this.gpTagetPlatforms.Controls.Add(this.lvPlatforms);
            this.gpTagetPlatforms.Location = new System.Drawing.Point(18, 152);
            this.gpTagetPlatforms.Margin = new System.Windows.Forms.Padding(2);
            this.gpTagetPlatforms.Name = "gpTagetPlatforms";
            this.gpTagetPlatforms.Padding = new System.Windows.Forms.Padding(2);
            this.gpTagetPlatforms.Size = new System.Drawing.Size(672, 408);
            this.gpTagetPlatforms.TabIndex = 13;
            this.gpTagetPlatforms.TabStop = false;
            this.gpTagetPlatforms.Text = "Target Platforms";
            // 
            // lbTargetPlatform
            // 
            this.lbTargetPlatform.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lbTargetPlatform.Location = new System.Drawing.Point(18, 25);
            this.lbTargetPlatform.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbTargetPlatform.Name = "lbTargetPlatform";
            this.lbTargetPlatform.Size = new System.Drawing.Size(625, 48);
            this.lbTargetPlatform.TabIndex = 1;
            this.lbTargetPlatform.Text = "If the required Target Platform is not in the list below, then select OK and crea" +
    "te your own Connection Template with the desired properties.";
            // 
            // lvPlatforms
            // 
            this.lvPlatforms.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvPlatforms.Location = new System.Drawing.Point(18, 75);
            this.lvPlatforms.Margin = new System.Windows.Forms.Padding(2);
            this.lvPlatforms.Name = "lvPlatforms";
            this.lvPlatforms.Size = new System.Drawing.Size(632, 322);
            this.lvPlatforms.TabIndex = 0;
            this.lvPlatforms.UseCompatibleStateImageBehavior = false;
            // 
            // btHelp
            // 
            this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btHelp.Location = new System.Drawing.Point(15, 568);
            this.btHelp.Margin = new System.Windows.Forms.Padding(2);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(102, 35);
            this.btHelp.TabIndex = 14;
            this.btHelp.Text = "&Help";
            this.btHelp.UseVisualStyleBackColor = true;
            this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
            // 
            // ckExtension
            // 
            this.ckExtension.AutoSize = true;
            this.ckExtension.Location = new System.Drawing.Point(178, 56);
            this.ckExtension.Margin = new System.Windows.Forms.Padding(2);
            this.ckExtension.Name = "ckExtension";
            this.ckExtension.Size = new System.Drawing.Size(163, 21);
            this.ckExtension.TabIndex = 15;
            this.ckExtension.Text = "Datamodel Extension";
            this.toolTip1.SetToolTip(this.ckExtension, resources.GetString("ckExtension.ToolTip"));
            this.ckExtension.UseVisualStyleBackColor = true;
            this.ckExtension.CheckedChanged += new System.EventHandler(this.ckExtension_CheckedChanged);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.Location = new System.Drawing.Point(608, 15);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(2);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(82, 78);
            this.pictureBox1.TabIndex = 16;
            this.pictureBox1.TabStop = false;
            // 
            // gpType
            // 
            this.gpType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpType.Controls.Add(this.opTypeWrapper);
            this.gpType.Controls.Add(this.opTypeExtension);
            this.gpType.Location = new System.Drawing.Point(195, 70);
            this.gpType.Margin = new System.Windows.Forms.Padding(2);
            this.gpType.Name = "gpType";
            this.gpType.Padding = new System.Windows.Forms.Padding(2);
            this.gpType.Size = new System.Drawing.Size(382, 82);
            this.gpType.TabIndex = 17;
            this.gpType.TabStop = false;
            this.gpType.Visible = false;
            // 
            // opTypeWrapper
            // 
            this.opTypeWrapper.AutoSize = true;
            this.opTypeWrapper.Location = new System.Drawing.Point(38, 48);
            this.opTypeWrapper.Margin = new System.Windows.Forms.Padding(2);
            this.opTypeWrapper.Name = "opTypeWrapper";
            this.opTypeWrapper.Size = new System.Drawing.Size(243, 21);
            this.opTypeWrapper.TabIndex = 18;
            this.opTypeWrapper.Text = "Wrapper to an existing Datamodel";
            this.toolTip1.SetToolTip(this.opTypeWrapper, resources.GetString("opTypeWrapper.ToolTip"));
            this.opTypeWrapper.UseVisualStyleBackColor = true;
            // 
            // opTypeExtension
            // 
            this.opTypeExtension.AutoSize = true;
            this.opTypeExtension.Checked = true;
            this.opTypeExtension.Location = new System.Drawing.Point(38, 20);
            this.opTypeExtension.Margin = new System.Windows.Forms.Padding(2);
            this.opTypeExtension.Name = "opTypeExtension";
            this.opTypeExtension.Size = new System.Drawing.Size(249, 21);
            this.opTypeExtension.TabIndex = 17;
            this.opTypeExtension.TabStop = true;
            this.opTypeExtension.Text = "Extension to an existing Datamodel";
            this.toolTip1.SetToolTip(this.opTypeExtension, resources.GetString("opTypeExtension.ToolTip"));
            this.opTypeExtension.UseVisualStyleBackColor = true;
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 25000;
            this.toolTip1.InitialDelay = 300;
            this.toolTip1.IsBalloon = true;
            this.toolTip1.ReshowDelay = 100;
            // 
            // ProductNew
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btCancell;
            this.ClientSize = new System.Drawing.Size(702, 605);
            this.Controls.Add(this.gpTagetPlatforms);
            this.Controls.Add(this.txCode);
            this.Controls.Add(this.ckExtension);
            this.Controls.Add(this.gpType);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.btHelp);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.lbCode);
            this.Controls.Add(this.LbMessage);
            this.Controls.Add(this.TxProductDescription);
            this.Controls.Add(this.btCancell);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "ProductNew";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "New Product";
            this.Load += new System.EventHandler(this.StudioProductNew_Load);
            this.gpTagetPlatforms.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.gpType.ResumeLayout(false);
            this.gpType.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label LbMessage;
        private System.Windows.Forms.TextBox TxProductDescription;
        private System.Windows.Forms.Button btCancell;
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.Label lbCode;
        private System.Windows.Forms.TextBox txCode;
        private System.Windows.Forms.GroupBox gpTagetPlatforms;
        private System.Windows.Forms.ListView lvPlatforms;
        private System.Windows.Forms.Button btHelp;
        private System.Windows.Forms.Label lbTargetPlatform;
        private System.Windows.Forms.CheckBox ckExtension;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.GroupBox gpType;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.RadioButton opTypeWrapper;
        private System.Windows.Forms.RadioButton opTypeExtension;
    }
}
