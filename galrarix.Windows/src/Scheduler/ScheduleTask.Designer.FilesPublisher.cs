namespace galrarix.Windows.Scheduler
{
    partial class ScheduleTask
    {
        private void InitializeComponentPart3()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScheduleTask));
            this.btActionType.Click += new System.EventHandler(this.btActionType_Click);
            // 
            // imageListMain
            // 
            this.imageListMain.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageListMain.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListMain.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // ckActionIgnoreErrors
            // 
            this.ckActionIgnoreErrors.AccessibleDescription = "IgnoreErrors";
            this.ckActionIgnoreErrors.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ckActionIgnoreErrors.AutoSize = true;
            this.ckActionIgnoreErrors.Checked = true;
            this.ckActionIgnoreErrors.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckActionIgnoreErrors.Location = new System.Drawing.Point(627, 12);
            this.ckActionIgnoreErrors.Name = "ckActionIgnoreErrors";
            this.ckActionIgnoreErrors.Size = new System.Drawing.Size(113, 21);
            this.ckActionIgnoreErrors.TabIndex = 63;
            this.ckActionIgnoreErrors.Text = "Ignore Errors";
            this.toolTip1.SetToolTip(this.ckActionIgnoreErrors, "Ignore errors and continue to the next action.\r\nNormally errors are logged in Hi" +
        "story but they will not be logged if Ignored unless the General/Options/Errors " +
        "Category is set.");
            this.ckActionIgnoreErrors.UseVisualStyleBackColor = true;
            this.ckActionIgnoreErrors.CheckedChanged += new System.EventHandler(this.ckActionIgnoreErrors_CheckedChanged);
            // 
            // btActionConditional
            // 
            this.btActionConditional.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btActionConditional.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionConditional.Location = new System.Drawing.Point(924, 64);
            this.btActionConditional.Name = "btActionConditional";
            this.btActionConditional.Size = new System.Drawing.Size(37, 22);
            this.btActionConditional.TabIndex = 62;
            this.btActionConditional.Text = "...";
            this.btActionConditional.UseVisualStyleBackColor = true;
            this.btActionConditional.Click += new System.EventHandler(this.btActionConditional_Click);
            // 
            // txActionConditional
            // 
            this.txActionConditional.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txActionConditional.FormattingEnabled = true;
            this.txActionConditional.Items.AddRange(new object[] {
            "",
            "( Val( {%Over90DaysAmount}) > 1000 and Val( {%CreditLimit} ) < 900 )",
            "IIF( Left( \"{%CodeCenter}\",2)=\"AB\" and Val( {%BudgetRemaining} ) < 0 , true , fa" +
                "lse )",
            "IIF( ( Val( {%Over90DaysAmount} )< 1000 ,\"<EXIT>\",\"\" )",
            "IIF( Val( {%Over90DaysAmount} ) < 1000 ,\"<CONTINUE>\",\"\" )",
            "IIF( Left( \"{%CostCode}\",3) <> \"A100\" ,\"<CONTINUE>\",\"\" )",
            "IIF( JSONNamedValue( \"{_Task.Param.WritebackStatus}\",\"errorMessageGeneral\")<>\"\"" +
                ", True, False )"});
            this.txActionConditional.Location = new System.Drawing.Point(509, 62);
            this.txActionConditional.Name = "txActionConditional";
            this.txActionConditional.Size = new System.Drawing.Size(409, 24);
            this.txActionConditional.TabIndex = 70;
            this.txActionConditional.SelectedIndexChanged += new System.EventHandler(this.txActionConditional_SelectedIndexChanged);
            this.txActionConditional.TextChanged += new System.EventHandler(this.txActionConditional_TextChanged);
            // 
            // label12
            // 
            this.label12.AccessibleDescription = "FunctionConditional";
            this.label12.Location = new System.Drawing.Point(370, 67);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(128, 17);
            this.label12.TabIndex = 31;
            this.label12.Text = "Conditional";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolTip1.SetToolTip(this.label12, resources.GetString("label12.ToolTip"));
            // 
            // tabActionDetails
            // 
            this.tabActionDetails.AccessibleDescription = "";
            this.tabActionDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabActionDetails.Controls.Add(this.tabActionFiles);
            this.tabActionDetails.Controls.Add(this.tabActionPublisher);
            this.tabActionDetails.Controls.Add(this.tabActionPublisherCache);
            this.tabActionDetails.Controls.Add(this.tabActionSellarenlisedQuery);
            this.tabActionDetails.Controls.Add(this.tabActionExcel);
            this.tabActionDetails.Controls.Add(this.tabActionWord);
            this.tabActionDetails.Controls.Add(this.tabActionTask);
            this.tabActionDetails.Controls.Add(this.tabActionWriteback);
            this.tabActionDetails.Controls.Add(this.tabActionCommandLine);
            this.tabActionDetails.Controls.Add(this.tabActionFolder);
            this.tabActionDetails.Controls.Add(this.tabActionEmail);
            this.tabActionDetails.Controls.Add(this.tabActionQueryCombinations);
            this.tabActionDetails.Controls.Add(this.tabActionWait);
            this.tabActionDetails.Controls.Add(this.tabActionWebPage);
            this.tabActionDetails.Controls.Add(this.tabActionQuery);
            this.tabActionDetails.Controls.Add(this.tabActionProcess);
            this.tabActionDetails.Controls.Add(this.tabActionPdfMerge);
            this.tabActionDetails.Controls.Add(this.tabActionBackup);
            this.tabActionDetails.Controls.Add(this.tabActionLogMessage);
            this.tabActionDetails.Controls.Add(this.tabActionSQL);
            this.tabActionDetails.Controls.Add(this.tabActionPowerShell);
            this.tabActionDetails.Controls.Add(this.tabActionJavaScript);
            this.tabActionDetails.Controls.Add(this.tabActionNodeJs);
            this.tabActionDetails.Controls.Add(this.tabActionWebHooks);
            this.tabActionDetails.Controls.Add(this.tabActionMqttServer);
            this.tabActionDetails.Controls.Add(this.tabActionMqttClient);
            this.tabActionDetails.Controls.Add(this.tabActionGoto);
            this.tabActionDetails.Controls.Add(this.tabActionExit);
            this.tabActionDetails.Controls.Add(this.tabActionFTP);
            this.tabActionDetails.Controls.Add(this.tabActionMicrosoftTeams);
            this.tabActionDetails.Controls.Add(this.tabActionOfficeAsService);
            this.tabActionDetails.Controls.Add(this.tabActionOCR);
            this.tabActionDetails.Controls.Add(this.tabActionFileToText);
            this.tabActionDetails.Controls.Add(this.tabActionUserSync);
            this.tabActionDetails.Location = new System.Drawing.Point(6, 93);
            this.tabActionDetails.Name = "tabActionDetails";
            this.tabActionDetails.SelectedIndex = 0;
            this.tabActionDetails.ShowToolTips = true;
            this.tabActionDetails.Size = new System.Drawing.Size(958, 477);
            this.tabActionDetails.TabIndex = 30;
            // 
            // tabActionFiles
            // 
            this.tabActionFiles.AccessibleDescription = "File";
            this.tabActionFiles.Controls.Add(this.gpActionFileFilterCritera);
            this.tabActionFiles.Controls.Add(this.gpActionFileWait);
            this.tabActionFiles.Controls.Add(this.ckActionFileWildCard);
            this.tabActionFiles.Controls.Add(this.gpActionFileExists);
            this.tabActionFiles.Controls.Add(this.btActionFileLookup);
            this.tabActionFiles.Controls.Add(this.btActionFileLookupFile);
            this.tabActionFiles.Controls.Add(this.lbActionFile);
            this.tabActionFiles.Controls.Add(this.txActionFile);
            this.tabActionFiles.Controls.Add(this.gpActionFileTo);
            this.tabActionFiles.Location = new System.Drawing.Point(4, 25);
            this.tabActionFiles.Name = "tabActionFiles";
            this.tabActionFiles.Size = new System.Drawing.Size(950, 448);
            this.tabActionFiles.TabIndex = 7;
            this.tabActionFiles.Text = "Files";
            this.tabActionFiles.UseVisualStyleBackColor = true;
            // 
            // gpActionFileFilterCritera
            // 
            this.gpActionFileFilterCritera.AccessibleDescription = "FilterCriteria";
            this.gpActionFileFilterCritera.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpActionFileFilterCritera.Controls.Add(this.txActionFileCriteriaOlderThan);
            this.gpActionFileFilterCritera.Controls.Add(this.label186);
            this.gpActionFileFilterCritera.Controls.Add(this.txActionFileCriteriaSizeLessOrEqualTo);
            this.gpActionFileFilterCritera.Controls.Add(this.opActionFileCriteriaSizeLessOrEqualTo);
            this.gpActionFileFilterCritera.Controls.Add(this.opActionFileCriteriaNone);
            this.gpActionFileFilterCritera.Controls.Add(this.label185);
            this.gpActionFileFilterCritera.Controls.Add(this.txActionFileCriteriaSizeGreaterOrEqualTo);
            this.gpActionFileFilterCritera.Controls.Add(this.opActionFileCriteriaSizeGreaterOrEqualTo);
            this.gpActionFileFilterCritera.Controls.Add(this.btActionFileCriteriaOlderThan);
            this.gpActionFileFilterCritera.Controls.Add(this.opActionFileCriteriaOlderThan);
            this.gpActionFileFilterCritera.Location = new System.Drawing.Point(330, 30);
            this.gpActionFileFilterCritera.Name = "gpActionFileFilterCritera";
            this.gpActionFileFilterCritera.Size = new System.Drawing.Size(579, 187);
            this.gpActionFileFilterCritera.TabIndex = 73;
            this.gpActionFileFilterCritera.TabStop = false;
            this.gpActionFileFilterCritera.Text = "Filter Criteria";
            this.gpActionFileFilterCritera.Visible = false;
            // 
            // txActionFileCriteriaOlderThan
            // 
            this.txActionFileCriteriaOlderThan.FormattingEnabled = true;
            this.txActionFileCriteriaOlderThan.Items.AddRange(new object[] {
            "_Expression( Today() )",
            "_Expression( DateAddMinutes( Now() , -5 ) )",
            "_Expression( DateAddMinutes( Now() , -30 ) )",
            "_Expression( DateAddMinutes( Now() , -60 ) )",
            "_Expression( DateAddHours( Now() , -3 ) )",
            "_Expression( DateAddHours( Now() , -12 ) )",
            "_Expression( DateAddDays( Now() , -1 ) )",
            "_Expression( DateAddDays( Now() , -7 ) )",
            "_Expression( DateAddDays( Now() , -30 ) )",
            "_Expression( DateAddMonths( Now() , -3 ) )",
            "_Expression( DateAddMonths( Now() , -12 ) )"});
            this.txActionFileCriteriaOlderThan.Location = new System.Drawing.Point(87, 86);
            this.txActionFileCriteriaOlderThan.Name = "txActionFileCriteriaOlderThan";
            this.txActionFileCriteriaOlderThan.Size = new System.Drawing.Size(413, 24);
            this.txActionFileCriteriaOlderThan.TabIndex = 91;
            this.toolTip1.SetToolTip(this.txActionFileCriteriaOlderThan, resources.GetString("txActionFileCriteriaOlderThan.ToolTip"));
            this.txActionFileCriteriaOlderThan.SelectedIndexChanged += new System.EventHandler(this.txActionFileCriteriaOlderThan_SelectedIndexChanged);
            this.txActionFileCriteriaOlderThan.TextChanged += new System.EventHandler(this.txActionFileCriteriaOlderThan_TextChanged);
            // 
            // label186
            // 
            this.label186.AccessibleDescription = "";
            this.label186.AutoSize = true;
            this.label186.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label186.Location = new System.Drawing.Point(173, 143);
            this.label186.Name = "label186";
            this.label186.Size = new System.Drawing.Size(29, 20);
            this.label186.TabIndex = 90;
            this.label186.Text = "<=";
            // 
            // txActionFileCriteriaSizeLessOrEqualTo
            // 
            this.txActionFileCriteriaSizeLessOrEqualTo.AccessibleDescription = "";
            this.txActionFileCriteriaSizeLessOrEqualTo.Location = new System.Drawing.Point(213, 143);
            this.txActionFileCriteriaSizeLessOrEqualTo.Name = "txActionFileCriteriaSizeLessOrEqualTo";
            this.txActionFileCriteriaSizeLessOrEqualTo.Size = new System.Drawing.Size(177, 22);
            this.txActionFileCriteriaSizeLessOrEqualTo.TabIndex = 89;
            this.toolTip1.SetToolTip(this.txActionFileCriteriaSizeLessOrEqualTo, "File size\r\n\r\n2048  or 2.5k or 2.5m etc");
            this.txActionFileCriteriaSizeLessOrEqualTo.TextChanged += new System.EventHandler(this.txActionFileCriteriaSizeLessOrEqualTo_TextChanged);
            // 
            // opActionFileCriteriaSizeLessOrEqualTo
            // 
            this.opActionFileCriteriaSizeLessOrEqualTo.AccessibleDescription = "FileSize";
            this.opActionFileCriteriaSizeLessOrEqualTo.AutoSize = true;
            this.opActionFileCriteriaSizeLessOrEqualTo.Location = new System.Drawing.Point(30, 143);
            this.opActionFileCriteriaSizeLessOrEqualTo.Name = "opActionFileCriteriaSizeLessOrEqualTo";
            this.opActionFileCriteriaSizeLessOrEqualTo.Size = new System.Drawing.Size(82, 21);
            this.opActionFileCriteriaSizeLessOrEqualTo.TabIndex = 88;
            this.opActionFileCriteriaSizeLessOrEqualTo.TabStop = true;
            this.opActionFileCriteriaSizeLessOrEqualTo.Text = "File Size";
            this.toolTip1.SetToolTip(this.opActionFileCriteriaSizeLessOrEqualTo, "Only if the file size is greater than or equal to this number then execute.\r\n\r\n" +
        "e.g.\r\n\r\n1024\r\n\r\nor\r\n\r\n0");
            this.opActionFileCriteriaSizeLessOrEqualTo.UseVisualStyleBackColor = true;
            this.opActionFileCriteriaSizeLessOrEqualTo.CheckedChanged += new System.EventHandler(this.opActionFileCriteriaSizeLessOrEqualTo_CheckedChanged);
            // 
            // opActionFileCriteriaNone
            // 
            this.opActionFileCriteriaNone.AccessibleDescription = "FunctionNone";
            this.opActionFileCriteriaNone.AutoSize = true;
            this.opActionFileCriteriaNone.Location = new System.Drawing.Point(30, 30);
            this.opActionFileCriteriaNone.Name = "opActionFileCriteriaNone";
            this.opActionFileCriteriaNone.Size = new System.Drawing.Size(63, 21);
            this.opActionFileCriteriaNone.TabIndex = 87;
            this.opActionFileCriteriaNone.TabStop = true;
            this.opActionFileCriteriaNone.Text = "None";
            this.opActionFileCriteriaNone.UseVisualStyleBackColor = true;
            this.opActionFileCriteriaNone.CheckedChanged += new System.EventHandler(this.opActionFileCriteriaNone_CheckedChanged);
            // 
            // label185
            // 
            this.label185.AccessibleDescription = "";
            this.label185.AutoSize = true;
            this.label185.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label185.Location = new System.Drawing.Point(173, 116);
            this.label185.Name = "label185";
            this.label185.Size = new System.Drawing.Size(29, 20);
            this.label185.TabIndex = 86;
            this.label185.Text = ">=";
            // 
            // txActionFileCriteriaSizeGreaterOrEqualTo
            // 
            this.txActionFileCriteriaSizeGreaterOrEqualTo.AccessibleDescription = "";
            this.txActionFileCriteriaSizeGreaterOrEqualTo.Location = new System.Drawing.Point(213, 116);
            this.txActionFileCriteriaSizeGreaterOrEqualTo.Name = "txActionFileCriteriaSizeGreaterOrEqualTo";
            this.txActionFileCriteriaSizeGreaterOrEqualTo.Size = new System.Drawing.Size(177, 22);
            this.txActionFileCriteriaSizeGreaterOrEqualTo.TabIndex = 85;
            this.toolTip1.SetToolTip(this.txActionFileCriteriaSizeGreaterOrEqualTo, "File size\r\n\r\n2048  or 2.5k or 2.5m etc");
            this.txActionFileCriteriaSizeGreaterOrEqualTo.TextChanged += new System.EventHandler(this.txActionFileCriteriaSizeGreaterOrEqualTo_TextChanged);
            // 
            // opActionFileCriteriaSizeGreaterOrEqualTo
            // 
            this.opActionFileCriteriaSizeGreaterOrEqualTo.AccessibleDescription = "FileSize";
            this.opActionFileCriteriaSizeGreaterOrEqualTo.AutoSize = true;
            this.opActionFileCriteriaSizeGreaterOrEqualTo.Location = new System.Drawing.Point(30, 116);
            this.opActionFileCriteriaSizeGreaterOrEqualTo.Name = "opActionFileCriteriaSizeGreaterOrEqualTo";
            this.opActionFileCriteriaSizeGreaterOrEqualTo.Size = new System.Drawing.Size(82, 21);
            this.opActionFileCriteriaSizeGreaterOrEqualTo.TabIndex = 84;
            this.opActionFileCriteriaSizeGreaterOrEqualTo.TabStop = true;
            this.opActionFileCriteriaSizeGreaterOrEqualTo.Text = "File Size";
            this.toolTip1.SetToolTip(this.opActionFileCriteriaSizeGreaterOrEqualTo, "Only if the file size is less than or equal to this number then execute.\r\n\r\ne.g" +
        ".\r\n\r\n1024\r\n\r\nor\r\n\r\n0");
            this.opActionFileCriteriaSizeGreaterOrEqualTo.UseVisualStyleBackColor = true;
            this.opActionFileCriteriaSizeGreaterOrEqualTo.CheckedChanged += new System.EventHandler(this.opActionFileCriteriaSizeGreaterOrEqualTo_CheckedChanged);
            // 
            // btActionFileCriteriaOlderThan
            // 
            this.btActionFileCriteriaOlderThan.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionFileCriteriaOlderThan.Location = new System.Drawing.Point(506, 86);
            this.btActionFileCriteriaOlderThan.Name = "btActionFileCriteriaOlderThan";
            this.btActionFileCriteriaOlderThan.Size = new System.Drawing.Size(37, 25);
            this.btActionFileCriteriaOlderThan.TabIndex = 83;
            this.btActionFileCriteriaOlderThan.Text = "...";
            this.btActionFileCriteriaOlderThan.UseVisualStyleBackColor = true;
            this.btActionFileCriteriaOlderThan.Click += new System.EventHandler(this.btActionFileCriteriaOlderThan_Click);
            // 
            // opActionFileCriteriaOlderThan
            // 
            this.opActionFileCriteriaOlderThan.AccessibleDescription = "FileDateTimeIsOlderThan";
            this.opActionFileCriteriaOlderThan.AutoSize = true;
            this.opActionFileCriteriaOlderThan.Location = new System.Drawing.Point(30, 59);
            this.opActionFileCriteriaOlderThan.Name = "opActionFileCriteriaOlderThan";
            this.opActionFileCriteriaOlderThan.Size = new System.Drawing.Size(195, 21);
            this.opActionFileCriteriaOlderThan.TabIndex = 81;
            this.opActionFileCriteriaOlderThan.TabStop = true;
            this.opActionFileCriteriaOlderThan.Text = "File date time is older than";
            this.opActionFileCriteriaOlderThan.UseVisualStyleBackColor = true;
            this.opActionFileCriteriaOlderThan.CheckedChanged += new System.EventHandler(this.opActionFileCriteriaOlderThan_CheckedChanged);
            // 
            // gpActionFileWait
            // 
            this.gpActionFileWait.AccessibleDescription = "DataSettings";
            this.gpActionFileWait.Controls.Add(this.groupBox6);
            this.gpActionFileWait.Controls.Add(this.txActionFileWaitChangeSecs);
            this.gpActionFileWait.Controls.Add(this.label102);
            this.gpActionFileWait.Controls.Add(this.txActionFileWaitMaxSize);
            this.gpActionFileWait.Controls.Add(this.label100);
            this.gpActionFileWait.Location = new System.Drawing.Point(713, 2);
            this.gpActionFileWait.Margin = new System.Windows.Forms.Padding(2);
            this.gpActionFileWait.Name = "gpActionFileWait";
            this.gpActionFileWait.Padding = new System.Windows.Forms.Padding(2);
            this.gpActionFileWait.Size = new System.Drawing.Size(682, 252);
            this.gpActionFileWait.TabIndex = 71;
            this.gpActionFileWait.TabStop = false;
            this.gpActionFileWait.Text = "Settings";
            this.gpActionFileWait.Visible = false;
            // 
            // groupBox6
            // 
            this.groupBox6.AccessibleDescription = "WaitSecondsTimeout";
            this.groupBox6.Controls.Add(this.label101);
            this.groupBox6.Controls.Add(this.txActionFileWaitAction);
            this.groupBox6.Controls.Add(this.txActionFileWaitMaxTimeoutSec);
            this.groupBox6.Location = new System.Drawing.Point(37, 147);
            this.groupBox6.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox6.Size = new System.Drawing.Size(492, 82);
            this.groupBox6.TabIndex = 6;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "Seconds to wait before timing out";
            // 
            // label101
            // 
            this.label101.AccessibleDescription = "ActionExit";
            this.label101.AutoSize = true;
            this.label101.Location = new System.Drawing.Point(262, 20);
            this.label101.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label101.Name = "label101";
            this.label101.Size = new System.Drawing.Size(73, 17);
            this.label101.TabIndex = 5;
            this.label101.Text = "Exit Action";
            this.toolTip1.SetToolTip(this.label101, "Determine the action to take If the timeout is reached and the file still does no" +
        "t exists or is under the minimum size.");
            // 
            // txActionFileWaitAction
            // 
            this.txActionFileWaitAction.AutoCompleteCustomSource.AddRange(new string[] {
            "ERROR",
            "CONTINUE",
            "EXIT"});
            this.txActionFileWaitAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.txActionFileWaitAction.FormattingEnabled = true;
            this.txActionFileWaitAction.Items.AddRange(new object[] {
            "ERROR",
            "CONTINUE",
            "EXIT"});
            this.txActionFileWaitAction.Location = new System.Drawing.Point(263, 38);
            this.txActionFileWaitAction.Margin = new System.Windows.Forms.Padding(2);
            this.txActionFileWaitAction.Name = "txActionFileWaitAction";
            this.txActionFileWaitAction.Size = new System.Drawing.Size(179, 24);
            this.txActionFileWaitAction.TabIndex = 4;
            this.txActionFileWaitAction.SelectedIndexChanged += new System.EventHandler(this.txActionFileWaitAction_SelectedIndexChanged);
            // 
            // txActionFileWaitMaxTimeoutSec
            // 
            this.txActionFileWaitMaxTimeoutSec.AccessibleDescription = "WaitSecondsTimeout";
            this.txActionFileWaitMaxTimeoutSec.Location = new System.Drawing.Point(20, 38);
            this.txActionFileWaitMaxTimeoutSec.Margin = new System.Windows.Forms.Padding(2);
            this.txActionFileWaitMaxTimeoutSec.Name = "txActionFileWaitMaxTimeoutSec";
            this.txActionFileWaitMaxTimeoutSec.Size = new System.Drawing.Size(112, 22);
            this.txActionFileWaitMaxTimeoutSec.TabIndex = 3;
            this.toolTip1.SetToolTip(this.txActionFileWaitMaxTimeoutSec, "The total number of seconds to wait before timing out.\r\n\r\nThe default is 120 sec" +
        "onds.");
            this.txActionFileWaitMaxTimeoutSec.TextChanged += new System.EventHandler(this.txActionFileWaitMaxTimeoutSec_TextChanged);
            // 
            // txActionFileWaitChangeSecs
            // 
            this.txActionFileWaitChangeSecs.AccessibleDescription = "WaitSecondsTimeout";
            this.txActionFileWaitChangeSecs.Location = new System.Drawing.Point(37, 122);
            this.txActionFileWaitChangeSecs.Margin = new System.Windows.Forms.Padding(2);
            this.txActionFileWaitChangeSecs.Name = "txActionFileWaitChangeSecs";
            this.txActionFileWaitChangeSecs.Size = new System.Drawing.Size(112, 22);
            this.txActionFileWaitChangeSecs.TabIndex = 5;
            this.txActionFileWaitChangeSecs.TextChanged += new System.EventHandler(this.txActionFileWaitChangeSecs_TextChanged);
            // 
            // label102
            // 
            this.label102.AccessibleDescription = "WaitSecondsTimeoutFileChangeInSize";
            this.label102.AutoSize = true;
            this.label102.Location = new System.Drawing.Point(32, 97);
            this.label102.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label102.Name = "label102";
            this.label102.Size = new System.Drawing.Size(294, 17);
            this.label102.TabIndex = 4;
            this.label102.Text = "Seconds to wait to see if the file size changes";
            this.toolTip1.SetToolTip(this.label102, resources.GetString("label102.ToolTip"));
            // 
            // txActionFileWaitMaxSize
            // 
            this.txActionFileWaitMaxSize.Location = new System.Drawing.Point(37, 62);
            this.txActionFileWaitMaxSize.Margin = new System.Windows.Forms.Padding(2);
            this.txActionFileWaitMaxSize.Name = "txActionFileWaitMaxSize";
            this.txActionFileWaitMaxSize.Size = new System.Drawing.Size(112, 22);
            this.txActionFileWaitMaxSize.TabIndex = 1;
            this.txActionFileWaitMaxSize.TextChanged += new System.EventHandler(this.txActionFileWaitMaxSize_TextChanged);
            // 
            // label100
            // 
            this.label100.AccessibleDescription = "DataSizeMinimum";
            this.label100.AutoSize = true;
            this.label100.Location = new System.Drawing.Point(32, 37);
            this.label100.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label100.Name = "label100";
            this.label100.Size = new System.Drawing.Size(94, 17);
            this.label100.TabIndex = 0;
            this.label100.Text = "Minimum Size";
            this.toolTip1.SetToolTip(this.label100, "What is the minimum file size.\r\n\r\nThe default is 1 byte");
            // 
            // ckActionFileWildCard
            // 
            this.ckActionFileWildCard.AccessibleDescription = "FilterUseLikeSearch";
            this.ckActionFileWildCard.AutoSize = true;
            this.ckActionFileWildCard.Location = new System.Drawing.Point(20, 60);
            this.ckActionFileWildCard.Name = "ckActionFileWildCard";
            this.ckActionFileWildCard.Size = new System.Drawing.Size(157, 21);
            this.ckActionFileWildCard.TabIndex = 72;
            this.ckActionFileWildCard.Text = "Use wildcard search";
            this.toolTip1.SetToolTip(this.ckActionFileWildCard, resources.GetString("ckActionFileWildCard.ToolTip"));
            this.ckActionFileWildCard.UseVisualStyleBackColor = true;
            this.ckActionFileWildCard.CheckedChanged += new System.EventHandler(this.ckActionFileWildCard_CheckedChanged);
            // 
            // gpActionFileExists
            // 
            this.gpActionFileExists.AccessibleDescription = "";
            this.gpActionFileExists.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpActionFileExists.Controls.Add(this.txActionFileExistsDateCompare);
            this.gpActionFileExists.Controls.Add(this.groupBox11);
            this.gpActionFileExists.Controls.Add(this.label104);
            this.gpActionFileExists.Controls.Add(this.txActionFileSizeLessEqualTo);
            this.gpActionFileExists.Controls.Add(this.opActionFileSizeLessOrEqualTo);
            this.gpActionFileExists.Controls.Add(this.btActionFileContainsDoesNotLookup);
            this.gpActionFileExists.Controls.Add(this.txActionFileContainsDoesNot);
            this.gpActionFileExists.Controls.Add(this.btActionFileContainsLookup);
            this.gpActionFileExists.Controls.Add(this.txActionFileContains);
            this.gpActionFileExists.Controls.Add(this.opActionFileContainsDoesNot);
            this.gpActionFileExists.Controls.Add(this.opActionFileContains);
            this.gpActionFileExists.Controls.Add(this.opActionFileExistsAlready);
            this.gpActionFileExists.Controls.Add(this.btActionFileExistsDateCompareLookup);
            this.gpActionFileExists.Controls.Add(this.opActionFileExistsDateTimeCompare);
            this.gpActionFileExists.Controls.Add(this.opActionFileExistsDoesNot);
            this.gpActionFileExists.Location = new System.Drawing.Point(3, 71);
            this.gpActionFileExists.Name = "gpActionFileExists";
            this.gpActionFileExists.Size = new System.Drawing.Size(934, 370);
            this.gpActionFileExists.TabIndex = 69;
            this.gpActionFileExists.TabStop = false;
            // 
            // txActionFileExistsDateCompare
            // 
            this.txActionFileExistsDateCompare.FormattingEnabled = true;
            this.txActionFileExistsDateCompare.Items.AddRange(new object[] {
            "_Expression( Today() )",
            "_Expression( DateAddMinutes( Now() , -5 ) )",
            "_Expression( DateAddMinutes( Now() , -30 ) )",
            "_Expression( DateAddMinutes( Now() , -60 ) )",
            "_Expression( DateAddHours( Now() , -3 ) )",
            "_Expression( DateAddHours( Now() , -12 ) )",
            "_Expression( DateAddDays( Now() , -1 ) )",
            "_Expression( DateAddDays( Now() , -7 ) )",
            "_Expression( DateAddDays( Now() , -30 ) )",
            "_Expression( DateAddMonths( Now() , -3 ) )",
            "_Expression( DateAddMonths( Now() , -12 ) )"});
            this.txActionFileExistsDateCompare.Location = new System.Drawing.Point(52, 114);
            this.txActionFileExistsDateCompare.Name = "txActionFileExistsDateCompare";
            this.txActionFileExistsDateCompare.Size = new System.Drawing.Size(436, 24);
            this.txActionFileExistsDateCompare.TabIndex = 92;
            this.toolTip1.SetToolTip(this.txActionFileExistsDateCompare, resources.GetString("txActionFileExistsDateCompare.ToolTip"));
            this.txActionFileExistsDateCompare.SelectedIndexChanged += new System.EventHandler(this.txActionFileExistsDateCompare_SelectedIndexChanged);
            this.txActionFileExistsDateCompare.TextChanged += new System.EventHandler(this.txActionFileExistsDateCompare_TextChanged);
            // 
            // groupBox11
            // 
            this.groupBox11.AccessibleDescription = "SchedulerAction";
            this.groupBox11.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox11.Controls.Add(this.cbActionFileTaskParamName);
            this.groupBox11.Controls.Add(this.opActionFileTaskParamSaveAs);
            this.groupBox11.Controls.Add(this.label153);
            this.groupBox11.Controls.Add(this.btActionFileTaskExecuteParms);
            this.groupBox11.Controls.Add(this.txActionFileTaskExecuteParms);
            this.groupBox11.Controls.Add(this.label141);
            this.groupBox11.Controls.Add(this.btActionFileTaskExecute);
            this.groupBox11.Controls.Add(this.txActionFileTaskExecute);
            this.groupBox11.Controls.Add(this.opActionFileTaskExecute);
            this.groupBox11.Controls.Add(this.btActionFileGotoAction);
            this.groupBox11.Controls.Add(this.txActionFileGotoAction);
            this.groupBox11.Controls.Add(this.opActionFileGotoAction);
            this.groupBox11.Controls.Add(this.opActionFileModeDelete);
            this.groupBox11.Controls.Add(this.opActionFileModeExit);
            this.groupBox11.Location = new System.Drawing.Point(536, 8);
            this.groupBox11.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox11.Name = "groupBox11";
            this.groupBox11.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox11.Size = new System.Drawing.Size(375, 325);
            this.groupBox11.TabIndex = 81;
            this.groupBox11.TabStop = false;
            this.groupBox11.Text = "Action";
            // 
            // cbActionFileTaskParamName
            // 
            this.cbActionFileTaskParamName.FormattingEnabled = true;
            this.cbActionFileTaskParamName.Location = new System.Drawing.Point(40, 294);
            this.cbActionFileTaskParamName.Name = "cbActionFileTaskParamName";
            this.cbActionFileTaskParamName.Size = new System.Drawing.Size(286, 24);
            this.cbActionFileTaskParamName.TabIndex = 164;
            this.cbActionFileTaskParamName.SelectedIndexChanged += new System.EventHandler(this.cbActionFileTaskParamName_SelectedIndexChanged);
            this.cbActionFileTaskParamName.TextChanged += new System.EventHandler(this.cbActionFileTaskParamName_TextChanged);
            // 
            // opActionFileTaskParamSaveAs
            // 
            this.opActionFileTaskParamSaveAs.AccessibleDescription = "SaveAs";
            this.opActionFileTaskParamSaveAs.AutoSize = true;
            this.opActionFileTaskParamSaveAs.Location = new System.Drawing.Point(14, 251);
            this.opActionFileTaskParamSaveAs.Margin = new System.Windows.Forms.Padding(2);
            this.opActionFileTaskParamSaveAs.Name = "opActionFileTaskParamSaveAs";
            this.opActionFileTaskParamSaveAs.Size = new System.Drawing.Size(81, 21);
            this.opActionFileTaskParamSaveAs.TabIndex = 97;
            this.opActionFileTaskParamSaveAs.TabStop = true;
            this.opActionFileTaskParamSaveAs.Text = "Save As";
            this.toolTip1.SetToolTip(this.opActionFileTaskParamSaveAs, resources.GetString("opActionFileTaskParamSaveAs.ToolTip"));
            this.opActionFileTaskParamSaveAs.UseVisualStyleBackColor = true;
            this.opActionFileTaskParamSaveAs.CheckedChanged += new System.EventHandler(this.opActionFileTaskParamSaveAs_CheckedChanged);
            // 
            // label153
            // 
            this.label153.AccessibleDescription = "TaskParameterName";
            this.label153.AutoSize = true;
            this.label153.Location = new System.Drawing.Point(37, 274);
            this.label153.Name = "label153";
            this.label153.Size = new System.Drawing.Size(150, 17);
            this.label153.TabIndex = 163;
            this.label153.Text = "Task Parameter Name";
            this.toolTip1.SetToolTip(this.label153, "The Task Parameter Name with be set with the result");
            // 
            // btActionFileTaskExecuteParms
            // 
            this.btActionFileTaskExecuteParms.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btActionFileTaskExecuteParms.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionFileTaskExecuteParms.Location = new System.Drawing.Point(333, 195);
            this.btActionFileTaskExecuteParms.Name = "btActionFileTaskExecuteParms";
            this.btActionFileTaskExecuteParms.Size = new System.Drawing.Size(37, 25);
            this.btActionFileTaskExecuteParms.TabIndex = 96;
            this.btActionFileTaskExecuteParms.Text = "...";
            this.btActionFileTaskExecuteParms.UseVisualStyleBackColor = true;
            this.btActionFileTaskExecuteParms.Click += new System.EventHandler(this.btActionFileTaskExecuteParms_Click);
            // 
            // txActionFileTaskExecuteParms
            // 
            this.txActionFileTaskExecuteParms.AcceptsReturn = true;
            this.txActionFileTaskExecuteParms.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.txActionFileTaskExecuteParms.Location = new System.Drawing.Point(39, 195);
            this.txActionFileTaskExecuteParms.Multiline = true;
            this.txActionFileTaskExecuteParms.Name = "txActionFileTaskExecuteParms";
            this.txActionFileTaskExecuteParms.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txActionFileTaskExecuteParms.Size = new System.Drawing.Size(288, 50);
            this.txActionFileTaskExecuteParms.TabIndex = 95;
            this.txActionFileTaskExecuteParms.TextChanged += new System.EventHandler(this.txActionFileTaskExecuteParms_TextChanged);
            // 
            // label141
            // 
            this.label141.AccessibleDescription = "TaskParameters";
            this.label141.AutoSize = true;
            this.label141.Location = new System.Drawing.Point(36, 175);
            this.label141.Name = "label141";
            this.label141.Size = new System.Drawing.Size(116, 17);
            this.label141.TabIndex = 94;
            this.label141.Text = "Task Parameters";
            this.toolTip1.SetToolTip(this.label141, "Override the target Task Global parameters by name\r\ne.g.\r\n\r\nCompany=ABC\r\nAccou" +
        "nt=1000\r\nAccount_2=4000\r\nPeriod={_Year}/{_Month}\r\nJsonData={_Task.Param.Data}" +
        "\r\n\r\n");
            // 
            // btActionFileTaskExecute
            // 
            this.btActionFileTaskExecute.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btActionFileTaskExecute.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionFileTaskExecute.Location = new System.Drawing.Point(333, 146);
            this.btActionFileTaskExecute.Name = "btActionFileTaskExecute";
            this.btActionFileTaskExecute.Size = new System.Drawing.Size(37, 25);
            this.btActionFileTaskExecute.TabIndex = 79;
            this.btActionFileTaskExecute.Text = "...";
            this.btActionFileTaskExecute.UseVisualStyleBackColor = true;
            this.btActionFileTaskExecute.Click += new System.EventHandler(this.btActionFileTaskExecute_Click);
            // 
            // txActionFileTaskExecute
            // 
            this.txActionFileTaskExecute.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txActionFileTaskExecute.Location = new System.Drawing.Point(39, 146);
            this.txActionFileTaskExecute.Margin = new System.Windows.Forms.Padding(2);
            this.txActionFileTaskExecute.Name = "txActionFileTaskExecute";
            this.txActionFileTaskExecute.Size = new System.Drawing.Size(287, 22);
            this.txActionFileTaskExecute.TabIndex = 78;
            this.txActionFileTaskExecute.TextChanged += new System.EventHandler(this.txActionFileTaskExecute_TextChanged);
            // 
            // opActionFileTaskExecute
            // 
            this.opActionFileTaskExecute.AccessibleDescription = "ScheduleTaskExecute";
            this.opActionFileTaskExecute.AutoSize = true;
            this.opActionFileTaskExecute.Location = new System.Drawing.Point(15, 121);
            this.opActionFileTaskExecute.Margin = new System.Windows.Forms.Padding(2);
            this.opActionFileTaskExecute.Name = "opActionFileTaskExecute";
            this.opActionFileTaskExecute.Size = new System.Drawing.Size(114, 21);
            this.opActionFileTaskExecute.TabIndex = 77;
            this.opActionFileTaskExecute.TabStop = true;
            this.opActionFileTaskExecute.Text = "Execute Task";
            this.toolTip1.SetToolTip(this.opActionFileTaskExecute, "If the conidition is true then execute the Scheduled Task specified");
            this.opActionFileTaskExecute.UseVisualStyleBackColor = true;
            this.opActionFileTaskExecute.CheckedChanged += new System.EventHandler(this.opActionFileTaskExecute_CheckedChanged);
            // 
            // btActionFileGotoAction
            // 
            this.btActionFileGotoAction.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btActionFileGotoAction.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionFileGotoAction.Location = new System.Drawing.Point(333, 94);
            this.btActionFileGotoAction.Name = "btActionFileGotoAction";
            this.btActionFileGotoAction.Size = new System.Drawing.Size(37, 25);
            this.btActionFileGotoAction.TabIndex = 76;
            this.btActionFileGotoAction.Text = "...";
            this.btActionFileGotoAction.UseVisualStyleBackColor = true;
            this.btActionFileGotoAction.Click += new System.EventHandler(this.btActionFileGotoAction_Click);
            // 
            // txActionFileGotoAction
            // 
            this.txActionFileGotoAction.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txActionFileGotoAction.Location = new System.Drawing.Point(39, 94);
            this.txActionFileGotoAction.Margin = new System.Windows.Forms.Padding(2);
            this.txActionFileGotoAction.Name = "txActionFileGotoAction";
            this.txActionFileGotoAction.Size = new System.Drawing.Size(287, 22);
            this.txActionFileGotoAction.TabIndex = 3;
            this.txActionFileGotoAction.TextChanged += new System.EventHandler(this.txActionFileGotoAction_TextChanged);
            // 
            // opActionFileGotoAction
            // 
            this.opActionFileGotoAction.AccessibleDescription = "ActionGoto";
            this.opActionFileGotoAction.AutoSize = true;
            this.opActionFileGotoAction.Location = new System.Drawing.Point(14, 69);
            this.opActionFileGotoAction.Margin = new System.Windows.Forms.Padding(2);
            this.opActionFileGotoAction.Name = "opActionFileGotoAction";
            this.opActionFileGotoAction.Size = new System.Drawing.Size(103, 21);
            this.opActionFileGotoAction.TabIndex = 2;
            this.opActionFileGotoAction.TabStop = true;
            this.opActionFileGotoAction.Text = "Goto Action";
            this.toolTip1.SetToolTip(this.opActionFileGotoAction, "If the conidition is true then goto the Action code specified");
            this.opActionFileGotoAction.UseVisualStyleBackColor = true;
            this.opActionFileGotoAction.CheckedChanged += new System.EventHandler(this.opActionFileGotoAction_CheckedChanged);
            // 
            // opActionFileModeDelete
            // 
            this.opActionFileModeDelete.AccessibleDescription = "FileDelete";
            this.opActionFileModeDelete.AutoSize = true;
            this.opActionFileModeDelete.Location = new System.Drawing.Point(14, 44);
            this.opActionFileModeDelete.Margin = new System.Windows.Forms.Padding(2);
            this.opActionFileModeDelete.Name = "opActionFileModeDelete";
            this.opActionFileModeDelete.Size = new System.Drawing.Size(96, 21);
            this.opActionFileModeDelete.TabIndex = 1;
            this.opActionFileModeDelete.TabStop = true;
            this.opActionFileModeDelete.Text = "File Delete";
            this.toolTip1.SetToolTip(this.opActionFileModeDelete, "If the conidition is true and the file exists then delete it.");
            this.opActionFileModeDelete.UseVisualStyleBackColor = true;
            this.opActionFileModeDelete.CheckedChanged += new System.EventHandler(this.opActionFileModeDelete_CheckedChanged);
            // 
            // opActionFileModeExit
            // 
            this.opActionFileModeExit.AccessibleDescription = "ActionExit";
            this.opActionFileModeExit.AutoSize = true;
            this.opActionFileModeExit.Location = new System.Drawing.Point(16, 19);
            this.opActionFileModeExit.Margin = new System.Windows.Forms.Padding(2);
            this.opActionFileModeExit.Name = "opActionFileModeExit";
            this.opActionFileModeExit.Size = new System.Drawing.Size(94, 21);
            this.opActionFileModeExit.TabIndex = 0;
            this.opActionFileModeExit.TabStop = true;
            this.opActionFileModeExit.Text = "Exit Action";
            this.toolTip1.SetToolTip(this.opActionFileModeExit, resources.GetString("opActionFileModeExit.ToolTip"));
            this.opActionFileModeExit.UseVisualStyleBackColor = true;
            this.opActionFileModeExit.CheckedChanged += new System.EventHandler(this.opActionFileModeExit_CheckedChanged);
            // 
            // label104
            // 
            this.label104.AccessibleDescription = "";
            this.label104.AutoSize = true;
            this.label104.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label104.Location = new System.Drawing.Point(157, 272);
            this.label104.Name = "label104";
            this.label104.Size = new System.Drawing.Size(29, 20);
            this.label104.TabIndex = 80;
            this.label104.Text = "<=";
            // 
            // txActionFileSizeLessEqualTo
            // 
            this.txActionFileSizeLessEqualTo.AccessibleDescription = "";
            this.txActionFileSizeLessEqualTo.Location = new System.Drawing.Point(197, 272);
            this.txActionFileSizeLessEqualTo.Name = "txActionFileSizeLessEqualTo";
            this.txActionFileSizeLessEqualTo.Size = new System.Drawing.Size(177, 22);
            this.txActionFileSizeLessEqualTo.TabIndex = 79;
            this.toolTip1.SetToolTip(this.txActionFileSizeLessEqualTo, "File size\r\n\r\n2048  or 2.5k or 2.5m etc");
            this.txActionFileSizeLessEqualTo.TextChanged += new System.EventHandler(this.txActionFileSizeLessEqualTo_TextChanged);
            // 
            // opActionFileSizeLessOrEqualTo
            // 
            this.opActionFileSizeLessOrEqualTo.AccessibleDescription = "FileSize";
            this.opActionFileSizeLessOrEqualTo.AutoSize = true;
            this.opActionFileSizeLessOrEqualTo.Location = new System.Drawing.Point(18, 272);
            this.opActionFileSizeLessOrEqualTo.Name = "opActionFileSizeLessOrEqualTo";
            this.opActionFileSizeLessOrEqualTo.Size = new System.Drawing.Size(82, 21);
            this.opActionFileSizeLessOrEqualTo.TabIndex = 78;
            this.opActionFileSizeLessOrEqualTo.TabStop = true;
            this.opActionFileSizeLessOrEqualTo.Text = "File Size";
            this.toolTip1.SetToolTip(this.opActionFileSizeLessOrEqualTo, "If the file size is less than or equal to this number then exit or continue.\r\n\r" +
        "\ne.g.\r\n\r\n1024\r\n\r\nor\r\n\r\n0");
            this.opActionFileSizeLessOrEqualTo.UseVisualStyleBackColor = true;
            this.opActionFileSizeLessOrEqualTo.CheckedChanged += new System.EventHandler(this.opActionFileSizeLessOrEqualTo_CheckedChanged);
            // 
            // btActionFileContainsDoesNotLookup
            // 
            this.btActionFileContainsDoesNotLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionFileContainsDoesNotLookup.Location = new System.Drawing.Point(494, 227);
            this.btActionFileContainsDoesNotLookup.Name = "btActionFileContainsDoesNotLookup";
            this.btActionFileContainsDoesNotLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionFileContainsDoesNotLookup.TabIndex = 77;
            this.btActionFileContainsDoesNotLookup.Text = "...";
            this.btActionFileContainsDoesNotLookup.UseVisualStyleBackColor = true;
            this.btActionFileContainsDoesNotLookup.Click += new System.EventHandler(this.btActionFileContainsDoesNotLookup_Click);
            // 
            // txActionFileContainsDoesNot
            // 
            this.txActionFileContainsDoesNot.AccessibleDescription = "";
            this.txActionFileContainsDoesNot.Location = new System.Drawing.Point(52, 230);
            this.txActionFileContainsDoesNot.Name = "txActionFileContainsDoesNot";
            this.txActionFileContainsDoesNot.Size = new System.Drawing.Size(436, 22);
            this.txActionFileContainsDoesNot.TabIndex = 76;
            this.toolTip1.SetToolTip(this.txActionFileContainsDoesNot, "If the file contains the specified text then trigger the exit action.\r\n");
            this.txActionFileContainsDoesNot.TextChanged += new System.EventHandler(this.txActionFileContainsDoesNot_TextChanged);
            // 
            // btActionFileContainsLookup
            // 
            this.btActionFileContainsLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionFileContainsLookup.Location = new System.Drawing.Point(494, 169);
            this.btActionFileContainsLookup.Name = "btActionFileContainsLookup";
            this.btActionFileContainsLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionFileContainsLookup.TabIndex = 75;
            this.btActionFileContainsLookup.Text = "...";
            this.btActionFileContainsLookup.UseVisualStyleBackColor = true;
            this.btActionFileContainsLookup.Click += new System.EventHandler(this.btActionFileContainsLookup_Click);
            // 
            // txActionFileContains
            // 
            this.txActionFileContains.AccessibleDescription = "";
            this.txActionFileContains.Location = new System.Drawing.Point(52, 172);
            this.txActionFileContains.Name = "txActionFileContains";
            this.txActionFileContains.Size = new System.Drawing.Size(436, 22);
            this.txActionFileContains.TabIndex = 74;
            this.toolTip1.SetToolTip(this.txActionFileContains, "Does the file contains the specified text then trigger the exit action.");
            this.txActionFileContains.TextChanged += new System.EventHandler(this.txActionFileContains_TextChanged);
            // 
            // opActionFileContainsDoesNot
            // 
            this.opActionFileContainsDoesNot.AccessibleDescription = "FileDoesNotContain";
            this.opActionFileContainsDoesNot.AutoSize = true;
            this.opActionFileContainsDoesNot.Location = new System.Drawing.Point(17, 203);
            this.opActionFileContainsDoesNot.Name = "opActionFileContainsDoesNot";
            this.opActionFileContainsDoesNot.Size = new System.Drawing.Size(160, 21);
            this.opActionFileContainsDoesNot.TabIndex = 73;
            this.opActionFileContainsDoesNot.TabStop = true;
            this.opActionFileContainsDoesNot.Text = "File does not contain";
            this.opActionFileContainsDoesNot.UseVisualStyleBackColor = true;
            this.opActionFileContainsDoesNot.CheckedChanged += new System.EventHandler(this.opActionFileContainsDoesNot_CheckedChanged);
            // 
            // opActionFileContains
            // 
            this.opActionFileContains.AccessibleDescription = "FileContains";
            this.opActionFileContains.AutoSize = true;
            this.opActionFileContains.Location = new System.Drawing.Point(22, 145);
            this.opActionFileContains.Name = "opActionFileContains";
            this.opActionFileContains.Size = new System.Drawing.Size(110, 21);
            this.opActionFileContains.TabIndex = 72;
            this.opActionFileContains.TabStop = true;
            this.opActionFileContains.Text = "File Contains";
            this.opActionFileContains.UseVisualStyleBackColor = true;
            this.opActionFileContains.CheckedChanged += new System.EventHandler(this.opActionFileContains_CheckedChanged);
            // 
            // opActionFileExistsAlready
            // 
            this.opActionFileExistsAlready.AccessibleDescription = "FileAlreadyExists";
            this.opActionFileExistsAlready.AutoSize = true;
            this.opActionFileExistsAlready.Location = new System.Drawing.Point(18, 52);
            this.opActionFileExistsAlready.Name = "opActionFileExistsAlready";
            this.opActionFileExistsAlready.Size = new System.Drawing.Size(141, 21);
            this.opActionFileExistsAlready.TabIndex = 71;
            this.opActionFileExistsAlready.TabStop = true;
            this.opActionFileExistsAlready.Text = "File already exists";
            this.opActionFileExistsAlready.UseVisualStyleBackColor = true;
            this.opActionFileExistsAlready.CheckedChanged += new System.EventHandler(this.opActionFileExistsAlready_CheckedChanged);
            // 
            // btActionFileExistsDateCompareLookup
            // 
            this.btActionFileExistsDateCompareLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionFileExistsDateCompareLookup.Location = new System.Drawing.Point(494, 111);
            this.btActionFileExistsDateCompareLookup.Name = "btActionFileExistsDateCompareLookup";
            this.btActionFileExistsDateCompareLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionFileExistsDateCompareLookup.TabIndex = 70;
            this.btActionFileExistsDateCompareLookup.Text = "...";
            this.btActionFileExistsDateCompareLookup.UseVisualStyleBackColor = true;
            this.btActionFileExistsDateCompareLookup.Click += new System.EventHandler(this.btActionFileExistsDateCompareLookup_Click);
            // 
            // opActionFileExistsDateTimeCompare
            // 
            this.opActionFileExistsDateTimeCompare.AccessibleDescription = "FileDateTimeIsOlderThan";
            this.opActionFileExistsDateTimeCompare.AutoSize = true;
            this.opActionFileExistsDateTimeCompare.Location = new System.Drawing.Point(18, 83);
            this.opActionFileExistsDateTimeCompare.Name = "opActionFileExistsDateTimeCompare";
            this.opActionFileExistsDateTimeCompare.Size = new System.Drawing.Size(195, 21);
            this.opActionFileExistsDateTimeCompare.TabIndex = 1;
            this.opActionFileExistsDateTimeCompare.TabStop = true;
            this.opActionFileExistsDateTimeCompare.Text = "File date time is older than";
            this.opActionFileExistsDateTimeCompare.UseVisualStyleBackColor = true;
            this.opActionFileExistsDateTimeCompare.CheckedChanged += new System.EventHandler(this.opActionFileExistsDateTimeCompare_CheckedChanged);
            // 
            // opActionFileExistsDoesNot
            // 
            this.opActionFileExistsDoesNot.AccessibleDescription = "FileDoesNotExist";
            this.opActionFileExistsDoesNot.AutoSize = true;
            this.opActionFileExistsDoesNot.Location = new System.Drawing.Point(18, 23);
            this.opActionFileExistsDoesNot.Name = "opActionFileExistsDoesNot";
            this.opActionFileExistsDoesNot.Size = new System.Drawing.Size(142, 21);
            this.opActionFileExistsDoesNot.TabIndex = 0;
            this.opActionFileExistsDoesNot.TabStop = true;
            this.opActionFileExistsDoesNot.Text = "File does not exist";
            this.opActionFileExistsDoesNot.UseVisualStyleBackColor = true;
            this.opActionFileExistsDoesNot.CheckedChanged += new System.EventHandler(this.opActionFileExistsDoesNot_CheckedChanged);
            // 
            // btActionFileLookup
            // 
            this.btActionFileLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btActionFileLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionFileLookup.Location = new System.Drawing.Point(788, 32);
            this.btActionFileLookup.Name = "btActionFileLookup";
            this.btActionFileLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionFileLookup.TabIndex = 66;
            this.btActionFileLookup.Text = "...";
            this.btActionFileLookup.UseVisualStyleBackColor = true;
            this.btActionFileLookup.Click += new System.EventHandler(this.btActionFileLookup_Click);
            // 
            // btActionFileLookupFile
            // 
            this.btActionFileLookupFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btActionFileLookupFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionFileLookupFile.Location = new System.Drawing.Point(745, 32);
            this.btActionFileLookupFile.Name = "btActionFileLookupFile";
            this.btActionFileLookupFile.Size = new System.Drawing.Size(37, 25);
            this.btActionFileLookupFile.TabIndex = 70;
            this.btActionFileLookupFile.Text = "...";
            this.btActionFileLookupFile.UseVisualStyleBackColor = true;
            this.btActionFileLookupFile.Click += new System.EventHandler(this.btActionFileLookupFile_Click);
            // 
            // lbActionFile
            // 
            this.lbActionFile.AccessibleDescription = "File";
            this.lbActionFile.AutoSize = true;
            this.lbActionFile.Location = new System.Drawing.Point(22, 12);
            this.lbActionFile.Name = "lbActionFile";
            this.lbActionFile.Size = new System.Drawing.Size(30, 17);
            this.lbActionFile.TabIndex = 65;
            this.lbActionFile.Text = "File";
            // 
            // txActionFile
            // 
            this.txActionFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txActionFile.Location = new System.Drawing.Point(20, 32);
            this.txActionFile.Name = "txActionFile";
            this.txActionFile.Size = new System.Drawing.Size(716, 22);
            this.txActionFile.TabIndex = 64;
            this.toolTip1.SetToolTip(this.txActionFile, resources.GetString("txActionFile.ToolTip"));
            this.txActionFile.TextChanged += new System.EventHandler(this.txActionFile_TextChanged);
            // 
            // gpActionFileTo
            // 
            this.gpActionFileTo.AccessibleDescription = "DataCopyTo";
            this.gpActionFileTo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpActionFileTo.Controls.Add(this.txActionFileSpecify);
            this.gpActionFileTo.Controls.Add(this.lbActionFileSpecify);
            this.gpActionFileTo.Controls.Add(this.txActionFileZipPassword);
            this.gpActionFileTo.Controls.Add(this.lbActionFileZipPassword);
            this.gpActionFileTo.Controls.Add(this.btActionFileToLookup);
            this.gpActionFileTo.Controls.Add(this.btActionFileToLookup2);
            this.gpActionFileTo.Controls.Add(this.lbActionCopyTo);
            this.gpActionFileTo.Controls.Add(this.txActionFileTo);
            this.gpActionFileTo.Location = new System.Drawing.Point(460, 6);
            this.gpActionFileTo.Name = "gpActionFileTo";
            this.gpActionFileTo.Size = new System.Drawing.Size(828, 117);
            this.gpActionFileTo.TabIndex = 68;
            this.gpActionFileTo.TabStop = false;
            this.gpActionFileTo.Text = "Copy To";
            this.gpActionFileTo.Visible = false;
            // 
            // txActionFileSpecify
            // 
            this.txActionFileSpecify.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txActionFileSpecify.Location = new System.Drawing.Point(429, 87);
            this.txActionFileSpecify.Name = "txActionFileSpecify";
            this.txActionFileSpecify.Size = new System.Drawing.Size(282, 22);
            this.txActionFileSpecify.TabIndex = 108;
            this.toolTip1.SetToolTip(this.txActionFileSpecify, "Specific file to target inside the ZIP file.  Leave blank to get the first file.\r" +
        "\n\r\n\r\n\r\n");
            this.txActionFileSpecify.TextChanged += new System.EventHandler(this.txActionFileSpecify_TextChanged);
            // 
            // lbActionFileSpecify
            // 
            this.lbActionFileSpecify.AccessibleDescription = "Specify";
            this.lbActionFileSpecify.AutoSize = true;
            this.lbActionFileSpecify.Location = new System.Drawing.Point(343, 89);
            this.lbActionFileSpecify.Name = "lbActionFileSpecify";
            this.lbActionFileSpecify.Size = new System.Drawing.Size(54, 17);
            this.lbActionFileSpecify.TabIndex = 107;
            this.lbActionFileSpecify.Text = "Specify";
            this.lbActionFileSpecify.Visible = false;
            // 
            // txActionFileZipPassword
            // 
            this.txActionFileZipPassword.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txActionFileZipPassword.Location = new System.Drawing.Point(116, 87);
            this.txActionFileZipPassword.MaxLength = 100;
            this.txActionFileZipPassword.Name = "txActionFileZipPassword";
            this.txActionFileZipPassword.PasswordChar = '*';
            this.txActionFileZipPassword.Size = new System.Drawing.Size(151, 22);
            this.txActionFileZipPassword.TabIndex = 106;
            this.toolTip1.SetToolTip(this.txActionFileZipPassword, "A password can be used to protect the zip file");
            this.txActionFileZipPassword.UseSystemPasswordChar = true;
            this.txActionFileZipPassword.TextChanged += new System.EventHandler(this.txActionFileZipPassword_TextChanged);
            // 
            // lbActionFileZipPassword
            // 
            this.lbActionFileZipPassword.AccessibleDescription = "Password";
            this.lbActionFileZipPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.lbActionFileZipPassword.AutoSize = true;
            this.lbActionFileZipPassword.Location = new System.Drawing.Point(21, 90);
            this.lbActionFileZipPassword.Name = "lbActionFileZipPassword";
            this.lbActionFileZipPassword.Size = new System.Drawing.Size(69, 17);
            this.lbActionFileZipPassword.TabIndex = 105;
            this.lbActionFileZipPassword.Text = "Password";
            this.lbActionFileZipPassword.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btActionFileToLookup
            // 
            this.btActionFileToLookup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btActionFileToLookup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionFileToLookup.Location = new System.Drawing.Point(768, 50);
            this.btActionFileToLookup.Name = "btActionFileToLookup";
            this.btActionFileToLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionFileToLookup.TabIndex = 69;
            this.btActionFileToLookup.Text = "...";
            this.btActionFileToLookup.UseVisualStyleBackColor = true;
            this.btActionFileToLookup.Click += new System.EventHandler(this.btActionFileToLookup_Click);
            // 
            // btActionFileToLookup2
            // 
            this.btActionFileToLookup2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btActionFileToLookup2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btActionFileToLookup2.Location = new System.Drawing.Point(725, 50);
            this.btActionFileToLookup2.Name = "btActionFileToLookup2";
            this.btActionFileToLookup2.Size = new System.Drawing.Size(37, 25);
            this.btActionFileToLookup2.TabIndex = 70;
            this.btActionFileToLookup2.Text = "...";
            this.btActionFileToLookup2.UseVisualStyleBackColor = true;
            this.btActionFileToLookup2.Click += new System.EventHandler(this.btActionFileToLookup2_Click);
            // 
            // lbActionCopyTo
            // 
            this.lbActionCopyTo.AccessibleDescription = "Folder";
            this.lbActionCopyTo.AutoSize = true;
            this.lbActionCopyTo.Location = new System.Drawing.Point(17, 27);
            this.lbActionCopyTo.Name = "lbActionCopyTo";
            this.lbActionCopyTo.Size = new System.Drawing.Size(48, 17);
            this.lbActionCopyTo.TabIndex = 68;
            this.lbActionCopyTo.Text = "Folder";
            // 
            // txActionFileTo
            // 
            this.txActionFileTo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txActionFileTo.Location = new System.Drawing.Point(17, 52);
            this.txActionFileTo.Name = "txActionFileTo";
            this.txActionFileTo.Size = new System.Drawing.Size(701, 22);
            this.txActionFileTo.TabIndex = 67;
            this.toolTip1.SetToolTip(this.txActionFileTo, resources.GetString("txActionFileTo.ToolTip"));
            this.txActionFileTo.TextChanged += new System.EventHandler(this.txActionFileTo_TextChanged);
            // 
            // tabActionPublisher
            // 
            this.tabActionPublisher.AccessibleDescription = "Publisher";
            this.tabActionPublisher.AccessibleName = "";
            this.tabActionPublisher.Controls.Add(this.grActionPublisherPageMedia);
            this.tabActionPublisher.Controls.Add(this.txActionPublisherLookup);
            this.tabActionPublisher.Controls.Add(this.txActionPublisherQueryPwd);
            this.tabActionPublisher.Controls.Add(this.label82);
            this.tabActionPublisher.Controls.Add(this.btActionPublisherQueryParamsLookup);
            this.tabActionPublisher.Controls.Add(this.label7);
            this.tabActionPublisher.Controls.Add(this.txActionPublisherQueryParams);
            this.tabActionPublisher.Controls.Add(this.btActionPublisherReportLookup);
            this.tabActionPublisher.Controls.Add(this.lbActionPublisherCode);
            this.tabActionPublisher.Controls.Add(this.txActionPublisherReportCode);
            this.tabActionPublisher.Location = new System.Drawing.Point(4, 25);
            this.tabActionPublisher.Name = "tabActionPublisher";
            this.tabActionPublisher.Padding = new System.Windows.Forms.Padding(3);
            this.tabActionPublisher.Size = new System.Drawing.Size(950, 448);
            this.tabActionPublisher.TabIndex = 0;
            this.tabActionPublisher.Text = "Publisher";
            this.tabActionPublisher.UseVisualStyleBackColor = true;
            // 
            // grActionPublisherPageMedia
            // 
            this.grActionPublisherPageMedia.AccessibleDescription = "SaveAs";
            this.grActionPublisherPageMedia.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.grActionPublisherPageMedia.Controls.Add(this.btActionPublisherReportRefLookupJSON);
            this.grActionPublisherPageMedia.Controls.Add(this.txActionPublisherSaveAsJSON);
            this.grActionPublisherPageMedia.Controls.Add(this.ckActionPublisherPageMediaJSON);
            this.grActionPublisherPageMedia.Controls.Add(this.ckActionPublisherSaveAsPDFAppend);
            this.grActionPublisherPageMedia.Controls.Add(this.button2);
            this.grActionPublisherPageMedia.Controls.Add(this.label88);
        }
    }
}
