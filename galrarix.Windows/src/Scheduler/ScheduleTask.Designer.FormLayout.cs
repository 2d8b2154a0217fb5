/*
 * Ends form setup: configures the final controls, adds the top-level ones to the form, then
 * resumes every layout suspended earlier.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace galrarix.Windows.Scheduler
{
	public partial class ScheduleTask : System.Windows.Forms.Form
	{
        private void InitializeComponentPart17()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScheduleTask));
			// 
			// btSystemPropertiesLookup
			// 
			this.btSystemPropertiesLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btSystemPropertiesLookup.Location = new System.Drawing.Point(291, 806);
			this.btSystemPropertiesLookup.Margin = new Padding(2);
			this.btSystemPropertiesLookup.Name = "btSystemPropertiesLookup";
			this.btSystemPropertiesLookup.Size = new System.Drawing.Size(157, 33);
			this.btSystemPropertiesLookup.TabIndex = 178;
			this.btSystemPropertiesLookup.Text = "System Properties";
			this.btSystemPropertiesLookup.UseVisualStyleBackColor = true;
			this.btSystemPropertiesLookup.Click += new System.EventHandler(this.btSystemPropertiesLookup_Click);
			// 
			// btFileResources
			// 
			this.btFileResources.AccessibleDescription = "Resources";
			this.btFileResources.AccessibleName = "";
			this.btFileResources.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btFileResources.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btFileResources.Location = new System.Drawing.Point(148, 806);
			this.btFileResources.Name = "btFileResources";
			this.btFileResources.Size = new System.Drawing.Size(133, 33);
			this.btFileResources.TabIndex = 96;
			this.btFileResources.Text = "Resources";
			this.toolTip1.SetToolTip(this.btFileResources, resources.GetString("btFileResources.ToolTip"));
			this.btFileResources.UseVisualStyleBackColor = true;
			this.btFileResources.Click += new System.EventHandler(this.btFileResources_Click);
			// 
			// toolTip1
			// 
			this.toolTip1.AutoPopDelay = 15000;
			this.toolTip1.InitialDelay = 300;
			this.toolTip1.ReshowDelay = 100;
			this.toolTip1.ShowAlways = true;
			this.toolTip1.UseAnimation = false;
			this.toolTip1.UseFading = false;
			// 
			// openFileDialog
			// 
			this.openFileDialog.FileName = "openFileDialog";
			// 
			// folderBrowserDialog
			// 
			this.folderBrowserDialog.RootFolder = System.Environment.SpecialFolder.Personal;
			// 
			// toolTip2
			// 
			this.toolTip2.AutoPopDelay = 15000;
			this.toolTip2.InitialDelay = 200;
			this.toolTip2.ReshowDelay = 200;
			this.toolTip2.ShowAlways = true;
			this.toolTip2.UseAnimation = false;
			this.toolTip2.UseFading = false;
			// 
			// prActionConnection
			// 
			this.prActionConnection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)));
			this.prActionConnection.ImageList = null;
			this.prActionConnection.Location = new System.Drawing.Point(8, 58);
			this.prActionConnection.Margin = new Padding(5);
			this.prActionConnection.Name = "prActionConnection";
			this.prActionConnection.Size = new System.Drawing.Size(447, 378);
			this.prActionConnection.TabIndex = 155;
			this.prActionConnection.TabStop = false;
			this.prActionConnection.Leave += new System.EventHandler(this.prActionConnection_Leave);
			// 
			// txActionJavaScriptScriptHighlight
			// 
			this.txActionJavaScriptScriptHighlight.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.txActionJavaScriptScriptHighlight.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txActionJavaScriptScriptHighlight.buffer = "";
			this.txActionJavaScriptScriptHighlight.Font = new System.Drawing.Font("Courier New", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txActionJavaScriptScriptHighlight.Location = new System.Drawing.Point(5, 42);
			this.txActionJavaScriptScriptHighlight.Margin = new Padding(5);
			this.txActionJavaScriptScriptHighlight.Name = "txActionJavaScriptScriptHighlight";
			this.txActionJavaScriptScriptHighlight.Size = new System.Drawing.Size(895, 405);
			this.txActionJavaScriptScriptHighlight.TabIndex = 172;
			this.txActionJavaScriptScriptHighlight.Load += new System.EventHandler(this.txActionJavaScriptScriptHighlight_Load);
			this.txActionJavaScriptScriptHighlight.Leave += new System.EventHandler(this.txActionJavaScriptScriptHighlight_Leave);

			// 
			// txActionNodeJsScript
			// 
			this.txActionNodeJsScript.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.txActionNodeJsScript.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txActionNodeJsScript.buffer = "";
			this.txActionNodeJsScript.Font = new System.Drawing.Font("Courier New", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txActionNodeJsScript.Location = new System.Drawing.Point(20, 135);
			this.txActionNodeJsScript.Margin = new Padding(5);
			this.txActionNodeJsScript.Name = "txActionNodeJsScript";
			this.txActionNodeJsScript.Size = new System.Drawing.Size(872, 306);
			this.txActionNodeJsScript.TabIndex = 181;
			this.txActionNodeJsScript.Load += new System.EventHandler(this.txActionNodeJsScript_Load);
			this.txActionNodeJsScript.Leave += new System.EventHandler(this.txActionNodeJsScript_Leave);

			// 
			// ScheduleTask
			// 
			this.AccessibleDescription = "ScheduleTask";
			this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(987, 843);
			this.Controls.Add(this.btFileResources);
			this.Controls.Add(this.btSystemPropertiesLookup);
			this.Controls.Add(this.btApply);
			this.Controls.Add(this.btHelp);
			this.Controls.Add(this.btSave);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.tcMain);
			this.Name = "ScheduleTask";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Schedule Task";
			this.Load += new System.EventHandler(this.ScheduleTask_Load);
			this.Shown += new System.EventHandler(this.ScheduleTask_Shown);
			this.Resize += new System.EventHandler(this.ScheduleTask_Resize);
			this.tcMain.ResumeLayout(false);
			this.tabGeneral.ResumeLayout(false);
			this.groupBox26.ResumeLayout(false);
			this.groupBox26.PerformLayout();
			this.gpTaskParameters.ResumeLayout(false);
			this.gpTaskParameters.PerformLayout();
			this.gpVersion.ResumeLayout(false);
			this.gpVersion.PerformLayout();
			this.gpTaskMain.ResumeLayout(false);
			this.gpTaskMain.PerformLayout();
			this.tabActions.ResumeLayout(false);
			this.gpActionDetails.ResumeLayout(false);
			this.gpActionDetails.PerformLayout();
			this.tabActionDetails.ResumeLayout(false);
			this.tabActionFiles.ResumeLayout(false);
			this.tabActionFiles.PerformLayout();
			this.gpActionFileFilterCritera.ResumeLayout(false);
			this.gpActionFileFilterCritera.PerformLayout();
			this.gpActionFileWait.ResumeLayout(false);
			this.gpActionFileWait.PerformLayout();
			this.groupBox6.ResumeLayout(false);
			this.groupBox6.PerformLayout();
			this.gpActionFileExists.ResumeLayout(false);
			this.gpActionFileExists.PerformLayout();
			this.groupBox11.ResumeLayout(false);
			this.groupBox11.PerformLayout();
			this.gpActionFileTo.ResumeLayout(false);
			this.gpActionFileTo.PerformLayout();
			this.tabActionPublisher.ResumeLayout(false);
			this.tabActionPublisher.PerformLayout();
			this.grActionPublisherPageMedia.ResumeLayout(false);
			this.grActionPublisherPageMedia.PerformLayout();
			this.tabActionPublisherCache.ResumeLayout(false);
			this.tabActionPublisherCache.PerformLayout();
			this.groupBox35.ResumeLayout(false);
			this.groupBox35.PerformLayout();
			this.tabActionSellarenlisedQuery.ResumeLayout(false);
			this.tabActionSellarenlisedQuery.PerformLayout();
			this.gpActionSellarenlisedQueryDbAction.ResumeLayout(false);
			this.gpActionSellarenlisedQueryDbAction.PerformLayout();
			this.gpActionSellarenlisedQueryTableMode.ResumeLayout(false);
			this.gpActionSellarenlisedQueryTableMode.PerformLayout();
			this.gpActionSellarenlisedQueryTableModeUpdateOptions.ResumeLayout(false);
			this.gpActionSellarenlisedQueryTableModeUpdateOptions.PerformLayout();
			this.tabActionExcel.ResumeLayout(false);
			this.tabActionExcel.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox27.ResumeLayout(false);
			this.groupBox27.PerformLayout();
			this.gpExcelDisplayContent.ResumeLayout(false);
			this.gpExcelDisplayContent.PerformLayout();
			this.tabActionWord.ResumeLayout(false);
			this.tabActionWord.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.tabActionTask.ResumeLayout(false);
			this.tabActionTask.PerformLayout();
			this.tabActionWriteback.ResumeLayout(false);
			this.tabActionWriteback.PerformLayout();
			this.groupBox25.ResumeLayout(false);
			this.groupBox25.PerformLayout();
			this.gpActionWritebackSource.ResumeLayout(false);
			this.gpActionWritebackSource.PerformLayout();
			this.grActionWritebackSourceCSVFile.ResumeLayout(false);
			this.grActionWritebackSourceCSVFile.PerformLayout();
			this.grActionWritebackSourceJsonFile.ResumeLayout(false);
			this.grActionWritebackSourceJsonFile.PerformLayout();
			this.grActionWritebackSourceSQL.ResumeLayout(false);
			this.grActionWritebackSourceQuery.ResumeLayout(false);
			this.grActionWritebackSourceQuery.PerformLayout();
			this.grActionWritebackSourceExcel.ResumeLayout(false);
			this.grActionWritebackSourceExcel.PerformLayout();
			this.grActionWritebackSourceJsonTaskParam.ResumeLayout(false);
			this.grActionWritebackSourceJsonTaskParam.PerformLayout();
			this.gpActionWritebackDelete.ResumeLayout(false);
			this.gpActionWritebackDelete.PerformLayout();
			this.tabActionCommandLine.ResumeLayout(false);
			this.tabActionCommandLine.PerformLayout();
			this.tabActionFolder.ResumeLayout(false);
			this.tabActionFolder.PerformLayout();
			this.gpActionFolderTo.ResumeLayout(false);
			this.gpActionFolderTo.PerformLayout();
			this.tabActionEmail.ResumeLayout(false);
			this.tabActionEmail.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.tabActionQueryCombinations.ResumeLayout(false);
			this.tabActionQueryCombinations.PerformLayout();
			this.tabActionWait.ResumeLayout(false);
			this.tabActionWait.PerformLayout();
			this.tabActionWebPage.ResumeLayout(false);
			this.tabActionWebPage.PerformLayout();
			this.gpActionWebPageChromeHeadless.ResumeLayout(false);
			this.gpActionWebPageChromeHeadless.PerformLayout();
			this.gpActionWebPageChromeTypePDFOptions.ResumeLayout(false);
			this.gpActionWebPageChromeTypePDFOptions.PerformLayout();
			this.gpActionWebPageChromeTypeImageOptions.ResumeLayout(false);
			this.gpActionWebPageChromeTypeImageOptions.PerformLayout();
			this.gpActionWebPageAuthentication.ResumeLayout(false);
			this.gpActionWebPageAuthentication.PerformLayout();
			this.gpActionWebPageUrlParams.ResumeLayout(false);
			this.gpActionWebPageUrlParams.PerformLayout();
			this.groupBox5.ResumeLayout(false);
			this.groupBox5.PerformLayout();
			this.gpActionWebPageHeaderContent.ResumeLayout(false);
			this.gpActionWebPageHeaderContent.PerformLayout();
			this.gpActionWebPageMethod.ResumeLayout(false);
			this.gpActionWebPageMethod.PerformLayout();
			this.tabActionQuery.ResumeLayout(false);
			this.tabActionQuery.PerformLayout();
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			this.tabActionProcess.ResumeLayout(false);
			this.tabActionProcess.PerformLayout();
			this.tabActionPdfMerge.ResumeLayout(false);
			this.tabActionPdfMerge.PerformLayout();
			this.tabActionBackup.ResumeLayout(false);
			this.tabActionBackup.PerformLayout();
			this.tabActionLogMessage.ResumeLayout(false);
			this.tabActionLogMessage.PerformLayout();
			this.tabActionSQL.ResumeLayout(false);
			this.tabActionSQL.PerformLayout();
			this.tabActionPowerShell.ResumeLayout(false);
			this.tabActionPowerShell.PerformLayout();
			this.tabActionJavaScript.ResumeLayout(false);
			this.tabActionJavaScript.PerformLayout();
			this.gpActionJavaScriptLogging.ResumeLayout(false);
			this.gpActionJavaScriptLogging.PerformLayout();
			this.tabActionNodeJs.ResumeLayout(false);
			this.tabActionNodeJs.PerformLayout();
			this.tabActionWebHooks.ResumeLayout(false);
			this.tabActionWebHooks.PerformLayout();
			this.grActionWebhookPostData.ResumeLayout(false);
			this.grActionWebhookPostData.PerformLayout();
			this.groupBox14.ResumeLayout(false);
			this.groupBox14.PerformLayout();
			this.groupBox13.ResumeLayout(false);
			this.groupBox13.PerformLayout();
			this.tabActionMqttServer.ResumeLayout(false);
			this.tabActionMqttServer.PerformLayout();
			this.gpActionMqttServerRequireSignOn.ResumeLayout(false);
			this.gpActionMqttServerRequireSignOn.PerformLayout();
			this.tabActionMqttClient.ResumeLayout(false);
			this.tabActionMqttClient.PerformLayout();
			this.groupBox10.ResumeLayout(false);
			this.groupBox10.PerformLayout();
			this.tabActionGoto.ResumeLayout(false);
			this.tabActionGoto.PerformLayout();
			this.groupBox9.ResumeLayout(false);
			this.groupBox9.PerformLayout();
			this.tabActionExit.ResumeLayout(false);
			this.tabActionExit.PerformLayout();
			this.tabActionFTP.ResumeLayout(false);
			this.tabActionFTP.PerformLayout();
			this.groupBox12.ResumeLayout(false);
			this.groupBox12.PerformLayout();
			this.tabActionMicrosoftTeams.ResumeLayout(false);
			this.grActionMsTeamsMethodAdvanced.ResumeLayout(false);
			this.grActionMsTeamsMethodAdvanced.PerformLayout();
			this.grActionMsTeamsMethodBasic.ResumeLayout(false);
			this.grActionMsTeamsMethodBasic.PerformLayout();
			this.groupBox18.ResumeLayout(false);
			this.groupBox18.PerformLayout();
			this.groupBox17.ResumeLayout(false);
			this.groupBox17.PerformLayout();
			this.groupBox16.ResumeLayout(false);
			this.groupBox16.PerformLayout();
			this.tabActionOfficeAsService.ResumeLayout(false);
			this.groupBox19.ResumeLayout(false);
			this.groupBox19.PerformLayout();
			this.groupBox21.ResumeLayout(false);
			this.groupBox21.PerformLayout();
			this.groupBox20.ResumeLayout(false);
			this.groupBox20.PerformLayout();
			this.groupBox15.ResumeLayout(false);
			this.groupBox15.PerformLayout();
			this.tabActionOCR.ResumeLayout(false);
			this.grActionOcrOutput.ResumeLayout(false);
			this.grActionOcrOutput.PerformLayout();
			this.groupBox28.ResumeLayout(false);
			this.groupBox28.PerformLayout();
			this.grActionOcrOptions.ResumeLayout(false);
			this.grActionOcrOptions.PerformLayout();
			this.grActionOcrSource.ResumeLayout(false);
			this.grActionOcrSource.PerformLayout();
			this.tabActionFileToText.ResumeLayout(false);
			this.groupBox32.ResumeLayout(false);
			this.groupBox32.PerformLayout();
			this.groupBox31.ResumeLayout(false);
			this.groupBox31.PerformLayout();
			this.groupBox33.ResumeLayout(false);
			this.groupBox33.PerformLayout();
			this.tabTriggers.ResumeLayout(false);
			this.tabTriggers.PerformLayout();
			this.gpTriggerDetails.ResumeLayout(false);
			this.gpTriggerDetails.PerformLayout();
			this.gpTriggerStartTime.ResumeLayout(false);
			this.gpTriggerStartTime.PerformLayout();
			this.gpTriggerExpiresOn.ResumeLayout(false);
			this.tabTriggerDetails.ResumeLayout(false);
			this.tabDaily.ResumeLayout(false);
			this.tabDaily.PerformLayout();
			this.tabWeekly.ResumeLayout(false);
			this.tabWeekly.PerformLayout();
			this.tabMonthly.ResumeLayout(false);
			this.tabMonthly.PerformLayout();
			this.gpTriggerMonthlyOn.ResumeLayout(false);
			this.gpTriggerMonthlyOn.PerformLayout();
			this.gpTriggerMonthlyDays.ResumeLayout(false);
			this.gpTriggerMonthlyDays.PerformLayout();
			this.tabOnEvent.ResumeLayout(false);
			this.tabOnEvent.PerformLayout();
			this.tabServiceTimer.ResumeLayout(false);
			this.tabServiceTimer.PerformLayout();
			this.gpTriggerServiceTimerMonth.ResumeLayout(false);
			this.gpTriggerServiceTimerMonth.PerformLayout();
			this.gpTriggerServiceTimerDaily.ResumeLayout(false);
			this.gpTriggerServiceTimerDaily.PerformLayout();
			this.gpTriggerServiceTimerMonthDays.ResumeLayout(false);
			this.gpTriggerServiceTimerMonthDays.PerformLayout();
			this.gpTriggerServiceTimerWeekdays.ResumeLayout(false);
			this.gpTriggerServiceTimerWeekdays.PerformLayout();
			this.gpTriggerServiceTimerInterval.ResumeLayout(false);
			this.gpTriggerServiceTimerInterval.PerformLayout();
			this.gpTriggerServiceTimerIntervalTimeRange.ResumeLayout(false);
			this.gpTriggerServiceTimerIntervalTimeRange.PerformLayout();
			this.tabMessageQueue.ResumeLayout(false);
			this.tabMessageQueue.PerformLayout();
			this.groupBox8.ResumeLayout(false);
			this.groupBox8.PerformLayout();
			this.groupBox7.ResumeLayout(false);
			this.groupBox7.PerformLayout();
			this.tabFileSystemChange.ResumeLayout(false);
			this.tabFileSystemChange.PerformLayout();
			this.groupBox30.ResumeLayout(false);
			this.groupBox30.PerformLayout();
			this.groupBox29.ResumeLayout(false);
			this.groupBox29.PerformLayout();
			this.tabSecurity.ResumeLayout(false);
			this.tabSecurity.PerformLayout();
			this.groupBox34.ResumeLayout(false);
			this.groupBox34.PerformLayout();
			this.gpAllowQueryExecute.ResumeLayout(false);
			this.gpAllowQueryExecute.PerformLayout();
			this.gpRunWinTaskAs.ResumeLayout(false);
			this.gpRunWinTaskAs.PerformLayout();
			this.grUseThisAccount.ResumeLayout(false);
			this.grUseThisAccount.PerformLayout();
			this.gpSecurity.ResumeLayout(false);
			this.gpSecurity.PerformLayout();
			this.gpRunAs.ResumeLayout(false);
			this.gpRunAs.PerformLayout();
			this.tabDevelopers.ResumeLayout(false);
			this.gpSecurityWebhooks.ResumeLayout(false);
			this.groupBox24.ResumeLayout(false);
			this.groupBox24.PerformLayout();
			this.groupBox23.ResumeLayout(false);
			this.groupBox23.PerformLayout();
			this.groupBox22.ResumeLayout(false);
			this.groupBox22.PerformLayout();
			this.grWebhookGET.ResumeLayout(false);
			this.grWebhookGET.PerformLayout();
			this.tabHistory.ResumeLayout(false);
			this.tabHistory.PerformLayout();
			this.gpHistory.ResumeLayout(false);
			this.gpHistory.PerformLayout();
			this.grHistoryClearOptions.ResumeLayout(false);
			this.grHistoryClearOptions.PerformLayout();
			this.gpOnError.ResumeLayout(false);
			this.gpOnError.PerformLayout();
			this.ResumeLayout(false);
		}
    }
}
