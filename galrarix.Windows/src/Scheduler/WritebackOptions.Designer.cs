using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System;
namespace galrarix.Windows.Scheduler
{
	public partial class WritebackOptions : Form
	{
		// Form overrides dispose to clean up the component list.
		[System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			if (disposing && components is object)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		// Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;

		// NOTE: The following procedure is required by the Windows Form Designer
		// It can be modified using the Windows Form Designer.  
		// Do not modify it using the code editor.
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			btOK = new Button();
			btCancel = new Button();
			prActionConnection = new UserControls.PropertyGrid();
			SuspendLayout();
			// 
			// btOK
			// 
			btOK.AccessibleDescription = "ButtonOK";
			btOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btOK.Location = new Point(473, 603);
			btOK.Name = "btOK";
			btOK.Size = new Size(127, 32);
			btOK.TabIndex = 4;
			btOK.Text = "&OK";
			btOK.UseVisualStyleBackColor = true;
			btOK.Click += new EventHandler(this.btOK_Click);
			// 
			// btCancel
			// 
			btCancel.AccessibleDescription = "ButtonCancel";
			btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btCancel.Location = new Point(615, 602);
			btCancel.Name = "btCancel";
			btCancel.Size = new Size(127, 33);
			btCancel.TabIndex = 167;
			btCancel.Text = "&Cancel";
			btCancel.UseVisualStyleBackColor = true;
			btCancel.Click += new EventHandler(this.btCancel_Click);
			// 
			// prActionConnection
			// 
			prActionConnection.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			prActionConnection.ImageList = null;
			prActionConnection.Location = new Point(14, 14);
			prActionConnection.Margin = new Padding(5);
			prActionConnection.Name = "prActionConnection";
			prActionConnection.Size = new Size(728, 581);
			prActionConnection.TabIndex = 166;
			prActionConnection.TabStop = false;
			// 
			// WritebackOptions
			// 
			AccessibleDescription = "Options";
			AutoScaleDimensions = new SizeF(8.0f, 16.0f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(754, 638);
			Controls.Add(btCancel);
			Controls.Add(prActionConnection);
			Controls.Add(btOK);
			Name = "WritebackOptions";
			StartPosition = FormStartPosition.CenterParent;
			Text = "Options";
			Load += new EventHandler(this.SchedulerWritebackOptions_Load);
			ResumeLayout(false);
		}

		private Button btOK;
		private UserControls.PropertyGrid prActionConnection;
		private Button btCancel;
	}
}
