namespace galrarix.Windows.Query
{
  partial class QueryFiltersOnly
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
      if (disposing && (components != null)) {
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
      this.btCancel = new System.Windows.Forms.Button();
      this.btFinish = new System.Windows.Forms.Button();
      this.queryDefine1 = new galrarix.Windows.UserControls.QueryDefine();
      this.SuspendLayout();
      // 
      // btCancel
      // 
      this.btCancel.AccessibleDescription = "ButtonCancel";
      this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.btCancel.Location = new System.Drawing.Point(730, 297);
      this.btCancel.Name = "btCancel";
      this.btCancel.Size = new System.Drawing.Size(92, 26);
      this.btCancel.TabIndex = 6;
      this.btCancel.Text = "&Cancel";
      this.btCancel.UseVisualStyleBackColor = true;
      this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
      // 
      // btFinish
      // 
      this.btFinish.AccessibleDescription = "ButtonOK";
      this.btFinish.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btFinish.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
      this.btFinish.Location = new System.Drawing.Point(632, 297);
      this.btFinish.Name = "btFinish";
      this.btFinish.Size = new System.Drawing.Size(92, 26);
      this.btFinish.TabIndex = 5;
      this.btFinish.Text = "&OK";
      this.btFinish.UseVisualStyleBackColor = true;
      this.btFinish.Click += new System.EventHandler(this.btFinish_Click);
      // 
      // queryDefine1
      // 
      this.queryDefine1.AccessibleDescription = "";
      this.queryDefine1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
              | System.Windows.Forms.AnchorStyles.Left) 
              | System.Windows.Forms.AnchorStyles.Right)));
      this.queryDefine1.BackColor = System.Drawing.SystemColors.ButtonFace;
      this.queryDefine1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
      this.queryDefine1.Location = new System.Drawing.Point(0, 0);
      this.queryDefine1.Margin = new System.Windows.Forms.Padding(0);
      this.queryDefine1.Name = "queryDefine1";
      this.queryDefine1.Size = new System.Drawing.Size(834, 294);
      this.queryDefine1.TabIndex = 1;
      this.queryDefine1.Load += new System.EventHandler(this.queryDefine1_Load);
      // 
      // QueryFiltersOnly
      // 
      this.AccessibleDescription = "Filters";
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.ClientSize = new System.Drawing.Size(834, 324);
      this.Controls.Add(this.btCancel);
      this.Controls.Add(this.btFinish);
      this.Controls.Add(this.queryDefine1);
      this.Name = "QueryFiltersOnly";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Filters";
      this.Load += new System.EventHandler(this.QueryFiltersOnly_Load);
      this.Shown += new System.EventHandler(this.QueryFiltersOnly_Shown);
      this.ResumeLayout(false);
    }

    #endregion

    private galrarix.Windows.UserControls.QueryDefine queryDefine1;
    private System.Windows.Forms.Button btCancel;
    private System.Windows.Forms.Button btFinish;
    private string _title = "";
  }
}
