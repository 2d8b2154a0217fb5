using System;

namespace galrarix.Windows {
    partial class TwoFactorAuthentication {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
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
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.txSecretKey = new System.Windows.Forms.TextBox();
            this.lbSecretKey = new System.Windows.Forms.Label();
            this.txTwoFactorCode = new System.Windows.Forms.TextBox();
            this.lbTwoFactorCode = new System.Windows.Forms.Label();
            this.btCancell = new System.Windows.Forms.Button();
            this.btActivate = new System.Windows.Forms.Button();
            this.btDeactivate = new System.Windows.Forms.Button();
            this.pcQR = new System.Windows.Forms.PictureBox();
            this.imageListMain = new System.Windows.Forms.ImageList(this.components);
            this.txDescription = new System.Windows.Forms.TextBox();
            this.lbDescription = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.btDownloadApp = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.lbPreview = new System.Windows.Forms.Label();
            this.btCopy = new System.Windows.Forms.Button();
            this.pcNextStep = new System.Windows.Forms.PictureBox();
            this.btHelp = new System.Windows.Forms.Button();
            this.ckAllowUserChange = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.pcQR)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcNextStep)).BeginInit();
            this.SuspendLayout();
            // 
            // txSecretKey
            // 
            this.txSecretKey.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txSecretKey.Enabled = false;
            this.txSecretKey.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Regular | System.Drawing.FontStyle.Bold))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txSecretKey.ForeColor = System.Drawing.Color.Gray;
            this.txSecretKey.Location = new System.Drawing.Point(16, 80);
            this.txSecretKey.Margin = new System.Windows.Forms.Padding(4);
            this.txSecretKey.Name = "txSecretKey";
            this.txSecretKey.Size = new System.Drawing.Size(250, 26);
            this.txSecretKey.TabIndex = 20;
            // 
            // lbSecretKey
            // 
            this.lbSecretKey.AccessibleDescription = "SecretKey";
            this.lbSecretKey.AutoSize = true;
            this.lbSecretKey.Location = new System.Drawing.Point(12, 60);
            this.lbSecretKey.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbSecretKey.Name = "lbSecretKey";
            this.lbSecretKey.Size = new System.Drawing.Size(77, 17);
            this.lbSecretKey.TabIndex = 19;
            this.lbSecretKey.Text = "Secret Key";
            // 
            // txTwoFactorCode
            // 
            this.txTwoFactorCode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.txTwoFactorCode.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Regular | System.Drawing.FontStyle.Bold))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txTwoFactorCode.Location = new System.Drawing.Point(412, 296);
            this.txTwoFactorCode.Margin = new System.Windows.Forms.Padding(4);
            this.txTwoFactorCode.Name = "txTwoFactorCode";
            this.txTwoFactorCode.Size = new System.Drawing.Size(158, 30);
            this.txTwoFactorCode.TabIndex = 18;
            // 
            // lbTwoFactorCode
            // 
            this.lbTwoFactorCode.AccessibleDescription = "TwoFactorCodeConfirm";
            this.lbTwoFactorCode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lbTwoFactorCode.AutoSize = true;
            this.lbTwoFactorCode.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbTwoFactorCode.ForeColor = System.Drawing.Color.Navy;
            this.lbTwoFactorCode.Location = new System.Drawing.Point(376, 272);
            this.lbTwoFactorCode.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbTwoFactorCode.Name = "lbTwoFactorCode";
            this.lbTwoFactorCode.Size = new System.Drawing.Size(238, 20);
            this.lbTwoFactorCode.TabIndex = 17;
            this.lbTwoFactorCode.Text = "Two-Factor Code Confirmation";
            // 
            // btCancell
            // 
            this.btCancell.AccessibleDescription = "ButtonClose";
            this.btCancell.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancell.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancell.Location = new System.Drawing.Point(541, 490);
            this.btCancell.Margin = new System.Windows.Forms.Padding(4);
            this.btCancell.Name = "btCancell";
            this.btCancell.Size = new System.Drawing.Size(138, 35);
            this.btCancell.TabIndex = 22;
            this.btCancell.Text = "&Close";
            this.btCancell.UseVisualStyleBackColor = true;
            this.btCancell.Click += new System.EventHandler(this.btCancell_Click);
            // 
            // btActivate
            // 
            this.btActivate.AccessibleDescription = "Activate";
            this.btActivate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btActivate.Location = new System.Drawing.Point(381, 490);
            this.btActivate.Margin = new System.Windows.Forms.Padding(4);
            this.btActivate.Name = "btActivate";
            this.btActivate.Size = new System.Drawing.Size(152, 35);
            this.btActivate.TabIndex = 21;
            this.btActivate.Text = "&Activate";
            this.btActivate.UseVisualStyleBackColor = true;
            this.btActivate.Click += new System.EventHandler(this.btOK_Click);
            // 
            // btDeactivate
            // 
            this.btDeactivate.AccessibleDescription = "Deactivate";
            this.btDeactivate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btDeactivate.Location = new System.Drawing.Point(184, 490);
            this.btDeactivate.Margin = new System.Windows.Forms.Padding(4);
            this.btDeactivate.Name = "btDeactivate";
            this.btDeactivate.Size = new System.Drawing.Size(159, 35);
            this.btDeactivate.TabIndex = 23;
            this.btDeactivate.Text = "&Deactivate";
            this.btDeactivate.UseVisualStyleBackColor = true;
            this.btDeactivate.Click += new System.EventHandler(this.btDeactivate_Click);
            // 
            // pcQR
            // 
            this.pcQR.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pcQR.Location = new System.Drawing.Point(16, 146);
            this.pcQR.Margin = new System.Windows.Forms.Padding(4);
            this.pcQR.Name = "pcQR";
            this.pcQR.Size = new System.Drawing.Size(326, 308);
            this.pcQR.TabIndex = 24;
            this.pcQR.TabStop = false;
            // 
            // imageListMain
            // 
            this.imageListMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.imageListMain.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListMain.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // txDescription
            // 
            this.txDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txDescription.Location = new System.Drawing.Point(15, 28);
            this.txDescription.Margin = new System.Windows.Forms.Padding(4);
            this.txDescription.MaxLength = 80;
            this.txDescription.Name = "txDescription";
            this.txDescription.Size = new System.Drawing.Size(332, 26);
            this.txDescription.TabIndex = 26;
            this.txDescription.Text = "Jalranex";
            this.txDescription.TextChanged += new System.EventHandler(this.txDescription_TextChanged);
            // 
            // lbDescription
            // 
            this.lbDescription.AccessibleDescription = "Description";
            this.lbDescription.AutoSize = true;
            this.lbDescription.Location = new System.Drawing.Point(11, 8);
            this.lbDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbDescription.Name = "lbDescription";
            this.lbDescription.Size = new System.Drawing.Size(79, 17);
            this.lbDescription.TabIndex = 25;
            this.lbDescription.Text = "Description";
            // 
            // label1
            // 
            this.label1.AccessibleDescription = "TwoFactorGoogleAuthenticatorQRScan";
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.Navy;
            this.label1.Location = new System.Drawing.Point(12, 122);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(369, 20);
            this.label1.TabIndex = 27;
            this.label1.Text = "Please scan this Google Authenticator QR Code";
            // 
            // btDownloadApp
            // 
            this.btDownloadApp.AccessibleDescription = "ApplicationDownload";
            this.btDownloadApp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btDownloadApp.Location = new System.Drawing.Point(470, 28);
            this.btDownloadApp.Margin = new System.Windows.Forms.Padding(4);
            this.btDownloadApp.Name = "btDownloadApp";
            this.btDownloadApp.Size = new System.Drawing.Size(198, 84);
            this.btDownloadApp.TabIndex = 28;
            this.btDownloadApp.Text = "&Download App";
            this.btDownloadApp.UseVisualStyleBackColor = true;
            this.btDownloadApp.Click += new System.EventHandler(this.btDownloadApp_Click);
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 2000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // lbPreview
            // 
            this.lbPreview.AccessibleDescription = "SecretKey";
            this.lbPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lbPreview.AutoSize = true;
            this.lbPreview.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbPreview.ForeColor = System.Drawing.Color.Gainsboro;
            this.lbPreview.Location = new System.Drawing.Point(408, 224);
            this.lbPreview.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lbPreview.Name = "lbPreview";
            this.lbPreview.Size = new System.Drawing.Size(130, 29);
            this.lbPreview.TabIndex = 29;
            this.lbPreview.Text = "Secret Key";
            // 
            // btCopy
            // 
            this.btCopy.AccessibleDescription = "DataCopy";
            this.btCopy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btCopy.Location = new System.Drawing.Point(275, 78);
            this.btCopy.Margin = new System.Windows.Forms.Padding(4);
            this.btCopy.Name = "btCopy";
            this.btCopy.Size = new System.Drawing.Size(72, 30);
            this.btCopy.TabIndex = 30;
            this.btCopy.Text = "Copy";
            this.btCopy.UseVisualStyleBackColor = true;
            this.btCopy.Click += new System.EventHandler(this.btCopy_Click);
            // 
            // pcNextStep
            // 
            this.pcNextStep.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pcNextStep.Location = new System.Drawing.Point(380, 296);
            this.pcNextStep.Margin = new System.Windows.Forms.Padding(4);
            this.pcNextStep.Name = "pcNextStep";
            this.pcNextStep.Size = new System.Drawing.Size(35, 31);
            this.pcNextStep.TabIndex = 31;
            this.pcNextStep.TabStop = false;
            // 
            // btHelp
            // 
            this.btHelp.AccessibleDescription = "ButtonHelp";
            this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btHelp.Location = new System.Drawing.Point(15, 490);
            this.btHelp.Margin = new System.Windows.Forms.Padding(4);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(115, 35);
            this.btHelp.TabIndex = 32;
            this.btHelp.Text = "Help";
            this.btHelp.UseVisualStyleBackColor = true;
            this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
            // 
            // ckAllowUserChange
            // 
            this.ckAllowUserChange.AccessibleDescription = "UserAllowDeactivation";
            this.ckAllowUserChange.AutoSize = true;
            this.ckAllowUserChange.Checked = true;
            this.ckAllowUserChange.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckAllowUserChange.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ckAllowUserChange.Location = new System.Drawing.Point(380, 347);
            this.ckAllowUserChange.Name = "ckAllowUserChange";
            this.ckAllowUserChange.Size = new System.Drawing.Size(210, 24);
            this.ckAllowUserChange.TabIndex = 33;
            this.ckAllowUserChange.Text = "Allow User Deactivation";
            this.ckAllowUserChange.UseVisualStyleBackColor = true;
            // 
            // TwoFactorAuthentication
            // 
            this.AccessibleDescription = "TwoFactorAuthentication";
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btCancell;
            this.ClientSize = new System.Drawing.Size(682, 528);
            this.Controls.Add(this.ckAllowUserChange);
            this.Controls.Add(this.btHelp);
            this.Controls.Add(this.lbPreview);
            this.Controls.Add(this.lbTwoFactorCode);
            this.Controls.Add(this.txTwoFactorCode);
            this.Controls.Add(this.pcNextStep);
            this.Controls.Add(this.btCancell);
            this.Controls.Add(this.btActivate);
            this.Controls.Add(this.btDeactivate);
            this.Controls.Add(this.pcQR);
            this.Controls.Add(this.btCopy);
            this.Controls.Add(this.btDownloadApp);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txDescription);
            this.Controls.Add(this.lbDescription);
            this.Controls.Add(this.txSecretKey);
            this.Controls.Add(this.lbSecretKey);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.Name = "TwoFactorAuthentication";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Two-Factor Authentication";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.TwoFactorAuthentication_FormClosed);
            this.Load += new System.EventHandler(this.TwoFactorAuthentication_Load);
            this.Shown += new System.EventHandler(this.TwoFactorAuthentication_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.pcQR)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcNextStep)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox txSecretKey;
        private System.Windows.Forms.Label lbSecretKey;
        private System.Windows.Forms.TextBox txTwoFactorCode;
        private System.Windows.Forms.Label lbTwoFactorCode;
        private System.Windows.Forms.Button btCancell;
        private System.Windows.Forms.Button btActivate;
        private System.Windows.Forms.Button btDeactivate;
        private System.Windows.Forms.PictureBox pcQR;
        private System.Windows.Forms.ImageList imageListMain;
        internal System.Windows.Forms.TextBox txDescription;
        private System.Windows.Forms.Label lbDescription;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btDownloadApp;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label lbPreview;
        private System.Windows.Forms.Button btCopy;
        private System.Windows.Forms.PictureBox pcNextStep;
        private System.Windows.Forms.Button btHelp;
        private System.Windows.Forms.CheckBox ckAllowUserChange;
    }
}
