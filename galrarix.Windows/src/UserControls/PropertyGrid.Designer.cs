namespace galrarix.Windows.UserControls
{
    partial class PropertyGrid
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
            this.propertySettings = new System.Windows.Forms.PropertyGrid();
            this.propertyTitle = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // propertySettings
            // 
            this.propertySettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertySettings.LineColor = System.Drawing.SystemColors.ControlDark;
            this.propertySettings.Location = new System.Drawing.Point(0, 0);
            this.propertySettings.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.propertySettings.Name = "propertySettings";
            this.propertySettings.PropertySort = System.Windows.Forms.PropertySort.NoSort;
            this.propertySettings.Size = new System.Drawing.Size(409, 476);
            this.propertySettings.TabIndex = 0;
            this.propertySettings.Click += new System.EventHandler(this.propertySettings_Click);
            this.propertySettings.Leave += new System.EventHandler(this.propertySettings_Leave);
            this.propertySettings.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.propertySettings_PreviewKeyDown);
            // 
            // propertyTitle
            // 
            this.propertyTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.propertyTitle.AutoSize = true;
            this.propertyTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.propertyTitle.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.propertyTitle.Location = new System.Drawing.Point(110, 2);
            this.propertyTitle.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.propertyTitle.Name = "propertyTitle";
            this.propertyTitle.Size = new System.Drawing.Size(102, 17);
            this.propertyTitle.TabIndex = 2;
            this.propertyTitle.Text = "PropertyTitle";
            // 
            // PropertyGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.propertyTitle);
            this.Controls.Add(this.propertySettings);
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "PropertyGrid";
            this.Size = new System.Drawing.Size(409, 476);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PropertyGrid_KeyDown);
            this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.PropertyGrid_PreviewKeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public System.Windows.Forms.Label propertyTitle;
        public System.Windows.Forms.PropertyGrid propertySettings;
    }
}
