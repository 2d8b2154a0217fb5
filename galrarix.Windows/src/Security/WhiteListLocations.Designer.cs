namespace galrarix.Windows.Security
{
    partial class WhiteListLocations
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WhiteListLocations));
            this.btCancell = new System.Windows.Forms.Button();
            this.btOK = new System.Windows.Forms.Button();
            this.btHelp = new System.Windows.Forms.Button();
            this.imageListMain = new System.Windows.Forms.ImageList(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.lbIPAddressOrComputerName = new System.Windows.Forms.Label();
            this.txList = new System.Windows.Forms.TextBox();
            this.lbWhitelist = new System.Windows.Forms.Label();
            this.lbSecurityAccessHistory = new System.Windows.Forms.Label();
            this.lvHistory = new System.Windows.Forms.ListView();
            this.btFindClose = new System.Windows.Forms.Button();
            this.LbFind = new System.Windows.Forms.Label();
            this.txFind = new System.Windows.Forms.TextBox();
            this.lvHistoryFind = new System.Windows.Forms.ListView();
            this.btCopyIp = new System.Windows.Forms.Button();
            this.btApply = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btCancell
            // 
            this.btCancell.AccessibleDescription = "ButtonCancel";
            this.btCancell.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancell.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancell.Location = new System.Drawing.Point(575, 410);
            this.btCancell.Name = "btCancell";
            this.btCancell.Size = new System.Drawing.Size(105, 27);
            this.btCancell.TabIndex = 10;
            this.btCancell.Text = "&Cancel";
            this.btCancell.UseVisualStyleBackColor = true;
            this.btCancell.Click += new System.EventHandler(this.btCancell_Click);
            // 
            // btOK
            // 
            this.btOK.AccessibleDescription = "ButtonOK";
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.Location = new System.Drawing.Point(465, 410);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(104, 27);
            this.btOK.TabIndex = 9;
            this.btOK.Text = "&OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // btHelp
            // 
            this.btHelp.AccessibleDescription = "ButtonHelp";
            this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btHelp.Location = new System.Drawing.Point(9, 410);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(88, 27);
            this.btHelp.TabIndex = 27;
            this.btHelp.Text = "&Help";
            this.btHelp.UseVisualStyleBackColor = true;
            this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
            // 
            // imageListMain
            // 
            this.imageListMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageListMain.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListMain.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 9000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // 
            // lbIPAddressOrComputerName
            // 
            this.lbIPAddressOrComputerName.AccessibleDescription = "IPAddressOrComputerName";
            this.lbIPAddressOrComputerName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.lbIPAddressOrComputerName.AutoSize = true;
            this.lbIPAddressOrComputerName.Location = new System.Drawing.Point(12, 27);
            this.lbIPAddressOrComputerName.Name = "lbIPAddressOrComputerName";
            this.lbIPAddressOrComputerName.Size = new System.Drawing.Size(149, 13);
            this.lbIPAddressOrComputerName.TabIndex = 30;
            this.lbIPAddressOrComputerName.Text = "IP Address or Computer Name";
            this.toolTip1.SetToolTip(this.lbIPAddressOrComputerName, resources.GetString("lbIPAddressOrComputerName.ToolTip"));
            // 
            // txList
            // 
            this.txList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.txList.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txList.Location = new System.Drawing.Point(9, 46);
            this.txList.Multiline = true;
            this.txList.Name = "txList";
            this.txList.Size = new System.Drawing.Size(311, 331);
            this.txList.TabIndex = 28;
            // 
            // lbWhitelist
            // 
            this.lbWhitelist.AccessibleDescription = "WhitelistIpDefineHint";
            this.lbWhitelist.AutoSize = true;
            this.lbWhitelist.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.lbWhitelist.Location = new System.Drawing.Point(12, 9);
            this.lbWhitelist.Name = "lbWhitelist";
            this.lbWhitelist.Size = new System.Drawing.Size(334, 13);
            this.lbWhitelist.TabIndex = 29;
            this.lbWhitelist.Text = "Define a whitelist to restrict logins to just the authorised IP addresses. \r\n";
            // 
            // lbSecurityAccessHistory
            // 
            this.lbSecurityAccessHistory.AccessibleDescription = "SecurityAccessHistory";
            this.lbSecurityAccessHistory.AutoSize = true;
            this.lbSecurityAccessHistory.Location = new System.Drawing.Point(353, 27);
            this.lbSecurityAccessHistory.Name = "lbSecurityAccessHistory";
            this.lbSecurityAccessHistory.Size = new System.Drawing.Size(77, 13);
            this.lbSecurityAccessHistory.TabIndex = 32;
            this.lbSecurityAccessHistory.Text = "Access History";
            // 
            // lvHistory
            // 
            this.lvHistory.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvHistory.Location = new System.Drawing.Point(356, 46);
            this.lvHistory.Name = "lvHistory";
            this.lvHistory.Size = new System.Drawing.Size(324, 329);
            this.lvHistory.TabIndex = 33;
            this.lvHistory.UseCompatibleStateImageBehavior = false;
            this.lvHistory.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvHistory_ColumnClick);
            this.lvHistory.SelectedIndexChanged += new System.EventHandler(this.lvHistory_SelectedIndexChanged);
            this.lvHistory.DoubleClick += new System.EventHandler(this.lvHistory_DoubleClick);
            // 
            // btFindClose
            // 
            this.btFindClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btFindClose.Location = new System.Drawing.Point(650, 383);
            this.btFindClose.Name = "btFindClose";
            this.btFindClose.Size = new System.Drawing.Size(30, 22);
            this.btFindClose.TabIndex = 35;
            this.btFindClose.Text = "&X";
            this.btFindClose.UseVisualStyleBackColor = true;
            this.btFindClose.Click += new System.EventHandler(this.btFindClose_Click);
            // 
            // LbFind
            // 
            this.LbFind.AccessibleDescription = "Find";
            this.LbFind.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.LbFind.Location = new System.Drawing.Point(479, 388);
            this.LbFind.Name = "LbFind";
            this.LbFind.Size = new System.Drawing.Size(62, 13);
            this.LbFind.TabIndex = 36;
            this.LbFind.Text = "Find";
            this.LbFind.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txFind
            // 
            this.txFind.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.txFind.Location = new System.Drawing.Point(547, 384);
            this.txFind.Name = "txFind";
            this.txFind.Size = new System.Drawing.Size(103, 20);
            this.txFind.TabIndex = 34;
            this.txFind.TextChanged += new System.EventHandler(this.txFind_TextChanged);
            // 
            // lvHistoryFind
            // 
            this.lvHistoryFind.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvHistoryFind.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
            this.lvHistoryFind.Location = new System.Drawing.Point(436, 27);
            this.lvHistoryFind.Name = "lvHistoryFind";
            this.lvHistoryFind.Size = new System.Drawing.Size(255, 185);
            this.lvHistoryFind.TabIndex = 37;
            this.lvHistoryFind.UseCompatibleStateImageBehavior = false;
            this.lvHistoryFind.Visible = false;
            this.lvHistoryFind.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lvHistoryFind_ColumnClick);
            this.lvHistoryFind.DoubleClick += new System.EventHandler(this.lvHistoryFind_DoubleClick);
            // 
            // btCopyIp
            // 
            this.btCopyIp.AccessibleDescription = "DataCopy";
            this.btCopyIp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCopyIp.Location = new System.Drawing.Point(356, 381);
            this.btCopyIp.Name = "btCopyIp";
            this.btCopyIp.Size = new System.Drawing.Size(84, 24);
            this.btCopyIp.TabIndex = 38;
            this.btCopyIp.Text = "Copy";
            this.btCopyIp.UseVisualStyleBackColor = true;
            this.btCopyIp.Click += new System.EventHandler(this.btCopyIp_Click);
            // 
            // btApply
            // 
            this.btApply.AccessibleDescription = "ButtonApply";
            this.btApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btApply.Location = new System.Drawing.Point(216, 410);
            this.btApply.Name = "btApply";
            this.btApply.Size = new System.Drawing.Size(104, 27);
            this.btApply.TabIndex = 39;
            this.btApply.Text = "&Apply";
            this.btApply.UseVisualStyleBackColor = true;
            this.btApply.Click += new System.EventHandler(this.btApply_Click);
            // 
            // WhiteListLocations
            // 
            this.AccessibleDescription = "WhitelistIPAddresses";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(692, 438);
            this.Controls.Add(this.btApply);
            this.Controls.Add(this.btCopyIp);
            this.Controls.Add(this.lvHistoryFind);
            this.Controls.Add(this.btFindClose);
            this.Controls.Add(this.LbFind);
            this.Controls.Add(this.txFind);
            this.Controls.Add(this.lvHistory);
            this.Controls.Add(this.lbSecurityAccessHistory);
            this.Controls.Add(this.lbIPAddressOrComputerName);
            this.Controls.Add(this.lbWhitelist);
            this.Controls.Add(this.txList);
            this.Controls.Add(this.btHelp);
            this.Controls.Add(this.btCancell);
            this.Controls.Add(this.btOK);
            this.Name = "WhiteListLocations";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Whitelist IP Addresses";
            this.Load += new System.EventHandler(this.WhiteListLocations_Load);
            this.Shown += new System.EventHandler(this.WhiteListLocations_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btCancell;
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.Button btHelp;
        private System.Windows.Forms.ImageList imageListMain;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.TextBox txList;
        private System.Windows.Forms.Label lbWhitelist;
        private System.Windows.Forms.Label lbIPAddressOrComputerName;
        private System.Windows.Forms.Label lbSecurityAccessHistory;
        private System.Windows.Forms.ListView lvHistory;
        private System.Windows.Forms.Button btFindClose;
        private System.Windows.Forms.Label LbFind;
        private System.Windows.Forms.TextBox txFind;
        private System.Windows.Forms.ListView lvHistoryFind;
        private System.Windows.Forms.Button btCopyIp;
        private System.Windows.Forms.Button btApply;
    }
}
