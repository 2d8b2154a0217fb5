using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;

namespace galrarix.Windows
{
	public partial class VersionUpdates
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container( );
			this.lvItems = new System.Windows.Forms.ListView( );
			this.imageListMainBigIcons = new System.Windows.Forms.ImageList( this.components );
			this.imageListMain = new System.Windows.Forms.ImageList( this.components );
			this.gpPleaseWait = new System.Windows.Forms.GroupBox( );
			this.lbBuilding = new System.Windows.Forms.Label( );
			this.btOK = new System.Windows.Forms.Button( );
			this.btDownload = new System.Windows.Forms.Button( );
			this.imageList1 = new System.Windows.Forms.ImageList( this.components );
			this.button1 = new System.Windows.Forms.Button( );
			this.gpPleaseWait.SuspendLayout( );
			this.SuspendLayout( );

			this.lvItems.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)| System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.lvItems.FullRowSelect = true;
			this.lvItems.GridLines = true;
			this.lvItems.LabelWrap = false;
			this.lvItems.Location = new System.Drawing.Point( 12, 12 );
			this.lvItems.MultiSelect = false;
			this.lvItems.Name = "lvItems";
			this.lvItems.Size = new System.Drawing.Size( 663, 263 );
			this.lvItems.TabIndex = 1;
			this.lvItems.UseCompatibleStateImageBehavior = false;
			this.lvItems.SelectedIndexChanged += new System.EventHandler( this.lvItems_SelectedIndexChanged );
			this.lvItems.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler( this.lvItems_MouseDoubleClick );

			this.imageListMainBigIcons.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListMainBigIcons.ImageSize = new System.Drawing.Size( 48, 48 );
			this.imageListMainBigIcons.TransparentColor = System.Drawing.Color.Transparent;

			this.imageListMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.imageListMain.ImageSize = new System.Drawing.Size( 16, 16 );
			this.imageListMain.TransparentColor = System.Drawing.Color.Transparent;

			this.gpPleaseWait.BackColor = System.Drawing.SystemColors.Control;
			this.gpPleaseWait.Controls.Add( this.lbBuilding );
			this.gpPleaseWait.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.gpPleaseWait.Location = new System.Drawing.Point( 58, 64 );
			this.gpPleaseWait.Name = "gpPleaseWait";
			this.gpPleaseWait.Size = new System.Drawing.Size( 406, 87 );
			this.gpPleaseWait.TabIndex = 19;
			this.gpPleaseWait.TabStop = false;
			this.gpPleaseWait.Visible = false;

			this.lbBuilding.AccessibleDescription = "ProcessingPleaseWaitDotDot";
			this.lbBuilding.AutoSize = true;
			this.lbBuilding.Font = new System.Drawing.Font( "Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,  ((byte)(0)) );
			this.lbBuilding.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.lbBuilding.Location = new System.Drawing.Point( 22, 30 );
			this.lbBuilding.Name = "lbBuilding";
			this.lbBuilding.Size = new System.Drawing.Size( 301, 24 );
			this.lbBuilding.TabIndex = 0;
			this.lbBuilding.Text = "Please wait, downloading details ...";

			this.btOK.AccessibleDescription = "ButtonOK";
			this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btOK.Location = new System.Drawing.Point( 587, 281 );
			this.btOK.Name = "btOK";
			this.btOK.Size = new System.Drawing.Size( 88, 26 );
			this.btOK.TabIndex = 20;
			this.btOK.Text = "&OK";
			this.btOK.UseVisualStyleBackColor = true;
			this.btOK.Click += new System.EventHandler( this.btOK_Click );

			this.btDownload.AccessibleDescription = "UrlDownloadSite";
			this.btDownload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btDownload.ImageList = this.imageList1;
			this.btDownload.Location = new System.Drawing.Point( 395, 281 );
			this.btDownload.Name = "btDownload";
			this.btDownload.Size = new System.Drawing.Size( 156, 26 );
			this.btDownload.TabIndex = 21;
			this.btDownload.Text = "&Download Site";
			this.btDownload.UseVisualStyleBackColor = true;
			this.btDownload.Click += new System.EventHandler( this.btDownload_Click );

			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.imageList1.ImageSize = new System.Drawing.Size( 16, 16 );
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;

			this.button1.AccessibleDescription = "UrlDownloadSiteGeneral";
			this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.button1.Location = new System.Drawing.Point( 12, 281 );
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size( 185, 26 );
			this.button1.TabIndex = 22;
			this.button1.Text = "General Downloads Site";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler( this.button1_Click );

			this.AutoScaleDimensions = new System.Drawing.SizeF( 96F, 96F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size( 687, 310 );
			this.Controls.Add( this.button1 );
			this.Controls.Add( this.btDownload );
			this.Controls.Add( this.btOK );
			this.Controls.Add( this.gpPleaseWait );
			this.Controls.Add( this.lvItems );
			this.Name = "VersionUpdates";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Version Updates";
			this.Load += new System.EventHandler( this.VersionUpdates_Load );
			this.Shown += new System.EventHandler( this.VersionUpdates_Shown );
			this.gpPleaseWait.ResumeLayout( false );
			this.gpPleaseWait.PerformLayout( );
			this.ResumeLayout( false );
		}
		#endregion

		private System.Windows.Forms.ListView lvItems;
		private System.Windows.Forms.ImageList imageListMainBigIcons;
		private System.Windows.Forms.ImageList imageListMain;
		private System.Windows.Forms.GroupBox gpPleaseWait;
		private System.Windows.Forms.Label lbBuilding;
		private System.Windows.Forms.Button btOK;
		private System.Windows.Forms.Button btDownload;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.ImageList imageList1;
	}
}
