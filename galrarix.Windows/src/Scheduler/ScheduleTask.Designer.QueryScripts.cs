/*
 * Places the scheduled-task form's action, security, developer and history controls. Each method
 * sets their bounds and text, adds them to parent containers and wires events, so the controls
 * must already exist.
 */
namespace galrarix.Windows.Scheduler
{
    public partial class ScheduleTask : System.Windows.Forms.Form
    {
        // Designer parts 8 (e-mail addresses, query combinations, wait, web page and query pages), 10 (backup
        // file, log message, SQL, PowerShell, JavaScript, NodeJs and web hook pages) and 16 (trigger list,
        // security, developers and history pages): the controls created in InitializeComponent, given their
        // parent, place and text, with the handlers of the partial class beside wired.
        private void InitializeComponentPart8()
        {
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(22, 65);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(100, 17);
            this.label25.TabIndex = 0;
            this.label25.Text = "From";
            // 
            // txActionEmailFrom
            // 
            this.txActionEmailFrom.Location = new System.Drawing.Point(22, 85);
            this.txActionEmailFrom.Name = "txActionEmailFrom";
            this.txActionEmailFrom.Size = new System.Drawing.Size(381, 22);
            this.txActionEmailFrom.TabIndex = 1;
            this.txActionEmailFrom.TextChanged += new System.EventHandler(this.txActionEmailFrom_TextChanged);
            // 
            // btActionEmailToLookup
            // 
            this.btActionEmailToLookup.Location = new System.Drawing.Point(410, 33);
            this.btActionEmailToLookup.Name = "btActionEmailToLookup";
            this.btActionEmailToLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionEmailToLookup.TabIndex = 2;
            this.btActionEmailToLookup.Text = "...";
            this.btActionEmailToLookup.UseVisualStyleBackColor = true;
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(22, 13);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(100, 17);
            this.label24.TabIndex = 3;
            this.label24.Text = "To";
            // 
            // txActionEmailTo
            // 
            this.txActionEmailTo.Location = new System.Drawing.Point(22, 33);
            this.txActionEmailTo.Name = "txActionEmailTo";
            this.txActionEmailTo.Size = new System.Drawing.Size(381, 22);
            this.txActionEmailTo.TabIndex = 4;
            this.txActionEmailTo.TextChanged += new System.EventHandler(this.txActionEmailTo_TextChanged);
            this.tabActionQueryCombinations.Controls.Add(this.label63);
            this.tabActionQueryCombinations.Controls.Add(this.txActionQueryCombinationsMax);
            this.tabActionQueryCombinations.Controls.Add(this.btActionQueryCombinationsParamsLookup);
            this.tabActionQueryCombinations.Controls.Add(this.label52);
            this.tabActionQueryCombinations.Controls.Add(this.txActionQueryCombinationsParams);
            this.tabActionQueryCombinations.Controls.Add(this.btActionQueryCombinationsEditQuery);
            // 
            // tabActionQueryCombinations
            // 
            this.tabActionQueryCombinations.AutoScroll = true;
            this.tabActionQueryCombinations.Location = new System.Drawing.Point(4, 25);
            this.tabActionQueryCombinations.Name = "tabActionQueryCombinations";
            this.tabActionQueryCombinations.Padding = new System.Windows.Forms.Padding(3);
            this.tabActionQueryCombinations.Size = new System.Drawing.Size(950, 448);
            this.tabActionQueryCombinations.Text = "Query Combinations";
            this.tabActionQueryCombinations.UseVisualStyleBackColor = true;
            // 
            // label63
            // 
            this.label63.AutoSize = true;
            this.label63.Location = new System.Drawing.Point(10, 10);
            this.label63.Name = "label63";
            this.label63.Size = new System.Drawing.Size(200, 17);
            this.label63.TabIndex = 5;
            this.label63.Text = "Query Combinations Max";
            // 
            // txActionQueryCombinationsMax
            // 
            this.txActionQueryCombinationsMax.Location = new System.Drawing.Point(10, 30);
            this.txActionQueryCombinationsMax.Name = "txActionQueryCombinationsMax";
            this.txActionQueryCombinationsMax.Size = new System.Drawing.Size(380, 22);
            this.txActionQueryCombinationsMax.TabIndex = 6;
            // 
            // btActionQueryCombinationsParamsLookup
            // 
            this.btActionQueryCombinationsParamsLookup.Location = new System.Drawing.Point(396, 80);
            this.btActionQueryCombinationsParamsLookup.Name = "btActionQueryCombinationsParamsLookup";
            this.btActionQueryCombinationsParamsLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionQueryCombinationsParamsLookup.TabIndex = 7;
            this.btActionQueryCombinationsParamsLookup.Text = "...";
            this.btActionQueryCombinationsParamsLookup.UseVisualStyleBackColor = true;
            // 
            // label52
            // 
            this.label52.AutoSize = true;
            this.label52.Location = new System.Drawing.Point(10, 60);
            this.label52.Name = "label52";
            this.label52.Size = new System.Drawing.Size(200, 17);
            this.label52.TabIndex = 8;
            this.label52.Text = "Query Combinations Params";
            // 
            // txActionQueryCombinationsParams
            // 
            this.txActionQueryCombinationsParams.Multiline = true;
            this.txActionQueryCombinationsParams.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txActionQueryCombinationsParams.Location = new System.Drawing.Point(10, 80);
            this.txActionQueryCombinationsParams.Name = "txActionQueryCombinationsParams";
            this.txActionQueryCombinationsParams.Size = new System.Drawing.Size(380, 80);
            this.txActionQueryCombinationsParams.TabIndex = 9;
            // 
            // btActionQueryCombinationsEditQuery
            // 
            this.btActionQueryCombinationsEditQuery.Location = new System.Drawing.Point(10, 168);
            this.btActionQueryCombinationsEditQuery.Name = "btActionQueryCombinationsEditQuery";
            this.btActionQueryCombinationsEditQuery.Size = new System.Drawing.Size(150, 28);
            this.btActionQueryCombinationsEditQuery.TabIndex = 10;
            this.btActionQueryCombinationsEditQuery.Text = "Query Combinations Edit Query";
            this.btActionQueryCombinationsEditQuery.UseVisualStyleBackColor = true;
            this.tabActionWait.Controls.Add(this.btActionWaitSeconds);
            this.tabActionWait.Controls.Add(this.label40);
            this.tabActionWait.Controls.Add(this.txActionWaitSeconds);
            // 
            // tabActionWait
            // 
            this.tabActionWait.AutoScroll = true;
            this.tabActionWait.Location = new System.Drawing.Point(4, 25);
            this.tabActionWait.Name = "tabActionWait";
            this.tabActionWait.Padding = new System.Windows.Forms.Padding(3);
            this.tabActionWait.Size = new System.Drawing.Size(950, 448);
            this.tabActionWait.Text = "Wait";
            this.tabActionWait.UseVisualStyleBackColor = true;
            // 
            // btActionWaitSeconds
            // 
            this.btActionWaitSeconds.Location = new System.Drawing.Point(10, 10);
            this.btActionWaitSeconds.Name = "btActionWaitSeconds";
            this.btActionWaitSeconds.Size = new System.Drawing.Size(150, 28);
            this.btActionWaitSeconds.TabIndex = 11;
            this.btActionWaitSeconds.Text = "Wait Seconds";
            this.btActionWaitSeconds.UseVisualStyleBackColor = true;
            // 
            // label40
            // 
            this.label40.AutoSize = true;
            this.label40.Location = new System.Drawing.Point(10, 44);
            this.label40.Name = "label40";
            this.label40.Size = new System.Drawing.Size(200, 17);
            this.label40.TabIndex = 12;
            this.label40.Text = "Wait Seconds";
            // 
            // txActionWaitSeconds
            // 
            this.txActionWaitSeconds.Location = new System.Drawing.Point(10, 64);
            this.txActionWaitSeconds.Name = "txActionWaitSeconds";
            this.txActionWaitSeconds.Size = new System.Drawing.Size(380, 22);
            this.txActionWaitSeconds.TabIndex = 13;
            this.tabActionWebPage.Controls.Add(this.gpActionWebPageChromeHeadless);
            this.tabActionWebPage.Controls.Add(this.gpActionWebPageAuthentication);
            this.tabActionWebPage.Controls.Add(this.gpActionWebPageUrlParams);
            this.tabActionWebPage.Controls.Add(this.groupBox5);
            this.tabActionWebPage.Controls.Add(this.gpActionWebPageHeaderContent);
            this.tabActionWebPage.Controls.Add(this.gpActionWebPageMethod);
            // 
            // tabActionWebPage
            // 
            this.tabActionWebPage.AutoScroll = true;
            this.tabActionWebPage.Location = new System.Drawing.Point(4, 25);
            this.tabActionWebPage.Name = "tabActionWebPage";
            this.tabActionWebPage.Padding = new System.Windows.Forms.Padding(3);
            this.tabActionWebPage.Size = new System.Drawing.Size(950, 448);
            this.tabActionWebPage.Text = "Web Page";
            this.tabActionWebPage.UseVisualStyleBackColor = true;
            this.gpActionWebPageChromeHeadless.Controls.Add(this.txActionWebPageChromeWaitSeconds);
            this.gpActionWebPageChromeHeadless.Controls.Add(this.txActionWebPageChromeZoom);
            this.gpActionWebPageChromeHeadless.Controls.Add(this.label103);
            this.gpActionWebPageChromeHeadless.Controls.Add(this.gpActionWebPageChromeTypePDFOptions);
            this.gpActionWebPageChromeHeadless.Controls.Add(this.gpActionWebPageChromeTypeImageOptions);
            this.gpActionWebPageChromeHeadless.Controls.Add(this.opActionWebPageChromeTypeImage);
            this.gpActionWebPageChromeHeadless.Controls.Add(this.opActionWebPageChromeTypePDF);
            this.gpActionWebPageChromeHeadless.Controls.Add(this.txActionWebPageChromeArgs);
            this.gpActionWebPageChromeHeadless.Controls.Add(this.label45);
            // 
            // gpActionWebPageChromeHeadless
            // 
            this.gpActionWebPageChromeHeadless.Location = new System.Drawing.Point(10, 10);
            this.gpActionWebPageChromeHeadless.Name = "gpActionWebPageChromeHeadless";
            this.gpActionWebPageChromeHeadless.Size = new System.Drawing.Size(920, 722);
            this.gpActionWebPageChromeHeadless.TabIndex = 14;
            this.gpActionWebPageChromeHeadless.Text = "Web Page Chrome Headless";
            // 
            // txActionWebPageChromeWaitSeconds
            // 
            this.txActionWebPageChromeWaitSeconds.Location = new System.Drawing.Point(10, 22);
            this.txActionWebPageChromeWaitSeconds.Name = "txActionWebPageChromeWaitSeconds";
            this.txActionWebPageChromeWaitSeconds.Size = new System.Drawing.Size(380, 22);
            this.txActionWebPageChromeWaitSeconds.TabIndex = 15;
            this.txActionWebPageChromeWaitSeconds.TextChanged += new System.EventHandler(this.txActionWebPage_TextChanged);
            // 
            // txActionWebPageChromeZoom
            // 
            this.txActionWebPageChromeZoom.Location = new System.Drawing.Point(10, 52);
            this.txActionWebPageChromeZoom.Name = "txActionWebPageChromeZoom";
            this.txActionWebPageChromeZoom.Size = new System.Drawing.Size(380, 22);
            this.txActionWebPageChromeZoom.TabIndex = 16;
            this.txActionWebPageChromeZoom.TextChanged += new System.EventHandler(this.txActionWebPage_TextChanged);
            // 
            // label103
            // 
            this.label103.AutoSize = true;
            this.label103.Location = new System.Drawing.Point(10, 82);
            this.label103.Name = "label103";
            this.label103.Size = new System.Drawing.Size(200, 17);
            this.label103.TabIndex = 17;
            this.label103.Text = "Web Page Chrome Type PDF Options";
            this.gpActionWebPageChromeTypePDFOptions.Controls.Add(this.txActionWebPageFileNamePageRange);
            this.gpActionWebPageChromeTypePDFOptions.Controls.Add(this.cbActionWebPageChromePageSize);
            this.gpActionWebPageChromeTypePDFOptions.Controls.Add(this.ckActionWebPageFileNameAppend);
            this.gpActionWebPageChromeTypePDFOptions.Controls.Add(this.label99);
            this.gpActionWebPageChromeTypePDFOptions.Controls.Add(this.label95);
            this.gpActionWebPageChromeTypePDFOptions.Controls.Add(this.cbActionWebPageChromePageOrientation);
            this.gpActionWebPageChromeTypePDFOptions.Controls.Add(this.label96);
            this.gpActionWebPageChromeTypePDFOptions.Controls.Add(this.ckActionWebPageChromePromptCollapse);
            this.gpActionWebPageChromeTypePDFOptions.Controls.Add(this.label98);
            this.gpActionWebPageChromeTypePDFOptions.Controls.Add(this.label97);
            this.gpActionWebPageChromeTypePDFOptions.Controls.Add(this.txActionWebPageChromeCSS);
            // 
            // gpActionWebPageChromeTypePDFOptions
            // 
            this.gpActionWebPageChromeTypePDFOptions.Location = new System.Drawing.Point(10, 102);
            this.gpActionWebPageChromeTypePDFOptions.Name = "gpActionWebPageChromeTypePDFOptions";
            this.gpActionWebPageChromeTypePDFOptions.Size = new System.Drawing.Size(900, 364);
            this.gpActionWebPageChromeTypePDFOptions.TabIndex = 18;
            this.gpActionWebPageChromeTypePDFOptions.Text = "Web Page Chrome Type PDF Options";
            // 
            // txActionWebPageFileNamePageRange
            // 
            this.txActionWebPageFileNamePageRange.Location = new System.Drawing.Point(10, 22);
            this.txActionWebPageFileNamePageRange.Name = "txActionWebPageFileNamePageRange";
            this.txActionWebPageFileNamePageRange.Size = new System.Drawing.Size(380, 22);
            this.txActionWebPageFileNamePageRange.TabIndex = 19;
            // 
            // cbActionWebPageChromePageSize
            // 
            this.cbActionWebPageChromePageSize.Location = new System.Drawing.Point(10, 52);
            this.cbActionWebPageChromePageSize.Name = "cbActionWebPageChromePageSize";
            this.cbActionWebPageChromePageSize.Size = new System.Drawing.Size(380, 24);
            this.cbActionWebPageChromePageSize.TabIndex = 20;
            // 
            // ckActionWebPageFileNameAppend
            // 
            this.ckActionWebPageFileNameAppend.AutoSize = true;
            this.ckActionWebPageFileNameAppend.Location = new System.Drawing.Point(10, 84);
            this.ckActionWebPageFileNameAppend.Name = "ckActionWebPageFileNameAppend";
            this.ckActionWebPageFileNameAppend.Size = new System.Drawing.Size(300, 21);
            this.ckActionWebPageFileNameAppend.TabIndex = 21;
            this.ckActionWebPageFileNameAppend.Text = "Web Page File Name Append";
            this.ckActionWebPageFileNameAppend.UseVisualStyleBackColor = true;
            // 
            // label99
            // 
            this.label99.AutoSize = true;
            this.label99.Location = new System.Drawing.Point(10, 110);
            this.label99.Name = "label99";
            this.label99.Size = new System.Drawing.Size(200, 17);
            this.label99.TabIndex = 22;
            this.label99.Text = "Web Page Chrome Page Orientation";
            // 
            // label95
            // 
            this.label95.AutoSize = true;
            this.label95.Location = new System.Drawing.Point(10, 130);
            this.label95.Name = "label95";
            this.label95.Size = new System.Drawing.Size(200, 17);
            this.label95.TabIndex = 23;
            this.label95.Text = "Web Page Chrome Page Orientation";
            // 
            // cbActionWebPageChromePageOrientation
            // 
            this.cbActionWebPageChromePageOrientation.Location = new System.Drawing.Point(10, 150);
            this.cbActionWebPageChromePageOrientation.Name = "cbActionWebPageChromePageOrientation";
            this.cbActionWebPageChromePageOrientation.Size = new System.Drawing.Size(380, 24);
            this.cbActionWebPageChromePageOrientation.TabIndex = 24;
            // 
            // label96
            // 
            this.label96.AutoSize = true;
            this.label96.Location = new System.Drawing.Point(10, 182);
            this.label96.Name = "label96";
            this.label96.Size = new System.Drawing.Size(200, 17);
            this.label96.TabIndex = 25;
            this.label96.Text = "Web Page Chrome Prompt Collapse";
            // 
            // ckActionWebPageChromePromptCollapse
            // 
            this.ckActionWebPageChromePromptCollapse.AutoSize = true;
            this.ckActionWebPageChromePromptCollapse.Location = new System.Drawing.Point(10, 202);
            this.ckActionWebPageChromePromptCollapse.Name = "ckActionWebPageChromePromptCollapse";
            this.ckActionWebPageChromePromptCollapse.Size = new System.Drawing.Size(300, 21);
            this.ckActionWebPageChromePromptCollapse.TabIndex = 26;
            this.ckActionWebPageChromePromptCollapse.Text = "Web Page Chrome Prompt Collapse";
            this.ckActionWebPageChromePromptCollapse.UseVisualStyleBackColor = true;
            // 
            // label98
            // 
            this.label98.AutoSize = true;
            this.label98.Location = new System.Drawing.Point(10, 228);
            this.label98.Name = "label98";
            this.label98.Size = new System.Drawing.Size(200, 17);
            this.label98.TabIndex = 27;
            this.label98.Text = "Web Page Chrome CSS";
            // 
            // label97
            // 
            this.label97.AutoSize = true;
            this.label97.Location = new System.Drawing.Point(10, 248);
            this.label97.Name = "label97";
            this.label97.Size = new System.Drawing.Size(200, 17);
            this.label97.TabIndex = 28;
            this.label97.Text = "Web Page Chrome CSS";
            // 
            // txActionWebPageChromeCSS
            // 
            this.txActionWebPageChromeCSS.Multiline = true;
            this.txActionWebPageChromeCSS.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txActionWebPageChromeCSS.Location = new System.Drawing.Point(10, 268);
            this.txActionWebPageChromeCSS.Name = "txActionWebPageChromeCSS";
            this.txActionWebPageChromeCSS.Size = new System.Drawing.Size(380, 80);
            this.txActionWebPageChromeCSS.TabIndex = 29;
            this.gpActionWebPageChromeTypeImageOptions.Controls.Add(this.txActionWebPageChromePageSizeHeight);
            this.gpActionWebPageChromeTypeImageOptions.Controls.Add(this.txActionWebPageChromePageSizeWidth);
            this.gpActionWebPageChromeTypeImageOptions.Controls.Add(this.label93);
            this.gpActionWebPageChromeTypeImageOptions.Controls.Add(this.label94);
            // 
            // gpActionWebPageChromeTypeImageOptions
            // 
            this.gpActionWebPageChromeTypeImageOptions.Location = new System.Drawing.Point(10, 474);
            this.gpActionWebPageChromeTypeImageOptions.Name = "gpActionWebPageChromeTypeImageOptions";
            this.gpActionWebPageChromeTypeImageOptions.Size = new System.Drawing.Size(900, 130);
            this.gpActionWebPageChromeTypeImageOptions.TabIndex = 30;
            this.gpActionWebPageChromeTypeImageOptions.Text = "Web Page Chrome Type Image Options";
            // 
            // txActionWebPageChromePageSizeHeight
            // 
            this.txActionWebPageChromePageSizeHeight.Location = new System.Drawing.Point(10, 22);
            this.txActionWebPageChromePageSizeHeight.Name = "txActionWebPageChromePageSizeHeight";
            this.txActionWebPageChromePageSizeHeight.Size = new System.Drawing.Size(380, 22);
            this.txActionWebPageChromePageSizeHeight.TabIndex = 31;
            // 
            // txActionWebPageChromePageSizeWidth
            // 
            this.txActionWebPageChromePageSizeWidth.Location = new System.Drawing.Point(10, 52);
            this.txActionWebPageChromePageSizeWidth.Name = "txActionWebPageChromePageSizeWidth";
            this.txActionWebPageChromePageSizeWidth.Size = new System.Drawing.Size(380, 22);
            this.txActionWebPageChromePageSizeWidth.TabIndex = 32;
            // 
            // label93
            // 
            this.label93.AutoSize = true;
            this.label93.Location = new System.Drawing.Point(10, 82);
            this.label93.Name = "label93";
            this.label93.Size = new System.Drawing.Size(200, 17);
            this.label93.TabIndex = 33;
            this.label93.Text = "";
            // 
            // label94
            // 
            this.label94.AutoSize = true;
            this.label94.Location = new System.Drawing.Point(10, 102);
            this.label94.Name = "label94";
            this.label94.Size = new System.Drawing.Size(200, 17);
            this.label94.TabIndex = 34;
            this.label94.Text = "";
            // 
            // opActionWebPageChromeTypeImage
            // 
            this.opActionWebPageChromeTypeImage.AutoSize = true;
            this.opActionWebPageChromeTypeImage.Location = new System.Drawing.Point(10, 612);
            this.opActionWebPageChromeTypeImage.Name = "opActionWebPageChromeTypeImage";
            this.opActionWebPageChromeTypeImage.Size = new System.Drawing.Size(300, 21);
            this.opActionWebPageChromeTypeImage.TabIndex = 35;
            this.opActionWebPageChromeTypeImage.Text = "Web Page Chrome Type Image";
            this.opActionWebPageChromeTypeImage.UseVisualStyleBackColor = true;
            this.opActionWebPageChromeTypeImage.CheckedChanged += new System.EventHandler(this.opActionWebPageChromeTypeImage_CheckedChanged);
            // 
            // opActionWebPageChromeTypePDF
            // 
            this.opActionWebPageChromeTypePDF.AutoSize = true;
            this.opActionWebPageChromeTypePDF.Location = new System.Drawing.Point(10, 638);
            this.opActionWebPageChromeTypePDF.Name = "opActionWebPageChromeTypePDF";
            this.opActionWebPageChromeTypePDF.Size = new System.Drawing.Size(300, 21);
            this.opActionWebPageChromeTypePDF.TabIndex = 36;
            this.opActionWebPageChromeTypePDF.Text = "Web Page Chrome Type PDF";
            this.opActionWebPageChromeTypePDF.UseVisualStyleBackColor = true;
            // 
            // txActionWebPageChromeArgs
            // 
            this.txActionWebPageChromeArgs.Location = new System.Drawing.Point(10, 664);
            this.txActionWebPageChromeArgs.Name = "txActionWebPageChromeArgs";
            this.txActionWebPageChromeArgs.Size = new System.Drawing.Size(380, 22);
            this.txActionWebPageChromeArgs.TabIndex = 37;
            this.txActionWebPageChromeArgs.TextChanged += new System.EventHandler(this.txActionWebPage_TextChanged);
            // 
            // label45
            // 
            this.label45.AutoSize = true;
            this.label45.Location = new System.Drawing.Point(10, 694);
            this.label45.Name = "label45";
            this.label45.Size = new System.Drawing.Size(200, 17);
            this.label45.TabIndex = 38;
            this.label45.Text = "";
            this.gpActionWebPageAuthentication.Controls.Add(this.txActionWebPageUserName);
            this.gpActionWebPageAuthentication.Controls.Add(this.label43);
            this.gpActionWebPageAuthentication.Controls.Add(this.button4);
            this.gpActionWebPageAuthentication.Controls.Add(this.txActionWebPagePassword);
            this.gpActionWebPageAuthentication.Controls.Add(this.label42);
            // 
            // gpActionWebPageAuthentication
            // 
            this.gpActionWebPageAuthentication.Location = new System.Drawing.Point(10, 740);
            this.gpActionWebPageAuthentication.Name = "gpActionWebPageAuthentication";
            this.gpActionWebPageAuthentication.Size = new System.Drawing.Size(920, 164);
            this.gpActionWebPageAuthentication.TabIndex = 39;
            this.gpActionWebPageAuthentication.Text = "Web Page Authentication";
            // 
            // txActionWebPageUserName
            // 
            this.txActionWebPageUserName.Location = new System.Drawing.Point(10, 22);
            this.txActionWebPageUserName.Name = "txActionWebPageUserName";
            this.txActionWebPageUserName.Size = new System.Drawing.Size(380, 22);
            this.txActionWebPageUserName.TabIndex = 40;
            this.txActionWebPageUserName.TextChanged += new System.EventHandler(this.txActionWebPage_TextChanged);
            // 
            // label43
            // 
            this.label43.AutoSize = true;
            this.label43.Location = new System.Drawing.Point(10, 52);
            this.label43.Name = "label43";
            this.label43.Size = new System.Drawing.Size(200, 17);
            this.label43.TabIndex = 41;
            this.label43.Text = "button";
            // 
            // button4
            // 
            this.button4.Location = new System.Drawing.Point(10, 72);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(150, 28);
            this.button4.TabIndex = 42;
            this.button4.Text = "button";
            this.button4.UseVisualStyleBackColor = true;
            // 
            // txActionWebPagePassword
            // 
            this.txActionWebPagePassword.Location = new System.Drawing.Point(10, 106);
            this.txActionWebPagePassword.Name = "txActionWebPagePassword";
            this.txActionWebPagePassword.Size = new System.Drawing.Size(380, 22);
            this.txActionWebPagePassword.TabIndex = 43;
            this.txActionWebPagePassword.TextChanged += new System.EventHandler(this.txActionWebPage_TextChanged);
            // 
            // label42
            // 
            this.label42.AutoSize = true;
            this.label42.Location = new System.Drawing.Point(10, 136);
            this.label42.Name = "label42";
            this.label42.Size = new System.Drawing.Size(200, 17);
            this.label42.TabIndex = 44;
            this.label42.Text = "";
            this.gpActionWebPageUrlParams.Controls.Add(this.txActionWebPageUrlParams);
            this.gpActionWebPageUrlParams.Controls.Add(this.btActionWebPageUrlParamsLookups);
            // 
            // gpActionWebPageUrlParams
            // 
            this.gpActionWebPageUrlParams.Location = new System.Drawing.Point(10, 912);
            this.gpActionWebPageUrlParams.Name = "gpActionWebPageUrlParams";
            this.gpActionWebPageUrlParams.Size = new System.Drawing.Size(920, 118);
            this.gpActionWebPageUrlParams.TabIndex = 45;
            this.gpActionWebPageUrlParams.Text = "Web Page Url Params";
            // 
            // txActionWebPageUrlParams
            // 
            this.txActionWebPageUrlParams.Multiline = true;
            this.txActionWebPageUrlParams.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txActionWebPageUrlParams.Location = new System.Drawing.Point(10, 22);
            this.txActionWebPageUrlParams.Name = "txActionWebPageUrlParams";
            this.txActionWebPageUrlParams.Size = new System.Drawing.Size(380, 80);
            this.txActionWebPageUrlParams.TabIndex = 46;
            this.txActionWebPageUrlParams.TextChanged += new System.EventHandler(this.txActionWebPage_TextChanged);
            // 
            // btActionWebPageUrlParamsLookups
            // 
            this.btActionWebPageUrlParamsLookups.Location = new System.Drawing.Point(396, 22);
            this.btActionWebPageUrlParamsLookups.Name = "btActionWebPageUrlParamsLookups";
            this.btActionWebPageUrlParamsLookups.Size = new System.Drawing.Size(37, 25);
            this.btActionWebPageUrlParamsLookups.TabIndex = 47;
            this.btActionWebPageUrlParamsLookups.Text = "...";
            this.btActionWebPageUrlParamsLookups.UseVisualStyleBackColor = true;
            this.groupBox5.Controls.Add(this.label144);
            this.groupBox5.Controls.Add(this.txActionWebPageTaskParamName);
            this.groupBox5.Controls.Add(this.txActionWebPageFileName);
            this.groupBox5.Controls.Add(this.btActionWebPageFileNameLookup);
            this.groupBox5.Controls.Add(this.lbActionWebPageFileName);
            this.groupBox5.Controls.Add(this.btActionWebPageFileNameLookup2);
            // 
            // groupBox5
            // 
            this.groupBox5.Location = new System.Drawing.Point(10, 1038);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(920, 130);
            this.groupBox5.TabIndex = 48;
            this.groupBox5.Text = "oup Box";
            // 
            // label144
            // 
            this.label144.AutoSize = true;
            this.label144.Location = new System.Drawing.Point(10, 22);
            this.label144.Name = "label144";
            this.label144.Size = new System.Drawing.Size(200, 17);
            this.label144.TabIndex = 49;
            this.label144.Text = "Web Page Task Param Name";
            // 
            // txActionWebPageTaskParamName
            // 
            this.txActionWebPageTaskParamName.Location = new System.Drawing.Point(10, 42);
            this.txActionWebPageTaskParamName.Name = "txActionWebPageTaskParamName";
            this.txActionWebPageTaskParamName.Size = new System.Drawing.Size(380, 22);
            this.txActionWebPageTaskParamName.TabIndex = 50;
            this.txActionWebPageTaskParamName.TextChanged += new System.EventHandler(this.txActionWebPageTaskParamName_TextChanged);
            // 
            // txActionWebPageFileName
            // 
            this.txActionWebPageFileName.Location = new System.Drawing.Point(10, 72);
            this.txActionWebPageFileName.Name = "txActionWebPageFileName";
            this.txActionWebPageFileName.Size = new System.Drawing.Size(380, 22);
            this.txActionWebPageFileName.TabIndex = 51;
            this.txActionWebPageFileName.TextChanged += new System.EventHandler(this.txActionWebPage_TextChanged);
            // 
            // btActionWebPageFileNameLookup
            // 
            this.btActionWebPageFileNameLookup.Location = new System.Drawing.Point(396, 72);
            this.btActionWebPageFileNameLookup.Name = "btActionWebPageFileNameLookup";
            this.btActionWebPageFileNameLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionWebPageFileNameLookup.TabIndex = 52;
            this.btActionWebPageFileNameLookup.Text = "...";
            this.btActionWebPageFileNameLookup.UseVisualStyleBackColor = true;
            // 
            // lbActionWebPageFileName
            // 
            this.lbActionWebPageFileName.AutoSize = true;
            this.lbActionWebPageFileName.Location = new System.Drawing.Point(10, 102);
            this.lbActionWebPageFileName.Name = "lbActionWebPageFileName";
            this.lbActionWebPageFileName.Size = new System.Drawing.Size(200, 17);
            this.lbActionWebPageFileName.TabIndex = 53;
            this.lbActionWebPageFileName.Text = "Web Page File Name";
            // 
            // btActionWebPageFileNameLookup2
            // 
            this.btActionWebPageFileNameLookup2.Location = new System.Drawing.Point(439, 72);
            this.btActionWebPageFileNameLookup2.Name = "btActionWebPageFileNameLookup2";
            this.btActionWebPageFileNameLookup2.Size = new System.Drawing.Size(37, 25);
            this.btActionWebPageFileNameLookup2.TabIndex = 54;
            this.btActionWebPageFileNameLookup2.Text = "...";
            this.btActionWebPageFileNameLookup2.UseVisualStyleBackColor = true;
            this.gpActionWebPageHeaderContent.Controls.Add(this.cbActionWebPageHeaderContentType);
            this.gpActionWebPageHeaderContent.Controls.Add(this.btActionWebPageHeaderAuthentication);
            this.gpActionWebPageHeaderContent.Controls.Add(this.txActionWebPageHeaderContent);
            this.gpActionWebPageHeaderContent.Controls.Add(this.btActionWebPageHeaderContentLookup);
            // 
            // gpActionWebPageHeaderContent
            // 
            this.gpActionWebPageHeaderContent.Location = new System.Drawing.Point(10, 1176);
            this.gpActionWebPageHeaderContent.Name = "gpActionWebPageHeaderContent";
            this.gpActionWebPageHeaderContent.Size = new System.Drawing.Size(920, 184);
            this.gpActionWebPageHeaderContent.TabIndex = 55;
            this.gpActionWebPageHeaderContent.Text = "Web Page Header Content";
            // 
            // cbActionWebPageHeaderContentType
            // 
            this.cbActionWebPageHeaderContentType.Location = new System.Drawing.Point(10, 22);
            this.cbActionWebPageHeaderContentType.Name = "cbActionWebPageHeaderContentType";
            this.cbActionWebPageHeaderContentType.Size = new System.Drawing.Size(380, 24);
            this.cbActionWebPageHeaderContentType.TabIndex = 56;
            this.cbActionWebPageHeaderContentType.SelectedIndexChanged += new System.EventHandler(this.cbActionWebPageHeaderContentType_SelectedIndexChanged);
            this.cbActionWebPageHeaderContentType.TextChanged += new System.EventHandler(this.cbActionWebPageHeaderContentType_SelectedIndexChanged);
            // 
            // btActionWebPageHeaderAuthentication
            // 
            this.btActionWebPageHeaderAuthentication.Location = new System.Drawing.Point(10, 54);
            this.btActionWebPageHeaderAuthentication.Name = "btActionWebPageHeaderAuthentication";
            this.btActionWebPageHeaderAuthentication.Size = new System.Drawing.Size(150, 28);
            this.btActionWebPageHeaderAuthentication.TabIndex = 57;
            this.btActionWebPageHeaderAuthentication.Text = "Web Page Header Authentication";
            this.btActionWebPageHeaderAuthentication.UseVisualStyleBackColor = true;
            this.btActionWebPageHeaderAuthentication.Click += new System.EventHandler(this.btActionWebPageHeaderAuthentication_Click);
            // 
            // txActionWebPageHeaderContent
            // 
            this.txActionWebPageHeaderContent.Multiline = true;
            this.txActionWebPageHeaderContent.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txActionWebPageHeaderContent.Location = new System.Drawing.Point(10, 88);
            this.txActionWebPageHeaderContent.Name = "txActionWebPageHeaderContent";
            this.txActionWebPageHeaderContent.Size = new System.Drawing.Size(380, 80);
            this.txActionWebPageHeaderContent.TabIndex = 58;
            this.txActionWebPageHeaderContent.TextChanged += new System.EventHandler(this.txActionWebPage_TextChanged);
            // 
            // btActionWebPageHeaderContentLookup
            // 
            this.btActionWebPageHeaderContentLookup.Location = new System.Drawing.Point(396, 88);
            this.btActionWebPageHeaderContentLookup.Name = "btActionWebPageHeaderContentLookup";
            this.btActionWebPageHeaderContentLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionWebPageHeaderContentLookup.TabIndex = 59;
            this.btActionWebPageHeaderContentLookup.Text = "...";
            this.btActionWebPageHeaderContentLookup.UseVisualStyleBackColor = true;
            this.gpActionWebPageMethod.Controls.Add(this.opActionWebPageMethodDefault);
            this.gpActionWebPageMethod.Controls.Add(this.opActionWebPageMethodChromeHeadless);
            this.gpActionWebPageMethod.Controls.Add(this.btActionWebPageURLLookupPublisher);
            this.gpActionWebPageMethod.Controls.Add(this.btActionWebPageURLLookup);
            this.gpActionWebPageMethod.Controls.Add(this.label44);
            this.gpActionWebPageMethod.Controls.Add(this.txActionWebPageURL);
            // 
            // gpActionWebPageMethod
            // 
            this.gpActionWebPageMethod.Location = new System.Drawing.Point(10, 1368);
            this.gpActionWebPageMethod.Name = "gpActionWebPageMethod";
            this.gpActionWebPageMethod.Size = new System.Drawing.Size(920, 132);
            this.gpActionWebPageMethod.TabIndex = 60;
            this.gpActionWebPageMethod.Text = "Web Page Method";
            // 
            // opActionWebPageMethodDefault
            // 
            this.opActionWebPageMethodDefault.AutoSize = true;
            this.opActionWebPageMethodDefault.Location = new System.Drawing.Point(10, 22);
            this.opActionWebPageMethodDefault.Name = "opActionWebPageMethodDefault";
            this.opActionWebPageMethodDefault.Size = new System.Drawing.Size(300, 21);
            this.opActionWebPageMethodDefault.TabIndex = 61;
            this.opActionWebPageMethodDefault.Text = "Web Page Method Default";
            this.opActionWebPageMethodDefault.UseVisualStyleBackColor = true;
            this.opActionWebPageMethodDefault.CheckedChanged += new System.EventHandler(this.opActionWebPageMethodDefault_CheckedChanged);
            // 
            // opActionWebPageMethodChromeHeadless
            // 
            this.opActionWebPageMethodChromeHeadless.AutoSize = true;
            this.opActionWebPageMethodChromeHeadless.Location = new System.Drawing.Point(10, 48);
            this.opActionWebPageMethodChromeHeadless.Name = "opActionWebPageMethodChromeHeadless";
            this.opActionWebPageMethodChromeHeadless.Size = new System.Drawing.Size(300, 21);
            this.opActionWebPageMethodChromeHeadless.TabIndex = 62;
            this.opActionWebPageMethodChromeHeadless.Text = "Web Page Method Chrome Headless";
            this.opActionWebPageMethodChromeHeadless.UseVisualStyleBackColor = true;
            // 
            // btActionWebPageURLLookupPublisher
            // 
            this.btActionWebPageURLLookupPublisher.Location = new System.Drawing.Point(396, 94);
            this.btActionWebPageURLLookupPublisher.Name = "btActionWebPageURLLookupPublisher";
            this.btActionWebPageURLLookupPublisher.Size = new System.Drawing.Size(37, 25);
            this.btActionWebPageURLLookupPublisher.TabIndex = 63;
            this.btActionWebPageURLLookupPublisher.Text = "...";
            this.btActionWebPageURLLookupPublisher.UseVisualStyleBackColor = true;
            // 
            // btActionWebPageURLLookup
            // 
            this.btActionWebPageURLLookup.Location = new System.Drawing.Point(439, 94);
            this.btActionWebPageURLLookup.Name = "btActionWebPageURLLookup";
            this.btActionWebPageURLLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionWebPageURLLookup.TabIndex = 64;
            this.btActionWebPageURLLookup.Text = "...";
            this.btActionWebPageURLLookup.UseVisualStyleBackColor = true;
            // 
            // label44
            // 
            this.label44.AutoSize = true;
            this.label44.Location = new System.Drawing.Point(10, 74);
            this.label44.Name = "label44";
            this.label44.Size = new System.Drawing.Size(200, 17);
            this.label44.TabIndex = 65;
            this.label44.Text = "Web Page URL";
            // 
            // txActionWebPageURL
            // 
            this.txActionWebPageURL.Location = new System.Drawing.Point(10, 94);
            this.txActionWebPageURL.Name = "txActionWebPageURL";
            this.txActionWebPageURL.Size = new System.Drawing.Size(380, 22);
            this.txActionWebPageURL.TabIndex = 66;
            this.txActionWebPageURL.TextChanged += new System.EventHandler(this.txActionWebPage_TextChanged);
            this.tabActionQuery.Controls.Add(this.groupBox4);
            this.tabActionQuery.Controls.Add(this.txActionQueryQueryReportTitleLookyp);
            this.tabActionQuery.Controls.Add(this.txActionQueryQueryReportDescriptionLookup);
            this.tabActionQuery.Controls.Add(this.txActionQueryQueryReportPassword);
            this.tabActionQuery.Controls.Add(this.label81);
            this.tabActionQuery.Controls.Add(this.txActionQueryQueryReportDescription);
            this.tabActionQuery.Controls.Add(this.label79);
            this.tabActionQuery.Controls.Add(this.txActionQueryQueryReportTitle);
            this.tabActionQuery.Controls.Add(this.label41);
            this.tabActionQuery.Controls.Add(this.label64);
            this.tabActionQuery.Controls.Add(this.btActionQueryQueryParamsLookup);
            this.tabActionQuery.Controls.Add(this.txActionQueryQueryParams);
            // 
            // tabActionQuery
            // 
            this.tabActionQuery.AutoScroll = true;
            this.tabActionQuery.Location = new System.Drawing.Point(4, 25);
            this.tabActionQuery.Name = "tabActionQuery";
            this.tabActionQuery.Padding = new System.Windows.Forms.Padding(3);
            this.tabActionQuery.Size = new System.Drawing.Size(950, 448);
            this.tabActionQuery.Text = "Query";
            this.tabActionQuery.UseVisualStyleBackColor = true;
            this.groupBox4.Controls.Add(this.ckActionQueryQueryExcelFileAppend);
            this.groupBox4.Controls.Add(this.ckActionQueryQueryCsvFileHeader);
            this.groupBox4.Controls.Add(this.label83);
            this.groupBox4.Controls.Add(this.ckActionQueryTaskParameters);
            this.groupBox4.Controls.Add(this.ckActionQueryQueryCsvFileAppend);
            this.groupBox4.Controls.Add(this.ckActionQueryQueryPdfFileAppend);
            this.groupBox4.Controls.Add(this.cbActionQueryQueryCsvEncoding);
            this.groupBox4.Controls.Add(this.btActionQueryQueryPDFLookup);
            this.groupBox4.Controls.Add(this.txActionQueryQueryPDFFile);
            this.groupBox4.Controls.Add(this.ckActionQueryQueryPDFFile);
            this.groupBox4.Controls.Add(this.btActionQueryQueryExcelFileSheetName);
            this.groupBox4.Controls.Add(this.label80);
            this.groupBox4.Controls.Add(this.txActionQueryQueryExcelFileSheetName);
            this.groupBox4.Controls.Add(this.btActionQueryQueryExcelFileLookup);
            this.groupBox4.Controls.Add(this.txActionQueryQueryExcelFile);
            this.groupBox4.Controls.Add(this.ckActionQueryQueryExcelFile);
            this.groupBox4.Controls.Add(this.btActionQueryQueryXmlFileLookup);
            this.groupBox4.Controls.Add(this.txActionQueryQueryXmlFile);
            this.groupBox4.Controls.Add(this.ckActionQueryQueryXmlFile);
            this.groupBox4.Controls.Add(this.btActionQueryQueryJSONFileLookup);
            this.groupBox4.Controls.Add(this.txActionQueryQueryJSONFile);
            this.groupBox4.Controls.Add(this.ckActionQueryQueryJSONlFile);
            this.groupBox4.Controls.Add(this.ckActionQueryQueryCsvFileQuotes);
            this.groupBox4.Controls.Add(this.cbActionQueryQueryCsvDelimiter);
            this.groupBox4.Controls.Add(this.label61);
            this.groupBox4.Controls.Add(this.btActionQueryQueryCsvFileLookup);
            this.groupBox4.Controls.Add(this.btActionQueryQueryHtmlFileLookup);
            this.groupBox4.Controls.Add(this.txActionQueryQueryCsvFile);
            this.groupBox4.Controls.Add(this.txActionQueryQueryHtmlFile);
            this.groupBox4.Controls.Add(this.ckActionQueryQueryCsvFile);
            this.groupBox4.Controls.Add(this.ckActionQueryQueryHtmlFile);
            // 
            // groupBox4
            // 
            this.groupBox4.Location = new System.Drawing.Point(450, 6);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(500, 440);
            this.groupBox4.TabIndex = 67;
            this.groupBox4.Text = "oup Box";
            // 
            // ckActionQueryQueryExcelFileAppend
            // 
            this.ckActionQueryQueryExcelFileAppend.AutoSize = true;
            this.ckActionQueryQueryExcelFileAppend.Location = new System.Drawing.Point(300, 360);
            this.ckActionQueryQueryExcelFileAppend.Name = "ckActionQueryQueryExcelFileAppend";
            this.ckActionQueryQueryExcelFileAppend.Size = new System.Drawing.Size(150, 21);
            this.ckActionQueryQueryExcelFileAppend.TabIndex = 68;
            this.ckActionQueryQueryExcelFileAppend.Text = "Query Query Excel File Append";
            this.ckActionQueryQueryExcelFileAppend.UseVisualStyleBackColor = true;
            // 
            // ckActionQueryQueryCsvFileHeader
            // 
            this.ckActionQueryQueryCsvFileHeader.AutoSize = true;
            this.ckActionQueryQueryCsvFileHeader.Location = new System.Drawing.Point(23, 360);
            this.ckActionQueryQueryCsvFileHeader.Name = "ckActionQueryQueryCsvFileHeader";
            this.ckActionQueryQueryCsvFileHeader.Size = new System.Drawing.Size(150, 21);
            this.ckActionQueryQueryCsvFileHeader.TabIndex = 69;
            this.ckActionQueryQueryCsvFileHeader.Text = "Query Query Csv File Header";
            this.ckActionQueryQueryCsvFileHeader.UseVisualStyleBackColor = true;
            // 
            // label83
            // 
            this.label83.AutoSize = true;
            this.label83.Location = new System.Drawing.Point(23, 388);
            this.label83.Name = "label83";
            this.label83.Size = new System.Drawing.Size(200, 17);
            this.label83.TabIndex = 70;
            this.label83.Text = "Query Task Parameters";
            // 
            // ckActionQueryTaskParameters
            // 
            this.ckActionQueryTaskParameters.AutoSize = true;
            this.ckActionQueryTaskParameters.Location = new System.Drawing.Point(23, 408);
            this.ckActionQueryTaskParameters.Name = "ckActionQueryTaskParameters";
            this.ckActionQueryTaskParameters.Size = new System.Drawing.Size(300, 21);
            this.ckActionQueryTaskParameters.TabIndex = 71;
            this.ckActionQueryTaskParameters.Text = "Query Task Parameters";
            this.ckActionQueryTaskParameters.UseVisualStyleBackColor = true;
            this.ckActionQueryTaskParameters.CheckedChanged += new System.EventHandler(this.ckActionQueryTaskParameters_CheckedChanged);
            this.ckActionQueryQueryCsvFileAppend.AutoSize = true;
            this.ckActionQueryQueryCsvFileAppend.Location = new System.Drawing.Point(113, 38);
            this.groupBox4.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        }

