namespace galrarix.Windows.Query
{
	partial class QueryPreview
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
			this.btOK = new System.Windows.Forms.Button();
			this.imageListMain = new System.Windows.Forms.ImageList(this.components);
			this.queryPreview1 = new galrarix.Windows.UserControls.QueryPreview();
			this.SuspendLayout();
			// 
			// btOK
			// 
			this.btOK.AccessibleDescription = "ButtonClose";
			this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btOK.Location = new System.Drawing.Point(872, 652);
			this.btOK.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.btOK.Name = "btOK";
			this.btOK.Size = new System.Drawing.Size(115, 32);
			this.btOK.TabIndex = 27;
			this.btOK.Text = "&Close";
			this.btOK.UseVisualStyleBackColor = true;
			this.btOK.Click += new System.EventHandler(this.btOK_Click);
			// 
			// imageListMain
			// 
			this.imageListMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageListMain.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListMain.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// queryPreview1
			// 
			this.queryPreview1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.queryPreview1.Location = new System.Drawing.Point(10, 10);
			this.queryPreview1.Margin = new System.Windows.Forms.Padding(5);
			this.queryPreview1.Name = "queryPreview1";
			this.queryPreview1.queryItem = null;
			this.queryPreview1.Size = new System.Drawing.Size(978, 640);
			this.queryPreview1.TabIndex = 1;
			this.queryPreview1.Load += new System.EventHandler(this.queryPreview1_Load);
			// 
			// QueryPreview
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(999, 688);
			this.Controls.Add(this.btOK);
			this.Controls.Add(this.queryPreview1);
			this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.Name = "QueryPreview";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Query Preview";
			this.Load += new System.EventHandler(this.QueryPreview_Load);
			this.ResumeLayout(false);

		}

		#endregion

		private galrarix.Windows.UserControls.QueryPreview queryPreview1;
		private System.Windows.Forms.Button btOK;
		private System.Windows.Forms.ImageList imageListMain;
	}
}
