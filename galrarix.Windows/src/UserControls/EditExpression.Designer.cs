namespace galrarix.Windows.UserControls
{
    partial class EditExpression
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

        private void InitializeComponent()
        {
            this.highLightContent = new galrarix.Windows.Syntax.HighlightRichTextBox();
            this.fontDialog1 = new System.Windows.Forms.FontDialog();
            this.SuspendLayout();
            // 
            // highLightContent
            // 
            this.highLightContent.AcceptsTab = true;
            this.highLightContent.CaseSensitive = false;
            this.highLightContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.highLightContent.FilterAutoComplete = false;
            this.highLightContent.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.highLightContent.Location = new System.Drawing.Point(0, 0);
            this.highLightContent.MaxLength = 0;
            this.highLightContent.MaxUndoRedoSteps = 50;
            this.highLightContent.Name = "highLightContent";
            this.highLightContent.Size = new System.Drawing.Size(612, 438);
            this.highLightContent.TabIndex = 1;
            this.highLightContent.Text = "";
            this.highLightContent.KeyDown += new System.Windows.Forms.KeyEventHandler(this.highLightContent_KeyDown);
            this.highLightContent.MouseDown += new System.Windows.Forms.MouseEventHandler(this.highLightContent_MouseDown);
            // 
            // EditExpression
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.highLightContent);
            this.Name = "EditExpression";
            this.Size = new System.Drawing.Size(612, 438);
            this.ResumeLayout(false);
        }

        public galrarix.Windows.Syntax.HighlightRichTextBox highLightContent;
        private System.Windows.Forms.FontDialog fontDialog1;
    }
}
