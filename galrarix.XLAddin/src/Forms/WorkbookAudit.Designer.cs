namespace galrarix.XLAddin.Forms
{
    partial class WorkbookAudit
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorkbookAudit));
            this.tvAudit = new System.Windows.Forms.TreeView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.btnRefresh = new System.Windows.Forms.Button();
            this.pnlPropButtons = new System.Windows.Forms.Panel();
            this.btnDeleteProperty = new System.Windows.Forms.Button();
            this.btnPropEdit = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.pnlPropButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // tvAudit
            // 
            this.tvAudit.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tvAudit.ImageIndex = 0;
            this.tvAudit.ImageList = this.imageList1;
            this.tvAudit.Location = new System.Drawing.Point(12, 12);
            this.tvAudit.Name = "tvAudit";
            this.tvAudit.SelectedImageIndex = 0;
            this.tvAudit.Size = new System.Drawing.Size(398, 246);
            this.tvAudit.TabIndex = 0;
            this.tvAudit.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.tvAudit_BeforeLabelEdit);
            this.tvAudit.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.tvAudit_AfterLabelEdit);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "QueryBuilder.ico");
            this.imageList1.Images.SetKeyName(1, "table.ico");
            this.imageList1.Images.SetKeyName(2, "gear.ico");
            this.imageList1.Images.SetKeyName(3, "Excel.ico");
            this.imageList1.Images.SetKeyName(4, "table_sql.ico");
            this.imageList1.Images.SetKeyName(5, "product2.ico");
            this.imageList1.Images.SetKeyName(6, "formula.ico");
            this.imageList1.Images.SetKeyName(7, "text.ico");
            this.imageList1.Images.SetKeyName(8, "StatusBlue.ico");
            // 
            // btnRefresh
            // 
            this.btnRefresh.AccessibleDescription = "RefreshDisplay";
            this.btnRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRefresh.Location = new System.Drawing.Point(335, 264);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(75, 23);
            this.btnRefresh.TabIndex = 1;
            this.btnRefresh.Text = "Refresh";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.Refresh_Click);
            // 
            // pnlPropButtons
            // 
            this.pnlPropButtons.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlPropButtons.Controls.Add(this.btnDeleteProperty);
            this.pnlPropButtons.Controls.Add(this.btnPropEdit);
            this.pnlPropButtons.Location = new System.Drawing.Point(266, 264);
            this.pnlPropButtons.Name = "pnlPropButtons";
            this.pnlPropButtons.Size = new System.Drawing.Size(63, 23);
            this.pnlPropButtons.TabIndex = 2;
            // 
            // btnDeleteProperty
            // 
            this.btnDeleteProperty.Image = global::galrarix.XLAddin.Properties.Resources.delete;
            this.btnDeleteProperty.Location = new System.Drawing.Point(3, 0);
            this.btnDeleteProperty.Name = "btnDeleteProperty";
            this.btnDeleteProperty.Size = new System.Drawing.Size(27, 23);
            this.btnDeleteProperty.TabIndex = 1;
            this.toolTip1.SetToolTip(this.btnDeleteProperty, "Delete Property");
            this.btnDeleteProperty.UseVisualStyleBackColor = true;
            this.btnDeleteProperty.Click += new System.EventHandler(this.btnDeleteProperty_Click);
            // 
            // btnPropEdit
            // 
            this.btnPropEdit.Image = ((System.Drawing.Image)(resources.GetObject("btnPropEdit.Image")));
            this.btnPropEdit.Location = new System.Drawing.Point(36, 0);
            this.btnPropEdit.Name = "btnPropEdit";
            this.btnPropEdit.Size = new System.Drawing.Size(27, 23);
            this.btnPropEdit.TabIndex = 0;
            this.toolTip1.SetToolTip(this.btnPropEdit, "Edit Property");
            this.btnPropEdit.UseVisualStyleBackColor = true;
            this.btnPropEdit.Click += new System.EventHandler(this.btnPropEdit_Click);
            // 
            // WorkbookAudit
            // 
            this.AccessibleDescription = "Auditor";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(422, 299);
            this.Controls.Add(this.pnlPropButtons);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.tvAudit);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "WorkbookAudit";
            this.Text = "Auditor";
            this.Load += new System.EventHandler(this.WorkbookAudit_Load);
            this.pnlPropButtons.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TreeView tvAudit;
        private System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Button btnDeleteProperty;
        private System.Windows.Forms.Button btnPropEdit;
        internal System.Windows.Forms.Panel pnlPropButtons;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
