namespace galrarix.Engine.Window {
    partial class Message {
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
            btOK = new System.Windows.Forms.Button();
            btCopy = new System.Windows.Forms.Button();
            txMessage = new System.Windows.Forms.TextBox();
            txMain = new System.Windows.Forms.TextBox();
            btSuppress = new System.Windows.Forms.Button();
            btSaveToFile = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // btOK
            // 
            btOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btOK.Location = new System.Drawing.Point(473, 226);
            btOK.Name = "btOK";
            btOK.Size = new System.Drawing.Size(89, 31);
            btOK.TabIndex = 0;
            btOK.Text = "&OK";
            btOK.UseVisualStyleBackColor = true;
            btOK.Click += btOK_Click;
            // 
            // btCopy
            // 
            btCopy.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btCopy.Location = new System.Drawing.Point(377, 226);
            btCopy.Name = "btCopy";
            btCopy.Size = new System.Drawing.Size(90, 31);
            btCopy.TabIndex = 1;
            btCopy.Text = "&Copy";
            btCopy.UseVisualStyleBackColor = true;
            btCopy.Click += btCopy_Click;
            // 
            // txMessage
            // 
            txMessage.AcceptsReturn = true;
            txMessage.AcceptsTab = true;
            txMessage.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txMessage.Location = new System.Drawing.Point(12, 65);
            txMessage.Multiline = true;
            txMessage.Name = "txMessage";
            txMessage.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            txMessage.Size = new System.Drawing.Size(550, 155);
            txMessage.TabIndex = 2;
            // 
            // txMain
            // 
            txMain.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txMain.BackColor = System.Drawing.SystemColors.Control;
            txMain.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            txMain.ForeColor = System.Drawing.Color.Maroon;
            txMain.Location = new System.Drawing.Point(12, 11);
            txMain.Multiline = true;
            txMain.Name = "txMain";
            txMain.Size = new System.Drawing.Size(549, 47);
            txMain.TabIndex = 4;
            // 
            // btSuppress
            // 
            btSuppress.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            btSuppress.Location = new System.Drawing.Point(12, 226);
            btSuppress.Name = "btSuppress";
            btSuppress.Size = new System.Drawing.Size(128, 31);
            btSuppress.TabIndex = 5;
            btSuppress.Text = "&Don't Show Messages";
            btSuppress.UseVisualStyleBackColor = true;
            btSuppress.Click += btSuppress_Click;
            // 
            // btSaveToFile
            // 
            btSaveToFile.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btSaveToFile.Location = new System.Drawing.Point(281, 226);
            btSaveToFile.Name = "btSaveToFile";
            btSaveToFile.Size = new System.Drawing.Size(90, 31);
            btSaveToFile.TabIndex = 6;
            btSaveToFile.Text = "&Save";
            btSaveToFile.UseVisualStyleBackColor = true;
            btSaveToFile.Click += btSaveToFile_Click;
            // 
            // Message
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(568, 260);
            Controls.Add(btSaveToFile);
            Controls.Add(btSuppress);
            Controls.Add(txMain);
            Controls.Add(txMessage);
            Controls.Add(btCopy);
            Controls.Add(btOK);
            Name = "Message";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Error Window";
            Load += Message_Load;
            Shown += Message_Shown;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.Button btCopy;
        private System.Windows.Forms.TextBox txMessage;
        private System.Windows.Forms.TextBox txMain;
        private System.Windows.Forms.Button btSuppress;
        private System.Windows.Forms.Button btSaveToFile;
    }
}
