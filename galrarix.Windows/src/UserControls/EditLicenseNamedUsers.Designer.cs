namespace galrarix.Windows.UserControls
{
    partial class EditLicenseNamedUsers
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.gpNamedUsers = new System.Windows.Forms.GroupBox();
            this.lbAdGroupsAndUsersWarning = new System.Windows.Forms.Label();
            this.btApply = new System.Windows.Forms.Button();
            this.gpWebLicense = new System.Windows.Forms.GroupBox();
            this.btWebUserAdd = new System.Windows.Forms.Button();
            this.txWebUsers = new System.Windows.Forms.TextBox();
            this.gpFullLicense = new System.Windows.Forms.GroupBox();
            this.txFullUsers = new System.Windows.Forms.TextBox();
            this.btFullUserAdd = new System.Windows.Forms.Button();
            this.lbWebCount = new System.Windows.Forms.Label();
            this.lbFullCount = new System.Windows.Forms.Label();
            this.gpNamedUsers.SuspendLayout();
            this.gpWebLicense.SuspendLayout();
            this.gpFullLicense.SuspendLayout();
            this.SuspendLayout();
            // 
            // gpNamedUsers
            // 
            this.gpNamedUsers.AccessibleDescription = "LicenseNamedUserAllocation";
            this.gpNamedUsers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpNamedUsers.Controls.Add(this.lbAdGroupsAndUsersWarning);
            this.gpNamedUsers.Controls.Add(this.btApply);
            this.gpNamedUsers.Controls.Add(this.gpWebLicense);
            this.gpNamedUsers.Controls.Add(this.gpFullLicense);
            this.gpNamedUsers.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gpNamedUsers.Location = new System.Drawing.Point(10, 15);
            this.gpNamedUsers.Margin = new System.Windows.Forms.Padding(4);
            this.gpNamedUsers.Name = "gpNamedUsers";
            this.gpNamedUsers.Padding = new System.Windows.Forms.Padding(4);
            this.gpNamedUsers.Size = new System.Drawing.Size(649, 478);
            this.gpNamedUsers.TabIndex = 0;
            this.gpNamedUsers.TabStop = false;
            this.gpNamedUsers.Text = "Named User License Allocation";
            this.gpNamedUsers.Enter += new System.EventHandler(this.gpNamedUsers_Enter);
            this.gpNamedUsers.Resize += new System.EventHandler(this.gpNamedUsers_Resize);
            // 
            // lbAdGroupsAndUsersWarning
            // 
            this.lbAdGroupsAndUsersWarning.AccessibleDescription = "ActiveDirectoryGroupsWarningUserOnly";
            this.lbAdGroupsAndUsersWarning.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbAdGroupsAndUsersWarning.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbAdGroupsAndUsersWarning.ForeColor = System.Drawing.Color.Blue;
            this.lbAdGroupsAndUsersWarning.Location = new System.Drawing.Point(10, 401);
            this.lbAdGroupsAndUsersWarning.Name = "lbAdGroupsAndUsersWarning";
            this.lbAdGroupsAndUsersWarning.Size = new System.Drawing.Size(509, 62);
            this.lbAdGroupsAndUsersWarning.TabIndex = 5;
            this.lbAdGroupsAndUsersWarning.Text = "Only use the Active Directory User Account when users are entering via a Active Directory Group";
            this.lbAdGroupsAndUsersWarning.Click += new System.EventHandler(this.lbAdGroupsAndUsersWarning_Click);
            // 
            // btApply
            // 
            this.btApply.AccessibleDescription = "ButtonApply";
            this.btApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btApply.Enabled = false;
            this.btApply.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btApply.Location = new System.Drawing.Point(535, 404);
            this.btApply.Name = "btApply";
            this.btApply.Size = new System.Drawing.Size(101, 33);
            this.btApply.TabIndex = 4;
            this.btApply.Text = "Apply";
            this.btApply.UseVisualStyleBackColor = true;
            this.btApply.Click += new System.EventHandler(this.btApply_Click);
            // 
            // gpWebLicense
            // 
            this.gpWebLicense.AccessibleDescription = "WebChannelUsers";
            this.gpWebLicense.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.gpWebLicense.Controls.Add(this.lbWebCount);
            this.gpWebLicense.Controls.Add(this.btWebUserAdd);
            this.gpWebLicense.Controls.Add(this.txWebUsers);
            this.gpWebLicense.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gpWebLicense.Location = new System.Drawing.Point(331, 22);
            this.gpWebLicense.Name = "gpWebLicense";
            this.gpWebLicense.Size = new System.Drawing.Size(305, 376);
            this.gpWebLicense.TabIndex = 1;
            this.gpWebLicense.TabStop = false;
            this.gpWebLicense.Text = "Web Channel Users";
            // 
            // btWebUserAdd
            // 
            this.btWebUserAdd.AccessibleDescription = "ItemAdd";
            this.btWebUserAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btWebUserAdd.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btWebUserAdd.Location = new System.Drawing.Point(6, 337);
            this.btWebUserAdd.Name = "btWebUserAdd";
            this.btWebUserAdd.Size = new System.Drawing.Size(101, 33);
            this.btWebUserAdd.TabIndex = 3;
            this.btWebUserAdd.Text = "Add";
            this.btWebUserAdd.UseVisualStyleBackColor = true;
            this.btWebUserAdd.Click += new System.EventHandler(this.btWebUserAdd_Click);
            // 
            // txWebUsers
            // 
            this.txWebUsers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txWebUsers.Location = new System.Drawing.Point(6, 21);
            this.txWebUsers.Multiline = true;
            this.txWebUsers.Name = "txWebUsers";
            this.txWebUsers.Size = new System.Drawing.Size(293, 310);
            this.txWebUsers.TabIndex = 1;
            this.txWebUsers.TextChanged += new System.EventHandler(this.txWebUsers_TextChanged);
            // 
            // gpFullLicense
            // 
            this.gpFullLicense.AccessibleDescription = "LicenseTypeFullUsers";
            this.gpFullLicense.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.gpFullLicense.Controls.Add(this.lbFullCount);
            this.gpFullLicense.Controls.Add(this.txFullUsers);
            this.gpFullLicense.Controls.Add(this.btFullUserAdd);
            this.gpFullLicense.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.gpFullLicense.Location = new System.Drawing.Point(7, 22);
            this.gpFullLicense.Name = "gpFullLicense";
            this.gpFullLicense.Size = new System.Drawing.Size(305, 376);
            this.gpFullLicense.TabIndex = 0;
            this.gpFullLicense.TabStop = false;
            this.gpFullLicense.Text = "Full License Users";
            // 
            // txFullUsers
            // 
            this.txFullUsers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txFullUsers.Location = new System.Drawing.Point(6, 21);
            this.txFullUsers.Multiline = true;
            this.txFullUsers.Name = "txFullUsers";
            this.txFullUsers.Size = new System.Drawing.Size(293, 310);
            this.txFullUsers.TabIndex = 0;
            this.txFullUsers.TextChanged += new System.EventHandler(this.txFullUsers_TextChanged);
            // 
            // btFullUserAdd
            // 
            this.btFullUserAdd.AccessibleDescription = "ItemAdd";
            this.btFullUserAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btFullUserAdd.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btFullUserAdd.Location = new System.Drawing.Point(6, 337);
            this.btFullUserAdd.Name = "btFullUserAdd";
            this.btFullUserAdd.Size = new System.Drawing.Size(101, 32);
            this.btFullUserAdd.TabIndex = 2;
            this.btFullUserAdd.Text = "Add";
            this.btFullUserAdd.UseVisualStyleBackColor = true;
            this.btFullUserAdd.Click += new System.EventHandler(this.btFullUserAdd_Click);
            // 
            // lbWebCount
            // 
            this.lbWebCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lbWebCount.AutoSize = true;
            this.lbWebCount.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbWebCount.Location = new System.Drawing.Point(240, 337);
            this.lbWebCount.Name = "lbWebCount";
            this.lbWebCount.Size = new System.Drawing.Size(45, 25);
            this.lbWebCount.TabIndex = 4;
            this.lbWebCount.Text = "###";
            // 
            // lbFullCount
            // 
            this.lbFullCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lbFullCount.AutoSize = true;
            this.lbFullCount.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbFullCount.Location = new System.Drawing.Point(243, 337);
            this.lbFullCount.Name = "lbFullCount";
            this.lbFullCount.Size = new System.Drawing.Size(45, 25);
            this.lbFullCount.TabIndex = 5;
            this.lbFullCount.Text = "###";
            // 
            // EditLicenseNamedUsers
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.gpNamedUsers);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "EditLicenseNamedUsers";
            this.Size = new System.Drawing.Size(675, 497);
            this.Load += new System.EventHandler(this.EditLicenseNamedUsers_Load);
            this.ControlRemoved += new System.Windows.Forms.ControlEventHandler(this.EditLicenseNamedUsers_ControlRemoved);
            this.Leave += new System.EventHandler(this.EditLicenseNamedUsers_Leave);
            this.gpNamedUsers.ResumeLayout(false);
            this.gpWebLicense.ResumeLayout(false);
            this.gpWebLicense.PerformLayout();
            this.gpFullLicense.ResumeLayout(false);
            this.gpFullLicense.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox gpNamedUsers;
        private System.Windows.Forms.GroupBox gpWebLicense;
        private System.Windows.Forms.TextBox txWebUsers;
        private System.Windows.Forms.GroupBox gpFullLicense;
        private System.Windows.Forms.TextBox txFullUsers;
        private System.Windows.Forms.Button btWebUserAdd;
        private System.Windows.Forms.Button btFullUserAdd;
        private System.Windows.Forms.Button btApply;
        private System.Windows.Forms.Label lbAdGroupsAndUsersWarning;
        private System.Windows.Forms.Label lbWebCount;
        private System.Windows.Forms.Label lbFullCount;
    }
}