        /// <summary>
        /// Ends by hiding the JavaScript logging group and bringing it to the front, so it can
        /// later cover that page.
        /// </summary>
        private void InitializeComponentPart10()
        {
            // 
            // txActionBackupSaveAs
            // 
            this.txActionBackupSaveAs.Location = new System.Drawing.Point(22, 37);
            this.txActionBackupSaveAs.Name = "txActionBackupSaveAs";
            this.txActionBackupSaveAs.Size = new System.Drawing.Size(381, 22);
            this.txActionBackupSaveAs.TabIndex = 0;
            this.txActionBackupSaveAs.TextChanged += new System.EventHandler(this.txActionBackupSaveAs_TextChanged);
            this.tabActionLogMessage.Controls.Add(this.btActionLoggingDetails);
            this.tabActionLogMessage.Controls.Add(this.label75);
            this.tabActionLogMessage.Controls.Add(this.txActionLoggingDetails);
            this.tabActionLogMessage.Controls.Add(this.cbActionLoggingCategory);
            this.tabActionLogMessage.Controls.Add(this.btActionLoggingMessage);
            this.tabActionLogMessage.Controls.Add(this.label74);
            this.tabActionLogMessage.Controls.Add(this.txActionLoggingMessage);
            this.tabActionLogMessage.Controls.Add(this.label73);
            // 
            // tabActionLogMessage
            // 
            this.tabActionLogMessage.AutoScroll = true;
            this.tabActionLogMessage.Location = new System.Drawing.Point(4, 25);
            this.tabActionLogMessage.Name = "tabActionLogMessage";
            this.tabActionLogMessage.Padding = new System.Windows.Forms.Padding(3);
            this.tabActionLogMessage.Size = new System.Drawing.Size(950, 448);
            this.tabActionLogMessage.Text = "Log Message";
            this.tabActionLogMessage.UseVisualStyleBackColor = true;
            // 
            // btActionLoggingDetails
            // 
            this.btActionLoggingDetails.Location = new System.Drawing.Point(10, 10);
            this.btActionLoggingDetails.Name = "btActionLoggingDetails";
            this.btActionLoggingDetails.Size = new System.Drawing.Size(150, 28);
            this.btActionLoggingDetails.TabIndex = 1;
            this.btActionLoggingDetails.Text = "Logging Details";
            this.btActionLoggingDetails.UseVisualStyleBackColor = true;
            // 
            // label75
            // 
            this.label75.AutoSize = true;
            this.label75.Location = new System.Drawing.Point(10, 44);
            this.label75.Name = "label75";
            this.label75.Size = new System.Drawing.Size(200, 17);
            this.label75.TabIndex = 2;
            this.label75.Text = "Logging Details";
            // 
            // txActionLoggingDetails
            // 
            this.txActionLoggingDetails.Multiline = true;
            this.txActionLoggingDetails.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txActionLoggingDetails.Location = new System.Drawing.Point(10, 64);
            this.txActionLoggingDetails.Name = "txActionLoggingDetails";
            this.txActionLoggingDetails.Size = new System.Drawing.Size(380, 80);
            this.txActionLoggingDetails.TabIndex = 3;
            // 
            // cbActionLoggingCategory
            // 
            this.cbActionLoggingCategory.Location = new System.Drawing.Point(10, 152);
            this.cbActionLoggingCategory.Name = "cbActionLoggingCategory";
            this.cbActionLoggingCategory.Size = new System.Drawing.Size(380, 24);
            this.cbActionLoggingCategory.TabIndex = 4;
            // 
            // btActionLoggingMessage
            // 
            this.btActionLoggingMessage.Location = new System.Drawing.Point(10, 184);
            this.btActionLoggingMessage.Name = "btActionLoggingMessage";
            this.btActionLoggingMessage.Size = new System.Drawing.Size(150, 28);
            this.btActionLoggingMessage.TabIndex = 5;
            this.btActionLoggingMessage.Text = "Logging Message";
            this.btActionLoggingMessage.UseVisualStyleBackColor = true;
            // 
            // label74
            // 
            this.label74.AutoSize = true;
            this.label74.Location = new System.Drawing.Point(10, 218);
            this.label74.Name = "label74";
            this.label74.Size = new System.Drawing.Size(200, 17);
            this.label74.TabIndex = 6;
            this.label74.Text = "Logging Message";
            // 
            // txActionLoggingMessage
            // 
            this.txActionLoggingMessage.Multiline = true;
            this.txActionLoggingMessage.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txActionLoggingMessage.Location = new System.Drawing.Point(10, 238);
            this.txActionLoggingMessage.Name = "txActionLoggingMessage";
            this.txActionLoggingMessage.Size = new System.Drawing.Size(380, 80);
            this.txActionLoggingMessage.TabIndex = 7;
            // 
            // label73
            // 
            this.label73.AutoSize = true;
            this.label73.Location = new System.Drawing.Point(10, 326);
            this.label73.Name = "label73";
            this.label73.Size = new System.Drawing.Size(200, 17);
            this.label73.TabIndex = 8;
            this.label73.Text = "";
            this.tabActionSQL.Controls.Add(this.ckActionSQLIgnoreErrors);
            this.tabActionSQL.Controls.Add(this.btActionSQLAuthentication);
            this.tabActionSQL.Controls.Add(this.btActionSQLPopoutEdit);
            this.tabActionSQL.Controls.Add(this.btActionSQLLookupFile);
            this.tabActionSQL.Controls.Add(this.txActionSQLBatchSep);
            this.tabActionSQL.Controls.Add(this.ckActionSQLBatchEnabled);
            this.tabActionSQL.Controls.Add(this.lbSQLStatement);
            this.tabActionSQL.Controls.Add(this.cbActionSQLType);
            this.tabActionSQL.Controls.Add(this.btActionSQLLookup);
            this.tabActionSQL.Controls.Add(this.txActionSQL);
            this.tabActionSQL.Controls.Add(this.lbSQLConnection);
            // 
            // tabActionSQL
            // 
            this.tabActionSQL.AutoScroll = true;
            this.tabActionSQL.Location = new System.Drawing.Point(4, 25);
            this.tabActionSQL.Name = "tabActionSQL";
            this.tabActionSQL.Padding = new System.Windows.Forms.Padding(3);
            this.tabActionSQL.Size = new System.Drawing.Size(950, 448);
            this.tabActionSQL.Text = "SQL";
            this.tabActionSQL.UseVisualStyleBackColor = true;
            // 
            // ckActionSQLIgnoreErrors
            // 
            this.ckActionSQLIgnoreErrors.AutoSize = true;
            this.ckActionSQLIgnoreErrors.Location = new System.Drawing.Point(480, 10);
            this.ckActionSQLIgnoreErrors.Name = "ckActionSQLIgnoreErrors";
            this.ckActionSQLIgnoreErrors.Size = new System.Drawing.Size(300, 21);
            this.ckActionSQLIgnoreErrors.TabIndex = 9;
            this.ckActionSQLIgnoreErrors.Text = "SQL Ignore Errors";
            this.ckActionSQLIgnoreErrors.UseVisualStyleBackColor = true;
            // 
            // btActionSQLAuthentication
            // 
            this.btActionSQLAuthentication.Location = new System.Drawing.Point(480, 36);
            this.btActionSQLAuthentication.Name = "btActionSQLAuthentication";
            this.btActionSQLAuthentication.Size = new System.Drawing.Size(150, 28);
            this.btActionSQLAuthentication.TabIndex = 10;
            this.btActionSQLAuthentication.Text = "SQL Authentication";
            this.btActionSQLAuthentication.UseVisualStyleBackColor = true;
            // 
            // btActionSQLPopoutEdit
            // 
            this.btActionSQLPopoutEdit.Location = new System.Drawing.Point(480, 70);
            this.btActionSQLPopoutEdit.Name = "btActionSQLPopoutEdit";
            this.btActionSQLPopoutEdit.Size = new System.Drawing.Size(150, 28);
            this.btActionSQLPopoutEdit.TabIndex = 11;
            this.btActionSQLPopoutEdit.Text = "SQL Popout Edit";
            this.btActionSQLPopoutEdit.UseVisualStyleBackColor = true;
            // 
            // btActionSQLLookupFile
            // 
            this.btActionSQLLookupFile.Location = new System.Drawing.Point(856, 104);
            this.btActionSQLLookupFile.Name = "btActionSQLLookupFile";
            this.btActionSQLLookupFile.Size = new System.Drawing.Size(37, 25);
            this.btActionSQLLookupFile.TabIndex = 12;
            this.btActionSQLLookupFile.Text = "...";
            this.btActionSQLLookupFile.UseVisualStyleBackColor = true;
            // 
            // txActionSQLBatchSep
            // 
            this.txActionSQLBatchSep.Location = new System.Drawing.Point(480, 104);
            this.txActionSQLBatchSep.Name = "txActionSQLBatchSep";
            this.txActionSQLBatchSep.Size = new System.Drawing.Size(370, 22);
            this.txActionSQLBatchSep.TabIndex = 13;
            // 
            // ckActionSQLBatchEnabled
            // 
            this.ckActionSQLBatchEnabled.AutoSize = true;
            this.ckActionSQLBatchEnabled.Location = new System.Drawing.Point(480, 134);
            this.ckActionSQLBatchEnabled.Name = "ckActionSQLBatchEnabled";
            this.ckActionSQLBatchEnabled.Size = new System.Drawing.Size(300, 21);
            this.ckActionSQLBatchEnabled.TabIndex = 14;
            this.ckActionSQLBatchEnabled.Text = "SQL Batch Enabled";
            this.ckActionSQLBatchEnabled.UseVisualStyleBackColor = true;
            // 
            // lbSQLStatement
            // 
            this.lbSQLStatement.AutoSize = true;
            this.lbSQLStatement.Location = new System.Drawing.Point(480, 160);
            this.lbSQLStatement.Name = "lbSQLStatement";
            this.lbSQLStatement.Size = new System.Drawing.Size(200, 17);
            this.lbSQLStatement.TabIndex = 15;
            this.lbSQLStatement.Text = "SQL Statement";
            // 
            // cbActionSQLType
            // 
            this.cbActionSQLType.Location = new System.Drawing.Point(480, 180);
            this.cbActionSQLType.Name = "cbActionSQLType";
            this.cbActionSQLType.Size = new System.Drawing.Size(370, 24);
            this.cbActionSQLType.TabIndex = 16;
            // 
            // btActionSQLLookup
            // 
            this.btActionSQLLookup.Location = new System.Drawing.Point(856, 212);
            this.btActionSQLLookup.Name = "btActionSQLLookup";
            this.btActionSQLLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionSQLLookup.TabIndex = 17;
            this.btActionSQLLookup.Text = "...";
            this.btActionSQLLookup.UseVisualStyleBackColor = true;
            // 
            // txActionSQL
            // 
            this.txActionSQL.Multiline = true;
            this.txActionSQL.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txActionSQL.Location = new System.Drawing.Point(480, 212);
            this.txActionSQL.Name = "txActionSQL";
            this.txActionSQL.Size = new System.Drawing.Size(370, 80);
            this.txActionSQL.TabIndex = 18;
            // 
            // lbSQLConnection
            // 
            this.lbSQLConnection.AutoSize = true;
            this.lbSQLConnection.Location = new System.Drawing.Point(480, 300);
            this.lbSQLConnection.Name = "lbSQLConnection";
            this.lbSQLConnection.Size = new System.Drawing.Size(200, 17);
            this.lbSQLConnection.TabIndex = 19;
            this.lbSQLConnection.Text = "SQL Connection";
            this.tabActionPowerShell.Controls.Add(this.btActionPowerShellScriptTest);
            this.tabActionPowerShell.Controls.Add(this.btActionPowerShellScriptPopOut);
            this.tabActionPowerShell.Controls.Add(this.label85);
            this.tabActionPowerShell.Controls.Add(this.btActionPowerShellScriptLookupFile);
            this.tabActionPowerShell.Controls.Add(this.btActionPowerShellScriptLookup);
            this.tabActionPowerShell.Controls.Add(this.txActionPowerShellScript);
            // 
            // tabActionPowerShell
            // 
            this.tabActionPowerShell.AutoScroll = true;
            this.tabActionPowerShell.Location = new System.Drawing.Point(4, 25);
            this.tabActionPowerShell.Name = "tabActionPowerShell";
            this.tabActionPowerShell.Padding = new System.Windows.Forms.Padding(3);
            this.tabActionPowerShell.Size = new System.Drawing.Size(950, 448);
            this.tabActionPowerShell.Text = "Power Shell";
            this.tabActionPowerShell.UseVisualStyleBackColor = true;
            // 
            // btActionPowerShellScriptTest
            // 
            this.btActionPowerShellScriptTest.Location = new System.Drawing.Point(10, 10);
            this.btActionPowerShellScriptTest.Name = "btActionPowerShellScriptTest";
            this.btActionPowerShellScriptTest.Size = new System.Drawing.Size(150, 28);
            this.btActionPowerShellScriptTest.TabIndex = 20;
            this.btActionPowerShellScriptTest.Text = "Power Shell Script Test";
            this.btActionPowerShellScriptTest.UseVisualStyleBackColor = true;
            // 
            // btActionPowerShellScriptPopOut
            // 
            this.btActionPowerShellScriptPopOut.Location = new System.Drawing.Point(10, 44);
            this.btActionPowerShellScriptPopOut.Name = "btActionPowerShellScriptPopOut";
            this.btActionPowerShellScriptPopOut.Size = new System.Drawing.Size(150, 28);
            this.btActionPowerShellScriptPopOut.TabIndex = 21;
            this.btActionPowerShellScriptPopOut.Text = "Power Shell Script Pop Out";
            this.btActionPowerShellScriptPopOut.UseVisualStyleBackColor = true;
            this.btActionPowerShellScriptPopOut.Click += new System.EventHandler(this.btActionPowerShellScriptPopOut_Click);
            // 
            // label85
            // 
            this.label85.AutoSize = true;
            this.label85.Location = new System.Drawing.Point(10, 78);
            this.label85.Name = "label85";
            this.label85.Size = new System.Drawing.Size(200, 17);
            this.label85.TabIndex = 22;
            this.label85.Text = "Power Shell Script Lookup File";
            // 
            // btActionPowerShellScriptLookupFile
            // 
            this.btActionPowerShellScriptLookupFile.Location = new System.Drawing.Point(396, 98);
            this.btActionPowerShellScriptLookupFile.Name = "btActionPowerShellScriptLookupFile";
            this.btActionPowerShellScriptLookupFile.Size = new System.Drawing.Size(37, 25);
            this.btActionPowerShellScriptLookupFile.TabIndex = 23;
            this.btActionPowerShellScriptLookupFile.Text = "...";
            this.btActionPowerShellScriptLookupFile.UseVisualStyleBackColor = true;
            this.btActionPowerShellScriptLookupFile.Click += new System.EventHandler(this.btActionPowerShellScriptLookupFile_Click);
            // 
            // btActionPowerShellScriptLookup
            // 
            this.btActionPowerShellScriptLookup.Location = new System.Drawing.Point(439, 98);
            this.btActionPowerShellScriptLookup.Name = "btActionPowerShellScriptLookup";
            this.btActionPowerShellScriptLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionPowerShellScriptLookup.TabIndex = 24;
            this.btActionPowerShellScriptLookup.Text = "...";
            this.btActionPowerShellScriptLookup.UseVisualStyleBackColor = true;
            this.btActionPowerShellScriptLookup.Click += new System.EventHandler(this.btActionPowerShellScriptLookup_Click);
            // 
            // txActionPowerShellScript
            // 
            this.txActionPowerShellScript.Multiline = true;
            this.txActionPowerShellScript.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txActionPowerShellScript.Location = new System.Drawing.Point(10, 98);
            this.txActionPowerShellScript.Name = "txActionPowerShellScript";
            this.txActionPowerShellScript.Size = new System.Drawing.Size(380, 80);
            this.txActionPowerShellScript.TabIndex = 25;
            this.txActionPowerShellScript.TextChanged += new System.EventHandler(this.txActionPowerShellScript_TextChanged);
            this.tabActionJavaScript.Controls.Add(this.btActionJavaScriptScriptAuthentication);
            this.tabActionJavaScript.Controls.Add(this.ckActionJavaScriptScriptService);
            this.tabActionJavaScript.Controls.Add(this.btActionJavaScriptScriptAbort);
            this.tabActionJavaScript.Controls.Add(this.btActionJavaScriptScriptShowConsole);
            this.tabActionJavaScript.Controls.Add(this.gpActionJavaScriptLogging);
            this.tabActionJavaScript.Controls.Add(this.btActionJavaScriptScriptTest);
            this.tabActionJavaScript.Controls.Add(this.btActionJavaScriptScriptPopOut);
            this.tabActionJavaScript.Controls.Add(this.label87);
            this.tabActionJavaScript.Controls.Add(this.brActionJavaScriptScriptLookupFile);
            this.tabActionJavaScript.Controls.Add(this.brActionJavaScriptScriptLookup);
            // 
            // tabActionJavaScript
            // 
            this.tabActionJavaScript.AutoScroll = true;
            this.tabActionJavaScript.Location = new System.Drawing.Point(4, 25);
            this.tabActionJavaScript.Name = "tabActionJavaScript";
            this.tabActionJavaScript.Padding = new System.Windows.Forms.Padding(3);
            this.tabActionJavaScript.Size = new System.Drawing.Size(950, 448);
            this.tabActionJavaScript.Text = "Java Script";
            this.tabActionJavaScript.UseVisualStyleBackColor = true;
            // 
            // btActionJavaScriptScriptAuthentication
            // 
            this.btActionJavaScriptScriptAuthentication.Location = new System.Drawing.Point(8, 8);
            this.btActionJavaScriptScriptAuthentication.Name = "btActionJavaScriptScriptAuthentication";
            this.btActionJavaScriptScriptAuthentication.Size = new System.Drawing.Size(110, 25);
            this.btActionJavaScriptScriptAuthentication.TabIndex = 26;
            this.btActionJavaScriptScriptAuthentication.Text = "Java Script Script Authentication";
            this.btActionJavaScriptScriptAuthentication.UseVisualStyleBackColor = true;
            this.btActionJavaScriptScriptAuthentication.Click += new System.EventHandler(this.btActionJavaScriptScriptAuthentication_Click);
            // 
            // ckActionJavaScriptScriptService
            // 
            this.ckActionJavaScriptScriptService.AutoSize = true;
            this.ckActionJavaScriptScriptService.Location = new System.Drawing.Point(124, 8);
            this.ckActionJavaScriptScriptService.Name = "ckActionJavaScriptScriptService";
            this.ckActionJavaScriptScriptService.Size = new System.Drawing.Size(160, 22);
            this.ckActionJavaScriptScriptService.TabIndex = 27;
            this.ckActionJavaScriptScriptService.Text = "Java Script Script Service";
            this.ckActionJavaScriptScriptService.UseVisualStyleBackColor = true;
            this.ckActionJavaScriptScriptService.CheckedChanged += new System.EventHandler(this.ckActionJavaScriptScriptService_CheckedChanged);
            // 
            // btActionJavaScriptScriptAbort
            // 
            this.btActionJavaScriptScriptAbort.Location = new System.Drawing.Point(290, 8);
            this.btActionJavaScriptScriptAbort.Name = "btActionJavaScriptScriptAbort";
            this.btActionJavaScriptScriptAbort.Size = new System.Drawing.Size(110, 25);
            this.btActionJavaScriptScriptAbort.TabIndex = 28;
            this.btActionJavaScriptScriptAbort.Text = "Java Script Script Abort";
            this.btActionJavaScriptScriptAbort.UseVisualStyleBackColor = true;
            this.btActionJavaScriptScriptAbort.Click += new System.EventHandler(this.btActionJavaScriptScriptAbort_Click);
            // 
            // btActionJavaScriptScriptShowConsole
            // 
            this.btActionJavaScriptScriptShowConsole.Location = new System.Drawing.Point(406, 8);
            this.btActionJavaScriptScriptShowConsole.Name = "btActionJavaScriptScriptShowConsole";
            this.btActionJavaScriptScriptShowConsole.Size = new System.Drawing.Size(110, 25);
            this.btActionJavaScriptScriptShowConsole.TabIndex = 29;
            this.btActionJavaScriptScriptShowConsole.Text = "Java Script Script Show Console";
            this.btActionJavaScriptScriptShowConsole.UseVisualStyleBackColor = true;
            this.gpActionJavaScriptLogging.Controls.Add(this.btActionJavaScriptLoggingExpandCollapse);
            this.gpActionJavaScriptLogging.Controls.Add(this.btActionJavaScriptLoggingClose);
            this.gpActionJavaScriptLogging.Controls.Add(this.txActionJavaScriptConsoleLog);
            // 
            // gpActionJavaScriptLogging
            // 
            this.gpActionJavaScriptLogging.Location = new System.Drawing.Point(5, 42);
            this.gpActionJavaScriptLogging.Name = "gpActionJavaScriptLogging";
            this.gpActionJavaScriptLogging.Size = new System.Drawing.Size(895, 405);
            this.gpActionJavaScriptLogging.TabIndex = 30;
            this.gpActionJavaScriptLogging.Text = "Java Script Logging";
            // 
            // btActionJavaScriptLoggingExpandCollapse
            // 
            this.btActionJavaScriptLoggingExpandCollapse.Location = new System.Drawing.Point(8, 8);
            this.btActionJavaScriptLoggingExpandCollapse.Name = "btActionJavaScriptLoggingExpandCollapse";
            this.btActionJavaScriptLoggingExpandCollapse.Size = new System.Drawing.Size(110, 25);
            this.btActionJavaScriptLoggingExpandCollapse.TabIndex = 31;
            this.btActionJavaScriptLoggingExpandCollapse.Text = "Java Script Logging Expand Collapse";
            this.btActionJavaScriptLoggingExpandCollapse.UseVisualStyleBackColor = true;
            // 
            // btActionJavaScriptLoggingClose
            // 
            this.btActionJavaScriptLoggingClose.Location = new System.Drawing.Point(124, 8);
            this.btActionJavaScriptLoggingClose.Name = "btActionJavaScriptLoggingClose";
            this.btActionJavaScriptLoggingClose.Size = new System.Drawing.Size(110, 25);
            this.btActionJavaScriptLoggingClose.TabIndex = 32;
            this.btActionJavaScriptLoggingClose.Text = "Java Script Logging Close";
            this.btActionJavaScriptLoggingClose.UseVisualStyleBackColor = true;
            // 
            // txActionJavaScriptConsoleLog
            // 
            this.txActionJavaScriptConsoleLog.Location = new System.Drawing.Point(240, 8);
            this.txActionJavaScriptConsoleLog.Name = "txActionJavaScriptConsoleLog";
            this.txActionJavaScriptConsoleLog.Size = new System.Drawing.Size(300, 22);
            this.txActionJavaScriptConsoleLog.TabIndex = 33;
            // 
            // btActionJavaScriptScriptTest
            // 
            this.btActionJavaScriptScriptTest.Location = new System.Drawing.Point(522, 8);
            this.btActionJavaScriptScriptTest.Name = "btActionJavaScriptScriptTest";
            this.btActionJavaScriptScriptTest.Size = new System.Drawing.Size(110, 25);
            this.btActionJavaScriptScriptTest.TabIndex = 34;
            this.btActionJavaScriptScriptTest.Text = "Java Script Script Test";
            this.btActionJavaScriptScriptTest.UseVisualStyleBackColor = true;
            this.btActionJavaScriptScriptTest.Click += new System.EventHandler(this.btActionJavaScriptScriptTest_Click);
            // 
            // btActionJavaScriptScriptPopOut
            // 
            this.btActionJavaScriptScriptPopOut.Location = new System.Drawing.Point(638, 8);
            this.btActionJavaScriptScriptPopOut.Name = "btActionJavaScriptScriptPopOut";
            this.btActionJavaScriptScriptPopOut.Size = new System.Drawing.Size(110, 25);
            this.btActionJavaScriptScriptPopOut.TabIndex = 35;
            this.btActionJavaScriptScriptPopOut.Text = "Java Script Script Pop Out";
            this.btActionJavaScriptScriptPopOut.UseVisualStyleBackColor = true;
            this.btActionJavaScriptScriptPopOut.Click += new System.EventHandler(this.btActionJavaScriptScriptPopOut_Click);
            // 
            // label87
            // 
            this.label87.AutoSize = true;
            this.label87.Location = new System.Drawing.Point(754, 8);
            this.label87.Name = "label87";
            this.label87.Size = new System.Drawing.Size(120, 17);
            this.label87.TabIndex = 36;
            this.label87.Text = "Java Script Script Lookup File";
            // 
            // brActionJavaScriptScriptLookupFile
            // 
            this.brActionJavaScriptScriptLookupFile.Location = new System.Drawing.Point(8, 40);
            this.brActionJavaScriptScriptLookupFile.Name = "brActionJavaScriptScriptLookupFile";
            this.brActionJavaScriptScriptLookupFile.Size = new System.Drawing.Size(37, 25);
            this.brActionJavaScriptScriptLookupFile.TabIndex = 37;
            this.brActionJavaScriptScriptLookupFile.Text = "...";
            this.brActionJavaScriptScriptLookupFile.UseVisualStyleBackColor = true;
            this.brActionJavaScriptScriptLookupFile.Click += new System.EventHandler(this.brActionJavaScriptScriptLookupFile_Click);
            // 
            // brActionJavaScriptScriptLookup
            // 
            this.brActionJavaScriptScriptLookup.Location = new System.Drawing.Point(51, 40);
            this.brActionJavaScriptScriptLookup.Name = "brActionJavaScriptScriptLookup";
            this.brActionJavaScriptScriptLookup.Size = new System.Drawing.Size(37, 25);
            this.brActionJavaScriptScriptLookup.TabIndex = 38;
            this.brActionJavaScriptScriptLookup.Text = "...";
            this.brActionJavaScriptScriptLookup.UseVisualStyleBackColor = true;
            this.brActionJavaScriptScriptLookup.Click += new System.EventHandler(this.brActionJavaScriptScriptLookup_Click);
            this.tabActionNodeJs.Controls.Add(this.btActionNodeJsFolderLookup);
            this.tabActionNodeJs.Controls.Add(this.label130);
            this.tabActionNodeJs.Controls.Add(this.txActionNodeJsFolder);
            this.tabActionNodeJs.Controls.Add(this.ckActionNodeJsIsService);
            this.tabActionNodeJs.Controls.Add(this.btActionNodeJsPopOut);
            this.tabActionNodeJs.Controls.Add(this.label129);
            this.tabActionNodeJs.Controls.Add(this.button6);
            this.tabActionNodeJs.Controls.Add(this.btActionNodeJsLookup);
            // 
            // tabActionNodeJs
            // 
            this.tabActionNodeJs.AutoScroll = true;
            this.tabActionNodeJs.Location = new System.Drawing.Point(4, 25);
            this.tabActionNodeJs.Name = "tabActionNodeJs";
            this.tabActionNodeJs.Padding = new System.Windows.Forms.Padding(3);
            this.tabActionNodeJs.Size = new System.Drawing.Size(950, 448);
            this.tabActionNodeJs.Text = "Node Js";
            this.tabActionNodeJs.UseVisualStyleBackColor = true;
            // 
            // btActionNodeJsFolderLookup
            // 
            this.btActionNodeJsFolderLookup.Location = new System.Drawing.Point(8, 8);
            this.btActionNodeJsFolderLookup.Name = "btActionNodeJsFolderLookup";
            this.btActionNodeJsFolderLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionNodeJsFolderLookup.TabIndex = 39;
            this.btActionNodeJsFolderLookup.Text = "...";
            this.btActionNodeJsFolderLookup.UseVisualStyleBackColor = true;
            this.btActionNodeJsFolderLookup.Click += new System.EventHandler(this.btActionNodeJsFolderLookup_Click);
            // 
            // label130
            // 
            this.label130.AutoSize = true;
            this.label130.Location = new System.Drawing.Point(51, 8);
            this.label130.Name = "label130";
            this.label130.Size = new System.Drawing.Size(120, 17);
            this.label130.TabIndex = 40;
            this.label130.Text = "Node Js Folder";
            // 
            // txActionNodeJsFolder
            // 
            this.txActionNodeJsFolder.Location = new System.Drawing.Point(177, 8);
            this.txActionNodeJsFolder.Name = "txActionNodeJsFolder";
            this.txActionNodeJsFolder.Size = new System.Drawing.Size(300, 22);
            this.txActionNodeJsFolder.TabIndex = 41;
            this.txActionNodeJsFolder.TextChanged += new System.EventHandler(this.txActionNodeJsFolder_TextChanged);
            // 
            // ckActionNodeJsIsService
            // 
            this.ckActionNodeJsIsService.AutoSize = true;
            this.ckActionNodeJsIsService.Location = new System.Drawing.Point(483, 8);
            this.ckActionNodeJsIsService.Name = "ckActionNodeJsIsService";
            this.ckActionNodeJsIsService.Size = new System.Drawing.Size(160, 22);
            this.ckActionNodeJsIsService.TabIndex = 42;
            this.ckActionNodeJsIsService.Text = "Node Js Is Service";
            this.ckActionNodeJsIsService.UseVisualStyleBackColor = true;
            this.ckActionNodeJsIsService.CheckedChanged += new System.EventHandler(this.ckActionNodeJsIsService_CheckedChanged);
            // 
            // btActionNodeJsPopOut
            // 
            this.btActionNodeJsPopOut.Location = new System.Drawing.Point(649, 8);
            this.btActionNodeJsPopOut.Name = "btActionNodeJsPopOut";
            this.btActionNodeJsPopOut.Size = new System.Drawing.Size(110, 25);
            this.btActionNodeJsPopOut.TabIndex = 43;
            this.btActionNodeJsPopOut.Text = "Node Js Pop Out";
            this.btActionNodeJsPopOut.UseVisualStyleBackColor = true;
            this.btActionNodeJsPopOut.Click += new System.EventHandler(this.btActionNodeJsPopOut_Click);
            // 
            // label129
            // 
            this.label129.AutoSize = true;
            this.label129.Location = new System.Drawing.Point(8, 40);
            this.label129.Name = "label129";
            this.label129.Size = new System.Drawing.Size(120, 17);
            this.label129.TabIndex = 44;
            this.label129.Text = "button";
            // 
            // button6
            // 
            this.button6.Location = new System.Drawing.Point(134, 40);
            this.button6.Name = "button6";
            this.button6.Size = new System.Drawing.Size(110, 25);
            this.button6.TabIndex = 45;
            this.button6.Text = "button";
            this.button6.UseVisualStyleBackColor = true;
            // 
            // btActionNodeJsLookup
            // 
            this.btActionNodeJsLookup.Location = new System.Drawing.Point(250, 40);
            this.btActionNodeJsLookup.Name = "btActionNodeJsLookup";
            this.btActionNodeJsLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionNodeJsLookup.TabIndex = 46;
            this.btActionNodeJsLookup.Text = "...";
            this.btActionNodeJsLookup.UseVisualStyleBackColor = true;
            this.tabActionWebHooks.Controls.Add(this.grActionWebhookPostData);
            this.tabActionWebHooks.Controls.Add(this.groupBox14);
            this.tabActionWebHooks.Controls.Add(this.groupBox13);
            // 
            // tabActionWebHooks
            // 
            this.tabActionWebHooks.AutoScroll = true;
            this.tabActionWebHooks.Location = new System.Drawing.Point(4, 25);
            this.tabActionWebHooks.Name = "tabActionWebHooks";
            this.tabActionWebHooks.Padding = new System.Windows.Forms.Padding(3);
            this.tabActionWebHooks.Size = new System.Drawing.Size(950, 448);
            this.tabActionWebHooks.Text = "Web Hooks";
            this.tabActionWebHooks.UseVisualStyleBackColor = true;
            this.grActionWebhookPostData.Controls.Add(this.btActionWebhooksPostPopEdit);
            this.grActionWebhookPostData.Controls.Add(this.txActionWebhookContentType);
            this.grActionWebhookPostData.Controls.Add(this.label133);
            this.grActionWebhookPostData.Controls.Add(this.cbActionWebhookMethod);
            this.grActionWebhookPostData.Controls.Add(this.label9);
            this.grActionWebhookPostData.Controls.Add(this.btActionWebhookPostDataLookup);
            this.grActionWebhookPostData.Controls.Add(this.btActionWebhookPostDataLookup2);
            this.grActionWebhookPostData.Controls.Add(this.txActionWebhookPostData);
            // 
            // grActionWebhookPostData
            // 
            this.grActionWebhookPostData.Location = new System.Drawing.Point(10, 10);
            this.grActionWebhookPostData.Name = "grActionWebhookPostData";
            this.grActionWebhookPostData.Size = new System.Drawing.Size(920, 256);
            this.grActionWebhookPostData.TabIndex = 47;
            this.grActionWebhookPostData.Text = "Webhook Post Data";
            // 
            // btActionWebhooksPostPopEdit
            // 
            this.btActionWebhooksPostPopEdit.Location = new System.Drawing.Point(10, 22);
            this.btActionWebhooksPostPopEdit.Name = "btActionWebhooksPostPopEdit";
            this.btActionWebhooksPostPopEdit.Size = new System.Drawing.Size(150, 28);
            this.btActionWebhooksPostPopEdit.TabIndex = 48;
            this.btActionWebhooksPostPopEdit.Text = "Webhooks Post Pop Edit";
            this.btActionWebhooksPostPopEdit.UseVisualStyleBackColor = true;
            this.btActionWebhooksPostPopEdit.Click += new System.EventHandler(this.btActionWebhooksPostPopEdit_Click);
            // 
            // txActionWebhookContentType
            // 
            this.txActionWebhookContentType.Location = new System.Drawing.Point(10, 56);
            this.txActionWebhookContentType.Name = "txActionWebhookContentType";
            this.txActionWebhookContentType.Size = new System.Drawing.Size(380, 24);
            this.txActionWebhookContentType.TabIndex = 49;
            this.txActionWebhookContentType.SelectedIndexChanged += new System.EventHandler(this.txActionWebhookContentType_SelectedIndexChanged);
            this.txActionWebhookContentType.TextChanged += new System.EventHandler(this.txActionWebhookContentType_SelectedIndexChanged);
            // 
            // label133
            // 
            this.label133.AutoSize = true;
            this.label133.Location = new System.Drawing.Point(10, 88);
            this.label133.Name = "label133";
            this.label133.Size = new System.Drawing.Size(200, 17);
            this.label133.TabIndex = 50;
            this.label133.Text = "Webhook Method";
            // 
            // cbActionWebhookMethod
            // 
            this.cbActionWebhookMethod.Location = new System.Drawing.Point(10, 108);
            this.cbActionWebhookMethod.Name = "cbActionWebhookMethod";
            this.cbActionWebhookMethod.Size = new System.Drawing.Size(380, 24);
            this.cbActionWebhookMethod.TabIndex = 51;
            this.cbActionWebhookMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbActionWebhookMethod.Items.AddRange(new object[] { "POST", "GET", "PUT", "PATCH", "DELETE" });
            this.cbActionWebhookMethod.SelectedIndexChanged += new System.EventHandler(this.cbActionWebhookMethod_SelectedIndexChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(10, 140);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(200, 17);
            this.label9.TabIndex = 52;
            this.label9.Text = "Webhook Post Data Lookup";
            // 
            // btActionWebhookPostDataLookup
            // 
            this.btActionWebhookPostDataLookup.Location = new System.Drawing.Point(396, 160);
            this.btActionWebhookPostDataLookup.Name = "btActionWebhookPostDataLookup";
            this.btActionWebhookPostDataLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionWebhookPostDataLookup.TabIndex = 53;
            this.btActionWebhookPostDataLookup.Text = "...";
            this.btActionWebhookPostDataLookup.UseVisualStyleBackColor = true;
            this.btActionWebhookPostDataLookup.Click += new System.EventHandler(this.btActionWebhookPostDataLookup_Click);
            // 
            // btActionWebhookPostDataLookup2
            // 
            this.btActionWebhookPostDataLookup2.Location = new System.Drawing.Point(439, 160);
            this.btActionWebhookPostDataLookup2.Name = "btActionWebhookPostDataLookup2";
            this.btActionWebhookPostDataLookup2.Size = new System.Drawing.Size(37, 25);
            this.btActionWebhookPostDataLookup2.TabIndex = 54;
            this.btActionWebhookPostDataLookup2.Text = "...";
            this.btActionWebhookPostDataLookup2.UseVisualStyleBackColor = true;
            this.btActionWebhookPostDataLookup2.Click += new System.EventHandler(this.btActionWebhookPostDataLookup2_Click);
            // 
            // txActionWebhookPostData
            // 
            this.txActionWebhookPostData.Multiline = true;
            this.txActionWebhookPostData.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txActionWebhookPostData.Location = new System.Drawing.Point(10, 160);
            this.txActionWebhookPostData.Name = "txActionWebhookPostData";
            this.txActionWebhookPostData.Size = new System.Drawing.Size(380, 80);
            this.txActionWebhookPostData.TabIndex = 55;
            this.txActionWebhookPostData.TextChanged += new System.EventHandler(this.txActionWebhookPostData_TextChanged);
            this.groupBox14.Controls.Add(this.txActionWebhookFileSaveAs);
            this.groupBox14.Controls.Add(this.btActionWebhookFileSaveAsLookup2);
            this.groupBox14.Controls.Add(this.label145);
            this.groupBox14.Controls.Add(this.btActionWebhookFileSaveAsLookup);
            this.groupBox14.Controls.Add(this.label143);
            this.groupBox14.Controls.Add(this.txActionWebhookTaskParamName);
            // 
            // groupBox14
            // 
            this.groupBox14.Location = new System.Drawing.Point(10, 274);
            this.groupBox14.Name = "groupBox14";
            this.groupBox14.Size = new System.Drawing.Size(920, 130);
            this.groupBox14.TabIndex = 56;
            this.groupBox14.Text = "oup Box";
            // 
            // txActionWebhookFileSaveAs
            // 
            this.txActionWebhookFileSaveAs.Location = new System.Drawing.Point(10, 22);
            this.txActionWebhookFileSaveAs.Name = "txActionWebhookFileSaveAs";
            this.txActionWebhookFileSaveAs.Size = new System.Drawing.Size(380, 22);
            this.txActionWebhookFileSaveAs.TabIndex = 57;
            this.txActionWebhookFileSaveAs.TextChanged += new System.EventHandler(this.txActionWebhookFileSaveAs_TextChanged);
            // 
            // btActionWebhookFileSaveAsLookup2
            // 
            this.btActionWebhookFileSaveAsLookup2.Location = new System.Drawing.Point(396, 92);
            this.btActionWebhookFileSaveAsLookup2.Name = "btActionWebhookFileSaveAsLookup2";
            this.btActionWebhookFileSaveAsLookup2.Size = new System.Drawing.Size(37, 25);
            this.btActionWebhookFileSaveAsLookup2.TabIndex = 58;
            this.btActionWebhookFileSaveAsLookup2.Text = "...";
            this.btActionWebhookFileSaveAsLookup2.UseVisualStyleBackColor = true;
            this.btActionWebhookFileSaveAsLookup2.Click += new System.EventHandler(this.btActionWebhookFileSaveAsLookup2_Click);
            // 
            // label145
            // 
            this.label145.AutoSize = true;
            this.label145.Location = new System.Drawing.Point(10, 52);
            this.label145.Name = "label145";
            this.label145.Size = new System.Drawing.Size(200, 17);
            this.label145.TabIndex = 59;
            this.label145.Text = "Webhook File Save As Lookup";
            // 
            // btActionWebhookFileSaveAsLookup
            // 
            this.btActionWebhookFileSaveAsLookup.Location = new System.Drawing.Point(439, 92);
            this.btActionWebhookFileSaveAsLookup.Name = "btActionWebhookFileSaveAsLookup";
            this.btActionWebhookFileSaveAsLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionWebhookFileSaveAsLookup.TabIndex = 60;
            this.btActionWebhookFileSaveAsLookup.Text = "...";
            this.btActionWebhookFileSaveAsLookup.UseVisualStyleBackColor = true;
            this.btActionWebhookFileSaveAsLookup.Click += new System.EventHandler(this.btActionWebhookFileSaveAsLookup_Click);
            // 
            // label143
            // 
            this.label143.AutoSize = true;
            this.label143.Location = new System.Drawing.Point(10, 72);
            this.label143.Name = "label143";
            this.label143.Size = new System.Drawing.Size(200, 17);
            this.label143.TabIndex = 61;
            this.label143.Text = "Webhook Task Param Name";
            // 
            // txActionWebhookTaskParamName
            // 
            this.txActionWebhookTaskParamName.Location = new System.Drawing.Point(10, 92);
            this.txActionWebhookTaskParamName.Name = "txActionWebhookTaskParamName";
            this.txActionWebhookTaskParamName.Size = new System.Drawing.Size(380, 22);
            this.txActionWebhookTaskParamName.TabIndex = 62;
            this.txActionWebhookTaskParamName.TextChanged += new System.EventHandler(this.txActionWebhookTaskParamName_TextChanged);
            this.groupBox13.Controls.Add(this.btActionWebhookHeaderAuth);
            this.groupBox13.Controls.Add(this.txActionWebhookHeader);
            this.groupBox13.Controls.Add(this.btActionWebhookHeaderLookup);
            this.groupBox13.Controls.Add(this.btActionWebhookURL);
            this.groupBox13.Controls.Add(this.label131);
            this.groupBox13.Controls.Add(this.txActionWebhookURL);
            // 
            // groupBox13
            // 
            this.groupBox13.Location = new System.Drawing.Point(10, 412);
            this.groupBox13.Name = "groupBox13";
            this.groupBox13.Size = new System.Drawing.Size(920, 202);
            this.groupBox13.TabIndex = 63;
            this.groupBox13.Text = "oup Box";
            // 
            // btActionWebhookHeaderAuth
            // 
            this.btActionWebhookHeaderAuth.Location = new System.Drawing.Point(10, 22);
            this.btActionWebhookHeaderAuth.Name = "btActionWebhookHeaderAuth";
            this.btActionWebhookHeaderAuth.Size = new System.Drawing.Size(150, 28);
            this.btActionWebhookHeaderAuth.TabIndex = 64;
            this.btActionWebhookHeaderAuth.Text = "Webhook Header Auth";
            this.btActionWebhookHeaderAuth.UseVisualStyleBackColor = true;
            this.btActionWebhookHeaderAuth.Click += new System.EventHandler(this.btActionWebhookHeaderAuth_Click);
            // 
            // txActionWebhookHeader
            // 
            this.txActionWebhookHeader.Multiline = true;
            this.txActionWebhookHeader.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txActionWebhookHeader.Location = new System.Drawing.Point(10, 56);
            this.txActionWebhookHeader.Name = "txActionWebhookHeader";
            this.txActionWebhookHeader.Size = new System.Drawing.Size(380, 80);
            this.txActionWebhookHeader.TabIndex = 65;
            this.txActionWebhookHeader.TextChanged += new System.EventHandler(this.txActionWebhookHeader_TextChanged);
            // 
            // btActionWebhookHeaderLookup
            // 
            this.btActionWebhookHeaderLookup.Location = new System.Drawing.Point(396, 164);
            this.btActionWebhookHeaderLookup.Name = "btActionWebhookHeaderLookup";
            this.btActionWebhookHeaderLookup.Size = new System.Drawing.Size(37, 25);
            this.btActionWebhookHeaderLookup.TabIndex = 66;
            this.btActionWebhookHeaderLookup.Text = "...";
            this.btActionWebhookHeaderLookup.UseVisualStyleBackColor = true;
            this.btActionWebhookHeaderLookup.Click += new System.EventHandler(this.btActionWebhookHeaderLookup_Click);
            // 
            // btActionWebhookURL
            // 
            this.btActionWebhookURL.Location = new System.Drawing.Point(439, 164);
            this.btActionWebhookURL.Name = "btActionWebhookURL";
            this.btActionWebhookURL.Size = new System.Drawing.Size(37, 25);
            this.btActionWebhookURL.TabIndex = 67;
            this.btActionWebhookURL.Text = "...";
            this.btActionWebhookURL.UseVisualStyleBackColor = true;
            this.btActionWebhookURL.Click += new System.EventHandler(this.btActionWebhookURL_Click);
            // 
            // label131
            // 
            this.label131.AutoSize = true;
            this.label131.Location = new System.Drawing.Point(10, 144);
            this.label131.Name = "label131";
            this.label131.Size = new System.Drawing.Size(200, 17);
            this.label131.TabIndex = 68;
            this.label131.Text = "Webhook URL";
            // 
            // txActionWebhookURL
            // 
            this.txActionWebhookURL.Location = new System.Drawing.Point(10, 164);
            this.txActionWebhookURL.Name = "txActionWebhookURL";
            this.txActionWebhookURL.Size = new System.Drawing.Size(380, 22);
            this.txActionWebhookURL.TabIndex = 69;
            this.tabActionJavaScript.Controls.Add(this.txActionJavaScriptScriptHighlight);
            this.tabActionNodeJs.Controls.Add(this.txActionNodeJsScript);
            this.tabActionSQL.Controls.Add(this.prActionConnection);
            this.gpActionJavaScriptLogging.Visible = false;
            this.gpActionJavaScriptLogging.BringToFront();
        }

        /// <summary>
        /// Trigger buttons are anchored right so they track the list's right edge on resize.
        /// </summary>
        private void InitializeComponentPart16()
        {
            // 
            // btTriggerDelete
            // 
            this.btTriggerDelete.Location = new System.Drawing.Point(940, 42);
            this.btTriggerDelete.Name = "btTriggerDelete";
            this.btTriggerDelete.Size = new System.Drawing.Size(30, 33);
            this.btTriggerDelete.TabIndex = 0;
            this.btTriggerDelete.Text = "X";
            this.btTriggerDelete.UseVisualStyleBackColor = true;
            this.btTriggerDelete.Click += new System.EventHandler(this.btTriggerDelete_Click);
            // 
            // btTriggerNew
            // 
            this.btTriggerNew.Location = new System.Drawing.Point(940, 3);
            this.btTriggerNew.Name = "btTriggerNew";
            this.btTriggerNew.Size = new System.Drawing.Size(30, 33);
            this.btTriggerNew.TabIndex = 1;
            this.btTriggerNew.Text = "+";
            this.btTriggerNew.UseVisualStyleBackColor = true;
            this.btTriggerNew.Click += new System.EventHandler(this.btTriggerNew_Click);
            // 
            // lvTriggers
            // 
            this.lvTriggers.Location = new System.Drawing.Point(3, 3);
            this.lvTriggers.Name = "lvTriggers";
            this.lvTriggers.Size = new System.Drawing.Size(927, 165);
            this.lvTriggers.TabIndex = 2;
            this.lvTriggers.FullRowSelect = true;
            this.lvTriggers.HideSelection = false;
            this.lvTriggers.UseCompatibleStateImageBehavior = false;
            this.lvTriggers.View = System.Windows.Forms.View.Details;
            this.lvTriggers.SelectedIndexChanged += new System.EventHandler(this.lvTriggers_SelectedIndexChanged);
            this.tabSecurity.Controls.Add(this.groupBox34);
            this.tabSecurity.Controls.Add(this.gpAllowQueryExecute);
            this.tabSecurity.Controls.Add(this.gpRunWinTaskAs);
            this.tabSecurity.Controls.Add(this.grUseThisAccount);
            this.tabSecurity.Controls.Add(this.gpSecurity);
            this.tabSecurity.Controls.Add(this.gpRunAs);
            // 
            // tabSecurity
            // 
            this.tabSecurity.AutoScroll = true;
            this.tabSecurity.Location = new System.Drawing.Point(4, 25);
            this.tabSecurity.Name = "tabSecurity";
            this.tabSecurity.Padding = new System.Windows.Forms.Padding(3);
            this.tabSecurity.Size = new System.Drawing.Size(975, 774);
            this.tabSecurity.Text = "Security";
            this.tabSecurity.UseVisualStyleBackColor = true;
            this.groupBox34.Controls.Add(this.ckAllowOpenAccess);
            // 
            // groupBox34
            // 
            this.groupBox34.Location = new System.Drawing.Point(10, 10);
            this.groupBox34.Name = "groupBox34";
            this.groupBox34.Size = new System.Drawing.Size(920, 56);
            this.groupBox34.TabIndex = 3;
            this.groupBox34.Text = "oup Box";
            // 
            // ckAllowOpenAccess
            // 
            this.ckAllowOpenAccess.AutoSize = true;
            this.ckAllowOpenAccess.Location = new System.Drawing.Point(10, 22);
            this.ckAllowOpenAccess.Name = "ckAllowOpenAccess";
            this.ckAllowOpenAccess.Size = new System.Drawing.Size(300, 21);
            this.ckAllowOpenAccess.TabIndex = 4;
            this.ckAllowOpenAccess.Text = "Allow Open Access";
            this.ckAllowOpenAccess.UseVisualStyleBackColor = true;
            this.gpAllowQueryExecute.Controls.Add(this.btAllowQueryExecutePasswordAuthentication);
            this.gpAllowQueryExecute.Controls.Add(this.lbAllowQueryExecutePassword);
            this.gpAllowQueryExecute.Controls.Add(this.txAllowQueryExecutePassword);
            this.gpAllowQueryExecute.Controls.Add(this.ckAllowQueryExecute);
            this.gpAllowQueryExecute.Controls.Add(this.ckOwnerLock);
            // 
            // gpAllowQueryExecute
            // 
            this.gpAllowQueryExecute.Location = new System.Drawing.Point(10, 74);
            this.gpAllowQueryExecute.Name = "gpAllowQueryExecute";
            this.gpAllowQueryExecute.Size = new System.Drawing.Size(920, 166);
            this.gpAllowQueryExecute.TabIndex = 5;
            this.gpAllowQueryExecute.Text = "Allow Query Execute";
            // 
            // btAllowQueryExecutePasswordAuthentication
            // 
            this.btAllowQueryExecutePasswordAuthentication.Location = new System.Drawing.Point(10, 22);
            this.btAllowQueryExecutePasswordAuthentication.Name = "btAllowQueryExecutePasswordAuthentication";
            this.btAllowQueryExecutePasswordAuthentication.Size = new System.Drawing.Size(150, 28);
            this.btAllowQueryExecutePasswordAuthentication.TabIndex = 6;
            this.btAllowQueryExecutePasswordAuthentication.Text = "Allow Query Execute Password Authentication";
            this.btAllowQueryExecutePasswordAuthentication.UseVisualStyleBackColor = true;
            this.btAllowQueryExecutePasswordAuthentication.Click += new System.EventHandler(this.btAllowQueryExecutePasswordAuthentication_Click);
            // 
            // lbAllowQueryExecutePassword
            // 
            this.lbAllowQueryExecutePassword.AutoSize = true;
            this.lbAllowQueryExecutePassword.Location = new System.Drawing.Point(10, 56);
            this.lbAllowQueryExecutePassword.Name = "lbAllowQueryExecutePassword";
            this.lbAllowQueryExecutePassword.Size = new System.Drawing.Size(200, 17);
            this.lbAllowQueryExecutePassword.TabIndex = 7;
            this.lbAllowQueryExecutePassword.Text = "Allow Query Execute Password";
            // 
            // txAllowQueryExecutePassword
            // 
            this.txAllowQueryExecutePassword.Location = new System.Drawing.Point(10, 76);
            this.txAllowQueryExecutePassword.Name = "txAllowQueryExecutePassword";
            this.txAllowQueryExecutePassword.Size = new System.Drawing.Size(380, 22);
            this.txAllowQueryExecutePassword.TabIndex = 8;
            this.txAllowQueryExecutePassword.TextChanged += new System.EventHandler(this.txAllowQueryExecutePassword_TextChanged);
            // 
            // ckAllowQueryExecute
            // 
            this.ckAllowQueryExecute.AutoSize = true;
            this.ckAllowQueryExecute.Location = new System.Drawing.Point(10, 106);
            this.ckAllowQueryExecute.Name = "ckAllowQueryExecute";
            this.ckAllowQueryExecute.Size = new System.Drawing.Size(300, 21);
            this.ckAllowQueryExecute.TabIndex = 9;
            this.ckAllowQueryExecute.Text = "Allow Query Execute";
            this.ckAllowQueryExecute.UseVisualStyleBackColor = true;
            this.ckAllowQueryExecute.CheckedChanged += new System.EventHandler(this.ckAllowQueryExecute_CheckedChanged);
            // 
            // ckOwnerLock
            // 
            this.ckOwnerLock.AutoSize = true;
            this.ckOwnerLock.Location = new System.Drawing.Point(10, 132);
            this.ckOwnerLock.Name = "ckOwnerLock";
            this.ckOwnerLock.Size = new System.Drawing.Size(300, 21);
            this.ckOwnerLock.TabIndex = 10;
            this.ckOwnerLock.Text = "Owner Lock";
            this.ckOwnerLock.UseVisualStyleBackColor = true;
            // 
            // gpRunWinTaskAs
            // 
            this.gpRunWinTaskAs.Location = new System.Drawing.Point(10, 248);
            this.gpRunWinTaskAs.Name = "gpRunWinTaskAs";
            this.gpRunWinTaskAs.Size = new System.Drawing.Size(920, 30);
            this.gpRunWinTaskAs.TabIndex = 11;
            this.gpRunWinTaskAs.Text = "Run Win Task As";
            this.grUseThisAccount.Controls.Add(this.btUseThisUserAccountClear);
            this.grUseThisAccount.Controls.Add(this.lbUseThisUserAccount);
            this.grUseThisAccount.Controls.Add(this.txUseThisUserAccount);
            this.grUseThisAccount.Controls.Add(this.btUseThisUserAccountEdit);
            this.grUseThisAccount.Controls.Add(this.opUseThisUserAccount);
            this.grUseThisAccount.Controls.Add(this.TxWinSchedRunAsServiceAccount);
            this.grUseThisAccount.Controls.Add(this.opWinSchedRunAsServiceAccount);
            this.grUseThisAccount.Controls.Add(this.opWinSchedRunAsUserS4U);
            this.grUseThisAccount.Controls.Add(this.ckRunWithHighestPrivileges);
            this.grUseThisAccount.Controls.Add(this.ckRunWhetherUserIsLoggedOnOrNot);
            // 
            // grUseThisAccount
            // 
            this.grUseThisAccount.Location = new System.Drawing.Point(10, 286);
            this.grUseThisAccount.Name = "grUseThisAccount";
            this.grUseThisAccount.Size = new System.Drawing.Size(920, 310);
            this.grUseThisAccount.TabIndex = 12;
            this.grUseThisAccount.Text = "Use This Account";
            // 
            // btUseThisUserAccountClear
            // 
            this.btUseThisUserAccountClear.Location = new System.Drawing.Point(10, 22);
            this.btUseThisUserAccountClear.Name = "btUseThisUserAccountClear";
            this.btUseThisUserAccountClear.Size = new System.Drawing.Size(150, 28);
            this.btUseThisUserAccountClear.TabIndex = 13;
            this.btUseThisUserAccountClear.Text = "Use This User Account Clear";
            this.btUseThisUserAccountClear.UseVisualStyleBackColor = true;
            this.btUseThisUserAccountClear.Click += new System.EventHandler(this.btUseThisUserAccountClear_Click);
            // 
            // lbUseThisUserAccount
            // 
            this.lbUseThisUserAccount.AutoSize = true;
            this.lbUseThisUserAccount.Location = new System.Drawing.Point(10, 56);
            this.lbUseThisUserAccount.Name = "lbUseThisUserAccount";
            this.lbUseThisUserAccount.Size = new System.Drawing.Size(200, 17);
            this.lbUseThisUserAccount.TabIndex = 14;
            this.lbUseThisUserAccount.Text = "Use This User Account";
            // 
            // txUseThisUserAccount
            // 
            this.txUseThisUserAccount.Location = new System.Drawing.Point(10, 76);
            this.txUseThisUserAccount.Name = "txUseThisUserAccount";
            this.txUseThisUserAccount.Size = new System.Drawing.Size(380, 22);
            this.txUseThisUserAccount.TabIndex = 15;
            // 
            // btUseThisUserAccountEdit
            // 
            this.btUseThisUserAccountEdit.Location = new System.Drawing.Point(10, 106);
            this.btUseThisUserAccountEdit.Name = "btUseThisUserAccountEdit";
            this.btUseThisUserAccountEdit.Size = new System.Drawing.Size(150, 28);
            this.btUseThisUserAccountEdit.TabIndex = 16;
            this.btUseThisUserAccountEdit.Text = "Use This User Account Edit";
            this.btUseThisUserAccountEdit.UseVisualStyleBackColor = true;
            this.btUseThisUserAccountEdit.Click += new System.EventHandler(this.btUseThisUserAccountEdit_Click);
            // 
            // opUseThisUserAccount
            // 
            this.opUseThisUserAccount.AutoSize = true;
            this.opUseThisUserAccount.Location = new System.Drawing.Point(10, 140);
            this.opUseThisUserAccount.Name = "opUseThisUserAccount";
            this.opUseThisUserAccount.Size = new System.Drawing.Size(300, 21);
            this.opUseThisUserAccount.TabIndex = 17;
            this.opUseThisUserAccount.Text = "Use This User Account";
            this.opUseThisUserAccount.UseVisualStyleBackColor = true;
            this.opUseThisUserAccount.CheckedChanged += new System.EventHandler(this.opUseThisUserAccount_CheckedChanged);
            // 
            // TxWinSchedRunAsServiceAccount
            // 
            this.TxWinSchedRunAsServiceAccount.Location = new System.Drawing.Point(10, 166);
            this.TxWinSchedRunAsServiceAccount.Name = "TxWinSchedRunAsServiceAccount";
            this.TxWinSchedRunAsServiceAccount.Size = new System.Drawing.Size(380, 24);
            this.TxWinSchedRunAsServiceAccount.TabIndex = 18;
            // 
            // opWinSchedRunAsServiceAccount
            // 
            this.opWinSchedRunAsServiceAccount.AutoSize = true;
            this.opWinSchedRunAsServiceAccount.Location = new System.Drawing.Point(10, 198);
            this.opWinSchedRunAsServiceAccount.Name = "opWinSchedRunAsServiceAccount";
            this.opWinSchedRunAsServiceAccount.Size = new System.Drawing.Size(300, 21);
            this.opWinSchedRunAsServiceAccount.TabIndex = 19;
            this.opWinSchedRunAsServiceAccount.Text = "Win Sched Run As Service Account";
            this.opWinSchedRunAsServiceAccount.UseVisualStyleBackColor = true;
            this.opWinSchedRunAsServiceAccount.CheckedChanged += new System.EventHandler(this.opWinSchedRunAsServiceAccount_CheckedChanged);
            // 
            // opWinSchedRunAsUserS4U
            // 
            this.opWinSchedRunAsUserS4U.AutoSize = true;
            this.opWinSchedRunAsUserS4U.Location = new System.Drawing.Point(10, 224);
            this.opWinSchedRunAsUserS4U.Name = "opWinSchedRunAsUserS4U";
            this.opWinSchedRunAsUserS4U.Size = new System.Drawing.Size(300, 21);
            this.opWinSchedRunAsUserS4U.TabIndex = 20;
            this.opWinSchedRunAsUserS4U.Text = "Win Sched Run As User S4 U";
            this.opWinSchedRunAsUserS4U.UseVisualStyleBackColor = true;
            this.opWinSchedRunAsUserS4U.CheckedChanged += new System.EventHandler(this.opWinSchedRunAsUserS4U_CheckedChanged);
            // 
            // ckRunWithHighestPrivileges
            // 
            this.ckRunWithHighestPrivileges.AutoSize = true;
            this.ckRunWithHighestPrivileges.Location = new System.Drawing.Point(10, 250);
            this.ckRunWithHighestPrivileges.Name = "ckRunWithHighestPrivileges";
            this.ckRunWithHighestPrivileges.Size = new System.Drawing.Size(300, 21);
            this.ckRunWithHighestPrivileges.TabIndex = 21;
            this.ckRunWithHighestPrivileges.Text = "Run With Highest Privileges";
            this.ckRunWithHighestPrivileges.UseVisualStyleBackColor = true;
            // 
            // ckRunWhetherUserIsLoggedOnOrNot
            // 
            this.ckRunWhetherUserIsLoggedOnOrNot.AutoSize = true;
            this.ckRunWhetherUserIsLoggedOnOrNot.Location = new System.Drawing.Point(10, 276);
            this.ckRunWhetherUserIsLoggedOnOrNot.Name = "ckRunWhetherUserIsLoggedOnOrNot";
            this.ckRunWhetherUserIsLoggedOnOrNot.Size = new System.Drawing.Size(300, 21);
            this.ckRunWhetherUserIsLoggedOnOrNot.TabIndex = 22;
            this.ckRunWhetherUserIsLoggedOnOrNot.Text = "Run Whether User Is Logged On Or Not";
            this.ckRunWhetherUserIsLoggedOnOrNot.UseVisualStyleBackColor = true;
            this.gpSecurity.Controls.Add(this.cbLanguage);
            this.gpSecurity.Controls.Add(this.label86);
            // 
            // gpSecurity
            // 
            this.gpSecurity.Location = new System.Drawing.Point(10, 604);
            this.gpSecurity.Name = "gpSecurity";
            this.gpSecurity.Size = new System.Drawing.Size(920, 82);
            this.gpSecurity.TabIndex = 23;
            this.gpSecurity.Text = "Security";
            // 
            // cbLanguage
            // 
            this.cbLanguage.Location = new System.Drawing.Point(10, 22);
            this.cbLanguage.Name = "cbLanguage";
            this.cbLanguage.Size = new System.Drawing.Size(380, 24);
            this.cbLanguage.TabIndex = 24;
            // 
            // label86
            // 
            this.label86.AutoSize = true;
            this.label86.Location = new System.Drawing.Point(10, 54);
            this.label86.Name = "label86";
            this.label86.Size = new System.Drawing.Size(200, 17);
            this.label86.TabIndex = 25;
            this.label86.Text = "";
            this.gpRunAs.Controls.Add(this.btRunAsAccountClear);
            this.gpRunAs.Controls.Add(this.lbRunAsAcount);
            this.gpRunAs.Controls.Add(this.txRunAsAccount);
            this.gpRunAs.Controls.Add(this.btRunAsAccountEdit);
            this.gpRunAs.Controls.Add(this.opRefreshAccountRunAccount);
            this.gpRunAs.Controls.Add(this.opRefreshAccountCurrent);
            this.gpRunAs.Controls.Add(this.opRefreshAccountLoggedOn);
            // 
            // gpRunAs
            // 
            this.gpRunAs.Location = new System.Drawing.Point(10, 694);
            this.gpRunAs.Name = "gpRunAs";
            this.gpRunAs.Size = new System.Drawing.Size(920, 226);
            this.gpRunAs.TabIndex = 26;
            this.gpRunAs.Text = "Run As";
            // 
            // btRunAsAccountClear
            // 
            this.btRunAsAccountClear.Location = new System.Drawing.Point(10, 22);
            this.btRunAsAccountClear.Name = "btRunAsAccountClear";
            this.btRunAsAccountClear.Size = new System.Drawing.Size(150, 28);
            this.btRunAsAccountClear.TabIndex = 27;
            this.btRunAsAccountClear.Text = "Run As Account Clear";
            this.btRunAsAccountClear.UseVisualStyleBackColor = true;
            // 
            // lbRunAsAcount
            // 
            this.lbRunAsAcount.AutoSize = true;
            this.lbRunAsAcount.Location = new System.Drawing.Point(10, 56);
            this.lbRunAsAcount.Name = "lbRunAsAcount";
            this.lbRunAsAcount.Size = new System.Drawing.Size(200, 17);
            this.lbRunAsAcount.TabIndex = 28;
            this.lbRunAsAcount.Text = "Run As Acount";
            // 
            // txRunAsAccount
            // 
            this.txRunAsAccount.Location = new System.Drawing.Point(10, 76);
            this.txRunAsAccount.Name = "txRunAsAccount";
            this.txRunAsAccount.Size = new System.Drawing.Size(380, 22);
            this.txRunAsAccount.TabIndex = 29;
            this.txRunAsAccount.TextChanged += new System.EventHandler(this.txRunAsAccount_TextChanged);
            // 
            // btRunAsAccountEdit
            // 
            this.btRunAsAccountEdit.Location = new System.Drawing.Point(10, 106);
            this.btRunAsAccountEdit.Name = "btRunAsAccountEdit";
            this.btRunAsAccountEdit.Size = new System.Drawing.Size(150, 28);
            this.btRunAsAccountEdit.TabIndex = 30;
            this.btRunAsAccountEdit.Text = "Run As Account Edit";
            this.btRunAsAccountEdit.UseVisualStyleBackColor = true;
            // 
            // opRefreshAccountRunAccount
            // 
            this.opRefreshAccountRunAccount.AutoSize = true;
            this.opRefreshAccountRunAccount.Location = new System.Drawing.Point(10, 140);
            this.opRefreshAccountRunAccount.Name = "opRefreshAccountRunAccount";
            this.opRefreshAccountRunAccount.Size = new System.Drawing.Size(300, 21);
            this.opRefreshAccountRunAccount.TabIndex = 31;
            this.opRefreshAccountRunAccount.Text = "Refresh Account Run Account";
            this.opRefreshAccountRunAccount.UseVisualStyleBackColor = true;
            // 
            // opRefreshAccountCurrent
            // 
            this.opRefreshAccountCurrent.AutoSize = true;
            this.opRefreshAccountCurrent.Location = new System.Drawing.Point(10, 166);
            this.opRefreshAccountCurrent.Name = "opRefreshAccountCurrent";
            this.opRefreshAccountCurrent.Size = new System.Drawing.Size(300, 21);
            this.opRefreshAccountCurrent.TabIndex = 32;
            this.opRefreshAccountCurrent.Text = "Refresh Account Current";
            this.opRefreshAccountCurrent.UseVisualStyleBackColor = true;
            // 
            // opRefreshAccountLoggedOn
            // 
            this.opRefreshAccountLoggedOn.AutoSize = true;
            this.opRefreshAccountLoggedOn.Location = new System.Drawing.Point(10, 192);
            this.opRefreshAccountLoggedOn.Name = "opRefreshAccountLoggedOn";
            this.opRefreshAccountLoggedOn.Size = new System.Drawing.Size(300, 21);
            this.opRefreshAccountLoggedOn.TabIndex = 33;
            this.opRefreshAccountLoggedOn.Text = "Refresh Account Logged On";
            this.opRefreshAccountLoggedOn.UseVisualStyleBackColor = true;
            this.tabDevelopers.Controls.Add(this.gpSecurityWebhooks);
            this.tabDevelopers.Controls.Add(this.groupBox24);
            this.tabDevelopers.Controls.Add(this.groupBox23);
            this.tabDevelopers.Controls.Add(this.groupBox22);
            this.tabDevelopers.Controls.Add(this.grWebhookGET);
            // 
            // tabDevelopers
            // 
            this.tabDevelopers.AutoScroll = true;
            this.tabDevelopers.Location = new System.Drawing.Point(4, 25);
            this.tabDevelopers.Name = "tabDevelopers";
            this.tabDevelopers.Padding = new System.Windows.Forms.Padding(3);
            this.tabDevelopers.Size = new System.Drawing.Size(975, 774);
            this.tabDevelopers.Text = "Developers";
            this.tabDevelopers.UseVisualStyleBackColor = true;
            // 
            // gpSecurityWebhooks
            // 
            this.gpSecurityWebhooks.Location = new System.Drawing.Point(10, 10);
            this.gpSecurityWebhooks.Name = "gpSecurityWebhooks";
            this.gpSecurityWebhooks.Size = new System.Drawing.Size(920, 30);
            this.gpSecurityWebhooks.TabIndex = 34;
            this.gpSecurityWebhooks.Text = "Security Webhooks";
            this.groupBox24.Controls.Add(this.txRestApiAuthHeader);
            this.groupBox24.Controls.Add(this.lbRestApiAuthHeader);
            this.groupBox24.Controls.Add(this.btRestApiWebhookPostAuthHeaderUrlCopy);
            // 
            // groupBox24
            // 
            this.groupBox24.Location = new System.Drawing.Point(10, 48);
            this.groupBox24.Name = "groupBox24";
            this.groupBox24.Size = new System.Drawing.Size(920, 138);
            this.groupBox24.TabIndex = 35;
            this.groupBox24.Text = "oup Box";
            // 
            // txRestApiAuthHeader
            // 
            this.txRestApiAuthHeader.Multiline = true;
            this.txRestApiAuthHeader.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txRestApiAuthHeader.Location = new System.Drawing.Point(10, 22);
            this.txRestApiAuthHeader.Name = "txRestApiAuthHeader";
            this.txRestApiAuthHeader.Size = new System.Drawing.Size(380, 80);
            this.txRestApiAuthHeader.TabIndex = 36;
            // 
            // lbRestApiAuthHeader
            // 
            this.lbRestApiAuthHeader.AutoSize = true;
            this.lbRestApiAuthHeader.Location = new System.Drawing.Point(10, 110);
            this.lbRestApiAuthHeader.Name = "lbRestApiAuthHeader";
            this.lbRestApiAuthHeader.Size = new System.Drawing.Size(200, 17);
            this.lbRestApiAuthHeader.TabIndex = 37;
            this.lbRestApiAuthHeader.Text = "Rest Api Auth Header";
            // 
            // btRestApiWebhookPostAuthHeaderUrlCopy
            // 
            this.btRestApiWebhookPostAuthHeaderUrlCopy.Location = new System.Drawing.Point(396, 22);
            this.btRestApiWebhookPostAuthHeaderUrlCopy.Name = "btRestApiWebhookPostAuthHeaderUrlCopy";
            this.btRestApiWebhookPostAuthHeaderUrlCopy.Size = new System.Drawing.Size(37, 25);
            this.btRestApiWebhookPostAuthHeaderUrlCopy.TabIndex = 38;
            this.btRestApiWebhookPostAuthHeaderUrlCopy.Text = "...";
            this.btRestApiWebhookPostAuthHeaderUrlCopy.UseVisualStyleBackColor = true;
            this.btRestApiWebhookPostAuthHeaderUrlCopy.Click += new System.EventHandler(this.btRestApiWebhookPostAuthHeaderUrlCopy_Click);
            this.groupBox23.Controls.Add(this.label180);
            this.groupBox23.Controls.Add(this.label160);
            this.groupBox23.Controls.Add(this.textBox1);
            this.groupBox23.Controls.Add(this.lbRestApiWebhookPostUrl);
            this.groupBox23.Controls.Add(this.txRestApiWebhookPostUrl);
            this.groupBox23.Controls.Add(this.btRestApiWebhookPostUrlCopy);
            // 
            // groupBox23
            // 
            this.groupBox23.Location = new System.Drawing.Point(10, 194);
            this.groupBox23.Name = "groupBox23";
            this.groupBox23.Size = new System.Drawing.Size(920, 150);
            this.groupBox23.TabIndex = 39;
            this.groupBox23.Text = "oup Box";
            // 
            // label180
            // 
            this.label180.AutoSize = true;
            this.label180.Location = new System.Drawing.Point(10, 22);
            this.label180.Name = "label180";
            this.label180.Size = new System.Drawing.Size(200, 17);
            this.label180.TabIndex = 40;
            this.label180.Text = "text Box";
            // 
            // label160
            // 
            this.label160.AutoSize = true;
            this.label160.Location = new System.Drawing.Point(10, 42);
            this.label160.Name = "label160";
            this.label160.Size = new System.Drawing.Size(200, 17);
            this.label160.TabIndex = 41;
            this.label160.Text = "text Box";
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(10, 62);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(380, 22);
            this.textBox1.TabIndex = 42;
            // 
            // lbRestApiWebhookPostUrl
            // 
            this.lbRestApiWebhookPostUrl.AutoSize = true;
            this.lbRestApiWebhookPostUrl.Location = new System.Drawing.Point(10, 92);
            this.lbRestApiWebhookPostUrl.Name = "lbRestApiWebhookPostUrl";
            this.lbRestApiWebhookPostUrl.Size = new System.Drawing.Size(200, 17);
            this.lbRestApiWebhookPostUrl.TabIndex = 43;
            this.lbRestApiWebhookPostUrl.Text = "Rest Api Webhook Post Url";
            // 
            // txRestApiWebhookPostUrl
            // 
            this.txRestApiWebhookPostUrl.Location = new System.Drawing.Point(10, 112);
            this.txRestApiWebhookPostUrl.Name = "txRestApiWebhookPostUrl";
            this.txRestApiWebhookPostUrl.Size = new System.Drawing.Size(380, 22);
            this.txRestApiWebhookPostUrl.TabIndex = 44;
            // 
            // btRestApiWebhookPostUrlCopy
            // 
            this.btRestApiWebhookPostUrlCopy.Location = new System.Drawing.Point(396, 112);
            this.btRestApiWebhookPostUrlCopy.Name = "btRestApiWebhookPostUrlCopy";
            this.btRestApiWebhookPostUrlCopy.Size = new System.Drawing.Size(37, 25);
            this.btRestApiWebhookPostUrlCopy.TabIndex = 45;
            this.btRestApiWebhookPostUrlCopy.Text = "...";
            this.btRestApiWebhookPostUrlCopy.UseVisualStyleBackColor = true;
            this.btRestApiWebhookPostUrlCopy.Click += new System.EventHandler(this.btRestApiWebhookPostUrlCopy_Click);
            this.groupBox22.Controls.Add(this.lbRestApiPostUrl);
            this.groupBox22.Controls.Add(this.txRestApiPostUrl);
            this.groupBox22.Controls.Add(this.btRestApiPostUrlCopy);
            this.groupBox22.Controls.Add(this.txRestApiPostUrlParams);
            this.groupBox22.Controls.Add(this.btRestApiPostUrlParamsCopy);
            this.groupBox22.Controls.Add(this.lbRestApiPostUrlParams);
            this.groupBox22.Controls.Add(this.btRestApiClientSecret);
            // 
            // groupBox22
            // 
            this.groupBox22.Location = new System.Drawing.Point(10, 352);
            this.groupBox22.Name = "groupBox22";
            this.groupBox22.Size = new System.Drawing.Size(920, 222);
            this.groupBox22.TabIndex = 46;
            this.groupBox22.Text = "oup Box";
            // 
            // lbRestApiPostUrl
            // 
            this.lbRestApiPostUrl.AutoSize = true;
            this.lbRestApiPostUrl.Location = new System.Drawing.Point(10, 22);
            this.lbRestApiPostUrl.Name = "lbRestApiPostUrl";
            this.lbRestApiPostUrl.Size = new System.Drawing.Size(200, 17);
            this.lbRestApiPostUrl.TabIndex = 47;
            this.lbRestApiPostUrl.Text = "Rest Api Post Url";
            // 
            // txRestApiPostUrl
            // 
            this.txRestApiPostUrl.Location = new System.Drawing.Point(10, 42);
            this.txRestApiPostUrl.Name = "txRestApiPostUrl";
            this.txRestApiPostUrl.Size = new System.Drawing.Size(380, 22);
            this.txRestApiPostUrl.TabIndex = 48;
            this.txRestApiPostUrl.TextChanged += new System.EventHandler(this.txRestApiPostUrl_TextChanged);
            // 
            // btRestApiPostUrlCopy
            // 
            this.btRestApiPostUrlCopy.Location = new System.Drawing.Point(396, 72);
            this.btRestApiPostUrlCopy.Name = "btRestApiPostUrlCopy";
            this.btRestApiPostUrlCopy.Size = new System.Drawing.Size(37, 25);
            this.btRestApiPostUrlCopy.TabIndex = 49;
            this.btRestApiPostUrlCopy.Text = "...";
            this.btRestApiPostUrlCopy.UseVisualStyleBackColor = true;
            this.btRestApiPostUrlCopy.Click += new System.EventHandler(this.btRestApiPostUrlCopy_Click);
            // 
            // txRestApiPostUrlParams
            // 
            this.txRestApiPostUrlParams.Multiline = true;
            this.txRestApiPostUrlParams.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txRestApiPostUrlParams.Location = new System.Drawing.Point(10, 72);
            this.txRestApiPostUrlParams.Name = "txRestApiPostUrlParams";
            this.txRestApiPostUrlParams.Size = new System.Drawing.Size(380, 80);
            this.txRestApiPostUrlParams.TabIndex = 50;
            // 
            // btRestApiPostUrlParamsCopy
            // 
            this.btRestApiPostUrlParamsCopy.Location = new System.Drawing.Point(439, 72);
            this.btRestApiPostUrlParamsCopy.Name = "btRestApiPostUrlParamsCopy";
            this.btRestApiPostUrlParamsCopy.Size = new System.Drawing.Size(37, 25);
            this.btRestApiPostUrlParamsCopy.TabIndex = 51;
            this.btRestApiPostUrlParamsCopy.Text = "...";
            this.btRestApiPostUrlParamsCopy.UseVisualStyleBackColor = true;
            this.btRestApiPostUrlParamsCopy.Click += new System.EventHandler(this.btRestApiPostUrlParamsCopy_Click);
            // 
            // lbRestApiPostUrlParams
            // 
            this.lbRestApiPostUrlParams.AutoSize = true;
            this.lbRestApiPostUrlParams.Location = new System.Drawing.Point(10, 160);
            this.lbRestApiPostUrlParams.Name = "lbRestApiPostUrlParams";
            this.lbRestApiPostUrlParams.Size = new System.Drawing.Size(200, 17);
            this.lbRestApiPostUrlParams.TabIndex = 52;
            this.lbRestApiPostUrlParams.Text = "Rest Api Post Url Params";
            // 
            // btRestApiClientSecret
            // 
            this.btRestApiClientSecret.Location = new System.Drawing.Point(10, 180);
            this.btRestApiClientSecret.Name = "btRestApiClientSecret";
            this.btRestApiClientSecret.Size = new System.Drawing.Size(150, 28);
            this.btRestApiClientSecret.TabIndex = 53;
            this.btRestApiClientSecret.Text = "Rest Api Client Secret";
            this.btRestApiClientSecret.UseVisualStyleBackColor = true;
            this.btRestApiClientSecret.Click += new System.EventHandler(this.btRestApiClientSecret_Click);
            this.grWebhookGET.Controls.Add(this.label198);
            this.grWebhookGET.Controls.Add(this.txRestApiGetUrlParamsButton);
            this.grWebhookGET.Controls.Add(this.btRestApiGetUrlParamsButtonCopy);
            this.grWebhookGET.Controls.Add(this.lbRestApiGetUrlParams);
            this.grWebhookGET.Controls.Add(this.lbRestApiGetUrl);
            this.grWebhookGET.Controls.Add(this.txRestApiGetUrlParams);
            this.grWebhookGET.Controls.Add(this.txRestApiGetUrl);
            this.grWebhookGET.Controls.Add(this.btRestApiGetUrlParamsCopy);
            this.grWebhookGET.Controls.Add(this.btRestApiGetUrlCopy);
            // 
            // grWebhookGET
            // 
            this.grWebhookGET.Location = new System.Drawing.Point(10, 582);
            this.grWebhookGET.Name = "grWebhookGET";
            this.grWebhookGET.Size = new System.Drawing.Size(920, 238);
            this.grWebhookGET.TabIndex = 54;
            this.grWebhookGET.Text = "Webhook GET";
            // 
            // label198
            // 
            this.label198.AutoSize = true;
            this.label198.Location = new System.Drawing.Point(10, 22);
            this.label198.Name = "label198";
            this.label198.Size = new System.Drawing.Size(200, 17);
            this.label198.TabIndex = 55;
            this.label198.Text = "Rest Api Get Url Params Button";
            // 
            // txRestApiGetUrlParamsButton
            // 
            this.txRestApiGetUrlParamsButton.Location = new System.Drawing.Point(10, 42);
            this.txRestApiGetUrlParamsButton.Name = "txRestApiGetUrlParamsButton";
            this.txRestApiGetUrlParamsButton.Size = new System.Drawing.Size(380, 22);
            this.txRestApiGetUrlParamsButton.TabIndex = 56;
            // 
            // btRestApiGetUrlParamsButtonCopy
            // 
            this.btRestApiGetUrlParamsButtonCopy.Location = new System.Drawing.Point(396, 112);
            this.btRestApiGetUrlParamsButtonCopy.Name = "btRestApiGetUrlParamsButtonCopy";
            this.btRestApiGetUrlParamsButtonCopy.Size = new System.Drawing.Size(37, 25);
            this.btRestApiGetUrlParamsButtonCopy.TabIndex = 57;
            this.btRestApiGetUrlParamsButtonCopy.Text = "...";
            this.btRestApiGetUrlParamsButtonCopy.UseVisualStyleBackColor = true;
            // 
            // lbRestApiGetUrlParams
            // 
            this.lbRestApiGetUrlParams.AutoSize = true;
            this.lbRestApiGetUrlParams.Location = new System.Drawing.Point(10, 72);
            this.lbRestApiGetUrlParams.Name = "lbRestApiGetUrlParams";
            this.lbRestApiGetUrlParams.Size = new System.Drawing.Size(200, 17);
            this.lbRestApiGetUrlParams.TabIndex = 58;
            this.lbRestApiGetUrlParams.Text = "Rest Api Get Url Params";
            // 
            // lbRestApiGetUrl
            // 
            this.lbRestApiGetUrl.AutoSize = true;
            this.lbRestApiGetUrl.Location = new System.Drawing.Point(10, 92);
            this.lbRestApiGetUrl.Name = "lbRestApiGetUrl";
            this.lbRestApiGetUrl.Size = new System.Drawing.Size(200, 17);
            this.lbRestApiGetUrl.TabIndex = 59;
            this.lbRestApiGetUrl.Text = "Rest Api Get Url";
            // 
            // txRestApiGetUrlParams
            // 
            this.txRestApiGetUrlParams.Multiline = true;
            this.txRestApiGetUrlParams.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txRestApiGetUrlParams.Location = new System.Drawing.Point(10, 112);
            this.txRestApiGetUrlParams.Name = "txRestApiGetUrlParams";
            this.txRestApiGetUrlParams.Size = new System.Drawing.Size(380, 80);
            this.txRestApiGetUrlParams.TabIndex = 60;
            // 
            // txRestApiGetUrl
            // 
            this.txRestApiGetUrl.Location = new System.Drawing.Point(10, 200);
            this.txRestApiGetUrl.Name = "txRestApiGetUrl";
            this.txRestApiGetUrl.Size = new System.Drawing.Size(380, 22);
            this.txRestApiGetUrl.TabIndex = 61;
            // 
            // btRestApiGetUrlParamsCopy
            // 
            this.btRestApiGetUrlParamsCopy.Location = new System.Drawing.Point(396, 200);
            this.btRestApiGetUrlParamsCopy.Name = "btRestApiGetUrlParamsCopy";
            this.btRestApiGetUrlParamsCopy.Size = new System.Drawing.Size(37, 25);
            this.btRestApiGetUrlParamsCopy.TabIndex = 62;
            this.btRestApiGetUrlParamsCopy.Text = "...";
            this.btRestApiGetUrlParamsCopy.UseVisualStyleBackColor = true;
            this.btRestApiGetUrlParamsCopy.Click += new System.EventHandler(this.btRestApiGetUrlParamsCopy_Click);
            // 
            // btRestApiGetUrlCopy
            // 
            this.btRestApiGetUrlCopy.Location = new System.Drawing.Point(439, 200);
            this.btRestApiGetUrlCopy.Name = "btRestApiGetUrlCopy";
            this.btRestApiGetUrlCopy.Size = new System.Drawing.Size(37, 25);
            this.btRestApiGetUrlCopy.TabIndex = 63;
            this.btRestApiGetUrlCopy.Text = "...";
            this.btRestApiGetUrlCopy.UseVisualStyleBackColor = true;
            this.btRestApiGetUrlCopy.Click += new System.EventHandler(this.btRestApiGetUrlCopy_Click);
            this.tabHistory.Controls.Add(this.btHistoryLastRunReset);
            this.tabHistory.Controls.Add(this.lbSchedulerTaskLastRun);
            this.tabHistory.Controls.Add(this.btHistoryViewDetails);
            this.tabHistory.Controls.Add(this.gpHistory);
            this.tabHistory.Controls.Add(this.grHistoryClearOptions);
            this.tabHistory.Controls.Add(this.gpOnError);
            // 
            // tabHistory
            // 
            this.tabHistory.AutoScroll = true;
            this.tabHistory.Location = new System.Drawing.Point(4, 25);
            this.tabHistory.Name = "tabHistory";
            this.tabHistory.Padding = new System.Windows.Forms.Padding(3);
            this.tabHistory.Size = new System.Drawing.Size(975, 774);
            this.tabHistory.Text = "History";
            this.tabHistory.UseVisualStyleBackColor = true;
            // 
            // btHistoryLastRunReset
            // 
            this.btHistoryLastRunReset.Location = new System.Drawing.Point(10, 10);
            this.btHistoryLastRunReset.Name = "btHistoryLastRunReset";
            this.btHistoryLastRunReset.Size = new System.Drawing.Size(150, 28);
            this.btHistoryLastRunReset.TabIndex = 64;
            this.btHistoryLastRunReset.Text = "History Last Run Reset";
            this.btHistoryLastRunReset.UseVisualStyleBackColor = true;
            this.btHistoryLastRunReset.Click += new System.EventHandler(this.btHistoryLastRunReset_Click);
            // 
            // lbSchedulerTaskLastRun
            // 
            this.lbSchedulerTaskLastRun.AutoSize = true;
            this.lbSchedulerTaskLastRun.Location = new System.Drawing.Point(10, 44);
            this.lbSchedulerTaskLastRun.Name = "lbSchedulerTaskLastRun";
            this.lbSchedulerTaskLastRun.Size = new System.Drawing.Size(200, 17);
            this.lbSchedulerTaskLastRun.TabIndex = 65;
            this.lbSchedulerTaskLastRun.Text = "Scheduler Task Last Run";
            // 
            // btHistoryViewDetails
            // 
            this.btHistoryViewDetails.Location = new System.Drawing.Point(10, 64);
            this.btHistoryViewDetails.Name = "btHistoryViewDetails";
            this.btHistoryViewDetails.Size = new System.Drawing.Size(150, 28);
            this.btHistoryViewDetails.TabIndex = 66;
            this.btHistoryViewDetails.Text = "History View Details";
            this.btHistoryViewDetails.UseVisualStyleBackColor = true;
            this.btHistoryViewDetails.Click += new System.EventHandler(this.btHistoryViewDetails_Click);
            // 
            // gpHistory
            // 
            this.gpHistory.Location = new System.Drawing.Point(10, 98);
            this.gpHistory.Name = "gpHistory";
            this.gpHistory.Size = new System.Drawing.Size(920, 30);
            this.gpHistory.TabIndex = 67;
            this.gpHistory.Text = "History";
            this.grHistoryClearOptions.Controls.Add(this.lbHistoryOlderThanMin);
            this.grHistoryClearOptions.Controls.Add(this.txHistoryOlderThan);
            this.grHistoryClearOptions.Controls.Add(this.lbHistoryOlderThan);
            this.grHistoryClearOptions.Controls.Add(this.ckHistoryClearAllPrevious);
            // 
            // grHistoryClearOptions
            // 
            this.grHistoryClearOptions.Location = new System.Drawing.Point(10, 136);
            this.grHistoryClearOptions.Name = "grHistoryClearOptions";
            this.grHistoryClearOptions.Size = new System.Drawing.Size(920, 126);
            this.grHistoryClearOptions.TabIndex = 68;
            this.grHistoryClearOptions.Text = "History Clear Options";
            // 
            // lbHistoryOlderThanMin
            // 
            this.lbHistoryOlderThanMin.AutoSize = true;
            this.lbHistoryOlderThanMin.Location = new System.Drawing.Point(10, 22);
            this.lbHistoryOlderThanMin.Name = "lbHistoryOlderThanMin";
            this.lbHistoryOlderThanMin.Size = new System.Drawing.Size(200, 17);
            this.lbHistoryOlderThanMin.TabIndex = 69;
            this.lbHistoryOlderThanMin.Text = "History Older Than Min";
            // 
            // txHistoryOlderThan
            // 
            this.txHistoryOlderThan.Location = new System.Drawing.Point(10, 42);
            this.txHistoryOlderThan.Name = "txHistoryOlderThan";
            this.txHistoryOlderThan.Size = new System.Drawing.Size(380, 22);
            this.txHistoryOlderThan.TabIndex = 70;
            // 
            // lbHistoryOlderThan
            // 
            this.lbHistoryOlderThan.AutoSize = true;
            this.lbHistoryOlderThan.Location = new System.Drawing.Point(10, 72);
            this.lbHistoryOlderThan.Name = "lbHistoryOlderThan";
            this.lbHistoryOlderThan.Size = new System.Drawing.Size(200, 17);
            this.lbHistoryOlderThan.TabIndex = 71;
            this.lbHistoryOlderThan.Text = "History Older Than";
            // 
            // ckHistoryClearAllPrevious
            // 
            this.ckHistoryClearAllPrevious.AutoSize = true;
            this.ckHistoryClearAllPrevious.Location = new System.Drawing.Point(10, 92);
            this.ckHistoryClearAllPrevious.Name = "ckHistoryClearAllPrevious";
            this.ckHistoryClearAllPrevious.Size = new System.Drawing.Size(300, 21);
            this.ckHistoryClearAllPrevious.TabIndex = 72;
            this.ckHistoryClearAllPrevious.Text = "History Clear All Previous";
            this.ckHistoryClearAllPrevious.UseVisualStyleBackColor = true;
            this.ckHistoryClearAllPrevious.CheckedChanged += new System.EventHandler(this.ckHistoryClearAllPrevious_CheckedChanged);
            this.gpOnError.Controls.Add(this.btOnErrorTaskCodeLookup);
            this.gpOnError.Controls.Add(this.label10);
            this.gpOnError.Controls.Add(this.txOnErrorTaskCode);
            this.gpOnError.Controls.Add(this.opHistoryLoggingErrors);
            this.gpOnError.Controls.Add(this.opHistoryLoggingAll);
            this.gpOnError.Controls.Add(this.opHistoryLoggingNone);
            this.gpOnError.Controls.Add(this.btHistoryDelete);
            this.gpOnError.Controls.Add(this.btHistoryRefresh);
            this.gpOnError.Controls.Add(this.lvHistory);
            // 
            // gpOnError
            // 
            this.gpOnError.Location = new System.Drawing.Point(10, 270);
            this.gpOnError.Name = "gpOnError";
            this.gpOnError.Size = new System.Drawing.Size(920, 534);
            this.gpOnError.TabIndex = 73;
            this.gpOnError.Text = "On Error";
            // 
            // btOnErrorTaskCodeLookup
            // 
            this.btOnErrorTaskCodeLookup.Location = new System.Drawing.Point(396, 42);
            this.btOnErrorTaskCodeLookup.Name = "btOnErrorTaskCodeLookup";
            this.btOnErrorTaskCodeLookup.Size = new System.Drawing.Size(37, 25);
            this.btOnErrorTaskCodeLookup.TabIndex = 74;
            this.btOnErrorTaskCodeLookup.Text = "...";
            this.btOnErrorTaskCodeLookup.UseVisualStyleBackColor = true;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(10, 22);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(200, 17);
            this.label10.TabIndex = 75;
            this.label10.Text = "On Error Task Code";
            // 
            // txOnErrorTaskCode
            // 
            this.txOnErrorTaskCode.Location = new System.Drawing.Point(10, 42);
            this.txOnErrorTaskCode.Name = "txOnErrorTaskCode";
            this.txOnErrorTaskCode.Size = new System.Drawing.Size(380, 22);
            this.txOnErrorTaskCode.TabIndex = 76;
            // 
            // opHistoryLoggingErrors
            // 
            this.opHistoryLoggingErrors.AutoSize = true;
            this.opHistoryLoggingErrors.Location = new System.Drawing.Point(10, 72);
            this.opHistoryLoggingErrors.Name = "opHistoryLoggingErrors";
            this.opHistoryLoggingErrors.Size = new System.Drawing.Size(300, 21);
            this.opHistoryLoggingErrors.TabIndex = 77;
            this.opHistoryLoggingErrors.Text = "History Logging Errors";
            this.opHistoryLoggingErrors.UseVisualStyleBackColor = true;
            // 
            // opHistoryLoggingAll
            // 
            this.opHistoryLoggingAll.AutoSize = true;
            this.opHistoryLoggingAll.Location = new System.Drawing.Point(10, 98);
            this.opHistoryLoggingAll.Name = "opHistoryLoggingAll";
            this.opHistoryLoggingAll.Size = new System.Drawing.Size(300, 21);
            this.opHistoryLoggingAll.TabIndex = 78;
            this.opHistoryLoggingAll.Text = "History Logging All";
            this.opHistoryLoggingAll.UseVisualStyleBackColor = true;
            // 
            // opHistoryLoggingNone
            // 
            this.opHistoryLoggingNone.AutoSize = true;
            this.opHistoryLoggingNone.Location = new System.Drawing.Point(10, 124);
            this.opHistoryLoggingNone.Name = "opHistoryLoggingNone";
            this.opHistoryLoggingNone.Size = new System.Drawing.Size(300, 21);
            this.opHistoryLoggingNone.TabIndex = 79;
            this.opHistoryLoggingNone.Text = "History Logging None";
            this.opHistoryLoggingNone.UseVisualStyleBackColor = true;
            // 
            // btHistoryDelete
            // 
            this.btHistoryDelete.Location = new System.Drawing.Point(10, 150);
            this.btHistoryDelete.Name = "btHistoryDelete";
            this.btHistoryDelete.Size = new System.Drawing.Size(150, 28);
            this.btHistoryDelete.TabIndex = 80;
            this.btHistoryDelete.Text = "History Delete";
            this.btHistoryDelete.UseVisualStyleBackColor = true;
            this.btHistoryDelete.Click += new System.EventHandler(this.btHistoryDelete_Click);
            // 
            // btHistoryRefresh
            // 
            this.btHistoryRefresh.Location = new System.Drawing.Point(10, 184);
            this.btHistoryRefresh.Name = "btHistoryRefresh";
            this.btHistoryRefresh.Size = new System.Drawing.Size(150, 28);
            this.btHistoryRefresh.TabIndex = 81;
            this.btHistoryRefresh.Text = "History Refresh";
            this.btHistoryRefresh.UseVisualStyleBackColor = true;
            // 
            // lvHistory
            // 
            this.lvHistory.Location = new System.Drawing.Point(10, 218);
            this.lvHistory.Name = "lvHistory";
            this.lvHistory.Size = new System.Drawing.Size(900, 300);
            this.lvHistory.TabIndex = 82;
            this.lvHistory.FullRowSelect = true;
            this.lvHistory.HideSelection = false;
            this.lvHistory.UseCompatibleStateImageBehavior = false;
            this.lvHistory.View = System.Windows.Forms.View.Details;
            this.lvHistory.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lvHistory_MouseDoubleClick);
            this.btTriggerNew.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btTriggerDelete.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.lvTriggers.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        }
    }
}
