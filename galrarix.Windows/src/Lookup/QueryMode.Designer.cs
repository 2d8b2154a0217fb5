using System;
using System.Windows.Forms;

namespace galrarix.Windows.Lookup
{
    partial class QueryMode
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QueryMode));
            this.btCancel = new System.Windows.Forms.Button();
            this.btOK = new System.Windows.Forms.Button();
            this.opSummaryReport = new System.Windows.Forms.RadioButton();
            this.opDetailedReport = new System.Windows.Forms.RadioButton();
            this.opAggregations = new System.Windows.Forms.RadioButton();
            this.opReferences = new System.Windows.Forms.RadioButton();
            this.imageListMain = new System.Windows.Forms.ImageList(this.components);
            this.opLookups = new System.Windows.Forms.RadioButton();
            this.pcSummaryReport = new System.Windows.Forms.PictureBox();
            this.pcReference = new System.Windows.Forms.PictureBox();
            this.pcDetailedReport = new System.Windows.Forms.PictureBox();
            this.pcAggregation = new System.Windows.Forms.PictureBox();
            this.LbComments = new System.Windows.Forms.Label();
            this.pcModeIcon = new System.Windows.Forms.PictureBox();
            this.pcLookup = new System.Windows.Forms.PictureBox();
            this.btHelp = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pcSummaryReport)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcReference)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcDetailedReport)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcAggregation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcModeIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcLookup)).BeginInit();
            this.SuspendLayout();
            // 
            // btCancel
            // 
            this.btCancel.AccessibleDescription = "ButtonCancel";
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(337, 265);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(108, 27);
            this.btCancel.TabIndex = 6;
            this.btCancel.Text = "&Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // btOK
            // 
            this.btOK.AccessibleDescription = "ButtonOK";
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOK.Location = new System.Drawing.Point(214, 265);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(108, 27);
            this.btOK.TabIndex = 5;
            this.btOK.Text = "&OK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // opSummaryReport
            // 
            this.opSummaryReport.AccessibleDescription = "QueryModeSummaryReport";
            this.opSummaryReport.AutoSize = true;
            this.opSummaryReport.Location = new System.Drawing.Point(27, 68);
            this.opSummaryReport.Name = "opSummaryReport";
            this.opSummaryReport.Size = new System.Drawing.Size(103, 17);
            this.opSummaryReport.TabIndex = 2;
            this.opSummaryReport.TabStop = true;
            this.opSummaryReport.Text = "Summary Report";
            this.opSummaryReport.UseVisualStyleBackColor = true;
            this.opSummaryReport.CheckedChanged += new System.EventHandler(this.opSummaryReport_CheckedChanged);
            // 
            // opDetailedReport
            // 
            this.opDetailedReport.AccessibleDescription = "QueryModeDetailedReport";
            this.opDetailedReport.AutoSize = true;
            this.opDetailedReport.Location = new System.Drawing.Point(27, 117);
            this.opDetailedReport.Name = "opDetailedReport";
            this.opDetailedReport.Size = new System.Drawing.Size(99, 17);
            this.opDetailedReport.TabIndex = 3;
            this.opDetailedReport.TabStop = true;
            this.opDetailedReport.Text = "Detailed Report";
            this.opDetailedReport.UseVisualStyleBackColor = true;
            this.opDetailedReport.CheckedChanged += new System.EventHandler(this.opDetailedReport_CheckedChanged);
            // 
            // opAggregations
            // 
            this.opAggregations.AccessibleDescription = "QueryModeAggregation";
            this.opAggregations.AutoSize = true;
            this.opAggregations.Location = new System.Drawing.Point(27, 21);
            this.opAggregations.Name = "opAggregations";
            this.opAggregations.Size = new System.Drawing.Size(82, 17);
            this.opAggregations.TabIndex = 1;
            this.opAggregations.TabStop = true;
            this.opAggregations.Text = "Aggregation";
            this.opAggregations.UseVisualStyleBackColor = true;
            this.opAggregations.CheckedChanged += new System.EventHandler(this.opAggregations_CheckedChanged);
            // 
            // opReferences
            // 
            this.opReferences.AccessibleDescription = "QueryModeReference";
            this.opReferences.AutoSize = true;
            this.opReferences.Location = new System.Drawing.Point(27, 166);
            this.opReferences.Name = "opReferences";
            this.opReferences.Size = new System.Drawing.Size(75, 17);
            this.opReferences.TabIndex = 4;
            this.opReferences.TabStop = true;
            this.opReferences.Text = "Reference";
            this.opReferences.UseVisualStyleBackColor = true;
            this.opReferences.CheckedChanged += new System.EventHandler(this.opReferences_CheckedChanged);
            // 
            // imageListMain
            // 
            this.imageListMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListMain.ImageSize = new System.Drawing.Size(48, 48);
            this.imageListMain.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // opLookups
            // 
            this.opLookups.AccessibleDescription = "QueryModeLookup";
            this.opLookups.AutoSize = true;
            this.opLookups.Location = new System.Drawing.Point(27, 216);
            this.opLookups.Name = "opLookups";
            this.opLookups.Size = new System.Drawing.Size(61, 17);
            this.opLookups.TabIndex = 5;
            this.opLookups.TabStop = true;
            this.opLookups.Text = "Lookup";
            this.opLookups.UseVisualStyleBackColor = true;
            this.opLookups.CheckedChanged += new System.EventHandler(this.opLookups_CheckedChanged);
            // 
            // pcSummaryReport
            // 
            this.pcSummaryReport.Image = ((System.Drawing.Image)(resources.GetObject("pcSummaryReport.Image")));
            this.pcSummaryReport.Location = new System.Drawing.Point(221, 68);
            this.pcSummaryReport.Name = "pcSummaryReport";
            this.pcSummaryReport.Size = new System.Drawing.Size(168, 123);
            this.pcSummaryReport.TabIndex = 12;
            this.pcSummaryReport.TabStop = false;
            this.pcSummaryReport.Visible = false;
            // 
            // pcReference
            // 
            this.pcReference.Image = ((System.Drawing.Image)(resources.GetObject("pcReference.Image")));
            this.pcReference.Location = new System.Drawing.Point(420, 136);
            this.pcReference.Name = "pcReference";
            this.pcReference.Size = new System.Drawing.Size(168, 123);
            this.pcReference.TabIndex = 13;
            this.pcReference.TabStop = false;
            this.pcReference.Visible = false;
            // 
            // pcDetailedReport
            // 
            this.pcDetailedReport.Image = ((System.Drawing.Image)(resources.GetObject("pcDetailedReport.Image")));
            this.pcDetailedReport.Location = new System.Drawing.Point(420, 7);
            this.pcDetailedReport.Name = "pcDetailedReport";
            this.pcDetailedReport.Size = new System.Drawing.Size(168, 123);
            this.pcDetailedReport.TabIndex = 14;
            this.pcDetailedReport.TabStop = false;
            this.pcDetailedReport.Visible = false;
            // 
            // pcAggregation
            // 
            this.pcAggregation.Image = ((System.Drawing.Image)(resources.GetObject("pcAggregation.Image")));
            this.pcAggregation.Location = new System.Drawing.Point(420, 265);
            this.pcAggregation.Name = "pcAggregation";
            this.pcAggregation.Size = new System.Drawing.Size(168, 123);
            this.pcAggregation.TabIndex = 15;
            this.pcAggregation.TabStop = false;
            this.pcAggregation.Visible = false;
            // 
            // LbComments
            // 
            this.LbComments.Font = new System.Drawing.Font("Arial Narrow", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LbComments.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.LbComments.Location = new System.Drawing.Point(141, 194);
            this.LbComments.Name = "LbComments";
            this.LbComments.Size = new System.Drawing.Size(302, 57);
            this.LbComments.TabIndex = 16;
            this.LbComments.Text = "xxx";
            this.LbComments.Visible = false;
            // 
            // pcModeIcon
            // 
            this.pcModeIcon.Location = new System.Drawing.Point(185, 21);
            this.pcModeIcon.Name = "pcModeIcon";
            this.pcModeIcon.Size = new System.Drawing.Size(54, 57);
            this.pcModeIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pcModeIcon.TabIndex = 17;
            this.pcModeIcon.TabStop = false;
            // 
            // pcLookup
            // 
            this.pcLookup.Image = ((System.Drawing.Image)(resources.GetObject("pcLookup.Image")));
            this.pcLookup.Location = new System.Drawing.Point(268, 12);
            this.pcLookup.Name = "pcLookup";
            this.pcLookup.Size = new System.Drawing.Size(168, 109);
            this.pcLookup.TabIndex = 18;
            this.pcLookup.TabStop = false;
            this.pcLookup.Visible = false;
            // 
            // btHelp
            // 
            this.btHelp.AccessibleDescription = "ButtonHelp";
            this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btHelp.Location = new System.Drawing.Point(12, 265);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(88, 27);
            this.btHelp.TabIndex = 32;
            this.btHelp.Text = "&Help";
            this.btHelp.UseVisualStyleBackColor = true;
            this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
            // 
            // QueryMode
            // 
            this.AccessibleDescription = "QueryMode";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(448, 300);
            this.Controls.Add(this.btHelp);
            this.Controls.Add(this.pcLookup);
            this.Controls.Add(this.pcModeIcon);
            this.Controls.Add(this.LbComments);
            this.Controls.Add(this.pcSummaryReport);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.pcAggregation);
            this.Controls.Add(this.pcDetailedReport);
            this.Controls.Add(this.pcReference);
            this.Controls.Add(this.opLookups);
            this.Controls.Add(this.opReferences);
            this.Controls.Add(this.opAggregations);
            this.Controls.Add(this.opDetailedReport);
            this.Controls.Add(this.opSummaryReport);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "QueryMode";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Query Mode";
            this.Load += new System.EventHandler(this.QueryMode_Load);
            this.Shown += new System.EventHandler(this.LookupMode_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.pcSummaryReport)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcReference)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcDetailedReport)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcAggregation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcModeIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcLookup)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Button btCancel;
        private Button btOK;
        private RadioButton opSummaryReport;
        private RadioButton opDetailedReport;
        private RadioButton opAggregations;
        private RadioButton opReferences;
        private ImageList imageListMain;
        private RadioButton opLookups;
        private PictureBox pcSummaryReport;
        private PictureBox pcReference;
        private PictureBox pcDetailedReport;
        private PictureBox pcAggregation;
        private Label LbComments;
        private PictureBox pcModeIcon;
        private PictureBox pcLookup;
        private Button btHelp;
    }
}
