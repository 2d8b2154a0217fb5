namespace galrarix.Windows.Lookup
{
    partial class UserMapping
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
            this.lvItems = new System.Windows.Forms.ListView();
            this.btCancell = new System.Windows.Forms.Button();
            this.btOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lvItems
            // 
            this.lvItems.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvItems.HideSelection = false;
            this.lvItems.Location = new System.Drawing.Point(2, 1);
            this.lvItems.Name = "lvItems";
            this.lvItems.Size = new System.Drawing.Size(528, 343);
            this.lvItems.TabIndex = 8;
            this.lvItems.UseCompatibleStateImageBehavior = false;
            this.lvItems.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lvItems_MouseDoubleClick);
            // 
            // btCancell
            // 
            this.btCancell.AccessibleDescription = "ButtonCancel";
            this.btCancell.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancell.Location = new System.Drawing.Point(438, 350);
            this.btCancell.Name = "btCancell";
            this.btCancell.Size = new System.Drawing.Size(92, 28);
            this.btCancell.TabIndex = 7;
            this.btCancell.Text = "&Cancel";
            this.btCancell.UseVisualStyleBackColor = true;
            this.btCancell.Click += new System.EventHandler(this.btCancell_Click);
            // 
            // btOK
            // 
            this.btOK.AccessibleDescription = "ButtonOK";
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.Location = new System.Drawing.Point(338, 350);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(94, 28);
            this.btOK.TabIndex = 6;
            this.btOK.Text = "&OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // UserMapping
            // 
            this.AccessibleDescription = "UserMapping";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(531, 379);
            this.Controls.Add(this.lvItems);
            this.Controls.Add(this.btCancell);
            this.Controls.Add(this.btOK);
            this.Name = "UserMapping";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "User Mapping";
            this.Shown += new System.EventHandler(this.UserMapping_Shown);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListView lvItems;
        private System.Windows.Forms.Button btCancell;
        private System.Windows.Forms.Button btOK;
    }
}
