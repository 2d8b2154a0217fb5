/*
 * Sets up custom report fields, bottom buttons and a timer, then resumes layout.
 */
namespace galrarix.Windows
{
    public partial class FormDesigner : System.Windows.Forms.Form
    {

        /// <summary>
        /// Properties are all set before the ResumeLayout and EndInit calls at the end.
        /// </summary>
        private void InitializeComponentPart7()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDesigner));
            this.cbFormCustomReportUrl2.AccessibleDescription = "";
            this.cbFormCustomReportUrl2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbFormCustomReportUrl2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbFormCustomReportUrl2.FormattingEnabled = true;
            this.cbFormCustomReportUrl2.Items.AddRange(new object[] {
            "/Report/?query=ReportGroup.Code&fltFormID={%FormID}"});
            this.cbFormCustomReportUrl2.Location = new System.Drawing.Point(25, 82);
            this.cbFormCustomReportUrl2.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.cbFormCustomReportUrl2.MaxLength = 32000;
            this.cbFormCustomReportUrl2.Name = "cbFormCustomReportUrl2";
            this.cbFormCustomReportUrl2.Size = new System.Drawing.Size(880, 25);
            this.cbFormCustomReportUrl2.TabIndex = 63;
            // 
            // gpFormCustomReport1
            // 
            this.gpFormCustomReport1.AccessibleDescription = "ReportCustom";
            this.gpFormCustomReport1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gpFormCustomReport1.Controls.Add(this.label35);
            this.gpFormCustomReport1.Controls.Add(this.label34);
            this.gpFormCustomReport1.Controls.Add(this.txFormCustomReportTitle1);
            this.gpFormCustomReport1.Controls.Add(this.cbFormCustomReportUrl1);
            this.gpFormCustomReport1.Location = new System.Drawing.Point(16, 14);
            this.gpFormCustomReport1.Name = "gpFormCustomReport1";
            this.gpFormCustomReport1.Size = new System.Drawing.Size(945, 122);
            this.gpFormCustomReport1.TabIndex = 0;
            this.gpFormCustomReport1.TabStop = false;
            this.gpFormCustomReport1.Text = "Custom Reports 1";
            // 
            // label35
            // 
            this.label35.AccessibleDescription = "UrlLink";
            this.label35.AutoSize = true;
            this.label35.Location = new System.Drawing.Point(22, 63);
            this.label35.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label35.Name = "label35";
            this.label35.Size = new System.Drawing.Size(66, 17);
            this.label35.TabIndex = 76;
            this.label35.Text = "URL Link";
            this.toolTip1.SetToolTip(this.label35, resources.GetString("label35.ToolTip"));
            // 
            // label34
            // 
            this.label34.AccessibleDescription = "Title";
            this.label34.AutoSize = true;
            this.label34.Location = new System.Drawing.Point(22, 20);
            this.label34.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label34.Name = "label34";
            this.label34.Size = new System.Drawing.Size(35, 17);
            this.label34.TabIndex = 65;
            this.label34.Text = "Title";
            this.toolTip1.SetToolTip(this.label34, "The title to show on the custom drilldown icon when the mouse is hovering over it.");
            // 
            // txFormCustomReportTitle1
            // 
            this.txFormCustomReportTitle1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txFormCustomReportTitle1.Location = new System.Drawing.Point(25, 39);
            this.txFormCustomReportTitle1.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.txFormCustomReportTitle1.MaxLength = 200;
            this.txFormCustomReportTitle1.Name = "txFormCustomReportTitle1";
            this.txFormCustomReportTitle1.Size = new System.Drawing.Size(880, 22);
            this.txFormCustomReportTitle1.TabIndex = 64;
            // 
            // cbFormCustomReportUrl1
            // 
            this.cbFormCustomReportUrl1.AccessibleDescription = "";
            this.cbFormCustomReportUrl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cbFormCustomReportUrl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cbFormCustomReportUrl1.FormattingEnabled = true;
            this.cbFormCustomReportUrl1.Items.AddRange(new object[] {
            "/Report/?query=ReportGroup.Code&fltFormID={%FormID}"});
            this.cbFormCustomReportUrl1.Location = new System.Drawing.Point(25, 82);
            this.cbFormCustomReportUrl1.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.cbFormCustomReportUrl1.MaxLength = 32000;
            this.cbFormCustomReportUrl1.Name = "cbFormCustomReportUrl1";
            this.cbFormCustomReportUrl1.Size = new System.Drawing.Size(880, 25);
            this.cbFormCustomReportUrl1.TabIndex = 63;
            // 
            // btApply
            // 
            this.btApply.AccessibleDescription = "ButtonApply";
            this.btApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btApply.Location = new System.Drawing.Point(588, 775);
            this.btApply.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btApply.Name = "btApply";
            this.btApply.Size = new System.Drawing.Size(130, 32);
            this.btApply.TabIndex = 28;
            this.btApply.Text = "&Apply";
            this.btApply.UseVisualStyleBackColor = true;
            this.btApply.Click += new System.EventHandler(this.btApply_Click);
            // 
            // btHelp
            // 
            this.btHelp.AccessibleDescription = "ButtonHelp";
            this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btHelp.Location = new System.Drawing.Point(8, 775);
            this.btHelp.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(101, 32);
            this.btHelp.TabIndex = 27;
            this.btHelp.Text = "&Help";
            this.btHelp.UseVisualStyleBackColor = true;
            this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
            // 
            // btSave
            // 
            this.btSave.AccessibleDescription = "ButtonOK";
            this.btSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btSave.Location = new System.Drawing.Point(724, 775);
            this.btSave.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btSave.Name = "btSave";
            this.btSave.Size = new System.Drawing.Size(122, 32);
            this.btSave.TabIndex = 26;
            this.btSave.Text = "&OK";
            this.btSave.UseVisualStyleBackColor = true;
            this.btSave.Click += new System.EventHandler(this.btSave_Click);
            // 
            // btCancel
            // 
            this.btCancel.AccessibleDescription = "ButtonCancel";
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.Location = new System.Drawing.Point(876, 775);
            this.btCancel.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(128, 32);
            this.btCancel.TabIndex = 25;
            this.btCancel.Text = "&Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 25000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // 
            // lbRefreshHint
            // 
            this.lbRefreshHint.AccessibleDescription = "ChangesMayTake30SecsToUpdate";
            this.lbRefreshHint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lbRefreshHint.AutoSize = true;
            this.lbRefreshHint.BackColor = System.Drawing.Color.RoyalBlue;
            this.lbRefreshHint.ForeColor = System.Drawing.Color.White;
            this.lbRefreshHint.Location = new System.Drawing.Point(296, 776);
            this.lbRefreshHint.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lbRefreshHint.Name = "lbRefreshHint";
            this.lbRefreshHint.Padding = new System.Windows.Forms.Padding(1);
            this.lbRefreshHint.Size = new System.Drawing.Size(304, 19);
            this.lbRefreshHint.TabIndex = 62;
            this.lbRefreshHint.Text = "Changes may take up to 30 seconds to update";
            this.toolTip1.SetToolTip(this.lbRefreshHint, "View the Web Channel Entry Form.\r\n\r\nNOTE:\r\nForm changes can take up to 30 seconds" +
        " before being pickup up in the Web Channel\r\n");
            this.lbRefreshHint.Visible = false;
            // 
            // btView
            // 
            this.btView.AccessibleDescription = "ReportAppearanceView";
            this.btView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btView.Location = new System.Drawing.Point(299, 775);
            this.btView.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btView.Name = "btView";
            this.btView.Size = new System.Drawing.Size(106, 32);
            this.btView.TabIndex = 29;
            this.btView.Text = "&View";
            this.btView.UseVisualStyleBackColor = true;
            this.btView.Click += new System.EventHandler(this.btView_Click);
            // 
            // btGrid
            // 
            this.btGrid.AccessibleDescription = "EntryGrid";
            this.btGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btGrid.Location = new System.Drawing.Point(411, 775);
            this.btGrid.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btGrid.Name = "btGrid";
            this.btGrid.Size = new System.Drawing.Size(110, 32);
            this.btGrid.TabIndex = 31;
            this.btGrid.Text = "&Grid";
            this.btGrid.UseVisualStyleBackColor = true;
            this.btGrid.Click += new System.EventHandler(this.btGrid_Click);
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = "openFileDialog";
            // 
            // btQueryBuilder
            // 
            this.btQueryBuilder.AccessibleDescription = "QueryBuilder";
            this.btQueryBuilder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btQueryBuilder.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btQueryBuilder.Location = new System.Drawing.Point(113, 775);
            this.btQueryBuilder.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.btQueryBuilder.Name = "btQueryBuilder";
            this.btQueryBuilder.Size = new System.Drawing.Size(179, 32);
            this.btQueryBuilder.TabIndex = 30;
            this.btQueryBuilder.Text = "&QueryBuilder";
            this.btQueryBuilder.UseVisualStyleBackColor = true;
            this.btQueryBuilder.Click += new System.EventHandler(this.btQueryBuilder_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 35000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // FormDesigner
            // 
            this.AccessibleDescription = "FormDesigner";
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1006, 812);
            this.Controls.Add(this.lbRefreshHint);
            this.Controls.Add(this.btGrid);
            this.Controls.Add(this.btQueryBuilder);
            this.Controls.Add(this.btView);
            this.Controls.Add(this.btApply);
            this.Controls.Add(this.btHelp);
            this.Controls.Add(this.btSave);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.tcMain);
            this.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.Name = "FormDesigner";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Form Designer";
            this.Load += new System.EventHandler(this.FormDesigner_Load);
            this.Shown += new System.EventHandler(this.FormDesigner_Shown);
            this.tcMain.ResumeLayout(false);
            this.tabForm.ResumeLayout(false);
            this.gpVersion.ResumeLayout(false);
            this.gpVersion.PerformLayout();
            this.gpHeaderDetails.ResumeLayout(false);
            this.gpHeaderDetails.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spFormDependencyOrder)).EndInit();
            this.tabFields.ResumeLayout(false);
            this.gpFieldDetails.ResumeLayout(false);
            this.gpFieldDetails.PerformLayout();
            this.gpFieldJoin.ResumeLayout(false);
            this.gpFieldJoin.PerformLayout();
            this.gpFieldJoinAdditional.ResumeLayout(false);
            this.gpFieldJoinAdditional.PerformLayout();
            this.tabStyle.ResumeLayout(false);
            this.tabStyle.PerformLayout();
            this.gpFormJavaScript.ResumeLayout(false);
            this.gpFormImage.ResumeLayout(false);
            this.gpFormImage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcStylingImage2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcStylingImage1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spFormDefaultHeight)).EndInit();
            this.gpFormTitleSection.ResumeLayout(false);
            this.gpFormTitleSection.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spFormDescFontSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spFormTitleFontSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spFormFontSizeDefault)).EndInit();
            this.gpFormSubmit.ResumeLayout(false);
            this.gpFormSubmit.PerformLayout();
            this.gpFormLink.ResumeLayout(false);
            this.gpFormLink.PerformLayout();
            this.tabSchedule.ResumeLayout(false);
            this.gpFormScheduleLimitModeNone.ResumeLayout(false);
            this.gpFormScheduleLimitModeNone.PerformLayout();
            this.gpFormScheduleDateRange.ResumeLayout(false);
            this.gpFormScheduleDateRange.PerformLayout();
            this.gpFormScheduleMode.ResumeLayout(false);
            this.gpFormScheduleMode.PerformLayout();
            this.gpFormScheduleDateLablesList.ResumeLayout(false);
            this.gpFormScheduleDateLablesList.PerformLayout();
            this.gpFormScheduleCustomDates.ResumeLayout(false);
            this.gpFormScheduleScheduledDates.ResumeLayout(false);
            this.gpFormScheduleScheduledDates.PerformLayout();
            this.gpFormScheduleMonth.ResumeLayout(false);
            this.gpFormScheduleMonth.PerformLayout();
            this.gpFormScheduleMonthDays.ResumeLayout(false);
            this.gpFormScheduleMonthDays.PerformLayout();
            this.gpFormScheduleWeekdays.ResumeLayout(false);
            this.gpFormScheduleWeekdays.PerformLayout();
            this.gpFormScheduleLimit.ResumeLayout(false);
            this.gpFormScheduleLimit.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spFormScheduleLimitRecordsPerDay)).EndInit();
            this.tabWorkflow.ResumeLayout(false);
            this.tabWorkflow.PerformLayout();
            this.gpFormWorkflowShowAttr.ResumeLayout(false);
            this.gpFormWorkflowShowAttr.PerformLayout();
            this.gpFormWorkflowWorkingRange.ResumeLayout(false);
            this.gpFormWorkflowWorkingRange.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spFormWorkflowRangeTo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spFormWorkflowRangeFrom)).EndInit();
            this.gpFormSubmissionPending.ResumeLayout(false);
            this.gpFormSubmissionPending.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spFormWorkflowPendingExpired)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spFormWorkflowPendingLate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spFormWorkflowPendingOverdue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spFormWorkflowPendingDue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spFormWorkflowPendingSoon)).EndInit();
            this.gpFormWorkflowOptions.ResumeLayout(false);
            this.gpFormWorkflowOptions.PerformLayout();
            this.gpFormWorkflowDelete.ResumeLayout(false);
            this.gpFormWorkflowDelete.PerformLayout();
            this.gpFormWorkflowCreateEdit.ResumeLayout(false);
            this.gpFormWorkflowCreateEdit.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.gpFormWorkflowAllowReview.ResumeLayout(false);
            this.gpFormWorkflowAllowReview.PerformLayout();
            this.gpFormSubmissionFinalization.ResumeLayout(false);
            this.gpFormSubmissionFinalization.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spFormWorkflowFinalExpired)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spFormWorkflowFinalLate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spFormWorkflowFinalOverdue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spFormWorkflowFinalDue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spFormWorkflowFinalSoon)).EndInit();
            this.tabSecurity.ResumeLayout(false);
            this.tabSecurity.PerformLayout();
            this.grSecurityRestrict.ResumeLayout(false);
            this.grSecurityRestrict.PerformLayout();
            this.tabAdmin.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.tabOther.ResumeLayout(false);
            this.gpReportPack.ResumeLayout(false);
            this.gpReportPack.PerformLayout();
            this.gpUrlLinks.ResumeLayout(false);
            this.gpUrlLinks.PerformLayout();
            this.gpFormCustomReport3.ResumeLayout(false);
            this.gpFormCustomReport3.PerformLayout();
            this.gpFormCustomReport2.ResumeLayout(false);
            this.gpFormCustomReport2.PerformLayout();
            this.gpFormCustomReport1.ResumeLayout(false);
            this.gpFormCustomReport1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
