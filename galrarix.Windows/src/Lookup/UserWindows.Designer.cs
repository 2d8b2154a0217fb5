namespace galrarix.Windows.Lookup
{
    partial class UserWindows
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
            this.btCancell = new System.Windows.Forms.Button();
            this.btOK = new System.Windows.Forms.Button();
            this.lbDomains = new System.Windows.Forms.Label();
            this.cbDomains = new System.Windows.Forms.ComboBox();
            this.btRefresh = new System.Windows.Forms.Button();
            this.tvDetails = new System.Windows.Forms.TreeView();
            this.imageListMain = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // btCancell
            // 
            this.btCancell.AccessibleDescription = "ButtonCancel";
            this.btCancell.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancell.Location = new System.Drawing.Point(555, 670);
            this.btCancell.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btCancell.Name = "btCancell";
            this.btCancell.Size = new System.Drawing.Size(150, 43);
            this.btCancell.TabIndex = 7;
            this.btCancell.Text = "&Cancel";
            this.btCancell.UseVisualStyleBackColor = true;
            this.btCancell.Click += new System.EventHandler(this.btCancell_Click);
            // 
            // btOK
            // 
            this.btOK.AccessibleDescription = "ButtonOK";
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.Location = new System.Drawing.Point(382, 670);
            this.btOK.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(150, 43);
            this.btOK.TabIndex = 6;
            this.btOK.Text = "&OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // lbDomains
            // 
            this.lbDomains.AccessibleDescription = "WindowsDomain";
            this.lbDomains.AutoSize = true;
            this.lbDomains.Location = new System.Drawing.Point(18, 20);
            this.lbDomains.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbDomains.Name = "lbDomains";
            this.lbDomains.Size = new System.Drawing.Size(64, 20);
            this.lbDomains.TabIndex = 9;
            this.lbDomains.Text = "Domain";
            // 
            // cbDomains
            // 
            this.cbDomains.FormattingEnabled = true;
            this.cbDomains.Location = new System.Drawing.Point(18, 45);
            this.cbDomains.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.cbDomains.Name = "cbDomains";
            this.cbDomains.Size = new System.Drawing.Size(370, 28);
            this.cbDomains.TabIndex = 10;
            this.cbDomains.SelectedIndexChanged += new System.EventHandler(this.cbDomains_SelectedIndexChanged);
            // 
            // btRefresh
            // 
            this.btRefresh.AccessibleDescription = "RefreshDisplay";
            this.btRefresh.Location = new System.Drawing.Point(408, 40);
            this.btRefresh.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btRefresh.Name = "btRefresh";
            this.btRefresh.Size = new System.Drawing.Size(124, 35);
            this.btRefresh.TabIndex = 11;
            this.btRefresh.Text = "Refresh";
            this.btRefresh.UseVisualStyleBackColor = true;
            this.btRefresh.Click += new System.EventHandler(this.btRefresh_Click);
            // 
            // tvDetails
            // 
            this.tvDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tvDetails.Location = new System.Drawing.Point(18, 85);
            this.tvDetails.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.tvDetails.Name = "tvDetails";
            this.tvDetails.Size = new System.Drawing.Size(685, 572);
            this.tvDetails.TabIndex = 12;
            this.tvDetails.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvDetails_NodeMouseDoubleClick);
            // 
            // imageListMain
            // 
            this.imageListMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListMain.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListMain.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // UserWindows
            // 
            this.AccessibleDescription = "WindowsUserAccounts";
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(723, 716);
            this.Controls.Add(this.tvDetails);
            this.Controls.Add(this.btRefresh);
            this.Controls.Add(this.cbDomains);
            this.Controls.Add(this.lbDomains);
            this.Controls.Add(this.btCancell);
            this.Controls.Add(this.btOK);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "UserWindows";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Window User Accounts";
            this.Load += new System.EventHandler(this.UserWindows_Load);
            this.Shown += new System.EventHandler(this.UserWindows_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btCancell;
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.Label lbDomains;
        private System.Windows.Forms.ComboBox cbDomains;
        private System.Windows.Forms.Button btRefresh;
        private System.Windows.Forms.TreeView tvDetails;
        private System.Windows.Forms.ImageList imageListMain;
    }
}
